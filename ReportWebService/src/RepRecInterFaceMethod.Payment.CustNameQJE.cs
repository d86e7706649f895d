/*
 * Builds a customer's payment notice from their unpaid fee items (IsCharge = 0, DebtsAmount > 0,
 * not prepaid) in a date window and saves it as one report record per printed page. The method
 * first turns the fee rows into printable lines in the staging table dt1. When strIsComb is "1",
 * adjacent rows with the same fee keys and touching periods are merged into one line. It then sums
 * arrears due before the window, splits dt1 into pages of 12 lines, and writes each page as a
 * tagged ROW string. A page is stored through InsertReportPayment only when the notice total
 * passes the comparison given by strCompSymbol and deAmount. Two small helpers quote date text and
 * strip a cost-id list before both go into SQL fragments.
 */
namespace ReportWebService
{
    using BusinessRule;
    using Dapper;
    using DBComTables.Charges;
    using Newtonsoft.Json;
    using System;
    using System.Data;
    using System.Text;

    /// <summary>
    /// 物业报表接口类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 多收单
        /// <summary>
        /// Runs in three phases that must stay in this order: build dt1 from the fee rows, sum
        /// prior arrears into decDegree, then page dt1 and emit ROW strings. The merged layout
        /// (strIsComb "1") fills the unit column and labels periods like "23.1-23.3". The per-row
        /// layout leaves the unit column empty and labels periods like "23年3月". FeesStateDate and
        /// FeesEndDate bound the window, and iFeesDueDateType 2 widens it to the second due-date
        /// column. Nothing is returned; the only output is the InsertReportPayment calls.
        /// </summary>
        public void CrePaymentRepName_CustNameQJE(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Passed to InsertReportPayment for every saved page; it is set inside the page loop
            // before any save can happen.
            int iIsEmpty;
            // Reused scratch name for each cell tag, built as column prefix plus slot number, such
            // as "ysje3".
            string CELLID;
            decimal decDegree;
            // Starts at zero because it collects the sum of arrears due before FeesStateDate,
            // printed as the qqqf total on the last page.
            decDegree = 0;
            #region 报表参数
            string strInscribeName1 = strInscribeName;
            // The notice is built per customer, so every saved page gets the room argument "0".
            string strRoomID = "0";
            #endregion

            // Staging table with one row per printed line, all columns as strings, so the amounts
            // are already text when they are copied into tags. Column ddj is later written out
            // under the tag prefix "dj".
            DataTable dt1 = new DataTable();
            dt1.Columns.Add("dybh", typeof(string));
            dt1.Columns.Add("fymc", typeof(string));
            dt1.Columns.Add("qj", typeof(string));
            dt1.Columns.Add("qd", typeof(string));
            dt1.Columns.Add("zd", typeof(string));
            dt1.Columns.Add("yl", typeof(string));
            dt1.Columns.Add("ddj", typeof(string));
            dt1.Columns.Add("ysje", typeof(string));
            dt1.Columns.Add("cdje", typeof(string));
            dt1.Columns.Add("jmje", typeof(string));
            dt1.Columns.Add("ljje", typeof(string));

            // Each fragment starts with "and", so the whole string is a chain of extra conditions
            // handed to HSPR_ContributionsFees_Filter in one piece.
            string strSQL1 = " and IsCharge = 0 ";
            // The customer id goes through StrToLong, so only a number reaches the SQL text.
            strSQL1 = strSQL1 + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " ";
            strSQL1 += " and DebtsAmount > 0 ";
            strSQL1 += "  and isnull(IsPrec,0) = 0  ";
            // "2" means no IsProperty filter; any other value is turned into an int and compared
            // against isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strSQL1 = strSQL1 + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Only digits and commas from strCostIDs survive FilterSqlIdList, so the IN list
                // holds nothing but ids and separators.
                strSQL1 = strSQL1 + " and CostID in ( " + FilterSqlIdList(strCostIDs) + ")";
            }
            // Quotes inside the date strings are doubled by EscapeSqlText before the dates are
            // placed between single quotes.
            string strSQLEx = "AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";  //应收日期

            // With type 2, a row also qualifies if NewAccountsDuedate falls in the window, even
            // when AccountsDueDate does not.
            if (iFeesDueDateType == 2)      //收费日期
            {
                strSQLEx = strSQLEx + " or NewAccountsDuedate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "' ";
            }
            // The date test is wrapped in parentheses so the optional OR stays inside it and does
            // not bypass the customer and debt conditions.
            strSQL1 = strSQL1 + " and (" + strSQLEx + ")";

            TWBusinRule t_BusinRule = new TWBusinRule(LoginSQLConnStr);

            // Merging only compares each row with the one right after it, so the row order
            // returned here decides which periods can be combined.
            DataTable dt = t_BusinRule.HSPR_ContributionsFees_Filter(strSQL1);
            string strSQL;
            DBComTables.Charges.TbHSPRFees tbfees;
            DataTable dtFees;
            // With no fee rows, dt1 stays empty and the paging block later saves nothing, although
            // prior arrears are still queried.
            if (dt.Rows.Count > 0)
            {
                string CostName = "";       //费用项目名称
                string RoomSign = "";       //单元编号
                string FeesDueDate = "";    //应收日期
                string FeesStartDate = "";  //追缴起始日期
                string strFeesEndDate = "";   //追缴结束日期
                string strStartDegree = "";  //起度
                string strEndDegrees = "";   //止度
                string strDosage = "";       //用量
                // Key values of the current row; the merge test compares them with the same fields
                // read from the next row.
                long llID1 = 0, llID2 = 0, llID3 = 0, llID4 = 0, llID5 = 0, llID6 = 0, llID7 = 0;
                string strMeterSign = "";    //表示编号
                // Amounts of the current row, read as DueAmount, DebtsAmount, WaivAmount and
                // PrecAmount, plus the copies that are added into the run totals.
                decimal deAmount1 = 0, deDebtsAmount1 = 0, deWaivAmount1 = 0, deFactAmount = 0, deAmount2 = 0, deWaivAmount2 = 0, deFactAmount1 = 0, deDueAmount2 = 0;
                // FeesStartDate1 and FeesEndDate1 hold the span of the run being merged. An empty
                // FeesStartDate1 means no run is open yet.
                string StanMemo = "", FeesMemo = "", FeesStartDate1 = "", FeesEndDate1 = "", FeesEndDate2 = "", FeesStartDate2 = "", MeterSign1 = "";
                // Key values of the next row, read only in merged mode.
                long CostID1 = 0, CustID1 = 0, RoomID1 = 0, HandID1 = 0, IncidentID1 = 0, LeaseContID1 = 0, ContID1 = 0;
                // Running totals of the open run. They are declared outside the loop so they carry
                // over from one row to the next and are zeroed after each emitted line.
                decimal PerStanAmount1 = 0, PerStanAmount2 = 0, DebtsAmount3 = 0, deDueAmount3 = 0, dePrecAmount3 = 0, deWaivAmount3 = 0;

                int iCount = dt.Rows.Count;

                // A single fee row has nothing to merge with, so it always takes the per-row
                // layout, whatever the caller asked for.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Row ids go through StrToLong, so a null or empty cell becomes whatever
                    // StrToLong returns for it, and two rows that are both empty in a column still
                    // compare as equal.
                    llID1 = AppGlobal.StrToLong(dt.Rows[i]["CostID"].ToString());
                    llID2 = AppGlobal.StrToLong(dt.Rows[i]["CustID"].ToString());
                    llID3 = AppGlobal.StrToLong(dt.Rows[i]["RoomID"].ToString());
                    llID4 = AppGlobal.StrToLong(dt.Rows[i]["HandID"].ToString());
                    llID5 = AppGlobal.StrToLong(dt.Rows[i]["IncidentID"].ToString());
                    llID6 = AppGlobal.StrToLong(dt.Rows[i]["LeaseContID"].ToString());
                    llID7 = AppGlobal.StrToLong(dt.Rows[i]["ContID"].ToString());
                    PerStanAmount1 = AppGlobal.StrToDec(dt.Rows[i]["PerStanAmount"].ToString());

                    strMeterSign = dt.Rows[i]["MeterSign"].ToString();
                    RoomSign = dt.Rows[i]["RoomSign"].ToString();
                    StanMemo = dt.Rows[i]["StanMemo"].ToString();
                    FeesMemo = dt.Rows[i]["FeesMemo"].ToString();
                    CostName = dt.Rows[i]["CostName"].ToString();	//费用项目名称
                    FeesDueDate = dt.Rows[i]["FeesDueDate"].ToString();
                    // Start and end dates are normalised by StrDateToDate. The adjacency test and
                    // the date columns of merged lines use these strings.
                    FeesStartDate = AppGlobal.StrDateToDate(dt.Rows[i]["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dt.Rows[i]["FeesEndDate"].ToString());
                    // Meter readings are stored as key/value text in StanMemo and pulled out by
                    // key. They are used only in the per-row layout; merged lines read StanMemo
                    // again when they are emitted.
                    strStartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");  //起度
                    strEndDegrees = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");    //止度
                    strDosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");            //用量
                    deAmount1 = AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                    deDebtsAmount1 = AppGlobal.StrToDec(dt.Rows[i]["DebtsAmount"].ToString());
                    deWaivAmount1 = AppGlobal.StrToDec(dt.Rows[i]["WaivAmount"].ToString());
                    deFactAmount = AppGlobal.StrToDec(dt.Rows[i]["PrecAmount"].ToString());
                    // The copies added into the run totals: debt into ljje, due into ysje, prepaid
                    // into cdje and waived into jmje.
                    deAmount2 = deDebtsAmount1; deDueAmount2 = deAmount1; deFactAmount1 = deFactAmount; deWaivAmount2 = deWaivAmount1;
                    // Merged mode: each row either extends the open run or closes it and writes
                    // one dt1 line holding the run's totals.
                    if (strIsComb == "1")
                    {
                        int j;
                        j = i + 1;
                        // The last row wraps around to row 0 as its "next" row, but it never
                        // merges with it, so the run collected so far is always emitted.
                        j = j < iCount ? j : 0;
                        DataRow dr2;
                        dr2 = dt.Rows[j];
                        CostID1 = AppGlobal.StrToLong(dr2["CostID"].ToString());
                        CustID1 = AppGlobal.StrToLong(dr2["CustID"].ToString());
                        RoomID1 = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                        HandID1 = AppGlobal.StrToLong(dr2["HandID"].ToString());
                        IncidentID1 = AppGlobal.StrToLong(dr2["IncidentID"].ToString());
                        LeaseContID1 = AppGlobal.StrToLong(dr2["LeaseContID"].ToString());
                        ContID1 = AppGlobal.StrToLong(dr2["ContID"].ToString());
                        PerStanAmount2 = AppGlobal.StrToDec(dr2["PerStanAmount"].ToString());
                        MeterSign1 = dr2["MeterSign"].ToString();
                        FeesStartDate2 = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());
                        FeesEndDate2 = AppGlobal.StrDateToDate(dr2["FeesEndDate"].ToString());
                        // Rows merge only when every key matches: cost, customer, room, hand id,
                        // meter sign, incident, lease contract, contract and unit price. The i + 1
                        // < iCount test stops the last row from pairing with row 0.
                        if (i + 1 < iCount && CostID1 == llID1 && CustID1 == llID2 && RoomID1 == llID3 && HandID1 == llID4 && MeterSign1 == strMeterSign && llID5 == IncidentID1 && llID6 == LeaseContID1 && llID7 == ContID1 && PerStanAmount1 == PerStanAmount2)//同一费用单元数据合并
                        {
                            // The meter and non-meter branches run the same merge steps. Only the
                            // output columns differ, and those are chosen by strMeterSign when a
                            // line is built.
                            if (strMeterSign == "")//不是抄表费用
                            {
                                // Periods touch when this row ends on the day the next starts, or
                                // the day before. An end of 2023-01-31 with a next start of
                                // 2023-02-01 extends the run; a next start of 2023-03-01 closes
                                // it.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(FeesStartDate2) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(FeesStartDate2))
                                {
                                    // The first row of a run fixes the run's start date; later
                                    // rows in the same run only move FeesEndDate1 forward.
                                    if (FeesStartDate1 == "")
                                        FeesStartDate1 = FeesStartDate;
                                    // The end moves to this row's end. The next row's dates are
                                    // not added here; it adds itself on its own turn.
                                    FeesEndDate1 = strFeesEndDate;
                                    // This row's amounts go into the run; nothing is written to
                                    // dt1 until the run closes.
                                    DebtsAmount3 += deAmount2;
                                    deDueAmount3 += deDueAmount2;
                                    dePrecAmount3 += deFactAmount1;
                                    deWaivAmount3 += deWaivAmount2;
                                }
                                else
                                {
                                    // Same keys but a gap in dates: this row is added to the run,
                                    // and the run is then written out and reset.
                                    if (FeesStartDate1 == "")
                                        FeesStartDate1 = FeesStartDate;
                                    FeesEndDate1 = strFeesEndDate;
                                    // When a total is zero, assigning and adding give the same
                                    // value, so the total after this step is always the old total
                                    // plus this row's amount.
                                    if (DebtsAmount3 != 0)
                                        DebtsAmount3 += deAmount2;
                                    else
                                        DebtsAmount3 = deAmount2;
                                    if (deDueAmount3 != 0)
                                        deDueAmount3 += deDueAmount2;
                                    else
                                        deDueAmount3 = deDueAmount2;
                                    if (dePrecAmount3 != 0)
                                        dePrecAmount3 += deFactAmount1;
                                    else
                                        dePrecAmount3 = deFactAmount1;
                                    if (deWaivAmount3 != 0)
                                        deWaivAmount3 += deWaivAmount2;
                                    else
                                        deWaivAmount3 = deWaivAmount2;

                                    //不同费用单元
                                    DataRow dr1 = dt1.NewRow();
                                    // Unit, fee name and StanMemo come from the row that closes
                                    // the run, so a merged line shows the labels of its last row.
                                    dr1["dybh"] = RoomSign;
                                    dr1["fymc"] = CostName;
                                    // When strCorpID is not "1241" the period label uses two-digit
                                    // years; for "1241" it uses four-digit years.
                                    if (strCorpID != "1241")
                                    {
                                        // If CompDateMonth returns a positive value the label
                                        // covers both months, so 2023-01-01 to 2023-03-31 gives
                                        // "23.1-23.3". Otherwise it is a single month: the start
                                        // year with the end month, such as "23.3".
                                        if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                        {
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                        }
                                        else
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                        {
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                        }
                                        else
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                    }
                                    // A meter line shows the start reading, end reading, usage and
                                    // price from the closing row's StanMemo, not readings summed
                                    // over the run.
                                    if (strMeterSign != "")
                                    {
                                        dr1["qd"] = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                                        dr1["zd"] = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                                        dr1["yl"] = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                        dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        // A non-meter line shows the merged start and end dates in
                                        // the reading columns. The Num value from StanMemo, if
                                        // present, gets the ㎡ suffix in the usage column.
                                        dr1["qd"] = FeesStartDate1;
                                        dr1["zd"] = FeesEndDate1;
                                        string strNum = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            strNum += "㎡";
                                            dr1["yl"] = strNum;
                                        }
                                        else
                                        {
                                            dr1["yl"] = "";
                                        }
                                        // The unit price column takes StanAmount, while meter
                                        // lines take Price.
                                        dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    // The four run totals become the due, prepaid, waived and owed
                                    // columns; ljje is what the page totals and the notice total
                                    // are built from.
                                    dr1["ysje"] = deDueAmount3.ToString();
                                    dr1["cdje"] = dePrecAmount3.ToString();
                                    dr1["jmje"] = deWaivAmount3.ToString();
                                    dr1["ljje"] = DebtsAmount3.ToString();
                                    dt1.Rows.Add(dr1);
                                    // AcceptChanges marks the new row as unchanged. Paging only
                                    // reads dt1, so the row count and values are the same either
                                    // way.
                                    dt1.AcceptChanges();
                                    // The run is reset so the next row starts a new span with zero
                                    // totals.
                                    FeesStartDate1 = "";
                                    FeesEndDate1 = "";
                                    DebtsAmount3 = 0;
                                    deDueAmount3 = 0;
                                    dePrecAmount3 = 0;
                                    deWaivAmount3 = 0;
                                }
                            }
                            else
                            {
                                // Meter fees use the same one-day adjacency rule as non-meter
                                // fees.
                                if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(FeesStartDate2) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(FeesStartDate2))
                                {
                                    if (FeesStartDate1 == "")
                                        FeesStartDate1 = FeesStartDate;
                                    FeesEndDate1 = strFeesEndDate;
                                    DebtsAmount3 += deAmount2;
                                    deDueAmount3 += deDueAmount2;
                                    dePrecAmount3 += deFactAmount1;
                                    deWaivAmount3 += deWaivAmount2;
                                }
                                else
                                {
                                    // Gap case for meter fees: this row is added to the run, and
                                    // the run is then written out and reset, as above.
                                    if (FeesStartDate1 == "")
                                        FeesStartDate1 = FeesStartDate;
                                    FeesEndDate1 = strFeesEndDate;
                                    if (DebtsAmount3 != 0)
                                        DebtsAmount3 += deAmount2;
                                    else
                                        DebtsAmount3 = deAmount2;
                                    if (deDueAmount3 != 0)
                                        deDueAmount3 += deDueAmount2;
                                    else
                                        deDueAmount3 = deDueAmount2;
                                    if (dePrecAmount3 != 0)
                                        dePrecAmount3 += deFactAmount1;
                                    else
                                        dePrecAmount3 = deFactAmount1;
                                    if (deWaivAmount3 != 0)
                                        deWaivAmount3 += deWaivAmount2;
                                    else
                                        deWaivAmount3 = deWaivAmount2;

                                    //不同费用单元
                                    DataRow dr1 = dt1.NewRow();
                                    // Labels come from the closing row, as in the non-meter
                                    // branch.
                                    dr1["dybh"] = RoomSign;
                                    dr1["fymc"] = CostName;
                                    // The same year-format choice by strCorpID as in the non-meter
                                    // branch.
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                        {
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                        }
                                        else
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                        {
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                        }
                                        else
                                            dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                    }
                                    // Meter columns again come only from the closing row's
                                    // StanMemo.
                                    if (strMeterSign != "")
                                    {
                                        dr1["qd"] = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                                        dr1["zd"] = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                                        dr1["yl"] = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                        dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        dr1["qd"] = FeesStartDate1;
                                        dr1["zd"] = FeesEndDate1;
                                        string strNum = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            strNum += "㎡";
                                            dr1["yl"] = strNum;
                                        }
                                        else
                                        {
                                            dr1["yl"] = "";
                                        }
                                        dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    // The run totals are written as text into the four amount
                                    // columns.
                                    dr1["ysje"] = deDueAmount3.ToString();
                                    dr1["cdje"] = dePrecAmount3.ToString();
                                    dr1["jmje"] = deWaivAmount3.ToString();
                                    dr1["ljje"] = DebtsAmount3.ToString();
                                    dt1.Rows.Add(dr1);
                                    dt1.AcceptChanges();
                                    // The run state is cleared so the following row opens a new
                                    // run.
                                    FeesStartDate1 = "";
                                    FeesEndDate1 = "";
                                    DebtsAmount3 = 0;
                                    deDueAmount3 = 0;
                                    dePrecAmount3 = 0;
                                    deWaivAmount3 = 0;
                                }
                            }
                        }
                        else
                        {
                            // Reached when the keys differ or this is the last row. Either way
                            // this row ends the run: it is added and the run is written out.
                            if (FeesStartDate1 == "")
                                FeesStartDate1 = FeesStartDate;
                            FeesEndDate1 = strFeesEndDate;

                            // These sums always add, so a run that began on earlier rows keeps
                            // their amounts. A lone row yields just its own amounts.
                            DebtsAmount3 += deAmount2;
                            deDueAmount3 += deDueAmount2;
                            dePrecAmount3 += deFactAmount1;
                            deWaivAmount3 += deWaivAmount2;

                            //不同费用单元
                            DataRow dr1 = dt1.NewRow();
                            // A lone row or a run closed by a key change is labelled with this
                            // row's unit and fee name.
                            dr1["dybh"] = RoomSign;
                            dr1["fymc"] = CostName;

                            // The same year-format choice by strCorpID as in the merge branches.
                            if (strCorpID != "1241")
                            {
                                if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                }
                                else
                                    dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                            }
                            else
                            {
                                if (AppGlobal.CompDateMonth(FeesStartDate1, FeesEndDate1) > 0)
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesStartDate1).Month.ToString() + "-" + AppGlobal.StrToDate(FeesEndDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                                }
                                else
                                    dr1["qj"] = AppGlobal.StrToDate(FeesStartDate1).Year.ToString() + "." + AppGlobal.StrToDate(FeesEndDate1).Month.ToString();
                            }

                            // Meter and non-meter columns follow the same rule as in the merge
                            // branches.
                            if (strMeterSign != "")
                            {
                                dr1["qd"] = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                                dr1["zd"] = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                                dr1["yl"] = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                dr1["qd"] = FeesStartDate1;
                                dr1["zd"] = FeesEndDate1;
                                string strNum = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (strNum != "")
                                {
                                    strNum += "㎡";
                                    dr1["yl"] = strNum;
                                }
                                else
                                {
                                    dr1["yl"] = "";
                                }
                                dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            }
                            // The run totals become the line's amounts; for a lone row they equal
                            // that row's own amounts.
                            dr1["ysje"] = deDueAmount3.ToString();
                            dr1["cdje"] = dePrecAmount3.ToString();
                            dr1["jmje"] = deWaivAmount3.ToString();
                            dr1["ljje"] = DebtsAmount3.ToString();
                            dt1.Rows.Add(dr1);
                            dt1.AcceptChanges();

                            // The reset here ensures the next row, with different keys, never
                            // inherits this run.
                            FeesStartDate1 = "";
                            FeesEndDate1 = "";
                            DebtsAmount3 = 0;
                            deDueAmount3 = 0;
                            dePrecAmount3 = 0;
                            deWaivAmount3 = 0;
                        }
                    }
                    else
                    {
                        // Per-row layout: one dt1 line per fee row with that row's own amounts.
                        // The unit column is never set, so it prints empty.
                        DataRow dr1 = dt1.NewRow();
                        dr1["fymc"] = CostName;
                        // The period is labelled by the fee end date, such as 2023-03-31 giving
                        // "23年3月". When the end date is empty, FeesDueDate is used instead.
                        if (strFeesEndDate != "")
                        {
                            dr1["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr1["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                        }
                        // Meter rows show the readings pulled from StanMemo before the branch,
                        // with Price as the unit price.
                        if (strMeterSign != "")
                        {
                            dr1["qd"] = strStartDegree;
                            dr1["zd"] = strEndDegrees;
                            dr1["yl"] = strDosage;
                            dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        else
                        {
                            // Non-meter rows show their own start and end dates in the reading
                            // columns; the period label is set again from the same dates, giving
                            // the same text.
                            dr1["qd"] = FeesStartDate;
                            dr1["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                dr1["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr1["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                            }
                            // The Num value gets the ㎡ suffix unless strCommID is "100022"; for
                            // that community, and when Num is empty, usage prints blank.
                            string strNum = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum += "㎡";
                                    dr1["yl"] = strNum;
                                }
                                else
                                {
                                    dr1["yl"] = "";
                                }
                            }
                            else
                            {
                                dr1["yl"] = "";
                            }
                            dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }
                        // Amounts are copied straight from the fee row: due, prepaid, waived and
                        // still owed.
                        dr1["ysje"] = deAmount1.ToString();
                        dr1["cdje"] = deFactAmount.ToString();
                        dr1["jmje"] = deWaivAmount1.ToString();
                        dr1["ljje"] = deDebtsAmount1.ToString();
                        dt1.Rows.Add(dr1);
                        dt1.AcceptChanges();
                    }
                }
            }
            // Prior arrears are the customer's unpaid, non-prepaid fees that were due before the
            // window start. They are summed by DebtsAmount into decDegree.
            strSQL = " and IsCharge = 0 ";
            // Prior arrears use the same customer and unpaid conditions but take items due
            // strictly before the window start, with no cost or IsProperty filter.
            strSQL = strSQL + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() ?? "";
            strSQL += " and DebtsAmount > 0 ";
            strSQL = strSQL + " and AccountsDueDate < '" + EscapeSqlText(FeesStateDate) + "' ";
            strSQL += "  and isnull(IsPrec,0) = 0  ";

            tbfees = new DBComTables.Charges.TbHSPRFees();
            // The condition string is carried to HSPR_Fees_Base_Filter on the SQLEx property of
            // the fees object, which is passed by reference.
            tbfees.SQLEx = strSQL;

            dtFees = t_BusinRule.HSPR_Fees_Base_Filter(ref tbfees);

            if (dtFees.Rows.Count > 0)
            {
                for (int i = 0; i < dtFees.Rows.Count; i++)
                {
                    // Only DebtsAmount, the amount still owed, is summed. The total is printed as
                    // qqqf and added into ljyj.
                    decDegree += AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
                }
            }


            // With no lines there are no pages, so nothing is saved for this customer.
            if (dt1.Rows.Count > 0)
            {
                int nPageCount1 = 0;

                // Twelve lines fit on a page, so the count rounds up: 24 lines give 2 pages and 25
                // lines give 3.
                if (dt1.Rows.Count % 12 == 0)
                {
                    nPageCount1 = dt1.Rows.Count / 12;
                }
                else
                {
                    nPageCount1 = (dt1.Rows.Count / 12) + 1;
                }

                // deSumAmounts is declared outside the page loop and grows page by page, so on the
                // last page it holds the owed total of every page.
                decimal deSumAmounts = 0;
                decimal deNoticeAmounts = 0;
                // deNoticeAmounts sums ljje over all lines before any page is built, so the
                // comparison with deAmount sees the same value on every page.
                for (int k = 0; k < dt1.Rows.Count; k++)
                {
                    deNoticeAmounts += AppGlobal.StrToDec(dt1.Rows[k]["ljje"].ToString());
                }

                // Page i1 covers dt1 rows i1*12 up to PageNum; PageNum is clamped to the row
                // count. With 25 lines, page 3 covers only row 24.
                for (int i1 = 0; i1 < nPageCount1; i1++)
                {
                    int PageNum = (i1 + 1) * 12;
                    int nRowIndex = 0;//行数设置
                    // sb collects the tagged cell values for one page; sb1 holds the command text
                    // stored with it.
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder sb1 = new StringBuilder("");
                    decimal DebtsAmount = 0;
                    if (PageNum > dt1.Rows.Count)
                    {
                        PageNum = dt1.Rows.Count;
                    }
                    // The header names the community and the customer name from the first fee row;
                    // both go through SecurityElement.Escape, which replaces XML special
                    // characters.
                    sb.Append("<ROW>");
                    sb.Append("<yqr>" + "至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The window is printed in Chinese long-date form, such as 2023年01月01日 to
                    // 2023年03月31日.
                    sb.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");



                    //追缴转存数据start
                    for (int i = i1 * 12; i < PageNum; i++)
                    {
                        // Slots on a page are numbered 1 to 12, whatever the row's index in dt1.
                        nRowIndex += 1;

                        CELLID = "dybh" + nRowIndex.ToString();
                        // Unit and fee name are XML-escaped; the other columns are written as they
                        // stand.
                        sb.Append("<" + CELLID + ">" + System.Security.SecurityElement.Escape(dt1.Rows[i]["dybh"].ToString()) + "</" + CELLID + ">");

                        CELLID = "fymc" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + System.Security.SecurityElement.Escape(dt1.Rows[i]["fymc"].ToString()) + "</" + CELLID + ">");

                        CELLID = "qj" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["qj"].ToString() + "</" + CELLID + ">");

                        CELLID = "qd" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["qd"].ToString() + "</" + CELLID + ">");

                        CELLID = "zd" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["zd"].ToString() + "</" + CELLID + ">");

                        CELLID = "yl" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["yl"].ToString() + "</" + CELLID + ">");

                        // The ddj column is written under the tag prefix "dj".
                        CELLID = "dj" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["ddj"].ToString() + "</" + CELLID + ">");


                        CELLID = "ysje" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["ysje"].ToString() + "</" + CELLID + ">");

                        CELLID = "cdje" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["cdje"].ToString() + "</" + CELLID + ">");

                        CELLID = "jmje" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["jmje"].ToString() + "</" + CELLID + ">");

                        CELLID = "ljje" + nRowIndex.ToString();
                        sb.Append("<" + CELLID + ">" + dt1.Rows[i]["ljje"].ToString() + "</" + CELLID + ">");

                        // The running total keeps adding across pages; only the last page prints
                        // it.
                        deSumAmounts = deSumAmounts + AppGlobal.StrToDec(dt1.Rows[i]["ljje"].ToString());
                    }

                    //追缴转存数据end

                    if (dt1.Rows.Count > 0)
                    {
                        // dt1 always has rows inside this block, so iIsEmpty is always 0 when
                        // passed to InsertReportPayment.
                        iIsEmpty = 0;

                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Empty tags fill every slot after the last used one, so each page carries all
                    // 12 slots. A page with 1 line pads slots 2 to 12.
                    for (int i = nRowIndex + 1; i <= 12; i++)
                    {
                        CELLID = "dybh" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "fymc" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "qj" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "qd" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "zd" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "yl" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "dj" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");


                        CELLID = "ysje" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "cdje" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "jmje" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");

                        CELLID = "ljje" + i.ToString();
                        sb.Append("<" + CELLID + ">" + "</" + CELLID + ">");
                    }

                    // The customer's prepaid balance is read again on each page; the first row's
                    // PrecAmount becomes yjye, or stays 0 if no row is found.
                    DataTable dttemp = t_BusinRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID.ToString()), AppGlobal.StrToLong(strCustID.ToString()), 0);
                    if (dttemp.Rows.Count > 0)
                    {
                        DebtsAmount = AppGlobal.StrToDec(dttemp.Rows[0]["PrecAmount"].ToString());
                    }



                    // A one-page notice prints all totals: this window's owed total (bcyj), prior
                    // arrears (qqqf), their sum (ljyj) and the prepaid balance (yjye).
                    if (nPageCount1 == 1)
                    {
                        decimal DebtsAmounts = 0;
                        DebtsAmounts = deSumAmounts + decDegree;
                        sb.Append("<bcyj>" + deSumAmounts + "</bcyj>");
                        sb.Append("<qqqf>" + decDegree + "</qqqf>");
                        sb.Append("<ljyj>" + DebtsAmounts.ToString() + "</ljyj>");
                        sb.Append("<yjye>" + DebtsAmount + "</yjye>");
                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sb.Append("<xqmc>" + strInscribeName1 + "</xqmc>");
                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // On a multi-page notice only the last page gets totals. By then
                        // deSumAmounts covers every page, so bcyj is the whole window's total.
                        if ((i1 + 1) == nPageCount1)
                        {
                            decimal DebtsAmounts = 0;
                            DebtsAmounts = deSumAmounts + decDegree;
                            sb.Append("<bcyj>" + deSumAmounts + "</bcyj>");
                            sb.Append("<qqqf>" + decDegree + "</qqqf>");
                            sb.Append("<ljyj>" + DebtsAmounts.ToString() + "</ljyj>");
                            sb.Append("<yjye>" + DebtsAmount + "</yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + strInscribeName1 + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the total tags but leave them empty, while the
                            // message text, signature and print date appear on every page.
                            sb.Append("<bcyj></bcyj>");
                            sb.Append("<qqqf></qqqf>");
                            sb.Append("<ljyj></ljyj>");
                            sb.Append("<yjye></yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + strInscribeName1 + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    sb.Append("</ROW>");
                    dt.Dispose();
                    // The command text embeds strImage and is saved beside the page data.
                    sb1.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 23 + "),2,\"" + strImage + "\",402</COMMAND>");

                    // Pages are saved only when strCompSymbol is not empty.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Each page is saved only when the whole notice total passes the chosen
                        // comparison with deAmount. A symbol not listed here, or an empty one,
                        // saves no page.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // The whole notice total is used, so every page of one notice
                                // is saved or none is.
                                if (deNoticeAmounts != deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;

                            // At or above the threshold, every page of the notice is saved.
                            case ">=":
                                if (deNoticeAmounts >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                // Strictly above the threshold, every page is saved.
                                if (deNoticeAmounts > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                // An exact match with deAmount saves every page.
                                if (deNoticeAmounts == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; null becomes
        /// the empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits and commas, so "1, 2;3" becomes "1,23" and null becomes the empty
        /// string.
        /// </summary>
        private static string FilterSqlIdList(string value)
        {
            StringBuilder sbIds = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (char.IsDigit(c) || c == ',')
                    sbIds.Append(c);
            }
            return sbIds.ToString();
        }
        #endregion
    }
}
