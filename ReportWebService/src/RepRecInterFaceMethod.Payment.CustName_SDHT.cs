/*
 * Builds payment-notice report rows for one customer's room and stores them six fee lines per
 * page. It first queries the room's unpaid, non-prepaid fees due in the given date range. It then
 * separately sums the unpaid fees due before that range as prior arrears. Each fee becomes one
 * line of a working table; when merging is on, consecutive fees with the same cost, customer,
 * room, meter, contract and unit price are folded into one line with combined dates, readings and
 * amount. The lines are then cut into pages, each written as an XML ROW string with fixed slots,
 * and each page is passed to InsertReportPayment only when the total of all lines passes the
 * comparison given by strCompSymbol and deAmount.
 */
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Reads strCustID, strRoomID and strCommID as numbers for the queries. FeesStateDate and
        /// FeesEndDate bound the due-date range. IsProperty, strCostIDs and iFeesDueDateType narrow
        /// the fee query. strIsComb chooses merge mode, and strCompSymbol with deAmount decides
        /// whether pages are stored. UserCode, UseRepID and LoginSQLConnStr are passed through to
        /// the queries and to InsertReportPayment.
        /// </summary>
        public void CrePaymentRepName_CustName_SDHT(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Set on each page just before the stored call; it is 0 whenever dt_temp has rows,
            // which is the only case in which pages are built.
            int iIsEmpty;
            string s_field = "";
            // Sum of DebtsAmount over the prior-arrears rows; stays 0 when none are found and is
            // printed as qqqf on the last page.
            decimal d_preWaterAmount;
            d_preWaterAmount = 0;
            // Working table with one row per printed fee line. fymc holds the cost name and qj the
            // period text. qd and zd hold start and end degrees for metered fees, or start and end
            // dates otherwise. yl holds usage, dj the unit price and je the amount. All seven
            // columns are strings, so numbers are stored already formatted.
            System.Data.DataTable dt_temp = new System.Data.DataTable();
            dt_temp.Columns.Add("fymc", typeof(string));
            dt_temp.Columns.Add("qj", typeof(string));
            dt_temp.Columns.Add("qd", typeof(string));
            dt_temp.Columns.Add("zd", typeof(string));
            dt_temp.Columns.Add("yl", typeof(string));
            dt_temp.Columns.Add("dj", typeof(string));
            dt_temp.Columns.Add("je", typeof(string));

            // Apostrophes are doubled so each date stays inside the quoted SQL literal it is
            // pasted into; a null date becomes an empty string.
            string s_SafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string s_SafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            #region 应收费用明细

            // Every fragment begins with " and " so the whole string can be passed as extra
            // conditions. The customer and room IDs go through StrToLong, so only a number reaches
            // the SQL text.
            string strSQLEx = " and IsCharge = 0 ";
            strSQLEx += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strSQLEx += " and DebtsAmount > 0 ";
            strSQLEx += "  and isnull(IsPrec,0) = 0  ";

            //加入条件过滤
            if (IsProperty != "2")
            {
                strSQLEx += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // Everything except digits and commas is stripped from the cost ID list before it goes
            // into the IN clause; an empty list adds no cost filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strSQLEx = strSQLEx + " and CostID in ( " + System.Text.RegularExpressions.Regex.Replace(strCostIDs ?? "", "[^0-9,]", "") + ")";
            }

            // With iFeesDueDateType 2 a fee also qualifies when NewAccountsDuedate falls in the
            // range. The two tests are wrapped in one pair of parentheses so the OR does not
            // escape the AND conditions before it.
            string strDateEx = "AccountsDueDate between '" + s_SafeStateDate + "' and '" + s_SafeEndDate + "'";
            if (iFeesDueDateType == 2)
            {
                strDateEx = strDateEx + " or NewAccountsDuedate between '" + s_SafeStateDate + "' and '" + s_SafeEndDate + "' ";
            }
            strSQLEx = strSQLEx + " and (" + strDateEx + ")";

            // dt_Fees feeds both the line building below and the yqr header, which reads CustName
            // and RoomSign from its first row.
            System.Data.DataTable dt_Fees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSQLEx);
            #endregion

            #region 上期欠费

            // This query shares the customer, room, DebtsAmount and IsPrec conditions of the fee
            // query, but it has no IsProperty, CostID or NewAccountsDuedate condition. Arrears
            // therefore cover every cost of the room that is due before FeesStateDate.
            string sSQLEx;
            sSQLEx = " and IsCharge = 0 ";
            sSQLEx += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            sSQLEx += " and DebtsAmount > 0 ";
            // Prior arrears are unpaid, non-prepaid items whose due date falls before the start of
            // the range. They are summed from DebtsAmount.
            sSQLEx = sSQLEx + " and AccountsDueDate < '" + s_SafeStateDate + "' ";
            sSQLEx += "  and isnull(IsPrec,0) = 0  ";

            System.Data.DataTable dt_PreSub;
            // The condition string travels inside a TbHSPRFees object passed by ref to
            // HSPR_Fees_Base_Filter.
            DBComTables.Charges.TbHSPRFees tbHSPRFees = new DBComTables.Charges.TbHSPRFees();
            tbHSPRFees.SQLEx = sSQLEx;
            dt_PreSub = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbHSPRFees);
            // Each DebtsAmount is parsed with StrToDec. For example, rows of 80 and 40 give a
            // d_preWaterAmount of 120.
            if (dt_PreSub.Rows.Count > 0)
            {
                for (int i = 0; i < dt_PreSub.Rows.Count; i++)
                {
                    d_preWaterAmount += AppGlobal.StrToDec(dt_PreSub.Rows[i]["DebtsAmount"].ToString());
                }
            }

            #endregion


            #region 拼制数据

            // With no fees in range dt_temp stays empty and the page section below writes nothing,
            // even if prior arrears exist.
            if (dt_Fees.Rows.Count > 0)
            {
                string s_CostName = "";
                string s_FeesDueDate = "";
                string s_FeesStateDate = "";
                string s_FeesEndDate = "";
                string s_StartDegree = "";
                string s_EndDegree = "";
                string s_Dosage = "";

                // The l_ fields hold the current fee row's grouping key, and the comp fields below
                // hold the same key read from the next row.
                long l_CostID = 0;
                long l_CustID = 0;
                long l_RoomID = 0;
                long l_HandID = 0;
                long l_IncidentID = 0;
                long l_LeaseContID = 0;
                long l_ContID = 0;
                decimal d_PerStanAmount = 0;
                string meterSign = "";
                string StanMemo = "";
                string FeesMemo = "";
                decimal d_DueAmount = 0;
                decimal d_temp = 0;
                decimal d_tempTotal = 0;
                // Merge-group accumulators. An empty tesStartDate2 or tesStartDegree means no
                // group is open. The first row of a group fills the start values, and every later
                // row overwrites the end values. All four are reset to "" when a group line is
                // written.
                string tesStartDate = "";
                string tesEndDate = "";
                string tesStartDate2 = "";
                string tesEndDate2 = "";
                string tesStartDegree = "";
                string tesEndDegree = "";
                string s_dateQj = "";
                long compCostsID = 0;
                long compCustsID = 0;
                long compRoomsID = 0;
                long compHandsID = 0;
                long compIncidentID = 0;
                long compLeaseContID = 0;
                long compContID = 0;
                decimal compPerStanAmount = 0;
                string compMeterSign = "";
                // Amount of the open merge group; written to je when the group closes, then reset
                // to 0.
                decimal totalLastCompAmount = 0;
                // cycTemp follows the foreach position so the row after the current one can be
                // looked up by index.
                int tempCount = dt_Fees.Rows.Count;
                int cycTemp = 0;
                foreach (System.Data.DataRow dr in dt_Fees.Rows)
                {
                    l_CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    l_CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    l_RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    l_HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    l_IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    l_LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    l_ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    d_PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    meterSign = dr["MeterSign"].ToString();
                    StanMemo = dr["StanMemo"].ToString();
                    meterSign = dr["MeterSign"].ToString();
                    FeesMemo = dr["FeesMemo"].ToString();
                    s_CostName = dr["CostName"].ToString();
                    s_FeesDueDate = dr["FeesDueDate"].ToString();
                    // Dates are kept as strings from StrDateToDate and parsed again with StrToDate
                    // wherever they are compared or formatted.
                    s_FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    s_FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // Start degree, end degree and dosage come from named values inside the
                    // StanMemo text, read with GetStanMemoValue.
                    s_StartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    s_EndDegree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    s_Dosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                    // When FeesDueDate is empty, s_dateQj is not reassigned and keeps the previous
                    // row's text.
                    if (s_FeesDueDate != "")
                    {
                        s_dateQj = AppGlobal.StrToDate(s_FeesDueDate).ToString("yyyy年MM月");
                    }
                    d_DueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    d_tempTotal += d_DueAmount;
                    d_temp = d_DueAmount;
                    // Only the value "1" turns merging on; any other value gives one output line
                    // per fee row.
                    if (strIsComb == "1")
                    {
                        // In merge mode each row is compared with the row after it. For the last
                        // row the index wraps to 0 so a row can be read, but the final row always
                        // closes its run, as does the row of a one-row table.
                        int nextCompInx = cycTemp + 1;
                        if (nextCompInx >= tempCount)
                        {
                            nextCompInx = 0;
                        }
                        System.Data.DataRow nextComp = dt_Fees.Rows[nextCompInx];
                        compCostsID = AppGlobal.StrToLong(nextComp["CostID"].ToString());
                        compCustsID = AppGlobal.StrToLong(nextComp["CustID"].ToString());
                        compRoomsID = AppGlobal.StrToLong(nextComp["RoomID"].ToString());
                        compHandsID = AppGlobal.StrToLong(nextComp["HandID"].ToString());
                        compIncidentID = AppGlobal.StrToLong(nextComp["IncidentID"].ToString());
                        compLeaseContID = AppGlobal.StrToLong(nextComp["LeaseContID"].ToString());
                        compContID = AppGlobal.StrToLong(nextComp["ContID"].ToString());
                        compPerStanAmount = AppGlobal.StrToDec(nextComp["PerStanAmount"].ToString());
                        compMeterSign = nextComp["MeterSign"].ToString();
                        tesStartDate = AppGlobal.StrDateToDate(nextComp["FeesStateDate"].ToString());
                        tesEndDate = AppGlobal.StrDateToDate(nextComp["FeesEndDate"].ToString());
                        // All nine fields must match, including MeterSign and PerStanAmount, so a
                        // change of unit price always starts a new line even for the same cost.
                        if (compCostsID == l_CostID && compCustsID == l_CustID && compRoomsID == l_RoomID && compHandsID == l_HandID && compMeterSign == meterSign && compIncidentID == l_IncidentID && compLeaseContID == l_LeaseContID && compContID == l_ContID && d_PerStanAmount == compPerStanAmount)
                        {
                            // Two rows continue a group when the next row starts on the same day
                            // this row ends or on the day after. A wrapped index of 0 never counts
                            // as continuing, so the last row closes its group. Example: a row
                            // ending on the 31st followed by one starting on the 1st of the next
                            // month, both 100, go through this branch and then the closing branch,
                            // giving one line with je 200.
                            if (nextCompInx != 0 && (AppGlobal.StrToDate(s_FeesEndDate) == AppGlobal.StrToDate(tesStartDate) || AppGlobal.StrToDate(s_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(tesStartDate)))
                            {
                                // The group start is taken only once, from its first row, while
                                // the end date, end degree and amount keep moving forward with
                                // each row.
                                if (tesStartDate2 == "")
                                {
                                    tesStartDate2 = s_FeesStateDate;
                                }
                                tesEndDate2 = s_FeesEndDate;
                                if (tesStartDegree == "")
                                {
                                    tesStartDegree = s_StartDegree;
                                }
                                tesEndDegree = s_EndDegree;
                                totalLastCompAmount += d_temp;
                            }
                            else
                            {
                                // The same key with a gap in dates, or the last row, closes the
                                // group: this row is added to it and the combined line is written.
                                if (tesStartDate2 == "")
                                {
                                    tesStartDate2 = s_FeesStateDate;
                                }
                                tesEndDate2 = s_FeesEndDate;
                                if (tesStartDegree == "")
                                {
                                    tesStartDegree = s_StartDegree;
                                }
                                tesEndDegree = s_EndDegree;
                                d_tempTotal += d_temp;
                                totalLastCompAmount += d_temp;
                                System.Data.DataRow dr_temp1 = dt_temp.NewRow();
                                dr_temp1["fymc"] = s_CostName;
                                dr_temp1["qj"] = s_dateQj;
                                if (meterSign != "")
                                {
                                    dr_temp1["qd"] = tesStartDegree;
                                    dr_temp1["zd"] = tesEndDegree;
                                    // Usage is the group's end degree minus its start degree; for
                                    // example, readings 1000 and 1200 give 200.
                                    dr_temp1["yl"] = (AppGlobal.StrToDec(tesEndDegree) - AppGlobal.StrToDec(tesStartDegree)).ToString();
                                    dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                }
                                else
                                {
                                    dr_temp1["qd"] = tesStartDate2;
                                    dr_temp1["zd"] = tesEndDate2;
                                    // When CompDateMonth is positive for the group's start and end
                                    // dates, the period shows both months as two-digit year and
                                    // month joined by "--". Otherwise it shows one month, using
                                    // the start's four-digit year and the end's month.
                                    if (AppGlobal.CompDateMonth(tesStartDate2, tesEndDate2) > 0)
                                    {
                                        dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesStartDate2).Month.ToString() + "月--" + AppGlobal.StrToDate(tesEndDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月"; ;
                                    }
                                    else
                                    {
                                        dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString() + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月";
                                    }
                                    string s_Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                    if (s_Num != "")
                                    {
                                        // A Num value from StanMemo is shown with the square-metre
                                        // sign appended; an empty Num leaves usage blank.
                                        s_Num = s_Num + "㎡";
                                        dr_temp1["yl"] = s_Num;
                                    }
                                    else
                                    {
                                        dr_temp1["yl"] = "";
                                    }
                                    dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                }
                                // je is the summed group amount, not this row's own DueAmount.
                                dr_temp1["je"] = totalLastCompAmount.ToString();
                                dt_temp.Rows.Add(dr_temp1);
                                // AcceptChanges runs after every added line, so dt_temp never
                                // holds pending row changes.
                                dt_temp.AcceptChanges();
                                // Resetting the accumulators opens a fresh group for the next row.
                                tesStartDate2 = "";
                                tesEndDate2 = "";
                                tesStartDegree = "";
                                tesEndDegree = "";
                                d_tempTotal = 0;
                                totalLastCompAmount = 0;
                            }
                        }
                        else
                        {
                            // A different key for the next row also closes the group. A one-row
                            // group gives a line whose dates, degrees and amount are this row's
                            // own.
                            if (tesStartDate2 == "")
                            {
                                tesStartDate2 = s_FeesStateDate;
                            }
                            tesEndDate2 = s_FeesEndDate;
                            if (tesStartDegree == "")
                            {
                                tesStartDegree = s_StartDegree;
                            }
                            tesEndDegree = s_EndDegree;
                            totalLastCompAmount += d_temp;
                            System.Data.DataRow dr_temp1 = dt_temp.NewRow();
                            dr_temp1["fymc"] = s_CostName;
                            // For metered lines this is the final period text; the non-metered
                            // branch below writes the same value again.
                            if (AppGlobal.CompDateMonth(tesStartDate2, tesEndDate2) > 0)
                            {
                                dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesStartDate2).Month.ToString() + "月--" + AppGlobal.StrToDate(tesEndDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月"; ;
                            }
                            else
                            {
                                dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString() + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月";
                            }

                            if (meterSign != "")
                            {
                                // Here the metered readings span the whole group, from the group
                                // start degree gathered earlier to this row's end degree.
                                dr_temp1["qd"] = tesStartDegree;
                                dr_temp1["zd"] = tesEndDegree;
                                dr_temp1["yl"] = (AppGlobal.StrToDec(tesEndDegree) - AppGlobal.StrToDec(tesStartDegree)).ToString();
                                dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                dr_temp1["qd"] = tesStartDate2;
                                dr_temp1["zd"] = tesEndDate2;
                                if (AppGlobal.CompDateMonth(tesStartDate2, tesEndDate2) > 0)
                                {
                                    dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesStartDate2).Month.ToString() + "月--" + AppGlobal.StrToDate(tesEndDate2).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月"; ;
                                }
                                else
                                {
                                    dr_temp1["qj"] = AppGlobal.StrToDate(tesStartDate2).Year.ToString() + "年" + AppGlobal.StrToDate(tesEndDate2).Month.ToString() + "月";
                                }
                                string s_Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (s_Num != "")
                                {
                                    s_Num = s_Num + "㎡";
                                    dr_temp1["yl"] = s_Num;
                                }
                                else
                                {
                                    dr_temp1["yl"] = "";
                                }
                                dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            }
                            dr_temp1["je"] = totalLastCompAmount.ToString();
                            dt_temp.Rows.Add(dr_temp1);
                            dt_temp.AcceptChanges();
                            tesStartDate2 = "";
                            tesEndDate2 = "";
                            tesStartDegree = "";
                            tesEndDegree = "";
                            d_tempTotal = 0;
                            totalLastCompAmount = 0;
                        }
                        // The comparison fields are cleared so that no value from this row is
                        // carried into the next comparison.
                        //以下列变量归0
                        compCostsID = 0;
                        compCustsID = 0;
                        compRoomsID = 0;
                        compHandsID = 0;
                        compMeterSign = "";
                        tesStartDate = "";
                        tesEndDate = "";
                    }
                    else
                    {
                        // Without merging, each fee row becomes its own line with its own
                        // DueAmount as je.
                        System.Data.DataRow dr_temp1 = dt_temp.NewRow();
                        dr_temp1["fymc"] = s_CostName;
                        // The period is taken from FeesEndDate as a two-digit year and month,
                        // falling back to FeesDueDate when the end date is empty.
                        if (s_FeesEndDate != "")
                        {
                            dr_temp1["qj"] = AppGlobal.StrToDate(s_FeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(s_FeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            dr_temp1["qj"] = AppGlobal.StrToDate(s_FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(s_FeesDueDate).Month.ToString() + "月";
                        }
                        // Metered lines show the start and end degrees, the Dosage value and the
                        // Price value from StanMemo. Other lines show the fee's start and end
                        // dates and its StanAmount.
                        if (meterSign != "")
                        {
                            dr_temp1["qd"] = s_StartDegree;
                            dr_temp1["zd"] = s_EndDegree;
                            dr_temp1["yl"] = s_Dosage;
                            dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        else
                        {
                            dr_temp1["qd"] = s_FeesStateDate;
                            dr_temp1["zd"] = s_FeesEndDate;
                            if (s_FeesEndDate != "")
                            {
                                dr_temp1["qj"] = AppGlobal.StrToDate(s_FeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(s_FeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                dr_temp1["qj"] = AppGlobal.StrToDate(s_FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(s_FeesDueDate).Month.ToString() + "月";
                            }
                            string s_Num = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (s_Num != "")
                            {
                                // For the community ID "100022" the area is left blank even when
                                // Num is present; every other community shows Num with the
                                // square-metre sign.
                                if (strCommID.ToString() != "100022")
                                {
                                    s_Num = s_Num + "㎡";
                                    dr_temp1["yl"] = s_Num;
                                }
                                else
                                {
                                    dr_temp1["yl"] = "";
                                }
                            }
                            else
                            {
                                dr_temp1["yl"] = "";
                            }
                            dr_temp1["dj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }
                        dr_temp1["je"] = d_DueAmount.ToString();
                        dt_temp.Rows.Add(dr_temp1);
                        dt_temp.AcceptChanges();
                    }
                    // Incremented at the end of every iteration, in both modes, so the next
                    // lookahead index is correct.
                    cycTemp++;
                }
            }

            #endregion

            #region 拼制实际保存数据

            if (dt_temp.Rows.Count > 0)
            {
                // Page count is the line count divided by six, rounded up. For example, 13 lines
                // give 13 / 6 + 1 = 3 pages, and 12 lines give exactly 2.
                int recordpageCou = 0;
                if (dt_temp.Rows.Count % 6 == 0)
                {
                    recordpageCou = dt_temp.Rows.Count / 6;
                }
                else
                {
                    recordpageCou = dt_temp.Rows.Count / 6 + 1;
                }
                decimal d_ysqAmount = 0;
                // The amount filter compares the charge total of all rows, so all pages of one
                // customer are stored or skipped together.
                decimal d_allAmount = 0;
                for (int r = 0; r < dt_temp.Rows.Count; r++)
                {
                    d_allAmount += AppGlobal.StrToDec(dt_temp.Rows[r]["je"].ToString());
                }
                for (int k = 0; k < recordpageCou; k++)
                {
                    int pageCou = (k + 1) * 6;
                    int m = 0;
                    System.Text.StringBuilder strRowValue = new System.Text.StringBuilder("");
                    System.Text.StringBuilder strNullValue = new System.Text.StringBuilder("");
                    decimal total = 0;
                    // Clipping pageCou keeps the last, partial page from reading past the final
                    // line.
                    if (pageCou > dt_temp.Rows.Count)
                    {
                        pageCou = dt_temp.Rows.Count;
                    }
                    strRowValue.Append("<ROW>");
                    // The yqr header is the customer name with the room sign in brackets, both
                    // taken from the first fee row and escaped for XML. Among the slot fields only
                    // fymc is escaped; the others are appended as they are.
                    strRowValue.Append("<yqr>" + System.Security.SecurityElement.Escape(dt_Fees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt_Fees.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    for (int i = k * 6; i < pageCou; i++)
                    {
                        // m numbers the slots 1 to 6 within the page, so element names such as
                        // fymc1 and je1 restart on every page.
                        m++;
                        s_field = "fymc" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + System.Security.SecurityElement.Escape(dt_temp.Rows[i]["fymc"].ToString()) + "</" + s_field + ">");
                        s_field = "fyqj" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["qj"].ToString() + "</" + s_field + ">");
                        s_field = "qd" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["qd"].ToString() + "</" + s_field + ">");
                        s_field = "zd" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["zd"].ToString() + "</" + s_field + ">");
                        s_field = "yl" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["yl"].ToString() + "</" + s_field + ">");
                        s_field = "dj" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["dj"].ToString() + "</" + s_field + ">");
                        s_field = "je" + m.ToString();
                        strRowValue.Append("<" + s_field + ">" + dt_temp.Rows[i]["je"].ToString() + "</" + s_field + ">");
                        // d_ysqAmount is declared outside the page loop and is never reset. Each
                        // page therefore sees the running total of every row printed so far, not
                        // just its own six. The bqyj/ljyj fields use this running value.
                        d_ysqAmount += AppGlobal.StrToDec(dt_temp.Rows[i]["je"].ToString());
                    }
                    if (dt_temp.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    #region 处理空值
                    // Unused slots from m+1 to 6 get empty elements, so every ROW carries all 42
                    // slot elements whatever its line count. In the 13-line example the last page
                    // fills slots 2 to 6.
                    for (int i = m + 1; i <= 6; i++)
                    {
                        s_field = "fymc" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "fyqj" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "qd" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "zd" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "yl" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "dj" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                        s_field = "je" + i.ToString();
                        strRowValue.Append("<" + s_field + "></" + s_field + ">");
                    }
                    #endregion

                    // PrecAmount from the first returned row is printed as yjje; with no row,
                    // total stays 0. The same query runs again for each page.
                    System.Data.DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dt.Rows.Count > 0)
                    {
                        total = AppGlobal.StrToDec(dt.Rows[0]["PrecAmount"].ToString());
                    }
                    // Only the last page, or the only page, carries the summary fields. These are
                    // prior arrears, the running charge total, the prepaid balance, and ljyj,
                    // the running total plus prior arrears. Earlier pages get empty elements.
                    if (recordpageCou == 1)
                    {
                        // ljyj adds prior arrears to the running total; for example, d_ysqAmount
                        // 350 and d_preWaterAmount 120 give 470.
                        decimal d_total;
                        d_total = 0;
                        d_total = d_ysqAmount + d_preWaterAmount;

                        // Decimal values are concatenated directly, so they are printed without a
                        // fixed format.
                        strRowValue.Append("<qqqf>" + d_preWaterAmount + "</qqqf>");
                        strRowValue.Append("<bqyj>" + d_ysqAmount + "</bqyj>");
                        strRowValue.Append("<yjje>" + total + "</yjje>");
                        strRowValue.Append("<ljyj>" + d_total + "</ljyj>");
                    }
                    else
                    {
                        if ((k + 1) == recordpageCou)
                        {
                            decimal d_total;
                            d_total = 0;
                            d_total = d_ysqAmount + d_preWaterAmount;

                            strRowValue.Append("<qqqf>" + d_preWaterAmount + "</qqqf>");
                            strRowValue.Append("<bqyj>" + d_ysqAmount + "</bqyj>");
                            strRowValue.Append("<yjje>" + total + "</yjje>");
                            strRowValue.Append("<ljyj>" + d_total + "</ljyj>");
                        }
                        else
                        {
                            // Earlier pages still carry the four summary elements, but empty, so
                            // every ROW has the same element set.
                            strRowValue.Append("<qqqf></qqqf>");
                            strRowValue.Append("<bqyj></bqyj>");
                            strRowValue.Append("<yjje></yjje>");
                            strRowValue.Append("<ljyj></ljyj>");
                        }
                    }
                    // rq is the server's current date in its short date format, stamped when the
                    // page is built.
                    strRowValue.Append("<rq>" + System.DateTime.Now.ToShortDateString() + "</rq>");
                    strRowValue.Append("</ROW>");

                    dt_Fees.Dispose();
                    // A page is stored only when the total of all rows meets the chosen comparison
                    // with deAmount. An empty symbol, or a symbol other than <>, >=, > or =,
                    // stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // For example, with ">" and deAmount 0, a customer whose lines total 470
                        // has every page stored, while a total of 0 stores none. A symbol outside
                        // the four cases stores nothing.
                        switch (strCompSymbol)
                        {
                            case "<>":  //不等于
                                {
                                    if (d_allAmount != deAmount)
                                    {
                                        // Each stored page passes its ROW text, the empty
                                        // strNullValue, iIsEmpty and the constant 1, together with
                                        // the same range, user, customer, room and report ID as
                                        // every other page.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strRowValue.ToString(),
                                                                                            strNullValue.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">=":  //大于等于
                                {
                                    if (d_allAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strRowValue.ToString(),
                                                                                            strNullValue.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">":  //大于
                                {
                                    if (d_allAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strRowValue.ToString(),
                                                                                            strNullValue.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case "="://等于
                                {
                                    if (d_allAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strRowValue.ToString(),
                                                                                            strNullValue.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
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
}
