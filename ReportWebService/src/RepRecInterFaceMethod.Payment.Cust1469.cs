/*
 * Builds a customer's payment notice for a date range and saves it as one XML row per printed
 * page. It queries unpaid fee rows through TWBusinRule and turns each row into a line in the
 * detail table dt1. In merge mode, back-to-back rows of the same charge become one line that spans
 * their periods. It then sums the customer's unpaid debts for the room that fell due before the
 * range, splits the lines into pages of seven, and adds totals to the last page. Each page is
 * passed to InsertReportPayment only when the notice total meets the comparison given by
 * strCompSymbol and deAmount.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using BusinessRule;
using System.Web.Services.Protocols;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //******************1469-总收款通知单**************//
        //生成该客户的缴费通知单
        //IsProperty传2不用传，因为有水电 车位 物业这些费用
        public void CrePaymentRepName_Cust1469(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty,
            string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // strSql holds the filter for the main fee query first, and is then rebuilt from
            // scratch for the earlier-arrears query.
            string strSql;
            // strfyqj carries the due-date month label from row to row. In the XML step, the same
            // four variables are reused to hold tag names such as "fymc3" or "qj3".
            string strfymc, strfyqj = "", strfydj, strfyje;
            // Starts at zero and stays zero unless the earlier-arrears query returns rows.
            decimal deArrearsAmount = 0;
            // The inscription is copied once and appears in the signature tag of every page.
            string strInscribeNameValue = strInscribeName;

            // dt1 receives one string-valued line per fee or merged run. fymc gets the cost name,
            // qj the period label, qd and zd the start and end dates or readings, yl the usage or
            // area, ddj the unit price and je the amount.
            System.Data.DataTable dt1 = new System.Data.DataTable();
            dt1.Columns.Add("fymc", typeof(string));
            dt1.Columns.Add("qj", typeof(string));
            dt1.Columns.Add("qd", typeof(string));
            dt1.Columns.Add("zd", typeof(string));
            dt1.Columns.Add("yl", typeof(string));
            dt1.Columns.Add("ddj", typeof(string));
            dt1.Columns.Add("je", typeof(string));

            // Single quotes are doubled because the dates are placed inside quoted SQL literals.
            string strStateDateSql = (FeesStateDate ?? "").Replace("'", "''");
            string strEndDateSql = (FeesEndDate ?? "").Replace("'", "''");

            // The filter is a chain of fragments that each begin with "and". Its first part keeps
            // only rows that are not yet charged.
            strSql = " and IsCharge = 0 ";
            // Only the numeric form produced by StrToLong is written into the SQL text, not the
            // raw customer ID string.
            strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";

            // Rows with no outstanding debt are left out, so fully settled fees never reach the
            // notice.
            strSql += " and DebtsAmount > 0 ";
            strSql += "  and isnull(IsPrec,0) = 0  ";

            // The value "2" means no property filter, so water, electricity, parking and property
            // fees all appear.
            if (IsProperty != "2")
            {
                // IsProperty is also written as the number from StrToInt. isnull makes a NULL flag
                // compare as 0.
                strSql = strSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // An empty or null list adds no CostID filter at all, so every charge item passes.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Everything except digits and commas is stripped, so only an ID list can reach
                // the IN clause.
                strSql = strSql + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }
            // Both range ends are inclusive in the BETWEEN test and use the quote-doubled text
            // from above.
            string strDateSql = "AccountsDueDate between '" + strStateDateSql + "' and '" + strEndDateSql + "'";
            if (iFeesDueDateType == 2)
            {
                // Due-date type 2 also matches rows whose new due date falls in the range.
                strDateSql = strDateSql + " or NewAccountsDuedate between '" + strStateDateSql + "' and '" + strEndDateSql + "' ";
            }
            // The date test is wrapped in brackets so its OR cannot bypass the customer and unpaid
            // conditions.
            strSql = strSql + " and (" + strDateSql + ")";
            // This one business-rule object serves the main fee query, the earlier-arrears query
            // and the prepaid lookup made for each page.
            BusinessRule.TWBusinRule pBu = new TWBusinRule(LoginSQLConnStr);
            // The merge logic compares each row only with the row right after it, so the order in
            // which this query returns rows decides which rows can merge.
            System.Data.DataTable dt = pBu.HSPR_ContributionsFees_Filter(strSql);  //取得费用项目记录					
            // When there are no rows, the detail table stays empty and no page is written further
            // down, even if earlier arrears exist.
            if (dt.Rows.Count > 0)
            {
                // These hold the key fields of the current row. They are compared one for one with
                // the _b fields read from the next row.
                long lCostID = 0;
                long lCustID = 0;
                long lRoomID = 0;
                long lHandID = 0;
                long lIncidentID = 0;
                long lLeaseContID = 0;
                long lContID = 0;
                #region 循环

                // The current row's display values are refilled on each pass of the loop.
                string strCostName = "";
                decimal deStanAmount = 0;
                decimal deDueAmount = 0;
                decimal dePerStanAmount = 0;
                string strMeterSign = "";
                string strSteMemo = "";
                string strFeesMemo = "";
                string strAccountsDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";

                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";

                // The ID, price and meter-sign _b fields describe the next row, while the date and
                // reading _b fields hold the state of the run being built.
                long lCostID_b = 0;
                long lCustID_b = 0;
                long lRoomID_b = 0;
                long lHandID_b = 0;
                long lIncidentID_b = 0;
                long lLeaseContID_b = 0;
                long lContID_b = 0;
                decimal dePerStanAmount_b = 0;
                string strMeterSign_b = "";
                string strFeesStateDate_b = "";
                string strFeesEndDate_b = "";
                string strStartDegree_b = "";
                string strEndDegree_b = "";
                // The _BETA dates are the next row's period. Only its start date takes part in the
                // back-to-back test.
                string strFeesStateDate_BETA = "";
                string strFeesEndDate_BETA = "";
                // deAmount_B is the current row's due amount, deAmount_Sum the running total of
                // the open run, and deAmount_ALL the sum over every row.
                decimal deAmount_B = 0;
                decimal dePrecAmount_b = 0;
                decimal deAmount_Sum = 0;
                decimal deAmount_ALL = 0;

                #region 如果合并输出ddd
                // The row count is saved so the next-row index can wrap to 0 after the last row.
                int costcount = dt.Rows.Count;
                // With only one row, the wrap-around below would compare that row with itself and
                // merge it with itself, so merging is switched off.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // cost_count is the index of the current row in dt. It goes up by one at the end
                // of each pass, so iNext is always the following row.
                int cost_count = 0;
                foreach (System.Data.DataRow myrow in dt.Rows)
                {
                    // The IDs are parsed into numbers so the merge test compares values rather
                    // than raw text.
                    lCostID = AppGlobal.StrToLong(myrow["CostID"].ToString());
                    lCustID = AppGlobal.StrToLong(myrow["CustID"].ToString());
                    lRoomID = AppGlobal.StrToLong(myrow["RoomID"].ToString());
                    lHandID = AppGlobal.StrToLong(myrow["HandID"].ToString());
                    lIncidentID = AppGlobal.StrToLong(myrow["IncidentID"].ToString());
                    lLeaseContID = AppGlobal.StrToLong(myrow["LeaseContID"].ToString());
                    lContID = AppGlobal.StrToLong(myrow["ContID"].ToString());

                    dePerStanAmount = AppGlobal.StrToDec(myrow["PerStanAmount"].ToString());
                    strMeterSign = myrow["MeterSign"].ToString();
                    strSteMemo = myrow["StanMemo"].ToString();
                    strFeesMemo = myrow["FeesMemo"].ToString();

                    strCostName = myrow["CostName"].ToString();
                    strAccountsDueDate = myrow["FeesDueDate"].ToString();
                    // Period dates are kept as the text from StrDateToDate and parsed again with
                    // StrToDate wherever they are compared or formatted.
                    strFeesStateDate = AppGlobal.StrDateToDate(myrow["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(myrow["FeesEndDate"].ToString());

                    // Start reading, end reading and dosage are read by key from the StanMemo
                    // text. Rows without a meter sign are labelled by date instead of reading.
                    strStartDegree = AppGlobal.GetStanMemoValue(strSteMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strSteMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strSteMemo, "Dosage");

                    if (strAccountsDueDate != "")
                    {
                        // When a row has no due date, the label keeps the value left from an
                        // earlier row.
                        strfyqj = AppGlobal.StrToDate(strAccountsDueDate).ToString("yyyy年MM月");
                    }

                    // Each row's due amount goes into the grand sum and becomes the amount to add
                    // to a run in merge mode.
                    deDueAmount = AppGlobal.StrToDec(myrow["DueAmount"].ToString());
                    deAmount_ALL += deDueAmount;
                    deAmount_B = deDueAmount;
                    // Only the exact string "1" turns on merging. Any other value, including null,
                    // takes the one-line-per-row path below.
                    if (strIsComb == "1")
                    {

                        int iNext = cost_count + 1;
                        // The row after the last one wraps to row 0, so the final row is compared
                        // with the first row instead of reading past the end of the table. The
                        // final row never merges with it, so its line is always written.
                        if (iNext >= costcount)
                        {
                            iNext = 0;
                        }
                        // The next row is read fully here even when it will not merge, because its
                        // period start is needed for the back-to-back test.
                        System.Data.DataRow myrow_b = dt.Rows[iNext];
                        lCostID_b = AppGlobal.StrToLong(myrow_b["CostID"].ToString());
                        lCustID_b = AppGlobal.StrToLong(myrow_b["CustID"].ToString());
                        lRoomID_b = AppGlobal.StrToLong(myrow_b["RoomID"].ToString());
                        lHandID_b = AppGlobal.StrToLong(myrow_b["HandID"].ToString());
                        lIncidentID_b = AppGlobal.StrToLong(myrow_b["IncidentID"].ToString());
                        lLeaseContID_b = AppGlobal.StrToLong(myrow_b["LeaseContID"].ToString());
                        lContID_b = AppGlobal.StrToLong(myrow_b["ContID"].ToString());

                        dePerStanAmount_b = AppGlobal.StrToDec(myrow_b["PerStanAmount"].ToString());
                        strMeterSign_b = myrow_b["MeterSign"].ToString();
                        strFeesStateDate_BETA = AppGlobal.StrDateToDate(myrow_b["FeesStateDate"].ToString());
                        strFeesEndDate_BETA = AppGlobal.StrDateToDate(myrow_b["FeesEndDate"].ToString());
                        // A row can merge with the next one only when charge, customer, room,
                        // meter reading, meter sign, incident, lease, contract and unit price all
                        // match. Any difference closes the current run at this row.
                        if (iNext != 0 && lCostID_b == lCostID && lCustID_b == lCustID &&
                            lRoomID_b == lRoomID && lHandID_b == lHandID
                            && strMeterSign_b == strMeterSign && lIncidentID_b == lIncidentID && lLeaseContID_b == lLeaseContID
                            && lContID_b == lContID && dePerStanAmount_b == dePerStanAmount)
                        {
                            // Both sides of this meter-sign check run the same steps. Inside each
                            // one, the meter sign only decides which columns the written line
                            // receives.
                            if (strMeterSign == "")
                            {
                                // Two periods count as back-to-back when this row ends on the day
                                // the next row starts, or the day before it. For example, an end
                                // of 2023-03-31 joins a next start of 2023-04-01. In that case the
                                // row is only added to the running run and no line is written yet.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_BETA)
                                    || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_BETA))
                                {

                                    // The start date and start reading are taken only from the
                                    // first row of a run, because they are cleared after each line
                                    // is written. The end values are overwritten on every row, so
                                    // the line shows the first start and the last end.
                                    if (strFeesStateDate_b == "")
                                    {
                                        strFeesStateDate_b = strFeesStateDate;
                                    }
                                    strFeesEndDate_b = strFeesEndDate;
                                    if (strStartDegree_b == "")
                                    {
                                        strStartDegree_b = strStartDegree;
                                    }
                                    strEndDegree_b = strEndDegree;
                                    deAmount_Sum += deAmount_B;
                                }
                                else
                                {
                                    // A date gap closes the run with this row included. The run's
                                    // start values come from its first row, and its end values
                                    // come from this row.
                                    if (strFeesStateDate_b == "")
                                    {
                                        strFeesStateDate_b = strFeesStateDate;
                                    }
                                    strFeesEndDate_b = strFeesEndDate;
                                    if (strStartDegree_b == "")
                                    {
                                        strStartDegree_b = strStartDegree;
                                    }
                                    strEndDegree_b = strEndDegree;
                                    dePrecAmount_b += deStanAmount;
                                    deAmount_Sum += deAmount_B;
                                    // The current row's cost name labels the whole run. Every row
                                    // in a run has the same CostID.
                                    DataRow inew = dt1.NewRow();
                                    inew["fymc"] = strCostName;
                                    inew["qj"] = strfyqj;
                                    // On this branch the meter sign is empty, so only the
                                    // date-based part below is used.
                                    if (strMeterSign != "")
                                    {
                                        inew["qd"] = strStartDegree_b;
                                        inew["zd"] = strEndDegree_b;
                                        inew["yl"] = (AppGlobal.StrToDec(strEndDegree_b) - AppGlobal.StrToDec(strStartDegree_b)).ToString();
                                        inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "Price");
                                    }
                                    else
                                    {
                                        inew["qd"] = strFeesStateDate_b;
                                        inew["zd"] = strFeesEndDate_b;
                                        // When CompDateMonth gives a positive value for the run's
                                        // start and end, the label shows both ends. Otherwise it
                                        // shows one date.
                                        if (AppGlobal.CompDateMonth(strFeesStateDate_b, strFeesEndDate_b) > 0)
                                        {
                                            inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate_b).Day.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                        }
                                        else
                                        {
                                            // The single-date label joins the start year with the
                                            // end month and day. For example, a run from
                                            // 2023-03-01 to 2023-03-31 gives "23.3.31".
                                            inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                        }

                                        // Num is read from the last row's StanMemo. When it is
                                        // empty, the usage column is left unset on this path.
                                        string sNum = AppGlobal.GetStanMemoValue(strSteMemo, "Num");

                                        if (sNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                sNum += "㎡";
                                                inew["yl"] = sNum;
                                            }
                                            else
                                            {
                                                inew["yl"] = "";
                                            }
                                        }
                                        // The unit price shown is the StanAmount stored in the
                                        // last row's memo.
                                        inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "StanAmount");
                                    }
                                    // The amount column holds the total of every row in the run,
                                    // not just the current row's due amount.
                                    inew["je"] = deAmount_Sum.ToString();
                                    dt1.Rows.Add(inew);
                                    dt1.AcceptChanges();
                                    // The run state is cleared so the next row starts a new run
                                    // with its own start date and start reading.
                                    strFeesStateDate_b = "";
                                    strFeesEndDate_b = "";
                                    strStartDegree_b = "";
                                    strEndDegree_b = "";
                                    deAmount_Sum = 0;


                                }
                            }
                            else
                            {
                                // This branch handles rows with a meter sign and uses the same
                                // back-to-back date test as the branch without one.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_BETA)
                                    || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_BETA))
                                {

                                    if (strFeesStateDate_b == "")
                                    {
                                        strFeesStateDate_b = strFeesStateDate;
                                    }
                                    strFeesEndDate_b = strFeesEndDate;
                                    if (strStartDegree_b == "")
                                    {
                                        strStartDegree_b = strStartDegree;
                                    }
                                    strEndDegree_b = strEndDegree;
                                    deAmount_Sum += deAmount_B;

                                }
                                else
                                {
                                    // As with rows without a meter sign, a date gap writes the run
                                    // out now, with this row as its last part.
                                    if (strFeesStateDate_b == "")
                                    {
                                        strFeesStateDate_b = strFeesStateDate;
                                    }
                                    strFeesEndDate_b = strFeesEndDate;
                                    if (strStartDegree_b == "")
                                    {
                                        strStartDegree_b = strStartDegree;
                                    }
                                    strEndDegree_b = strEndDegree;
                                    dePrecAmount_b += deStanAmount;
                                    deAmount_Sum += deAmount_B;
                                    DataRow inew = dt1.NewRow();
                                    inew["fymc"] = strCostName;
                                    inew["qj"] = strfyqj;
                                    // On this branch the meter sign is set, so the line gets
                                    // readings, usage from their difference, and the Price value
                                    // from the memo.
                                    if (strMeterSign != "")
                                    {
                                        inew["qd"] = strStartDegree_b;
                                        inew["zd"] = strEndDegree_b;
                                        inew["yl"] = (AppGlobal.StrToDec(strEndDegree_b) - AppGlobal.StrToDec(strStartDegree_b)).ToString();
                                        inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "Price");
                                    }
                                    else
                                    {
                                        inew["qd"] = strFeesStateDate_b;
                                        inew["zd"] = strFeesEndDate_b;
                                        if (AppGlobal.CompDateMonth(strFeesStateDate_b, strFeesEndDate_b) > 0)
                                        {
                                            inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate_b).Day.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                        }
                                        else
                                        {
                                            inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                        }

                                        string sNum = AppGlobal.GetStanMemoValue(strSteMemo, "Num");

                                        if (sNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                sNum += "㎡";
                                                inew["yl"] = sNum;
                                            }
                                            else
                                            {
                                                inew["yl"] = "";
                                            }
                                        }
                                        inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "StanAmount");
                                    }
                                    // The amount is the run's total, as in the branch without a
                                    // meter sign.
                                    inew["je"] = deAmount_Sum.ToString();
                                    dt1.Rows.Add(inew);
                                    dt1.AcceptChanges();
                                    // The run state is cleared here too, so the next row starts
                                    // its own run.
                                    strFeesStateDate_b = "";
                                    strFeesEndDate_b = "";
                                    strStartDegree_b = "";
                                    strEndDegree_b = "";
                                    deAmount_Sum = 0;

                                }
                            }

                        }
                        else
                        {
                            // This branch runs when the merge test fails, including for the final
                            // row, because its next-row index has wrapped to 0. The current row is
                            // added to the open run, and the run is then written out.
                            if (strFeesStateDate_b == "")
                            {
                                strFeesStateDate_b = strFeesStateDate;
                            }
                            strFeesEndDate_b = strFeesEndDate;
                            deAmount_Sum += deAmount_B;

                            if (strStartDegree_b == "")
                            {
                                strStartDegree_b = strStartDegree;
                            }
                            strEndDegree_b = strEndDegree;
                            // The line written here covers every row since the last line was
                            // written, or just this row if no run was open.
                            DataRow inew = dt1.NewRow();


                            inew["fymc"] = strCostName;

                            if (AppGlobal.CompDateMonth(strFeesStateDate_b, strFeesEndDate_b) > 0)
                            {
                                // The period label spans both ends in two-digit-year form. For
                                // example, 2023-01-01 to 2023-03-31 gives "23.1.1-23.3.31".
                                inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate_b).Day.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                            }
                            else
                            {
                                // This single-date form joins the start year, the end month and
                                // the start day. For example, 2023-03-01 to 2023-03-31 gives
                                // "23.3.1". Rows without a meter sign replace this label below.
                                inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate_b).Day.ToString());
                            }

                            // A line with a meter sign shows the run's first start reading and
                            // last end reading, with the unit price taken from Price.
                            if (strMeterSign != "")
                            {
                                inew["qd"] = strStartDegree_b;  //上期度数
                                inew["zd"] = strEndDegree_b;
                                // Usage is the end reading minus the start reading of the whole
                                // run. For example, readings of 1200 and 1250 give 50.
                                inew["yl"] = (AppGlobal.StrToDec(strEndDegree_b) - AppGlobal.StrToDec(strStartDegree_b)).ToString();  //抄表差度数
                                inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "Price");
                            }
                            else
                            {
                                // A line without a meter sign shows the run's start and end dates
                                // and gets its period label again, this time with the end day.
                                inew["qd"] = strFeesStateDate_b;
                                inew["zd"] = strFeesEndDate_b;
                                if (AppGlobal.CompDateMonth(strFeesStateDate_b, strFeesEndDate_b) > 0)
                                {
                                    inew["qj"] = (AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate_b).Day.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_b).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                }
                                else
                                {
                                    inew["qj"] = ( AppGlobal.StrToDate(strFeesStateDate_b).Year.ToString().Substring(2, 2) + "."+ AppGlobal.StrToDate(strFeesEndDate_b).Month.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate_b).Day.ToString());
                                }

                                // Num is read from the memo of the row that closes the run.
                                string sNum = AppGlobal.GetStanMemoValue(strSteMemo, "Num");

                                if (sNum != "")
                                {

                                    // Community 100022 shows a blank usage column. Every other
                                    // community shows the area number with a square-metre unit.
                                    if (strCommID.ToString() != "100022")
                                    {
                                        sNum += "㎡";
                                        inew["yl"] = sNum;
                                    }
                                    else
                                    {
                                        inew["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Without a Num value, the usage column is set to blank rather
                                    // than left unset.
                                    inew["yl"] = "";
                                }

                                // The unit price column shows the StanAmount value from the same
                                // memo.
                                inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "StanAmount");

                            }

                            // The line amount is the run total, which includes this row's own due
                            // amount just added.
                            inew["je"] = deAmount_Sum.ToString();
                            dt1.Rows.Add(inew);
                            dt1.AcceptChanges();
                            strFeesStateDate_b = "";
                            strFeesEndDate_b = "";
                            strStartDegree_b = "";
                            strEndDegree_b = "";
                            // The carried amount is reset only on this branch, not when a run
                            // closes on the date break above.
                            dePrecAmount_b = 0;
                            deAmount_Sum = 0;

                        }
                        // The next-row fields are zeroed before moving on, so no value from this
                        // comparison carries into the next row.
                        lCostID_b = 0;
                        lCustID_b = 0;
                        lRoomID_b = 0;
                        lHandID_b = 0;
                        strMeterSign_b = "";
                        strFeesStateDate_BETA = "";
                        strFeesEndDate_BETA = "";
                    }
                    else
                    {
                        // In non-merge mode, each fee row gives exactly one line, and no run state
                        // is used.
                        DataRow inew = dt1.NewRow();
                        inew["fymc"] = strCostName;
                        if (strFeesEndDate != "")
                        {
                            // Without merging, each fee becomes its own line labelled by the
                            // end-date month, for example "23年3月". The due date is used when there
                            // is no end date.
                            inew["qj"] = (AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月");
                        }
                        else
                        {
                            inew["qj"] = (AppGlobal.StrToDate(strAccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strAccountsDueDate).Month.ToString() + "月");
                        }

                        // A row with a meter sign shows its own start and end readings, with Price
                        // as the unit price.
                        if (strMeterSign != "")
                        {
                            inew["qd"] = strStartDegree;
                            inew["zd"] = strEndDegree;
                            // Without merging, usage comes from the stored dosage value rather
                            // than from the difference between readings.
                            inew["yl"] = strDosage;
                            inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "Price");
                        }
                        else
                        {
                            // A row without a meter sign shows its own period dates. The month
                            // label is written again with the same rule as above.
                            inew["qd"] = strFeesStateDate;
                            inew["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                inew["qj"] = (AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月");
                            }
                            else
                            {
                                inew["qj"] = (AppGlobal.StrToDate(strAccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strAccountsDueDate).Month.ToString() + "月");
                            }

                            // Num follows the same rule as in merge mode: the area gets a
                            // square-metre unit, except for community 100022, where it is blank.
                            string sNum = AppGlobal.GetStanMemoValue(strSteMemo, "Num");

                            if (sNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    sNum += "㎡";
                                    inew["yl"] = sNum;
                                }
                                else
                                {
                                    inew["yl"] = "";
                                }
                            }
                            else
                            {
                                inew["yl"] = "";
                            }
                            inew["ddj"] = AppGlobal.GetStanMemoValue(strSteMemo, "StanAmount");
                        }
                        // Each line's amount is just this row's due amount.
                        inew["je"] = deDueAmount.ToString();
                        dt1.Rows.Add(inew);
                        dt1.AcceptChanges();

                    }
                    // The index goes up after the row is handled, so on the next pass iNext points
                    // one row further on.
                    cost_count++;
                }
                #endregion
                #endregion
            }
            // Earlier arrears are unpaid fees for this customer and this room that were due before
            // the range start. Unlike the main query, this one filters by room.
            strSql = " and IsCharge = 0 ";
            // Customer and room IDs are both written as the numbers from StrToLong.
            strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strSql += " and DebtsAmount > 0 ";
            // The test is strictly less than, so a fee due on the range's first day counts in the
            // main query and not here.
            strSql = strSql + " and AccountsDueDate < '" + strStateDateSql + "' ";
            strSql += "  and isnull(IsPrec,0) = 0  ";

            // This query passes its filter through the SQLEx property of a TbHSPRFees object,
            // given by reference, rather than as a plain string.
            DBComTables.Charges.TbHSPRFees pTbHSPRFees = new DBComTables.Charges.TbHSPRFees();
            pTbHSPRFees.SQLEx = strSql;
            System.Data.DataTable dt3 = pBu.HSPR_Fees_Base_Filter(ref pTbHSPRFees);  //取得费用项目记录					
            // With no earlier rows, the arrears figure stays at zero.
            if (dt3.Rows.Count > 0)
            {
                for (int i = 0; i < dt3.Rows.Count; i++)
                {
                    // The outstanding debts are summed into the earlier-arrears figure. For example,
                    // 120 and 80 give 200.
                    deArrearsAmount += AppGlobal.StrToDec(dt3.Rows[i]["DebtsAmount"].ToString());
                }

            }
            #region 生成输出
            /* 1生成数据 */
            if (dt1.Rows.Count > 0)  //该客户该房有欠费
            {
                #region 再分页
                // irow is the number of pages, and each page gets one ROW element.
                int irow = 0;
                // The page count rounds up at seven lines per page. For example, 15 lines give 3
                // pages and 14 lines give 2.
                if (dt1.Rows.Count % 7 == 0)
                {
                    irow = dt1.Rows.Count / 7;
                }
                else
                {
                    irow = dt1.Rows.Count / 7 + 1;
                }
                // Cost_jeall grows as lines are written to pages, and its last-page value is
                // printed as this period's amount due.
                decimal Cost_jeall = 0;
                // The total of every detail line in the notice decides whether its pages are saved.
                decimal deNoticeTotal = 0;
                for (int t = 0; t < dt1.Rows.Count; t++)
                {
                    // The je values are stored as text, so they are parsed back with StrToDec to
                    // be summed.
                    deNoticeTotal += AppGlobal.StrToDec(dt1.Rows[t]["je"].ToString());
                }
                for (int j = 0; j < irow; j++)
                {
                    // The end index is capped at the line count. For example, with 15 lines the
                    // third page covers only index 14.
                    int kkk = (j + 1) * 7;
                    // j1 counts the slots filled on this page, from 1 to 7, and sets the numeric
                    // suffix of each tag.
                    int j1 = 0;
                    // A new builder is made for each page, so each saved XML holds exactly one
                    // ROW.
                    StringBuilder strXML = new StringBuilder("");
                    // strGLInfo gets no content here and is passed on empty.
                    StringBuilder strGLInfo = new StringBuilder("");

                    // Reset to zero on each page, then set from the prepaid lookup below.
                    decimal qqk_je = 0;
                    if (kkk > dt1.Rows.Count)
                    {
                        kkk = dt1.Rows.Count;
                    }
                    strXML.Append("<ROW>");
                    // Reading row 0 is valid here, because detail lines exist only when the fee
                    // query returned rows.
                    strXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The header range is formatted from the caller's date strings, not from the
                    // fee rows.
                    strXML.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日")
                        + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");


                    // Page j covers indices j*7 up to kkk minus one. For example, the second page
                    // (j = 1) covers indices 7 to 13.
                    for (int i = j * 7; i < kkk; i++)
                    {
                        j1++;
                        strfymc = "fymc" + j1.ToString();
                        // Line values keep their dt1 text. Only the cost name is passed through
                        // SecurityElement.Escape.
                        strXML.Append("<" + strfymc + ">" + System.Security.SecurityElement.Escape(dt1.Rows[i]["fymc"].ToString()) + "</" + strfymc + ">");
                        strfyqj = "qj" + j1.ToString();
                        strXML.Append("<" + strfyqj + ">" + dt1.Rows[i]["qj"].ToString() + "</" + strfyqj + ">");
                        strfydj = "qd" + j1.ToString();
                        strXML.Append("<" + strfydj + ">" + dt1.Rows[i]["qd"].ToString() + "</" + strfydj + ">");
                        strfydj = "zd" + j1.ToString();
                        strXML.Append("<" + strfydj + ">" + dt1.Rows[i]["zd"].ToString() + "</" + strfydj + ">");
                        strfydj = "yl" + j1.ToString();
                        strXML.Append("<" + strfydj + ">" + dt1.Rows[i]["yl"].ToString() + "</" + strfydj + ">");
                        strfydj = "dj" + j1.ToString();
                        strXML.Append("<" + strfydj + ">" + dt1.Rows[i]["ddj"].ToString() + "</" + strfydj + ">");
                        strfyje = "je" + j1.ToString();
                        strXML.Append("<" + strfyje + ">" + dt1.Rows[i]["je"].ToString() + "</" + strfyje + ">");
                        // This total is never reset between pages, so on each page it holds the
                        // sum of all lines so far. For example, 10 lines of 100 give 700 on page 1
                        // and 1000 on page 2.
                        Cost_jeall += AppGlobal.StrToDec(dt1.Rows[i]["je"].ToString());
                    }
                    // The flag is always 0 inside this block, because the detail table is known to
                    // be non-empty.
                    int iIsEmpty = 0;
                    if (dt1.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to seven are written as empty tags, so every page carries
                    // the same fixed set of fields.
                    for (int i = j1 + 1; i <= 7; i++)
                    {
                        strfymc = "fymc" + i.ToString();
                        strXML.Append("<" + strfymc + ">" + "</" + strfymc + ">");
                        strfyqj = "qj" + i.ToString();
                        strXML.Append("<" + strfyqj + ">" + "</" + strfyqj + ">");
                        strfydj = "qd" + i.ToString();
                        strXML.Append("<" + strfydj + ">" + "</" + strfydj + ">");
                        strfydj = "zd" + i.ToString();
                        strXML.Append("<" + strfydj + ">" + "</" + strfydj + ">");
                        strfydj = "yl" + i.ToString();
                        strXML.Append("<" + strfydj + ">" + "</" + strfydj + ">");
                        strfydj = "dj" + i.ToString();
                        strXML.Append("<" + strfydj + ">" + "</" + strfydj + ">");
                        strfyje = "je" + i.ToString();
                        strXML.Append("<" + strfyje + ">" + "</" + strfyje + ">");
                    }
                    // 2查询是否有欠收款
                    DataTable dtqq = pBu.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                    // Only the first returned row's PrecAmount is used.
                    if (dtqq.Rows.Count > 0)
                    {
                        //需要扣减预收款
                        qqk_je = AppGlobal.StrToDec(dtqq.Rows[0]["PrecAmount"].ToString());
                    }
                    // Totals appear only on the last page. A single page is also the last page.
                    if (irow == 1)
                    {
                        // With one page, that page is the last, and Cost_jeall already holds the
                        // sum of all lines.
                        decimal deall = 0;
                        // The cumulative due amount is this range's total plus the earlier
                        // arrears. For example, 1000 plus 200 gives 1200.
                        deall = Cost_jeall + deArrearsAmount;
                        // Both tags get the same decimal value in its default text form.
                        strXML.Append("<bcyj>" + Cost_jeall + "</bcyj>");
                        strXML.Append("<bcyjdx>" + Cost_jeall + "</bcyjdx>");
                        strXML.Append("<qqqf>" + deArrearsAmount + "</qqqf>");
                        strXML.Append("<ljyj>" + deall.ToString() + "</ljyj>");
                        // The prepaid amount is printed as is and is not subtracted from any total
                        // here.
                        strXML.Append("<yjye>" + qqk_je + "</yjye>");
                        strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // The last-page signature is the company name followed by the inscription.
                        strXML.Append("<xqmc>" + CorpName + " " + strInscribeNameValue + "</xqmc>");
                        // The print date is the server's current date in its short date format.
                        strXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                    }
                    else
                    {

                        // Only the final page of several gets totals, and by then Cost_jeall
                        // covers every line.
                        if (j + 1 == irow)
                        {
                            decimal deall = 0;
                            deall = Cost_jeall + deArrearsAmount;
                            strXML.Append("<bcyj>" + Cost_jeall + "</bcyj>");
                            strXML.Append("<bcyjdx>" + Cost_jeall + "</bcyjdx>");
                            strXML.Append("<qqqf>" + deArrearsAmount + "</qqqf>");
                            strXML.Append("<ljyj>" + deall.ToString() + "</ljyj>");
                            strXML.Append("<yjye>" + qqk_je + "</yjye>");
                            strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXML.Append("<xqmc>" + CorpName + " " + strInscribeNameValue + "</xqmc>");
                            strXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                        }
                        else
                        {

                            // Pages before the last leave the total fields empty, and their
                            // signature line leaves out the company name.
                            strXML.Append("<bcyj>" + "</bcyj>");
                            strXML.Append("<bcyjdx>" + "</bcyjdx>");
                            strXML.Append("<qqqf>" + "</qqqf>");
                            strXML.Append("<ljyj>" + "</ljyj>");
                            strXML.Append("<yjye>" + "</yjye>");
                            // Every page repeats the print content, whether or not it is the last
                            // page.
                            strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXML.Append("<xqmc>" + strInscribeNameValue + "</xqmc>");
                            strXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    strXML.Append("</ROW>");

                    dt.Dispose();


                    // A decimal's text form is never empty, so only the comparison symbol decides
                    // whether any check runs. An unknown symbol saves nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only the four symbols below are handled, and any other value falls
                        // through without saving.
                        switch (strCompSymbol)
                        {

                            // Each page is tested against the total of the whole notice, so all
                            // pages of a notice pass or fail together.
                            case "<>":
                                {
                                    if (deNoticeTotal != deAmount)
                                    {
                                        // A page is saved only when the notice total meets the
                                        // chosen comparison, so a notice is saved whole or not
                                        // at all.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                           UserCode, strCustID, strRoomID, strXML.ToString(),
                                           strGLInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                            // A page is saved when the notice total is at least the given amount.
                            // For example, a total of 1200 with an amount of 1000 passes.
                            case ">=":
                                {
                                    //比如假设大于本期应收：
                                    if (deNoticeTotal >= deAmount)
                                    {
                                        // Each call stores one page, with the caller's range
                                        // strings, the IDs as text and the page XML.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                           UserCode, strCustID, strRoomID, strXML.ToString(),
                                           strGLInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                            // The strict form leaves out a notice whose total exactly equals the
                            // amount.
                            case ">":
                                {
                                    if (deNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                           UserCode, strCustID, strRoomID, strXML.ToString(),
                                           strGLInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                            // A notice is saved only when its total matches the amount exactly, to
                            // the decimal.
                            case "=":
                                {
                                    //比如假设等于于本期应收：
                                    if (deNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                           UserCode, strCustID, strRoomID, strXML.ToString(),
                                           strGLInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                        }
                    }


                }
                #endregion
            }

            #endregion

        }
    }
}
