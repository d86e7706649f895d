/*
 * Builds the printable content of one fee receipt in two layouts, one per method, and stores it
 * page by page through InsertReportReceipt. Each method reads the receipt header by receipt ID
 * from the fee-receipt table or the advance-receipt table, depending on receipt type. It then
 * clears the report rows for the community and login operator, and lets CombRows merge the detail
 * lines into a temporary table while it sums four totals by ref. The balance figures come from
 * LoadPreAmount, LoadOldSumPrecAmount and LoadChargeMode. The temporary rows are split into
 * fixed-size pages, and each page's XML-like templates with $Name$ placeholders go to GetPageRow
 * before insertion.
 */
using System.Data;
using System.Text;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 创建收款收据
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">项目所属区域</param>
        /// <param name="LoginCommID">项目ID</param>
        /// <param name="LoginUserCode">操作员账号</param>
        /// <param name="strReceID">收据ID</param>
        /// <param name="strRepType">类型</param>
        /// <param name="strIsComb">是否合并相同费项</param>
        /// <param name="strReceiptType">收据类型:1：收费；3：垫付收款</param>
        public void CreReceiptPrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns at once, so nothing is cleared or inserted. Any
            // other text is handed to StrToLong as it is.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            // Every header field starts as "", so later checks such as the empty-user-code
            // fallback work even when no header row is found.
            string strReceMemo = "";  //备注
            string strBillsSign = ""; //流水号
            string strCustID = "";    //客户ID
            string strRoomID = "";    //房间ID
            string strChargeMode = ""; //缴费方式
            string strUserCode = "";    //操作员
            string strUserName = ""; //操作员
            string strBillsDate = ""; //打印日期
            string strPrintTimes = ""; //打印次数
            string strCustName = "";  //客户名称
            string strRoomSign = "";  //客户地址
            string strAuditUserName = "";//审核人
            string strBillBankName = ""; //对公账户开户行
            string strBankAccount = ""; //对公账户账号
            string strReferReason = ""; //票据补打原因

            // CombRows fills dec_TotalAmount, dec_SumSurplusAmount_Old, dec_AgioAmount and
            // dec_SumPrice by ref. The other amounts come from the header row or are derived
            // inside the page loop.
            decimal dec_SumPrice = 0;        //单价总计
            decimal dec_SumTotalAmount = 0;  //计费金额总计
            decimal dec_ThisPerSurplus = 0; //本次结转下期余额
            decimal dec_AgioAmount = 0;      //本次优惠金额
            decimal dec_TotalAmount = 0;     //收据实收金额合计
            decimal dec_SurplusAmount = 0; //本次结转余额
            decimal dec_ThisSurplusAmount = 0; //本次实收余额
            decimal dec_SumWaivAmount = 0;   //本次总减免金额
            decimal dec_SumSurplusAmount = 0; //本次上期余额实收金额
            decimal dec_SumSurplusQcAmount = 0; //本次清理上期余额合计
            decimal dec_SumSurplusAmount_Old = 0;//改造前原上期余额合计
            decimal dec_SumSurplusQcAmount_Old = 0;//改造前原清理上期余额合计


            string strRenderCustName = "";//交款人

            // Both IDs are parsed once here and reused by every later lookup, clear and insert
            // call.
            long lonReceID = AppGlobal.StrToLong(strReceID);
            int lonCommID = AppGlobal.StrToInt(LoginCommID);//项目ID
            // The community name is later escaped into the <xmmc> element of the page header.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            //开票日期
            string strPrintDate = "";
            long lonUseRepID = 0;//优惠用的预收款流水号
            int lonIsDelete = 0;//作废标志
            System.Data.DataTable dtbFeesReceipts = null;
            // Receipt type "1" reads the fee-receipt table and "3" reads the advance-receipt
            // table. In both cases a filter object with only ReceID set is passed by ref.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tb = new TbHSPRFeesReceipts();//收费收据表
                tb.ReceID = lonReceID;
                dtbFeesReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tb);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts tb = new TbHSPRAdvanceFeesReceipts();//收费收据表
                tb.ReceID = lonReceID;
                dtbFeesReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tb);
            }
            // dtbFeesReceipts stays null when strReceiptType is neither "1" nor "3", and no header
            // fields are read. With an empty table, every field keeps
            // its "" or 0 default and the rest of the method still runs.
            if (dtbFeesReceipts != null && dtbFeesReceipts.Rows.Count > 0)
            {
                // Only the first returned row is read. Any further rows for the same ReceID are
                // ignored.
                strReceMemo = dtbFeesReceipts.Rows[0]["ReceMemo"].ToString();
                strBillsSign = dtbFeesReceipts.Rows[0]["BillsSign"].ToString();
                strCustID = dtbFeesReceipts.Rows[0]["CustID"].ToString();
                strRoomID = dtbFeesReceipts.Rows[0]["RoomID"].ToString();
                strChargeMode = dtbFeesReceipts.Rows[0]["ChargeMode"].ToString();
                strUserCode = dtbFeesReceipts.Rows[0]["UserCode"].ToString();
                strUserName = dtbFeesReceipts.Rows[0]["UserName"].ToString();
                strBillsDate = dtbFeesReceipts.Rows[0]["BillsDate"].ToString();
                strPrintTimes = dtbFeesReceipts.Rows[0]["PrintTimes"].ToString();
                strCustName = dtbFeesReceipts.Rows[0]["CustName"].ToString();
                strRoomSign = dtbFeesReceipts.Rows[0]["RoomSign"].ToString();
                strAuditUserName = dtbFeesReceipts.Rows[0]["AuditUserName"].ToString();

                // PerSurplus feeds both the waiver total and the this-time surplus computed per
                // page.
                dec_ThisPerSurplus = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["PerSurplus"].ToString());

                strRenderCustName = dtbFeesReceipts.Rows[0]["RenderCustName"].ToString();
                // An empty payer name falls back to the customer name, so the <jkr> payer slot is
                // filled whenever CustName is present.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                dec_SurplusAmount = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["SurplusAmount"].ToString());
                lonUseRepID = AppGlobal.StrToLong(dtbFeesReceipts.Rows[0]["UseRepID"].ToString());
                // PrecAmount is the starting value for the old clearing total. The lookup below
                // can override it.
                dec_SumSurplusQcAmount_Old = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["PrecAmount"].ToString());

                // The query runs twice. The stored PrecAmount is replaced whenever the lookup
                // gives a nonzero value. A zero result leaves PrecAmount
                // in place.
                if (LoadOldSumPrecAmount(lonCommID, lonReceID, LoginSQLConnStr) != 0)
                {
                    dec_SumSurplusQcAmount_Old = LoadOldSumPrecAmount(lonCommID, lonReceID, LoginSQLConnStr);
                }

                // An IsDelete value of 1 appends the void marker to the memo text built for <bz>.
                lonIsDelete = AppGlobal.StrToInt(dtbFeesReceipts.Rows[0]["IsDelete"].ToString());

                strBillBankName = dtbFeesReceipts.Rows[0]["BillBankName"].ToString();
                strBankAccount = dtbFeesReceipts.Rows[0]["BankAccount"].ToString();
                strReferReason = dtbFeesReceipts.Rows[0]["ReferReason"].ToString();
                strPrintDate = AppGlobal.StrToDate(dtbFeesReceipts.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // A receipt with no stored user code takes the login operator's code.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // Every header value has already been copied into locals, so the table can be disposed
            // before the long report build.
            if (dtbFeesReceipts != null) { dtbFeesReceipts.Dispose(); }

            //删除临时表中的数据
            TWBusinRule rule = new TWBusinRule(LoginSQLConnStr);
            // Runs before any page is inserted. It uses the same community ID and login operator
            // code that each InsertReportReceipt call below passes.
            rule.Report_Receipt_Base_DeleteMain(lonCommID, LoginUserCode);


            // CreDataTableTemp gives the empty table that CombRows fills through its ref
            // parameter. Its row count then drives the paging.
            System.Data.DataTable dtbTempDecp = null;

            //查询收据临时表 
            dtbTempDecp = CreDataTableTemp();

            ////查表数据－－
            System.Data.DataTable dtbReceDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(lonCommID, lonReceID, AppGlobal.StrToInt(strReceiptType));

            // Two summary templates with $Name$ placeholders are handed to CombRows. The first
            // joins period, meter start and end, usage and price with semicolons; the second joins
            // period, area, standard amount, parking space, plate and memo without separators.
            StringBuilder sbFormatStr_New = new StringBuilder("");
            StringBuilder sbFormatStr_New1 = new StringBuilder("");

            sbFormatStr_New.Append(@"$FeesStateDate$至$FeesEndDate$");
            sbFormatStr_New.Append(";起数:$StartDegree$");
            sbFormatStr_New.Append(";止数:$EndDegree$");
            sbFormatStr_New.Append(";用量:$Dosage$");
            sbFormatStr_New.Append(";单价:$Price$");
            //加上滞纳金说明
            sbFormatStr_New.Append(@"$FeesLateFeeAmount$");


            sbFormatStr_New1.Append(@"费用期间：$FeesStateDate$至$FeesEndDate$");
            sbFormatStr_New1.Append(@"面积：$Num$");
            sbFormatStr_New1.Append(@"单价：$StanAmount$");
            sbFormatStr_New1.Append(@"车位号：$ParkName$");
            sbFormatStr_New1.Append(@"车牌号：$CarSign$");
            sbFormatStr_New1.Append(@"备注：$Memo$");
            //加上滞纳金说明
            sbFormatStr_New1.Append(@"$FeesLateFeeAmount$");

            //费项合并显示
            CombRows(dtbReceDetail, strIsComb, LoginCommID, sbFormatStr_New.ToString(), sbFormatStr_New1.ToString(), ref dtbTempDecp,
                       ref dec_TotalAmount, ref dec_SumSurplusAmount_Old, ref dec_AgioAmount, ref dec_SumPrice, LoginSQLConnStr);


            // Stays empty and is passed to GetPageRow in the same slot where the other layout
            // passes its receipt title.
            string strAchieveUnit = "";

            //上期余额={上期账面余额-本次清理上期余额}；  以此为准2014-12-24
            dec_SumSurplusAmount = LoadPreAmount(lonCommID, lonReceID, LoginSQLConnStr);

            // A non-empty charge mode from LoadChargeMode replaces the header's ChargeMode. An
            // empty result keeps the header value.
            string strFeesChargeMode = LoadChargeMode(lonReceID, LoginSQLConnStr);//全额抵账时取费项缴款方式
            if (strFeesChargeMode != "")
            {
                strChargeMode = strFeesChargeMode;
            }

            // The print history is looked up only when the receipt has been printed more than
            // once. A count of 0 or 1, or unparsable text, leaves strHistory empty.
            int printtime = AppGlobal.StrToInt(strPrintTimes);
            string strHistory = "";
            int intBillType = 1;
            if (printtime > 1)
            {
                strHistory = GetPrintHis(lonReceID, lonCommID, strBillsSign, printtime, intBillType, LoginSQLConnStr);
            }


            //计算总页数
            int pageCount = 0;
            // The page count is the ceiling of rows / 4. For example, 9 rows gives 9 % 4 = 1 and
            // so 9 / 4 + 1 = 3 pages, while 8 rows gives exactly 2. With 0 rows the page count is
            // 0, so the loop never runs and nothing is inserted.
            int pageSize = 4;
            if (dtbTempDecp.Rows.Count % pageSize == 0)
            {
                pageCount = dtbTempDecp.Rows.Count / pageSize;
            }
            else
            {
                //分页后总页数     
                pageCount = (dtbTempDecp.Rows.Count / pageSize) + 1;
            }

            #region "两页版"
            // The community name is the only literal value in the header, so it is escaped with
            // SecurityElement.Escape to keep the markup intact. The other tags hold $Name$
            // placeholders.
            StringBuilder SbInsertRow = new StringBuilder("");
            SbInsertRow.Append(@"<xmmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xmmc>");
            SbInsertRow.Append(@"<head>$RepHead$</head>");
            SbInsertRow.Append(@"<year>$Year$</year>");
            SbInsertRow.Append(@"<month>$Month$</month>");
            SbInsertRow.Append(@"<day>$Day$</day>");
            SbInsertRow.Append("<yqr>$CustName$　　　　$RoomSign$</yqr>");
            // A single-page receipt shows the bare number. With more pages, $Page$/$Multiples$
            // placeholders are added to the number.
            if (pageCount == 1)
            {
                SbInsertRow.Append(@"<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                SbInsertRow.Append(@"<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // These arrays work as pairs: the tag at index i is filled from the column at index i.
            // Their lengths and order must match. In this layout they are cost name, summary and
            // amount.
            string[] SrpStrArray = new string[]{ "fy","zy","je"};
            string[] SdtStrArray = new string[] { "CostName", "Summary", "TotalAmount"};
            StringBuilder SbinsertRowSum = new StringBuilder("");
            SbinsertRowSum.Append(@"<dxss>$PaidAmount$</dxss>");
            SbinsertRowSum.Append(@"<xxss>$PaidAmount$</xxss>");
            // The receipt memo is escaped because it is inserted literally, ahead of the offset,
            // carry-over, surplus and charge-mode placeholders.
            string strBzs = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (lonIsDelete == 1)
            {
                strBzs += "(作废)";
            }
            SbinsertRowSum.Append("<bz>" + strBzs + "</bz>");
            // The payer, collector and collection-time template goes to GetPageRow separately from
            // the header and sum templates.
            StringBuilder SbinsertLastPageRow = new StringBuilder("");
            SbinsertLastPageRow.Append(@"<skr>$UserName$</skr>");
            SbinsertLastPageRow.Append(@"<jkr>$RenderCustName$</jkr>");
            SbinsertLastPageRow.Append(@"<sksj>$BillsDate$</sksj>");

            // Runs once per page. Each pass builds fresh row and command builders and inserts one
            // report row.
            for (int i = 0; i < pageCount; i++)
            {
                StringBuilder sbTempRow = new System.Text.StringBuilder("");
                System.Text.StringBuilder sbTempRow_New1 = new System.Text.StringBuilder("");

                // These totals use only values fixed before the loop, so every page gets the same
                // figures. Example: Old 10 + Agio 5 + PerSurplus 2 = waiver 17; TotalAmount 100 +
                // Agio 5 = 105; QcOld 50 − SumSurplus 30 = 20; SurplusAmount 8 − PerSurplus 2 = 6.
                dec_SumWaivAmount = dec_SumSurplusAmount_Old + dec_AgioAmount + dec_ThisPerSurplus;//减免总金额
                dec_SumTotalAmount = dec_TotalAmount + dec_AgioAmount;//计算后总额
                dec_SumSurplusQcAmount = dec_SumSurplusQcAmount_Old - dec_SumSurplusAmount;//本次清理上期余额
                dec_ThisSurplusAmount = dec_SurplusAmount - dec_ThisPerSurplus;//本次实收余额


                // Fills both builders by ref for page i. The slice of the temporary table shown on
                // each page depends on the page index and pageSize passed here.
                GetPageRow(dtbTempDecp, pageCount, i, pageSize, ref sbTempRow, ref sbTempRow_New1,
                    strAchieveUnit, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, dec_SumTotalAmount, dec_SumWaivAmount,
                    dec_SumPrice, dec_SumSurplusQcAmount_Old, dec_SumSurplusAmount, dec_SumSurplusQcAmount, dec_ThisSurplusAmount, dec_ThisPerSurplus,
                    dec_SurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason,
                    strAuditUserName, strHistory, printtime, lonIsDelete, lonCommID, SbInsertRow.ToString(), SbinsertRowSum.ToString(), SbinsertLastPageRow.ToString(),
                    SrpStrArray,
                    SdtStrArray, true);

                // These commands are appended after GetPageRow on every page. Each one names a row
                // as a fixed offset plus 14 × $RowNum$, followed by a column number, and leaves
                // the $RowNum$ token in the text as written.
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");
                sbTempRow_New1.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");
                // One insert per page. It carries the filled rows and the command text, keyed by
                // community, bill date, customer, room, login operator and bill number.
                InsertReportReceipt(lonCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbTempRow.ToString(), sbTempRow_New1.ToString(), LoginSQLConnStr);
            }

            #endregion 
        }

        /// <summary>
        /// 创建收款收据
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">项目所属区域</param>
        /// <param name="LoginCommID">项目ID</param>
        /// <param name="LoginUserCode">操作员账号</param>
        /// <param name="strReceID">收据ID</param>
        /// <param name="strRepType">类型</param>
        /// <param name="strIsComb">是否合并相同费项</param>
        /// <param name="strReceiptType">收据类型:1：收费；3：垫付收款</param>
        public void CreReceiptPrint_HAWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any clear or insert.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }


            string strReceMemo = "";  //备注
            string strBillsSign = ""; //流水号
            string strCustID = "";    //客户ID
            string strRoomID = "";    //房间ID
            string strChargeMode = ""; //缴费方式
            string strUserCode = "";    //操作员
            string strUserName = ""; //操作员
            string strBillsDate = ""; //打印日期
            string strPrintTimes = ""; //打印次数
            string strCustName = "";  //客户名称
            string strRoomSign = "";  //客户地址
            string strAuditUserName = "";//审核人
            string strBillBankName = ""; //对公账户开户行
            string strBankAccount = ""; //对公账户账号
            string strPrintDate = "";  //开票日期
            string strReferReason = ""; //票据补打原因

            decimal dec_SumPrice = 0;        //单价总计
            decimal dec_SumTotalAmount = 0;  //计费金额总计
            decimal dec_ThisPerSurplus = 0; //本次结转下期余额
            decimal dec_AgioAmount = 0;      //本次优惠金额
            decimal dec_TotalAmount = 0;     //收据实收金额合计
            decimal dec_SurplusAmount = 0; //本次结转余额
            decimal dec_ThisSurplusAmount = 0; //本次实收余额
            decimal dec_SumWaivAmount = 0;   //本次总减免金额
            decimal dec_SumSurplusAmount = 0; //本次上期余额实收金额
            decimal dec_SumSurplusQcAmount = 0; //本次清理上期余额合计
            decimal dec_SumSurplusAmount_Old = 0;
            decimal dec_SumSurplusQcAmount_Old = 0;
            string strRenderCustName = "";//交款人

            long lonReceID = AppGlobal.StrToLong(strReceID);
            int lonCommID = AppGlobal.StrToInt(LoginCommID);//项目ID
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//项目名称
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
        
            long lonUseRepID = 0;//优惠用的预收款流水号
            int lonIsDelete = 0;//作废标志
            System.Data.DataTable dtbFeesReceipts = null;
            // Same source choice as the first layout: type "1" reads fee receipts and "3" reads
            // advance receipts. Any other type leaves the table null and every header field at its
            // default.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tb = new TbHSPRFeesReceipts();//收费收据表
                tb.ReceID = lonReceID;
                dtbFeesReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tb);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts tb = new TbHSPRAdvanceFeesReceipts();//收费收据表
                tb.ReceID = lonReceID;
                dtbFeesReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tb);
            }
            // Only the first row is read. An empty result leaves every header field empty and
            // every amount at zero.
            if (dtbFeesReceipts != null && dtbFeesReceipts.Rows.Count > 0)
            {
                strReceMemo = dtbFeesReceipts.Rows[0]["ReceMemo"].ToString();
                strBillsSign = dtbFeesReceipts.Rows[0]["BillsSign"].ToString();
                strCustID = dtbFeesReceipts.Rows[0]["CustID"].ToString();
                strRoomID = dtbFeesReceipts.Rows[0]["RoomID"].ToString();
                strChargeMode = dtbFeesReceipts.Rows[0]["ChargeMode"].ToString();
                strUserCode = dtbFeesReceipts.Rows[0]["UserCode"].ToString();
                strUserName = dtbFeesReceipts.Rows[0]["UserName"].ToString();
                strBillsDate = dtbFeesReceipts.Rows[0]["BillsDate"].ToString();
                strPrintTimes = dtbFeesReceipts.Rows[0]["PrintTimes"].ToString();
                strCustName = dtbFeesReceipts.Rows[0]["CustName"].ToString();
                strRoomSign = dtbFeesReceipts.Rows[0]["RoomSign"].ToString();
                strAuditUserName = dtbFeesReceipts.Rows[0]["AuditUserName"].ToString();

                dec_ThisPerSurplus = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = dtbFeesReceipts.Rows[0]["RenderCustName"].ToString();
                // The payer falls back to the customer name when RenderCustName is empty.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                dec_SurplusAmount = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["SurplusAmount"].ToString());
                lonUseRepID = AppGlobal.StrToLong(dtbFeesReceipts.Rows[0]["UseRepID"].ToString());
                dec_SumSurplusQcAmount_Old = AppGlobal.StrToDec(dtbFeesReceipts.Rows[0]["PrecAmount"].ToString());
                //本次清理上期余额 使用以前的值（改造原因：第一次从收费界面生成收据后，清理前期余额，上期余额与预收余额不同 ）
                if (LoadOldSumPrecAmount(lonCommID, lonReceID, LoginSQLConnStr) != 0)
                {
                    dec_SumSurplusQcAmount_Old = LoadOldSumPrecAmount(lonCommID, lonReceID, LoginSQLConnStr);
                }

                // An IsDelete value of 1 is passed on to GetPageRow as the void flag.
                lonIsDelete = AppGlobal.StrToInt(dtbFeesReceipts.Rows[0]["IsDelete"].ToString());

                strBillBankName = dtbFeesReceipts.Rows[0]["BillBankName"].ToString();
                strBankAccount = dtbFeesReceipts.Rows[0]["BankAccount"].ToString();
                strReferReason = dtbFeesReceipts.Rows[0]["ReferReason"].ToString();
                strPrintDate = AppGlobal.StrToDate(dtbFeesReceipts.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // A missing stored user code falls back to the login operator.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is disposed once its values are copied into locals.
            if (dtbFeesReceipts != null) { dtbFeesReceipts.Dispose(); }

            //删除临时表中的数据
            TWBusinRule rule = new TWBusinRule(LoginSQLConnStr);
            // The report rows are cleared for this community and login operator before the page
            // loop inserts new ones.
            rule.Report_Receipt_Base_DeleteMain(lonCommID, LoginUserCode);


            System.Data.DataTable dtbTempDecp = null;

            //查询收据临时表 
            dtbTempDecp = CreDataTableTemp();

            ////查表数据－－
            System.Data.DataTable dtbReceDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(lonCommID, lonReceID, AppGlobal.StrToInt(strReceiptType));

            

            // Unlike the first layout, both summary templates are left empty before they go to
            // CombRows.
            StringBuilder sbFormatStr_New = new StringBuilder("");
            StringBuilder sbFormatStr_New1 = new StringBuilder("");

            //费项合并显示
            CombRows(dtbReceDetail, strIsComb, LoginCommID, sbFormatStr_New.ToString(), sbFormatStr_New1.ToString(), ref dtbTempDecp, 
                       ref dec_TotalAmount, ref dec_SumSurplusAmount_Old, ref dec_AgioAmount, ref dec_SumPrice, LoginSQLConnStr);


            // The detail table is disposed once CombRows has copied its content into dtbTempDecp.
            dtbReceDetail.Dispose();

            // The title stays empty when the receipt type is neither "1" nor "3".
            string strTitle = "";

            if (strReceiptType == "1")
            {
                // LoginCommID is compared as a string. Only that one ID gets the fixed title;
                // every other fee receipt joins the region code and community name.
                if (LoginCommID == "128702")
                {
                    strTitle = "示范家园管理处专业收据";
                }
                else
                {
                    strTitle = strCorpRegionCode + strCommName + "项目专用收据";
                }
            }
            else if (strReceiptType == "3")
            {
                // Advance receipts always build their title from region code and community name,
                // with no per-community exception.
                strTitle = strCorpRegionCode + strCommName + "专用收据(垫付)";
            }

            //上期余额={上期账面余额-本次清理上期余额}；  以此为准2014-12-24
            dec_SumSurplusAmount = LoadPreAmount(lonCommID, lonReceID, LoginSQLConnStr);

            string strFeesChargeMode = LoadChargeMode(lonReceID, LoginSQLConnStr);//全额抵账时取费项缴款方式
            if (strFeesChargeMode != "")
            {
                strChargeMode = strFeesChargeMode;
            }

            // History is fetched only for a print count above 1.
            int printtime = AppGlobal.StrToInt(strPrintTimes);
            string strHistory = "";
            int intBillType = 1;
            if (printtime > 1)
            {
                strHistory = GetPrintHis(lonReceID, lonCommID, strBillsSign, printtime, intBillType, LoginSQLConnStr);
            }

            //计算总页数
            int pageCount = 0;
            // Five rows per page here. For example, 11 rows gives 11 % 5 = 1 and so 2 + 1 = 3
            // pages, while 10 rows gives exactly 2 pages.
            int pageSize = 5;
            if (dtbTempDecp.Rows.Count % pageSize == 0)
            {
                pageCount = dtbTempDecp.Rows.Count / pageSize;
            }
            else
            {
                //分页后总页数     
                pageCount = (dtbTempDecp.Rows.Count / pageSize) + 1;
            }



            // This header has no community-name element, and it shows the bill date through the
            // $F_BillsDate$ placeholder.
            StringBuilder SbInsertRow = new StringBuilder("");
            SbInsertRow.Append("<head>$RepHead$</head>");
            SbInsertRow.Append(@"<yqr>客户:$CustName$</yqr>");
            SbInsertRow.Append(@"<skrq>$F_BillsDate$</skrq>");
            if (pageCount == 1)
            {
                SbInsertRow.Append(@"<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                SbInsertRow.Append(@"<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // The eleven tags pair by index with the eleven detail columns below, from room sign
            // through memo. Adding or removing a column means changing both arrays together.
            string[] SrpStrArray = new string[]{ "dybh","fymc","fyqj","qd","zd","yl"
                                                ,"dj","znj","gtxs","je","bz",
                                                 };
            string[] SdtStrArray = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount"
                                                ,"Stand","LateFeeAmount","Modulus","TotalAmount","Memo"
                                                 };

            // Due, paid and waiver totals each use the same placeholder in two tags. Balance,
            // carry-over, payment mode and bank fields follow.
            StringBuilder SbinsertRowSum = new StringBuilder("");
            SbinsertRowSum.Append(@"<dxys>$SumDueAmount$</dxys>");
            SbinsertRowSum.Append(@"<xxys>$SumDueAmount$</xxys>");
            SbinsertRowSum.Append(@"<dxss>$PaidAmount$</dxss>");
            SbinsertRowSum.Append(@"<xxss>$PaidAmount$</xxss>");
            SbinsertRowSum.Append(@"<dxcx>$SumWaivAmount$</dxcx>");
            SbinsertRowSum.Append(@"<xxcx>$SumWaivAmount$</xxcx>");
            SbinsertRowSum.Append(@"<scyjye>$LastSumPrecAmount$</scyjye>");
            SbinsertRowSum.Append(@"<bccd>$OffsetPrecAmount$</bccd>");
            SbinsertRowSum.Append(@"<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            SbinsertRowSum.Append(@"<scjzye>$LastPerSurplus$</scjzye>");
            SbinsertRowSum.Append(@"<bcjz>$ThisPerSurplus$</bcjz>");
            SbinsertRowSum.Append(@"<bcjzye>$SurplusAmount$</bcjzye>");

            SbinsertRowSum.Append(@"<skfs>$ChargeMode$</skfs>");
            SbinsertRowSum.Append(@"<fkyh>$BankName$</fkyh>");
            SbinsertRowSum.Append(@"<zh>$BankAccount$</zh>");



            // The memo is a $ReceMemo$ placeholder here rather than escaped literal text as in the
            // first layout.
            StringBuilder SbinsertLastPageRow = new StringBuilder("");
            SbinsertLastPageRow.Append(@"<zbz>$ReceMemo$</zbz>");
            SbinsertLastPageRow.Append(@"<skr>$UserName$</skr>");
            SbinsertLastPageRow.Append(@"<sksj>收款时间:$BillsDate$</sksj>");
            SbinsertLastPageRow.Append(@"<jkr2>$RenderCustName$</jkr2>");



            for (int i = 0; i < pageCount; i++)
            {
                StringBuilder sbTempRow_New = new System.Text.StringBuilder("");
                System.Text.StringBuilder sbTempRow_New1 = new System.Text.StringBuilder("");

                // Recomputed each pass from values fixed before the loop, so every page carries
                // identical totals.
                dec_SumWaivAmount = dec_SumSurplusAmount_Old + dec_AgioAmount + dec_ThisPerSurplus;//减免总金额
                dec_SumTotalAmount = dec_TotalAmount + dec_AgioAmount;//计算后总额
                dec_SumSurplusQcAmount = dec_SumSurplusQcAmount_Old - dec_SumSurplusAmount;//本次清理上期余额
                dec_ThisSurplusAmount = dec_SurplusAmount - dec_ThisPerSurplus;//本次实收余额


                // Passes strTitle in the slot where the first layout passes an empty string.
                GetPageRow(dtbTempDecp, pageCount, i, pageSize, ref sbTempRow_New, ref sbTempRow_New1,
                    strTitle, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, dec_SumTotalAmount, dec_SumWaivAmount,
                    dec_SumPrice, dec_SumSurplusQcAmount_Old, dec_SumSurplusAmount, dec_SumSurplusQcAmount, dec_ThisSurplusAmount, dec_ThisPerSurplus,
                    dec_SurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason,
                    strAuditUserName, strHistory, printtime, lonIsDelete, lonCommID, SbInsertRow.ToString(), SbinsertRowSum.ToString(), SbinsertLastPageRow.ToString(),
                    SrpStrArray,
                    SdtStrArray, true);

                // Only on the first print does each page get a row-height command, for row 23 + i
                // × 24. Pages 0, 1 and 2 give rows 23, 47 and 71, each with height 0.
                if (printtime == 1)
                {
                    int intToSetFixedRowHeight = 23 + i * 24;

                    sbTempRow_New1.Append("<COMMAND> SetRowHeight " + intToSetFixedRowHeight + ",0</COMMAND>");
                }


                // On a multi-page receipt, each page except the last gets height-0 commands for
                // rows 15–17 offset by 24 × $RowNum$. With 3 pages, pages 0 and 1 get them and
                // page 2 does not.
                if (pageCount > 1)
                {
                    if ((i + 1) < pageCount)
                    {
                        sbTempRow_New1.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        sbTempRow_New1.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        sbTempRow_New1.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }

                // One insert per page, keyed the same way as in the first layout.
                InsertReportReceipt(lonCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbTempRow_New.ToString(), sbTempRow_New1.ToString(), LoginSQLConnStr);

            }
        }


    }
}
