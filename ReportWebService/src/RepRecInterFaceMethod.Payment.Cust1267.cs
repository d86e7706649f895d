/*
 * Builds the printable pages of a payment notice for one customer and stores each page through
 * InsertReportPayment. Unpaid fee rows in a due-date range are read first and turned into display
 * lines in tempdt. There is either one line per fee row or, when strIsComb is "1", one line for
 * each run of adjacent rows that share the same charge and have contiguous periods. A second query
 * totals older arrears, and a prepayment balance is read for each page. The lines are then cut
 * into pages of a fixed size and each page is written as one ROW element with numbered slots, with
 * the totals filled only on the last page.
 */
using System;
using System.Data;
using System.Text;
using System.Web.Services;
using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {


       /// <summary>
       /// Builds and stores the notice pages for strCustID. It returns nothing; its only effect is
       /// the records written through InsertReportPayment. IsProperty "2" turns off the property
       /// filter, and strCostIDs is an optional comma list of cost IDs. iFeesDueDateType 2 widens
       /// the date test to the new due date, and strIsComb "1" turns on line merging. strCompSymbol
       /// and deAmount decide whether the pages are stored at all.
       /// </summary>
       public void CrePaymentRepName_Cust1267(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID,
                                        string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent,
                                         string IsProperty,
                                        string strCostIDs, string CorpName, string CommName, string UserCode,string strInscribeName,int iFeesDueDateType,int iStartNum,
                                        long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Set inside the page loop and passed to InsertReportPayment as the empty-report flag
            // of each page.
            int iIsEmpty;
            string tempStr = "";

            // Copy of the inscription name, used for the xqmc tag on the pages.
            string tempInscribeName = strInscribeName;
            // Holds one printed line per row. Every column is a string, so the je amounts are
            // parsed back with StrToDec when the pages are totalled.
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("fymc", typeof(string));
            tempdt.Columns.Add("qj", typeof(string));
            tempdt.Columns.Add("qd", typeof(string));
            tempdt.Columns.Add("zd", typeof(string));
            tempdt.Columns.Add("yl", typeof(string));
            tempdt.Columns.Add("ddj", typeof(string));
            tempdt.Columns.Add("je", typeof(string));

            // Conditions are chained as text, each starting with " and ". This set selects fees
            // not yet charged for this customer that have a positive debt and IsPrec null or 0.
            // The customer ID goes through StrToLong, so only its numeric form enters the text.
            string strExpress = " and IsCharge = 0 ";
            strExpress = strExpress + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " ";
            strExpress += " and DebtsAmount > 0 ";
            strExpress += "  and isnull(IsPrec,0) = 0  ";

            // "2" means both kinds. Any other value becomes an equality test on IsProperty, with
            // null counted as 0.
            if (IsProperty != "2")
            {
                strExpress = strExpress + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " ";
            }

            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each listed ID is trimmed and converted to a long, so an input of "3, 7" yields
                // "CostID in ( 3,7)".
                strExpress = strExpress + " and CostID in ( " + string.Join(",", Array.ConvertAll(strCostIDs.Split(','), costID => AppGlobal.StrToLong(costID.Trim()).ToString())) + ")";
            }

            // The dates sit inside quoted literals, so each single quote is doubled. A null date
            // becomes an empty string.
            string safeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string safeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            string exDate = "AccountsDueDate between '" + safeStateDate + "' and '" + safeEndDate + "'";
            // With type 2 the test becomes "AccountsDueDate between ... or NewAccountsDuedate
            // between ...".
            if (iFeesDueDateType == 2)
            {
                exDate = exDate + " or NewAccountsDuedate between '" + safeStateDate + "' and '" + safeEndDate + "' ";
            }
            // The date condition is wrapped in parentheses, so its or cannot loosen the and
            // conditions built before it.
            strExpress = strExpress + " and (" + exDate + ")";

            // Every later step works from these rows. Merging only compares a row with the one
            // right after it, so the row order returned here decides which fees can combine.
            DataTable dtHsprDetail = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strExpress);



            // Fields of the current row dr1. The matching set ending in 1 below holds the same
            // fields read from the following row, and the two sets are compared to decide whether
            // the rows chain.
            string chargeName = "";
            long costid = 0;
            long custid = 0;
            long roomid = 0;
            long handid = 0;
            long incidentid = 0;

            long leasecontid = 0;
            long contid = 0;

            long costid1 = 0;
            long custid1 = 0;
            long roomid1 = 0;
            long handid1 = 0;
            long incidentid1 = 0;

            long leasecontid1 = 0;
            long contid1 = 0;

            decimal PerStanAmount = 0;
            decimal PerStanAmount1 = 0;

            decimal Amount = 0;
            decimal PerAmount = 0;
            decimal DueAmount = 0;
            decimal SumDueAmount = 0;
            // Amount total of the merged group that is still open. It is written to je when the
            // group closes and then set back to 0.
            decimal SumAmountNew = 0;

            string meterSign = "";

            string memo = "";
            string fmemo = "";

            string startDegree = "";
            string endDegree = "";
            string dosage = "";

            string fDueDate = "";
            string fDueMonth = "";
            string fStateDate = "";
            string fEndDate = "";

            // Start of the first row and end of the latest row in the open merged group. An empty
            // start means no group is open, so the next row's own start date is taken.
            string fStateDate_Pub = "";
            string fEndDate_Pub = "";

            string meterSign_Sym = "";
            string fStateDate_Sym_Pub = "";
            string fEndDate_Sym_Pub = "";
            decimal dueAmount_sum = 0;
            // foreTime is the first start reading of the open group; fnextTime or nexttime,
            // depending on the branch, is the end reading written with it.
            string foreTime = "";
            string fnextTime = "";

            string nexttime = "";

            int counts = dtHsprDetail.Rows.Count;
            // With a single row there is nothing to chain, so merging is switched off and the row
            // is printed as it is.
            if (dtHsprDetail.Rows.Count == 1)
            {
                strIsComb = "0";
            }
            // Position of dr1 in the table. It is kept in step with the foreach so that the
            // following row can be read by index.
            int j = 0;


            foreach (DataRow dr1 in dtHsprDetail.Rows)
            {
                
                costid = AppGlobal.StrToLong(dr1["CostID"].ToString());
                custid = AppGlobal.StrToLong(dr1["CustID"].ToString());
                roomid = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                handid = AppGlobal.StrToLong(dr1["HandID"].ToString());
                incidentid = AppGlobal.StrToLong(dr1["IncidentID"].ToString());

                leasecontid = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                contid = AppGlobal.StrToLong(dr1["ContID"].ToString());
                // Standard unit price. It takes part in the chaining test, so two rows with
                // different prices never merge.
                PerStanAmount = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());

                meterSign = dr1["MeterSign"].ToString();
                memo = dr1["StanMemo"].ToString();
                fmemo = dr1["FeesMemo"].ToString();
                chargeName = dr1["CostName"].ToString();

                fDueDate = dr1["FeesDueDate"].ToString();
                // StrDateToDate normalizes the stored text so it can be parsed again later with
                // StrToDate for comparisons and formatting.
                fStateDate = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                fEndDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());

                // Meter readings are stored as keyed values inside StanMemo rather than as
                // columns. For fees without a meter they may be empty.
                startDegree = AppGlobal.GetStanMemoValue(memo, "StartDegree");
                endDegree = AppGlobal.GetStanMemoValue(memo, "EndDegree");
                dosage = AppGlobal.GetStanMemoValue(memo, "Dosage");
                // When the due date is empty, fDueMonth keeps the value from the previous row.
                if (fDueDate != "")
                {
                    fDueMonth = AppGlobal.StrToDate(fDueDate).ToString("yyyy年MM月");
                }

                // In merge mode the amount goes into SumAmountNew and is printed only when its
                // group closes. Without merging it is printed directly as je.
                DueAmount = AppGlobal.StrToDec(dr1["DueAmount"].ToString());
                SumDueAmount += DueAmount;
                PerAmount = DueAmount;
                
                if (strIsComb == "1")
                {
                    // For the last row the index wraps back to row 0, but the last row never
                    // chains with it, so the pending merged line is written out at that point.
                    int i = j + 1;
                    if (i >= counts)
                    {
                        i = 0;
                    }
                    // The row after dr1, or row 0 on the last pass.
                    DataRow dr2 = dtHsprDetail.Rows[i];

                    costid1 = AppGlobal.StrToLong(dr2["CostID"].ToString());
                    custid1 = AppGlobal.StrToLong(dr2["CustID"].ToString());
                    roomid1 = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                    handid1 = AppGlobal.StrToLong(dr2["HandID"].ToString());
                    incidentid1 = AppGlobal.StrToLong(dr2["IncidentID"].ToString());

                    leasecontid1 = AppGlobal.StrToLong(dr2["LeaseContID"].ToString());
                    contid1 = AppGlobal.StrToLong(dr2["ContID"].ToString());
                    PerStanAmount1 = AppGlobal.StrToDec(dr2["PerStanAmount"].ToString());

                    meterSign_Sym = dr2["MeterSign"].ToString();

                    fStateDate_Sym_Pub = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());
                    fEndDate_Sym_Pub = AppGlobal.StrDateToDate(dr2["FeesEndDate"].ToString());

                    // Rows chain only when the next row is not the wrapped row 0 and every key
                    // matches: cost, customer, room, HandID, meter sign, incident, lease contract,
                    // contract and standard price. A mismatch on any key sends the current row to
                    // the else branch below, which closes the group with this row.
                    if ((i != 0) && (costid1 == costid) && (custid1 == custid) && (roomid1 == roomid) && (handid1 == handid) && (meterSign_Sym == meterSign) && (incidentid1 == incidentid) && (leasecontid1 == leasecontid) && (contid1 == contid) && (PerStanAmount == PerStanAmount1))
                    {
                        // An empty MeterSign marks a fee charged by period rather than by meter
                        // reading.
                        if (meterSign == "")
                        {
                            // The periods are contiguous when the next start equals this end or
                            // the day after it. For example, an end on the last day of a month
                            // followed by a start on the first day of the next month chains.
                            if ((AppGlobal.StrToDate(fEndDate) == AppGlobal.StrToDate(fStateDate_Sym_Pub)) || ((AppGlobal.StrToDate(fEndDate).AddDays(1)) == AppGlobal.StrToDate(fStateDate_Sym_Pub)))
                            {
                                // Only the first row of a group sets the start date; later rows
                                // just move the end forward.
                                if (fStateDate_Pub == "")
                                {
                                    fStateDate_Pub = fStateDate;
                                }
                                fEndDate_Pub = fEndDate;
                                if (foreTime == "")
                                {
                                    foreTime = startDegree;
                                }
                                nexttime = endDegree;
                                // The row is added to the group total but no line is written yet,
                                // because the next row continues the group.
                                SumAmountNew += DueAmount;
                            }
                            else
                            {
                                //生成
                                if (fStateDate_Pub == "")
                                {
                                    // The keys match but the dates have a gap. This row is added
                                    // to the group, the whole group is written as one line, and
                                    // the next row starts a new group.
                                    fStateDate_Pub = fStateDate;
                                }
                                fEndDate_Pub = fEndDate;
                                if (foreTime == "")
                                {
                                    foreTime = startDegree;
                                }
                                // The end reading of this closing row is kept in fnextTime.
                                fnextTime = endDegree;
                                Amount += PerAmount;
                                SumAmountNew += DueAmount;

                                DataRow retRow = tempdt.NewRow();
                                retRow["fymc"] = chargeName;
                                retRow["qj"] = fDueMonth;
                                if (meterSign != "")
                                {
                                    retRow["qd"] = foreTime;
                                    retRow["zd"] = fnextTime;
                                    retRow["yl"] = (AppGlobal.StrToDec(fnextTime) - AppGlobal.StrToDec(foreTime)).ToString();
                                    retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "Price");
                                }
                                else
                                {
                                    // The line shows the merged period, from the start of the
                                    // first row to the end of this one.
                                    retRow["qd"] = fStateDate_Pub;
                                    retRow["zd"] = fEndDate_Pub;
                                    // When CompDateMonth returns a positive value, qj is written
                                    // as a range "yy.M.d-yy.M.d" using the last two digits of each
                                    // year. Otherwise a single "yy.M.d" is built from the start
                                    // year with the end month and day.
                                    if (AppGlobal.CompDateMonth(fStateDate_Pub, fEndDate_Pub) > 0)
                                    {
                                        retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fStateDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fStateDate_Pub).Day.ToString() + "-" + AppGlobal.StrToDate(fEndDate_Pub).Year.ToString().Substring(2,2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                                    }
                                    else
                                    {
                                        retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                                    }
                                    // Num from the memo becomes the usage column with ㎡ appended,
                                    // except for the one community ID tested here, where it is
                                    // blanked. An empty Num leaves yl unset, which prints as an
                                    // empty string.
                                    tempStr = AppGlobal.GetStanMemoValue(memo, "Num");
                                    if (tempStr != "")
                                    {
                                        if(strCommID.ToString() != "100022")
                                        {
                                            tempStr += "㎡";
                                            retRow["yl"] = tempStr;
                                        }
                                        else
                                        {
                                            retRow["yl"] = ""; 
                                        }
                                    }
                                    // The unit price column takes StanAmount from the memo of this
                                    // last row of the group.
                                    retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "StanAmount");
                                }
                                // je is the total of all rows in the group, not the amount of this
                                // row alone.
                                retRow["je"] = SumAmountNew.ToString();
                                tempdt.Rows.Add(retRow);
                                tempdt.AcceptChanges();

                                // Clearing the group state makes the next row open a new group
                                // with its own start date and first reading.
                                fStateDate_Pub = "";
                                fEndDate_Pub = "";
                                foreTime = "";
                                fnextTime = "";
                                SumAmountNew = 0;

                            }
                        }
                        else 
                        {
                            //抄表
                            if ((AppGlobal.StrToDate(fEndDate) == AppGlobal.StrToDate(fStateDate_Sym_Pub)) || ((AppGlobal.StrToDate(fEndDate).AddDays(1)) == AppGlobal.StrToDate(fStateDate_Sym_Pub)))
                            {
                                // Meter fees use the same contiguity test. While rows chain, the
                                // group keeps its first start reading in foreTime and its latest
                                // end reading in nexttime.
                                if (fStateDate_Pub == "")
                                {
                                    fStateDate_Pub = fStateDate;
                                }
                                fEndDate_Pub = fEndDate;
                                if (foreTime == "")
                                {
                                    foreTime = startDegree;
                                }
                                nexttime = endDegree;
                                // This meter row chains with the next one, so its amount is added
                                // and the line is deferred.
                                SumAmountNew += DueAmount;

                            }
                            else
                            {
                                //生成
                                if (fStateDate_Pub == "")
                                {
                                    // The meter rows share their keys but the dates have a gap, so
                                    // the group is closed with this row and written as one line.
                                    fStateDate_Pub = fStateDate;
                                }
                                fEndDate_Pub = fEndDate;
                                if (foreTime == "")
                                {
                                    foreTime = startDegree;
                                }
                                nexttime = endDegree;
                                Amount += PerAmount;
                                SumAmountNew += DueAmount;

                                DataRow retRow = tempdt.NewRow();
                                retRow["fymc"] = chargeName;
                                retRow["qj"] = fDueMonth;
                                if (meterSign != "")
                                {
                                    retRow["qd"] = foreTime;
                                    retRow["zd"] = nexttime;
                                    // Usage is the last end reading minus the first start reading
                                    // of the group; readings of 100 and 160 give "60".
                                    retRow["yl"] = (AppGlobal.StrToDec(nexttime) - AppGlobal.StrToDec(foreTime)).ToString();
                                    retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "Price");
                                }
                                else
                                {
                                    retRow["qd"] = fStateDate_Pub;
                                    retRow["zd"] = fEndDate_Pub;
                                    if (AppGlobal.CompDateMonth(fStateDate_Pub, fEndDate_Pub) > 0)
                                    {
                                        retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fStateDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fStateDate_Pub).Day.ToString() + "-" + AppGlobal.StrToDate(fEndDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                                    }
                                    else
                                    {
                                        retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                                    }
                                    tempStr = AppGlobal.GetStanMemoValue(memo, "Num");
                                    if (tempStr != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            tempStr += "㎡";
                                            retRow["yl"] = tempStr;
                                        }
                                        else
                                        {
                                            retRow["yl"] = "";
                                        }
                                    }
                                    retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "StanAmount");

                                }
                                // As in the period branch, je carries the sum of the whole group.
                                retRow["je"] = SumAmountNew.ToString();
                                tempdt.Rows.Add(retRow);
                                tempdt.AcceptChanges();

                                fStateDate_Pub = "";
                                fEndDate_Pub = "";
                                foreTime = "";
                                fnextTime = "";
                                SumAmountNew = 0;

                            }

                        }
                    }
                    else
                    {
                        //生成
                        if (fStateDate_Pub == "")
                        {
                            // The next row does not chain, so the open group becomes one line, or
                            // this row alone when no group is open. A lone row therefore shows its
                            // own dates, readings and DueAmount.
                            fStateDate_Pub = fStateDate;
                        }
                        fEndDate_Pub = fEndDate;
                        SumAmountNew += DueAmount;
                        if (foreTime == "")
                        {
                            foreTime = startDegree;
                        }
                        nexttime = endDegree;
                        DataRow retRow = tempdt.NewRow();
                        retRow["fymc"] = chargeName;
                        // qj is built from the group's dates for meter and period lines alike.
                        if (AppGlobal.CompDateMonth(fStateDate_Pub, fEndDate_Pub) > 0)
                        {
                            retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fStateDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fStateDate_Pub).Day.ToString() + "-" + AppGlobal.StrToDate(fEndDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                        }
                        else
                        {
                            retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                        }

                        if (meterSign != "")
                        {
                            // Meter lines run from the group's first reading, or from this row's
                            // own reading when no group was open.
                            retRow["qd"] = foreTime;
                            retRow["zd"] = nexttime;
                            retRow["yl"] = (AppGlobal.StrToDec(nexttime) - AppGlobal.StrToDec(foreTime)).ToString();
                            retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "Price");

                        }
                        else
                        {
                            retRow["qd"] = fStateDate_Pub;
                            retRow["zd"] = fEndDate_Pub;
                            if (AppGlobal.CompDateMonth(fStateDate_Pub, fEndDate_Pub) > 0)
                            {
                                retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fStateDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fStateDate_Pub).Day.ToString() + "-" + AppGlobal.StrToDate(fEndDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                            }
                            else
                            {
                                retRow["qj"] = AppGlobal.StrToDate(fStateDate_Pub).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(fEndDate_Pub).Month.ToString() + "." + AppGlobal.StrToDate(fEndDate_Pub).Day.ToString();
                            }
                            tempStr = AppGlobal.GetStanMemoValue(memo, "Num");
                            if (tempStr != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    tempStr += "㎡";
                                    retRow["yl"] = tempStr;
                                }
                                else
                                {
                                    retRow["yl"] = "";
                                }
                            }
                            else
                            {
                                // Unlike the chained branches, an empty Num sets yl explicitly to
                                // an empty string.
                                retRow["yl"] = "";
                            }
                            retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "StanAmount");
                        }
                        retRow["je"] = SumAmountNew.ToString();
                        tempdt.Rows.Add(retRow);
                        tempdt.AcceptChanges();

                        fStateDate_Pub = "";
                        fEndDate_Pub = "";
                        foreTime = "";
                        fnextTime = "";
                        // The group is fully reset here, including Amount.
                        Amount = 0;
                        SumAmountNew = 0;
                    }


                    costid1 = 0;
                    custid1 = 0;
                    roomid1 = 0;
                    handid1 = 0;

                    meterSign_Sym = "";
                    fStateDate_Sym_Pub = "";
                    fEndDate_Sym_Pub = "";

                }
                else
                {
                    // Without merging, each fee row is printed as its own line.
                    DataRow retRow = tempdt.NewRow();
                    retRow["fymc"] = chargeName;
                    if(fEndDate != "")
                    {
                        // qj takes the "yy年M月" form of the period end date, or of the due date
                        // when the end date is empty.
                        retRow["qj"] = AppGlobal.StrToDate(fEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fEndDate).Month.ToString() + "月";
                    }
                    else
                    {
                        retRow["qj"] = AppGlobal.StrToDate(fDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fDueDate).Month.ToString() + "月";
                    }

                    if (meterSign != "")
                    {
                        // Meter lines show the readings and the Dosage value exactly as they are
                        // stored in the memo, with no difference computed.
                        retRow["qd"] = startDegree;
                        retRow["zd"] = endDegree;
                        retRow["yl"] = dosage;
                        retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "Price");
                    }
                    else
                    {
                        // Period lines show the row's own start and end dates.
                        retRow["qd"] = fStateDate;
                        retRow["zd"] = fEndDate;
                        if(fEndDate != "")
                        {
                            retRow["qj"] = AppGlobal.StrToDate(fEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            retRow["qj"] = AppGlobal.StrToDate(fDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(fDueDate).Month.ToString() + "月";
                        }

                        tempStr = AppGlobal.GetStanMemoValue(memo, "Num");
                        if (tempStr != "")
                        {
                            if (strCommID.ToString() != "100022")
                            {
                                tempStr += "㎡";
                                retRow["yl"] = tempStr;
                            }
                            else
                            {
                                retRow["yl"] = "";
                            }
                        }
                        else
                        {
                            retRow["yl"] = "";
                        }

                        // The unit price column takes StanAmount from this row's memo.
                        retRow["ddj"] = AppGlobal.GetStanMemoValue(memo, "StanAmount");

                    }
                    // je is this row's own due amount.
                    retRow["je"] = DueAmount.ToString();
                    tempdt.Rows.Add(retRow);
                    tempdt.AcceptChanges();
                }

                // Keeps j equal to the index of the next dr1.
                j++;

            }

            // Earlier arrears are unpaid fees for this customer and room that fell due before the
            // start of the range. Their outstanding debts are summed and shown on the last page
            // as qqqf.
            strExpress = " and IsCharge = 0 ";
            // Unlike the main query, this one is also limited to strRoomID, has no cost or
            // property filter, and takes fees due strictly before the range start.
            strExpress = strExpress + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            strExpress += " and DebtsAmount > 0 ";
            strExpress = strExpress + " and AccountsDueDate < '" + safeStateDate + "' ";
            strExpress += "  and isnull(IsPrec,0) = 0  ";
            
            DBComTables.Charges.TbHSPRFees TbHSPRFees2 = new DBComTables.Charges.TbHSPRFees();
            // The filter text is handed over through the SQLEx property of the table object, which
            // is passed by reference.
            TbHSPRFees2.SQLEx = strExpress;
            DataTable dtFees = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref TbHSPRFees2);

            // With no older debts, dueAmount_sum stays 0 and qqqf prints 0.
            if (dtFees.Rows.Count > 0)
            {
                for (int i = 0; i < dtFees.Rows.Count; i++)
                {
                    dueAmount_sum = dueAmount_sum + AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
                }
            } 

            // Number of slots per page. For the one community ID tested here the page holds 7
            // slots instead of 12.
            int curPageRow = 12;
            if(strCommID == "127202")
            {
                curPageRow = 7;
            }
            // When no lines were built, no page is produced and nothing is stored.
            if (tempdt.Rows.Count > 0)
            {
                int totalpage = 0;
                // This is ceiling division. For 25 lines at 12 per page, 25 / 12 = 2 with a
                // remainder, so there are 3 pages; 24 lines give exactly 2.
                if (tempdt.Rows.Count % curPageRow == 0)
                {
                    totalpage = tempdt.Rows.Count / curPageRow;
                }
                else
                {
                    totalpage = tempdt.Rows.Count / curPageRow + 1;
                }
                // jeamount is declared outside the page loop and is never reset. On page N it
                // therefore holds the sum of every line on pages 1 through N. The totals on the
                // last page use this running figure, not the amount on that page alone. The
                // threshold check on each page uses the total of all lines of the notice.
                decimal jeamount = 0;
                // Summed once over all lines before paging, so every page is compared against the
                // same amount.
                decimal totalJeAmount = 0;
                for (int k = 0; k < tempdt.Rows.Count; k++)
                {
                    totalJeAmount += AppGlobal.StrToDec(tempdt.Rows[k]["je"].ToString());
                }
                for (int ii = 0; ii < totalpage; ii++)
                {
                    // Exclusive end index of this page, clipped to the line count. With 25 lines,
                    // page index 2 covers only row 24.
                    int maxRow = (ii + 1) * curPageRow;
                    int row = 0;
                    // reportParam2 is never filled and is stored as an empty string.
                    StringBuilder reportParam1 = new StringBuilder("");
                    StringBuilder reportParam2 = new StringBuilder("");
                    decimal JyAmount = 0;
                    if (maxRow > tempdt.Rows.Count)
                    {
                        maxRow = tempdt.Rows.Count;
                    }
                    // Each page is one ROW element. The header, the numbered line slots and the
                    // total tags are appended as its children in that order.
                    reportParam1.Append("<ROW>");
                    // The customer name comes from the first fee row; tempdt has lines, so that
                    // row exists.
                    reportParam1.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtHsprDetail.Rows[0]["CustName"].ToString()) + "</yqr>");
                    reportParam1.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                    // Slot numbers restart at 1 on each page, so the tag names run from fymc1 to
                    // fymcN on every page.
                    for (int i = ii * curPageRow; i < maxRow; i++)
                    {
                        row++;
                        tempStr = "fymc" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + System.Security.SecurityElement.Escape(tempdt.Rows[i]["fymc"].ToString()) + "</" + tempStr + ">");
                        tempStr = "qj" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["qj"].ToString() + "</" + tempStr + ">");
                        tempStr = "qd" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["qd"].ToString() + "</" + tempStr + ">");
                        tempStr = "zd" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["zd"].ToString() + "</" + tempStr + ">");
                        tempStr = "yl" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["yl"].ToString() + "</" + tempStr + ">");
                        tempStr = "dj" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["ddj"].ToString() + "</" + tempStr + ">");
                        tempStr = "je" + row.ToString();
                        reportParam1.Append("<" + tempStr + ">" + tempdt.Rows[i]["je"].ToString() + "</" + tempStr + ">");
                        jeamount = jeamount + AppGlobal.StrToDec(tempdt.Rows[i]["je"].ToString());
                    }
                    // This code runs inside the block guarded by tempdt.Rows.Count > 0, so iIsEmpty
                    // is set to 0 here.
                    if (tempdt.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Empty tags fill the remaining slots so every page carries the full set. A
                    // last page with 1 line gets empty slots 2 to 12.
                    for (int i = row + 1; i <= curPageRow; i++)
                    {
                        tempStr = "fymc" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "qj" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "qd" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "zd" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "yl" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "dj" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                        tempStr = "je" + i.ToString();
                        reportParam1.Append("<" + tempStr + "></" + tempStr + ">");
                    }
                    // Prepayment balance of the customer: PrecAmount of the first row returned, or
                    // 0 when there is none. It is looked up again on every page.
                    DataTable precdt = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (precdt.Rows.Count > 0)
                    {
                        JyAmount = AppGlobal.StrToDec(precdt.Rows[0]["PrecAmount"].ToString());
                    }

                    // A one-page notice and the last page of a longer one get the same totals.
                    // ljyj adds the older arrears, so lines totalling 300 with arrears of 50 print
                    // 350.
                    if (totalpage == 1)
                    {
                        decimal AmountAll = 0;
                        AmountAll = jeamount + dueAmount_sum;
                        reportParam1.Append("<bcyj>" + jeamount + "</bcyj>");
                        // bcyjdx receives the same numeric value as bcyj.
                        reportParam1.Append("<bcyjdx>" + jeamount + "</bcyjdx>");
                        reportParam1.Append("<qqqf>" + dueAmount_sum + "</qqqf>");
                        reportParam1.Append("<ljyj>" + AmountAll.ToString() + "</ljyj>");
                        reportParam1.Append("<yjye>" + JyAmount + "</yjye>");
                        reportParam1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        reportParam1.Append("<xqmc>" + CorpName + " " + tempInscribeName + "</xqmc>");
                        // Printing date in the short date format of the current culture.
                        reportParam1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if (ii + 1 == totalpage)
                        {
                            decimal AmountAll = 0;
                            AmountAll = jeamount + dueAmount_sum;
                            reportParam1.Append("<bcyj>" + jeamount + "</bcyj>");
                            reportParam1.Append("<bcyjdx>" + jeamount + "</bcyjdx>");
                            reportParam1.Append("<qqqf>" + dueAmount_sum + "</qqqf>");
                            reportParam1.Append("<ljyj>" + AmountAll.ToString() + "</ljyj>");
                            reportParam1.Append("<yjye>" + JyAmount + "</yjye>");
                            reportParam1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            reportParam1.Append("<xqmc>" + CorpName + " " + tempInscribeName+ "</xqmc>");
                            reportParam1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                        }
                        else
                        {
                            // Earlier pages keep the total tags present but empty, and their xqmc
                            // carries only the inscription name.
                            reportParam1.Append("<bcyj></bcyj>");
                            reportParam1.Append("<bcyjdx></bcyjdx>");
                            reportParam1.Append("<qqqf></qqqf>");
                            reportParam1.Append("<ljyj></ljyj>");
                            reportParam1.Append("<yjye></yjye>");
                            // The escaped PrintContent text appears on every page.
                            reportParam1.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            reportParam1.Append("<xqmc>" + tempInscribeName + "</xqmc>");
                            reportParam1.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    reportParam1.Append("</ROW>");
                    dtHsprDetail.Dispose();
                   


                        // Each page is stored only when the total amount of all lines satisfies the
                        // chosen comparison against deAmount. Any symbol other than "<>", ">=", ">" or
                        // "=" matches no case, so nothing is stored. An empty symbol skips the
                        // check, and again nothing is stored.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // Every case compares totalJeAmount, the sum over all lines of the
                            // notice, so the same result applies to each page.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (totalJeAmount != deAmount)
                                    {
                                        // Each page that passes the test becomes its own stored
                                        // record, with reportParam2 empty and the constant 1
                                        // passed after iIsEmpty.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, reportParam1.ToString(),
                                            reportParam2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); 
                                    }
                                    break;
                                case ">=":
                                     if (totalJeAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, reportParam1.ToString(),
                                            reportParam2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); 
                                    }
                                    break;
                                case ">":
                                     if (totalJeAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, reportParam1.ToString(),
                                            reportParam2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); 
                                    }
                                    break;
                                case "=":
                                     if (totalJeAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, reportParam1.ToString(),
                                            reportParam2.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr); 
                                    }
                                    break;
                            }
                        }
                }
            }
          
        }                                

    }
}
