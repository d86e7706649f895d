/*
 * Turns one customer's unpaid fee records for one room into printable notice pages and hands each
 * page to InsertReportPayment. First a chain of SQL conditions filters the records through
 * TWBusinRule. Runs of consecutive records with identical charge keys and touching date ranges can
 * then be merged, and each resulting line goes into an in-memory DataTable. The lines are cut into
 * fixed-size pages, and each page is rendered as one ROW element with numbered slot tags, padded
 * with empty tags so every page carries the same tag set. Whether a page is stored depends only on
 * the sum of all line amounts compared with deAmount, so a notice is stored whole or not at all.
 */
using BusinessRule;
using DBComTables.Charges;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the fee-payment notice pages for one customer's room and stores each page when the
        /// notice's total amount meets the comparison given by strCompSymbol and deAmount. Community
        /// 122706 gets a four-column layout with ten charge slots per page. Every other community
        /// gets a seven-column layout with six slots per page, plus past arrears and a grand total.
        /// </summary>
        public void CrePaymentRepName_Room_WsD
               (string LoginSQLConnStr,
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
               decimal deAmount)
        {
            // Both period bounds are later placed inside single-quoted SQL literals, so null
            // becomes an empty string and every single quote is doubled before the text is
            // concatenated.
            string sqlFeesStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlFeesEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Only digits and commas survive from strCostIDs, so the text can go into an IN list;
            // for example "12, 15;x" becomes "12,15". The raw parameter, not this filtered copy,
            // decides whether the cost filter is added at all.
            string sqlCostIDs = new string((strCostIDs ?? "").Where(c => char.IsDigit(c) || c == ',').ToArray());
            // This branch is used only for community 122706. Its pages show only the fymc, qj, je
            // and zy columns.
            if (strCommID == "122706")
            {
                // iIsEmpty gets its value inside the paging loop, before each InsertReportPayment
                // call, so it needs no initial value here.
                int iIsEmpty;
                string bduedate = "";
                // No arrears query runs in this branch, so prefeesamount is never raised above 0
                // here.
                decimal prefeesamount = 0;
                decimal totalAmount = 0;
                // AcctTable holds one notice line per row. Every column is a string and is written
                // into the page markup as text.
                System.Data.DataTable AcctTable = new System.Data.DataTable();
                AcctTable.Columns.Add("fymc", typeof(string));
                AcctTable.Columns.Add("qj", typeof(string));
                AcctTable.Columns.Add("je", typeof(string));
                AcctTable.Columns.Add("zy", typeof(string));
                AcctTable.Columns.Add("qd", typeof(string));
                AcctTable.Columns.Add("zd", typeof(string));
                AcctTable.Columns.Add("yl", typeof(string));
                AcctTable.Columns.Add("dj", typeof(string));
                // Each clause starts with "and", so the string is a chain of extra conditions
                // handed to HSPR_ContributionsFees_Filter. It keeps uncharged records with a
                // positive DebtsAmount.
                string sSql = " and IsCharge = 0 ";
                // CustID and RoomID pass through StrToLong, so only the digits of a long reach the
                // SQL text.
                sSql = sSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sSql += " and DebtsAmount > 0 ";
                sSql += "  and isnull(IsPrec,0) = 0  "; // 过滤预存
                // An IsProperty of "2" applies no property filter. Any other value is turned into
                // an integer by StrToInt and matched against IsProperty, with NULL counted as 0.
                if (IsProperty != "2")
                {
                    sSql = sSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                // The IN list uses the digit-and-comma copy built at the top of the method.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    sSql = sSql + " and CostID in ( " + sqlCostIDs + ")";
                }
                string stfi;
                // SQL BETWEEN includes both bounds, so records due on the first or last day of the
                // window match.
                stfi = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";

                if (iFeesDueDateType == 2)   //要展示跨月欠费
                {
                    // With iFeesDueDateType 2, a record also matches when its NewAccountsDuedate
                    // falls in the same window.
                    stfi = stfi + " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
                }
                // The parentheses keep the OR inside the date condition. Without them, AND binds
                // tighter than OR, and a record matching only on NewAccountsDuedate would bypass
                // the customer, room and debt filters.
                sSql = sSql + " and (" + stfi + ")";

                TWBusinRule t = new TWBusinRule(LoginSQLConnStr);
                System.Data.DataTable AccountsTable = t.HSPR_ContributionsFees_Filter(sSql);
                // When no record matches, AcctTable stays empty, the paging block below is skipped
                // and nothing is stored.
                if (AccountsTable.Rows.Count > 0)
                {
                    string cost, feesduedate, feesstatedate, feesendDate, StartNum, EndNum, DoNum;
                    long AcostID, ACustID, ARoomID, AHandID, AIncID, ALeaseContID, AContID;
                    long BcostID, BCustID, BRoomID, BHandID, BIncID, BLeaseContID, BContID;
                    long ucostID = 0, uCustID = 0, uRoomID = 0, uHandID = 0;
                    decimal Num, price, amount, leftamount, pagemaxamount, Subpagemaxamount;
                    price = 0; amount = 0; leftamount = 0; pagemaxamount = 0; Subpagemaxamount = 0;
                    string Ausemeter, Aiteminfo, Afeesmemo, Bstatedate, Bendate, Afeesstatedate, Afeesendate;
                    string uusemeter = "", uendate = "", ustartNum = "", uendNum = "", uDoNum = "";
                    string bduemonth = "";
                    string sSignname = "";
                    decimal byshjAmount = 0;
                    // iCount lets the look-ahead index wrap back to 0 after the last record.
                    long iCount = AccountsTable.Rows.Count;
                    // A single record is forced through the merge path. Its look-ahead wraps to
                    // itself at index 0, and because the index is 0 it is written as its own line
                    // at once.
                    if (AccountsTable.Rows.Count == 1)
                    {
                        strIsComb = "1";
                    }
                    // i1 must stay equal to the position of dr in AccountsTable.Rows, because the
                    // look-ahead reads Rows[i1 + 1].
                    int i1 = 0;
                    foreach (DataRow dr in AccountsTable.Rows)
                    {
                        // The seven IDs, together with PerStanAmount and MeterSign, form the key
                        // that decides whether this record may merge with the next one.
                        AcostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        ACustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        ARoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        AHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        AIncID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        ALeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        AContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        price = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        Ausemeter = dr["MeterSign"].ToString();
                        // StanMemo carries named values that GetStanMemoValue reads. StartDegree,
                        // EndDegree and Dosage are read for every record; Price, Num or StanAmount
                        // are read only when a line is written.
                        Afeesmemo = dr["StanMemo"].ToString();
                        sSignname = dr["FeesMemo"].ToString();
                        cost = dr["CostName"].ToString();
                        feesduedate = dr["FeesDueDate"].ToString();
                        // StrDateToDate returns strings. These are compared for emptiness and
                        // parsed again with StrToDate when runs are tested and labels are built.
                        feesstatedate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        feesendDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                        StartNum = AppGlobal.GetStanMemoValue(Afeesmemo, "StartDegree");
                        EndNum = AppGlobal.GetStanMemoValue(Afeesmemo, "EndDegree");
                        DoNum = AppGlobal.GetStanMemoValue(Afeesmemo, "Dosage");
                        // bduemonth is declared outside the loop, so a record with an empty
                        // FeesDueDate keeps the month of the last record that had one.
                        if (feesduedate != "")
                        {
                            bduemonth = AppGlobal.StrToDate(feesduedate).ToString("yyyy年MM月");
                        }
                        // DueAmount is the current record's amount. pagemaxamount and
                        // Subpagemaxamount both hold it for this record only, and run totals are
                        // built from them.
                        pagemaxamount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        leftamount += pagemaxamount;
                        Subpagemaxamount = pagemaxamount;
                        // With strIsComb "1", runs of consecutive records are merged into one
                        // line. Any other value writes one line per record.
                        if (strIsComb == "1")
                        {
                            // cmb indexes the next record, or 0 after the last one; for three
                            // records the look-ahead indexes are 1, 2 and then 0.
                            int cmb = i1 + 1;
                            if (!(cmb < iCount))
                            {
                                cmb = 0;
                            }
                            DataRow curr = AccountsTable.Rows[cmb];
                            BcostID = AppGlobal.StrToLong(curr["CostID"].ToString());
                            BCustID = AppGlobal.StrToLong(curr["CustID"].ToString());
                            BRoomID = AppGlobal.StrToLong(curr["RoomID"].ToString());
                            BHandID = AppGlobal.StrToLong(curr["HandID"].ToString());
                            BIncID = AppGlobal.StrToLong(curr["IncidentID"].ToString());
                            BLeaseContID = AppGlobal.StrToLong(curr["LeaseContID"].ToString());
                            BContID = AppGlobal.StrToLong(curr["ContID"].ToString());
                            Num = AppGlobal.StrToDec(curr["PerStanAmount"].ToString());
                            Aiteminfo = curr["MeterSign"].ToString();
                            Afeesstatedate = AppGlobal.StrDateToDate(curr["FeesStateDate"].ToString());
                            Afeesendate = AppGlobal.StrDateToDate(curr["FeesEndDate"].ToString());
                            // The next record continues the run only if it matches the current one
                            // on every ID, the meter sign and the unit amount. Only the
                            // immediately following record is checked, so equal charges separated
                            // by another record are never joined, and the order of rows returned
                            // by the filter matters.
                            if (BcostID == AcostID && BCustID == ACustID && BRoomID == ARoomID && BHandID == AHandID && Aiteminfo == Ausemeter && AIncID == BIncID && BLeaseContID == ALeaseContID && BContID == AContID && price == Num)
                            {
                                // The run continues only when the next record starts on the day
                                // the current one ends or on the day after, and never across the
                                // wrap to index 0. A gap of even two days closes the run.
                                if (cmb != 0 && (AppGlobal.StrToDate(feesendDate) == AppGlobal.StrToDate(Afeesstatedate) || ((AppGlobal.StrToDate(feesendDate)).AddDays(1) == AppGlobal.StrToDate(Afeesstatedate))))
                                {
                                    // Here ustartNum keeps the first record's start date and
                                    // uendate its StartDegree. uendNum and uDoNum move forward to
                                    // the current record's end date and EndDegree. No line is
                                    // written yet, so these values carry over to the next
                                    // iteration.
                                    if (ustartNum == "")
                                    {
                                        ustartNum = feesstatedate;
                                    }
                                    uendNum = feesendDate;
                                    if (uendate == "")
                                    {
                                        uendate = StartNum;
                                    }
                                    uDoNum = EndNum;
                                    // totalAmount grows by each merged record's DueAmount until
                                    // the run is flushed.
                                    totalAmount += Subpagemaxamount;
                                }
                                else
                                {
                                    // The keys match but the run cannot continue, either because
                                    // of a date gap or because the last record wrapped to index 0.
                                    // The current record is added to the run and one line is
                                    // written for the whole run.
                                    if (ustartNum == "")
                                    {
                                        ustartNum = feesstatedate;
                                    }
                                    uendNum = feesendDate;
                                    if (uendate == "")
                                    {
                                        uendate = StartNum;
                                    }
                                    uDoNum = EndNum;
                                    byshjAmount += amount;
                                    totalAmount += Subpagemaxamount;
                                    DataRow dr1;
                                    dr1 = AcctTable.NewRow();
                                    // For metered charges, zy lists the current record's
                                    // StartDegree, EndDegree, Dosage and Price values after their
                                    // labels. Unmetered charges get an empty zy.
                                    string itemS = "";
                                    if (Ausemeter != "")
                                    {
                                        itemS = itemS + "起数:" + AppGlobal.GetStanMemoValue(Afeesmemo, "StartDegree");
                                        itemS = itemS + ";止数:" + AppGlobal.GetStanMemoValue(Afeesmemo, "EndDegree");
                                        itemS = itemS + ";用量:" + AppGlobal.GetStanMemoValue(Afeesmemo, "Dosage");
                                        itemS = itemS + ";单价:" + AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                                    }
                                    else
                                    {
                                        itemS = "";
                                    }
                                    dr1["fymc"] = cost;
                                    // In this path qj is the due month of the record that closes
                                    // the run, with a four-digit year and a two-digit month.
                                    dr1["qj"] = bduemonth;
                                    // je is the whole run's total; three merged records of 50 each
                                    // give 150.
                                    dr1["je"] = totalAmount.ToString();
                                    dr1["zy"] = itemS;
                                    AcctTable.Rows.Add(dr1);
                                    // AcceptChanges only marks the added row as unchanged. The row
                                    // is already in the table, and the paging loop counts it.
                                    AcctTable.AcceptChanges();

                                    // Clearing the run state makes the next record open a new run.
                                    // Otherwise the first start date and the amount would leak
                                    // into the following line.
                                    ustartNum = "";
                                    uendNum = "";
                                    uendate = "";
                                    uDoNum = "";
                                    totalAmount = 0;
                                }
                            }
                            else
                            {
                                // The next record has different keys, so this record ends the run.
                                // Its amount is added to any amounts collected from earlier merged
                                // records, and one line is written for all of them.
                                if (ustartNum == "")
                                {
                                    ustartNum = feesstatedate;
                                }
                                uendNum = feesendDate;
                                if (uendate == "")
                                {
                                    uendate = StartNum;
                                }
                                uDoNum = EndNum;
                                totalAmount += pagemaxamount;

                                DataRow dr1;

                                dr1 = AcctTable.NewRow();
                                dr1["fymc"] = cost;
                                string itemS = "";
                                if (Ausemeter != "")
                                {
                                    itemS = itemS + "起数:" + AppGlobal.GetStanMemoValue(Afeesmemo, "StartDegree");
                                    itemS = itemS + ";止数:" + AppGlobal.GetStanMemoValue(Afeesmemo, "EndDegree");
                                    itemS = itemS + ";用量:" + AppGlobal.GetStanMemoValue(Afeesmemo, "Dosage");
                                    itemS = itemS + ";单价:" + AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                                }
                                else
                                {
                                    itemS = "";
                                }
                                // When CompDateMonth returns a positive value for the run's first
                                // start date and last end date, qj shows both dates joined by a
                                // wave dash. Otherwise qj shows the start year and the end month
                                // joined by a dot.
                                if (AppGlobal.CompDateMonth(ustartNum, uendNum) > 0)
                                {
                                    dr1["qj"] = ustartNum + "～" + uendNum;
                                }
                                else
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(ustartNum).Year.ToString() + "." + AppGlobal.StrToDate(uendNum).Month.ToString();
                                }
                                dr1["je"] = totalAmount.ToString();
                                dr1["zy"] = itemS;
                                AcctTable.Rows.Add(dr1);

                                AcctTable.AcceptChanges();
                                // The run state and totalAmount are reset, so the next record
                                // starts a fresh line.
                                ustartNum = "";
                                uendNum = "";
                                uendate = "";
                                uDoNum = "";
                                byshjAmount = 0;
                                totalAmount = 0;
                            }
                            // The current record's keys are copied into the u fields and the
                            // look-ahead values are cleared. The next pass reads the look-ahead
                            // values again from the record after it.
                            uCustID = ACustID;
                            uRoomID = ARoomID;
                            uHandID = AHandID;
                            ucostID = AcostID;
                            uusemeter = Ausemeter;
                            Bstatedate = feesstatedate;
                            Bendate = feesendDate;
                            BcostID = 0;
                            BCustID = 0;
                            BRoomID = 0;
                            BHandID = 0;
                            Aiteminfo = "";
                            Afeesstatedate = "";
                            Afeesendate = "";
                        }
                        else
                        {
                            // Without merging, each record becomes its own line, and je is that
                            // record's DueAmount alone.
                            DataRow drEnd;
                            drEnd = AcctTable.NewRow();
                            drEnd["fymc"] = cost;
                            if (feesendDate != "")
                            {
                                // qj uses the last two digits of the year and the month of
                                // FeesEndDate, or of FeesDueDate when the end date is empty; a
                                // four-digit year keeps only its last two digits.
                                drEnd["qj"] = AppGlobal.StrToDate(feesendDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesendDate).Month.ToString() + "月";
                            }
                            else
                            {
                                drEnd["qj"] = AppGlobal.StrToDate(feesduedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesduedate).Month.ToString() + "月";
                            }
                            // Metered lines carry the StartDegree, EndDegree and Dosage values and
                            // the Price. Unmetered lines carry the period dates, Num as usage and
                            // StanAmount as unit price.
                            if (Ausemeter != "")
                            {
                                drEnd["qd"] = StartNum;
                                drEnd["zd"] = EndNum;
                                drEnd["yl"] = DoNum;
                                drEnd["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                            }
                            else
                            {
                                drEnd["qd"] = feesstatedate;
                                drEnd["zd"] = feesendDate;
                                if (feesendDate != "")
                                {
                                    drEnd["qj"] = AppGlobal.StrToDate(feesendDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesendDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    drEnd["qj"] = AppGlobal.StrToDate(feesduedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesduedate).Month.ToString() + "月";
                                }
                                // A non-empty Num gets a square-metre sign appended, except for
                                // community 100022, whose usage is left empty. An empty Num also
                                // gives an empty usage.
                                string Num1 = AppGlobal.GetStanMemoValue(Afeesmemo, "Num");
                                if (Num1 != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        Num1 = Num1 + "㎡";
                                        drEnd["yl"] = Num1;
                                    }
                                    else
                                    {
                                        drEnd["yl"] = "";
                                    }
                                }
                                else
                                {
                                    drEnd["yl"] = "";
                                }
                                drEnd["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "StanAmount");
                            }
                            drEnd["je"] = pagemaxamount.ToString();
                            AcctTable.Rows.Add(drEnd);
                            AcctTable.AcceptChanges();
                        }
                        // i1 advances after every record, so the next look-ahead points one past
                        // the next dr.
                        i1 = i1 + 1;
                    }
                }
                // With no lines there are no pages and no InsertReportPayment call, even when fee
                // records were found.
                if (AcctTable.Rows.Count > 0)
                {
                    int j = 0;
                    // Pages are counted by dividing the number of notice lines by 10 and rounding
                    // up. For example, 15 lines give 2 pages.
                    if (AcctTable.Rows.Count % 10 == 0)
                    {
                        j = AcctTable.Rows.Count / 10;
                    }
                    else
                    {
                        j = (AcctTable.Rows.Count / 10) + 1;
                    }
                    // lastamount is not reset between pages, so it is a running total; on the last
                    // page it equals the sum of all lines.
                    decimal lastamount = 0;

                    // lastamountAll is computed once before paging, so the store decision below is
                    // identical for every page of the notice.
                    decimal lastamountAll = 0;
                    for (int iAll = 0; iAll < AcctTable.Rows.Count; iAll++) lastamountAll += AppGlobal.StrToDec(AcctTable.Rows[iAll]["je"].ToString());
                    for (int k = 0; k < j; k++)
                    {
                        int trnum = (k + 1) * 10;
                        int fyh = 0;
                        System.Text.StringBuilder sbTR = new System.Text.StringBuilder("");
                        System.Text.StringBuilder sbF = new System.Text.StringBuilder("");
                        if (trnum > AcctTable.Rows.Count)
                        {
                            trnum = AcctTable.Rows.Count;
                        }
                        // Each page is one ROW element. nyr1 carries today's date in the current
                        // culture's short format, and dybh the RoomSign of the first fee record.
                        sbTR.Append("<ROW>");
                        sbTR.Append("<nyr1>" + System.DateTime.Now.ToShortDateString() + "</nyr1>");
                        // AcctTable gets rows only when AccountsTable had rows, so Rows[0] exists
                        // whenever this loop runs.
                        sbTR.Append("<dybh>" + System.Security.SecurityElement.Escape(AccountsTable.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                        // fyh numbers the slots from 1 on every page. bduedate is reused only to
                        // hold the tag name being written.
                        for (int tri = k * 10; tri < trnum; tri++)
                        {
                            fyh = fyh + 1;
                            bduedate = "fymc" + fyh.ToString();
                            // fymc and zy pass through SecurityElement.Escape, which turns
                            // characters such as < and & into XML entities. qj and je are written
                            // as they are.
                            sbTR.Append("<" + bduedate + ">" + System.Security.SecurityElement.Escape(AcctTable.Rows[tri]["fymc"].ToString()) + "</" + bduedate + ">");
                            bduedate = "fyqj" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["qj"].ToString() + "</" + bduedate + ">");
                            bduedate = "je" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["je"].ToString() + "</" + bduedate + ">");
                            bduedate = "zy" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + System.Security.SecurityElement.Escape(AcctTable.Rows[tri]["zy"].ToString()) + "</" + bduedate + ">");
                            lastamount += AppGlobal.StrToDec(AcctTable.Rows[tri]["je"].ToString());
                        }
                        // The lines table is known to be non-empty here, so iIsEmpty is always 0 when it
                        // is passed on.
                        if (AcctTable.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // The slots after the last filled one, up to slot 10, get empty tags, so
                        // every page has the same tag set; with 15 lines, page 1 fills slots 1 to
                        // 5 and leaves 6 to 10 empty.
                        for (int fh = fyh + 1; fh <= 10; fh++)
                        {
                            bduedate = "fymc" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "fyqj" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "je" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "zy" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");

                        }

                        // Only the last page carries a value in hjje, which is the running total
                        // of all lines; with a single page, that page is the last one. Earlier
                        // pages get an empty hjje.
                        if (j == 1)
                        {
                            decimal total = 0;
                            total = lastamount + prefeesamount;

                            sbTR.Append("<hjje>" + lastamount + "</hjje>");
                        }
                        else
                        {
                            if (k + 1 == j)
                            {
                                decimal total = 0;
                                total = lastamount + prefeesamount;

                                sbTR.Append("<hjje>" + lastamount + "</hjje>");

                            }
                            else
                            {
                                sbTR.Append("<hjje></hjje>");
                            }
                        }
                        // nyr2 repeats today's date with a four-digit year, two-digit month and
                        // two-digit day, each followed by its unit marker.
                        sbTR.Append("<nyr2>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr2>");
                        sbTR.Append("</ROW>");
                        AccountsTable.Dispose();
                        // The comparison runs once per page but always on lastamountAll, so either
                        // every page of the notice is stored or none is. Only the symbols <>, >=,
                        // > and = store anything; an empty symbol or any other symbol, such as <,
                        // stores nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (lastamountAll != deAmount)
                                    {
                                        // sbF stays empty in this branch, so no command text goes
                                        // with the page. Each call passes the page markup,
                                        // iIsEmpty, the constant 1 and UseRepID.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (lastamountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (lastamountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (lastamountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }

                    }
                }
            }
            else
            {
                // This branch follows the same filtering and merging steps as the one above, but
                // fills seven columns per line, adds arrears figures and attaches a command to
                // each page.
                int iIsEmpty;
                string bduedate = "";
                decimal totalAmount = 0;
                // The page loop writes all seven columns here, in the order fymc, qj, qd, zd, yl,
                // dj, je.
                System.Data.DataTable AcctTable = new System.Data.DataTable();
                AcctTable.Columns.Add("fymc", typeof(string));
                AcctTable.Columns.Add("qj", typeof(string));
                AcctTable.Columns.Add("qd", typeof(string));
                AcctTable.Columns.Add("zd", typeof(string));
                AcctTable.Columns.Add("yl", typeof(string));
                AcctTable.Columns.Add("dj", typeof(string));
                AcctTable.Columns.Add("je", typeof(string));
                // The condition chain is built exactly as in the first branch, with the
                // quote-doubled dates, the numeric IDs and the digit-and-comma cost list.
                string sSql = " and IsCharge = 0 ";
                sSql = sSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sSql += " and DebtsAmount > 0 ";
                sSql += "  and isnull(IsPrec,0) = 0  "; // 过滤预存
                if (IsProperty != "2")
                {
                    sSql = sSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    sSql = sSql + " and CostID in ( " + sqlCostIDs + ")";
                }
                string stfi;
                stfi = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";

                if (iFeesDueDateType == 2)   //要展示跨月欠费
                {
                    stfi = stfi + " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
                }

                // As before, the parentheses keep the OR on NewAccountsDuedate inside the date
                // condition.
                sSql = sSql + " and (" + stfi + ")";

                TWBusinRule t = new TWBusinRule(LoginSQLConnStr);
                System.Data.DataTable AccountsTable = t.HSPR_ContributionsFees_Filter(sSql);
                if (AccountsTable.Rows.Count > 0)
                {
                    string cost, feesduedate, feesstatedate, feesendDate, StartNum, EndNum, DoNum;
                    long AcostID, ACustID, ARoomID, AHandID, AIncID, ALeaseContID, AContID;
                    decimal Num, price, amount, leftamount, pagemaxamount, Subpagemaxamount;
                    price = 0; amount = 0; leftamount = 0; pagemaxamount = 0; Subpagemaxamount = 0;
                    string Ausemeter, Aiteminfo, Afeesmemo, Bstatedate, Bendate, Afeesstatedate, Afeesendate;
                    // In this branch ustatedate and uendate hold a run's first start date and last
                    // end date, and ustartNum and uendNum its first StartDegree and last
                    // EndDegree.
                    string ustatedate = "", uendate = "", ustartNum = "", uendNum = "", uusemeter = "";
                    string bduemonth = "";
                    string sSignname = "";
                    decimal byshjAmount = 0;

                    long BcostID, BCustID, BRoomID, BHandID, BIncID, BLeaseContID, BContID;
                    long ucostID = 0, uCustID = 0, uRoomID = 0, uHandID = 0;
                    long iCount = AccountsTable.Rows.Count;
                    // A single record is forced through merging, and its look-ahead wraps to index
                    // 0, so it is written as its own line at once.
                    if (AccountsTable.Rows.Count == 1)
                    {
                        strIsComb = "1";
                    }
                    int i1 = 0;
                    foreach (DataRow dr in AccountsTable.Rows)
                    {
                        AcostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        ACustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        ARoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        AHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        AIncID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        ALeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        AContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        price = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        Ausemeter = dr["MeterSign"].ToString();
                        Afeesmemo = dr["StanMemo"].ToString();
                        sSignname = dr["FeesMemo"].ToString();
                        cost = dr["CostName"].ToString();
                        feesduedate = dr["FeesDueDate"].ToString();
                        feesstatedate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        feesendDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                        StartNum = AppGlobal.GetStanMemoValue(Afeesmemo, "StartDegree");
                        EndNum = AppGlobal.GetStanMemoValue(Afeesmemo, "EndDegree");
                        DoNum = AppGlobal.GetStanMemoValue(Afeesmemo, "Dosage");
                        if (feesduedate != "")
                        {
                            bduemonth = AppGlobal.StrToDate(feesduedate).ToString("yyyy年MM月");
                        }
                        pagemaxamount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        leftamount += pagemaxamount;
                        Subpagemaxamount = pagemaxamount;
                        // The merge rule is the same as in the first branch: identical keys with
                        // the next record, plus a start on the same or the following day, continue
                        // the run.
                        if (strIsComb == "1")
                        {
                            int cmb = i1 + 1;
                            if (!(cmb < iCount))
                            {
                                cmb = 0;
                            }
                            DataRow curr = AccountsTable.Rows[cmb];
                            BcostID = AppGlobal.StrToLong(curr["CostID"].ToString());
                            BCustID = AppGlobal.StrToLong(curr["CustID"].ToString());
                            BRoomID = AppGlobal.StrToLong(curr["RoomID"].ToString());
                            BHandID = AppGlobal.StrToLong(curr["HandID"].ToString());
                            BIncID = AppGlobal.StrToLong(curr["IncidentID"].ToString());
                            BLeaseContID = AppGlobal.StrToLong(curr["LeaseContID"].ToString());
                            BContID = AppGlobal.StrToLong(curr["ContID"].ToString());
                            Num = AppGlobal.StrToDec(curr["PerStanAmount"].ToString());
                            Aiteminfo = curr["MeterSign"].ToString();
                            Afeesstatedate = AppGlobal.StrDateToDate(curr["FeesStateDate"].ToString());
                            Afeesendate = AppGlobal.StrDateToDate(curr["FeesEndDate"].ToString());
                            if (BcostID == AcostID && BCustID == ACustID && BRoomID == ARoomID && BHandID == AHandID && Aiteminfo == Ausemeter && AIncID == BIncID && BLeaseContID == ALeaseContID && BContID == AContID && price == Num)
                            {
                                // Here the run continues without writing a line. The start values
                                // stay from the first record, and the end values move to the
                                // current one.
                                if (cmb != 0 && (AppGlobal.StrToDate(feesendDate) == AppGlobal.StrToDate(Afeesstatedate) || ((AppGlobal.StrToDate(feesendDate)).AddDays(1) == AppGlobal.StrToDate(Afeesstatedate))))
                                {
                                    if (ustatedate == "")
                                    {
                                        ustatedate = feesstatedate;
                                    }
                                    uendate = feesendDate;
                                    if (ustartNum == "")
                                    {
                                        ustartNum = StartNum;
                                    }
                                    uendNum = EndNum;
                                    totalAmount += Subpagemaxamount;

                                }
                                else
                                {
                                    // Identical keys without continuation close the run. The line
                                    // is built from the accumulated start and end values and
                                    // totalAmount.
                                    if (ustatedate == "")
                                    {
                                        ustatedate = feesstatedate;
                                    }
                                    uendate = feesendDate;
                                    if (ustartNum == "")
                                    {
                                        ustartNum = StartNum;
                                    }
                                    uendNum = EndNum;
                                    byshjAmount += amount;
                                    totalAmount += Subpagemaxamount;
                                    DataRow dr1;
                                    dr1 = AcctTable.NewRow();
                                    dr1["fymc"] = cost;
                                    dr1["qj"] = bduemonth;
                                    // For metered charges, yl is the last EndDegree minus the
                                    // first StartDegree, so a run from reading 100 to 160 shows
                                    // 60. dj is the current record's Price.
                                    if (Ausemeter != "")
                                    {
                                        dr1["qd"] = ustartNum;
                                        dr1["zd"] = uendNum;
                                        dr1["yl"] = ((AppGlobal.StrToDec(uendNum) - AppGlobal.StrToDec(ustartNum)).ToString());
                                        dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                                    }
                                    else
                                    {
                                        // For unmetered charges qd and zd hold the run's dates,
                                        // and qj is replaced by the span text, overriding the due
                                        // month set above.
                                        dr1["qd"] = ustatedate;
                                        dr1["zd"] = uendate;
                                        if (AppGlobal.CompDateMonth(ustatedate, uendate) > 0)
                                        {
                                            dr1["qj"] = ustatedate + "～" + uendate;
                                        }
                                        else
                                        {
                                            dr1["qj"] = AppGlobal.StrToDate(ustatedate).Year.ToString() + "." + AppGlobal.StrToDate(uendate).Month.ToString();
                                        }
                                        // In this path a non-empty Num always gets the
                                        // square-metre sign; there is no community check here.
                                        string Num1 = AppGlobal.GetStanMemoValue(Afeesmemo, "Num");
                                        if (Num1 != "")
                                        {
                                            Num1 = Num1 + "㎡";
                                            dr1["yl"] = Num1;
                                        }
                                        else
                                        {
                                            dr1["yl"] = "";
                                        }

                                        dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "StanAmount");
                                    }
                                    dr1["je"] = totalAmount.ToString();
                                    AcctTable.Rows.Add(dr1);

                                    AcctTable.AcceptChanges();
                                    // Resetting the run state lets the next record begin a fresh
                                    // run.
                                    ustatedate = "";
                                    uendate = "";
                                    ustartNum = "";
                                    uendNum = "";
                                    totalAmount = 0;
                                }
                            }
                            else
                            {
                                // The next record has different keys, so the run, including this
                                // record, is written now.
                                if (ustatedate == "")
                                {
                                    ustatedate = feesstatedate;
                                }
                                uendate = feesendDate;
                                if (ustartNum == "")
                                {
                                    ustartNum = StartNum;
                                }
                                uendNum = EndNum;
                                totalAmount += pagemaxamount;
                                DataRow dr1;
                                dr1 = AcctTable.NewRow();
                                dr1["fymc"] = cost;
                                // qj is first set from the span. Unmetered lines overwrite it
                                // below.
                                if (AppGlobal.CompDateMonth(ustatedate, uendate) > 0)
                                {
                                    dr1["qj"] = ustatedate + "～" + uendate;
                                }
                                else
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(ustatedate).Year.ToString() + "." + AppGlobal.StrToDate(uendate).Month.ToString();
                                }

                                if (Ausemeter != "")
                                {
                                    dr1["qd"] = ustartNum;
                                    dr1["zd"] = uendNum;
                                    dr1["yl"] = ((AppGlobal.StrToDec(uendNum) - AppGlobal.StrToDec(ustartNum)).ToString());
                                    dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                                }
                                else
                                {
                                    dr1["qd"] = ustatedate;
                                    dr1["zd"] = uendate;
                                    if (AppGlobal.CompDateMonth(ustatedate, uendate) > 0)
                                    {
                                        dr1["qj"] = ustatedate + "～" + uendate;
                                    }
                                    else
                                    {
                                        // When there is no span, this fallback joins the start
                                        // year and the end month with the year and month markers
                                        // instead of a dot.
                                        dr1["qj"] = AppGlobal.StrToDate(ustatedate).Year.ToString() + "年" + AppGlobal.StrToDate(uendate).Month.ToString() + "月";
                                    }
                                    string Num1 = AppGlobal.GetStanMemoValue(Afeesmemo, "Num");
                                    if (Num1 != "")
                                    {
                                        Num1 = Num1 + "㎡";
                                        dr1["yl"] = Num1;
                                    }
                                    else
                                    {
                                        dr1["yl"] = "";
                                    }

                                    dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "StanAmount");
                                }
                                dr1["je"] = totalAmount.ToString();
                                AcctTable.Rows.Add(dr1);

                                AcctTable.AcceptChanges();
                                ustatedate = "";
                                uendate = "";
                                ustartNum = "";
                                uendNum = "";
                                byshjAmount = 0;
                                totalAmount = 0;
                            }
                            // The same key bookkeeping as in the first branch, done before the
                            // next record is read.
                            uCustID = ACustID;
                            uRoomID = ARoomID;
                            uHandID = AHandID;
                            ucostID = AcostID;
                            uusemeter = Ausemeter;
                            Bstatedate = feesstatedate;
                            Bendate = feesendDate;
                            BcostID = 0;
                            BCustID = 0;
                            BRoomID = 0;
                            BHandID = 0;
                            Aiteminfo = "";
                            Afeesstatedate = "";
                            Afeesendate = "";
                        }
                        else
                        {
                            // Without merging, each record becomes its own seven-column line, with
                            // je set to its DueAmount.
                            DataRow dr1;
                            dr1 = AcctTable.NewRow();
                            dr1["fymc"] = cost;
                            if (feesendDate != "")
                            {
                                dr1["qj"] = AppGlobal.StrToDate(feesendDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesendDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr1["qj"] = AppGlobal.StrToDate(feesduedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesduedate).Month.ToString() + "月";
                            }
                            if (Ausemeter != "")
                            {
                                dr1["qd"] = StartNum;
                                dr1["zd"] = EndNum;
                                dr1["yl"] = DoNum;
                                dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "Price");
                            }
                            else
                            {
                                dr1["qd"] = feesstatedate;
                                dr1["zd"] = feesendDate;
                                if (feesendDate != "")
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(feesendDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesendDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(feesduedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesduedate).Month.ToString() + "月";
                                }
                                string Num1 = AppGlobal.GetStanMemoValue(Afeesmemo, "Num");
                                if (Num1 != "")
                                {
                                    // For community 100022 the usage column is left empty even
                                    // when Num has a value.
                                    if (strCommID.ToString() != "100022")
                                    {
                                        Num1 = Num1 + "㎡";
                                        dr1["yl"] = Num1;
                                    }
                                    else
                                    {
                                        dr1["yl"] = "";
                                    }
                                }
                                else
                                {
                                    dr1["yl"] = "";
                                }

                                dr1["dj"] = AppGlobal.GetStanMemoValue(Afeesmemo, "StanAmount");
                            }
                            dr1["je"] = pagemaxamount.ToString();
                            AcctTable.Rows.Add(dr1);
                            AcctTable.AcceptChanges();
                        }
                        i1 = i1 + 1;
                    }
                }
                //清算欠费
                string sSql1 = " and IsCharge = 0 ";
                // The arrears query keeps the customer, room, positive DebtsAmount and IsPrec
                // conditions. It applies neither IsProperty nor strCostIDs.
                sSql1 = sSql1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sSql1 += " and DebtsAmount > 0 ";
                // Only records due strictly before the start of the window count as arrears;
                // records inside the window are already listed as lines.
                sSql1 = sSql1 + " and AccountsDueDate < '" + sqlFeesStateDate + "' ";
               
                sSql1 += "  and isnull(IsPrec,0) = 0  "; // 过滤预存

                // The condition goes into SQLEx of a TbHSPRFees object, which is passed by
                // reference to HSPR_Fees_Base_Filter.
                DBComTables.Charges.TbHSPRFees lsTbHSPRFees = new DBComTables.Charges.TbHSPRFees();
                lsTbHSPRFees.SQLEx = sSql1;
                System.Data.DataTable lsTable = t.HSPR_Fees_Base_Filter(ref lsTbHSPRFees);
                decimal prefeesamount = 0;
                if (lsTable.Rows.Count > 0)
                {
                    for (int li = 0; li < lsTable.Rows.Count; li++)
                    {
                        // prefeesamount is the sum of DebtsAmount over every arrears row. It stays 0
                        // when there are none.
                        prefeesamount = prefeesamount + AppGlobal.StrToDec(lsTable.Rows[li]["DebtsAmount"].ToString());
                    }
                }
                // Arrears alone never produce a page; without lines nothing is stored, even when
                // prefeesamount is above 0.
                if (AcctTable.Rows.Count > 0)
                {
                    int j = 0;
                    // Here six lines fit on a page, rounded up, so 13 lines give 3 pages and the
                    // last page holds one line.
                    if (AcctTable.Rows.Count % 6 == 0)
                    {
                        j = AcctTable.Rows.Count / 6;
                    }
                    else
                    {
                        j = (AcctTable.Rows.Count / 6) + 1;
                    }
                    // lastamount runs across pages, so on the last page it is the sum of every
                    // line.
                    decimal lastamount = 0;

                    decimal lastamountAll = 0;
                    // It is computed once before paging, so every page faces the same comparison.
                    for (int iAll = 0; iAll < AcctTable.Rows.Count; iAll++) lastamountAll += AppGlobal.StrToDec(AcctTable.Rows[iAll]["je"].ToString());
                    for (int k = 0; k < j; k++)
                    {
                        // trnum is capped at the line count; page k holds lines k*6 up to, but not
                        // including, trnum.
                        int trnum = (k + 1) * 6;
                        int fyh = 0;
                        System.Text.StringBuilder sbTR = new System.Text.StringBuilder("");
                        System.Text.StringBuilder sbF = new System.Text.StringBuilder("");
                        decimal PrecAmount = 0;
                        if (trnum > AcctTable.Rows.Count)
                        {
                            trnum = AcctTable.Rows.Count;
                        }
                        sbTR.Append("<ROW>");
                        // zdrq is today's date in short format. dybh joins the first fee record's
                        // escaped CustName and RoomSign with a line break.
                        sbTR.Append("<zdrq>" + System.DateTime.Now.ToShortDateString() + "</zdrq>");
                        sbTR.Append("<dybh>" + System.Security.SecurityElement.Escape(AccountsTable.Rows[0]["CustName"].ToString()) + "\n" + System.Security.SecurityElement.Escape(AccountsTable.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                        // Each slot writes seven tags numbered by fyh. Only fymc is escaped; the
                        // other values are written as they are.
                        for (int tri = k * 6; tri < trnum; tri++)
                        {
                            fyh = fyh + 1;
                            bduedate = "fymc" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + System.Security.SecurityElement.Escape(AcctTable.Rows[tri]["fymc"].ToString()) + "</" + bduedate + ">");
                            bduedate = "fyqj" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["qj"].ToString() + "</" + bduedate + ">");
                            bduedate = "qd" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["qd"].ToString() + "</" + bduedate + ">");
                            bduedate = "zd" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["zd"].ToString() + "</" + bduedate + ">");
                            bduedate = "yl" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["yl"].ToString() + "</" + bduedate + ">");
                            bduedate = "dj" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["dj"].ToString() + "</" + bduedate + ">");
                            bduedate = "je" + fyh.ToString();
                            sbTR.Append("<" + bduedate + ">" + AcctTable.Rows[tri]["je"].ToString() + "</" + bduedate + ">");
                            lastamount += AppGlobal.StrToDec(AcctTable.Rows[tri]["je"].ToString());
                        }
                        if (AcctTable.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }
                        // Empty tags pad each page to six slots, so every page has the same tag
                        // set.
                        for (int fh = fyh + 1; fh <= 6; fh++)
                        {
                            bduedate = "fymc" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "fyqj" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "qd" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "zd" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "yl" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "dj" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");
                            bduedate = "je" + fh.ToString();
                            sbTR.Append("<" + bduedate + "></" + bduedate + ">");

                        }
                        // This PreCosts lookup runs on every page with the community and customer.
                        // PrecAmount takes the PrecAmount of the first returned row and stays 0
                        // when no row comes back.
                        System.Data.DataTable PrecTable = t.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        if (PrecTable.Rows.Count > 0)
                        {
                            PrecAmount = AppGlobal.StrToDec(PrecTable.Rows[0]["PrecAmount"].ToString());
                        }
                        // On the last page, lsqf is the arrears, byyj and dxje are the sum of all
                        // lines, and hjje is their total; 300 in lines and 120 in arrears give an
                        // hjje of 420.
                        if (j == 1)
                        {
                            decimal total = 0;

                            total = lastamount + prefeesamount;
                            sbTR.Append("<lsqf>" + prefeesamount + "</lsqf>");
                            sbTR.Append("<byyj>" + lastamount + "</byyj>");
                            sbTR.Append("<dxje>" + lastamount + "</dxje>");

                            sbTR.Append("<hjje>" + total + "</hjje>");
                        }
                        else
                        {
                            if (k + 1 == j)
                            {
                                decimal total = 0;

                                total = lastamount + prefeesamount;
                                sbTR.Append("<lsqf>" + prefeesamount + "</lsqf>");
                                sbTR.Append("<byyj>" + lastamount + "</byyj>");
                                sbTR.Append("<dxje>" + lastamount + "</dxje>");
                                sbTR.Append("<hjje>" + total + "</hjje>");
                            }
                            else
                            {
                                // Earlier pages get empty lsqf, byyj and dxje tags and no hjje tag
                                // at all.
                                sbTR.Append("<lsqf></lsqf>");
                                sbTR.Append("<byyj></byyj>");
                                sbTR.Append("<dxje></dxje>");
                            }
                        }
                        // Every page repeats the escaped PrintContent in wznr.
                        sbTR.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbTR.Append("</ROW>");
                        AccountsTable.Dispose();
                        // sbF holds one COMMAND whose position expression uses the $RowNum$
                        // placeholder. It is passed alongside the page markup on every store.
                        sbF.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 18 + "),2,\"../images/logo_wsd01yx.jpg\",402</COMMAND>");
                        // The comparison uses the total of all lines, lastamountAll, which does not
                        // include past arrears.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (lastamountAll != deAmount)
                                    {
                                        // Each stored page carries its own markup but the same
                                        // command text, iIsEmpty value and UseRepID.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (lastamountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (lastamountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (lastamountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTR.ToString(), sbF.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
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
