/*
 * Turns a customer's unpaid fee rows into paged XML records for printed arrears notices. One
 * method reads the rows through HSPR_ContributionsFees_Filter using a WHERE fragment it builds
 * from the arguments. It then turns each fee row, or each run of merged rows, into a line in a
 * local DataTable. Finally it cuts that table into pages of ten slots, builds a <ROW> body for
 * each page and passes each page to InsertReportPayment. The run state is held in locals declared
 * outside the row loop and cleared after every written line, so the lines depend on the order in
 * which the filter returns rows. Paging starts only after the whole line table is built, because
 * the page count and the notice total both come from it.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Data;
using System.Web.UI;
using Newtonsoft.Json; 
using Newtonsoft.Json.Linq;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// This builds printable arrears notices for one customer, and optionally for one room. It
        /// writes one report record per page of ten lines. Communities 121801 and 121803 take the
        /// first branch, which writes full day-level period text. Every other community takes the
        /// second branch, which uses two-digit years and can add a logo command for 121802. When
        /// strIsComb is "1", consecutive fee rows that match are merged into one line. The pages are
        /// written only when strCompSymbol and deAmount accept the notice's total.
        /// </summary>
        public void CrePaymentRepName_Room1218(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID,
                                                string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent,
                                                string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode,
                                                string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // The two branches build the same filter and page layout. They differ mainly in how
            // the period column "qj" is formatted, so a change to either branch usually has to be
            // repeated in the other.
            if (strCommID == "121801" || strCommID == "121803")
            {
                // strType holds the tag name being written, such as "fymc4". It is reassigned
                // before every Append in the page loops, so its value never carries meaning from
                // one tag to the next.
                string strType = "";

                // iDataRecord counts the filled slots on the current page. The page loop resets it
                // to 0 for every page, and the padding loop starts numbering empty slots right
                // after its final value.
                int iDataRecord = 0;
                string strSql = "";
                // dt collects the printable lines before paging. The assignments below give each
                // column its content. dybh is the room sign and fymc the cost name. qj is the
                // period text. qd and zd hold either the first and last meter readings or the
                // start and end dates. yl is the usage or area, ddj the unit price or standard
                // amount, and je the line amount. All columns are strings, so the totals later
                // parse je back with StrToDec.
                System.Data.DataTable dt = new System.Data.DataTable();
                dt.Columns.Add("dybh", typeof(String));
                dt.Columns.Add("fymc", typeof(String));
                dt.Columns.Add("qj", typeof(String));
                dt.Columns.Add("qd", typeof(String));
                dt.Columns.Add("zd", typeof(String));
                dt.Columns.Add("yl", typeof(String));
                dt.Columns.Add("ddj", typeof(String));
                dt.Columns.Add("je", typeof(String));

                // The filter starts with " and ", so it is appended to a WHERE clause inside
                // HSPR_ContributionsFees_Filter. Every fragment added here must also start with
                // "and".
                strSql = " and IsCharge = 0 ";
                // The customer ID is parsed with StrToLong and turned back into text before
                // concatenation, so only its numeric form reaches the SQL fragment. The room and
                // property values below follow the same pattern.
                strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + "  ";
                // A room ID of "0" means all rooms of the customer.
                if (strRoomID != "0")
                {
                    // strRoomID is compared as text before it is parsed, so only the exact string
                    // "0" selects all rooms. The same strRoomID text is passed unchanged to
                    // InsertReportPayment for every page.
                    strSql = strSql + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                // Only rows with an outstanding debt are selected, and IsPrec rows are left out,
                // with a NULL IsPrec counted as 0. The amount printed on each line comes from the
                // DueAmount column, while this condition tests DebtsAmount.
                strSql = strSql + " and DebtsAmount > 0 ";
                strSql = strSql + "  and isnull(IsPrec,0) = 0  ";
                // An IsProperty value of "2" disables the property filter. Any other value is
                // parsed as a number and compared with isnull(IsProperty,0).
                if (IsProperty != "2")
                {
                    // For example, IsProperty "1" appends "And isnull(IsProperty,0) = 1". An
                    // IsProperty of "0" also matches rows whose IsProperty is NULL, because of the
                    // isnull wrapper.
                    strSql = strSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToLong(IsProperty).ToString() + " ";
                }
                // An empty or null strCostIDs means all cost items.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // The IN list text comes from ToSqlIdList applied to strCostIDs. Whatever that
                    // helper returns is placed between the parentheses, so it has to be a
                    // non-empty list for the query to parse.
                    strSql = strSql + " and CostID in ( " + ToSqlIdList(strCostIDs) + ")";
                }
                // SQL BETWEEN includes both ends of the requested range. Each bound goes through
                // ToSqlLiteral and sits inside single quotes, so the database receives both bounds
                // as quoted literals. The same FeesStateDate and FeesEndDate strings are later
                // stored with every page.
                string strAccountsDueDate = "AccountsDueDate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "'";

                // Type 2 also matches charges whose NewAccountsDuedate falls in the range. The OR
                // is wrapped in parentheses below so it does not escape the earlier AND
                // conditions.
                if (iFeesDueDateType == 2)
                {
                    // With type 2 the condition becomes "AccountsDueDate between … or
                    // NewAccountsDuedate between …". A row then qualifies when either of its two
                    // dates falls inside the requested range.
                    strAccountsDueDate = strAccountsDueDate + " or NewAccountsDuedate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "' ";
                }
                // The parentheses keep "A or B" from binding looser than the preceding "and"
                // conditions.
                strSql = strSql + " and (" + strAccountsDueDate + ")";

                // The returned table must have every column read below: CostID, CustID, RoomID,
                // HandID, IncidentID, LeaseContID, ContID, PerStanAmount, MeterSign, StanMemo,
                // CostName, RoomSign, FeesDueDate, FeesStateDate, FeesEndDate, DueAmount and
                // CustName. If one is missing, the DataRow indexer throws ArgumentException.
                System.Data.DataTable dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSql);

                //1.再从料金徴收表中查找CostIDs条件下的所有欠费信息
                if (dtFees.Rows.Count > 0)
                {
                    // These locals are declared outside the row loop, so their values survive from
                    // one iteration to the next. strNewFromTime, strNewEndTime, strNewLastDegree,
                    // strNewNowDegree and decArrearAmount together hold the open run. An empty
                    // strNewFromTime or strNewLastDegree means that value has not been captured
                    // for the current run yet. The next row to reach the merge code then fills it
                    // in.
                    String strCostName = "";
                    String strMeterSign = "";
                    String strRoomSign = "";
                    String strFeesDueDate = "";
                    String strStateDate = "";
                    String strEndDate = "";
                    String newstrFromTime = "";

                    String newstrAnalyseMemo = "";
                    String strNewFromTime = "";
                    String strNewEndTime = "";

                    String strLastMeterDegree = "";
                    String strNowMeterDegree = "";
                    String strNewLastDegree = "";
                    String strNewNowDegree = "";
                    String strDosage = "";
                    String strMM = "";

                    // lngCostID through lngContID, together with decPerStanAmount and
                    // strMeterSign, form the merge key of the current row. The newlng*,
                    // newdecPerStanAmount and newstrMeterSign locals hold the same fields of the
                    // look-ahead row, so the merge test compares them pair by pair.
                    long lngCostID = 0;
                    long lngCustID = 0;
                    long lngRoomID = 0;
                    long lngHandID = 0;
                    long lngIncidentID = 0;
                    long lngLeaseContID = 0;
                    long lngContID = 0;

                    long newlngCostID = 0;
                    long newlngCustID = 0;
                    long newlngRoomID = 0;
                    long newlngHandID = 0;
                    long newlngIncidentID = 0;
                    long newlngLeaseContID = 0;
                    long newlngContID = 0;
                    Decimal newdecPerStanAmount = 0;

                    string newstrMeterSign = "";

                    // decDueAmount is the current row's DueAmount. decArrearAmount is the running
                    // sum of the open run. It grows by each merged row and goes back to 0 every
                    // time a merged line is written.
                    Decimal decPerStanAmount = 0;
                    Decimal decDueAmount = 0;
                    Decimal decArrearAmount = 0;

                    // icount is used to wrap the look-ahead index back to 0 on the last row.
                    int icount = dtFees.Rows.Count;
                    // A single row has nothing to merge with. Forcing strIsComb to "0" sends it
                    // through the one-line-per-row path.
                    if (dtFees.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    // ii follows the position of dr inside dtFees.Rows. The look-ahead row can
                    // therefore be fetched by index as ii + 1 while the foreach moves through the
                    // rows.
                    int ii = 0;
                    // Rows are visited in the order the filter returns them. Merging only compares
                    // each row with the row right after it, so matching charges merge only when
                    // they are adjacent in that order.
                    foreach (System.Data.DataRow dr in dtFees.Rows)
                    {
                        // The key values are read again on every iteration and overwrite the
                        // previous row's values. Only the run-state locals keep anything from
                        // earlier rows.
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lngIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lngLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lngContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        decPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        // MeterSign is compared as raw text. An empty string, which is also what a
                        // DBNull cell gives from ToString, marks an unmetered charge. Any
                        // non-empty value selects the reading-based columns. Two rows merge only
                        // when their signs are exactly equal.
                        strMeterSign = dr["MeterSign"].ToString();
                        // StanMemo holds named values such as StartDegree, EndDegree, Dosage,
                        // Price, Num and StanAmount, which GetStanMemoValue reads out.
                        newstrAnalyseMemo = dr["StanMemo"].ToString();

                        strCostName = dr["CostName"].ToString();
                        strRoomSign = dr["RoomSign"].ToString();
                        // FeesDueDate is kept as raw text and is checked against "" before
                        // StrToDate parses it. The state and end dates go through StrDateToDate
                        // first, and the contiguity test later compares them with StrToDate.
                        strFeesDueDate = dr["FeesDueDate"].ToString();
                        strStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                        // The readings and dosage are read for every row, metered or not. They are
                        // captured into the run state either way, but only metered lines print
                        // them.
                        strLastMeterDegree = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StartDegree");
                        strNowMeterDegree = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Dosage");

                        // strMM keeps its previous value when FeesDueDate is empty, so a row
                        // without a due date reuses the month of the row before it.
                        if (strFeesDueDate != "")
                        {
                            // The month label looks like "2024年03月" and is used as the default
                            // period text in the merged path.
                            strMM = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                        }

                        // DueAmount is parsed for every row. The merging path adds it to
                        // decArrearAmount, while the one-line-per-row path prints it directly.
                        decDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        // This is the merging path. The amounts of consecutive matching rows are
                        // summed into decArrearAmount. A line is written only when the run ends.
                        if (strIsComb == "1")
                        {
                            // The row after the current one is compared with it. On the last row,
                            // j wraps to 0 to read a row, but the last row always closes its run.
                            int j = ii + 1;
                            if (j >= icount)
                            {
                                j = 0;
                            }
                            // After the wrap, j always lies between 0 and Count − 1, so this index
                            // is in range for any table with at least one row.
                            System.Data.DataRow dr1 = dtFees.Rows[j];

                            newlngCostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                            newlngCustID = AppGlobal.StrToLong(dr1["CustID"].ToString());
                            newlngRoomID = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                            newlngHandID = AppGlobal.StrToLong(dr1["HandID"].ToString());
                            newlngIncidentID = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                            newlngLeaseContID = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                            newlngContID = AppGlobal.StrToLong(dr1["ContID"].ToString());
                            newdecPerStanAmount = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                            newstrMeterSign = dr1["MeterSign"].ToString();
                            // Only the next row's start date is needed. The current row's end date
                            // is compared with it in the contiguity test below.
                            newstrFromTime = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());


                            // A row joins the next row's run only when all of these match: cost,
                            // customer, room, HandID, meter sign, incident, lease contract,
                            // contract and unit standard amount.
                            if (newlngCostID == lngCostID && newlngCustID == lngCustID && newlngRoomID == lngRoomID && newlngHandID == lngHandID
                                && newstrMeterSign == strMeterSign && lngIncidentID == newlngIncidentID && lngLeaseContID == newlngLeaseContID && lngContID == newlngContID
                                && decPerStanAmount == newdecPerStanAmount)
                            {
                                // The metered and unmetered branches below run the same
                                // accumulation and flush steps. Only the content of the written
                                // line differs.
                                if (strMeterSign == "")
                                {
                                    // Periods count as contiguous when the next row starts on the
                                    // same day this row ends, or on the day after. For example, an
                                    // end of 2024-03-31 joins a start of 2024-04-01. Contiguous
                                    // rows keep accumulating, and nothing is written yet.
                                    if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(newstrFromTime) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(newstrFromTime)))
                                    {
                                        // The run keeps the start date and first reading of its
                                        // first row, and takes the end date and last reading of
                                        // its latest row.
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        // Nothing is added to dt on this path. The row's amount
                                        // lives only in decArrearAmount until a later row closes
                                        // the run, at the latest the last row, whose look-ahead
                                        // index is 0.
                                        decArrearAmount += decDueAmount;
                                    }
                                    else
                                    {
                                        // The run ends here, so the current row is added to it
                                        // first and the whole run is written as one line. For
                                        // example, take rows ending 2024-01-31 and 2024-02-29,
                                        // followed by a row starting 2024-04-01. The first row
                                        // accumulates. The second row closes the run with both
                                        // amounts summed. The third row starts a new run.
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;

                                        System.Data.DataRow print = dt.NewRow();
                                        print["dybh"] = strRoomSign;                              //定义编号
                                        print["fymc"] = strCostName;                              //费用名称
                                        print["qj"] = strMM;                                      //期间
                                        if (strMeterSign != "")                                 //抄表标识
                                        {
                                            print["qd"] = strNewLastDegree;                     //起度
                                            print["zd"] = strNewNowDegree;                      //止度
                                            // Usage is the last reading minus the first reading of
                                            // the run. For example, 120 − 100 gives 20.
                                            print["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                            // The metered period is written with full dates, for
                                            // example "2024.1.1-2024.3.31". This overwrites the
                                            // strMM default set above.
                                            print["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString()
                                                + "-" + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();
                                            print["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                        }
                                        else
                                        {
                                            // For unmetered lines the start and end columns hold
                                            // the run's first start date and last end date instead
                                            // of meter readings.
                                            print["qd"] = strNewFromTime;                     //起度
                                            print["zd"] = strNewEndTime;                      //止度
                                            // A run that spans more than one month gets the
                                            // full-date range. Otherwise the line shows the start
                                            // year and the end month, for example "2024年3月".
                                            if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                            {
                                                print["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "."
                                                    + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString() + "-"
                                                    + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString()
                                                    + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();              //期间
                                            }
                                            else
                                            {
                                                // An empty start or end date leaves the period
                                                // blank. Neither date string is parsed in that case.
                                                if (strNewFromTime != "" && strNewEndTime != "")
                                                {
                                                    print["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "年" + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    print["qj"] = "";
                                                }
                                            }

                                            string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                            if (NewstrNum != "")
                                            {
                                                // Area-based charges show their quantity with a
                                                // square-metre suffix, for example "85.5㎡". When Num
                                                // is empty, "yl" stays empty.
                                                NewstrNum = NewstrNum + "㎡";
                                                print["yl"] = NewstrNum;                  //用量、面积
                                            }
                                            // StanAmount and the Num value above come from the
                                            // memo of the row that closes the run. A merged line
                                            // therefore shows the last row's area and standard
                                            // amount, not those of its first row.
                                            print["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                        }

                                        // This is the summed amount of every row in the run,
                                        // including this one.
                                        print["je"] = decArrearAmount.ToString();                 //金额
                                        // AcceptChanges marks the added row as unchanged. The page
                                        // loop reads dt only by index, so the row state has no
                                        // effect on the output.
                                        dt.Rows.Add(print);
                                        dt.AcceptChanges();


                                        // The run state is cleared so the next row starts a new
                                        // run.
                                        strNewFromTime = "";
                                        strNewEndTime = "";
                                        strNewLastDegree = "";
                                        strNewNowDegree = "";
                                        decArrearAmount = 0;
                                    }
                                }
                                else
                                {
                                    // Metered rows use the same contiguity test, which checks the
                                    // period dates, not the readings. A jump in readings between
                                    // rows therefore does not split a run as long as the periods
                                    // touch.
                                    if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(newstrFromTime) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(newstrFromTime)))
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;
                                    }
                                    else
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;

                                        // strMeterSign is non-empty on this path, so the metered
                                        // columns below are the ones written.
                                        System.Data.DataRow dr2 = dt.NewRow();
                                        dr2["dybh"] = strRoomSign;                              //定义编号
                                        dr2["fymc"] = strCostName;                              //费用名称
                                        dr2["qj"] = strMM;                                      //期间
                                        if (strMeterSign != "")                                 //抄表标识
                                        {
                                            dr2["qd"] = strNewLastDegree;                     //起度
                                            dr2["zd"] = strNewNowDegree;                      //止度
                                            // Usage spans the whole run. For example, a run whose
                                            // first row starts at 1500 and whose last row ends at
                                            // 1620 prints qd 1500, zd 1620 and yl 120. The Dosage
                                            // values of its rows are not used here.
                                            dr2["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                            dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString()
                                                + "-" + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                        }
                                        else
                                        {
                                            dr2["qd"] = strNewFromTime;                     //起度
                                            dr2["zd"] = strNewEndTime;                      //止度
                                            if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString()
                                                     + "." + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString() + "-"
                                                    + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString()
                                                    + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();              //期间
                                            }
                                            else
                                            {
                                                if (strNewFromTime != "" && strNewEndTime != "")
                                                {
                                                    dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "年" + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "月";
                                                }
                                                else
                                                {
                                                    dr2["qj"] = "";
                                                }
                                            }
                                            string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                            if (NewstrNum != "")
                                            {
                                                NewstrNum = NewstrNum + "㎡";
                                                dr2["yl"] = NewstrNum;                  //用量、面积
                                            }
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                        }

                                        // The amount is the run total. For example, a two-row run
                                        // of 35 and 40 prints 75.
                                        dr2["je"] = decArrearAmount.ToString();                 //金额
                                        dt.Rows.Add(dr2);
                                        dt.AcceptChanges();

                                        strNewFromTime = "";
                                        strNewEndTime = "";
                                        strNewLastDegree = "";
                                        strNewNowDegree = "";
                                        decArrearAmount = 0;
                                    }
                                }
                            }
                            else
                            {
                                // This path runs when the next row differs in any key field. The
                                // current row then closes the open run without any date check. It
                                // is added, one line is written and the state is cleared, just as
                                // at a contiguity break.
                                if (strNewFromTime == "")
                                {
                                    strNewFromTime = strStateDate;
                                }
                                strNewEndTime = strEndDate;
                                decArrearAmount += decDueAmount;

                                if (strNewLastDegree == "")
                                {
                                    strNewLastDegree = strLastMeterDegree;
                                }
                                strNewNowDegree = strNowMeterDegree;

                                System.Data.DataRow dr2 = dt.NewRow();
                                dr2["dybh"] = strRoomSign;                              //定义编号
                                dr2["fymc"] = strCostName;                              //费用名称
                                // The period is set from the dates first. For metered lines it is
                                // replaced below by the full-date range.
                                if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "."
                                        + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString() + "-"
                                        + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString()
                                        + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();              //期间
                                }
                                else
                                {
                                    if (strNewFromTime != "" && strNewEndTime != "")
                                    {
                                        dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "年" + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "月";
                                    }
                                    else
                                    {
                                        dr2["qj"] = "";
                                    }
                                }
                                // Metered lines on this path use the same layout as at a
                                // contiguity break. Readings come from the run, usage is their
                                // difference, and Price comes from the closing row's memo.
                                if (strMeterSign != "")                                 //抄表标识
                                {
                                    dr2["qd"] = strNewLastDegree;                     //起度
                                    dr2["zd"] = strNewNowDegree;                      //止度
                                    dr2["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                    dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewFromTime).Day.ToString()
                                             + "-" + AppGlobal.StrToDate(strNewEndTime).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString() + "." + AppGlobal.StrToDate(strNewEndTime).Day.ToString();
                                }
                                else
                                {
                                    dr2["qd"] = strNewFromTime;                     //起度
                                    dr2["zd"] = strNewEndTime;                      //止度


                                    string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                    if (NewstrNum != "")
                                    {
                                        // Community 100022 never shows the area quantity. Its "yl"
                                        // is left empty.
                                        if (strCommID.ToString() != "100022")
                                        {
                                            NewstrNum = NewstrNum + "㎡";
                                            dr2["yl"] = NewstrNum;                  //用量、面积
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
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                }

                                // decArrearAmount includes every earlier contiguous row with the
                                // same keys, plus this row. When no run was open, it is just this
                                // row's DueAmount.
                                dr2["je"] = decArrearAmount.ToString();                 //金额
                                dt.Rows.Add(dr2);
                                dt.AcceptChanges();

                                strNewFromTime = "";
                                strNewEndTime = "";
                                strNewLastDegree = "";
                                strNewNowDegree = "";
                                decArrearAmount = 0;
                            }


                            // Only these look-ahead fields are reset. The others are overwritten
                            // on the next pass anyway.
                            newlngCostID = 0;
                            newlngCustID = 0;
                            newlngRoomID = 0;
                            newlngHandID = 0;
                            newstrMeterSign = "";
                            newstrFromTime = "";
                        }
                        else
                        {
                            // Without merging, each fee row becomes exactly one line and the run
                            // state is never touched. dybh is not assigned here, so the cell stays
                            // DBNull and the room-sign slot is written as an empty tag.
                            System.Data.DataRow dr2 = dt.NewRow();
                            dr2["fymc"] = strCostName;                              //费用名称

                            // The period label uses a two-digit year, taken from the end date, or
                            // from the due date when the end date is empty. For example,
                            // 2024-03-31 gives "24年3月".
                            if (strEndDate != "")
                            {
                                // Substring(2, 2) keeps the last two digits of a four-digit year,
                                // so 2024 becomes "24".
                                dr2["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年"
                                + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr2["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年"
                                    + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }
                            // Both branches below assign qj again. Metered lines get the full day
                            // range, and unmetered lines get the four-digit start year with the
                            // end month, so the text set above does not reach the page.
                            if (strMeterSign != "")                                 //抄表标识
                            {
                                // These are the row's own readings, not a run's, because nothing
                                // is merged on this path.
                                dr2["qd"] = strLastMeterDegree;                     //起度
                                dr2["zd"] = strNowMeterDegree;                      //止度
                                // On this path the usage comes straight from the Dosage value in
                                // the memo, rather than from reading differences.
                                dr2["yl"] = strDosage;                      //用量
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                dr2["qj"] = AppGlobal.StrToDate(strStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strStateDate).Day.ToString()
                                            + "-" + AppGlobal.StrToDate(strEndDate).Year.ToString() + "." + AppGlobal.StrToDate(strEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate).Day.ToString();
                            }
                            else
                            {

                                // Unmetered rows show their own start and end dates in the reading
                                // columns.
                                dr2["qd"] = strStateDate;                     //起度
                                dr2["zd"] = strEndDate;                      //止度
                                if (strStateDate != "" && strEndDate != "")
                                {
                                    // The year comes from the start date and the month from the
                                    // end date. For example, 2024-01-01 to 2024-03-31 gives
                                    // "2024年3月", and 2023-12-01 to 2024-01-31 gives "2023年1月".
                                    dr2["qj"] = AppGlobal.StrToDate(strStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    dr2["qj"] = "";
                                }

                                string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                if (NewstrNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        NewstrNum = NewstrNum + "㎡";
                                        dr2["yl"] = NewstrNum;                  //用量、面积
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
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                            }

                            // The line amount is this row's DueAmount alone, and decArrearAmount
                            // stays 0 on this path.
                            dr2["je"] = decDueAmount.ToString();                 //金额
                            dt.Rows.Add(dr2);
                            dt.AcceptChanges();

                        }
                        // ii advances after every row on both paths. It therefore stays equal to
                        // dr's index, and ii + 1 always names the following row.
                        ii++;
                    }
                }


                // The output lines are paged ten per report record. For example, 23 lines give 3
                // pages, and the last page holds 3 lines plus 7 empty slots.
                if ( dt.Rows.Count > 0)
                {
                    int ii1 = 0;
                    // The page count is the line count divided by ten and rounded up. For example,
                    // 20 lines give 2 pages and 21 lines give 3.
                    if ( dt.Rows.Count % 10 == 0)
                    {
                        ii1 =  dt.Rows.Count / 10;
                    }
                    else
                    {
                        ii1 = ( dt.Rows.Count / 10) + 1;
                    }

                    // deSumAmount is not reset between pages. Each page's total uses the running
                    // sum of all lines up to and including that page.
                    decimal deSumAmount;
                    deSumAmount = new decimal();
                    // The total of every line of the notice, which each page's comparison uses.
                    decimal deNoticeTotal = 0;
                    // The notice total is summed from the line table, not from dtFees. It is the
                    // sum of the je texts as StrToDec parses them back, which is the same basis
                    // that deSumAmount uses.
                    foreach (System.Data.DataRow drLine in dt.Rows)
                    {
                        deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                    }
                    for (int k = 0; k < ii1; k++)
                    {
                        // iA is the exclusive end index of this page's lines, so page k covers dt
                        // rows from k × 10 up to iA. For example, with 23 lines the third page (k
                        // = 2) covers rows 20, 21 and 22.
                        int iA = (k + 1) * 10;
                        iDataRecord = 0;


                        // Both builders are created new for each page, so nothing carries over
                        // between pages. In this branch strCmdBld is never appended to, so
                        // InsertReportPayment receives an empty command string.
                        System.Text.StringBuilder strBodyBld = new System.Text.StringBuilder("");
                        System.Text.StringBuilder strCmdBld = new System.Text.StringBuilder("");


                        // The last page may hold fewer than ten lines, so its end index is clamped
                        // to the line count.
                        if (iA >  dt.Rows.Count)
                        {
                            iA =  dt.Rows.Count;
                        }

                        // Inside <ROW> the payer header and the free text come first, then ten
                        // numbered slots, then the totals and the date.
                        strBodyBld.Append("<ROW>");
                        // The payer header always comes from the first fee row, whichever room the
                        // later lines belong to.
                        strBodyBld.Append("<yqr>" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        // PrintContent is escaped the same way and repeated unchanged on every
                        // page.
                        strBodyBld.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                        // The slot numbers 1–10 restart on each page, and the tag names carry the
                        // slot number, for example "je3".
                        for (int kk = (k) * 10; kk < iA; kk++)
                        {
                            iDataRecord = iDataRecord + 1;
                            strType = "dybh" + iDataRecord.ToString();
                            // dybh and fymc are escaped. The period, readings, usage, price and
                            // amount are appended as they are.
                            strBodyBld.Append("<" + strType + ">" +  System.Security.SecurityElement.Escape(dt.Rows[kk]["dybh"].ToString()) + "</" + strType + ">");
                            strType = "fymc" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  System.Security.SecurityElement.Escape(dt.Rows[kk]["fymc"].ToString()) + "</" + strType + ">");
                            strType = "fyqj" + iDataRecord.ToString();
                            // The tag names differ from the dt column names. qj is written as
                            // fyqj, qd as qs, zd as zs and ddj as dj, while yl and je keep their
                            // names.
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["qj"].ToString() + "</" + strType + ">");
                            strType = "qs" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["qd"].ToString() + "</" + strType + ">");
                            strType = "zs" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["zd"].ToString() + "</" + strType + ">");
                            strType = "yl" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["yl"].ToString() + "</" + strType + ">");
                            strType = "dj" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["ddj"].ToString() + "</" + strType + ">");
                            strType = "je" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["je"].ToString() + "</" + strType + ">");
                            // deSumAmount adds each line's je text as parsed by StrToDec. After
                            // the last page it therefore equals deNoticeTotal.
                            deSumAmount = deSumAmount + AppGlobal.StrToDec( dt.Rows[kk]["je"].ToString());

                        }
                        // Inside this block the line count is always above zero, so iStartNum is
                        // set to 0 here.
                        if ( dt.Rows.Count > 0)
                        {
                            iStartNum = 0;
                        }
                        else
                        {
                            iStartNum = 1;
                        }

                        // Unused slots up to 10 are emitted as empty tags, so every page has the
                        // same twenty-plus fields for the template.
                        for (int kk = (iDataRecord + 1); kk <= 10; kk++)
                        {

                            strType = "dybh" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "fymc" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "fyqj" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "qs" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "zs" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "yl" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "dj" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "je" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                        }

                        // The totals ("dxje", "xxje") appear only on the single page or on the
                        // last page. Earlier pages carry only the date.
                        if (ii1 == 1)
                        {
                            // ddd is only a copy of deSumAmount. Concatenating a decimal calls its
                            // ToString, which uses the current culture, so the decimal separator
                            // follows the server's culture settings.
                            decimal ddd;
                            ddd = 0;

                            ddd = deSumAmount;
                            // dxje and xxje receive the same number. On a single page or on the
                            // last page deSumAmount covers all lines, so both tags show the notice
                            // total.
                            strBodyBld.Append("<dxje>" + ddd + "</dxje>");
                            strBodyBld.Append("<xxje>" + ddd + "</xxje>");
                            // nyr is the print date from the server clock, formatted with the
                            // current culture's short date pattern.
                            strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");


                        }
                        else
                        {
                            // For a notice with several pages, only the page whose k + 1 equals
                            // the page count gets the totals. It writes the same three tags as the
                            // single-page case.
                            if ((k + 1) == ii1)
                            {
                                decimal ddd;
                                ddd = 0;

                                ddd = deSumAmount;
                                strBodyBld.Append("<dxje>" + ddd + "</dxje>");
                                strBodyBld.Append("<xxje>" + ddd + "</xxje>");
                                strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                            else
                            {
                                // Pages before the last one carry only the date, with no total
                                // tags.
                                strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                        }
                        // The page body is complete at this point. The header, the ten slots and
                        // the totals must all stay inside this one <ROW> element.
                        strBodyBld.Append("</ROW>");
                        dtFees.Dispose();

                        // deAmount is a decimal, so its text is never empty. Only strCompSymbol
                        // decides whether pages are filtered. An unknown symbol writes nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // Each page is written only when the notice's total meets the chosen
                            // comparison with deAmount. For example, with ">=" and a threshold of
                            // 100, pages summing 60 and 70 are both written, as the notice's total
                            // is 130.
                            switch (strCompSymbol)
                            {
                                // deNoticeTotal and deAmount are the same on every pass, so each
                                // page gets the same answer. A notice is written in full or not at
                                // all.
                                case "<>":
                                    if (deNoticeTotal != deAmount)
                                    {
                                        // Each accepted page becomes its own call. The call
                                        // carries the requested date range rather than the fee
                                        // rows' dates, the same UseRepID and connection string as
                                        // every other page, and iStartNum, which is 0 by this
                                        // point.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                // This is an exact decimal comparison. Decimal equality ignores
                                // scale, so a total of 100 matches a threshold of 100.00.
                                case "=":
                                    if (deNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;

                            }

                        }

                    }

                }
            }
            else
            {
                // This branch has the same locals, filter and row loop as the first. Its
                // differences are the two-digit period formats, the period text that metered lines
                // keep, and the logo command for community 121802.
                string strType = "";

                int iDataRecord = 0;
                string strSql = "";
                // This is the number of template rows per notice. It is used in the logo command
                // to offset by row number.
                int iNoticeRowCount = 19;
                System.Data.DataTable dt = new System.Data.DataTable();
                dt.Columns.Add("dybh", typeof(String));
                dt.Columns.Add("fymc", typeof(String));
                dt.Columns.Add("qj", typeof(String));
                dt.Columns.Add("qd", typeof(String));
                dt.Columns.Add("zd", typeof(String));
                dt.Columns.Add("yl", typeof(String));
                dt.Columns.Add("ddj", typeof(String));
                dt.Columns.Add("je", typeof(String));

                strSql = " and IsCharge = 0 ";
                strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + "  ";
                if (strRoomID != "0")
                {
                    strSql = strSql + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                strSql = strSql + " and DebtsAmount > 0 ";
                strSql = strSql + "  and isnull(IsPrec,0) = 0  ";
                if (IsProperty != "2")
                {
                    strSql = strSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToLong(IsProperty).ToString() + " ";
                }
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    strSql = strSql + " and CostID in ( " + ToSqlIdList(strCostIDs) + ")";
                }
                // The same FeesStateDate and FeesEndDate strings are used for both date columns
                // when type 2 is chosen, and again for every page stored below.
                string strAccountsDueDate = "AccountsDueDate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "'";

                if (iFeesDueDateType == 2)
                {
                    strAccountsDueDate = strAccountsDueDate + " or NewAccountsDuedate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "' ";
                }
                strSql = strSql + " and (" + strAccountsDueDate + ")";

                // From here until paging, this branch follows the first branch's row loop step for
                // step. Only the qj text of the written lines differs.
                System.Data.DataTable dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSql);

                //1.再从料金徴收表中查找CostIDs条件下的所有欠费信息
                if (dtFees.Rows.Count > 0)
                {
                    String strCostName = "";
                    String strMeterSign = "";
                    String strRoomSign = "";
                    String strFeesDueDate = "";
                    String strStateDate = "";
                    String strEndDate = "";
                    String newstrFromTime = "";

                    String newstrAnalyseMemo = "";
                    String strNewFromTime = "";
                    String strNewEndTime = "";

                    String strLastMeterDegree = "";
                    String strNowMeterDegree = "";
                    String strNewLastDegree = "";
                    String strNewNowDegree = "";
                    String strDosage = "";
                    String strMM = "";

                    long lngCostID = 0;
                    long lngCustID = 0;
                    long lngRoomID = 0;
                    long lngHandID = 0;
                    long lngIncidentID = 0;
                    long lngLeaseContID = 0;
                    long lngContID = 0;

                    long newlngCostID = 0;
                    long newlngCustID = 0;
                    long newlngRoomID = 0;
                    long newlngHandID = 0;
                    long newlngIncidentID = 0;
                    long newlngLeaseContID = 0;
                    long newlngContID = 0;
                    Decimal newdecPerStanAmount = 0;

                    string newstrMeterSign = "";

                    Decimal decPerStanAmount = 0;
                    Decimal decDueAmount = 0;
                    Decimal decArrearAmount = 0;

                    int icount = dtFees.Rows.Count;
                    if (dtFees.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    int ii = 0;
                    foreach (System.Data.DataRow dr in dtFees.Rows)
                    {
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lngIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lngLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lngContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        decPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        strMeterSign = dr["MeterSign"].ToString();
                        newstrAnalyseMemo = dr["StanMemo"].ToString();

                        strCostName = dr["CostName"].ToString();
                        strRoomSign = dr["RoomSign"].ToString();
                        strFeesDueDate = dr["FeesDueDate"].ToString();
                        strStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                        strLastMeterDegree = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StartDegree");
                        strNowMeterDegree = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Dosage");

                        if (strFeesDueDate != "")
                        {
                            // strMM holds the four-digit month label. In this branch it is the
                            // period that a metered line keeps when a contiguity break closes its
                            // run.
                            strMM = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                        }

                        decDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        if (strIsComb == "1")
                        {
                            int j = ii + 1;
                            if (j >= icount)
                            {
                                j = 0;
                            }
                            System.Data.DataRow dr1 = dtFees.Rows[j];

                            newlngCostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                            newlngCustID = AppGlobal.StrToLong(dr1["CustID"].ToString());
                            newlngRoomID = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                            newlngHandID = AppGlobal.StrToLong(dr1["HandID"].ToString());
                            newlngIncidentID = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                            newlngLeaseContID = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                            newlngContID = AppGlobal.StrToLong(dr1["ContID"].ToString());
                            newdecPerStanAmount = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                            newstrMeterSign = dr1["MeterSign"].ToString();
                            newstrFromTime = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());


                            if (newlngCostID == lngCostID && newlngCustID == lngCustID && newlngRoomID == lngRoomID && newlngHandID == lngHandID
                                && newstrMeterSign == strMeterSign && lngIncidentID == newlngIncidentID && lngLeaseContID == newlngLeaseContID && lngContID == newlngContID
                                && decPerStanAmount == newdecPerStanAmount)
                            {
                                if (strMeterSign == "")
                                {
                                    if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(newstrFromTime) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(newstrFromTime)))
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;
                                    }
                                    else
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;

                                        System.Data.DataRow print = dt.NewRow();
                                        print["dybh"] = strRoomSign;                              //定义编号
                                        print["fymc"] = strCostName;                              //费用名称
                                        print["qj"] = strMM;                                      //期间
                                        if (strMeterSign != "")                                 //抄表标识
                                        {
                                            print["qd"] = strNewLastDegree;                     //起度
                                            print["zd"] = strNewNowDegree;                      //止度
                                            print["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                            print["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                        }
                                        else
                                        {
                                            print["qd"] = strNewFromTime;                     //起度
                                            print["zd"] = strNewEndTime;                      //止度
                                            if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                            {
                                                // In this branch, a multi-month period is written
                                                // with two-digit years and months only. For example,
                                                // 2024-01 to 2024-03 gives "24.1-24.3".
                                                print["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "."
                                                    + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "-"
                                                    + AppGlobal.StrToDate(strNewEndTime).Year.ToString().Substring(2, 2) + "."
                                                    + AppGlobal.StrToDate(strNewEndTime).Month.ToString();              //期间
                                            }
                                            else
                                            {
                                                // A single-month period becomes the start year and
                                                // end month, for example "24.3".
                                                print["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString();
                                            }

                                            string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                            if (NewstrNum != "")
                                            {
                                                NewstrNum = NewstrNum + "㎡";
                                                print["yl"] = NewstrNum;                  //用量、面积
                                            }
                                            print["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                        }

                                        print["je"] = decArrearAmount.ToString();                 //金额
                                        dt.Rows.Add(print);
                                        dt.AcceptChanges();


                                        strNewFromTime = "";
                                        strNewEndTime = "";
                                        strNewLastDegree = "";
                                        strNewNowDegree = "";
                                        decArrearAmount = 0;
                                    }
                                }
                                else
                                {
                                    // Metered runs here use the same day-level contiguity test as
                                    // in the first branch, even though the printed period has no
                                    // day part.
                                    if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(newstrFromTime) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(newstrFromTime)))
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;
                                    }
                                    else
                                    {
                                        if (strNewFromTime == "")
                                        {
                                            strNewFromTime = strStateDate;
                                        }
                                        strNewEndTime = strEndDate;

                                        if (strNewLastDegree == "")
                                        {
                                            strNewLastDegree = strLastMeterDegree;
                                        }
                                        strNewNowDegree = strNowMeterDegree;
                                        decArrearAmount += decDueAmount;

                                        System.Data.DataRow dr2 = dt.NewRow();
                                        dr2["dybh"] = strRoomSign;                              //定义编号
                                        dr2["fymc"] = strCostName;                              //费用名称
                                        // No later step replaces this value for metered lines. A
                                        // metered run closed by a date gap therefore prints the
                                        // due-date month of its last row, such as "2024年03月". A
                                        // run closed by a key change prints the two-digit form
                                        // instead.
                                        dr2["qj"] = strMM;                                      //期间
                                        if (strMeterSign != "")                                 //抄表标识
                                        {
                                            dr2["qd"] = strNewLastDegree;                     //起度
                                            dr2["zd"] = strNewNowDegree;                      //止度
                                            dr2["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                            // The unit price is read from the closing row's memo.
                                            // PerStanAmount is not used for it, even though
                                            // PerStanAmount must match for rows to merge.
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                        }
                                        else
                                        {
                                            dr2["qd"] = strNewFromTime;                     //起度
                                            dr2["zd"] = strNewEndTime;                      //止度
                                            if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "."
                                                    + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "-"
                                                    + AppGlobal.StrToDate(strNewEndTime).Year.ToString().Substring(2, 2) + "."
                                                    + AppGlobal.StrToDate(strNewEndTime).Month.ToString();              //期间
                                            }
                                            else
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString();
                                            }
                                            string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                            if (NewstrNum != "")
                                            {
                                                NewstrNum = NewstrNum + "㎡";
                                                dr2["yl"] = NewstrNum;                  //用量、面积
                                            }
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                        }

                                        dr2["je"] = decArrearAmount.ToString();                 //金额
                                        dt.Rows.Add(dr2);
                                        dt.AcceptChanges();

                                        strNewFromTime = "";
                                        strNewEndTime = "";
                                        strNewLastDegree = "";
                                        strNewNowDegree = "";
                                        decArrearAmount = 0;
                                    }
                                }
                            }
                            else
                            {
                                // When the next row has different keys, the current row joins any
                                // open run and the run is written at once, without a date check.
                                if (strNewFromTime == "")
                                {
                                    strNewFromTime = strStateDate;
                                }
                                strNewEndTime = strEndDate;
                                decArrearAmount += decDueAmount;

                                if (strNewLastDegree == "")
                                {
                                    strNewLastDegree = strLastMeterDegree;
                                }
                                strNewNowDegree = strNowMeterDegree;

                                System.Data.DataRow dr2 = dt.NewRow();
                                dr2["dybh"] = strRoomSign;                              //定义编号
                                dr2["fymc"] = strCostName;                              //费用名称
                                // Unlike the first branch, a metered line in this branch keeps
                                // this month-level period. It is not replaced by a full-date
                                // range.
                                if (AppGlobal.CompDateMonth(strNewFromTime, strNewEndTime) > 0)
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "."
                                        + AppGlobal.StrToDate(strNewFromTime).Month.ToString() + "-"
                                        + AppGlobal.StrToDate(strNewEndTime).Year.ToString().Substring(2, 2) + "."
                                        + AppGlobal.StrToDate(strNewEndTime).Month.ToString();              //期间
                                }
                                else
                                {
                                    // The year comes from the start date and the month from the
                                    // end date. For example, 2024-12-01 to 2024-12-31 gives
                                    // "24.12".
                                    dr2["qj"] = AppGlobal.StrToDate(strNewFromTime).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndTime).Month.ToString();
                                }
                                if (strMeterSign != "")                                 //抄表标识
                                {
                                    dr2["qd"] = strNewLastDegree;                     //起度
                                    dr2["zd"] = strNewNowDegree;                      //止度
                                    // Usage is the run's last EndDegree minus its first
                                    // StartDegree. The rows' Dosage values are not summed.
                                    dr2["yl"] = (AppGlobal.StrToDec(strNewNowDegree) - AppGlobal.StrToDec(strNewLastDegree)).ToString();       //用量
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                                }
                                else
                                {
                                    dr2["qd"] = strNewFromTime;                     //起度
                                    dr2["zd"] = strNewEndTime;                      //止度


                                    string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                    if (NewstrNum != "")
                                    {
                                        // Community 100022 can reach this branch. For it, yl is
                                        // written empty even when Num is present.
                                        if (strCommID.ToString() != "100022")
                                        {
                                            NewstrNum = NewstrNum + "㎡";
                                            dr2["yl"] = NewstrNum;                  //用量、面积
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
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                                }

                                dr2["je"] = decArrearAmount.ToString();                 //金额
                                dt.Rows.Add(dr2);
                                dt.AcceptChanges();

                                strNewFromTime = "";
                                strNewEndTime = "";
                                strNewLastDegree = "";
                                strNewNowDegree = "";
                                decArrearAmount = 0;
                            }


                            newlngCostID = 0;
                            newlngCustID = 0;
                            newlngRoomID = 0;
                            newlngHandID = 0;
                            newstrMeterSign = "";
                            newstrFromTime = "";
                        }
                        else
                        {
                            // Without merging, each fee row prints as one line. dybh stays unset
                            // here too, so its slot prints empty.
                            System.Data.DataRow dr2 = dt.NewRow();
                            dr2["fymc"] = strCostName;                              //费用名称

                            // The two-digit year and month come from the end date, or from the due
                            // date when the end date is empty. For example, "24年3月".
                            if (strEndDate != "")
                            {
                                // Unlike the first branch, neither branch below replaces this
                                // period. Every unmerged line therefore prints the two-digit year
                                // with the end month, or with the due month when the end date is
                                // empty.
                                dr2["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年"
                                + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr2["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年"
                                    + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }
                            // Metered rows show their own readings and the Dosage from the memo.
                            if (strMeterSign != "")                                 //抄表标识
                            {
                                dr2["qd"] = strLastMeterDegree;                     //起度
                                dr2["zd"] = strNowMeterDegree;                      //止度
                                dr2["yl"] = strDosage;                      //用量
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Price"); //单价
                            }
                            else
                            {

                                // Unmetered rows show their own start and end dates in the reading
                                // columns. The area comes from Num, as in the merged paths.
                                dr2["qd"] = strStateDate;                     //起度
                                dr2["zd"] = strEndDate;                      //止度

                                string NewstrNum = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "Num");
                                if (NewstrNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        NewstrNum = NewstrNum + "㎡";
                                        dr2["yl"] = NewstrNum;                  //用量、面积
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
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(newstrAnalyseMemo, "StanAmount");            //单价
                            }

                            dr2["je"] = decDueAmount.ToString();                 //金额
                            dt.Rows.Add(dr2);
                            dt.AcceptChanges();

                        }
                        ii++;
                    }
                }


                if ( dt.Rows.Count > 0)
                {
                    int ii1 = 0;
                    if ( dt.Rows.Count % 10 == 0)
                    {
                        ii1 =  dt.Rows.Count / 10;
                    }
                    else
                    {
                        ii1 = ( dt.Rows.Count / 10) + 1;
                    }

                    decimal deSumAmount;
                    deSumAmount = new decimal();
                    decimal deNoticeTotal = 0;
                    foreach (System.Data.DataRow drLine in dt.Rows)
                    {
                        deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                    }
                    // Pages are built as in the first branch. They use the same slot tags, the
                    // header from the first fee row, totals only on the last page, and deSumAmount
                    // running across all pages.
                    for (int k = 0; k < ii1; k++)
                    {
                        int iA = (k + 1) * 10;
                        iDataRecord = 0;


                        System.Text.StringBuilder strBodyBld = new System.Text.StringBuilder("");
                        // strCmdBld is the only builder that differs between the branches. It gets
                        // the logo command below for community 121802 and stays empty for every
                        // other community.
                        System.Text.StringBuilder strCmdBld = new System.Text.StringBuilder("");


                        if (iA >  dt.Rows.Count)
                        {
                            iA =  dt.Rows.Count;
                        }

                        strBodyBld.Append("<ROW>");
                        strBodyBld.Append("<yqr>" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        strBodyBld.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                        for (int kk = (k) * 10; kk < iA; kk++)
                        {
                            iDataRecord = iDataRecord + 1;
                            strType = "dybh" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  System.Security.SecurityElement.Escape(dt.Rows[kk]["dybh"].ToString()) + "</" + strType + ">");
                            strType = "fymc" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  System.Security.SecurityElement.Escape(dt.Rows[kk]["fymc"].ToString()) + "</" + strType + ">");
                            strType = "fyqj" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["qj"].ToString() + "</" + strType + ">");
                            strType = "qs" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["qd"].ToString() + "</" + strType + ">");
                            strType = "zs" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["zd"].ToString() + "</" + strType + ">");
                            strType = "yl" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["yl"].ToString() + "</" + strType + ">");
                            strType = "dj" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["ddj"].ToString() + "</" + strType + ">");
                            strType = "je" + iDataRecord.ToString();
                            strBodyBld.Append("<" + strType + ">" +  dt.Rows[kk]["je"].ToString() + "</" + strType + ">");
                            deSumAmount = deSumAmount + AppGlobal.StrToDec( dt.Rows[kk]["je"].ToString());

                        }
                        if ( dt.Rows.Count > 0)
                        {
                            iStartNum = 0;
                        }
                        else
                        {
                            iStartNum = 1;
                        }

                        for (int kk = (iDataRecord + 1); kk <= 10; kk++)
                        {

                            strType = "dybh" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "fymc" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "fyqj" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "qs" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "zs" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "yl" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "dj" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                            strType = "je" + kk.ToString();
                            strBodyBld.Append("<" + strType + ">" + "</" + strType + ">");
                        }

                        if (ii1 == 1)
                        {
                            decimal ddd;
                            ddd = 0;

                            ddd = deSumAmount;
                            strBodyBld.Append("<dxje>" + ddd + "</dxje>");
                            strBodyBld.Append("<xxje>" + ddd + "</xxje>");
                            strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");


                        }
                        else
                        {
                            if ((k + 1) == ii1)
                            {
                                decimal ddd;
                                ddd = 0;

                                ddd = deSumAmount;
                                strBodyBld.Append("<dxje>" + ddd + "</dxje>");
                                strBodyBld.Append("<xxje>" + ddd + "</xxje>");
                                strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                            else
                            {
                                strBodyBld.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                        }
                        strBodyBld.Append("</ROW>");
                        dtFees.Dispose();


                        // Only community 121802 gets the logo-image command. The cell row is 2
                        // plus the row number times iNoticeRowCount.
                        if (strCommID.ToString() == "121802")
                        {

                            // The command text, including the $RowNum$ token, the image path and
                            // its final argument, is stored as it stands, and this method does not
                            // resolve the token. With iNoticeRowCount at 19, the row expression
                            // reads "( 2 + $RowNum$ * 19)".
                            strCmdBld.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + iNoticeRowCount.ToString() + "),2,\"../images/PrivaNixLogo.jpg\",402</COMMAND>");

                        }

                        // Pages are filtered by the notice's total, as in the first branch. The
                        // image command, if any, is passed with each page that is written.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // The four comparisons against deNoticeTotal match the first branch.
                            // Each accepted page is stored with its own body and with the command
                            // text built for that page.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deNoticeTotal != deAmount)
                                    {
                                        // strCmdBld.ToString() is empty here unless the community
                                        // is 121802, in which case it holds one COMMAND element.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                        FeesEndDate, UserCode, strCustID, strRoomID, strBodyBld.ToString(), strCmdBld.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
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
