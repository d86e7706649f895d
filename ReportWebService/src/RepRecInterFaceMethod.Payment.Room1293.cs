/*
 * Builds a paged payment notice for one customer and room. It selects fee rows with IsCharge = 0
 * and a positive DebtsAmount whose due date falls in the requested period, turns them into display
 * lines, adds the earlier debts and a PrecAmount balance, and emits each page as an XML ROW
 * fragment. CrePaymentRepName_Room1293 works in three stages in a fixed order: a filtered fee
 * query, a loop that fills the seven-column dataSource table (optionally merging neighbouring rows
 * of one charge into a single line), and a paging loop that writes five lines per page. Pages
 * reach InsertReportPayment only when strCompSymbol and deAmount select them.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

using BusinessRule;
using DBComTables;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 打印收款通知单
        /// </summary>
        /// <param name="LoginSQLConnStr">登陆的数据库链接</param>
        /// <param name="strRoomID">房间ID</param>
        /// <param name="FeesEndDate">周期止</param>
        /// <param name="IsProperty">是否物业费附加</param>
        /// <param name="strCostIDs">收费类型ID</param>
        /// <param name="FeesStateDate">周期起</param>
        /// <param name="strCorpID">企业ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="PrintContent">附加内容</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="CorpName">企业名称</param>

        public void CrePaymentRepName_Room1293
            (string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID,
             string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty,
             string strCostIDs, string CorpName, string CommName,string UserCode, string strInscribeName, int iFeesDueDateType , int iStartNum, long UseRepID,string strIsComb,string strCompSymbol,decimal deAmount)
        {
            // iIsEmpty is sent with each stored page. It is set to 0 inside the paging loop, and
            // that loop only runs when at least one line exists.
            int iIsEmpty=0;
            // strName first holds the due-month label of the current fee row, in yyyy年MM月 form.
            // The paging stage later reuses it as the XML element name. When a row has no
            // FeesDueDate, the label from an earlier row is kept.
            string strName = "";
            // Sum of DebtsAmount over matching fees due before the period start. The second query
            // fills it, and it is printed in qqqf and added into ljyj.
            decimal deOldDebts = 0;
            string strInscribe = strInscribeName;

            // Single quotes are doubled so the date text stays inside the quoted SQL literal it is
            // pasted into, and a null date becomes an empty string. The page header still parses
            // the raw FeesStateDate and FeesEndDate.
            string strStateDateSql = (FeesStateDate ?? "").Replace("'", "''");
            string strEndDateSql = (FeesEndDate ?? "").Replace("'", "''");

            // dataSource holds one display line per output row, all stored as text. fymc receives
            // CostName, qj a period label, qd and zd a start and end (dates or meter readings), yl
            // a usage or area text, ddj a StanMemo price entry, and je the amount. Its rows are
            // later cut into pages of five.
            System.Data.DataTable dataSource = new System.Data.DataTable();

            dataSource.Columns.Add("fymc", typeof(string));
            dataSource.Columns.Add("qj", typeof(string));
            dataSource.Columns.Add("qd", typeof(string));
            dataSource.Columns.Add("zd", typeof(string));
            dataSource.Columns.Add("yl", typeof(string));
            dataSource.Columns.Add("ddj", typeof(string));
            dataSource.Columns.Add("je", typeof(string));

            // The fee filter is a SQL fragment of conditions each starting with "and". It keeps
            // rows of this customer and room with IsCharge = 0, a positive DebtsAmount and IsPrec
            // null or 0.
            string strSql = " and IsCharge = 0 ";
            // CustID and RoomID pass through StrToLong and are written back as numbers, so only
            // number text reaches the SQL.
            strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            
                strSql += " and DebtsAmount > 0 ";
                strSql += "  and isnull(IsPrec,0) = 0  ";
                //物业费附加
                if (IsProperty != "2")
                {
                    strSql = strSql + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }

                //欠费类型
                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // Every character except digits and commas is removed before the list goes
                    // into IN. For example, "3, 7;x" becomes "3,7".
                    strSql = strSql + " and CostID in ( " + Regex.Replace(strCostIDs ?? "", "[^0-9,]", "")  + ")";
                }
                  // BETWEEN includes both ends, so fees due on the first or last day of the period
                  // are selected.
                  string strSql1 = "AccountsDueDate between '" + strStateDateSql + "' and '" + strEndDateSql + "'"  ;
                    // With iFeesDueDateType 2, a row also qualifies when its NewAccountsDuedate
                    // lies in the period. The next line wraps both tests in parentheses so the OR
                    // cannot bypass the customer, room and debt conditions.
                    if (iFeesDueDateType == 2)
                        strSql1 = strSql1 + " or NewAccountsDuedate between '" + strStateDateSql + "' and '" + strEndDateSql + "' ";
                    strSql = strSql + " and (" + strSql1 + ")";


                BusinessRule.TWBusinRule bus = new BusinessRule.TWBusinRule(LoginSQLConnStr);
                // dt holds the matching fee rows. Merging compares each row only with the one
                // after it, so rows of one charge are joined only when the query returns them next
                // to each other. The first row also supplies CustName and RoomSign for every page
                // header.
                System.Data.DataTable dt = bus.HSPR_ContributionsFees_Filter(strSql);

                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStanMemo = "";
                long iCostID = 0;
                long iCustID = 0;
                long iRoomID = 0;
                long iHandID = 0;
                long iIncidentID = 0;
                long iLeaseContID = 0;
                long iContID = 0;

                // The _Next key values are read from the row after the current one in merge mode,
                // and they are compared with the current row's keys.
                long iCostID_Next = 0;
                long iCustID_Next = 0;
                long iRoomID_Next = 0;
                long iHandID_Next = 0;
                long iIncidentID_Next = 0;
                long iLeaseContID_Next = 0;
                long iContID_Next = 0;

                string strMeterSign = "";
                decimal deStanAmount = 0;
                decimal deDueAmount = 0;
                // deCountAmt is the running amount of the run being merged. Each row of the run
                // adds its DueAmount, and the sum resets to 0 once the run's line is written.
                decimal deCountAmt = 0;
                decimal deTotalAmt = 0;
                string strFee_MeterSign = "";


                string strFeesStateDate_1 = "";
                // strFeesStateDate_Next, strFeesEndDate_Next and the two degree strings are run
                // accumulators, not next-row values. They keep the first start and the latest end
                // of the current run, and an empty string means no run is open.
                string strFeesStateDate_Next = "";

                string strFeesEndDate_Next = "";
                string strDegreeStart_Next = "";
                string strDegreeEnd_Next = "";

                decimal deStanAmount_1 = 0;

                string strValue = "";
                string strValue_1 = "";

                int iRows1 = dt.Rows.Count;
                // A table with exactly one fee row is always written by the unmerged branch,
                // whatever strIsComb was passed.
                if (dt.Rows.Count == 1)
                    strIsComb = "0";
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow dr = dt.Rows[j];

                    // Keys are parsed with StrToLong so the merge test compares them as numbers.
                    iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    iCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    iHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    iIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    iLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    iContID = AppGlobal.StrToLong(dr["ContID"].ToString());

                    // PerStanAmount is part of the merge key, so two rows join only when their
                    // per-unit standard amounts are also equal.
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();


                    // StanMemo is a text from which GetStanMemoValue pulls named entries:
                    // StartDegree, EndDegree, Dosage, Price, Num and StanAmount. These feed the
                    // qd, zd, yl and ddj columns.
                    strStanMemo = dr["StanMemo"].ToString();

                    strCostName = dr["CostName"].ToString();
                    strFeesDueDate = dr["FeesDueDate"].ToString();
                    strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // StartDegree and EndDegree are the readings shown for metered rows. In a
                    // merged run, the first row's start and the last row's end are kept.
                    strValue = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strValue_1 = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");

                    string strVal1;
                    strVal1 = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    if (strFeesDueDate != "")
                    {
                        strName = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    deDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());

                    // deTotalAmt is this row's DueAmount, which is the value added to a merged
                    // run.
                    deTotalAmt = deDueAmount;

                    // strIsComb "1" merges consecutive rows of one charge into one line. Any other
                    // value writes one line per fee row.
                    if (strIsComb == "1")
                    {
                    // The index wraps to 0 instead of running past the table, so a row can be
                    // read, but the last row always closes its run.
                    int iNext = j + 1;
                    if (iNext >= iRows1)
                        iNext = 0;

                    // dr1 is read only to decide whether the current row continues into it. Its
                    // own values are taken when the loop reaches it.
                    DataRow dr1 = dt.Rows[iNext];
                    iCostID_Next = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    iCustID_Next = AppGlobal.StrToLong(dr1["CustID"].ToString());
                    iRoomID_Next = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    iHandID_Next = AppGlobal.StrToLong(dr1["HandID"].ToString());
                    iIncidentID_Next = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                    iLeaseContID_Next = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                    iContID_Next = AppGlobal.StrToLong(dr1["ContID"].ToString());

                    deStanAmount_1 = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                    strFee_MeterSign = dr1["MeterSign"].ToString();

                    strFeesStateDate_1 = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());




                    // A row runs on into the next only when all nine values match: CostID, CustID,
                    // RoomID, HandID, MeterSign, IncidentID, LeaseContID, ContID and
                    // PerStanAmount. A difference in any one of them closes the run at the current
                    // row.
                    if ((iCostID_Next == iCostID) && (iCustID_Next == iCustID) && (iRoomID_Next == iRoomID) && (iHandID_Next == iHandID) &&
                        (strFee_MeterSign == strMeterSign) && (iIncidentID == iIncidentID_Next) && (iLeaseContID == iLeaseContID_Next) && (iContID == iContID_Next) &&
                        (deStanAmount == deStanAmount_1))
                    {
                        // The empty and non-empty MeterSign branches keep runs by the same rule.
                        // They differ only in which columns the closing line fills.
                        if (strMeterSign == "")
                        {
                            // The run continues when the next row starts on the day this row ends
                            // or on the following day. For example, a period ending on day 31
                            // followed by one starting on day 1 of the next month chains together.
                            if (iNext != 0 && ((AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_1)) || (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_1))))
                            {

                                // Only the first row of a run sets the start date and start
                                // reading. Later rows move the end date, end reading and amount
                                // forward, and no line is written yet.
                                if (strFeesStateDate_Next == "")
                                    strFeesStateDate_Next = strFeesStateDate;
                                strFeesEndDate_Next = strFeesEndDate;
                                if (strDegreeStart_Next == "")
                                    strDegreeStart_Next = strValue;
                                strDegreeEnd_Next = strValue_1;
                                
                                deCountAmt = deCountAmt + deTotalAmt;

                            }
                            else
                            {
                                // A date gap ends the run at this row. The row joins the run, and
                                // one line is written for the whole run. For example, three
                                // back-to-back monthly rows of 100 each give one line with je 300.
                                if (strFeesStateDate_Next == "")
                                    strFeesStateDate_Next = strFeesStateDate;
                                strFeesEndDate_Next = strFeesEndDate;
                                if (strDegreeStart_Next == "")
                                    strDegreeStart_Next = strValue;
                                strDegreeEnd_Next = strValue_1;

                                deCountAmt = deCountAmt + deTotalAmt;
                                DataRow drNew = dataSource.NewRow();

                                // The CostName, StanMemo entries and due-month label on a closing
                                // line all come from the last row of the run.
                                drNew["fymc"] = strCostName;
                                drNew["qj"] = strName;
                                if (strMeterSign != "")
                                {
                                    drNew["qd"] = strDegreeStart_Next;
                                    drNew["zd"] = strDegreeEnd_Next;
                                    drNew["yl"] = (AppGlobal.StrToDec(strDegreeEnd_Next) - AppGlobal.StrToDec(strDegreeStart_Next)).ToString();
                                    drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                                }
                                else
                                {
                                    // For unmetered runs, qd and zd show the run's first start
                                    // date and last end date, and qj is replaced by a year.month
                                    // label built from them.
                                    drNew["qd"] = strFeesStateDate_Next;
                                    drNew["zd"] = strFeesEndDate_Next;

                                    // A positive CompDateMonth result gives a range label from
                                    // start year.month to end year.month. Otherwise, a single
                                    // label joins the start year with the end month. Substring(2,
                                    // 2) keeps the last two digits of a four-digit year, so a year
                                    // ending in 24 with months 3 to 5 gives 24.3-24.5.
                                    if (AppGlobal.CompDateMonth(strFeesStateDate_Next, strFeesEndDate_Next) > 0)
                                        drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Next).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();
                                    else
                                        drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString(); 

                                    string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strNum != "")
                                    {
                                        // Num is shown with a ㎡ suffix except for community ID
                                        // 100022, where yl is blank. With no Num entry the column
                                        // is left unset and prints as empty text.
                                        if(strCommID.ToString()!="100022")
                                        {
                                            strNum = strNum + "㎡";
                                            drNew["yl"] = strNum;
                                        }
                                        else
                                        {
                                            drNew["yl"] = "";
                                        }
                                        
                                    }

                                    // ddj takes the StanAmount memo entry on unmetered lines and
                                    // the Price entry on metered ones.
                                    drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    
                                }
                                // je is the whole run's accumulated total, not the closing row's
                                // amount.
                                drNew["je"] = deCountAmt.ToString();

                                dataSource.Rows.Add(drNew);
                                dataSource.AcceptChanges();


                                // Clearing the accumulators opens a new run, so the next row sets
                                // its own start date and start reading.
                                strFeesStateDate_Next = "";
                                strFeesEndDate_Next = "";
                                strDegreeStart_Next = "";
                                strDegreeEnd_Next = "";

                                deCountAmt = 0;

                            }

                        }
                        else
                        {
                            // Metered rows use the same continuity and merge rules. Their closing
                            // line shows readings instead of dates.
                            if (iNext != 0 && ((AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate_1)) || (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate_1))))
                            {

                                if (strFeesStateDate_Next == "")
                                    strFeesStateDate_Next = strFeesStateDate;
                                strFeesEndDate_Next = strFeesEndDate;
                                if (strDegreeStart_Next == "")
                                    strDegreeStart_Next = strValue;
                                strDegreeEnd_Next = strValue_1;
                                
                                deCountAmt = deCountAmt + deTotalAmt;

                            }
                            else
                            {
                                if (strFeesStateDate_Next == "")
                                    strFeesStateDate_Next = strFeesStateDate;
                                strFeesEndDate_Next = strFeesEndDate;
                                if (strDegreeStart_Next == "")
                                    strDegreeStart_Next = strValue;
                                strDegreeEnd_Next = strValue_1;

                                deCountAmt = deCountAmt + deTotalAmt;
                                DataRow drNew = dataSource.NewRow();

                                drNew["fymc"] = strCostName;
                                drNew["qj"] = strName;
                                if (strMeterSign != "")
                                {
                                    // qd and zd take the run's first start reading and last end
                                    // reading, and yl is their difference. For example, readings
                                    // 120 to 158 give 38.
                                    drNew["qd"] = strDegreeStart_Next;
                                    drNew["zd"] = strDegreeEnd_Next;
                                    drNew["yl"] = (AppGlobal.StrToDec(strDegreeEnd_Next) - AppGlobal.StrToDec(strDegreeStart_Next)).ToString();
                                    drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                                }
                                else
                                {
                                    drNew["qd"] = strFeesStateDate_Next;                                    
                                    drNew["zd"] = strFeesEndDate_Next;                                   
                                    
                                    if (AppGlobal.CompDateMonth(strFeesStateDate_Next, strFeesEndDate_Next) > 0)
                                        drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Next).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();
                                    else
                                        drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();

                                    string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strNum != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strNum = strNum + "㎡";
                                            drNew["yl"] = strNum;
                                        }
                                        else
                                        {
                                            drNew["yl"] = "";
                                        }

                                    }

                                    drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                                    
                                }
                                drNew["je"] = deCountAmt.ToString();

                                dataSource.Rows.Add(drNew);
                                dataSource.AcceptChanges();


                                strFeesStateDate_Next = "";
                                strFeesEndDate_Next = "";
                                strDegreeStart_Next = "";
                                strDegreeEnd_Next = "";

                                deCountAmt = 0;

                            }
                        }

                        

                    }
                    else
                    {
                        // The next row is a different charge or rate, so this row closes the run
                        // at once, with no date check. It joins whatever was accumulated, and its
                        // line is written.
                        if (strFeesStateDate_Next == "")
                            strFeesStateDate_Next = strFeesStateDate;
                        strFeesEndDate_Next = strFeesEndDate;
                        deCountAmt = deCountAmt + deTotalAmt;
                        if (strDegreeStart_Next == "")
                            strDegreeStart_Next = strValue;
                        strDegreeEnd_Next = strValue_1;


                        DataRow drNew = dataSource.NewRow();

                        drNew["fymc"] = strCostName;
                        // qj is built from the run dates here for metered and unmetered lines
                        // alike. The unmetered branch below builds the same value again.
                        if (AppGlobal.CompDateMonth(strFeesStateDate_Next, strFeesEndDate_Next) > 0)
                            drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Next).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();
                        else
                            drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();
                        if (strMeterSign != "")
                        {
                            drNew["qd"] = strDegreeStart_Next;
                            drNew["zd"] = strDegreeEnd_Next;
                            // Usage here is computed from the run's first and last readings rather
                            // than read from the Dosage entry.
                            drNew["yl"] = (AppGlobal.StrToDec(strDegreeEnd_Next) - AppGlobal.StrToDec(strDegreeStart_Next)).ToString();
                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                        }
                        else
                        {
                            drNew["qd"] = strFeesStateDate_Next;
                            drNew["zd"] = strFeesEndDate_Next;
                           
                            
                            if (AppGlobal.CompDateMonth(strFeesStateDate_Next, strFeesEndDate_Next) > 0)
                                drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesStateDate_Next).Month.ToString() + "-" + AppGlobal.StrToDate(strFeesEndDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();
                            else
                                drNew["qj"] = AppGlobal.StrToDate(strFeesStateDate_Next).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strFeesEndDate_Next).Month.ToString();


                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    drNew["yl"] = strNum;
                                }
                                else
                                {
                                    drNew["yl"] = "";
                                }
                              
                            }
                            else
                            {
                                // Without a Num entry, yl is set to empty text.
                                drNew["yl"] = "";
                            }

                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                            
                        }
                        drNew["je"] = deCountAmt.ToString();

                        dataSource.Rows.Add(drNew);
                        dataSource.AcceptChanges();


                        strFeesStateDate_Next = "";
                        strFeesEndDate_Next = "";
                        strDegreeStart_Next = "";
                        strDegreeEnd_Next = "";

                        deCountAmt = 0;
                    }
                    }
                else
                {
                        // In unmerged mode each fee row becomes its own line, carrying that row's
                        // DueAmount.
                        DataRow drNew = dataSource.NewRow();

                        drNew["fymc"] = strCostName;
                        // qj here is a year年month月 label from FeesEndDate, falling back to
                        // FeesDueDate when the row has no end date. For example, year digits 24
                        // and month 6 give 24年6月.
                        if(strFeesEndDate!="")
                            drNew["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                        else
                            drNew["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";
                        if (strMeterSign != "")
                        {
                            // Metered rows show the memo's StartDegree and EndDegree and take yl
                            // from its Dosage entry instead of subtracting the readings.
                            drNew["qd"] = strValue;
                            drNew["zd"] = strValue_1;
                            drNew["yl"] = strVal1;
                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");


                        }
                        else
                        {
                            // Unmetered rows show the row's own FeesStateDate and FeesEndDate in
                            // qd and zd.
                            drNew["qd"] = strFeesStateDate;
                            drNew["zd"] = strFeesEndDate;
                           
                            if (strFeesEndDate!="")
                                drNew["qj"] = AppGlobal.StrToDate(strFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesEndDate).Month.ToString() + "月";
                            else
                                drNew["qj"] = AppGlobal.StrToDate(strFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strFeesDueDate).Month.ToString() + "月";


                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNum = strNum + "㎡";
                                    drNew["yl"] = strNum;
                                }
                                else
                                {
                                    drNew["yl"] = "";
                                }

                            }
                            else
                            {
                                drNew["yl"] = "";
                            }

                            drNew["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                            
                        }
                        // je is this row's own DueAmount.
                        drNew["je"] = deDueAmount.ToString();

                        dataSource.Rows.Add(drNew);
                        dataSource.AcceptChanges();
                }
                }


            // The second filter collects earlier debts. It selects rows of the same customer and
            // room with IsCharge = 0, a positive DebtsAmount and IsPrec null or 0, due before the
            // period start. It does not apply the IsProperty or CostID conditions of the first
            // filter.
            strSql = " and IsCharge = 0 ";
            strSql = strSql + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            
                strSql += " and DebtsAmount > 0 ";
                strSql = strSql + " and AccountsDueDate < '" + strStateDateSql + "' ";
                strSql += "  and isnull(IsPrec,0) = 0  ";

                TbHSPRFees mod = new TbHSPRFees();

                // The filter text is handed over in the SQLEx property of the TbHSPRFees object
                // passed by reference.
                mod.SQLEx = strSql;

                System.Data.DataTable dtA = bus.HSPR_Fees_Base_Filter(ref mod);
                if (dtA.Rows.Count > 0)
                {
                    for (int i = 0; i < dtA.Rows.Count; i++)
                    {

                        // Old debts are summed across every returned row, and they stay 0 when
                        // none match.
                        deOldDebts = deOldDebts + AppGlobal.StrToDec(dtA.Rows[i]["DebtsAmount"].ToString());
                    }
                }


                // No page is built or stored when no lines were produced, although the old-debt
                // query has already run.
                if (dataSource.Rows.Count > 0)
                {
                    int inum = 0;
                    // inum is the page count at five lines per page, rounded up. For example, 12
                    // lines give 12 / 5 + 1 = 3 pages, the last holding 2 lines, while 10 lines
                    // give exactly 2.
                    if (dataSource.Rows.Count % 5 == 0)
                        inum = dataSource.Rows.Count / 5;
                    else
                        inum = dataSource.Rows.Count / 5 + 1;

                    decimal deSumAmt = 0;
                    decimal deAllAmt = 0;
                    // deAllAmt is the total of every line on all pages, and it is used only for
                    // the comparison with deAmount.
                    for (int k = 0; k < dataSource.Rows.Count; k++)
                        deAllAmt = deAllAmt + AppGlobal.StrToDec(dataSource.Rows[k]["je"].ToString());
                    // Each iteration builds one ROW fragment holding lines f * 5 up to, but not
                    // including, iCount.
                    for (int f = 0; f < inum; f++)
                    {
                        int iCount;
                        // iCount is the exclusive end of this page's slice, capped at the line
                        // count just below.
                        iCount = (f + 1) * 5;
                        int iC = 0;
                        System.Text.StringBuilder strBodyContent = new System.Text.StringBuilder("");
                        // strBodyContent1 gets no content and is passed to InsertReportPayment as
                        // an empty string.
                        System.Text.StringBuilder strBodyContent1 = new System.Text.StringBuilder("");

                        if (iCount > dataSource.Rows.Count)
                            iCount = dataSource.Rows.Count;

                        strBodyContent.Append("<ROW>");

                        // The header names CommName and the first fee row's customer name and room
                        // sign. SecurityElement.Escape replaces characters such as < and & in them
                        // so the XML structure holds.
                        strBodyContent.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        // fyqj shows the requested period as two yyyy年MM月dd日 dates parsed from the
                        // raw parameters.
                        strBodyContent.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                        for (int h = (f * 5); h < iCount; h++)
                        {

                            // iC numbers the slots on this page from 1, giving element names fymc1
                            // to je5. The ddj column is written under the dj prefix.
                            iC = iC + 1;
                            strName = "fymc" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + System.Security.SecurityElement.Escape(dataSource.Rows[h]["fymc"].ToString()) + "</" + strName + ">");
                            strName = "qj" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["qj"].ToString() + "</" + strName + ">");
                            strName = "qd" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["qd"].ToString() + "</" + strName + ">");
                            strName = "zd" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["zd"].ToString() + "</" + strName + ">");
                            strName = "yl" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["yl"].ToString() + "</" + strName + ">");
                            strName = "dj" + iC.ToString();
                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["ddj"].ToString() + "</" + strName + ">");
                            strName = "je" + iC.ToString();

                            strBodyContent.Append("<" + strName + ">" + dataSource.Rows[h]["je"].ToString() + "</" + strName + ">");

                            // deSumAmt is declared outside the page loop, so it keeps growing
                            // across pages and holds the sum of all lines on the last page. For
                            // example, pages of 500 and 120 give bcyj 620 on page two.
                            deSumAmt = deSumAmt + AppGlobal.StrToDec(dataSource.Rows[h]["je"].ToString());                            
                        }

                        if (dataSource.Rows.Count > 0)
                        {
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }


                        // Unused slots up to 5 are written as empty elements, so each ROW carries
                        // all 35 line elements, seven per slot.
                        for (int n = (iC + 1); n <= 5; n++)
                        {
                            strName = "fymc" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "qj" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "qd" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "zd" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "yl" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "dj" + n.ToString();
                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                            strName = "je" + n.ToString();

                            strBodyContent.Append("<" + strName + ">" + "" + "</" + strName + ">");
                        }
                        
                        // HSPR_PreCosts_Account_Filter is queried on every page with the community
                        // and customer IDs. The first row's PrecAmount becomes deLeftAmount, or 0
                        // when no row comes back.
                        DataTable dtPrec = bus.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                        decimal deLeftAmount = 0;
                        if (dtPrec.Rows.Count > 0)
                        {
                            deLeftAmount = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());
                        }
                        
                        // A one-page notice carries the totals. bcyj and bcyjdx hold the line sum,
                        // qqqf the earlier debts, ljyj and ljyjdx their sum, and yjye the
                        // PrecAmount balance. For example, lines of 300 and old debts of 50 give
                        // ljyj 350.
                        if (inum == 1)
                        {
                            
                            decimal deTotalQDDe=0;
                            deTotalQDDe = deSumAmt + deOldDebts;

                            strBodyContent.Append("<bcyj>" + deSumAmt + "</bcyj>");
                            strBodyContent.Append("<bcyjdx>" + deSumAmt + "</bcyjdx>");
                            strBodyContent.Append("<qqqf>" + deOldDebts + "</qqqf>");
                            strBodyContent.Append("<ljyj>" + deTotalQDDe.ToString() + "</ljyj>");
                            strBodyContent.Append("<ljyjdx>" + deTotalQDDe.ToString() + "</ljyjdx>");
                            strBodyContent.Append("<yjye>" + deLeftAmount + "</yjye>");
                            strBodyContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strBodyContent.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                            // nyr is the current date in the server culture's short date format.
                            strBodyContent.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {

                            // On longer notices only the last page carries totals and CorpName.
                            // Earlier pages leave the total elements empty and put only the
                            // inscription in xqmc.
                            if ((f + 1) == inum)
                            {
                                
                                decimal deTotalQDDe=0;
                                
                                deTotalQDDe = deSumAmt + deOldDebts;


                                strBodyContent.Append("<bcyj>" + deSumAmt + "</bcyj>");
                                strBodyContent.Append("<bcyjdx>" + deSumAmt + "</bcyjdx>");
                                strBodyContent.Append("<qqqf>" + deOldDebts + "</qqqf>");
                                strBodyContent.Append("<ljyj>" + deTotalQDDe.ToString() + "</ljyj>");
                                strBodyContent.Append("<ljyjdx>" + deTotalQDDe.ToString() + "</ljyjdx>");
                                strBodyContent.Append("<yjye>" + deLeftAmount + "</yjye>");
                                strBodyContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                strBodyContent.Append("<xqmc>" + CorpName + " " + strInscribe + "</xqmc>");
                                strBodyContent.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                                
                            }
                            else
                            {
                                
                                strBodyContent.Append("<bcyj>" + "" + "</bcyj>");
                                strBodyContent.Append("<bcyjdx>" + "" + "</bcyjdx>");
                                strBodyContent.Append("<qqqf>" + "" + "</qqqf>");
                                strBodyContent.Append("<ljyj>" + "" + "</ljyj>");
                                strBodyContent.Append("<ljyjdx>" + "" + "</ljyjdx>");
                                strBodyContent.Append("<yjye>" + "" + "</yjye>");
                                strBodyContent.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                strBodyContent.Append("<xqmc>" + strInscribe + "</xqmc>");
                                strBodyContent.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                                
                               
                            }
                            

                           
                        }

                        strBodyContent.Append("</ROW>");
                        dt.Dispose();

                        // A page is stored only when a comparison symbol is given and the notice's
                        // total of all lines satisfies it against deAmount. A symbol outside the
                        // four cases stores nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // Each case tests deAllAmt against deAmount and stores this page
                            // through InsertReportPayment with identical arguments. Only the
                            // condition differs between cases.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    {
                                        // The comparison uses the total of all lines of the
                                        // notice, so every page of a multi-page notice is tested
                                        // against the same amount.
                                        if (deAllAmt != deAmount)
                                        {
                                            // The arguments are the community ID parsed to int,
                                            // the raw period strings, the user code, the customer
                                            // and room IDs, the page XML, the empty second body,
                                            // iIsEmpty, the constant 1, UseRepID and the
                                            // connection string.
                                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strBodyContent.ToString(),
                                                                    strBodyContent1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                        }
                                    }
                                    break;
                                case ">=":
                                    {
                                        if (deAllAmt >= deAmount)
                                        {
                                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strBodyContent.ToString(),
                                                                    strBodyContent1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                        }
                                    }
                                    break;
                                case ">":
                                    {
                                        if (deAllAmt > deAmount)
                                        {
                                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strBodyContent.ToString(),
                                                                    strBodyContent1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                        }
                                    }
                                    break;
                                case "=":
                                    {
                                        if (deAllAmt == deAmount)
                                        {
                                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strBodyContent.ToString(),
                                                                    strBodyContent1.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
        }
    }
}
