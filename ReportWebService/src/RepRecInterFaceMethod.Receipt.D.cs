/*
 * Builds the print content for one inpatient receipt, either an ordinary receipt or an advance
 * receipt, and saves it page by page for the report service. CreReceiptPrintD reads the receipt
 * header row, calls Report_Receipt_Base_DeleteMain for the login community and user, then loads
 * the fee detail lines and passes them to CombRows. CombRows fills a temporary table and returns
 * the paid, offset, carry-over and discount totals by reference. Those totals, the header fields
 * and the latest charge mode go to GetPageRow once per page, and InsertReportReceipt stores each
 * page's text and cell commands.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using DBComTables;
using DBComTables.Charges;
using BusinessRule;


namespace ReportWebService
{
    /// <summary>
    /// 生成打印内容.
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成收费收据或预收收据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID">收费收据或预收收据ID。</param>
        /// <param name="strRepType">报表类型（住院收据，住院收费明细：1）。</param>
        /// <param name="strIsComb">是否对账单合并打印。</param>
        /// <param name="strReceiptType">1-住院普通收据，3-住院预收收据。</param>
        public void CreReceiptPrintD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty id or "0" produces no output: nothing is queried, nothing is deleted and no
            // report rows are written.
            if ((strReceID == "") || (strReceID == "0"))
            {
                return;
            }

            // Every header field starts empty or zero, so a receipt with no header row is still
            // built from these defaults and the fallbacks below.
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
            decimal ThisPerSurplus = 0;
            string strRenderCustName = "";
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            decimal OffsetPrecAmount=0;
            decimal PreAmountTotal=0;
            decimal PaidAmountTotal=0;
            decimal PerSurplus=0;
            decimal DiscountAmountTotal = 0;

            // Both names are looked up once from the login values. Only the region name reaches
            // the printed title, through strPrintHospitalName, while strHospName is passed to
            // GetPageRow unchanged.
            string strHospName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            // The parsed receipt id keys the header query, the detail query, the prepaid lookup,
            // the charge mode lookup and the print history.
            long ReceID = AppGlobal.StrToLong(strReceID);
            int COMM_ID = AppGlobal.StrToInt(LoginCommID);
            int intIsDelete = 0;

            DataTable dt = null;

            //1-住院普通收据，3-住院预收收据。
            if (strReceiptType == "1")
            {
                // The receipt type decides which receipt table supplies the header: "1" reads the
                // ordinary fees receipt and "3" the advance fees receipt, each filtered by ReceID.
                TbHSPRFeesReceipts tbHFR = new TbHSPRFeesReceipts();
                tbHFR.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbHFR);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts tbHFR = new TbHSPRAdvanceFeesReceipts();
                tbHFR.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbHFR);
            }
                

            // dt stays null when strReceiptType is neither "1" nor "3", and no header fields
            // are read for any other value.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is read, and any further rows returned by the filter are
                // ignored.
                DataRow dr = dt.Rows[0];
                strReceMemo = dr["ReceMemo"].ToString();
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
                // Numeric columns go through the AppGlobal conversion helpers, so those helpers
                // decide the value used for empty or non-numeric text.
                PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                // When no payer name is stored, the customer name is printed in its place.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillBankName = dr["BillBankName"].ToString();
                BankAccount = dr["BankAccount"].ToString();
                ReferReason = dr["ReferReason"].ToString();
                // intIsDelete keeps the flag that later adds the void marker to the totals note.
                intIsDelete = IsDelete;
            }
            // A receipt with no recorded operator code falls back to the code of the logged-in
            // user.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is not needed once its values have been copied into locals.
            if (dt != null) { dt.Dispose(); }
            // This call runs before any page is inserted and uses the same community id and login
            // user code that InsertReportReceipt later receives.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(COMM_ID, LoginUserCode);

            // DT is the working table that CombRows fills, and its row count sets the page count.
            DataTable DT = CreDataTableTemp();

                DataTable dtb = null;

            // The receipt type is passed as an integer, so the same detail call serves both
            // receipt kinds.
            dtb = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(COMM_ID, ReceID, AppGlobal.StrToInt(strReceiptType));

           
            
                StringBuilder strSSLB = new StringBuilder("");
                StringBuilder sbOtherSummary = new StringBuilder("");
                // The period text goes to CombRows as a template with start and end date
                // placeholders, together with an empty other-summary string. CombRows also writes
                // ThisPerSurplus, PaidAmountTotal, OffsetPrecAmount and DiscountAmountTotal by
                // reference.
                strSSLB.Append("$FeesStateDate$-$FeesEndDate$");
            
           
            //对账单合并
            CombRows(dtb, strIsComb, LoginCommID, strSSLB.ToString(), sbOtherSummary.ToString(), ref DT, ref ThisPerSurplus, ref PaidAmountTotal, ref OffsetPrecAmount, ref DiscountAmountTotal, LoginSQLConnStr);
            // Both known receipt types print the corporate region name, and any other type leaves
            // the title empty.
            string strPrintHospitalName = "";
            //1-住院普通收据，3-住院预收收据。
            if (strReceiptType == "1")
            {
                strPrintHospitalName = strCorpRegionName;
            }
            else if (strReceiptType == "3")
            {
                strPrintHospitalName =  strCorpRegionName;
            }
          

       

            // PreAmountTotal is later subtracted from PrecAmount to give the remaining prepaid
            // amount.
            PreAmountTotal = LoadPreAmount(COMM_ID, ReceID,LoginSQLConnStr);
            //取最新收费方式
            string strChargeModeReportLoad = LoadChargeMode(ReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the one on the header row. An
            // empty result keeps the header value.
            if (strChargeModeReportLoad != "")
            {
                strChargeMode = strChargeModeReportLoad;
            }
            // Print history is fetched only when the stored print count is above 1, so a first
            // print passes an empty history string.
            int CardPrintNum = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";

            int BillType = 1;

            if (CardPrintNum > 1)
            {
                //打印历史
                strPrintHis = GetPrintHis(ReceID, COMM_ID, strBillsSign, CardPrintNum, BillType, LoginSQLConnStr);
            }
            int iCount = 0;
            int iRow = AppGlobal.LimitCount;
            // The page count is the ceiling of the row count over AppGlobal.LimitCount. With a
            // page size of 10, 20 rows give 2 pages and 25 rows give 3. With no rows the count is
            // 0, the page loop never runs and nothing is inserted.
            if ((DT.Rows.Count % iRow) == 0)
            {
                iCount = DT.Rows.Count / iRow;
            }
            else
            {
                
                iCount = DT.Rows.Count / iRow + 1;
            }


            // The header tags carry $...$ placeholders for GetPageRow and later stages to fill,
            // and the date is split into year, month and day.
            StringBuilder headerFields = new StringBuilder("");
            headerFields.Append("<nyr>$Year$　     $Month$　     $Day$</nyr>");
            headerFields.Append("<yqr>$CustName$</yqr>");
            headerFields.Append("<dybh>$RoomSign$</dybh>");
            // A single page shows the bare bill number. With several pages a $Page$/$Multiples$
            // suffix is added, so page 2 of 3 can read as (2/3).
            if (iCount == 1)
            {
                headerFields.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                headerFields.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }


            // Both arrays hold eight entries in matching order and are passed together to
            // GetPageRow, for example "je" beside "TotalAmount". Keep the two aligned when adding
            // or removing an entry.
            string[] strSplit = new String[] { "fy", "rate", "sy", "by", "sl", "je", "qzsj","bz" }; ;
            string[] strSplitColumn = new String[] { "CostName", "Stand", "BeginNum", "EndNum", "Amount", "TotalAmount", "Summary","Memo" };
            
            // Both total tags take the same $PaidAmount$ placeholder.
            StringBuilder strTotalFlag = new StringBuilder("");
            strTotalFlag.Append("<dxss>$PaidAmount$</dxss>");
            strTotalFlag.Append("<xxss>$PaidAmount$</xxss>");
            String TotalMemo = "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";

            // A receipt whose IsDelete flag is 1 gets the void marker added to the note on every
            // page.
            if (intIsDelete == 1)
            {
                TotalMemo += "(作废)";
            }
            strTotalFlag.Append("<sm>" + TotalMemo + "</sm>");

            StringBuilder BalanceUserName = new StringBuilder("");
            BalanceUserName.Append("<skr>$UserName$</skr>");
            // Each pass builds one page in new builders and stores it with InsertReportReceipt
            // under LoginUserCode, so a 3-page receipt makes 3 insert calls.
            for (int j = 0; j < iCount; j++)
            {
                
                StringBuilder SRString = new StringBuilder("");
                StringBuilder CString = new StringBuilder("");
               
                   
                       // These figures do not depend on the page, so every page shows the same
                       // totals. For example, paid 100 plus offset 20 plus prior carry-over 5
                       // gives a balance of 125.
                       decimal BalanceAmount = PaidAmountTotal + OffsetPrecAmount + PerSurplus;
                       // This receipt's carry-over plus the offset. For example, 30 and 20 give
                       // 50.
                       decimal RealPaidAmount = ThisPerSurplus + OffsetPrecAmount;
                       // The prepaid amount left after the total from LoadPreAmount. For example,
                       // 500 minus 300 leaves 200.
                       decimal RestPreAmount = PrecAmount - PreAmountTotal;
                       // SurplusAmount less PerSurplus. For example, 80 minus 5 gives 75.
                       decimal SurplusAmount2 = SurplusAmount - PerSurplus;
                       // GetPageRow receives the page index j, the page count and the page size,
                       // and fills SRString and CString by reference.
                       GetPageRow(DT, iCount, j, iRow, ref SRString, ref CString, strPrintHospitalName, strHospName, strCustName, strRoomSign, strBillsDate, strBillsSign, RealPaidAmount, BalanceAmount, DiscountAmountTotal, PrecAmount, PreAmountTotal, RestPreAmount, SurplusAmount2, PerSurplus, SurplusAmount, strChargeMode, BillBankName, BankAccount, strReceMemo, strUserName, strRenderCustName, ReferReason, strAuditUserName, strPrintHis, CardPrintNum, intIsDelete, COMM_ID, headerFields.ToString(), strTotalFlag.ToString(), BalanceUserName.ToString(), strSplit, strSplitColumn, true);
                       // These commands are appended after GetPageRow has filled CString. Each row
                       // expression adds 21 times the $RowNum$ placeholder to a fixed offset, so
                       // the same cells repeat in every 21-row block, and the second number is
                       // fixed for each command.
                       CString.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>");
                       CString.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>");
                       //报表服务显示收费收据
                       InsertReportReceipt(COMM_ID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, SRString.ToString(), CString.ToString(), LoginSQLConnStr);               
            }


        }

    }
}
