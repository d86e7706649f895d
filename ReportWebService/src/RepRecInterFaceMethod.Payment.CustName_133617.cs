/*
 * Builds one customer's payment notice pages and saves them through InsertReportPayment. Unpaid,
 * non-prepaid fees in the requested due-date window are read, and each becomes one formatted line
 * in a temporary table. In merge mode, adjacent matching rows whose periods touch are first joined
 * into a single line. Older unpaid fees are summed as earlier arrears, and the lines are laid out
 * twelve per page as XML rows. Each page carries header, line and summary tags plus an image
 * command. Every page is saved only when the total of all lines passes the requested comparison
 * with deAmount.
 */
using System;
using System.Text;
using BusinessRule;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBComTables.Charges;
using DBComTables;
using Newtonsoft.Json;
using System.Data;
using System.IO.Compression;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Nothing is returned; the only output is the InsertReportPayment calls. LoginSQLConnStr
        /// feeds both the business-rule queries and the insert. strIsComb "1" turns on merging of
        /// adjacent rows. strCompSymbol with deAmount decides whether any page is saved at all.
        /// strCompSymbol must not be null once there are lines to print, because ToString is called
        /// on it. strCorpID and strCommID switch two formatting cases.
        /// </summary>
        public void CrePaymentRepName_CustName_133617(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
                                   string CorpName,string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Assigned inside the page loop before each InsertReportPayment call, so it needs no
            // initial value.
            int iIsEmpty;
            string fieldName;
            decimal deBepLastAmount;
            // Starts at 0, so the arrears tags show 0 when the arrears query finds no rows.
            deBepLastAmount = 0;
            string strInscribe = strInscribeName;
            // Stays "0" throughout and is passed as the room to InsertReportPayment; pages are
            // built per customer, not per room.
            string strRoomID = "0";
            // The period bounds are concatenated into SQL string literals, so single quotes are
            // doubled. A null bound becomes an empty literal rather than throwing.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Holds one printable line per charge or merged run. Every column is a preformatted
            // string, and je is parsed back to decimal when pages are totalled.
            DataTable pft = new DataTable(); //费用信息临时表
            //模板中的标签
            pft.Columns.Add("dybh", typeof(System.String));
            pft.Columns.Add("fymc", typeof(System.String));
            pft.Columns.Add("qj", typeof(System.String));
            pft.Columns.Add("qd", typeof(System.String));
            pft.Columns.Add("zd", typeof(System.String));
            pft.Columns.Add("yl", typeof(System.String));
            // The ddj value is later written under the page tag named dj, not ddj.
            pft.Columns.Add("ddj", typeof(System.String));
            pft.Columns.Add("je", typeof(System.String));
            // Each condition begins with "and", so the fragment is appended to a condition inside
            // the filter method. The base conditions keep only uncharged rows with a positive debt
            // that are not prepaid.
            string strSSQL0 = " and IsCharge = 0 ";
            // The customer ID goes through StrToLong and back to text, so only a number, not the
            // raw argument, reaches the SQL.
            strSSQL0 = strSSQL0 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strSSQL0 = strSSQL0 + " and DebtsAmount > 0 ";
            strSSQL0 = strSSQL0 + "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" adds no property condition at all. Any other value is parsed as
            // an int and compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strSSQL0 = strSSQL0 + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated entry is parsed separately; for example, "12,30" becomes
                // "CostID in ( 12,30)". An empty or null list adds no cost condition.
                strSSQL0 = strSSQL0 + " and CostID in ( " + string.Join(",", Array.ConvertAll(strCostIDs.Split(','), x => AppGlobal.StrToLong(x).ToString())) + ")";
            }
            // SQL BETWEEN includes both bounds, so fees due on the first or last day of the period
            // are selected.
            string datt = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";
            // With type 2, a row also qualifies when its NewAccountsDuedate falls in the same
            // window.
            if (iFeesDueDateType == 2)
            {
                datt = datt + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }
            // The parentheses keep the OR from type 2 inside the date test. Without them, a
            // matching NewAccountsDuedate would bypass the customer and debt conditions.
            strSSQL0 = strSSQL0 + " and (" + datt + ")";
            // This single instance serves the fee query, the arrears query and the per-page
            // prepaid-balance query.
            TWBusinRule wh_TWBusinRule = new TWBusinRule(LoginSQLConnStr);
            // Merging only ever compares a row with the one after it, so the order of the returned
            // rows decides which charges can combine.
            DataTable dtCommRoom = wh_TWBusinRule.HSPR_ContributionsFees_Filter(strSSQL0);
            if (dtCommRoom.Rows.Count > 0)
            {
                // These variables hold the current row's values. The *Next variables below hold
                // the following row's values for the merge comparison.
                string strCostName = "";
                string strRoomSign = "";
                string strFeesDueDate = "";
                string strNowFeesStateDate = "";
                string strNowFeesEndDate = "";
                string strStateDate = "";
                string strEndDate = "";
                long lnCostID = 0L;
                long lnCustID = 0L;
                long lnRoomID = 0L;
                long lnHandID = 0L;
                long lnIncidentID = 0L;
                long lnLeaseContID = 0L;
                long lnContID = 0L;

                string strMeterSign = "";
                decimal decPerStanAmount = 0;


                string stranadd = "";
                string strFeesMemo = "";

                long lnCostIDNext = 0L;
                long lnCustIDNext = 0L;
                long lnRoomIDNext = 0L;
                long lnHandIDNext = 0L;
                long lnIncidentIDNext = 0L;
                long lnLeaseContIDNext = 0L;
                long lnContIDNext = 0L;

                decimal decPerStanAmountNext = 0;

                // The running amount of the merged run still open; it is reset to 0 each time a
                // line is written.
                decimal deBepLastSumB = 0;
                // The start and end of the open run. An empty start means no run is open, so the
                // next row's own start date becomes the run start.
                string strFeesStateDate = ""; //计费日期
                string strFeesEndDate = "";


                string strMeterSignNext = "";
                decimal dePerAmount = 0;
                decimal decStanAmount = 0;
                string strStanAmountValue = "";
                string strStartDegree = "";
                string strEndDegree = "";

                string strcheckdatezx = "";

                DataRow data = null;
                int iRecordCount = dtCommRoom.Rows.Count;
                // With one row there is nothing to merge. Turning merging off makes that row use
                // the single-row layout, whose period text uses the 年/月 style, instead of the
                // merged layout.
                if(dtCommRoom.Rows.Count ==1)
                {
                    strIsComb = "0";
                }
                // Zero-based index of the current row, used to locate the row that follows it.
                int iRecord = 0;
                foreach (DataRow dr in dtCommRoom.Rows)
                {

                    // Every numeric key goes through StrToLong on its text form, so both the
                    // current and next rows are compared on the same parsed values.
                    lnCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lnCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lnRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lnHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lnIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lnLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lnContID = AppGlobal.StrToLong(dr["ContID"].ToString());

                    decPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());

                    strMeterSign = dr["MeterSign"].ToString();
                    strRoomSign = dr["RoomSign"].ToString();
                    stranadd = dr["StanMemo"].ToString();
                    strFeesMemo = dr["FeesMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    strStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    if (strFeesDueDate != "")
                    {
                        strcheckdatezx = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    // Meter readings and dosage come from keyed entries in the row's StanMemo
                    // text. The non-comb meter layout uses these three values directly.
                    strStartDegree = AppGlobal.GetStanMemoValue(stranadd, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(stranadd, "EndDegree");
                    strStanAmountValue = AppGlobal.GetStanMemoValue(stranadd, "Dosage");
                    // The line amount is the remaining DebtsAmount, not the original charge, so
                    // partly paid fees print what is still owed.
                    dePerAmount = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                    decStanAmount = dePerAmount;
                    // In merge mode, each row either extends the open run, which writes nothing,
                    // or closes it, which writes one line covering the run's first start to its
                    // last end.
                    if (strIsComb == "1")
                    {

                        int t = iRecord + 1;
                        if (t >= iRecordCount)
                        {
                            t = 0;
                        }
                        // The row after the current one is compared; past the last row the index
                        // wraps to 0, and the last row never counts as a match, so its run is
                        // always written.
                        DataRow drNext = dtCommRoom.Rows[t];

                        lnCostIDNext = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        lnCustIDNext = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        lnRoomIDNext = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        lnHandIDNext = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        lnIncidentIDNext = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        lnLeaseContIDNext = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        lnContIDNext = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        decPerStanAmountNext = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        strMeterSignNext = drNext["MeterSign"].ToString();
                        strNowFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
                        strNowFeesEndDate = AppGlobal.StrDateToDate(drNext["FeesEndDate"].ToString());

                        // A row joins with the next only when cost, customer, room, HandID,
                        // incident, lease contract, contract, meter sign and per-standard amount
                        // are all equal. The condition t != 0 excludes the wrapped comparison for
                        // the last row.
                        if (lnCostIDNext == lnCostID && lnCustIDNext == lnCustID
                            && lnRoomIDNext == lnRoomID && lnHandIDNext == lnHandID && strMeterSignNext == strMeterSign && lnIncidentIDNext == lnIncidentID
                            && lnLeaseContIDNext == lnLeaseContID && lnContIDNext == lnContID && decPerStanAmount == decPerStanAmountNext && t != 0)
                        {
                            // The meter and non-meter branches apply the same contiguity test and
                            // write the same kind of line.
                            if (strMeterSign == "")
                            {
                                // The periods touch when the next row starts on this row's end
                                // date or on the day after it. For example, a row ending on the
                                // last day of a month and a row starting on the 1st of the next
                                // month are joined.
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strNowFeesStateDate)
                                            || AppGlobal.StrToDate(strEndDate).AddDays(1.0) == AppGlobal.StrToDate(strNowFeesStateDate))
                                {
                                    // Only the first row of a run sets the start, so a run keeps
                                    // its earliest start date.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = strStateDate;
                                    }
                                    strFeesEndDate = strEndDate;
                                    // The run continues: this row's amount is added and its end
                                    // becomes the run end, but no line is written yet.
                                    deBepLastSumB = deBepLastSumB + decStanAmount;
                                }
                                else
                                {
                                    // The next row matches but leaves a gap, so the open run is
                                    // closed here, including this row.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = strStateDate;
                                    }
                                    strFeesEndDate = strEndDate;
                                    // Both branches give the running sum plus this row's amount,
                                    // because the sum is 0 when no run was open.
                                    if (deBepLastSumB != 0)
                                    {
                                        deBepLastSumB = deBepLastSumB + decStanAmount;
                                    }
                                    else
                                    {
                                        deBepLastSumB = decStanAmount;
                                    }
                                    data = pft.NewRow();
                                    data["dybh"] = strRoomSign;
                                    data["fymc"] = strCostName;
                                    // For any strCorpID other than "1241", years print as two
                                    // digits; for "1241", as four.
                                    if (strCorpID != "1241")
                                    {
                                        // When CompDateMonth reports a positive result, the period
                                        // prints as a start-to-end range. Otherwise it prints the
                                        // start year with the end month only.
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            // Substring(2,2) keeps the last two digits of a
                                            // four-digit year, so this assumes StrToDate yields
                                            // years of four digits.
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                    }

                                    if (strMeterSign != "")
                                    {
                                        data["qd"] = AppGlobal.GetStanMemoValue(stranadd, "StartDegree");
                                        data["zd"] = AppGlobal.GetStanMemoValue(stranadd, "EndDegree");
                                        data["yl"] = AppGlobal.GetStanMemoValue(stranadd, "Dosage");
                                        data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "Price");
                                    }
                                    else
                                    {
                                        // Without a meter, the from/to columns carry the run's
                                        // dates, and the quantity is the memo's Num with a
                                        // square-metre unit appended.
                                        data["qd"] = strFeesStateDate;
                                        data["zd"] = strFeesEndDate;
                                        strStanAmountValue = AppGlobal.GetStanMemoValue(stranadd, "Num");
                                        if (strStanAmountValue != "")
                                        {
                                            strStanAmountValue = strStanAmountValue + "㎡";
                                            data["yl"] = strStanAmountValue;
                                        }
                                        else
                                        {
                                            data["yl"] = "";
                                        }

                                        // Memo values come from stranadd, which belongs to the row
                                        // that closes the run, so a merged line shows the last
                                        // row's unit price.
                                        data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "StanAmount");
                                    }


                                    // The line amount is the whole run's total, not only this
                                    // row's debt.
                                    data["je"] = deBepLastSumB.ToString();

                                    pft.Rows.Add(data);
                                    pft.AcceptChanges();

                                    // Clearing the run state means the next row starts a new run
                                    // with its own start date and amount.
                                    strFeesStateDate = "";
                                    strFeesEndDate = "";
                                    deBepLastSumB = 0;
                                }

                            }
                            else
                            {
                                // Same contiguity test as the non-meter branch.
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strNowFeesStateDate)
                                            || AppGlobal.StrToDate(strEndDate).AddDays(1.0) == AppGlobal.StrToDate(strNowFeesStateDate))
                                {
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = strStateDate;
                                    }
                                    strFeesEndDate = strEndDate;

                                    deBepLastSumB = deBepLastSumB + decStanAmount;
                                }
                                else
                                {
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = strStateDate;
                                    }
                                    strFeesEndDate = strEndDate;
                                    if (deBepLastSumB != 0)
                                    {
                                        deBepLastSumB = deBepLastSumB + decStanAmount;
                                    }
                                    else
                                    {
                                        deBepLastSumB = decStanAmount;
                                    }
                                    data = pft.NewRow();
                                    data["dybh"] = strRoomSign;
                                    data["fymc"] = strCostName;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                                + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                    }

                                    if (strMeterSign != "")
                                    {
                                        data["qd"] = AppGlobal.GetStanMemoValue(stranadd, "StartDegree");
                                        data["zd"] = AppGlobal.GetStanMemoValue(stranadd, "EndDegree");
                                        data["yl"] = AppGlobal.GetStanMemoValue(stranadd, "Dosage");
                                        data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "Price");
                                    }
                                    else
                                    {
                                        data["qd"] = strFeesStateDate;
                                        data["zd"] = strFeesEndDate;
                                        strStanAmountValue = AppGlobal.GetStanMemoValue(stranadd, "Num");
                                        if (strStanAmountValue != "")
                                        {
                                            strStanAmountValue = strStanAmountValue + "㎡";
                                            data["yl"] = strStanAmountValue;
                                        }
                                        else
                                        {
                                            data["yl"] = "";
                                        }

                                        data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "StanAmount");
                                    }


                                    data["je"] = deBepLastSumB.ToString();

                                    pft.Rows.Add(data);
                                    pft.AcceptChanges();

                                    strFeesStateDate = "";
                                    strFeesEndDate = "";
                                    deBepLastSumB = 0;
                                }
                            }

                        }
                        else
                        {
                            // Reached when the next row differs, or for the last row in merge
                            // mode. The open run, or this row alone, is always written here.
                            if (strFeesStateDate == "")
                            {
                                strFeesStateDate = strStateDate;
                            }
                            strFeesEndDate = strEndDate;

                            // Worked case: three matching rows with touching periods and amounts
                            // 100, 100 and 120. The first two only accumulate; the third reaches
                            // this branch because its comparison wraps, giving one line with je
                            // 320.
                            deBepLastSumB = deBepLastSumB + decStanAmount;

                            data = pft.NewRow();
                            data["dybh"] = strRoomSign;
                            data["fymc"] = strCostName;

                            // The same period formatting as in the run-closing branches.
                            if (strCorpID != "1241")
                            {
                                if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                {
                                    data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                        + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                }
                                else
                                {
                                    data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                }
                            }
                            else
                            {
                                if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                {
                                    data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString()
                                        + "-" + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                }
                                else
                                {
                                    data["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                }
                            }

                            if (strMeterSign != "")
                            {
                                data["qd"] = AppGlobal.GetStanMemoValue(stranadd, "StartDegree");
                                data["zd"] = AppGlobal.GetStanMemoValue(stranadd, "EndDegree");
                                data["yl"] = AppGlobal.GetStanMemoValue(stranadd, "Dosage");
                                data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "Price");
                            }
                            else
                            {
                                data["qd"] = strFeesStateDate;
                                data["zd"] = strFeesEndDate;
                                strStanAmountValue = AppGlobal.GetStanMemoValue(stranadd, "Num");
                                if (strStanAmountValue != "")
                                {
                                    strStanAmountValue = strStanAmountValue + "㎡";
                                    data["yl"] = strStanAmountValue;
                                }
                                else
                                {
                                    data["yl"] = "";
                                }

                                data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "StanAmount");
                            }


                            data["je"] = deBepLastSumB.ToString();

                            pft.Rows.Add(data);
                            pft.AcceptChanges();

                            strFeesStateDate = "";
                            strFeesEndDate = "";
                            deBepLastSumB = 0;
                        }
                    }
                    else
                    {
                        // Without merging, each fee row becomes exactly one line holding its own
                        // amount.
                        data = pft.NewRow();
                        data["dybh"] = strRoomSign;
                        data["fymc"] = strCostName;
                        // The period shows only the end month in 年/月 style. When the row has no
                        // end date, the due date is used instead.
                        if (strEndDate != "")
                        {
                            data["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            data["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }

                        // Metered rows print start and end readings, dosage and price from the
                        // memo.
                        if (strMeterSign != "")
                        {
                            data["qd"] = strStartDegree;
                            data["zd"] = strEndDegree;
                            data["yl"] = strStanAmountValue;
                            data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "Price");
                        }
                        else
                        {
                            // Unmetered rows print the row's own start and end dates as the
                            // from/to columns.
                            data["qd"] = strStateDate;
                            data["zd"] = strEndDate;

                            if (strEndDate != "")
                            {
                                data["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                data["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }

                            strStanAmountValue = AppGlobal.GetStanMemoValue(stranadd, "Num");
                            if (strStanAmountValue != "")
                            {
                                // For strCommID "100022", the area quantity is left blank even
                                // when Num is present.
                                if (strCommID.ToString() != "100022")
                                {
                                    strStanAmountValue = strStanAmountValue + "㎡";
                                    data["yl"] = strStanAmountValue;
                                }
                                else {
                                    data["yl"] = "";
                                }
                            }
                            else
                            {
                                data["yl"] = "";
                            }

                            data["ddj"] = AppGlobal.GetStanMemoValue(stranadd, "StanAmount");
                        }

                        // The line amount is this row's DebtsAmount as read.
                        data["je"] = decStanAmount.ToString();

                        pft.Rows.Add(data);
                        pft.AcceptChanges();
                    }

                    // Must advance on every row so that the next-row lookup stays aligned with the
                    // foreach position.
                    iRecord = iRecord + 1;
                }
            }

            // Earlier arrears are unpaid, non-prepaid fees for the same customer whose due date is
            // before the period start; they are summed from DebtsAmount.
            string strSSQL1 = " and IsCharge = 0 ";
            // Unlike the main query, no IsProperty or CostID condition is added here, so older
            // debts of every fee kind count as arrears.
            strSSQL1 = strSSQL1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + "";
            strSSQL1 = strSSQL1 + " and DebtsAmount > 0 ";
            // Strictly before the period start, so these fees never overlap with lines already
            // selected by the inclusive BETWEEN window.
            strSSQL1 = strSSQL1 + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            strSSQL1 = strSSQL1 + "  and isnull(IsPrec,0) = 0  ";

            TbHSPRFees tmRowSet_HSPR_Fees_Base ;
            tmRowSet_HSPR_Fees_Base = new TbHSPRFees();
            // The arrears filter is handed over through the SQLEx member of the row-set object,
            // not as a plain argument.
            tmRowSet_HSPR_Fees_Base.SQLEx = strSSQL1;

            DataTable dtFees = wh_TWBusinRule.HSPR_Fees_Base_Filter(ref tmRowSet_HSPR_Fees_Base);
            if (dtFees.Rows.Count > 0)
            {
                // Every returned row's remaining debt is added; no rows leaves the arrears at 0.
                for (int i = 0; i < dtFees.Rows.Count; i++)
                {
                    deBepLastAmount = deBepLastAmount + AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // With no lines, no pages are built and nothing is saved, even if older arrears exist.
            if (pft.Rows.Count > 0)
            {
                int iRow = 0;
                // Page count is rows divided by 12, rounded up. For example, 24 rows give 2 pages
                // and 25 rows give 3.
                if (pft.Rows.Count % 12 == 0)
                {
                    iRow = pft.Rows.Count / 12;
                }
                else
                {
                    iRow = (pft.Rows.Count / 12) + 1;
                }
                // Declared outside the page loop, so it keeps accumulating across pages. On the
                // last page it equals the total of every line, not just that page's lines.
                decimal decBJ;
                decBJ = 0;
                // The total of every line on the notice. Each page compares this same figure with
                // deAmount, so either every page is saved or none is.
                decimal decAllBJ = 0;
                foreach (DataRow drBJ in pft.Rows)
                {
                    decAllBJ += AppGlobal.StrToDec(drBJ["je"].ToString());
                }
                for (int df = 0; df < iRow; df++)
                {
                    // Exclusive end index for this page's lines, clamped to the row count for a
                    // short last page.
                    int _num = (df + 1) * 12;
                    int iPageRow = 0;
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder stb = new StringBuilder("");
                    decimal decYE;
                    decYE = 0;
                    // For example, with 25 rows, page index 2 gives 36, which is clamped to 25, so
                    // only line index 24 is printed.
                    if (_num > pft.Rows.Count)
                    {
                        _num = pft.Rows.Count;
                    }

                    sb.Append("<ROW>");
                    // The addressee name is taken from the first fee row. Text that can contain
                    // markup characters is passed through SecurityElement.Escape.
                    sb.Append("<yqr>至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtCommRoom.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The header period comes from the requested bounds, not from the selected
                    // fees' dates.
                    sb.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");

                    // iPageRow numbers the tags 1 to 12 within each page, independent of the
                    // line's index in the whole table.
                    for (int j = (df * 12); j < _num; j++)
                    {
                        iPageRow = iPageRow + 1;
                        fieldName = "dybh" + iPageRow.ToString();
                        // The two descriptive text fields are escaped before being placed in the
                        // XML.
                        sb.Append("<" + fieldName + ">" + System.Security.SecurityElement.Escape(pft.Rows[j]["dybh"].ToString()) + "</" + fieldName + ">");

                        fieldName = "fymc" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + System.Security.SecurityElement.Escape(pft.Rows[j]["fymc"].ToString()) + "</" + fieldName + ">");

                        fieldName = "qj" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["qj"].ToString() + "</" + fieldName + ">");

                        fieldName = "qd" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["qd"].ToString() + "</" + fieldName + ">");

                        fieldName = "zd" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["zd"].ToString() + "</" + fieldName + ">");

                        fieldName = "yl" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["yl"].ToString() + "</" + fieldName + ">");

                        // The ddj column is written under the tag dj.
                        fieldName = "dj" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["ddj"].ToString() + "</" + fieldName + ">");

                        fieldName = "je" + iPageRow.ToString();
                        sb.Append("<" + fieldName + ">" + pft.Rows[j]["je"].ToString() + "</" + fieldName + ">");


                        // Adds to the cross-page running total described above.
                        decBJ = decBJ + AppGlobal.StrToDec(pft.Rows[j]["je"].ToString());
                    }

                    // iIsEmpty is 0 whenever there are rows to print, which is always the case inside
                    // this loop.
                    if (pft.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Empty tags fill slots up to 12 so every page has the same fields. For
                    // example, one line on the last page leaves slots 2 to 12 blank, and each
                    // blank slot also gets a bz tag.
                    for (int a = iPageRow + 1; a <= 12; a++)
                    {
                        fieldName = "dybh" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "fymc" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "qj" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "qd" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "zd" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "yl" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "dj" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "je" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");

                        fieldName = "bz" + a.ToString();
                        sb.Append("<" + fieldName + "></" + fieldName + ">");
                    }


                    // The prepaid balance is read again on every page. It is taken from the first
                    // returned row's PrecAmount and stays 0 when no row comes back.
                    DataTable dtYE = wh_TWBusinRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);//预存款余额
                    if (dtYE.Rows.Count > 0)
                    {
                        decYE = AppGlobal.StrToDec(dtYE.Rows[0]["PrecAmount"].ToString());
                    }


                    // A single page carries all the summary figures.
                    if (iRow == 1)//只有一页
                    {
                        decimal decLJ;
                        decLJ = 0;
                        // Cumulative amount equals all lines plus earlier arrears. For example,
                        // lines totalling 300 with arrears of 50 give 350.
                        decLJ = decBJ + deBepLastAmount;
                        sb.Append("<bcyj>" + decBJ.ToString() + "</bcyj>");//本次缴费累计


                        sb.Append("<qqqf>" + deBepLastAmount.ToString() + "</qqqf>");//取前欠费
                        sb.Append("<ljyj>" + decLJ.ToString() + "</ljyj>");//累计欠费
                        sb.Append("<yjye>" + decYE.ToString() + "</yjye>");//预缴款 余额


                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                        sb.Append("<xqmc>" + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");//小区名称
                        sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // Only the final page of a multi-page notice carries the totals. Because
                        // decBJ has run across pages, those totals cover the whole notice.
                        if ((df + 1) == iRow)//最后一页
                        {
                            decimal decLJ;
                            decLJ = 0;
                            decLJ = decBJ + deBepLastAmount;
                            sb.Append("<bcyj>" + decBJ.ToString() + "</bcyj>");
                            sb.Append("<qqqf>" + deBepLastAmount.ToString() + "</qqqf>");
                            sb.Append("<ljyj>" + decLJ.ToString() + "</ljyj>");//累计欠费
                            sb.Append("<yjye>" + decYE.ToString() + "</yjye>");//预缴款 余额


                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                            sb.Append("<xqmc>" + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");//小区名称
                            sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Intermediate pages keep empty summary tags but still carry the text,
                            // inscription and print date.
                            sb.Append("<bcyj></bcyj>");
                            sb.Append("<qqqf></qqqf>");
                            sb.Append("<ljyj></ljyj>");//累计欠费
                            sb.Append("<yjye></yjye>");//预缴款 余额

                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                            sb.Append("<xqmc>" + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");//小区名称
                            sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    sb.Append("</ROW>");
                    // Called on each page pass. Later passes still read the first row of
                    // dtCommRoom for the addressee name.
                    dtCommRoom.Dispose();


                    // Each page gets the same image command. strImage is embedded between quotes
                    // as given, and $RowNum$ stays literal text in the command.
                    stb.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 22 + "),2,\"" + strImage + "\",402</COMMAND>");


                    // The page is saved only when the notice total satisfies the chosen
                    // comparison with deAmount; any other symbol saves nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")//生成符合条件的报表（录入的金额和报表的金额大小比较）
                    {
                        // The comparison always uses the whole-notice total, never the current
                        // page's subtotal.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                {
                                    if (decAllBJ != deAmount)
                                    {
                                        // The page is saved with the fixed room "0", the empty
                                        // flag (0 here), a constant 2, the report ID and the login
                                        // connection string.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), stb.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">=":
                                {
                                    // Saved when the notice total is at least deAmount; for
                                    // example, a total of 500 against 500 is saved.
                                    if (decAllBJ >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), stb.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                            case ">":
                                {
                                    // Strictly greater; a total equal to deAmount saves nothing in
                                    // this case.
                                    if (decAllBJ > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), stb.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);

                                    }
                                    break;
                                }
                            case "=":
                                {
                                    // Exact decimal equality between the notice total and
                                    // deAmount.
                                    if (decAllBJ == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), stb.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);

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
