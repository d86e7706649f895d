/*
 * Builds printable receipt report rows for one receipt, in three layout variants that share one
 * pipeline. Each method reads the receipt header and loads its detail lines. CombRows fills a
 * working table with those lines and adds up due, total, doubtful and waived amounts through ref
 * parameters. The table is then split into fixed-size pages. For each page, GetPageRow turns the
 * tag templates and totals into a top and a bottom string, layout commands are appended, and
 * InsertReportReceipt stores the pair. Report_Receipt_Base_DeleteMain runs for the same community
 * and user code before any page is inserted.
 */
namespace ReportWebService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Data;
    using Dapper;
    using System.Text;
    using System.Data.SqlClient;
    using System.Web.Configuration;
    using System.Security.Cryptography;
    using BusinessRule;
    using DBComTables.Charges;
    using Newtonsoft.Json;
    using DBComTables.House;
    using Newtonsoft.Json.Linq;

    public partial class RepRecInterFaceMethod : RepRecInterFace {

        /// <summary>
        /// 创建收据报表打印
        /// </summary>
        /// <param name="LoginSQLConnStr">登陆者的数据库连接字符串</param>
        /// <param name="LoginCorpRegionCode">登陆者的公司与区域代码</param> 
        /// <param name="LoginCommID">登陆者的社区</param>
        /// <param name="LoginUserCode">登陆者的工号</param>
        /// <param name="strReceID">收据ID</param>
        /// <param name="strRepType">报表类型</param>

        public void CreReceiptPrint_ZTBD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID means nothing happens: no delete, no lookup and no
            // insert. The method simply returns, because all of its work sits inside this guard.
            if ((!((strReceID == "") || (strReceID == "0")))) {
                string strReceMemo;
                string strBillsSign;
                string strCustID;
                string strRoomID;
                string strChargeMode;
                string strUserName;
                string strBillsDate;
                string strPrintTimes;
                string strCustName;
                string strRoomSign;
                string strAuditUserName;
                decimal decPerSurplus;
                string strRenderCustName;
                decimal decSurplusAmount;
                decimal decPrecAmount;
                int intIsDelete;
                string strBillBankName;
                string strBankAccount;
                string strReferReason;
                decimal decSumDueAmount;
                decimal decDoubtfulAmount;
                decimal decSumWaivAmount;
                decimal decPaidAmount;
                decimal decTotalAmount;
                decimal decLastSumPrecAmount;
                decimal decThisSumPrecAmount;
                decimal decDueTotalAmount;
                decimal decThisPerSurplus;
                // These defaults stay in place when no receipt row is found, or when the receipt
                // type is neither "1" nor "3". Strings stay empty and amounts stay zero, so the
                // later steps still run and store pages with blank header values.
                strReceMemo = "";
                strBillsSign = "";
                strCustID = "";
                strRoomID = "";
                strChargeMode = "";
                strUserName = "";
                strBillsDate = "";
                strPrintTimes = "";
                strCustName = "";
                strRoomSign = "";
                strAuditUserName = "";
                decPerSurplus = 0;
                strRenderCustName = "";
                decSurplusAmount = 0;
                decPrecAmount = 0;
                intIsDelete = 0;
                strBillBankName = "";
                strBankAccount = "";
                strReferReason = "";
                decSumDueAmount = 0;
                decDoubtfulAmount = 0;
                decSumWaivAmount = 0;
                decPaidAmount = 0;
                decTotalAmount = 0;
                decLastSumPrecAmount = 0;
                decThisSumPrecAmount = 0;
                decDueTotalAmount = 0;
                decThisPerSurplus = 0;
                string strCommName;
                string strCorpRegionCode;
                long lngReceID;
                int intCommID;
                DataTable TempTable;
                // The community name and corp region code are looked up from the login values. The
                // parsed community ID and receipt ID below are the keys for every later lookup,
                // delete and insert.
                strCommName = ReportWebService.AppGlobal.GetCommName(ReportWebService.AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                strCorpRegionCode = ReportWebService.AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                lngReceID = ReportWebService.AppGlobal.StrToLong(strReceID);
                intCommID = ReportWebService.AppGlobal.StrToInt(LoginCommID);
                TempTable = null;
                // The receipt type chooses the source. "1" filters fee receipts by ReceID and "3"
                // filters advance fee receipts. Any other value leaves TempTable null, so the
                // row-copy block is skipped and the header values keep their defaults.
                if ((strReceiptType == "1")) {
                    TbHSPRFeesReceipts TempReceipt = new TbHSPRFeesReceipts();
                    TempReceipt.ReceID = lngReceID;
                    TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TempReceipt);
                }
                else {
                    if ((strReceiptType == "3")) {
                        TbHSPRAdvanceFeesReceipts TempReceipt = new TbHSPRAdvanceFeesReceipts();
                        TempReceipt.ReceID = lngReceID;
                        TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TempReceipt);
                    }
                }
                // Only the first returned row is read; any further rows are ignored.
                if ((TempTable != null && TempTable.Rows.Count > 0)) {
                    DataRow TempRow = TempTable.Rows[0];
                    strReceMemo = TempRow["ReceMemo"].ToString();
                    strBillsSign = TempRow["BillsSign"].ToString();
                    strCustID = TempRow["CustID"].ToString();
                    strRoomID = TempRow["RoomID"].ToString();
                    strChargeMode = TempRow["ChargeMode"].ToString();
                    strUserName = TempRow["UserName"].ToString();
                    strBillsDate = TempRow["BillsDate"].ToString();
                    strPrintTimes = TempRow["PrintTimes"].ToString();
                    strCustName = TempRow["CustName"].ToString();
                    strRoomSign = TempRow["RoomSign"].ToString();
                    strAuditUserName = TempRow["AuditUserName"].ToString();
                    // A DBNull column turns into "" through ToString before StrToDec converts it.
                    // The same pattern is used for every amount and flag column below.
                    decPerSurplus = ReportWebService.AppGlobal.StrToDec(TempRow["PerSurplus"].ToString());
                    strRenderCustName = TempRow["RenderCustName"].ToString();
                    // The payer name falls back to the customer name when the column is empty, so
                    // the $RenderCustName$ value is never blank while a customer name exists.
                    if ((strRenderCustName == "")) {
                        strRenderCustName = strCustName;
                    }
                    decSurplusAmount = ReportWebService.AppGlobal.StrToDec(TempRow["SurplusAmount"].ToString());
                    decPrecAmount = ReportWebService.AppGlobal.StrToDec(TempRow["PrecAmount"].ToString());
                    // A nonzero result from LoadOldSumPrecAmount replaces the PrecAmount column,
                    // and zero keeps the column value. For example, a column value of 300 with a
                    // loaded value of 450 gives 450, while a loaded value of 0 keeps 300. The
                    // result feeds the per-page subtraction with decLastSumPrecAmount.
                    if ((LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr) != 0m)) {
                        decPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                    }
                    intIsDelete = ReportWebService.AppGlobal.StrToInt(TempRow["IsDelete"].ToString());
                    strBillBankName = TempRow["BillBankName"].ToString();
                    strBankAccount = TempRow["BankAccount"].ToString();
                    strReferReason = TempRow["ReferReason"].ToString();
                }
                // The header table is disposed once its values have been copied into locals, and
                // nothing below reads it again.
                if (TempTable != null) { TempTable.Dispose(); }
                string strRegionName = "";
                // Only this layout looks up the room, by the RoomID taken from the receipt row, to
                // get the region name for the header. If no room row comes back, the region name
                // stays empty.
                TbHSPRRoom TempRoom = new TbHSPRRoom();
                TempRoom.RoomID = ReportWebService.AppGlobal.StrToLong(strRoomID);
                DataTable TempRoomTable = new TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref TempRoom);
                if ((TempRoomTable.Rows.Count > 0)) {
                    strRegionName = TempRoomTable.Rows[0]["RegionName"].ToString();
                }
                // This runs before any page is inserted, and the inserts below use the same
                // community ID and user code. It runs even when the receipt row was missing or the
                // detail table later yields zero pages.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
                DataTable TempReportReceiptTable;
                // CreDataTableTemp supplies the empty working table. CombRows receives it by ref
                // and fills it, and its row count then sets the number of pages.
                TempReportReceiptTable = CreDataTableTemp();
                DataTable TempView;
                // The detail lines are loaded by community, receipt ID and receipt type, with the
                // type string converted to an integer for this call.
                TempView = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, ReportWebService.AppGlobal.StrToInt(strReceiptType));
                StringBuilder combDetails;
                StringBuilder combChargeStateDetails;
                combDetails = new StringBuilder("");
                combChargeStateDetails = new StringBuilder("");
                // CombRows gets empty detail templates in this layout, and strIsComb is passed
                // straight through. The four accumulators start at zero and come back by ref
                // carrying the sums that the page loop uses.
                CombRows(TempView, strIsComb, LoginCommID, combDetails.ToString(), combChargeStateDetails.ToString(), ref TempReportReceiptTable, ref decSumDueAmount, ref decTotalAmount, ref decDoubtfulAmount, ref decSumWaivAmount, LoginSQLConnStr);
                TempView.Dispose();
                string strRepHead;
                strRepHead = "";
                // The type-based head text is built only for types "1" and "3"; any other type
                // leaves strRepHead empty. This layout's header template uses fixed heading text,
                // but strRepHead is still passed to GetPageRow.
                if ((strReceiptType == "1")) {
                    strRepHead = strCorpRegionCode + strCommName + "项目专用收据";
                }
                else {
                    if ((strReceiptType == "3")) {
                        strRepHead = strCorpRegionCode + strCommName + "专用收据(垫付)";
                    }
                }
                // LoadPreAmount supplies decLastSumPrecAmount, which the page loop subtracts from
                // decPrecAmount.
                decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string chargeMode;
                // The charge mode from LoadChargeMode overrides the receipt row's ChargeMode only
                // when it is non-empty, so the row value survives an empty result.
                chargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if ((chargeMode != "")) {
                    strChargeMode = chargeMode;
                }
                int intPrintTimes;
                // The print history is fetched only when the receipt has been printed more than
                // once, starting from print count 1. For a count of 0 or 1, PrintHis stays empty.
                intPrintTimes = ReportWebService.AppGlobal.StrToInt(strPrintTimes);
                string PrintHis;
                PrintHis = "";
                int intBegPrintTimes;
                intBegPrintTimes = 1;
                if ((intPrintTimes > 1)) {
                    PrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBegPrintTimes, LoginSQLConnStr);
                }
                int intPageNum;
                int intPerRow;
                intPageNum = 0;
                // The page count is the row count divided by 6, rounded up. For example, 13 rows
                // give 13 / 6 = 2, plus 1 for the remainder, so 3 pages; 12 rows give 2. With 0
                // rows there are 0 pages, the loop never runs, and nothing is inserted after the
                // delete.
                intPerRow = 6;
                if (((TempReportReceiptTable.Rows.Count % intPerRow) == 0)) {
                    intPageNum = (TempReportReceiptTable.Rows.Count / intPerRow);
                }
                else {
                    intPageNum = ((TempReportReceiptTable.Rows.Count / intPerRow) + 1);
                }
                StringBuilder TempHeadStr;
                TempHeadStr = new StringBuilder("");
                // The region name is placed directly into the tag text, so SecurityElement.Escape
                // first turns &, <, >, quotes and apostrophes into XML entities. The $...$ tokens
                // are passed unfilled to GetPageRow together with the values it receives.
                TempHeadStr.Append("<head>示例企业财务专用收据</head>");
                TempHeadStr.Append("<yqr>组团名称:" + System.Security.SecurityElement.Escape(strRegionName) + "   客户名称:$CustName$</yqr>");
                TempHeadStr.Append("<skrq>$F_BillsDate$</skrq>");
                // With a single page, the bill-number tag shows only $BillsSign$. With more than
                // one page, it also carries the $Page$ and $Multiples$ tokens.
                if ((intPageNum == 1)) {
                    TempHeadStr.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else {
                    TempHeadStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }
                // These arrays are index-aligned. The tag at position k in ReportTitleFieldArr
                // pairs with the column at position k in ViewArr, for example "je" with
                // "TotalAmount". Both hold 11 entries and must keep the same length and order.
                string[] ReportTitleFieldArr = {"dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz"};
                string[] ViewArr = {"RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "Modulus", "TotalAmount", "Memo"};
                StringBuilder FootTopStr;
                FootTopStr = new StringBuilder("");
                // Each total appears in two tags here: $SumDueAmount$, $PaidAmount$ and
                // $SumWaivAmount$ are each written twice under different tag names.
                FootTopStr.Append("<dxys>$SumDueAmount$</dxys>");
                FootTopStr.Append("<xxys>$SumDueAmount$</xxys>");
                FootTopStr.Append("<dxss>$PaidAmount$</dxss>");
                FootTopStr.Append("<xxss>$PaidAmount$</xxss>");
                FootTopStr.Append("<dxcx>$SumWaivAmount$</dxcx>");
                FootTopStr.Append("<xxcx>$SumWaivAmount$</xxcx>");
                FootTopStr.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
                FootTopStr.Append("<bccd>$OffsetPrecAmount$</bccd>");
                FootTopStr.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
                FootTopStr.Append("<scjzye>$LastPerSurplus$</scjzye>");
                FootTopStr.Append("<bcjz>$ThisPerSurplus$</bcjz>");
                FootTopStr.Append("<bcjzye>$SurplusAmount$</bcjzye>");
                FootTopStr.Append("<skfs>$ChargeMode$</skfs>");
                FootTopStr.Append("<fkyh>$BankName$</fkyh>");
                FootTopStr.Append("<zh>$BankAccount$</zh>");
                StringBuilder FootBottomStr;
                FootBottomStr = new StringBuilder("");
                // This lower footer template carries the memo, the collector, the collection time
                // and the payer name tokens.
                FootBottomStr.Append("<zbz>$ReceMemo$</zbz>");
                FootBottomStr.Append("<skr>$UserName$</skr>");
                FootBottomStr.Append("<sksj>收款时间:$BillsDate$</sksj>");
                FootBottomStr.Append("<jkr2>$RenderCustName$</jkr2>");
                // Each iteration handles one page. It creates fresh top and bottom builders, so no
                // text carries over from one page to the next, and each page becomes one insert.
                for (int i = 0; (i < intPageNum); i++) {
                    StringBuilder TopStr;
                    TopStr = new StringBuilder("");
                    StringBuilder BottomStr;
                    BottomStr = new StringBuilder("");
                    // The inputs do not change inside the loop, so every page carries the same
                    // totals. For example, with total 100, doubtful 10 and PerSurplus 20, paid is
                    // 130. SumDue 110 plus doubtful 10 gives a due total of 120. Prec 450 minus
                    // last 300 gives 150. Surplus 50 minus PerSurplus 20 gives 30.
                    decPaidAmount = (decTotalAmount + decDoubtfulAmount + decPerSurplus);
                    decDueTotalAmount = (decSumDueAmount + decDoubtfulAmount);
                    decThisSumPrecAmount = (decPrecAmount - decLastSumPrecAmount);
                    decThisPerSurplus = (decSurplusAmount - decPerSurplus);
                    // GetPageRow receives the page index, the page count and the rows per page
                    // along with the templates, the column arrays and all the values. It writes
                    // the page text into TopStr and BottomStr by ref.
                    GetPageRow(TempReportReceiptTable, intPageNum, i, intPerRow, ref TopStr, ref BottomStr, strRepHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decDueTotalAmount, decPaidAmount, decSumWaivAmount, decPrecAmount, decLastSumPrecAmount, decThisSumPrecAmount, decThisPerSurplus, decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, PrintHis, intPrintTimes, intIsDelete, intCommID, TempHeadStr.ToString(), FootTopStr.ToString(), FootBottomStr.ToString(), ReportTitleFieldArr, ViewArr, true);
                    // Only when the receipt has been printed exactly once, a row-height command is
                    // appended with row number 24 + 25 × page index. For example, page 0 gives 24,
                    // page 1 gives 49 and page 2 gives 74.
                    if ((intPrintTimes == 1)) {
                        int RowNum;
                        RowNum = (24 + (i * 25));
                        BottomStr.Append(("<COMMAND> SetRowHeight " + (RowNum + ",0</COMMAND>")));
                    }
                    // Every page except the last gets three more height commands. For example,
                    // with 3 pages, pages 0 and 1 get them and page 2 does not. Their $RowNum$
                    // token is written as is and is not substituted in this method.
                    if ((intPageNum > 1)) {
                        if (((i + 1) < intPageNum)) {
                            BottomStr.Append("<COMMAND>SetRowHeight (15+(25* $RowNum$)),0</COMMAND>");
                            BottomStr.Append("<COMMAND>SetRowHeight (16+(25* $RowNum$)),0</COMMAND>");
                            BottomStr.Append("<COMMAND>SetRowHeight (17+(25* $RowNum$)),0</COMMAND>");
                        }
                    }
                    // One row is stored per page, keyed by bill date, customer, room, user code
                    // and bill number, in page-index order.
                    InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, TopStr.ToString(), BottomStr.ToString(), LoginSQLConnStr);
                }
            }
        }

        /// <summary>
        /// Follows the same pipeline as CreReceiptPrint_ZTBD with these differences: there is no
        /// room lookup, the header uses the $RepHead$ token and only the customer name, and the
        /// row-height commands use a stride of 24 with base 23 instead of 25 and 24.
        /// </summary>
        public void CreReceiptPrint_HLWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // As in the other variants, an empty or "0" receipt ID skips all work, including the
            // delete.
            if ((!((strReceID == "") || (strReceID == "0")))) {
                string strReceMemo;
                string strBillsSign;
                string strCustID;
                string strRoomID;
                string strChargeMode;
                string strUserName;
                string strBillsDate;
                string strPrintTimes;
                string strCustName;
                string strRoomSign;
                string strAuditUserName;
                decimal decPerSurplus;
                string strRenderCustName;
                decimal decSurplusAmount;
                decimal decPrecAmount;
                int intIsDelete;
                string strBillBankName;
                string strBankAccount;
                string strReferReason;
                decimal decSumDueAmount;
                decimal decDoubtfulAmount;
                decimal decSumWaivAmount;
                decimal decPaidAmount;
                decimal decTotalAmount;
                decimal decLastSumPrecAmount;
                decimal decThisSumPrecAmount;
                decimal decDueTotalAmount;
                decimal decThisPerSurplus;
                strReceMemo = "";
                strBillsSign = "";
                strCustID = "";
                strRoomID = "";
                strChargeMode = "";
                strUserName = "";
                strBillsDate = "";
                strPrintTimes = "";
                strCustName = "";
                strRoomSign = "";
                strAuditUserName = "";
                decPerSurplus = 0;
                strRenderCustName = "";
                decSurplusAmount = 0;
                decPrecAmount = 0;
                intIsDelete = 0;
                strBillBankName = "";
                strBankAccount = "";
                strReferReason = "";
                decSumDueAmount = 0;
                decDoubtfulAmount = 0;
                decSumWaivAmount = 0;
                decPaidAmount = 0;
                decTotalAmount = 0;
                decLastSumPrecAmount = 0;
                decThisSumPrecAmount = 0;
                decDueTotalAmount = 0;
                decThisPerSurplus = 0;
                string strCommName;
                string strCorpRegionCode;
                long lngReceID;
                int intCommID;
                DataTable TempTable;
                strCommName = ReportWebService.AppGlobal.GetCommName(ReportWebService.AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                strCorpRegionCode = ReportWebService.AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                lngReceID = ReportWebService.AppGlobal.StrToLong(strReceID);
                intCommID = ReportWebService.AppGlobal.StrToInt(LoginCommID);
                TempTable = null;
                // Type "1" reads fee receipts and "3" reads advance fee receipts. Any other type
                // leaves the header values at the defaults set above.
                if ((strReceiptType == "1")) {
                    TbHSPRFeesReceipts TempReceipt = new TbHSPRFeesReceipts();
                    TempReceipt.ReceID = lngReceID;
                    TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TempReceipt);
                }
                else {
                    if ((strReceiptType == "3")) {
                        TbHSPRAdvanceFeesReceipts TempReceipt = new TbHSPRAdvanceFeesReceipts();
                        TempReceipt.ReceID = lngReceID;
                        TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TempReceipt);
                    }
                }
                if ((TempTable != null && TempTable.Rows.Count > 0)) {
                    DataRow TempRow = TempTable.Rows[0];
                    strReceMemo = TempRow["ReceMemo"].ToString();
                    strBillsSign = TempRow["BillsSign"].ToString();
                    strCustID = TempRow["CustID"].ToString();
                    strRoomID = TempRow["RoomID"].ToString();
                    strChargeMode = TempRow["ChargeMode"].ToString();
                    strUserName = TempRow["UserName"].ToString();
                    strBillsDate = TempRow["BillsDate"].ToString();
                    strPrintTimes = TempRow["PrintTimes"].ToString();
                    strCustName = TempRow["CustName"].ToString();
                    strRoomSign = TempRow["RoomSign"].ToString();
                    strAuditUserName = TempRow["AuditUserName"].ToString();
                    decPerSurplus = ReportWebService.AppGlobal.StrToDec(TempRow["PerSurplus"].ToString());
                    strRenderCustName = TempRow["RenderCustName"].ToString();
                    if ((strRenderCustName == "")) {
                        strRenderCustName = strCustName;
                    }
                    decSurplusAmount = ReportWebService.AppGlobal.StrToDec(TempRow["SurplusAmount"].ToString());
                    decPrecAmount = ReportWebService.AppGlobal.StrToDec(TempRow["PrecAmount"].ToString());
                    // A nonzero LoadOldSumPrecAmount result replaces PrecAmount, and zero keeps
                    // the column value.
                    if ((LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr) != 0m)) {
                        decPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                    }
                    intIsDelete = ReportWebService.AppGlobal.StrToInt(TempRow["IsDelete"].ToString());
                    strBillBankName = TempRow["BillBankName"].ToString();
                    strBankAccount = TempRow["BankAccount"].ToString();
                    strReferReason = TempRow["ReferReason"].ToString();
                }
                if (TempTable != null) { TempTable.Dispose(); }
                // This delete runs before any page insert, for the same community and user code.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
                DataTable TempReportReceiptTable;
                TempReportReceiptTable = CreDataTableTemp();
                DataTable TempView;
                TempView = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, ReportWebService.AppGlobal.StrToInt(strReceiptType));
                StringBuilder combDetails;
                StringBuilder combChargeStateDetails;
                combDetails = new StringBuilder("");
                combChargeStateDetails = new StringBuilder("");
                // Empty detail templates are passed here. The four sums come back by ref from
                // zero.
                CombRows(TempView, strIsComb, LoginCommID, combDetails.ToString(), combChargeStateDetails.ToString(), ref TempReportReceiptTable, ref decSumDueAmount, ref decTotalAmount, ref decDoubtfulAmount, ref decSumWaivAmount, LoginSQLConnStr);
                TempView.Dispose();
                string strRepHead;
                strRepHead = "";
                // In this layout, strRepHead fills the $RepHead$ token in the header template, so
                // an unrecognised receipt type produces an empty heading.
                if ((strReceiptType == "1")) {
                    strRepHead = strCorpRegionCode + strCommName + "项目专用收据";
                }
                else {
                    if ((strReceiptType == "3")) {
                        strRepHead = strCorpRegionCode + strCommName + "专用收据(垫付)";
                    }
                }
                decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string chargeMode;
                chargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if ((chargeMode != "")) {
                    strChargeMode = chargeMode;
                }
                int intPrintTimes;
                intPrintTimes = ReportWebService.AppGlobal.StrToInt(strPrintTimes);
                string PrintHis;
                PrintHis = "";
                int intBegPrintTimes;
                intBegPrintTimes = 1;
                if ((intPrintTimes > 1)) {
                    PrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBegPrintTimes, LoginSQLConnStr);
                }
                int intPageNum;
                int intPerRow;
                intPageNum = 0;
                // The page size is 6 rows, rounded up. For example, 7 rows give 2 pages and 6 rows
                // give 1.
                intPerRow = 6;
                if (((TempReportReceiptTable.Rows.Count % intPerRow) == 0)) {
                    intPageNum = (TempReportReceiptTable.Rows.Count / intPerRow);
                }
                else {
                    intPageNum = ((TempReportReceiptTable.Rows.Count / intPerRow) + 1);
                }
                StringBuilder TempHeadStr;
                TempHeadStr = new StringBuilder("");
                // Unlike CreReceiptPrint_ZTBD, the heading is the $RepHead$ token and the customer
                // tag carries no region name, so no escaping is needed here.
                TempHeadStr.Append("<head>$RepHead$</head>");
                TempHeadStr.Append("<yqr>客户:$CustName$</yqr>");
                TempHeadStr.Append("<skrq>$F_BillsDate$</skrq>");
                if ((intPageNum == 1)) {
                    TempHeadStr.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else {
                    TempHeadStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }
                // These use the same 11-column index pairing as CreReceiptPrint_ZTBD; both arrays
                // must stay aligned.
                string[] ReportTitleFieldArr = {"dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz"};
                string[] ViewArr = {"RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "Modulus", "TotalAmount", "Memo"};
                StringBuilder FootTopStr;
                FootTopStr = new StringBuilder("");
                FootTopStr.Append("<dxys>$SumDueAmount$</dxys>");
                FootTopStr.Append("<xxys>$SumDueAmount$</xxys>");
                FootTopStr.Append("<dxss>$PaidAmount$</dxss>");
                FootTopStr.Append("<xxss>$PaidAmount$</xxss>");
                FootTopStr.Append("<dxcx>$SumWaivAmount$</dxcx>");
                FootTopStr.Append("<xxcx>$SumWaivAmount$</xxcx>");
                FootTopStr.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
                FootTopStr.Append("<bccd>$OffsetPrecAmount$</bccd>");
                FootTopStr.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
                FootTopStr.Append("<scjzye>$LastPerSurplus$</scjzye>");
                FootTopStr.Append("<bcjz>$ThisPerSurplus$</bcjz>");
                FootTopStr.Append("<bcjzye>$SurplusAmount$</bcjzye>");
                FootTopStr.Append("<skfs>$ChargeMode$</skfs>");
                FootTopStr.Append("<fkyh>$BankName$</fkyh>");
                FootTopStr.Append("<zh>$BankAccount$</zh>");
                StringBuilder FootBottomStr;
                FootBottomStr = new StringBuilder("");
                FootBottomStr.Append("<zbz>$ReceMemo$</zbz>");
                FootBottomStr.Append("<skr>$UserName$</skr>");
                FootBottomStr.Append("<sksj>收款时间:$BillsDate$</sksj>");
                FootBottomStr.Append("<jkr2>$RenderCustName$</jkr2>");
                for (int i = 0; (i < intPageNum); i++) {
                    StringBuilder TopStr;
                    TopStr = new StringBuilder("");
                    StringBuilder BottomStr;
                    BottomStr = new StringBuilder("");
                    // The totals are the same on every page. For example, total 100 plus doubtful
                    // 10 plus PerSurplus 20 gives a paid amount of 130.
                    decPaidAmount = (decTotalAmount + decDoubtfulAmount + decPerSurplus);
                    decDueTotalAmount = (decSumDueAmount + decDoubtfulAmount);
                    decThisSumPrecAmount = (decPrecAmount - decLastSumPrecAmount);
                    decThisPerSurplus = (decSurplusAmount - decPerSurplus);
                    GetPageRow(TempReportReceiptTable, intPageNum, i, intPerRow, ref TopStr, ref BottomStr, strRepHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decDueTotalAmount, decPaidAmount, decSumWaivAmount, decPrecAmount, decLastSumPrecAmount, decThisSumPrecAmount, decThisPerSurplus, decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, PrintHis, intPrintTimes, intIsDelete, intCommID, TempHeadStr.ToString(), FootTopStr.ToString(), FootBottomStr.ToString(), ReportTitleFieldArr, ViewArr, true);
                    // For a single print, the row number is 23 + 24 × page index. For example,
                    // page 0 gives 23 and page 1 gives 47.
                    if ((intPrintTimes == 1)) {
                        int RowNum;
                        RowNum = (23 + (i * 24));
                        BottomStr.Append(("<COMMAND> SetRowHeight " + (RowNum + ",0</COMMAND>")));
                    }
                    if ((intPageNum > 1)) {
                        // Pages before the last get three extra height commands using a stride of
                        // 24, with $RowNum$ left unsubstituted.
                        if (((i + 1) < intPageNum)) {
                            BottomStr.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                            BottomStr.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                            BottomStr.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                        }
                    }
                    // One stored row per page, in page order.
                    InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, TopStr.ToString(), BottomStr.ToString(), LoginSQLConnStr);
                }
            }
        }

        /// <summary>
        /// Follows the same data path in a condensed layout: 4 detail rows per page and three
        /// columns. Summary templates are handed to CombRows, a combined note goes in the footer,
        /// and the same not-print cell commands are appended to every page.
        /// </summary>
        public void CreReceiptPrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID skips all work, as in the other variants.
            if ((!((strReceID == "") || (strReceID == "0")))) {
                string strReceMemo;
                string strBillsSign;
                string strCustID;
                string strRoomID;
                string strChargeMode;
                string strUserName;
                string strBillsDate;
                string strPrintTimes;
                string strCustName;
                string strRoomSign;
                string strAuditUserName;
                decimal decPerSurplus;
                string strRenderCustName;
                decimal decSurplusAmount;
                decimal decPrecAmount;
                int intIsDelete;
                string strBillBankName;
                string strBankAccount;
                string strReferReason;
                decimal decSumDueAmount;
                decimal decDoubtfulAmount;
                decimal decSumWaivAmount;
                decimal decPaidAmount;
                decimal decTotalAmount;
                decimal decLastSumPrecAmount;
                decimal decThisSumPrecAmount;
                decimal decDueTotalAmount;
                decimal decThisPerSurplus;
                strReceMemo = "";
                strBillsSign = "";
                strCustID = "";
                strRoomID = "";
                strChargeMode = "";
                strUserName = "";
                strBillsDate = "";
                strPrintTimes = "";
                strCustName = "";
                strRoomSign = "";
                strAuditUserName = "";
                decPerSurplus = 0;
                strRenderCustName = "";
                decSurplusAmount = 0;
                decPrecAmount = 0;
                intIsDelete = 0;
                strBillBankName = "";
                strBankAccount = "";
                strReferReason = "";
                decSumDueAmount = 0;
                decDoubtfulAmount = 0;
                decSumWaivAmount = 0;
                decPaidAmount = 0;
                decTotalAmount = 0;
                decLastSumPrecAmount = 0;
                decThisSumPrecAmount = 0;
                decDueTotalAmount = 0;
                decThisPerSurplus = 0;
                string strCommName;
                string strCorpRegionCode;
                long lngReceID;
                int intCommID;
                DataTable TempTable;
                strCommName = ReportWebService.AppGlobal.GetCommName(ReportWebService.AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                strCorpRegionCode = ReportWebService.AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                lngReceID = ReportWebService.AppGlobal.StrToLong(strReceID);
                intCommID = ReportWebService.AppGlobal.StrToInt(LoginCommID);
                TempTable = null;
                // The receipt type selects the header source in the same way as above; other
                // values leave the defaults.
                if ((strReceiptType == "1")) {
                    TbHSPRFeesReceipts TempReceipt = new TbHSPRFeesReceipts();
                    TempReceipt.ReceID = lngReceID;
                    TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TempReceipt);
                }
                else {
                    if ((strReceiptType == "3")) {
                        TbHSPRAdvanceFeesReceipts TempReceipt = new TbHSPRAdvanceFeesReceipts();
                        TempReceipt.ReceID = lngReceID;
                        TempTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TempReceipt);
                    }
                }
                if ((TempTable != null && TempTable.Rows.Count > 0)) {
                    DataRow TempRow = TempTable.Rows[0];
                    strReceMemo = TempRow["ReceMemo"].ToString();
                    strBillsSign = TempRow["BillsSign"].ToString();
                    strCustID = TempRow["CustID"].ToString();
                    strRoomID = TempRow["RoomID"].ToString();
                    strChargeMode = TempRow["ChargeMode"].ToString();
                    strUserName = TempRow["UserName"].ToString();
                    strBillsDate = TempRow["BillsDate"].ToString();
                    strPrintTimes = TempRow["PrintTimes"].ToString();
                    strCustName = TempRow["CustName"].ToString();
                    strRoomSign = TempRow["RoomSign"].ToString();
                    strAuditUserName = TempRow["AuditUserName"].ToString();
                    decPerSurplus = ReportWebService.AppGlobal.StrToDec(TempRow["PerSurplus"].ToString());
                    strRenderCustName = TempRow["RenderCustName"].ToString();
                    if ((strRenderCustName == "")) {
                        strRenderCustName = strCustName;
                    }
                    decSurplusAmount = ReportWebService.AppGlobal.StrToDec(TempRow["SurplusAmount"].ToString());
                    decPrecAmount = ReportWebService.AppGlobal.StrToDec(TempRow["PrecAmount"].ToString());
                    // A nonzero LoadOldSumPrecAmount result again overrides the PrecAmount column.
                    if ((LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr) != 0m)) {
                        decPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                    }
                    intIsDelete = ReportWebService.AppGlobal.StrToInt(TempRow["IsDelete"].ToString());
                    strBillBankName = TempRow["BillBankName"].ToString();
                    strBankAccount = TempRow["BankAccount"].ToString();
                    strReferReason = TempRow["ReferReason"].ToString();
                }
                if (TempTable != null) { TempTable.Dispose(); }
                // The delete for this community and user code precedes every insert below.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
                DataTable TempReportReceiptTable;
                TempReportReceiptTable = CreDataTableTemp();
                DataTable TempView;
                TempView = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, ReportWebService.AppGlobal.StrToInt(strReceiptType));
                StringBuilder combDetails;
                StringBuilder combChargeStateDetails;
                combDetails = new StringBuilder("");
                combChargeStateDetails = new StringBuilder("");
                // Two summary templates are handed to CombRows. The first lists start and end
                // readings, usage, unit price and late fee tokens, separated by semicolons. The
                // second lists the fee period from $FeesStateDate$ to $FeesEndDate$, plus the late
                // fee. Their tokens stay unfilled in this method.
                combDetails.Append("起数:$StartDegree$");
                combDetails.Append(";止数:$EndDegree$");
                combDetails.Append(";用量:$Dosage$");
                combDetails.Append(";单价:$Price$");
                combDetails.Append(";滞纳金:$LateFeeAmount$");
                combChargeStateDetails.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
                combChargeStateDetails.Append(";滞纳金:$LateFeeAmount$");
                CombRows(TempView, strIsComb, LoginCommID, combDetails.ToString(), combChargeStateDetails.ToString(), ref TempReportReceiptTable, ref decSumDueAmount, ref decTotalAmount, ref decDoubtfulAmount, ref decSumWaivAmount, LoginSQLConnStr);
                string strRepHead;
                // strRepHead stays empty in this layout, because no type-based heading is built
                // here.
                strRepHead = "";
                decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string chargeMode;
                chargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if ((chargeMode != "")) {
                    strChargeMode = chargeMode;
                }
                int intPrintTimes;
                intPrintTimes = ReportWebService.AppGlobal.StrToInt(strPrintTimes);
                string PrintHis;
                PrintHis = "";
                int intBegPrintTimes;
                intBegPrintTimes = 1;
                if ((intPrintTimes > 1)) {
                    PrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBegPrintTimes, LoginSQLConnStr);
                }
                int intPageNum;
                int intPerRow;
                intPageNum = 0;
                // The page size is 4 rows, rounded up. For example, 9 rows give 9 / 4 = 2, plus 1
                // for the remainder, so 3 pages; 8 rows give 2.
                intPerRow = 4;
                if (((TempReportReceiptTable.Rows.Count % intPerRow) == 0)) {
                    intPageNum = (TempReportReceiptTable.Rows.Count / intPerRow);
                }
                else {
                    intPageNum = ((TempReportReceiptTable.Rows.Count / intPerRow) + 1);
                }
                StringBuilder TempHeadStr;
                TempHeadStr = new StringBuilder("");
                // The community name is escaped because it is placed directly in tag text. The
                // bill date is split into separate $Year$, $Month$ and $Day$ tokens instead of one
                // date token.
                TempHeadStr.Append(("<xmmc>" + (System.Security.SecurityElement.Escape(strCommName) + "</xmmc>")));
                TempHeadStr.Append("<head>$RepHead$</head>");
                TempHeadStr.Append("<year>$Year$</year>");
                TempHeadStr.Append("<month>$Month$</month>");
                TempHeadStr.Append("<day>$Day$</day>");
                // The customer name and room tokens share one tag, separated by full-width spaces.
                TempHeadStr.Append("<yqr>$CustName$　　　　$RoomSign$</yqr>");
                if ((intPageNum == 1)) {
                    TempHeadStr.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else {
                    TempHeadStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }
                // Three index-aligned columns: "fy" maps to CostName, "zy" to Summary and "je" to
                // TotalAmount. Both arrays must keep equal length.
                string[] ReportTitleFieldArr = {"fy", "zy", "je"};
                string[] ViewArr = {"CostName", "Summary", "TotalAmount"};
                StringBuilder FootTopStr;
                FootTopStr = new StringBuilder("");
                // This footer's upper part carries only the paid amount, in two tags. The other
                // totals move into the note below.
                FootTopStr.Append("<dxss>$PaidAmount$</dxss>");
                FootTopStr.Append("<xxss>$PaidAmount$</xxss>");
                string TempPreStr;
                // The note joins the escaped receipt memo with fixed labelled tokens for the
                // offset amount, the carry-over, the carry-over balance and the charge mode. Only
                // IsDelete equal to 1 appends the void marker; 0, which is also the default when
                // no row was found, leaves it off.
                TempPreStr = (System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$");
                if ((intIsDelete == 1)) {
                    TempPreStr = (TempPreStr + "(作废)");
                }
                // The note is built once and wrapped in a single tag, so every page repeats the
                // same text.
                FootTopStr.Append(("<bz>" + (TempPreStr + "</bz>")));
                StringBuilder FootBottomStr;
                FootBottomStr = new StringBuilder("");
                // The lower footer holds only the collector token.
                FootBottomStr.Append("<skr>$UserName$</skr>");
                for (int i = 0; (i < intPageNum); i++) {
                    StringBuilder TopStr;
                    TopStr = new StringBuilder("");
                    StringBuilder BottomStr;
                    BottomStr = new StringBuilder("");
                    // These are the same derived totals as in the other variants, constant across
                    // pages.
                    decPaidAmount = (decTotalAmount + decDoubtfulAmount + decPerSurplus);
                    decDueTotalAmount = (decSumDueAmount + decDoubtfulAmount);
                    decThisSumPrecAmount = (decPrecAmount - decLastSumPrecAmount);
                    decThisPerSurplus = (decSurplusAmount - decPerSurplus);
                    GetPageRow(TempReportReceiptTable, intPageNum, i, intPerRow, ref TopStr, ref BottomStr, strRepHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decDueTotalAmount, decPaidAmount, decSumWaivAmount, decPrecAmount, decLastSumPrecAmount, decThisSumPrecAmount, decThisPerSurplus, decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, PrintHis, intPrintTimes, intIsDelete, intCommID, TempHeadStr.ToString(), FootTopStr.ToString(), FootBottomStr.ToString(), ReportTitleFieldArr, ViewArr, true);
                    // Every page, including the last, gets the same 16 AddNotPrintCell commands
                    // with a stride of 14 per $RowNum$. This layout appends no height command
                    // based on the print count.
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");
                    BottomStr.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");
                    // One stored row per page, in page order, with the same keys as the other
                    // variants.
                    InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, TopStr.ToString(), BottomStr.ToString(), LoginSQLConnStr);
                }
            }
        }
    }
}
