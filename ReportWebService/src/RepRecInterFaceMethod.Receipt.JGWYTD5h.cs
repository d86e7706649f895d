/*
 * Builds the print data for one receipt and stores it as one report record per printed page. It
 * reads the receipt header, either a regular or an advance receipt, then calls the report delete
 * routine for the community and login user. It turns the receipt's detail rows into summary lines,
 * one per detail or merged over runs of adjacent matching rows. It then splits the lines into
 * pages of five. Each page becomes an XML-like ROW string with per-digit amount cells, plus a
 * COMMAND string. Totals and the remark are rebuilt for every page, but the total-amount digits
 * are filled only on the single or last page.
 */
using System;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 创建收据打印数据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode">公司地区简码</param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID">缴费ID</param>
        /// <param name="strRepType">功能类型</param>
        /// <param name="strIsComb">是否合并费项摘要</param>
        /// <param name="strReceiptType">收据类型</param>
        public void CreReceiptPrint_JGWYTD5h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty ID or "0" returns before anything is read or deleted, so existing report
            // rows for this user stay untouched.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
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
            decimal PerSurplus = 0;
            string CustName = "";
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            decimal dsj = 0;
            decimal zj = 0;
            decimal qf = 0;
            decimal je1 = 0;
            decimal offsetAmount = 0;
            // Digit cell names, ordered from the least significant digit upward. Seven names means
            // at most seven digits of any amount are laid out; extra leading digits are dropped.
            string[] lsj_macrod = new string[] { "f", "j", "y", "s", "b", "q", "w" };
            // x1_macrod and x2_macrod are filled in parallel with the same digit of the grand
            // total, so both sets of cells always show identical values.
            string[] x1_macrod = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw" };
            string[] x2_macrod = new string[] { "xf", "xj", "xy", "xs", "xb", "xq", "xw" };
            string strT = "";
            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string printDate = "";
            long vReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long vUseRepID = 0;
            int vIsDelete = 0;

            // The v_ values describe the detail row currently being processed. They are
            // overwritten at the top of every loop pass.
            long v_CostID = 0;                                      //摘要类型唯一ID
            long v_CustID = 0;                                      //客户唯一ID
            long v_RoomID = 0;                                      //房间唯一ID
            long v_IncidentID = 0;                                  //事件唯一ID
            long v_HandID = 0;                                      //经手人
            long v_LeaseContID = 0;                                 //租赁合同唯一ID
            long v_ContID = 0;                                      //购销合同唯一ID
            decimal v_PerStanAmount = 0;                            //单星费项标准
            string v_StanMemo = "";
            string v_MeterSign = "";
            string v_FeesMemo = "";
            string v_CostName = "";                                 //摘要类型名称
            string v_FeesDueDate = "";                              //费用归属日期
            string v_FeesStateDate = "";
            string v_FeesEndDate = "";

            // The v2_ amounts belong to the current row. sum_ChargeAmount and sum_LateFeeAmount
            // accumulate over every detail row and feed the totals on each page.
            decimal v2_DueAmount = 0;                               // 应收金额
            decimal v2_ChargeAmount = 0;
            decimal v2_LateFeeAmount = 0;
            decimal v2_sumAmount = 0;
            decimal sum_ChargeAmount = 0;
            decimal sum_LateFeeAmount = 0;
            string v2_FeesEndDate = "";
            string v2_FeesStateDate = "";
            string stanMemo_StartDegree = "";
            string stanMemo_EndDegree = "";
            string stanMemo_Dosage = "";
            string stanMemo_Price = "";
            string stanMemoNext_StartDegree = "";
            string stanMemoNext_EndDegree = "";
            string stanMemoNext_Dosage = "";
            string stanMemoNext_Price = "";

            // The c* values serve two roles. cCostID through cMeterSign and v2_FeesStateDate hold
            // the keys of the following row. cStateDate, cEndDate, cFeesSateDate, cFeesEndDate,
            // cDosage, cLateFeeAmount and cAmount hold the running run being merged until a line
            // is written.
            long cCostID = 0;                                       // 费项ID
            long cCustID = 0;                                       // 客户ID
            long cRoomID = 0;                                       // 房间ID
            string cFeesSateDate = "";
            string cFeesEndDate = "";
            string cStateDate = "";
            string cEndDate = "";
            long cHandID = 0;                                       // 经手人
            long cContID = 0;
            long cLeaseContID = 0;
            long cIncidentID = 0;
            decimal cPerStanAmount = 0;                             //单价
            string cMeterSign = "";
            string cMonth = "";
            string cDosage = "";
            decimal cLateFeeAmount = 0;
            decimal cAmount = 0;

            DataTable dt = null;
            // Only types "1" and "3" load a receipt. Any other value leaves dt null and no
            // header fields are read.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts vComm = new DBComTables.Charges.TbHSPRFeesReceipts();
                vComm.ReceID = vReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref vComm);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts vComm = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                vComm.ReceID = vReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref vComm);
            }

            // Only the first header row is used. If no header is found, the customer, bill number,
            // user name and amounts keep their empty or zero defaults, and the pages are still
            // produced from the detail rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow drReceipt = dt.Rows[0];
                strReceMemo = drReceipt["ReceMemo"].ToString();                     //收据备注
                strBillsSign = drReceipt["BillsSign"].ToString();                   //单据编号
                strCustID = drReceipt["CustID"].ToString();
                strRoomID = drReceipt["RoomID"].ToString();
                strChargeMode = drReceipt["ChargeMode"].ToString();                 //收款方式
                strUserCode = drReceipt["UserCode"].ToString();                     //收款人编号
                strUserName = drReceipt["UserName"].ToString();                     //收款人姓名
                strBillsDate = drReceipt["BillsDate"].ToString();                   //打印日期
                strPrintTimes = drReceipt["PrintTimes"].ToString();                 //打印次数
                strCustName = drReceipt["CustName"].ToString();                     //交款人
                strRoomSign = drReceipt["RoomSign"].ToString();                     //房间名称
                strAuditUserName = drReceipt["AuditUserName"].ToString();           //审核人名称
                PerSurplus = AppGlobal.StrToDec(drReceipt["PerSurplus"].ToString());      //本次结转金额
                CustName = drReceipt["RenderCustName"].ToString();                  //交款人名称
                // RenderCustName takes precedence for CustName. strCustName, not CustName, is what
                // later appears in the yqr tag.
                if (CustName == "")
                {
                    CustName = strCustName;//交款人名称为空 就用客户名称
                }
                SurplusAmount = AppGlobal.StrToDec(drReceipt["SurplusAmount"].ToString());//本次结转余额
                vUseRepID = AppGlobal.StrToLong(drReceipt["UseRepID"].ToString());

                PrecAmount = AppGlobal.StrToDec(drReceipt["PrecAmount"].ToString());
                // A non-zero sum from LoadOldSumPrecAmount replaces the receipt's PrecAmount.
                // A zero result keeps the value read from the row.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, vReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)    //老数据抵冲金额不为0时
                {
                    PrecAmount = OldSumPrecAmount;
                }
                vIsDelete = AppGlobal.StrToInt(drReceipt["IsDelete"].ToString());
                BillBankName = drReceipt["BillBankName"].ToString();
                BankAccount = drReceipt["BankAccount"].ToString();
                ReferReason = drReceipt["ReferReason"].ToString();
                // printDate is formatted here, but the page tags below take their date parts from
                // strBillsDate directly.
                printDate = AppGlobal.StrToDate(drReceipt["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // A receipt without a stored collector code falls back to the logged-in user.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (dt != null) { dt.Dispose(); }
            // This is called once, after the header is read and before any page is inserted. It is
            // keyed by the same CommID and LoginUserCode that every inserted page carries.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            //循环得到收据摘要信息
            DataTable dtRowData = new DataTable();
            // Each row of this table is one printed summary line. zy holds the text and je holds
            // the amount as a string; both are consumed by the paging loop below.
            dtRowData.Columns.Add("zy", typeof(string));
            dtRowData.Columns.Add("je", typeof(string));

            string sql = " and CommID = " + CommID + " and ReceID = " + vReceID + "  ";
            // The row order returned here matters, because merging only ever compares a row with
            // the one directly after it. Matching rows that are not adjacent produce separate
            // lines.
            DataTable dtNew_Detail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, vReceID, AppGlobal.StrToInt(strReceiptType));

            // 摘要详情信息
            cStateDate = "";
            // The run accumulators start empty. The merge branches reset them after each line they
            // write, so a run never leaks into the next.
            cEndDate = "";
            cLateFeeAmount = 0;
            cAmount = 0;
            // iadd is the index of the current row within dtNew_Detail, used to find the following
            // row. idd is the row count.
            int iadd = 0;
            int idd;
            string szy = "";
            idd = dtNew_Detail.Rows.Count;
            foreach (DataRow drDetail in dtNew_Detail.Rows)
            {

                #region 合并摘要

                v_CostID = AppGlobal.StrToLong(drDetail["CostID"].ToString());
                v_CustID = AppGlobal.StrToLong(drDetail["CustID"].ToString());
                v_RoomID = AppGlobal.StrToLong(drDetail["RoomID"].ToString());

                v_IncidentID = AppGlobal.StrToLong(drDetail["IncidentID"].ToString());
                v_LeaseContID = AppGlobal.StrToLong(drDetail["LeaseContID"].ToString());
                v_ContID = AppGlobal.StrToLong(drDetail["ContID"].ToString());

                v_PerStanAmount = AppGlobal.StrToDec(drDetail["PerStanAmount"].ToString());
                v_StanMemo = drDetail["StanMemo"].ToString();
                v_MeterSign = drDetail["MeterSign"].ToString();
                v_HandID = AppGlobal.StrToLong(drDetail["HandID"].ToString());
                v_FeesMemo = drDetail["FeesMemo"].ToString();
                v_CostName = drDetail["CostName"].ToString();                                 //摘要类型名称
                v_FeesDueDate = drDetail["FeesDueDate"].ToString();                             //费用归属日期
                v_FeesStateDate = AppGlobal.StrDateToDate(drDetail["FeesStateDate"].ToString());
                v_FeesEndDate = AppGlobal.StrDateToDate(drDetail["FeesEndDate"].ToString());
                // strRoomSign is overwritten by each detail row. When details exist, the yqr tag
                // shows the room of the last detail row, not the header's RoomSign.
                strRoomSign = drDetail["RoomSign"].ToString();
                if (v_FeesDueDate != "")
                {
                    // cMonth is recomputed only when the due date is non-empty; otherwise it keeps
                    // the previous row's value.
                    cMonth = AppGlobal.StrToDate(v_FeesDueDate).ToString("yyyy年MM月");
                }

                v2_DueAmount = AppGlobal.StrToDec(drDetail["DueAmount"].ToString());
                v2_ChargeAmount = AppGlobal.StrToDec(drDetail["ChargeAmount"].ToString());
                v2_LateFeeAmount = AppGlobal.StrToDec(drDetail["LateFeeAmount"].ToString());

                // These running sums ignore the merge mode, so the page totals are the same
                // whether or not lines are combined.
                sum_ChargeAmount = sum_ChargeAmount + v2_ChargeAmount;
                sum_LateFeeAmount = sum_LateFeeAmount + v2_LateFeeAmount;
                // A line's amount includes its late fee. The late fee is also appended to the
                // summary text separately.
                v2_sumAmount = v2_ChargeAmount + v2_LateFeeAmount;

                // Meter readings, dosage and price are taken by key from the row's StanMemo text.
                // They are used only when the row has a MeterSign.
                stanMemo_StartDegree = AppGlobal.GetStanMemoValue(drDetail["StanMemo"].ToString(), "StartDegree");
                stanMemo_EndDegree = AppGlobal.GetStanMemoValue(drDetail["StanMemo"].ToString(), "EndDegree");
                stanMemo_Dosage = AppGlobal.GetStanMemoValue(drDetail["StanMemo"].ToString(), "Dosage");
                stanMemo_Price = AppGlobal.GetStanMemoValue(drDetail["StanMemo"].ToString(), "Price");
                // With strIsComb "1", rows are merged into runs. Any other value takes the else
                // branch at the end, printing one line per detail row.
                if (strIsComb == "1")
                {
                    // rid is the row after the current one. On the last row it wraps to 0 so a row
                    // can be read, but the last row always closes its run.
                    int rid = iadd + 1;
                    if (rid >= idd)
                        rid = 0;//循环体内加1有可能数据越界，用此方法防止，rid不可能为负值
                    // With exactly one detail row there is nothing to merge with. The line shows
                    // charge plus late fee, like the other branches.
                    if (idd == 1)
                    {//单星费项
                        DataRow dr;
                        dr = dtRowData.NewRow();
                        szy = v_CostName;//摘要
                        if (v_MeterSign != "")
                        {
                            szy = szy + "起数:" + stanMemo_StartDegree;
                            szy = szy + ";止数:" + stanMemo_EndDegree;
                            szy = szy + ";用量:" + stanMemo_Dosage;
                            szy = szy + ";单价:" + stanMemo_Price;
                        }
                        else
                        {
                            // Unmetered rows show their fee period as two short dates, formatted
                            // with the current culture.
                            szy = szy + AppGlobal.StrToDate(v_FeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(v_FeesEndDate).ToShortDateString();
                        }
                        if (v2_LateFeeAmount.ToString() != "0")
                            szy = szy + "滞纳金:" + v2_LateFeeAmount.ToString();
                        dr["zy"] = szy;
                        dr["je"] = v2_sumAmount.ToString();
                        dtRowData.Rows.Add(dr);
                        dtRowData.AcceptChanges();
                    }
                    else
                    {
                        // The following row's keys are read before the comparison. On the last
                        // row, rid is 0, so this reads the first row, but the rid != 0 test below
                        // keeps it from matching.
                        DataRow drNext = dtNew_Detail.Rows[rid];
                        cCostID = AppGlobal.StrToLong(drNext["CostID"].ToString());
                        cCustID = AppGlobal.StrToLong(drNext["CustID"].ToString());
                        cRoomID = AppGlobal.StrToLong(drNext["RoomID"].ToString());

                        cHandID = AppGlobal.StrToLong(drNext["HandID"].ToString());
                        cIncidentID = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
                        cLeaseContID = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
                        cContID = AppGlobal.StrToLong(drNext["ContID"].ToString());

                        cPerStanAmount = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
                        cMeterSign = drNext["MeterSign"].ToString();
                        v2_FeesStateDate = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
                        v2_FeesEndDate = AppGlobal.StrDateToDate(drNext["FeesEndDate"].ToString());
                        stanMemoNext_StartDegree = AppGlobal.GetStanMemoValue(drNext["StanMemo"].ToString(), "StartDegree");
                        stanMemoNext_EndDegree = AppGlobal.GetStanMemoValue(drNext["StanMemo"].ToString(), "EndDegree");
                        stanMemoNext_Dosage = AppGlobal.GetStanMemoValue(drNext["StanMemo"].ToString(), "Dosage");
                        stanMemoNext_Price = AppGlobal.GetStanMemoValue(drNext["StanMemo"].ToString(), "Price");

                        // A row joins a run only if the following row has the same cost, customer,
                        // room, handler, meter, incident, lease contract, contract and unit price.
                        // Any single difference closes the run at this row.
                        if (rid != 0 && cCostID == v_CostID
                            && cCustID == v_CustID
                            && cRoomID == v_RoomID
                            && cHandID == v_HandID
                            && cMeterSign == v_MeterSign
                            && cIncidentID == v_IncidentID
                            && cLeaseContID == v_LeaseContID
                            && cContID == v_ContID
                            && cPerStanAmount == v_PerStanAmount)
                        {
                            // The periods are treated as contiguous when the next period starts on
                            // the day after this one ends, or on the same day. Contiguous rows add
                            // to the run without writing a line yet.
                            if (AppGlobal.StrToDate(v_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(v2_FeesStateDate)
                                || AppGlobal.StrToDate(v_FeesEndDate) == AppGlobal.StrToDate(v2_FeesStateDate))
                            {
                                if (cStateDate == "")
                                {
                                    cStateDate = v_FeesStateDate;
                                }
                                // The run keeps the first row's start date and reading, and moves
                                // its end date and end reading forward with each row. Dosage is
                                // summed, using StrToDec on the accumulated string.
                                cEndDate = v_FeesEndDate;
                                cLateFeeAmount = cLateFeeAmount + v2_LateFeeAmount;
                                if (cFeesSateDate == "")
                                {
                                    cFeesSateDate = stanMemo_StartDegree;
                                }
                                cFeesEndDate = stanMemo_EndDegree;
                                cDosage = (AppGlobal.StrToDec(cDosage) + AppGlobal.StrToDec(stanMemo_Dosage)).ToString();
                                // When this row and the next share a start date, the amount
                                // gathered so far is dropped. The run then carries only this row's
                                // amount. For example, a running 100 followed by a row of 50 with
                                // the same start as the next row becomes 50, not 150.
                                if (AppGlobal.StrToDate(v_FeesStateDate) == AppGlobal.StrToDate(v2_FeesStateDate))
                                {//当前收费日期月份开始日期和下一条相同
                                    cAmount = 0;
                                }
                                cAmount = cAmount + v2_sumAmount;
                            }
                            else
                            {
                                // Same keys but a gap between periods: this row is added to the
                                // run, and the run is written as a line right away. Either arm of
                                // the late-fee test yields the running late fee plus this row's.
                                if (cStateDate == "")
                                {
                                    cStateDate = v_FeesStateDate;
                                }
                                cEndDate = v_FeesEndDate;
                                if (cFeesSateDate == "")
                                {
                                    cFeesSateDate = stanMemo_StartDegree;
                                }
                                cFeesEndDate = stanMemo_EndDegree;
                                cDosage = (AppGlobal.StrToDec(cDosage) + AppGlobal.StrToDec(stanMemo_Dosage)).ToString();
                                if (cLateFeeAmount != 0)
                                {
                                    cLateFeeAmount = cLateFeeAmount + v2_LateFeeAmount;
                                }
                                else
                                {
                                    cLateFeeAmount = v2_LateFeeAmount;
                                }
                                // The amount follows the same rule as the contiguous branch. A
                                // running amount of zero simply takes this row's sum.
                                if (cAmount != 0)
                                {
                                    if (AppGlobal.StrToDate(v_FeesStateDate) == AppGlobal.StrToDate(v2_FeesStateDate))
                                    {//当前收费日期月份开始日期和下一条相同
                                        cAmount = 0;
                                    }
                                    cAmount = cAmount + v2_sumAmount;
                                }
                                else
                                {
                                    cAmount = v2_sumAmount;
                                }

                                // This branch writes the line and, like the key-mismatch branch
                                // below, then resets the running c* values so the next group
                                // starts from empty.
                                DataRow dr = dtRowData.NewRow();
                                szy = v_CostName;//摘要
                                if (v_MeterSign != "")
                                {
                                    szy = szy + "起数:" + cFeesSateDate;
                                    szy = szy + ";止数:" + cFeesEndDate;
                                    szy = szy + ";用量:" + cDosage;
                                    // The price printed for a merged metered line comes from the
                                    // closing row's StanMemo, not from the run's first row.
                                    szy = szy + ";单价:" + AppGlobal.GetStanMemoValue(v_StanMemo, "Price");
                                }
                                else
                                {
                                    szy = szy + AppGlobal.StrToDate(cStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(cEndDate).ToShortDateString();
                                }
                                if (cLateFeeAmount.ToString() != "0")
                                    szy = szy + "滞纳金:" + cLateFeeAmount.ToString();
                                dr["zy"] = szy;
                                dr["je"] = cAmount.ToString();
                                dtRowData.Rows.Add(dr);
                                dtRowData.AcceptChanges();

                                cStateDate = "";
                                cEndDate = "";
                                cFeesSateDate = "";
                                cFeesEndDate = "";
                                cDosage = "";
                                cLateFeeAmount = 0;
                                cAmount = 0;
                            }
                        }
                        else
                        {//摘要合并
                            // Reached when the keys differ or the row is the last one. This row is
                            // folded into the run, and the run is printed as one line. Example:
                            // three contiguous rows of 100 each produce a single line of 300
                            // spanning the first start to the last end.
                            if (cStateDate == "")
                            {
                                cStateDate = v_FeesStateDate;
                            }
                            cEndDate = v_FeesEndDate;
                            cLateFeeAmount = cLateFeeAmount + v2_LateFeeAmount;
                            cAmount = cAmount + v2_sumAmount;
                            if (cFeesSateDate == "")
                            {
                                cFeesSateDate = stanMemo_StartDegree;
                            }
                            cFeesEndDate = stanMemo_EndDegree;
                            cDosage = (AppGlobal.StrToDec(cDosage) + AppGlobal.StrToDec(stanMemo_Dosage)).ToString();

                            DataRow dr = dtRowData.NewRow();
                            szy = v_CostName;//摘要
                            if (v_MeterSign != "")
                            {
                                szy = szy + "起数:" + cFeesSateDate;
                                szy = szy + ";止数:" + cFeesEndDate;
                                szy = szy + ";用量:" + cDosage;
                                szy = szy + ";单价:" + AppGlobal.GetStanMemoValue(v_StanMemo, "Price");
                            }
                            else
                            {
                                szy = szy + AppGlobal.StrToDate(cStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(cEndDate).ToShortDateString();
                            }
                            if (cLateFeeAmount.ToString() != "0")
                                szy = szy + "滞纳金:" + cLateFeeAmount.ToString();
                            dr["zy"] = szy;
                            dr["je"] = cAmount.ToString();
                            dtRowData.Rows.Add(dr);
                            dtRowData.AcceptChanges();

                            cStateDate = "";
                            cEndDate = "";
                            cFeesSateDate = "";
                            cFeesEndDate = "";
                            cDosage = "";
                            cLateFeeAmount = 0;
                            cAmount = 0;
                        }

                        // 重置临时变量，开始记录下一行数据
                        cCostID = 0;
                        // Only the comparison keys and next-row dates are cleared here. The run
                        // accumulators are cleared where a line is written, and stay populated
                        // while a run continues.
                        cCustID = 0;
                        cRoomID = 0;
                        v2_FeesStateDate = "";
                        v2_FeesEndDate = "";
                    }
                }
                else
                {
                    // Without merging, the accumulators are overwritten rather than added to, so
                    // each detail row prints exactly its own period, readings, late fee and
                    // amount.
                    cStateDate = v_FeesStateDate;
                    cEndDate = v_FeesEndDate;
                    cLateFeeAmount = v2_LateFeeAmount;
                    cAmount = v2_sumAmount;

                    DataRow dr = dtRowData.NewRow();
                    szy = v_CostName;//摘要
                    if (v_MeterSign != "")
                    {
                        szy = szy + "起数:" + AppGlobal.GetStanMemoValue(v_StanMemo, "StartDegree"); //摘要
                        szy = szy + ";止数:" + AppGlobal.GetStanMemoValue(v_StanMemo, "EndDegree");
                        szy = szy + ";用量:" + AppGlobal.GetStanMemoValue(v_StanMemo, "Dosage");
                        szy = szy + ";单价:" + AppGlobal.GetStanMemoValue(v_StanMemo, "Price");
                    }
                    else
                    {
                        szy = szy + AppGlobal.StrToDate(cStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(cEndDate).ToShortDateString();
                    }

                    if (cLateFeeAmount.ToString() != "0")
                        szy = szy + "滞纳金:" + cLateFeeAmount.ToString();
                    dr["zy"] = szy;
                    dr["je"] = cAmount.ToString();
                    dtRowData.Rows.Add(dr);
                    dtRowData.AcceptChanges();
                }
                #endregion
                // iadd must advance on every row, including rows that only extend a run. Otherwise
                // rid would point at the wrong following row.
                iadd++;
            }
            dtNew_Detail.Dispose();

            int vTotalRows;//打印页数
            #region 打印行
            if (dtRowData.Rows.Count % 5 == 0)
            {
                vTotalRows = dtRowData.Rows.Count / 5;
            }
            else
            {
                vTotalRows = dtRowData.Rows.Count / 5 + 1;
            }
            for (int z = 0; z < vTotalRows; z++)//循环行
            {
                System.Text.StringBuilder sbRowDate = new System.Text.StringBuilder("");
                System.Text.StringBuilder sbCommand = new System.Text.StringBuilder("");

                // shag is the exclusive end index for this page, capped at the line count. For the
                // last page of 12 lines it is 12, not 15.
                int shag = (z + 1) * 5;
                if (shag > dtRowData.Rows.Count)
                    shag = dtRowData.Rows.Count;
                #region 打印数据

                // Each page's ROW repeats the bill date and payer. The date parts come from
                // strBillsDate, parsed with StrToDate.
                sbRowDate.Append("<ROW>");
                // Substring(0, 4) throws if the community ID is shorter than four characters. For
                // IDs starting with "1660", a two-digit year tag is written instead of the
                // four-digit one.
                if (LoginCommID.Substring(0, 4) == "1660")
                {
                    sbRowDate.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year.ToString().Substring(2, 2) + "</year>");
                }
                else
                {
                    sbRowDate.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                }
                sbRowDate.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                sbRowDate.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                // The payer and room are passed through SecurityElement.Escape, so characters such
                // as < and & become XML entities inside the tag.
                sbRowDate.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")" + "</yqr>");

                // cj numbers the slots on this page from 1, so the tag suffixes restart at 1 on
                // every page.
                int cj = 0;//计数
                for (int x = z * 5; x < shag; x++)
                {
                    cj = cj + 1;
                    // 摘要
                    strT = "zy" + cj.ToString();
                    // For each used slot, all eight tags are first written empty. The summary and
                    // digit tags are then written again with their values, so a cell beyond the
                    // amount's length stays blank.
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "w" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "q" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "b" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "s" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "y" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "j" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "f" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");

                    strT = "zy" + cj.ToString();
                    sbRowDate.Append("<" + strT + ">" + System.Security.SecurityElement.Escape(dtRowData.Rows[x]["zy"].ToString()) + "</" + strT + ">");

                    // Removing the decimal point leaves the digits from least to most significant
                    // when read from the end. For example, "123.45" becomes "12345", giving f=5,
                    // j=4, y=3, s=2, b=1. Only as many digits as lsj_macrod has cells are laid out.
                    char[] arr = dtRowData.Rows[x]["je"].ToString().Replace(".", "").ToCharArray();//小写金额
                    for (int i = arr.Length - 1; i >= 0 && arr.Length - 1 - i < lsj_macrod.Length; i--)
                    {
                        strT = lsj_macrod[arr.Length - 1 - i] + cj.ToString();
                        sbRowDate.Append("<" + strT + ">" + arr[i].ToString() + "</" + strT + ">");
                    }
                }

                // Every slot from cj + 1 through 6 gets empty tags. Since a page holds at most
                // five lines, slot 6 is always blank and a short last page clears its unused
                // slots.
                for (int x = cj + 1; x <= 6; x++)
                {// 清空多余摘要
                    strT = "zy" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "w" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "q" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "b" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "s" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "y" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "j" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                    strT = "f" + x.ToString();
                    sbRowDate.Append("<" + strT + ">" + "</" + strT + ">");
                }

                // The filter selects this receipt's offset rows with IsDelete = 0. It reuses the
                // sql variable, whose earlier value is not used again.
                sql = " and ReceID = " + vReceID + " and IsDelete = 0 ";
                DBComTables.Charges.TbHSPROffsetPreDetail vHSPROffsetPreDetail = new DBComTables.Charges.TbHSPROffsetPreDetail();
                vHSPROffsetPreDetail.SQLEx = sql;
                // The offset details are read again on every page, so offsetAmount is reset first.
                offsetAmount = 0;
                DataTable dt3 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref vHSPROffsetPreDetail);
                if (dt3.Rows.Count > 0)
                {
                    for (int m = 0; m < dt3.Rows.Count; m++)
                    {
                        // offsetAmount is the sum of OffsetAmount over those rows. With no rows it
                        // stays 0, which is what the remark then shows.
                        offsetAmount = offsetAmount + AppGlobal.StrToDec(dt3.Rows[m]["OffsetAmount"].ToString());
                    }
                }
                dt3.Dispose();

                // dsj adds the carry-over to the charges and late fees of all detail rows. For
                // example, 300 in charges, 5 in late fees and 20.50 carried over give 325.50.
                dsj = sum_ChargeAmount + sum_LateFeeAmount + PerSurplus;//大写总金额
                zj = sum_ChargeAmount + sum_LateFeeAmount;//总金额：账单金额+滞纳金金额

                // qf is the prior-credit amount less this receipt's offsets, and je1 is the
                // surplus balance less this receipt's carry-over. Both are recomputed on each
                // page.
                qf = PrecAmount - offsetAmount;
                je1 = SurplusAmount - PerSurplus;

                // A non-empty payment mode from LoadChargeMode replaces the header's ChargeMode.
                // Once replaced, later pages keep the replacement even if the call returns empty.
                string zhifu = LoadChargeMode(vReceID, LoginSQLConnStr); //得到收款方式
                if (zhifu != "")
                {
                    strChargeMode = zhifu;
                }
                // As with the line amounts, the decimal point is removed and digits are taken from
                // the end. For 325.50 the string is "32550", giving xxf=0, xxj=5, xxy=5, xxs=2,
                // xxb=3.
                string SSDX = dsj.ToString().Replace(".", "");
                char[] arrs = SSDX.ToCharArray();//零大写数组

                // The total and its digits appear only once per receipt: on the single page, or on
                // the last of several. The else branch handles the earlier pages.
                if (vTotalRows == 1)
                {
                    sbRowDate.Append("<dxss>" + dsj.ToString() + "</dxss>"); // 总大写金额
                    for (int i = arrs.Length - 1; i >= 0 && arrs.Length - 1 - i < x1_macrod.Length; i--)
                    {
                        sbRowDate.Append("<" + x1_macrod[arrs.Length - 1 - i] + ">" + arrs[i].ToString() + "</" + x1_macrod[arrs.Length - 1 - i] + ">");
                        sbRowDate.Append("<" + x2_macrod[arrs.Length - 1 - i] + ">" + arrs[i].ToString() + "</" + x2_macrod[arrs.Length - 1 - i] + ">");
                    }
                }
                else
                {
                    if (z + 1 == vTotalRows)
                    { //打印最后一行
                        sbRowDate.Append("<dxss>" + dsj.ToString() + "</dxss>"); // 总大写金额
                        for (int i = arrs.Length - 1; i >= 0 && arrs.Length - 1 - i < x1_macrod.Length; i--)
                        {
                            sbRowDate.Append("<" + x1_macrod[arrs.Length - 1 - i] + ">" + arrs[i].ToString() + "</" + x1_macrod[arrs.Length - 1 - i] + ">");
                            sbRowDate.Append("<" + x2_macrod[arrs.Length - 1 - i] + ">" + arrs[i].ToString() + "</" + x2_macrod[arrs.Length - 1 - i] + ">");
                        }
                    }
                    else
                    {
                        // Earlier pages get the total tags written empty. This blank set also
                        // includes an xxsw tag, which the digit loop never fills.
                        sbRowDate.Append("<dxss></dxss>"); // 总大写金额
                        sbRowDate.Append("<xxf></xxf>");
                        sbRowDate.Append("<xxj></xxj>");
                        sbRowDate.Append("<xxy></xxy>");
                        sbRowDate.Append("<xxs></xxs>");
                        sbRowDate.Append("<xxb></xxb>");
                        sbRowDate.Append("<xxq></xxq>");
                        sbRowDate.Append("<xxw></xxw>");
                        sbRowDate.Append("<xxsw></xxsw>");

                        sbRowDate.Append("<xf></xf>");
                        sbRowDate.Append("<xj></xj>");
                        sbRowDate.Append("<xy></xy>");
                        sbRowDate.Append("<xs></xs>");
                        sbRowDate.Append("<xb></xb>");
                        sbRowDate.Append("<xq></xq>");
                        sbRowDate.Append("<xw></xw>");
                    }
                }
                // The remark is rebuilt from scratch on every page, replacing the header's
                // ReceMemo. Because of this, the void suffix appears once per page rather than
                // piling up.
                strReceMemo = "本次冲抵金额:" + offsetAmount.ToString();
                strReceMemo = strReceMemo + ";本次结转:" + PerSurplus.ToString();
                strReceMemo = strReceMemo + ";本次结转余额:" + SurplusAmount.ToString();
                strReceMemo = strReceMemo + ";收款方式:" + strChargeMode;
                if (vIsDelete == 1)
                {
                    // The void marker is appended after the remark is built, so it reaches the
                    // printout.
                    strReceMemo = strReceMemo + "(作废)";
                }
                // For community 121005 the remark tag is written empty. All other communities get
                // the built remark.
                if (CommID != 121005)
                {
                    sbRowDate.Append("<bz>" + strReceMemo + "</bz>"); // 备注
                }
                else {
                    sbRowDate.Append("<bz>" + "</bz>"); // 备注
                }


                // The collector's name comes from the header, so it is empty when no header row
                // was loaded. Unlike yqr and zy, it is appended without escaping.
                sbRowDate.Append("<skr>" + strUserName + "</skr>");  // 收款人名称


                sbRowDate.Append("</ROW>");

                // The commands are the same on every page. The $RowNum$ token is written
                // literally; this code does not substitute it.
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),6</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),13</COMMAND>");

                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),6</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),7</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),8</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),9</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),10</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),11</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),12</COMMAND>");

                sbCommand.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),4</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),13</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),15</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),17</COMMAND>");


                // Each page is saved as its own record with RepID 0 and PrintTimes 1. It carries
                // the header's bill number, date, customer and room, and the login user rather
                // than the receipt's collector.
                DBComTables.Charges.TbReportReceipt vComm2 = new DBComTables.Charges.TbReportReceipt();
                vComm2.CommID = CommID;
                vComm2.RepID = 0;
                vComm2.PrintDate = strBillsDate;
                vComm2.CustID = AppGlobal.StrToLong(strCustID); //客户ID
                vComm2.RoomID = AppGlobal.StrToLong(strRoomID); 				//房间ID
                vComm2.PrintTimes = 1; 							//打印次数
                vComm2.UserCode = LoginUserCode;
                vComm2.BillsSign = strBillsSign; 			//账单编号
                vComm2.Rowdata = sbRowDate.ToString();
                vComm2.CommandData = sbCommand.ToString();

                // One insert runs per loop pass, so a receipt with three pages produces three
                // records, in page order.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref vComm2);
                #endregion
            }
            #endregion
        }
    }
}
