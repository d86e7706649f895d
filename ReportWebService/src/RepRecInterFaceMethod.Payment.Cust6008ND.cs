/*
 * Builds the printable payment notice data for one customer. It queries unpaid, non-prepaid
 * charges in a date range, turns them into display lines, adds up earlier arrears, and saves the
 * result page by page as XML rows through InsertReportPayment. Filters are assembled as SQL text:
 * Cust6008EscapeSql doubles quotes in the date values, and Cust6008IdList reduces the cost-ID list
 * to digits, commas and spaces. Charge rows become lines in an in-memory DataTable, either one
 * line per row or, in combined mode, one line per run of adjacent rows that share the same keys
 * and touching periods. That table is cut into pages with a fixed number of slots, each page
 * padded with empty slots, and only the last page carries the totals, arrears and prepaid balance.
 * A page is saved only when a comparison symbol is given and the notice's total passes it against
 * deAmount.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Charges;
using BusinessRule;
using System.Data;

namespace ReportWebService
{
    /// <summary>
    /// 物管通-收费通知单接口
    /// </summary>
    public partial class RepRecInterFaceMethod
    {

        #region Cust6008    收费打印通知单
        /// <summary>
        /// 创建收费通知单(名称拼接)
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接Str</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房间ID</param>
        /// <param name="strCommID">项目ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">收费开始日期</param>
        /// <param name="FeesEndDate">收费结束日期</param>
        /// <param name="PrintContent">晚朝话语内容</param>
        /// <param name="IsProperty">费用方式(0:应收,1:预收</param>
        /// <param name="strCostIDs">筛选费用项目</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">项目名称</param>
        /// <param name="UserCode">制表人</param>
        /// <param name="UserName">制表人姓名</param>
        /// <param name="strInscribeName">名称拼接(房间或客户)</param>
        /// <param name="iFeesDueDateType">收费条件: 1:应收日期 2:统筹日期</param>
        /// <param name="iStartNum">合并打印数量</param>
        /// <param name="UseRepID">报表ID</param>
        /// <param name="strIsComb">组合费用(0:否 1:是)  默认为0</param>
        /// <param name="strCompSymbol">筛选条件(> 大于 >= 大于等于 = 等于 <> 不等于)</param>
        /// <param name="deAmount">打印金额</param>
        /// <param name="OrderDate">制表日期</param>
        public void CrePaymentRepNameND_Cust6008(string LoginSQLConnStr, string strCustID, string strRoomID
              , string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate
              , string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName
              , string UserCode, string UserName, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount , string OrderDate)
        {
            // strFeesId collects one JSON-like fragment per listed charge row, each ending in a
            // comma.
            string strFeesId = "";      //统筹ID
            string strReplaceSign = "";
            // iIsEmpty is assigned only inside the page loop, before its one use in
            // InsertReportPayment.
            int iIsEmpty;
            string Caption = "";
            
            decimal StanAmount = 0; //定额
            // deAllAmount ends as the sum of DebtsAmount over earlier unpaid rows for this
            // customer and room, and it feeds qqqf and ljyj on the last page.
            decimal deAllAmount = 0;   //往期欠费
            string strinscribename = strInscribeName;
            //验证制表日期参数
            if (string.IsNullOrEmpty(OrderDate))
                OrderDate = DateTime.Now.ToShortDateString(); 

            #region 临时表结构创建
            // Working table of printed lines, one row per notice line, with every column as text.
            // qd and zd hold the start and end readings for metered charges but the start and end
            // dates otherwise.
            DataTable sTable = new DataTable();
            sTable.Columns.Add("dybh", typeof(string));
            sTable.Columns.Add("fymc", typeof(string));
            sTable.Columns.Add("qj", typeof(string));
            sTable.Columns.Add("qd", typeof(string));
            sTable.Columns.Add("zd", typeof(string));
            sTable.Columns.Add("yl", typeof(string));
            sTable.Columns.Add("ddj", typeof(string));
            sTable.Columns.Add("je", typeof(string));
            #endregion

            TWBusinRule FeesBR = null;
            // Base filter for the listed charges: unpaid (IsCharge = 0), this customer only,
            // positive DebtsAmount, and IsPrec null or 0. The customer ID goes through StrToLong,
            // so only a number reaches the SQL text.
            string SQLEx = " and IsCharge = 0 ";
            SQLEx = SQLEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            SQLEx += " and DebtsAmount > 0 ";
            SQLEx += "  and isnull(IsPrec,0) = 0  ";

            // IsProperty "2" applies no property filter. Any other value is parsed with StrToInt
            // and matched against IsProperty, with null treated as 0.
            if (IsProperty != "2") //费用方式(0:应收,1:预收
            {
                SQLEx = SQLEx + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            // Cost IDs pass through Cust6008IdList first, so the IN list holds only digits, commas
            // and spaces.
            if (!string.IsNullOrEmpty(strCostIDs)) //费用ID
            {
                SQLEx = SQLEx + " and CostID in ( " + Cust6008IdList(strCostIDs) + ")";
            }

            // The period test matches AccountsDueDate between the two dates inclusive. The date
            // strings are quote-escaped but otherwise passed as given, so their format must be one
            // the database accepts.
            string strWhereDate = "AccountsDueDate between '" + Cust6008EscapeSql(FeesStateDate) + "' and '" + Cust6008EscapeSql(FeesEndDate) + "'";

            // Due-date type 2 also accepts rows whose NewAccountsDuedate falls in the range; any
            // other type uses AccountsDueDate alone.
            if (iFeesDueDateType == 2)
            {
                strWhereDate =strWhereDate +" or NewAccountsDuedate between '" + Cust6008EscapeSql(FeesStateDate) + "' and '" + Cust6008EscapeSql(FeesEndDate) + "' ";
            }

            // SQLExListed keeps the filter as it was before the date clause is added, so the
            // arrears query below can reuse the same conditions.
            string SQLExListed = SQLEx;
            // The date clause is wrapped in parentheses so the OR added for type 2 stays inside
            // it. Without them, a row matching the NewAccountsDuedate test would be selected
            // whatever its customer, payment state or cost.
            SQLEx = SQLEx + " and (" + strWhereDate + ")";

            // One TWBusinRule built on the caller's connection string serves both the
            // listed-charges query and the arrears query.
            FeesBR = new TWBusinRule(LoginSQLConnStr);

            // In combined mode each row is compared only with the row after it, so which rows
            // merge depends on the order in which this filter returns them.
            DataTable sFeesTable = FeesBR.HSPR_ContributionsFees_Filter(SQLEx);
            // With no matching charges, sTable stays empty and nothing is saved, but the arrears
            // query below still runs.
            if (sFeesTable.Rows.Count > 0)
            {
                  

                #region 变量
               
                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStartDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";
                string strRoomSign = "";

                long intCostID = 0;
                long intfeesCustID = 0;
                long intRoomID = 0;
                long intHandID = 0;
                long intIncidentID = 0;
                long intLeaseContID = 0;
                long intContID = 0;

                decimal PerAmount = 0;
                string strMeterSign = "";
                string sStanMemo = "";
                string sFeesMemo = "";

                // The ...Pre key variables hold the next row's values for the combined-mode
                // comparison, and they are reloaded on every iteration.
                long intCostIDPre = 0;
                long intCustIDPre = 0;
                long intRoomIDPre = 0;
                long intHandIDPre = 0;
                long intIncidentIDPre = 0;
                long intLeaseContIDPre = 0;
                long intContIDPre = 0;

                decimal PerAmountPre = 0;
                string strMeterSignPre = "";

                string strFeesDueMonth = "";
                // startDateMinPre, endDateMaxPre, StartDegreePre, EndDegreePre and curAmountPre
                // form the running group: the first start, the latest end and the summed amount of
                // the rows merged so far. They are empty or zero when no group is open.
                string startDateMinPre = "";
                string endDateMaxPre = "";

                #region

                
                #endregion
                decimal dueAmountPre = 0;
                decimal curAmountPre = 0;//当月欠费

                decimal dueAmount = 0;    //本次合计
                decimal curAmount = 0;
                decimal allAmount = 0;

                string startDatePre = ""; //记录提交use_from_degree_date
                string endDatePre = "";   //记录提交use_to_degree_date
                string StartDegreePre = "";   //记录提交use_from_degree
                string EndDegreePre = "";   //记录提交use_to_degree

                #endregion

                int intFeesRowsCount = sFeesTable.Rows.Count;

                // A single charge has nothing to merge with, so combined mode is turned off and
                // the row prints on its own.
                if (sFeesTable.Rows.Count == 1)
                {
                    strIsComb =  "0";
                }
                
                int j=0;

                foreach (DataRow r in sFeesTable.Rows)
                {
                    strFeesId = strFeesId + "{\"FeesId\":\"" + r["FeesId"].ToString() + "\"},";

                    // Key fields of the current row. In combined mode, all of them, plus MeterSign
                    // and PerStanAmount, must equal the next row's values before the two rows can
                    // merge.
                    intCostID = AppGlobal.StrToLong(r["CostID"].ToString());
                    intfeesCustID = AppGlobal.StrToLong(r["CustID"].ToString());
                    intRoomID = AppGlobal.StrToLong(r["RoomID"].ToString());
                    intHandID = AppGlobal.StrToLong(r["HandID"].ToString());
                    intIncidentID = AppGlobal.StrToLong(r["IncidentID"].ToString());
                    intLeaseContID = AppGlobal.StrToLong(r["LeaseContID"].ToString());
                    intContID = AppGlobal.StrToLong(r["ContID"].ToString());

                    PerAmount = AppGlobal.StrToDec(r["PerStanAmount"].ToString());
                    strMeterSign = r["MeterSign"].ToString();

                    strRoomSign = r["RoomSign"].ToString();
                    sStanMemo = r["StanMemo"].ToString();
                    sFeesMemo = r["FeesMemo"].ToString();

                    strCostName = r["CostName"].ToString();
                    strFeesDueDate = r["FeesDueDate"].ToString();
                    // Period start and end come from FeesStateDate and FeesEndDate. The degree
                    // readings and dosage are read from the StanMemo text by key.
                    strFeesStartDate = AppGlobal.StrDateToDate(r["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(r["FeesEndDate"].ToString());
                    strStartDegree = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");

                    if (strFeesDueDate != "")
                    {
                        // strFeesDueMonth is updated only when a due date exists. A row without one
                        // keeps the previous row's month.
                        strFeesDueMonth = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    // Each row contributes its DueAmount as the printed amount, even though the
                    // query selected rows by a positive DebtsAmount.
                    dueAmount = AppGlobal.StrToDec(r["DueAmount"].ToString());
                    allAmount = allAmount + dueAmount;

                    curAmount = dueAmount;

                    // Combined mode (strIsComb "1") may merge several charge rows into one line;
                    // any other value prints one line per row.
                    if (strIsComb == "1")  //是否合并打印
                    {
                        int nextIndex = j + 1;                       
                        // The last row reads row 0 as its "next" row, but it is always treated as
                        // different from it, so the last row's line is always written.
                        if (nextIndex >= intFeesRowsCount) nextIndex = 0;
                        DataRow row = sFeesTable.Rows[nextIndex];

                        intCostIDPre = AppGlobal.StrToLong(row["CostID"].ToString());
                        intCustIDPre = AppGlobal.StrToLong(row["CustID"].ToString());
                        intRoomIDPre = AppGlobal.StrToLong(row["RoomID"].ToString());
                        intHandIDPre = AppGlobal.StrToLong(row["HandID"].ToString());
                        intIncidentIDPre = AppGlobal.StrToLong(row["IncidentID"].ToString());
                        intLeaseContIDPre = AppGlobal.StrToLong(row["LeaseContID"].ToString());
                        intContIDPre = AppGlobal.StrToLong(row["ContID"].ToString());

                        PerAmountPre = AppGlobal.StrToDec(row["PerStanAmount"].ToString());
                        strMeterSignPre = row["MeterSign"].ToString();

                        startDatePre = AppGlobal.StrDateToDate(row["FeesStateDate"].ToString());
                        endDatePre = AppGlobal.StrDateToDate(row["FeesEndDate"].ToString());

                        //与下一条数据进行比较
                        if (j + 1 < intFeesRowsCount && intCostIDPre == intCostID && intCustIDPre == intfeesCustID && intRoomIDPre == intRoomID
                            && intHandIDPre == intHandID && strMeterSignPre == strMeterSign && intIncidentID == intIncidentIDPre
                            && intLeaseContID == intLeaseContIDPre && intContID == intContIDPre && PerAmount == PerAmountPre)
                        {
                            // Both branches below follow the same continuity rule. A metered row
                            // and an unmetered row differ only in which cells the finished line
                            // fills.
                            if (strMeterSign == "")
                            {   //时间连续（或者相隔1天）
                                // Periods count as touching when this row ends on the next row's
                                // start day or the day before it. For example, a row ending on the
                                // 31st of one month and a next row starting on the 1st of the
                                // following month merge; a gap of two days or more closes the
                                // group in the else branch.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(startDatePre) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(startDatePre))
                                {   //比较prelargeTime局部开始时间，如果为空，则给它赋值
                                    // The first row of a group fixes its start date and start
                                    // reading, and later rows only move the end forward and add
                                    // their amount. No line is written yet, because the next row
                                    // continues the group.
                                    if (startDateMinPre == "")
                                    {
                                        startDateMinPre = strFeesStartDate;
                                    }
                                    endDateMaxPre = strFeesEndDate;
                                    if (StartDegreePre == "")
                                    {
                                        StartDegreePre = strStartDegree;
                                    }
                                    EndDegreePre = strEndDegree;
                                    curAmountPre = curAmountPre + curAmount;
                                }
                                else
                                {
                                    // Same keys but a gap in time: the current row is folded into
                                    // the group, and the group is written as one line now, so the
                                    // next row starts a fresh group.
                                    if (startDateMinPre == "")
                                    {
                                        startDateMinPre = strFeesStartDate;
                                    }
                                    endDateMaxPre = strFeesEndDate;
                                    if (StartDegreePre == "")
                                    {
                                        StartDegreePre = strStartDegree;
                                    }
                                    EndDegreePre = strEndDegree;

                                    dueAmountPre = dueAmountPre + StanAmount;
                                    curAmountPre = curAmountPre + curAmount;

                                    // A closed group takes its room sign, cost name, due month and
                                    // StanMemo values from the row that closes it, which is the
                                    // last row of the run.
                                    DataRow sRowPre = sTable.NewRow();
                                    sRowPre["dybh"] = strRoomSign;
                                    sRowPre["fymc"] = strCostName;
                                    // For metered lines this due month (yyyy年MM月) is what prints.
                                    // Unmetered lines overwrite it below with the group's date
                                    // range.
                                    sRowPre["qj"] = strFeesDueMonth;
                                    if (strMeterSign != "")
                                    {
                                        sRowPre["qd"] = StartDegreePre;
                                        sRowPre["zd"] = EndDegreePre;
                                        sRowPre["yl"] = (AppGlobal.StrToDec(EndDegreePre) - AppGlobal.StrToDec(StartDegreePre)).ToString();
                                        sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");//单价
                                    }
                                    else
                                    {
                                        sRowPre["qd"] = startDateMinPre;
                                        sRowPre["zd"] = endDateMaxPre;
                                        // When CompDateMonth gives a positive result for the
                                        // group's start and end, the period shows both ends as
                                        // two-digit year, month and day joined by a dash;
                                        // otherwise a single yy.M.d value is shown.
                                        if (AppGlobal.CompDateMonth(startDateMinPre, endDateMaxPre) > 0)
                                        {
                                            sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDateMinPre).Month.ToString() + "." + AppGlobal.StrToDate(startDateMinPre).Day.ToString()
                                                + "-" + AppGlobal.StrToDate(endDateMaxPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();

                                        }
                                        else
                                        {
                                            sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();
                                        }
                                        // Unmetered lines show StanMemo's Num value with ㎡
                                        // appended as yl, or a blank for project 100022. With no
                                        // Num, the cell is left unset.
                                        string strDosageC = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (strDosageC != "")
                                        {
                                            if (strCommID.ToString() != "100022") //该项目使用面积不带平方米，其他项目不变
                                            {
                                                strDosageC = strDosageC + "㎡";
                                                sRowPre["yl"] = strDosageC;
                                            }
                                            else
                                            {
                                                sRowPre["yl"] = "";
                                            }
                                        }
                                        sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    // The line amount is the group's summed DueAmount. For
                                    // example, rows of 100 and 120 merged into one line print 220.
                                    sRowPre["je"] = curAmountPre.ToString();
                                    sTable.Rows.Add(sRowPre);
                                    sTable.AcceptChanges();
                                    //清空累计区间
                                    startDateMinPre = "";
                                    endDateMaxPre = "";
                                    StartDegreePre = "";
                                    EndDegreePre = "";
                                    curAmountPre = default(decimal);
                                }
                            }
                            else //meterSign不为空
                            {
                                // Metered rows use the same touching-period rule. When they merge,
                                // the line keeps the first row's start reading and the last row's
                                // end reading.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(startDatePre) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(startDatePre))
                                {   //比较prelargeTime局部开始时间，如果为空，则给它赋值
                                    if (startDateMinPre == "")
                                    {
                                        startDateMinPre = strFeesStartDate;
                                    }
                                    endDateMaxPre = strFeesEndDate;
                                    if (StartDegreePre == "")
                                    {
                                        StartDegreePre = strStartDegree;
                                    }
                                    EndDegreePre = strEndDegree;
                                    curAmountPre = curAmountPre + curAmount;
                                }
                                else
                                {
                                    if (startDateMinPre == "")
                                    {
                                        startDateMinPre = strFeesStartDate;
                                    }
                                    endDateMaxPre = strFeesEndDate;
                                    if (StartDegreePre == "")
                                    {
                                        StartDegreePre = strStartDegree;
                                    }
                                    EndDegreePre = strEndDegree;
                                    dueAmountPre = dueAmountPre + StanAmount;
                                    curAmountPre = curAmountPre + curAmount;

                                    DataRow sRowPre = sTable.NewRow();
                                    sRowPre["dybh"] = strRoomSign;
                                    sRowPre["fymc"] = strCostName;
                                    sRowPre["qj"] = strFeesDueMonth;
                                    if (strMeterSign != "")
                                    {
                                        // For a metered line, yl is the end reading minus the
                                        // start reading, so readings 1200 and 1350 give 150, and
                                        // ddj is the Price from StanMemo.
                                        sRowPre["qd"] = StartDegreePre;
                                        sRowPre["zd"] = EndDegreePre;
                                        sRowPre["yl"] = (AppGlobal.StrToDec(EndDegreePre) - AppGlobal.StrToDec(StartDegreePre)).ToString();
                                        sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");//单价
                                    }
                                    else
                                    {
                                        sRowPre["qd"] = startDateMinPre;
                                        sRowPre["zd"] = endDateMaxPre;
                                        if (AppGlobal.CompDateMonth(startDateMinPre, endDateMaxPre) > 0)
                                        {
                                            sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDateMinPre).Month.ToString() + "." + AppGlobal.StrToDate(startDateMinPre).Day.ToString()
                                                + "-" + AppGlobal.StrToDate(endDateMaxPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();

                                        }
                                        else
                                        {
                                            sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();
                                        }
                                        string strDosageC = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (strDosageC != "")
                                        {
                                            if (strCommID.ToString() != "100022") //该项目使用面积不带平方米，其他项目不变
                                            {
                                                strDosageC = strDosageC + "㎡";
                                                sRowPre["yl"] = strDosageC;
                                            }
                                            else
                                            {
                                                sRowPre["yl"] = "";
                                            }
                                        }
                                        sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    sRowPre["je"] = curAmountPre.ToString();
                                    sTable.Rows.Add(sRowPre);
                                    sTable.AcceptChanges();
                                    //清空累计区间
                                    startDateMinPre = "";
                                    endDateMaxPre = "";
                                    StartDegreePre = "";
                                    EndDegreePre = "";
                                    curAmountPre = default(decimal);

                                }
                            }
                        } //与下一条的判断
                        else  //与下一条不同
                        {
                            // Reached when the next row differs in any key, or when this is the
                            // last row. The current row closes the open group, or forms a group of
                            // its own if none was open, and the line is written at once.
                            if (startDateMinPre == "")
                            {
                                startDateMinPre = strFeesStartDate;
                            }
                            endDateMaxPre = strFeesEndDate;
                            curAmountPre = curAmountPre + curAmount;


                            if (StartDegreePre == "")
                            {
                                StartDegreePre = strStartDegree;
                            }
                            EndDegreePre = strEndDegree;


                            DataRow sRowPre = sTable.NewRow();
                            sRowPre["dybh"] = strRoomSign;
                            sRowPre["fymc"] = strCostName;
                            if (AppGlobal.CompDateMonth(startDateMinPre, endDateMaxPre) > 0)
                            {
                                sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDateMinPre).Month.ToString() + "." + AppGlobal.StrToDate(startDateMinPre).Day.ToString()
                                    + "-" + AppGlobal.StrToDate(endDateMaxPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();
                            }
                            else
                            {
                                sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(startDateMinPre).Day.ToString();
                            }
                            // qj is set above from the group's dates and, for unmetered lines, set
                            // again below from the same dates, so the second value is the one that
                            // prints.
                            if (strMeterSign != "")
                            {
                                sRowPre["qd"] = StartDegreePre;
                                sRowPre["zd"] = EndDegreePre;
                                sRowPre["yl"] = (AppGlobal.StrToDec(EndDegreePre) - AppGlobal.StrToDec(StartDegreePre)).ToString();
                                sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                            }
                            else
                            {
                                sRowPre["qd"] = startDateMinPre;
                                sRowPre["zd"] = endDateMaxPre;
                                if (AppGlobal.CompDateMonth(startDateMinPre, endDateMaxPre) > 0)
                                {
                                    sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDateMinPre).Month.ToString() + "." + AppGlobal.StrToDate(startDateMinPre).Day.ToString()
                                        + "-" + AppGlobal.StrToDate(endDateMaxPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();
                                }
                                else
                                {
                                    sRowPre["qj"] = AppGlobal.StrToDate(startDateMinPre).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDateMaxPre).Month.ToString() + "." + AppGlobal.StrToDate(endDateMaxPre).Day.ToString();
                                }

                                string strDosageC = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                if (strDosageC != "")
                                {
                                    if (strCommID.ToString() != "100022") //该项目使用面积不带平方米，其他项目不变
                                    {
                                        strDosageC = strDosageC + "㎡";
                                        sRowPre["yl"] = strDosageC;
                                    }
                                    else
                                    {
                                        sRowPre["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Unlike the merge branches, this branch writes an empty yl
                                    // when StanMemo has no Num.
                                    sRowPre["yl"] = "";
                                }
                                sRowPre["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");

                            }
                            sRowPre["je"] = curAmountPre.ToString();
                            sTable.Rows.Add(sRowPre);
                            sTable.AcceptChanges();
                            //清空累计区间
                            startDateMinPre = "";
                            endDateMaxPre = "";
                            StartDegreePre = "";
                            EndDegreePre = "";
                            // Closing a group resets every accumulator, including dueAmountPre, so
                            // the next row starts a new group.
                            dueAmountPre = default(decimal);
                            curAmountPre = default(decimal);
                        }

                        //使前面的数据为空，
                        intCostIDPre = 0;
                        intCustIDPre = 0;
                        intRoomIDPre = 0;
                        intHandIDPre = 0;
                        strMeterSignPre = "";
                        startDatePre = "";
                        endDatePre = "";

                    }
                    else //不合并打印
                    {
                        // One line per charge row: dybh, fymc and je come straight from the row,
                        // with je taken from DueAmount.
                        DataRow sRow = sTable.NewRow();
                        sRow["dybh"] = strRoomSign;
                        sRow["fymc"] = strCostName;
                        // qj becomes the period end's two-digit year and unpadded month as yy年M月,
                        // falling back to the due date when the row has no end date.
                        if (strFeesEndDate != "")
                        {
                            sRow["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            sRow["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }


                        if (strMeterSign != "")
                        {
                            // Metered rows print the stored start and end readings and the Dosage
                            // value from StanMemo, not a computed difference.
                            sRow["qd"] = strStartDegree;
                            sRow["zd"] = strEndDegree;
                            sRow["yl"] = strDosage;
                            sRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");//单价
                        }
                        else
                        {
                            sRow["qd"] = strFeesStartDate;
                            sRow["zd"] = strFeesEndDate;

                            if (strFeesEndDate != "")
                            {
                                sRow["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                sRow["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }
                            string strDosageC = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                            if (strDosageC != "")
                            {
                                if (strCommID.ToString() != "100022") //该项目使用面积不带平方米，其他项目不变
                                {
                                    strDosageC = strDosageC + "㎡";
                                    sRow["yl"] = strDosageC;
                                }
                                else
                                {
                                    sRow["yl"] = "";
                                }
                            }
                            else
                            {
                                sRow["yl"] = "";
                            }
                            sRow["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                        }

                        sRow["je"] = dueAmount.ToString();
                        sTable.Rows.Add(sRow);
                        sTable.AcceptChanges();
                    }
                    // j tracks the row position for the next-row lookup in combined mode.
                    j++;
                }//结束取出收费单的循环
            }

            #region
            //获取往期欠费           
            string SQLEx2 = " and IsCharge = 0 ";
            // Arrears are narrowed to the given room as well as the customer, while the listed
            // charges above are not filtered by room.
            SQLEx2 = SQLEx2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            SQLEx2 += " and DebtsAmount > 0 ";
            // Arrears are charges due strictly before the notice's start date. With type 2,
            // the charges listed above for their new due date in the range are left out here.
            SQLEx2 = SQLEx2 + " and AccountsDueDate < '" + Cust6008EscapeSql(FeesStateDate) + "' ";
            if (iFeesDueDateType == 2)
            {
                SQLEx2 = SQLEx2 + " and (NewAccountsDuedate is null or not (NewAccountsDuedate between '" + Cust6008EscapeSql(FeesStateDate) + "' and '" + Cust6008EscapeSql(FeesEndDate) + "' " + SQLExListed + ")) ";
            }
            SQLEx2 += "  and isnull(IsPrec,0) = 0  ";

            // This query goes through HSPR_Fees_Base_Filter, with the filter set on a TbHSPRFees
            // object, not through the contributions filter used for the listing.
            TbHSPRFees sFees2 = new TbHSPRFees();
            sFees2.SQLEx = SQLEx2;
            DataTable sFeesTable2 = FeesBR.HSPR_Fees_Base_Filter(ref sFees2);
            if (sFeesTable2.Rows.Count > 0)
            {

                for (int ic = 0; ic < sFeesTable2.Rows.Count; ic++)
                {
                    // The arrears total is the sum of DebtsAmount over all matching earlier rows.
                    // With no rows it stays 0.
                    deAllAmount = deAllAmount + AppGlobal.StrToDec(sFeesTable2.Rows[ic]["DebtsAmount"].ToString());

                }
            }
            #endregion

            //循环临时表，提取数据
            int MaxRowCount = AppGlobal.LimitCount;
            // Each page holds MaxRowCount line slots: 8 for project 127202, and
            // AppGlobal.LimitCount otherwise. The slot tags are numbered from 1 to MaxRowCount.
            if (strCommID == "127202")
            { MaxRowCount = 8; }
            else
            {
                MaxRowCount = AppGlobal.LimitCount;
            }
            if (sTable.Rows.Count > 0)
            {
                int nPageCount = 0;
                // The page count is the ceiling of lines over slots. For example, 23 lines with 10
                // slots give 23 / 10 + 1 = 3 pages.
                if (sTable.Rows.Count % MaxRowCount == 0)
                {
                    nPageCount = sTable.Rows.Count / MaxRowCount;
                }
                else
                {
                    nPageCount = (sTable.Rows.Count / MaxRowCount) + 1;
                }

                // sumAmount is declared outside the page loop, so it keeps growing across pages.
                // The last page prints the total of all lines, and each page's amount check uses
                // the total of the whole notice.
                decimal totalAmount = 0;
                // totalAmount is computed once from all lines before paging, and it drives the
                // reprint check on every page.
                foreach (DataRow tr in sTable.Rows)
                {
                    totalAmount = totalAmount + AppGlobal.StrToDec(tr["je"].ToString());
                }
                decimal sumAmount = 0;
                for (int i = 0; i < nPageCount; i++)
                {

                    //总记录数 
                    int nTotalCol = (i + 1) * MaxRowCount;
                    // NotEmptyCol counts the filled slots on this page and numbers the tags, so
                    // slot numbers restart at 1 on every page.
                    int NotEmptyCol = 0;

                    //拼接大小
                    StringBuilder sPara = new StringBuilder("");
                    // sName is never appended to, so an empty string is passed on as the name.
                    StringBuilder sName = new StringBuilder("");
                    
                    decimal PrepareAmount = 0;//上次预收金额

                    if (nTotalCol > sTable.Rows.Count)
                    //最后一页    sTable.Rows.Count 总的数据条目   
                    {
                        nTotalCol = sTable.Rows.Count;
                    }


                    // Each page becomes one ROW element whose child tags are the fields the report
                    // fills in.
                    sPara.Append("<ROW>");
                    // The addressee uses the first listed charge row's CustName, escaped for XML
                    // together with CommName.
                    sPara.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(sFeesTable.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // fyqj shows the requested period, not the dates of the lines, with both ends
                    // formatted as yyyy年MM月dd日.
                    sPara.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    for (int j = i * MaxRowCount; j < nTotalCol; j++)
                    {
                        NotEmptyCol++;
                        strReplaceSign = "dybh" + NotEmptyCol.ToString();
                        // Each slot writes eight tags suffixed with its slot number. For example,
                        // the third line on a page fills dybh3, fymc3, qj3, qd3, zd3, yl3, dj3 and
                        // je3, and the ddj column is written under the dj tag.
                        sPara.Append("<" + strReplaceSign + ">" + System.Security.SecurityElement.Escape(sTable.Rows[j]["dybh"].ToString()) + "</" + strReplaceSign + ">");

                        strReplaceSign = "fymc" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + System.Security.SecurityElement.Escape(sTable.Rows[j]["fymc"].ToString()) + "</" + strReplaceSign + ">");//费用名称

                        strReplaceSign = "qj" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["qj"].ToString() + "</" + strReplaceSign + ">");//期间

                        strReplaceSign = "qd" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["qd"].ToString() + "</" + strReplaceSign + ">");

                        strReplaceSign = "zd" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["zd"].ToString() + "</" + strReplaceSign + ">");

                        strReplaceSign = "yl" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["yl"].ToString() + "</" + strReplaceSign + ">");

                        strReplaceSign = "dj" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["ddj"].ToString() + "</" + strReplaceSign + ">");

                        strReplaceSign = "je" + NotEmptyCol.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + sTable.Rows[j]["je"].ToString() + "</" + strReplaceSign + ">"); //金额

                        sumAmount = sumAmount + AppGlobal.StrToDec(sTable.Rows[j]["je"].ToString());

                    }


                    // iIsEmpty is always 0 here, because this block runs only when sTable has
                    // rows.
                    if (sTable.Rows.Count > 0)
                    { iIsEmpty = 0; }
                    else { iIsEmpty = 1; }

                    //空白行处理
                    for (int k = NotEmptyCol + 1; k <= MaxRowCount; k++)
                    {
                        // Unused slots from NotEmptyCol + 1 up to MaxRowCount get the same eight
                        // tags with empty text, so every page carries a full set. With 3 lines on
                        // a 10-slot page, slots 4 to 10 are blank.
                        strReplaceSign = "dybh" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "fymc" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "qj" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "qd" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "zd" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "yl" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "dj" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");
                        strReplaceSign = "je" + k.ToString();
                        sPara.Append("<" + strReplaceSign + ">" + "" + "</" + strReplaceSign + ">");


                    }
                    //预存余额
                    DataTable dtPreCost = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    // The prepaid balance is the PrecAmount of the first row returned for this
                    // project and customer, or 0 when none is returned. It is queried again on
                    // each page but printed only on the last.
                    if (dtPreCost.Rows.Count > 0)
                    {
                        PrepareAmount = AppGlobal.StrToDec(dtPreCost.Rows[0]["PrecAmount"].ToString());
                    }
                    // A single page and the last of several pages get identical footers: this
                    // notice's sum as bcyj and bcyjdx, arrears as qqqf, their total as ljyj and
                    // the prepaid balance as yjye.
                    if (nPageCount == 1)
                    {

                        var dpAmount = default(decimal);
                        // ljyj is the notice total plus earlier arrears, so 350 of listed lines
                        // and 120 of arrears print 470.
                        dpAmount = sumAmount + deAllAmount;

                        sPara.Append("<bcyj>" + sumAmount + "</bcyj>");
                        sPara.Append("<bcyjdx>" + sumAmount + "</bcyjdx>");
                        sPara.Append("<qqqf>" + deAllAmount + "</qqqf>");
                        sPara.Append("<ljyj>" + dpAmount.ToString() + "</ljyj>");
                        sPara.Append("<yjye>" + PrepareAmount + "</yjye>");
                        sPara.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sPara.Append("<xqmc>" + CorpName + " " + strinscribename + "</xqmc>");
                        // nyr is the server's current date, while zbrq is the OrderDate passed in
                        // or defaulted above.
                        sPara.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        sPara.Append("<zbrq>" + OrderDate + "</zbrq>");
                        sPara.Append("<zbr>" + UserName + "</zbr>");

                    }
                    else    //多页 最后一页
                    {
                        if (i + 1 == nPageCount)
                        {
                            var dpAmount = default(decimal);
                            dpAmount = sumAmount + deAllAmount;

                            sPara.Append("<bcyj>" + sumAmount + "</bcyj>");
                            sPara.Append("<bcyjdx>" + sumAmount + "</bcyjdx>");
                            sPara.Append("<qqqf>" + deAllAmount + "</qqqf>");
                            sPara.Append("<ljyj>" + dpAmount.ToString() + "</ljyj>");
                            sPara.Append("<yjye>" + PrepareAmount + "</yjye>");
                            sPara.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sPara.Append("<xqmc>" + CorpName + " " + strinscribename + "</xqmc>");
                            sPara.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            sPara.Append("<zbrq>" + OrderDate + "</zbrq>");
                            sPara.Append("<zbr>" + UserName + "</zbr>");

                        }
                        else   //多页 非最后一页 金额为空 其他有值
                        {

                            // Earlier pages of a multi-page notice leave every amount field empty
                            // and show only the inscribe name in xqmc, without CorpName.
                            sPara.Append("<bcyj>" + "" + "</bcyj>");
                            sPara.Append("<bcyjdx>" + "" + "</bcyjdx>");
                            sPara.Append("<qqqf>" + "" + "</qqqf>");
                            sPara.Append("<ljyj>" + "" + "</ljyj>");
                            sPara.Append("<yjye>" + "" + "</yjye>");
                            sPara.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sPara.Append("<xqmc>" + strinscribename + "</xqmc>");
                            sPara.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            sPara.Append("<zbrq>" + OrderDate + "</zbrq>");
                            sPara.Append("<zbr>" + UserName + "</zbr>");


                        }
                    }


                    // ncode is written empty because Caption is never assigned, and nuode is the
                    // fixed text 0010.
                    sPara.Append("<ncode>" + Caption + "</ncode>");
                    sPara.Append("<nuode>" + "0010" + "</nuode>");

                    sPara.Append("</ROW>");

                    //拼接出数据集

                    sFeesTable.Dispose();

                    #region 再打印检测
                    // A page is saved only when strCompSymbol is non-empty. deAmount is a decimal,
                    // so its text is never empty and that half of the test always holds.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only the four symbols below save anything; any other symbol, such as
                        // "<", leaves the page unsaved. For example, with ">" and a deAmount of 0,
                        // a notice totalling 350 saves every page, while one totalling 0 saves
                        // none.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // Each page is saved separately, but only when the notice's total
                                // meets the chosen comparison against deAmount.
                                if (totalAmount != deAmount)
                                {
                                    // Each saved page gets its own call with the page XML, the
                                    // empty sName, iIsEmpty, the literal 1 and the report ID. All
                                    // pages of a notice pass or fail the test together, because
                                    // the test uses totalAmount.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sPara.ToString(), sName.ToString(), iIsEmpty, 1,  UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (totalAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sPara.ToString(), sName.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (totalAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sPara.ToString(), sName.ToString(), iIsEmpty, 1,  UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (totalAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sPara.ToString(), sName.ToString(), iIsEmpty, 1,  UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string Cust6008EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b. Null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留ID列表中的数字、逗号和空格
        /// </summary>
        private static string Cust6008IdList(string value)
        {
            // Keeps only digits, commas and spaces and drops everything else without inserting a
            // separator, so "12,3x4;5" becomes "12,345". Null gives an empty string.
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (char.IsDigit(c) || c == ',' || c == ' ')
                    sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion
    }
}
