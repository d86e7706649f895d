/*
 * Builds the pages of a payment notice for one customer's unpaid fees over a date range, and saves
 * each page through InsertReportPayment. The method first queries outstanding charges with a SQL
 * filter built from its parameters. It then walks the rows once, either writing one notice line
 * per charge or, in merge mode, folding consecutive matching rows into one line by comparing each
 * row with the row after it. For one corporation name it posts the collected fee ids to a
 * configured URL and keeps the code that comes back. Earlier arrears and a prepaid balance are
 * then read with separate queries. Finally the lines are cut into fixed-size pages whose line tags
 * are numbered per page, and each page string is saved only when the notice total passes the
 * requested comparison.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Text;
using System.Net.Mail;
using System.Data;
using Newtonsoft.Json.Linq;
using DBComTables;
using DBComTables.Charges;



using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using BusinessRule;



namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the payment-notice pages for one customer over a fee date range and saves the
        /// pages when the notice's total passes the strCompSymbol/deAmount comparison. Unpaid rows can
        /// be merged when strIsComb is "1". Earlier arrears and the prepaid balance are shown on
        /// the last page only.
        /// </summary>
        public void CrePaymentRepNameCX_Cust1853(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string UserName)
        {
            // strFeesIDs gathers one small JSON object per fetched fee row, each followed by a
            // comma. It is only used for the post further down, where the trailing comma is
            // trimmed. An empty value also means no fee row was found, which keeps the post from
            // running.
            string strFeesIDs = "";

            // strZTCode2 stays empty unless the post runs. It is written into the page only under
            // the same corporation-name test, so other corporations never get a ztcode2 element.
            string strZTCode2 = "";
            // decUnDueAmount is filled after the main loop from the arrears query. It starts at
            // zero, so a customer with no earlier debts prints 0 in the arrears and cumulative
            // figures.
            decimal decUnDueAmount;
            decUnDueAmount = 0;

            // The inscriber name is printed after the corporation name on the last page and on its
            // own on earlier pages.
            string strInscriber = strInscribeName;

            // TempTablePub holds the finished notice lines, one table row per printed line, and
            // every column is text. Amounts are written as decimal strings and read back with
            // StrToDec when the pages total them. Each column maps to a numbered page tag of the
            // same name, except "ddj".
            DataTable TempTablePub = new DataTable();
            TempTablePub.Columns.Add("dybh", typeof(String));
            TempTablePub.Columns.Add("fymc", typeof(String));
            TempTablePub.Columns.Add("qj", typeof(String));
            TempTablePub.Columns.Add("qd", typeof(String));
            TempTablePub.Columns.Add("zd", typeof(String));
            TempTablePub.Columns.Add("yl", typeof(String));
            TempTablePub.Columns.Add("ddj", typeof(String));
            TempTablePub.Columns.Add("je", typeof(String));

            // Each condition begins with " and ", so conditions can be appended in any order.
            // Together they keep rows that are not yet charged, still have a positive debt and are
            // not marked as prepaid (IsPrec NULL or 0).
            string strFilter = " and IsCharge = 0 ";
            // The customer id goes through StrToLong before it is concatenated, so only a number
            // reaches the SQL text.
            strFilter = strFilter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            // A charge whose debt has been paid down to zero drops out here, so a notice reprinted
            // after payment no longer lists it.
            strFilter += " and DebtsAmount > 0 ";
            strFilter += "  and isnull(IsPrec,0) = 0  ";

            // IsProperty "2" means no filter on the property flag. Any other value is parsed to an
            // int and compared against isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strFilter = strFilter + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";                
            }
            // A null or empty cost list adds no cost condition, so every cost is included. After
            // the regex, a value such as "12, 15;x" becomes "12,15".
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Everything except digits and commas is removed from the cost id list before it
                // is placed inside "in ( )".
                strFilter = strFilter + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }
            // Single quotes are doubled so the date text cannot close the SQL literal it is placed
            // in.
            string strStateDateSql = (FeesStateDate ?? "").Replace("'", "''");
            string strEndDateSql = (FeesEndDate ?? "").Replace("'", "''");
            // BETWEEN includes both ends, so a row due exactly on the start or end date is part of
            // the notice. The dates go into the SQL as quoted text.
            string strUserDateProp = "AccountsDueDate between '" + strStateDateSql + "' and '" + strEndDateSql + "'";
            // Due-date type 2 also accepts rows whose NewAccountsDuedate falls in the range,
            // joined with OR.
            if (iFeesDueDateType == 2)
            {
                strUserDateProp = strUserDateProp + " or NewAccountsDuedate between '" + strStateDateSql + "' and '" + strEndDateSql + "' ";
            }
            // The date condition is wrapped in parentheses so that the OR added for type 2 stays
            // inside it and does not bypass the customer, charge and debt conditions before it.
            strFilter = strFilter + " and (" + strUserDateProp + ")";
            // The columns read below (FeesId, CostID, StanMemo, DueAmount, MeterSign, CommID,
            // CustName and others) are taken by name from this table, so the filter method's
            // result must carry them. The room parameter plays no part in this query, only the
            // customer.
            DataTable ListTable = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strFilter);
            // With no matching row, TempTablePub stays empty and strFeesIDs stays empty, so no
            // post is made and the paging block never runs. The arrears query below still runs,
            // but nothing is saved.
            if (ListTable.Rows.Count > 0)
            {
                // These hold the current row's values. They are declared outside the loop, so a
                // field that a branch does not read again keeps the value from the previous row.
                string strCostName = "";
                string strFeesDueDate = "";
                string strStateDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strNum = "";
                string strRoomSign = "";
                long iCostID = 0;
                long iCustID = 0;
                long iRoomID = 0;
                long iHandID = 0;
                long iIncidentID = 0;
                long iLeaseContID = 0;
                long iContID = 0;
                string strMeterSign = "";
                decimal decPerStanAmount;
                decPerStanAmount = 0;
                decimal decDueAmount;
                decimal decCellAmount;
                decCellAmount = 0;

                string strPrice = "";

                // The variables ending in _1 hold the look-ahead row's values in merge mode. Each
                // one is compared with its counterpart for the current row to decide whether the
                // two rows belong to the same line.
                long iCostID_1 = 0;
                long iCustID_1 = 0;
                long iRoomID_1 = 0;
                long iHandID_1 = 0;
                long iIncidentID_1 = 0;
                long iLeaseContID_1 = 0;
                long iContID_1 = 0;
                string strMeterSign_1 = "";

                decimal decPerStanAmount_1;
                decPerStanAmount_1 = 0;

                string strStanMemo = "";
                string strFeesMemo = "";
                string strStanMemo_1 = "";
                string strPrice_2 = "";
                string strFeesYear = "";

                // strBeginDate and strEndDate hold the look-ahead row's fee dates. The current
                // row's dates stay in strStateDate and strFeesEndDate.
                string strBeginDate = "";
                string strEndDate = "";

                // strQiDu and strZhiDu are the group's first start degree and latest end degree.
                // strBegDate_1 and strEndDate_2 are the group's first start date and latest end
                // date. Empty text means that no row of the current group has been seen yet.
                string strQiDu = "";
                string strZhiDu = "";
                decimal deUnitStanAmount;
                deUnitStanAmount = 0;

                decimal decSumUnitAmount;
                decSumUnitAmount = 0;
                string strBegDate_1 = "";
                string strEndDate_2 = "";

                decimal decSumDueAmount;
                decSumDueAmount = 0;

                // decTotCellAmount is the amount of the group being built. It is written to "je"
                // when the group closes and then reset to zero.
                decimal decTotCellAmount;
                decTotCellAmount = 0;

                // iFeesCount is the bound that the look-ahead index wraps against.
                int iFeesCount = ListTable.Rows.Count;
                if (ListTable.Rows.Count == 1)
                {
                    // With a single row, the look-ahead below would compare the row with itself,
                    // so merging is switched off and the plain one-row-per-charge branch is used.
                    strIsComb = "0"; //如果就一行不存在合并
                }
                // k is the current row's position in ListTable, advanced at the end of each pass,
                // so k + 1 is the next row.
                int k = 0;                
                foreach (DataRow sRow in ListTable.Rows)
                {
                    //以逗号分隔拼接
                    strFeesIDs += "{\"FeesId\":\"" + sRow["FeesId"].ToString() + "\"},";

                    // StrToLong turns each id column into a number, so the group tests below
                    // compare numbers rather than text. For example, "0012" and "12" count as the
                    // same id.
                    iCostID = AppGlobal.StrToLong(sRow["CostID"].ToString());
                    iCustID = AppGlobal.StrToLong(sRow["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(sRow["RoomID"].ToString());
                    iHandID = AppGlobal.StrToLong(sRow["HandID"].ToString());
                    iIncidentID = AppGlobal.StrToLong(sRow["IncidentID"].ToString());
                    iLeaseContID = AppGlobal.StrToLong(sRow["LeaseContID"].ToString());
                    iContID = AppGlobal.StrToLong(sRow["ContID"].ToString());
                    // PerStanAmount is one of the fields that must match between two rows for them
                    // to merge outside the shared-cost case.
                    decPerStanAmount = AppGlobal.StrToDec(sRow["PerStanAmount"].ToString());

                    // For this corporation name and a cost name containing the marker text,
                    // strMeterSign is not read from the row and keeps its previous value.
                    if (CorpName.Contains("cyvonex") && sRow["CostName"].ToString().IndexOf("公摊") > -1)
                    { }
                    else
                    {
                        strMeterSign = sRow["MeterSign"].ToString();
                    }
                    // The room sign becomes "dybh" and the cost name becomes "fymc". A merged line
                    // takes both from the row that closes its group.
                    strRoomSign = sRow["RoomSign"].ToString();
                    strCostName = sRow["CostName"].ToString();
                    strFeesDueDate = sRow["FeesDueDate"].ToString();
                    // The fee start and end dates are kept as text from StrDateToDate. They are
                    // printed as "qd" and "zd" on lines without a meter, and parsed again with
                    // StrToDate for the date comparisons.
                    strStateDate = AppGlobal.StrDateToDate(sRow["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(sRow["FeesEndDate"].ToString());
                    strStanMemo = sRow["StanMemo"].ToString();
                    // Rows of that corporation/marker kind carry no meter readings, so start and
                    // end degree stay empty.
                    if (CorpName.Contains("cyvonex") && strCostName.IndexOf("公摊") > -1)
                    {
                        strStartDegree = "";
                        strEndDegree = "";
                    }
                    else
                    {
                        // GetStanMemoValue reads a named value from the StanMemo text. This row
                        // uses StartDegree, EndDegree, Dosage and Price from it, and "Num" or
                        // "StanAmount" when a line is written.
                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");

                        strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    }
                    // strNum is printed as "yl" only in the non-merge metered branch. Merged
                    // metered lines compute "yl" from the degrees instead.
                    strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    strFeesMemo = sRow["FeesMemo"].ToString();
                    // strPrice is compared with the next row's price in the shared-cost test.
                    // Later it is overwritten with the "Num" value when a line without a meter is
                    // written.
                    strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                    // strFeesYear is only refreshed when the row has a due date; otherwise it
                    // keeps the value from an earlier row.
                    if (strFeesDueDate != "")
                    {
                        strFeesYear = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }
                    // decDueAmount is this row's own amount and is what non-merge lines print.
                    // decCellAmount is the copy that merge mode adds into the group total.
                    decDueAmount = AppGlobal.StrToDec(sRow["DueAmount"].ToString());
                    // decSumDueAmount totals every row, merged or not.
                    decSumDueAmount += decDueAmount;
                    decCellAmount = decDueAmount;
                    // Merge mode compares the current row with the next row in ListTable, so it
                    // relies on the query returning rows of the same charge next to each other.
                    if (strIsComb == "1")
                    {
                        //判断是否为同一项费用
                        int K1;
                        // The next row's index. On the last row it wraps to row 0 so a row can be
                        // read, but the last row always closes its group.
                        K1 = k + 1;
                        if (K1 >= iFeesCount)
                        {
                            K1 = 0;
                        }
                        // sRow1 is the look-ahead row: the next row, or row 0 when the current row
                        // is the last one.
                        DataRow sRow1 = ListTable.Rows[K1];

                        iCostID_1 = AppGlobal.StrToLong(sRow1["CostID"].ToString());
                        iCustID_1 = AppGlobal.StrToLong(sRow1["CustID"].ToString());
                        iRoomID_1 = AppGlobal.StrToLong(sRow1["RoomID"].ToString());
                        iHandID_1 = AppGlobal.StrToLong(sRow1["HandID"].ToString());
                        iIncidentID_1 = AppGlobal.StrToLong(sRow1["IncidentID"].ToString());
                        iLeaseContID_1 = AppGlobal.StrToLong(sRow1["LeaseContID"].ToString());
                        iContID_1 = AppGlobal.StrToLong(sRow1["ContID"].ToString());
                        decPerStanAmount_1 = AppGlobal.StrToDec(sRow1["PerStanAmount"].ToString());
                        if (CorpName.Contains("cyvonex") && sRow["CostName"].ToString().IndexOf("公摊") > -1)
                        { }
                        else
                        {
                            strMeterSign_1 = sRow1["MeterSign"].ToString();
                        }
                        // The look-ahead row's dates drive both the equal-period test in the
                        // shared-cost case and the adjacency test in the other case.
                        strBeginDate = AppGlobal.StrDateToDate(sRow1["FeesStateDate"].ToString());
                        strEndDate = AppGlobal.StrDateToDate(sRow1["FeesEndDate"].ToString());

                        strStanMemo_1 = sRow1["StanMemo"].ToString();
                        // strPrice_2 is the look-ahead row's memo price, matched as text against
                        // strPrice. Two prices written differently, such as "2" and "2.00",
                        // therefore count as different.
                        strPrice_2 = AppGlobal.GetStanMemoValue(strStanMemo_1, "Price");
                        
                        
                        // For the shared-cost case, rows group on cost, customer and room only.
                        // The group continues while the next row has the same start date, end date
                        // and price.
                        if (CorpName.Contains("cyvonex") && strCostName.IndexOf("公摊") > -1)
                        {
                            // Worked example with three rows A, B and C that share cost, customer
                            // and room and have equal periods and prices: A and B each add their
                            // amount and write nothing. C wraps to K1 = 0, fails K1 > 0, and
                            // writes one line with A + B + C.
                            if (K1 > 0 && iCostID_1 == iCostID && iCustID_1 == iCustID && iRoomID_1 == iRoomID)
                            {
                                // Here rows merge only when both fee dates and the price are
                                // identical, not when their periods are merely adjacent.
                                if (AppGlobal.StrToDate(strStateDate) == AppGlobal.StrToDate(strBeginDate) && AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strEndDate) && strPrice == strPrice_2)
                                {
                                    // The group's start date and start degree are taken from its
                                    // first row only; end date and end degree follow the latest
                                    // row.
                                    if (strBegDate_1 == "")
                                    {
                                        strBegDate_1 = strStateDate;
                                    }
                                    strEndDate_2 = strFeesEndDate;

                                    // Same group: the amount is added to the running total and no
                                    // output row is written yet. A row is written only when the
                                    // group ends.
                                    decTotCellAmount += decCellAmount;
                                }
                                else
                                {
                                    //判断
                                    if (strBegDate_1 == "")
                                    {
                                        strBegDate_1 = strStateDate;
                                    }
                                    strEndDate_2 = strFeesEndDate;

                                    if (strQiDu == "")
                                    {
                                        strQiDu = strStartDegree;
                                    }
                                    strZhiDu = strEndDegree;
                                    decSumUnitAmount = decSumUnitAmount + deUnitStanAmount; //(原始费用累计)                                                
                                    decTotCellAmount += decCellAmount;

                                    // The group ends here: one output row is written carrying the
                                    // accumulated amount in "je".
                                    TempTablePub.Rows.Add(TempTablePub.NewRow());
                                    // The line is written under the row that breaks the run of
                                    // equal periods, so the room sign, cost name and memo values
                                    // come from that row.
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = strFeesYear;
                                    if (strMeterSign != "")
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strQiDu;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strZhiDu;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = (AppGlobal.StrToDec(strZhiDu) - AppGlobal.StrToDec(strQiDu)).ToString();
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For lines without a meter, "qd" and "zd" show the
                                        // group's first start date and last end date, and "qj" is
                                        // then replaced by the formatted period.
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strBegDate_1;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDate_2;
                                        // When the group spans more than one month per
                                        // CompDateMonth, "qj" gets a range of the form
                                        // yy.M.d-yy.M.d. Otherwise it gets a single yy.M.d date.
                                        if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                        }
                                        else
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                        }

                                        // strPrice is reused here to hold the "Num" value from the
                                        // memo. When present, the square-metre unit is appended,
                                        // except for community 100022, which shows an empty "yl".
                                        strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        // When "Num" is empty, "yl" is left unset in this branch.
                                        // The unset cell is DBNull, which prints as empty text
                                        // when the page is built.
                                        if (strPrice != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strPrice = strPrice + "㎡";
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                            }
                                            else
                                            {
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                            }
                                        }
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // "je" is the group total including the closing row. For
                                    // example, two matching rows of 25 and 30 give 55.
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decTotCellAmount.ToString();
                                    // AcceptChanges marks the filled row as unchanged so the table
                                    // carries no pending edits.
                                    TempTablePub.AcceptChanges();

                                    // The group accumulators are cleared so the next row starts a
                                    // new group with its own start date, start degree and total.
                                    strBegDate_1 = "";
                                    strEndDate_2 = "";
                                    strQiDu = "";
                                    strZhiDu = "";                                    
                                    decTotCellAmount = 0;
                                }
                            }
                            else
                            {
                                //判断
                                if (strBegDate_1 == "")
                                {
                                    strBegDate_1 = strStateDate;
                                }
                                // Even a one-row group passes through these assignments, so its
                                // line shows that row's own dates, degrees and amount.
                                strEndDate_2 = strFeesEndDate;

                                decTotCellAmount += decCellAmount;

                                if (strQiDu == "")
                                {
                                    strQiDu = strStartDegree;
                                }
                                strZhiDu = strEndDegree;

                                // A different cost, customer or room ends the group, so the output
                                // row is written immediately with whatever has been accumulated,
                                // including this row.
                                TempTablePub.Rows.Add(TempTablePub.NewRow());
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                                // For metered lines, this "qj" is what gets printed. For lines
                                // without a meter it is replaced below, where the single-date form
                                // takes the day from the end date.
                                if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                }
                                else
                                {
                                    // This single-date form takes the day from the start date,
                                    // while the other branches take it from the end date.
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString();
                                }
                                // Metered lines show the group's degrees. "yl" is end minus start
                                // after both are parsed with StrToDec, so empty degrees give 0.
                                if (strMeterSign != "")
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strQiDu;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strZhiDu;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = (AppGlobal.StrToDec(strZhiDu) - AppGlobal.StrToDec(strQiDu)).ToString();
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strBegDate_1;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDate_2;

                                    // The "qj" set above is computed again here for lines without
                                    // a meter, so only the metered path keeps the earlier value.
                                    if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                    }
                                    else
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                    }

                                    strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strPrice != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strPrice = strPrice + "㎡";
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                        }
                                        else
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the equal-period close above, this branch writes
                                        // an explicit empty "yl" when "Num" is missing.
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                    }
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                // After this the group fields are cleared, so the next row begins
                                // a fresh group even when the same cost appears again further
                                // down.
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decTotCellAmount.ToString();
                                TempTablePub.AcceptChanges();

                                strBegDate_1 = "";
                                strEndDate_2 = "";
                                strQiDu = "";
                                strZhiDu = "";
                                decSumUnitAmount = 0;
                                decTotCellAmount = 0;
                            }
                        }
                        else
                        {
                            // For all other rows, a group requires nine matching fields between
                            // this row and the next: cost, customer, room, hand, meter sign,
                            // incident, lease contract, contract and per-standard amount.
                            if (K1 > 0 && iCostID_1 == iCostID && iCustID_1 == iCustID && iRoomID_1 == iRoomID && iHandID_1 == iHandID && strMeterSign_1 == strMeterSign && iIncidentID_1 == iIncidentID && iLeaseContID_1 == iLeaseContID && iContID_1 == iContID && decPerStanAmount_1 == decPerStanAmount)
                            {
                                // The key match above requires both rows to have the same meter
                                // sign, so this test splits groups without a meter from metered
                                // ones. Both kinds then use the same adjacency rule.
                                if (strMeterSign == "")
                                {
                                    // Periods are adjacent when the next row starts on the same
                                    // day this one ends or on the following day. For example, one
                                    // row ending on the 31st and the next starting on the 1st of
                                    // the following month merge.
                                    if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strBeginDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strBeginDate))
                                    {
                                        // The first row of a chain sets the start date and start
                                        // degree. Each later row only moves the end date and end
                                        // degree forward.
                                        if (strBegDate_1 == "")
                                        {
                                            strBegDate_1 = strStateDate;
                                        }
                                        strEndDate_2 = strFeesEndDate;
                                        if (strQiDu == "")
                                        {
                                            strQiDu = strStartDegree;
                                        }
                                        // Worked example with three adjacent rows of 50 each: the
                                        // first two add 50 + 50 here, and the third, whose
                                        // look-ahead fails, closes the line with je 150.
                                        strZhiDu = strEndDegree;
                                        //若果第二项 与第一项相同时
                                        decTotCellAmount += decCellAmount;

                                    }
                                    else
                                    {
                                        //判断
                                        if (strBegDate_1 == "")
                                        {
                                            // Rows that match on every key field but leave a gap
                                            // still close the group here. For example, a period
                                            // ending on day 31 followed by one starting on day 5
                                            // yields two lines.
                                            strBegDate_1 = strStateDate;
                                        }
                                        strEndDate_2 = strFeesEndDate;
                                        if (strQiDu == "")
                                        {
                                            strQiDu = strStartDegree;
                                        }
                                        strZhiDu = strEndDegree;
                                        decSumUnitAmount = decSumUnitAmount + deUnitStanAmount; //(原始费用累计)                                
                                        // The closing row's own amount is added before writing, so
                                        // "je" covers every row of the chain, including this one.
                                        decTotCellAmount += decCellAmount;


                                        // The chain breaks here. "qj" first gets the due-date year
                                        // and month, and is overwritten with the date range below
                                        // only for rows without a meter.
                                        TempTablePub.Rows.Add(TempTablePub.NewRow());
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = strFeesYear;
                                        // strMeterSign is empty inside this branch, so the
                                        // date-range path below is the one that runs.
                                        if (strMeterSign != "")
                                        {
                                            // Metered rows show the first start degree and the
                                            // last end degree of the group. "yl" is their
                                            // difference, e.g. start 120 and end 150 give 30.
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strQiDu;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strZhiDu;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = (AppGlobal.StrToDec(strZhiDu) - AppGlobal.StrToDec(strQiDu)).ToString();
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            // For lines without a meter, the dates printed are the
                                            // chain's first start and last end, not this row's own
                                            // period.
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strBegDate_1;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDate_2;
                                            if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                            {
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                            }
                                            else
                                            {
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                            }

                                            strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strPrice != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strPrice = strPrice + "㎡";
                                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                                }
                                                else
                                                {
                                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                                }
                                            }
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        // The amount written is the chain total. The line's
                                        // memo-based "ddj" and "yl" come from the last row of the
                                        // chain.
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decTotCellAmount.ToString();
                                        TempTablePub.AcceptChanges();

                                        strBegDate_1 = "";
                                        strEndDate_2 = "";
                                        strQiDu = "";
                                        strZhiDu = "";
                                        decTotCellAmount = 0;
                                    }
                                }
                                else
                                {
                                    //判断
                                    if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strBeginDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strBeginDate))//如果是等于昨天日期或今天日期则合并
                                    {
                                        // Metered rows with adjacent periods join the same chain
                                        // and keep the first start degree while the end degree
                                        // moves forward. For example, readings 100–120 then
                                        // 120–150 give qd 100, zd 150 and yl 50.
                                        if (strBegDate_1 == "")
                                        {
                                            strBegDate_1 = strStateDate;
                                        }
                                        strEndDate_2 = strFeesEndDate;
                                        if (strQiDu == "")
                                        {
                                            strQiDu = strStartDegree;
                                        }
                                        strZhiDu = strEndDegree;
                                        // No line is written yet; the total waits for the row that
                                        // breaks the chain.
                                        decTotCellAmount += decCellAmount;

                                    }
                                    else
                                    {
                                        //判断
                                        if (strBegDate_1 == "")
                                        {
                                            strBegDate_1 = strStateDate;
                                        }
                                        // This closes a metered chain whose next period is not
                                        // adjacent. It writes the same fields as the branch for
                                        // lines without a meter, but the meter path below is the
                                        // one that runs.
                                        strEndDate_2 = strFeesEndDate;

                                        if (strQiDu == "")
                                        {
                                            strQiDu = strStartDegree;
                                        }
                                        strZhiDu = strEndDegree;
                                        decSumUnitAmount = decSumUnitAmount + deUnitStanAmount; //(原始费用累计)                                
                                        decTotCellAmount += decCellAmount;

                                        // Its "qj" keeps the due-date year and month from
                                        // strFeesYear, because the metered path never overwrites
                                        // it.
                                        TempTablePub.Rows.Add(TempTablePub.NewRow());
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = strFeesYear;
                                        // Inside this branch strMeterSign is non-empty, so the
                                        // degree readings are shown and the date range is not.
                                        if (strMeterSign != "")
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strQiDu;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strZhiDu;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = (AppGlobal.StrToDec(strZhiDu) - AppGlobal.StrToDec(strQiDu)).ToString();
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strBegDate_1;
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDate_2;

                                            if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                            {
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                            }
                                            else
                                            {
                                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                            }

                                            strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strPrice != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strPrice = strPrice + "㎡";
                                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                                }
                                                else
                                                {
                                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                                }
                                            }
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        // The metered chain's amount is the sum of the due
                                        // amounts, not usage times price. The printed "dj" is only
                                        // the last row's memo price.
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decTotCellAmount.ToString();
                                        TempTablePub.AcceptChanges();

                                        strBegDate_1 = "";
                                        strEndDate_2 = "";
                                        strQiDu = "";
                                        strZhiDu = "";
                                        decTotCellAmount = 0;
                                    }
                                }
                            }
                            else
                            {
                                //判断
                                if (strBegDate_1 == "")
                                {
                                    // A key mismatch closes the group. For example, with A and B
                                    // matching and C different, B writes A + B. C then reaches
                                    // this branch again as the last row and is written alone.
                                    strBegDate_1 = strStateDate;
                                }
                                strEndDate_2 = strFeesEndDate;
                                decTotCellAmount += decCellAmount;
                                if (strQiDu == "")
                                {
                                    strQiDu = strStartDegree;
                                }
                                strZhiDu = strEndDegree;

                                TempTablePub.Rows.Add(TempTablePub.NewRow());
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                                // As in the shared-cost close, the single-date form of "qj" takes
                                // its day from the start date. It is kept only for metered lines.
                                if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                }
                                else
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString();
                                }

                                // The metered layout is chosen by the current row's meter sign,
                                // which the key match has already required to equal the next
                                // row's.
                                if (strMeterSign != "")
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strQiDu;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strZhiDu;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = (AppGlobal.StrToDec(strZhiDu) - AppGlobal.StrToDec(strQiDu)).ToString();
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strBegDate_1;
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDate_2;

                                    // Lines without a meter rebuild "qj" with the day taken from
                                    // the end date, replacing the value set just above.
                                    if (AppGlobal.CompDateMonth(strBegDate_1, strEndDate_2) > 0)
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegDate_1).Month.ToString() + "." + AppGlobal.StrToDate(strBegDate_1).Day.ToString() + "-" + AppGlobal.StrToDate(strEndDate_2).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                    }
                                    else
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strBegDate_1).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEndDate_2).Month.ToString() + "." + AppGlobal.StrToDate(strEndDate_2).Day.ToString();
                                    }

                                    strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strPrice != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strPrice = strPrice + "㎡";
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                        }
                                        else
                                        {
                                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                    }
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decTotCellAmount.ToString();
                                TempTablePub.AcceptChanges();

                                strBegDate_1 = "";
                                strEndDate_2 = "";
                                strQiDu = "";
                                strZhiDu = "";
                                decSumUnitAmount = 0;
                                // Both the group amount and decSumUnitAmount are zeroed, so the
                                // next row's group starts from nothing.
                                decTotCellAmount = 0;
                            }
                        }

                        // The look-ahead fields are cleared so values from this comparison cannot
                        // leak into the next one.
                        strMeterSign_1 = "";
                        // IncidentID_1, LeaseContID_1, ContID_1 and PerStanAmount_1 are not
                        // cleared here. Each is read again from the next look-ahead row before any
                        // comparison uses it.
                        iCostID_1 = 0;
                        iCustID_1 = 0;
                        iRoomID_1 = 0;
                        iHandID_1 = 0;
                        strBeginDate = "";
                        strEndDate = "";
                    }
                    else
                    {
                        // Without merging, each charge becomes its own output row with its own due
                        // amount.
                        TempTablePub.Rows.Add(TempTablePub.NewRow());
                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["dybh"] = strRoomSign;
                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["fymc"] = strCostName;
                        // The period label uses the fee end date and falls back to the due date
                        // when the end date is empty.
                        if (strFeesEndDate != "")
                        {
                            // In non-merge mode "qj" is a two-digit year and an unpadded month
                            // with the year and month characters. For example, a fee ending in
                            // month 3 of 2024 prints 24, then 3, with those characters after each.
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        }
                        // Metered rows show the degree readings and the "Dosage" value from the
                        // memo. Other rows show the fee start and end dates instead.
                        if (strMeterSign != "")
                        {
                            // Metered rows print their own readings without any group handling,
                            // and "yl" is the memo's Dosage rather than end minus start.
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strStartDegree;
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strEndDegree;
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strNum;
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            // Rows without a meter print their own fee start and end dates, and
                            // their "qj" is computed again the same way as above.
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qd"] = strStateDate;
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["zd"] = strFeesEndDate;
                            if (strFeesEndDate != "")
                            {
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                            }

                            strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strPrice != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strPrice = strPrice + "㎡";
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = strPrice;
                                }
                                else
                                {
                                    TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                                }
                            }
                            else
                            {
                                TempTablePub.Rows[TempTablePub.Rows.Count - 1]["yl"] = "";
                            }
                            TempTablePub.Rows[TempTablePub.Rows.Count - 1]["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // Each non-merge line's "je" is the row's own DueAmount, so the page
                        // totals equal the sum of the fetched due amounts.
                        TempTablePub.Rows[TempTablePub.Rows.Count - 1]["je"] = decDueAmount.ToString();
                        TempTablePub.AcceptChanges();
                    }
                    // k has to advance on every pass, including non-merge ones, so it stays
                    // aligned with the row the loop is on.
                    k++;
                }
                
            }
            // The fee ids are posted only when there are fees and the corporation name matches.
            // The response's "data" becomes the code printed in ztcode2.
            if (strFeesIDs != "" && CorpName.Contains("briravik"))
            {
                // Worked example: with two ids 7 and 9 the text becomes
                // {"FeesId":"7"},{"FeesId":"9"} after the trailing comma is removed.
                strFeesIDs = strFeesIDs.TrimEnd(',');
                // The target URL comes from GetWebSettings under the key PostCode.
                String url = GetWebSettings("PostCode");
                // PayData is a JSON object whose Data array holds the fee-id objects gathered
                // above.
                string param = "CommID=" + ListTable.Rows[0]["CommID"].ToString() + "&RoomID=" + AppGlobal.StrToLong(strRoomID) + "&CustID=" + AppGlobal.StrToLong(strCustID.ToString()) + "&PayData={\"Type\":1,\"Data\":[" + strFeesIDs + "] }";
                // CommID for the post is taken from the first fee row, while the room and customer
                // ids come from the parameters after numeric parsing.
                string result = Post(url, param);
                // Any failure, whether the reply is not JSON or lacks a "status" or "data" entry,
                // falls into the catch. The page then prints a fixed error message instead of a
                // code.
                try
                {
                    // The "data" entry is kept as text through ToString, whatever JSON type it
                    // has.
                    JObject o = JObject.Parse(result);
                    string strStatus = o["status"].ToString();
                    strZTCode2 = o["data"].ToString();
                }
                catch (Exception)
                {
                    // The exception is discarded, so the cause of the failure is not kept
                    // anywhere.
                    strZTCode2 = "服务器返回错误!";
                }
            }
            // Earlier arrears: unpaid, non-prepaid debts of the same customer and room whose due
            // date is before the report's start date.
            string strFilter_1 = " and IsCharge = 0 ";
            // Unlike the main query, arrears are limited to the given room as well as the
            // customer. They ignore the property flag and the cost-id list, so they cover every
            // cost type.
            strFilter_1 = strFilter_1 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strFilter_1 += " and DebtsAmount > 0 ";
            // The comparison is strictly less than, so a debt due exactly on the start date is
            // counted in the notice range and not again as arrears.
            strFilter_1 = strFilter_1 + " and AccountsDueDate < '" + strStateDateSql + "' ";
            strFilter_1 += "  and isnull(IsPrec,0) = 0  ";
            // The filter reaches the query through the SQLEx property of a TbHSPRFees object,
            // which is passed by reference.
            TbHSPRFees TbHSPRFeesClass = new TbHSPRFees();
            TbHSPRFeesClass.SQLEx = strFilter_1;
            // OldFeesTable must carry a DebtsAmount column; it is the only column read from it.
            DataTable OldFeesTable = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref TbHSPRFeesClass);

            if (OldFeesTable.Rows.Count > 0)
            {
                // For example, two earlier debts of 20 and 10 give decUnDueAmount 30.
                for (int i = 0; i < OldFeesTable.Rows.Count; i++)
                {
                    // Every earlier outstanding debt is added into decUnDueAmount, shown later as
                    // "qqqf".
                    decUnDueAmount += AppGlobal.StrToDec(OldFeesTable.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // PubTempRow holds the name of the tag currently being written, such as "fymc3", and
            // is reused for every element.
            string PubTempRow;
            // With no notice lines, no page is built and nothing is saved, even when arrears
            // exist.
            if (TempTablePub.Rows.Count > 0)
            {
                // intPageCount is the number of page strings built, and therefore the most
                // InsertReportPayment calls this method can make.
                int intPageCount = 0;
                // Six lines per page, or ten for the corporation that also receives the posted
                // code. The page template must have that many numbered line slots.
                int intPageSize = 6;
                if (CorpName.Contains("briravik"))
                {
                    intPageSize = 10;
                }
                // Ceiling division. For example, 13 lines with page size 6 give 3 pages, and 12
                // lines give 2.
                if (TempTablePub.Rows.Count % intPageSize == 0)
                {
                    intPageCount = TempTablePub.Rows.Count / intPageSize;
                }
                else
                {
                    intPageCount = TempTablePub.Rows.Count / intPageSize + 1;
                }
                //记录分页累计金额
                decimal decTotalAmount;
                // decTotalAmount grows across the page loop. On the last page it equals
                // decNoticeTotal, which is why the totals are printed only there.
                decTotalAmount = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal decNoticeTotal = 0;
                // The whole notice is summed before any page is built, so the save test on the
                // first page already knows the final total.
                foreach (DataRow drLine in TempTablePub.Rows)
                {
                    decNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }
                // Each pass builds one page string in sbTemp and may save it before moving on to
                // the next page.
                for (int i = 0; i < intPageCount; i++)
                {

                    // m is the exclusive end index of this page's lines, clipped to the line count
                    // for the last page.
                    int m = ((i + 1) * intPageSize);
                    // j counts the lines placed on this page. For example, 13 lines with page size
                    // 6 put one line on page 3, so j is 1 and slots 2 to 6 are padded.
                    int j = 0;
                    StringBuilder sbTemp = new System.Text.StringBuilder("");
                    StringBuilder sbTempPub = new System.Text.StringBuilder("");
                    // decCellAmount_1 holds the prepaid balance for this page and is printed as
                    // "yjye" only on the last page.
                    decimal decCellAmount_1;
                    decCellAmount_1 = 0;
                    if (m > TempTablePub.Rows.Count)
                    {
                        m = TempTablePub.Rows.Count;
                    }
                    // Each page is one ROW element. The header names the community and the
                    // customer name from the first fee row.
                    sbTemp.Append("<ROW>");
                    //油气热致谁
                    sbTemp.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName + "  " + ListTable.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The header period uses the requested start and end dates, not the dates of
                    // the fee rows.
                    sbTemp.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    // Line tags are numbered from 1 within each page, e.g. dybh1..dybh6,
                    // regardless of the line's position in the whole table.
                    for (int q = (i * intPageSize); q < m; q++)
                    {
                        // j is increased before the tags are named, so the first line on every
                        // page uses suffix 1.
                        j++;
                        // Each line writes eight elements in a fixed order: dybh, fymc, qj, qd,
                        // zd, yl, dj, je.
                        PubTempRow = "dybh" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + System.Security.SecurityElement.Escape(TempTablePub.Rows[q]["dybh"].ToString()) + "</" + PubTempRow + ">");
                        PubTempRow = "fymc" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + System.Security.SecurityElement.Escape(TempTablePub.Rows[q]["fymc"].ToString()) + "</" + PubTempRow + ">");
                        PubTempRow = "qj" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["qj"].ToString() + "</" + PubTempRow + ">");
                        PubTempRow = "qd" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["qd"].ToString() + "</" + PubTempRow + ">");
                        PubTempRow = "zd" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["zd"].ToString() + "</" + PubTempRow + ">");
                        PubTempRow = "yl" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["yl"].ToString() + "</" + PubTempRow + ">");
                        // The element is named "dj" although the source column is "ddj".
                        PubTempRow = "dj" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["ddj"].ToString() + "</" + PubTempRow + ">");
                        PubTempRow = "je" + j.ToString();
                        sbTemp.Append("<" + PubTempRow + ">" + TempTablePub.Rows[q]["je"].ToString() + "</" + PubTempRow + ">");
                        // decTotalAmount is not reset between pages, so it is a running total.
                        // After two pages of 60 and 40 it is 100, the sum of all lines.
                        decTotalAmount = decTotalAmount + AppGlobal.StrToDec(TempTablePub.Rows[q]["je"].ToString());
                    }
                    // The page loop only runs when TempTablePub has rows, so iStartNum is set to 0
                    // here.
                    if (TempTablePub.Rows.Count > 0)
                    {
                        iStartNum = 0;
                    }
                    else
                    {
                        iStartNum = 1;
                    }
                    // Unused line slots are written as empty elements so every page carries the
                    // same set of tags.
                    for (int n = (j + 1); n <= intPageSize; n++)
                    {
                        // For example, on a six-slot page with four lines, slots 5 and 6 are
                        // written as empty pairs.
                        PubTempRow = "dybh" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "fymc" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "qj" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "qd" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "zd" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "yl" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "dj" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                        PubTempRow = "je" + n.ToString();
                        sbTemp.Append("<" + PubTempRow + "></" + PubTempRow + ">");
                    }


                    // The prepaid balance is the PrecAmount of the first row returned for the
                    // community and customer. It stays 0 when there is none.
                    DataTable CusPreTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    // The prepaid lookup is run again on every page with the same arguments, so
                    // every page reads the same balance.
                    if (CusPreTable.Rows.Count > 0)
                    {
                        decCellAmount_1 = AppGlobal.StrToDec(CusPreTable.Rows[0]["PrecAmount"].ToString());
                    }
                    // Totals, arrears and prepaid balance appear only on the last page, which is
                    // also the only page when there is one.
                    if (intPageCount == 1)
                    {
                        // decTotalAmount_1 exists only to print ljyj and is not carried over to
                        // any other page.
                        decimal decTotalAmount_1;
                        decTotalAmount_1 = 0;
                        // ljyj is the notice total plus earlier arrears. For example, 100 in this
                        // range plus 30 in arrears gives 130.
                        decTotalAmount_1 = decTotalAmount + decUnDueAmount;
                        // bcyj and bcyjdx both receive the same number. Decimals use their default
                        // text form, so 100.50 stays "100.50".
                        sbTemp.Append("<bcyj>" + decTotalAmount + "</bcyj>");
                        sbTemp.Append("<bcyjdx>" + decTotalAmount + "</bcyjdx>");
                        sbTemp.Append("<qqqf>" + decUnDueAmount + "</qqqf>");
                        sbTemp.Append("<ljyj>" + decTotalAmount_1.ToString() + "</ljyj>");
                        sbTemp.Append("<yjye>" + decCellAmount_1 + "</yjye>");
                        // PrintContent is escaped for XML before it is placed in "wznr".
                        sbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbTemp.Append("<xqmc>" + System.Security.SecurityElement.Escape(CorpName + " " + strInscriber) + "</xqmc>");
                        // "nyr" uses the server's short date format, so its layout depends on the
                        // server's culture.
                        sbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // The last page of a multi-page notice gets exactly the same closing
                        // elements as a single-page notice.
                        if ((i + 1) == intPageCount)
                        {
                            decimal decTotalAmount_1;
                            decTotalAmount_1 = 0;
                            decTotalAmount_1 = decTotalAmount + decUnDueAmount;
                            sbTemp.Append("<bcyj>" + decTotalAmount + "</bcyj>");
                            sbTemp.Append("<bcyjdx>" + decTotalAmount + "</bcyjdx>");
                            sbTemp.Append("<qqqf>" + decUnDueAmount + "</qqqf>");
                            sbTemp.Append("<ljyj>" + decTotalAmount_1.ToString() + "</ljyj>");
                            sbTemp.Append("<yjye>" + decCellAmount_1 + "</yjye>");
                            sbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbTemp.Append("<xqmc>" + System.Security.SecurityElement.Escape(CorpName + " " + strInscriber) + "</xqmc>");
                            sbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages get empty total elements, and "xqmc" holds the
                            // inscriber name alone, without the corporation name.
                            sbTemp.Append("<bcyj></bcyj>");
                            // The empty elements keep the tag set the same as on the last page,
                            // which the page template can rely on.
                            sbTemp.Append("<bcyjdx></bcyjdx>");
                            sbTemp.Append("<qqqf></qqqf>");
                            sbTemp.Append("<ljyj></ljyj>");
                            sbTemp.Append("<yjye></yjye>");
                            sbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbTemp.Append("<xqmc>" + System.Security.SecurityElement.Escape(strInscriber) + "</xqmc>");
                            sbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    // The user name is written into "zdr" as given.
                    sbTemp.Append("<zdr>" + UserName + "</zdr>");
                    // "hh" is the 12-hour clock, so morning and evening times of the same hour
                    // print alike.
                    sbTemp.Append("<zbrq>" + System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "</zbrq>");
                    // This is the same corporation-name test that controlled the post and the page
                    // size, so ztcode2 is present exactly when the post ran and pages hold ten
                    // lines.
                    if (CorpName.Contains("briravik"))
                    {
                        sbTemp.Append("<ztcode2>" + strZTCode2 + "</ztcode2>");
                    }
                    if (CorpName.Contains("cyvonex"))
                    {
                        // The second corporation-name test adds a constant CxCode element to every
                        // page.
                        sbTemp.Append("<CxCode>00002</CxCode>");
                    }

                    // The page string is complete once ROW is closed, and it is passed whole to
                    // InsertReportPayment.
                    sbTemp.Append("</ROW>");

                    ListTable.Dispose();

                    // deAmount is a decimal, so its text is never empty and only strCompSymbol
                    // decides whether a comparison runs. A symbol not listed below saves no page.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Each page is compared against the total of the whole notice, so all pages
                        // of one notice are saved or none.
                        switch (strCompSymbol)
                        {
                            // "<>" saves when the total differs from deAmount. With deAmount 0,
                            // only notices whose lines add up to 0 are left out.
                            case "<>":
                                {
                                    if (decNoticeTotal != deAmount)
                                    {
                                        // Every saved page is a separate call that passes the same
                                        // dates, ids and start number with its own page text. A
                                        // three-page notice that passes the test therefore makes
                                        // three calls.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTemp.ToString(), sbTempPub.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            // With deAmount 100, a notice total of exactly 100 is saved under ">="
                            // but not under ">".
                            case ">=":
                                {
                                    if (decNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTemp.ToString(), sbTempPub.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            // ">" leaves out a notice that equals the threshold, which is the one
                            // difference from ">=".
                            case ">":
                                {
                                    if (decNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTemp.ToString(), sbTempPub.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            // "=" compares decimals exactly, so a total of 99.99 against 100 is
                            // not saved.
                            case "=":
                                {
                                    if (decNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbTemp.ToString(), sbTempPub.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                        }                        
                    }
                }

            }
        }

    }
}
