/*
 * Builds printable payment-notice content for one customer and room as <ROW> text and passes each
 * notice to InsertReportPayment, but only when the notice total passes the comparison given by
 * strCompSymbol and deAmount. For strCommID "146901" or "146908" it reads unpaid fees in the
 * requested due-date window and can merge consecutive periods of the same charge into one line. It
 * collects those lines in an in-memory DataTable and prints them ten to a page, with earlier
 * arrears and the prepaid balance on the final page. Every other strCommID gets one fixed-layout
 * row that groups the period's fees, earlier arrears and late fees by substrings of CostName. Both
 * paths do all database reads through TWBusinRule and build SQL filter fragments with three local
 * helpers, so every caller-supplied value placed in a filter must pass through one of them.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Data;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {


        /// <summary>
        /// FeesStateDate and FeesEndDate bound the due dates of the fees reported. IsProperty,
        /// strCostIDs and iFeesDueDateType narrow the itemized query, strIsComb "1" turns on period
        /// merging, and strCompSymbol with deAmount decides whether a built notice is stored.
        /// Nothing is returned: output leaves only through InsertReportPayment, which receives
        /// LoginSQLConnStr and UseRepID as given. A notice with no fee lines, or one that fails the
        /// comparison, is not stored.
        /// </summary>
        public void CrePaymentRepName_Room1469(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID
                                               , string FeesStateDate, string FeesEndDate, String PrintContent, String IsProperty, String strCostIDs, string CorpName, string CommName 
                                               , string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Prepares text for a quoted SQL literal by doubling each single quote and turning
            // null into an empty string, so "ab'c" becomes "ab''c" and stays inside the quotes the
            // callers add around it.
            Func<string, string> sqlText = v => (v ?? "").Replace("'", "''");
            // Reduces a value to a whole number for unquoted SQL. Anything long.TryParse rejects,
            // including null, empty, decimal text or values outside the long range, becomes "0".
            // For example, "12a" yields "0", and the filter then matches id 0.
            Func<string, string> sqlNumber = v =>
            {
                long number;
                return long.TryParse(v, out number) ? number.ToString() : "0";
            };
            // Runs sqlNumber over each comma-separated item after trimming it, so "3, x,5" becomes
            // "3,0,5". An empty or null list gives "".
            Func<string, string> sqlNumberList = v => string.IsNullOrEmpty(v) ? "" : string.Join(",", v.Split(',').Select(x => sqlNumber(x.Trim())).ToArray());

            // Only these two strCommID values take the itemized, paged layout below; every other
            // community goes to the single-row summary in the else branch.
            if (strCommID == "146901" ||  strCommID == "146908")
            {
                // i becomes the flag argument that InsertReportPayment receives for each page.
                int i;

                string strCol;
                string strVal;
                // deSubAmount collects DebtsAmount of fees due before FeesStateDate and is added
                // to the listed lines only on the final page.
                decimal deSubAmount;
                deSubAmount = 0;

                string strSignUser;
                strSignUser = strInscribeName;

                // tb holds the notice lines, one per printed row: fymc is the cost name, qj the
                // period label, qd and zd the start and end (degrees for meters, dates otherwise),
                // yl the usage, ddj the unit price, znj the late fee and je the amount. All
                // columns are strings because their values are copied straight into the row text.
                DataTable tb;
                tb = new DataTable();
                tb.Columns.Add("fymc", typeof(System.String));
                tb.Columns.Add("qj", typeof(System.String));
                tb.Columns.Add("qd", typeof(System.String));
                tb.Columns.Add("zd", typeof(System.String));
                tb.Columns.Add("yl", typeof(System.String));
                tb.Columns.Add("ddj", typeof(System.String));
                tb.Columns.Add("znj", typeof(System.String));
                tb.Columns.Add("je", typeof(System.String));

                string strFeesSQLConn;

                // Each fragment begins with " and " so the whole string can be appended to an
                // existing condition. The fragments keep rows of this customer and room with
                // IsCharge 0, DebtsAmount above zero and IsPrec null or 0.
                strVal = " and IsCharge = 0 ";
                strVal = strVal + " and CustID = " + sqlNumber(strCustID) + " and RoomID= " + sqlNumber(strRoomID) + " ";
                strVal += " and DebtsAmount > 0 ";
                strVal += "  and isnull(IsPrec,0) = 0  ";
                // IsProperty "2" applies no IsProperty filter. Any other value filters on that
                // column as a number, so non-numeric text becomes 0.
                if (IsProperty != "2")
                {
                    strVal = strVal + " And   isnull(IsProperty,0) = " + sqlNumber(IsProperty) + " ";
                }
                // The list is only added when non-empty, because an empty "in ( )" is not valid
                // SQL.
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    strVal = strVal + " and CostID in ( " + sqlNumberList(strCostIDs) + ")";
                }

                // The date window is built on its own so that it can widen with an OR when
                // iFeesDueDateType is 2. In that case a row matches when either AccountsDueDate or
                // NewAccountsDuedate falls inside the window. BETWEEN includes both end dates.
                strCol = "AccountsDueDate between '" + sqlText(FeesStateDate) + "' and '" + sqlText(FeesEndDate) + "'";
                if (iFeesDueDateType == 2)
                {
                    strCol = strCol + " or NewAccountsDuedate between '" + sqlText(FeesStateDate) + "' and '" + sqlText(FeesEndDate) + "' ";
                }

                // The parentheses keep the OR inside the window test. Without them, a row matching
                // only NewAccountsDuedate would skip the customer, room and cost conditions.
                strVal = strVal + " and (" + strCol + ")";
                DataTable dtFees;
                
                DataTable dtFeesForm;

                TWBusinRule objHSPR_Contribu = new TWBusinRule(LoginSQLConnStr);
                // The merge logic compares each row only with the row that follows it in dtFees,
                // so periods merge only when the query returns them next to each other.
                dtFees = objHSPR_Contribu.HSPR_ContributionsFeesWithLateFee_Filter(strVal);


                //查出房屋的交费情况
                if (dtFees.Rows.Count > 0)
                {
                    string strFeesName;     //费用大类名称
                    string strDueDate;      //应缴日期

                    string strFeesStateDate;    //费用开始日期
                    string strFeesEndDate;  //费用结束日期


                    long lngCostID;         //费用ID
                    long lngCustID;         //客户ID
                    long lngRoomID;         //房屋ID

                    long lngHandID;         //手填ID
                    long lngIncidentID;     //事件ID
                    long lngLeaseContID;    //出租合同ID
                    long lngContID;         //物业合同ID

                    long lngHistCostID;     //费用ID
                    long lngHistCustID;     //客户ID
                    long lngHistRoomID;     //房屋ID

                    long lngHistHandID;     //手填ID
                    long lngHistIncidentID; //事件ID
                    long lngHistLeaseContID;//出租合同ID
                    long lngHistContID;     //物业合同ID


                    string strMeterSign;
                    string strHistMeterSign;

                    decimal deStanAmount;
                    decimal deHistStanAmount;

                    string strStanMemo;     //标准备忘

                    string strMaxDegree;        //期末度数
                    string strMinDegree;        //期初度数

                    string strDosage;           //数量

                    string strDueMonth = "";        //应缴月份
                    string strBegin = "";           //合并后的开始日期
                    string strEnd = "";             //合并后的结束日期
                    string strBeginDegree = "";     //合并后的期初度数
                    string strEndDegree = "";       //合并后的期末度数
                    decimal deCombLateFeeAmount = 0;    //合并后的滞纳金
                    decimal deCombAmount = 0;       //合并后的金额

                    string strHistBegin;            //下一条记录的开始日期

                    decimal deDueAmount;       //应缴金额
                    decimal deLateFeeAmount;   //滞纳金

                    decimal deTempAmount;

                    int intCount;
                    intCount = dtFees.Rows.Count;
                    int intCurFeeType;
                    intCurFeeType = 0;
                    // A single fee row has nothing to merge with, so the one-line-per-fee layout
                    // is used whatever the caller passed in strIsComb.
                    if (dtFees.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }

                    // strBegin, strEnd, strBeginDegree, strEndDegree, deCombLateFeeAmount and
                    // deCombAmount carry an open merge group from one row to the next. Each branch
                    // that writes a line to tb resets them, while the branches that only
                    // accumulate leave them for the next row.
                    foreach (DataRow dr in dtFees.Rows)
                    {
                        
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                        lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                        lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                        lngIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                        lngLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                        lngContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                        deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                        strMeterSign = dr["MeterSign"].ToString();

                        strStanMemo = dr["StanMemo"].ToString();

                        strFeesName = dr["CostName"].ToString();
                        strDueDate = dr["FeesDueDate"].ToString();
                        strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                        strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                        // Meter degrees and usage are read from the StanMemo text by key through
                        // AppGlobal.GetStanMemoValue rather than from their own columns. They stay
                        // strings and are printed as returned.
                        strMinDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        strMaxDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                        // strDueMonth is declared outside the loop, so a row with an empty
                        // FeesDueDate keeps the label set by an earlier row.
                        if (strDueDate != "")
                        {
                            strDueMonth = AppGlobal.StrToDate(strDueDate).ToString("yyyy年MM月");
                        }

                        deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                        deLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                        deTempAmount = deDueAmount;

                        // In merge mode a row joins the following row's group when every
                        // identifying field matches. The group is written out as one line when the
                        // chain breaks.
                        if (strIsComb == "1")
                        {
                            // The index wraps to 0 on the last row, but the final row never
                            // merges with the first row, so its totals are always written out.
                            int jj = intCurFeeType + 1;
                            if (jj >= intCount)
                            {
                                jj = 0;
                            }
                            DataRow dr2 = dtFees.Rows[jj];

                            lngHistCostID = AppGlobal.StrToLong(dr2["CostID"].ToString());
                            lngHistCustID = AppGlobal.StrToLong(dr2["CustID"].ToString());
                            lngHistRoomID = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                            lngHistHandID = AppGlobal.StrToLong(dr2["HandID"].ToString());
                            lngHistIncidentID = AppGlobal.StrToLong(dr2["IncidentID"].ToString());
                            lngHistLeaseContID = AppGlobal.StrToLong(dr2["LeaseContID"].ToString());
                            lngHistContID = AppGlobal.StrToLong(dr2["ContID"].ToString());

                            deHistStanAmount = AppGlobal.StrToDec(dr2["PerStanAmount"].ToString());
                            strHistMeterSign = dr2["MeterSign"].ToString();
                            strHistBegin = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());



                            // Nine values must match: CostID, CustID, RoomID, HandID, IncidentID,
                            // LeaseContID, ContID, MeterSign and PerStanAmount. PerStanAmount is
                            // compared as a decimal, so 1.50 equals 1.5. The index test sends the
                            // last row to the flush branch further down.
                            if (intCurFeeType + 1 < intCount && lngHistCostID == lngCostID && lngHistCustID == lngCustID && lngHistRoomID == lngRoomID && lngHistHandID == lngHandID && strHistMeterSign == strMeterSign &&
                                lngHistIncidentID == lngIncidentID && lngHistLeaseContID == lngLeaseContID && lngHistContID == lngContID && deStanAmount == deHistStanAmount)
                            {
                                // The meter and non-meter branches below take the same
                                // accumulate-or-flush steps; they differ only in the columns the
                                // written line fills.
                                if (strMeterSign == "")
                                {
                                    // Two periods count as contiguous when this row ends on the
                                    // day the next one begins, or on the day before it. For
                                    // example, an end on the 31st and a next start on the 1st of
                                    // the following month qualify. The row is then folded into the
                                    // group and nothing is written yet.
                                    if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strHistBegin) || (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strHistBegin)))
                                    {
                                        //取最小开始时间
                                        if (strBegin == "")
                                        {
                                            // The first row of a group fixes the start date and
                                            // start degree; later rows only move the end date and
                                            // end degree forward.
                                            strBegin = strFeesStateDate;
                                        }

                                        strEnd = strFeesEndDate;

                                        if (strBeginDegree == "")
                                        {
                                            strBeginDegree = strMinDegree;
                                        }

                                        strEndDegree = strMaxDegree;
                                        deCombLateFeeAmount += deLateFeeAmount;
                                        // deTempAmount holds DueAmount, so the merged je sums
                                        // DueAmount while znj sums LateFeeAmount separately.
                                        deCombAmount += deTempAmount;
                                    }
                                    else
                                    {
                                        //取最小开始时间
                                        if (strBegin == "")
                                        {
                                            strBegin = strFeesStateDate;
                                        }

                                        strEnd = strFeesEndDate;

                                        if (strBeginDegree == "")
                                        {
                                            strBeginDegree = strMinDegree;
                                        }

                                        strEndDegree = strMaxDegree;
                                        deCombLateFeeAmount += deLateFeeAmount;
                                        deCombAmount += deTempAmount;

                                        // A gap before the next period closes the group: this row
                                        // is folded in first, then one tb line covers the whole
                                        // group. For example, rows with DueAmount 100 and late fee
                                        // 5, then DueAmount 120 and late fee 0, give je 220 and
                                        // znj 5.
                                        DataRow tbrow = tb.NewRow();
                                        tbrow["fymc"] = strFeesName;
                                        tbrow["qj"] = strDueMonth;
                                        if (strMeterSign != "")
                                        {
                                            tbrow["qd"] = strBeginDegree;
                                            tbrow["zd"] = strEndDegree;
                                            // Usage is the group's end degree minus its start
                                            // degree, both parsed with AppGlobal.StrToDec; for
                                            // example, 1200 to 1350 gives 150.
                                            tbrow["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strBeginDegree)).ToString();
                                            tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            tbrow["qd"] = strBegin;

                                            tbrow["zd"] = strEnd;

                                            // strCorpID "1241" gets a four-digit year in qj and
                                            // all others a two-digit one. A group that spans
                                            // months prints as start-end, such as "YY.1-YY.3" for
                                            // months 1 to 3. Otherwise it prints one year.month
                                            // value built from strBegin's year and strEnd's month.
                                            if (strCorpID != "1241")
                                            {
                                                if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                                {
                                                    // Substring(2, 2) takes the last two digits of a
                                                    // four-digit year.
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                                else
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                                else
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                            }

                                            // Num from StanMemo becomes yl with a ㎡ suffix. For
                                            // strCommID "100022" yl is blanked instead, and when
                                            // Num is empty yl is not set in this branch.
                                            String strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strNum += "㎡";
                                                    tbrow["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    tbrow["yl"] = "";
                                                }
                                            }
                                            // Non-meter lines take their unit price from the
                                            // StanMemo StanAmount key; meter lines use its Price
                                            // key.
                                            tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        tbrow["znj"] = deCombLateFeeAmount.ToString();
                                        tbrow["je"] = deCombAmount.ToString();
                                        tb.Rows.Add(tbrow);
                                        tb.AcceptChanges();

                                        //重置变量
                                        strBegin = "";
                                        // Clearing the group state here makes the next row open a
                                        // new group.
                                        strEnd = "";
                                        strBeginDegree = "";
                                        strEndDegree = "";
                                        deCombLateFeeAmount = 0;
                                        deCombAmount = 0;
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strHistBegin) || (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strHistBegin)))
                                    {
                                        //取最小开始时间
                                        if (strBegin == "")
                                        {
                                            strBegin = strFeesStateDate;
                                        }
                                        strEnd = strFeesEndDate;

                                        if (strBeginDegree == "")
                                        {
                                            strBeginDegree = strMinDegree;
                                        }

                                        strEndDegree = strMaxDegree;
                                        deCombLateFeeAmount += deLateFeeAmount;
                                        deCombAmount += deTempAmount;
                                    }
                                    else
                                    {
                                        //取最小开始时间
                                        if (strBegin == "")
                                        {
                                            strBegin = strFeesStateDate;
                                        }
                                        strEnd = strFeesEndDate;

                                        if (strBeginDegree == "")
                                        {
                                            strBeginDegree = strMinDegree;
                                        }
                                        strEndDegree = strMaxDegree;
                                        deCombLateFeeAmount += deLateFeeAmount;
                                        deCombAmount += deTempAmount;

                                        DataRow tbrow = tb.NewRow();
                                        tbrow["fymc"] = strFeesName;
                                        tbrow["qj"] = strDueMonth;
                                        if (strMeterSign != "")
                                        {
                                            // Meter lines show the group's first and last degree,
                                            // and take their price from the StanMemo Price key.
                                            tbrow["qd"] = strBeginDegree;
                                            tbrow["zd"] = strEndDegree;
                                            tbrow["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strBeginDegree)).ToString();
                                            tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            tbrow["qd"] = strBegin;

                                            tbrow["zd"] = strEnd;
                                            if (strCorpID != "1241")
                                            {
                                                if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                                else
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                                else
                                                {
                                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                                }
                                            }
                                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strNum += "㎡";
                                                    tbrow["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    tbrow["yl"] = "";
                                                }

                                            }
                                            tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }
                                        tbrow["znj"] = deCombLateFeeAmount.ToString();
                                        tbrow["je"] = deCombAmount.ToString();
                                        tb.Rows.Add(tbrow);
                                        tb.AcceptChanges();
                                        //重置变量
                                        strBegin = "";
                                        strEnd = "";
                                        strBeginDegree = "";
                                        strEndDegree = "";
                                        deCombLateFeeAmount = 0;
                                        deCombAmount = 0;
                                    }
                                }

                                
                            }
                            else
                            {
                                //取最小开始时间
                                if (strBegin == "")
                                {
                                    strBegin = strFeesStateDate;
                                }
                                // This flush branch runs when the next row differs in any key, and
                                // always for the last row. Any open group closes with this row.
                                // For example, contiguous matching rows A then B print as one line
                                // whose qd is A's start and whose zd is B's end.
                                strEnd = strFeesEndDate;

                                deCombLateFeeAmount += deLateFeeAmount;
                                deCombAmount += deTempAmount;

                                if (strBeginDegree == "")
                                {
                                    strBeginDegree = strMinDegree;
                                }
                                strEndDegree = strMaxDegree;

                                DataRow tbrow = tb.NewRow();
                                tbrow["fymc"] = strFeesName;

                                // This two-digit label is kept for meter lines, and the non-meter
                                // branch below overwrites qj with the strCorpID-dependent format.
                                // Unlike the merging branches, this branch never uses strDueMonth
                                // for qj.
                                if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                {
                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                }
                                else
                                {
                                    tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                }
  
                                if (strMeterSign != "")
                                {
                                    tbrow["qd"] = strBeginDegree;
                                    tbrow["zd"] = strEndDegree;
                                    tbrow["yl"] = (AppGlobal.StrToDec(strEndDegree) - AppGlobal.StrToDec(strBeginDegree)).ToString();
                                    tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    tbrow["qd"] = strBegin;
                                    tbrow["zd"] = strEnd;
                                    if (strCorpID != "1241")
                                    {
                                        if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                        {
                                            tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                        }
                                        else
                                        {
                                            tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (AppGlobal.CompDateMonth(strBegin, strEnd) > 0)
                                        {
                                            tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strBegin).Month.ToString() + "-" + AppGlobal.StrToDate(strEnd).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                        }
                                        else
                                        {
                                            tbrow["qj"] = AppGlobal.StrToDate(strBegin).Year.ToString() + "." + AppGlobal.StrToDate(strEnd).Month.ToString();
                                        }
                                    }

                                    String strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strNum != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strNum += "㎡";
                                            tbrow["yl"] = strNum;
                                        }
                                        else
                                        {
                                            tbrow["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // In this branch yl is always assigned, blank when
                                        // StanMemo has no Num.
                                        tbrow["yl"] = "";
                                    }
                                    tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                tbrow["znj"] = deCombLateFeeAmount.ToString();
                                tbrow["je"] = deCombAmount.ToString();
                                tb.Rows.Add(tbrow);
                                tb.AcceptChanges();

                                //重置变量
                                strBegin = "";
                                strEnd = "";
                                strBeginDegree = "";
                                strEndDegree = "";
                                deCombLateFeeAmount = 0;
                                deCombAmount = 0;
                            }
                        }
                        else
                        {
                            // Without merging, each fee row becomes exactly one line. qj is the
                            // YY年M月 label of the period end, or of FeesDueDate when FeesEndDate is
                            // empty.
                            DataRow tbrow = tb.NewRow();
                            tbrow["fymc"] = strFeesName;
                            if (strFeesEndDate != "")
                            {
                                string a = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2);
                                tbrow["qj"] = a + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                string a = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2);
                                tbrow["qj"] = a + "年" + AppGlobal.StrToDate(strDueDate).Month.ToString() + "月";
                            }

                            if (strMeterSign != "")
                            {
                                tbrow["qd"] = strMinDegree;
                                tbrow["zd"] = strMaxDegree;
                                // Usage here is the Dosage value from StanMemo, not the end degree
                                // minus the start degree used in merge mode.
                                tbrow["yl"] = strDosage;
                                tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                tbrow["qd"] = strFeesStateDate;
                                tbrow["zd"] = strFeesEndDate;
                                if (strFeesEndDate != "")
                                {
                                    string a = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2);
                                    tbrow["qj"] = a + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                                }
                                else
                                {
                                    string a = AppGlobal.StrToDate(strDueDate).Year.ToString().Substring(2, 2);
                                    tbrow["qj"] = a + "年" + AppGlobal.StrToDate(strDueDate).Month.ToString() + "月";
                                }

                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum += "㎡";
                                        tbrow["yl"] = strNum;
                                    }
                                    else
                                    {
                                        tbrow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    tbrow["yl"] = "";
                                }
                                tbrow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            // Non-merged lines take this row's own LateFeeAmount and DueAmount
                            // directly.
                            tbrow["znj"] = deLateFeeAmount.ToString();
                            tbrow["je"] = deDueAmount.ToString();
                            tb.Rows.Add(tbrow);
                            tb.AcceptChanges();
                        }

                        // intCurFeeType advances once per row whichever branch ran, so it equals
                        // the index of the current row when the next-row lookup reads it.
                        intCurFeeType += 1;
                    }
                }

                //前期欠费
                strFeesSQLConn = " and IsCharge = 0 ";
                // A second query collects debts due before FeesStateDate for the same customer and
                // room, without the IsProperty or cost filters. Its DebtsAmount total becomes
                // deSubAmount.
                strFeesSQLConn = strFeesSQLConn + " and CustID = " + sqlNumber(strCustID) + " and RoomID= " + sqlNumber(strRoomID) + " ";

                strFeesSQLConn += " and DebtsAmount > 0 ";

                strFeesSQLConn = strFeesSQLConn + " and AccountsDueDate < '" + sqlText(FeesStateDate) + "' ";

                strFeesSQLConn += "  and isnull(IsPrec,0) = 0  ";

                DBComTables.Charges.TbHSPRFees objFeesForm = new DBComTables.Charges.TbHSPRFees();
                objFeesForm.SQLEx = strFeesSQLConn;
                // The filter is carried in the SQLEx property of the TbHSPRFees object that is
                // passed by ref.
                dtFeesForm = objHSPR_Contribu.HSPR_Fees_Base_Filter(ref objFeesForm);

                if (dtFeesForm.Rows.Count > 0)
                {
                    for (int ff = 0; ff < dtFeesForm.Rows.Count; ff++)
                    {
                        deSubAmount += AppGlobal.StrToDec(dtFeesForm.Rows[ff]["DebtsAmount"].ToString());
                    }
                }


                // With no lines, nothing is printed or stored, even when earlier arrears exist.
                if (tb.Rows.Count > 0)
                {
                    int intPage= 0;
                    // Pages hold ten lines each, rounding up: 23 lines give 23 / 10 + 1 = 3 pages,
                    // and 20 lines give exactly 2.
                    if (tb.Rows.Count % 10 == 0)
                    {
                        intPage = tb.Rows.Count / 10;
                    }
                    else
                    {
                        intPage = tb.Rows.Count / 10 + 1;
                    }

                    // curAmount is declared outside the page loop, so it runs as a total across
                    // pages. The amount printed on the last page therefore covers every line up
                    // to and including that page.
                    decimal curAmount;
                    curAmount = 0;

                    // The whole notice's total, used by every page's comparison.
                    decimal deNoticeAmount = 0;
                    foreach (DataRow drTotal in tb.Rows)
                    {
                        // Each line adds its je plus its znj; for example, lines of 220 + 5 and 80
                        // + 0 give 305.
                        deNoticeAmount += AppGlobal.StrToDec(drTotal["je"].ToString()) + AppGlobal.StrToDec(drTotal["znj"].ToString());
                    }

                    for (int cc = 0; cc < intPage; cc++)
                    {
                        int intRow;
                        // intRow is the exclusive end index for this page, capped at the line
                        // count. With 23 lines, page cc = 2 runs r from 20 to 22 and then pads
                        // slots 4 to 10.
                        intRow = (cc + 1) * 10;
                        int intShowRow;
                        intShowRow = 0;

                        StringBuilder sb;
                        StringBuilder sb_reverse;
                        sb = new StringBuilder("");
                        sb_reverse = new StringBuilder("");

                        decimal deSubPayAmount;
                        deSubPayAmount = 0;

                        if (intRow > tb.Rows.Count)
                        {
                            intRow = tb.Rows.Count;
                        }

                        sb.Append("<ROW>");
                        // The addressee header reads RoomSign, and in the default case CustName,
                        // from the first dtFees row. tb only has lines when dtFees had rows, so
                        // index 0 exists here. Substring(0, 4) needs strCommID to be at least four
                        // characters long.
                        if (strCommID.ToString().Substring(0, 4) == "1295")
                        {
                            sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                        }
                        else
                        {
                            if (strCommID == "128001" || strCommID == "119601")
                            {
                                sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                            }
                            else if (strCommID == "126201")
                            {
                                // This variant adds the first character of RoomSign after the
                                // bracket, which needs RoomSign to be non-empty.
                                sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                            }
                            else
                            {
                                sb.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
                            }
                        }                        

                        // fyqj shows the requested window as full dates, except for strCommID
                        // "120502", where it is empty.
                        if (strCommID == "120502")
                        {
                            sb.Append("<fyqj></fyqj>");
                        }
                        else
                        {
                            sb.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        }

                        for (int r = cc * (10); r < intRow; r++)
                        {
                            intShowRow += 1;

                            // Slot tags are numbered per page from 1, such as fymc1 to fymc10. The
                            // ddj column is written under the tag dj.
                            strCol = "fymc" + intShowRow.ToString();
                            strVal = tb.Rows[r]["fymc"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "qj" + intShowRow.ToString();
                            strVal = tb.Rows[r]["qj"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "qd" + intShowRow.ToString();
                            strVal = tb.Rows[r]["qd"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "zd" + intShowRow.ToString();
                            strVal = tb.Rows[r]["zd"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "yl" + intShowRow.ToString();
                            strVal = tb.Rows[r]["yl"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "dj" + intShowRow.ToString();
                            strVal = tb.Rows[r]["ddj"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "znj" + intShowRow.ToString();
                            strVal = tb.Rows[r]["znj"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "je" + intShowRow.ToString();
                            strVal = tb.Rows[r]["je"].ToString();
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            curAmount = curAmount + AppGlobal.StrToDec(tb.Rows[r]["je"].ToString()) + AppGlobal.StrToDec(tb.Rows[r]["znj"].ToString());
                        }

                        if (tb.Rows.Count > 0)
                        {
                            // i is the flag passed to InsertReportPayment. Inside this block tb
                            // always has rows, so every page is stored with 0.
                            i = 0;
                        }
                        else
                        {
                            i = 1;
                        }

                        // Padding the unused slots up to ten gives every page the same set of
                        // tags, including a short last page.
                        for (int r = intShowRow + 1; r <= 10; r++)
                        {
                            strCol = "fymc" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "qj" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "qd" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "zd" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "yl" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "dj" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "znj" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");

                            strCol = "je" + r.ToString();
                            strVal = "";
                            sb.Append("<" + strCol + ">" + strVal + "</" + strCol + ">");
                        }

                        DataTable tbPayment = null;
                        // strCorpID "1213" reads the prepaid balance through the IsPrec variant.
                        // Both calls are keyed on community and customer, not room. Only the first
                        // row's PrecAmount is used, and it stays 0 when no row comes back.
                        if (strCorpID != "1213")
                        {
                            tbPayment = objHSPR_Contribu.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        }
                        else
                        {
                            tbPayment = objHSPR_Contribu.HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);                            
                        }

                        if (tbPayment.Rows.Count > 0)
                        {
                            deSubPayAmount = AppGlobal.StrToDec(tbPayment.Rows[0]["PrecAmount"].ToString());
                        }

                        // Totals appear on the only page, or on the last of several pages. Earlier
                        // pages leave the total tags empty and show strSignUser without CorpName
                        // in xqmc.
                        if (intPage == 1)
                        {
                            decimal allAmount;
                            allAmount = 0;

                            // allAmount adds earlier arrears to the running line total: 220 in
                            // lines plus 50 in arrears gives ljyj 270. bcyjdx receives the same
                            // numeric text as bcyj.
                            allAmount = curAmount + deSubAmount;
                            sb.Append("<bcyj>" + curAmount + "</bcyj>");
                            sb.Append("<bcyjdx>" + curAmount + "</bcyjdx>");
                            sb.Append("<qqqf>" + deSubAmount + "</qqqf>");
                            sb.Append("<ljyj>" + allAmount.ToString() + "</ljyj>");
                            sb.Append("<yjye>" + deSubPayAmount + "</yjye>");
                            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sb.Append("<xqmc>" + CorpName + " " + strSignUser + "</xqmc>");
                            sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            //多页时最后一页显示欠款金额
                            if (cc + 1 == intPage)
                            {
                                decimal allAmount;
                                allAmount = 0;

                                allAmount = curAmount + deSubAmount;
                                sb.Append("<bcyj>" + curAmount + "</bcyj>");
                                sb.Append("<bcyjdx>" + curAmount + "</bcyjdx>");
                                sb.Append("<qqqf>" + deSubAmount + "</qqqf>");
                                sb.Append("<ljyj>" + allAmount.ToString() + "</ljyj>");
                                sb.Append("<yjye>" + deSubPayAmount + "</yjye>");
                                sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sb.Append("<xqmc>" + CorpName + " " + strSignUser + "</xqmc>");
                                sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                sb.Append("<bcyj></bcyj>");
                                sb.Append("<bcyjdx></bcyjdx>");
                                sb.Append("<qqqf></qqqf>");
                                sb.Append("<ljyj></ljyj>");
                                sb.Append("<yjye></yjye>");
                                sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sb.Append("<xqmc>" + strSignUser + "</xqmc>");
                                sb.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }

                        sb.Append("</ROW>");

                        dtFees.Dispose();

                        // deAmount is a decimal, so its ToString is never empty and the test
                        // depends on strCompSymbol. An empty symbol, or one outside the four cases
                        // below, stores no page.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // Each page is checked against the total of the whole notice, so
                            // all pages of one notice are stored or left out together.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deNoticeAmount != deAmount)
                                    {
                                        // sb_reverse is never appended to, so it is passed empty,
                                        // and the 1 after i is passed the same for every stored
                                        // notice.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), i, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deNoticeAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), i, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deNoticeAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), i, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deNoticeAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), i, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }
                        }                    
                    }
                }
            }
            else
            {
            // intExists ends as 0 when either query finds rows and as 1 otherwise. Only 0 leads to
            // storage, and the value is passed as the flag argument.
            int intExists;
            intExists = 0;

            int intBuildSNum;   //楼宇序号
            string strCustName; //客户名称
            string strRoomSign; //房屋标识
            intBuildSNum = 0;
            strCustName = "";
            strRoomSign = "";

            TWBusinRule objFees = new TWBusinRule(LoginSQLConnStr);

            //客户与房屋信息
            DBComTables.House.TbHSPRCustomerLive objCustLive = new DBComTables.House.TbHSPRCustomerLive();
            // Customer name, room sign and building number come from the first matching row. With
            // no match they stay empty and 0, and since 0 is not 9, 11 or 12, the "146906" price
            // columns stay enabled.
            objCustLive.SQLEx = " and CustID = " + sqlNumber(strCustID) + " and RoomID = " + sqlNumber(strRoomID) + " ";
            DataTable tbCustLive = objFees.HSPR_CustomerLive_Base_Filter(ref objCustLive);

            if (tbCustLive.Rows.Count > 0)
            {
                DataRow drCustLive = tbCustLive.Rows[0];
                strCustName = drCustLive["CustName"].ToString();
                strRoomSign = drCustLive["RoomSign"].ToString();
                intBuildSNum = AppGlobal.StrToInt(drCustLive["BuildSNum"].ToString());
            }

            StringBuilder sb;
            StringBuilder sb_reverse; 

            sb = new StringBuilder("");
            sb_reverse = new StringBuilder("");

            sb.Append("<ROW>");
            sb.Append("<xq>" + System.Security.SecurityElement.Escape(CommName) + "交费通知单</xq>");
            // For strCommID "146906" the heading leaves out the customer name.
            if (strCommID == "146906")
            {
                sb.Append("<dybh>房屋编号:" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");
            }
            else
            {
                sb.Append("<dybh>房屋编号:" + System.Security.SecurityElement.Escape(strRoomSign) + "(" + System.Security.SecurityElement.Escape(strCustName) + ")" + "</dybh>");
            }

            sb.Append("<xmmc>" + System.Security.SecurityElement.Escape(CommName) + "管理处</xmmc>");

            // The date is the server's current local date, written as year年month月day日 without zero
            // padding.
            sb.Append("<rq>日期:" + System.DateTime.Now.Year.ToString() + "年" + System.DateTime.Now.Month.ToString() + "月" + System.DateTime.Now.Day.ToString() + "日</rq>");

            sb.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

            // These are per-group totals for the requested window. Rows are placed in groups below
            // by substrings of CostName.
            decimal deWuyeAmount = 0;
            decimal deCarAmount = 0;
            decimal deWater2Amount = 0;
            decimal deEle2Amount = 0;
            decimal deEle1Amount = 0;
            decimal deSubAmount = 0;
            string strFeesStateDate = "";
            string strFeesEndDate = "";

            sb.Append("<djmc></djmc>");
            sb.Append("<xjmc></xjmc>");

            // Zero placeholders come first so that each tag is present even without a matching
            // row. A matching row later appends another element with the same tag name, so such a
            // tag can appear twice in the output.
            sb.Append("<fy1qf>0</fy1qf>");
            sb.Append("<fy2qf>0</fy2qf>");
            sb.Append("<fy3qf>0</fy3qf>");
            sb.Append("<fy4qf>0</fy4qf>");
            sb.Append("<fy5qf>0</fy5qf>");

            sb.Append("<sf1qd>0</sf1qd>");//水度
            sb.Append("<sf1zd>0</sf1zd>");//水度
            sb.Append("<sf1bb>0</sf1bb>");//水度
            sb.Append("<sf1yl>0</sf1yl>");//水度
            sb.Append("<sf1dj></sf1dj>");//水度
            sb.Append("<sf1je></sf1je>");//水度
            sb.Append("<sf2qd>0</sf2qd>");//水度
            sb.Append("<sf2zd>0</sf2zd>");//水度
            sb.Append("<sf2bb>0</sf2bb>");//水度
            sb.Append("<sf2yl>0</sf2yl>");//水度
            sb.Append("<sf2dj></sf2dj>");//水度
            sb.Append("<sf2je></sf2je>");//水度
            sb.Append("<df1qd>0</df1qd>");//电度
            sb.Append("<df1zd>0</df1zd>");//电度
            sb.Append("<df1bb>0</df1bb>");//电度
            sb.Append("<df1yl>0</df1yl>");//电度
            sb.Append("<df1dj></df1dj>");//电度
            sb.Append("<df1je></df1je>");//电度
            sb.Append("<df2qd>0</df2qd>");//电度
            sb.Append("<df2zd>0</df2zd>");//电度
            sb.Append("<df2bb>0</df2bb>");//电度
            sb.Append("<df2yl>0</df2yl>");//电度
            sb.Append("<df2dj></df2dj>");//电度
            sb.Append("<df2je></df2je>");//电度

            // The unit-price and subtotal headings, and later the meter price and amount values,
            // appear only for strCommID "146906" outside building numbers 9, 11 and 12.
            if (strCommID == "146906" && intBuildSNum != 9 && intBuildSNum != 11 && intBuildSNum != 12)
            {
                sb.Append("<djmc>单价</djmc>");
                sb.Append("<xjmc>小计</xjmc>");
            }

            DataTable tbMeter;

            // HSPR_Fees_MeterFilter selects rows by community, customer, room and the requested
            // window. Each row supplies DebtsAmount and CostName, and meter rows also supply
            // MeterSign, degrees, Dosage, Price, Amount and list dates.
            tbMeter = objFees.HSPR_Fees_MeterFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), FeesStateDate, FeesEndDate);
            if (tbMeter.Rows.Count > 0)
            {
                foreach (DataRow dr in tbMeter.Rows)
                {
                    decimal deCharge;
                    deCharge = 0;
                    deCharge = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                    // deSubAmount counts each row once, but the substring tests below are
                    // independent ifs. A CostName containing two of the keywords adds the row to
                    // both groups, so the group totals can add up to more than deSubAmount.
                    deSubAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                    if (dr["CostName"].ToString().IndexOf("物业") > -1)
                    {
                        deWuyeAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        sb.Append("<fy1qf>" + deCharge + "</fy1qf>");
                    }

                    if (dr["CostName"].ToString().IndexOf("车位") > -1)
                    {
                        deCarAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        sb.Append("<fy2qf>" + deCharge + "</fy2qf>");
                    }

                    if (dr["CostName"].ToString().IndexOf("水费") > -1)
                    {
                        deWater2Amount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        // Water rows are split by MeterSign "1001" and "1002"; any other sign
                        // still adds to deWater2Amount but writes no meter tags.
                        if (dr["MeterSign"].ToString() == "1001")
                        {
                            sb.Append("<sf1qd>" + dr["MinDegree"].ToString() + "</sf1qd>");
                            sb.Append("<sf1zd>" + dr["MaxDegree"].ToString() + "</sf1zd>");
                            sb.Append("<sf1bb>" + dr["Dosage"].ToString() + "</sf1bb>");
                            sb.Append("<sf1yl>" + dr["Dosage"].ToString() + "</sf1yl>");
                            sb.Append("<fy3qf>" + deCharge + "</fy3qf>");
                            // The reading-date line cbrq comes only from "1001" water rows, using
                            // their MinListDate and MaxListDate.
                            strFeesStateDate = dr["MinListDate"].ToString();
                            strFeesEndDate = dr["MaxListDate"].ToString();
                            sb.Append("<cbrq>抄表日期从:" + AppGlobal.StrToDate(strFeesStateDate).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(strFeesEndDate).ToString("yyyy-MM-dd") + "</cbrq>");
                            if (strCommID == "146906" && intBuildSNum != 9 && intBuildSNum != 11 && intBuildSNum != 12)
                            {
                                sb.Append("<sf1dj>" + dr["Price"].ToString() + "</sf1dj>");
                                sb.Append("<sf1je>" + dr["Amount"].ToString() + "</sf1je>");
                            }
                        }
                        if (dr["MeterSign"].ToString() == "1002")
                        {
                            sb.Append("<sf2qd>" + dr["MinDegree"].ToString() + "</sf2qd>");
                            sb.Append("<sf2zd>" + dr["MaxDegree"].ToString() + "</sf2zd>");
                            sb.Append("<sf2bb>" + dr["Dosage"].ToString() + "</sf2bb>");
                            sb.Append("<sf2yl>" + dr["Dosage"].ToString() + "</sf2yl>");
                            // fy3qf here takes the running water total deWater2Amount rather than
                            // this row's deCharge, so it includes every water row seen so far.
                            sb.Append("<fy3qf>" + deWater2Amount + "</fy3qf>");
                            if (strCommID == "146906" && intBuildSNum != 9 && intBuildSNum != 11 && intBuildSNum != 12)
                            {
                                sb.Append("<sf2dj>" + dr["Price"].ToString() + "</sf2dj>");
                                sb.Append("<sf2je>" + dr["Amount"].ToString() + "</sf2je>");
                            }
                        }
                    }

                    if (dr["CostName"].ToString().IndexOf("电费") > -1)
                    {
                        deEle2Amount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        // Electricity rows are split by MeterSign "2001" and "2002" in the same
                        // way as water, and the "2002" branch writes the running deEle2Amount to
                        // fy4qf.
                        if (dr["MeterSign"].ToString() == "2001")
                        {
                            sb.Append("<df1qd>" + dr["MinDegree"].ToString() + "</df1qd>");
                            sb.Append("<df1zd>" + dr["MaxDegree"].ToString() + "</df1zd>");
                            sb.Append("<df1bb>" + dr["Dosage"].ToString() + "</df1bb>");
                            sb.Append("<df1yl>" + dr["Dosage"].ToString() + "</df1yl>");
                            sb.Append("<fy4qf>" + deCharge + "</fy4qf>");
                            if (strCommID == "146906" && intBuildSNum != 9 && intBuildSNum != 11 && intBuildSNum != 12)
                            {
                                sb.Append("<df1dj>" + dr["Price"].ToString() + "</df1dj>");
                                sb.Append("<df1je>" + dr["Amount"].ToString() + "</df1je>");
                            }
                        }
                        if (dr["MeterSign"].ToString() == "2002")
                        {
                            sb.Append("<df2qd>" + dr["MinDegree"].ToString() + "</df2qd>");
                            sb.Append("<df2zd>" + dr["MaxDegree"].ToString() + "</df2zd>");
                            sb.Append("<df2bb>" + dr["Dosage"].ToString() + "</df2bb>");
                            sb.Append("<df2yl>" + dr["Dosage"].ToString() + "</df2yl>");
                            sb.Append("<fy4qf>" + deEle2Amount + "</fy4qf>");

                            if (strCommID == "146906" && intBuildSNum != 9 && intBuildSNum != 11 && intBuildSNum != 12)
                            {
                                sb.Append("<df2dj>" + dr["Price"].ToString() + "</df2dj>");
                                sb.Append("<df2je>" + dr["Amount"].ToString() + "</df2je>");
                            }
                        }
                    }

                    if (dr["CostName"].ToString().IndexOf("电梯") > -1)
                    {
                        deEle1Amount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        sb.Append("<fy5qf>" + deCharge + "</fy5qf>");
                    }
                }
            }
            tbMeter.Dispose();

            //前期欠费及滞纳金
            decimal deWuyePrevAmount = 0;
            decimal deWuyeLateFeeAmount = 0;
            decimal deCarPrevAmount = 0;
            decimal deCarLateFeeAmount = 0;
            decimal deWater2PrevAmount = 0;
            decimal deWater2LateFeeAmount = 0;
            decimal deEle2PrevAmount = 0;
            decimal deEle2LateFeeAmount = 0;
            decimal deEle1PrevAmount = 0;
            decimal deEle1LateFeeAmount = 0;
            decimal deSubLateFeeAmount = 0;
            decimal deSubPrevAmount = 0;

            sb.Append("<fy1qq>0</fy1qq>");
            sb.Append("<fy2qq>0</fy2qq>");
            sb.Append("<fy3qq>0</fy3qq>");
            sb.Append("<fy4qq>0</fy4qq>");
            sb.Append("<fy5qq>0</fy5qq>");

            string strVal;
            strVal = "";
            // This query keeps rows of the community, customer and room with DebtsAmount above
            // zero, IsCharge 0 and IsPrec null or 0, whose FeesDueDate falls in a calendar month
            // before the month of FeesStateDate.
            strVal = strVal + " and CommID = " + sqlNumber(strCommID) + " ";
            strVal = strVal + " and CustID = " + sqlNumber(strCustID) + " ";
            strVal = strVal + " and RoomID = " + sqlNumber(strRoomID) + " ";
            strVal += " and DebtsAmount > 0 and IsCharge = 0 and isnull(IsPrec,0) = 0 ";
            // DATEDIFF(month, ...) counts month boundaries crossed. A fee due on the last day of
            // the previous month gives 1 and is included, while one due earlier in the same month
            // gives 0 and is left out. The date is inserted through DateTime's default ToString,
            // so its text follows the current culture.
            strVal = strVal + " and DATEDIFF(month,FeesDueDate,'" + AppGlobal.StrToDate(FeesStateDate.ToString()) + "') >0 ";


            DataTable dtExistsLateFee;

            dtExistsLateFee = objFees.HSPR_ContributionsFeesWithLateFee_Filter(strVal);

            if (dtExistsLateFee.Rows.Count > 0)
            {
                foreach (DataRow dr in dtExistsLateFee.Rows)
                {
                    // Earlier debts and their late fees are totalled overall and per group, using
                    // the same independent substring tests as the meter loop.
                    deSubPrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                    deSubLateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                    if (dr["CostName"].ToString().IndexOf("物业") > -1 )
                    {
                        deWuyePrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        deWuyeLateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }

                    if (dr["CostName"].ToString().IndexOf("车位") > -1)
                    {
                        deCarPrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        deCarLateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().IndexOf("水费") > -1)
                    {
                        deWater2PrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        deWater2LateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }

                    if (dr["CostName"].ToString().IndexOf("电费") > -1)
                    {
                        deEle2PrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        deEle2LateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().IndexOf("电梯") > -1)
                    {
                        deEle1PrevAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        deEle1LateFeeAmount += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                }
            }

            dtExistsLateFee.Dispose();

            // These real values follow the zero placeholders written earlier under the same tags.
            sb.Append("<fy1qq>" + deWuyePrevAmount + "</fy1qq>");
            sb.Append("<fy1znj>" + deWuyeLateFeeAmount + "</fy1znj>");
            sb.Append("<fy2qq>" + deCarPrevAmount + "</fy2qq>");
            sb.Append("<fy2znj>" + deCarLateFeeAmount + "</fy2znj>");
            sb.Append("<fy3qq>" + deWater2PrevAmount + "</fy3qq>");
            sb.Append("<fy3znj>" + deWater2LateFeeAmount + "</fy3znj>");
            sb.Append("<fy4qq>" + deEle2PrevAmount + "</fy4qq>");
            sb.Append("<fy4znj>" + deEle2LateFeeAmount + "</fy4znj>");
            sb.Append("<fy5qq>" + deEle1PrevAmount + "</fy5qq>");
            sb.Append("<fy5znj>" + deEle1LateFeeAmount + "</fy5znj>");

            sb.Append("<fy1hj>0</fy1hj>");
            sb.Append("<fy2hj>0</fy2hj>");
            sb.Append("<fy3hj>0</fy3hj>");
            sb.Append("<fy4hj>0</fy4hj>");
            sb.Append("<fy5hj>0</fy5hj>");

            sb.Append("<fyqfhj>0</fyqfhj>");
            sb.Append("<fyqqhj>0</fyqqhj>");

            decimal deWuyeTotal;
            decimal deCarTotal;
            decimal deWater2Total;
            decimal deEle2Total;
            decimal deEle1Total;

            // Each group total is the current amount plus the earlier amount plus the late fee;
            // for example, 300 + 120 + 6 = 426.
            deWuyeTotal = deWuyeAmount + deWuyePrevAmount + deWuyeLateFeeAmount;
            deCarTotal = deCarAmount + deCarPrevAmount + deCarLateFeeAmount;
            deWater2Total = deWater2Amount + deWater2PrevAmount + deWater2LateFeeAmount;
            deEle2Total = deEle2Amount + deEle2PrevAmount + deEle2LateFeeAmount;
            deEle1Total = deEle1Amount + deEle1PrevAmount + deEle1LateFeeAmount;

            decimal deWee;

            // deWee is the notice total that the filter checks. It sums the overall totals rather
            // than the group totals, so a row matching no keyword still counts. fyhjxx and fyhjdx
            // print the same number.
            deWee = deSubAmount + deSubPrevAmount + deSubLateFeeAmount;

            sb.Append("<fy1hj>" + deWuyeTotal + "</fy1hj>");
            sb.Append("<fy2hj>" + deCarTotal + "</fy2hj>");
            sb.Append("<fy3hj>" + deWater2Total + "</fy3hj>");
            sb.Append("<fy4hj>" + deEle2Total + "</fy4hj>");
            sb.Append("<fy5hj>" + deEle1Total + "</fy5hj>");

            sb.Append("<fyqfhj>" + deSubAmount + "</fyqfhj>");
            sb.Append("<fyqqhj>" + deSubPrevAmount + "</fyqqhj>");
            sb.Append("<fyznjhj>" + deSubLateFeeAmount + "</fyznjhj>");

            sb.Append("<fyhjxx>" + deWee.ToString() + "</fyhjxx>");
            sb.Append("<fyhjdx>" + deWee.ToString() + "</fyhjdx>");

            sb.Append("</ROW>");

            // A notice is stored only when the window had meter rows or earlier arrears were
            // found.
            if (tbMeter.Rows.Count > 0 || dtExistsLateFee.Rows.Count > 0)
            {
                intExists = 0;
            }
            else
            {
                intExists = 1;
            }

            if (intExists == 0)
            {
                // The same comparison rule as the paged path, applied to deWee. An empty or
                // unrecognised strCompSymbol stores nothing.
                if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                {
                    switch (strCompSymbol)
                    {
                        case "<>":
                            if (deWee != deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), intExists, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case ">=":
                            if (deWee >= deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), intExists, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case ">":
                            if (deWee > deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), intExists, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case "=":
                            if (deWee == deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sb.ToString(), sb_reverse.ToString(), intExists, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                    }
                }
            }
            }
        }
    }
}
