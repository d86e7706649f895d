/*
 * Builds payment notices for one customer's room. It reads the unpaid fee rows for a period, turns
 * them into printable lines, and stores those lines as XML pages of six lines each through
 * InsertReportPayment. CrePaymentRepName_Room_FCH first builds a SQL filter from its arguments,
 * passing ids through SqlNumber and dates through SqlText, and loads the fee rows with
 * HSPR_ContributionsFees_Filter. When strIsComb is "1", back-to-back rows of the same fee are
 * merged into one line; otherwise each row becomes its own line. A second query sums the debts
 * that fell due before the period, and that sum is added to the total on the last page. Pages are
 * stored only when the total of all lines passes the comparison that strCompSymbol picks against
 * deAmount.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using Dapper;
using Newtonsoft.Json;
using BusinessRule;
using System.Text.RegularExpressions;
using System.Security;
using DBComTables;
using DBComTables.Charges;

namespace ReportWebService
{
    /// <summary>
    /// 自定义方法类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region "打印通知书(按业主打印)---A4"
        /// <summary>
        /// 打印通知书(按业主打印)---A4
        /// </summary>
        public void CrePaymentRepName_Room_FCH(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Holds the XML tag name for the cell being written, such as fymc3 or je5. The page
            // loops rebuild it for every cell.
            string strArrayValue = "";
            // Sum of DebtsAmount over fees due before FeesStateDate. The second query fills it,
            // and it is added only to the total printed on the last page.
            decimal deNDebtTotalAmount = 0;



            // Each row of dt is one finished printable line. Every column is a string, so periods,
            // readings and amounts are stored already formatted, exactly as they will be written
            // into the page XML. The page loop reads them back by these column names.
            DataTable dt = new DataTable();
            // The code fills fymc with the cost name and je with the amount. For metered fees qd
            // and zd hold the start and end readings; for other fees they hold the start and end
            // dates. ddj holds the unit price taken from StanMemo.
            dt.Columns.Add(new DataColumn("fymc", typeof(string)));
            dt.Columns.Add(new DataColumn("qj", typeof(string)));
            dt.Columns.Add(new DataColumn("qd", typeof(string)));
            dt.Columns.Add(new DataColumn("zd", typeof(string)));
            dt.Columns.Add(new DataColumn("yl", typeof(string)));
            dt.Columns.Add(new DataColumn("dw", typeof(string)));
            dt.Columns.Add(new DataColumn("ddj", typeof(string)));
            dt.Columns.Add(new DataColumn("je", typeof(string)));
            dt.Columns.Add(new DataColumn("bz", typeof(string)));

            // The filter is a chain of " and ..." clauses. The base clauses keep only uncharged
            // rows that still carry debt, for this customer and room, with IsPrec null or 0.
            string strFilter = " and IsCharge = 0 ";
            // SqlNumber keeps only digits, commas and minus signs, so a CustID of "12 34" becomes
            // "1234". A null id becomes an empty string.
            strFilter = strFilter + " and CustID = " + SqlNumber(strCustID) + " and RoomID= " + SqlNumber(strRoomID) + " ";
            strFilter = strFilter + " and DebtsAmount > 0 ";
            strFilter = strFilter + "  and isnull(IsPrec,0) = 0  ";

            // An IsProperty of "2" adds no clause at all, so property and non-property fees are
            // both read. Any other value is compared with isnull(IsProperty,0) after going through
            // SqlNumber.
            if (IsProperty != "2")
            {
                strFilter = strFilter + " And   isnull(IsProperty,0) = " + SqlNumber(IsProperty) + " ";
            }

            #region " 费用代码条件(1 不能为空 2 不等于空时 写条件)"

            // A null or empty strCostIDs adds no clause. Otherwise a comma-separated list such as
            // "3,7" becomes "CostID in ( 3,7)".
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                strFilter = strFilter + " and CostID in ( " + SqlNumber(strCostIDs) + ")";
            }

            #endregion

            #region " 费用到期条件(1 不能为空 2 空时 写条件)"

            // Both period bounds are quoted string literals after SqlText, and BETWEEN includes
            // both ends. A row due exactly on FeesEndDate is therefore read.
            string strFeesDueCon = "AccountsDueDate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "'";

            // Type 2 also accepts rows whose NewAccountsDuedate falls in the same range, even when
            // AccountsDueDate does not.
            if (iFeesDueDateType == 2)
            {
                strFeesDueCon = strFeesDueCon + " or NewAccountsDuedate between '" + SqlText(FeesStateDate) + "' and '" + SqlText(FeesEndDate) + "' ";
            }

            // The outer parentheses keep the type-2 "or" inside a single clause. Without them, any
            // row with NewAccountsDuedate in range would match regardless of customer, room, debt
            // or charge state.
            strFilter = strFilter + " and (" + strFeesDueCon + ")";

            #endregion



            // One rule object on the login connection string serves both the fee query and the
            // arrears query below.
            BusinessRule.TWBusinRule eclsCharges = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            // recTable supplies the fee rows. Its first row also supplies RoomSign and CustName
            // for the heading of every page.
            DataTable recTable = eclsCharges.HSPR_ContributionsFees_Filter(strFilter);

            // Set to 6 further down; it is both the number of lines per page and the number of
            // numbered tag slots per page.
            int iCurrentRow;

            // Holds the due month of the most recent row with a non-empty FeesDueDate. When a
            // row's due date is empty, the value from an earlier row carries over.
            string strvalue = "";
            if (recTable.Rows.Count > 0)
            {
                string StrCostName = "";
                string StrFeesDueDate = "";
                string StrDFeesStateDate = "";
                string StrDFeesEndDate = "";
                string StrStartDegree = "";
                string StrEndDegree = "";
                string StrDosage = "";

                // The fields without a suffix describe the current row. The fields ending in 1
                // describe the next row, and comparing the two sets decides whether the rows are
                // the same fee.
                long LCostID = 0;
                long LCustID = 0;
                long LRoomID = 0;
                long LHandID = 0;
                long LIncidentID = 0;
                long LLeaseContID = 0;
                long LContID = 0;
                decimal LPerStanAmount = 0;
                string StrMeterSign = "";
                string StrStanMemo = "";
                string StrFeesMemo = "";

                long LCostID1 = 0;
                long LCustID1 = 0;
                long LRoomID1 = 0;
                long LHandID1 = 0;
                long LIncidentID1 = 0;
                long LLeaseContID1 = 0;
                long LContID1 = 0;
                decimal LPerStanAmount1 = 0;
                string StrMeterSign1 = "";
                string StrDFeesStateDate1 = "";
                string StrDFeesEndDate1 = "";

                // These StrP fields and DeqmjAmount form the pending merged line. The start date
                // and start reading come from the first row of a run, and the end values move
                // forward with each joined row. All of them are cleared after a line is emitted.
                string StrPStateDate = "";
                string StrPEndDate = "";
                string StrPStartDegree = "";
                string StrPEndDegree = "";
                decimal DePAmount = 0;
                decimal DeTempAmount = 0;
                decimal DeqmjAmount = 0;

                decimal DePDueAmount = 0;

                decimal DeCostDueAmount = 0;

                // ix is used to wrap the next-row index. i is the current row's position, advanced
                // at the bottom of the loop so that it stays in step with the foreach.
                int ix = recTable.Rows.Count;
                int i = 0;

                // With only one row, the next-row lookup would wrap around to the row itself.
                // Merging is switched off so the row is printed alone.
                if (recTable.Rows.Count == 1)
                {
                    strIsComb = "0";
                }


                // Rows are handled in the order the filter method returns them. Merging only joins
                // neighbours, so rows of one fee are combined only when they arrive next to each
                // other and in date order.
                foreach (DataRow r in recTable.Rows)
                {
                    LCostID = AppGlobal.StrToLong(r["CostID"].ToString());
                    LCustID = AppGlobal.StrToLong(r["CustID"].ToString());
                    LRoomID = AppGlobal.StrToLong(r["RoomID"].ToString());
                    LHandID = AppGlobal.StrToLong(r["HandID"].ToString());
                    LIncidentID = AppGlobal.StrToLong(r["IncidentID"].ToString());
                    LLeaseContID = AppGlobal.StrToLong(r["LeaseContID"].ToString());
                    LContID = AppGlobal.StrToLong(r["ContID"].ToString());
                    LPerStanAmount = AppGlobal.StrToDec(r["PerStanAmount"].ToString());
                    StrMeterSign = r["MeterSign"].ToString();
                    StrStanMemo = r["StanMemo"].ToString();
                    StrFeesMemo = r["FeesMemo"].ToString();
                    StrCostName = r["CostName"].ToString();
                    StrFeesDueDate = r["FeesDueDate"].ToString();
                    // These converted start and end dates drive the adjacency test. They are also
                    // printed as qd and zd on non-metered lines.
                    StrDFeesStateDate = AppGlobal.StrDateToDate(r["FeesStateDate"].ToString());
                    StrDFeesEndDate = AppGlobal.StrDateToDate(r["FeesEndDate"].ToString());
                    // Readings and dosage are not columns; GetStanMemoValue reads them as named
                    // entries inside the StanMemo text.
                    StrStartDegree = AppGlobal.GetStanMemoValue(StrStanMemo, "StartDegree");
                    StrEndDegree = AppGlobal.GetStanMemoValue(StrStanMemo, "EndDegree");
                    StrDosage = AppGlobal.GetStanMemoValue(StrStanMemo, "Dosage");

                    // Example: a due date of 2024-03-15 sets strvalue to "2024年03月". Merged
                    // metered lines print this value as their period.
                    if (StrFeesDueDate != "")
                    {
                        strvalue = AppGlobal.StrToDate(StrFeesDueDate).ToString("yyyy年MM月");
                    }

                    // DePDueAmount and DePAmount both take the row's DueAmount. In merge mode only
                    // DeqmjAmount reaches the printed je.
                    DePDueAmount = AppGlobal.StrToDec(r["DueAmount"].ToString());
                    DeCostDueAmount = DeCostDueAmount + DePDueAmount;
                    DePAmount = DePDueAmount;

                    // Merge mode: each row is compared with the row after it, and is held, closed
                    // into a line, or printed alone.
                    if (strIsComb == "1")
                    {
                        #region " 处理对象1  "

                        // Example: with 4 rows, row index 3 compares against row 0 because iRow1
                        // wraps to the start.
                        int iRow1 = i + 1;
                        //最后一条记录,则继续取第一条记录
                        if (iRow1 >= ix)
                        {
                            iRow1 = 0;
                        }

                        DataRow r1 = recTable.Rows[iRow1];

                        LCostID1 = AppGlobal.StrToLong(r1["CostID"].ToString());
                        LCustID1 = AppGlobal.StrToLong(r1["CustID"].ToString());
                        LRoomID1 = AppGlobal.StrToLong(r1["RoomID"].ToString());
                        LHandID1 = AppGlobal.StrToLong(r1["HandID"].ToString());
                        LIncidentID1 = AppGlobal.StrToLong(r1["IncidentID"].ToString());
                        LLeaseContID1 = AppGlobal.StrToLong(r1["LeaseContID"].ToString());
                        LContID1 = AppGlobal.StrToLong(r1["ContID"].ToString());
                        LPerStanAmount1 = AppGlobal.StrToDec(r1["PerStanAmount"].ToString());
                        StrMeterSign1 = r1["MeterSign"].ToString();
                        StrDFeesStateDate1 = AppGlobal.StrDateToDate(r1["FeesStateDate"].ToString());
                        StrDFeesEndDate1 = AppGlobal.StrDateToDate(r1["FeesEndDate"].ToString());

                        #endregion

                        #region " 内容体 "
                        //如果是同一费用 (同一业主 房间 费用代码 抄表记录 物业费 托收方式) 则进行处理
                        if (LCostID1 == LCostID && LCustID1 == LCustID && LRoomID1 == LRoomID && LHandID1 == LHandID && StrMeterSign1 == StrMeterSign &&
                            LIncidentID1 == LIncidentID && LLeaseContID1 == LLeaseContID && LContID1 == LContID && LPerStanAmount1 == LPerStanAmount)
                        {
                            // Reached only when the next row matches every key above, including
                            // MeterSign and PerStanAmount. The metered and non-metered branches
                            // below take the same steps; the kind only decides which cells the
                            // emitted line fills.
                            if (StrMeterSign == "")
                            {
                                #region " 非水电费处理 "
                                //结束日期与下个记录的开始日期相介于1天,并且为同一费用代码 则进行合并
                                //或者 结束日期与下个记录的开始日期为同一天
                                if (AppGlobal.StrToDate(StrDFeesEndDate) == AppGlobal.StrToDate(StrDFeesStateDate1)
                                    || AppGlobal.StrToDate(StrDFeesEndDate).AddDays(1) == AppGlobal.StrToDate(StrDFeesStateDate1))
                                {
                                    // Adjacent case: the next row starts on this row's end date or
                                    // the day after, for example end 2024-01-31 and next start
                                    // 2024-02-01. This row is folded into the pending line and
                                    // nothing is printed yet. Only the first row of a run sets the
                                    // start date.
                                    if (StrPStateDate == "")
                                    {
                                        StrPStateDate = StrDFeesStateDate;
                                    }

                                    // The end date and end reading always move to the current row,
                                    // so a merged line ends where its last joined row ends.
                                    StrPEndDate = StrDFeesEndDate;

                                    if (StrPStartDegree == "")
                                    {
                                        StrPStartDegree = StrStartDegree;
                                    }

                                    StrPEndDegree = StrEndDegree;
                                    // Example: January 100 and February 100 in one run leave
                                    // DeqmjAmount at 200 once the February row is folded in.
                                    DeqmjAmount = DeqmjAmount + DePDueAmount;

                                }
                                else
                                {
                                    // Gap case: the next row is the same fee but does not continue
                                    // this period. The current row closes the run: its values are
                                    // folded in, and the line is emitted with the accumulated
                                    // amount.
                                    if (StrPStateDate == "")
                                    {
                                        StrPStateDate = StrDFeesStateDate;
                                    }

                                    StrPEndDate = StrDFeesEndDate;

                                    if (StrPStartDegree == "")
                                    {
                                        StrPStartDegree = StrStartDegree;
                                    }

                                    StrPEndDegree = StrEndDegree;
                                    DeTempAmount = DeTempAmount + DePAmount;
                                    DeqmjAmount = DeqmjAmount + DePDueAmount;

                                    #region " 赋值打印 "
                                    // A new printable line built from the pending run, not from
                                    // the current row alone.
                                    DataRow recCharge = dt.NewRow();

                                    recCharge["fymc"] = StrCostName;


                                    // The unit comes from substrings of the cost name. The second
                                    // test runs after the first, so a name holding both substrings
                                    // gets the second unit. A Num entry found below can still
                                    // replace either unit.
                                    if (StrCostName.IndexOf("水费") > -1)
                                    {
                                        recCharge["dw"] = "吨";
                                    }

                                    if (StrCostName.IndexOf("电费") > -1)
                                    {
                                        recCharge["dw"] = "度";
                                    }

                                    // The default period is the due month. Non-metered lines
                                    // replace it just below.
                                    recCharge["qj"] = strvalue;


                                    // In this branch StrMeterSign is empty, so the else part is
                                    // the one that runs here.
                                    if (StrMeterSign != "")
                                    {
                                        recCharge["qd"] = StrPStartDegree;
                                        recCharge["zd"] = StrPEndDegree;
                                        recCharge["yl"] = (AppGlobal.StrToDec(StrPEndDegree) - AppGlobal.StrToDec(StrPStartDegree)).ToString();
                                        recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "Price");
                                    }
                                    else
                                    {
                                        recCharge["qd"] = StrPStateDate;
                                        recCharge["zd"] = StrPEndDate;

                                        // When CompDateMonth returns a positive value for the
                                        // run's start and end, the period is a range such as
                                        // "2024年1月-2024年3月". Otherwise it is one month built from
                                        // the start year and the end month.
                                        if (AppGlobal.CompDateMonth(StrPStateDate, StrPEndDate) > 0)
                                        {
                                            recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(StrPStateDate).Month.ToString() +
                                                "月-" + AppGlobal.StrToDate(StrPEndDate).Year + "年" + AppGlobal.StrToDate(StrPEndDate).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            // Example: a run from 2024-05-01 to 2024-05-31 gives
                                            // "2024年5月".
                                            recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(StrPEndDate).Month.ToString() + "月";
                                        }

                                        // When StanMemo carries a Num entry, it is shown as the
                                        // usage and the unit becomes square metres, overriding any
                                        // unit set from the cost name.
                                        string llMeasureyl = AppGlobal.GetStanMemoValue(StrStanMemo, "Num");

                                        if (llMeasureyl != "")
                                        {
                                            recCharge["yl"] = llMeasureyl;
                                            recCharge["dw"] = "平方米";
                                        }
                                        else
                                        {
                                            recCharge["yl"] = "";
                                        }

                                        // Non-metered lines take their unit price from the
                                        // StanAmount entry; metered lines use the Price entry.
                                        recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "StanAmount");
                                    }

                                    // je is the total of the whole run. For the January/February
                                    // example above it is 200, not 100.
                                    recCharge["je"] = DeqmjAmount.ToString();
                                    recCharge["bz"] = StrFeesMemo;
                                    dt.Rows.Add(recCharge);
                                    dt.AcceptChanges();

                                    // Clearing the pending fields makes the next row open a new
                                    // run with its own start date and start reading.
                                    StrPStateDate = "";
                                    StrPEndDate = "";
                                    StrPStartDegree = "";
                                    StrPEndDegree = "";
                                    DeqmjAmount = 0;
                                    #endregion
                                }
                                #endregion
                            }
                            else
                            {
                                #region " 水电费处理 "
                                //结束日期与下个记录的开始日期相介于1天,并且为同一费用代码 则进行合并
                                //或者 结束日期与下个记录的开始日期为同一天
                                if (AppGlobal.StrToDate(StrDFeesEndDate) == AppGlobal.StrToDate(StrDFeesStateDate1)
                                    || AppGlobal.StrToDate(StrDFeesEndDate).AddDays(1) == AppGlobal.StrToDate(StrDFeesStateDate1))
                                {
                                    // The metered branch keeps the same run logic. Adjacency still
                                    // compares fee dates, not meter readings.
                                    if (StrPStateDate == "")
                                    {
                                        StrPStateDate = StrDFeesStateDate;
                                    }

                                    StrPEndDate = StrDFeesEndDate;

                                    if (StrPStartDegree == "")
                                    {
                                        StrPStartDegree = StrStartDegree;
                                    }

                                    StrPEndDegree = StrEndDegree;
                                    DeqmjAmount = DeqmjAmount + DePDueAmount;
                                }
                                else
                                {
                                    if (StrPStateDate == "")
                                    {
                                        StrPStateDate = StrDFeesStateDate;
                                    }

                                    StrPEndDate = StrDFeesEndDate;

                                    if (StrPStartDegree == "")
                                    {
                                        StrPStartDegree = StrStartDegree;
                                    }

                                    StrPEndDegree = StrEndDegree;
                                    DeTempAmount = DeTempAmount + DePAmount;
                                    DeqmjAmount = DeqmjAmount + DePDueAmount;

                                    #region " 赋值打印 "
                                    DataRow recCharge = dt.NewRow();

                                    //打印
                                    recCharge["fymc"] = StrCostName;

                                    if (StrCostName.IndexOf("水费") > -1)
                                    {
                                        recCharge["dw"] = "吨";
                                    }

                                    if (StrCostName.IndexOf("电费") > -1)
                                    {
                                        recCharge["dw"] = "度";
                                    }

                                    // Metered merged lines print the due month of the row that
                                    // closed the run, for example "2024年03月".
                                    recCharge["qj"] = strvalue;

                                    // In the metered branch this test always passes. qd and zd
                                    // become the first start reading and last end reading of the
                                    // run, and yl is their difference.
                                    if (StrMeterSign != "")
                                    {
                                        recCharge["qd"] = StrPStartDegree;
                                        recCharge["zd"] = StrPEndDegree;
                                        // Example: readings 100→130 and 130→160 merged into one
                                        // line give qd 100, zd 160 and yl 60.
                                        recCharge["yl"] = (AppGlobal.StrToDec(StrPEndDegree) - AppGlobal.StrToDec(StrPStartDegree)).ToString();
                                        recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "Price");
                                    }
                                    else
                                    {
                                        recCharge["qd"] = StrPStateDate;
                                        recCharge["zd"] = StrPEndDate;

                                        if (AppGlobal.CompDateMonth(StrPStateDate, StrPEndDate) > 0)
                                        {
                                            recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(StrPStateDate).Month.ToString()
                                                + "月-" + AppGlobal.StrToDate(StrPEndDate).Year + "年" + AppGlobal.StrToDate(StrPEndDate).Month.ToString() + "月";
                                        }
                                        else
                                        {
                                            recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(StrPEndDate).Month.ToString() + "月";
                                        }

                                        string llMeasureyl = AppGlobal.GetStanMemoValue(StrStanMemo, "Num");

                                        if (llMeasureyl != "")
                                        {
                                            recCharge["yl"] = llMeasureyl;
                                            recCharge["dw"] = "平方米";
                                        }
                                        else
                                        {
                                            recCharge["yl"] = "";
                                        }

                                        recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "StanAmount");
                                    }

                                    // As in the non-metered branch, je carries the run total
                                    // accumulated in DeqmjAmount.
                                    recCharge["je"] = DeqmjAmount.ToString();
                                    recCharge["bz"] = StrFeesMemo;
                                    dt.Rows.Add(recCharge);
                                    dt.AcceptChanges();

                                    StrPStateDate = "";
                                    StrPEndDate = "";
                                    StrPStartDegree = "";
                                    StrPEndDegree = "";
                                    DeqmjAmount = 0;
                                    #endregion
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            // Keys differ from the next row: the current row ends any pending run
                            // and is printed at once, together with whatever was held for it.
                            if (StrPStateDate == "")
                            {
                                StrPStateDate = StrDFeesStateDate;
                            }

                            StrPEndDate = StrDFeesEndDate;
                            // Example: a held 100 plus this row's 80 gives je 180.
                            DeqmjAmount = DeqmjAmount + DePDueAmount;

                            if (StrPStartDegree == "")
                            {
                                StrPStartDegree = StrStartDegree;
                            }

                            StrPEndDegree = StrEndDegree;

                            #region " 赋值打印 "
                            DataRow recCharge = dt.NewRow();

                            //打印
                            recCharge["fymc"] = StrCostName;

                            if (StrCostName.IndexOf("水费") > -1)
                            {
                                recCharge["dw"] = "吨";
                            }

                            if (StrCostName.IndexOf("电费") > -1)
                            {
                                recCharge["dw"] = "度";
                            }

                            // This path writes the period as a two-digit year and a dot. 2024-01
                            // to 2024-03 gives "24.1-24.3", and a single month gives "24.5".
                            // Substring(2,2) relies on a four-digit year.
                            if (AppGlobal.CompDateMonth(StrPStateDate, StrPEndDate) > 0)
                            {
                                recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPStateDate).Month.ToString()
                                + "-" + AppGlobal.StrToDate(StrPEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPEndDate).Month.ToString();
                            }
                            else
                            {
                                recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPEndDate).Month.ToString();
                            }


                            // Metered lines keep the dot-form period set just above and fill
                            // readings, computed usage and Price, as in the merged branches.
                            if (StrMeterSign != "")
                            {
                                recCharge["qd"] = StrPStartDegree;
                                recCharge["zd"] = StrPEndDegree;
                                recCharge["yl"] = (AppGlobal.StrToDec(StrPEndDegree) - AppGlobal.StrToDec(StrPStartDegree)).ToString();
                                recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "Price");
                            }
                            else
                            {
                                recCharge["qd"] = StrPStateDate;
                                recCharge["zd"] = StrPEndDate;

                                if (AppGlobal.CompDateMonth(StrPStateDate, StrPEndDate) > 0)
                                {
                                    recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPStateDate).Month.ToString() +
                                        "-" + AppGlobal.StrToDate(StrPEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPEndDate).Month.ToString();
                                }
                                else
                                {
                                    recCharge["qj"] = AppGlobal.StrToDate(StrPStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(StrPEndDate).Month.ToString();
                                }


                                // The same Num rule applies: when present, it becomes the usage
                                // and the square-metre unit.
                                string llMeasureyl = AppGlobal.GetStanMemoValue(StrStanMemo, "Num");

                                if (llMeasureyl != "")
                                {
                                    recCharge["yl"] = llMeasureyl;
                                    recCharge["dw"] = "平方米";
                                }
                                else
                                {
                                    recCharge["yl"] = "";
                                }

                                recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "StanAmount");
                            }

                            recCharge["je"] = DeqmjAmount.ToString();
                            recCharge["bz"] = StrFeesMemo;

                            dt.Rows.Add(recCharge);
                            dt.AcceptChanges();

                            StrPStateDate = "";
                            StrPEndDate = "";
                            StrPStartDegree = "";
                            StrPEndDegree = "";
                            // DeTempAmount is cleared here along with the run fields.
                            DeTempAmount = 0;
                            DeqmjAmount = 0;
                            #endregion
                        }
                        #endregion

                        // The next-row fields are cleared after each comparison. Every pass reads
                        // them again from the next row, so this reset does not change which rows
                        // merge.
                        LCostID1 = 0;
                        LCustID1 = 0;
                        LRoomID1 = 0;
                        LHandID1 = 0;
                        StrMeterSign1 = "";
                        StrDFeesStateDate1 = "";
                        StrDFeesEndDate1 = "";
                    }
                    else
                    {
                        #region " 赋值打印 "
                        // Without merging, each fee row becomes one line, and je is that row's own
                        // DueAmount.
                        DataRow recCharge = dt.NewRow();

                        //打印

                        recCharge["fymc"] = StrCostName;

                        if (StrCostName.IndexOf("水费") > -1)
                        {
                            recCharge["dw"] = "吨";
                        }

                        if (StrCostName.IndexOf("电费") > -1)
                        {
                            recCharge["dw"] = "度";
                        }

                        // The period is taken from the end date as a two-digit year with 年 and 月;
                        // an end of 2024-02-29 gives "24年2月". The due date is used when the end
                        // date is empty.
                        if (StrDFeesEndDate != "")
                        {
                            recCharge["qj"] = AppGlobal.StrToDate(StrDFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(StrDFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            recCharge["qj"] = AppGlobal.StrToDate(StrFeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(StrFeesDueDate).Month.ToString() + "月";
                        }

                        // For metered rows, the readings and Dosage are printed as stored in
                        // StanMemo, with no subtraction.
                        if (StrMeterSign != "")
                        {
                            recCharge["qd"] = StrStartDegree;
                            recCharge["zd"] = StrEndDegree;
                            recCharge["yl"] = StrDosage;
                            recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "Price");
                        }
                        else
                        {
                            recCharge["qd"] = StrDFeesStateDate;
                            recCharge["zd"] = StrDFeesEndDate;

                            // Non-metered rows overwrite the period with the four-digit start year
                            // and the end month. A fee from 2024-03-01 to 2024-03-31 gives
                            // "2024年3月".
                            recCharge["qj"] = AppGlobal.StrToDate(StrDFeesStateDate).Year.ToString() + "年" + AppGlobal.StrToDate(StrDFeesEndDate).Month.ToString()
                                + "月";

                            string llMeasureyl = AppGlobal.GetStanMemoValue(StrStanMemo, "Num");
                            if (llMeasureyl != "")
                            {
                                recCharge["yl"] = llMeasureyl;
                                recCharge["dw"] = "平方米";
                            }
                            else
                            {
                                recCharge["yl"] = "";
                            }

                            recCharge["ddj"] = AppGlobal.GetStanMemoValue(StrStanMemo, "StanAmount");
                        }

                        // The amount is the row's own due amount, with nothing accumulated.
                        recCharge["je"] = DePDueAmount.ToString();
                        recCharge["bz"] = StrFeesMemo;
                        dt.Rows.Add(recCharge);
                        dt.AcceptChanges();
                        #endregion
                    }

                    // Keeps i equal to the foreach position, which the merge branch uses to find
                    // the next row.
                    i = i + 1;
                }
            }

            // Second filter, for earlier arrears: same customer and room, unpaid, due before
            // FeesStateDate. Unlike the first query, it has no IsProperty, CostID or
            // NewAccountsDuedate clause.
            strFilter = " and IsCharge = 0 ";
            strFilter = strFilter + " and CustID = " + SqlNumber(strCustID) + " and RoomID= " + SqlNumber(strRoomID) + " ";
            strFilter = strFilter + " and DebtsAmount > 0 ";
            strFilter = strFilter + " and AccountsDueDate < '" + SqlText(FeesStateDate) + "' ";
            strFilter = strFilter + "  and isnull(IsPrec,0) = 0  ";

            // This query receives its filter through the SQLEx field of a TbHSPRFees record, which
            // is passed by ref.
            TbHSPRFees ChargeRec = new TbHSPRFees();
            ChargeRec.SQLEx = strFilter;
            DataTable recTemp = eclsCharges.HSPR_Fees_Base_Filter(ref ChargeRec);

            if (recTemp.Rows.Count > 0)
            {
                // Adds up DebtsAmount over the earlier rows. When there are none,
                // deNDebtTotalAmount stays 0.
                for (int x = 0; x < recTemp.Rows.Count; x++)
                {
                    deNDebtTotalAmount = deNDebtTotalAmount + AppGlobal.StrToDec(recTemp.Rows[x]["DebtsAmount"].ToString());
                }
            }

            //打印通知书

            iCurrentRow = 6;

            //控制循环的次数
            if (dt.Rows.Count > 0)
            {
                // iForCount is the page count, rounded up. Example: 13 lines give 13 / 6 = 2 with
                // a remainder, so 3 pages; 12 lines give exactly 2.
                int iForCount = 0;

                if (dt.Rows.Count % iCurrentRow == 0)
                {
                    iForCount = dt.Rows.Count / iCurrentRow;
                }
                else
                {
                    iForCount = dt.Rows.Count / iCurrentRow + 1;
                }

                // deXJMJ is declared outside the page loop and is never reset. Each page therefore
                // carries the running total of all pages so far. For example, pages of 100 and 50
                // give 100, then 150. The dxje/xxje totals add the earlier arrears to this
                // running figure; the amount test uses deXJMJAll, the total of all lines.
                decimal deXJMJ = 0;

                // Sums je over every line once, before paging. The store test below uses this
                // figure, so either every page of this notice is stored or none is.
                decimal deXJMJAll = 0;
                for (int iAll = 0; iAll < dt.Rows.Count; iAll++) deXJMJAll += AppGlobal.StrToDec(dt.Rows[iAll]["je"].ToString());
                for (int j = 0; j < iForCount; j++)
                {
                    // Page j covers rows from j*6 up to, but not including, iRowEnd, which is
                    // capped at the row count. With 13 lines, page index 2 covers only row 12.
                    int iRowEnd = (j + 1) * iCurrentRow;
                    int ix1 = 0;

                    // Nothing is ever appended to strErrXMLData, so an empty string is passed as
                    // the error XML.
                    System.Text.StringBuilder strSuccXMLData = new System.Text.StringBuilder("");
                    System.Text.StringBuilder strErrXMLData = new System.Text.StringBuilder("");

                    if (iRowEnd > dt.Rows.Count)
                    {
                        iRowEnd = dt.Rows.Count;
                    }

                    // Each page is a self-contained ROW element that repeats the heading.
                    strSuccXMLData.Append("<ROW>");
                    strSuccXMLData.Append("<jsny>" + DateTime.Now.ToString("yyyy年MM月") + "</jsny>");

                    // The heading takes RoomSign and CustName from the first fee row, escaped with
                    // SecurityElement.Escape, and is the same on every page.
                    strSuccXMLData.Append("<dybh>尊敬的" + SecurityElement.Escape(recTable.Rows[0]["RoomSign"].ToString()) + "业主/住户：" + SecurityElement.Escape(recTable.Rows[0]["CustName"].ToString()) + "</dybh>");
                    // fyqj shows the period requested by the caller, not the dates of the printed
                    // lines.
                    strSuccXMLData.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");


                    // ix1 numbers the slots on this page from 1, so the tags run fymc1 … fymc6
                    // whatever the page index.
                    for (int i = j * iCurrentRow; i < iRowEnd; i++)
                    {
                        ix1 = ix1 + 1;

                        strArrayValue = "fymc" + ix1.ToString();
                        // Only fymc and bz go through SecurityElement.Escape; the other cells are
                        // appended as stored in dt.
                        strSuccXMLData.Append("<" + strArrayValue + ">" + SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + strArrayValue + ">");
                        strArrayValue = "qj" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["qj"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "qd" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["qd"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "zd" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["zd"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "yl" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["yl"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "dw" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["dw"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "dj" + ix1.ToString();
                        // The ddj column is written under the tag name dj.
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["ddj"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "je" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + dt.Rows[i]["je"].ToString() + "</" + strArrayValue + ">");
                        strArrayValue = "bz" + ix1.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + ">" + SecurityElement.Escape(dt.Rows[i]["bz"].ToString()) + "</" + strArrayValue + ">");
                        deXJMJ = deXJMJ + AppGlobal.StrToDec(dt.Rows[i]["je"].ToString());
                    }

                    // Inside this block dt always has rows, so iStartNum is set to 0 for every
                    // stored page, whatever value the caller passed.
                    if (dt.Rows.Count > 0)
                    {
                        iStartNum = 0;
                    }
                    else
                    {
                        iStartNum = 1;
                    }

                    // Pads the unused slots with empty elements, so every page carries all six
                    // sets of tags. A page with one line adds empty tags for slots 2 to 6.
                    for (int i = ix1 + 1; i <= iCurrentRow; i++)
                    {
                        strArrayValue = "fymc" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "qj" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "qd" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "zd" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "yl" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "dw" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "dj" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "je" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                        strArrayValue = "bz" + i.ToString();
                        strSuccXMLData.Append("<" + strArrayValue + "></" + strArrayValue + ">");
                    }

                    // Totals appear only on the last page, and a single page is also the last
                    // page; both branches write the same content. dxje and xxje get the same
                    // value. Example: lines totalling 150 and arrears of 30 print 180.
                    if (iForCount == 1)
                    {
                        decimal deDXJE = 0;
                        deDXJE = deXJMJ + deNDebtTotalAmount;
                        strSuccXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        strSuccXMLData.Append("<dxje>" + deDXJE + "</dxje>");
                        strSuccXMLData.Append("<xxje>" + deDXJE + "</xxje>");
                    }
                    else if ((j + 1) == iForCount)
                    {
                        decimal deXJJE = 0;
                        deXJJE = deXJMJ + deNDebtTotalAmount;
                        strSuccXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        strSuccXMLData.Append("<dxje>" + deXJJE + "</dxje>");
                        strSuccXMLData.Append("<xxje>" + deXJJE + "</xxje>");
                    }
                    else
                    {
                        // Pages before the last get the date but empty total tags.
                        strSuccXMLData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                        strSuccXMLData.Append("<xxje></xxje>");
                        strSuccXMLData.Append("<dxje></dxje>");
                    }

                    strSuccXMLData.Append("</ROW>");

                    recTable.Dispose();

                    // The page is stored only when the total of all lines passes the chosen comparison
                    // with deAmount. A symbol that is not one of these four stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // strCompSymbol must not be null, because ToString is called on it.
                        // deAmount is a decimal, so its string is never empty, and the test
                        // depends only on the symbol. Example: ">" with deAmount 0 stores only
                        // notices whose lines total more than 0.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (deXJMJAll != deAmount)
                                {
                                    // Each page is a separate InsertReportPayment call. It
                                    // receives the community id parsed by StrToInt, the period,
                                    // user, customer, room, the page XML, the empty error XML,
                                    // iStartNum and the constant 1.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID,
                                        strSuccXMLData.ToString(), strErrXMLData.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (deXJMJAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID,
                                        strSuccXMLData.ToString(), strErrXMLData.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (deXJMJAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID,
                                        strSuccXMLData.ToString(), strErrXMLData.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                }

                                break;
                            case "=":
                                if (deXJMJAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID,
                                        strSuccXMLData.ToString(), strErrXMLData.ToString(), iStartNum, 1, UseRepID, LoginSQLConnStr);
                                }

                                break;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 仅保留数字、逗号与负号
        /// </summary>
        private static string SqlNumber(string strValue)
        {
            // A null value returns an empty string, so the SQL text gets nothing in that position.
            if (strValue == null)
            {
                return "";
            }

            // Everything except digits, commas and minus signs is removed, including spaces and
            // decimal points: "1, 2;x" becomes "1,2" and "12.5" becomes "125".
            return Regex.Replace(strValue, @"[^0-9,\-]", "");
        }
    }
}
