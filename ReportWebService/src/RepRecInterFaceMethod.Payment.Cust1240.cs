/*
 * Builds the pages of a payment notice for one customer and stores each page as a report record.
 * It reads the customer's unpaid fee rows for a date range and turns them into notice lines in
 * dtFeesS. When strIsComb is "1", back-to-back periods of the same charge are merged into one
 * line. It then adds the customer's earlier arrears for the room and the prepaid balance, and
 * writes the lines seven to a page as a ROW text with numbered tags. Each page goes to
 * InsertReportPayment only when the notice total passes the strCompSymbol test against deAmount,
 * and that total is the same for every page, so either all pages are stored or none.
 * EscapeSqlLiteral doubles quotes in date strings before they are placed in SQL literals.
 */
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 生成Report表中的记录――Cust1240-收款通知书[新模式提供]

        /// <summary>
        /// 生成Report表中的记录――Cust1240-收款通知书[新模式提供]
        /// </summary>
        /// <param name="iFeesDueDateType">计算费用的日期段是到期日还是执行日：1,到期日；2，执行日</param>
        public void CrePaymentRepName_Cust1240(String LoginSQLConnStr, String strCustID, String strRoomID, String strCommID, String strCorpID, String FeesStateDate, String FeesEndDate, String PrintContent, String IsProperty, String strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, String strIsComb, String strCompSymbol, decimal deAmount)
        {
            // Values read from the current fee row; they are read again for each row, so they
            // carry nothing from one row to the next.
            string strSqlStr, strCostName, strFeesDueDate, strFeesStateDate, strFeesEndDate, strMeterSign;
            string strStanMemo, strStartDegree, strEndDegree, strDosage;
            long lngCostID, lngCustID, lngRoomID, lngHandID, lngIncidentID, lngLeaseContID, lngContId;
            // deAccountAmount is the running sum for the line being merged and is the only amount
            // kept across rows; deTmpAmount is the current row's DueAmount added into it.
            decimal deStanAmount, deFeesDueAmount, deAccountAmount, deTmpAmount;
            // The strT and lT values (with lTdeAmount below) hold the fields of the row after the
            // current one, which merging compares against.
            string strRowSql, FeesStatMonth, strTFeesStateDate, strTMeterSign;
            long lTlngCostID, lTlngCustID, lTlngRoomID, lTlngHandID, lTlngIncidentID, lTlngLeaseContID, lTlngContId;
            decimal lTdeAmount;
            // strBeat and strBefor hold the start and end dates of the merge run, and
            // strBeatDegree and strBeforDegree its first and last meter readings; an empty strBeat
            // or strBeatDegree marks the start of a new run, so they must be cleared after each
            // line is written.
            string strBefor, strBeat, strBeforDegree, strBeatDegree;
            int iI;

            string strPrintItem;

            // Sum of the DebtsAmount of the customer's fee rows for this room that fell due before
            // FeesStateDate, shown as qqqf and added into ljyj.
            decimal totalAmount;
            totalAmount = 0;
            // One row per notice line, all stored as strings: fymc gets the cost name, qj the
            // period text, qd and zd the start and end readings or dates, yl the usage or area,
            // ddj a StanMemo price, and je the amount, which is parsed back to decimal for the
            // totals.
            DataTable dtFeesS = new DataTable();
            dtFeesS.Columns.Add("fymc", typeof(string));
            dtFeesS.Columns.Add("qj", typeof(string));
            dtFeesS.Columns.Add("qd", typeof(string));
            dtFeesS.Columns.Add("zd", typeof(string));
            dtFeesS.Columns.Add("yl", typeof(string));
            dtFeesS.Columns.Add("ddj", typeof(string));
            dtFeesS.Columns.Add("je", typeof(string));

            // The fee filter is a chain of " and ..." fragments passed as text to
            // HSPR_ContributionsFees_Filter; it keeps rows with IsCharge 0, a positive DebtsAmount
            // and an IsPrec that is 0 or null.
            strSqlStr = " and IsCharge = 0 ";
            // The customer ID is parsed to a long and printed back, so only a number is placed in
            // the SQL text.
            strSqlStr = strSqlStr + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " ";
            strSqlStr += " and DebtsAmount > 0 ";
            strSqlStr += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" applies no IsProperty filter; any other value is parsed to an
            // int and matched, with a null IsProperty counted as 0.
            if (IsProperty != "2") { strSqlStr = strSqlStr + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " "; }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated ID is trimmed and parsed to a long before the list is
                // joined again, so "12, 7" becomes "12,7" inside the IN clause.
                string strSafeCostIDs = string.Join(",", Array.ConvertAll((strCostIDs ?? "").Split(','), s => AppGlobal.StrToLong(s.Trim()).ToString()));
                strSqlStr = strSqlStr + " and CostID in ( " + strSafeCostIDs + ")";
            }

            // The range is inclusive at both ends because of BETWEEN, and each date has its single
            // quotes doubled before it is placed inside the quotes.
            string strWhere = "AccountsDueDate between '" + EscapeSqlLiteral(FeesStateDate) + "' and '" + EscapeSqlLiteral(FeesEndDate) + "'";
            // For type 2, a row whose NewAccountsDuedate falls in the range is also picked up,
            // even if its AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                strWhere = strWhere + " or NewAccountsDuedate between '" + EscapeSqlLiteral(FeesStateDate) + "' and '" + EscapeSqlLiteral(FeesEndDate) + "' ";
            }
            // The brackets keep the OR from type 2 inside the date test; without them the
            // NewAccountsDuedate match would bypass the customer, charge and cost filters.
            strSqlStr = strSqlStr + " and (" + strWhere + ")";

            DataTable dtbQuery = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSqlStr);
            if (dtbQuery.Rows.Count > 0)
            {
                strCostName = "";
                strFeesDueDate = "";
                strFeesStateDate = "";
                strFeesEndDate = "";
                strMeterSign = "";
                strStanMemo = "";
                lngCostID = 0;
                lngCustID = 0;
                lngRoomID = 0;
                lngHandID = 0;
                lngIncidentID = 0;
                lngLeaseContID = 0;
                lngContId = 0;
                deStanAmount = 0;
                deFeesDueAmount = 0;
                deAccountAmount = 0;
                deTmpAmount = 0;
                strStartDegree = "";
                strEndDegree = "";
                FeesStatMonth = "";
                strTFeesStateDate = "";
                strTMeterSign = "";
                lTlngCostID = 0;
                lTlngCustID = 0;
                lTlngRoomID = 0;
                lTlngHandID = 0;
                lTlngIncidentID = 0;
                lTlngLeaseContID = 0;
                lTlngContId = 0;
                lTdeAmount = 0;
                strBefor = "";
                strBeat = "";
                strBeforDegree = "";
                strBeatDegree = "";
                // Used to wrap the next-row index back to 0 at the last row when merging.
                int iTotalRow = dtbQuery.Rows.Count;
                //只有一条
                if (dtbQuery.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                // foreach gives no index, so i follows the current row's position for the next-row
                // lookup and is increased at the end of each pass.
                int i = 0;
                foreach (DataRow dr in dtbQuery.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lngIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lngLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lngContId = AppGlobal.StrToLong(dr["ContID"].ToString());
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    // An empty MeterSign marks a non-metered charge; the non-merged path uses it
                    // to choose readings or dates for qd and zd.
                    strMeterSign = dr["MeterSign"].ToString();
                    strStanMemo = dr["StanMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // The start and end readings and the usage are taken from keyed values in
                    // StanMemo rather than from separate columns.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // An empty FeesDueDate leaves FeesStatMonth as it was, so the row keeps the
                    // month text of the last earlier row that had a due date (empty for the first
                    // row).
                    if (strFeesDueDate != "")
                    {
                        FeesStatMonth = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }
                    deFeesDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deTmpAmount = deFeesDueAmount;
                    //组合打印相同费用项的
                    if (strIsComb == "1")
                    {
                        // When merging, each row is compared with the row after it. The last row
                        // wraps round to row 0 but never merges with it. With a single row it
                        // would be compared with itself, which is why merging is switched off
                        // above when only one row is returned.
                        int iIndex = i + 1; ;
                        if (iIndex >= iTotalRow)
                        {
                            iIndex = 0;
                        }
                        DataRow tdr = dtbQuery.Rows[iIndex];
                        lTlngCostID = AppGlobal.StrToLong(tdr["CostID"].ToString());
                        lTlngCustID = AppGlobal.StrToLong(tdr["CustID"].ToString());
                        lTlngRoomID = AppGlobal.StrToLong(tdr["RoomID"].ToString());
                        lTlngHandID = AppGlobal.StrToLong(tdr["HandID"].ToString());
                        lTlngIncidentID = AppGlobal.StrToLong(tdr["IncidentID"].ToString());
                        lTlngLeaseContID = AppGlobal.StrToLong(tdr["LeaseContID"].ToString());
                        lTlngContId = AppGlobal.StrToLong(tdr["ContID"].ToString());
                        lTdeAmount = AppGlobal.StrToDec(tdr["PerStanAmount"].ToString());
                        strTMeterSign = tdr["MeterSign"].ToString();
                        strTFeesStateDate = AppGlobal.StrDateToDate(tdr["FeesStateDate"].ToString());

                        // Two rows form one run only when cost, customer, room, hand, incident,
                        // lease contract, contract, MeterSign and PerStanAmount all match; the
                        // wrapped index 0 never counts as a match, so the last row always closes
                        // its run.
                        if (iIndex != 0 && lTlngCostID == lngCostID && lTlngCustID == lngCustID && lTlngRoomID == lngRoomID
                            && lTlngHandID == lngHandID && strTMeterSign == strMeterSign
                            && lTlngIncidentID == lngIncidentID && lTlngLeaseContID == lngLeaseContID
                            && lTlngContId == lngContId && deStanAmount == lTdeAmount)
                        {
                            // Both outer branches apply the same end-to-start date test and the
                            // same accumulate-or-write steps; they differ only in whether the row
                            // is metered.
                            if (strMeterSign == "")
                            {
                                // A run continues when the next row starts on this row's end date
                                // or on the day after; for example an end of 31 Jan and a next
                                // start of 1 Feb continue, while a next start of 3 Feb ends the
                                // run here.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strTFeesStateDate)
                                    || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strTFeesStateDate))
                                {
                                    // Only the first row of a run sets the start date and start
                                    // reading; later rows move the end date, the end reading and
                                    // the amount forward.
                                    if (strBeat == "")
                                    {
                                        strBeat = strFeesStateDate;
                                    }
                                    strBefor = strFeesEndDate;
                                    if (strBeatDegree == "")
                                    {
                                        strBeatDegree = strStartDegree;
                                    }
                                    strBeforDegree = strEndDegree;
                                    // No notice line is written for this row; its amount waits in
                                    // deAccountAmount until the run ends.
                                    deAccountAmount += deTmpAmount;
                                }
                                else
                                {
                                    // The next row has the same charge but a gap in its dates, so
                                    // this row is added in and the finished run is written out as
                                    // one line.
                                    if (strBeat == "")
                                    {
                                        strBeat = strFeesStateDate;
                                    }
                                    strBefor = strFeesEndDate;
                                    if (strBeatDegree == "")
                                    {
                                        strBeatDegree = strStartDegree;
                                    }
                                    strBeforDegree = strEndDegree;
                                    deAccountAmount += deTmpAmount;
                                    //一条记录结束
                                    DataRow drPrint = dtFeesS.NewRow();
                                    drPrint["fymc"] = strCostName;
                                    drPrint["qj"] = FeesStatMonth;
                                    //写表中的数据
                                    if (strMeterSign != "")
                                    {
                                        drPrint["qd"] = strBeatDegree;
                                        drPrint["zd"] = strBeforDegree;
                                        drPrint["yl"] = (AppGlobal.StrToDec(strBeforDegree) - AppGlobal.StrToDec(strBeatDegree)).ToString();
                                        drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drPrint["qd"] = strBeat;
                                        drPrint["zd"] = strBefor;
                                        // When CompDateMonth gives a positive result for the run's
                                        // start and end, qj shows both dates in full, for example
                                        // 2023-01-05 to 2023-03-31 as "23.1.5-23.3.31"; otherwise
                                        // it shows the start's two-digit year with the end's month
                                        // and day.
                                        if (AppGlobal.CompDateMonth(strBeat, strBefor) > 0)
                                        {
                                            drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeat).Month.ToString() + "." + AppGlobal.StrToDate(strBeat).Day.ToString() + "-" +
                                                            AppGlobal.StrToDate(strBefor).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                        }
                                        else
                                        {
                                            drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." +
                                                            AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                        }
                                        // The Num value from StanMemo is shown with a "㎡" suffix,
                                        // except for community 100022, where yl is left empty; if
                                        // Num is empty, yl is never set and reads back as an empty
                                        // string.
                                        string strTempS = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strTempS != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strTempS = strTempS + "㎡";
                                                drPrint["yl"] = strTempS;
                                            }
                                            else
                                            {
                                                drPrint["yl"] = "";
                                            }
                                        }
                                        drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // je is the amount summed over every row of the run, for
                                    // example 100 plus 100 for two merged months.
                                    drPrint["je"] = deAccountAmount.ToString();
                                    dtFeesS.Rows.Add(drPrint);
                                    dtFeesS.AcceptChanges();
                                    // Clearing the run state lets the next row start a new run
                                    // through the empty-value checks.
                                    strBeat = "";
                                    strBefor = "";
                                    strBeatDegree = "";
                                    strBeforDegree = "";
                                    deAccountAmount = 0;
                                }
                            }
                            else
                            {
                                // Metered rows follow the same continuation rule; qd and zd then
                                // show the first and last readings of the run, and yl shows their
                                // difference.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strTFeesStateDate)
                                    || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strTFeesStateDate))
                                {
                                    if (strBeat == "")
                                    {
                                        strBeat = strFeesStateDate;
                                    }
                                    strBefor = strFeesEndDate;
                                    if (strBeatDegree == "")
                                    {
                                        strBeatDegree = strStartDegree;
                                    }
                                    strBeforDegree = strEndDegree;
                                    deAccountAmount += deTmpAmount;
                                }
                                else
                                {
                                    if (strBeat == "")
                                    {
                                        strBeat = strFeesStateDate;
                                    }
                                    strBefor = strFeesEndDate;
                                    if (strBeatDegree == "")
                                    {
                                        strBeatDegree = strStartDegree;
                                    }
                                    strBeforDegree = strEndDegree;
                                    deAccountAmount += deTmpAmount;
                                    DataRow drPrint = dtFeesS.NewRow();
                                    drPrint["fymc"] = strCostName;
                                    drPrint["qj"] = FeesStatMonth;
                                    //写表中的数据
                                    if (strMeterSign != "")
                                    {
                                        drPrint["qd"] = strBeatDegree;
                                        drPrint["zd"] = strBeforDegree;
                                        // Usage is worked out from the readings, for example an
                                        // end of 150 and a start of 120 give 30.
                                        drPrint["yl"] = (AppGlobal.StrToDec(strBeforDegree) - AppGlobal.StrToDec(strBeatDegree)).ToString();
                                        drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drPrint["qd"] = strBeat;
                                        drPrint["zd"] = strBefor;
                                        if (AppGlobal.CompDateMonth(strBeat, strBefor) > 0)
                                        {
                                            drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeat).Month.ToString() + "." + AppGlobal.StrToDate(strBeat).Day.ToString() + "-" +
                                                            AppGlobal.StrToDate(strBefor).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                        }
                                        else
                                        {
                                            drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." +
                                                            AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                        }
                                        string strTempS = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strTempS != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strTempS = strTempS + "㎡";
                                                drPrint["yl"] = strTempS;
                                            }
                                            else
                                            {
                                                drPrint["yl"] = "";
                                            }
                                        }
                                        drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    drPrint["je"] = deAccountAmount.ToString();
                                    dtFeesS.Rows.Add(drPrint);
                                    dtFeesS.AcceptChanges();
                                    strBeat = "";
                                    strBefor = "";
                                    strBeatDegree = "";
                                    strBeforDegree = "";
                                    deAccountAmount = 0;
                                }
                            }
                        }
                        else //不同的费用记录
                        {
                            // The next row is a different charge (or the wrap to row 0), so this
                            // row ends any open run: it is added in and one line is written
                            // covering the run from its first row to this one.
                            if (strBeat == "")
                            {
                                strBeat = strFeesStateDate;
                            }
                            strBefor = strFeesEndDate;
                            deAccountAmount += deTmpAmount;
                            if (strBeatDegree == "")
                            {
                                strBeatDegree = strStartDegree;
                            }
                            strBeforDegree = strEndDegree;

                            DataRow drPrint = dtFeesS.NewRow();
                            drPrint["fymc"] = strCostName;
                            // This qj is kept for metered lines; for non-metered lines it is built
                            // again below from the same dates.
                            if (AppGlobal.CompDateMonth(strBeat, strBefor) > 0)
                            {
                                drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeat).Month.ToString() + "." + AppGlobal.StrToDate(strBeat).Day.ToString() + "-" +
                                                AppGlobal.StrToDate(strBefor).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                            }
                            else
                            {
                                drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBeat).Day.ToString();
                            }
                            //写表中的数据
                            if (strMeterSign != "")
                            {
                                drPrint["qd"] = strBeatDegree;
                                drPrint["zd"] = strBeforDegree;
                                drPrint["yl"] = (AppGlobal.StrToDec(strBeforDegree) - AppGlobal.StrToDec(strBeatDegree)).ToString();
                                drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                // For non-metered lines the run's start and end dates go into qd
                                // and zd in place of readings.
                                drPrint["qd"] = strBeat;
                                drPrint["zd"] = strBefor;
                                if (AppGlobal.CompDateMonth(strBeat, strBefor) > 0)
                                {
                                    drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeat).Month.ToString() + "." + AppGlobal.StrToDate(strBeat).Day.ToString() + "-" +
                                                    AppGlobal.StrToDate(strBefor).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                }
                                else
                                {
                                    drPrint["qj"] = AppGlobal.StrToDate(strBeat).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBefor).Month.ToString() + "." + AppGlobal.StrToDate(strBefor).Day.ToString();
                                }
                                // As in the merged branches, Num gets a "㎡" suffix except for
                                // community 100022; here an empty Num also sets yl to an empty
                                // string explicitly.
                                string strTempS = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strTempS != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strTempS = strTempS + "㎡";
                                        drPrint["yl"] = strTempS;
                                    }
                                    else
                                    {
                                        drPrint["yl"] = "";
                                    }
                                }
                                else
                                {
                                    drPrint["yl"] = "";
                                }
                                drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            // After this line is written every run value is cleared, so the next
                            // row always begins a new run.
                            drPrint["je"] = deAccountAmount.ToString();
                            dtFeesS.Rows.Add(drPrint);
                            dtFeesS.AcceptChanges();
                            strBeat = "";
                            strBefor = "";
                            strBeatDegree = "";
                            strBeforDegree = "";
                            deAccountAmount = 0;
                        }
                    }
                    else
                    {
                        // Without merging, each fee row becomes exactly one notice line with its
                        // own DueAmount.
                        DataRow drPrint = dtFeesS.NewRow();
                        drPrint["fymc"] = strCostName; //费用名称
                        if (strFeesEndDate != "")
                        {
                            // qj shows the period as a two-digit year and month taken from
                            // FeesEndDate, or from FeesDueDate when there is no end date; for
                            // example 2023-03-31 gives "23年3月".
                            drPrint["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            drPrint["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }

                        //写表中的数据
                        if (strMeterSign != "")
                        {
                            // Metered lines show the readings and usage as recorded in StanMemo,
                            // not recalculated.
                            drPrint["qd"] = strStartDegree;
                            drPrint["zd"] = strEndDegree;	//截止度数
                            drPrint["yl"] = strDosage;			//用量
                            drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            // Non-metered lines show the fee period dates; qj is set again with
                            // the same rule as above.
                            drPrint["qd"] = strFeesStateDate;
                            drPrint["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                drPrint["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                drPrint["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }
                            string strTempS = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strTempS != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strTempS = strTempS + "㎡";
                                    drPrint["yl"] = strTempS;		//面积
                                }
                                else
                                {
                                    drPrint["yl"] = "";
                                }
                            }
                            else
                            {
                                drPrint["yl"] = "";
                            }
                            drPrint["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // je holds this row's DueAmount unchanged.
                        drPrint["je"] = deFeesDueAmount.ToString();	//费用
                        dtFeesS.Rows.Add(drPrint);
                        dtFeesS.AcceptChanges();
                    }
                    i++;
                }
            }

            // The arrears query narrows to the same customer and room, counts only unpaid rows due
            // strictly before the notice start date, and uses none of the cost or IsProperty
            // filters.
            strRowSql = " and IsCharge = 0 ";
            strRowSql = strRowSql + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            strRowSql += " and DebtsAmount > 0 ";
            strRowSql = strRowSql + " and AccountsDueDate < '" + EscapeSqlLiteral(FeesStateDate) + "' ";
            strRowSql += "  and isnull(IsPrec,0) = 0  ";
            DBComTables.Charges.TbHSPRFees tPrintfee;
            tPrintfee = new DBComTables.Charges.TbHSPRFees();
            tPrintfee.SQLEx = strRowSql;
            DataTable dtbRows;
            // The filter text is passed through the SQLEx property of a TbHSPRFees object instead
            // of as a plain string.
            dtbRows = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tPrintfee);

            if (dtbRows.Rows.Count > 0)
            {
                // Every matching row's DebtsAmount is summed; with no rows, totalAmount stays 0.
                for (int i = 0; i <= dtbRows.Rows.Count - 1; i++)
                {
                    totalAmount += AppGlobal.StrToDec(dtbRows.Rows[i]["DebtsAmount"].ToString());
                }
            }

            // With no notice lines, no page is built and nothing is stored for this customer.
            if (dtFeesS.Rows.Count > 0)
            {
                int iMod = 0;
                // Pages hold seven lines each, rounded up: 14 lines give 2 pages and 15 give 3.
                if (dtFeesS.Rows.Count % 7 == 0)
                {
                    iMod = dtFeesS.Rows.Count / 7;
                }
                else
                {
                    iMod = dtFeesS.Rows.Count / 7 + 1;
                }
                // Declared outside the page loop, so the sum carries over from page to page.
                decimal deAccountAmountS = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal deNoticeAmount = 0;
                for (int k = 0; k < dtFeesS.Rows.Count; k++)
                {
                    deNoticeAmount += AppGlobal.StrToDec(dtFeesS.Rows[k]["je"].ToString());
                }
                for (iI = 0; iI < iMod; iI++)
                {
                    int endIndex = (iI + 1) * 7;
                    int count = 0;
                    StringBuilder Content1 = new StringBuilder("");
                    StringBuilder Content2 = new StringBuilder("");
                    decimal PrecAmount = 0;
                    if (endIndex > dtFeesS.Rows.Count)
                    {
                        endIndex = dtFeesS.Rows.Count;
                    }
                    Content1.Append("<ROW>");
                    // The addressee joins the community name with the CustName of the first fee
                    // row; SecurityElement.Escape turns XML special characters such as & and <
                    // into entities.
                    Content1.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtbQuery.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // fyqj shows the requested range, not the dates of the individual fee rows.
                    Content1.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    DataTable dtbQuery1;
                    // Slot tags are numbered from 1 on every page, so a page's first line is
                    // always fymc1, qj1 and so on.
                    for (int j = iI * 7; j < endIndex; j++)
                    {
                        count++;
                        strPrintItem = "fymc" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + System.Security.SecurityElement.Escape(dtFeesS.Rows[j]["fymc"].ToString()) + "</" + strPrintItem + ">");
                        strPrintItem = "qj" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["qj"].ToString() + "</" + strPrintItem + ">");
                        strPrintItem = "qd" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["qd"].ToString() + "</" + strPrintItem + ">");
                        strPrintItem = "zd" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["zd"].ToString() + "</" + strPrintItem + ">");
                        strPrintItem = "yl" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["yl"].ToString() + "</" + strPrintItem + ">");
                        strPrintItem = "dj" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["ddj"].ToString() + "</" + strPrintItem + ">");
                        strPrintItem = "je" + count.ToString();
                        Content1.Append("<" + strPrintItem + ">" + dtFeesS.Rows[j]["je"].ToString() + "</" + strPrintItem + ">");
                        // Every line's amount is added to the running total that the totals
                        // tags use.
                        deAccountAmountS += AppGlobal.StrToDec(dtFeesS.Rows[j]["je"].ToString());
                    }

                    int iIsEmpty;
                    // Inside this block dtFeesS always has rows, so iIsEmpty is always 0.
                    if (dtFeesS.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Empty tags fill the unused slots so every page has seven complete sets; a
                    // page with one line gets empty tags for slots 2 to 7.
                    for (int iJ = count + 1; iJ <= 7; iJ++)
                    {
                        strPrintItem = "fymc" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "qj" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "qd" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "zd" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "yl" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "dj" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");

                        strPrintItem = "je" + iJ.ToString();
                        Content1.Append("<" + strPrintItem + "></" + strPrintItem + ">");
                    }
                    // The prepaid balance is looked up again for each page; only the first
                    // returned row's PrecAmount is used, and it stays 0 when nothing comes back.
                    dtbQuery1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtbQuery1.Rows.Count > 0)
                    {
                        PrecAmount = AppGlobal.StrToDec(dtbQuery1.Rows[0]["PrecAmount"].ToString());
                    }
                    // A single-page notice carries the totals on that page.
                    if (iMod == 1)
                    {
                        decimal deLJYJ = 0;
                        // ljyj adds the earlier arrears to the lines on the notice; for example
                        // 300 plus 120 gives 420.
                        deLJYJ = deAccountAmountS + totalAmount;
                        Content1.Append("<bcyj>" + deAccountAmountS + "</bcyj>");  //本次应交
                        Content1.Append("<bcyjdx>" + deAccountAmountS + "</bcyjdx>");  //本次应交大写
                        Content1.Append("<qqqf>" + totalAmount + "</qqqf>");    //欠缴费用
                        Content1.Append("<ljyj>" + deLJYJ.ToString() + "</ljyj>");    //累计应交
                        Content1.Append("<yjye>" + PrecAmount + "</yjye>");    //余交余额
                        Content1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");   //文字内容
                        Content1.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>"); //小区名称
                        Content1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>"); //年月日

                    }
                    else
                    {
                        // On the last page of a multi-page notice, deAccountAmountS has gathered
                        // every earlier page as well, so bcyj shows the total of the whole notice.
                        if ((iI + 1) == iMod)
                        {
                            decimal deLJYJ = 0;
                            deLJYJ = deAccountAmountS + totalAmount;
                            Content1.Append("<bcyj>" + deAccountAmountS + "</bcyj>");
                            Content1.Append("<bcyjdx>" + deAccountAmountS + "</bcyjdx>");  //本次应交大写
                            Content1.Append("<qqqf>" + totalAmount + "</qqqf>");
                            Content1.Append("<ljyj>" + deLJYJ.ToString() + "</ljyj>");    //累计应交
                            Content1.Append("<yjye>" + PrecAmount + "</yjye>");
                            Content1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            Content1.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>"); //小区名称
                            Content1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>"); //年月日
                        }
                        else
                        {
                            // Earlier pages get empty totals tags and show only strInscribeName in
                            // xqmc, without CorpName.
                            Content1.Append("<bcyj></bcyj>");
                            Content1.Append("<bcyjdx></bcyjdx>");
                            Content1.Append("<qqqf></qqqf>");
                            Content1.Append("<ljyj></ljyj>");
                            Content1.Append("<yjye></yjye>");
                            Content1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            Content1.Append("<xqmc>" + strInscribeName + "</xqmc>"); //小区名称
                            Content1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>"); //年月日
                        }
                    }
                    Content1.Append("</ROW>");
                    dtbQuery.Dispose();

                    #region 特殊处理金额

                    // This block is the only place pages are stored, so a strCompSymbol outside
                    // the four handled operators stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            case "<>":
                                {
                                    // The test uses deNoticeAmount, the total of the whole notice,
                                    // so the outcome is the same on every page.
                                    if (deNoticeAmount != deAmount)
                                    {
                                        // The page text goes in as the first content string, with
                                        // FeesStateDate and FeesEndDate as the range.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                            strCustID, strRoomID, Content1.ToString(), Content2.ToString(), iIsEmpty, 1, UseRepID,LoginSQLConnStr);
                                    }
                                }
                                break;
                            case ">=":
                                {
                                    if (deNoticeAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                            strCustID, strRoomID, Content1.ToString(), Content2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                }
                                break;
                            case ">":
                                {
                                    if (deNoticeAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                            strCustID, strRoomID, Content1.ToString(), Content2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                }
                                break;
                            case "=":
                                {
                                    if (deNoticeAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                            strCustID, strRoomID, Content1.ToString(), Content2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                }
                                break;
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null gives an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #endregion

    }
}
