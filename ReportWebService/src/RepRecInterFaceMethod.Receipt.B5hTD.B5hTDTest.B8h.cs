/*
 * Builds paginated receipt print jobs for a fee receipt (type "1") or an advance-fee receipt (type
 * "3") in three layouts that differ only in their templates and page size. Each public method
 * follows the same order: read the receipt header row, clear this community's and user's temporary
 * report rows, load the fee details, and merge them into a local table through CombRows, which
 * also accumulates the amount, tax-income, late-fee and VAT totals. It then works out the page
 * count, builds header, footer and signature markup holding $Token$ placeholders, and for each
 * page calls GetPageRow to fill two text builders before InsertReportReceipt stores that page.
 * CreReceiptPrintB5hTD puts the receipt memo into every fee summary, while
 * CreReceiptPrintB5hTDTest and CreReceiptPrintB8h put it, XML-escaped, into the footer instead.
 * CreReceiptPrintB8h also uses AppGlobal.LimitCount rows per page, prints no late-fee column and
 * emits no AddNotPrintCell commands.
 */
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 打印收款票据A4横版发票套打
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司地区码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">登陆账户名</param>
        /// <param name="strReceID">票据ID</param>
        /// <param name="strRepType">报表类型</param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">票据类型</param>
        public void CreReceiptPrintB5hTD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any database work, so nothing is deleted
            // from or written to the temporary report table.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            // These locals are the receipt header fields. Each keeps its empty or zero default
            // unless a header row is found below, so later steps must cope with blank names,
            // numbers and dates.
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strAuditUserName = "";
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            long lngUseRepID = 0;
            decimal decPrecAmount = 0;
            int intIsDelete = 0;
            decimal pvTotalAmount = 0;
            decimal pvTotalRepAmount = 0;
            decimal pvTotalLateAmount = 0;
            decimal pvTotaltaxincome = 0;
            decimal pvTotalrealAmount = 0;
            decimal pvTotalOverflowAmount = 0;
            decimal pvTotalPrecAmountbala = 0;
            decimal pvSurplusAmount = 0;
            decimal pvTotalVATAmount = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            // The community name and region code only feed the report heading built after
            // CombRows.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateOld = "";
            //票据ID
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int PubCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dt = null;
            // The receipt type chooses the header query: "1" reads the fee receipt and "3" the
            // advance-fee receipt. Both filters take a model object carrying only the receipt ID.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRFeesReceipts();
                pStrMod.ReceID = lngReceID;

                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pStrMod);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pStrMod.ReceID = lngReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pStrMod);
            }

            // For a receipt type other than "1" or "3" dt is still null here, and no header fields
            // are read. If the receipt row is
            // not found, every header field keeps its empty default and printing carries on with
            // blanks.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read, so if the filter returned several rows the rest
                // would be ignored.
                strReceMemo = dt.Rows[0]["ReceMemo"].ToString();
                strBillsSign = dt.Rows[0]["BillsSign"].ToString();//票据号
                strCustID = dt.Rows[0]["CustID"].ToString();
                strRoomID = dt.Rows[0]["RoomID"].ToString();
                strChargeMode = dt.Rows[0]["ChargeMode"].ToString();
                strUserCode = dt.Rows[0]["UserCode"].ToString();
                strUserName = dt.Rows[0]["UserName"].ToString();
                strBillsDate = dt.Rows[0]["BillsDate"].ToString();
                strPrintTimes = dt.Rows[0]["PrintTimes"].ToString();
                strCustName = dt.Rows[0]["CustName"].ToString();
                strRoomSign = dt.Rows[0]["RoomSign"].ToString();
                strAuditUserName = dt.Rows[0]["AuditUserName"].ToString();
                // PerSurplus is the amount carried forward by this receipt. Together with
                // SurplusAmount and PrecAmount it drives the totals computed once per page in the
                // loop below.
                decPerSurplus = AppGlobal.StrToDec(dt.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = dt.Rows[0]["RenderCustName"].ToString();
                // When the receipt names no payer, the customer name is passed to GetPageRow in
                // its place.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dt.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dt.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dt.Rows[0]["PrecAmount"].ToString());
                // IsDelete is compared only against 1 later, where it appends the void mark to the
                // footer remark; any other value prints as a normal receipt.
                intIsDelete = AppGlobal.StrToInt(dt.Rows[0]["IsDelete"].ToString());
                strBillBankName = dt.Rows[0]["BillBankName"].ToString();
                strBankAccount = dt.Rows[0]["BankAccount"].ToString();
                strReferReason = dt.Rows[0]["ReferReason"].ToString();
                strBillsDateOld = AppGlobal.StrToDate(dt.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is disposed here, once its values are copied into locals, before
            // the detail queries open new tables.
            if (dt != null) { dt.Dispose(); }

            //先删除临时表里的数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(PubCommID, LoginUserCode);
            //创建临时表
            DataTable TableD = CreDataTableTemp();
            // This runs after the temporary rows for this community and login user have been
            // deleted, so the pages inserted at the end of the method are written into a cleared
            // set. The receipt type is passed as an integer, so "1" and "3" select the matching
            // detail source.
            DataTable pStrDetModE = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(PubCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder feeMemo = new StringBuilder("");
            StringBuilder feeCarSign = new StringBuilder("");
            // This per-fee summary template keeps $Token$ placeholders for the billing period,
            // meter readings, usage and unit price. In this layout the receipt memo is inserted
            // directly after the period, so it appears once in every fee line's summary.
            feeMemo.Append("$FeesStateDate$至$FeesEndDate$;" + strReceMemo);
            feeMemo.Append(" $StartDegree$");
            feeMemo.Append("-$EndDegree$");
            feeMemo.Append(" $Dosage$");
            feeMemo.Append(" $Price$");
            // A second summary template is used for parking fees: the period and memo, then the
            // parking place or car sign and a count. CombRows receives both templates and decides
            // per row which one applies.
            feeCarSign.Append("$FeesStateDate$至$FeesEndDate$;" + strReceMemo);
            feeCarSign.Append(" $ParkNameCarSign$");
            feeCarSign.Append(" $Num$");

            //合并写入
            CombRows(pStrDetModE, strIsComb, LoginCommID, feeMemo.ToString(), feeCarSign.ToString(), ref TableD, ref pvTotalAmount, ref pvTotaltaxincome, ref pvTotalLateAmount, ref pvTotalVATAmount, LoginSQLConnStr);
            //报表表头
            string strReportHead = "";
            // Types "1" and "3" build the same heading. Any other type leaves it empty, just as it
            // left the header fields empty.
            if (strReceiptType == "1")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }
            else if (strReceiptType == "3")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }


            //获取冲抵预存款金额
            pvTotalPrecAmountbala = LoadPreAmount(PubCommID, lngReceID, LoginSQLConnStr);

            // A charge mode loaded separately for this receipt replaces the header's ChargeMode
            // whenever it is not empty; an empty result keeps the header value.
            string sChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (sChargeMode != "")
            {
                strChargeMode = sChargeMode;
            }


            //查询打印次数
            int pvTimes = AppGlobal.StrToInt(strPrintTimes);
            //打印轨迹
            string strHisPrintTimes = "";
            int intBillType = 1;
            // The print history is only fetched when the stored print count is above 1. On a first
            // print, or when PrintTimes was blank, strHisPrintTimes stays empty.
            if (pvTimes > 1)
            {
                strHisPrintTimes = GetPrintHis(lngReceID, PubCommID, strBillsSign, pvTimes, intBillType, LoginSQLConnStr);
            }

            //计算打印的票据份数
            int PagePrintCount = 0; //总页码数，单位：页
            // Each printed receipt holds at most five fee rows, so the merged rows in TableD are
            // split across pages of five.
            int PerPagePrintCount = 5;  //每页票据行数   ----表示一份票据里边有多少个费用项目
            //计算出总页码（第一份票据的页码数）
            if (TableD.Rows.Count % PerPagePrintCount == 0)
            {
                // Ceiling division: 10 rows gives exactly 2 pages. With no merged rows the count
                // is 0, the page loop never runs, and nothing is inserted after the earlier
                // delete.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount;
            }
            else
            {
                // A partial last page adds one: 12 rows gives 12 / 5 = 2 full pages plus 1, so 3
                // pages.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount + 1;
            }

            //报表头文件
            StringBuilder sbReportHeadInfo = new StringBuilder("");
            // Header markup with placeholders for the heading, the date split into year, month and
            // day, and the customer with room sign. The finished string is handed to GetPageRow on
            // every page.
            sbReportHeadInfo.Append("<head>$RepHead$</head>");
            sbReportHeadInfo.Append("<nyr>$Year$   $Month$   $Day$ </nyr>");
            sbReportHeadInfo.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            // A single-page receipt shows only the bill number. Longer receipts add a
            // page-of-total suffix, such as No.X(2/3) on the second of three pages.
            if (PagePrintCount == 1)
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // The two arrays pair by index: fy with CostName, zy with Summary, znj with
            // LateFeeAmount and je with TotalAmount. Their length and order must stay in step when
            // a column is added or removed.
            string[] arryString = new string[] { "fy", "zy", "znj", "je" };
            string[] arryTable = new string[] { "CostName", "Summary", "LateFeeAmount", "TotalAmount" };
            //报表底部信息
            StringBuilder sbReportFoot = new StringBuilder("");
            // The same $PaidAmount$ token fills both footer amount tags, dxss and xxss.
            sbReportFoot.Append("<dxss>$PaidAmount$</dxss>");
            sbReportFoot.Append("<xxss>$PaidAmount$</xxss>");
            // Footer remark with placeholders for the prepaid amount offset, the amount carried
            // forward this time, the carried balance and the charge mode. In this layout the memo
            // itself is not part of the footer.
            string strFootRemark = "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // A receipt flagged IsDelete = 1 gets the void mark appended to its footer remark.
            if (intIsDelete == 1)
            {
                strFootRemark += "(作废)";
            }
            sbReportFoot.Append("<bz>" + strFootRemark + "</bz>");
            StringBuilder sbReportSignInfo = new StringBuilder("");
            // The signature block carries only the collector's name placeholder.
            sbReportSignInfo.Append("<skr>$UserName$</skr>");

            //生成套打报表
            for (int i = 0; i < PagePrintCount; i++)
            {
                // Fresh builders on each pass keep one page's content out of the next page's
                // insert.
                StringBuilder strMainInfo = new StringBuilder("");
                StringBuilder strPayInfo = new StringBuilder("");

                // None of these inputs depends on i, so every page receives the same totals. For
                // example, tax income 100, late fees 5 and PerSurplus 2 give a real amount of 107,
                // and a fee total of 120 plus late fees 5 gives a receivable of 125.
                pvTotalrealAmount = pvTotaltaxincome + pvTotalLateAmount + decPerSurplus;
                pvTotalRepAmount = pvTotalAmount + pvTotalLateAmount;

                // The remaining prepaid amount is PrecAmount minus the offset from LoadPreAmount,
                // for example 50 - 30 = 20. The overflow is SurplusAmount minus PerSurplus, for
                // example 8 - 2 = 6.
                pvSurplusAmount = decPrecAmount - pvTotalPrecAmountbala;
                pvTotalOverflowAmount = decSurplusAmount - decPerSurplus;
                //打印数据并填充到strMainInfo(主要是相关费用信息)
                //strPayInfo填充到备注区域
                GetPageRow(TableD, PagePrintCount, i, PerPagePrintCount, ref strMainInfo, ref strPayInfo, strReportHead
                           , strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, pvTotalRepAmount
                           , pvTotalrealAmount, pvTotalVATAmount, decPrecAmount, pvTotalPrecAmountbala, pvSurplusAmount, pvTotalOverflowAmount, decPerSurplus
                           , decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName
                           , strRenderCustName, strReferReason, strAuditUserName, strHisPrintTimes, pvTimes, intIsDelete
                           , PubCommID, sbReportHeadInfo.ToString(), sbReportFoot.ToString(), sbReportSignInfo.ToString()
                           , arryString, arryTable, true);


                //增加空打单元格
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");//单位抬头
                // Each command gives a row expression and a column, with the row written as a base
                // plus 13 times $RowNum$. With RowNum 1, the date cell's row evaluates to 3 + 13 =
                // 16 in column 8.
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),8</COMMAND>");//日期
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");//业主
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");//费用项目
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");//摘要
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),8</COMMAND>");//金额
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),9</COMMAND>");//滞纳金
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");//费用项目合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),5</COMMAND>");//应收合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");//合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),2</COMMAND>");//合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),6</COMMAND>");//票据号
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),8</COMMAND>");//付费账户

                // One temporary report row is inserted per page, keyed by the community, bill
                // date, customer, room, login user and bill number, with the page's main text and
                // pay-area text.
                InsertReportReceipt(PubCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strMainInfo.ToString(), strPayInfo.ToString(), LoginSQLConnStr);
            }
        }

        /// <summary>
        /// 收款票据A4横版测试按周期名称换行
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司地区码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">登陆账户名</param>
        /// <param name="strReceID">票据ID</param>
        /// <param name="strRepType">报表类型</param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">票据类型</param>
        public void CreReceiptPrintB5hTDTest(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same guard as in CreReceiptPrintB5hTD: a blank or "0" receipt ID returns before any
            // query or delete.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            // Header locals that stay empty or zero when no header row is found or the receipt
            // type is not "1" or "3".
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strAuditUserName = "";
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            long lngUseRepID = 0;
            decimal decPrecAmount = 0;
            int intIsDelete = 0;
            decimal pvTotalAmount = 0;
            decimal pvTotalRepAmount = 0;
            decimal pvTotalLateAmount = 0;
            decimal pvTotaltaxincome = 0;
            decimal pvTotalrealAmount = 0;
            decimal pvTotalOverflowAmount = 0;
            decimal pvTotalPrecAmountbala = 0;
            decimal pvSurplusAmount = 0;
            decimal pvTotalVATAmount = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateOld = "";
            //票据ID
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int PubCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dt = null;
            // Type "1" reads a fee receipt header and type "3" an advance-fee receipt header; both
            // are keyed only by the receipt ID.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRFeesReceipts();
                pStrMod.ReceID = lngReceID;

                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pStrMod);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pStrMod.ReceID = lngReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pStrMod);
            }

            // Only receipt types "1" and "3" assign dt. Any other value leaves it null, and no
            // header fields are read. If no row is found, the header fields stay empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only row 0 of the header result is used.
                strReceMemo = dt.Rows[0]["ReceMemo"].ToString();
                strBillsSign = dt.Rows[0]["BillsSign"].ToString();//票据号
                strCustID = dt.Rows[0]["CustID"].ToString();
                strRoomID = dt.Rows[0]["RoomID"].ToString();
                strChargeMode = dt.Rows[0]["ChargeMode"].ToString();
                strUserCode = dt.Rows[0]["UserCode"].ToString();
                strUserName = dt.Rows[0]["UserName"].ToString();
                strBillsDate = dt.Rows[0]["BillsDate"].ToString();
                strPrintTimes = dt.Rows[0]["PrintTimes"].ToString();
                strCustName = dt.Rows[0]["CustName"].ToString();
                strRoomSign = dt.Rows[0]["RoomSign"].ToString();
                strAuditUserName = dt.Rows[0]["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dt.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = dt.Rows[0]["RenderCustName"].ToString();
                // An empty payer name falls back to the customer name before it is passed to
                // GetPageRow.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dt.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dt.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dt.Rows[0]["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(dt.Rows[0]["IsDelete"].ToString());
                strBillBankName = dt.Rows[0]["BillBankName"].ToString();
                strBankAccount = dt.Rows[0]["BankAccount"].ToString();
                strReferReason = dt.Rows[0]["ReferReason"].ToString();
                strBillsDateOld = AppGlobal.StrToDate(dt.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is released once its fields are copied.
            if (dt != null) { dt.Dispose(); }

            //先删除临时表里的数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(PubCommID, LoginUserCode);
            //创建临时表
            DataTable TableD = CreDataTableTemp();
            // Detail rows are loaded after the temporary report rows for this community and user
            // have been removed, so the inserts at the end of the method start from that cleared
            // set.
            DataTable pStrDetModE = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(PubCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder feeMemo = new StringBuilder("");
            StringBuilder feeCarSign = new StringBuilder("");
            // Unlike CreReceiptPrintB5hTD, the summary template holds no receipt memo, so each fee
            // line shows only its period, readings, usage and price; the memo moves to the footer
            // instead.
            feeMemo.Append("$FeesStateDate$至$FeesEndDate$");
            feeMemo.Append(" $StartDegree$");
            feeMemo.Append("-$EndDegree$");
            feeMemo.Append(" $Dosage$");
            feeMemo.Append(" $Price$");
            // The parking summary likewise omits the memo and keeps the place or car sign and the
            // count.
            feeCarSign.Append("$FeesStateDate$至$FeesEndDate$");
            feeCarSign.Append(" $ParkNameCarSign$");
            feeCarSign.Append(" $Num$");

            //合并写入
            CombRows(pStrDetModE, strIsComb, LoginCommID, feeMemo.ToString(), feeCarSign.ToString(), ref TableD, ref pvTotalAmount, ref pvTotaltaxincome, ref pvTotalLateAmount, ref pvTotalVATAmount, LoginSQLConnStr);
            //报表表头
            string strReportHead = "";
            // Both receipt types give the same heading, built from the region code, community name
            // and the receipt title.
            if (strReceiptType == "1")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }
            else if (strReceiptType == "3")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }


            //获取冲抵预存款金额
            pvTotalPrecAmountbala = LoadPreAmount(PubCommID, lngReceID, LoginSQLConnStr);

            // A non-empty charge mode from LoadChargeMode overrides the header's value.
            string sChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (sChargeMode != "")
            {
                strChargeMode = sChargeMode;
            }


            //查询打印次数
            int pvTimes = AppGlobal.StrToInt(strPrintTimes);
            //打印轨迹
            string strHisPrintTimes = "";
            int intBillType = 1;
            // Print history is fetched only for reprints, meaning a stored count above 1.
            if (pvTimes > 1)
            {
                strHisPrintTimes = GetPrintHis(lngReceID, PubCommID, strBillsSign, pvTimes, intBillType, LoginSQLConnStr);
            }

            //计算打印的票据份数
            int PagePrintCount = 0; //总页码数，单位：页
            // Five fee rows per page, as in CreReceiptPrintB5hTD.
            int PerPagePrintCount = 5;  //每页票据行数   ----表示一份票据里边有多少个费用项目
            //计算出总页码（第一份票据的页码数）
            if (TableD.Rows.Count % PerPagePrintCount == 0)
            {
                // Exact multiple: 15 rows gives 3 pages. Zero rows gives 0 pages, and no page is
                // inserted.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount;
            }
            else
            {
                // Remainder case: 7 rows gives 7 / 5 + 1 = 2 pages.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount + 1;
            }

            //报表头文件
            StringBuilder sbReportHeadInfo = new StringBuilder("");
            sbReportHeadInfo.Append("<head>$RepHead$</head>");
            sbReportHeadInfo.Append("<nyr>$Year$   $Month$   $Day$ </nyr>");
            sbReportHeadInfo.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            // The page suffix is added only when the receipt spans more than one page.
            if (PagePrintCount == 1)
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // Index-paired column keys and table columns, the same four as in
            // CreReceiptPrintB5hTD, including the late-fee column.
            string[] arryString = new string[] { "fy", "zy", "znj", "je" };
            string[] arryTable = new string[] { "CostName", "Summary", "LateFeeAmount", "TotalAmount" };
            //报表底部信息
            StringBuilder sbReportFoot = new StringBuilder("");
            sbReportFoot.Append("<dxss>$PaidAmount$</dxss>");
            sbReportFoot.Append("<xxss>$PaidAmount$</xxss>");
            // The memo is escaped with SecurityElement.Escape, which replaces <, >, &, " and '
            // with XML entities. This keeps a memo containing those characters from breaking the
            // <bz> element it is wrapped in. The placeholders that follow are not escaped.
            string strFootRemark = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // IsDelete = 1 appends the void mark after the charge mode.
            if (intIsDelete == 1)
            {
                strFootRemark += "(作废)";
            }
            sbReportFoot.Append("<bz>" + strFootRemark + "</bz>");
            StringBuilder sbReportSignInfo = new StringBuilder("");
            sbReportSignInfo.Append("<skr>$UserName$</skr>");

            //生成套打报表
            for (int i = 0; i < PagePrintCount; i++)
            {
                // Each page starts with empty builders for its main and pay text.
                StringBuilder strMainInfo = new StringBuilder("");
                StringBuilder strPayInfo = new StringBuilder("");

                // Totals are recomputed per page from values that do not change between pages. For
                // example, tax income 80, late fees 0 and PerSurplus 10 give 90.
                pvTotalrealAmount = pvTotaltaxincome + pvTotalLateAmount + decPerSurplus;
                pvTotalRepAmount = pvTotalAmount + pvTotalLateAmount;

                // For example, PrecAmount 40 minus an offset of 40 leaves a remaining prepaid
                // amount of 0, and SurplusAmount 10 minus PerSurplus 10 gives an overflow of 0.
                pvSurplusAmount = decPrecAmount - pvTotalPrecAmountbala;
                pvTotalOverflowAmount = decSurplusAmount - decPerSurplus;
                //打印数据并填充到strMainInfo(主要是相关费用信息)
                //strPayInfo填充到备注区域
                GetPageRow(TableD, PagePrintCount, i, PerPagePrintCount, ref strMainInfo, ref strPayInfo, strReportHead
                           , strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, pvTotalRepAmount
                           , pvTotalrealAmount, pvTotalVATAmount, decPrecAmount, pvTotalPrecAmountbala, pvSurplusAmount, pvTotalOverflowAmount, decPerSurplus
                           , decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName
                           , strRenderCustName, strReferReason, strAuditUserName, strHisPrintTimes, pvTimes, intIsDelete
                           , PubCommID, sbReportHeadInfo.ToString(), sbReportFoot.ToString(), sbReportSignInfo.ToString()
                           , arryString, arryTable, true);


                //增加空打单元格
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");//单位抬头
                // Same row stride of 13 as in CreReceiptPrintB5hTD. With RowNum 0, the owner cell
                // is row 4, column 2.
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),8</COMMAND>");//日期
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");//业主
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");//费用项目
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");//摘要
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),8</COMMAND>");//金额
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),9</COMMAND>");//滞纳金
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");//费用项目合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),5</COMMAND>");//应收合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");//合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),2</COMMAND>");//合计
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),6</COMMAND>");//票据号
                strPayInfo.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),8</COMMAND>");//付费账户

                // One temporary report row is inserted per page.
                InsertReportReceipt(PubCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strMainInfo.ToString(), strPayInfo.ToString(), LoginSQLConnStr);
            }
        }


        /// <summary>
        /// 收款票据 中横式
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司地区码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">登陆账户名</param>
        /// <param name="strReceID">票据ID</param>
        /// <param name="strRepType">报表类型</param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">票据类型</param>
        public void CreReceiptPrintB8h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // A blank or "0" receipt ID ends the call before any database access.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            // Header defaults that survive when no header row is found.
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strAuditUserName = "";
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            long lngUseRepID = 0;
            decimal decPrecAmount = 0;
            int intIsDelete = 0;
            decimal pvTotalAmount = 0;
            decimal pvTotalRepAmount = 0;
            decimal pvTotalLateAmount = 0;
            decimal pvTotaltaxincome = 0;
            decimal pvTotalrealAmount = 0;
            decimal pvTotalOverflowAmount = 0;
            decimal pvTotalPrecAmountbala = 0;
            decimal pvSurplusAmount = 0;
            decimal pvTotalVATAmount = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateOld = "";
            //票据ID
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int PubCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dt = null;
            // The receipt type selects between the fee receipt and the advance-fee receipt header
            // queries; other types leave dt null.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRFeesReceipts();
                pStrMod.ReceID = lngReceID;

                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pStrMod);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pStrMod = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pStrMod.ReceID = lngReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pStrMod);
            }

            // Only receipt types "1" and "3" assign dt. Any other value leaves it null, and no
            // header fields are read. If no row is found, the header fields stay empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first header row is copied into the locals.
                strReceMemo = dt.Rows[0]["ReceMemo"].ToString();
                strBillsSign = dt.Rows[0]["BillsSign"].ToString();//票据号
                strCustID = dt.Rows[0]["CustID"].ToString();
                strRoomID = dt.Rows[0]["RoomID"].ToString();
                strChargeMode = dt.Rows[0]["ChargeMode"].ToString();
                strUserCode = dt.Rows[0]["UserCode"].ToString();
                strUserName = dt.Rows[0]["UserName"].ToString();
                strBillsDate = dt.Rows[0]["BillsDate"].ToString();
                strPrintTimes = dt.Rows[0]["PrintTimes"].ToString();
                strCustName = dt.Rows[0]["CustName"].ToString();
                strRoomSign = dt.Rows[0]["RoomSign"].ToString();
                strAuditUserName = dt.Rows[0]["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dt.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = dt.Rows[0]["RenderCustName"].ToString();
                // The payer name falls back to the customer name when blank.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dt.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dt.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dt.Rows[0]["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(dt.Rows[0]["IsDelete"].ToString());
                strBillBankName = dt.Rows[0]["BillBankName"].ToString();
                strBankAccount = dt.Rows[0]["BankAccount"].ToString();
                strReferReason = dt.Rows[0]["ReferReason"].ToString();
                strBillsDateOld = AppGlobal.StrToDate(dt.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is disposed after its values are copied.
            if (dt != null) { dt.Dispose(); }

            //先删除临时表里的数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(PubCommID, LoginUserCode);
            //创建临时表
            DataTable TableD = CreDataTableTemp();
            // Details are read after the temporary report rows for this community and user were
            // cleared.
            DataTable pStrDetModE = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(PubCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder feeMemo = new StringBuilder("");
            StringBuilder feeCarSign = new StringBuilder("");
            // In this layout each reading is labeled inline, with a label before the start
            // reading, end reading, usage and price tokens. The memo is not included here.
            feeMemo.Append("$FeesStateDate$至$FeesEndDate$");
            feeMemo.Append(";起$StartDegree$");
            feeMemo.Append("止$EndDegree$");
            feeMemo.Append("用量$Dosage$");
            feeMemo.Append("单价$Price$");
            // The parking summary keeps only the period and the count, separated by a semicolon,
            // with no place or car sign token.
            feeCarSign.Append("$FeesStateDate$至$FeesEndDate$");
            feeCarSign.Append(";$Num$");

            //合并写入
            CombRows(pStrDetModE, strIsComb, LoginCommID, feeMemo.ToString(), feeCarSign.ToString(), ref TableD, ref pvTotalAmount, ref pvTotaltaxincome, ref pvTotalLateAmount, ref pvTotalVATAmount, LoginSQLConnStr);
            //报表表头
            string strReportHead = "";
            // Types "1" and "3" share one heading text.
            if (strReceiptType == "1")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }
            else if (strReceiptType == "3")
            {
                strReportHead = strCorpRegionCode + strCommName + "收款票据";
            }


            //获取冲抵预存款金额
            pvTotalPrecAmountbala = LoadPreAmount(PubCommID, lngReceID, LoginSQLConnStr);

            // A non-empty charge mode from LoadChargeMode replaces the header's value.
            string sChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (sChargeMode != "")
            {
                strChargeMode = sChargeMode;
            }


            //查询打印次数
            int pvTimes = AppGlobal.StrToInt(strPrintTimes);
            //打印轨迹
            string strHisPrintTimes = "";
            int intBillType = 1;
            // Print history is only requested when the print count exceeds 1.
            if (pvTimes > 1)
            {
                strHisPrintTimes = GetPrintHis(lngReceID, PubCommID, strBillsSign, pvTimes, intBillType, LoginSQLConnStr);
            }

            //计算打印的票据份数
            int PagePrintCount = 0; //总页码数，单位：页
            // Rows per page come from AppGlobal.LimitCount instead of a fixed 5, and the same
            // value is passed to GetPageRow, so page splitting and row filling agree.
            int PerPagePrintCount = AppGlobal.LimitCount;  //每页票据行数   ----表示一份票据里边有多少个费用项目
            //计算出总页码（第一份票据的页码数）
            if (TableD.Rows.Count % PerPagePrintCount == 0)
            {
                // Exact multiple of the per-page limit. For example, with a limit of 6, 12 rows
                // give 2 pages.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount;
            }
            else
            {
                // Remainder case. For example, with a limit of 6, 13 rows give 13 / 6 + 1 = 3
                // pages.
                PagePrintCount = TableD.Rows.Count / PerPagePrintCount + 1;
            }

            //报表头文件
            StringBuilder sbReportHeadInfo = new StringBuilder("");
            sbReportHeadInfo.Append("<head>$RepHead$</head>");
            // The date line writes Chinese year, month and day characters between the tokens
            // instead of the spaces used by the other two layouts.
            sbReportHeadInfo.Append("<nyr>$Year$年$Month$月$Day$日</nyr>");
            sbReportHeadInfo.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            // Multi-page receipts add the page-of-total suffix after the bill number.
            if (PagePrintCount == 1)
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                sbReportHeadInfo.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // Three index-paired columns: there is no late-fee key or LateFeeAmount column in this
            // layout.
            string[] arryString = new string[] { "fy", "zy", "je" };
            string[] arryTable = new string[] { "CostName", "Summary", "TotalAmount" };
            //报表底部信息
            StringBuilder sbReportFoot = new StringBuilder("");
            sbReportFoot.Append("<dxss>$PaidAmount$</dxss>");
            sbReportFoot.Append("<xxss>$PaidAmount$</xxss>");
            // The memo is XML-escaped and placed at the front of the footer remark, as in
            // CreReceiptPrintB5hTDTest.
            string strFootRemark = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // The void mark is appended when IsDelete is 1.
            if (intIsDelete == 1)
            {
                strFootRemark += "(作废)";
            }
            sbReportFoot.Append("<bz>" + strFootRemark + "</bz>");
            StringBuilder sbReportSignInfo = new StringBuilder("");
            sbReportSignInfo.Append("<skr>$UserName$</skr>");

            //生成套打报表
            for (int i = 0; i < PagePrintCount; i++)
            {
                // New builders per page keep page contents separate.
                StringBuilder strMainInfo = new StringBuilder("");
                StringBuilder strPayInfo = new StringBuilder("");

                // Same per-page totals as the other layouts. Late fees still add into both sums,
                // even though no late-fee column is printed.
                pvTotalrealAmount = pvTotaltaxincome + pvTotalLateAmount + decPerSurplus;
                pvTotalRepAmount = pvTotalAmount + pvTotalLateAmount;

                // Remaining prepaid amount and overflow, computed the same way on every page.
                pvSurplusAmount = decPrecAmount - pvTotalPrecAmountbala;
                pvTotalOverflowAmount = decSurplusAmount - decPerSurplus;
                //打印数据并填充到strMainInfo(主要是相关费用信息)
                //strPayInfo填充到备注区域
                GetPageRow(TableD, PagePrintCount, i, PerPagePrintCount, ref strMainInfo, ref strPayInfo, strReportHead
                           , strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, pvTotalRepAmount
                           , pvTotalrealAmount, pvTotalVATAmount, decPrecAmount, pvTotalPrecAmountbala, pvSurplusAmount, pvTotalOverflowAmount, decPerSurplus
                           , decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName
                           , strRenderCustName, strReferReason, strAuditUserName, strHisPrintTimes, pvTimes, intIsDelete
                           , PubCommID, sbReportHeadInfo.ToString(), sbReportFoot.ToString(), sbReportSignInfo.ToString()
                           , arryString, arryTable, true);


                // This layout appends no AddNotPrintCell commands, so the pay text holds only what
                // GetPageRow wrote before the page is inserted.
                InsertReportReceipt(PubCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strMainInfo.ToString(), strPayInfo.ToString(), LoginSQLConnStr);
            }
        }
    }
}
