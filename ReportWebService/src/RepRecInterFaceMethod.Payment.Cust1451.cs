/*
 * Builds a payment-reminder notice for one customer and files it page by page. First it queries
 * the customer's unpaid fee rows whose due date falls in the requested window and turns them into
 * printed lines in an in-memory table. When strIsComb is "1", a fee's consecutive periods are
 * merged into one line. Then it sums older arrears, splits the lines into pages of six, and
 * renders each page as a tagged ROW string, with the totals on the last page. Each page is passed
 * to InsertReportPayment only when the comparison of the grand total against deAmount holds. The
 * line table must be complete before paging starts, because the page count and the grand total are
 * both taken from it.
 */
using System;
using System.Web;
using System.Data;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// 打印催缴通知单(Cust1451)
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">费用开始时间</param>
        /// <param name="FeesEndDate">费用结束时间</param>
        /// <param name="PrintContent">文字内容</param>
        /// <param name="IsProperty">是否物业费</param>
        /// <param name="strCostIDs">费用项目</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">操作员</param>
        /// <param name="strImage">图片</param>
        /// <param name="strInscribeName">落款</param>
        /// <param name="iFeesDueDateType">账单类型</param>
        /// <param name="iStartNum">起始位置(未用)</param>
        /// <param name="UseRepID">报表类型</param>
        /// <param name="strIsComb">是否合并账单</param>
        /// <param name="strCompSymbol">比较符号</param>
        /// <param name="deAmount">比较金额</param>
        public void CrePaymentRepName_Cust1451(string LoginSQLConnStr, string strCustID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,
            string strIsComb, string strCompSymbol, decimal deAmount)
        {
            #region 功能变量
            // Assigned only inside the page loop. That loop runs only when lines exist, so the
            // value passed on is 0 every time.
            int intNodataImg;//是否显示无费用图片
            // Sum of DebtsAmount over rows due before the window start. It is printed as qqqf and
            // added into the ljyj total.
            decimal deTotalDueAmount = 0;//往期欠费
            #endregion

            #region 变量定义
            // Never reassigned, so every page is inserted with room "0" whatever rooms its lines
            // belong to.
            string strRoomID = "0";
            #endregion

            #region 内存表
            // One row per printed line. dybh holds the room sign, fymc the cost name, qj the
            // period text, qd/zd the start and end (dates or meter readings), yl the quantity, ddj
            // the price or standard, and je the amount. Every column is a string, so amounts are
            // parsed back with StrToDec wherever totals are needed.
            DataTable dt_ReportContent = new DataTable();
            dt_ReportContent.Columns.Add("dybh", typeof(string));
            dt_ReportContent.Columns.Add("fymc", typeof(string));
            dt_ReportContent.Columns.Add("qj", typeof(string));
            dt_ReportContent.Columns.Add("qd", typeof(string));
            dt_ReportContent.Columns.Add("zd", typeof(string));
            dt_ReportContent.Columns.Add("yl", typeof(string));
            dt_ReportContent.Columns.Add("ddj", typeof(string));
            dt_ReportContent.Columns.Add("je", typeof(string));
            #endregion

            // Reused: it first builds the filter for the current fees, then it is rebuilt from
            // scratch for the earlier-arrears query.
            string strSQLEx;//临时查询串

            #region 查询
            // Drops every character except digits and hyphens, so "12 34" becomes "1234".
            // strCustID must not be null, because ToString is called on it.
            string strSafeCustID = System.Text.RegularExpressions.Regex.Replace(strCustID.ToString(), "[^0-9-]", "");
            // A null date becomes an empty string, and each single quote is doubled so the value
            // can sit inside a quoted SQL literal.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Base filter shared by both passes: not yet charged, this customer only, a positive
            // outstanding debt, and IsPrec treated as 0 when null.
            strSQLEx = " and IsCharge = 0 ";
            strSQLEx = strSQLEx + " and CustID = " + strSafeCustID + " ";
            strSQLEx = strSQLEx + " and DebtsAmount > 0 ";
            strSQLEx = strSQLEx + "  and isnull(IsPrec,0) = 0  ";
           
            // The value "2" skips the IsProperty test altogether. Any other value is reduced to
            // digits and hyphens and compared with IsProperty, with null counted as 0.
            if (IsProperty != "2")
            {
                 strSQLEx = strSQLEx + " And   isnull(IsProperty,0) = " + System.Text.RegularExpressions.Regex.Replace(IsProperty.ToString(), "[^0-9-]", "") + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Keeps digits, commas, whitespace and hyphens, so a list such as "3, 7" passes
                // through unchanged into the IN clause.
                strSQLEx = strSQLEx + " and CostID in ( " + System.Text.RegularExpressions.Regex.Replace(strCostIDs ?? "", "[^0-9,\\s-]", "") + ")";
            }
            // The date window is inclusive at both ends on AccountsDueDate. Bill type 2 also
            // accepts rows whose NewAccountsDuedate falls in the same window.
            string strSQLEx2 = "AccountsDueDate between " + "'" + strSafeStateDate + "'" + " and " + "'" + strSafeEndDate + "'";
            if (iFeesDueDateType == 2)//合并账单
            {
                strSQLEx2 = strSQLEx2 + " or NewAccountsDuedate between " + "'" + strSafeStateDate + "'" + " and " + "'" + strSafeEndDate + "'" + " ";
            }
            // The parentheses keep the OR added above inside the date test. Without them the OR would
            // bind looser than the AND filters, and rows from other customers or paid rows could
            // match through NewAccountsDuedate.
            strSQLEx = strSQLEx + " and (" + strSQLEx2 + ")";

            // The order of rows returned here matters. Merging below only ever compares a row with
            // the one right after it, so rows of the same fee that are not adjacent are never
            // joined.
            DataTable dtTemp = (new TWBusinRule(LoginSQLConnStr)).HSPR_ContributionsFees_Filter(strSQLEx);
            #endregion

            #region 插入内存表
            // Sums PrecAmount over every fetched row, whether lines are merged or not. The result
            // is printed as cdje and subtracted in ljyj.
            decimal decTotalPrecAmount = 0;
            if (dtTemp.Rows.Count > 0)
            {
                string strCostName = "";
                string strAccountsDueDate = "";
                string strStateDate = "";
                string strEndDate = "";
                // Run accumulators that live across loop iterations. strOldStateDate keeps the
                // start of the run's first row and strOldEndDate the end of its latest row. The
                // degree pair does the same for meter readings, and decDeAmount below holds the
                // running amount. An empty string means no run is open.
                string strOldStateDate = "";
                string strOldEndDate = "";
                string strPrecStartDegree = "";
                string strPrecEndDegree = "";
                // Keys of the current row. The variables ending in "num" and "2" hold the same
                // keys read from the following row, for the merge test.
                long lnCostID = 0;
                long lnCustID = 0;
                long lnRoomID = 0;
                long lnHandID = 0;
                long lnIDnum = 0;
                long lnCustIDnum = 0;
                long lnRoomIDnum = 0;
                long lnHandIDnum = 0;
                string strRoomSign = "";
                long lnIncidentID;//事务ID
                long lnLeaseContID;//租约ID
                long lnContID;//合同ID
                decimal deStanAmount;//标准足额
                string strMeterSign;//表ID
                //支持合并账单
                string strStanMemo;
                string strFeesMemo;
                string strDate;
                string strLYear = "";
                decimal decDueAmount;
                string strMeterSign2;
                string strStartDegree;
                string strEndDegree;
                string strDosage;
                string strDate2;
                long lnIncidentIDnum;//事务ID
                long lnLeaseContIDnum;//租约ID
                long lnContIDnum;//合同ID
                decimal deStanAmount2;//标准足额
                decimal decLastAmount;
                decimal decDeAmount = 0;

                // j follows dr's position in dtTemp so the next row can be fetched by index. It is
                // incremented at the end of each pass.
                int intSumRows = dtTemp.Rows.Count;
                int j = 0;
                foreach (DataRow dr in dtTemp.Rows)
                {
                    //欠费核销
                    lnCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lnCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lnRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lnHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    strRoomSign = dr["RoomSign"].ToString(); //房号 
                    lnIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString()); //事务
                    lnLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());//租约
                    lnContID = AppGlobal.StrToLong(dr["ContID"].ToString());//合同
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());//足额
                    strMeterSign = dr["MeterSign"].ToString();//表标识
                    strStanMemo = dr["StanMemo"].ToString();
                    strFeesMemo = dr["FeesMemo"].ToString();//计算标识
                    strCostName = dr["CostName"].ToString();
                    strAccountsDueDate = dr["FeesDueDate"].ToString();
                    strStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    // Meter start, end and usage are read from keyed values inside StanMemo rather
                    // than from columns of their own.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");//起度
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");//止度 
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");//用量

                    // Updated only when the row has a due date. Otherwise strLYear keeps the month
                    // text from an earlier row, because it is declared outside the loop.
                    if (strAccountsDueDate != "")
                    {
                        strLYear = AppGlobal.StrToDate(strAccountsDueDate).ToString("yyyy年MM月");
                    }
                    decDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    decTotalPrecAmount = decTotalPrecAmount + AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                    // The current row's DueAmount. It is added to decDeAmount once, either while a
                    // run continues or when the run is closed.
                    decLastAmount = decDueAmount;
                    // Merging happens only for "1". Any other value prints one line per fee row,
                    // in the else branch further down.
                    if (strIsComb == "1")
                    {
                        // On the last row, next wraps to 0 and row 0 is compared. Because the
                        // continuation tests below require next != 0, the last row always ends up
                        // in a branch that writes out its run. With 3 rows, for example, j = 2
                        // gives next = 0.
                        int next = j + 1;
                        if (next >= intSumRows)
                        {
                            next = 0;
                        }
                        DataRow dr1 = dtTemp.Rows[next];
                        //费用
                        lnIDnum = AppGlobal.StrToLong(dr1["CostID"].ToString());
                        lnCustIDnum = AppGlobal.StrToLong(dr1["CustID"].ToString());
                        lnRoomIDnum = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                        lnHandIDnum = AppGlobal.StrToLong(dr1["HandID"].ToString());
                        lnIncidentIDnum = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                        lnLeaseContIDnum = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                        lnContIDnum = AppGlobal.StrToLong(dr1["ContID"].ToString());
                        deStanAmount2 = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());//足额
                        strMeterSign2 = dr1["MeterSign"].ToString();//表标识
                        // Start of the following row. The continuation test compares it with this
                        // row's end date.
                        strDate2 = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                        strDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());
                        // A run can go on only when all nine keys match: cost, customer, room,
                        // hand, meter sign, incident, lease contract, contract and per-standard
                        // amount.
                        if (lnIDnum == lnCostID && lnCustIDnum == lnCustID && lnRoomIDnum == lnRoomID && lnHandIDnum == lnHandID && strMeterSign2 == strMeterSign &&
                            lnIncidentID == lnIncidentIDnum && lnLeaseContID == lnLeaseContIDnum && lnContID == lnContIDnum && deStanAmount == deStanAmount2)
                        {
                            //同一房间同一项目
                            if (strMeterSign == "")
                            {
                                //不是表项目
                                if (next != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strDate2) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strDate2)))
                                {
                                    // Only the first row of a run records the start. Later rows
                                    // just move the end forward.
                                    if (strOldStateDate == "")
                                    {
                                        strOldStateDate = strStateDate;
                                    }
                                    strOldEndDate = strEndDate;
                                    if (strPrecStartDegree == "")
                                    {
                                        strPrecStartDegree = strStartDegree;
                                    }
                                    strPrecEndDegree = strEndDegree;
                                    decDeAmount += decLastAmount;
                                }
                                else
                                {
                                    // The period breaks, or this is the last row. The current row
                                    // is added to the run, and the whole run is written as one
                                    // line.
                                    if (strOldStateDate == "")
                                    {
                                        strOldStateDate = strStateDate;
                                    }
                                    strOldEndDate = strEndDate;
                                    if (strPrecStartDegree == "")
                                    {
                                        strPrecStartDegree = strStartDegree;
                                    }
                                    strPrecEndDegree = strEndDegree;
                                    decDeAmount += decLastAmount;
                                    //日期断行
                                    DataRow drtemp = dt_ReportContent.NewRow();
                                    drtemp["dybh"] = strRoomSign;
                                    drtemp["fymc"] = strCostName;
                                    drtemp["qj"] = strLYear;
                                    if (strMeterSign != "")
                                    {
                                        drtemp["qd"] = strPrecStartDegree;
                                        drtemp["zd"] = strPrecEndDegree;
                                        drtemp["yl"] = (AppGlobal.StrToDec(strPrecEndDegree) - AppGlobal.StrToDec(strPrecStartDegree)).ToString();
                                        drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // qd and zd get the run's first start date and last end
                                        // date, so a merged line shows the whole span.
                                        drtemp["qd"] = strOldStateDate;
                                        drtemp["zd"] = strOldEndDate;
                                        // When CompDateMonth is positive, qj becomes a range
                                        // "yy.M.d-yy.M.d". Otherwise it is a single date built
                                        // from the start's year and the end's month and day.
                                        // Substring(2, 2) keeps the last two digits of a
                                        // four-digit year.
                                        if (AppGlobal.CompDateMonth(strOldStateDate, strOldEndDate) > 0)
                                        {
                                            drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldStateDate).Day.ToString() +
                                            "-" + AppGlobal.StrToDate(strOldEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                        }
                                        // Num from StanMemo is shown with "㎡" appended, except for
                                        // community "100022", where yl is left blank. If Num is
                                        // empty, yl stays unset and prints as an empty string.
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                drtemp["yl"] = strNum;
                                            }
                                            else
                                            {
                                                drtemp["yl"] = "";
                                            }
                                        }
                                        // For non-meter lines the price column shows the
                                        // StanAmount value from StanMemo, not a computed rate.
                                        drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    }
                                    // The amount is the total of every row in the run, not just
                                    // this row's DueAmount.
                                    drtemp["je"] = decDeAmount.ToString();

                                    dt_ReportContent.Rows.Add(drtemp);
                                    dt_ReportContent.AcceptChanges();
                                    // Clearing these fields makes the next row start a new run.
                                    // The run-start checks above rely on the empty string as the start
                                    // marker.
                                    strOldStateDate = "";
                                    strOldEndDate = "";
                                    strPrecStartDegree = "";
                                    strPrecEndDegree = "";
                                    decDeAmount = 0;
                                }
                            }
                            else
                            {
                                //表项目 
                                if (next != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strDate2) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strDate2)))
                                {
                                    if (strOldStateDate == "")
                                    {
                                        strOldStateDate = strStateDate;
                                    }
                                    strOldEndDate = strEndDate;
                                    if (strPrecStartDegree == "")
                                    {
                                        strPrecStartDegree = strStartDegree;
                                    }
                                    strPrecEndDegree = strEndDegree;
                                    decDeAmount += decLastAmount;
                                }
                                else
                                {
                                    // Closing a meter run. The current row's readings become the
                                    // run's last reading before the line is written.
                                    if (strOldStateDate == "")
                                    {
                                        strOldStateDate = strStateDate;
                                    }
                                    strOldEndDate = strEndDate;
                                    if (strPrecStartDegree == "")
                                    {
                                        strPrecStartDegree = strStartDegree;
                                    }
                                    strPrecEndDegree = strEndDegree;
                                    decDeAmount += decLastAmount;
                                    //日期断行
                                    DataRow drtemp = dt_ReportContent.NewRow();
                                    drtemp["dybh"] = strRoomSign;
                                    drtemp["fymc"] = strCostName;
                                    drtemp["qj"] = strLYear;
                                    if (strMeterSign != "")
                                    {
                                        // Usage is recomputed from the run's first and last
                                        // readings. A run reading 120 at the start and 150 at the
                                        // end prints 30, however many rows it spans.
                                        drtemp["qd"] = strPrecStartDegree;
                                        drtemp["zd"] = strPrecEndDegree;
                                        drtemp["yl"] = (AppGlobal.StrToDec(strPrecEndDegree) - AppGlobal.StrToDec(strPrecStartDegree)).ToString();
                                        drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drtemp["qd"] = strOldStateDate;
                                        drtemp["zd"] = strOldEndDate;
                                        if (AppGlobal.CompDateMonth(strOldStateDate, strOldEndDate) > 0)
                                        {
                                            drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldStateDate).Day.ToString() +
                                            "-" + AppGlobal.StrToDate(strOldEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                        }
                                        else
                                        {
                                            drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                        }
                                        string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNum = strNum + "㎡";
                                                drtemp["yl"] = strNum;
                                            }
                                            else
                                            {
                                                drtemp["yl"] = "";
                                            }
                                        }
                                        drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    drtemp["je"] = decDeAmount.ToString();

                                    dt_ReportContent.Rows.Add(drtemp);
                                    dt_ReportContent.AcceptChanges();
                                    strOldStateDate = "";
                                    strOldEndDate = "";
                                    strPrecStartDegree = "";
                                    strPrecEndDegree = "";
                                    decDeAmount = 0;
                                }
                            }
                        }
                        else
                        {
                            // The next row differs in some key, so whatever run is open (or just
                            // this single row) is written out now, with this row as its end.
                            if (strOldStateDate == "")
                            {
                                strOldStateDate = strStateDate;
                            }
                            strOldEndDate = strEndDate;
                            decDeAmount += decLastAmount;
                            if (strPrecStartDegree == "")
                            {
                                strPrecStartDegree = strStartDegree;
                            }
                            strPrecEndDegree = strEndDegree;
                            DataRow drtemp = dt_ReportContent.NewRow();
                            drtemp["dybh"] = strRoomSign;
                            drtemp["fymc"] = strCostName;

                            // This qj value stays only on meter lines. Non-meter lines overwrite
                            // it further down with the range-or-single format.
                            if (AppGlobal.CompDateMonth(strOldStateDate, strOldEndDate) > 0)
                            {
                                drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldStateDate).Day.ToString() +
                                "-" + AppGlobal.StrToDate(strOldEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                            }
                            else
                            {
                                drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldStateDate).Day.ToString();
                            }
                            // Meter lines show readings instead of dates, the reading difference
                            // as usage, and the Price value as the unit price.
                            if (strMeterSign != "")
                            {
                                drtemp["qd"] = strPrecStartDegree;
                                drtemp["zd"] = strPrecEndDegree;
                                drtemp["yl"] = (AppGlobal.StrToDec(strPrecEndDegree) - AppGlobal.StrToDec(strPrecStartDegree)).ToString();
                                drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drtemp["qd"] = strOldStateDate;
                                drtemp["zd"] = strOldEndDate;
                                if (AppGlobal.CompDateMonth(strOldStateDate, strOldEndDate) > 0)
                                {
                                    drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldStateDate).Day.ToString() +
                                    "-" + AppGlobal.StrToDate(strOldEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                }
                                else
                                {
                                    drtemp["qj"] = AppGlobal.StrToDate(strOldStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strOldEndDate).Day.ToString();
                                }
                                // Unlike the two branches above, a missing Num sets yl to an empty
                                // string explicitly.
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        drtemp["yl"] = strNum;
                                    }
                                    else
                                    {
                                        drtemp["yl"] = "";
                                    }
                                }
                                else
                                {
                                    drtemp["yl"] = "";
                                }
                                drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            // The run total goes to je. The accumulators are then cleared, as in
                            // the branches above.
                            drtemp["je"] = decDeAmount.ToString();
                            dt_ReportContent.Rows.Add(drtemp);
                            dt_ReportContent.AcceptChanges();
                            strOldStateDate = "";
                            strOldEndDate = "";
                            strPrecStartDegree = "";
                            strPrecEndDegree = "";
                            decDeAmount = 0;
                        }
                    }
                    else
                    {
                        // Unmerged mode: each fee row becomes its own line carrying only its own
                        // DueAmount.
                        DataRow drtemp = dt_ReportContent.NewRow();
                        drtemp["dybh"] = strRoomSign;
                        drtemp["fymc"] = strCostName;
                        // qj is "yy年M月" taken from the period end date. When that is empty, the
                        // due date is used instead.
                        if (strEndDate != "")
                        {
                            drtemp["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            drtemp["qj"] = AppGlobal.StrToDate(strAccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strAccountsDueDate).Month.ToString() + "月";
                        }
                        // Meter lines print the stored Dosage as it is, rather than a difference
                        // of readings.
                        if (strMeterSign != "")
                        {
                            drtemp["qd"] = strStartDegree;
                            drtemp["zd"] = strEndDegree;
                            drtemp["yl"] = strDosage;
                            drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");

                        }
                        else
                        {
                            drtemp["qd"] = strStateDate;
                            drtemp["zd"] = strEndDate;
                            if (strEndDate != "")
                            {
                                drtemp["qj"] = AppGlobal.StrToDate(strEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                drtemp["qj"] = AppGlobal.StrToDate(strAccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strAccountsDueDate).Month.ToString() + "月";
                            }
                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    drtemp["yl"] = strNum;
                                }
                                else
                                {
                                    drtemp["yl"] = "";
                                }
                            }
                            else
                            {
                                drtemp["yl"] = "";
                            }
                            drtemp["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        drtemp["je"] = decDueAmount.ToString();
                        dt_ReportContent.Rows.Add(drtemp);
                        dt_ReportContent.AcceptChanges();
                    }
                    // Must stay the last step of the foreach body so that next = j + 1 points at
                    // the row after dr.
                    j++;
                }//foreach
            }
            #endregion

            #region 往期欠费
            // Older arrears use the same customer and debt filters but take everything due before
            // the window start. No IsProperty or cost filter is applied here.
            strSQLEx = " and IsCharge = 0 ";
            strSQLEx = strSQLEx + " and CustID = " + strSafeCustID + " ";
            strSQLEx = strSQLEx + " and DebtsAmount > 0 ";
            strSQLEx = strSQLEx + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            strSQLEx = strSQLEx + "  and isnull(IsPrec,0) = 0  ";
            // The filter text travels inside a TbHSPRFees object, which is passed by reference to
            // the query.
            TbHSPRFees objFees = new TbHSPRFees();
            objFees.SQLEx = strSQLEx;
            DataTable dtDueFees = (new TWBusinRule(LoginSQLConnStr)).HSPR_Fees_Base_Filter(ref objFees);
            // Any number of rows is summed. If there are none, deTotalDueAmount stays 0.
            if (dtDueFees.Rows.Count > 0)
            {
                for (int df = 0; df < dtDueFees.Rows.Count; df++)
                {
                    // Only DebtsAmount is summed. Rows that fail to parse add whatever StrToDec
                    // returns for them.
                    deTotalDueAmount += AppGlobal.StrToDec(dtDueFees.Rows[df]["DebtsAmount"].ToString());
                }
            }
            #endregion

            #region 报表
            // With no lines nothing is rendered or inserted, so arrears alone never produce a
            // notice.
            if (dt_ReportContent.Rows.Count > 0)
            {
                //创建报表
                int perpagerow = 6;
                int pagenum;
                // Ceiling division: 12 lines give 2 pages and 13 lines give 13 / 6 + 1 = 3 pages.
                if (dt_ReportContent.Rows.Count % 6 == 0)
                {
                    pagenum = dt_ReportContent.Rows.Count / perpagerow;
                }
                else
                {
                    pagenum = dt_ReportContent.Rows.Count / perpagerow + 1;
                }
                // Declared outside the page loop and never reset, so it keeps adding across pages.
                // If page one holds 100 and page two holds 50, the last page prints 150, which is
                // the sum of all lines.
                decimal decTotalAmount=0;
                decimal decTotalAmountAll = 0;
                // Grand total of every line, worked out before paging. It is used only for the
                // deAmount comparison.
                for (int iAll = 0; iAll < dt_ReportContent.Rows.Count; iAll++) decTotalAmountAll += AppGlobal.StrToDec(dt_ReportContent.Rows[iAll]["je"].ToString());
                for (int t = 0; t < pagenum; t++)
                {
                    // p is the exclusive end index of this page's lines. With 13 lines, page t = 2
                    // starts at 12 and p = 18 is clamped to 13, so the page gets one line.
                    int p = (t + 1) * perpagerow;
                    int k = 0;
                    System.Text.StringBuilder sbrw = new System.Text.StringBuilder("");//报表体 
                    System.Text.StringBuilder skrw = new System.Text.StringBuilder("");
                    sbrw.Append("<ROW>");
                    // The addressee line combines the community name with the customer name from
                    // the first fetched fee row. Both go through SecurityElement.Escape so XML
                    // special characters are encoded.
                    sbrw.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtTemp.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The printed window comes from the raw parameter strings, parsed by StrToDate
                    // and formatted with Chinese year, month and day markers.
                    sbrw.Append("<fyqj>" + AppGlobal.StrToDate( FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    if (p > dt_ReportContent.Rows.Count)
                    {
                        p = dt_ReportContent.Rows.Count;
                    }
                    // k numbers the slots 1 to 6 on each page, giving tags such as dybh1 and je1.
                    // The ddj column is written under the tag dj.
                    for (int j = t * 6; j < p; j++)
                    {
                        k++;
                        sbrw.Append("<dybh" + k.ToString() + ">" + System.Security.SecurityElement.Escape(dt_ReportContent.Rows[j]["dybh"].ToString()) + "</dybh" + k.ToString() + ">");
                        sbrw.Append("<fymc" + k.ToString() + ">" + System.Security.SecurityElement.Escape(dt_ReportContent.Rows[j]["fymc"].ToString()) + "</fymc" + k.ToString() + ">");
                        sbrw.Append("<qj" + k.ToString() + ">" + dt_ReportContent.Rows[j]["qj"].ToString() + "</qj" + k.ToString() + ">");
                        sbrw.Append("<qd" + k.ToString() + ">" + dt_ReportContent.Rows[j]["qd"].ToString() + "</qd" + k.ToString() + ">");
                        sbrw.Append("<zd" + k.ToString() + ">" + dt_ReportContent.Rows[j]["zd"].ToString() + "</zd" + k.ToString() + ">");
                        sbrw.Append("<yl" + k.ToString() + ">" + dt_ReportContent.Rows[j]["yl"].ToString() + "</yl" + k.ToString() + ">");
                        sbrw.Append("<dj" + k.ToString() + ">" + dt_ReportContent.Rows[j]["ddj"].ToString() + "</dj" + k.ToString() + ">");
                        sbrw.Append("<je" + k.ToString() + ">" + dt_ReportContent.Rows[j]["je"].ToString() + "</je" + k.ToString() + ">");
                        decTotalAmount += AppGlobal.StrToDec(dt_ReportContent.Rows[j]["je"].ToString());
                    }
                    if (dt_ReportContent.Rows.Count > 0)
                    {
                        intNodataImg = 0;
                    }
                    else
                    {
                        intNodataImg = 1;
                    }
                    // Pads unused slots with empty tags so every page carries all six slot sets. A
                    // page with one line gets empty slots 2 to 6.
                    for (int i = k + 1; i <= 6; i++)//所有缺少的行默认为填写空值
                    {
                        sbrw.Append("<dybh" + i.ToString() + "></dybh" + i.ToString() + ">");
                        sbrw.Append("<fymc" + i.ToString() + "></fymc" + i.ToString() + ">");
                        sbrw.Append("<qj" + i.ToString() + "></qj" + i.ToString() + ">");
                        sbrw.Append("<qd" + i.ToString() + "></qd" + i.ToString() + ">");
                        sbrw.Append("<zd" + i.ToString() + "></zd" + i.ToString() + ">");
                        sbrw.Append("<yl" + i.ToString() + "></yl" + i.ToString() + ">");
                        sbrw.Append("<dj" + i.ToString() + "></dj" + i.ToString() + ">");
                        sbrw.Append("<je" + i.ToString() + "></je" + i.ToString() + ">");
                    }
                    // Prepayment balance for this community and customer. The first row's
                    // PrecAmount is shown as yjye, or 0 when no row comes back. The query runs
                    // again for each page.
                    DataTable dt_Precost = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    decimal decPreRealAmount=0;
                    if (dt_Precost.Rows.Count > 0)
                    {
                        decPreRealAmount = AppGlobal.StrToDec(dt_Precost.Rows[0]["PrecAmount"].ToString());
                    }
                    // Totals go only on the last page, and a single-page notice is that last page.
                    // ljyj is lines plus older arrears minus PrecAmount: 300 + 50 − 20 prints 330.
                    if (pagenum == 1)
                    {
                        decimal decc=0;
                        decc = decTotalAmount + deTotalDueAmount-decTotalPrecAmount;                       
                        sbrw.Append("<bcyj>" + decTotalAmount + "</bcyj>");
                        sbrw.Append("<bcyjdx>" + decTotalAmount + "</bcyjdx>");
                        sbrw.Append("<cdje>" + decTotalPrecAmount + "</cdje>");
                        sbrw.Append("<qqqf>" + deTotalDueAmount + "</qqqf>");
                        sbrw.Append("<ljyj>" + decc+ "</ljyj>");                        
                        sbrw.Append("<yjye>" + decPreRealAmount + "</yjye>");
                        sbrw.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        sbrw.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                        sbrw.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if ((t + 1) == pagenum)
                        {
                            decimal deca=0;
                                deca = decTotalAmount + deTotalDueAmount-decTotalPrecAmount;
                                sbrw.Append("<bcyj>" + decTotalAmount + "</bcyj>");
                                sbrw.Append("<bcyjdx>" + decTotalAmount+ "</bcyjdx>");
                                sbrw.Append("<cdje>" +decTotalPrecAmount + "</cdje>");
                                sbrw.Append("<qqqf>" +deTotalDueAmount + "</qqqf>");
                                sbrw.Append("<ljyj>" + deca + "</ljyj>");                      
                                sbrw.Append("<yjye>" + decPreRealAmount + "</yjye>");
                                sbrw.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                sbrw.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                                sbrw.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages carry empty total tags, and their signature line holds
                            // only strInscribeName, without CorpName.
                            sbrw.Append("<bcyj></bcyj>");
                            sbrw.Append("<bcyjdx></bcyjdx>");
                            sbrw.Append("<cdje></cdje>");
                            sbrw.Append("<qqqf></qqqf>");
                            sbrw.Append("<ljyj></ljyj>");
                            sbrw.Append("<yjye></yjye>");
                            sbrw.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            sbrw.Append("<xqmc>" + strInscribeName + "</xqmc>");
                            sbrw.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    sbrw.Append("</ROW>");

                    dtTemp.Dispose();
                    // skrw is passed as the second content string. Its $RowNum$ token is left in
                    // the text as it is.
                    skrw.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 22),2,\"../images/logo_dlsywd.jpg\",402</COMMAND>");
                    // A decimal's ToString is never empty, so only strCompSymbol decides this
                    // test. An empty symbol means no page is inserted at all.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Only "<>", ">=", ">" and "=" lead to an insert; any other symbol inserts
                        // nothing. Because the test uses the grand total, either every page of the
                        // notice is inserted or none is.
                        switch (strCompSymbol)
                        {
                            // Each comparison uses the total of all lines, not this page's running
                            // amount.
                            case "<>":
                                {
                                    if (decTotalAmountAll != deAmount)
                                    {
                                        // One insert per page, with the same arguments apart from
                                        // the page content. The fixed 1 is passed in every case.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbrw.ToString(), skrw.ToString(), intNodataImg, 1,  UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }

                            case ">=":
                                {
                                    if (decTotalAmountAll >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbrw.ToString(), skrw.ToString(), intNodataImg, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case ">":
                                {
                                    if (decTotalAmountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbrw.ToString(), skrw.ToString(), intNodataImg, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                }
                            case "=":
                                {
                                    if (decTotalAmountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbrw.ToString(), skrw.ToString(), intNodataImg, 1,  UseRepID, LoginSQLConnStr);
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
