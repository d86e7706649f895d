/*
 * Builds payment-notice print pages for one customer. It reads that customer's unpaid fee rows and
 * merges runs of back-to-back periods of the same charge into single lines. It then splits those
 * lines into pages of 11 and renders each page as an XML ROW with fixed cell tags, plus a list of
 * print commands. The lines sit in the in-memory table tempTB between the grouping loop and the
 * paging loop, so grouping must finish before paging starts. A page reaches InsertReportPayment
 * only when the comparison of the notice total against deAmount, using strCompSymbol, holds.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;

using System.Data;
using Newtonsoft.Json;

using DBComTables;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 打印收费收据
        /// <summary>
        /// Gathers the customer's fee rows into tempTB lines, then emits one stored page per 11
        /// lines. If the fee query returns no rows, tempTB stays empty and nothing is stored.
        /// </summary>
        public void CrePaymentRepName_CustName_SDDS(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID, string FeesStateDate
            , string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode
            , string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Set once per page just before the store call and passed as the empty flag.
            int iIsEmpty;
            string celdrName = "";
            // Stays "0", and that value is passed as the room for every stored page.
            string strRoomID = "0";

            // Running amount of the current merged group of fee rows. It is reset to 0 each time a
            // line is written to tempTB.
            decimal deBDA;
            deBDA = 0;
            decimal deBDAmount;
            deBDAmount = 0;
            string strContent = "0";
            // Every column is a string, including the amount je, so the paging code parses je back
            // with StrToDec.
            System.Data.DataTable tempTB = new System.Data.DataTable();
            tempTB.Columns.Add("fymc", System.Type.GetType("System.String"));
            tempTB.Columns.Add("zy", System.Type.GetType("System.String"));
            tempTB.Columns.Add("qj", System.Type.GetType("System.String"));
            tempTB.Columns.Add("je", System.Type.GetType("System.String"));

            // Doubling single quotes keeps the dates inside the quoted SQL literals they are
            // joined into. A null date becomes an empty string.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // Base filter: not charged, this customer, DebtsAmount above 0, and IsPrec null or 0.
            // CustID goes through StrToLong, so only its numeric output enters the SQL.
            string strSQLEx = " and IsCharge = 0 ";
            strSQLEx = strSQLEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strSQLEx = strSQLEx + " and DebtsAmount > 0 ";
            strSQLEx = strSQLEx + "  and isnull(IsPrec,0) = 0  ";
            // IsProperty "2" drops the IsProperty condition. Any other value is converted to int
            // and matched, with a null column counted as 0.
            if (IsProperty != "2")
            {
                strSQLEx = strSQLEx + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated piece is trimmed and run through StrToLong, so the IN list
                // holds only those numeric results. For example, "12, 7" becomes "12,7".
                string strSafeCostIDs = string.Join(",", (strCostIDs ?? "").Split(',').Select(id => AppGlobal.StrToLong(id.Trim()).ToString()));
                strSQLEx = strSQLEx + " and CostID in ( " + strSafeCostIDs + ")";
            }

            System.Data.DataTable tbFees;

            string strWhereEx = "";
            TbHSPRFees tbCosts;
            System.Data.DataTable dt;

            // Only type 2 limits NewAccountsDuedate to the given range, inclusive at both ends
            // under SQL BETWEEN. Other types add no date condition to this query.
            if (iFeesDueDateType == 2)
            {
                string strDateWhere = " and NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
                strSQLEx = strSQLEx + strDateWhere;
            }
            // Rows are handled in the order returned. That order matters, because the merging
            // compares each row only with the row after it.
            tbFees = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSQLEx);
            if (tbFees.Rows.Count > 0)
            {
                String FeesName = "";
                String FeesDueDate = "";
                String Fees_SDate = "";
                String Fees_EDate = "";
                string BD_table1_sdgree = "";
                string BD_table1_edgree = "";
                string BD_table1_dosage = "";
                string StanMemo = "";
                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;


                string MeterSign = "";
                decimal deDueAmount;
                deDueAmount = 0;
                decimal deBAmount;
                deBAmount = 0;
                decimal deAAmount;
                deAAmount = 0;
                string FeesMemo = "";


                string StartMonth = "";
                string SDay_table2 = "";
                string EDay_table2 = "";
                long CostID_table2;
                CostID_table2 = 0;
                long CustID_table2;
                CustID_table2 = 0;
                long RoomID_table2;
                RoomID_table2 = 0;
                long HandID_table2 = 0;
                string MeterSign_table2 = "";
                decimal deCurAmo = 0;
                string oneSDay = "";
                string oneEDay = "";
                string oneSdregree = "";
                string oneEdregree = "";
                int tbFees_cnt = tbFees.Rows.Count;
                //一条按照默认
                if (tbFees.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                int fee_cnt = 0;
                // Groups rows: a row whose next row has the same five keys and starts the day
                // after it ends only adds its amount to deBDA. Any other row writes one line
                // holding the accumulated total. Example: rows A (1st–31st, 100) and B (1st–28th
                // of the next month, 120) share keys, then C differs. A adds 100, B writes 220,
                // and C writes its own amount.
                foreach (System.Data.DataRow dr in tbFees.Rows)
                {

                    CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());

                    MeterSign = dr["MeterSign"].ToString();

                    HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    StanMemo = dr["StanMemo"].ToString();
                    FeesMemo = dr["FeesMemo"].ToString();

                    FeesName = dr["CostName"].ToString();
                    FeesDueDate = dr["FeesDueDate"].ToString();
                    // Kept as date strings from StrDateToDate. They are parsed again with
                    // StrToDate for the day-after comparison.
                    Fees_SDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    Fees_EDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    BD_table1_sdgree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    BD_table1_edgree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    BD_table1_dosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");

                    // When FeesDueDate is empty, StartMonth keeps the previous row's month. The
                    // format is a four-digit year followed by 年, then a two-digit month followed
                    // by 月.
                    if (FeesDueDate != "")
                    {
                        StartMonth = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                    }
                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deBDAmount = deBDAmount + deDueAmount;

                    deAAmount = deDueAmount;

                    // Index of the next row, with the last row wrapping to 0. With 3 rows, indexes
                    // 0, 1 and 2 look at 1, 2 and 0.
                    int fee_tmp = fee_cnt + 1;

                    if (fee_tmp >= tbFees_cnt)
                    {
                        fee_tmp = 0;
                    }
                    DataRow drnext = tbFees.Rows[fee_tmp];
                    CostID_table2 = AppGlobal.StrToLong(drnext["CostID"].ToString());
                    CustID_table2 = AppGlobal.StrToLong(drnext["CustID"].ToString());
                    RoomID_table2 = AppGlobal.StrToLong(drnext["RoomID"].ToString());
                    MeterSign_table2 = drnext["MeterSign"].ToString();

                    SDay_table2 = AppGlobal.StrDateToDate(drnext["FeesStateDate"].ToString());
                    HandID_table2 = AppGlobal.StrToLong(drnext["HandID"].ToString());
                    EDay_table2 = AppGlobal.StrDateToDate(drnext["FeesEndDate"].ToString());
                    // All five keys must match, and fee_tmp must not be 0. The second condition
                    // stops the last row from merging with the first.
                    if ((CostID_table2 == CostID) && (CustID_table2 == CustID) && (RoomID_table2 == RoomID) && (MeterSign_table2 == MeterSign) && (HandID_table2 == HandID) && (fee_tmp != 0))
                    {
                        // Periods are contiguous when this row's end date plus one day equals the
                        // next row's start date, for example a period ending on the 31st followed
                        // by one starting on the 1st.
                        if (AppGlobal.StrToDate(Fees_EDate).AddDays(1) == AppGlobal.StrToDate(SDay_table2))
                        {
                            if (oneSDay == "") oneSDay = Fees_SDate;
                            oneEDay = Fees_EDate;
                            if (oneSdregree == "") oneSdregree = BD_table1_sdgree;
                            oneEdregree = BD_table1_edgree;
                            // No line is written here. The amount is carried into the next row's
                            // group.
                            deBDA = deBDA + deAAmount;
                        }
                        else
                        {
                            // Same keys but with a gap between periods: the group closes with this
                            // row's amount included, and the line is written.
                            if (oneSDay == "") oneSDay = Fees_SDate;
                            oneEDay = Fees_EDate;
                            if (oneSdregree == "") oneSdregree = BD_table1_sdgree;
                            oneEdregree = BD_table1_edgree;
                            deCurAmo = deCurAmo + deBAmount;


                            deBDA = deBDA + deAAmount;


                            DataRow dr_temp1 = tempTB.NewRow();
                            dr_temp1["fymc"] = FeesName;
                            strContent = "";
                            // Metered charges show end degree, start degree and price from
                            // StanMemo. For example, end 150, start 120 and price 0.5 give
                            // "(150度-120度)*1*0.5元". Other charges show FeesMemo, or an empty
                            // string.
                            if (MeterSign != "")
                            {
                                strContent += "(" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree") + "度";
                                strContent = strContent + "-" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree") + "度)*1";
                                strContent = strContent + "*" + AppGlobal.GetStanMemoValue(StanMemo, "Price") + "元";
                            }
                            else
                            {
                                if (FeesMemo != "")
                                {
                                    strContent = strContent + FeesMemo;
                                }
                                else strContent = "";

                            }
                            // The line takes the name, month and memo of the last row in its
                            // group, not the first.
                            dr_temp1["qj"] = StartMonth;
                            dr_temp1["zy"] = strContent;
                            dr_temp1["je"] = deBDA.ToString();
                            tempTB.Rows.Add(dr_temp1);
                            tempTB.AcceptChanges();

                            oneSDay = "";
                            oneEDay = "";
                            oneSdregree = "";
                            oneEdregree = "";

                            deBDA = 0;
                        }

                    }
                    else
                    {
                        // The next row differs, or this is the last row. This row closes its group
                        // and writes a line.
                        if (oneSDay == "") oneSDay = Fees_SDate;
                        oneEDay = Fees_EDate;

                        deBDA = deBDA + deAAmount;

                        DataRow dr_temp2 = tempTB.NewRow();
                        dr_temp2["fymc"] = FeesName;
                        strContent = "";
                        // Same detail text rule as in the gap case above.
                        if (MeterSign != "")
                        {
                            strContent += "(" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree") + "度";
                            strContent = strContent + "-" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree") + "度)*1";
                            strContent = strContent + "*" + AppGlobal.GetStanMemoValue(StanMemo, "Price") + "元";
                        }
                        else
                        {
                            if (FeesMemo != "")
                            {
                                strContent = strContent + FeesMemo;
                            }
                            else strContent = "";
                        }
                        dr_temp2["qj"] = StartMonth;
                        dr_temp2["zy"] = strContent;
                        dr_temp2["je"] = deBDA.ToString();
                        tempTB.Rows.Add(dr_temp2);
                        tempTB.AcceptChanges();

                        oneSDay = "";
                        oneEDay = "";
                        oneSdregree = "";
                        oneEdregree = "";
                        deBDA = 0;

                        oneSDay = "";
                        oneEDay = "";
                        oneSdregree = "";
                        oneEdregree = "";
                        deCurAmo = 0;
                        deBDA = 0;

                    }
                    CostID_table2 = 0;
                    CustID_table2 = 0;
                    RoomID_table2 = 0;
                    HandID_table2 = 0;
                    MeterSign_table2 = "";
                    SDay_table2 = "";
                    EDay_table2 = "";
                    fee_cnt++;
                }
            }

            // Second filter: the same unpaid conditions plus AccountsDueDate before the start
            // date. It applies whatever iFeesDueDateType is.
            strWhereEx = " and IsCharge = 0 ";
            strWhereEx = strWhereEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strWhereEx = strWhereEx + " and DebtsAmount > 0 ";
            strWhereEx = strWhereEx + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            strWhereEx = strWhereEx + "  and isnull(IsPrec,0) = 0  ";

            tbCosts = new TbHSPRFees();
            tbCosts.SQLEx = strWhereEx;
            // tbCosts carries the SQLEx condition and is passed by reference.
            dt = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbCosts);
            if (dt.Rows.Count > 0)
            {
                int pdai = 0;
                while (pdai < dt.Rows.Count)
                {
                    pdai++;
                }
            }

            if (tempTB.Rows.Count > 0)
            {
                int PageCnt = 0;
                #region  打印
                // Eleven lines per page, rounded up. For example, 22 lines give 2 pages and 23
                // lines give 3.
                if (tempTB.Rows.Count % 11 == 0)
                {
                    PageCnt = tempTB.Rows.Count / 11;
                }
                else
                {
                    PageCnt = tempTB.Rows.Count / 11 + 1;
                }
                // The total of every line of the notice, which each page's comparison uses.
                decimal deNoticeTotal = 0;
                foreach (DataRow drLine in tempTB.Rows)
                {
                    deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }
                for (int di = 0; di < PageCnt; di++)
                {
                    // For page di, the slice runs from di*11 up to end_i. With 23 lines, page di=2
                    // starts at 22, and end_i 33 is clamped to 23, giving one line.
                    int end_i = (di + 1) * 11;

                    int cnt1 = 0;
                    decimal deJine;
                    deJine = 0;
                    System.Text.StringBuilder builder = new System.Text.StringBuilder("");
                    System.Text.StringBuilder builderPont = new System.Text.StringBuilder("");
                    decimal deyscz;
                    deyscz = 0;
                    if (end_i > tempTB.Rows.Count)
                    {
                        end_i = tempTB.Rows.Count;
                    }
                    builder.Append("<ROW>");
                    // iStartNum is written unchanged on every page.
                    builder.Append("<number>" + iStartNum.ToString() + "</number>");
                    // CustName comes from the first fee row and is XML-escaped. tempTB only has
                    // rows when tbFees did, so Rows[0] exists here.
                    builder.Append("<yqr>" + System.Security.SecurityElement.Escape(tbFees.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // Uses the server's current local date.
                    builder.Append("<fdrq>" + System.DateTime.Now.ToString("yyyy-MM-dd") + "</fdrq>");
                    for (int i = (di * 11); i < end_i; i++)
                    {
                        cnt1++;
                        // cnt1 restarts at 1 on each page, so every page fills slots 1 to 11
                        // whatever its position.
                        celdrName = "mc" + cnt1.ToString();
                        builder.Append("<" + celdrName + ">" + System.Security.SecurityElement.Escape(tempTB.Rows[i]["fymc"].ToString()) + "</" + celdrName + ">");
                        celdrName = "zy" + cnt1.ToString();
                        builder.Append("<" + celdrName + ">" + System.Security.SecurityElement.Escape(tempTB.Rows[i]["zy"].ToString()) + "</" + celdrName + ">");
                        celdrName = "qj" + cnt1.ToString();
                        // qj and je are appended without escaping. They hold the formatted month
                        // text and the decimal amount string.
                        builder.Append("<" + celdrName + ">" + tempTB.Rows[i]["qj"].ToString() + "</" + celdrName + ">");

                        celdrName = "je" + cnt1.ToString();
                        builder.Append("<" + celdrName + ">" + tempTB.Rows[i]["je"].ToString() + "</" + celdrName + ">");
                        // deJine is the total of this page only.
                        deJine = deJine + AppGlobal.StrToDec(tempTB.Rows[i]["je"].ToString());
                    }
                    // Inside this branch the row count is positive, so iIsEmpty is 0 here.
                    if (tempTB.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }

                    else
                        iIsEmpty = 1;
                    // Pads the unused slots with empty tags, so each ROW carries all 44 slot tags,
                    // 4 for each of 11 slots.
                    for (int j = cnt1 + 1; j <= 11; j++)
                    {
                        celdrName = "mc" + j.ToString();
                        builder.Append("<" + celdrName + "></" + celdrName + ">");
                        celdrName = "zy" + j.ToString();
                        builder.Append("<" + celdrName + "></" + celdrName + ">");
                        celdrName = "qj" + j.ToString();
                        builder.Append("<" + celdrName + "></" + celdrName + ">");
                        celdrName = "je" + j.ToString();
                        builder.Append("<" + celdrName + "></" + celdrName + ">");
                    }
                    // Queried again for each page with the community id, the customer id and 0.
                    // deyscz takes PrecAmount from the first returned row, or stays 0 when there
                    // are none.
                    dt = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dt.Rows.Count > 0)
                    {
                        deyscz = AppGlobal.StrToDec(dt.Rows[0]["PrecAmount"].ToString());
                    }


                    // All three branches append the same tags: empty yyye and qf, and yjje holding
                    // this page's own total deJine rather than the notice total.
                    if (PageCnt == 1)
                    {
                        decimal deTempsumje;
                        deTempsumje = 0;
                        deTempsumje = deJine + deBDA;
                        builder.Append("<yyye></yyye>");
                        builder.Append("<qf></qf>");
                        builder.Append("<yjje>" + deJine + "</yjje>");
                    }
                    else
                    {
                        if (di + 1 == PageCnt)
                        {
                            decimal deTempsumje;
                            deTempsumje = 0;
                            deTempsumje = deJine + deBDA;
                            builder.Append("<yyye></yyye>");
                            builder.Append("<qf></qf>");
                            builder.Append("<yjje>" + deJine + "</yjje>");
                        }
                        else
                        {
                            builder.Append("<yyye></yyye>");
                            builder.Append("<qf></qf>");
                            builder.Append("<yjje>" + deJine + "</yjje>");


                        }
                    }

                    builder.Append("</ROW>");

                    tbFees.Dispose();
                    // A fixed list, identical on every page. Each command names a cell as an
                    // offset plus 51 times $RowNum$, followed by a column number. $RowNum$ is
                    // passed on as literal text.
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 2+(51* $RowNum$)),11</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 2+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 3+(51* $RowNum$)),11</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 3+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 4+(51* $RowNum$)),11</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 4+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 5+(51* $RowNum$)),11</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 5+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 6+(51* $RowNum$)),11</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 6+(51* $RowNum$)),12</COMMAND>");

                    builderPont.Append("<COMMAND>AddNotPrintCell ( 10+(51* $RowNum$)),10</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 11+(51* $RowNum$)),10</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 12+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 12+(51* $RowNum$)),10</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 13+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 13+(51* $RowNum$)),10</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),12</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 29+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 30+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 31+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 32+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 33+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 34+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 35+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 36+(51* $RowNum$)),4</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 37+(51* $RowNum$)),4</COMMAND>");

                    builderPont.Append("<COMMAND>AddNotPrintCell ( 38+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 39+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 40+(51* $RowNum$)),8</COMMAND>");


                    builderPont.Append("<COMMAND>AddNotPrintCell ( 41+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 41+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 42+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 42+(51* $RowNum$)),8</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 43+(51* $RowNum$)),8</COMMAND>");

                    builderPont.Append("<COMMAND>AddNotPrintCell ( 44+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 45+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 45+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 46+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 46+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 47+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 47+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 48+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 48+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 49+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 49+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 50+(51* $RowNum$)),2</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 50+(51* $RowNum$)),3</COMMAND>");
                    builderPont.Append("<COMMAND>AddNotPrintCell ( 51+(51* $RowNum$)),3</COMMAND>");

                    // A page is stored only when the notice's total meets the chosen comparison,
                    // so all pages of one notice are stored or none. An unknown symbol stores
                    // nothing. The "=" case passes 1 as the second-to-last flag, and
                    // the other cases pass 2.
                    if ((strCompSymbol.ToString() != "") && (deAmount.ToString() != ""))
                    {
                        // The test uses the notice total, not the page total. With ">=" and
                        // deAmount 500, a two-page notice of 320 + 250 = 570 stores both pages,
                        // even though neither page reaches 500 alone.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deNoticeTotal != deAmount)
                                {
                                    // The arguments are the community id, the raw date strings as
                                    // received (not the quote-doubled ones), the user code, the
                                    // customer id text, room "0", the page XML, the command list,
                                    // the empty flag, the mode flag, UseRepID and the connection
                                    // string.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder.ToString(), builderPont.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder.ToString(), builderPont.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder.ToString(), builderPont.ToString(), iIsEmpty, 2, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, builder.ToString(), builderPont.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }



                }

                #endregion
            }



        }
        #endregion


    }
}
