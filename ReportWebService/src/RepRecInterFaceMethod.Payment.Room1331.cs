/*
 * Builds the arrears reminder notice for one resident and room. Unpaid fee rows in the requested
 * date range become printable lines: one line per row, or, when strIsComb is "1", one line for
 * each run of matching rows with adjacent periods. The lines are laid out six to a page as tagged
 * <ROW> text. Unpaid fees due before the range are summed separately and, with the prepaid
 * balance, appear only in the last page's totals block. Each page goes to InsertReportPayment only
 * when the total of all lines passes the strCompSymbol test against deAmount. ToSqlNumber and
 * ToSqlIdList reduce caller strings to integers before they are spliced into the filter text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Newtonsoft.Json;
using Dapper;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 功能及经理报表服务接口方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 物业费和催款单 -------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// 1331 欠费催交通知单
        /// </summary>
        /// <param name="strCustID">住户ID</param>
        /// <param name="strRoomID">房间ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">费用开始日期</param>
        /// <param name="FeesEndDate">费用结束日期</param>
        /// <param name="PrintContent">温馨提示内容</param>
        /// <param name="IsProperty">费用类型(委托方，物业)</param>
        /// <param name="strCostIDs">费用项目ID</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">操作员</param>
        /// <param name="strInscribeName">业主委员会名称</param>
        /// <param name="iFeesDueDateType">费用倒序日期排序类型(0现行日期;1费用原始日期;2费用产生日期)</param>
        /// <param name="iStartNum">流水号开始数值</param>
        /// <param name="strIsComb">是否合并出现的费用(不合并,合并)</param>
        /// <param name="strCompSymbol">本期应缴金额的比较符号</param>
        /// <param name="deAmount">比较金额</param>
        public void CrePaymentRepName_Room1331(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            //标签属性名称
            string strColumnName = "";

            // Sum of DebtsAmount for unpaid fees due before FeesStateDate. It is filled after the
            // main loop and printed only on the last page, as qqqf and inside ljyj.
            Decimal deOthAmount = new Decimal();                //以前费用总金额
            deOthAmount = 0;
            // The owners' committee name is the letterhead (xqmc) on every page; only the last
            // page puts CorpName in front of it.
            string strCorpName = strInscribeName;

            // Holds one row per printed fee line, all columns strings: fymc cost name, qj period
            // label, qd and zd start and end (meter readings or dates), yl usage or billed area,
            // ddj unit price, jm waived amount, je amount owed. Pages later read it six rows at a
            // time.
            DataTable dtNew = new DataTable();
            dtNew.Columns.Add("fymc", typeof(string));
            dtNew.Columns.Add("qj", typeof(string));
            dtNew.Columns.Add("qd", typeof(string));
            dtNew.Columns.Add("zd", typeof(string));
            dtNew.Columns.Add("yl", typeof(string));
            dtNew.Columns.Add("ddj", typeof(string));
            dtNew.Columns.Add("jm", typeof(string));
            dtNew.Columns.Add("je", typeof(string));

            // Keeps unpaid rows (IsCharge 0) that still owe more than zero and are not prepaid
            // (IsPrec null or 0) for this resident and room. Each fragment starts with " and" so
            // the pieces chain together.
            string strFilter = " and IsCharge = 0 ";
            // ToSqlNumber turns a non-numeric ID into 0, so only integer text reaches the SQL.
            strFilter = strFilter + " and CustID = " + ToSqlNumber(strCustID) + " and RoomID= " + ToSqlNumber(strRoomID) + " ";
            strFilter += " and DebtsAmount > 0 ";
            strFilter += "  and isnull(IsPrec,0) = 0  ";
            // Any IsProperty argument other than "2" limits rows to that IsProperty value, with
            // null counted as 0. "2" leaves the column unfiltered.
            if (IsProperty != "2")
            {
                strFilter = strFilter + " And  isnull(IsProperty,0) = " + ToSqlNumber(IsProperty) + " ";
            }
            // A null or empty cost list adds no condition. Otherwise only the integers in the list
            // reach the IN clause, and a list with none gives IN (0).
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strFilter = strFilter + " and CostID in ( " + ToSqlIdList(strCostIDs) + ")";
            }
            // BETWEEN includes both ends, so fees due on FeesStateDate or on FeesEndDate are both
            // in this period.
            string sqlFilter = "AccountsDueDate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "'";
            // Date type 2 also accepts rows whose NewAccountsDuedate falls in the same range,
            // joined to the first test by OR.
            if (iFeesDueDateType == 2)
            {
                sqlFilter = sqlFilter + " or NewAccountsDuedate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "' ";
            }
            // The surrounding parentheses keep that OR from bypassing the resident, room, debt and
            // prepaid conditions before it.
            strFilter = strFilter + " and (" + sqlFilter + ")";
            // Merging compares each row only with the one after it, so the order in which this
            // query returns rows decides which rows can form a run.
            DataTable dtBuDongCangFee = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strFilter);
            ////////根据选中的本期费用的日期显示出本期费用
            if (dtBuDongCangFee.Rows.Count > 0)
            {
                //判断本期费用是否合并写入判断条件
                string strCostName = "";         //本期费用的名称
                string strArtDate = "";        //截日日期
                string strBegDate = "";    //起日日期
                string strDueDate = "";           //费用日期
                string strStartDegree = "";      //起止读数的开始读数
                string strEndDegree = "";        //起止读数的截止读数
                string strDosage = "";           //起止读数的使用量

                // Fields of the current row that must all equal the next row's before the two can
                // merge into one printed line.
                long lngCostID = 0;                 //当前循环的费用项目ID
                long lngCustID = 0;                 //当前循环的住户ID
                long lngRoomID = 0;                 //当前循环的房间ID
                long lngHandID = 0;                 //当前循环的临时户ID
                long lngIncidentID = 0;             //当前循环的集团公司ID
                long intLeaseContID = 0;            //当前循环的租赁合同ID
                long intContID = 0;                 //当前循环的合同ID

                decimal dePerStanAmount = 0;        //当前循环的单价
                string strMeterSign = "";           //当前循环的换表标识
                string strStanMemo = "";            //当前循环的标准备注信息


                // The same fields read from the following row (row 0 for the last row) while
                // merging.
                long lngCostID1 = 0;
                long lngCustID1 = 0;
                long lngRoomID1 = 0;
                long lngHandID1 = 0;
                long lngIncidentID1 = 0;
                long intLeaseContID1 = 0;
                long intContID1 = 0;
                decimal dePerStanAmount1 = 0;
                string strMeterSign1 = "";
                string begDate = "";    //下一条记录的起日日期

                // Accumulators for the open merge run. The first begin date and first start
                // reading are kept, while the end date and end reading move forward with each row.
                // All four go back to "" after a line is written, and the "first row of a run"
                // checks rely on that reset.
                string strBeginDate = "";    //合并后的起日日期
                string ebeginDate = "";    //合并后的截日日期
                string combStartDegree = "";    //合并后的开始读数
                string combEndDegree = "";      //合并后的截止读数

                decimal deDebtsAmount = 0;
                decimal deWaivAmount = 0;

                // Amounts owed and waived, summed across the open run and reset to 0 after each
                // written line.
                decimal deJeSum = 0;   //缓存金额
                decimal deJmSum = 0;   //缓存免减
                // A lone row is forced to the per-row "yy年M月" format. With merging on it would be
                // compared with itself, wrap to row 0 and print in the range format instead.
                if (dtBuDongCangFee.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // In merge mode each row either extends the open run or closes it with a printed
                // line; otherwise each row prints its own line.
                for (int i = 0; i < dtBuDongCangFee.Rows.Count; i++)
                {
                    //根据合并选项将数据合并
                    //判断是否合并计算读数
                    lngCostID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["CostID"].ToString());                      //费用项目ID
                    lngCustID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["CustID"].ToString());                      //住户ID
                    lngRoomID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["RoomID"].ToString());                      //房间ID
                    lngHandID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["HandID"].ToString());                      //临时户ID
                    lngIncidentID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["IncidentID"].ToString());                   //集团公司ID
                    intLeaseContID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["LeaseContID"].ToString());                //租赁合同ID
                    intContID = AppGlobal.StrToLong(dtBuDongCangFee.Rows[i]["ContID"].ToString());                      //合同ID
                    dePerStanAmount = AppGlobal.StrToDec(dtBuDongCangFee.Rows[i]["PerStanAmount"].ToString());          //标准费用的单价
                    strMeterSign = dtBuDongCangFee.Rows[i]["MeterSign"].ToString();                                      //换表标识
                    strStanMemo = dtBuDongCangFee.Rows[i]["StanMemo"].ToString();                                        //标准备注信息
                    strCostName = dtBuDongCangFee.Rows[i]["CostName"].ToString();                                        //费用名称
                    strDueDate = dtBuDongCangFee.Rows[i]["FeesDueDate"].ToString();                                      //费用日期
                    strBegDate = AppGlobal.StrDateToDate(dtBuDongCangFee.Rows[i]["FeesStateDate"].ToString());                   //起日日期
                    strArtDate = AppGlobal.StrDateToDate(dtBuDongCangFee.Rows[i]["FeesEndDate"].ToString());                       //截日日期
                    // Start, end and dosage readings are looked up by key in the row's standard
                    // memo text.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // An empty due date leaves strColumnName holding the previous row's label, or
                    // "" for the first row. Merged lines start their qj from this value.
                    if (strDueDate != "")
                    {
                        // The format gives a four-digit year and a two-digit month followed by 年
                        // and 月.
                        strColumnName = AppGlobal.StrToDate(strDueDate).ToString("yyyy年MM月");
                    }
                    // The per-row path prints these two amounts directly; the merge path adds them
                    // to the run totals.
                    deDebtsAmount = AppGlobal.StrToDec(dtBuDongCangFee.Rows[i]["DebtsAmount"].ToString());    //欠款金额
                    deWaivAmount = AppGlobal.StrToDec(dtBuDongCangFee.Rows[i]["WaivAmount"].ToString());      //减免金额
                    //此处加上换表判断处理
                    if (strIsComb == "1")
                    {
                        // The last row wraps around to compare with the first row, but the final
                        // row never continues into row 0, so it is always written out as a closing
                        // line.
                        int ii = i + 1;
                        if (ii >= dtBuDongCangFee.Rows.Count)
                        {
                            ii = 0;
                        }
                        // The row this one may merge into; only its key fields and its begin date
                        // are read.
                        DataRow drs = dtBuDongCangFee.Rows[ii];

                        lngCostID1 = AppGlobal.StrToLong(drs["CostID"].ToString());
                        lngCustID1 = AppGlobal.StrToLong(drs["CustID"].ToString());
                        lngRoomID1 = AppGlobal.StrToLong(drs["RoomID"].ToString());
                        lngHandID1 = AppGlobal.StrToLong(drs["HandID"].ToString());
                        lngIncidentID1 = AppGlobal.StrToLong(drs["IncidentID"].ToString());
                        intLeaseContID1 = AppGlobal.StrToLong(drs["LeaseContID"].ToString());
                        intContID1 = AppGlobal.StrToLong(drs["ContID"].ToString());
                        dePerStanAmount1 = AppGlobal.StrToDec(drs["PerStanAmount"].ToString());
                        strMeterSign1 = drs["MeterSign"].ToString();
                        begDate = AppGlobal.StrDateToDate(drs["FeesStateDate"].ToString());                   //起日日期
                        // Rows merge only when cost item, resident, room, HandID, IncidentID,
                        // lease contract, contract, unit price and meter flag are all identical.
                        // Any difference sends control to the outer else, which closes the run at
                        // this row.
                        if (lngCostID1 == lngCostID && lngCustID1 == lngCustID && lngRoomID1 == lngRoomID && lngHandID1 == lngHandID && strMeterSign1 == strMeterSign && lngIncidentID1 == lngIncidentID && intLeaseContID1 == intLeaseContID && intContID1 == intContID && dePerStanAmount1 == dePerStanAmount)
                        {
                            if (strMeterSign == "")
                            {
                                // Continuity test: the next row must start on this row's end date
                                // or on the day after it. For example, a row ending on the 31st
                                // followed by one starting on the 1st of the next month stays in
                                // the same run.
                                if (ii != 0 && (AppGlobal.StrToDate(strArtDate) == AppGlobal.StrToDate(begDate) || AppGlobal.StrToDate(strArtDate).AddDays(1) == AppGlobal.StrToDate(begDate)))
                                {
                                    // Only the first row of a run sets the begin date, because
                                    // strBeginDate is empty only after a reset.
                                    if (strBeginDate == "")
                                    {
                                        strBeginDate = strBegDate;
                                    }
                                    // The end date always moves to the latest row added to the
                                    // run.
                                    ebeginDate = strArtDate;
                                    if (combStartDegree == "")
                                    {
                                        combStartDegree = strStartDegree;
                                    }
                                    combEndDegree = strEndDegree;
                                    // Amounts are only accumulated here; nothing is written until
                                    // the run ends.
                                    deJeSum = deJeSum + deDebtsAmount;
                                    deJmSum = deJmSum + deWaivAmount;
                                }
                                else
                                {
                                    //拼接未来的日期
                                    if (strBeginDate == "")
                                    {
                                        // The run ends at this row. Its own dates, readings and
                                        // amounts are folded in first, so the written line covers
                                        // it as well.
                                        strBeginDate = strBegDate;
                                    }
                                    ebeginDate = strArtDate;
                                    if (combStartDegree == "")
                                    {
                                        combStartDegree = strStartDegree;
                                    }
                                    combEndDegree = strEndDegree;
                                    //写入
                                    deJeSum = deJeSum + deDebtsAmount;
                                    deJmSum = deJmSum + deWaivAmount;
                                    //读费用信息的赋值操作
                                    DataRow dr = dtNew.NewRow();
                                    // qj starts as the due-date label, and the date-range label
                                    // built below replaces it.
                                    dr["fymc"] = strCostName;
                                    dr["qj"] = strColumnName;
                                    if (strMeterSign != "")
                                    {
                                        dr["qd"] = combStartDegree;
                                        dr["zd"] = combEndDegree;
                                        dr["yl"] = (AppGlobal.StrToDec(combEndDegree) - AppGlobal.StrToDec(combStartDegree)).ToString();
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // Unmetered lines show the run's first begin date and last
                                        // end date as qd and zd.
                                        dr["qd"] = strBeginDate;
                                        dr["zd"] = ebeginDate;
                                        //结束日期年月
                                        if (strCorpID != "1241")
                                        {
                                            // When CompDateMonth returns a positive value for the
                                            // two dates, qj is a range "yy.M-yy.M". Otherwise it
                                            // is a single "yy.M" built from the begin year and the
                                            // end month. Months are not zero-padded.
                                            if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }

                                        }
                                        // The memo's Num is shown as a billed area with a ㎡
                                        // suffix, and left blank for community 100022. If Num is
                                        // empty, yl is never set and prints as empty.
                                        string pStanArea = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (pStanArea != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                pStanArea = pStanArea + "㎡";
                                                dr["yl"] = pStanArea;
                                            }
                                            else
                                            {
                                                dr["yl"] = "";
                                            }
                                        }
                                        // Unmetered lines take the memo's StanAmount as unit
                                        // price; metered lines use its Price key.
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // The written line carries the run totals, not just this row's
                                    // amounts.
                                    dr["jm"] = deJmSum.ToString();
                                    dr["je"] = deJeSum.ToString();
                                    dtNew.Rows.Add(dr);
                                    // AcceptChanges marks the new row as unchanged; after this
                                    // loop the table is only read.
                                    dtNew.AcceptChanges();
                                    // Resetting every accumulator makes the next row start a fresh
                                    // run.
                                    strBeginDate = "";
                                    ebeginDate = "";
                                    combStartDegree = "";
                                    combEndDegree = "";
                                    deJeSum = 0;
                                    deJmSum = 0;
                                }
                            }
                            else
                            {
                                // Meter-flagged rows use the same continuity test and accumulation
                                // as unmetered rows above.
                                if (ii != 0 && (AppGlobal.StrToDate(strArtDate) == AppGlobal.StrToDate(begDate) || AppGlobal.StrToDate(strArtDate).AddDays(1) == AppGlobal.StrToDate(begDate)))
                                {
                                    if (strBeginDate == "")
                                    {
                                        strBeginDate = strBegDate;
                                    }
                                    ebeginDate = strArtDate;
                                    if (combStartDegree == "")
                                    {
                                        combStartDegree = strStartDegree;
                                    }
                                    combEndDegree = strEndDegree;
                                    deJeSum = deJeSum + deDebtsAmount;
                                    deJmSum = deJmSum + deWaivAmount;
                                }
                                else
                                {
                                    //拼接未来的日期
                                    if (strBeginDate == "")
                                    {
                                        strBeginDate = strBegDate;
                                    }
                                    ebeginDate = strArtDate;
                                    if (combStartDegree == "")
                                    {
                                        combStartDegree = strStartDegree;
                                    }
                                    combEndDegree = strEndDegree;
                                    //写入
                                    deJeSum = deJeSum + deDebtsAmount;
                                    deJmSum = deJmSum + deWaivAmount;
                                    //读费用信息的赋值操作
                                    DataRow dr = dtNew.NewRow();
                                    dr["fymc"] = strCostName;
                                    dr["qj"] = strColumnName;
                                    if (strMeterSign != "")
                                    {
                                        // Metered lines show the run's first start reading and
                                        // last end reading, with usage recomputed as end minus
                                        // start; readings 120 and 135 give 15. The unit price is
                                        // the memo's Price.
                                        dr["qd"] = combStartDegree;
                                        dr["zd"] = combEndDegree;
                                        dr["yl"] = (AppGlobal.StrToDec(combEndDegree) - AppGlobal.StrToDec(combStartDegree)).ToString();
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        dr["qd"] = strBeginDate;
                                        dr["zd"] = ebeginDate;
                                        //结束日期年月
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }
                                            else
                                            {
                                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                            }

                                        }
                                        string pStanArea = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (pStanArea != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {

                                                pStanArea = pStanArea + "㎡";
                                                dr["yl"] = pStanArea;

                                            }
                                            else
                                            {
                                                dr["yl"] = "";
                                            }
                                        }
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    dr["jm"] = deJmSum.ToString();
                                    dr["je"] = deJeSum.ToString();
                                    dtNew.Rows.Add(dr);
                                    dtNew.AcceptChanges();
                                    strBeginDate = "";
                                    ebeginDate = "";
                                    combStartDegree = "";
                                    combEndDegree = "";
                                    deJeSum = 0;
                                    deJmSum = 0;
                                }
                            }

                        }
                        else
                        {
                            // A key mismatch with the next row ends the run here. This row is
                            // folded in and the line is written at once, whether or not its dates
                            // continued from the row before.
                            if (strBeginDate == "")
                            {
                                strBeginDate = strBegDate;
                            }
                            ebeginDate = strArtDate;
                            deJeSum = deJeSum + deDebtsAmount;
                            deJmSum = deJmSum + deWaivAmount;
                            if (combStartDegree == "")
                            {
                                combStartDegree = strStartDegree;
                            }
                            combEndDegree = strEndDegree;
                            DataRow dr = dtNew.NewRow();
                            dr["fymc"] = strCostName;
                            // The range label is set before the meter test, so metered lines here
                            // keep it. The unmetered branch rebuilds it with the corp-dependent
                            // year width.
                            if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                            {
                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                            }
                            else
                            {
                                dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                            }
                            if (strMeterSign != "")
                            {
                                dr["qd"] = combStartDegree;
                                dr["zd"] = combEndDegree;
                                // Usage is end reading minus start reading over the whole run, not
                                // the memo's Dosage.
                                dr["yl"] = (AppGlobal.StrToDec(combEndDegree) - AppGlobal.StrToDec(combStartDegree)).ToString();
                                dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                dr["qd"] = strBeginDate;
                                dr["zd"] = ebeginDate;
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                    {
                                        dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                    }
                                    else
                                    {
                                        dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strBeginDate, ebeginDate) > 0)
                                    {
                                        dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(strBeginDate).Month.ToString() + "-" + AppGlobal.StrToDate(ebeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                    }
                                    else
                                    {
                                        dr["qj"] = AppGlobal.StrToDate(strBeginDate).Year.ToString() + "." + AppGlobal.StrToDate(ebeginDate).Month.ToString();
                                    }

                                }
                                //计费面积
                                string pStanArea = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                // Unlike the continuation branches above, an empty Num here sets
                                // yl to an empty string explicitly.
                                if (pStanArea != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        pStanArea = pStanArea + "㎡";
                                        dr["yl"] = pStanArea;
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
                                dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            // The line gets the accumulated amounts, which include every earlier
                            // row of the run plus this one.
                            dr["jm"] = deJmSum.ToString();
                            dr["je"] = deJeSum.ToString();
                            dtNew.Rows.Add(dr);
                            dtNew.AcceptChanges();
                            // Clearing the accumulators lets the following row open a new run.
                            strBeginDate = "";
                            ebeginDate = "";
                            combStartDegree = "";
                            combEndDegree = "";
                            deJeSum = 0;
                            deJmSum = 0;
                        }

                    }
                    else
                    {
                        //读费用信息的赋值操作
                        DataRow dr = dtNew.NewRow();
                        // Per-row mode: each fee row becomes one printed line with only its own
                        // values.
                        dr["fymc"] = strCostName;
                        //结束日期年月
                        if (strArtDate != "")
                        {
                            dr["qj"] = AppGlobal.StrToDate(strArtDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strArtDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr["qj"] = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate).Month.ToString() + "月";
                        }
                        // Metered rows print the memo's start reading, end reading and Dosage
                        // exactly as stored, without recomputing usage.
                        if (strMeterSign != "")
                        {
                            dr["qd"] = strStartDegree;
                            dr["zd"] = strEndDegree;
                            dr["yl"] = strDosage;
                            dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            // Unmetered rows print their own begin and end dates as qd and zd.
                            dr["qd"] = strBegDate;
                            dr["zd"] = strArtDate;
                            //结束日期年月
                            if (strArtDate != "")
                            {
                                dr["qj"] = AppGlobal.StrToDate(strArtDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strArtDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr["qj"] = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate).Month.ToString() + "月";
                            }
                            // Same area rule as in merge mode: Num plus ㎡, blank for community
                            // 100022, empty when Num is missing.
                            string pStanArea = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (pStanArea != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {

                                    pStanArea = pStanArea + "㎡";
                                    dr["yl"] = pStanArea;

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
                            dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // The row's own waiver and debt are printed here, not the run
                        // accumulators.
                        dr["jm"] = deWaivAmount.ToString();
                        dr["je"] = deDebtsAmount.ToString();
                        dtNew.Rows.Add(dr);
                        dtNew.AcceptChanges();
                    }
                }
            }

            /////添加以前的费用账单信息
            string othFilter = " and IsCharge = 0 ";
            othFilter = othFilter + " and CustID = " + ToSqlNumber(strCustID) + " and RoomID= " + ToSqlNumber(strRoomID) + " ";
            othFilter += " and DebtsAmount > 0 ";
            othFilter = othFilter + " and AccountsDueDate < '" + ToSqlLiteral(FeesStateDate) + "' ";
            othFilter += "  and isnull(IsPrec,0) = 0  ";

            // This query takes its condition through the SQLEx property of a table object passed
            // by ref, not through a filter string.
            DBComTables.Charges.TbHSPRFees tbOth = new DBComTables.Charges.TbHSPRFees();
            tbOth.SQLEx = othFilter;
            DataTable dtothBuDongCangFee = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbOth);
            if (dtothBuDongCangFee.Rows.Count > 0)
            {
                for (int i = 0; i < dtothBuDongCangFee.Rows.Count; i++)
                {
                    // Earlier arrears add up DebtsAmount, as the lines of this period do.
                    deOthAmount = deOthAmount + AppGlobal.StrToDec(dtothBuDongCangFee.Rows[i]["DebtsAmount"].ToString());
                }
            }
            ////添加完以前的费用账单信息
            if (dtNew.Rows.Count > 0)
            {
                // Six lines per page, rounded up. For example, 13 lines give 13 / 6 + 1 = 3 pages,
                // covering rows 0-5, 6-11 and 12.
                int pageCount = 0;
                if (dtNew.Rows.Count % 6 == 0)
                {
                    pageCount = dtNew.Rows.Count / 6;
                }
                else
                {
                    pageCount = dtNew.Rows.Count / 6 + 1;
                }

                // The running sum of all printed line amounts carries across pages. The last
                // page's total therefore covers every page so far, not just that page. The amount
                // comparison uses deJeSumNotice, the total of all lines.
                Decimal deJeSumAll = 0;   //缓存金额

                // Computed once before paging, so every page, including the first, is tested
                // against the same figure.
                decimal deJeSumNotice = 0;
                for (int iAll = 0; iAll < dtNew.Rows.Count; iAll++) deJeSumNotice += AppGlobal.StrToDec(dtNew.Rows[iAll]["je"].ToString());
                for (int pageIdx = 0; pageIdx < pageCount; pageIdx++)
                {
                    // _count is one past the page's last row index. It is capped at the row count
                    // for a short final page.
                    int _count = (pageIdx + 1) * 6;
                    int j = 0;//计数器
                    // shuChu collects this page's tagged markup, opened by <ROW> and closed by
                    // </ROW>.
                    StringBuilder shuChu = new StringBuilder("");
                    StringBuilder shuChu1 = new StringBuilder("");

                    if (_count > dtNew.Rows.Count)
                    {
                        _count = dtNew.Rows.Count;
                    }
                    shuChu.Append("<ROW>");
                    // Addressee line. Community IDs starting with 1295, and IDs 128001 and 119601,
                    // show the community name and room sign. 126201 also appends the room sign's
                    // first character after the parentheses. All others show community name,
                    // customer name and room sign. Substring(0, 4) needs strCommID to have at
                    // least four characters. dtNew only has rows when the fee query returned some,
                    // so Rows[0] exists.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with XML
                        // entities, so these names cannot break the tag structure.
                        shuChu.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                    }
                    else
                    {
                        if (strCommID == "128001" || strCommID == "119601")//这些小区也显示此种格式
                        {

                            shuChu.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                        }
                        else if (strCommID == "126201") //该小区另外附加房号首位
                        {
                            shuChu.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                        }
                        else
                        {
                            shuChu.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtBuDongCangFee.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                        }
                    }
                    // Community 120502 gets an empty fee-period element. Every other community
                    // prints the requested range as "yyyy年MM月dd日至yyyy年MM月dd日".
                    if (strCommID == "120502")//此小区的模板取消费用期间
                    {
                        shuChu.Append("<fyqj>" + "</fyqj>");
                    }
                    else
                    {
                        shuChu.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");  
                    }
                    // j numbers the slots 1 to 6 on every page, so the tags are fymc1…je1 up to
                    // fymc6…je6 whatever the page. The ddj column is written under the dj tag
                    // names.
                    for (int i = pageIdx * 6; i < _count; i++)
                    {
                        j++;
                        strColumnName = "fymc" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + System.Security.SecurityElement.Escape(dtNew.Rows[i]["fymc"].ToString()) + "</" + strColumnName + ">");
                        strColumnName = "qj" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" +  dtNew.Rows[i]["qj"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "qd" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["qd"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "zd" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["zd"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "yl" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["yl"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "dj" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["ddj"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "jm" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["jm"].ToString() + "</" + strColumnName + ">");
                        strColumnName = "je" + j.ToString();
                        shuChu.Append("<" + strColumnName + ">" + dtNew.Rows[i]["je"].ToString() + "</" + strColumnName + ">");
                        // The total grows as each line is emitted, so after the final page it
                        // equals deJeSumNotice.
                        deJeSumAll += AppGlobal.StrToDec(dtNew.Rows[i]["je"].ToString());

                    }

                    if (dtNew.Rows.Count > 0)
                    {
                        iStartNum = 0;
                    }
                    else
                    {
                        iStartNum = 1;
                    }
                    // Pads a short page with empty slots up to six, so every page carries all 48
                    // line tags. A final page with one line adds empty slots 2 to 6.
                    for (int k = j + 1; k <= 6; k++)
                    {
                        strColumnName = "fymc" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "qj" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "qd" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "zd" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "yl" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "dj" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "jm" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");
                        strColumnName = "je" + k.ToString();
                        shuChu.Append("<" + strColumnName + ">" + "</" + strColumnName + ">");

                    }
                    // The prepaid balance is queried on every page but printed only on the last.
                    DataTable PreTable = null;
                    Decimal PreAmount = 0;
                    // Corp 1213 reads the balance through the IsPrec variant of the query. Both
                    // variants take the community ID, the customer ID and 0.
                    if (strCorpID != "1213")
                    {
                        PreTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        PreTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    // Only the first returned row's PrecAmount is used; with no rows the balance
                    // stays 0.
                    if (PreTable.Rows.Count > 0)
                    {
                        PreAmount = AppGlobal.StrToDec(PreTable.Rows[0]["PrecAmount"].ToString());
                    }
                    // A one-page notice is also its last page, so it gets the full totals block.
                    if (pageCount == 1)
                    {
                        // ljyj adds this period's total to earlier arrears. Lines of 100 and 50
                        // with 30 earlier give bcyj 150, qqqf 30 and ljyj 180; bcyjdx repeats the
                        // bcyj number as written.
                        Decimal ljyj = 0;
                        ljyj = deJeSumAll + deOthAmount;
                        shuChu.Append("<bcyj>" + deJeSumAll + "</bcyj>");
                        shuChu.Append("<bcyjdx>" + deJeSumAll + "</bcyjdx>");
                        shuChu.Append("<qqqf>" + deOthAmount + "</qqqf>");
                        shuChu.Append("<ljyj>" + ljyj.ToString() + "</ljyj>");

                        shuChu.Append("<yjye>" + PreAmount + "</yjye>");
                        //温馨提示内容
                        shuChu.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        //写单位抬头
                        shuChu.Append("<xqmc>" + CorpName + " " + strCorpName + "</xqmc>");
                        // ToShortDateString follows the server's current culture, so the printed
                        // date format depends on that setting.
                        shuChu.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if (pageIdx + 1 == pageCount)
                        {
                            // The final page of a multi-page notice carries the whole notice's
                            // totals, the prepaid balance and the full letterhead.
                            Decimal ljyj = 0;
                            ljyj = deJeSumAll + deOthAmount;
                            shuChu.Append("<bcyj>" + deJeSumAll + "</bcyj>");
                            shuChu.Append("<bcyjdx>" + deJeSumAll + "</bcyjdx>");
                            shuChu.Append("<qqqf>" + deOthAmount + "</qqqf>");
                            shuChu.Append("<ljyj>" + ljyj.ToString() + "</ljyj>");
                            shuChu.Append("<yjye>" + PreAmount + "</yjye>");
                            //温馨提示内容
                            shuChu.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            //写单位抬头
                            shuChu.Append("<xqmc>" + CorpName + " " + strCorpName + "</xqmc>");
                            shuChu.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages leave every total blank and print only strCorpName as
                            // the letterhead, without CorpName.
                            shuChu.Append("<bcyj>" + "</bcyj>");
                            shuChu.Append("<bcyjdx>" + "</bcyjdx>");
                            shuChu.Append("<qqqf>" + "</qqqf>");
                            shuChu.Append("<ljyj>" + "</ljyj>");
                            shuChu.Append("<yjye>" + "</yjye>");
                            //温馨提示内容
                            shuChu.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            //写单位抬头
                            shuChu.Append("<xqmc>" + strCorpName + "</xqmc>");
                            shuChu.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    shuChu.Append("</ROW>");
                    dtBuDongCangFee.Dispose();
                    #region 插入报表
                    ///费用类型 0 正常 1 预缴 2 搬出或欠费 3 水表 4 电表 5 日历户
                    int FeeType = 1;//费用类型1,预缴

                    // A page is stored only when a comparison symbol is given and the total of
                    // all lines passes it against deAmount. For example, with ">=" and 0 every page is
                    // stored, while an unknown symbol or an empty symbol stores nothing. The
                    // decimal's ToString is never empty, so the second test always passes.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        bool isMatch = false;
                        // '<>' means "not equal"; the comparison is always made against the
                        // whole-notice total, never a page's own lines.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                isMatch = deJeSumNotice != deAmount;
                                break;
                            case ">=":
                                isMatch = deJeSumNotice >= deAmount;
                                break;
                            case ">":
                                isMatch = deJeSumNotice > deAmount;
                                break;
                            case "=":
                                isMatch = deJeSumNotice == deAmount;
                                break;
                        }
                        if (isMatch)
                        {
                            // Each qualifying page is stored as its own report with the same
                            // community, dates, user, resident, room, FeeType 1 and UseRepID.
                            // Pages are inserted in page order.
                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, shuChu.ToString(), shuChu1.ToString(), iStartNum, FeeType, UseRepID, LoginSQLConnStr);
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// 只允许整数写入SQL条件
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            // Anything long.TryParse rejects becomes "0": null, empty, letters, decimals, or
            // values outside the long range. Accepted values are printed again from the parsed
            // number, so " 42" becomes "42".
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        /// <summary>
        /// 只允许以逗号分隔的整数列表写入SQL条件
        /// </summary>
        private static string ToSqlIdList(string value)
        {
            // Null gives "0", so the caller's IN list is never empty.
            if (value == null)
            {
                return "0";
            }
            List<string> ids = new List<string>();
            // Each comma-separated piece is trimmed and kept only if it parses. "3, x,7" yields
            // "3,7", and empty pieces from ",," are dropped.
            foreach (string part in value.Split(','))
            {
                long number;
                if (long.TryParse(part.Trim(), out number))
                {
                    ids.Add(number.ToString());
                }
            }
            // With no usable IDs the result is "0", so the clause reads IN (0) rather than an
            // empty list.
            return ids.Count > 0 ? string.Join(",", ids) : "0";
        }
        #endregion

    }
}
