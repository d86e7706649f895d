/*
 * Builds monthly receipt pages for one customer and room and saves them through
 * InsertReportPayment. Unpaid fees that fall in the requested date window become lines in an
 * in-memory table. When strIsComb is "1", a row is merged with the next row if both belong to the
 * same charge and their periods adjoin. A second query sums the debts due before the window as
 * earlier arrears, and a prepayment balance is read for each page. The lines are then written as
 * ROW strings of seven slots per page, and the pages are saved only when the grand total passes
 * the comparison set by strCompSymbol and deAmount.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using Newtonsoft.Json;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 收据
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>   
        /// 月度收据
        /// </summary>   
        public void CrePaymentRepName_Room1277(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, Int32 iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Reused as the current tag name while each page's slots are written.
            string str = "";
            decimal bqqqf;

            // bqqqf holds the earlier arrears. It is filled by the second query and shown only on
            // the last page.
            bqqqf = 0;
            string strInscribeName_1 = strInscribeName;

            // The customer and room IDs go through StrToLong and are printed back, so the SQL
            // filter gets the converted number and not the caller's raw text.
            string strSafeCustID = AppGlobal.StrToLong(strCustID).ToString();
            string strSafeRoomID = AppGlobal.StrToLong(strRoomID).ToString();
            // The date strings sit inside quoted SQL literals, so each single quote is doubled. A
            // null date becomes an empty string.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // dtTem holds one receipt line per entry, with every column stored as text. Each entry
            // later fills one numbered slot of a page, and the ddj column is written under the dj
            // tag.
            DataTable dtTem = new DataTable();

            ///费用名
            dtTem.Columns.Add("fymc", typeof(string));
            //期间
            dtTem.Columns.Add("qj", typeof(string));
            //起度
            dtTem.Columns.Add("qd", typeof(string));
            //止度
            dtTem.Columns.Add("zd", typeof(string));
            //用量
            dtTem.Columns.Add("yl", typeof(string));
            //单价
            dtTem.Columns.Add("ddj", typeof(string));
            //金额
            dtTem.Columns.Add("je", typeof(string));

            // The first filter takes fees that are not yet charged, that belong to this customer
            // and room, that still have a DebtsAmount above zero, and whose IsPrec is null or 0.
            string strWhere = " and IsCharge = 0 ";
            strWhere = strWhere + " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";

            strWhere += " and DebtsAmount > 0 ";
            strWhere += "  and isnull(IsPrec,0) = 0  ";

            // An IsProperty value of "2" leaves IsProperty unfiltered. Any other value is
            // converted with StrToInt and compared with IsProperty, where a null IsProperty counts
            // as 0.
            if (IsProperty != "2")
            {
                strWhere = strWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }


            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Every character except digits and commas is removed before the list goes into
                // the IN clause. For example, "12, 15;x" becomes "12,15".
                strWhere = strWhere + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }

            // By default only AccountsDueDate has to fall inside the window. Type 2 also accepts
            // rows whose NewAccountsDuedate falls inside it.
            string FilDate = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";

            if (iFeesDueDateType == 2)
            {
                FilDate = FilDate + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }

            // The date test is wrapped in parentheses so that its OR stays inside this one
            // condition and does not split the whole AND chain.
            strWhere = strWhere + " and (" + FilDate + ")";

            TWBusinRule myBus = new TWBusinRule(LoginSQLConnStr);
            // Each fee row is compared with the row after it in the order this call returns, so
            // that order decides which rows can merge. The page header later reads CustName and
            // RoomSign from the first row.
            DataTable EmployTable = myBus.HSPR_ContributionsFees_Filter(strWhere);

            if (EmployTable.Rows.Count > 0)
            {
                // The plain variables hold the current row. The _1 variables hold the next row,
                // for comparison. The _Min and _Max values and deCalcAmount_Hid carry an open run
                // across iterations and are cleared each time a line is written.
                string strCostName = "";
                string strFeesDueDate = "";
                string strStanMemo = "";
                string strFeesStateDate = "";
                string strFeesMonth = "";
                string strFeesEndDate = "";
                string strMeterSign = "";
                long i_CostID = 0;
                long i_CustID = 0;
                long i_RoomID = 0;
                long i_HandID = 0;
                long i_IncidentID = 0;
                long i_LeaseContID = 0;
                long i_ContID = 0;
                decimal deDueAmount;
                decimal deCalcAmount;
                decimal deCalcAmount_Hid = 0;


                decimal deFeesStanAmount;

                string strStartDegress = "";
                string strEndDegress = "";
                string strDosage = "";
                string strNum = "";
                long i_CostID_1 = 0;
                long i_CustID_1 = 0;
                long i_RoomID_1 = 0;
                long i_HandID_1 = 0;
                long i_IncidentID_1 = 0;
                long i_LeaseContID_1 = 0;
                long i_ContID_1 = 0;
                decimal deFeesStanAmount_1;
                string strMeterSign_1 = "";
                string strFeesStateDate_1 = "";

                string strFeesStateDate_Min = "";
                string strFeesEndDate_Max = "";
                string strStartDegress_Min = "";
                string strEndDegress_Max = "";

                int intCount = EmployTable.Rows.Count;

                // A single row has nothing to merge with, so the row-per-line path is used even
                // when the caller asked for merging.
                if (EmployTable.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                int i = 0;
                // i counts the position by hand because foreach gives no index, and the merge step
                // needs the index to find the next row.
                foreach (DataRow EmployRow in EmployTable.Rows)
                {
                    i_CostID = AppGlobal.StrToLong(EmployRow["CostID"].ToString());
                    i_CustID = AppGlobal.StrToLong(EmployRow["CustID"].ToString());
                    i_RoomID = AppGlobal.StrToLong(EmployRow["RoomID"].ToString());
                    i_HandID = AppGlobal.StrToLong(EmployRow["HandID"].ToString());


                    i_IncidentID = AppGlobal.StrToLong(EmployRow["IncidentID"].ToString());
                    i_LeaseContID = AppGlobal.StrToLong(EmployRow["LeaseContID"].ToString());
                    i_ContID = AppGlobal.StrToLong(EmployRow["ContID"].ToString());

                    deFeesStanAmount = AppGlobal.StrToDec(EmployRow["PerStanAmount"].ToString());
                    strMeterSign = EmployRow["MeterSign"].ToString();


                    strStanMemo = EmployRow["StanMemo"].ToString();

                    strCostName = EmployRow["CostName"].ToString();
                    strFeesDueDate = EmployRow["FeesDueDate"].ToString();
                    strFeesStateDate = AppGlobal.StrDateToDate(EmployRow["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(EmployRow["FeesEndDate"].ToString());

                    // Meter readings and usage come from keyed values inside the StanMemo text,
                    // not from their own columns.
                    strStartDegress = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegress = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    // If a row has no due date, strFeesMonth keeps the value from an earlier
                    // row.
                    if (strFeesDueDate != "")
                    {
                        // The month text is the four-digit year and the two-digit month, each
                        // followed by its Chinese marker. In the merge path only metered lines
                        // keep it.
                        strFeesMonth = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    deDueAmount = AppGlobal.StrToDec(EmployRow["DueAmount"].ToString());
                    // A line shows the row's DueAmount, while the filter only needed DebtsAmount
                    // above zero.
                    deCalcAmount = deDueAmount;

                    if (strIsComb == "1")
                    {
                        // Compare each row with the row after it. For the last row the index wraps
                        // to 0 so a row can be read, but the last row always closes its run.
                        int j = i + 1;
                        if (j >= intCount)
                        {
                            j = 0;
                        }
                        DataRow OtherEmployRow = EmployTable.Rows[j];

                        i_CostID_1 = AppGlobal.StrToLong(OtherEmployRow["CostID"].ToString());
                        i_CustID_1 = AppGlobal.StrToLong(OtherEmployRow["CustID"].ToString());
                        i_RoomID_1 = AppGlobal.StrToLong(OtherEmployRow["RoomID"].ToString());
                        i_HandID_1 = AppGlobal.StrToLong(OtherEmployRow["HandID"].ToString());

                        i_IncidentID_1 = AppGlobal.StrToLong(OtherEmployRow["IncidentID"].ToString());
                        i_LeaseContID_1 = AppGlobal.StrToLong(OtherEmployRow["LeaseContID"].ToString());
                        i_ContID_1 = AppGlobal.StrToLong(OtherEmployRow["ContID"].ToString());

                        deFeesStanAmount_1 = AppGlobal.StrToDec(OtherEmployRow["PerStanAmount"].ToString());
                        strMeterSign_1 = OtherEmployRow["MeterSign"].ToString();
                        strFeesStateDate_1 = AppGlobal.StrDateToDate(OtherEmployRow["FeesStateDate"].ToString());

                        // Rows merge only when charge, customer, room, hand, meter sign, incident,
                        // lease contract, contract and unit price all match. If any of these
                        // differs, the run ends here and a line is written. The last row never
                        // continues into the first, so it always ends its run.
                        if (i_CostID_1 == i_CostID && i_CustID_1 == i_CustID && i_RoomID_1 == i_RoomID && i_HandID_1 == i_HandID && strMeterSign_1 == strMeterSign && i_IncidentID_1 == i_IncidentID && i_LeaseContID_1 == i_LeaseContID && i_ContID_1 == i_ContID && deFeesStanAmount == deFeesStanAmount_1)
                        {
                            // Metered and unmetered rows take the same continuation steps here.
                            // They differ only in how the finished line is filled.
                            if (strMeterSign == "")
                            {
                                // The run goes on only while a next row exists and that row starts
                                // on the same day this one ends or on the day after. For example,
                                // a period ending on the last day of a month is followed by one
                                // that starts on the first of the next month.
                                if (i + 1 < intCount && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_1)))
                                {
                                    // The first row of a run fixes the start date and the start
                                    // reading. Later rows only move the end values forward and add
                                    // their amounts.
                                    if (strFeesStateDate_Min == "")
                                    {
                                        strFeesStateDate_Min = strFeesStateDate;
                                    }
                                    strFeesEndDate_Max = strFeesEndDate;
                                    if (strStartDegress_Min == "")
                                    {
                                        strStartDegress_Min = strStartDegress;
                                    }
                                    strEndDegress_Max = strEndDegress;
                                    // Three matching, adjoining rows of 100, 100 and 120 collect
                                    // 200 here. The third row then closes the run in the branch
                                    // below, giving one line of 320.
                                    deCalcAmount_Hid = deCalcAmount_Hid + deCalcAmount;
                                }
                                else
                                {
                                    // The run ends at this row: the row is added into the run
                                    // first, and then one line is written for the whole run.
                                    if (strFeesStateDate_Min == "")
                                    {
                                        strFeesStateDate_Min = strFeesStateDate;
                                    }
                                    strFeesEndDate_Max = strFeesEndDate;
                                    if (strStartDegress_Min == "")
                                    {
                                        strStartDegress_Min = strStartDegress;
                                    }
                                    strEndDegress_Max = strEndDegress;
                                    deCalcAmount_Hid = deCalcAmount_Hid + deCalcAmount;


                                    DataRow dr = dtTem.NewRow();
                                    dr["fymc"] = strCostName;
                                    dr["qj"] = strFeesMonth;
                                    if (strMeterSign != "")
                                    {
                                        dr["qd"] = strStartDegress_Min;
                                        dr["zd"] = strEndDegress_Max;
                                        dr["yl"] = (AppGlobal.StrToDec(strEndDegress_Max) - AppGlobal.StrToDec(strStartDegress_Min)).ToString();
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For unmetered lines, the 起度 and 止度 cells hold the run's
                                        // first start date and last end date instead of meter
                                        // readings.
                                        dr["qd"] = strFeesStateDate_Min;
                                        dr["zd"] = strFeesEndDate_Max;
                                        // If CompDateMonth returns a positive value for the run's
                                        // start and end, the period is written as a range. For
                                        // example, months 1 to 3 of a year ending in 24 give
                                        // "24.1-24.3". Otherwise the text is the start year with
                                        // the end month, such as "24.3".
                                        if (AppGlobal.CompDateMonth(strFeesStateDate_Min, strFeesEndDate_Max) > 0)
                                        {
                                            dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Min).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Max).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                        }
                                        else
                                        {
                                            dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                        }

                                        // Num from StanMemo is shown as an area with ㎡ added. If
                                        // Num is empty, the usage cell is left unset and later
                                        // prints as empty text.
                                        strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                                        if (strNum != "")
                                        {
                                            // For community 100022 the usage cell is left blank
                                            // even when an area is present.
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                dr["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dr["yl"] = "";
                                            }
                                        }
                                        // Unmetered lines take their unit price from StanAmount,
                                        // while metered lines use Price.
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // The amount is the sum of DueAmount over every row in the
                                    // run.
                                    dr["je"] = deCalcAmount_Hid.ToString();

                                    dtTem.Rows.Add(dr);
                                    dtTem.AcceptChanges();

                                    // The run state is cleared so that the next matching row
                                    // starts a new run.
                                    strFeesStateDate_Min = "";
                                    strFeesEndDate_Max = "";
                                    strStartDegress_Min = "";
                                    strEndDegress_Max = "";
                                    deCalcAmount_Hid = 0;
                                }
                            }
                            else
                            {
                                // Metered rows use the same adjoining-date test, and their runs
                                // also carry the first start reading and the last end reading.
                                if (i + 1 < intCount && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_1) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_1)))
                                {
                                    if (strFeesStateDate_Min == "")
                                    {
                                        strFeesStateDate_Min = strFeesStateDate;
                                    }
                                    strFeesEndDate_Max = strFeesEndDate;
                                    if (strStartDegress_Min == "")
                                    {
                                        strStartDegress_Min = strStartDegress;
                                    }
                                    strEndDegress_Max = strEndDegress;
                                    deCalcAmount_Hid = deCalcAmount_Hid + deCalcAmount;
                                }
                                else
                                {
                                    if (strFeesStateDate_Min == "")
                                    {
                                        strFeesStateDate_Min = strFeesStateDate;
                                    }
                                    strFeesEndDate_Max = strFeesEndDate;
                                    if (strStartDegress_Min == "")
                                    {
                                        strStartDegress_Min = strStartDegress;
                                    }
                                    strEndDegress_Max = strEndDegress;
                                    deCalcAmount_Hid = deCalcAmount_Hid + deCalcAmount;


                                    DataRow dr = dtTem.NewRow();
                                    dr["fymc"] = strCostName;
                                    dr["qj"] = strFeesMonth;
                                    if (strMeterSign != "")
                                    {
                                        // Usage is the run's last end reading minus its first
                                        // start reading. For example, 120.5 minus 100 gives 20.5.
                                        dr["qd"] = strStartDegress_Min;
                                        dr["zd"] = strEndDegress_Max;
                                        dr["yl"] = (AppGlobal.StrToDec(strEndDegress_Max) - AppGlobal.StrToDec(strStartDegress_Min)).ToString();
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        dr["qd"] = strFeesStateDate_Min;
                                        dr["zd"] = strFeesEndDate_Max;
                                        if (AppGlobal.CompDateMonth(strFeesStateDate_Min, strFeesEndDate_Max) > 0)
                                        {
                                            dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Min).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Max).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                        }
                                        else
                                        {
                                            dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                        }

                                        strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                dr["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dr["yl"] = "";
                                            }
                                        }
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    dr["je"] = deCalcAmount_Hid.ToString();

                                    dtTem.Rows.Add(dr);
                                    dtTem.AcceptChanges();

                                    strFeesStateDate_Min = "";
                                    strFeesEndDate_Max = "";
                                    strStartDegress_Min = "";
                                    strEndDegress_Max = "";
                                    deCalcAmount_Hid = 0;
                                }
                            }
                        }
                        else
                        {
                            // This branch runs when the next row does not match, and it always
                            // runs for the last row. Any open run is closed with this row. A row
                            // with no run before it gets a line of its own values.
                            if (strFeesStateDate_Min == "")
                            {
                                strFeesStateDate_Min = strFeesStateDate;
                            }
                            strFeesEndDate_Max = strFeesEndDate;
                            deCalcAmount_Hid = deCalcAmount_Hid + deCalcAmount;
                            if (strStartDegress_Min == "")
                            {
                                strStartDegress_Min = strStartDegress;
                            }
                            strEndDegress_Max = strEndDegress;


                            DataRow dr = dtTem.NewRow();
                            dr["fymc"] = strCostName;
                            // The period text is set here for every line. Metered lines keep it,
                            // and unmetered lines rewrite it below with the same rule.
                            if (AppGlobal.CompDateMonth(strFeesStateDate_Min, strFeesEndDate_Max) > 0)
                            {
                                dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Min).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Max).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                            }
                            else
                            {
                                dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                            }

                            if (strMeterSign != "")
                            {
                                dr["qd"] = strStartDegress_Min;
                                dr["zd"] = strEndDegress_Max;
                                dr["yl"] = (AppGlobal.StrToDec(strEndDegress_Max) - AppGlobal.StrToDec(strStartDegress_Min)).ToString();
                                dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                dr["qd"] = strFeesStateDate_Min;
                                dr["zd"] = strFeesEndDate_Max;
                                if (AppGlobal.CompDateMonth(strFeesStateDate_Min, strFeesEndDate_Max) > 0)
                                {
                                    dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Min).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Max).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                }
                                else
                                {
                                    dr["qj"] = AppGlobal.StrToDate(strFeesStateDate_Min).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Max).Month.ToString();
                                }
                                strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        dr["yl"] = strNum;
                                    }
                                    else
                                    {
                                        dr["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // This path sets an empty usage cell when Num is missing. The
                                    // merge paths leave the cell unset instead.
                                    dr["yl"] = "";
                                }
                                dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            dr["je"] = deCalcAmount_Hid.ToString();

                            dtTem.Rows.Add(dr);
                            dtTem.AcceptChanges();

                            strFeesStateDate_Min = "";
                            strFeesEndDate_Max = "";
                            strStartDegress_Min = "";
                            strEndDegress_Max = "";
                            deCalcAmount_Hid = 0;
                        }
                        // The _1 fields are cleared so no values carry over into the next
                        // comparison.

                        i_CostID_1 = 0;
                        i_CustID_1 = 0;
                        i_RoomID_1 = 0;
                        i_HandID_1 = 0;
                        strMeterSign_1 = "";
                        strFeesStateDate_1 = "";



                    }
                    else
                    {
                        // Without merging, each fee row becomes its own line with its own values.
                        DataRow dr = dtTem.NewRow();
                        dr["fymc"] = strCostName;
                        // The period is shown as the two-digit year and the month with Chinese
                        // markers, such as "24年3月" for March of a year ending in 24. It comes from
                        // the end date, or from the due date when the end date is empty.
                        if (strFeesEndDate != "")
                        {
                            dr["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }
                        if (strMeterSign != "")
                        {
                            // Metered lines copy the readings and the usage straight from StanMemo
                            // without computing anything.
                            dr["qd"] = strStartDegress;
                            dr["zd"] = strEndDegress;
                            dr["yl"] = strDosage;
                            dr["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            dr["qd"] = strFeesStateDate;
                            dr["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                dr["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }
                        
                            strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");

                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    dr["yl"] = strNum;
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

                        // The amount is this row's DueAmount alone.
                        dr["je"] = deDueAmount.ToString();
                        dtTem.Rows.Add(dr);
                        dtTem.AcceptChanges();
                    }
                    // i moves forward only after the row is done, so the next pass looks ahead to
                    // the row that follows.
                    i = i + 1;
                }
            }

            // The arrears filter uses the same customer, room, uncharged, positive-debt and IsPrec
            // rules as the first filter. It adds no IsProperty or cost filter, and it takes fees
            // due strictly before the window start. A fee due on the start date belongs to the
            // window instead.
            strWhere = " and IsCharge = 0 ";
            strWhere = strWhere + " and CustID = " + strSafeCustID + " and RoomID= " + strSafeRoomID + " ";
            strWhere += " and DebtsAmount > 0 ";
            strWhere = strWhere + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            strWhere += "  and isnull(IsPrec,0) = 0  ";


            // This query receives its filter through the SQLEx property of TbHSPRFees, which is
            // passed by ref.
            DBComTables.Charges.TbHSPRFees tbHSPRFees = new DBComTables.Charges.TbHSPRFees();
            tbHSPRFees.SQLEx = strWhere;
            DataTable dtOldTable = myBus.HSPR_Fees_Base_Filter(ref tbHSPRFees);
            if (dtOldTable.Rows.Count > 0)
            {
                for (int j = 0; j < dtOldTable.Rows.Count; j++)
                {
                    // bqqqf is the sum of DebtsAmount over every earlier unpaid fee. It is 0 when
                    // none are found.
                    bqqqf += AppGlobal.StrToDec(dtOldTable.Rows[j]["DebtsAmount"].ToString());
                }
            }
            // If no lines were built, no page is produced or saved.
            if (dtTem.Rows.Count > 0)
            {
                int intAddCount = 0;
                // The page count is the number of lines divided by seven, rounded up. For example,
                // 7 lines give 1 page, 8 give 2 and 15 give 3.
                if (dtTem.Rows.Count % 7 == 0)
                {
                    intAddCount = dtTem.Rows.Count / 7;
                }
                else
                {
                    intAddCount = dtTem.Rows.Count / 7 + 1;
                }

                int j1;
                decimal ljyj;
                ljyj = 0;
                // The grand total covers the lines of every page. Only this total is compared with
                // deAmount, never a single page's sum.
                decimal deTotalAmount = dtTem.Rows.Cast<DataRow>().Sum(r => AppGlobal.StrToDec(r["je"].ToString()));
                for (int i = 0; i < intAddCount; i++)
                {
                    int currentrow = (i + 1) * 7;
                    int j = 0;
                    StringBuilder sb = new StringBuilder("");
                    StringBuilder sb1 = new StringBuilder("");
                    decimal PrecAmount1 = 0;

                    if (currentrow > dtTem.Rows.Count)
                    {
                        currentrow = dtTem.Rows.Count;
                    }

                    sb.Append("<ROW>");
                    // The header uses the community name and the first fee row's customer name and
                    // room, escaped for XML.
                    sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(EmployTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(EmployTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                    // The header period is the requested window, not the dates of the fees.
                    sb.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");


                    // j numbers the slots from 1 to 7 on this page, giving tags fymc1 to je7.
                    for (int k = i * 7; k < currentrow; k++)
                    {
                        j = j + 1;

                        str = "fymc" + j.ToString();
                        sb.Append("<" + str + ">" + System.Security.SecurityElement.Escape(dtTem.Rows[k]["fymc"].ToString()) + "</" + str + ">");
                        str = "qj" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["qj"].ToString() + "</" + str + ">");
                        str = "qd" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["qd"].ToString() + "</" + str + ">");
                        str = "zd" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["zd"].ToString() + "</" + str + ">");
                        str = "yl" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["yl"].ToString() + "</" + str + ">");
                        str = "dj" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["ddj"].ToString() + "</" + str + ">");
                        str = "je" + j.ToString();
                        sb.Append("<" + str + ">" + dtTem.Rows[k]["je"].ToString() + "</" + str + ">");


                        // ljyj is not reset between pages, so on the last page it is the total of
                        // all lines. For example, pages summing 300 and 150 give 450.
                        ljyj = ljyj + AppGlobal.StrToDec(dtTem.Rows[k]["je"].ToString());
                    }

                    if (dtTem.Rows.Count > 0)
                    {
                        j1 = 0;
                    }
                    else
                    {
                        j1 = 1;
                    }
                    // Slots after the last filled one, up to 7, are written as empty tags so every
                    // page has all seven. With 3 lines, slots 4 to 7 are empty.
                    for (int s = j + 1; s <= 7; s++)
                    {
                        str = "fymc" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "qj" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "qd" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "zd" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "yl" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "dj" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                        str = "je" + s.ToString();
                        sb.Append("<" + str + ">" + "</" + str + ">");
                    }

                    #region 预交  
                    // The prepayment balance comes from the first row returned for this community
                    // and customer. It stays 0 when no row is found.
                    DataTable dtTemPre = myBus.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtTemPre.Rows.Count > 0)
                    {
                        PrecAmount1 = AppGlobal.StrToDec(dtTemPre.Rows[0]["PrecAmount"].ToString());
                    }
                    #endregion

                    // Totals appear only on the last page, and a single page is also the last. The
                    // cumulative total adds the earlier arrears to the period total. For example,
                    // lines of 450 and arrears of 200 give ljyj 650. bcyjdx carries the same
                    // number as bcyj.
                    if (intAddCount == 1)
                    {
                        decimal ljqk = 0;
                        ljqk = ljyj + bqqqf;
                        sb.Append("<bcyj>" + ljyj + "</bcyj>");
                        sb.Append("<bcyjdx>" + ljyj + "</bcyjdx>");
                        sb.Append("<qqqf>" + bqqqf + "</qqqf>");
                        sb.Append("<ljyj>" + ljqk.ToString() + "</ljyj>");
                        sb.Append("<yjye>" + PrecAmount1 + "</yjye>");

                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                        sb.Append("<xqmc>" + CorpName + " " + strInscribeName_1 + "</xqmc>");

                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if ((i+1) == intAddCount)
                        {
                            decimal ljqk = 0;
                            ljqk = ljyj + bqqqf;
                            sb.Append("<bcyj>" + ljyj + "</bcyj>");
                            sb.Append("<bcyjdx>" + ljyj + "</bcyjdx>");
                            sb.Append("<qqqf>" + bqqqf + "</qqqf>");
                            sb.Append("<ljyj>" + ljqk.ToString() + "</ljyj>");
                            sb.Append("<yjye>" + PrecAmount1 + "</yjye>");

                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                            sb.Append("<xqmc>" + CorpName + " " + strInscribeName_1 + "</xqmc>");

                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Pages before the last have empty total tags, and their signature
                            // shows only the inscription, without the company name.
                            sb.Append("<bcyj></bcyj>");
                            sb.Append("<bcyjdx></bcyjdx>");
                            sb.Append("<qqqf></qqqf>");
                            sb.Append("<ljyj></ljyj>");
                            sb.Append("<yjye></yjye>");

                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                            sb.Append("<xqmc>" + strInscribeName_1 + "</xqmc>");

                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    sb.Append("</ROW>");

                    EmployTable.Dispose();

                    // A page is saved only when the receipt's full total compares true against
                    // deAmount, so all pages of one receipt are saved or none. A symbol outside
                    // the four cases saves nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deTotalAmount != deAmount)
                                {
                                    // Each saved page carries the caller's window dates, user
                                    // code, customer, room, the ROW text and UseRepID.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), j1, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deTotalAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), j1, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deTotalAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), j1, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deTotalAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb1.ToString(), j1, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
