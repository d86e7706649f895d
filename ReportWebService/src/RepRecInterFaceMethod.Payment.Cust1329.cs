/*
 * Builds a customer's fee bill for printing and stores it one page at a time. Unpaid fees in the
 * requested range are read and, when merging is on, runs of back-to-back periods with the same
 * keys and unit price are folded into one detail row of an in-memory table. A second query sums
 * older unpaid debt. The detail rows are then cut into pages of seven, and each page is serialised
 * as a ROW XML fragment with twelve numbered slots; the last page also carries the totals, the
 * older debt and the prepaid balance. Pages are handed to InsertReportPayment only when the whole
 * bill's total passes the strCompSymbol test against deAmount.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using BusinessRule;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;
using System.Globalization;
using System.Transactions;

namespace ReportWebService
{
    /// <summary>
    /// RepRecInterFaceWebServices 的摘要说明
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region 物业--帐单套打

        /// <summary>
        /// 产生报表
        /// </summary>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strCommID">项目ID</param>
        /// <param name="FeesStateDate">帐单的起始日期</param>
        /// <param name="FeesEndDate">帐单的截止日期</param>
        /// <param name="PrintContent">用于收款的问题和内容</param>
        /// <param name="IsProperty">是否公建0:否1:是</param>
        /// <param name="strCostIDs">若有传入费用则打印传入的费用帐单</param>
        /// <param name="CorpName">单位名称</param>
        /// <param name="CommName">项目名称</param>
        /// <param name="UserCode">操作员编号</param>
        /// <param name="strImage"> 图章存放位置</param>
        /// <param name="strInscribeName">管理处盖章责任人</param>
        /// <param name="iFeesDueDateType">帐单段金额根据应收时间选择筛选条件 1: 账单周期计算，2:欠费再收时间计算</param>
        public void CrePaymentRepName_Cust1329(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID
            , string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName
            , string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Set for each page in the page loop before use, and handed to InsertReportPayment
            // together with the page text.
            int iempt; //　空值
            // Holds the numbered element name, such as je3, while each detail slot of a page is
            // written.
            string sColValue = "";
            decimal PreceAmount = 0;     //期前欠费
            string sInscribeName = strInscribeName; //盖章责任人
            // Stays "0" throughout and is passed as the room argument of InsertReportPayment,
            // since the fee query below filters by customer only.
            string strRoomID = "0";

            #region 添加固定的列
            // One row per printed detail line. Every column is a string because values are
            // formatted here and later copied into the XML text as they stand; the ddj column is
            // written out under the element name dj.
            DataTable dtReport = new DataTable();
            dtReport.Columns.Add("dybh", typeof(string));
            dtReport.Columns.Add("fymc", typeof(string));
            dtReport.Columns.Add("qj", typeof(string));
            dtReport.Columns.Add("qd", typeof(string));
            dtReport.Columns.Add("zd", typeof(string));
            dtReport.Columns.Add("yl", typeof(string));
            dtReport.Columns.Add("ddj", typeof(string));
            dtReport.Columns.Add("je", typeof(string));
            #endregion
            #region 查询某客户的应本费用帐单
            // Each clause starts with and, so the pieces can be chained; the finished text goes to
            // HSPR_ContributionsFees_Filter.
            string sSQLEx = " and IsCharge = 0 ";  //未缴费
            // Parsing through StrToLong and printing the long back puts only a number into the SQL
            // text.
            sSQLEx += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            sSQLEx += " and DebtsAmount > 0 ";    //欠费金额大于 0
            // Rows with a null IsPrec count as 0 and are kept; only rows with a non-zero IsPrec
            // are left out.
            sSQLEx += "  and isnull(IsPrec,0) = 0  ";
            // IsProperty "2" adds no clause, so rows with any IsProperty value are billed; any
            // other input is parsed with StrToInt and matched exactly.
            if (IsProperty != "2")
            { //传入是否公建
                sSQLEx += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            /*===若有选择特定的费用项目则查询出的数据只包含要打印的项目==*/
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // The list is normalised by ToCostIdList1329 before it goes into the in clause.
                sSQLEx += " and CostID in ( " + ToCostIdList1329(strCostIDs) + ")";
            }

            // Both bounds are rendered once as invariant yyyy-MM-dd HH:mm:ss text and reused in
            // every date clause of this query.
            string sqlFeesStateDate = ToSqlDate1329(FeesStateDate);
            string sqlFeesEndDate = ToSqlDate1329(FeesEndDate);
            // SQL between includes both bounds.
            string DateWhere = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";

            // Mode 2 also accepts a fee whose NewAccountsDuedate falls in the range, even when its
            // AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                DateWhere += " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
            }
            // The parentheses keep the or from mode 2 inside the date test. Without them, SQL
            // would bind and tighter than or, and a NewAccountsDuedate match would get past the
            // IsCharge, CustID and other clauses before it.
            sSQLEx += " and (" + DateWhere + ")";


            // The merge below only compares a row with the one right after it, so runs are formed
            // in the order this filter returns the rows.
            DataTable dtFees = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(sSQLEx);
            #endregion

            #region 查询出入住进的业主账单数据(本期的)
            // With no fees in range dtReport stays empty. The page block below is then skipped and
            // nothing is stored, even when older debt exists.
            if (dtFees.Rows.Count > 0)
            {

                string strCostName = "";
                string sRoomSign = "";
                string sFeesDueDate = "";
                string psgFeesStateDate = "";
                string psgFeesEndDate = "";
                string sStanMemo = "";
                string sFeesMemo = "";
                string sStartDegree = "";
                string sEndDegree = "";
                string sDosage = "";
                // Key fields of the current row. A row can only join a run when every one of these
                // matches the next row.
                long ICostID = 0, nCustID = 0, nRoomID = 0, nHandID = 0, nIncidentID = 0, nLeaseContID = 0, nContID = 0;
                // The same keys read from the next row for that comparison.
                long Temp_CostID = 0, Temp_CustID = 0, Temp_RoomID = 0, Temp_HandID = 0, Temp_IncidentID = 0, Temp_LeaseContID = 0, Temp_ContID = 0;
                string sMeterSign = "";
                string Temp_MeterSign = "";

                decimal deDueAmount;  //应收款
                decimal SumAmount = 0;  //合并费用(求欠费总金额)
                decimal deUnitPrice; //单价
                string rqStartDate = "";    //起始日期
                string rqEndDate = "";      //结束日期
                string Temp_FeesStateDate = "";
                string Temp_FeesEndDate = "";
                // Running total of the current merged run; it goes back to 0 each time a run is
                // printed.
                decimal SumMonthAmount = 0;   //合并期间总金额
                decimal Temp_deUnitPrice = 0;   //下个单价
                // Used to tell when the look-ahead has passed the last row.
                int iCount = dtFees.Rows.Count;
                // A lone row is printed in the non-merged layout, with yy年M月 period text and no
                // dybh value.
                if (dtFees.Rows.Count == 1)
                {
                    strIsComb = "0";    //只有一条的时候, 就不合并
                }
                // Position of dr in dtFees. It is advanced at the bottom of each pass so that the
                // next row can be looked up by index.
                int iRowIndex = 0;


                foreach (DataRow dr in dtFees.Rows)  //行循环查询出数据
                {
                    // IDs go through StrToLong so that they compare as numbers with the next row's
                    // IDs.
                    ICostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    nCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    nRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    nHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    nIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    nLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    nContID = AppGlobal.StrToLong(dr["ContID"].ToString());


                    // PerStanAmount is part of the run key, so a change of unit price between rows
                    // ends a run.
                    deUnitPrice = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    // A non-empty MeterSign marks a metered fee, which prints readings in place of
                    // period dates.
                    sMeterSign = dr["MeterSign"].ToString();

                    sRoomSign = dr["RoomSign"].ToString();
                    sStanMemo = dr["StanMemo"].ToString();//标准备注
                    sFeesMemo = dr["FeesMemo"].ToString();   //费用备注
                    strCostName = dr["CostName"].ToString();
                    sFeesDueDate = dr["FeesDueDate"].ToString();

                    psgFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());   //账期起始
                    psgFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());   //账期截止

                    // These readings feed the non-merged layout; the merged layout reads StanMemo
                    // again when it writes a row.
                    sStartDegree = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                    sEndDegree = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                    sDosage = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");

                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    SumAmount += deDueAmount;
                    // This row's due amount, which the merge steps add to SumMonthAmount.
                    decimal Temp_deDueAmount = deDueAmount;

                    if (strIsComb == "1")   //判断是否合并,不合并则循环一次下次循环便不再循环
                    {
                        //下个账单的数据
                        int iIndex = iRowIndex + 1 < iCount ? iRowIndex + 1 : 0;
                        // On the last row the index has wrapped to 0. The iIndex != 0 test below
                        // then sends that row to the closing branch, so the final run is always
                        // printed.
                        DataRow drNext = dtFees.Rows[iIndex];
                        Temp_CostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        Temp_CustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        Temp_RoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        Temp_HandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        Temp_IncidentID = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        Temp_LeaseContID = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        Temp_ContID = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        Temp_deUnitPrice = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        Temp_MeterSign = drNext["MeterSign"].ToString();

                        Temp_FeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());   //账期起始
                        Temp_FeesEndDate = AppGlobal.StrDateToDate(drNext["FeesEndDate"].ToString());        //账期截止

                        // All seven IDs, the meter marker and the unit price must match the next
                        // row, and a next row must exist; otherwise this row closes the current
                        // run.
                        if (Temp_CostID == ICostID && Temp_CustID == nCustID && Temp_RoomID == nRoomID && Temp_HandID == nHandID && Temp_MeterSign == sMeterSign
                            && Temp_IncidentID == nIncidentID && Temp_LeaseContID == nLeaseContID && Temp_ContID == nContID && Temp_deUnitPrice == deUnitPrice && iIndex != 0)
                        {
                            // Metered and unmetered fees take identical run steps in the two arms
                            // below; which cells a printed row fills is decided later by
                            // sMeterSign.
                            if (sMeterSign == "")
                            {
                                // Two periods are contiguous when the next one starts on this end
                                // date or on the day after it. A period ending on day 31 followed
                                // by one starting on day 1 of the next month joins the run; a
                                // one-month gap ends it.
                                if (AppGlobal.StrToDate(psgFeesEndDate) == AppGlobal.StrToDate(Temp_FeesStateDate) || AppGlobal.StrToDate(psgFeesEndDate).AddDays(1) == AppGlobal.StrToDate(Temp_FeesStateDate))
                                {
                                    // Only the first row of a run seeds the start date; later rows
                                    // keep it and just move the end date.
                                    if (rqStartDate == "")
                                    {
                                        rqStartDate = psgFeesStateDate;
                                    }
                                    rqEndDate = psgFeesEndDate;
                                    // Contiguous, so this row joins the run and nothing is printed
                                    // yet; the row that ends the run prints the whole total.
                                    SumMonthAmount += Temp_deDueAmount;
                                }
                                else
                                {
                                    // A gap follows this row. The row still belongs to the run, so
                                    // its amount is added and the run is printed now.
                                    if (rqStartDate == "")
                                    {
                                        rqStartDate = psgFeesStateDate;
                                    }
                                    rqEndDate = psgFeesEndDate;

                                    // Both arms give the same value, the run total including this
                                    // row. Two earlier rows of 100 plus this row of 100 leave
                                    // SumMonthAmount at 300.
                                    if (SumMonthAmount != 0)
                                    {
                                        SumMonthAmount += Temp_deDueAmount;
                                    }
                                    else
                                    {
                                        SumMonthAmount = Temp_deDueAmount;
                                    }
                                    #region 跳段
                                    // Worked run: three monthly rows of 100 with back-to-back
                                    // periods give one printed row. Its qj spans the first to the
                                    // third month and its je is 300.
                                    DataRow newRow = dtReport.NewRow();
                                    newRow["dybh"] = sRoomSign;
                                    newRow["fymc"] = strCostName;
                                    // Every corp except "1241" shows a two-digit year, cut from
                                    // the four-digit year string; "1241" shows the full year.
                                    if (strCorpID != "1241")
                                    {
                                        // When CompDateMonth returns more than 0, both ends are
                                        // shown, so a run over months 1 to 3 prints as yy.1-yy.3.
                                        // Otherwise a single year and month are shown.
                                        if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            // Single-month form: the year comes from the start
                                            // date and the month from the end date.
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                    }

                                    // sStanMemo belongs to the current row, the last of the run,
                                    // so a merged metered row shows that row's readings and price.
                                    if (sMeterSign != "")
                                    {
                                        newRow["qd"] = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                                        newRow["zd"] = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                                        newRow["yl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");
                                        newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // Unmetered rows show the run's first start date and last
                                        // end date as qd and zd.
                                        newRow["qd"] = rqStartDate;
                                        newRow["zd"] = rqEndDate;
                                        string stanValue = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (stanValue != "")
                                        {
                                            // Num gets a square-metre sign; when Num is missing
                                            // the usage cell is blank.
                                            stanValue = stanValue + "㎡";
                                            newRow["yl"] = stanValue;
                                        }
                                        else
                                        {
                                            newRow["yl"] = "";
                                        }
                                        newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    // je is the whole run total, not just this row's amount.
                                    newRow["je"] = SumMonthAmount.ToString();
                                    dtReport.Rows.Add(newRow);
                                    dtReport.AcceptChanges();
                                    #endregion

                                    // Clearing the run state makes the next row seed a fresh start
                                    // date and total.
                                    rqStartDate = "";
                                    rqEndDate = "";
                                    SumMonthAmount = 0;
                                }
                            }
                            else
                            {
                                // Same contiguity test and run steps as the unmetered arm above.
                                if (AppGlobal.StrToDate(psgFeesEndDate) == AppGlobal.StrToDate(Temp_FeesStateDate) || AppGlobal.StrToDate(psgFeesEndDate).AddDays(1) == AppGlobal.StrToDate(Temp_FeesStateDate))
                                {
                                    if (rqStartDate == "")
                                    {
                                        rqStartDate = psgFeesStateDate;
                                    }
                                    rqEndDate = psgFeesEndDate;
                                    SumMonthAmount += Temp_deDueAmount;
                                }
                                else
                                {
                                    if (rqStartDate == "")
                                    {
                                        rqStartDate = psgFeesStateDate;
                                    }
                                    rqEndDate = psgFeesEndDate;

                                    if (SumMonthAmount != 0)
                                    {
                                        SumMonthAmount += Temp_deDueAmount;
                                    }
                                    else
                                    {
                                        SumMonthAmount = Temp_deDueAmount;
                                    }
                                    #region 跳段
                                    DataRow newRow = dtReport.NewRow();
                                    newRow["dybh"] = sRoomSign;
                                    newRow["fymc"] = strCostName;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                        }
                                    }

                                    if (sMeterSign != "")
                                    {
                                        newRow["qd"] = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                                        newRow["zd"] = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                                        newRow["yl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");
                                        newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                                    }
                                    else
                                    {
                                        newRow["qd"] = rqStartDate;
                                        newRow["zd"] = rqEndDate;
                                        string stanValue = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (stanValue != "")
                                        {
                                            stanValue = stanValue + "㎡";
                                            newRow["yl"] = stanValue;
                                        }
                                        else
                                        {
                                            newRow["yl"] = "";
                                        }
                                        newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    newRow["je"] = SumMonthAmount.ToString();
                                    dtReport.Rows.Add(newRow);
                                    dtReport.AcceptChanges();
                                    #endregion

                                    rqStartDate = "";
                                    rqEndDate = "";
                                    SumMonthAmount = 0;
                                }
                            }
                        }
                        else   //跳段数据
                        {
                            // The next row differs in keys or price, or this is the last row, so
                            // the run ends here whether or not earlier rows built it up.
                            if (rqStartDate == "")
                            {
                                rqStartDate = psgFeesStateDate;
                            }
                            rqEndDate = psgFeesEndDate;

                            // A row with no earlier run prints just its own amount, because
                            // SumMonthAmount starts from 0.
                            SumMonthAmount += Temp_deDueAmount;

                            #region 跳段
                            DataRow newRow = dtReport.NewRow();
                            newRow["dybh"] = sRoomSign;
                            newRow["fymc"] = strCostName;
                            if (strCorpID != "1241")
                            {
                                if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                }
                                else
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                }
                            }
                            else
                            {
                                if (AppGlobal.CompDateMonth(rqStartDate, rqEndDate) > 0) //判断跨月时间
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(rqEndDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                }
                                else
                                {
                                    newRow["qj"] = AppGlobal.StrToDate(rqStartDate).Year.ToString() + "." + AppGlobal.StrToDate(rqEndDate).Month.ToString();
                                }
                            }

                            if (sMeterSign != "")
                            {
                                newRow["qd"] = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                                newRow["zd"] = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                                newRow["yl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                            }
                            else
                            {
                                newRow["qd"] = rqStartDate;
                                newRow["zd"] = rqEndDate;
                                string stanValue = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                if (stanValue != "")
                                {
                                    stanValue = stanValue + "㎡";
                                    newRow["yl"] = stanValue;
                                }
                                else
                                {
                                    newRow["yl"] = "";
                                }
                                newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                            }

                            newRow["je"] = SumMonthAmount.ToString(); ;
                            dtReport.Rows.Add(newRow);
                            dtReport.AcceptChanges();
                            #endregion

                            rqStartDate = "";
                            rqEndDate = "";
                            SumMonthAmount = 0;

                        }
                    }
                    else  //不合并则直接添加一行
                    {
                        #region 不合并
                        // Without merging there is one printed row per fee row, and dybh is left
                        // unset; a DBNull cell turns into empty text in the XML.
                        DataRow newRow = dtReport.NewRow();
                        newRow["fymc"] = strCostName;
                        // The period is labelled by the month of FeesEndDate, falling back to
                        // FeesDueDate when FeesEndDate is empty; an end in month 3 prints as
                        // yy年3月.
                        if (psgFeesEndDate != "")
                        {
                            newRow["qj"] = AppGlobal.StrToDate(psgFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(psgFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            newRow["qj"] = AppGlobal.StrToDate(sFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sFeesDueDate).Month.ToString() + "月";
                        }
                        // Metered fees show the readings parsed from StanMemo before the merge
                        // test.
                        if (sMeterSign != "")
                        {
                            newRow["qd"] = sStartDegree;
                            newRow["zd"] = sEndDegree;
                            newRow["yl"] = sDosage;
                            newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                        }
                        else
                        {
                            newRow["qd"] = psgFeesStateDate;
                            newRow["zd"] = psgFeesEndDate;
                            // qj is set again by the same rule as above, giving the same value.
                            if (psgFeesEndDate != "")
                            {
                                newRow["qj"] = AppGlobal.StrToDate(psgFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(psgFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                newRow["qj"] = AppGlobal.StrToDate(sFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sFeesDueDate).Month.ToString() + "月";
                            }
                            string stanValue = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                            if (stanValue != "")
                            {
                                // For project "100022" the usage cell stays blank even when Num is
                                // present.
                                if (strCommID.ToString() != "100022")
                                {
                                    stanValue = stanValue + "㎡";
                                    newRow["yl"] = stanValue;
                                }
                                else
                                {
                                    newRow["yl"] = "";
                                }
                            }
                            else
                            {
                                newRow["yl"] = "";
                            }
                            newRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                        }

                        // Without merging, je is this row's own due amount.
                        newRow["je"] = deDueAmount.ToString();
                        dtReport.Rows.Add(newRow);
                        dtReport.AcceptChanges();
                        #endregion
                    }
                    // This must stay at the end of the loop body so that iRowIndex matches dr's
                    // position on the next pass.
                    iRowIndex++;
                }
            }

            #endregion
            #region 期前数据-查询出入住进的业主账单数据(期前的)
            // Older debt: unpaid rows due before the bill's start date, with no upper date bound
            // and no IsProperty or CostID clause, read through HSPR_Fees_Base_Filter rather than
            // the main query.
            string sSQLExTP = " and IsCharge = 0 ";  //未缴费
            sSQLExTP += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + "";
            sSQLExTP += " and DebtsAmount > 0 ";    //欠费金额大于 0
            // Strictly before the start date, so a fee due on the start day is not counted here.
            sSQLExTP += " and AccountsDueDate < '" + ToSqlDate1329(FeesStateDate) + "' ";    //账单时间
            sSQLExTP += "  and isnull(IsPrec,0) = 0  ";
            //插入一个单独的查询实体
            DBComTables.Charges.TbHSPRFees ansTbFees = new DBComTables.Charges.TbHSPRFees();
            // The filter text travels inside the TbHSPRFees object, which is passed by ref to the
            // query call.
            ansTbFees.SQLEx = sSQLExTP;
            //查询出来
            DataTable dtTPFees = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref ansTbFees);

            if (dtTPFees.Rows.Count > 0)
            {
                for (int a = 0; a < dtTPFees.Rows.Count; a++)
                {
                    // PreceAmount is the sum of the debts still owed on those earlier rows. It is
                    // printed only on the last page.
                    PreceAmount += AppGlobal.StrToDec(dtTPFees.Rows[a]["DebtsAmount"].ToString());
                }
            }
            #endregion
            #region 拼接帐单段
            //将拼接的XML字符串传递过去
            if (dtReport.Rows.Count > 0)
            {
                //最大7行，超过分两段
                int Pages = 0;
                // Seven detail rows per page, rounded up: 14 rows give 2 pages and 15 rows give 3.
                if (dtReport.Rows.Count % 7 == 0)
                {
                    Pages = dtReport.Rows.Count / 7;
                }
                else
                {
                    Pages = dtReport.Rows.Count / 7 + 1;
                }

                decimal deSumTotalAmount = 0;   //本期总金额
                // Total of every printed row, summed before any page is built so that the deAmount
                // test can run on the first page.
                decimal deAllTotalAmount = 0;
                foreach (DataRow drTotal in dtReport.Rows)
                {
                    deAllTotalAmount += AppGlobal.StrToDec(drTotal["je"].ToString());
                }
                // Each pass builds one page and may store it.
                for (int i = 0; i < Pages; i++)
                {
                    // Page i covers rows i*7 up to maxRow - 1; with 15 rows the third page holds
                    // only row 14.
                    int maxRow = (i + 1) * 7;   //单个7条 SQL查询条
                    int iRowsNo = 0;    //明细行数
                    StringBuilder stringBuilder = new StringBuilder("");    //根节点下的子节点拼接串
                    // Never appended to, so it is passed as empty attachment text with each stored
                    // page.
                    StringBuilder strXlsAttach = new StringBuilder("");     //根节点下的欠费帐亦附件信息子节点拼接串
                    decimal dePrecAmount = 0;    //预交余额
                    // Clamp for a last page that is only partly filled.
                    if (maxRow > dtReport.Rows.Count)
                    {
                        maxRow = dtReport.Rows.Count;
                    }
                    stringBuilder.Append("<ROW>");
                    // The customer name comes from the first fee row; dtFees has rows whenever
                    // this block runs.
                    stringBuilder.Append("<yqr>至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The heading shows the requested FeesStateDate to FeesEndDate, not the
                    // periods of the printed rows.
                    stringBuilder.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");
                    for (int j = i * 7; j < maxRow; j++)
                    {
                        // iRowsNo starts again at 1 on each page, so the third row on any page
                        // writes dybh3 through je3.
                        iRowsNo++;
                        sColValue = "dybh" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + System.Security.SecurityElement.Escape(dtReport.Rows[j]["dybh"].ToString()) + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "fymc" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + System.Security.SecurityElement.Escape(dtReport.Rows[j]["fymc"].ToString()) + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "qj" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["qj"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "qd" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["qd"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "zd" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["zd"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "yl" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["yl"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "dj" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["ddj"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        sColValue = "je" + iRowsNo.ToString();
                        stringBuilder.Append("<" + sColValue + ">" + dtReport.Rows[j]["je"].ToString() + "</" + sColValue + ">");  //动态拼接列
                        // deSumTotalAmount is declared outside the page loop, so it keeps adding
                        // across pages. With page totals of 100 and 50, it holds 100 on page 1 and
                        // 150 on page 2.
                        deSumTotalAmount += AppGlobal.StrToDec(dtReport.Rows[j]["je"].ToString());
                    }

                    #region 其他不存在的条目
                    if (dtReport.Rows.Count > 0)
                    {
                        iempt = 0;
                    }
                    else
                    {
                        iempt = 1;  //空值
                    }
                    // Slots after the last filled one, up to 12, are written as empty elements. A
                    // page with 3 rows gets empty slots 4 to 12, so every page carries the same
                    // set of elements.
                    for (int k = iRowsNo + 1; k <= 12; k++)
                    {
                        sColValue = "dybh" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "fymc" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "qj" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "qd" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "zd" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "yl" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "dj" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                        sColValue = "je" + k.ToString();
                        stringBuilder.Append("<" + sColValue + "></" + sColValue + ">");//空值
                    }
                    #endregion
                    #region 期前
                    // Prepaid balance is PrecAmount from the first returned row, or 0 when none
                    // comes back; it is fetched again on every page.
                    DataTable dtPreceAmount = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtPreceAmount.Rows.Count > 0)
                    {
                        dePrecAmount = AppGlobal.StrToDec(dtPreceAmount.Rows[0]["PrecAmount"].ToString());
                    }
                    /*============期前的数据放到最后一段上==========*/
                    if (Pages == 1)
                    {
                        decimal sumPreceAmount = 0;
                        // Amount due is the bill total plus older debt minus the prepaid balance:
                        // 300 + 50 - 80 gives 270.
                        sumPreceAmount = deSumTotalAmount + PreceAmount - dePrecAmount;
                        stringBuilder.Append("<bcyj>" + deSumTotalAmount + "</bcyj>");
                        stringBuilder.Append("<qqqf>" + PreceAmount + "</qqqf>");
                        stringBuilder.Append("<ljyj>" + sumPreceAmount.ToString() + "</ljyj>");
                        stringBuilder.Append("<yjye>" + dePrecAmount + "</yjye>");
                        stringBuilder.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        stringBuilder.Append("<xqmc>" + System.Security.SecurityElement.Escape(sInscribeName) + "</xqmc>");
                        // nyr is the server's current date in the thread culture's short date
                        // format.
                        stringBuilder.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // Only the final page carries the totals. Earlier pages print empty total
                        // cells but keep the notice text, the signer and the date.
                        if ((i + 1) == Pages)
                        {
                            decimal sumPreceAmount = 0;
                            sumPreceAmount = deSumTotalAmount + PreceAmount - dePrecAmount;
                            stringBuilder.Append("<bcyj>" + deSumTotalAmount + "</bcyj>");
                            stringBuilder.Append("<qqqf>" + PreceAmount + "</qqqf>");
                            stringBuilder.Append("<ljyj>" + sumPreceAmount.ToString() + "</ljyj>");
                            stringBuilder.Append("<yjye>" + dePrecAmount + "</yjye>");
                            stringBuilder.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            stringBuilder.Append("<xqmc>" + System.Security.SecurityElement.Escape(sInscribeName) + "</xqmc>");
                            stringBuilder.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            stringBuilder.Append("<bcyj></bcyj>");
                            stringBuilder.Append("<qqqf></qqqf>");//空值
                            stringBuilder.Append("<ljyj></ljyj>");//空值
                            stringBuilder.Append("<yjye></yjye>");//空值
                            stringBuilder.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            stringBuilder.Append("<xqmc>" + System.Security.SecurityElement.Escape(sInscribeName) + "</xqmc>");
                            stringBuilder.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    #endregion
                    stringBuilder.Append("</ROW>");

                    dtFees.Dispose();
                    // With an empty strCompSymbol no page is stored at all.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" are recognised; any other symbol falls to
                        // default and stores nothing.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // Each page is stored only when the total of all pages passes the
                                // test against deAmount, so a bill is stored whole or not at all.
                                if (deAllTotalAmount != deAmount)
                                {
                                    // Each page is inserted by its own call, so a three-page bill
                                    // gives three calls with the same range, customer and
                                    // UseRepID.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stringBuilder.ToString(), strXlsAttach.ToString(), iempt, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                // With deAmount 500, a bill totalling exactly 500 is stored here
                                // but not under ">".
                                if (deAllTotalAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stringBuilder.ToString(), strXlsAttach.ToString(), iempt, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deAllTotalAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stringBuilder.ToString(), strXlsAttach.ToString(), iempt, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deAllTotalAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stringBuilder.ToString(), strXlsAttach.ToString(), iempt, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Renders a date string as SQL literal text. The invariant culture keeps ':' as the time
        /// separator and the Gregorian calendar, whatever the thread culture is.
        /// </summary>
        private static string ToSqlDate1329(string date)
        {
            return AppGlobal.StrToDate(date).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on commas, trims each part, drops blanks and re-renders each part through
        /// StrToLong, so only numbers reach the in clause: " 12, ,7" becomes "12,7".
        /// </summary>
        private static string ToCostIdList1329(string ids)
        {
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => s != "").Select(s => AppGlobal.StrToLong(s).ToString()));
        }

        #endregion
    }
}
