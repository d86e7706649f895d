/*
 * Builds paged unpaid-fee notices for one customer's room. It queries uncharged fee rows with debt
 * left whose due date falls in the requested window, turns them into display rows, adds up older
 * arrears, and writes each five-row page as an XML ROW string through InsertReportPayment. In
 * combine mode, consecutive rows of the same fee item whose periods touch are merged into one
 * display row with a summed amount; otherwise each fee row becomes its own display row. IDs pass
 * through AppGlobal.StrToLong or StrToInt, and the date strings have quotes doubled, before they
 * go into the SQL filter text. Totals appear only on the last page, and every page gets the same
 * save decision because the test uses the total of all rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace ReportWebService
{
    /// <summary>
    /// 创建单据方式描述
    /// 本方法通过SQL语句分析得到实际要存放的数据，然后返回文本字符串，然后保存
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
          /// <summary>
          /// Builds the unpaid-fee notice for one customer and room over the period FeesStateDate
          /// to FeesEndDate. It lays the fee rows out five per page as XML. A page is saved through
          /// InsertReportPayment only when strCompSymbol is one of "&lt;&gt;", "&gt;=", "&gt;" or
          /// "=" and the notice's fee total meets that comparison against deAmount. Any other
          /// symbol, including an empty one, saves nothing.
          /// </summary>
          public void CrePaymentRepName_Room1276(
            string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,
            string FeesStateDate,
            string FeesEndDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strInscribeName,
            int iFeesDueDateType,
            int iStartNum,
            long UseRepID,
            string strIsComb,
            string strCompSymbol,
            decimal deAmount)
        {
            // strUnitName holds the tag name of the current XML element while a page is built.
            // deTotPrec collects the arrears from fees due before the window.
            string strUnitName = "";
            decimal deTotPrec = 0;
            string strInscribe = strInscribeName;
            // Single quotes are doubled because these dates are pasted inside quoted SQL literals
            // below. A null date becomes an empty string instead of throwing. "2023-01-01" passes
            // through unchanged, while a value containing ' gets '' so the literal stays closed.
            string strQryStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strQryEndDate = (FeesEndDate ?? "").Replace("'", "''");
            //费用明细结果集
            DataTable dtFees = new DataTable();
                                    // Seven text columns make up one display row of the notice.
                                    // They hold the cost name, period text, start and end (dates
                                    // or meter readings), usage, unit price and amount. Each
                                    // column is later copied into a tag numbered by the row's slot
                                    // on its page.
                                    dtFees.Columns.Add("fymc", Type.GetType("System.String"));
                                    dtFees.Columns.Add("qj", Type.GetType("System.String"));
                                    dtFees.Columns.Add("qd", Type.GetType("System.String"));
                                    dtFees.Columns.Add("zd", Type.GetType("System.String"));
                                    dtFees.Columns.Add("yl", Type.GetType("System.String"));
                                    dtFees.Columns.Add("ddj", Type.GetType("System.String"));
                                    dtFees.Columns.Add("je", Type.GetType("System.String"));
            // The filter is a chain of "and" clauses handed to HSPR_ContributionsFees_Filter. It
            // keeps only rows with IsCharge 0 and a positive DebtsAmount for this customer and
            // room.
            string strFEres = @" and IsCharge = 0 ";
            // CustID and RoomID go through StrToLong before being joined into the SQL text, so
            // only a number reaches the query. For example "1234" is written as 1234.
            strFEres = strFEres + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strFEres += " and DebtsAmount > 0 ";
            // Rows with IsPrec set are excluded. A NULL IsPrec counts as 0 and is kept.
            strFEres += "  and isnull(IsPrec,0) = 0  ";
            //是否公摊
            if (IsProperty != "2")
            {
                // The value "2" skips this clause, so rows of both kinds are kept. Any other value
                // is converted with StrToInt and must match IsProperty, with NULL counted as 0.
                strFEres = strFEres + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated ID is trimmed and converted with StrToLong, so " 5, 7"
                // becomes "in ( 5,7)". A null or empty list adds no clause, and then every cost
                // item is kept.
                strFEres = strFEres + " and CostID in ( " + string.Join(",", (strCostIDs ?? "").Split(',').Select(c => AppGlobal.StrToLong(c.Trim()).ToString()).ToArray()) + ")";
            }
            //首先费用月内的费用
            string strFEres2 = @"AccountsDueDate between '" + strQryStateDate + "' and '" + strQryEndDate + "'";
            //重新计算按照新的方式来算--费用项目扩展界面里边设置
            if (iFeesDueDateType == 2)
            {
                // When iFeesDueDateType is 2, a row also qualifies when NewAccountsDuedate falls
                // in the same window. The two tests are joined with "or".
                strFEres2 = strFEres2 + " or NewAccountsDuedate between '" + strQryStateDate + "' and '" + strQryEndDate + "' ";
            }
            // The window clauses are wrapped in parentheses so that the "or" added for type 2
            // covers only the two date tests. Without them, it would bypass the customer, room and
            // charge conditions before it.
            strFEres = strFEres + " and (" + strFEres2 + ")";
            // dt1 holds the matching fee rows. The merge logic below reads each row together with
            // the one after it, so its result depends on the order in which the rows are returned.
            DataTable dt1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strFEres);
            if (dt1.Rows.Count > 0)
            {

                String strCostName = "";
                String strDue = "";
                String strStartD = "";
                String strEndD = "";
                String strStartDe = "";//起度
                String strEndDe = "";//止度
                String strSplDe = "";//用量
                long lnCostID = 0;
                long lnCustID = 0;
                long lnRoomID = 0;
                long lnHandID = 0;
                long lnIncidentID = 0;
                long lnLeaseContID = 0;
                long lnContID = 0;
                // deStandAmount is one of the keys that must match between neighbouring rows
                // before they can be merged.
                decimal deStandAmount = 0;
                string strMeterSign = "";
                string strStanMemo = "";
                decimal deFeeAmount = 0;//当前项目金额
                decimal deCalAmount = 0;//当前项目金额
                decimal deSumAmount = 0;//当前项目合计
                // These values hold the run being merged in combine mode. strIssQD and strIssZD
                // are its first start date and latest end date, strIssQDe and strIssZDe its first
                // start reading and latest end reading. deSumAmount is its running amount. All of
                // them are reset each time a display row is written.
                string strIssQD = "";
                string strIssZD = "";
                string strIssFYQJ = "";//费用期间
                string strIssQDe = "";
                string strIssZDe = "";
                // The lnIss, deIss and strIss comparison values are read from the neighbouring
                // row. They decide whether that row belongs to the same fee item as the current
                // one.
                long lnIssCostID = 0;
                long lnIssCustID = 0;
                long lnIssRoomID = 0;
                long lnIssHandID = 0;
                long lnIssIncidentID = 0;
                long lnIssLeaseContID = 0;
                long lnIssContID = 0;
                decimal deIssStandAmount = 0;
                string strIssMeterSign = "";
                string strIssFeesStartD = "";
                int iRowNum1 = dt1.Rows.Count;
                // With only one row there is no neighbour to merge with, so combine mode is
                // switched off and the row takes the one-row-per-fee path.
                if (dt1.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                int i1 = 0;
                foreach (DataRow dr in dt1.Rows)
                {
                    // StrToLong and StrToDec turn each cell's text into a number. The numbers are
                    // then compared against the same cells of the neighbouring row.
                    lnCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    lnCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    lnRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    lnHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    lnIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    lnLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    lnContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    deStandAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();
                    strStanMemo = dr["StanMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strDue = dr["FeesDueDate"].ToString();
                    strStartD = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strEndD = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // StartDegree, EndDegree and Dosage are read out of the StanMemo text with
                    // GetStanMemoValue. The display rows use them only for metered fees.
                    strStartDe = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDe = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strSplDe = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    if (strDue != "")
                    {
                        // The period text is built from the requested FeesStateDate and
                        // FeesEndDate, not from the row, so it is the same for every row. For
                        // example, 2023-01-01 to 2023-03-31 gives "2023年01月01日至2023年03月31日". When
                        // FeesDueDate is empty, the value from an earlier row is kept, or it stays
                        // empty.
                        strIssFYQJ = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日"); 
                    }
                    // The amount shown and summed for each fee row is DueAmount, while the query's
                    // filter was on DebtsAmount.
                    deFeeAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deCalAmount = deFeeAmount;
                    if (strIsComb == "1")
                    {
                        // i2 is the index of the neighbouring row, which decides whether the
                        // current row continues into it.
                        int i2 = i1 + 1;
                        // For the last row the index wraps to the first row so a row can be read,
                        // but the last row always closes its run.
                        if (i2 >= iRowNum1)
                        {
                            i2 = 0;
                        }
                        DataRow dr2 = dt1.Rows[i2];
                        lnIssCostID = AppGlobal.StrToLong(dr2["CostID"].ToString());
                        lnIssCustID = AppGlobal.StrToLong(dr2["CustID"].ToString());
                        lnIssRoomID = AppGlobal.StrToLong(dr2["RoomID"].ToString());
                        lnIssHandID = AppGlobal.StrToLong(dr2["HandID"].ToString());
                        lnIssIncidentID = AppGlobal.StrToLong(dr2["IncidentID"].ToString());
                        lnIssLeaseContID = AppGlobal.StrToLong(dr2["LeaseContID"].ToString());
                        lnIssContID = AppGlobal.StrToLong(dr2["ContID"].ToString());
                        deIssStandAmount = AppGlobal.StrToDec(dr2["PerStanAmount"].ToString());
                        strIssMeterSign = dr2["MeterSign"].ToString();
                        strIssFeesStartD = AppGlobal.StrDateToDate(dr2["FeesStateDate"].ToString());
                        // The neighbour belongs to the same fee item only when all nine keys
                        // match: cost, customer, room, HandID, meter sign, IncidentID,
                        // LeaseContID, ContID and per-standard amount. Any difference sends the
                        // current row to the else branch, which closes the run at this row.
                        if (lnIssCostID == lnCostID && lnIssCustID == lnCustID && lnIssRoomID == lnRoomID && lnIssHandID == lnHandID && strIssMeterSign == strMeterSign && lnIssIncidentID == lnIncidentID && lnIssLeaseContID == lnLeaseContID && lnIssContID == lnContID && deStandAmount == deIssStandAmount)
                        {
                            // Unmetered fees are merged by date here. The metered branch below
                            // runs the same steps.
                            if (strMeterSign == "")
                            {
                                // The run continues when the neighbour starts on the current row's
                                // end date or on the day after. A row ending 2023-01-31 followed
                                // by one starting 2023-02-01 stays in the run. One starting
                                // 2023-02-02 closes it.
                                if (i2 != 0 && (AppGlobal.StrToDate(strEndD) == AppGlobal.StrToDate(strIssFeesStartD) || (AppGlobal.StrToDate(strEndD).AddDays(1) == AppGlobal.StrToDate(strIssFeesStartD))))
                                {
                                    //是连着的
                                    if (strIssQD == "")
                                    {
                                        // Only the first row of a run sets the start date and
                                        // start reading. Every later row moves the end forward and
                                        // adds its amount, so rows of 100 and 120 leave
                                        // deSumAmount at 220 when the run closes.
                                        strIssQD = strStartD;
                                    }
                                    strIssZD = strEndD;
                                    if (strIssQDe == "")
                                    {
                                        strIssQDe = strStartDe;
                                    }
                                    strIssZDe = strEndDe;
                                    deSumAmount += deCalAmount;
                                }
                                else
                                {
                                    // To close a run, the current row is folded into it first, and
                                    // then the whole run is written as one display row.
                                    if (strIssQD == "")
                                    {
                                        strIssQD = strStartD;
                                    }
                                    strIssZD = strEndD;
                                    if (strIssQDe == "")
                                    {
                                        strIssQDe = strStartDe;
                                    }
                                    strIssZDe = strEndDe;
                                    deSumAmount += deCalAmount;
                                    DataRow drFee = dtFees.NewRow();
                                    drFee["fymc"] = strCostName;
                                    // qj first gets the requested-period text. The unmetered path
                                    // then replaces it with the run's short year.month text.
                                    drFee["qj"] = strIssFYQJ;
                                    if (strMeterSign != "")
                                    {
                                        drFee["qd"] = strIssQDe;
                                        drFee["zd"] = strIssZDe;
                                        drFee["yl"] = (AppGlobal.StrToDec(strIssZDe) - AppGlobal.StrToDec(strIssQDe)).ToString();
                                        drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drFee["qd"] = strIssQD;
                                        drFee["zd"] = strIssZD;
                                        // When CompDateMonth gives a positive value for the run's
                                        // start and end, qj shows both ends as two-digit year and
                                        // month, e.g. 2023-01-01 to 2023-03-31 gives "23.1-23.3".
                                        // Otherwise it shows one year.month made from the start
                                        // year and the end month, e.g. "23.3". Substring(2, 2)
                                        // keeps the last two digits of a four-digit year.
                                        if (AppGlobal.CompDateMonth(strIssQD, strIssZD) > 0)
                                        {
                                            drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssQD).Month.ToString() + "-" + AppGlobal.StrToDate(strIssZD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                        }
                                        else
                                        {
                                            drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                        }
                                        // The Num value from StanMemo is shown as the usage with
                                        // "㎡" appended, so "85.5" becomes "85.5㎡". When strCommID
                                        // is "100022", the usage is blank. When Num is empty, the
                                        // cell is left unassigned, which prints as empty text.
                                        string s1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (s1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                s1 = s1 + "㎡";
                                                drFee["yl"] = s1;
                                            }
                                            else
                                            {
                                                drFee["yl"] = "";
                                            }
                                        }
                                        // Unmetered fees take their unit price from StanMemo's
                                        // StanAmount. Metered fees take it from Price.
                                        drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    // je stores the run's summed amount as text. It is parsed
                                    // again with StrToDec when the page totals are added up.
                                    drFee["je"] = deSumAmount.ToString();
                                    dtFees.Rows.Add(drFee);
                                    dtFees.AcceptChanges();
                                    // Clearing the run state after writing makes the next row
                                    // start a new run with its own start date and reading.
                                    strIssQD = "";
                                    strIssZD = "";
                                    strIssQDe = "";
                                    strIssZDe = "";
                                    deSumAmount = 0;
                                }
                            }
                            else
                            {
                                // Metered fees use the same date test, so consecutive readings of
                                // the same meter merge into one row.
                                if (i2 != 0 && (AppGlobal.StrToDate(strEndD) == AppGlobal.StrToDate(strIssFeesStartD) || (AppGlobal.StrToDate(strEndD).AddDays(1) == AppGlobal.StrToDate(strIssFeesStartD))))
                                {
                                    if (strIssQD == "")
                                    {
                                        strIssQD = strStartD;
                                    }
                                    strIssZD = strEndD;
                                    if (strIssQDe == "")
                                    {
                                        strIssQDe = strStartDe;
                                    }
                                    strIssZDe = strEndDe;
                                    deSumAmount += deCalAmount;
                                }
                                else
                                {
                                    if (strIssQD == "")
                                    {
                                        strIssQD = strStartD;
                                    }
                                    strIssZD = strEndD;
                                    if (strIssQDe == "")
                                    {
                                        strIssQDe = strStartDe;
                                    }
                                    strIssZDe = strEndDe;
                                    deSumAmount += deCalAmount;
                                    DataRow drFee = dtFees.NewRow();
                                    drFee["fymc"] = strCostName;
                                    drFee["qj"] = strIssFYQJ;
                                    if (strMeterSign != "")
                                    {
                                        drFee["qd"] = strIssQDe;
                                        drFee["zd"] = strIssZDe;
                                        // For metered fees, the usage is the end reading minus the
                                        // start reading across the whole run. Readings of 100 at
                                        // the start and 160 at the end give "60".
                                        drFee["yl"] = (AppGlobal.StrToDec(strIssZDe) - AppGlobal.StrToDec(strIssQDe)).ToString();
                                        // The metered unit price comes from StanMemo's Price
                                        // value.
                                        drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drFee["qd"] = strIssQD;
                                        drFee["zd"] = strIssZD;
                                        if (AppGlobal.CompDateMonth(strIssQD, strIssZD) > 0)
                                        {
                                            drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssQD).Month.ToString() + "-" + AppGlobal.StrToDate(strIssZD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                        }
                                        else
                                        {
                                            drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                        }
                                        string s1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (s1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                s1 = s1 + "㎡";
                                                drFee["yl"] = s1;
                                            }
                                            else
                                            {
                                                drFee["yl"] = "";
                                            }
                                        }
                                        drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }
                                    drFee["je"] = deSumAmount.ToString();
                                    dtFees.Rows.Add(drFee);
                                    dtFees.AcceptChanges();
                                    strIssQD = "";
                                    strIssZD = "";
                                    strIssQDe = "";
                                    strIssZDe = "";
                                    deSumAmount = 0;
                                }
                            }
                        }
                        else
                        {
                            // The neighbour differs, so the current row ends its run here. If no
                            // run was open, the row's own dates and amount make a display row by
                            // themselves.
                            if (strIssQD == "")
                            {
                                strIssQD = strStartD;
                            }
                            strIssZD = strEndD;
                            deSumAmount += deCalAmount;
                            if (strIssQDe == "")
                            {
                                strIssQDe = strStartDe;
                            }
                            strIssZDe = strEndDe;

                            DataRow drFee = dtFees.NewRow();
                            drFee["fymc"] = strCostName;
                            // qj is set from the run's dates before the metered test. So on this
                            // path, unlike the merged branches, a metered row also gets the
                            // year.month text.
                            if (AppGlobal.CompDateMonth(strIssQD, strIssZD) > 0)
                            {
                                drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssQD).Month.ToString() + "-" + AppGlobal.StrToDate(strIssZD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                            }
                            else
                            {
                                drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                            }
                            if (strMeterSign != "")
                            {
                                drFee["qd"] = strIssQDe;
                                drFee["zd"] = strIssZDe;
                                // The usage is computed from the run's readings rather than taken
                                // from Dosage. A start of 100 and an end of 130 give "30".
                                drFee["yl"] = (AppGlobal.StrToDec(strIssZDe) - AppGlobal.StrToDec(strIssQDe)).ToString();
                                drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drFee["qd"] = strIssQD;
                                drFee["zd"] = strIssZD;
                                if (AppGlobal.CompDateMonth(strIssQD, strIssZD) > 0)
                                {
                                    drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssQD).Month.ToString() + "-" + AppGlobal.StrToDate(strIssZD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                }
                                else
                                {
                                    drFee["qj"] = AppGlobal.StrToDate(strIssQD).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strIssZD).Month.ToString();
                                }
                                string s1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (s1 != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        s1 = s1 + "㎡";
                                        drFee["yl"] = s1;
                                    }
                                    else
                                    {
                                        drFee["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // On this path an empty Num sets the usage to empty text
                                    // explicitly.
                                    drFee["yl"] = "";
                                }
                                drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            drFee["je"] = deSumAmount.ToString();
                            dtFees.Rows.Add(drFee);
                            dtFees.AcceptChanges();
                            strIssQD = "";
                            strIssZD = "";
                            strIssQDe = "";
                            strIssZDe = "";
                            // The run is closed here, so all run state is reset.
                            deSumAmount = 0;
                        }
                        // The Iss comparison fields are cleared before the next row is read.
                        lnIssCostID = 0;
                        lnIssCustID = 0;
                        lnIssRoomID = 0;
                        lnIssHandID = 0;
                        strIssMeterSign = "";
                        strIssFeesStartD = "";
                    }
                    else
                    {
                        // Without combine mode, each fee row becomes one display row with its own
                        // DueAmount in je, and nothing is summed.
                        DataRow drFee = dtFees.NewRow();
                        drFee["fymc"] = strCostName;
                        if (strEndD != "")
                        {
                            // The period shows the two-digit year and month of the row's end date,
                            // so 2023-03-31 gives "23年3月". It falls back to FeesDueDate when the
                            // end date is empty.
                            drFee["qj"] = AppGlobal.StrToDate(strEndD).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndD).Month.ToString() + "月";
                        }
                        else
                        {
                            drFee["qj"] = AppGlobal.StrToDate(strDue).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDue).Month.ToString() + "月";
                        }
                        if (strMeterSign != "")
                        {
                            // Metered rows show the start and end readings and the Dosage value
                            // straight from StanMemo, with no subtraction.
                            drFee["qd"] = strStartDe;
                            drFee["zd"] = strEndDe;
                            drFee["yl"] = strSplDe;
                            drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            drFee["qd"] = strStartD;
                            drFee["zd"] = strEndD;
                            if (strEndD != "")
                            {
                                drFee["qj"] = AppGlobal.StrToDate(strEndD).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strEndD).Month.ToString() + "月";
                            }
                            else
                            {
                                drFee["qj"] = AppGlobal.StrToDate(strDue).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strDue).Month.ToString() + "月";
                            }
                            string s1 = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (s1 != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    s1 = s1 + "㎡";
                                    drFee["yl"] = s1;
                                }
                                else
                                {
                                    drFee["yl"] = "";
                                }
                            }
                            else
                            {
                                drFee["yl"] = "";
                            }
                            drFee["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        drFee["je"] = deFeeAmount.ToString();
                        dtFees.Rows.Add(drFee);
                        dtFees.AcceptChanges();
                    }
                    // i1 tracks the current row's index, so the neighbour lookup can use i1 + 1.
                    i1++;
                }
            }

            // The arrears query takes uncharged fees with debt left and IsPrec unset for the same
            // customer and room, due before the window start. It has no IsProperty or cost-ID
            // clause, so it covers every cost item.
            string strFee2 = @" and IsCharge = 0 ";
            strFee2 = strFee2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strFee2 += " and DebtsAmount > 0 ";
            strFee2 = strFee2 + " and AccountsDueDate < '" + strQryStateDate + "' ";
            strFee2 += "  and isnull(IsPrec,0) = 0  ";
            DBComTables.Charges.TbHSPRFees tbBal = new DBComTables.Charges.TbHSPRFees();
            tbBal.SQLEx = strFee2;
            //滞纳费
            DataTable dt2 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbBal);
            if (dt2.Rows.Count > 0)
            {
                for (int i1 = 0; i1 < dt2.Rows.Count; i1++)
                {
                    // Each arrears row's DebtsAmount is added into deTotPrec, which is shown as
                    // qqqf on the totals page. With no rows it stays 0.
                    deTotPrec += AppGlobal.StrToDec(dt2.Rows[i1]["DebtsAmount"].ToString());
                }
            }

            //写入低线表--单个打印
            if (dtFees.Rows.Count > 0)
            {
                int iTotalPage = 0;
                // Pages hold five rows each, rounded up. 12 rows give 12 / 5 + 1 = 3 pages, and 10
                // rows give exactly 2.
                if (dtFees.Rows.Count % 5 == 0)
                {
                    iTotalPage = dtFees.Rows.Count / 5;
                }
                else
                {
                    iTotalPage = dtFees.Rows.Count / 5 + 1;
                }

                // deMonAmount is declared outside the page loop, so it keeps adding up across
                // pages. The last page shows the total of all rows. The comparison below uses the
                // total of all rows, deMonAmountAll.
                decimal deMonAmount = 0;
                decimal deMonAmountAll = 0;
                // The sum of every je cell is the value the strCompSymbol test compares.
                for (int iAll = 0; iAll < dtFees.Rows.Count; iAll++) deMonAmountAll += AppGlobal.StrToDec(dtFees.Rows[iAll]["je"].ToString());
                for (int i1 = 0; i1 < iTotalPage; i1++)
                {
                    // iStart is one past the last row index on this page, capped at the row count.
                    // For 12 rows, page index 2 gives 15, which is capped to 12, so rows 10 and 11
                    // are written.
                    int iStart = (i1 + 1) * 5;
                    // iRealCide counts the slots filled on this page, from 1 to 5, and supplies
                    // the number in each tag name.
                    int iRealCide = 0;
                    System.Text.StringBuilder strRowDate = new System.Text.StringBuilder("");
                    // strArrDate gets no content in this method, so InsertReportPayment receives
                    // it as empty text.
                    System.Text.StringBuilder strArrDate = new System.Text.StringBuilder("");
                    decimal dePre = 0;
                    if (iStart > dtFees.Rows.Count)
                    {
                        iStart = dtFees.Rows.Count;
                    }
                    //编辑当前页数据
                    strRowDate.Append("<ROW>");

                    // The addressee line uses RoomSign from the first fee row. dt1 has at least
                    // one row here, because dtFees only gains rows from the loop over dt1.
                    strRowDate.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt1.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    strRowDate.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    // Slot numbers restart at 1 on every page, so each ROW uses tags fymc1 to je5
                    // whatever the page index. Only the cost name is passed through
                    // SecurityElement.Escape.
                    for (int i2 = i1 * 5; i2 < iStart; i2++)
                    {
                        iRealCide++;
                        strUnitName = @"fymc" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + System.Security.SecurityElement.Escape(dtFees.Rows[i2]["fymc"].ToString()) + "</" + strUnitName + ">");
                        strUnitName = @"qj" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["qj"].ToString() + "</" + strUnitName + ">");
                        strUnitName = @"qd" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["qd"].ToString() + "</" + strUnitName + ">");
                        strUnitName = @"zd" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["zd"].ToString() + "</" + strUnitName + ">");
                        strUnitName = @"yl" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["yl"].ToString() + "</" + strUnitName + ">");
                        strUnitName = @"dj" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["ddj"].ToString() + "</" + strUnitName + ">");
                        strUnitName = @"je" + iRealCide.ToString();
                        strRowDate.Append("<" + strUnitName + ">" + dtFees.Rows[i2]["je"].ToString() + "</" + strUnitName + ">");
                        deMonAmount += AppGlobal.StrToDec(dtFees.Rows[i2]["je"].ToString());
                    }
                    // This block only runs when dtFees has rows, so iIsEmpty is 0 when it reaches
                    // InsertReportPayment.
                    int iIsEmpty = 0;
                    if (dtFees.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to 5 are written as empty tags, so every page has the same
                    // set of tags. A page with 2 rows gets empty slots 3, 4 and 5.
                    for (int i2 = iRealCide + 1; i2 <= 5; i2++)
                    {
                        strUnitName = @"fymc" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"qj" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"qd" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"zd" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"yl" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"dj" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                        strUnitName = @"je" + i2.ToString();
                        strRowDate.Append("<" + strUnitName + "></" + strUnitName + ">");
                    }
                    // The prepaid balance is looked up again for each page by community and
                    // customer. Only the first returned row's PrecAmount is used, and dePre stays
                    // 0 when nothing is found.
                    DataTable dtPrec = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtPrec.Rows.Count > 0)
                    {
                        dePre = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());

                    }
                    // Only the sole page or the final page carries the totals. bcyj and bcyjdx get
                    // the rows' amount, qqqf the arrears, ljyj their sum and yjye the prepaid
                    // balance. Rows of 300 and 200 with 50 of arrears give bcyj 500 and ljyj 550.
                    if (iTotalPage == 1)
                    {
                        decimal deTotAmount = 0;
                        deTotAmount = deMonAmount + deTotPrec;
                        strRowDate.Append("<bcyj>" + deMonAmount + "</bcyj>");
                        strRowDate.Append("<bcyjdx>" + deMonAmount + "</bcyjdx>");
                        strRowDate.Append("<qqqf>" + deTotPrec + "</qqqf>");
                        strRowDate.Append("<ljyj>" + deTotAmount.ToString() + "</ljyj>");
                        strRowDate.Append("<yjye>" + dePre + "</yjye>");
                        strRowDate.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        strRowDate.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                        // nyr is today's date in the server culture's short date format.
                        strRowDate.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if (i1 + 1 == iTotalPage)
                        {

                            decimal deTotAmount = 0;
                            deTotAmount = deMonAmount + deTotPrec;
                            strRowDate.Append("<bcyj>" + deMonAmount + "</bcyj>");
                            strRowDate.Append("<bcyjdx>" + deMonAmount + "</bcyjdx>");
                            strRowDate.Append("<qqqf>" + deTotPrec + "</qqqf>");
                            strRowDate.Append("<ljyj>" + deTotAmount.ToString() + "</ljyj>");
                            strRowDate.Append("<yjye>" + dePre + "</yjye>");
                            strRowDate.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strRowDate.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                            strRowDate.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Pages before the last keep the total tags but leave them empty.
                            // Their signature line carries only the inscription, without CorpName.
                            strRowDate.Append("<bcyj></bcyj>");
                            strRowDate.Append("<bcyjdx></bcyjdx>");
                            strRowDate.Append("<qqqf></qqqf>");
                            strRowDate.Append("<ljyj></ljyj>");
                            strRowDate.Append("<yjye></yjye>");
                            strRowDate.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strRowDate.Append("<xqmc>" + strInscribe + "</xqmc>");
                            strRowDate.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    strRowDate.Append("</ROW>");
                    dt1.Dispose();

                    // A null strCompSymbol throws on ToString here, so callers pass text, even
                    // when it is empty.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Each page is saved separately under the same condition. With ">=" and a
                        // deAmount of 0, every page of a notice whose total is not negative is
                        // saved. "=" needs an exact decimal match. "<" and "<=" fall to default
                        // and save nothing.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deMonAmountAll != deAmount)
                                {
                                    // Saves this page's XML with the community ID, requested
                                    // period, user, customer and room, the empty second string,
                                    // iIsEmpty, a fixed 1 and UseRepID.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID.ToString(), strRoomID.ToString(), strRowDate.ToString(), strArrDate.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deMonAmountAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID.ToString(), strRoomID.ToString(), strRowDate.ToString(), strArrDate.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deMonAmountAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID.ToString(), strRoomID.ToString(), strRowDate.ToString(), strArrDate.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deMonAmountAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID.ToString(), strRoomID.ToString(), strRowDate.ToString(), strArrDate.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            default:
                                break;
                        }

                    }
                }
            }
        }
    }
}
