/*
 * Builds paged receipt print data for one receipt ID and stores each page as a temporary report
 * record for the logged-in user. Both methods load the receipt header from the fees-receipt or
 * advance-fees-receipt table, chosen by the receipt type, and delete the user's earlier temporary
 * receipt records before reading the detail lines. They then split the lines into pages and insert
 * one record per page. CreReceiptPrintA3_FHY writes a finished <ROW> fragment with its values
 * filled in. CreReceiptPrint_CDSSJXFP builds templates with $...$ placeholders and passes them,
 * with the values, to CombRows, GetPageRow and InsertReportReceipt.
 */
using System;
using System.Text;
using System.Data;
using DBComTables.Charges;
using BusinessRule;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// Fills fixed, numbered slots (dybh1, fymc1, …) for each detail line, so each page of the
        /// layout shows at most AppGlobal.LimitCount lines.
        /// </summary>
        public void CreReceiptPrintA3_FHY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb,string strReceiptType)
        {
            // An empty or "0" receipt ID returns before the delete call below, so the user's
            // earlier temporary receipt records stay in place.
            if (strReceID == "" || strReceID == "0") return;
            string strMemo = "";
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

            decimal decLastSumPrecAmount = 0;//上次结余预交额
            decimal decOffsetPrecAmount = 0;//本次冲抵额
            decimal decThisSumPrecAmount = 0;//本次结余预交额
            decimal decFactAmount = 0;//本次结转
            decimal decThisPerSurplus = 0;//本次结转不含预交
            decimal decPaidAmount = 0;//本次实收金额
            decimal decTmp = 0;

            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strTmpSpan = "";

            // The project name and the region lookup result are read once and reused in the
            // heading of every page.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCompName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTmpBillsDate = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int lngCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int IsDelete = 0;
            DataTable dt = null;
            // Only receipt types "1" and "3" load a header; any other type leaves dt null and no
            // header fields are read.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tbFeesReceipts = new TbHSPRFeesReceipts();
                tbFeesReceipts.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts tbAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                tbAdvanceFeesReceipts.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbAdvanceFeesReceipts);
            }
            // Only the first header row is read. If no row comes back, every header text stays
            // empty and every amount stays 0, but the detail lines are still paged and inserted.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                strMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strUserCode = dr["UserCode"].ToString();
                strUserName = dr["UserName"].ToString();
                strBillsDate = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomSign = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                // The render customer name falls back to the customer name when the column is
                // empty.
                if (strRenderCustName == "") { strRenderCustName = strCustName; }
                decThisPerSurplus = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decOffsetPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                // The bill date is reformatted with a 24-hour clock for the sksj element.
                strTmpBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (strUserCode == "") { strUserCode = LoginUserCode; }
            // The header fields have already been copied into locals, so the table is not needed
            // after this point.
            if (dt != null) { dt.Dispose(); }

            //删除该用户所有收据打印临时记录
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(lngCommID, LoginUserCode);
            //读取收费行数据
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("dybh", typeof(string));
            dtTemp.Columns.Add("fy", typeof(string));
            dtTemp.Columns.Add("zy", typeof(string));
            dtTemp.Columns.Add("dj", typeof(string));
            dtTemp.Columns.Add("je", typeof(string));
            // The receipt type is passed as an integer, so "1" and "3" select the same kind of
            // receipt whose header was loaded above.
            DataTable DtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_NewFeesReceipts_Detail_SDDSFHY_Filter(lngCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            // The amount from LoadPreAmount is written to the bccd element on every page.
            decPaidAmount = LoadPreAmount(lngCommID, lngReceID, LoginSQLConnStr);
            // The page count is the row count divided by the page size, rounded up. With a limit
            // of 5, 12 rows give 12/5+1 = 3 pages and 10 rows give 2. With 0 rows the count is 0,
            // so the loop never runs and nothing is inserted.
            int intMultiples = 0;//页数
            //行数 除以 每页的行数
            if (DtDetail.Rows.Count % AppGlobal.LimitCount == 0)
            {
                intMultiples = DtDetail.Rows.Count / AppGlobal.LimitCount;
            }
            else
            {
                intMultiples = DtDetail.Rows.Count / AppGlobal.LimitCount + 1;
            }
            //生成打印数据
            //*************************
            //  部分名称使用说明
            //*************************
            //$Page$ 当前页码
            //$Multiples$ 总页数
            //$FeesStateDate$ 收费开始时间
            //$FeesEndDate$  收费终止时间
            //$Num$ 笔数
            //$Price$ 单价
            //$Dosage$  用量
            //$StartDegree$  起始度数
            //$EndDegree$  终止度数
            //$LastSumPrecAmount$ 上期预缴款
            //$UserName$  缴款人
            //$BillsSign$  票据号码
            //$SmallAmount$  小写金额
            //$BigAmount$  大写金额
            //$CommName$  小区
            //$RoomSign$  房号
            //$CustName$   客户姓名
            //$Year$   年
            //$Month$  月
            //$Day$  日
            //$RepHead$ 报表标题
            for (int rowspage = 0; rowspage < intMultiples; rowspage++)
            {
                StringBuilder sb = new StringBuilder("");
                StringBuilder sbCmd = new StringBuilder("");
                // k is the exclusive end index of this page, clamped to the row count. With 12
                // rows and a limit of 5, page index 2 gives k = 15, clamped to 12, so it covers
                // rows 10 and 11.
                int k = (rowspage + 1) * AppGlobal.LimitCount;//截止行数
                if (k > DtDetail.Rows.Count)
                {
                    k = DtDetail.Rows.Count;
                }
                // decTmp restarts at 0 for each page, so each page's total covers only its own
                // lines.
                decTmp = 0;
                sb.Append("<ROW>");
                // Names from the database pass through SecurityElement.Escape, which turns
                // characters such as < and & into entities so the fragment stays well-formed XML.
                sb.Append("<head>" + strCompName + System.Security.SecurityElement.Escape(strCommName) + "项目专用收据</head>");
                sb.Append("<yqr>客户名称：" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
                // The bill date is printed in a year-month-day form with Chinese unit characters.
                sb.Append("<skrq>" + AppGlobal.StrToDate(strBillsDate).ToString("yyyy年MM月dd日") + "</skrq>");
                sb.Append("<pjh>" + strBillsSign + "</pjh>");
                int intRewNumber = 0;
                // intRewNumber is the 1-based slot number on the page, not the row index. The row
                // index keeps counting across pages.
                for (int i = rowspage * AppGlobal.LimitCount; i < k; i++)
                {
                    intRewNumber++;
                    strTmpSpan = "dybh" + intRewNumber.ToString();
                    // Each slot first gets its five tags empty and then the same five tags again
                    // with values. Every filled slot therefore carries both pairs.
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "fymc" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "fyqj" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "dj" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "je" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "dybh" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + ">" + System.Security.SecurityElement.Escape(DtDetail.Rows[i]["RoomSign"].ToString()) + "</" + strTmpSpan + ">");
                    strTmpSpan = "fymc" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + ">" + System.Security.SecurityElement.Escape(DtDetail.Rows[i]["CostName"].ToString()) + "</" + strTmpSpan + ">");
                    strTmpSpan = "fyqj" + intRewNumber.ToString();
                    // The fee period is formatted as start~end, with both dates reduced to
                    // yyyy-MM-dd.
                    string strForDate = "费用期间:" + AppGlobal.StrToDate(DtDetail.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd") + "~" + AppGlobal.StrToDate(DtDetail.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    sb.Append("<" + strTmpSpan + ">" + strForDate + "</" + strTmpSpan + ">");
                    strTmpSpan = "dj" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + ">" + DtDetail.Rows[i]["PerStanAmount"].ToString() + "</" + strTmpSpan + ">");
                    strTmpSpan = "je" + intRewNumber.ToString();
                    sb.Append("<" + strTmpSpan + ">" + DtDetail.Rows[i]["ChargeAmount"].ToString() + "</" + strTmpSpan + ">");
                    // The charge amount is printed as stored, and its decimal value is added to
                    // the page total.
                    decTmp = decTmp + AppGlobal.StrToDec(DtDetail.Rows[i]["ChargeAmount"].ToString());
                }
                //生成打印列
                for (int i = intRewNumber + 1; i <= AppGlobal.LimitCount; i++)
                {
                    // Any slots after the last filled one, up to LimitCount, get empty tags. With
                    // a limit of 5 and 2 lines on the last page, slots 3 to 5 are padded, so every
                    // page carries the same slot names.
                    strTmpSpan = "dybh" + i.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "fymc" + i.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "fyqj" + i.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "dj" + i.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                    strTmpSpan = "je" + i.ToString();
                    sb.Append("<" + strTmpSpan + "></" + strTmpSpan + ">");
                }
                // LoadChargeMode is called for each page. A non-empty result replaces the charge
                // mode read from the header.
                string tmpStr = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (tmpStr != "")
                {
                    strChargeMode = tmpStr;
                }
                //加载缴费信息
                decFactAmount = decPerSurplus;
                // The header surplus is added to every page's total. Charges of 80 plus a surplus
                // of 20 write 100 to both dxss and xxss.
                decTmp = decTmp + decPerSurplus;
                sb.Append("<dxss>" + decTmp + "</dxss>");
                sb.Append("<xxss>" + decTmp + "</xxss>");
                // scyjye shows the header PrecAmount, and bccd shows the LoadPreAmount result.
                sb.Append("<scyjye>" + decOffsetPrecAmount + "</scyjye>");
                sb.Append("<bccd>" + decPaidAmount + "</bccd>");
                sb.Append("<bcyjye>" + decThisSumPrecAmount + "</bcyjye>");
                sb.Append("<scjzye>" + decLastSumPrecAmount + "</scjzye>");
                // bcjz repeats the header PerSurplus, and bcjzye shows the header SurplusAmount.
                sb.Append("<bcjz>" + decFactAmount + "</bcjz>");
                sb.Append("<bcjzye>" + decThisPerSurplus + "</bcjzye>");
                sb.Append("<skfs>" + strChargeMode + "</skfs>");
                sb.Append("<zbz>" + System.Security.SecurityElement.Escape(strMemo) + "</zbz>");
                sb.Append("<skr>" + strUserName + "</skr>");
                sb.Append("<sksj>" + strTmpBillsDate + "</sksj>");
                sb.Append("</ROW>");
                //将合格数据 生成收据信息表数据 方便打印 导出 报表
                TbReportReceipt tbRepReceipt = new TbReportReceipt();
                // Each page becomes its own report record with RepID 0 and PrintTimes fixed at 1.
                // The page's whole fragment goes into Rowdata.
                tbRepReceipt.CommID = lngCommID;
                tbRepReceipt.RepID = 0;
                // PrintDate takes the raw BillsDate text, not the reformatted value.
                tbRepReceipt.PrintDate = strBillsDate;
                tbRepReceipt.CustID = AppGlobal.StrToLong(strCustID);
                tbRepReceipt.RoomID = AppGlobal.StrToLong(strRoomID);
                tbRepReceipt.PrintTimes = 1;//每次都是1
                tbRepReceipt.UserCode = LoginUserCode;
                tbRepReceipt.BillsSign = strBillsSign;
                tbRepReceipt.Rowdata = sb.ToString();
                tbRepReceipt.CommandData = sbCmd.ToString();
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tbRepReceipt);
            }
        }



        /// <summary>
        /// Merges detail lines through CombRows according to strIsComb, then pages the merged rows
        /// five per page. It leaves placeholder substitution and slot layout to GetPageRow.
        /// </summary>
        public void CreReceiptPrint_CDSSJXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // As in the A3 method, an empty or "0" ID returns before any record is deleted or
            // written.
            if (strReceID == "" || strReceID == "0") return;
            string strMemo = "";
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

            decimal decLastSumPrecAmount = 0;//上次结余预交额
            decimal decOffsetPrecAmount = 0;//本次冲抵额
            decimal decThisSumPrecAmount = 0;//本次结余预交额
            decimal decFactAmount = 0;//本次结转
            decimal decThisPerSurplus = 0;//本次结转不含预交
            decimal decSumDueAmount = 0;
            decimal decSumChargeAmount = 0;
            decimal decSumLateFeeAmount = 0;
            decimal decSumWaivAmount = 0;
            decimal decTmp = 0;

            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCompName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTmpBillsDate = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int lngCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int IsDelete = 0;
            // This value is replaced with 5 before the page count is computed, so the global limit
            // does not affect paging in this method.
            int intLimitCount = AppGlobal.LimitCount;
            DataTable dt = null;
            // Only types "1" and "3" load a header; any other type leaves dt null and no header
            // fields are read.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tbFeesReceipts = new TbHSPRFeesReceipts();
                tbFeesReceipts.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts tbAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                tbAdvanceFeesReceipts.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbAdvanceFeesReceipts);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                strMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strUserCode = dr["UserCode"].ToString();
                strUserName = dr["UserName"].ToString();
                strBillsDate = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomSign = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                if (strRenderCustName == "") { strRenderCustName = strCustName; }
                decThisPerSurplus = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decOffsetPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                strTmpBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (strUserCode == "") { strUserCode = LoginUserCode; }
            if (dt != null) { dt.Dispose(); }

            //删除该用户所有收据打印临时记录
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(lngCommID, LoginUserCode);
            //读取收费行数据
            DataTable dtTemp = CreDataTableTemp();
            // This uses a different detail query from the A3 method, again filtered by project,
            // receipt and receipt type.
            DataTable DtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(lngCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            //打印顺序
            StringBuilder strRepCost1;
            StringBuilder strRepCost2;
            strRepCost1 = new StringBuilder("");
            strRepCost2 = new StringBuilder("");
            // Two line-summary templates are built. The first lists period, start reading, end
            // reading, dosage and unit price. The second lists period and count. Both are handed
            // to CombRows, which fills dtTemp.
            strRepCost1.Append("$FeesStateDate$至$FeesEndDate$");
            strRepCost1.Append(";起$StartDegree$");
            strRepCost1.Append("止$EndDegree$");
            strRepCost1.Append("用量$Dosage$");
            strRepCost1.Append("单价$Price$");
            strRepCost2.Append("$FeesStateDate$至$FeesEndDate$");
            strRepCost2.Append(";$Num$");
            // CombRows fills dtTemp with the rows to print and returns through ref the due,
            // charge, late-fee and waived totals used in the per-page figures below.
            CombRows(DtDetail, strIsComb, LoginCommID, strRepCost1.ToString(), strRepCost2.ToString(), ref dtTemp, ref decSumDueAmount, ref decSumChargeAmount, ref decSumLateFeeAmount, ref decSumWaivAmount, LoginSQLConnStr);


            //加载 打印标题
            string strRepHead = "示例公司机打发票";
            //加载预缴金额
            decLastSumPrecAmount = LoadPreAmount(lngCommID, lngReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the header value before it is
            // baked into the head template.
            string tmpStr = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (tmpStr != "")
            {
                strChargeMode = tmpStr;
            }
            // Print history is loaded only when the header's PrintTimes is above 1. A value of "3"
            // loads history; "1" or an empty value leaves strHisPrintInfo empty.
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strHisPrintInfo = "";
            // Bill type 1 is the only value passed to GetPrintHis here.
            int intBillType = 1;
            if (intPrintTimes > 1)
            {
                //加载前N次打印日志 
                strHisPrintInfo = GetPrintHis(lngReceID, lngCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }
            //判断行数是否需要分行
            int intMultiples = 0;
            decimal decTotalAmount; decTotalAmount = 0;
            // With 5 rows per page, 12 merged rows give 12 % 5 = 2, so 12/5+1 = 3 pages, and 10
            // rows give exactly 2. If dtTemp is empty, no page is built and no record is inserted.
            intLimitCount = 5;//每页的行数
            //行数 除以 每页的行数
            if (dtTemp.Rows.Count % intLimitCount == 0)
            {
                intMultiples = dtTemp.Rows.Count / intLimitCount;
            }
            else
            {
                intMultiples = dtTemp.Rows.Count / intLimitCount + 1;
            }
            // The head template holds placeholders rather than values. The same string is given to
            // GetPageRow for every page, together with the values for its placeholders.
            StringBuilder sbHead = new StringBuilder("");//头部信息----
            sbHead.Append("<head>$RepHead$</head>");
            sbHead.Append("<xqmc>$CommName$</xqmc>");
            sbHead.Append("<nyr>$Year$-$Month$-$Day$ </nyr>");
            sbHead.Append("<yqr>$RoomSign$  $CustName$</yqr>");
            sbHead.Append("<skfs>" + strChargeMode + "</skfs>");
            // A single page gets the plain bill number. Any other count adds a $Page$/$Multiples$
            // suffix; a count of 0 also takes this branch, but then the loop never runs.
            if (intMultiples == 1)
            {
                sbHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else//分页打印 需要加入分页信息
            {
                sbHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            //按行分割的章节列明细样式
            string[] RowCellFields = { "fy", "zy", "je" };
            // The output tag names and the dtTemp column names are listed in matching order: fy
            // with CostName, zy with Summary, je with TotalAmount.
            string[] RowCellValues = { "CostName", "Summary", "TotalAmount" };
            StringBuilder sbTotalInfo = new StringBuilder("");//合计信息
            // Both the dxss and xxss elements use the same $PaidAmount$ placeholder, so they show
            // the same amount.
            sbTotalInfo.Append("<dxss>$PaidAmount$</dxss>");
            sbTotalInfo.Append("<xxss>$PaidAmount$</xxss>");
            // Only the memo is escaped. The rest is fixed labels, each followed by a placeholder
            // for one of the advance-payment or carry-over amounts.
            string sbBZ = System.Security.SecurityElement.Escape(strMemo) + "预交金额:$LastSumPrecAmount$;本次冲抵金额:$OffsetPrecAmount$;冲抵余额:$ThisSumPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;";
            if (IsDelete == 1)
            {
                // When the header's IsDelete flag is 1, a void marker is appended to the remark.
                sbBZ = sbBZ + "(作废)";
            }
            sbTotalInfo.Append("<bz>" + sbBZ + "</bz>");
            StringBuilder sbFoot = new StringBuilder("");//尾部信息
            sbFoot.Append("<skr>$UserName$</skr>");
            StringBuilder sbFootCmd = new StringBuilder("");//尾部合计信息--用于打印销项发票
            //循环生成打印列
            for (int intPageNo = 0; intPageNo < intMultiples; intPageNo++)
            {
                // Both builders start empty for each page and are filled by GetPageRow through
                // ref, so pages do not share content.
                StringBuilder strDataRows = new StringBuilder(""); //打印名细行
                StringBuilder sbVarLimitCmd = new StringBuilder(""); //控制附属格式

                // These values do not depend on the page, so every page gets the same totals. For
                // example, charges 50, late fees 30 and surplus 20 give 100.
                decTotalAmount = decSumChargeAmount + decSumLateFeeAmount + decPerSurplus;
                // decTmp is the due total plus late fees. Due 60 and late fees 30 give 90.
                decTmp = decSumDueAmount + decSumLateFeeAmount;
                // The LoadPreAmount result is subtracted from the header PrecAmount. PrecAmount 40
                // and a loaded amount 15 give 25.
                decThisSumPrecAmount = decOffsetPrecAmount - decLastSumPrecAmount;
                // The header PerSurplus is subtracted from SurplusAmount. SurplusAmount 20 and
                // PerSurplus 5 give 15.
                decFactAmount = decThisPerSurplus - decPerSurplus;
                // GetPageRow receives the page index, the page count and the limit, plus the
                // templates and all header values, and appends this page's rows and commands to
                // the two builders.
                GetPageRow(dtTemp, intMultiples, intPageNo, intLimitCount, ref strDataRows, ref sbVarLimitCmd, strRepHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decTmp, decTotalAmount, decSumWaivAmount, decOffsetPrecAmount, decLastSumPrecAmount, decThisSumPrecAmount, decFactAmount, decPerSurplus, decThisPerSurplus, strChargeMode, strBillBankName, strBankAccount, strMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, strHisPrintInfo, intPrintTimes, IsDelete, lngCommID, sbHead.ToString(), sbTotalInfo.ToString(), sbFoot.ToString(), RowCellFields, RowCellValues, true);
                // These four AddNotPrintCell commands are appended after GetPageRow runs and keep
                // the $RowNum$ placeholder in their cell expressions. They reach the stored record
                // through the command argument of InsertReportReceipt.
                sbVarLimitCmd.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>"); //供应单位
                sbVarLimitCmd.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),2</COMMAND>");//税务登记号
                sbVarLimitCmd.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),5</COMMAND>"); //开户银行
                sbVarLimitCmd.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),9</COMMAND>");//账号
                //将合格数据 直接生成收据表数据 方便打印 导出 报表
                InsertReportReceipt(lngCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strDataRows.ToString(), sbVarLimitCmd.ToString(), LoginSQLConnStr);
            }
        }

    }
}
