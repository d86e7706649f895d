/*
 * Builds paged payment-notice XML for one customer's room and stores each page through
 * InsertReportPayment. It reads that room's unpaid charges in a due-date range and turns them into
 * print rows in the in-memory table dtsFeeResult. In merge mode, consecutive bills with the same
 * keys and continuous dates are joined into one row. The rows are then laid out intPage to a page
 * as numbered XML field groups. A second query sums arrears due before the range, and a
 * prepaid-balance query run for each page feeds the summary fields, which only the last page
 * carries.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using DBComTables;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 接口方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 水费 编码133616以上版本，根据账单数据合并账单打印
        /// <summary>
        /// Nothing is returned; the effect is the pages written by InsertReportPayment. strIsComb
        /// "1" requests merged rows, IsProperty "2" turns off the property filter, and
        /// iFeesDueDateType 2 widens the date test. strCompSymbol and deAmount decide whether pages
        /// are stored at all.
        /// </summary>
        public void CrePaymentRepName_Room_133617(string LoginSQLConnStr, string strCustID,
                string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
                string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            #region 自定义变量
            // Status text that is parsed to an int and passed to each insert; it is set only once
            // a page is being built.
            string strResult = "";
            // Total DebtsAmount of charges due before FeesStateDate. It stays 0 when there are
            // none and is printed as qqqf and folded into ljyj on the last page.
            decimal dcBalanceAmount = 0;
            
            // Rows per page. Every page carries exactly this many numbered field groups, with the
            // unused ones written empty.
            const int nPaymentCount = 10;
            // Smaller page size, chosen only when strCorpID is "1486".
            const int nPaymentCountA = 3;
            // Signature text printed in xqmc on every page, with CorpName in front of it only on
            // the last page.
            string strPaymenstName2 = strInscribeName;
            #endregion

            #region 声明宣告参数的类型
            // Print rows, all stored as strings. fymc holds the charge name and qj the period
            // text. qd and zd hold start and end values, which are readings for meter rows and
            // dates otherwise. yl holds usage or area, ddj the unit price and je the amount.
            DataTable dtsFeeResult = new DataTable("dtsFeeResult");
            dtsFeeResult.Columns.Add("fymc", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("qj", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("qd", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("zd", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("yl", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("ddj", Type.GetType("System.String"));
            dtsFeeResult.Columns.Add("je", Type.GetType("System.String"));
            #endregion

            #region 查询费用
            // CustID and RoomID enter the filter text as numbers re-rendered by StrToLong. Single
            // quotes in the date strings are doubled so each value stays inside its quoted
            // literal. Null dates become empty strings.
            string strSqlCustID = AppGlobal.StrToLong(strCustID).ToString();
            string strSqlRoomID = AppGlobal.StrToLong(strRoomID).ToString();
            string strSqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSqlEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // Base filter: IsCharge 0, a positive DebtsAmount and IsPrec null or 0, for this
            // customer and room only.
            string strRetMsg = " and IsCharge = 0 ";
            strRetMsg += " and CustID = " + strSqlCustID + " and RoomID= " + strSqlRoomID + " ";
            strRetMsg += " and DebtsAmount > 0 ";
            strRetMsg += "  and isnull(IsPrec,0) = 0  ";
            // Any IsProperty other than "2" is parsed to an int and matched, with a null column
            // counted as 0.
            if (IsProperty != "2")
            {
                strRetMsg += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated cost ID is trimmed and parsed to a number, so "3, 7"
                // becomes CostID in ( 3,7).
                strRetMsg += " and CostID in ( " + string.Join(",", strCostIDs.Split(',').Select(s => AppGlobal.StrToLong(s.Trim()).ToString())) + ")";
            }

            // BETWEEN includes both bounds, so charges due exactly on FeesStateDate or FeesEndDate
            // are included.
            string strRetMsg2 = "AccountsDueDate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "'";
            // Type 2 also accepts charges whose NewAccountsDuedate falls in the same range.
            if (iFeesDueDateType == 2)
            {
                strRetMsg2 = strRetMsg2 + " or NewAccountsDuedate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "' ";
            }
            // Wrapping the date test in parentheses keeps its OR from escaping the customer, room
            // and debt conditions joined by AND.
            strRetMsg = strRetMsg + " and (" + strRetMsg2 + ")";
            // These rows are walked in the order the filter returns them, and only neighbouring
            // rows can be merged.
            DataTable dtbALLResult = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strRetMsg);

            // With no charges, dtsFeeResult stays empty and no page is stored. The arrears query
            // below still runs.
            if (dtbALLResult.Rows.Count > 0)
            {
                #region 处理收费项目
                string strCommName = "";
                string strdueDate = "";
                string strBeginDate = "";
                string strEndDate = "";
                string strBeginDegree = "";
                string strEndDegree = "";
                string strDosage = "";
                long nCostID = 0;
                long nCustID = 0;
                long nRoomID = 0;
                long nHandID = 0;
                long nIncidentID = 0;
                long nLeaseContID = 0;
                long nContID = 0;
                decimal dcPerStanAmount = 0;
                string strMeterSign = "";
                string strStanMemo = "";
                string strFeesMemo = "";

                // Due month of the current row as yyyy年MM月. A row without a due date keeps the
                // previous row's value, and merged meter rows print this month as their period.
                string strBeginMonth = "";

                decimal dcDebtsAmount = 0;
                decimal dcStanAmount = 0;
                decimal dcTotAMount = 0;
                decimal dcRowAmount = 0;

                // State of the merge run in progress: the start date and start reading come from
                // its first row, and the end reading from its latest row. It persists across
                // iterations together with dcSumTotAMount and is cleared each time a row is
                // written.
                string strNewBeginDegree = "";
                string strNewEndDegree = "";
                string strNewBeginDate = "";

                // Key fields of the row after the current one, compared against the current row to
                // decide whether both belong to one run.
                long nNewCostID = 0;
                long nNewCustID = 0;
                long nNewRoomID = 0;
                long nNewHandID = 0;
                long nNewIncidentID = 0;
                long nNewLeaseContID = 0;
                long nNewContID = 0;
                decimal dcNewPerStanAmount = 0;
                string strNewMeterSign = "";

                decimal dcSumTotAMount = 0;

                // strNewBeginDate2 holds the next row's start date. strNewEndDate2 first holds the
                // next row's end date and is then reused as the run's end date before a row is
                // written.
                string strNewBeginDate2 = "";
                string strNewEndDate2 = "";

                decimal dcT_StanAmount = 0;


                // dcI is the index of the current row and is used to locate the look-ahead row.
                int dcRow = dtbALLResult.Rows.Count;
                int dcI = 0;
                // A single charge always gets the per-row layout below, even when merging was
                // requested.
                if (dtbALLResult.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                foreach (DataRow dr in dtbALLResult.Rows)
                {
                    nCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    nCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    nRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    nHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    nIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    nLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    nContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    dcPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();

                    strStanMemo = dr["StanMemo"].ToString();
                    strFeesMemo = dr["FeesMemo"].ToString();

                    strCommName = dr["CostName"].ToString();
                    strdueDate = dr["FeesDueDate"].ToString();
                    // Dates are normalised through StrDateToDate. The readings and Dosage are
                    // named entries parsed out of the StanMemo text.
                    strBeginDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    strBeginDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    //计算收费月份(水电费)
                    if (strdueDate != "")
                    {
                        strBeginMonth = AppGlobal.StrToDate(strdueDate).ToString("yyyy年MM月");
                    }

                    // The amount printed and summed is the outstanding DebtsAmount, not the
                    // charge's full standard amount.
                    dcDebtsAmount = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                    dcTotAMount += dcDebtsAmount;

                    dcRowAmount = dcDebtsAmount;

                    // Merge mode. A row is held open while the next row matches on all nine keys
                    // and its start date continues this row's end date. Once that chain breaks,
                    // the whole run is written as a single print row.
                    if (strIsComb == "1")
                    {
                        //读取下一行数据
                        int z = dcI + 1;
                        // Past the last row the lookahead wraps to row 0. The final row never
                        // counts as a match, so it is always emitted with its accumulated run.
                        if (z >= dcRow)
                        {
                            z = 0;
                        }
                        // Look-ahead row; after the last row this is row 0, which the match test
                        // below rejects.
                        DataRow drNew = dtbALLResult.Rows[z];

                        nNewCostID = AppGlobal.StrToLong(drNew["CostID"].ToString());
                        nNewCustID = AppGlobal.StrToLong(drNew["CustID"].ToString());
                        nNewRoomID = AppGlobal.StrToLong(drNew["RoomID"].ToString());
                        nNewHandID = AppGlobal.StrToLong(drNew["HandID"].ToString());
                        nNewIncidentID = AppGlobal.StrToLong(drNew["IncidentID"].ToString());
                        nNewLeaseContID = AppGlobal.StrToLong(drNew["LeaseContID"].ToString());
                        nNewContID = AppGlobal.StrToLong(drNew["ContID"].ToString());
                        dcNewPerStanAmount = AppGlobal.StrToDec(drNew["PerStanAmount"].ToString());
                        strNewMeterSign = drNew["MeterSign"].ToString();

                        strNewBeginDate2 = AppGlobal.StrDateToDate(drNew["FeesStateDate"].ToString());
                        strNewEndDate2 = AppGlobal.StrDateToDate(drNew["FeesEndDate"].ToString());

                        //合并逻辑
                        if (nNewCostID == nCostID && nNewCustID == nCustID && nNewRoomID == nRoomID && nNewHandID == nHandID &&
                            strNewMeterSign == strMeterSign && nIncidentID == nNewIncidentID && nLeaseContID == nNewLeaseContID && nContID == nNewContID && dcNewPerStanAmount == dcPerStanAmount && z != 0)
                        {
                            #region
                            // The empty and non-empty meter-sign branches take the same
                            // continue-or-close steps. They differ in layout: here the sign is
                            // empty, so a closed run prints dates.
                            if (strMeterSign == "")
                            {
                                //起始日期 与 结束日期相连
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strNewBeginDate2) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strNewBeginDate2))
                                {
                                    // Only the first row of a run sets the start date and start
                                    // reading. Later rows only move the end values and add their
                                    // amount.
                                    if (strNewBeginDate == "")
                                    {
                                        strNewBeginDate = strBeginDate;
                                    }
                                    strNewEndDate2 = strEndDate;
                                    if (strNewBeginDegree == "")
                                    {
                                        strNewBeginDegree = strBeginDegree;
                                    }
                                    strNewEndDegree = strEndDegree;

                                    // No row is written yet; the next iteration either extends
                                    // this run or closes it.
                                    dcSumTotAMount += dcRowAmount;
                                }
                                else
                                {
                                    // The next row has the same keys but leaves a gap in dates, so
                                    // this row closes the run. The whole run is written as one
                                    // print row.
                                    if (strNewBeginDate == "")
                                    {
                                        strNewBeginDate = strBeginDate;
                                    }
                                    strNewEndDate2 = strEndDate;
                                    if (strNewBeginDegree == "")
                                    {
                                        strNewBeginDegree = strBeginDegree;
                                    }
                                    strNewEndDegree = strEndDegree;

                                    dcT_StanAmount += dcStanAmount;

                                    dcSumTotAMount += dcRowAmount;

                                    DataRow drNew2 = dtsFeeResult.NewRow();
                                    drNew2["fymc"] = strCommName;
                                    drNew2["qj"] = strBeginMonth;
                                    if (strMeterSign != "")
                                    {
                                        drNew2["qd"] = strNewBeginDegree;
                                        drNew2["zd"] = strNewEndDegree;
                                        // Usage is the run's end reading minus its start reading.
                                        // For example, 120 to 180 gives 60 over however many bills
                                        // were joined.
                                        drNew2["yl"] = (AppGlobal.StrToDec(strNewEndDegree) - AppGlobal.StrToDec(strNewBeginDegree)).ToString();
                                        // The unit price is the Price entry of the closing row's
                                        // memo.
                                        drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drNew2["qd"] = strNewBeginDate;
                                        drNew2["zd"] = strNewEndDate2;
                                        // Corporation 1241 prints four-digit years; all others cut
                                        // the year to its last two digits.
                                        if (strCorpID != "1241")
                                        {
                                            // A positive CompDateMonth result prints a range such
                                            // as yy.1-yy.3. Otherwise the period is the start year
                                            // with the end month, such as yy.3.
                                            if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                            else
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                            else
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                        }
                                        // A Num memo entry prints as area with ㎡ appended, except
                                        // for strCommID 100022, where it is blank. Without Num,
                                        // the column is left unset and prints empty.
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                drNew2["yl"] = strNum;
                                            }
                                            else
                                            {
                                                drNew2["yl"] = "";
                                            }
                                        }
                                        // For date-based charges the unit price is the StanAmount
                                        // memo entry of the closing row.
                                        drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // je is the run total. For example, three joined bills of 40,
                                    // 40 and 45 print as one row of 125.
                                    drNew2["je"] = dcSumTotAMount.ToString();
                                    dtsFeeResult.Rows.Add(drNew2);
                                    dtsFeeResult.AcceptChanges();

                                    //处理 开始日期 结束日期 开始示数 结束示数
                                    strNewBeginDate = "";
                                    // Clearing the run state makes the next row begin a new run.
                                    strNewEndDate2 = "";
                                    strNewBeginDegree = "";
                                    strNewEndDegree = "";
                                    dcSumTotAMount = 0;
                                }
                            }
                            else
                            {
                                // Same continue-or-close steps as above, for rows with a meter
                                // sign. A closed run here prints readings and their difference
                                // instead of dates.
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strNewBeginDate2) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strNewBeginDate2))
                                {
                                    if (strNewBeginDate == "")
                                    {
                                        strNewBeginDate = strBeginDate;
                                    }
                                    strNewEndDate2 = strEndDate;
                                    if (strNewBeginDegree == "")
                                    {
                                        strNewBeginDegree = strBeginDegree;
                                    }
                                    strNewEndDegree = strEndDegree;

                                    dcSumTotAMount += dcRowAmount;
                                }
                                else
                                {
                                    if (strNewBeginDate == "")
                                    {
                                        strNewBeginDate = strBeginDate;
                                    }
                                    strNewEndDate2 = strEndDate;
                                    if (strNewBeginDegree == "")
                                    {
                                        strNewBeginDegree = strBeginDegree;
                                    }
                                    strNewEndDegree = strEndDegree;

                                    dcT_StanAmount += dcStanAmount;

                                    dcSumTotAMount += dcRowAmount;

                                    DataRow drNew2 = dtsFeeResult.NewRow();
                                    drNew2["fymc"] = strCommName;
                                    drNew2["qj"] = strBeginMonth;
                                    if (strMeterSign != "")
                                    {
                                        // A merged meter row spans from the first bill's start
                                        // reading to the last bill's end reading.
                                        drNew2["qd"] = strNewBeginDegree;
                                        drNew2["zd"] = strNewEndDegree;
                                        drNew2["yl"] = (AppGlobal.StrToDec(strNewEndDegree) - AppGlobal.StrToDec(strNewBeginDegree)).ToString();
                                        drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drNew2["qd"] = strNewBeginDate;
                                        drNew2["zd"] = strNewEndDate2;
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                            else
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                            else
                                            {
                                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                            }
                                        }
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                drNew2["yl"] = strNum;
                                            }
                                            else
                                            {
                                                drNew2["yl"] = "";
                                            }
                                        }
                                        drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    drNew2["je"] = dcSumTotAMount.ToString();
                                    dtsFeeResult.Rows.Add(drNew2);
                                    dtsFeeResult.AcceptChanges();

                                    //处理 开始日期 结束日期 开始示数 结束示数
                                    strNewBeginDate = "";
                                    // Clearing the run state makes the next row begin a new run.
                                    strNewEndDate2 = "";
                                    strNewBeginDegree = "";
                                    strNewEndDegree = "";
                                    dcSumTotAMount = 0;
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region
                            // Either the keys differ or this is the last row, so this row closes
                            // the run, even when the run holds only this row.
                            if (strNewBeginDate == "")
                            {
                                strNewBeginDate = strBeginDate;
                            }
                            strNewEndDate2 = strEndDate;
                            dcSumTotAMount += dcRowAmount;
                            if (strNewBeginDegree == "")
                            {
                                strNewBeginDegree = strBeginDegree;
                            }
                            strNewEndDegree = strEndDegree;
                            DataRow drNew2 = dtsFeeResult.NewRow();
                            drNew2["fymc"] = strCommName;
                            // Provisional two-digit-year period. Meter rows keep it, while the
                            // date layout below replaces it according to the corporation.
                            if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                            {
                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                            }
                            else
                            {
                                drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                            }

                            if (strMeterSign != "")
                            {
                                drNew2["qd"] = strNewBeginDegree;
                                drNew2["zd"] = strNewEndDegree;
                                // Usage comes from the run's readings rather than the memo's
                                // Dosage, so a run of several bills shows the combined
                                // consumption.
                                drNew2["yl"] = (AppGlobal.StrToDec(strNewEndDegree) - AppGlobal.StrToDec(strNewBeginDegree)).ToString();
                                drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drNew2["qd"] = strNewBeginDate;
                                drNew2["zd"] = strNewEndDate2;
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                    {
                                        drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                    }
                                    else
                                    {
                                        drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strNewBeginDate, strNewEndDate2) > 0)
                                    {
                                        drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(strNewEndDate2).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                    }
                                    else
                                    {
                                        drNew2["qj"] = AppGlobal.StrToDate(strNewBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strNewEndDate2).Month.ToString();
                                    }
                                }

                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        drNew2["yl"] = strNum;
                                    }
                                    else
                                    {
                                        drNew2["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Without a Num entry the usage column is written as an empty
                                    // string.
                                    drNew2["yl"] = "";
                                }

                                drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            // The amount is the whole run's sum, or just this row's DebtsAmount
                            // when the run held one row.
                            drNew2["je"] = dcSumTotAMount.ToString();
                            dtsFeeResult.Rows.Add(drNew2);
                            dtsFeeResult.AcceptChanges();

                            //处理 开始日期 结束日期 开始示数 结束示数
                            strNewBeginDate = "";
                            // Resetting here means a key change always starts a fresh run on the
                            // next row.
                            strNewEndDate2 = "";
                            strNewBeginDegree = "";
                            strNewEndDegree = "";
                            dcT_StanAmount = 0;
                            dcSumTotAMount = 0;
                            #endregion
                        }

                        // The look-ahead fields are cleared before the next iteration reads its
                        // own next row.
                        nNewCostID = 0;
                        nNewCustID = 0;
                        nNewRoomID = 0;
                        nNewHandID = 0;
                        strNewMeterSign = "";
                        strNewBeginDate2 = "";
                        strNewEndDate2 = "";
                    }
                    else
                    {
                        // Per-row layout: each charge prints on its own line with its own amount,
                        // and no run state is involved.
                        DataRow drNew2 = dtsFeeResult.NewRow();
                        drNew2["fymc"] = strCommName;

                        if (strEndDate != "")
                        {
                            // The period is the end date's two-digit year and month, as yy年M月.
                            drNew2["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            // Without an end date, the due date supplies the period instead.
                            drNew2["qj"] = AppGlobal.StrToDate(strdueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strdueDate).Month.ToString() + "月";
                        }
                        if (strMeterSign != "")
                        {
                            drNew2["qd"] = strBeginDegree;
                            drNew2["zd"] = strEndDegree;
                            // Meter rows print the memo's Dosage as usage rather than a computed
                            // reading difference.
                            drNew2["yl"] = strDosage;
                            drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            drNew2["qd"] = strBeginDate;
                            drNew2["zd"] = strEndDate;
                            // Non-meter rows replace the period with the start date's year and the
                            // end date's month.
                            drNew2["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";

                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    drNew2["yl"] = strNum;
                                }
                                else
                                {
                                    drNew2["yl"] = "";
                                }

                            }
                            else
                            {
                                drNew2["yl"] = "";
                            }
                            drNew2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // The amount is this row's DebtsAmount alone.
                        drNew2["je"] = dcDebtsAmount.ToString();
                        dtsFeeResult.Rows.Add(drNew2);
                        dtsFeeResult.AcceptChanges();
                    }

                    // Advances the index used for the look-ahead on the next row.
                    dcI += 1;
                }
                #endregion
            }
            #endregion

            #region 查询合计余量
            // Past arrears are unpaid charges due strictly before the range start. They sum
            // DebtsAmount, the amount still owed, and feed the qqqf field and the cumulative
            // total on the final page.
            strRetMsg = " and IsCharge = 0 ";
            strRetMsg += " and CustID = " + strSqlCustID + " and RoomID= " + strSqlRoomID + " ";
            strRetMsg += " and DebtsAmount > 0 ";
            strRetMsg += " and AccountsDueDate < '" + strSqlStateDate + "' ";
            strRetMsg += "  and isnull(IsPrec,0) = 0  ";
            TbHSPRFees tbf = new TbHSPRFees();
            tbf.SQLEx = strRetMsg;
            // The filter text is handed over in the SQLEx member of TbHSPRFees. An empty result
            // leaves dcBalanceAmount at 0.
            DataTable dtb = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbf);
            if (dtb.Rows.Count > 0)
            {
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    dcBalanceAmount += AppGlobal.StrToDec(dtb.Rows[i]["DebtsAmount"].ToString());
                }
            }
            #endregion

            #region 分页
            int intPage = nPaymentCount;
            if (strCorpID == "1486")
            {
                // For corporation 1486 each page holds three rows, so the padding below fills at
                // most three groups.
                intPage = nPaymentCountA;
            }
            if (dtsFeeResult.Rows.Count > 0)
            {
                int pageCount = 0;
                // The page count rounds up: 23 rows at 10 per page give 3 pages, and 23 rows at 3
                // per page give 8.
                if (dtsFeeResult.Rows.Count % intPage == 0)
                {
                    pageCount = dtsFeeResult.Rows.Count / intPage;
                }
                else
                {
                    pageCount = dtsFeeResult.Rows.Count / intPage + 1; //获得总页数
                }
                // dcTotalFee is declared outside the page loop, so it accumulates across pages. On
                // page p it holds the total of pages 0..p. With 23 rows at 10 per page, page 0
                // sums the first 10 amounts, page 1 the first 20, and page 2 all 23. The last
                // page therefore prints the grand total.
                decimal dcTotalFee = 0;
                // Sum of every je in the notice, fixed before paging. The insert comparison tests
                // this value on every page, not the page's own subtotal.
                decimal dcNoticeFee = 0;
                foreach (DataRow drFee in dtsFeeResult.Rows)
                {
                    dcNoticeFee += AppGlobal.StrToDec(drFee["je"].ToString());
                }
                // Each page yields one ROW element and one insert attempt. The pages share only
                // the running dcTotalFee.
                for (int p = 0; p < pageCount; p++)
                {
                    //当前循环分页得到的上限值
                    int maxNum = (p + 1) * intPage;
                    //临时变量
                    int num = 0;
                    //StringBuilder
                    var xmlHJF = new StringBuilder("");
                    var xmlHJM = new StringBuilder("");
                    //预收余额
                    decimal dcMemoAmount = 0;
                    // maxNum is the exclusive end index, capped at the row count. For example,
                    // page 2 of 23 rows at 10 per page covers indexes 20 to 22.
                    if (maxNum > dtsFeeResult.Rows.Count)
                    {
                        maxNum = dtsFeeResult.Rows.Count;
                    }

                    #region
                    xmlHJF.Append("<ROW>");

                    //抬头
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // Community IDs starting with 1295 address the notice to CommName and the
                        // room sign. The Substring(0, 4) test above needs strCommID to have at
                        // least four characters.
                        xmlHJF.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        if (strCommID == "128001" || strCommID == "119601")
                        {
                            // 128001 and 119601 use the same community-and-room header.
                            xmlHJF.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "126201")
                        {
                            // 126201 also appends the first character of the room sign. Every
                            // header variant reads the first fetched charge row.
                            xmlHJF.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                        }
                        else
                        {
                            // The default header adds the customer name from the first charge row
                            // between the community name and the room sign.
                            xmlHJF.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbALLResult.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                    }

                    //费用期间
                    if (strCommID == "120502")
                    {
                        // Community 120502 leaves the fee period empty.
                        xmlHJF.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        // Otherwise the requested range prints as yyyy年MM月dd日至yyyy年MM月dd日.
                        xmlHJF.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }

                    // Field groups restart at 1 on every page. For example, row index 11 at 10 per
                    // page is group 2 of page 1.
                    for (int i = p * intPage; i < maxNum; i++)
                    {
                        num++;
                        //项目名称
                        string name = "";
                        name = "fymc" + num.ToString();
                        // SecurityElement.Escape turns characters such as & and < in the charge
                        // name into XML entities.
                        xmlHJF.Append("<" + name + ">" + System.Security.SecurityElement.Escape(dtsFeeResult.Rows[i]["fymc"].ToString()) + "</" + name + ">");
                        //抄表周期
                        name = "qj" + num.ToString();
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["qj"].ToString() + "</" + name + ">");
                        //起始读数
                        name = "qd" + num.ToString();
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["qd"].ToString() + "</" + name + ">");
                        //终止读数
                        name = "zd" + num.ToString();
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["zd"].ToString() + "</" + name + ">");
                        //抄表余量
                        name = "yl" + num.ToString();
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["yl"].ToString() + "</" + name + ">");
                        //单价
                        name = "dj" + num.ToString();
                        // The ddj column is written under the tag dj.
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["ddj"].ToString() + "</" + name + ">");
                        //费用金额
                        name = "je" + num.ToString();
                        xmlHJF.Append("<" + name + ">" + dtsFeeResult.Rows[i]["je"].ToString() + "</" + name + ">");
                        // Adds to the total that runs across pages.
                        dcTotalFee += AppGlobal.StrToDec(dtsFeeResult.Rows[i]["je"].ToString());
                    }
                    if (dtsFeeResult.Rows.Count > 0)
                    {
                        // Inside this block the table has rows, so the status becomes "0".
                        strResult = "0";
                    }
                    else
                    {
                        strResult = "1";
                    }
                    //补齐空行
                    for (int i = num + 1; i <= intPage; i++)
                    {
                        //项目名称
                        string name = "";
                        // Padding: groups num+1 through intPage are written as empty elements, so
                        // every page has the same tag set. For example, a final page with 3 of 10
                        // rows gets groups 4 to 10 empty.
                        name = "fymc" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //抄表周期
                        name = "qj" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //起始读数
                        name = "qd" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //终止读数
                        name = "zd" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //抄表余量
                        name = "yl" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //单价
                        name = "dj" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                        //费用金额
                        name = "je" + i.ToString();
                        xmlHJF.Append("<" + name + "></" + name + ">");
                    }
                    #endregion
                    //解析预收金额
                    DataTable dta = null;
                    // The prepaid balance is the PrecAmount of the first row from an account
                    // query. Corporation 1213 uses the IsPrec variant, and the query runs again
                    // for every page.
                    if (strCorpID != "1213")
                    {
                        dta = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        dta = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    if (dta.Rows.Count > 0)
                    {
                        // With no rows the balance stays 0.
                        dcMemoAmount = AppGlobal.StrToDec(dta.Rows[0]["PrecAmount"].ToString());
                    }

                    #region 页数判断
                    // On a single page the summary appears at once. bcyj and bcyjdx both get
                    // dcTotalFee, and ljyj adds the earlier arrears, so 350 billed plus 120 owed
                    // prints 470.
                    if (pageCount == 1)
                    {
                        decimal dcAmount = 0;
                        dcAmount = dcTotalFee + dcBalanceAmount;
                        xmlHJF.Append("<bcyj>" + dcTotalFee + "</bcyj>");
                        xmlHJF.Append("<bcyjdx>" + dcTotalFee + "</bcyjdx>");
                        xmlHJF.Append("<qqqf>" + dcBalanceAmount + "</qqqf>");
                        xmlHJF.Append("<ljyj>" + dcAmount.ToString() + "</ljyj>");
                        xmlHJF.Append("<yjye>" + dcMemoAmount + "</yjye>");
                        xmlHJF.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // xqmc joins CorpName and the signature text with a space; only the
                        // signature is escaped.
                        xmlHJF.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strPaymenstName2) + "</xqmc>");
                        // nyr is the current date in the server culture's short date format.
                        xmlHJF.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // With several pages the summary goes only on the last one, where
                        // dcTotalFee has reached the grand total.
                        if ((p + 1) == pageCount)
                        {
                            decimal dcAmount = 0;
                            dcAmount = dcTotalFee + dcBalanceAmount;
                            xmlHJF.Append("<bcyj>" + dcTotalFee + "</bcyj>");
                            xmlHJF.Append("<bcyjdx>" + dcTotalFee + "</bcyjdx>");
                            xmlHJF.Append("<qqqf>" + dcBalanceAmount + "</qqqf>");
                            xmlHJF.Append("<ljyj>" + dcAmount.ToString() + "</ljyj>");
                            xmlHJF.Append("<yjye>" + dcMemoAmount + "</yjye>");
                            xmlHJF.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            xmlHJF.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strPaymenstName2) + "</xqmc>");
                            xmlHJF.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages leave every amount field empty and print the signature
                            // without CorpName.
                            xmlHJF.Append("<bcyj></bcyj>");
                            xmlHJF.Append("<bcyjdx></bcyjdx>");
                            xmlHJF.Append("<qqqf></qqqf>");
                            xmlHJF.Append("<ljyj></ljyj>");
                            xmlHJF.Append("<yjye></yjye>");
                            xmlHJF.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            xmlHJF.Append("<xqmc>" + System.Security.SecurityElement.Escape(strPaymenstName2) + "</xqmc>");
                            xmlHJF.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    #endregion

                    xmlHJF.Append("</ROW>");
                    #region
                    dtbALLResult.Dispose();

                    // deAmount is a decimal, so its string is never empty, and only strCompSymbol
                    // decides whether the check runs. A page is stored only for the four operators
                    // below. Any other symbol, including an empty one, stores nothing, and the
                    // comparison always uses the full total of the whole notice.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            case ">":
                                if (dcNoticeFee > deAmount)
                                {
                                    // Each stored page carries the parsed community ID, the
                                    // requested range, the user, customer and room, this page's
                                    // XML, the empty second builder, the status, the literal 1 and
                                    // UseRepID.
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlHJF.ToString(), xmlHJM.ToString(), AppGlobal.StrToInt(strResult), 1, UseRepID, LoginSQLConnStr);
                                }
                                ; break;
                            case "=":
                                if (dcNoticeFee == deAmount)
                                {
                                    // Equality compares the decimal notice total exactly against
                                    // deAmount.
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlHJF.ToString(), xmlHJM.ToString(), AppGlobal.StrToInt(strResult), 1, UseRepID, LoginSQLConnStr);
                                }
                                ; break;
                            case "<>":
                                if (dcNoticeFee != deAmount)
                                {
                                    // Stores the page whenever the notice total differs from
                                    // deAmount.
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlHJF.ToString(), xmlHJM.ToString(), AppGlobal.StrToInt(strResult), 1, UseRepID, LoginSQLConnStr);
                                }
                                ; break;
                            case ">=":
                                if (dcNoticeFee >= deAmount)
                                {
                                    // Stores the page when the notice total reaches deAmount or
                                    // exceeds it.
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlHJF.ToString(), xmlHJM.ToString(), AppGlobal.StrToInt(strResult), 1, UseRepID, LoginSQLConnStr);
                                }
                                ; break;
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }
        #endregion
    }
}
