/*
 * Turns one customer's unpaid fee rows for one room into payment-notice pages and stores them
 * through InsertReportPayment. The first query loads rows due in the requested period. Each row
 * becomes a printable line in dtFees, or, when strIsComb is "1", each run of back-to-back rows
 * with the same keys becomes one summed line. A second query totals DebtsAmount due before the
 * period. dtFees is then cut into pages of ten lines (three for corp ID "1486"), and each page is
 * written as one ROW element with numbered slot tags. The last page carries the totals, and each
 * page is stored only if the strCompSymbol test on the full notice total passes.
 */
using System.Web.Services;
using System.Data;
using System.Text;
using System;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 物业收费类
        /// <summary>
        /// Only some arguments steer the output. IsProperty "2" turns off the IsProperty filter.
        /// iFeesDueDateType 2 also matches NewAccountsDuedate. strIsComb "1" merges rows. RoomState
        /// picks a room-state filter. strCompSymbol and deAmount decide whether pages are stored.
        /// strCommID and strCorpID pick text layouts and page size. FeesStateDate and FeesEndDate
        /// bound the query and are printed as the notice period.
        /// </summary>
        public void CrePaymentRepName_RoomXHCK(string LoginSQLConnStr, string strCustID, string strRoomID,
                                               string strCommID, string strCorpID, string FeesStateDate,
                                               string FeesEndDate, string PrintContent, string IsProperty,
                                               string strCostIDs, string CorpName, string CommName, string UserCode,
                                               string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState)
        {
            #region 变量
            // Set on every page before InsertReportPayment is called. Pages are only built when
            // dtFees has rows, so it is 0 on each call made here.
            int iIsEmpty;
            string strindex = "";//索引

            // Total of DebtsAmount for rows due before FeesStateDate. It stays 0 when that second
            // query returns nothing.
            decimal ScaCost = 0;
            // Filled with the WaivAmount sum of the period rows and printed as tzje on the page
            // that carries the totals.
            decimal NeedAmount = 0; //表外费用
            // The inscription text appended to xqmc on every page; middle pages print it without
            // CorpName.
            string tiaowen = strInscribeName;

            string Address = "";
            decimal CerAmount = 0;
            // Holds one row per printed line, so every page slot is read from here. The loop
            // stores CostName in fymc, period text in qj, and start and end degrees or dates in qd
            // and zd. It stores usage or area in yl, Price or StanAmount in ddj, the line amount
            // in je, and year and month text in nian and yue.
            DataTable dtFees = new DataTable();
            dtFees.Columns.Add("fymc", typeof(string));
            dtFees.Columns.Add("qj", typeof(string));
            dtFees.Columns.Add("qd", typeof(string));
            dtFees.Columns.Add("zd", typeof(string));
            dtFees.Columns.Add("yl", typeof(string));
            dtFees.Columns.Add("ddj", typeof(string));
            dtFees.Columns.Add("je", typeof(string));

            dtFees.Columns.Add("nian", typeof(string));
            dtFees.Columns.Add("yue", typeof(string));

            // CustID and RoomID are passed through StrToLong and back to text, so only that
            // number's text is joined into the filter string.
            string strSafeCustID = AppGlobal.StrToLong(strCustID).ToString();
            string strSafeRoomID = AppGlobal.StrToLong(strRoomID).ToString();
            // Single quotes are doubled because the dates are placed inside quoted SQL string
            // literals below. A null date becomes an empty string first.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // Every clause starts with "and", so strsql is a fragment of extra conditions handed
            // to the filter method, not a full statement.
            string strsql = " and IsCharge = 0 ";

            //初始化变量
            strsql = strsql + " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";
            //增加大于0的条件
            strsql += " and DebtsAmount > 0 ";

            //去除预计记录
            strsql += "  and isnull(IsPrec,0) = 0  ";

            // IsProperty "2" means no IsProperty condition. Any other value goes through StrToInt
            // and is compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strsql = strsql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // Everything except digits and commas is removed before the list goes into IN. For
            // example, "12, 15;x" becomes "12,15".
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strsql = strsql + " and CostID in ( " + System.Text.RegularExpressions.Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }

            // The due-date test is built apart from the rest so that its optional OR can be
            // wrapped in parentheses when it is appended. Without them, the OR would bypass every
            // other condition.
            string strsql2 = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";
            // Type 2 also accepts rows whose NewAccountsDuedate falls in the period, even if
            // AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                strsql2 = strsql2 + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }

            //根据类型查找房间状态
            if (RoomState != "")
            {
                // Values of 1000 and above filter RoomState on the remainder, so 1003 gives
                // RoomState = 3. Smaller values filter NowRoomState directly, so 5 gives
                // NowRoomState = 5. A value that converts to 0 adds no room filter.
                int iRoomState = AppGlobal.StrToInt(RoomState.ToString());
                if (iRoomState != 0)
                {
                    if (iRoomState >= 1000)
                    {
                        iRoomState = iRoomState % 1000;    //求余数
                        strsql = strsql + " and RoomState = " + iRoomState.ToString() + " ";
                    }
                    else
                    {
                        strsql = strsql + " and NowRoomState = " + iRoomState.ToString() + " ";
                    }
                }
            }

            //获取付款期限时间。
            strsql = strsql + " and (" + strsql2 + ")";

            // The period rows, in the order the filter method returns them. The merge logic
            // compares each row only with the one after it, so that order decides which rows can
            // merge.
            DataTable dtyufei = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strsql);
            // When no rows match, dtFees stays empty and no page is built or stored, though the
            // arrears query still runs.
            if (dtyufei.Rows.Count > 0)
            {
                string strCostName = "";
                string FeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string MeterNum1 = "";
                string strStanMemo = "";
                string strFeesMemo = "";
                long ilCostID, ilCustID, ilRoomID, ilHandID, ilIncidentID, ilLeaseContID, ilContID;
                long ilbCostID, ilbCustID, ilbRoomID, ilbHandID, ilbIncidentID, ilbLeaseContID, ilbContID;
                decimal decPerStanAmount = 0, decdbPerStanAmount = 0, decdPerStanAmount = 0, deDueAmount = 0;
                string StrMeterSign = "";
                // Merge run state, kept across iterations: strDueDate1 holds the first start date
                // of the current run, strPrinPriod2 the latest end date, strMeterNum1 and
                // strMeterNum2 the first start degree and latest end degree, and decTemp the
                // summed amount. All are cleared each time a merged line is written.
                string strDueDate1 = "";
                string strQJQStr = "";
                decimal WaivAmounttemp = 0;
                string strStartDegree = "";
                string strEndDegre = "";
                string strbMeterSign = "";
                string strbFeesStateDate = "";
                string strbFeesEndDate = "";

                string strPrinPriod2 = "";
                string strMeterNum1 = "";
                string strMeterNum2 = "";
                decimal decTemp = 0;

                #region 合并缴费通知单
                int iRowCount = dtyufei.Rows.Count;
                int iIndex = 0;

                // With one row there is nothing to merge with, so the plain one-line-per-row path
                // is used.
                if (dtyufei.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // NeedAmount is summed over all period rows before any merging, so it does not
                // depend on how lines are grouped.
                for (int i = 0; i < dtyufei.Rows.Count; i++)
                {
                    NeedAmount = NeedAmount + AppGlobal.StrToDec(dtyufei.Rows[i]["WaivAmount"].ToString());
                }
                foreach (DataRow dbrow in dtyufei.Rows)
                {
                    // These keys, together with MeterSign and PerStanAmount, must all match the
                    // next row's values before two rows can merge.
                    ilCostID = AppGlobal.StrToLong(dbrow["CostID"].ToString());
                    ilCustID = AppGlobal.StrToLong(dbrow["CustID"].ToString());
                    ilRoomID = AppGlobal.StrToLong(dbrow["RoomID"].ToString());
                    ilHandID = AppGlobal.StrToLong(dbrow["HandID"].ToString());
                    ilIncidentID = AppGlobal.StrToLong(dbrow["IncidentID"].ToString());
                    ilLeaseContID = AppGlobal.StrToLong(dbrow["LeaseContID"].ToString());
                    ilContID = AppGlobal.StrToLong(dbrow["ContID"].ToString());

                    decPerStanAmount = AppGlobal.StrToDec(dbrow["PerStanAmount"].ToString());
                    StrMeterSign = dbrow["MeterSign"].ToString();
                    strStanMemo = dbrow["StanMemo"].ToString();
                    strFeesMemo = dbrow["FeesMemo"].ToString();

                    // Address and CostName are overwritten on each row. The page header uses the
                    // Address of the last row read.
                    Address = dbrow["Address"].ToString();
                    strCostName = dbrow["CostName"].ToString();
                    FeesDueDate = dbrow["FeesDueDate"].ToString();
                    // Dates pass through StrDateToDate here and are parsed again with StrToDate
                    // wherever they are compared or formatted.
                    strFeesStateDate = AppGlobal.StrDateToDate(dbrow["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dbrow["FeesEndDate"].ToString());
                    // StanMemo carries keyed values read by GetStanMemoValue. StartDegree,
                    // EndDegree and Dosage are used for metered fees, and Num, Price and
                    // StanAmount are used below.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegre = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    MeterNum1 = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    // strQJQStr defaults to the due date's year and month. When FeesDueDate is
                    // empty it keeps the text from an earlier row, because the variable lives
                    // outside the loop.
                    if (FeesDueDate != "")
                    {
                        DateTime FeesDueDateTemp = AppGlobal.StrToDate(FeesDueDate);
                        strQJQStr = FeesDueDateTemp.ToString("yyyy年MM月");
                    }


                    // The row's DueAmount is the line amount. It is added to decTemp when merging,
                    // or written directly to je on the plain path.
                    deDueAmount = AppGlobal.StrToDec(dbrow["DueAmount"].ToString());
                    CerAmount = CerAmount + deDueAmount;

                    decimal decdDueAmount = 0;
                    decdDueAmount = deDueAmount;

                    //***最重要的部分。赋值为下一条数据
                    if (strIsComb == "1")
                    {
                        #region 合并代码

                        //检索是否是下一条可以合并的记录
                        iIndex = iIndex + 1;
                        // iIndex moves in step with the loop, so row i is compared with row i+1.
                        // After the last row it wraps to row 0, but the last row never merges
                        // with it, so its line is always written.
                        if (iIndex >= iRowCount)
                        {
                            iIndex = 0;
                        }
                        // drb is the row after the current one, or row 0 after the wrap.
                        DataRow drb = dtyufei.Rows[iIndex];
                        ilbCostID = AppGlobal.StrToLong(drb["CostID"].ToString());
                        ilbCustID = AppGlobal.StrToLong(drb["CustID"].ToString());
                        ilbRoomID = AppGlobal.StrToLong(drb["RoomID"].ToString());
                        ilbHandID = AppGlobal.StrToLong(drb["HandID"].ToString());
                        ilbIncidentID = AppGlobal.StrToLong(drb["IncidentID"].ToString());
                        ilbLeaseContID = AppGlobal.StrToLong(drb["LeaseContID"].ToString());
                        ilbContID = AppGlobal.StrToLong(drb["ContID"].ToString());

                        decdbPerStanAmount = AppGlobal.StrToDec(drb["PerStanAmount"].ToString());
                        strbMeterSign = drb["MeterSign"].ToString();
                        strbFeesStateDate = AppGlobal.StrDateToDate(drb["FeesStateDate"].ToString());
                        strbFeesEndDate = AppGlobal.StrDateToDate(drb["FeesEndDate"].ToString());

                        // The iIndex != 0 test stops the last row from merging with row 0. Every
                        // key, the meter sign and PerStanAmount must match exactly; any difference
                        // sends the row to the flush branch below.
                        if (iIndex != 0 && ilbCostID == ilCostID && ilbCustID == ilCustID && ilbRoomID == ilRoomID && ilbHandID == ilHandID && strbMeterSign == StrMeterSign
                                && ilIncidentID == ilbIncidentID && ilLeaseContID == ilbLeaseContID && ilContID == ilbContID
                                && decPerStanAmount == decdbPerStanAmount)
                        {
                            // Both meter and non-meter rows use the same run test. They differ
                            // only in how the written line fills its columns.
                            if (StrMeterSign == "")
                            {
                                // Periods count as back to back when the next row starts on the
                                // same day this one ends or on the following day. For example, a
                                // month ending on the 31st followed by one starting on the 1st of
                                // the next month keeps the run open.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strbFeesStateDate) ||
                                    AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strbFeesStateDate))//开始时间等于结束时间
                                {
                                    // The row is added to the run and nothing is written yet. Only
                                    // the first start date and first start degree are kept, while
                                    // the end values move forward.
                                    if (strDueDate1 == "") strDueDate1 = strFeesStateDate;
                                    strPrinPriod2 = strFeesEndDate;
                                    if (strMeterNum1 == "") strMeterNum1 = strStartDegree;
                                    strMeterNum2 = strEndDegre;
                                    decTemp = decTemp + decdDueAmount;
                                }
                                else
                                {
                                    // The keys match but the periods do not touch, so this row
                                    // closes the run. It is added to the totals and one line is
                                    // written for the whole run.
                                    if (strDueDate1 == "") strDueDate1 = strFeesStateDate;
                                    strPrinPriod2 = strFeesEndDate;
                                    if (strMeterNum1 == "") strMeterNum1 = strStartDegree;
                                    strMeterNum2 = strEndDegre;
                                    WaivAmounttemp = WaivAmounttemp + decdPerStanAmount;
                                    decTemp = decTemp + decdDueAmount;
                                    DataRow dtFeesDetailrow = dtFees.NewRow();
                                    dtFeesDetailrow["fymc"] = strCostName;
                                    //生成期间
                                    if (strDueDate1 != "")
                                    {
                                        // The period text is built from the run's first start and
                                        // last end, with two-digit years and unpadded month and
                                        // day. For non-meter rows the corp-specific text below
                                        // replaces it.
                                        strQJQStr = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月"
                                                    + AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日  至" + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                    AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                    }
                                    dtFeesDetailrow["qj"] = strQJQStr;
                                    // The year and month come from this row's FeesDueDate. Only
                                    // the corp "1241" layout below replaces them with values from
                                    // the run's start date.
                                    dtFeesDetailrow["nian"] = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年");
                                    dtFeesDetailrow["yue"] = AppGlobal.StrToDate(FeesDueDate).ToString("MM月");
                                    if (StrMeterSign != "")
                                    {
                                        dtFeesDetailrow["qj"] = strDueDate1 + "-" + strPrinPriod2;
                                        dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                        dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                        dtFeesDetailrow["qd"] = strMeterNum1;
                                        dtFeesDetailrow["zd"] = strMeterNum2;
                                        dtFeesDetailrow["yl"] = (AppGlobal.StrToDec(strMeterNum2) - AppGlobal.StrToDec(strMeterNum1)).ToString();
                                        dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For non-meter lines, qd and zd carry the run's start and
                                        // end dates instead of meter degrees.
                                        dtFeesDetailrow["qd"] = strDueDate1;
                                        dtFeesDetailrow["zd"] = strPrinPriod2;
                                        // Outside corp "1241", the period becomes "yy.M.d-yy.M.d"
                                        // whichever way CompDateMonth compares.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() +
                                                                        "-" + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "." + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "";
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() +
                                                                        "-" + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "." + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "";
                                            }
                                        }
                                        else
                                        {
                                            // Corp "1241" prints whole years. When CompDateMonth
                                            // is positive it shows start and end year and month;
                                            // otherwise it shows the start year with the end
                                            // month.
                                            if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString() + "年" +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() +
                                                                        "月 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString() + "年" +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月";
                                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString() + "年" + AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月";
                                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                            }
                                        }

                                        // Num is shown with "㎡" appended, except for community
                                        // "100022", where yl is blanked. An empty Num leaves yl
                                        // unset on this line.
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                dtFeesDetailrow["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["yl"] = "";
                                            }
                                        }

                                        dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    // je holds the summed DueAmount of every row in the run. For
                                    // example, two rows of 100 and 120 merged into one line give
                                    // 220.
                                    dtFeesDetailrow["je"] = decTemp.ToString();
                                    dtFees.Rows.Add(dtFeesDetailrow);
                                    dtFees.AcceptChanges();
                                    // Clearing the run state makes the next row start a new run.
                                    strDueDate1 = "";
                                    strPrinPriod2 = "";
                                    strMeterNum1 = "";
                                    strMeterNum2 = "";
                                    decTemp = 0;
                                }
                            }
                            else
                            {
                                // The same run test for metered rows. The line written here shows
                                // meter degrees and usage.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strbFeesStateDate) ||
                                    AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strbFeesStateDate))//开始时间等于结束时间
                                {
                                    if (strDueDate1 == "") strDueDate1 = strFeesStateDate;
                                    strPrinPriod2 = strFeesEndDate;
                                    if (strMeterNum1 == "") strMeterNum1 = strStartDegree;
                                    strMeterNum2 = strEndDegre;
                                    decTemp = decTemp + decdDueAmount;
                                }
                                else
                                {
                                    if (strDueDate1 == "") strDueDate1 = strFeesStateDate;
                                    strPrinPriod2 = strFeesEndDate;
                                    if (strMeterNum1 == "") strMeterNum1 = strStartDegree;
                                    strMeterNum2 = strEndDegre;
                                    WaivAmounttemp = WaivAmounttemp + decdPerStanAmount;
                                    decTemp = decTemp + decdDueAmount;
                                    DataRow dtFeesDetailrow = dtFees.NewRow();
                                    dtFeesDetailrow["fymc"] = strCostName;
                                    //生成期间
                                    if (strDueDate1 != "")
                                    {
                                        // This variant separates the two dates with " - " rather
                                        // than "  至".
                                        strQJQStr = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月"
                                                    + AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                    AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                    }
                                    dtFeesDetailrow["qj"] = strQJQStr;
                                    dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                    dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                    if (StrMeterSign != "")
                                    {
                                        dtFeesDetailrow["qd"] = strMeterNum1;
                                        dtFeesDetailrow["zd"] = strMeterNum2;
                                        // Usage is the last end degree minus the first start
                                        // degree of the run. For example, 120.5 − 100 gives 20.5
                                        // for a run of two readings.
                                        dtFeesDetailrow["yl"] = (AppGlobal.StrToDec(strMeterNum2) - AppGlobal.StrToDec(strMeterNum1)).ToString();
                                        dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        dtFeesDetailrow["qd"] = strDueDate1;
                                        dtFeesDetailrow["zd"] = strPrinPriod2;
                                        // The corp-specific period layout for this line.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() +
                                                                        "-" + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "." + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "";
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "." +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() +
                                                                        "-" + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "." +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "." + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "";
                                            }
                                        }
                                        else
                                        {
                                            // For corp "1241" both arms print the full "yy年M月d日 -
                                            // yy年M月d日" range from the run's first start to last
                                            // end.
                                            if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                            }
                                        }

                                        // This applies the same Num and "100022" rule as the
                                        // non-meter branch.
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                dtFeesDetailrow["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dtFeesDetailrow["yl"] = "";
                                            }
                                        }
                                        dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    // Writing the line and clearing the state ends this run.
                                    dtFeesDetailrow["je"] = decTemp.ToString();
                                    dtFees.Rows.Add(dtFeesDetailrow);
                                    dtFees.AcceptChanges();
                                    strDueDate1 = "";
                                    strPrinPriod2 = "";
                                    strMeterNum1 = "";
                                    strMeterNum2 = "";
                                    decTemp = 0;
                                }
                            }
                        }
                        else
                        {
                            // Reached when the next row differs in some key, or when the next
                            // index wrapped to row 0. This row is added to any open run and one
                            // line is written. For example, three contiguous monthly rows of 100
                            // with the same keys give a single line of 300: rows 0 and 1
                            // accumulate, and row 2 flushes here because its next index is 0.
                            if (strDueDate1 == "")
                                strDueDate1 = strFeesStateDate;

                            strPrinPriod2 = strFeesEndDate;
                            decTemp = decTemp + decdDueAmount;
                            if (strMeterNum1 == "") strMeterNum1 = strStartDegree;
                            strMeterNum2 = strEndDegre;
                            DataRow dtFeesDetailrow = dtFees.NewRow();
                            dtFeesDetailrow["fymc"] = strCostName;
                            //生成期间
                            if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                            {
                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                            }
                            else
                            {
                                dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                        AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                        AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                        AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                            }
                            // For metered lines, qd and zd are the first and last degrees, and yl
                            // is their difference.
                            if (StrMeterSign != "")
                            {
                                dtFeesDetailrow["qd"] = strMeterNum1;
                                dtFeesDetailrow["zd"] = strMeterNum2;
                                dtFeesDetailrow["yl"] = (AppGlobal.StrToDec(strMeterNum2) - AppGlobal.StrToDec(strMeterNum1)).ToString();
                                dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                dtFeesDetailrow["qd"] = strDueDate1;
                                dtFeesDetailrow["zd"] = strPrinPriod2;
                                // Outside corp "1241", the period text is replaced with year-month
                                // only. When CompDateMonth is positive it shows both ends;
                                // otherwise it shows the start year and the end month, so a
                                // single-month run prints as one month.
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                    {
                                        dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strDueDate1).Month.ToString() +
                                                                "月 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月";
                                    }
                                    else
                                    {
                                        dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月";
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strDueDate1, strPrinPriod2) > 0)
                                    {
                                        dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                                AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                        dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                        dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                    }
                                    else
                                    {
                                        dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strDueDate1).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strDueDate1).Month.ToString() + "月" +
                                                                AppGlobal.StrToDate(strDueDate1).Day.ToString() + "日 - " + AppGlobal.StrToDate(strPrinPriod2).Year.ToString().Substring(2, 2) + "年" +
                                                                AppGlobal.StrToDate(strPrinPriod2).Month.ToString() + "月" + AppGlobal.StrToDate(strPrinPriod2).Day.ToString() + "日";
                                        dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strDueDate1).ToString("yyyy年");
                                        dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strDueDate1).ToString("MM月");
                                    }
                                }
                                // Unlike the merge branches, an empty Num here sets yl to an empty
                                // string.
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        dtFeesDetailrow["yl"] = strNum;
                                    }
                                    else
                                    {
                                        dtFeesDetailrow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    dtFeesDetailrow["yl"] = "";
                                }

                                dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            dtFeesDetailrow["je"] = decTemp.ToString();
                            dtFees.Rows.Add(dtFeesDetailrow);
                            dtFees.AcceptChanges();
                            strDueDate1 = "";
                            strPrinPriod2 = "";
                            strMeterNum1 = "";
                            strMeterNum2 = "";
                            decTemp = 0;
                            // WaivAmounttemp is reset only on this path, not in the other two
                            // flush branches.
                            WaivAmounttemp = 0;
                        }
                        // After each row, strPrinPriod2 holds that row's end date. Each branch
                        // assigns it again before reading it.
                        strPrinPriod2 = strFeesEndDate;

                        // The next-row values are cleared; they are reread from drb on every
                        // iteration.
                        ilbCostID = 0;
                        ilbCustID = 0;
                        ilbRoomID = 0;
                        ilbHandID = 0;
                        strbMeterSign = "";
                        strbFeesStateDate = "";
                        strbFeesEndDate = "";
                        #endregion
                    }
                    else
                    {
                        #region 正常代码
                        // Without merging, each period row becomes exactly one line, with je set
                        // to its own DueAmount.
                        DataRow dtFeesDetailrow = dtFees.NewRow();
                        dtFeesDetailrow["fymc"] = strCostName;

                        //生成期间
                        if (strFeesEndDate != "")
                        {
                            // The period shows this row's own start and end dates. Both arms of
                            // the strFeesEndDate test build the same text.
                            strQJQStr = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月"
                                        + AppGlobal.StrToDate(strFeesStateDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" +
                                        AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesEndDate).Day.ToString() + "日";
                            dtFeesDetailrow["qj"] = strQJQStr;
                            dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strFeesStateDate).ToString("yyyy年");
                            dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strFeesStateDate).ToString("MM月");
                        }
                        else
                        {
                            strQJQStr = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月"
                                        + AppGlobal.StrToDate(strFeesStateDate).Day.ToString() + "日 - " + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" +
                                        AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月" + AppGlobal.StrToDate(strFeesEndDate).Day.ToString() + "日";
                            dtFeesDetailrow["qj"] = strQJQStr;
                            dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strFeesStateDate).ToString("yyyy年");
                            dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strFeesStateDate).ToString("MM月");
                        }
                        if (StrMeterSign != "")
                        {
                            // Metered rows take usage directly from the Dosage value in StanMemo
                            // instead of subtracting degrees.
                            dtFeesDetailrow["qd"] = strStartDegree;
                            dtFeesDetailrow["zd"] = strEndDegre;
                            dtFeesDetailrow["yl"] = MeterNum1;
                            dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            dtFeesDetailrow["qd"] = strFeesStateDate;
                            dtFeesDetailrow["zd"] = strFeesEndDate;
                            // For non-meter rows the period is replaced with the start year and
                            // end month only. For example, a row running from one January to the
                            // next December prints the first year's two digits with 12月.
                            dtFeesDetailrow["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            dtFeesDetailrow["nian"] = AppGlobal.StrToDate(strFeesStateDate).ToString("yyyy年");
                            dtFeesDetailrow["yue"] = AppGlobal.StrToDate(strFeesStateDate).ToString("MM月");

                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    dtFeesDetailrow["yl"] = strNum;
                                }
                                else
                                {
                                    dtFeesDetailrow["yl"] = "";
                                }
                            }
                            else
                            {
                                dtFeesDetailrow["yl"] = "";
                            }
                            dtFeesDetailrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }

                        // The row's own DueAmount, with no accumulation.
                        dtFeesDetailrow["je"] = deDueAmount.ToString();
                        dtFees.Rows.Add(dtFeesDetailrow);
                        dtFees.AcceptChanges();
                        #endregion
                    }
                }
                #endregion
            }

            //处理跨期费用
            strsql = " and IsCharge = 0 ";

            //初始化变量
            strsql = strsql + " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";
            //增加大于0的条件
            strsql += " and DebtsAmount > 0 ";
            // The second query keeps only the customer, room, IsCharge, DebtsAmount and IsPrec
            // conditions. It takes rows due strictly before the requested start, and no
            // IsProperty, CostID, room-state or NewAccountsDuedate condition is added.
            strsql = strsql + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            //去除预计记录
            strsql += "  and isnull(IsPrec,0) = 0  ";

            // The filter text travels to the query inside the table object's SQLEx, which is
            // passed by reference.
            DBComTables.Charges.TbHSPRFees dbFees = new DBComTables.Charges.TbHSPRFees();
            dbFees.SQLEx = strsql;
            DataTable dtyufei1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref dbFees);
            if (dtyufei1.Rows.Count > 0)
            {
                for (int i = 0; i < dtyufei1.Rows.Count; i++)
                {
                    // ScaCost is the total DebtsAmount of those earlier rows. It is printed as qqqf
                    // and added to the notice total on the last page.
                    ScaCost = ScaCost + AppGlobal.StrToDec(dtyufei1.Rows[i]["DebtsAmount"].ToString());
                }
            }

            //每一页ROW的数量
            int iRowRecord = 10;
            // Corp "1486" uses three slots per page. Both the filled and the padded slot tags then
            // stop at 3.
            if (strCorpID == "1486")
            {
                iRowRecord = 3;
            }
            if (dtFees.Rows.Count > 0)
            {
                //共多少页
                int iprinTable = 0;

                // This is a ceiling division. For example, 23 lines at 10 per page give 23 % 10 =
                // 3, so 23 / 10 + 1 = 3 pages, and exactly 20 lines give 2 pages.
                if (dtFees.Rows.Count % iRowRecord == 0)
                {
                    iprinTable = dtFees.Rows.Count / iRowRecord;
                }
                else
                {
                    iprinTable = dtFees.Rows.Count / iRowRecord + 1;
                }

                // decAll is declared outside the page loop, so it is a running total. On page j it
                // covers all lines up to the end of that page. The last page therefore shows the
                // total of every line. Each page's insert check compares decFeesAll, the total of
                // every line on the notice.
                decimal decAll = 0;
                decimal decFeesAll = 0;
                foreach (DataRow drAll in dtFees.Rows)
                {
                    decFeesAll += AppGlobal.StrToDec(drAll["je"].ToString());
                }
                for (int j = 0; j < iprinTable; j++)
                {

                    int index = (j + 1) * iRowRecord;
                    int jj = 0;
                    // Each page gets its own ROW document. strPicData is passed to the insert as
                    // it stands.
                    StringBuilder StrXmlData = new StringBuilder("");
                    StringBuilder strPicData = new StringBuilder("");
                    decimal decPrec = 0;
                    if (index > dtFees.Rows.Count)
                    {
                        index = dtFees.Rows.Count;
                    }
                    StrXmlData.Append("<ROW>");
                    // Free text taken from the database is escaped before it goes between tags.
                    StrXmlData.Append("<dz>" + System.Security.SecurityElement.Escape(Address) + "</dz>");

                    // The recipient line depends on strCommID, and its names come from the first
                    // period row, which always exists when dtFees has lines. strCommID needs at
                    // least four characters here, or Substring throws.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                    }
                    else if (strCommID == "128001" || strCommID == "119601")
                    {
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "126201")
                    {
                        // This layout adds the first character of RoomSign after the bracketed
                        // room sign. An empty RoomSign would make Substring throw.
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                    }
                    else if (strCommID == "147304")
                    {
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                    }
                    else if (strCommID == "127501")
                    {
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["CustName"].ToString()) + " 女士/先生 钧鉴 (" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "100001" || strCommID == "100002" || strCommID == "100003" || strCommID == "100004")
                    {
                        // These four communities get the customer name alone, with the room sign
                        // in its own RoomSign tag instead of inside yqr.
                        StrXmlData.Append("<yqr>" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["CustName"].ToString()) + "</yqr>");
                        StrXmlData.Append("<RoomSign>" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                    }
                    else
                    {
                        StrXmlData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtyufei.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }

                    // Community "120502" prints an empty period. All others print the requested
                    // FeesStateDate to FeesEndDate in full date form.
                    if (strCommID == "120502")
                    {
                        StrXmlData.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        StrXmlData.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }

                    // Slot tags are numbered from 1 within the page, for example fymc1..fymc10.
                    // The XML key is "dj" while the table column is "ddj". The fee name is
                    // escaped; the other values are dates and numbers.
                    for (int k = j * iRowRecord; k < index; k++)
                    {
                        jj++;
                        strindex = "fymc" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + System.Security.SecurityElement.Escape(dtFees.Rows[k]["fymc"].ToString()) + "</" + strindex + ">");
                        strindex = "qj" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["qj"].ToString() + "</" + strindex + ">");

                        strindex = "nian" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["nian"].ToString() + "</" + strindex + ">");
                        strindex = "yue" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["yue"].ToString() + "</" + strindex + ">");

                        strindex = "qd" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["qd"].ToString() + "</" + strindex + ">");
                        strindex = "zd" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["zd"].ToString() + "</" + strindex + ">");
                        strindex = "yl" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["yl"].ToString() + "</" + strindex + ">");
                        strindex = "dj" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["ddj"].ToString() + "</" + strindex + ">");
                        strindex = "je" + jj.ToString();
                        StrXmlData.Append("<" + strindex + ">" + dtFees.Rows[k]["je"].ToString() + "</" + strindex + ">");
                        // decAll is summed from je as the slots are written, which is why the last
                        // page's value covers every line.
                        decAll += AppGlobal.StrToDec(dtFees.Rows[k]["je"].ToString());
                    }
                    if (dtFees.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to the page size are written as empty tags so the page
                    // always has a full set. nian and yue slots are not padded.
                    for (int k = jj + 1; k <= iRowRecord; k++)
                    {
                        strindex = "fymc" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "qj" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "qd" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "zd" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "yl" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "dj" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                        strindex = "je" + k.ToString();
                        StrXmlData.Append("<" + strindex + "></" + strindex + ">");
                    }
                    DataTable dsCustInfo = null;
                    // The prepaid balance is read again for every page. Corp "1213" uses the
                    // IsPrec variant of the lookup; all others use the plain one.
                    if (strCorpID != "1213")
                    {

                        dsCustInfo = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        dsCustInfo = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    // Only the first returned row's PrecAmount is used, printed as yjye. With no
                    // rows, yjye prints 0.
                    if (dsCustInfo.Rows.Count > 0)
                    {
                        decPrec = AppGlobal.StrToDec(dsCustInfo.Rows[0]["PrecAmount"].ToString());
                    }
                    // A single-page notice gets every total tag, including xhbcyjzj, which the
                    // last page of a longer notice does not write.
                    if (iprinTable == 1)
                    {
                        decimal decsumall = 0;
                        // ljyj adds the earlier arrears to the lines' total. For example, lines
                        // totalling 300 with ScaCost of 50 give 350.
                        decsumall = decAll + ScaCost;
                        StrXmlData.Append("<bcyj>" + decAll + "</bcyj>");
                        StrXmlData.Append("<xhbcyjxx>" + decAll + "</xhbcyjxx>");
                        StrXmlData.Append("<xhbcyjzj>" + decAll + "</xhbcyjzj>");
                        StrXmlData.Append("<xhbcyjdx>" + decAll + "</xhbcyjdx>");
                        StrXmlData.Append("<tzje>" + NeedAmount + "</tzje>");
                        StrXmlData.Append("<bcyjdx>" + decAll + "</bcyjdx>");
                        StrXmlData.Append("<qqqf>" + ScaCost + "</qqqf>");
                        StrXmlData.Append("<ljyj>" + decsumall.ToString() + "</ljyj>");
                        StrXmlData.Append("<yjye>" + decPrec + "</yjye>");
                        StrXmlData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        StrXmlData.Append("<xqmc>" + CorpName + " " + tiaowen + "</xqmc>");
                        StrXmlData.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                    }
                    else
                    {
                        // On a multi-page notice only the last page carries totals. At that point
                        // decAll has summed every line.
                        if (j + 1 == iprinTable)
                        {
                            decimal decsumall = 0;
                            decsumall = decAll + ScaCost;
                            StrXmlData.Append("<bcyj>" + decAll + "</bcyj>");
                            StrXmlData.Append("<xhbcyjxx>" + decAll + "</xhbcyjxx>");
                            StrXmlData.Append("<xhbcyjdx>" + decAll + "</xhbcyjdx>");
                            StrXmlData.Append("<tzje>" + NeedAmount + "</tzje>");
                            StrXmlData.Append("<bcyjdx>" + decAll + "</bcyjdx>");
                            StrXmlData.Append("<qqqf>" + ScaCost + "</qqqf>");
                            StrXmlData.Append("<ljyj>" + decsumall.ToString() + "</ljyj>");
                            StrXmlData.Append("<yjye>" + decPrec + "</yjye>");
                            StrXmlData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            StrXmlData.Append("<xqmc>" + CorpName + " " + tiaowen + "</xqmc>");
                            StrXmlData.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                        else
                        {
                            // Middle pages keep the total tags empty so each page has the same set
                            // of elements. xqmc holds the inscription without CorpName.
                            StrXmlData.Append("<bcyj></bcyj>");
                            StrXmlData.Append("<xhbcyjxx></xhbcyjxx>");
                            StrXmlData.Append("<xhbcyjdx></xhbcyjdx>");
                            StrXmlData.Append("<tzje></tzje>");
                            StrXmlData.Append("<bcyjdx></bcyjdx>");
                            StrXmlData.Append("<qqqf></qqqf>");
                            StrXmlData.Append("<ljyj></ljyj>");
                            StrXmlData.Append("<yjye></yjye>");
                            StrXmlData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            StrXmlData.Append("<xqmc>" + tiaowen + "</xqmc>");
                            StrXmlData.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                    }
                    StrXmlData.Append("</ROW>");
                    dtyufei.Dispose();
                    // The page is stored only when a comparison symbol is supplied and the full
                    // total satisfies it against deAmount. Any symbol other than the four listed
                    // stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // Uses the full notice total, so every page of a multi-page
                                // notice is checked against the same sum.
                                if (decFeesAll != deAmount)
                                {
                                    //执行插入
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StrXmlData.ToString(),
                                                        strPicData.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // Stores the page when the full total is at least deAmount.
                            case ">=":
                                if (decFeesAll >= deAmount)
                                {
                                    //执行插入
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StrXmlData.ToString(),
                                                        strPicData.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // The test is strict: a total equal to deAmount is not stored here.
                            case ">":
                                if (decFeesAll > deAmount)
                                {
                                    //执行插入
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StrXmlData.ToString(),
                                                        strPicData.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // This stores the page only when the full total exactly equals
                            // deAmount. For example, a total of 350 with deAmount 350 is stored.
                            case "=":
                                if (decFeesAll == deAmount)
                                {
                                    //执行插入
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StrXmlData.ToString(),
                                                        strPicData.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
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
