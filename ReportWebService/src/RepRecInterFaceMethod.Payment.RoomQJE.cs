/*
 * Builds a printable rent notice for one customer and room. It reads the unpaid, non-prepaid fee
 * rows due in a date range, turns them into display lines in an in-memory table, and lays those
 * lines out seven to a page as XML ROW fragments. When strIsComb is "1", neighbouring rows with
 * the same keys are added together into one line, with their summed amounts and a combined period
 * or reading range. A second query sums the unpaid fees due before the range start. That arrears
 * figure, the prepaid balance and the running line total fill the footer of the final page. A page
 * is handed to InsertReportPayment only when strCompSymbol is one of four comparison symbols and
 * the total of all lines satisfies it against deAmount.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成租金报表逐笔明细
        /// </summary>
        public void CrePaymentRepName_RoomQJE(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID
            , string FeesStateDate, string FeesEndDate
            , string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb
            , string strCompSymbol, decimal deAmount
            )
        {
            //生成报表成功
            int iIsEmpty = 0;
            // itemsName holds the XML tag name of the field being written. It is built from a
            // column key and a slot number from 1 to 7, such as "ysje3".
            string itemsName = "";

            // strMemo stays empty until a row with a due date is read, so a metered merged line
            // written before that shows an empty period.
            string strMemo = "";
            //往来帐截至欠款
            decimal heDebtAmount = 0;

            // This copy of the inscription is what the footer writes into the xqmc tag.
            string strInscribeName2 = strInscribeName;

            #region 创建临时表
            // Each row of dt is one display line. All ten columns hold text, so amounts and
            // readings are stored already formatted and are written into the XML as they are.
            DataTable dt = new DataTable();
            // fymc is the fee name. The column keys are reused as XML tag prefixes, except ddj,
            // which is written under the dj tag.
            dt.Columns.Add("fymc", System.Type.GetType("System.String"));
            dt.Columns.Add("qj", System.Type.GetType("System.String"));
            dt.Columns.Add("qd", System.Type.GetType("System.String"));
            dt.Columns.Add("zd", System.Type.GetType("System.String"));
            dt.Columns.Add("yl", System.Type.GetType("System.String"));
            dt.Columns.Add("ddj", System.Type.GetType("System.String"));
            dt.Columns.Add("ysje", System.Type.GetType("System.String"));
            dt.Columns.Add("cdje", System.Type.GetType("System.String"));
            dt.Columns.Add("jmje", System.Type.GetType("System.String"));
            dt.Columns.Add("ljje", System.Type.GetType("System.String"));
            #endregion

            // This rule object serves the fee query and the prepaid-balance query. The arrears
            // query further down builds its own instance from the same connection string.
            TWBusinRule bs = new TWBusinRule(LoginSQLConnStr);
            #region 数据过滤条件
            // Doubling single quotes keeps the dates usable inside the quoted SQL literals built
            // below. A null date becomes an empty literal.
            string SqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string SqlEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Each clause starts with "and" and is appended in order. The whole string is passed
            // to HSPR_ContributionsFees_Filter as one condition text.
            string strFilter = " and IsCharge = 0 ";
            // The ids go through StrToLong, so only numeric text reaches the filter string.
            strFilter = strFilter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";

            // Only rows with a positive DebtsAmount are kept, so fully paid rows never reach the
            // notice.
            strFilter = strFilter + @" and DebtsAmount > 0 ";
            // Rows whose IsPrec is null are treated as 0 and kept.
            strFilter += "  and isnull(IsPrec,0) = 0  ";
            // "2" means both kinds of charge. Any other value filters on IsProperty, with null
            // counted as 0.
            if (IsProperty != "2")
            {
                // StrToInt turns IsProperty into a number before it joins the filter. For example,
                // "1" adds "isnull(IsProperty,0) = 1".
                strFilter = strFilter + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            // An empty cost list means no cost filter at all.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated id is trimmed and turned into a number. For example, " 12,
                // 7" becomes "12,7".
                strFilter = strFilter + " and CostID in ( " + string.Join(",", (strCostIDs ?? "").Split(',').Select(x => AppGlobal.StrToLong(x.Trim()).ToString())) + ")";
            }

            // Both bounds are inclusive, because BETWEEN includes its ends.
            string DateSql2 = "AccountsDueDate between '" + SqlStateDate + "' and '" + SqlEndDate + "'";
            // Type 2 also accepts rows whose NewAccountsDuedate falls in the range. A row matches
            // if either date fits.
            if (iFeesDueDateType == 2)
            {
                // The extra OR clause goes inside DateSql2 before the parentheses are put around
                // the whole date condition.
                DateSql2 = DateSql2 + " or NewAccountsDuedate between '" + SqlStateDate + "' and '" + SqlEndDate + "' ";
            }
            // The parentheses keep the OR from type 2 from escaping the AND conditions before it.
            strFilter = strFilter + " and (" + DateSql2 + ")";
            // The merge below compares each row only with the row that follows it in this result.
            // Matching rows therefore merge only when they are next to each other in the order the
            // query returns.
            DataTable dtHSPR_ContributionsFees = bs.HSPR_ContributionsFees_Filter(strFilter);
            #endregion

            #region 非顶账明细
            // With no fee rows, dt stays empty, and the page section later produces nothing even
            // if earlier arrears exist.
            if (dtHSPR_ContributionsFees.Rows.Count > 0)
            {
                #region 变量定义
                //收费名称
                string CostName = "";
                //应收截止日期
                string FeesDueDate = "";
                //结算开始日期
                string FeesStateDate2 = "";
                //结算截止日期
                string FeesEndDate2 = "";
                //用量
                string DosageValue = "";

                //应收金额
                decimal tdDueAmount = 0;
                //应收余额
                decimal tdDebtAmount = 0;
                //减免金额
                decimal tdWaivAmount = 0;
                //预收金额
                decimal tdPrecAmount = 0;

                // These four totals collect the amounts of the current merge run. They are reset
                // to 0 each time a run's line is written.
                decimal tdDueAmount2 = 0;
                decimal tdDebtAmount2 = 0;
                decimal tdWaivAmount2 = 0;
                decimal tdPrecAmount2 = 0;

                //收费项目
                long CostID = 0;
                // Every field with a 2 suffix holds the same value read from the look-ahead row,
                // so the two rows can be compared key by key.
                long CostID2 = 0;
                long CustID = 0;
                long CustID2 = 0;
                long RoomID = 0;
                long RoomID2 = 0;
                long HandID = 0;
                long HandID2 = 0;

                long IncidentID = 0;
                long IncidentID2 = 0;
                long LeaseContID = 0;
                long LeaseContID2 = 0;

                long ContID = 0;
                long ContID2 = 0;

                //单价
                decimal tdPerStanAmount = 0;
                //单价2
                decimal tdPerStanAmount2 = 0;
                // An empty MeterSign marks a row that is shown by dates. A non-empty one marks a
                // metered row that is shown by readings.
                string MeterSign = "";
                string MeterSign2 = "";

                // StanMemo is read through GetStanMemoValue for the keys StartDegree, EndDegree,
                // Dosage, Price, Num and StanAmount.
                string StanMemo = "";
                //加区间
                string FeesStateDate3 = "";
                //合并区间
                string CombStateDate = "";
                // CombStateDate and CombEndDate hold the first start date and the latest end date
                // of the current run. An empty CombStateDate means no run is open.
                string CombEndDate = "";

                // j is the look-ahead row. It is fetched again from the table for every row in
                // merge mode.
                DataRow j;

                // StartDegreeValue2 and EndDegreeValue2 hold the first start reading and the
                // latest end reading of the run, in the same way as the merged dates.
                string StartDegreeValue = "";
                string StartDegreeValue2 = "";
                string EndDegreeValue = "";
                string EndDegreeValue2 = "";
                #endregion


                // n2 is used to wrap the look-ahead index at the end of the table.
                int n2 = dtHSPR_ContributionsFees.Rows.Count;
                // i2 is the position of the current row in the table. It moves on at the end of
                // each pass, so Rows[i2 + 1] is the row after it.
                int i2 = 0;
                // With a single row, the look-ahead would wrap to the same row and compare it with
                // itself. Merging is turned off to avoid that.
                if (dtHSPR_ContributionsFees.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // In merge mode, each row is compared with the next one. A run of matching rows
                // builds up in the *2 totals and the Comb dates. A line is written only when the
                // run ends.
                foreach (DataRow i in dtHSPR_ContributionsFees.Rows)
                {
                    #region 取值
                    // Ids are read through StrToLong, so rows are compared as numbers, not as
                    // text.
                    CostID = AppGlobal.StrToLong(i["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(i["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(i["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(i["HandID"].ToString());

                    // Incident and contract ids are merge keys too, so rows belonging to different
                    // contracts never share a line.
                    IncidentID = AppGlobal.StrToLong(i["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(i["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(i["ContID"].ToString());

                    // The unit price is compared as a decimal, so values that differ only in
                    // trailing zeros, such as 2.5 and 2.50, still match.
                    tdPerStanAmount = AppGlobal.StrToDec(i["PerStanAmount"].ToString());
                    // MeterSign is compared as text between rows, so two metered rows must carry
                    // the same sign to merge.
                    MeterSign = i["MeterSign"].ToString();

                    StanMemo = i["StanMemo"].ToString();

                    CostName = i["CostName"].ToString();
                    // The due date is kept as read. It feeds strMemo and serves as the fallback
                    // for the period label when the end date is empty.
                    FeesDueDate = i["FeesDueDate"].ToString();
                    // The start and end dates pass through StrDateToDate here and are parsed again
                    // with StrToDate for the adjacency test and the labels.
                    FeesStateDate2 = AppGlobal.StrDateToDate(i["FeesStateDate"].ToString());
                    FeesEndDate2 = AppGlobal.StrDateToDate(i["FeesEndDate"].ToString());

                    // The readings and the dosage come from the memo text, not from table columns.
                    StartDegreeValue = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    EndDegreeValue = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    DosageValue = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");

                    if (FeesDueDate != "")
                    {
                        // strMemo keeps the month of the latest row that has a due date. Metered
                        // merged lines show this month as their period.
                        strMemo = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                    }


                    //应收金额
                    tdDueAmount = AppGlobal.StrToDec(i["DueAmount"].ToString());
                    //应收余额
                    tdDebtAmount = AppGlobal.StrToDec(i["DebtsAmount"].ToString());
                    //减免金额
                    tdWaivAmount = AppGlobal.StrToDec(i["WaivAmount"].ToString());
                    //预收金额
                    tdPrecAmount = AppGlobal.StrToDec(i["PrecAmount"].ToString());
                    #endregion
                    //是否区间合并
                    if (strIsComb == "1")
                    {


                        #region 合并区间
                        // This is the index of the following row. For the last row it wraps to the
                        // first row, but the last row never merges with it and is always written.
                        int i3 = i2 + 1;
                        if (i3 >= n2)
                        {
                            i3 = 0;
                        }
                        j = dtHSPR_ContributionsFees.Rows[i3];

                        // The next row's keys are read even for the last row, where i3 has wrapped
                        // to 0. The i2 + 1 < n2 test below then ignores them.
                        CostID2 = AppGlobal.StrToLong(j["CostID"].ToString());
                        CustID2 = AppGlobal.StrToLong(j["CustID"].ToString());
                        RoomID2 = AppGlobal.StrToLong(j["RoomID"].ToString());
                        HandID2 = AppGlobal.StrToLong(j["HandID"].ToString());

                        IncidentID2 = AppGlobal.StrToLong(j["IncidentID"].ToString());
                        LeaseContID2 = AppGlobal.StrToLong(j["LeaseContID"].ToString());
                        ContID2 = AppGlobal.StrToLong(j["ContID"].ToString());

                        tdPerStanAmount2 = AppGlobal.StrToDec(j["PerStanAmount"].ToString());
                        MeterSign2 = j["MeterSign"].ToString();

                        // Only the next row's start date is needed, because adjacency compares it
                        // with the current row's end date.
                        FeesStateDate3 = AppGlobal.StrDateToDate(j["FeesStateDate"].ToString());

                        // Rows can join one line only if cost, customer, room, meter hand-over,
                        // incident, contracts, meter sign and unit price all match.
                        if (i2 + 1 < n2 && CostID2 == CostID && CustID2 == CustID && RoomID2 == RoomID && HandID2 == HandID
                            && MeterSign2 == MeterSign
                            && IncidentID == IncidentID2 && LeaseContID == LeaseContID2 && ContID == ContID2
                            && tdPerStanAmount == tdPerStanAmount2
                            )
                        {

                            // Rows without a meter sign show dates. Metered rows show start and
                            // end readings.
                            if (MeterSign == "")
                            {
                                //区间相临，合并
                                if (AppGlobal.StrToDate(FeesEndDate2) == AppGlobal.StrToDate(FeesStateDate3)
                                    || AppGlobal.StrToDate(FeesEndDate2).AddDays(1) == AppGlobal.StrToDate(FeesStateDate3))
                                {
                                    // The first row of a run fixes the merged start date. Each
                                    // later row moves only the end date.
                                    if (CombStateDate == "")
                                    {
                                        CombStateDate = FeesStateDate2;
                                    }
                                    // Reaching this point means the next row starts on the day
                                    // this row ends or on the day after, for example an end of
                                    // 2024-03-31 and a next start of 2024-04-01. The run stays
                                    // open and no line is written yet.
                                    CombEndDate = FeesEndDate2;

                                    // The same applies to readings: the first start reading is
                                    // kept and the end reading is replaced each time.
                                    if (StartDegreeValue2 == "")
                                    {
                                        StartDegreeValue2 = StartDegreeValue;
                                    }
                                    EndDegreeValue2 = EndDegreeValue;
                                    // All four amounts of the current row join the run totals, so
                                    // the line written when the run closes includes this row.
                                    tdDebtAmount2 += tdDebtAmount;
                                    tdDueAmount2 += tdDueAmount;
                                    tdPrecAmount2 += tdPrecAmount;
                                    tdWaivAmount2 += tdWaivAmount;
                                }
                                //区间不相临
                                else
                                {
                                    // Here the next row matches but leaves a gap, so this row
                                    // closes the run. It is added to the totals and the merged
                                    // line is written at once. For example, an end of 2024-03-31
                                    // followed by a start of 2024-05-01 gives two separate lines.
                                    if (CombStateDate == "")
                                    {
                                        CombStateDate = FeesStateDate2;
                                    }
                                    CombEndDate = FeesEndDate2;

                                    if (StartDegreeValue2 == "")
                                    {
                                        StartDegreeValue2 = StartDegreeValue;
                                    }
                                    EndDegreeValue2 = EndDegreeValue;
                                    tdDebtAmount2 += tdDebtAmount;
                                    tdDueAmount2 += tdDueAmount;
                                    tdPrecAmount2 += tdPrecAmount;
                                    tdWaivAmount2 += tdWaivAmount;


                                    #region 合并数据增加记录
                                    // One output line is written for the whole merged run.
                                    DataRow dr3 = dt.NewRow();
                                    dr3["fymc"] = CostName;
                                    if (MeterSign != "")
                                    {
                                        dr3["qj"] = strMemo;
                                        dr3["qd"] = StartDegreeValue2;
                                        dr3["zd"] = EndDegreeValue2;
                                        dr3["yl"] = (AppGlobal.StrToDec(EndDegreeValue2) - AppGlobal.StrToDec(StartDegreeValue2)).ToString(); ;
                                        dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        // The merged line shows the start date of the first row
                                        // and the end date of the last row of the run.
                                        dr3["qd"] = CombStateDate;
                                        dr3["zd"] = CombEndDate;
                                        // The label format depends on the corp id. A positive
                                        // CompDateMonth result picks the two-part range form over
                                        // the single-month form.
                                        if (strCorpID != "1241")
                                        {
                                            //日期跨年
                                            if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                            {
                                                // The two-digit year form gives "24.11-25.2" for a
                                                // run from 2024-11 to 2025-02.
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                // The single-month form uses the start year and the
                                                // end month, for example "24.3".
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // For corp 1241 the years are written in full, for
                                            // example "2024.11-2025.2".
                                            if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                        }
                                        // Num comes from the memo of the current row only, not
                                        // from the whole run. It is shown with ㎡ appended, except
                                        // in community 100022, which leaves it blank.
                                        string strNum3 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum3 != "")
                                        {
                                            // Calling ToString on a string leaves it unchanged, so
                                            // this compares the community id as text.
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum3 = strNum3 + "㎡";
                                                dr3["yl"] = strNum3;
                                            }
                                            else
                                            {
                                                dr3["yl"] = "";
                                            }
                                        }

                                        // The unit rate is taken from the memo of the last row in
                                        // the run.
                                        dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    // These totals cover every row of the run. For example, three
                                    // merged rows of 100 each give ysje 300.
                                    dr3["ysje"] = tdDueAmount2.ToString();
                                    dr3["cdje"] = tdPrecAmount2.ToString();
                                    dr3["jmje"] = tdWaivAmount2.ToString();
                                    dr3["ljje"] = tdDebtAmount2.ToString();
                                    // Lines are added to dt in the order their runs close, and the
                                    // pages later follow that order.
                                    dt.Rows.Add(dr3);
                                    // AcceptChanges marks the new row as unchanged. No later step
                                    // depends on the row state.
                                    dt.AcceptChanges();
                                    #endregion

                                    // Clearing these fields makes the next row start a new run.
                                    CombStateDate = "";
                                    CombEndDate = "";
                                    StartDegreeValue2 = "";
                                    EndDegreeValue2 = "";
                                    tdDebtAmount2 = 0;
                                    tdDueAmount2 = 0;
                                    tdWaivAmount2 = 0;
                                    tdPrecAmount2 = 0;
                                }
                            }
                            else
                            {
                                //区间相临，合并
                                if (AppGlobal.StrToDate(FeesEndDate2) == AppGlobal.StrToDate(FeesStateDate3)
                                    || AppGlobal.StrToDate(FeesEndDate2).AddDays(1) == AppGlobal.StrToDate(FeesStateDate3))
                                {
                                    // Metered rows reach this point through the same date
                                    // adjacency test as other rows. The readings themselves are
                                    // never checked for continuity.
                                    if (CombStateDate == "")
                                    {
                                        CombStateDate = FeesStateDate2;
                                    }
                                    CombEndDate = FeesEndDate2;

                                    if (StartDegreeValue2 == "")
                                    {
                                        StartDegreeValue2 = StartDegreeValue;
                                    }
                                    EndDegreeValue2 = EndDegreeValue;
                                    tdDebtAmount2 += tdDebtAmount;
                                    tdDueAmount2 += tdDueAmount;
                                    tdPrecAmount2 += tdPrecAmount;
                                    tdWaivAmount2 += tdWaivAmount;
                                }
                                //区间不相临
                                else
                                {
                                    // As in the date branch, a gap before the next row closes the
                                    // run, with this row included in it.
                                    if (CombStateDate == "")
                                    {
                                        CombStateDate = FeesStateDate2;
                                    }
                                    CombEndDate = FeesEndDate2;

                                    if (StartDegreeValue2 == "")
                                    {
                                        StartDegreeValue2 = StartDegreeValue;
                                    }
                                    EndDegreeValue2 = EndDegreeValue;
                                    tdDebtAmount2 += tdDebtAmount;
                                    tdDueAmount2 += tdDueAmount;
                                    tdPrecAmount2 += tdPrecAmount;
                                    tdWaivAmount2 += tdWaivAmount;


                                    #region 合并数据增加记录
                                    DataRow dr3 = dt.NewRow();
                                    dr3["fymc"] = CostName;
                                    if (MeterSign != "")
                                    {
                                        // strMemo gives a label such as "2024年03月", taken from the
                                        // latest due date read so far.
                                        dr3["qj"] = strMemo;
                                        dr3["qd"] = StartDegreeValue2;
                                        dr3["zd"] = EndDegreeValue2;
                                        // The usage of a merged metered line is the last end
                                        // reading minus the first start reading. For example, 1520
                                        // - 1400 = 120.
                                        dr3["yl"] = (AppGlobal.StrToDec(EndDegreeValue2) - AppGlobal.StrToDec(StartDegreeValue2)).ToString(); ;
                                        // Price is read from the memo of the row that closes the
                                        // run.
                                        dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        dr3["qd"] = CombStateDate;
                                        dr3["zd"] = CombEndDate;
                                        if (strCorpID != "1241")
                                        {
                                            //日期跨年
                                            if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                            }
                                        }
                                        string strNum3 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum3 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum3 = strNum3 + "㎡";
                                                dr3["yl"] = strNum3;
                                            }
                                            else
                                            {
                                                dr3["yl"] = "";
                                            }
                                        }

                                        dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    dr3["ysje"] = tdDueAmount2.ToString();
                                    dr3["cdje"] = tdPrecAmount2.ToString();
                                    dr3["jmje"] = tdWaivAmount2.ToString();
                                    dr3["ljje"] = tdDebtAmount2.ToString();
                                    dt.Rows.Add(dr3);
                                    dt.AcceptChanges();
                                    #endregion

                                    // Clearing these lets the next matching row open a fresh run
                                    // with its own start date and first reading.
                                    CombStateDate = "";
                                    CombEndDate = "";
                                    StartDegreeValue2 = "";
                                    EndDegreeValue2 = "";
                                    tdDebtAmount2 = 0;
                                    tdDueAmount2 = 0;
                                    tdWaivAmount2 = 0;
                                    tdPrecAmount2 = 0;
                                    tdDebtAmount2 = 0;
                                }
                            }
                        }
                        else
                        {
                            // This branch handles the last row and any row whose next row differs
                            // in a key. The row joins the open run, if there is one, and the run
                            // is written as one line. For example, rows A, B and C with equal keys
                            // and adjacent dates, followed by a different row D, give one line for
                            // A to C (written while C is read) and a separate line for D.
                            if (CombStateDate == "")
                            {
                                CombStateDate = FeesStateDate2;
                            }
                            CombEndDate = FeesEndDate2;
                            tdDebtAmount2 += tdDebtAmount;
                            tdDueAmount2 += tdDueAmount;
                            tdPrecAmount2 += tdPrecAmount;
                            tdWaivAmount2 += tdWaivAmount;
                            if (StartDegreeValue2 == "")
                            {
                                StartDegreeValue2 = StartDegreeValue;
                            }
                            EndDegreeValue2 = EndDegreeValue;

                            #region 合并数据增加记录
                            DataRow dr3 = dt.NewRow();
                            dr3["fymc"] = CostName;

                            //日期跨年
                            if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                            {
                                // The two-digit label set here stays on metered lines, because
                                // only the date branch below replaces qj.
                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                            }
                            else
                            {
                                dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                            }
                            if (MeterSign != "")
                            {
                                // For a metered run, the readings span from the first start to the
                                // last end, and usage is their difference.
                                dr3["qd"] = StartDegreeValue2;
                                dr3["zd"] = EndDegreeValue2;
                                dr3["yl"] = (AppGlobal.StrToDec(EndDegreeValue2) - AppGlobal.StrToDec(StartDegreeValue2)).ToString(); ;
                                dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                dr3["qd"] = CombStateDate;
                                dr3["zd"] = CombEndDate;
                                if (strCorpID != "1241")
                                {
                                    //日期跨年
                                    if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                    {
                                        dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                    }
                                    else
                                    {
                                        dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(CombStateDate, CombEndDate) > 0)
                                    {
                                        dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(CombEndDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                    }
                                    else
                                    {
                                        dr3["qj"] = AppGlobal.StrToDate(CombStateDate).Year.ToString() + "." + AppGlobal.StrToDate(CombEndDate).Month.ToString();
                                    }
                                }
                                string strNum3 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (strNum3 != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum3 = strNum3 + "㎡";
                                        dr3["yl"] = strNum3;
                                    }
                                    else
                                    {
                                        dr3["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // In this branch, an empty Num also sets yl to an empty string
                                    // explicitly.
                                    dr3["yl"] = "";
                                }
                                dr3["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            }
                            dr3["ysje"] = tdDueAmount2.ToString();
                            dr3["cdje"] = tdPrecAmount2.ToString();
                            dr3["jmje"] = tdWaivAmount2.ToString();
                            dr3["ljje"] = tdDebtAmount2.ToString();
                            dt.Rows.Add(dr3);
                            dt.AcceptChanges();
                            #endregion
                            CombStateDate = "";
                            CombEndDate = "";
                            StartDegreeValue2 = "";
                            EndDegreeValue2 = "";
                            tdDebtAmount2 = 0;
                            tdDueAmount2 = 0;
                            tdWaivAmount2 = 0;
                            tdPrecAmount2 = 0;
                            tdDebtAmount2 = 0;
                        }
                        #endregion
                    }
                    else
                    {
                        #region 列非合并时显示
                        // Without merging, each fee row becomes its own line with its own amounts.
                        DataRow dr = dt.NewRow();
                        dr["fymc"] = CostName;
                        // When there is no merge, the period label comes from the end date, or
                        // from the due date if there is no end date. For example, 2024-03-31 gives
                        // "24年3月".
                        if (FeesEndDate2 != "")
                        {
                            dr["qj"] = AppGlobal.StrToDate(FeesEndDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate2).Month.ToString() + "月";
                        }
                        else
                        {
                            // If both dates are empty, this formats whatever StrToDate returns for
                            // an empty string.
                            dr["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                        }

                        // Metered rows show the memo's start and end readings and use its Dosage
                        // value as usage, instead of a computed difference.
                        if (MeterSign != "")
                        {
                            dr["qd"] = StartDegreeValue;
                            dr["zd"] = EndDegreeValue;
                            dr["yl"] = DosageValue;
                            dr["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        else
                        {
                            // Date rows show their own start and end dates.
                            dr["qd"] = FeesStateDate2;
                            dr["zd"] = FeesEndDate2;

                            if (FeesEndDate2 != "")
                            {
                                dr["qj"] = AppGlobal.StrToDate(FeesEndDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDate2).Month.ToString() + "月";
                            }
                            else
                            {
                                dr["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                            }
                            // When Num is present it is shown with ㎡ appended, except in community
                            // 100022, where usage is left blank.
                            string strNum2 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (strNum2 != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum2 = strNum2 + "㎡";
                                    dr["yl"] = strNum2;
                                }
                                else
                                {
                                    dr["yl"] = "";
                                }
                            }
                            else
                            {
                                dr["yl"] = "";
                            }
                            dr["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }
                        // The line carries the row's own amounts, formatted by decimal ToString.
                        dr["ysje"] = tdDueAmount.ToString();
                        dr["cdje"] = tdPrecAmount.ToString();
                        dr["jmje"] = tdWaivAmount.ToString();
                        dr["ljje"] = tdDebtAmount.ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                        #endregion
                    }
                    // i2 must advance once per row in every mode, because the merge branch uses it
                    // to find the next row.
                    i2++;
                }
            }
            #endregion
            //往来帐截至欠款处理
            #region 往来帐截至欠款处理
            strFilter = " and IsCharge = 0 ";
            // This query keeps the customer, room, unpaid and IsPrec conditions. It adds no
            // IsProperty, CostID or end-date condition, and it takes only rows due strictly before
            // the range start.
            strFilter = strFilter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            //欠款
            strFilter = strFilter + @" and DebtsAmount > 0 ";
            //开始日期之前
            strFilter = strFilter + " and AccountsDueDate < '" + SqlStateDate + "' ";
            strFilter += "  and isnull(IsPrec,0) = 0  ";
            // The filter travels in the SQLEx property of this table object, which
            // HSPR_Fees_Base_Filter receives by reference.
            DBComTables.Charges.TbHSPRFees hsprfees = new DBComTables.Charges.TbHSPRFees();
            hsprfees.SQLEx = strFilter;
            // Only the DebtsAmount column of this result is read.
            DataTable dt2 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref hsprfees);
            // Arrears are the sum of DebtsAmount over unpaid rows due before the range start.
            if (dt2.Rows.Count > 0)
            {
                // For example, two earlier rows owing 80 and 40 give arrears of 120.
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    heDebtAmount += AppGlobal.StrToDec(dt2.Rows[i]["DebtsAmount"].ToString());
                }
            }
            #endregion
            // With no lines, no page is built, so nothing is inserted even when earlier arrears
            // exist.
            if (dt.Rows.Count > 0)
            {
                // z is the number of pages, each holding up to seven lines.
                int z = 0;
                // The page count is the row count divided by 7, rounded up. For example, 15 lines
                // give 3 pages, with 1 line on the last page.
                if (dt.Rows.Count % 7 == 0)
                {
                    z = dt.Rows.Count / 7;
                }
                else
                {
                    z = dt.Rows.Count / 7 + 1;
                }
                // This total is declared outside the page loop, so it keeps growing across pages.
                // By the last page it holds the total of every line. For 15 lines it covers all
                // 15.
                decimal tdPrecAmount = 0;
                // The total of every line of the notice, which each page's filter compares.
                decimal tdNoticeAmount = 0;
                // This sum uses the ljje column of every line and leaves out the earlier arrears,
                // so the comparison with deAmount sees only the lines in the range.
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    tdNoticeAmount += AppGlobal.StrToDec(dt.Rows[k]["ljje"].ToString());
                }

                // Each pass builds one page, which may then be inserted. Page j takes lines j*7 up
                // to iNum - 1.
                for (int j = 0; j < z; j++)
                {
                    // iNum is the exclusive end index of this page, capped at the row count below.
                    int iNum = (j + 1) * 7;

                    int iII = 0;

                    // strXML collects the single ROW element for this page.
                    System.Text.StringBuilder strXML = new System.Text.StringBuilder("");
                    // strXML2 is never filled, so an empty string is stored with each page.
                    System.Text.StringBuilder strXML2 = new System.Text.StringBuilder("");
                    // tdAmountDX receives the prepaid balance read further down. It stays 0 when
                    // that query returns no rows.
                    decimal tdAmountDX = 0;

                    if (iNum > dt.Rows.Count)
                    {
                        iNum = dt.Rows.Count;
                    }

                    // Every page is a separate ROW element with the same set of child tags.
                    strXML.Append("<ROW>");

                    // strCommID needs at least four characters here, and Rows[0] of the fee table
                    // must exist. Both hold only because the lines came from that table.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // For communities whose id starts with 1295, the addressee shows the
                        // community name and the room sign only.
                        strXML.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        // Communities 128001 and 119601 use the same addressee form as the 1295
                        // group.
                        if (strCommID == "128001" || strCommID == "119601")
                        {
                            strXML.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "126201")
                        {
                            // Community 126201 also appends the first character of the room sign,
                            // so the room sign must not be empty.
                            strXML.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                        }
                        else
                        {
                            // Other communities also put the customer name of the first fee row
                            // between the community name and the room sign. Because every form
                            // reads Rows[0], the addressee is the same on every page.
                            strXML.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtHSPR_ContributionsFees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                    }
                    if (strCommID == "120502")
                    {
                        // Community 120502 leaves the period header empty.
                        strXML.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        // The header range shows the requested dates, not the dates of the lines.
                        strXML.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }
                    //填充行
                    for (int i = (j * 7); i < iNum; i++)
                    {
                        // The slot counter moves first, so the first line on a page lands in slot
                        // 1.
                        iII++;
                        //费用描述
                        itemsName = "fymc" + iII.ToString();
                        // Only the fee name passes through SecurityElement.Escape here. The other
                        // values are appended exactly as they were stored in dt.
                        strXML.Append("<" + itemsName + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + itemsName + ">");
                        //帐期
                        itemsName = "qj" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["qj"].ToString() + "</" + itemsName + ">");
                        //起度
                        itemsName = "qd" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["qd"].ToString() + "</" + itemsName + ">");
                        //止度
                        itemsName = "zd" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["zd"].ToString() + "</" + itemsName + ">");
                        //用量
                        itemsName = "yl" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["yl"].ToString() + "</" + itemsName + ">");
                        //单价
                        itemsName = "dj" + iII.ToString();
                        // The ddj column is written under the dj tag.
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["ddj"].ToString() + "</" + itemsName + ">");
                        //期初余额
                        itemsName = "ysje" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["ysje"].ToString() + "</" + itemsName + ">");
                        //增扣金额
                        itemsName = "cdje" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["cdje"].ToString() + "</" + itemsName + ">");
                        //减免金额
                        itemsName = "jmje" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["jmje"].ToString() + "</" + itemsName + ">");
                        //累计金额
                        itemsName = "ljje" + iII.ToString();
                        strXML.Append("<" + itemsName + ">" + dt.Rows[i]["ljje"].ToString() + "</" + itemsName + ">");
                        // Only the lines actually written are added, so on the last page this
                        // total equals tdNoticeAmount.
                        tdPrecAmount += AppGlobal.StrToDec(dt.Rows[i]["ljje"].ToString());
                    }



                    // Inside this block dt always has rows, so iIsEmpty is 0 here.
                    if (dt.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to 7 are written as empty elements, so every page carries
                    // the same 70 line fields.
                    for (int i = iII + 1; i <= 7; i++)
                    {
                        //费用描述
                        itemsName = "fymc" + i.ToString();
                        // Padding writes the same ten tags as a real line, each with empty
                        // content.
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //帐期
                        itemsName = "qj" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //起度
                        itemsName = "qd" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //止度
                        itemsName = "zd" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //用量
                        itemsName = "yl" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //单价
                        itemsName = "dj" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //期初余额
                        itemsName = "ysje" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //增扣金额
                        itemsName = "cdje" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //减免金额
                        itemsName = "jmje" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                        //累计金额
                        itemsName = "ljje" + i.ToString();
                        strXML.Append("<" + itemsName + ">" + "</" + itemsName + ">");
                    }


                    //预收处理
                    DataTable dtPrecAccount = null;

                    // Corp 1213 reads the prepaid balance through a different query.
                    if (strCorpID != "1213")
                    {
                        // The prepaid query runs once for every page, with the community id, the
                        // customer id and a third argument of 0.
                        dtPrecAccount = bs.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID)
                                                            , AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        //预收的判断
                        dtPrecAccount = bs.HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID)
                                                        , AppGlobal.StrToLong(strCustID), 0);
                    }

                    #region 版头文字内容
                    // Only the first row of the prepaid result is used. With no rows, the balance
                    // stays 0.
                    if (dtPrecAccount.Rows.Count > 0)
                    {
                        // The balance is read from the PrecAmount column.
                        tdAmountDX = AppGlobal.StrToDec(dtPrecAccount.Rows[0]["PrecAmount"].ToString());
                    }

                    //只有一页
                    if (z == 1)
                    {
                        // A single page is also the last page, so it gets the same full footer as
                        // the last page of a longer notice.
                        decimal DebtAmountTotal = 0;
                        // The cumulative total is the lines in range plus the earlier arrears. For
                        // example, 350 + 120 = 470.
                        DebtAmountTotal = tdPrecAmount + heDebtAmount;

                        // bcyj and bcyjdx carry the same number. On a single page it equals the
                        // sum of that page's ljje values.
                        strXML.Append("<bcyj>" + tdPrecAmount + "</bcyj>");
                        strXML.Append("<bcyjdx>" + tdPrecAmount + "</bcyjdx>");

                        // qqqf shows the arrears summed from rows due before the range start.
                        strXML.Append("<qqqf>" + heDebtAmount + "</qqqf>");

                        strXML.Append("<ljyj>" + DebtAmountTotal.ToString() + "</ljyj>");
                        // yjye shows the prepaid balance taken from the first row of the prepaid
                        // query.
                        strXML.Append("<yjye>" + tdAmountDX + "</yjye>");
                        // The print text is escaped before it is written.
                        strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                        strXML.Append("<xqmc>" + CorpName + " " + strInscribeName2 + "</xqmc>");
                        // The print date uses DateTime.Now in the short date format of the current
                        // culture.
                        strXML.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {

                        //最后一页
                        if (j + 1 == z)
                        {
                            // On the last page, tdPrecAmount has reached the total of all lines,
                            // so ljyj is that total plus the arrears. For example, lines totalling
                            // 350 across two pages and arrears of 120 give 470.
                            decimal DebtAmountTotal = 0;
                            DebtAmountTotal = tdPrecAmount + heDebtAmount;
                            strXML.Append("<bcyj>" + tdPrecAmount + "</bcyj>");
                            strXML.Append("<bcyjdx>" + tdPrecAmount + "</bcyjdx>");

                            strXML.Append("<qqqf>" + heDebtAmount + "</qqqf>");

                            strXML.Append("<ljyj>" + DebtAmountTotal.ToString() + "</ljyj>");
                            strXML.Append("<yjye>" + tdAmountDX + "</yjye>");
                            strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                            strXML.Append("<xqmc>" + CorpName + " " + strInscribeName2 + "</xqmc>");
                            strXML.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the footer tags but leave the amounts empty.
                            strXML.Append("<bcyj></bcyj>");
                            strXML.Append("<bcyjdx></bcyjdx>");

                            strXML.Append("<qqqf></qqqf>");

                            strXML.Append("<ljyj></ljyj>");
                            strXML.Append("<yjye></yjye>");
                            strXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                            // Pages other than the last show only the inscription, without the
                            // corp name.
                            strXML.Append("<xqmc>" + strInscribeName2 + "</xqmc>");
                            // The print text and the print date still appear on every page.
                            strXML.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    #endregion

                    strXML.Append("</ROW>");
                    dtHSPR_ContributionsFees.Dispose();
                    // The filter compares the total of the whole notice, so all its pages are
                    // saved or skipped together.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Any symbol other than these four saves nothing.
                        switch (strCompSymbol)
                        {
                            // Every case passes the same arguments. Only the page XML changes from
                            // one page to the next, and the fixed 1 and UseRepID go with each
                            // call.
                            case "<>":
                                // For example, with deAmount 0, "<>" inserts the pages of any
                                // notice whose total is not zero.
                                if (tdNoticeAmount != deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXML.ToString(), strXML2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case ">=":
                                // With ">=" and deAmount 500, a notice totalling 470 inserts no
                                // page, while one totalling 500 inserts all of its pages.
                                if (tdNoticeAmount >= deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXML.ToString(), strXML2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case ">":
                                // With ">", a total exactly equal to deAmount inserts nothing.
                                if (tdNoticeAmount > deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXML.ToString(), strXML2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case "=":
                                // With "=", the line total must match deAmount exactly. The
                                // earlier arrears are not part of that total.
                                if (tdNoticeAmount == deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXML.ToString(), strXML2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                        }
                    }
                }

            }
        }
    }
}
