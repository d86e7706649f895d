/*
 * Builds printable rows for one receipt and stores each row as a report record. It first reads the
 * receipt header, either a regular receipt or an advance receipt depending on strReceiptType. Each
 * detail line then becomes a cost-name and amount entry in an in-memory table. For every entry it
 * builds a ROW string with the bill number, date parts, customer and room, and the cost names from
 * that entry onward. Only the last row carries the total, its per-place cells and a memo of
 * offsets, carry-over and payment mode. Each row goes to Report_Receipt_Base_Insert together with
 * a fixed block of AddNotPrintCell commands.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using System.Data.SqlClient;
using System.Data;
using DBComTables.Charges;
using Dapper;
using BusinessRule;
using Newtonsoft.Json;

namespace ReportWebService
{
    /// <summary>
    /// 水电气票据报表相关打印接口
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //打印收费收据单
        public void CreReceiptPrintReceiptALL(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {
            // hj1 holds the name of the zy tag being written in the print loop, for example "zy2"
            // for the second cost name on a row.
            string hj1 = "";
            string bzText = "";
            string billsSign = "";
            string custID = "";
            string roomID = "";
            string chargeMode = "";
            string userCode = "";
            string userName  = "";
            string billsDate = "";
            string printTimes = "";
            string custName = "";
            string roomSign  = "";
            string payerName = "";
            string auditUserName = "";
            string remark = "";
            string bankName = "";
            string bankAccount = "";
            // Receipt-wide totals: CostAmount sums every detail row's ChargeAmount and LateAmount
            // sums every LateFeeAmount. CarryAmount and PrecAmount come from the header row.
            decimal CostAmount = 0;
            decimal LateAmount = 0;
            decimal SumAmount = 0;
            // tolFundAmount is the sum of OffsetAmount over the receipt's non-deleted offset rows.
            // tolSurplusAmount is the header's SurplusAmount, and it is printed in the memo as the
            // balance after carry-over.
            decimal tolFundAmount = 0;
            decimal tolSumAmount=0;
            decimal tolSurplusAmount = 0;
            decimal inAmount = 0;
            decimal surplusAmount = 0;
            decimal PrecAmount = 0;
            decimal CarryAmount = 0;

            string Header6 = "";//抬头
            long ReceiptID = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long tMID = 0;
            int isdel = 0;
            // The look-ahead merge in the detail loop runs only while this flag equals "1". It is
            // assigned only here.
            string StringFlag = "1";//表示处理一行第二行为空用于延续打印第二行需要重复一次的ca1要求
            int intCounter = 0;
            string costName = "";
            string jzDate = "";//结帐日期
            string feesStateDate = "";//费用起始日期
            string feesEndDate = "";//费用结束日期
            // Fields of the detail row being processed. The n-prefixed and i-prefixed variables
            // below hold the same keys and dates read from the row after it.
            long costID = 0;
            long custID1 = 0;
            long roomID1 = 0;
            decimal costAmount = 0;
            decimal lateAmount = 0;
            decimal temAmount = 0;
            string jzMonth = "";//结帐月份
            string ifeesStateDate = "";
            string ifeesEndDate = "";
            string feesMemo = "";//备注
            string meterSign = "";//表标识
            string stanMemo = "";//收费标准备注
            long nCustID = 0;
            long nCostID = 0;
            long nRoomID = 0;
            long handID = 0;
            // The prev-prefixed variables keep the keys and dates of the last non-final detail
            // row. Only the final row is compared against them, because it has no next row to look
            // ahead to.
            string prevFeesStateDate = "";
            string prevFeesEndDate = "";
            long prevCostID = 0;
            long prevCustID = 0;
            long prevRoomID = 0;
            // Range and amounts of the current print entry. Each branch of the merge either
            // extends them or restarts them, and they are cleared to empty and zero after an entry
            // is added.
            string feesStateDate1 = "";
            string feesEndDate1 = "";
            decimal tolEndAmount = 0;
            decimal tolSumEndAmount = 0;
            int printCount = 0;
            // canAdd decides whether a detail row closes a print entry. It is set to true here and
            // checked after every row.
            bool canAdd = true;

            System.Data.DataTable receiptTable = null;
            // Type "1" reads a regular fees receipt and type "3" an advance receipt. Any other
            // value leaves receiptTable null, so every header field keeps its empty or zero
            // default while the detail query still runs.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts receiptDR = new TbHSPRFeesReceipts();
                receiptDR.ReceID = ReceiptID;
                // The filter receives the record by ref with only ReceID set, and it returns the
                // rows for that receipt as a table.
                receiptTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref receiptDR);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts receiptDR = new TbHSPRAdvanceFeesReceipts();
                receiptDR.ReceID = ReceiptID;
                receiptTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref receiptDR);
            }

            // Only the first returned row is read. A null or empty result skips the whole block,
            // and the defaults above stay in place.
            if (receiptTable != null && receiptTable.Rows.Count > 0)
            {
                DataRow mDr = receiptTable.Rows[0];
                bzText = mDr["ReceMemo"].ToString();            //收费备注
                billsSign = mDr["BillsSign"].ToString();        //发票标识  
                custID = mDr["CustID"].ToString();              //客户ID
                roomID = mDr["RoomID"].ToString();              //房屋ID
                chargeMode = mDr["ChargeMode"].ToString();      //收费方式  
                userCode = mDr["UserCode"].ToString();          //收费员代码
                userName = mDr["UserName"].ToString();          //用户姓名
                // billsDate is kept as a string and is parsed again for the year, month and day on
                // every printed row.
                billsDate = AppGlobal.StrDateToDate(mDr["BillsDate"].ToString()); //交费时间
                printTimes = mDr["PrintTimes"].ToString();
                custName = mDr["CustName"].ToString();
                roomSign = mDr["RoomSign"].ToString();
                auditUserName = mDr["AuditUserName"].ToString();

                // PerSurplus becomes CarryAmount. It is added into the printed total and is listed
                // in the memo as the carry-over.
                CarryAmount = AppGlobal.StrToDec(mDr["PerSurplus"].ToString());          //本次结转
                payerName = mDr["RenderCustName"].ToString();//缴费人
                // If RenderCustName is empty, the customer name is used as the payer.
                if (payerName == "")
                {
                    payerName = custName;
                }
                tolSurplusAmount = AppGlobal.StrToDec(mDr["SurplusAmount"].ToString());
                tMID = AppGlobal.StrToLong(mDr["UseRepID"].ToString());

                PrecAmount = AppGlobal.StrToDec(mDr["PrecAmount"].ToString());
                // IsDelete equal to 1 later appends the void marker to the memo on every printed
                // row.
                isdel = AppGlobal.StrToInt(mDr["IsDelete"].ToString());
                bankName = mDr["BillBankName"].ToString();
                bankAccount = mDr["BankAccount"].ToString();
                remark = mDr["ReferReason"].ToString();
                Header6 = AppGlobal.StrToDate(mDr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                printCount = AppGlobal.StrToInt(mDr["PrintTimes"].ToString());
            }
            // This fallback covers both a missing header and a header with an empty UserCode. In
            // either case the logged-in user's code is used.
            if (userCode == "")
            {
                userCode = LoginUserCode;
            }
            // The header table is disposed once its values have been copied into locals. Nothing
            // reads it after this point.
            if (receiptTable != null) { receiptTable.Dispose(); }
            // printTable holds one entry per detail line. zy is the cost name and je the amount as
            // text. Only zy is read when the rows are built.
            System.Data.DataTable printTable = new System.Data.DataTable();
            printTable.Columns.Add("zy", typeof(string));
            printTable.Columns.Add("je", typeof(string));
            // The filter is built from the numeric CommID and ReceiptID. It starts with "and", so
            // it is text to be appended to a condition, and it selects this receipt's detail lines
            // within the community.
            string SQLEx = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceiptID.ToString() + "  ";
            // Detail rows are used in the order the filter returns them. The look-ahead compares
            // each row only with its neighbour, so grouping depends on rows with the same cost,
            // customer and room being adjacent.
            System.Data.DataTable detailTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_DetailFilter(SQLEx);

            feesStateDate1 = "";
            feesEndDate1 = "";
            tolEndAmount = 0;
            tolSumEndAmount = 0;

            // The foreach loop walks detailTable.Rows, while j is used to reach Rows[j + 1]
            // directly. j must match the foreach position, and it is incremented at the very end
            // of each pass for that reason.
            int intRecordCount = detailTable.Rows.Count;
            int j = 0;
            foreach (DataRow mDr in detailTable.Rows)
            {
                costID = AppGlobal.StrToLong(mDr["CostID"].ToString());
                custID1 = AppGlobal.StrToLong(mDr["CustID"].ToString());
                roomID1 = AppGlobal.StrToLong(mDr["RoomID"].ToString());
                stanMemo = mDr["StanMemo"].ToString();//收费标准备注
                meterSign = mDr["MeterSign"].ToString();//表标识
                handID = AppGlobal.StrToLong(mDr["HandID"].ToString());
                feesMemo = mDr["FeesMemo"].ToString();//备注
                costName = mDr["CostName"].ToString();
                jzDate = mDr["FeesDueDate"].ToString();
                feesStateDate = AppGlobal.StrDateToDate(mDr["FeesStateDate"].ToString());
                feesEndDate = AppGlobal.StrDateToDate(mDr["FeesEndDate"].ToString());

                // jzMonth changes only when FeesDueDate is non-empty. An empty due date leaves the
                // previous row's month in place.
                if (jzDate != "")
                {
                    jzMonth = AppGlobal.StrToDate(jzDate).ToString("yyyy年MM月");
                }
                costAmount = AppGlobal.StrToDec(mDr["ChargeAmount"].ToString());
                lateAmount = AppGlobal.StrToDec(mDr["LateFeeAmount"].ToString());
                // These receipt totals grow on every row, whatever the grouping below decides.
                // Later they give the printed grand total.
                CostAmount += costAmount;
                LateAmount += lateAmount;

                ///金额小计
                temAmount = costAmount + lateAmount;

                // Merge step. It decides whether this row extends the current entry's date range
                // and amounts or starts a new one.
                if (StringFlag == "1")
                {
                    // Every row except the last compares itself with the next row. The last row,
                    // which has no successor, uses the saved prev values instead.
                    if (j < intRecordCount - 1)
                    {
                        System.Data.DataRow dtmp = detailTable.Rows[j + 1];
                        nCostID = AppGlobal.StrToLong(dtmp["CostID"].ToString());
                        nCustID = AppGlobal.StrToLong(dtmp["CustID"].ToString());
                        nRoomID = AppGlobal.StrToLong(dtmp["RoomID"].ToString());
                        ifeesStateDate = AppGlobal.StrDateToDate(dtmp["FeesStateDate"].ToString());
                        ifeesEndDate = AppGlobal.StrDateToDate(dtmp["FeesEndDate"].ToString());

                        // Same cost, customer and room as the next row. The start date is kept if
                        // one is already set, the end moves to this row and the amounts are added.
                        // The contiguous and non-contiguous branches apply identical updates.
                        if (nCostID == costID && nCustID == custID1 && nRoomID == roomID1)
                        {
                            // Contiguous means this row's end date plus one day equals the next
                            // row's start date. For example, a period ending on the 31st is
                            // followed by one starting on the 1st.
                            if ((AppGlobal.StrToDate(feesEndDate).AddDays(1)) == (AppGlobal.StrToDate(ifeesStateDate)))
                            {
                                if (feesStateDate1 == "")
                                {
                                    feesStateDate1 = feesStateDate;
                                }
                                feesEndDate1 = feesEndDate;
                                ///应收滞纳费用小计金额
                                tolEndAmount += lateAmount;
                                ///应收费用小计
                                tolSumEndAmount += temAmount;
                            }
                            else
                            {
                                if (feesStateDate1 == "")
                                {
                                    feesStateDate1 = feesStateDate;
                                }
                                feesEndDate1 = feesEndDate;
                                ///应收滞纳费用小计金额
                                ///应收费用小计
                                tolEndAmount += lateAmount;
                                tolSumEndAmount += temAmount;
                            }
                        }
                        else
                        {
                            // The next row has a different cost, customer or room. The range
                            // restarts at this row, and the amounts are set to this row's own
                            // values rather than added.
                            feesStateDate1 = feesStateDate;
                            feesEndDate1 = feesEndDate;
                            ///应收滞纳费用小计金额
                            ///应收费用小计
                            tolEndAmount = lateAmount;
                            tolSumEndAmount = temAmount;
                        }
                        // Saved for comparison by the final row. The look-ahead fields are then
                        // cleared so that stale values do not carry into the next pass.
                        prevCostID = costID;
                        prevCustID = custID1;
                        prevRoomID = roomID1;
                        prevFeesStateDate = feesStateDate;
                        prevFeesEndDate = feesEndDate;
                        nCostID = 0;
                        nCustID = 0;
                        nRoomID = 0;
                        ifeesStateDate = "";
                        ifeesEndDate = "";
                    }
                    else
                    {
                        // Final row. It extends the range only when it has the same key as the
                        // saved previous row and starts the day after that row's end. With a
                        // single detail row the saved IDs are still 0, so unless all of its IDs
                        // are 0 it starts a new range.
                        if (prevCostID == costID && prevCustID == custID1 && prevRoomID == roomID1)
                        {
                            if ((AppGlobal.StrToDate(prevFeesEndDate).AddDays(1)) == (AppGlobal.StrToDate(feesStateDate)))
                            {
                                if (feesStateDate1 == "")
                                {
                                    feesStateDate1 = feesStateDate;
                                }
                                feesEndDate1 = feesEndDate;
                                ///应收滞纳费用小计金额
                                tolEndAmount += lateAmount;
                                ///应收费用小计
                                tolSumEndAmount += temAmount;
                            }
                            else
                            {
                                // A gap in dates on the final row restarts the range and the
                                // amounts from this row alone.
                                feesStateDate1 = feesStateDate;
                                feesEndDate1 = feesEndDate;
                                ///应收滞纳费用小计金额
                                ///应收费用小计
                                tolEndAmount = lateAmount;
                                tolSumEndAmount = temAmount;

                            }
                        }
                        else
                        {
                            feesStateDate1 = feesStateDate;
                            feesEndDate1 = feesEndDate;
                            ///应收滞纳费用小计金额
                            ///应收费用小计
                            tolEndAmount = lateAmount;
                            tolSumEndAmount = temAmount;
                        }
                    }
                }
                else
                {
                    feesStateDate1 = feesStateDate;
                    feesEndDate1 = feesEndDate;
                    tolEndAmount = lateAmount;
                    tolSumEndAmount = temAmount;
                }
                ///用于处理延续打印问题
                if (canAdd)
                {
                    System.Data.DataRow myNewRow = printTable.NewRow();
                    myNewRow["zy"] = costName;
                    myNewRow["je"] = tolSumEndAmount.ToString();
                    printTable.Rows.Add(myNewRow);
                    // AcceptChanges marks the new row as unchanged. printTable is used only in
                    // memory and is never written back.
                    printTable.AcceptChanges();
                    // intCounter counts the entries added to printTable.
                    intCounter++;
                    feesStateDate1 = "";
                    feesEndDate1 = "";
                    tolEndAmount = 0;
                    tolSumEndAmount = 0;
                }
                // j is advanced last so that Rows[j + 1] in the next pass refers to the row after
                // the one foreach moves to.
                j++;
            }
            // The detail table is released here. From this point only printTable and the header
            // locals feed the output.
            detailTable.Dispose();
            // Dividing by one means each entry in printTable becomes one printed row.
            int RecCount = printTable.Rows.Count / 1;
            // Each pass produces one ROW string and one stored report record. A receipt with N
            // entries therefore stores N records.
            for (int i = 0; i < RecCount; i++)//打印循环次数
            {
                // MyStr collects the ROW data tags and MyStr1 the print commands. Both are rebuilt
                // from empty on every pass.
                StringBuilder MyStr = new StringBuilder("");
                StringBuilder MyStr1 = new StringBuilder("");
                MyStr.Append("<ROW>");
                MyStr.Append("<pjh>" + billsSign + "</pjh>");
                MyStr.Append("<year>" + AppGlobal.StrToDate(billsDate).Year + "</year>");
                MyStr.Append("<month>" + AppGlobal.StrToDate(billsDate).Month + "</month>");
                MyStr.Append("<day>" + AppGlobal.StrToDate(billsDate).Day + "</day>");
                // SecurityElement.Escape replaces XML special characters, so a customer or room
                // name containing "<" or "&" cannot break the tag structure.
                MyStr.Append("<yqr>" + System.Security.SecurityElement.Escape(custName) + "(" + System.Security.SecurityElement.Escape(roomSign) + ")</yqr>");
                int intj1 = 0;
                // Row i lists the cost names from entry i through the last entry, numbered from
                // zy1. With three entries, row 0 gets zy1 to zy3, row 1 gets zy1 and zy2, and row
                // 2 gets only zy1.
                for (int n = i; n < RecCount; n++)
                {
                    intj1 = intj1 + 1;
                    hj1 = "zy" + intj1.ToString();
                    MyStr.Append("<" + hj1 + ">" + System.Security.SecurityElement.Escape(printTable.Rows[n]["zy"].ToString()) + "</" + hj1 + ">");
                }
                /// 终止取数据
                for (int n = intj1 + 1; n <= 1; n++)
                {
                    hj1 = "zy" + n.ToString();
                    MyStr.Append("<" + hj1 + "></" + hj1 + ">");
                }

                // Selects this receipt's offset rows that are not deleted. The query is run again
                // on every pass of the print loop with the same filter.
                string strSQL = " and ReceID = " + ReceiptID + " and IsDelete = 0 ";

                TbHSPROffsetPreDetail offsetDR = new TbHSPROffsetPreDetail();
                offsetDR.SQLEx = strSQL;
                System.Data.DataTable offsetTable = (new TWBusinRule(LoginSQLConnStr)).HSPR_OffsetPreDetail_Base_Filter(ref offsetDR);
                tolFundAmount = 0;
                if (offsetTable.Rows.Count > 0)
                {
                    for (int k = 0; k < offsetTable.Rows.Count; k++)
                    {
                        // tolFundAmount is reset before this loop, so each printed row sums the
                        // offsets once.
                        tolFundAmount = tolFundAmount + AppGlobal.StrToDec(offsetTable.Rows[k]["OffsetAmount"].ToString());
                    }
                }
                offsetTable.Dispose();

                // With CostAmount 200, LateAmount 10 and CarryAmount 5, tolSumAmount is 215 and
                // SumAmount is 210. surplusAmount is PrecAmount minus the offsets, and inAmount is
                // the header surplus minus the carry-over.
                tolSumAmount = CostAmount + LateAmount + CarryAmount;
                SumAmount = CostAmount + LateAmount;
                surplusAmount = PrecAmount - tolFundAmount;
                inAmount = tolSurplusAmount - CarryAmount;

                // The charge mode from LoadChargeMode replaces the header's ChargeMode only when
                // it is non-empty.
                string newchargeMode = LoadChargeMode(ReceiptID, LoginSQLConnStr);
                if (newchargeMode != "") chargeMode = newchargeMode;

                feesMemo = "";
                // amountDX is the text GetNumCHN returns for the grand total. Its characters are
                // spread over the place cells below, one character per cell.
                string amountDX = AppGlobal.GetNumCHN(tolSumAmount.ToString());

                // A receipt with a single entry gets the totals and place cells on its only row.
                if (RecCount == 1)
                {
                    // dxss and xxss both receive the numeric total as text, in the decimal's
                    // default format.
                    MyStr.Append("<dxss>" + tolSumAmount + "</dxss>");
                    MyStr.Append("<xxss>" + tolSumAmount + "</xxss>");
                    // Nine characters fill every cell from <f> up to <bw>.
                    if (amountDX.Length == 9)
                    {
                        MyStr.Append("<f>" + amountDX[8] + "</f>");
                        MyStr.Append("<j>" + amountDX[7] + "</j>");
                        MyStr.Append("<y>" + amountDX[6] + "</y>");
                        MyStr.Append("<s>" + amountDX[5] + "</s>");
                        MyStr.Append("<b>" + amountDX[4] + "</b>");
                        MyStr.Append("<q>" + amountDX[3] + "</q>");
                        MyStr.Append("<w>" + amountDX[2] + "</w>");
                        MyStr.Append("<sw>" + amountDX[1] + "</sw>");
                        MyStr.Append("<bw>" + amountDX[0] + "</bw>");
                    }
                    // Shorter strings are right-aligned. The last character always lands in <f>
                    // and the unused high cells are left empty, so a length of 3 fills f, j and y.
                    if (amountDX.Length == 8)
                    {
                        MyStr.Append("<f>" + amountDX[7] + "</f>");
                        MyStr.Append("<j>" + amountDX[6] + "</j>");
                        MyStr.Append("<y>" + amountDX[5] + "</y>");
                        MyStr.Append("<s>" + amountDX[4] + "</s>");
                        MyStr.Append("<b>" + amountDX[3] + "</b>");
                        MyStr.Append("<q>" + amountDX[2] + "</q>");
                        MyStr.Append("<w>" + amountDX[1] + "</w>");
                        MyStr.Append("<sw>" + amountDX[0] + "</sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 7)
                    {
                        MyStr.Append("<f>" + amountDX[6] + "</f>");
                        MyStr.Append("<j>" + amountDX[5] + "</j>");
                        MyStr.Append("<y>" + amountDX[4] + "</y>");
                        MyStr.Append("<s>" + amountDX[3] + "</s>");
                        MyStr.Append("<b>" + amountDX[2] + "</b>");
                        MyStr.Append("<q>" + amountDX[1] + "</q>");
                        MyStr.Append("<w>" + amountDX[0] + "</w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 6)
                    {
                        MyStr.Append("<f>" + amountDX[5] + "</f>");
                        MyStr.Append("<j>" + amountDX[4] + "</j>");
                        MyStr.Append("<y>" + amountDX[3] + "</y>");
                        MyStr.Append("<s>" + amountDX[2] + "</s>");
                        MyStr.Append("<b>" + amountDX[1] + "</b>");
                        MyStr.Append("<q>" + amountDX[0] + "</q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 5)
                    {
                        MyStr.Append("<f>" + amountDX[4] + "</f>");
                        MyStr.Append("<j>" + amountDX[3] + "</j>");
                        MyStr.Append("<y>" + amountDX[2] + "</y>");
                        MyStr.Append("<s>" + amountDX[1] + "</s>");
                        MyStr.Append("<b>" + amountDX[0] + "</b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 4)
                    {
                        MyStr.Append("<f>" + amountDX[3] + "</f>");
                        MyStr.Append("<j>" + amountDX[2] + "</j>");
                        MyStr.Append("<y>" + amountDX[1] + "</y>");
                        MyStr.Append("<s>" + amountDX[0] + "</s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 3)
                    {
                        MyStr.Append("<f>" + amountDX[2] + "</f>");
                        MyStr.Append("<j>" + amountDX[1] + "</j>");
                        MyStr.Append("<y>" + amountDX[0] + "</y>");
                        MyStr.Append("<s></s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 2)
                    {
                        MyStr.Append("<f>" + amountDX[1] + "</f>");
                        MyStr.Append("<j>" + amountDX[0] + "</j>");
                        MyStr.Append("<y></y>");
                        MyStr.Append("<s></s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    if (amountDX.Length == 1)
                    {
                        MyStr.Append("<f>" + amountDX[0] + "</f>");
                        MyStr.Append("<j></j>");
                        MyStr.Append("<y></y>");
                        MyStr.Append("<s></s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                    // An empty string leaves every place cell empty. A string longer than nine
                    // characters matches no branch, and no place cells are written at all.
                    if (amountDX.Length == 0)
                    {
                        MyStr.Append("<f></f>");
                        MyStr.Append("<j></j>");
                        MyStr.Append("<y></y>");
                        MyStr.Append("<s></s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                }
                else
                {
                    // With several entries, only the last row carries the totals and place cells,
                    // so the grand total appears once, at the end.
                    if (i + 1 == RecCount)
                    {
                        MyStr.Append("<dxss>" + tolSumAmount + "</dxss>");
                        MyStr.Append("<xxss>" + tolSumAmount + "</xxss>");
                        // Same right-aligned placement as the single-entry case, indexed from the
                        // end of amountDX.
                        if (amountDX.Length == 9)
                        {
                            MyStr.Append("<f>" + amountDX[8] + "</f>");
                            MyStr.Append("<j>" + amountDX[7] + "</j>");
                            MyStr.Append("<y>" + amountDX[6] + "</y>");
                            MyStr.Append("<s>" + amountDX[5] + "</s>");
                            MyStr.Append("<b>" + amountDX[4] + "</b>");
                            MyStr.Append("<q>" + amountDX[3] + "</q>");
                            MyStr.Append("<w>" + amountDX[2] + "</w>");
                            MyStr.Append("<sw>" + amountDX[1] + "</sw>");
                            MyStr.Append("<bw>" + amountDX[0] + "</bw>");
                        }
                        if (amountDX.Length == 8)
                        {
                            MyStr.Append("<f>" + amountDX[7] + "</f>");
                            MyStr.Append("<j>" + amountDX[6] + "</j>");
                            MyStr.Append("<y>" + amountDX[5] + "</y>");
                            MyStr.Append("<s>" + amountDX[4] + "</s>");
                            MyStr.Append("<b>" + amountDX[3] + "</b>");
                            MyStr.Append("<q>" + amountDX[2] + "</q>");
                            MyStr.Append("<w>" + amountDX[1] + "</w>");
                            MyStr.Append("<sw>" + amountDX[0] + "</sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 7)
                        {
                            MyStr.Append("<f>" + amountDX[6] + "</f>");
                            MyStr.Append("<j>" + amountDX[5] + "</j>");
                            MyStr.Append("<y>" + amountDX[4] + "</y>");
                            MyStr.Append("<s>" + amountDX[3] + "</s>");
                            MyStr.Append("<b>" + amountDX[2] + "</b>");
                            MyStr.Append("<q>" + amountDX[1] + "</q>");
                            MyStr.Append("<w>" + amountDX[0] + "</w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 6)
                        {
                            MyStr.Append("<f>" + amountDX[5] + "</f>");
                            MyStr.Append("<j>" + amountDX[4] + "</j>");
                            MyStr.Append("<y>" + amountDX[3] + "</y>");
                            MyStr.Append("<s>" + amountDX[2] + "</s>");
                            MyStr.Append("<b>" + amountDX[1] + "</b>");
                            MyStr.Append("<q>" + amountDX[0] + "</q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 5)
                        {
                            MyStr.Append("<f>" + amountDX[4] + "</f>");
                            MyStr.Append("<j>" + amountDX[3] + "</j>");
                            MyStr.Append("<y>" + amountDX[2] + "</y>");
                            MyStr.Append("<s>" + amountDX[1] + "</s>");
                            MyStr.Append("<b>" + amountDX[0] + "</b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 4)
                        {
                            MyStr.Append("<f>" + amountDX[3] + "</f>");
                            MyStr.Append("<j>" + amountDX[2] + "</j>");
                            MyStr.Append("<y>" + amountDX[1] + "</y>");
                            MyStr.Append("<s>" + amountDX[0] + "</s>");
                            MyStr.Append("<b></b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 3)
                        {
                            MyStr.Append("<f>" + amountDX[2] + "</f>");
                            MyStr.Append("<j>" + amountDX[1] + "</j>");
                            MyStr.Append("<y>" + amountDX[0] + "</y>");
                            MyStr.Append("<s></s>");
                            MyStr.Append("<b></b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 2)
                        {
                            MyStr.Append("<f>" + amountDX[1] + "</f>");
                            MyStr.Append("<j>" + amountDX[0] + "</j>");
                            MyStr.Append("<y></y>");
                            MyStr.Append("<s></s>");
                            MyStr.Append("<b></b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 1)
                        {
                            MyStr.Append("<f>" + amountDX[0] + "</f>");
                            MyStr.Append("<j></j>");
                            MyStr.Append("<y></y>");
                            MyStr.Append("<s></s>");
                            MyStr.Append("<b></b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                        if (amountDX.Length == 0)
                        {
                            MyStr.Append("<f></f>");
                            MyStr.Append("<j></j>");
                            MyStr.Append("<y></y>");
                            MyStr.Append("<s></s>");
                            MyStr.Append("<b></b>");
                            MyStr.Append("<q></q>");
                            MyStr.Append("<w></w>");
                            MyStr.Append("<sw></sw>");
                            MyStr.Append("<bw></bw>");
                        }
                    }
                    else
                    {
                        // Earlier rows still write empty total and place tags, so every row has
                        // the same set of tags.
                        MyStr.Append("<dxss></dxss>");
                        MyStr.Append("<xxss></xxss>");
                        MyStr.Append("<f></f>");
                        MyStr.Append("<j></j>");
                        MyStr.Append("<y></y>");
                        MyStr.Append("<s></s>");
                        MyStr.Append("<b></b>");
                        MyStr.Append("<q></q>");
                        MyStr.Append("<w></w>");
                        MyStr.Append("<sw></sw>");
                        MyStr.Append("<bw></bw>");
                    }
                }
                // The memo lists the offset sum, the carry-over, the balance after carry-over and
                // the payment mode, separated by semicolons. It is added to every row, not just
                // the last.
                feesMemo = "本次冲抵金额:" + tolFundAmount.ToString();
                feesMemo = feesMemo + ";本次结转:" + CarryAmount.ToString();
                feesMemo = feesMemo + ";本次结转余额:" + tolSurplusAmount.ToString();
                feesMemo = feesMemo + ";收款方式:" + chargeMode;
                // The void marker is appended when the header's IsDelete is 1.
                if (isdel == 1)
                { feesMemo = feesMemo + "(作废)"; }


                MyStr.Append("<sm>" + feesMemo + "</sm>");
                // The receipt remark is escaped like the customer name. The memo and the collector
                // name are appended as they are.
                MyStr.Append("<bz>" + System.Security.SecurityElement.Escape(bzText) + "</bz>");
                MyStr.Append("<skr>" + userName + "</skr>");
                MyStr.Append("</ROW>");

                // Fixed AddNotPrintCell commands. Each row is an expression in the $RowNum$ token
                // with a stride of 10 and each is followed by a column, and the expressions are
                // left for the consumer of CommandData to evaluate.
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),6</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),17</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),6</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),10</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),12</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),14</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 5+(10* $RowNum$)),2</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),2</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),4</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),6</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),8</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),10</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),12</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),14</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),16</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),18</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),20</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 9+(10* $RowNum$)),2</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),2</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),7</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),11</COMMAND>");
                MyStr1.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),16</COMMAND>");

                // One report record is built per printed row. It ties the ROW data to the
                // community, the user, the customer, the room and the bill number.
                TbReportReceipt repreceiptDR = new TbReportReceipt();
                // int.Parse throws FormatException if LoginCommID is not an integer string, even
                // though the same value was read earlier through AppGlobal.StrToInt.
                repreceiptDR.CommID = int.Parse(LoginCommID);
                // PrintDate is the date of the current print run, formatted as year, month and
                // day. It is not the bill date.
                repreceiptDR.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                repreceiptDR.UserCode = LoginUserCode;
                repreceiptDR.CustID = AppGlobal.StrToLong(custID);
                repreceiptDR.RoomID = AppGlobal.StrToLong(roomID);
                repreceiptDR.BillsSign = billsSign;
                // IsEmpty records the receipt kind: -1 for a regular receipt and -2 for an advance
                // receipt. Other types leave it unset.
                if (strReceiptType == "1")
                {
                    repreceiptDR.IsEmpty = -1;
                }
                else if (strReceiptType == "3")
                {
                    repreceiptDR.IsEmpty = -2;
                }

                // The row data and the commands are stored together, and the insert runs once per
                // pass. Reprinting a receipt therefore adds another full set of records.
                repreceiptDR.Rowdata = MyStr.ToString();
                repreceiptDR.CommandData = MyStr1.ToString();
                (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref repreceiptDR);
            }
        }
    }
}
