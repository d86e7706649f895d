/*
 * Turns one room's unpaid charges into paged payment-notice XML. A filtered query returns the
 * charges, and the main loop turns them into rows of the in-memory table Ark. Ark gets either one
 * row per charge or merged rows built from adjacent charges that share every key and have
 * back-to-back periods. When the corporation matches one of the checks, the fetched FeesId values
 * are posted to a configured URL and the reply is printed on each page. A second query sums
 * arrears that fell due before the range. Ark is then cut into pages of MaxRow rows, each with
 * header, padded row fields and summary totals, and a page goes to InsertReportPayment only when
 * the whole notice total passes the strCompSymbol test against deAmount.
 */
using BusinessRule;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the printable payment notices for one room. It reads unpaid, non-prepaid charges
        /// in the date range, turns them into display rows (merged or one per charge), sums earlier
        /// arrears, then writes pages of at most MaxRow rows. A page is stored only when its
        /// running total passes the strCompSymbol/deAmount test.
        /// </summary>
        public void CrePaymentRepName_Room1853(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {


            // Gains one JSON object per fetched charge, so it is non-empty exactly when ldtb had
            // rows. That emptiness check later decides whether the remote request can run.
            string yujishen = "";//预计审核号
            // Holds the code or message taken from the remote reply. It stays empty when no
            // request is made, and it is copied into the per-corporation tags of every page.
            string returnStrPrintSign = "";//返回的引用签名
            // Passed to InsertReportPayment with each page. It is set inside the page loop from
            // the row count of Ark.
            int qianzhui;
            // Reused buffer for numbered tag names such as "je3", built fresh for each element of
            // a printed row.
            string field;
            // Sum of DebtsAmount over charges that fell due before the requested range. It is
            // filled by the second query, printed as qqqf and added into ljyj on every page.
            decimal decArrearsAmount;

            decArrearsAmount = 0;


            // Display rows of the notice, with every column a string. The columns are room sign,
            // cost name, period label, start and end (dates for ordinary charges, meter readings
            // for metered ones), usage or area, unit price, late fee, and the amount including
            // late fee. Amounts are parsed back with StrToDec when pages are totalled.
            DataTable Ark = new DataTable();
            Ark.Columns.Add("dybh", typeof(System.String));
            Ark.Columns.Add("fymc", typeof(System.String));
            Ark.Columns.Add("qj", typeof(System.String));
            Ark.Columns.Add("qd", typeof(System.String));
            Ark.Columns.Add("zd", typeof(System.String));
            Ark.Columns.Add("yl", typeof(System.String));
            Ark.Columns.Add("ddj", typeof(System.String));
            Ark.Columns.Add("znj", typeof(System.String));
            Ark.Columns.Add("je", typeof(System.String));
            #region 获取费用数据
            // Single quotes in the dates are doubled because they are placed inside quoted SQL
            // literals further down.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // The filter is built as a chain of " and ..." fragments, keeping only rows with
            // IsCharge 0 and a positive DebtsAmount. A customer or room ID whose converted value
            // is not above 0 adds no condition, so the query then spans every customer or room the
            // other conditions allow.
            string strSQL = " and IsCharge = 0 ";
            if (AppGlobal.StrToLong(strCustID) > 0)
                strSQL += string.Format(" AND CustID={0} ", AppGlobal.StrToLong(strCustID));
            if (AppGlobal.StrToLong(strRoomID) > 0)
                strSQL += string.Format(" AND RoomID={0} ", AppGlobal.StrToLong(strRoomID));
            strSQL += " and DebtsAmount > 0 ";
            // Rows with IsPrec set are excluded. A NULL IsPrec counts as 0 through isnull and
            // stays in.
            strSQL += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" means no condition on that column. Any other string is
            // converted with StrToInt and compared, with a NULL column value treated as 0.
            if (IsProperty != "2")
            {
                strSQL = strSQL + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Removes every character except digits, commas, quotes and spaces before the IDs
                // go into the IN list.
                strSQL = strSQL + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,' ]", "") + ")";
            }

            // When iFeesDueDateType is 2, a charge also matches on NewAccountsDuedate. The whole
            // OR is wrapped in parentheses, which keeps it from escaping the AND conditions before
            // it.
            string dSql = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";

            // Only type 2 adds the second due-date column. Every other value filters on
            // AccountsDueDate alone.
            if (iFeesDueDateType == 2)
            {
                dSql = dSql + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }


            strSQL = strSQL + " and (" + dSql + ")";



            // ldtb is the charge list the rest of the method reads. Its row order decides which
            // charges are adjacent and so which can merge. Its first row supplies the customer
            // name, room sign and CommID used in page headers and in the remote request.
            DataTable ldtb = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFeesWithLateFee_Filter(strSQL);
            #endregion

            //字段说明
            //CostName、RoomSign、CommName、CustName、FeesOID、DueAmount、Factor、StanMemo、FactDate
            #region 获取打印方法
            //该片段用于区分获得面积方式
            if (ldtb.Rows.Count > 0)
            {
                //自然合并单元格,必须前后同时取值进行对比才能知道改循环内的key-value值
                string strCostName = "";
                // Per-row values of the current charge, overwritten on every pass of the loop
                // below.
                string strFeesDueDate = "";
                string strStarDate = "";
                string strEndDate = "";
                string strReadingsState = "";
                string strReadingsEnd = "";
                string strDosage = "";
                string strRoomSign = "";
                string strStandMemo = "";

                //合并单元格
                long lCostID = 0;
                // Keys of the current row. The merge test compares them one by one with the
                // b-prefixed keys read from the next row.
                long lCustID = 0;
                long lRoomID;
                long lHandID;
                long lIncidentID;
                long lLeaseContID;
                long lContID;

                //对比打印方式
                decimal decPreStanAmount;
                string strMeterSign = "";

                //传值到XML其他通用
                string Qj = "";//起止日期


                //合并知道首条的key-value
                long bCostID = 0;
                // Keys of the look-ahead row, read again on every pass before the merge test.
                long bCustID = 0;
                long bRoomID = 0;
                long bHandID = 0;
                long bIncidentID = 0;
                long bLeaseContID = 0;
                long bContID = 0;
                string bStarDate = "";

                //判断普通打印方式
                decimal decbPreStanAmount;
                string strbMeterSign = "";

                //传值到XML通用变量
                string strQd = "";
                // strQd and strZd hold the first start date and the latest end date of the open
                // group. strQd is set only while empty, so it keeps the first row's start until
                // the group is written.
                string strZd = "";
                decimal decYcsAmount;
                decimal decAccountsDueAmount;

                decYcsAmount = 0;
                decAccountsDueAmount = 0;

                //传值到XML通用变量
                string bQd = "";
                // bQd and bZd hold the first start reading and the latest end reading of the open
                // group. bYcsAmount and bAccountsDueAmount hold its running late fee and total.
                // All four are cleared after each written row.
                string bZd = "";
                decimal bYcsAmount;
                decimal bAccountsDueAmount;

                bYcsAmount = 0;
                bAccountsDueAmount = 0;



                //统计总金额
                int iRow = ldtb.Rows.Count;
                // Position of dr in ldtb. It is kept in step with the foreach so the look-ahead
                // can read the row at i + 1.
                int i = 0;

                // A single row would only be compared with itself through the wrap-around. Turning
                // merging off sends it down the one-line-per-charge path.
                if (ldtb.Rows.Count == 1)//单条数据,不能合并
                {
                    strIsComb = "0";
                }

                // Each pass writes at most one row into Ark. Merging writes only when a group
                // closes, and the unmerged path writes on every pass.
                foreach (DataRow dr in ldtb.Rows)
                {
                    // Collects each fetched FeesId as a JSON object with a trailing comma. These
                    // are used only for the remote code request below.
                    yujishen = yujishen + "{\"FeesId\":\"" + dr["FeesId"].ToString() + "\"},";


                    //按费用项目,客户,房号,抄表记录ID汇总
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    // Unit price compared in the merge test. Decimal equality compares values, so
                    // 2.0 and 2.00 count as the same price.
                    decPreStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());

                    strMeterSign = dr["MeterSign"].ToString();

                    strRoomSign = dr["RoomSign"].ToString();
                    strStandMemo = dr["StanMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    // Start and end of the charge period after StrDateToDate. The merge test
                    // parses them with StrToDate to check whether the next period follows on.
                    strStarDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // Meter start, end and usage are looked up in StanMemo by key. For ordinary
                    // charges they still feed bQd and bZd, but they are printed only when
                    // MeterSign is set.
                    strReadingsState = AppGlobal.GetStanMemoValue(strStandMemo, "StartDegree");
                    strReadingsEnd = AppGlobal.GetStanMemoValue(strStandMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStandMemo, "Dosage");
                    if (strFeesDueDate != "")
                    {
                        Qj = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }
                    // Amount due and late fee of this row. Every printed amount adds the two, so
                    // 100 due with a 4.5 late fee prints je 104.5 and znj 4.5.
                    decAccountsDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());//应收金额
                    decYcsAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());//收滞纳金额

                    // Any value other than "1", including an empty string, takes the
                    // one-row-per-charge path in the else below.
                    if (strIsComb == "1")//合并单元格逻辑数据取值
                    {
                        // Looks one row ahead. On the last row the index wraps to row 0, but the
                        // last charge never merges with it, so the final group is closed and
                        // written.
                        int xx = i + 1;
                        if (xx >= iRow)
                        {
                            xx = 0;
                        }
                        // On the last pass drNext is row 0, and the xx != 0 part of the test below
                        // then forces the open group to close.
                        DataRow drNext = ldtb.Rows[xx];

                        //数据重新赋值,方便对比
                        bCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        bCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        bRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        bHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        bIncidentID = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        bLeaseContID = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        bContID = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        decbPreStanAmount = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        strbMeterSign = drNext["MeterSign"].ToString();
                        bStarDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());

                        // Rows stay in one merged group only while every key matches the next row:
                        // cost item, customer, room, meter reading, incident, lease, contract,
                        // meter sign and unit price. Any difference closes the group and writes it
                        // out.
                        if (xx != 0 && bCostID == lCostID && bCustID == lCustID && bRoomID == lRoomID && bHandID == lHandID && strbMeterSign == strMeterSign && bIncidentID == lIncidentID
                            && bLeaseContID == lLeaseContID && bContID == lContID && decPreStanAmount == decbPreStanAmount)//被收费项目
                        {
                            // Ordinary charges print start and end dates in qd and zd. Metered
                            // charges, those with a non-empty MeterSign, print readings and derive
                            // usage from them.
                            if (strMeterSign == "")//不为抄表记录
                            {
                                // Two periods count as continuous when the next one starts on the
                                // same day this one ends or the day after. For example, an end of
                                // 03-31 joins a start of 03-31 or 04-01.
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(bStarDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(bStarDate))
                                {
                                    // Same keys and a continuous period: the row is only added to
                                    // the open group and nothing is written yet. A run of three
                                    // such rows ending 01-31, 02-28 and 03-31 stays open until a
                                    // later row breaks the chain or the keys change.
                                    if (strQd == "")
                                    {
                                        strQd = strStarDate;
                                    }
                                    strZd = strEndDate;

                                    if (bQd == "")
                                    {
                                        bQd = strReadingsState;
                                    }
                                    bZd = strReadingsEnd;

                                    bYcsAmount += decYcsAmount;//收滞纳金额
                                    // The row total includes the late fee, so "je" is the amount
                                    // due plus the late fee. "znj" repeats the late fee part on
                                    // its own.
                                    bAccountsDueAmount += decAccountsDueAmount + decYcsAmount;//应收金额
                                }
                                else//应该还是属于该段中的合并
                                {
                                    // Same keys but a gap between periods. This row still joins
                                    // the open group, and the group is then written, so the next
                                    // row starts a new one. For example, a period ending 03-31
                                    // followed by one starting 05-01 prints two lines.
                                    if (strQd == "")
                                    {
                                        strQd = strStarDate;
                                    }
                                    strZd = strEndDate;

                                    if (bQd == "")
                                    {
                                        bQd = strReadingsState;
                                    }
                                    bZd = strReadingsEnd;

                                    bYcsAmount += decYcsAmount;//收滞纳金额
                                    bAccountsDueAmount += decAccountsDueAmount + decYcsAmount;//应收金额

                                    //!-------------------插入--------------
                                    DataRow newDr = Ark.NewRow();
                                    newDr["dybh"] = strRoomSign;
                                    newDr["fymc"] = strCostName;
                                    newDr["qj"] = Qj;
                                    newDr["qd"] = strQd;
                                    newDr["zd"] = strZd;
                                    // The qj set above from Qj is overwritten in both branches
                                    // here, so on this path the label always comes from strQd and
                                    // strZd.
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(strQd, strZd) > 0)
                                        {
                                            // The period label uses two-digit years. For example,
                                            // 2023-11 to 2024-02 prints "23.11-24.2". When both
                                            // dates fall in the same month it prints "23.11".
                                            // CorpID 1241 gets four-digit years instead.
                                            newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strQd).Month.ToString() + "-" + AppGlobal.StrToDate(strZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                        }
                                        else
                                        {
                                            newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strQd, strZd) > 0)
                                        {
                                            newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString() + "." + AppGlobal.StrToDate(strQd).Month.ToString() + "-" + AppGlobal.StrToDate(strZd).Year.ToString() + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                        }
                                        else
                                        {
                                            newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString() + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                        }
                                    }
                                    // When StanMemo has no Num entry, yl is not assigned on this
                                    // path, and the unset cell prints as empty text later.
                                    if (AppGlobal.GetStanMemoValue(strStandMemo, "Num") != "")
                                    {
                                        // Num is shown as an area, so a Num of 88.5 prints
                                        // "88.5㎡". CommID 100022 prints an empty cell instead.
                                        if (strCommID.ToString() != "100022")
                                        {
                                            newDr["yl"] = AppGlobal.GetStanMemoValue(strStandMemo, "Num") + "㎡";
                                        }
                                        else
                                        {
                                            newDr["yl"] = "";
                                        }
                                    }
                                    // Ordinary charges take the unit price from the StanAmount
                                    // entry of StanMemo. The metered paths use the Price entry.
                                    newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "StanAmount");
                                    // znj and je carry the group totals. Two merged rows with
                                    // amounts 50 and 60 and late fees 2 and 3 print znj 5 and je
                                    // 115.
                                    newDr["znj"] = bYcsAmount.ToString();
                                    newDr["je"] = bAccountsDueAmount.ToString();
                                    Ark.Rows.Add(newDr);
                                    Ark.AcceptChanges();
                                    // The start and end values and the totals must be cleared
                                    // after each written row. Otherwise the next group would
                                    // inherit this group's start date, start reading and amounts.
                                    strQd = "";
                                    strZd = "";

                                    bQd = "";
                                    bZd = "";

                                    bYcsAmount = 0;//收滞纳金额
                                    bAccountsDueAmount = 0;//应收金额

                                }
                            }
                            else//抄表记录
                            {
                                // Metered groups use the same continuity rule, comparing period
                                // dates and not readings. Continuous rows accumulate without
                                // writing.
                                if (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(bStarDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(bStarDate))
                                {
                                    //将到期日期赋值
                                    if (strQd == "")
                                    {
                                        strQd = strStarDate;
                                    }
                                    strZd = strEndDate;

                                    if (bQd == "")
                                    {
                                        bQd = strReadingsState;
                                    }
                                    bZd = strReadingsEnd;

                                    bYcsAmount += decYcsAmount;//收滞纳金额
                                    bAccountsDueAmount += decAccountsDueAmount + decYcsAmount;//应收金额
                                }
                                else//应该还是属于该段中的合并--加入判定,倒数第二(开始合并,没有则是第一个)--倒数第一(合并结束)
                                {
                                    //将到期日期赋值
                                    if (strQd == "")
                                    {
                                        // Gap between metered periods with the same keys: the
                                        // current row is folded in, and the group is written and
                                        // cleared, like the ordinary branch above.
                                        strQd = strStarDate;
                                    }
                                    strZd = strEndDate;

                                    if (bQd == "")
                                    {
                                        bQd = strReadingsState;
                                    }
                                    bZd = strReadingsEnd;

                                    bYcsAmount += decYcsAmount;//收滞纳金额
                                    bAccountsDueAmount += decAccountsDueAmount + decYcsAmount;//应收金额
                                    //!-------------------插入--------------
                                    DataRow newDr = Ark.NewRow();
                                    newDr["dybh"] = strRoomSign;
                                    newDr["fymc"] = strCostName;
                                    // On this metered path qj keeps the due-month label Qj of the
                                    // current row, in the yyyy年MM月 form, unlike the ordinary path,
                                    // which rebuilds the label from the dates.
                                    newDr["qj"] = Qj;
                                    newDr["qd"] = bQd;
                                    newDr["zd"] = bZd;
                                    // For metered charges the usage is the last end reading minus
                                    // the first start reading in the group. For example, 120 to
                                    // 185 gives 65.
                                    newDr["yl"] = (AppGlobal.StrToDec(bZd) - AppGlobal.StrToDec(bQd)).ToString();
                                    // Metered unit price comes from the Price entry of StanMemo.
                                    newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "Price");
                                    newDr["znj"] = bYcsAmount.ToString();
                                    newDr["je"] = bAccountsDueAmount.ToString();
                                    Ark.Rows.Add(newDr);
                                    Ark.AcceptChanges();
                                    //----------------Clear数据-----------
                                    strQd = "";
                                    strZd = "";

                                    bQd = "";
                                    bZd = "";

                                    bYcsAmount = 0;//收滞纳金额
                                    bAccountsDueAmount = 0;//应收金额
                                }
                            }
                        }
                        else//合并后之前的值变化
                        {

                            //将到期日期赋值
                            if (strQd == "")
                            {
                                strQd = strStarDate;
                            }
                            // Reached when the next row's keys differ or this is the last row. The
                            // current row is folded into any open group, and the group is written
                            // now. With no open group it becomes a one-row group, so the
                            // first-value fields come from this row.
                            strZd = strEndDate;

                            bYcsAmount += decYcsAmount;//收滞纳金额
                            bAccountsDueAmount += decAccountsDueAmount + decYcsAmount;//应收金额

                            if (bQd == "")
                            {
                                bQd = strReadingsState;
                            }
                            bZd = strReadingsEnd;

                            DataRow newDr = Ark.NewRow();
                            newDr["dybh"] = strRoomSign;
                            newDr["fymc"] = strCostName;
                            // qj is first built with two-digit years. Metered rows keep that
                            // label, while ordinary rows rebuild it below with the CorpID 1241
                            // rule.
                            if (AppGlobal.CompDateMonth(strQd, strZd) > 0)
                            {
                                newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strQd).Month.ToString() + "-" + AppGlobal.StrToDate(strZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                            }
                            else
                            {
                                newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                            }

                            //对比打印方式
                            if (strMeterSign != "")
                            {
                                // Metered rows print the group's first start reading and last end
                                // reading, and the usage spans the whole group.
                                newDr["qd"] = bQd;
                                newDr["zd"] = bZd;
                                newDr["yl"] = (AppGlobal.StrToDec(bZd) - AppGlobal.StrToDec(bQd)).ToString();
                                newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "Price");
                            }
                            else
                            {
                                newDr["qd"] = strQd;
                                newDr["zd"] = strZd;
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strQd, strZd) > 0)
                                    {
                                        newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strQd).Month.ToString() + "-" + AppGlobal.StrToDate(strZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                    }
                                    else
                                    {
                                        newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strQd, strZd) > 0)
                                    {
                                        newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString() + "." + AppGlobal.StrToDate(strQd).Month.ToString() + "-" + AppGlobal.StrToDate(strZd).Year.ToString() + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                    }
                                    else
                                    {
                                        newDr["qj"] = AppGlobal.StrToDate(strQd).Year.ToString() + "." + AppGlobal.StrToDate(strZd).Month.ToString();
                                    }
                                }
                                // Unlike the gap branch above, an empty Num here writes an
                                // explicit empty yl.
                                if (AppGlobal.GetStanMemoValue(strStandMemo, "Num") != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        newDr["yl"] = AppGlobal.GetStanMemoValue(strStandMemo, "Num") + "㎡";
                                    }
                                    else
                                    {
                                        newDr["yl"] = "";
                                    }
                                }
                                else
                                {
                                    newDr["yl"] = "";
                                }
                                newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "StanAmount");
                            }
                            newDr["znj"] = bYcsAmount.ToString();
                            newDr["je"] = bAccountsDueAmount.ToString();
                            Ark.Rows.Add(newDr);
                            Ark.AcceptChanges();
                            //清空合并单元格
                            strQd = "";
                            strZd = "";

                            bQd = "";
                            bZd = "";

                            bYcsAmount = 0;//收滞纳金额
                            bAccountsDueAmount = 0;//应收金额
                        }
                    }
                    else//自然合并单元格一条一条的数据取值
                    {
                        // One printed line per charge. No group state is used, so strQd, bQd and
                        // the b-prefixed totals are never touched on this path.
                        DataRow newDr = Ark.NewRow();
                        newDr["dybh"] = strRoomSign;
                        newDr["fymc"] = strCostName;
                        // Unmerged rows are labelled with the period's end month, for example
                        // "24年3月". When the end date is empty, the due date is used instead.
                        if (strEndDate != "")
                        {
                            newDr["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            newDr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }

                        //对比打印方式
                        if (strMeterSign != "")
                        {
                            // Metered charges print the row's own readings and the Dosage entry as
                            // usage, with no subtraction.
                            newDr["qd"] = strReadingsState;
                            newDr["zd"] = strReadingsEnd;
                            newDr["yl"] = strDosage;
                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "Price");
                        }
                        else
                        {
                            // Ordinary charges print their own period dates. qj is set again with
                            // the same end-month rule used just above.
                            newDr["qd"] = strStarDate;
                            newDr["zd"] = strEndDate;
                            if (strEndDate != "")
                            {
                                newDr["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                newDr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }

                            if (AppGlobal.GetStanMemoValue(strStandMemo, "Num") != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    newDr["yl"] = AppGlobal.GetStanMemoValue(strStandMemo, "Num") + "㎡";
                                }
                                else
                                {
                                    newDr["yl"] = "";
                                }
                            }
                            else
                            {
                                newDr["yl"] = "";
                            }
                            newDr["ddj"] = AppGlobal.GetStanMemoValue(strStandMemo, "StanAmount");
                        }

                        newDr["znj"] = decYcsAmount.ToString();
                        newDr["je"] = (decAccountsDueAmount + decYcsAmount).ToString();
                        Ark.Rows.Add(newDr);
                        Ark.AcceptChanges();
                    }
                    // i must advance on every path so the look-ahead stays exactly one row ahead
                    // of dr.
                    i += 1;
                }
            }
            // The request runs only when at least one charge was fetched and either the
            // corporation name matches the check or CorpID is 2155. Otherwise returnStrPrintSign
            // stays empty for every page.
            if (yujishen != "" && (CorpName.Contains("彰泰") || strCorpID == "2155"))
            {
                yujishen = yujishen.TrimEnd(',');
                // The target URL is read from the PostCode setting through GetWebSettings.
                string post_url = GetWebSettings("PostCode");//配置文件URL地址
                // The JSON list of FeesId values comes from yujishen with its trailing comma
                // trimmed. CommID is taken from the first fetched charge row, so this relies on
                // ldtb having rows, which yujishen being non-empty guarantees.
                string post_data = "CommID=" + ldtb.Rows[0]["CommID"].ToString() + "&RoomID=" + AppGlobal.StrToLong(strRoomID).ToString() + "&CustID=" + AppGlobal.StrToLong(strCustID.ToString())+ "&PayData={\"Type\":1,\"Data\":[" + yujishen + "] }";//组后台参数
                // Post is called before the try, so only the parsing and field reads below are
                // covered by its catch. For two charges the body ends with
                // PayData={"Type":1,"Data":[{"FeesId":"11"},{"FeesId":"12"}] }.
                var result = Post(post_url, post_data);//调用POST方法返回值
                try
                {
                    // Any parse failure, or a response without "data" or "msg", falls into the
                    // catch. The page then carries a fixed error text in place of the code, and
                    // the notices are still produced.
                    var ss = Newtonsoft.Json.Linq.JObject.Parse(result);
                    returnStrPrintSign = ss["data"].ToString();
                    // An empty "data" value falls back to the server's "msg" text, so the printed
                    // field always shows something from the response.
                    if (returnStrPrintSign == "")
                    {
                        returnStrPrintSign = ss["msg"].ToString(); ;
                    }
                }
                catch (Exception)
                {
                    returnStrPrintSign = "服务器返回错误!";
                }

            }

            #region 计算金额
            // Arrears use their own filter. CustID and RoomID are always added, even when they
            // convert to 0. No IsProperty, CostID or NewAccountsDuedate condition applies, so
            // every cost item due before the range counts.
            string strSQL2 = " and IsCharge = 0 ";
            strSQL2 = strSQL2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strSQL2 += " and DebtsAmount > 0 ";
            // Arrears are unpaid charges for the same customer and room that fell due before the
            // start of the requested range. These are kept apart from the period being printed.
            strSQL2 = strSQL2 + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            strSQL2 += "  and isnull(IsPrec,0) = 0  ";
            // The condition string is handed over through SQLEx on a TbHSPRFees object, which is
            // passed by ref to HSPR_Fees_Base_Filter.
            DBComTables.Charges.TbHSPRFees clsHpp2 = new DBComTables.Charges.TbHSPRFees();
            clsHpp2.SQLEx = strSQL2;
            DataTable ldtb2 = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref clsHpp2);

            if (ldtb2.Rows.Count > 0)
            {
                for (int i = 0; i < ldtb2.Rows.Count; i++)
                {
                    // Only DebtsAmount, the outstanding part, is summed, so debts of 80 and 40
                    // give arrears of 120.
                    decArrearsAmount = decArrearsAmount + AppGlobal.StrToDec(ldtb2.Rows[i]["DebtsAmount"].ToString());

                }
            }
            #endregion

            // With no display rows, no page is built and InsertReportPayment is never called.
            if (Ark.Rows.Count > 0)
            {
                int iUsePage = 0;

                // MaxRow sets both the rows per page and how far the padding loop numbers its
                // empty tags.
                int MaxRow = 10;//一页最大个数

                if (CorpName.Contains("彰泰"))
                {
                    MaxRow = 10;

                }

                // Ceiling division. For example, 23 rows with MaxRow 10 gives 3 pages, and 20 rows
                // gives 2.
                if (Ark.Rows.Count % MaxRow == 0)
                {
                    iUsePage = Ark.Rows.Count / MaxRow;
                }
                else
                {
                    iUsePage = Ark.Rows.Count / MaxRow + 1;
                }
                decimal ljyjAmount;
                ljyjAmount = 0;
                // The total of every line of the notice, which each page's threshold test uses.
                decimal decNoticeAmount = 0;
                // decNoticeAmount is computed once over all of Ark, so it is the same for every
                // page. Rows with je 104.5 and 115 give 219.5.
                foreach (DataRow drTotal in Ark.Rows)
                {
                    decNoticeAmount += AppGlobal.StrToDec(drTotal["je"].ToString());
                }

                // ljyjAmount is never reset between pages, so each page's "bcyj" uses the
                // running total of every page so far, not just that page.
                for (int i = 0; i < iUsePage; i++)
                {
                    // iMax is the exclusive end index of this page, clipped to the row count. With
                    // 23 rows, page index 2 covers rows 20 to 22, k ends at 3, and padding fills
                    // slots 4 to 10.
                    int iMax = (i + 1) * MaxRow;
                    int k = 0;
                    StringBuilder sbArk = new StringBuilder("");
                    StringBuilder sbArkNo = new StringBuilder("");
                    decimal decPrecAmount;
                    decPrecAmount = 0;
                    if (iMax > Ark.Rows.Count)
                        iMax = Ark.Rows.Count;

                    // Each page is one ROW element holding header tags, MaxRow numbered sets of
                    // row tags, then the summary tags.
                    sbArk.Append("<ROW>");

                    // Substring(0, 4) throws if strCommID is shorter than four characters.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        // These CommID cases show the community name and room sign only. The final
                        // else also puts the customer name before the bracket. All of them read
                        // the first fetched charge row.
                        sbArk.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(ldtb.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "128001" || strCommID == "119601")
                    {
                        sbArk.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(ldtb.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else if (strCommID == "126201")
                    {
                        // Appends the first character of RoomSign after the bracket. Substring
                        // throws if RoomSign is empty.
                        sbArk.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(ldtb.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(ldtb.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                    }
                    else
                    {
                        sbArk.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(ldtb.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(ldtb.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }


                    if (strCommID == "120502")
                    {
                        // CommID 120502 leaves the period tag empty. Every other community shows
                        // the requested range as two yyyy年MM月dd日 dates joined by 至.
                        sbArk.Append("<fyqj>" + "" + "</fyqj>");
                    }
                    else
                    {
                        sbArk.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }

                    DataTable ldtb_Base;//预存余额
                    // Rows are numbered per page from 1. Tag names such as dybh1…dybhN must match
                    // the report template fields.
                    for (int j = i * MaxRow; j < iMax; j++)
                    {
                        // k counts the rows placed on this page. The padding loop below continues
                        // numbering from k + 1.
                        k = k + 1;
                        field = "dybh" + k.ToString();
                        sbArk.Append("<" + field + ">" + System.Security.SecurityElement.Escape(Ark.Rows[j]["dybh"].ToString()) + "</" + field + ">");
                        field = "fymc" + k.ToString();
                        sbArk.Append("<" + field + ">" + System.Security.SecurityElement.Escape(Ark.Rows[j]["fymc"].ToString()) + "</" + field + ">");
                        field = "qj" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["qj"].ToString() + "</" + field + ">");
                        field = "qd" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["qd"].ToString() + "</" + field + ">");
                        field = "zd" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["zd"].ToString() + "</" + field + ">");
                        field = "yl" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["yl"].ToString() + "</" + field + ">");
                        // The dj tags are filled from the ddj column of Ark.
                        field = "dj" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["ddj"].ToString() + "</" + field + ">");
                        field = "znj" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["znj"].ToString() + "</" + field + ">");
                        field = "je" + k.ToString();
                        sbArk.Append("<" + field + ">" + Ark.Rows[j]["je"].ToString() + "</" + field + ">");


                        // ljyjAmount gains each printed je. After the second page of a 23-row
                        // notice it holds the sum of rows 0 to 19.
                        ljyjAmount = ljyjAmount + AppGlobal.StrToDec(Ark.Rows[j]["je"].ToString());

                    }
                    if (Ark.Rows.Count > 0)
                    {
                        qianzhui = 0;
                    }
                    else
                    {
                        qianzhui = 1;
                    }
                    // Pads the rest of the page with empty tags up to MaxRow, so every page has
                    // the same fixed set of fields.
                    for (int j = k + 1; j <= MaxRow; j++)
                    {
                        field = "dybh" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "fymc" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "qj" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "qd" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "zd" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "yl" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "dj" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "znj" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                        field = "je" + j.ToString();
                        sbArk.Append("<" + field + ">" + "</" + field + ">");
                    }

                    // The prepaid balance is read again on every page. CorpID 1213 uses the IsPrec
                    // variant of the query. With no row returned, the balance stays 0.
                    ldtb_Base = null;
                    if (strCorpID != "1213")
                    {
                        // Only the first returned row's PrecAmount is read, and it is printed as
                        // yjye.
                        ldtb_Base = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    else
                    {
                        ldtb_Base = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    if (ldtb_Base.Rows.Count > 0)
                    {
                        decPrecAmount = AppGlobal.StrToDec(ldtb_Base.Rows[0]["PrecAmount"].ToString());
                    }

                    // All three branches write the same summary fields, so every page carries the
                    // totals.
                    if (iUsePage == 1)
                    {
                        decimal zojAmount;
                        zojAmount = 0;
                        // ljyj is the running total plus arrears, so 300 printed so far plus 120
                        // of arrears gives 420. bcyjdx carries the same number as bcyj.
                        zojAmount = ljyjAmount + decArrearsAmount;
                        sbArk.Append("<bcyj>" + ljyjAmount + "</bcyj>");
                        sbArk.Append("<bcyjdx>" + ljyjAmount + "</bcyjdx>");
                        sbArk.Append("<qqqf>" + decArrearsAmount + "</qqqf>");
                        sbArk.Append("<ljyj>" + zojAmount.ToString() + "</ljyj>");
                        sbArk.Append("<yjye>" + decPrecAmount + "</yjye>");
                        sbArk.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbArk.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                        // nyr uses the current culture's short date format.
                        sbArk.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // Across pages bcyj grows. Ten rows of 20 per page give 200 on the first
                        // page and 400 on the second, so only the last page shows the full notice
                        // total.
                        if (i + 1 == iUsePage)
                        {
                            decimal zojAmount;
                            zojAmount = 0;
                            zojAmount = ljyjAmount + decArrearsAmount;

                            sbArk.Append("<bcyj>" + ljyjAmount + "</bcyj>");
                            sbArk.Append("<bcyjdx>" + ljyjAmount + "</bcyjdx>");
                            sbArk.Append("<qqqf>" + decArrearsAmount + "</qqqf>");
                            sbArk.Append("<ljyj>" + zojAmount.ToString() + "</ljyj>");
                            sbArk.Append("<yjye>" + decPrecAmount + "</yjye>");
                            sbArk.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbArk.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                            sbArk.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            decimal zojAmount;
                            zojAmount = 0;
                            zojAmount = ljyjAmount + decArrearsAmount;
                            sbArk.Append("<bcyj>" + ljyjAmount + "</bcyj>");
                            sbArk.Append("<bcyjdx>" + ljyjAmount + "</bcyjdx>");
                            sbArk.Append("<qqqf>" + decArrearsAmount + "</qqqf>");
                            sbArk.Append("<ljyj>" + zojAmount.ToString() + "</ljyj>");
                            sbArk.Append("<yjye>" + decPrecAmount + "</yjye>");
                            sbArk.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbArk.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                            sbArk.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    // returnStrPrintSign goes into a tag chosen by corporation name or CorpID.
                    // Where the request above was not made, the tag is written empty.
                    if (CorpName.Contains("隆基泰和"))
                    {
                        sbArk.Append("<ljth>" + returnStrPrintSign + "</ljth>");
                    }
                    if (CorpName.Contains("彰泰"))
                    {
                        sbArk.Append("<ztcode>" + returnStrPrintSign + "</ztcode>");
                    }
                    if (strCorpID == "2155")
                    {
                        sbArk.Append("<n2155>" + returnStrPrintSign + "</n2155>");
                    }
                    if (strCorpID == "1528")
                    {
                        // These two tags carry fixed text, not the remote reply.
                        sbArk.Append("<n1528>code</n1528>");
                    }
                    if (CorpName.Contains("长信"))
                    {
                        sbArk.Append("<CxCode>00001</CxCode>");
                    }
                    sbArk.Append("</ROW>");

                    // Dispose runs once per page iteration but is harmless after the first. ldtb
                    // is not read again after the header lines above.
                    ldtb.Dispose();

                    //大额收费提醒
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            // Each page is saved only when the notice total meets the chosen
                            // comparison against deAmount, so all its pages pass or fail together.
                            case "<>":
                                if (decNoticeAmount != deAmount)
                                {
                                    // Each stored page passes the page XML, the text of sbArkNo,
                                    // qianzhui and UseRepID along with the range, user, customer
                                    // and room.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbArk.ToString(), sbArkNo.ToString(), qianzhui, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (decNoticeAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbArk.ToString(), sbArkNo.ToString(), qianzhui, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (decNoticeAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbArk.ToString(), sbArkNo.ToString(), qianzhui, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (decNoticeAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbArk.ToString(), sbArkNo.ToString(), qianzhui, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // Any other symbol, such as "<" or "<=", reaches this branch and no
                            // page is stored.
                            default:
                                break;
                        }
                    }
                }
            }
            #endregion
        }
    }
}
