/*
 * Builds notices of outstanding fees for one customer and room, splits them into pages, and stores
 * each page as a report record. A fixed set of community codes selects a five-line layout with
 * late-fee and line-total columns. Every other community gets a ten-line layout that shows amounts
 * only. Both layouts follow the same path: build a filter string, fetch the fee rows for the
 * period, turn them into printed lines (merging adjacent matching rows when asked), and sum the
 * older debts. Each page is then rendered as a tagged ROW string and passed to InsertReportPayment
 * when the grand total passes the deAmount test.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Security.Cryptography;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 催缴通知单 房间临街
        /// <summary>
        /// Returns nothing; its effect is the report records written through InsertReportPayment,
        /// zero or more per call. strCustID, strRoomID, IsProperty and strCostIDs shape the fee
        /// filter. FeesStateDate and FeesEndDate give both the listed period and the cut-off for
        /// older debts. strIsComb set to "1" turns on merging. strCompSymbol together with deAmount
        /// decides whether anything is saved. CommName, CorpName, InscribeName and PrintContent are
        /// copied into the page text, and strCommID and strCorpID also switch several per-site
        /// formats.
        /// </summary>
        public void CrePaymentRepName_Room1292
            (
                string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,
            string FeesStateDate,
            string FeesEndDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strInscribeName,
            int iFeesDueDateType,
            int iStartNum,
            long UseRepID,
            string strIsComb,
            string strCompSymbol,
            decimal deAmount

            )
        {

            // These community codes use the five-line layout with late-fee columns. Every other
            // community takes the ten-line layout further down.
            if (strCommID == "129202" || strCommID == "129203" || strCommID == "129204" || strCommID == "129206" || strCommID == "161401" || strCommID == "163801")
            {
                // strSql first carries the main fee filter and is later overwritten with the
                // arrears filter, so the two queries never share conditions by accident.
                string strSql = "";
                // strData is scratch space for the numbered tag name currently being written, such
                // as fymc3 or je3.
                string strData = "";
                // deBcyj collects the sum of older debts from the arrears query and is printed as
                // qqqf on the summary page.
                decimal deBcyj = 0;
                string InscribeName = strInscribeName;
                // Dt is the printed-line table: one row per notice line, filled by the merge loop
                // and read by the page loop. Every column is a string, so qd and zd can carry
                // either dates or meter readings, and yl can carry an area with its unit. The
                // totals parse je and znj back to decimals with StrToDec.
                DataTable Dt = new DataTable();
                Dt.Columns.Add("fymc", typeof(string));
                Dt.Columns.Add("qj", typeof(string));
                Dt.Columns.Add("qd", typeof(string));
                Dt.Columns.Add("zd", typeof(string));
                Dt.Columns.Add("yl", typeof(string));
                Dt.Columns.Add("ddj", typeof(string));
                Dt.Columns.Add("je", typeof(string));
                Dt.Columns.Add("znj", typeof(string));
                Dt.Columns.Add("zhj", typeof(string));

                // Every fragment starts with "and", so the pieces can be appended in any order.
                // The base conditions keep only rows whose IsCharge is 0, whose DebtsAmount is
                // above 0, and whose IsPrec is 0 or null.
                strSql = " and a.IsCharge = 0 ";
                // Customer and room must both match, so a room shared by several customers lists
                // only the fees of the customer passed in. Both ID strings go through SqlIdList
                // before they enter the text.
                strSql = strSql + " and a.CustID = " + SqlIdList(strCustID) + " and a.RoomID= " + SqlIdList(strRoomID) + " ";
                // Rows with a DebtsAmount of 0 or below are left out, so fully settled fees never
                // become lines even when they fall inside the period.
                strSql += " and a.DebtsAmount > 0 ";
                strSql += "  and isnull(a.IsPrec,0) = 0  ";
                // An IsProperty value of "2" means no filter on IsProperty. Any other value must
                // match the stored flag, with null treated as 0.
                if (IsProperty != "2")
                {
                    // Because isnull turns a null flag into 0, a filter value of 0 matches both
                    // stored 0 and stored null, while any other value matches only rows holding
                    // that value.
                    strSql = strSql + " And   isnull(a.IsProperty,0) = " + SqlIdList(IsProperty) + " ";
                }

                // An empty strCostIDs means all costs are included.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // The cost IDs end up inside IN ( ), so a row is kept when its CostID is any
                    // one of them.
                    strSql = strSql + " and a.CostID in ( " + SqlIdList(strCostIDs) + ")";
                }
                // The period filter matches on the accounts due date. When iFeesDueDateType is 2,
                // it also matches on the new due date. The OR is wrapped in parentheses below so
                // it does not bypass the other conditions.
                string strConnTop = "a.AccountsDueDate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "'";
                // BETWEEN includes both ends, so fees due on the first or last day of the
                // requested period are listed. Both dates go through SqlText, which doubles any
                // apostrophe before the value is wrapped in quotes.
                if (iFeesDueDateType == 2)
                {
                    // With type 2, a fee is listed when either date falls in the period. One match
                    // is enough, so a fee whose new due date lies in the period shows even when
                    // its accounts due date lies outside.
                    strConnTop = strConnTop + " or a.NewAccountsDuedate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "' ";
                }
                strSql = strSql + " and (" + strConnTop + ")";
                // This branch reads through the arrearage filter with the "a." table alias. The
                // other branch uses a different filter and unaliased columns, so clauses cannot be
                // swapped between the two.
                DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), strSql);
                // With no fee rows the line table stays empty. The arrears query below still runs,
                // but the printing block needs at least one line, so no page and no report record
                // is produced.
                if (dt.Rows.Count > 0)
                {
                    #region 有费用时
                    // These hold the current row's values and are overwritten at the top of every
                    // pass. Nothing in them is meant to carry from one row to the next.
                    string str_CostName = "";
                    string str_FeesDueDate = "";
                    string str_FeesStateDate = "";
                    string str_FeesEndDate = "";
                    string str_StanMemoStartDegree = "";
                    string str_StanMemoEndDegree = "";
                    string str_StanMemoDosage = "";
                    long lng_CostID = 0;
                    long lng_CustID = 0;
                    long lng_RoomID = 0;
                    long lng_HandID = 0;
                    long lng_IncidentID = 0;
                    long lng_LeaseContID = 0;
                    long lng_ContID = 0;
                    string str_MeterSign = "";
                    decimal dec_PerStanAmount = 0;
                    decimal dec_DueAmount = 0;
                    decimal dec_LateFeeAmount = 0;
                    decimal dec_HjAmount = 0;
                    string strFysj = "",
                        str_StanMemo = "",
                        str_FeesMemo = "";

                    // The next-row copies are filled only when merging is on. They let the current
                    // row be compared field by field with the row that follows it.
                    long lng_next_CostID = 0;
                    long lng_next_CustID = 0;
                    long lng_next_RoomID = 0;
                    long lng_next_HandID = 0;
                    long lng_next_IncidentID = 0;
                    long lng_next_LeaseContID = 0;
                    long lng_next_ContID = 0;
                    decimal dec_next_PerStanAmount = 0;
                    string str_next_MeterSign = "";
                    string str_next_FeesStateDate = "",
                    str_next_FeesEndDate = "";

                    // The Comp values describe the open group. An empty start date or start
                    // reading means no group is open yet, so the next row that joins sets them.
                    // The three sums hold the due amount, late fee and line total added so far,
                    // and all of them are cleared each time a line is written.
                    string str_Comp_FeesStateDate = "";
                    string str_Comp_FeesEndDate = "";
                    string str_Comp_StanMemoStartDegree = "";
                    string str_Comp_StanMemoEndDegree = "";
                    decimal dec_Comp_AmountSum = 0;
                    decimal dec_Comp_ZnAmountSum = 0;
                    decimal dec_Comp_HjAmountSum = 0;

                    // int_index counts the rows already visited, so it equals the position of dr
                    // in dt.Rows, and int_index + 1 names the following row. int_count is fixed
                    // before the loop and is the bound for the wrap-around.
                    long int_count = dt.Rows.Count;
                    int int_index = 0;
                    if (dt.Rows.Count == 1)
                    {
                        // A single fee row cannot merge with anything. Forcing strIsComb to "0"
                        // sends it down the simple one-line path instead of comparing the row with
                        // itself through the wrap-around.
                        strIsComb = "0";
                    }
                    // Each pass either adds the row to the open group and writes nothing, or adds
                    // it and writes the group as one line. With merging off, each row is written
                    // on its own.
                    foreach (DataRow dr in dt.Rows)
                    {

                        // These identity fields decide whether two rows may merge. The IDs are
                        // parsed to numbers and PerStanAmount to a decimal, so the comparison
                        // below is numeric for them and textual only for MeterSign.
                        lng_CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lng_CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lng_RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lng_HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lng_IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lng_LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lng_ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        dec_PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        // An empty MeterSign marks a fee as unmetered throughout the loop. Metered
                        // lines show readings and Price, while unmetered lines show period dates,
                        // the Num area and StanAmount.
                        str_MeterSign = dr["MeterSign"].ToString();
                        str_StanMemo = dr["StanMemo"].ToString();
                        str_FeesMemo = dr["FeesMemo"].ToString();

                        str_CostName = dr["CostName"].ToString();
                        str_FeesDueDate = dr["FeesDueDate"].ToString();
                        // The period dates are kept as text after StrDateToDate. The contiguity
                        // test converts them again with StrToDate each time it compares.
                        str_FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        str_FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                        // StanMemo is one text field from which named values are picked with
                        // GetStanMemoValue. The checks further down treat an empty result as no
                        // value, for example for Num.
                        str_StanMemoStartDegree = AppGlobal.GetStanMemoValue(str_StanMemo, "StartDegree");
                        str_StanMemoEndDegree = AppGlobal.GetStanMemoValue(str_StanMemo, "EndDegree");
                        str_StanMemoDosage = AppGlobal.GetStanMemoValue(str_StanMemo, "Dosage");
                        if (str_FeesDueDate != "")
                        {

                            // When FeesDueDate is empty, strFysj keeps the value from the previous
                            // row, or stays empty on the first row.
                            strFysj = AppGlobal.StrToDate(str_FeesDueDate).ToString("yyyy年MM月");

                        }
                        // The line total is the due amount plus the late fee, so a due amount of
                        // 300 with a late fee of 20 gives 320. All three values go into the group
                        // sums when the row joins a group.
                        dec_DueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        dec_LateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                        dec_HjAmount = dec_DueAmount + dec_LateFeeAmount;
                        // Only the exact string "1" turns merging on. Any other value, including
                        // null, sends each row to the one-line-per-row path in the else branch.
                        if (strIsComb == "1")
                        {
                            int connNext = int_index + 1;
                            // When the current row is the last one, the "next" row wraps around to
                            // row 0. The last line is therefore compared with the first row of the
                            // result, not with a row that does not exist. This keeps the index
                            // inside the table.
                            if (connNext >= int_count)
                            {
                                connNext = 0;
                            }
                            // dr_new is read only for comparison, and its amounts are not added
                            // here. They are added when the loop reaches that row itself.
                            DataRow dr_new = dt.Rows[connNext];

                            lng_next_CostID = AppGlobal.StrToLong(dr_new["CostID"].ToString());
                            lng_next_CustID = AppGlobal.StrToLong(dr_new["CustID"].ToString());
                            lng_next_RoomID = AppGlobal.StrToLong(dr_new["RoomID"].ToString());
                            lng_next_HandID = AppGlobal.StrToLong(dr_new["HandID"].ToString());
                            lng_next_IncidentID = AppGlobal.StrToLong(dr_new["IncidentID"].ToString());
                            lng_next_LeaseContID = AppGlobal.StrToLong(dr_new["LeaseContID"].ToString());
                            lng_next_ContID = AppGlobal.StrToLong(dr_new["ContID"].ToString());
                            dec_next_PerStanAmount = AppGlobal.StrToDec(dr_new["PerStanAmount"].ToString());
                            str_next_MeterSign = dr_new["MeterSign"].ToString();
                            // Only the next row's start date takes part in the contiguity test
                            // below, where it is checked against the current row's end date.
                            str_next_FeesStateDate = AppGlobal.StrDateToDate(dr_new["FeesStateDate"].ToString());
                            str_next_FeesEndDate = AppGlobal.StrDateToDate(dr_new["FeesEndDate"].ToString());

                            // Rows are merged only when cost, customer, room, meter reading
                            // (HandID), meter sign, incident, lease contract, contract and unit
                            // price all match. If any of these differ, the accumulated group is
                            // written out at once.
                            if (lng_next_CostID == lng_CostID && lng_next_CustID == lng_CustID && lng_next_RoomID == lng_RoomID && lng_next_HandID == lng_HandID && str_next_MeterSign == str_MeterSign && lng_next_IncidentID == lng_IncidentID && lng_next_LeaseContID == lng_LeaseContID && lng_next_ContID == lng_ContID && dec_next_PerStanAmount == dec_PerStanAmount)
                            {
                                #region
                                // The metered arm below applies the same contiguity rule. The
                                // connNext != 0 part matters on the last row: its next row wraps
                                // to row 0, so the test fails and the open group is written. Every
                                // group therefore ends in a written line, and the accumulators are
                                // empty when the loop finishes.
                                if (str_MeterSign == "")
                                {
                                    // Two billing periods count as one run when the next period
                                    // starts on the same day the current one ends, or on the day
                                    // after. For example, a period ending on the 31st joins one
                                    // starting on the 1st of the following month. Any longer gap
                                    // closes the current group and writes it as a line.
                                    if (connNext != 0 && (AppGlobal.StrToDate(str_FeesEndDate) == AppGlobal.StrToDate(str_next_FeesStateDate) || AppGlobal.StrToDate(str_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(str_next_FeesStateDate)))
                                    {
                                        // The start date and start reading of a merged group are
                                        // taken from its first row only. The end values are
                                        // overwritten by every row that joins, so the printed
                                        // range runs from the earliest start to the latest end.
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            // In this continuing case nothing is written yet. For
                                            // example, take three adjacent matching monthly rows
                                            // of 100 each. The first two only add to the sums, and
                                            // the third, whose next row breaks the run, writes one
                                            // line of 300.
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        // The sums grow by this row's own amounts only. The next
                                        // row's amounts are added when that row is reached.
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_DueAmount;
                                        dec_Comp_ZnAmountSum = dec_Comp_ZnAmountSum + dec_LateFeeAmount;
                                        dec_Comp_HjAmountSum = dec_Comp_HjAmountSum + dec_HjAmount;
                                    }
                                    else
                                    {
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_DueAmount;
                                        dec_Comp_ZnAmountSum = dec_Comp_ZnAmountSum + dec_LateFeeAmount;
                                        dec_Comp_HjAmountSum = dec_Comp_HjAmountSum + dec_HjAmount;
                                        // The current row is added to the group before the line is
                                        // built, so the written line includes the row that closed
                                        // the group as well as all earlier members.
                                        DataRow dr_new_data = Dt.NewRow();
                                        dr_new_data["fymc"] = str_CostName;
                                        // strFysj is the due month of the row that closes the
                                        // group, or of an earlier row when this one had no due
                                        // date. Unmetered lines replace it with the date range
                                        // just below.
                                        dr_new_data["qj"] = strFysj;
                                        if (str_MeterSign != "")
                                        {
                                            dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                            dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                            // Usage for metered lines is end reading minus start
                                            // reading across the merged group. For example,
                                            // readings 120 to 165 give 45.
                                            dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");
                                        }
                                        else
                                        {
                                            // For unmetered lines, qd and zd carry the group's
                                            // first start date and last end date. Metered lines
                                            // use the same two columns for readings.
                                            dr_new_data["qd"] = str_Comp_FeesStateDate;
                                            dr_new_data["zd"] = str_Comp_FeesEndDate;
                                            // Writing the two-digit year as YY, a group running
                                            // from month 1 to month 3 prints YY.1-YY.3, while a
                                            // group inside one month prints a single YY.M. In that
                                            // single form the year comes from the start date and
                                            // the month from the end date.
                                            if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                            {
                                                // The period prints as two-digit year, a dot, and
                                                // the month. It is a range when the start and end
                                                // fall in different months, and a single year.month
                                                // otherwise. This assumes a four-digit year for
                                                // Substring(2, 2).
                                                dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                            }
                                            // Num and StanAmount are read from the StanMemo of the
                                            // row that closes the group. If the rows in a group
                                            // carry different Num values, only the last one is
                                            // shown.
                                            string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                            if (strStanMemoNum != "")
                                            {
                                                // For unmetered fees, the Num value from StanMemo is
                                                // shown as an area with a square-metre suffix. If
                                                // there is no Num value, the usage cell stays empty.
                                                strStanMemoNum = strStanMemoNum + "㎡";
                                                dr_new_data["yl"] = strStanMemoNum;
                                            }

                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");

                                        }
                                        // The sums are stored as text, and the page totals later
                                        // parse je and znj back with StrToDec.
                                        dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                        dr_new_data["znj"] = dec_Comp_ZnAmountSum.ToString();
                                        dr_new_data["zhj"] = dec_Comp_HjAmountSum.ToString();
                                        Dt.Rows.Add(dr_new_data);
                                        // AcceptChanges marks the new row as unchanged. The table
                                        // is only read afterwards and is never written back.
                                        Dt.AcceptChanges();
                                        // Clear every accumulator after writing the line so the
                                        // next group starts empty. Without this reset, the next
                                        // line's amounts would include this line's totals.
                                        str_Comp_FeesStateDate = "";
                                        str_Comp_FeesEndDate = "";
                                        str_Comp_StanMemoStartDegree = "";
                                        str_Comp_StanMemoEndDegree = "";
                                        dec_Comp_AmountSum = 0;
                                        dec_Comp_HjAmountSum = 0;
                                        dec_Comp_ZnAmountSum = 0;

                                    }

                                }
                                else
                                {
                                    // Metered rows join on the same date contiguity rule, not on
                                    // the readings. Two rows join when their periods touch, even
                                    // if one row's end reading differs from the next row's start
                                    // reading.
                                    if (connNext != 0 && (AppGlobal.StrToDate(str_FeesEndDate) == AppGlobal.StrToDate(str_next_FeesStateDate) || AppGlobal.StrToDate(str_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(str_next_FeesStateDate)))
                                    {
                                        // Only the first joining row sets the start date and start
                                        // reading. Every later row moves the end values forward.
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_DueAmount;
                                        dec_Comp_ZnAmountSum = dec_Comp_ZnAmountSum + dec_LateFeeAmount;
                                        dec_Comp_HjAmountSum = dec_Comp_HjAmountSum + dec_HjAmount;
                                    }
                                    else
                                    {
                                        // This is the closing case for metered rows. The current
                                        // row joins the group first, and then the group is
                                        // written.
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_DueAmount;
                                        dec_Comp_ZnAmountSum = dec_Comp_ZnAmountSum + dec_LateFeeAmount;
                                        dec_Comp_HjAmountSum = dec_Comp_HjAmountSum + dec_HjAmount;
                                        DataRow dr_new_data = Dt.NewRow();
                                        dr_new_data["fymc"] = str_CostName;
                                        dr_new_data["qj"] = strFysj;
                                        if (str_MeterSign != "")
                                        {
                                            // Readings span the group: the start reading of its
                                            // first row and the end reading of its last. For
                                            // example, rows reading 100 to 120 and 120 to 165 give
                                            // one line showing 100, 165 and usage 65. Price comes
                                            // from the last row's StanMemo.
                                            dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                            dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                            dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");
                                        }
                                        else
                                        {
                                            dr_new_data["qd"] = str_Comp_FeesStateDate;
                                            dr_new_data["zd"] = str_Comp_FeesEndDate;
                                            if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                            {
                                                dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                            }
                                            string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                            if (strStanMemoNum != "")
                                            {
                                                strStanMemoNum = strStanMemoNum + "㎡";
                                                dr_new_data["yl"] = strStanMemoNum;
                                            }
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                                        }
                                        // The same three sums are written as in the unmetered arm,
                                        // and they are reset right after the row is added.
                                        dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                        dr_new_data["znj"] = dec_Comp_ZnAmountSum.ToString();
                                        dr_new_data["zhj"] = dec_Comp_HjAmountSum.ToString();
                                        Dt.Rows.Add(dr_new_data);
                                        Dt.AcceptChanges();
                                        str_Comp_FeesStateDate = "";
                                        str_Comp_FeesEndDate = "";
                                        str_Comp_StanMemoStartDegree = "";
                                        str_Comp_StanMemoEndDegree = "";
                                        dec_Comp_AmountSum = 0;
                                        dec_Comp_HjAmountSum = 0;
                                        dec_Comp_ZnAmountSum = 0;

                                    }
                                }

                                #endregion
                            }
                            else
                            {
                                // This row differs from the next row, so it is added to any open
                                // group and the group is written immediately. The group may be
                                // just this single row.
                                if (str_Comp_FeesStateDate == "")
                                {
                                    str_Comp_FeesStateDate = str_FeesStateDate;
                                }
                                // When the group holds only this row, its start and end dates and
                                // its readings are simply this row's own values.
                                str_Comp_FeesEndDate = str_FeesEndDate;
                                dec_Comp_AmountSum = dec_Comp_AmountSum + dec_DueAmount;
                                dec_Comp_ZnAmountSum = dec_Comp_ZnAmountSum + dec_LateFeeAmount;
                                dec_Comp_HjAmountSum = dec_Comp_HjAmountSum + dec_HjAmount;
                                if (str_Comp_StanMemoStartDegree == "")
                                {
                                    str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                }
                                str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;


                                // Here the period column is filled from the group dates before the
                                // metering test. Metered lines in this path therefore show a date
                                // range, while in the match path they show the due month from
                                // strFysj.
                                DataRow dr_new_data = Dt.NewRow();
                                dr_new_data["fymc"] = str_CostName;
                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                {
                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                }
                                else
                                {
                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                }

                                if (str_MeterSign != "")
                                {
                                    dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                    dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                    // Usage is the end reading minus the start reading of the
                                    // group, not the Dosage value that the unmerged path prints.
                                    dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                    dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");

                                }
                                else
                                {
                                    // Unmetered lines show the group's first start date and last
                                    // end date, in the same columns that metered lines use for
                                    // readings.
                                    dr_new_data["qd"] = str_Comp_FeesStateDate;
                                    dr_new_data["zd"] = str_Comp_FeesEndDate;
                                    if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                    {
                                        dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                    }
                                    else
                                    {
                                        dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                    }
                                    string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                    if (strStanMemoNum != "")
                                    {
                                        strStanMemoNum = strStanMemoNum + "㎡";
                                        dr_new_data["yl"] = strStanMemoNum;
                                    }
                                    else
                                    {
                                        // Here yl is set to empty explicitly. In the match path it
                                        // is left unset, and a DBNull cell renders as an empty
                                        // string through ToString, so both print the same.
                                        dr_new_data["yl"] = "";
                                    }
                                    dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                                }
                                // The three sums written here include the current row, which was
                                // added at the start of this path.
                                dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                dr_new_data["znj"] = dec_Comp_ZnAmountSum.ToString();
                                dr_new_data["zhj"] = dec_Comp_HjAmountSum.ToString();
                                Dt.Rows.Add(dr_new_data);
                                Dt.AcceptChanges();
                                str_Comp_FeesStateDate = "";
                                str_Comp_FeesEndDate = "";
                                str_Comp_StanMemoStartDegree = "";
                                str_Comp_StanMemoEndDegree = "";
                                dec_Comp_AmountSum = 0;
                                dec_Comp_HjAmountSum = 0;
                                dec_Comp_ZnAmountSum = 0;
                            }

                            // The "next" fields are cleared after each comparison. Only some of
                            // them are reset here; the rest are reassigned on the next pass before
                            // they are read.
                            lng_next_CostID = 0;
                            lng_next_CustID = 0;
                            lng_next_RoomID = 0;
                            lng_next_HandID = 0;
                            str_next_MeterSign = "";
                            str_next_FeesStateDate = "";
                            str_next_FeesEndDate = "";
                        }
                        else
                        {
                            // The one-line-per-row path takes every value from the row itself. No
                            // accumulator is touched, and nothing carries over to the next pass.
                            DataRow dr_new_data = Dt.NewRow();
                            dr_new_data["fymc"] = str_CostName;
                            // Without merging, every row becomes its own line. The period is shown
                            // as two-digit year plus month with Chinese year and month markers,
                            // and metered usage is taken directly from Dosage.
                            dr_new_data["qj"] = AppGlobal.StrToDate(str_FeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(str_FeesEndDate).Month.ToString() + "月";
                            if (str_MeterSign != "")
                            {
                                dr_new_data["qd"] = str_StanMemoStartDegree;
                                dr_new_data["zd"] = str_StanMemoEndDegree;
                                // Usage is the Dosage value as recorded in StanMemo, not a
                                // difference of readings.
                                dr_new_data["yl"] = str_StanMemoDosage;
                                dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");


                            }
                            else
                            {
                                // Unmetered lines show the row's own period dates in qd and zd.
                                dr_new_data["qd"] = str_FeesStateDate;
                                dr_new_data["zd"] = str_FeesEndDate;
                                dr_new_data["qj"] = AppGlobal.StrToDate(str_FeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(str_FeesEndDate).Month.ToString() + "月";
                                string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                if (strStanMemoNum != "")
                                {
                                    strStanMemoNum = strStanMemoNum + "㎡";
                                    dr_new_data["yl"] = strStanMemoNum;
                                }
                                else
                                {
                                    dr_new_data["yl"] = "";
                                }

                                dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                            }
                            // The amounts come straight from this row, with no sums involved, so
                            // je plus znj equals zhj on each such line.
                            dr_new_data["je"] = dec_DueAmount.ToString();
                            dr_new_data["znj"] = dec_LateFeeAmount.ToString();
                            dr_new_data["zhj"] = dec_HjAmount.ToString();

                            Dt.Rows.Add(dr_new_data);
                            Dt.AcceptChanges();
                        }
                        // The increment must stay last in the loop body. connNext is computed from
                        // int_index, so incrementing it earlier would compare each row with the
                        // row after next.
                        int_index++;
                    }
                    #endregion
                }

                #region 滞纳金
                // Older arrears are unpaid fees due before the start of the chosen period. This
                // query does not apply the IsProperty or cost filters used for the main list, so
                // it counts all such fees for the room.
                strSql = " and IsCharge = 0 ";
                strSql = strSql + " and CustID = " + SqlIdList(strCustID) + " and RoomID= " + SqlIdList(strRoomID) + " ";
                strSql += " and DebtsAmount > 0 ";
                // The strict less-than keeps a fee due exactly on FeesStateDate out of the
                // arrears, since the main list's BETWEEN already includes that day. Only
                // AccountsDueDate is tested here, whatever iFeesDueDateType is.
                strSql = strSql + " and AccountsDueDate < '" + SqlText(FeesStateDate) + "' ";
                strSql += "  and isnull(IsPrec,0) = 0  ";

                // The extra conditions travel in the SQLEx property of a TbHSPRFees object, which
                // is passed by ref to the filter method.
                DBComTables.Charges.TbHSPRFees tbHSPRFees = new DBComTables.Charges.TbHSPRFees();
                tbHSPRFees.SQLEx = strSql;
                DataTable dtZnj = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRFees);
                // With no older rows, deBcyj stays 0 and the grand total equals this notice's own
                // total.
                if (dtZnj.Rows.Count > 0)
                {
                    for (int iZnj = 0; iZnj < dtZnj.Rows.Count; iZnj++)
                    {
                        // Only DebtsAmount is summed for the arrears. Late fees on those older fees
                        // are not included in qqqf.
                        deBcyj = deBcyj + AppGlobal.StrToDec(dtZnj.Rows[iZnj]["DebtsAmount"].ToString());
                    }
                }
                #endregion
                if (Dt.Rows.Count > 0)
                {
                    #region 使用表格打印
                    // Dt has at least one row here, so iMaxPage is at least 1. The summary fields
                    // are therefore written on exactly one page: the only page or the last one.
                    int iMaxPage = 0;
                    // Lines are printed five per page. The page count is rounded up, so 12 lines
                    // give 3 pages holding 5, 5 and 2 lines.
                    if (Dt.Rows.Count % 5 == 0)
                    {
                        iMaxPage = Dt.Rows.Count / 5;
                    }
                    else
                    {
                        iMaxPage = Dt.Rows.Count / 5 + 1;
                    }

                    // deBcyj1 is declared outside the page loop, so it is a running total across
                    // pages. On the last page it equals the sum of amounts and late fees of all
                    // lines. The comparison below tests deBcyj1All, the total of all lines.
                    decimal deBcyj1 = 0;
                    // deBcyj1All is complete before the first page is built, so the save test on
                    // page 1 already sees the final figure. For example, lines with amounts 120
                    // and 80 and late fees 5 and 0 give 205.
                    decimal deBcyj1All = 0;
                    for (int iAll = 0; iAll < Dt.Rows.Count; iAll++) deBcyj1All += AppGlobal.StrToDec(Dt.Rows[iAll]["je"].ToString()) + AppGlobal.StrToDec(Dt.Rows[iAll]["znj"].ToString());
                    for (int iDtC = 0; iDtC < iMaxPage; iDtC++)
                    {
                        // nt is the exclusive end index of this page, capped at the row count.
                        // With 12 rows, page 3 covers indexes 10 and 11.
                        int nt = (iDtC + 1) * 5;
                        // mt numbers the slots on this page from 1, so the tags restart at fymc1
                        // on every page, whatever the row index.
                        int mt = 0;
                        // A fresh builder per page keeps the pages independent, so each saved
                        // record holds only its own lines plus the shared header.
                        StringBuilder sbTitle = new StringBuilder("");
                        StringBuilder sbPictureInfo = new StringBuilder("");
                        // deFysj is reset on each page and refilled by the prepaid query below,
                        // which runs again on every page with the same arguments.
                        decimal deFysj = 0;

                        if (nt > Dt.Rows.Count)
                        {
                            nt = Dt.Rows.Count;
                        }

                        // Each page is a single ROW element that holds the header tags, then the
                        // numbered line tags, then the summary tags, in that order.
                        sbTitle.Append("<ROW>");
                        // The addressee line always uses the customer name and room sign of the
                        // first fee row.
                        sbTitle.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                        // The period header comes from the requested FeesStateDate and
                        // FeesEndDate, not from the fee rows, so it shows the same span on every
                        // page.
                        sbTitle.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        for (int iData = iDtC * 5; iData < nt; iData++)
                        {
                            mt = mt + 1;
                            // Each tag name is the column name plus the slot number, except that
                            // the ddj column is written under dj. For example, the second line on
                            // a page gives fymc2, qj2 and so on.
                            strData = "fymc" + mt.ToString();
                            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with
                            // XML entities, so a cost name holding such characters keeps the tag
                            // structure intact.
                            sbTitle.Append("<" + strData + ">" + System.Security.SecurityElement.Escape(Dt.Rows[iData]["fymc"].ToString()) + "</" + strData + ">");
                            strData = "qj" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["qj"].ToString() + "</" + strData + ">");
                            strData = "qd" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["qd"].ToString() + "</" + strData + ">");
                            strData = "zd" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["zd"].ToString() + "</" + strData + ">");
                            strData = "yl" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["yl"].ToString() + "</" + strData + ">");
                            strData = "dj" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["ddj"].ToString() + "</" + strData + ">");
                            strData = "je" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["je"].ToString() + "</" + strData + ">");
                            strData = "znj" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["znj"].ToString() + "</" + strData + ">");
                            strData = "zhj" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["zhj"].ToString() + "</" + strData + ">");
                            // The page total adds both the amount and the late fee. For example,
                            // lines of 300 and 50 with late fees of 20 and 0 give 370.
                            deBcyj1 = deBcyj1 + AppGlobal.StrToDec(Dt.Rows[iData]["je"].ToString()) + AppGlobal.StrToDec(Dt.Rows[iData]["znj"].ToString());
                        }
                        // iIsEmpty is derived from whether any lines exist. It is passed to the saved
                        // report record.
                        int iIsEmpty = 0;
                        if (Dt.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // Empty tags are added for the unused slots up to 5. This way every page
                        // carries the same fymc1..fymc5 style elements, whatever the number of
                        // lines.
                        for (int iData_New = mt + 1; iData_New <= 5; iData_New++)
                        {

                            // For example, a last page with 2 lines gets empty slots 3, 4 and 5,
                            // so its tag set matches a full page.
                            strData = "fymc" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "qj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "qd" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "zd" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "yl" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "dj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "je" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "znj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "zhj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                        }
                        // The prepaid balance is read from the first returned row only. If no row
                        // comes back, the balance stays 0.
                        DataTable dtPre = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        if (dtPre.Rows.Count > 0)
                        {
                            deFysj = AppGlobal.StrToDec(dtPre.Rows[0]["PrecAmount"].ToString());

                        }
                        // The note text is built on every page but written only on the summary
                        // page. Other pages get an empty bz tag.
                        string strMemo = "";
                        // Company 1614 labels the late-charge note with different wording. The
                        // cut-off date in the note is always today.
                        if (strCorpID == "1614")
                        {
                            strMemo = "违约金生成截至时间：" + DateTime.Now.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            strMemo = "滞纳金生成截至时间：" + DateTime.Now.ToString("yyyy-MM-dd");
                        }

                        // The summary fields (totals, arrears, prepaid balance, note) are filled
                        // only on the single or last page. Earlier pages get empty tags and show
                        // only the inscription name, without CorpName.
                        if (iMaxPage == 1)
                        {
                            // Single-page notices take this branch, and multi-page notices reach
                            // the same output through the last-page check below. Because deBcyj1
                            // is a running total, on this single page it equals the sum of all
                            // lines.
                            decimal dec_Fygs = 0;
                            // The grand total is this notice's total plus the older arrears. For
                            // example, 370 plus 80 in arrears gives 450.
                            dec_Fygs = deBcyj1 + deBcyj;
                            // bcyj and bcyjdx receive the same numeric total. Any conversion to
                            // words is left to the report template.
                            sbTitle.Append("<bcyj>" + deBcyj1 + "</bcyj>");
                            sbTitle.Append("<bcyjdx>" + deBcyj1 + "</bcyjdx>");
                            // qqqf is the older-debt sum from the arrears query, and it is printed
                            // even when it is 0.
                            sbTitle.Append("<qqqf>" + deBcyj + "</qqqf>");
                            sbTitle.Append("<ljyj>" + dec_Fygs.ToString() + "</ljyj>");
                            // yjye carries the customer's prepaid balance as read by the prepaid
                            // query on this page.
                            sbTitle.Append("<yjye>" + deFysj + "</yjye>");

                            sbTitle.Append("<bz>" + strMemo + "</bz>");
                            // PrintContent is escaped like the names, so free text with angle
                            // brackets or ampersands stays inside the wznr element.
                            sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            // xqmc joins CorpName and InscribeName with a space. CorpName appears
                            // only on the summary page.
                            sbTitle.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>");
                            // nyr is the current date as ToShortDateString gives it, so its format
                            // follows the server's current culture.
                            sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // iDtC + 1 equals iMaxPage only on the last page. By then the running
                            // total covers every line on every page.
                            if (iDtC + 1 == iMaxPage)
                            {
                                decimal dec_Fygs = 0;
                                dec_Fygs = deBcyj1 + deBcyj;
                                sbTitle.Append("<bcyj>" + deBcyj1 + "</bcyj>");
                                sbTitle.Append("<bcyjdx>" + deBcyj1 + "</bcyjdx>");
                                sbTitle.Append("<qqqf>" + deBcyj + "</qqqf>");
                                sbTitle.Append("<ljyj>" + dec_Fygs.ToString() + "</ljyj>");
                                sbTitle.Append("<yjye>" + deFysj + "</yjye>");

                                sbTitle.Append("<bz>" + strMemo + "</bz>");
                                sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sbTitle.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>");
                                sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Earlier pages keep the summary tags but leave them empty, so
                                // every page carries the same tag set.
                                sbTitle.Append("<bcyj>" + "" + "</bcyj>");
                                sbTitle.Append("<bcyjdx>" + "" + "</bcyjdx>");
                                sbTitle.Append("<qqqf>" + "" + "</qqqf>");
                                sbTitle.Append("<ljyj>" + "" + "</ljyj>");
                                sbTitle.Append("<yjye>" + "" + "</yjye>");
                                sbTitle.Append("<bz>" + "" + "</bz>");
                                sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sbTitle.Append("<xqmc>" + InscribeName + "</xqmc>");
                                sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }

                        // The ROW string is complete here, and the save step below sends it as one
                        // record for this page.
                        sbTitle.Append("</ROW>");
                        // The fee table is disposed on every page. The addressee on later pages
                        // still reads its first row.
                        dt.Dispose();

                        // Each page is saved only when the total of all lines meets the chosen
                        // comparison against deAmount. An empty or unrecognised symbol means
                        // nothing is saved.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // This test runs again on each page, but deBcyj1All does not change
                            // between pages, so either all pages of a notice are saved or none.
                            // For example, a total of 205 against a deAmount of 200 is saved with
                            // <>, >= and >, but not with =.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    // Each saved page passes the community, the requested period,
                                    // the user, customer and room, the page text, and UseRepID,
                                    // all over the same LoginSQLConnStr.
                                    if (deBcyj1All != deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case ">=":
                                    if (deBcyj1All >= deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case ">":

                                    if (deBcyj1All > deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case "=":
                                    if (deBcyj1All == deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                            }
                        }
                    }
                    #endregion
                }
            }
            else
            {
                // This layout mirrors the one above with these changes: ten lines per page, no
                // late-fee or line-total columns, no bz note, a different fee filter method, and
                // several site-specific formats chosen by strCommID and strCorpID.
                string strSql = "";
                string strData = "";
                decimal deBcyj = 0;
                string InscribeName = strInscribeName;
                // Dt here has seven columns and no znj or zhj. Writing either of those names to a
                // row of this table would throw, because DataRow rejects unknown column names.
                DataTable Dt = new DataTable();
                Dt.Columns.Add("fymc", typeof(string));
                Dt.Columns.Add("qj", typeof(string));
                Dt.Columns.Add("qd", typeof(string));
                Dt.Columns.Add("zd", typeof(string));
                Dt.Columns.Add("yl", typeof(string));
                Dt.Columns.Add("ddj", typeof(string));
                Dt.Columns.Add("je", typeof(string));

                strSql = " and IsCharge = 0 ";
                strSql = strSql + " and CustID = " + SqlIdList(strCustID) + " and RoomID= " + SqlIdList(strRoomID) + " ";
                strSql += " and DebtsAmount > 0 ";
                strSql += "  and isnull(IsPrec,0) = 0  ";
                if (IsProperty != "2")
                {
                    // The IsProperty rule is the same as in the other layout: a value of 2 adds no
                    // condition, and null counts as 0.
                    strSql = strSql + " And   isnull(IsProperty,0) = " + SqlIdList(IsProperty) + " ";
                }

                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    strSql = strSql + " and CostID in ( " + SqlIdList(strCostIDs) + ")";
                }
                // The period clause is built the same way, and the parentheses added after it keep
                // the OR inside the date test.
                string strConnTop = "AccountsDueDate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "'";
                if (iFeesDueDateType == 2)
                {
                    strConnTop = strConnTop + " or NewAccountsDuedate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "' ";
                }
                strSql = strSql + " and (" + strConnTop + ")";
                // In this layout each line has only an amount column. Late fees are not shown per
                // line or added to the totals.
                DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSql);
                // As in the other layout, an empty result leaves Dt empty, and no page is saved.
                if (dt.Rows.Count > 0)
                {
                    #region 有费用时
                    string str_CostName = "";
                    string str_FeesDueDate = "";
                    string str_FeesStateDate = "";
                    string str_FeesEndDate = "";
                    string str_StanMemoStartDegree = "";
                    string str_StanMemoEndDegree = "";
                    string str_StanMemoDosage = "";
                    long lng_CostID = 0;
                    long lng_CustID = 0;
                    long lng_RoomID = 0;
                    long lng_HandID = 0;
                    long lng_IncidentID = 0;
                    long lng_LeaseContID = 0;
                    long lng_ContID = 0;
                    string str_MeterSign = "";
                    decimal dec_PerStanAmount = 0;
                    decimal dec_DueAmount = 0;
                    string strFysj = "",
                        str_StanMemo = "",
                        str_FeesMemo = "";

                    long lng_next_CostID = 0;
                    long lng_next_CustID = 0;
                    long lng_next_RoomID = 0;
                    long lng_next_HandID = 0;
                    long lng_next_IncidentID = 0;
                    long lng_next_LeaseContID = 0;
                    long lng_next_ContID = 0;
                    decimal dec_next_PerStanAmount = 0;
                    string str_next_MeterSign = "";
                    string str_next_FeesStateDate = "",
                        str_next_FeesEndDate = "";

                    string str_Comp_FeesStateDate = "";
                    string str_Comp_FeesEndDate = "";
                    string str_Comp_StanMemoStartDegree = "";
                    string str_Comp_StanMemoEndDegree = "";
                    decimal dec_Comp_ddj = 0;
                    decimal dec_Comp_AmountSum = 0;
                    long int_count = dt.Rows.Count;
                    int int_index = 0;
                    if (dt.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    // The loop follows the same merge rules as the five-line layout, but only the
                    // due amounts are summed.
                    foreach (DataRow dr in dt.Rows)
                    {

                        lng_CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lng_CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lng_RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lng_HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lng_IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lng_LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lng_ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        dec_PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        str_MeterSign = dr["MeterSign"].ToString();
                        str_StanMemo = dr["StanMemo"].ToString();
                        str_FeesMemo = dr["FeesMemo"].ToString();

                        str_CostName = dr["CostName"].ToString();
                        str_FeesDueDate = dr["FeesDueDate"].ToString();
                        str_FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        str_FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                        str_StanMemoStartDegree = AppGlobal.GetStanMemoValue(str_StanMemo, "StartDegree");
                        str_StanMemoEndDegree = AppGlobal.GetStanMemoValue(str_StanMemo, "EndDegree");
                        str_StanMemoDosage = AppGlobal.GetStanMemoValue(str_StanMemo, "Dosage");
                        if (str_FeesDueDate != "")
                        {

                            strFysj = AppGlobal.StrToDate(str_FeesDueDate).ToString("yyyy年MM月");

                        }
                        dec_DueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        // In this branch dec_Comp_ddj is just the row's due amount, so each merged
                        // line totals the due amounts of its rows.
                        dec_Comp_ddj = dec_DueAmount;
                        if (strIsComb == "1")
                        {
                            int connNext = int_index + 1;
                            if (connNext >= int_count)
                            {
                                connNext = 0;
                            }
                            DataRow dr_new = dt.Rows[connNext];

                            lng_next_CostID = AppGlobal.StrToLong(dr_new["CostID"].ToString());
                            lng_next_CustID = AppGlobal.StrToLong(dr_new["CustID"].ToString());
                            lng_next_RoomID = AppGlobal.StrToLong(dr_new["RoomID"].ToString());
                            lng_next_HandID = AppGlobal.StrToLong(dr_new["HandID"].ToString());
                            lng_next_IncidentID = AppGlobal.StrToLong(dr_new["IncidentID"].ToString());
                            lng_next_LeaseContID = AppGlobal.StrToLong(dr_new["LeaseContID"].ToString());
                            lng_next_ContID = AppGlobal.StrToLong(dr_new["ContID"].ToString());
                            dec_next_PerStanAmount = AppGlobal.StrToDec(dr_new["PerStanAmount"].ToString());
                            str_next_MeterSign = dr_new["MeterSign"].ToString();
                            str_next_FeesStateDate = AppGlobal.StrDateToDate(dr_new["FeesStateDate"].ToString());
                            str_next_FeesEndDate = AppGlobal.StrDateToDate(dr_new["FeesEndDate"].ToString());

                            // The merge key is the same set of nine fields as in the five-line
                            // layout, compared in the same way.
                            if (lng_next_CostID == lng_CostID && lng_next_CustID == lng_CustID && lng_next_RoomID == lng_RoomID && lng_next_HandID == lng_HandID && str_next_MeterSign == str_MeterSign && lng_next_IncidentID == lng_IncidentID && lng_next_LeaseContID == lng_LeaseContID && lng_next_ContID == lng_ContID && dec_next_PerStanAmount == dec_PerStanAmount)
                            {
                                #region
                                // Metered and unmetered rows again share the same contiguity test.
                                // The connNext != 0 part again makes the last row write whatever
                                // group is open.
                                if (str_MeterSign == "")
                                {
                                    if (connNext != 0 && (AppGlobal.StrToDate(str_FeesEndDate) == AppGlobal.StrToDate(str_next_FeesStateDate) || AppGlobal.StrToDate(str_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(str_next_FeesStateDate)))
                                    {
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        // Only the due amount joins the group sum; LateFeeAmount
                                        // is not read in this layout.
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_Comp_ddj;
                                    }
                                    else
                                    {
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        // As before, the closing row is added before the line is
                                        // written, so the line includes it.
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_Comp_ddj;

                                        DataRow dr_new_data = Dt.NewRow();
                                        dr_new_data["fymc"] = str_CostName;
                                        dr_new_data["qj"] = strFysj;
                                        if (str_MeterSign != "")
                                        {
                                            dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                            dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                            dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");
                                        }
                                        else
                                        {
                                            dr_new_data["qd"] = str_Comp_FeesStateDate;
                                            dr_new_data["zd"] = str_Comp_FeesEndDate;
                                            // Company 1241 shows four-digit years in the period
                                            // column. All others show two digits.
                                            if (strCorpID != "1241")
                                            {
                                                // For a group from month 1 to month 3, this prints
                                                // YY.1-YY.3 with two-digit years. Company 1241 gets
                                                // YYYY.1-YYYY.3 in the branch below.
                                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                                else
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                                else
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                            }
                                            string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                            if (strStanMemoNum != "")
                                            {
                                                // Community 100022 never shows the area in the usage
                                                // cell.
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strStanMemoNum = strStanMemoNum + "㎡";
                                                    dr_new_data["yl"] = strStanMemoNum;
                                                }
                                                else
                                                {
                                                    dr_new_data["yl"] = "";
                                                }
                                            }
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");

                                        }
                                        // je is the group's sum of due amounts, the only amount
                                        // column this layout has.
                                        dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                        Dt.Rows.Add(dr_new_data);
                                        Dt.AcceptChanges();
                                        str_Comp_FeesStateDate = "";
                                        str_Comp_FeesEndDate = "";
                                        str_Comp_StanMemoStartDegree = "";
                                        str_Comp_StanMemoEndDegree = "";
                                        dec_Comp_AmountSum = 0;

                                    }

                                }
                                else
                                {
                                    if (connNext != 0 && (AppGlobal.StrToDate(str_FeesEndDate) == AppGlobal.StrToDate(str_next_FeesStateDate) || AppGlobal.StrToDate(str_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(str_next_FeesStateDate)))
                                    {
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_Comp_ddj;
                                    }
                                    else
                                    {
                                        if (str_Comp_FeesStateDate == "")
                                        {
                                            str_Comp_FeesStateDate = str_FeesStateDate;
                                        }
                                        str_Comp_FeesEndDate = str_FeesEndDate;
                                        if (str_Comp_StanMemoStartDegree == "")
                                        {
                                            str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                        }
                                        str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;
                                        dec_Comp_AmountSum = dec_Comp_AmountSum + dec_Comp_ddj;
                                        DataRow dr_new_data = Dt.NewRow();
                                        dr_new_data["fymc"] = str_CostName;
                                        dr_new_data["qj"] = strFysj;
                                        if (str_MeterSign != "")
                                        {
                                            // Metered lines show the group's first start reading
                                            // and last end reading, with usage as their
                                            // difference.
                                            dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                            dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                            dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");
                                        }
                                        else
                                        {
                                            dr_new_data["qd"] = str_Comp_FeesStateDate;
                                            dr_new_data["zd"] = str_Comp_FeesEndDate;
                                            if (strCorpID != "1241")
                                            {
                                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                                else
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                                else
                                                {
                                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                                }
                                            }
                                            string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                            if (strStanMemoNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strStanMemoNum = strStanMemoNum + "㎡";
                                                    dr_new_data["yl"] = strStanMemoNum;
                                                }
                                                else
                                                {
                                                    dr_new_data["yl"] = "";
                                                }
                                            }

                                            dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                                        }
                                        // The sum is written and then cleared, so the next group
                                        // starts from 0.
                                        dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                        Dt.Rows.Add(dr_new_data);
                                        Dt.AcceptChanges();
                                        str_Comp_FeesStateDate = "";
                                        str_Comp_FeesEndDate = "";
                                        str_Comp_StanMemoStartDegree = "";
                                        str_Comp_StanMemoEndDegree = "";
                                        dec_Comp_AmountSum = 0;

                                    }
                                }

                                #endregion
                            }
                            else
                            {
                                if (str_Comp_FeesStateDate == "")
                                {
                                    str_Comp_FeesStateDate = str_FeesStateDate;
                                }
                                str_Comp_FeesEndDate = str_FeesEndDate;
                                dec_Comp_AmountSum = dec_Comp_AmountSum + dec_Comp_ddj;
                                if (str_Comp_StanMemoStartDegree == "")
                                {
                                    str_Comp_StanMemoStartDegree = str_StanMemoStartDegree;
                                }
                                str_Comp_StanMemoEndDegree = str_StanMemoEndDegree;


                                DataRow dr_new_data = Dt.NewRow();
                                dr_new_data["fymc"] = str_CostName;
                                // In this path the period is first set with two-digit years. For
                                // unmetered fees it is set again below, where company 1241's
                                // four-digit format applies.
                                if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                {
                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                }
                                else
                                {
                                    dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                }

                                if (str_MeterSign != "")
                                {
                                    dr_new_data["qd"] = str_Comp_StanMemoStartDegree;
                                    dr_new_data["zd"] = str_Comp_StanMemoEndDegree;
                                    // Usage is recomputed from the group's readings here, while
                                    // the unmerged path below prints Dosage.
                                    dr_new_data["yl"] = (AppGlobal.StrToDec(str_Comp_StanMemoEndDegree) - AppGlobal.StrToDec(str_Comp_StanMemoStartDegree)).ToString();
                                    dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");

                                }
                                else
                                {
                                    dr_new_data["qd"] = str_Comp_FeesStateDate;
                                    dr_new_data["zd"] = str_Comp_FeesEndDate;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                        {
                                            dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(str_Comp_FeesStateDate, str_Comp_FeesEndDate) > 0)
                                        {
                                            dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(str_Comp_FeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            dr_new_data["qj"] = AppGlobal.StrToDate(str_Comp_FeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(str_Comp_FeesEndDate).Month.ToString();
                                        }
                                    }
                                    string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                    if (strStanMemoNum != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strStanMemoNum = strStanMemoNum + "㎡";
                                            dr_new_data["yl"] = strStanMemoNum;
                                        }
                                        else
                                        {
                                            dr_new_data["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // With no Num value, the usage cell is set to empty
                                        // explicitly, as in the five-line layout.
                                        dr_new_data["yl"] = "";
                                    }
                                    dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                                }
                                // Only the due amount sum is written, because this table has no
                                // late-fee or total columns.
                                dr_new_data["je"] = dec_Comp_AmountSum.ToString();
                                Dt.Rows.Add(dr_new_data);
                                Dt.AcceptChanges();
                                str_Comp_FeesStateDate = "";
                                str_Comp_FeesEndDate = "";
                                str_Comp_StanMemoStartDegree = "";
                                str_Comp_StanMemoEndDegree = "";
                                dec_Comp_AmountSum = 0;
                            }

                            lng_next_CostID = 0;
                            lng_next_CustID = 0;
                            lng_next_RoomID = 0;
                            lng_next_HandID = 0;
                            str_next_MeterSign = "";
                            str_next_FeesStateDate = "";
                            str_next_FeesEndDate = "";
                        }
                        else
                        {
                            DataRow dr_new_data = Dt.NewRow();
                            dr_new_data["fymc"] = str_CostName;
                            // The unmerged period uses two-digit years with Chinese markers for
                            // every company, including 1241, because the four-digit format applies
                            // only to merged lines.
                            dr_new_data["qj"] = AppGlobal.StrToDate(str_FeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(str_FeesEndDate).Month.ToString() + "月";
                            if (str_MeterSign != "")
                            {
                                dr_new_data["qd"] = str_StanMemoStartDegree;
                                dr_new_data["zd"] = str_StanMemoEndDegree;
                                dr_new_data["yl"] = str_StanMemoDosage;
                                dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "Price");


                            }
                            else
                            {
                                dr_new_data["qd"] = str_FeesStateDate;
                                dr_new_data["zd"] = str_FeesEndDate;
                                dr_new_data["qj"] = AppGlobal.StrToDate(str_FeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(str_FeesEndDate).Month.ToString() + "月";
                                string strStanMemoNum = AppGlobal.GetStanMemoValue(str_StanMemo, "Num");

                                if (strStanMemoNum != "")
                                {
                                    // Community 100022 again gets an empty usage cell even when
                                    // Num is present.
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strStanMemoNum = strStanMemoNum + "㎡";
                                        dr_new_data["yl"] = strStanMemoNum;
                                    }
                                    else
                                    {
                                        dr_new_data["yl"] = "";
                                    }
                                }
                                else
                                {
                                    dr_new_data["yl"] = "";
                                }

                                dr_new_data["ddj"] = AppGlobal.GetStanMemoValue(str_StanMemo, "StanAmount");
                            }
                            // The amount is this row's own due amount.
                            dr_new_data["je"] = dec_DueAmount.ToString();
                            Dt.Rows.Add(dr_new_data);
                            Dt.AcceptChanges();
                        }
                        // As in the other layout, this increment must stay last so that connNext
                        // points at the following row.
                        int_index++;
                    }
                    #endregion
                }
                #region 滞纳金
                strSql = " and IsCharge = 0 ";
                strSql = strSql + " and CustID = " + SqlIdList(strCustID) + " and RoomID= " + SqlIdList(strRoomID) + " ";
                strSql += " and DebtsAmount > 0 ";
                // The older-debt query uses the same strict cut-off and conditions as in the
                // five-line layout.
                strSql = strSql + " and AccountsDueDate < '" + SqlText(FeesStateDate) + "' ";
                strSql += "  and isnull(IsPrec,0) = 0  ";

                DBComTables.Charges.TbHSPRFees tbHSPRFees = new DBComTables.Charges.TbHSPRFees();
                tbHSPRFees.SQLEx = strSql;
                DataTable dtZnj = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRFees);
                if (dtZnj.Rows.Count > 0)
                {
                    for (int iZnj = 0; iZnj < dtZnj.Rows.Count; iZnj++)
                    {
                        deBcyj = deBcyj + AppGlobal.StrToDec(dtZnj.Rows[iZnj]["DebtsAmount"].ToString());
                    }
                }
                #endregion

                if (Dt.Rows.Count > 0)
                {
                    #region 使用表格打印
                    int iMaxPage = 0;
                    // This layout prints ten lines per page. For example, 23 lines give 3 pages
                    // holding 10, 10 and 3 lines.
                    if (Dt.Rows.Count % 10 == 0)
                    {
                        iMaxPage = Dt.Rows.Count / 10;
                    }
                    else
                    {
                        iMaxPage = Dt.Rows.Count / 10 + 1;
                    }

                    // deBcyj1 again runs across pages, so on the last page it equals the due
                    // amounts of all lines.
                    decimal deBcyj1 = 0;

                    decimal deBcyj1All = 0;
                    // Without late fees, the save test compares deAmount with the plain sum of je.
                    // For example, lines of 120 and 80 give 200.
                    for (int iAll = 0; iAll < Dt.Rows.Count; iAll++) deBcyj1All += AppGlobal.StrToDec(Dt.Rows[iAll]["je"].ToString());
                    for (int iDtC = 0; iDtC < iMaxPage; iDtC++)
                    {
                        // nt marks the exclusive end of this page, so with 23 lines the third page
                        // covers indexes 20 to 22.
                        int nt = (iDtC + 1) * 10;
                        int mt = 0;
                        StringBuilder sbTitle = new StringBuilder("");
                        StringBuilder sbPictureInfo = new StringBuilder("");
                        decimal deFysj = 0;

                        if (nt > Dt.Rows.Count)
                        {
                            nt = Dt.Rows.Count;
                        }
                        // The addressee line takes one of three forms, chosen by community code.
                        // The customer name is left out for codes starting with 1295 and for two
                        // listed codes, and included otherwise.
                        sbTitle.Append("<ROW>");
                        // Communities whose code starts with 1295 omit the customer name from the
                        // addressee. This needs strCommID to have at least four characters, or
                        // Substring throws.
                        if (strCommID.ToString().Substring(0, 4) == "1295")
                        {
                            // The output reads 致：, the community name, two spaces and the room
                            // sign in brackets, all escaped.
                            sbTitle.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                        }
                        else
                        {
                            // These two communities also omit the customer name and show only the
                            // room sign.
                            if (strCommID == "128001" || strCommID == "119601")
                            {
                                sbTitle.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                            }
                            else
                            {
                                // All other communities get the customer name of the first fee row
                                // before the bracketed room sign.
                                sbTitle.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                            }
                        }


                        // Community 120502 prints an empty fee-period header.
                        if (strCommID == "120502")
                        {
                            sbTitle.Append("<fyqj></fyqj>");
                        }
                        else
                        {
                            // The period header is built the same way as in the five-line layout,
                            // from the requested dates.
                            sbTitle.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        }
                        for (int iData = iDtC * 10; iData < nt; iData++)
                        {
                            mt = mt + 1;
                            strData = "fymc" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + System.Security.SecurityElement.Escape(Dt.Rows[iData]["fymc"].ToString()) + "</" + strData + ">");
                            strData = "qj" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["qj"].ToString() + "</" + strData + ">");
                            strData = "qd" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["qd"].ToString() + "</" + strData + ">");
                            strData = "zd" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["zd"].ToString() + "</" + strData + ">");
                            strData = "yl" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["yl"].ToString() + "</" + strData + ">");
                            strData = "dj" + mt.ToString();
                            // The ddj column again lands under the dj tag.
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["ddj"].ToString() + "</" + strData + ">");
                            strData = "je" + mt.ToString();
                            sbTitle.Append("<" + strData + ">" + Dt.Rows[iData]["je"].ToString() + "</" + strData + ">");
                            // The running total in this layout includes only amounts, because
                            // there is no late-fee column.
                            deBcyj1 = deBcyj1 + AppGlobal.StrToDec(Dt.Rows[iData]["je"].ToString());
                        }
                        int iIsEmpty = 0;
                        if (Dt.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // Empty slots are padded up to 10 so every page has all ten line elements.
                        for (int iData_New = mt + 1; iData_New <= 10; iData_New++)
                        {

                            // Seven tags are padded per slot, matching the seven columns this
                            // layout writes.
                            strData = "fymc" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "qj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "qd" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "zd" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "yl" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "dj" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");
                            strData = "je" + iData_New.ToString();
                            sbTitle.Append("<" + strData + "></" + strData + ">");

                        }
                        // dtPre is assigned in both arms below before its rows are read.
                        DataTable dtPre = null;

                        // Company 1213 reads the prepaid balance through a different filter. Both
                        // filters return PrecAmount.
                        if (strCorpID != "1213")
                        {
                            dtPre = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        }
                        else
                        {
                            dtPre = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        }
                        // As before, only the PrecAmount of the first returned row is used, and
                        // the balance stays 0 when no row comes back.
                        if (dtPre.Rows.Count > 0)
                        {
                            deFysj = AppGlobal.StrToDec(dtPre.Rows[0]["PrecAmount"].ToString());

                        }
                        // The summary output matches the five-line layout, except that no bz note
                        // tag is written here.
                        if (iMaxPage == 1)
                        {
                            decimal dec_Fygs = 0;
                            dec_Fygs = deBcyj1 + deBcyj;

                            sbTitle.Append("<bcyj>" + deBcyj1 + "</bcyj>");
                            sbTitle.Append("<bcyjdx>" + deBcyj1 + "</bcyjdx>");
                            sbTitle.Append("<qqqf>" + deBcyj + "</qqqf>");
                            sbTitle.Append("<ljyj>" + dec_Fygs.ToString() + "</ljyj>");
                            sbTitle.Append("<yjye>" + deFysj + "</yjye>");
                            sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbTitle.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>");
                            sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            if (iDtC + 1 == iMaxPage)
                            {
                                decimal dec_Fygs = 0;
                                dec_Fygs = deBcyj1 + deBcyj;

                                sbTitle.Append("<bcyj>" + deBcyj1 + "</bcyj>");
                                sbTitle.Append("<bcyjdx>" + deBcyj1 + "</bcyjdx>");
                                sbTitle.Append("<qqqf>" + deBcyj + "</qqqf>");
                                sbTitle.Append("<ljyj>" + dec_Fygs.ToString() + "</ljyj>");
                                sbTitle.Append("<yjye>" + deFysj + "</yjye>");
                                sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sbTitle.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>");
                                sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Earlier pages carry empty summary tags and only the inscription
                                // name, as in the other layout.
                                sbTitle.Append("<bcyj>" + "" + "</bcyj>");
                                sbTitle.Append("<bcyjdx>" + "" + "</bcyjdx>");
                                sbTitle.Append("<qqqf>" + "" + "</qqqf>");
                                sbTitle.Append("<ljyj>" + "" + "</ljyj>");
                                sbTitle.Append("<yjye>" + "" + "</yjye>");
                                sbTitle.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sbTitle.Append("<xqmc>" + InscribeName + "</xqmc>");
                                sbTitle.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }

                        sbTitle.Append("</ROW>");
                        dt.Dispose();
                        // The save rule is the same as in the five-line layout. Each page is
                        // tested against the total of all lines.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // The same four symbols are handled as above, and the test uses the
                            // amount-only total deBcyj1All.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deBcyj1All != deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case ">=":
                                    if (deBcyj1All >= deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case ">":

                                    if (deBcyj1All > deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                                case "=":
                                    if (deBcyj1All == deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTitle.ToString(), sbPictureInfo.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); }
                                    break;
                            }
                        }
                    }
                    #endregion
                }
            }




        }
        #endregion

        /// <summary>
        /// Doubles single quotes so the value cannot end the quoted SQL literal early. For example,
        /// O'B becomes O''B. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            // The result is meant for values placed between single quotes, as the period dates are
            // in both fee filters and in the older-debt cut-off.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
