/*
 * Collects one customer's unpaid fee items that fall due between FeesStateDate and FeesEndDate and
 * turns them into print lines in a local DataTable. It then writes those lines out in pages of
 * twelve, as tagged text that goes to InsertReportPayment. When strIsComb is "1", each item is
 * compared with the item after it, and runs of matching, date-contiguous items become one line
 * whose amount is their sum. The open run is held in SumStartDate, SumEndDate, StartDegreeEx,
 * EndDegreeEx and TotalAmountEx, and these are reset after each written line. A second query sums
 * the debts due before FeesStateDate, and a prepaid balance is read for each page; both are
 * printed only on the last page. Whether pages are stored depends on comparing the total of all
 * lines with deAmount using strCompSymbol.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using Dapper;
using Newtonsoft.Json;

namespace ReportWebService
{
    /// <summary>
    /// Builds twelve-line dunning-notice pages for one customer's unpaid fees due in a date range
    /// and stores each page whose amount passes the strCompSymbol/deAmount test.
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 催缴单打印
        /// </summary>
        public void CrePaymentRepName_CustName_BFWY(string LoginSQLConnStr,string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, int iCreat, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            
            // iIsEmpty is handed unchanged to InsertReportPayment with every stored page.
            int iIsEmpty = 0;
            // RowValueStr holds the numbered tag name, such as je3, while a page is being built.
            // It is reassigned before every use.
            string RowValueStr = "";
            // violate_Total collects the debts due before the requested range. On the last page it
            // is printed as qqqf and added into ljyj.
            decimal violate_Total = 0;
            // The signature text is printed on every page.
            string strInscribeNameEx = strInscribeName;//落款
            // These are the print table's columns, one per line: room, fee name, period, start,
            // end, usage, unit price and amount.
            System.Data.DataTable PrintTable = new System.Data.DataTable();
            PrintTable.Columns.Add("dybh", Type.GetType("System.String"));
            PrintTable.Columns.Add("fymc", Type.GetType("System.String"));
            PrintTable.Columns.Add("qj", Type.GetType("System.String"));
            PrintTable.Columns.Add("qd", Type.GetType("System.String"));
            PrintTable.Columns.Add("zd", Type.GetType("System.String"));
            PrintTable.Columns.Add("yl", Type.GetType("System.String"));
            // The ddj column is written out under the tag name dj when the pages are built.
            PrintTable.Columns.Add("ddj", Type.GetType("System.String"));
            PrintTable.Columns.Add("je", Type.GetType("System.String"));

            // The filter selects unpaid items of this customer with a positive debt that are not
            // marked IsPrec. Numeric inputs go through StrToLong/StrToInt before being
            // concatenated into the SQL.
            string strWhereEx1 = " and a.IsCharge = 0 ";
            strWhereEx1 = strWhereEx1 + " and a.CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strWhereEx1 = strWhereEx1 + " and a.DebtsAmount > 0 ";
            strWhereEx1 = strWhereEx1 + "  and isnull(a.IsPrec,0) = 0  ";

            // IsProperty "2" means no filter on property type. Any other value filters on its
            // integer form.
            if (IsProperty != "2")
            {
                strWhereEx1 = strWhereEx1 + " And   isnull(a.IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each cost ID is trimmed of spaces and quotes and reparsed as a long before it is
                // joined into the IN list.
                string safeCostIDs = string.Join(",", (strCostIDs ?? "").Split(',').Select(id => AppGlobal.StrToLong(id.Trim().Trim('\'')).ToString()));
                // For example, the input '12', 15 splits into '12' and " 15". Both trim down to
                // plain numbers, so the clause ends as in ( 12,15).
                strWhereEx1 = strWhereEx1 + " and a.CostID in ( " + safeCostIDs + ")";
            }

            // Quotes in the dates are doubled before they are embedded. BETWEEN includes both
            // bounds.
            strWhereEx1 = strWhereEx1 + " and a.AccountsDueDate between '" + (FeesStateDate ?? "").Replace("'", "''") + "' and '" + (FeesEndDate ?? "").Replace("'", "''") + "'";//查询

            // The community, customer and room go to the filter as separate arguments beside the
            // where text. The order of the returned rows matters: merging below only ever compares
            // neighbouring rows, so two items of one fee can merge only if no other item sits
            // between them.
            System.Data.DataTable DebtsTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), strWhereEx1);//取得房产应收明细

            // With no arrears rows PrintTable stays empty, and further down no page is built or
            // stored.
            if (DebtsTable.Rows.Count > 0)
            {
                // The plain-named locals are refilled from the current row on every pass of the
                // loop.
                string CostName = "";
                string RoomSign = "";
                string AccountsDueDate = "";
                string StateDate = "";
                string EndDate = "";
                string LatsEndDate = "";
                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;
                long IncidentID = 0;
                long LeaseContID = 0;
                long ContID = 0;
                decimal StanAmount = 0;
                string MeterSign = "";
                string Dosage = "";
                string StartDegree = "";
                string EndDegree = "";
                string StanMemo = "";
                string FeesMemo = "";
                // These ...Ex locals play different roles. EndDateEx holds the next row's start
                // date. The ID, MeterSign and StanAmount ...Ex values come from the next row.
                // StartDegreeEx and EndDegreeEx carry the open chain's first and latest readings.
                // StartDateEx is the current row's due month.
                string EndDateEx = "";
                string StartDegreeEx = "";
                string EndDegreeEx = "";
                long CostIDEx = 0;
                long CustIDEx = 0;
                long RoomIDEx = 0;
                long HandIDEx = 0;
                long IncidentIDEx = 0;
                long LeaseContIDEx = 0;
                long ContIDEx = 0;
                decimal StanAmountEx = 0;
                string StartDateEx = "";
                string MeterSignEx = "";
                decimal LateAmount = 0;
                decimal TotalAmount = 0;//总金额
                // TotalAmountEx is the open chain's running sum. It starts at 0 and goes back to 0
                // after each written line.
                decimal TotalAmountEx = 0;//合并后金额

                // SumStartDate also acts as the chain-open flag. An empty value means no chain is
                // open, so the next row's start date becomes the chain's start date.
                string SumStartDate = "";//期间开始日期
                string SumEndDate = "";//期间结束日期

                // serialNumber is the row count used to detect the last row for the wrap-around
                // comparison.
                int serialNumber = DebtsTable.Rows.Count;//取得页面中要导出的数据总条数
                // With a single row the wrap-around would compare the row with itself, so merging
                // is switched off and the row is printed as is.
                if (DebtsTable.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // intCurID is the index of the current row in DebtsTable. It is incremented at the
                // end of every pass, so intCurID + 1 is always the next row.
                int intCurID = 0;
                foreach (System.Data.DataRow row in DebtsTable.Rows)
                {
                    // Every ID and the unit amount go through StrToLong or StrToDec. As a result,
                    // the next-row comparison below compares numbers, not raw column text.
                    CostID = AppGlobal.StrToLong(row["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(row["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(row["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(row["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(row["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(row["ContID"].ToString());
                    StanAmount = AppGlobal.StrToDec(row["PerStanAmount"].ToString());
                    MeterSign = row["MeterSign"].ToString();
                    RoomSign = row["RoomSign"].ToString();
                    StanMemo = row["StanMemo"].ToString();
                    FeesMemo = row["FeesMemo"].ToString();
                    CostName = row["CostName"].ToString();
                    // The FeesDueDate column drives the period text StartDateEx. It is also the
                    // fallback period in the unmerged path when FeesEndDate is empty.
                    AccountsDueDate = row["FeesDueDate"].ToString();
                    StateDate = AppGlobal.StrDateToDate(row["FeesStateDate"].ToString());
                    EndDate = AppGlobal.StrDateToDate(row["FeesEndDate"].ToString());

                    // Readings and usage are read by key out of the StanMemo text. The same memo
                    // later supplies Price, Num and StanAmount for the written lines.
                    StartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    EndDegree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    Dosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");

                    if (AccountsDueDate != "")
                    {
                        // StartDateEx is only reassigned when a due date exists, so a row without
                        // one keeps the previous row's value.
                        StartDateEx = AppGlobal.StrToDate(AccountsDueDate).ToString("yyyy年MM月");
                    }
                    // A line amount is the due amount plus the late fee. LateAmount is the copy
                    // that gets added to merged chains.
                    TotalAmount = AppGlobal.StrToDec(row["DueAmount"].ToString()) + AppGlobal.StrToDec(row["LateFeeAmount"].ToString());
                    LateAmount = TotalAmount;
                    // Only the exact string "1" turns merging on. Any other value, including null,
                    // takes the one-line-per-row path below.
                    if (strIsComb == "1")
                    {
                        // With merging on, each row is compared with the next row. For the last
                        // row the index wraps to 0; the last row never counts as a match, so its
                        // open chain is always written out.
                        int LastY = intCurID + 1;//y是一个区分是否是最后一行表格的值(某个费用下应给该值小于总输出行数)
                                                 //取得下一行的值
                        if (LastY >= serialNumber)
                        {
                            LastY = 0;
                        }
                        // LateRow is the row after the current one, or row 0 when the current row
                        // is the last. Only its keys, unit amount and dates are read.
                        DataRow LateRow = DebtsTable.Rows[LastY];
                        // The next row's keys are read so that the test below can require all of
                        // these to be equal: cost, customer, room, HandID, meter sign, IncidentID,
                        // LeaseContID, ContID and per-unit amount. CostName and RoomSign are not
                        // compared. A written chain line takes them from the chain's last row.
                        CostIDEx = AppGlobal.StrToLong(LateRow["CostID"].ToString());
                        CustIDEx = AppGlobal.StrToLong(LateRow["CustID"].ToString());
                        RoomIDEx = AppGlobal.StrToLong(LateRow["RoomID"].ToString());
                        HandIDEx = AppGlobal.StrToLong(LateRow["HandID"].ToString());
                        IncidentIDEx = AppGlobal.StrToLong(LateRow["IncidentID"].ToString());
                        LeaseContIDEx = AppGlobal.StrToLong(LateRow["LeaseContID"].ToString());
                        ContIDEx = AppGlobal.StrToLong(LateRow["ContID"].ToString());
                        StanAmountEx = AppGlobal.StrToDec(LateRow["PerStanAmount"].ToString());
                        MeterSignEx = LateRow["MeterSign"].ToString();

                        // EndDateEx receives the next row's FeesStateDate, which is the start of
                        // its period. The contiguity test compares this row's end date against it.
                        EndDateEx = AppGlobal.StrDateToDate(LateRow["FeesStateDate"].ToString());
                        LatsEndDate = AppGlobal.StrDateToDate(LateRow["FeesEndDate"].ToString());



                        //判断 费用，业态，表计符号是否一致
                        if (CostIDEx == CostID && CustIDEx == CustID && RoomIDEx == RoomID && HandIDEx == HandID && MeterSignEx == MeterSign && IncidentIDEx == IncidentID && LeaseContIDEx == LeaseContID && ContID == ContIDEx && StanAmount == StanAmountEx && LastY != 0)
                        {
                            // The metered and unmetered branches carry identical logic. Only the
                            // MeterSign test inside each written line decides which columns are
                            // filled.
                            if (MeterSign == "")
                            {
                                //日期连续
                                if (AppGlobal.StrToDate(EndDate) == AppGlobal.StrToDate(EndDateEx) || AppGlobal.StrToDate(EndDate).AddDays(1) == AppGlobal.StrToDate(EndDateEx))
                                {
                                    // The chain keeps the start date, start degree and nothing
                                    // else from its first row. End date, end degree and amount are
                                    // updated by every row in it.
                                    if (SumStartDate == "")
                                    {
                                        // This is reached when this row's end date equals the next
                                        // row's start date or lies one day before it. For example,
                                        // a period ending on the 30th followed by one starting on
                                        // the 1st of the next month passes. The chain then stays
                                        // open and no line is written yet.
                                        SumStartDate = StateDate;
                                    }
                                    SumEndDate = EndDate;
                                    if (StartDegreeEx == "")
                                    {
                                        StartDegreeEx = StartDegree;
                                    }
                                    EndDegreeEx = EndDegree;
                                    //合计金额
                                    TotalAmountEx = TotalAmountEx + LateAmount;
                                }
                                else
                                {
                                    // The keys match but the dates leave a gap. So this row is
                                    // added to the chain, the chain is written out as one line,
                                    // and the next row starts a fresh chain.
                                    if (SumStartDate == "")
                                    {
                                        SumStartDate = StateDate;
                                    }
                                    SumEndDate = EndDate;
                                    if (StartDegreeEx == "")
                                    {
                                        StartDegreeEx = StartDegree;
                                    }
                                    EndDegreeEx = EndDegree;
                                    TotalAmountEx = TotalAmountEx + LateAmount;

                                    DataRow NewRow;
                                    NewRow = PrintTable.NewRow();
                                    //费用名称
                                    NewRow["fymc"] = CostName;
                                    // The line takes its room and fee name from the row that
                                    // closes the chain. Its first period value, StartDateEx, is
                                    // that row's due month. For metered lines that value stays,
                                    // while unmetered lines replace it further down.
                                    NewRow["dybh"] = RoomSign;
                                    //期间
                                    NewRow["qj"] = StartDateEx;
                                    // Metered lines show the first and last reading of the chain,
                                    // and usage is their difference. For example, a start of 120
                                    // and an end of 180 give 60.
                                    if (MeterSign != "")
                                    {
                                        //起数
                                        NewRow["qd"] = StartDegreeEx;
                                        NewRow["zd"] = EndDegreeEx;
                                        NewRow["yl"] = (AppGlobal.StrToDec(EndDegreeEx) - AppGlobal.StrToDec(StartDegreeEx)).ToString();
                                        // The unit price comes from the closing row's StanMemo, so
                                        // a merged line shows only the last row's price.
                                        NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        //起数
                                        NewRow["qd"] = SumStartDate;
                                        // The enclosing branch only runs when MeterSign is empty,
                                        // so on this path the unmetered columns are the ones
                                        // filled. qd and zd show the chain's start and end dates.
                                        NewRow["zd"] = SumEndDate;

                                        // For every corp ID except 1241, the period uses a
                                        // two-digit year. A span across months renders as
                                        // yy.M-yy.M, and a single month as yy.M. Corp 1241 gets
                                        // the same layout with the full year.
                                        if (strCorpID != "1241")
                                        {
                                            // Only the sign of CompDateMonth's result is used, to
                                            // pick between the range form and the single-month
                                            // form of the period.
                                            if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                            {
                                                // Substring(2, 2) assumes a four-digit year string.
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                // In the single-month case, the year comes from the
                                                // start date and the month from the end date.
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                        }

                                        // When Num is empty, the yl column is not set on this
                                        // path. The unset DBNull value turns into an empty string
                                        // when the page text is built. Unmetered lines then show
                                        // StanAmount from the memo as the unit price, where
                                        // metered lines show Price.
                                        string Dosage1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (Dosage1 != "")
                                        {
                                            // Community 100022 shows an empty usage column. All
                                            // others get the Num value with a square-metre unit
                                            // appended.
                                            if (strCommID.ToString() != "100022")//数量不加单位
                                            {
                                                Dosage1 = Dosage1 + "㎡";
                                                NewRow["yl"] = Dosage1;
                                            }
                                            else
                                            {
                                                NewRow["yl"] = "";
                                            }
                                        }

                                        //单价不跟抄表记录一样
                                        NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    //金额
                                    NewRow["je"] = TotalAmountEx.ToString();

                                    // The je set above holds the chain total, not this row's own
                                    // amount. Rows are added in loop order, and the pages read
                                    // PrintTable by index, so this order is the print order.
                                    PrintTable.Rows.Add(NewRow);
                                    PrintTable.AcceptChanges();

                                    // The chain state is cleared after each written line so the
                                    // next row starts a new chain. Leaving it set would carry the
                                    // start date and amount into unrelated lines.
                                    SumStartDate = "";
                                    SumEndDate = "";
                                    StartDegreeEx = "";
                                    EndDegreeEx = "";
                                    TotalAmountEx = 0;
                                }
                            }
                            else
                            {
                                //日期连续
                                if (AppGlobal.StrToDate(EndDate) == AppGlobal.StrToDate(EndDateEx) || AppGlobal.StrToDate(EndDate).AddDays(1) == AppGlobal.StrToDate(EndDateEx))
                                {
                                    // This metered copy of the merge logic makes the same chain
                                    // updates and uses the same line layout as the unmetered
                                    // branch above. A change to one needs the same change in the
                                    // other.
                                    if (SumStartDate == "")
                                    {
                                        SumStartDate = StateDate;
                                    }
                                    SumEndDate = EndDate;
                                    if (StartDegreeEx == "")
                                    {
                                        StartDegreeEx = StartDegree;
                                    }
                                    EndDegreeEx = EndDegree;
                                    //合计金额
                                    TotalAmountEx = TotalAmountEx + LateAmount;
                                }
                                else
                                {
                                    if (SumStartDate == "")
                                    {
                                        SumStartDate = StateDate;
                                    }
                                    SumEndDate = EndDate;
                                    if (StartDegreeEx == "")
                                    {
                                        StartDegreeEx = StartDegree;
                                    }
                                    EndDegreeEx = EndDegree;
                                    TotalAmountEx = TotalAmountEx + LateAmount;
                                    //插入数据

                                    DataRow NewRow;
                                    NewRow = PrintTable.NewRow();
                                    //费用名称
                                    NewRow["fymc"] = CostName;
                                    NewRow["dybh"] = RoomSign;
                                    //期间
                                    NewRow["qj"] = StartDateEx;
                                    // Inside this branch MeterSign is non-empty, so only the
                                    // metered columns are filled here and the else part below is
                                    // not reached from this path.
                                    if (MeterSign != "")
                                    {
                                        //起数
                                        NewRow["qd"] = StartDegreeEx;
                                        NewRow["zd"] = EndDegreeEx;
                                        NewRow["yl"] = (AppGlobal.StrToDec(EndDegreeEx) - AppGlobal.StrToDec(StartDegreeEx)).ToString();
                                        NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                    }
                                    else
                                    {
                                        //起数
                                        NewRow["qd"] = SumStartDate;
                                        NewRow["zd"] = SumEndDate;
                                        // The corp-specific period format repeats the unmetered
                                        // branch above, with a two-digit year for every corp ID
                                        // except 1241.
                                        if (strCorpID != "1241")
                                        {
                                            if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                            else
                                            {
                                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                            }
                                        }

                                        string Dosage1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                        if (Dosage1 != "")
                                        {
                                            if (strCommID.ToString() != "100022")//数量不加单位
                                            {
                                                Dosage1 = Dosage1 + "㎡";
                                                NewRow["yl"] = Dosage1;
                                            }
                                            else
                                            {
                                                NewRow["yl"] = "";
                                            }
                                        }

                                        //单价不跟抄表记录一样
                                        NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                                    }
                                    //金额
                                    NewRow["je"] = TotalAmountEx.ToString();

                                    PrintTable.Rows.Add(NewRow);
                                    PrintTable.AcceptChanges();

                                    SumStartDate = "";
                                    SumEndDate = "";
                                    StartDegreeEx = "";
                                    EndDegreeEx = "";
                                    TotalAmountEx = 0;
                                }
                            }
                        }
                        else
                        {
                            // This is reached when the next row differs in any key, or when this
                            // is the last row. The row joins whatever chain is open and the chain
                            // is written out. For example, three contiguous monthly rows of one
                            // fee at 100, 100 and 110, followed by a different fee, add up as 100,
                            // 200, then 310 here. That gives one line from the first row's start
                            // date to the third row's end date with je 310.
                            if (SumStartDate == "")
                            {
                                SumStartDate = StateDate;
                            }
                            SumEndDate = EndDate;
                            TotalAmountEx = TotalAmountEx + LateAmount;
                            if (StartDegreeEx == "")
                            {
                                StartDegreeEx = StartDegree;
                            }
                            EndDegreeEx = EndDegree;
                            DataRow NewRow;
                            NewRow = PrintTable.NewRow();
                            // A chain of one row also lands here. Its start and end dates and
                            // readings are then just that row's own values.
                            NewRow["dybh"] = RoomSign;
                            NewRow["fymc"] = CostName;
                            // This first period string always uses the two-digit year. In the
                            // unmetered branch below, it is overwritten by the corp-specific
                            // format.
                            if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0) {
                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "."
                                    + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString().Substring(2, 2) + "."
                                    + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                            }
                            else {
                                NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." +AppGlobal.StrToDate(SumEndDate).Month.ToString();
                            }

                            if (MeterSign != "")
                            {
                                NewRow["qd"] = StartDegreeEx;
                                NewRow["zd"] = EndDegreeEx;
                                NewRow["yl"] = (AppGlobal.StrToDec(EndDegreeEx) - AppGlobal.StrToDec(StartDegreeEx)).ToString();
                                NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                NewRow["qd"] = SumStartDate;
                                NewRow["zd"] = SumEndDate;

                                if (strCorpID != "1241")
                                {
                                    if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                    {
                                        NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                    }
                                    else
                                    {
                                        NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                    }
                                }
                                else
                                {
                                    if (AppGlobal.CompDateMonth(SumStartDate, SumEndDate) > 0)
                                    {
                                        NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(SumEndDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                    }
                                    else
                                    {
                                        NewRow["qj"] = AppGlobal.StrToDate(SumStartDate).Year.ToString() + "." + AppGlobal.StrToDate(SumEndDate).Month.ToString();
                                    }
                                }

                                string Dosage1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                                if (Dosage1 != "")
                                {
                                    if (strCommID.ToString() != "100022")//数量不加单位
                                    {
                                        Dosage1 = Dosage1 + "㎡";
                                        NewRow["yl"] = Dosage1;
                                    }
                                    else
                                    {
                                        NewRow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    // Unlike the matched branches, an empty Num clears yl
                                    // explicitly here.
                                    NewRow["yl"] = "";
                                }

                                //单价不跟抄表记录一样
                                NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            }
                            NewRow["je"] = TotalAmountEx.ToString();

                            PrintTable.Rows.Add(NewRow);
                            PrintTable.AcceptChanges();

                            //判断方式，不用跨行处理
                            SumStartDate = "";
                            SumEndDate = "";
                            StartDegreeEx = "";
                            EndDegreeEx = "";
                            TotalAmountEx = 0;
                        }
                    }
                    else
                    {
                        // Without merging, every arrears row becomes exactly one line with its own
                        // amount.
                        DataRow NewRow;
                        // The period format in this path is the two-digit year and month with 年
                        // and 月, unlike the dotted form used by merged lines.
                        NewRow = PrintTable.NewRow();
                        NewRow["dybh"] = RoomSign;
                        NewRow["fymc"] = CostName;
                        // The period shows the year and month of the fee end date. When the end
                        // date is empty, it falls back to the accounts due date.
                        if (EndDate != "")
                        {
                            // For example, an end date in March of a year ending in 24 prints as
                            // 24年3月. Months are not zero-padded.
                            NewRow["qj"] = AppGlobal.StrToDate(EndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(EndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            NewRow["qj"] = AppGlobal.StrToDate(AccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(AccountsDueDate).Month.ToString() + "月";
                        }
                        if (MeterSign != "")
                        {
                            // A single metered row shows its own readings, and its usage is the
                            // Dosage value from the memo rather than a difference of the readings.
                            NewRow["qd"] = StartDegree;
                            NewRow["zd"] = EndDegree;
                            NewRow["yl"] = Dosage;
                            NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        else
                        {
                            // qd and zd show this row's own start and end dates. The period set
                            // above is written again with the same value.
                            NewRow["qd"] = StateDate;
                            NewRow["zd"] = EndDate;
                            if (EndDate != "")
                            {
                                NewRow["qj"] = AppGlobal.StrToDate(EndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(EndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                NewRow["qj"] = AppGlobal.StrToDate(AccountsDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(AccountsDueDate).Month.ToString() + "月";
                            }
                            string Dosage1 = AppGlobal.GetStanMemoValue(StanMemo, "Num");
                            if (Dosage1 != "")
                            {
                                if (strCommID.ToString() != "100022")//数量不加单位
                                {
                                    Dosage1 = Dosage1 + "㎡";
                                    NewRow["yl"] = Dosage1;
                                }
                                else
                                {
                                    NewRow["yl"] = "";
                                }
                            }
                            else
                            {
                                NewRow["yl"] = "";
                            }

                            //单价不跟抄表记录一样
                            NewRow["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        }
                        // je is this row's due amount plus its late fee, with nothing carried over
                        // from other rows.
                        NewRow["je"] = TotalAmount.ToString();

                        PrintTable.Rows.Add(NewRow);
                        PrintTable.AcceptChanges();
                    }
                    // Every path through the loop body reaches this increment, which keeps
                    // intCurID aligned with the foreach position.
                    intCurID++;
                }
            }
            //取得欠费金额
            var query = " and IsCharge = 0 ";
            // The earlier-arrears query reuses the IsCharge, CustID, DebtsAmount and IsPrec
            // conditions but has no IsProperty or CostID condition. It therefore sums all of the
            // customer's older unpaid debts.
            query += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() ?? "";
            query += " and DebtsAmount > 0 ";
            // The strict less-than keeps items due on FeesStateDate itself out of this sum,
            // because the main query's BETWEEN already includes them.
            query += " and AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "' ";
            query += "  and isnull(IsPrec,0) = 0  ";
            var fee = new DBComTables.Charges.TbHSPRFees();
            fee.SQLEx = query;
            // The query text reaches HSPR_Fees_Base_Filter through fee.SQLEx.
            var DebtsTable1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref fee);
            if (DebtsTable1.Rows.Count > 0)
            {
                for (int i = 0; i < DebtsTable1.Rows.Count; i++)
                {
                    // Only DebtsAmount is summed here. Late fees are left out, unlike in the line
                    // amounts.
                    violate_Total = violate_Total + AppGlobal.StrToDec(DebtsTable1.Rows[i]["DebtsAmount"].ToString());
                }
            }
            // When no lines were built, nothing is stored at all, even if earlier arrears exist.
            if (PrintTable.Rows.Count > 0)
            {
                int rowlines = 0;
                // The page count is the line count divided by 12, rounded up. For example, 25
                // lines give 3 pages, and the last page holds one line.
                if (PrintTable.Rows.Count % 12 == 0)
                {
                    rowlines = PrintTable.Rows.Count / 12;
                }
                else
                {
                    rowlines = PrintTable.Rows.Count / 12 + 1;
                }

                // This total is declared outside the page loop. Each page's bcyj therefore uses
                // the sum of all lines up to and including that page, not just the page's own
                // lines. Every page is compared with deAmount using the total of all lines.
                decimal CurFeesAmount = 0;//本次金额
                // AllFeesAmount sums every line's je before any page is built. It is the only
                // value compared with deAmount when deciding what to store.
                decimal AllFeesAmount = 0;
                foreach (DataRow feeRow in PrintTable.Rows)
                {
                    AllFeesAmount += AppGlobal.StrToDec(feeRow["je"].ToString());
                }

                // Each pass builds one page inside one ROW element: a header, up to twelve lines,
                // filler slots, then the footer values.
                for (int num = 0; num < rowlines; num++)
                {
                    // The page end index is clamped to the line count so the final page stops at
                    // the last line.
                    int lineNum = (num + 1) * 12;
                    int intRow = 0;
                    // strRow and strRowImage are created anew for each page, so each stored page
                    // carries only its own text and image command.
                    StringBuilder strRow = new StringBuilder("");
                    StringBuilder strRowImage = new StringBuilder("");

                    if (lineNum > PrintTable.Rows.Count)
                    {
                        lineNum = PrintTable.Rows.Count;
                    }
                    // The yqr header joins the community name with the customer name, which is
                    // taken from the first arrears row.
                    strRow.Append("<ROW>");
                    // DebtsTable.Rows[0] exists here because PrintTable only gets rows when
                    // DebtsTable has them.
                    strRow.Append("<yqr>" + "至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(DebtsTable.Rows[0]["CustName"].ToString()) + "" + "</yqr>");
                    // fysj shows the requested date range, not the dates of the printed lines.
                    strRow.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");

                    // Page num covers PrintTable rows num*12 up to lineNum-1. For 25 lines, num 1
                    // covers rows 12 to 23 and num 2 covers row 24 only.
                    for (int row = (num * 12); row < lineNum; row++)
                    {
                        intRow++;
                        // Tag names are suffixed with the line's position on the page, from 1 to
                        // 12, not with its index in PrintTable.
                        RowValueStr = "dybh" + intRow.ToString();
                        // Only dybh and fymc go through SecurityElement.Escape. The other columns
                        // are appended as they are.
                        strRow.Append("<" + RowValueStr + ">" + System.Security.SecurityElement.Escape(PrintTable.Rows[row]["dybh"].ToString()) + "</" + RowValueStr + ">");
                        RowValueStr = "fymc" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + System.Security.SecurityElement.Escape(PrintTable.Rows[row]["fymc"].ToString()) + "</" + RowValueStr + ">");
                        RowValueStr = "qj" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["qj"].ToString() + "</" + RowValueStr + ">");
                        RowValueStr = "qd" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["qd"].ToString() + "</" + RowValueStr + ">");
                        RowValueStr = "zd" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["zd"].ToString() + "</" + RowValueStr + ">");
                        RowValueStr = "yl" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["yl"].ToString() + "</" + RowValueStr + ">");
                        RowValueStr = "dj" + intRow.ToString();
                        // The ddj column is emitted under the tag dj, which has no second d.
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["ddj"].ToString() + "</" + RowValueStr + ">");
                        RowValueStr = "je" + intRow.ToString();
                        strRow.Append("<" + RowValueStr + ">" + PrintTable.Rows[row]["je"].ToString() + "</" + RowValueStr + ">");
                        CurFeesAmount += AppGlobal.StrToDec(PrintTable.Rows[row]["je"].ToString());
                    }
                    // Inside this block PrintTable always has rows, so iIsEmpty is always 0 here.
                    if (PrintTable.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused line slots up to 12 are emitted as empty tags so every page has the
                    // same tag set. Only these filler slots include a bz tag.
                    for (int i = intRow + 1; i <= 12; i++)
                    {
                        RowValueStr = "dybh" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "fymc" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "qj" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "qd" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "zd" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "yl" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "dj" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "je" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                        RowValueStr = "bz" + i.ToString();
                        strRow.Append("<" + RowValueStr + "></" + RowValueStr + ">");
                    }

                    // The prepaid balance is read for the customer with room 0. Only the first
                    // returned row's PrecAmount is used.
                    System.Data.DataTable RoomPrecTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    // The prepaid lookup above runs again for every page with the same arguments.
                    // PrecAmount stays 0 when it returns no rows.
                    decimal PrecAmount = 0;
                    if (RoomPrecTable.Rows.Count > 0)
                    {
                        PrecAmount = AppGlobal.StrToDec(RoomPrecTable.Rows[0]["PrecAmount"].ToString());
                    }
                    // Only the last page, or the single page, carries the totals. Accumulated
                    // arrears equal the running amount plus earlier arrears. For example, 300 plus
                    // 120 gives 420.
                    if (rowlines == 1)
                    {
                        // With a single page, num is 0 and that page is also the last one, so this
                        // branch writes the same tags as the last-page branch below.
                        decimal CumuCreditAmount = 0;
                        CumuCreditAmount = CurFeesAmount + violate_Total;
                        // On the last page CurFeesAmount has added every line, so bcyj equals
                        // AllFeesAmount.
                        strRow.Append("<bcyj>" + CurFeesAmount + "</bcyj>");
                        strRow.Append("<qqqf>" + violate_Total + "</qqqf>");
                        strRow.Append("<ljyj>" + CumuCreditAmount.ToString() + "</ljyj>");
                        strRow.Append("<yjye>" + PrecAmount + "</yjye>");
                        strRow.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        strRow.Append("<xqmc>" + strInscribeNameEx + "</xqmc>");
                        // nyr is the current server date in the current culture's short date
                        // format.
                        strRow.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        if (num + 1 == rowlines)
                        {
                            decimal CumuCreditAmount = 0;
                            CumuCreditAmount = CurFeesAmount + violate_Total;
                            strRow.Append("<bcyj>" + CurFeesAmount + "</bcyj>");
                            strRow.Append("<qqqf>" + violate_Total + "</qqqf>");
                            strRow.Append("<ljyj>" + CumuCreditAmount.ToString() + "</ljyj>");
                            strRow.Append("<yjye>" + PrecAmount + "</yjye>");
                            strRow.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strRow.Append("<xqmc>" + strInscribeNameEx + "</xqmc>");
                            strRow.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the total tags but leave them empty. The text,
                            // signature and date still print on every page.
                            strRow.Append("<bcyj></bcyj>");
                            strRow.Append("<qqqf></qqqf>");
                            strRow.Append("<ljyj></ljyj>");
                            strRow.Append("<yjye></yjye>");
                            strRow.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            strRow.Append("<xqmc>" + strInscribeNameEx + "</xqmc>");
                            strRow.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }
                    strRow.Append("</ROW>");
                    DebtsTable.Dispose();

                    // Each page gets an image insert command. Its row position is computed by the
                    // report engine from $RowNum$ with a step of 22.
                    strRowImage.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + 22 + "),2,\"" + strImage + "\",402</COMMAND>");

                    // A page is stored only when the comparison symbol is one of the four listed
                    // cases and the total amount of all lines satisfies it. An empty or unrecognised symbol
                    // stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // A decimal never formats as an empty string, so only strCompSymbol
                        // decides whether this switch runs. AllFeesAmount is the same for every
                        // page, so for a given symbol either every page is stored or none is. For
                        // example, with lines totalling 500 and deAmount 300, ">=" stores every
                        // page and "=" stores none.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (AllFeesAmount != deAmount)
                                {
                                    // Each stored page goes to InsertReportPayment with its page
                                    // text, its image command, iIsEmpty, iCreat and UseRepID.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                                                  FeesStateDate,
                                                                  FeesEndDate,
                                                                  UserCode,
                                                                  strCustID,
                                                                  strRoomID, strRow.ToString(), strRowImage.ToString(), iIsEmpty, iCreat, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (AllFeesAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                                                  FeesStateDate,
                                                                  FeesEndDate,
                                                                  UserCode,
                                                                  strCustID,
                                                                  strRoomID, strRow.ToString(), strRowImage.ToString(), iIsEmpty, iCreat, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (AllFeesAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                                                  FeesStateDate,
                                                                  FeesEndDate,
                                                                  UserCode,
                                                                  strCustID,
                                                                  strRoomID, strRow.ToString(), strRowImage.ToString(), iIsEmpty, iCreat, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (AllFeesAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                                                  FeesStateDate,
                                                                  FeesEndDate,
                                                                  UserCode,
                                                                  strCustID,
                                                                  strRoomID, strRow.ToString(), strRowImage.ToString(), iIsEmpty, iCreat, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
