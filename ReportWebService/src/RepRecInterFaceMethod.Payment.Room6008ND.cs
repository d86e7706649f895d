/*
 * Builds printable payment-notice pages for one customer or room from unpaid charges. First it
 * reads the uncharged, non-prepaid charges due in the requested period. Then it turns them into
 * notice lines, either merging adjacent contiguous periods or writing one line per charge. It lays
 * the lines out eight to a page as XML. A second query totals older unpaid debt, and a prepaid
 * balance is read for each page; both appear only in the last page's totals. Each page is stored
 * through InsertReportPayment when the notice total passes the comparison given by strCompSymbol
 * and deAmount. All merge state lives in locals that carry from one row to the next.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 模板6008

        /// <summary>
        /// 根据参数生成打印数据6008收费通知单
        /// </summary>
        public void CrePaymentRepNameND_Room6008(string LoginSQLConnStr, string strCustID, string strRoomID,
                        string strCommID, string strCorpID, string FeesStateDate,
                        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
                        string CorpName, string CommName, string UserCode, string UserName, string strInscribeName,
                        int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string OrderDate)
        {
            string strCostName = "";
            int iRowSum;
            string strField = "";
            // deAllFeesAmount collects the DebtsAmount of charges due before the period. It stays
            // 0 when the second query finds nothing, and it feeds qqqf and ljyj on the last page
            // only.
            decimal deAllFeesAmount = 0;
            string strStanMemo = "";

            // An empty or null OrderDate falls back to today's short date string, so the zbrq tag
            // is filled even when the caller passes nothing.
            if (string.IsNullOrEmpty(OrderDate))
            {
                OrderDate = System.DateTime.Now.ToShortDateString();
            }

            // dtPFFees holds one row per printed notice line, and every column is a string because
            // the values are copied into XML as text. qd and zd receive either dates or meter
            // readings, yl a quantity, ddj a memo price or standard amount, znj the late fee, and
            // je the line amount.
            DataTable dtPFFees = new DataTable();
            dtPFFees.Columns.Add("dybh", typeof(string));
            dtPFFees.Columns.Add("fymc", typeof(string));
            dtPFFees.Columns.Add("qj", typeof(string));
            dtPFFees.Columns.Add("qd", typeof(string));
            dtPFFees.Columns.Add("zd", typeof(string));
            dtPFFees.Columns.Add("yl", typeof(string));
            dtPFFees.Columns.Add("ddj", typeof(string));
            dtPFFees.Columns.Add("znj", typeof(string));
            dtPFFees.Columns.Add("je", typeof(string));

            // Single quotes are doubled because both dates are pasted inside quoted SQL literals
            // in both WHERE clauses built below. A null date becomes an empty literal.
            string strSafeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string strSafeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // Customer and room filters are added only when the id parses to a positive number. An
            // empty or unparsable id therefore widens the search instead of matching 0.
            string tsWhere = " and IsCharge = 0 ";

            if (AppGlobal.StrToLong(strCustID) > 0)
                tsWhere += string.Format(" AND CustID={0} ", AppGlobal.StrToLong(strCustID));
            if (AppGlobal.StrToLong(strRoomID) > 0)
                tsWhere += string.Format(" AND RoomID={0} ", AppGlobal.StrToLong(strRoomID));
            tsWhere += " and DebtsAmount > 0 ";
            tsWhere += "  and isnull(IsPrec,0) = 0  ";
            // The value "2" leaves IsProperty unfiltered. Any other value is parsed with StrToInt
            // and compared with IsProperty, with null read as 0.
            if (IsProperty != "2")
            {
                tsWhere = tsWhere + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // Only digits and commas survive in the cost id list before it is pasted into IN
            // (...). An empty or null list adds no cost filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                tsWhere = tsWhere + " and CostID in ( " + new string((strCostIDs ?? "").Where(c => (c >= '0' && c <= '9') || c == ',').ToArray()) + ")";
            }
            // strTemp selects charges whose AccountsDueDate lies in the inclusive range. With
            // iFeesDueDateType 2, a NewAccountsDuedate in the same range also qualifies.
            string strTemp = "AccountsDueDate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "'";
            if (iFeesDueDateType == 2)
            {
                strTemp = strTemp + " or NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' ";
            }

            // tsListedWhere keeps the listing filters without the date clause. The arrears query
            // reuses it to leave out charges that this notice already lists under their new due
            // date.
            string tsListedWhere = tsWhere;
            // The parentheses keep the OR between the two due-date tests from bypassing the AND
            // filters before it.
            tsWhere = tsWhere + " and (" + strTemp + ")";
            //根据不同的客户向连合时数据库读取相应收费数据
            BusinessRule.TWBusinRule twRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // dt supplies every notice line and also the header values read from its first row
            // (RoomSign, CustName). Merging only joins rows that sit next to each other in the
            // order this call returns them.
            DataTable dt = twRule.HSPR_ContributionsFeesWithLateFee_Filter(tsWhere); //获取满足条件的未来收费全部记录
            BusinessRule.TWBusinRule twRuleFees;
            DBComTables.Charges.TbHSPRFees dbTable;
            DataTable dtAdvanceFees;
            // Notice lines are created only inside this block. With no matching charges, dtPFFees
            // stays empty, and later no page is built or stored.
            if (dt.Rows.Count > 0)
            {
                // strOldNewQd, strOldNewZd, strOldNewStartDegree, strOldNewEndDegree,
                // deOldLateFeeAmount and deTempAmount together form the open merge group. They
                // hold the first start date, last end date, first start reading, last end reading,
                // summed late fee and summed amount, and they are emptied each time a line is
                // written.
                string strReceivableDate = "";
                string strOldStateDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";
                string strOldNewQd = "";
                string strOldNewZd = "";
                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;
                long IncidentID = 0;
                long LeaseContID = 0;
                long ContID = 0;
                string strMeterSign = "";
                decimal deStanAmount;
                deStanAmount = 0;
                decimal deAmount1;
                deAmount1 = 0;
                decimal deLQAmount = 0;
                decimal deAmount2;
                deAmount2 = 0;
                string strRoomSign = "";
                long NewCostID = 0;
                long NewCustID = 0;
                long NewRoomID = 0;
                long NewHandID = 0;
                long NewIncidentID = 0;
                long NewLeaseContID = 0;
                long NewContID = 0;
                decimal deNewStanAmount;
                deNewStanAmount = 0;
                string strNewStateDate = "";
                string strNewEndDate = "";
                string strNewMeterSign = "";
                string strOldNewStartDegree = "";
                string strOldNewEndDegree = "";
                string strNewNum = "";
                decimal deOldLateFeeAmount;
                deOldLateFeeAmount = 0;
                decimal deTempAmount;
                deTempAmount  = 0;
                int iRecordNum = dt.Rows.Count;
                int iIndex = 0;
                // A single row has nothing to merge with, so merge mode is switched off and the
                // charge prints in single-charge form.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                foreach (DataRow dr in dt.Rows)
                {
                    CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    deStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    strMeterSign = dr["MeterSign"].ToString();
                    strRoomSign = dr["RoomSign"].ToString();
                    strStanMemo = dr["StanMemo"].ToString();
                    strCostName = dr["CostName"].ToString();
                    strField = dr["FeesDueDate"].ToString();
                    // StrDateToDate returns strings, and these two hold the current row's own
                    // period. The merge group and the single-charge line both build on them.
                    strNewStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    strNewEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                    // Readings and dosage are named entries inside StanMemo, read through
                    // GetStanMemoValue. The output code checks their results against the empty
                    // string.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                    // When FeesDueDate is empty, strReceivableDate keeps the label from the
                    // previous row. A filled date is formatted as four-digit year, 年, two-digit
                    // month and 月.
                    if (strField != "")
                    {
                        strReceivableDate = AppGlobal.StrToDate(strField).ToString("yyyy年MM月");
                    }
                    // deAmount2 is a copy of DueAmount. Each row therefore adds DueAmount plus
                    // LateFeeAmount to the group. For example, merged rows of 100 + 5 and 100 + 0
                    // give je 205 and znj 5.
                    deAmount1 = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    deLQAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    deAmount2 = deAmount1;
                    // Merge mode. Each row is compared with the next row; the last row wraps to
                    // row 0 but never merges with it. Equal keys and contiguous periods keep
                    // accumulating.
                    // Anything else writes out the line built so far, including the current row.
                    if (strIsComb == "1")
                    {
                        //获取费用
                        int iRowNum = iIndex + 1;
                        // Reading row 0 for the last row only keeps drNew valid. The iRowNum test
                        // below then sends that row down the write-out path, which flushes any
                        // open group so accumulated amounts are not lost when the loop ends.
                        if (iRowNum >= iRecordNum)
                        {
                            iRowNum = 0;
                        }
                        DataRow drNew = dt.Rows[iRowNum];

                        NewCostID = AppGlobal.StrToLong(drNew["CostID"].ToString());
                        NewCustID = AppGlobal.StrToLong(drNew["CustID"].ToString());
                        NewRoomID = AppGlobal.StrToLong(drNew["RoomID"].ToString());
                        NewHandID = AppGlobal.StrToLong(drNew["HandID"].ToString());
                        NewIncidentID = AppGlobal.StrToLong(drNew["IncidentID"].ToString());
                        NewLeaseContID = AppGlobal.StrToLong(drNew["LeaseContID"].ToString());
                        NewContID = AppGlobal.StrToLong(drNew["ContID"].ToString());
                        deNewStanAmount = AppGlobal.StrToDec(drNew["PerStanAmount"].ToString());
                        strNewMeterSign = drNew["MeterSign"].ToString();

                        // From drNew only the next row's start date is needed, for the contiguity
                        // test. Its end date is read when that row becomes the current one.
                        strOldStateDate = AppGlobal.StrDateToDate(drNew["FeesStateDate"].ToString());

                        // Rows merge only when all of these match: cost, customer, room, HandID,
                        // MeterSign, IncidentID, LeaseContID, ContID and PerStanAmount. When a
                        // line is written, its room sign, cost name and memo values come from the
                        // current row, which is the last row of the group.
                        if (iRowNum != 0 && NewCostID == CostID && NewCustID == CustID && NewRoomID == RoomID &&
                            NewHandID == HandID && strNewMeterSign == strMeterSign &&
                            IncidentID == NewIncidentID && LeaseContID == NewLeaseContID && ContID == NewContID &&
                            deStanAmount == deNewStanAmount)
                        {
                            //累计
                            if (strMeterSign == "")
                            {
                                // The periods count as contiguous when the next row starts on this
                                // row's end date or on the day after it. Only the first row of a
                                // group sets the start date and start reading, through the empty
                                // checks; later rows only move the end values forward.
                                if (AppGlobal.StrToDate(strNewEndDate) == AppGlobal.StrToDate(strOldStateDate)
                                    || AppGlobal.StrToDate(strNewEndDate).AddDays(1.0) == AppGlobal.StrToDate(strOldStateDate))
                                {
                                    if (strOldNewQd == "")
                                    {
                                        strOldNewQd = strNewStateDate;
                                    }
                                    strOldNewZd = strNewEndDate;
                                    if (strOldNewStartDegree == "")
                                    {
                                        strOldNewStartDegree = strStartDegree;
                                    }
                                    strOldNewEndDegree = strEndDegree;
                                    deOldLateFeeAmount = deOldLateFeeAmount + deLQAmount;//算滞纳金
                                    deTempAmount = deTempAmount + deAmount2 + deLQAmount;
                                }
                                else//不累计                    
                                {
                                    // The current row is added exactly as in the contiguous case.
                                    // The difference is that the line is written and the group
                                    // cleared straight away, so a gap in dates closes the group
                                    // after this row.
                                    if (strOldNewQd == "")
                                    {
                                        strOldNewQd = strNewStateDate;
                                    }
                                    strOldNewZd = strNewEndDate;
                                    if (strOldNewStartDegree == "")
                                    {
                                        strOldNewStartDegree = strStartDegree;
                                    }
                                    strOldNewEndDegree = strEndDegree;
                                    deOldLateFeeAmount = deOldLateFeeAmount + deLQAmount;
                                    deTempAmount = deTempAmount + deAmount2 + deLQAmount;

                                    DataRow drFees = dtPFFees.NewRow();

                                    drFees["dybh"] = strRoomSign;
                                    drFees["fymc"] = strCostName;
                                    drFees["qj"] = strReceivableDate;
                                    if (strMeterSign != "")
                                    {
                                        drFees["qd"] = strOldNewStartDegree;
                                        drFees["zd"] = strOldNewEndDegree;
                                        drFees["yl"] = (AppGlobal.StrToDec(strOldNewEndDegree) - AppGlobal.StrToDec(strOldNewStartDegree)).ToString();
                                        drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        // qd and zd carry the group's first start date and last
                                        // end date. qj is then replaced by a compact period label,
                                        // so strReceivableDate survives only on metered lines.
                                        drFees["qd"] = strOldNewQd;
                                        drFees["zd"] = strOldNewZd;
                                        // strCorpID 1241 keeps the full year, and every other
                                        // value keeps the last two digits of the year. When
                                        // CompDateMonth is positive for start and end, the label
                                        // is a range of the form YY.1-YY.3; otherwise it is the
                                        // start year and the end month, such as YY.3.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                            }
                                            else
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                            }
                                            else
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                            }
                                        }
                                        // A Num entry in the memo becomes the quantity with ㎡
                                        // appended; for example, 85.5 gives 85.5㎡. For strCommID
                                        // 100022, yl is blanked instead. With no Num entry, yl is
                                        // left unset and prints as empty text.
                                        strNewNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNewNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNewNum = strNewNum + "㎡";

                                                drFees["yl"] = strNewNum;
                                            }
                                            else
                                            {
                                                drFees["yl"] = "";
                                            }
                                        }
                                        // The unit value on non-metered lines is the StanAmount
                                        // entry of the current row's memo.
                                        drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    // znj and je receive the group totals. The accumulators are
                                    // then zeroed so the next group starts from nothing.
                                    drFees["znj"] = deOldLateFeeAmount.ToString();

                                    drFees["je"] = deTempAmount.ToString();
                                    deOldLateFeeAmount = 0;
                                    deTempAmount = 0;
                                    dtPFFees.Rows.Add(drFees);
                                    dtPFFees.AcceptChanges();
                                    
                                    // Emptying the start values lets the next group's first row
                                    // set them again through the empty checks.
                                    strOldNewQd = "";
                                    strOldNewZd = "";
                                    strOldNewStartDegree = "";
                                    strOldNewEndDegree = "";
                                }
                            }
                            else
                            {
                                // Metered branch. The contiguity test and the output are identical
                                // to the non-metered branch above. Inside the row, strMeterSign
                                // decides between readings and dates.
                                if (AppGlobal.StrToDate(strNewEndDate) == AppGlobal.StrToDate(strOldStateDate)
                                    || AppGlobal.StrToDate(strNewEndDate).AddDays(1.0) == AppGlobal.StrToDate(strOldStateDate))
                                {
                                    // Metered rows also need contiguous dates to merge. The
                                    // group's readings run from the first row's StartDegree to the
                                    // last row's EndDegree.
                                    if (strOldNewQd == "")
                                    {
                                        strOldNewQd = strNewStateDate;
                                    }
                                    strOldNewZd = strNewEndDate;
                                    if (strOldNewStartDegree == "")
                                    {
                                        strOldNewStartDegree = strStartDegree;
                                    }
                                    strOldNewEndDegree = strEndDegree;
                                    deOldLateFeeAmount = deOldLateFeeAmount + deLQAmount;
                                    deTempAmount = deTempAmount + deAmount2 + deLQAmount;
                                }
                                else//不累计
                                {
                                    if (strOldNewQd == "")
                                    {
                                        strOldNewQd = strNewStateDate;
                                    }
                                    strOldNewZd = strNewEndDate;
                                    if (strOldNewStartDegree == "")
                                    {
                                        strOldNewStartDegree = strStartDegree;
                                    }
                                    strOldNewEndDegree = strEndDegree;
                                    deOldLateFeeAmount = deOldLateFeeAmount + deLQAmount;
                                    deTempAmount = deTempAmount + deAmount2 + deLQAmount;

                                    DataRow drFees = dtPFFees.NewRow();

                                    drFees["dybh"] = strRoomSign;
                                    drFees["fymc"] = strCostName;
                                    drFees["qj"] = strReceivableDate;
                                    if (strMeterSign != "")
                                    {
                                        drFees["qd"] = strOldNewStartDegree;
                                        drFees["zd"] = strOldNewEndDegree;
                                        // Usage on a merged metered line is the group's last end
                                        // reading minus its first start reading. For example,
                                        // readings of 120 then 180 give 60, whatever the
                                        // individual Dosage entries say.
                                        drFees["yl"] = (AppGlobal.StrToDec(strOldNewEndDegree) - AppGlobal.StrToDec(strOldNewStartDegree)).ToString();
                                        // The memo's Price entry of the current row is the unit
                                        // value for metered lines.
                                        drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        drFees["qd"] = strOldNewQd;
                                        drFees["zd"] = strOldNewZd;
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                            }
                                            else
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                            }
                                        }
                                        else
                                        {                                            
                                            if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                            }
                                            else
                                            {
                                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                            }
                                        }
                                        strNewNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                        if (strNewNum != "")
                                        {
                                            if (strCommID.ToString() != "100022")
                                            {
                                                strNewNum = strNewNum + "㎡";

                                                drFees["yl"] = strNewNum;
                                            }
                                            else
                                            {
                                                drFees["yl"] = "";
                                            }
                                        }
                                        drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                    }

                                    drFees["znj"] = deOldLateFeeAmount.ToString();  

                                    drFees["je"] = deTempAmount.ToString();
                                    deOldLateFeeAmount = 0;
                                    deTempAmount = 0;
                                    dtPFFees.Rows.Add(drFees);
                                    dtPFFees.AcceptChanges();
                                    strOldNewQd = "";
                                    strOldNewZd = "";
                                    strOldNewStartDegree = "";
                                    strOldNewEndDegree = "";
                                }                            
                            }
                        }
                        else
                        {
                            //交接之前的费用
                            if (strOldNewQd == "")
                            {
                                // This path is taken when the keys differ from the next row, or
                                // for the last row. The current row joins any open group, and a
                                // line is written immediately. A row with no open group becomes a
                                // line of its own.
                                strOldNewQd = strNewStateDate;
                            }
                            strOldNewZd = strNewEndDate;                
                            deOldLateFeeAmount = deOldLateFeeAmount + deLQAmount;
                            deTempAmount = deTempAmount + deAmount2 + deLQAmount;            
                            if (strOldNewStartDegree == "")
                            {
                                strOldNewStartDegree = strStartDegree;
                            }
                            strOldNewEndDegree = strEndDegree;
                            DataRow drFees = dtPFFees.NewRow();

                            drFees["dybh"] = strRoomSign;
                            drFees["fymc"] = strCostName;
                            // Here strNewEndDate equals strOldNewZd. This first qj is the label
                            // that metered lines keep; the non-metered path below replaces it with
                            // the strCorpID-specific form.
                            if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                            {
                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString()+"-"+AppGlobal.StrToDate(strNewEndDate).Year.ToString().Substring(2, 2)+"."+AppGlobal.StrToDate(strNewEndDate).Month;
                            }
                            else
                            {
                                drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strNewEndDate).Month;
                            }
                            if (strMeterSign != "")
                            {
                                drFees["qd"] = strOldNewStartDegree;
                                drFees["zd"] = strOldNewEndDegree;
                                drFees["yl"] = (AppGlobal.StrToDec(strOldNewEndDegree) - AppGlobal.StrToDec(strOldNewStartDegree)).ToString();
                                drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                drFees["qd"] = strOldNewQd;
                                drFees["zd"] = strOldNewZd;
                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                    {
                                        drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                    }
                                    else
                                    {
                                        drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(strOldNewQd, strOldNewZd) > 0)
                                    {
                                        drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewQd).Month.ToString() + "-" + AppGlobal.StrToDate(strOldNewZd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month.ToString();
                                    }
                                    else
                                    {
                                        drFees["qj"] = AppGlobal.StrToDate(strOldNewQd).Year.ToString() + "." + AppGlobal.StrToDate(strOldNewZd).Month;
                                    }
                                }
                                strNewNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNewNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNewNum = strNewNum + "㎡";

                                        drFees["yl"] = strNewNum;
                                    }
                                    else
                                    {
                                        drFees["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // This path writes an empty yl when the memo has no Num entry.
                                    drFees["yl"] = "";
                                }
                                drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }
                            drFees["znj"] = deOldLateFeeAmount.ToString();
                            
                            drFees["je"] = deTempAmount.ToString();
                            // Clearing the totals and the start and end values here means the next
                            // row always opens a fresh group.
                            deOldLateFeeAmount = 0;
                            deTempAmount = 0;
                            dtPFFees.Rows.Add(drFees);
                            dtPFFees.AcceptChanges();                
                            strOldNewQd = "";
                            strOldNewZd = "";
                            strOldNewStartDegree = "";
                            strOldNewEndDegree = "";
                        }
                        //第二个费用暂时的值
                        NewCostID = 0;
                        // Only some of the next-row values are cleared here. All of them are read
                        // again from drNew on the next pass before the comparison.
                        NewCustID = 0;
                        NewRoomID = 0;
                        NewHandID = 0;
                        strNewMeterSign = "";
                        strOldStateDate = "";
                    }
                    else
                    {
                        //单笔收费
                        DataRow drFees = dtPFFees.NewRow();
                        drFees["dybh"] = strRoomSign;
                        drFees["fymc"] = strCostName;
                        if (strNewEndDate != "")
                        {
                            // qj is the two-digit year of the end date with 年, then the month with
                            // 月. Without an end date it falls back to FeesDueDate, held in
                            // strField. The non-metered branch below sets the same value again.
                            drFees["qj"] = AppGlobal.StrToDate(strNewEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strNewEndDate).Month + "月";
                        }
                        else
                        {
                            drFees["qj"] = AppGlobal.StrToDate(strField).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strField).Month + "月";
                        }                        
                        if (strMeterSign != "")
                        {
                            // Metered single lines print the memo's StartDegree, EndDegree and
                            // Dosage exactly as stored, with no subtraction.
                            drFees["qd"] = strStartDegree;
                            drFees["zd"] = strEndDegree;
                            drFees["yl"] = strDosage;
                            drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            drFees["qd"] = strNewStateDate;
                            drFees["zd"] = strNewEndDate;
                            if (strNewEndDate != "")
                            {
                                drFees["qj"] = AppGlobal.StrToDate(strNewEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strNewEndDate).Month + "月";
                            }
                            else
                            {
                                drFees["qj"] = AppGlobal.StrToDate(strField).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(strField).Month + "月";
                            }
                            strNewNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strNewNum != "")
                            {
                                if (strCommID.ToString() != "100022")
                                {
                                    strNewNum = strNewNum + "㎡";

                                    drFees["yl"] = strNewNum;
                                }
                                else
                                {
                                    drFees["yl"] = "";
                                }
                            }
                            else
                            {
                                drFees["yl"] = "";
                            }
                            drFees["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        }
                        // Late fee and amount come only from this row: je is DueAmount plus
                        // LateFeeAmount, so 80 + 2 gives 82.
                        drFees["znj"] = deLQAmount.ToString();
                        drFees["je"] = (deAmount1 + deLQAmount).ToString();
                        dtPFFees.Rows.Add(drFees);
                        dtPFFees.AcceptChanges();
                    }
                    // iIndex follows the foreach position so that merge mode can look one row
                    // ahead.
                    iIndex = iIndex + 1;
                }
            }
            // The second query finds this customer's and room's unpaid, non-prepaid charges due
            // before the period start; their DebtsAmount is summed as prior arrears. Unlike the
            // first filter, CustID and RoomID are always added, so an id that parses to 0 is
            // matched as 0. Outside the type 2 exclusion, the IsProperty and CostID filters are
            // not applied.
            tsWhere = " and IsCharge = 0 ";
            tsWhere = tsWhere + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            tsWhere += " and DebtsAmount > 0 ";
            tsWhere = tsWhere + " and AccountsDueDate < '" + strSafeStateDate + "' ";
            // With type 2, the charges listed above for their new due date in the period are
            // left out here, so they are not counted twice.
            if (iFeesDueDateType == 2)
            {
                // tsListedWhere begins with its own " and ", so it extends the between test inside
                // not(...). Only rows that pass every listing filter and also have a new due date
                // in range are excluded.
                tsWhere = tsWhere + " and (NewAccountsDuedate is null or not (NewAccountsDuedate between '" + strSafeStateDate + "' and '" + strSafeEndDate + "' " + tsListedWhere + ")) ";
            }
            tsWhere += "  and isnull(IsPrec,0) = 0  ";
            // The filter reaches HSPR_Fees_Base_Filter through the table object's SQLEx property,
            // and the object is passed by ref.
            dbTable = new DBComTables.Charges.TbHSPRFees();
            dbTable.SQLEx = tsWhere;
            twRuleFees = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            dtAdvanceFees = twRuleFees.HSPR_Fees_Base_Filter(ref dbTable);
            if (dtAdvanceFees.Rows.Count > 0)
            {
                for (int i = 0; i < dtAdvanceFees.Rows.Count; i++)
                {
                    // Prior arrears are the sum of DebtsAmount only. Late fees are not included
                    // here.
                    deAllFeesAmount = deAllFeesAmount + AppGlobal.StrToDec(dtAdvanceFees.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // Without notice lines nothing is built or stored, even when prior arrears exist.
            if (dtPFFees.Rows.Count > 0)
            {
                int iPageNum;
                iPageNum = 0;
                // The page count is the ceiling of lines divided by 8. For example, 16 lines give
                // 2 pages and 17 give 3, with the third page holding only the seventeenth line.
                if (dtPFFees.Rows.Count % 8 == 0)
                {
                    iPageNum = dtPFFees.Rows.Count / 8;
                }
                else
                {
                    iPageNum = dtPFFees.Rows.Count / 8 + 1;
                }
                // deAllAmountSum is declared outside the page loop and keeps adding each page's je
                // values. On the last page it therefore holds the total of the whole notice.
                decimal deAllAmountSum;
                deAllAmountSum = 0;
                // The total of every line of the notice, which each page's comparison uses.
                decimal deNoticeAmountSum = 0;
                foreach (DataRow drTotal in dtPFFees.Rows)
                {
                    deNoticeAmountSum += AppGlobal.StrToDec(drTotal["je"].ToString());
                }
                for (int k = 0; k < iPageNum; k++)
                {
                    // endIndex is clamped to the row count so the last, partial page stops at the
                    // final line. Page k covers rows k*8 through endIndex - 1.
                    int endIndex = (k + 1) * 8;
                    int iRowCount = 0;
                    decimal deRPAmount = 0;
                    if (endIndex > dtPFFees.Rows.Count)
                    {
                        endIndex = dtPFFees.Rows.Count;
                    }
                    StringBuilder strXmlDom = new StringBuilder("");
                    StringBuilder strXmlDetailDom = new StringBuilder("");
                    strXmlDom.Append("<ROW>");
                    // The recipient header depends on strCommID. Ids starting with 1295, as well
                    // as 128001 and 119601, show CommName and RoomSign. 126201 also appends the
                    // first character of RoomSign, and every other id adds CustName. Substring(0,
                    // 4) needs a strCommID of at least four characters, and the 126201 case needs
                    // a non-empty RoomSign.
                    if (strCommID.ToString().Substring(0, 4) == "1295")
                    {
                        strXmlDom.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    }
                    else
                    {
                        if (strCommID == "128001" || strCommID == "119601")
                        {
                            strXmlDom.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }
                        else if (strCommID == "126201")
                        {
                            strXmlDom.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  (" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
                        }
                        else
                        {
                            strXmlDom.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                        }                                                                
                    }
                    // fyqj prints the requested period as two full dates joined by 至, parsed from
                    // the raw FeesStateDate and FeesEndDate. For strCommID 120502 the tag is left
                    // empty.
                    if (strCommID == "120502")
                    {
                        strXmlDom.Append("<fyqj></fyqj>");
                    }
                    else
                    {
                        strXmlDom.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
                    }
                    
                    // Each line of the page becomes nine tags numbered by its slot, one through
                    // eight; the ddj column is emitted under the tag dj. dybh and fymc go through
                    // SecurityElement.Escape, while the other values are appended as stored.
                    for (int i = (k * 8); i < endIndex; i++)
                    {
                        iRowCount = iRowCount + 1;
                        strField = "dybh" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + System.Security.SecurityElement.Escape(dtPFFees.Rows[i]["dybh"].ToString()) + "</" + strField + ">");
                        strField = "fymc" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + System.Security.SecurityElement.Escape(dtPFFees.Rows[i]["fymc"].ToString()) + "</" + strField + ">");
                        strField = "qj" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["qj"].ToString() + "</" + strField + ">");
                        strField = "qd" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["qd"].ToString() + "</" + strField + ">");
                        strField = "zd" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["zd"].ToString() + "</" + strField + ">");
                        strField = "yl" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["yl"].ToString() + "</" + strField + ">");
                        strField = "dj" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["ddj"].ToString() + "</" + strField + ">");
                        strField = "znj" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["znj"].ToString() + "</" + strField + ">");
                        strField = "je" + iRowCount.ToString();
                        strXmlDom.Append("<" + strField + ">" + dtPFFees.Rows[i]["je"].ToString() + "</" + strField + ">");
                        deAllAmountSum = deAllAmountSum + AppGlobal.StrToDec(dtPFFees.Rows[i]["je"].ToString());
                    }

                    if (dtPFFees.Rows.Count > 0)
                    {
                        // The table has rows inside this block, so iRowSum is 0 for every page
                        // handed to InsertReportPayment.
                        iRowSum = 0;
                    }
                    else
                    {
                        iRowSum = 1;
                    }

                    // Empty tags fill the slots after the last real line, so every page carries
                    // all 72 line tags. For example, a page with 3 lines adds empty slots 4
                    // through 8.
                    for (int i = iRowCount + 1; i <= 8; i++)
                    {
                        strField = "dybh" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "fymc" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "qj" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "qd" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "zd" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "yl" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "dj" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "znj" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                        strField = "je" + i.ToString();
                        strXmlDom.Append("<" + strField + "></" + strField + ">");
                    }
                   
                    // The prepaid balance is queried again on each page. strCorpID 1213 uses the
                    // IsPrec variant of the query. The first row's PrecAmount is used, and the
                    // balance stays 0 when no row comes back.
                    DataTable dtPreAmount = null;
                    if (strCorpID != "1213")
                    {
                        dtPreAmount = twRule.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }                    
                    else
                    {
                        dtPreAmount = twRule.HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    }
                    if(dtPreAmount.Rows.Count > 0)
                    {
                        deRPAmount = AppGlobal.StrToDec(dtPreAmount.Rows[0]["PrecAmount"].ToString());
                    }
                    // Totals appear only on the only page or the last one. bcyj and bcyjdx both
                    // carry deAllAmountSum, qqqf the prior arrears, ljyj their sum and yjye the
                    // prepaid balance. For example, lines totalling 350 with arrears of 120 give
                    // ljyj 470.
                    if (iPageNum == 1)
                    {
                        decimal deHeJi;
                        deHeJi = 0;
                        deHeJi = deAllAmountSum + deAllFeesAmount;
                        strXmlDom.Append("<bcyj>" + deAllAmountSum + "</bcyj>");
                        strXmlDom.Append("<bcyjdx>" + deAllAmountSum + "</bcyjdx>");

                        strXmlDom.Append("<qqqf>" + deAllFeesAmount + "</qqqf>");
                        strXmlDom.Append("<ljyj>" + deHeJi.ToString() + "</ljyj>");
                        strXmlDom.Append("<yjye>" + deRPAmount + "</yjye>");
                        strXmlDom.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        strXmlDom.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                        // nyr is always the current date, while zbrq is OrderDate, which may come
                        // from the caller.
                        strXmlDom.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");               
                        strXmlDom.Append("<zbrq>" + OrderDate + "</zbrq>");
                        strXmlDom.Append("<zbr>" + UserName + "</zbr>");
                    }
                    else
                    {
                        if (k + 1 == iPageNum)
                        {
                            decimal deHeJi;
                            deHeJi = 0;
                            deHeJi = deAllAmountSum + deAllFeesAmount;
                            strXmlDom.Append("<bcyj>" + deAllAmountSum + "</bcyj>");
                            strXmlDom.Append("<bcyjdx>" + deAllAmountSum + "</bcyjdx>");
                            strXmlDom.Append("<qqqf>" + deAllFeesAmount + "</qqqf>");
                            strXmlDom.Append("<ljyj>" + deHeJi.ToString() + "</ljyj>");
                            strXmlDom.Append("<yjye>" + deRPAmount + "</yjye>");
                            strXmlDom.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXmlDom.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
                            strXmlDom.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            strXmlDom.Append("<zbrq>" + OrderDate + "</zbrq>");
                            strXmlDom.Append("<zbr>" + UserName + "</zbr>");
                        }
                        else
                        {
                            // Earlier pages leave every total blank, and xqmc shows only
                            // strInscribeName, without CorpName.
                            strXmlDom.Append("<bcyj>" + "" + "</bcyj>");
                            strXmlDom.Append("<bcyjdx>" + "" + "</bcyjdx>");
                            strXmlDom.Append("<qqqf>" + "" + "</qqqf>");
                            strXmlDom.Append("<ljyj>" + "" + "</ljyj>");
                            strXmlDom.Append("<yjye>" + "" + "</yjye>");
                            strXmlDom.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strXmlDom.Append("<xqmc>" + strInscribeName + "</xqmc>");
                            strXmlDom.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                            strXmlDom.Append("<zbrq>" + OrderDate + "</zbrq>");
                            strXmlDom.Append("<zbr>" + UserName + "</zbr>");
                        }
                    }

                    strXmlDom.Append("<nuode>001</nuode>");

                    strXmlDom.Append("</ROW>");

                    dt.Dispose();

                    // A page is stored only when the notice's total passes the chosen comparison
                    // against deAmount. An unrecognised symbol stores nothing. Each page that
                    // passes becomes its own report record.
                    if(strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // deNoticeAmountSum is the same on every page, so either every page of the
                        // notice is stored or none is. For example, with ">=" and deAmount 300, a
                        // notice totalling 350 stores all of its pages.
                        switch(strCompSymbol)
                        {
                            case "<>":
                                // With "<>", a page is stored whenever the notice's total differs
                                // from deAmount.
                                if(deNoticeAmountSum != deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXmlDom.ToString(), strXmlDetailDom.ToString(), iRowSum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // With ">=", a notice whose total equals deAmount exactly is still
                            // stored.
                            case ">=":
                                if(deNoticeAmountSum >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXmlDom.ToString(), strXmlDetailDom.ToString(), iRowSum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // With ">", an equal total is not enough; the notice must exceed
                            // deAmount.
                            case ">":
                                if(deNoticeAmountSum > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXmlDom.ToString(), strXmlDetailDom.ToString(), iRowSum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // With "=", only an exact decimal match is stored, and trailing zeros
                            // do not matter: 350.00 equals 350.
                            case "=":
                                if(deNoticeAmountSum == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, strXmlDom.ToString(), strXmlDetailDom.ToString(), iRowSum, 1, UseRepID, LoginSQLConnStr);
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
