/*
 * Builds the paged print rows of a payment notice for one customer and hands each page to
 * InsertReportPayment. A SQL fragment selects unpaid fee rows in the requested due-date window.
 * Those rows become lines in a local TempTable, and when merging is on, consecutive periods of one
 * fee are folded together through run accumulators that carry over between loop passes. A second
 * query sums older arrears, and the prepaid balance is read for each page. Lines are cut into
 * fixed-size pages, each written as one ROW element. Two near-copies of this flow exist, chosen by
 * community id.
 */
using System.Data;
using System;
using System.Text;
using BusinessRule;

using DBComTables.Charges;


namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the printable payment-notice records for one customer. Unpaid, non-prepaid fees
        /// in the chosen period become table lines, and consecutive periods of the same fee may be
        /// merged. The lines are cut into pages, and each page is saved through InsertReportPayment
        /// when the notice's total amount passes the comparison given by strCompSymbol and deAmount.
        /// </summary>
        public void CrePaymentRepName_Room1241(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // The two period dates are pasted into SQL text below inside single quotes, so each
            // quote is doubled to keep the literal closed. A null date is left as it is and ends
            // up as an empty literal in the filter.
            if (FeesStateDate != null)
            {
                FeesStateDate = FeesStateDate.Replace("'", "''");
            }
            if (FeesEndDate != null)
            {
                FeesEndDate = FeesEndDate.Replace("'", "''");
            }
            // Each comma-separated cost id is reduced to a number through StrToLong, so the later
            // "CostID in (...)" clause only ever holds digits. For example, " 12, 7 ,x" becomes
            // "12,7,0" if StrToLong yields 0 for text it cannot parse.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strCostIDs = string.Join(",", Array.ConvertAll(strCostIDs.Split(','), id => AppGlobal.StrToLong(id.Trim()).ToString()));
            }

            // These three community ids print a fixed organisation name in the signature instead
            // of the caller's CorpName.
            if (strCommID == "124105" || strCommID == "124106" || strCommID == "124107")
            {
                // CorpName is printed only in the xqmc signature tag, and only on the single or
                // last page of a notice. The override therefore shows only there, and intermediate
                // pages are unaffected by it.
                CorpName = "示范社区服务中心";
            }
            // Community 124107 has its own layout with 5 lines per page and "yy.M" period labels.
            // Every other community uses the branch below, with 6 lines per page and "from 到 to"
            // labels.
            if (strCommID == "124107")
            {
                // iIsEmpty is declared without a value. It is set on each page before it is passed
                // to InsertReportPayment, and the compiler's definite-assignment check depends on
                // both arms of that page-level if/else assigning it.
                int iIsEmpty;
                string Field = "";
                // PreAmount collects the earlier-arrears total from the second query. It stays 0
                // when that query returns no rows, and it is added unchanged to the total on the
                // single or last page.
                decimal PreAmount;
                PreAmount = 0;
                string Inscribe = strInscribeName;
                // TempTable holds one row per printed line, and all seven columns are strings.
                // Amounts are stored as decimal text and parsed back with StrToDec when page
                // totals are taken. The column names become the tag stems of the page XML, except
                // ddj, which is written under the shorter tag dj.
                DataTable TempTable = new DataTable();
                TempTable.Columns.Add("fymc", typeof(string));// fee project name
                TempTable.Columns.Add("qj", typeof(string));// fee period 
                TempTable.Columns.Add("qd", typeof(string));// startDegree
                TempTable.Columns.Add("zd", typeof(string));// endDegree
                TempTable.Columns.Add("yl", typeof(string));// dosage
                TempTable.Columns.Add("ddj", typeof(string));// price       
                TempTable.Columns.Add("je", typeof(string));// amount
                // Selects fee rows that are uncharged, still owing, not prepaid and belong to this
                // customer. A room id of 0, or one that does not parse, leaves the room filter out
                // and covers all of the customer's rooms.
                string TempPaySQL = " and IsCharge = 0 ";
                // Every piece of this fragment starts with " and ", so it only reads as SQL when
                // appended after an existing condition. Each id goes through StrToLong, so the
                // customer and room conditions always hold plain numbers.
                TempPaySQL = TempPaySQL + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
                if (AppGlobal.StrToLong(strRoomID) != 0)
                {
                    TempPaySQL = TempPaySQL + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                TempPaySQL += " and DebtsAmount > 0 ";
                TempPaySQL += "  and isnull(IsPrec,0) = 0  ";
                // An IsProperty value of "2" means no property filter at all. Any other value is
                // matched against IsProperty, with null counted as 0.
                if (IsProperty != "2")
                {
                    TempPaySQL = TempPaySQL + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                // When strCostIDs is empty or null, no cost filter is added.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    TempPaySQL = TempPaySQL + " and CostID in ( " + strCostIDs + ")";
                }
                // BETWEEN includes both bounds, so a fee due exactly on FeesStateDate or on
                // FeesEndDate is selected. The dates are inserted as the caller wrote them, apart
                // from the doubled quotes.
                string StrFeesDueDate = " AccountsDueDate between '" + FeesStateDate + "' and '" + FeesEndDate + "'";
                // Due-date type 2 also accepts rows whose NewAccountsDuedate lies in the period.
                // The OR is placed inside parentheses so it cannot escape the AND conditions built
                // above it.
                if (iFeesDueDateType == 2)
                {
                    StrFeesDueDate = StrFeesDueDate + " or NewAccountsDuedate between '" + FeesStateDate + "' and '" + FeesEndDate + "' ";
                }
                TempPaySQL = TempPaySQL + " and (" + StrFeesDueDate + ")";
                // The rows returned here must carry every column read below, including CostID,
                // CustID, RoomID, HandID, IncidentID, LeaseContID, ContID, PerStanAmount,
                // MeterSign, StanMemo, CostName, the three date columns, DueAmount, CustName and
                // RoomSign. Indexing a DataRow by a missing column name throws.
                DataTable tempFilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(TempPaySQL);
                // When no fee row matches, TempTable stays empty. The arrears query still runs,
                // but the page block is skipped, so nothing is saved for this customer.
                if (tempFilterTable.Rows.Count > 0)
                {
                    string FeesName = "";
                    string FeesDueDate = "";
                    string FeesStateDate1 = "";
                    string FeesEndDate1 = "";
                    string StartDegree = "";
                    string EndDegree = "";
                    string Dosage = "";
                    // Variables ending in 1 describe the current row, and those ending in 2
                    // describe the row it is compared with. Together the seven ids, the meter sign
                    // and the unit price decide whether two rows belong to the same fee.
                    long iTempCostID1 = 0;
                    long iTempCustID1 = 0;
                    long iTempRoomID1 = 0;
                    long iTempHandID1 = 0;
                    long iTempInciID1 = 0;
                    long iTempRentID1 = 0;
                    long iTempContID1 = 0;
                    string EMeterSign1 = "";
                    decimal dPerPrice1;
                    dPerPrice1 = 0;
                    decimal dTempDueAmount;
                    dTempDueAmount = 0;
                    decimal dTempUsdAmount;
                    dTempUsdAmount = 0;
                    decimal dTempSumAmount;
                    dTempSumAmount = 0;
                    // CrePFromDate, CrePToDate, StartDegree1, EndDegree1 and dTempSumAmount are
                    // the open run's accumulators. They are declared outside the loop so they
                    // survive between rows, and every path that writes a merged line resets them
                    // to empty or 0.
                    string CrePFromDate = "";
                    string CrePToDate = "";
                    string StartDegree1 = "";
                    string EndDegree1 = "";
                    long iTempCostID2 = 0;
                    long iTempCustID2 = 0;
                    long iTempRoomID2 = 0;
                    long iTempHandID2 = 0;
                    long iTempInciID2 = 0;
                    long iTempRentID2 = 0;
                    long iTempContID2 = 0;
                    decimal dPerPrice2;
                    dPerPrice2 = 0;
                    string EMeterSign2 = "";
                    string TStanMemo = "";
                    string NextFeesStateDate = "";
                    // StrPeroid is only overwritten when a row has a due date. A row with an empty
                    // FeesDueDate therefore inherits the previous row's label, and the very first
                    // row then gets an empty label.
                    string StrPeroid = "";
                    string Num = "";
                    int Count = tempFilterTable.Rows.Count;
                    // With a single row there is no neighbour to merge with, so merging is
                    // switched off for this call.
                    if (tempFilterTable.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    int ind = 0;
                    // This loop depends on the filter's row order. A merged run only forms when
                    // rows of the same fee arrive next to each other, with each period following
                    // the previous one.
                    foreach (DataRow rTemp in tempFilterTable.Rows)
                    {
                        // Each id cell goes through ToString before StrToLong. A DBNull cell
                        // becomes an empty string, and the comparison below treats two such cells
                        // alike because both are converted the same way.
                        iTempCostID1 = AppGlobal.StrToLong(rTemp["CostID"].ToString());
                        iTempCustID1 = AppGlobal.StrToLong(rTemp["CustID"].ToString());
                        iTempRoomID1 = AppGlobal.StrToLong(rTemp["RoomID"].ToString());
                        iTempHandID1 = AppGlobal.StrToLong(rTemp["HandID"].ToString());
                        iTempInciID1 = AppGlobal.StrToLong(rTemp["IncidentID"].ToString());
                        iTempRentID1 = AppGlobal.StrToLong(rTemp["LeaseContID"].ToString());
                        iTempContID1 = AppGlobal.StrToLong(rTemp["ContID"].ToString());
                        // The unit price is compared as an exact decimal. Rows whose PerStanAmount
                        // differs by any amount, even in a trailing decimal place, are never
                        // merged.
                        dPerPrice1 = AppGlobal.StrToDec(rTemp["PerStanAmount"].ToString());
                        EMeterSign1 = rTemp["MeterSign"].ToString();
                        TStanMemo = rTemp["StanMemo"].ToString();
                        FeesName = rTemp["CostName"].ToString();
                        FeesDueDate = rTemp["FeesDueDate"].ToString();
                        // StrDateToDate yields strings. These are tested against "" for the run
                        // start, printed as they are in the qd and zd columns, and parsed again
                        // with StrToDate wherever dates are compared or labels are built.
                        FeesStateDate1 = AppGlobal.StrDateToDate(rTemp["FeesStateDate"].ToString());
                        FeesEndDate1 = AppGlobal.StrDateToDate(rTemp["FeesEndDate"].ToString());
                        // StanMemo is read by key through GetStanMemoValue. The meter readings and
                        // Dosage are taken here for every row, and Price, Num or StanAmount are
                        // taken later, when a line is written.
                        StartDegree = AppGlobal.GetStanMemoValue(TStanMemo, "StartDegree");
                        EndDegree = AppGlobal.GetStanMemoValue(TStanMemo, "EndDegree");
                        Dosage = AppGlobal.GetStanMemoValue(TStanMemo, "Dosage");
                        if (FeesDueDate != "")
                        {
                            // In this layout, StrPeroid survives onto a printed line only in the
                            // meter arm of a matched run. Every other line path overwrites qj with
                            // a yy.M or yy年M月 label.
                            StrPeroid = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                        }
                        dTempDueAmount = AppGlobal.StrToDec(rTemp["DueAmount"].ToString());
                        // Line amounts sum DueAmount, while the arrears figure below sums
                        // DebtsAmount, so je and qqqf come from different columns.
                        dTempUsdAmount = dTempDueAmount;
                        // Merge mode compares each row with the next row. On the last row, k wraps
                        // to 0, so the last row is compared with the first one.
                        if (strIsComb == "1")
                        {
                            // ind counts the rows in foreach order, so ind + 1 is the index of the
                            // row that follows in Rows.
                            int k = ind + 1;
                            if (k >= Count)
                            {
                                k = 0;
                            }
                            // A single-row table never reaches this point, because strIsComb was
                            // forced to "0". So when k is 0, the last row of a table of two or
                            // more rows is being compared with the first.
                            DataRow rTemp1 = tempFilterTable.Rows[k];
                            iTempCostID2 = AppGlobal.StrToLong(rTemp1["CostID"].ToString());
                            iTempCustID2 = AppGlobal.StrToLong(rTemp1["CustID"].ToString());
                            iTempRoomID2 = AppGlobal.StrToLong(rTemp1["RoomID"].ToString());
                            iTempHandID2 = AppGlobal.StrToLong(rTemp1["HandID"].ToString());
                            iTempInciID2 = AppGlobal.StrToLong(rTemp1["IncidentID"].ToString());
                            iTempRentID2 = AppGlobal.StrToLong(rTemp1["LeaseContID"].ToString());
                            iTempContID2 = AppGlobal.StrToLong(rTemp1["ContID"].ToString());
                            dPerPrice2 = AppGlobal.StrToDec(rTemp1["PerStanAmount"].ToString());
                            EMeterSign2 = rTemp1["MeterSign"].ToString();
                            NextFeesStateDate = AppGlobal.StrDateToDate(rTemp1["FeesStateDate"].ToString());
                            // Two rows merge only if every identity field and the unit price
                            // match. A difference in any of these closes the current run and emits
                            // a line.
                            if (iTempCostID1 == iTempCostID2 && iTempCustID1 == iTempCustID2 && iTempRoomID1 == iTempRoomID2 && iTempHandID1 == iTempHandID2 && EMeterSign1 == EMeterSign2 && iTempInciID1 == iTempInciID2 && iTempRentID1 == iTempRentID2 && iTempContID1 == iTempContID2 && dPerPrice1 == dPerPrice2)
                            {
                                // Both arms below take the same accumulate-or-emit steps with the
                                // same continuity test. They differ only in how the emitted line
                                // fills qj, qd, zd, yl and ddj.
                                if (EMeterSign1 == "")
                                {
                                    // The next row continues the run when it starts on the day
                                    // this row ends or on the day after. For example, a row ending
                                    // on 31 March is continued by one starting on 31 March or on 1
                                    // April. Such a row is only accumulated here, and no line is
                                    // emitted yet.
                                    if (k != 0 && (AppGlobal.StrToDate(FeesEndDate1) == AppGlobal.StrToDate(NextFeesStateDate) || AppGlobal.StrToDate(FeesEndDate1).AddDays(1) == AppGlobal.StrToDate(NextFeesStateDate)))
                                    {
                                        // The first row of a run fixes the start date and the
                                        // start reading, and later rows only move the end forward.
                                        if (CrePFromDate == "")
                                        {
                                            // For a run of three monthly rows, the first row sets
                                            // CrePFromDate to its own start date. The second and
                                            // third rows leave it alone and only replace
                                            // CrePToDate.
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                    }
                                    else
                                    {
                                        // On the last row k is 0, so this branch always closes the
                                        // run. For example, with rows for 1–31 Jan, 1–28 Feb and
                                        // 1–31 Mar at 100 each, the first two rows only
                                        // accumulate. The third row writes one line from the
                                        // January start to the March end, with je 300.
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                        // The new row is filled column by column and added only
                                        // after je is set. The reset that follows must come after
                                        // the Add, because the row reads the accumulators before
                                        // they are cleared.
                                        DataRow newRow = TempTable.NewRow();
                                        newRow["fymc"] = FeesName;
                                        newRow["qj"] = StrPeroid;
                                        // EMeterSign1 is empty in this branch, so the meter arm
                                        // never runs. The line takes the period and
                                        // standard-amount form.
                                        if (EMeterSign1 != "")
                                        {
                                            newRow["qd"] = StartDegree1;// startdegree
                                            newRow["zd"] = EndDegree1;// enddegree
                                            newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();// dosage
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newRow["qd"] = CrePFromDate;
                                            newRow["zd"] = CrePToDate;
                                            // A run spanning months is labelled "yy.M-yy.M", for
                                            // example "24.1-24.3". A run inside one month is
                                            // labelled "yy.M", such as "24.3", using the end
                                            // month.
                                            if (AppGlobal.CompDateMonth(CrePFromDate, CrePToDate) > 0)
                                            {
                                                newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePFromDate).Month.ToString() + "-" + AppGlobal.StrToDate(CrePToDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                            }
                                            else
                                            {
                                                newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                            }
                                            // When Num is empty, yl is never assigned in this arm.
                                            // The cell stays DBNull and prints as an empty string
                                            // when the page XML calls ToString on it.
                                            Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                            if (Num != "")
                                            {
                                                // Community 100022 leaves the quantity column blank.
                                                // Every other community shows Num followed by a
                                                // square-metre sign.
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    Num = Num + "㎡";
                                                    newRow["yl"] = Num;
                                                }
                                                else
                                                {
                                                    newRow["yl"] = "";
                                                }

                                            }
                                            // Standard-amount lines show the StanAmount value from
                                            // the last row of the run, and meter lines show its
                                            // Price value. Both are printed exactly as stored in
                                            // StanMemo.
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                        }
                                        // je is the whole run's summed DueAmount, written as
                                        // decimal text. The page totals parse it back with
                                        // StrToDec.
                                        newRow["je"] = dTempSumAmount.ToString();
                                        TempTable.Rows.Add(newRow);
                                        TempTable.AcceptChanges();
                                        // Clearing the accumulators here starts a fresh run with
                                        // the next row. Without this, the next line would reuse
                                        // this run's start date and start reading, and its amount
                                        // would be added to this run's total.
                                        CrePFromDate = "";
                                        CrePToDate = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        dTempSumAmount = 0;
                                    }
                                }
                                else
                                {
                                    // Meter rows use the same continuity test as other rows.
                                    // Readings from consecutive periods therefore collapse into
                                    // one line, whose start reading comes from the first row of
                                    // the run and whose end reading comes from the last.
                                    if (k != 0 && (AppGlobal.StrToDate(FeesEndDate1) == AppGlobal.StrToDate(NextFeesStateDate) || AppGlobal.StrToDate(FeesEndDate1).AddDays(1) == AppGlobal.StrToDate(NextFeesStateDate)))
                                    {
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                    }
                                    else
                                    {
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                        DataRow newRow = TempTable.NewRow();
                                        newRow["fymc"] = FeesName;
                                        // Meter lines in this arm keep StrPeroid, the yyyy年MM月 due
                                        // month of the run's last row, as their period text.
                                        newRow["qj"] = StrPeroid;
                                        if (EMeterSign1 != "")
                                        {
                                            newRow["qd"] = StartDegree1;// startdegree
                                            newRow["zd"] = EndDegree1;// enddegree
                                            // The dosage of a merged meter line is recomputed as
                                            // end reading minus start reading rather than by
                                            // summing each row's Dosage. For example, readings
                                            // 1180 and 1250 give 70.
                                            newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();// dosage
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newRow["qd"] = CrePFromDate;
                                            newRow["zd"] = CrePToDate;
                                            if (AppGlobal.CompDateMonth(CrePFromDate, CrePToDate) > 0)
                                            {
                                                newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePFromDate).Month.ToString() + "-" + AppGlobal.StrToDate(CrePToDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                            }
                                            else
                                            {
                                                newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                            }
                                            Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                            if (Num != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    Num = Num + "㎡";
                                                    newRow["yl"] = Num;
                                                }
                                                else
                                                {
                                                    newRow["yl"] = "";
                                                }
                                            }
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                        }
                                        newRow["je"] = dTempSumAmount.ToString();
                                        TempTable.Rows.Add(newRow);
                                        TempTable.AcceptChanges();
                                        CrePFromDate = "";
                                        CrePToDate = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        dTempSumAmount = 0;
                                    }
                                }
                            }
                            else
                            {
                                // A next row that differs closes the current run. This row is
                                // added to whatever has been accumulated and the line is written,
                                // so a run always ends on its last matching row.
                                if (CrePFromDate == "")
                                {
                                    CrePFromDate = FeesStateDate1;
                                }
                                CrePToDate = FeesEndDate1;
                                dTempSumAmount += dTempUsdAmount;
                                if (StartDegree1 == "")
                                {
                                    StartDegree1 = StartDegree;
                                }
                                EndDegree1 = EndDegree;
                                DataRow newRow = TempTable.NewRow();
                                newRow["fymc"] = FeesName;
                                // Unlike the matched arms, this one writes the yy.M label before
                                // the meter check. Meter lines closed here therefore get a month
                                // label instead of the due-month text.
                                if (AppGlobal.CompDateMonth(CrePFromDate, CrePToDate) > 0)
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePFromDate).Month.ToString() + "-" + AppGlobal.StrToDate(CrePToDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                }
                                else
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                }
                                if (EMeterSign1 != "")
                                {
                                    newRow["qd"] = StartDegree1;
                                    newRow["zd"] = EndDegree1;
                                    // As in the matched meter arm, yl is the difference between
                                    // the run's last end reading and first start reading.
                                    newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();
                                    newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                }
                                else
                                {
                                    newRow["qd"] = CrePFromDate;
                                    newRow["zd"] = CrePToDate;
                                    if (AppGlobal.CompDateMonth(CrePFromDate, CrePToDate) > 0)
                                    {
                                        newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePFromDate).Month.ToString() + "-" + AppGlobal.StrToDate(CrePToDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                    }
                                    else
                                    {
                                        newRow["qj"] = AppGlobal.StrToDate(CrePFromDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CrePToDate).Month.ToString();
                                    }
                                    Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                    if (Num != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            Num = Num + "㎡";
                                            newRow["yl"] = Num;
                                        }
                                        else
                                        {
                                            newRow["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // Here an empty Num writes an explicit empty string
                                        // instead of leaving the cell unset, which prints the
                                        // same.
                                        newRow["yl"] = "";
                                    }
                                    newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                }
                                newRow["je"] = dTempSumAmount.ToString();
                                TempTable.Rows.Add(newRow);
                                TempTable.AcceptChanges();
                                CrePFromDate = "";
                                CrePToDate = "";
                                StartDegree1 = "";
                                EndDegree1 = "";
                                dTempSumAmount = 0;
                            }
                            iTempCostID2 = 0;
                            iTempCustID2 = 0;
                            iTempRoomID2 = 0;
                            iTempHandID2 = 0;
                            EMeterSign2 = "";
                            NextFeesStateDate = "";
                        }
                        else
                        {
                            // Without merging, each fee row becomes its own line, labelled "yy年M月"
                            // from the end date. When the end date is empty, the due date is used
                            // instead.
                            DataRow newRow = TempTable.NewRow();
                            newRow["fymc"] = FeesName;
                            if (FeesEndDate1 != "")
                            {
                                newRow["qj"] = AppGlobal.StrToDate(FeesEndDate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate1).Month.ToString() + "月";
                            }
                            else
                            {
                                newRow["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                            }
                            if (EMeterSign1 != "")
                            {
                                // Without merging, meter lines print the row's own readings and
                                // its stored Dosage value as they are, with no subtraction.
                                newRow["qd"] = StartDegree;
                                newRow["zd"] = EndDegree;
                                newRow["yl"] = Dosage;
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                            }
                            else
                            {
                                newRow["qd"] = FeesStateDate1;
                                newRow["zd"] = FeesEndDate1;
                                if (FeesEndDate1 != "")
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(FeesEndDate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate1).Month.ToString() + "月";
                                }
                                else
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                                }
                                Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                if (Num != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        Num = Num + "㎡";
                                        newRow["yl"] = Num;
                                    }
                                    else
                                    {
                                        newRow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    newRow["yl"] = "";
                                }
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                            }
                            // A non-merged line carries only its own row's DueAmount, and the run
                            // accumulators are never touched on this path.
                            newRow["je"] = dTempDueAmount.ToString();
                            TempTable.Rows.Add(newRow);
                            TempTable.AcceptChanges();
                        }
                        // ind must advance once per row on every path. Otherwise k would stop
                        // pointing at the row that follows.
                        ind++;
                    }
                }
                // Arrears are the amounts still owing that fell due before the period start,
                // without the period's property and cost filters. Their sum is printed as the
                // earlier-arrears figure.
                string TempPaySQL1 = " and IsCharge = 0 ";
                TempPaySQL1 = TempPaySQL1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
                if (AppGlobal.StrToLong(strRoomID) != 0)
                {
                    TempPaySQL1 = TempPaySQL1 + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                TempPaySQL1 += " and DebtsAmount > 0 ";
                // The strict less-than keeps rows due on FeesStateDate itself out of the arrears,
                // since the period's BETWEEN filter already takes them.
                TempPaySQL1 = TempPaySQL1 + " and AccountsDueDate < '" + FeesStateDate + "' ";
                TempPaySQL1 += "  and isnull(IsPrec,0) = 0  ";
                // The arrears fragment travels in the SQLEx property of a TbHSPRFees object. The
                // object is passed by ref, so the filter method may replace it.
                TbHSPRFees tbHSPRSFees = new TbHSPRFees();
                tbHSPRSFees.SQLEx = TempPaySQL1;
                DataTable temp1FilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRSFees);
                if (temp1FilterTable.Rows.Count > 0)
                {
                    for (int t = 0; t < temp1FilterTable.Rows.Count; t++)
                    {
                        // Each older row adds its DebtsAmount. For example, two rows owing 80 and
                        // 40 make PreAmount 120.
                        PreAmount += AppGlobal.StrToDec(temp1FilterTable.Rows[t]["DebtsAmount"].ToString());
                    }
                }
                // With no lines, no page is built and nothing is saved, even if older arrears
                // exist.
                if (TempTable.Rows.Count > 0)
                {
                    int PageCount = 0;
                    // Ceiling division into pages of 5 lines, so 12 lines make 3 pages and 10
                    // lines make 2.
                    if (TempTable.Rows.Count % 5 == 0)
                    {
                        PageCount = TempTable.Rows.Count / 5;
                    }
                    else
                    {
                        PageCount = TempTable.Rows.Count / 5 + 1;
                    }
                    // DuAmount is never reset between pages, so each page shows and filters on the
                    // running total of all lines up to and including that page.
                    decimal DuAmount;
                    DuAmount = 0;
                    // DuAmountAll is the total of every line before paging. It is the figure
                    // tested against deAmount, so the same decision applies to every page of one
                    // notice.
                    decimal DuAmountAll = 0;
                    for (int iAll = 0; iAll < TempTable.Rows.Count; iAll++) DuAmountAll += AppGlobal.StrToDec(TempTable.Rows[iAll]["je"].ToString());
                    for (int i = 0; i < PageCount; i++)
                    {
                        // intEnd is the exclusive end index of page i. For 12 lines, page i = 2
                        // starts at row 10, and intEnd is cut from 15 to 12, so the page holds
                        // rows 10 and 11.
                        int intEnd = (i + 1) * 5;
                        // k numbers the slots on this page from 1, so the tags on every page
                        // restart at fymc1 and never exceed the page size.
                        int k = 0;
                        StringBuilder TempString = new StringBuilder("");
                        StringBuilder StrNowNumPrint = new StringBuilder("");
                        if (intEnd > TempTable.Rows.Count)
                        {
                            intEnd = TempTable.Rows.Count;
                        }
                        TempString.Append("<ROW>");
                        // Every page is addressed using the first fee row's customer name and room
                        // sign.
                        TempString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(tempFilterTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(tempFilterTable.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        // The header shows the requested period, not the dates of the merged
                        // lines, formatted as full dates in yyyy年MM月dd日 form joined by 至.
                        TempString.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        for (int j = i * 5; j < intEnd; j++)
                        {
                            k++;
                            // For the second line on a page, this writes the tags fymc2, qj2, qd2,
                            // zd2, yl2, dj2 and je2 in that order.
                            Field = "fymc" + k.ToString();
                            TempString.Append("<" + Field + ">" + System.Security.SecurityElement.Escape(TempTable.Rows[j]["fymc"].ToString()) + "</" + Field + ">");
                            Field = "qj" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["qj"].ToString() + "</" + Field + ">");
                            Field = "qd" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["qd"].ToString() + "</" + Field + ">");
                            Field = "zd" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["zd"].ToString() + "</" + Field + ">");
                            Field = "yl" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["yl"].ToString() + "</" + Field + ">");
                            Field = "dj" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["ddj"].ToString() + "</" + Field + ">");
                            Field = "je" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["je"].ToString() + "</" + Field + ">");
                            DuAmount += AppGlobal.StrToDec(TempTable.Rows[j]["je"].ToString());
                        }
                        // TempTable is never empty inside this block, so iIsEmpty is always 0
                        // here.
                        if (TempTable.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // Short pages are padded with empty tags up to 5 slots, so the template
                        // always gets a full set of fields.
                        for (int j = k + 1; j <= 5; j++)
                        {
                            // For 12 lines, the third page fills slots 1 and 2, so this loop
                            // writes empty tags for slots 3 to 5.
                            Field = "fymc" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "qj" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "qd" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "zd" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "yl" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "dj" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "je" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                        }
                        // The prepaid balance is looked up again for each page. It appears only on
                        // the last page, or on the single page when there is just one.
                        DataTable PreamountTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        decimal dPreAmount = 0;
                        if (PreamountTable.Rows.Count > 0)
                        {
                            // Only the first returned row's PrecAmount is used. When no row is
                            // returned, the prepaid balance prints as 0.
                            dPreAmount = AppGlobal.StrToDec(PreamountTable.Rows[0]["PrecAmount"].ToString());
                        }
                        // The grand total is this period's running amount plus the earlier
                        // arrears. For example, 300 + 120 = 420. Intermediate pages leave the
                        // totals empty and sign with the inscribe name only.
                        if (PageCount == 1)
                        {
                            decimal TotalAmount = 0;
                            TotalAmount = DuAmount + PreAmount;
                            // bcyj and bcyjdx get the same decimal text. On the last page DuAmount
                            // has summed every line, so it equals DuAmountAll.
                            TempString.Append("<bcyj>" + DuAmount + "</bcyj>");
                            TempString.Append("<bcyjdx>" + DuAmount + "</bcyjdx>");
                            TempString.Append("<qqqf>" + PreAmount + "</qqqf>");
                            TempString.Append("<ljyj>" + TotalAmount.ToString() + "</ljyj>");
                            // yjye is the prepaid balance read for this page. It is not part of
                            // the ljyj total.
                            TempString.Append("<yjye>" + dPreAmount + "</yjye>");
                            TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            //********Inscribe***************************
                            TempString.Append("<xqmc>" + CorpName + " " + Inscribe + "</xqmc>");
                            // The print date is the server's current date in the current culture's
                            // short date format, so it changes with the host's regional settings.
                            TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            if ((i + 1) == PageCount)
                            {
                                decimal TotalAmount = 0;
                                TotalAmount = DuAmount + PreAmount;
                                TempString.Append("<bcyj>" + DuAmount + "</bcyj>");
                                TempString.Append("<bcyjdx>" + DuAmount + "</bcyjdx>");
                                TempString.Append("<qqqf>" + PreAmount + "</qqqf>");
                                TempString.Append("<ljyj>" + TotalAmount.ToString() + "</ljyj>");
                                TempString.Append("<yjye>" + dPreAmount + "</yjye>");
                                TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                //********Inscribe***************************
                                TempString.Append("<xqmc>" + CorpName + " " + Inscribe + "</xqmc>");
                                TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // The tags are kept, just emptied, so every ROW carries the same
                                // set of tags whatever its position in the notice.
                                TempString.Append("<bcyj></bcyj>");
                                TempString.Append("<bcyjdx></bcyjdx>");
                                TempString.Append("<qqqf></qqqf>");
                                TempString.Append("<ljyj></ljyj>");
                                TempString.Append("<yjye></yjye>");
                                TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                //********Inscribe***************************
                                TempString.Append("<xqmc>" + Inscribe + "</xqmc>");
                                TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }
                        // Each page is finished as one standalone ROW element and saved on its
                        // own. Pages are not grouped in one document.
                        TempString.Append("</ROW>");
                        // Calling Dispose on tempFilterTable does not clear its rows, so later
                        // pages still read row 0 for the addressee.
                        tempFilterTable.Dispose();

                        // A decimal's string is never empty, so only the symbol decides the
                        // outcome. Any symbol other than the four listed saves nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // The symbol and DuAmountAll stay the same across pages, so either
                            // every page of the notice is saved or none is.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (DuAmountAll != deAmount)
                                    {
                                        // Within one notice, the page XML is the only argument
                                        // that differs between calls. The customer, room, period,
                                        // user, iIsEmpty, UseRepID and the fixed 1 stay the same.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    // For example, with ">=" and deAmount 300, a notice totalling
                                    // 420 has all its pages saved, and one totalling 250 has none
                                    // saved.
                                    if (DuAmountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (DuAmountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (DuAmountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }

                    }
                }
            }
            else
            {
                // This layout rebuilds all of its own local state and repeats the queries of the
                // branch above. Changes to the filters, the merging or the totals must be made in
                // both copies.
                int iIsEmpty;
                string Field = "";
                decimal PreAmount;
                PreAmount = 0;
                string Inscribe = strInscribeName;
                DataTable TempTable = new DataTable();
                TempTable.Columns.Add("fymc", typeof(string));// fee project name
                TempTable.Columns.Add("qj", typeof(string));// fee period 
                TempTable.Columns.Add("qd", typeof(string));// startDegree
                TempTable.Columns.Add("zd", typeof(string));// endDegree
                TempTable.Columns.Add("yl", typeof(string));// dosage
                TempTable.Columns.Add("ddj", typeof(string));// price      
                TempTable.Columns.Add("je", typeof(string));// amount
                // Same fee filter as the other layout, built as separate text, so the two copies
                // can drift apart if only one is edited.
                string TempPaySQL = " and IsCharge = 0 ";
                TempPaySQL = TempPaySQL + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
                if (AppGlobal.StrToLong(strRoomID) != 0)
                {
                    TempPaySQL = TempPaySQL + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                TempPaySQL += " and DebtsAmount > 0 ";
                TempPaySQL += "  and isnull(IsPrec,0) = 0  ";
                if (IsProperty != "2")
                {
                    TempPaySQL = TempPaySQL + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    TempPaySQL = TempPaySQL + " and CostID in ( " + strCostIDs + ")";
                }
                // This string has no leading space, unlike the other layout's. That makes no
                // difference, because it is wrapped in " and (" and ")".
                string StrFeesDueDate = "AccountsDueDate between '" + FeesStateDate + "' and '" + FeesEndDate + "'";
                if (iFeesDueDateType == 2)
                {
                    StrFeesDueDate = StrFeesDueDate + " or NewAccountsDuedate between '" + FeesStateDate + "' and '" + FeesEndDate + "' ";
                }
                TempPaySQL = TempPaySQL + " and (" + StrFeesDueDate + ")";
                // Merging below depends on the order of the rows returned here, exactly as in the
                // other layout.
                DataTable tempFilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(TempPaySQL);
                if (tempFilterTable.Rows.Count > 0)
                {
                    string FeesName = "";
                    string FeesDueDate = "";
                    string FeesStateDate1 = "";
                    string FeesEndDate1 = "";
                    string StartDegree = "";
                    string EndDegree = "";
                    string Dosage = "";
                    long iTempCostID1 = 0;
                    long iTempCustID1 = 0;
                    long iTempRoomID1 = 0;
                    long iTempHandID1 = 0;
                    long iTempInciID1 = 0;
                    long iTempRentID1 = 0;
                    long iTempContID1 = 0;
                    string EMeterSign1 = "";
                    decimal dPerPrice1;
                    dPerPrice1 = 0;
                    decimal dTempDueAmount;
                    dTempDueAmount = 0;
                    decimal dTempUsdAmount;
                    dTempUsdAmount = 0;
                    decimal dTempSumAmount;
                    dTempSumAmount = 0;
                    string CrePFromDate = "";
                    string CrePToDate = "";
                    string StartDegree1 = "";
                    string EndDegree1 = "";
                    long iTempCostID2 = 0;
                    long iTempCustID2 = 0;
                    long iTempRoomID2 = 0;
                    long iTempHandID2 = 0;
                    long iTempInciID2 = 0;
                    long iTempRentID2 = 0;
                    long iTempContID2 = 0;
                    decimal dPerPrice2;
                    dPerPrice2 = 0;
                    string EMeterSign2 = "";
                    string TStanMemo = "";
                    string NextFeesStateDate = "";
                    string StrPeroid = "";
                    string Num = "";
                    int Count = tempFilterTable.Rows.Count;
                    if (tempFilterTable.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    int ind = 0;
                    // The loop body matches the other layout's, apart from the period labels and
                    // the Num handling.
                    foreach (DataRow rTemp in tempFilterTable.Rows)
                    {
                        iTempCostID1 = AppGlobal.StrToLong(rTemp["CostID"].ToString());
                        iTempCustID1 = AppGlobal.StrToLong(rTemp["CustID"].ToString());
                        iTempRoomID1 = AppGlobal.StrToLong(rTemp["RoomID"].ToString());
                        iTempHandID1 = AppGlobal.StrToLong(rTemp["HandID"].ToString());
                        iTempInciID1 = AppGlobal.StrToLong(rTemp["IncidentID"].ToString());
                        iTempRentID1 = AppGlobal.StrToLong(rTemp["LeaseContID"].ToString());
                        iTempContID1 = AppGlobal.StrToLong(rTemp["ContID"].ToString());
                        dPerPrice1 = AppGlobal.StrToDec(rTemp["PerStanAmount"].ToString());
                        EMeterSign1 = rTemp["MeterSign"].ToString();
                        TStanMemo = rTemp["StanMemo"].ToString();
                        FeesName = rTemp["CostName"].ToString();
                        FeesDueDate = rTemp["FeesDueDate"].ToString();
                        FeesStateDate1 = AppGlobal.StrDateToDate(rTemp["FeesStateDate"].ToString());
                        FeesEndDate1 = AppGlobal.StrDateToDate(rTemp["FeesEndDate"].ToString());
                        StartDegree = AppGlobal.GetStanMemoValue(TStanMemo, "StartDegree");
                        EndDegree = AppGlobal.GetStanMemoValue(TStanMemo, "EndDegree");
                        Dosage = AppGlobal.GetStanMemoValue(TStanMemo, "Dosage");
                        if (FeesDueDate != "")
                        {
                            StrPeroid = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                        }
                        dTempDueAmount = AppGlobal.StrToDec(rTemp["DueAmount"].ToString());
                        dTempUsdAmount = dTempDueAmount;
                        if (strIsComb == "1")
                        {
                            // As above, on the last row k wraps to 0, and the continuity test then
                            // fails, so any open run is written out.
                            int k = ind + 1;
                            if (k >= Count)
                            {
                                k = 0;
                            }
                            DataRow rTemp1 = tempFilterTable.Rows[k];
                            iTempCostID2 = AppGlobal.StrToLong(rTemp1["CostID"].ToString());
                            iTempCustID2 = AppGlobal.StrToLong(rTemp1["CustID"].ToString());
                            iTempRoomID2 = AppGlobal.StrToLong(rTemp1["RoomID"].ToString());
                            iTempHandID2 = AppGlobal.StrToLong(rTemp1["HandID"].ToString());
                            iTempInciID2 = AppGlobal.StrToLong(rTemp1["IncidentID"].ToString());
                            iTempRentID2 = AppGlobal.StrToLong(rTemp1["LeaseContID"].ToString());
                            iTempContID2 = AppGlobal.StrToLong(rTemp1["ContID"].ToString());
                            dPerPrice2 = AppGlobal.StrToDec(rTemp1["PerStanAmount"].ToString());
                            EMeterSign2 = rTemp1["MeterSign"].ToString();
                            NextFeesStateDate = AppGlobal.StrDateToDate(rTemp1["FeesStateDate"].ToString());
                            if (iTempCostID1 == iTempCostID2 && iTempCustID1 == iTempCustID2 && iTempRoomID1 == iTempRoomID2 && iTempHandID1 == iTempHandID2 && EMeterSign1 == EMeterSign2 && iTempInciID1 == iTempInciID2 && iTempRentID1 == iTempRentID2 && iTempContID1 == iTempContID2 && dPerPrice1 == dPerPrice2)
                            {
                                if (EMeterSign1 == "")
                                {
                                    // For example, a non-meter row ending on 31 Jan is continued
                                    // by one starting on 31 Jan or 1 Feb. A row starting on 2 Feb
                                    // closes the run instead.
                                    if (k != 0 && (AppGlobal.StrToDate(FeesEndDate1) == AppGlobal.StrToDate(NextFeesStateDate) || AppGlobal.StrToDate(FeesEndDate1).AddDays(1) == AppGlobal.StrToDate(NextFeesStateDate)))
                                    {
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                    }
                                    else
                                    {
                                        // When merging, every line of this layout is written here,
                                        // in the meter arm below, or in the no-match branch. Each
                                        // of these paths resets the accumulators afterwards.
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                        DataRow newRow = TempTable.NewRow();
                                        newRow["fymc"] = FeesName;
                                        newRow["qj"] = StrPeroid;
                                        if (EMeterSign1 != "")
                                        {
                                            newRow["qd"] = StartDegree1;// startdegree
                                            newRow["zd"] = EndDegree1;// enddegree
                                            newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();// dosage
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newRow["qd"] = CrePFromDate;
                                            newRow["zd"] = CrePToDate;
                                            // Merged standard-amount lines are labelled with the
                                            // run's start and end strings joined by 到. With start
                                            // S and end E the label is S到E, and it replaces the
                                            // StrPeroid value set just above.
                                            newRow["qj"] = CrePFromDate + "到" + CrePToDate;
                                            Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                            if (Num != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    Num = Num + "㎡";
                                                    newRow["yl"] = Num;
                                                }
                                                else
                                                {
                                                    newRow["yl"] = "";
                                                }

                                            }
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                        }
                                        newRow["je"] = dTempSumAmount.ToString();
                                        TempTable.Rows.Add(newRow);
                                        TempTable.AcceptChanges();
                                        CrePFromDate = "";
                                        CrePToDate = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        dTempSumAmount = 0;
                                    }
                                }
                                else
                                {
                                    // The meter arm keeps the same continuity rule, so a meter's
                                    // consecutive readings merge into one line.
                                    if (k != 0 && (AppGlobal.StrToDate(FeesEndDate1) == AppGlobal.StrToDate(NextFeesStateDate) || AppGlobal.StrToDate(FeesEndDate1).AddDays(1) == AppGlobal.StrToDate(NextFeesStateDate)))
                                    {
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                    }
                                    else
                                    {
                                        if (CrePFromDate == "")
                                        {
                                            CrePFromDate = FeesStateDate1;
                                        }
                                        CrePToDate = FeesEndDate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;
                                        }
                                        EndDegree1 = EndDegree;
                                        dTempSumAmount += dTempUsdAmount;// amount
                                        DataRow newRow = TempTable.NewRow();
                                        newRow["fymc"] = FeesName;
                                        // In this layout the meter arm prints the run's start and
                                        // end joined by 到, whereas the other layout prints the
                                        // due-month text here.
                                        newRow["qj"] = CrePFromDate + "到" + CrePToDate;
                                        if (EMeterSign1 != "")
                                        {
                                            newRow["qd"] = StartDegree1;// startdegree
                                            newRow["zd"] = EndDegree1;// enddegree
                                            // As in the other layout, yl is the end reading of the
                                            // run's last row minus the start reading of its first
                                            // row.
                                            newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();// dosage
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newRow["qd"] = CrePFromDate;
                                            newRow["zd"] = CrePToDate;
                                            newRow["qj"] = CrePFromDate + "到" + CrePToDate;
                                            Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                            if (Num != "")
                                            {
                                                // This arm appends the square-metre sign to any
                                                // non-empty Num with no community exception, and it
                                                // leaves yl unset when Num is empty.
                                                Num = Num + "㎡";
                                                newRow["yl"] = Num;
                                            }
                                            newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                        }
                                        newRow["je"] = dTempSumAmount.ToString();
                                        TempTable.Rows.Add(newRow);
                                        TempTable.AcceptChanges();
                                        CrePFromDate = "";
                                        CrePToDate = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        dTempSumAmount = 0;
                                    }
                                }
                            }
                            else
                            {

                                // A differing next row closes the run here, with this row's amount
                                // included, just as in the other layout.
                                if (CrePFromDate == "")
                                {
                                    CrePFromDate = FeesStateDate1;
                                }
                                CrePToDate = FeesEndDate1;
                                dTempSumAmount += dTempUsdAmount;
                                if (StartDegree1 == "")
                                {
                                    StartDegree1 = StartDegree;
                                }
                                EndDegree1 = EndDegree;
                                DataRow newRow = TempTable.NewRow();
                                newRow["fymc"] = FeesName;
                                // The 到 label is set before the meter check, so meter lines closed
                                // here get a date-range label too.
                                newRow["qj"] = CrePFromDate + "到" + CrePToDate;
                                if (EMeterSign1 != "")
                                {
                                    newRow["qd"] = StartDegree1;
                                    newRow["zd"] = EndDegree1;
                                    newRow["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();
                                    newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                                }
                                else
                                {
                                    newRow["qd"] = CrePFromDate;
                                    newRow["zd"] = CrePToDate;
                                    newRow["qj"] = CrePFromDate + "到" + CrePToDate;
                                    Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                    if (Num != "")
                                    {
                                        Num = Num + "㎡";
                                        newRow["yl"] = Num;
                                    }
                                    else
                                    {
                                        newRow["yl"] = "";
                                    }
                                    newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                                }
                                // je is the run's summed DueAmount. It is 0 only if the rows'
                                // DueAmount values sum to 0.
                                newRow["je"] = dTempSumAmount.ToString();
                                TempTable.Rows.Add(newRow);
                                TempTable.AcceptChanges();
                                CrePFromDate = "";
                                CrePToDate = "";
                                StartDegree1 = "";
                                EndDegree1 = "";
                                dTempSumAmount = 0;
                            }
                            iTempCostID2 = 0;
                            iTempCustID2 = 0;
                            iTempRoomID2 = 0;
                            iTempHandID2 = 0;
                            EMeterSign2 = "";
                            NextFeesStateDate = "";
                        }
                        else
                        {
                            // Without merging, each row becomes its own line, and the label comes
                            // from the row's own dates with no due-date fallback. An empty end
                            // date therefore leaves a label ending in 到.
                            DataRow newRow = TempTable.NewRow();
                            newRow["fymc"] = FeesName;
                            newRow["qj"] = FeesStateDate1 + "到" + FeesEndDate1;
                            if (EMeterSign1 != "")
                            {
                                // Meter lines print the row's own readings and stored Dosage, as
                                // in the other layout's no-merge path.
                                newRow["qd"] = StartDegree;
                                newRow["zd"] = EndDegree;
                                newRow["yl"] = Dosage;
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "Price");
                            }
                            else
                            {
                                newRow["qd"] = FeesStateDate1;
                                newRow["zd"] = FeesEndDate1;
                                newRow["qj"] = FeesStateDate1 + "到" + FeesEndDate1;
                                Num = AppGlobal.GetStanMemoValue(TStanMemo, "Num");
                                if (Num != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        Num = Num + "㎡";
                                        newRow["yl"] = Num;
                                    }
                                    else
                                    {
                                        newRow["yl"] = "";
                                    }

                                }
                                else
                                {
                                    newRow["yl"] = "";
                                }
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(TStanMemo, "StanAmount");
                            }
                            // A non-merged line carries its own row's DueAmount only.
                            newRow["je"] = dTempDueAmount.ToString();
                            TempTable.Rows.Add(newRow);
                            TempTable.AcceptChanges();
                        }
                        // ind must advance on every path, so k keeps pointing at the row that
                        // follows.
                        ind++;
                    }
                }
                string TempPaySQL1 = " and IsCharge = 0 ";
                TempPaySQL1 = TempPaySQL1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
                if (AppGlobal.StrToLong(strRoomID) != 0)
                {
                    TempPaySQL1 = TempPaySQL1 + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                TempPaySQL1 += " and DebtsAmount > 0 ";
                // The arrears cut-off is FeesStateDate, as in the other layout, and again ignores
                // the property and cost filters.
                TempPaySQL1 = TempPaySQL1 + " and AccountsDueDate < '" + FeesStateDate + "' ";
                TempPaySQL1 += "  and isnull(IsPrec,0) = 0  ";
                TbHSPRFees tbHSPRSFees = new TbHSPRFees();
                tbHSPRSFees.SQLEx = TempPaySQL1;
                DataTable temp1FilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRSFees);
                if (temp1FilterTable.Rows.Count > 0)
                {
                    for (int t = 0; t < temp1FilterTable.Rows.Count; t++)
                    {
                        // For example, older rows owing 50, 30 and 20 make PreAmount 100.
                        PreAmount += AppGlobal.StrToDec(temp1FilterTable.Rows[t]["DebtsAmount"].ToString());
                    }
                }
                // No page is built or saved without lines, even if arrears exist.
                if (TempTable.Rows.Count > 0)
                {
                    int PageCount = 0;
                    // Same paging as above, but with 6 lines per page. For example, 13 lines make
                    // 3 pages.
                    if (TempTable.Rows.Count % 6 == 0)
                    {
                        // For example, 12 lines make exactly 2 pages, and 13 lines make 3.
                        PageCount = TempTable.Rows.Count / 6;
                    }
                    else
                    {
                        PageCount = TempTable.Rows.Count / 6 + 1;
                    }
                    decimal DuAmount;
                    DuAmount = 0;
                    // For example, lines of 100, 200 and 120 give DuAmountAll 420, the figure
                    // tested against deAmount below.
                    decimal DuAmountAll = 0;
                    for (int iAll = 0; iAll < TempTable.Rows.Count; iAll++) DuAmountAll += AppGlobal.StrToDec(TempTable.Rows[iAll]["je"].ToString());
                    for (int i = 0; i < PageCount; i++)
                    {
                        // For 13 lines, page i = 2 starts at row 12, and intEnd is cut from 18 to
                        // 13, so the page holds one line.
                        int intEnd = (i + 1) * 6;
                        int k = 0;
                        StringBuilder TempString = new StringBuilder("");
                        StringBuilder StrNowNumPrint = new StringBuilder("");
                        if (intEnd > TempTable.Rows.Count)
                        {
                            intEnd = TempTable.Rows.Count;
                        }
                        TempString.Append("<ROW>");
                        // Rows[0] always exists here, because every line in TempTable came from a
                        // row of the fee query.
                        TempString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(tempFilterTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(tempFilterTable.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        // Community 124104 prints a fixed document number in the header, and other
                        // communities get an empty tag.
                        if (strCommID == "124104")
                        {
                            // The fixed text is written raw, and other communities get an empty
                            // tag. Every page of this layout therefore carries a tdzbh element,
                            // which the other layout never writes.
                            TempString.Append("<tdzbh>编号：SCDSKF-J-11</tdzbh>");
                        }
                        else
                        {
                            TempString.Append("<tdzbh></tdzbh>");
                        }
                        // The header repeats the requested period on every page, whatever lines
                        // the page holds.
                        TempString.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        for (int j = i * 6; j < intEnd; j++)
                        {
                            k++;
                            Field = "fymc" + k.ToString();
                            TempString.Append("<" + Field + ">" + System.Security.SecurityElement.Escape(TempTable.Rows[j]["fymc"].ToString()) + "</" + Field + ">");
                            Field = "qj" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["qj"].ToString() + "</" + Field + ">");
                            Field = "qd" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["qd"].ToString() + "</" + Field + ">");
                            Field = "zd" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["zd"].ToString() + "</" + Field + ">");
                            Field = "yl" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["yl"].ToString() + "</" + Field + ">");
                            Field = "dj" + k.ToString();
                            // The table column ddj is written under the tag dj, as in the other
                            // layout.
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["ddj"].ToString() + "</" + Field + ">");
                            Field = "je" + k.ToString();
                            TempString.Append("<" + Field + ">" + TempTable.Rows[j]["je"].ToString() + "</" + Field + ">");
                            DuAmount += AppGlobal.StrToDec(TempTable.Rows[j]["je"].ToString());
                        }
                        if (TempTable.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // Pads short pages with empty tags up to 6 slots.
                        for (int j = k + 1; j <= 6; j++)
                        {
                            // For 13 lines, the third page fills slot 1, so this loop writes empty
                            // tags for slots 2 to 6.
                            Field = "fymc" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "qj" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "qd" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "zd" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "yl" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "dj" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                            Field = "je" + j.ToString();
                            TempString.Append("<" + Field + "></" + Field + ">");
                        }
                        // The prepaid balance is fetched anew for each page, although only the
                        // single or last page prints it.
                        DataTable PreamountTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        decimal dPreAmount = 0;
                        if (PreamountTable.Rows.Count > 0)
                        {
                            dPreAmount = AppGlobal.StrToDec(PreamountTable.Rows[0]["PrecAmount"].ToString());
                        }
                        // A single page is also the last, so it gets the full totals and the
                        // CorpName signature.
                        if (PageCount == 1)
                        {
                            decimal TotalAmount = 0;
                            TotalAmount = DuAmount + PreAmount;
                            TempString.Append("<bcyj>" + DuAmount + "</bcyj>");
                            TempString.Append("<bcyjdx>" + DuAmount + "</bcyjdx>");
                            TempString.Append("<qqqf>" + PreAmount + "</qqqf>");
                            TempString.Append("<ljyj>" + TotalAmount.ToString() + "</ljyj>");
                            TempString.Append("<yjye>" + dPreAmount + "</yjye>");
                            TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            //********Inscribe***************************
                            TempString.Append("<xqmc>" + CorpName + " " + Inscribe + "</xqmc>");
                            TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // For 13 lines, i = 2 is the last page, and it prints DuAmount,
                            // PreAmount and their sum. For example, 420 + 100 = 520.
                            if ((i + 1) == PageCount)
                            {
                                decimal TotalAmount = 0;
                                TotalAmount = DuAmount + PreAmount;
                                TempString.Append("<bcyj>" + DuAmount + "</bcyj>");
                                TempString.Append("<bcyjdx>" + DuAmount + "</bcyjdx>");
                                TempString.Append("<qqqf>" + PreAmount + "</qqqf>");
                                TempString.Append("<ljyj>" + TotalAmount.ToString() + "</ljyj>");
                                TempString.Append("<yjye>" + dPreAmount + "</yjye>");
                                TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                //********Inscribe***************************
                                TempString.Append("<xqmc>" + CorpName + " " + Inscribe + "</xqmc>");
                                TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Intermediate pages carry the inscribe name in xqmc without
                                // CorpName or the separating space, and their amount tags stay
                                // empty.
                                TempString.Append("<bcyj></bcyj>");
                                TempString.Append("<bcyjdx></bcyjdx>");
                                TempString.Append("<qqqf></qqqf>");
                                TempString.Append("<ljyj></ljyj>");
                                TempString.Append("<yjye></yjye>");
                                TempString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                //********Inscribe***************************
                                TempString.Append("<xqmc>" + Inscribe + "</xqmc>");
                                TempString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }
                        TempString.Append("</ROW>");
                        // Disposing the table does not clear its rows, so later pages still read
                        // Rows[0] for the addressee.
                        tempFilterTable.Dispose();

                        // strCompSymbol must not be null, because ToString is called on it here. A
                        // symbol outside the four cases below saves nothing for this page.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    // "<>" saves every page unless the notice total exactly equals
                                    // deAmount. For example, with deAmount 0, any notice whose
                                    // lines do not sum to 0 is saved.
                                    if (DuAmountAll != deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (DuAmountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (DuAmountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (DuAmountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, TempString.ToString(), StrNowNumPrint.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }

                    }
                }

            }
        }
    }
}
