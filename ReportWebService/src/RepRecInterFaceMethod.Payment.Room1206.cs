/*
 * Turns one room's unpaid fee rows for a customer into printable arrears notice pages, then stores
 * each page through InsertReportPayment. A filtered fee query fills an in-memory table of notice
 * lines: one line per fee row, or, when merging is on, one line per run of adjoining periods. A
 * second query sums debts due before FeesStateDate, and a prepaid-balance query supplies one more
 * figure. The lines are split into pages of six, and each page becomes a <ROW> element whose slot
 * tags are numbered 1 to 6, with totals written only on the final page. The store decision rests
 * on the sum of all lines, so the same decision applies to every page.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using DBComTables;
using DBComTables.Charges;
using BusinessRule;



namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 欠费form1206

        /// <summary>
        /// Builds the arrears notice for one customer and room. It collects unpaid fees, optionally
        /// merges runs of the same charge, and adds prior arrears and the prepaid balance. Output
        /// is laid out six lines per page, and the pages are saved only when the notice's total
        /// meets the strCompSymbol/deAmount condition.
        /// </summary>
        public void CrePaymentRepName_Room1206(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent
    , string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            //直接从数据库查询历史欠款
            decimal deHistAmount = 0;

            // IsNull is passed to InsertReportPayment for each page. Pages are built only when
            // dtFees has rows, so it is always set to 0 there.
            int IsNull = 0;
            // Reused as the name of each numbered slot tag, such as fymc3 or je3, while a page is
            // written.
            string fileName = "";

            // Holds one notice line per row. For metered charges qd and zd hold start and end
            // readings, and otherwise start and end dates. yl holds usage or the Num value with ㎡,
            // dj holds Price or StanAmount from StanMemo, qj holds the formatted period, and je
            // holds the amount as text.
            DataTable dtFees = new DataTable();
            dtFees.Columns.Add("fymc", typeof(System.String));
            dtFees.Columns.Add("qj", typeof(System.String));  //缴费起止日期
            dtFees.Columns.Add("qd", typeof(System.String));
            dtFees.Columns.Add("zd", typeof(System.String));
            dtFees.Columns.Add("yl", typeof(System.String));
            dtFees.Columns.Add("dj", typeof(System.String));
            dtFees.Columns.Add("je", typeof(System.String));

            // Rows must have IsCharge 0, DebtsAmount above 0 and IsPrec null or 0. Customer and
            // room IDs pass through StrToLong, so only integers are written into the filter text.
            string strFilter = " and IsCharge = 0 ";
            strFilter = strFilter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strFilter += " and DebtsAmount > 0 ";
            strFilter += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" leaves the IsProperty column unfiltered. Any other value is
            // converted with StrToInt and matched, with a null column counted as 0.
            if (IsProperty != "2")
            {
                strFilter = strFilter + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            // An empty or null strCostIDs adds no cost restriction. Otherwise the list goes
            // through SqlIdList before it is placed in the IN clause.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strFilter = strFilter + " and CostID in ( " + SqlIdList(strCostIDs) + ")";
            }
            // Both dates go through SqlText and are quoted. BETWEEN includes both ends of the
            // range.
            string strSubFilter = "AccountsDueDate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "'";
            // With iFeesDueDateType 2, a fee also qualifies when NewAccountsDuedate falls in the
            // range, not only when AccountsDueDate does.
            if (iFeesDueDateType == 2)
            {
                strSubFilter = strSubFilter + " or NewAccountsDuedate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "' ";
            }
            // The parentheses keep the OR inside one condition. Without them, a row matching only
            // the NewAccountsDuedate range would pass regardless of the customer, room and debt
            // conditions joined by AND.
            strFilter = strFilter + " and (" + strSubFilter + ")";
            DataTable dtHSPRFees = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strFilter);

            if (dtHSPRFees.Rows.Count > 0)
            {

                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";
                long lCostID = 0;
                long lCustID = 0;
                long lRoomID = 0;
                long lHandID = 0;
                long lIncidentID = 0;
                long lLeaseContID = 0;
                long lContID = 0;
                string strMeterSign = "";
                decimal deStanAmount = 0;
                decimal decAmount = 0;
                decimal decLastPerFeeAmount = 0;
                string strStanMemo = "";

                string strNextFeesStateDate = "";//下一条收费日起

                long lNextCostId = 0;
                long lNextCustId = 0;
                long lNextRoomId = 0;
                long lNextHandId = 0;
                long lNextIncidentId = 0;
                long lNextLeaseContId = 0;
                long lNextContId = 0;
                decimal deNextAmount = 0;
                string strNextMeterSign = "";

                // These carry the open merged run across loop iterations: its first start date,
                // latest end date, first and last readings, and running amount. All of them are
                // cleared each time a line is written.
                string FeesStateDates = "";
                string FeesEndDates = "";

                string strFeesStanStart = "";
                string strFeesStanOver = "";

                decimal decTotAmount = 0;

                int iDataRowS = dtHSPRFees.Rows.Count;
                // With a single row, the lookahead would wrap to the row itself and close the run
                // anyway. Switching merging off gives that row the plain per-row path and its
                // year-month period format instead.
                if (dtHSPRFees.Rows.Count == 1)
                {
                    strIsComb = "0";
                }

                // In merge mode this ends up one ahead of the current row, pointing at the row
                // used for the lookahead.
                int iIndex = 0;
                foreach (DataRow dr in dtHSPRFees.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();


                    strStanMemo = dr["StanMemo"].ToString();


                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    // DueAmount becomes the line amount, even though rows are selected by
                    // DebtsAmount above 0.
                    decAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    //解决最后打印不了收费数据问题
                    decLastPerFeeAmount = decAmount;

                    //如果合并项目打印
                    if (strIsComb == "1")
                    {
                        // Looks one row ahead to decide whether the current row continues a run.
                        // On the last row the index wraps to row 0 so a row can be read, but the
                        // last row always closes its run.
                        iIndex = iIndex + 1;
                        if (iIndex >= iDataRowS)
                        {
                            iIndex = 0;
                        }
                        DataRow drNext = dtHSPRFees.Rows[iIndex];
                        lNextCostId = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        lNextCustId = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        lNextRoomId = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                        lNextHandId = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        lNextIncidentId = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        lNextLeaseContId = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        lNextContId = AppGlobal.StrToLong(drNext["ContID"].ToString());
                        deNextAmount = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        strNextMeterSign = drNext["MeterSign"].ToString();

                        strNextFeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());

                        // A run continues only when the next row matches on every key listed here,
                        // including PerStanAmount, and the current row is not the last. iIndex 0
                        // means the lookahead wrapped past the end.
                        if (iIndex != 0 && lNextCostId == lCostID && lNextCustId == lCustID && lNextRoomId == lRoomID && lNextHandId == lHandID && strNextMeterSign == strMeterSign &&
                            lIncidentID == lNextIncidentId && lLeaseContID == lNextLeaseContId && lContID == lNextContId && deStanAmount == deNextAmount)
                        {
                            // A same-key row joins the run when the next period starts on the
                            // current end date or the day after. Example: rows Jan 1–Jan 31, Feb
                            // 1–Feb 28 and Mar 1–Mar 31 of 100 each. The first two pass this test
                            // and only add to decTotAmount. The third is the last row and closes
                            // the run, giving one line from Jan 1 to Mar 31 with je 300.
                            if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strNextFeesStateDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate))
                            {
                                // Only the first row of a run sets the start date and start
                                // reading. Later rows move just the end values.
                                if (FeesStateDates == "")
                                {
                                    FeesStateDates = strFeesStateDate;
                                }
                                FeesEndDates = strFeesEndDate;

                                if (strFeesStanStart == "")
                                {
                                    strFeesStanStart = strStartDegree;
                                }
                                strFeesStanOver = strEndDegree;
                                decTotAmount = decTotAmount + decLastPerFeeAmount;
                            }
                            else
                            {
                                // The keys match but the dates leave a gap. The current row is
                                // folded in and the run is closed here, so the next row starts a
                                // new line.
                                if (FeesStateDates == "")
                                {
                                    FeesStateDates = strFeesStateDate;
                                }
                                FeesEndDates = strFeesEndDate;


                                if (strFeesStanStart == "")
                                {
                                    strFeesStanStart = strStartDegree;
                                }
                                strFeesStanOver = strEndDegree;
                                decTotAmount = decTotAmount + decLastPerFeeAmount;
                                DataRow drRow = dtFees.NewRow();
                                drRow["fymc"] = strCostName;
                                if (strMeterSign != "")
                                {
                                    drRow["qd"] = strFeesStanStart;
                                    drRow["zd"] = strFeesStanOver;
                                    // For meters, usage is recomputed from the run's first start
                                    // reading and last end reading rather than taken from Dosage.
                                    // For example, readings of 120 and 150 give 30.
                                    drRow["yl"] = (AppGlobal.StrToDec(strFeesStanOver) - AppGlobal.StrToDec(strFeesStanStart)).ToString();
                                    drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    drRow["qd"] = FeesStateDates;
                                    drRow["zd"] = FeesEndDates;
                                    // For unmetered charges, yl is the Num value from StanMemo
                                    // with ㎡ appended, or blank when StanMemo has no Num.
                                    string strTemp = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strTemp != "")
                                    {
                                        strTemp = strTemp + "㎡";
                                        drRow["yl"] = strTemp;
                                    }
                                    else
                                    {
                                        drRow["yl"] = "";
                                    }

                                    drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount"); ;
                                }
                                // When CompDateMonth is positive for the run's start and end, qj
                                // shows both dates with two-digit years, e.g. 23年1月1日--23年3月31日
                                // for 2023-01-01 to 2023-03-31. Otherwise qj shows only the end
                                // date, with a four-digit year.
                                if (AppGlobal.CompDateMonth(FeesStateDates, FeesEndDates) > 0)
                                {
                                    drRow["qj"] = AppGlobal.StrToDate(FeesStateDates).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDates).Day.ToString() + "日" + "--" + AppGlobal.StrToDate(FeesEndDates).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDates).Day.ToString() + "日";
                                }
                                else
                                {
                                    drRow["qj"] = AppGlobal.StrToDate(FeesEndDates).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDates).Day.ToString() + "日";
                                }
                                drRow["je"] = decTotAmount.ToString();
                                dtFees.Rows.Add(drRow);
                                dtFees.AcceptChanges();

                                // Clearing these opens a fresh run. Left set, they would carry
                                // this run's start date, readings and amount into the next line.
                                FeesStateDates = "";
                                FeesEndDates = "";
                                strFeesStanStart = "";
                                strFeesStanOver = "";
                                decTotAmount = 0;
                            }

                        }
                        else
                        {
                            // Reached when the next row has different keys, or when the current
                            // row is the last. The current row is added and the run is closed, as
                            // in the gap case.
                            if (FeesStateDates == "")
                            {
                                FeesStateDates = strFeesStateDate;
                            }
                            FeesEndDates = strFeesEndDate;

                            if (strFeesStanStart == "")
                            {
                                strFeesStanStart = strStartDegree;
                            }
                            strFeesStanOver = strEndDegree;
                            decTotAmount = decTotAmount + decLastPerFeeAmount;

                            DataRow drRow = dtFees.NewRow();
                            drRow["fymc"] = strCostName;

                            if (AppGlobal.CompDateMonth(FeesStateDates, FeesEndDates) > 0)
                            {
                                drRow["qj"] = AppGlobal.StrToDate(FeesStateDates).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesStateDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesStateDates).Day.ToString() + "日" + "--" + AppGlobal.StrToDate(FeesEndDates).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesEndDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDates).Day.ToString() + "日";
                            }
                            else
                            {
                                drRow["qj"] = AppGlobal.StrToDate(FeesEndDates).Year.ToString() + "年" + AppGlobal.StrToDate(FeesEndDates).Month.ToString() + "月" + AppGlobal.StrToDate(FeesEndDates).Day.ToString() + "日";
                            }
                            if (strMeterSign != "")
                            {
                                drRow["qd"] = strFeesStanStart;
                                drRow["zd"] = strFeesStanOver;
                                drRow["yl"] = (AppGlobal.StrToDec(strFeesStanOver) - AppGlobal.StrToDec(strFeesStanStart)).ToString();
                                drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drRow["qd"] = FeesStateDates;
                                drRow["zd"] = FeesEndDates;
                                string strTemp = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strTemp != "")
                                {
                                    strTemp = strTemp + "㎡";
                                    drRow["yl"] = strTemp;
                                }
                                else
                                {
                                    drRow["yl"] = "";
                                }

                                drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            drRow["je"] = decTotAmount.ToString();
                            dtFees.Rows.Add(drRow);
                            dtFees.AcceptChanges();
                            //解决不收整月数据问题
                            FeesStateDates = "";
                            FeesEndDates = "";
                            strFeesStanStart = "";
                            strFeesStanOver = "";
                            decTotAmount = 0;


                        }

                        // Only some lookahead fields are cleared here. All of them are read again
                        // from drNext before the next comparison.
                        lNextCostId = 0;
                        lNextCustId = 0;
                        lNextRoomId = 0;
                        lNextHandId = 0;
                        strNextMeterSign = "";
                        strNextFeesStateDate = "";



                    }
                    else
                    {


                        // Without merging, each fee row becomes one line carrying its own
                        // DueAmount.
                        DataRow drRow = dtFees.NewRow();
                        drRow["fymc"] = strCostName;

                        // qj shows the year and month of the period end, e.g. 23年3月. It falls back
                        // to FeesDueDate when the end date is empty.
                        if (strFeesEndDate != "")
                        {
                            drRow["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            drRow["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";

                        }

                        if (strMeterSign != "")
                        {
                            drRow["qd"] = strStartDegree;
                            drRow["zd"] = strEndDegree;
                            // Dosage is taken straight from StanMemo here, unlike the merged path,
                            // which subtracts readings.
                            drRow["yl"] = strDosage;
                            drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            drRow["qd"] = strFeesStateDate;
                            drRow["zd"] = strFeesEndDate;
                            string strTemp = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strTemp != "")
                            //指定小区不显示面积
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strTemp = strTemp + "㎡";
                                    drRow["yl"] = strTemp;
                                }
                                else
                                {
                                    drRow["yl"] = "";
                                }
                            }
                            else
                            {
                                drRow["yl"] = "";
                            }

                            drRow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        drRow["je"] = decAmount.ToString();
                        dtFees.Rows.Add(drRow);
                        dtFees.AcceptChanges();

                    }



                }
            }

            // Prior arrears use the same customer, room, IsCharge, DebtsAmount and IsPrec
            // conditions as the main query. They apply neither the IsProperty nor the strCostIDs
            // restriction, and they take every fee due before FeesStateDate.
            string strHistFilter = " and IsCharge = 0 ";
            strHistFilter = strHistFilter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strHistFilter += " and DebtsAmount > 0 ";
            strHistFilter = strHistFilter + " and AccountsDueDate < '" + SqlText(FeesStateDate) + "' ";
            strHistFilter += "  and isnull(IsPrec,0) = 0  ";
            TbHSPRFees tbHistFees = new TbHSPRFees();
            tbHistFees.SQLEx = strHistFilter;
            DataTable dtHistFees = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHistFees);
            if (dtHistFees.Rows.Count > 0)
            {
                for (int k = 0; k < dtHistFees.Rows.Count; k++)
                {
                    // This sums the outstanding DebtsAmount, not the DueAmount shown on the notice
                    // lines.
                    deHistAmount = deHistAmount + AppGlobal.StrToDec(dtHistFees.Rows[k]["DebtsAmount"].ToString());
                }
            }

            // With no notice lines, no page is built and nothing is stored, even when prior
            // arrears exist.
            if (dtFees.Rows.Count > 0)
            {
                
                int iTable = 0;
                // The page count is the ceiling of lines over six. For example, 13 lines give 13 /
                // 6 = 2, plus 1 for the remainder, so 3 pages.
                if (dtFees.Rows.Count % 6 == 0)
                {
                    iTable = dtFees.Rows.Count / 6;

                }
                else
                {
                    iTable = dtFees.Rows.Count / 6 + 1;
                }
                // dec is declared outside the page loop and keeps adding across pages. On the last
                // page it equals the sum of all lines, which is the bqyj value printed there.
                decimal dec = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal deNoticeTotal = 0;
                foreach (DataRow drLine in dtFees.Rows)
                {
                    deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }
                for (int iTableI = 0; iTableI < iTable; iTableI++)
                {
                    int regRowEnd = (iTableI + 1) * 6;
                    int iStart = 0;
                    // Each page gets new builders. printContent2 is never appended to, so an empty
                    // string is passed for it.
                    StringBuilder printContent = new StringBuilder("");
                    StringBuilder printContent2 = new StringBuilder("");

                    decimal decPreAmount = 0;
                    // On the last page of 13 lines, regRowEnd 18 is cut to 13, so only line index
                    // 12 is read.
                    if (regRowEnd > dtFees.Rows.Count)
                    {
                        regRowEnd = dtFees.Rows.Count;
                    }


                    printContent.Append("<ROW>");
                    printContent.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "</xqmc>");
                    // The customer name and room sign come from the first fee row. dtFees has
                    // lines only when that query returned rows, so Rows[0] exists. Names are
                    // passed through SecurityElement.Escape for the markup, while period, reading,
                    // usage, price and amount fields are appended as they are.
                    printContent.Append("<yqr>客户名称：" + System.Security.SecurityElement.Escape(dtHSPRFees.Rows[0]["CustName"].ToString()) + "[" + System.Security.SecurityElement.Escape(dtHSPRFees.Rows[0]["RoomSign"].ToString()) + "]</yqr>");
                    printContent.Append("<dybh>房号：" + System.Security.SecurityElement.Escape(dtHSPRFees.Rows[0]["RoomSign"].ToString()) + "</dybh>");

                    // iStart numbers the slots from 1 on each page and ends as the count of lines
                    // placed on it.
                    for (int j = iTableI * 6; j < regRowEnd; j++)
                    {
                        iStart = iStart + 1;
                        fileName = "fymc" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + System.Security.SecurityElement.Escape(dtFees.Rows[j]["fymc"].ToString()) + "</" + fileName + ">");

                        fileName = "fyqj" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["qj"].ToString() + "</" + fileName + ">");

                        fileName = "qd" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["qd"].ToString() + "</" + fileName + ">");

                        fileName = "zd" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["zd"].ToString() + "</" + fileName + ">");

                        fileName = "yl" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["yl"].ToString() + "</" + fileName + ">");

                        fileName = "dj" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["dj"].ToString() + "</" + fileName + ">");

                        fileName = "je" + iStart.ToString();
                        printContent.Append("<" + fileName + ">" + dtFees.Rows[j]["je"].ToString() + "</" + fileName + ">");

                        dec = dec + AppGlobal.StrToDec(dtFees.Rows[j]["je"].ToString());
                    }
                    if (dtFees.Rows.Count > 0)
                    {
                        IsNull = 0;
                    }
                    else
                    {
                        IsNull = 1;
                    }
                    // The remaining slots up to 6 are written as empty tags, so every page carries
                    // the same set of tags. For example, a last page holding one line gets empty
                    // slots 2 to 6.
                    for (int i = iStart + 1; i <= 6; i++)
                    {
                        fileName = "fymc" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "fyqj" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "qd" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "zd" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "yl" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "dj" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");

                        fileName = "je" + i.ToString();
                        printContent.Append("<" + fileName + "></" + fileName + ">");
                    }


                    //获取此房间里面的预存
                    DataTable BalTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID),0);
                    // The balance is looked up by strCommID, strCustID and 0, not by room. The
                    // first row's PrecAmount is used, or 0 when no row comes back. It is shown
                    // only on the page that carries totals.
                    if (BalTable.Rows.Count > 0)
                    {
                        decPreAmount = AppGlobal.StrToDec(BalTable.Rows[0]["PrecAmount"].ToString());
                    }

                    // Only the final page carries totals, and earlier pages get the four tags
                    // empty. A single page is also the final page, so it receives the same totals.
                    if (iTable == 1)
                    {
                        decimal deTotalAmount = 0;

                        // Example: lines of 300 and 50 with prior arrears of 80 give bqyj 350 and
                        // ljyj 430. The prepaid balance is shown in yjje but is not subtracted.
                        deTotalAmount = dec + deHistAmount;

                        
                        // qqqf holds prior arrears, bqyj holds dec, yjje holds the prepaid
                        // balance, and ljyj holds deTotalAmount.
                        printContent.Append("<qqqf>" + deHistAmount + "</qqqf>");
                        printContent.Append("<bqyj>" + dec + "</bqyj>");
                        printContent.Append("<yjje>" + decPreAmount + "</yjje>");
                        printContent.Append("<ljyj>" + deTotalAmount + "</ljyj>");

                      
                    }
                    else
                    {
                        if (iTableI + 1 == iTable)
                        {
                            decimal deTotalAmount = 0;

                            deTotalAmount = dec + deHistAmount;

                            printContent.Append("<qqqf>" + deHistAmount + "</qqqf>");
                            printContent.Append("<bqyj>" + dec + "</bqyj>");
                            printContent.Append("<yjje>" + decPreAmount + "</yjje>");
                            printContent.Append("<ljyj>" + deTotalAmount + "</ljyj>");
                            
                        }
                        else
                        {
                            printContent.Append("<qqqf></qqqf>");
                            printContent.Append("<bqyj></bqyj>");
                            printContent.Append("<yjje></yjje>");
                            printContent.Append("<ljyj></ljyj>");
                        }

                    }


                    // The print date uses the server's current short date format.
                    printContent.Append("<rq>" + DateTime.Now.ToShortDateString() + "</rq>");

                    printContent.Append("</ROW>");

                    dtHSPRFees.Dispose();
                    // A page is saved only when the notice's total satisfies the chosen comparison
                    // against deAmount. An unrecognised symbol saves nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" are handled. deNoticeTotal is the sum of
                        // the notice lines only, without prior arrears, and is the same for every
                        // page. Example: ">=" with deAmount 300 and lines summing to 350 stores
                        // every page of the notice.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deNoticeTotal != deAmount)
                                {
                                    // Each stored page passes the requested FeesStateDate and
                                    // FeesEndDate, not the merged line dates, along with UseRepID
                                    // and the page markup.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, printContent.ToString(), printContent2.ToString(), IsNull, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, printContent.ToString(), printContent2.ToString(), IsNull, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, printContent.ToString(), printContent2.ToString(), IsNull, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, printContent.ToString(), printContent2.ToString(), IsNull, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }
            }
        }

        #endregion

    }
}
