/*
 * Builds the pages of a payment notice for one customer and room, and stores each page through
 * InsertReportPayment. Fee rows come from HSPR_ContributionsFees_Filter using an SQL condition
 * built from the arguments. They become lines in an in-memory table; when merging is on,
 * consecutive periods of the same charge share one line. The lines are then cut into fixed-size
 * pages of XML tags. An empty strCommID selects an 11-line layout; any other value selects a
 * 6-line layout with readings, unit prices and cover text. Earlier arrears and the advance balance
 * go on the closing page, which is stored only if the notice total passes the strCompSymbol test
 * against deAmount.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Data;
using DBComTables;
using DBComTables.Charges;
using BusinessRule;
using System.Text;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.Linq;
using Dapper;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
               /// <summary>
               /// Returns nothing; its output is the pages passed to InsertReportPayment.
               /// IsProperty "2" turns off the IsProperty filter. strIsComb "1" turns on merging of
               /// adjacent periods. iFeesDueDateType 2 adds the NewAccountsDuedate range.
               /// strCompSymbol must be one of "&lt;&gt;", "&gt;=", "&gt;" or "=" for anything to
               /// be stored. iStartNum is used only by the 11-line layout. PrintContent, CorpName,
               /// CommName and strInscribeName are used only by the 6-line layout. UserCode,
               /// UseRepID and the raw date strings are passed through to InsertReportPayment.
               /// </summary>
               public void CrePaymentRepName_Room1296(string LoginSQLConnStr
            , string strCustID
            , string strRoomID
            , string strCommID
            , string strCorpID
            , string FeesStateDate
            , string FeesEndDate
            , string PrintContent
            , string IsProperty
            , string strCostIDs
            , string CorpName
            , string CommName
            , string UserCode
            , string strInscribeName
            , int iFeesDueDateType
            , int iStartNum
            , long UseRepID
            , string strIsComb
            , string strCompSymbol
            , decimal deAmount
            )
        {
            // The two dates are placed between single quotes in the date filters of both layouts.
            // Each single quote is therefore doubled, which is how SQL Server writes a quote
            // inside a string literal. A null date becomes an empty string here. The raw
            // FeesStateDate and FeesEndDate are still what get passed to InsertReportPayment and
            // to StrToDate.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Each comma-separated item is trimmed of spaces and surrounding single quotes,
            // converted with StrToLong and written back as a number. For example, "'12', 7"
            // becomes "12,7". The result is pasted into the CostID IN list of both layouts.
            string strSafeCostIDs = string.Join(",", (strCostIDs ?? "").Split(',').Select(s => AppGlobal.StrToLong(s.Trim().Trim('\'')).ToString()));

            // The empty-string test picks between the two layouts. They share the same query
            // shape, but differ in date filtering, merge rules, line columns, page size and
            // closing-page tags.
            if (strCommID == "")
            {
                // strCost is a scratch buffer for building numbered tag names such as fymc3.
                // iEmpty is handed to InsertReportPayment with each stored page.
                int iEmpty = 0;
                string strCost = "";

                // Holds the total DebtsAmount of fees due before the requested start date. It is
                // printed as qqqf and added into the closing total.
                decimal deMainDueAmount = 0;

                //创建打印的表
                DataTable otbDeliveryB = new DataTable();
                // Every column holds text, even amounts. The je values are parsed back with
                // StrToDec when pages are totalled, so je must stay a decimal string. dybh takes
                // RoomSign, fymc takes CostName, zy takes the merged summary, and qj takes the
                // period text.
                otbDeliveryB.Columns.Add("dybh", typeof(string));
                otbDeliveryB.Columns.Add("fymc", typeof(string));
                otbDeliveryB.Columns.Add("zy", typeof(string));
                otbDeliveryB.Columns.Add("qj", typeof(string));
                otbDeliveryB.Columns.Add("je", typeof(string));
                otbDeliveryB.Columns.Add("qd", typeof(string));
                otbDeliveryB.Columns.Add("zd", typeof(string));
                otbDeliveryB.Columns.Add("yl", typeof(string));
                otbDeliveryB.Columns.Add("ddj", typeof(string));

                // Each fragment begins with " and ". Customer and room ids go through StrToLong
                // before being concatenated, so only their numeric form reaches the SQL. The base
                // filter keeps rows with IsCharge 0, DebtsAmount above zero and IsPrec null or 0.
                string strCondition = " and IsCharge = 0 ";
                strCondition = strCondition + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strCondition += " and DebtsAmount > 0 ";
                strCondition += "  and isnull(IsPrec,0) = 0  ";

                // Any value other than "2" restricts rows to isnull(IsProperty,0) equal to the
                // parsed number. "2" leaves both kinds in.
                if (IsProperty != "2")
                {
                    strCondition = strCondition + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }

                // The cost filter is added only for a non-empty list, with the sanitized value
                // built above.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    strCondition = strCondition + " and CostID in ( " + strSafeCostIDs + ")";
                }

                // In this layout the only date restriction is this optional NewAccountsDuedate
                // range. Any other iFeesDueDateType lists every matching outstanding fee
                // regardless of date.
                if (iFeesDueDateType == 2)
                {
                    string strFeesStateDateCondition = " and NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
                    strCondition += strFeesStateDateCondition;
                }

                TWBusinRule otbRule = new TWBusinRule(LoginSQLConnStr);
                // Merging only ever compares a row with the one right after it. The order of rows
                // returned here therefore decides which periods can be joined: rows of one charge
                // separated by another charge produce separate lines.
                DataTable dtbTemp = otbRule.HSPR_ContributionsFees_Filter(strCondition);

                if (dtbTemp.Rows.Count > 0)
                {
                    string strCostName = "";
                    string strDuedate = "";
                    string strFeesStateDate = "";
                    string strFeesEndDate = "";
                    string strStartDegree = "";
                    string strEndDegree = "";
                    string strDosage = "";
                    string strMeterSign = "";

                    long lCostID = 0;
                    long lCustID = 0;
                    long lRoomID = 0;
                    long lHandID = 0;
                    string strStanMemo = "";

                    string strNextFeesStateDate = "";
                    string strNextMeterSign = "";
                    long lNextCostID = 0;
                    long lNextCustID = 0;
                    long lNextRoomID = 0;
                    long lNextHandID = 0;

                    string strExplainMemo = "";

                    string strRoomSign = "";


                    //合并使用
                    string strFeesStateDate2 = "";
                    string strFeesEndDate2 = "";

                    decimal deDueAmount = 0;


                    decimal deDueAmountOne = 0;
                    decimal deDueAmountTwo = 0;

                    string strSummary = "";

                    string strFeesStateDate2_2 = "";

                    string strDuedate2 = "";


                    // With a single fee row there is nothing to merge, so merging is switched off.
                    // That row then takes the per-fee format with the year-month period instead of
                    // a date range.
                    int iRowCount = dtbTemp.Rows.Count;
                    if (dtbTemp.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }

                    int iRow = 0;

                    // Each row's identity fields, memo, name and dates are read again on every
                    // pass. The merge state declared above (strFeesStateDate2, strFeesEndDate2,
                    // deDueAmountTwo) carries over between passes until a line is written.
                    foreach (DataRow dr in dtbTemp.Rows)
                    {

                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        strStanMemo = dr["StanMemo"].ToString();
                        strMeterSign = dr["MeterSign"].ToString();
                        lHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        strExplainMemo = dr["FeesMemo"].ToString();

                        strCostName = dr["CostName"].ToString();
                        strRoomSign = dr["RoomSign"].ToString();
                        strDuedate = dr["FeesDueDate"].ToString();
                        strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());


                        // StartDegree, EndDegree and Dosage are values extracted by name from the
                        // row's StanMemo text. Non-meter fees can leave them empty.
                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");


                        if (strDuedate != "")
                        {
                            strDuedate2 = Convert.ToDateTime(strDuedate).ToString("yyyy-MM-dd");
                        }


                        // deDueAmount is the row's own amount, used directly by the per-fee line.
                        // deDueAmountOne is the copy that is added into the running run total
                        // deDueAmountTwo.
                        deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        deDueAmountOne = deDueAmount;


                        // Merging builds runs. Each row is added to the open run, and the run is
                        // written out as a single line when the next row cannot continue it. The
                        // run keeps the start date of its first row, the end date of its last row
                        // and the sum of all their amounts.
                        if (strIsComb == "1")
                        {
                            // On the last row the look-ahead index wraps to 0 so a row can be read,
                            // but the last row always closes its run.
                            int iNextRow = iRow + 1;
                            if (iNextRow >= iRowCount)
                            {
                                iNextRow = 0;
                            }
                            DataRow drNext = dtbTemp.Rows[iNextRow];
                            lNextCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                            lNextCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                            lNextRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                            strNextMeterSign = drNext["MeterSign"].ToString();
                            strNextFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
                            lNextHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());

                            // The next row continues the run only if it is not the wrapped-around
                            // first row and has the same CostID, CustID, RoomID, MeterSign and
                            // HandID. Any difference closes the run at this row.
                            if (iNextRow != 0 && lNextCostID == lCostID && lNextCustID == lCustID
                                && lNextRoomID == lRoomID && strNextMeterSign == strMeterSign && lNextHandID == lHandID)
                            {
                                // Periods join only when the next start is exactly one day after
                                // this end. For example, with amounts 100, 100 and 120 for three
                                // back-to-back months, the first two rows only accumulate (100,
                                // then 200). The third closes the run, so one line carries 320.
                                if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate))
                                {
                                    if (strFeesStateDate2 == "")
                                    {
                                        strFeesStateDate2 = strFeesStateDate;
                                    }
                                    strFeesEndDate2 = strFeesEndDate;

                                    // No line is written on this path; the row's amount and end
                                    // date are simply folded into the open run.
                                    deDueAmountTwo = deDueAmountTwo + deDueAmountOne;
                                }
                                else
                                {

                                    if (strFeesStateDate2 == "")
                                    {
                                        strFeesStateDate2 = strFeesStateDate;
                                    }
                                    strFeesEndDate2 = strFeesEndDate;

                                    deDueAmountTwo = deDueAmountTwo + deDueAmountOne;


                                    // Same identity but a date gap closes the run. This row is
                                    // still part of it, so its amount and end date are added
                                    // before the line is built.
                                    DataRow dr2 = otbDeliveryB.NewRow();
                                    dr2["dybh"] = strRoomSign; 
                                    dr2["fymc"] = strCostName; 

                                    strSummary = ""; 

                                    // The default period text is the run's first start date and
                                    // last end date, formatted yyyy-MM-dd and joined by "~".
                                    strDuedate2 = Convert.ToDateTime(strFeesStateDate2).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDate2).ToString("yyyy-MM-dd"); 

                                    if (strMeterSign != "")
                                    {
                                        // For metered fees the range is replaced by the 16th of
                                        // the first start month through the 15th of the last end
                                        // month. The dates are built as "year-month-16" and
                                        // "year-month-15" strings, then parsed back with
                                        // Convert.ToDateTime.
                                        strFeesStateDate2_2 = Convert.ToDateTime(AppGlobal.StrToDate(strFeesStateDate2).Year + "-" + AppGlobal.StrToDate(strFeesStateDate2).Month + "-" + "16").ToString("yyyy-MM-dd");
                                        strDuedate2 = strFeesStateDate2_2 + "~" + Convert.ToDateTime(AppGlobal.StrToDate(strFeesEndDate2).Year + "-" + AppGlobal.StrToDate(strFeesEndDate2).Month + "-" + "15").ToString("yyyy-MM-dd");


                                        // The summary is built from this row's memo only, not from
                                        // the whole run. EndDegree and StartDegree are rounded to
                                        // whole numbers and Price to two decimals. For example,
                                        // end 150.4, start 120, Ratio 1, Dosage 30 and Price 1.25
                                        // give "(150度-120度)*1*1;用量:30*1.25元".
                                        strSummary += "(" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree")), 0) + "度";
                                        strSummary += "-" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree")), 0) + "度)";
                                        strSummary += "*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");

                                        strSummary += "*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");
                                        strSummary += ";用量:" + AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                                        strSummary += "*" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price")), 2) + "元";
                                    }
                                    else
                                    {
                                        // For non-metered fees the summary is the row's FeesMemo
                                        // text, or empty when there is none.
                                        if (strExplainMemo != "")
                                        {
                                            strSummary += strExplainMemo;
                                        }
                                        else
                                        {
                                            strSummary = "";
                                        }
                                    }

                                    dr2["qj"] = strDuedate2;
                                    dr2["zy"] = strSummary;
                                    // je receives the whole run total, not the last row's amount.
                                    dr2["je"] = deDueAmountTwo.ToString();

                                    otbDeliveryB.Rows.Add(dr2);
                                    otbDeliveryB.AcceptChanges();

                                    // Clearing the run state is required; otherwise the next run
                                    // would inherit this run's start date and amount.
                                    strFeesStateDate2 = "";
                                    strFeesEndDate2 = "";

                                    deDueAmountTwo = 0;
                                }
                            }
                            else
                            {

                                // The next row is a different charge, or this is the last row. The
                                // open run, possibly just this row, is closed the same way as for
                                // a date gap, using this row's data for name and summary.
                                if (strFeesStateDate2 == "")
                                {
                                    strFeesStateDate2 = strFeesStateDate;
                                }
                                strFeesEndDate2 = strFeesEndDate;

                                deDueAmountTwo = deDueAmountTwo + deDueAmountOne;

                                DataRow dr2 = otbDeliveryB.NewRow();

                                dr2["dybh"] = strRoomSign; 
                                dr2["fymc"] = strCostName; 

                                strSummary = ""; 


                                strDuedate2 = Convert.ToDateTime(strFeesStateDate2).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDate2).ToString("yyyy-MM-dd"); 




                                if (strMeterSign != "")
                                {
                                    strFeesStateDate2_2 = Convert.ToDateTime(AppGlobal.StrToDate(strFeesStateDate2).Year + "-" + AppGlobal.StrToDate(strFeesStateDate2).Month + "-" + "16").ToString("yyyy-MM-dd");
                                    strDuedate2 = strFeesStateDate2_2 + "~" + Convert.ToDateTime(AppGlobal.StrToDate(strFeesEndDate2).Year + "-" + AppGlobal.StrToDate(strFeesEndDate2).Month + "-" + "15").ToString("yyyy-MM-dd");


                                    strSummary += "(" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree")), 0) + "度";
                                    strSummary += "-" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree")), 0) + "度)";
                                    strSummary += "*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");

                                    strSummary += "*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");
                                    strSummary += ";用量:" + AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                                    strSummary += "*" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price")), 2) + "元";
                                }
                                else
                                {
                                    if (strExplainMemo != "")
                                    {
                                        strSummary += strExplainMemo;
                                    }
                                    else
                                    {
                                        strSummary = "";
                                    }
                                }

                                dr2["qj"] = strDuedate2;
                                dr2["zy"] = strSummary;
                                dr2["je"] = deDueAmountTwo.ToString();

                                otbDeliveryB.Rows.Add(dr2);
                                otbDeliveryB.AcceptChanges();

                              

                                strFeesStateDate2 = "";
                                strFeesEndDate2 = "";

                                deDueAmountTwo = 0;
                            }
                        }
                        else
                        {
                            // Without merging, every fee row becomes exactly one line carrying its
                            // own amount deDueAmount.
                            DataRow dr2 = otbDeliveryB.NewRow();

                            dr2["fymc"] = strCostName; 

                            // The period uses the last two digits of the start date's year and the
                            // month of the end date, as in "yy年M月". Substring(2, 2) assumes a
                            // four-digit year.
                            dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年"
                                       + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";


                            // Metered fees show start and end readings, dosage and Price. Other
                            // fees show their start and end dates, the Num value and StanAmount.
                            if (strMeterSign != "")
                            {
                                dr2["qd"] = strStartDegree;
                                dr2["zd"] = strEndDegree;
                                dr2["yl"] = strDosage;
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {

                                dr2["qd"] = strFeesStateDate;
                                dr2["zd"] = strFeesEndDate;

                                dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate).Year.ToString().Substring(2, 2) + "年"
                                           + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";

                                // Num is shown with a "㎡" suffix, except that a strCommID of
                                // exactly "100022" blanks the field. An empty Num also gives an
                                // empty field.
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {

                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum += "㎡";
                                        dr2["yl"] = strNum;
                                    }
                                    else
                                    {
                                        dr2["yl"] ="";
                                    }

                                }
                                else
                                {
                                    dr2["yl"] = "";
                                }
                                // For non-metered fees the unit column takes StanAmount from the
                                // memo instead of Price.
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            dr2["je"] = deDueAmount.ToString();

                            otbDeliveryB.Rows.Add(dr2);
                            otbDeliveryB.AcceptChanges();
                        }

                        iRow++;
                    }



                }



                // The arrears query uses the same customer, room, IsCharge, DebtsAmount and IsPrec
                // filters. It looks only at AccountsDueDate strictly before the requested start
                // date, so fees on the start date itself are not counted as arrears.
                string strConditio2 = " and IsCharge = 0 ";
                strConditio2 = strConditio2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strConditio2 += " and DebtsAmount > 0 ";
                strConditio2 = strConditio2 + " and AccountsDueDate < '" + strSafeStateDate + "' ";
                strConditio2 += "  and isnull(IsPrec,0) = 0  ";

                // The arrears filter is passed by setting SQLEx on a TbHSPRFees object. That
                // object is handed to HSPR_Fees_Base_Filter by reference, and the result rows are
                // summed just below.
                TbHSPRFees tbLeaseContRent3 = new TbHSPRFees();
                tbLeaseContRent3.SQLEx = strConditio2;
                DataTable dtbTemp2 = otbRule.HSPR_Fees_Base_Filter(ref tbLeaseContRent3);

                if (dtbTemp2.Rows.Count > 0)
                {

                    for (int i = 0; i < dtbTemp2.Rows.Count; i++)
                    {
                        // Their outstanding debts are summed into the earlier-arrears figure printed
                        // on the last page.
                        deMainDueAmount += AppGlobal.StrToDec(dtbTemp2.Rows[i]["DebtsAmount"].ToString()); 
                    }


                }
                // With no lines nothing at all is stored, not even arrears alone, because every
                // page is built inside this block.
                if (otbDeliveryB.Rows.Count > 0)
                {
                    int iNum = 0;
                    // The page count is the ceiling of lines divided by 11. For example, 23 lines
                    // give 23 / 11 = 2 with a remainder of 1, so 3 pages holding 11, 11 and 1
                    // lines.
                    if (otbDeliveryB.Rows.Count % 11 == 0)
                    {
                        iNum = otbDeliveryB.Rows.Count / 11;
                    }
                    else
                    {
                        iNum = otbDeliveryB.Rows.Count / 11 + 1;
                    }

                    decimal deBalanceAmountAll = 0;
                    // The total of every line's je is computed once before paging. It is the
                    // figure tested against deAmount and the base of the closing total on the last
                    // page of a multi-page notice.
                    for (int iAll = 0; iAll < otbDeliveryB.Rows.Count; iAll++) deBalanceAmountAll += AppGlobal.StrToDec(otbDeliveryB.Rows[iAll]["je"].ToString());
                    for (int iNumOne = 0; iNumOne < iNum; iNumOne++)
                    {

                        // iMancount is the exclusive end index of this page's slice. Page 2 of 23
                        // lines covers indexes 11 to 21; the clamp just below cuts the final page
                        // at 23.
                        int iMancount = (iNumOne + 1) * 11; 

                        decimal dePrecAmount = 0; 

                        int iDjSign = 0; 

                        StringBuilder stbTemp = new StringBuilder(""); 
                        StringBuilder stbPrintsnum = new StringBuilder(""); 



                        // Sum of the amounts on this page only. It starts again at 0 on each page;
                        // deAmount is tested against deBalanceAmountAll, the total of all lines.
                        decimal deBalanceAmount = 0; 

                        if (iMancount > otbDeliveryB.Rows.Count)
                        {
                            iMancount = otbDeliveryB.Rows.Count;
                        }

                        // Each page is one self-contained ROW element. Its child tags are fixed
                        // names the print template reads, so renaming a tag breaks that template.
                        stbTemp.Append("<ROW>"); 

                        // The same iStartNum is written on every page of the notice.
                        stbTemp.Append("<number>" + iStartNum.ToString() + "</number>"); 


                        // Name and room come from the first fee row. That row exists whenever this
                        // block runs, because every line was built from a dtbTemp row. Text values
                        // are escaped with SecurityElement.Escape so that characters like < and &
                        // stay valid XML.
                        stbTemp.Append("<yqr>" + System.Security.SecurityElement.Escape(dtbTemp.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbTemp.Rows[0]["RoomSign"].ToString()) + ")</yqr>"); 
                        stbTemp.Append("<fdrq>" + System.DateTime.Now.ToString("yyyy-MM-dd") + "</fdrq>"); 




                        // Slots are numbered from 1 on each page, so the tags read dybh1 through
                        // dybh11 whatever the line's index in the whole table.
                        for (int i = iNumOne * 11; i < iMancount; i++)
                        {
                            iDjSign = iDjSign + 1; 


                            strCost = "dybh" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + System.Security.SecurityElement.Escape(otbDeliveryB.Rows[i]["dybh"].ToString()) + "</" + strCost + ">"); 

                            strCost = "fymc" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + System.Security.SecurityElement.Escape(otbDeliveryB.Rows[i]["fymc"].ToString()) + "</" + strCost + ">"); 

                            strCost = "zy" + iDjSign.ToString();
                            // The zy slot is written with no content on every line.
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "fyqj" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["qj"].ToString() + "</" + strCost + ">"); 

                            strCost = "je" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["je"].ToString() + "</" + strCost + ">"); 

                            deBalanceAmount = deBalanceAmount + AppGlobal.StrToDec(otbDeliveryB.Rows[i]["je"].ToString()); 
                        }


                        if (otbDeliveryB.Rows.Count > 0)
                        {
                            iEmpty = 0;
                        }
                        else
                        {
                            iEmpty = 1;
                        }

                        // The unused slots of a short page are written as empty tags, so the
                        // template always receives all 11 numbered sets. A final page holding 1
                        // line pads slots 2 to 11.
                        for (int iRowsIndex = iDjSign + 1; iRowsIndex <= 11; iRowsIndex++)
                        {
                            strCost = "dybh" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 


                            strCost = "fymc" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 


                            strCost = "zy" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "fyqj" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "je" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 
                        }


                        // The advance-payment balance is looked up with the parsed community and
                        // customer ids. Only the first returned row's PrecAmount is used, and zero
                        // is used when nothing comes back.
                        DataTable dtTemp = otbRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                        if (dtTemp.Rows.Count > 0)
                        {

                            dePrecAmount = AppGlobal.StrToDec(dtTemp.Rows[0]["PrecAmount"].ToString());


                        }


                        // A one-page notice puts its totals on that page, based on the page's own
                        // sum. A longer notice prints them only on its last page.
                        if (iNum == 1)
                        {
                           

                            decimal de2 = new decimal();

                            // For example, lines of 80 and 40 with arrears of 30 give 150. The
                            // yjje and dxyjje tags both carry that same number.
                            de2 = deBalanceAmount + deMainDueAmount;

                            stbTemp.Append("<yjye>" + dePrecAmount + "</yjye>"); 

                            stbTemp.Append("<qqqf>" + deMainDueAmount + "</qqqf>"); 



                          
                            stbTemp.Append("<yjje>" + de2 + "</yjje>"); 



                            stbTemp.Append("<dxyjje>" + de2 + "</dxyjje>"); 

                        }
                        else
                        {

                            // The last page of a multi-page notice uses the total of all lines
                            // rather than its own page sum. For 23 lines totalling 900 with
                            // arrears 30, it prints 930.
                            if (iNumOne + 1 == iNum)
                            {
                                
                               

                                decimal de3 = new decimal();

                                de3 = deBalanceAmountAll + deMainDueAmount;

                                stbTemp.Append("<yjye>" + dePrecAmount + "</yjye>"); 

                                stbTemp.Append("<qqqf>" + deMainDueAmount + "</qqqf>"); 





                                stbTemp.Append("<yjje>" + de3 + "</yjje>"); 


                                stbTemp.Append("<dxyjje>" + de3 + "</dxyjje>"); 

                            }
                            else
                            {
                                // Earlier pages send empty total tags, so the template's total
                                // cells are blank there.
                                stbTemp.Append("<yjye></yjye>"); 

                                stbTemp.Append("<qqqf></qqqf>"); 

                                stbTemp.Append("<yjje></yjje>"); 

                                stbTemp.Append("<dxyjje></dxyjje>"); 

                            }
                        }






                        stbTemp.Append("</ROW>"); 





                        // The command text is stored with every page alongside the ROW XML. It is
                        // a fixed string, the same for each page.
                        stbPrintsnum.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 40),6,\"../images/zsh.jpg\",402</COMMAND>");





                        dtbTemp.Dispose();

                        // A page is stored only when the notice's total satisfies the requested comparison
                        // against deAmount. An unknown symbol stores nothing, and a null symbol
                        // would throw on ToString.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // deBalanceAmountAll and deAmount do not change between pages. Each
                            // page of a notice therefore passes or fails the same test, so either
                            // all pages are stored or none.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deBalanceAmountAll != deAmount)
                                    {
                                        // Each page is a separate call carrying the community id,
                                        // raw date strings, user, customer, room, page XML,
                                        // command text, iEmpty, the constant 1, UseRepID and the
                                        // connection string.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                        , FeesStateDate
                                        , FeesEndDate
                                        , UserCode
                                        , strCustID
                                        , strRoomID
                                        , stbTemp.ToString()
                                        , stbPrintsnum.ToString()
                                        , iEmpty
                                        , 1
                                        , UseRepID
                                        , LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deBalanceAmountAll >= deAmount)
                                    {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                       , FeesStateDate
                                       , FeesEndDate
                                       , UserCode
                                       , strCustID
                                       , strRoomID
                                       , stbTemp.ToString()
                                       , stbPrintsnum.ToString()
                                       , iEmpty
                                       , 1
                                       , UseRepID
                                       , LoginSQLConnStr); 
                                    }
                                break;
                                case ">":
                                    if (deBalanceAmountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                   , FeesStateDate
                                   , FeesEndDate
                                   , UserCode
                                   , strCustID
                                   , strRoomID
                                   , stbTemp.ToString()
                                   , stbPrintsnum.ToString()
                                   , iEmpty
                                   , 1
                                   , UseRepID
                                   , LoginSQLConnStr);
                                    }
                                break;
                                case "=":
                                    if(deBalanceAmountAll == deAmount)
                                    {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                      , FeesStateDate
                                      , FeesEndDate
                                      , UserCode
                                      , strCustID
                                      , strRoomID
                                      , stbTemp.ToString()
                                      , stbPrintsnum.ToString()
                                      , iEmpty
                                      , 1
                                      , UseRepID
                                      , LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // The 6-line layout repeats the query, merge and paging steps of the
                // empty-strCommID layout. Its lines carry readings, dosage and unit price, and the
                // page header carries the community name and the requested period.
                int iEmpty = 0;
                string strCost = "";

                decimal deMainDueAmount = 0;
                string strInscribeN = strInscribeName;

                //创建打印的表
                DataTable otbDeliveryB = new DataTable();
                // Unlike the 11-line layout there are no dybh or zy columns. qd, zd, yl and ddj
                // are printed here, so they must be filled for every line.
                otbDeliveryB.Columns.Add("fymc", typeof(string)); //费用名称
                otbDeliveryB.Columns.Add("qj", typeof(string)); //期间
                otbDeliveryB.Columns.Add("qd", typeof(string));
                otbDeliveryB.Columns.Add("zd", typeof(string));
                otbDeliveryB.Columns.Add("yl", typeof(string));
                otbDeliveryB.Columns.Add("ddj", typeof(string));
                otbDeliveryB.Columns.Add("je", typeof(string));

                string strCondition = " and IsCharge = 0 ";
                // The customer, room, IsCharge, DebtsAmount, IsPrec, IsProperty and CostID filters
                // match the other layout exactly.
                strCondition = strCondition + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strCondition += " and DebtsAmount > 0 ";
                strCondition += "  and isnull(IsPrec,0) = 0  ";

                if (IsProperty != "2")
                {
                    strCondition = strCondition + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }

                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    strCondition = strCondition + " and CostID in ( " + strSafeCostIDs + ")";
                }

                // This layout always requires AccountsDueDate inside the requested range.
                // iFeesDueDateType 2 widens it to rows whose NewAccountsDuedate falls in the range
                // too.
                string strFeesStateDateCondition = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";

                if (iFeesDueDateType == 2)
                {
                    strFeesStateDateCondition = strFeesStateDateCondition + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
                }

                // The parentheses are needed. Without them the OR would bind against the whole AND
                // chain and bring in rows of other customers and rooms.
                strCondition = strCondition + " and (" + strFeesStateDateCondition + ")";


                TWBusinRule otbRule = new TWBusinRule(LoginSQLConnStr);
                // This layout does not force strIsComb to "0" for a single row. A lone row wraps
                // to itself and its run is closed by the iNextRow != 0 test.
                DataTable dtbTemp = otbRule.HSPR_ContributionsFees_Filter(strCondition);

                if (dtbTemp.Rows.Count > 0)
                {
                    string strCostName = "";
                    string strDuedate = "";
                    string strFeesStateDate = "";
                    string strFeesEndDate = "";
                    string strStartDegree = "";
                    string strEndDegree = "";
                    string strDosage = "";
                    string strMeterSign = "";

                    long lCostID = 0;
                    long lCustID = 0;
                    long lRoomID = 0;
                    long lHandID = 0;
                    string strStanMemo = "";

                    string strNextFeesStateDate = "";
                    string strNextMeterSign = "";
                    long lNextCostID = 0;
                    long lNextCustID = 0;
                    long lNextRoomID = 0;
                    long lNextHandID = 0;


                    //合并使用
                    string strFeesStateDate2 = "";
                    string strFeesEndDate2 = "";

                    string strStartDegree2 = "";
                    string strEndDegree2 = "";

                    decimal deDueAmount = 0;


                    decimal deDueAmountOne = 0;
                    decimal deDueAmountTwo = 0;


                    long lIncidentID = 0;
                    long lLeaseContID = 0;
                    long lContID = 0;
                    decimal dePerStanAmount = 0;

                    long lLeaseContID2 = 0;
                    long lIncidentID2 = 0;
                    long lContID2 = 0;
                    decimal dePerStanAmount2 = 0;

                    string strDuedate2 = "";


                    // iRowCount and iRow drive the look-ahead. The last row reads row 0, which is
                    // always treated as a break.
                    int iRowCount = dtbTemp.Rows.Count;
                    int iRow = 0;

                    foreach (DataRow dr in dtbTemp.Rows)
                    {

                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        dePerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());

                        strMeterSign = dr["MeterSign"].ToString();
                        strStanMemo = dr["StanMemo"].ToString();

                        strCostName = dr["CostName"].ToString();
                        strDuedate = dr["FeesDueDate"].ToString();
                        strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());


                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");


                        // This period text is the fee's FeesDueDate formatted as year and month,
                        // "yyyy年MM月". It is the qj of merged metered lines; non-metered merged
                        // lines replace it with their date range.
                        if (strDuedate != "")
                        {
                            strDuedate2 = AppGlobal.StrToDate(strDuedate).ToString("yyyy年MM月");
                        }


                        deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        deDueAmountOne = deDueAmount;

                        if (strIsComb == "1")
                        {
                            // The look-ahead works as in the other layout: the last row wraps to
                            // index 0, which never continues a run.
                            int iNextRow = iRow + 1;
                            if (iNextRow >= iRowCount)
                            {
                                iNextRow = 0;
                            }
                            DataRow drNext = dtbTemp.Rows[iNextRow];
                            lNextCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                            lNextCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                            lNextRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                            lNextHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                            lIncidentID2 = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                            lLeaseContID2 = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                            lContID2 = AppGlobal.StrToLong(drNext["ContID"].ToString());
                            dePerStanAmount2 = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());

                            strNextMeterSign = drNext["MeterSign"].ToString();
                            strNextFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());

                            // A run may only continue through rows that also agree on IncidentID,
                            // LeaseContID, ContID and PerStanAmount. Two periods of the same
                            // charge at different standard amounts therefore print as separate
                            // lines.
                            if (lNextCostID == lCostID && lNextCustID == lCustID
                                && lNextRoomID == lRoomID && lNextHandID == lHandID && strMeterSign == strNextMeterSign
                                && lIncidentID == lIncidentID2
                                && lLeaseContID == lLeaseContID2
                                && lContID == lContID2
                                && dePerStanAmount == dePerStanAmount2)
                            {
                                // Metered and non-metered runs follow the same joining test here;
                                // the split only affects which columns are filled when the run is
                                // written.
                                if (strMeterSign == "")
                                {
                                    // Periods join when the next start equals this end or falls
                                    // one day later, so both touching and back-to-back periods
                                    // count as continuous. The wrapped row 0 never joins.
                                    if (iNextRow != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strNextFeesStateDate)
                                   || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate))
                                   )
                                    {
                                        if (strFeesStateDate2 == "")
                                        {
                                            strFeesStateDate2 = strFeesStateDate;
                                        }
                                        strFeesEndDate2 = strFeesEndDate;

                                        // The run keeps its first row's start reading and its last
                                        // row's end reading. For example, readings 100 to 120 then
                                        // 120 to 145 give qd 100 and zd 145.
                                        if (strStartDegree2 == "")
                                        {
                                            strStartDegree2 = strStartDegree;
                                        }
                                        strEndDegree2 = strEndDegree;

                                        deDueAmountTwo = deDueAmountTwo + deDueAmountOne;
                                    }
                                    else
                                    {

                                        if (strFeesStateDate2 == "")
                                        {
                                            strFeesStateDate2 = strFeesStateDate;
                                        }
                                        strFeesEndDate2 = strFeesEndDate;

                                        if (strStartDegree2 == "")
                                        {
                                            strStartDegree2 = strStartDegree;
                                        }
                                        strEndDegree2 = strEndDegree;

                                        deDueAmountTwo = deDueAmountTwo + deDueAmountOne;

                                        // The run ends at this row. One line is written with the
                                        // run's dates, readings and summed amount, and then all
                                        // run state is cleared.
                                        DataRow dr2 = otbDeliveryB.NewRow();

                                        dr2["fymc"] = strCostName; //费用名称

                                        dr2["qj"] = strDuedate2; //期间
                                        if (strMeterSign != "")
                                        {
                                            dr2["qd"] = strStartDegree2;
                                            dr2["zd"] = strEndDegree2;
                                            dr2["yl"] = (AppGlobal.StrToDec(strEndDegree2) - AppGlobal.StrToDec(strStartDegree2)).ToString();
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            dr2["qd"] = strFeesStateDate2;
                                            dr2["zd"] = strFeesEndDate2;
                                            // The range form "yy.M.d-yy.M.d" is used when
                                            // CompDateMonth returns a positive value for the two
                                            // dates.
                                            if (AppGlobal.CompDateMonth(strFeesStateDate2, strFeesEndDate2) > 0)
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesStateDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesStateDate2).Day.ToString() + "-"
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                            }
                                            else
                                            {
                                                // The single form takes its year from the start date
                                                // but its month and day from the end date.
                                                dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                            }

                                            // As in the other layout, Num gets "㎡" except when
                                            // strCommID is "100022". On this path an empty Num
                                            // writes nothing to yl.
                                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strNum != "")
                                            {
                                                                if (strCommID.ToString() != "100022")
                                                {
                                                
                                                    strNum += "㎡";
                                                    dr2["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    dr2["yl"] = "";
                                                }
                                                
                                            }

                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        dr2["je"] = deDueAmountTwo.ToString();

                                        otbDeliveryB.Rows.Add(dr2);
                                        otbDeliveryB.AcceptChanges();

                                        strFeesStateDate2 = "";
                                        strFeesEndDate2 = "";
                                        strStartDegree2 = "";
                                        strEndDegree2 = "";

                                        deDueAmountTwo = 0;
                                    }
                                }
                                else
                                {
                                    if (iNextRow != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strNextFeesStateDate)
                                        || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate)))
                                    {
                                        if (strFeesStateDate2 == "")
                                        {
                                            strFeesStateDate2 = strFeesStateDate;
                                        }
                                        strFeesEndDate2 = strFeesEndDate;

                                        if (strStartDegree2 == "")
                                        {
                                            strStartDegree2 = strStartDegree;
                                        }
                                        strEndDegree2 = strEndDegree;

                                        deDueAmountTwo = deDueAmountTwo + deDueAmountOne;
                                    }
                                    else
                                    {

                                        if (strFeesStateDate2 == "")
                                        {
                                            strFeesStateDate2 = strFeesStateDate;
                                        }
                                        strFeesEndDate2 = strFeesEndDate;

                                        if (strStartDegree2 == "")
                                        {
                                            strStartDegree2 = strStartDegree;
                                        }
                                        strEndDegree2 = strEndDegree;

                                        deDueAmountTwo = deDueAmountTwo + deDueAmountOne;

                                        DataRow dr2 = otbDeliveryB.NewRow();

                                        dr2["fymc"] = strCostName; //费用名称
                                        dr2["qj"] = strDuedate2; //期间

                                        if (strMeterSign != "")
                                        {
                                            dr2["qd"] = strStartDegree2;
                                            dr2["zd"] = strEndDegree2;
                                            // Usage is computed as the end reading minus the start
                                            // reading across the whole run. For example, 145 - 100
                                            // gives 45, rather than the sum of each row's Dosage.
                                            dr2["yl"] = (AppGlobal.StrToDec(strEndDegree2) - AppGlobal.StrToDec(strStartDegree2)).ToString();
                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            dr2["qd"] = strFeesStateDate2;
                                            dr2["zd"] = strFeesEndDate2;
                                            if (AppGlobal.CompDateMonth(strFeesStateDate2, strFeesEndDate2) > 0)
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesStateDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesStateDate2).Day.ToString() + "-"
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                            }
                                            else
                                            {
                                                dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                         + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                            }

                                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strNum += "㎡";
                                                    dr2["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    dr2["yl"] = "";
                                                }

                                            }

                                            dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }

                                        dr2["je"] = deDueAmountTwo.ToString();

                                        otbDeliveryB.Rows.Add(dr2);
                                        otbDeliveryB.AcceptChanges();

                                        strFeesStateDate2 = "";
                                        strFeesEndDate2 = "";
                                        strStartDegree2 = "";
                                        strEndDegree2 = "";

                                        deDueAmountTwo = 0;
                                    }
                                }
                            }
                            else
                            {
                                //else不合并 一次性


                                if (strFeesStateDate2 == "")
                                {
                                    strFeesStateDate2 = strFeesStateDate;
                                }
                                strFeesEndDate2 = strFeesEndDate;

                                deDueAmountTwo = deDueAmountTwo + deDueAmountOne;

                                if (strStartDegree2 == "")
                                {
                                    strStartDegree2 = strStartDegree;
                                }
                                strEndDegree2 = strEndDegree;

                                // The next row has a different identity, or this is the last row.
                                // The open run, possibly just this row, is written out
                                // immediately.
                                DataRow dr2 = otbDeliveryB.NewRow();

                                dr2["fymc"] = strCostName; 


                                // This qj is kept for metered fees. Its single form takes the day
                                // from the start date. For non-metered fees it is overwritten
                                // below by the form that uses the end day.
                                if (AppGlobal.CompDateMonth(strFeesStateDate2, strFeesEndDate2) > 0)
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                             + AppGlobal.StrToDate(strFeesStateDate2).Month.ToString() + "."
                                             + AppGlobal.StrToDate(strFeesStateDate2).Day.ToString() + "-"
                                             + AppGlobal.StrToDate(strFeesEndDate2).Year.ToString().Substring(2, 2) + "."
                                             + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                             + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                }
                                else
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                             + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                             + AppGlobal.StrToDate(strFeesStateDate2).Day.ToString();
                                }

                                // Metered runs show first and last readings, usage as their
                                // difference and Price. Other runs show their dates, Num and
                                // StanAmount.
                                if (strMeterSign != "")
                                {
                                    dr2["qd"] = strStartDegree2;
                                    dr2["zd"] = strEndDegree2;

                                    dr2["yl"] = (AppGlobal.StrToDec(strEndDegree2) - AppGlobal.StrToDec(strStartDegree2)).ToString();
                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {


                                    dr2["qd"] = strFeesStateDate2;
                                    dr2["zd"] = strFeesEndDate2;


                                    // Non-metered lines recompute the period. The single form here
                                    // takes month and day from the end date, matching the merge
                                    // paths above.
                                    if (AppGlobal.CompDateMonth(strFeesStateDate2, strFeesEndDate2) > 0)
                                    {
                                        dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                 + AppGlobal.StrToDate(strFeesStateDate2).Month.ToString() + "."
                                                 + AppGlobal.StrToDate(strFeesStateDate2).Day.ToString() + "-"
                                                 + AppGlobal.StrToDate(strFeesEndDate2).Year.ToString().Substring(2, 2) + "."
                                                 + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                 + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                    }
                                    else
                                    {
                                        dr2["qj"] = AppGlobal.StrToDate(strFeesStateDate2).Year.ToString().Substring(2, 2) + "."
                                                 + AppGlobal.StrToDate(strFeesEndDate2).Month.ToString() + "."
                                                 + AppGlobal.StrToDate(strFeesEndDate2).Day.ToString();
                                    }



                                    string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strNum != "")
                                    {

                                        if (strCommID.ToString() != "100022")
                                        {
                                           
                                            strNum += "㎡";
                                            dr2["yl"] = strNum;
                                        }
                                        else
                                        {
                                            dr2["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        dr2["yl"] = "";
                                    }

                                    dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }



                                dr2["je"] = deDueAmountTwo.ToString();

                                otbDeliveryB.Rows.Add(dr2);
                                otbDeliveryB.AcceptChanges();

                                strFeesStateDate2 = "";
                                strFeesEndDate2 = "";

                                strStartDegree2 = "";
                                strEndDegree2 = "";

                                deDueAmountTwo = 0;
                            }

                        }
                        else
                        {
                            //不合并
                            DataRow dr2 = otbDeliveryB.NewRow();

                            dr2["fymc"] = strCostName; 

                            // Without merging, the period is the end date's two-digit year and
                            // month. When FeesEndDate is empty it falls back to FeesDueDate.
                            if (strFeesEndDate != "")
                            {
                                dr2["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年"
                                           + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr2["qj"] = AppGlobal.StrToDate(strDuedate).Year.ToString().Substring(2, 2) + "年"
                                           + AppGlobal.StrToDate(strDuedate).Month.ToString() + "月";
                            }


                            // Metered rows print their own memo readings and Dosage unchanged. No
                            // difference is computed when merging is off.
                            if (strMeterSign != "")
                            {

                                dr2["qd"] = strStartDegree;
                                dr2["zd"] = strEndDegree;
                                dr2["yl"] = strDosage;
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {

                                dr2["qd"] = strFeesStateDate;
                                dr2["zd"] = strFeesEndDate;

                                if(strFeesEndDate != "")
                                {
                                    dr2["qj"] =  AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年"
                                               + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    dr2["qj"] = AppGlobal.StrToDate(strDuedate).Year.ToString().Substring(2, 2) + "年"
                                                + AppGlobal.StrToDate(strDuedate).Month.ToString() + "月";
                                }
                               

                                // An empty Num writes an empty yl, and "100022" blanks it as
                                // elsewhere.
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                       
                                        strNum += "㎡";
                                        dr2["yl"] = strNum;
                                    }
                                    else
                                    {
                                        dr2["yl"] = "";
                                    }

                                }
                                else
                                {
                                    dr2["yl"] = "";
                                }
                                dr2["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            dr2["je"] = deDueAmount.ToString();

                            otbDeliveryB.Rows.Add(dr2);
                            otbDeliveryB.AcceptChanges();
                        }

                        iRow++;
                    }


















                }


                // The arrears total is computed exactly as in the 11-line layout, from fees due
                // before the requested start date.
                string strConditio2 = " and IsCharge = 0 ";
                strConditio2 = strConditio2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strConditio2 += " and DebtsAmount > 0 ";
                strConditio2 = strConditio2 + " and AccountsDueDate < '" + strSafeStateDate + "' ";
                strConditio2 += "  and isnull(IsPrec,0) = 0  ";

                TbHSPRFees tbLeaseContRent3 = new TbHSPRFees();
                tbLeaseContRent3.SQLEx = strConditio2;
                DataTable dtbTemp2 = otbRule.HSPR_Fees_Base_Filter(ref tbLeaseContRent3);

                if (dtbTemp2.Rows.Count > 0)
                {

                    for (int i = 0; i < dtbTemp2.Rows.Count; i++)
                    {
                        deMainDueAmount += AppGlobal.StrToDec(dtbTemp2.Rows[i]["DebtsAmount"].ToString());
                    }


                }



                // Paging works as in the other layout, but with 6 slots per page.
                if (otbDeliveryB.Rows.Count > 0)
                {
                    int iNum = 0;
                    // For example, 13 lines give 13 / 6 = 2 with a remainder of 1, so 3 pages
                    // holding 6, 6 and 1 lines.
                    if (otbDeliveryB.Rows.Count % 6 == 0)
                    {
                        iNum = otbDeliveryB.Rows.Count / 6;
                    }
                    else
                    {
                        iNum = otbDeliveryB.Rows.Count / 6 + 1;
                    }


                    // Declared outside the page loop, so it keeps a running total across pages.
                    // For example, pages of 100 and 50 give 150 on the second page. Each
                    // comparison uses deBalanceAmountAll, the total of all lines.
                    decimal deBalanceAmount = 0;

                    decimal deBalanceAmountAll = 0;
                    for (int iAll = 0; iAll < otbDeliveryB.Rows.Count; iAll++) deBalanceAmountAll += AppGlobal.StrToDec(otbDeliveryB.Rows[iAll]["je"].ToString());
                    for (int iNumOne = 0; iNumOne < iNum; iNumOne++)
                    {

                     

                        // iMancount is this page's exclusive end index: 6, 12, 18 and so on,
                        // clamped to the line count below.
                        int iMancount = (iNumOne + 1) * 6; 

                        int iDjSign = 0; 

                        StringBuilder stbTemp = new StringBuilder("");


                        StringBuilder stbPrintsnum = new StringBuilder(""); 


                        decimal dePrecAmount = 0; 

                        if (iMancount > otbDeliveryB.Rows.Count)
                        {
                            iMancount = otbDeliveryB.Rows.Count;
                        }

                        stbTemp.Append("<ROW>"); 

                        // The header names the community, then the first fee row's customer and
                        // room. All three are escaped for XML.
                        stbTemp.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtbTemp.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbTemp.Rows[0]["RoomSign"].ToString()) + ")</yqr>"); 

                        // The requested period is shown from the raw FeesStateDate and FeesEndDate
                        // in "yyyy年MM月dd日" form joined by "至", repeated on every page.
                        stbTemp.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>"); 

                        // Seven numbered tags are written per line; the dj tag takes the ddj
                        // column.
                        for (int i = iNumOne * 6; i < iMancount; i++)
                        {
                            iDjSign = iDjSign + 1; 


                            strCost = "fymc" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + System.Security.SecurityElement.Escape(otbDeliveryB.Rows[i]["fymc"].ToString()) + "</" + strCost + ">"); 

                            strCost = "qj" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["qj"].ToString() + "</" + strCost + ">"); 

                            strCost = "qd" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["qd"].ToString() + "</" + strCost + ">"); 

                            strCost = "zd" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["zd"].ToString() + "</" + strCost + ">"); 

                            strCost = "yl" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["yl"].ToString() + "</" + strCost + ">"); 

                            strCost = "dj" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["ddj"].ToString() + "</" + strCost + ">"); 

                            strCost = "je" + iDjSign.ToString();
                            stbTemp.Append("<" + strCost + ">" + otbDeliveryB.Rows[i]["je"].ToString() + "</" + strCost + ">"); 

                            deBalanceAmount = deBalanceAmount + AppGlobal.StrToDec(otbDeliveryB.Rows[i]["je"].ToString()); 
                        }


                        if (otbDeliveryB.Rows.Count > 0)
                        {
                            iEmpty = 0;
                        }
                        else
                        {
                            iEmpty = 1;
                        }

                        // Short pages are padded with empty tags up to slot 6, so the template
                        // always finds all seven tag sets for every slot.
                        for (int iRowsIndex = iDjSign + 1; iRowsIndex <= 6; iRowsIndex++)
                        {

                            strCost = "fymc" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 


                            strCost = "qj" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 


                            strCost = "qd" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "zd" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 


                            strCost = "yl" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "dj" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                            strCost = "je" + iRowsIndex.ToString();
                            stbTemp.Append("<" + strCost + "></" + strCost + ">"); 

                        }


                        // The advance balance is read again for each page with the same arguments.
                        // It is printed only on the closing page, as yjye.
                        DataTable dtTemp = otbRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                        if (dtTemp.Rows.Count > 0)
                        {

                            dePrecAmount = AppGlobal.StrToDec(dtTemp.Rows[0]["PrecAmount"].ToString());


                        }

                        // On a one-page notice, bcyj and bcyjdx both carry the page sum. ljyj
                        // carries that sum plus arrears, for example 120 + 30 = 150.
                        if (iNum == 1)
                        {


                            decimal de2 = new decimal();

                            de2 = deBalanceAmount + deMainDueAmount;

                            // bcyjdx receives the same plain number as bcyj.
                            stbTemp.Append("<bcyj>" + deBalanceAmount + "</bcyj>");

                            stbTemp.Append("<bcyjdx>" + deBalanceAmount + "</bcyjdx>");

                            stbTemp.Append("<qqqf>" + deMainDueAmount + "</qqqf>");



                            
                            stbTemp.Append("<ljyj>" + de2.ToString() + "</ljyj>");

                            stbTemp.Append("<yjye>" + dePrecAmount + "</yjye>");

                            stbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            stbTemp.Append("<xqmc>" + CorpName + " " + strInscribeN + "</xqmc>");
                            stbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); 

                        }
                        else
                        {

                            if (iNumOne + 1 == iNum)
                            {
                                decimal de3 = new decimal();

                                // The closing figure adds arrears to the running deBalanceAmount.
                                // For example, pages of 100 and 50 with arrears 30 give ljyj 180
                                // on the last page.
                                de3 = deBalanceAmount + deMainDueAmount;

                                stbTemp.Append("<bcyj>" + deBalanceAmount + "</bcyj>");

                                stbTemp.Append("<bcyjdx>" + deBalanceAmount + "</bcyjdx>");

                                stbTemp.Append("<qqqf>" + deMainDueAmount + "</qqqf>");



                             
                                stbTemp.Append("<ljyj>" + de3.ToString() + "</ljyj>");

                                stbTemp.Append("<yjye>" + dePrecAmount + "</yjye>");

                                stbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                stbTemp.Append("<xqmc>" + CorpName + " " + strInscribeN + "</xqmc>");
                                stbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); 


                            }
                            else
                            {
                                // Earlier pages leave every total blank but still print the cover
                                // text, the signature and today's date.
                                stbTemp.Append("<bcyj></bcyj>"); 

                                stbTemp.Append("<bcyjdx></bcyjdx>"); 

                                stbTemp.Append("<qqqf></qqqf>"); 

                                stbTemp.Append("<ljyj></ljyj>"); 

                                stbTemp.Append("<yjye></yjye>"); 

                                stbTemp.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                                // Earlier pages print only the inscribe name; the closing page
                                // adds CorpName before it.
                                stbTemp.Append("<xqmc>" + strInscribeN + "</xqmc>");
                                stbTemp.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); 


                            }
                        }

                        stbTemp.Append("</ROW>"); 


                        dtbTemp.Dispose();
                        // The command text is a fixed string stored with each page, like the one
                        // in the 11-line layout.
                        stbPrintsnum.Append("<COMMAND>InsertCellImage ( 3 + $RowNum$ * 16),8,\"../images/logo_prisaza.jpg\",402</COMMAND>");

                        // The stored-or-not decision depends only on the all-lines total, so it
                        // comes out the same for every page of the notice.
                        if(strCompSymbol.ToString() != "" &&  deAmount.ToString() != "")
                        {
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deBalanceAmountAll != deAmount)
                                    {
                                        // The call arguments match the 11-line layout, with this
                                        // layout's page XML and command text.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                         , FeesStateDate
                                         , FeesEndDate
                                         , UserCode
                                         , strCustID
                                         , strRoomID
                                         , stbTemp.ToString()
                                         , stbPrintsnum.ToString()
                                         , iEmpty
                                         , 1
                                         , UseRepID
                                         , LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deBalanceAmountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                      , FeesStateDate
                                      , FeesEndDate
                                      , UserCode
                                      , strCustID
                                      , strRoomID
                                      , stbTemp.ToString()
                                      , stbPrintsnum.ToString()
                                      , iEmpty
                                      , 1
                                      , UseRepID
                                      , LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deBalanceAmountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                      , FeesStateDate
                                      , FeesEndDate
                                      , UserCode
                                      , strCustID
                                      , strRoomID
                                      , stbTemp.ToString()
                                      , stbPrintsnum.ToString()
                                      , iEmpty
                                      , 1
                                      , UseRepID
                                      , LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deBalanceAmountAll == deAmount)
                                    {
                                          InsertReportPayment(AppGlobal.StrToInt(strCommID)
                                     , FeesStateDate
                                     , FeesEndDate
                                     , UserCode
                                     , strCustID
                                     , strRoomID
                                     , stbTemp.ToString()
                                     , stbPrintsnum.ToString()
                                     , iEmpty
                                     , 1
                                     , UseRepID
                                     , LoginSQLConnStr);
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
