/*
 * Builds payment-notice report content for one customer's room and stores it through
 * InsertReportPayment. Each method builds a chain of "and" predicates (unpaid, DebtsAmount above
 * 0, IsPrec null or 0, the customer and room, optional IsProperty and cost filters, and a due-date
 * range) and passes it to TWBusinRule to fetch fee rows. CrePaymentRepName_CustName_JKMY turns the
 * rows into one summary <ROW> with the total debt. CrePaymentRepName_Room1295 turns them into
 * detail lines, optionally merging consecutive periods of the same charge, and splits the lines
 * into pages of seven with arrears and balance totals on the last page. Both methods store content
 * only when the total passes the comparison given by strCompSymbol and deAmount.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using System.Security.Cryptography;
using System.Text;
using System.Net.Sockets;
using DBComTables.Charges;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod: RepRecInterFace
    {
        /// <summary>
        /// Produces a single summary row for one customer and room. The first fee row supplies the
        /// name, room sign and start date, the last row supplies the end date, and the first
        /// non-empty Num and StanAmount memo values fill the area and price elements. All
        /// DebtsAmount values are summed into the amount. When the filter returns no rows, nothing
        /// is built or stored.
        /// </summary>
        public void CrePaymentRepName_CustName_JKMY(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // sbParament gathers the one <ROW> element that InsertReportPayment receives as the
            // report content.
            System.Text.StringBuilder sbParament = new System.Text.StringBuilder("");
            System.Text.StringBuilder sbYL = new System.Text.StringBuilder("");

            // "" means not found yet, so BegNum and AmountSum take the first non-empty Num and
            // StanAmount values. A row whose memo lacks the key lets a later row fill the value.
            string BegNum = "";
            string AmountSum = "";
            decimal deDueAmount = 0;
            decimal deSurAmount = 0;
            decimal deDueSumAmount = 0;

            TWBusinRule BusinRule = new TWBusinRule(LoginSQLConnStr);

            // Every fragment starts with "and", so the finished string is a chain of extra
            // predicates passed as one argument to HSPR_ContributionsFees_Filter.
            string strCondition;
            strCondition = " and IsCharge = 0 ";    //欠费
            // The IDs pass through StrToLong and back to text, so a number is what reaches the
            // SQL; "15" becomes "CustID = 15".
            strCondition += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";    //用户
            strCondition += " and DebtsAmount > 0 ";          //过账金额大于0
            strCondition += "  and isnull(IsPrec,0) = 0  ";        //预收计提


            // An IsProperty of "2" adds no IsProperty predicate. Any other value is converted to
            // an integer and compared, with a NULL column counted as 0.
            if (IsProperty != "2")
            {
                strCondition += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " "; //公物业
            }
            // The cost predicate is added only when strCostIDs has text. ToSqlIdList supplies the
            // contents of the IN list.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strCondition += " and CostID in ( " + ToSqlIdList(strCostIDs) + ")"; //费用
            }

            //应收日期查询
            string FeeDueDate;
            // Both range ends are quoted after EscapeSqlText. BETWEEN includes both ends, so a row
            // due exactly on FeesEndDate still matches.
            FeeDueDate = "AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";
            // With type 2, a row also qualifies when NewAccountsDuedate falls in the range, even
            // if AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                FeeDueDate = FeeDueDate + " or NewAccountsDuedate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "' ";
            }
            // The parentheses keep the OR from type 2 inside one predicate. Without them, "... and
            // A or B" would match any row satisfying B, whatever its customer or room.
            strCondition = strCondition + " and (" + FeeDueDate + ")";


            DataTable dt;

            dt = BusinRule.HSPR_ContributionsFees_Filter(strCondition);    //欠费

            if (dt.Rows.Count > 0)
            {
                sbParament.Append("<ROW>");
                // The name and room sign pass through SecurityElement.Escape, so characters such
                // as < or & cannot break the markup.
                sbParament.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                // The period runs from the first row's FeesStateDate to the last row's
                // FeesEndDate, so it depends on the order in which the filter returns rows.
                sbParament.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesStateDate"].ToString()).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesEndDate"].ToString()).ToString("yyyy年MM月dd日") + "</fyqj>");

                // Each pass adds the row's DebtsAmount to the total. deSurAmount is set to 0 on
                // every pass and changed nowhere else, so znj prints 0.
                foreach (DataRow dr in dt.Rows)
                {
                    if (BegNum == "")
                    {
                        BegNum = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "Num");
                    }
                    if (AmountSum == "")
                    {
                        AmountSum = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "StanAmount");
                    }

                    // Rows with DebtsAmount 120.50 and 80 give a total of 200.50, which qfje
                    // prints.
                    deDueSumAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    deSurAmount = 0;
                    deDueAmount = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                // Each decimal is concatenated with its default ToString, so it keeps its scale
                // and is not rounded.
                sbParament.Append("<qfje>人民币" + deDueSumAmount + "元</qfje>");
                sbParament.Append("<jzmj>" + BegNum + "㎡</jzmj>");
                sbParament.Append("<dj>" + AmountSum + "</dj>");
                sbParament.Append("<znj>" + deSurAmount + "</znj>");
                // jzsj shows the caller's FeesEndDate, not a row date. nyr is the current server
                // date.
                sbParament.Append("<jzsj>" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</jzsj>");
                sbParament.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sbParament.Append("</ROW>");

                #region 判断报表金额

                // Content is stored only when strCompSymbol is one of the four listed operators
                // and the total passes it against deAmount. Any other symbol stores nothing. With
                // ">=" and deAmount 100, a total of 200.50 is stored and a total of 50 is not.
                if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                {
                    switch (strCompSymbol)
                    {
                        case "<>": if (deDueSumAmount != deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbParament.ToString(), sbYL.ToString(), 0, 1, UseRepID, LoginSQLConnStr); } break;
                        case ">=": if (deDueSumAmount >= deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbParament.ToString(), sbYL.ToString(), 0, 1, UseRepID, LoginSQLConnStr); } break;
                        case ">": if (deDueSumAmount > deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbParament.ToString(), sbYL.ToString(), 0, 1, UseRepID, LoginSQLConnStr); } break;
                        case "=": if (deDueSumAmount == deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbParament.ToString(), sbYL.ToString(), 0, 1, UseRepID, LoginSQLConnStr); } break;
                    }

                }
                #endregion
            }
        }


        /// <summary>
        /// Lists each unpaid fee as a detail line and pages the lines seven at a time. With
        /// strIsComb "1", consecutive rows that have the same key and adjoining periods merge into
        /// one line with a summed amount. It then adds the DueAmount of arrears due before
        /// FeesStateDate. Each page is stored as its own record when the grand total of all lines
        /// passes the comparison.
        /// </summary>
        public void CrePaymentRepName_Room1295(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // iIsEmpty is passed to InsertReportPayment with each page. strRoomOther, taken from
            // strInscribeName, is printed in the xqmc element.
            Int32 iIsEmpty = 0;
            String strDataFiled = "";
            decimal deHisAmount = 0;
            String strRoomOther = strInscribeName;

            // TmpCostDt holds the detail lines as strings before paging. qd and zd hold the
            // StartDegree and EndDegree values when MeterSign is set, and the period dates
            // otherwise. yl holds the quantity, ddj the unit price and je the amount.
            DataTable TmpCostDt = new DataTable();
            TmpCostDt.Columns.Add("fymc", typeof(string));
            TmpCostDt.Columns.Add("qj", typeof(string));
            TmpCostDt.Columns.Add("qd", typeof(string));
            TmpCostDt.Columns.Add("zd", typeof(string));
            TmpCostDt.Columns.Add("yl", typeof(string));
            TmpCostDt.Columns.Add("ddj", typeof(string));
            TmpCostDt.Columns.Add("je", typeof(string));


            string strCondition;
            strCondition = " and IsCharge = 0 ";    //欠费
            strCondition += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";    //用户
            strCondition += " and DebtsAmount > 0 ";          //过账金额大于0
            strCondition += "  and isnull(IsPrec,0) = 0  ";        //预收计提

            if (IsProperty != "2")
            {
                strCondition += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " "; //公物业
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strCondition += " and CostID in ( " + ToSqlIdList(strCostIDs) + ")"; //费用
            }

            //应收日期查询
            string FeeDueDate;
            FeeDueDate = "AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";
            if (iFeesDueDateType == 2)
            {
                FeeDueDate = FeeDueDate + " or NewAccountsDuedate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "' ";
            }
            strCondition = strCondition + " and (" + FeeDueDate + ")";


            DataTable dt;

            // dt stays in use after this block, because every page reads the RoomSign of its first
            // row. Pages exist only when TmpCostDt has lines, and lines come only from rows of dt.
            dt = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strCondition);    //欠费

            if (dt.Rows.Count > 0)
            {
                string strCostName;
                string strStanMemo;
                string strFeesDueDate;
                string strFeesStartDate;
                string strFeesEndDate;
                String strStartDegre;
                String strEndDegre;
                String strDosage;
                string strMeterSign;
                string strRowSign;
                Int64 CostID;
                Int64 CustID;
                Int64 RoomID;
                Int64 HandID;
                Int64 IncidentID;
                Int64 LeaseContID;
                Int64 ContID;

                decimal deStanAmount = 0;
                decimal deDueAmount;
                decimal deDueSumAmount = 0;

                decimal deStanAmounttotal = 0;
                decimal deStanAmounttotalsum = 0;
                string strFeesStartDate1 = "";
                string strFeesEndDate1 = "";
                string strStartDegre1 = "";
                string strEndDegre1 = "";
                string strFeesDueMonth;

                DataRow drNew;
                Int32 iDrpCount = dt.Rows.Count;
                // A single row has nothing to merge with, so merging is turned off and the row
                // goes through the plain path at the end of the loop.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // The Tmp...1 variables hold the next row's key fields, which are compared with
                // the current row to decide whether a run continues.
                Int64 TmpCostID1 = 0;
                Int64 tmCustID1 = 0;
                Int64 TmpRoomID1 = 0;
                Int64 tmHandID1 = 0;
                string TmpMeterSign1 = "";
                Int64 TmpIncidentID1 = 0;
                Int64 TmpLeaseContID1 = 0;
                Int64 TmpContID1 = 0;
                decimal TmpPerStanAmount1 = 0;

                string tmpFeesStartDate1 = "";
                string tmpFeesEndDate1 = "";

                // Index is the position of dr in dt. It is used to find the row that follows it.
                Int32 Index = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    // PerStanAmount is part of the match key, so two rows of the same charge at
                    // different rates never merge.
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();
                    strStanMemo = dr["StanMemo"].ToString();
                    strRowSign = dr["FeesMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    // StrDateToDate yields text that goes straight into the qj, qd and zd strings.
                    // Comparisons parse that text again with StrToDate.
                    strFeesStartDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    strStartDegre = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegre = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    if (strFeesDueDate != "")
                    {
                        strFeesDueMonth = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    // This method adds DueAmount, not DebtsAmount as the summary method does.
                    // deStanAmounttotal is the current row's amount, and deStanAmounttotalsum
                    // collects the amounts of the open run.
                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deDueSumAmount = deDueSumAmount + deDueAmount;
                    deStanAmounttotal = deDueAmount;

                    // The accumulators strFeesStartDate1, strFeesEndDate1, strStartDegre1,
                    // strEndDegre1 and deStanAmounttotalsum keep the first start, latest end and
                    // summed amount of the open run. A line is written, and the accumulators are
                    // cleared, when the next row breaks the run.
                    if (strIsComb == "1")
                    {
                        //检查一下是否合并下一个缴费期间
                        int NextIndex = Index + 1;
                        // The last row looks at row 0, but never continues into it, so the last
                        // row is always written out.
                        if (NextIndex >= iDrpCount)
                        {
                            NextIndex = 0;
                        }
                        DataRow drtmp = dt.Rows[NextIndex];
                        TmpCostID1 = AppGlobal.StrToLong(drtmp["CostID"].ToString());
                        tmCustID1 = AppGlobal.StrToLong(drtmp["CustID"].ToString());
                        TmpRoomID1 = AppGlobal.StrToLong(drtmp["RoomID"].ToString());
                        tmHandID1 = AppGlobal.StrToLong(drtmp["HandID"].ToString());
                        TmpIncidentID1 = AppGlobal.StrToLong(drtmp["IncidentID"].ToString());
                        TmpLeaseContID1 = AppGlobal.StrToLong(drtmp["LeaseContID"].ToString());
                        TmpContID1 = AppGlobal.StrToLong(drtmp["ContID"].ToString());
                        TmpPerStanAmount1 = AppGlobal.StrToDec(drtmp["PerStanAmount"].ToString());
                        TmpMeterSign1 = drtmp["MeterSign"].ToString();
                        tmpFeesStartDate1 = AppGlobal.StrDateToDate(drtmp["FeesStateDate"].ToString());
                        tmpFeesEndDate1 = AppGlobal.StrDateToDate(drtmp["FeesEndDate"].ToString());

                        // A run continues only if the next row matches on CostID, CustID, RoomID,
                        // HandID, MeterSign, IncidentID, LeaseContID, ContID and PerStanAmount.
                        if (TmpCostID1 == CostID && tmCustID1 == CustID && TmpRoomID1 == RoomID && tmHandID1 == HandID && (TmpMeterSign1 == strMeterSign) &&
                          TmpIncidentID1 == IncidentID && TmpLeaseContID1 == LeaseContID && TmpContID1 == ContID && TmpPerStanAmount1 == deStanAmount)
                        {
                            // Rows without a meter sign are handled here. The metered branch below
                            // takes the same steps.
                            if (strMeterSign == "")//抛费用判断与下一个是否是连续期间 
                            {
                                // Periods adjoin when the next row starts on the day this row ends
                                // or on the day after; any larger gap closes the run. The
                                // NextIndex != 0 test stops the last row from joining the wrapped
                                // first row.
                                if (NextIndex != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(tmpFeesStartDate1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(tmpFeesStartDate1)))
                                {
                                    // Only the first row of a run sets the start date and start
                                    // reading. Each later row moves the end forward.
                                    if (strFeesStartDate1 == "")
                                    {
                                        strFeesStartDate1 = strFeesStartDate;
                                    }
                                    strFeesEndDate1 = strFeesEndDate;
                                    if (strStartDegre1 == "")
                                    {
                                        strStartDegre1 = strStartDegre;
                                    }
                                    strEndDegre1 = strEndDegre;
                                    // The run is still open, so no line is written yet. The row's
                                    // amount waits in deStanAmounttotalsum.
                                    deStanAmounttotalsum = deStanAmounttotalsum + deStanAmounttotal;
                                }
                                else
                                {

                                    // The next row matches but does not adjoin, so this row is
                                    // added and the run is closed into one line.
                                    if (strFeesStartDate1 == "")
                                    {
                                        strFeesStartDate1 = strFeesStartDate;
                                    }
                                    strFeesEndDate1 = strFeesEndDate;
                                    if (strStartDegre1 == "")
                                    {
                                        strStartDegre1 = strStartDegre;
                                    }
                                    strEndDegre1 = strEndDegre;

                                    deStanAmounttotalsum = deStanAmounttotalsum + deStanAmounttotal;


                                    drNew = TmpCostDt.NewRow();
                                    drNew["fymc"] = strCostName;
                                    drNew["qj"] = strFeesStartDate1 + "--" + strFeesEndDate1;
                                    if (strMeterSign != "")
                                    {
                                        drNew["qd"] = strStartDegre1;
                                        drNew["zd"] = strEndDegre1;
                                        // The quantity is the run's last end reading minus its
                                        // first start reading; for example, 1200 to 1250 gives 50.
                                        drNew["yl"] = (AppGlobal.StrToDec(strEndDegre1) - AppGlobal.StrToDec(strStartDegre1)).ToString();
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                                    }
                                    else
                                    {
                                        drNew["qd"] = strFeesStartDate1;
                                        drNew["zd"] = strFeesEndDate1;
                                        // A non-empty Num gets ㎡ appended, except when strCommID
                                        // is "100022", where yl is left blank. If Num is empty, yl
                                        // is never set here and the DBNull value prints as an
                                        // empty string.
                                        string AmountSum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (AmountSum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                AmountSum = AmountSum + "㎡";
                                                drNew["yl"] = AmountSum;
                                            }
                                            else
                                            {
                                                drNew["yl"] = "";
                                            }
                                        }


                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    // je is the amount of the whole run; three merged rows of 100
                                    // each print 300.
                                    drNew["je"] = deStanAmounttotalsum.ToString();
                                    TmpCostDt.Rows.Add(drNew);
                                    TmpCostDt.AcceptChanges();

                                    // Clearing the accumulators makes the next row start a new
                                    // run.
                                    strFeesStartDate1 = "";
                                    strFeesEndDate1 = "";
                                    strStartDegre1 = "";
                                    strEndDegre1 = "";
                                    deStanAmounttotalsum = 0;
                                }
                            }
                            else
                            {
                                // Metered rows follow the same adjoining-period rule. The line
                                // spans from the first row's start reading to the last row's end
                                // reading.
                                if (NextIndex != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(tmpFeesStartDate1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(tmpFeesStartDate1)))
                                {
                                    if (strFeesStartDate1 == "")
                                    {
                                        strFeesStartDate1 = strFeesStartDate;
                                    }
                                    strFeesEndDate1 = strFeesEndDate;
                                    if (strStartDegre1 == "")
                                    {
                                        strStartDegre1 = strStartDegre;
                                    }
                                    strEndDegre1 = strEndDegre;
                                    deStanAmounttotalsum = deStanAmounttotalsum + deStanAmounttotal;
                                }
                                else
                                {
                                    if (strFeesStartDate1 == "")
                                    {
                                        strFeesStartDate1 = strFeesStartDate;
                                    }
                                    strFeesEndDate1 = strFeesEndDate;
                                    if (strStartDegre1 == "")
                                    {
                                        strStartDegre1 = strStartDegre;
                                    }
                                    strEndDegre1 = strEndDegre;

                                    deStanAmounttotalsum = deStanAmounttotalsum + deStanAmounttotal;



                                    drNew = TmpCostDt.NewRow();
                                    drNew["fymc"] = strCostName;
                                    drNew["qj"] = strFeesStartDate1 + "--" + strFeesEndDate1;
                                    if (strMeterSign != "")
                                    {
                                        drNew["qd"] = strStartDegre1;
                                        drNew["zd"] = strEndDegre1;
                                        // The run's readings may span several rows; 1200 to 1250
                                        // followed by 1250 to 1310 gives a yl of 110.
                                        drNew["yl"] = (AppGlobal.StrToDec(strEndDegre1) - AppGlobal.StrToDec(strStartDegre1)).ToString();
                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                                    }
                                    else
                                    {
                                        drNew["qd"] = strFeesStartDate1;
                                        drNew["zd"] = strFeesEndDate1;
                                        string AmountSum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (AmountSum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                AmountSum = AmountSum + "㎡";
                                                drNew["yl"] = AmountSum;
                                            }
                                            else
                                            {
                                                drNew["yl"] = "";
                                            }
                                        }


                                        drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    drNew["je"] = deStanAmounttotalsum.ToString();
                                    TmpCostDt.Rows.Add(drNew);
                                    TmpCostDt.AcceptChanges();

                                    strFeesStartDate1 = "";
                                    strFeesEndDate1 = "";
                                    strStartDegre1 = "";
                                    strEndDegre1 = "";
                                    deStanAmounttotalsum = 0;

                                }
                            }
                        }
                        else
                        {
                            // The next row has a different key, so the open run, or this row on
                            // its own, is closed into one line straight away.
                            if (strFeesStartDate1 == "")
                            {
                                strFeesStartDate1 = strFeesStartDate;
                            }
                            strFeesEndDate1 = strFeesEndDate;
                            deStanAmounttotalsum = deStanAmounttotalsum + deStanAmounttotal;
                            if (strStartDegre1 == "")
                            {
                                strStartDegre1 = strStartDegre;
                            }
                            strEndDegre1 = strEndDegre;


                            drNew = TmpCostDt.NewRow();
                            drNew["fymc"] = strCostName;
                            drNew["qj"] = strFeesStartDate1 + "--" + strFeesEndDate1;
                            if (strMeterSign != "")
                            {
                                drNew["qd"] = strStartDegre1;
                                drNew["zd"] = strEndDegre1;
                                drNew["yl"] = (AppGlobal.StrToDec(strEndDegre1) - AppGlobal.StrToDec(strStartDegre1)).ToString();
                                drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                            }
                            else
                            {
                                drNew["qd"] = strFeesStartDate1;
                                drNew["zd"] = strFeesEndDate1;
                                // For rows without a meter sign, qj is written again with the same
                                // period text.
                                drNew["qj"] = strFeesStartDate1 + "--" + strFeesEndDate1;
                                string AmountSum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (AmountSum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        AmountSum = AmountSum + "㎡";
                                        drNew["yl"] = AmountSum;
                                    }
                                    else
                                    {
                                        drNew["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Unlike the closing branches above, an empty Num here sets yl
                                    // to "" explicitly.
                                    drNew["yl"] = "";
                                }

                                drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            drNew["je"] = (deStanAmounttotalsum).ToString();
                            TmpCostDt.Rows.Add(drNew);
                            TmpCostDt.AcceptChanges();

                            strFeesStartDate1 = "";
                            strFeesEndDate1 = "";
                            strStartDegre1 = "";
                            strEndDegre1 = "";
                            deStanAmounttotalsum = 0;
                        }

                    }
                    else
                    {
                        // Without merging, every row becomes its own line. Metered rows take yl
                        // from the Dosage memo value instead of subtracting the readings.
                        drNew = TmpCostDt.NewRow();
                        drNew["fymc"] = strCostName;
                        drNew["qj"] = strFeesStartDate + "--" + strFeesEndDate;
                        if (strMeterSign != "")
                        {
                            drNew["qd"] = strStartDegre;
                            drNew["zd"] = strEndDegre;
                            drNew["yl"] = strDosage;
                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                        }
                        else
                        {
                            drNew["qd"] = strFeesStartDate;
                            drNew["zd"] = strFeesEndDate;
                            drNew["qj"] = strFeesStartDate + "--" + strFeesEndDate;
                            string AmountSum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (AmountSum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    AmountSum = AmountSum + "㎡";
                                    drNew["yl"] = AmountSum;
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


                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }

                        // je is this row's own DueAmount.
                        drNew["je"] = deStanAmounttotal.ToString();
                        TmpCostDt.Rows.Add(drNew);
                        TmpCostDt.AcceptChanges();
                    }
                    Index++;
                }
            }

            // Arrears query: unpaid rows due before FeesStateDate, with no IsProperty or cost
            // filter. Their DueAmount sum becomes deHisAmount, which is printed as qqqf.
            string ssStrCondition;
            ssStrCondition = " and IsCharge = 0 ";    //欠费
            ssStrCondition += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";    //用户
            ssStrCondition += " and DebtsAmount > 0 ";          //过账金额大于0
            ssStrCondition += " and AccountsDueDate < '" + EscapeSqlText(FeesStateDate) + "' ";    //计提应收日期
            ssStrCondition += "  and isnull(IsPrec,0) = 0  ";        //预收计提
            DBComTables.Charges.TbHSPRFees Tbf1 = new DBComTables.Charges.TbHSPRFees();
            // HSPR_Fees_Base_Filter takes the condition through the SQLEx property of the Tbf1
            // object, which is passed by ref.
            Tbf1.SQLEx = ssStrCondition;

            DataTable dt1;
            dt1 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref Tbf1);    //欠费
            if (dt1.Rows.Count > 0)
            {
                for (int j = 0; j < dt1.Rows.Count; j++)
                {
                    // Arrears rows of 50 and 30 give a deHisAmount of 80.
                    deHisAmount = deHisAmount + AppGlobal.StrToDec(dt1.Rows[j]["DueAmount"].ToString());
                }

            }

            // When there are no detail lines, no page is built and nothing is stored, even if
            // arrears exist.
            if (TmpCostDt.Rows.Count > 0)
            {
                int iPageCount = 0;
                // Ceiling division into pages of seven lines: 7 lines make 1 page, 8 make 2, and
                // 15 make 3.
                if (TmpCostDt.Rows.Count % 7 == 0)
                {
                    iPageCount = TmpCostDt.Rows.Count / 7;
                }
                else
                {
                    iPageCount = TmpCostDt.Rows.Count / 7 + 1;
                }

                decimal deBCYJSum;
                // This total is declared outside the page loop, so it keeps growing page by page.
                // The last page shows the total of all lines, and every page's amount check uses
                // the total of all lines.
                deBCYJSum = 0;
                // deAllSum adds up every line's je before paging. The amount check on each page
                // uses this figure.
                decimal deAllSum = 0;
                foreach (DataRow drSum in TmpCostDt.Rows)
                {
                    deAllSum = deAllSum + AppGlobal.StrToDec(drSum["je"].ToString());
                }

                for (int jj = 0; jj < iPageCount; jj++)
                {
                    int iNm = (jj + 1) * 7;
                    Int32 index = 0;
                    System.Text.StringBuilder sbData = new System.Text.StringBuilder("");
                    System.Text.StringBuilder sbData1 = new System.Text.StringBuilder("");
                    decimal PrecAmount;
                    PrecAmount = 0;

                    if (iNm > TmpCostDt.Rows.Count)
                    {
                        iNm = TmpCostDt.Rows.Count;
                    }

                    sbData.Append("<ROW>");
                    // The header uses CommName and the room sign from the first fee row. Only
                    // these values and fymc are escaped; the other line fields are inserted as
                    // they are.
                    sbData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                    sbData.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    // index numbers the slots 1 to 7 within the page, giving element names such as
                    // fymc1, qj1 and je1 that restart on every page.
                    for (int i = jj * 7; i < iNm; i++)
                    {
                        index = index + 1;

                        strDataFiled = "fymc" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + System.Security.SecurityElement.Escape(TmpCostDt.Rows[i]["fymc"].ToString()) + "</" + strDataFiled + ">");

                        strDataFiled = "qj" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["qj"].ToString() + "</" + strDataFiled + ">");

                        strDataFiled = "qd" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["qd"].ToString() + "</" + strDataFiled + ">");

                        strDataFiled = "zd" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["zd"].ToString() + "</" + strDataFiled + ">");

                        strDataFiled = "yl" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["yl"].ToString() + "</" + strDataFiled + ">");


                        strDataFiled = "dj" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["ddj"].ToString() + "</" + strDataFiled + ">");


                        strDataFiled = "je" + index.ToString();
                        sbData.Append("<" + strDataFiled + ">" + TmpCostDt.Rows[i]["je"].ToString() + "</" + strDataFiled + ">");
                        deBCYJSum = deBCYJSum + AppGlobal.StrToDec(TmpCostDt.Rows[i]["je"].ToString());

                    }
                    // Inside this block the table always has rows, so iIsEmpty is always 0
                    // here.
                    if (TmpCostDt.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Unused slots are filled with empty elements so every page carries all seven
                    // sets; a page with 3 lines pads slots 4 to 7.
                    for (int i = index + 1; i <= 7; i++)
                    {
                        strDataFiled = "fymc" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");

                        strDataFiled = "qj" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");

                        strDataFiled = "qd" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");

                        strDataFiled = "zd" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");

                        strDataFiled = "yl" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");


                        strDataFiled = "dj" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");


                        strDataFiled = "je" + i.ToString();
                        sbData.Append("<" + strDataFiled + "></" + strDataFiled + ">");

                    }

                    DataTable PrecAmountDt;

                    // PrecAmount is read from the first row returned for this community and
                    // customer, and stays 0 when none is returned. The query runs again for every
                    // page.
                    PrecAmountDt = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (PrecAmountDt.Rows.Count > 0)
                    {
                        PrecAmount = AppGlobal.StrToDec(PrecAmountDt.Rows[0]["PrecAmount"].ToString());
                    }

                    // A single page and the last of several pages get the same totals. ljyj is
                    // bcyj plus qqqf, so 300 of lines and 80 of arrears give 380. bcyjdx repeats
                    // the bcyj number.
                    if (iPageCount == 1)
                    {
                        decimal SumAmount;
                        SumAmount = 0;
                        SumAmount = deBCYJSum + deHisAmount;

                        sbData.Append("<bcyj>" + deBCYJSum.ToString() + "</bcyj>");
                        sbData.Append("<bcyjdx>" + deBCYJSum.ToString() + "</bcyjdx>");
                        sbData.Append("<qqqf>" + deHisAmount.ToString() + "</qqqf>");
                        sbData.Append("<ljyj>" + SumAmount.ToString() + "</ljyj>");
                        sbData.Append("<yjye>" + PrecAmount.ToString() + "</yjye>");

                        sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // xqmc joins CorpName and strRoomOther with a space. Earlier pages print
                        // only strRoomOther.
                        sbData.Append("<xqmc>" + CorpName + " " + strRoomOther + "</xqmc>");

                        sbData.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if ((jj + 1) == iPageCount)
                        {
                            decimal SumAmount;
                            SumAmount = 0;
                            SumAmount = deBCYJSum + deHisAmount;

                            sbData.Append("<bcyj>" + deBCYJSum.ToString() + "</bcyj>");
                            sbData.Append("<bcyjdx>" + deBCYJSum.ToString() + "</bcyjdx>");
                            sbData.Append("<qqqf>" + deHisAmount.ToString() + "</qqqf>");
                            sbData.Append("<ljyj>" + SumAmount.ToString() + "</ljyj>");
                            sbData.Append("<yjye>" + PrecAmount.ToString() + "</yjye>");

                            sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbData.Append("<xqmc>" + CorpName + " " + strRoomOther + "</xqmc>");

                            sbData.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Pages before the last leave the total elements empty but still carry
                            // PrintContent and the date.
                            sbData.Append("<bcyj></bcyj>");
                            sbData.Append("<bcyjdx></bcyjdx>");
                            sbData.Append("<qqqf></qqqf>");
                            sbData.Append("<ljyj></ljyj>");
                            sbData.Append("<yjye></yjye>");

                            sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbData.Append("<xqmc>" + strRoomOther + "</xqmc>");

                            sbData.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }

                    }


                    sbData.Append("</ROW>");


                    dt.Dispose();


                    #region 判断报表金额
                    // The check runs once per page against the total of all lines, so the pages of
                    // a notice are either all saved or none.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Each page is inserted as a separate record with its own markup. sbData1
                        // is never appended to, so an empty string is passed as the second content
                        // argument.
                        switch (strCompSymbol)
                        {
                            case "<>": if (deAllSum != deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbData1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); } break;
                            case ">=": if (deAllSum >= deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbData1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); } break;
                            case ">": if (deAllSum > deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbData1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); } break;
                            case "=": if (deAllSum == deAmount) { InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbData1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); } break;
                        }

                    }
                    #endregion

                }


            }
        }


    }
}
