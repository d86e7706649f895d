/*
 * Builds a customer's printable payment notice as XML pages and stores each page through
 * InsertReportPayment. CrePaymentRepName_CustName first queries the customer's unpaid charges due
 * in the chosen window and turns them into printed lines in the DataTable dt. When strIsComb is
 * "1", adjacent rows with the same charge keys and touching periods are merged into one line. A
 * second query sums older arrears into deYinQiao, and a prepaid balance is read for each page. The
 * page loop then cuts dt into pages of 12 lines, adds the totals block to the last page, and
 * stores a page only if the notice total passes the strCompSymbol/deAmount test.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using DBComTables;
using Newtonsoft.Json.Linq;
using Dapper;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成主户报表
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接</param>
        /// <param name="strCustID">主户ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">机构ID</param>
        /// <param name="FeesStateDate">费款日期起</param>
        /// <param name="FeesEndDate">费款日期止</param>
        /// <param name="PrintContent">温馨提示语</param>
        /// <param name="IsProperty">资源类别</param>
        /// <param name="strCostIDs">费用类型</param>
        /// <param name="CorpName">机构名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">用户编码</param>
        /// <param name="strImage">印章</param>
        /// <param name="strInscribeName">落款人</param>
        /// <param name="iFeesDueDateType">费用时间类型</param>
        /// <param name="iStartNum">打印起始格序号</param>
        /// <param name="UseRepID">使用的套打模板ID</param>
        /// <param name="strIsComb">合并集团单位收据 1: 是 0: 否</param>
        /// <param name="strCompSymbol">关系运算对应符号</param>
        /// <param name="deAmount">判断关系运算的值</param>
        public void CrePaymentRepName_CustName(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty,
            string strCostIDs, string CorpName, string CommName, string UserCode, string strImage,string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount,string RoomState)
        {
            // Set inside the page loop before InsertReportPayment reads it, so it needs no initial
            // value here.
            int iIsEmpty;
            string dName = "";

            // Sum of DebtsAmount for charges due before FeesStateDate. It is printed as the
            // previous-arrears figure and added to the running total on the final page.
            decimal deYinQiao = 0;

            // The signatory text, printed in the xqmc element of every page.
            string OutInscribeName = strInscribeName;

            // Never changes. Every stored page is passed room id "0", because one notice covers
            // all of the customer's rooms.
            String strRoomID = "0";

            // One row per printed line. Every column holds text, and the page loop reads the
            // columns back by these names. The ddj column is written to the XML under the tag dj.
            DataTable dt = new DataTable();

            dt.Columns.Add("dybh", typeof(string));
            dt.Columns.Add("fymc", typeof(string));

            dt.Columns.Add("qj", typeof(string));       //起讫

            dt.Columns.Add("qd", typeof(string));       //起点

            dt.Columns.Add("zd", typeof(string));       //止点

            dt.Columns.Add("yl", typeof(string));       //用量
            dt.Columns.Add("ddj", typeof(string));      //单价
            dt.Columns.Add("je", typeof(string));       //金额
            dt.Columns.Add("znj", typeof(string));      //滞纳金

            #region 6.0收费项目费款
            // Selects unpaid fees (IsCharge = 0) with a positive outstanding debt that are not
            // prepayments (IsPrec null or 0), for the one customer. The customer id goes through
            // StrToLong before it is placed in the SQL text.
            string strsql0 = " and IsCharge = 0 ";
            strsql0 = strsql0 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strsql0 += " and DebtsAmount > 0 ";
            strsql0 += "  and isnull(IsPrec,0) = 0  ";

            // An IsProperty of "2" drops this filter, so every resource category is included. Any
            // other value is parsed to an int and compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strsql0 = strsql0 + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // The regex keeps only digits, commas and whitespace in the id list. For example
                // "12,15" passes unchanged and "12;x" becomes "12".
                strsql0 = strsql0 + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", @"[^0-9,\s]", "") + ")";
            }
            // The window is inclusive on both ends. With iFeesDueDateType 2, a fee whose
            // NewAccountsDuedate falls in the window also matches. The whole OR is wrapped in
            // parentheses, so it cannot bypass the customer and debt conditions above.
            string sFee = "AccountsDueDate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "'";
            if (iFeesDueDateType == 2)
            {
                sFee = sFee + " or NewAccountsDuedate between '" + EscapeSqlText(FeesStateDate) + "' and '" + EscapeSqlText(FeesEndDate) + "' ";
            }
            strsql0 = strsql0 + " and (" + sFee + ")";
            // This one business-rule object runs all three queries in the method: the fees in the
            // window, the earlier arrears, and the prepaid balance.
            TWBusinRule clsGetData = new TWBusinRule(LoginSQLConnStr);
            // Merging only compares each row with the one right after it, in the order this filter
            // returns them. Two matching fees with another row between them therefore print as
            // separate lines.
            DataTable dtFees = clsGetData.HSPR_ContributionsFees_Filter(strsql0);

            // With no fees in the window, dt stays empty, the page block below is skipped, and
            // nothing is stored, even when earlier arrears exist.
            if (dtFees.Rows.Count > 0)
            {
                // The r-prefixed locals are reloaded from each row in turn. The rNext locals are
                // filled only in merge mode, from the row that follows.
                string rCostName = "";
                string rRoomSign = "";
                string rFeesDueDate = "";

                string rFeesEndDate = "";
                string rFeesStateDate = "";

                string rMeterSign = "";
                string rStandMemo = "";
                long rCostID = 0;
                long rCustID = 0;
                long rRoomID = 0;
                long rHandID = 0;
                long rIncidentID = 0;
                long rLeaseContID = 0;
                long ContID = 0;
                decimal rPerStanAmount = 0;
                decimal deFees = 0;

                //取下一行数据
                long rNextCostID = 0;
                long rNextCustID = 0;
                long rNextRoomID = 0;
                long rNextHandID = 0;
                string rNextMeterSign = "";
                long rNextIncidentID = 0;
                long rNextLeaseContID = 0;
                long rNextContID = 0;
                decimal rNextPerStanAmount = 0;
                string rNextFeesStateDate = "";

                // These three form the open merged run. They survive across loop iterations and
                // are reset to empty and 0 each time a merged line is written to dt.
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                decimal deTemp = 0;
                decimal deCombAmount = 0;

                int iDtFeesCnt = dtFees.Rows.Count;

                // With a single row there is nothing to merge. The row takes the plain branch,
                // whose period label comes from FeesEndDate or FeesDueDate.
                if (dtFees.Rows.Count == 1)
                {
                    //强制不合并收据
                    strIsComb = "0";
                }

                // A manual position counter that runs in step with the foreach, so the following
                // row can be fetched by index.
                int i = 0;
                foreach (DataRow dr in dtFees.Rows)
                {
                    rCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    rCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    rRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    rHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    rIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    rLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    rPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());

                    rMeterSign = dr["MeterSign"].ToString();
                    rRoomSign = dr["RoomSign"].ToString();
                    rStandMemo = dr["StanMemo"].ToString();

                    rCostName = dr["CostName"].ToString();
                    rFeesDueDate = dr["FeesDueDate"].ToString();
                    // The dates are kept as strings. They are printed as-is in qd/zd and converted
                    // back with StrToDate whenever they are compared or formatted.
                    rFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    rFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    // These meter readings are used only by the non-merged branch. The merged
                    // branches read the same StanMemo keys again at the point where they write a
                    // line.
                    string strDegreeT0 = AppGlobal.GetStanMemoValue(rStandMemo, "StartDegree");
                    string strDegreeT1 = AppGlobal.GetStanMemoValue(rStandMemo, "EndDegree");
                    string strDegreeT2 = AppGlobal.GetStanMemoValue(rStandMemo, "Dosage");

                    // The printed amount is DueAmount, while the query filters on DebtsAmount.
                    // deTemp is the copy that feeds the merged run.
                    deFees = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deTemp = deFees;

                    // Merge mode. Each row is either added to the open run or closes it, depending
                    // on whether the next row shares every key and starts right where this one
                    // ends.
                    if (strIsComb == "1")
                    {
                        int iNext = i + 1;
                        if (!(iNext < iDtFeesCnt))
                        {
                            // For the last row there is no next row, so it is compared with the
                            // first row of the table instead; it never counts as a match, so the
                            // last row always closes and writes out its run.
                            iNext = 0;
                        }
                        DataRow drNext = dtFees.Rows[iNext];

                        rNextCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        rNextCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        rNextRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        rNextHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        rNextIncidentID = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        rNextLeaseContID = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        rNextContID = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        rNextPerStanAmount = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());

                        rNextMeterSign = drNext["MeterSign"].ToString();

                        rNextFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());

                        if ((rNextCostID == rCostID) && (rNextCustID == rCustID) && (rNextRoomID == rRoomID) && (rNextHandID == rHandID)
                            && (rNextMeterSign == rMeterSign) && (rNextIncidentID == rIncidentID) && (rNextLeaseContID == rLeaseContID)
                            && (rNextContID == ContID)
                            && rNextPerStanAmount == rPerStanAmount && iNext != 0)
                        {
                            //合并
                            if (rMeterSign == "")
                            {
                                //普通费款
                                if ((AppGlobal.StrToDate(rFeesEndDate) == AppGlobal.StrToDate(rNextFeesStateDate)) ||
                                    (AppGlobal.StrToDate(rFeesEndDate).AddDays(1) == AppGlobal.StrToDate(rNextFeesStateDate)))
                                {
                                    // The periods touch when the next start equals this end or the
                                    // day after it. For example, an end of 2024-01-31 and a next
                                    // start of 2024-02-01 match, so the row joins the run and
                                    // nothing is written yet.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = rFeesStateDate;
                                    }
                                    strFeesEndDate = rFeesEndDate;
                                    deCombAmount = deCombAmount + deTemp;
                                }
                                else
                                {
                                    // The keys match but the periods do not touch. This row is
                                    // still added to the run, and then the run is written out as
                                    // one line.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = rFeesStateDate;
                                    }
                                    strFeesEndDate = rFeesEndDate;
                                    // Both branches give the same result. With an empty run, 0
                                    // plus deTemp and deTemp alone are equal.
                                    if (deCombAmount != 0)
                                    {
                                        deCombAmount = deCombAmount + deTemp;
                                    }
                                    else
                                    {
                                        deCombAmount = deTemp;
                                    }

                                    // The written line takes RoomSign, CostName and StanMemo from
                                    // the row that closes the run, which is the last period in it.
                                    DataRow dr7 = dt.NewRow();
                                    dr7["dybh"] = rRoomSign;
                                    dr7["fymc"] = rCostName;
                                    // For every organisation except 1241, the label uses two-digit
                                    // years. For example, 2023-11-01 to 2024-02-29 gives
                                    // "23年11月-24年2月".
                                    if (strCorpID != "1241")
                                    {
                                        // A positive CompDateMonth result for the run's start and
                                        // end gives a from–to label. Otherwise a single-month
                                        // label is built.
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            dr7["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月-"
                                                + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            // The single-month label pairs the start date's year
                                            // with the end date's month.
                                            dr7["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            // For organisation 1241 this branch uses four-digit
                                            // years with dots. For example, 2023-11 to 2024-02
                                            // prints "2023.11-2024.2".
                                            dr7["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "-"
                                                + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                        else
                                        {
                                            dr7["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "." + AppGlobal.StrToDate(strFeesEndDate).Month.ToString();
                                        }
                                    }
                                    if (rMeterSign != "")
                                    {
                                        dr7["qd"] = AppGlobal.GetStanMemoValue(rStandMemo, "StartDegree");
                                        dr7["zd"] = AppGlobal.GetStanMemoValue(rStandMemo, "EndDegree");
                                        dr7["yl"] = AppGlobal.GetStanMemoValue(rStandMemo, "Dosage");
                                        dr7["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "Price");
                                    }
                                    else
                                    {
                                        // Non-meter lines print the run's start and end dates as
                                        // the start and end points. The quantity column shows the
                                        // StanMemo Num value with ㎡ appended, or stays empty when
                                        // there is no Num.
                                        dr7["qd"] = strFeesStateDate;
                                        dr7["zd"] = strFeesEndDate;
                                        string strNum = AppGlobal.GetStanMemoValue(rStandMemo, "Num");
                                        if (strNum != "")
                                        {
                                            strNum = strNum + "㎡";
                                            dr7["yl"] = strNum;       //用量
                                        }
                                        else
                                        {
                                            dr7["yl"] = "";       //用量
                                        }
                                        // The unit price comes from the StanAmount key of the
                                        // closing row's StanMemo.
                                        dr7["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "StanAmount");     //单价
                                    }
                                    // The amount is the sum of DueAmount over every row merged
                                    // into this line.
                                    dr7["je"] = deCombAmount.ToString();      //金额
                                    dt.Rows.Add(dr7);
                                    // Commits the added row. dt is then read by index in the page
                                    // loop.
                                    dt.AcceptChanges();

                                    // Clears the run so the next row starts a fresh period and a
                                    // fresh total.
                                    strFeesStateDate = "";
                                    strFeesEndDate = "";
                                    deCombAmount = 0;
                                }
                            }
                            else
                            {
                                //抄表费款
                                if ((AppGlobal.StrToDate(rFeesEndDate) == AppGlobal.StrToDate(rNextFeesStateDate)) ||
                                    (AppGlobal.StrToDate(rFeesEndDate).AddDays(1) == AppGlobal.StrToDate(rNextFeesStateDate)))
                                {
                                    // Meter-reading fees follow the same contiguity rule. Touching
                                    // periods accumulate, and a gap closes the run.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = rFeesStateDate;
                                    }
                                    strFeesEndDate = rFeesEndDate;
                                    deCombAmount = deCombAmount + deTemp;
                                }
                                else
                                {
                                    // A gap closes the run with this row included, as in the
                                    // non-meter branch.
                                    if (strFeesStateDate == "")
                                    {
                                        strFeesStateDate = rFeesStateDate;
                                    }
                                    strFeesEndDate = rFeesEndDate;
                                    if (deCombAmount != 0)
                                    {
                                        deCombAmount = deCombAmount + deTemp;
                                    }
                                    else
                                    {
                                        deCombAmount = deTemp;
                                    }

                                    DataRow dr8 = dt.NewRow();
                                    dr8["dybh"] = rRoomSign;
                                    dr8["fymc"] = rCostName;
                                    // In this branch, organisation 1241 gets four-digit years with
                                    // 年 and 月 rather than the dotted form used for non-meter
                                    // lines.
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            dr8["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月-"
                                                + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr8["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                        {
                                            dr8["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月-"
                                                + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            dr8["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                        }
                                    }
                                    // Readings, dosage and price come from the StanMemo of the
                                    // closing row only. A merged meter line therefore shows the
                                    // last period's readings next to the summed amount.
                                    if (rMeterSign != "")
                                    {
                                        dr8["qd"] = AppGlobal.GetStanMemoValue(rStandMemo, "StartDegree");
                                        dr8["zd"] = AppGlobal.GetStanMemoValue(rStandMemo, "EndDegree");
                                        dr8["yl"] = AppGlobal.GetStanMemoValue(rStandMemo, "Dosage");
                                        dr8["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "Price");
                                    }
                                    else
                                    {
                                        dr8["qd"] = strFeesStateDate;
                                        dr8["zd"] = strFeesEndDate;
                                        string strNum = AppGlobal.GetStanMemoValue(rStandMemo, "Num");
                                        if (strNum != "")
                                        {
                                            strNum = strNum + "㎡";
                                            dr8["yl"] = strNum;       //用量
                                        }
                                        else
                                        {
                                            dr8["yl"] = "";       //用量
                                        }
                                        dr8["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "StanAmount");     //单价
                                    }
                                    // The amount is again the merged run total, not the amount of
                                    // the closing row alone.
                                    dr8["je"] = deCombAmount.ToString();      //金额
                                    dt.Rows.Add(dr8);
                                    dt.AcceptChanges();

                                    // Resets the run after the meter line is written.
                                    strFeesStateDate = "";
                                    strFeesEndDate = "";
                                    deCombAmount = 0;
                                }
                            }
                        }
                        else
                        {
                            // Reached when the next row differs in any key, or when this is the
                            // last row. The current row is added to whatever run is open, and the
                            // run is written out.
                            if (strFeesStateDate == "")
                            {
                                strFeesStateDate = rFeesStateDate;
                            }
                            strFeesEndDate = rFeesEndDate;
                            // Worked example: three rows for the same charge cover Jan, Feb and
                            // Mar, each with DueAmount 100. The Jan and Feb rows accumulate to
                            // 200. The Mar row lands here, bringing the total to 300, and one line
                            // spanning Jan–Mar is written.
                            deCombAmount = deCombAmount + deTemp;

                            DataRow dr1 = dt.NewRow();
                            dr1["dybh"] = rRoomSign;
                            dr1["fymc"] = rCostName;
                            if (strCorpID != "1241")
                            {
                                if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月-"
                                        + AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                            }
                            else
                            {
                                // For organisation 1241, this branch also uses four-digit years
                                // with 年 and 月.
                                if (AppGlobal.CompDateMonth(strFeesStateDate, strFeesEndDate) > 0)
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesStateDate).Month.ToString() + "月-"
                                        + AppGlobal.StrToDate(strFeesEndDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    dr1["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                            }


                            // Meter lines show the StanMemo readings. Other lines show the run's
                            // dates, with the area quantity carrying a ㎡ suffix.
                            if (rMeterSign != "")
                            {
                                dr1["qd"] = AppGlobal.GetStanMemoValue(rStandMemo, "StartDegree");
                                dr1["zd"] = AppGlobal.GetStanMemoValue(rStandMemo, "EndDegree");
                                dr1["yl"] = AppGlobal.GetStanMemoValue(rStandMemo, "Dosage");
                                dr1["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "Price");
                            }
                            else
                            {
                                dr1["qd"] = strFeesStateDate;
                                dr1["zd"] = strFeesEndDate;
                                string strNum = AppGlobal.GetStanMemoValue(rStandMemo, "Num");
                                if (strNum != "")
                                {
                                    strNum = strNum + "㎡";
                                    dr1["yl"] = strNum;       //用量
                                }
                                else
                                {
                                    dr1["yl"] = "";       //用量
                                }
                                dr1["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "StanAmount");     //单价
                            }
                            // The amount is the accumulated run total, including this row.
                            dr1["je"] = deCombAmount.ToString();      //金额
                            dt.Rows.Add(dr1);
                            dt.AcceptChanges();

                            // Resets the run so that the following row, which has different keys,
                            // starts its own line.
                            strFeesStateDate = "";
                            strFeesEndDate = "";
                            deCombAmount = 0;
                        }
                    }
                    else
                    {
                        // Plain mode: every fee row becomes exactly one printed line, with no
                        // merging.
                        DataRow dr1 = dt.NewRow();
                        dr1["dybh"] = rRoomSign;
                        dr1["fymc"] = rCostName;
                        // The label is a single month with a two-digit year, taken from
                        // FeesEndDate. For example, 2024-03-31 gives "24年3月". When FeesEndDate is
                        // empty, the label falls back to FeesDueDate.
                        if (rFeesEndDate != "")
                        {
                            dr1["qj"] = AppGlobal.StrToDate(rFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(rFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr1["qj"] = AppGlobal.StrToDate(rFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(rFeesDueDate).Month.ToString() + "月";
                        }

                        if (rMeterSign != "")
                        {
                            // Uses the readings already parsed from StanMemo before the branch.
                            dr1["qd"] = strDegreeT0;
                            dr1["zd"] = strDegreeT1;
                            dr1["yl"] = strDegreeT2;
                            dr1["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "Price");
                        }
                        else
                        {
                            dr1["qd"] = rFeesStateDate;
                            dr1["zd"] = rFeesEndDate;
                            // The non-meter path sets the same label again from the same dates, so
                            // the result is unchanged.
                            if (rFeesEndDate != "")
                            {
                                dr1["qj"] = AppGlobal.StrToDate(rFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(rFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr1["qj"] = AppGlobal.StrToDate(rFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(rFeesDueDate).Month.ToString() + "月";
                            }
                            string strNum = AppGlobal.GetStanMemoValue(rStandMemo, "Num");
                            if (strNum != "")
                            {
                                // Community 100022 prints an empty quantity in place of the ㎡
                                // value.
                                if (strCommID.ToString() != "100022")//此小区规格面积不带“㎡”
                                {
                                    strNum = strNum + "㎡";
                                    dr1["yl"] = strNum;       //用量
                                }
                                else
                                    dr1["yl"] = "";       //用量  
                            }
                            else
                            {
                                dr1["yl"] = "";       //用量    
                            }

                            dr1["ddj"] = AppGlobal.GetStanMemoValue(rStandMemo, "StanAmount");     //单价
                        }
                        // The line amount is this row's own DueAmount.
                        dr1["je"] = deFees.ToString();      //金额
                        dt.Rows.Add(dr1);
                        dt.AcceptChanges();
                    }

                    // Keeps i equal to the position of the next row, so the merge lookup finds the
                    // right neighbour.
                    i = i + 1;
                }
            }
            #endregion

            #region 收费项目N天以前N月欠费
            // Earlier arrears are charges for the same customer that were due before the period
            // start. Their outstanding debts are summed into deYinQiao and printed as a single figure.
            string strsql01 = " and IsCharge = 0 ";
            // The arrears query repeats the unpaid, positive-debt and non-prepayment conditions
            // for the same customer, but applies no IsProperty or CostID filter.
            strsql01 = strsql01 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
            strsql01 += " and DebtsAmount > 0 ";
            // Arrears are charges due strictly before the window start, so none of them overlap
            // with the lines in dt.
            strsql01 = strsql01 + " and AccountsDueDate < '" + EscapeSqlText(FeesStateDate) + "' ";
            strsql01 += "  and isnull(IsPrec,0) = 0  ";

            DBComTables.Charges.TbHSPRFees tbClass1 = new DBComTables.Charges.TbHSPRFees();
            tbClass1.SQLEx = strsql01;
            // The condition text goes in through tbClass1.SQLEx rather than as a direct argument.
            DataTable dtFees1 = clsGetData.HSPR_Fees_Base_Filter(ref tbClass1);

            if (dtFees1.Rows.Count > 0)
            {
                for (int t1 = 0; t1 < dtFees1.Rows.Count; t1++)
                {
                    // Each row's outstanding DebtsAmount is added to the arrears total. A row
                    // whose value cannot be parsed adds whatever StrToDec returns.
                    deYinQiao += AppGlobal.StrToDec(dtFees1.Rows[t1]["DebtsAmount"].ToString());
                }
            }
            #endregion
            // The page count is the number of rows divided by 12 and rounded up, for example 23
            // rows give 2 pages. Each page then takes the slice from j*12 to (j+1)*12, capped at
            // the row count.
            if (dt.Rows.Count > 0)
            {
                // Number of 12-line pages. For example, 24 rows give 2 pages and 25 rows give 3.
                int iFrom = 0;
                if (dt.Rows.Count % 12 == 0)
                {
                    iFrom = dt.Rows.Count / 12;
                }
                else
                {
                    iFrom = dt.Rows.Count / 12 + 1;
                }
                // Declared outside the page loop, so it keeps accumulating across pages. On the
                // final page it equals the sum of every line in dt, not just that page's lines.
                decimal decur = 0;
                // Sum of all line amounts for the current window, excluding arrears. It is used
                // only in the store/skip comparison, which is made on every page.
                decimal decNoticeTotal = 0;
                foreach (DataRow drTotal in dt.Rows)
                {
                    decNoticeTotal += AppGlobal.StrToDec(drTotal["je"].ToString());
                }
                for (int j = 0; j < iFrom; j++)
                {
                    // Exclusive end index of this page's slice, capped at the row count on the
                    // last page.
                    int dtFromRows = (j + 1) * 12;
                    int irow = 0;

                    // The first builder holds this page's ROW element. The second holds the
                    // seal-image command stored with it.
                    System.Text.StringBuilder strXMLRecs11 = new System.Text.StringBuilder("");
                    System.Text.StringBuilder strXMLRecs22 = new System.Text.StringBuilder("");
                    decimal deYuE = 0;

                    if (dtFromRows > dt.Rows.Count)
                    {
                        dtFromRows = dt.Rows.Count;
                    }

                    strXMLRecs11.Append("<ROW>");
                    // The header names the community and the customer's name from the first fee
                    // row. SecurityElement.Escape replaces XML special characters in both.
                    strXMLRecs11.Append("<yqr>至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "</yqr>");

                    // The notice period shows the requested window with full dates, not the dates
                    // of the individual fees.
                    strXMLRecs11.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");

                    // Slots are numbered 1–12 within the page, so the tags run from dybh1 to je12
                    // on every page.
                    for (int i = j * 12; i < dtFromRows; i++)
                    {
                        irow++;
                        dName = "dybh" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["dybh"].ToString()) + "</" + dName + ">");
                        dName = "fymc" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + dName + ">");
                        dName = "qj" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["qj"].ToString() + "</" + dName + ">");
                        dName = "qd" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["qd"].ToString() + "</" + dName + ">");
                        dName = "zd" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["zd"].ToString() + "</" + dName + ">");
                        dName = "yl" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["yl"].ToString() + "</" + dName + ">");
                        // The unit price is read from the ddj column but written under dj,
                        // matching the padding tags below.
                        dName = "dj" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["ddj"].ToString() + "</" + dName + ">");
                        dName = "je" + irow.ToString();
                        strXMLRecs11.Append("<" + dName + ">" + dt.Rows[i]["je"].ToString() + "</" + dName + ">");
                        // Adds this line to the running total shown on the final page.
                        decur = decur + AppGlobal.StrToDec(dt.Rows[i]["je"].ToString());
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Inside this block dt always has rows, so every stored page is marked
                        // non-empty.
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Fills the unused slots with empty tags so every page carries all 12 slots.
                    // For example, 23 rows leave slot 12 empty on page 2. The bz tags appear only
                    // in these padding slots.
                    for (int k = irow + 1; k <= 12; k++)
                    {
                        dName = "dybh" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "fymc" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "qj" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "qd" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "zd" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "yl" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "dj" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "je" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                        dName = "bz" + k.ToString();
                        strXMLRecs11.Append("<" + dName + "></" + dName + ">");
                    }
                    // The prepaid balance is the PrecAmount of the first account row for this
                    // community and customer, or 0 if there is none. It is queried again for every
                    // page.
                    DataTable dtPrecAccount = new DataTable();
                    dtPrecAccount = clsGetData.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0L);
                    if (dtPrecAccount.Rows.Count > 0)
                    {
                        deYuE = AppGlobal.StrToDec(dtPrecAccount.Rows[0]["PrecAmount"].ToString());
                    }

                    // The totals are printed only on the last page, which is the only page when
                    // iFrom is 1. Both branches emit the same elements.
                    if (iFrom == 1)
                    {
                        decimal decurYE = 0;
                        // ljyj is the grand total: all current lines plus arrears. For example,
                        // 350 plus 120 of arrears prints 470.
                        decurYE = decur + deYinQiao;
                        strXMLRecs11.Append("<bcyj>" + decur + "</bcyj>");
                        strXMLRecs11.Append("<qqqf>" + deYinQiao + "</qqqf>");
                        strXMLRecs11.Append("<ljyj>" + decurYE.ToString() + "</ljyj>");
                        strXMLRecs11.Append("<yjye>" + deYuE + "</yjye>");
                        strXMLRecs11.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        strXMLRecs11.Append("<xqmc>" + System.Security.SecurityElement.Escape(OutInscribeName) + "</xqmc>");
                        strXMLRecs11.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // On a multi-page notice, only the final page gets the totals. It is the
                        // point where decur has covered every line.
                        if ((j + 1) == iFrom)
                        {
                            decimal decurYE = 0;
                            decurYE = decur + deYinQiao;
                            strXMLRecs11.Append("<bcyj>" + decur + "</bcyj>");
                            strXMLRecs11.Append("<qqqf>" + deYinQiao + "</qqqf>");
                            strXMLRecs11.Append("<ljyj>" + decurYE.ToString() + "</ljyj>");
                            strXMLRecs11.Append("<yjye>" + deYuE + "</yjye>");
                            strXMLRecs11.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXMLRecs11.Append("<xqmc>" + System.Security.SecurityElement.Escape(OutInscribeName) + "</xqmc>");
                            strXMLRecs11.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the totals elements but leave them empty. The
                            // reminder text, signatory and print date still appear on every page.
                            strXMLRecs11.Append("<bcyj></bcyj>");
                            strXMLRecs11.Append("<qqqf></qqqf>");
                            strXMLRecs11.Append("<ljyj></ljyj>");
                            strXMLRecs11.Append("<yjye></yjye>");
                            strXMLRecs11.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXMLRecs11.Append("<xqmc>" + System.Security.SecurityElement.Escape(OutInscribeName) + "</xqmc>");
                            strXMLRecs11.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }


                    strXMLRecs11.Append("</ROW>");

                    dtFees.Dispose();
                    // Stores a command that places the seal image strImage. The $RowNum$ token is
                    // written literally into the string.
                    strXMLRecs22.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 22 + "),2,\"" + strImage + "\"," + 402 + "</COMMAND>");

                    // Each page is stored only when the notice total passes the chosen
                    // comparison with deAmount. An unknown symbol stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // The notice total is compared with deAmount using "<>", ">=", ">" or "=".
                        // For example, ">=" with a total of 350 and deAmount 300 stores every
                        // page. An empty symbol stores nothing.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (decNoticeTotal != deAmount)
                                {
                                    // Stores the page with report type 2, room id "0", the chosen
                                    // template UseRepID, and the login connection string.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXMLRecs11.ToString(), strXMLRecs22.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (decNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXMLRecs11.ToString(), strXMLRecs22.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (decNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXMLRecs11.ToString(), strXMLRecs22.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (decNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXMLRecs11.ToString(), strXMLRecs22.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }

                }
            }
        }
    }
}
