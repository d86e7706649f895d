/*
 * Builds paged print data for one receipt in three layouts that share the same flow. Each method
 * reads a receipt header row from the fee or advance-fee receipt table chosen by strReceiptType.
 * It then calls Report_Receipt_Base_DeleteMain for the community and login user, lets CombRows
 * fill a temp table and four totals from the receipt details, and derives the payment figures. The
 * temp table is cut into pages of a fixed row count: 10 for CDWX10h and 6 for the other two. For
 * each page, GetPageRow builds two strings from the header values and tag templates, and
 * InsertReportReceipt stores them. The layouts differ in detail templates, element names, memo
 * handling and rows per page.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using DBComTables;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Writes one report row per printed page of up to 10 detail rows for receipt strReceID.
        /// The header, totals and templates built below are all handed to GetPageRow once per page.
        /// </summary>
        public void CreReceiptPrint_CDWX10h(string LoginSQLConnStr
            , string LoginCorpRegionCode
            , string LoginCommID
            , string LoginUserCode
            , string strReceID
            , string strRepType
            , string strIsComb
            , string strReceiptType)
        {
            // An empty id or "0" returns before any database call, so no earlier report rows are
            // touched and nothing is inserted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strOnPayCustName = "";
            // All amounts start at zero, so when no header row is found every derived figure in
            // the page loop is built from zeros and CombRows totals only.
            decimal decPerSurplus = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decTotalFee = 0;
            decimal decTotalPreFee = 0;
            decimal decOffsetPrec = 0;
            decimal decThisBalance = 0;
            decimal decThisBalanceAmount = 0;
            decimal decThisPerSurplus = 0;
            decimal decPreSurplusAmount = 0;
            decimal decPaidAmount = 0;
            decimal decPrecBalance = 0;
            // The community name is looked up once from the numeric community id and passed
            // unchanged to every page.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strPrintDate = "";
            // The id is converted once, and the same value keys the header query, detail query,
            // amount lookups and print history.
            Int64 i64ReceiptID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);

            Int64 i64UseRepID = 0;
            int iIsDelete = 0;
            //创建打印表
            DataTable tb = null;
            // Only "1" (fee receipt) and "3" (advance-fee receipt) load a header. Any other type
            // leaves tb null, so header strings stay empty and amounts stay zero, but the detail
            // query below still runs with the numeric type.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pls_query = new DBComTables.Charges.TbHSPRFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
                tb = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pls_query);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pls_query = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
               tb = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pls_query);
            }
            // Only the first returned row is read, even if the filter yields more than one.
            if (tb != null && tb.Rows.Count > 0)
            {
                DataRow dr = tb.Rows[0];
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
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转
                strOnPayCustName = dr["RenderCustName"].ToString();//缴款人
                // An empty RenderCustName falls back to the customer name, so the payer field
                // passed to GetPageRow is never blank when a customer name exists.
                if (strOnPayCustName == "")
                {
                    strOnPayCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                i64UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                // Only a non-zero result from LoadOldSumPrecAmount replaces the advance amount read
                // from the receipt row.
                if (LoadOldSumPrecAmount(iCommID, i64ReceiptID, LoginSQLConnStr) != 0)
                {
                    // Example: a row PrecAmount of 200 with a lookup result of 350 gives 350,
                    // while a lookup result of 0 keeps 200.
                    decPrecAmount = LoadOldSumPrecAmount(iCommID, i64ReceiptID, LoginSQLConnStr); 
                }

                // IsDelete equal to 1 appends the marker text to the memo built below. Any other
                // value, including a missing row, prints without it.
                iIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                strPrintDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // Every needed column has already been copied into locals, so the header table is
            // disposed before the detail work.
            if (tb != null) { tb.Dispose(); }

            // Runs once, before any page is inserted, keyed by community and login user rather
            // than by receipt. It also runs when no header row was found.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            //创建打印临时表
            DataTable Temptb = CreDataTableTemp();

            //获取收款单详细

            DataTable dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, i64ReceiptID,AppGlobal.StrToInt(strReceiptType));
            StringBuilder formatStr = new StringBuilder("");
            StringBuilder formatStr2 = new StringBuilder("");
            // Detail summary template made of label:$Token$ pairs joined by semicolons, covering
            // start reading, end reading, usage, price and late fee.
            formatStr.Append("起数:$StartDegree$");
            formatStr.Append(";止数:$EndDegree$");
            formatStr.Append(";用量:$Dosage$");
            formatStr.Append(";单价:$Price$");
            formatStr.Append(";合同违约金:$LateFeeAmount$");

            // Second template carrying the period from $FeesStateDate$ to $FeesEndDate$ plus the
            // late fee. Both templates are passed to CombRows as plain strings.
            formatStr2.Append("$FeesStateDate$至$FeesEndDate$");
            formatStr2.Append(";合同违约金:$LateFeeAmount$");

            // CombRows fills Temptb with the printable detail rows and returns four totals by ref:
            // decThisBalanceAmount, decOffsetPrec, decTotalFee and decThisBalance. The page loop
            // uses all four.
            CombRows(dtDetail, strIsComb, LoginCommID, formatStr.ToString()
                , formatStr2.ToString(), ref Temptb, ref decThisBalanceAmount, ref decOffsetPrec, ref decTotalFee, ref decThisBalance, LoginSQLConnStr);


            string strRepHead = "";
            // decTotalPreFee is later subtracted from decPrecAmount to give decPrecBalance.
            decTotalPreFee = LoadPreAmount(iCommID, i64ReceiptID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(i64ReceiptID, LoginSQLConnStr);
            // A non-empty payment mode from LoadChargeMode overrides the ChargeMode column of the
            // header row. An empty result keeps the row's value.
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }

            int iPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int iBillType = 1;
            // Print history is fetched only when the receipt has been printed more than once. With
            // PrintTimes 0 or 1, or no header row, strPrintHis stays empty.
            if (iPrintTimes > 1)
            {
                strPrintHis = GetPrintHis(i64ReceiptID, iCommID, strBillsSign, iPrintTimes, iBillType, LoginSQLConnStr);
            }

            int iPageList = 0;
            int iPageRow = 10;//每页10行
            // Ceiling division: 23 rows gives 23 % 10 = 3, so 23 / 10 + 1 = 3 pages. 20 rows gives
            // exactly 2 pages. 0 rows gives 0 pages, so the loop never runs and nothing is
            // inserted.
            if (Temptb.Rows.Count % iPageRow == 0)
            {
                iPageList = Temptb.Rows.Count / iPageRow;
            }
            else
            {
                iPageList = Temptb.Rows.Count / iPageRow + 1;
            }
            //单张格式增加
            StringBuilder DZFormatStr = new StringBuilder("");
            // Header template wrapping the bill date, customer, room and bill number tokens in
            // element tags, passed to GetPageRow as text.
            DZFormatStr.Append("<skrq>$F_BillsDate$</skrq>");
            DZFormatStr.Append("<yqr>$CustName$</yqr>");
            DZFormatStr.Append("<dybh>$RoomSign$</dybh>");
            DZFormatStr.Append("<pjh>No.$BillsSign$</pjh>");
            // columnName and tableColumnName are paired by index: fy goes with CostName, zy with
            // Summary and je with TotalAmount. Both arrays must keep the same length and order.
            string[] columnName = new string[] { "fy", "zy", "je" };
            string[] tableColumnName = new string[] { "CostName", "Summary", "TotalAmount" };

            StringBuilder DZFormatStr2 = new StringBuilder("");
            // The same $PaidAmount$ token is used for both amount elements.
            DZFormatStr2.Append("<dxss>$PaidAmount$</dxss>");
            DZFormatStr2.Append("<xxss>$PaidAmount$</xxss>");

            // SecurityElement.Escape replaces &, <, >, quotes and apostrophes in the user's memo
            // so it cannot break the <bz> element. The fixed text and $...$ tokens are appended
            // after escaping.
            string memoString = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (iIsDelete == 1)
            {
                memoString += "(作废)";
            }

            DZFormatStr2.Append("<bz>" + memoString + "</bz>");

            StringBuilder DZFormatStr3 = new StringBuilder("");
            DZFormatStr3.Append("<skr>$UserName$</skr>");



            //按页生成打印数据
            for (int i = 0; i < iPageList; i++)
            {
                StringBuilder rowNOStr1 = new StringBuilder("");
                StringBuilder rowNOStr2 = new StringBuilder("");

                // None of these inputs change inside the loop, so every page gets the same four
                // figures. Example: offset 50, fees 300 and carry-over 20 give a paid amount of
                // 370. An advance of 500 minus a pre-fee of 120 gives a balance of 380. A surplus
                // of 80 minus a carry-over of 20 gives 60.
                decPaidAmount = decOffsetPrec + decTotalFee + decPerSurplus;
                decThisPerSurplus = decThisBalanceAmount + decTotalFee;
                decPrecBalance = decPrecAmount - decTotalPreFee;
                decPreSurplusAmount = decSurplusAmount - decPerSurplus;

                // GetPageRow receives Temptb, the page count, page index i and iPageRow along with
                // the header values and templates. It returns the page text through rowNOStr1 and
                // rowNOStr2, which are fresh for each page.
                GetPageRow(Temptb, iPageList, i, iPageRow, ref rowNOStr1, ref rowNOStr2, strRepHead, strCommName
                    , strCustName, strRoomSign, strBillsDate, strBillsSign, decThisPerSurplus, decPaidAmount, decThisBalance,decPrecAmount,decTotalPreFee, decPrecBalance,
                    decPreSurplusAmount,decPerSurplus,decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strOnPayCustName, strReferReason, strAuditUserName, strPrintHis, iPrintTimes, iIsDelete, iCommID, DZFormatStr.ToString(), DZFormatStr2.ToString(), DZFormatStr3.ToString(), columnName, tableColumnName, true);
                // One InsertReportReceipt call per page stores both page strings with the
                // receipt's date, customer, room, bill number and the login user.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, rowNOStr1.ToString(), rowNOStr2.ToString(), LoginSQLConnStr);
            }
        }
        /// <summary>
        /// Same flow as CreReceiptPrint_CDWX10h, but each page holds 6 detail rows, the detail
        /// templates use shorter labels without the late fee token, and the memo label text is
        /// slightly different.
        /// </summary>
        public void CreReceiptPrint_CDWX6h(string LoginSQLConnStr
            , string LoginCorpRegionCode
            , string LoginCommID
            , string LoginUserCode
            , string strReceID
            , string strRepType
            , string strIsComb
            , string strReceiptType)
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strOnPayCustName = "";
            decimal decPerSurplus = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decTotalFee = 0;
            decimal decTotalPreFee = 0;
            decimal decOffsetPrec = 0;
            decimal decThisBalance = 0;
            decimal decThisBalanceAmount = 0;
            decimal decThisPerSurplus = 0;
            decimal decPreSurplusAmount = 0;
            decimal decPaidAmount = 0;
            decimal decPrecBalance = 0;
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strPrintDate = "";
            Int64 i64ReceiptID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);

            Int64 i64UseRepID = 0;
            int iIsDelete = 0;
            //创建打印表
            DataTable tb = null;
            // As in the 10-row layout, only types "1" and "3" load a header row. Other values
            // leave every header field empty.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pls_query = new DBComTables.Charges.TbHSPRFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
                tb = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pls_query);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pls_query = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
                tb = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pls_query);
            }
            if (tb != null && tb.Rows.Count > 0)
            {
                DataRow dr = tb.Rows[0];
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
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转
                strOnPayCustName = dr["RenderCustName"].ToString();//缴款人
                if (strOnPayCustName == "")
                {
                    strOnPayCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                i64UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                // The row's PrecAmount is kept unless LoadOldSumPrecAmount returns a non-zero
                // value.
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                // Only a non-zero result from LoadOldSumPrecAmount replaces the advance amount read
                // from the receipt row.
                if (LoadOldSumPrecAmount(iCommID, i64ReceiptID, LoginSQLConnStr) != 0)
                {
                    decPrecAmount = LoadOldSumPrecAmount(iCommID, i64ReceiptID, LoginSQLConnStr);
                }

                iIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                strPrintDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (tb != null) { tb.Dispose(); }

            // Called before the page loop for the community and login user, whether or not a
            // header row was found.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            //创建打印临时表
            DataTable Temptb = CreDataTableTemp();

            //获取收款单详细

            DataTable dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, i64ReceiptID,AppGlobal.StrToInt(strReceiptType));
            StringBuilder formatStr = new StringBuilder("");
            StringBuilder formatStr2 = new StringBuilder("");
            // Detail template with start, end, usage and price tokens only. There is no late fee
            // segment in this layout.
            formatStr.Append("起:$StartDegree$");
            formatStr.Append(";止:$EndDegree$");
            formatStr.Append(";用量:$Dosage$");
            formatStr.Append(";单价:$Price$");

            // The period template holds just the date range tokens.
            formatStr2.Append("$FeesStateDate$至$FeesEndDate$");

            CombRows(dtDetail, strIsComb, LoginCommID, formatStr.ToString()
                , formatStr2.ToString(), ref Temptb, ref decThisBalanceAmount, ref decOffsetPrec, ref decTotalFee, ref decThisBalance, LoginSQLConnStr);


            string strRepHead = "";
            decTotalPreFee = LoadPreAmount(iCommID, i64ReceiptID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(i64ReceiptID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }

            int iPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int iBillType = 1;
            if (iPrintTimes > 1)
            {
                strPrintHis = GetPrintHis(i64ReceiptID, iCommID, strBillsSign, iPrintTimes, iBillType, LoginSQLConnStr);
            }

            int iPageList = 0;
            int iPageRow = 6;//每页6行
            // With 6 rows per page, 13 rows gives 13 % 6 = 1, so 13 / 6 + 1 = 3 pages. 12 rows
            // gives 2 pages, and 0 rows gives none.
            if (Temptb.Rows.Count % iPageRow == 0)
            {
                iPageList = Temptb.Rows.Count / iPageRow;
            }
            else
            {
                iPageList = Temptb.Rows.Count / iPageRow + 1;
            }
            //单张格式增加
            StringBuilder DZFormatStr = new StringBuilder("");
            DZFormatStr.Append("<skrq>$F_BillsDate$</skrq>");
            DZFormatStr.Append("<yqr>$CustName$</yqr>");
            DZFormatStr.Append("<dybh>$RoomSign$</dybh>");
            DZFormatStr.Append("<pjh>No.$BillsSign$</pjh>");
            string[] columnName = new string[] { "fy", "zy", "je" };
            string[] tableColumnName = new string[] { "CostName", "Summary", "TotalAmount" };

            StringBuilder DZFormatStr2 = new StringBuilder("");
            DZFormatStr2.Append("<dxss>$PaidAmount$</dxss>");
            DZFormatStr2.Append("<xxss>$PaidAmount$</xxss>");
            // The memo is escaped before the fixed text is appended, and the marker is added for
            // IsDelete equal to 1, matching the 10-row layout.
            string memoString = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (iIsDelete == 1)
            {
                memoString += "(作废)";
            }

            DZFormatStr2.Append("<bz>" + memoString + "</bz>");

            StringBuilder DZFormatStr3 = new StringBuilder("");
            DZFormatStr3.Append("<skr>$UserName$</skr>");



            //按页生成打印数据
            for (int i = 0; i < iPageList; i++)
            {
                StringBuilder rowNOStr1 = new StringBuilder("");
                StringBuilder rowNOStr2 = new StringBuilder("");

                // The same per-page figures as in the 10-row layout, recomputed from unchanged
                // inputs on each iteration.
                decPaidAmount = decOffsetPrec + decTotalFee + decPerSurplus;
                decThisPerSurplus = decThisBalanceAmount + decTotalFee;
                decPrecBalance = decPrecAmount - decTotalPreFee;
                decPreSurplusAmount = decSurplusAmount - decPerSurplus;

                GetPageRow(Temptb, iPageList, i, iPageRow, ref rowNOStr1, ref rowNOStr2, strRepHead, strCommName
                    , strCustName, strRoomSign, strBillsDate, strBillsSign, decThisPerSurplus, decPaidAmount, decThisBalance, decPrecAmount, decTotalPreFee, decPrecBalance,
                    decPreSurplusAmount, decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strOnPayCustName, strReferReason, strAuditUserName, strPrintHis, iPrintTimes, iIsDelete, iCommID, DZFormatStr.ToString(), DZFormatStr2.ToString(), DZFormatStr3.ToString(), columnName, tableColumnName, true);
                // Each page becomes one inserted report row.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, rowNOStr1.ToString(), rowNOStr2.ToString(), LoginSQLConnStr);
            }
        }
        /// <summary>
        /// Shares the header, totals and paging flow of the other two layouts, using 6 rows per
        /// page. CombRows gets empty templates, only cost name and amount columns are printed, the
        /// payment mode has its own element, and the memo is placed in the footer as a token.
        /// </summary>
        public void CreReceiptPrint_SHJY(string LoginSQLConnStr
            , string LoginCorpRegionCode
            , string LoginCommID
            , string LoginUserCode
            , string strReceID
            , string strRepType
            , string strIsComb
            , string strReceiptType)
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strOnPayCustName = "";
            decimal decPerSurplus = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decTotalFee = 0;
            decimal decTotalPreFee = 0;
            decimal decOffsetPrec = 0;
            decimal decThisBalance = 0;
            decimal decThisBalanceAmount = 0;
            decimal decThisPerSurplus = 0;
            decimal decPreSurplusAmount = 0;
            decimal decPaidAmount = 0;
            decimal decPrecBalance = 0;
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strPrintDate = "";
            Int64 i64ReceiptID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);

            Int64 i64UseRepID = 0;
            int iIsDelete = 0;
            //创建打印表
            DataTable tb = null;
            // Header selection by receipt type works the same as in the other layouts. Any type
            // other than "1" or "3" finds no header.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pls_query = new DBComTables.Charges.TbHSPRFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
                tb = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pls_query);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts pls_query = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                pls_query.ReceID = i64ReceiptID;
              tb = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pls_query);
            }
            if (tb != null && tb.Rows.Count > 0)
            {
                DataRow dr = tb.Rows[0];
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
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转
                strOnPayCustName = dr["RenderCustName"].ToString();//缴款人
                if (strOnPayCustName == "")
                {
                    strOnPayCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                i64UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                if (LoadOldSumPrecAmount(iCommID, i64ReceiptID, LoginSQLConnStr) == 0)
                {
                }

                iIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                strPrintDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (tb != null) { tb.Dispose(); }

            // Runs before the page loop for the community and login user, as in the other layouts.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            //创建打印临时表
            DataTable Temptb = CreDataTableTemp();

            //获取收款单详细

            DataTable dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, i64ReceiptID,AppGlobal.StrToInt(strReceiptType));
            // Both templates stay empty, so CombRows receives no summary format in this layout.
            StringBuilder formatStr = new StringBuilder("");
            StringBuilder formatStr2 = new StringBuilder("");

            CombRows(dtDetail, strIsComb, LoginCommID, formatStr.ToString()
                , formatStr2.ToString(), ref Temptb, ref decThisBalanceAmount, ref decOffsetPrec, ref decTotalFee, ref decThisBalance, LoginSQLConnStr);
            // dtDetail is not read after CombRows, so it is disposed here.
            dtDetail.Dispose();

            string strRepHead = "";
            decTotalPreFee = LoadPreAmount(iCommID, i64ReceiptID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(i64ReceiptID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }

            int iPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int iBillType = 1;
            if (iPrintTimes > 1)
            {
                strPrintHis = GetPrintHis(i64ReceiptID, iCommID, strBillsSign, iPrintTimes, iBillType, LoginSQLConnStr);
            }

            int iPageList = 0;
            int iPageRow = 6;//每页6行
            // Example: 7 rows gives 7 % 6 = 1, so 7 / 6 + 1 = 2 pages. 6 rows gives exactly 1
            // page.
            if (Temptb.Rows.Count % iPageRow == 0)
            {
                iPageList = Temptb.Rows.Count / iPageRow;
            }
            else
            {
                iPageList = Temptb.Rows.Count / iPageRow + 1;
            }
            //单张格式增加
            StringBuilder DZFormatStr = new StringBuilder("");
            // The labels are written inside the element text, and this header has no date element.
            // The bill date appears in the footer instead.
            DZFormatStr.Append("<yqr>业主名称:$CustName$</yqr>");
            DZFormatStr.Append("<dybh>房号:$RoomSign$</dybh>");
            DZFormatStr.Append("<pjh>No.$BillsSign$</pjh>");
            // Only two columns are paired by index here: fymc with CostName and je with
            // TotalAmount. Both arrays must stay the same length.
            string[] columnName = new string[] { "fymc",  "je" };
            string[] tableColumnName = new string[] { "CostName",  "TotalAmount" };

            StringBuilder DZFormatStr2 = new StringBuilder("");
            DZFormatStr2.Append("<dxje>$PaidAmount$</dxje>");
            DZFormatStr2.Append("<xxje>$PaidAmount$</xxje>");
            // The payment mode gets its own element here rather than being folded into a memo
            // line.
            DZFormatStr2.Append("<skfs>$ChargeMode$</skfs>");

            StringBuilder DZFormatStr3 = new StringBuilder("");
            // The footer carries the raw memo as $ReceMemo$, the collector and the bill date.
            // <jkr2> is written as an empty element.
            DZFormatStr3.Append("<zbz>$ReceMemo$</zbz>");
            DZFormatStr3.Append("<skr>$UserName$</skr>");
            DZFormatStr3.Append("<sksj>$BillsDate$</sksj>");
            DZFormatStr3.Append("<jkr2></jkr2>");


            //按页生成打印数据
            for (int i = 0; i < iPageList; i++)
            {
                StringBuilder rowNOStr1 = new StringBuilder("");
                StringBuilder rowNOStr2 = new StringBuilder("");

                // Same per-page figures as the other layouts. Example: offset 0, fees 120 and
                // carry-over 0 give a paid amount of 120.
                decPaidAmount = decOffsetPrec + decTotalFee + decPerSurplus;
                decThisPerSurplus = decThisBalanceAmount + decTotalFee;
                decPrecBalance = decPrecAmount - decTotalPreFee;
                decPreSurplusAmount = decSurplusAmount - decPerSurplus;

                GetPageRow(Temptb, iPageList, i, iPageRow, ref rowNOStr1, ref rowNOStr2, strRepHead, strCommName
                    , strCustName, strRoomSign, strBillsDate, strBillsSign, decThisPerSurplus, decPaidAmount, decThisBalance,decPrecAmount, decTotalPreFee, decPrecBalance,
                    decPreSurplusAmount,decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strOnPayCustName, strReferReason, strAuditUserName, strPrintHis, iPrintTimes, iIsDelete, iCommID, DZFormatStr.ToString(), DZFormatStr2.ToString(), DZFormatStr3.ToString(), columnName, tableColumnName, true);
                // One inserted report row per page, with 0 pages producing no rows.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, rowNOStr1.ToString(), rowNOStr2.ToString(), LoginSQLConnStr);
            }
        }
    }
}
