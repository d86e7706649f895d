/*
 * Builds the printable fee notice for one customer's room and stores it page by page. First it
 * reads the open fees in the requested due-date range and turns each fee into a detail row. In
 * merge mode, adjacent rows of the same fee are joined into one row when their periods run on from
 * each other. A second query totals the older arrears. The details are then cut into pages of six
 * slots, each page is built as one XML `ROW` fragment, and each page is stored through
 * InsertReportPayment when the notice total meets the requested amount comparison.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;

using DBComTables.Charges;
using DBComTables;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成费用通知单
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接串</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房屋ID</param>
        /// <param name="strCommID">项目ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">起始日期</param>
        /// <param name="FeesEndDate">结束日期</param>
        /// <param name="PrintContent">温馨内容</param>
        /// <param name="IsProperty">属性。1：收费 2：暂估</param>
        /// <param name="strCostIDs">费用项目ID 逗号分割</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">项目名称</param>
        /// <param name="UserCode">开票人员</param>
        public void CrePaymentRepName_Room_1249(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
            string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb,string strCompSymbol, decimal deAmount)
        {
            int iIsEmpty;
            string ColName = "";
            decimal deQQmoney; deQQmoney = 0;
            string strCommName = strInscribeName;
            string strWhere = "";
            // The filter built here keeps fees that have not been transferred, belong to this
            // customer and room, still carry a positive DebtsAmount, and are not prepayments.
            // Customer and room IDs go through StrToLong, so only their numeric form reaches the
            // SQL text.
            strWhere = " and IsCharge = 0 ";//未转移的费用
            strWhere = strWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strWhere += " and DebtsAmount > 0 ";
            strWhere += "  and isnull(IsPrec,0) = 0  ";
            // When IsProperty is "2", fees of every property value are kept. Any other value is
            // turned into an int and matched, so "1" adds `isnull(IsProperty,0) = 1`.
            if (IsProperty != "2")
            {
                strWhere = strWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated cost ID has spaces and single quotes trimmed and is
                // converted to a long before the IN list is built. For example, "12, '15'" becomes
                // `CostID in ( 12,15)`.
                strWhere = strWhere + " and CostID in ( " + string.Join(",", strCostIDs.Split(',').Select(x => AppGlobal.StrToLong(x.Trim(' ', '\'')).ToString())) + ")";
            }
            // Any single quotes in the dates are doubled before the dates are placed inside the
            // quoted literals. The date test uses AccountsDueDate, and it also accepts
            // NewAccountsDuedate when iFeesDueDateType is 2.
            string strSql = "AccountsDueDate between '" + FeesStateDate.Replace("'", "''") + "' and '" + FeesEndDate.Replace("'", "''") + "'";
            if (iFeesDueDateType == 2)
            {
                strSql = strSql + " or NewAccountsDuedate between '" + FeesStateDate.Replace("'", "''") + "' and '" + FeesEndDate.Replace("'", "''") + "' ";
            }
            // The date test is wrapped in parentheses so that its OR stays inside the date
            // condition. Without them, the NewAccountsDuedate branch would bypass every earlier
            // AND condition.
            strWhere = strWhere + " and (" + strSql + ")";
            DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strWhere);
            // Holds one printable line per fee or merged run. The columns are name, period label,
            // start value, end value, usage, unit price and amount, and all of them are stored as
            // strings. The page builder below reads these columns by name and parses `je` back to
            // decimal for the totals.
            DataTable dtDetial = new DataTable();
            dtDetial.Columns.Add("fymc", typeof(string));
            dtDetial.Columns.Add("qj", typeof(string));
            dtDetial.Columns.Add("qd", typeof(string));
            dtDetial.Columns.Add("zd", typeof(string));
            dtDetial.Columns.Add("yl", typeof(string));
            dtDetial.Columns.Add("ddj", typeof(string));
            dtDetial.Columns.Add("je", typeof(string));
            if (dt.Rows.Count > 0)
            {
                string strCostName = "";
                string strDueDate = "";
                string strStartDate = "";
                string strEndDate = "";
                long lCostID = 0;
                long lCustID = 0;
                long lRoomID = 0;
                long lHandID = 0;
                long lIncidentID = 0;
                long lLeaseContID = 0;
                long lContID = 0;
                decimal dePerStanAmount; dePerStanAmount = 0;
                string strMeterSign = "";
                string strStanMemo = "";
                string strFeesMemo = "";
                decimal deDueAmount; deDueAmount = 0;
                decimal deDueAmount2; deDueAmount2 = 0;
                decimal amount; amount = 0;
                string strStDegree = "";
                string strEdDegree = "";
                string strDosage = "";
                long lSCostID2 = 0;
                long lSCustID2 = 0;
                long lSRoomID2 = 0;
                long lSHandID2 = 0;
                long lSIncidentID2 = 0;
                long lSLeaseContID2 = 0;
                long lSContID2 = 0;
                decimal deSPerStanAmount; deSPerStanAmount = 0;
                string strSMeterSign = "";
                string strSSDate = "";
                string strDueDateqd = "";
                string strDueDatezd = "";
                string strDegreeqd = "";
                string strDegreezd = "";
                string strMonth = "";

                // The row count is kept so the merge step can tell whether a row has a successor.
                int iTableRowCount = dt.Rows.Count;

                // With a single fee there is nothing to merge, so that row goes through the plain
                // per-fee layout with its "yy年M月" label.
                if (dt.Rows.Count == 1)
                { strIsComb = "0"; }
                // `ii` is the index of the current row within `dt.Rows`. It is used only to find
                // the next row, so it has to advance exactly once per foreach iteration.
                int ii = 0;
                foreach (DataRow drItem in dt.Rows)
                {
                    lCostID = AppGlobal.StrToLong(drItem["CostID"].ToString());
                    lCustID = AppGlobal.StrToLong(drItem["CustID"].ToString());
                    lRoomID = AppGlobal.StrToLong(drItem["RoomID"].ToString());
                    lHandID = AppGlobal.StrToLong(drItem["HandID"].ToString());
                    lIncidentID = AppGlobal.StrToLong(drItem["IncidentID"].ToString());
                    lLeaseContID = AppGlobal.StrToLong(drItem["LeaseContID"].ToString());
                    lContID = AppGlobal.StrToLong(drItem["ContID"].ToString());
                    dePerStanAmount = AppGlobal.StrToDec(drItem["PerStanAmount"].ToString());
                    strMeterSign = drItem["MeterSign"].ToString();

                    strStanMemo = drItem["StanMemo"].ToString();
                    strFeesMemo = drItem["FeesMemo"].ToString();
                    strCostName = drItem["CostName"].ToString();
                    strDueDate = drItem["FeesDueDate"].ToString();
                    strStartDate = AppGlobal.StrDateToDate(drItem["FeesStateDate"].ToString());
                    strEndDate = AppGlobal.StrDateToDate(drItem["FeesEndDate"].ToString());
                    strStDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEdDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // When FeesDueDate is empty, strMonth keeps the value from an earlier row, or
                    // "" if none has set it yet. In the plain layout the period label does not use
                    // strMonth.
                    if (strDueDate != "")
                    {
                        strMonth = AppGlobal.StrToDate(strDueDate).ToString("yyyy年MM月");
                    }
                    deDueAmount = AppGlobal.StrToDec(drItem["DueAmount"].ToString());
                    amount = deDueAmount;//每一项的总金额
                    // Merge mode compares each row only with the row right after it in query
                    // order. Fees of the same kind therefore join only when they come back next to
                    // each other.
                    if (strIsComb=="1")//合并
                    {
                        int iNext = ii + 1;
                        // The last row has no successor, so it is compared against the first row
                        // instead. It never counts as continuing into the first row, so the last row
                        // always closes its run.
                        if (!(iNext < iTableRowCount))
                        {
                            iNext = 0;
                        }
                        DataRow drNextItem = dt.Rows[iNext];
                        lSCostID2 = AppGlobal.StrToLong(drNextItem["CostID"].ToString());
                        lSCustID2 = AppGlobal.StrToLong(drNextItem["CustID"].ToString());
                        lSRoomID2 = AppGlobal.StrToLong(drNextItem["RoomID"].ToString());
                        lSHandID2 = AppGlobal.StrToLong(drNextItem["HandID"].ToString());
                        lSIncidentID2 = AppGlobal.StrToLong(drNextItem["IncidentID"].ToString());
                        lSLeaseContID2 = AppGlobal.StrToLong(drNextItem["LeaseContID"].ToString());
                        lSContID2 = AppGlobal.StrToLong(drNextItem["ContID"].ToString());
                        deSPerStanAmount = AppGlobal.StrToDec(drNextItem["PerStanAmount"].ToString());
                        strSMeterSign = drNextItem["MeterSign"].ToString();
                        strSSDate = AppGlobal.StrDateToDate(drNextItem["FeesStateDate"].ToString());
                        // A row continues into the next row only when all nine key values match:
                        // cost, customer, room, HandID, meter sign, incident, lease contract,
                        // contract and per-unit standard amount. For example, the same cost with a
                        // different PerStanAmount starts a new detail row.
                        if (lSCostID2 == lCostID && lSCustID2 == lCustID && lSRoomID2 == lRoomID && lSHandID2 == lHandID
                            && strSMeterSign == strMeterSign && lSIncidentID2 == lIncidentID && lSLeaseContID2 == lLeaseContID && lSContID2 == lContID && dePerStanAmount == deSPerStanAmount) //是同一类的费用
                        {
                            if (strMeterSign == "")
                            {
                                // The periods count as continuous when this row's end date equals
                                // the next row's start date, or is one day before it. For example,
                                // a row ending Jan 31 followed by one starting Feb 1 is absorbed
                                // into the open run, and nothing is written yet.
                                if (iNext != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strSSDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strSSDate))) //计量日期间隔
                                {
                                    // The run's start date and start reading are set only from the
                                    // first row of a run. Every absorbed row moves the end date
                                    // and end reading forward and adds its amount to deDueAmount2.
                                    if (strDueDateqd == "")
                                    {
                                        strDueDateqd = strStartDate;
                                    }

                                    strDueDatezd = strEndDate;
                                    if (strDegreeqd == "")
                                    {
                                        strDegreeqd = strStDegree;
                                    }

                                    strDegreezd = strEdDegree;
                                    deDueAmount2 += amount;
                                }
                                else
                                {
                                    // The next row does not continue this one, so this row closes
                                    // the run. It is folded in first, and then a single detail row
                                    // is written for the whole run, covering from the first start
                                    // to the last end with the summed amount.
                                    if (strDueDateqd == "")
                                    {
                                        strDueDateqd = strStartDate;
                                    }
                                    strDueDatezd = strEndDate;
                                    if (strDegreeqd == "")
                                    {
                                        strDegreeqd = strStDegree;
                                    }
                                    strDegreezd = strEdDegree;
                                    deDueAmount2 += amount;
                                    DataRow drNewDetial = dtDetial.NewRow();
                                    drNewDetial["fymc"] = strCostName;
                                    drNewDetial["qj"] = strMonth;

                                    if (strMeterSign != "")
                                    {
                                        drNewDetial["qd"] = strDegreeqd;
                                        drNewDetial["zd"] = strDegreezd;
                                        drNewDetial["yl"] = (AppGlobal.StrToDec(strDegreezd) - AppGlobal.StrToDec(strDegreeqd)).ToString();
                                        drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drNewDetial["qd"] = strDueDateqd;
                                        drNewDetial["zd"] = strDueDatezd;
                                        // A run that spans months gets a label of the form
                                        // "yy.M-yy.M", built from the year's last two digits and
                                        // an unpadded month. For example, a run from November 2023
                                        // to January 2024 gives "23.11-24.1".
                                        if (AppGlobal.CompDateMonth(strDueDateqd, strDueDatezd) > 0)
                                        {
                                            drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDateqd).Month + "-"
                                                             + AppGlobal.StrToDate(strDueDatezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month; ;
                                        }
                                        else
                                        {
                                            // Otherwise the label uses the start year and the end
                                            // month, so a run inside March 2024 gives "24.3".
                                            drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month;
                                        }
                                        // For fees without a meter, the usage column shows the
                                        // StanMemo "Num" value with "㎡" appended, such as "85.5㎡".
                                        // The unit price comes from "StanAmount".
                                        string Num = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (Num != "")
                                        {
                                            Num = Num + "㎡";
                                            drNewDetial["yl"] = Num;
                                        }
                                        drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    drNewDetial["je"] = deDueAmount2.ToString();
                                    dtDetial.Rows.Add(drNewDetial);
                                    dtDetial.AcceptChanges();

                                    // The run state is cleared after each written row so the next
                                    // row opens a fresh run. If it were not cleared, the next run
                                    // would inherit this run's start date, start reading and
                                    // amount.
                                    strDueDateqd = "";
                                    strDueDatezd = "";
                                    strDegreeqd = "";
                                    strDegreezd = "";
                                    deDueAmount2 = 0;
                                }
                            }
                            else
                            {
                                // Metered fees follow the same continuity test as unmetered fees,
                                // so consecutive meter periods merge into one reading range.
                                if (iNext != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strSSDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strSSDate)))
                                {
                                    if (strDueDateqd == "")
                                    {
                                        strDueDateqd = strStartDate;
                                    }

                                    strDueDatezd = strEndDate;
                                    if (strDegreeqd == "")
                                    {
                                        strDegreeqd = strStDegree;
                                    }

                                    strDegreezd = strEdDegree;
                                    deDueAmount2 += amount;
                                }
                                else
                                {
                                    if (strDueDateqd == "")
                                    {
                                        strDueDateqd = strStartDate;
                                    }

                                    strDueDatezd = strEndDate;
                                    if (strDegreeqd == "")
                                    {
                                        strDegreeqd = strStDegree;
                                    }
                                    strDegreezd = strEdDegree;
                                    deDueAmount2 += amount;
                                    DataRow drNewDetial = dtDetial.NewRow();
                                    drNewDetial["fymc"] = strCostName;
                                    drNewDetial["qj"] = strMonth;

                                    // For a metered run, the start and end are the first start
                                    // reading and the last end reading. The usage is their
                                    // difference, so readings 100 to 135 give "35". The unit price
                                    // is the StanMemo "Price".
                                    if (strMeterSign != "")
                                    {
                                        drNewDetial["qd"] = strDegreeqd;
                                        drNewDetial["zd"] = strDegreezd;
                                        drNewDetial["yl"] = (AppGlobal.StrToDec(strDegreezd) - AppGlobal.StrToDec(strDegreeqd)).ToString();
                                        drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drNewDetial["qd"] = strDueDateqd;
                                        drNewDetial["zd"] = strDueDatezd;
                                        if (AppGlobal.CompDateMonth(strDueDateqd, strDueDatezd) > 0)
                                        {
                                            drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDateqd).Month + "-"
                                                             + AppGlobal.StrToDate(strDueDatezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month; ;
                                        }
                                        else
                                        {
                                            drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month;
                                        }
                                        string Num = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (Num != "")
                                        {
                                            Num = Num + "㎡";
                                            drNewDetial["yl"] = Num;
                                        }
                                        drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    drNewDetial["je"] = deDueAmount2.ToString();
                                    dtDetial.Rows.Add(drNewDetial);
                                    dtDetial.AcceptChanges();

                                    strDueDateqd = "";
                                    strDueDatezd = "";
                                    strDegreeqd = "";
                                    strDegreezd = "";
                                    deDueAmount2 = 0;
                                }
                            }
                        }
                        else
                        {
                            // The next row is a different fee, or this is the last row compared
                            // against the first. Either way, this row ends the open run, which may
                            // be just this row, and the run is written out at once.
                            if (strDueDateqd == "")
                            {
                                strDueDateqd = strStartDate;
                            }

                            strDueDatezd = strEndDate;
                            deDueAmount2 += amount;
                            if (strDegreeqd == "")
                            {
                                strDegreeqd = strStDegree;
                            }

                            strDegreezd = strEdDegree;
                            DataRow drNewDetial = dtDetial.NewRow();
                            drNewDetial["fymc"] = strCostName;
                            // In this path the period label always comes from the run's start and
                            // end dates, even for metered fees. The same-fee paths instead give
                            // metered rows the yyyy年MM月 due month.
                            if (AppGlobal.CompDateMonth(strDueDateqd, strDueDatezd) > 0)
                            {
                                drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDateqd).Month + "-"
                                                 + AppGlobal.StrToDate(strDueDatezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month; ;
                            }
                            else
                            {
                                drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month;
                            }
                            if (strMeterSign != "")
                            {
                                drNewDetial["qd"] = strDegreeqd;
                                drNewDetial["zd"] = strDegreezd;
                                drNewDetial["yl"] = (AppGlobal.StrToDec(strDegreezd) - AppGlobal.StrToDec(strDegreeqd)).ToString();
                                drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                            }
                            else
                            {
                                drNewDetial["qd"] = strDueDateqd;
                                drNewDetial["zd"] = strDueDatezd;
                                if (AppGlobal.CompDateMonth(strDueDateqd, strDueDatezd) > 0)
                                {
                                    drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDateqd).Month + "-"
                                                     + AppGlobal.StrToDate(strDueDatezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month; ;
                                }
                                else
                                {
                                    drNewDetial["qj"] = AppGlobal.StrToDate(strDueDateqd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strDueDatezd).Month;
                                }
                                string Num = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (Num != "")
                                {
                                    Num = Num + "㎡";
                                    drNewDetial["yl"] = Num;
                                }
                                else
                                {
                                    // When there is no area value, the usage column is set to an
                                    // empty string explicitly.
                                    drNewDetial["yl"] = "";
                                }
                                drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            drNewDetial["je"] = deDueAmount2.ToString();
                            dtDetial.Rows.Add(drNewDetial);
                            dtDetial.AcceptChanges();
                            strDueDateqd = "";
                            strDueDatezd = "";
                            strDegreeqd = "";
                            strDegreezd = "";
                            deDueAmount2 = 0;
                        }
                    }
                    else
                    {
                        // Without merging, each fee row becomes exactly one detail row carrying
                        // its own DueAmount.
                        DataRow drNewDetial = dtDetial.NewRow();
                        drNewDetial["fymc"] = strCostName;
                        if (strEndDate != "")
                        {
                            // The label uses the fee's end month, such as "24年3月" for March 2024.
                            // When FeesEndDate is empty, it uses the due-date month instead.
                            drNewDetial["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month + "月";
                        }
                        else
                        {
                            drNewDetial["qj"] = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate).Month + "月";
                        }

                        if (strMeterSign != "")
                        {
                            // A metered row shows its own start and end readings. Its usage is the
                            // StanMemo "Dosage" value as stored, not a difference of the readings.
                            drNewDetial["qd"] = strStDegree;
                            drNewDetial["zd"] = strEdDegree;
                            drNewDetial["yl"] = strDosage;

                            drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                        }
                        else
                        {
                            drNewDetial["qd"] = strStartDate;
                            drNewDetial["zd"] = strEndDate;
                            if (strEndDate != "")
                            {
                                drNewDetial["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month + "月";
                            }
                            else
                            {
                                drNewDetial["qj"] = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDueDate).Month + "月";
                            }

                            string Num = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                            // For strCommID "100022", the usage column stays blank even when Num
                            // has a value. Every other community gets Num followed by "㎡".
                            if (Num != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    Num = Num + "㎡";
                                    drNewDetial["yl"] = Num;
                                }
                                else
                                {
                                    drNewDetial["yl"] = "";
                                }

                            }
                            else
                            {
                                drNewDetial["yl"] = "";

                            }
                            drNewDetial["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");


                        }

                        drNewDetial["je"] = deDueAmount.ToString();
                        dtDetial.Rows.Add(drNewDetial);
                        dtDetial.AcceptChanges();
                    }
                    ii++;
                }
            }
            //往期欠费
            strWhere = " and IsCharge = 0 ";//未转移的费用
            // The arrears query uses the same customer, room and open-debt filter, but only for
            // fees due before the notice's start date. It applies no IsProperty or cost-ID
            // restriction.
            strWhere = strWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strWhere += " and DebtsAmount > 0 ";
            strWhere = strWhere + " and AccountsDueDate < '" + FeesStateDate.Replace("'", "''") + "' ";
            strWhere += "  and isnull(IsPrec,0) = 0  ";

            // The filter text travels to HSPR_Fees_Base_Filter in the SQLEx member of this object,
            // which is passed by ref.
            TbHSPRFees objSHSPRFees = new TbHSPRFees();
            objSHSPRFees.SQLEx = strWhere;

            DataTable dt2 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref objSHSPRFees);

            if (dt2.Rows.Count > 0)
            {
                for (int i2 = 0; i2 < dt2.Rows.Count; i2++)
                {
                    // The arrears total is the sum of DebtsAmount over every matching row. It stays
                    // 0 when none are found.
                    deQQmoney += AppGlobal.StrToDec(dt2.Rows[i2]["DebtsAmount"].ToString());
                }
            }
            // No page is built or stored when no detail rows came out of the main query, even if
            // arrears exist.
            if (dtDetial.Rows.Count > 0)
            {
                int iPageCount = 0;
                // Pages hold six detail rows each, and the page count is rounded up. For example,
                // 13 rows give 13 / 6 + 1 = 3 pages, holding 6, 6 and 1 rows.
                if (dtDetial.Rows.Count % 6 == 0)
                {
                    iPageCount = dtDetial.Rows.Count / 6;
                }
                else
                {
                    iPageCount = dtDetial.Rows.Count / 6 + 1;
                }
                // deyje is declared outside the page loop and never reset. By the last page it
                // holds the sum of every detail row, which is the same value as deTotalAmount.
                decimal deyje; deyje = 0;
                decimal deTotalAmount; deTotalAmount = 0;
                // deTotalAmount, the amount of the whole notice, is the figure tested against
                // deAmount when deciding whether pages are stored.
                foreach (DataRow drTotal in dtDetial.Rows)
                {
                    deTotalAmount += AppGlobal.StrToDec(drTotal["je"].ToString());
                }

                for (int j = 0; j < iPageCount; j++)
                {
                    // Page j covers detail rows j*6 up to, but not including, min((j+1)*6, row
                    // count). For example, page 2 of 13 rows covers only row 12.
                    int itemCount = (j + 1) * 6;
                    int cnt = 0;
                    StringBuilder strXmlSB = new StringBuilder("");
                    StringBuilder strMemoXmlSB = new StringBuilder("");
                    decimal deQianQianmoney; deQianQianmoney = 0;
                    if (itemCount > dtDetial.Rows.Count)
                    {
                        itemCount = dtDetial.Rows.Count;
                    }
                    strXmlSB.Append("<ROW>");
                    // dt.Rows[0] always exists here, because detail rows are only created inside
                    // the block that requires dt to have rows. The addressee text is the community
                    // name plus the customer name and room sign from the first fee row.
                    strXmlSB.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName + "  " + dt.Rows[0]["CustName"].ToString() + "(" + dt.Rows[0]["RoomSign"].ToString() + ")") + "</yqr>");
                    strXmlSB.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    //对字段重新赋值并编号
                    for (int j1 = j * 6; j1 < itemCount; j1++)
                    {
                        cnt += 1;
                        // Slot numbers restart at 1 on every page, so each page produces the
                        // fields fymc1 to je6. The price column `ddj` is written under the tag
                        // name `dj`.
                        ColName = "fymc" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + System.Security.SecurityElement.Escape(dtDetial.Rows[j1]["fymc"].ToString()) + "</" + ColName + ">");
                        ColName = "qj" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["qj"].ToString() + "</" + ColName + ">");
                        ColName = "qd" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["qd"].ToString() + "</" + ColName + ">");
                        ColName = "zd" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["zd"].ToString() + "</" + ColName + ">");
                        ColName = "yl" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["yl"].ToString() + "</" + ColName + ">");
                        ColName = "dj" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["ddj"].ToString() + "</" + ColName + ">");
                        ColName = "je" + cnt.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + ">" + dtDetial.Rows[j1]["je"].ToString() + "</" + ColName + ">");
                        deyje += AppGlobal.StrToDec(dtDetial.Rows[j1]["je"].ToString());
                    }
                    // This code runs only when dtDetial has rows, so iIsEmpty is set to 0 on every
                    // page.
                    if (dtDetial.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // The slots after the last filled one are written as empty tags, so every page
                    // carries all six slot sets. For example, a page with one row gets empty tags
                    // for slots 2 to 6.
                    for (int j2 = cnt + 1; j2 <= 6; j2++)
                    {
                        ColName = "fymc" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "qj" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "qd" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "zd" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "yl" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "dj" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                        ColName = "je" + j2.ToString();//fymc,qj,qd,zd,yl,DJ,je
                        strXmlSB.Append("<" + ColName + "></" + ColName + ">");
                    }
                    DataTable dtPrec = null;
                    // The prepaid balance is read again for each page, from the first row's
                    // PrecAmount. It stays 0 when the customer has no prepaid record.
                    dtPrec = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtPrec.Rows.Count > 0)
                    {
                        deQianQianmoney = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());
                    }
                    // With a single page, that page is also the last page, so it carries the
                    // totals. For example, deyje 300 plus arrears 120.5 gives ljyj 420.5. bcyj and
                    // bcyjdx both receive the same deyje value.
                    if (iPageCount == 1)
                    {
                        decimal deljyj; deljyj = 0;
                        deljyj = deyje + deQQmoney;
                        strXmlSB.Append("<bcyj>" + deyje + "</bcyj>");
                        strXmlSB.Append("<bcyjdx>" + deyje + "</bcyjdx>");
                        strXmlSB.Append("<qqqf>" + deQQmoney + "</qqqf>");
                        strXmlSB.Append("<ljyj>" + deljyj.ToString() + "</ljyj>");
                        strXmlSB.Append("<yjye>" + deQianQianmoney + "</yjye>");
                        strXmlSB.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        strXmlSB.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                        strXmlSB.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                    }
                    else
                    {
                        // In a multi-page notice, only the final page carries the amount totals.
                        if ((j + 1) == iPageCount) //最后一段长度
                        {
                            decimal deljyj; deljyj = 0;
                            deljyj = deyje + deQQmoney;
                            strXmlSB.Append("<bcyj>" + deyje + "</bcyj>");
                            strXmlSB.Append("<bcyjdx>" + deyje + "</bcyjdx>");
                            strXmlSB.Append("<qqqf>" + deQQmoney + "</qqqf>");
                            strXmlSB.Append("<ljyj>" + deljyj.ToString() + "</ljyj>");
                            strXmlSB.Append("<yjye>" + deQianQianmoney + "</yjye>");
                            strXmlSB.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXmlSB.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                            strXmlSB.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                        }
                        else//不是最后一页费 这些空着
                        {
                            // Earlier pages keep the amount tags empty but still repeat the
                            // message text, signature name and print date.
                            strXmlSB.Append("<bcyj></bcyj>");
                            strXmlSB.Append("<bcyjdx></bcyjdx>");
                            strXmlSB.Append("<qqqf></qqqf>");
                            strXmlSB.Append("<ljyj></ljyj>");
                            strXmlSB.Append("<yjye></yjye>");
                            strXmlSB.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXmlSB.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                            strXmlSB.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    strXmlSB.Append("</ROW>");

                    dt.Dispose();

                    // Pages are stored only when a comparison symbol is supplied, and with an
                    // empty symbol nothing is stored. For example, with a total of 500, a deAmount
                    // of 100 and the symbol ">", every page is stored, while "=" stores none.
                    if (strCompSymbol.ToString() != "")
                    {
                        if (deAmount.ToString() != "")
                        {
                            // Each page is compared using the total of the whole notice. Symbols
                            // other than "<>", ">=", ">" and "=" store nothing.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deTotalAmount != deAmount)
                                    {
                                        // Each page is stored as its own record with the same
                                        // community, dates, user, customer, room and report ID.
                                        // The memo XML passed along is empty, because nothing is
                                        // appended to strMemoXmlSB.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                            FeesEndDate, UserCode, strCustID, strRoomID, strXmlSB.ToString(),
                                            strMemoXmlSB.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }

                                    break;

                                case ">=":
                                    if (deTotalAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                            FeesEndDate, UserCode, strCustID, strRoomID, strXmlSB.ToString(),
                                            strMemoXmlSB.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }

                                    break;

                                case ">":
                                    if (deTotalAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                            FeesEndDate, UserCode, strCustID, strRoomID, strXmlSB.ToString(),
                                            strMemoXmlSB.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }

                                    break;

                                case "=":
                                    if (deTotalAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate,
                                            FeesEndDate, UserCode, strCustID, strRoomID, strXmlSB.ToString(),
                                            strMemoXmlSB.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
