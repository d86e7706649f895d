/*
 * Builds the printable data for one receipt and stores it page by page in the report receipt
 * table. The method first reads the receipt header, using the property-fee or advance-fee receipt
 * query according to strReceiptType. It then clears the login user's earlier report rows for the
 * community and reads the receipt's detail rows. Each detail row becomes one printed line, unless
 * strIsComb is "1": then each row is compared with the next, and a run of matching rows is merged
 * into one line, with running values kept in the temp_ and prePer...1 locals until the run ends.
 * The printed lines are cut into pages of seven, and each page is written as one ROW string with
 * header fields, seven line slots, totals, a memo and, on the last page only, the digits of the
 * total. Header values, and the last detail row's room code, hand record and fee memo, are reused
 * on every page.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
using DBComTables.HSPR;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 打印收据方法
        /// </summary>
        /// <param name="LoginSQLConnStr">账户数据库</param>
        /// <param name="LoginCorpRegionCode">区域code</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">用户code</param>
        /// <param name="strReceID">收据号</param>
        /// <param name="strRepType">收据类型</param>
        /// <param name="strIsComb">近似费用是否合并</param>
        /// <param name="strReceiptType">收据类型</param>
        public void CreReceiptPrint_LBYX(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any database work, so no report rows are
            // deleted or written.
            if (strReceID == "" || strReceID == "0") { return; }
            #region 局部变量定义

            // These header locals start empty and keep that value when no header row is found, so
            // every page can still be built from them.
            string strReceMemo = "";    //票据备注
            string strBillsSign = "";   //票据号
            string strCustID = "";      //客户ID
            string strRoomID = "";      //房间ID
            string strChargeMode = "";  //支付方式
            string strUserCode = "";    //收费员编码
            string strUserName = "";    //收费员姓名
            string strBillsDate = "";   //票据日期
            string strPrintTimes = "";  //打印次数
            string strRoomSign = "";    //房间编码
            string strCustName = "";    //客户姓名
            string strAuditUserName = "";//核收用户姓名
            string strBillBankName = "";//票据开户银行
            string strBankAccount = ""; //票据开户账户
            // strReferReason is filled from the header but is not written into the page data.
            string strReferReason = ""; //退费原因
            string strComName = "";
            
            // sumChargeAmount and sumLateFeeAmount add up every detail row, whether or not rows
            // are merged, so the page totals do not depend on strIsComb.
            decimal sumChargeAmount = 0;//正常费用合计
            decimal sumLateFeeAmount = 0;//滞纳金费用合计
            // decPerSurplus comes from the header's PerSurplus column and is used three times: in
            // the printed total, in the memo as the carried-over amount, and in NotOffsetAmount.
            decimal decPerSurplus = 0;//收据中个人余额表的金额
            // sumInt is the printed total: charges plus late fees plus decPerSurplus. Its digits
            // also fill the fields named in bigint.
            decimal sumInt = 0;//大小写金额
            // SurplusAmount is printed in the memo as the carried-over balance.
            decimal SurplusAmount = 0;//个人余额表
            long UseRepID = 0;//使用发票号
            // PrecAmount is the header amount, or the non-zero value from LoadOldSumPrecAmount,
            // and only feeds RealityAmount.
            decimal PrecAmount = 0;
            decimal SumSumPrecAmount = 0;//正常费用及滞纳金合计
            int bIsDelete = 0;
            // OffsetAmount is reset and summed again on each page from the offset detail rows of
            // this receipt.
            decimal OffsetAmount = 0;//冲抵金额
            decimal RealityAmount = 0;//实际支付金额
            decimal NotOffsetAmount = 0;

            // The digits of sumInt are written into these tags from the right. Index 0 takes the
            // last digit, index 1 the one before it, and so on. For example, the digit string
            // "12345" puts "5" in xxf, "4" in xxj and "1" in xxb.
            string[] bigint = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" }; //（小写）每位数所在的string[]
            // strKey holds the element name being written, such as "fymc3" for the name field of
            // the third line on a page.
            string strKey = "";//标签     

            // Both names are looked up once and then reused in the head element of every page.
            string echocommname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称
            string echoCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);//区域名称
            string strBillsDateTime = "";   //票据日期2017-06-30 15:14:56

            // lngReceID is used for the header query, the detail query, the offset query and
            // LoadOldSumPrecAmount.
            long lngReceID = AppGlobal.StrToLong(strReceID);//收据号
            int intCommID = AppGlobal.StrToInt(LoginCommID);//小区ID

            //明细信息
            string strCostName = "";//费用项目
            string strFeesDueDate = "";//到期日
            string strFeesStateDate = ""; //计费开始时间
            string strFeesEndDate = ""; //计费结束时间

            // The lg* ids, strMeterSign and StanAmount of the current row are compared with the h_
            // values of the next row to decide whether the two can merge.
            long lgCostID = 0;
            long lgCustID = 0;
            long lgRoomID = 0;
            long lgIncidentID = 0;
            long lgLeaseContID = 0;
            long lgContID = 0;
            string strMeterSign = "";
            // lgChargeHandID keeps its value after the loop, so the last detail row's hand record
            // decides the parking name used on every page.
            long lgChargeHandID = 0;
            // strFeesMemo likewise keeps the last detail row's memo, which starts the printed memo
            // text.
            string strFeesMemo = "";
            string strStanMemo = "";
            decimal StanAmount = 0;//费用标准

            // For each detail row, PreAmount = ChargeAmount + LateFeeAmount. For example, a 200
            // charge with a 5 late fee gives 205.
            decimal ChargeAmount = 0;//正常费用金额
            decimal LateFeeAmount = 0;//滞纳金金额
            decimal PreAmount = 0;//正常费用金额+滞纳金
            decimal DueAmount = 0;//应收金额

            // The h_ locals hold the look-ahead row's fields. They are compared with the current
            // row but never printed.
            long h_CostID = 0;
            long h_CustID = 0;
            long h_RoomID = 0;
            long h_HandID = 0;
            long h_IncidentID = 0;
            long h_LeaseContID = 0;
            long h_ContID = 0;
            decimal h_StanAmount = 0;
            string h_MeterSign = "";
            string h_FeesEndDate = ""; //计费结束时间
            string h_FeesStateDate = "";//计费开始时间


            // These values come from keys in the current row's StanMemo and are printed on
            // unmerged lines.
            string perStartDegree = "";//起度
            string perEndDegree = "";//止度
            string perDosage = "";//用量
            string perPrice = "";//单价
            string perNum = "";//数量
            string perStanAmount = "";//费用标准

            // These come from the look-ahead row's StanMemo. prePerStartDegree and prePerPrice
            // decide the meter-reading merge.
            string prePerStartDegree = "";//起度
            string prePerEndDegree = "";//止度
            string prePerDosage = "";//用量
            string prePerPrice = "";//单价

            // These hold the open run's first start degree, its latest end degree and its summed
            // dosage. They are cleared each time a line is written.
            string prePerStartDegree1 = "";//起度
            string prePerEndDegree1 = "";//止度
            string prePerDosage1 = "";//用量
            #endregion
            #region  获取票据信息
            // dt stays null for receipt types other than "1" and "3". The header fields then stay
            // empty, but the detail query still runs with that type.
            DataTable dt = null;
            // Only receipt types "1" (property-fee receipt) and "3" (advance-fee receipt) have a
            // header query here.
            if (strReceiptType == "1")
            {
                //表Charges.TbHSPRFeesReceipts  物业费用收据
                TbHSPRFeesReceipts tb = new TbHSPRFeesReceipts();
                // Only ReceID is set on the filter object before it is passed by ref to the header
                // query.
                tb.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tb);
            }
            else if (strReceiptType == "3")
            {
                //表Charges.TbHSPRAdvanceFeesReceipts  物业费用预收收据
                TbHSPRAdvanceFeesReceipts tb = new TbHSPRAdvanceFeesReceipts();
                tb.ReceID = lngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tb);
            }

            // With no header row, the method still continues. The old report rows are deleted and
            // pages are built from empty header values and the detail rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first header row is read, even if the query returns more.
                DataRow dr = dt.Rows[0];
                strReceMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strUserCode = dr["UserCode"].ToString();
                strUserName = dr["UserName"].ToString();
                strBillsDate = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomSign = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strComName = dr["RenderCustName"].ToString();
                // When there is no render customer name, the customer name is used instead.
                if (strComName == "")
                {
                    strComName = strCustName;
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                // UseRepID is read from the header but not used further down.
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decimal decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                // A non-zero value from LoadOldSumPrecAmount replaces the header's PrecAmount. A
                // zero result keeps the header value.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    decPrecAmount = OldSumPrecAmount;
                }
                PrecAmount = decPrecAmount;
                // bIsDelete equal to 1 marks the receipt as voided in the printed memo.
                bIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();

                // The bill date is also kept in full date-time form for the "sksj" field, for
                // example "2017-06-30 15:14:56".
                DateTime dt2 = AppGlobal.StrToDate(dr["BillsDate"].ToString());
                strBillsDateTime = dt2.ToString("yyyy-MM-dd HH:mm:ss");

                // A charge mode from LoadChargeMode takes precedence over the one stored on the
                // header. An empty result leaves the header value in place.
                string strNewChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strNewChargeMode != "")
                {
                    strChargeMode = strNewChargeMode;
                }
            }
            // If the header has no cashier code, the logged-in user's code is used.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header row has already been copied into locals, so the table is released before
            // the detail query runs.
            if (dt != null) { dt.Dispose(); }
            #endregion
            #region 删除表Report.TbReportReceipt数据
            // This clears the report rows for this CommID and login user before any pages are
            // inserted. Each call therefore replaces that user's earlier printout instead of
            // adding to it.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            #endregion
            #region 循环逐行查询表Charges.TbHSPRFeesReceipts数据集，并组装xml数据
            // intXMLID is the index in dt_txt of the row being processed. It is the base for the
            // look-ahead index.
            int intXMLID = 0; //明细行序号

                // tempdt holds the finished printed lines, one row per line, and is later sliced
                // into pages of seven. All columns are strings because they are written straight
                // into the page text.
                DataTable tempdt = new DataTable();
                tempdt.Columns.Add("fymc", typeof(string));//费用名称
                tempdt.Columns.Add("fyqj", typeof(string));//费用期间
                tempdt.Columns.Add("ksrq", typeof(string));//开始日期
                tempdt.Columns.Add("jsrq", typeof(string));//结束日期
                tempdt.Columns.Add("qd", typeof(string));//起度
                tempdt.Columns.Add("zd", typeof(string));//止度
                tempdt.Columns.Add("yl", typeof(string));//用量
                tempdt.Columns.Add("dj", typeof(string));//单价
                tempdt.Columns.Add("je", typeof(string));//金额
                tempdt.Columns.Add("skfs", typeof(string));//收款方式
                #region 查询明细DTPR_FeeReceipts_Detail

                //表Charges.TbHSPRFeesReceipts_Detail  物业费用收据明细表    HSPR_New_FeesReceipts_DetailFilter
                string strSQLEx = " and CommID = " + intCommID + " and ReceID = " + lngReceID + "  ";
                // The detail rows are filtered by community, receipt id and the receipt type as an
                // int. Their order decides which rows are neighbours and can merge.
                DataTable dt_txt = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

                // These four running values describe the open merge run. They persist across loop
                // passes and are reset to "" or 0 only after a line is written.
                string temp_strFeesStateDate = "";
                string temp_strFeesEndDate = "";
                decimal temp_LateFeeAmount = 0;
                decimal temp_PreAmount = 0;

                // When the detail query returns no rows, tempdt stays empty, so no pages are built
                // and nothing is inserted after the delete.
                foreach (DataRow dt_row in dt_txt.Rows)
                {

                    lgCostID = AppGlobal.StrToLong(dt_row["CostID"].ToString());
                    lgCustID = AppGlobal.StrToLong(dt_row["CustID"].ToString());
                    lgRoomID = AppGlobal.StrToLong(dt_row["RoomID"].ToString());
                    lgIncidentID = AppGlobal.StrToLong(dt_row["IncidentID"].ToString());
                    lgLeaseContID = AppGlobal.StrToLong(dt_row["LeaseContID"].ToString());
                    lgContID = AppGlobal.StrToLong(dt_row["ContID"].ToString());
                    // StanAmount is the per-unit fee standard. It must match exactly for two rows
                    // to merge.
                    StanAmount = AppGlobal.StrToDec(dt_row["PerStanAmount"].ToString());
                    strStanMemo = dt_row["StanMemo"].ToString();
                    strMeterSign = dt_row["MeterSign"].ToString();
                    // HandID is both a merge key and, from the last row, the key for the
                    // parking-name lookup.
                    lgChargeHandID = AppGlobal.StrToLong(dt_row["HandID"].ToString());
                    strFeesMemo = dt_row["FeesMemo"].ToString();
                    strCostName = dt_row["CostName"].ToString();//费用项目
                    strFeesDueDate = dt_row["FeesDueDate"].ToString();//到期日
                    //计费期间
                    strFeesStateDate = AppGlobal.StrDateToDate(dt_row["FeesStateDate"].ToString());
                    // Start and end dates are normalised with StrDateToDate before they are
                    // compared or printed.
                    strFeesEndDate = AppGlobal.StrDateToDate(dt_row["FeesEndDate"].ToString());

                    // strRoomSign is overwritten by each detail row, so the pages show the last
                    // row's room code unless a parking name replaces it.
                    strRoomSign = dt_row["RoomSign"].ToString();
                    // For metered rows the start date is shown one day later than stored. The
                    // look-ahead row gets the same shift further down, so the date-continuity test
                    // compares like with like.
                    if (strMeterSign != "")
                    {
                        // The shift uses the raw column value, so the day is added to the stored
                        // start date.
                        DateTime dt3 = AppGlobal.StrToDate(dt_row["FeesStateDate"].ToString());
                        dt3 = dt3.AddDays(1);
                        strFeesStateDate = AppGlobal.StrDateToDate(dt3.ToString());
                    }
                    DueAmount = AppGlobal.StrToDec(dt_row["DueAmount"].ToString());
                    // ChargeAmount and LateFeeAmount add into the receipt-wide sums here, before
                    // any merge decision.
                    ChargeAmount = AppGlobal.StrToDec(dt_row["ChargeAmount"].ToString());
                    LateFeeAmount = AppGlobal.StrToDec(dt_row["LateFeeAmount"].ToString());
                    sumChargeAmount += ChargeAmount;//正常费用金额
                    sumLateFeeAmount += LateFeeAmount;//滞纳金金额
                    // PreAmount is the printed amount for one unmerged line: charge plus late fee.
                    // Merged lines add these values together.
                    PreAmount = ChargeAmount + LateFeeAmount;//正常费用金额+滞纳金


                    //费用标准的拆分
                    perStartDegree = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "StartDegree");
                    // Each fee-standard part is looked up by key in StanMemo. StanAmount here is
                    // the printable standard, separate from the PerStanAmount column used for
                    // matching.
                    perEndDegree = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "EndDegree");
                    perDosage = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "Dosage");
                    perPrice = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "Price");
                    perNum = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "Num");
                    perStanAmount = AppGlobal.GetStanMemoValue(dt_row["StanMemo"].ToString(), "StanAmount");
                    // With merging on, each row is compared with the row after it. A run of
                    // matching rows becomes one printed line, which is written when the run ends.
                    if (strIsComb == "1")//是否进行近似费用的合并
                    {

                        // intXMLIDcheck points at the row after the current one.
                        int intXMLIDcheck = 0;
                        //下一条明细的行号，最后一条时取第一条
                        intXMLIDcheck = intXMLID + 1;
                        // The last row wraps to index 0. Because the merge test needs
                        // intXMLIDcheck != 0, the last row can never merge and always goes to the
                        // branch that writes the open run.
                        if (intXMLIDcheck >= dt_txt.Rows.Count)
                        {
                            intXMLIDcheck = 0;
                        }
                        // A single detail row has nothing to merge with and is written directly,
                        // with PreAmount as its amount.
                        if (dt_txt.Rows.Count == 1)
                        {
                            // This case skips the look-ahead, because the wrapped index would
                            // point at the same row.
                            DataRow dtrow = tempdt.NewRow();
                            dtrow["fymc"] = strCostName;
                            // When the two months differ, the period is built as two characters
                            // from index 2 of each date's default string form, then "." and the
                            // month number, which is not padded. When that form begins with a
                            // four-digit year, 2017-06-01 to 2017-08-31 gives "17.6-17.8". If
                            // either date is empty, the period is left blank.
                            if (strFeesStateDate != "" && strFeesEndDate != "")
                            {
                                // Year*100+Month gives a single month key. For example, 2017-06-05
                                // gives 201706. Equal keys mean the period falls in one month and
                                // is printed as "2017年6月".
                                if ((AppGlobal.StrToDate(strFeesStateDate).Year * 100 + AppGlobal.StrToDate(strFeesStateDate).Month) == (AppGlobal.StrToDate(strFeesEndDate).Year * 100 + AppGlobal.StrToDate(strFeesEndDate).Month))
                                {
                                    // yyyy年mm月
                                    string strNewDate = AppGlobal.StrToDate(strFeesStateDate).Year + "年" + AppGlobal.StrToDate(strFeesStateDate).Month + "月";
                                    dtrow["fyqj"] = strNewDate;
                                }
                                else
                                {
                                    // yy.mm-yy.mm
                                    string strNewDate = AppGlobal.StrToDate(strFeesStateDate).ToString().Substring(2, 2) + "."
                                        + AppGlobal.StrToDate(strFeesStateDate).Month + "-"
                                        + AppGlobal.StrToDate(strFeesEndDate).ToString().Substring(2, 2) + "."
                                        + AppGlobal.StrToDate(strFeesEndDate).Month;
                                    dtrow["fyqj"] = strNewDate;
                                }
                            }
                            else
                            {
                                //否则显示空白
                                dtrow["fyqj"] = "";
                            }
                            // ksrq and jsrq carry the full dates, next to the short period in
                            // fyqj.
                            dtrow["ksrq"] = strFeesStateDate;
                            dtrow["jsrq"] = strFeesEndDate;
                            dtrow["qd"] = perStartDegree;
                            dtrow["zd"] = perEndDegree;
                            // Metered rows show dosage and unit price. Other rows show the
                            // quantity with a "㎡" suffix, and the fee standard as the price.
                            if (strMeterSign != "")
                            {
                                dtrow["yl"] = perDosage;
                                dtrow["dj"] = perPrice;
                            }
                            else
                            {
                                // When perNum is empty, yl is never set. The later string
                                // concatenation then writes an empty element for it.
                                if (perNum != "")
                                {
                                    dtrow["yl"] = perNum + "㎡";
                                }
                                // For unmetered lines the price column shows the printable fee
                                // standard from StanMemo.
                                dtrow["dj"] = perStanAmount;
                            }
                            // On the single-row path the amount includes the late fee because
                            // PreAmount already does.
                            dtrow["je"] = PreAmount.ToString();
                            dtrow["skfs"] = strChargeMode;
                            tempdt.Rows.Add(dtrow);
                            tempdt.AcceptChanges();
                        }
                        else
                        {
                            // The look-ahead row's fields are loaded into the h_ variables so they
                            // can be compared with the current row.
                            DataRow h_dt_row = dt_txt.Rows[intXMLIDcheck];
                            // The look-ahead row is parsed with the same conversions as the
                            // current row, so the equality tests compare like values.
                            h_CostID = AppGlobal.StrToLong(h_dt_row["CostID"].ToString());
                            h_CustID = AppGlobal.StrToLong(h_dt_row["CustID"].ToString());
                            h_RoomID = AppGlobal.StrToLong(h_dt_row["RoomID"].ToString());
                            h_HandID = AppGlobal.StrToLong(h_dt_row["HandID"].ToString());
                            h_IncidentID = AppGlobal.StrToLong(h_dt_row["IncidentID"].ToString());
                            h_LeaseContID = AppGlobal.StrToLong(h_dt_row["LeaseContID"].ToString());
                            h_ContID = AppGlobal.StrToLong(h_dt_row["ContID"].ToString());
                            h_StanAmount = AppGlobal.StrToDec(h_dt_row["PerStanAmount"].ToString());
                            h_MeterSign = h_dt_row["MeterSign"].ToString();
                            // Continuity means the current end date plus one day equals the next
                            // start date. For example, a row ending 2017-06-30 followed by one
                            // starting 2017-07-01 is continuous.
                            h_FeesStateDate = AppGlobal.StrDateToDate(h_dt_row["FeesStateDate"].ToString());
                            h_FeesEndDate = AppGlobal.StrDateToDate(h_dt_row["FeesEndDate"].ToString());
                            // This is the same one-day start shift as for the current row, so that
                            // end+1 == next start holds for back-to-back meter periods.
                            if (h_MeterSign != "")
                            {
                                DateTime dt3 = AppGlobal.StrToDate(h_dt_row["FeesStateDate"].ToString());
                                dt3 = dt3.AddDays(1);
                                h_FeesStateDate = AppGlobal.StrDateToDate(dt3.ToString());
                            }

                            // Only the start degree and price of the look-ahead row are used in
                            // the merge tests. Its end degree and dosage are read but not
                            // compared.
                            prePerStartDegree = AppGlobal.GetStanMemoValue(h_dt_row["StanMemo"].ToString(), "StartDegree");
                            prePerEndDegree = AppGlobal.GetStanMemoValue(h_dt_row["StanMemo"].ToString(), "EndDegree");
                            prePerDosage = AppGlobal.GetStanMemoValue(h_dt_row["StanMemo"].ToString(), "Dosage");
                            prePerPrice = AppGlobal.GetStanMemoValue(h_dt_row["StanMemo"].ToString(), "Price");

                            // Rows can merge only when cost, customer, room, hand record, meter,
                            // incident, lease contract, contract and per-unit standard all match.
                            // Any difference goes to the branch that closes the run.
                            if (intXMLIDcheck != 0 && lgCostID == h_CostID && lgCustID == h_CustID && lgRoomID == h_RoomID && lgChargeHandID == h_HandID && strMeterSign == h_MeterSign && lgIncidentID == h_IncidentID && lgLeaseContID == h_LeaseContID && lgContID == h_ContID && StanAmount == h_StanAmount)
                            {
                                //日期能连续的时候
                                if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(h_FeesStateDate))
                                {
                                    //保存当前序列的第一天
                                    if (temp_strFeesStateDate == "")
                                    {
                                        // The run's start date is set only by its first row, so
                                        // later rows extend just the end date.
                                        temp_strFeesStateDate = strFeesStateDate;
                                    }
                                    //保存当前要合并序列的最后一天
                                    temp_strFeesEndDate = strFeesEndDate;

                                    //保存当前序列的滞纳金
                                    temp_LateFeeAmount += LateFeeAmount;

                                    //保存序列的起度止度
                                    if (prePerStartDegree1 == "")
                                    {
                                        prePerStartDegree1 = perStartDegree;
                                    }
                                    // Each row moves the run's end degree forward and adds its
                                    // dosage. For example, dosages 12 and 8 give "20".
                                    prePerEndDegree1 = perEndDegree;
                                    //合并后的用量相加
                                    prePerDosage1 = (AppGlobal.StrToDec(prePerDosage1) +
                                                AppGlobal.StrToDec(perDosage)).ToString();

                                    // If this row starts on the same date as the next one, the
                                    // running amount is restarted before this row is added. The
                                    // amount then counts from this row, not from earlier rows of
                                    // the run.
                                    if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(h_FeesStateDate))
                                    {
                                        temp_PreAmount = 0;
                                    }
                                    // With the reset skipped, three continuous monthly rows of 100
                                    // build up to a running amount of 200 before the third row
                                    // closes the run at 300.
                                    temp_PreAmount = temp_PreAmount + PreAmount;
                                }
                                else
                                {
                                    // 费用期间不连续时，表计读数衔接且单价相同也进行合并
                                    if (perEndDegree == prePerStartDegree && perPrice == prePerPrice && strMeterSign != "")
                                    {
                                        // This merge needs metered rows whose readings chain at
                                        // the same price. For example, a row ending at degree 150
                                        // with price 2.5, followed by one starting at 150 with
                                        // price 2.5, merges despite a date gap.
                                        if (temp_strFeesStateDate == "")
                                        {
                                            temp_strFeesStateDate = strFeesStateDate;
                                        }
                                        temp_strFeesEndDate = strFeesEndDate;
                                        temp_LateFeeAmount += LateFeeAmount;

                                        if (prePerStartDegree1 == "")
                                        {
                                            prePerStartDegree1 = perStartDegree;
                                        }
                                        prePerEndDegree1 = perEndDegree;
                                        prePerDosage1 = (AppGlobal.StrToDec(prePerDosage1) +
                                                    AppGlobal.StrToDec(perDosage)).ToString();

                                        if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(h_FeesStateDate))
                                        {
                                            temp_PreAmount = 0;
                                        }
                                        temp_PreAmount = temp_PreAmount + PreAmount;
                                    }
                                    else
                                    {
                                        //当前序列不能再合并，进行赋值
                                        if (temp_strFeesStateDate == "")
                                        {
                                            // The current row cannot join the next one, so it
                                            // becomes the last row of the open run, or a run of
                                            // its own if nothing is open.
                                            temp_strFeesStateDate = strFeesStateDate;
                                        }
                                        temp_strFeesEndDate = strFeesEndDate;

                                        if (prePerStartDegree1 == "")
                                        {
                                            prePerStartDegree1 = perStartDegree;
                                        }
                                        prePerEndDegree1 = perEndDegree;
                                        prePerDosage1 = (AppGlobal.StrToDec(prePerDosage1) +
                                          AppGlobal.StrToDec(perDosage)).ToString();


                                        // A zero running late fee means this row starts and ends
                                        // its own run, so its late fee is taken as is.
                                        if (temp_LateFeeAmount != 0)
                                        {
                                            // The running late fee is closed here in the same way
                                            // as the amount below, though it does not appear on
                                            // the line.
                                            temp_LateFeeAmount += LateFeeAmount;
                                        }
                                        else
                                        {
                                            temp_LateFeeAmount = LateFeeAmount;
                                        }

                                        // A zero running amount means the run is this row alone,
                                        // so the line shows just this row's PreAmount.
                                        if (temp_PreAmount != 0)
                                        {
                                            // Adding PreAmount here puts the closing row into the
                                            // line's amount.
                                            if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(h_FeesStateDate))
                                            {
                                                temp_PreAmount = 0;
                                            }
                                            temp_PreAmount = temp_PreAmount + PreAmount;
                                        }
                                        else
                                        {
                                            temp_PreAmount = PreAmount;
                                        }
                                        //序列计算结束，进行赋值显示
                                        DataRow temp_dtrow = tempdt.NewRow();
                                        temp_dtrow["fymc"] = strCostName;

                                        // The period text is chosen with the same month-key test
                                        // as on the single-row path, but applied to the run's
                                        // first and last dates.
                                        if (temp_strFeesStateDate != "" && temp_strFeesEndDate != "")
                                        {
                                            if ((AppGlobal.StrToDate(temp_strFeesStateDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesStateDate).Month) == (AppGlobal.StrToDate(temp_strFeesEndDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesEndDate).Month))
                                            {
                                                string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).Year + "年" + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "月";
                                                temp_dtrow["fyqj"] = strNewDate;
                                            }
                                            else
                                            {
                                                string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).ToString().Substring(2, 2) + "."
                                                                     + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "-"
                                                                     + AppGlobal.StrToDate(temp_strFeesEndDate).ToString().Substring(2, 2) + "."
                                                                     + AppGlobal.StrToDate(temp_strFeesEndDate).Month;

                                                temp_dtrow["fyqj"] = strNewDate;

                                            }
                                        }
                                        else
                                        {
                                            temp_dtrow["fyqj"] = "";
                                        }
                                        // ksrq and jsrq show the run's first start date and last
                                        // end date, not those of the closing row alone.
                                        temp_dtrow["ksrq"] = temp_strFeesStateDate;
                                        temp_dtrow["jsrq"] = temp_strFeesEndDate;
                                        temp_dtrow["qd"] = prePerStartDegree1;
                                        temp_dtrow["zd"] = prePerEndDegree1;
                                        // Metered lines print the summed dosage of the run.
                                        // Unmetered lines print the closing row's quantity.
                                        if (strMeterSign != "")
                                        {
                                            temp_dtrow["yl"] = prePerDosage1;
                                            // The unit price comes from the current, closing row's
                                            // StanMemo, not from the first row of the run.
                                            temp_dtrow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            if (perNum != "")
                                            {
                                                temp_dtrow["yl"] = perNum + "㎡";
                                            }
                                            temp_dtrow["dj"] = perStanAmount;
                                        }
                                        // The printed amount is the run's running total, including
                                        // late fees.
                                        temp_dtrow["je"] = temp_PreAmount.ToString();
                                        temp_dtrow["skfs"] = strChargeMode; 
                                        tempdt.Rows.Add(temp_dtrow);
                                        tempdt.AcceptChanges();

                                        //清空显示重新赋值
                                        temp_strFeesStateDate = "";
                                        // Clearing the run state makes the next detail row start a
                                        // new run.
                                        temp_strFeesEndDate = "";

                                        prePerStartDegree1 = "";
                                        prePerEndDegree1 = "";
                                        prePerDosage1 = "";

                                        // Both running amounts go back to 0, so the zero tests in
                                        // the close branch treat the next row as a fresh run.
                                        temp_LateFeeAmount = 0;
                                        temp_PreAmount = 0;

                                    }


                                }

                            }
                            else
                            {   //费用标准不相同合并显示

                                // This branch closes the run. It is reached when the next row
                                // differs in any merge key, or when the current row is the last
                                // one and the look-ahead has wrapped to 0.
                                if (temp_strFeesStateDate == "")
                                {
                                    temp_strFeesStateDate = strFeesStateDate;
                                }
                                temp_strFeesEndDate = strFeesEndDate;
                                // The closing row's late fee joins the run total, although the
                                // line does not print it.
                                temp_LateFeeAmount += LateFeeAmount;

                                // The running amount is added to rather than reset, so earlier
                                // rows of a continuous run are included in this line.
                                temp_PreAmount += PreAmount;


                                // If no run was open, the line's degrees come from this row alone.
                                // Otherwise the start degree stays the run's first one.
                                if (prePerStartDegree1 == "")
                                {
                                    prePerStartDegree1 = perStartDegree;
                                }
                                prePerEndDegree1 = perEndDegree;

                                prePerDosage1 = (AppGlobal.StrToDec(prePerDosage1) + AppGlobal.StrToDec(perDosage)).ToString();

                                // One printed line is added here for the whole run, ending with
                                // the current row.
                                DataRow temp_dtrow = tempdt.NewRow();
                                temp_dtrow["fymc"] = strCostName;

                                // Same period format as the other paths, applied to the run's
                                // first and last dates.
                                if (temp_strFeesStateDate != "" && temp_strFeesEndDate != "")
                                {
                                    if ((AppGlobal.StrToDate(temp_strFeesStateDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesStateDate).Month) == (AppGlobal.StrToDate(temp_strFeesEndDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesEndDate).Month))
                                    {
                                        string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).Year + "年" + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "月";
                                        temp_dtrow["fyqj"] = strNewDate;
                                    }
                                    else
                                    {
                                        string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).ToString().Substring(2, 2) + "."
                                                             + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "-"
                                                             + AppGlobal.StrToDate(temp_strFeesEndDate).ToString().Substring(2, 2) + "."
                                                             + AppGlobal.StrToDate(temp_strFeesEndDate).Month;

                                        temp_dtrow["fyqj"] = strNewDate;

                                    }
                                }
                                else
                                {
                                    temp_dtrow["fyqj"] = "";
                                }
                                // The dates and degrees printed here span from the run's first row
                                // to the current row.
                                temp_dtrow["ksrq"] = temp_strFeesStateDate;
                                temp_dtrow["jsrq"] = temp_strFeesEndDate;
                                temp_dtrow["qd"] = prePerStartDegree1;
                                temp_dtrow["zd"] = prePerEndDegree1;
                                // The fee standard and quantity shown for unmetered lines are
                                // those of the closing row.
                                if (strMeterSign != "")
                                {
                                    temp_dtrow["yl"] = prePerDosage1;
                                    temp_dtrow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    if (perNum != "")
                                    {
                                        temp_dtrow["yl"] = perNum + "㎡";

                                    }
                                     temp_dtrow["dj"] = perStanAmount;
                                }
                                // For example, runs of 100, 100 and 100 close here with je "300".
                                temp_dtrow["je"] = temp_PreAmount.ToString();
                                temp_dtrow["skfs"] = strChargeMode;

                                tempdt.Rows.Add(temp_dtrow);
                                tempdt.AcceptChanges();

                                // Resetting the run state after every write keeps a value from one
                                // run from leaking into the next line.
                                temp_strFeesStateDate = "";
                                temp_strFeesEndDate = "";

                                prePerStartDegree1 = "";
                                prePerEndDegree1 = "";
                                prePerDosage1 = "";

                                temp_LateFeeAmount = 0;
                                temp_PreAmount = 0;
                            }
                        }

                    }
                    else //近似费用不合并
                    {
                        // On this path the start date was cleared after the previous line, so it
                        // always takes the current row's start.
                        if (temp_strFeesStateDate == "")
                        {
                            temp_strFeesStateDate = strFeesStateDate;
                        }
                        temp_strFeesEndDate = strFeesEndDate;
                        // Late fee and amount are assigned, not accumulated, because no run spans
                        // rows on this path.
                        temp_LateFeeAmount = LateFeeAmount;
                        // The amount printed is this row's charge plus late fee.
                        temp_PreAmount = PreAmount;

                        // Each detail row gives exactly one printed line when merging is off.
                        DataRow temp_dtrow = tempdt.NewRow();
                        temp_dtrow["fymc"] = strCostName;

                        // The period uses the same month-key rule as the merged paths.
                        if (temp_strFeesStateDate != "" && temp_strFeesEndDate != "")
                        {
                            if ((AppGlobal.StrToDate(temp_strFeesStateDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesStateDate).Month) == (AppGlobal.StrToDate(temp_strFeesEndDate).Year * 100 + AppGlobal.StrToDate(temp_strFeesEndDate).Month))
                            {
                                string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).Year + "年" + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "月";
                                temp_dtrow["fyqj"] = strNewDate;
                            }
                            else
                            {
                                // Here the end year is taken from Year.ToString(), so 2018 always
                                // gives "18". The start part still uses the default date string.
                                string strNewDate = AppGlobal.StrToDate(temp_strFeesStateDate).ToString().Substring(2, 2) + "."
                                                     + AppGlobal.StrToDate(temp_strFeesStateDate).Month + "-"
                                                     + AppGlobal.StrToDate(temp_strFeesEndDate).Year.ToString().Substring(2, 2) + "."
                                                     + AppGlobal.StrToDate(temp_strFeesEndDate).Month;

                                temp_dtrow["fyqj"] = strNewDate;

                            }
                        }
                        else
                        {
                            temp_dtrow["fyqj"] = "";
                        }
                        // Unmerged lines print the row's own start and end dates.
                        temp_dtrow["ksrq"] = temp_strFeesStateDate;
                        temp_dtrow["jsrq"] = temp_strFeesEndDate;
                        // Degrees, dosage and price are read straight from this row's StanMemo
                        // because nothing is merged.
                        temp_dtrow["qd"] = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        temp_dtrow["zd"] = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        // Metered rows show dosage and price from StanMemo. Others show quantity
                        // in ㎡ and the fee standard.
                        if (strMeterSign != "")
                        {
                            temp_dtrow["yl"] = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                            temp_dtrow["dj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            if (perNum != "")
                            {
                                temp_dtrow["yl"] = perNum + "㎡";
                            }

                            temp_dtrow["dj"] = perStanAmount;
                        }
                        // The unmerged line's amount is this row's PreAmount.
                        temp_dtrow["je"] = temp_PreAmount.ToString();
                        temp_dtrow["skfs"] = strChargeMode;

                        tempdt.Rows.Add(temp_dtrow);
                        tempdt.AcceptChanges();

                        // The run fields are cleared so the next unmerged row starts from its own
                        // dates.
                        temp_strFeesStateDate = "";
                        temp_strFeesEndDate = "";
                    }

                    // intXMLID follows the position in dt_txt and drives the look-ahead index
                    // above. It must go up once per detail row.
                    intXMLID++;
                }
                // All printed lines are now in tempdt, so the detail table is released.
                dt_txt.Dispose();
                #endregion
            #endregion


                //循环打印表格数量
                int h_Number = 0;

                // Pages hold seven lines each, and the page count is rounded up. For example, 15
                // lines give 3 pages (7, 7, 1) and 14 give 2. With zero lines there are no pages
                // and nothing is inserted.
                if (tempdt.Rows.Count % 7 == 0)
                {
                    h_Number = tempdt.Rows.Count / 7;
                }
                else
                {
                    h_Number = (tempdt.Rows.Count / 7) + 1;
                }


                #region 根据打印数量循环每7条数据进行切片操作将除去分页的数据赋值显示在后台

                // Each pass builds one page's text and inserts it, so a receipt with 15 printed
                // lines gives 3 inserts.
                for (int i = 0; i < h_Number; i++)
                {

                    // dataset collects the page's elements in order: head, line slots, totals and
                    // memo, then the digit fields.
                    StringBuilder dataset = new StringBuilder(""); //串串
                    StringBuilder commandDataset = new StringBuilder(""); //串串

                    // intbigNum is the exclusive end of this page's slice. For example, page index
                    // 2 of 15 lines covers rows 14 to 14.
                    int intbigNum = (i + 1) * 7;
                    // The last page's end is capped at the line count. For example, page index 1
                    // of 9 lines ends at 9, not 14.
                    if (intbigNum > tempdt.Rows.Count)
                    {
                        intbigNum = tempdt.Rows.Count;
                    }
                    #region 组装打印数据 每页组装完毕后保存

                    // lgChargeHandID still holds the value from the last detail row read. When it
                    // is non-zero, that hand record's parking name replaces the room code on every
                    // page.
                    if (lgChargeHandID != 0)
                    {
                        // The parking-hand query is repeated on every page with the same HandID,
                        // so every page gets the same result.
                        string strSQLExHand = " and HandID = " + lgChargeHandID + " ";
                        TbHSPRParkingHand HSPRParkingHand = new TbHSPRParkingHand();
                        HSPRParkingHand.SQLEx = strSQLExHand;
                        DataTable dtHSPRParkingHand = new TWBusinRule(LoginSQLConnStr).HSPR_ParkingHand_Base_Filter(ref HSPRParkingHand);
                        // With no matching parking-hand row, the room code from the detail rows is
                        // kept.
                        if (dtHSPRParkingHand.Rows.Count > 0)
                        {
                            strRoomSign = dtHSPRParkingHand.Rows[0]["ParkName"].ToString();
                        }
                    }
                    //1、打印起始头
                    dataset.Append("<ROW>");
                    // The page heading is the region name, then the escaped community name, then
                    // the fixed receipt title.
                    dataset.Append("<head>" + echoCorpRegionCode + System.Security.SecurityElement.Escape(echocommname) + "专用收据</head>");
                    // The leading spaces position the customer name in the printed payer field.
                    string strPrintCustName = "        " + strCustName;
                    dataset.Append("<yqr>    " + System.Security.SecurityElement.Escape(strPrintCustName) + "</yqr>");
                    // The room code, or the parking name that replaced it, fills the dybh field on
                    // every page.
                    dataset.Append("<dybh>" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");
                    // The bill number in pjh is the same on every page of the receipt.
                    dataset.Append("<pjh>" + strBillsSign + "</pjh>");

                    // intRowNum numbers the page's slots from 1. It sets the element name suffix
                    // and is the starting point for the empty slots.
                    int intRowNum = 0;

                    //2、打印明细块
                    for (int j = i * 7; j < intbigNum; j++)
                    {

                        // For example, page index 1 of 15 lines reads rows 7 to 13 into slots 1 to
                        // 7.
                        intRowNum++;

                        // Only the line name is escaped. The other columns are written as stored
                        // in tempdt.
                        strKey = "fymc" + intRowNum;
                        dataset.Append("<" + strKey + ">" + System.Security.SecurityElement.Escape(tempdt.Rows[j]["fymc"].ToString()) + "</" + strKey + ">");
                        strKey = "fyqj" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["fyqj"] + "</" + strKey + ">");
                        strKey = "ksrq" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["ksrq"] + "</" + strKey + ">");
                        strKey = "jsrq" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["jsrq"] + "</" + strKey + ">");
                        strKey = "qd" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["qd"] + "</" + strKey + ">");
                        strKey = "zd" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["zd"] + "</" + strKey + ">");
                        strKey = "yl" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["yl"] + "</" + strKey + ">");
                        strKey = "dj" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["dj"] + "</" + strKey + ">");
                        strKey = "je" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["je"] + "</" + strKey + ">");
                        strKey = "skfs" + intRowNum;
                        dataset.Append("<" + strKey + ">" + tempdt.Rows[j]["skfs"] + "</" + strKey + ">");
                    }
                    // Unused slots up to 7 are written as empty elements, so every page carries
                    // the full set of fields for the template.
                    for (int j = intRowNum + 1; j <= 7; j++)
                    {
                        // On a page with 3 lines, slots 4 to 7 are written here as empty elements.
                        strKey = "fymc" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "fyqj" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "ksrq" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "jsrq" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "qd" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "zd" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "yl" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "dj" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "je" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                        strKey = "skfs" + j;
                        dataset.Append("<" + strKey + "></" + strKey + ">");
                    }

                    //3、冲抵金额
                    string strSQLExOffset = " and ReceID = " + lngReceID + " and IsDelete = 0 ";
                    // The offset rows are those of this receipt with IsDelete 0. Their
                    // OffsetAmount values are added up.
                    TbHSPROffsetPreDetail HSPROffsetPreDetail = new TbHSPROffsetPreDetail();
                    HSPROffsetPreDetail.SQLEx = strSQLExOffset;
                    DataTable dtOffsetPreDetail = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref HSPROffsetPreDetail);
                    // The reset before summing stops the repeated per-page query from adding to
                    // the previous page's total.
                    OffsetAmount = 0;
                    if (dtOffsetPreDetail.Rows.Count > 0)
                    {
                        for (int k = 0; k < dtOffsetPreDetail.Rows.Count; k++)
                        {
                            OffsetAmount += AppGlobal.StrToDec(dtOffsetPreDetail.Rows[k]["OffsetAmount"].ToString());
                        }
                    }
                    // The offset table is released once its total is taken.
                    dtOffsetPreDetail.Dispose();

                    //4、合计
                    sumInt = sumChargeAmount + sumLateFeeAmount + decPerSurplus;
                    // SumSumPrecAmount is charges plus late fees without the carried surplus. It
                    // is not written to the page.
                    SumSumPrecAmount = sumChargeAmount + sumLateFeeAmount;
                    // RealityAmount and NotOffsetAmount are worked out here but not put into the
                    // page XML.
                    RealityAmount = PrecAmount - OffsetAmount;
                    // NotOffsetAmount is the header surplus minus the per-receipt surplus. For
                    // example, 80 and 50 give 30.
                    NotOffsetAmount = SurplusAmount - decPerSurplus;

                    // The memo starts from the last detail row's fee memo.
                    string strPrintMemo = strFeesMemo;
                    // A voided receipt gets "(作废)" added to its memo before the offset and
                    // carry-over figures.
                    if (bIsDelete == 1) strPrintMemo += "(作废)";// 向prc传入参数中增加作废

                    // The memo lists, in order, the offset total, the surplus carried, the surplus
                    // balance and the header remark, separated by ";".
                    strPrintMemo = strPrintMemo + "本次冲抵金额:" + OffsetAmount.ToString();
                    // For example, an empty fee memo with offset 100, carry 50, balance 80 and
                    // remark "x" gives "本次冲抵金额:100;本次结转:50;本次结转余额:80;x".
                    strPrintMemo = strPrintMemo + ";本次结转:" + decPerSurplus.ToString();
                    strPrintMemo = strPrintMemo + ";本次结转余额:" + SurplusAmount.ToString();
                    strPrintMemo = strPrintMemo + ";" + strReceMemo;

                    // The same total goes into both the "dxss" field and the "xxss" field.
                    dataset.Append("<dxss>" + sumInt.ToString() + "</dxss>");
                    dataset.Append("<xxss>" + sumInt.ToString() + "</xxss>");
                    // sksj uses the full date-time text made from the header's BillsDate. It stays
                    // empty when there is no header.
                    dataset.Append("<sksj>" + strBillsDateTime + "</sksj>");
                    // The memo is escaped before it is written, because it joins free text from
                    // the detail and header rows.
                    dataset.Append("<zbz>" + System.Security.SecurityElement.Escape(strPrintMemo) + "</zbz>");
                    // skr is the cashier name from the header.
                    dataset.Append("<skr>" + strUserName + "</skr>");

                    //5、小写金额按位打印，只在最后一页显示
                    string strInt = sumInt.ToString().Replace(".", "");
                    // The decimal point is removed before the digits are split. For example,
                    // 370.50 gives the characters "37050", whose last character goes to bigint[0].
                    char[] charsInt = strInt.ToCharArray();
                    // The per-digit amount appears only on the last page. Earlier pages get the
                    // same nine fields left empty.
                    if (h_Number == 1)
                    {
                        // A single page is always the last page, so this branch gives the same
                        // output as the i + 1 == h_Number case below.
                        for (int xj = charsInt.Length - 1; xj >= 0; xj--)
                        {
                            // The loop runs from the last character down, so for "37050" the tags
                            // from index 0 up receive 0, 5, 0, 7, 3.
                            dataset.Append("<" + bigint[charsInt.Length - 1 - xj] + ">" + charsInt[xj].ToString() + "</" + bigint[charsInt.Length - 1 - xj] + ">");
                        }
                    }
                    else
                    {
                        // On a multi-page receipt only the final page, where i + 1 equals
                        // h_Number, carries the digits.
                        if (i + 1 == h_Number)
                        {
                            for (int xj = charsInt.Length - 1; xj >= 0; xj--)
                            {
                                dataset.Append("<" + bigint[charsInt.Length - 1 - xj] + ">" + charsInt[xj].ToString() + "</" + bigint[charsInt.Length - 1 - xj] + ">");
                            }
                        }
                        else
                        {
                            // The nine empty elements keep the same tag names as bigint, so
                            // earlier pages carry the same set of fields.
                            dataset.Append("<xxf></xxf>");
                            dataset.Append("<xxj></xxj>");
                            dataset.Append("<xxy></xxy>");
                            dataset.Append("<xxs></xxs>");
                            dataset.Append("<xxb></xxb>");
                            dataset.Append("<xxq></xxq>");
                            dataset.Append("<xxw></xxw>");
                            dataset.Append("<xxsw></xxsw>");
                            dataset.Append("<xxbw></xxbw>");
                        }
                    }
                    // Each page's text is one ROW element, closed before the string is saved.
                    dataset.Append("</ROW>");
                    #endregion
                    //写入数据库保存表报表收据
                    #region 保存到数据表 Report.TbReportReceipt
                    TbReportReceipt tb = new TbReportReceipt();
                    // The page rows use intCommID and the login user code, the same values passed
                    // to Report_Receipt_Base_DeleteMain at the start, so the next print clears
                    // these rows.
                    tb.CommID = intCommID;
                    // RepID 0 and PrintTimes 1 are fixed for every page inserted here.
                    tb.RepID = 0;
                    // Every page of the receipt is stored under the same bill number, customer and
                    // room, with one table row per page.
                    tb.PrintDate = strBillsDate;
                    // CustID and RoomID come from the header strings, not from the detail rows.
                    tb.CustID = AppGlobal.StrToLong(strCustID);
                    tb.RoomID = AppGlobal.StrToLong(strRoomID);
                    tb.PrintTimes = 1;//第一次打印为1
                    // UserCode is the login user, not the cashier from the header.
                    tb.UserCode = LoginUserCode;
                    // The bill number is repeated on each page row, so all pages of one receipt
                    // share it.
                    tb.BillsSign = strBillsSign;
                    // Rowdata carries the whole page built above.
                    tb.Rowdata = dataset.ToString();
                    // commandDataset is never appended to, so CommandData is stored as an empty
                    // string.
                    tb.CommandData = commandDataset.ToString();
                    // The insert runs once per page, inside the loop, after that page's text is
                    // complete.
                    new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tb);

                    #endregion
                }

                #endregion
            
        }
    }


}
