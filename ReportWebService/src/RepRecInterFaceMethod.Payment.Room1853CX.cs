/*
 * Builds the printable pages of a payment notice for one customer and room and stores each page
 * through InsertReportPayment. Fee rows with open debt in the chosen date range are read with
 * their late fees and turned into lines of the in-memory table FeeFrame, either one line per fee
 * or one line per run of adjacent, matching fees. The fee ids gathered in that loop are then
 * posted to a configured web service for some corporations, and the reply text is printed on every
 * page. Earlier arrears before the start date are summed next. Finally FeeFrame is cut into pages
 * of a fixed slot count, and each page becomes one <ROW> XML string with running totals, the
 * prepaid balance and corporation-specific tags, stored only when the notice total satisfies
 * strCompSymbol against deAmount.
 */
using System;
using System.Data;
using System.Text;

using Newtonsoft.Json.Linq;

using BusinessRule;
using DBComTables;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region 个人账单 付款通知
        /// <summary>
        /// The method returns nothing; its only output is the rows written by InsertReportPayment.
        /// FeesStateDate and FeesEndDate bound the due-date range, IsProperty "2" disables the
        /// property filter, strCostIDs is a comma list of cost ids, iFeesDueDateType 2 also matches
        /// NewAccountsDuedate, strIsComb "1" turns on run merging, and strCompSymbol with deAmount
        /// decide whether each page is stored.
        /// </summary>
        public void CrePaymentRepNameCX_Room1853(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
                            string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName,
                            int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string UserName)
        {
            // Collects one JSON object per fee row inside the loop. After the loop it is both the
            // test for whether the payment service is called and the Data array sent to it.
            string FeesId = "";
            // Holds the text taken from the payment service reply. It stays empty unless the post
            // runs, and it is printed into the ljth, ztcode or n2155 tag.
            string ReTData = "";
            // Assigned on every page before InsertReportPayment reads it.
            int iStyle;
            // Reused as the current XML tag name, such as "dybh3", while a page is written.
            string strName = "";
            // Sum of DebtsAmount over fees due before the start date. It is printed as qqqf and
            // added into ljyj on every page.
            decimal decBalance = 0;
            // FeeFrame holds the finished fee lines of the notice, all as strings. The page loop
            // reads them by position and column name. dybh gets RoomSign, fymc CostName, qj the
            // period text, qd and zd either start and end degrees (meter fees) or start and end
            // dates, yl the usage, ddj a price or StanAmount, znj the late fee and je the amount.
            // ddj is written out under the tag djN.
            DataTable FeeFrame = new DataTable();
            FeeFrame.Columns.Add("dybh", typeof(string));
            FeeFrame.Columns.Add("fymc", typeof(string));
            FeeFrame.Columns.Add("qj", typeof(string));
            FeeFrame.Columns.Add("qd", typeof(string));
            FeeFrame.Columns.Add("zd", typeof(string));
            FeeFrame.Columns.Add("yl", typeof(string));
            FeeFrame.Columns.Add("ddj", typeof(string));
            FeeFrame.Columns.Add("znj", typeof(string));
            FeeFrame.Columns.Add("je", typeof(string));

            // Single quotes are doubled because both dates are spliced into SQL text inside
            // quotes. They are escaped once here and reused by both queries.
            string strStateDateSql = (FeesStateDate ?? "").Replace("'", "''");
            string strEndDateSql = (FeesEndDate ?? "").Replace("'", "''");

            // Each condition starts with "and", because the whole string is handed as a tail of
            // conditions to the filter method below.
            string strWhere = " and IsCharge = 0 ";
            // When the converted id is not greater than 0, no CustID condition is added. Rows of
            // any customer that meet the other conditions are then selected.
            if (AppGlobal.StrToLong(strCustID) > 0)
                strWhere = strWhere + string.Format(" AND CustID={0} ", AppGlobal.StrToLong(strCustID));

            // The same rule applies to the room: a non-positive id adds no RoomID condition.
            if (AppGlobal.StrToLong(strRoomID) > 0)
                strWhere = strWhere + string.Format(" AND RoomID={0} ", AppGlobal.StrToLong(strRoomID));


            // Only rows with debt still open, not yet charged, and not prepaid ones are selected.
            strWhere = strWhere + " and DebtsAmount > 0 ";

            strWhere += "  and isnull(IsPrec,0) = 0  ";


            // The value "2" means no filter on IsProperty. Any other value is converted to an int
            // and matched, with null treated as 0.
            if (IsProperty != "2")
            {
                strWhere = strWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // A null or empty cost list adds no CostID filter, so every cost is included.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Every cost id is re-rendered from its numeric conversion, so only numbers reach
                // the IN list. Surrounding spaces are trimmed before the conversion.
                strWhere = strWhere + " and CostID in ( " + string.Join(",", Array.ConvertAll(strCostIDs.Split(','), id => AppGlobal.StrToLong(id.Trim()).ToString())) + ")";
            }

            // BETWEEN includes both ends of the range. The dates go into the SQL as the caller's
            // text, with quotes already doubled.
            string strSqlWhere = "AccountsDueDate between '" + strStateDateSql + "' and '" + strEndDateSql + "'";

            // Type 2 also accepts rows whose NewAccountsDuedate falls in the range. The OR stays
            // inside the parentheses added below, so it cannot loosen the other AND conditions.
            if (iFeesDueDateType == 2)
            {
                strSqlWhere = strSqlWhere + " or NewAccountsDuedate between '" + strStateDateSql + "' and '" + strEndDateSql + "' ";
            }

            // For type 2 the result reads, for example, " and (AccountsDueDate between 'a' and 'b'
            // or NewAccountsDuedate between 'a' and 'b' )".
            strWhere = strWhere + " and (" + strSqlWhere + ")";

            // The same business-rule object is reused below for the arrears query and the prepaid
            // balance queries.
            BusinessRule.TWBusinRule obTWBus = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Each returned row is one fee with its due amount and late fee. The loop below reads
            // the columns CostID through StanMemo, FeesDueDate, FeesStateDate, FeesEndDate,
            // DueAmount and LateFeeAmount. The page builder also reads CommID, RoomSign and
            // CustName from the first row.
            DataTable dt = obTWBus.HSPR_ContributionsFeesWithLateFee_Filter(strWhere);



            // With no rows, FeeFrame and FeesId stay empty, so no payment code is requested and no
            // page is stored. The arrears query below still runs.
            if (dt.Rows.Count > 0)
            {

                // The variables without a suffix hold the values of the current row dr. They are
                // overwritten at the top of every pass.
                string strCostName = "";
                string FeesDate = "";
                string FeesStateDate1 = "";
                string FeesEnddate1 = "";

                long lngCostID = 0;
                long lngCustID = 0;
                long lngRoomID = 0;
                long lnghandID = 0;
                long lngIncidentID = 0;
                long lngLeaseContID = 0;
                long lngContID = 0;
                decimal decPerStanAmount = 0;
                string strMeterSign = "";
                string strRoomSign = "";

                string strStanMemo = "";

                string strFeesMonth = "";
                string StartDegree = "";
                string EndDegree = "";
                string Dosage = "";
                string Price = "";

                // The variables ending in 1, plus FeesStateDate2, hold the values of the next row.
                // The combine logic compares them with the current row to decide whether the run
                // continues.
                long lngCostID1 = 0;
                long lngCustID1 = 0;
                long lngRoomID1 = 0;
                long lnghandID1 = 0;
                long lngIncidentID1 = 0;
                long lngLeaseContID1 = 0;
                long lngContID1 = 0;
                decimal decPerStanAmount1 = 0;
                string strMeterSign1 = "";
                string strStanMemo1 = "";
                string Price1 = "";

                string FeesStateDate2 = "";

                // Run accumulators: FeesDate1 is the first start date of the run, FeesDate2 the
                // latest end date, StartDegree1 the first start degree and EndDegree1 the latest
                // end degree. Each flush resets all of them to empty.
                string FeesDate1 = "";
                string FeesDate2 = "";
                string StartDegree1 = "";
                string EndDegree1 = "";

                // deAmount1 is the row's due amount, deAmount2 a copy of it used by the combine
                // branches, and deAmount3 the row's late fee. deAmount4 and deAmount5 are the run
                // totals of late fees and of due plus late fees.
                decimal deAmount1 = 0;
                decimal deAmount2 = 0;
                decimal deAmount3 = 0;
                decimal deAmount4 = 0;
                decimal deAmount5 = 0;

                // With a single row, the next-row lookup would wrap onto the row itself, so
                // combining is switched off and the plain per-row layout is used.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                // foreach gives no index, so newIndex tracks dr's position in dt.Rows and is used
                // to find the next row. It is incremented at the end of each pass.
                int cou = dt.Rows.Count;
                int newIndex = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // This builds a JSON array body one object per fee. The trailing comma is
                    // trimmed before posting.
                    FeesId = FeesId + "{\"FeesId\":\"" + dr["FeesId"].ToString() + "\"},";
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lnghandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lngIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lngLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lngContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    decPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();
                    strRoomSign = dr["RoomSign"].ToString();
                    // StanMemo is a text of named values that GetStanMemoValue reads. Degrees,
                    // Dosage, Price, Num and StanAmount all come from it.
                    strStanMemo = dr["StanMemo"].ToString();


                    strCostName = dr["CostName"].ToString();
                    // The raw due date is kept. It feeds strFeesMonth and, in the per-row layout,
                    // the period text when the fee end date is empty.
                    FeesDate = dr["FeesDueDate"].ToString();
                    // Start and end dates are kept as strings and converted with StrToDate at each
                    // comparison and format step.
                    FeesStateDate1 = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    FeesEnddate1 = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    StartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    EndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    Dosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // For this corporation, shared-cost fee names read the ShareDosage value
                    // instead of Dosage.
                    if (CorpName.Contains("cyvonex") && strCostName.IndexOf("公摊") > -1)
                    {
                        Dosage = AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage");
                    }
                    Price = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                    // An empty due date leaves strFeesMonth holding the value from the previous row.
                    if (FeesDate != "")
                    {
                        // This gives a zero-padded month, for example "2024年03月". Meter lines
                        // flushed on a date break keep this text as qj.
                        strFeesMonth = AppGlobal.StrToDate(FeesDate).ToString("yyyy年MM月");
                    }

                    // Both amounts come from the filter result. DueAmount goes into je, and
                    // LateFeeAmount is shown as znj and added into je as well.
                    deAmount1 = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deAmount3 = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                    deAmount2 = deAmount1;


                    // In combine mode, rows of one run are folded into FeeFrame only when the run
                    // breaks. A break happens when the next row has a different key or does not
                    // start where this one ends. Until then, the dates, degrees and amounts only
                    // accumulate in the "1" variables and deAmount4/deAmount5.
                    if (strIsComb == "1")
                    {


                        int nextIndex = newIndex + 1;
                        // The index wraps to 0 on the last row, but the final row never merges
                        // with the first row, so the last run is always written out.
                        nextIndex = nextIndex >= cou ? 0 : nextIndex;

                        // On the last row drNext is row 0. Its values are still read, but every
                        // merge test requires nextIndex != 0, so they are never used to join a
                        // run.
                        DataRow drNext = dt.Rows[nextIndex];
                        lngCostID1 = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        lngCustID1 = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        lngRoomID1 = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        lnghandID1 = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        lngIncidentID1 = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        lngLeaseContID1 = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        lngContID1 = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        decPerStanAmount1 = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        strMeterSign1 = drNext["MeterSign"].ToString();

                        // The next row's start date is compared with this row's end date in the
                        // adjacency tests.
                        FeesStateDate2 = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
                        strStanMemo1 = drNext["StanMemo"].ToString();
                        // The next row's unit price is compared only in the shared-cost branch for
                        // the cyvonex corporation.
                        Price1 = AppGlobal.GetStanMemoValue(strStanMemo1, "Price");

                        // Shared-cost fees for this corporation are grouped only by cost, customer
                        // and room, plus price adjacency. Other fees need the full key compared
                        // below.
                        if (CorpName.Contains("cyvonex") && strCostName.IndexOf("公摊") > -1)
                        {
                            // Failing this test sends the row to the flush branch further down,
                            // which closes the run with this row included.
                            if (nextIndex != 0 && lngCostID == lngCostID1 && lngCustID == lngCustID1 && lngRoomID == lngRoomID1)
                            {
                                // Two periods are adjacent when this end date equals the next
                                // start date, or the next start is exactly one day later. For
                                // example, an end of 03-31 joins a next start of 03-31 or 04-01.
                                // For this branch the unit price from StanMemo must also match.
                                if ((AppGlobal.StrToDate(FeesEnddate1) == AppGlobal.StrToDate(FeesStateDate2) || AppGlobal.StrToDate(FeesEnddate1).AddDays(1) == AppGlobal.StrToDate(FeesStateDate2)) && Price == Price1)
                                {
                                    // The run start is set only on its first row. Later rows only
                                    // move the end date and end degree forward.
                                    if (FeesDate1 == "")
                                    {
                                        FeesDate1 = FeesStateDate1;

                                    }
                                    // FeesDate2 moves to this row's end on every pass. When the
                                    // run is flushed it therefore holds the end date of the run's
                                    // last row.
                                    FeesDate2 = FeesEnddate1;
                                    if (StartDegree1 == "")
                                    {
                                        StartDegree1 = StartDegree;

                                    }
                                    EndDegree1 = EndDegree;

                                    // deAmount4 sums only late fees over the run, while deAmount5
                                    // sums due plus late fee. For example, runs of 100+5 and 100+3
                                    // give znj 8 and je 208.
                                    deAmount4 += deAmount3;
                                    // A merged line's je includes late fees, as an unmerged line's
                                    // (the else branch below) does.
                                    deAmount5 = deAmount5 + deAmount2 + deAmount3;
                                }
                                else
                                {
                                    //不等结束日期等于下个开始日期 
                                    if (FeesDate1 == "")
                                    {
                                        // The row is still part of the run even though the next
                                        // row does not follow on. Its dates and amounts are added
                                        // first and then the whole run is written as one line.
                                        FeesDate1 = FeesStateDate1;

                                    }
                                    FeesDate2 = FeesEnddate1;
                                    if (StartDegree1 == "")
                                    {
                                        StartDegree1 = StartDegree;

                                    }
                                    EndDegree1 = EndDegree;

                                    deAmount4 += deAmount3;
                                    deAmount5 = deAmount5 + deAmount2 + deAmount3;

                                    // The flushed line takes RoomSign, StanMemo and meter sign
                                    // from the run's last row, the one being processed now.
                                    DataRow newDr = FeeFrame.NewRow();
                                    newDr["dybh"] = strRoomSign;
                                    newDr["fymc"] = strCostName;
                                    // qj starts as the due month of this row. Meter lines keep it,
                                    // and non-meter lines overwrite it with the run's span below.
                                    newDr["qj"] = strFeesMonth;

                                    if (strMeterSign != "")
                                    {
                                        newDr["qd"] = StartDegree1;
                                        newDr["zd"] = EndDegree1;
                                        // For meter fees, usage is end degree minus start degree
                                        // across the whole run. For example, 120.5 - 100 = 20.5.
                                        newDr["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();
                                        // The unit price shown is the last row's Price. Within
                                        // this branch, rows of one run already share the same
                                        // price.
                                        newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        newDr["qd"] = FeesDate1;
                                        newDr["zd"] = FeesDate2;
                                        if (strCorpID != "1241")
                                        {
                                            // When a run spans more than one month, qj shows a
                                            // year-month span, for example "2024年1月-2024年3月".
                                            // Otherwise it shows one month, taking the year from
                                            // the start and the month from the end.
                                            if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                            {
                                                newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                            }
                                            else
                                            {
                                                // Within one month the text joins the start year and
                                                // the end month without zero padding. For example,
                                                // 2024-03-01 to 2024-03-31 gives "2024年3月".
                                                newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                            {
                                                newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                            }
                                            else
                                            {
                                                newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                            }
                                        }
                                        // When Num is empty, yl is left unset on this line, and
                                        // the unset value prints as empty text.
                                        string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (Dosage1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                // Area-based lines get a ㎡ suffix. Community 100022
                                                // shows usage blank instead.
                                                Dosage1 = Dosage1 + "㎡";
                                                newDr["yl"] = Dosage1;
                                            }
                                            else
                                            {
                                                newDr["yl"] = "";
                                            }
                                        }
                                        // Non-meter lines show StanAmount from the last row's memo
                                        // as the price.
                                        newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // The run totals are written before they are cleared below. A
                                    // single-row run gives znj equal to its late fee and je equal
                                    // to its due plus late fee.
                                    newDr["znj"] = deAmount4.ToString();
                                    newDr["je"] = deAmount5.ToString();
                                    FeeFrame.Rows.Add(newDr);
                                    // The row state is committed right after each add. FeeFrame is
                                    // only read by index afterwards.
                                    FeeFrame.AcceptChanges();

                                    // Clearing the accumulators here starts the next run fresh.
                                    // Without this, amounts would carry into the following line.
                                    FeesDate1 = "";
                                    FeesDate2 = "";
                                    StartDegree1 = "";
                                    EndDegree1 = "";
                                    deAmount4 = 0;
                                    deAmount5 = 0;

                                }
                            }
                            else
                            {
                                // When the key does not match the next row, the current row closes
                                // the run at once, including any rows accumulated before it.
                                if (FeesDate1 == "")
                                {
                                    // This closing step mirrors the date-break flush: the current
                                    // row is added to the run and then written out.
                                    FeesDate1 = FeesStateDate1;

                                }
                                FeesDate2 = FeesEnddate1;
                                deAmount4 += deAmount3;
                                deAmount5 = deAmount5 + deAmount2 + deAmount3;
                                if (StartDegree1 == "")
                                {
                                    StartDegree1 = StartDegree;

                                }
                                EndDegree1 = EndDegree;



                                // Unlike the date-break flush, this line builds qj from the run's
                                // start and end dates before the meter check. Meter lines here
                                // therefore show a month span, not the due month.
                                DataRow dr2 = FeeFrame.NewRow();
                                dr2["dybh"] = strRoomSign;
                                dr2["fymc"] = strCostName;
                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";

                                }
                                else
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";

                                }
                                if (strMeterSign != "")
                                {

                                    dr2["qd"] = StartDegree1;
                                    dr2["zd"] = EndDegree1;
                                    // Usage is computed across the whole run, from the first start
                                    // degree to the last end degree.
                                    dr2["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();

                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    dr2["qd"] = FeesDate1;
                                    dr2["zd"] = FeesDate2;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                    }
                                    string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (Dosage1 != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            Dosage1 = Dosage1 + "㎡";
                                            dr2["yl"] = Dosage1;
                                        }
                                        else
                                        {
                                            dr2["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // An empty Num gives an explicit empty yl here.
                                        dr2["yl"] = "";
                                    }

                                    // The line's price is StanAmount from the memo of the row that
                                    // closed the run.
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                dr2["znj"] = deAmount4.ToString();
                                dr2["je"] = deAmount5.ToString();
                                FeeFrame.Rows.Add(dr2);
                                FeeFrame.AcceptChanges();


                                // The reset makes the next row start a new run with its own start
                                // date, start degree and amounts.
                                FeesDate1 = "";
                                FeesDate2 = "";
                                StartDegree1 = "";
                                EndDegree1 = "";
                                deAmount4 = 0;
                                deAmount5 = 0;

                            }
                        }
                        else
                        {
                            // Every field listed here must match for two rows to merge. A
                            // difference in meter, contract, incident or per-standard amount keeps
                            // them on separate lines.
                            if (nextIndex != 0 && lngCostID == lngCostID1 && lngCustID == lngCustID1 && lngRoomID == lngRoomID1 && lnghandID == lnghandID1 && strMeterSign == strMeterSign1 && lngIncidentID == lngIncidentID1 && lngLeaseContID == lngLeaseContID1 && lngContID == lngContID1 && decPerStanAmount == decPerStanAmount1)
                            {
                                // Meter and non-meter rows use the same adjacency test. The meter
                                // branch differs only in how the flushed line shows degrees.
                                if (strMeterSign == "")
                                {

                                    // For non-meter rows of the full key, adjacency has the same
                                    // one-day rule, but no price comparison.
                                    if (AppGlobal.StrToDate(FeesEnddate1) == AppGlobal.StrToDate(FeesStateDate2) || AppGlobal.StrToDate(FeesEnddate1).AddDays(1) == AppGlobal.StrToDate(FeesStateDate2))
                                    {
                                        if (FeesDate1 == "")
                                        {
                                            // The run start is recorded only once, on the first
                                            // row of the run.
                                            FeesDate1 = FeesStateDate1;

                                        }
                                        FeesDate2 = FeesEnddate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;

                                        }
                                        EndDegree1 = EndDegree;

                                        deAmount4 += deAmount3;
                                        deAmount5 = deAmount5 + deAmount2 + deAmount3;
                                    }
                                    else
                                    {
                                        //不等结束日期等于下个开始日期 
                                        if (FeesDate1 == "")
                                        {
                                            FeesDate1 = FeesStateDate1;

                                        }
                                        FeesDate2 = FeesEnddate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;

                                        }
                                        EndDegree1 = EndDegree;

                                        deAmount4 += deAmount3;
                                        deAmount5 = deAmount5 + deAmount2 + deAmount3;

                                        // This flush writes the same columns as the shared-cost
                                        // date-break flush: qj from the due month, then
                                        // overwritten for non-meter lines.
                                        DataRow newDr = FeeFrame.NewRow();
                                        newDr["dybh"] = strRoomSign;
                                        newDr["fymc"] = strCostName;
                                        newDr["qj"] = strFeesMonth;

                                        if (strMeterSign != "")
                                        {
                                            newDr["qd"] = StartDegree1;
                                            newDr["zd"] = EndDegree1;
                                            newDr["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();
                                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newDr["qd"] = FeesDate1;
                                            newDr["zd"] = FeesDate2;
                                            if (strCorpID != "1241")
                                            {
                                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                            }
                                            string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (Dosage1 != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    Dosage1 = Dosage1 + "㎡";
                                                    newDr["yl"] = Dosage1;
                                                }
                                                else
                                                {
                                                    newDr["yl"] = "";
                                                }
                                            }
                                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        newDr["znj"] = deAmount4.ToString();
                                        newDr["je"] = deAmount5.ToString();
                                        FeeFrame.Rows.Add(newDr);
                                        FeeFrame.AcceptChanges();

                                        FeesDate1 = "";
                                        FeesDate2 = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        deAmount4 = 0;
                                        deAmount5 = 0;

                                    }
                                }
                                else
                                {


                                    // Meter rows use the identical date test. Degrees accumulate
                                    // in StartDegree1 and EndDegree1 in the same way.
                                    if (AppGlobal.StrToDate(FeesEnddate1) == AppGlobal.StrToDate(FeesStateDate2) || AppGlobal.StrToDate(FeesEnddate1).AddDays(1) == AppGlobal.StrToDate(FeesStateDate2))
                                    {
                                        if (FeesDate1 == "")
                                        {
                                            FeesDate1 = FeesStateDate1;

                                        }
                                        FeesDate2 = FeesEnddate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;

                                        }
                                        EndDegree1 = EndDegree;

                                        deAmount4 += deAmount3;
                                        deAmount5 = deAmount5 + deAmount2 + deAmount3;
                                    }
                                    else
                                    {
                                        //不等结束日期等于下个开始日期 
                                        if (FeesDate1 == "")
                                        {
                                            FeesDate1 = FeesStateDate1;

                                        }
                                        FeesDate2 = FeesEnddate1;
                                        if (StartDegree1 == "")
                                        {
                                            StartDegree1 = StartDegree;

                                        }
                                        EndDegree1 = EndDegree;

                                        deAmount4 += deAmount3;
                                        deAmount5 = deAmount5 + deAmount2 + deAmount3;

                                        // For a meter line this flush keeps strFeesMonth as qj and
                                        // shows the run's degrees and computed usage.
                                        DataRow newDr = FeeFrame.NewRow();
                                        newDr["dybh"] = strRoomSign;
                                        newDr["fymc"] = strCostName;
                                        newDr["qj"] = strFeesMonth;

                                        if (strMeterSign != "")
                                        {
                                            newDr["qd"] = StartDegree1;
                                            newDr["zd"] = EndDegree1;
                                            newDr["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();
                                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            newDr["qd"] = FeesDate1;
                                            newDr["zd"] = FeesDate2;
                                            if (strCorpID != "1241")
                                            {
                                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    newDr["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                                }
                                            }
                                            string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (Dosage1 != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    Dosage1 = Dosage1 + "㎡";
                                                    newDr["yl"] = Dosage1;
                                                }
                                                else
                                                {
                                                    newDr["yl"] = "";
                                                }
                                            }
                                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        newDr["znj"] = deAmount4.ToString();
                                        newDr["je"] = deAmount5.ToString();
                                        FeeFrame.Rows.Add(newDr);
                                        FeeFrame.AcceptChanges();

                                        FeesDate1 = "";
                                        FeesDate2 = "";
                                        StartDegree1 = "";
                                        EndDegree1 = "";
                                        deAmount4 = 0;
                                        deAmount5 = 0;

                                    }
                                }
                            }
                            else
                            {
                                // The key differs from the next row, or this is the last row. The
                                // run ends here with this row as its last member.
                                if (FeesDate1 == "")
                                {
                                    FeesDate1 = FeesStateDate1;

                                }
                                FeesDate2 = FeesEnddate1;
                                deAmount4 += deAmount3;
                                deAmount5 = deAmount5 + deAmount2 + deAmount3;
                                if (StartDegree1 == "")
                                {
                                    StartDegree1 = StartDegree;

                                }
                                EndDegree1 = EndDegree;



                                // As in the shared-cost mismatch flush, qj is the run's span for
                                // every line, meter or not.
                                DataRow dr2 = FeeFrame.NewRow();
                                dr2["dybh"] = strRoomSign;
                                dr2["fymc"] = strCostName;
                                if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";

                                }
                                else
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";

                                }
                                if (strMeterSign != "")
                                {

                                    dr2["qd"] = StartDegree1;
                                    dr2["zd"] = EndDegree1;
                                    // For example, a run with degrees 100 to 110 and then 110 to
                                    // 125 shows qd 100, zd 125 and yl 25.
                                    dr2["yl"] = (AppGlobal.StrToDec(EndDegree1) - AppGlobal.StrToDec(StartDegree1)).ToString();

                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    dr2["qd"] = FeesDate1;
                                    dr2["zd"] = FeesDate2;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(FeesDate1, FeesDate2) > 0)
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate1).Month.ToString() + "月-" + AppGlobal.StrToDate(FeesDate2).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr2["qj"] = AppGlobal.StrToDate(FeesDate1).Year.ToString() + "年" + AppGlobal.StrToDate(FeesDate2).Month.ToString() + "月";
                                        }
                                    }
                                    string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (Dosage1 != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            Dosage1 = Dosage1 + "㎡";
                                            dr2["yl"] = Dosage1;
                                        }
                                        else
                                        {
                                            dr2["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        dr2["yl"] = "";
                                    }

                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                dr2["znj"] = deAmount4.ToString();
                                dr2["je"] = deAmount5.ToString();
                                FeeFrame.Rows.Add(dr2);
                                FeeFrame.AcceptChanges();


                                // After this reset the next pass begins a fresh run, so no amounts
                                // cross into another line.
                                FeesDate1 = "";
                                FeesDate2 = "";
                                StartDegree1 = "";
                                EndDegree1 = "";
                                deAmount4 = 0;
                                deAmount5 = 0;

                            }
                        }

                    }
                    else
                    {
                        // Per-row layout: every fee row becomes its own line, with no look at the
                        // next row.
                        DataRow newDr = FeeFrame.NewRow();
                        newDr["dybh"] = strRoomSign;
                        newDr["fymc"] = strCostName;

                        // The fee end date is preferred. When it is empty, the due date supplies
                        // the month instead.
                        if (FeesEnddate1 != "")
                        { newDr["qj"] = AppGlobal.StrToDate(FeesEnddate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEnddate1).Month.ToString() + "月"; }
                        else
                        {
                            // The year is shortened to two digits. For example, a date in March
                            // 2024 gives "24年3月".
                            newDr["qj"] = AppGlobal.StrToDate(FeesDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDate).Month.ToString() + "月";
                        }


                        if (strMeterSign != "")
                        {
                            // For meter fees the degrees and usage come straight from the memo,
                            // with ShareDosage in place of Dosage for cyvonex shared-cost fees,
                            // not computed as a difference.
                            newDr["qd"] = StartDegree;
                            newDr["zd"] = EndDegree;
                            newDr["yl"] = Dosage;
                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            // Non-meter lines show the fee's own start and end dates as qd and zd.
                            newDr["qd"] = FeesStateDate1;
                            newDr["zd"] = FeesEnddate1;

                            if (FeesEnddate1 != "")
                            { newDr["qj"] = AppGlobal.StrToDate(FeesEnddate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEnddate1).Month.ToString() + "月"; }
                            else
                            {
                                newDr["qj"] = AppGlobal.StrToDate(FeesDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDate).Month.ToString() + "月";
                            }
                            // Num gets a ㎡ suffix, except in community 100022, and an empty Num
                            // gives an empty yl.
                            string Dosage1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (Dosage1 != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    Dosage1 = Dosage1 + "㎡";
                                    newDr["yl"] = Dosage1;
                                }
                                else
                                {
                                    newDr["yl"] = "";
                                }
                            }
                            else
                            {
                                newDr["yl"] = "";
                            }


                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // Unmerged lines also list the late fee separately, and je holds the due
                        // amount plus the late fee, as on merged lines.
                        newDr["znj"] = deAmount3.ToString();
                        newDr["je"] = (deAmount1 + deAmount3).ToString();
                        FeeFrame.Rows.Add(newDr);
                        FeeFrame.AcceptChanges();

                    }
                    // Kept in step with dr so that the next pass looks up the right following row.
                    newIndex++;

                }
            }



            #region 网页平台


            // The online payment code is requested only when at least one fee was found and the
            // corporation matches. dt.Rows[0] supplies the CommID.
            if (FeesId != "" && (CorpName.Contains("briravik") || strCorpID == "2155"))
            {
                // For example, '{"FeesId":"7"},{"FeesId":"9"},' becomes
                // '{"FeesId":"7"},{"FeesId":"9"}' and is placed inside the Data array.
                FeesId = FeesId.TrimEnd(new char[] { ',' });
                // The target address comes from the web setting named PostCode.
                string posturl = GetWebSettings("PostCode");
                // The body is form-style text. CommID comes from the first fee row, and RoomID and
                // CustID are the converted inputs. PayData carries Type 1 and the list of fee ids.
                string param = "CommID=" + dt.Rows[0]["CommID"].ToString() + "&RoomID=" + AppGlobal.StrToLong(strRoomID).ToString() + "&CustID=" + AppGlobal.StrToLong(strCustID.ToString())
                                        + "&PayData={\"Type\":1,\"Data\":[" + FeesId + "] }";
                // Only the parsing of the reply is inside the try below. The post itself is
                // outside it.
                string result = Post(posturl, param);
                try
                {
                    // When data is empty, the service message is shown instead. Any parse or
                    // missing-key failure turns into a fixed error text printed on the notice.
                    JObject jsonobj = JObject.Parse(result);
                    // The data member is taken as text. The msg member is used only when data is
                    // empty.
                    ReTData = jsonobj["data"].ToString();
                    if (ReTData == "")
                    {
                        ReTData = jsonobj["msg"].ToString();
                    }
                }
                catch (Exception)
                {
                    // This fixed text replaces any reply that cannot be parsed or lacks the
                    // expected members.
                    ReTData = "服务器返回错误!";
                }
            }
            #endregion

            // The arrears query covers this customer and room with due dates strictly before the
            // start date. It ignores the cost and property filters used above.
            strWhere = " and IsCharge = 0 ";

            // Unlike the first query, both conditions are always added here, even when a converted
            // id is 0.
            strWhere = strWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";

            strWhere += " and DebtsAmount > 0 ";
            // The comparison is strictly less than, so a fee due on the start date itself counts
            // in the main list, not in arrears.
            strWhere = strWhere + " and AccountsDueDate < '" + strStateDateSql + "' ";

            strWhere += "  and isnull(IsPrec,0) = 0  ";


            // The conditions travel in the SQLEx property of the table object, which is passed by
            // reference to the filter method.
            TbHSPRFees tbFee = new TbHSPRFees();
            tbFee.SQLEx = strWhere;
            DataTable dtLate = obTWBus.HSPR_Fees_Base_Filter(ref tbFee);

            if (dtLate.Rows.Count > 0)
            {
                // Every returned row adds its DebtsAmount. Late fees are not part of this sum.
                for (int l = 0; l < dtLate.Rows.Count; l++)
                {
                    // Earlier arrears are summed from DebtsAmount only and shown as qqqf.
                    decBalance += AppGlobal.StrToDec(dtLate.Rows[l]["DebtsAmount"].ToString());
                }
            }


            // No notice page is stored when no fee line was built, even if earlier arrears exist.
            if (FeeFrame.Rows.Count > 0)
            {
                // NumPage is at least 1 here because FeeFrame has rows.
                int NumPage = 0;
                // This is the number of fee lines per page. It must match the slot count of the
                // print template.
                int RowCount = 6;
                if (CorpName.Contains("briravik"))
                {
                    // Corporations whose name contains briravik print ten lines per page. All
                    // others print six.
                    RowCount = 10;
                }
                // This is ceiling division. 13 lines at 6 per page gives 2 full pages plus 1, so 3
                // pages; 12 lines gives exactly 2.
                if (FeeFrame.Rows.Count % RowCount == 0)
                {
                    NumPage = FeeFrame.Rows.Count / RowCount;
                }
                else
                {
                    NumPage = FeeFrame.Rows.Count / RowCount + 1;
                }


                // LiJiFeetotal grows across pages as each page's lines are added.
                decimal LiJiFeetotal = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal decNoticeTotal = 0;
                foreach (DataRow drTotal in FeeFrame.Rows)
                {
                    // The notice total includes late fees, because je includes them, but not the
                    // earlier arrears.
                    decNoticeTotal += AppGlobal.StrToDec(drTotal["je"].ToString());
                }

                // LiJiFeetotal is never reset between pages, so each page's bcyj is the running
                // total up to and including that page. For example, pages summing 300 and 200 show
                // 300 and then 500.
                for (int i = 0; i < NumPage; i++)
                {
                    int tcount = (i + 1) * RowCount;
                    int rowIndex = 0;
                    // sb holds this page's XML. sb2 is never written to.
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder sb2 = new StringBuilder("");
                    // The prepaid amount is reset per page and filled by the query below.
                    decimal decFrontdepositAmount = 0;
                    if (tcount > FeeFrame.Rows.Count)
                    {
                        tcount = FeeFrame.Rows.Count;
                    }


                    // Each page is a single ROW element. Its child tags are appended in a fixed
                    // order.
                    sb.Append("<ROW>");


                    // Substring(0, 4) requires strCommID to have at least four characters, or it
                    // throws.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // The first fee row's RoomSign is used for the whole notice, on every
                        // page.
                        sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        if (strCommID == "128001" || strCommID == "119601")
                        {
                            sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "126201")
                        {
                            // This layout appends the first character of the room sign after the
                            // bracket.
                            sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" +
                                System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString().Substring(0, 1)) +
                                "</yqr>");
                        }
                        else
                        {
                            // The default addressee line also includes the first fee row's
                            // CustName before the room sign.
                            sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                    }

                    // Community 120502 prints an empty period field.
                    if (strCommID == "120502")
                    {
                        sb.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        // The period shows the requested range, not the fee dates. For example,
                        // "2024年03月01日至2024年03月31日".
                        sb.Append("<fyqj>"
                            + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日")
                            + "至"
                            + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日")
                            + "</fyqj>");
                    }

                    DataTable dtFrontdeposit;
                    // Page i covers lines i*RowCount up to tcount, and tcount is capped at the
                    // line total on the last page.
                    for (int cj = i * RowCount; cj < tcount; cj++)
                    {
                        rowIndex++;
                        // Slot numbers restart at 1 on every page, so the tags run dybh1…dybhN
                        // whatever the page index.
                        strName = "dybh" + rowIndex.ToString();
                        // Room sign and fee name are XML-escaped. The other columns are appended
                        // as they stand.
                        sb.Append("<" + strName + ">" + System.Security.SecurityElement.Escape(FeeFrame.Rows[cj]["dybh"].ToString()) + "</" + strName + ">");
                        strName = "fymc" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + System.Security.SecurityElement.Escape(FeeFrame.Rows[cj]["fymc"].ToString()) + "</" + strName + ">");
                        strName = "qj" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["qj"].ToString() + "</" + strName + ">");
                        strName = "qd" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["qd"].ToString() + "</" + strName + ">");
                        strName = "zd" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["zd"].ToString() + "</" + strName + ">");
                        strName = "yl" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["yl"].ToString() + "</" + strName + ">");
                        strName = "dj" + rowIndex.ToString();
                        // The ddj column is written under the tag djN.
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["ddj"].ToString() + "</" + strName + ">");
                        strName = "znj" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["znj"].ToString() + "</" + strName + ">");
                        strName = "je" + rowIndex.ToString();
                        sb.Append("<" + strName + ">" + FeeFrame.Rows[cj]["je"].ToString() + "</" + strName + ">");

                        // The running total includes every line printed so far, across all earlier
                        // pages.
                        LiJiFeetotal += AppGlobal.StrToDec(FeeFrame.Rows[cj]["je"].ToString());
                    }

                    // FeeFrame always has rows here, so iStyle is always 0.
                    if (FeeFrame.Rows.Count > 0)
                    {
                        iStyle = 0;
                    }
                    else
                    {
                        iStyle = 1;
                    }
                    // Unused slots up to RowCount are emitted as empty tags, so every page carries
                    // the same fixed set of dybhN…jeN elements whatever its line count.
                    for (int i2 = rowIndex + 1; i2 <= RowCount; i2++)
                    {
                        strName = "dybh" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "fymc" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "qj" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "qd" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "zd" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "yl" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "dj" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "znj" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                        strName = "je" + i2.ToString();
                        sb.Append("<" + strName + "></" + strName + ">");
                    }

                    #region 预存金额


                    dtFrontdeposit = null;
                    // Corporation 1213 reads the prepaid balance from a different query. The first
                    // row's PrecAmount is used, and 0 is used if there is none.
                    if (strCorpID != "1213")
                    {
                        // The prepaid balance is fetched again for every page.
                        dtFrontdeposit = obTWBus.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        dtFrontdeposit = obTWBus.HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    //预存款
                    if (dtFrontdeposit.Rows.Count > 0)
                    {
                        // Only the first returned row is read, and with no rows the amount stays
                        // 0.
                        decFrontdepositAmount = AppGlobal.StrToDec(dtFrontdeposit.Rows[0]["PrecAmount"].ToString());
                    }
                    #endregion

                    // Every page gets the same totals block. Its numbers reflect the running total
                    // at that page. For example, with arrears 120 and pages of 300 and 200, page
                    // one shows bcyj 300 and ljyj 420, and page two shows bcyj 500 and ljyj 620.
                    if (NumPage == 1)
                    {

                        decimal decAmountC = 0;

                        // ljyj is the running fee total plus earlier arrears. For example, 500 +
                        // 120 = 620.
                        decAmountC = LiJiFeetotal + decBalance;
                        //本次应付
                        sb.Append("<bcyj>" + LiJiFeetotal + "</bcyj>");
                        // bcyjdx carries the same number as bcyj.
                        sb.Append("<bcyjdx>" + LiJiFeetotal + "</bcyjdx>");

                        sb.Append("<qqqf>" + decBalance + "</qqqf>");
                        sb.Append("<ljyj>" + decAmountC.ToString() + "</ljyj>");
                        sb.Append("<yjye>" + decFrontdepositAmount + "</yjye>");
                        //文字内容
                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");


                        // The signature line joins CorpName and the inscribe name with one space.
                        sb.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                        // The short date follows the server's current culture.
                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if (i + 1 == NumPage)
                        {
                            decimal decAmountC = 0;

                            decAmountC = LiJiFeetotal + decBalance;
                            sb.Append("<bcyj>" + LiJiFeetotal + "</bcyj>");
                            sb.Append("<bcyjdx>" + LiJiFeetotal + "</bcyjdx>");
                            sb.Append("<qqqf>" + decBalance + "</qqqf>");
                            sb.Append("<ljyj>" + decAmountC.ToString() + "</ljyj>");

                            sb.Append("<yjye>" + decFrontdepositAmount + "</yjye>");
                            //文字内容
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            decimal decAmountC = 0;

                            decAmountC = LiJiFeetotal + decBalance;
                            sb.Append("<bcyj>" + LiJiFeetotal + "</bcyj>");
                            sb.Append("<bcyjdx>" + LiJiFeetotal + "</bcyjdx>");

                            sb.Append("<qqqf>" + decBalance + "</qqqf>");
                            sb.Append("<ljyj>" + decAmountC.ToString() + "</ljyj>");


                            sb.Append("<yjye>" + decFrontdepositAmount + "</yjye>");
                            //文字内容
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");



                            sb.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    // The service reply goes into a tag chosen by corporation. A corporation that
                    // matched neither post condition gets an empty value here.
                    if (CorpName.Contains("torlario"))
                    {
                        sb.Append("<ljth>" + ReTData + "</ljth>");
                    }
                    if (CorpName.Contains("briravik"))
                    {
                        sb.Append("<ztcode>" + ReTData + "</ztcode>");
                    }
                    if (strCorpID == "2155")
                    {
                        sb.Append("<n2155>" + ReTData + "</n2155>");
                    }

                    if (strCorpID == "1528")
                    {
                        // These tags carry fixed text, not data from the fees.
                        sb.Append("<n1528>code</n1528>");
                    }
                    if (CorpName.Contains("cyvonex"))
                    {
                        sb.Append("<CxCode>00001</CxCode>");
                    }
                    // The operator name and the current timestamp in yyyy-MM-dd HH:mm:ss close
                    // every page.
                    sb.Append("<zdr>" + UserName + "</zdr>");
                    sb.Append("<zbrq>" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "</zbrq>");
                    sb.Append("</ROW>");
                    dt.Dispose();

                    // A page is stored only when a comparison symbol is given and the notice's
                    // total satisfies it. An unknown symbol stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only these four symbols are handled. For example, with a notice total of
                        // 208 and deAmount 200, ">=", ">" and "<>" store the page, while "="
                        // stores nothing.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                {
                                    // The comparison uses the total of the whole notice, so every
                                    // page of it is stored or skipped alike.
                                    if (decNoticeTotal != deAmount)
                                    {
                                        // sb2 is passed while still empty.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                              strCustID, strRoomID, sb.ToString(), sb2.ToString(), iStyle, 1, UseRepID, LoginSQLConnStr);//生成客户缴费通知打印信息
                                    }
                                    break;
                                }
                            case ">=":
                                {
                                    // For example, a total of 200 against deAmount 200 is stored
                                    // under ">=" but not under ">".
                                    if (decNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                              strCustID, strRoomID, sb.ToString(), sb2.ToString(), iStyle, 1, UseRepID, LoginSQLConnStr);//生成客户缴费通知打印信息
                                    }
                                    break;
                                }
                            case ">":
                                {
                                    // The comparison is strict, so equal totals are skipped.
                                    if (decNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                              strCustID, strRoomID, sb.ToString(), sb2.ToString(), iStyle, 1, UseRepID, LoginSQLConnStr);//生成客户缴费通知打印信息
                                    }
                                    break;
                                }
                            case "=":
                                {
                                    // The comparison is an exact decimal match, so 208.00 equals
                                    // 208.
                                    if (decNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                              strCustID, strRoomID, sb.ToString(), sb2.ToString(), iStyle, 1, UseRepID, LoginSQLConnStr);//生成客户缴费通知打印信息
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
