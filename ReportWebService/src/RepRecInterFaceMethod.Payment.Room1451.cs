/*
 * Builds a paged payment notice for one customer's room and stores each page through
 * InsertReportPayment. It selects fee rows with IsCharge 0, a positive DebtsAmount and no prepay
 * flag, filtered by date range, property flag and cost IDs. It turns them into printable lines in
 * an in-memory table: one line per fee, or, when strIsComb is "1", one line per run of consecutive
 * fees that share the same keys and have adjacent periods. A second query sums older debts as
 * prior arrears, and a per-page query reads the prepaid balance. Lines go six per page into a ROW
 * markup string with numbered slot tags, with totals only on the last page. Pages are stored only
 * when the sum of all lines passes the strCompSymbol/deAmount comparison.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using Newtonsoft.Json;
using System.Web.Services;
using System.Data;
using BusinessRule;
using DBComTables.Charges;
using System.Resources;
using Dapper;
using DBComTables;
using System.Data.SqlClient;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// The customer, room and cost IDs and IsProperty are reparsed through AppGlobal before
        /// they go into SQL text, and the two fee dates have their quotes doubled. strIsComb "1"
        /// turns on merge mode. strCompSymbol with deAmount decides whether the pages are stored.
        /// </summary>
        public void CrePaymentRepName_Room1451(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent
                                          , string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            #region 报表报表文件内容拼接
            // Passed to InsertReportPayment with each page. It is set to 0 inside the paging
            // block, where CompanyList already has rows.
            int e = 0;
            string sFields = "";//表格里的字段
            // Prior arrears: the DebtsAmount sum of matching fees due before FeesStateDate.
            // Printed as qqqf and added into ljyj.
            decimal c = 0;
            // Running total of the current merged run. It is written as je when the run closes and
            // then reset to 0, so amounts never leak into the next line.
            decimal d = 0;
            string inscribeName = strInscribeName;
            // One row per printed line. Every column holds text, because the values are copied
            // into the report markup as strings.
            DataTable CompanyList = new DataTable();
            CompanyList.Columns.Add("fymc", typeof(string));
            CompanyList.Columns.Add("qj", typeof(string));
            CompanyList.Columns.Add("qd", typeof(string));
            CompanyList.Columns.Add("zd", typeof(string));
            CompanyList.Columns.Add("yl", typeof(string));
            CompanyList.Columns.Add("ddj", typeof(string));
            CompanyList.Columns.Add("je", typeof(string));
            // Doubling single quotes keeps each date inside its SQL string literal; a null date
            // becomes an empty literal.
            string sqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlEndDate = (FeesEndDate ?? "").Replace("'", "''");
            string strSQLCondition = "";
            // The condition is a fragment that starts with "and", appended to a WHERE clause built
            // by the filter method.
            strSQLCondition = " and IsCharge = 0 ";
            // Both IDs go through StrToLong, so only the numeric value reaches the SQL text.
            strSQLCondition = strSQLCondition + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            strSQLCondition += " and DebtsAmount > 0 ";
            strSQLCondition += "  and isnull(IsPrec,0) = 0  ";//不包含预交
            // IsProperty "2" adds no property filter. Any other value is parsed to an int and
            // compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strSQLCondition = strSQLCondition + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated ID is trimmed of spaces and single quotes, then reparsed to
                // a long. Example: " '12', 7" becomes "12,7".
                string sqlCostIDs = string.Join(",", (strCostIDs ?? "").Split(',').Select(x => AppGlobal.StrToLong(x.Trim().Trim('\'')).ToString()));
                strSQLCondition = strSQLCondition + " and CostID in ( " + sqlCostIDs + ")";
            }
            // Example: dates 2023-01-01 and 2023-03-31 give AccountsDueDate between '2023-01-01'
            // and '2023-03-31'. Type 2 adds the same range on NewAccountsDuedate as an OR.
            string strDueDateRule = "AccountsDueDate between '" + sqlStateDate + "' and '" + sqlEndDate + "'";
            if (iFeesDueDateType == 2)
            { strDueDateRule = strDueDateRule + " or NewAccountsDuedate between '" + sqlStateDate + "' and '" + sqlEndDate + "' "; }
            // The parentheses keep the OR from type 2 bound to the date test. Without them, a row
            // matching only NewAccountsDuedate would skip every earlier AND condition.
            strSQLCondition = strSQLCondition + " and (" + strDueDateRule + ")";
            // Every printed line comes from these rows. So CompanyList has rows only if this table
            // has rows, which the header code later relies on when it reads Rows[0].
            DataTable PaymenyList = (new TWBusinRule(LoginSQLConnStr)).HSPR_ContributionsFees_Filter(strSQLCondition);
            // Sum of PrecAmount over every fetched row in both modes. Printed as cdje and
            // subtracted in ljyj.
            decimal fsum = 0;
            if (PaymenyList.Rows.Count > 0)
            {
                string costName = "";
                string fDuedate = "";
                string SDate = "";
                string EDate = "";
                string sStartDegree = "";
                string sEndDegree = "";
                string sDosage = "";


                // Keys of the current row. In merge mode they are compared with the upper-case
                // copies below, which hold the next row.
                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;
                long IncidentID = 0;
                long LeaseContID = 0;
                long ContID = 0;
                string MeterSign = "";
                string StanMemo = "";

                // Start date of the next row. It is checked against the current EDate to decide
                // whether the two periods touch.
                string SDATE = "";
                decimal PreStan = 0;
                decimal DueAmount = 0;
                string dueMonth = "";

                long COSTID = 0;
                long CUSTID = 0;
                long ROOMID = 0;
                long HandIDNow = 0;
                long IncidentIDNow = 0;
                long LeaseContIDNow = 0;
                long ContIDNow = 0;

                decimal tPerStanAmountNow = 0;
                string tMeterSignNow = "";
                // Run state for merge mode. The first row of a run sets startDate and startDegree,
                // each later row moves endDate and endDegree, and all four are cleared after a
                // line is written.
                string startDate = "";
                string endDate = "";
                string startDegree = "";
                string endDegree = "";
                decimal dDueamount = 0;

                int iRecNum = PaymenyList.Rows.Count;
                // Index of the current row, kept by hand so the next row can be peeked at yy + 1.
                int yy = 0;
                foreach (DataRow item in PaymenyList.Rows)
                {

                    CostID = AppGlobal.StrToLong(item["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(item["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(item["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(item["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(item["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(item["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(item["ContID"].ToString());
                    PreStan = AppGlobal.StrToDec(item["PerStanAmount"].ToString());
                    MeterSign = item["MeterSign"].ToString();
                    StanMemo = item["StanMemo"].ToString();
                    costName = item["CostName"].ToString();

                    fDuedate = item["FeesDueDate"].ToString();
                    // StrDateToDate returns a date string, so SDate and EDate stay strings and are
                    // converted again with StrToDate wherever a date is compared or formatted.
                    SDate = AppGlobal.StrDateToDate(item["FeesStateDate"].ToString());
                    EDate = AppGlobal.StrDateToDate(item["FeesEndDate"].ToString());
                    // Meter readings and usage are read by key from the StanMemo text of this row.
                    sStartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    sEndDegree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    sDosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");

                    // With an empty FeesDueDate, dueMonth keeps the value from the previous row,
                    // or stays empty on the first row.
                    if (fDuedate != "")
                    {
                        dueMonth = AppGlobal.StrToDate(fDuedate).ToString("yyyy年MM月");
                    }
                    //金额
                    DueAmount = AppGlobal.StrToDec(item["DueAmount"].ToString());
                    // PrecAmount is added for every row, not just for rows that close a merged
                    // line.
                    fsum += AppGlobal.StrToDec(item["PrecAmount"].ToString());

                    // dDueamount is the amount of the row being added into d or written out
                    // directly.
                    dDueamount = DueAmount;

                    //合并
                    if (strIsComb == "1")
                    {

                        // Peeks at the following row. On the last row it wraps to row 0 so a row
                        // can be read, but the last row always closes its run.
                        int temp = yy + 1;
                        if (temp >= iRecNum) { temp = 0; }
                        DataRow itemNext = PaymenyList.Rows[temp];

                        COSTID = AppGlobal.StrToLong(itemNext["CostID"].ToString());
                        CUSTID = AppGlobal.StrToLong(itemNext["CustID"].ToString());
                        ROOMID = AppGlobal.StrToLong(itemNext["RoomID"].ToString());
                        HandIDNow = AppGlobal.StrToLong(itemNext["HandID"].ToString());
                        IncidentIDNow = AppGlobal.StrToLong(itemNext["IncidentID"].ToString());
                        LeaseContIDNow = AppGlobal.StrToLong(itemNext["LeaseContID"].ToString());
                        ContIDNow = AppGlobal.StrToLong(itemNext["ContID"].ToString());
                        tPerStanAmountNow = AppGlobal.StrToDec(itemNext["PerStanAmount"].ToString());
                        tMeterSignNow = itemNext["MeterSign"].ToString();
                        SDATE = AppGlobal.StrDateToDate(itemNext["FeesStateDate"].ToString());

                        // A run continues only when the next row matches on all nine keys. Any
                        // difference, such as another CostID or a changed PerStanAmount, sends
                        // control to the outer else, which closes the run after this row.
                        if (COSTID == CostID && CUSTID == CustID && ROOMID == RoomID && HandIDNow == HandID && tMeterSignNow == MeterSign
                        && IncidentIDNow == IncidentID && LeaseContIDNow == LeaseContID && ContIDNow == ContID && PreStan == tPerStanAmountNow)
                        {
                            // Metered and unmetered rows pass the same adjacency test. MeterSign
                            // only changes which fields the closed line shows.
                            if (MeterSign == "")
                            {
                                // Periods are adjacent when the next start equals this end or the
                                // day after it. Example: EDate 2023-01-31 with next start
                                // 2023-02-01 stays in the run, while next start 2023-02-05 closes
                                // it.
                                if (temp != 0 && (AppGlobal.StrToDate(EDate) == AppGlobal.StrToDate(SDATE) || AppGlobal.StrToDate(EDate).AddDays(1) == AppGlobal.StrToDate(SDATE)))//日期相邻）
                                {
                                    // Only the first row of a run sets startDate and startDegree,
                                    // so a written line spans from the first row's start to the
                                    // last row's end.
                                    if (startDate == "")
                                    {
                                        startDate = SDate;
                                    }
                                    endDate = EDate;
                                    if (startDegree == "") { startDegree = sStartDegree; }
                                    endDegree = sEndDegree;
                                    // The amount accumulates into d but no line is written; the
                                    // last row never takes this branch, so every run is written.
                                    d += dDueamount;//单行总计
                                }
                                else
                                {
                                    // Closing branch: this row is added into the run first, so its
                                    // amount and end values are part of the line written below.
                                    if (startDate == "")
                                    {
                                        startDate = SDate;
                                    }
                                    endDate = EDate;
                                    if (startDegree == "") { startDegree = sStartDegree; }
                                    endDegree = sEndDegree;
                                    d += dDueamount;
                                    // Example: rows of 100 each for 1.1–1.31, 2.1–2.28 and
                                    // 3.1–3.31 with equal keys build one line from 1.1 to 3.31
                                    // with je 300, written when the third row reaches here.
                                    DataRow row = CompanyList.NewRow();
                                    row["fymc"] = costName;
                                    // qj starts as the due month. The unmetered branch below
                                    // replaces it with a date span, and the metered branch keeps
                                    // it.
                                    row["qj"] = dueMonth;
                                    if (MeterSign != "")
                                    {
                                        row["qd"] = startDegree;
                                        row["zd"] = endDegree;
                                        // Usage over the whole run is the last row's end reading
                                        // minus the first row's start reading. Example: 120 and
                                        // 150 give "30".
                                        row["yl"] = (AppGlobal.StrToDec(endDegree) - AppGlobal.StrToDec(startDegree)).ToString();
                                        // Price comes from the StanMemo of the last row in the
                                        // run, because StanMemo is reloaded on every row.
                                        row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        row["qd"] = startDate;
                                        row["zd"] = endDate;
                                        // The span form is chosen when AppGlobal.CompDateMonth
                                        // gives a positive value. Example: 2023-01-01 to
                                        // 2023-03-31 prints "23.1.1-23.3.31", using two-digit
                                        // years and months and days without padding.
                                        if (AppGlobal.CompDateMonth(startDate, endDate) > 0)
                                        {
                                            row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + 
                                                "." + AppGlobal.StrToDate(startDate).Month.ToString() + "." + AppGlobal.StrToDate(startDate).Day.ToString() + 
                                                "-" +  AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "." + 
                                                AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                        }
                                        else
                                        {
                                            // The short form joins the start year with the end
                                            // month and day. Example: 2023-03-01 to 2023-03-31
                                            // prints "23.3.31".
                                            row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                        }
                                        // Num from StanMemo is shown as the usage with a ㎡ suffix.
                                        // When Num is empty, yl stays unset, and DBNull prints as
                                        // an empty string in the markup.
                                        string num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (num != "")
                                        {
                                            // For community ID 100022 the usage cell is blanked
                                            // even when Num has a value.
                                            if (strCommID.ToString() != "100022")
                                            {
                                                num += "㎡";
                                                row["yl"] = num;
                                            }
                                            else
                                            {
                                                num = "";
                                                row["yl"] = num;
                                            }
                                        }

                                        row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    // je is the run total d, not the amount of the last row alone.
                                    row["je"] = d.ToString();
                                    CompanyList.Rows.Add(row);
                                    CompanyList.AcceptChanges();
                                    // Clearing the run state here makes the next row start a new
                                    // line with fresh start values.
                                    startDate = "";
                                    endDate = "";
                                    startDegree = "";
                                    endDegree = "";
                                    d = 0;
                                }
                            }
                            else
                            {
                                // Same adjacency test as for unmetered rows; the written line uses
                                // this row's MeterSign to pick readings or dates.
                                if (temp != 0 && (AppGlobal.StrToDate(EDate) == AppGlobal.StrToDate(SDATE) || AppGlobal.StrToDate(EDate).AddDays(1) == AppGlobal.StrToDate(SDATE)))//日期相邻）
                                {
                                    if (startDate == "")
                                    {
                                        startDate = SDate;
                                    }
                                    endDate = EDate;
                                    if (startDegree == "") { startDegree = sStartDegree; }
                                    endDegree = sEndDegree;
                                    d += dDueamount;//单行总计
                                }
                                else
                                {
                                    if (startDate == "")
                                    {
                                        startDate = SDate;
                                    }
                                    endDate = EDate;
                                    if (startDegree == "") { startDegree = sStartDegree; }
                                    endDegree = sEndDegree;
                                    // As in the branch above, the closing row's amount is added
                                    // before the line is built.
                                    d += dDueamount;
                                    DataRow row = CompanyList.NewRow();
                                    row["fymc"] = costName;
                                    row["qj"] = dueMonth;
                                    if (MeterSign != "")
                                    {
                                        row["qd"] = startDegree;
                                        row["zd"] = endDegree;
                                        row["yl"] = (AppGlobal.StrToDec(endDegree) - AppGlobal.StrToDec(startDegree)).ToString();
                                        row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        row["qd"] = startDate;
                                        row["zd"] = endDate;
                                        if(AppGlobal.CompDateMonth(startDate,endDate) > 0)
                                        {
                                            row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDate).Month.ToString() + "." +
                                                AppGlobal.StrToDate(startDate).Day.ToString() + "-" + AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "."
                                                + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                        }
                                        else
                                        {
                                            row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                        }
                                        string num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (num != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                num += "㎡";
                                                row["yl"] = num;
                                            }
                                            else
                                            {
                                                num = "";
                                                row["yl"] = num;
                                            }
                                        }
                                        row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    row["je"] = d.ToString();
                                    CompanyList.Rows.Add(row);
                                    CompanyList.AcceptChanges();
                                    startDate = "";
                                    endDate = "";
                                    startDegree = "";
                                    endDegree = "";
                                    d = 0;
                                }
                            }

                        }
                        else
                        {
                            // The next row differs in a key, or it is row 0 wrapped around from
                            // the last row with different keys. In both cases the run ends here,
                            // adjacent or not.
                            if (startDate == "")
                            {
                                startDate = SDate;
                            }
                            endDate = EDate;
                            d += dDueamount;
                            if (startDegree == "") { startDegree = sStartDegree; }
                            endDegree = sEndDegree;
                            DataRow row = CompanyList.NewRow();
                            row["fymc"] = costName;
                            // Unlike the matched branch, qj starts as a date span here instead of
                            // the due month. So metered lines closed here show dates, not
                            // dueMonth.
                            if (AppGlobal.CompDateMonth(startDate, endDate) > 0)
                            {
                                row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDate).Month.ToString() + "." + AppGlobal.StrToDate(startDate).Day.ToString() 
                                    + "-" + AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                            }
                            else
                            {
                                 row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(startDate).Day.ToString();
                            }
                            // Metered line: the readings run from the first row of the run to this
                            // row.
                            if (MeterSign != "")
                            {
                                row["qd"] = startDegree;
                                row["zd"] = endDegree;
                                row["yl"] = (AppGlobal.StrToDec(endDegree) - AppGlobal.StrToDec(startDegree)).ToString();
                                row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");                                    
                            }
                            else
                            {
                                // Unmetered line: qd and zd hold the run's start and end dates,
                                // and qj is set again from the same pair.
                                row["qd"] = startDate;
                                row["zd"] = endDate;
                                if (AppGlobal.CompDateMonth(startDate, endDate) > 0)
                                {
                                    row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(startDate).Month.ToString() + "." +
                                        AppGlobal.StrToDate(startDate).Day.ToString() + "-" + AppGlobal.StrToDate(endDate).Year.ToString().Substring(2, 2) + "." 
                                        + AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                }
                                else
                                {
                                    row["qj"] = AppGlobal.StrToDate(startDate).Year.ToString().Substring(2, 2) + "." +
                                        AppGlobal.StrToDate(endDate).Month.ToString() + "." + AppGlobal.StrToDate(endDate).Day.ToString();
                                }
                                string num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (num != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        num += "㎡";
                                        row["yl"] = num;
                                    }
                                    else
                                    {
                                        num = "";
                                        row["yl"] = num;
                                    }
                                }
                                else
                                {
                                    // This branch sets yl to an empty string when Num is missing,
                                    // so the cell is never left unset.
                                    row["yl"] = "";                                    
                                }
                                row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            }
                            // d holds the whole run, including this row, since it was added at the
                            // start of this branch.
                            row["je"] = d.ToString();
                            CompanyList.Rows.Add(row);
                            CompanyList.AcceptChanges();
                            startDate = "";
                            endDate = "";
                            startDegree = "";
                            endDegree = "";
                            d = 0;
                        }
                        // The peeked values are overwritten at the next iteration anyway. Clearing
                        // them keeps them from lasting past this row.
                        COSTID = 0;
                        CUSTID = 0;
                        ROOMID = 0;
                        HandIDNow = 0;
                        tMeterSignNow = "";
                        SDATE = "";
                    }
                    else
                    {
                        // Non-merge mode writes exactly one line per fee row, with that row's own
                        // amount, period and readings.
                        DataRow row = CompanyList.NewRow();
                        row["fymc"] = costName;
                        if (EDate != "")
                        {
                            // Month label from the period end, falling back to the due date.
                            // Example: EDate 2023-03-31 gives "23年3月".
                            row["qj"] = AppGlobal.StrToDate(EDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(EDate).Month.ToString() + "月";
                        }
                        else
                        {
                            row["qj"] = AppGlobal.StrToDate(fDuedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fDuedate).Month.ToString() + "月";
                        }

                        if (MeterSign != "")
                        {
                            // Metered rows show the start and end readings and the Dosage value as
                            // stored in StanMemo, with no subtraction.
                            row["qd"] = sStartDegree;
                            row["zd"] = sEndDegree;
                            row["yl"] = sDosage;
                            row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        else
                        {
                            // Unmetered rows show their own start and end dates, and the month
                            // label is set again from EDate or the due date.
                            row["qd"] = SDate;
                            row["zd"] = EDate;
                            if (EDate != "")
                            {
                                row["qj"] = AppGlobal.StrToDate(EDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(EDate).Month.ToString() + "月";
                            }
                            else
                            {
                                row["qj"] = AppGlobal.StrToDate(fDuedate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fDuedate).Month.ToString() + "月";
                            }
                            string num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (num != "")
                            {
                                // As in merge mode, community ID 100022 gets a blank usage cell,
                                // and all others get Num with ㎡.
                                if (strCommID.ToString() != "100022")
                                {
                                    num += "㎡";
                                    row["yl"] = num;
                                }
                                else
                                {
                                    num = "";
                                    row["yl"] = num;
                                }
                            }
                            else
                            {
                                row["yl"] = "";
                            }

                            row["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }
                        // je is this row's own DueAmount.
                        row["je"] = dDueamount.ToString();
                        CompanyList.Rows.Add(row);
                        CompanyList.AcceptChanges();
                    }
                    // yy must advance once per row, or the peek in merge mode would read the wrong
                    // next row.
                    yy++;
                }
            }

            // Prior-arrears query: same customer, room, IsCharge, debt and prepay filters, but due
            // strictly before FeesStateDate, with no IsProperty or cost ID filter.
            string monBalanceSql = " and IsCharge = 0 ";
            monBalanceSql = monBalanceSql + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            monBalanceSql += " and DebtsAmount > 0 ";
            monBalanceSql = monBalanceSql + " and AccountsDueDate < '" + sqlStateDate + "' ";
            monBalanceSql += "  and isnull(IsPrec,0) = 0  ";//不包含预交

            // The condition travels in SQLEx on the table object, which the filter method takes by
            // ref.
            DBComTables.Charges.TbHSPRFees myTbHSPRFees = new TbHSPRFees();
            myTbHSPRFees.SQLEx = monBalanceSql;
            DataTable monBalanceDataTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_Fees_Base_Filter(ref myTbHSPRFees);
            if (monBalanceDataTable.Rows.Count > 0)
            {
                for (int i = 0; i < monBalanceDataTable.Rows.Count; i++)
                {
                    // c sums DebtsAmount, the amount still owed, over those earlier rows.
                    c += AppGlobal.StrToDec(monBalanceDataTable.Rows[i]["DebtsAmount"].ToString());
                }
            }
            #endregion

            // With no lines, no pages are built and nothing is stored, so prior arrears alone
            // never produce a notice.
            if (CompanyList.Rows.Count > 0)
            {
                int pageCount = 0;
                // Ceiling of rows / 6. Example: 13 lines give 13 / 6 + 1 = 3 pages, and 12 lines
                // give 2.
                if (CompanyList.Rows.Count % 6 == 0)
                {
                    pageCount = CompanyList.Rows.Count / 6;
                }
                else
                {
                    pageCount = CompanyList.Rows.Count / 6 + 1;
                }
                // totalAmount is declared outside the page loop, so it is a running total. On page
                // n it holds the sum of all lines up to that page, and the last-page figures use
                // that cumulative value; the comparison uses totalAmountAll, the total of all lines.
                decimal totalAmount = 0;
                // Sum of every line's je, computed before paging. All pages use it for the storage
                // test, so either all pages of this notice are stored or none.
                decimal totalAmountAll = 0;
                for (int iAll = 0; iAll < CompanyList.Rows.Count; iAll++) totalAmountAll += AppGlobal.StrToDec(CompanyList.Rows[iAll]["je"].ToString());
                for (int page = 0; page < pageCount; page++)
                {
                    // Page n covers lines n*6 up to (n+1)*6 - 1. On the last page endIndex is cut
                    // to the row count, so 13 lines give 12..12 on page 2.
                    int endIndex = (page + 1) * 6;
                    int fieldNum = 0;
                    StringBuilder sbContent = new StringBuilder("");
                    StringBuilder sbCommand = new StringBuilder("");
                    decimal precBalance = 0;
                    if (endIndex > CompanyList.Rows.Count)
                    {
                        endIndex = CompanyList.Rows.Count;
                    }
                    sbContent.Append("<ROW>");
                    // The addressee line uses the customer name and room sign from the first fee
                    // row. Those names and CommName are escaped for the markup.
                    sbContent.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(PaymenyList.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(PaymenyList.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    // The header period comes from the requested FeesStateDate and FeesEndDate,
                    // not from the dates of the fee lines.
                    sbContent.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    DataTable precCostsTable;
                    for (int k = page * 6; k < endIndex; k++)
                    {
                        // Slots are numbered 1 to 6 within each page, so the tag names repeat on
                        // every page, while k indexes the whole line table.
                        fieldNum++;
                        sFields = "fymc" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + System.Security.SecurityElement.Escape(CompanyList.Rows[k]["fymc"].ToString()) + "</" + sFields + ">");
                        sFields = "qj" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["qj"].ToString() + "</" + sFields + ">");
                        sFields = "qd" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["qd"].ToString() + "</" + sFields + ">");
                        sFields = "zd" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["zd"].ToString() + "</" + sFields + ">");
                        sFields = "yl" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["yl"].ToString() + "</" + sFields + ">");
                        // The ddj column is written under the tag name dj.
                        sFields = "dj" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["ddj"].ToString() + "</" + sFields + ">");
                        sFields = "je" + fieldNum.ToString();
                        sbContent.Append("<" + sFields + ">" + CompanyList.Rows[k]["je"].ToString() + "</" + sFields + ">");
                        // Adds every printed line to the running total, which is complete on the
                        // last page.
                        totalAmount += AppGlobal.StrToDec(CompanyList.Rows[k]["je"].ToString());
                    }
                    if (CompanyList.Rows.Count > 0)
                    {
                        e = 0;
                    }
                    else
                    {
                        e = 1;
                    }
                    //不足6行的补空字段
                    for (int k = fieldNum + 1; k <= 6; k++)
                    {
                        // Pads slots fieldNum+1 through 6 with empty tags so that every ROW has
                        // all six slots. Example: a last page with 1 line pads slots 2 to 6.
                        sFields = "fymc" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "qj" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "qd" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "zd" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "yl" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "dj" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                        sFields = "je" + k.ToString();
                        sbContent.Append("<" + sFields + "></" + sFields + ">");
                    }
                    // The prepaid balance for the community and customer is queried once per page.
                    // Only the first result row's PrecAmount is used, and with no rows it stays 0.
                    precCostsTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0L);
                    if (precCostsTable.Rows.Count > 0)
                    {
                        precBalance = AppGlobal.StrToDec(precCostsTable.Rows[0]["PrecAmount"].ToString());
                    }
                    // Single- and last-page summaries. Example: totalAmount 300, c 50 and fsum 20
                    // give bcyj 300 and ljyj 300 + 50 - 20 = 330.
                    if (pageCount == 1)
                    {
                        decimal accumAmount = 0;
                        accumAmount = totalAmount + c - fsum;
                        sbContent.Append("<bcyj>" + totalAmount + "</bcyj>");
                        sbContent.Append("<bcyjdx>" + totalAmount + "</bcyjdx>");
                        sbContent.Append("<cdje>" + fsum + "</cdje>");
                        sbContent.Append("<qqqf>" + c + "</qqqf>");
                        sbContent.Append("<ljyj>" + accumAmount.ToString() + "</ljyj>");
                        sbContent.Append("<yjye>" + precBalance + "</yjye>");
                        sbContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbContent.Append("<xqmc>" + CorpName + " " + inscribeName + "</xqmc>");
                        sbContent.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else if (page + 1 == pageCount)
                    {
                        decimal accumAmount = 0;
                        accumAmount = totalAmount + c - fsum;
                        sbContent.Append("<bcyj>" + totalAmount + "</bcyj>");
                        sbContent.Append("<bcyjdx>" + totalAmount + "</bcyjdx>");
                        sbContent.Append("<cdje>" + fsum + "</cdje>");
                        sbContent.Append("<qqqf>" + c + "</qqqf>");
                        sbContent.Append("<ljyj>" + accumAmount.ToString() + "</ljyj>");
                        sbContent.Append("<yjye>" + precBalance + "</yjye>");
                        sbContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbContent.Append("<xqmc>" + CorpName + " " + inscribeName + "</xqmc>");
                        sbContent.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // Middle pages keep the summary tags but leave them empty, so every ROW
                        // has the same set of tags.
                        sbContent.Append("<bcyj></bcyj>");
                        sbContent.Append("<bcyjdx></bcyjdx>");
                        sbContent.Append("<cdje></cdje>");
                        sbContent.Append("<qqqf></qqqf>");
                        sbContent.Append("<ljyj></ljyj>");
                        sbContent.Append("<yjye></yjye>");
                        sbContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        // Middle pages sign with inscribeName alone, while the last page puts
                        // CorpName in front of it.
                        sbContent.Append("<xqmc>" + inscribeName + "</xqmc>");
                        sbContent.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    sbContent.Append("</ROW>");
                    PaymenyList.Dispose();
                    // Fixed command text stored with each page next to the content markup.
                    sbCommand.Append("<COMMAND>InsertCellImage ( 3 + $RowNum$ * 16),2,\"../images/logo_velredex.jpg\",402</COMMAND>");
                    // With an empty strCompSymbol nothing is stored, even when lines exist.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Any symbol other than the four cases stores nothing. Example: ">=" with
                        // deAmount 100 and a line total of 250 stores every page.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (totalAmountAll != deAmount)
                                {
                                    // Each page is stored as its own record with the same dates,
                                    // customer, room, UseRepID and connection string, along with
                                    // that page's content and command text.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbContent.ToString(), sbCommand.ToString(), e, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (totalAmountAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbContent.ToString(), sbCommand.ToString(), e, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (totalAmountAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbContent.ToString(), sbCommand.ToString(), e, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (totalAmountAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbContent.ToString(), sbCommand.ToString(), e, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
