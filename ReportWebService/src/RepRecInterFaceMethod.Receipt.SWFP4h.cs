/*
 * Builds the printable pages for one charge receipt and stores them as report records. It reads
 * the receipt header from the fee or advance-fee receipt table. It then walks the receipt's fee
 * detail rows and turns them into summary lines, each with an amount: one line per row, or in
 * merge mode one line per run of matching rows whose periods follow on. The lines are split four
 * to a page, and each page becomes a markup row string (summary text, per-digit amount tags, the
 * grand total on the last page, a note) plus a fixed list of print commands.
 * Report_Receipt_Base_DeleteMain is called for the community and login user before any page is
 * inserted.
 */
using System;
using System.Data;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;
using System.Web;
using System.Text;

namespace ReportWebService
{
    /// <summary>
    /// 报表统一接口类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 收费收据打印《汕尾》
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字串</param>
        /// <param name="LoginCorpRegionCode">登陆区域编码</param>
        /// <param name="LoginCommID">登陆区域</param>
        /// <param name="LoginUserCode">登陆用户编码</param>
        /// <param name="strReceID">收费收据ID</param>
        /// <param name="strIsComb">是否合并(1：合并；0：非合并)</param>
        /// <param name="strReceiptType">收据类型(1：费用收据；3：预存费用冲抵TbHSPRAdvanceFeesReceipts)</param>
        public void CreReceiptPrint_SWFP4h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
                                                string LoginUserCode, string strReceID, string strRepType, string strIsComb,
                                                string strReceiptType)
        {

            // A blank or "0" receipt id ends the call before any query runs, so nothing is deleted
            // or inserted for it.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string ReceMemo = "";//摘要
            string BillsSign = "";//票据号
            string CustID = "";//客户ID
            string RoomID = "";//房间ID            
            string ChargeMode = "";//付款形式
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";//收费日期
            string PrintTimes = "";
            string CustName = "";//客户名称
            string RoomSign = "";//房间标识
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            string AuditUserName = "";//审核人
            string RenderCustName = "";//付款人

            // The charge and late-fee totals below grow across every detail row and later make up
            // the receipt total printed on the last page.
            decimal ChargeAmount = 0; //本次收费(收费金额)
            decimal LateFeeAmount = 0; //滞纳金额                        
            decimal PerSurplus = 0;//本次结转
            decimal TotalAmount = 0; //收款合计
            decimal SurplusAmount = 0;//结转余额
            decimal OldSurplusAmount = 0;
            decimal YJCDAmount = 0; //预存冲抵金额
            decimal PrecAmount = 0;//冲抵金额
            decimal AccruedAmount = 0; //本次应收金额
            decimal BalanceAmount = 0;

            // Digit slot names for a line amount, used from the amount's rightmost character
            // leftward: the last character goes to the first name, the one before it to the
            // second, and so on. With nine names, an amount may hold at most nine characters once
            // its point is removed, or the index runs past the array.
            string[] arrCArea = { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            // The receipt total is written twice, once under these names and once under arrCArea2,
            // with the same character at each position in both.
            string[] arrCAreaash = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };
            string[] arrCArea2 = { "xf", "xj", "xy", "xs", "xb", "xq", "xw", "xsw", "xbw" };

            string canshu = "";
            string CityName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string corp_regioncode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string PrintDate = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;//此单已打印的报表ID
            int IsDelete = 0;//是否作废 1：作废；0：未作废

            string CostName = "";
            string FeesDueDate = "";
            string FeesStateDate = "";
            string FeesEndDate = "";
            long lastCostID = 0;
            long lastCustID = 0;
            long lastRoomID = 0;
            long lastHandID = 0;
            long lastIncidentID = 0;
            long lastLeaseContID = 0;
            long lastContID = 0;
            string lastMeterSign = "";
            decimal lastPerStanAmount = 0;
            decimal lastChargeAmount = 0;
            decimal lastLateFeeAmount = 0;
            decimal lastCostAmount = 0;
            decimal curDueAmount = 0;
            string ChargeStartDate = "";
            string lastStanMemo = "";
            string Remark = "";
            string curFeesStateDate = "";
            string curFeesEndDate = "";
            long curCostID = 0;
            long curCustID = 0;
            long curRoomID = 0;
            long curHandID = 0;
            long curIncidentID = 0;
            long curLeaseContID = 0;
            long curContID = 0;
            decimal curPerStanAmount = 0;
            string curMeterSign = "";
            string prevFeesStateDate = "";
            string prevFeesEndDate = "";
            long prevCostID = 0;
            long prevCustID = 0;
            long prevRoomID = 0;
            string OldStateDate = "";
            string OldEndDate = "";
            decimal curLateFeeAmount2 = 0;
            decimal curCostAmount2 = 0;

            string lastStartDegree = "";
            string lastEndDegree = "";
            string lastDosage = "";
            string lastPrice = "";

            string curStartDegree = "";
            string curEndDegree = "";
            string curDosage = "";
            string curPrice = "";

            string curOldCreDate = "";
            string curOldEndDate2 = "";
            string curOldDosage = "";

            DataTable dtTmp = null;
            DataTable dt;

            // The receipt type picks the header table: "1" reads the fee receipt and "3" the
            // advance-fee receipt. Any other value leaves dtTmp null, so every header field keeps
            // its empty or zero default, while the detail lookup below still runs with that type.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts feesRecriptTable = new TbHSPRFeesReceipts();
                feesRecriptTable.ReceID = ReceID;
                // The filter gets a table object passed by reference with only ReceID set on it.
                dtTmp = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref feesRecriptTable);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts feesRecriptTable = new TbHSPRAdvanceFeesReceipts();
                feesRecriptTable.ReceID = ReceID;
                dtTmp = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref feesRecriptTable);
            }

            if (dtTmp != null && dtTmp.Rows.Count > 0)
            {
                // Only the first returned header row is read; any further rows are ignored.
                DataRow dr = dtTmp.Rows[0];
                ReceMemo = (dr["ReceMemo"].ToString());
                BillsSign = (dr["BillsSign"].ToString());
                CustID = (dr["CustID"].ToString());
                RoomID = (dr["RoomID"].ToString());
                ChargeMode = (dr["ChargeMode"].ToString());
                UserCode = (dr["UserCode"].ToString());
                UserName = (dr["UserName"].ToString());
                BillsDate = (dr["BillsDate"].ToString());
                PrintTimes = (dr["PrintTimes"].ToString());
                CustName = (dr["CustName"].ToString());
                RoomSign = (dr["RoomSign"].ToString());
                AuditUserName = (dr["AuditUserName"].ToString());
                PerSurplus = AppGlobal.StrToDec((dr["PerSurplus"].ToString()));

                RenderCustName = (dr["RenderCustName"].ToString());
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }
                SurplusAmount = AppGlobal.StrToDec((dr["SurplusAmount"].ToString()));
                UseRepID = AppGlobal.StrToLong((dr["UseRepID"].ToString()));
                PrecAmount = AppGlobal.StrToDec((dr["PrecAmount"].ToString()));
                // A nonzero sum from LoadOldSumPrecAmount replaces the header's PrecAmount; a zero
                // sum leaves the header value in place.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    PrecAmount = OldSumPrecAmount;
                }

                // A value of 1 here only adds the void marker to the page note further down.
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillBankName = (dr["BillBankName"].ToString());
                BankAccount = (dr["BankAccount"].ToString());
                ReferReason = (dr["ReferReason"].ToString());
                PrintDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            if (dtTmp != null) { dtTmp.Dispose(); }

            // Called with the community and login user before any page is built. If the detail
            // query returns no rows, this step still runs and no page is inserted after it.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            // Working list of printable lines: zy holds the summary text and je the amount as
            // text. Both columns are strings, so an amount keeps whatever decimal places its
            // source values carried.
            dt = new DataTable();
            dt.Columns.Add("zy", System.Type.GetType("System.String"));
            dt.Columns.Add("je", System.Type.GetType("System.String"));

            string strWhere = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            // Detail rows are used in the order this query returns them. Merge mode depends on
            // that order, because it only ever compares a row with the one right after it.
            DataTable dtfee = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            OldStateDate = "";
            OldEndDate = "";
            curLateFeeAmount2 = 0;
            curCostAmount2 = 0;

            int RowCount = dtfee.Rows.Count;
            int iRow = 0;
            string szZY = "";
            // Inside the loop, the last* variables hold the row being processed and the cur*
            // variables hold the row after it.
            foreach (DataRow drfee in dtfee.Rows)
            {
                lastCostID = AppGlobal.StrToLong(drfee["CostID"].ToString());
                lastCustID = AppGlobal.StrToLong(drfee["CustID"].ToString());
                lastRoomID = AppGlobal.StrToLong(drfee["RoomID"].ToString());
                lastIncidentID = AppGlobal.StrToLong(drfee["IncidentID"].ToString());
                lastLeaseContID = AppGlobal.StrToLong(drfee["LeaseContID"].ToString());
                lastContID = AppGlobal.StrToLong(drfee["ContID"].ToString());
                lastPerStanAmount = AppGlobal.StrToDec(drfee["PerStanAmount"].ToString());
                lastStanMemo = (drfee["StanMemo"].ToString());
                lastMeterSign = (drfee["MeterSign"].ToString());
                lastHandID = AppGlobal.StrToLong(drfee["HandID"].ToString());
                Remark = (drfee["FeesMemo"].ToString());
                CostName = (drfee["CostName"].ToString());
                FeesDueDate = (drfee["FeesDueDate"].ToString());
                FeesStateDate = AppGlobal.StrDateToDate(drfee["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(drfee["FeesEndDate"].ToString());
                // RoomSign is overwritten by each detail row, so the page header later shows the
                // room of the last detail row rather than the header's room sign.
                RoomSign = (drfee["RoomSign"].ToString());
                if (FeesDueDate != "")
                {
                    ChargeStartDate = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }
                curDueAmount = AppGlobal.StrToDec(drfee["DueAmount"].ToString());

                lastChargeAmount = AppGlobal.StrToDec(drfee["ChargeAmount"].ToString());
                lastLateFeeAmount = AppGlobal.StrToDec(drfee["LateFeeAmount"].ToString());
                // The totals are summed before the merge branches, so merging changes only how
                // lines are grouped and never the receipt total.
                ChargeAmount = ChargeAmount + lastChargeAmount;
                LateFeeAmount = LateFeeAmount + lastLateFeeAmount;
                // Each line's amount is charge plus late fee, e.g. 100.00 + 5.00 = 105.00.
                lastCostAmount = lastChargeAmount + lastLateFeeAmount;
                // Meter readings, usage and price are pulled out of the StanMemo text by key. They
                // only appear in a summary when the row has a MeterSign.
                lastStartDegree = AppGlobal.GetStanMemoValue(drfee["StanMemo"].ToString(), "StartDegree");
                lastEndDegree = AppGlobal.GetStanMemoValue(drfee["StanMemo"].ToString(), "EndDegree");
                lastDosage = AppGlobal.GetStanMemoValue(drfee["StanMemo"].ToString(), "Dosage");
                lastPrice = AppGlobal.GetStanMemoValue(drfee["StanMemo"].ToString(), "Price");

                #region

                // Any value other than "1", including an empty one, takes the non-merge branch.
                if (strIsComb == "1")//合并
                {
                    // ii is the row after the current one. On the last row it wraps to 0 so a row
                    // can be read, but the last row always closes its run.
                    int ii = iRow + 1;
                    if (ii >= RowCount)
                    {
                        ii = 0;
                    }
                    // With a single fee row there is nothing to merge. The line shows the row's
                    // charge-plus-late-fee sum and its own late fee.
                    if (RowCount == 1)
                    {
                        DataRow dr = dt.NewRow();
                        szZY = CostName;
                        if (lastMeterSign != "")
                        {
                            szZY = szZY + "起数:" + lastStartDegree;
                            szZY = szZY + ";止数:" + lastEndDegree;
                            szZY = szZY + ";用量:" + lastDosage;
                            szZY = szZY + ";单价:" + lastPrice;
                        }
                        else
                        {
                            // A charge without a meter shows its billing period as two short
                            // dates, whose format follows the current culture.
                            szZY = szZY + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString();
                        }
                        // The late-fee check compares text. A zero held with decimal places, such
                        // as 0.00, does not equal "0", so it is still printed.
                        if (lastLateFeeAmount.ToString() != "0")
                        {
                            szZY = szZY + "滞纳金:" + lastLateFeeAmount.ToString();
                        }

                        dr["zy"] = szZY;
                        dr["je"] = (lastCostAmount).ToString();
                        dt.Rows.Add(dr);
                        dt.AcceptChanges();
                    }
                    else
                    {
                        // Reads the following row's keys and period for the comparison below.
                        DataRow dri = dtfee.Rows[ii];
                        curCostID = AppGlobal.StrToLong(dri["CostID"].ToString());
                        curCustID = AppGlobal.StrToLong(dri["CustID"].ToString());
                        curRoomID = AppGlobal.StrToLong(dri["RoomID"].ToString());
                        curHandID = AppGlobal.StrToLong(dri["HandID"].ToString());
                        curIncidentID = AppGlobal.StrToLong(dri["IncidentID"].ToString());
                        curLeaseContID = AppGlobal.StrToLong(dri["LeaseContID"].ToString());
                        curContID = AppGlobal.StrToLong(dri["ContID"].ToString());
                        curPerStanAmount = AppGlobal.StrToDec(dri["PerStanAmount"].ToString());

                        curMeterSign = (dri["MeterSign"].ToString());

                        curFeesStateDate = AppGlobal.StrDateToDate(dri["FeesStateDate"].ToString());
                        curFeesEndDate = AppGlobal.StrDateToDate(dri["FeesEndDate"].ToString());

                        curStartDegree = AppGlobal.GetStanMemoValue(dri["StanMemo"].ToString(), "StartDegree");
                        curEndDegree = AppGlobal.GetStanMemoValue(dri["StanMemo"].ToString(), "EndDegree");
                        curDosage = AppGlobal.GetStanMemoValue(dri["StanMemo"].ToString(), "Dosage");
                        curPrice = AppGlobal.GetStanMemoValue(dri["StanMemo"].ToString(), "Price");

                        // A row joins a run only when the next row has the same cost, customer,
                        // room, hand, meter sign, incident, lease contract, contract and
                        // per-standard amount. The ii != 0 test keeps the wrapped first row from
                        // ever matching the last row.
                        if (ii != 0 && curCostID == lastCostID && curCustID == lastCustID && curRoomID == lastRoomID && curHandID == lastHandID && curMeterSign == lastMeterSign
                            && curIncidentID == lastIncidentID && curLeaseContID == lastLeaseContID
                            && curContID == lastContID && curPerStanAmount == lastPerStanAmount
                            )
                        {
                            // The keys match and the next period starts the day after this one
                            // ends, or on the same day, so this row is folded into the open run
                            // and no line is written yet. Example: this row covers Jan 1 to Jan 31
                            // with 100.00 charge and 5.00 late fee, and the next row starts Feb 1.
                            // The run now starts Jan 1, ends Jan 31, and holds 5.00 late fee and a
                            // 105.00 amount.
                            if (AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(curFeesStateDate)
                                || AppGlobal.StrToDate(FeesEndDate) == AppGlobal.StrToDate(curFeesStateDate))
                            {
                                // A run keeps its first period start and first start reading,
                                // while its end date and end reading move forward with each row
                                // and its usage is summed.
                                if (OldStateDate == "")
                                {
                                    OldStateDate = FeesStateDate;
                                }
                                OldEndDate = FeesEndDate;

                                curLateFeeAmount2 = curLateFeeAmount2 + lastLateFeeAmount;

                                if (curOldCreDate == "")
                                {
                                    curOldCreDate = lastStartDegree;
                                }
                                //第二笔记录起始度数

                                curOldEndDate2 = lastEndDegree;
                                //第二笔记录止度数
                                curOldDosage = (AppGlobal.StrToDec(curOldDosage) + AppGlobal.StrToDec(lastDosage)).ToString();
                                // When this row and the next begin on the same date, the running
                                // amount is zeroed before this row's amount is added. Only this
                                // row's amount then carries forward into the run.
                                if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(curFeesStateDate))
                                {
                                    curCostAmount2 = 0;
                                }

                                curCostAmount2 = curCostAmount2 + lastCostAmount;
                            }
                            else
                            {
                                // The keys match but there is a gap between the periods, so this
                                // row closes the run and a line is written for it.
                                if (OldStateDate == "")
                                {
                                    OldStateDate = FeesStateDate;
                                }
                                OldEndDate = FeesEndDate;

                                if (curOldCreDate == "")
                                {
                                    curOldCreDate = lastStartDegree;
                                }
                                //第二笔记录起始度数
                                curOldEndDate2 = lastEndDegree;

                                //第二笔记录止度数
                                curOldDosage = (AppGlobal.StrToDec(curOldDosage) + AppGlobal.StrToDec(lastDosage)).ToString();
                                // The run totals are zero after every written line, so these
                                // if/else pairs come down to adding this row's late fee and amount
                                // to the run, apart from the same-start reset.
                                if (curLateFeeAmount2 != 0)
                                {
                                    curLateFeeAmount2 = curLateFeeAmount2 + lastLateFeeAmount;
                                }
                                else
                                {
                                    curLateFeeAmount2 = lastLateFeeAmount;
                                }
                                if (curCostAmount2 != 0)
                                {
                                    if (AppGlobal.StrToDate(FeesStateDate) == AppGlobal.StrToDate(curFeesStateDate))
                                    {
                                        curCostAmount2 = 0;
                                    }
                                    curCostAmount2 = curCostAmount2 + lastCostAmount;
                                }
                                else
                                {
                                    curCostAmount2 = lastCostAmount;
                                }
                                // For metered charges the line shows the run's first and last
                                // readings, the summed usage and the closing row's price; for
                                // other charges it shows the run's first start to its last end.
                                DataRow dr = dt.NewRow();
                                szZY = CostName;
                                if (lastMeterSign != "")
                                {
                                    szZY = szZY + "起数:" + curOldCreDate;
                                    szZY = szZY + ";止数:" + curOldEndDate2;
                                    szZY = szZY + ";用量:" + curOldDosage;
                                    szZY = szZY + ";单价:" + AppGlobal.GetStanMemoValue(lastStanMemo, "Price");
                                }
                                else
                                {
                                    szZY = szZY + AppGlobal.StrToDate(OldStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(OldEndDate).ToShortDateString();
                                }
                                if (curLateFeeAmount2.ToString() != "0")
                                {
                                    szZY = szZY + "滞纳金:" + curLateFeeAmount2.ToString();
                                }

                                dr["zy"] = szZY;
                                // je is the whole run's summed amount, not just the closing row's.
                                dr["je"] = (curCostAmount2).ToString();
                                dt.Rows.Add(dr);
                                dt.AcceptChanges();
                                // Cleared so the following run starts with no carried dates,
                                // readings or amounts.
                                OldStateDate = "";
                                OldEndDate = "";
                                curOldCreDate = "";
                                curOldEndDate2 = "";
                                curOldDosage = "";
                                curLateFeeAmount2 = 0; //滞纳金额
                                curCostAmount2 = 0;
                            }
                        }
                        else
                        {
                            // The keys differ, or this is the last row, so this row is added to
                            // the run and the run is closed. Continuing the example, the Feb 1 to
                            // Feb 28 row with 90.00 and no late fee is the last row. The written
                            // line covers Jan 1 to Feb 28 with late fee 5.00 and amount 195.00.
                            if (OldStateDate == "")
                            {
                                OldStateDate = FeesStateDate;
                            }
                            OldEndDate = FeesEndDate;

                            curLateFeeAmount2 = curLateFeeAmount2 + lastLateFeeAmount;
                            curCostAmount2 = curCostAmount2 + lastCostAmount;
                            if (curOldCreDate == "")
                            {
                                curOldCreDate = lastStartDegree;
                            }
                            //第二笔记录起始度数
                            curOldEndDate2 = lastEndDegree;

                            //第二笔记录止度数
                            curOldDosage = (AppGlobal.StrToDec(curOldDosage) + AppGlobal.StrToDec(lastDosage)).ToString();
                            DataRow dr = dt.NewRow();
                            szZY = CostName;
                            if (lastMeterSign != "")
                            {
                                szZY = szZY + "起数:" + curOldCreDate;
                                szZY = szZY + ";止数:" + curOldEndDate2;
                                szZY = szZY + ";用量:" + curOldDosage;
                                szZY = szZY + ";单价:" + AppGlobal.GetStanMemoValue(lastStanMemo, "Price");
                            }
                            else
                            {
                                szZY = szZY + AppGlobal.StrToDate(OldStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(OldEndDate).ToShortDateString();
                            }
                            if (curLateFeeAmount2.ToString() != "0")
                            {
                                szZY = szZY + "滞纳金:" + curLateFeeAmount2.ToString();
                            }
                            dr["zy"] = szZY;
                            dr["je"] = (curCostAmount2).ToString();
                            dt.Rows.Add(dr);
                            dt.AcceptChanges();
                            // The accumulators are cleared so the next group starts fresh.
                            OldStateDate = "";
                            OldEndDate = "";
                            curOldCreDate = "";
                            curOldEndDate2 = "";
                            curOldDosage = "";
                            curLateFeeAmount2 = 0; //滞纳金额
                            curCostAmount2 = 0;
                        }
                        prevCostID = lastCostID;
                        prevCustID = lastCustID;
                        prevRoomID = lastRoomID;
                        prevFeesStateDate = FeesStateDate;
                        prevFeesEndDate = FeesEndDate;

                        // The next-row keys are cleared so this comparison leaves nothing behind
                        // for the next iteration.
                        curCostID = 0;
                        curCustID = 0;
                        curRoomID = 0;
                        curFeesStateDate = "";
                        curFeesEndDate = "";
                    }
                }
                else
                {
                    // Without merging, every fee row becomes its own line with its own amount and
                    // late fee. OldStateDate is cleared after each line, so each line shows its
                    // own period start.
                    if (OldStateDate == "")
                    {
                        OldStateDate = FeesStateDate;
                    }
                    OldEndDate = FeesEndDate;
                    curLateFeeAmount2 = lastLateFeeAmount;
                    curCostAmount2 = lastCostAmount;
                    DataRow dr = dt.NewRow();
                    szZY = CostName;
                    if (lastMeterSign != "")
                    {
                        // Here the readings come straight from this row's StanMemo, with no
                        // summing across rows.
                        szZY = szZY + "起数:" + AppGlobal.GetStanMemoValue(lastStanMemo, "StartDegree");
                        szZY = szZY + ";止数:" + AppGlobal.GetStanMemoValue(lastStanMemo, "EndDegree");
                        szZY = szZY + ";用量:" + AppGlobal.GetStanMemoValue(lastStanMemo, "Dosage");
                        szZY = szZY + ";单价:" + AppGlobal.GetStanMemoValue(lastStanMemo, "Price");
                    }
                    else
                    {
                        szZY = szZY + AppGlobal.StrToDate(OldStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(OldEndDate).ToShortDateString();
                    }
                    if (curLateFeeAmount2.ToString() != "0")
                    {
                        szZY = szZY + "滞纳金:" + curLateFeeAmount2.ToString();
                    }
                    dr["zy"] = szZY;
                    dr["je"] = (curCostAmount2).ToString();
                    dt.Rows.Add(dr);
                    dt.AcceptChanges();
                    OldStateDate = "";
                }
                #endregion
                // iRow gives merge mode the position it needs to find the next row.
                iRow++;

            }
            dtfee.Dispose();

            int IntTotalLines = 0;

            // Lines print four to a page, so the page count rounds up. For example, 9 lines give 2
            // full pages plus one, making 3; no lines give no pages and no inserts.
            if (dt.Rows.Count % 4 == 0)
            {
                IntTotalLines = dt.Rows.Count / 4;
            }
            else
            {
                IntTotalLines = (dt.Rows.Count / 4) + 1;
            }


            // Each pass builds and inserts one page record.
            for (int i = 0; i < IntTotalLines; i++)
            {
                StringBuilder rowdatamx = new StringBuilder("");
                StringBuilder cmddatamx = new StringBuilder("");

                int intRowCount = (i + 1) * 4;
                if (intRowCount > dt.Rows.Count) { intRowCount = dt.Rows.Count; }

                rowdatamx.Append("<ROW>"); //明细数据开始
                // Substring needs LoginCommID to be at least four characters long. Ids starting
                // with 1660 print a two-digit year (2023 gives 23); all others print the full
                // year.
                if (LoginCommID.Substring(0, 4) == "1660")
                {
                    rowdatamx.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year.ToString().Substring(2, 2) + "</year>");
                }
                else
                {
                    rowdatamx.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
                }
                rowdatamx.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
                rowdatamx.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");
                // The name and room are XML-escaped so text holding <, > or & does not break the
                // row markup.
                rowdatamx.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "(" + System.Security.SecurityElement.Escape(RoomSign) + ")" + "</yqr>");
                int j = 0;
                // j numbers this page's slots from 1. For each slot, empty summary and digit tags
                // are written first, and the filled summary and digit tags follow them.
                for (int jjj = i * 4; jjj < intRowCount; jjj++)
                {
                    j = j + 1;
                    canshu = "zy" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "w" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "q" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "b" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "s" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "y" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "j" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "f" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "zy" + j.ToString();
                    rowdatamx.Append("<" + canshu + ">" + System.Security.SecurityElement.Escape(dt.Rows[jjj]["zy"].ToString()) + "</" + canshu + ">");

                    // The amount's point is dropped and its characters are placed from the right.
                    // "195.00" gives 19500, so f=0, j=0, y=5, s=9 and b=1, each followed by the
                    // slot number; which slot a digit lands in therefore depends on how many
                    // decimal places the text carries.
                    char[] digit = (dt.Rows[jjj]["je"].ToString()).Replace(".", "").ToCharArray();
                    for (int m = digit.Length - 1; m >= 0; m--)
                    {
                        canshu = arrCArea[digit.Length - 1 - m] + j.ToString();

                        rowdatamx.Append("<" + canshu + ">" + digit[m].ToString() + "</" + canshu + ">");
                    }
                }

                // Every slot after the last filled one, up to 5, gets empty tags. A page holds at
                // most four lines, so slot 5 is always blank.
                for (int jj = j + 1; jj <= 5; jj++)
                {
                    canshu = "zy" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "w" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "q" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "b" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "s" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "y" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "j" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                    canshu = "f" + jj.ToString();
                    rowdatamx.Append("<" + canshu + ">" + "</" + canshu + ">");
                }

                // Only this receipt's offset rows not marked deleted are summed. The sum is the
                // same on every page but is queried and totalled again on each one.
                string where = " and ReceID = " + ReceID + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail OPDT = new TbHSPROffsetPreDetail();
                OPDT.SQLEx = where;

                DataTable dtOffset = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref OPDT);

                YJCDAmount = 0;
                if (dtOffset.Rows.Count > 0)
                {
                    for (int k = 0; k < dtOffset.Rows.Count; k++)
                    {
                        YJCDAmount = YJCDAmount + AppGlobal.StrToDec(dtOffset.Rows[k]["OffsetAmount"].ToString());
                    }
                }
                dtOffset.Dispose();
                // Total is the charges plus late fees across all detail rows plus this receipt's
                // carry-forward, e.g. 190.00 + 5.00 + 10.00 = 205.00.
                TotalAmount = ChargeAmount + LateFeeAmount + PerSurplus;//合计
                AccruedAmount = ChargeAmount + LateFeeAmount;//本次应收金额
                BalanceAmount = PrecAmount - YJCDAmount;//冲抵金额-预存冲抵
                OldSurplusAmount = SurplusAmount - PerSurplus;
                // A nonempty payment mode from LoadChargeMode replaces the header's ChargeMode.
                string ChargeModeSql = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (ChargeModeSql != "")
                {
                    ChargeMode = ChargeModeSql;
                }
                // The point is dropped here too, so 205.00 becomes the characters 20500.
                string TotalAmountstr = TotalAmount.ToString().Replace(".", "");//合计
                char[] digit1 = TotalAmountstr.ToCharArray();
                // The total's digits are written right to left, like the line amounts, but only on
                // the last page. With a single page, that page is the last.
                if (IntTotalLines == 1)
                {

                    // The plain total text, point included, goes out alongside the digit tags.
                    rowdatamx.Append("<dxss>" + TotalAmount.ToString() + "</dxss>");
                    for (int m = digit1.Length - 1; m >= 0; m--)
                    {
                        rowdatamx.Append("<" + arrCAreaash[digit1.Length - 1 - m] + ">" + digit1[m].ToString() + "</" + arrCAreaash[digit1.Length - 1 - m] + ">");
                        rowdatamx.Append("<" + arrCArea2[digit1.Length - 1 - m] + ">" + digit1[m].ToString() + "</" + arrCArea2[digit1.Length - 1 - m] + ">");

                    }
                }
                else
                {
                    if (i + 1 == IntTotalLines)
                    {
                        rowdatamx.Append("<dxss>" + TotalAmount.ToString() + "</dxss>");
                        for (int m = digit1.Length - 1; m >= 0; m--)
                        {
                            rowdatamx.Append("<" + arrCAreaash[digit1.Length - 1 - m] + ">" + digit1[m].ToString() + "</" + arrCAreaash[digit1.Length - 1 - m] + ">");
                            rowdatamx.Append("<" + arrCArea2[digit1.Length - 1 - m] + ">" + digit1[m].ToString() + "</" + arrCArea2[digit1.Length - 1 - m] + ">");

                        }
                    }
                    else
                    {

                        // Pages before the last carry an empty total and blank total digit tags.
                        rowdatamx.Append("<dxss>" + "" + "</dxss>");
                        rowdatamx.Append("<" + "xxf" + ">" + "" + "</" + "xxf" + ">");
                        rowdatamx.Append("<" + "xxj" + ">" + "" + "</" + "xxj" + ">");
                        rowdatamx.Append("<" + "xxy" + ">" + "" + "</" + "xxy" + ">");
                        rowdatamx.Append("<" + "xxs" + ">" + "" + "</" + "xxs" + ">");
                        rowdatamx.Append("<" + "xxb" + ">" + "" + "</" + "xxb" + ">");
                        rowdatamx.Append("<" + "xxq" + ">" + "" + "</" + "xxq" + ">");
                        rowdatamx.Append("<" + "xxw" + ">" + "" + "</" + "xxw" + ">");
                        rowdatamx.Append("<" + "xxsw" + ">" + "" + "</" + "xxsw" + ">");
                        rowdatamx.Append("<" + "xf" + ">" + "" + "</" + "xf" + ">");
                        rowdatamx.Append("<" + "xj" + ">" + "" + "</" + "xj" + ">");
                        rowdatamx.Append("<" + "xy" + ">" + "" + "</" + "xy" + ">");
                        rowdatamx.Append("<" + "xs" + ">" + "" + "</" + "xs" + ">");
                        rowdatamx.Append("<" + "xb" + ">" + "" + "</" + "xb" + ">");
                        rowdatamx.Append("<" + "xq" + ">" + "" + "</" + "xq" + ">");
                        rowdatamx.Append("<" + "xw" + ">" + "" + "</" + "xw" + ">");
                    }
                }
                // The note replaces the detail loop's FeesMemo value held in Remark. It lists the
                // offset, the carry-forward, the carried balance and the payment mode, with a void
                // marker when IsDelete is 1.
                Remark = "本次冲抵金额:" + YJCDAmount.ToString();
                Remark = Remark + ";本次结转:" + PerSurplus.ToString();
                Remark = Remark + ";本次结转余额:" + SurplusAmount.ToString();


                Remark = Remark + ";收款方式:" + ChargeMode;
                if (IsDelete == 1)
                {
                    Remark += "(作废)";
                }
                // Community 121005 gets an empty note; every other community gets the built note.
                if (CommID == 121005)
                {
                    rowdatamx.Append("<bz>" + "" + "</bz>");
                }
                else
                {
                    rowdatamx.Append("<bz>" + Remark + "</bz>");
                }

                // The collector shown is the header's user name, which stays empty when no header
                // row was read.
                rowdatamx.Append("<skr>" + UserName + "</skr>");

                rowdatamx.Append("</" + "ROW" + ">"); //明细数据结束

                // The same fixed command list is attached to every page. The text, including the
                // $RowNum$ token, is stored exactly as written.
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),13</COMMAND>");

                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),6</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),7</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),8</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),9</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),10</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),11</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),12</COMMAND>");

                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),4</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),13</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),15</COMMAND>");
                cmddatamx.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),17</COMMAND>");


                // Each page record takes CustID, RoomID, BillsSign and BillsDate from the header,
                // and LoginUserCode rather than the header's UserCode, with RepID 0 and PrintTimes
                // 1.
                TbReportReceipt reportTable = new TbReportReceipt();
                reportTable.CommID = CommID;
                reportTable.RepID = 0;
                reportTable.PrintDate = BillsDate;
                reportTable.CustID = AppGlobal.StrToLong(CustID);
                reportTable.RoomID = AppGlobal.StrToLong(RoomID);
                reportTable.PrintTimes = 1;
                reportTable.UserCode = LoginUserCode;
                reportTable.BillsSign = BillsSign;

                reportTable.Rowdata = rowdatamx.ToString();
                reportTable.CommandData = cmddatamx.ToString();

                // The insert sits inside the page loop, so a receipt with three pages adds three
                // records.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref reportTable);

            }
        }
    }
}
