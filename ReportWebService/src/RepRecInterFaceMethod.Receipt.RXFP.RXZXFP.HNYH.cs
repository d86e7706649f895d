/*
 * Turns one stored receipt into printable page sections in a temporary report table, in three
 * layouts that differ mainly in detail rows per page and in header and footer fields. Each public
 * method reads the receipt header row for receipt type 1 or 3, clears earlier report rows for the
 * community and login user, builds a detail table with its receipt-wide totals, and then splits
 * that table into pages. For every page it passes the template strings and totals to GetPageRow,
 * which writes into two builders passed by ref, and stores the result with InsertReportReceipt.
 * The three methods share no state in this file and each relies on other members of the partial
 * class for loading and writing.
 */
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod :RepRecInterFace
    {
        #region  票据设置_HPRT/S210 通用
        /// <summary>
        /// 票据设置_HPRT/S210 HPRT/S210_通用无图借款人_1_余值货币转大写 
        /// 横向发票 借款人n*4
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType">1/物业收费收据 3/物业代垫费收据</param>
        public void CreReceiptPrint_RXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any database call, so no report rows are
            // deleted or written for it.
            if (strReceID == "" || strReceID == "0") { return; }

            string ReceMemo = "";           //备注
            string BillsSign = "";          //凭证号
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";         //收费方式
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            string AuditUserName = "";
            // PerSurplus, SurplusAmount and PrecAmount come from the header row and are later
            // combined into the page amounts inside the loop; they stay zero when no header row is
            // found.
            decimal PerSurplus = 0;
            string RenderCustName = "";     //缴款人
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;

            decimal SumDueAmount = 0;                   //应收
            decimal SumLateFeeAmount = 0;               //滞纳金
            decimal ChargeAmount = 0;                   //实收
            decimal SumWaivAmount = 0;                  //减免金额
            decimal PrecPcAmount = 0;                   //预收违约金

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string QueryDate = "";
            //类型变量赋值
            long LngReceID = AppGlobal.StrToLong(strReceID);
            int IntCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dt = null;
            // Only receipt types "1" and "3" load a header; any other value leaves dt null, so
            // every header field keeps its empty or zero start and the method still goes on to
            // build and insert pages.
            if (strReceiptType == "1") //物管收据FEES
            {
                DBComTables.Charges.TbHSPRFeesReceipts oTbFeesRec = new DBComTables.Charges.TbHSPRFeesReceipts();
                oTbFeesRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref oTbFeesRec);
            }
            else if (strReceiptType == "3") //代垫费收据ADVANCE_RECEIPT
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts oTbAdvanceRec = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                oTbAdvanceRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref oTbAdvanceRec);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first returned row is read; any further rows are ignored.
                DataRow dtrow = dt.Rows[0];
                ReceMemo = dtrow["ReceMemo"].ToString();
                BillsSign = dtrow["BillsSign"].ToString();
                CustID = dtrow["CustID"].ToString();
                RoomID = dtrow["RoomID"].ToString();
                ChargeMode = dtrow["ChargeMode"].ToString();
                UserCode = dtrow["UserCode"].ToString();
                UserName = dtrow["UserName"].ToString();
                BillsDate = dtrow["BillsDate"].ToString();
                PrintTimes = dtrow["PrintTimes"].ToString();
                CustName = dtrow["CustName"].ToString();
                RoomSign = dtrow["RoomSign"].ToString();
                AuditUserName = dtrow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(dtrow["PerSurplus"].ToString());
                RenderCustName = dtrow["RenderCustName"].ToString();
                // A receipt without its own payer name prints the customer name in the payer field
                // instead.
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(dtrow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dtrow["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dtrow["PrecAmount"].ToString());
                // The header's PrecAmount is replaced by LoadOldSumPrecAmount's result only when
                // that result is non-zero, so a lookup result of exactly 0 cannot override the
                // stored value. For example, header 50 with lookup 0 keeps 50, while header 50
                // with lookup 80 becomes 80.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(IntCommID, LngReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    PrecAmount = OldSumPrecAmount;
                }
                IsDelete = AppGlobal.StrToInt(dtrow["IsDelete"].ToString());
                BillBankName = dtrow["BillBankName"].ToString();
                BankAccount = dtrow["BankAccount"].ToString();
                ReferReason = dtrow["ReferReason"].ToString();
                QueryDate = AppGlobal.StrToDate(dtrow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (UserCode == "") UserCode = LoginUserCode;
            // dt is released once every header field has been copied into locals; nothing after
            // this line reads it.
            if (dt != null) { dt.Dispose(); }

            #region 创建临时数据集

            // Runs before the temporary table is built and before every InsertReportReceipt call
            // in this method, with the same community ID and login user code those inserts
            // receive.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(IntCommID, LoginUserCode);
            // Dt starts from CreDataTableTemp's layout; CombRows fills it and the page loop later
            // reads it in slices of PageSize rows.
            DataTable Dt = CreDataTableTemp();
            DataTable DtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(IntCommID, LngReceID, AppGlobal.StrToInt(strReceiptType));
            // Both builders are created empty and converted to strings at the call, so CombRows
            // receives plain strings and cannot append anything back into these builders.
            StringBuilder sbMeterSummary = new StringBuilder("");
            StringBuilder sbOtherSummary = new StringBuilder("");
            // Fills Dt with the printable detail rows and accumulates the due, paid, late-fee and
            // waived totals through the ref arguments. The totals start at zero above, so this
            // call must run only once per receipt.
            CombRows(DtDetail, strIsComb, LoginCommID, sbMeterSummary.ToString(), sbOtherSummary.ToString(), ref Dt, ref SumDueAmount, ref ChargeAmount, ref SumLateFeeAmount,ref SumWaivAmount, LoginSQLConnStr);
            // DtDetail is disposed right after CombRows, its only reader in this method.
            DtDetail.Dispose();

            // SPara stays empty in this layout and is passed unchanged to every GetPageRow call.
            string SPara = "";
            // PrecPcAmount is assigned only here, after the detail totals, and feeds RsPrecAmount
            // in the page loop.
            PrecPcAmount = LoadPreAmount(IntCommID, LngReceID, LoginSQLConnStr);//上期预收金额
            string SLoadChargeMode = LoadChargeMode(LngReceID,LoginSQLConnStr); //收费方式
            // The charge mode from LoadChargeMode wins when it is non-empty; otherwise the
            // header's ChargeMode column is kept.
            if (SLoadChargeMode != "") { ChargeMode = SLoadChargeMode; }

            //打印次数
            int IntPrintTimes = AppGlobal.StrToInt(PrintTimes);
            // SPrintHis stays empty on a first print, that is a print count of 0 or 1; only
            // reprints fetch a history text.
            string SPrintHis = "";
            // Page is fixed at 1 for the history lookup and is not the page index used by the loop
            // below.
            int Page = 1;
            // PrintTimes is parsed from the header string, so a missing or non-numeric value gives
            // whatever StrToInt returns and the history lookup runs only for 2 or more.
            if (IntPrintTimes > 1)
            {
                SPrintHis = GetPrintHis(LngReceID, IntCommID, BillsSign, IntPrintTimes,   //因为需要这里面的时间。
                    Page, LoginSQLConnStr);//这里重打时
            }
            //共需要多少行
            int RowCount;
            //每行可以写多少个字段
            int PageSize = 4;
            // RowCount is a ceiling division of detail rows by PageSize: 9 rows give 9 % 4 = 1, so
            // 9 / 4 + 1 = 3 pages, while 8 rows give exactly 2. With no detail rows RowCount is 0,
            // the loop never runs and nothing is inserted after the earlier delete.
            if (Dt.Rows.Count % PageSize == 0)
            {
                RowCount = Dt.Rows.Count / PageSize;
            }
            else
            {
                RowCount = Dt.Rows.Count / PageSize + 1;
            }

            //创建对应的变量！

            StringBuilder oSectionBf = new StringBuilder(""); //页眉 
            // The $Name$ markers in these templates are not filled in here; the finished strings
            // are passed to GetPageRow on every iteration.
            oSectionBf.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            oSectionBf.Append("<skrq>$F_BillsDate$</skrq>");
            // temcol and temcol2 have equal length, seven entries each, and are passed together;
            // temcol2 holds detail column names such as CostName and TotalAmount, so keep both
            // arrays the same length when changing either.
            string[] temcol = new string[] {
                   "fymc","fyqj","qd","zd","yl","dj","je"};
            string[] temcol2 = new string[] {
                   "CostName","YearMonth","BeginNum","EndNum","Amount","Stand","TotalAmount"};

            // The footer is built once for all pages; $SumDueAmount$, $SumWaivAmount$ and
            // $PaidAmount$ each appear in two different tags.
            StringBuilder oSectionDt = new StringBuilder(""); //页脚
            oSectionDt.Append("<dxys>$SumDueAmount$</dxys>");
            oSectionDt.Append("<xxys>$SumDueAmount$</xxys>");
            oSectionDt.Append("<dxcx>$SumWaivAmount$</dxcx>");
            oSectionDt.Append("<xxcx>$SumWaivAmount$</xxcx>");
            oSectionDt.Append("<dxss>$PaidAmount$</dxss>");
            oSectionDt.Append("<xxss>$PaidAmount$</xxss>");

            oSectionDt.Append("<scyjye>$LastSumPrecAmount$</scyjye>");  //上次余额
            oSectionDt.Append("<bccd>$OffsetPrecAmount$</bccd>");       //冲抵余额
            oSectionDt.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");  //本次余额

            oSectionDt.Append("<scjzye>$LastPerSurplus$</scjzye>");     //上次结转
            oSectionDt.Append("<bcjz>$ThisPerSurplus$</bcjz>");         //本次结转
            oSectionDt.Append("<bcjzye>$SurplusAmount$</bcjzye>");      //本次结转余额

            oSectionDt.Append("<skfs>$ChargeMode$</skfs>");
            oSectionDt.Append("<fkyh>$BankName$</fkyh>");

            StringBuilder oSectionDt2 = new StringBuilder("");
            oSectionDt2.Append("<zbz>$ReceMemo$</zbz>");
            oSectionDt2.Append("<skr>$UserName$</skr>");
            oSectionDt2.Append("<jkr2>$RenderCustName$</jkr2>");

            //生成循环，将所有总行输出到临时表中
            for (int iRow = 0; iRow < RowCount; iRow++)
            {
                // Both builders are recreated per page so each InsertReportReceipt call receives
                // only that page's text.
                StringBuilder oSectionHead = new StringBuilder("");  //行变量,每次循环都为空
                StringBuilder oSectionNot = new StringBuilder("");   //行变量,每次循环都为空
                decimal RsSumRecAmount = 0; //页面共收  =实收+滞纳金+结转
                decimal RsChargeAmount = 0;  //应收金额+滞纳金
                decimal RsPrecAmount = 0;   //上次余额-冲抵余额
                decimal RsSurplusAmount = 0; //本次结转余额

                // None of these four values depends on iRow, so every page carries the same
                // receipt-wide amounts. Example: paid 100, late fee 5 and carry-over 20 give
                // RsSumRecAmount 125; due 110 with late fee 5 gives RsChargeAmount 115; PrecAmount
                // 50 minus PrecPcAmount 10 gives RsPrecAmount 40; SurplusAmount 30 minus
                // PerSurplus 20 gives RsSurplusAmount 10.
                RsSumRecAmount = ChargeAmount + SumLateFeeAmount + PerSurplus;
                RsChargeAmount = SumDueAmount + SumLateFeeAmount;
                RsPrecAmount = PrecAmount - PrecPcAmount;
                RsSurplusAmount = SurplusAmount - PerSurplus;
                //输出文件
                GetPageRow(Dt, RowCount, iRow, PageSize, ref oSectionHead, ref oSectionNot, SPara, CommName, CustName, RoomSign, BillsDate, 
                    BillsSign, RsChargeAmount, RsSumRecAmount,
                    SumWaivAmount, PrecAmount, PrecPcAmount, RsPrecAmount, RsSurplusAmount, PerSurplus,
                    SurplusAmount, ChargeMode, BillBankName, BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                    SPrintHis, IntPrintTimes, IsDelete, IntCommID,
                      oSectionBf.ToString(), oSectionDt.ToString(), oSectionDt2.ToString(),
                    temcol, temcol2, true
                    );
                //非末页时将对应行高设为0
                if (RowCount > 1)
                {
                    // Only non-last pages get these commands: with RowCount 3, pages 0 and 1
                    // receive them and page 2 does not, and a single-page receipt never does. They
                    // are appended after GetPageRow has written into oSectionNot, so they follow
                    // its output.
                    if (iRow + 1 < RowCount)
                    {
                        // Each command sets a row height of 0 for a row given by an offset of 9,
                        // 10 or 11 plus a product with the $RowNum$ placeholder, which is left
                        // unresolved in this method.
                        oSectionNot.Append("<COMMAND>SetRowHeight (9+(17* $RowNum$)),0</COMMAND>");
                        oSectionNot.Append("<COMMAND>SetRowHeight (10+(17* $RowNum$)),0</COMMAND>");
                        oSectionNot.Append("<COMMAND>SetRowHeight (11+(17* $RowNum$)),0</COMMAND>");
                    }
                }
                //输出到临时表
                InsertReportReceipt(IntCommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, oSectionHead.ToString(), oSectionNot.ToString(), LoginSQLConnStr);
            }

            #endregion
        }
        /// <summary>
        /// 票据设置_HPRT/S210 HPRT/S210_通用无图借款人_1_余值货币转大写 
        /// 横向发票 借款人n*5
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType">1/物业收费收据 3/物业代垫费收据</param>
        public void CreReceiptPrint_RXZXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same flow as the four-per-page layout above, except that five detail rows go on each
            // page and the non-last-page row-height offsets start one higher. An empty or "0"
            // receipt ID exits before any database work.
            if (strReceID == "" || strReceID == "0") { return; }

            string ReceMemo = "";           //备注
            string BillsSign = "";          //凭证号
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";         //收费方式
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            string AuditUserName = "";
            decimal PerSurplus = 0;
            string RenderCustName = "";     //缴款人
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;

            decimal SumDueAmount = 0;                   //应收
            decimal SumLateFeeAmount = 0;               //滞纳金
            decimal ChargeAmount = 0;                   //实收
            decimal SumWaivAmount = 0;                  //减免金额
            decimal PrecPcAmount = 0;                   //预收违约金

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string QueryDate = "";
            //类型变量赋值
            long LngReceID = AppGlobal.StrToLong(strReceID);
            int IntCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dt = null;
            // A receipt type other than "1" or "3" leaves dt null, and the method proceeds with
            // empty header values and zero amounts.
            if (strReceiptType == "1") //物管收据FEES
            {
                DBComTables.Charges.TbHSPRFeesReceipts oTbFeesRec = new DBComTables.Charges.TbHSPRFeesReceipts();
                oTbFeesRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref oTbFeesRec);
            }
            else if (strReceiptType == "3") //代垫费收据ADVANCE_RECEIPT
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts oTbAdvanceRec = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                oTbAdvanceRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref oTbAdvanceRec);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Only row 0 of the header result is copied into locals.
                DataRow dtrow = dt.Rows[0];
                ReceMemo = dtrow["ReceMemo"].ToString();
                BillsSign = dtrow["BillsSign"].ToString();
                CustID = dtrow["CustID"].ToString();
                RoomID = dtrow["RoomID"].ToString();
                ChargeMode = dtrow["ChargeMode"].ToString();
                UserCode = dtrow["UserCode"].ToString();
                UserName = dtrow["UserName"].ToString();
                BillsDate = dtrow["BillsDate"].ToString();
                PrintTimes = dtrow["PrintTimes"].ToString();
                CustName = dtrow["CustName"].ToString();
                RoomSign = dtrow["RoomSign"].ToString();
                AuditUserName = dtrow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(dtrow["PerSurplus"].ToString());
                RenderCustName = dtrow["RenderCustName"].ToString();
                // When the payer name is blank, the customer name is printed in its place.
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(dtrow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dtrow["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dtrow["PrecAmount"].ToString());
                // A non-zero LoadOldSumPrecAmount result overrides the header's PrecAmount; a
                // stored 30 with a lookup of 0 stays 30.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(IntCommID, LngReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    PrecAmount = OldSumPrecAmount;
                }
                IsDelete = AppGlobal.StrToInt(dtrow["IsDelete"].ToString());
                BillBankName = dtrow["BillBankName"].ToString();
                BankAccount = dtrow["BankAccount"].ToString();
                ReferReason = dtrow["ReferReason"].ToString();
                QueryDate = AppGlobal.StrToDate(dtrow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (UserCode == "") UserCode = LoginUserCode;
            if (dt != null) { dt.Dispose(); }

            #region 创建临时数据集

            // Called before Dt is built and before any insert in the page loop, using the same
            // community ID and login user code as those inserts.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(IntCommID, LoginUserCode);
            DataTable Dt = CreDataTableTemp();
            DataTable DtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(IntCommID, LngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder sbMeterSummary = new StringBuilder("");
            StringBuilder sbOtherSummary = new StringBuilder("");
            // Dt is passed by ref, so CombRows may replace the table instance as well as fill it;
            // the page count below reads whatever Dt holds after this call.
            CombRows(DtDetail, strIsComb, LoginCommID, sbMeterSummary.ToString(), sbOtherSummary.ToString(), ref Dt, ref SumDueAmount, ref ChargeAmount, ref SumLateFeeAmount,ref SumWaivAmount, LoginSQLConnStr);
            DtDetail.Dispose();

            string SPara = "";
            // PrecPcAmount is read after the detail totals and is used only to derive
            // RsPrecAmount.
            PrecPcAmount = LoadPreAmount(IntCommID, LngReceID, LoginSQLConnStr);//上期预收金额
            string SLoadChargeMode = LoadChargeMode(LngReceID, LoginSQLConnStr); //收费方式
            // A non-empty charge mode from LoadChargeMode replaces the header value.
            if (SLoadChargeMode != "") { ChargeMode = SLoadChargeMode; }

            //打印次数
            int IntPrintTimes = AppGlobal.StrToInt(PrintTimes);
            string SPrintHis = "";
            int Page = 1;
            // History text is fetched only for reprints, with the lookup page fixed at 1.
            if (IntPrintTimes > 1)
            {
                SPrintHis = GetPrintHis(LngReceID, IntCommID, BillsSign, IntPrintTimes,   //因为需要这里面的时间。
                    Page, LoginSQLConnStr);//这里重打时
            }
            //共需要多少行
            int RowCount;
            //每行可以写多少个字段
            int PageSize = 5;
            // Ceiling division with five rows per page: 11 rows give 11 % 5 = 1, so 2 + 1 = 3
            // pages; 10 rows give 2; 0 rows give 0 pages and no inserts.
            if (Dt.Rows.Count % PageSize == 0)
            {
                RowCount = Dt.Rows.Count / PageSize;
            }
            else
            {
                RowCount = Dt.Rows.Count / PageSize + 1;
            }

            //创建对应的变量！

            StringBuilder oSectionBf = new StringBuilder(""); //页眉 
            // The header, footer and column templates match those of the four-per-page layout;
            // only the paging differs.
            oSectionBf.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            oSectionBf.Append("<skrq>$F_BillsDate$</skrq>");
            string[] temcol = new string[] {
                   "fymc","fyqj","qd","zd","yl","dj","je"};
            // Seven template tags and seven column names, passed to GetPageRow as a pair of
            // equal-length arrays.
            string[] temcol2 = new string[] {
                   "CostName","YearMonth","BeginNum","EndNum","Amount","Stand","TotalAmount"};

            StringBuilder oSectionDt = new StringBuilder(""); //页脚
            oSectionDt.Append("<dxys>$SumDueAmount$</dxys>");
            oSectionDt.Append("<xxys>$SumDueAmount$</xxys>");
            oSectionDt.Append("<dxcx>$SumWaivAmount$</dxcx>");
            oSectionDt.Append("<xxcx>$SumWaivAmount$</xxcx>");
            oSectionDt.Append("<dxss>$PaidAmount$</dxss>");
            oSectionDt.Append("<xxss>$PaidAmount$</xxss>");

            oSectionDt.Append("<scyjye>$LastSumPrecAmount$</scyjye>");  //上次余额
            oSectionDt.Append("<bccd>$OffsetPrecAmount$</bccd>");       //冲抵余额
            oSectionDt.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");  //本次余额

            oSectionDt.Append("<scjzye>$LastPerSurplus$</scjzye>");     //上次结转
            oSectionDt.Append("<bcjz>$ThisPerSurplus$</bcjz>");         //本次结转
            oSectionDt.Append("<bcjzye>$SurplusAmount$</bcjzye>");      //本次结转余额

            oSectionDt.Append("<skfs>$ChargeMode$</skfs>");
            oSectionDt.Append("<fkyh>$BankName$</fkyh>");

            StringBuilder oSectionDt2 = new StringBuilder("");
            oSectionDt2.Append("<zbz>$ReceMemo$</zbz>");
            oSectionDt2.Append("<skr>$UserName$</skr>");
            oSectionDt2.Append("<jkr2>$RenderCustName$</jkr2>");

            //生成循环，将所有总行输出到临时表中
            for (int iRow = 0; iRow < RowCount; iRow++)
            {
                // Fresh builders each page keep one page's text from leaking into the next insert.
                StringBuilder oSectionHead = new StringBuilder("");  //行变量,每次循环都为空
                StringBuilder oSectionNot = new StringBuilder("");   //行变量,每次循环都为空
                decimal RsSumRecAmount = 0; //页面共收  =实收+滞纳金+结转
                decimal RsChargeAmount = 0;  //应收金额+滞纳金
                decimal RsPrecAmount = 0;   //上次余额-冲抵余额
                decimal RsSurplusAmount = 0; //本次结转余额

                // The same totals go on every page. Example: paid 200, late fee 0 and carry-over
                // 15 give RsSumRecAmount 215, and SurplusAmount 15 minus PerSurplus 15 gives
                // RsSurplusAmount 0.
                RsSumRecAmount = ChargeAmount + SumLateFeeAmount + PerSurplus;
                RsChargeAmount = SumDueAmount + SumLateFeeAmount;
                RsPrecAmount = PrecAmount - PrecPcAmount;
                RsSurplusAmount = SurplusAmount - PerSurplus;
                //输出文件
                GetPageRow(Dt, RowCount, iRow, PageSize, ref oSectionHead, ref oSectionNot, SPara, CommName, CustName, RoomSign, BillsDate,
                    BillsSign, RsChargeAmount, RsSumRecAmount,
                    SumWaivAmount, PrecAmount, PrecPcAmount, RsPrecAmount, RsSurplusAmount, PerSurplus,
                    SurplusAmount, ChargeMode, BillBankName, BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                    SPrintHis, IntPrintTimes, IsDelete, IntCommID,
                      oSectionBf.ToString(), oSectionDt.ToString(), oSectionDt2.ToString(),
                    temcol, temcol2, true
                    );
                //非末页时将对应行高设为0
                if (RowCount > 1)
                {
                    // Non-last pages get three zero-height commands at offsets 10, 11 and 12
                    // rather than the 9, 10 and 11 used by the four-per-page layout; with RowCount
                    // 2 only page 0 receives them.
                    if (iRow + 1 < RowCount)
                    {
                        oSectionNot.Append("<COMMAND>SetRowHeight (10+(17* $RowNum$)),0</COMMAND>");
                        oSectionNot.Append("<COMMAND>SetRowHeight (11+(17* $RowNum$)),0</COMMAND>");
                        oSectionNot.Append("<COMMAND>SetRowHeight (12+(17* $RowNum$)),0</COMMAND>");
                    }
                }
                //输出到临时表
                InsertReportReceipt(IntCommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, oSectionHead.ToString(), oSectionNot.ToString(), LoginSQLConnStr);
            }

            #endregion
        }
        /// <summary>
        /// 票据设置_HPRT/S210 HPRT/S210_通用无图借款人_1_余值货币转大写 
        /// 横向发票 借款人n*6
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType">1/物业收费收据 3/物业代垫费收据</param>
        public void CreReceiptPrint_HNYH(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Builds its detail table inline instead of through CombRows, writing a per-row
            // late-fee column, and prints six detail rows per page with a title, project name and
            // page-numbered receipt number in the header. An empty or "0" receipt ID exits before
            // any database call.
            if (strReceID == "" || strReceID == "0") { return; }

            string ReceMemo = "";           //备注
            string BillsSign = "";          //凭证号
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";         //收费方式
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            string AuditUserName = "";
            decimal PerSurplus = 0;
            string RenderCustName = "";     //缴款人
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string QueryDate = "";
            //类型变量赋值
            long LngReceID = AppGlobal.StrToLong(strReceID);
            int IntCommID = AppGlobal.StrToInt(LoginCommID);

            #region 

            // These per-row working variables are declared once outside the detail loop and
            // overwritten on each detail row.
            string CostName = "";           //费用名称           
            long CostID = 0;                //费用ID
            string FeesDueDate = "";        //应收日期
            string FeesStateDate = "";      //费用起码日期           
            string FeesEndDate = "";        //费用止码日期
            long CustID1 = 0;               //客户ID
            long RoomID1 = 0;                //单元ID           
            long IncidentID = 0;            //收费事件
            long LeaseContID = 0;           //租约ID       
            long ContID = 0;                //合同ID          
            decimal PerStanAmount = 0;      //单价
            string StanMemo = "";           //单价算法
            string MeterSign = "";          //表头
            long HandID = 0;                //表头ID
            string FeesMemo = "";           //备注

            // SumDueAmount, SumLateFeeAmount and ChargeAmount accumulate across all detail rows,
            // while SumRecAmount holds only the current row's paid amount plus late fee.
            decimal SumDueAmount = 0;                   //应收
            decimal SumLateFeeAmount = 0;               //滞纳金
            decimal ChargeAmount = 0;                   //实收
            decimal SumRecAmount = 0;                   //本行实收+滞纳金
            decimal SumWaivAmount = 0;                  //减免金额
            decimal PrecPcAmount = 0;                   //预收违约金

            decimal DueAmount = 0;                      //本行应收
            decimal RowChargeAmount = 0;                //本行实收
            decimal LateFeeAmount = 0;                  //本行滞纳金

            string StartDegree = "";    //起数
            string EndDegree = "";      //止数
            string Dosage = "";         //用量
            string PerStanAmount1 = ""; //单价
            string Num = "";            //记取日期
            string YearMonth = "";      //月份
            #endregion
            DataTable dt = null;
            // Header loading follows the other layouts: types "1" and "3" only, with empty values
            // for any other type.
            if (strReceiptType == "1") //物管收据FEES
            {
                DBComTables.Charges.TbHSPRFeesReceipts oTbFeesRec = new DBComTables.Charges.TbHSPRFeesReceipts();
                oTbFeesRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref oTbFeesRec);
            }
            else if (strReceiptType == "3") //代垫费收据ADVANCE_RECEIPT
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts oTbAdvanceRec = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                oTbAdvanceRec.ReceID = LngReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref oTbAdvanceRec);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first header row is read.
                DataRow dtrow = dt.Rows[0];
                ReceMemo = dtrow["ReceMemo"].ToString();
                BillsSign = dtrow["BillsSign"].ToString();
                CustID = dtrow["CustID"].ToString();
                RoomID = dtrow["RoomID"].ToString();
                ChargeMode = dtrow["ChargeMode"].ToString();
                UserCode = dtrow["UserCode"].ToString();
                UserName = dtrow["UserName"].ToString();
                BillsDate = dtrow["BillsDate"].ToString();
                PrintTimes = dtrow["PrintTimes"].ToString();
                CustName = dtrow["CustName"].ToString();
                RoomSign = dtrow["RoomSign"].ToString();
                AuditUserName = dtrow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(dtrow["PerSurplus"].ToString());
                RenderCustName = dtrow["RenderCustName"].ToString();
                // A blank payer name falls back to the customer name.
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(dtrow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dtrow["UseRepID"].ToString());
                // PrecAmount is not read from the header here and neither LoadOldSumPrecAmount nor
                // LoadPreAmount is called, so PrecAmount and PrecPcAmount stay 0 throughout this
                // method.
                IsDelete = AppGlobal.StrToInt(dtrow["IsDelete"].ToString());
                BillBankName = dtrow["BillBankName"].ToString();
                BankAccount = dtrow["BankAccount"].ToString();
                ReferReason = dtrow["ReferReason"].ToString();
                QueryDate = AppGlobal.StrToDate(dtrow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (UserCode == "") UserCode = LoginUserCode;
            if (dt != null) { dt.Dispose(); }

            #region 创建临时数据集

            // The delete precedes the detail loop and every insert, with the same community ID and
            // login user code those inserts use.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(IntCommID, LoginUserCode);
            DataTable Dt = CreDataTableTemp();
            DataTable DtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(IntCommID, LngReceID, AppGlobal.StrToInt(strReceiptType));

            string SPara = "";
            // Type "1" makes SPara the corporate region code followed by "专用收据", type "3" appends
            // "专用收据(垫付)" instead, and any other type leaves SPara empty; it is passed to
            // GetPageRow on each page.
            if (strReceiptType == "1")
            {
                SPara = CorpRegionCode + "专用收据";
            }
            if (strReceiptType == "3")
            {
                SPara = CorpRegionCode + "专用收据(垫付)";
            }
            // Each detail row adds to the receipt totals and appends exactly one row to Dt, so Dt
            // ends with one row per detail row in DtDetail order.
            for (int ii = 0; ii < DtDetail.Rows.Count; ii++)
            {
                DataRow RowsTHis = DtDetail.Rows[ii];
                CostID = AppGlobal.StrToLong(RowsTHis["CostID"].ToString());
                CustID1 = AppGlobal.StrToLong(RowsTHis["CustID"].ToString());
                RoomID1 = AppGlobal.StrToLong(RowsTHis["RoomID"].ToString());
                IncidentID = AppGlobal.StrToLong(RowsTHis["IncidentID"].ToString());
                LeaseContID = AppGlobal.StrToLong(RowsTHis["LeaseContID"].ToString());
                ContID = AppGlobal.StrToLong(RowsTHis["ContID"].ToString());
                PerStanAmount = AppGlobal.StrToDec(RowsTHis["PerStanAmount"].ToString());
                StanMemo = RowsTHis["StanMemo"].ToString();
                MeterSign = RowsTHis["MeterSign"].ToString();
                HandID = AppGlobal.StrToLong(RowsTHis["HandID"].ToString());
                FeesMemo = RowsTHis["FeesMemo"].ToString();

                CostName = RowsTHis["CostName"].ToString();
                FeesDueDate = RowsTHis["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(RowsTHis["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(RowsTHis["FeesEndDate"].ToString());
                // The method-level RoomSign is overwritten by every detail row, so when details
                // exist the page header uses the last detail row's room sign rather than the
                // header's.
                RoomSign = RowsTHis["RoomSign"].ToString();

                // The parsed due date is formatted with ToShortDateString, so its printed form
                // follows the current culture's short date pattern.
                if (FeesDueDate != "") YearMonth = AppGlobal.StrToDate(FeesDueDate).ToShortDateString(); //记费日

                DueAmount = AppGlobal.StrToDec(RowsTHis["DueAmount"].ToString());//应收
                RowChargeAmount = AppGlobal.StrToDec(RowsTHis["ChargeAmount"].ToString());//实收
                LateFeeAmount = AppGlobal.StrToDec(RowsTHis["LateFeeAmount"].ToString());//滞纳金

                // Example: two rows with due 100 and 60, paid 100 and 50, and late fees 3 and 0
                // give SumDueAmount 160, ChargeAmount 150 and SumLateFeeAmount 3, while
                // SumRecAmount after the second row is 50 + 0 = 50. SumWaivAmount is never changed
                // in this method and stays 0.
                SumDueAmount = SumDueAmount + DueAmount;
                SumLateFeeAmount = SumLateFeeAmount + LateFeeAmount;
                ChargeAmount = ChargeAmount + RowChargeAmount;   //实收
                SumRecAmount = RowChargeAmount + LateFeeAmount; //实收+滞纳金

                // Three of these four values are pulled by key from the same StanMemo text;
                // PerStanAmount1 instead comes from the parsed PerStanAmount decimal.
                StartDegree = AppGlobal.GetStanMemoValue(RowsTHis["StanMemo"].ToString(), "StartDegree");
                EndDegree = AppGlobal.GetStanMemoValue(RowsTHis["StanMemo"].ToString(), "EndDegree");
                Dosage = AppGlobal.GetStanMemoValue(RowsTHis["StanMemo"].ToString(), "Dosage");
                PerStanAmount1 = PerStanAmount.ToString();  //单价
                Num = AppGlobal.GetStanMemoValue(RowsTHis["StanMemo"].ToString(), "Num");

                DataRow row = Dt.NewRow();

                row["CostName"] = CostName;
                row["YearMonth"] = YearMonth;

                // Rows with a non-empty MeterSign print start, end and usage from StanMemo; other
                // rows put Num into Amount and do not assign BeginNum or EndNum.
                if (MeterSign != "")
                {
                    row["BeginNum"] = StartDegree;
                    row["EndNum"] = EndDegree;
                    row["Amount"] = Dosage;
                }
                else
                {
                    row["Amount"] = Num;
                }
                row["Stand"] = PerStanAmount1;
                row["LateFeeAmount"] = LateFeeAmount.ToString();
                // TotalAmount is this row's paid amount plus its late fee, not a running total: 80
                // paid with 3 late fee gives 83.
                row["TotalAmount"] = SumRecAmount.ToString();
                
                Dt.Rows.Add(row);
                // AcceptChanges after each add marks the new row unchanged; Dt is only read from
                // here on.
                Dt.AcceptChanges();

            }
            // DtDetail is disposed once the loop has copied everything it needs into Dt.
            DtDetail.Dispose();

            string SLoadChargeMode = LoadChargeMode(LngReceID,LoginSQLConnStr); //收费方式
            // The looked-up charge mode replaces the header value only when it is non-empty.
            if (SLoadChargeMode != "") { ChargeMode = SLoadChargeMode; }

            //打印次数
            int IntPrintTimes = AppGlobal.StrToInt(PrintTimes);
            string SPrintHis = "";
            int Page = 1;
            // Only a print count of 2 or more fetches history text, with the lookup page fixed at
            // 1.
            if (IntPrintTimes > 1)
            {
                SPrintHis = GetPrintHis(LngReceID, IntCommID, BillsSign, IntPrintTimes,   //因为需要这里面的时间。
                    Page, LoginSQLConnStr);//这里重打时
            }
            //共需要多少行
            int RowCount;
            //每行可以写多少个字段
            int PageSize = 6;
            // Ceiling division with six rows per page: 13 rows give 13 % 6 = 1, so 2 + 1 = 3
            // pages; 12 rows give 2; 0 rows give no pages and no inserts.
            if (Dt.Rows.Count % PageSize == 0)
            {
                RowCount = Dt.Rows.Count / PageSize;
            }
            else
            {
                RowCount = Dt.Rows.Count / PageSize + 1;
            }

            //创建对应的变量！

            StringBuilder oSectionBf = new StringBuilder(""); //页眉 
            oSectionBf.Append("<head>$RepHead$</head>");
            // CommName is concatenated directly into the template rather than left as a $
            // placeholder, so it is XML-escaped first with SecurityElement.Escape.
            oSectionBf.Append("<xmmc>项目名称：" + System.Security.SecurityElement.Escape(CommName) + "</xmmc>");
            oSectionBf.Append("<skrq>$F_BillsDate$</skrq>");
            // A one-page receipt shows only the receipt number; with more pages the $Page$ and
            // $Multiples$ placeholders are added. The check reads RowCount, so it must stay after
            // the page count is computed.
            if (RowCount == 1)
            {
                oSectionBf.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                oSectionBf.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            oSectionBf.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            // Eight tags and eight column names; temcol2 matches the Dt columns written in the
            // detail loop above, including LateFeeAmount.
            string[] temcol = new string[] {
                   "fymc","fyqj","qs","zs","yl","dj","znj","je"};
            string[] temcol2 = new string[] {
                   "CostName","YearMonth","BeginNum","EndNum","Amount","Stand","LateFeeAmount","TotalAmount"};

            // This footer has no waiver, prepaid-balance, previous carry-over or bank tags, unlike
            // the other two layouts.
            StringBuilder oSectionDt = new StringBuilder(""); //页脚
            oSectionDt.Append("<dxys>$SumDueAmount$</dxys>");
            oSectionDt.Append("<xxys>$SumDueAmount$</xxys>");            
            oSectionDt.Append("<dxss>$PaidAmount$</dxss>");
            oSectionDt.Append("<xxss>$PaidAmount$</xxss>");

            oSectionDt.Append("<bcjz>$ThisPerSurplus$</bcjz>");         //本次结转

            oSectionDt.Append("<bcjzye>$SurplusAmount$</bcjzye>");      //本次结转余额

            oSectionDt.Append("<skfs>$ChargeMode$</skfs>");

            StringBuilder oSectionDt2 = new StringBuilder("");
            oSectionDt2.Append("<zbz>$ReceMemo$</zbz>");
            oSectionDt2.Append("<skr>$UserName$</skr>");
            oSectionDt2.Append("<jkr2>$RenderCustName$</jkr2>");

            //生成循环，将所有总行输出到临时表中
            for (int iRow = 0; iRow < RowCount; iRow++)
            {
                // No row-height commands are appended in this layout, so oSectionNot carries only
                // what GetPageRow writes into it.
                StringBuilder oSectionHead = new StringBuilder("");  //行变量,每次循环都为空
                StringBuilder oSectionNot = new StringBuilder("");   //行变量,每次循环都为空
                decimal RsSumRecAmount = 0; //页面共收  =实收+滞纳金+结转
                decimal RsChargeAmount = 0;  //应收金额+滞纳金
                decimal RsPrecAmount = 0;   //上次余额-冲抵余额
                decimal RsSurplusAmount = 0; //本次结转余额

                // The same totals go on every page; because PrecAmount and PrecPcAmount are 0
                // here, RsPrecAmount is 0 - 0 = 0. Example: paid 150, late fee 3 and carry-over 0
                // give RsSumRecAmount 153, and due 160 plus late fee 3 gives RsChargeAmount 163.
                RsSumRecAmount = ChargeAmount + SumLateFeeAmount + PerSurplus;
                RsChargeAmount = SumDueAmount + SumLateFeeAmount;
                RsPrecAmount = PrecAmount - PrecPcAmount;
                RsSurplusAmount = SurplusAmount - PerSurplus;
                //输出文件
                GetPageRow(Dt, RowCount, iRow, PageSize, ref oSectionHead, ref oSectionNot, SPara, CommName, CustName, RoomSign, BillsDate,
                    BillsSign, RsChargeAmount, RsSumRecAmount,
                    SumWaivAmount, PrecAmount, PrecPcAmount, RsPrecAmount, RsSurplusAmount, PerSurplus,
                    SurplusAmount, ChargeMode, BillBankName, BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                    SPrintHis, IntPrintTimes, IsDelete, IntCommID,
                      oSectionBf.ToString(), oSectionDt.ToString(), oSectionDt2.ToString(),
                    temcol, temcol2, true
                    );
                //输出到临时表
                InsertReportReceipt(IntCommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, oSectionHead.ToString(), oSectionNot.ToString(), LoginSQLConnStr);
            }

            #endregion
        }
        #endregion
    }
}
