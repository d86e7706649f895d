/*
 * Builds printable receipt report data for one receipt, in three layouts that share the same flow.
 * Each public method reads the receipt header row, either the ordinary or the advance kind
 * depending on strReceiptType, and clears report rows for the community and login user. It then
 * loads the detail rows and has CombRows merge them into a working table while it fills the due,
 * surplus, waiver and bank totals. It splits that table into pages of ten rows and asks GetPageRow
 * to render each page from tag templates with $Name$ placeholders. Each page gets printer COMMAND
 * lines appended and is stored through InsertReportReceipt. The methods keep all state in locals
 * and share nothing but the helper methods and the connection string they pass on.
 */
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod: ReportWebService.RepRecInterFace
    {
        #region 物业查询收据打印
        /// <summary>
        /// 创建收据打印数据--查询情况
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">单据类型</param>
        public void CreReceiptPrintA3_yjsc(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode,
                                string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" id returns before any database call, so nothing is deleted or
            // inserted for this request.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            // These header values keep their empty defaults when no header row is found, for
            // example when strReceiptType is neither "1" nor "3", and the report is still built
            // from them.
            string PubReceMemo = "";
            string PubBillsSign = "";
            string PubCustID = "";
            string PubRoomID = "";
            string PubChargeMode = "";
            string PubUserCode = "";
            string PubUserName = "";
            string PubBillsDate = "";
            string PubPrintTimes = "";
            string PubCustName = "";
            string PubRoomSign = "";           
            string PubBillBankName = "";
            string PubBankAccount = "";
            string PubReferReason = "";
            string AuditUserName = "";

            // All amounts start at zero; the four passed by ref to CombRows below are filled
            // there, and the rest come from the header row or LoadPreAmount.
            decimal PubLastSumPrecAmount = 0;
            decimal PubThisSumPrecAmount = 0;
            decimal PubAllBankQuitAmount = 0;

            decimal PubAllSurplusAmount = 0;
            decimal PubPerSurplus = 0;
            decimal PubThisPerSurplus = 0;
            decimal PubSurplusAmount = 0;
            
            decimal PubSumDueAmount = 0;            
            decimal PubPrecAmount = 0;            
            decimal PubWaivAmount = 0;
            decimal PubDueAmount = 0;
            decimal PubThisSumPayAmount = 0;

            // RepHead and CorpRegionName are combined only into the report title held in file.
            string RepHead = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string RenderCustName = "", F_BillsDate = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            DataTable dsM = null;

            #region 设置V_MSasRoom
            // Only "1" (ordinary receipts) and "3" (advance receipts) load a header; any other
            // value leaves dsM null, so the header block below is skipped.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts model = new DBComTables.Charges.TbHSPRFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref model);

            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts model = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref model);
            }

            // Only the first returned row is read, so the filter is expected to match the one
            // receipt whose ReceID was set on the model.
            if (dsM != null && dsM.Rows.Count > 0)
            {
                DataRow dr = dsM.Rows[0];
                PubReceMemo = dr["ReceMemo"].ToString();
                PubBillsSign = dr["BillsSign"].ToString();
                PubCustID = dr["CustID"].ToString();
                PubRoomID = dr["RoomID"].ToString();
                PubChargeMode = dr["ChargeMode"].ToString();
                PubUserCode = dr["UserCode"].ToString();
                PubUserName = dr["UserName"].ToString();
                PubBillsDate = dr["BillsDate"].ToString();
                PubPrintTimes = dr["PrintTimes"].ToString();
                PubCustName = dr["CustName"].ToString();
                PubRoomSign = dr["RoomSign"].ToString();
                AuditUserName = dr["AuditUserName"].ToString();

                // PerSurplus feeds both the paid total and the ThisPerSurplus difference computed
                // inside the page loop.
                PubPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());

                // The payer name falls back to the customer name when the column is empty.
                RenderCustName = dr["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = PubCustName;
                }
               
                PubSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
             
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());

                PubPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());

                PubBillBankName = dr["BillBankName"].ToString();
                PubBankAccount = dr["BankAccount"].ToString();
                PubReferReason = dr["ReferReason"].ToString();
                // F_BillsDate holds the reformatted date used by the skrq tag, while PubBillsDate
                // keeps the raw column text for the signature line and the insert.
                F_BillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            // The header's user code wins, and the login user is used only when the row was
            // missing or the column empty.
            if (PubUserCode == "") { PubUserCode = LoginUserCode; }
            // The header table is released once its values are copied into locals; the null check
            // covers receipt types that loaded nothing.
            if (dsM != null) { dsM.Dispose(); }
            #endregion

            //设置临时表
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID,LoginUserCode);

            // dtRe starts with the column layout from CreDataTableTemp and receives its rows from
            // CombRows; its row count drives the paging below.
            DataTable dtRe = CreDataTableTemp();
            // The detail query takes the receipt type as an integer, so it runs even for types
            // that loaded no header.
            DataTable dtCC = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            // This layout passes both extra templates empty to CombRows, unlike the meter-reading
            // layout below.
            StringBuilder Temp_1 = new StringBuilder("");
            StringBuilder Temp_2 = new StringBuilder("");

            //设置报表行
            CombRows(dtCC, strIsComb, LoginCommID, Temp_1.ToString(), Temp_2.ToString(), ref dtRe, ref PubSumDueAmount,
                                 ref PubAllSurplusAmount, ref PubWaivAmount, ref PubAllBankQuitAmount, LoginSQLConnStr);
            // dtCC is no longer needed once CombRows has copied what it needs into dtRe.
            dtCC.Dispose();

            string file = "";

            // The title gets a different suffix for advance receipts; any other type leaves it
            // empty.
            if (strReceiptType == "1")
            {
                file = CorpRegionName + "·" + RepHead + "专用收据";
            }
            else if (strReceiptType == "3")
            {
                file = CorpRegionName + "·" + RepHead + "专用收据(垫付)";
            }

            // The prepaid balance for this receipt is read separately and later subtracted from
            // PrecAmount to get the earlier balance.
            PubThisSumPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            // A charge mode found for this receipt replaces the header's value; an empty result
            // keeps the header value.
            string newChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (newChargeMode != "")
            { PubChargeMode = newChargeMode; }

            // Print history text is fetched only when the stored print count is above 1, so first
            // prints pass an empty Temp to GetPageRow.
            int TimesPrint = AppGlobal.StrToInt(PubPrintTimes);
            string Temp = "";
            int BillType = 1;
            if (TimesPrint > 1)
            { Temp = GetPrintHis(ReceID, CommID, PubBillsSign, TimesPrint, BillType, LoginSQLConnStr); }



            //首先确定有几页数据，每页数据显示10行
            int Multiples = 0;
            // Page count is the ceiling of rows / 10: 20 rows give 2 pages, 23 rows give 23 / 10 +
            // 1 = 3, and 0 rows give 0 pages, so the loop below then inserts nothing.
            int LastCount = 10;
            if (dtRe.Rows.Count % LastCount == 0)//除的尽
            {
                Multiples = dtRe.Rows.Count / LastCount;
            }
            else
            {
                Multiples = dtRe.Rows.Count / LastCount + 1;
            }

            StringBuilder MainStr = new StringBuilder("");
            // MainStr is a tag template whose $...$ placeholders are filled per page by
            // GetPageRow.
            MainStr.Append("<head>$RepHead$</head>");
            MainStr.Append("<yqr>客户名称:$CustName$</yqr>");
            MainStr.Append("<skrq>$F_BillsDate$</skrq>");

            // Only multi-page receipts show the page counter, e.g. "No.<sign>(2/3)"; the $Page$
            // and $Multiples$ placeholders are left for GetPageRow.
            if (Multiples == 1)
            {
                MainStr.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                MainStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // The two arrays pair up by index, so cell "dybh" shows RoomSign and "bz" shows Memo;
            // both must keep the same length and order.
            string[] CellNameNew = { "dybh", "fymc", "fyqj", "yl", "dj", "znj", "je", "bz" };
            string[] FieldNameNew = { "RoomSign", "CostName", "YearMonth", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

            StringBuilder BottomStr = new StringBuilder("");

            // Each amount placeholder is written under two tags, so both cells show the same
            // total.
            BottomStr.Append("<dxys>$SumDueAmount$</dxys>");
            BottomStr.Append("<xxys>$SumDueAmount$</xxys>");
            
            BottomStr.Append("<dxcx>$SumWaivAmount$</dxcx>");
            BottomStr.Append("<xxcx>$SumWaivAmount$</xxcx>");

            BottomStr.Append("<dxss>$PaidAmount$</dxss>");
            BottomStr.Append("<xxss>$PaidAmount$</xxss>");
            BottomStr.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            BottomStr.Append("<bccd>$OffsetPrecAmount$</bccd>");
            BottomStr.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            BottomStr.Append("<scjzye>$LastPerSurplus$</scjzye>");
            BottomStr.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            BottomStr.Append("<bcjzye>$SurplusAmount$</bcjzye>");

            BottomStr.Append("<skfs>$ChargeMode$</skfs>");
            BottomStr.Append("<fkyh>$BankName$</fkyh>");
            BottomStr.Append("<zh>$BankAccount$</zh>");

            // The signature block carries memo, cashier and the raw bills date.
            StringBuilder BottomStrSign = new StringBuilder("");
            BottomStrSign.Append("<zbz>$ReceMemo$</zbz>");
            BottomStrSign.Append("<skr>$UserName$</skr>");
            BottomStrSign.Append("<sksj>收款时间:$BillsDate$</sksj>");

            // Each pass builds one page and inserts it as its own report record.
            for (int Num = 0; Num < Multiples; Num++)
            {
                StringBuilder SignReport = new StringBuilder("");
                StringBuilder MainReport = new StringBuilder("");

                // The inputs don't change inside the loop, so every page gets the same figures:
                // surplus 300, waiver 20 and PerSurplus 5 give paid 325; due 300 + 20 = 320;
                // PrecAmount 100 minus this receipt's 40 leaves 60; SurplusAmount 15 minus 5 gives
                // 10.
                PubThisSumPayAmount = PubAllSurplusAmount + PubWaivAmount + PubPerSurplus;
                PubDueAmount = PubSumDueAmount + PubWaivAmount;
                PubLastSumPrecAmount = PubPrecAmount - PubThisSumPrecAmount;
                PubThisPerSurplus = PubSurplusAmount - PubPerSurplus;

                // GetPageRow receives the page index, page size and all templates, and fills
                // SignReport and MainReport by reference for this page only.
                GetPageRow(dtRe, Multiples, Num, LastCount, ref SignReport, ref MainReport, file, RepHead, PubCustName, PubRoomSign, PubBillsDate, PubBillsSign,
                    PubDueAmount, PubThisSumPayAmount, PubAllBankQuitAmount,
                    PubPrecAmount, PubThisSumPrecAmount, PubLastSumPrecAmount, PubThisPerSurplus, PubPerSurplus, PubSurplusAmount,
                    PubChargeMode, PubBillBankName, PubBankAccount,PubReceMemo,PubUserName,RenderCustName,PubReferReason,AuditUserName,
                    Temp, TimesPrint, IsDelete, CommID, MainStr.ToString(), BottomStr.ToString(), BottomStrSign.ToString(),
                    CellNameNew, FieldNameNew, true);

                // On a first print the row-height command moves by 20 per page: page 0 uses 19,
                // page 1 uses 39.
                if (TimesPrint == 1)
                {
                    int JRowHeight = 19 + Num * 20;
                    MainReport.Append("<COMMAND> SetRowHeight " + JRowHeight + ",0</COMMAND>");
                }
                // Every page except the last gets the extra height command; with 3 pages, Num 0
                // and 1 get it and Num 2 does not. The $RowNum$ placeholder is appended after
                // GetPageRow and is not replaced here.
                if (Multiples > 1)
                {
                    if ((Num + 1) < Multiples)
                    {
                        MainReport.Append("<COMMAND>SetRowHeight (15+(20* $RowNum$)),0</COMMAND>");
                    }
                }

                // Each page is stored with the login user code, the same user whose rows were
                // cleared before the loop.
                InsertReportReceipt(CommID, PubBillsDate, PubCustID, PubRoomID, LoginUserCode,
                                    PubBillsSign, SignReport.ToString(), MainReport.ToString(), LoginSQLConnStr);
            }
        }
        #endregion

        #region 缴费计费报表

        #region 创建收据打印数据--缴费计费报表  CreReceiptPrintA3_CNMzfp
        /// <summary>
        /// 创建收据打印数据--缴费计费报表
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">单据类型</param>
        public void CreReceiptPrintA3_CNMzfp(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode,
                                string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // As in the other layouts, an empty or "0" id ends the call before any database work.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string PubReceMemo = "";
            string PubBillsSign = "";
            string PubCustID = "";
            string PubRoomID = "";
            string PubChargeMode = "";
            string PubUserCode = "";
            string PubUserName = "";
            string PubBillsDate = "";
            string PubPrintTimes = "";
            string PubCustName = "";
            string PubRoomSign = "";        
            string PubBillBankName = "";
            string PubBankAccount = "";
            string PubReferReason = "";
            string AuditUserName = "";        

            decimal PubLastSumPrecAmount = 0;
            decimal PubThisSumPrecAmount = 0;
            decimal PubAllBankQuitAmount = 0;

            decimal PubAllSurplusAmount = 0;
            decimal PubPerSurplus = 0;
            decimal PubThisPerSurplus = 0;
            decimal PubSurplusAmount = 0;
            
            decimal PubSumDueAmount = 0;            
            decimal PubPrecAmount = 0;            
            decimal PubWaivAmount = 0;
            decimal PubDueAmount = 0;
            decimal PubThisSumPayAmount = 0;

            // The community name is still fetched, but this layout has no head tag and sends an
            // empty title.
            string RepHead = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string RenderCustName = "", F_BillsDate = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            DataTable dsM = null;

            #region 设置V_MSasRoom
            // The header row is chosen by receipt type exactly as in the other two layouts; other
            // types leave every header field empty.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts model = new DBComTables.Charges.TbHSPRFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref model);

            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts model = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref model);
            }

            // Only the first row is copied; missing columns or rows leave the defaults declared
            // above.
            if (dsM != null && dsM.Rows.Count > 0)
            {
                DataRow dr = dsM.Rows[0];
                PubReceMemo = dr["ReceMemo"].ToString();
                PubBillsSign = dr["BillsSign"].ToString();
                PubCustID = dr["CustID"].ToString();
                PubRoomID = dr["RoomID"].ToString();
                PubChargeMode = dr["ChargeMode"].ToString();
                PubUserCode = dr["UserCode"].ToString();
                PubUserName = dr["UserName"].ToString();
                PubBillsDate = dr["BillsDate"].ToString();
                PubPrintTimes = dr["PrintTimes"].ToString();
                PubCustName = dr["CustName"].ToString();
                PubRoomSign = dr["RoomSign"].ToString();
                AuditUserName = dr["AuditUserName"].ToString();

                PubPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());

                RenderCustName = dr["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = PubCustName;
                }
               
                PubSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
              
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());

                PubPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());

                PubBillBankName = dr["BillBankName"].ToString();
                PubBankAccount = dr["BankAccount"].ToString();
                PubReferReason = dr["ReferReason"].ToString();
                // The reformatted date feeds the skrq tag; PubBillsDate keeps the raw text.
                F_BillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (PubUserCode == "") { PubUserCode = LoginUserCode; }
            if (dsM != null) { dsM.Dispose(); }
            #endregion

            //设置临时表
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            // dtRe gets its rows from CombRows and its row count sets the number of pages.
            DataTable dtRe = CreDataTableTemp();
            DataTable dtCC = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            StringBuilder Temp_1 = new StringBuilder("");
            StringBuilder Temp_2 = new StringBuilder("");
            // This layout gives CombRows two templates: one with start reading, end reading and
            // usage placeholders separated by semicolons, and one with a fee start--end date
            // range.
            Temp_1.Append("起数:$StartDegree$");
            Temp_1.Append(";止数:$EndDegree$");
            Temp_1.Append(";用量:$Dosage$");
            Temp_2.Append("$FeesStateDate$--$FeesEndDate$");

            // Here the prepaid amount is loaded before CombRows; it doesn't depend on dtRe, so the
            // order differs from the other layouts without changing results.
            PubThisSumPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //设置报表行
            CombRows(dtCC, strIsComb, LoginCommID, Temp_1.ToString(), Temp_2.ToString(), ref dtRe, ref PubSumDueAmount,
                                 ref PubAllSurplusAmount, ref PubWaivAmount, ref PubAllBankQuitAmount, LoginSQLConnStr);
            // The detail table is released right after CombRows has used it.
            dtCC.Dispose();

            // file stays empty in this layout because no title is chosen from the receipt type.
            string file = "";
           
            // A non-empty charge mode from LoadChargeMode replaces the header's value.
            string newChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (newChargeMode != "")
            { PubChargeMode = newChargeMode; }

            // Reprints (count above 1) pull print history; a count of 0 or 1 leaves Temp empty.
            int TimesPrint = AppGlobal.StrToInt(PubPrintTimes);
            string Temp = "";
            int BillType = 1;
            if (TimesPrint > 1)
            { Temp = GetPrintHis(ReceID, CommID, PubBillsSign, TimesPrint, BillType, LoginSQLConnStr); }
          
            //首先确定有几页数据，每页数据显示10行
            int Multiples = 0;
            // Ten rows per page; 11 rows give 2 pages, 10 rows give 1.
            int LastCount = 10;
            if (dtRe.Rows.Count % LastCount == 0)//除的尽
            {
                Multiples = dtRe.Rows.Count / LastCount;
            }
            else
            {
                Multiples = dtRe.Rows.Count / LastCount + 1;
            }

            // The template starts with the customer tag, since this layout has no head tag.
            StringBuilder MainStr = new StringBuilder("");           
            MainStr.Append("<yqr>客户名称:$CustName$</yqr>");
            MainStr.Append("<skrq>$F_BillsDate$</skrq>");            

            if (Multiples == 1)
            {
                MainStr.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                MainStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            string[] CellNameNew = { "dybh", "fymc", "fyqj", "yl", "dj", "znj", "je", "bz" };
            // The third column here reads the Summary field instead of YearMonth, matching the
            // column set CombRows fills with the templates above.
            string[] FieldNameNew = { "RoomSign", "CostName", "Summary", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

            StringBuilder BottomStr = new StringBuilder("");

            // The footer carries the same amount, balance and bank tags as the first layout.
            BottomStr.Append("<dxys>$SumDueAmount$</dxys>");
            BottomStr.Append("<xxys>$SumDueAmount$</xxys>");

            BottomStr.Append("<dxcx>$SumWaivAmount$</dxcx>");
            BottomStr.Append("<xxcx>$SumWaivAmount$</xxcx>");

            BottomStr.Append("<dxss>$PaidAmount$</dxss>");
            BottomStr.Append("<xxss>$PaidAmount$</xxss>");

            BottomStr.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            BottomStr.Append("<bccd>$OffsetPrecAmount$</bccd>");
            BottomStr.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            BottomStr.Append("<scjzye>$LastPerSurplus$</scjzye>");
            BottomStr.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            BottomStr.Append("<bcjzye>$SurplusAmount$</bcjzye>");

            BottomStr.Append("<skfs>$ChargeMode$</skfs>");
            BottomStr.Append("<fkyh>$BankName$</fkyh>");
            BottomStr.Append("<zh>$BankAccount$</zh>");

            StringBuilder BottomStrSign = new StringBuilder("");
            BottomStrSign.Append("<zbz>$ReceMemo$</zbz>");
            BottomStrSign.Append("<skr>$UserName$</skr>");
            BottomStrSign.Append("<sksj>收款时间:$BillsDate$</sksj>");

            // One page is built and inserted per pass, from page 0 to Multiples - 1.
            for (int Num = 0; Num < Multiples; Num++)
            {
                StringBuilder SignReport = new StringBuilder("");
                StringBuilder MainReport = new StringBuilder("");

                // These recomputations use values fixed before the loop, so all pages show
                // identical totals.
                PubThisSumPayAmount = PubAllSurplusAmount + PubWaivAmount + PubPerSurplus;
                PubDueAmount = PubSumDueAmount + PubWaivAmount;
                PubLastSumPrecAmount = PubPrecAmount - PubThisSumPrecAmount;
                PubThisPerSurplus = PubSurplusAmount - PubPerSurplus;

                GetPageRow(dtRe, Multiples, Num, LastCount, ref SignReport, ref MainReport, file, RepHead, PubCustName, PubRoomSign, PubBillsDate, PubBillsSign,
                    PubDueAmount, PubThisSumPayAmount, PubAllBankQuitAmount,
                    PubPrecAmount, PubThisSumPrecAmount, PubLastSumPrecAmount, PubThisPerSurplus, PubPerSurplus, PubSurplusAmount,
                    PubChargeMode, PubBillBankName, PubBankAccount, PubReceMemo, PubUserName, RenderCustName, PubReferReason, AuditUserName,
                    Temp, TimesPrint, IsDelete, CommID, MainStr.ToString(), BottomStr.ToString(), BottomStrSign.ToString(),
                    CellNameNew, FieldNameNew, true);

                // On a first print the height command steps by 20 per page, starting at 19.
                if (TimesPrint == 1)
                {
                    int JRowHeight = 19 + Num * 20;
                    MainReport.Append("<COMMAND> SetRowHeight " + JRowHeight + ",0</COMMAND>");
                }
                // The extra row-height command is added on all pages but the last.
                if (Multiples > 1)
                {
                    if ((Num + 1) < Multiples)
                    {
                        MainReport.Append("<COMMAND>SetRowHeight (15+(20* $RowNum$)),0</COMMAND>");
                    }
                }

                // Each page becomes one stored report row for the login user.
                InsertReportReceipt(CommID, PubBillsDate, PubCustID, PubRoomID, LoginUserCode,
                                    PubBillsSign, SignReport.ToString(), MainReport.ToString(), LoginSQLConnStr);
            }
        }
        #endregion

        #endregion

        #region 创建收据打印数据--1/4标准格式 CreReceiptPrintB1
        /// <summary>
        /// 创建收据打印数据--1/4标准格式
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb">是否合并</param>
        /// <param name="strReceiptType">单据类型</param>
        public void CreReceiptPrintB1(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode,
                                string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" id stops here, leaving existing report rows untouched.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string PubReceMemo = "";
            string PubBillsSign = "";
            string PubCustID = "";
            string PubRoomID = "";
            string PubChargeMode = "";
            string PubUserCode = "";
            string PubUserName = "";
            string PubBillsDate = "";
            string PubPrintTimes = "";
            string PubCustName = "";
            string PubRoomSign = ""; 
            string PubBillBankName = "";
            string PubBankAccount = "";
            string PubReferReason = "";
            string AuditUserName = "";      

            decimal PubLastSumPrecAmount = 0;
            decimal PubThisSumPrecAmount = 0;
            decimal PubAllBankQuitAmount = 0;

            decimal PubAllSurplusAmount = 0;
            decimal PubPerSurplus = 0;
            decimal PubThisPerSurplus = 0;
            decimal PubSurplusAmount = 0;
           
            decimal PubSumDueAmount = 0;            
            decimal PubPrecAmount = 0;            
            decimal PubWaivAmount = 0;
            decimal PubDueAmount = 0;
            decimal PubThisSumPayAmount = 0;

            string RepHead = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string RenderCustName = "", F_BillsDate = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            DataTable dsM = null;

            #region 设置V_MSasRoom
            // Type "1" reads ordinary receipts and "3" advance receipts; other values skip the
            // header entirely.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts model = new DBComTables.Charges.TbHSPRFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref model);

            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts model = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                model.ReceID = ReceID;
                dsM = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref model);
            }

            // Values come from the first header row only.
            if (dsM != null && dsM.Rows.Count > 0)
            {
                DataRow dr = dsM.Rows[0];
                PubReceMemo = dr["ReceMemo"].ToString();
                PubBillsSign = dr["BillsSign"].ToString();
                PubCustID = dr["CustID"].ToString();
                PubRoomID = dr["RoomID"].ToString();
                PubChargeMode = dr["ChargeMode"].ToString();
                PubUserCode = dr["UserCode"].ToString();
                PubUserName = dr["UserName"].ToString();
                PubBillsDate = dr["BillsDate"].ToString();
                PubPrintTimes = dr["PrintTimes"].ToString();
                PubCustName = dr["CustName"].ToString();
                PubRoomSign = dr["RoomSign"].ToString();
                AuditUserName = dr["AuditUserName"].ToString();

                PubPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());

                RenderCustName = dr["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = PubCustName;
                }

                PubSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
               
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
              
                PubPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
               
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());

                PubBillBankName = dr["BillBankName"].ToString();
                PubBankAccount = dr["BankAccount"].ToString();
                PubReferReason = dr["ReferReason"].ToString();
                // Unlike the two A3 layouts, this one keeps the raw date text in F_BillsDate
                // without reformatting.
                F_BillsDate = dr["BillsDate"].ToString();
            }
          
            if (PubUserCode == "") { PubUserCode = LoginUserCode; }
            if (dsM != null) { dsM.Dispose(); }
            #endregion
         
            //设置临时表
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            // The column layout comes from CreDataTableTemp; rows are added by CombRows.
            DataTable dtRe = CreDataTableTemp();

            #region 在报表中显示的行
            //缴费情况

            DataTable dtCC = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            // Empty extra templates are passed to CombRows, as in the first layout.
            StringBuilder Temp_1 = new StringBuilder("");
            StringBuilder Temp_2 = new StringBuilder("");

            //设置报表行
            CombRows(dtCC, strIsComb, LoginCommID, Temp_1.ToString(), Temp_2.ToString(), ref dtRe, ref PubSumDueAmount,
                                 ref PubAllSurplusAmount, ref PubWaivAmount, ref PubAllBankQuitAmount, LoginSQLConnStr);

            string file = "";

            // Both known receipt types use the region name alone as the title; other types leave
            // it empty.
            if (strReceiptType == "1")
            {
                file = CorpRegionName;
            }
            else if (strReceiptType == "3")
            {
                file = CorpRegionName;
            }
          
            // The prepaid balance for this receipt is later subtracted from PrecAmount for the
            // earlier-balance field.
            PubThisSumPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            string newChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (newChargeMode != "")
            { PubChargeMode = newChargeMode; }

            // The print count from the header decides whether history is loaded and whether the
            // first-print height command is added.
            int TimesPrint = AppGlobal.StrToInt(PubPrintTimes);
            string Temp = "";
            int BillType = 1;
            if (TimesPrint > 1)
            { Temp = GetPrintHis(ReceID, CommID, PubBillsSign, TimesPrint, BillType, LoginSQLConnStr); }

            #endregion

            //首先确定有几页数据，每页数据显示10行
            int Num1 = 0;
            // Num1 is the page count and Num2 the page size: 25 rows give 25 / 10 + 1 = 3 pages.
            int Num2 = 10;
            if (dtRe.Rows.Count % Num2 == 0)//除的尽
            {
                Num1 = dtRe.Rows.Count / Num2;
            }
            else
            {
                Num1 = dtRe.Rows.Count / Num2 + 1;
            }

            #region  自变量
            // The top template adds community name and split year, month and day placeholders for
            // GetPageRow to fill.
            StringBuilder topStr = new StringBuilder("");
            topStr.Append("<head>$RepHead$</head>");
            topStr.Append("<xqmc>$CommName$</xqmc>");
            topStr.Append("<khmc>$CustName$</khmc>");
            topStr.Append("<nyr> $Year$  $Month$　$Day$　　　　　　</nyr>");
            // The page counter appears only when there is more than one page.
            if (Num1 == 1)
            {
                topStr.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                topStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // Nine paired entries; "qd" and "zd" show BeginNum and EndNum, so these arrays must
            // stay aligned by index.
            string[] cellName1 = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je" };
            string[] fieldName1 = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount" };

            // This footer has no bank or account tags, unlike the A3 layouts.
            StringBuilder BottomStr = new StringBuilder("");
            BottomStr.Append("<dxys>$SumDueAmount$</dxys>");
            BottomStr.Append("<xxys>$SumDueAmount$</xxys>");
            BottomStr.Append("<dxss>$PaidAmount$</dxss>");
            BottomStr.Append("<xxss>$PaidAmount$</xxss>");
            BottomStr.Append("<dxcx>$SumWaivAmount$</dxcx>");
            BottomStr.Append("<xxcx>$SumWaivAmount$</xxcx>");
            BottomStr.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            BottomStr.Append("<bccd>$OffsetPrecAmount$</bccd>");
            BottomStr.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            BottomStr.Append("<scjzye>$LastPerSurplus$</scjzye>");
            BottomStr.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            BottomStr.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            BottomStr.Append("<skfs>$ChargeMode$</skfs>");

            // The signature block shows the payer name via RenderCustName instead of the bills
            // date.
            StringBuilder bottomStr2 = new StringBuilder("");
            bottomStr2.Append("<zbz>$ReceMemo$</zbz>");
            bottomStr2.Append("<skr>$UserName$</skr>");
            bottomStr2.Append("<jkr2>$RenderCustName$</jkr2>");
            #endregion

            // Pages run from 0 to Num1 - 1, each built and inserted on its own.
            for (int Num = 0; Num < Num1; Num++)
            {
                StringBuilder SignReport = new StringBuilder("");
                StringBuilder MainReport = new StringBuilder("");

                // Same derived figures as the other layouts, and identical on every page since
                // their inputs are fixed.
                PubThisSumPayAmount = PubAllSurplusAmount + PubWaivAmount + PubPerSurplus;
                PubDueAmount = PubSumDueAmount + PubWaivAmount;
                PubLastSumPrecAmount = PubPrecAmount - PubThisSumPrecAmount;
                PubThisPerSurplus = PubSurplusAmount - PubPerSurplus;

                // GetPageRow fills SignReport and MainReport for page Num using page size Num2.
                GetPageRow(dtRe, Num1, Num, Num2, ref SignReport, ref MainReport, file, RepHead, PubCustName, PubRoomSign, PubBillsDate, PubBillsSign,
                    PubDueAmount, PubThisSumPayAmount, PubAllBankQuitAmount,
                    PubPrecAmount, PubThisSumPrecAmount, PubLastSumPrecAmount, PubThisPerSurplus, PubPerSurplus, PubSurplusAmount,
                    PubChargeMode, PubBillBankName, PubBankAccount, PubReceMemo, PubUserName, RenderCustName, PubReferReason, AuditUserName, Temp,
                    TimesPrint, IsDelete, CommID, topStr.ToString(), BottomStr.ToString(), bottomStr2.ToString(),
                    cellName1, fieldName1, true);

                //为改善打印输出格式添加，一处f
                MainReport.Append("<COMMAND>AddNotPrintCell ( 2+(18* $RowNum$)),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 3+(18* $RowNum$)),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),15</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),3</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),4</COMMAND>");

                // The row-5 entries cover columns 2 through 16 in a row; each command takes a row
                // expression and a column number, and the row part repeats with a stride of 18 ×
                // $RowNum$.
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),5</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),6</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),7</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),8</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),9</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),10</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),11</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),12</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),13</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),14</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),15</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),16</COMMAND>");
                // The rows from 12 to 18 list only selected columns; all these offsets use the
                // same stride of 18 as the first-print height below.
                MainReport.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),4</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),11</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),7</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),11</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),7</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),11</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),4</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),11</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),2</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),8</COMMAND>");
                MainReport.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),14</COMMAND>");

                // The first-print height steps by 18 per page: page 0 uses 17, page 1 uses 35.
                if (TimesPrint == 1)
                {
                    int JRowHeight = 17 + Num * 18;
                    MainReport.Append("<COMMAND> SetRowHeight " + JRowHeight + ",0</COMMAND>");
                }
                // Pages before the last get two extra height commands, at row offsets 12 and 16 of
                // the 18-row stride.
                if (Num1 > 1)
                {
                    if ((Num + 1) < Num1)
                    {
                        MainReport.Append("<COMMAND>SetRowHeight ( 12+(18* $RowNum$)),0</COMMAND>");
                        MainReport.Append("<COMMAND>SetRowHeight ( 16+(18* $RowNum$ )),0</COMMAND>");
                    }
                }

                // Each page is inserted with the receipt's date, customer, room and sign, and with
                // the login user whose rows were cleared earlier.
                InsertReportReceipt(CommID, PubBillsDate, PubCustID, PubRoomID, LoginUserCode,
                                    PubBillsSign, SignReport.ToString(), MainReport.ToString(), LoginSQLConnStr);
            }
        }
        #endregion
    }
}
