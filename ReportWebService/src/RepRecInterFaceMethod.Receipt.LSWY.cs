/*
 * Builds the printable pages for one fee receipt or advance-fee receipt and stores each page as a
 * report row. The header fields come from the first row of a receipt filter chosen by
 * strReceiptType, and the detail rows come from HSPR_New_FeesReceipts_DetailFilter. Before any
 * page is built, Report_Receipt_Base_DeleteMain runs for the community and login user. Each detail
 * row becomes a summary line with an amount in YstatementTable, or, when strIsComb is "1",
 * adjacent rows of one fee with touching dates are merged into one line. The lines are then cut
 * into pages of four, and each page is written through Report_Receipt_Base_Insert as an XML-like
 * ROW string plus an optional command string. Offsets, totals and the note are worked out again on
 * each page, and the total with its digit cells is filled only on the last page.
 */
using System;
using System.Data;
using System.Text;

using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// RepRecInterFace 的摘要说明
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 收费票据打印
        /// <summary>
        /// Builds one report row per page of four printed lines for one receipt. Consecutive
        /// periods of the same fee can be merged first when strIsComb is "1".
        /// </summary>
        public void CreReceiptPrint_LSWY(string LoginSQLConnStr,
            string LoginCorpRegionCode,
            string LoginCommID,
            string LoginUserCode,
            string strReceID,
            string strRepType,
            string strIsComb,
            string strReceiptType)
        {
            // With an empty or "0" receipt ID the method returns before the report table is
            // touched.
            if (strReceID == "" || strReceID == "0") return;
            // 变量声明
            string strReceMemo = "";                    // 收款备注
            string strBillsSign = "";                   // 票据号码
            string strCustName = "";                    // 客户
            string strRoomSign = "";                    // 房间编号
            string strChargeMode = "";                  // 收取方式
            string strUserCode = "";                    // 收款员代码
            string strUserName = "";                    // 姓名
            string strCustID = "";                      // 客户ID
            string strRoomID = "";                      // 房间ID
            string strBillsDate = "";                   // 票据日期
            string strPrintTimes = "";                  // 打印次数
            string strReferReason = "";                 // 退单原因
            string strBillBankName = "";                // 银行名称
            string strBankAccount = "";                 // 银行账号
            string strAuditUserName = "";               // 审核人名称

            string strRenderCustName = "";              // 缴款单位，若为空则等于客户名称

            // These start at zero. decTAmount and decSAmount are running totals over every detail
            // row, while decChargeAmount, decLateFeeAmount and decPayAmount are overwritten for
            // each row the loop reads.
            decimal decChargeAmount = 0;                // 收取金额;
            decimal decLateFeeAmount = 0;               // 滞纳金金额;
            decimal decTAmount = 0;                     // 收取总额;
            decimal decSAmount = 0;                     // 滞纳金总额;
            decimal decPayAmount = 0;                   // 缴纳总额;
            // This is summed from the offset rows inside the page loop and reset to 0 before each
            // sum, so every page shows the same value instead of a growing one.
            decimal outPayAmount = 0;                   // 冲抵金额
            decimal totalDueAmount = 0;                 // 本次应收金额
            decimal sumCashAmount = 0;                  // 本次收款金额
            // This holds the receipt's SurplusAmount column. The page note prints it as the
            // carry-over balance.
            decimal outSurPlus = 0;                     // 结转余额
            // This holds the receipt's PerSurplus column. It is added into the printed total and
            // shown in the page note.
            decimal decPerSurplus = 0;                  // 本次结转金额
            decimal sumPreAmount = 0;                   // 预收金额
            decimal decPreAmount = 0;                   // 金额
            decimal decSumCashAmount = 0;               // 本次收款金额

            // Index 0 is the lowest digit column and index 7 the highest. The names are combined
            // with the slot number 1..4.
            string[] strCashMoney = new string[] { "f","j", "y", "s", "b", "q","w", "sw" };
            // The order matches strCashMoney, lowest digit first. These names take no slot number
            // because they hold the single receipt total, not a per-line amount.
            string[] strCashMoney1 = new string[] { "xxf","xxj", "xxy", "xxs", "xxb", "xxq","xxw", "xxsw" };

            // This holds the tag name currently being written, and it is reassigned before every
            // tag.
            string al = ""; //临时变量
            string commName = ""; //小区名称
            string strCorpNo = ""; //公司区域编码

            commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID),LoginSQLConnStr);
            strCorpNo = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            decimal curPreAmount = 0;//本次预收金额

            string strReceDate = "";
            // The receipt ID and community ID are parsed once here. The same values feed every
            // lookup, the delete call and each inserted report row.
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);

            long lngPreUseRepID = 0;
            int intIsDelete = 0;
            string strCostName = "";                    //项目名称
            string strProName = "";

            string strFeesDueDate = "";
            string strFeesStateDate = "";
            string strFeesEndDate = "";
            string strFeesMemo = "";                    //费用说明

            // These keys of the current detail row, together with its meter sign and
            // PerStanAmount, decide whether it belongs to the same fee run as the next row.
            long lngCostID = 0;
            long lngHandID = 0;
            long lngCustID = 0;
            long lngRoomID = 0;
            long lngLeaseContID = 0;
            long lngIncidentID = 0;
            long lngContID = 0;

            // These are the same keys read from the row at funcCounter. The cost, customer and
            // room keys are cleared after each comparison and read again on the next pass.
            long lngCostID2 = 0;
            long lngHandID2 = 0;
            long lngCustID2 = 0;
            long lngRoomID2 = 0;
            long lngLeaseContID2 = 0;
            long lngIncidentID2 = 0;
            long lngContID2 = 0;

            long lngLastCostID = 0;
            long lngLastCustID = 0;
            long lngLastRoomID = 0;

            string strStanMemo = "";            //标准说明
            string strMeterSign = "";           //表号

            // PerStanAmount must be equal on both rows for them to merge, so a change of standard
            // amount starts a new printed line.
            decimal PerStanAmount2 = 0;
            decimal PerStanAmount = 0;

            string strMeterSign2 = "";
            string strFeesStateDate2 = "";
            string strFeesEndDate2 = "";

            string beginFeesStateDate = "";
            string endFeesEndDate = "";

            string ParkName = ""; 
            string CarSign = ""; 

            // The "3" group holds meter values parsed from the current row's StanMemo. The "4"
            // group holds the same values read from the next row.
            string StartDegree3 = "";
            string EndDegree3 = "";
            string Dosage3 = "";
            string Price3 = "";

            string StartDegree4 = "";
            string EndDegree4 = "";
            string Dosage4 = "";
            string Price4 = "";

            // These are the running meter values of the current run: the first start reading, the
            // latest end reading and the summed usage. They are cleared each time a line is
            // written.
            string strStartDegree1 = "";
            string strEndDegree1 = "";
            string strUsefulAmount1 = "";

            // This stays null when strReceiptType is neither "1" nor "3". Every header field then
            // keeps its empty or zero default, and the method still goes on to build and insert
            // pages.
            DataTable filterTable = null;

            //表体数据分配
            if (strReceiptType == "1")
            {
                // Only ReceID is set on the filter object before it is passed by ref to the
                // fee-receipt lookup.
                TbHSPRFeesReceipts pobjIn = new TbHSPRFeesReceipts();
                pobjIn.ReceID = lngReceID;
                filterTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pobjIn);
            }
            else if (strReceiptType == "3")
            {
                // Advance receipts use their own filter object and rule method. The same column
                // names are read from the result below.
                TbHSPRAdvanceFeesReceipts pobjIn = new TbHSPRAdvanceFeesReceipts();
                pobjIn.ReceID = lngReceID;
                filterTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pobjIn);
            }
            if (filterTable != null && filterTable.Rows.Count > 0)
            {
                // Only the first returned row is read, and any further rows are ignored.
                DataRow pobj = filterTable.Rows[0];
                strReceMemo = pobj["ReceMemo"].ToString();
                strBillsSign = pobj["BillsSign"].ToString();
                strCustName = pobj["CustName"].ToString();
                strRoomSign = pobj["RoomSign"].ToString();
                strChargeMode = pobj["ChargeMode"].ToString();
                strUserCode = pobj["UserCode"].ToString();
                strUserName = pobj["UserName"].ToString();
                strBillsDate = pobj["BillsDate"].ToString();
                strPrintTimes = pobj["PrintTimes"].ToString();
                strAuditUserName = pobj["AuditUserName"].ToString();// 审核人
                strCustID = pobj["CustID"].ToString();
                strRoomID = pobj["RoomID"].ToString();
                      
                // A missing or empty value converts through StrToDec, and that result is what is
                // used as the carry-over in the total.
                decPerSurplus = AppGlobal.StrToDec(pobj["PerSurplus"].ToString());// 本次结转金额            
                                
                strRenderCustName = pobj["RenderCustName"].ToString();
                // The payer name falls back to the customer name when empty.
                if (strRenderCustName == "") { strRenderCustName = strCustName; }
                outSurPlus = AppGlobal.StrToDec(pobj["SurplusAmount"].ToString());

                lngPreUseRepID = AppGlobal.StrToLong(pobj["UseRepID"].ToString()); // 预收应付账ID

                sumPreAmount = AppGlobal.StrToDec(pobj["PrecAmount"].ToString());

                // A non-zero result from LoadOldSumPrecAmount replaces the PrecAmount column. A
                // zero result keeps the column value.
                if (LoadOldSumPrecAmount(iCommID, lngReceID, LoginSQLConnStr) != 0)
                {
                    sumPreAmount = LoadOldSumPrecAmount(iCommID, lngReceID, LoginSQLConnStr);
                }

                // A value of 1 later adds the void mark to the page note.
                intIsDelete = AppGlobal.StrToInt(pobj["IsDelete"].ToString());
                strBillBankName = pobj["BillBankName"].ToString();
                strBankAccount = pobj["BankAccount"].ToString();
                strReferReason = pobj["ReferReason"].ToString();//退单原因

                strReceDate = AppGlobal.StrToDate(pobj["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss"); // 票据日期
            }
            // The cashier code falls back to the login user when the receipt has none.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is released here, and only the strings and numbers copied from it
            // are used afterwards.
            if (filterTable != null) { filterTable.Dispose(); }

            // DeleteTable
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

            // This is the in-memory list of printed lines. zy holds the summary text and je the
            // amount as text, and each line fills one of the four slots on a page.
            DataTable YstatementTable = new DataTable();
            YstatementTable.Columns.Add("zy", typeof(string));
            YstatementTable.Columns.Add("je", typeof(string));

            string strFilter = " and CommID = " + iCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";

            // The detail rows for the receipt. Merging compares each row only with the one after
            // it, so rows of one fee must be adjacent in this result for them to combine.
            // strReceiptType is passed here as a number.
            DataTable detailsFilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            //结转记录统计
            DataRow JanRow;
            // jsJaRow is the printed line being built. JanRow is the detail row at funcCounter
            // used for the comparison.
            DataRow jsJaRow;

            // These run accumulators hold the late fee and the line amount summed over the rows of
            // the current run. They are set back to 0 once the run's line is written.
            decimal decJanLateFeeAmount1 = 0;
            decimal decJanROWAmount1 = 0;

            // This holds the start date of the first row in the run, set only while it is empty.
            // The end date moves to each row added to the run.
            string strFuncStartDate = "";
            string strFuncEndDate = "";
            // iCounter is the index of the row being read and iMaximum the row count. Together
            // they locate the next row for merging.
            int iCounter = 0;
            int iMaximum = detailsFilterTable.Rows.Count;
            int funcCounter = 0;
            string counterName = "";

            foreach (DataRow pobjJanR in detailsFilterTable.Rows)
            {
                // Empty or non-numeric IDs convert through StrToLong, and those converted values
                // are what the merge test compares.
                lngCostID = AppGlobal.StrToLong(pobjJanR["CostID"].ToString());
                lngCustID = AppGlobal.StrToLong(pobjJanR["CustID"].ToString());
                lngRoomID = AppGlobal.StrToLong(pobjJanR["RoomID"].ToString());

                lngIncidentID = AppGlobal.StrToLong(pobjJanR["IncidentID"].ToString());
                lngLeaseContID = AppGlobal.StrToLong(pobjJanR["LeaseContID"].ToString());
                lngContID = AppGlobal.StrToLong(pobjJanR["ContID"].ToString());

                PerStanAmount = AppGlobal.StrToDec(pobjJanR["PerStanAmount"].ToString());
                strStanMemo = pobjJanR["StanMemo"].ToString();
                strMeterSign = pobjJanR["MeterSign"].ToString();

                lngHandID = AppGlobal.StrToLong(pobjJanR["HandID"].ToString());
                strFeesMemo = pobjJanR["FeesMemo"].ToString();
                strCostName = pobjJanR["CostName"].ToString();//项目名称
                strFeesDueDate = pobjJanR["FeesDueDate"].ToString();//费用期限
                // The start and end dates are normalised through StrDateToDate, then parsed again
                // with StrToDate wherever they are compared or printed.
                strFeesStateDate = AppGlobal.StrDateToDate(pobjJanR["FeesStateDate"].ToString());//收款起始日期
                strFeesEndDate = AppGlobal.StrDateToDate(pobjJanR["FeesEndDate"].ToString());//收款终止日期
                // This overwrites the receipt's room sign on every detail row, so the customer
                // header on each page shows the room of the last detail row read.
                strRoomSign = pobjJanR["RoomSign"].ToString();
                if (strFeesDueDate != "") 
                { 
                    strProName = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月"); 
                }

                totalDueAmount = AppGlobal.StrToDec(pobjJanR["DueAmount"].ToString());
                decChargeAmount = AppGlobal.StrToDec(pobjJanR["ChargeAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(pobjJanR["LateFeeAmount"].ToString());

                // Totals add every detail row whether or not rows are merged into one printed
                // line.
                decTAmount += decChargeAmount;
                decSAmount += decLateFeeAmount;
                // This is the amount for this row only, the charge plus its late fee. It feeds the
                // printed line amount.
                decPayAmount = decChargeAmount + decLateFeeAmount;

                // The same StanMemo text is parsed once per key. A key absent from the memo gives
                // whatever GetStanMemoValue returns, and that value is printed as is.
                StartDegree3 = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "StartDegree");
                EndDegree3 = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "EndDegree");
                Dosage3 = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "Dosage");
                Price3 = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "Price");

                // These are used only in the non-merge branch, for cost names containing the
                // parking word.
                ParkName = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "ParkName");
                CarSign = AppGlobal.GetStanMemoValue(pobjJanR["StanMemo"].ToString(), "CarSign");

                if (strIsComb == "1")
                {
                    // funcCounter is the index of the next row. For the last row it wraps to 0 so
                    // a row can be read, but the last row always closes its run.
                    funcCounter = (iCounter + 1);//循环
                    if (!(funcCounter < iMaximum))
                    {
                        funcCounter = 0;
                    }
                    //明细账条数为1
                    if (iMaximum == 1)
                    {
                        // A receipt with one detail row prints that row directly, with no
                        // comparison. Unlike the other branches, its non-meter text has no 时间:
                        // label before the dates.
                        jsJaRow = YstatementTable.NewRow();
                        counterName = strCostName;
                        if (strMeterSign != "")
                        {
                            counterName = counterName + "时间:" + AppGlobal.StrToDate(strFeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFeesEndDate).ToShortDateString();
                            counterName = counterName + "起数:" + StartDegree3;
                            counterName = counterName + ";止数:" + EndDegree3;
                            counterName = counterName + ";用量:" + Dosage3;
                            counterName = counterName + ";单价:" + Price3;
                        }
                        else
                        {
                            counterName = counterName + AppGlobal.StrToDate(strFeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFeesEndDate).ToShortDateString();
                        }
                        // The test compares text, so a zero late fee stored with decimals, such as
                        // 0.00, still adds a late-fee note.
                        if (decLateFeeAmount.ToString() != "0")
                        {
                            counterName = counterName + "滞纳金:" + decLateFeeAmount.ToString();
                        }
                        jsJaRow["zy"] = counterName;
                        jsJaRow["je"] = decPayAmount.ToString();
                        YstatementTable.Rows.Add(jsJaRow);
                        YstatementTable.AcceptChanges();
                    }
                    else//明细账条数大于1
                    {
                        // For the last row funcCounter is 0, so JanRow is the first row. The
                        // funcCounter != 0 test in the condition below then sends the last row to
                        // the branch that closes its run.
                        JanRow = detailsFilterTable.Rows[funcCounter];
                        lngCostID2 = AppGlobal.StrToLong(JanRow["CostID"].ToString());
                        lngCustID2 = AppGlobal.StrToLong(JanRow["CustID"].ToString());
                        lngRoomID2 = AppGlobal.StrToLong(JanRow["RoomID"].ToString());

                        lngHandID2 = AppGlobal.StrToLong(JanRow["HandID"].ToString());
                        lngIncidentID2 = AppGlobal.StrToLong(JanRow["IncidentID"].ToString());
                        lngLeaseContID2 = AppGlobal.StrToLong(JanRow["LeaseContID"].ToString());
                        lngContID2 = AppGlobal.StrToLong(JanRow["ContID"].ToString());

                        // PerStanAmount and the meter sign join the ID keys in the same-fee test
                        // below. Any difference sends this row to the outer else, which writes the
                        // run it closes.
                        PerStanAmount2 = AppGlobal.StrToDec(JanRow["PerStanAmount"].ToString());
                        strMeterSign2 = JanRow["MeterSign"].ToString();
                        strFeesStateDate2 = AppGlobal.StrDateToDate(JanRow["FeesStateDate"].ToString());//起始日期
                        strFeesEndDate2 = AppGlobal.StrDateToDate(JanRow["FeesEndDate"].ToString());//终止日期

                        StartDegree4 = AppGlobal.GetStanMemoValue(JanRow["StanMemo"].ToString(), "StartDegree");
                        EndDegree4 = AppGlobal.GetStanMemoValue(JanRow["StanMemo"].ToString(), "EndDegree");
                        Dosage4 = AppGlobal.GetStanMemoValue(JanRow["StanMemo"].ToString(), "Dosage");
                        Price4 = AppGlobal.GetStanMemoValue(JanRow["StanMemo"].ToString(), "Price");

                        //判断同一费用下连锁起始
                        if (funcCounter != 0 && lngCostID == lngCostID2 && lngCustID == lngCustID2 && lngRoomID == lngRoomID2 && lngHandID == lngHandID2 && strMeterSign2 == strMeterSign && lngIncidentID == lngIncidentID2 && lngLeaseContID == lngLeaseContID2 && lngContID == lngContID2 && PerStanAmount == PerStanAmount2)
                        {
                            // A run continues when the next row starts on the day after this row
                            // ends, or on the same day it ends. For example, a period ending on
                            // the 31st joins one starting on the 1st.
                            if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate2) || AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strFeesStateDate2))
                            {
                                // This is a continuing run, so the row adds to the accumulators
                                // and writes nothing. For example, rows Jan 1–Jan 31 and Feb 1–Feb
                                // 28 of one fee, each paying 100, give a single line Jan 1–Feb 28
                                // of 200, written when the second row closes the run.
                                if (strFuncStartDate == "")
                                {
                                    strFuncStartDate = strFeesStateDate;
                                }
                                strFuncEndDate = strFeesEndDate;
                                // Late fees of every row in a run add up, so the merged line shows
                                // the run's total late fee.
                                decJanLateFeeAmount1 += decLateFeeAmount;

                                // Meter start reading is taken from the first row of a run. The
                                // end reading and usage follow later rows.
                                if (strStartDegree1 == "" || strStartDegree1 == null)
                                {
                                    strStartDegree1 = StartDegree3;
                                }

                                strEndDegree1 = EndDegree3;
                                // Usage is summed across all rows of the run.
                                strUsefulAmount1 = (AppGlobal.StrToDec(strUsefulAmount1) + AppGlobal.StrToDec(Dosage3)).ToString();

                                // When the next row starts on the same day as this one, the
                                // running amount is cleared, so only this row's charge plus late
                                // fee is kept.
                                if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(strFeesStateDate2))
                                {
                                    decJanROWAmount1 = 0;
                                }
                                decJanROWAmount1 += decPayAmount;
                            }
                            else
                            {
                                // This row matches the next on every key, but the dates neither
                                // touch nor overlap. The row still joins the open run, and the run
                                // is written now, so a date gap splits one fee into separate
                                // lines.
                                if (strFuncStartDate == "")
                                {
                                    strFuncStartDate = strFeesStateDate;
                                }
                                strFuncEndDate = strFeesEndDate;
                                if (strStartDegree1 == "" || strStartDegree1 == null)
                                {
                                    strStartDegree1 = StartDegree3;
                                }

                                strEndDegree1 = EndDegree3;
                                strUsefulAmount1 = (AppGlobal.StrToDec(strUsefulAmount1) + AppGlobal.StrToDec(Dosage3)).ToString();

                                // Both branches leave the accumulator at its previous sum plus
                                // this row's late fee, because assigning to a zero total gives the
                                // same number as adding to it.
                                if (decJanLateFeeAmount1 != 0)
                                {
                                    decJanLateFeeAmount1 += decLateFeeAmount;
                                }
                                else 
                                {
                                    decJanLateFeeAmount1 = decLateFeeAmount;
                                }
                                // The row amount follows the same rule as in the continuing case.
                                // It is cleared first when the next row starts on the same day,
                                // and then this row's charge plus late fee is added.
                                if (decJanROWAmount1 != 0)
                                {
                                    if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(strFeesStateDate2))
                                    {
                                        decJanROWAmount1 = 0;
                                    }

                                    decJanROWAmount1 += decPayAmount;
                                }
                                else 
                                {
                                    decJanROWAmount1 = decPayAmount;
                                }
                                //生成明细账
                                jsJaRow = YstatementTable.NewRow();
                                counterName = strCostName;
                                if (strMeterSign != "")
                                {
                                    counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                                    counterName = counterName + "起数:" + strStartDegree1;
                                    counterName = counterName + ";止数:" + strEndDegree1;
                                    counterName = counterName + ";用量:" + strUsefulAmount1;
                                    // Price comes from the current row's standard memo, not the
                                    // first row of the run.
                                    counterName = counterName + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    counterName = counterName + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                                }
                                if (decJanLateFeeAmount1.ToString() != "0")
                                {
                                    counterName = counterName + "滞纳金:" + decJanLateFeeAmount1.ToString();
                                }
                                jsJaRow["zy"] = counterName;
                                jsJaRow["je"] = decJanROWAmount1.ToString();
                                YstatementTable.Rows.Add(jsJaRow);
                                YstatementTable.AcceptChanges();

                                // Every run value is cleared so the next row starts a fresh run.
                                strFuncStartDate = "";
                                strFuncEndDate = "";
                                strStartDegree1 = "";
                                strEndDegree1 = "";
                                strUsefulAmount1 = "";
                                decJanLateFeeAmount1 = 0;
                                decJanROWAmount1 = 0;
                            }
                        }
                        else
                        {
                            // This branch runs for the last row or when any key differs from the
                            // next row. It adds the current row and closes the run, so a row
                            // unlike its neighbours prints alone.
                            if (strFuncStartDate == "")
                            {
                                strFuncStartDate = strFeesStateDate;
                            }
                            strFuncEndDate = strFeesEndDate;

                            decJanLateFeeAmount1 += decLateFeeAmount;
                            decJanROWAmount1 += decPayAmount;

                            if (strStartDegree1 == "" || strStartDegree1 == null)
                            {
                                strStartDegree1 = StartDegree3;
                            }

                            strEndDegree1 = EndDegree3;
                            strUsefulAmount1 = (AppGlobal.StrToDec(strUsefulAmount1) + AppGlobal.StrToDec(Dosage3)).ToString();

                            jsJaRow = YstatementTable.NewRow();
                            counterName = strCostName;
                            if (strMeterSign != "")
                            {
                                counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                                counterName = counterName + "起数:" + strStartDegree1;
                                counterName = counterName + ";止数:" + strEndDegree1;
                                counterName = counterName + ";用量:" + strUsefulAmount1;
                                counterName = counterName + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                // In this branch the non-meter text carries the 时间: label,
                                // matching the meter text layout.
                                counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                            }
                            if (decJanLateFeeAmount1.ToString() != "0")
                            {
                                counterName = counterName + "滞纳金:" + decJanLateFeeAmount1.ToString();
                            }
                            jsJaRow["zy"] = counterName;
                            jsJaRow["je"] = decJanROWAmount1.ToString();
                            YstatementTable.Rows.Add(jsJaRow);
                            YstatementTable.AcceptChanges();

                            //记录本次明细账的相关信息
                            strFuncStartDate = "";
                            strFuncEndDate = "";
                            strStartDegree1 = "";
                            strEndDegree1 = "";
                            strUsefulAmount1 = "";
                            decJanLateFeeAmount1 = 0;
                            decJanROWAmount1 = 0;
                        }

                        //记录本次上一条记录相关信息
                        lngLastCostID = lngCostID;
                        lngLastCustID = lngCustID;
                        lngLastRoomID = lngRoomID;

                        beginFeesStateDate = strFeesStateDate;
                        endFeesEndDate = strFeesEndDate;
                        //重置于下一个JanRow 行对比判断
                        lngCostID2 = 0;
                        lngCustID2 = 0;
                        lngRoomID2 = 0;

                        strFeesStateDate2 = "";
                        strFeesEndDate2 = "";
                    }
                }
                else//独立\不存在不连续
                {
                    // In the non-merge mode each detail row prints its own line, with its own
                    // amount and late fee and no carry-over from earlier rows.
                    decJanLateFeeAmount1 = decLateFeeAmount;
                    decJanROWAmount1 = decPayAmount;

                    // strFuncStartDate is cleared at the end of this branch, so this always takes
                    // the current row's start date.
                    if (strFuncStartDate == "")
                    {
                        strFuncStartDate = strFeesStateDate;
                    }
                    strFuncEndDate = strFeesEndDate;

                    jsJaRow = YstatementTable.NewRow();
                    counterName = strCostName;
                    if (strMeterSign != "")
                    {
                        counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                        // The meter readings come straight from this row's standard memo, not from
                        // the run variables used by the merge mode.
                        counterName = counterName + "起数:" + AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        counterName = counterName + ";止数:" + AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        counterName = counterName + ";用量:" + AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                        counterName = counterName + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                    }
                    else
                    {
                        // Parking cost names add the space and plate numbers when both are
                        // present, otherwise the fee memo.
                        if (strCostName.IndexOf("车位") > -1)
                        {
                            counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString();
                            if (ParkName != "" & CarSign != "")
                            {
                                counterName = counterName + "车位号:" + ParkName + ";车牌号:" + CarSign;
                            }
                            else 
                            { 
                                counterName = counterName + ";" + strFeesMemo; 
                            }
                        }
                        else 
                        { 
                            counterName = counterName + "时间:" + AppGlobal.StrToDate(strFuncStartDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFuncEndDate).ToShortDateString(); 
                        }
                    }
                    if (decJanLateFeeAmount1.ToString() != "0")
                    {
                        counterName = counterName + "滞纳金:" + decJanLateFeeAmount1.ToString();
                    }
                    jsJaRow["zy"] = counterName;
                    jsJaRow["je"] = decJanROWAmount1.ToString();
                    YstatementTable.Rows.Add(jsJaRow);
                    YstatementTable.AcceptChanges();
                    // Only the start date needs clearing, because the end date and both
                    // accumulators are assigned again on the next row.
                    strFuncStartDate = "";
                }
                // Advancing iCounter moves funcCounter to the row after the next one on the
                // following pass.
                iCounter++;
            }
            detailsFilterTable.Dispose();

            // 转存数据提供给报表
            int iRowCount = 0;
            // Page count is rows divided by four, rounded up. For example, 8 rows give 2 pages and
            // 9 rows give 3.
            if (YstatementTable.Rows.Count % 4 == 0)
            {
                iRowCount = YstatementTable.Rows.Count / 4;
            }
            else
            {
                iRowCount = YstatementTable.Rows.Count / 4 + 1;
            }

            // Each page gets a fresh row string and command string, and is inserted as its own
            // report row at the end of the pass.
            for (int i = 0; i < iRowCount; i++)
            {
                StringBuilder Rowfafung = new StringBuilder("");
                StringBuilder Commandfafung = new StringBuilder("");
                // This is the exclusive end row of page i, capped at the row count. For example,
                // with 9 rows, page i=2 covers only row 8.
                int fafungtable = (i + 1) * 4;
                if (fafungtable > YstatementTable.Rows.Count)
                {
                    fafungtable = YstatementTable.Rows.Count;
                }

                #region 置空数据
                // The day, month and year come from the receipt's BillsDate.
                // SecurityElement.Escape turns XML special characters in the customer name and
                // room into entities, so they cannot break the ROW markup.
                Rowfafung.Append("<ROW>");
                Rowfafung.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                Rowfafung.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                Rowfafung.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                Rowfafung.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName + "(" + strRoomSign + ")") + "</yqr>");

                if (iRowCount == 1)
                {
                    Rowfafung.Append("<pjh>" + strBillsSign + "</pjh>");
                }
                else
                {
                    Rowfafung.Append("<pjh>" + strBillsSign + "</pjh>");
                }

                // counter numbers the slots 1 to 4 on this page and, after the loop, tells how
                // many are filled.
                int counter = 0;
                // Page i reads rows i*4 up to fafungtable. For example, with 6 lines, page i=1
                // reads rows 4 and 5 into slots 1 and 2.
                for (int fafungtable1 = i * 4; fafungtable1 < fafungtable; fafungtable1++)
                {
                    // Empty tags for every column of this slot are written before the filled ones.
                    // A short amount still leaves all higher digit columns present, and the filled
                    // tags with the same names follow them.
                    counter++;
                    // Within a slot the empty tags run from zy through sw down to f, the reverse
                    // of the order the digits are filled in.
                    al = "zy" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "sw" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "w" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "q" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "b" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "s" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "y" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "j" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "f" + counter.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");

                    // The filled summary tag repeats the zy name already written empty above. Its
                    // text is escaped in the same way as the customer field.
                    al = "zy" + counter.ToString();
                    Rowfafung.Append("<" + al + ">" + System.Security.SecurityElement.Escape(YstatementTable.Rows[fafungtable1]["zy"].ToString()) + "</" + al + ">");

                    // The decimal point is removed and the amount's own scale sets the digit
                    // positions. For example 123.45 gives "12345", but 12.5 gives "125", so its 5
                    // lands in "f". A minus sign is copied as a character into the highest slot
                    // used.
                    char[] arrfafung = YstatementTable.Rows[fafungtable1]["je"].ToString().Replace(".", "").ToCharArray();

                    // Digits are read from the end, so the last character goes to the "f" tag, the
                    // one before it to "j", and so on up the array. For example "12345" gives f=5,
                    // j=4, y=3, s=2, b=1 for this slot.
                    for (int arrfafung2 = arrfafung.Length - 1; arrfafung2 >= 0 && arrfafung.Length - 1 - arrfafung2 < strCashMoney.Length; arrfafung2--)
                    {
                        // Only eight tag names exist; characters past the eighth get no cell.
                        al = strCashMoney[arrfafung.Length - 1 - arrfafung2] + counter.ToString();
                        // Each character becomes its own tag, for example <f1>5</f1> for the last
                        // character of the amount in slot 1.
                        Rowfafung.Append("<" + al + ">" + arrfafung[arrfafung2].ToString() + "</" + al + ">");
                    }
                }

                // Unused slots up to four get empty tags, so every page carries zy1..zy4 and all
                // their digit columns.
                for (int fafungtable2 = counter+1; fafungtable2 <= 4; fafungtable2++)
                {
                    // When counter is 4 this loop does nothing. With 9 lines, the last page has
                    // counter 1, so slots 2 to 4 get empty tags here.
                    al = "zy" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "sw" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "w" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "q" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "b" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "s" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "y" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "j" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                    al = "f" + fafungtable2.ToString();
                    Rowfafung.Append("<" + al + "" + "></" + al + "" + ">");
                }
                #endregion

                #region 本次冲抵金额计算
                // Offsets count only rows for this receipt that are not deleted. The sum is the
                // same on every page.
                string strFilter1 = " and ReceID = " + lngReceID + " and IsDelete = 0 ";

                // The filter is passed as clause text through SQLEx, and the same query runs again
                // on every page.
                TbHSPROffsetPreDetail pobjIn = new TbHSPROffsetPreDetail();
                pobjIn.SQLEx = strFilter1;
                DataTable offsetFilterTable = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref pobjIn);
                outPayAmount = 0;
                // With no offset rows the sum stays 0, and the note shows a zero offset.
                if (offsetFilterTable.Rows.Count > 0)
                {
                    for (int i1 = 0; i1 < offsetFilterTable.Rows.Count; i1++)
                    {
                        outPayAmount += AppGlobal.StrToDec(offsetFilterTable.Rows[i1]["OffsetAmount"].ToString());
                    }
                }
                offsetFilterTable.Dispose();
                #endregion

                // The printed total includes this receipt's carry-over on top of all charges and
                // late fees.
                decSumCashAmount = decTAmount + decSAmount + decPerSurplus;//本次收款金额 = 本次收费+滞纳金+本次结转
                // sumCashAmount leaves out the carry-over. For example, charges 200, late fees 10
                // and carry-over 50 give decSumCashAmount 260 and sumCashAmount 210.
                sumCashAmount = decTAmount + decSAmount;//本次收款金额 = 本次收费+滞纳金
                curPreAmount = sumPreAmount - outPayAmount;//本次预收金额
                //#客户余额
                decPreAmount = outSurPlus - decPerSurplus;//金额

                // A non-empty charge mode from LoadChargeMode replaces the one read from the
                // receipt.
                string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strLoadChargeMode != "") { strChargeMode = strLoadChargeMode; }

                //转换字符串
                string strOutCon = decSumCashAmount.ToString().Replace(".", "");
                char[] strArrCon = strOutCon.ToCharArray();
                // The total and its digits go only on the single page or the last page. Earlier
                // pages get empty total tags.
                if (iRowCount == 1)
                {
                    // dxss holds the total as text with its decimal point, alongside the digit
                    // cells.
                    Rowfafung.Append("<dxss>" + decSumCashAmount.ToString() + "</dxss>");
                    //金额
                    for (int idx = strArrCon.Length - 1; idx >= 0 && strArrCon.Length - 1 - idx < strCashMoney1.Length; idx--)
                    {
                        // Same digit rule as the detail lines, using the "xx" names. Characters
                        // past the eighth get no cell.
                        Rowfafung.Append("<" + strCashMoney1[strArrCon.Length - 1 - idx] + ">" + strArrCon[idx].ToString() + "</" + strCashMoney1[strArrCon.Length - 1 - idx] + ">");
                    }
                }
                else
                {
                    // With several pages, only the page whose index is iRowCount-1 gets the filled
                    // total.
                    if ((i + 1) == iRowCount)
                    {
                        Rowfafung.Append("<dxss>" + decSumCashAmount.ToString() + "</dxss>");
                        for (int idx = strArrCon.Length - 1; idx >= 0 && strArrCon.Length - 1 - idx < strCashMoney1.Length; idx--)
                        {
                            Rowfafung.Append("<" + strCashMoney1[strArrCon.Length - 1 - idx] + ">" + strArrCon[idx].ToString() + "</" + strCashMoney1[strArrCon.Length - 1 - idx] + ">");
                        }
                    }
                    else
                    {
                        // Earlier pages still carry every total tag, left empty, so each page has
                        // the same set of fields.
                        Rowfafung.Append("<dxss></dxss>");
                        Rowfafung.Append("<xxf></xxf>");
                        Rowfafung.Append("<xxj></xxj>");
                        Rowfafung.Append("<xxy></xxy>");
                        Rowfafung.Append("<xxs></xxs>");
                        Rowfafung.Append("<xxb></xxb>");
                        Rowfafung.Append("<xxq></xxq>");
                        Rowfafung.Append("<xxw></xxw>");
                        Rowfafung.Append("<xxsw></xxsw>");
                    }
                }

                // strFeesMemo is reused for the page note. The detail memo it held is no longer
                // read after the detail loop, so this must stay after it.
                strFeesMemo = "本次冲抵金额:" + outPayAmount.ToString();
                // For example, offsets 120, carry-over 50 and balance 150 give
                // "本次冲抵金额:120;本次结转:50;本次结转余额:150;收款方式:" followed by the mode.
                strFeesMemo += ";本次结转:" + decPerSurplus.ToString();//本次结转
                strFeesMemo += ";本次结转余额:" + outSurPlus.ToString();//结转余额
                strFeesMemo += ";收款方式:" + strChargeMode;

                // Voided receipts are marked in the note, ahead of the receipt memo.
                if (intIsDelete == 1)
                {
                    strFeesMemo += "(作废)";
                }
                // The receipt memo is appended with no separator, after the void mark when there
                // is one.
                strFeesMemo += strReceMemo;
                // The note is escaped before insertion, like the customer and summary fields.
                Rowfafung.Append("<bz>" + System.Security.SecurityElement.Escape(strFeesMemo) + "</bz>");

                // This is the cashier name from the receipt header. The login-user fallback above
                // applies only to the cashier code, not to this name.
                Rowfafung.Append("<skr>" + strUserName + "</skr>");
                Rowfafung.Append("</ROW>");

                // A logo command is added only for these community IDs. Any other community gets
                // empty CommandData. $RowNum$ is left in the command as literal text.
                if (LoginCommID == "120302")
                {
                    // Each logo command differs only in its image file name, and some communities
                    // share the same file.
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO21.jpg\"" + ",402</COMMAND>");
                }
                else if (LoginCommID == "120303")
                {
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO22.jpg\"" + ",402</COMMAND>");
                }
                else if (LoginCommID == "120301")
                {
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO2.jpg\"" + ",402</COMMAND>");
                }
                else if (LoginCommID == "120307")
                {
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO21.jpg\"" + ",402</COMMAND>");
                }
                else if (LoginCommID == "100004")
                {
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO2.jpg\"" + ",402</COMMAND>");
                }
                else if (LoginCommID == "139401")
                {
                    Commandfafung.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2," + "\"../images/Syrevel_LOGO2.jpg\"" + ",402</COMMAND>");
                }
                // One report row is stored per page. RepID is 0 and PrintTimes is always 1 here.
                TbReportReceipt pobjNew = new TbReportReceipt();
                // Each page is stored under the community with RepID 0. PrintDate takes the raw
                // BillsDate text, and CustID and RoomID are parsed from the header strings.
                pobjNew.CommID = iCommID;
                pobjNew.RepID = 0;
                pobjNew.PrintDate = strBillsDate;
                pobjNew.CustID = AppGlobal.StrToLong(strCustID);
                pobjNew.RoomID = AppGlobal.StrToLong(strRoomID);
                pobjNew.PrintTimes = 1;
                // UserCode is the login user, not the receipt's cashier, which matches the user
                // passed to the delete call before the loop.
                pobjNew.UserCode = LoginUserCode;
                pobjNew.BillsSign = strBillsSign;
                // Rowdata carries the ROW string, and CommandData carries the logo command or an
                // empty string.
                pobjNew.Rowdata = Rowfafung.ToString();
                pobjNew.CommandData = Commandfafung.ToString();
                // The insert runs once per page, so a receipt with 9 lines stores 3 report rows.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref pobjNew);
            }
        }
        #endregion
    }
}
