/*
 * Builds a payment notice for one customer and room and saves it page by page through
 * InsertReportPayment. It selects unpaid fee rows whose due date falls in the requested window,
 * using a SQL condition string built here and run through TWBusinRule. Each fee row becomes a
 * notice line in dtDataSource. When combining is on, neighbouring rows with the same IDs,
 * MeterSign and PerStanAmount and touching periods are folded into one line. A second query sums
 * the debts due before the window, and a third reads the prepaid balance. The lines are cut into
 * pages of seven slots, and only the last page carries the totals.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Newtonsoft.Json;
using System.Text;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using BusinessRule;
using DBComTables.Charges;
using Dapper;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region 账款通知单
        /// <summary>
        /// 账款通知单
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="FeesEndDate"></param>
        /// <param name="PrintContent"></param>
        /// <param name="CorpName"></param>
        /// <param name="CommName"></param>
        /// <param name="UserCode"></param>
        /// <param name="strInscribeName"></param>
        public void CrePaymentRepName_Room1204(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
                                                        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            int iIsEmpty = 0;
            // strCol is scratch space for the numbered tag names (fymc1 … je7) built in the paging
            // loop.
            string strCol = "";
            decimal deQqqf;
            deQqqf = 0;
            string strInscribe = strInscribeName;
            // Doubling single quotes lets the raw date text sit inside the '...' literals of the
            // filter strings. A null date becomes an empty literal.
            string strSqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSqlEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // 收费账单表
            DataTable dtDataSource = new DataTable();
            // Each row here is one printed line. fymc gets the cost name, qj a period label, qd/zd
            // start and end (meter degrees or fee dates), yl a usage or area text, ddj a unit
            // price from StanMemo, and je the amount.
            dtDataSource.Columns.Add("fymc", typeof(string));
            dtDataSource.Columns.Add("qj", typeof(string));
            dtDataSource.Columns.Add("qd", typeof(string));
            dtDataSource.Columns.Add("zd", typeof(string));
            dtDataSource.Columns.Add("yl", typeof(string));
            dtDataSource.Columns.Add("ddj", typeof(string));
            dtDataSource.Columns.Add("je", typeof(string));

            //权限处理
            string tmpAuthority = " and IsCharge = 0 ";
            // Both IDs pass through StrToLong and back to text, so only a number is placed in the
            // condition.
            tmpAuthority += " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";

            // Only rows that still owe money and have IsPrec 0 or NULL are listed on the notice.
            tmpAuthority += " and DebtsAmount > 0 ";
            tmpAuthority += "  and isnull(IsPrec,0) = 0  ";

            // IsProperty "2" leaves the property filter off. Any other value is turned into an int
            // by StrToInt and matched against isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                tmpAuthority += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " ";
            }

            // Every character except digits and commas is removed from the ID list before it goes
            // into the IN clause. An empty or null list adds no cost filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                tmpAuthority += " and CostID in ( " + Regex.Replace(strCostIDs, "[^0-9,]", "") + ")";
            }

            // Both ends are inclusive because of SQL BETWEEN.
            string tmpFeesDate = "AccountsDueDate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "'";
            // Type 2 also accepts rows whose NewAccountsDuedate is in the window, as an OR
            // alternative.
            if (iFeesDueDateType == 2)
            {
                tmpFeesDate = tmpFeesDate + " or NewAccountsDuedate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "' ";
            }

            // The parentheses keep the OR from type 2 inside the date test. Without them,
            // NewAccountsDuedate rows would escape the customer, room and debt conditions.
            tmpAuthority = tmpAuthority + " and (" + tmpFeesDate + ")";
            // The order of these rows matters in combine mode. Merging only compares a row with
            // the one right after it, so matching rows must be adjacent to fold together.
            DataTable dtFees = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(tmpAuthority);
            if (dtFees.Rows.Count > 0)
            {
                string strCostNameold = "";//当前费用名称
                string strFeesDueDateold = "";//费用实际结算日期
                string strstrFeesStateDateold = "";//费用实际开始日期
                string strstrFeesEndDateold = "";//费用实际结束日期
                string StartDegreeold = "";//开始读数
                string EndDegreeold = "";//结束读数
                string Dosageold = "";//电量

                //读取当前行记录
                long iCostID = 0;
                long iCustID = 0;
                long iRoomID = 0;
                long iHandID = 0;
                long iIncidentID = 0;
                long iLeaseContID = 0;
                long iContID = 0;

                string strMeterSignold = "";
                decimal deOldPerStanAmount;
                deOldPerStanAmount = 0;

                string strRangeLabel = "";
                string strStanMemo = "";

                decimal deDueAmount;
                deDueAmount = 0;
                decimal deRowAmount;
                deRowAmount = 0;

                // 下一行记录
                long iCostIDoldlongint = 0;
                long iCustIDoldlongint = 0;
                long iRoomIDoldlongint = 0;
                long iHandIDoldlongint = 0;
                long iIncidentIDoldlongint = 0;
                long iLeaseContIDoldlongint = 0;
                long iContIDoldlongint = 0;
                decimal deOldPerStanAmountdecimal;
                deOldPerStanAmountdecimal = 0;
                string strMeterSignoldstring = "";
                string strNextFeesStateDate = "";

                // 结束递增比较
                string strEndFeesStateDate = "";
                // Run state shared across loop iterations: the first start date and degree, the
                // latest end date and degree, and deLastS as the running amount. It is cleared
                // each time a line is emitted.
                string strEndFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";

                //实际合计
                decimal deLastS;
                deLastS = 0;

                string strDegreeNum = "";

                // The number of fee rows. It is used to wrap the next-row index and to detect the
                // last row.
                int tmpCount = dtFees.Rows.Count;

                //是否组合 0：不组合，1组合
                if (dtFees.Rows.Count == 1)
                {
                    // With a single row there is nothing to merge, so the row is printed in the
                    // non-combined format. A null strIsComb also fails the "1" test and is never
                    // combined.
                    strIsComb = "0";
                }

                // j is the position of dr in dtFees and gives the index of the row to compare
                // with.
                int j = 0;
                foreach (DataRow dr in dtFees.Rows)
                {
                    iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    iCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    iHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    iIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    iLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    iContID = AppGlobal.StrToLong(dr["ContID"].ToString());

                    // PerStanAmount and MeterSign are part of the merge key, so a change in unit
                    // price starts a new line even for the same cost.
                    deOldPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSignold = dr["MeterSign"].ToString();
                    strStanMemo = dr["StanMemo"].ToString();

                    strCostNameold = dr["CostName"].ToString();
                    strFeesDueDateold = dr["FeesDueDate"].ToString();
                    strstrFeesStateDateold = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strstrFeesEndDateold = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    // The degree and dosage values are read from the StanMemo text of each row. An
                    // empty result leaves the matching field empty.
                    StartDegreeold = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    EndDegreeold = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    Dosageold = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    // 截取日期
                    if (strFeesDueDateold != "")
                    {
                        // This label is the whole requested range, not the row's own period. It is
                        // only built when the row has a due date, and otherwise keeps the previous
                        // row's value.
                        strRangeLabel = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");
                    }

                    // Line amounts use DueAmount, even though rows were chosen by DebtsAmount > 0.
                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deRowAmount = deDueAmount;

                    if (strIsComb == "1")
                    {
                        // Index of the row to compare with. On the last row it wraps to 0, and the
                        // last row always ends its run.
                        int iNextID = j + 1;
                        if (iNextID >= tmpCount)
                        {
                            iNextID = 0;
                        }
                        DataRow drNext = dtFees.Rows[iNextID];
                        iCostIDoldlongint = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        iCustIDoldlongint = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        iRoomIDoldlongint = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        iHandIDoldlongint = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        iIncidentIDoldlongint = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        iLeaseContIDoldlongint = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        iContIDoldlongint = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        deOldPerStanAmountdecimal = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        strMeterSignoldstring = drNext["MeterSign"].ToString();
                        strNextFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());

                        // All nine values must match the compared row to extend a run. Any
                        // difference closes the run on this row.
                        if (iCostIDoldlongint == iCostID && iCustIDoldlongint == iCustID && iRoomIDoldlongint == iRoomID && iHandIDoldlongint == iHandID && strMeterSignoldstring == strMeterSignold && iIncidentID == iIncidentIDoldlongint && iLeaseContID == iLeaseContIDoldlongint && iContID == iContIDoldlongint && deOldPerStanAmount == deOldPerStanAmountdecimal)
                        {
                            // The meter and non-meter branches below apply the same
                            // extend-or-close rule. They differ only in which fields the emitted
                            // line shows.
                            if (strMeterSignold == "")
                            {
                                // The periods must touch. For example, this row ends 2023-01-31
                                // and the next starts 2023-02-01 (AddDays(1) match), or both share
                                // one date. A next row starting 2023-03-01 closes the run here.
                                if (j + 1 < tmpCount && (AppGlobal.StrToDate(strstrFeesEndDateold) == AppGlobal.StrToDate(strNextFeesStateDate) || (AppGlobal.StrToDate(strstrFeesEndDateold).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate))))
                                {
                                    if (strEndFeesStateDate == "")
                                    {
                                        // Only the first row of a run sets the start date, so a
                                        // merged line spans from its first row's start to its last
                                        // row's end.
                                        strEndFeesStateDate = strstrFeesStateDateold;
                                    }
                                    strEndFeesEndDate = strstrFeesEndDateold;
                                    if (strStartDegree == "")
                                    {
                                        strStartDegree = StartDegreeold;
                                    }
                                    strEndDegree = EndDegreeold;
                                    // The run is still open, so nothing is written yet. The amount
                                    // waits in deLastS.
                                    deLastS = deLastS + deRowAmount;
                                }
                                else
                                {
                                    if (strEndFeesStateDate == "")
                                    {
                                        strEndFeesStateDate = strstrFeesStateDateold;
                                    }
                                    strEndFeesEndDate = strstrFeesEndDateold;
                                    if (strStartDegree == "")
                                    {
                                        strStartDegree = StartDegreeold;
                                    }
                                    strEndDegree = EndDegreeold;

                                    deLastS = deLastS + deRowAmount;

                                    // The emitted line takes its cost name and StanMemo from the
                                    // last row of the run. Price, StanAmount and Num therefore
                                    // come from that row.
                                    DataRow rowAuthority = dtDataSource.NewRow();
                                    rowAuthority["fymc"] = strCostNameold;
                                    // This whole-window label stays for meter lines. The date
                                    // branch below replaces it with a month label.
                                    rowAuthority["qj"] = strRangeLabel;
                                    if (strMeterSignold != "")
                                    {
                                        rowAuthority["qd"] = strStartDegree;
                                        rowAuthority["zd"] = strEndDegree;
                                        rowAuthority["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strStartDegree)).ToString();

                                        rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        rowAuthority["qd"] = strEndFeesStateDate;
                                        rowAuthority["zd"] = strEndFeesEndDate;
                                        // For a run from 2023-01-01 to 2023-03-31, a positive
                                        // CompDateMonth gives "23.1-23.3". Otherwise the label is
                                        // the start year with the end month, such as "23.3". Years
                                        // keep two digits, and months are not zero-padded.
                                        if (AppGlobal.CompDateMonth(strEndFeesStateDate, strEndFeesEndDate) > 0)
                                        {
                                            rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(strEndFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                        }
                                        strDegreeNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strDegreeNum != "")
                                        {
                                            // For community 100022, the area text is left empty
                                            // instead of showing Num with "㎡".
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strDegreeNum = strDegreeNum + "㎡";
                                                rowAuthority["yl"] = strDegreeNum;
                                            }
                                            else
                                            {
                                                rowAuthority["yl"] = "";
                                            }
                                        }
                                        rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    }
                                    // je is the summed DueAmount of every row folded into this
                                    // line.
                                    rowAuthority["je"] = deLastS.ToString();

                                    dtDataSource.Rows.Add(rowAuthority);
                                    dtDataSource.AcceptChanges();

                                    // The run is cleared so that the next row starts a new line.
                                    strEndFeesStateDate = "";
                                    strEndFeesEndDate = "";
                                    strStartDegree = "";
                                    strEndDegree = "";
                                    deLastS = 0.0M;
                                }

                            }
                            else
                            {
                                // Meter rows use the same contiguity test. A run keeps the first
                                // row's start degree and the last row's end degree.
                                if (j + 1 < tmpCount && (AppGlobal.StrToDate(strstrFeesEndDateold) == AppGlobal.StrToDate(strNextFeesStateDate) || (AppGlobal.StrToDate(strstrFeesEndDateold).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate))))
                                {
                                    if (strEndFeesStateDate == "")
                                    {
                                        strEndFeesStateDate = strstrFeesStateDateold;
                                    }
                                    strEndFeesEndDate = strstrFeesEndDateold;
                                    if (strStartDegree == "")
                                    {
                                        strStartDegree = StartDegreeold;
                                    }
                                    strEndDegree = EndDegreeold;

                                    deLastS = deLastS + deRowAmount;
                                }
                                else
                                {
                                    if (strEndFeesStateDate == "")
                                    {
                                        strEndFeesStateDate = strstrFeesStateDateold;
                                    }
                                    strEndFeesEndDate = strstrFeesEndDateold;
                                    if (strStartDegree == "")
                                    {
                                        strStartDegree = StartDegreeold;
                                    }
                                    strEndDegree = EndDegreeold;

                                    deLastS = deLastS + deRowAmount;

                                    DataRow rowAuthority = dtDataSource.NewRow();
                                    rowAuthority["fymc"] = strCostNameold;
                                    rowAuthority["qj"] = strRangeLabel;
                                    if (strMeterSignold != "")
                                    {
                                        rowAuthority["qd"] = strStartDegree;
                                        rowAuthority["zd"] = strEndDegree;
                                        // Usage is recomputed from the run's degrees. For example,
                                        // start 100 and end 160 give 60, so a merged meter line
                                        // shows its total consumption.
                                        rowAuthority["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strStartDegree)).ToString();

                                        rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        rowAuthority["qd"] = strEndFeesStateDate;
                                        rowAuthority["zd"] = strEndFeesEndDate;
                                        if (AppGlobal.CompDateMonth(strEndFeesStateDate, strEndFeesEndDate) > 0)
                                        {
                                            rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(strEndFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                        }
                                        strDegreeNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strDegreeNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strDegreeNum = strDegreeNum + "㎡";
                                                rowAuthority["yl"] = strDegreeNum;
                                            }
                                            else
                                            {
                                                rowAuthority["yl"] = "";
                                            }
                                        }
                                        rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    }
                                    rowAuthority["je"] = deLastS.ToString();

                                    dtDataSource.Rows.Add(rowAuthority);
                                    dtDataSource.AcceptChanges();


                                    strEndFeesStateDate = "";
                                    strEndFeesEndDate = "";
                                    strStartDegree = "";
                                    strEndDegree = "";
                                    deLastS = 0.0M;
                                }
                            }
                        }
                        else
                        {
                            // A row whose key differs from the compared row closes any open run
                            // with itself. A lone row becomes its own one-row line.
                            if (strEndFeesStateDate == "")
                            {
                                strEndFeesStateDate = strstrFeesStateDateold;
                            }
                            strEndFeesEndDate = strstrFeesEndDateold;
                            deLastS = deLastS + deRowAmount;
                            if (strStartDegree == "")
                            {
                                strStartDegree = StartDegreeold;
                            }
                            strEndDegree = EndDegreeold;

                            DataRow rowAuthority = dtDataSource.NewRow();
                            rowAuthority["fymc"] = strCostNameold;
                            // The month label is set before the meter check, so meter lines here
                            // get the month label and not the whole-window label.
                            if (AppGlobal.CompDateMonth(strEndFeesStateDate, strEndFeesEndDate) > 0)
                            {
                                rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(strEndFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                            }
                            else
                            {
                                rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                            }
                            if (strMeterSignold != "")
                            {
                                rowAuthority["qd"] = strStartDegree;
                                rowAuthority["zd"] = strEndDegree;
                                rowAuthority["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strStartDegree)).ToString();

                                rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                rowAuthority["qd"] = strEndFeesStateDate;
                                rowAuthority["zd"] = strEndFeesEndDate;
                                if (AppGlobal.CompDateMonth(strEndFeesStateDate, strEndFeesEndDate) > 0)
                                {
                                    rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(strEndFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                }
                                else
                                {
                                    rowAuthority["qj"] = AppGlobal.StrToDate(strEndFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndFeesEndDate).Month.ToString();
                                }
                                strDegreeNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                // Unlike the branches above, a missing Num writes an explicit
                                // empty yl here.
                                if (strDegreeNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strDegreeNum = strDegreeNum + "㎡";
                                        rowAuthority["yl"] = strDegreeNum;
                                    }
                                    else
                                    {
                                        rowAuthority["yl"] = "";
                                    }
                                }
                                else
                                {
                                    rowAuthority["yl"] = "";
                                }
                                rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            rowAuthority["je"] = deLastS.ToString();

                            dtDataSource.Rows.Add(rowAuthority);
                            dtDataSource.AcceptChanges();

                            strEndFeesStateDate = "";
                            strEndFeesEndDate = "";
                            strStartDegree = "";
                            strEndDegree = "";

                            deLastS = 0.0M;
                        }
                    }
                    else
                    {
                        // Without combining, each fee row becomes exactly one line with its own
                        // values. No run state is used.
                        DataRow rowAuthority = dtDataSource.NewRow();
                        rowAuthority["fymc"] = strCostNameold;
                        // The "yy年M月" label comes from the period end date. When that date is
                        // empty, it falls back to the fee due date; for example, 2023-05-31 gives
                        // "23年5月".
                        if (strstrFeesEndDateold != "")
                        {
                            rowAuthority["qj"] = AppGlobal.StrToDate(strstrFeesEndDateold).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strstrFeesEndDateold).Month.ToString() + "月";
                        }
                        else
                        {
                            rowAuthority["qj"] = AppGlobal.StrToDate(strFeesDueDateold).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDateold).Month.ToString() + "月";
                        }
                        if (strMeterSignold != "")
                        {
                            rowAuthority["qd"] = StartDegreeold;
                            rowAuthority["zd"] = EndDegreeold;
                            // Non-combined meter lines show Dosage as stored in StanMemo, not the
                            // difference of the degrees.
                            rowAuthority["yl"] = Dosageold;

                            rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            rowAuthority["qd"] = strstrFeesStateDateold;
                            rowAuthority["zd"] = strstrFeesEndDateold;
                            if (strstrFeesEndDateold != "")
                            {
                                rowAuthority["qj"] = AppGlobal.StrToDate(strstrFeesEndDateold).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strstrFeesEndDateold).Month.ToString() + "月";
                            }
                            else
                            {
                                rowAuthority["qj"] = AppGlobal.StrToDate(strFeesDueDateold).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDateold).Month.ToString() + "月";
                            }
                            strDegreeNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strDegreeNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {

                                    strDegreeNum = strDegreeNum + "㎡";
                                    rowAuthority["yl"] = strDegreeNum;
                                }
                                else
                                {
                                    rowAuthority["yl"] = "";
                                }
                            }
                            else
                            {
                                rowAuthority["yl"] = "";
                            }
                            rowAuthority["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // je is this row's DueAmount on its own.
                        rowAuthority["je"] = deDueAmount.ToString();

                        dtDataSource.Rows.Add(rowAuthority);
                        dtDataSource.AcceptChanges();
                    }
                    j++;
                }

            }
            //权限处理
            string tmpAuthority2 = " and IsCharge = 0 ";
            // Earlier arrears use the same customer, room, debt and IsPrec conditions, but take
            // everything due before the window's start. They apply no IsProperty or CostID filter.
            tmpAuthority2 = tmpAuthority2 + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            tmpAuthority2 += " and DebtsAmount > 0 ";
            tmpAuthority2 = tmpAuthority2 + " and AccountsDueDate < '" + strSqlStateDate + "' ";
            tmpAuthority2 += "  and isnull(IsPrec,0) = 0  ";
            // This query passes its condition through the SQLEx property of a TbHSPRFees passed by
            // ref, unlike the string argument used above.
            DBComTables.Charges.TbHSPRFees tbHSPRFees = new DBComTables.Charges.TbHSPRFees();
            tbHSPRFees.SQLEx = tmpAuthority2;
            DataTable dtFees1 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRFees);
            if (dtFees1.Rows.Count > 0)
            {
                for (int i = 0; i < dtFees1.Rows.Count; i++)
                {
                    // deQqqf is the sum of DebtsAmount over those earlier rows. It stays 0 when
                    // there are none.
                    deQqqf = deQqqf + AppGlobal.StrToDec(dtFees1.Rows[i]["DebtsAmount"].ToString());
                }
            }

            // With no lines, no page is built or saved, even when earlier arrears exist.
            if (dtDataSource.Rows.Count > 0)
            {
                int iQuantity = 0;
                // Pages hold seven lines each, rounded up. For example, 15 lines give 15/7 = 2
                // plus 1, so 3 pages of 7, 7 and 1.
                if (dtDataSource.Rows.Count % 7 == 0)
                {
                    iQuantity = dtDataSource.Rows.Count / 7;
                }
                else
                {
                    iQuantity = dtDataSource.Rows.Count / 7 + 1;
                }

                decimal sumMoney;
                sumMoney = 0;
                decimal deNoticeTotal = 0;
                // The comparison against deAmount uses the total of all lines, computed once for
                // all pages.
                foreach (DataRow drLine in dtDataSource.Rows)
                {
                    deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }
                for (int p = 0; p < iQuantity; p++)
                {
                    // Page p covers lines p*7 up to iTotal. The clamp below trims the final page;
                    // with 15 lines, page 2 covers index 14 only.
                    int iTotal = (p + 1) * 7;
                    int k1 = 0;
                    StringBuilder strBuild = new StringBuilder("");
                    StringBuilder strBuild1 = new StringBuilder("");

                    decimal dePrecAmount;
                    dePrecAmount = 0;

                    if (iTotal > dtDataSource.Rows.Count)
                    {
                        iTotal = dtDataSource.Rows.Count;
                    }

                    strBuild.Append("<ROW>");
                    // The recipient text takes CustName and RoomSign from the first fee row.
                    // CommName, CustName and RoomSign go through SecurityElement.Escape, which
                    // turns characters such as < and & into XML entities.
                    strBuild.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                    strBuild.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    for (int i = p * 7; i < iTotal; i++)
                    {
                        // k1 numbers the slots on this page from 1, so every page uses tags
                        // fymc1…je7 whatever its offset in dtDataSource.
                        k1++;
                        strCol = "fymc" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + System.Security.SecurityElement.Escape(dtDataSource.Rows[i]["fymc"].ToString()) + "</" + strCol + ">");

                        strCol = "qj" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["qj"].ToString() + "</" + strCol + ">");

                        strCol = "qd" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["qd"].ToString() + "</" + strCol + ">");

                        strCol = "zd" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["zd"].ToString() + "</" + strCol + ">");

                        strCol = "yl" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["yl"].ToString() + "</" + strCol + ">");

                        strCol = "dj" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["ddj"].ToString() + "</" + strCol + ">");

                        strCol = "je" + k1.ToString();
                        strBuild.Append("<" + strCol + ">" + dtDataSource.Rows[i]["je"].ToString() + "</" + strCol + ">");
                        // sumMoney is declared outside the page loop, so it keeps adding across
                        // pages. On the last page it equals the total of all lines.
                        sumMoney += AppGlobal.StrToDec(dtDataSource.Rows[i]["je"].ToString());
                    }

                    if (dtDataSource.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Unused slots up to seven get empty tags, so every page has the same fixed
                    // set of elements.
                    for (int i = (k1 + 1); i <= 7; i++)
                    {
                        strCol = "fymc" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "qj" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "qd" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "zd" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "yl" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "dj" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");

                        strCol = "je" + i.ToString();
                        strBuild.Append("<" + strCol + ">" + "</" + strCol + ">");
                    }


                    // The prepaid balance is looked up by community and customer (not room) and
                    // read from the first returned row. It is 0 when nothing is returned. The
                    // query runs again for each page.
                    DataTable dtPreCosts = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtPreCosts.Rows.Count > 0)
                    {
                        dePrecAmount = AppGlobal.StrToDec(dtPreCosts.Rows[0]["PrecAmount"].ToString());
                    }

                    // The totals appear only on the last page; a single page is also the last. For
                    // example, lines of 120.50 and 80 with 50 of earlier arrears give bcyj 200.50,
                    // qqqf 50 and ljyj 250.50.
                    if (iQuantity == 1)
                    {

                        decimal ljmk;
                        ljmk = 0;

                        ljmk = sumMoney + deQqqf;

                        strBuild.Append("<bcyj>" + sumMoney + "</bcyj>");
                        strBuild.Append("<bcyjdx>" + sumMoney + "</bcyjdx>");
                        strBuild.Append("<qqqf>" + deQqqf + "</qqqf>");
                        strBuild.Append("<ljyj>" + ljmk.ToString() + "</ljyj>");
                        strBuild.Append("<yjye>" + dePrecAmount + "</yjye>");
                        strBuild.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // On the last page, xqmc is CorpName followed by the inscription text.
                        strBuild.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                        strBuild.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if ((p + 1) == iQuantity)
                        {
                            decimal ljmk;
                            ljmk = 0;

                            ljmk = sumMoney + deQqqf;

                            strBuild.Append("<bcyj>" + sumMoney + "</bcyj>");
                            strBuild.Append("<bcyjdx>" + sumMoney + "</bcyjdx>");
                            strBuild.Append("<qqqf>" + deQqqf + "</qqqf>");
                            strBuild.Append("<ljyj>" + ljmk.ToString() + "</ljyj>");
                            strBuild.Append("<yjye>" + dePrecAmount + "</yjye>");
                            strBuild.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strBuild.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                            strBuild.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages leave the total fields empty but keep the print text
                            // and date.
                            strBuild.Append("<bcyj>" + "</bcyj>");
                            strBuild.Append("<bcyjdx>" + "</bcyjdx>");
                            strBuild.Append("<qqqf>" + "</qqqf>");
                            strBuild.Append("<ljyj>" + "</ljyj>");
                            strBuild.Append("<yjye>" + "</yjye>");
                            strBuild.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            // Earlier pages show only the inscription in xqmc, without CorpName.
                            strBuild.Append("<xqmc>" + strInscribe + "</xqmc>");
                            strBuild.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    strBuild.Append("</ROW>");

                    dtFees.Dispose();

                    // The amount filter is applied per page against the total of all lines. An
                    // unknown symbol, or an empty strCompSymbol, saves nothing.
                    if ((strCompSymbol.ToString() != "") && (deAmount.ToString() != ""))
                    {
                        // The test compares the full notice total with deAmount, so it gives the
                        // same result on every page. Either all pages of this notice are saved or
                        // none are. strCompSymbol must not be null, because .ToString() is called
                        // on it.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deNoticeTotal != deAmount)
                                {
                                    // Each passing page is saved as its own record. It carries the
                                    // page's <ROW> text, the empty second builder, iIsEmpty, the
                                    // flag 1 and UseRepID, along with the window and IDs.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                          strCustID, strRoomID, strBuild.ToString(), strBuild1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                          strCustID, strRoomID, strBuild.ToString(), strBuild1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                          strCustID, strRoomID, strBuild.ToString(), strBuild1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode,
                                                          strCustID, strRoomID, strBuild.ToString(), strBuild1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }

            }
        }
        #endregion

    }
}
