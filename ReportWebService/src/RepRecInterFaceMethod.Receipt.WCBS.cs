/*
 * Builds the print data for one payment or advance-payment receipt and stores it as report
 * records, five printed lines per page. The header row gives the customer, billing date,
 * carry-over and balance amounts. The detail rows become printed lines, either one per row or
 * merged into runs where consecutive rows of the same item cover back-to-back periods. Each page
 * is turned into an XML ROW that holds the line texts and the amounts split into one digit per
 * cell. A command string lists the cells not to print. The user's earlier report records are
 * deleted before the new pages are inserted.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using DBComTables;
using DBComTables.Charges;
using BusinessRule;
using System.Text;


namespace ReportWebService {
    public partial class RepRecInterFaceMethod : RepRecInterFace {

    #region CreReceiptPrint_WCBS

    /// <summary>
    /// 创建收据打印文件--通用C#版本号
    /// </summary>
    /// <param name="LoginCommID">当前登录公司ID号</param>
    /// <param name="LoginUserCode">当前登录用户u登陆名</param>
    /// <param name="strReceID">交费单ID号</param>
    /// <param name="strRepType">打印类型[1:交费打印;2:预交费打印;]</param>
    /// <param name="strIsComb">打印费用项目合并 1合并打印(显示费用期间合并)，其他打明细(不合并打印)</param>
    /// <param name="strReceiptType">如是交费单，则传入1，如是预交费单则传入3</param>
    public void CreReceiptPrint_WCBS(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType) {
        // An empty or "0" ID returns at once, so nothing is read, deleted or inserted.
        if (strReceID == "" || strReceID == "0")
            return;

        // These header values stay empty or zero when no header row is found, and the pages are
        // still built from the detail rows with those blanks.
        string strReceMemo = "";
        string strBillsSign = "";
        string strCustID = "";
        string strRoomID = "";
        string strChargeMode = "";
        string strUserCode = "";
        string strUserName = "";
        string strBillsDate = "";
        string strPrintTimes = "";
        string strCustName = "";
        string strRoomSign = "";
        string strAuditUserName = "";
        decimal fPerSurplus = 0;
        string strRenderCustName = "";
        decimal fSurplusAmount = 0;
        long LoginUseRepID = 0;
        decimal fPrecAmount = 0;
        decimal fOffsetAmount = 0;
        int IsDelete = 0;
        string strBankAccount = "";//开户账号
        string strBillBankName = "";//开户银行
        string strReferReason = "";//退款原因 2016-10-27添加
        string ReceDate = "";
        //读取交费主表数据
        DataTable tempReceipts = null;
        // Type "1" reads the payment receipt table and "3" the advance receipt table. Each is
        // filtered by ReceID alone, through a table object passed by ref.
        if (strReceiptType == "1") {
            TbHSPRFeesReceipts tbReceipts = new TbHSPRFeesReceipts();
            tbReceipts.ReceID = AppGlobal.StrToLong(strReceID);
            tempReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbReceipts);
        }
        else if (strReceiptType == "3") {
            TbHSPRAdvanceFeesReceipts tbReceipts = new TbHSPRAdvanceFeesReceipts();
            tbReceipts.ReceID = AppGlobal.StrToLong(strReceID);
            tempReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbReceipts);
        }

        // Only "1" and "3" load a header. Any other value leaves tempReceipts null.
        if (tempReceipts != null && tempReceipts.Rows.Count > 0) {
            // Every header value is taken from the first returned row only.
            strReceMemo = tempReceipts.Rows[0]["ReceMemo"].ToString();
            strBillsSign = tempReceipts.Rows[0]["BillsSign"].ToString();
            strCustID = tempReceipts.Rows[0]["CustID"].ToString();
            strRoomID = tempReceipts.Rows[0]["RoomID"].ToString();
            strChargeMode = tempReceipts.Rows[0]["ChargeMode"].ToString();
            strUserCode = tempReceipts.Rows[0]["UserCode"].ToString();
            strUserName = tempReceipts.Rows[0]["UserName"].ToString();
            strBillsDate = tempReceipts.Rows[0]["BillsDate"].ToString();
            strPrintTimes = tempReceipts.Rows[0]["PrintTimes"].ToString();
            strCustName = tempReceipts.Rows[0]["CustName"].ToString();
            strRoomSign = tempReceipts.Rows[0]["RoomSign"].ToString();
            strAuditUserName = tempReceipts.Rows[0]["AuditUserName"].ToString();
            fPerSurplus = AppGlobal.StrToDec(tempReceipts.Rows[0]["PerSurplus"].ToString());
            strRenderCustName = tempReceipts.Rows[0]["RenderCustName"].ToString();
            if (strRenderCustName == "")
                strRenderCustName = strCustName;
            fSurplusAmount = AppGlobal.StrToDec(tempReceipts.Rows[0]["SurplusAmount"].ToString());
            LoginUseRepID = AppGlobal.StrToLong(tempReceipts.Rows[0]["UseRepID"].ToString());
            fPrecAmount = AppGlobal.StrToDec(tempReceipts.Rows[0]["PrecAmount"].ToString());
            // A nonzero sum from LoadOldSumPrecAmount replaces the header's PrecAmount, and a zero
            // sum keeps the header value.
            decimal OldSumPrecAmount = LoadOldSumPrecAmount(AppGlobal.StrToInt(LoginCommID), AppGlobal.StrToLong(strReceID), LoginSQLConnStr);
            if (OldSumPrecAmount != 0)
                fPrecAmount = OldSumPrecAmount;
            // The offset amount comes from LoadPreAmount, not from the header row, and is printed
            // later in the bz note.
            fOffsetAmount = LoadPreAmount(AppGlobal.StrToInt(LoginCommID), AppGlobal.StrToLong(strReceID), LoginSQLConnStr);

            IsDelete = AppGlobal.StrToInt(tempReceipts.Rows[0]["IsDelete"].ToString());
            strBillBankName = tempReceipts.Rows[0]["BillBankName"].ToString();
            strBankAccount = tempReceipts.Rows[0]["BankAccount"].ToString();
            strReferReason = tempReceipts.Rows[0]["ReferReason"].ToString();
            ReceDate = AppGlobal.StrToDate(tempReceipts.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
        }


        if (strUserCode == "")
            strUserCode = LoginUserCode;
        // The header table is disposed here, so later code reads only the values already copied
        // into locals.
        if (tempReceipts != null) { tempReceipts.Dispose(); }

        #region 读取交费明细表数据,根据明细表 先删除原来打印的回执记录

        // This call gets only the company ID and the login user, not the receipt ID. It clears
        // that user's earlier receipt records in the company before the new pages are inserted
        // under the same key.
        new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(AppGlobal.StrToInt(LoginCommID), LoginUserCode);

        // Holds one row per printed line: "zy" is the line text and "je" is the line amount as a
        // string, whose digits later fill the digit cells.
        System.Data.DataTable HySourceDataTable = new System.Data.DataTable();
        HySourceDataTable.Columns.Add("zy", typeof(string));
        HySourceDataTable.Columns.Add("je", typeof(string));

        // Each row is compared only with the row after it. Rows of one item therefore merge only
        // when they arrive next to each other and in period order.
        DataTable tempReceiptsDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(AppGlobal.StrToInt(LoginCommID), AppGlobal.StrToLong(strReceID), AppGlobal.StrToInt(strReceiptType));

        string Memo = "";
        string StartTime = "";
        string EndTime = "";
        // These running totals cover every detail row whatever the merge setting, so the printed
        // grand total is the same whether or not lines are merged.
        decimal HySumSur = 0;
        decimal HySumYing = 0;
        string tDetailMemo = "";
        string tDetailStandMemo = "";
        // The Temp-prefixed values hold the key of the current detail row. The matching unprefixed
        // values below hold the key of the next row, for the merge test.
        long Tempcost_ID = 0;
        long Tempcust_ID = 0;
        long Temproom_ID = 0;
        long Temphand_ID = 0;
        long Tempincident_ID = 0;
        long Templease_ID = 0;
        long Tempcont_ID = 0;
        decimal TempStandFees = 0;
        string TempMeterNo = "";
        long cost_ID = 0;
        long cust_ID = 0;
        long room_ID = 0;
        long hand_ID = 0;
        long incident_ID = 0;
        long lease_ID = 0;
        long cont_ID = 0;
        decimal StandFees = 0;
        string costName = "";
        string FeesDueDate = "";
        string FeesStateDate = "";
        string FeesEndDate = "";
        string StateDate = "";
        decimal DueAmount = 0;
        string MeterNo = "";
        decimal LoteAmount = 0;
        decimal YingAmount = 0;
        decimal SurAmount = 0;
        string StartDegree = "";
        string EndDegree = "";
        string Dosage = "";
        string Price = "";
        // The run accumulators StartTime, EndTime, StartDegrees, EndDegrees, SyDosage, LateFeeSum
        // and YLateFeeSum carry over between iterations. They are reset after each merged line is
        // written.
        string StartDegrees = "";
        string EndDegrees = "";
        string SyDosage = "";
        decimal LateFeeSum = 0;
        decimal YLateFeeSum = 0;
        // tcount starts as the detail row count, but the capital-numeral loops further down reuse
        // it as a loop index.
        int tcount = tempReceiptsDetail.Rows.Count;
        decimal TotalFinal = 0;
        // Cell names for digit positions counted from the right, units first. WordDX holds the
        // same positions with a "dx" prefix for the capital-numeral total.
        string[] WordXX = { "f", "j", "y", "s", "b", "q", "w", "sw" };
        string[] WordDX = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw" };

        string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
        string stringCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

        #region 打印系统数据到回执单

        string strXmlData = "";

        var counterCount = 0;
        // The loop indexes rows through counterCount instead of using item, so it can also read
        // the next row by index as a1.
        foreach (DataRow item in tempReceiptsDetail.Rows) {

            Tempcost_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["CostID"].ToString());
            Tempcust_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["CustID"].ToString());
            Temproom_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["RoomID"].ToString());
            Tempincident_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["IncidentID"].ToString());
            Templease_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["LeaseContID"].ToString());
            Tempcont_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["ContID"].ToString());
            TempStandFees = AppGlobal.StrToDec(tempReceiptsDetail.Rows[counterCount]["PerStanAmount"].ToString());
            tDetailStandMemo = tempReceiptsDetail.Rows[counterCount]["StanMemo"].ToString();
            TempMeterNo = tempReceiptsDetail.Rows[counterCount]["MeterSign"].ToString();
            Temphand_ID = AppGlobal.StrToLong(tempReceiptsDetail.Rows[counterCount]["HandID"].ToString());
            tDetailMemo = tempReceiptsDetail.Rows[counterCount]["FeesMemo"].ToString();
            costName = tempReceiptsDetail.Rows[counterCount]["CostName"].ToString();
            FeesDueDate = tempReceiptsDetail.Rows[counterCount]["FeesDueDate"].ToString();
            FeesStateDate = AppGlobal.StrDateToDate(tempReceiptsDetail.Rows[counterCount]["FeesStateDate"].ToString());
            FeesEndDate = AppGlobal.StrDateToDate(tempReceiptsDetail.Rows[counterCount]["FeesEndDate"].ToString());
            // Each detail row overwrites the header's room sign, so the yqr element on every page
            // shows the room sign of the last detail row.
            strRoomSign = tempReceiptsDetail.Rows[counterCount]["RoomSign"].ToString();
            if (FeesDueDate != "") {
                FeesDueDate = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");

            }
            DueAmount = AppGlobal.StrToDec(tempReceiptsDetail.Rows[counterCount]["DueAmount"].ToString());
            LoteAmount = AppGlobal.StrToDec(tempReceiptsDetail.Rows[counterCount]["ChargeAmount"].ToString());
            YingAmount = AppGlobal.StrToDec(tempReceiptsDetail.Rows[counterCount]["LateFeeAmount"].ToString());
            // HySumSur adds up charge amounts and HySumYing adds up late fees over all rows.
            HySumSur = HySumSur + LoteAmount;
            HySumYing = HySumYing + YingAmount;
            // The line amount is the charge plus its late fee. For example, a charge of 100 with a
            // late fee of 5 gives 105.
            SurAmount = LoteAmount + YingAmount;

            //读取标准组件,返回数据StartDegree,EndDegree,Dosage,Price
            StartDegree = AppGlobal.GetStanMemoValue(tempReceiptsDetail.Rows[counterCount]["StanMemo"].ToString(), "StartDegree");
            EndDegree = AppGlobal.GetStanMemoValue(tempReceiptsDetail.Rows[counterCount]["StanMemo"].ToString(), "EndDegree");
            Dosage = AppGlobal.GetStanMemoValue(tempReceiptsDetail.Rows[counterCount]["StanMemo"].ToString(), "Dosage");
            Price = AppGlobal.GetStanMemoValue(tempReceiptsDetail.Rows[counterCount]["StanMemo"].ToString(), "Price");

            #region 判断是否为单项并拼接字符串
            // Only "1" merges rows into runs; any other value prints each detail row as its own
            // line.
            switch (strIsComb) {
                case "1":
                    // This is the index of the following detail row, wrapping to 0 at the last
                    // row so a row can be read, but the last row always closes its run.
                    int a1 = counterCount + 1;
                    if (!(a1 < tcount)) {
                        a1 = 0;
                    }
                    // With a single detail row there is nothing to merge, so the line uses the
                    // row's own readings, late fee and charge plus late fee.
                    if (tcount == 1) {
                        DataRow a2 = HySourceDataTable.NewRow();
                        Memo = costName;
                        if (TempMeterNo != "") {
                            Memo = Memo + ";起数:" + (StartDegree);
                            Memo = Memo + ";止数:" + (EndDegree);
                            Memo = Memo + ";用量:" + (Dosage);
                            Memo = Memo + ";单价:" + (Price);
                        }
                        else {
                            // In the single-row case the date range follows the name after a ";".
                            // The merged and per-row branches append the range directly after the
                            // name.
                            Memo = Memo + ";" + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString();
                        }
                        if (YingAmount.ToString() != "0") {
                            Memo = Memo + ";滞纳金:" + Convert.ToString(YingAmount);
                        }
                        a2["zy"] = (Memo);
                        a2["je"] = SurAmount.ToString();

                        HySourceDataTable.Rows.Add(a2);
                        HySourceDataTable.AcceptChanges();
                    }
                    else {
                        // a3 is the next detail row, or row 0 when the current row is the last
                        // one.
                        DataRow a3 = tempReceiptsDetail.Rows[a1];
                        cost_ID = AppGlobal.StrToLong(a3["CostID"].ToString());
                        cust_ID = AppGlobal.StrToLong(a3["CustID"].ToString());
                        room_ID = AppGlobal.StrToLong(a3["RoomID"].ToString());
                        hand_ID = AppGlobal.StrToLong(a3["HandID"].ToString());
                        incident_ID = AppGlobal.StrToLong(a3["IncidentID"].ToString());
                        lease_ID = AppGlobal.StrToLong(a3["LeaseContID"].ToString());
                        cont_ID = AppGlobal.StrToLong(a3["ContID"].ToString());
                        StandFees = AppGlobal.StrToDec(a3["PerStanAmount"].ToString());
                        MeterNo = a3["MeterSign"].ToString();
                        StateDate = AppGlobal.StrDateToDate(a3["FeesStateDate"].ToString());

                        // All nine fields must match for the current row to be able to join a run
                        // with the next row. If any differ, the run closes at this row.
                        if (Tempcost_ID == cost_ID && Tempcust_ID == cust_ID && Temproom_ID == room_ID && Temphand_ID == hand_ID && TempMeterNo == MeterNo && Tempincident_ID == incident_ID && Templease_ID == lease_ID && Tempcont_ID == cont_ID && TempStandFees == StandFees) {
                            // A period counts as continuing when the next row starts on the
                            // current end date or the day after it. The a1 != 0 test stops the
                            // wrapped comparison with row 0 from extending a run past the last
                            // row.
                            if (a1 != 0 && (AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(StateDate) || AppGlobal.StrToDate(FeesEndDate) == AppGlobal.StrToDate(StateDate))) {
                                // A run keeps its first start date and first start reading, while
                                // the end date and end reading move forward with each row added.
                                if (StartTime == "") {
                                    StartTime = FeesStateDate;
                                }
                                EndTime = FeesEndDate;
                                LateFeeSum = LateFeeSum + YingAmount;
                                if (StartDegrees == "") {
                                    StartDegrees = StartDegree;
                                }
                                EndDegrees = EndDegree;
                                SyDosage = (AppGlobal.StrToDec(SyDosage) + AppGlobal.StrToDec(Dosage)).ToString();
                                // When the current and next rows start on the same date, the
                                // running amount is cleared, so only this row's amount carries
                                // forward.
                                if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(StateDate)) {
                                    YLateFeeSum = 0;
                                }
                                // The run continues, and no line is written for this row.
                                YLateFeeSum = YLateFeeSum + SurAmount;
                            }
                            else {
                                // Here the item matches but the next period does not continue, or
                                // this is the last row. The row joins the run and the run is
                                // written as one line.
                                if (StartTime == "") {
                                    StartTime = FeesStateDate;
                                }
                                EndTime = FeesEndDate;
                                // Both branches give the same result: the run's late fee total
                                // plus this row's late fee.
                                if (LateFeeSum != decimal.Zero) {
                                    LateFeeSum = LateFeeSum + YingAmount;
                                }
                                else {
                                    LateFeeSum = YingAmount;
                                }
                                // Both branches behave like the continuing case: the same-start
                                // reset is applied, then this row's amount is added, and adding to
                                // zero is the same as setting.
                                if (YLateFeeSum != decimal.Zero) {
                                    if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(StateDate)) {
                                        YLateFeeSum = 0;
                                    }
                                    YLateFeeSum = YLateFeeSum + SurAmount;
                                }
                                else {
                                    YLateFeeSum = SurAmount;
                                }
                                if (StartDegrees == "") {
                                    StartDegrees = StartDegree;
                                }
                                EndDegrees = EndDegree;
                                SyDosage = (AppGlobal.StrToDec(SyDosage) + AppGlobal.StrToDec(Dosage)).ToString();

                                // Example: three rows of one item for Jan 1–31, Feb 1–28 and Mar
                                // 1–31, at 100 each with no late fee. The first two rows continue
                                // the run. The last row wraps to row 0, so a1 is 0 and it lands
                                // here. The result is one line from Jan 1 to Mar 31 with je 300.
                                DataRow a4 = HySourceDataTable.NewRow();
                                Memo = costName;
                                if (TempMeterNo != "") {
                                    Memo = Memo + ";起数:" + (StartDegrees);
                                    Memo = Memo + ";止数:" + (EndDegrees);
                                    Memo = Memo + ";用量:" + (SyDosage);
                                    // The unit price is the current row's, not one gathered over
                                    // the run.
                                    Memo = Memo + ";单价:" + Price;
                                }
                                else {
                                    Memo = Memo + AppGlobal.StrToDate(StartTime).ToShortDateString() + "-" + AppGlobal.StrToDate(EndTime).ToShortDateString();
                                }
                                if (LateFeeSum.ToString() != "0") {
                                    Memo = Memo + ";滞纳金:" + Convert.ToString(LateFeeSum);
                                }
                                a4["zy"] = (Memo);
                                a4["je"] = YLateFeeSum.ToString();
                                HySourceDataTable.Rows.Add(a4);
                                HySourceDataTable.AcceptChanges();

                                // The accumulators are cleared so the next row starts a new run.
                                StartTime = "";
                                EndTime = "";
                                StartDegrees = "";
                                EndDegrees = "";
                                SyDosage = "";
                                LateFeeSum = 0;
                                YLateFeeSum = 0;
                            }
                        }
                        else {
                            // The next row is a different item, so this row joins the run and the
                            // run is closed. No same-start reset is applied on this path.
                            if (StartTime == "") {
                                StartTime = FeesStateDate;
                            }
                            EndTime = FeesEndDate;
                            LateFeeSum = LateFeeSum + YingAmount;
                            YLateFeeSum = YLateFeeSum + SurAmount;
                            if (StartDegrees == "") {
                                StartDegrees = StartDegree;
                            }
                            EndDegrees = EndDegree;
                            SyDosage = (AppGlobal.StrToDec(SyDosage) + AppGlobal.StrToDec(Dosage)).ToString();
                            DataRow a5 = HySourceDataTable.NewRow();
                            Memo = costName;


                            if (TempMeterNo != "") {
                                Memo = Memo + ";起数:" + (StartDegrees);
                                Memo = Memo + ";止数:" + (EndDegrees);
                                Memo = Memo + ";用量:" + (SyDosage);
                                Memo = Memo + ";单价:" + Price;
                            }
                            else {
                                Memo = Memo + AppGlobal.StrToDate(StartTime).ToShortDateString() + "-" + AppGlobal.StrToDate(EndTime).ToShortDateString();
                            }
                            if (LateFeeSum.ToString() != "0") {
                                    Memo = Memo + ";滞纳金:" + Convert.ToString(LateFeeSum);
                            }
                            a5["zy"] = (Memo);

                            a5["je"] = YLateFeeSum.ToString();
                            HySourceDataTable.Rows.Add(a5);
                            HySourceDataTable.AcceptChanges();

                            StartTime = "";
                            EndTime = "";
                            StartDegrees = "";
                            EndDegrees = "";
                            SyDosage = "";
                            LateFeeSum = 0;
                            YLateFeeSum = 0;
                        }
                    }
                    break;

                default:
                    // Every detail row is printed as its own line from its own readings and dates.
                    // StartTime is set here but the memo does not read it.
                    if (StartTime == "") {
                        StartTime = FeesStateDate;
                    }
                    EndTime = FeesEndDate;
                    LateFeeSum = YingAmount;
                    YLateFeeSum = SurAmount;
                    DataRow a6 = HySourceDataTable.NewRow();
                    Memo = costName;
                    if (TempMeterNo != "") {
                        Memo = Memo + ";起数:" + (StartDegree);
                        Memo = Memo + ";止数:" + (EndDegree);
                        Memo = Memo + ";用量:" + (Dosage);
                        Memo = Memo + ";单价:" + Price;
                    }
                    else {
                        Memo = Memo + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString();
                    }
                    if (LateFeeSum.ToString() != "0") {
                        Memo = Memo + ";滞纳金:" + Convert.ToString(LateFeeSum);
                    }
                    a6["zy"] = (Memo);
                    a6["je"] = YLateFeeSum.ToString();
                    HySourceDataTable.Rows.Add(a6);
                    HySourceDataTable.AcceptChanges();
                    break;
            }
            counterCount++;
            #endregion
        }


        // Every value needed from the detail rows is now in HySourceDataTable.
        tempReceiptsDetail.Dispose();

        int RecordCount = 0;
        // This is the page count at five lines per page, rounded up. For example, 12 lines give
        // 12/5 = 2 with a remainder, so 3 pages. With no lines there are no pages and nothing is
        // inserted, although the earlier delete has already run.
        if ((HySourceDataTable.Rows.Count % 5) == 0) {
            RecordCount = (HySourceDataTable.Rows.Count / 5);
        }
        else {
            RecordCount = (HySourceDataTable.Rows.Count / 5) + 1;
        }

        // Each page produces one XML ROW, one command string and one inserted record.
        for (int iCounter = 0; iCounter < RecordCount; iCounter ++) {

            StringBuilder strDataBuilder = new StringBuilder("");
            StringBuilder strCmdBuilder = new StringBuilder("");

            // begincounter is the exclusive end index of the page. With 12 lines, page 2 runs from
            // index 10 up to (2+1)*5 = 15, clamped to 12.
            int begincounter = (iCounter + 1) * 5;
            if (begincounter > HySourceDataTable.Rows.Count)
                begincounter = HySourceDataTable.Rows.Count;

            //add xml command
            strDataBuilder.Append("<ROW>");//<ROW>

            // The date parts come from the header's BillsDate and are the same on every page.
            strDataBuilder.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
            strDataBuilder.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
            strDataBuilder.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
            // SecurityElement.Escape replaces XML special characters so names and texts cannot
            // break the ROW markup.
            strDataBuilder.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")" + "</yqr>");

            int FmyCount = 0;

            // Slot numbers restart at 1 on every page, so the cells always run from zy1 to zy6.
            for (var iLoop = iCounter * 5; iLoop < begincounter; iLoop ++) {
                FmyCount = FmyCount + 1;


                // Every tag of the slot is first written empty, so a slot whose amount has fewer
                // digits still carries each digit tag. The filled tags follow after them.
                strXmlData = "zy" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "sw" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "w" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "q" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "b" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "s" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "y" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "j" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "f" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "zy" + FmyCount.ToString();
                strDataBuilder.Append("<" + strXmlData + ">" + System.Security.SecurityElement.Escape(HySourceDataTable.Rows[iLoop]["zy"].ToString()) + "</" + strXmlData + ">");

                // The amount string loses its decimal point and is written digit by digit from the
                // right, so it must carry exactly two decimals. For example, "123.45" becomes
                // "12345", giving f=5, j=4, y=3, s=2 and b=1. Digits past the eighth get no cell.
                char[] chrArr = HySourceDataTable.Rows[iLoop]["je"].ToString().Replace(".", "").ToCharArray();
               
                for (int i = chrArr.Length-1;i>=0 && chrArr.Length-1-i < WordXX.Length; i--)
                {
                    strXmlData = WordXX[ chrArr.Length-1-i ] + FmyCount.ToString();
                    strDataBuilder.Append("<" + strXmlData + ">" + chrArr[i].ToString() + "</" + strXmlData + ">");
                }

            }

            // Unused slots are padded up to 6, so even a full page of five lines writes an empty
            // slot 6.
            for (var iLoop = FmyCount + 1; iLoop <= 6; iLoop ++) {
                strXmlData = "zy" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "sw" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "w" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "q" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "b" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "s" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "y" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "j" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
                strXmlData = "f" + iLoop.ToString();
                strDataBuilder.Append("<" + strXmlData + "></" + strXmlData + ">");
            }

            // The grand total is all charges plus all late fees plus the carry-over. It is the
            // same on every page but printed only on the last one.
            TotalFinal = HySumSur + HySumYing + fPerSurplus;

            // A nonempty payment method from LoadChargeMode replaces the header's ChargeMode. The
            // result is shown in the bz note.
            string strLoadChargeMode = LoadChargeMode(AppGlobal.StrToLong(strReceID), LoginSQLConnStr);

            if (strLoadChargeMode != "")
                strChargeMode = strLoadChargeMode;

            // The numeric text of the total fills xxss and is also converted by GetNumCHN into the
            // capital-numeral text.
            string xxsPerSurplus = TotalFinal.ToString();


            string NumCHN = AppGlobal.GetNumCHN(xxsPerSurplus);
            // A leading "零" is added before the capital-numeral text is split into cells.
            // Characters are mapped right to left, so the last character lands in dxf and the
            // first in the highest cell used. Characters past the eighth get no cell.
            NumCHN = "零" + NumCHN;
            char[] dxsPerSurplus ;
            dxsPerSurplus = NumCHN.ToCharArray();

            // The total and its capital-numeral cells go only on the last page, which is also the
            // only page when there is one. Earlier pages get empty elements with the same names.
            if (RecordCount == 1)
            {
                //add xml command

                strDataBuilder.Append("<xxss>" + xxsPerSurplus + "</xxss>");

                // tcount is reused as the character index here; the detail row count is no longer
                // needed.
                for (tcount = dxsPerSurplus.Length - 1; tcount >= 0 && dxsPerSurplus.Length - 1 - tcount < WordDX.Length; tcount--)
                {
                    strDataBuilder.Append("<" + WordDX[ dxsPerSurplus.Length-1-tcount ] + ">" + dxsPerSurplus[tcount].ToString() + "</" + WordDX[ dxsPerSurplus.Length-1-tcount ] + ">");
                }
            }
            else
            {
                if ((iCounter+1)== RecordCount) {
                    //add xml command
                    strDataBuilder.Append("<xxss>" + xxsPerSurplus + "</xxss>");
                    for (tcount = dxsPerSurplus.Length - 1; tcount >= 0 && dxsPerSurplus.Length - 1 - tcount < WordDX.Length; tcount--)
                    {
                        strDataBuilder.Append("<" + WordDX[dxsPerSurplus.Length-1-tcount ] + ">" + dxsPerSurplus[tcount].ToString() + "</" + WordDX[ dxsPerSurplus.Length-1-tcount ] + ">");
                    }
                } else {
                    // On pages before the last, the total cells are written empty so every page
                    // has the same elements.
                    strDataBuilder.Append("<xxss></xxss>");
                    strDataBuilder.Append("<dxf></dxf>");
                    strDataBuilder.Append("<dxj></dxj>");
                    strDataBuilder.Append("<dxy></dxy>");
                    strDataBuilder.Append("<dxs></dxs>");

                    strDataBuilder.Append("<dxb></dxb>");
                    strDataBuilder.Append("<dxq></dxq>");
                    strDataBuilder.Append("<dxw></dxw>");
                    strDataBuilder.Append("<dxsw></dxsw>");
                }
            }

            // The note lists the offset amount, carry-over, remaining balance and payment method,
            // and is repeated on every page. "(作废)" is added when the header's IsDelete is 1.
            Memo = "本次冲抵金额:" + fOffsetAmount.ToString();
            Memo = Memo + ";本次结转:" + fPerSurplus.ToString();
            Memo = Memo + ";本次结转余额:" + fSurplusAmount.ToString();
            Memo = Memo + ";收款方式:" + strChargeMode;
            if (IsDelete == 1)
            {

                Memo = Memo + "(作废)";

            }

            strDataBuilder.Append("<bz>" + Memo + "</bz>");
            // The payee shown is the header's UserName, not the login user.
            strDataBuilder.Append("<skr>" + strUserName + "</skr>");
            strDataBuilder.Append("</ROW>");
            //add NotPrintCell.     2,2     4, 2   4,20    4,23   4,26   5, 2   5,19    6,19    6,20    6,21    6,22    6,23    6,24    6,25    6,26    12, 2     12, 6     12, 8     12,10     12,12     12,14     12,16     12,18     12,20    12,21    14, 2     14, 7    14 ,14    14 ,19
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 2+(16* $RowNum$)),2</COMMAND>");

            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),2</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),20</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),23</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),26</COMMAND>");

            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(16* $RowNum$)),2</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(16* $RowNum$)),19</COMMAND>");

            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),19</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),20</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),21</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),22</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),23</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),24</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),25</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(16* $RowNum$)),26</COMMAND>");

            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$)),2</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),6</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),8</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),10</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),12</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),14</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),16</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),18</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),20</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(16* $RowNum$ )),21</COMMAND>");

            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 14+(16* $RowNum$ )),2</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 14+(16* $RowNum$ )),7</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 14+(16* $RowNum$ )),14</COMMAND>");
            strCmdBuilder.Append("<COMMAND>AddNotPrintCell ( 14+(16* $RowNum$ )),19</COMMAND>");

            // One record is written per page. Its UserCode is the login user, the same key the
            // delete at the top uses, and PrintTimes is set to 1 for each page.
            TbReportReceipt tempReport = new TbReportReceipt();
            tempReport.CommID = AppGlobal.StrToInt(LoginCommID);
            tempReport.RepID = 0;
            tempReport.PrintDate = strBillsDate;
            tempReport.CustID = AppGlobal.StrToLong(strCustID);
            tempReport.RoomID = AppGlobal.StrToLong(strRoomID);
            tempReport.PrintTimes = 1;
            tempReport.UserCode = LoginUserCode;
            tempReport.BillsSign = strBillsSign;
            tempReport.Rowdata = strDataBuilder.ToString();
            tempReport.CommandData = strCmdBuilder.ToString();

            // The record is passed by ref, so values set by the insert can come back in
            // tempReport.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tempReport);

        }

        #endregion

        #endregion
    }

    #endregion

    }
}
