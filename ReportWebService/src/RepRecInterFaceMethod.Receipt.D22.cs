/*
 * Builds the printable pages for one receipt in the D22 layout and saves each page as a report
 * record. CreReceiptPrintD22 reads the receipt header from the fees or advance-fees receipt table,
 * chosen by strReceiptType, and copies it into locals. It then calls
 * Report_Receipt_Base_DeleteMain for the community and login user. Next it turns the receipt's fee
 * detail rows into printable lines in the in-memory table dt5, merging consecutive periods of the
 * same charge when strIsComb is "1". The lines are cut into pages of AppGlobal.LimitCount slots;
 * each page becomes a ROW markup string with header fields, numbered slots and, on the last page
 * only, totals and a remark, plus a fixed string of printer commands, and is saved through
 * Report_Receipt_Base_Insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using Dapper;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Returns nothing; its result is the set of records written by Report_Receipt_Base_Insert,
        /// one per page. LoginSQLConnStr is passed to every TWBusinRule and AppGlobal lookup,
        /// LoginCommID and strReceID are parsed to numbers before they reach any filter, and
        /// LoginUserCode is stored as the user on each saved page.
        /// </summary>
        public void CreReceiptPrintD22(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {

            // An empty or "0" receipt id returns before any query runs, so neither the delete nor
            // any insert happens for it.
            if (strReceID == "" || strReceID == "0")
                return;

            // Header fields start empty and stay empty when no header row is found; the page
            // markup built later then carries these blanks.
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
            string strRenderCustName = "";
            string strRoomSign = "";
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            decimal decTotalAmount = 0;
            decimal decLateFeeAmount = 0;
            decimal decPerSurplus = 0;
            decimal decTotalAmount2 = 0;
            decimal decPerSurplus2 = 0;
            decimal decSurplusAmount = 0;
            decimal decCurrSurplusChange = 0;
            decimal decSurplusChange = 0;
            string strAuditUserName = "";
            string strAuditDate = "";

            string strProjName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strHand = "";

            // Parsed once here and reused in the header filters, the detail filter and the offset
            // query.
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);

            long lngUseRepID = 0;
            decimal decReceTotalAmount = 0;
            decimal decOffsetTotalAmount = 0;
            int intIsDelete = 0;


            string strHandName = "";
            string strLateFeeDate = "";

            // Fields of the current detail row. The ...2 set below holds the next row it is
            // compared with, and strFeesStartDate, strFeesEndDate and decDueAmount carry the range
            // and amount of the line still being built.
            long lngCostID = 0;
            long lngCustID = 0;
            long lngRoomID = 0;
            string strPrintFeesEndDate = "";       //计算周期

            string strMeterSign = "";
            long lngHandID = 0;
            string strFeesMemo = "";
            string strCostName = "";
            string strMonth = "";

            decimal decDueAmount = 0;
            decimal decLateFeeAmount2 = 0;
            decimal decTotalAmount3 = 0;

            long lngCostID2 = 0;
            long lngCustID2 = 0;
            long lngRoomID2 = 0;
            string strMeterSign2 = "";
            string strFeesEndDate2 = "";
            long lngHandID2 = 0;
            string strFeesStartDate = "";
            string strFeesEndDate = "";

            // The ...K set receives the current row's keys and range at the end of each
            // combined-mode pass.
            long lngCostIDK = 0;
            long lngCustIDK = 0;
            long lngRoomIDK = 0;
            long lngHandIDK = 0;
            string strMeterSignK = "";
            string strFeesEndDateK = "";
            string strFeesStartDateK = "";
            string strLastFeesStartDate = "";
            string strLastFeesEndDate = "";

            // decTotalAmount5 is the grand total printed on the last page.
            decimal decTotalAmount4 = 0;
            decimal decTotalAmount5 = 0;

            System.Data.DataTable My_Dt = null;

            // Only types "1" and "3" load a table. Any other value leaves My_Dt null, and no
            // header fields are read.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts tb = new DBComTables.Charges.TbHSPRFeesReceipts();
                tb.ReceID = lngReceID;
                My_Dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tb);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts tb = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                tb.ReceID = lngReceID;
                My_Dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tb);
            }
            // Only the first header row is read, and only when a table was loaded and is not
            // empty.
            if (My_Dt != null && My_Dt.Rows.Count > 0)
            {
                System.Data.DataRow My_dr = My_Dt.Rows[0];
                strReceMemo = My_dr["ReceMemo"].ToString();
                strBillsSign = My_dr["BillsSign"].ToString();
                strCustID = My_dr["CustID"].ToString();
                strRoomID = My_dr["RoomID"].ToString();
                strChargeMode = My_dr["ChargeMode"].ToString();
                strUserCode = My_dr["UserCode"].ToString();
                strUserName = My_dr["UserName"].ToString();
                strBillsDate = My_dr["BillsDate"].ToString();
                strPrintTimes = My_dr["PrintTimes"].ToString();
                strCustName = My_dr["CustName"].ToString();
                strRoomSign = My_dr["RoomSign"].ToString();
                strAuditUserName = My_dr["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(My_dr["PerSurplus"].ToString());
                strRenderCustName = My_dr["RenderCustName"].ToString();
                // When no payer name is stored, the customer name is used in its place.
                if (strRenderCustName == "")
                    strRenderCustName = strCustName;
                decSurplusAmount = AppGlobal.StrToDec(My_dr["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(My_dr["UseRepID"].ToString());

                // PrecAmount is kept as the receipt total; IsDelete decides whether the remark
                // gets the voided marker.
                decReceTotalAmount = AppGlobal.StrToDec(My_dr["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(My_dr["IsDelete"].ToString());

                strBillBankName = My_dr["BillBankName"].ToString();
                strBankAccount = My_dr["BankAccount"].ToString();
                strReferReason = My_dr["ReferReason"].ToString();

                strAuditDate = AppGlobal.StrToDate(My_dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // Falls back to the login user when the header gave no user code or was not loaded.
            if (strUserCode == "")
                strUserCode = LoginUserCode;

            // The header table is disposed as soon as its values are copied; everything below
            // reads only the locals.
            if (My_Dt != null) { My_Dt.Dispose(); }
            // Runs once, before any line or page is built, with the community id and login user.
            // Whatever it removes is gone even when the receipt has no detail lines and no page is
            // inserted afterwards.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

            // One entry per printed line, all columns strings: fee name, rate, start and end
            // (meter readings or dates), quantity, amount, period text and remark.
            System.Data.DataTable dt5 = new System.Data.DataTable();
            dt5.Columns.Add("fy", typeof(string));
            dt5.Columns.Add("rate", typeof(string));
            dt5.Columns.Add("sy", typeof(string));
            dt5.Columns.Add("by", typeof(string));
            dt5.Columns.Add("sl", typeof(string));
            dt5.Columns.Add("je", typeof(string));
            dt5.Columns.Add("qzsj", typeof(string));
            dt5.Columns.Add("bz", typeof(string));

            // The clause is built from the parsed numeric ids rather than the raw input strings,
            // so it holds only their decimal text.
            string strSqlEx = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";

            System.Data.DataTable feesdt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_DetailFilter(strSqlEx);

            //合并处理开始
            strFeesStartDate = "";
            strFeesEndDate = "";
            decPerSurplus2 = 0;
            decDueAmount = 0;
            // feesdt2 is the index of the current row, advanced at the bottom of each pass;
            // feesdtcount2 is the row count used to find the next row.
            int feesdtcount2 = feesdt.Rows.Count;
            int feesdt2 = 0;

            foreach (System.Data.DataRow dr in feesdt.Rows)
            {
                // FeesStateDate is the period start and goes into strPrintFeesEndDate; FeesEndDate
                // is the period end and goes into strFeesEndDate2. Both are normalised through
                // StrDateToDate before they are compared or printed.
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                strFeesMemo = dr["StanMemo"].ToString();
                strMeterSign = dr["MeterSign"].ToString();
                lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                strHand = dr["FeesMemo"].ToString();
                strCostName = dr["CostName"].ToString();
                strLateFeeDate = dr["FeesDueDate"].ToString();
                strPrintFeesEndDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                strFeesEndDate2 = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // strRoomSign is overwritten by each detail row, so when details exist the page
                // header's dybh shows the RoomSign of the last detail row, not the header's.
                strRoomSign = dr["RoomSign"].ToString();

                if (strLateFeeDate != "")
                    strMonth = AppGlobal.StrToDate(strLateFeeDate).ToString("yyyy年MM月");

                // decTotalAmount2 and decLateFeeAmount2 sum due amounts and late fees over all
                // rows whatever strIsComb is, so page totals do not depend on merging.
                // decTotalAmount3 is this row's own due amount plus late fee.
                decTotalAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                decTotalAmount2 += decTotalAmount;
                decLateFeeAmount2 += decLateFeeAmount;
                decTotalAmount3 = decTotalAmount + decLateFeeAmount;

                // Combined mode compares each row with the next on CostID, CustID, RoomID,
                // MeterSign and HandID. Example: rows 0 and 1 share those keys, row 0 ends on day
                // E and row 1 starts on day E+1. Row 0 is merged and writes nothing. Row 1 is last
                // and wraps, so it takes the writing branch. The result is one line from row 0's
                // start to row 1's end, with je the sum of both rows' due amounts and late fees.
                if (strIsComb == "1")
                {
                    // The last row wraps around to row 0 but is never merged with it, so it always
                    // takes a branch that writes its line.
                    int feesdtcounti2 = feesdt2 + 1;
                    if (feesdtcounti2 >= feesdtcount2)
                    {
                        feesdtcounti2 = 0;
                    }

                    System.Data.DataRow dri = feesdt.Rows[feesdtcounti2];

                    lngCostID2 = AppGlobal.StrToLong(dri["CostID"].ToString());
                    lngCustID2 = AppGlobal.StrToLong(dri["CustID"].ToString());
                    lngRoomID2 = AppGlobal.StrToLong(dri["RoomID"].ToString());
                    strMeterSign2 = dri["MeterSign"].ToString();
                    strFeesStartDateK = AppGlobal.StrDateToDate(dri["FeesStateDate"].ToString());
                    lngHandID2 = AppGlobal.StrToLong(dri["HandID"].ToString());
                    strFeesEndDateK = AppGlobal.StrDateToDate(dri["FeesEndDate"].ToString());

                    if (feesdtcounti2 != 0 && lngCostID2 == lngCostID && lngCustID2 == lngCustID && lngRoomID2 == lngRoomID && strMeterSign2 == strMeterSign && lngHandID2 == lngHandID)
                    {
                        // Periods are continuous only when the next start is exactly one day after
                        // this end. In that case the row just extends the open range and amount
                        // and writes nothing; a later row writes the line.
                        if (AppGlobal.StrToDate(strFeesEndDate2).AddDays(1) == AppGlobal.StrToDate(strFeesStartDateK))
                        {
                            if (strFeesStartDate == "")
                                strFeesStartDate = strPrintFeesEndDate;
                            strFeesEndDate = strFeesEndDate2;
                            decPerSurplus2 += decLateFeeAmount;
                            decDueAmount += decTotalAmount3;
                        }
                        else
                        {
                            // Same charge but with a gap: this row is folded into the open range,
                            // the line is written now, and the next row starts a new line.
                            if (strFeesStartDate == "")
                                strFeesStartDate = strPrintFeesEndDate;
                            strFeesEndDate = strFeesEndDate2;
                            if (decPerSurplus2 != decimal.Zero)
                                decPerSurplus2 += decLateFeeAmount;
                            else
                                decPerSurplus2 = decLateFeeAmount;
                            if (decDueAmount != decimal.Zero)
                                decDueAmount += decTotalAmount3;
                            else
                                decDueAmount = decTotalAmount3;

                            // The line is filled the same way in all three writing branches; the
                            // rate is the StanAmount value read from the row's StanMemo text.
                            System.Data.DataRow dtrow5 = dt5.NewRow();
                            dtrow5["fy"] = strCostName;
                            dtrow5["rate"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StanAmount");
                            // Metered rows print the start reading, end reading and dosage from
                            // the memo. Other rows print the start and end dates, and the Num
                            // value with a ㎡ suffix, or an empty quantity when Num is missing.
                            if (strMeterSign != "")
                            {
                                dtrow5["sy"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StartDegree");
                                dtrow5["by"] = AppGlobal.GetStanMemoValue(strFeesMemo, "EndDegree");
                                dtrow5["sl"] = AppGlobal.GetStanMemoValue(strFeesMemo, "Dosage");
                            }
                            else
                            {
                                dtrow5["sy"] = strFeesStartDate;
                                dtrow5["by"] = strFeesEndDate;
                                string strdosage = AppGlobal.GetStanMemoValue(strFeesMemo, "Num");
                                if (strdosage != "")
                                {
                                    strdosage = strdosage + "㎡";
                                    dtrow5["sl"] = strdosage;
                                }
                                else
                                    dtrow5["sl"] = "";
                            }
                            // je is the accumulated amount including late fees, not only
                            // DueAmount.
                            dtrow5["je"] = decDueAmount.ToString();
                            // Month and day of the range's start and end, without the year. A
                            // range from the 1st of month 1 to the 28th of month 2 gives
                            // "1月1日--2月28日".
                            dtrow5["qzsj"] = AppGlobal.StrToDate(strFeesStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesStartDate).Day.ToString() + "日" + "--" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesEndDate).Day.ToString() + "日";
                            if (lngHandID != 0)
                            {
                                dtrow5["bz"] = AppGlobal.GetStanMemoValue(strFeesMemo, "ParkName");
                            }
                            dtrow5["bz"] = strHand;
                            dt5.Rows.Add(dtrow5);
                            dt5.AcceptChanges();

                            // Clearing the range and amounts closes this line, so the next row
                            // starts a fresh one.
                            strFeesStartDate = "";
                            strFeesEndDate = "";
                            decPerSurplus2 = decimal.Zero;
                            decDueAmount = decimal.Zero;
                        }
                    }
                    else
                    {
                        // Different keys, or the last row after it wraps to row 0. The row closes
                        // whatever range is open and writes the line, so a merged run ends on the
                        // first row whose successor differs or has a gap.
                        if (strFeesStartDate == "")
                            strFeesStartDate = strPrintFeesEndDate;
                        strFeesEndDate = strFeesEndDate2;
                        decPerSurplus2 += decLateFeeAmount;
                        decDueAmount += decTotalAmount3;

                        System.Data.DataRow dtrow5 = dt5.NewRow();
                        dtrow5["fy"] = strCostName;
                        dtrow5["rate"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StanAmount");
                        if (strMeterSign != "")
                        {
                            dtrow5["sy"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StartDegree");
                            dtrow5["by"] = AppGlobal.GetStanMemoValue(strFeesMemo, "EndDegree");
                            dtrow5["sl"] = AppGlobal.GetStanMemoValue(strFeesMemo, "Dosage");
                        }
                        else
                        {
                            dtrow5["sy"] = strFeesStartDate;
                            dtrow5["by"] = strFeesEndDate;
                            string strdosage = AppGlobal.GetStanMemoValue(strFeesMemo, "Num");
                            if (strdosage != "")
                            {
                                strdosage = strdosage + "㎡";
                                dtrow5["sl"] = strdosage;
                            }
                            else
                                dtrow5["sl"] = "";
                        }
                        dtrow5["je"] = decDueAmount.ToString();
                        dtrow5["qzsj"] = AppGlobal.StrToDate(strFeesStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesStartDate).Day.ToString() + "日" + "--" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesEndDate).Day.ToString() + "日";
                        if (lngHandID != 0)
                        {
                            dtrow5["bz"] = AppGlobal.GetStanMemoValue(strFeesMemo, "ParkName");
                        }
                        dtrow5["bz"] = strHand;
                        dt5.Rows.Add(dtrow5);
                        dt5.AcceptChanges();

                        strFeesStartDate = "";
                        strFeesEndDate = "";
                        decPerSurplus2 = decimal.Zero;
                        decDueAmount = decimal.Zero;
                    }

                    // This row's keys and range are copied to the ...K fields after the line
                    // decision, and the comparison fields are zeroed for the next pass.
                    lngCostIDK = lngCostID;
                    lngCustIDK = lngCustID;
                    lngRoomIDK = lngRoomID;
                    lngHandIDK = lngHandID;
                    strMeterSignK = strMeterSign;
                    strLastFeesStartDate = strPrintFeesEndDate;
                    strLastFeesEndDate = strFeesEndDate2;

                    lngCostID2 = 0;
                    lngCustID2 = 0;
                    lngRoomID2 = 0;
                    lngHandID2 = 0;
                    strMeterSign2 = "";
                    strFeesStartDateK = "";
                    strFeesEndDateK = "";
                }
                else
                {
                    // Uncombined mode writes one line per detail row; the start is cleared
                    // afterwards so each line takes its own row's start date.
                    if (strFeesStartDate == "")
                        strFeesStartDate = strPrintFeesEndDate;
                    strFeesEndDate = strFeesEndDate2;
                    // Assigned, not added, so no amount carries over from an earlier row.
                    decPerSurplus2 = decLateFeeAmount;
                    decDueAmount = decTotalAmount3;

                    System.Data.DataRow dtrow5 = dt5.NewRow();
                    dtrow5["fy"] = strCostName;
                    dtrow5["rate"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StanAmount");
                    if (strMeterSign != "")
                    {
                        dtrow5["sy"] = AppGlobal.GetStanMemoValue(strFeesMemo, "StartDegree");
                        dtrow5["by"] = AppGlobal.GetStanMemoValue(strFeesMemo, "EndDegree");
                        dtrow5["sl"] = AppGlobal.GetStanMemoValue(strFeesMemo, "Dosage");
                    }
                    else
                    {
                        dtrow5["sy"] = strFeesStartDate;
                        dtrow5["by"] = strFeesEndDate;
                        string strdosage = AppGlobal.GetStanMemoValue(strFeesMemo, "Num");
                        if (strdosage != "")
                        {
                            strdosage = strdosage + "㎡";
                            dtrow5["sl"] = strdosage;
                        }
                        else
                            dtrow5["sl"] = "";
                    }
                    dtrow5["je"] = decDueAmount.ToString();
                    dtrow5["qzsj"] = AppGlobal.StrToDate(strFeesStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesStartDate).Day.ToString() + "日" + "--" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesEndDate).Day.ToString() + "日";
                    if (lngHandID != 0)
                    {
                        dtrow5["bz"] = AppGlobal.GetStanMemoValue(strFeesMemo, "ParkName");
                    }
                    dtrow5["bz"] = strHand;
                    dt5.Rows.Add(dtrow5);
                    dt5.AcceptChanges();
                    strFeesStartDate = "";
                }

                // Advances the index that the look-ahead in combined mode uses to find the next
                // row.
                feesdt2 += 1;
            }
            // The detail table is no longer needed once every line is in dt5.
            feesdt.Dispose();

            //intPageCount 总页数
            int intPageCount = 0;
            // Ceiling division. With LimitCount 5 and 12 lines, 12 % 5 = 2, so 12 / 5 + 1 = 3
            // pages; with 10 lines exactly 2. No lines gives 0 pages, and nothing is inserted.
            if ((dt5.Rows.Count % AppGlobal.LimitCount) == 0)
            {
                intPageCount = dt5.Rows.Count / AppGlobal.LimitCount;
            }
            else
            {
                intPageCount = dt5.Rows.Count / AppGlobal.LimitCount + 1;
            }

            // Each pass builds one page: sb holds the ROW data and sb2 the command list, both new
            // for each page.
            for (int j = 0; j < intPageCount; j++)
            {
                StringBuilder sb = new StringBuilder("");
                StringBuilder sb2 = new StringBuilder("");

                // Caps the slice at the table end; with LimitCount 5 and 12 lines, page index 2
                // covers rows 10 and 11 only.
                int iEndRow = (j + 1) * AppGlobal.LimitCount;
                if (iEndRow > dt5.Rows.Count)
                {
                    iEndRow = dt5.Rows.Count;
                }

                // The header fields are repeated on every page, so each saved record prints
                // standalone.
                sb.Append("<ROW>");
                // Year, month and day of BillsDate, separated by an ideographic space plus
                // ordinary spaces.
                sb.Append("<nyr>" + AppGlobal.StrToDate(strBillsDate).Year + "\u3000     " + AppGlobal.StrToDate(strBillsDate).Month + "\u3000    " + AppGlobal.StrToDate(strBillsDate).Day + "</nyr>");
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr>");
                sb.Append("<dybh>" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");
                sb.Append("<pjh>" + strBillsSign + "</pjh>");

                // izi numbers the slots on this page from 1, so every page uses fymc1, rate1 and
                // so on, whichever dt5 rows it shows.
                int izi = 0;
                for (int i = j * AppGlobal.LimitCount; i < iEndRow; i++)
                {
                    izi += 1;

                    strHandName = "fymc" + izi.ToString();
                    // Values are escaped before they go into the element text, so a fee name or
                    // remark holding "<" or "&" keeps the row markup intact.
                    sb.Append("<" + strHandName + ">" + System.Security.SecurityElement.Escape(dt5.Rows[i]["fy"].ToString()) + "</" + strHandName + ">");
                    strHandName = "rate" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["rate"].ToString() + "</" + strHandName + ">");
                    strHandName = "sy" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["sy"].ToString() + "</" + strHandName + ">");
                    strHandName = "by" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["by"].ToString() + "</" + strHandName + ">");
                    strHandName = "sl" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["sl"].ToString() + "</" + strHandName + ">");
                    strHandName = "je" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["je"].ToString() + "</" + strHandName + ">");
                    strHandName = "qzsj" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + dt5.Rows[i]["qzsj"].ToString() + "</" + strHandName + ">");
                    strHandName = "bz" + izi.ToString();
                    sb.Append("<" + strHandName + ">" + System.Security.SecurityElement.Escape(dt5.Rows[i]["bz"].ToString()) + "</" + strHandName + ">");
                }

                // The remaining slots up to LimitCount are written as empty elements so every ROW
                // has the same set of slot elements; with 2 lines on a 5-slot page, slots 3 to 5
                // are blank.
                for (int n = (izi + 1); n <= AppGlobal.LimitCount; n++)
                {
                    strHandName = "fymc" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "rate" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "sy" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "by" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "sl" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "je" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "qzsj" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                    strHandName = "bz" + n.ToString();
                    sb.Append("<" + strHandName + "></" + strHandName + ">");
                }

                // Offsets for this receipt with IsDelete 0 are summed. The query runs again on
                // every page and gives the same total each time.
                DBComTables.Charges.TbHSPROffsetPreDetail tb = new DBComTables.Charges.TbHSPROffsetPreDetail();
                string strsql = " and ReceID = " + lngReceID + " and IsDelete = 0 ";
                tb.SQLEx = strsql;
                System.Data.DataTable offsetDt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref tb);
                decOffsetTotalAmount = 0;
                if (offsetDt.Rows.Count > 0)
                {
                    for (int i = 0; i < offsetDt.Rows.Count; i++)
                    {
                        decOffsetTotalAmount += AppGlobal.StrToDec(offsetDt.Rows[i]["OffsetAmount"].ToString());
                    }
                }
                offsetDt.Dispose();

                // decTotalAmount5 is all due amounts plus all late fees plus the header's
                // PerSurplus; due 200, late fees 5 and PerSurplus 10 give 215, printed in both
                // dxss and xxss.
                decTotalAmount5 = decTotalAmount2 + decLateFeeAmount2 + decPerSurplus;
                decTotalAmount4 = decTotalAmount2 + decLateFeeAmount2;
                decSurplusChange = decReceTotalAmount - decOffsetTotalAmount;
                decCurrSurplusChange = decSurplusAmount - decPerSurplus;

                // A non-empty result from LoadChargeMode replaces the header's ChargeMode; an
                // empty result keeps the header value.
                string strRece = LoadChargeMode(lngReceID, LoginSQLConnStr);

                if (strRece != "")
                {
                    strChargeMode = strRece;
                }
                // strHand held the last detail row's FeesMemo and is cleared here before the
                // remark text is built.
                strHand = "";
                // Totals and the remark go only on the last page, which is also the single page
                // when there is one. Earlier pages get empty dxss, xxss and sm elements so their
                // element set matches.
                if (intPageCount == 1)
                {
                    sb.Append("<dxss>" + decTotalAmount5.ToString() + "</dxss>");
                    sb.Append("<xxss>" + decTotalAmount5.ToString() + "</xxss>");
                    // The remark chains labelled values separated by semicolons: offset total,
                    // PerSurplus, SurplusAmount and the charge mode. A voided marker is appended
                    // when IsDelete is 1, and the whole text is escaped once.
                    strHand = "本次冲抵金额:" + decOffsetTotalAmount.ToString();
                    strHand = strHand + ";本次结转:" + decPerSurplus.ToString();
                    strHand = strHand + ";本次结转余额:" + decSurplusAmount.ToString();
                    strHand = strHand + ";收款方式:" + strChargeMode;
                    if (intIsDelete == 1)
                        strHand += "(作废)";
                    sb.Append("<sm>" + System.Security.SecurityElement.Escape(strHand) + "</sm>");
                }
                else
                {
                    if (j + 1 == intPageCount)
                    {
                        sb.Append("<dxss>" + decTotalAmount5.ToString() + "</dxss>");
                        sb.Append("<xxss>" + decTotalAmount5.ToString() + "</xxss>");
                        strHand = "本次冲抵金额:" + decOffsetTotalAmount.ToString();
                        strHand = strHand + ";本次结转:" + decPerSurplus.ToString();
                        strHand = strHand + ";本次结转余额:" + decSurplusAmount.ToString();
                        strHand = strHand + ";收款方式:" + strChargeMode;
                        if (intIsDelete == 1)
                            strHand += "(作废)";
                        sb.Append("<sm>" + System.Security.SecurityElement.Escape(strHand) + "</sm>");
                    }
                    else
                    {
                        sb.Append("<dxss></dxss>");
                        sb.Append("<xxss></xxss>");
                        sb.Append("<sm></sm>");
                    }
                }
                // skr is the header's UserName; the ROW element is closed after it.
                sb.Append("<skr>" + strUserName + "</skr>");
                sb.Append("</ROW>");

                // The same fixed list of AddNotPrintCell commands is stored with every page;
                // $RowNum$ stays in the text as written and is not filled in here.
                sb2.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>");
                sb2.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>");

                // One TbReportReceipt per page, with RepID 0 and PrintTimes 1, tagged with the
                // login user and the receipt's customer, room, bill number and date. Rowdata and
                // CommandData carry the two strings built above.
                DBComTables.Charges.TbReportReceipt tbh = new DBComTables.Charges.TbReportReceipt();
                tbh.CommID = intCommID;
                tbh.RepID = 0;
                tbh.PrintDate = strBillsDate;
                tbh.CustID = AppGlobal.StrToLong(strCustID);
                tbh.RoomID = AppGlobal.StrToLong(strRoomID);
                tbh.PrintTimes = 1;
                tbh.UserCode = LoginUserCode;
                tbh.BillsSign = strBillsSign;
                tbh.Rowdata = sb.ToString();
                tbh.CommandData = sb2.ToString();

                // Called inside the page loop, so a receipt with N pages yields N records and one
                // with no detail lines yields none.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tbh);
            }
        }
    }
}
