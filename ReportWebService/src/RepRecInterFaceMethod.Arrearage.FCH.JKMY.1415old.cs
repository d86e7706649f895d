/*
 * Turns a customer's unpaid fees for one room into printable arrearage notice data and stores each
 * result through TWBusinRule.Report_Arrearage_Base_Insert as a TbReportArrearage record. Every
 * variant first builds a SQL condition fragment from the same parameters: the cost-ID list, the
 * IsProperty switch and a cut-off date. The FCH variant reads fee rows through
 * HSPR_ContributionsFees_Filter and merges runs of adjacent periods into lines. It then splits the
 * lines into pages of six, each page a ROW element. The JKMY and 1415old variants read rows
 * through HSPR_Fees_Arrearage_ReceiveFilter and fold them into one summary ROW per call. The
 * methods share no fields; each works only with its own locals and the database calls it makes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Text.RegularExpressions;
 
using System.Transactions;
using System.Security.Cryptography;





using System.Reflection.Emit;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using ReportWebService;

using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : ReportWebService.RepRecInterFace
    {
        /// <summary>
        /// Reads the customer's unpaid fee rows in the order the query returns them and merges
        /// consecutive rows with the same keys and touching dates into one line of the local table
        /// dt. It then writes dt out six lines per stored record, with the grand total on the last
        /// record. Nothing is stored when the query returns no rows.
        /// </summary>
        public  void CreArrearageRepName_FCH(string LoginSQLConnStr,string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {
            // Holds the numbered element name (such as fymc3) while each page's XML is assembled.
            string strFieldName = "";  
            decimal decBzAmount = 0;

             // In-memory line table: fymc gets the cost name, qj a period label, qd and zd either
             // meter readings or billing dates, yl the usage, dw the unit, ddj the price, je the
             // merged amount and bz the fee memo. All columns are strings so the values can be
             // pasted straight into XML.
             DataTable dt = new DataTable();
             dt.Columns.Add("fymc", typeof(string));
             dt.Columns.Add("qj", typeof(string));
             dt.Columns.Add("qd", typeof(string));
             dt.Columns.Add("zd", typeof(string));
             dt.Columns.Add("yl", typeof(string));
             dt.Columns.Add("dw", typeof(string));
             dt.Columns.Add("ddj", typeof(string));
             dt.Columns.Add("je", typeof(string));
             dt.Columns.Add("bz", typeof(string));
            // Each clause begins with "and", so the finished string is a chain of conditions
            // passed whole to HSPR_ContributionsFees_Filter.
            string strAdoFilter = " and IsCharge = 0 ";
            // The IDs go through StrToLong and back to text, so the number's string form is what
            // enters the SQL, not the raw parameter.
            strAdoFilter += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            strAdoFilter += " and DebtsAmount > 0 ";            
            strAdoFilter += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" adds no IsProperty condition at all. Any other value is turned
            // into an int and compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                strAdoFilter += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // The regex strips everything except digits, commas, whitespace and hyphens before
                // the list is placed inside "in ( )". For example, "12, 15;x" becomes "12, 15".
                strAdoFilter += " and CostID in ( " + Regex.Replace(strCostIDs ?? "", @"[^0-9,\s\-]", "") + ")";
            }
            // Single quotes are doubled so the date stays inside one SQL literal, and a null date
            // becomes an empty literal. This filter includes the cut-off day itself (<=), whereas
            // the other two variants use < on AccountsDueDate.
            string strFeesStateDate = "FeesDueDate <= '"+ (FeesStateDate ?? "").Replace("'", "''") +"'";            
            strAdoFilter += " and (" + strFeesStateDate + ")";
            BusinessRule.TWBusinRule TWBusinRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            DataTable dataTable = TWBusinRule.HSPR_ContributionsFees_Filter(strAdoFilter);
            if (dataTable.Rows.Count > 0)
            {

                // The my* values describe the current row and the next* values the row after it.
                // Together they decide whether the current row extends a run or ends it.
                long myCostID = 0;
                long myCustID = 0;
                long myRoomID = 0;
                long myHandID = 0;
                long myIncidentID = 0;
                long myLeaseContID = 0;
                long myContID = 0;
                string myMeterSign = "";
                decimal myPerStanAmount = 0;

                long nextCostID = 0;
                long nextCustID = 0;
                long nextRoomID = 0;
                long nextHandID = 0;
                long nextIncidentID = 0;
                long nextLeaseContID = 0;
                long nextContID = 0;
                string nextMeterSign = "";
                decimal nextPerStanAmount = 0;

                string myCostName = "";
          
                string myFeesDueDate = "";
                string myStateDate = "";
                decimal myDueAmount = 0;
                decimal myDebtsAmount = 0;
              
                 
                string myEndDate = "";
                string strSDegree = "";
                string strEDegree = "";

                string myStanMemo = "";
                string myFeesMemo = "";

                // Run accumulators that carry across loop passes until a line is written.
                // myStateDate2 and strYdStartDegree keep the first row's value because they are
                // set only while empty. myEndDate2 and strYdEndDegree take each later row's value,
                // and decBzAmount2 sums the amounts.
                string myStateDate2 = "";
                string myEndDate2 = "";
                string strYdStartDegree = "";
                string strYdEndDegree = "";
                decimal decBzAmount2 = 0;

                decimal writeAmount = 0;


                string nextStateDate = "";

                // EstateDate is not cleared between rows. A row with an empty FeesDueDate
                // therefore keeps the year-month label of the last row that had one.
                string EstateDate = "";
                decimal totalAmount = 0;
                int max = dataTable.Rows.Count;
                // noup is the zero-based index of the current row in dataTable, kept in step with
                // the foreach so the look-ahead row can be fetched by index.
                int noup = 0;
                foreach (DataRow dr in dataTable.Rows)
                {
                    myCostID = AppGlobal.StrToLong(dr["CostID"].ToString()); ;
                    myCustID = AppGlobal.StrToLong(dr["CustID"].ToString()); ;
                    myRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString()); ;
                    myHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    myIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    myLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    myContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    myPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString()); ; 
                    myMeterSign = dr["MeterSign"].ToString();
                    myStanMemo = dr["StanMemo"].ToString();
                    myFeesMemo = dr["FeesMemo"].ToString();

                    myCostName = dr["CostName"].ToString();
                     myFeesDueDate = dr["FeesDueDate"].ToString();
                    myStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                     myEndDate  = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // StartDegree and EndDegree come from the StanMemo text. They reach a line
                    // only when the row's MeterSign is non-empty.
                    strSDegree = AppGlobal.GetStanMemoValue(myStanMemo, "StartDegree");
                    strEDegree = AppGlobal.GetStanMemoValue(myStanMemo, "EndDegree");
                    if (myFeesDueDate != "")
                    {
                        EstateDate = AppGlobal.StrToDate(myFeesDueDate).ToString("yyyy年MM月");
                    }

                    if (strCommID == "145101")
                    {                        
                        myDueAmount = AppGlobal.StrToDec(dr["DebtsAmount"].ToString());//超市欠费表使用的是应收金额，故设置为欠费金额
                    }
                    else
                    {                        
                        myDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    }
                    totalAmount += myDueAmount;
                    // The chosen amount becomes decBzAmount, the value added to the open run on
                    // every path below.
                    decBzAmount = myDueAmount;
                    // This looks ahead to the row after the current one. On the last row the index
                    // wraps to 0, so that row is compared with the first row (with a single row,
                    // with itself), but the last row never merges and is always written.
                    int indexi = noup+1;
                    if (indexi >= max)
                    {
                        indexi = 0;
                    }
                    DataRow ndr = dataTable.Rows[indexi];
                    nextCostID = AppGlobal.StrToLong(ndr["CostID"].ToString()); ;
                    nextCustID = AppGlobal.StrToLong(ndr["CustID"].ToString()); ;
                    nextRoomID = AppGlobal.StrToLong(ndr["RoomID"].ToString()); ;
                    nextHandID = AppGlobal.StrToLong(ndr["HandID"].ToString());
                    nextIncidentID = AppGlobal.StrToLong(ndr["IncidentID"].ToString());
                    nextLeaseContID = AppGlobal.StrToLong(ndr["LeaseContID"].ToString());
                    nextContID = AppGlobal.StrToLong(ndr["ContID"].ToString());
                    nextPerStanAmount = AppGlobal.StrToDec(ndr["PerStanAmount"].ToString()); ;
                    nextMeterSign = ndr["MeterSign"].ToString();
                    nextStateDate = AppGlobal.StrDateToDate(ndr["FeesStateDate"].ToString());
                    // Rows join the same run only when all of these match between the current and
                    // next row: cost, customer, room, HandID, meter sign, incident, lease
                    // contract, contract and per-standard amount. A difference in any one of them
                    // ends the run at the current row.
                    if (noup + 1 < max && nextCostID == myCostID && nextCustID == myCustID && nextRoomID == myRoomID && nextHandID == myHandID && nextMeterSign == myMeterSign&&myIncidentID==nextIncidentID&&myLeaseContID==nextLeaseContID&&myContID==nextContID&&myPerStanAmount==nextPerStanAmount)
                    {

                        // Both branches below run the same steps. Meter and non-meter lines still
                        // differ through the MeterSign checks made while the line is filled in.
                        if (myMeterSign == "")
                        {
                            // Dates count as touching when the next start equals the current end
                            // or the day after it. For example, an end of D followed by a start of
                            // D+1 keeps the run open, and no line is written yet.
                            if (AppGlobal.StrToDate(myEndDate) == AppGlobal.StrToDate(nextStateDate)||AppGlobal.StrToDate(myEndDate).AddDays(1)==AppGlobal.StrToDate(nextStateDate))
                            {

                                // Only the first row of a run sets the start date and start
                                // reading. Later rows move the end values forward and add their
                                // amount.
                                if (myStateDate2 == "")
                                {
                                    myStateDate2 = myStateDate;
                                }
                                myEndDate2 = myEndDate;
                                if (strYdStartDegree == "")
                                {
                                    strYdStartDegree = strSDegree;
                                }
                                strYdEndDegree = strEDegree;
                                decBzAmount2 += decBzAmount;
                            }
                            else
                            {
                                // The keys match but the dates leave a gap, so the current row
                                // closes the run. Take rows A, B and C with equal keys, where A
                                // touches B and B does not touch C. A is accumulated, B writes one
                                // line covering A through B with both amounts, and C starts a new
                                // run.
                                if (myStateDate2 == "")
                                {
                                    myStateDate2 = myStateDate;
                                }
                                myEndDate2 = myEndDate;
                                if (strYdStartDegree == "")
                                {
                                    strYdStartDegree = strSDegree;
                                }
                                strYdEndDegree = strEDegree;
                                writeAmount += myDebtsAmount;
                                decBzAmount2 += decBzAmount;
                                   DataRow ndr1 = dt.NewRow();
                                ndr1["fymc"] = myCostName;
                                // The unit is chosen from the cost name: a name containing 水费 gets
                                // 吨, and one containing 电费 gets 度. The checks run in that order,
                                // so a name containing both ends with 度.
                                if (myCostName.IndexOf("水费") > -1)
                                {
                                    ndr1["dw"] = "吨";
                                }
                                if (myCostName.IndexOf("电费") > -1)
                                {
                                    ndr1["dw"] = "度";
                                }
                                // The line first takes the due-date month. Non-meter lines replace
                                // this with a label built from the run's start and end dates.
                                ndr1["qj"] = EstateDate;
                                if (myMeterSign != "")
                                {
                                    ndr1["qd"] = strYdStartDegree;//上月
                                    ndr1["zd"] = strYdEndDegree;//本月
                                    // Usage is end reading minus start reading across the whole
                                    // run. For example, readings 1200 and 1250 give 50.
                                    ndr1["yl"] = (AppGlobal.StrToDec(strYdEndDegree) - AppGlobal.StrToDec(strYdStartDegree)).ToString();
                                    ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "Price");//单价
                                }
                                else
                                {
                                    ndr1["qd"] = myStateDate2;//计费开始日期
                                    ndr1["zd"] = myEndDate2;//计费结束日期
                                    // When CompDateMonth returns a positive value for the run's
                                    // start and end dates, the label spans "start year年start
                                    // month月-end year年end month月". Otherwise it is one label made
                                    // of the start date's year and the end date's month.
                                    if (AppGlobal.CompDateMonth(myStateDate2, myEndDate2) > 0)
                                    {
                                        ndr1["qj"] = (AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myStateDate2).Month.ToString() + "月-" + AppGlobal.StrToDate(myEndDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月");
                                    }
                                    else
                                    {
                                        ndr1["qj"] = AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月";
                                    }
                                    string strTemp = AppGlobal.GetStanMemoValue(myStanMemo, "Num");
                                    if (strTemp != "")
                                    {
                                        // If StanMemo has a Num value, most communities show it
                                        // with ㎡ as the usage and set the unit to 平方米. For
                                        // community ID 100022 the usage is blank and the unit
                                        // keeps its earlier value.
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strTemp += "㎡";
                                            ndr1["yl"] = strTemp;
                                            ndr1["dw"] = "平方米";
                                        }
                                        else
                                        {
                                            ndr1["yl"] = "";
                                        }
                                    }
                                    ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "StanAmount");
                                }
                                ndr1["bz"] = myFeesMemo;
                                ndr1["je"] = decBzAmount2.ToString();
                                dt.Rows.Add(ndr1);
                                dt.AcceptChanges();
                                // Clearing the accumulators makes the next row start a fresh run
                                // with its own first dates and readings.
                                myStateDate2 = "";
                                myEndDate2 = "";
                                strYdStartDegree = "";
                                strYdEndDegree = "";
                                decBzAmount2 = 0;

                            }

                        }
                        else
                        {
                            // The meter path uses the same touching-date test and run handling as
                            // the non-meter branch above.
                            if (AppGlobal.StrToDate(myEndDate) == AppGlobal.StrToDate(nextStateDate) || AppGlobal.StrToDate(myEndDate).AddDays(1) == AppGlobal.StrToDate(nextStateDate))
                            {
                                if (myStateDate2 == "")
                                {
                                    myStateDate2 = myStateDate;
                                }
                                myEndDate2 = myEndDate;
                                if (strYdStartDegree == "")
                                {
                                    strYdStartDegree = strSDegree;
                                }
                                strYdEndDegree = strEDegree;
                                decBzAmount2 += decBzAmount;
                            }
                            else
                            {
                                if (myStateDate2 == "")
                                {
                                    myStateDate2 = myStateDate;
                                }
                                myEndDate2 = myEndDate;
                                if (strYdStartDegree == "")
                                {
                                    strYdStartDegree = strSDegree;
                                }
                                strYdEndDegree = strEDegree;
                                writeAmount += myDebtsAmount;
                                decBzAmount2 += decBzAmount;
                                 DataRow ndr1 = dt.NewRow();
                                ndr1["fymc"] = myCostName;
                                if (myCostName.IndexOf("水费") > -1)
                                {
                                    ndr1["dw"] = "吨";
                                }
                                if (myCostName.IndexOf("电费") > -1)
                                {
                                    ndr1["dw"] = "度";
                                }
                                ndr1["qj"] = EstateDate;
                                if (myMeterSign != "")
                                {
                                    ndr1["qd"] = strYdStartDegree;//上月
                                    ndr1["zd"] = strYdEndDegree;//本月
                                    ndr1["yl"] = (AppGlobal.StrToDec(strYdEndDegree) - AppGlobal.StrToDec(strYdStartDegree)).ToString();
                                    ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "Price");//单价
                                }
                                else
                                {
                                    ndr1["qd"] = myStateDate2;//计费开始日期
                                    ndr1["zd"] = myEndDate2;//计费结束日期
                                    if (AppGlobal.CompDateMonth(myStateDate2, myEndDate2) > 0)
                                    {
                                        ndr1["qj"] = (AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myStateDate2).Month.ToString() + "月-" + AppGlobal.StrToDate(myEndDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月");
                                    }
                                    else
                                    {
                                        ndr1["qj"] = AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月";
                                    }
                                    string strTemp = AppGlobal.GetStanMemoValue(myStanMemo, "Num");
                                    if (strTemp != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strTemp += "㎡";
                                            ndr1["yl"] = strTemp;
                                            ndr1["dw"] = "平方米";
                                        }
                                        else
                                        {
                                            ndr1["yl"] = "";
                                        }
                                    }
                                    ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "StanAmount");
                                }
                                ndr1["bz"] = myFeesMemo;
                                ndr1["je"] = decBzAmount2.ToString();
                                dt.Rows.Add(ndr1);
                                dt.AcceptChanges();
                                myStateDate2 = "";
                                myEndDate2 = "";
                                strYdStartDegree = "";
                                strYdEndDegree = "";
                                decBzAmount2 = 0;
                            }
                        }

                      
                    }
                    else
                    {
                        // Reached when the next row has different keys, or when this is the last
                        // row. The current row is added to the open run, and the run is written as
                        // a line whatever the dates are.
                        if (myStateDate2 == "")
                        {
                            myStateDate2 = myStateDate;
                        }
                        myEndDate2 = myEndDate;
                        decBzAmount2 += decBzAmount;
                        if (strYdStartDegree == "")
                        {
                            strYdStartDegree = strSDegree;
                        }
                        strYdEndDegree = strEDegree;
                        DataRow ndr1 = dt.NewRow();
                        ndr1["fymc"] = myCostName;
                        if (myCostName.IndexOf("水费") > -1)
                        {
                            ndr1["dw"] = "吨";
                        }
                        if (myCostName.IndexOf("电费") > -1)
                        {
                            ndr1["dw"] = "度";
                        }
                        // Here even meter lines get the date-range label in qj, not the due-date
                        // month used when a run ends on a date gap.
                        if (AppGlobal.CompDateMonth(myStateDate2, myEndDate2) > 0)
                        {
                            ndr1["qj"] = (AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myStateDate2).Month.ToString() + "月-" + AppGlobal.StrToDate(myEndDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月");
                        }
                        else
                        {
                            ndr1["qj"] = AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月";
                        }
                        if (myMeterSign != "")
                        {
                            ndr1["qd"] = strYdStartDegree;//上月
                            ndr1["zd"] = strYdEndDegree;//本月
                            ndr1["yl"] = (AppGlobal.StrToDec(strYdEndDegree) - AppGlobal.StrToDec(strYdStartDegree)).ToString();
                            ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "Price");//单价
                        }
                        else
                        {
                            ndr1["qd"] = myStateDate2;//计费开始日期
                            ndr1["zd"] = myEndDate2;//计费结束日期
                            if (AppGlobal.CompDateMonth(myStateDate2, myEndDate2) > 0)
                            {
                                ndr1["qj"] = (AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myStateDate2).Month.ToString() + "月-" + AppGlobal.StrToDate(myEndDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月");
                            }
                            else
                            {
                                ndr1["qj"] = AppGlobal.StrToDate(myStateDate2).Year.ToString() + "年" + AppGlobal.StrToDate(myEndDate2).Month.ToString() + "月";
                            }
                            string strTemp = AppGlobal.GetStanMemoValue(myStanMemo, "Num");
                            if (strTemp != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strTemp += "㎡";
                                    ndr1["yl"] = strTemp;
                                    ndr1["dw"] = "平方米";
                                }
                                else
                                {
                                    ndr1["yl"] = "";
                                }

                            }
                            else
                            {
                                // With no Num value, usage is set to an empty string on this path.
                                ndr1["yl"] = "";
                            }
                            ndr1["ddj"] = AppGlobal.GetStanMemoValue(myStanMemo, "StanAmount");
                        }
                        ndr1["bz"] = myFeesMemo;
                        ndr1["je"] = decBzAmount2.ToString();
                        dt.Rows.Add(ndr1);
                        dt.AcceptChanges();
                        myStateDate2 = "";
                        myEndDate2 = "";
                        strYdStartDegree = "";
                        strYdEndDegree = "";
                        // writeAmount is reset only on this path, when a key change or the last
                        // row ends the run.
                        writeAmount = 0;
                        decBzAmount2 = 0;


                    }
                    //上条记录


                    nextCostID = 0;
                    nextCustID = 0;
                    nextRoomID = 0;
                    nextHandID = 0;
                    nextMeterSign = "";
                    nextStateDate = "";
                    // noup moves forward with the foreach, so Rows[noup + 1] is always the row
                    // after the one being processed.
                    noup++;
                }
            }

            // Each stored record holds up to six lines, in element sets numbered 1 to 6.
            int qrows = 6;
            //写打印数据
            if (dt.Rows.Count > 0)
            {
                int welcnt = 0;
                // The page count is the ceiling of lines divided by six. For example, 13 lines
                // give 13 / 6 = 2 with a remainder, so 3 pages; 12 lines give exactly 2.
                if (dt.Rows.Count % qrows == 0)
                {
                    welcnt = dt.Rows.Count / qrows;
                }
                else
                {
                    welcnt = dt.Rows.Count / qrows + 1;
                }
                // allAmount is a running total across all pages, not per page. If page sums are
                // 100 and 50, the last page shows 150.
                decimal allAmount = 0;
                for (int i = 0; i < welcnt; i++)
                {

                    int minint = (i + 1) * qrows;
                    int rcnt = 0;
                    //写数据流
                    System.Text.StringBuilder dstr = new System.Text.StringBuilder("");
                    // In this method str is never written to, so the stored CommandData is an
                    // empty string.
                    System.Text.StringBuilder str = new System.Text.StringBuilder("");
                    if (minint > dt.Rows.Count)
                    {
                        minint = dt.Rows.Count;
                    }
                    dstr.Append("<ROW>");
                    dstr.Append("<jsny>" + DateTime.Now.ToString("yyyy年MM月") + "</jsny>");
                    {
                        // The greeting uses RoomSign and CustName from the first fetched fee row
                        // for every page. These two values are XML-escaped with
                        // SecurityElement.Escape.
                        dstr.Append("<dybh>尊敬的" + System.Security.SecurityElement.Escape(dataTable.Rows[0]["RoomSign"].ToString()) + "业主/住户：" + System.Security.SecurityElement.Escape(dataTable.Rows[0]["CustName"].ToString()) + "</dybh>");
                        for (int j = i * qrows; j < minint; j++)
                        {
                            rcnt++;
                            // rcnt restarts at 1 on each page, so element names repeat as
                            // fymc1..fymc6 on every record. The ddj column is written under the
                            // tag dj.
                            strFieldName = "fymc" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + System.Security.SecurityElement.Escape(dt.Rows[j]["fymc"].ToString()) + "</" + strFieldName + ">");
                            strFieldName = "qj" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["qj"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "qd" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["qd"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "zd" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["zd"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "yl" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["yl"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "dw" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["dw"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "dj" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["ddj"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "je" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + dt.Rows[j]["je"].ToString() + "</" + strFieldName + ">");
                            strFieldName = "bz" + rcnt.ToString();
                            dstr.Append("<" + strFieldName + ">" + System.Security.SecurityElement.Escape(dt.Rows[j]["bz"].ToString()) + "</" + strFieldName + ">");
                            allAmount +=AppGlobal.StrToDec(dt.Rows[j]["je"].ToString());
                        }

                        // Empty elements fill the unused slots, so every record carries all six
                        // numbered sets. For example, a last page with one line pads sets 2 to 6.
                        for (int j = rcnt+1; j <= qrows; j++)
                        {

                            strFieldName = "fymc" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "qj" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "qd" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "zd" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "yl" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "dj" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "dw" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "je" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                            strFieldName = "bz" + j.ToString();
                            dstr.Append("<" + strFieldName + "></" + strFieldName + ">");
                        }
                        // Every page gets the print date. Only the last page, which is also the
                        // only page when welcnt is 1, gets the total in dxje (through convertsum)
                        // and xxje; earlier pages get empty elements.
                        if (welcnt == 1)
                        {
                            dstr.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            dstr.Append("<dxje>" + AppGlobal.convertsum(allAmount.ToString()) + "</dxje>");
                            dstr.Append("<xxje>" + allAmount + "</xxje>");
                        }
                        else
                        {
                            if (i + 1 == welcnt)
                            {
                                dstr.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                                dstr.Append("<dxje>" + AppGlobal.convertsum(allAmount.ToString()) + "</dxje>");
                                dstr.Append("<xxje>" + allAmount + "</xxje>");
                            }
                            else
                            {
                                dstr.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                                dstr.Append("<xxje></xxje>");
                                dstr.Append("<dxje></dxje>");
                            }
                        }
                        dstr.Append("</ROW>");

                        dataTable.Dispose();
                        // One TbReportArrearage record is built per page with RepID 0 and
                        // CreateMode 1. The page's XML goes in Rowdata.
                        DBComTables.Charges.TbReportArrearage sysTableName = new DBComTables.Charges.TbReportArrearage();
                        sysTableName.CommID = AppGlobal.StrToInt(strCommID);
                        sysTableName.RepID = 0;
                        sysTableName.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                        sysTableName.FeesStateDate = FeesStateDate;
                        sysTableName.UserCode = UserCode;
                        sysTableName.CustID = AppGlobal.StrToLong(strCustID);
                        sysTableName.RoomID = AppGlobal.StrToLong(strRoomID);
                        sysTableName.Rowdata = dstr.ToString();
                        sysTableName.CommandData = str.ToString();
                        sysTableName.CreateMode = 1;
                        // The insert runs once per page, so 13 lines produce three stored records.
                        new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref sysTableName);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one summary notice for a customer's room from rows due before the cut-off date.
        /// It totals debts and late fees separately and together, and stores a single record that
        /// carries an image-insert command.
        /// </summary>
        public  void CreArrearageRepName_JKMY(string LoginSQLConnStr,string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {     
            decimal tempAmount = 0;
            decimal tempAmount5 = 0;
            decimal decOverAmount = 0;  //欠费合计
            long CustID = AppGlobal.StrToLong(strCustID);
            long RoomID = AppGlobal.StrToLong(strRoomID);            
            string dhStanAmount = "";
            string StanAmount = "";
            System.Text.StringBuilder dstr = new System.Text.StringBuilder("");
            System.Text.StringBuilder str = new System.Text.StringBuilder("");
            dstr.Append("<ROW>");
            decOverAmount = 0;

            string strAdoFilter = "";
            // The due-date test is strictly before FeesStateDate. Frozen and IsPrec rows are
            // excluded, and all columns are qualified with the alias a.
            strAdoFilter += " and a.AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "'  ";         
            strAdoFilter += " and isnull(a.IsFreeze,0)=0 ";
            strAdoFilter += " and isnull(a.IsPrec,0) = 0 ";

            if(IsProperty !="2")
            {
                strAdoFilter += " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strAdoFilter += " and a.CostID in (" + Regex.Replace(strCostIDs ?? "", @"[^0-9,\s\-]", "") + ")";
            }

            DataTable dt = null;
            // Community, customer and room go to the query as separate arguments. The fragment
            // adds only the date, flag and cost conditions.
            dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), CustID, RoomID, strAdoFilter);

            if (dt.Rows.Count > 0)
            {

                          // The name and room sign are taken from the first returned row and
                          // XML-escaped.
                          dstr.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                          dstr.Append("<jzsj1>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "</jzsj1>");
                          // The period runs from the first returned row's FeesDueDate to the last
                          // returned row's, in the order the rows come back.
                          dstr.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count-1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
              

                foreach (DataRow dr in dt.Rows)
                {
                    // Area (Num) and unit price (StanAmount) come from the first row whose
                    // StanMemo has a non-empty value. Later rows do not change them.
                    if (StanAmount == "")
                    {
                        StanAmount = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "Num");
                    }
                    if (dhStanAmount == "")
                    {
                        dhStanAmount = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "StanAmount");
                    }
                    tempAmount += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    tempAmount5 += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    // The grand total equals debts plus late fees. For example, debts of 300 and
                    // late fees of 12 give 312, the same as tempAmount plus tempAmount5.
                    decOverAmount = decOverAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());

                }
                dstr.Append("<qfje>" + tempAmount + "</qfje>");
                // ㎡ is appended even when no row supplied a Num value.
                dstr.Append("<jzmj>" + StanAmount + "㎡</jzmj>");
                dstr.Append("<dj>" + dhStanAmount + "</dj>");
                dstr.Append("<znj>" + tempAmount5 + "</znj>");
                dstr.Append("<jzsj2>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "</jzsj2>");
                dstr.Append("<hjje>" + decOverAmount + "</hjje>");
                dstr.Append("<nyr1>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr1>");
                dstr.Append("<nyr2>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr2>");

                // The ROW element is closed and stored only when rows exist. With no rows, nothing
                // is inserted.
                dstr.Append("</ROW>");



                // CommandData holds a single COMMAND element naming the image path, stored next to
                // the row XML in the same record.
                str.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 35),2,\"../images/sdjk.jpg\",402</COMMAND>");
                DBComTables.Charges.TbReportArrearage sysTableName = new DBComTables.Charges.TbReportArrearage();
                sysTableName.CommID = AppGlobal.StrToInt(strCommID);
                sysTableName.RepID = 0;
                sysTableName.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                sysTableName.FeesStateDate = FeesStateDate;
                sysTableName.UserCode = UserCode;
                sysTableName.RoomID = RoomID;
                sysTableName.CustID = CustID;
                sysTableName.Rowdata = dstr.ToString();
                sysTableName.CommandData = str.ToString();
                sysTableName.CreateMode =1;
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref sysTableName);
            }
            dt.Dispose();
        }

        /// <summary>
        /// Builds one dunning notice whose body sentence breaks the arrears into four cost groups
        /// plus late fees. It also states the grand total and the customer's prepaid balance, and
        /// stores the result as a single record.
        /// </summary>
        public  void CreArrearageRepName_1415old(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {
             
            decimal decBzAmount = 0;
            decimal decOverAmount = 0;  //欠费合计
            decimal decBzAmount1 = 0;
            decimal decBzAmount2 = 0;
            decimal decBzAmount3 = 0;
            decimal decBzAmount5 = 0;
            decimal decBzAmount7 = 0;
            long CustID = AppGlobal.StrToLong(strCustID);
            long RoomID = AppGlobal.StrToLong(strRoomID); 
            System.Text.StringBuilder dstr = new System.Text.StringBuilder("");
            System.Text.StringBuilder str = new System.Text.StringBuilder("");
            dstr.Append("<ROW>");
            // PrintContent and CommName are XML-escaped. CorpName is inserted as given, both in
            // the title and in dwmc.
            dstr.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            dstr.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "催缴通知单</bt>");
            decOverAmount = 0;
            decBzAmount7 = 0;
         
           
            string strAdoFilter = "";
            strAdoFilter += " and a.AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "'  ";           
            strAdoFilter += " and isnull(a.IsFreeze,0)=0 ";
            strAdoFilter += " and isnull(a.IsPrec,0) = 0 ";
        

            if(IsProperty !="2")
            {
                strAdoFilter += " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strAdoFilter += " and a.CostID in (" + Regex.Replace(strCostIDs ?? "", @"[^0-9,\s\-]", "") + ")";
            }
             DataTable dt = null;           
            dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), CustID, RoomID, strAdoFilter);

            if (dt.Rows.Count>0)
            {
                       dstr.Append("<yqr>尊敬的: " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")  商户</yqr>");
                

                // Each row's debt goes into exactly one group, checked in this order: SysCostSign
                // B0001, then S2000, then a CostName containing 公摊, then everything else. The four
                // group sums therefore add up to total debts. For example, 100 under B0001, 40
                // under S2000 and 10 other, plus 5 of late fee, give a grand total of 155.
                foreach (DataRow dr in dt.Rows)
                { 
                    decBzAmount7 += AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());                    
                    decOverAmount = decOverAmount + AppGlobal.StrToDec(dr["DebtsAmount"].ToString()) + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    if (dr["SysCostSign"].ToString() == "B0001")///物业
                    {
                        decBzAmount2 += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                      
                    }
                    else if (dr["SysCostSign"].ToString() == "S2000") ///电费
                    {
                        decBzAmount1 += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                      
                    }
                    else if (dr["CostName"].ToString().IndexOf("公摊") > -1)
                    {
                        decBzAmount3 += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    }
                    else
                    {
                        decBzAmount5 += AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                       
                    }

                }
                DataTable dt1 = null;
                // The prepaid balance is the PrecAmount of the first returned row, and stays 0
                // when the query returns none.
                dt1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID),AppGlobal.StrToLong(strCustID),AppGlobal.StrToLong(strRoomID));

                if (dt1.Rows.Count > 0)
                {
                    decBzAmount =AppGlobal.StrToDec(dt1.Rows[0]["PrecAmount"].ToString());
                }                

                // decimal.Round with two places uses round-half-to-even, so 2.345 prints as 2.34
                // and 2.355 as 2.36. The total is rounded on its own, so the printed parts may not
                // add up exactly to the printed total.
                dstr.Append("<tzd>    感谢您对我们工作给予的支持和配合，现致函提示您，物业服务费及相关费用缴费期限已过，请您接此欠费催缴通知后，请在锦程商场5楼收银台结清逾期物业服务费及相关费用。物管费 "+ decimal.Round(decBzAmount2,2).ToString()  +" 元，电费 "+ decimal.Round(decBzAmount1,2).ToString()  +" 元，公摊费 "+ decimal.Round(decBzAmount3,2).ToString()  +" 元，其它费 "+ decimal.Round(decBzAmount5,2).ToString()  +" 元，滞纳金 "+ decimal.Round(decBzAmount7,2).ToString()  +" 元（滞纳金按租凭合同的3‰收取），总合计："+ decimal.Round(decOverAmount,2).ToString() + "元 。（截至预交金额：" + decimal.Round(decBzAmount,2).ToString() + " 元）。</tzd>");
                
                dstr.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "</xqmc>");
                dstr.Append("<dwmc>" + CorpName + "</dwmc>");
                dstr.Append("<date1>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</date1>");
              dstr.Append("</ROW>");
              
                DBComTables.Charges.TbReportArrearage sysTableName = new DBComTables.Charges.TbReportArrearage();
                sysTableName.CommID = AppGlobal.StrToInt(strCommID);
                sysTableName.RepID = 0;
                sysTableName.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                sysTableName.FeesStateDate = FeesStateDate;
                sysTableName.UserCode = UserCode;
                sysTableName.RoomID = RoomID;
                sysTableName.CustID = CustID;
                sysTableName.Rowdata = dstr.ToString();
                sysTableName.CommandData = str.ToString();
                sysTableName.CreateMode =1;
                // A single record is inserted per call. The CommandData stored with it is empty
                // because str is never written to here.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref sysTableName);
            }
            // dt is disposed whether or not a record was stored.
            dt.Dispose();
        }

    }
}
