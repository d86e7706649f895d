/*
 * Builds paged reminder-notice XML for one customer's unpaid bills and passes each page to
 * InsertReportPayment. It first queries uncollected bills with positive debt whose due date falls
 * in the requested window. Each bill becomes a display line in a temporary table, and bills that
 * share every identifying field and follow on in time can be merged into one line. A second query
 * sums older unpaid debt due before the window. The lines are then split into pages of six: every
 * page gets the addressee header and six numbered slots, and only the last page carries the
 * totals, earlier arrears and prepaid balance. Pages are stored only when the grand total passes
 * the requested amount comparison.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;

namespace ReportWebService
{
    /// <summary>
    /// 描述: 标准版催款单
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 标准版催款单
        /// <summary>
        /// 标准版催款单
        /// </summary>
        /// <param name="LoginSQLConnStr">业务数据库连接字符串</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房间ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">费用开始时间</param>
        /// <param name="FeesEndDate">费用结束时间</param>
        /// <param name="PrintContent">要打印的内容</param>
        /// <param name="IsProperty">IsProperty=0正常费用,=1物管费</param>
        /// <param name="strCostIDs">费用ID 多个参数用( , )分隔</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">打印人编号</param>
        /// <param name="strInscribeName">署名</param>
        /// <param name="iFeesDueDateType">应收日期 (0=应收日期, 1=滞纳金日期, 2应收日期与滞纳日期)</param>
        /// <param name="iStartNum">批量催款单,从 X 开始编号</param>
        /// <param name="UseRepID">自定义报表 ID</param>
        /// <param name="strIsComb">是否以费用 是 /否 合并显示 （0 不合并｜1 合并 ）</param>
        /// <param name="strCompSymbol">金额比较符号（ <> ,>= ,> ,= ）</param>
        /// <param name="deAmount">比较金额</param>
        public void CrePaymentRepName_Room1253(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
                                               string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName,
                                               string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // iIsEmpty is set on each page before the store call and is passed as its flag.
            int iIsEmpty;
            // Reused to build each numbered XML tag name, such as fymc3 or je3, while a page is
            // written.
            string sElementName = "";
            // Sum of DebtsAmount for unpaid bills due before the window start. It stays 0 when
            // there are none and is printed only on a page that carries totals.
            decimal deQqqf = 0;
            // Kept under its own name for the xqmc tag, which every page writes.
            string strInscribeNamezj = strInscribeName;
            // Holds one display line per bill or per merged run. All eight columns are strings
            // because their values are copied straight into XML text. Rows are added only by the
            // merge and single-line branches below, so its row count decides whether any page is
            // built at all.
            DataTable dt = new DataTable();         //声明一个临时表
            dt.Columns.Add("fymc", typeof(string));
            dt.Columns.Add("qj", typeof(string));
            dt.Columns.Add("qd", typeof(string));
            dt.Columns.Add("zd", typeof(string));
            dt.Columns.Add("yl", typeof(string));
            dt.Columns.Add("bl", typeof(string));
            // The ddj column is written out under tags named dj1 to dj6, not ddj.
            dt.Columns.Add("ddj", typeof(string));
            dt.Columns.Add("je", typeof(string));

            #region 初始化数据
            // Single quotes are doubled because both dates are pasted between quotes in the SQL
            // filter text. A null date becomes empty text instead of throwing here.
            string sqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // The filter is plain SQL text that each step extends and then hands whole to
            // HSPR_ContributionsFees_Filter. Every clause starts with and so the clauses chain.
            // IDs pass through StrToLong first, so only a number's digits reach the text.
            string strItemFilter = " and IsCharge = 0 ";
            strItemFilter += " and CustID = " + AppGlobal.StrToLong(strCustID);
            // A room ID that converts to 0 adds no room clause, so every room of the customer is
            // included.
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                strItemFilter += " and RoomID= " + AppGlobal.StrToLong(strRoomID) + " ";
            }
            strItemFilter += " and DebtsAmount > 0 ";
            strItemFilter += "  and isnull(IsPrec,0) = 0  ";
            // IsProperty 2 skips this clause and takes both kinds of fee. Any other value filters
            // on the number that StrToLong makes of it.
            if (IsProperty != "2")
            {
                strItemFilter += " And   isnull(IsProperty,0) = " + AppGlobal.StrToLong(IsProperty) + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each piece is trimmed of spaces and single quotes and then converted with
                // StrToLong. For example, the input '12', 34 becomes 12,34 when StrToLong reads
                // those numbers.
                string sqlCostIDs = string.Join(",", (strCostIDs ?? "").Split(',').Select(s => AppGlobal.StrToLong(s.Trim().Trim('\'')).ToString()).ToArray());
                strItemFilter += " and CostID in ( " + sqlCostIDs + ")";
            }

            // Due-date window on AccountsDueDate. BETWEEN includes both ends.
            string strItemFilter1 = "AccountsDueDate between '" + sqlStateDate + "' and '" + sqlEndDate + "'";
            //应收日期类型
            if (iFeesDueDateType == 2)
            {
                // Only type 2 also accepts bills whose NewAccountsDuedate falls in the window.
                // Types 0 and 1 produce the same filter here.
                strItemFilter1 = strItemFilter1 + " or NewAccountsDuedate between '" + sqlStateDate + "' and '" + sqlEndDate + "' ";
            }
            // The date condition is wrapped in parentheses so the added OR cannot get past the
            // customer, debt and cost clauses before it.
            strItemFilter += " and (" + strItemFilter1 + ")";

            // This one business-rule object serves the fee query, the earlier-arrears query and
            // the prepaid-balance query that runs on each page.
            BusinessRule.TWBusinRule ObjBusinRule = new BusinessRule.TWBusinRule(LoginSQLConnStr); //实例化业务逻辑对象

            // Each returned row is one unpaid bill. The merge below compares only neighbouring
            // rows, so bills with the same key merge only when this query returns them next to
            // each other.
            DataTable dtFees = ObjBusinRule.HSPR_ContributionsFees_Filter(strItemFilter);
            #endregion

            #region 以费用合并生成临时数据
            string strCostName = "";
            string strFeesDueDate = "";
            string dtStartDate;
            string dtEndDate;
            string strStartNum;
            string strEndNum;
            string strDosage;

            long lcostid1;
            long lcustid1;
            long lroomid1;
            long lhandid1;
            long lincid1;
            long llcid1;
            long lcontid1;
            decimal dePerStanAmount1;
            string strMeterSign1;
            string dtStartDate1;

            long lcostid2;
            long lcustid2;
            long lroomid2;
            long lhandid2;
            string strMeterSign2;
            long lincid2;
            long llcid2;
            long lcontid2;
            decimal dePerStanAmount2;

            string sStanMemo;
            string sFeesDueDate;
            decimal deAmountZong = 0;
            string startDate;
            string endDate;
            string startNum;
            string endNum;
            decimal deDueAmount = 0;
            // With no matching bills the temporary table stays empty. The arrears query still
            // runs, but the paging section then produces nothing.
            if (dtFees.Rows.Count > 0)
            {
                lcostid1 = 0;
                lcustid1 = 0;
                lroomid1 = 0;
                lhandid1 = 0;
                strMeterSign2 = "";

                lincid1 = 0;
                llcid1 = 0;
                lcontid1 = 0;
                dePerStanAmount1 = 0;
                strMeterSign1 = "";

                lincid2 = 0;
                llcid2 = 0;
                lcontid2 = 0;
                dePerStanAmount2 = 0;

                dtStartDate = "";
                dtEndDate = "";
                sFeesDueDate = "";
                deAmountZong = 0;
                startDate = "";
                endDate = "";
                startNum = "";
                endNum = "";

                // Row count used to find the last row when looking one row ahead.
                int iRowIndex = dtFees.Rows.Count;
                //如果只有一行则不合并
                if (dtFees.Rows.Count == 1)
                {
                    // A lone bill has no neighbour to merge with, so it takes the
                    // one-line-per-bill path.
                    strIsComb = "0";      //不合并
                }
                int iRow = 0;
                foreach (DataRow dr in dtFees.Rows)
                {
                    //获取费用信息
                    lcostid1 = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lcustid1 = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lroomid1 = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lhandid1 = AppGlobal.StrToLong(dr["HandID"].ToString());

                    lincid1 = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    llcid1 = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lcontid1 = AppGlobal.StrToLong(dr["ContID"].ToString());

                    dePerStanAmount1 = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign1 = dr["MeterSign"].ToString();

                    sStanMemo = dr["StanMemo"].ToString();      //MEMO中的文本如: 上月电表数=0|本月电表数=12|用量=12|单 价=0.65|倍 数=1
                    strCostName = dr["CostName"].ToString();
                    sFeesDueDate = dr["FeesDueDate"].ToString();
                    dtStartDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    dtEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // StartDegree, EndDegree and Dosage are read from the bill's StanMemo text on
                    // every row, but they are shown only for meter bills.
                    strStartNum = AppGlobal.GetStanMemoValue(sStanMemo, "StartDegree");
                    strEndNum = AppGlobal.GetStanMemoValue(sStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(sStanMemo, "Dosage");

                    //费用名称分账期
                    if (sFeesDueDate != "")
                    {
                        // Formatted as year and month. When a row has no FeesDueDate, the value
                        // from an earlier row is kept, because strFeesDueDate is never cleared
                        // inside the loop.
                        strFeesDueDate = AppGlobal.StrToDate(sFeesDueDate).ToString("yyyy年MM月");
                    }
                    // DueAmount, not DebtsAmount, is what each line shows and what merged runs add
                    // up.
                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());       //应收金额
                    //如果勾选以费用合并显示
                    if (strIsComb == "1")
                    {
                        // When merging, each bill is compared with the row after it. The last row
                        // wraps around to row 0 so a row can be read, but the final bill always
                        // closes its run.
                        int index2 = iRow + 1;
                        if (index2 >= iRowIndex)
                        {
                            index2 = 0;
                        }

                        // dr2 is the next row, or row 0 when the current row is the last one.
                        DataRow dr2 = dtFees.Rows[index2];
                        // These are the next row's identifying fields. All nine must equal the
                        // current row's fields, including meter sign and unit amount, for the two
                        // bills to merge.
                        lcostid2 = AppGlobal.StrToLong(dr2["CostID"].ToString());
                        lcustid2 = AppGlobal.StrToLong(dr2["CustID"].ToString());
                        lroomid2 = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                        lhandid2 = AppGlobal.StrToLong(dr2["HandID"].ToString());

                        strMeterSign2 = dr2["MeterSign"].ToString();

                        lincid2 = AppGlobal.StrToLong(dr2["IncidentID"].ToString());
                        llcid2 = AppGlobal.StrToLong(dr2["LeaseContID"].ToString());
                        lcontid2 = AppGlobal.StrToLong(dr2["ContID"].ToString());

                        dePerStanAmount2 = AppGlobal.StrToDec(dr2["PerStanAmount"].ToString());

                        // Only the next row's start date is needed, for the test of whether it
                        // follows straight on from this bill's end date.
                        dtStartDate1 = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());


                        //费用ID,客户ID,房间ID,经手人,计量器，费用计価单ID相同时合计
                        if (lcostid2 == lcostid1 && lcustid2 == lcustid1 && lroomid2 == lroomid1 && lhandid2 == lhandid1 &&
                            strMeterSign2 == strMeterSign1 && lincid1 == lincid2 && llcid1 == llcid2 && lcontid1 == lcontid2 && dePerStanAmount1 == dePerStanAmount2)
                        {
                            //非计量器时
                            if (strMeterSign1 == "")
                            {
                                //合并的下一条账单起始日期等于上一条账单截止日期
                                if (index2 != 0 && (AppGlobal.StrToDate(dtEndDate) == AppGlobal.StrToDate(dtStartDate1)
                                    || AppGlobal.StrToDate(dtEndDate).AddDays(1) == AppGlobal.StrToDate(dtStartDate1)))
                                {
                                    // startDate and startNum are taken only from the first bill of
                                    // a run, while endDate and endNum advance with every bill. A
                                    // run therefore spans from its first start to its last end.
                                    if (startDate == "")
                                    {
                                        startDate = dtStartDate;
                                    }
                                    endDate = dtEndDate;
                                    if (startNum == "")
                                    {
                                        startNum = strStartNum;
                                    }
                                    endNum = strEndNum;

                                    // The run stays open and nothing is emitted yet. For example,
                                    // three bills of the same cost, each starting on or one day
                                    // after the previous end and each 100: the first two only add
                                    // up here, the third closes the run, and one line with je 300
                                    // is written.
                                    deAmountZong += deDueAmount;
                                }
                                else
                                {
                                    // Reached when the next bill does not follow on, or when this
                                    // is the last row (index2 is 0). The run is closed with this
                                    // bill included.
                                    if (startDate == "")
                                    {
                                        startDate = dtStartDate;
                                    }
                                    endDate = dtEndDate;
                                    if (startNum == "")
                                    {
                                        startNum = strStartNum;
                                    }
                                    endNum = strEndNum;
                                    deAmountZong += deDueAmount;
                                    DataRow drNew = dt.NewRow();
                                    drNew["fymc"] = strCostName;
                                    drNew["qj"] = strFeesDueDate;
                                    //按计量器登记
                                    if (strMeterSign1 != "")
                                    {
                                        drNew["qd"] = startNum;
                                        drNew["zd"] = endNum;
                                        drNew["yl"] = (AppGlobal.StrToDec(endNum) - AppGlobal.StrToDec(startNum)).ToString();
                                        #region 倍数不取
                                        if (strMeterSign1.Substring(0, 1) != "1")
                                        {
                                            drNew["bl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Ratio");
                                        }
                                        else
                                        {
                                            drNew["bl"] = "";
                                        }
                                        #endregion
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For non-meter runs, qd and zd hold the run's first and
                                        // last dates, and qj is overwritten with the range text
                                        // start到end.
                                        drNew["qd"] = startDate;
                                        drNew["zd"] = endDate;
                                        drNew["qj"] = startDate + "到" + endDate;
                                        // Num comes from the current bill's memo and is shown with
                                        // a ㎡ suffix. When strCommID equals the literal 100022, yl
                                        // is set empty instead. When Num is empty, yl is not set
                                        // at all.
                                        string strNum = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                drNew["yl"] = strNum;
                                            }
                                            else
                                            {
                                                drNew["yl"] = "";
                                            }
                                        }
                                        // ddj takes StanAmount from the current bill's memo, which
                                        // is the last bill of the run.
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    // je is the run total held in deAmountZong, including this
                                    // bill.
                                    drNew["je"] = deAmountZong.ToString();
                                    dt.Rows.Add(drNew);
                                    dt.AcceptChanges();
                                    // All run state is cleared so the next bill starts a new run
                                    // with its own first date, first reading and zero amount.
                                    startDate = "";
                                    endDate = "";
                                    startNum = "";
                                    endNum = "";
                                    deAmountZong = 0;
                                }
                            }
                            //计量器时
                            else
                            {

                                //合并的下一条账单起始止日期等于上一条账单截止日期
                                if (index2 != 0 && (AppGlobal.StrToDate(dtEndDate) == AppGlobal.StrToDate(dtStartDate1)
                                    || AppGlobal.StrToDate(dtEndDate).AddDays(1) == AppGlobal.StrToDate(dtStartDate1)))
                                {
                                    // Meter bills merge under the same contiguity test. startNum
                                    // keeps the first reading of the run and endNum the latest
                                    // one.
                                    if (startDate == "")
                                    {
                                        startDate = dtStartDate;
                                    }
                                    endDate = dtEndDate;
                                    if (startNum == "")
                                    {
                                        startNum = strStartNum;
                                    }
                                    endNum = strEndNum;

                                    deAmountZong += deDueAmount;
                                }
                                else
                                {
                                    // Closing a meter run works the same way: this bill's end
                                    // date, reading and amount are folded in first, and the line
                                    // is written afterwards.
                                    if (startDate == "")
                                    {
                                        startDate = dtStartDate;
                                    }
                                    endDate = dtEndDate;
                                    if (startNum == "")
                                    {
                                        startNum = strStartNum;
                                    }
                                    endNum = strEndNum;
                                    deAmountZong += deDueAmount;
                                    DataRow drNew = dt.NewRow();
                                    drNew["fymc"] = strCostName;
                                    // qj shows the run's date range, while qd and zd below show
                                    // the first and last meter readings.
                                    drNew["qj"] = startDate + "到" + endDate;
                                    if (strMeterSign1 != "")
                                    {
                                        drNew["qd"] = startNum;
                                        drNew["zd"] = endNum;
                                        // yl is the last reading minus the first, so readings 100
                                        // and 120 give 20. This covers the whole run, not just one
                                        // bill's Dosage.
                                        drNew["yl"] = (AppGlobal.StrToDec(endNum) - AppGlobal.StrToDec(startNum)).ToString();
                                        // The meter sign is non-empty here, so its first character
                                        // can be read. A sign starting with 1 leaves bl blank. Any
                                        // other sign takes Ratio from the memo.
                                        if (strMeterSign1.Substring(0, 1) != "1")
                                        {
                                            drNew["bl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Ratio");
                                        }
                                        else
                                        {
                                            drNew["bl"] = "";
                                        }
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drNew["qd"] = startDate;
                                        drNew["zd"] = endDate;
                                        drNew["qj"] = startDate + "到" + endDate;
                                        string strNum = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            strNum = strNum + "㎡";
                                            drNew["yl"] = strNum;
                                        }
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                                    }
                                    // The line amount is the whole run's sum, after which the run
                                    // state below is cleared.
                                    drNew["je"] = deAmountZong.ToString();
                                    dt.Rows.Add(drNew);
                                    dt.AcceptChanges();
                                    startDate = "";
                                    endDate = "";
                                    startNum = "";
                                    endNum = "";
                                    deAmountZong = 0;
                                }


                            }
                        }
                        else
                        {
                            // The next row's keys differ, so this bill ends the current run. If no
                            // run was open, this bill becomes a line on its own.
                            if (startDate == "")
                            {
                                startDate = dtStartDate;
                            }
                            endDate = dtEndDate;
                            // Any amount gathered by earlier contiguous bills of the run is added
                            // to this bill's DueAmount.
                            deAmountZong += deDueAmount;
                            if (startNum == "")
                            {
                                startNum = strStartNum;
                            }
                            endNum = strEndNum;
                            DataRow drNew = dt.NewRow();
                            drNew["fymc"] = strCostName;
                            // The range runs from the run's first start date to this bill's end
                            // date.
                            drNew["qj"] = startDate + "到" + endDate;
                            if (strMeterSign1 != "")
                            {
                                drNew["qd"] = startNum;
                                drNew["zd"] = endNum;
                                // As in the merged meter path, the reading difference is used, so
                                // a run of several bills shows its total consumption.
                                drNew["yl"] = (AppGlobal.StrToDec(endNum) - AppGlobal.StrToDec(startNum)).ToString();
                                if (strMeterSign1.Substring(0, 1) != "1")
                                {
                                    drNew["bl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Ratio");
                                }
                                else
                                {
                                    drNew["bl"] = "";
                                }
                                drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                            }
                            else
                            {
                                drNew["qd"] = startDate;
                                drNew["zd"] = endDate;
                                drNew["qj"] = startDate + "到" + endDate;
                                // This branch has no strCommID check and always sets yl. yl is
                                // empty when Num is empty.
                                string strNum = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                                if (strNum != "")
                                {
                                    strNum = strNum + "㎡";
                                    drNew["yl"] = strNum;
                                }
                                else
                                {
                                    drNew["yl"] = "";
                                }
                                drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                            }
                            // je is the run total, which equals this bill's DueAmount alone when
                            // no run was open.
                            drNew["je"] = deAmountZong.ToString();
                            dt.Rows.Add(drNew);
                            dt.AcceptChanges();
                            // Run state is cleared so the following bill cannot inherit this run's
                            // dates, readings or amount.
                            startDate = "";
                            endDate = "";
                            startNum = "";
                            endNum = "";
                            deAmountZong = 0;
                        }
                    }
                    //生成一条数据
                    else
                    {
                        // Without merging, each bill becomes its own line, and qj is built from
                        // that bill's own dates.
                        DataRow drNew = dt.NewRow();
                        drNew["fymc"] = strCostName;
                        drNew["qj"] = dtStartDate + "到" + dtEndDate;
                        if (strMeterSign1 != "")
                        {
                            // Meter bills show the memo's StartDegree and EndDegree readings
                            // directly.
                            drNew["qd"] = strStartNum;
                            drNew["zd"] = strEndNum;
                            // yl takes Dosage from the memo as it stands, unlike the merged path,
                            // which subtracts the readings.
                            drNew["yl"] = strDosage;
                            if (strMeterSign1.Substring(0, 1) != "1")
                            {
                                drNew["bl"] = AppGlobal.GetStanMemoValue(sStanMemo, "Ratio");
                            }
                            else
                            {
                                drNew["bl"] = "";
                            }
                            drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "Price");
                        }
                        else
                        {
                            // Non-meter bills show their own start and end dates in qd and zd.
                            drNew["qd"] = dtStartDate;
                            drNew["zd"] = dtEndDate;
                            drNew["qj"] = dtStartDate + "到" + dtEndDate;
                            string strNum = AppGlobal.GetStanMemoValue(sStanMemo, "Num");
                            if (strNum != "")
                            {
                                // The same rule as the merge path: the ㎡ suffix is added unless
                                // strCommID equals 100022, in which case yl is empty.
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    drNew["yl"] = strNum;
                                }
                                else
                                {
                                    drNew["yl"] = "";
                                }
                            }
                            else
                            {
                                drNew["yl"] = "";
                            }
                            drNew["ddj"] = AppGlobal.GetStanMemoValue(sStanMemo, "StanAmount");
                        }
                        // je is this bill's DueAmount.
                        drNew["je"] = deDueAmount.ToString();
                        dt.Rows.Add(drNew);
                        dt.AcceptChanges();
                    }
                    // iRow tracks the position so the look-ahead finds the next row.
                    iRow++;
                }
            }
            #endregion

            #region 取以前未收费的预上月及上月费用
            // Second filter for arrears. It keeps the same customer, room, uncollected,
            // positive-debt and prepaid rules, but not the IsProperty or cost-ID filters.
            strItemFilter = " and IsCharge = 0 ";
            strItemFilter += " and CustID = " + AppGlobal.StrToLong(strCustID);
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                strItemFilter += " and RoomID= " + AppGlobal.StrToLong(strRoomID) + " ";
            }
            strItemFilter += " and DebtsAmount > 0 ";
            // Only bills due strictly before the window start are counted. A bill due on the start
            // date itself belongs to the window query instead.
            strItemFilter += " and AccountsDueDate < '" + sqlStateDate + "' ";
            strItemFilter += "  and isnull(IsPrec,0) = 0  ";

            // This query takes its filter through the SQLEx property of a TbHSPRFees object passed
            // by ref, unlike the first query, which takes the string directly.
            DBComTables.Charges.TbHSPRFees objHSPRFees = new DBComTables.Charges.TbHSPRFees();
            objHSPRFees.SQLEx = strItemFilter;

            DataTable dtBase = ObjBusinRule.HSPR_Fees_Base_Filter(ref objHSPRFees);
            if (dtBase.Rows.Count > 0)
            {
                for (int i = 0; i < dtBase.Rows.Count; i++)
                {
                    // Earlier arrears sum the DebtsAmount of those bills and appear only on the
                    // closing totals.
                    deQqqf = deQqqf + AppGlobal.StrToDec(dtBase.Rows[i]["DebtsAmount"].ToString());     //其它费用
                }
            }
            #endregion

            #region 追溯至生成催款单至数据界面
            // Pages are built only when at least one display line exists. Otherwise nothing is
            // passed to InsertReportPayment.
            if (dt.Rows.Count > 0)
            {
                int iPage;              //计算总页数
                // Ceiling division by six lines per page. For example, 13 lines give 13 / 6 = 2
                // with remainder 1, so 3 pages, while 12 lines give exactly 2.
                if (dt.Rows.Count % 6 == 0)
                {
                    iPage = dt.Rows.Count / 6;
                }
                else
                {
                    iPage = dt.Rows.Count / 6 + 1;
                }
                // This total is declared outside the page loop and never reset, so it grows across
                // pages. On page k it holds the sum of every line on pages 1 to k; the amount
                // comparison below uses deBcbyjAll, the total of all lines.
                decimal deBcbyj;
                deBcbyj = 0;

                //分页从各打印催款单
                decimal deBcbyjAll = 0;
                // Grand total of every line's je, computed before paging so the amount comparison
                // gives the same answer on every page.
                for (int iAll = 0; iAll < dt.Rows.Count; iAll++) deBcbyjAll += AppGlobal.StrToDec(dt.Rows[iAll]["je"].ToString());
                for (int k = 0; k < iPage; k++)
                {
                    // j is the exclusive end index of this page's lines. For 13 lines, page k=2
                    // gets j=18, which is clamped to 13 below, so the page holds only row 12.
                    int j = (k + 1) * 6;
                    int iCount = 0;
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder sbSigning = new StringBuilder("");
                    decimal deye = 0;

                    if (j > dt.Rows.Count)
                    {
                        j = dt.Rows.Count;
                    }
                    // Each page is one ROW element, with its child tags built up as text.
                    sb.Append("<ROW>");
                    // The addressee uses CustName and RoomSign from the first fee row. Lines exist
                    // only when dtFees had rows, so index 0 is present. SecurityElement.Escape
                    // turns characters such as < and & into XML entities.
                    sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                    // The period runs from the first day of FeesEndDate's month to FeesEndDate
                    // itself, whatever FeesStateDate is.
                    sb.Append("<fyqj>" + AppGlobal.StrToDate(FeesEndDate).Year + "年" + AppGlobal.StrToDate(FeesEndDate).Month + "月1日至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    // Slot numbers restart at 1 on every page, so each page reuses the same tag
                    // names fymc1 to je6.
                    for (int i = (k * 6); i < j; i++)
                    {
                        iCount++;
                        sElementName = "fymc" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + sElementName + ">");
                        sElementName = "qj" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["qj"].ToString() + "</" + sElementName + ">");
                        sElementName = "qd" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["qd"].ToString() + "</" + sElementName + ">");
                        sElementName = "zd" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["zd"].ToString() + "</" + sElementName + ">");
                        sElementName = "yl" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["yl"].ToString() + "</" + sElementName + ">");
                        sElementName = "bl" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["bl"].ToString() + "</" + sElementName + ">");
                        // The ddj column is written under the dj tag name.
                        sElementName = "dj" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["ddj"].ToString() + "</" + sElementName + ">");
                        sElementName = "je" + iCount.ToString();
                        sb.Append("<" + sElementName + ">" + dt.Rows[i]["je"].ToString() + "</" + sElementName + ">");

                        // Adds this line's amount to the running total.
                        deBcbyj += AppGlobal.StrToDec(dt.Rows[i]["je"].ToString());
                    }

                    //不足6条数据则补齐空白行
                    if (dt.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Pads the unused slots with empty tags so every page carries six full sets.
                    // For example, a page with one line gets empty slots 2 to 6.
                    for (int i = iCount + 1; i <= 6; i++)
                    {
                        sElementName = "fymc" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "qj" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "qd" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "zd" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "yl" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "bl" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "dj" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                        sElementName = "je" + i.ToString();
                        sb.Append("<" + sElementName + ">" + "</" + sElementName + ">");
                    }

                    //取预收费用余额
                    DataTable dtOPrecAmount = ObjBusinRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    // deye stays 0 when the prepaid query returns no row, and only the first row's
                    // PrecAmount is used. The query runs again on every page.
                    if (dtOPrecAmount.Rows.Count > 0)
                    {
                        deye = AppGlobal.StrToDec(dtOPrecAmount.Rows[0]["PrecAmount"].ToString());     //取预存费用余额
                    }

                    //如果总页数等于1
                    if (iPage == 1)
                    {
                        //取其它欠费费用
                        decimal deljyj;
                        deljyj = 0;
                        // ljyj is the lines total plus the earlier arrears. For example, 300 in
                        // lines and 50 in arrears give 350.
                        deljyj = deBcbyj + deQqqf;

                        //为标签赋值
                        sb.Append("<bcyj>" + deBcbyj + "</bcyj>");
                        sb.Append("<bcyjdx>" + deBcbyj + "</bcyjdx>");
                        sb.Append("<qqqf>" + deQqqf + "</qqqf>");
                        sb.Append("<ljyj>" + deljyj.ToString() + "</ljyj>");
                        sb.Append("<yjye>" + deye + "</yjye>");
                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // On a totals page xqmc carries the company name followed by the
                        // signature. Other pages carry only the signature.
                        sb.Append("<xqmc>" + CorpName + " " + strInscribeNamezj + "</xqmc>");
                        // nyr is the current date in the server's short date format.
                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // A single page is also the last page, so both branches write the same
                        // tags. On the last page deBcbyj has reached the sum of every line, so the
                        // totals printed there cover all pages.
                        if ((k + 1) == iPage)
                        {
                            decimal deljyj;
                            deljyj = 0;
                            deljyj = deBcbyj + deQqqf;

                            sb.Append("<bcyj>" + deBcbyj + "</bcyj>");
                            sb.Append("<bcyjdx>" + deBcbyj + "</bcyjdx>");
                            sb.Append("<qqqf>" + deQqqf + "</qqqf>");
                            sb.Append("<ljyj>" + deljyj.ToString() + "</ljyj>");
                            sb.Append("<yjye>" + deye + "</yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + CorpName + " " + strInscribeNamezj + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Total tags are still written, empty, so every page has the same set
                            // of tags.
                            sb.Append("<bcyj></bcyj>");
                            sb.Append("<bcyjdx></bcyjdx>");
                            sb.Append("<qqqf></qqqf>");
                            sb.Append("<ljyj></ljyj>");
                            sb.Append("<yjye></yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + strInscribeNamezj + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    // The page element is closed before being passed on. The totals or empty total
                    // tags always come after the six slots.
                    sb.Append("</ROW>");
                    dtFees.Dispose();
                    //以用户自定义报表打印
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        //判断符号
                        switch (strCompSymbol)
                        {
                            // Each case stores the page only when the grand total, not the page's
                            // own lines, meets the comparison. As a result, a customer's pages are
                            // either all stored or none are. A symbol outside these four cases
                            // stores nothing.
                            case "<>":
                                if (deBcbyjAll != deAmount)
                                {
                                    // The call receives the page XML, the customer, room, period,
                                    // printing user, report ID and connection string, along with
                                    // iIsEmpty and the constant 1.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(),
                                        sbSigning.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // With >= and deAmount 100, a grand total of 150 stores every page,
                            // while a total of 90 stores none.
                            case ">=":
                                if (deBcbyjAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(),
                                        sbSigning.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // A total exactly equal to deAmount passes >= but not >.
                            case ">":
                                if (deBcbyjAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(),
                                        sbSigning.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // = requires an exact decimal match, so a total of 100.00 matches 100
                            // but 100.01 does not.
                            case "=":
                                if (deBcbyjAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(),
                                        sbSigning.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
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
