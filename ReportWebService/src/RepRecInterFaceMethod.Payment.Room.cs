/*
 * Turns one customer's unpaid charges on one room into one or more paged payment-notice XML
 * records. A filter string is built from the IDs, date range, cost list, property flag and room
 * state, and passed to the business rule that returns the fee rows. Those rows are reduced to a
 * display table: one line per fee, or, when merging is on, one line per run of contiguous periods
 * with matching keys. A second query sums older arrears. The display table is then cut into
 * fixed-size pages, each wrapped in a ROW element with a header, numbered fee slots and, on the
 * last page, totals. Each page goes to InsertReportPayment only when the total of all lines passes
 * the requested comparison with deAmount.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Linq;
using System.Text;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Collections.Specialized; //定义了对列表、集合和目录结构进行操作的泛型集合。NameValueCollection类
using System.Data.SqlClient;
using Dapper;
using Newtonsoft.Json;
using DBComTables.Charges;


namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 导出用户单据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="strCustID"></param>
        /// <param name="strRoomID"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="FeesEndDate"></param>
        /// <param name="PrintContent"></param>
        /// <param name="IsProperty"></param>
        /// <param name="strCostIDs"></param>
        /// <param name="CorpName"></param>
        /// <param name="CommName"></param>
        /// <param name="UserCode"></param>
        /// <param name="strInscribeName"></param>
        /// <param name="iFeesDueDateType"></param>
        /// <param name="iStartNum"></param>
        /// <param name="UseRepID"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strCompSymbol"></param>
        /// <param name="deAmount"></param>
        /// <param name="RoomState"></param>
        public void CrePaymentRepName_Room(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
          string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,
            string strIsComb, string strCompSymbol, decimal deAmount, string RoomState)
        {
            // Builds payment-notice pages for one customer's room. It fetches unpaid charges due
            // in the range and optionally merges contiguous periods of the same charge. It then
            // pages the rows, adds prior arrears and the prepaid balance, and stores each page
            // that meets the amount comparison.
            int iIsEmpty;
            // strTmp is reused for every numbered element name written into the page XML.
            // deFYDebtsAmount collects the older arrears summed after the fee loop.
            string strTmp = "";
            decimal deFYDebtsAmount = 0;
            // The inscription text is kept under a footer name and written into xqmc on every
            // page.
            string strFootReportContent = strInscribeName;
            // strReceAddress is overwritten for each fee row, so the header address is the Address
            // of the last fetched row.
            string strReceAddress = "";
            // deWaivAmount stays 0 when no fee rows are fetched.
            decimal deWaivAmount = 0;
            // The IDs are parsed to numbers and quotes in the dates are doubled before they go
            // into the SQL text. The filter is built by string concatenation, not parameters.
            string strSafeCustID = AppGlobal.StrToLong(strCustID).ToString();
            string strSafeRoomID = AppGlobal.StrToLong(strRoomID).ToString();
            // A null date becomes an empty string here, so Replace is never called on null and the
            // SQL receives an empty quoted literal instead.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // dtbl is the intermediate display table. Every column is text, so amounts are stored
            // as decimal strings and parsed back when totals are taken.
            DataTable dtbl = new DataTable();
            dtbl.Columns.Add("fymc", typeof(System.String)); //费用名称
            dtbl.Columns.Add("qj", typeof(System.String));  //期间
            dtbl.Columns.Add("qd", typeof(System.String));  //起度
            dtbl.Columns.Add("zd", typeof(System.String));  //止度
            dtbl.Columns.Add("yl", typeof(System.String));  //用量/用量单价
            dtbl.Columns.Add("ddj", typeof(System.String));    //单价
            dtbl.Columns.Add("je", typeof(System.String));  //金额
            dtbl.Columns.Add("znj", typeof(System.String));  //滞纳金
            // Each clause begins with " and ", so whereStr continues a condition rather than
            // forming a full WHERE clause. The fixed clauses keep rows with IsCharge 0, a positive
            // DebtsAmount and IsPrec null or 0.
            string whereStr = " and IsCharge = 0 ";
            // The parsed numeric IDs hold the query to a single customer and room.
            whereStr += " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";
            whereStr += " and DebtsAmount > 0 ";
            whereStr += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" means no IsProperty filter. Other values filter on the parsed
            // number.
            if (IsProperty != "2")
            {
                // IsProperty passes through StrToInt before insertion, so only an integer's text
                // reaches the SQL.
                whereStr += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // A null or empty cost list adds no CostID filter, so every cost passes.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated cost ID is parsed to a number before joining, so the IN
                // list holds only numeric text.
                whereStr += " and CostID in ( " + string.Join(",", (strCostIDs ?? "").Split(',').Select(strID => AppGlobal.StrToLong(strID.Trim()).ToString())) + ")";       //显示选取的所有费用
            }
            // SQL BETWEEN includes both ends, so charges due exactly on the start or the end date
            // are fetched.
            string strFeesDueDateTypeWhere = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";
            // Due-date type 2 also accepts rows whose NewAccountsDuedate falls in the range.
            if (iFeesDueDateType == 2)
            {
               strFeesDueDateTypeWhere = strFeesDueDateTypeWhere + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }
            // An empty RoomState skips the room-state filter entirely.
            if (RoomState != "")
            {
                int iRoomState = AppGlobal.StrToInt(RoomState.ToString());
                if (iRoomState != 0)
                {
                    // A RoomState of 1000 or more filters on the RoomState column using the value
                    // modulo 1000, e.g. 1003 gives RoomState = 3. Values from 1 to 999 filter on
                    // NowRoomState. A value of 0 or one that does not parse adds no filter.
                    if (iRoomState >= 1000)
                    {
                        iRoomState = iRoomState % 1000;
                        whereStr = whereStr + " and RoomState = " + iRoomState.ToString() + " ";
                    }
                    else
                    {
                        whereStr = whereStr + " and NowRoomState = " + iRoomState.ToString() + " ";
                    }
                }
            }
            // The due-date test is wrapped in parentheses. Without them, the OR added for type 2
            // would bypass the customer, room and IsCharge filters.
            whereStr = whereStr + " and (" + strFeesDueDateTypeWhere + ")";
            // The whole filter string goes to HSPR_ContributionsFees_Filter. Its rows supply every
            // column read below, including CostName, StanMemo, Address, RoomSign and CustName.
            // Their order decides which rows are neighbours when merging.
            DataTable dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(whereStr);
            string strCostName = "";
            string strFeesDueDate = "";
            string _strFeesStateDate = "";
            string _strFeesEndDate = "";
            string _strStartDegree = "";
            string _strEndDegree = "";
            string _strDosage = "";
            // The _l and _s values hold the keys of the current fee row. They are reassigned at
            // the top of every iteration.
            long _lCostID = 0;
            long _lCustID = 0;
            long _lRoomID = 0;
            long _lHandID = 0;
            long _lIncidentID = 0;
            long _lLeaseContID = 0;
            long _lContID = 0;
            string _sMeterSign = "";
            // These three decimals have no initial value. Each iteration assigns them before they
            // are read.
            decimal _deAmount;
            decimal _deWaivAmount;
            decimal _deLateFeeAmount;
            string _strStanMemo = "";
            string _strFeesMemo = "";
            string strDate = "";
            // The _N values mirror the current-row keys for the following row. They are filled
            // only when merging.
            long _NlCostID = 0;
            long _NlCustID = 0;
            long _NlRoomID = 0;
            long _NlHandID = 0;
            long _NlIncidentID = 0;
            long _NlLeaseContID = 0;
            long _NlContID = 0;
            string _NsMeterSign = "";
            string _NstrFeesStateDate = "";
            string _NstrFeesEndDate = "";
            decimal _NdeAmount;
            // The values with a trailing underscore form the open run: first start date, latest
            // end date, first start degree, latest end degree and running amount. Empty strings
            // and 0 mean no run is open.
            string FeesStateDate_ = "";
            string FeesEndDate_ = "";
            string StartDegree_ = "";
            string EndDegree_ = "";
            decimal Amount_ = 0;

            // RowsCount is captured once so the wrap-around below can recognise the last row.
            int RowsCount = dtFees.Rows.Count;
            // iRowIndex follows the foreach position, because DataRowCollection enumerates in
            // index order. It is the index used to find the next row.
            int iRowIndex = 0;
            // With a single fee row there is nothing to merge. Merging is turned off so that row
            // is not compared with itself through the wrap-around.
            if (dtFees.Rows.Count == 1)
            {
                strIsComb = "0";
            }
            for (int j = 0; j < dtFees.Rows.Count; j++)
            {
                // The waiver total is summed over every fetched row before any merging. It is
                // printed as tzje on the final page.
                deWaivAmount = deWaivAmount + AppGlobal.StrToDec(dtFees.Rows[j]["WaivAmount"].ToString());
            }
            // Each fetched row passes through here once. It either produces a display row or
            // extends the open run.
            foreach (DataRow dr in dtFees.Rows)//往数据集添加数据行
            {
                _lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                _lCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                _lRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                _lHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                _lIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                _lLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                _lContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                _deWaivAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                _deLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                // A non-empty MeterSign selects the layout with start and end degrees and a Price.
                // An empty one selects the layout with dates, Num and StanAmount.
                _sMeterSign = dr["MeterSign"].ToString();
                _strStanMemo = dr["StanMemo"].ToString();
                _strFeesMemo = dr["FeesMemo"].ToString();
                strReceAddress = dr["Address"].ToString();
                strCostName = dr["CostName"].ToString();
                strFeesDueDate = dr["FeesDueDate"].ToString();
                // These date strings are used both for the contiguity test and, for fees with an
                // empty MeterSign, as the qd and zd of the run.
                _strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                _strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // The degree and dosage values come from named entries inside the StanMemo text,
                // read through GetStanMemoValue.
                _strStartDegree = AppGlobal.GetStanMemoValue(_strStanMemo, "StartDegree");
                _strEndDegree = AppGlobal.GetStanMemoValue(_strStanMemo, "EndDegree");
                _strDosage = AppGlobal.GetStanMemoValue(_strStanMemo, "Dosage");
                // When FeesDueDate is empty, strDate keeps the previous row's value, or "" on the
                // first row.
                if (strFeesDueDate != "")
                {
                    // strDate starts out as the due month, yyyy年MM月. It is reused as the period
                    // text where no run start is set.
                    strDate = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                }

                // DebtsAmount, not PerStanAmount, is the amount shown as je and summed into runs
                // and totals.
                _deAmount = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                if (strIsComb == "1")
                {
                    // When merging, each row is compared with the row after it. On the last row
                    // the index wraps to 0, so the last row is compared with the first. The last
                    // row never counts as a match, so its accumulated run is always written.
                    int j = iRowIndex + 1;
                    if (j >= RowsCount)
                    {
                        j = 0;
                    }
                    // NExtdr is the neighbour row. On the last row it is row 0 because of the
                    // wrap.
                    DataRow NExtdr = dtFees.Rows[j];
                    _NlCostID = AppGlobal.StrToLong(NExtdr["CostID"].ToString());
                    _NlCustID = AppGlobal.StrToLong(NExtdr["CustID"].ToString());
                    _NlRoomID = AppGlobal.StrToLong(NExtdr["RoomID"].ToString());
                    _NlHandID = AppGlobal.StrToLong(NExtdr["HandID"].ToString());
                    _NlIncidentID = AppGlobal.StrToLong(NExtdr["IncidentID"].ToString());
                    _NlLeaseContID = AppGlobal.StrToLong(NExtdr["LeaseContID"].ToString());
                    _NlContID = AppGlobal.StrToLong(NExtdr["ContID"].ToString());
                    _NdeAmount = AppGlobal.StrToDec(NExtdr["PerStanAmount"].ToString());
                    _NsMeterSign = NExtdr["MeterSign"].ToString();
                    _NstrFeesStateDate = AppGlobal.StrDateToDate(NExtdr["FeesStateDate"].ToString());
                    _NstrFeesEndDate = AppGlobal.StrDateToDate(NExtdr["FeesEndDate"].ToString());
                    // Two rows can merge only if every key matches: cost, customer, room, hand,
                    // meter sign, incident, lease contract, contract and PerStanAmount. Despite
                    // its name, _deWaivAmount holds PerStanAmount, not the waiver. Any difference
                    // flushes the current run as its own row.
                    if (_NlCostID == _lCostID && _NlCustID == _lCustID && _NlRoomID == _lRoomID && _NlHandID == _lHandID && _NsMeterSign == _sMeterSign && _NlIncidentID == _lIncidentID && _NlLeaseContID == _lLeaseContID
                        && _NlContID == _lContID && _deWaivAmount == _NdeAmount && iRowIndex + 1 < RowsCount)
                    {
                        // Both branches under this test apply the same run logic and differ in how
                        // the flushed row is laid out. This one handles rows with an empty
                        // MeterSign.
                        if (_sMeterSign == "")
                        {
                            // Periods count as contiguous when the next start equals this end or
                            // falls one day after it. A contiguous row only extends the run. It
                            // keeps the first start date and first start degree, moves the end
                            // forward and adds the amount. No row is written yet.
                            if (AppGlobal.StrToDate(_strFeesEndDate) == AppGlobal.StrToDate(_NstrFeesStateDate) || AppGlobal.StrToDate(_strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(_NstrFeesStateDate))
                            {
                                if (FeesStateDate_ == "")
                                {
                                    FeesStateDate_ = _strFeesStateDate;
                                }
                                FeesEndDate_ = _strFeesEndDate;
                                if (StartDegree_ == "")
                                {
                                    StartDegree_ = _strStartDegree;
                                }
                                EndDegree_ = _strEndDegree;
                                // Example: three contiguous monthly rows of 100, 100 and 120 build
                                // up to 320. This becomes a single row whose je is 320 when the
                                // run is finally flushed.
                                Amount_ = Amount_ + _deAmount;
                            }
                            else
                            {

                                // The gap case closes the run. This row's period and amount are
                                // added first, then one row covering the whole run is written.
                                if (FeesStateDate_ == "")
                                {
                                    FeesStateDate_ = _strFeesStateDate;
                                }
                                FeesEndDate_ = _strFeesEndDate;
                                if (StartDegree_ == "")
                                {
                                    StartDegree_ = _strStartDegree;
                                }
                                EndDegree_ = _strEndDegree;

                                Amount_ = Amount_ + _deAmount;
                                // The flushed row carries the cost name of the row that closed the
                                // run. All rows in a run share the cost ID checked above.
                                DataRow ddr = dtbl.NewRow();
                                ddr["fymc"] = strCostName;
                                // strDate becomes a day range with four-digit years, as
                                // year年month月day日-year年month月day日. Months and days are not
                                // zero-padded, because Month and Day are written with ToString.
                                if (FeesStateDate_ != "")
                                {
                                    strDate = AppGlobal.StrToDate(FeesStateDate_).Year.ToString() + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                        AppGlobal.StrToDate(FeesEndDate_).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                }
                                ddr["qj"] = strDate;
                                if (_sMeterSign != "")
                                {
                                    // For meter fees the period is replaced by the raw start and
                                    // end date strings. This overrides the formatted text set just
                                    // above.
                                    ddr["qj"] = FeesStateDate_ + "-" + FeesEndDate_;
                                    ddr["qd"] = StartDegree_;
                                    ddr["zd"] = EndDegree_;
                                    // Usage covers the whole merged run. Example: start 1200, end
                                    // 1250 gives 50.
                                    ddr["yl"] = (AppGlobal.StrToDec(EndDegree_) - AppGlobal.StrToDec(StartDegree_)).ToString();
                                    ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "Price");
                                }
                                else
                                {
                                    // For these fees qd and zd hold the run's start and end dates
                                    // instead of meter readings.
                                    ddr["qd"] = FeesStateDate_;
                                    ddr["zd"] = FeesEndDate_;
                                    // Corporation 1241 shows whole months in this branch: year and
                                    // month with no day.
                                    if (strCorpID != "1241")
                                    {
                                        // Outside corporation 1241 the period is rewritten with
                                        // two-digit years. Substring(2, 2) keeps the last two
                                        // digits of a four-digit year string and would fail on a
                                        // shorter one.
                                        if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                              AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                        else
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                              AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                    }
                                    else
                                    {
                                        //1241 整月显示
                                        if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                        {
                                            // For corporation 1241, when CompDateMonth returns a
                                            // positive value, the period runs from the start year
                                            // and month to the end year and month.
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString() + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + "-" +
                                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            // Otherwise a single year-month pair is shown. The
                                            // year comes from the start date and the month from
                                            // the end date.
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月";
                                        }
                                    }
                                    // Num from StanMemo fills the quantity column. When Num is
                                    // empty, yl is left unset and prints as empty text.
                                    string strYL = AppGlobal.GetStanMemoValue(_strStanMemo, "Num");
                                    if (strYL != "")
                                    {
                                        // Community 100022 shows an empty area column. Other
                                        // communities append ㎡ to the Num value.
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strYL = strYL + "㎡";
                                            ddr["yl"] = strYL;
                                        }
                                        else
                                        {
                                            ddr["yl"] = "";
                                        }
                                    }
                                    // In this layout the unit-price column takes StanAmount from
                                    // StanMemo rather than Price.
                                    ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "StanAmount");
                                }

                                // je is the whole run's summed DebtsAmount written as decimal
                                // text. It is parsed back later for the page and notice totals.
                                ddr["je"] = Amount_.ToString();
                                dtbl.Rows.Add(ddr);
                                // AcceptChanges only resets row states. Rows stay in insertion
                                // order, which is the order in which they are paged.
                                dtbl.AcceptChanges();
                                // The accumulators are cleared after each flush so the next run
                                // starts empty. The emptiness tests above rely on "" to mean "no
                                // run open".
                                FeesStateDate_ = "";
                                FeesEndDate_ = "";
                                StartDegree_ = "";
                                EndDegree_ = "";
                                Amount_ = 0;
                            }
                        }
                        else
                        {
                            // This branch handles rows with a non-empty MeterSign. Contiguity is
                            // still judged on dates, not on degree readings.
                            if (AppGlobal.StrToDate(_strFeesEndDate) == AppGlobal.StrToDate(_NstrFeesStateDate) || AppGlobal.StrToDate(_strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(_NstrFeesStateDate))
                            {
                                if (FeesStateDate_ == "")
                                {
                                    FeesStateDate_ = _strFeesStateDate;
                                }
                                FeesEndDate_ = _strFeesEndDate;
                                if (StartDegree_ == "")
                                {
                                    StartDegree_ = _strStartDegree;
                                }
                                EndDegree_ = _strEndDegree;
                                Amount_ = Amount_ + _deAmount;
                            }
                            else
                            {
                                if (FeesStateDate_ == "")
                                {
                                    FeesStateDate_ = _strFeesStateDate;
                                }
                                FeesEndDate_ = _strFeesEndDate;
                                if (StartDegree_ == "")
                                {
                                    StartDegree_ = _strStartDegree;
                                }
                                EndDegree_ = _strEndDegree;


                                Amount_ = Amount_ + _deAmount;
                                DataRow ddr = dtbl.NewRow();
                                ddr["fymc"] = strCostName;
                                if (FeesStateDate_ != "")
                                {
                                    // Here strDate uses two-digit years, unlike the four-digit
                                    // form in the branch for an empty MeterSign.
                                    strDate = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                        AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                }
                                ddr["qj"] = strDate;
                                if (_sMeterSign != "")
                                {
                                    // A meter run shows the first start degree and the last end
                                    // degree of the run.
                                    ddr["qd"] = StartDegree_;
                                    ddr["zd"] = EndDegree_;
                                    ddr["yl"] = (AppGlobal.StrToDec(EndDegree_) - AppGlobal.StrToDec(StartDegree_)).ToString();
                                    // Price is read from the StanMemo of the row that closed the
                                    // run.
                                    ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "Price");
                                }
                                else
                                {
                                    ddr["qd"] = FeesStateDate_;
                                    ddr["zd"] = FeesEndDate_;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                        else
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                        else
                                        {
                                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                        }
                                    }
                                    string strYL = AppGlobal.GetStanMemoValue(_strStanMemo, "Num");
                                    if (strYL != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strYL = strYL + "㎡";
                                            ddr["yl"] = strYL;
                                        }
                                        else
                                        {
                                            ddr["yl"] = "";
                                        }
                                    }
                                    ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "StanAmount");
                                }

                                ddr["je"] = Amount_.ToString();
                                dtbl.Rows.Add(ddr);
                                dtbl.AcceptChanges();
                                FeesStateDate_ = "";
                                FeesEndDate_ = "";
                                StartDegree_ = "";
                                EndDegree_ = "";
                                Amount_ = 0;
                            }
                        }
                    }
                    else
                    {
                        // Reached when any key differs from the next row, or on the last row. The
                        // current row joins the open run, or starts one if none is open, and the
                        // run is written at once, so a lone row still becomes its own entry.
                        if (FeesStateDate_ == "")
                        {
                            FeesStateDate_ = _strFeesStateDate;
                        }
                        FeesEndDate_ = _strFeesEndDate;

                        Amount_ = Amount_ + _deAmount;
                        if (StartDegree_ == "")
                        {
                            StartDegree_ = _strStartDegree;
                        }
                        EndDegree_ = _strEndDegree;
                        DataRow ddr = dtbl.NewRow();
                        ddr["fymc"] = strCostName;
                        // This two-digit-year day range stays for rows with a non-empty MeterSign.
                        // The else branch below replaces it for the others.
                        if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                        {
                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                        }
                        else
                        {
                            ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                        }
                        // Usage is end degree minus start degree across the run. Price comes from
                        // the closing row's StanMemo.
                        if (_sMeterSign != "")
                        {
                            ddr["qd"] = StartDegree_;
                            ddr["zd"] = EndDegree_;
                            ddr["yl"] = (AppGlobal.StrToDec(EndDegree_) - AppGlobal.StrToDec(StartDegree_)).ToString();
                            ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "Price");
                        }
                        else
                        {
                            ddr["qd"] = FeesStateDate_;
                            ddr["zd"] = FeesEndDate_;
                            // Outside corporation 1241 this path shows months only, in the form
                            // yy年M月-yy年M月, with no days.
                            if (strCorpID != "1241")
                            {
                                if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                {
                                    ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + "-" +
                                        AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月";
                                }
                                else
                                {
                                    // Otherwise one pair is shown: the start year's last two
                                    // digits with the end month.
                                    ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月";
                                }
                            }
                            else
                            {
                                // For corporation 1241 this path shows the full two-digit-year day
                                // range.
                                if (AppGlobal.CompDateMonth(FeesStateDate_, FeesEndDate_) > 0)
                                {
                                    ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                               AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                }
                                else
                                {
                                    ddr["qj"] = AppGlobal.StrToDate(FeesStateDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDate_).Day.ToString() + "日-" +
                                               AppGlobal.StrToDate(FeesEndDate_).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate_).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDate_).Day.ToString() + "日";
                                }
                            }
                            string strYL = AppGlobal.GetStanMemoValue(_strStanMemo, "Num");
                            if (strYL != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strYL = strYL + "㎡";
                                    ddr["yl"] = strYL;
                                }
                                else
                                {
                                    ddr["yl"] = "";
                                }
                            }
                            else
                            {
                                // Unlike the contiguous-run paths, a missing Num sets yl
                                // explicitly to empty text here.
                                ddr["yl"] = "";
                            }
                            ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "StanAmount");
                        }

                        ddr["je"] = Amount_.ToString();
                        dtbl.Rows.Add(ddr);
                        dtbl.AcceptChanges();
                        FeesStateDate_ = "";
                        FeesEndDate_ = "";
                        StartDegree_ = "";
                        EndDegree_ = "";
                        // Clearing here means a key change never carries dates, degrees or amounts
                        // into the next row's run.
                        Amount_ = 0;

                    }
                }
                else
                {
                    // Without merging, each fee becomes one row. Only this path fills znj with the
                    // late fee; merged rows leave it empty.
                    DataRow ddr = dtbl.NewRow();
                    ddr["fymc"] = strCostName;
                    // The period uses only this row's own start and end dates.
                    if (_strFeesEndDate != "")
                    {
                        ddr["qj"] = AppGlobal.StrToDate(_strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(_strFeesStateDate).Month.ToString() + "月" + AppGlobal.StrToDate(_strFeesStateDate).Day.ToString() + "日-" +
                            AppGlobal.StrToDate(_strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(_strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(_strFeesEndDate).Day.ToString() + "日";

                    }
                    else
                    {
                        ddr["qj"] = AppGlobal.StrToDate(_strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(_strFeesStateDate).Month.ToString() + "月" + AppGlobal.StrToDate(_strFeesStateDate).Day.ToString() + "日-" +
                            AppGlobal.StrToDate(_strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(_strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(_strFeesEndDate).Day.ToString() + "日";
                    }
                    if (_sMeterSign != "")
                    {
                        // Unmerged meter rows show this row's own degree readings, not a run's
                        // first and last.
                        ddr["qd"] = _strStartDegree;
                        ddr["zd"] = _strEndDegree;
                        // Unmerged meter rows show the stored Dosage. Merged rows compute usage
                        // instead, as end degree minus start degree.
                        ddr["yl"] = _strDosage;
                        ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "Price");
                    }
                    else
                    {
                        // For fees with an empty MeterSign, qd and zd hold this row's start and
                        // end dates.
                        ddr["qd"] = _strFeesStateDate;
                        ddr["zd"] = _strFeesEndDate;
                        // For non-meter fees, qj is overwritten here with the two-digit start year
                        // and the end month only.
                        ddr["qj"] = AppGlobal.StrToDate(_strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(_strFeesEndDate).Month.ToString() + "月";
                        string strYL = AppGlobal.GetStanMemoValue(_strStanMemo, "Num");
                        if (strYL != "")
                        {
                            if (strCommID.ToString() != "100022")
                            {
                                strYL = strYL + "㎡";
                                ddr["yl"] = strYL;
                            }
                            else
                            {
                                ddr["yl"] = "";
                            }
                        }
                        else
                        {
                            ddr["yl"] = "";
                        }
                        ddr["ddj"] = AppGlobal.GetStanMemoValue(_strStanMemo, "StanAmount");
                    }

                    // je is this row's DebtsAmount alone, and znj is its LateFeeAmount.
                    ddr["je"] = _deAmount.ToString();
                    ddr["znj"] = _deLateFeeAmount.ToString();
                    dtbl.Rows.Add(ddr);
                    dtbl.AcceptChanges();
                }
                // The index advances once per row on every path, which keeps it in step with dr
                // for the next-row lookup.
                iRowIndex = iRowIndex + 1;
            }

            //取欠费
            string whereStr_ = " and IsCharge = 0 ";
            // Prior arrears are the unpaid positive debts of this customer and room due before the
            // requested start date. Their DebtsAmount values are summed into qqqf.
            whereStr_ += " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";
            whereStr_ += " and DebtsAmount > 0 ";
            // Only the start date bounds this query. The strict less-than keeps it apart from the
            // BETWEEN range above, which includes the start date.
            whereStr_ = whereStr_ + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            whereStr_ += "  and isnull(IsPrec,0) = 0  ";
            // The filter travels in the SQLEx property of a TbHSPRFees object, which is passed by
            // reference to HSPR_Fees_Base_Filter.
            TbHSPRFees fees = new TbHSPRFees();
            fees.SQLEx = whereStr_;
            DataTable dtblHSPRFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref fees);
            // With no older rows, deFYDebtsAmount stays 0 and qqqf prints 0.
            if (dtblHSPRFees.Rows.Count > 0)
            {
                for (int j = 0; j < dtblHSPRFees.Rows.Count; j++)
                {
                    deFYDebtsAmount = deFYDebtsAmount + AppGlobal.StrToDec(dtblHSPRFees.Rows[j]["DebtsAmount"].ToString());
                }
            }

            // Rows per page: 10 in general, 3 for corporation 1486. The XML field slots per page
            // follow this number.
            int zrs = 10;
            if (strCorpID == "1486")
            {
                zrs = 3;
            }
            // When no display rows exist, nothing is built or inserted, even if older arrears were
            // found.
            if (dtbl.Rows.Count > 0)
            {
                int ye = 0;
                // The page count rounds up. Example: 23 rows at 10 per page give 3 pages; 20 rows
                // give 2.
                if (dtbl.Rows.Count % zrs == 0)
                {
                    ye = dtbl.Rows.Count / zrs;
                }
                else
                {
                    ye = dtbl.Rows.Count / zrs + 1;
                }
                // deYNAmount is declared outside the page loop, so it is a running total across
                // pages, not a per-page sum. Example: pages of 300 and 120 give 300 on the first
                // page and 420 on the last. The comparison below tests the whole notice total, so
                // every page of a notice is stored or none is.
                decimal deYNAmount = 0;
                // deTotalAmount is the sum of je over every display row and is the value tested
                // against deAmount. It is fixed before paging starts.
                decimal deTotalAmount = 0;
                foreach (DataRow drTotal in dtbl.Rows)
                {
                    deTotalAmount += AppGlobal.StrToDec(drTotal["je"].ToString());
                }
                for (int z = 0; z < ye; z++)
                {
                    // zk is the exclusive end index of this page's rows, and z * zrs is its start.
                    // Example: with 23 rows at 10 per page, page z = 2 covers indices 20 to 22
                    // after zk is capped from 30 to 23.
                    int zk = (z + 1) * zrs;
                    int k = 0;
                    StringBuilder strXml = new StringBuilder("");
                    StringBuilder strFName = new StringBuilder("");
                    // The prepaid balance is reset for each page and stays 0 when no account row
                    // is found.
                    decimal deDepositeAmount = 0;
                    // The last page stops at the final row instead of a full page.
                    if (zk > dtbl.Rows.Count)
                    {
                        zk = dtbl.Rows.Count;
                    }
                    strXml.Append("<ROW>");
                    // SecurityElement.Escape replaces characters such as < and & with XML entities
                    // before the text enters the element.
                    strXml.Append("<dz>" + System.Security.SecurityElement.Escape(strReceAddress) + "</dz>");
                    // The community prefix test takes the first four characters, so strCommID must
                    // be at least four characters long. Header details come from the first fee
                    // row.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // Communities whose ID starts with 1295 show the community name and
                        // RoomSign in parentheses, without the customer name.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID.ToString().Substring(0, 4) == "1853")
                    {
                        // Prefixes 1853, 1854 and 1855 share one form: community name, customer
                        // name, and RoomName in parentheses where the default uses RoomSign.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomName"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID.ToString().Substring(0, 4) == "1854")
                    {
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomName"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID.ToString().Substring(0, 4) == "1855")
                    {
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomName"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "128001" || strCommID == "119601")
                    {
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "126201")
                    {
                        // The header appends the first character of RoomSign, so RoomSign must not
                        // be empty for this community.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                    }
                    else if (strCommID == "147304")
                    {
                        // Community 147304 shows RoomSign without parentheses.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                    }
                    else if (strCommID == "127501")
                    {
                        // Community 127501 adds a salutation between the customer name and the
                        // room sign.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + " 女士/先生 钧鉴 (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "147204")
                    {
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "    (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "174406")
                    {
                        // Community 174406 shows only the room sign, with no community name.
                        strXml.Append("<yqr>致：(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "176601")
                    {
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        // Any community not matched above gets the community name, customer name
                        // and room sign.
                        strXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    // Community 120502 prints an empty billing period. Others print the requested
                    // range as full dates.
                    if (strCommID == "120502")
                    {
                        strXml.Append("<fyqj></fyqj>");
                    }
                    else {
                        // fyqj shows the requested range, not the merged periods. The yyyy年MM月dd日
                        // format zero-pads months and days.
                        strXml.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }
                    // Field names are numbered from 1 within each page: fymc1, qj1, and so on.
                    // This holds whatever the row's position in the whole table.
                    for (int i = z * zrs; i < zk; i++)
                    {
                        // k counts the rows written on this page and ends equal to that count. It
                        // drives the slot numbers and the padding loop below.
                        k = k + 1;
                        strTmp = "fymc" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + System.Security.SecurityElement.Escape(dtbl.Rows[i]["fymc"].ToString()) + "</" + strTmp + ">");
                        strTmp = "qj" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["qj"].ToString() + "</" + strTmp + ">");
                        strTmp = "qd" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["qd"].ToString() + "</" + strTmp + ">");
                        strTmp = "zd" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["zd"].ToString() + "</" + strTmp + ">");
                        strTmp = "yl" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["yl"].ToString() + "</" + strTmp + ">");
                        // The dj element takes its value from the ddj column.
                        strTmp = "dj" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["ddj"].ToString() + "</" + strTmp + ">");
                        strTmp = "je" + k.ToString();
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["je"].ToString() + "</" + strTmp + ">");
                        strTmp = "znj" + k.ToString();
                        // Columns never set on a display row, such as znj on merged rows, hold
                        // DBNull and are written as empty elements.
                        strXml.Append("<" + strTmp + ">" + dtbl.Rows[i]["znj"].ToString() + "</" + strTmp + ">");

                        // Each row's je is parsed back from text and added to the running notice
                        // total.
                        deYNAmount += AppGlobal.StrToDec(dtbl.Rows[i]["je"].ToString());
                    }
                    // The enclosing row-count test guarantees rows, so iIsEmpty is 0 on every page
                    // built here.
                    if (dtbl.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to the page size are written as empty elements. This way
                    // every page carries the same set of fields, 1 to zrs.
                    for (int i = k + 1; i <= zrs; i++)
                    {
                        strTmp = "fymc" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "qj" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "qd" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "zd" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "yl" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "dj" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "je" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                        strTmp = "znj" + i.ToString();
                        strXml.Append("<" + strTmp + "></" + strTmp + ">");
                    }

                    DataTable dtbClear = null;
                    // The prepaid balance is taken from the first row of the customer's pre-cost
                    // account. Corporation 1213 reads it through the IsPrec variant. It is fetched
                    // again on every page.
                    if (strCorpID != "1213")
                    {
                        // The pre-cost account is looked up by community ID and customer ID, with
                        // 0 as the third argument. The room ID is not passed.
                        dtbClear = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        dtbClear = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    // Only PrecAmount of the first returned row is used.
                    if (dtbClear.Rows.Count > 0)
                    {
                        deDepositeAmount = AppGlobal.StrToDec(dtbClear.Rows[0]["PrecAmount"].ToString());
                    }
                    // Totals appear only on the last page, which is also the only page when there
                    // is one. The running total there equals the sum of all rows.
                    if (ye == 1)
                    {
                        decimal PAmount = 0;
                        // ljyj adds this notice's total to the prior arrears. Example: 320 + 80
                        // gives 400.
                        PAmount = deYNAmount + deFYDebtsAmount;
                        // The notice total goes unchanged into bcyj, xhbcyjxx, xhbcyjdx and
                        // bcyjdx.
                        strXml.Append("<bcyj>" + deYNAmount + "</bcyj>");
                        strXml.Append("<xhbcyjxx>" + deYNAmount + "</xhbcyjxx>");
                        strXml.Append("<xhbcyjdx>" + deYNAmount + "</xhbcyjdx>");
                        // tzje is the waiver sum over all fetched rows, qqqf the older arrears and
                        // yjye the prepaid balance.
                        strXml.Append("<tzje>" + deWaivAmount + "</tzje>");
                        strXml.Append("<bcyjdx>" + deYNAmount + "</bcyjdx>");
                        strXml.Append("<qqqf>" + deFYDebtsAmount + "</qqqf>");
                        strXml.Append("<ljyj>" + PAmount.ToString() + "</ljyj>");
                        strXml.Append("<yjye>" + deDepositeAmount + "</yjye>");
                        strXml.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // xqmc joins CorpName and the escaped inscription with a space.
                        strXml.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strFootReportContent) + "</xqmc>");
                        // nyr is the date the page is built, taken from the server clock through
                        // DateTime.Now.
                        strXml.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        strXml.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                    }
                    else
                    {
                        // With several pages, only the page whose number z + 1 equals ye carries
                        // totals. By then deYNAmount holds the sum of every page.
                        if (z + 1 == ye)
                        {
                            decimal PAmount = 0;
                            PAmount = deYNAmount + deFYDebtsAmount;
                            strXml.Append("<bcyj>" + deYNAmount + "</bcyj>");
                            strXml.Append("<xhbcyjxx>" + deYNAmount + "</xhbcyjxx>");
                            strXml.Append("<xhbcyjdx>" + deYNAmount + "</xhbcyjdx>");
                            strXml.Append("<tzje>" + deWaivAmount + "</tzje>");
                            strXml.Append("<bcyjdx>" + deYNAmount + "</bcyjdx>");
                            strXml.Append("<qqqf>" + deFYDebtsAmount + "</qqqf>");
                            strXml.Append("<ljyj>" + PAmount.ToString() + "</ljyj>");
                            strXml.Append("<yjye>" + deDepositeAmount + "</yjye>");
                            strXml.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXml.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strFootReportContent) + "</xqmc>");
                            strXml.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                        else
                        {
                            // On pages before the last, the total fields are empty and the footer
                            // leaves out CorpName.
                            strXml.Append("<bcyj>" + "" + "</bcyj>");
                            strXml.Append("<xhbcyjxx>" + "" + "</xhbcyjxx>");
                            strXml.Append("<xhbcyjdx>" + "" + "</xhbcyjdx>");
                            strXml.Append("<tzje>" + "" + "</tzje>");
                            strXml.Append("<bcyjdx>" + "" + "</bcyjdx>");
                            strXml.Append("<qqqf>" + "" + "</qqqf>");
                            strXml.Append("<ljyj>" + "" + "</ljyj>");
                            strXml.Append("<yjye>" + "" + "</yjye>");
                            strXml.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXml.Append("<xqmc>" + System.Security.SecurityElement.Escape(strFootReportContent) + "</xqmc>");
                            strXml.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                    }
                    strXml.Append("</ROW>");
                    dtFees.Dispose();

                    // A page is stored only when the notice total satisfies the requested
                    // comparison against deAmount. An empty or unknown symbol stores nothing.
                    // Since deAmount is a decimal, its text form is never empty, so only the
                    // symbol decides.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" are recognised, so "<" or "<=" fall to
                        // default and store nothing. Example: ">" with deAmount 0 stores every
                        // page of a notice totalling 420, and nothing for a total of 0.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deTotalAmount != deAmount)
                                {
                                    // Each qualifying page is inserted as a separate report record
                                    // under the same range, customer and room.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXml.ToString(), strFName.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deTotalAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXml.ToString(), strFName.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deTotalAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXml.ToString(), strFName.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deTotalAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXml.ToString(), strFName.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
