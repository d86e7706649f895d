/*
 * Builds the page records used to print one receipt. It reads the receipt header, from the fees
 * table when strReceiptType is "1" or the advance-fees table when it is "3". It then removes
 * earlier records for the community and login user and turns the receipt's detail rows into
 * summary and amount lines. Each page of up to three lines is stored as one XML row through
 * Report_Receipt_Base_Insert. When strIsComb is "1", adjacent detail rows with equal keys and
 * touching periods are merged into one line; otherwise each detail row is its own line. An empty
 * or "0" receipt key returns without doing anything.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;

using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 3合1普通票据打印，没打印记录，从物业收费表中读取数据
        /// </summary>
        public void CreReceiptPrint_SWFP3h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //如果票据Key为空，或0，则直接返回

            if (strReceID == "" || strReceID == "0")//数据有效性检查
            {

            }
            else
            {
                //1.1构造需要打印的数据
                string strPayTrustMemo = "";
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
                decimal decPerSurplus = 0;
                string strRenderCustName = "";//缴款人
                // Index 0 is the rightmost digit of a line amount once its decimal point is
                // removed. A line's tag is one of these names followed by its slot number 1 to 3,
                // so f2 is the fen digit of the second line on a page.
                string[] strRepContent = new string[] { "f", "j", "y", "s", "b", "q", "w" };//分、角、元、十、百、千、万     
                // These are the same digit positions plus hundred-thousand for the receipt total,
                // with tags prefixed "xx". They are filled from decAmount on the last page only.
                string[] strDaXiaRepContent = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };//分、角、元、十、百、千、万、十万

                // Holds the tag name being written at the moment. It is reused for every element,
                // so it has no meaning between appends.
                string strXmlContent = "";

                decimal decSurplusAmount = 0;//        本次结余        
                long lngUseRepID = 0;//        使用报表ID        
                decimal decPrecAmount = 0;//        期初预收
                int intIsDelete = 0;//    是否作废
                decimal decSumChargeAmount = 0;//        实收金额合计
                decimal decSumLateFeeAmount = 0;//        滞纳金合计
                // Set on each page as summed charges plus summed late fees plus decPerSurplus. It
                // is printed both as text and digit by digit on the last page.
                decimal decAmount = 0;//        票据金额
                decimal decCurSurplusAmount = 0;
                decimal decOffsetAmount = 0;//        本次冲抵金额
                decimal decAcceptSumAmount = 0;
                decimal decCurPrecAmount = 0;

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                string strBillsDate1 = "";

                long lngReceID = AppGlobal.StrToLong(strReceID);
                int intCommID = AppGlobal.StrToInt(LoginCommID);

                string mCostName = "";
                string mFeesDueDate = "";
                string mFeesStateDate = "";
                string mFeesEndDate = "";
                // Late fees summed over the rows of the line being built. It is printed after 滞纳金:
                // and reset to 0 whenever that line is written.
                decimal decCloseStateDateCostAmount = 0;
                // Running amount of the line being built, with charge and late fee together. It
                // becomes the line's je value and is reset after the line is written.
                decimal mChargeAmount = 0;
                decimal mRowChargeAmount = 0;
                decimal mLateFeeAmount = 0;
                decimal mDueAmount = 0;
                decimal mRowDueAmount = 0;
                // Keys read from the next detail row. A row continues a merged run only when
                // these, together with the meter sign and PerStanAmount, equal its own.
                long OldCostID = 0; long OldCustID = 0; long OldRoomID = 0; long OldHandID = 0; long OldIncidentID = 0; long OldLeaseContID = 0; long OldContID = 0;
                string OldMeterSign = "";
                decimal OldPerStanAmount = 0;
                string mStanMemo = "", mMeterSign = "";
                string mMemo = "";
                long mCostID = 0; long mCustID = 0; long mRoomID = 0; long mHandID = 0; long mIncidentID = 0; long mLeaseContID = 0; long mContID = 0;
                decimal mPerStanAmount = 0;
                string mNextFeesStateDate = "";
                string mNextFeesEndDate = "";
                long lngLastCostID = 0; long lngLastCustID = 0; long lngLastRoomID = 0;
                string strLastFeesStateDate = ""; string strLastFeesEndDate = "";
                // Dates of the line being built. The start is taken from the first row of a run
                // and the end from the latest row; an empty start marks a fresh run.
                string mCombFeesStateDate = ""; string mCombFeesEndDate = "";

                // Meter figures of a run. The start reading comes from its first row, the end
                // reading from its latest row, and the dosage is summed as decimals over all its
                // rows.
                string sStartDegree = ""; string sEndDegree = ""; string sDosage = ""; string sPrice = "";
                string sMyStartDegree = ""; string sMyEndDegree = ""; string sMyDosage = "";
                string sNextStartDegree = ""; string sNextEndDegree = ""; string sNextDosage = ""; string sNextPrice = "";

                string strMonthSum = "";
                DataTable dr_Main = null;
                // Only types "1" and "3" load a header. Any other type leaves dr_Main null, so
                // every header field keeps its empty or zero default.
                if (strReceiptType == "1")
                {
                    //1.2读取打印的数据
                    TbHSPRFeesReceipts HSPR_FeesReceipts = new TbHSPRFeesReceipts();
                    // ReceID is the only value set on the entity, so it is the filter for the
                    // header lookup.
                    HSPR_FeesReceipts.ReceID = lngReceID;
                    dr_Main = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref HSPR_FeesReceipts);
                }
                else if (strReceiptType == "3")
                {
                    TbHSPRAdvanceFeesReceipts rs = new TbHSPRAdvanceFeesReceipts();
                    rs.ReceID = lngReceID;
                    dr_Main = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref rs);
                }
                // Only the first header row is read; a missing header leaves the defaults in
                // place.
                if (dr_Main != null && dr_Main.Rows.Count > 0)
                {
                    DataRow drMain = dr_Main.Rows[0];
                    strPayTrustMemo = drMain["ReceMemo"].ToString();//票据打印数据        
                    strBillsSign = drMain["BillsSign"].ToString();
                    strCustID = drMain["CustID"].ToString();
                    strRoomID = drMain["RoomID"].ToString();
                    strChargeMode = drMain["ChargeMode"].ToString();
                    strUserCode = drMain["UserCode"].ToString();
                    strUserName = drMain["UserName"].ToString();
                    strBillsDate = drMain["BillsDate"].ToString();
                    strPrintTimes = drMain["PrintTimes"].ToString();
                    strCustName = drMain["CustName"].ToString();
                    strRoomSign = drMain["RoomSign"].ToString();
                    strAuditUserName = drMain["AuditUserName"].ToString();
                    decPerSurplus = AppGlobal.StrToDec(drMain["PerSurplus"].ToString());
                    strRenderCustName = drMain["RenderCustName"].ToString();
                    // The payer falls back to the customer name when the receipt names no separate
                    // payer.
                    if (strRenderCustName == "") { strRenderCustName = strCustName; }
                    decSurplusAmount = AppGlobal.StrToDec(drMain["SurplusAmount"].ToString());
                    lngUseRepID = AppGlobal.StrToLong(drMain["UseRepID"].ToString());
                    decPrecAmount = AppGlobal.StrToDec(drMain["PrecAmount"].ToString());
                    // A nonzero total from LoadOldSumPrecAmount replaces the header's PrecAmount;
                    // a zero total keeps the header value.
                    decimal OldSumPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                    if (OldSumPrecAmount != 0)
                    {
                        decPrecAmount = OldSumPrecAmount;
                    }
                    intIsDelete = AppGlobal.StrToInt(drMain["IsDelete"].ToString());
                    strBillBankName = drMain["BillBankName"].ToString();
                    strBankAccount = drMain["BankAccount"].ToString();
                    strReferReason = drMain["ReferReason"].ToString();
                    strBillsDate1 = AppGlobal.StrToDate(drMain["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
                // The user code falls back to the login user when the header gives none.
                if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }
                if (dr_Main != null) { dr_Main.Dispose(); }
                //1.3清除之前的记录
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

                //4.2'读取明细表        
                DataTable drDetail = new DataTable();
                drDetail.Columns.Add("zy");
                drDetail.Columns.Add("je");
                string sqlEx = " and CommID = " + intCommID + " and ReceID = " + lngReceID + "  ";
                // Detail rows are loaded by community, receipt key and the numeric receipt type.
                // Their order decides which rows are neighbours, and so which rows can be merged.
                DataTable dr_Detail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
                mCombFeesStateDate = "";
                mCombFeesEndDate = "";
                decCloseStateDateCostAmount = 0;
                mChargeAmount = 0;
                // iRowCount and intRowIndex let each row find the row after it for the merge test.
                int iRowCount = dr_Detail.Rows.Count;
                int intRowIndex = 0;
                string strDetailMemo = "";
                foreach (DataRow dr in dr_Detail.Rows)
                {
                    mCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    mCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                    mRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                    mIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                    mLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                    mContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                    mPerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                    mStanMemo = dr["StanMemo"].ToString();
                    mMeterSign = dr["MeterSign"].ToString();
                    mHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                    mMemo = dr["FeesMemo"].ToString();
                    mCostName = dr["CostName"].ToString();
                    mFeesDueDate = dr["FeesDueDate"].ToString();
                    mFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                    mFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                    // Each detail row overwrites RoomSign, so the page header shows the room of
                    // the last detail row.
                    strRoomSign = dr["RoomSign"].ToString();
                    if (mFeesDueDate != "")
                    {
                        strMonthSum = AppGlobal.StrToDate(mFeesDueDate).ToString("yyyy年MM月");
                    }
                    mRowDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                    mRowChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                    mLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    // The receipt totals add up every detail row whether or not it is merged, so
                    // the printed total is the same with or without strIsComb.
                    decSumChargeAmount = decSumChargeAmount + mRowChargeAmount;
                    decSumLateFeeAmount = decSumLateFeeAmount + mLateFeeAmount;
                    // A line amount includes the late fee: a charge of 100 with a late fee of 5
                    // gives 105.
                    mDueAmount = mRowChargeAmount + mLateFeeAmount;
                    // Readings, usage and price are looked up by key in the row's StanMemo text.
                    sMyStartDegree = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "StartDegree");
                    sMyEndDegree = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "EndDegree");
                    sMyDosage = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "Dosage");
                    sPrice = AppGlobal.GetStanMemoValue(dr["StanMemo"].ToString(), "Price");
                    // Merging only compares a row with the one directly after it, so two rows join
                    // only when they are adjacent in the loaded order.
                    if (strIsComb == "1")//设置了捆绑标志       
                    {
                        // j is the index of the next row. On the last row it wraps to 0 so a row
                        // can be read, but the last row always closes its run. With three rows,
                        // row 2 reads row 0.
                        int j = intRowIndex + 1;
                        if (j >= iRowCount) { j = 0; }
                        // A single detail row is printed as is. Its amount is its charge plus
                        // late fee, and its late fee is its own.
                        if (iRowCount == 1)
                        {//数据行一行就直接放入数据       
                            DataRow dr_detail = drDetail.NewRow();
                            strDetailMemo = mCostName;
                            if (mMeterSign != "")
                            {
                                strDetailMemo = strDetailMemo + "起数:" + sMyStartDegree;
                                strDetailMemo = strDetailMemo + ";止数:" + sMyEndDegree;
                                strDetailMemo = strDetailMemo + ";用量:" + sMyDosage;
                                strDetailMemo = strDetailMemo + ";单价:" + sPrice;
                            }
                            else
                            {
                                // Cost names containing 车位 print both full dates. Other costs
                                // print only year/month-year/month.
                                if (mCostName.IndexOf("车位") > -1)
                                {
                                    // Each date is joined as a full DateTime text, time part
                                    // included, in the current culture's format.
                                    strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mFeesStateDate) + "-" + AppGlobal.StrToDate(mFeesEndDate);
                                }
                                else
                                {
                                    strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mFeesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mFeesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mFeesEndDate).Month.ToString();
                                }
                            }
                            // The late-fee text is added only when the row's late fee text
                            // differs from "0".
                            if (mLateFeeAmount.ToString() != "0")
                            {
                                strDetailMemo = strDetailMemo + "滞纳金:" + mLateFeeAmount.ToString();
                            }
                            dr_detail["zy"] = strDetailMemo;
                            dr_detail["je"] = mDueAmount.ToString();
                            drDetail.Rows.Add(dr_detail);
                            drDetail.AcceptChanges();
                        }
                        else
                        {
                            // On the last row the neighbour is row 0. The j != 0 test below keeps
                            // that pair from joining, so the last row always closes the run.
                            DataRow dr_temp = dr_Detail.Rows[j];
                            OldCostID = AppGlobal.StrToLong(dr_temp["CostID"].ToString());
                            OldCustID = AppGlobal.StrToLong(dr_temp["CustID"].ToString());
                            OldRoomID = AppGlobal.StrToLong(dr_temp["RoomID"].ToString());
                            OldHandID = AppGlobal.StrToLong(dr_temp["HandID"].ToString());
                            OldIncidentID = AppGlobal.StrToLong(dr_temp["IncidentID"].ToString());
                            OldLeaseContID = AppGlobal.StrToLong(dr_temp["LeaseContID"].ToString());
                            OldContID = AppGlobal.StrToLong(dr_temp["ContID"].ToString());
                            OldPerStanAmount = AppGlobal.StrToDec(dr_temp["PerStanAmount"].ToString());
                            OldMeterSign = dr_temp["MeterSign"].ToString();
                            mNextFeesStateDate = AppGlobal.StrDateToDate(dr_temp["FeesStateDate"].ToString());
                            mNextFeesEndDate = AppGlobal.StrDateToDate(dr_temp["FeesEndDate"].ToString());
                            sNextStartDegree = AppGlobal.GetStanMemoValue(dr_temp["StanMemo"].ToString(), "StartDegree");
                            sNextEndDegree = AppGlobal.GetStanMemoValue(dr_temp["StanMemo"].ToString(), "EndDegree");
                            sNextDosage = AppGlobal.GetStanMemoValue(dr_temp["StanMemo"].ToString(), "Dosage");
                            sNextPrice = AppGlobal.GetStanMemoValue(dr_temp["StanMemo"].ToString(), "Price");

                            // j != 0 stops the last row from joining row 0. The remaining tests
                            // require CostID, CustID, RoomID, HandID, MeterSign, IncidentID,
                            // LeaseContID, ContID and PerStanAmount to all match the next row.
                            if (j != 0 && OldCostID == mCostID && OldCustID == mCustID && OldRoomID == mRoomID && OldHandID == mHandID && OldMeterSign == mMeterSign
                                && mIncidentID == OldIncidentID && mLeaseContID == OldLeaseContID && mContID == OldContID && mPerStanAmount == OldPerStanAmount)
                            {
                                // The periods touch when the next row starts on the day after this
                                // row ends, or on the same day it ends. For example, a row ending
                                // on a month's last day touches a row starting on the first of the
                                // next month.
                                if (AppGlobal.StrToDate(mFeesEndDate).AddDays(1) == AppGlobal.StrToDate(mNextFeesStateDate) || AppGlobal.StrToDate(mFeesEndDate) == AppGlobal.StrToDate(mNextFeesStateDate))
                                {
                                    // The run start is fixed by its first row; each later row only
                                    // moves the end forward.
                                    if (mCombFeesStateDate == "") { mCombFeesStateDate = mFeesStateDate; }
                                    mCombFeesEndDate = mFeesEndDate;
                                    // This row's late fee joins the run. Nothing is written yet,
                                    // because the line is written by the row that closes the run.
                                    decCloseStateDateCostAmount = decCloseStateDateCostAmount + mLateFeeAmount;
                                    //滞纳金捆绑合并        
                                    if (sStartDegree == "") { sStartDegree = sMyStartDegree; }
                                    sEndDegree = sMyEndDegree;
                                    sDosage = (AppGlobal.StrToDec(sDosage) + AppGlobal.StrToDec(sMyDosage)).ToString();
                                    // When the next row starts on the same date as this one, the
                                    // running amount restarts with this row's amount instead of
                                    // adding to it.
                                    if (AppGlobal.StrToDate(mNextFeesStateDate) == AppGlobal.StrToDate(mFeesStateDate))
                                    {
                                        mChargeAmount = 0;
                                    }
                                    mChargeAmount = mChargeAmount + mDueAmount;
                                }
                                else
                                {
                                    // With matching keys but a gap in periods, a line is written
                                    // from the accumulated values, including this row. The dates,
                                    // readings, usage and amounts are then cleared for the next line.
                                    if (mCombFeesStateDate == "") { mCombFeesStateDate = mFeesStateDate; }
                                    mCombFeesEndDate = mFeesEndDate;
                                    if (sStartDegree == "") { sStartDegree = sMyStartDegree; }
                                    sEndDegree = sMyEndDegree;
                                    sDosage = (AppGlobal.StrToDec(sDosage) + AppGlobal.StrToDec(sMyDosage)).ToString();
                                    //滞纳金捆绑合并        
                                    if (decCloseStateDateCostAmount != 0)
                                    {
                                        decCloseStateDateCostAmount = decCloseStateDateCostAmount + mLateFeeAmount;
                                    }
                                    else
                                    {
                                        decCloseStateDateCostAmount = mLateFeeAmount;
                                    }
                                    // Apart from the same-start restart, both branches add this
                                    // row's amount to the run total.
                                    if (mChargeAmount != 0)
                                    {
                                        if (AppGlobal.StrToDate(mNextFeesStateDate) == AppGlobal.StrToDate(mFeesStateDate))
                                        {
                                            mChargeAmount = 0;
                                        }
                                        mChargeAmount = mChargeAmount + mDueAmount;
                                    }
                                    else
                                    {
                                        mChargeAmount = mDueAmount;
                                    }
                                    DataRow dr_detail = drDetail.NewRow();
                                    strDetailMemo = mCostName;
                                    if (mMeterSign != "")
                                    {
                                        strDetailMemo = strDetailMemo + "起数:" + sStartDegree;
                                        strDetailMemo = strDetailMemo + ";止数:" + sEndDegree;
                                        strDetailMemo = strDetailMemo + ";用量:" + sDosage;
                                        // The printed price is that of the current row, which is
                                        // the last row of the run.
                                        strDetailMemo = strDetailMemo + ";单价:" + AppGlobal.GetStanMemoValue(mStanMemo, "Price");
                                    }
                                    else
                                    {
                                        if (mCostName.IndexOf("车位") > -1)
                                        {
                                            strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate) + "-" + AppGlobal.StrToDate(mCombFeesEndDate);
                                        }
                                        else
                                        {
                                            strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mCombFeesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesEndDate).Month.ToString();
                                        }
                                    }
                                    // Merged late fees are shown when their total's text differs
                                    // from "0". The je amount already includes them, because each
                                    // row's amount carries its own late fee.
                                    if (decCloseStateDateCostAmount.ToString() != "0")
                                    {
                                        strDetailMemo = strDetailMemo + "滞纳金:" + decCloseStateDateCostAmount.ToString();
                                    }
                                    dr_detail["zy"] = strDetailMemo;
                                    dr_detail["je"] = mChargeAmount.ToString();
                                    drDetail.Rows.Add(dr_detail);
                                    drDetail.AcceptChanges();
                                    // Clearing the run state makes the next row start a fresh line
                                    // with its own dates, readings and amounts.
                                    mCombFeesStateDate = "";
                                    mCombFeesEndDate = "";
                                    sStartDegree = "";
                                    sEndDegree = "";
                                    sDosage = "";
                                    decCloseStateDateCostAmount = 0;
                                    mChargeAmount = 0;
                                }
                            }
                            else//值不相等        
                            {
                                // Reached when the keys differ or on the last row. Example: rows A
                                // (charge 100, fee 0) and B (charge 100, fee 5) have equal keys
                                // and touching periods. At A the run holds 100. At B the line is
                                // written with je 205 and 滞纳金:5.
                                if (mCombFeesStateDate == "") { mCombFeesStateDate = mFeesStateDate; }
                                mCombFeesEndDate = mFeesEndDate;
                                decCloseStateDateCostAmount = decCloseStateDateCostAmount + mLateFeeAmount;
                                mChargeAmount = mChargeAmount + mDueAmount;
                                if (sStartDegree == "") { sStartDegree = sMyStartDegree; }
                                sEndDegree = sMyEndDegree;
                                sDosage = (AppGlobal.StrToDec(sDosage) + AppGlobal.StrToDec(sMyDosage)).ToString();
                                DataRow dr_detail = drDetail.NewRow();
                                strDetailMemo = mCostName;
                                if (mMeterSign != "")
                                {
                                    strDetailMemo = strDetailMemo + "起数:" + sStartDegree;
                                    strDetailMemo = strDetailMemo + ";止数:" + sEndDegree;
                                    strDetailMemo = strDetailMemo + ";用量:" + sDosage;
                                    strDetailMemo = strDetailMemo + ";单价:" + AppGlobal.GetStanMemoValue(mStanMemo, "Price");
                                }
                                else
                                {
                                    if (mCostName.IndexOf("车位") > -1)
                                    {
                                        strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate) + "-" + AppGlobal.StrToDate(mCombFeesEndDate);
                                    }
                                    else
                                    {
                                        strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mCombFeesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesEndDate).Month.ToString();
                                    }
                                }
                                if (decCloseStateDateCostAmount.ToString() != "0")
                                {
                                    strDetailMemo = strDetailMemo + "滞纳金:" + decCloseStateDateCostAmount.ToString();
                                }
                                dr_detail["zy"] = strDetailMemo;
                                dr_detail["je"] = mChargeAmount.ToString();
                                drDetail.Rows.Add(dr_detail);
                                drDetail.AcceptChanges();

                                mCombFeesStateDate = "";
                                mCombFeesEndDate = "";
                                sStartDegree = "";
                                sEndDegree = "";
                                sDosage = "";
                                decCloseStateDateCostAmount = 0;
                                mChargeAmount = 0;
                            }
                            //记住本行数据的Key       
                            lngLastCostID = mCostID;
                            lngLastCustID = mCustID;
                            lngLastRoomID = mRoomID;
                            strLastFeesStateDate = mFeesStateDate;
                            strLastFeesEndDate = mFeesEndDate;
                            OldCostID = 0;
                            OldCustID = 0;
                            OldRoomID = 0;
                            //
                            mNextFeesStateDate = "";
                            mNextFeesEndDate = "";
                        }
                    }
                    else
                    {//捆绑没选定，       
                        // Without merging, each row is written on its own. Clearing
                        // mCombFeesStateDate after the row keeps the next row from inheriting this
                        // start date.
                        if (mCombFeesStateDate == "") { mCombFeesStateDate = mFeesStateDate; }
                        mCombFeesEndDate = mFeesEndDate;
                        // The late fee and the amount are assigned rather than added, so nothing
                        // carries over from one row to the next.
                        decCloseStateDateCostAmount = mLateFeeAmount;
                        mChargeAmount = mDueAmount;
                        DataRow dr_detail = drDetail.NewRow();
                        strDetailMemo = mCostName;
                        if (mMeterSign != "")
                        {
                            // Readings are read straight from this row's StanMemo, not from the
                            // run variables used for merging.
                            strDetailMemo = strDetailMemo + "起数:" + AppGlobal.GetStanMemoValue(mStanMemo, "StartDegree");
                            strDetailMemo = strDetailMemo + ";止数:" + AppGlobal.GetStanMemoValue(mStanMemo, "EndDegree");
                            strDetailMemo = strDetailMemo + ";用量:" + AppGlobal.GetStanMemoValue(mStanMemo, "Dosage");
                            strDetailMemo = strDetailMemo + ";单价:" + AppGlobal.GetStanMemoValue(mStanMemo, "Price");
                        }
                        else
                        {
                            if (mCostName.IndexOf("车位") > -1)
                            {
                                strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate) + "-" + AppGlobal.StrToDate(mCombFeesEndDate);
                            }
                            else
                            {
                                strDetailMemo = strDetailMemo + "时间:" + AppGlobal.StrToDate(mCombFeesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mCombFeesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mCombFeesEndDate).Month.ToString();
                            }
                        }
                        if (decCloseStateDateCostAmount.ToString() != "0")
                        {
                            strDetailMemo = strDetailMemo + "滞纳金:" + decCloseStateDateCostAmount.ToString();
                        }
                        dr_detail["zy"] = strDetailMemo;
                        dr_detail["je"] = mChargeAmount.ToString();
                        drDetail.Rows.Add(dr_detail);
                        drDetail.AcceptChanges();
                        mCombFeesStateDate = "";
                    }
                    intRowIndex = intRowIndex + 1;
                }
                dr_Detail.Dispose();
                //每页3行明细        
                int intPageRows = 0;
                // There are three lines per page, so the page count is the line count divided by 3
                // and rounded up. Seven lines give three pages and six give two. Zero lines give
                // no pages, so no record is inserted.
                if (drDetail.Rows.Count % 3 == 0)
                {
                    intPageRows = drDetail.Rows.Count / 3;
                }
                else
                {
                    intPageRows = drDetail.Rows.Count / 3 + 1;
                }

                for (int intPageItem = 0; intPageItem < intPageRows; intPageItem++)
                {
                    // strCommand collects the ROW XML of this page, and strCommandData the print
                    // commands stored with it.
                    StringBuilder strCommand = new StringBuilder("");
                    StringBuilder strCommandData = new StringBuilder("");

                    // One past the last line index on this page, capped at the line count. With
                    // seven lines, page index 2 covers only line index 6.
                    int intPageItemCount = (intPageItem + 1) * 3;
                    if (intPageItemCount > drDetail.Rows.Count)
                    {
                        intPageItemCount = drDetail.Rows.Count;
                    }
                    strCommand.Append("<ROW>");
                    strCommand.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                    strCommand.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                    strCommand.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                    // Customer and room text are XML-escaped because they are placed inside
                    // element content.
                    strCommand.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")" + "</yqr>");

                    // j numbers the slots 1 to 3 on this page and is later used to find the first
                    // unused slot.
                    int j = 0;
                    for (int i = (intPageItem) * 3; i < intPageItemCount; i++)
                    {
                        // Each slot first gets empty zy and digit elements, so digit positions the
                        // amount does not reach still appear. The filled elements with the same
                        // names follow them.
                        j = j + 1;
                        strXmlContent = "zy" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "w" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "q" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "b" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "s" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "y" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "j" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "f" + j.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");

                        strXmlContent = "zy" + j.ToString();
                        strCommand.Append("<" + strXmlContent + ">" + System.Security.SecurityElement.Escape(drDetail.Rows[i]["zy"].ToString()) + "</" + strXmlContent + ">");
                        //
                        char[] cm = drDetail.Rows[i]["je"].ToString().Replace(".", "").ToCharArray();//转换成数组
                        // With the decimal point removed, counting from the right gives f, j, y
                        // and so on: "1234.50" becomes 123450, giving f=0, j=5, y=4, s=3, b=2 and
                        // q=1. This mapping lines up only when the text has two decimal places.
                        // The loop stops after seven digits, so nothing above 万 is written.
                        for (int ij = cm.Length - 1; ij >= 0 && cm.Length - 1 - ij < strRepContent.Length; ij--)
                        {
                            strXmlContent = strRepContent[cm.Length - 1 - ij] + j.ToString();
                            strCommand.Append("<" + strXmlContent + ">" + cm[ij].ToString() + "</" + strXmlContent + ">");
                        }

                    }
                    // Slots after the last used one, up to 3, get empty elements, so every page
                    // carries all three slots.
                    for (int i = j + 1; i <= 3; i++)
                    {
                        strXmlContent = "zy" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "w" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "q" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "b" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "s" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "y" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "j" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                        strXmlContent = "f" + i.ToString();
                        strCommand.Append("<" + strXmlContent + "></" + strXmlContent + ">");
                    }

                    string strSQLEx = "";
                    // Selects this receipt's offset records whose IsDelete is 0.
                    strSQLEx = " and ReceID = " + lngReceID + " and IsDelete = 0 ";
                    TbHSPROffsetPreDetail tDetail = new TbHSPROffsetPreDetail();
                    tDetail.SQLEx = strSQLEx;
                    DataTable dr_Det = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref tDetail);
                    // The offset total is reset and summed again on each page, giving the same
                    // value every time.
                    decOffsetAmount = 0;
                    if (dr_Det.Rows.Count > 0)
                    {
                        for (int jh = 0; jh < dr_Det.Rows.Count; jh++)
                        {
                            decOffsetAmount = decOffsetAmount + AppGlobal.StrToDec(dr_Det.Rows[jh]["OffsetAmount"].ToString());
                        }
                    }
                    dr_Det.Dispose();
                    //
                    decAmount = decSumChargeAmount + decSumLateFeeAmount + decPerSurplus;
                    decAcceptSumAmount = decSumChargeAmount + decSumLateFeeAmount;
                    decCurPrecAmount = decPrecAmount - decOffsetAmount;
                    decCurSurplusAmount = decSurplusAmount - decPerSurplus;
                    // A nonempty charge mode from LoadChargeMode replaces the one read from the
                    // header.
                    string mChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                    if (mChargeMode != "")
                    {//取收款方式        
                        strChargeMode = mChargeMode;
                    }
                    // Digits are counted from the right as for the lines, but over eight positions
                    // up to 十万. "325.00" becomes 32500, giving xxf=0, xxj=0, xxy=5, xxs=2 and
                    // xxb=3.
                    string strDaXie = decAmount.ToString().Replace(".", "");  //大写        
                    char[] chrDaXie = strDaXie.ToCharArray();
                    //小写数据         
                    if (intPageRows == 1)
                    {
                        // A single page is also the last page, so this writes the same thing as
                        // the last-page branch below.
                        strCommand.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                        //大写数据        
                        for (int ih = chrDaXie.Length - 1; ih >= 0 && chrDaXie.Length - 1 - ih < strDaXiaRepContent.Length; ih--)
                        {
                            strCommand.Append("<" + strDaXiaRepContent[chrDaXie.Length - 1 - ih] + ">" + chrDaXie[ih].ToString() + "</" + strDaXiaRepContent[chrDaXie.Length - 1 - ih] + ">");
                        }
                    }
                    else
                    {
                        // Only the last page shows the receipt total; earlier pages write the same
                        // tags empty.
                        if ((intPageItem + 1) == intPageRows)
                        {
                            strCommand.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                            //大写        
                            for (int ih = chrDaXie.Length - 1; ih >= 0 && chrDaXie.Length - 1 - ih < strDaXiaRepContent.Length; ih--)
                            {
                                strCommand.Append("<" + strDaXiaRepContent[chrDaXie.Length - 1 - ih] + ">" + chrDaXie[ih].ToString() + "</" + strDaXiaRepContent[chrDaXie.Length - 1 - ih] + ">");
                            }
                        }
                        else
                        {
                            strCommand.Append("<dxss></dxss>");
                            strCommand.Append("<xxf></xxf>");
                            strCommand.Append("<xxj></xxj>");
                            strCommand.Append("<xxy></xxy>");
                            strCommand.Append("<xxs></xxs>");
                            strCommand.Append("<xxb></xxb>");
                            strCommand.Append("<xxq></xxq>");
                            strCommand.Append("<xxw></xxw>");
                            strCommand.Append("<xxsw></xxsw>");
                        }
                    }
                    //    
                    mMemo = "本次冲抵金额:" + decOffsetAmount.ToString();//显示本次冲抵金额        
                    mMemo = mMemo + ";本次结转:" + decPerSurplus.ToString();//显示本次结转        
                    mMemo = mMemo + ";本次结转余额:" + decSurplusAmount.ToString();
                    mMemo = mMemo + ";收款方式:" + strChargeMode;
                    // A receipt whose IsDelete is 1 has (作废) appended to its remark.
                    if (intIsDelete == 1)
                    {
                        mMemo = mMemo + "(作废)";
                    }
                    //    
                    strCommand.Append("<bz>" + mMemo + "</bz>");
                    // skr is the user name from the header, which stays empty when no header was
                    // loaded.
                    strCommand.Append("<skr>" + strUserName + "</skr>");
                    strCommand.Append("</ROW>");

                    //打印时间取票据日期

                    //更新打印机
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),6</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),13</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),6</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),7</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),8</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),9</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),10</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),11</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),12</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$ )),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),4</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),13</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),15</COMMAND>");
                    strCommandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),17</COMMAND>");

                    // One record is stored per page. All pages share the bills date, customer,
                    // room and bills sign, and only Rowdata differs between them.
                    TbReportReceipt mReceipt = new TbReportReceipt();
                    mReceipt.CommID = intCommID;
                    mReceipt.RepID = 0;
                    mReceipt.PrintDate = strBillsDate;
                    mReceipt.CustID = AppGlobal.StrToLong(strCustID);
                    mReceipt.RoomID = AppGlobal.StrToLong(strRoomID);
                    // Each page record is stored with RepID 0 and PrintTimes 1, whatever
                    // PrintTimes the header holds.
                    mReceipt.PrintTimes = 1;
                    // The login user is stored here rather than the receipt's own user code, which
                    // matches the user passed to the delete at the start.
                    mReceipt.UserCode = LoginUserCode;
                    mReceipt.BillsSign = strBillsSign;
                    mReceipt.Rowdata = strCommand.ToString();
                    mReceipt.CommandData = strCommandData.ToString();
                    new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref mReceipt);
                }
            }
        }
    }
}
