/*
 * Builds payment-notice XML pages for one customer and room, and stores each page through
 * InsertReportPayment. CrePaymentRepName_RoomXH first queries unpaid fee rows whose due date falls
 * in the requested range. It turns them into display lines in a local DataTable, merging adjacent
 * periods of the same charge when strIsComb is "1", and then sums older outstanding debts due
 * before the range. The lines are split into pages of MaxNum slots, and each page becomes one XML
 * record with a header, numbered line tags, empty padding and summary tags that only the last page
 * fills. Pages are saved only when strCompSymbol compares AllAccount with deAmount and the result
 * is true.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using System.Web.Services;
using Dapper;
using System.Data.SqlClient;
using Newtonsoft;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BusinessRule;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Data.Odbc;
using System.Net.Sockets;
using DBComTables;
using System.Web.Services.Protocols;
using System.Security.Principal;
using System.Dynamic;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// The filter values arrive as strings, and each is converted or stripped before it is
        /// spliced into SQL text. Nothing is returned. Output leaves only through
        /// InsertReportPayment, once for each page that passes the amount test. So an empty fee
        /// query, an empty strCompSymbol or an unrecognised operator saves nothing at all.
        /// </summary>
        public void CrePaymentRepName_RoomXH(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, Int32 iFeesDueDateType, Int32 iStartNum, Int64 UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState)
        {
            // Exclusive upper bound of the tb row indexes on the current page. It is recomputed
            // for each page.
            int MaxRowNumber;
            int iIsEmpty;
            // Reused scratch string that holds the numbered tag name, such as fymc3, while a page
            // is written.
            string strNum = "";
            // Running sum of DueAmount over all in-range rows.
            decimal SumAccountsAmount = 0;
            string strAddress = "";
            // Kept separately from the parameter so that the page loop can place it in the xqmc
            // tag.
            string inscribeName = strInscribeName;
            // Sum of WaivAmount over the in-range rows. It is printed as tzje on the summary page.
            decimal AllAmount = 0;
            // Sum of DebtsAmount of rows due before the range start. It fills qqqf and part of
            // ljyj.
            decimal priorAmount = 0;
            // tb holds the display lines, one per fee row or one per merged run. Every column
            // holds text. The je column is parsed back with StrToDec for totals, so it must stay a
            // plain decimal string.
            DataTable tb = new DataTable();
            tb.Columns.Add("fymc", typeof(string));
            tb.Columns.Add("qj", typeof(string));
            tb.Columns.Add("qd", typeof(string));
            tb.Columns.Add("zd", typeof(string));
            tb.Columns.Add("yl", typeof(string));
            tb.Columns.Add("ddj", typeof(string));
            tb.Columns.Add("je", typeof(string));
            tb.Columns.Add("nian", typeof(string));
            tb.Columns.Add("yue", typeof(string));
            // Single quotes are doubled because the dates are pasted inside quoted SQL literals. A
            // null date becomes an empty string, so Replace cannot throw.
            string sqlFeesStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlFeesEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // strWhere is a chain of " and ..." clauses handed to the filter procedure. Every
            // appended fragment must start with "and" and keep its surrounding spaces.
            string strWhere = " and IsCharge = 0 ";
            // The IDs go through StrToLong and back to text, so only a number is spliced into the
            // clause.
            strWhere = strWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strWhere += " and DebtsAmount > 0 ";
            strWhere += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty value of "2" adds no IsProperty condition. Any other value is
            // converted to an int and matched against isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strWhere = strWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // An empty strCostIDs adds no cost filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Every character except digits and commas is removed, so "3, 7;x" becomes "3,7"
                // before it is placed in the IN list.
                strWhere = strWhere + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }
            // AccountsDueDate must fall inside the requested range, and BETWEEN includes both
            // ends.
            string feesSectionSql = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";
            if (iFeesDueDateType == 2)
            {
                // Type 2 also accepts rows whose NewAccountsDuedate falls in the range. This OR is
                // the reason the whole date section is wrapped in parentheses when it is appended.
                feesSectionSql = feesSectionSql + " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
            }

            // An empty RoomState adds no room-state condition.
            if (RoomState != "")
            {
                int State = AppGlobal.StrToInt(RoomState.ToString());
                if (State != 0)
                {
                    // Values of 1000 or more filter RoomState by the remainder, so 1003 gives
                    // RoomState = 3. Smaller non-zero values filter NowRoomState directly, so 5
                    // gives NowRoomState = 5. Zero adds no condition.
                    if (State >= 1000)
                    {
                        State = State % 1000;
                        strWhere = strWhere + " and RoomState = " + State.ToString() + " ";
                    }
                    else
                    {
                        strWhere = strWhere + " and NowRoomState = " + State.ToString() + " ";
                    }
                }
            }
            // The parentheses keep the optional OR from escaping the and-chain before it. Without
            // them, a row matching only the NewAccountsDuedate test would skip every other
            // condition.
            strWhere = strWhere + " and (" + feesSectionSql + ")";
            #region 本期已出账
            // dt holds the in-range fee rows. The combine pass below compares each row only with
            // the row that follows it, so related rows merge only when the query returns them next
            // to each other.
            DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strWhere);
            if (dt.Rows.Count > 0)
            {
                // These hold display values read from the current row on each pass of the loop.
                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";

                // Start degree, end degree and dosage of the current row, read from its StanMemo
                // text.
                string sStartDegree = "";
                string sEndDegree = "";
                string sDosage = "";

                // The iPrev* group and the values read beside it describe the current row. The
                // iNow* group below describes the lookahead row.
                Int64 iPrevCostID = 0;
                Int64 iPrevCustID = 0;
                Int64 iPrevRoomID = 0;
                Int64 iPrevHandID = 0;
                Int64 iPrevIncidentID = 0;
                Int64 iPrevLeaseContID = 0;
                Int64 iPrevContID = 0;
                decimal deAccounts = 0;
                decimal deAccountsPer = 0;
                string sMeterSignPrev = "";
                string strVceptDateMemo = "";
                string sStanMemoPrev = "";
                string sFeesMemoPrev = "";
                string sLastFeesStateDate = "";
                string sLastFeesEndDate = "";

                // Values read from the lookahead row. Each one is compared with its iPrev*
                // counterpart.
                Int64 iNowCostID = 0;
                Int64 iNowCustID = 0;
                Int64 iNowRoomID = 0;
                Int64 iNowHandID = 0;
                Int64 iNowIncidentID = 0;
                Int64 iNowLeaseContID = 0;
                Int64 iNowContID = 0;
                decimal deNowAccounts = 0;
                string sMeterSignNow = "";
                string sStateDate = "";
                string sEndDate = "";

                // Run accumulators. Only the first row of a run sets the start date and start
                // degree, while every row in the run sets the end date and end degree. A written
                // line therefore spans from the first row of the run to its last row.
                string sTmpStartDate = "";
                string sTmpEndDate = "";
                string sTmpStartDegree = "";
                string sTmpEndDegree = "";

                // AccountsAmount is the running DueAmount total of the open run. It becomes the je
                // of the merged line and is zeroed after each write.
                decimal AccountsAmountPer = 0;
                decimal AccountsAmount = 0;

                // iAccount is the row count, which tells the lookahead when to wrap.
                int iAccount = dt.Rows.Count;
                int i = 0;
                // With a single row there is nothing to merge, so that row goes through the
                // per-row branch and its formatting.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                //查找废免金额
                for (int h = 0; h < dt.Rows.Count; h++)
                {
                    AllAmount = AllAmount + AppGlobal.StrToDec(dt.Rows[h]["WaivAmount"].ToString());
                }
                foreach (DataRow row in dt.Rows)
                {
                    // The identity fields of the current row. They must all equal the lookahead's
                    // values before the two rows can merge.
                    iPrevCostID = AppGlobal.StrToLong(row["CostID"].ToString());
                    iPrevCustID = AppGlobal.StrToLong(row["CustID"].ToString());
                    iPrevRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                    iPrevHandID = AppGlobal.StrToLong(row["HandID"].ToString());
                    iPrevIncidentID = AppGlobal.StrToLong(row["IncidentID"].ToString());
                    iPrevLeaseContID = AppGlobal.StrToLong(row["LeaseContID"].ToString());
                    iPrevContID = AppGlobal.StrToLong(row["ContID"].ToString());
                    deAccountsPer = AppGlobal.StrToDec(row["PerStanAmount"].ToString());
                    sMeterSignPrev = row["MeterSign"].ToString();
                    // sLastFeesStateDate and sLastFeesEndDate hold the current row's own period.
                    // The continuity test compares sLastFeesEndDate with the start of the next
                    // row.
                    sLastFeesStateDate = AppGlobal.StrDateToDate(row["FeesStateDate"].ToString());
                    sLastFeesEndDate = AppGlobal.StrDateToDate(row["FeesEndDate"].ToString());

                    // StanMemo supplies the keyed values used below: StartDegree, EndDegree,
                    // Dosage, Price, Num and StanAmount.
                    sStanMemoPrev = row["StanMemo"].ToString();
                    sFeesMemoPrev = row["FeesMemo"].ToString();

                    // strAddress is overwritten on every row, so the header shows the address of
                    // the last fee row.
                    strAddress = row["Address"].ToString();
                    strCostName = row["CostName"].ToString();
                    strFeesDueDate = row["FeesDueDate"].ToString();
                    strFeesStateDate = AppGlobal.StrDateToDate(row["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(row["FeesEndDate"].ToString());
                    // The readings and dosage are read from this row's StanMemo text by key.
                    sStartDegree = AppGlobal.GetStanMemoValue(sStanMemoPrev, "StartDegree");
                    sEndDegree = AppGlobal.GetStanMemoValue(sStanMemoPrev, "EndDegree");
                    sDosage = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Dosage");

                    DateTime dtFeesVceptDate;
                    // strVceptDateMemo falls back to the due month in "yyyy年MM月" form. When
                    // FeesDueDate is empty, it keeps the value set by the previous row.
                    if (strFeesDueDate != "")
                    {
                        dtFeesVceptDate = AppGlobal.StrToDate(strFeesDueDate);
                        strVceptDateMemo = dtFeesVceptDate.ToString("yyyy年MM月");
                    }

                    // Each line's je comes from DueAmount, not from DebtsAmount.
                    deAccounts = AppGlobal.StrToDec(row["DueAmount"].ToString());
                    SumAccountsAmount = SumAccountsAmount + deAccounts;

                    // In combine mode, each row either extends the open run without output, or
                    // closes the run and writes one merged line. Example: three monthly rows of
                    // the same charge have periods that touch. Rows 0 and 1 match their successor
                    // and are contiguous, so they only accumulate. Row 2 is last, so its lookahead
                    // wraps to row 0 and fails. One line is then written from row 0's start to row
                    // 2's end, with the three amounts summed.
                    if (strIsComb == "1")
                    {

                        // On the last row the lookahead wraps to row 0; the last row never
                        // counts as a match, so its open run is always written.
                        int iNext = i + 1;
                        if (iNext >= iAccount)
                        {
                            iNext = 0;
                        }
                        // newrow is the lookahead row. It is read and never changed.
                        DataRow newrow = dt.Rows[iNext];

                        iNowCostID = AppGlobal.StrToLong(newrow["CostID"].ToString());
                        iNowCustID = AppGlobal.StrToLong(newrow["CustID"].ToString());
                        iNowRoomID = AppGlobal.StrToLong(newrow["RoomID"].ToString());
                        iNowHandID = AppGlobal.StrToLong(newrow["HandID"].ToString());
                        iNowIncidentID = AppGlobal.StrToLong(newrow["IncidentID"].ToString());
                        iNowLeaseContID = AppGlobal.StrToLong(newrow["LeaseContID"].ToString());
                        iNowContID = AppGlobal.StrToLong(newrow["ContID"].ToString());
                        deNowAccounts = AppGlobal.StrToDec(newrow["PerStanAmount"].ToString());
                        sMeterSignNow = newrow["MeterSign"].ToString();
                        // sEndDate receives the next row's FeesStateDate, and sStateDate receives
                        // its FeesEndDate. The continuity tests below use sEndDate as the start of
                        // the next period.
                        sEndDate = AppGlobal.StrDateToDate(newrow["FeesStateDate"].ToString());
                        sStateDate = AppGlobal.StrDateToDate(newrow["FeesEndDate"].ToString());

                        // Two rows can merge only when all of these are equal: the seven IDs, the
                        // meter sign and PerStanAmount. The test iNext != 0 rejects the wrapped
                        // lookahead of the last row.
                        if (iPrevCostID == iNowCostID && iPrevCustID == iNowCustID && iPrevRoomID == iNowRoomID && iPrevHandID == iNowHandID && sMeterSignPrev == sMeterSignNow && iPrevIncidentID == iNowIncidentID && iPrevLeaseContID == iNowLeaseContID && iPrevContID == iNowContID && deAccountsPer == deNowAccounts && iNext != 0)
                        {
                            // This branch handles rows with no meter sign.
                            if (sMeterSignPrev == "")
                            {
                                // Two periods are contiguous when the next starts on the day this
                                // one ends or on the day after. An end on the 31st followed by a
                                // start on the 1st of the next month merges. A start two or more
                                // days later closes the run in the else branch.
                                if (AppGlobal.StrToDate(sLastFeesEndDate) == AppGlobal.StrToDate(sEndDate) || AppGlobal.StrToDate(sLastFeesEndDate).AddDays(1) == AppGlobal.StrToDate(sEndDate))
                                {
                                    // The row is absorbed into the open run, and nothing is
                                    // written until a later row ends the run.
                                    if (sTmpStartDate == "")
                                    {
                                        sTmpStartDate = strFeesStateDate;
                                    }
                                    sTmpEndDate = strFeesEndDate;
                                    if (sTmpStartDegree == "")
                                    {
                                        sTmpStartDegree = sStartDegree;
                                    }
                                    sTmpEndDegree = sEndDegree;
                                    AccountsAmount = AccountsAmount + deAccounts;
                                }
                                else
                                {
                                    // Dates break here, so the current row is added to the run
                                    // first. The whole run is then written as one line, and the
                                    // accumulators are reset so the next row starts a new run.
                                    if (sTmpStartDate == "")
                                    {
                                        sTmpStartDate = strFeesStateDate;
                                    }
                                    sTmpEndDate = strFeesEndDate;
                                    if (sTmpStartDegree == "")
                                    {
                                        sTmpStartDegree = sStartDegree;
                                    }
                                    sTmpEndDegree = sEndDegree;
                                    AccountsAmountPer = AccountsAmountPer + deAccounts;
                                    AccountsAmount = AccountsAmount + deAccounts;
                                    // Builds the merged line for the run that just closed.
                                    DataRow rownew = tb.NewRow();
                                    rownew["fymc"] = strCostName;
                                    if (sTmpStartDate != "")
                                    {
                                        strVceptDateMemo = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日  至" + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                    }
                                    rownew["qj"] = strVceptDateMemo;
                                    // In this branch, nian and yue come from the due date of the
                                    // run's last row. The corp 1241 branch below replaces them
                                    // with the run start.
                                    rownew["nian"] = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年");
                                    rownew["yue"] = AppGlobal.StrToDate(strFeesDueDate).ToString("MM月");
                                    if (sMeterSignPrev != "")
                                    {
                                        rownew["qj"] = sTmpStartDate + "-" + sTmpEndDate;
                                        rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                        rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                        rownew["qd"] = sTmpStartDegree;
                                        rownew["zd"] = sTmpEndDegree;
                                        rownew["yl"] = (AppGlobal.StrToDec(sTmpEndDegree) - AppGlobal.StrToDec(sTmpStartDegree)).ToString();
                                        rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Price");
                                    }
                                    else
                                    {
                                        // Without a meter, qd and zd carry the run's start and end
                                        // dates instead of readings.
                                        rownew["qd"] = sTmpStartDate;
                                        rownew["zd"] = sTmpEndDate;

                                        // Outside corp 1241, qj becomes "yy.M.d-yy.M.d" with a
                                        // two-digit year and unpadded month and day. Both outcomes
                                        // of CompDateMonth produce that same text.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "-" + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpEndDate).Day.ToString();
                                            }
                                            else
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "-" + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpEndDate).Day.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // For corp 1241, a run that spans months prints both
                                            // year and month pairs. A run inside one month prints
                                            // the start year with the end month, and nian and yue
                                            // take the run start.
                                            if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString() + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + " - " +
                                                    AppGlobal.StrToDate(sTmpEndDate).Year.ToString() + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月";

                                                rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                                rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                            }
                                            else
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString() + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月";

                                                rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                                rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                            }
                                        }

                                        // Num from StanMemo is shown in yl with "㎡" appended,
                                        // except for community 100022, where yl is blank. When Num
                                        // is empty, yl is never set and prints as an empty string.
                                        string Num = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Num");
                                        if (Num != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                Num = Num + "㎡";
                                                rownew["yl"] = Num;
                                            }
                                            else
                                            {
                                                rownew["yl"] = "";
                                            }
                                        }

                                        // ddj holds the StanAmount value of the last row in the
                                        // run.
                                        rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "StanAmount");
                                    }
                                    // je is the summed DueAmount of the whole run.
                                    rownew["je"] = AccountsAmount.ToString();
                                    tb.Rows.Add(rownew);
                                    // AcceptChanges only resets row states. tb is read directly by
                                    // the page loop.
                                    tb.AcceptChanges();
                                    // Clearing the accumulators lets the next row's first-only
                                    // assignments take that row's own values.
                                    sTmpStartDate = "";
                                    sTmpEndDate = "";
                                    sTmpStartDegree = "";
                                    sTmpEndDegree = "";
                                    AccountsAmount = 0;
                                }
                            }
                            else
                            {
                                // Metered rows use the same continuity rule. A contiguous row
                                // widens the reading range, keeping the first start degree and
                                // taking each new end degree.
                                if (AppGlobal.StrToDate(sLastFeesEndDate) == AppGlobal.StrToDate(sEndDate) || AppGlobal.StrToDate(sLastFeesEndDate).AddDays(1) == AppGlobal.StrToDate(sEndDate))
                                {
                                    if (sTmpStartDate == "")
                                    {
                                        sTmpStartDate = strFeesStateDate;
                                    }
                                    sTmpEndDate = strFeesEndDate;
                                    if (sTmpStartDegree == "")
                                    {
                                        sTmpStartDegree = sStartDegree;
                                    }
                                    sTmpEndDegree = sEndDegree;
                                    AccountsAmount = AccountsAmount + deAccounts;
                                }
                                else
                                {
                                    // Dates break here, so the run is closed and written in the
                                    // same way as the unmetered case. qj uses the "日 - " separator
                                    // and day-level dates.
                                    if (sTmpStartDate == "")
                                    {
                                        sTmpStartDate = strFeesStateDate;
                                    }
                                    sTmpEndDate = strFeesEndDate;
                                    if (sTmpStartDegree == "")
                                    {
                                        sTmpStartDegree = sStartDegree;
                                    }
                                    sTmpEndDegree = sEndDegree;
                                    AccountsAmountPer = AccountsAmountPer + deAccounts;
                                    AccountsAmount = AccountsAmount + deAccounts;
                                    DataRow rownew = tb.NewRow();
                                    rownew["fymc"] = strCostName;
                                    if (sTmpStartDate != "")
                                    {
                                        // The two-digit year is Substring(2, 2) of the four-digit
                                        // year. Month and day are unpadded.
                                        strVceptDateMemo = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                    }
                                    rownew["qj"] = strVceptDateMemo;
                                    // nian and yue are taken from the run's start date.
                                    rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                    rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                    if (sMeterSignPrev != "")
                                    {
                                        // For a metered line, qd and zd are the first start degree
                                        // and the last end degree, and yl is their difference.
                                        // Readings of 120 and 185 give a yl of 65. ddj is the
                                        // Price from the last row's StanMemo.
                                        rownew["qd"] = sTmpStartDegree;
                                        rownew["zd"] = sTmpEndDegree;
                                        rownew["yl"] = (AppGlobal.StrToDec(sTmpEndDegree) - AppGlobal.StrToDec(sTmpStartDegree)).ToString();
                                        rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Price");
                                    }
                                    else
                                    {
                                        rownew["qd"] = sTmpStartDate;
                                        rownew["zd"] = sTmpEndDate;

                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "-" + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpEndDate).Day.ToString();
                                            }
                                            else
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "-" + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "." + AppGlobal.StrToDate(sTmpEndDate).Day.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " +
                                                    AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                            }
                                            else
                                            {
                                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " +
                                                    AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                            }

                                            rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                            rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");

                                        }

                                        string Num = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Num");
                                        if (Num != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                Num = Num + "㎡";
                                                rownew["yl"] = Num;
                                            }
                                            else
                                            {
                                                rownew["yl"] = "";
                                            }
                                        }

                                        rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "StanAmount");
                                    }
                                    rownew["je"] = AccountsAmount.ToString();
                                    tb.Rows.Add(rownew);
                                    tb.AcceptChanges();
                                    sTmpStartDate = "";
                                    sTmpEndDate = "";
                                    sTmpStartDegree = "";
                                    sTmpEndDegree = "";
                                    AccountsAmount = 0;
                                }
                            }
                        }
                        else
                        {
                            // There is no match, either because the lookahead differs or because
                            // this is the last row. The current row is still added to the run
                            // before writing, so the run that ends here includes it.
                            if (sTmpStartDate == "")
                            {
                                sTmpStartDate = strFeesStateDate;
                            }
                            sTmpEndDate = strFeesEndDate;
                            AccountsAmount = AccountsAmount + deAccounts;
                            if (sTmpStartDegree == "")
                            {
                                sTmpStartDegree = sStartDegree;
                            }
                            sTmpEndDegree = sEndDegree;

                            DataRow rownew = tb.NewRow();
                            rownew["fymc"] = strCostName;
                            // Both outcomes set the same day-level qj with nian and yue from the
                            // run start. Unmetered rows may overwrite qj below.
                            if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                            {
                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                            }
                            else
                            {
                                rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";
                                rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                            }
                            if (sMeterSignPrev != "")
                            {
                                // For metered runs, the readings span from the run's first row to
                                // its last, and yl is end minus start.
                                rownew["qd"] = sTmpStartDegree;
                                rownew["zd"] = sTmpEndDegree;
                                rownew["yl"] = (AppGlobal.StrToDec(sTmpEndDegree) - AppGlobal.StrToDec(sTmpStartDegree)).ToString();
                                rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Price");
                            }
                            else
                            {
                                rownew["qd"] = sTmpStartDate;
                                rownew["zd"] = sTmpEndDate;

                                // Outside corp 1241, an unmetered run prints months only. Across
                                // months it prints "yy年M月 - yy年M月". Within one month it prints the
                                // start year with the end month. nian and yue keep the run start
                                // set above.
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                    {
                                        rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月 - " + AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月";

                                    }
                                    else
                                    {
                                        rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月";
                                    }
                                }
                                else
                                {
                                    // Corp 1241 prints day-level ranges in both cases and sets
                                    // nian and yue from the run start.
                                    if (AppGlobal.CompDateMonth(sTmpStartDate, sTmpEndDate) > 0)
                                    {
                                        rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " +
                                            AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";

                                        rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                        rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                    }
                                    else
                                    {
                                        rownew["qj"] = AppGlobal.StrToDate(sTmpStartDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpStartDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpStartDate).Day.ToString() + "日 - " +
                                            AppGlobal.StrToDate(sTmpEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sTmpEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sTmpEndDate).Day.ToString() + "日";

                                        rownew["nian"] = AppGlobal.StrToDate(sTmpStartDate).ToString("yyyy年");
                                        rownew["yue"] = AppGlobal.StrToDate(sTmpStartDate).ToString("MM月");
                                    }
                                }

                                // Unlike the merged branches above, this branch sets yl explicitly
                                // to "" when Num is empty.
                                string Num = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Num");
                                if (Num != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        Num = Num + "㎡";
                                        rownew["yl"] = Num;
                                    }
                                    else
                                    {
                                        rownew["yl"] = "";
                                    }
                                }
                                else
                                {
                                    rownew["yl"] = "";
                                }

                                rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "StanAmount");
                            }
                            // je is the run total, which includes the current row.
                            rownew["je"] = AccountsAmount.ToString();
                            tb.Rows.Add(rownew);
                            tb.AcceptChanges();
                            // Resets the run so the next row opens a fresh one.
                            sTmpStartDate = "";
                            sTmpEndDate = "";
                            sTmpStartDegree = "";
                            sTmpEndDegree = "";
                            AccountsAmountPer = 0;
                            AccountsAmount = 0;
                        }

                        // Clears the lookahead fields and this row's period. The next iteration
                        // reloads all of them before they are used.
                        iNowCostID = 0;
                        iNowCustID = 0;
                        iNowRoomID = 0;
                        iNowHandID = 0;
                        sMeterSignNow = "";
                        sLastFeesStateDate = "";
                        sLastFeesEndDate = "";
                    }
                    else
                    {
                        // Per-row mode applies when strIsComb is not "1" or there is only one fee
                        // row. Every fee row becomes its own line with its own DueAmount.
                        DataRow rownew = tb.NewRow();
                        rownew["fymc"] = strCostName;
                        // Both branches build the same day-level range from this row's period. The
                        // else branch only routes it through dtFeesVceptDate.
                        if (strFeesEndDate != "")
                        {
                            rownew["qj"] = AppGlobal.StrToDate(sLastFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sLastFeesStateDate).Month.ToString() + "月" + AppGlobal.StrToDate(sLastFeesStateDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(sLastFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sLastFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sLastFeesEndDate).Day.ToString() + "日";
                            rownew["nian"] = AppGlobal.StrToDate(sLastFeesStateDate).ToString("yyyy年");
                            rownew["yue"] = AppGlobal.StrToDate(sLastFeesStateDate).ToString("MM月");
                        }
                        else
                        {
                            dtFeesVceptDate = AppGlobal.StrToDate(sLastFeesStateDate);
                            rownew["qj"] = dtFeesVceptDate.Year.ToString().Substring(2, 2) + "年" + dtFeesVceptDate.Month.ToString() + "月" + AppGlobal.StrToDate(sLastFeesStateDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(sLastFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sLastFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(sLastFeesEndDate).Day.ToString() + "日";
                            rownew["nian"] = dtFeesVceptDate.ToString("yyyy年");
                            rownew["yue"] = dtFeesVceptDate.ToString("MM月");
                        }

                        // For metered rows, qd, zd and yl are the row's own StartDegree, EndDegree
                        // and Dosage from StanMemo. No difference is computed here.
                        if (sMeterSignPrev != "")
                        {
                            rownew["qd"] = sStartDegree;
                            rownew["zd"] = sEndDegree;
                            rownew["yl"] = sDosage;
                            rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Price");
                        }
                        else
                        {
                            // For unmetered rows, qd and zd are the period dates. qj is replaced
                            // by the start year with the end month, in the form "yy年M月".
                            rownew["qd"] = strFeesStateDate;
                            rownew["zd"] = strFeesEndDate;
                            rownew["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            rownew["nian"] = AppGlobal.StrToDate(strFeesStateDate).ToString("yyyy年");
                            rownew["yue"] = AppGlobal.StrToDate(strFeesStateDate).ToString("MM月");

                            // Same Num rule as above: "㎡" is appended except for community 100022,
                            // and the value is blank when Num is empty.
                            string Num = AppGlobal.GetStanMemoValue(sStanMemoPrev, "Num");
                            if (Num != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    Num = Num + "㎡";
                                    rownew["yl"] = Num;
                                }
                                else
                                {
                                    rownew["yl"] = "";
                                }
                            }
                            else
                            {
                                rownew["yl"] = "";
                            }
                            rownew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemoPrev, "StanAmount");

                        }
                        // je is this row's DueAmount.
                        rownew["je"] = deAccounts.ToString();
                        tb.Rows.Add(rownew);
                        tb.AcceptChanges();
                    }
                    // i follows the foreach position, so the lookahead reads the row that comes
                    // after the current one.
                    i++;
                }
            }
            #endregion
            #region 之前未出账
            // Older arrears use the same customer, room, unpaid, outstanding and non-prec
            // conditions, but the row must be due before the range start. The IsProperty, CostID,
            // RoomState and date-type choices do not apply here.
            string strWhere2 = " and IsCharge = 0 ";
            strWhere2 = strWhere2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strWhere2 += " and DebtsAmount > 0 ";
            strWhere2 = strWhere2 + " and AccountsDueDate < '" + sqlFeesStateDate + "' ";
            strWhere2 += "  and isnull(IsPrec,0) = 0  ";
            // This query goes through a TbHSPRFees object. Its SQLEx carries the where text, and
            // the object is passed by ref to HSPR_Fees_Base_Filter.
            DBComTables.Charges.TbHSPRFees Fees = new DBComTables.Charges.TbHSPRFees();
            Fees.SQLEx = strWhere2;
            DataTable dt2 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref Fees);

            if (dt2.Rows.Count > 0)
            {
                for (int h = 0; h < dt2.Rows.Count; h++)
                {
                    // priorAmount is the sum of those arrears' DebtsAmount. It appears only in the
                    // summary fields of the closing page.
                    priorAmount = priorAmount + AppGlobal.StrToDec(dt2.Rows[h]["DebtsAmount"].ToString());
                }
            }
            #endregion

            // Sets the slots per page: 10 lines, or 3 for corp 1486. Paging and padding both use
            // this value.
            int MaxNum = 10;
            if (strCorpID == "1486")
            {
                MaxNum = 3;
            }
            // With no lines there are no pages, so nothing is saved even when older arrears exist.
            if (tb.Rows.Count > 0)
            {
                int AllPages = 0;

                // Ceiling division. With MaxNum 10, 23 lines give 2 with a remainder of 3, so
                // there are 3 pages, while 20 lines give exactly 2.
                if (tb.Rows.Count % MaxNum == 0)
                {
                    AllPages = tb.Rows.Count / MaxNum;
                }
                else
                {
                    AllPages = tb.Rows.Count / MaxNum + 1;
                }

                // TotalAccount is declared outside the page loop and is never reset. On page k it
                // holds the sum of pages 1 through k, so the last page shows the grand total. Each
                // page's amount test sees the total of all pages.
                decimal TotalAccount = 0;
                // AllAccount is the sum of je over every line, computed before paging. Every
                // page's amount test uses it.
                decimal AllAccount = 0;
                foreach (DataRow tbRow in tb.Rows)
                {
                    AllAccount += AppGlobal.StrToDec(tbRow["je"].ToString());
                }
                // Escaped once before the loop. The same variable is appended on every page, so
                // escaping it per page would escape it again each time.
                PrintContent = System.Security.SecurityElement.Escape(PrintContent);

                for (int iPag = 0; iPag < AllPages; iPag++)
                {
                    // Page k, counting from 0, covers rows k*MaxNum up to (k+1)*MaxNum, clamped to
                    // the row count. With 23 lines and MaxNum 10, page 2 covers rows 20 to 22.
                    MaxRowNumber = (iPag + 1) * MaxNum;
                    int n = 0;
                    StringBuilder queryString = new StringBuilder("");
                    StringBuilder XML = new StringBuilder("");
                    decimal prec = 0;
                    if (MaxRowNumber > tb.Rows.Count)
                    {
                        MaxRowNumber = tb.Rows.Count;
                    }
                    // Each page is a single <ROW> element. Address, names, room sign, fee name and
                    // print content are XML-escaped before they are appended.
                    queryString.Append("<ROW>");
                    // The address is the last fee row's Address, as set in the loop above.
                    queryString.Append("<dz>" + System.Security.SecurityElement.Escape(strAddress) + "</dz>");

                    //非标准的凭证抬头
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "128001" || strCommID == "119601")
                    {
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "126201")
                    {
                        // The first character of RoomSign is appended after the bracket, so
                        // RoomSign must be non-empty for this community.
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                    }
                    else if (strCommID == "147304")
                    {
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                    }
                    else if (strCommID == "127501")
                    {
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + " 女士/先生 钧鉴 (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "100001" || strCommID == "100002"
                        || strCommID == "100003" || strCommID == "100004"
                        || strCommID == "100005" || strCommID == "100006"
                        || strCommID == "100007" || strCommID == "100008"
                        || strCommID == "100009" || strCommID == "100010")
                    {
                        queryString.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                        queryString.Append("<RoomSign>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                    }
                    else
                    {
                        queryString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    // fyqj shows the requested range, not the periods of the lines. Community
                    // 120502 leaves it empty.
                    if (strCommID == "120502")
                    {
                        queryString.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        queryString.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }
                    // n numbers the slots from 1 on each page, so tag names such as fymc1, qj1 and
                    // je1 restart on every page. The ddj column is written under the dj tag name.
                    for (int j = iPag * MaxNum; j < MaxRowNumber; j++)
                    {
                        n++;
                        strNum = "fymc" + n.ToString();
                        queryString.Append("<" + strNum + ">" + System.Security.SecurityElement.Escape(tb.Rows[j]["fymc"].ToString()) + "</" + strNum + ">");
                        strNum = "qj" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["qj"].ToString() + "</" + strNum + ">");
                        strNum = "nian" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["nian"].ToString() + "</" + strNum + ">");
                        strNum = "yue" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["yue"].ToString() + "</" + strNum + ">");
                        strNum = "qd" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["qd"].ToString() + "</" + strNum + ">");
                        strNum = "zd" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["zd"].ToString() + "</" + strNum + ">");
                        strNum = "yl" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["yl"].ToString() + "</" + strNum + ">");
                        strNum = "dj" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["ddj"].ToString() + "</" + strNum + ">");
                        strNum = "je" + n.ToString();
                        queryString.Append("<" + strNum + ">" + tb.Rows[j]["je"].ToString() + "</" + strNum + ">");

                        // TotalAccount keeps growing across pages, as the comment above its
                        // declaration explains.
                        TotalAccount = TotalAccount + AppGlobal.StrToDec(tb.Rows[j]["je"].ToString());
                    }
                    // iIsEmpty is always 0 here, because this block runs only when tb has rows.
                    if (tb.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to MaxNum are padded with empty fymc, qj, qd, zd, yl, dj and
                    // je tags. nian and yue get no padding. A page with 3 lines and MaxNum 10 pads
                    // slots 4 to 10.
                    for (int h = n + 1; h <= MaxNum; h++)
                    {
                        strNum = "fymc" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "qj" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "qd" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "zd" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "yl" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "dj" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                        strNum = "je" + h.ToString();
                        queryString.Append("<" + strNum + "></" + strNum + ">");
                    }

                    // Looks up the prepayment balance. Corp 1213 uses
                    // HSPR_PreCostsIsPrec_Account_Filter and all others use
                    // HSPR_PreCosts_Account_Filter. The lookup runs again for every page.
                    DataTable preReceive = null;
                    if (strCorpID != "1213")
                    {
                        preReceive = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    { preReceive = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0); }
                    // prec is PrecAmount from the first returned row, or 0 when the lookup returns
                    // no rows.
                    if (preReceive.Rows.Count > 0)
                    {
                        prec = AppGlobal.StrToDec(preReceive.Rows[0]["PrecAmount"].ToString());
                    }

                    // A single page gets the full summary. bcyj and its variants carry
                    // TotalAccount, tzje the waived sum, qqqf the older arrears, ljyj the sum of
                    // TotalAccount and the arrears, and yjye the prepayment. Lines of 300 with
                    // arrears of 120 give an ljyj of 420.
                    if (AllPages == 1)
                    {
                        decimal totalaccountregal = 0;
                        totalaccountregal = TotalAccount + priorAmount;
                        queryString.Append("<bcyj>" + TotalAccount + "</bcyj>");
                        queryString.Append("<xhbcyjxx>" + TotalAccount + "</xhbcyjxx>");
                        queryString.Append("<xhbcyjzj>" + TotalAccount + "</xhbcyjzj>");
                        queryString.Append("<xhbcyjdx>" + TotalAccount + "</xhbcyjdx>");
                        queryString.Append("<tzje>" + AllAmount + "</tzje>");
                        queryString.Append("<bcyjdx>" + TotalAccount + "</bcyjdx>");
                        queryString.Append("<qqqf>" + priorAmount + "</qqqf>");
                        queryString.Append("<ljyj>" + (totalaccountregal).ToString() + "</ljyj>");
                        queryString.Append("<yjye>" + prec + "</yjye>");
                        queryString.Append("<wznr>" + PrintContent + "</wznr>");
                        // The xqmc tag joins CorpName and the inscribe name with a space. nyr is
                        // the date the notice was generated, not a fee date.
                        queryString.Append("<xqmc>" + CorpName + " " + inscribeName + "</xqmc>");
                        queryString.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                    }
                    else
                    {
                        // The last of several pages gets the same summary as a single page, but
                        // without the xhbcyjzj tag.
                        if ((iPag + 1) == AllPages)
                        {
                            decimal totalaccountregal = 0;
                            totalaccountregal = TotalAccount + priorAmount;
                            queryString.Append("<bcyj>" + TotalAccount + "</bcyj>");
                            queryString.Append("<xhbcyjxx>" + TotalAccount + "</xhbcyjxx>");
                            queryString.Append("<xhbcyjdx>" + TotalAccount + "</xhbcyjdx>");
                            queryString.Append("<tzje>" + AllAmount + "</tzje>");
                            queryString.Append("<bcyjdx>" + TotalAccount + "</bcyjdx>");
                            queryString.Append("<qqqf>" + priorAmount + "</qqqf>");
                            queryString.Append("<ljyj>" + (totalaccountregal).ToString() + "</ljyj>");
                            queryString.Append("<yjye>" + prec + "</yjye>");
                            queryString.Append("<wznr>" + PrintContent + "</wznr>");
                            queryString.Append("<xqmc>" + CorpName + " " + inscribeName + "</xqmc>");
                            queryString.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the summary tags but leave them empty. Their xqmc
                            // carries only inscribeName, without CorpName.
                            queryString.Append("<bcyj></bcyj>");
                            queryString.Append("<xhbcyjxx></xhbcyjxx>");
                            queryString.Append("<xhbcyjdx></xhbcyjdx>");
                            queryString.Append("<tzje></tzje>");
                            queryString.Append("<bcyjdx></bcyjdx>");
                            queryString.Append("<qqqf></qqqf>");
                            queryString.Append("<ljyj></ljyj>");
                            queryString.Append("<yjye></yjye>");
                            queryString.Append("<wznr>" + PrintContent + "</wznr>");
                            queryString.Append("<xqmc>" + inscribeName + "</xqmc>");
                            queryString.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                    }
                    queryString.Append("</ROW>");
                    dt.Dispose();
                    // A page is saved only when strCompSymbol is "<>", ">=", ">" or "=", and any
                    // other symbol saves nothing. AllAccount and deAmount are the same for every
                    // page, so either all pages are saved or none.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // The test uses the total of all pages, not this page's own
                                // lines.
                                if (AllAccount != deAmount)
                                {
                                    // Every saved page passes the same community, period, user,
                                    // customer, room, flag 1 and UseRepID. Only the page text
                                    // differs between calls.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, queryString.ToString(), XML.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // ">=" includes equality and ">" excludes it. With a total of 500 and
                            // a deAmount of 500, ">=" and "=" save the pages, while ">" and "<>"
                            // do not.
                            case ">=":
                                if (AllAccount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, queryString.ToString(), XML.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                }
                                break;
                            case ">":
                                if (AllAccount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, queryString.ToString(), XML.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (AllAccount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, queryString.ToString(), XML.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }//结束打印张数循环
            }
        }
    }
}
