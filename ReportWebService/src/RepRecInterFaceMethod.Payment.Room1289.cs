/*
 * Builds the paged print data for an arrears notice for one customer and room. It reads the fee
 * rows whose AccountsDueDate falls in the requested range and turns them into display lines in an
 * in-memory table. When strIsComb is "1", it merges runs of adjacent rows for the same item whose
 * periods join end to start. It then sums older arrears due before the range start and splits the
 * lines into pages of five. Each page becomes one ROW element of numbered tags, with totals,
 * prepaid balance and the full signature on the last page only. A page is passed to
 * InsertReportPayment only when the notice's total line amount passes the strCompSymbol/deAmount
 * comparison.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region [已结]催缴通知单

        /// <summary>
        /// 生成【已结】催缴通知单
        /// </summary>
        public void CrePaymentRepName_Room1289(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Empty flag handed to InsertReportPayment. It is set again on every page before any
            // insert, so this starting value is never passed on.
            int tempIsEmpty = 0;

            // Scratch holder for the numbered tag name of each column while a page is written,
            // e.g. "fymc3" for the third line's name.
            string tempszName = "";

            // 往期欠费
            decimal tempTotalAmountOld = 0;

            // Signature text appended to the xqmc tag. On the last page it follows CorpName; on
            // the other pages it stands alone.
            string tempOldInscribeName = strInscribeName;

            // 费用分项
            DataTable tempFeeTable = new DataTable();

            // One row per printed line. All columns are strings because they hold preformatted
            // text: fymc is the cost name and qj the period label. qd/zd are start and end dates,
            // or meter readings for metered items. yl is usage or area, ddj the unit price and je
            // the amount.
            tempFeeTable.Columns.Add("fymc", typeof(string));
            tempFeeTable.Columns.Add("qj", typeof(string));
            tempFeeTable.Columns.Add("qd", typeof(string));
            tempFeeTable.Columns.Add("zd", typeof(string));
            tempFeeTable.Columns.Add("yl", typeof(string));
            tempFeeTable.Columns.Add("ddj", typeof(string));
            tempFeeTable.Columns.Add("je", typeof(string));

            // The IDs are parsed to long and turned back into text, so only the parsed number is
            // concatenated into the SQL filter below, never the caller's raw string.
            string tempSafeCustID = AppGlobal.StrToLong(strCustID).ToString();
            string tempSafeRoomID = AppGlobal.StrToLong(strRoomID).ToString();
            // Doubling every single quote keeps a quote inside a date string from ending the SQL
            // literal it is placed in. A null date becomes an empty string.
            string tempSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string tempSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // The conditions keep rows with IsCharge 0, a positive DebtsAmount and an IsPrec that
            // is null or 0, restricted to this customer and room. Each clause begins with "and".
            string tempWhere = " and IsCharge = 0 ";

            tempWhere = tempWhere + " and CustID = " + tempSafeCustID + " and RoomID= " + tempSafeRoomID + " ";

            tempWhere += " and DebtsAmount > 0 ";

            tempWhere += "  and isnull(IsPrec,0) = 0  ";

            // "2" applies no IsProperty condition at all. Any other value is parsed to an int and
            // matched against IsProperty, with null counted as 0. For example, "1" gives
            // isnull(IsProperty,0) = 1.
            if (IsProperty != "2")
            {
                tempWhere = tempWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Only digits, commas and spaces survive, so "3, 7;x" becomes "3, 7" before it
                // goes into the IN list.
                string tempSafeCostIDs = new string((strCostIDs ?? "").Where(c => char.IsDigit(c) || c == ',' || c == ' ').ToArray());
                tempWhere = tempWhere + " and CostID in ( " + tempSafeCostIDs + ")";
            }

            // BETWEEN includes both ends, so rows due exactly on the start or end date are
            // selected.
            string strjiezhi = "AccountsDueDate between '" + tempSafeStateDate + "' and '" + tempSafeEndDate + "'";
            // With type 2, a row also qualifies when its NewAccountsDuedate falls in the same
            // window, even if its AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                strjiezhi = strjiezhi + " or NewAccountsDuedate between '" + tempSafeStateDate + "' and '" + tempSafeEndDate + "' ";

            }

            // The parentheses matter. SQL binds AND before OR, so without them the
            // NewAccountsDuedate clause would match any row in the window, whatever its customer,
            // room or charge state.
            tempWhere = tempWhere + " and (" + strjiezhi + ")";



            TWBusinRule myRule = new TWBusinRule(LoginSQLConnStr);

            DataTable tempTable = myRule.HSPR_ContributionsFees_Filter(tempWhere);

            // With no matching rows the line table stays empty. The older-arrears query below
            // still runs, but no page is built or stored.
            if (tempTable.Rows.Count > 0)
            {
                string tempszFeeName = "";

                string tempszFeeDueDate = "";
                string tempszFeeStateDate = "";
                string tempszFeeEndDate = "";

                string tempszStanMemo = "";


                // Keys of the current row. All eight of these, plus MeterSign and PerStanAmount,
                // must equal the next row's for the current row to join a run.
                long iCostID = 0;
                long iCustID = 0;
                long iRoomID = 0;
                long iHandID = 0;
                long iIncidentID = 0;
                long iLeaseContID = 0;
                long iContID = 0;

                string tempszMeterSign = "";

                decimal decPerStanAmount = 0;

                string strFeesDueDate = "";

                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";

                decimal deDueAmount = 0;

                //合并数据的，前面对比的记录
                string strFeesStateDateTemp = "";
                // Run accumulators. strFeesStateDateTemp keeps the first start date of the open
                // run and strFeesEndDateTemp the latest end date. strStartDegreeA/strEndDegreeA
                // keep the first and last meter readings, and temAmountA the summed amount. An
                // empty start value means no run is open; all are reset after each emitted line.
                string strFeesEndDateTemp = "";

                string strFeesStateDateA = "";

                string tempMeterSignB = "";

                string strStartDegreeA = "";
                string strEndDegreeA = "";
                decimal deAmountA = 0;

                // Keys of the look-ahead row, filled only in merge mode and compared field by
                // field with the current row's keys.
                long iCostIDA = 0;
                long iCustIDA = 0;
                long iRoomIDA = 0;
                long iHandIDA = 0;

                long tempIncidentIDA = 0;
                long tempLeaseContIDA = 0;
                long tempContIDA = 0;

                decimal tempPerStanAmountB = 0;

                decimal temAmountA = 0;

                // Row count used to wrap the look-ahead index back to 0 after the last row.
                int i = tempTable.Rows.Count;
                // With a single row, the look-ahead would wrap onto the row itself. Forcing
                // strIsComb to "0" sends that row through the unmerged branch instead. Only the
                // local copy of the parameter changes.
                if (tempTable.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // Index of the current row within tempTable. It is advanced at the end of every
                // pass and gives the look-ahead position m + 1.
                int m = 0;
                foreach (DataRow rsProject in tempTable.Rows)
                {
                    iCostID = AppGlobal.StrToLong(rsProject["CostID"].ToString());
                    iCustID = AppGlobal.StrToLong(rsProject["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(rsProject["RoomID"].ToString());
                    iHandID = AppGlobal.StrToLong(rsProject["HandID"].ToString());
                    iIncidentID = AppGlobal.StrToLong(rsProject["IncidentID"].ToString());
                    iLeaseContID = AppGlobal.StrToLong(rsProject["LeaseContID"].ToString());
                    iContID = AppGlobal.StrToLong(rsProject["ContID"].ToString());

                    //解决：系统费用项目不合并金额，解决 系统预期违约订金 合并问题
                    decPerStanAmount = AppGlobal.StrToDec(rsProject["PerStanAmount"].ToString());
                    // An empty MeterSign marks an item billed by date period. A non-empty one
                    // makes merged lines show start and end readings instead of dates.
                    tempszMeterSign = rsProject["MeterSign"].ToString();

                    // StanMemo is a keyed text read through GetStanMemoValue. This method pulls
                    // StartDegree, EndDegree, Dosage, Price, Num and StanAmount from it.
                    tempszStanMemo = rsProject["StanMemo"].ToString();


                    tempszFeeName = rsProject["CostName"].ToString();

                    tempszFeeDueDate = rsProject["FeesDueDate"].ToString();

                    //开始日期
                    tempszFeeStateDate = AppGlobal.StrDateToDate(rsProject["FeesStateDate"].ToString());

                    //截止日期
                    tempszFeeEndDate = AppGlobal.StrDateToDate(rsProject["FeesEndDate"].ToString());

                    //起度，止度，用量
                    strStartDegree = AppGlobal.GetStanMemoValue(tempszStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(tempszStanMemo, "EndDegree");

                    strDosage = AppGlobal.GetStanMemoValue(tempszStanMemo, "Dosage");

                    // When FeesDueDate is empty, strFeesDueDate keeps the label formatted for an
                    // earlier row, or stays empty if no earlier row had a due date.
                    if (tempszFeeDueDate != "")
                    {
                        strFeesDueDate = AppGlobal.StrToDate(tempszFeeDueDate).ToString("yyyy年MM月");
                    }

                    // The printed amount is DueAmount, although rows were selected on DebtsAmount
                    // > 0.
                    deDueAmount = AppGlobal.StrToDec(rsProject["DueAmount"].ToString());

                    // Copy of this row's amount that is added into temAmountA whenever the row
                    // joins or closes a run.
                    deAmountA = deDueAmount;

                    if (strIsComb == "1")
                    {
                        // This looks one row ahead. On the last row, k wraps to 0 so a row can be
                        // read, but the last row always closes its run.
                        int k = m + 1;
                        if (k >= i)
                        {
                            k = 0;
                        }
                        // Row that the current row is compared with. On the last pass this is row
                        // 0, which the k != 0 tests below reject as a continuation.
                        DataRow rsProjectA = tempTable.Rows[k];

                        iCostIDA = AppGlobal.StrToLong(rsProjectA["CostID"].ToString());
                        iCustIDA = AppGlobal.StrToLong(rsProjectA["CustID"].ToString());
                        iRoomIDA = AppGlobal.StrToLong(rsProjectA["RoomID"].ToString());
                        iHandIDA = AppGlobal.StrToLong(rsProjectA["HandID"].ToString());

                        tempIncidentIDA = AppGlobal.StrToLong(rsProjectA["IncidentID"].ToString());
                        tempLeaseContIDA = AppGlobal.StrToLong(rsProjectA["LeaseContID"].ToString());
                        tempContIDA = AppGlobal.StrToLong(rsProjectA["ContID"].ToString());
                        tempPerStanAmountB = AppGlobal.StrToDec(rsProjectA["PerStanAmount"].ToString());

                        tempMeterSignB = rsProjectA["MeterSign"].ToString();


                        //开始日期
                        strFeesStateDateA = AppGlobal.StrDateToDate(rsProjectA["FeesStateDate"].ToString());

                        //截止日期

                        if ((iCostIDA == iCostID) && (iCustIDA == iCustID) && (iRoomIDA == iRoomID)
                            && (iHandIDA == iHandID) && (tempMeterSignB == tempszMeterSign) && (iIncidentID == tempIncidentIDA)
                            && (iLeaseContID == tempLeaseContIDA) && (iContID == tempContIDA)
                            && (decPerStanAmount == tempPerStanAmountB)
                            )
                        {
                            // Both halves below apply the same continuity test. They differ only
                            // in which inner branch builds the emitted line: dates and area for
                            // unmetered items, readings for metered ones.
                            if (tempszMeterSign == "")
                            {
                                // A run continues when the next row starts on the current row's
                                // end date or on the day after it. Example: two rows of 100 each,
                                // the second starting the day after the first ends. Pass 0 opens a
                                // run holding 100 and emits nothing. On pass 1 the look-ahead
                                // wraps to 0, so one line is emitted spanning both periods with je
                                // 200.
                                if (k != 0 && ((AppGlobal.StrToDate(tempszFeeEndDate) == AppGlobal.StrToDate(strFeesStateDateA))
                                    || (AppGlobal.StrToDate(tempszFeeEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDateA))))
                                {
                                    // Only the first row of a run sets the start date; later rows
                                    // only move the end date forward.
                                    if (strFeesStateDateTemp == "")
                                    {
                                        strFeesStateDateTemp = tempszFeeStateDate;
                                    }
                                    strFeesEndDateTemp = tempszFeeEndDate;

                                    if (strStartDegreeA == "")
                                    {
                                        strStartDegreeA = strStartDegree;
                                    }
                                    strEndDegreeA = strEndDegree;

                                    // The run stays open: the amount is added, but no line is
                                    // written until a row that does not continue it.
                                    temAmountA = temAmountA + deAmountA;
                                }
                                else
                                {
                                    //进行累加的方式
                                    if (strFeesStateDateTemp == "")
                                    {

                                        //解决：费用的开始时间 有时候为空，导致时间空
                                        strFeesStateDateTemp = tempszFeeStateDate;
                                    }
                                    strFeesEndDateTemp = tempszFeeEndDate;

                                    if (strStartDegreeA == "")
                                    {
                                        strStartDegreeA = strStartDegree;
                                    }
                                    strEndDegreeA = strEndDegree;

                                    temAmountA = temAmountA + deAmountA;


                                    // The run closes with the current row included. The emitted
                                    // line carries the run's first start, last end and summed
                                    // amount.
                                    DataRow tempFeeRow = tempFeeTable.NewRow();

                                    tempFeeRow["fymc"] = tempszFeeName;
                                    // Default period label: the due month of the current row, as
                                    // "yyyy年MM月". Date-based lines overwrite it below; metered
                                    // lines keep it.
                                    tempFeeRow["qj"] = strFeesDueDate;

                                    if (tempszMeterSign != "")
                                    {
                                        tempFeeRow["qd"] = strStartDegreeA;
                                        tempFeeRow["zd"] = strEndDegreeA;
                                        // Usage is the run's last end reading minus its first
                                        // start reading, e.g. readings 120 then 150 give 30. It is
                                        // not the sum of the rows' Dosage values.
                                        tempFeeRow["yl"] = (AppGlobal.StrToDec(strEndDegreeA) - AppGlobal.StrToDec(strStartDegreeA)).ToString();
                                        tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "Price");

                                    }
                                    else
                                    {
                                        tempFeeRow["qd"] = strFeesStateDateTemp;
                                        tempFeeRow["zd"] = strFeesEndDateTemp;

                                        // If CompDateMonth returns a positive value for the run's
                                        // start and end, the label is a range "yy.M-yy.M".
                                        // Otherwise it is the start year and end month as "yy.M".
                                        // Substring(2, 2) keeps the last two digits of a
                                        // four-digit year.
                                        if (AppGlobal.CompDateMonth(strFeesStateDateTemp, strFeesEndDateTemp) > 0)
                                        {
                                            tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDateTemp).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                        }
                                        else
                                        {
                                            tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "."
                                                + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                        }
                                        // An empty Num leaves yl unassigned. The DBNull it then
                                        // holds prints as an empty string when pages are written.
                                        string strNum = AppGlobal.GetStanMemoValue(tempszStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            // For community "100022" the area cell is left blank.
                                            // Every other community shows Num with "㎡" appended.
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                tempFeeRow["yl"] = strNum;
                                            }
                                            else
                                            {
                                                tempFeeRow["yl"] = "";
                                            }
                                        }
                                        tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "StanAmount");
                                    }

                                    // Line amount is the summed DueAmount of every row in the run,
                                    // including the current one.
                                    tempFeeRow["je"] = temAmountA.ToString();


                                    tempFeeTable.Rows.Add(tempFeeRow);
                                    // AcceptChanges only marks the added row as unchanged. It does
                                    // not alter any value read when the pages are built.
                                    tempFeeTable.AcceptChanges();

                                    // Clearing the accumulators makes the next row start a fresh
                                    // run with its own dates, readings and amount.
                                    strFeesStateDateTemp = "";
                                    strFeesEndDateTemp = "";

                                    strStartDegreeA = "";
                                    strEndDegreeA = "";

                                    temAmountA = 0;
                                }
                            }
                            else
                            {
                                // Same continuity rule as the unmetered branch: the next row must
                                // start on the current end date or the day after, and a wrapped
                                // look-ahead (k == 0) always closes the run.
                                if (k != 0 && ((AppGlobal.StrToDate(tempszFeeEndDate) == AppGlobal.StrToDate(strFeesStateDateA))
                                   || (AppGlobal.StrToDate(tempszFeeEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDateA))))
                                {
                                    if (strFeesStateDateTemp == "")
                                    {
                                        strFeesStateDateTemp = tempszFeeStateDate;
                                    }
                                    strFeesEndDateTemp = tempszFeeEndDate;

                                    if (strStartDegreeA == "")
                                    {
                                        strStartDegreeA = strStartDegree;
                                    }
                                    strEndDegreeA = strEndDegree;

                                    // The metered run keeps its first start reading in
                                    // strStartDegreeA and updates strEndDegreeA, so the line
                                    // closing the run shows the full reading span.
                                    temAmountA = temAmountA + deAmountA;
                                }
                                else
                                {
                                    //进行累加的方式
                                    if (strFeesStateDateTemp == "")
                                    {
                                        strFeesStateDateTemp = tempszFeeStateDate;
                                    }
                                    strFeesEndDateTemp = tempszFeeEndDate;

                                    if (strStartDegreeA == "")
                                    {
                                        strStartDegreeA = strStartDegree;
                                    }
                                    strEndDegreeA = strEndDegree;

                                    temAmountA = temAmountA + deAmountA;


                                    // Closing a metered run. The inner meter test below is true
                                    // here, so qd/zd get readings and qj keeps the due-month
                                    // label.
                                    DataRow tempFeeRow = tempFeeTable.NewRow();

                                    tempFeeRow["fymc"] = tempszFeeName;
                                    tempFeeRow["qj"] = strFeesDueDate;

                                    if (tempszMeterSign != "")
                                    {
                                        tempFeeRow["qd"] = strStartDegreeA;
                                        tempFeeRow["zd"] = strEndDegreeA;
                                        // Usage is again end minus start reading of the whole run,
                                        // not the Dosage stored on any single row.
                                        tempFeeRow["yl"] = (AppGlobal.StrToDec(strEndDegreeA) - AppGlobal.StrToDec(strStartDegreeA)).ToString();
                                        tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "Price");

                                    }
                                    else
                                    {
                                        tempFeeRow["qd"] = strFeesStateDateTemp;
                                        tempFeeRow["zd"] = strFeesEndDateTemp;

                                        if (AppGlobal.CompDateMonth(strFeesStateDateTemp, strFeesEndDateTemp) > 0)
                                        {
                                            tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDateTemp).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                        }
                                        else
                                        {
                                            tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "."
                                                + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                        }
                                        string strNum = AppGlobal.GetStanMemoValue(tempszStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                tempFeeRow["yl"] = strNum;
                                            }
                                            else
                                            {
                                                tempFeeRow["yl"] = "";
                                            }
                                        }

                                        // StanAmount from the current row's StanMemo is the
                                        // printed unit price. The unmetered inner branch is
                                        // skipped in this half because MeterSign is non-empty.
                                        tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "StanAmount");
                                    }

                                    tempFeeRow["je"] = temAmountA.ToString();


                                    tempFeeTable.Rows.Add(tempFeeRow);
                                    tempFeeTable.AcceptChanges();

                                    strFeesStateDateTemp = "";
                                    strFeesEndDateTemp = "";

                                    strStartDegreeA = "";
                                    strEndDegreeA = "";

                                    temAmountA = 0;
                                }
                            }
                        }
                        else
                        {
                            // The next row differs in at least one key, so the current row ends
                            // its run here. If no run was open, the line holds only this row's own
                            // values.
                            if (strFeesStateDateTemp == "")
                            {
                                strFeesStateDateTemp = tempszFeeStateDate;
                            }
                            strFeesEndDateTemp = tempszFeeEndDate;

                            temAmountA = temAmountA + deAmountA;

                            if (strStartDegreeA == "")
                            {
                                strStartDegreeA = strStartDegree;
                            }
                            strEndDegreeA = strEndDegree;

                            DataRow tempFeeRow = tempFeeTable.NewRow();

                            tempFeeRow["fymc"] = tempszFeeName;

                            // Unlike the matching branch, the period label here is built from the
                            // run's dates for both metered and unmetered lines. A metered line
                            // therefore gets "yy.M" text rather than the due-month label.
                            if (AppGlobal.CompDateMonth(strFeesStateDateTemp, strFeesEndDateTemp) > 0)
                            {
                                tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDateTemp).Month.ToString()
                                    + "-" + AppGlobal.StrToDate(strFeesEndDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                            }
                            else
                            {
                                tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "."
                                    + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                            }
                            if (tempszMeterSign != "")
                            {
                                tempFeeRow["qd"] = strStartDegreeA;
                                tempFeeRow["zd"] = strEndDegreeA;
                                // Readings span of the closing run; with a single row it is that
                                // row's end reading minus its start reading.
                                tempFeeRow["yl"] = (AppGlobal.StrToDec(strEndDegreeA) - AppGlobal.StrToDec(strStartDegreeA)).ToString();
                                tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "Price");

                            }
                            else
                            {
                                tempFeeRow["qd"] = strFeesStateDateTemp;
                                tempFeeRow["zd"] = strFeesEndDateTemp;

                                // Recomputes the same label as above for unmetered lines, so the
                                // result is unchanged.
                                if (AppGlobal.CompDateMonth(strFeesStateDateTemp, strFeesEndDateTemp) > 0)
                                {
                                    tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDateTemp).Month.ToString()
                                        + "-" + AppGlobal.StrToDate(strFeesEndDateTemp).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                }
                                else
                                {
                                    tempFeeRow["qj"] = AppGlobal.StrToDate(strFeesStateDateTemp).Year.ToString().Substring(2, 2) + "."
                                        + AppGlobal.StrToDate(strFeesEndDateTemp).Month.ToString();
                                }

                                string strNum = AppGlobal.GetStanMemoValue(tempszStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        tempFeeRow["yl"] = strNum;
                                    }
                                    else
                                    {
                                        tempFeeRow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Without a Num value, the usage cell is set to an explicit
                                    // empty string.
                                    tempFeeRow["yl"] = "";
                                }
                                tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "StanAmount");
                            }

                            // Amount of the closed run, or just this row's DueAmount when no
                            // earlier row joined it.
                            tempFeeRow["je"] = temAmountA.ToString();
                            tempFeeTable.Rows.Add(tempFeeRow);
                            tempFeeTable.AcceptChanges();

                            strFeesStateDateTemp = "";
                            strFeesEndDateTemp = "";

                            strStartDegreeA = "";
                            strEndDegreeA = "";
                            temAmountA = 0;
                        }

                        // Look-ahead values are cleared after each pass. They are all read again
                        // from the next look-ahead row on the following pass.
                        iCostIDA = 0;
                        iCustIDA = 0;
                        iRoomIDA = 0;
                        iHandIDA = 0;

                        tempMeterSignB = "";

                        strFeesStateDateA = "";
                    }
                    else
                    {
                        // Unmerged mode: exactly one line per fee row, showing the row's own
                        // values.
                        DataRow tempFeeRow = tempFeeTable.NewRow();

                        tempFeeRow["fymc"] = tempszFeeName;

                        if (tempszFeeEndDate != "")
                        {
                            // Label "yy年M月" from the row's end date. When the end date is empty,
                            // it falls back to the due date.
                            tempFeeRow["qj"] = AppGlobal.StrToDate(tempszFeeEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tempszFeeEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            tempFeeRow["qj"] = AppGlobal.StrToDate(tempszFeeDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tempszFeeDueDate).Month.ToString() + "月";
                        }

                        if (tempszMeterSign != "")
                        {
                            tempFeeRow["qd"] = strStartDegree;
                            tempFeeRow["zd"] = strEndDegree;
                            // Usage is the Dosage stored in StanMemo, not a difference of readings
                            // as in merged lines.
                            tempFeeRow["yl"] = strDosage;
                            tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "Price");

                        }
                        else
                        {
                            tempFeeRow["qd"] = tempszFeeStateDate;
                            tempFeeRow["zd"] = tempszFeeEndDate;

                            // Recomputes the same label as above, so unmetered lines get the
                            // identical value.
                            if (tempszFeeEndDate != "")
                            {
                                tempFeeRow["qj"] = AppGlobal.StrToDate(tempszFeeEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tempszFeeEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                tempFeeRow["qj"] = AppGlobal.StrToDate(tempszFeeDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tempszFeeDueDate).Month.ToString() + "月";
                            }

                            string strNum = AppGlobal.GetStanMemoValue(tempszStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    tempFeeRow["yl"] = strNum;
                                }
                                else
                                {
                                    tempFeeRow["yl"] = "";
                                }
                            }
                            else
                            {
                                tempFeeRow["yl"] = "";
                            }
                            tempFeeRow["ddj"] = AppGlobal.GetStanMemoValue(tempszStanMemo, "StanAmount");
                        }

                        // The row's own DueAmount; nothing is summed in this mode.
                        tempFeeRow["je"] = deDueAmount.ToString();
                        tempFeeTable.Rows.Add(tempFeeRow);
                        tempFeeTable.AcceptChanges();
                    }
                    m = m + 1;
                }
            }

            // Older arrears: unpaid rows for the same customer and room due strictly before the
            // range start.
            string strWhere = " and IsCharge = 0 ";

            strWhere = strWhere + " and CustID = " + tempSafeCustID + " and RoomID= " + tempSafeRoomID + " ";

            strWhere += " and DebtsAmount > 0 ";

            // This query applies no IsProperty, CostID or NewAccountsDuedate conditions, so it
            // sums arrears of every item due before the range.
            strWhere = strWhere + " and AccountsDueDate < '" + tempSafeStateDate + "' ";

            strWhere += "  and isnull(IsPrec,0) = 0  ";
            // The filter travels to HSPR_Fees_Base_Filter in the SQLEx property of rsFee, which is
            // passed by reference.
            TbHSPRFees rsFee = new TbHSPRFees();
            rsFee.SQLEx = strWhere;
            DataTable dtFees = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref rsFee);
            if (dtFees.Rows.Count > 0)
            {
                for (int i = 0; i < dtFees.Rows.Count; i++)
                {
                    // With no earlier rows, tempTotalAmountOld stays 0, and qqqf and ljyj then
                    // show only the current amounts.
                    tempTotalAmountOld = tempTotalAmountOld + AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // No lines means no pages, so nothing is inserted even when older arrears exist.
            if (tempFeeTable.Rows.Count > 0)
            {
                int totalPage = 0;
                //每5条数据做一次循环
                if (tempFeeTable.Rows.Count % 5 == 0)
                {
                    // Ceiling division into pages of five: 10 lines give 2 pages, while 12 lines
                    // give 12 / 5 + 1 = 3 pages of 5, 5 and 2 lines.
                    totalPage = tempFeeTable.Rows.Count / 5;
                }
                else
                {
                    totalPage = tempFeeTable.Rows.Count / 5 + 1;
                }

                // This total is declared outside the page loop, so it keeps growing from page to
                // page. On page 2 it holds the amounts of pages 1 and 2, and that value is what
                // gets printed.
                decimal deTotalAmount = 0;

                // The condition is tested against the line total of the whole notice, so every
                // page of a notice is stored or none is.
                decimal deNoticeTotal = 0;
                for (int iRow = 0; iRow < tempFeeTable.Rows.Count; iRow++)
                {
                    // Total of every line's je across all pages. It is used only by the store
                    // condition at the end.
                    deNoticeTotal = deNoticeTotal + AppGlobal.StrToDec(tempFeeTable.Rows[iRow]["je"].ToString());
                }


                for (int iPage = 0; iPage < totalPage; iPage++)
                {

                    // Exclusive end of this page's slice. Example with 12 lines: page 1 covers
                    // indexes 5 to 9, and page 2 is clamped from 15 to 12, covering indexes 10 and
                    // 11.
                    int endRow = (iPage + 1) * 5;
                    int rowNum = 0;
                    StringBuilder szPage = new StringBuilder("");
                    StringBuilder szData = new StringBuilder("");

                    // Reset per page, then filled from the prepaid account query below; it stays 0
                    // when that query returns no rows.
                    decimal dePrecAmount = 0;

                    if (endRow >= tempFeeTable.Rows.Count)
                    {
                        endRow = tempFeeTable.Rows.Count;
                    }

                    //内容开始 行

                    #region  生成内容的页面
                    szPage.Append("<ROW>");
                    // Customer name and room sign come from the first fee row. tempTable always
                    // has rows here, because fee lines are produced only from its rows.
                    szPage.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(tempTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(tempTable.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                    // fyqj shows the requested range as given by the caller, not the dates of the
                    // printed lines.
                    szPage.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    // rowNum numbers the tags 1 to 5 within the page, independent of the line's
                    // index in the whole table.
                    for (int i = iPage * 5; i < endRow; i++)
                    {
                        rowNum = rowNum + 1;

                        tempszName = "fymc" + rowNum.ToString();
                        // SecurityElement.Escape turns characters such as <, > and & into
                        // entities, so a cost name containing them does not break the ROW markup.
                        szPage.Append("<" + tempszName + ">" + System.Security.SecurityElement.Escape(tempFeeTable.Rows[i]["fymc"].ToString()) + "</" + tempszName + ">");

                        tempszName = "qj" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["qj"].ToString() + "</" + tempszName + ">");

                        tempszName = "qd" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["qd"].ToString() + "</" + tempszName + ">");

                        tempszName = "zd" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["zd"].ToString() + "</" + tempszName + ">");

                        tempszName = "yl" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["yl"].ToString() + "</" + tempszName + ">");

                        tempszName = "dj" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["ddj"].ToString() + "</" + tempszName + ">");

                        tempszName = "je" + rowNum.ToString();
                        szPage.Append("<" + tempszName + ">" + tempFeeTable.Rows[i]["je"].ToString() + "</" + tempszName + ">");

                        // Adds to the total that carries across pages; it is printed only on the
                        // last page.
                        deTotalAmount = deTotalAmount + AppGlobal.StrToDec(tempFeeTable.Rows[i]["je"].ToString());
                    }

                    // Inside this block the line count is always above zero, so the empty flag
                    // passed on is 0.
                    if (tempFeeTable.Rows.Count > 0)
                    {
                        tempIsEmpty = 0;
                    }
                    else
                    {
                        tempIsEmpty = 1;
                    }

                    // Pads the page to five slots so every ROW has tags 1 to 5. A page with 2
                    // lines gets empty tags for slots 3, 4 and 5.
                    for (int i = rowNum + 1; i <= 5; i++)
                    {
                        tempszName = "fymc" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "qj" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "qd" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "zd" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "yl" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "dj" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");

                        tempszName = "je" + i.ToString();
                        szPage.Append("<" + tempszName + "></" + tempszName + ">");


                    }

                    // 预存余额
                    DataTable rstTransfer = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    // Prepaid balance is the PrecAmount of the first returned row, or 0 if there
                    // is none. It is queried again on each page with the same arguments.
                    if (rstTransfer.Rows.Count > 0)
                    {
                        dePrecAmount = AppGlobal.StrToDec(rstTransfer.Rows[0]["PrecAmount"].ToString());
                    }

                    // A one-page notice and the last page of a longer one write the same block.
                    // Example: lines totalling 300 with older arrears 50 print bcyj 300, qqqf 50
                    // and ljyj 350.
                    if (totalPage == 1)
                    {
                        decimal deLastAmount = 0;
                        deLastAmount = deTotalAmount + tempTotalAmountOld;
                        szPage.Append("<bcyj>" + deTotalAmount + "</bcyj>");
                        szPage.Append("<bcyjdx>" + deTotalAmount + "</bcyjdx>");
                        szPage.Append("<qqqf>" + tempTotalAmountOld + "</qqqf>");
                        szPage.Append("<ljyj>" + deLastAmount.ToString() + "</ljyj>");
                        szPage.Append("<yjye>" + dePrecAmount + "</yjye>");
                        szPage.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // The last page's signature combines CorpName and the inscription name,
                        // separated by a space.
                        szPage.Append("<xqmc>" + CorpName + " " + tempOldInscribeName + "</xqmc>");
                        // The print date is the server's current date, formatted by the current
                        // culture's short date pattern.
                        szPage.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else if (iPage + 1 == totalPage)
                    {
                        decimal deLastAmount = 0;
                        deLastAmount = deTotalAmount + tempTotalAmountOld;

                        szPage.Append("<bcyj>" + deTotalAmount + "</bcyj>");
                        szPage.Append("<bcyjdx>" + deTotalAmount + "</bcyjdx>");
                        szPage.Append("<qqqf>" + tempTotalAmountOld + "</qqqf>");
                        szPage.Append("<ljyj>" + deLastAmount.ToString() + "</ljyj>");
                        szPage.Append("<yjye>" + dePrecAmount + "</yjye>");
                        szPage.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        szPage.Append("<xqmc>" + CorpName + " " + tempOldInscribeName + "</xqmc>");
                        szPage.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // Pages before the last carry empty total tags. Their signature is the
                        // inscription name only, without CorpName.
                        szPage.Append("<bcyj></bcyj>");
                        szPage.Append("<bcyjdx></bcyjdx>");
                        szPage.Append("<qqqf></qqqf>");
                        szPage.Append("<ljyj></ljyj>");
                        szPage.Append("<yjye></yjye>");
                        szPage.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        szPage.Append("<xqmc>" + tempOldInscribeName + "</xqmc>");
                        szPage.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    szPage.Append("</ROW>");

                    #endregion





                    tempTable.Dispose();

                    // Each page is stored on its own, and only if the whole notice meets the
                    // condition. A symbol not listed below stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" lead to an insert, each comparing
                        // deNoticeTotal with deAmount.
                        switch (strCompSymbol)
                        {

                            case "<>":
                                {

                                    // 不等于
                                    if (deNoticeTotal != deAmount)
                                    {
                                        // The insert receives the page markup and the caller's
                                        // original date and ID strings, not the escaped copies
                                        // used in SQL. The empty flag passed is 0.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                            UserCode, strCustID, strRoomID, szPage.ToString(), szData.ToString(),
                                            tempIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">=":
                                {   //大于等于

                                    // Example: with ">=", deAmount 300 and a notice total of 350,
                                    // every page of the notice is inserted; with a total of 250,
                                    // none is.
                                    if (deNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                            UserCode, strCustID, strRoomID, szPage.ToString(), szData.ToString(),
                                            tempIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">":
                                {   // 大于
                                    if (deNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                            UserCode, strCustID, strRoomID, szPage.ToString(), szData.ToString(),
                                            tempIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case "=":
                                {    //等于
                                    // Exact decimal equality: a notice total of 300.00 matches a
                                    // deAmount of 300, because decimal comparison ignores trailing
                                    // zeros.
                                    if (deNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                              UserCode, strCustID, strRoomID, szPage.ToString(), szData.ToString(),
                                              tempIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                        }

                    }


                }
            }
        }
        #endregion
    }
}
