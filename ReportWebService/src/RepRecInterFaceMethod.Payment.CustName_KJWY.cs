/*
 * Builds printable fee pages for one customer and room, and hands each page to
 * InsertReportPayment. For every community id except one literal value, it makes a receipt. Unpaid
 * fee rows from HSPR_ContributionsFees_Filter can be merged when adjacent periods match, go into
 * the in-memory dtRep table, and are cut into pages of six lines. The other community id gets a
 * notice instead: one line per fee row, four lines per page, plus prior arrears from
 * HSPR_Fees_Summary_Filter and meter readings fetched for each page. Each page is a <ROW> fragment
 * with numbered tags plus an image command string, and it is saved only when the total of all its
 * lines passes the strCompSymbol comparison against deAmount.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 收据打印
        /// </summary>
        /// <param name="LoginSQLConnStr">登录信息</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房号ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">往来日期起</param>
        /// <param name="FeesEndDate">往来日期止</param>
        /// <param name="PrintContent">语义内容</param>
        /// <param name="IsProperty">往来类型</param>
        /// <param name="strCostIDs">费用ID</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">打印人编码</param>
        /// <param name="strImage">图片路径1备用</param>
        /// <param name="strInscribeName">题头题尾名称</param>
        public void CrePaymentRepName_CustName_KJWY(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, 
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, 
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, 
            int iStartNum, int iCreat, string MeterStartDate, string MeterEndDate, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Two layouts share this method: the first branch builds a receipt with six charge
            // lines per page, and the else branch builds a notice with four lines per page that
            // also lists arrears and meter readings.
            if (strCommID != "100005")
            {
                // Reused inside the page loop to build numbered tag names such as dybh1 through
                // dybh6. Its value from the previous slot is simply overwritten.
                string strItemTag = "";
                // Assigned inside each page before InsertReportPayment reads it. Both branches of
                // the later if assign it, so the compiler accepts the declaration without a
                // starting value.
                int iIsNull;

                // The heading name is printed, escaped, in the xqmc tag, but only on the page or
                // pages that carry content text, which is every page in this branch.
                string strXQMC = strInscribeName;
                //费用
                System.Data.DataTable dtRep = new System.Data.DataTable();
                // Each dtRep row is one printed charge line: dybh takes the fee row's RoomSign,
                // fymc its CostName, zy the summary text, je the due amount and jmje the waived
                // amount. All columns are strings, so totals later parse je and jmje back with
                // StrToDec.
                dtRep.Columns.Add("dybh", typeof(string));
                dtRep.Columns.Add("fymc", typeof(string));
                dtRep.Columns.Add("zy", typeof(string));
                dtRep.Columns.Add("je", typeof(string));
                dtRep.Columns.Add("jmje", typeof(string));

                // Only uncharged rows with an outstanding balance are used, and rows marked IsPrec
                // are left out. Ids go through StrToLong, so only numbers reach the SQL text.
                string sqlWhere = " and IsCharge = 0 ";
                sqlWhere = sqlWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
                sqlWhere = sqlWhere + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sqlWhere += " and DebtsAmount > 0 "; //未缴清 
                sqlWhere += "  and isnull(IsPrec,0) = 0  ";//把优惠前往来排除

                // An IsProperty value of "2" means no filter on the type. Any other value is
                // turned into a number and matched.
                if (IsProperty != "2")
                {
                    sqlWhere = sqlWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }

                // Cost ids are cut down to digits and commas before they are placed in the IN
                // list.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // Example: an input of "12, 34a" becomes "12,34" before it goes inside the
                    // parentheses.
                    sqlWhere = sqlWhere + " and CostID in ( " + FilterIdList(strCostIDs) + ")";
                }

                // Date bounds are put inside quotes, so single quotes in them are doubled.
                sqlWhere = sqlWhere + " and AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";

                // The same TWBusinRule instance serves the fee query. dtFees_Filter is read again
                // later for the page header, so it has to stay filled until the pages are built.
                TWBusinRule BusinRule = new TWBusinRule(LoginSQLConnStr);
                // The returned rows must carry the columns read below, including CostID, HandID,
                // MeterSign, StanMemo, DueAmount, waivAmount and, for the header, CustName. Their
                // order decides which rows can merge.
                DataTable dtFees_Filter = BusinRule.HSPR_ContributionsFees_Filter(sqlWhere);
                // With no fee rows, dtRep stays empty, the paging block is skipped and nothing is
                // saved.
                if (dtFees_Filter.Rows.Count > 0)
                {
                    // These l-prefixed and plain variables hold the current row's values. They are
                    // overwritten at the top of each iteration, so nothing carries over except
                    // what the Comb and deAmount variables collect.
                    string CostName = ""; //费用名称
                    string FeesDueDate = ""; //应收费用期间
                    string wzStateDate = ""; //开始日期
                    string wzEndDate = ""; //截至日期
                    string wzContent = ""; //文字语义
                    string RoomSign = "";
                    string StanMemo = ""; //摘要标准信息
                    long lCostID = 0;
                    long lCustID = 0;
                    long lRoomID = 0;
                    long lHandID = 0;
                    long lIncidentID = 0;
                    long lLeaseContID = 0;
                    long lContID = 0;
                    decimal deStanAmount;
                    string MeterSign = "";
                    string FeesMemo = "";
                    string StartNum = "";
                    string EndNum = "";
                    string Dosage = "";
                    string Ratio = "";

                    // The v-prefixed variables hold the same key fields read from the lookahead
                    // row. They are compared with the current row's fields to decide whether the
                    // two belong to one merged line.
                    string vwzStateDate;
                    string vwzEndDate;
                    // These four strings carry the pending merged run across iterations. An empty
                    // string means no run is open, and each write-out sets them back to empty.
                    string wzCombStateDate = ""; //合并期间起
                    string wzCombEndDate = ""; //合并期间止
                    string CombStartNum = "";
                    string CombEndNum = "";
                    long vCostID = 0;
                    long vCustID = 0;
                    long vRoomID = 0;
                    long vHandID = 0;
                    long vIncidentID = 0;
                    long vLeaseContID = 0;
                    long vContID = 0;
                    string vMeterSign = "";
                    decimal vStanAmount;

                    decimal deQJSF = 0;

                    // Set to the current row's due amount on each pass and then added to deAmount2
                    // wherever the row joins a run.
                    decimal deWAMortAmount = 0;
                    decimal deAmount1 = 0;//减免
                    decimal deAmount2 = 0;//应收

                    // Parsed from DueAmount and waivAmount for each row. In the non-merge path
                    // they are printed directly, and in the merge path they are added to the run
                    // totals.
                    decimal deWaivMortAmount;
                    decimal deDueAmount;

                    // The row count is kept so the lookahead index can wrap once it passes the
                    // last row.
                    int dr = dtFees_Filter.Rows.Count;
                    // A foreach gives no index, so i1 follows the current row's position and the
                    // increment at the end of the loop body must stay there.
                    int i1 = 0;
                    // With only one row, the lookahead index wraps back to row 0 and the row would
                    // be compared with itself, so merging is switched off.
                    if (dtFees_Filter.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    // Rows are walked in the order the filter returns them. Merging only joins a
                    // row with the one right after it, so runs of the same charge must come back
                    // next to each other.
                    foreach (DataRow dw1 in dtFees_Filter.Rows)
                    {
                        // Ids are parsed into longs so that the merge test compares numbers, not
                        // raw column text.
                        lCostID = AppGlobal.StrToLong(dw1["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(dw1["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(dw1["RoomID"].ToString());
                        lHandID = AppGlobal.StrToLong(dw1["HandID"].ToString());
                        lIncidentID = AppGlobal.StrToLong(dw1["IncidentID"].ToString());        //事件编号
                        lLeaseContID = AppGlobal.StrToLong(dw1["LeaseContID"].ToString());      //合同编号
                        lContID = AppGlobal.StrToLong(dw1["ContID"].ToString());                //合同编号
                        // The unit price is part of the merge key, so two consecutive periods of
                        // the same charge at different prices stay on separate lines.
                        deStanAmount = AppGlobal.StrToDec(dw1["PerStanAmount"].ToString());

                        MeterSign = dw1["MeterSign"].ToString();
                        RoomSign = dw1["RoomSign"].ToString();
                        StanMemo = dw1["StanMemo"].ToString();
                        FeesMemo = dw1["FeesMemo"].ToString();
                        CostName = dw1["CostName"].ToString();
                        FeesDueDate = dw1["FeesDueDate"].ToString();
                        // StrDateToDate gives back a string. The period tests turn these strings
                        // into dates with StrToDate, while the summary prints them as they are.
                        wzStateDate = AppGlobal.StrDateToDate(dw1["FeesStateDate"].ToString());
                        wzEndDate = AppGlobal.StrDateToDate(dw1["FeesEndDate"].ToString());
                        // Readings are pulled from StanMemo by key and kept as strings. Later code
                        // treats an empty result as the value being absent, for example when it
                        // skips the area text.
                        StartNum = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");//起数
                        EndNum = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");//止数
                        Dosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");//用量
                        Ratio = AppGlobal.GetStanMemoValue(StanMemo, "Ratio");   //变比
                        deDueAmount = AppGlobal.StrToDec(dw1["DueAmount"].ToString());
                        deWaivMortAmount = AppGlobal.StrToDec(dw1["waivAmount"].ToString());
                        // deQJSF adds up every due amount, whether the rows are merged or not.
                        deQJSF += deDueAmount;
                        // The amount added to a merged line is the full due amount. Waivers are
                        // kept apart in jmje.
                        deWAMortAmount = deDueAmount;

                        // A value of "1" turns merging on. Any other value, including the "0"
                        // forced for a single row, takes the else branch and prints one line per
                        // fee row.
                        if (strIsComb == "1")
                        {
                            // i2 points at the row after the current one. Through the wrap below,
                            // it also marks the last row.
                            int i2 = (i1 + 1);
                            // Past the last row, the lookahead wraps to row 0. The last row never
                            // counts as a match, so its pending run is always written out.
                            if (!(i2 < dr)) { i2 = 0; }
                            // dw2 is only read and never changed. The merge decision needs nothing
                            // more from it than the key fields and dates.
                            DataRow dw2 = dtFees_Filter.Rows[i2];

                            vCostID = AppGlobal.StrToLong(dw2["CostID"].ToString());
                            vCustID = AppGlobal.StrToLong(dw2["CustID"].ToString());
                            vRoomID = AppGlobal.StrToLong(dw2["RoomID"].ToString());
                            vHandID = AppGlobal.StrToLong(dw2["HandID"].ToString());
                            vIncidentID = AppGlobal.StrToLong(dw2["IncidentID"].ToString());//事件编号
                            vLeaseContID = AppGlobal.StrToLong(dw2["LeaseContID"].ToString());//合同编号
                            vContID = AppGlobal.StrToLong(dw2["ContID"].ToString());//合同编号
                            vStanAmount = AppGlobal.StrToDec(dw2["PerStanAmount"].ToString());

                            vMeterSign = dw2["MeterSign"].ToString();
                            vwzStateDate = AppGlobal.StrDateToDate(dw2["FeesStateDate"].ToString());
                            vwzEndDate = AppGlobal.StrDateToDate(dw2["FeesEndDate"].ToString());

                            // A row joins the next one only when the charge, customer, room,
                            // HandID, meter sign, incident, both contract ids and the unit price
                            // all match. If any of them differ, the pending run is written out at
                            // this row.
                            if (vCostID == lCostID && vCustID == lCustID && vRoomID == lRoomID && vHandID == lHandID
                                && vMeterSign == MeterSign && vIncidentID == lIncidentID && vLeaseContID == lLeaseContID
                                && vContID == lContID && deStanAmount == vStanAmount && i2 != 0)
                            {
                                // The empty and non-empty MeterSign branches run the same date
                                // test and the same steps to add or write out. The summary text
                                // only splits on MeterSign once a line is written.
                                if (MeterSign == "")//非表记
                                {
                                    // Two periods count as consecutive when this row's end date
                                    // equals the next row's start date or is one day before it.
                                    // For example, a period ending on day 31 followed by one
                                    // starting on day 1 of the next month are joined.
                                    if (AppGlobal.StrToDate(wzEndDate) == AppGlobal.StrToDate(vwzStateDate) || AppGlobal.StrToDate(wzEndDate).AddDays(1) == AppGlobal.StrToDate(vwzStateDate))
                                    {
                                        // Only the first row of a run sets the start date and
                                        // start reading. Each later row moves the end forward, so
                                        // a merged line covers the whole run.
                                        if (wzCombStateDate == "") { wzCombStateDate = wzStateDate; }
                                        wzCombEndDate = wzEndDate;

                                        if (CombStartNum == "") { CombStartNum = StartNum; }
                                        CombEndNum = EndNum;
                                        // Amounts in a run add up until the run is written out.
                                        // After that, the totals and texts are reset so the next
                                        // run starts from zero.
                                        deAmount2 += deWAMortAmount;
                                        deAmount1 += deWaivMortAmount;
                                    }
                                    else
                                    {
                                        // Here the keys match but the next period does not follow
                                        // on, so this row closes the run. For example, rows for
                                        // January and February followed by April: the February row
                                        // adds itself and the January-to-February line is written.
                                        if (wzCombStateDate == "") { wzCombStateDate = wzStateDate; }
                                        wzCombEndDate = wzEndDate;

                                        if (CombStartNum == "") { CombStartNum = StartNum; }
                                        CombEndNum = EndNum;

                                        deAmount2 += deWAMortAmount;
                                        deAmount1 += deWaivMortAmount;

                                        // The written line takes RoomSign, CostName and StanMemo
                                        // values from the row that closes the run, not from the
                                        // row that opened it.
                                        DataRow frFRow = dtRep.NewRow();
                                        frFRow["dybh"] = RoomSign;
                                        frFRow["fymc"] = CostName;

                                        // The summary starts with the run's first start date and
                                        // its last end date. For example, with January 1 to
                                        // January 31 and February 1 to February 28, the line reads
                                        // from January 1 to February 28.
                                        wzContent = wzContent + "期间:" + wzCombStateDate + "---" + wzCombEndDate;
                                        if (MeterSign != "")//表记
                                        {
                                            wzContent = wzContent + ";起数:" + CombStartNum;
                                            wzContent = wzContent + ";止数:" + CombEndNum;
                                            wzContent = wzContent + ";变比:" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");
                                            // In merged lines, usage is recomputed from the
                                            // combined readings rather than taken from the memo.
                                            // For example, a start of 120 and an end of 150 give
                                            // 30.
                                            wzContent = wzContent + ";用量:" + (AppGlobal.StrToDec(CombEndNum) - AppGlobal.StrToDec(CombStartNum)).ToString();
                                            wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                        }
                                        else //非表记
                                        {
                                            // For rows without a meter, area and standard amount
                                            // are added only when the memo has a Num value.
                                            // Otherwise the summary is only the period.
                                            string Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                            if (Num != "")
                                            {
                                                // The area text gets a square-metre suffix before it
                                                // is added to the summary.
                                                Num = Num + "㎡";
                                                wzContent = wzContent + ";面积:" + Num;
                                                wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                            }
                                        }

                                        frFRow["zy"] = wzContent;
                                        // je holds the run's summed due amount and jmje the run's
                                        // summed waived amount, both written with decimal
                                        // ToString.
                                        frFRow["je"] = deAmount2.ToString();
                                        frFRow["jmje"] = deAmount1.ToString();

                                        // AcceptChanges after each add marks the new row
                                        // unchanged. After this point dtRep is only read for
                                        // totals and paging.
                                        dtRep.Rows.Add(frFRow);
                                        dtRep.AcceptChanges();

                                        // Clearing these makes the next row start a fresh run.
                                        // Without it, the next line would inherit this run's start
                                        // date and start reading.
                                        wzCombStateDate = "";
                                        wzCombEndDate = "";

                                        CombStartNum = "";
                                        CombEndNum = "";
                                        wzContent = "";
                                        deAmount2 = 0;
                                        deAmount1 = 0;
                                    }
                                }
                                else
                                {
                                    // Metered rows use the same date test to decide between adding
                                    // to the run and writing it out.
                                    if (AppGlobal.StrToDate(wzEndDate) == AppGlobal.StrToDate(vwzStateDate) || AppGlobal.StrToDate(wzEndDate).AddDays(1) == AppGlobal.StrToDate(vwzStateDate))
                                    {
                                        if (wzCombStateDate == "") { wzCombStateDate = wzStateDate; }
                                        wzCombEndDate = wzEndDate;

                                        if (CombStartNum == "") { CombStartNum = StartNum; }
                                        CombEndNum = EndNum;
                                        deAmount2 += deWAMortAmount;
                                        deAmount1 += deWaivMortAmount;
                                    }
                                    else
                                    {
                                        if (wzCombStateDate == "") { wzCombStateDate = wzStateDate; }
                                        wzCombEndDate = wzEndDate;

                                        if (CombStartNum == "") { CombStartNum = StartNum; }
                                        CombEndNum = EndNum;

                                        deAmount2 += deWAMortAmount;
                                        deAmount1 += deWaivMortAmount;

                                        // This write-out matches the non-metered one, but the
                                        // metered summary is the one that applies, so readings,
                                        // ratio, recomputed usage and price are printed.
                                        DataRow frFRow = dtRep.NewRow();
                                        frFRow["dybh"] = RoomSign;
                                        frFRow["fymc"] = CostName;

                                        wzContent = wzContent + "期间:" + wzCombStateDate + "---" + wzCombEndDate;
                                        if (MeterSign != "")//表记
                                        {
                                            wzContent = wzContent + ";起数:" + CombStartNum;
                                            wzContent = wzContent + ";止数:" + CombEndNum;
                                            wzContent = wzContent + ";变比:" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");
                                            wzContent = wzContent + ";用量:" + (AppGlobal.StrToDec(CombEndNum) - AppGlobal.StrToDec(CombStartNum)).ToString();
                                            wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                        }
                                        else
                                        {
                                            string Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                            if (Num != "")
                                            {
                                                Num = Num + "㎡";
                                                wzContent = wzContent + ";面积:" + Num;
                                                wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                            }
                                        }

                                        frFRow["zy"] = wzContent;
                                        frFRow["je"] = deAmount2.ToString();
                                        frFRow["jmje"] = deAmount1.ToString();

                                        dtRep.Rows.Add(frFRow);
                                        dtRep.AcceptChanges();

                                        wzCombStateDate = "";
                                        wzCombEndDate = "";

                                        CombStartNum = "";
                                        CombEndNum = "";
                                        wzContent = "";
                                        deAmount2 = 0;
                                        deAmount1 = 0;
                                    }
                                }
                            }
                            else
                            {
                                // The keys differ from the next row, or this is the last row. The
                                // row joins any open run and the run is always written out. For
                                // example, with rows A, A, B: the first A stays pending, the
                                // second A sees B and writes A+A, and B wraps to row 0 and is
                                // written alone.
                                if (wzCombStateDate == "") { wzCombStateDate = wzStateDate; }
                                wzCombEndDate = wzEndDate;

                                deAmount2 += deWAMortAmount;
                                deAmount1 += deWaivMortAmount;

                                if (CombStartNum == "") { CombStartNum = StartNum; }
                                CombEndNum = EndNum;

                                DataRow frFRow = dtRep.NewRow();
                                frFRow["dybh"] = RoomSign;
                                frFRow["fymc"] = CostName;

                                wzContent = wzContent + "期间:" + wzCombStateDate + "---" + wzCombEndDate;
                                if (MeterSign != "")//表记
                                {
                                    wzContent = wzContent + ";起数:" + CombStartNum;
                                    wzContent = wzContent + ";止数:" + CombEndNum;
                                    wzContent = wzContent + ";变比:" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");
                                    wzContent = wzContent + ";用量:" + (AppGlobal.StrToDec(CombEndNum) - AppGlobal.StrToDec(CombStartNum)).ToString();
                                    wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                }
                                else
                                {
                                    string Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                    if (Num != "")
                                    {
                                        Num = Num + "㎡";
                                        wzContent = wzContent + ";面积:" + Num;
                                        wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                }

                                frFRow["zy"] = wzContent;
                                frFRow["je"] = deAmount2.ToString();
                                frFRow["jmje"] = deAmount1.ToString();
                                dtRep.Rows.Add(frFRow);
                                dtRep.AcceptChanges();

                                wzContent = "";
                                wzCombStateDate = "";
                                wzCombEndDate = "";

                                CombStartNum = "";
                                CombEndNum = "";
                                deAmount2 = 0;
                                deAmount1 = 0;
                            }
                        }
                        else
                        {

                            // Without merging, each fee row becomes one line with its own dates.
                            // Metered lines use the memo's Dosage directly instead of a value
                            // computed from the readings.
                            DataRow frFRow = dtRep.NewRow();
                            frFRow["dybh"] = RoomSign;
                            frFRow["fymc"] = CostName;

                            wzContent = wzContent + "期间:" + wzStateDate + "---" + wzEndDate;
                            if (MeterSign != "")//表记
                            {
                                wzContent = wzContent + ";起数:" + StartNum;
                                wzContent = wzContent + ";止数:" + EndNum;
                                wzContent = wzContent + ";变比:" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");
                                wzContent = wzContent + ";用量:" + Dosage;
                                wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                string Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (Num != "")
                                {
                                    Num = Num + "㎡";
                                    wzContent = wzContent + ";面积:" + Num;
                                    wzContent = wzContent + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                }
                            }

                            frFRow["zy"] = wzContent;
                            // Amounts come straight from this row, so a line's je and jmje match
                            // one fee record.
                            frFRow["je"] = deDueAmount.ToString();
                            frFRow["jmje"] = deWaivMortAmount.ToString();
                            dtRep.Rows.Add(frFRow);
                            dtRep.AcceptChanges();

                            wzContent = "";
                        }
                        // This must run once per row, so that the next pass's lookahead reads the
                        // row after the new current one.
                        i1++;
                    }
                }
                // Paging only runs when at least one charge line was produced. Otherwise nothing
                // is built or saved.
                if (dtRep.Rows.Count > 0)
                {
                    int i1 = 0;
                    // The page count is rounded up. For example, 13 lines give 13/6 = 2 with a
                    // remainder, so 3 pages.
                    if (dtRep.Rows.Count % 6 == 0)
                    {
                        i1 = dtRep.Rows.Count / 6;
                    }
                    else
                    {
                        i1 = dtRep.Rows.Count / 6 + 1;
                    }
                    // deTotalSF and deTotalJM add up across pages, tt is their difference, and
                    // deFullSF is the total of every line's je, used only in the save condition.
                    decimal deTotalSF = 0;
                    decimal deTotalJM = 0;
                    decimal tt = 0;
                    decimal deFullSF = 0;
                    // deFullSF is summed before any page is built, so every page, the first
                    // included, is tested against the same total. For example, je values of 100,
                    // 50 and 30 give 180.
                    foreach (DataRow drRep in dtRep.Rows)
                    {
                        deFullSF += AppGlobal.StrToDec(drRep["je"].ToString());
                    }
                    // Each pass builds one <ROW> fragment for six lines and may save it through
                    // InsertReportPayment.
                    for (int j = 0; j < i1; j++)
                    {
                        // This is the exclusive end index of the page. It is capped at the row
                        // count, so the last page may hold fewer than six lines.
                        int iTArow = (j + 1) * 6;
                        // iTAcol counts the slots filled on this page, from 1 to 6. It is the tag
                        // suffix and also marks where padding starts.
                        int iTAcol = 0;
                        // builder1 holds the page's data fragment and builder2 its image command.
                        // Both are new for each page, so no page text leaks into the next.
                        System.Text.StringBuilder builder1 = new System.Text.StringBuilder("");//模板行列填值
                        System.Text.StringBuilder builder2 = new System.Text.StringBuilder("");//图片行列添加
                        if (iTArow > dtRep.Rows.Count)
                        {
                            iTArow = dtRep.Rows.Count;
                        }


                        builder1.Append("<ROW>");

                        // The header uses the first fetched fee row. This block only runs when
                        // that table had rows, because dtRep is filled from it.
                        builder1.Append("<yqr>" + System.Security.SecurityElement.Escape(dtFees_Filter.Rows[0]["RoomSign"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees_Filter.Rows[0]["CustName"].ToString()) + ")</yqr>");
                        // The range printed in fyqj is the requested date range, formatted with
                        // year, month and day characters, not the periods of the individual lines.
                        builder1.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                        // K walks this page's slice from j*6 up to iTArow. For example, with 13
                        // lines, page 2 covers indexes 6 to 11 and page 3 covers index 12 alone.
                        for (int K = j * 6; K < iTArow; K++)
                        {
                            // The counter goes up before the tag is built, so slot numbers start
                            // at 1 and match the template's dybh1 through dybh6.
                            iTAcol++;
                            strItemTag = "dybh" + iTAcol.ToString();
                            // SecurityElement.Escape replaces the XML special characters in the
                            // room sign and the charge name before they go between the tags.
                            builder1.Append("<" + strItemTag + ">" + System.Security.SecurityElement.Escape(dtRep.Rows[K]["dybh"].ToString()) + "</" + strItemTag + ">");

                            strItemTag = "fymc" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + System.Security.SecurityElement.Escape(dtRep.Rows[K]["fymc"].ToString()) + "</" + strItemTag + ">");

                            strItemTag = "zy" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["zy"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "je" + iTAcol.ToString();
                            // je is written as stored, that is, the decimal text made when the
                            // line was built.
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["je"].ToString() + "</" + strItemTag + ">");

                            // The totals are never reset between pages, and only the last page
                            // prints the full total.
                            deTotalSF = deTotalSF + AppGlobal.StrToDec(dtRep.Rows[K]["je"].ToString());
                            deTotalJM = deTotalJM + AppGlobal.StrToDec(dtRep.Rows[K]["jmje"].ToString());
                        }

                        // This block only runs when dtRep has rows, so iIsNull is always 0 here.
                        if (dtRep.Rows.Count > 0)
                        {
                            iIsNull = 0;
                        }
                        else
                            iIsNull = 1;
                        // Unused slots on a page get empty tags, so the template always finds all
                        // six numbered sets.
                        for (int i2 = (iTAcol + 1); i2 <= 6; i2++)
                        {
                            strItemTag = "dybh" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "fymc" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "zy" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "je" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");


                        }

                        // This is the net payable, that is, the amount due minus the waived
                        // amount, taken from the running totals.
                        tt = deTotalSF - deTotalJM;
                        // Totals are printed only on the single page or on the last page. Earlier
                        // pages get empty total tags but still carry the content, community name
                        // and date.
                        if (i1 == 1)
                        {
                            //大写,小写
                            builder1.Append("<ysdx>" + deTotalSF.ToString() + "</ysdx>");
                            // Both tags of each pair get the same decimal text. No amount is
                            // spelled out in words here.
                            builder1.Append("<ysje>" + deTotalSF.ToString() + "</ysje>");

                            builder1.Append("<jmdx>" + deTotalJM.ToString() + "</jmdx>");
                            builder1.Append("<jmje>" + deTotalJM.ToString() + "</jmje>");

                            builder1.Append("<hjje>" + tt.ToString() + "</hjje>");
                            builder1.Append("<hjxxje>" + tt.ToString() + "</hjxxje>");

                            builder1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            builder1.Append("<xqmc>" + System.Security.SecurityElement.Escape(strXQMC) + "</xqmc>");
                            // ToShortDateString uses the current culture of the server, so the
                            // date's format depends on where the service runs.
                            builder1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // With several pages, only the page whose number equals the page count
                            // carries the totals, which by then cover every line.
                            if ((j + 1) == i1)
                            {
                                builder1.Append("<ysdx>" + deTotalSF.ToString() + "</ysdx>");
                                builder1.Append("<ysje>" + deTotalSF.ToString() + "</ysje>");

                                builder1.Append("<jmdx>" + deTotalJM.ToString() + "</jmdx>");
                                builder1.Append("<jmje>" + deTotalJM.ToString() + "</jmje>");

                                builder1.Append("<hjje>" + tt.ToString() + "</hjje>");
                                builder1.Append("<hjxxje>" + tt.ToString() + "</hjxxje>");

                                builder1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                                builder1.Append("<xqmc>" + System.Security.SecurityElement.Escape(strXQMC) + "</xqmc>");
                                builder1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Totals tags are left empty on earlier pages so the template
                                // still finds every field.
                                builder1.Append("<ysdx></ysdx>");
                                builder1.Append("<ysje></ysje>");

                                builder1.Append("<jmdx></jmdx>");
                                builder1.Append("<jmje></jmje>");

                                builder1.Append("<hjje></hjje>");
                                builder1.Append("<hjxxje></hjxxje>");

                                builder1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                                builder1.Append("<xqmc>" + System.Security.SecurityElement.Escape(strXQMC) + "</xqmc>");
                                builder1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                        }
                        builder1.Append("</ROW>");
                        // The image command repeats for each template row, with a row step of 21.
                        builder2.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 21 + "),2,\"../images/logo_qq01.gif\",401</COMMAND>");

                        dtFees_Filter.Dispose();

                        // A decimal's ToString is never empty, so in practice only strCompSymbol
                        // controls this check. A symbol outside the four cases saves nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")//比较逻辑关系不为空
                        {

                            // Each page is saved on its own, with report type 1, and only when the
                            // full amount-due total of the receipt meets the condition.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deFullSF != deAmount)
                                    {
                                        // The page goes out with report type 1 and the community
                                        // id parsed by StrToInt, together with the raw fee date
                                        // strings. For example, with deAmount 0 and ">", pages are
                                        // saved only when the full total is above 0.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    // For example, a full total of 180 with deAmount 180 is saved
                                    // under ">=" but not under ">".
                                    if (deFullSF >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deFullSF > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deFullSF == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // The notice branch keeps its own copies of the tag, flag and heading variables.
                // None are shared with the receipt branch.
                string strItemTag = "";
                int iIsNull;
                //费用
                string strMj = "";//行相同数据
                string strXQMC = strInscribeName;
                // Set from each metered or shared-usage row and printed in sfqj on every page. It
                // stays empty when no such row exists.
                string wzTQRMemo = "";
                // Collects the arrears list built from the summary query and is printed, escaped,
                // in qqqfsm on every page.
                string strOverException = "";
                // The notice line columns are fymc for the charge name, qj for the period text, qd
                // and zd for start and end values, yl for usage, ddj for price and je for the
                // amount.
                System.Data.DataTable dtRep = new System.Data.DataTable();//费用数据
                dtRep.Columns.Add("fymc", typeof(string));
                dtRep.Columns.Add("qj", typeof(string));
                dtRep.Columns.Add("qd", typeof(string));

                dtRep.Columns.Add("zd", typeof(string));
                dtRep.Columns.Add("yl", typeof(string));
                dtRep.Columns.Add("ddj", typeof(string));
                dtRep.Columns.Add("je", typeof(string));

                //往来数据
                string sqlWhere = " and IsCharge = 0 ";
                // The customer, room, unpaid, IsPrec, IsProperty and cost-id conditions are the
                // same as in the receipt branch.
                sqlWhere = sqlWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
                sqlWhere = sqlWhere + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sqlWhere += " and DebtsAmount > 0 ";
                sqlWhere += "  and isnull(IsPrec,0) = 0  ";//把优惠前往来排除
                if (IsProperty != "2")
                {
                    sqlWhere = sqlWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    sqlWhere = sqlWhere + " and CostID in ( " + FilterIdList(strCostIDs) + ")";

                }
               // The date condition is kept in its own parentheses because type 2 adds an OR.
               // Without the brackets, the OR would bypass all the earlier filters.
               string strFeesDueDate = "AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";

                if (iFeesDueDateType == 2)
                {
                    // With type 2 the clause becomes "AccountsDueDate between 'a' and 'b' or
                    // NewAccountsDuedate between 'a' and 'b'", so a row due in range by either
                    // date is included.
                    strFeesDueDate = strFeesDueDate + " or NewAccountsDuedate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "' ";
                }
      
                // The clause is wrapped in parentheses here. This keeps the OR inside it and
                // leaves the earlier conditions binding.
                sqlWhere = sqlWhere + " and (" + strFeesDueDate + ")";
          

                TWBusinRule BusinRule = new TWBusinRule(LoginSQLConnStr);
                DataTable dtFees_Filter = BusinRule.HSPR_ContributionsFees_Filter(sqlWhere);
                if (dtFees_Filter.Rows.Count > 0)
                {
                    string CostName = "";
                    string FeesDueDate = "";
                    string wzStateDate = "";
                    string wzEndDate = "";
                    string RoomSign = "";
                    string StanMemo = "";
                    long lCostID = 0;
                    long lCustID = 0;
                    long lRoomID = 0;
                    long lHandID = 0;
                    string MeterSign = "";
                    string FeesMemo = "";
                    string wzContent = "";
                    decimal deDueAmount;
                    decimal deQJSF = 0;

                    int dr = dtFees_Filter.Rows.Count;

                    // The notice does no merging. Each fee row becomes exactly one line, in the
                    // order the query returns it.
                    foreach (DataRow dw1 in dtFees_Filter.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dw1["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(dw1["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(dw1["RoomID"].ToString());
                        RoomSign = dw1["RoomSign"].ToString();
                        StanMemo = dw1["StanMemo"].ToString();
                        MeterSign = dw1["MeterSign"].ToString();
                        lHandID = AppGlobal.StrToLong(dw1["HandID"].ToString());
                        FeesMemo = dw1["FeesMemo"].ToString();
                        CostName = dw1["CostName"].ToString();
                        FeesDueDate = dw1["FeesDueDate"].ToString();
                        wzStateDate = AppGlobal.StrDateToDate(dw1["FeesStateDate"].ToString());
                        wzEndDate = AppGlobal.StrDateToDate(dw1["FeesEndDate"].ToString());
                        if (FeesDueDate != "")
                        {
                            // Only the latest row's due month is kept here.
                            wzContent = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                        }
                        deDueAmount = AppGlobal.StrToDec(dw1["DueAmount"].ToString());
                        // deQJSF adds up the due amounts here as well. The printed totals come
                        // from the je column instead.
                        deQJSF += deDueAmount;
                        DataRow frFRow = dtRep.NewRow();
                        // The line's charge name comes from the fee row's CostName. It is escaped
                        // only when printed.
                        frFRow["fymc"] = CostName;

                        // When the period covers more than one month, it is printed as two-digit
                        // year and month on each side, e.g. "24.1-24.3". Otherwise it is printed
                        // as year and month, e.g. "24年3月", where the month is taken from the end
                        // date.
                        if (AppGlobal.CompDateMonth(wzStateDate, wzEndDate) > 0)
                        {
                            // Substring(2, 2) keeps the last two digits of a four-digit year, so
                            // 2024 becomes "24". Months are not zero-padded, giving "24.1" rather
                            // than "24.01".
                            frFRow["qj"] = AppGlobal.StrToDate(wzStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(wzStateDate).Month.ToString() + "-" +
                             AppGlobal.StrToDate(wzEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(wzEndDate).Month.ToString();
                        }
                        else
                        {
                            // For example, a period from 2024-03-01 to 2024-03-31 prints "24年3月",
                            // using the start year and the end month.
                            frFRow["qj"] = AppGlobal.StrToDate(wzStateDate).Year.ToString().Substring(2, 2) + "年"
                                                + AppGlobal.StrToDate(wzEndDate).Month.ToString() + "月";
                        }
                        // Metered rows show their readings. Rows whose memo holds ShareDosage show
                        // only the shared usage. All other rows show their dates in the reading
                        // columns.
                        if (MeterSign != "")
                        {
                            // Metered lines take their start reading, end reading, usage and price
                            // from the row's StanMemo.
                            frFRow["qd"] = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");//起数
                            frFRow["zd"] = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");//止数
                            frFRow["yl"] = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");//用量
                            frFRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");//单价
                            // The water-period note is overwritten for each metered row, so the
                            // last one wins.
                            wzTQRMemo = " 3、水费所属日期为：" + AppGlobal.StrToDate(wzStateDate) + "至" + AppGlobal.StrToDate(wzEndDate);
                        }
                        else if (dw1["StanMemo"].ToString().IndexOf("ShareDosage") > -1)
                        {
                            frFRow["qd"] = "";//起数
                            frFRow["zd"] = "";//止数
                            frFRow["yl"] = AppGlobal.GetStanMemoValue(StanMemo, "ShareDosage");//用量
                            frFRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");//单价
                            wzTQRMemo = " 3、水费所属日期为：" + AppGlobal.StrToDate(wzStateDate) + "至" + AppGlobal.StrToDate(wzEndDate);
                        }
                        else
                        {
                            // Without a meter, the reading columns carry the period's start and
                            // end dates instead.
                            frFRow["qd"] = wzStateDate;
                            frFRow["zd"] = wzEndDate;
                            string Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (Num != "")
                            {
                                Num = Num + "㎡";
                                // The area is overwritten for each row that has a Num value, so
                                // the last such row fills the shared mj tag.
                                strMj = Num;
                            }

                            frFRow["yl"] = "";

                            // The price column uses the memo's StanAmount for these rows, while
                            // metered rows use Price.
                            frFRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");//单价
                        }
                        // je is taken from the raw DueAmount text, not the parsed decimal.
                        frFRow["je"] = dw1["DueAmount"].ToString();
                        dtRep.Rows.Add(frFRow);
                        dtRep.AcceptChanges();
                    }
                }

                // The arrears filter repeats the customer, room, unpaid, IsPrec and cost-id
                // conditions, but it looks only before the range.
                string sqlWhere_Fees = " and IsCharge = 0 ";
                sqlWhere_Fees = sqlWhere_Fees + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + "";
                sqlWhere_Fees = sqlWhere_Fees + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                sqlWhere_Fees += " and DebtsAmount > 0 ";
                // Arrears are unpaid rows due before the range start. Unlike the main query, this
                // one has no IsProperty filter.
                sqlWhere_Fees = sqlWhere_Fees + " and AccountsDueDate < '" + EscapeSqlText(FeesStateDate) + "' ";
                sqlWhere_Fees += "  and isnull(IsPrec,0) = 0  ";//把优惠前往来排除
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    sqlWhere_Fees = sqlWhere_Fees + " and CostID in ( " + FilterIdList(strCostIDs) + ")";
                }
                BusinRule = new TWBusinRule(LoginSQLConnStr);
                // The summary rows must carry CostName and DueAmount. Both are used below for the
                // arrears text and its sum.
                DataTable dtFees_Filter_Sum = BusinRule.HSPR_Fees_Summary_Filter(sqlWhere_Fees);

                // deQCSF is the total of prior arrears. It is added to the current total only on
                // the page that prints totals.
                decimal deQCSF = 0;
                if (dtFees_Filter_Sum.Rows.Count > 0)
                {
                    for (int i = 0; i < dtFees_Filter_Sum.Rows.Count; i++)
                    {
                        // Each arrears entry is listed as "CostName:amount元," with a comma after
                        // every entry, including the last.
                        strOverException = strOverException + dtFees_Filter_Sum.Rows[i]["CostName"] + ":" + dtFees_Filter_Sum.Rows[i]["DueAmount"] + "元,";
                        // For example, summary rows A with 100 and B with 20 give "A:100元,B:20元,"
                        // and a deQCSF of 120.
                        deQCSF = deQCSF + AppGlobal.StrToDec(dtFees_Filter_Sum.Rows[i]["DueAmount"].ToString());
                    }
                }
                if (dtRep.Rows.Count > 0)
                {
                    // For example, 8 lines give 2 pages and 9 lines give 3.
                    int i1 = 0;
                    // Notice pages hold four lines each, rounded up. For example, 9 lines give 3
                    // pages.
                    if (dtRep.Rows.Count % 4 == 0)
                    {
                        i1 = dtRep.Rows.Count / 4;
                    }
                    else
                    {
                        i1 = dtRep.Rows.Count / 4 + 1;
                    }
                    // deTotalSF grows page by page, while deFullSF is the sum of all je values and
                    // drives only the save condition.
                    decimal deTotalSF = 0;
                    decimal deFullSF = 0;
                    foreach (DataRow drRep in dtRep.Rows)
                    {
                        deFullSF += AppGlobal.StrToDec(drRep["je"].ToString());
                    }

                    for (int j = 0; j < i1; j++)
                    {
                        // The exclusive end of this page's slice, capped just below at the line
                        // count.
                        int iTArow = (j + 1) * 4; //行
                        int iTAcol = 0;
                        System.Text.StringBuilder builder1 = new System.Text.StringBuilder("");
                        System.Text.StringBuilder builder2 = new System.Text.StringBuilder("");
                        if (iTArow > dtRep.Rows.Count)
                        {
                            iTArow = dtRep.Rows.Count;
                        }


                        builder1.Append("<ROW>");
                        //*********公共参数*********
                        builder1.Append("<mj>" + strMj + "</mj>");
                        builder1.Append("<dybh>" + System.Security.SecurityElement.Escape(dtFees_Filter.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                        // The notice date is always the 25th of the current month.
                        builder1.Append("<tzsj>" + System.DateTime.Now.Year + "年" + System.DateTime.Now.Month + "月" + 25 + "日</tzsj>");
                        // The print date uses ToShortDateString, so it follows the server's
                        // current culture.
                        builder1.Append("<dyrq>" + System.DateTime.Now.ToShortDateString() + "</dyrq>");
                        // For example, with 9 lines, page 3 (j = 2) covers index 8 only, and slots
                        // 2 to 4 are padded.
                        for (int K = j * 4; K < iTArow; K++)
                        {
                            iTAcol++;
                            strItemTag = "fymc" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + System.Security.SecurityElement.Escape(dtRep.Rows[K]["fymc"].ToString()) + "</" + strItemTag + ">");

                            strItemTag = "qj" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["qj"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "qd" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["qd"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "zd" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["zd"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "yl" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["yl"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "dj" + iTAcol.ToString();
                            // The dj tag is filled from the ddj column.
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["ddj"].ToString() + "</" + strItemTag + ">");

                            strItemTag = "je" + iTAcol.ToString();
                            builder1.Append("<" + strItemTag + ">" + dtRep.Rows[K]["je"].ToString() + "</" + strItemTag + ">");


                            // Just as on receipts, this total runs across pages, and only the
                            // last page prints it.
                            deTotalSF = deTotalSF + AppGlobal.StrToDec(dtRep.Rows[K]["je"].ToString());
                        }

                        // This block runs only when dtRep has rows, so iIsNull is 0 on every
                        // notice page.
                        if (dtRep.Rows.Count > 0)
                        {
                            iIsNull = 0;
                        }
                        else
                            iIsNull = 1;

                        // Padding also writes bz tags, which filled slots do not get.
                        for (int i2 = (iTAcol + 1); i2 <= 4; i2++)
                        {
                            strItemTag = "fymc" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "qj" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "qd" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "zd" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "yl" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "dj" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "je" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                            strItemTag = "bz" + i2.ToString();
                            builder1.Append("<" + strItemTag + "></" + strItemTag + ">");

                        }


                        //合计需收款  上期费用+本期费用
                        if (i1 == 1)
                        {
                            //本期应缴
                            builder1.Append("<bqyj>" + deTotalSF + "</bqyj>");

                            //上期欠费
                            builder1.Append("<qqqf>" + deQCSF + "</qqqf>");
                            decimal tt;
                            tt = 0;

                            // For example, a current total of 300 and prior arrears of 120 give
                            // 420 in both amount tags.
                            tt = deTotalSF + deQCSF;//上期欠费和本期应缴的合计
                            builder1.Append("<dxje>" + tt.ToString() + "</dxje>");
                            builder1.Append("<xxje>" + tt.ToString() + "</xxje>");
                        }
                        else
                        {
                            if ((j + 1) == i1)
                            {
                                //本期应缴
                                builder1.Append("<bqyj>" + deTotalSF + "</bqyj>");

                                //上期欠费
                                builder1.Append("<qqqf>" + deQCSF + "</qqqf>");

                                decimal tt;
                                tt = 0;

                                tt = deTotalSF + deQCSF;//上期欠费和本期应缴的合计
                                builder1.Append("<dxje>" + tt.ToString() + "</dxje>");
                                builder1.Append("<xxje>" + tt.ToString() + "</xxje>");
                            }
                            else
                            {
                                // Earlier pages get empty amount tags so the template fields exist
                                // on every page.
                                builder1.Append("<bqyj></bqyj>");

                                builder1.Append("<qqqf></qqqf>");

                                builder1.Append("<dxje></dxje>");
                                builder1.Append("<xxje></xxje>");
                            }
                        }

                        //上期欠费说明
                        builder1.Append("<sfqj>" + wzTQRMemo + "</sfqj>");
                        // Unlike sfqj, the arrears text is escaped before it goes into the
                        // fragment.
                        builder1.Append("<qqqfsm>" + System.Security.SecurityElement.Escape(strOverException) + "</qqqfsm>");

                        //表记
                        builder1.Append("<sb1></sb1>");
                        builder1.Append("<sb2></sb2>");
                        builder1.Append("<sb3></sb3>");
                        builder1.Append("<gqb></gqb>");

                        // The meter reading period comes from the separate meter dates, not from
                        // the fee range.
                        string strCBRQ = AppGlobal.StrToDate(MeterStartDate).ToShortDateString() + "至" + AppGlobal.StrToDate(MeterEndDate).ToShortDateString();
                        // The meter period text is built from MeterStartDate and MeterEndDate
                        // through StrToDate and short date formatting.
                        builder1.Append("<cbsj>" + strCBRQ + "</cbsj>");

                        // The room's meter readings are queried again for each page, with the same
                        // community, room and meter dates every time.
                        DataTable dtMeterResult = BusinRule.Report_PaymentMeterResult_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strRoomID), MeterStartDate, MeterEndDate);
                        if (dtMeterResult.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtMeterResult.Rows.Count; i++)
                            {
                                // Each reading row becomes one text with its start, end and usage,
                                // which goes into the slot that matches its meter sign.
                                string ss = "起数:" + dtMeterResult.Rows[i]["StartDegree"].ToString() + ";止数:" + dtMeterResult.Rows[i]["EndDegree"].ToString() + ";用量:" + dtMeterResult.Rows[i]["Dosage"].ToString() + "";
                                // Each of the three fixed sign values fills its own slot. Other
                                // meter signs are not printed.
                                if (dtMeterResult.Rows[i]["MeterSign"].ToString() == "1001")
                                {
                                    builder1.Append("<sb1>" + ss + "</sb1>");
                                }
                                if (dtMeterResult.Rows[i]["MeterSign"].ToString() == "1002")
                                {
                                    builder1.Append("<sb2>" + ss + "</sb2>");
                                }
                                if (dtMeterResult.Rows[i]["MeterSign"].ToString() == "1003")
                                {
                                    builder1.Append("<sb3>" + ss + "</sb3>");
                                }
                            }
                        }

                        // The shared meter query also runs for each page, with the same arguments
                        // as the room's own readings.
                        DataTable dtPubicMeterResult = BusinRule.Report_PaymentPubicMeterResult_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strRoomID), MeterStartDate, MeterEndDate);
                        // Shared meter data is printed only when the room also has its own
                        // readings, and only the first row is used.
                        if (dtMeterResult.Rows.Count > 0 && dtPubicMeterResult.Rows.Count > 0)
                        {
                            string ss = "起数:" + dtPubicMeterResult.Rows[0]["StartDegree"].ToString() + ";止数:" + dtPubicMeterResult.Rows[0]["EndDegree"].ToString() + ";分摊用量:" + dtPubicMeterResult.Rows[0]["ShareDosage"].ToString() + "";
                            builder1.Append("<gqb>" + ss + "</gqb>");
                        }

                        builder1.Append("</ROW>");

                        // This Dispose call runs once per page, after the page's header has read
                        // dtFees_Filter.
                        dtFees_Filter.Dispose();

                        // This image command is for the notice layout, with a row step of 23.
                        builder2.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 23 + "),2,\"../images/logo_garmeren.bmp\",402</COMMAND>");

                        // The save check matches the receipt branch. Only a strCompSymbol of "<>",
                        // ">=", ">" or "=" can lead to a save.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")//比较逻辑关系不为空
                        {

                            // Notice pages are saved with report type 2, using the same
                            // amount condition on the full total.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deFullSF != deAmount)
                                    {
                                        // The page goes out with report type 2. Apart from that,
                                        // the arguments are the same as for receipts. For example,
                                        // a full total of 300 and deAmount 0 with "<>" are saved.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 2, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deFullSF >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 2, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deFullSF > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 2, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deFullSF == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder1.ToString(), builder2.ToString(), iIsNull, 2, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Shared by both branches for each CostID IN list. For example, "5, 7;9" becomes "5,79",
        /// because the semicolon is dropped and its neighbours join.
        /// </summary>
        private static string FilterIdList(string value)
        {
            // Every character except digits and commas is removed, and null becomes empty. If the
            // value has no digits left, the IN list is empty.
            return Regex.Replace(value ?? "", "[^0-9,]", "");
        }
    }
}
