/*
 * Builds printable receipt data for one receipt ID and stores it page by page, through
 * TWBusinRule.Report_Receipt_Base_Insert or InsertReportReceipt. Both methods read the receipt's
 * header row: type "1" comes from the fees table and type "3" from the advance-fees table. They
 * then call Report_Receipt_Base_DeleteMain for the community and login user, and load the
 * receipt's detail rows with HSPR_New_FeesReceipts_DetailFilter. CreReceiptPrint_SDJK turns the
 * details into one text line per charge, optionally merging runs of adjacent periods, and writes
 * two lines per page as tagged text plus fixed report commands. CreReceiptPrint_CDSSJXYJ hands the
 * details to CombRows and the page layout to GetPageRow, using $Name$ token templates and five
 * lines per page.
 */
using System;
using System.Linq;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
using System.Web;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 生成打印的行数据专用收款收据2

        /// <summary>
        /// 生成打印的行数据专用收款收据2
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_SDJK(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode
            , string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {

            // An empty ID or "0" ends the call before anything is read, so the
            // Report_Receipt_Base_DeleteMain call below is skipped as well.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            // Header fields start empty and stay so when the receipt type is neither "1" nor "3"
            // or the header lookup returns no row.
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string lRenderCustName = "";


            // Running totals over all detail rows: dcTaxReckonAmount sums ChargeAmount and
            // dcOverduFine sums LateFeeAmount, and both feed the page totals after the loop.
            decimal dcTaxReckonAmount = 0; //不含税金额合计
            decimal dcOverduFine = 0; //滞纳金合计
            decimal dcPerSurplus = 0;//本次结转金额
            decimal dcSumAmount = 0;//总金额(不含税金额+滞纳金金额+预交余额)
            decimal dcSurplusAmount = 0;//预交余额

            decimal dcThisPerAmount = 0;//本次预交金额

            // Starts from the header's PrecAmount and is replaced by LoadOldSumPrecAmount when
            // that returns a non-zero amount.
            decimal dcPerAmount = 0;//预交余额
            decimal dcThisPerSurplus = 0;//本次结转余额
            decimal dcOffsetPrecAmount = 0;//本次冲抵金额
            decimal dcThisSumPreAmount = 0;//冲抵余额

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            String lSzCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDate1 = "";

            Int64 lintReceiptID = AppGlobal.StrToLong(strReceID);
            Int32 lintCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lintUseRepID = 0;
            Int32 lintIsDelete = 0;



            string lSzStanMemo = "";
            string lSzFeesMemo = "";
            string lSzFeesStateDate = ""; string lSzFeesEndDate = "";
            // Key fields of the current detail row. In merge mode a row only joins a run when all
            // of these IDs and MeterSign match the next row.
            Int64 lintChargeAmountCostID = 0;
            Int64 lintChargeAmountCustID = 0; Int64 lintChargeAmountRoomID = 0;
            Int64 lintChargeAmountHandID = 0; Int64 lintChargeAmountIncidentID = 0;
            Int64 lintChargeAmountLeaseContID = 0; Int64 lintChargeAmountContID = 0;


            // In merge mode these hold the first start reading and the latest end reading of the
            // open run, and an empty lSzStartDegree lets the next row's reading open it. lSzTotal
            // sums the run's Dosage values as text.
            string lSzStartDegree = ""; string lSzEndDegree = "";
            decimal ldcPerStanAmount = 0;
            string lSzMeterSign = ""; string lSzTotal = "";
            // lSZSubtotal holds the start date of the run being merged and lSZFymxCompStr its
            // latest end date. An empty lSZSubtotal means no run is open.
            string lSZSubtotal = "";
            string lSZFymxCompStr = "";

            string lSzStartDegreeNext = ""; string lSzEndDegreeNext = ""; string lSzDosageNext = ""; string lSzPriceNext = "";
            decimal ldcPerStanAmountNext = 0;
            string lSzMeterSignNext = "";

            // The same keys read from the look-ahead row; they are cleared after each comparison
            // and read again on the next pass.
            Int64 lintChargeAmountCostIDNext = 0;
            Int64 lintChargeAmountCustIDNext = 0; Int64 lintChargeAmountRoomIDNext = 0; Int64 lintChargeAmountHandIDNext = 0;
            Int64 lintChargeAmountIncidentIDNext = 0;
            Int64 lintChargeAmountLeaseContIDNext = 0; Int64 lintChargeAmountContIDNext = 0;


            string lSzFeesStateDateNext = "";
            string lSzFeesEndDateNext = "";
            Int64 lintChargeAmountCostIDPrev = 0;
            Int64 lintChargeAmountCustIDPrev = 0; Int64 lintChargeAmountRoomIDPrev = 0;

            // Meter values parsed out of the current row's StanMemo text with GetStanMemoValue.
            string lStartDegree = "";
            string lEndDegree = "";
            string lDosage = "";
            string lPrice = "";

            //表头
            string lSzCostName = "";

            //表头标志
            string lSZFymxHead = "";

            //处理时间
            string lSzFeesStateDateTemp = "";
            string lSzFeesEndDateTemp = "";

            //缴费要求截止日
            string lSzFeesDueDate = "";


            //欠款总额
            decimal ldcDueAmount = 0;

            //应收金额
            decimal ldcFeesAmount = 0;

            //滞纳金金额
            decimal ldcLateFeeAmount = 0;

            //表体细则
            string fymx = "";

            //合并明细的金额和滞纳金
            decimal dcChargeAmount = 0;
            // Together with dcChargeAmount above, this accumulates the open merge run; both are
            // set back to zero whenever a merged line is written.
            decimal dcLateFeeAmount = 0;

            // Which header table is read depends on strReceiptType. "1" reads the fees receipt,
            // "3" the advance-fees receipt, and any other value leaves data null so the header
            // block is skipped.
            DataTable data = null;
            if (strReceiptType == "1")
            {
                #region 物业费收取
                TbHSPRFeesReceipts lHSPRFeesReceipts = new TbHSPRFeesReceipts();
                lHSPRFeesReceipts.ReceID = lintReceiptID;
                data = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref lHSPRFeesReceipts);
                #endregion
            }
            else if (strReceiptType == "3")
            {
                #region 预交物业费
                TbHSPRAdvanceFeesReceipts lHSPRFeesReceiptsPrec = new TbHSPRAdvanceFeesReceipts();
                lHSPRFeesReceiptsPrec.ReceID = lintReceiptID;
                data = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref lHSPRFeesReceiptsPrec);
                #endregion
            }
            // Only the first returned row is used.
            if (data != null && data.Rows.Count > 0)
            {

                System.Data.DataRow dtr = data.Rows[0];
                strReceMemo = dtr["ReceMemo"].ToString();
                strBillsSign = dtr["BillsSign"].ToString();
                strCustID = dtr["CustID"].ToString();
                strRoomID = dtr["RoomID"].ToString();
                strChargeMode = dtr["ChargeMode"].ToString();
                strUserCode = dtr["UserCode"].ToString();
                strUserName = dtr["UserName"].ToString();
                strBillsDate = dtr["BillsDate"].ToString();
                strPrintTimes = dtr["PrintTimes"].ToString();
                strCustName = dtr["CustName"].ToString();
                strRoomSign = dtr["RoomSign"].ToString();
                strAuditUserName = dtr["AuditUserName"].ToString();

                // PerSurplus, SurplusAmount and PrecAmount are the figures that later make up the
                // page total and the memo text.
                dcPerSurplus = AppGlobal.StrToDec(dtr["PerSurplus"].ToString());
                lRenderCustName = dtr["RenderCustName"].ToString();
                // An empty RenderCustName falls back to the customer name.
                if (lRenderCustName == "")
                {
                    lRenderCustName = strCustName;
                }
                dcSurplusAmount = AppGlobal.StrToDec(dtr["SurplusAmount"].ToString());
                lintUseRepID = AppGlobal.StrToLong(dtr["UseRepID"].ToString());
                dcPerAmount = AppGlobal.StrToDec(dtr["PrecAmount"].ToString());
                // A zero result from LoadOldSumPrecAmount leaves the PrecAmount column value in
                // place.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(lintCommID, lintReceiptID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    dcPerAmount = OldSumPrecAmount;
                }
                lintIsDelete = AppGlobal.StrToInt(dtr["IsDelete"].ToString());
                strBillBankName = dtr["BillBankName"].ToString();
                strBankAccount = dtr["BankAccount"].ToString();
                strReferReason = dtr["ReferReason"].ToString();

                strBillsDate1 = AppGlobal.StrToDate(dtr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // The receipt's own user code wins; the login user code is only the fallback.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            // The header table is disposed once its fields have been copied into locals.
            if (data != null) { data.Dispose(); }
            BusinessRule.TWBusinRule lTWBusinRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Runs before the detail query and before any per-page insert. It is keyed by
            // community and the login user code, not by the receipt's user.
            lTWBusinRule.Report_Receipt_Base_DeleteMain(lintCommID, LoginUserCode);

            //中文汉字由系统自动带出
            DataTable dtlTemp = new DataTable();
            // Holds one finished text line per printed entry in its single fymx column; the page
            // loop below reads it two rows at a time.
            dtlTemp.Columns.Add("fymx", typeof(string));
            string lSqlEx = " and CommID = " + lintCommID
                + " and ReceID = " + lintReceiptID + "  ";


            // The merge logic compares each row only with the row after it, so only neighbouring
            // rows in the order this query returns can be merged.
            DataTable dtlSource = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                (lintCommID, lintReceiptID, AppGlobal.StrToInt(strReceiptType));

            lSZSubtotal = "";
            lSZFymxCompStr = "";
            dcLateFeeAmount = 0;
            dcChargeAmount = 0;

            // liSourceRowCount and intIndexT drive the look-ahead. intIndexT is the position of
            // dtrSource and is advanced at the bottom of the loop.
            int liSourceRowCount = dtlSource.Rows.Count;
            int intIndexT = 0;
            string lSZFymxstrTemp = "";

            foreach (System.Data.DataRow dtrSource in dtlSource.Rows)
            {
                #region 生成打印的明细数据

                lintChargeAmountCostID = AppGlobal.StrToLong(dtrSource["CostID"].ToString());
                lintChargeAmountCustID = AppGlobal.StrToLong(dtrSource["CustID"].ToString());
                lintChargeAmountRoomID = AppGlobal.StrToLong(dtrSource["RoomID"].ToString());
                lintChargeAmountIncidentID = AppGlobal.StrToLong(dtrSource["IncidentID"].ToString());
                lintChargeAmountLeaseContID = AppGlobal.StrToLong(dtrSource["LeaseContID"].ToString());
                lintChargeAmountContID = AppGlobal.StrToLong(dtrSource["ContID"].ToString());
                ldcPerStanAmount = AppGlobal.StrToDec(dtrSource["PerStanAmount"].ToString());
                lSzStanMemo = dtrSource["StanMemo"].ToString();
                lSzMeterSign = dtrSource["MeterSign"].ToString();
                lintChargeAmountHandID = AppGlobal.StrToLong(dtrSource["HandID"].ToString());
                lSzFeesMemo = dtrSource["FeesMemo"].ToString();

                lSzCostName = dtrSource["CostName"].ToString();
                lSzFeesDueDate = dtrSource["FeesDueDate"].ToString();
                // Period dates are normalised with StrDateToDate here, then parsed again with
                // StrToDate wherever they are compared or formatted.
                lSzFeesStateDate = AppGlobal.StrDateToDate(dtrSource["FeesStateDate"].ToString());
                lSzFeesEndDate = AppGlobal.StrDateToDate(dtrSource["FeesEndDate"].ToString());
                strRoomSign = dtrSource["RoomSign"].ToString();
                //缴费要求缴费截止日
                if (lSzFeesDueDate != "")
                {
                    lSZFymxHead = AppGlobal.StrToDate(lSzFeesDueDate).ToString("yyyy年MM月");
                }

                ldcDueAmount = AppGlobal.StrToDec(dtrSource["DueAmount"].ToString());
                ldcFeesAmount = AppGlobal.StrToDec(dtrSource["ChargeAmount"].ToString());
                ldcLateFeeAmount = AppGlobal.StrToDec(dtrSource["LateFeeAmount"].ToString());
                // Totals count every row whatever the merge mode, so page totals do not depend on
                // how lines are grouped. Example: rows of 100 and 50 with late fees 0 and 3 give
                // totals of 150 and 3, while ldcSumFeesAmount is 100 for the first row and 53 for
                // the second.
                dcTaxReckonAmount += ldcFeesAmount;
                dcOverduFine += ldcLateFeeAmount;
                decimal ldcSumFeesAmount = ldcFeesAmount + ldcLateFeeAmount;

                lStartDegree = AppGlobal.GetStanMemoValue(dtrSource["StanMemo"].ToString(), "StartDegree");
                lEndDegree = AppGlobal.GetStanMemoValue(dtrSource["StanMemo"].ToString(), "EndDegree");
                lDosage = AppGlobal.GetStanMemoValue(dtrSource["StanMemo"].ToString(), "Dosage");
                lPrice = AppGlobal.GetStanMemoValue(dtrSource["StanMemo"].ToString(), "Price");


                //以下为合并打印

                if (strIsComb == "1")
                {
                    // The look-ahead index wraps to 0 on the last row so a row can be read, but
                    // the last row always closes its run.
                    int lintNext = intIndexT + 1;
                    if (lintNext >= liSourceRowCount)
                    {
                        lintNext = 0;
                    }
                    //1.打印没有相邻明细
                    if (liSourceRowCount == 1)
                    {
                        // With a single detail row there is nothing to compare, so its line is
                        // built from its own readings, period and amounts.
                        DataRow dtrTemp = dtlTemp.NewRow();
                        lSZFymxstrTemp = lSzCostName;
                        if (lSzMeterSign != "")
                        {
                            lSZFymxstrTemp = lSZFymxstrTemp + "起数:" + lStartDegree;
                            lSZFymxstrTemp = lSZFymxstrTemp + ";止数:" + lEndDegree;
                            lSZFymxstrTemp = lSZFymxstrTemp + ";单价:" + lPrice;
                        }
                        else
                        {
                            // The period prints as year.month-year.month without zero padding. A
                            // January start and a March end in year Y print as "Y.1-Y.3".
                            lSZFymxstrTemp = lSZFymxstrTemp + " " + AppGlobal
                                .StrToDate(lSzFeesStateDate).Year.ToString() + "."
                                + AppGlobal.StrToDate(lSzFeesStateDate).Month.ToString()
                                + "-" + AppGlobal.StrToDate(lSzFeesEndDate).Year.ToString()
                                + "." + AppGlobal.StrToDate(lSzFeesEndDate).Month.ToString();
                        }
                        // The test is on the text form. A zero held as 0 prints nothing, but one
                        // held as 0.00 gives "0.00", which differs from "0", so it is printed.
                        if (ldcLateFeeAmount.ToString() != "0")
                        {
                            lSZFymxstrTemp = lSZFymxstrTemp + " 滞纳金:" + ldcLateFeeAmount.ToString();
                        }
                        // The trailing figure is the row's charge plus its late fee.
                        lSZFymxstrTemp = lSZFymxstrTemp + " " + ldcSumFeesAmount.ToString();
                        dtrTemp["fymx"] = lSZFymxstrTemp;
                        dtlTemp.Rows.Add(dtrTemp);
                        dtlTemp.AcceptChanges();

                    }
                    else //2.存在需要判断的两条明细
                    {
                        // On the last row lintNext has wrapped to 0, so this reads the first row,
                        // but the lintNext != 0 test below keeps the last row from merging with
                        // it.
                        DataRow dtrSourceNext = dtlSource.Rows[lintNext];
                        lintChargeAmountCostIDNext = AppGlobal.StrToLong(dtrSourceNext["CostID"].ToString());
                        lintChargeAmountCustIDNext = AppGlobal.StrToLong(dtrSourceNext["CustID"].ToString());
                        lintChargeAmountRoomIDNext = AppGlobal.StrToLong(dtrSourceNext["RoomID"].ToString());
                        lintChargeAmountHandIDNext = AppGlobal.StrToLong(dtrSourceNext["HandID"].ToString());
                        lintChargeAmountIncidentIDNext = AppGlobal.StrToLong(dtrSourceNext["IncidentID"].ToString());
                        lintChargeAmountLeaseContIDNext = AppGlobal.StrToLong(dtrSourceNext["LeaseContID"].ToString());
                        lintChargeAmountContIDNext = AppGlobal.StrToLong(dtrSourceNext["ContID"].ToString());
                        ldcPerStanAmountNext = AppGlobal.StrToDec(dtrSourceNext["PerStanAmount"].ToString());
                        lSzMeterSignNext = dtrSourceNext["MeterSign"].ToString();
                        lSzFeesStateDateTemp = AppGlobal.StrDateToDate(dtrSourceNext["FeesStateDate"].ToString());
                        lSzFeesEndDateTemp = AppGlobal.StrDateToDate(dtrSourceNext["FeesEndDate"].ToString());


                        lSzStartDegreeNext = AppGlobal.GetStanMemoValue(dtrSourceNext["StanMemo"].ToString(), "StartDegree");
                        lSzEndDegreeNext = AppGlobal.GetStanMemoValue(dtrSourceNext["StanMemo"].ToString(), "EndDegree");
                        lSzDosageNext = AppGlobal.GetStanMemoValue(dtrSourceNext["StanMemo"].ToString(), "Dosage");
                        lSzPriceNext = AppGlobal.GetStanMemoValue(dtrSourceNext["StanMemo"].ToString(), "Price");


                        // Any differing key or MeterSign closes the open run, with this row as its
                        // last member.
                        if (lintNext != 0 && lintChargeAmountCostID == lintChargeAmountCostIDNext && lintChargeAmountCustID == lintChargeAmountCustIDNext
                               && lintChargeAmountRoomID == lintChargeAmountRoomIDNext && lintChargeAmountHandID == lintChargeAmountHandIDNext
                               && lSzMeterSign == lSzMeterSignNext
                               && lintChargeAmountIncidentID == lintChargeAmountIncidentIDNext
                               && lintChargeAmountLeaseContID == lintChargeAmountLeaseContIDNext && lintChargeAmountContID == lintChargeAmountContIDNext
                               )         //判断缴费期是否相邻
                        {
                            // The periods count as adjacent when the next one starts on the day
                            // after this one ends, or on this row's end date. A row ending on a
                            // month's last day and a next row starting on the following 1st pass;
                            // a one-day gap fails.
                            if (AppGlobal.StrToDate(lSzFeesEndDate).AddDays(1) == AppGlobal.StrToDate(lSzFeesStateDateTemp)
                                || AppGlobal.StrToDate(lSzFeesEndDate) == AppGlobal.StrToDate(lSzFeesStateDateTemp))//判断缴费期如果是向前推一个月  
                            {
                                //合并明细
                                if (lSZSubtotal == "")//取首次才打印出来
                                {
                                    lSZSubtotal = lSzFeesStateDate;
                                }
                                lSZFymxCompStr = lSzFeesEndDate;

                                // Late fees always add up across the run.
                                dcLateFeeAmount += ldcLateFeeAmount;

                                if (lSzStartDegree == "")
                                {
                                    lSzStartDegree = lStartDegree;
                                }
                                lSzEndDegree = lEndDegree;
                                lSzTotal = (AppGlobal.StrToDec(lSzTotal) + AppGlobal.StrToDec(lDosage)).ToString();

                                // When this row and the next share a start date, the amount
                                // gathered so far is cleared before this row is added. Example: a
                                // run holding 80 meets a row of 20 whose next row starts the same
                                // day, so dcChargeAmount becomes 20, not 100.
                                if (AppGlobal.StrToDate(lSzFeesStateDate) == AppGlobal.StrToDate(lSzFeesStateDateTemp))
                                {
                                    dcChargeAmount = 0;
                                }
                                dcChargeAmount += ldcSumFeesAmount;
                            }
                            else
                            {
                                // Same keys but a gap between the periods: this row is folded into
                                // the run, then the run is printed and cleared.
                                if (lSZSubtotal == "")
                                {
                                    lSZSubtotal = lSzFeesStateDate;
                                }
                                lSZFymxCompStr = lSzFeesEndDate;
                                if (lSzStartDegree == "")
                                {
                                    lSzStartDegree = lStartDegree;
                                }
                                lSzEndDegree = lEndDegree;
                                lSzTotal = (AppGlobal.StrToDec(lSzTotal) + AppGlobal.StrToDec(lDosage)).ToString();
                                // Either branch ends with the run's late fee plus this row's late
                                // fee.
                                if (dcLateFeeAmount != 0)
                                {
                                    dcLateFeeAmount += ldcLateFeeAmount;
                                }
                                else
                                {
                                    dcLateFeeAmount = ldcLateFeeAmount;
                                }
                                // A zero dcChargeAmount takes this row's total directly; otherwise
                                // the same same-start-date reset as above applies before adding.
                                if (dcChargeAmount != 0)
                                {
                                    if (AppGlobal.StrToDate(lSzFeesStateDate) == AppGlobal.StrToDate(lSzFeesStateDateTemp))
                                    {
                                        dcChargeAmount = 0;
                                    }
                                    dcChargeAmount += ldcSumFeesAmount;
                                }
                                else
                                {
                                    dcChargeAmount = ldcSumFeesAmount;
                                }
                                //添加第一条明细
                                DataRow dtrTemp = dtlTemp.NewRow();
                                lSZFymxstrTemp = lSzCostName;
                                if (lSzMeterSign != "")
                                {
                                    lSZFymxstrTemp = lSZFymxstrTemp + "起数:" + lSzStartDegree;
                                    lSZFymxstrTemp = lSZFymxstrTemp + ";止数:" + lSzEndDegree;
                                    lSZFymxstrTemp = lSZFymxstrTemp + ";单价:" + AppGlobal.GetStanMemoValue(lSzStanMemo, "Price");
                                }
                                else
                                {
                                    // For non-meter items the line spans from the first row's
                                    // start month to this row's end month.
                                    lSZFymxstrTemp = lSZFymxstrTemp + " " + AppGlobal
                                        .StrToDate(lSZSubtotal).Year.ToString() + "."
                                        + AppGlobal.StrToDate(lSZSubtotal).Month.ToString()
                                        + "-" + AppGlobal.StrToDate(lSZFymxCompStr).Year.ToString()
                                        + "." + AppGlobal.StrToDate(lSZFymxCompStr).Month.ToString();
                                }
                                if (dcLateFeeAmount.ToString() != "0")
                                {
                                    lSZFymxstrTemp = lSZFymxstrTemp + " 滞纳金:" + dcLateFeeAmount.ToString();
                                }
                                lSZFymxstrTemp = lSZFymxstrTemp + " " + dcChargeAmount.ToString();
                                dtrTemp["fymx"] = lSZFymxstrTemp;
                                dtlTemp.Rows.Add(dtrTemp);
                                dtlTemp.AcceptChanges();

                                // Clearing these lets the next row open a fresh run. Any value
                                // left set would carry this run's dates, readings or amounts into
                                // the next line.
                                lSZSubtotal = "";
                                lSZFymxCompStr = "";
                                lSzStartDegree = "";
                                lSzEndDegree = "";
                                lSzTotal = "";
                                dcLateFeeAmount = 0;
                                dcChargeAmount = 0;
                            }
                        } //开始日期当前截止日期的明细不同项目就打印上一条明细
                        else
                        {

                            // The keys differ from the next row, or this is the last row, so this
                            // row closes the open run (or forms a run of one) and the line is
                            // printed.
                            if (lSZSubtotal == "")
                            {
                                lSZSubtotal = lSzFeesStateDate;
                            }
                            lSZFymxCompStr = lSzFeesEndDate;

                            // Here both amounts are simply added, with no start-date reset.
                            dcLateFeeAmount += ldcLateFeeAmount;
                            dcChargeAmount += ldcSumFeesAmount;
                            if (lSzStartDegree == "")
                            {
                                lSzStartDegree = lStartDegree;
                            }
                            lSzEndDegree = lEndDegree;
                            lSzTotal = (AppGlobal.StrToDec(lSzTotal) + AppGlobal.StrToDec(lDosage)).ToString();

                            DataRow dtrTemp = dtlTemp.NewRow();
                            lSZFymxstrTemp = lSzCostName;
                            if (lSzMeterSign != "")
                            {
                                lSZFymxstrTemp = lSZFymxstrTemp + "起数:" + lSzStartDegree;
                                lSZFymxstrTemp = lSZFymxstrTemp + ";止数:" + lSzEndDegree;
                                lSZFymxstrTemp = lSZFymxstrTemp + ";单价:" + AppGlobal.GetStanMemoValue(lSzStanMemo, "Price");
                            }
                            else
                            {
                                // The period printed here runs from the run's start date in
                                // lSZSubtotal to its end date in lSZFymxCompStr.
                                lSZFymxstrTemp = lSZFymxstrTemp + " " + AppGlobal
                                    .StrToDate(lSZSubtotal).Year.ToString() + "."
                                    + AppGlobal.StrToDate(lSZSubtotal).Month.ToString()
                                    + "-" + AppGlobal.StrToDate(lSZFymxCompStr).Year.ToString()
                                    + "." + AppGlobal.StrToDate(lSZFymxCompStr).Month.ToString();
                            }
                            // Unlike the other branches, the late-fee text here is appended with
                            // no space before it.
                            if (dcLateFeeAmount.ToString() != "0")
                            {
                                lSZFymxstrTemp = lSZFymxstrTemp + "滞纳金:" + dcLateFeeAmount.ToString();
                            }
                            lSZFymxstrTemp = lSZFymxstrTemp + " " + dcChargeAmount.ToString();
                            dtrTemp["fymx"] = lSZFymxstrTemp;
                            dtlTemp.Rows.Add(dtrTemp);
                            dtlTemp.AcceptChanges();

                            // Reset as in the branch above, so the next row starts its own run.
                            lSZSubtotal = "";
                            lSZFymxCompStr = "";
                            lSzStartDegree = "";
                            lSzEndDegree = "";
                            lSzTotal = "";
                            dcLateFeeAmount = 0;
                            dcChargeAmount = 0;
                        }
                        //缓存存储循环到此处的值              
                        lintChargeAmountCostIDPrev = lintChargeAmountCostID;
                        lintChargeAmountCustIDPrev = lintChargeAmountCustID;
                        lintChargeAmountRoomIDPrev = lintChargeAmountRoomID;

                        lSzFeesStateDateNext = lSzFeesStateDate;
                        lSzFeesEndDateNext = lSzFeesEndDate;

                        // The look-ahead keys and dates are cleared; the next iteration reads them
                        // again from its following row.
                        lintChargeAmountCostIDNext = 0;
                        lintChargeAmountCustIDNext = 0;
                        lintChargeAmountRoomIDNext = 0;
                        lSzFeesStateDateTemp = "";
                        lSzFeesEndDateTemp = "";
                    }//结束循环和判断

                }
                else //不合并
                {
                    // Without merging, each detail row becomes its own line. The amounts are
                    // assigned rather than added, so nothing carries from one row to the next.
                    if (lSZSubtotal == "")
                    {
                        lSZSubtotal = lSzFeesStateDate;
                    }
                    lSZFymxCompStr = lSzFeesEndDate;
                    dcLateFeeAmount = ldcLateFeeAmount;
                    dcChargeAmount = ldcSumFeesAmount;
                    DataRow dtrTemp = dtlTemp.NewRow();
                    lSZFymxstrTemp = lSzCostName;
                    if (lSzMeterSign != "")
                    {
                        // Readings come straight from this row's StanMemo instead of the run
                        // variables.
                        lSZFymxstrTemp = lSZFymxstrTemp + "起数:" + AppGlobal.GetStanMemoValue(lSzStanMemo, "StartDegree");
                        lSZFymxstrTemp = lSZFymxstrTemp + ";止数:" + AppGlobal.GetStanMemoValue(lSzStanMemo, "EndDegree");
                        lSZFymxstrTemp = lSZFymxstrTemp + ";单价:" + AppGlobal.GetStanMemoValue(lSzStanMemo, "Price");
                    }
                    else
                    {
                        lSZFymxstrTemp = lSZFymxstrTemp + " " + AppGlobal.StrToDate(lSzFeesStateDate)
                            .Year.ToString() + "." + AppGlobal.StrToDate(lSzFeesStateDate).Month.ToString()
                            + "-" + AppGlobal.StrToDate(lSzFeesEndDate).Year.ToString()
                            + "." + AppGlobal.StrToDate(lSzFeesEndDate).Month.ToString();
                    }
                    if (dcLateFeeAmount.ToString() != "0")
                    {
                        lSZFymxstrTemp = lSZFymxstrTemp + " 滞纳金:" + dcLateFeeAmount.ToString();
                    }
                    lSZFymxstrTemp = lSZFymxstrTemp + " " + dcChargeAmount.ToString();
                    dtrTemp["fymx"] = lSZFymxstrTemp;
                    dtlTemp.Rows.Add(dtrTemp);
                    dtlTemp.AcceptChanges();
                }
                #endregion
                // Advanced for every row in both modes, keeping the look-ahead one position past
                // the current row.
                intIndexT++;
            }// 结束循环

            dtlSource.Dispose();

            //要按专用收款单每页打印两行求出打印总页数
            int liTotalPages = 0;
            // Two lines per page, rounded up: 5 lines make 2 full pages plus 1, so 3 pages. No
            // lines give 0 pages, and then no report row is stored.
            if (dtlTemp.Rows.Count % 2 == 0)
            {
                liTotalPages = dtlTemp.Rows.Count / 2;
            }
            else
            {
                liTotalPages = dtlTemp.Rows.Count / 2 + 1;
            }

            for (int i = 0; i < liTotalPages; i++)
            {
                StringBuilder ldtReportRow = new StringBuilder("");//打印行
                StringBuilder ldtReportCommand = new StringBuilder("");//命令行
                #region 生成每行打印行发票数据
                //生成发票数据
                int intPageNum = (i + 1) * 2;
                if (intPageNum > dtlTemp.Rows.Count)
                {
                    intPageNum = dtlTemp.Rows.Count;
                }
                // Row data is tag-delimited text. pjh carries the bill sign, skrq the bill date as
                // year, month and day separated by spaces, and yqr the customer with the room in
                // brackets.
                ldtReportRow.Append("<ROW>");
                ldtReportRow.Append("<pjh>" + strBillsSign + "</pjh>");
                ldtReportRow.Append("<skrq>" + AppGlobal.StrToDate(strBillsDate).Year + " " + AppGlobal.StrToDate(strBillsDate).Month + " " + AppGlobal.StrToDate(strBillsDate).Day + "</skrq>");
                // strRoomSign is the value last copied from a detail row in the loop, which
                // replaces the header's RoomSign whenever there are details.
                // SecurityElement.Escape writes characters such as & and < as entities.
                ldtReportRow.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")" + "</yqr>");

                int ldtReportRowNum = 0;
                for (int j = i * 2; j < intPageNum; j++)
                {
                    // Slots are numbered from 1 on every page, so each page uses fymx1 and fymx2.
                    ldtReportRowNum++;

                    fymx = "fymx" + ldtReportRowNum.ToString();//生成打印中间明细内容列
                    // Each slot first gets an empty element, then the same tag again holding the
                    // escaped line text.
                    ldtReportRow.Append("<" + fymx + "></" + fymx + ">");

                    fymx = "fymx" + ldtReportRowNum.ToString();
                    ldtReportRow.Append("<" + fymx + ">" + System.Security.SecurityElement.Escape(dtlTemp.Rows[j]["fymx"].ToString()) + "</" + fymx + ">");

                }
                // Pads the page to two slots, so a page with one line gets an empty fymx2.
                for (int k = ldtReportRowNum + 1; k <= 2; k++)
                {
                    fymx = "fymx" + k.ToString();//生成打印中间明细内容列
                    ldtReportRow.Append("<" + fymx + "></" + fymx + ">");
                }

                // The offset details are queried again on every page with the same filter, the
                // receipt's rows with IsDelete = 0. Their OffsetAmount values are summed: offsets
                // of 30 and 20 give 50.
                string lSqlEx2 = " and ReceID = " + lintReceiptID + " and IsDelete = 0 ";
                DBComTables.Charges.TbHSPROffsetPreDetail lhspdOffsetPreDetail = new DBComTables.Charges.TbHSPROffsetPreDetail();
                lhspdOffsetPreDetail.SQLEx = lSqlEx2;
                DataTable dtlTemp2 = new BusinessRule.TWBusinRule(LoginSQLConnStr)
                          .HSPR_OffsetPreDetail_Base_Filter(ref lhspdOffsetPreDetail);
                dcOffsetPrecAmount = 0;
                if (dtlTemp2.Rows.Count > 0)
                {
                    for (int y = 0; y < dtlTemp2.Rows.Count; y++)
                    {
                        dcOffsetPrecAmount += AppGlobal.StrToDec(dtlTemp2.Rows[y]["OffsetAmount"].ToString());
                    }
                }
                dtlTemp2.Dispose();
                //总计
                dcSumAmount = dcTaxReckonAmount + dcOverduFine + dcPerSurplus;
                dcThisPerAmount = dcTaxReckonAmount + dcOverduFine;
                dcThisSumPreAmount = dcPerAmount - dcOffsetPrecAmount;
                dcThisPerSurplus = dcSurplusAmount - dcPerSurplus;
                // A non-empty charge mode from LoadChargeMode overrides the header's ChargeMode.
                string strChargeModeNew = LoadChargeMode(lintReceiptID, LoginSQLConnStr);
                if (strChargeModeNew != "")
                {
                    strChargeMode = strChargeModeNew;
                }

                // Totals appear only on the last page, with dxje and xxje carrying the same
                // figure. Earlier pages get both tags empty.
                if (liTotalPages == 1)
                {
                    ldtReportRow.Append("<dxje>" + dcSumAmount.ToString() + "</dxje>");//合计

                    ldtReportRow.Append("<xxje>" + dcSumAmount.ToString() + "</xxje>");
                }
                else
                {
                    if (i + 1 == liTotalPages)
                    {
                        ldtReportRow.Append("<dxje>" + dcSumAmount.ToString() + "</dxje>");//合计
                        ldtReportRow.Append("<xxje>" + dcSumAmount.ToString() + "</xxje>");
                    }
                    else
                    {
                        ldtReportRow.Append("<dxje></dxje>");//合计
                        ldtReportRow.Append("<xxje></xxje>");//合计
                    }
                }
                // The memo is rebuilt from scratch, so the header's ReceMemo is not printed here.
                // It lists the offset amount, PerSurplus and SurplusAmount, and adds "(作废)" when
                // IsDelete is 1.
                strReceMemo = "本次冲抵金额:" + dcOffsetPrecAmount.ToString();
                strReceMemo = strReceMemo + ";本次结转:" + dcPerSurplus.ToString();
                strReceMemo = strReceMemo + ";本次结转余额:" + dcSurplusAmount.ToString();
                if (lintIsDelete == 1)
                {
                    strReceMemo += "(作废)";
                }
                ldtReportRow.Append("<skfs>" + strChargeMode + "</skfs>");

                ldtReportRow.Append("<bz>" + strReceMemo + "</bz>");
                ldtReportRow.Append("<skr>" + strUserName + "</skr>");
                ldtReportRow.Append("</ROW>");
                #endregion
                #region  生成命令数据
                // Fixed command lines stored with every page; the $RowNum$ token is written into
                // CommandData as is.
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 2+(9* $RowNum$)),2</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 4+(9* $RowNum$)),2</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 4+(9* $RowNum$)),8</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 5+(9* $RowNum$)),2</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 5+(9* $RowNum$)),8</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 6+(9* $RowNum$)),2</COMMAND>");
                ldtReportCommand.Append("<COMMAND>AddNotPrintCell ( 8+(9* $RowNum$)),3</COMMAND>");
                #endregion
                #region 插入报表收据
                // One TbReportReceipt is stored per page. All pages share community, customer,
                // room, bill sign and date, with RepID 0 and PrintTimes 1.
                TbReportReceipt lTbReportReceipt = new TbReportReceipt();
                lTbReportReceipt.CommID = lintCommID;
                lTbReportReceipt.RepID = 0;
                lTbReportReceipt.PrintDate = strBillsDate;
                lTbReportReceipt.CustID = AppGlobal.StrToLong(strCustID);
                lTbReportReceipt.RoomID = AppGlobal.StrToLong(strRoomID);
                lTbReportReceipt.PrintTimes = 1;
                lTbReportReceipt.UserCode = LoginUserCode;
                lTbReportReceipt.BillsSign = strBillsSign;
                lTbReportReceipt.Rowdata = ldtReportRow.ToString();
                lTbReportReceipt.CommandData = ldtReportCommand.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref lTbReportReceipt);
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// 专用收款收据2
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_CDSSJXYJ(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode
            , string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same early exit as CreReceiptPrint_SDJK: an empty or "0" ID means no lookup, delete
            // or insert.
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string lRenderCustName = "";


            // dcChargeAmount, ldcLateFeeAmount, dcOverduFine and dcOweAmount are passed by ref to
            // CombRows. Whatever they hold after that call feeds the totals in the page loop.
            decimal dcChargeAmount = 0;
            decimal ldcLateFeeAmount = 0;
            decimal dcPerSurplus = 0;//本次结转金额
            decimal dcSumAmount = 0;//总金额
            decimal dcSurplusAmount = 0;//预交余额

            decimal dcThisPerAmount = 0;//本次收款金额

            decimal dcPerAmount = 0;//预交余额
            decimal dcThisPerSurplus = 0;//本次结转余额
            decimal dcThisSumPreAmount = 0;//冲抵余额
            decimal dcOweAmount = 0;
            decimal dcOverduFine = 0;

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            String lSzCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDate1 = "";

            Int64 lintReceiptID = AppGlobal.StrToLong(strReceID);
            Int32 lintCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lintUseRepID = 0;
            Int32 lintIsDelete = 0;



            decimal dcOffsetPrecAmount = 0;

            // The header lookup follows the same strReceiptType rule: only "1" and "3" query a
            // table.
            DataTable dtlTemp = null;
            if (strReceiptType == "1")
            {
                #region 物业费收取
                TbHSPRFeesReceipts lHSPRFeesReceipts = new TbHSPRFeesReceipts();
                lHSPRFeesReceipts.ReceID = lintReceiptID;
                dtlTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref lHSPRFeesReceipts);
                #endregion
            }
            else if (strReceiptType == "3")
            {
                #region 预交物业费
                TbHSPRAdvanceFeesReceipts lHSPRFeesReceiptsPrec = new TbHSPRAdvanceFeesReceipts();
                lHSPRFeesReceiptsPrec.ReceID = lintReceiptID;
                dtlTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref lHSPRFeesReceiptsPrec);
                #endregion
            }
            if (dtlTemp != null && dtlTemp.Rows.Count > 0)
            {
                System.Data.DataRow dtr = dtlTemp.Rows[0];
                strReceMemo = dtr["ReceMemo"].ToString();
                strBillsSign = dtr["BillsSign"].ToString();
                strCustID = dtr["CustID"].ToString();
                strRoomID = dtr["RoomID"].ToString();
                strChargeMode = dtr["ChargeMode"].ToString();
                strUserCode = dtr["UserCode"].ToString();
                strUserName = dtr["UserName"].ToString();
                strBillsDate = dtr["BillsDate"].ToString();
                strPrintTimes = dtr["PrintTimes"].ToString();
                strCustName = dtr["CustName"].ToString();
                strRoomSign = dtr["RoomSign"].ToString();
                strAuditUserName = dtr["AuditUserName"].ToString();

                dcPerSurplus = AppGlobal.StrToDec(dtr["PerSurplus"].ToString());
                lRenderCustName = dtr["RenderCustName"].ToString();
                if (lRenderCustName == "")
                {
                    lRenderCustName = strCustName;
                }
                dcSurplusAmount = AppGlobal.StrToDec(dtr["SurplusAmount"].ToString());
                lintUseRepID = AppGlobal.StrToLong(dtr["UseRepID"].ToString());
                // Unlike CreReceiptPrint_SDJK, PrecAmount is used as read, with no
                // LoadOldSumPrecAmount override.
                dcPerAmount = AppGlobal.StrToDec(dtr["PrecAmount"].ToString());
                lintIsDelete = AppGlobal.StrToInt(dtr["IsDelete"].ToString());
                strBillBankName = dtr["BillBankName"].ToString();
                strBankAccount = dtr["BankAccount"].ToString();
                strReferReason = dtr["ReferReason"].ToString();

                strBillsDate1 = AppGlobal.StrToDate(dtr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            if (dtlTemp != null) { dtlTemp.Dispose(); }
            BusinessRule.TWBusinRule lTWBusinRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Called before any page is stored, with the login user code, as in the first method.
            lTWBusinRule.Report_Receipt_Base_DeleteMain(lintCommID, LoginUserCode);

            //中文汉字由系统自动带出
            DataTable dtlTemp1 = CreDataTableTemp();
            string lSqlEx = " and CommID = " + lintCommID
                + " and ReceID = " + lintReceiptID + "  ";


            DataTable dtlSource = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                (lintCommID, lintReceiptID, AppGlobal.StrToInt(strReceiptType));

            //取出 水费和电费的抄表起始止数和用量

            StringBuilder lSbStanMemoS1 = new StringBuilder("");
            StringBuilder lSbStanMemoS2 = new StringBuilder("");
            // Two StanMemo templates with $Name$ tokens go to CombRows. The first spells out the
            // period, start and end readings, dosage and price; the second holds the period and a
            // $Num$ token.
            lSbStanMemoS1.Append("$FeesStateDate$至$FeesEndDate$");
            lSbStanMemoS1.Append(";起$StartDegree$");
            lSbStanMemoS1.Append("止$EndDegree$");
            lSbStanMemoS1.Append("用量$Dosage$");
            lSbStanMemoS1.Append("单价$Price$");
            lSbStanMemoS2.Append("$FeesStateDate$至$FeesEndDate$");
            lSbStanMemoS2.Append(";$Num$");
            // strIsComb is passed through, so any merging of rows is left to CombRows.
            CombRows(dtlSource, strIsComb, LoginCommID, lSbStanMemoS1.ToString(), lSbStanMemoS2.ToString(),
                ref dtlTemp1, ref dcChargeAmount, ref dcOverduFine, ref ldcLateFeeAmount
                , ref dcOweAmount, LoginSQLConnStr);


            //专用收款单每页打印5行求出打印总页数
            int liTotalPages = 0;
            // Five lines per page, rounded up: 11 lines make 2 full pages plus 1, so 3 pages. No
            // lines give 0 pages, and then nothing is stored.
            int intMaxRowNum = 5;
            if (dtlTemp1.Rows.Count % intMaxRowNum == 0)
            {
                liTotalPages = dtlTemp1.Rows.Count / intMaxRowNum;
            }
            else
            {
                liTotalPages = dtlTemp1.Rows.Count / intMaxRowNum + 1;
            }
            #region 通用打印模板数据

            StringBuilder lSbRepHead = new StringBuilder("");//收据头部
            StringBuilder lSbCommand = new StringBuilder("");//报表命令
            StringBuilder lSbRowData = new StringBuilder("");//发票体数据



            // Fixed receipt title, passed to GetPageRow as the receipt name together with a head
            // template whose first element holds the $RepHead$ token.
            string szRepHead = "示例公司专用收款收据";

            // The offset amount comes from LoadPreAmount once for all pages, where the first
            // method sums offset rows on every page.
            dcOffsetPrecAmount = LoadPreAmount(lintCommID, lintReceiptID, LoginSQLConnStr);
            string strChargeModeNew = LoadChargeMode(lintReceiptID, LoginSQLConnStr);
            if (strChargeModeNew != "")
            {
                strChargeMode = strChargeModeNew;
            }


            int lPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int iPage = 1;
            // Print history is fetched only for receipts printed more than once, and always with
            // page number 1.
            if (lPrintTimes > 1)
            {
                strPrintHis = GetPrintHis(lintReceiptID, lintCommID, strBillsSign, lPrintTimes, iPage, LoginSQLConnStr);
            }

            //打印表头模板
            lSbRepHead.Append("<head>$RepHead$</head>");
            lSbRepHead.Append("<xqmc>$CommName$</xqmc>");
            lSbRepHead.Append("<nyr>$Year$-$Month$-$Day$ </nyr>");
            lSbRepHead.Append("<yqr>$RoomSign$  $CustName$</yqr>");
            lSbRepHead.Append("<skfs>" + strChargeMode + "</skfs>");
            // A multi-page receipt adds page and page-count tokens after the bill number.
            if (liTotalPages == 1)
            {
                lSbRepHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                lSbRepHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }


            //3个字段名称
            string[] gdField = new string[] { "fy", "zy", "je" };
            string[] gdField1 = new string[] { "CostName", "Summary", "TotalAmount" };

            //打印表尾模板
            lSbCommand.Append("<dxss>$PaidAmount$</dxss>");
            lSbCommand.Append("<xxss>$PaidAmount$</xxss>");
            // The escaped receipt memo comes first, ahead of the fixed token list. A receipt with
            // IsDelete of 1 gets "(作废)" appended after the tokens.
            string lSzMemoBottom = System.Security.SecurityElement.Escape(strReceMemo) + "预交金额:$LastSumPrecAmount$;本次冲抵金额:$OffsetPrecAmount$;冲抵余额:$ThisSumPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;";
            if (lintIsDelete == 1)
            {
                lSzMemoBottom += "(作废)";
            }
            lSbCommand.Append("<bz>" + lSzMemoBottom + "</bz>");

            // The row-data template holds only the cashier token, and strUserName is passed to
            // GetPageRow alongside it.
            lSbRowData.Append("<skr>$UserName$</skr>");

            // Each page gets fresh builders, which GetPageRow fills through ref before they are
            // stored.
            for (int j = 0; j < liTotalPages; j++)
            {
                //发票体清单
                StringBuilder lSbRowdata = new StringBuilder("");
                StringBuilder lSbCommandM = new StringBuilder("");

                // These totals are recomputed on each page from values that do not change in the
                // loop, so every page sees the same figures. dcThisSumPreAmount is PrecAmount less
                // the offset: 300 less 120 leaves 180. dcSumAmount is dcOverduFine plus
                // ldcLateFeeAmount plus dcPerSurplus.
                dcThisPerSurplus = dcSurplusAmount - dcPerSurplus;
                dcThisPerAmount = dcChargeAmount + ldcLateFeeAmount;
                dcSumAmount = dcOverduFine + ldcLateFeeAmount + dcPerSurplus;
                dcThisSumPreAmount = dcPerAmount - dcOffsetPrecAmount;

                // GetPageRow gets the page index j, the page count and page size, the header and
                // total values, the three templates and the field arrays. It writes this page's
                // row text and command text into the two builders.
                GetPageRow(dtlTemp1, liTotalPages, j, intMaxRowNum, 
                    ref lSbRowdata, ref lSbCommandM,
                    //收据名称
                    szRepHead,
                    //小区名称
                    strCommName,
                    //客户名
                    strCustName,
                    //房间号
                    strRoomSign,
                    //业务日期
                    strBillsDate,
                    //发票号
                    strBillsSign,
                    //总计
                    dcThisPerAmount,
                    //合计
                    dcSumAmount,
                    dcOweAmount,
                    //预交余额
                    dcPerAmount,
                    //冲抵金额
                    dcOffsetPrecAmount,
                    //冲抵预交余额
                    dcThisSumPreAmount,
                    //本次结转余额
                    dcThisPerSurplus,
                    //本次结转金额
                    dcPerSurplus,
                    //预交余额
                    dcSurplusAmount,
                    //收款方式
                    strChargeMode, strBillBankName,
                //银行账户
                strBankAccount,
                //备注
                strReceMemo,
                //收款员
                strUserName,
                //租户姓名
                lRenderCustName,
                strReferReason,
                strAuditUserName,
                strPrintHis, lPrintTimes,
                //是否有效
                lintIsDelete,
                //小区编码
                lintCommID
                , lSbRepHead.ToString(), lSbCommand.ToString(), lSbRowData.ToString()
                //发票拆分字符
                , gdField, gdField1

                , true
                );
                #region 保存数据
                //保存存根数据到临时报表收据表中
                InsertReportReceipt(lintCommID, strBillsDate, strCustID, strRoomID, LoginUserCode
                    , strBillsSign, lSbRowdata.ToString(), lSbCommandM.ToString(), LoginSQLConnStr);
                #endregion

            }
            #endregion
        }
    }
}
