/*
 * Builds printable pages for one fee receipt and stores each page through InsertReportReceipt, in
 * three variants: a base layout, one whose item summaries add late-fee and standard amounts and
 * whose header holds a literal date and escaped names, and one that joins the room signs of
 * several rooms. Each variant reads the receipt header row from the fees or advance-fees receipt
 * filter, as chosen by strReceiptType. It then calls Report_Receipt_Base_DeleteMain for the
 * community and login user, loads the detail rows and lets CombRows turn them into the dtbTemp
 * item table while returning four totals. Next it looks up the pre-paid amount and the charge
 * mode, and on reprints the print history. Items are split into pages of five, and for each page
 * GetPageRow fills the content from the head, total and end templates before the page is inserted.
 * The delete must come before the page loop.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;
using System.Web;
using Dapper;


using System.IO.Compression;
using System.Web.Configuration;
using Newtonsoft.Json;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成收据打印数据
        /// </summary>
        public void CreReceiptPrintC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any lookup, so
            // Report_Receipt_Base_DeleteMain is not called and no page is inserted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //查询信息
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = ""; string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strBillBankName = ""; string strBankAccount = ""; string strReferReason = "";
            string strAuditUserName = ""; string strName2 = "";
            decimal decCarriedForward = 0.00m;
            decimal decRealAmount = 0.00m;
            decimal decSumPaidAmount = 0.00m;
            decimal decSurplusAmount = 0.00m;
            // CombRows fills _decTemp8, _decTemp1 and _decTemp7 through ref, LoadPreAmount
            // supplies _decTemp4, and the page loop derives _decTemp2, _decTemp3, _decTemp5 and
            // _decTemp6. All of them start at zero, which is the value CombRows receives through
            // ref.
            decimal _decTemp1 = 0.00m;
            decimal _decTemp2 = 0.00m;
            decimal _decTemp3 = 0.00m;
            decimal _decTemp4 = 0.00m;
            decimal _decTemp5 = 0.00m;
            decimal _decTemp6 = 0.00m;
            decimal _decTemp7 = 0.00m;
            decimal _decTemp8 = 0.00m;
            // Name lookups and ID conversions run before the receipt type is checked; StrToLong
            // and StrToInt turn the string IDs into the numeric keys used by every later query.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            long iReceID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;
            DataTable tabReceipt = null;
            string strBillsDate1 = "";

            // Type "1" reads the header from the fees-receipt filter and type "3" from the
            // advance-fees-receipt filter. Both fill a model whose only set field is ReceID and
            // return a DataTable, and only its first row is read.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tabHeardModel = new TbHSPRFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_FeesReceipts_Base_Filter(ref tabHeardModel);
            }
            else if (strReceiptType == "3")
            {

                TbHSPRAdvanceFeesReceipts tabHeardModel = new TbHSPRAdvanceFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_AdvanceFeesReceipts_Base_Filter(ref tabHeardModel);
            }

            // tabReceipt is still null when strReceiptType is neither "1" nor "3", so this line
            // and the Dispose below skip it for other types. If no header row is found,
            // every field keeps its empty or zero default and the receipt still prints.
            if (tabReceipt != null && tabReceipt.Rows.Count > 0)
            {
                DataRow row = tabReceipt.Rows[0];
                strReceMemo = row["ReceMemo"].ToString();
                strBillsSign = row["BillsSign"].ToString();//--票据号码
                strCustID = row["CustID"].ToString();
                strRoomID = row["RoomID"].ToString();
                strChargeMode = row["ChargeMode"].ToString();

                strUserCode = row["UserCode"].ToString();
                strUserName = row["UserName"].ToString();
                strBillsDate = row["BillsDate"].ToString();//--票据日期
                strPrintTimes = row["PrintTimes"].ToString();
                strCustName = row["CustName"].ToString();
                strRoomSign = row["RoomSign"].ToString();//--房间标志
                strAuditUserName = row["AuditUserName"].ToString();
                // PerSurplus becomes decCarriedForward. The page loop adds it into _decTemp5 and
                // subtracts it to get _decTemp2, and GetPageRow also receives it unchanged.
                decCarriedForward = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                strName2 = row["RenderCustName"].ToString();
                // When RenderCustName is empty, the customer name stands in for strName2.
                if (strName2 == "")
                {
                    strName2 = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                // PrecAmount is held as decSumPaidAmount; the page loop later subtracts
                // LoadPreAmount's result from it to give _decTemp6.
                decSumPaidAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
                strBillBankName = row["BillBankName"].ToString();
                strBankAccount = row["BankAccount"].ToString();
                strReferReason = row["ReferReason"].ToString();
                strBillsDate1 = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//--票据日期
            }

            // With no UserCode on the header, or no header row at all, the login user's code is
            // used.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is released only after every needed value has been copied into
            // locals.
            if (tabReceipt != null) { tabReceipt.Dispose(); }
            TWBusinRule TWBusinRule1 = new TWBusinRule(LoginSQLConnStr);
            // This delete is keyed by community and login user, not by receipt, and runs before
            // the page loop, so it precedes every InsertReportReceipt of this call.
            TWBusinRule1.Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            DataTable dtbTemp;
            // CreDataTableTemp supplies the empty item table that CombRows fills by ref; its row
            // count then decides the page count.
            dtbTemp = CreDataTableTemp();

            //添加数据
            DataTable dtbFR = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, iReceID, AppGlobal.StrToInt(strReceiptType));
            //合帐打印
            StringBuilder detailTemplate1 = new StringBuilder("");//合并清单
            StringBuilder detailTemplate2 = new StringBuilder("");//不合并清单
            // The combined template carries the period, start and end readings, usage and unit
            // price, while the separate template carries only the period. Both keep their $…$
            // tokens for CombRows.
            detailTemplate1.Append("$FeesStateDate$至$FeesEndDate$");
            detailTemplate1.Append(";起$StartDegree$");
            detailTemplate1.Append("止$EndDegree$");
            detailTemplate1.Append("用量$Dosage$");
            detailTemplate1.Append("单价$Price$");

            detailTemplate2.Append("$FeesStateDate$至$FeesEndDate$");

            // CombRows gets the raw detail rows, the strIsComb flag and both templates. It writes
            // item rows into dtbTemp and returns four amounts through ref: decRealAmount,
            // _decTemp8, _decTemp1 and _decTemp7.
            CombRows(dtbFR, strIsComb, LoginCommID, detailTemplate1.ToString(), detailTemplate2.ToString(), ref dtbTemp, ref decRealAmount, ref _decTemp8, ref _decTemp1, ref _decTemp7, LoginSQLConnStr);
            // strCommAdd stays empty in this variant, so GetPageRow receives an empty value in
            // that position.
            string strCommAdd = "";
            // LoadPreAmount supplies _decTemp4, the amount later subtracted from decSumPaidAmount.
            _decTemp4 = this.LoadPreAmount(iCommID, iReceID, LoginSQLConnStr);
            string strPRType = this.LoadChargeMode(iReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the header's ChargeMode; an
            // empty result keeps the header value.
            if (strPRType != "")
            {
                strChargeMode = strPRType;
            }


            int PrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strOriginal = "";
            int intBillType = 1;
            // Print history is fetched only from the second print onward; with PrintTimes of 0 or
            // 1, strOriginal stays empty.
            if (PrintTimes > 1)
            {
                strOriginal = GetPrintHis(iReceID, iCommID, strBillsSign, PrintTimes, intBillType, LoginSQLConnStr);
            }
            //第一联
            int intPageCountTemp;
            int intLimitCountTemp;
            intPageCountTemp = 0;
            intLimitCountTemp = 5;
            // Ceiling division at five items per page. For 12 rows, 12 % 5 = 2, so 12 / 5 + 1 = 3
            // pages; 10 rows give exactly 2. Zero rows give 0 pages, so the loop never runs and
            // nothing is inserted.
            if (dtbTemp.Rows.Count % intLimitCountTemp == 0)
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp;
            }
            else
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp + 1;
            }
            StringBuilder HeadTemplate = new StringBuilder("");//收据头模版
            // The head, total and end templates are built once and passed as strings to GetPageRow
            // for every page; their $…$ tokens are not replaced in this method.
            HeadTemplate.Append("<head>$RepHead$</head>");
            HeadTemplate.Append("<nyr> $Year$    $Month$    $Day$　　　               </nyr>");
            HeadTemplate.Append("<yqr>　　　　　　$CommName$$RoomSign$　　　　　　　$CustName$　　　　</yqr>");

            // The two arrays are matched by position: fy pairs with CostName, zy with Summary and
            // je with TotalAmount.
            string[] columnsTemplate = new string[] { "fy", "zy", "je" };//数据模版，
            string[] TableColumns = new string[] { "CostName", "Summary", "TotalAmount" };//数据对应表列名，不能为空，且数量要与模版一致

            StringBuilder TotalTemplate = new StringBuilder("");//合计模版
            // The same $PaidAmount$ token appears in both the dxss and xxss elements, so both take
            // the same value.
            TotalTemplate.Append("<dxss>$PaidAmount$</dxss>");
            TotalTemplate.Append("<xxss>$PaidAmount$</xxss>");
            // Only the stored memo text is XML-escaped, since it comes from the header row and is
            // embedded in markup. The fixed text after it holds tokens for the offset amount, this
            // carry-forward, the remaining balance and the charge mode.
            string strMemo = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // Only an IsDelete value of exactly 1 appends the void marker; any other number leaves
            // the memo unchanged.
            if (intIsDelete == 1)
            {
                strMemo += "(作废)";
            }
            TotalTemplate.Append("<bz>" + strMemo + "</bz>");

            StringBuilder EndTemplate = new StringBuilder("");//收款人模版
            EndTemplate.Append("<skr>　　 　　　　　　　　　　　　　　　 　　　　 $UserName$</skr>");

            // Each iteration builds and inserts one page, so 12 item rows produce three
            // InsertReportReceipt calls that share the same bill date, customer, room and bill
            // number.
            for (int i = 0; i < intPageCountTemp; i++)
            {
                StringBuilder _oneContent = new StringBuilder("");//明细部分内容  
                StringBuilder _oneContent1 = new StringBuilder("");//连接符内容

                // None of these inputs changes inside the loop, so every page gets the same four
                // derived amounts. For example, _decTemp8 100, _decTemp1 20, carried forward 30,
                // real amount 200, paid 50, pre-amount 30 and surplus 80 give _decTemp5 150,
                // _decTemp3 220, _decTemp6 20 and _decTemp2 50.
                _decTemp5 = _decTemp8 + _decTemp1 + decCarriedForward;
                _decTemp3 = decRealAmount + _decTemp1;
                _decTemp6 = decSumPaidAmount - _decTemp4;
                _decTemp2 = decSurplusAmount - decCarriedForward;

                // GetPageRow receives the whole item table, the page count, the page index i and
                // the five-row limit. It appends this page's content and connector text to the two
                // builders through ref.
                GetPageRow(dtbTemp, intPageCountTemp, i, intLimitCountTemp, ref _oneContent, ref _oneContent1, strCommAdd, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, _decTemp3, _decTemp5, _decTemp7,
                    decSumPaidAmount, _decTemp4, _decTemp6, _decTemp2, decCarriedForward, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strName2, strReferReason, strAuditUserName, strOriginal, PrintTimes, intIsDelete, iCommID,
                    HeadTemplate.ToString(), TotalTemplate.ToString(), EndTemplate.ToString(), columnsTemplate, TableColumns, true);

                // These commands are appended after GetPageRow, so they follow whatever it wrote
                // to _oneContent1. Each pairs a row expression with a column number; the rows
                // repeat every 13 at offsets 5, 11, 12 and 13, so a $RowNum$ of 1 gives rows 18,
                // 24, 25 and 26.
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");
                // The page is stored under the login user code, not the header's UserCode, which
                // is the same key Report_Receipt_Base_DeleteMain used above.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, _oneContent.ToString(), _oneContent1.ToString(), LoginSQLConnStr);
            }






        }//生成明细


        /// <summary>
        /// 生成收据打印数据（含滞纳金）
        /// </summary>
        public void CreReceiptPrintC1(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {

            // This variant returns on an empty or "0" ID like the base one, and its steps up to
            // CreDataTableTemp are the same. It differs in the item templates, in the header
            // template and in having no AddNotPrintCell commands.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //查询信息
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = ""; string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strBillBankName = ""; string strBankAccount = ""; string strReferReason = "";
            string strAuditUserName = ""; string strName2 = "";
            decimal decCarriedForward = 0.00m;
            decimal decRealAmount = 0.00m;
            decimal decSumPaidAmount = 0.00m;
            decimal decSurplusAmount = 0.00m;
            decimal _decTemp1 = 0.00m;
            decimal _decTemp2 = 0.00m;
            decimal _decTemp3 = 0.00m;
            decimal _decTemp4 = 0.00m;
            decimal _decTemp5 = 0.00m;
            decimal _decTemp6 = 0.00m;
            decimal _decTemp7 = 0.00m;
            decimal _decTemp8 = 0.00m;
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            long iReceID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;
            DataTable tabReceipt = null;
            string strBillsDate1 = "";

            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tabHeardModel = new TbHSPRFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_FeesReceipts_Base_Filter(ref tabHeardModel);
            }
            else if (strReceiptType == "3")
            {

                TbHSPRAdvanceFeesReceipts tabHeardModel = new TbHSPRAdvanceFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_AdvanceFeesReceipts_Base_Filter(ref tabHeardModel);
            }

            // tabReceipt is still null when strReceiptType is neither "1" nor "3", so this line
            // and the Dispose below skip it for other types. If no header row is found,
            // every field keeps its empty or zero default and the receipt still prints.
            if (tabReceipt != null && tabReceipt.Rows.Count > 0)
            {
                DataRow row = tabReceipt.Rows[0];
                strReceMemo = row["ReceMemo"].ToString();
                strBillsSign = row["BillsSign"].ToString();//--票据号码
                strCustID = row["CustID"].ToString();
                strRoomID = row["RoomID"].ToString();
                strChargeMode = row["ChargeMode"].ToString();//－－支付方式

                strUserCode = row["UserCode"].ToString();
                strUserName = row["UserName"].ToString();
                strBillsDate = row["BillsDate"].ToString();//--票据日期
                strPrintTimes = row["PrintTimes"].ToString();
                strCustName = row["CustName"].ToString();
                strRoomSign = row["RoomSign"].ToString();//--房间标志
                strAuditUserName = row["AuditUserName"].ToString();
                decCarriedForward = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                strName2 = row["RenderCustName"].ToString();
                if (strName2 == "")
                {
                    strName2 = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                decSumPaidAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
                strBillBankName = row["BillBankName"].ToString();
                strBankAccount = row["BankAccount"].ToString();
                strReferReason = row["ReferReason"].ToString();
                strBillsDate1 = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//--票据日期
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (tabReceipt != null) { tabReceipt.Dispose(); }
            TWBusinRule TWBusinRule1 = new TWBusinRule(LoginSQLConnStr);
            // The delete again precedes the page loop and is keyed by community and login user.
            TWBusinRule1.Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            DataTable dtbTemp;
            dtbTemp = CreDataTableTemp();

            //添加数据
            DataTable dtbFR = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, iReceID, AppGlobal.StrToInt(strReceiptType));
            //合帐打印
            StringBuilder detailTemplate1 = new StringBuilder("");//合并清单
            StringBuilder detailTemplate2 = new StringBuilder("");//不合并清单
            detailTemplate1.Append("$FeesStateDate$至$FeesEndDate$");
            // Here the combined summary labels each reading with a colon, separates the fields
            // with semicolons and adds a $LateFeeAmount$ token after the unit price.
            detailTemplate1.Append("起数:$StartDegree$");
            detailTemplate1.Append(";止数:$EndDegree$");
            detailTemplate1.Append(";用量:$Dosage$");
            detailTemplate1.Append(";单价:$Price$");
            detailTemplate1.Append(";滞纳金:$LateFeeAmount$");
            detailTemplate2.Append("$FeesStateDate$至$FeesEndDate$");
            // The separate summary adds the standard amount and the late fee after the period, so
            // both layouts carry a late-fee token.
            detailTemplate2.Append(";标准:$StanAmount$");
            detailTemplate2.Append(";滞纳金:$LateFeeAmount$");

            // CombRows is called with the same arguments as in the base variant; only the template
            // text differs.
            CombRows(dtbFR, strIsComb, LoginCommID, detailTemplate1.ToString(), detailTemplate2.ToString(), ref dtbTemp, ref decRealAmount, ref _decTemp8, ref _decTemp1, ref _decTemp7, LoginSQLConnStr);
            string strCommAdd = "";
            _decTemp4 = this.LoadPreAmount(iCommID, iReceID, LoginSQLConnStr);

            string strPRType = this.LoadChargeMode(iReceID, LoginSQLConnStr);
            if (strPRType != "")
            {
                strChargeMode = strPRType;
            }
            int PrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strOriginal = "";
            int intBillType = 1;
            if (PrintTimes > 1)
            {
                strOriginal = GetPrintHis(iReceID, iCommID, strBillsSign, PrintTimes, intBillType, LoginSQLConnStr);
            }
            //第一联
            int intPageCountTemp;
            int intLimitCountTemp;
            intPageCountTemp = 0;
            intLimitCountTemp = 5;
            // Same five-per-page split: 7 item rows give 7 % 5 = 2, so 7 / 5 + 1 = 2 pages.
            if (dtbTemp.Rows.Count % intLimitCountTemp == 0)
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp;
            }
            else
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp + 1;
            }
            StringBuilder HeadTemplate = new StringBuilder("");//收据头模版
            // This header holds literal values instead of tokens: the bill date string is parsed
            // three times to take the year, month and day, separated by full-width spaces. No head
            // element is added, unlike the other two variants.
            HeadTemplate.Append("<nyr>" + AppGlobal.StrToDate(strBillsDate).Year + "　　" + AppGlobal.StrToDate(strBillsDate).Month + "　　" + AppGlobal.StrToDate(strBillsDate).Day + "　　　　　　</nyr>");
            // The community name, customer name and room sign are put straight into markup, so
            // each is passed through SecurityElement.Escape first. The name comes from the
            // one-argument GetCommName overload, not from strCommName.
            HeadTemplate.Append("<xmmc>" + System.Security.SecurityElement.Escape(AppGlobal.GetCommName(iCommID)) + "</xmmc>");
            HeadTemplate.Append("<yqr> " + System.Security.SecurityElement.Escape(strCustName) + " " + System.Security.SecurityElement.Escape(strRoomSign) + "</yqr>");

            string[] columnsTemplate = new string[] { "fy", "zy", "je" };//数据模版，
            string[] TableColumns = new string[] { "CostName", "Summary", "TotalAmount" };//数据对应表列名，不能为空，且数量要与模版一致

            StringBuilder TotalTemplate = new StringBuilder("");//合计模版
            TotalTemplate.Append("<dxss>$PaidAmount$</dxss>");
            TotalTemplate.Append("<xxss>$PaidAmount$</xxss>");
            string strMemo = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (intIsDelete == 1)
            {
                strMemo += "(作废)";
            }
            TotalTemplate.Append("<bz>" + strMemo + "</bz>");

            StringBuilder EndTemplate = new StringBuilder("");//收款人模版
            EndTemplate.Append("<skr>　　 　　　　　　　　　　　　　　　 　　　　 $UserName$</skr>");

            for (int i = 0; i < intPageCountTemp; i++)
            {
                StringBuilder _oneContent = new StringBuilder("");//明细部分内容  
                StringBuilder _oneContent1 = new StringBuilder("");//连接符内容

                // Derived exactly as in the base variant; for example, a surplus of 80 with 30
                // carried forward gives _decTemp2 = 50.
                _decTemp5 = _decTemp8 + _decTemp1 + decCarriedForward;
                _decTemp3 = decRealAmount + _decTemp1;
                _decTemp6 = decSumPaidAmount - _decTemp4;
                _decTemp2 = decSurplusAmount - decCarriedForward;

                // The header argument is the literal-date template, while strBillsDate,
                // strCustName and strRoomSign are still passed as separate values.
                GetPageRow(dtbTemp, intPageCountTemp, i, intLimitCountTemp, ref _oneContent, ref _oneContent1, strCommAdd, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, _decTemp3, _decTemp5, _decTemp7,
                    decSumPaidAmount, _decTemp4, _decTemp6, _decTemp2, decCarriedForward, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strName2, strReferReason, strAuditUserName, strOriginal, PrintTimes, intIsDelete, iCommID,
                    HeadTemplate.ToString(), TotalTemplate.ToString(), EndTemplate.ToString(), columnsTemplate, TableColumns, true);

                // No AddNotPrintCell commands are appended in this variant, so _oneContent1 holds
                // only what GetPageRow wrote.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, _oneContent.ToString(), _oneContent1.ToString(), LoginSQLConnStr);
            }


        }//生成明细


        /// <summary>
        /// 生成收据打印数据（多房间）
        /// </summary>
        public void CreReceiptPrintC2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {

            // Same early return. This variant rebuilds the room sign from the detail rows, passes
            // a community-specific string in place of the empty address and uses a header template
            // that puts the customer before the room.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //查询信息
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = ""; string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strBillBankName = ""; string strBankAccount = ""; string strReferReason = "";
            string strAuditUserName = ""; string strName2 = "";
            decimal decCarriedForward = 0.00m;
            decimal decRealAmount = 0.00m;
            decimal decSumPaidAmount = 0.00m;
            decimal decSurplusAmount = 0.00m;
            decimal _decTemp1 = 0.00m;
            decimal _decTemp2 = 0.00m;
            decimal _decTemp3 = 0.00m;
            decimal _decTemp4 = 0.00m;
            decimal _decTemp5 = 0.00m;
            decimal _decTemp6 = 0.00m;
            decimal _decTemp7 = 0.00m;
            decimal _decTemp8 = 0.00m;
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            long iReceID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;
            DataTable tabReceipt = null;
            string strBillsDate1 = "";

            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tabHeardModel = new TbHSPRFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_FeesReceipts_Base_Filter(ref tabHeardModel);
            }
            else if (strReceiptType == "3")
            {

                TbHSPRAdvanceFeesReceipts tabHeardModel = new TbHSPRAdvanceFeesReceipts();
                tabHeardModel.ReceID = iReceID;
                TWBusinRule TWBusinRule = new TWBusinRule(LoginSQLConnStr);
                tabReceipt = TWBusinRule.HSPR_AdvanceFeesReceipts_Base_Filter(ref tabHeardModel);
            }

            // tabReceipt is still null when strReceiptType is neither "1" nor "3", so this line
            // and the Dispose below skip it for other types. If no header row is found,
            // every field keeps its empty or zero default and the receipt still prints.
            if (tabReceipt != null && tabReceipt.Rows.Count > 0)
            {
                DataRow row = tabReceipt.Rows[0];
                strReceMemo = row["ReceMemo"].ToString();
                strBillsSign = row["BillsSign"].ToString();//--票据号码
                strCustID = row["CustID"].ToString();
                strRoomID = row["RoomID"].ToString();
                strChargeMode = row["ChargeMode"].ToString();//－－支付方式

                strUserCode = row["UserCode"].ToString();
                strUserName = row["UserName"].ToString();
                strBillsDate = row["BillsDate"].ToString();//--票据日期
                strPrintTimes = row["PrintTimes"].ToString();
                strCustName = row["CustName"].ToString();
                strRoomSign = row["RoomSign"].ToString();//--房间标志
                strAuditUserName = row["AuditUserName"].ToString();
                decCarriedForward = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                strName2 = row["RenderCustName"].ToString();
                if (strName2 == "")
                {
                    strName2 = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                decSumPaidAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
                strBillBankName = row["BillBankName"].ToString();
                strBankAccount = row["BankAccount"].ToString();
                strReferReason = row["ReferReason"].ToString();
                strBillsDate1 = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//--票据日期
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (tabReceipt != null) { tabReceipt.Dispose(); }
            TWBusinRule TWBusinRule1 = new TWBusinRule(LoginSQLConnStr);
            TWBusinRule1.Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            DataTable dtbTemp;
            dtbTemp = CreDataTableTemp();

            //添加数据

            string strLastRoomNum = "";
            string strRoomSign1 = "";
            // The detail rows are read once and used twice: to build the joined room sign here and
            // to feed CombRows below.
            DataTable dt2 = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, iReceID, AppGlobal.StrToInt(strReceiptType));
            // With at least one detail row, the header's RoomSign is discarded and rebuilt from
            // the details; with none, the header value stays.
            if (dt2.Rows.Count > 0)
            {
                strRoomSign = dt2.Rows[0]["RoomSign"].ToString();//--房间标志，多个房间以分号连接
                // The bound Count - 2 keeps i + 1 a valid index. With one row the loop does not
                // run, and the sign is just that row's value.
                for (int i = 0; i <= dt2.Rows.Count - 2; i++)
                {
                    strLastRoomNum = dt2.Rows[i]["RoomSign"].ToString();
                    DataRow dr = dt2.Rows[i + 1];
                    strRoomSign1 = dr["RoomSign"].ToString();

                    // Only adjacent rows are compared, so a repeat is dropped only when it is
                    // consecutive. Rows A, A, B, A give no change at i=0, "A;B" at i=1 and "A;B;A"
                    // at i=2.
                    if (strLastRoomNum != strRoomSign1)
                    {
                        strRoomSign = strRoomSign + ";" + strRoomSign1;
                    }
                }
            }




            //合帐打印
            StringBuilder detailTemplate1 = new StringBuilder("");//合并清单
            StringBuilder detailTemplate2 = new StringBuilder("");//不合并清单
            detailTemplate1.Append("$FeesStateDate$至$FeesEndDate$");
            detailTemplate1.Append("起:$StartDegree$");
            detailTemplate1.Append("止:$EndDegree$");
            detailTemplate1.Append("用量:$Dosage$");
            detailTemplate1.Append("单价:$Price$");
            detailTemplate2.Append("$FeesStateDate$至$FeesEndDate$");

            // CombRows receives dt2, the same rows used for the room sign, so both depend on the
            // row order HSPR_New_FeesReceipts_DetailFilter returns.
            CombRows(dt2, strIsComb, LoginCommID, detailTemplate1.ToString(), detailTemplate2.ToString(), ref dtbTemp, ref decRealAmount, ref _decTemp8, ref _decTemp1, ref _decTemp7, LoginSQLConnStr);
            string ss = "";
            // ss is non-empty only for this one community ID, where it holds the community name
            // followed by a fixed suffix; for every other community it stays empty.
            if (iCommID == 131001)
                ss = strCommName + "物业服务中心";
            _decTemp4 = this.LoadPreAmount(iCommID, iReceID, LoginSQLConnStr);
            string strPRType = this.LoadChargeMode(iReceID, LoginSQLConnStr);
            if (strPRType != "")
            {
                strChargeMode = strPRType;
            }
            int PrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strOriginal = "";
            int intBillType = 1;
            if (PrintTimes > 1)
            {
                strOriginal = GetPrintHis(iReceID, iCommID, strBillsSign, PrintTimes, intBillType, LoginSQLConnStr);
            }
            //第一联
            int intPageCountTemp;
            int intLimitCountTemp;
            intPageCountTemp = 0;
            intLimitCountTemp = 5;
            // As before, 5 item rows give exactly 1 page and 6 give 2.
            if (dtbTemp.Rows.Count % intLimitCountTemp == 0)
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp;
            }
            else
            {
                intPageCountTemp = dtbTemp.Rows.Count / intLimitCountTemp + 1;
            }
            StringBuilder HeadTemplate = new StringBuilder("");//收据头模版
            HeadTemplate.Append("<head>$RepHead$</head>");
            HeadTemplate.Append("<nyr> $Year$    $Month$    $Day$　　　               </nyr>");
            // The header places $CustName$ before $RoomSign$, the reverse of the base variant, and
            // $RoomSign$ can now hold several semicolon-joined signs.
            HeadTemplate.Append("<yqr>　　　　　　$CommName$$CustName$　　　　　　　$RoomSign$　　　　</yqr>");

            string[] columnsTemplate = new string[] { "fy", "zy", "je" };//数据模版，
            string[] TableColumns = new string[] { "CostName", "Summary", "TotalAmount" };//数据对应表列名，不能为空，且数量要与模版一致

            StringBuilder TotalTemplate = new StringBuilder("");//合计模版
            TotalTemplate.Append("<dxss>$PaidAmount$</dxss>");
            TotalTemplate.Append("<xxss>$PaidAmount$</xxss>");
            string strMemo = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (intIsDelete == 1)
            {
                strMemo += "(作废)";
            }
            TotalTemplate.Append("<bz>" + strMemo + "</bz>");

            StringBuilder EndTemplate = new StringBuilder("");//收款人模版
            EndTemplate.Append("<skr>　　 　　　　　　　　　　　　　　　 　　　　 $UserName$</skr>");

            for (int i = 0; i < intPageCountTemp; i++)
            {
                StringBuilder _oneContent = new StringBuilder("");//明细部分内容  
                StringBuilder _oneContent1 = new StringBuilder("");//连接符内容

                _decTemp5 = _decTemp8 + _decTemp1 + decCarriedForward;
                _decTemp3 = decRealAmount + _decTemp1;
                _decTemp6 = decSumPaidAmount - _decTemp4;
                _decTemp2 = decSurplusAmount - decCarriedForward;

                // ss takes the position where the base variant passes the empty strCommAdd, and
                // strRoomSign is the joined value built from the detail rows.
                GetPageRow(dtbTemp, intPageCountTemp, i, intLimitCountTemp, ref _oneContent, ref _oneContent1, ss, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, _decTemp3, _decTemp5, _decTemp7,
                    decSumPaidAmount, _decTemp4, _decTemp6, _decTemp2, decCarriedForward, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strName2, strReferReason, strAuditUserName, strOriginal, PrintTimes, intIsDelete, iCommID,
                    HeadTemplate.ToString(), TotalTemplate.ToString(), EndTemplate.ToString(), columnsTemplate, TableColumns, true);

                // The same seven AddNotPrintCell commands as in the base variant follow
                // GetPageRow's output.
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                _oneContent1.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");
                // Each page is stored with strRoomID from the header row, not the joined room
                // sign, so the stored room key is the header's RoomID even when several rooms are
                // printed.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, _oneContent.ToString(), _oneContent1.ToString(), LoginSQLConnStr);
            }
        }
    }
}
