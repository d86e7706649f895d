/*
 * Turns one stored receipt into print-ready page records, in two layouts (style A and style B),
 * and saves each page through the business-rule layer instead of returning anything. Each method
 * reads the receipt header for type "1" or "3" and then the receipt's detail rows. Style A hands
 * those rows to CombRows and renders each page with GetPageRow from placeholder templates. Style B
 * merges the rows into printed lines and writes every tag inline. Both split the lines into pages
 * of up to 10 rows, build one row-data string and one layout-command string per page, and insert
 * one TbReportReceipt record per page, so a receipt with no lines stores nothing.
 */
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region CreReceiptPrintAAll-产生收据样式A
        /// <summary>
        /// CreReceiptPrintAAll-产生收据样式A
        /// </summary>
        public void CreReceiptPrintAAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {
            // Only a ReceID of 0 skips all work here; any other id is loaded, paged and stored.
            if (ReceID.ToString() == "" || ReceID.ToString() == "0")
            { }
            else
            {
                //取收款单信息
                string RoomName = ""; ;
                // These defaults stay in place when no header row is found, so pages are still
                // built and stored with empty names and zero amounts in that case.
                string ReceMemo = "";
                string BillsSign = "";
                string CustID = "";
                string RoomID = "";
                string ChargeMode = "";
                string UserCode = "";
                string _UserName = "";
                string BillsDate = "";
                string PrintTimes = "";
                string CustName = "";
                string RoomSign = "";
                string BillBankName = "";
                string BankAccount = "";
                string ReferReason = "";
                decimal SurplusAmount = 0;
                decimal PrecAmount = 0;
                decimal SumDueAmount = 0;
                decimal SumFeesAmount = 0;
                decimal SumLateFeeAmount = 0;
                decimal SumAmount = 0;
                decimal SumBillAmount = 0;
                decimal PerSurplus = 0;

                decimal ThisPerSurplus = 0;

                decimal OffsetPrecAmount = 0;
                decimal ThisSumPrecAmount = 0;
                decimal DefrayAmount = 0;
                string AuditUserName = "";

                // Style A looks the project name up from the numeric LoginCommID, while style B
                // prints the CommName argument as given.
                string CommName0 = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string RenderCustName = "";

                string ReceDateTime = "";

                int CommID0 = AppGlobal.StrToInt(LoginCommID);
                long UseRepID = 0;
                int IsDelete = 0;

                System.Data.DataTable dt_receipt = null;
                // Only "1" (paid receipt) and "3" (advance payment) load a header. For any
                // other value dt_receipt stays null and no header fields are read.
                if (strReceiptType == "1")
                {
                    // The filter object carries only ReceID; of the rows returned, only the first
                    // is read below.
                    DBComTables.Charges.TbHSPRFeesReceipts _TbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                    _TbHSPRFeesReceipts.ReceID = ReceID;
                    dt_receipt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref _TbHSPRFeesReceipts);
                }
                else if (strReceiptType == "3")
                {
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts _TbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    _TbHSPRAdvanceFeesReceipts.ReceID = ReceID;
                    dt_receipt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref _TbHSPRAdvanceFeesReceipts);
                }

                if (dt_receipt != null && dt_receipt.Rows.Count > 0)
                {
                    // Each header field is read as text and converted where a number is needed, so
                    // the columns named here must exist in the returned table or the indexer
                    // throws.
                    DataRow dr0 = dt_receipt.Rows[0];
                    RoomName = dr0["RoomName"].ToString();

                    ReceMemo = dr0["ReceMemo"].ToString();
                    BillsSign = dr0["BillsSign"].ToString();
                    CustID = dr0["CustID"].ToString();
                    RoomID = dr0["RoomID"].ToString();
                    ChargeMode = dr0["ChargeMode"].ToString();
                    UserCode = dr0["UserCode"].ToString();
                    _UserName = dr0["UserName"].ToString();
                    BillsDate = dr0["BillsDate"].ToString();

                    PrintTimes = dr0["PrintTimes"].ToString();

                    CustName = dr0["CustName"].ToString();
                    RoomSign = dr0["RoomSign"].ToString();
                    AuditUserName = dr0["AuditUserName"].ToString();
                    // PerSurplus feeds SumAmount and ThisPerSurplus in the page loop below, so it
                    // must be set before that loop runs.
                    PerSurplus = AppGlobal.StrToDec(dr0["PerSurplus"].ToString());
                    RenderCustName = dr0["RenderCustName"].ToString();

                    // The payer name printed on the receipt falls back to the customer name when
                    // the header leaves RenderCustName empty.
                    if (RenderCustName == "") RenderCustName = CustName;


                    SurplusAmount = AppGlobal.StrToDec(dr0["SurplusAmount"].ToString());

                    UseRepID = AppGlobal.StrToLong(dr0["UseRepID"].ToString());
                    PrecAmount = AppGlobal.StrToDec(dr0["PrecAmount"].ToString());

                    // When LoadOldSumPrecAmount returns a non-zero sum, PrecAmount is replaced by
                    // it. Otherwise the header's PrecAmount is kept.
                    decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID0, ReceID, LoginSQLConnStr);
                    if (OldSumPrecAmount != 0)
                    {
                        PrecAmount = OldSumPrecAmount;
                    }
                    IsDelete = AppGlobal.StrToInt(dr0["IsDelete"].ToString());
                    BillBankName = dr0["BillBankName"].ToString();
                    // Style A reads the BankAccountOmit column for the printed account, whereas
                    // style B reads BankAccount.
                    BankAccount = dr0["BankAccountOmit"].ToString();
                    ReferReason = dr0["ReferReason"].ToString();
                    ReceDateTime = AppGlobal.StrToDate(dr0["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }

                // Falls back to the caller's user code when the header gave none or no header was
                // loaded.
                if (UserCode == "") UserCode = LoginUserCode;
                if (dt_receipt != null) { dt_receipt.Dispose(); }

                // Details are filtered by community, receipt and the numeric receipt type; style B
                // issues the same call.
                DataTable dt_new = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(CommID0, ReceID, AppGlobal.StrToInt(strReceiptType));
                StringBuilder tempXML1 = new StringBuilder("");
                StringBuilder tempXML2 = new StringBuilder("");
                // CreDataTableTemp supplies the empty line table, which CombRows fills through its
                // ref parameter.
                DataTable dt_rows = CreDataTableTemp();
                // SumFeesAmount, SumBillAmount, SumLateFeeAmount and DefrayAmount get their values
                // only through these ref arguments; nothing else in this method assigns them
                // before the totals are computed.
                CombRows(dt_new, "1", LoginCommID, tempXML1.ToString(), tempXML2.ToString(), ref dt_rows, ref SumFeesAmount, ref SumBillAmount, ref SumLateFeeAmount, ref DefrayAmount, LoginSQLConnStr);

                // The detail table is no longer needed once CombRows has copied what it uses into
                // dt_rows.
                dt_new.Dispose();

                #region 正常打印
                // The receipt title joins the corporation and project names; type "3" adds the
                // advance-payment suffix, and any other type leaves the title empty.
                string _tempReceiptType = "";
                if (strReceiptType == "1")
                {
                    _tempReceiptType = CorpName + CommName + "专用收据";
                }
                else if (strReceiptType == "3")
                {
                    _tempReceiptType = CorpName + CommName + "专用收据(垫付)";
                }

                // Style A gets the prepaid amount offset by this receipt from LoadPreAmount,
                // whereas style B sums the offset-detail rows itself inside its page loop.
                OffsetPrecAmount = LoadPreAmount(CommID0, ReceID, LoginSQLConnStr); //计算预存金额
                //取收费方式
                string tempChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
                // A non-empty charge mode from LoadChargeMode replaces the one read from the
                // header; an empty result keeps the header value.
                if (tempChargeMode != "")
                    ChargeMode = tempChargeMode;
                int _PrintTimes = AppGlobal.StrToInt(PrintTimes);
                string strPrint = "";
                int BillType = 1;
                // The print history text is fetched only for receipts already printed more than
                // once; otherwise strPrint stays empty when it is passed to GetPageRow.
                if (_PrintTimes > 1)
                {
                    strPrint = GetPrintHis(ReceID, CommID0, BillsSign, _PrintTimes, BillType, LoginSQLConnStr);
                }

                //计算总行数
                int SumPageNo = 0;
                // Lines per page default to 10 and drop to 5 when CorpName contains a specific
                // marker string. The page count is a ceiling division: for example 12 lines give
                // 12 % 10 = 2, so 12 / 10 + 1 = 2 pages at 10 per page, or 3 pages at 5 per page.
                // With no lines, 0 % n is 0, so there are 0 pages and nothing is inserted.
                int RowMaxInt = 10;
                if (CorpName.Contains("cyvonex"))
                {
                    RowMaxInt = 5;
                }

                //计算总页数
                if (dt_rows.Rows.Count % RowMaxInt == 0)
                {
                    SumPageNo = dt_rows.Rows.Count / RowMaxInt;
                }
                else
                {
                    SumPageNo = dt_rows.Rows.Count / RowMaxInt + 1;
                }

                // The three templates hold $Name$ placeholders that GetPageRow receives as strings
                // together with the values to substitute, one set for the header, one for the
                // totals and one for the footer.
                StringBuilder strTemplate1 = new StringBuilder(""); //主体部分
                strTemplate1.Append("<head>$RepHead$</head>");
                strTemplate1.Append("<yqr>$CustName$</yqr>");
                strTemplate1.Append("<skrq>$F_BillsDate$</skrq>");
                // Page numbering ($Page$/$Multiples$) is added to the bill number only when the
                // receipt spans more than one page.
                if (SumPageNo == 1)
                {
                    strTemplate1.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else
                {
                    strTemplate1.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }
                // RoomName is written into the template at build time, XML-escaped, rather than
                // through a placeholder.
                strTemplate1.Append("<RoomName>" + System.Security.SecurityElement.Escape(RoomName) + "</RoomName>");
                
                // These two arrays pair up by index: tag dybh takes field RoomSign, fymc takes
                // CostName, and so on, up to bz with Memo. Both must keep the same length and
                // order, because GetPageRow receives them side by side.
                string[] _rowNames = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
                string[] _fieldNames = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };
                StringBuilder strTemplate2 = new StringBuilder(""); //合计部分
                // The due total and the paid total each appear under two tags, dxys/xxys and
                // dxss/xxss, so the same value can fill two cells of the template.
                strTemplate2.Append("<dxys>$SumDueAmount$</dxys>");
                strTemplate2.Append("<xxys>$SumDueAmount$</xxys>");
                strTemplate2.Append("<dxss>$PaidAmount$</dxss>");
                strTemplate2.Append("<xxss>$PaidAmount$</xxss>");
                strTemplate2.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
                strTemplate2.Append("<bccd>$OffsetPrecAmount$</bccd>");
                strTemplate2.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
                strTemplate2.Append("<scjzye>$LastPerSurplus$</scjzye>");
                strTemplate2.Append("<bcjz>$ThisPerSurplus$</bcjz>");
                strTemplate2.Append("<bcjzye>$SurplusAmount$</bcjzye>");
                strTemplate2.Append("<skfs>$ChargeMode$</skfs>");
                strTemplate2.Append("<fkyh>$BankName$</fkyh>");
                strTemplate2.Append("<zh>$BankAccount$</zh>");
                StringBuilder strTemplate3 = new StringBuilder(""); //补充部分
                // The footer carries the memo, the collector, the payment time and the payer name
                // shown on every page.
                strTemplate3.Append("<zbz>$ReceMemo$</zbz>");
                strTemplate3.Append("<skr>$UserName$</skr>");
                strTemplate3.Append("<sksj>收款时间:$BillsDate$</sksj>");
                strTemplate3.Append("<jkr2>$RenderCustName$</jkr2>");

                // One report record is written per page, and GetPageRow fills _rowdata2 and
                // cmdData2 with that page's tag data and layout commands.
                for (int printPageNo = 0; printPageNo < SumPageNo; printPageNo++)
                {
                    StringBuilder _rowdata2 = new StringBuilder("");
                    StringBuilder cmdData2 = new StringBuilder("");
                    // The totals do not change between pages; with bill total 300, late fees 10
                    // and PerSurplus 5, SumAmount is 315, and with fees 300 SumDueAmount is 310.
                    // ThisSumPrecAmount is PrecAmount minus the offset (500 - 120 = 380), and
                    // ThisPerSurplus is SurplusAmount minus PerSurplus (20 - 5 = 15).
                    SumAmount = SumBillAmount + SumLateFeeAmount + PerSurplus;
                    SumDueAmount = SumFeesAmount + SumLateFeeAmount;
                    ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                    ThisPerSurplus = SurplusAmount - PerSurplus;
                    GetPageRow(dt_rows, SumPageNo, printPageNo, RowMaxInt, 
                              ref _rowdata2, ref cmdData2, _tempReceiptType, CommName0, CustName,
                              RoomSign, BillsDate, BillsSign,
                              SumDueAmount, SumAmount, DefrayAmount, PrecAmount, OffsetPrecAmount,
                              ThisSumPrecAmount, ThisPerSurplus, PerSurplus, SurplusAmount,
                              ChargeMode, BillBankName, BankAccount, ReceMemo, _UserName, RenderCustName,
                              ReferReason, AuditUserName,
                              strPrint, _PrintTimes, IsDelete, CommID0,
                              strTemplate1.ToString(), strTemplate2.ToString(), strTemplate3.ToString(),
                              _rowNames, _fieldNames, true);

                    // On a first print, one fixed row per page is given height 0; that row is 23 +
                    // page index × 24, so page 0 hides row 23 and page 2 hides row 71.
                    if (_PrintTimes == 1)
                    {
                        int tempRowNum = 23 + (printPageNo * 24);
                        cmdData2.Append(" <COMMAND> SetRowHeight " + tempRowNum + ",0</COMMAND>");
                    }

                    // Every page except the last of a multi-page receipt gets three SetRowHeight
                    // commands whose row is left as the $RowNum$ expression; the last page and
                    // single-page receipts get none.
                    if (SumPageNo > 1)
                    {
                        if ((printPageNo + 1) < SumPageNo)
                        {
                            cmdData2.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                            cmdData2.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                            cmdData2.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                        }
                    }
                    //插入表中...
                    DBComTables.Charges.TbReportReceipt _TbReportReceipt = new DBComTables.Charges.TbReportReceipt();
                    // int.Parse throws a FormatException when LoginCommID is not an integer
                    // string.
                    _TbReportReceipt.CommID = int.Parse(LoginCommID);
                    _TbReportReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    _TbReportReceipt.UserCode = LoginUserCode;
                    _TbReportReceipt.CustID = AppGlobal.StrToLong(CustID);
                    _TbReportReceipt.RoomID = AppGlobal.StrToLong(RoomID);
                    _TbReportReceipt.BillsSign = BillsSign;
                    // Style A stores IsEmpty as -1 for both receipt types, whereas style B stores
                    // -2 for type "3".
                    _TbReportReceipt.IsEmpty = -1;
                    _TbReportReceipt.Rowdata = _rowdata2.ToString();
                    _TbReportReceipt.CommandData = cmdData2.ToString();
                    (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref _TbReportReceipt);
                }
                #endregion

            }
        }
        #endregion

        #region CreReceiptPrintBAll-产生收据样式B
        /// <summary>
        /// CreReceiptPrintBAll-产生收据样式B
        /// </summary>
        public void CreReceiptPrintBAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {
            //取收款单信息
            string _name = "";
            string ReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string _UserName = "";
            string BillsDate = "";

            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            decimal SumFeesAmount = 0;
            decimal SumLateFeeAmount = 0;
            decimal SumAmount = 0;
            decimal SumDueAmount = 0;
            string AuditUserName = "";

            decimal PerSurplus = 0;
            decimal ThisPerSurplus = 0;
            decimal OffsetPrecAmount = 0;
            decimal ThisSumPrecAmount = 0;

            // Style B prints the CommName argument directly, whereas style A looks the name up
            // from LoginCommID.
            string CommName0 = CommName;
            string CorpName0 = CorpName;
            string RenderCustName = "";

            string ReceDateTime = "";

            int CommID0 = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            // The value is fixed at "1" and not reassigned, so every detail row goes through the
            // look-ahead merge below.
            string tempReceiptType = "1";

            string CostName = "";
            string FeesDueDate = "";
            string YearMonth = "";
            string FeesStateDate = "";
            string FeesEndDate = "";

            // Values ending in 1 hold the next row's cost, customer and room ids; values ending in
            // 2 hold the current row's. Rows merge only when all three pairs match.
            long tempCostID1 = 0; long tempCustID1 = 0; long tempRoomID1 = 0;
            long tempCostID2 = 0; long tempCustID2 = 0; long tempRoomID2 = 0;

            string tempStanMemo = "";
            string tempMemo = "";

            string strArea = "";

            long tempHandID = 0;

            decimal tempAmount = 0;
            decimal tempLateFee = 0;
            decimal tempTotalAmount = 0;

            // tempStateDate and tempEndDate span the group being accumulated; tempStateDate2 and
            // tempEndDate2 hold the next row's period for the contiguity test.
            string tempStateDate = "";
            string tempEndDate = "";
            string tempStateDate2 = "";
            string tempEndDate2 = "";

            // These sums cover only the current group of merged rows and are reset to 0 after each
            // line is written to dt2.
            decimal tempSumLateFee = 0;
            decimal tempSumAmount = 0;

            // _PrintTimes is 0 unless a header row supplies PrintTimes, so an unloaded receipt
            // prints as the first print.
            int _PrintTimes = 0;

            // As in style A, only "1" and "3" load a header. Otherwise dt_receipt stays null
            // and no header fields are read.
            DataTable dt_receipt = null;
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts _TbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                _TbHSPRFeesReceipts.ReceID = ReceID;
                dt_receipt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref _TbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts _TbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                _TbHSPRAdvanceFeesReceipts.ReceID = ReceID;
                dt_receipt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref _TbHSPRAdvanceFeesReceipts);
            }

            if (dt_receipt != null && dt_receipt.Rows.Count > 0)
            {
                DataRow dr0 = dt_receipt.Rows[0];
                ReceMemo = dr0["ReceMemo"].ToString();
                BillsSign = dr0["BillsSign"].ToString();
                CustID = dr0["CustID"].ToString();
                RoomID = dr0["RoomID"].ToString(); ;
                ChargeMode = dr0["ChargeMode"].ToString();
                UserCode = dr0["UserCode"].ToString();
                _UserName = dr0["UserName"].ToString();
                // The page footer prints ReceDateTime, which is built from the same BillsDate
                // column further down.
                BillsDate = AppGlobal.StrDateToDate(dr0["BillsDate"].ToString());
                PrintTimes = dr0["PrintTimes"].ToString();

                CustName = dr0["CustName"].ToString();
                AuditUserName = dr0["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(dr0["PerSurplus"].ToString());
                RenderCustName = dr0["RenderCustName"].ToString();
                if (RenderCustName == "") RenderCustName = CustName;
                SurplusAmount = AppGlobal.StrToDec(dr0["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr0["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr0["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr0["IsDelete"].ToString());
                BillBankName = dr0["BillBankName"].ToString();
                BankAccount = dr0["BankAccount"].ToString();
                ReferReason = dr0["ReferReason"].ToString();
                ReceDateTime = AppGlobal.StrToDate(dr0["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                _PrintTimes = AppGlobal.StrToInt(dr0["PrintTimes"].ToString());
            }

            if (UserCode == "") UserCode = LoginUserCode;
            if (dt_receipt != null) { dt_receipt.Dispose(); }

            // Each row of dt2 is one printed receipt line, made from one or more merged detail
            // rows, with all nine values already formatted as text.
            DataTable dt2 = new DataTable();
            dt2.Columns.Add("dybh", typeof(string));
            dt2.Columns.Add("fy", typeof(string));
            dt2.Columns.Add("ny", typeof(string));
            dt2.Columns.Add("qd", typeof(string));
            dt2.Columns.Add("zd", typeof(string));
            dt2.Columns.Add("yl", typeof(string));
            dt2.Columns.Add("ddj", typeof(string));
            dt2.Columns.Add("znj", typeof(string));
            dt2.Columns.Add("je", typeof(string));

            DataTable dt_new = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(CommID0, ReceID, AppGlobal.StrToInt(strReceiptType));

            tempStateDate = "";
            tempEndDate = "";
            tempSumLateFee = 0;
            tempSumAmount = 0;
            // tempRowCount and tempOldRow let the loop find the next row by index while it walks
            // the collection with foreach.
            int tempRowCount = dt_new.Rows.Count;
            int tempOldRow = 0;

            foreach (DataRow dr in dt_new.Rows)
            {
                // The current row's keys are compared with the next row's keys further down.
                tempCostID2 = AppGlobal.StrToLong(dr["CostID"].ToString());
                tempCustID2 = AppGlobal.StrToLong(dr["CustID"].ToString());
                tempRoomID2 = AppGlobal.StrToLong(dr["RoomID"].ToString());

                tempStanMemo = dr["StanMemo"].ToString();
                // A non-empty MeterSign marks a metered charge, which changes what the
                // qd/zd/yl/ddj columns show.
                strArea = dr["MeterSign"].ToString();
                tempHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                tempMemo = dr["FeesMemo"].ToString();

                CostName = dr["CostName"].ToString();
                FeesDueDate = dr["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                RoomSign = dr["RoomSign"].ToString();
                // When FeesDueDate is empty, YearMonth keeps the previous row's value; the merged
                // lines below write an empty ny column either way.
                if (FeesDueDate != "") YearMonth = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");

                tempAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                tempLateFee = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                // The receipt totals add every detail row, whether or not it is later merged into
                // a shared printed line.
                SumFeesAmount = SumFeesAmount + tempAmount;
                SumLateFeeAmount = SumLateFeeAmount + tempLateFee;
                // The line amount includes the late fee, so a row with charge 100 and late fee 5
                // adds 105 to je and 5 to znj.
                tempTotalAmount = tempAmount + tempLateFee;

                if (tempReceiptType == "1")
                {
                    // Looks ahead one row. The last row wraps around to row 0 but never merges.
                    int indexRow = tempOldRow + 1;
                    // For the last row, the index wraps to row 0, so the read below never goes
                    // past the end; the (tempOldRow + 1) < tempRowCount check keeps that wrapped
                    // row from ever merging. A single-row table compares the row with itself and
                    // is written as its own line.
                    if (indexRow >= tempRowCount) indexRow = 0;
                    DataRow dr2 = dt_new.Rows[indexRow]; //下一行...
                    tempCostID1 = AppGlobal.StrToLong(dr2["CostID"].ToString());
                    tempCustID1 = AppGlobal.StrToLong(dr2["CustID"].ToString());
                    tempRoomID1 = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                    tempStateDate2 = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());
                    tempEndDate2 = AppGlobal.StrDateToDate(dr2["FeesEndDate"].ToString());

                    // Rows merge into one line while cost, customer and room match and each period
                    // ends the day before the next one starts. For example, three matching rows
                    // for Jan 1–31, Feb 1–28 and Apr 1–30 at 100 each give two lines: Jan 1–Feb 28
                    // for 200, and Apr 1–30 for 100.
                    if ((tempOldRow + 1) < tempRowCount && tempCostID1 == tempCostID2 && tempCustID1 == tempCustID2 && tempRoomID1 == tempRoomID2)
                    {
                        // A contiguous next period only adds this row to the group; nothing is
                        // written until a later row breaks the run.
                        if ((AppGlobal.StrToDate(FeesEndDate).AddDays(1)) == AppGlobal.StrToDate(tempStateDate2))
                        {
                            // Only the first row of a group sets the start date; later rows extend
                            // only the end date.
                            if (tempStateDate == "") tempStateDate = FeesStateDate;
                            tempEndDate = FeesEndDate;
                            tempSumLateFee = tempSumLateFee + tempLateFee;
                            tempSumAmount = tempSumAmount + tempTotalAmount;
                        }
                        else
                        {
                            if (tempStateDate == "") tempStateDate = FeesStateDate;
                            tempEndDate = FeesEndDate;
                            if (tempSumLateFee != 0)
                            {
                                tempSumLateFee = tempSumLateFee + tempLateFee;
                            }
                            else
                            {
                                tempSumLateFee = tempLateFee;
                            }
                            if (tempSumAmount != 0)
                            {
                                tempSumAmount = tempSumAmount + tempTotalAmount;
                            }
                            else
                            {
                                tempSumAmount = tempTotalAmount;
                            }

                            // When the next row has the same cost, customer and room but its
                            // period is not contiguous, a line is written here and the
                            // accumulators are cleared afterwards.
                            DataRow drClone = dt2.NewRow();
                            drClone["dybh"] = RoomSign;
                            drClone["fy"] = CostName;
                            drClone["ny"] = "";
                            // Metered lines show start and end readings, usage and unit price from
                            // StanMemo. Other lines show the group's period, the area with a ㎡
                            // suffix when StanMemo has a Num value, and the standard amount.
                            if (strArea != "")
                            {
                                drClone["qd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StartDegree");
                                drClone["zd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "EndDegree");
                                drClone["yl"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Dosage");
                                drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Price");
                            }
                            else
                            {
                                drClone["qd"] = tempStateDate; //开始时间
                                drClone["zd"] = tempEndDate;  //结束时间 

                                string tempStrTempNumDec = AppGlobal.GetStanMemoValue(tempStanMemo, "Num");
                                if (tempStrTempNumDec != "")
                                {
                                    tempStrTempNumDec = tempStrTempNumDec + "㎡";
                                    drClone["yl"] = tempStrTempNumDec;
                                }
                                else
                                {
                                    drClone["yl"] = "";
                                }
                                drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StanAmount");
                            }
                            drClone["znj"] = tempSumLateFee.ToString(); //滞纳金
                            drClone["je"] = tempSumAmount.ToString();
                            dt2.Rows.Add(drClone);
                            // AcceptChanges commits the added row, so dt2 holds no pending row
                            // states when it is read for output.
                            dt2.AcceptChanges();

                            // Clearing the accumulators here starts the next group fresh with the
                            // following row.
                            tempStateDate = "";
                            tempEndDate = "";
                            tempSumLateFee = 0;
                            tempSumAmount = 0;
                        }
                    }
                    else
                    {
                        // This branch closes a group when the next row has different keys or the
                        // current row is the last one, so the group is always written here.
                        if (tempStateDate == "") tempStateDate = FeesStateDate;
                        tempEndDate = FeesEndDate;
                        tempSumLateFee = tempSumLateFee + tempLateFee;
                        tempSumAmount = tempSumAmount + tempTotalAmount;

                        // The room, cost name and StanMemo values on a merged line come from the
                        // row that closes the group, not from the group's first row.
                        DataRow drClone = dt2.NewRow();
                        drClone["dybh"] = RoomSign;
                        drClone["fy"] = CostName;
                        drClone["ny"] = "";

                        if (strArea != "")
                        {
                            drClone["qd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StartDegree");
                            drClone["zd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "EndDegree");
                            drClone["yl"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Dosage");
                            drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Price");
                        }
                        else
                        {
                            drClone["qd"] = tempStateDate;
                            drClone["zd"] = tempEndDate;
                            string tempStrTempNumDec = AppGlobal.GetStanMemoValue(tempStanMemo, "Num"); //面积...
                            if (tempStrTempNumDec != "")
                            {
                                tempStrTempNumDec = tempStrTempNumDec + "㎡";
                                drClone["yl"] = tempStrTempNumDec;
                            }
                            else
                            {
                                drClone["yl"] = "";
                            }
                            drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StanAmount");
                        }
                        drClone["znj"] = tempSumLateFee.ToString(); //滞纳金
                        drClone["je"] = tempSumAmount.ToString();
                        dt2.Rows.Add(drClone);
                        dt2.AcceptChanges();

                        tempStateDate = "";
                        tempEndDate = "";
                        tempSumLateFee = 0;
                        tempSumAmount = 0;
                    }

                    // The look-ahead values are cleared after each row; the next iteration reloads
                    // them before they are compared.
                    tempCostID1 = 0;
                    tempCustID1 = 0;
                    tempRoomID1 = 0;
                    tempStateDate2 = "";
                    tempEndDate2 = "";
                }
                else
                {
                    if (tempStateDate == "") tempStateDate = FeesStateDate;
                    tempEndDate = FeesEndDate;
                    tempSumLateFee = tempLateFee;
                    tempSumAmount = tempTotalAmount;

                    DataRow drClone = dt2.NewRow();
                    drClone["dybh"] = RoomSign;
                    drClone["fy"] = CostName;
                    drClone["ny"] = YearMonth;

                    if (strArea != "")
                    {
                        drClone["qd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StartDegree");
                        drClone["zd"] = AppGlobal.GetStanMemoValue(tempStanMemo, "EndDegree");
                        drClone["yl"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Dosage");
                        drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "Price");
                    }
                    else
                    {
                        drClone["qd"] = tempStateDate;
                        drClone["zd"] = tempEndDate;
                        string tempStrTempNumDec = AppGlobal.GetStanMemoValue(tempStanMemo, "Num");//面积
                        if (tempStrTempNumDec != "")
                        {
                            tempStrTempNumDec = tempStrTempNumDec + "㎡";
                            drClone["yl"] = tempStrTempNumDec;
                        }
                        else
                        {
                            drClone["yl"] = "";
                        }
                        drClone["ddj"] = AppGlobal.GetStanMemoValue(tempStanMemo, "StanAmount");
                    }
                    drClone["znj"] = tempSumLateFee.ToString(); //滞纳金
                    drClone["je"] = tempSumAmount.ToString();
                    dt2.Rows.Add(drClone);
                    dt2.AcceptChanges();
                }
                // tempOldRow must advance once per row, because the look-ahead index and the
                // last-row test both depend on it matching the foreach position.
                tempOldRow++;
            }
            // The detail table can be released, since everything printed now lives in dt2.
            dt_new.Dispose();

            string strTemplate = "";
            // Style B's title uses only the corporation name; the project name goes on its own
            // xqmc line.
            if (strReceiptType == "1")
            {
                strTemplate = CorpName0 + "专用收据";
            }
            else if (strReceiptType == "3")
            {
                strTemplate = CorpName0 + "专用收据(垫付)";
            }

            int RowMaxInt = 0;
            // Here RowMaxInt is the page count at 10 lines per page: 23 lines give 3 pages, and an
            // empty dt2 gives 0 pages, so no record is inserted.
            if (dt2.Rows.Count % 10 == 0)
            {
                RowMaxInt = dt2.Rows.Count / 10;
            }
            else
            {
                RowMaxInt = dt2.Rows.Count / 10 + 1;
            }
            for (int m = 0; m < RowMaxInt; m++)
            {

                StringBuilder rowdata = new StringBuilder("");
                StringBuilder cmdData = new StringBuilder("");
                // The upper bound is clipped to the line count; for 23 lines, page 2 covers
                // indices 20 to 22.
                int tempRowint = (m + 1) * 10;
                if (tempRowint > dt2.Rows.Count) tempRowint = dt2.Rows.Count;

                rowdata.Append("<ROW>");
                rowdata.Append("<head>" + strTemplate + "</head>");

                // Names that come from stored data are XML-escaped before they go inside the tags.
                rowdata.Append("<xqmc>项目名称：" + System.Security.SecurityElement.Escape(CommName0) + "</xqmc>");
                rowdata.Append("<khmc>" + System.Security.SecurityElement.Escape(CustName) + "</khmc>");
                // A page suffix such as (2/3) is added to the bill number only when there is more
                // than one page.
                if (RowMaxInt == 1)
                {
                    rowdata.Append("<pjh>No." + BillsSign + "</pjh>");
                }
                else
                {
                    rowdata.Append("<pjh>No." + BillsSign + "(" + (m + 1) + "/" + RowMaxInt + ")</pjh>");
                }

                int n = 0;
                for (int i = m * 10; i < tempRowint; i++)
                {
                    n = n + 1;
                    _name = "dybh" + n.ToString();
                    // Only the room sign and the cost name are escaped; the other line values are
                    // written as they are stored in dt2.
                    rowdata.Append("<" + _name + ">" + System.Security.SecurityElement.Escape(dt2.Rows[i]["dybh"].ToString()) + "</" + _name + ">");
                    _name = "fymc" + n.ToString();
                    rowdata.Append("<" + _name + ">" + System.Security.SecurityElement.Escape(dt2.Rows[i]["fy"].ToString()) + "</" + _name + ">");
                    _name = "fyqj" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["ny"].ToString() + "</" + _name + ">");
                    _name = "qd" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["qd"].ToString() + "</" + _name + ">");
                    _name = "zd" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["zd"].ToString() + "</" + _name + ">");
                    _name = "yl" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["yl"].ToString() + "</" + _name + ">");

                    _name = "dj" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["ddj"].ToString() + "</" + _name + ">");

                    _name = "znj" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["znj"].ToString() + "</" + _name + ">");

                    _name = "je" + n.ToString();
                    rowdata.Append("<" + _name + ">" + dt2.Rows[i]["je"].ToString() + "</" + _name + ">");
                }
                // Unused slots up to 10 get empty tags, so every page carries all ten sets of line
                // tags.
                for (int i = n + 1; i <= 10; i++)
                {
                    _name = "dybh" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "fymc" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "fyqj" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");

                    _name = "qd" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "zd" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "yl" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "dj" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "znj" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                    _name = "je" + i.ToString();
                    rowdata.Append("<" + _name + "></" + _name + ">");
                }

                //合计部分
                #region 计算期初金额 200226

                //计算合计金额, 预存金额等....
                string SQLExOffset = " and ReceID = " + ReceID.ToString() + " and IsDelete = 0 ";
                // The filter text selects this receipt's offset-detail rows that are not deleted,
                // and their OffsetAmount values are summed.
                DBComTables.Charges.TbHSPROffsetPreDetail _TbHSPROffsetPreDetail1 = new DBComTables.Charges.TbHSPROffsetPreDetail();
                _TbHSPROffsetPreDetail1.SQLEx = SQLExOffset;
                DataTable _TbHSPROffsetPreDetail_dt1 = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_OffsetPreDetail_Base_Filter(ref _TbHSPROffsetPreDetail1);
                // The sum is reset before each page's query, so repeating the query once per page
                // does not double-count it.
                OffsetPrecAmount = 0;
                if (_TbHSPROffsetPreDetail_dt1.Rows.Count > 0)
                {
                    for (int i = 0; i < _TbHSPROffsetPreDetail_dt1.Rows.Count; i++)
                    {
                        OffsetPrecAmount = OffsetPrecAmount + AppGlobal.StrToDec(_TbHSPROffsetPreDetail_dt1.Rows[i]["OffsetAmount"].ToString());
                    }
                }
                _TbHSPROffsetPreDetail_dt1.Dispose();
                #endregion
                // Style B's paid total adds fees, late fees and PerSurplus; style A uses the bill
                // total in place of the fee total. With fees 300, late fees 10 and PerSurplus 5,
                // SumAmount is 315 and SumDueAmount is 310.
                SumAmount = SumFeesAmount + SumLateFeeAmount + PerSurplus;
                SumDueAmount = SumFeesAmount + SumLateFeeAmount;
                ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                ThisPerSurplus = SurplusAmount - PerSurplus;

                // A non-empty charge mode from LoadChargeMode replaces the one read from the
                // header.
                String tempChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (tempChargeMode != "") ChargeMode = tempChargeMode; //收费方式...
                // Totals, balances and the charge mode are printed only on the last page (or on
                // the only page).
                if (RowMaxInt == 1)
                {
                    rowdata.Append("<dxys>" + SumDueAmount.ToString() + "</dxys>");
                    rowdata.Append("<xxys>" + SumDueAmount.ToString() + "</xxys>");
                    rowdata.Append("<scyjye>" + PrecAmount.ToString() + "</scyjye>");//上次预存
                    rowdata.Append("<bccd>" + OffsetPrecAmount.ToString() + "</bccd>");//本次冲抵预存
                    ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                    rowdata.Append("<bcyjye>" + ThisSumPrecAmount.ToString() + "</bcyjye>"); //本次预存余额
                    ThisPerSurplus = SurplusAmount - PerSurplus;
                    rowdata.Append("<scjzye>" + ThisPerSurplus.ToString() + "</scjzye>"); //上次结转
                    rowdata.Append("<bcjz>" + PerSurplus.ToString() + "</bcjz>"); //本次结转
                    rowdata.Append("<bcjzye>" + SurplusAmount.ToString() + "</bcjzye>");

                    rowdata.Append("<skfs>" + ChargeMode + "</skfs>");
                    rowdata.Append("<dxss>" + SumAmount.ToString() + "</dxss>");
                    rowdata.Append("<xxss>" + SumAmount.ToString() + "</xxss>");
                }
                else
                {
                    if ((m + 1) == RowMaxInt)
                    {
                        rowdata.Append("<dxys>" + SumDueAmount.ToString() + "</dxys>");
                        rowdata.Append("<xxys>" + SumDueAmount.ToString() + "</xxys>");
                        rowdata.Append("<scyjye>" + PrecAmount.ToString() + "</scyjye>");//上次预存
                        rowdata.Append("<bccd>" + OffsetPrecAmount.ToString() + "</bccd>");//本次冲抵预存
                        ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                        rowdata.Append("<bcyjye>" + ThisSumPrecAmount.ToString() + "</bcyjye>"); //本次预存余额
                        ThisPerSurplus = SurplusAmount - PerSurplus;
                        rowdata.Append("<scjzye>" + ThisPerSurplus.ToString() + "</scjzye>"); //上次结转
                        rowdata.Append("<bcjz>" + PerSurplus.ToString() + "</bcjz>"); //本次结转
                        rowdata.Append("<bcjzye>" + SurplusAmount.ToString() + "</bcjzye>");
                        rowdata.Append("<skfs>" + ChargeMode + "</skfs>");
                        rowdata.Append("<dxss>" + SumAmount.ToString() + "</dxss>");
                        rowdata.Append("<xxss>" + SumAmount.ToString() + "</xxss>");
                    }
                    else
                    {
                        // Pages before the last carry empty total tags, so every page has the same
                        // set of tags.
                        rowdata.Append("<dxys></dxys>");
                        rowdata.Append("<xxys></xxys>");
                        rowdata.Append("<scyjye></scyjye>");//上次预存
                        rowdata.Append("<bccd></bccd>");//本次冲抵预存
                        rowdata.Append("<bcyjye></bcyjye>"); //本次预存余额
                        rowdata.Append("<scjzye></scjzye>"); //上次结转
                        rowdata.Append("<bcjz></bcjz>"); //本次结转
                        rowdata.Append("<bcjzye></bcjzye>");
                        rowdata.Append("<skfs></skfs>");
                        rowdata.Append("<dxss></dxss>");
                        rowdata.Append("<xxss></xxss>");
                    }
                }
                //补充部分
                rowdata.Append("<zbz>" + System.Security.SecurityElement.Escape(ReceMemo) + "</zbz>");
                // The collector shown is the header's UserName, while the reprint note below names
                // the UserName argument.
                rowdata.Append("<skr>" + _UserName + "  收款时间:" + ReceDateTime + "</skr>");
                rowdata.Append("<jkr2>" + System.Security.SecurityElement.Escape(RenderCustName) + "</jkr2>");

                // The count is raised only for the text and lowered again after the row closes, so
                // every page shows the stored count plus one: PrintTimes 2 prints "第3次打印" on each
                // page.
                _PrintTimes++;
                rowdata.Append("<dycs>第" + _PrintTimes + "次打印，请避免重复做帐。补打人：" + UserName + "　" + System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "</dycs>");

                rowdata.Append("</ROW>");
                _PrintTimes--;
                // Every page except the last of a multi-page receipt gets two SetRowHeight
                // commands whose row is left as the $RowNum$ expression.
                if (RowMaxInt > 1)
                {
                    if ((m + 1) < RowMaxInt)
                    {
                        cmdData.Append("<COMMAND>SetRowHeight ( 15+(22* $RowNum$)),0</COMMAND>");
                        cmdData.Append("<COMMAND>SetRowHeight ( 19+(22* $RowNum$ )),0</COMMAND>");
                    }
                }

                // One report record is inserted per page, tagged with today's date, the caller's
                // user code and the receipt's customer, room and bill number.
                DBComTables.Charges.TbReportReceipt _TbReportReceipt = new DBComTables.Charges.TbReportReceipt();
                _TbReportReceipt.CommID = int.Parse(LoginCommID);
                _TbReportReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                _TbReportReceipt.UserCode = LoginUserCode;
                _TbReportReceipt.CustID = AppGlobal.StrToLong(CustID);
                _TbReportReceipt.RoomID = AppGlobal.StrToLong(RoomID);
                _TbReportReceipt.BillsSign = BillsSign;
                // IsEmpty marks the receipt type: -1 for type "1" and -2 for type "3". For any
                // other type it is not set here.
                if (strReceiptType == "1")
                {
                    _TbReportReceipt.IsEmpty = -1;
                }
                else if (strReceiptType == "3")
                {
                    _TbReportReceipt.IsEmpty = -2;
                }
                _TbReportReceipt.Rowdata = rowdata.ToString();
                _TbReportReceipt.CommandData = cmdData.ToString();
                (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref _TbReportReceipt);
            }
        }
        #endregion

    }
}
