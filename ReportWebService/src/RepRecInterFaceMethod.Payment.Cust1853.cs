/*
 * Builds paged payment-notice XML for one customer and hands each page to InsertReportPayment.
 * Unpaid fees for the period are read into an in-memory line table, and when strIsComb is "1" runs
 * of adjacent fees with matching keys and contiguous periods are folded into one line. Earlier
 * arrears for the room and a prepaid balance are then looked up. The lines are cut into pages of
 * six, or ten when CorpName holds one particular substring, and each page is written as a ROW
 * element with numbered slots, totals on its last page only. For that same substring the fee ids
 * are first posted to a configured URL and the reply's data goes onto every page; a page is stored
 * only when the whole notice's total passes the strCompSymbol test against deAmount.
 */
using System;
using System.Data;
using System.Text;
using Dapper;
using DBComTables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Period bounds arrive as strings and serve twice: as SQL literals in the fee filters and,
        /// through AppGlobal.StrToDate, as the fyqj header text. strIsComb "1" asks for merged
        /// lines; strCompSymbol and deAmount together decide whether any page is stored at all.
        /// </summary>
        public void CrePaymentRepName_Cust1853(string LoginSQLConnStr,string strCustID, string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, 
            string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Collects one JSON object per fee row, each followed by a comma, so two fees give
            // {"FeesId":"x"},{"FeesId":"y"}, and the trailing comma is trimmed just before the
            // post.
            string FeesIds = "";
            //彰泰专用
            string strData = "";
            // Set on every page before it is stored and passed to InsertReportPayment.
            int iIsEmpty;
            string MsgTitle = "";
            decimal BeforeBalance;
            BeforeBalance = 0;
            // Kept as a separate copy of the inscription name, which is what the xqmc element of
            // every page is built from.
            string strDelInscribeName = strInscribeName;

            // Holds one row per printed notice line, built by the fee loop and read back by the
            // page loop. The column names match the XML slot prefixes, except ddj, which is
            // written out under the tag dj.
            System.Data.DataTable mydt = new DataTable();
            mydt.Columns.Add("dybh", Type.GetType("System.String"));
            mydt.Columns.Add("fymc", Type.GetType("System.String"));
            mydt.Columns.Add("qj", Type.GetType("System.String"));
            mydt.Columns.Add("qd", Type.GetType("System.String"));
            mydt.Columns.Add("zd", Type.GetType("System.String"));
            mydt.Columns.Add("yl", Type.GetType("System.String"));
            mydt.Columns.Add("ddj", Type.GetType("System.String"));
            mydt.Columns.Add("je", Type.GetType("System.String"));     

            // Single quotes are doubled because both dates are pasted into quoted SQL literals
            // below; a null date becomes an empty string rather than failing at Replace.
            string safeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string safeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // The filter is a chain of AND clauses handed to HSPR_ContributionsFees_Filter. Every
            // id goes through StrToLong first, so only a number reaches the SQL text.
            string FeesSql = " and IsCharge = 0 ";
            FeesSql = FeesSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            FeesSql = FeesSql + " and DebtsAmount > 0 ";
            FeesSql = FeesSql + "  and isnull(IsPrec,0) = 0  ";
    
            // An IsProperty of "2" adds no condition on IsProperty at all; any other value is
            // parsed as a number that the column must equal.
            if (IsProperty != "2") //不等于同时设置长幼
            {
                FeesSql = FeesSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToLong(IsProperty).ToString() + " ";
            }

            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated entry is trimmed and parsed on its own, so "3, 7" becomes
                // "and CostID in ( 3,7)".
                FeesSql = FeesSql + " and CostID in ( " + string.Join(",", Array.ConvertAll(strCostIDs.Split(','), x => AppGlobal.StrToLong(x.Trim()).ToString())) + ")";
            }

            // The date test is built apart from the AND chain so that the optional OR clause can
            // sit with it inside one pair of parentheses.
            string strFeesSQL = "AccountsDueDate between '" + safeStateDate + "' and '" + safeEndDate + "'";
            if (iFeesDueDateType == 2) //是否按产生日期
            {
                // With type 2 a fee also qualifies when NewAccountsDuedate falls in the period,
                // even if AccountsDueDate does not.
                strFeesSQL = strFeesSQL + " or NewAccountsDuedate between '" + safeStateDate + "' and '" + safeEndDate + "' ";
            }

            // The parentheses keep the OR from escaping the AND chain; without them any row
            // matching the NewAccountsDuedate range would pass regardless of customer, debt or
            // cost filters.
            FeesSql = FeesSql + " and (" + strFeesSQL + ")";

            // The same rule object serves three queries: the period's fees, the earlier arrears
            // and the prepaid balance.
            BusinessRule.TWBusinRule objRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            System.Data.DataTable tbFeesInfo = objRule.HSPR_ContributionsFees_Filter(FeesSql);

            // With no matching fee the line table stays empty, FeesIds stays empty, no post is
            // made and no page is stored.
            if (tbFeesInfo.Rows.Count>0)
            {
                string CostName = "";
                string FeesDueDate = "";
                string PerFeesStateDate = "";
                string PerFeesEndDate = "";
                string StartDegree = "";
                string EndDegree = "";
                string Dosage = "";
                string RoomSign = "";
                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;
                long IncidentID = 0;
                long LeaseContID = 0;
                long ContID = 0;
                string MeterSign = "";
                decimal PerStanAmount;
                PerStanAmount = 0;
                decimal DueAmount;
                DueAmount = 0;
                decimal IsUpDate;
                IsUpDate = 0;
                decimal newDate;
                newDate = 0;
                string FeesNum = "";
                string StanMemo = "";
                string FeesMemo = "";
                // The next-prefixed values are reloaded from the lookahead row on every merged
                // iteration and compared with the current row's values to decide whether the run
                // continues.
                string nextFeesStateDate = "";
                string nextFeesEndDate = "";
                long nextCostID = 0;
                long nextCustID = 0;
                long nextRoomID = 0;
                long nextHandID = 0;
                long nextIncidentID = 0;
                long nextLeaseContID = 0;
                long nextContID = 0;
                decimal nextPerStanAmount;
                nextPerStanAmount = 0;
                string nextMeterSign = "";
                // These four fields describe the open merge run. The start values are set only
                // while empty, so they keep the first row of the run, and the end values follow
                // the latest row. An empty oldFeesStateDate means no run is open, and the run's
                // amount builds up in CombAmount.
                string oldFeesStateDate = "";
                string oldFeesEndDate = "";
                string oldStartDegree = "";
                string oldEndDegree = "";
                decimal CombUpDate;
                CombUpDate = 0;
                decimal CombAmount;
                CombAmount = 0;
                decimal SumDueAmount;
                SumDueAmount = 0;

                // Used by the merge lookahead to detect that the current row is the last one.
                int maxIndex = tbFeesInfo.Rows.Count;

                // A single fee is always sent through the unmerged branch, which labels its period
                // as "yy年M月" and uses that fee's own amount.
                if (tbFeesInfo.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                // Position of the current row within tbFeesInfo, needed because foreach gives no
                // index for the lookahead.
                int index = 0;

                foreach (System.Data.DataRow dr in tbFeesInfo.Rows)
                {
                    // Every fee row is listed here whether or not it is later merged, so the post
                    // carries all fee ids.
                    FeesIds = FeesIds + "{\"FeesId\":\"" + dr["FeesId"].ToString() + "\"},";
                    CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    MeterSign = dr["MeterSign"].ToString();

                    RoomSign = dr["RoomSign"].ToString();
                    StanMemo = dr["StanMemo"].ToString();
                    FeesMemo = dr["FeesMemo"].ToString();
                    CostName = dr["CostName"].ToString();
                    FeesDueDate = dr["FeesDueDate"].ToString();
                    PerFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    PerFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // Meter readings and usage come from StanMemo as strings; for a fee with no
                    // meter these are whatever GetStanMemoValue returns for an absent key.
                    StartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    EndDegree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    Dosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");

                    // FeesNum is declared outside the loop, so a row with an empty FeesDueDate
                    // keeps the previous row's value.
                    if (FeesDueDate != "")
                    {
                        FeesNum = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                    }

                    DueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());

                    // Running total over all fetched fee rows.
                    SumDueAmount += DueAmount;   //累计金额

                    // The row's amount under the name that the merge branches add into CombAmount.
                    newDate = DueAmount;

                    if (strIsComb == "1")
                    {
                        // Merging looks one row ahead. On the last row the index wraps to 0, and
                        // a wrapped index always closes the run so the last row is written out.
                        int Nowindex = index + 1; //合并开始
                        if (Nowindex >= maxIndex)
                        {
                            Nowindex = 0;
                        }
                        // With the wrap, the last row is compared with the first; the Nowindex !=
                        // 0 test below then sends it to the branch that closes the run.
                        System.Data.DataRow nextdr = tbFeesInfo.Rows[Nowindex];

                        nextCostID = AppGlobal.StrToLong(nextdr["CostID"].ToString());
                        nextCustID = AppGlobal.StrToLong(nextdr["CustID"].ToString());
                        nextRoomID = AppGlobal.StrToLong(nextdr["RoomID"].ToString());
                        nextHandID = AppGlobal.StrToLong(nextdr["HandID"].ToString());
                        nextIncidentID = AppGlobal.StrToLong(nextdr["IncidentID"].ToString());
                        nextLeaseContID = AppGlobal.StrToLong(nextdr["LeaseContID"].ToString());
                        nextContID = AppGlobal.StrToLong(nextdr["ContID"].ToString());
                        nextPerStanAmount = AppGlobal.StrToDec(nextdr["PerStanAmount"].ToString());
                        nextMeterSign = nextdr["MeterSign"].ToString();
                        nextFeesStateDate = AppGlobal.StrDateToDate(nextdr["FeesStateDate"].ToString());
                        nextFeesEndDate = AppGlobal.StrDateToDate(nextdr["FeesEndDate"].ToString());

                        // Two rows may merge only when they share cost, customer, room, HandID,
                        // meter sign, IncidentID, lease and contract ids and PerStanAmount. Any
                        // difference, or the wrapped last row, closes the run with this row as its
                        // last member.
                        if ( Nowindex != 0 && nextCostID == CostID && nextCustID == CustID && nextRoomID == RoomID && nextHandID == HandID && nextMeterSign == MeterSign
                            && IncidentID == nextIncidentID && LeaseContID == nextLeaseContID && ContID == nextContID && PerStanAmount == nextPerStanAmount)  //相等，开始合并
                        {
                            // Both branches below apply the same contiguity test and the same run
                            // handling; only the content of the written row depends on MeterSign.
                            if (MeterSign == "")
                            {
                                // Periods are contiguous when the next start equals this end or
                                // the day after it. A period that ends on the last day of a month
                                // followed by one starting on the first of the next month extends
                                // the run, and a longer gap closes it.
                                if (AppGlobal.StrToDate(PerFeesEndDate) == AppGlobal.StrToDate(nextFeesStateDate) || AppGlobal.StrToDate(PerFeesEndDate).AddDays(1) == AppGlobal.StrToDate(nextFeesStateDate))
                                {
                                    if (oldFeesStateDate == "")
                                    {
                                        oldFeesStateDate = PerFeesStateDate;
                                    }
                                    // The run is extended: its start stays as first set, its end
                                    // moves to this row, and this row's amount is added without
                                    // writing a line yet.
                                    oldFeesEndDate = PerFeesEndDate;
                                    if (oldStartDegree == "")
                                    {
                                        oldStartDegree = StartDegree;
                                    }
                                    oldEndDegree = EndDegree;
                                    CombAmount += newDate;
                                }
                                else
                                {
                                    // The key matches but the periods are not contiguous, so this
                                    // row becomes the last member of the run and the run is
                                    // written now. The next row then starts a new run.
                                    if (oldFeesStateDate == "")
                                    {
                                        oldFeesStateDate = PerFeesStateDate;
                                    }
                                    oldFeesEndDate = PerFeesEndDate;
                                    if (oldStartDegree == "")
                                    {
                                        oldStartDegree = StartDegree;
                                    }
                                    oldEndDegree = EndDegree;
                                    CombUpDate += IsUpDate;
                                    CombAmount += newDate;

                                    System.Data.DataRow dr_1 = mydt.NewRow();
                                    dr_1["dybh"] = RoomSign; //门牌号
                                    dr_1["fymc"] = CostName;//费用名称
                                    // FeesNum, the due month of the current row, is the label, and
                                    // metered lines keep it; unmetered lines replace it with the
                                    // date range below.
                                    dr_1["qj"] = FeesNum;
                                    if (MeterSign != "")
                                    {
                                        dr_1["qd"] = oldStartDegree;//起度
                                        dr_1["zd"] = oldEndDegree;//止度
                                        // Usage is end reading minus start reading across the
                                        // whole run; a run read from 120 up to 185 shows 65.
                                        dr_1["yl"] = (AppGlobal.StrToDec(oldEndDegree) - AppGlobal.StrToDec(oldStartDegree)).ToString();//用量
                                        dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price"); //单价
                                    }
                                    else
                                    {
                                        dr_1["qd"] = oldFeesStateDate;
                                        dr_1["zd"] = oldFeesEndDate;
                                        // When CompDateMonth reports a positive value the label is
                                        // the full range "yy.M.d-yy.M.d". Otherwise it is one
                                        // "yy.M.d", taking the year from the start date and the
                                        // month and day from the end date.
                                        if (AppGlobal.CompDateMonth(oldFeesStateDate, oldFeesEndDate) > 0)
                                        {
                                            dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(oldFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                        }
                                        // The quantity from StanMemo is shown with a ㎡ suffix. For
                                        // the one listed strCommID the column is blanked, and when
                                        // Num is empty yl is left unset and prints as an empty
                                        // string.
                                        string strNum1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum1 = strNum1 + "㎡";
                                                dr_1["yl"] = strNum1;//用量
                                            }
                                            else
                                            {
                                                dr_1["yl"] = "";
                                            }
                                        }
                                        dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount"); //单价
                                    }
                                    // The line amount is the run's sum, not this row's DueAmount
                                    // alone.
                                    dr_1["je"] = CombAmount.ToString();//金额
                                    mydt.Rows.Add(dr_1);
                                    mydt.AcceptChanges();
                                    // Clearing the run fields marks that no run is open, so the
                                    // next row begins a fresh run with its own start date and
                                    // start reading.
                                    oldFeesStateDate = "";
                                    oldFeesEndDate = "";
                                    oldStartDegree = "";
                                    oldEndDegree = "";
                                    CombAmount = 0;
                                }
                            }
                            else
                            {
                                // Same contiguity test and run handling as the unmetered branch
                                // above.
                                if (AppGlobal.StrToDate(PerFeesEndDate) == AppGlobal.StrToDate(nextFeesStateDate) || AppGlobal.StrToDate(PerFeesEndDate).AddDays(1) == AppGlobal.StrToDate(nextFeesStateDate))
                                {
                                    if (oldFeesStateDate == "")
                                    {
                                        oldFeesStateDate = PerFeesStateDate;
                                    }
                                    oldFeesEndDate = PerFeesEndDate;
                                    if (oldStartDegree == "")
                                    {
                                        oldStartDegree = StartDegree;
                                    }
                                    oldEndDegree = EndDegree;
                                    CombAmount += newDate;
                                }
                                else
                                {
                                    if (oldFeesStateDate == "")
                                    {
                                        oldFeesStateDate = PerFeesStateDate;
                                    }
                                    oldFeesEndDate = PerFeesEndDate;
                                    if (oldStartDegree == "")
                                    {
                                        oldStartDegree = StartDegree;
                                    }
                                    oldEndDegree = EndDegree;
                                    CombUpDate += IsUpDate;
                                    CombAmount += newDate;

                                    System.Data.DataRow dr_1 = mydt.NewRow();
                                    dr_1["dybh"] = RoomSign; //门牌号
                                    dr_1["fymc"] = CostName;//费用名称
                                    dr_1["qj"] = FeesNum;
                                    if (MeterSign != "")
                                    {
                                        dr_1["qd"] = oldStartDegree;//起度
                                        dr_1["zd"] = oldEndDegree;//止度
                                        dr_1["yl"] = (AppGlobal.StrToDec(oldEndDegree) - AppGlobal.StrToDec(oldStartDegree)).ToString();//用量
                                        dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price"); //单价
                                    }
                                    else
                                    {
                                        dr_1["qd"] = oldFeesStateDate;
                                        dr_1["zd"] = oldFeesEndDate;
                                        if (AppGlobal.CompDateMonth(oldFeesStateDate, oldFeesEndDate) > 0)
                                        {
                                            dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(oldFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                        }
                                        string strNum1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (strNum1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum1 = strNum1 + "㎡";
                                                dr_1["yl"] = strNum1;//用量
                                            }
                                            else
                                            {
                                                dr_1["yl"] = "";
                                            }
                                        }
                                        dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount"); //单价
                                    }
                                    dr_1["je"] = CombAmount.ToString();//金额
                                    mydt.Rows.Add(dr_1);
                                    mydt.AcceptChanges();
                                    oldFeesStateDate = "";
                                    oldFeesEndDate = "";
                                    oldStartDegree = "";
                                    oldEndDegree = "";
                                    CombAmount = 0;
                                }
                            }
                        }
                        else  //不等于就插入
                        {
                            // Reached when the next row has a different key or when this is the
                            // last row. This row is folded into the open run, if any, and the run
                            // is written. With three matching contiguous rows, rows one and two
                            // only add to CombAmount, and row three lands here and writes a single
                            // line whose amount is the sum of all three.
                            if (oldFeesStateDate == "")
                            {
                                oldFeesStateDate = PerFeesStateDate;
                            }
                            oldFeesEndDate = PerFeesEndDate;
                            CombAmount += newDate;
                            if (oldStartDegree == "")
                            {
                                oldStartDegree = StartDegree;
                            }
                            oldEndDegree = EndDegree;

                            System.Data.DataRow dr_1 = mydt.NewRow();
                            dr_1["dybh"] = RoomSign; //门牌号
                            dr_1["fymc"] = CostName;//费用名称
                            // This range label stays for metered lines. Unmetered lines compute
                            // the same label again further down.
                            if (AppGlobal.CompDateMonth(oldFeesStateDate, oldFeesEndDate) > 0)
                            {
                                dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(oldFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                            }
                            else
                            {
                                dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                            }

                            if (MeterSign != "")
                            {
                                dr_1["qd"] = oldStartDegree;//起度
                                dr_1["zd"] = oldEndDegree;//止度
                                // As in the merge branches, usage is computed from the run's first
                                // and last readings rather than taken from Dosage.
                                dr_1["yl"] = (AppGlobal.StrToDec(oldEndDegree) - AppGlobal.StrToDec(oldStartDegree)).ToString();//用量
                                dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price"); //单价
                            }
                            else
                            {
                                dr_1["qd"] = oldFeesStateDate;
                                dr_1["zd"] = oldFeesEndDate;
                                if (AppGlobal.CompDateMonth(oldFeesStateDate, oldFeesEndDate) > 0)
                                {
                                    dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(oldFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                }
                                else
                                {
                                    dr_1["qj"] = AppGlobal.StrToDate(oldFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(oldFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(oldFeesEndDate).Day.ToString();
                                }
                                string strNum1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                // Unlike the merge branches, this path sets yl to an empty string
                                // explicitly when Num is empty.
                                if (strNum1 != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum1 = strNum1 + "㎡";
                                        dr_1["yl"] = strNum1;//用量
                                    }
                                    else
                                    {
                                        dr_1["yl"] = "";
                                    }
                                }
                                else
                                {
                                    dr_1["yl"] = "";
                                }
                                dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount"); //单价
                            }
                            dr_1["je"] = CombAmount.ToString();//金额
                            mydt.Rows.Add(dr_1);
                            mydt.AcceptChanges();
                            oldFeesStateDate = "";
                            oldFeesEndDate = "";
                            oldStartDegree = "";
                            oldEndDegree = "";
                            // Both accumulators are cleared together with the run fields, so
                            // nothing carries into the next run.
                            CombUpDate = 0;
                            CombAmount = 0;
                        }

                        nextCostID = 0;
                        nextCustID = 0;
                        nextRoomID = 0;
                        nextHandID = 0;
                        nextMeterSign = "";
                        nextFeesStateDate = "";
                        nextFeesEndDate = "";
                    }
                    else//不作合并并插入
                    {
                        // Without merging, each fee becomes its own line carrying its own
                        // DueAmount.
                        System.Data.DataRow dr_1 = mydt.NewRow();
                        dr_1["dybh"] = RoomSign; //门牌号
                        dr_1["fymc"] = CostName;//费用名称

                        // The label is "yy年M月", built from the period end and falling back to the
                        // due date when the fee has no end date.
                        if ( PerFeesEndDate != "")
                        {
                            dr_1["qj"] = AppGlobal.StrToDate(PerFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(PerFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr_1["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                        }


                        if (MeterSign != "")
                        {
                            dr_1["qd"] = StartDegree;//起度
                            dr_1["zd"] = EndDegree;//止度
                            // Metered lines here show the Dosage value from StanMemo as stored,
                            // not the difference of the readings.
                            dr_1["yl"] = Dosage;//用量
                            dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price"); //单价
                        }
                        else
                        {
                            // Unmetered lines show the fee's own start and end dates and set the
                            // same "yy年M月" label again.
                            dr_1["qd"] = PerFeesStateDate;
                            dr_1["zd"] = PerFeesEndDate;
                            if (PerFeesEndDate != "")
                            {
                                dr_1["qj"] = AppGlobal.StrToDate(PerFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(PerFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr_1["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                            }
                            string strNum1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (strNum1 != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum1 = strNum1 + "㎡";
                                    dr_1["yl"] = strNum1;//用量
                                }
                                else
                                {
                                    dr_1["yl"] = "";
                                }
                            }
                            else
                            {
                                dr_1["yl"] = "";
                            }
                            dr_1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }

                        dr_1["je"] = DueAmount.ToString();//金额
                        mydt.Rows.Add(dr_1);
                        mydt.AcceptChanges();
                    }
                    
                    // Advanced at the end of every iteration so the lookahead always points at the
                    // row after the current one.
                    index = index + 1;
                }
            }

            // For one corporation name the fee ids are posted first, and the reply is later
            // embedded in every page as ztcode2.
            if (FeesIds != "" && CorpName.Contains("briravik"))
            {
                FeesIds = FeesIds.TrimEnd(',');
                // The target URL is read from the "PostCode" web setting.
                string Url = GetWebSettings("PostCode");
                // The body is form-encoded, with CommID taken from the first fee row and PayData a
                // JSON object of Type 1 whose Data array lists the fee ids. This row is available
                // because FeesIds is non-empty only when fees were found.
                string postDataStr = "CommID=" + tbFeesInfo.Rows[0]["CommID"].ToString() + "&RoomID=" + AppGlobal.StrToLong(strRoomID).ToString() + "&CustID=" + AppGlobal.StrToLong(strCustID.ToString()) + "&PayData={\"Type\":1,\"Data\":[" + FeesIds + "] }";
                string strresult = Post(Url, postDataStr);
                // Any exception while parsing the reply or reading its status or data field
                // replaces strData with a fixed error message, so the pages still get built.
                try
                {
                    JObject rb = JObject.Parse(strresult);
                    string strstatus = rb["status"].ToString();
                    strData = rb["data"].ToString();
                }
                catch (Exception)
                {
                    strData = "服务器返回错误!";
                }
            }

            // Earlier arrears are fees for this customer and room that are still unpaid and fell
            // due before the period start. This filter limits by room, while the period query
            // limits by customer only.
            string oldFeesSql = " and IsCharge = 0 ";
            oldFeesSql = oldFeesSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            oldFeesSql = oldFeesSql + " and DebtsAmount > 0 ";
            oldFeesSql = oldFeesSql + " and AccountsDueDate < '" + safeStateDate + "' "; 
            oldFeesSql = oldFeesSql + "  and isnull(IsPrec,0) = 0  ";

            DBComTables.Charges.TbHSPRFees tbFeesBase = new DBComTables.Charges.TbHSPRFees();
            // HSPR_Fees_Base_Filter takes its filter through the SQLEx property of the table
            // object passed by reference.
            tbFeesBase.SQLEx = oldFeesSql;

            System.Data.DataTable oldResult = objRule.HSPR_Fees_Base_Filter(ref tbFeesBase);

            if (oldResult.Rows.Count > 0)
            {
                for (int i = 0; i < oldResult.Rows.Count; i++)
                {
                    // Each earlier fee's remaining debt is added into BeforeBalance, which is
                    // printed as qqqf and added into ljyj on the final page.
                    BeforeBalance = BeforeBalance + AppGlobal.StrToDec(oldResult.Rows[i]["DebtsAmount"].ToString());  //累计金额
                }
            }
            if (mydt.Rows.Count > 0)
            {

                int MaxRepNum = 0;
                // Page capacity is the number of numbered line slots in each ROW element.
                int iPageNum = 6;
                if (CorpName.Contains("briravik"))
                {
                    iPageNum = 10;
                }
                if (mydt.Rows.Count % iPageNum == 0) //判断打几张报表
                {
                    MaxRepNum = mydt.Rows.Count / iPageNum;
                }
                else
                {
                    MaxRepNum = mydt.Rows.Count / iPageNum + 1;
                }

            
                // PageAmount is declared outside the page loop, so it is never reset. It holds the
                // running total up to the current page, so the last page's bcyj covers every line.
                decimal PageAmount;
                PageAmount = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal decNoticeTotal = 0;
                // The total is taken once before paging, so every page is tested against the same
                // number. For a given symbol either all pages of the notice are stored or none.
                foreach (DataRow drLine in mydt.Rows)
                {
                    decNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }
	            for (int CurrRepCount = 0;CurrRepCount<MaxRepNum;CurrRepCount++)
	            {
		            // PageEndCount is exclusive and is clamped to the line count, so the last page
		            // of the 13-line example covers only index 12.
		            int PageEndCount = (CurrRepCount+1) * iPageNum;
		            int PageRowCount = 0;

                    StringBuilder cXml = new StringBuilder("");
                    StringBuilder CustIDs = new StringBuilder("");
                    decimal aa;
                    aa = 0;
                    
                    if (PageEndCount > mydt.Rows.Count)
                    {
                        PageEndCount = mydt.Rows.Count;
                    }
                    cXml.Append("<ROW>");
                    // The addressee line uses CustName from the first fee row, escaped because it
                    // is free text.
                    cXml.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName + "  " + tbFeesInfo.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // fyqj shows the requested period rather than the dates of the individual
                    // fees.
                    cXml.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");


                    // Slot numbers restart at 1 on every page, so each ROW element has the same
                    // tag names, dybh1 to dybhN.
                    for (int i = CurrRepCount * iPageNum; i < PageEndCount; i++)
                    {
                        PageRowCount = PageRowCount + 1;
                        MsgTitle = "dybh" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + System.Security.SecurityElement.Escape(mydt.Rows[i]["dybh"].ToString()) + "</" + MsgTitle + ">");

                        MsgTitle = "fymc" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + System.Security.SecurityElement.Escape(mydt.Rows[i]["fymc"].ToString()) + "</" + MsgTitle + ">");

                        MsgTitle = "qj" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["qj"].ToString() + "</" + MsgTitle + ">");

                        MsgTitle = "qd" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["qd"].ToString() + "</" + MsgTitle + ">");

                        MsgTitle = "zd" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["zd"].ToString() + "</" + MsgTitle + ">");

                        MsgTitle = "yl" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["yl"].ToString() + "</" + MsgTitle + ">");

                        MsgTitle = "dj" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["ddj"].ToString() + "</" + MsgTitle + ">");

                        MsgTitle = "je" + PageRowCount.ToString();
                        cXml.Append("<" + MsgTitle + ">" + mydt.Rows[i]["je"].ToString() + "</" + MsgTitle + ">");
                        // Adds each printed line's amount to the running page total.
                        PageAmount = PageAmount + AppGlobal.StrToDec(mydt.Rows[i]["je"].ToString());
                    }

                    // Inside this block mydt always has rows, so iIsEmpty is always 0 here.
                    if (mydt.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }


                    // The remaining slots up to the page capacity are emitted as empty tags, so a
                    // short last page still carries every numbered element; the 13-line example's
                    // third page gets slots 2 to 6 empty.
                    for (int j = PageRowCount + 1; j <= iPageNum; j++)
                    {
                        MsgTitle = "dybh" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "fymc" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "qj" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "qd" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "zd" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "yl" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "dj" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                        MsgTitle = "je" + j.ToString();
                        cXml.Append("<" + MsgTitle + "></" + MsgTitle + ">");

                    }

                    // The prepaid balance is queried on every page with the same arguments, and
                    // only the PrecAmount of its first row is used; with no row it stays 0.
                    DataTable dbDt = objRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dbDt.Rows.Count > 0)
                    {
                        aa = AppGlobal.StrToDec(dbDt.Rows[0]["PrecAmount"].ToString());
                    }

                    // A single page carries the totals. bcyj and bcyjdx both hold the notice
                    // amount, and ljyj adds earlier arrears, so 300 due plus 50 in arrears gives
                    // 350.
                    if (MaxRepNum == 1)
                    {
                        decimal AllAmount;
                        AllAmount = 0;
                        AllAmount = PageAmount + BeforeBalance;
                        cXml.Append("<bcyj>" + PageAmount + "</bcyj>");
                        cXml.Append("<bcyjdx>" + PageAmount + "</bcyjdx>");
                        cXml.Append("<qqqf>" + BeforeBalance + "</qqqf>");
                        cXml.Append("<ljyj>" + AllAmount.ToString() + "</ljyj>");
                        cXml.Append("<yjye>" + aa + "</yjye>");
                        cXml.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        cXml.Append("<xqmc>" + System.Security.SecurityElement.Escape(CorpName + " " + strDelInscribeName) + "</xqmc>");
                        cXml.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // With several pages only the last one carries the totals and the escaped
                        // closing text with corporation and inscription names.
                        if (CurrRepCount + 1 == MaxRepNum)
                        {
                            decimal AllAmount;
                            AllAmount = 0;
                            AllAmount = PageAmount + BeforeBalance;
                            cXml.Append("<bcyj>" + PageAmount + "</bcyj>");
                            cXml.Append("<bcyjdx>" + PageAmount + "</bcyjdx>");
                            cXml.Append("<qqqf>" + BeforeBalance + "</qqqf>");
                            cXml.Append("<ljyj>" + AllAmount.ToString() + "</ljyj>");
                            cXml.Append("<yjye>" + aa + "</yjye>");
                            cXml.Append("<wznr>" +System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            cXml.Append("<xqmc>" + System.Security.SecurityElement.Escape(CorpName + " " + strDelInscribeName) + "</xqmc>");
                            cXml.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages get empty total tags, and their xqmc holds the
                            // inscription name without CorpName.
                            cXml.Append("<bcyj></bcyj>");
                            cXml.Append("<bcyjdx></bcyjdx>");
                            cXml.Append("<qqqf></qqqf>");
                            cXml.Append("<ljyj></ljyj>");
                            cXml.Append("<yjye></yjye>");
                            cXml.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            cXml.Append("<xqmc>" + System.Security.SecurityElement.Escape(strDelInscribeName) + "</xqmc>");
                            cXml.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    if (CorpName.Contains("briravik"))
                    {
                        // strData is the post reply's data, or the error message; it is empty when
                        // no post was made.
                        cXml.Append("<ztcode2>" + strData + "</ztcode2>");
                    }
                    if (CorpName.Contains("cyvonex"))
                    {
                        // Pages for CorpName values with this second substring get a fixed CxCode
                        // element.
                        cXml.Append("<CxCode>00002</CxCode>");
                    }
                    cXml.Append("</ROW>");

                    tbFeesInfo.Dispose();
                    // A page is stored only when the notice's total passes the chosen comparison
                    // against deAmount. A symbol that is not listed stores nothing, and so does an
                    // empty symbol.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            // Every case makes the same InsertReportPayment call with the finished
                            // page XML, the empty CustIDs text, iIsEmpty, the constant 1, UseRepID
                            // and the connection string; only the comparison differs.
                            case "<>":
                                if (decNoticeTotal != deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, cXml.ToString(), CustIDs.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (decNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, cXml.ToString(), CustIDs.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (decNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, cXml.ToString(), CustIDs.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (decNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, cXml.ToString(), CustIDs.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
