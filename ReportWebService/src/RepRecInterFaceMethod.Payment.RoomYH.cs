/*
 * Builds the XML body of a payment notice for one customer and room, and hands each page of it to
 * InsertReportPayment. A first query fetches the unpaid charges whose due date falls in the
 * requested window. Those charges become display rows in objTable, and back-to-back periods of the
 * same charge can be merged into one line. A second query totals the debt due before the window.
 * The display rows are then cut into pages with a fixed number of slots, and only the last page
 * carries the totals. A page is stored only when a comparison symbol is given and the total of all
 * rows passes it against deAmount.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using BusinessRule;
using DBComTables.Charges;


namespace ReportWebService
{
    /// <summary>
    /// 业务方法实现类。文件接口的实现。
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 缴费通知单打印
        /// <summary>
        /// Produces no return value; its only output is one InsertReportPayment call per page that
        /// passes the amount test. strIsComb "1" turns on merging, iFeesDueDateType 2 widens the
        /// date window, and IsProperty "2" drops the IsProperty filter. RoomState selects the
        /// room-state filter described below. strCommID must have at least four characters because
        /// the header takes its first four. strCompSymbol must not be null because ToString is
        /// called on it.
        /// </summary>
        public void CrePaymentRepName_RoomYH(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, Int64 UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState)
        {
            // Assigned in both branches inside the page loop before it is passed on, so it needs
            // no initial value.
            int iIsEmpty;
            string strRowID = "";
            // Total still owed on charges due before FeesStateDate. It is printed as qqqf and
            // added into ljyj on the totals page.
            decimal decNoAmount;
            decNoAmount = 0;
            string strInscribe = strInscribeName;
            // Overwritten by every fetched row, so the page header shows the address of the last
            // row read.
            string strAddress = "";
            // Sum of WaivAmount over all fetched rows, printed as tzje on the totals page.
            decimal deSumAmount;
            deSumAmount = 0;
            // One row per printed charge line, with every column kept as preformatted text. fymc
            // takes CostName and qj the period text. qd and zd take meter readings for metered
            // charges and start and end dates otherwise. yl takes usage or area, ddj takes Price
            // or StanAmount, and je takes the amount, which is parsed back for the totals.
            DataTable objTable = new DataTable();
            objTable.Columns.Add("fymc", typeof(string));
            objTable.Columns.Add("qj", typeof(string));
            objTable.Columns.Add("qd", typeof(string));
            objTable.Columns.Add("zd", typeof(string));
            objTable.Columns.Add("yl", typeof(string));
            objTable.Columns.Add("ddj", typeof(string));
            objTable.Columns.Add("je", typeof(string));
            //欠费
            string strSQlex = " and IsCharge = 0 ";
            // CustID and RoomID pass through StrToLong, so only their numeric form reaches the SQL
            // text.
            strSQlex += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            //添加金额大于0的条件
            strSQlex += " and DebtsAmount > 0 ";
            //添加过滤预收
            strSQlex += "  and isnull(IsPrec,0) = 0  ";
            // The value "2" leaves IsProperty unfiltered; any other value filters on its integer
            // form.
            if (IsProperty != "2")
            {
                strSQlex += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // The ID list is reduced to digits and commas before it goes into the IN clause.
                // For example, "12, 15;x" becomes "12,15".
                strSQlex += " and CostID in ( " + Regex.Replace(strCostIDs ?? "", @"[^0-9,]", "") + ")";
            }
            // Single quotes are doubled so that the date text cannot end its SQL literal early.
            // The arrears query below reuses these escaped strings.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            string strSqlCunsa = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";
            // Type 2 also accepts rows whose NewAccountsDuedate falls inside the window, joined
            // with OR.
            if (iFeesDueDateType == 2)
            {
                strSqlCunsa += " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }
            //状态
            if (RoomState != "")
            {
                // Codes of 1000 or more filter RoomState on the code modulo 1000, so 1005 gives
                // RoomState = 5. Smaller nonzero codes filter NowRoomState, so 5 gives
                // NowRoomState = 5. A code of 0 adds no room-state filter.
                int iCust = AppGlobal.StrToInt(RoomState.ToString());
                if (iCust != 0)
                {
                    if (iCust >= 1000)
                    {
                        iCust = iCust % 1000;
                        strSQlex = strSQlex + " and RoomState = " + iCust.ToString() + " ";
                    }
                    else
                    {
                        strSQlex = strSQlex + " and NowRoomState = " + iCust.ToString() + " ";
                    }
                }
            }
            // The parentheses keep the type-2 OR inside the date test. Without them, because AND
            // binds tighter than OR, a NewAccountsDuedate match would bypass the customer, room
            // and debt conditions.
            strSQlex = strSQlex + " and (" + strSqlCunsa + ")";
            BusinessRule.TWBusinRule obj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // The first row of this table also supplies RoomSign and CustName for the header of
            // every page.
            DataTable objTable1 = obj.HSPR_ContributionsFees_Filter(strSQlex);
            if (objTable1.Rows.Count > 0)
            {
                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";
                // Key fields of the current row. A row joins a merge run only when all of them,
                // plus MeterSign and PerStanAmount, equal the same fields of the following row.
                long lCostID = 0;
                long lCustID = 0;
                long lRoomID = 0;
                long lHandID = 0;
                long lIncidentID = 0;
                long lLeaseContID = 0;
                long lContID = 0;
                decimal dePerStanAmount;
                dePerStanAmount = 0;
                string strMeterSign = "";
                string strStanMemo = "";
                string strFeesMemo = "";
                decimal decDueAmount;
                decDueAmount = 0;
                decimal decDueAmount1;
                decDueAmount1 = 0;

                // Run accumulators. strDayQd holds the start date of the first row in the open run
                // and strDayZd the end date of the latest row. strSumStartDegree holds the first
                // start reading and strSumEndDegree the latest end reading. An empty strDayQd
                // means no run is open.
                string strQj = "";
                string strSumStartDegree = "";
                string strSumEndDegree = "";
                string strDayQd = "";
                string strDayZd = "";


                long lNextCostID = 0;
                long lNextCustID = 0;
                long lNextRoomID = 0;
                long lNextHandID = 0;
                long lNextIncidentID = 0;
                long lNextLeaseContID = 0;
                long lNextContID = 0;
                decimal deNextPerStanAmount;
                deNextPerStanAmount = 0;
                string strMeterSign1 = "";


                string strQJFeesStateDate1 = "";
                string strQJFeesEndDate1 = "";


                // deAmount2 is the amount of the open run. It is written to je when the run closes
                // and then reset to 0.
                decimal deAmount1;
                deAmount1 = 0;
                decimal deAmount2;
                deAmount2 = 0;

                decimal deNoAmount;
                deNoAmount = 0;

                decimal decamount;
                decamount = 0;

                // iRow tracks the position of the current row inside the foreach, so the
                // look-ahead index can be computed.
                int iRowCount = objTable1.Rows.Count;
                int iRow = 0;
                // A single row has no neighbour to merge with, so it takes the path that writes
                // one line per row.
                if (objTable1.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                // The waiver total is taken over every fetched row before any merging, so merging
                // does not change tzje.
                for (int i = 0; i < objTable1.Rows.Count; i++)
                {
                    deSumAmount = deSumAmount + AppGlobal.StrToDec(objTable1.Rows[i]["WaivAmount"].ToString());
                }

                // Each fetched row either adds to the open run, closes the run, or, when merging
                // is off, becomes one display row by itself.
                foreach (DataRow objRow in objTable1.Rows)
                {
                    //将相邻的费项信息进行循环
                    //费项ID
                    lCostID = AppGlobal.StrToLong(objRow["CostID"].ToString());
                    //客户ID
                    lCustID = AppGlobal.StrToLong(objRow["CustID"].ToString());
                    //房间ID
                    lRoomID = AppGlobal.StrToLong(objRow["RoomID"].ToString());
                    //合同ID
                    lHandID = AppGlobal.StrToLong(objRow["HandID"].ToString());
                    //事项ID
                    lIncidentID = AppGlobal.StrToLong(objRow["IncidentID"].ToString());
                    //租赁合同ID
                    lLeaseContID = AppGlobal.StrToLong(objRow["LeaseContID"].ToString());
                    //租赁期次ID
                    lContID = AppGlobal.StrToLong(objRow["ContID"].ToString());
                    dePerStanAmount = AppGlobal.StrToDec(objRow["PerStanAmount"].ToString());
                    //计费方式
                    strMeterSign = objRow["MeterSign"].ToString();
                    // StanMemo is parsed by GetStanMemoValue for StartDegree, EndDegree, Dosage,
                    // Price, StanAmount and Num.
                    strStanMemo = objRow["StanMemo"].ToString();
                    strFeesMemo = objRow["FeesMemo"].ToString();
                    //地址
                    strAddress = objRow["Address"].ToString();
                    //费项名称
                    strCostName = objRow["CostName"].ToString();
                    //收费月份
                    strFeesDueDate = objRow["FeesDueDate"].ToString();
                    //开始日期
                    strFeesStateDate = AppGlobal.StrDateToDate(objRow["FeesStateDate"].ToString());
                    //结束日期
                    strFeesEndDate = AppGlobal.StrDateToDate(objRow["FeesEndDate"].ToString());
                    //起点度数
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    //止点度数
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    //当月用量
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // When FeesDueDate is empty, strQj keeps the text from an earlier row.
                    // Otherwise it becomes the year and month, for example "2023年03月".
                    if (strFeesDueDate != "")
                    {
                        strQj = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }
                    decDueAmount = AppGlobal.StrToDec(objRow["DueAmount"].ToString());
                    decamount = decamount + decDueAmount;
                    // This is the amount that merging adds to the open run.
                    decDueAmount1 = decDueAmount;

                    //合并相同项目
                    if (strIsComb == "1")
                    {

                        // Looks ahead to the next row to decide whether the current row can join a
                        // run. On the last row the index wraps to 0; the last row never counts as a
                        // match, so its open run is always written.
                        int k = iRow + 1;
                        if (k >= iRowCount)
                        {
                            k = 0;
                        }
                        // Reads the look-ahead row into the lNext fields. These fields are
                        // compared with the current row's fields just below.
                        DataRow objRow1 = objTable1.Rows[k];
                        //费项ID
                        lNextCostID = AppGlobal.StrToLong(objRow1["CostID"].ToString());
                        //客户ID
                        lNextCustID = AppGlobal.StrToLong(objRow1["CustID"].ToString());
                        //房间ID
                        lNextRoomID = AppGlobal.StrToLong(objRow1["RoomID"].ToString());
                        //合同ID
                        lNextHandID = AppGlobal.StrToLong(objRow1["HandID"].ToString());
                        //事项ID
                        lNextIncidentID = AppGlobal.StrToLong(objRow1["IncidentID"].ToString());
                        //租赁合同ID
                        lNextLeaseContID = AppGlobal.StrToLong(objRow1["LeaseContID"].ToString());
                        //租赁期次ID
                        lNextContID = AppGlobal.StrToLong(objRow1["ContID"].ToString());
                        deNextPerStanAmount = AppGlobal.StrToDec(objRow1["PerStanAmount"].ToString());
                        //计费方式
                        strMeterSign1 = objRow1["MeterSign"].ToString();
                        //开始日期
                        strQJFeesStateDate1 = AppGlobal.StrDateToDate(objRow1["FeesStateDate"].ToString());
                        //结束日期
                        strQJFeesEndDate1 = AppGlobal.StrDateToDate(objRow1["FeesEndDate"].ToString());

                        //判断是否是相同项目，计费方式是否是相同的。合并到一条里面
                        if (lNextCostID == lCostID && lNextCustID == lCustID && lNextRoomID == lRoomID && lNextHandID == lHandID && strMeterSign1 == strMeterSign
                            && lNextIncidentID == lIncidentID && lNextLeaseContID == lLeaseContID && lNextContID == lContID && deNextPerStanAmount == dePerStanAmount && k != 0)
                        {

                            // Both MeterSign branches merge by the same rule. If this row ends on
                            // the day the next row starts, or on the day before, the run stays
                            // open and no line is written yet. Otherwise the run, including this
                            // row, is written out as one line.
                            if (strMeterSign == "")
                            {
                                // Example: a row ending 2023-01-31 followed by one starting
                                // 2023-02-01 passes the AddDays(1) test, so the run continues. If
                                // the next row starts 2023-03-01 instead, there is a gap and the
                                // run is closed here.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strQJFeesStateDate1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strQJFeesStateDate1))
                                {
                                    // Only the first row of a run sets the start date; later rows
                                    // only move the end date forward.
                                    if (strDayQd == "")
                                    {
                                        //总时间段起点
                                        strDayQd = strFeesStateDate;
                                    }
                                    //总时间段止点
                                    strDayZd = strFeesEndDate;

                                    if (strSumStartDegree == "")
                                    {
                                        //总起始用量
                                        strSumStartDegree = strStartDegree;
                                    }
                                    //总止点用量
                                    strSumEndDegree = strEndDegree;

                                    // The amount is banked in the open run; the line is written
                                    // when a later row closes the run.
                                    deAmount2 = deAmount2 + decDueAmount1;
                                }
                                else
                                {

                                    // Gap case: this row is folded into the run first, so its
                                    // dates and amount appear on the line written next.
                                    if (strDayQd == "")
                                    {
                                        //总时间段起点
                                        strDayQd = strFeesStateDate;
                                    }
                                    //总时间段止点
                                    strDayZd = strFeesEndDate;

                                    if (strSumStartDegree == "")
                                    {
                                        //总起始用量
                                        strSumStartDegree = strStartDegree;
                                    }
                                    //总止点用量
                                    strSumEndDegree = strEndDegree;
                                    deAmount1 = deAmount1 + deNoAmount;
                                    deAmount2 = deAmount2 + decDueAmount1;

                                    // Writes the closed run as one display line.
                                    DataRow objNewsRow = objTable.NewRow();
                                    objNewsRow["fymc"] = strCostName;
                                    if (strDayQd != "")
                                    {
                                        // Two-digit years come from Substring(2, 2) of the
                                        // four-digit year, and month and day are not padded. So
                                        // 2023-01-01 to 2023-03-31 prints as "23年1月1日  至23年3月31日".
                                        strQj = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日  至" + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                        objNewsRow["qj"] = strQj;
                                    }
                                    else
                                    {
                                        objNewsRow["qj"] = strQj;
                                    }


                                    if (strMeterSign != "")
                                    {
                                        objNewsRow["qj"] = strDayQd + "-" + strDayZd;
                                        objNewsRow["qd"] = strSumStartDegree;
                                        objNewsRow["zd"] = strSumEndDegree;
                                        objNewsRow["yl"] = (AppGlobal.StrToDec(strSumEndDegree) - AppGlobal.StrToDec(strSumStartDegree)).ToString();
                                        objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For charges without a meter, qd and zd carry the dates
                                        // of the run rather than readings.
                                        objNewsRow["qd"] = strDayQd;
                                        objNewsRow["zd"] = strDayZd;

                                        // Corp 1241 gets year-and-month text. Other corps get
                                        // dotted two-digit dates such as "23.1.1-23.3.31"
                                        // whichever way CompDateMonth answers.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayQd).Month + "." + AppGlobal.StrToDate(strDayQd).Day + "-" + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayZd).Month + "." + AppGlobal.StrToDate(strDayZd).Day;
                                            }
                                            else
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayQd).Month + "." + AppGlobal.StrToDate(strDayQd).Day + "-" + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayZd).Month + "." + AppGlobal.StrToDate(strDayZd).Day;

                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                            {
                                                // When CompDateMonth is above 0, this gives "2023年1月
                                                // - 2023年3月". Otherwise it gives "2023年3月", built
                                                // from the start year and the end month.
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString() + "年" + AppGlobal.StrToDate(strDayQd).Month + "月 - " + AppGlobal.StrToDate(strDayZd).Year.ToString() + "年" + AppGlobal.StrToDate(strDayZd).Month + "月";
                                            }
                                            else
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString() + "年" + AppGlobal.StrToDate(strDayZd).Month + "月";

                                            }
                                        }


                                        // A non-empty Num is shown with ㎡ appended, so "86.5"
                                        // becomes "86.5㎡". Community 100022 shows a blank instead.
                                        // When Num is empty, yl stays unset and prints as empty
                                        // text.
                                        string strNum1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum1 = strNum1 + "㎡";
                                                objNewsRow["yl"] = strNum1;
                                            }
                                            else
                                            {
                                                objNewsRow["yl"] = "";
                                            }
                                        }

                                        objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    }
                                    // je carries the run total. For example, three monthly rows of
                                    // 120 print as 360.
                                    objNewsRow["je"] = deAmount2.ToString();

                                    objTable.Rows.Add(objNewsRow);
                                    objTable.AcceptChanges();

                                    // Clearing the accumulators lets the next matching row open a
                                    // fresh run.
                                    strDayQd = "";
                                    strDayZd = "";
                                    strSumStartDegree = "";
                                    strSumEndDegree = "";
                                    deAmount2 = 0;
                                }
                            }
                            else
                            {
                                // Metered charges use the same adjacency rule on FeesEndDate and
                                // the next row's FeesStateDate.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strQJFeesStateDate1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strQJFeesStateDate1))
                                {
                                    if (strDayQd == "")
                                    {
                                        //总时间段起点
                                        strDayQd = strFeesStateDate;
                                    }
                                    //总时间段止点
                                    strDayZd = strFeesEndDate;

                                    // The run keeps its first start reading and its latest end
                                    // reading. So readings 100 to 180 followed by 180 to 250 merge
                                    // into qd 100 and zd 250.
                                    if (strSumStartDegree == "")
                                    {
                                        //总起始用量
                                        strSumStartDegree = strStartDegree;
                                    }
                                    //总止点用量
                                    strSumEndDegree = strEndDegree;
                                    deAmount2 = deAmount2 + decDueAmount1;
                                }
                                else
                                {

                                    if (strDayQd == "")
                                    {
                                        //总时间段起点
                                        strDayQd = strFeesStateDate;
                                    }
                                    //总时间段止点
                                    strDayZd = strFeesEndDate;

                                    if (strSumStartDegree == "")
                                    {
                                        //总起始用量
                                        strSumStartDegree = strStartDegree;
                                    }
                                    //总止点用量
                                    strSumEndDegree = strEndDegree;
                                    deAmount1 = deAmount1 + deNoAmount;
                                    deAmount2 = deAmount2 + decDueAmount1;
                                    DataRow objNewsRow = objTable.NewRow();
                                    objNewsRow["fymc"] = strCostName;
                                    if (strDayQd != "")
                                    {
                                        // The day range of the run becomes strQj and goes into qj.
                                        strQj = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                    }

                                    objNewsRow["qj"] = strQj;
                                    // Usage is the difference of the run's readings. In the
                                    // example above, 250 minus 100 gives yl 150.
                                    if (strMeterSign != "")
                                    {
                                        objNewsRow["qd"] = strSumStartDegree;
                                        objNewsRow["zd"] = strSumEndDegree;
                                        objNewsRow["yl"] = (AppGlobal.StrToDec(strSumEndDegree) - AppGlobal.StrToDec(strSumStartDegree)).ToString();
                                        objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        objNewsRow["qd"] = strDayQd;
                                        objNewsRow["zd"] = strDayZd;

                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayQd).Month + "." + AppGlobal.StrToDate(strDayQd).Day + "-" + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayZd).Month + "." + AppGlobal.StrToDate(strDayZd).Day;
                                            }
                                            else
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayQd).Month + "." + AppGlobal.StrToDate(strDayQd).Day + "-" + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDayZd).Month + "." + AppGlobal.StrToDate(strDayZd).Day;
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                            }
                                            else
                                            {
                                                objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                            }
                                        }


                                        string strNum1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum1 = strNum1 + "㎡";
                                                objNewsRow["yl"] = strNum1;
                                            }
                                            else
                                            {
                                                objNewsRow["yl"] = "";
                                            }
                                        }

                                        objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    }
                                    // The run total is written, and the accumulators are reset
                                    // below for the next run.
                                    objNewsRow["je"] = deAmount2.ToString();
                                    objTable.Rows.Add(objNewsRow);
                                    objTable.AcceptChanges();

                                    strDayQd = "";
                                    strDayZd = "";
                                    strSumStartDegree = "";
                                    strSumEndDegree = "";
                                    deAmount2 = 0;
                                }
                            }
                        }
                        else
                        {
                            // No match means the next row differs in a key field, or this is the
                            // last row and the look-ahead wrapped to 0. Either way, this row
                            // closes whatever run is open, or stands alone, and a line is written.
                            if (strDayQd == "")
                            {
                                //总时间段起点
                                strDayQd = strFeesStateDate;
                            }
                            //总时间段止点
                            strDayZd = strFeesEndDate;
                            // This row's amount is added before the line is written, so the line
                            // includes it.
                            deAmount2 = deAmount2 + decDueAmount1;
                            if (strSumStartDegree == "")
                            {
                                //总起始用量
                                strSumStartDegree = strStartDegree;
                            }
                            //总止点用量
                            strSumEndDegree = strEndDegree;
                            DataRow objNewsRow = objTable.NewRow();

                            objNewsRow["fymc"] = strCostName;
                            // Default period text as a two-digit day range. The branch for charges
                            // without a meter replaces it below.
                            objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";

                            // For metered charges, usage is computed from the run's first start
                            // reading and last end reading. The unit price comes from Price.
                            if (strMeterSign != "")
                            {
                                objNewsRow["qd"] = strSumStartDegree;
                                objNewsRow["zd"] = strSumEndDegree;
                                objNewsRow["yl"] = (AppGlobal.StrToDec(strSumEndDegree) - AppGlobal.StrToDec(strSumStartDegree)).ToString();
                                objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                objNewsRow["qd"] = strDayQd;
                                objNewsRow["zd"] = strDayZd;

                                // For corps other than 1241, a CompDateMonth result above 0 gives
                                // "23年1月 - 23年3月". Otherwise the text is "23年3月", built from the
                                // start year and the end month. Corp 1241 always gets the full day
                                // range.
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                    {
                                        objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月";
                                    }
                                    else
                                    {
                                        objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月";
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strDayQd, strDayZd) > 0)
                                    {
                                        objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                    }
                                    else
                                    {
                                        objNewsRow["qj"] = AppGlobal.StrToDate(strDayQd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayQd).Month + "月" + AppGlobal.StrToDate(strDayQd).Day + "日 - " + AppGlobal.StrToDate(strDayZd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDayZd).Month + "月" + AppGlobal.StrToDate(strDayZd).Day + "日";
                                    }
                                }


                                // Unlike the gap path above, this path explicitly writes a blank
                                // yl when Num is empty.
                                string strNum1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum1 != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum1 = strNum1 + "㎡";
                                        objNewsRow["yl"] = strNum1;
                                    }
                                    else
                                    {
                                        objNewsRow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    objNewsRow["yl"] = "";
                                }

                                objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                            }
                            // After the line is written, both run amounts are reset, so the next
                            // row starts from zero.
                            objNewsRow["je"] = deAmount2.ToString();
                            objTable.Rows.Add(objNewsRow);
                            objTable.AcceptChanges();

                            strDayQd = "";
                            strDayZd = "";
                            strSumStartDegree = "";
                            strSumEndDegree = "";
                            deAmount1 = 0;
                            deAmount2 = 0;
                        }
                        // The cleared look-ahead fields are never read.
                        lNextCostID = 0;
                        lNextCustID = 0;
                        lNextRoomID = 0;
                        lNextHandID = 0;
                        strMeterSign1 = "";
                        strQJFeesStateDate1 = "";
                        strQJFeesEndDate1 = "";
                    }
                    else
                    {
                        // With merging off, each fetched row becomes exactly one display line, and
                        // je is that row's DueAmount.
                        DataRow objNewsRow = objTable.NewRow();
                        objNewsRow["fymc"] = strCostName;
                        if (strFeesEndDate != "")
                        {
                            // Example: a row from 2023-01-01 to 2023-01-31 prints as "23年1月1日 -
                            // 23年1月31日".
                            objNewsRow["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month + "月" + AppGlobal.StrToDate(strFeesStateDate).Day + "日 - " + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month + "月" + AppGlobal.StrToDate(strFeesEndDate).Day + "日";
                        }
                        else
                        {
                            objNewsRow["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month + "月" + AppGlobal.StrToDate(strFeesStateDate).Day + "日 - " + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month + "月" + AppGlobal.StrToDate(strFeesEndDate).Day + "日";
                        }
                        // Metered rows take start reading, end reading and Dosage directly from
                        // StanMemo, without recomputing usage.
                        if (strMeterSign != "")
                        {
                            objNewsRow["qd"] = strStartDegree;
                            objNewsRow["zd"] = strEndDegree;
                            objNewsRow["yl"] = strDosage;
                            objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            objNewsRow["qd"] = strFeesStateDate;
                            objNewsRow["zd"] = strFeesEndDate;
                            // For charges without a meter, qj is replaced by the two-digit start
                            // year and the end month, for example "23年1月".
                            objNewsRow["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month + "月";

                            string strNum1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum1 != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum1 = strNum1 + "㎡";
                                    objNewsRow["yl"] = strNum1;
                                }
                                else
                                {
                                    objNewsRow["yl"] = "";
                                }
                            }
                            else
                            {
                                objNewsRow["yl"] = "";
                            }


                            objNewsRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                        }
                        objNewsRow["je"] = decDueAmount.ToString();
                        objTable.Rows.Add(objNewsRow);
                        objTable.AcceptChanges();
                    }
                    // Advanced at the end of the body, so during the next iteration iRow equals
                    // that row's index.
                    iRow++;
                }
            }







            // Earlier arrears cover rows for the same customer and room that are unpaid, not
            // prepaid, have a positive debt and fall due before FeesStateDate. This query applies
            // none of the IsProperty, cost or room-state filters used above.
            string strSqlCunsa1 = " and IsCharge = 0 ";
            strSqlCunsa1 = strSqlCunsa1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " " + " and DebtsAmount > 0 " + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            //添加过滤预收
            strSqlCunsa1 += "  and isnull(IsPrec,0) = 0  ";
            // HSPR_Fees_Base_Filter takes its WHERE fragment through the SQLEx property of the
            // TbHSPRFees passed by reference.
            TbHSPRFees objTBNewsFees = new TbHSPRFees();
            objTBNewsFees.SQLEx = strSqlCunsa1;
            BusinessRule.TWBusinRule obj2 = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            DataTable obolTable = obj2.HSPR_Fees_Base_Filter(ref objTBNewsFees);
            if (obolTable.Rows.Count > 0)
            {
                for (int i = 0; i < obolTable.Rows.Count; i++)
                {
                    // The arrears total sums DebtsAmount, the amount still owed on each row.
                    decNoAmount = decNoAmount + AppGlobal.StrToDec(obolTable.Rows[i]["DebtsAmount"].ToString());
                }
            }

            // Number of charge slots per page. Every page's XML carries exactly this many numbered
            // tag sets.
            int i_ColCount = 10;
            if (strCorpID == "1486")//一页三行(金额问题，因为少了一行)
                i_ColCount = 3;

            if (objTable.Rows.Count > 0)
            {
                int iC = 0;
                // iC is the page count, rounded up. For example, 23 rows in 10 slots gives 2
                // remainder 3, so iC = 3, while 20 rows gives exactly 2.
                if (objTable.Rows.Count % i_ColCount == 0)
                {
                    iC = objTable.Rows.Count / i_ColCount;
                }
                else
                {
                    iC = (objTable.Rows.Count / i_ColCount) + 1;
                }
                decimal decFeesTotalAmount;
                decFeesTotalAmount = 0;
                decimal decAllFeesAmount = 0;
                // The grand total is the same for every page, so the amount test below stores
                // either all pages or none.
                foreach (DataRow drFees in objTable.Rows)
                {
                    decAllFeesAmount += AppGlobal.StrToDec(drFees["je"].ToString());
                }
                // decFeesTotalAmount is declared outside the page loop, so it is cumulative. On
                // page k it holds the sum of every row on pages 0 through k. The totals page
                // therefore shows the grand total; the amount test uses the total of all rows.
                for (int k = 0; k < iC; k++)
                {
                    // iCount is the end index of this page, exclusive, and is clipped to the row
                    // count. With 23 rows, page k = 2 runs j from 20 to 23 instead of 30.
                    int iCount = (k + 1) * i_ColCount;
                    int iCount1 = 0;

                    StringBuilder stra = new StringBuilder("");
                    StringBuilder strb = new StringBuilder("");
                    decimal deTotalAmount1;
                    // Holds the prepaid balance that is printed as yjye on the totals page.
                    deTotalAmount1 = 0;
                    if (iCount > objTable.Rows.Count)
                    {
                        iCount = objTable.Rows.Count;
                    }
                    // Each page is one ROW element that starts with the address and recipient
                    // header.
                    stra.Append("<ROW>");
                    stra.Append("<dz>" + System.Security.SecurityElement.Escape(strAddress) + "</dz>");
                    // Header data comes from row 0 of the fetched table. That row exists whenever
                    // this loop runs, because display rows are only produced from fetched rows.
                    // Communities whose ID starts with 1295, and IDs 128001 and 119601, get
                    // CommName with RoomSign in parentheses.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        if (strCommID == "128001" || strCommID == "119601")
                        {
                            stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "126201")
                        {
                            // Community 126201 also appends the first character of RoomSign, so
                            // RoomSign must not be empty there.
                            stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                        }
                        else if (strCommID == "147304")
                        {
                            stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                        }
                        else if (strCommID == "127501")
                        {
                            // Community 127501 adds CustName followed by a salutation, with
                            // RoomSign in parentheses.
                            stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(objTable1.Rows[0]["CustName"].ToString()) + " 女士/先生 钧鉴 (" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "100001" || strCommID == "100002" || strCommID == "100003" || strCommID == "100004")
                        {
                            // Communities 100001 to 100004 print CustName alone and put RoomSign
                            // in a separate tag.
                            stra.Append("<yqr>" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["CustName"].ToString()) + "</yqr>");
                            stra.Append("<RoomSign>" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                        }
                        else
                        {
                            // All other communities get CommName, CustName and RoomSign in
                            // parentheses.
                            stra.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(objTable1.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(objTable1.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }


                    }



                    // Community 120502 prints an empty period. All others print the requested
                    // window with full dates, for example "2023年01月01日至2023年03月31日".
                    if (strCommID == "120502")
                    {
                        stra.Append("<fyqj>" + "" + "</fyqj>");
                    }
                    else
                    {
                        stra.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }
                    // Slot numbers restart at 1 on every page. For example, display row 20 becomes
                    // fymc1 and qj1 on the third page.
                    for (int j = k * i_ColCount; j < iCount; j++)
                    {
                        iCount1++;
                        strRowID = "fymc" + iCount1.ToString();
                        // Only the charge name is passed through SecurityElement.Escape among the
                        // per-slot values.
                        stra.Append("<" + strRowID + ">" + System.Security.SecurityElement.Escape(objTable.Rows[j]["fymc"].ToString()) + "</" + strRowID + ">");
                        strRowID = "qj" + iCount1.ToString();
                        stra.Append("<" + strRowID + ">" + objTable.Rows[j]["qj"].ToString() + "</" + strRowID + ">");
                        strRowID = "qd" + iCount1.ToString();
                        stra.Append("<" + strRowID + ">" + objTable.Rows[j]["qd"].ToString() + "</" + strRowID + ">");
                        strRowID = "zd" + iCount1.ToString();
                        stra.Append("<" + strRowID + ">" + objTable.Rows[j]["zd"].ToString() + "</" + strRowID + ">");
                        strRowID = "yl" + iCount1.ToString();
                        // Rows named 公摊水费 or 公摊电费 print blank usage and price slots.
                        if (objTable.Rows[j]["fymc"].ToString() == "公摊水费" || objTable.Rows[j]["fymc"].ToString() == "公摊电费")
                        {
                            stra.Append("<" + strRowID + ">   </" + strRowID + ">");
                        }
                        else
                        {
                            stra.Append("<" + strRowID + ">" + objTable.Rows[j]["yl"].ToString() + "</" + strRowID + ">");
                        }

                        // The ddj column is written under a tag prefix of dj.
                        strRowID = "dj" + iCount1.ToString();
                        if (objTable.Rows[j]["fymc"].ToString() == "公摊水费" || objTable.Rows[j]["fymc"].ToString() == "公摊电费")
                        {
                            stra.Append("<" + strRowID + ">  </" + strRowID + ">");
                        }
                        else
                        {
                            stra.Append("<" + strRowID + ">" + objTable.Rows[j]["ddj"].ToString() + "</" + strRowID + ">");
                        }
                        strRowID = "je" + iCount1.ToString();
                        stra.Append("<" + strRowID + ">" + objTable.Rows[j]["je"].ToString() + "</" + strRowID + ">");
                        decFeesTotalAmount = decFeesTotalAmount + AppGlobal.StrToDec(objTable.Rows[j]["je"].ToString());
                    }
                    // iIsEmpty is always 0 at this point, because paging only runs when objTable
                    // has rows.
                    if (objTable.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Pads the remaining slots with empty tags. With 3 rows on the last page,
                    // slots 4 through 10 are written empty, so every slot tag exists on every
                    // page.
                    for (int i = iCount1 + 1; i <= i_ColCount; i++)
                    {
                        strRowID = "fymc" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "qj" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "qd" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "zd" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "yl" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "dj" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                        strRowID = "je" + i.ToString();
                        stra.Append("<" + strRowID + "></" + strRowID + ">");
                    }
                    DataTable objTable2 = null;

                    // The prepaid balance is looked up once per page. Corp 1213 uses the IsPrec
                    // variant of the query. Only the first row's PrecAmount is used, and an empty
                    // result leaves the balance at 0.
                    if (strCorpID != "1213")
                    {
                        objTable2 = obj2.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        objTable2 = obj2.HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }

                    if (objTable2.Rows.Count > 0)
                    {
                        deTotalAmount1 = AppGlobal.StrToDec(objTable2.Rows[0]["PrecAmount"].ToString());
                    }
                    // With a single page, that page is also the totals page. The date tag is
                    // appended twice in this branch.
                    if (iC == 1)
                    {
                        decimal dd;
                        dd = 0;
                        // ljyj adds the earlier arrears to the charges on this notice. For
                        // example, 360 plus 150 gives 510.
                        dd = decFeesTotalAmount + decNoAmount;
                        // bcyj, xhbcyjxx, xhbcyjdx and bcyjdx all carry the same number, formatted
                        // with decimal's default ToString.
                        stra.Append("<bcyj>" + decFeesTotalAmount + "</bcyj>");
                        stra.Append("<xhbcyjxx>" + decFeesTotalAmount + "</xhbcyjxx>");
                        stra.Append("<xhbcyjdx>" + decFeesTotalAmount + "</xhbcyjdx>");
                        stra.Append("<tzje>" + deSumAmount + "</tzje>");
                        stra.Append("<bcyjdx>" + decFeesTotalAmount + "</bcyjdx>");
                        stra.Append("<qqqf>" + decNoAmount + "</qqqf>");
                        stra.Append("<ljyj>" + dd + "</ljyj>");
                        stra.Append("<yjye>" + deTotalAmount1 + "</yjye>");
                        stra.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        stra.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");

                        stra.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        stra.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                    }
                    else
                    {
                        // With several pages, only the final page gets totals. Earlier pages get
                        // the same tags left empty.
                        if (k + 1 == iC)
                        {
                            decimal dd;
                            dd = 0;
                            dd = decFeesTotalAmount + decNoAmount;
                            stra.Append("<bcyj>" + decFeesTotalAmount + "</bcyj>");
                            stra.Append("<xhbcyjxx>" + decFeesTotalAmount + "</xhbcyjxx>");
                            stra.Append("<xhbcyjdx>" + decFeesTotalAmount + "</xhbcyjdx>");
                            stra.Append("<tzje>" + deSumAmount + "</tzje>");
                            stra.Append("<bcyjdx>" + decFeesTotalAmount + "</bcyjdx>");
                            stra.Append("<qqqf>" + decNoAmount + "</qqqf>");
                            stra.Append("<ljyj>" + dd + "</ljyj>");
                            stra.Append("<yjye>" + deTotalAmount1 + "</yjye>");
                            stra.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            stra.Append("<xqmc>" + CorpName + " " + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");
                            stra.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                        else
                        {
                            stra.Append("<bcyj></bcyj>");
                            stra.Append("<xhbcyjxx></xhbcyjxx>");
                            stra.Append("<xhbcyjdx></xhbcyjdx>");
                            stra.Append("<tzje></tzje>");
                            stra.Append("<bcyjdx></bcyjdx>");
                            stra.Append("<qqqf></qqqf>");
                            stra.Append("<ljyj></ljyj>");
                            stra.Append("<yjye></yjye>");
                            stra.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            // Pages other than the totals page show only the inscription in xqmc,
                            // without CorpName.
                            stra.Append("<xqmc>" + System.Security.SecurityElement.Escape(strInscribe) + "</xqmc>");
                            stra.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                        }
                    }

                    stra.Append("</ROW>");
                    objTable1.Dispose();
                    // If strCompSymbol is empty, no page is stored at all.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" are recognised; any other symbol stores
                        // nothing. For example, "<>" with deAmount 0 stores the pages whenever the
                        // grand total is not zero.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // The comparison uses the total of all rows, not only this
                                // page's rows.
                                if (decAllFeesAmount != deAmount)
                                {
                                    // Passes the community ID, the requested window, the user, the
                                    // customer, the room, this page's XML, the empty second
                                    // builder, iIsEmpty, the constant 1, UseRepID and the
                                    // connection string.
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stra.ToString(), strb.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (decAllFeesAmount >= deAmount)
                                {
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stra.ToString(), strb.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (decAllFeesAmount > deAmount)
                                {
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stra.ToString(), strb.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (decAllFeesAmount == deAmount)
                                {
                                    this.InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, stra.ToString(), strb.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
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
