/*
 * Builds printable receipt pages for one charge receipt in three layouts and stores each page as a
 * report record. All three methods follow the same path. They read the receipt header row through
 * HSPR_FeesConSign_Base_Filter, load the detail lines and merge them with CombRows (which also
 * adds up the totals by ref), load the prepaid balance and the charge mode, and fetch print
 * history when the receipt has been printed more than once. They then build head, foot and sign
 * markup templates whose content depends on the community ID. The detail rows are split into pages
 * of a fixed row count. For each page, GetPageRow fills a row builder and a command builder, which
 * are inserted through Report_Receipt_Base_Insert.
 */
using System.Linq;
using System.Text;
using System.Web;
using System.Data;

using BusinessRule;

using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 二表收据

        /// <summary>
        /// 二表收据
        /// </summary>
        public void CreFeesConSignReceiptPrintHJ(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Locals start as empty strings and zeros, so when the header query returns no row
            // they reach the page templates unchanged. The decimal totals are filled later by
            // CombRows and LoadPreAmount.
            string F_ReceMemo = "";
            string F_BillsSign = "";
            string F_CustID = "";
            string F_RoomID = "";
            string F_ChargeMode = "";
            string F_UserCode = "";
            string F_UserName = "";
            string F_BillsDate = "";
            string F_PrintTimes = "";
            string F_CustName = "";
            string F_RoomSign = "";
            string F_ALLChargeMode = "";
            string F_ALLLateFeeAmount = "";
            string F_BankName = "";
            string F_BankAccount = "";
            string F_RenderCustName = "";
            decimal F_PerSurplus = 0;
            decimal F_PrecPerSurplus = 0;
            decimal F_SurplusAmount = 0;
            decimal F_PrecAmount = 0;
            decimal F_PerSurplusBy = 0;
            decimal F_SurplusAmountBy = 0;
            decimal AmountCs = 0;
            decimal SumAccruedAmount = 0;
            decimal SumLateFeeAmount = 0;
            decimal SumWaivAmount = 0;
            decimal SumPayableAmount = 0;
            decimal SumPaidAmount = 0;

            // The community name is looked up once and reused both in the title and in every
            // GetPageRow call.
            string CommNameAll = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpNamePs = CorpName;

            string stReceDCR = "";
            long ReceIDCs = ReceID;
            int CommIDCs = AppGlobal.StrToInt(LoginCommID);
            long reSIdCs = 0;
            int IsDeleteCs = 0;

            #region 获取参数
            // The header query takes its filter by ref from a TbHSPRFeesConSign with only ReceID
            // set. The same TWBusinRule instance serves the detail query and every page insert.
            DBComTables.Charges.TbHSPRFeesConSign ps = new DBComTables.Charges.TbHSPRFeesConSign();
            ps.ReceID = ReceIDCs;
            TWBusinRule ClsBusin = new TWBusinRule(LoginSQLConnStr);
            DataTable dtBase = ClsBusin.HSPR_FeesConSign_Base_Filter(ref ps);
            // Only the first row is read. With no row, every header field keeps its empty or zero
            // default.
            if (dtBase.Rows.Count > 0)
            {
                DataRow drBase = dtBase.Rows[0];

                F_ReceMemo = drBase["ReceMemo"].ToString();
                F_BillsSign = drBase["BillsSign"].ToString();
                F_CustID = drBase["CustID"].ToString();
                F_RoomID = drBase["RoomID"].ToString();
                F_ChargeMode = drBase["ChargeMode"].ToString();

                F_UserCode = drBase["UserCode"].ToString();
                F_UserName = drBase["UserName"].ToString();
                F_BillsDate = drBase["BillsDate"].ToString();
                F_PrintTimes = drBase["PrintTimes"].ToString();

                F_CustName = drBase["CustName"].ToString();
                F_RoomSign = drBase["RoomSign"].ToString();
                F_BankAccount = "";
                F_RenderCustName = "";
                // F_RenderCustName is blanked and then, being empty, always replaced by the
                // customer name. So the payer element shows the customer whenever a header row
                // exists.
                if (F_RenderCustName == "") F_RenderCustName = F_CustName;

                F_PerSurplus = AppGlobal.StrToDec(drBase["PerSurplus"].ToString());

                F_SurplusAmount = AppGlobal.StrToDec(drBase["SurplusAmount"].ToString());
                reSIdCs = AppGlobal.StrToLong(drBase["UseRepID"].ToString());
                F_PrecAmount = AppGlobal.StrToDec(drBase["PrecAmount"].ToString());
                IsDeleteCs = AppGlobal.StrToInt(drBase["IsDelete"].ToString());
                F_ALLChargeMode = "";//加入合计收款方式；
                F_ALLLateFeeAmount = "";//加入合计滞纳金；

                F_BankName = "";
                stReceDCR = AppGlobal.StrToDate(drBase["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            // The header table is released before the detail query, because every value needed
            // later has already been copied into locals.
            dtBase.Dispose();

            // When the header carries no user code, the logged-in user's code takes its place.
            if (F_UserCode == "") F_UserCode = LoginUserCode;
            #endregion

            #region 获取费用
            //定义
            DataTable dtDetail = CreDataTableTemp();
            int DelCs = 4;
            // DelCs is passed to the detail filter as a fixed argument next to the community and
            // receipt IDs. The raw rows go to CombRows rather than straight onto a page.
            DataTable dtSql = ClsBusin.HSPR_New_FeesReceipts_DetailFilter(CommIDCs, ReceIDCs, DelCs);

            //行合并
            string sCombParam1 = "";
            string sCombParam2 = "";
            // CombRows merges the raw rows into dtDetail, the table made by CreDataTableTemp.
            // Through its ref parameters it also adds up the paid, accrued, late-fee and waived
            // amounts; the page loop takes its totals only from these.
            CombRows(dtSql, "1", LoginCommID, sCombParam1, sCombParam2, ref dtDetail, ref AmountCs, ref SumAccruedAmount, ref SumLateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);
            dtSql.Dispose();
            #endregion

            #region 报表配置
            // The title joins the caller's corporation name, the looked-up community name and the
            // fixed receipt suffix.
            string titleCs = CorpNamePs + CommNameAll + "专用收据";

            // The page loop subtracts F_PrecPerSurplus from F_PrecAmount to get the offset amount.
            F_PrecPerSurplus = LoadPreAmount(CommIDCs, ReceIDCs, LoginSQLConnStr);

            // The charge mode from LoadChargeMode replaces the header's ChargeMode only when it is
            // non-empty; an empty result keeps the header value.
            string sChargeModeStr = LoadChargeMode(ReceIDCs, LoginSQLConnStr);
            if (sChargeModeStr != "")
            {
                F_ChargeMode = sChargeModeStr;
            }

            int printTimesCs = AppGlobal.StrToInt(F_PrintTimes);

            #region 获取打印历史记录
            //获取打印历史记录
            string waterSignBz = "";
            int waterSignStart = 1;
            // Print history is fetched only for reprints, when PrintTimes is above one. On a first
            // print waterSignBz stays empty and GetPageRow receives it that way.
            if (printTimesCs > 1)
            {
                waterSignBz = GetPrintHis(ReceIDCs, CommIDCs, F_BillsSign, printTimesCs, waterSignStart, LoginSQLConnStr);
            }
            #endregion

            int RowNumCs = 0;
            // ZX_CountCs is the number of detail rows per page: ten by default, six when the
            // community ID starts with 1256.
            int ZX_CountCs = 10;

            // The prefix is cut from the parsed integer's text, so the ID needs at least four
            // digits or Substring throws ArgumentOutOfRangeException. The later
            // LoginCommID.Substring checks need the same length.
            if (CommIDCs.ToString().Substring(0, 4) == "1256")
            {
                ZX_CountCs = 6;
            }

            // The page count is the ceiling of rows divided by page size. For example, 23 rows at
            // 10 per page gives 2 with remainder 3, so 3 pages; 20 rows gives exactly 2. With no
            // detail rows the count is 0 and no record is written.
            if (dtDetail.Rows.Count % ZX_CountCs == 0)
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs; }
            else
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs + 1; }

            //表头
            StringBuilder RepHead = new StringBuilder();
            // The head, foot and sign builders hold markup with $Name$ tokens. They are built once
            // and passed as strings to GetPageRow for every page, together with the values.
            RepHead.Append("<head>$RepHead$</head>");

            // For the 1862 prefix the customer line has no label and the room sign is written
            // literally. SecurityElement.Escape keeps characters such as < or & from breaking the
            // markup.
            if (LoginCommID.Substring(0, 4) == "1862")
            {
                RepHead.Append("<yqr>$CustName$</yqr>");
                RepHead.Append("<RoomSign>" + System.Security.SecurityElement.Escape(F_RoomSign) + "</RoomSign>");
            }
            else
            {
                RepHead.Append("<yqr>客户名称：$CustName$</yqr>");
            }

            // Communities 125001 and 125801 get an empty receipt-date element; all others get the
            // bills-date token.
            if (LoginCommID == "125001" || LoginCommID == "125801")
                RepHead.Append("<skrq></skrq>");
            else
                RepHead.Append("<skrq>$F_BillsDate$</skrq>");

            // The ($Page$/$Multiples$) suffix is added to the bill number only when there is more
            // than one page.
            if (RowNumCs == 1)
            {
                RepHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                RepHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //表体
            string[] tab_ColName = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            // tab_ColName and dt_ColName are passed together and line up by index; for example,
            // fymc pairs with CostName. Both hold ten entries, so reordering one requires
            // reordering the other.
            string[] dt_ColName = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum"
                                                       , "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo"};

            //表尾
            StringBuilder RepFoot = new StringBuilder();
            // Each amount token appears in two foot elements, one with a dx prefix and one with an
            // xx prefix, so both carry the same token.
            RepFoot.Append("<dxys>$SumDueAmount$</dxys>");
            RepFoot.Append("<xxys>$SumDueAmount$</xxys>");
            RepFoot.Append("<dxss>$PaidAmount$</dxss>");
            RepFoot.Append("<xxss>$PaidAmount$</xxss>");
            RepFoot.Append("<dxcx>$SumWaivAmount$</dxcx>");
            RepFoot.Append("<xxcx>$SumWaivAmount$</xxcx>");

            // These tokens cover the previous and current prepaid balance, the amount offset on
            // this receipt, and the previous and current carried balance. The bank tokens go with
            // the bank name and account, which stay empty.
            RepFoot.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            RepFoot.Append("<bccd>$OffsetPrecAmount$</bccd>");
            RepFoot.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            RepFoot.Append("<scjzye>$LastPerSurplus$</scjzye>");
            RepFoot.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            RepFoot.Append("<skfs>$ChargeMode$</skfs>");
            RepFoot.Append("<fkyh>$BankName$</fkyh>");
            RepFoot.Append("<zh>$BankAccount$</zh>");

            StringBuilder RepSign = new StringBuilder("");
            RepSign.Append("<zbz>$ReceMemo$</zbz>");
            RepSign.Append("<skr>$UserName$</skr>");
            // The sign block depends on the community. 125001 gets empty time and payer elements,
            // and 125801 an empty time but the payer token. The 1862 prefix gets an unlabelled
            // date and no payer element, and every other community a labelled time plus the payer.
            if (LoginCommID == "125001")
            {
                RepSign.Append("<sksj></sksj>");
                RepSign.Append("<jkr2></jkr2>");
            }
            else if (LoginCommID == "125801")
            {
                RepSign.Append("<sksj></sksj>");
                RepSign.Append("<jkr2>$RenderCustName$</jkr2>");
            }
            else if (LoginCommID.Substring(0, 4) == "1862")
            {
                RepSign.Append("<sksj>$BillsDate$</sksj>");
            }
            else
            {
                RepSign.Append("<sksj>收款时间:$BillsDate$</sksj>");
                RepSign.Append("<jkr2>$RenderCustName$</jkr2>");
            }

            // Each iteration builds one page. reCs and cmCs start empty, GetPageRow appends that
            // page's rows and commands, this loop appends layout commands, and the pair is stored
            // as a separate record.
            for (int i = 0; i < RowNumCs; i++)
            {
                StringBuilder reCs = new StringBuilder("");
                StringBuilder cmCs = new StringBuilder("");

                // These totals are recomputed on each iteration, but their inputs never change
                // inside the loop, so every page carries the same figures. For example, accrued
                // 100, late fee 5 and carried balance 20 give payable 125; paid 90 plus late fee 5
                // gives 95.
                SumPayableAmount = SumAccruedAmount + SumLateFeeAmount + F_PerSurplus;
                SumPaidAmount = AmountCs + SumLateFeeAmount;

                // The offset is the prepaid amount minus the loaded prepaid balance, for example
                // 300 - 200 = 100. F_SurplusAmountBy is the surplus amount minus the carried
                // balance.
                F_PerSurplusBy = F_PrecAmount - F_PrecPerSurplus;
                F_SurplusAmountBy = F_SurplusAmount - F_PerSurplus;

                // The Buf locals are value copies of the decimals, and GetPageRow receives these
                // copies in place of the originals.
                decimal F_PrecAmountBuf = F_PrecAmount;
                decimal F_PrecPerSurplusBuf = F_PrecPerSurplus;
                decimal F_PerSurplusByBuf = F_PerSurplusBy;
                decimal F_PerSurplusBuf = F_PerSurplus;

                // Every argument is the same on every call except the page index i.
                GetPageRow(dtDetail, RowNumCs, i, ZX_CountCs, ref reCs, ref cmCs, titleCs, CommNameAll, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign
                           , SumPaidAmount, SumPayableAmount, SumWaivAmount, F_PrecAmountBuf, F_PrecPerSurplusBuf, F_PerSurplusByBuf, F_SurplusAmountBy
                           , F_PerSurplusBuf, F_SurplusAmount, F_ChargeMode, F_ALLChargeMode
                           , F_ALLLateFeeAmount, F_ReceMemo, F_UserName, F_RenderCustName, F_BankName, F_BankAccount
                           , waterSignBz, printTimesCs, IsDeleteCs, CommIDCs, RepHead.ToString(), RepFoot.ToString(), RepSign.ToString(), tab_ColName, dt_ColName, true);

                // On a first print only, row 14 + 8 + i * 24 is set to height 0. Page 0 targets
                // row 22 and page 1 targets row 46, a stride of 24 rows per page.
                if (printTimesCs == 1)
                {
                    int RowSeCs = 14 + 8 + i * 24; //单栏签收信息打印高度
                    cmCs.Append("<COMMAND> SetRowHeight " + RowSeCs + ",0</COMMAND>");
                }
                // For every page except the last, rows 15 to 17 offset by 24 times $RowNum$ are
                // set to height 0, with $RowNum$ left as a token in the command text. With 3
                // pages, pages 0 and 1 get these commands and page 2 does not.
                if (RowNumCs > 1)
                {
                    //多栏打印

                    if ((i + 1) < RowNumCs)
                    {
                        cmCs.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        cmCs.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        cmCs.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }

                // Communities with the 1258 prefix get a logo at row 1 + $RowNum$ * 24, the same
                // 24-row stride as the height commands.
                if (LoginCommID.Substring(0, 4) == "1258")
                {
                    cmCs.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
                }

                // Each page becomes a TbReportReceipt with fixed values RepID 0, PrintTimes 1 and
                // IsEmpty -2. It carries the header's customer, room, bill number and date, plus
                // the logged-in user's code rather than the header's.
                TbReportReceipt cls_repCs = new TbReportReceipt();

                cls_repCs.CommID = CommIDCs;
                cls_repCs.RepID = 0;
                cls_repCs.PrintDate = F_BillsDate;
                cls_repCs.CustID = AppGlobal.StrToLong(F_CustID);
                cls_repCs.RoomID = AppGlobal.StrToLong(F_RoomID);
                cls_repCs.PrintTimes = 1;
                cls_repCs.UserCode = LoginUserCode;
                cls_repCs.BillsSign = F_BillsSign;
                cls_repCs.IsEmpty = -2;

                cls_repCs.Rowdata = reCs.ToString();
                cls_repCs.CommandData = cmCs.ToString();

                // There is one insert per page, so a receipt with three pages produces three
                // records with the same BillsSign.
                ClsBusin.Report_Receipt_Base_Insert(ref cls_repCs);
            }
            #endregion
        }

        #endregion


        #region 二表合计收据

        /// <summary>
        /// 二表合计收据
        /// </summary>
        public void CreFeesConSignReceiptPrintAAll4h(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // The setup up to the page loop follows CreFeesConSignReceiptPrintHJ: the same header
            // query, CombRows merge, prepaid balance, charge-mode override and print-history
            // lookup.
            string F_ReceMemo = "";
            string F_BillsSign = "";
            string F_CustID = "";
            string F_RoomID = "";
            string F_ChargeMode = "";
            string F_UserCode = "";
            string F_UserName = "";
            string F_BillsDate = "";
            string F_PrintTimes = "";
            string F_CustName = "";
            string F_RoomSign = "";
            string F_ALLChargeMode = "";
            string F_ALLLateFeeAmount = "";
            string F_BankName = "";
            string F_BankAccount = "";
            string F_RenderCustName = "";
            decimal F_PerSurplus = 0;
            decimal F_PrecPerSurplus = 0;
            decimal F_SurplusAmount = 0;
            decimal F_PrecAmount = 0;
            decimal F_PerSurplusBy = 0;
            decimal F_SurplusAmountBy = 0;
            decimal AmountCs = 0;
            decimal SumAccruedAmount = 0;
            decimal SumLateFeeAmount = 0;
            decimal SumWaivAmount = 0;
            decimal SumPayableAmount = 0;
            decimal SumPaidAmount = 0;

            string CommNameAll = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpNamePs = CorpName;

            string stReceDCR = "";
            long ReceIDCs = ReceID;
            int CommIDCs = AppGlobal.StrToInt(LoginCommID);
            long reSIdCs = 0;
            int IsDeleteCs = 0;

            #region 获取参数
            DBComTables.Charges.TbHSPRFeesConSign ps = new DBComTables.Charges.TbHSPRFeesConSign();
            ps.ReceID = ReceIDCs;
            TWBusinRule ClsBusin = new TWBusinRule(LoginSQLConnStr);
            DataTable dtBase = ClsBusin.HSPR_FeesConSign_Base_Filter(ref ps);
            if (dtBase.Rows.Count > 0)
            {
                DataRow drBase = dtBase.Rows[0];

                F_ReceMemo = drBase["ReceMemo"].ToString();
                F_BillsSign = drBase["BillsSign"].ToString();
                F_CustID = drBase["CustID"].ToString();
                F_RoomID = drBase["RoomID"].ToString();
                F_ChargeMode = drBase["ChargeMode"].ToString();

                F_UserCode = drBase["UserCode"].ToString();
                F_UserName = drBase["UserName"].ToString();
                F_BillsDate = drBase["BillsDate"].ToString();
                F_PrintTimes = drBase["PrintTimes"].ToString();

                F_CustName = drBase["CustName"].ToString();
                F_RoomSign = drBase["RoomSign"].ToString();
                F_BankAccount = "";
                F_RenderCustName = "";
                if (F_RenderCustName == "") F_RenderCustName = F_CustName;

                F_PerSurplus = AppGlobal.StrToDec(drBase["PerSurplus"].ToString());

                F_SurplusAmount = AppGlobal.StrToDec(drBase["SurplusAmount"].ToString());
                reSIdCs = AppGlobal.StrToLong(drBase["UseRepID"].ToString());
                F_PrecAmount = AppGlobal.StrToDec(drBase["PrecAmount"].ToString());
                IsDeleteCs = AppGlobal.StrToInt(drBase["IsDelete"].ToString());
                F_ALLChargeMode = "";//加入合计收款方式；
                F_ALLLateFeeAmount = "";//加入合计滞纳金；

                F_BankName = "";
                stReceDCR = AppGlobal.StrToDate(drBase["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            dtBase.Dispose();

            if (F_UserCode == "") F_UserCode = LoginUserCode;
            #endregion

            #region 获取费用
            //定义
            DataTable dtDetail = CreDataTableTemp();
            int DelCs = 4;
            DataTable dtSql = ClsBusin.HSPR_New_FeesReceipts_DetailFilter(CommIDCs, ReceIDCs, DelCs);

            //行合并
            string sCombParam1 = "";
            string sCombParam2 = "";
            CombRows(dtSql, "1", LoginCommID, sCombParam1, sCombParam2, ref dtDetail, ref AmountCs, ref SumAccruedAmount, ref SumLateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);
            dtSql.Dispose();
            #endregion

            #region 报表配置
            string titleCs = CorpNamePs + CommNameAll + "专用收据";

            // For the 1219 prefix the title is the community name alone, with no corporation name
            // or suffix.
            if (LoginCommID.Substring(0, 4) == "1219")
            {
                titleCs = CommNameAll;
            }

            F_PrecPerSurplus = LoadPreAmount(CommIDCs, ReceIDCs, LoginSQLConnStr);

            string sChargeModeStr = LoadChargeMode(ReceIDCs, LoginSQLConnStr);
            if (sChargeModeStr != "")
            {
                F_ChargeMode = sChargeModeStr;
            }

            int printTimesCs = AppGlobal.StrToInt(F_PrintTimes);

            #region 获取打印历史记录
            //获取打印历史记录
            string waterSignBz = "";
            int waterSignStart = 1;
            if (printTimesCs > 1)
            {
                waterSignBz = GetPrintHis(ReceIDCs, CommIDCs, F_BillsSign, printTimesCs, waterSignStart, LoginSQLConnStr);
            }
            #endregion

            int RowNumCs = 0;
            // Pages hold four detail rows each, with no community override; for example, 9 rows
            // gives 9 / 4 = 2 with remainder 1, so 3 pages.
            int ZX_CountCs = 4;

            if (dtDetail.Rows.Count % ZX_CountCs == 0)
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs; }
            else
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs + 1; }

            //表头
            StringBuilder RepHead = new StringBuilder();
            RepHead.Append("<head>$RepHead$</head>");

            // The customer line always carries its label in this layout; there is no 1862 branch
            // and no room sign element.
            RepHead.Append("<yqr>客户名称：$CustName$</yqr>");

            if (LoginCommID == "125001" || LoginCommID == "125801")
                RepHead.Append("<skrq></skrq>");
            else
                RepHead.Append("<skrq>$F_BillsDate$</skrq>");

            if (RowNumCs == 1)
            {
                RepHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                RepHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //表体
            string[] tab_ColName = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] dt_ColName = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum"
                                                       , "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo"};

            //表尾
            StringBuilder RepFoot = new StringBuilder();
            RepFoot.Append("<dxys>$SumDueAmount$</dxys>");
            RepFoot.Append("<xxys>$SumDueAmount$</xxys>");
            RepFoot.Append("<dxss>$PaidAmount$</dxss>");
            RepFoot.Append("<xxss>$PaidAmount$</xxss>");
            RepFoot.Append("<dxcx>$SumWaivAmount$</dxcx>");
            RepFoot.Append("<xxcx>$SumWaivAmount$</xxcx>");

            RepFoot.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            RepFoot.Append("<bccd>$OffsetPrecAmount$</bccd>");
            RepFoot.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            RepFoot.Append("<scjzye>$LastPerSurplus$</scjzye>");
            RepFoot.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            RepFoot.Append("<skfs>$ChargeMode$</skfs>");
            RepFoot.Append("<fkyh>$BankName$</fkyh>");
            RepFoot.Append("<zh>$BankAccount$</zh>");

            StringBuilder RepSign = new StringBuilder("");
            RepSign.Append("<zbz>$ReceMemo$</zbz>");
            RepSign.Append("<skr>$UserName$</skr>");
            // The sign block has three cases: 125001 with empty time and payer, 125801 with empty
            // time and the payer token, and every other community with a labelled time plus the
            // payer.
            if (LoginCommID == "125001")
            {
                RepSign.Append("<sksj></sksj>");
                RepSign.Append("<jkr2></jkr2>");
            }
            else if (LoginCommID == "125801")
            {
                RepSign.Append("<sksj></sksj>");
                RepSign.Append("<jkr2>$RenderCustName$</jkr2>");
            }
            else
            {
                RepSign.Append("<sksj>收款时间:$BillsDate$</sksj>");
                RepSign.Append("<jkr2>$RenderCustName$</jkr2>");
            }

            for (int i = 0; i < RowNumCs; i++)
            {
                StringBuilder reCs = new StringBuilder("");
                StringBuilder cmCs = new StringBuilder("");

                // Payable and paid use the same formulas as the HJ layout and stay identical on
                // every page.
                SumPayableAmount = SumAccruedAmount + SumLateFeeAmount + F_PerSurplus;
                SumPaidAmount = AmountCs + SumLateFeeAmount;

                F_PerSurplusBy = F_PrecAmount - F_PrecPerSurplus;
                F_SurplusAmountBy = F_SurplusAmount - F_PerSurplus;

                decimal F_PrecAmountBuf = F_PrecAmount;
                decimal F_PrecPerSurplusBuf = F_PrecPerSurplus;
                decimal F_PerSurplusByBuf = F_PerSurplusBy;
                decimal F_PerSurplusBuf = F_PerSurplus;

                GetPageRow(dtDetail, RowNumCs, i, ZX_CountCs, ref reCs, ref cmCs, titleCs, CommNameAll, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign
                           , SumPaidAmount, SumPayableAmount, SumWaivAmount, F_PrecAmountBuf, F_PrecPerSurplusBuf, F_PerSurplusByBuf, F_SurplusAmountBy
                           , F_PerSurplusBuf, F_SurplusAmount, F_ChargeMode, F_ALLChargeMode
                           , F_ALLLateFeeAmount, F_ReceMemo, F_UserName, F_RenderCustName, F_BankName, F_BankAccount
                           , waterSignBz, printTimesCs, IsDeleteCs, CommIDCs, RepHead.ToString(), RepFoot.ToString(), RepSign.ToString(), tab_ColName, dt_ColName, true);

                if (printTimesCs == 1)
                {
                    // The first-print row command uses 17 + i * 18, so page 0 targets row 17 and
                    // page 1 row 35. This 18-row stride matches the between-page and logo
                    // commands.
                    int RowSeCs = 17 + i * 18;
                    cmCs.Append("<COMMAND> SetRowHeight " + RowSeCs + ",0</COMMAND>");
                }
                if (RowNumCs > 1)
                {
                    //多栏打印

                    if ((i + 1) < RowNumCs)
                    {
                        // Rows 9 to 11 of every page except the last are set to height 0, offset
                        // by 18 times $RowNum$.
                        cmCs.Append("<COMMAND>SetRowHeight (9+(18* $RowNum$)),0</COMMAND>");
                        cmCs.Append("<COMMAND>SetRowHeight (10+(18* $RowNum$)),0</COMMAND>");
                        cmCs.Append("<COMMAND>SetRowHeight (11+(18* $RowNum$)),0</COMMAND>");
                    }
                }

                // Logo placement for the 1258 group, with the row offset written as $RowNum$ * 18.
                if (LoginCommID.Substring(0, 4) == "1258")
                {
                    cmCs.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 18),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
                }

                // The record fields and the one-insert-per-page rule match the HJ layout.
                TbReportReceipt cls_repCs = new TbReportReceipt();

                cls_repCs.CommID = CommIDCs;
                cls_repCs.RepID = 0;
                cls_repCs.PrintDate = F_BillsDate;
                cls_repCs.CustID = AppGlobal.StrToLong(F_CustID);
                cls_repCs.RoomID = AppGlobal.StrToLong(F_RoomID);
                cls_repCs.PrintTimes = 1;
                cls_repCs.UserCode = LoginUserCode;
                cls_repCs.BillsSign = F_BillsSign;
                cls_repCs.IsEmpty = -2;

                cls_repCs.Rowdata = reCs.ToString();
                cls_repCs.CommandData = cmCs.ToString();

                ClsBusin.Report_Receipt_Base_Insert(ref cls_repCs);
            }
            #endregion
        }

        #endregion

        #region 合计联多栏收据

        /// <summary>
        /// Builds the combined multi-column receipt. It uses the same data path as the other two
        /// layouts and four detail rows per page, with its own title, customer line, payable
        /// formula and row-height rules.
        /// </summary>
        public void CreFeesConSignReceiptPrintAAll_Two(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            string F_ReceMemo = "";
            string F_BillsSign = "";
            string F_CustID = "";
            string F_RoomID = "";
            string F_ChargeMode = "";
            string F_UserCode = "";
            string F_UserName = "";
            string F_BillsDate = "";
            string F_PrintTimes = "";
            string F_CustName = "";
            string F_RoomSign = "";
            string F_ALLChargeMode = "";
            string F_ALLLateFeeAmount = "";
            string F_BankName = "";
            string F_BankAccount = "";
            string F_RenderCustName = "";
            decimal F_PerSurplus = 0;
            decimal F_PrecPerSurplus = 0;
            decimal F_SurplusAmount = 0;
            decimal F_PrecAmount = 0;
            decimal F_PerSurplusBy = 0;
            decimal F_SurplusAmountBy = 0;
            decimal AmountCs = 0;
            decimal SumAccruedAmount = 0;
            decimal SumLateFeeAmount = 0;
            decimal SumWaivAmount = 0;
            decimal SumPayableAmount = 0;
            decimal SumPaidAmount = 0;

            string CommNameAll = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpNamePs = CorpName;

            string stReceDCR = "";
            long ReceIDCs = ReceID;
            int CommIDCs = AppGlobal.StrToInt(LoginCommID);
            long reSIdCs = 0;
            int IsDeleteCs = 0;

            #region 获取参数
            DBComTables.Charges.TbHSPRFeesConSign ps = new DBComTables.Charges.TbHSPRFeesConSign();
            ps.ReceID = ReceIDCs;
            TWBusinRule ClsBusin = new TWBusinRule(LoginSQLConnStr);
            DataTable dtBase = ClsBusin.HSPR_FeesConSign_Base_Filter(ref ps);
            if (dtBase.Rows.Count > 0)
            {
                DataRow drBase = dtBase.Rows[0];

                F_ReceMemo = drBase["ReceMemo"].ToString();
                F_BillsSign = drBase["BillsSign"].ToString();
                F_CustID = drBase["CustID"].ToString();
                F_RoomID = drBase["RoomID"].ToString();
                F_ChargeMode = drBase["ChargeMode"].ToString();

                F_UserCode = drBase["UserCode"].ToString();
                F_UserName = drBase["UserName"].ToString();
                F_BillsDate = drBase["BillsDate"].ToString();
                F_PrintTimes = drBase["PrintTimes"].ToString();

                F_CustName = drBase["CustName"].ToString();
                F_RoomSign = drBase["RoomSign"].ToString();
                F_BankAccount = "";
                F_RenderCustName = "";
                if (F_RenderCustName == "") F_RenderCustName = F_CustName;

                F_PerSurplus = AppGlobal.StrToDec(drBase["PerSurplus"].ToString());

                F_SurplusAmount = AppGlobal.StrToDec(drBase["SurplusAmount"].ToString());
                reSIdCs = AppGlobal.StrToLong(drBase["UseRepID"].ToString());
                F_PrecAmount = AppGlobal.StrToDec(drBase["PrecAmount"].ToString());
                IsDeleteCs = AppGlobal.StrToInt(drBase["IsDelete"].ToString());
                F_ALLChargeMode = "";//加入合计收款方式；
                F_ALLLateFeeAmount = "";//加入合计滞纳金；

                F_BankName = "";
                stReceDCR = AppGlobal.StrToDate(drBase["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            dtBase.Dispose();

            if (F_UserCode == "") F_UserCode = LoginUserCode;
            #endregion

            #region 获取费用
            //定义
            DataTable dtDetail = CreDataTableTemp();
            int DelCs = 4;
            DataTable dtSql = ClsBusin.HSPR_New_FeesReceipts_DetailFilter(CommIDCs, ReceIDCs, DelCs);

            //行合并
            string sCombParam1 = "";
            string sCombParam2 = "";
            CombRows(dtSql, "1", LoginCommID, sCombParam1, sCombParam2, ref dtDetail, ref AmountCs, ref SumAccruedAmount, ref SumLateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);
            dtSql.Dispose();
            #endregion

            #region 报表配置
            string titleCs = "";

            // Community IDs 121902 and 121903 use a fixed literal group name in place of the
            // caller's CorpName; all other communities use CorpName.
            if (CommIDCs == 121902 || CommIDCs == 121903)
            {
                titleCs = "示例服务集团" + CommNameAll + "专用收据";
            }
            else
            {
                titleCs = CorpNamePs + CommNameAll + "专用收据";
            }

            F_PrecPerSurplus = LoadPreAmount(CommIDCs, ReceIDCs, LoginSQLConnStr);

            string sChargeModeStr = LoadChargeMode(ReceIDCs, LoginSQLConnStr);
            if (sChargeModeStr != "")
            {
                F_ChargeMode = sChargeModeStr;
            }

            int printTimesCs = AppGlobal.StrToInt(F_PrintTimes);

            #region 获取打印历史记录
            //获取打印历史记录
            string waterSignBz = "";
            int waterSignStart = 1;
            if (printTimesCs > 1)
            {
                waterSignBz = GetPrintHis(ReceIDCs, CommIDCs, F_BillsSign, printTimesCs, waterSignStart, LoginSQLConnStr);
            }
            #endregion

            int RowNumCs = 0;
            // Four detail rows per page, as in the AAll4h layout; the ceiling division below works
            // the same way.
            int ZX_CountCs = 4;

            if (dtDetail.Rows.Count % ZX_CountCs == 0)
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs; }
            else
            { RowNumCs = dtDetail.Rows.Count / ZX_CountCs + 1; }

            //表头
            StringBuilder RepHead = new StringBuilder();
            RepHead.Append("<head>$RepHead$</head>");

            // The 1579 prefix writes the room sign followed by the customer in parentheses, and
            // the 1698 prefix the reverse; both values are escaped before insertion. Other
            // communities get the unlabelled $CustName$ token.
            if (LoginCommID.Substring(0, 4) == "1579")
            {
                RepHead.Append("<yqr>客户名称:" + System.Security.SecurityElement.Escape(F_RoomSign) + "(" + System.Security.SecurityElement.Escape(F_CustName) + ")</yqr>");
            }
            else if (LoginCommID.Substring(0, 4) == "1698")
            {
                RepHead.Append("<yqr>客户名称:" + System.Security.SecurityElement.Escape(F_CustName) + "(" + System.Security.SecurityElement.Escape(F_RoomSign) + ")</yqr>");
            }
            else
            {
                RepHead.Append("<yqr>$CustName$</yqr>");
            }

            // The receipt-date element always carries the token here; this layout has no 125001 or
            // 125801 case.
            RepHead.Append("<skrq>$F_BillsDate$</skrq>");

            if (RowNumCs == 1)
            {
                RepHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                RepHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //表体
            string[] tab_ColName = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] dt_ColName = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum"
                                                       , "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo"};

            //表尾
            StringBuilder RepFoot = new StringBuilder();
            RepFoot.Append("<dxys>$SumDueAmount$</dxys>");
            RepFoot.Append("<xxys>$SumDueAmount$</xxys>");
            RepFoot.Append("<dxss>$PaidAmount$</dxss>");
            RepFoot.Append("<xxss>$PaidAmount$</xxss>");
            RepFoot.Append("<dxcx>$SumWaivAmount$</dxcx>");
            RepFoot.Append("<xxcx>$SumWaivAmount$</xxcx>");

            RepFoot.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            RepFoot.Append("<bccd>$OffsetPrecAmount$</bccd>");
            RepFoot.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            RepFoot.Append("<scjzye>$LastPerSurplus$</scjzye>");
            RepFoot.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            RepFoot.Append("<skfs>$ChargeMode$</skfs>");
            RepFoot.Append("<fkyh>$BankName$</fkyh>");
            RepFoot.Append("<zh>$BankAccount$</zh>");

            StringBuilder RepSign = new StringBuilder("");
            RepSign.Append("<zbz>$ReceMemo$</zbz>");
            RepSign.Append("<skr>$UserName$</skr>");
            // The labelled receipt time is written for every community; only the payer element
            // depends on the prefix.
            RepSign.Append("<sksj>收款时间:$BillsDate$</sksj>");
            if (LoginCommID.Substring(0, 4) != "1296")//不打印交款人
            {
                RepSign.Append("<jkr2>$RenderCustName$</jkr2>");
            }
            else
            {
                RepSign.Append("<jkr2></jkr2>");
            }


            for (int i = 0; i < RowNumCs; i++)
            {
                StringBuilder reCs = new StringBuilder("");
                StringBuilder cmCs = new StringBuilder("");

                // Payable here starts from AmountCs, the paid amount from CombRows, rather than
                // SumAccruedAmount, so payable equals paid plus the carried balance. For example,
                // paid 90, late fee 5 and carried balance 20 give payable 115 and paid 95.
                SumPayableAmount = AmountCs + SumLateFeeAmount + F_PerSurplus;
                SumPaidAmount = AmountCs + SumLateFeeAmount;

                F_PerSurplusBy = F_PrecAmount - F_PrecPerSurplus;
                F_SurplusAmountBy = F_SurplusAmount - F_PerSurplus;

                decimal F_PrecAmountBuf = F_PrecAmount;
                decimal F_PrecPerSurplusBuf = F_PrecPerSurplus;
                decimal F_PerSurplusByBuf = F_PerSurplusBy;
                decimal F_PerSurplusBuf = F_PerSurplus;

                GetPageRow(dtDetail, RowNumCs, i, ZX_CountCs, ref reCs, ref cmCs, titleCs, CommNameAll, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign
                           , SumPaidAmount, SumPayableAmount, SumWaivAmount, F_PrecAmountBuf, F_PrecPerSurplusBuf, F_PerSurplusByBuf, F_SurplusAmountBy
                           , F_PerSurplusBuf, F_SurplusAmount, F_ChargeMode, F_ALLChargeMode
                           , F_ALLLateFeeAmount, F_ReceMemo, F_UserName, F_RenderCustName, F_BankName, F_BankAccount
                           , waterSignBz, printTimesCs, IsDeleteCs, CommIDCs, RepHead.ToString(), RepFoot.ToString(), RepSign.ToString(), tab_ColName, dt_ColName, true);

                if (printTimesCs == 1)
                {
                    // The first-print row command uses 22 + i * 23, so page 0 targets row 22 and
                    // page 1 row 45.
                    int RowSeCs = 22 + i * 23; //单栏签收信息打印高度
                    cmCs.Append("<COMMAND> SetRowHeight " + RowSeCs + ",0</COMMAND>");
                }
                if (RowNumCs > 1)
                {
                    //多栏打印


                    if ((i + 1) < RowNumCs)
                    {
                        // Only rows 15 and 16 of each page except the last are set to height 0,
                        // with a 23-row stride; this layout adds no logo command.
                        cmCs.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        cmCs.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");

                    }
                }



                // Each page is stored as a separate TbReportReceipt with the same fixed field
                // values as the other two layouts.
                TbReportReceipt cls_repCs = new TbReportReceipt();

                cls_repCs.CommID = CommIDCs;
                cls_repCs.RepID = 0;
                cls_repCs.PrintDate = F_BillsDate;
                cls_repCs.CustID = AppGlobal.StrToLong(F_CustID);
                cls_repCs.RoomID = AppGlobal.StrToLong(F_RoomID);
                cls_repCs.PrintTimes = 1;
                cls_repCs.UserCode = LoginUserCode;
                cls_repCs.BillsSign = F_BillsSign;
                cls_repCs.IsEmpty = -2;

                cls_repCs.Rowdata = reCs.ToString();
                cls_repCs.CommandData = cmCs.ToString();

                ClsBusin.Report_Receipt_Base_Insert(ref cls_repCs);
            }
            #endregion
        }

        #endregion
    }
}
