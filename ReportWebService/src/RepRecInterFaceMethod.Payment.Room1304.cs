/*
 * Builds payment-notice pages for one customer's room. It first reads that room's unpaid fee rows
 * and turns them into display items in oDt; when merging is on, consecutive periods of the same
 * charge collapse into one item. It then cuts the items into pages of five. For each page it
 * writes an XML ROW fragment with a greeting, five item slots, totals and a footer.
 * InsertReportPayment stores the page only when the grand total of all items meets the comparison
 * given by strCompSymbol and deAmount. The item table from the first phase is the only input to
 * the paging phase, and totalje keeps adding up from page to page.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services;
using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    /// <summary>
    /// 报表接口共用方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {


        public void CrePaymentRepName_Room1304(string LoginSQLConnStr, 
                                               string strCustID,
                                               string strRoomID,
                                               string strCommID, string strCorpID,
                                               string FeesStateDate, string FeesEndDate, string PrintContent
                                                                                , string IsProperty, string strCostIDs,
                                               string CorpName, string CommName, string UserCode, string strInscribeName,
                                               int iFeesDueDateType,
                                               int iStartNum, long UseRepID,
                                               string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Holds the numbered tag name (for example fymc3) while each item field is appended to
            // the page XML.
            string tntr = "";//这个tntr是用来组装xml的标签会使用到的变量

            // Nothing in this method changes this value, so qqqf is written as 0 and adds nothing
            // to ljyj.
            decimal prevArrears = 0;//前期欠费
            string inscribeName = strInscribeName;
            // Display items for the notice, one per printed line: fymc name, qj period, qd start,
            // zd end, yl usage, ddj unit price, je amount. All columns are strings because they
            // hold dates, meter readings or amounts as formatted text.
            DataTable oDt = new DataTable();        

            oDt.Columns.Add("fymc", typeof(System.String));
            oDt.Columns.Add("qj", typeof(System.String));
            oDt.Columns.Add("qd", typeof(System.String));
            oDt.Columns.Add("zd", typeof(System.String));
            oDt.Columns.Add("yl", typeof(System.String));
            oDt.Columns.Add("ddj", typeof(System.String));
            oDt.Columns.Add("je", typeof(System.String));


            // The filter keeps uncharged fees with a positive outstanding amount that are not
            // prepayments. CustID and RoomID go through StrToLong, so only their numeric values
            // reach the SQL text.
            string sqlWhere = " and IsCharge = 0 ";
            sqlWhere = sqlWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            sqlWhere = sqlWhere + " and DebtsAmount > 0 ";//未冲应减数
            sqlWhere = sqlWhere + "  and isnull(IsPrec,0) = 0  ";
            // IsProperty "2" means no IsProperty filter; any other value is parsed with StrToInt
            // and compared against isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                sqlWhere = sqlWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // Every character except digits and commas is stripped before the list goes into IN
            // (...). An empty or null string skips this filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                sqlWhere = sqlWhere + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }

            // Single quotes are doubled because the end date is placed inside a quoted SQL date
            // literal. A null end date becomes an empty literal.
            string safeFeesEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // A fee counts as due when its AccountsDueDate falls on or before the end date. With
            // iFeesDueDateType 2, a NewAccountsDuedate on or before that date also qualifies.
            string sqlWhere2 = " datediff(day,AccountsDueDate,'" + safeFeesEndDate + "')>=0 ";
            if (iFeesDueDateType == 2)
            {
                sqlWhere2 = sqlWhere2 + " or datediff(day,NewAccountsDuedate,'" + safeFeesEndDate + "')>=0 ";
            }
            // The due-date tests are wrapped in parentheses so their OR cannot join with the AND
            // conditions built earlier.
            sqlWhere = sqlWhere + " and (" + sqlWhere2 + ")";

            // The fee rows arrive in the order the filter procedure returns them. Merging only
            // compares each row with the row right after it, so that order decides which periods
            // can join.
            DataTable oDtFees = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(sqlWhere);

            // With no fee rows, oDt stays empty, the paging block below is skipped, and nothing is
            // stored.
            if (oDtFees.Rows.Count > 0)
            {
                //缴费记费码	记费科目名称	记费开始日期	记费结束日期	缴费月份	实际缴费说明	本期欠费额字符
                string costName = "";//CostName记费科目名称
                // The row fields below are reassigned on each pass, so each iteration reads only
                // the current DataRow.
                string feesDueDate = "";//DueDate记费月份
                string stateDate = "";//StateDate记费开始日期
                string endDate = "";//EndDate记费结束日期
                string startDegree = "";//水表电表上次止度
                string endDegree = "";//水表电表本次止度
                string dosage = "";//水表电表用量

                long costID = 0;//本条记录费用ID记费科目
                long custID = 0;//本条记录费用ID客户
                long roomID = 0;//本条记录费用ID房间
                long handID = 0;//本条记录费用ID合约
                long incidentID = 0;//本条记录费用ID事件明细
                long leaseContID = 0;//本条记录费用ID租赁
                long contID = 0;//本条记录费用ID合同ID
                decimal perStanAmount = 0M;//本条记录费用ID住宅单价
                string meterSign = "";//本条记录费用ID读表标示

                decimal dueAmount = 0;//本条记录费用金额
                decimal itemAmount = 0;//单条合计金额


                string dueMonth = "";

                string stanMemo = "";//备注
                // The next* fields hold the row after the current one. Merging reads them to
                // decide whether the current run of rows continues.
                string nextStateDate = "";//下条费用记录的记费开始日期
                long nextCostID = 0;//下条记录费用ID记费科目
                long nextCustID = 0;//下条记录费用ID客户
                long nextRoomID = 0;//下条记录费用ID房间
                long nextHandID = 0;//下条记录费用ID合约
                long nextIncidentID = 0;//下条记录费用ID事件明细
                long nextLeaseContID = 0;//下条记录费用ID租赁
                long nextContID = 0;//下条记录费用ID合同ID

                decimal nextPerStanAmount = 0;//下条记录费用ID住宅单价
                string nextMeterSign = "";//下条记录费用ID读表标示


                // These accumulators carry one run of merged rows. Start values are set only by
                // the first row of the run and end values by every row. They are cleared after
                // each written item.
                string groupStateDate = "";//合并记录开始日期
                string groupEndDate = "";//合并记录结束日期
                string groupStartDegree = "";//合并记录开始止度
                string groupEndDegree = "";//合并记录结束止度


                // Running amount of the current run; for example, three merged rows of 100, 100
                // and 120 give one item with je 320.
                decimal groupAmount = 0;//合并记录的累计金额

                int feeCount = oDtFees.Rows.Count;
                // A lone fee row has nothing to merge with, so it goes through the plain
                // one-row-per-item path.
                if (oDtFees.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // rowIndex has to match the foreach position, because the successor row is looked
                // up by rowIndex + 1.
                int rowIndex = 0;
                foreach (DataRow oRow in oDtFees.Rows)
                {
                    costID = AppGlobal.StrToLong(oRow["CostID"].ToString());
                    custID = AppGlobal.StrToLong(oRow["CustID"].ToString());
                    roomID = AppGlobal.StrToLong(oRow["RoomID"].ToString());
                    handID = AppGlobal.StrToLong(oRow["HandID"].ToString());
                    incidentID = AppGlobal.StrToLong(oRow["IncidentID"].ToString());
                    leaseContID = AppGlobal.StrToLong(oRow["LeaseContID"].ToString());
                    contID = AppGlobal.StrToLong(oRow["ContID"].ToString());
                    perStanAmount = AppGlobal.StrToDec(oRow["PerStanAmount"].ToString());

                    meterSign = oRow["MeterSign"].ToString();
                    stanMemo = oRow["StanMemo"].ToString();
                    costName = oRow["CostName"].ToString();
                    feesDueDate = oRow["FeesDueDate"].ToString(); //记费月份
                    // Dates pass through StrDateToDate and stay strings, so groupStateDate and the
                    // others can use "" to mean not set.
                    stateDate = AppGlobal.StrDateToDate(oRow["FeesStateDate"].ToString());//开始日期
                    endDate = AppGlobal.StrDateToDate(oRow["FeesEndDate"].ToString());//结束日期
                    // Meter readings and usage come from the StanMemo text by key. A missing key
                    // is treated as "" by the checks below.
                    startDegree = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");//水表电表上次止度
                    endDegree = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");//水表电表本次止度
                    dosage = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");//水表电表用量
                    // dueMonth is only overwritten when the row has a FeesDueDate. A row without
                    // one keeps the month of the row before it.
                    if (feesDueDate != "")
                    {
                        dueMonth = AppGlobal.StrToDate(feesDueDate).ToString("yyyy年MM月");
                    }


                    // itemAmount is the amount added to a run, while dueAmount is printed directly
                    // by the non-merged path.
                    dueAmount = AppGlobal.StrToDec(oRow["DueAmount"].ToString());//合计金额
                    itemAmount = dueAmount;//单个合计金额
                    // Merging applies only when strIsComb is exactly "1". Any other value prints
                    // each fee row as its own item.
                    if (strIsComb == "1")
                    //如果合并基本费用
                    {
                        // The last row has no successor; the index wraps to the first row so a
                        // row can be read, but the last row always closes its run.
                        int nextIndex = rowIndex + 1;
                        if (nextIndex >= feeCount)
                        {
                            nextIndex = 0;
                        }
                        // The successor row is read here even on the last pass. The rowIndex + 1 <
                        // feeCount check below stops that wrapped row from extending a run.
                        DataRow oRowNext = oDtFees.Rows[nextIndex];

                        nextCostID = AppGlobal.StrToLong(oRowNext["CostID"].ToString());
                        nextCustID = AppGlobal.StrToLong(oRowNext["CustID"].ToString());
                        nextRoomID = AppGlobal.StrToLong(oRowNext["RoomID"].ToString());
                        nextHandID = AppGlobal.StrToLong(oRowNext["HandID"].ToString());
                        nextIncidentID = AppGlobal.StrToLong(oRowNext["IncidentID"].ToString());
                        nextLeaseContID = AppGlobal.StrToLong(oRowNext["LeaseContID"].ToString());
                        nextContID = AppGlobal.StrToLong(oRowNext["ContID"].ToString());
                        nextPerStanAmount = AppGlobal.StrToDec(oRowNext["PerStanAmount"].ToString());

                        nextMeterSign = oRowNext["MeterSign"].ToString();
                        nextStateDate = AppGlobal.StrDateToDate(oRowNext["FeesStateDate"].ToString());

                        // Rows count as the same charge only when the cost, customer, room, hand,
                        // incident, lease, contract, meter sign and unit price all match. Any
                        // difference writes out the current group as one item, and so does the
                        // last row.
                        if (rowIndex + 1 < feeCount && nextCostID == costID && nextCustID == custID && nextRoomID == roomID && nextHandID == handID && nextMeterSign == meterSign && incidentID == nextIncidentID && leaseContID == nextLeaseContID && contID == nextContID && perStanAmount == nextPerStanAmount)
                        {
                            // Rows without a meter sign are period-based charges. Rows with one
                            // are meter readings. Both paths apply the same continuity test on
                            // dates.
                            if (meterSign == "")
                            {
                                // The run continues when the next row starts on this row's end
                                // date or on the day after. For example, an end of the 31st
                                // followed by a start on the 1st of the next month continues,
                                // while a gap of two days or more closes the run.
                                if ((AppGlobal.StrToDate(endDate) == AppGlobal.StrToDate(nextStateDate))
                                    || (AppGlobal.StrToDate(endDate).AddDays(1) == AppGlobal.StrToDate(nextStateDate)))
                                {
                                    // Only the first row of a run sets the start date. Later rows
                                    // keep it and only move the end date forward.
                                    if (groupStateDate == "")
                                    {
                                        groupStateDate = stateDate;
                                    }
                                    groupEndDate = endDate;
                                    if (groupStartDegree == "")
                                    {
                                        groupStartDegree = startDegree;
                                    }
                                    groupEndDegree = endDegree;
                                    // The row joins the run and nothing is written yet. The item
                                    // is written when a later row breaks the run or the last row
                                    // is reached.
                                    groupAmount = groupAmount + itemAmount;
                                }
                                else
                                {
                                    // A date gap closes the run. This row is added to it first, so
                                    // its amount and end values are part of the item written here.
                                    if (groupStateDate == "")
                                    {
                                        groupStateDate = stateDate;
                                    }
                                    groupEndDate = endDate;
                                    if (groupStartDegree == "")
                                    {
                                        groupStartDegree = startDegree;
                                    }
                                    groupEndDegree = endDegree;
                                    groupAmount = groupAmount + itemAmount;
                                    DataRow oDataRowJL = oDt.NewRow();
                                    oDataRowJL["fymc"] = costName;
                                    oDataRowJL["qj"] = dueMonth;
                                    if (meterSign != "")
                                    {
                                        oDataRowJL["qd"] = groupStartDegree;
                                        oDataRowJL["zd"] = groupEndDegree;
                                        // Usage for metered items is end reading minus start
                                        // reading across the whole run. For example, readings of
                                        // 1200 and 1350 give 150.
                                        oDataRowJL["yl"] = (AppGlobal.StrToDec(groupEndDegree) - AppGlobal.StrToDec(groupStartDegree)).ToString();
                                        oDataRowJL["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");//单价

                                    }
                                    else
                                    {
                                        oDataRowJL["qd"] = groupStateDate;
                                        oDataRowJL["zd"] = groupEndDate;
                                        // The period spans two months when CompDateMonth reports a
                                        // positive difference. It is then written as two-digit
                                        // year.month-two-digit year.month, for example 23.11-24.2;
                                        // otherwise it is a single two-digit year.month.
                                        if (AppGlobal.CompDateMonth(groupStateDate, groupEndDate) > 0)
                                        {
                                            oDataRowJL["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(groupEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            // The single-period form takes the year from the run's
                                            // start date and the month from its end date.
                                            oDataRowJL["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                        }
                                        // For non-metered items, the Num value from StanMemo is
                                        // shown as an area with ㎡ appended. When strCommID is
                                        // "100022", the usage cell is left blank.
                                        string Num = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                                        if (Num != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                Num = Num + "㎡";
                                                oDataRowJL["yl"] = Num;
                                            }
                                            else
                                            {
                                                oDataRowJL["yl"] = "";
                                            }
                                        }
                                        // Non-metered items show StanAmount from the current row's
                                        // StanMemo as the unit price. The row that closes the run
                                        // supplies this value.
                                        oDataRowJL["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");

                                    }
                                    oDataRowJL["je"] = groupAmount.ToString();
                                    oDt.Rows.Add(oDataRowJL);
                                    // AcceptChanges right after each Add keeps every item row in
                                    // the Unchanged state.
                                    oDt.AcceptChanges();
                                    // Clearing the accumulators lets the next row start a new run
                                    // with its own start date and reading.
                                    groupStateDate = "";
                                    groupEndDate = "";
                                    groupStartDegree = "";
                                    groupEndDegree = "";
                                    groupAmount = 0M;
                                }

                            }
                            else
                            {
                                // Metered rows use the same date continuity test. The degrees
                                // tracked here give the usage of the written item.
                                if ((AppGlobal.StrToDate(endDate) == AppGlobal.StrToDate(nextStateDate))
                                    || (AppGlobal.StrToDate(endDate).AddDays(1) == AppGlobal.StrToDate(nextStateDate)))
                                {
                                    if (groupStateDate == "")
                                    {
                                        groupStateDate = stateDate;
                                    }
                                    groupEndDate = endDate;

                                    if (groupStartDegree == "")
                                    {
                                        groupStartDegree = startDegree;
                                    }
                                    groupEndDegree = endDegree;
                                    groupAmount = groupAmount + itemAmount;
                                }
                                else
                                {
                                    if (groupStateDate == "")
                                    {
                                        groupStateDate = stateDate;
                                    }
                                    groupEndDate = endDate;
                                    if (groupStartDegree == "")
                                    {
                                        groupStartDegree = startDegree;
                                    }
                                    groupEndDegree = endDegree;
                                    groupAmount = groupAmount + itemAmount;
                                    DataRow oDataRowJL = oDt.NewRow();
                                    oDataRowJL["fymc"] = costName;
                                    oDataRowJL["qj"] = dueMonth;
                                    if (meterSign != "")
                                    {
                                        // Start and end readings show the first and last readings
                                        // of the run, not its dates.
                                        oDataRowJL["qd"] = groupStartDegree;
                                        oDataRowJL["zd"] = groupEndDegree;
                                        oDataRowJL["yl"] = (AppGlobal.StrToDec(groupEndDegree) - AppGlobal.StrToDec(groupStartDegree)).ToString();
                                        oDataRowJL["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");//单价
                                    }
                                    else
                                    {
                                        oDataRowJL["qd"] = groupStateDate;
                                        oDataRowJL["zd"] = groupEndDate;
                                        if (AppGlobal.CompDateMonth(groupStateDate, groupEndDate) > 0)
                                        {
                                            oDataRowJL["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(groupEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            oDataRowJL["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                        }
                                        string Num = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                                        if (Num != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                Num = Num + "㎡";
                                                oDataRowJL["yl"] = Num;
                                            }
                                            else
                                            {
                                                oDataRowJL["yl"] = "";
                                            }
                                        }
                                        oDataRowJL["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                                    }
                                    oDataRowJL["je"] = groupAmount.ToString();
                                    oDt.Rows.Add(oDataRowJL);
                                    oDt.AcceptChanges();
                                    groupStateDate = "";
                                    groupEndDate = "";
                                    groupStartDegree = "";
                                    groupEndDegree = "";
                                    groupAmount = 0M;
                                }
                            }
                        }
                        else
                        {
                            // Reached when a key differs from the next row or this is the last
                            // row. The run, or this row alone, is closed and written.
                            if (groupStateDate == "")
                            {
                                groupStateDate = stateDate;
                            }
                            groupEndDate = endDate;
                            // When the run has one row, groupAmount is just this row's amount.
                            groupAmount = groupAmount + itemAmount;
                            if (groupStartDegree == "")
                            {
                                groupStartDegree = startDegree;
                            }
                            groupEndDegree = endDegree;
                            DataRow oDataRowZXJILu = oDt.NewRow();
                            oDataRowZXJILu["fymc"] = costName;
                            // qj is set here for every item. The non-metered branch below sets it
                            // again with the same rule, so metered items also get the compact
                            // period text.
                            if (AppGlobal.CompDateMonth(groupStateDate, groupEndDate) > 0)
                            {
                                oDataRowZXJILu["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(groupEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                            }
                            else
                            {
                                oDataRowZXJILu["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                            }
                            if (meterSign != "")
                            {
                                oDataRowZXJILu["qd"] = groupStartDegree;
                                oDataRowZXJILu["zd"] = groupEndDegree;
                                oDataRowZXJILu["yl"] = (AppGlobal.StrToDec(groupEndDegree) - AppGlobal.StrToDec(groupStartDegree)).ToString();
                                oDataRowZXJILu["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");//单价

                            }
                            else
                            {
                                oDataRowZXJILu["qd"] = groupStateDate;
                                oDataRowZXJILu["zd"] = groupEndDate;
                                if (AppGlobal.CompDateMonth(groupStateDate, groupEndDate) > 0)
                                {
                                    oDataRowZXJILu["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(groupEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                }
                                else
                                {
                                    oDataRowZXJILu["qj"] = AppGlobal.StrToDate(groupStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(groupEndDate).Month.ToString();
                                }
                                string strNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                                // Unlike the run-closing paths above, this path writes an empty yl
                                // explicitly when there is no Num, so the cell holds "" and not a
                                // null.
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡"; 
                                        oDataRowZXJILu["yl"] = strNum;
                                    }
                                    else
                                    {
                                        oDataRowZXJILu["yl"] = "";
                                    }
                                    
                                }
                                else
                                {
                                    oDataRowZXJILu["yl"] = "";
                                }
                                oDataRowZXJILu["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                               
                            }

                            // je is the summed amount of the run. The grand total and the page
                            // totals later add up these strings again with StrToDec.
                            oDataRowZXJILu["je"] = groupAmount.ToString();
                            oDt.Rows.Add(oDataRowZXJILu);
                            oDt.AcceptChanges();

                            groupStateDate = "";
                            groupEndDate = "";
                            groupStartDegree = "";
                            groupEndDegree = "";
                            groupAmount = 0M;
                        }

                        // The successor fields are cleared so the next pass reads them fresh from
                        // its own successor.
                        nextCostID = 0;
                        nextCustID = 0;
                        nextRoomID = 0;
                        nextHandID = 0;
                        nextMeterSign = "";
                        nextStateDate = "";

                    }
                    else
                    {
                        //非合并费用的费用
                        DataRow oDataRowZXJILu = oDt.NewRow();
                        oDataRowZXJILu["fymc"] = costName;
                        // The period follows the fee's end date; when that is empty, it falls back
                        // to FeesDueDate.
                        if (endDate != "")
                        {
                            oDataRowZXJILu["qj"] = AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(endDate).Month.ToString() + "月";
                        }
                        else
                        {
                            oDataRowZXJILu["qj"] = AppGlobal.StrToDate(feesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesDueDate).Month.ToString() + "月";
                        }
                       
                        if (meterSign != "")
                        {
                            oDataRowZXJILu["qd"] = startDegree;
                            oDataRowZXJILu["zd"] = endDegree;
                            // Metered rows here show the Dosage value stored in StanMemo instead
                            // of working out end minus start.
                            oDataRowZXJILu["yl"] = dosage;
                            oDataRowZXJILu["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");//单价

                        }
                        else
                        {
                            oDataRowZXJILu["qd"] = stateDate;
                            oDataRowZXJILu["zd"] = endDate;

                            if (endDate != "")
                            {
                                oDataRowZXJILu["qj"] = AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(endDate).Month.ToString() + "月";
                            }
                            else
                            {
                                oDataRowZXJILu["qj"] = AppGlobal.StrToDate(feesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesDueDate).Month.ToString() + "月";
                            }
                            string strNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                            // This path appends ㎡ for every community; the "100022" exception
                            // applies only to merged items.
                            if (strNum != "")
                            {
                                strNum = strNum + "㎡";
                                oDataRowZXJILu["yl"] = strNum;
                            }
                            else
                            {
                                oDataRowZXJILu["yl"] = "";
                            }
                            oDataRowZXJILu["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                            
                        }
                        // Unmerged items carry the row's own DueAmount unchanged.
                        oDataRowZXJILu["je"] = dueAmount.ToString();
                        oDt.Rows.Add(oDataRowZXJILu);
                        oDt.AcceptChanges();


                    }
                    // Advanced at the end of each pass so it keeps pointing at the current row
                    // during the next iteration.
                    rowIndex++;
                }
            }




            //上边的DataTable oDt 是费用组成，下边按每5条一段取明细，
            //把每段组合成xml换成字符串放到pptjmxstr里，
            //然后每段做一个单独的打印通知单！
            //pptjmxstr也可以理解为xml片段




            if (oDt.Rows.Count > 0)
            {
                int pagecount = 0;
                // Page count is the item count divided by five, rounded up; for example, 12 items
                // make 3 pages with 5, 5 and 2 items.
                if (oDt.Rows.Count % 5 == 0)
                {
                    pagecount = oDt.Rows.Count / 5;
                }
                else
                {
                    pagecount = oDt.Rows.Count / 5 + 1;
                }
                // totalje is declared outside the page loop and never reset. On page p it holds
                // the sum of all items up to and including that page, so on the last page it
                // equals the sum of all items.
                decimal totalje = 0m;
                // The comparison at the end of each page uses this sum over all items, so every
                // page passes or fails as a set.
                decimal grandTotal = 0m;
                foreach (DataRow oTotalRow in oDt.Rows)
                {
                    grandTotal = grandTotal + AppGlobal.StrToDec(oTotalRow["je"].ToString());
                }

                for (int p = 0; p < pagecount; p++)
                {
                    // max is the exclusive end index of this page's items; it is capped at the
                    // item count so the last page can be short.
                    int max = (p + 1) * 5;
                    int j = 0;
                    // Each page's XML is built from scratch, so no tags carry over between pages.
                    StringBuilder pptjmxstr = new StringBuilder("");
                    StringBuilder pptjmxtypestr = new StringBuilder("");

                    // Reset per page and read again from the prepayment account below, so each
                    // page uses the current balance.
                    decimal oldYJY = 0m;


                    if (max > oDt.Rows.Count)
                    {
                        max = oDt.Rows.Count;//判断是否能凑够一个整5行，若不能则最后一个table里的行数为实际行数
                    }

                    pptjmxstr.Append("<ROW>");//每个段以ROW开头，从此开始拼插入数据，一直插入到通知单的变量里。

                    // The greeting names the community, and the customer and room from the first
                    // fee row. It gives the year and month of FeesEndDate. Names pass through
                    // SecurityElement.Escape so XML special characters become entities.
                    pptjmxstr.Append("<yqr>   尊敬的 " + System.Security.SecurityElement.Escape(CommName) + " " + System.Security.SecurityElement.Escape(oDtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(oDtFees.Rows[0]["RoomSign"].ToString()) + ") 住户，您截止到" + AppGlobal.StrToDate(FeesEndDate).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDate).Month.ToString() + "月的费用总数如下，请于25日前到管理处缴费，谢谢！本通知书仅为善意提醒，如收到本通知书时您的费用已缴讫，敬请见谅！如有疑问请致电：12345678，物业公司上班收费时间：8:30-19:00  为了不影响您的正常生活，请按时缴纳费用。</yqr>");
                    // fyqj shows the full requested range as year 年 month 月 day 日 to year 年 month
                    // 月 day 日, formatted from the string parameters, not from the fee rows.
                    pptjmxstr.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    //pptjmxstr里存放的就是一段话。这是打印通知书的计费语言。
                    for (int i = p * 5; i < max; i++)
                    {
                        // j counts the slots filled on this page from 1 to 5, so tags are numbered
                        // per page and not by item index.
                        j = j + 1;
                        tntr = "fymc" + j.ToString();    //费用名称
                        pptjmxstr.Append("<" + tntr + ">" + System.Security.SecurityElement.Escape(oDt.Rows[i]["fymc"].ToString()) + "</" + tntr + ">");//拼插入数据
                        tntr = "qj" + j.ToString();    //时间区间
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["qj"].ToString() + "</" + tntr + ">");
                        tntr = "qd" + j.ToString();    //起度 
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["qd"].ToString() + "</" + tntr + ">");
                        tntr = "zd" + j.ToString();    //止度
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["zd"].ToString() + "</" + tntr + ">");
                        tntr = "yl" + j.ToString();    //用量
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["yl"].ToString() + "</" + tntr + ">");
                        tntr = "dj" + j.ToString();    //单价
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["ddj"].ToString() + "</" + tntr + ">");
                        tntr = "je" + j.ToString();    //金额
                        pptjmxstr.Append("<" + tntr + ">" + oDt.Rows[i]["je"].ToString() + "</" + tntr + ">");


                        // Each item's amount is added to the running total that the last page
                        // prints as bcyj.
                        totalje = totalje + AppGlobal.StrToDec(oDt.Rows[i]["je"].ToString());

                    }

                    // Inside this block the table always has rows, so showtyp is 0 when passed to
                    // InsertReportPayment.
                    int showtyp;


                    if (oDt.Rows.Count > 0)
                    {
                        showtyp = 0;
                    }
                    else
                    {
                        showtyp = 1;
                    }

                    // Slots after j get empty tags so every page has all five sets. For example, a
                    // last page with 2 items gets empty tags for slots 3 to 5.
                    for (int i = j + 1; i <= 5; i++)//当明细少于5行的时候，剩余的部分补空行！
                    {
                        tntr = "fymc" + i.ToString();    //费用名称
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "qj" + i.ToString();    //时间区间
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "qd" + i.ToString();    //起度 
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "zd" + i.ToString();    //止度
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "yl" + i.ToString();    //用量
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "dj" + i.ToString();    //单价
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");
                        tntr = "je" + i.ToString();    //金额
                        pptjmxstr.Append("<" + tntr + "></" + tntr + ">");

                    }
                    // The prepayment account is read for the community and customer with a third
                    // argument of 0. PrecAmount from the first returned row is the balance; with
                    // no rows the balance stays 0.
                    DataTable YJYdt =  new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID),AppGlobal.StrToLong(strCustID),0);
                    if (YJYdt.Rows.Count > 0)
                    {
                        oldYJY = AppGlobal.StrToDec(YJYdt.Rows[0]["PrecAmount"].ToString());
                    }

                    // Only the single page or the last page prints totals. With one page, totalje
                    // is simply the sum of its items.
                    if (pagecount == 1)//当只有一段的时候（就是只有一张打印通知单的时候）
                    {
                        decimal yjje = 0m;
                        // Cumulative due is total plus prior arrears minus the prepaid balance;
                        // for example, 350 + 0 - 50 gives 300.
                        yjje = totalje + prevArrears - oldYJY;
                        pptjmxstr.Append("<bcyj>" + totalje + "</bcyj>");//本次应缴总计金额
                        // The dx tags carry the same numbers as their plain counterparts.
                        pptjmxstr.Append("<bcyjdx>" + totalje + "</bcyjdx>");//大写转换
                        pptjmxstr.Append("<qqqf>" + prevArrears + "</qqqf>");//前期欠费
                        pptjmxstr.Append("<ljyj>" + yjje.ToString() + "</ljyj>");//累计应缴
                        pptjmxstr.Append("<ljyjdx>" + yjje.ToString() + "</ljyjdx>");//大写转换
                        pptjmxstr.Append("<yjye>" + oldYJY + "</yjye>");//余额
                        pptjmxstr.Append("<wznr>"+ System.Security.SecurityElement.Escape(PrintContent) +"</wznr>");//温馨提示
                        // On a single-page notice, the footer joins the company name and the
                        // inscription; multi-page notices print only the company name.
                        pptjmxstr.Append("<xqmc>" + CorpName + " " + inscribeName + "</xqmc>");//小区名称
                        // The print date is today's date in the short date form of the current
                        // culture.
                        pptjmxstr.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");//年月日
                    }
                    else
                    {
                        // The last of several pages prints totals over all items, because totalje
                        // has been adding up since the first page.
                        if (p + 1 == pagecount)//当为最后一面通知单明细的时候
                        {
                            decimal yjje = 0m;//累计应缴
                            yjje = totalje + prevArrears - oldYJY;
                            pptjmxstr.Append("<bcyj>" + totalje + "</bcyj>");//这行开始的几行 和上边的一样
                            pptjmxstr.Append("<bcyjdx>" + totalje + "</bcyjdx>");
                            pptjmxstr.Append("<qqqf>" + prevArrears + "</qqqf>");
                            pptjmxstr.Append("<ljyj>" + yjje.ToString() + "</ljyj>");
                            pptjmxstr.Append("<ljyjdx>" + yjje.ToString() + "</ljyjdx>");
                            pptjmxstr.Append("<yjye>" + oldYJY + "</yjye>");
                            pptjmxstr.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            pptjmxstr.Append("<xqmc>" + CorpName + "</xqmc>");
                            pptjmxstr.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the total tags but leave them empty, so every
                            // page has the same set of tags.
                            pptjmxstr.Append("<bcyj></bcyj>");
                            pptjmxstr.Append("<bcyjdx></bcyjdx>");
                            pptjmxstr.Append("<qqqf></qqqf>");
                            pptjmxstr.Append("<ljyj></ljyj>");//当打印不在最后一面的通知单的时候，这行开始就不需要打印其余费用了，故而以上几行全不用操作
                            pptjmxstr.Append("<ljyjdx></ljyjdx>");
                            pptjmxstr.Append("<yjye></yjye>");
                            pptjmxstr.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            pptjmxstr.Append("<xqmc>" + CorpName + "</xqmc>");
                            pptjmxstr.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    // The closing ROW tag finishes the page, so each stored string is one complete
                    // ROW element.
                    pptjmxstr.Append("</ROW>");

                    oDtFees.Dispose();

                    // Only these four operators store a page. Any other symbol stores nothing. The
                    // test uses the grand total, so every page is judged alike.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {

                        // Each case calls InsertReportPayment with this page's XML, the request
                        // dates and IDs, showtyp and 1. Each stored page is one row of the notice
                        // batch named by UseRepID.
                        switch (strCompSymbol)
                        {
                            case "=":
                                if (grandTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, pptjmxstr.ToString(), pptjmxtypestr.ToString(), showtyp, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "<>":
                                if (grandTotal != deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, pptjmxstr.ToString(), pptjmxtypestr.ToString(), showtyp, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (grandTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, pptjmxstr.ToString(), pptjmxtypestr.ToString(), showtyp, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (grandTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, pptjmxstr.ToString(), pptjmxtypestr.ToString(), showtyp, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }

                    }

                }

            }




        }

    }
}
