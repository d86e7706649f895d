/*
 * Builds the printable pages for one receipt in three layouts that share the same flow. Each
 * layout loads the receipt header and clears this login user's earlier report rows for the
 * community. It then merges the fee details into a temporary table and splits that table into
 * pages of a fixed size. Each page is filled by GetPageRow from tag templates and column-name
 * arrays, gets extra row-height commands, and is saved through InsertReportReceipt. The layouts
 * differ in rows per page, title text, tag layout and row-height step, and the ZTRC layout also
 * looks up the room's region name.
 */
using System.IO.Compression;
using System.Text;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Data;
using DBComTables;
using Charges = DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 收据接口实现类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 老道路(ReceiptPrint_LZJD)

        /// <summary>
        /// 新收费系统--收据--老道路
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司区域代码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">当前登录用户代码</param>
        /// <param name="strReceID">收据编号</param>
        /// <param name="strRepType">打印类型</param>
        /// <param name="strIsComb">是否合并行</param>
        /// <param name="strReceiptType">0:所有收据，1:收费收据 2:商网收费收据 3:垫付</param>        
        public void CreReceiptPrint_LZJD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region 单据无数据
            // A blank or "0" receipt ID returns before any query or clearing step runs, so the
            // report rows already stored for this user stay as they were.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            #endregion

            #region 变量定义和初始化

            // These locals hold the header fields. When no header row is loaded they keep their
            // empty or zero defaults, and all later steps still run with those defaults.
            string ReceMemo = "";

            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string AuditUserName = ""; //审核人名称
            string RenderCustName = ""; //交款人

            // BillAmount, BillUnPaidAmount, DueAmount and WaivAmount stay zero here and are set
            // only by CombRows through its ref parameters.
            decimal BillAmount = 0;
            decimal BillUnPaidAmount = 0;
            decimal PerSurplus = 0; //本次结余
            decimal LastPerSurplus = 0; //上次结余
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            decimal ThisSumPrecAmount = 0;
            decimal SumDueAmount = 0;
            decimal PaidAmount = 0;
            int IsDelete = 0;
            decimal DueAmount = 0;
            decimal WaivAmount = 0;
            string BillBankName = ""; //银行名
            string BankAccount = ""; //银行账户
            string ReferReason = ""; //减免原因

            // The community and region names are looked up once. They are reused in the receipt
            // title and, in this layout, in the room label.
            string RealCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string RealPubName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string BillsDate1 = "";
            // ReceID and CommID are the numeric keys used by the header queries, the detail query,
            // the clearing step and every page insert.
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            DataTable oReceipt = null;

            // Only types "1" and "3" load a header. For "0", "2" or any other value oReceipt stays
            // null and no header fields are read.
            if (strReceiptType == "1")
            {
                //收据表
                Charges.TbHSPRFeesReceipts rFeesReceipts = new Charges.TbHSPRFeesReceipts();
                rFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref rFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                //垫付表
                Charges.TbHSPRAdvanceFeesReceipts radFeesReceipts = new Charges.TbHSPRAdvanceFeesReceipts();
                // Advance-payment receipts are read from their own header table, filtered by
                // ReceID in the same way as ordinary receipts.
                radFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref radFeesReceipts);
            }


            // Only the first row of the header table is read. An empty table leaves every default
            // in place, and the method still goes on to clear and rebuild the report rows.
            if (oReceipt != null && oReceipt.Rows.Count > 0)
            {
                DataRow oRow = oReceipt.Rows[0];

                // Every column is read through ToString, so a DBNull value becomes an empty string
                // instead of throwing.
                ReceMemo = oRow["ReceMemo"].ToString();
                BillsSign = oRow["BillsSign"].ToString();
                CustID = oRow["CustID"].ToString();
                RoomID = oRow["RoomID"].ToString();
                ChargeMode = oRow["ChargeMode"].ToString();
                UserCode = oRow["UserCode"].ToString();
                UserName = oRow["UserName"].ToString();
                BillsDate = oRow["BillsDate"].ToString();
                PrintTimes = oRow["PrintTimes"].ToString();
                CustName = oRow["CustName"].ToString();
                RoomSign = oRow["RoomSign"].ToString();
                AuditUserName = oRow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(oRow["PerSurplus"].ToString());
                RenderCustName = oRow["RenderCustName"].ToString();
                // An empty payer name falls back to the customer name read from the same row, so
                // the payer slot repeats the customer when no separate payer was recorded.
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(oRow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(oRow["UseRepID"].ToString());
                // The prepaid balance is taken from the header first. The next step replaces it
                // only when the stored old balance is non-zero.
                SumPrecAmount = AppGlobal.StrToDec(oRow["PrecAmount"].ToString());
                // LoadOldSumPrecAmount is queried once. A non-zero result replaces the header's
                // PrecAmount; a zero result keeps it.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    SumPrecAmount = OldSumPrecAmount;
                }

                IsDelete = AppGlobal.StrToInt(oRow["IsDelete"].ToString());
                BillBankName = oRow["BillBankName"].ToString();
                BankAccount = oRow["BankAccount"].ToString();
                ReferReason = oRow["ReferReason"].ToString();
                BillsDate1 = AppGlobal.StrToDate(oRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // When the header gives no operator code, the login user's code is used. The report
            // rows themselves are always keyed by LoginUserCode.
            if (UserCode == "") { UserCode = LoginUserCode; }

            // The header table is released once its fields are copied; nothing after this line
            // reads it.
            if (oReceipt != null) { oReceipt.Dispose(); }
            #endregion

            #region 记录清理
            //记录清除
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID,LoginUserCode);
            #endregion

            #region 内容逼鬼

            // oTable starts empty and is filled by CombRows. Its final row count decides how many
            // pages are printed.
            DataTable oTable = CreDataTableTemp();

            string strWhere = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            //过滤收费明细	
            DataTable dtRFDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            #region 内容分组合并

            StringBuilder sbOtherSummary = new StringBuilder("");
            StringBuilder sbMeterSummary = new StringBuilder("");
            // CombRows merges the detail rows into oTable as strIsComb directs and sums the four
            // totals through ref. Both summary arguments are empty strings because the builders
            // are converted right after being created empty.
            CombRows(dtRFDetail, strIsComb, LoginCommID, sbMeterSummary.ToString(), sbOtherSummary.ToString(), ref oTable, ref BillAmount, ref BillUnPaidAmount, ref DueAmount, ref WaivAmount, LoginSQLConnStr);

            #endregion

            // Nothing after CombRows reads the detail table, so it is disposed here.
            dtRFDetail.Dispose();

            //发票头
            string RepHead = "";
            // The title depends on the receipt type. For any type other than "1" or "3", RepHead
            // stays empty.
            if (strReceiptType == "1")
            {
                // In this layout the type "1" title uses only the region name, without the
                // community name.
                RepHead = RealPubName + "专用收据";
            }
            else if (strReceiptType == "3")
            {
                RepHead = RealPubName + RealCommName + "专用收据(垫付)";
            }

            //本次冲预存
            PrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //收款方式
            string LoadedChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (LoadedChargeMode != "")
            {
                ChargeMode = LoadedChargeMode;
            }

            StringBuilder s5 = new StringBuilder("");

            // s5 is the page-top template. It holds $Name$ tokens rather than values and is passed
            // unchanged to GetPageRow for every page.
            s5.Append("<head>$RepHead$</head>");

            s5.Append("<yqr>$CustName$</yqr>");
            s5.Append("<dybh>$RoomSign$</dybh>");

            // PrintTimes is the stored print count. A value of 1 adds the first-print row-height
            // command in the loop, and a value above 1 loads print history.
            int iPrintTimes = AppGlobal.StrToInt(PrintTimes);


            string OldTimeStr = "";
            // BeginPrTimes is fixed at 1, so the history lookup always starts from the first
            // print.
            int BeginPrTimes = 1;

            // History is fetched only for reprints. On a first print, or when PrintTimes is empty
            // or zero, OldTimeStr stays empty.
            if (iPrintTimes > 1)
            {
                //只保留一条历史记录
                OldTimeStr = GetPrintHis(ReceID, CommID, BillsSign, iPrintTimes, BeginPrTimes, LoginSQLConnStr);
            }

            // This layout fits six detail rows per page, and DValue is the page count rounded up.
            // For example, 13 rows give 13 / 6 = 2 with remainder 1, so 3 pages, while 12 rows
            // give exactly 2. With no rows DValue is 0, so the loop never runs and nothing is
            // inserted, even though the clearing step has already run.
            int iCount = 6;
            int DValue = 0;
            if (oTable.Rows.Count % iCount == 0)
            {
                DValue = oTable.Rows.Count / iCount;
            }
            else
            {
                DValue = (oTable.Rows.Count / iCount) + 1;
            }

            // The community name is folded into the room label, and both labels get captions. They
            // reach the page through the values passed to GetPageRow, not through s5.
            RoomSign = "房屋名称：(" + RealCommName + ")" + RoomSign;
            CustName = "户名：" + CustName;

            // A single page shows only the receipt number. When there are several pages, $Page$
            // and $Multiples$ tokens are added for the page position.
            if (DValue == 1)
            {
                s5.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                s5.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //中间列表
            string[] s6a = new string[] { "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            // s6a and s8a are parallel arrays: the tag at each index pairs with the column at the
            // same index, for example fyqj with YearMonth. Both must keep the same length and
            // order.
            string[] s8a = new string[] { "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };


            //收费小计
            StringBuilder s9a = new StringBuilder("");
            // s9a is the totals block. Each amount token appears under two tags, for example
            // SumDueAmount under both dxys and xxys.
            s9a.Append("<dxys>$SumDueAmount$</dxys>");
            s9a.Append("<xxys>$SumDueAmount$</xxys>");
            s9a.Append("<dxss>$PaidAmount$</dxss>");
            s9a.Append("<xxss>$PaidAmount$</xxss>");
            s9a.Append("<dxcx>$SumWaivAmount$</dxcx>");
            s9a.Append("<xxcx>$SumWaivAmount$</xxcx>");

            //预存
            s9a.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            s9a.Append("<bccd>$OffsetPrecAmount$</bccd>");
            s9a.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            //结余
            s9a.Append("<scjzye>$LastPerSurplus$</scjzye>");
            s9a.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            s9a.Append("<bcjzye>$SurplusAmount$</bcjzye>");

            //收款方式
            s9a.Append("<skfs>$ChargeMode$</skfs>");
            s9a.Append("<fkyh>$BankName$</fkyh>");
            s9a.Append("<zh>$BankAccount$</zh>");

            //备注
            StringBuilder s10a = new StringBuilder("");
            // s10a is the footer. In this layout the operator and time tags carry caption text,
            // and there is no payer tag.
            s10a.Append("<zbz>$ReceMemo$</zbz>");
            s10a.Append("<skr>收款人:$UserName$</skr>");
            s10a.Append("<sksj>收款时间:$BillsDate$</sksj>");

            // Each pass renders one page. The totals are recomputed on every pass from inputs that
            // do not change inside the loop, so every page carries the same totals.
            for (int i = 0; i < DValue; i++)
            {
                // Both builders are created fresh for each page, so one page's markup never
                // carries into the next. Each page ends as one inserted report row.
                StringBuilder BillsStr = new StringBuilder("");
                StringBuilder BillsStrAcount = new StringBuilder("");

                // Example: unpaid 100, due 20 and this surplus 5 give SumDueAmount 125; paid 80
                // plus due 20 gives PaidAmount 100. Prepaid 300 minus offset 50 gives
                // ThisSumPrecAmount 250, and balance 40 minus surplus 5 gives LastPerSurplus 35.
                SumDueAmount = BillUnPaidAmount + DueAmount + PerSurplus;
                PaidAmount = BillAmount + DueAmount;
                ThisSumPrecAmount = SumPrecAmount - PrecAmount;
                LastPerSurplus = SurplusAmount - PerSurplus;

                // GetPageRow fills BillsStr and BillsStrAcount for page i from oTable using iCount
                // rows per page. It receives the raw values together with the s5, s9a and s10a
                // templates and the column arrays.
                GetPageRow(oTable, DValue, i, iCount, ref BillsStr, ref BillsStrAcount, RepHead, RealCommName, CustName, RoomSign, BillsDate, BillsSign,
                            PaidAmount, SumDueAmount, WaivAmount,
                            SumPrecAmount, PrecAmount, ThisSumPrecAmount, LastPerSurplus, PerSurplus, SurplusAmount,
                             ChargeMode, BillBankName, BankAccount,
                              ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                              OldTimeStr, iPrintTimes, IsDelete, CommID, s5.ToString(), s9a.ToString(), s10a.ToString(), s6a, s8a, true);

                // On a first print, one fixed row-height command is appended after GetPageRow. Its
                // row number grows by 23 per page: 22 for page 0, 45 for page 1 and 68 for page 2.
                if (iPrintTimes == 1)
                {
                    int BillsStrAcountHeight = 22 + (i * 23);
                    BillsStrAcount.Append("<COMMAND> SetRowHeight " + BillsStrAcountHeight + ",0" + "</COMMAND>");
                }

                // Every page except the last gets three more row-height commands at offsets 15, 16
                // and 17 with a step of 23 per $RowNum$. With 3 pages, pages 0 and 1 get them and
                // page 2 does not.
                if (DValue > 1)
                {
                    if (i + 1 < DValue)
                    {
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (17+(23* $RowNum$)),0</COMMAND>");

                    }

                }

                //插入临时数据库
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, BillsStr.ToString(), BillsStrAcount.ToString(), LoginSQLConnStr);
            }

            #endregion
        }

        #endregion

        #region ReceiptPrint_GARVENEX
        /// <summary>
        /// 新收费系统--收据
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司区域代码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">当前登录用户代码</param>
        /// <param name="strReceID">收据编号</param>
        /// <param name="strRepType">打印类型</param>
        /// <param name="strIsComb">是否合并行</param>
        /// <param name="strReceiptType">0:所有收据，1:收费收据 2:商网收费收据 3:垫付</param>        
        public void CreReceiptPrint_CDJYJWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region 单据无数据
            // The same early return applies: a blank or "0" ID leaves stored report rows
            // untouched.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            #endregion

            #region 变量定义和初始化

            string ReceMemo = "";

            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string AuditUserName = ""; //审核人名称
            string RenderCustName = ""; //交款人

            decimal BillAmount = 0;
            decimal BillUnPaidAmount = 0;
            decimal PerSurplus = 0; //本次结余
            decimal LastPerSurplus = 0; //上次结余
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            decimal ThisSumPrecAmount = 0;
            decimal SumDueAmount = 0;
            decimal PaidAmount = 0;
            int IsDelete = 0;
            decimal DueAmount = 0;
            decimal WaivAmount = 0;
            string BillBankName = ""; //银行名
            string BankAccount = ""; //银行账户
            string ReferReason = ""; //减免原因

            string RealCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string RealPubName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string BillsDate1 = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            // oReceipt stays null unless the receipt type selects one of the two header tables.
            DataTable oReceipt = null;

            // Only types "1" and "3" load a header. For any other type oReceipt stays null and
            // no header fields are read.
            if (strReceiptType == "1")
            {
                //收据表
                Charges.TbHSPRFeesReceipts rFeesReceipts = new Charges.TbHSPRFeesReceipts();
                rFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref rFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                //垫付表
                Charges.TbHSPRAdvanceFeesReceipts radFeesReceipts = new Charges.TbHSPRAdvanceFeesReceipts();
                radFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref radFeesReceipts);
            }


            if (oReceipt != null && oReceipt.Rows.Count > 0)
            {
                DataRow oRow = oReceipt.Rows[0];

                // DBNull columns become empty strings through ToString, so missing header values
                // show up as blanks rather than errors.
                ReceMemo = oRow["ReceMemo"].ToString();
                BillsSign = oRow["BillsSign"].ToString();
                CustID = oRow["CustID"].ToString();
                RoomID = oRow["RoomID"].ToString();
                ChargeMode = oRow["ChargeMode"].ToString();
                UserCode = oRow["UserCode"].ToString();
                UserName = oRow["UserName"].ToString();
                BillsDate = oRow["BillsDate"].ToString();
                PrintTimes = oRow["PrintTimes"].ToString();
                CustName = oRow["CustName"].ToString();
                RoomSign = oRow["RoomSign"].ToString();
                AuditUserName = oRow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(oRow["PerSurplus"].ToString());
                RenderCustName = oRow["RenderCustName"].ToString();
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(oRow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(oRow["UseRepID"].ToString());
                // As in the other variants, a non-zero result from LoadOldSumPrecAmount
                // replaces the header's PrecAmount.
                SumPrecAmount = AppGlobal.StrToDec(oRow["PrecAmount"].ToString());
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    SumPrecAmount = OldSumPrecAmount;
                }

                IsDelete = AppGlobal.StrToInt(oRow["IsDelete"].ToString());
                BillBankName = oRow["BillBankName"].ToString();
                BankAccount = oRow["BankAccount"].ToString();
                ReferReason = oRow["ReferReason"].ToString();
                BillsDate1 = AppGlobal.StrToDate(oRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (UserCode == "") { UserCode = LoginUserCode; }

            // The header table is disposed once copied. The clearing call that follows runs
            // whether or not a header row was found.
            if (oReceipt != null) { oReceipt.Dispose(); }
            #endregion

            #region 记录清理
            //记录清除
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            #endregion

            #region 内容逼鬼

            // oTable starts empty and is filled by CombRows. By this point the earlier rows for
            // this community and user have already been deleted.
            DataTable oTable = CreDataTableTemp();

            string strWhere = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            //过滤收费明细	
            DataTable dtRFDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            //分组合并
            StringBuilder sbMeterSummary = new StringBuilder("");
            StringBuilder sbOtherSummary = new StringBuilder("");

            // As in the other layouts, CombRows receives empty summary strings and returns
            // BillAmount, BillUnPaidAmount, DueAmount and WaivAmount through ref.
            CombRows(dtRFDetail, strIsComb, LoginCommID, sbMeterSummary.ToString(), sbOtherSummary.ToString(), ref oTable, ref BillAmount, ref BillUnPaidAmount, ref DueAmount, ref WaivAmount, LoginSQLConnStr);

            dtRFDetail.Dispose();

            //发票头
            string RepHead = "";
            if (strReceiptType == "1")
            {
                // For type "1" this layout uses a fixed title instead of building it from the
                // region and community names. Type "3" still builds it from them.
                RepHead = "示例单位物业管理处";
            }
            else if (strReceiptType == "3")
            {
                RepHead = RealPubName + RealCommName + "专用收据(垫付)";
            }

            //本次冲预存
            PrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //收款方式
            string LoadedChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the header's value; an empty
            // result keeps what the header gave.
            if (LoadedChargeMode != "")
            {
                ChargeMode = LoadedChargeMode;
            }

            int iPrintTimes = AppGlobal.StrToInt(PrintTimes);

            string OldTimeStr = "";
            int BeginPrTimes = 1;

            if (iPrintTimes > 1)
            {
                //只保留一条历史记录
                OldTimeStr = GetPrintHis(ReceID, CommID, BillsSign, iPrintTimes, BeginPrTimes, LoginSQLConnStr);
            }

            // This layout fits nine rows per page. For example, 20 rows give 20 / 9 = 2 with
            // remainder 2, so 3 pages, while 18 rows give exactly 2.
            int iCount = 9;
            int DValue = 0;
            if (oTable.Rows.Count % iCount == 0)
            {
                DValue = oTable.Rows.Count / iCount;
            }
            else
            {
                DValue = (oTable.Rows.Count / iCount) + 1;
            }

            StringBuilder s5 = new StringBuilder("");
            // The first four characters of CommID's decimal text select the page-top layout.
            // CommID must be at least four characters long, or Substring throws
            // ArgumentOutOfRangeException. Communities starting with 1255 get no head tag.
            if (CommID.ToString().Substring(0, 4) != "1255")
            {
                s5.Append("<head>$RepHead$</head>");
            }

            // Prefix 1248 appends the community name after the customer. Prefix 1255 labels both
            // the project and the customer. Any other prefix shows the customer with a caption.
            if (CommID.ToString().Substring(0, 4) == "1248")
            {
                s5.Append("<yqr>$CustName$($CommName$)</yqr>");
            }
            else if (CommID.ToString().Substring(0, 4) == "1255")
            {
                s5.Append("<yqr>项目名称:$CommName$   客户名称:$CustName$</yqr>");
            }
            else
            {
                s5.Append("<yqr>客户:$CustName$</yqr>");
            }
            // Unlike the first layout, this page top carries an F_BillsDate token in its own tag.
            s5.Append("<skrq>$F_BillsDate$</skrq>");

            if (DValue == 1)
            {
                s5.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                s5.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //中间列表
            string[] s6 = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz" };
            // Eleven tags pair with eleven columns, adding a room label and a Modulus column to
            // the first layout's nine. Both arrays must stay aligned by index.
            string[] s8 = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "Modulus", "TotalAmount", "Memo" };


            //收费小计
            StringBuilder s9 = new StringBuilder("");
            s9.Append("<dxys>$SumDueAmount$</dxys>");
            s9.Append("<xxys>$SumDueAmount$</xxys>");
            s9.Append("<dxss>$PaidAmount$</dxss>");
            s9.Append("<xxss>$PaidAmount$</xxss>");
            s9.Append("<dxcx>$SumWaivAmount$</dxcx>");
            s9.Append("<xxcx>$SumWaivAmount$</xxcx>");

            //预存
            s9.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            s9.Append("<bccd>$OffsetPrecAmount$</bccd>");
            s9.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            //结余
            s9.Append("<scjzye>$LastPerSurplus$</scjzye>");
            s9.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            s9.Append("<bcjzye>$SurplusAmount$</bcjzye>");

            //收款方式
            s9.Append("<skfs>$ChargeMode$</skfs>");
            s9.Append("<fkyh>$BankName$</fkyh>");
            s9.Append("<zh>$BankAccount$</zh>");

            //备注
            StringBuilder s10 = new StringBuilder("");
            s10.Append("<zbz>$ReceMemo$</zbz>");
            s10.Append("<skr>$UserName$</skr>");
            s10.Append("<sksj>收款时间:$BillsDate$</sksj>");
            // This footer adds a jkr2 tag for the payer name and shows the operator token without
            // a caption.
            s10.Append("<jkr2>$RenderCustName$</jkr2>");

            // Every page is inserted with the same CommID, CustID, RoomID, login user and receipt
            // number; only the page markup differs.
            for (int i = 0; i < DValue; i++)
            {
                StringBuilder BillsStr = new StringBuilder("");
                StringBuilder BillsStrAcount = new StringBuilder("");

                // The totals follow the same formulas as the first layout, so every page shows
                // identical amounts.
                SumDueAmount = BillUnPaidAmount + DueAmount + PerSurplus;
                PaidAmount = BillAmount + DueAmount;
                ThisSumPrecAmount = SumPrecAmount - PrecAmount;
                LastPerSurplus = SurplusAmount - PerSurplus;

                GetPageRow(oTable, DValue, i, iCount, ref BillsStr, ref BillsStrAcount, RepHead, RealCommName, CustName, RoomSign, BillsDate, BillsSign,
                            PaidAmount, SumDueAmount, WaivAmount,
                            SumPrecAmount, PrecAmount, ThisSumPrecAmount, LastPerSurplus, PerSurplus, SurplusAmount,
                             ChargeMode, BillBankName, BankAccount,
                              ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                              OldTimeStr, iPrintTimes, IsDelete, CommID, s5.ToString(), s9.ToString(), s10.ToString(), s6, s8, true);

                if (iPrintTimes == 1)
                {
                    // First-print row height here is 23 plus 24 per page: 23 for page 0, 47 for
                    // page 1 and 71 for page 2.
                    int BillsStrAcountHeight = 23 + (i * 24);
                    BillsStrAcount.Append("<COMMAND> SetRowHeight " + BillsStrAcountHeight + ",0" + "</COMMAND>");
                }

                if (DValue > 1)
                {
                    if (i + 1 < DValue)
                    {
                        // These commands also step by 24 per $RowNum$. The first layout uses 23 in
                        // both places, and the ZTRC layout uses 25.
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");

                    }

                }

                //插入临时数据库
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, BillsStr.ToString(), BillsStrAcount.ToString(), LoginSQLConnStr);


            }

            #endregion
        }
        #endregion

        #region 专团报表--专团收据（ReceiptPrint_ZTRC）
        /// <summary>
        /// 新收费系统--收据--专团--专团收据
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="LoginCorpRegionCode">公司区域代码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">当前登录用户代码</param>
        /// <param name="strReceID">收据编号</param>
        /// <param name="strRepType">打印类型</param>
        /// <param name="strIsComb">是否合并行</param>
        /// <param name="strReceiptType">0:所有收据，1:收费收据 2:商网收费收据 3:垫付</param>
        public void CreReceiptPrint_ZTRC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region 单据无数据
            // The same early return applies: nothing is queried or cleared for a blank or "0" ID.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            #endregion

            #region 变量定义和初始化

            string ReceMemo = "";

            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            // BuildName and RegionName are filled from the room record below, and only RegionName
            // is written into the page.
            string BuildName = "";
            string RegionName = "";
            string AuditUserName = ""; //审核人名称
            string RenderCustName = ""; //交款人

            decimal BillAmount = 0;
            decimal BillUnPaidAmount = 0;
            decimal PerSurplus = 0; //本次结余
            decimal LastPerSurplus = 0; //上次结余
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            decimal ThisSumPrecAmount = 0;
            decimal SumDueAmount = 0;
            decimal PaidAmount = 0;
            int IsDelete = 0;
            decimal DueAmount = 0;
            decimal WaivAmount = 0;
            string BillBankName = ""; //银行名
            string BankAccount = ""; //银行账户
            string ReferReason = ""; //减免原因

            string RealCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string RealPubName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string BillsDate1 = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            DataTable oReceipt = null;

            // Only types "1" and "3" load a header. For any other type oReceipt stays null and
            // no header fields are read.
            if (strReceiptType == "1")
            {
                //收据表
                Charges.TbHSPRFeesReceipts rFeesReceipts = new Charges.TbHSPRFeesReceipts();
                rFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref rFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                //垫付表
                Charges.TbHSPRAdvanceFeesReceipts radFeesReceipts = new Charges.TbHSPRAdvanceFeesReceipts();
                radFeesReceipts.ReceID = ReceID;
                oReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref radFeesReceipts);
            }


            if (oReceipt != null && oReceipt.Rows.Count > 0)
            {
                DataRow oRow = oReceipt.Rows[0];

                ReceMemo = oRow["ReceMemo"].ToString();
                BillsSign = oRow["BillsSign"].ToString();
                CustID = oRow["CustID"].ToString();
                RoomID = oRow["RoomID"].ToString();
                ChargeMode = oRow["ChargeMode"].ToString();
                UserCode = oRow["UserCode"].ToString();
                UserName = oRow["UserName"].ToString();
                BillsDate = oRow["BillsDate"].ToString();
                PrintTimes = oRow["PrintTimes"].ToString();
                CustName = oRow["CustName"].ToString();
                RoomSign = oRow["RoomSign"].ToString();
                AuditUserName = oRow["AuditUserName"].ToString();
                PerSurplus = AppGlobal.StrToDec(oRow["PerSurplus"].ToString());
                RenderCustName = oRow["RenderCustName"].ToString();
                if (RenderCustName == "") { RenderCustName = CustName; }
                SurplusAmount = AppGlobal.StrToDec(oRow["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(oRow["UseRepID"].ToString());
                SumPrecAmount = AppGlobal.StrToDec(oRow["PrecAmount"].ToString());
                // A non-zero result from LoadOldSumPrecAmount replaces the header's PrecAmount.
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    SumPrecAmount = OldSumPrecAmount;
                }

                IsDelete = AppGlobal.StrToInt(oRow["IsDelete"].ToString());
                BillBankName = oRow["BillBankName"].ToString();
                BankAccount = oRow["BankAccount"].ToString();
                ReferReason = oRow["ReferReason"].ToString();
                // The header's RoomID is kept as text and converted again for the room lookup that
                // follows.
                BillsDate1 = AppGlobal.StrToDate(oRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            if (UserCode == "") { UserCode = LoginUserCode; }

            if (oReceipt != null) { oReceipt.Dispose(); }

            //房间
            DBComTables.House.TbHSPRRoom reqRoom1 = new DBComTables.House.TbHSPRRoom();
            // The room is looked up by the header's RoomID even when no header row was loaded. The
            // first returned row supplies the building and region names, and an empty result
            // leaves both empty.
            reqRoom1.RoomID = AppGlobal.StrToLong(RoomID);
            DataTable oHouse1 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref reqRoom1);

            if (oHouse1.Rows.Count > 0)
            {
                BuildName = oHouse1.Rows[0]["BuildName"].ToString(); //楼栋名
                RegionName = oHouse1.Rows[0]["RegionName"].ToString();//单元
            }

            #endregion

            #region 记录清理
            //记录清除
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);
            #endregion

            #region 内容逼鬼

            // oTable starts empty and is filled by CombRows. Earlier report rows for this
            // community and user have already been deleted above.
            DataTable oTable = CreDataTableTemp();

            string strWhere = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            //过滤收费明细	

            System.Data.DataTable dtRFDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            //分组合并
            StringBuilder sbMeterSummary = new StringBuilder("");
            StringBuilder sbOtherSummary = new StringBuilder("");

            // CombRows merges the details according to strIsComb and sums the four totals through
            // ref, with empty summary strings as in the other layouts.
            CombRows(dtRFDetail, strIsComb, LoginCommID, sbMeterSummary.ToString(), sbOtherSummary.ToString(), ref oTable, ref BillAmount, ref BillUnPaidAmount, ref DueAmount, ref WaivAmount, LoginSQLConnStr);

            dtRFDetail.Dispose();

            //发票头
            string RepHead = "";
            if (strReceiptType == "1")
            {
                // Type "1" titles the receipt with the region and community names plus a project
                // suffix. Type "3" uses the same advance-payment title as the other layouts.
                RepHead = RealPubName + RealCommName + "项目专用收据";
            }
            else if (strReceiptType == "3")
            {
                RepHead = RealPubName + RealCommName + "专用收据(垫付)";
            }

            //本次冲预存
            PrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //收款方式
            string LoadedChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (LoadedChargeMode != "")
            {
                ChargeMode = LoadedChargeMode;
            }

            // A print count of 1 adds the first-print command in the loop, and a count above 1
            // loads print history.
            int iPrintTimes = AppGlobal.StrToInt(PrintTimes);

            string OldTimeStr = "";
            int BeginPrTimes = 1;

            if (iPrintTimes > 1)
            {
                //只保留一条历史记录
                OldTimeStr = GetPrintHis(ReceID, CommID, BillsSign, iPrintTimes, BeginPrTimes, LoginSQLConnStr);
            }

            // Six rows per page, as in the first layout. For example, 7 rows give 1 with remainder
            // 1, so 2 pages.
            int iCount = 6;
            int DValue = 0;
            if (oTable.Rows.Count % iCount == 0)
            {
                DValue = oTable.Rows.Count / iCount;
            }
            else
            {
                DValue = (oTable.Rows.Count / iCount) + 1;
            }

            StringBuilder s5 = new StringBuilder("");
            s5.Append("<head>$RepHead$</head>");

            // RegionName is written into the markup as literal text rather than as a token.
            // SecurityElement.Escape turns characters such as < and & into entities so the value
            // cannot break the tag; CustName stays a token.
            s5.Append("<yqr>组团名称:" + System.Security.SecurityElement.Escape(RegionName) + "   客户名称:$CustName$</yqr>");
            s5.Append("<skrq>$F_BillsDate$</skrq>");

            if (DValue == 1)
            {
                s5.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                s5.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //中间列表
            string[] s6 = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz" };
            // These are the same eleven tag-to-column pairs as the nine-row layout, kept aligned
            // by index.
            string[] s8 = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "Modulus", "TotalAmount", "Memo" };


            //收费小计
            StringBuilder s9 = new StringBuilder("");
            s9.Append("<dxys>$SumDueAmount$</dxys>");
            s9.Append("<xxys>$SumDueAmount$</xxys>");
            s9.Append("<dxss>$PaidAmount$</dxss>");
            s9.Append("<xxss>$PaidAmount$</xxss>");
            s9.Append("<dxcx>$SumWaivAmount$</dxcx>");
            s9.Append("<xxcx>$SumWaivAmount$</xxcx>");

            //预存
            s9.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            s9.Append("<bccd>$OffsetPrecAmount$</bccd>");
            s9.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            //结余
            s9.Append("<scjzye>$LastPerSurplus$</scjzye>");
            s9.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            s9.Append("<bcjzye>$SurplusAmount$</bcjzye>");

            //收款方式
            s9.Append("<skfs>$ChargeMode$</skfs>");
            s9.Append("<fkyh>$BankName$</fkyh>");
            s9.Append("<zh>$BankAccount$</zh>");

            //备注
            StringBuilder s10 = new StringBuilder("");
            s10.Append("<zbz>$ReceMemo$</zbz>");
            s10.Append("<skr>$UserName$</skr>");
            s10.Append("<sksj>收款时间:$BillsDate$</sksj>");
            s10.Append("<jkr2>$RenderCustName$</jkr2>");

            // Each pass builds one page and inserts it. The totals are recomputed with the same
            // formulas as the other layouts.
            for (int i = 0; i < DValue; i++)
            {
                StringBuilder BillsStr = new StringBuilder("");
                StringBuilder BillsStrAcount = new StringBuilder("");

                SumDueAmount = BillUnPaidAmount + DueAmount + PerSurplus;
                PaidAmount = BillAmount + DueAmount;
                ThisSumPrecAmount = SumPrecAmount - PrecAmount;
                LastPerSurplus = SurplusAmount - PerSurplus;

                GetPageRow(oTable, DValue, i, iCount, ref BillsStr, ref BillsStrAcount, RepHead, RealCommName, CustName, RoomSign, BillsDate, BillsSign,
                            PaidAmount, SumDueAmount, WaivAmount,
                            SumPrecAmount, PrecAmount, ThisSumPrecAmount, LastPerSurplus, PerSurplus, SurplusAmount,
                             ChargeMode, BillBankName, BankAccount,
                              ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
                              OldTimeStr, iPrintTimes, IsDelete, CommID, s5.ToString(), s9.ToString(), s10.ToString(), s6, s8, true);



                if (iPrintTimes == 1)
                {
                    // First-print row height here steps by 25: 24 for page 0, 49 for page 1 and 74
                    // for page 2.
                    int BillsStrAcountHeight = 24 + (i * 25);
                    BillsStrAcount.Append("<COMMAND> SetRowHeight " + BillsStrAcountHeight + ",0" + "</COMMAND>");
                }

                if (DValue > 1)
                {
                    if (i + 1 < DValue)
                    {
                        // Every page except the last gets the three offset commands with a step of
                        // 25 per $RowNum$, matching the first-print step in this layout.
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (15+(25* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (16+(25* $RowNum$)),0</COMMAND>");
                        BillsStrAcount.Append("<COMMAND>SetRowHeight (17+(25* $RowNum$)),0</COMMAND>");

                    }

                }

                //插入临时数据库
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, BillsStr.ToString(), BillsStrAcount.ToString(), LoginSQLConnStr);
            }


            #endregion
        }
        #endregion
    }
}
