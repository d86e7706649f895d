/*
 * Builds the pages of a payment-reminder printout for one customer, and optionally one room, and
 * hands each page to InsertReportPayment. The first query through
 * HSPR_Fees_Arrearage_ReceiveFilter returns unpaid fees due inside the requested period. Each fee
 * row becomes one printed line in the seven-column table dt. When strIsComb is "1", a run of
 * adjacent rows with the same fee identity and touching dates becomes a single line instead. A
 * second query adds up older arrears and late fees for the totals. The lines are then cut into
 * pages of six, each written as one <ROW> of tags, and only the last page carries the totals.
 */
using System;
using System.Text;
using System.Data;
using System.Linq;

using System.Web;
using Dapper;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// 打印催款通知书
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="strCustID"></param>//客户ID
        /// <param name="strRoomID"></param>//房间ID
        /// <param name="strCommID"></param>//小区ID
        /// <param name="strCorpID"></param>//公司ID
        /// <param name="FeesStateDate"></param>//应收日期开始
        /// <param name="FeesEndDate"></param>//应收日期结束
        /// <param name="PrintContent"></param>//文字内容
        /// <param name="IsProperty"></param>//0：物业费  1:租金  2:全部
        /// <param name="strCostIDs"></param>//费用ID(多笔用,号隔开)
        /// <param name="CorpName"></param>//公司名称
        /// <param name="CommName"></param>//小区名称
        /// <param name="UserCode"></param>//用户Code
        /// <param name="strInscribeName"></param>//落款人name
        /// <param name="iStartNum"></param>//得到明细表打印序号
        /// <param name="UseRepID"></param>//模板ID
        public void CrePaymentRepName_Room1415(
            string LoginSQLConnStr,
            string strCustID,//客户ID
            string strRoomID,//房间ID
            string strCommID,//小区ID
            string strCorpID,//公司ID
            string FeesStateDate,//应收日期开始
            string FeesEndDate,//应收日期结束
            string PrintContent,//文字内容
            string IsProperty,//0：物业费  1:租金  2:全部
            string strCostIDs,//费用ID(多笔用,号隔开)
            string CorpName,//公司名
            string CommName,//小区名
            string UserCode, //用户代码
            string strInscribeName,//落款人name
            int iFeesDueDateType,
            int iStartNum,
            long UseRepID,
            string strIsComb,
            string strCompSymbol, //大小写关系
            decimal deAmount //金额
            )
        {

            // Set only in the paging block and passed on to InsertReportPayment with every page.
            int isNULL;
            // Holds the "yyyy年MM月" form of the most recent non-empty FeesDueDate. A row with an
            // empty due date keeps the previous row's value.
            string strTab = "";
            // Sum of LateFeeAmount over every row of the in-period query, whether the row was
            // merged or not. It is added into wyj and ljyj on the last page.
            decimal deLateFeeAmount = 0;//滞纳金
            string strInscribe = strInscribeName;
            // This and deArrearsAmount are filled only from the second query, which covers fees
            // due before FeesStateDate.
            decimal deArrearsLateFee = 0;
            decimal deArrearsAmount = 0;
            // One row per printed line. fymc is the fee name and qj the period label. qd and zd
            // are start and end (dates or meter readings), yl is usage or area, ddj is the unit
            // price and je is the amount. Every column is a string, so je is parsed back with
            // StrToDec for totals.
            DataTable dt = new DataTable();
            dt.Columns.Add("fymc", typeof(string));
            dt.Columns.Add("qj", typeof(string));
            dt.Columns.Add("qd", typeof(string));
            dt.Columns.Add("zd", typeof(string));
            dt.Columns.Add("yl", typeof(string));
            dt.Columns.Add("ddj", typeof(string));
            dt.Columns.Add("je", typeof(string));

            // Filter text that is appended to the business-rule query. It starts by keeping only
            // uncharged rows.
            string sFilter = " and a.IsCharge = 0 ";
            // Only the digits of strCustID are kept, so "12-34" becomes "1234". strCustID must not
            // be null, because ToString is called on it.
            sFilter = sFilter + " and a.CustID = " + new string(strCustID.ToString().Where(char.IsDigit).ToArray()) + " ";
            // The room condition is added only when strRoomID converts to a non-zero number. A
            // room ID that converts to 0 leaves every room of the customer in the result.
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                sFilter = sFilter + " and a.RoomID = " + new string(strRoomID.ToString().Where(char.IsDigit).ToArray()) + "  ";//真正的房源ID
            }
            sFilter = sFilter + " and a.DebtsAmount > 0 ";//金额大于0
            // Rows flagged IsPrec are left out, and a null flag counts as 0.
            sFilter = sFilter + "  and isnull(a.IsPrec,0) = 0  ";
            // "2" means all fee kinds, so no condition is added. Any other value is reduced to its
            // digits and matched. IsProperty must not be null here, since null also differs from
            // "2" and ToString is then called on it.
            if (IsProperty != "2")
                sFilter = sFilter + " And   isnull(a.IsProperty,0) = " + new string(IsProperty.ToString().Where(char.IsDigit).ToArray()) + " ";
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Digits and commas survive, so "12, 15" becomes "12,15" inside the IN list.
                sFilter = sFilter + " and a.CostID in ( " + new string((strCostIDs ?? "").Where(c => char.IsDigit(c) || c == ',').ToArray()) + ")";
            }

            // Both bounds go in as quoted text with single quotes doubled, and a null bound
            // becomes an empty string. BETWEEN includes both end dates.
            sFilter = sFilter + " and a.AccountsDueDate between '" + (FeesStateDate ?? "").Replace("'", "''") + "' and '" + (FeesEndDate ?? "").Replace("'", "''") + "'";
            // All printed lines come from this table. Only neighbouring rows can merge, so the row
            // order this call returns decides which fees combine.
            System.Data.DataTable dL = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), sFilter);
            // With no rows, dt stays empty and no page is produced, but the arrears query below
            // still runs.
            if (dL.Rows.Count > 0)
            {
                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStanMemo = "";


                // Identity of the current row. It is compared field by field with the next row to
                // decide whether the two belong to one run.
                long lCostID = 0;
                long lCustID = 0;
                long lRoomID = 0;
                long lHandID = 0;
                long lIncidentID = 0;
                long lLeaseContID = 0;
                long lContID = 0;
                decimal deAmount1 = 0;
                string strMeterSign = "";

                // Both hold the current row's DueAmount. pDueAmount is added into the run total,
                // and cDueAmount is printed for unmerged lines.
                decimal pDueAmount = 0;
                decimal cDueAmount = 0;


                // The same fields read from the look-ahead row.
                long clCostID = 0;
                long clCustID = 0;
                long clRoomID = 0;
                long clHandID = 0;
                long clIncidentID = 0;
                long clLeaseContID = 0;
                long clContID = 0;
                decimal cldeAmount = 0;
                string clMeterSign = "";

                string sStateDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string Dosage = "";

                // Together with sminStateDate through deSumAmount, this is the state of the open
                // run, and it survives across loop passes. An empty sminStateDate means no run is
                // open. After a line is written the values go back to empty strings and 0.
                string csFeesStateDate = "";
                string sminStateDate = "";
                string sminEndDate = "";

                string cminStartDegree = "";
                string cmaxEndDegree = "";
                decimal deSumAmount = 0;
                // j is the row count used to wrap the look-ahead index. i is the current row's
                // index and is advanced by hand at the end of each pass.
                int j = dL.Rows.Count;
                int i = 0;
                foreach (System.Data.DataRow dlr in dL.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dlr["CostID"].ToString());

                    lCustID = AppGlobal.StrToLong(dlr["CustID"].ToString());

                    lRoomID = AppGlobal.StrToLong(dlr["RoomID"].ToString());

                    lHandID = AppGlobal.StrToLong(dlr["HandID"].ToString());

                    lIncidentID = AppGlobal.StrToLong(dlr["IncidentID"].ToString());

                    lLeaseContID = AppGlobal.StrToLong(dlr["LeaseContID"].ToString());

                    lContID = AppGlobal.StrToLong(dlr["ContID"].ToString());
                    deAmount1 = AppGlobal.StrToDec(dlr["PerStanAmount"].ToString());

                    strMeterSign = dlr["MeterSign"].ToString();

                    strStanMemo = dlr["StanMemo"].ToString();

                    strCostName = dlr["CostName"].ToString();

                    strFeesDueDate = dlr["FeesDueDate"].ToString();

                    strFeesStateDate = AppGlobal.StrDateToDate(dlr["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dlr["FeesEndDate"].ToString());
                    // StanMemo carries named values that GetStanMemoValue picks out. Rows with a
                    // non-empty MeterSign print StartDegree, EndDegree and Dosage as their
                    // readings.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    Dosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    if (strFeesDueDate != "")
                    {
                        // A FeesDueDate such as 2023-05-10 gives "2023年05月". This value is printed
                        // as qj only for meter lines written from the matching-keys branches.
                        strTab = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");//付款期间
                    }



                    cDueAmount = AppGlobal.StrToDec(dlr["DueAmount"].ToString());


                    // Late fees build up for every row before any merge decision, so merged runs
                    // still count each row's late fee.
                    deLateFeeAmount = deLateFeeAmount + AppGlobal.StrToDec(dlr["LateFeeAmount"].ToString());

                    pDueAmount = cDueAmount;


                    #region 计算是否可合并
                    // Only the exact string "1" turns merging on. Any other value, null included,
                    // prints one line per fee row.
                    if (strIsComb == "1")
                    {
                        // Merging compares each fee row with the row after it. On the last row the
                        // index wraps to row 0 so a row can be read, but the last row always
                        // closes its run.
                        int cj = i + 1;
                        if (cj >= j)
                            cj = 0;
                        DataRow cldlr = dL.Rows[cj];

                        clCostID = AppGlobal.StrToLong(cldlr["CostID"].ToString());

                        clCustID = AppGlobal.StrToLong(cldlr["CustID"].ToString());

                        clRoomID = AppGlobal.StrToLong(cldlr["RoomID"].ToString());

                        clHandID = AppGlobal.StrToLong(cldlr["HandID"].ToString());

                        clIncidentID = AppGlobal.StrToLong(cldlr["IncidentID"].ToString());

                        clLeaseContID = AppGlobal.StrToLong(cldlr["LeaseContID"].ToString());

                        clContID = AppGlobal.StrToLong(cldlr["ContID"].ToString());
                        cldeAmount = AppGlobal.StrToDec(cldlr["PerStanAmount"].ToString());

                        clMeterSign = cldlr["MeterSign"].ToString();

                        csFeesStateDate = AppGlobal.StrDateToDate(cldlr["FeesStateDate"].ToString());

                        #region 合并代码
                        // Two rows share a run only when the seven IDs, MeterSign and
                        // PerStanAmount all match. PerStanAmount is compared as a decimal, so
                        // 12.50 equals 12.5.
                        if (clCostID == lCostID && clCustID == lCustID && clRoomID == lRoomID && clHandID == lHandID && clMeterSign == strMeterSign && clIncidentID == lIncidentID && clLeaseContID == lLeaseContID && clContID == lContID && deAmount1 == cldeAmount)
                        {
                            //继续合并
                            if (strMeterSign == "")
                            {
                                // The dates continue when the next row starts on the day this one
                                // ends or on the following day. For example, Jan 1–Jan 31 followed
                                // by Feb 1 continues, while Feb 3 closes the run. The cj != 0 test
                                // stops the wrapped look-ahead of the last row from extending a
                                // run.
                                if (cj != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(csFeesStateDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(csFeesStateDate)))
                                {
                                    // The first row of a run fixes the start date and start
                                    // reading. Later rows only move the end date and end reading
                                    // forward and add their DueAmount.
                                    if (sminStateDate == "")
                                        sminStateDate = strFeesStateDate;
                                    sminEndDate = strFeesEndDate;
                                    if (cminStartDegree == "")
                                        cminStartDegree = strStartDegree;
                                    cmaxEndDegree = strEndDegree;

                                    deSumAmount = deSumAmount + pDueAmount;
                                }
                                else
                                {
                                    // The dates break here, so the current row still joins the run
                                    // and the whole run is then written as one line.
                                    if (sminStateDate == "")
                                        sminStateDate = strFeesStateDate;
                                    sminEndDate = strFeesEndDate;
                                    if (cminStartDegree == "")
                                        cminStartDegree = strStartDegree;
                                    cmaxEndDegree = strEndDegree;
                                    deSumAmount = deSumAmount + pDueAmount;
                                    //打印页
                                    System.Data.DataRow dtr = dt.NewRow();
                                    dtr["fymc"] = strCostName;//费用
                                    dtr["qj"] = strTab;//年月
                                    if (strMeterSign != "")
                                    {
                                        dtr["qd"] = cminStartDegree;
                                        dtr["zd"] = cmaxEndDegree;
                                        // Usage is the run's last end reading minus its first
                                        // start reading. Readings 100→150 followed by 150→210 give
                                        // qd 100, zd 210 and yl 110. The price comes from the last
                                        // row's StanMemo.
                                        dtr["yl"] = (AppGlobal.StrToDec(cmaxEndDegree) - AppGlobal.StrToDec(cminStartDegree)).ToString();
                                        dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // A non-meter line spans from the first row's start date
                                        // to the last row's end date.
                                        dtr["qd"] = sminStateDate;
                                        dtr["zd"] = sminEndDate;
                                        // When CompDateMonth is positive the label is a range, so
                                        // Jan 1–Mar 31 2023 prints as "23.1.1-23.3.31" (two-digit
                                        // year, months and days without leading zeros).
                                        if (AppGlobal.CompDateMonth(sminStateDate, sminEndDate) > 0)
                                        {
                                            dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminStateDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminStateDate).Day.ToString()
                                                + '-' + AppGlobal.StrToDate(sminEndDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            // The single form takes the year from the start date
                                            // but the month and day from the end date.
                                            dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                        }


                                        // strStartDegree is reused here to hold the area figure from
                                        // StanMemo. It no longer holds the meter start reading.
                                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                                        if (strStartDegree != "")
                                        {
                                            // Community "100022" always prints a blank usage.
                                            // Elsewhere "㎡" is appended, so Num "85.6" prints as
                                            // "85.6㎡". When Num is empty, yl is never assigned and
                                            // later formats as an empty string.
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strStartDegree = strStartDegree + "㎡";
                                                dtr["yl"] = strStartDegree;
                                            }
                                            else
                                            {
                                                dtr["yl"] = "";
                                            }
                                        }
                                        dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // The run total. Three merged monthly rows of 100 print 300.
                                    dtr["je"] = deSumAmount.ToString();

                                    dt.Rows.Add(dtr);
                                    dt.AcceptChanges();

                                    // Clearing the run state makes the next row open a fresh run.
                                    sminStateDate = "";
                                    sminEndDate = "";
                                    cminStartDegree = "";
                                    cmaxEndDegree = "";
                                    deSumAmount = 0;
                                }

                            }
                            else
                            {
                                // Rows with a meter sign merge by the same billing-date test as
                                // other rows, not by comparing readings.
                                if (cj != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(csFeesStateDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(csFeesStateDate)))
                                {
                                    if (sminStateDate == "")
                                        sminStateDate = strFeesStateDate;
                                    sminEndDate = strFeesEndDate;
                                    if (cminStartDegree == "")
                                        cminStartDegree = strStartDegree;
                                    cmaxEndDegree = strEndDegree;
                                    deSumAmount = deSumAmount + pDueAmount;
                                }
                                else
                                {
                                    if (sminStateDate == "")
                                        sminStateDate = strFeesStateDate;
                                    sminEndDate = strFeesEndDate;
                                    if (cminStartDegree == "")
                                        cminStartDegree = strStartDegree;
                                    cmaxEndDegree = strEndDegree;
                                    deSumAmount = deSumAmount + pDueAmount;
                                    //打印页
                                    System.Data.DataRow dtr = dt.NewRow();
                                    dtr["fymc"] = strCostName;//费用
                                    dtr["qj"] = strTab;//年月

                                    if (strMeterSign != "")
                                    {
                                        dtr["qd"] = cminStartDegree;
                                        dtr["zd"] = cmaxEndDegree;
                                        dtr["yl"] = (AppGlobal.StrToDec(cmaxEndDegree) - AppGlobal.StrToDec(cminStartDegree)).ToString();
                                        dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        dtr["qd"] = sminStateDate;
                                        dtr["zd"] = sminEndDate;
                                        if (AppGlobal.CompDateMonth(sminStateDate, sminEndDate) > 0)
                                        {
                                            dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminStateDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminStateDate).Day.ToString()
                                                + '-' + AppGlobal.StrToDate(sminEndDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                        }


                                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strStartDegree != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strStartDegree = strStartDegree + "㎡";
                                                dtr["yl"] = strStartDegree;
                                            }
                                            else
                                            {
                                                dtr["yl"] = "";
                                            }
                                        }
                                        dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    dtr["je"] = deSumAmount.ToString();


                                    dt.Rows.Add(dtr);
                                    dt.AcceptChanges();

                                    sminStateDate = "";
                                    sminEndDate = "";
                                    cminStartDegree = "";
                                    cmaxEndDegree = "";
                                    deSumAmount = 0;
                                }

                            }
                        }
                        else
                        {
                            // The next row has a different identity, so this row closes its run
                            // whether or not the dates continue. A run of one row is printed here
                            // as well.
                            if (sminStateDate == "")
                                sminStateDate = strFeesStateDate;
                            sminEndDate = strFeesEndDate;
                            if (cminStartDegree == "")
                                cminStartDegree = strStartDegree;
                            cmaxEndDegree = strEndDegree;

                            deSumAmount = deSumAmount + pDueAmount;
                            //打印页
                            System.Data.DataRow dtr = dt.NewRow();
                            dtr["fymc"] = strCostName;//费用
                            // Here qj is built before the meter check. Meter lines written in this
                            // branch therefore get a dotted date label instead of strTab.
                            if (AppGlobal.CompDateMonth(sminStateDate, sminEndDate) > 0)
                            {
                                dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminStateDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminStateDate).Day.ToString()
                                    + '-' + AppGlobal.StrToDate(sminEndDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                            }
                            else
                            {
                                // This single form takes the day from the start date. Non-meter
                                // lines overwrite qj below with the end-date day, so this label
                                // only survives on meter lines.
                                dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminStateDate).Day.ToString();//付款期间
                            }
                            if (strMeterSign != "")
                            {
                                dtr["qd"] = cminStartDegree;
                                dtr["zd"] = cmaxEndDegree;
                                dtr["yl"] = (AppGlobal.StrToDec(cmaxEndDegree) - AppGlobal.StrToDec(cminStartDegree)).ToString();
                                dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                dtr["qd"] = sminStateDate;
                                dtr["zd"] = sminEndDate;
                                if (AppGlobal.CompDateMonth(sminStateDate, sminEndDate) > 0)
                                {
                                    dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminStateDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminStateDate).Day.ToString()
                                        + '-' + AppGlobal.StrToDate(sminEndDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                }
                                else
                                {
                                    dtr["qj"] = AppGlobal.StrToDate(sminStateDate).Year.ToString().Substring(2, 2) + '.' + AppGlobal.StrToDate(sminEndDate).Month.ToString() + '.' + AppGlobal.StrToDate(sminEndDate).Day.ToString();
                                }
                                // Unlike the matching-keys branches, an empty Num here writes an
                                // explicit empty yl.
                                strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strStartDegree != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strStartDegree = strStartDegree + "㎡";
                                        dtr["yl"] = strStartDegree;
                                    }
                                    else
                                    {
                                        dtr["yl"] = "";
                                    }

                                }
                                else
                                {
                                    dtr["yl"] = "";
                                }
                                dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            dtr["je"] = deSumAmount.ToString();


                            dt.Rows.Add(dtr);
                            dt.AcceptChanges();

                            sminStateDate = "";
                            sminEndDate = "";
                            cminStartDegree = "";
                            cmaxEndDegree = "";
                            deSumAmount = 0;
                        }
                        #endregion


                        csFeesStateDate = sStateDate;

                        clCostID = 0;
                        clCustID = 0;
                        clRoomID = 0;
                        clHandID = 0;
                        clMeterSign = "";
                        csFeesStateDate = "";
                    }
                    #endregion
                    else
                    {
                        // Merging is off, so each fee row becomes its own line, priced with that
                        // row's DueAmount.
                        System.Data.DataRow dtr = dt.NewRow();
                        dtr["fymc"] = strCostName;//费用
                        if (strFeesEndDate != "")
                        {
                            // The label is "yy年M月" from the end date, so an end of 2023-03-31
                            // prints "23年3月". The due date is used when the end date is empty.
                            dtr["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";//付款期间
                        }
                        else
                        {
                            dtr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";//付款期间
                        }
                        if (strMeterSign != "")
                        {
                            // Meter readings and usage are copied from StanMemo as they are.
                            // Dosage is not recomputed from the readings.
                            dtr["qd"] = strStartDegree;
                            dtr["zd"] = strEndDegree;
                            dtr["yl"] = Dosage;
                            dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            dtr["qd"] = strFeesStateDate;
                            dtr["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                dtr["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";//付款期间
                            }
                            else
                            {
                                dtr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";//付款期间
                            }

                            // Area follows the same rule as merged lines: "㎡" is appended except
                            // in community "100022", and an empty Num gives an empty yl.
                            strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strStartDegree != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strStartDegree = strStartDegree + "㎡";
                                    dtr["yl"] = strStartDegree;
                                }
                                else
                                {
                                    dtr["yl"] = "";
                                }
                            }
                            else
                            {
                                dtr["yl"] = "";
                            }
                            dtr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        dtr["je"] = cDueAmount.ToString();


                        dt.Rows.Add(dtr);
                        dt.AcceptChanges();
                    }
                    // The look-ahead index in the next pass depends on this increment.
                    i = i + 1;
                }

            }

            // Same customer, room, uncharged, positive-debt and IsPrec conditions, but only rows
            // due strictly before FeesStateDate. With no IsProperty or CostID condition, older
            // arrears of every fee kind are counted.
            sFilter = " and a.IsCharge = 0 ";
            sFilter = sFilter + " and a.CustID = " + new string(strCustID.ToString().Where(char.IsDigit).ToArray()) + "  ";
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                sFilter = sFilter + " and a.RoomID = " + new string(strRoomID.ToString().Where(char.IsDigit).ToArray()) + "  ";//真正的房源ID
            }
            sFilter = sFilter + " and a.DebtsAmount > 0 ";//金额大于0
            sFilter = sFilter + " and a.AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "' ";
            sFilter = sFilter + "  and isnull(a.IsPrec,0) = 0  ";
            System.Data.DataTable dl2 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), sFilter);
            if (dl2.Rows.Count > 0)
            {
                for (int ii = 0; ii < dl2.Rows.Count; ii++)
                {
                    // Older arrears use DebtsAmount, while the printed lines use DueAmount.
                    deArrearsAmount = deArrearsAmount + AppGlobal.StrToDec(dl2.Rows[ii]["DebtsAmount"].ToString());
                    deArrearsLateFee = deArrearsLateFee + AppGlobal.StrToDec(dl2.Rows[ii]["LateFeeAmount"].ToString());
                }
            }
            // Pages exist only when at least one line was built. Otherwise nothing is stored.
            if (dt.Rows.Count > 0)
            {
                int count = 0;
                // The page count rounds up: 12 lines give 2 pages and 13 lines give 3.
                if (dt.Rows.Count % 6 == 0)
                {
                    count = (dt.Rows.Count / 6);
                }
                else
                {
                    count = (dt.Rows.Count / 6) + 1;
                }
                // sbcyj is never reset between pages, so on the last page it holds the total of
                // every line. sbcyjAll is computed beforehand and is the same value for every
                // page's store check.
                decimal sbcyj = 0;
                decimal sbcyjAll = 0;
                for (int iAll = 0; iAll < dt.Rows.Count; iAll++) sbcyjAll += AppGlobal.StrToDec(dt.Rows[iAll]["je"].ToString());
                for (int i = 0; i < count; i++)
                {
                    // m is the exclusive end index, capped at the line count. For 13 lines, page 3
                    // covers index 12 only.
                    int m = (i + 1) * 6;
                    int k = 0;
                    string strUCgrid3 = "";
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder sb2 = new StringBuilder("");
                    if (m > dt.Rows.Count)
                        m = dt.Rows.Count;
                    sb.Append("<ROW>");
                    // The heading uses the first query's first row. dt lines come only from that
                    // query, so Rows[0] exists whenever this runs. Customer name, contact and room
                    // sign are escaped for markup.
                    sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dL.Rows[0]["CustName"].ToString()) + "[" + System.Security.SecurityElement.Escape(dL.Rows[0]["Linkman"].ToString()) + "](" + System.Security.SecurityElement.Escape(dL.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    // The heading period is the requested range, not the dates of the lines.
                    sb.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    // k numbers the slots 1 to 6 within the page, and the tags carry that number,
                    // such as fymc1 and je1.
                    for (int dj = i * 6; dj < m; dj++)
                    {

                        k = k + 1;
                        strUCgrid3 = "fymc" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + System.Security.SecurityElement.Escape(dt.Rows[dj]["fymc"].ToString()) + "</" + strUCgrid3 + ">");
                        strUCgrid3 = "qj" + k.ToString();
                        // Only the fee name is escaped. Label, start, end, usage, price and amount
                        // go in as they are.
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["qj"].ToString() + "</" + strUCgrid3 + ">");
                        strUCgrid3 = "qd" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["qd"].ToString() + "</" + strUCgrid3 + ">");
                        strUCgrid3 = "zd" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["zd"].ToString() + "</" + strUCgrid3 + ">");
                        strUCgrid3 = "yl" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["yl"].ToString() + "</" + strUCgrid3 + ">");
                        // The slot tag is "dj" although the column is "ddj".
                        strUCgrid3 = "dj" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["ddj"].ToString() + "</" + strUCgrid3 + ">");
                        strUCgrid3 = "je" + k.ToString();
                        sb.Append("<" + strUCgrid3 + ">" + dt.Rows[dj]["je"].ToString() + "</" + strUCgrid3 + ">");
                        // The running total grows page by page and reaches the grand total on the
                        // last page.
                        sbcyj = sbcyj + AppGlobal.StrToDec(dt.Rows[dj]["je"].ToString());
                    }
                    // dt is non-empty inside this block, so isNULL is 0 for every page stored
                    // here.
                    if (dt.Rows.Count > 0)
                    {
                        isNULL = 0;
                    }
                    else
                    {
                        isNULL = 1;
                    }
                    // Unused slots get empty tags, so every page always has six slots. With 13
                    // lines the last page fills slot 1 and pads slots 2 to 6.
                    for (int kk = k + 1; kk <= 6; kk++)
                    {
                        strUCgrid3 = "fymc" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "qj" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "qd" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "zd" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "yl" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "dj" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                        strUCgrid3 = "je" + kk.ToString();
                        sb.Append("<" + strUCgrid3 + "></" + strUCgrid3 + ">");
                    }
                    // A single page is also the last page, so it carries the totals.
                    if (count == 1)
                    {
                        decimal yingkouamount = 0;
                        // ljyj is this period's lines plus older arrears plus both late fees. With
                        // sbcyj 1200, arrears 300, older late fee 15 and current late fee 5, ljyj
                        // is 1520 and wyj is 20.
                        yingkouamount = sbcyj + deArrearsAmount + deArrearsLateFee + deLateFeeAmount;
                        decimal wy = 0;
                        wy = deArrearsLateFee + deLateFeeAmount;
                        sb.Append("<bcyj>" + sbcyj + "</bcyj>");
                        // bcyjdx receives the same numeric value as bcyj.
                        sb.Append("<bcyjdx>" + sbcyj + "</bcyjdx>");
                        sb.Append("<qqqf>" + deArrearsAmount + "</qqqf>");
                        sb.Append("<ljyj>" + yingkouamount.ToString() + "</ljyj>");
                        sb.Append("<wyj>" + wy + "</wyj>");
                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // CorpName and the inscriber name are not escaped, unlike PrintContent.
                        sb.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                        // ToShortDateString uses the current culture's short date pattern.
                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if ((i + 1) == count)
                        {
                            decimal yingkouamount = 0;
                            yingkouamount = sbcyj + deArrearsAmount + deArrearsLateFee + deLateFeeAmount;
                            decimal wy = 0;
                            wy = deArrearsLateFee + deLateFeeAmount;

                            sb.Append("<bcyj>" + sbcyj + "</bcyj>");
                            sb.Append("<bcyjdx>" + sbcyj + "</bcyjdx>");
                            sb.Append("<qqqf>" + deArrearsAmount + "</qqqf>");
                            sb.Append("<ljyj>" + yingkouamount.ToString() + "</ljyj>");
                            sb.Append("<wyj>" + wy + "</wyj>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                        }
                        else
                        {
                            // Earlier pages leave the totals empty, add an empty yjye, have no wyj
                            // tag, and put only the inscriber name in xqmc.
                            sb.Append("<bcyj></bcyj>");
                            sb.Append("<bcyjdx></bcyjdx>");
                            sb.Append("<qqqf></qqqf>");
                            sb.Append("<ljyj></ljyj>");
                            sb.Append("<yjye></yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + strInscribe + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                        }
                    }
                    sb.Append("</ROW>");
                    dL.Dispose();
                    // A page is stored only when the requested comparison holds against sbcyjAll,
                    // the total of all lines. A symbol matching
                    // none of the cases stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // strCompSymbol must not be null, because ToString is called on it. Every
                        // page is tested against the same sbcyjAll, so either all pages are stored
                        // or none are. For example, with ">=", deAmount 1000 and a total of 1200,
                        // each page is stored.
                        switch (strCompSymbol.ToString())
                        {
                            case "<>":
                                if (sbcyjAll != deAmount)
                                {

                                    // The community ID goes in as an int, while the customer and
                                    // room IDs are the caller's strings. sb2 has had nothing
                                    // appended.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb2.ToString(), isNULL, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (sbcyjAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb2.ToString(), isNULL, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (sbcyjAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb2.ToString(), isNULL, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (sbcyjAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb2.ToString(), isNULL, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;

                        }
                    }


                }

            }

        }

    }
}
