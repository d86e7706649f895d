/*
 * Builds the XML data rows for a payment notice print report for one customer's room. It stores
 * them through InsertReportPayment when the notice total passes the caller's comparison against
 * deAmount. Communities 121503, 121504 and 121505 get a single ten-slot page fed by a meter-fee
 * query, with SetRowHeight commands that shrink slots holding no positive amount. Every other
 * community gets seven-line pages built from an unpaid-fee query. In that path the fee rows are
 * first collected into an in-memory table, optionally merging consecutive periods of the same fee,
 * and then cut into pages. Only the last page carries the totals, prior arrears and prepayment
 * balance, and each page is stored by its own InsertReportPayment call with the same period, user,
 * customer, room and report ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using DBComTables;
using DBComTables.House;
using DBComTables.Charges;
using Dapper;
using System.Text;
using Newtonsoft.Json;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod:RepRecInterFace
    {
        #region 楼盘联打单
        /// <summary>
        /// 生成打印报表数据
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房间ID</param>
        /// <param name="strCommID">楼宇ID</param>
        /// <param name="strCorpID">企业ID</param>
        /// <param name="FeesStateDate">费用开始时间</param>
        /// <param name="FeesEndDate">费用结束时间</param>
        /// <param name="PrintContent">正文内容</param>
        /// <param name="IsProperty">是否物业费</param>
        /// <param name="strCostIDs">费用项目集合</param>
        /// <param name="CorpName">项目名称</param>
        /// <param name="CommName">楼盘名称</param>
        /// <param name="strInscribeName">落款名称</param>
        public void CrePaymentRepName_Room1215(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID
            , string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs
            , string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType,
            int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Only these three community IDs take the ten-slot layout. Any other value, null
            // included, falls to the seven-line paged layout in the else branch, since string
            // equality with a literal is simply false for null.
            if ((strCommID == "121503" || strCommID == "121504" || strCommID == "121505"))
            {
                // i counts the fee rows written, so after the fee loop it is the last slot number
                // used and padding starts at i + 1. j becomes 0 when the fee query returned rows
                // and 1 otherwise; it gates the row-height commands and the insert, and is passed
                // on to InsertReportPayment.
                int i = 0;
                int j;
                string strValue = "";
                // The template expects ten numbered slots, fymc1 through je10, and deValue keeps
                // one amount per slot.
                int iTotalRows = 10;
                // iRowNumStart and feeHeight feed the SetRowHeight commands: slot m maps to
                // template row iRowNumStart + (m - 1), so slot 3 is row 12.
                int iRowNumStart = 10;
                int feeHeight = 37;
                // Both stay empty when the room lookup returns no rows, so the yqr and dybh tags
                // are written empty rather than the method failing.
                string strName = "";//客户名称
                string strSign = "";//房间
                DBComTables.House.TbHSPRRoom v_HSPRRoom = new DBComTables.House.TbHSPRRoom();
                v_HSPRRoom.RoomID = AppGlobal.StrToLong(strRoomID);
                // The room is looked up by RoomID alone; the first returned row supplies the
                // customer name and room sign shown on the notice.
                DataTable dtRoom = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref v_HSPRRoom);
                if (dtRoom.Rows.Count > 0)
                {
                    DataRow drvRoom = dtRoom.Rows[0];
                    strName = drvRoom["CustName"].ToString();
                    strSign = drvRoom["RoomSign"].ToString();
                }
                #region 组装XML
                // strXMLData holds one <ROW> element of field tags, and strXMLCommand holds report
                // commands, here only row-height ones. Both are handed to InsertReportPayment as
                // plain strings.
                StringBuilder strXMLData = new StringBuilder("");
                StringBuilder strXMLCommand = new StringBuilder("");
                decimal deTotalAmount = 0;
                strXMLData.Append("<ROW>");
                // Text values from the caller and the database go through SecurityElement.Escape,
                // which turns characters such as &, < and > into entities so the row stays
                // well-formed.
                strXMLData.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "客户</xqmc>");
                strXMLData.Append("<yqr>" + System.Security.SecurityElement.Escape(strName) + "</yqr>");
                strXMLData.Append("<dybh>" + System.Security.SecurityElement.Escape(strSign) + "</dybh>");
                // iStartNum is printed as the demand number exactly as passed in; this method does
                // not advance it.
                strXMLData.Append("<jfdh>单号 Demand No." + iStartNum.ToString() + "</jfdh>");
                // fdrq is the server's current date in the current culture's short date format.
                strXMLData.Append("<fdrq>" + DateTime.Now.ToShortDateString() + "</fdrq>");
                // Fetches the fee rows for the customer and room in the requested period. Each
                // row's CostName, MinFeesDueDate, MaxFeesDueDate, DebtsAmount, Amount, MinDegree,
                // MaxDegree, Dosage, price and StanAmount fill one numbered slot.
                DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_MeterFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID)
                    , AppGlobal.StrToLong(strRoomID), FeesStateDate, FeesEndDate);
                i = 0;
                // deValue keeps each slot's DebtsAmount for the row-height pass further down;
                // slots with no fee stay at 0.
                decimal[] deValue = new decimal[iTotalRows];
                foreach (DataRow drv in dt.Rows)
                {
                    // The guard keeps an eleventh or later fee row from indexing past the array.
                    // Such rows still get their numbered tags and still add to the total.
                    if (i < deValue.Length)
                    {
                        deValue[i] = AppGlobal.StrToDec(drv["DebtsAmount"].ToString());
                    }
                    // Slots are 1-based, so the first fee row writes fymc1, fyqj1, je1 and so on.
                    i = i + 1;
                    strValue = "fymc" + i.ToString();
                    strXMLData.Append("<" + strValue + ">" + System.Security.SecurityElement.Escape(drv["CostName"].ToString()) + "</" + strValue + ">");
                    strValue = "fyqj" + i.ToString();
                    DateTime dtMin = AppGlobal.StrToDate(drv["MinFeesDueDate"].ToString());
                    DateTime dtMax = AppGlobal.StrToDate(drv["MaxFeesDueDate"].ToString());
                    // The period is written as year.month.day--year.month.day, with no zero
                    // padding, so a month of three prints as 3 rather than 03.
                    strXMLData.Append("<" + strValue + ">" + dtMin.Year.ToString() + "." + dtMin.Month.ToString() + "." + dtMin.Day.ToString() + "--" +
                        dtMax.Year.ToString() + "." + dtMax.Month.ToString() + "." + dtMax.Day.ToString() + "</" + strValue + ">");
                    strValue = "je" + i.ToString();
                    strXMLData.Append("<" + strValue + ">" + drv["DebtsAmount"].ToString() + "</" + strValue + ">");
                    decimal amount = AppGlobal.StrToDec(drv["Amount"].ToString());
                    // When Amount is positive, the slot shows start and end readings, usage and
                    // unit price from the query. When Amount is zero or negative, the reading
                    // cells stay empty and dj gets StanAmount, except for the case handled below.
                    if (amount > 0)
                    {
                        strValue = "qd" + i.ToString();
                        strXMLData.Append("<" + strValue + ">" + drv["MinDegree"].ToString() + "</" + strValue + ">");
                        strValue = "zd" + i.ToString();
                        strXMLData.Append("<" + strValue + ">" + drv["MaxDegree"].ToString() + "</" + strValue + ">");
                        strValue = "yl" + i.ToString();
                        strXMLData.Append("<" + strValue + ">" + drv["Dosage"].ToString() + "</" + strValue + ">");
                        strValue = "dj" + i.ToString();
                        strXMLData.Append("<" + strValue + ">" + drv["price"].ToString() + "</" + strValue + ">");
                    }
                    else
                    {
                        strValue = "qd" + i.ToString();
                        strXMLData.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "zd" + i.ToString();
                        strXMLData.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "yl" + i.ToString();
                        strXMLData.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "dj" + i.ToString();
                        // Only in community 121503 do these two named cost items leave dj empty.
                        // The other two communities always show StanAmount for rows whose Amount
                        // is not positive.
                        if (strCommID == "121503")
                        {
                            if (drv["CostName"].ToString() == "代收生活垃圾处理费" || drv["CostName"].ToString() == "代收电话费")
                            {
                                strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            }
                            else
                            {
                                strXMLData.Append("<" + strValue + ">" + drv["StanAmount"].ToString() + "</" + strValue + ">");
                            }
                        }
                        else
                        {
                            strXMLData.Append("<" + strValue + ">" + drv["StanAmount"].ToString() + "</" + strValue + ">");
                        }

                    }
                    // The total sums DebtsAmount over every returned row, including any beyond the
                    // tenth slot. It feeds dxje, xxje and the amount comparison.
                    deTotalAmount = deTotalAmount + AppGlobal.StrToDec(drv["DebtsAmount"].ToString());

                }
                // Pads the unused slots with empty tags so the template finds all ten sets. With 3
                // fees, h runs from 4 to 10; when ten or more rows came back, the loop body never
                // runs.
                for (int h = i + 1; h <= iTotalRows; h++)
                {
                    strValue = "fymc" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "fyqj" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "qd" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "zd" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "yl" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "dj" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                    strValue = "je" + h.ToString();
                    strXMLData.Append("<" + strValue + "></" + strValue + ">");
                }
                dt.Dispose();
                // j = 0 means there is something to print. j = 1, with no fee rows, skips both the
                // row-height commands and the insert below.
                if (dt.Rows.Count > 0)
                {
                    j = 0;
                }
                else
                {
                    j = 1;
                }
                if (j == 0)
                {
                    // Slot 1 is never shrunk. Every later slot whose recorded amount is zero or
                    // below gets a SetRowHeight command with height 0. For example, two fees with
                    // positive amounts leave slots 3 to 10 at 0, so rows 12 to 19 get commands.
                    for (int m = 1; m <= iTotalRows; m++)
                    {
                        decimal deVal = deValue[m - 1];
                        if (deVal <= 0)
                        {
                            if (m > 1)
                            {
                                int iRowNum = iRowNumStart + (m - 1);
                                // $RowNum$ stays in the command text as a literal placeholder
                                // multiplied by feeHeight; only the row number changes from slot
                                // to slot.
                                strXMLCommand.Append("<COMMAND>SetRowHeight (" + iRowNum.ToString() + "+ $RowNum$ * " + feeHeight.ToString() + "),0</COMMAND>");
                            }
                        }
                    }
                }
                // dxje and xxje both receive the same plain decimal total; no conversion to words
                // happens here.
                strXMLData.Append("<dxje>" + deTotalAmount.ToString() + "</dxje>");
                strXMLData.Append("<xxje>" + deTotalAmount.ToString() + "</xxje>");
                strXMLData.Append("</ROW>");
                #endregion 组装XML
                // Storage needs fee rows (j == 0) and a non-empty comparison symbol. Only the four
                // listed symbols store anything, so "<", "<=" or any other text inserts nothing.
                if (j == 0)
                {

                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Example: with symbol ">" and deAmount 0, the notice is stored only when
                        // the summed DebtsAmount is above 0. With "=" and deAmount 150, it is
                        // stored only for a total of exactly 150.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deTotalAmount != deAmount)
                                {
                                    // In all four cases j is 0 at this point and the argument
                                    // after it is 1. The data and command strings are the ones
                                    // built above.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                   UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), j, 1
                                   , UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deTotalAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                               UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), j, 1
                               , UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deTotalAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                               UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), j, 1
                               , UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (deTotalAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                               UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), j, 1
                               , UseRepID, LoginSQLConnStr);
                                }
                                break;

                        }
                    }

                }

            }
            else
            {
                // iAdditional is set on each page and passed to InsertReportPayment where the
                // ten-slot branch passes j.
                int iAdditional;
                string strValue = "";
                // deAdd sums DebtsAmount of unpaid fees due before the requested start date. It
                // prints as prior arrears (qqqf) and is added into ljyj on the last page.
                decimal deAdd;//以前的
                deAdd = 0;
                // The inscription name goes into xqmc: after CorpName on the last page, and alone
                // on earlier pages.
                string strSign = strInscribeName;
                // Single quotes are doubled because these dates are placed inside quoted SQL
                // literals below; a null date becomes an empty literal.
                string strSQLStateDate = (FeesStateDate ?? "").Replace("'", "''");
                string strSQLEndDate = (FeesEndDate ?? "").Replace("'", "''");
                #region 组装XML
                // dtvalue is the list of printable lines, filled by the fee loop and then cut into
                // pages of seven. All of its columns are strings, so je is parsed back to decimal
                // whenever it is summed.
                DataTable dtvalue = new DataTable();
                dtvalue.Columns.Add("fymc", typeof(System.String));
                dtvalue.Columns.Add("qj", typeof(System.String));
                dtvalue.Columns.Add("qd", typeof(System.String));
                dtvalue.Columns.Add("zd", typeof(System.String));
                dtvalue.Columns.Add("yl", typeof(System.String));
                dtvalue.Columns.Add("ddj", typeof(System.String));
                dtvalue.Columns.Add("je", typeof(System.String));
                // Builds the condition text for HSPR_ContributionsFees_Filter: unpaid, non-prepaid
                // fees of this customer and room with a positive debt. CustID and RoomID pass
                // through StrToLong, so only their numeric forms reach the SQL text.
                string strSQLEx = " and IsCharge = 0 ";
                strSQLEx = strSQLEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strSQLEx += " and DebtsAmount > 0 ";
                strSQLEx += "  and isnull(IsPrec,0) = 0  ";
                // An IsProperty of "2" leaves the property flag unfiltered. Any other value is
                // converted with StrToInt and matched against isnull(IsProperty,0).
                if (IsProperty != "2")
                {
                    strSQLEx = strSQLEx + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // Every character except digits and commas is removed from the cost ID list
                    // before it goes into the IN clause, so "12, 15;x" becomes "12,15".
                    strSQLEx = strSQLEx + " and CostID in ( " + System.Text.RegularExpressions.Regex.Replace(strCostIDs, "[^0-9,]", "") + ")";
                }
                string strDT = "AccountsDueDate between '" + strSQLStateDate + "' and '" + strSQLEndDate + "'";
                // With type 2, a fee also qualifies when NewAccountsDuedate falls in the range.
                // The next step wraps the whole date test in parentheses, so this OR cannot bypass
                // the customer, room and debt conditions.
                if (iFeesDueDateType == 2)
                {
                    strDT = strDT + " or NewAccountsDuedate between '" + strSQLStateDate + "' and '" + strSQLEndDate + "' ";
                }
                strSQLEx = strSQLEx + " and (" + strDT + ")";
                DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSQLEx);
                // With no rows, dtvalue stays empty and nothing is stored, but the arrears query
                // below still runs.
                if (dt.Rows.Count > 0)
                {
                    // These hold the current row's values. The strComb values and deCombAmount
                    // carry a merged group across rows in merge mode and are cleared after each
                    // group is written.
                    string strCostName = "";
                    string strFeesDueDate = "";
                    string strRowStateDate = "";
                    string strRowEndDate = "";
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
                    decimal dePerStanAmount = 0;
                    decimal deDueAmount = 0;
                    string strPeriod = "";
                    string strStanMemo = "";
                    string strCombStateDate = "";
                    string strCombEndDate = "";
                    string strCombStartDegree = "";
                    string strCombEndDegree = "";
                    decimal deCombAmount = 0;
                    int iRowCount = dt.Rows.Count;
                    // A single row has nothing to merge with, so merge mode is switched off and
                    // the row takes the plain per-row path.
                    if (dt.Rows.Count == 1)
                    {
                        strIsComb = "0";
                    }
                    int iIndex = 0;
                    foreach (DataRow drv in dt.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(drv["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(drv["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(drv["RoomID"].ToString());
                        lHandID = AppGlobal.StrToLong(drv["HandID"].ToString());
                        lIncidentID = AppGlobal.StrToLong(drv["IncidentID"].ToString());
                        lLeaseContID = AppGlobal.StrToLong(drv["LeaseContID"].ToString());
                        lContID = AppGlobal.StrToLong(drv["ContID"].ToString());
                        dePerStanAmount = AppGlobal.StrToDec(drv["PerStanAmount"].ToString());
                        strMeterSign = drv["MeterSign"].ToString();
                        strStanMemo = drv["StanMemo"].ToString();
                        strCostName = drv["CostName"].ToString();
                        strFeesDueDate = drv["FeesDueDate"].ToString();
                        strRowStateDate = AppGlobal.StrDateToDate(drv["FeesStateDate"].ToString());
                        strRowEndDate = AppGlobal.StrDateToDate(drv["FeesEndDate"].ToString());
                        // Readings and usage come from named values inside the row's StanMemo
                        // text, not from separate table columns.
                        strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                        // strPeriod is the requested period, not the row's own dates. It is
                        // reassigned only for rows that have a FeesDueDate; otherwise it keeps the
                        // value from an earlier row, or stays empty.
                        if (strFeesDueDate != "")
                        {
                            strPeriod = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");
                        }
                        // Line amounts use DueAmount, while the query filtered on DebtsAmount > 0.
                        deDueAmount = AppGlobal.StrToDec(drv["DueAmount"].ToString());
                        if (strIsComb == "1")
                        {
                            //与下一条费用比较，连续的同类费用合并
                            int iNext = iIndex + 1;
                            // On the last row iNext wraps to 0. Because blnContinuous requires
                            // iNext != 0, the last row always closes and writes its group.
                            if (iNext >= iRowCount)
                            {
                                iNext = 0;
                            }
                            DataRow drNext = dt.Rows[iNext];
                            long lNextCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                            long lNextCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                            long lNextRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());
                            long lNextHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                            long lNextIncidentID = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                            long lNextLeaseContID = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                            long lNextContID = AppGlobal.StrToLong(drNext["ContID"].ToString());
                            decimal deNextPerStanAmount = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                            string strNextMeterSign = drNext["MeterSign"].ToString();
                            string strNextStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
                            // Two rows count as the same fee when cost, customer, room, HandID,
                            // meter sign, incident, lease contract, contract and per-unit standard
                            // amount all match.
                            bool blnSameFee = lNextCostID == lCostID && lNextCustID == lCustID && lNextRoomID == lRoomID && lNextHandID == lHandID
                                && strNextMeterSign == strMeterSign && lIncidentID == lNextIncidentID && lLeaseContID == lNextLeaseContID
                                && lContID == lNextContID && dePerStanAmount == deNextPerStanAmount;
                            // Continuity also needs the next row to start on the day this row ends
                            // or on the day after. For example, two rows of fee A covering
                            // consecutive months merge; if the row after them is fee B, A's group
                            // is written at the second row.
                            bool blnContinuous = iNext != 0 && blnSameFee
                                && (AppGlobal.StrToDate(strRowEndDate) == AppGlobal.StrToDate(strNextStateDate)
                                || AppGlobal.StrToDate(strRowEndDate).AddDays(1) == AppGlobal.StrToDate(strNextStateDate));
                            // The first row of a group fixes the start date and start reading.
                            // Each later row moves the end date and end reading forward and adds
                            // its DueAmount.
                            if (strCombStateDate == "")
                            {
                                strCombStateDate = strRowStateDate;
                            }
                            strCombEndDate = strRowEndDate;
                            if (strCombStartDegree == "")
                            {
                                strCombStartDegree = strStartDegree;
                            }
                            strCombEndDegree = strEndDegree;
                            deCombAmount = deCombAmount + deDueAmount;
                            // The group ends here. One dtvalue line is written from the
                            // accumulated values, and the accumulators are reset so the next row
                            // opens a new group.
                            if (!blnContinuous)
                            {
                                string strCombPeriod = AppGlobal.StrToDate(strCombStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(strCombEndDate).ToString("yyyy年MM月dd日");
                                DataRow drValue = dtvalue.NewRow();
                                drValue["fymc"] = strCostName;
                                // For a metered line, qj shows the requested period when the next
                                // row is the same fee but not continuous, which covers a date gap
                                // or the last row wrapping onto a same-fee first row. Otherwise qj
                                // shows the group's own period. Non-metered lines have qj
                                // overwritten with the group period below.
                                if (blnSameFee)
                                {
                                    drValue["qj"] = strPeriod;
                                }
                                else
                                {
                                    drValue["qj"] = strCombPeriod;
                                }
                                // A non-empty MeterSign means usage is recomputed as the group's
                                // end reading minus its start reading, so readings 120 and 180
                                // give 60. The price comes from the StanMemo of the group's last
                                // row.
                                if (strMeterSign != "")
                                {
                                    drValue["qd"] = strCombStartDegree;
                                    drValue["zd"] = strCombEndDegree;
                                    drValue["yl"] = (AppGlobal.StrToDec(strCombEndDegree) - AppGlobal.StrToDec(strCombStartDegree)).ToString();
                                    drValue["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    // Non-metered lines put the group's start and end dates into
                                    // the reading columns qd and zd.
                                    drValue["qd"] = strCombStateDate;
                                    drValue["zd"] = strCombEndDate;
                                    drValue["qj"] = strCombPeriod;
                                    string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    // Num is shown with a square-metre sign, except in community
                                    // 100022 or when StanMemo has no Num, where usage is blank.
                                    if (strNum != "" && strCommID.ToString() != "100022")
                                    {
                                        drValue["yl"] = strNum + "㎡";
                                    }
                                    else
                                    {
                                        drValue["yl"] = "";
                                    }
                                    drValue["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }
                                drValue["je"] = deCombAmount.ToString();
                                dtvalue.Rows.Add(drValue);
                                // AcceptChanges marks the new line as unchanged; from here on the
                                // table is only read.
                                dtvalue.AcceptChanges();
                                strCombStateDate = "";
                                strCombEndDate = "";
                                strCombStartDegree = "";
                                strCombEndDegree = "";
                                deCombAmount = 0;
                            }
                        }
                        else
                        {
                            // Without merging, each fee row becomes its own line, with its own
                            // dates, the StanMemo readings and usage, and its DueAmount.
                            DataRow drValue = dtvalue.NewRow();
                            drValue["fymc"] = strCostName;
                            // When the row has an end date, qj shows the row's own start-to-end
                            // dates.
                            if (strRowEndDate != "")
                            {
                                drValue["qj"] = AppGlobal.StrToDate(strRowStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(strRowEndDate).ToString("yyyy年MM月dd日");
                            }
                            else
                            {
                                drValue["qj"] = "没有抄表开始时间，截止时间为：" + AppGlobal.StrToDate(strRowEndDate).ToString("yyyy年MM月dd日");
                            }
                            if (strMeterSign != "")
                            {
                                drValue["qd"] = strStartDegree;
                                drValue["zd"] = strEndDegree;
                                drValue["yl"] = strDosage;
                                drValue["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drValue["qd"] = strRowStateDate;
                                drValue["zd"] = strRowEndDate;
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "" && strCommID.ToString() != "100022")
                                {
                                    drValue["yl"] = strNum + "㎡";
                                }
                                else
                                {
                                    drValue["yl"] = "";
                                }
                                drValue["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            drValue["je"] = deDueAmount.ToString();
                            dtvalue.Rows.Add(drValue);
                            dtvalue.AcceptChanges();
                        }
                        iIndex = iIndex + 1;
                    }
                }
                // The arrears query covers the same customer and room: unpaid, positive
                // DebtsAmount, due before the requested start, and not prepaid. It applies neither
                // the IsProperty filter nor the cost-ID filter.
                DBComTables.Charges.TbHSPRFees v_HSPRCost = new DBComTables.Charges.TbHSPRFees();
                string strSQLExWB = " and IsCharge = 0 ";
                strSQLExWB = strSQLExWB + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strSQLExWB += " and DebtsAmount > 0 ";
                strSQLExWB = strSQLExWB + " and AccountsDueDate < '" + strSQLStateDate + "' ";
                strSQLExWB += "  and isnull(IsPrec,0) = 0  ";
                v_HSPRCost.SQLEx = strSQLExWB;
                DataTable dtCost = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref v_HSPRCost);
                if (dtCost.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCost.Rows.Count; i++)
                    {
                        // Arrears use DebtsAmount, the same column the period's fee filter above
                        // requires to be > 0.
                        deAdd = deAdd + AppGlobal.StrToDec(dtCost.Rows[i]["DebtsAmount"].ToString());
                    }
                }
                // Pages are built only when there are lines. If there are no lines, nothing is
                // stored even when arrears exist.
                if (dtvalue.Rows.Count > 0)
                {
                    int j = 0;
                    // The page count is the line count divided by 7, rounded up, so 15 lines give
                    // 3 pages holding 7, 7 and 1 lines.
                    if (dtvalue.Rows.Count % 7 == 0)
                    {
                        j = dtvalue.Rows.Count / 7;
                    }
                    else
                    {
                        j = dtvalue.Rows.Count / 7 + 1;
                    }
                    decimal deTotalAmount;
                    // deTotalAmount is declared outside the page loop, so it is a running total.
                    // On the last page it equals all lines; each page's amount comparison uses
                    // the whole notice's total.
                    deTotalAmount = 0;
                    // deNoticeTotal is summed once over all lines before paging, so every page's
                    // insert test sees the same figure.
                    decimal deNoticeTotal = 0;
                    for (int n = 0; n < dtvalue.Rows.Count; n++)
                    {
                        deNoticeTotal = deNoticeTotal + AppGlobal.StrToDec(dtvalue.Rows[n]["je"].ToString());
                    }
                    for (int k = 0; k < j; k++)
                    {
                        // g is the exclusive end index of page k, capped at the line count. With
                        // 15 lines, page k = 2 covers index 14 only.
                        int g = (k + 1) * 7;
                        int i = 0;
                        StringBuilder strXMLData = new StringBuilder("");
                        StringBuilder strXMLCommand = new StringBuilder("");
                        decimal dePrecAmount;
                        dePrecAmount = 0;
                        if (g > dtvalue.Rows.Count)
                        {
                            g = dtvalue.Rows.Count;
                        }
                        strXMLData.Append("<ROW>");
                        // The header uses the customer name and room sign from the first fee row,
                        // and the requested period rather than per-line dates.
                        strXMLData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        strXMLData.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        for (int l = k * 7; l < g; l++)
                        {
                            // i restarts at 0 on each page, so every page numbers its slots from 1
                            // to 7.
                            i = i + 1;
                            strValue = "fymc" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + System.Security.SecurityElement.Escape(dtvalue.Rows[l]["fymc"].ToString()) + "</" + strValue + ">");
                            strValue = "qj" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["qj"].ToString() + "</" + strValue + ">");
                            strValue = "qd" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["qd"].ToString() + "</" + strValue + ">");
                            strValue = "zd" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["zd"].ToString() + "</" + strValue + ">");
                            strValue = "yl" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["yl"].ToString() + "</" + strValue + ">");
                            strValue = "dj" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["ddj"].ToString() + "</" + strValue + ">");
                            strValue = "je" + i.ToString();
                            strXMLData.Append("<" + strValue + ">" + dtvalue.Rows[l]["je"].ToString() + "</" + strValue + ">");
                            deTotalAmount = deTotalAmount + AppGlobal.StrToDec(dtvalue.Rows[l]["je"].ToString());
                        }
                        // This block runs only when dtvalue has lines, so iAdditional is 0 on
                        // every page.
                        if (dtvalue.Rows.Count > 0)
                        {
                            iAdditional = 0;
                        }
                        else
                        {
                            iAdditional = 1;
                        }
                        // Pads the page to seven slots; a last page with one line gets slots 2 to
                        // 7 written empty.
                        for (int h = i + 1; h <= 7; h++)
                        {
                            strValue = "fymc" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "qj" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "qd" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "zd" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "yl" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "dj" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                            strValue = "je" + h.ToString();
                            strXMLData.Append("<" + strValue + "></" + strValue + ">");
                        }
                        // The prepayment balance is the first row's PrecAmount for this community
                        // and customer, with 0 passed as the third argument, and it stays 0 when
                        // no row comes back. It is queried on every page but printed only on the
                        // last.
                        DataTable dtPrec = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID)
                                , AppGlobal.StrToLong(strCustID), 0);
                        if (dtPrec.Rows.Count > 0)
                        {
                            dePrecAmount = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());
                        }
                        // Totals appear only on the last page, which is the only page when j is 1.
                        // Example: 300 on page 1, 200 on page 2 and arrears of 50 leave page 1's
                        // amounts blank, while page 2 shows bcyj 500, qqqf 50 and ljyj 550.
                        if (j == 1)
                        {
                            decimal deTot;
                            deTot = 0;
                            deTot = deTotalAmount + deAdd;
                            // bcyj and bcyjdx get the same number. ljyj adds the arrears, while
                            // yjye is shown on its own and is not subtracted from anything.
                            strXMLData.Append("<bcyj>" + deTotalAmount + "</bcyj>");
                            strXMLData.Append("<bcyjdx>" + deTotalAmount + "</bcyjdx>");
                            strXMLData.Append("<qqqf>" + deAdd + "</qqqf>");
                            strXMLData.Append("<ljyj>" + deTot.ToString() + "</ljyj>");
                            //查询预缴，抵扣
                            strXMLData.Append("<yjye>" + dePrecAmount + "</yjye>");
                            strXMLData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXMLData.Append("<xqmc>" + CorpName + " " + strSign + "</xqmc>");
                            strXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            if ((k + 1) == j)
                            {
                                decimal deTot;
                                deTot = 0;
                                deTot = deTotalAmount + deAdd;
                                strXMLData.Append("<bcyj>" + deTotalAmount + "</bcyj>");
                                strXMLData.Append("<bcyjdx>" + deTotalAmount + "</bcyjdx>");
                                strXMLData.Append("<qqqf>" + deAdd + "</qqqf>");
                                strXMLData.Append("<ljyj>" + deTot.ToString() + "</ljyj>");
                                strXMLData.Append("<yjye>" + dePrecAmount + "</yjye>");
                                strXMLData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                strXMLData.Append("<xqmc>" + CorpName + " " + strSign + "</xqmc>");
                                strXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Earlier pages keep the amount tags present but empty, so the
                                // template prints them blank, and xqmc carries only the
                                // inscription name.
                                strXMLData.Append("<bcyj></bcyj>");
                                strXMLData.Append("<bcyjdx></bcyjdx>");
                                strXMLData.Append("<qqqf></qqqf>");
                                strXMLData.Append("<ljyj></ljyj>");
                                strXMLData.Append("<yjye></yjye>");
                                strXMLData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                strXMLData.Append("<xqmc>" + strSign + "</xqmc>");
                                strXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                        }
                        strXMLData.Append("</ROW>");
                        dt.Dispose();
                        // Each page is stored as its own report row when the whole notice's total
                        // satisfies the comparison, so all pages of a notice are stored together.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (deNoticeTotal != deAmount)
                                    {
                                        // Unlike the ten-slot branch, the comparison uses
                                        // deNoticeTotal, which is built from the DueAmount-based
                                        // je values. The page's own data and its iAdditional value
                                        // are passed through.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), iAdditional, 1
                                , UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (deNoticeTotal > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), iAdditional, 1
                                , UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (deNoticeTotal >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), iAdditional, 1
                                , UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (deNoticeTotal == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate,
                                UserCode, strCustID, strRoomID, strXMLData.ToString(), strXMLCommand.ToString(), iAdditional, 1
                                , UseRepID, LoginSQLConnStr);
                                    }

                                    break;

                            }
                        }
                    }

                }
                #endregion 组装XML
            }
        }
        #endregion 
    }
}
