/*
 * Builds the printable pages of one receipt in two layouts, A7h and A1, and stores each page
 * through InsertReportReceipt. Each method reads the receipt's header row from the regular or the
 * advance-fee table, chosen by strReceiptType. It then clears the staged report rows for the
 * community and login user, merges the detail lines into a temporary table with CombRows and
 * derives the totals. The detail rows are split into pages of a fixed row count, and header, body
 * and footer tag templates with $Name$ placeholders are assembled. For each page, GetPageRow
 * builds the report strings from those templates, the values and the page index; row-height or
 * image commands are then appended and the page is inserted. A1 differs from A7h mainly in
 * per-community choices of row count, heading, customer line and footer, picked from the CommID or
 * its first four decimal digits.
 */
using System.Data;
using System.Text;
using DBComTables;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region
        /// <summary>
        /// Produces the A7h layout with at most seven detail lines per page. strReceiptType chooses
        /// the header source: "1" is the regular receipt table and "3" is the advance-fee table.
        /// </summary>
        public void CreReceiptPrintA7h(string LoginSQLConnStr,string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" ID returns before any lookup or delete, so the staged report rows
            // are left as they are.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strRemark = "";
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
            string strBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            decimal decDueAmount = 0;       //A.应收金额
            decimal decPaidAmount = 0;      //B.实收金额
            decimal decRealAmount = 0;      //C.实退金额
            decimal decSumPrecAmount = 0;   //D.上次预存款余额-原始数据
            decimal decOffsetPrecAmount = 0;//F.冲抵金额
            decimal decOffsetLateFeeAmount = 0;//冲抵滞纳金
            decimal decLastPerSurplus = 0;  //J.上次预存利息余额
            decimal decSurplusAmount = 0;   //I.年底利息/本次剩余金额
            decimal decSumDueAmount = 0;
            decimal decSumPaidAmount = 0;
            decimal decThisSumPrecAmount = 0;//G.本次剩余预存款余额-原始数据
            decimal decThisPerSurplus = 0;  //H.计提后利息余额
            long lngUseRepID = 0;
            DataTable tmpDataTable = null, tmpTable;
            // Both names are looked up once and later concatenated into the page heading
            // strTmpHead.
            string strAppName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strSCName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTmpHead;
            string strReceiptDate = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            int intIsDelete = 0;
            #region "............. 获得预存金额 ..............."

            // Any strReceiptType other than "1" or "3" leaves tmpDataTable null, so every header
            // field keeps its default and the heading below also becomes empty.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pTbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                pTbHSPRFeesReceipts.ReceID = lngReceID;
                tmpDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pTbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pTbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                tmpDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pTbHSPRAdvanceFeesReceipts);
            }

            // Only the first returned row is read; later rows, if any, are ignored.
            if (tmpDataTable != null && tmpDataTable.Rows.Count > 0)
            {
                DataRow tmpDataRow = tmpDataTable.Rows[0];
                strRemark = tmpDataRow["ReceMemo"].ToString();
                strBillsSign = tmpDataRow["BillsSign"].ToString();
                strCustID = tmpDataRow["CustID"].ToString();
                strRoomID = tmpDataRow["RoomID"].ToString();
                strChargeMode = tmpDataRow["ChargeMode"].ToString();
                strUserCode = tmpDataRow["UserCode"].ToString();
                strUserName = tmpDataRow["UserName"].ToString();
                strBillsDate = tmpDataRow["BillsDate"].ToString();
                strPrintTimes = tmpDataRow["PrintTimes"].ToString();
                strCustName = tmpDataRow["CustName"].ToString();
                strRoomSign = tmpDataRow["RoomSign"].ToString();
                strAuditUserName = tmpDataRow["AuditUserName"].ToString();
                decLastPerSurplus = AppGlobal.StrToDec(tmpDataRow["PerSurplus"].ToString()); //利息余额-原始
                strRenderCustName = tmpDataRow["RenderCustName"].ToString();  //交款人
                // The payer shown in the jkr2 footer tag falls back to the customer name when the
                // stored payer is blank.
                if (strRenderCustName == "") { strRenderCustName = strCustName; }
                decSurplusAmount = AppGlobal.StrToDec(tmpDataRow["SurplusAmount"].ToString());//年底利息
                lngUseRepID = AppGlobal.StrToLong(tmpDataRow["UseRepID"].ToString());
                decSumPrecAmount = AppGlobal.StrToDec(tmpDataRow["PrecAmount"].ToString());  //预存金额-原始
                LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                intIsDelete = AppGlobal.StrToInt(tmpDataRow["IsDelete"].ToString());
                strBankName = tmpDataRow["BillBankName"].ToString();
                strBankAccount = tmpDataRow["BankAccount"].ToString();
                strReferReason = tmpDataRow["ReferReason"].ToString();
                strReceiptDate = AppGlobal.StrToDate(tmpDataRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // A receipt with no stored user code is attributed to the logged-in user.
            if (strUserCode == "") { strUserCode = LoginUserCode; }
            // The table can be released here because every needed value has already been read into
            // locals.
            if (tmpDataTable != null) { tmpDataTable.Dispose(); }
            #endregion
            // Keyed by community and login user; it runs before the detail rows are merged and
            // before any page is inserted by the loop at the end.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            tmpTable = CreDataTableTemp();
            // Detail lines for this receipt and type are merged by CombRows into tmpTable
            // (strIsComb is passed through), which also fills the due, paid, refunded and late-fee
            // offset totals through its ref parameters; both filter strings passed are empty.
            DataTable pTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder tmpFilter = new StringBuilder("");
            StringBuilder tmpHisFilter = new StringBuilder("");
            CombRows(pTable, strIsComb, LoginCommID, tmpFilter.ToString(), tmpHisFilter.ToString(), ref tmpTable, ref decDueAmount, ref decPaidAmount, ref decRealAmount, ref decOffsetLateFeeAmount, LoginSQLConnStr);
            // Only tmpTable is used from here on, so the raw detail table is released.
            pTable.Dispose();
            // The heading prefixes the region and community names; the advance-fee type adds a
            // marker, and any other type gets an empty heading.
            if (strReceiptType == "1")
            {
                strTmpHead = strSCName + strAppName + "项目专用收据";

            }
            else if (strReceiptType == "3")
            {
                strTmpHead = strSCName + strAppName  + "项目专用收据(垫付)";
            }
            else { strTmpHead = ""; }
            // The offset amount is later subtracted from the original prepaid balance: for example
            // 1000 prepaid with 300 offset gives a remaining balance of 700.
            decOffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr); //冲抵

            string strTmpChargeMode;
            // A non-empty charge mode from LoadChargeMode replaces the one read from the receipt
            // row.
            strTmpChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strTmpChargeMode != "")
            {
                strChargeMode = strTmpChargeMode;
            }
            // Print history text is fetched only when the stored count is above 1; for a count of
            // 0 or 1, tmpTimesHis stays empty.
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes); //打印次数
            string tmpTimesHis = "";
            int intBillType = 1;
            if (intPrintTimes >1)
            {
                tmpTimesHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }
            int intMultiples = 0;
            int intRows = 7;//最大行数  
            // Ceiling division of detail rows by rows per page: 14 rows give 2 pages, 15 rows give
            // 15/7 + 1 = 3 pages, and 0 rows give 0 pages.
            if (tmpTable.Rows.Count % intRows == 0)
            {
                intMultiples = tmpTable.Rows.Count / intRows;
            }
            else
            {
                intMultiples = tmpTable.Rows.Count / intRows + 1;
            }

            //表头
            StringBuilder tmpHeadFilter = new StringBuilder("");
            // $Name$ tokens are placeholders handed to GetPageRow together with the matching
            // values. Raw receipt text spliced directly into the markup goes through
            // SecurityElement.Escape, so characters such as < or & cannot break the tags.
            tmpHeadFilter.Append("<head>$RepHead$</head>");
           
            // The prefix test takes the first four decimal digits of intCommID, so it needs the ID
            // to have at least four digits; Substring throws on a shorter string.
            if (intCommID.ToString().Substring(0, 4) == "1307") {
                tmpHeadFilter.Append("<yqr>客户名称:$RoomSign$($CustName$)</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1706")
            {
                // Room sign text is inserted literally after escaping, while the customer name
                // stays a placeholder.
                tmpHeadFilter.Append("<yqr>客户名称:$CustName$(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
            }
            else
            {
                tmpHeadFilter.Append("<yqr>客户名称:$CustName$</yqr>");
            }
            
            tmpHeadFilter.Append("<skrq>$F_BillsDate$</skrq>");
            // A single page shows only the bill number; multi-page receipts also carry
            // $Page$/$Multiples$ so each page shows its position.
            if (intMultiples == 1)
            {
                tmpHeadFilter.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                tmpHeadFilter.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // The two arrays are parallel: the tag at index i is filled from the column at the
            // same index of tmpTable, for example fymc from CostName and je from TotalAmount, so
            // both must keep the same length and order.
            string[] strlsRowKey = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] strlsRowValue = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount",
                                       "TotalAmount", "Memo"};

            //表尾
            StringBuilder tmpBodyFilter = new StringBuilder("");
            // Each amount placeholder is bound to two tags; for example, dxys and xxys both take
            // $SumDueAmount$, so both spots show the same figure.
            tmpBodyFilter.Append("<dxys>$SumDueAmount$</dxys>");
            tmpBodyFilter.Append("<xxys>$SumDueAmount$</xxys>");
            tmpBodyFilter.Append("<dxcx>$SumWaivAmount$</dxcx>");
            tmpBodyFilter.Append("<xxcx>$SumWaivAmount$</xxcx>");
            tmpBodyFilter.Append("<dxss>$PaidAmount$</dxss>");
            tmpBodyFilter.Append("<xxss>$PaidAmount$</xxss>");
            tmpBodyFilter.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            tmpBodyFilter.Append("<bccd>$OffsetPrecAmount$</bccd>");
            tmpBodyFilter.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            tmpBodyFilter.Append("<scjzye>$LastPerSurplus$</scjzye>");
            tmpBodyFilter.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            tmpBodyFilter.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            tmpBodyFilter.Append("<skfs>$ChargeMode$</skfs>");
            tmpBodyFilter.Append("<fkyh>$BankName$</fkyh>");
            tmpBodyFilter.Append("<zh>$BankAccount$</zh>");

            // The footer carries the memo, the collecting user, the collection time and the payer.
            StringBuilder tmpFootFilter = new StringBuilder("");
            tmpFootFilter.Append("<zbz>$ReceMemo$</zbz>");
            tmpFootFilter.Append("<skr>$UserName$</skr>");
            tmpFootFilter.Append("<sksj>收款时间:$BillsDate$</sksj>");
            tmpFootFilter.Append("<jkr2>$RenderCustName$</jkr2>");
            // One iteration per page; with no detail rows, intMultiples is 0 and nothing is
            // inserted, although the staged rows were already deleted above.
            for (int j = 0; j <  intMultiples; j++)
            {
                StringBuilder tmpReportFilter = new StringBuilder("");
                StringBuilder tmpReportBodyFilter = new StringBuilder("");
                // The inputs do not change inside the loop, so every page gets the same totals.
                // For example, due 500, refund 20, paid 480 and last interest 3 give a sum due of
                // 520 and a sum paid of 503; surplus 12 less last interest 3 gives this interest
                // of 9.
                decSumPaidAmount = decPaidAmount + decRealAmount + decLastPerSurplus;
                decSumDueAmount = decDueAmount + decRealAmount;
                decThisSumPrecAmount = decSumPrecAmount - decOffsetPrecAmount;
                decThisPerSurplus = decSurplusAmount - decLastPerSurplus;

                // GetPageRow receives the page index j, the page count and the rows per page, and
                // writes the page's report and body strings back through the two ref builders.
                GetPageRow(tmpTable, intMultiples, j, intRows, ref tmpReportFilter, ref tmpReportBodyFilter, strTmpHead, strAppName, strCustName, strRoomSign, strBillsDate, strBillsSign, decSumDueAmount, decSumPaidAmount,
                    decOffsetLateFeeAmount, decSumPrecAmount, decOffsetPrecAmount, decThisSumPrecAmount, decThisPerSurplus, decLastPerSurplus, decSurplusAmount, strChargeMode, strBankName, strBankAccount, strRemark, strUserName,
                    strRenderCustName, strReferReason, strAuditUserName, tmpTimesHis, intPrintTimes, intIsDelete, intCommID, tmpHeadFilter.ToString(), tmpBodyFilter.ToString(), tmpFootFilter.ToString(),
                    strlsRowKey, strlsRowValue, true);
                // Only for a stored print count of exactly 1 is the row at offset 23 of this
                // page's 24-row block collapsed; page 0 uses row 23 and page 1 uses row 47.
                if (intPrintTimes == 1)
                {
                    int intTmpRowset = 23 + j * 24;
                    tmpReportBodyFilter.Append("<COMMAND> SetRowHeight " + intTmpRowset  + ",0</COMMAND>");
                }
                // One insert per page, all keyed by the same community, bill sign, customer and
                // room.
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, tmpReportFilter.ToString(), tmpReportBodyFilter.ToString(), LoginSQLConnStr);

            }
             
      
        }
        #endregion

        //strReceiptType 1=正式收据 3=垫费收据
        #region "........... 项目专用收据 .............."
        public void CreReceiptPrintA1(string LoginSQLConnStr,string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same guard as the A7h layout: an empty or "0" ID returns before anything is read or
            // deleted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strRemark = "";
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
            string strRoomName = "";
            string strBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            decimal decDueAmount = 0;       //A.应收金额
            decimal decPaidAmount = 0;      //B.实收金额
            decimal decRealAmount = 0;      //C.实退金额
            decimal decSumPrecAmount = 0;   //D.上次预存款余额-原始数据
            decimal decOffsetPrecAmount = 0;//F.冲抵金额
            decimal decOffsetLateFeeAmount = 0;//冲抵滞纳金
            decimal decLastPerSurplus = 0;  //J.上次预存利息余额
            decimal decSurplusAmount = 0;   //I.年底利息/本次剩余金额
            decimal decSumDueAmount = 0;
            decimal decSumPaidAmount = 0;
            decimal decThisSumPrecAmount = 0;//G.本次剩余预存款余额-原始数据
            decimal decThisPerSurplus = 0;  //H.计提后利息余额
            long lngUseRepID = 0;
            DataTable tmpDataTable = null, tmpTable;
            // The setup matches the A7h layout, plus strRoomName, which is read for the
            // verified-room line.
            string strAppName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strSCName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTmpHead;
            string strReceiptDate = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            int intIsDelete = 0;
            #region "............. 获得预存金额 ..............."

            // As in A7h, a receipt type other than "1" or "3" leaves tmpDataTable null and all
            // header values at their defaults.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pTbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                pTbHSPRFeesReceipts.ReceID = lngReceID;
                tmpDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pTbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pTbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                tmpDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pTbHSPRAdvanceFeesReceipts);
            }

            if (tmpDataTable != null && tmpDataTable.Rows.Count > 0)
            {
                DataRow tmpDataRow = tmpDataTable.Rows[0];
                strRemark = tmpDataRow["ReceMemo"].ToString();
                strBillsSign = tmpDataRow["BillsSign"].ToString();
                strCustID = tmpDataRow["CustID"].ToString();
                strRoomID = tmpDataRow["RoomID"].ToString();
                strChargeMode = tmpDataRow["ChargeMode"].ToString();
                strUserCode = tmpDataRow["UserCode"].ToString();
                strUserName = tmpDataRow["UserName"].ToString();
                strBillsDate = tmpDataRow["BillsDate"].ToString();
                strPrintTimes = tmpDataRow["PrintTimes"].ToString();
                strCustName = tmpDataRow["CustName"].ToString();
                strRoomSign = tmpDataRow["RoomSign"].ToString();
                strRoomName = tmpDataRow["RoomName"].ToString();
                strAuditUserName = tmpDataRow["AuditUserName"].ToString();
                decLastPerSurplus = AppGlobal.StrToDec(tmpDataRow["PerSurplus"].ToString()); //利息余额-原始
                strRenderCustName = tmpDataRow["RenderCustName"].ToString();  //交款人
                // The payer falls back to the customer name when blank.
                if (strRenderCustName == "") { strRenderCustName = strCustName; }
                decSurplusAmount = AppGlobal.StrToDec(tmpDataRow["SurplusAmount"].ToString());//年底利息
                lngUseRepID = AppGlobal.StrToLong(tmpDataRow["UseRepID"].ToString());
                decSumPrecAmount = AppGlobal.StrToDec(tmpDataRow["PrecAmount"].ToString());  //预存金额-原始
                // When the older prepaid lookup returns a nonzero amount, it replaces the original
                // prepaid amount.
                decimal decOldSumPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr); if (decOldSumPrecAmount != 0) { decSumPrecAmount = decOldSumPrecAmount; } //旧的实收预存 
                intIsDelete = AppGlobal.StrToInt(tmpDataRow["IsDelete"].ToString());
                strBankName = tmpDataRow["BillBankName"].ToString();
                strBankAccount = tmpDataRow["BankAccount"].ToString();
                strReferReason = tmpDataRow["ReferReason"].ToString();
                strReceiptDate = AppGlobal.StrToDate(tmpDataRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (strUserCode == "") { strUserCode = LoginUserCode; }
            if (tmpDataTable != null) { tmpDataTable.Dispose(); }
            #endregion
            // This delete must stay ahead of the page inserts at the end, since both work on the
            // same community and login user.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            tmpTable = CreDataTableTemp();
          
            DataTable pTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder tmpFilter = new StringBuilder("");
            StringBuilder tmpHisFilter = new StringBuilder("");
            // CombRows fills tmpTable and the due, paid, refund and late-fee offset totals through
            // ref; the detail table is released right after.
            CombRows(pTable, strIsComb, LoginCommID, tmpFilter.ToString(), tmpHisFilter.ToString(), ref tmpTable, ref decDueAmount, ref decPaidAmount, ref decRealAmount, ref decOffsetLateFeeAmount, LoginSQLConnStr);
            pTable.Dispose();

            if (strReceiptType == "1")
            {
                // The else-if chain tests exact community IDs before the prefix test, so only the
                // first match sets the heading; the 1248 prefix gets an empty heading.
                if (intCommID == 121902||intCommID==121903)
                {
                    strTmpHead = "示例甲企业" + strAppName + "专用收据";
                }
                else if (intCommID == 128602)
                {
                    strTmpHead = "示例乙企业示例园区项目专用收据";
                }
                else if (intCommID.ToString().Substring(0, 4) == "1248")
                {
                    strTmpHead = "";
                }
                else if (intCommID == 129203)
                {
                    strTmpHead = "示例丙企业";
                }                
                else  if (intCommID==127801||intCommID==127802||intCommID==127803||intCommID==127804||intCommID==127805||intCommID==127806||intCommID==127807||intCommID==127808)
                {
                    strTmpHead = strSCName + strAppName + "项目费用收据";
                }
                else
                {
                    strTmpHead = strSCName+strAppName + "项目专用收据";
                }                                   
            }
            else if (strReceiptType == "3")
            {
                // The advance-fee heading here omits the word used by the A7h advance heading,
                // which is a different text from the regular receipt heading.
                strTmpHead = strSCName + strAppName  + "专用收据(垫付)";
            }
            else { strTmpHead = ""; }
            // The offset is subtracted from the prepaid balance in the page loop to give the
            // remaining balance.
            decOffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr); //冲抵

            string strTmpChargeMode;
            strTmpChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strTmpChargeMode != "")
            {
                strChargeMode = strTmpChargeMode;
            }
            // Print history is fetched only for counts above 1, as in A7h.
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes); //打印次数
            string tmpTimesHis = "";
            int intBillType = 1;
            if (intPrintTimes > 1)
            {
                tmpTimesHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }
            int intMultiples = 0;
            #region "........... 每页行数 ..........."
            
            // These are separate if statements, not an else-if chain, so a later match overrides
            // an earlier one. For example, prefix 1241 gives 6, ID 156801 gives 5 and prefix 1565
            // gives 7; any other ID keeps 4.
            int intRows = 4;//最大行数
            if (intCommID.ToString().Substring(0, 4) == "1205" || (intCommID.ToString().Substring(0, 4) == "1240") || (intCommID.ToString().Substring(0, 4) == "1248") || (intCommID.ToString().Substring(0, 4) == "1255") || (intCommID.ToString().Substring(0, 4) == "1280") || (intCommID.ToString().Substring(0, 4) == "1276")|| (intCommID.ToString().Substring(0, 4) == "1698")) 
            {
                intRows = 5;
            }
            if (intCommID.ToString().Substring(0, 4) == "1227" || (intCommID.ToString().Substring(0, 4) == "1278") || (intCommID.ToString().Substring(0, 4) == "1241" || intCommID.ToString().Substring(0, 4) == "1283" || (intCommID.ToString().Substring(0, 4) == "1284") || (intCommID.ToString().Substring(0, 4) == "1301") || (intCommID.ToString().Substring(0, 4) == "1277") || (intCommID.ToString().Substring(0, 4) == "1579")))
            {
                intRows = 6;
            }
            if (intCommID.ToString() == "156803")
            {
                intRows = 4;
            }
            if (intCommID.ToString() == "156802" || intCommID.ToString() == "156801")
            {
                intRows = 5;
            }
            if(intCommID.ToString().Substring(0,4) == "1565")
            {
                intRows = 7;
            }
            if(intCommID.ToString().Substring(0,4) == "1565")
            {
                intRows = 7;
            }
            // Ceiling division again: with 4 rows per page, 8 rows give 2 pages and 9 rows give
            // 9/4 + 1 = 3 pages.
            if (tmpTable.Rows.Count % intRows == 0)
            {
                intMultiples = tmpTable.Rows.Count / intRows;
            }
            else
            {
                intMultiples = tmpTable.Rows.Count / intRows + 1;
            }
            #endregion
            
            //表头
            StringBuilder tmpHeadFilter = new StringBuilder("");
            #region "one"
            // Three exact IDs get a fixed heading around $CommName$. The 1255 prefix gets no head
            // tag at all, since its customer line below carries the project name instead; every
            // other ID uses $RepHead$.
            if ((intCommID.ToString() == "124105" || intCommID.ToString() == "124106") || intCommID.ToString() == "124107")
            {
                tmpHeadFilter.Append("<head>示例丁企业$CommName$专用收据</head>");
            }
            else if (intCommID.ToString().Substring(0, 4) != "1255")
            { tmpHeadFilter.Append("<head>$RepHead$</head>"); }
            #endregion
            // Only the first matching branch adds the customer line, so the exact ID 130602 must
            // stay ahead of broader prefix tests that could match it. Values spliced in directly
            // are escaped, while the placeholders are left for GetPageRow.
            if (intCommID.ToString().Substring(0, 4) == "1248")
            {
                tmpHeadFilter.Append("<yqr>$CustName$($CommName$)</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1255")
            {
                tmpHeadFilter.Append("<yqr>项目名称:$CommName$   客户名称:$CustName$</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1227")
            { tmpHeadFilter.Append("<yqr>(" + System.Security.SecurityElement.Escape(strAppName) + ")客户:$CustName$</yqr>"); }
            else if (intCommID.ToString().Substring(0, 4) == "1276")
            {
                tmpHeadFilter.Append("<yqr>(项目名称:" + System.Security.SecurityElement.Escape(strAppName) + ")客户:$CustName$</yqr>");
            }
            else if (intCommID.ToString() == "130602")
            {
                tmpHeadFilter.Append("<yqr>(项目名称:" + System.Security.SecurityElement.Escape(strAppName) + ")$CustName$</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1866")
            {
                tmpHeadFilter.Append("<yqr>项目名称:" + System.Security.SecurityElement.Escape(strAppName) + "$CustName$(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1578")
            {
                tmpHeadFilter.Append("<yqr>客户:$CustName$(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1579")
            {
                tmpHeadFilter.Append("<yqr>客户名称:" + System.Security.SecurityElement.Escape(strRoomSign) + "(" + System.Security.SecurityElement.Escape(strCustName) + ")</yqr>");
            }
            else if (intCommID.ToString().Substring(0, 4) == "1706")
            {
                tmpHeadFilter.Append("<yqr>客户:$CustName$(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
            }
            else
            {
                tmpHeadFilter.Append("<yqr>客户:$CustName$</yqr>");
            }
            // These two tags are added for every community, regardless of the branch above: the
            // plain customer name and the verified room name, both escaped.
            tmpHeadFilter.Append("<yqr2>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr2>");
            tmpHeadFilter.Append("<hdfh>(核定后房号:" + System.Security.SecurityElement.Escape(strRoomName) + ")</hdfh>");
            tmpHeadFilter.Append("<skrq>$F_BillsDate$</skrq>");
            // ID 130602 gets an empty bill-number tag on single-page and multi-page receipts
            // alike; others follow the same page-marker rule as A7h.
            if (intMultiples == 1)
            {
                if (intCommID.ToString()=="130602")
                {
                    tmpHeadFilter.Append("<pjh></pjh>");
                }
                else
                {
                    tmpHeadFilter.Append("<pjh>No.$BillsSign$</pjh>");
                }
            }
            else
            {
                if (intCommID.ToString() == "130602")
                {
                    tmpHeadFilter.Append("<pjh></pjh>");
                }
                else
                {
                    tmpHeadFilter.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }
            }

            #region "..... 明细行定义 ............"

            // Like the A7h arrays, but with an extra gtxs tag filled from Modulus, giving eleven
            // key/column pairs that must stay aligned by index.
            string[] strlsRowKey = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz" };
            string[] strlsRowValue = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount",
                                       "Modulus", "TotalAmount", "Memo"};

            #endregion

            //表尾
            StringBuilder tmpBodyFilter = new StringBuilder("");
            // The body tags match A7h's, with each amount again bound to two tags.
            tmpBodyFilter.Append("<dxys>$SumDueAmount$</dxys>");
            tmpBodyFilter.Append("<xxys>$SumDueAmount$</xxys>");
            tmpBodyFilter.Append("<dxss>$PaidAmount$</dxss>");
            tmpBodyFilter.Append("<xxss>$PaidAmount$</xxss>");
            tmpBodyFilter.Append("<dxcx>$SumWaivAmount$</dxcx>");
            tmpBodyFilter.Append("<xxcx>$SumWaivAmount$</xxcx>");
            tmpBodyFilter.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            tmpBodyFilter.Append("<bccd>$OffsetPrecAmount$</bccd>");
            tmpBodyFilter.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            tmpBodyFilter.Append("<scjzye>$LastPerSurplus$</scjzye>");
            tmpBodyFilter.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            tmpBodyFilter.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            tmpBodyFilter.Append("<skfs>$ChargeMode$</skfs>");
            tmpBodyFilter.Append("<fkyh>$BankName$</fkyh>");
            tmpBodyFilter.Append("<zh>$BankAccount$</zh>");


            StringBuilder tmpFootFilter = new StringBuilder("");
            tmpFootFilter.Append("<zbz>$ReceMemo$</zbz>");
            tmpFootFilter.Append("<skr>$UserName$</skr>");
            tmpFootFilter.Append("<sksj>收款时间:$BillsDate$</sksj>");
            // Prefixes 1296 and 1456 print an empty payer tag; this test uses the raw LoginCommID
            // string, so it also needs at least four characters.
            if (LoginCommID.Substring(0, 4) == "1296" || LoginCommID.Substring(0, 4)=="1456")
            {
                tmpFootFilter.Append("<jkr2></jkr2>");
            }
            else
            {
                tmpFootFilter.Append("<jkr2>$RenderCustName$</jkr2>");
            }
            // Pages are built and inserted one at a time, as in A7h; with zero detail rows, no
            // page is inserted.
            for (int j = 0; j < intMultiples; j++)
            {
                StringBuilder tmpReportFilter = new StringBuilder("");
                StringBuilder tmpReportBodyFilter = new StringBuilder("");
                // The totals are the same for every page: sum due is due plus refund, sum paid is
                // paid plus refund plus last interest, and the remaining balance is prepaid less
                // offset.
                decSumPaidAmount = decPaidAmount + decRealAmount + decLastPerSurplus;
                decSumDueAmount = decDueAmount + decRealAmount;
                decThisSumPrecAmount = decSumPrecAmount - decOffsetPrecAmount;
                decThisPerSurplus = decSurplusAmount - decLastPerSurplus;

                GetPageRow(tmpTable, intMultiples, j, intRows, ref tmpReportFilter, ref tmpReportBodyFilter, strTmpHead, strAppName, strCustName, strRoomSign, strBillsDate, strBillsSign, decSumDueAmount, decSumPaidAmount,
                    decOffsetLateFeeAmount, decSumPrecAmount, decOffsetPrecAmount, decThisSumPrecAmount, decThisPerSurplus, decLastPerSurplus, decSurplusAmount, strChargeMode, strBankName, strBankAccount, strRemark, strUserName,
                    strRenderCustName, strReferReason, strAuditUserName, tmpTimesHis, intPrintTimes, intIsDelete, intCommID, tmpHeadFilter.ToString(), tmpBodyFilter.ToString(), tmpFootFilter.ToString(),
                    strlsRowKey, strlsRowValue, true);
                
                // As in A7h, the row at offset 23 of each 24-row page block is collapsed only when
                // the stored print count is exactly 1.
                if (intPrintTimes == 1)
                {
                    int intTmpRowset = 23 + j * 24;
                    tmpReportBodyFilter.Append("<COMMAND> SetRowHeight " + intTmpRowset + ",0</COMMAND>");
                }
                // On multi-page receipts, rows 15 to 17 of every page except the last are
                // collapsed. This presumably hides the footer lines, so only the final page shows
                // them.
                if (intMultiples > 1)
                {
                    // With 3 pages, j = 0 and j = 1 get the three collapse commands, and the last
                    // page (j = 2) keeps its rows; $RowNum$ in the command text is left as a
                    // placeholder, not replaced here.
                    if ((j + 1) < intMultiples)
                    {
                        tmpReportBodyFilter.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        tmpReportBodyFilter.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        tmpReportBodyFilter.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                  
                }
                // Prefix 1296 also gets an image command on every page, placed at row 1 of the
                // page's 24-row block, column 2.
                if (LoginCommID.Substring(0, 4) == "1296")
                {
                    tmpReportBodyFilter.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_shdx.jpg\",402</COMMAND>");
                }
                // Each page is stored as its own staged row, carrying the report string and the
                // body string with the appended commands.
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, tmpReportFilter.ToString(), tmpReportBodyFilter.ToString(), LoginSQLConnStr);
                
            }
           
        }

        #endregion
       
    }
}
