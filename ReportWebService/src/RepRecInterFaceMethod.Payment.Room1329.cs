/*
 * Builds printable payment-notice pages for one customer and room from the unpaid fees due in a
 * date range, and stores each page through InsertReportPayment. The first query loads the fees
 * into a seven-column line table. When combining is requested, neighbouring rows with the same fee
 * keys and touching periods are merged into one line. A second query sums older arrears. The lines
 * are then split into pages of seven slots, each rendered as a ROW XML fragment with totals on the
 * last page, and a page is stored only if the grand total passes the strCompSymbol/deAmount test.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using Newtonsoft.Json;
using BusinessRule;
using DBComTables;

namespace ReportWebService
{
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
		/// <summary>
		/// Returns nothing; the only output is the rows written by InsertReportPayment. strIsComb
		/// "1" merges consecutive rows into one line, and strCompSymbol with deAmount decides
		/// whether any page is stored. When no fee rows match, nothing is stored.
		/// </summary>
		public void CrePaymentRepName_Room1329(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName,
            string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol,
            decimal deAmount)
        {
			string fieldname = "";
			// Passed to InsertReportPayment. It is set inside a block that already requires at
			// least one line, so it ends up 0 there.
			int iBlanknum;
			// Running sum of DebtsAmount for fees due before FeesStateDate, printed as qqqf and
			// added into ljyj.
			decimal ArrearsAmount = 0;
            string strInscribe = strInscribeName;
            // One row per printed line: fymc cost name, qj period text, qd/zd start and end (meter
            // degrees or dates), yl usage, ddj unit price, je amount. All columns are strings, so
            // amounts are parsed back with StrToDec when summed.
            DataTable dtbFees = new DataTable();
			dtbFees.Columns.Add("fymc", typeof(string));
			dtbFees.Columns.Add("qj", typeof(string));
			dtbFees.Columns.Add("qd", typeof(string));
			dtbFees.Columns.Add("zd", typeof(string));
			dtbFees.Columns.Add("yl", typeof(string));
			dtbFees.Columns.Add("ddj", typeof(string));
            dtbFees.Columns.Add("je", typeof(string));

            // Single quotes are doubled so the dates can sit inside SQL string literals. A null
            // date becomes an empty string, giving between '' and ''.
            string sqlStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlEndDate = (FeesEndDate ?? "").Replace("'", "''");

			//未结费用查询
            string SQLEx = " and IsCharge = 0 ";
            // The IDs go through StrToLong before concatenation, so only a number reaches the SQL
            // text.
            SQLEx = SQLEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            SQLEx += " and DebtsAmount > 0 ";
            SQLEx += "  and isnull(IsPrec,0) = 0  ";
            // IsProperty "2" drops the IsProperty condition; any other value is parsed to an int
            // and compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                SQLEx = SQLEx + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Only digits, commas and minus signs are kept, e.g. "3, 7;9" becomes "3,79". The
                // list is used only when strCostIDs is non-empty.
                SQLEx = SQLEx + " and CostID in ( " + new string((strCostIDs ?? "").Where(ch => char.IsDigit(ch) || ch == ',' || ch == '-').ToArray()) + ")";
            }

            string FilterDate = "AccountsDueDate between '" + sqlStateDate + "' and '" + sqlEndDate + "'";
            if (iFeesDueDateType == 2)
            {
                // Type 2 also accepts fees whose NewAccountsDuedate falls in the range.
                FilterDate = FilterDate + " or NewAccountsDuedate between '" + sqlStateDate + "' and '" + sqlEndDate + "' ";
            }
            // The date test is wrapped in parentheses so the OR added for type 2 cannot bypass the
            // customer, room and charge conditions before it.
            SQLEx = SQLEx + " and (" + FilterDate + ")";

            // Row order matters below: merging compares each row only with the row right after it.
            DataTable dtbResult = new BusinessRule.TWBusinRule(LoginSQLConnStr).
                HSPR_ContributionsFees_Filter(SQLEx);

            string tmpCostName, tmpFeesStateDate, tmpFeesEndDate,
            tmpStartDegree, tmpEndDegree, tmpDosage;
            // lngNewAmount is the current row's DueAmount; lngAmount is the total of the run of
            // merged rows still open.
            decimal lngNewAmount, lngAmount = 0m;

            long tmpCostID = 0;

			// These key fields must all match between a row and the next row for the two to be
			// merged.
			long tmpCustID = 0;
			long tmpRoomID = 0;
			long tmpHandID = 0;
            long tmpIncidentID = 0;
            long tmpLeaseContID = 0;
            long tmpContID = 0;
			decimal tmpPerStanAmount = 0m;
			string tmpMeterSign = "";
            string tmpstanmemo = "";

            // Open-run state: an empty tmpFeesStateDateIn or tmpStartDegreeIn means no run is open
            // yet, so the next row fixes the run's start.
            string tmpFeesStateDateIn = "";
            string tmpFeesEndDateNew = "";
            string tmpStartDegreeIn = "";
            string tmpEndDegreeIn = "";

            // intrecount1 is the index of the current row in dtbResult and is used to find the
            // following row.
            int intrecount = dtbResult.Rows.Count;
            int intrecount1 = 0;
            if (intrecount == 1)
            {
                // A single row therefore takes the plain branch, where yl is the memo's Dosage,
                // not a computed degree difference.
                strIsComb = "0";
            }
            foreach (DataRow drResult in dtbResult.Rows)
            {

                tmpCostID = AppGlobal.StrToLong(drResult["CostID"].ToString());
                tmpCustID = AppGlobal.StrToLong(drResult["CustID"].ToString());
                tmpRoomID = AppGlobal.StrToLong(drResult["RoomID"].ToString());
                tmpHandID = AppGlobal.StrToLong(drResult["HandID"].ToString());
                tmpIncidentID = AppGlobal.StrToLong(drResult["IncidentID"].ToString());
                tmpLeaseContID = AppGlobal.StrToLong(drResult["LeaseContID"].ToString());
                tmpContID = AppGlobal.StrToLong(drResult["ContID"].ToString());
                tmpPerStanAmount = AppGlobal.StrToDec(drResult["PerStanAmount"].ToString());
                tmpMeterSign = drResult["MeterSign"].ToString();

                tmpstanmemo = drResult["StanMemo"].ToString();

                tmpCostName = drResult["CostName"].ToString();
				// The period dates are normalised by StrDateToDate; they are later compared as
				// dates and printed as text.
				tmpFeesStateDate = AppGlobal.StrDateToDate(drResult["FeesStateDate"].ToString());
				tmpFeesEndDate = AppGlobal.StrDateToDate(drResult["FeesEndDate"].ToString());


                // Meter degrees and dosage are read from the StanMemo text by key; a missing key
                // is compared as an empty string elsewhere.
                tmpStartDegree = AppGlobal.GetStanMemoValue(tmpstanmemo, "StartDegree");
                tmpEndDegree = AppGlobal.GetStanMemoValue(tmpstanmemo, "EndDegree");

                tmpDosage = AppGlobal.GetStanMemoValue(tmpstanmemo, "Dosage");

				// The printed amount comes from DueAmount, while the query selects rows by
				// DebtsAmount > 0.
				lngNewAmount = AppGlobal.StrToDec(drResult["DueAmount"].ToString());

                if (strIsComb == "1")
                {
                    int f = intrecount1 + 1;
                    // The row after the last one wraps to row 0 so a row can be read, but the final
                    // row always closes its run. With one result row, strIsComb is already "0" and
                    // this branch is never entered.
                    if (f >= intrecount) { f = 0; }
                    DataRow itemdr = dtbResult.Rows[f];

                    long tmpCostIDbf = AppGlobal.StrToLong(itemdr["CostID"].ToString());
                    long tmpCustIDbf = AppGlobal.StrToLong(itemdr["CustID"].ToString());
                    long tmpRoomIDbf = AppGlobal.StrToLong(itemdr["RoomID"].ToString());
                    long tmpHandIDbf = AppGlobal.StrToLong(itemdr["HandID"].ToString());
                    long tmpIncidentIDbf = AppGlobal.StrToLong(itemdr["IncidentID"].ToString());
                    long tmpLeaseContIDbf = AppGlobal.StrToLong(itemdr["LeaseContID"].ToString());
                    long tmpContIDbf = AppGlobal.StrToLong(itemdr["ContID"].ToString());
                    decimal tmpPerStanAmountbf = AppGlobal.StrToDec(itemdr["PerStanAmount"].ToString());
                    string tmpMeterSignbf = itemdr["MeterSign"].ToString();
                    string tmpFeesStateDatebf = AppGlobal.StrDateToDate(itemdr["FeesStateDate"].ToString());


                    // A matching next row makes this row a candidate to continue a run. f != 0
                    // excludes the wrapped lookahead, so the final row falls to the else branch
                    // and closes its run.
                    if (f != 0 && tmpCostIDbf == tmpCostID && tmpCustIDbf == tmpCustID && tmpRoomIDbf == tmpRoomID
                        && tmpHandIDbf == tmpHandID && tmpMeterSignbf == tmpMeterSign && tmpIncidentIDbf == tmpIncidentID
                        && tmpLeaseContIDbf == tmpLeaseContID && tmpContIDbf == tmpContID && tmpPerStanAmountbf == tmpPerStanAmount
                        )
                    {
                        // The metered and non-metered arms below run the same contiguity test and
                        // build lines the same way.
                        if (tmpMeterSign == "")
                        {
                            // Periods touch when the next row starts on this row's end day or the
                            // day after. E.g. this row ends on the 31st and the next starts on the
                            // 1st of the next month: contiguous, so no line is written yet.
                            if (AppGlobal.StrToDate(tmpFeesEndDate) == AppGlobal.StrToDate(tmpFeesStateDatebf)
                                 || AppGlobal.StrToDate(tmpFeesEndDate).AddDays(1) == AppGlobal.StrToDate(tmpFeesStateDatebf))
                            {
                                // Only the first row of a run sets the start date and start
                                // degree; each later row moves only the end date and end degree.
                                if (tmpFeesStateDateIn == "")
                                {
                                    tmpFeesStateDateIn = tmpFeesStateDate;
                                }
                                tmpFeesEndDateNew = tmpFeesEndDate;
                                if (tmpStartDegreeIn == "")
                                {
                                    tmpStartDegreeIn = tmpStartDegree;
                                }
                                tmpEndDegreeIn = tmpEndDegree;

                                // The amount is added to the open run and output waits for the row
                                // that ends it.
                                lngAmount = lngAmount + lngNewAmount;
                            }
                            else
                            {
                                // Gap to the next row: this row still belongs to the open run, so
                                // it is folded in first and the run is then written as one line.
                                if (tmpFeesStateDateIn == "")
                                {
                                    tmpFeesStateDateIn = tmpFeesStateDate;
                                }
                                tmpFeesEndDateNew = tmpFeesEndDate;
                                if (tmpStartDegreeIn == "")
                                {
                                    tmpStartDegreeIn = tmpStartDegree;
                                }
                                tmpEndDegreeIn = tmpEndDegree;

                                lngAmount = lngAmount + lngNewAmount;

                                DataRow dr = dtbFees.NewRow();
                                dr["fymc"] = tmpCostName;
                                dr["qj"] = tmpFeesStateDateIn + "--" + tmpFeesEndDateNew;
                                if (tmpMeterSign != "")
                                {
                                    dr["qd"] = tmpStartDegreeIn;
                                    dr["zd"] = tmpEndDegreeIn;
                                    // Usage over the whole run is end degree minus start degree,
                                    // e.g. start 100 from the first row and end 160 from the last
                                    // gives 60.
                                    dr["yl"] = (AppGlobal.StrToDec(tmpEndDegreeIn) - AppGlobal.StrToDec(tmpStartDegreeIn)).ToString();


                                    // The unit price is the memo's Price in both arms of this
                                    // test.
                                    if (AppGlobal.StrToInt(strCommID) == 100022)
                                    {
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                                    }
                                    else
                                    {
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                                    }
                                }
                                else
                                {
                                    dr["qd"] = tmpFeesStateDateIn;
                                    dr["zd"] = tmpFeesEndDateNew;

                                    // Non-metered lines show Num with a ㎡ suffix as usage, except
                                    // when strCommID is 100022, where usage is left empty.
                                    string tmpNumn = AppGlobal.GetStanMemoValue(tmpstanmemo, "Num");
                                    if (tmpNumn != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            tmpNumn = tmpNumn + "㎡";
                                            dr["yl"] = tmpNumn;
                                        }
                                        else
                                        {
                                            dr["yl"] = "";
                                        }
                                    }

                                    dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "StanAmount");
                                }
                                // je holds the summed run amount, e.g. two merged rows of 100 and
                                // 120 print 220 with qj running from the first start to the second
                                // end.
                                dr["je"] = lngAmount.ToString();
                                dtbFees.Rows.Add(dr);
                                dtbFees.AcceptChanges();
                                // The run state is cleared so the next row starts a new run.
                                tmpFeesStateDateIn = "";
                                tmpFeesEndDateNew = "";
                                tmpStartDegreeIn = "";
                                tmpEndDegreeIn = "";
                                lngAmount = 0;

                            }

                        }
                        else
                        {
                            // Metered rows use the same touching-period test as non-metered rows.
                            if (AppGlobal.StrToDate(tmpFeesEndDate) == AppGlobal.StrToDate(tmpFeesStateDatebf)
                                 || AppGlobal.StrToDate(tmpFeesEndDate).AddDays(1) == AppGlobal.StrToDate(tmpFeesStateDatebf))
                            {
                                if (tmpFeesStateDateIn == "")
                                {
                                    tmpFeesStateDateIn = tmpFeesStateDate;
                                }
                                tmpFeesEndDateNew = tmpFeesEndDate;

                                if (tmpStartDegreeIn == "")
                                {
                                    tmpStartDegreeIn = tmpStartDegree;
                                }
                                tmpEndDegreeIn = tmpEndDegree;

                                lngAmount = lngAmount + lngNewAmount;
                            }
                            else
                            {
                                if (tmpFeesStateDateIn == "")
                                {
                                    tmpFeesStateDateIn = tmpFeesStateDate;
                                }
                                tmpFeesEndDateNew = tmpFeesEndDate;
                                if (tmpStartDegreeIn == "")
                                {
                                    tmpStartDegreeIn = tmpStartDegree;
                                }
                                tmpEndDegreeIn = tmpEndDegree;

                                lngAmount = lngAmount + lngNewAmount;

                                DataRow dr = dtbFees.NewRow();
                                dr["fymc"] = tmpCostName;
                                dr["qj"] = tmpFeesStateDateIn + "--" + tmpFeesEndDateNew;
                                if (tmpMeterSign != "")
                                {
                                    dr["qd"] = tmpStartDegreeIn;
                                    dr["zd"] = tmpEndDegreeIn;
                                    dr["yl"] = (AppGlobal.StrToDec(tmpEndDegreeIn) - AppGlobal.StrToDec(tmpStartDegreeIn)).ToString();
                                    if (AppGlobal.StrToInt(strCommID) == 100022)
                                    {
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                                    }
                                    else
                                    {
                                        dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                                    }
                                }
                                else
                                {
                                    dr["qd"] = tmpFeesStateDateIn;
                                    dr["zd"] = tmpFeesEndDateNew;

                                    string tmpNumn = AppGlobal.GetStanMemoValue(tmpstanmemo, "Num");
                                    if (tmpNumn != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            tmpNumn = tmpNumn + "㎡";
                                            dr["yl"] = tmpNumn;
                                        }
                                        else
                                        {
                                            dr["yl"] = "";
                                        }
                                    }

                                    dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "StanAmount");
                                }
                                dr["je"] = lngAmount.ToString();
                                dtbFees.Rows.Add(dr);
                                dtbFees.AcceptChanges();
                                tmpFeesStateDateIn = "";
                                tmpFeesEndDateNew = "";
                                tmpStartDegreeIn = "";
                                tmpEndDegreeIn = "";
                                lngAmount = 0;

                            }
                        }

                    }
                    else
                    {
                        // The next row has different keys, or this is the last row, so the open
                        // run plus this row is written out unconditionally.
                        if (tmpFeesStateDateIn == "")
                        {
                            tmpFeesStateDateIn = tmpFeesStateDate;
                        }
                        tmpFeesEndDateNew = tmpFeesEndDate;
                        lngAmount = lngAmount + lngNewAmount;

                        if (tmpStartDegreeIn == "")
                        {
                            tmpStartDegreeIn = tmpStartDegree;
                        }
                        tmpEndDegreeIn = tmpEndDegree;

                        DataRow dr = dtbFees.NewRow();
                        dr["fymc"] = tmpCostName;
                        dr["qj"] = tmpFeesStateDateIn + "--" + tmpFeesEndDateNew;
                        if (tmpMeterSign != "")
                        {
                            dr["qd"] = tmpStartDegreeIn;
                            dr["zd"] = tmpEndDegreeIn;
                            dr["yl"] = (AppGlobal.StrToDec(tmpEndDegreeIn) - AppGlobal.StrToDec(tmpStartDegreeIn)).ToString();
                            if (AppGlobal.StrToInt(strCommID) == 100022)
                            {
                                dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                            }
                            else
                            {
                                dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                            }
                        }
                        else
                        {
                            dr["qd"] = tmpFeesStateDateIn;
                            dr["zd"] = tmpFeesEndDateNew;
                            // qj is written again here with the same value set above.
                            dr["qj"] = tmpFeesStateDateIn + "--" + tmpFeesEndDateNew;

                            string tmpNumn = AppGlobal.GetStanMemoValue(tmpstanmemo, "Num");
                            if (tmpNumn != "" )
                            {
                                if (strCommID.ToString() !="100022")
                                {
                                    tmpNumn = tmpNumn + "㎡";
                                    dr["yl"] = tmpNumn;
                                }
                                else
                                {
                                    dr["yl"] = "";
                                }
                            }
                            else
                            {
                                // Without a Num value, usage is printed empty.
                                dr["yl"] = "";
                            }

                            dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "StanAmount");
                        }
                        dr["je"] = lngAmount.ToString();
                        dtbFees.Rows.Add(dr);
                        dtbFees.AcceptChanges();
                        tmpFeesStateDateIn = "";
                        tmpFeesEndDateNew = "";
                        tmpStartDegreeIn = "";
                        tmpEndDegreeIn = "";
                        lngAmount = 0;
                    }

                }
                else
                {
                    // Without combining, each fee row becomes its own line, and metered usage is
                    // the memo's Dosage, not a computed difference.
                    DataRow dr = dtbFees.NewRow();
                    dr["fymc"] = tmpCostName;
                    dr["qj"] = tmpFeesStateDate + "--" + tmpFeesEndDate;
                    if (tmpMeterSign != "")
                    {
                        dr["qd"] = tmpStartDegree;
                        dr["zd"] = tmpEndDegree;
                        dr["yl"] = tmpDosage;

                        if (AppGlobal.StrToInt(strCommID) == 100022)
                        {
                            dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                        }
                        else
                        {
                            dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "Price");
                        }
                    }
                    else
                    {
                        dr["qd"] = tmpFeesStateDate;
                        dr["zd"] = tmpFeesEndDate;
                        dr["qj"] = tmpFeesStateDate + "--" + tmpFeesEndDate;
                        string tmpNumn = AppGlobal.GetStanMemoValue(tmpstanmemo, "Num");
                        if (tmpNumn != "" )
                        {
                            if (strCommID.ToString() != "100022")
                            {
                                tmpNumn = tmpNumn + "㎡";
                                dr["yl"] = tmpNumn;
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

                        dr["ddj"] = AppGlobal.GetStanMemoValue(tmpstanmemo, "StanAmount");
                    }
                    // je is this row's own DueAmount, not a run total.
                    dr["je"] = lngNewAmount.ToString();
                    dtbFees.Rows.Add(dr);
                    dtbFees.AcceptChanges();
                }

                // Advancing the index keeps the lookahead at the row after the current one.
                intrecount1 = intrecount1 + 1;


            }

            // Arrears query: same customer and room, unpaid and not prepaid, due before
            // FeesStateDate. It has no IsProperty, CostID or end-date filter.
            string SQLExT = " and IsCharge = 0 ";
            SQLExT = SQLExT + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            SQLExT += " and DebtsAmount > 0 ";
            SQLExT = SQLExT + " and AccountsDueDate < '" + sqlStateDate + "' ";
            SQLExT += "  and isnull(IsPrec,0) = 0  ";

            DBComTables.Charges.TbHSPRFees tbfeesT = new DBComTables.Charges.TbHSPRFees();
            tbfeesT.SQLEx = SQLExT;

            // The filter text travels in tbfeesT, which is passed by reference.
            DataTable dtbResultold = new BusinessRule.TWBusinRule(LoginSQLConnStr).
                HSPR_Fees_Base_Filter(ref tbfeesT);

            if (dtbResultold.Rows.Count > 0)
            {
                for (int i = 0; i < dtbResultold.Rows.Count; i++)
                {
                    // ArrearsAmount here is the sum of the earlier arrears, shown as qqqf. It is
                    // separate from the prepaid balance read later into jehjnew.
                    ArrearsAmount = ArrearsAmount + AppGlobal.StrToDec(dtbResultold.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // Without any line nothing is rendered or stored, which also guarantees
            // dtbResult.Rows[0] exists below.
            if (dtbFees.Rows.Count > 0)
            {
                // Page count is the line count divided by seven, rounded up: 10 lines give 2
                // pages, 14 give 2, 15 give 3.
                int itot = 0;
                if (dtbFees.Rows.Count % 7 == 0)
                {
                    itot = dtbFees.Rows.Count / 7;
                }
                else
                {
                    itot = dtbFees.Rows.Count / 7 + 1;
                }
                // jehj is not reset per page, so on the last page it holds the sum of every page's
                // lines.
                decimal jehj; jehj = 0.0M;
                decimal jehjAll = 0;
                // jehjAll is the grand total of all lines; it drives the store decision for every
                // page.
                for (int iAll = 0; iAll < dtbFees.Rows.Count; iAll++) jehjAll += AppGlobal.StrToDec(dtbFees.Rows[iAll]["je"].ToString());
                for (int l = 0; l < itot; l++)
                {
                    // istart is the exclusive end index of this page, capped at the line count.
                    // With 10 lines the second page covers indexes 7 to 9.
                    int istart = (l + 1) * 7;
                    int ik = 0;
                    System.Text.StringBuilder sb = new System.Text.StringBuilder("");
                    System.Text.StringBuilder sb1 = new System.Text.StringBuilder("");
                    decimal jehjnew;jehjnew = 0m;
                    if(istart> dtbFees.Rows.Count)
                    {
                        istart = dtbFees.Rows.Count;
                    }

                    sb.Append("<ROW>");
                    // The header uses the room and customer name from the first fee row, the same
                    // on every page.
                    sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtbResult.Rows[0]["RoomSign"].ToString()) + "[" + System.Security.SecurityElement.Escape(dtbResult.Rows[0]["CustName"].ToString()) + "]</yqr>");

                    // The period header comes from the method's input dates, not from the lines,
                    // in a year-month-day Chinese format.
                    sb.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");


                    //将数据填充到表格中
                    for (int j = l * 7; j < istart; j++)
                    {
                        // ik numbers the slots 1 to 7 within the page, so element names such as
                        // fymc3 repeat on every page.
                        ik = ik + 1;
                        fieldname = "fymc" + ik.ToString();
                        sb.Append("<" + fieldname + ">" + System.Security.SecurityElement.Escape(dtbFees.Rows[j]["fymc"].ToString()) + "</" + fieldname + ">");
                        fieldname = "qj" + ik.ToString();



                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["qj"].ToString()  + "</" + fieldname + ">");
                           

                        fieldname = "qd" + ik.ToString();

                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["qd"].ToString() + "</" + fieldname + ">");
                        fieldname = "zd" + ik.ToString();
                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["zd"].ToString() + "</" + fieldname + ">");
                        fieldname = "yl" + ik.ToString();
                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["yl"].ToString() + "</" + fieldname + ">");
                       
                        // The slot's dj element carries the table's ddj column.
                        fieldname = "dj" + ik.ToString();
                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["ddj"].ToString() + "</" + fieldname + ">");
                        fieldname = "je" + ik.ToString();
                        
                        sb.Append("<" + fieldname + ">" + dtbFees.Rows[j]["je"].ToString() + "</" + fieldname + ">");

                        // jehj adds this page's line amounts to the total carried from earlier
                        // pages.
                        jehj += AppGlobal.StrToDec(dtbFees.Rows[j]["je"].ToString());
                    }

                    if (dtbFees.Rows.Count > 0)
                    {
                        iBlanknum = 0;
                    }
                    else
                    {
                        iBlanknum = 1;
                    }

                    // Remaining slots up to 7 get empty elements so every ROW has the same element
                    // set, e.g. 3 lines leave slots 4 to 7 empty.
                    for (int f = ik + 1; f <= 7; f++)
                    {
                        fieldname = "fymc" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "qj" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "qd" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "zd" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "yl" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "dj" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                        fieldname = "je" + f.ToString();
                        sb.Append("<" + fieldname + ">" + "" + "</" + fieldname + ">");
                    }

                    // The prepaid balance is read from the first row of this query only, for the
                    // customer in strCommID. It falls back to 0 when no row exists and is fetched
                    // again for each page.
                    DataTable dtbPrecCosts = new BusinessRule.TWBusinRule(LoginSQLConnStr).
                        HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0L);
                    if (dtbPrecCosts.Rows.Count > 0)
                    {
                        jehjnew = AppGlobal.StrToDec(dtbPrecCosts.Rows[0]["PrecAmount"].ToString());
                    }

                    // A single page carries all totals.
                    if (itot == 1)
                    {
                        decimal totalsingle; totalsingle = 0.0M;
                        // ljyj adds older arrears to this notice's total, e.g. 300 due now plus 50
                        // in arrears gives 350.
                        totalsingle = jehj + ArrearsAmount;

                        sb.Append("<bcyj>" + jehj.ToString() + "</bcyj>"); //本次应交
                        // bcyjdx receives the same numeric value as bcyj.
                        sb.Append("<bcyjdx>" + jehj.ToString() + "</bcyjdx>"); //本次应交大写
                        sb.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
                        sb.Append("<ljyj>" + totalsingle.ToString() + "</ljyj>");
                        sb.Append("<yjye>" + jehjnew + "</yjye>"); //预交余额
                        sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //文字内容
                        sb.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                        // The print date is the server's current date in the thread culture's
                        // short format.
                        sb.Append("<nyr>" + DateTime.Now.ToShortDateString().ToString() + "</nyr>");
                    }
                    else
                    {
                        // On a multi-page notice only the last page gets totals.
                        if (l + 1 == itot)
                        {
                            decimal bcyjhj; bcyjhj = 0.0M;
                       
                            // Because jehj carries across pages, this is the total of all lines,
                            // not just this page's.
                            bcyjhj = jehj;

                            decimal total = bcyjhj + ArrearsAmount;




                            sb.Append("<bcyj>" + bcyjhj.ToString() + "</bcyj>"); //本次应交
                            sb.Append("<bcyjdx>" + bcyjhj.ToString() + "</bcyjdx>"); //本次应交大写
                            sb.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
                            sb.Append("<ljyj>" + total.ToString() + "</ljyj>");
                            sb.Append("<yjye>" + jehjnew + "</yjye>"); //预交余额
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //文字内容
                            sb.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString().ToString() + "</nyr>");
                        }
                        else
                        {

                            // Pages other than the last leave the total fields empty. These pages
                            // also show only strInscribe in xqmc, without CorpName.
                            sb.Append("<bcyj>" + "" + "</bcyj>"); //本次应交
                            sb.Append("<bcyjdx>" + "" + "</bcyjdx>"); //本次应交大写

                            sb.Append("<qqqf>" + "" + "</qqqf>");
                            sb.Append("<ljyj>" + "" + "</ljyj>");
                            sb.Append("<yjye>" + "" + "</yjye>"); //预交余额
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //文字内容
                            sb.Append("<xqmc>" + strInscribe + "</xqmc>");
                            sb.Append("<nyr>" + DateTime.Now.ToShortDateString().ToString() + "</nyr>");
                        }


                    }

                    // Each loop pass produces one complete ROW, which is stored separately.
                    sb.Append("</ROW>");

                    dtbResult.Dispose();

                    // A page is stored only when strCompSymbol is non-empty and its test below
                    // holds.
                    if ((strCompSymbol.ToString() != "") && (deAmount.ToString() != ""))
                    {
                        #region 通知单选项2
                        // A symbol other than the four handled values stores nothing. Each insert
                        // sends the page XML, the empty sb1 text, iBlanknum, the constant 1 and
                        // UseRepID.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                // The comparison uses jehjAll, the total of all lines, so every
                                // page of a multi-page notice is tested alike.
                                if (jehjAll != deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                        FeesStateDate, FeesEndDate, UserCode, strCustID,
                                        strRoomID, sb.ToString(), sb1.ToString(),
                                        iBlanknum, 1, UseRepID,LoginSQLConnStr);
                                }
                                break;
                            // Stores the page when the grand total is at least deAmount; a total
                            // equal to deAmount passes.
                            case ">=":
                                if (jehjAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                       FeesStateDate, FeesEndDate, UserCode, strCustID,
                                       strRoomID, sb.ToString(), sb1.ToString(),
                                       iBlanknum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // Stores the page only when the grand total is strictly greater than
                            // deAmount.
                            case ">":
                                if (jehjAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                      FeesStateDate, FeesEndDate, UserCode, strCustID,
                                      strRoomID, sb.ToString(), sb1.ToString(),
                                      iBlanknum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // Stores the page only when the grand total exactly equals deAmount.
                            case "=":
                                if (jehjAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                        FeesStateDate, FeesEndDate, UserCode, strCustID,
                                        strRoomID, sb.ToString(), sb1.ToString(),
                                        iBlanknum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                        #endregion
                    }

                }
            }
		}
	}
}
