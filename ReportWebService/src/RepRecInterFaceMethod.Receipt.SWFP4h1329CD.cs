/*
 * Builds the printable layout of one receipt of type "1" (charge receipt) or "3"
 * (reservation-deposit receipt) and stores it page by page as report rows. It reads the receipt
 * header, calls Report_Receipt_Base_DeleteMain for the community and login user, and then turns
 * each fee detail line into a summary text and an amount. When combining is requested, consecutive
 * lines that share cost, customer, room, meter, incident, contract and standard amount, and whose
 * periods join, are merged into one line. The lines are cut into pages of four, and each page
 * becomes one ROW markup string with date, payer, room, per-line text and per-digit amount tags.
 * Only the final page carries the receipt total, and each page string is inserted as its own
 * report record.
 */
using System;
using System.Text;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// strReceID picks the receipt and strReceiptType picks which header table is read. When
        /// strIsComb is "1", joinable detail lines are merged. The login values are used for the
        /// community name, the region code, the deletion of earlier report rows and the UserCode of
        /// each inserted row.
        /// </summary>
        public void CreReceiptPrint_SWFP4h1329CD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt id ends the call before anything is deleted or inserted.
            if (strReceID == "" || strReceID == "0") { return; }
            string ReceMemo = ""; //备注
            string BillsSign = ""; //收据票号
            string InvoiceBill = ""; //普通发票票号
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";

            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";


            string CustName = "";
            string RoomSign = "";
            string AuditUserName = "";
            decimal PerSurplus = 0; //本次找零
            string RenderCustName = "";
            decimal SurplusAmount = 0; //本次结转余额
            decimal PrecAmount = 0; //预收金额
            int IsDelete = 0;
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";

            decimal AllSumChargeAmount = 0; //本次收费合计
            decimal AllSumAmount = 0; //本次合计金额
            decimal AllSumLateFeeAmount = 0; //本次滞纳金合计
            decimal SZ_SumAmount = 0;
            decimal SZ_SumPrecAmount = 0;

            decimal SumToucheAmount = 0;
            decimal SumChargeAmount = 0;
            decimal SumLateFeeAmount = 0;

            decimal SumAmount = 0;

            // Tag prefixes for the digits of each line amount, read from the last character
            // leftwards. "f" takes the last character, "j" the one before it, and so on. Nine
            // entries means a line amount's text without its decimal point may hold at most nine
            // characters; a longer text would index past the array and throw
            // IndexOutOfRangeException.
            string[] WeiMoneySZ = new string[] { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            // Tags for the digits of the receipt total, used the same way as WeiMoneySZ and with
            // the same nine-character limit.
            string[] WMoney = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };


            string strMsg = "";

            string Mycorp = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string LoginAreaCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string BillsDateStr = "";

            // ReceID and CommID are the numeric forms used for every later query and for the
            // inserted report rows.
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            long UseRepID = 0; //如果使用结转金额 记录是那张发票使用的余额	

            int _RowIndex = 0;
            string CostName = "";	//费用项目
            string FeesDueDate = "";	//应收年月
            string FeesStateDate = "";	//开始日期
            string FeesEndDate = "";	//结束日期

            long CostID = 0;
            long CustID_ = 0;
            long RoomID_ = 0;
            long IncidentID = 0;
            long LeaseContID = 0;
            long ContID = 0;

            long CostID_ = 0;
            long CustID_2_ = 0;
            long RoomID_2_ = 0;
            long HandID_2_ = 0;
            long IncidentID_2_ = 0;
            long LeaseContID_2_ = 0;
            long ContID_2_ = 0;

            long PrevCostID = 0;
            long PrevCustID = 0;
            long PrevRoomID = 0;

            decimal PerStanAmount = 0;
            decimal PerStanAmount_ = 0;
            string MeterSign = "";
            string MeterSign_ = "";
            string StanMemo = "";

            string FeesStateDate_ = "";
            string FeesEndDate_ = "";
            string ZYFeesStateDate = "";
            string ZYFeesEndDate = "";

            long HandID = 0;
            string FeesMemo = "";

            decimal DueAmount = 0;	//欠费金额
            decimal ChargeAmount = 0;	//收费
            decimal LateFeeAmount = 0;	//滞纳金
            decimal PaidAmount = 0;

            string ZYStanMemo = "";
            string ZLStartDegree = "";
            string ZLEndDegree = "";
            string ZLDosage = "";
            string HelpPrice = "";

            string ZLStartDegree_ = "";
            string ZLEndDegree_ = "";
            string ZLDosage_ = "";
            string HelpPrice_ = "";

            string ZAFeesStateDate = "";
            string ZAFeesEndDate = "";
            string ZAStartDegree = "";
            string ZAEndDegree = "";
            string ZADosage = "";

            DataTable oldDT = null;
            DataTable newDT = null;

            if (strReceiptType == "1")//收费收据
            {
                DBComTables.Charges.TbHSPRFeesReceipts oldTable = new DBComTables.Charges.TbHSPRFeesReceipts();
                oldTable.ReceID = ReceID;
                oldDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref oldTable);
            }
            else if (strReceiptType == "3")  //预约金 收据
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts oldTable = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                oldTable.ReceID = ReceID;
                oldDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref oldTable);
            }
            // oldDT stays null when strReceiptType is neither "1" nor "3", and no header fields
            // are read.
            if (oldDT != null && oldDT.Rows.Count > 0)
            {
                // Only the first matching header row is read; any further rows are ignored.
                DataRow oldDR = oldDT.Rows[0];
                ReceMemo = oldDR["ReceMemo"].ToString();
                BillsSign = oldDR["BillsSign"].ToString();
                InvoiceBill = oldDR["InvoiceBill"].ToString();
                CustID = oldDR["CustID"].ToString();
                RoomID = oldDR["RoomID"].ToString();
                ChargeMode = oldDR["ChargeMode"].ToString();
                UserCode = oldDR["UserCode"].ToString();
                UserName = oldDR["UserName"].ToString();
                BillsDate = oldDR["BillsDate"].ToString();
                PrintTimes = oldDR["PrintTimes"].ToString();

                CustName = oldDR["CustName"].ToString();
                RoomSign = oldDR["RoomSign"].ToString();
                AuditUserName = oldDR["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(oldDR["PerSurplus"].ToString());
                RenderCustName = oldDR["RenderCustName"].ToString();

                if (RenderCustName == "") RenderCustName = CustName;

                SurplusAmount = AppGlobal.StrToDec(oldDR["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(oldDR["UseRepID"].ToString());

                PrecAmount = AppGlobal.StrToDec(oldDR["PrecAmount"].ToString());

                // Calls LoadOldSumPrecAmount once. A non-zero sum replaces PrecAmount; a zero
                // result keeps the value read from the row.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);
                // For example, a row value of 50 with a loaded sum of 80 gives PrecAmount 80,
                // while a loaded sum of 0 leaves it at 50.
                if (OldSumPrecAmount != 0)
                {
                    PrecAmount = OldSumPrecAmount;
                }
                IsDelete = AppGlobal.StrToInt(oldDR["IsDelete"].ToString());
                BillBankName = oldDR["BillBankName"].ToString();
                BankAccount = oldDR["BankAccount"].ToString();
                ReferReason = oldDR["ReferReason"].ToString();

                BillsDateStr = AppGlobal.StrToDate(oldDR["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (UserCode == "") UserCode = LoginUserCode;

            // The header table is released once its fields have been copied into locals; nothing
            // below reads oldDT again.
            if (oldDT != null) { oldDT.Dispose(); }

            //先删除当前已经打印的单据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            // Working list of printed lines. "zy" holds the summary text and "je" the amount as
            // text, with one row per printed line after any merging.
            newDT = new DataTable();
            newDT.Columns.Add("zy", typeof(string));
            newDT.Columns.Add("je", typeof(string));

            string SQLEx = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            // The detail lines are compared with their successor in the order this call returns
            // them, so that order decides which lines can merge.
            DataTable newDT2 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));
            // The run accumulators are cleared before the loop. Each emitted merged line clears
            // them again so the next run starts empty.
            ZAFeesStateDate = "";
            ZAFeesEndDate = "";
            SumLateFeeAmount = 0;
            SumChargeAmount = 0;
            // RowsCSID is the line count, and HidRowsCSID is the look-ahead index of the line that
            // follows the current one.
            int RowsCSID = newDT2.Rows.Count;
            int HidRowsCSID = 0;

            string strzy = "";
            foreach (DataRow dr1 in newDT2.Rows)
            {
                CostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                CustID_ = AppGlobal.StrToLong(dr1["CustID"].ToString());
                RoomID_ = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                IncidentID = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                LeaseContID = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                ContID = AppGlobal.StrToLong(dr1["ContID"].ToString());
                PerStanAmount = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                StanMemo = dr1["StanMemo"].ToString();
                MeterSign = dr1["MeterSign"].ToString();
                HandID = AppGlobal.StrToLong(dr1["HandID"].ToString());
                FeesMemo = dr1["FeesMemo"].ToString();
                CostName = dr1["CostName"].ToString();
                FeesDueDate = dr1["FeesDueDate"].ToString();
                // The start and end dates come back as strings. An empty string means no period,
                // which suppresses the date-range text further down.
                FeesStateDate = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());
                RoomSign = dr1["RoomSign"].ToString();

                if (FeesDueDate != "") ZYStanMemo = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");

                DueAmount = AppGlobal.StrToDec(dr1["DueAmount"].ToString());
                ChargeAmount = AppGlobal.StrToDec(dr1["ChargeAmount"].ToString());
                LateFeeAmount = AppGlobal.StrToDec(dr1["LateFeeAmount"].ToString());

                // The receipt-wide totals add every detail line exactly once, whether or not the
                // line is later merged, so merging never changes the total.
                AllSumChargeAmount += ChargeAmount;
                AllSumLateFeeAmount += LateFeeAmount;
                // Each printed amount includes the late fee. For example, a charge of 100 with a
                // late fee of 5 prints 105, and the 5 is also named in the text.
                PaidAmount = ChargeAmount + LateFeeAmount;

                // These are the meter readings, usage and unit price stored under named keys in
                // the StanMemo text. They are printed only when the line has a MeterSign.
                ZLStartDegree = AppGlobal.GetStanMemoValue(dr1["StanMemo"].ToString(), "StartDegree");
                ZLEndDegree = AppGlobal.GetStanMemoValue(dr1["StanMemo"].ToString(), "EndDegree");
                ZLDosage = AppGlobal.GetStanMemoValue(dr1["StanMemo"].ToString(), "Dosage");
                HelpPrice = AppGlobal.GetStanMemoValue(dr1["StanMemo"].ToString(), "Price");

                // Any strIsComb value other than "1" takes the branch at the bottom of the loop,
                // which prints every detail line on its own.
                if (strIsComb == "1")
                {
                    // For three lines, the look-ahead index is 1, then 2, then reaches 3 and is
                    // reset to 0 on the last line.
                    HidRowsCSID = HidRowsCSID + 1;
                    if (!(HidRowsCSID < RowsCSID)) HidRowsCSID = 0;

                    // A single-line receipt has no neighbour to compare against, so it is printed
                    // directly using its charge plus late fee as its amount.
                    if (RowsCSID == 1)
                    {
                        // Unlike the other branches, this one appends the date range without
                        // parentheses.
                        DataRow dr = newDT.NewRow();

                        strzy = CostName;
                        if (MeterSign != "")
                        {
                            strzy = strzy + "起数:" + ZLStartDegree;
                            strzy = strzy + ";止数:" + ZLEndDegree;
                            strzy = strzy + ";用量:" + ZLDosage;
                            strzy = strzy + ";单价:" + HelpPrice;
                        }
                        else
                        {
                            if (FeesStateDate != "" && FeesEndDate != "")
                            {
                                strzy = strzy + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString();
                            }
                        }

                        // The test compares the decimal's text with "0", so only a late fee whose
                        // text is exactly "0" leaves out the late-fee note.
                        if (LateFeeAmount.ToString() != "0") strzy = strzy + "滞纳金:" + LateFeeAmount.ToString();
                        dr["zy"] = strzy;
                        dr["je"] = PaidAmount.ToString();

                        newDT.Rows.Add(dr);
                        newDT.AcceptChanges();
                    }
                    else
                    {
                        // HidRowsCSID was advanced before this lookup, so this reads the next line
                        // in newDT2, not the current one. On the last line it has wrapped to 0 so a
                        // row can be read, but the last line always closes its run.
                        DataRow dr_ = newDT2.Rows[HidRowsCSID];
                        CostID_ = AppGlobal.StrToLong(dr_["CostID"].ToString());
                        CustID_2_ = AppGlobal.StrToLong(dr_["CustID"].ToString());
                        RoomID_2_ = AppGlobal.StrToLong(dr_["RoomID"].ToString());
                        HandID_2_ = AppGlobal.StrToLong(dr_["HandID"].ToString());
                        IncidentID_2_ = AppGlobal.StrToLong(dr_["IncidentID"].ToString());
                        LeaseContID_2_ = AppGlobal.StrToLong(dr_["LeaseContID"].ToString());
                        ContID_2_ = AppGlobal.StrToLong(dr_["ContID"].ToString());
                        PerStanAmount_ = AppGlobal.StrToDec(dr_["PerStanAmount"].ToString());
                        MeterSign_ = dr_["MeterSign"].ToString();
                        FeesStateDate_ = AppGlobal.StrDateToDate(dr_["FeesStateDate"].ToString());
                        FeesEndDate_ = AppGlobal.StrDateToDate(dr_["FeesEndDate"].ToString());

                        ZLStartDegree_ = AppGlobal.GetStanMemoValue(dr_["StanMemo"].ToString(), "StartDegree");
                        ZLEndDegree_ = AppGlobal.GetStanMemoValue(dr_["StanMemo"].ToString(), "EndDegree");
                        ZLDosage_ = AppGlobal.GetStanMemoValue(dr_["StanMemo"].ToString(), "Dosage");
                        HelpPrice_ = AppGlobal.GetStanMemoValue(dr_["StanMemo"].ToString(), "Price");

                        //如果两笔数据是同一表具同一条件类型只是时间为衔接的合并数据
                        if (CostID_ == CostID && CustID_2_ == CustID_ && RoomID_2_ == RoomID_
                            && HandID_2_ == HandID
                            && MeterSign_ == MeterSign
                            && IncidentID_2_ == IncidentID
                            && LeaseContID_2_ == LeaseContID
                            && ContID_2_ == ContID
                            && PerStanAmount_ == PerStanAmount)
                        {
                            // A run continues only when the next line starts on the current line's
                            // end date or the day after it. For example, a line ending on day D
                            // joins a successor starting on D or D+1. When HidRowsCSID is 0, the
                            // current line is the last one and the run is closed in the else
                            // branch instead.
                            if (HidRowsCSID != 0 && ((AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(FeesStateDate_))
                                || (AppGlobal.StrToDate(FeesEndDate) == AppGlobal.StrToDate(FeesStateDate_))))
                            {
                                // The run keeps the first line's start date and start reading and
                                // takes the latest end date and end reading. It also adds up usage
                                // and late fees without printing anything yet.
                                if (ZAFeesStateDate == "") ZAFeesStateDate = FeesStateDate;
                                ZAFeesEndDate = FeesEndDate;
                                SumLateFeeAmount += LateFeeAmount;

                                if (ZAStartDegree == "") ZAStartDegree = ZLStartDegree;
                                ZAEndDegree = ZLEndDegree;
                                ZADosage = (AppGlobal.StrToDec(ZADosage) + AppGlobal.StrToDec(ZLDosage)).ToString();
                                // If the current and next lines start on the same date, the
                                // running charge is cleared before this line's amount is added, so
                                // earlier amounts in the run are dropped.
                                if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(FeesStateDate_))
                                {
                                    SumChargeAmount = 0;
                                }
                                // Worked example: three joinable lines of 100 each give 100 after
                                // the first line and 200 after the second. The third line, being
                                // last, closes the run with 300.
                                SumChargeAmount = SumChargeAmount + PaidAmount;
                            }
                            else
                            {
                                // The next line matches on every key but its period does not join,
                                // or this is the last line, so this line closes the run. It folds
                                // its own values in and prints one line covering the whole run.
                                if (ZAFeesStateDate == "") ZAFeesStateDate = FeesStateDate;
                                ZAFeesEndDate = FeesEndDate;

                                if (ZAStartDegree == "") ZAStartDegree = ZLStartDegree;
                                ZAEndDegree = ZLEndDegree;
                                ZADosage = (AppGlobal.StrToDec(ZADosage) + AppGlobal.StrToDec(ZLDosage)).ToString();

                                // Both sum branches add this line's amounts to whatever the run
                                // already holds. The zero check only decides between adding to the
                                // sum and starting it.
                                if (SumLateFeeAmount != 0)
                                {
                                    SumLateFeeAmount = SumLateFeeAmount + LateFeeAmount;
                                }
                                else
                                {
                                    SumLateFeeAmount = LateFeeAmount;
                                }
                                if (SumChargeAmount != 0)
                                {
                                    if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(FeesStateDate_))
                                    {
                                        SumChargeAmount = 0;
                                    }
                                    SumChargeAmount = SumChargeAmount + PaidAmount;
                                }
                                else
                                {
                                    SumChargeAmount = PaidAmount;
                                }

                                DataRow dr = newDT.NewRow();

                                strzy = CostName;
                                if (MeterSign != "")
                                {
                                    strzy = strzy + "起数:" + ZAStartDegree;
                                    strzy = strzy + ";止数:" + ZAEndDegree;
                                    strzy = strzy + ";用量:" + ZADosage;
                                    // The unit price comes from the closing line's StanMemo, while
                                    // the readings and usage span the whole run.
                                    strzy = strzy + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                                }
                                else
                                {
                                    if (ZAFeesStateDate != "" && ZAFeesEndDate != "")
                                    {
                                        strzy = strzy + "(" + AppGlobal.StrToDate(ZAFeesStateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(ZAFeesEndDate).ToShortDateString() + ")";
                                    }
                                }

                                if (SumLateFeeAmount.ToString() != "0") strzy = strzy + "滞纳金:" + SumLateFeeAmount.ToString();
                                dr["zy"] = strzy;
                                dr["je"] = SumChargeAmount.ToString();

                                newDT.Rows.Add(dr);
                                newDT.AcceptChanges();

                                // All run state is cleared so the next line starts a fresh run.
                                // The ZA reading fields are reset here and not before the loop.
                                ZAFeesStateDate = "";
                                ZAFeesEndDate = "";
                                ZAStartDegree = "";
                                ZAEndDegree = "";
                                ZADosage = "";
                                SumLateFeeAmount = 0;
                                SumChargeAmount = 0;
                            }
                        }
                        else  //不同数据
                        {
                            // The next line differs in at least one key, so the run ends with this
                            // line. Its amounts are folded in, the run is printed and the state is
                            // cleared.
                            if (ZAFeesStateDate == "") ZAFeesStateDate = FeesStateDate;
                            ZAFeesEndDate = FeesEndDate;
                            SumLateFeeAmount += LateFeeAmount;
                            SumChargeAmount += PaidAmount;

                            if (ZAStartDegree == "") ZAStartDegree = ZLStartDegree;
                            ZAEndDegree = ZLEndDegree;
                            ZADosage = (AppGlobal.StrToDec(ZADosage) + AppGlobal.StrToDec(ZLDosage)).ToString();

                            DataRow dr = newDT.NewRow();

                            strzy = CostName;
                            if (MeterSign != "")
                            {
                                strzy = strzy + "起数:" + ZAStartDegree;
                                strzy = strzy + ";止数:" + ZAEndDegree;
                                strzy = strzy + ";用量:" + ZADosage;
                                strzy = strzy + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            else
                            {
                                if (ZAFeesStateDate != "" && ZAFeesEndDate != "")
                                {
                                    strzy = strzy + "(" + AppGlobal.StrToDate(ZAFeesStateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(ZAFeesEndDate).ToShortDateString() + ")";
                                }
                            }
                            if (SumLateFeeAmount.ToString() != "0") strzy = strzy + "滞纳金:" + SumLateFeeAmount.ToString();
                            dr["zy"] = strzy;
                            dr["je"] = SumChargeAmount.ToString();

                            newDT.Rows.Add(dr);
                            newDT.AcceptChanges();

                            ZAFeesStateDate = "";
                            ZAFeesEndDate = "";
                            ZAStartDegree = "";
                            ZAEndDegree = "";
                            ZADosage = "";
                            SumLateFeeAmount = 0;
                            SumChargeAmount = 0;
                        }

                        // After each combined-mode line the look-ahead keys and dates are cleared,
                        // and the next iteration reads them again from its own successor.
                        PrevCostID = CostID;
                        PrevCustID = CustID_;
                        PrevRoomID = RoomID_;
                        ZYFeesStateDate = FeesStateDate;
                        ZYFeesEndDate = FeesEndDate;
                        CostID_ = 0;
                        CustID_2_ = 0;
                        RoomID_2_ = 0;
                        FeesStateDate_ = "";
                        FeesEndDate_ = "";
                    }
                }
                else
                {
                    // In the uncombined mode each detail line prints on its own, with its own
                    // charge plus late fee as the amount and its own StanMemo values.
                    if (ZAFeesStateDate == "") ZAFeesStateDate = FeesStateDate;
                    ZAFeesEndDate = FeesEndDate;
                    SumLateFeeAmount = LateFeeAmount;
                    SumChargeAmount = PaidAmount;

                    DataRow dr = newDT.NewRow();
                    strzy = CostName;

                    if (MeterSign != "")
                    {
                        strzy = strzy + "起数:" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                        strzy = strzy + ";止数:" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                        strzy = strzy + ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                        strzy = strzy + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                    }
                    else
                    {
                        if (FeesStateDate != "" && FeesEndDate != "")
                        {
                            strzy = strzy + "(" + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString() + ")";
                        }
                    }

                    if (LateFeeAmount.ToString() != "0") strzy = strzy + "滞纳金:" + LateFeeAmount.ToString();
                    dr["zy"] = strzy;
                    dr["je"] = SumChargeAmount.ToString();

                    newDT.Rows.Add(dr);
                    newDT.AcceptChanges();
                }
                _RowIndex = _RowIndex + 1;

            }
            newDT2.Dispose();

            // The page count is the line count divided by four and rounded up, so 9 lines give 3
            // pages and 8 lines give 2. With no lines there are no pages, and nothing is inserted
            // after the earlier deletion.
            int chaArr = 0;
            if ((newDT.Rows.Count % 4) == 0)
            {
                chaArr = newDT.Rows.Count / 4;
            }
            else
            {
                chaArr = (newDT.Rows.Count / 4) + 1;
            }

            // Each pass builds one page's ROW string and inserts one report record. The offset
            // sum, totals and memo are recomputed on every pass.
            for (int j = 0; j < chaArr; j++)
            {
                StringBuilder commandString = new StringBuilder("");
                StringBuilder commandData_ = new StringBuilder("");

                // The page covers lines j*4 up to upperLimit, capped at the row count. For
                // example, page 2 of 9 lines covers indexes 4 to 7 and page 3 covers only index 8.
                int upperLimit = (j + 1) * 4;
                if (upperLimit > newDT.Rows.Count) upperLimit = newDT.Rows.Count;

                commandString.Append("<ROW>");
                // The year, month and day come from the header's BillsDate, and every page repeats
                // them.
                commandString.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
                commandString.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
                commandString.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");
                // SecurityElement.Escape replaces &, <, >, quotes and apostrophes, so names with
                // those characters cannot break the markup.
                commandString.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "</yqr>");
                commandString.Append("<fwbh>" + System.Security.SecurityElement.Escape(RoomSign) + "</fwbh>");

                // ii is the line slot on the page, from 1 to 4, and it is appended to every tag
                // name of that slot.
                int ii = 0;
                for (int i = j * 4; i < upperLimit; i++)
                {
                    ii = ii + 1;
                    strMsg = "zy" + ii.ToString();
                    // Each slot first gets empty zy, w, q, b, s, y, j and f tags. The filled zy
                    // tag and the digit tags are appended after them, so the string holds both
                    // forms.
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "w" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "q" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "b" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "s" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "y" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "j" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "f" + ii.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");

                    strMsg = "zy" + ii.ToString();
                    commandString.Append("<" + strMsg + ">" + System.Security.SecurityElement.Escape(newDT.Rows[i]["zy"].ToString()) + "</" + strMsg + ">");

                    // The amount text loses its decimal point and is split into characters, right
                    // to left. For example, "123.45" becomes "12345", which gives f=5, j=4, y=3,
                    // s=2 and b=1 for that slot.
                    char[] caa1 = newDT.Rows[i]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int k = caa1.Length - 1; k >= 0; k--)
                    {
                        strMsg = WeiMoneySZ[caa1.Length - 1 - k] + ii.ToString();
                        commandString.Append("<" + strMsg + ">" + caa1[k].ToString() + "</" + strMsg + ">");
                    }
                }

                // The empty slots after the last filled one, up to slot 5, get empty tags, so
                // every page names five slots. A full page of four lines still leaves slot 5
                // empty.
                for (int i = ii + 1; i <= 5; i++)
                {
                    strMsg = "zy" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "w" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "q" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "b" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "s" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "y" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "j" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                    strMsg = "f" + i.ToString();
                    commandString.Append("<" + strMsg + "></" + strMsg + ">");
                }



                // This sums OffsetAmount over the receipt's offset detail rows with IsDelete 0.
                // The result is the offset figure shown in the memo.
                SQLEx = " and ReceID = " + ReceID + " and IsDelete = 0 ";
                DBComTables.Charges.TbHSPROffsetPreDetail PreDelTable_ = new DBComTables.Charges.TbHSPROffsetPreDetail();
                PreDelTable_.SQLEx = SQLEx;
                DataTable PreDelDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref PreDelTable_);
                SumToucheAmount = 0;
                if (PreDelDT.Rows.Count > 0)
                {
                    for (int ss = 0; ss < PreDelDT.Rows.Count; ss++)
                    {
                        SumToucheAmount += AppGlobal.StrToDec(PreDelDT.Rows[ss]["OffsetAmount"].ToString());
                    }
                }
                PreDelDT.Dispose();


                // The printed total is charges plus late fees plus the change carried forward. For
                // example, 300.00 + 5.00 + 0.50 gives 305.50.
                AllSumAmount = AllSumChargeAmount + AllSumLateFeeAmount + PerSurplus;
                SumAmount = AllSumChargeAmount + AllSumLateFeeAmount;
                SZ_SumPrecAmount = PrecAmount - SumToucheAmount;
                SZ_SumAmount = SurplusAmount - PerSurplus;

                // A non-empty charge mode loaded for the receipt replaces the one read from the
                // header.
                string LoadChargeMode_ = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (LoadChargeMode_ != "") ChargeMode = LoadChargeMode_;

                // The total's digits are split like line amounts. For example, 305.50 becomes
                // "30550", giving xxf=0, xxj=5, xxy=5, xxs=0 and xxb=3.
                string ssstr = AllSumAmount.ToString().Replace(".", "");
                char[] ss_int;
                ss_int = ssstr.ToCharArray();

                // The total and its digits go only on the final page. A single page is its own
                // final page.
                if (chaArr == 1)
                {
                    commandString.Append("<dxss>" + AllSumAmount.ToString() + "</dxss>");
                    for (int i = ss_int.Length - 1; i >= 0; i--)
                    {
                        commandString.Append("<" + WMoney[ss_int.Length - 1 - i] + ">" + ss_int[i].ToString() + "</" + WMoney[ss_int.Length - 1 - i] + ">");
                    }
                }
                else
                {
                    if (j + 1 == chaArr)
                    {
                        commandString.Append("<dxss>" + AllSumAmount.ToString() + "</dxss>");
                        for (int i = ss_int.Length - 1; i >= 0; i--)
                        {
                            commandString.Append("<" + WMoney[ss_int.Length - 1 - i] + ">" + ss_int[i].ToString() + "</" + WMoney[ss_int.Length - 1 - i] + ">");
                        }
                    }
                    else
                    {
                        // Earlier pages get an empty total tag and empty digit tags, xxf through
                        // xxsw.
                        commandString.Append("<dxss></dxss>");
                        commandString.Append("<xxf></xxf>");
                        commandString.Append("<xxj></xxj>");
                        commandString.Append("<xxy></xxy>");
                        commandString.Append("<xxs></xxs>");
                        commandString.Append("<xxb></xxb>");
                        commandString.Append("<xxq></xxq>");
                        commandString.Append("<xxw></xxw>");
                        commandString.Append("<xxsw></xxsw>");
                    }
                }

                // The memo lists the offset sum, the change carried forward this time, the
                // carried-forward balance and the charge mode, with the labels written as they
                // appear in the code.
                FeesMemo = "本次冲抵金额:" + SumToucheAmount.ToString();
                FeesMemo = FeesMemo + ";本次结转:" + PerSurplus.ToString();
                FeesMemo = FeesMemo + ";本次结转余额:" + SurplusAmount.ToString();
                FeesMemo = FeesMemo + ";收款方式:" + ChargeMode;

                // A receipt with IsDelete 1 has its memo marked as void (作废).
                if (IsDelete == 1)
                {
                    FeesMemo += "(作废)";
                }

                // For CommID 121005 the memo tag is written empty.
                if (CommID != 121005)
                {
                    commandString.Append("<bz>" + FeesMemo + "</bz>");
                }
                else
                {
                    commandString.Append("<bz></bz>");
                }

                commandString.Append("<skr>" + UserName + "</skr>");
                // The receipt number and the invoice number are each prefixed with "NO.". An empty
                // number prints as "NO." alone.
                commandString.Append("<sjh>NO." + BillsSign + "</sjh>");
                commandString.Append("<fph>NO." + InvoiceBill + "</fph>");
                commandString.Append("</ROW>");

                // Every page is stored with RepID 0 and PrintTimes 1 under the login user, and
                // Rowdata holds that page's markup string.
                DBComTables.Charges.TbReportReceipt Model_ = new DBComTables.Charges.TbReportReceipt();
                Model_.CommID = CommID;
                Model_.RepID = 0;
                Model_.PrintDate = BillsDate;
                Model_.CustID = AppGlobal.StrToLong(CustID);
                Model_.RoomID = AppGlobal.StrToLong(RoomID);
                Model_.PrintTimes = 1;
                Model_.UserCode = LoginUserCode;
                Model_.BillsSign = BillsSign;
                Model_.Rowdata = commandString.ToString();
                Model_.CommandData = commandData_.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref Model_);

            }



        }






    }
}
