/*
 * Builds the print-buffer records for one fee receipt, given by ReceID, in three layouts (LZJD,
 * JAL5H, JAL6H) that share the same pipeline. Each method reads the receipt's header row with
 * HSPR_FeesConSign_Base_Filter and reads its detail rows with HSPR_New_FeesReceipts_DetailFilter.
 * CombRows then merges the detail rows into a template table and adds the running totals through
 * ref parameters. The filled table's row count is split into pages of SXMZ rows, and header,
 * footer and memo markup with $Name$ placeholders is assembled. For each page, GetPageRow fills
 * the row data and printer commands, and one TbReportReceipt row is inserted. The variants differ
 * in rows per page, template tags, how the page total is derived and which row-height commands
 * they add.
 */
using System.Linq;
using System.Text;
using System.Data;

using Newtonsoft.Json;

using System.Web.Services;

using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 报表服务器引用声明文件
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成缴费通知书单条打印
        /// </summary>
        public void CreFeesConSignReceiptPrint_LZJD(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {

            // Every header field starts empty or zero, so if the filter returns no row for ReceID
            // the method carries on with blanks rather than failing here.
            string ReceMemo = "";
            //需要修改的标签
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName_Receipts = "";
            //报表抬头对方单位标示
            string TheOtherCommName = "";
            string PrintDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string Ptributes = "";
            string PayMemo = "";
            string Email = "";
            string RenderCustName = "";

            decimal ThisSurplus = 0;
            decimal PerSurplus = 0, TenTotalAmount = 0;
            decimal LastPrecAmount = 0;


            // The login community's name is looked up once and reused in the report title and, in
            // this layout, in the room label.
            string LoginCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

            string ReceiptTitle = CorpName;


            string CreDate = "";
            long jfid = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRePid = 0;
            int Isdel = 0;
            // The filter entity carries only ReceID and is passed by ref to the header query.
            DBComTables.Charges.TbHSPRFeesConSign FeesConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FeesConSign.ReceID = jfid;
            DataTable SysFeesConSignReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FeesConSign);
            //基础数据
            if (SysFeesConSignReceipt.Rows.Count > 0)
            {
                // Only the first returned row is read; any further rows for the same ReceID are
                // ignored.
                DataRow dr = SysFeesConSignReceipt.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                UserName_Receipts = dr["UserName"].ToString();
                PrintDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                {
                    ThisSurplus = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                    //前业主前欠费合计
                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                    // RenderCustName is still empty at this point, so it always takes the
                    // receipt's customer name before that name gets its display prefix below.
                    if (RenderCustName == "") { RenderCustName = CustName; }

                    UseRePid = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                    LastPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                    Isdel = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                    Ptributes = "";
                    PayMemo = "";
                    Email = "";
                    CreDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

                }
            }
            // When the header row has no user code, or there was no header row, the login user's
            // code is used instead.
            if (UserCode == "") { UserCode = LoginUserCode; }

            SysFeesConSignReceipt.Dispose();

            // dt is the template table that CombRows fills. Its final row count decides how many
            // pages are produced.
            DataTable dt = CreDataTableTemp();

            //收据内容统计值
            decimal AllDueAmount = 0, AllMergeAmount = 0, AllThisSurplus = 0;

            // Detail rows are selected by community and receipt ID; the third argument 4 is passed
            // as it stands.
            DataTable rd = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, jfid, 4);
            //表格体
            System.Text.StringBuilder HY = new StringBuilder("");
            // HY and R1 stay empty, so CombRows receives two empty strings for those arguments.
            System.Text.StringBuilder R1 = new StringBuilder("");

            // CombRows writes into dt and adds to the four totals, which all start at zero, by
            // ref. It must run before the page count is computed, because the pagination reads
            // dt.Rows.Count.
            CombRows(rd, "1", LoginCommID, HY.ToString(), R1.ToString(), ref dt, ref AllThisSurplus,
                 ref TenTotalAmount, ref AllDueAmount, ref AllMergeAmount, LoginSQLConnStr);

            // The detail table is disposed once CombRows has consumed it. Only dt and the totals
            // are used from here on.
            rd.Dispose();
            //报表标题
            string RepHead = ReceiptTitle + LoginCommName + "专用收据";

            //收据预收	
            decimal PrecAmount = LoadPreAmount(CommID, jfid, LoginSQLConnStr);


            // A non-empty payment kind loaded for this receipt overrides the ChargeMode taken from
            // the header row. An empty result keeps the header value.
            string PayFunKind = LoadChargeMode(jfid, LoginSQLConnStr);
            if (PayFunKind != "") { ChargeMode = PayFunKind; }


            //取出之前的打印历史,加到这次的打印历史中
            string PrtHis = "";
            // LastPrtTimes stays at 1 and is handed to GetPrintHis unchanged.
            int LastPrtTimes = 1;
            // The first print has no earlier history. Only reprints (PrintTimes above 1) fetch the
            // previous history, which is then passed to every page.
            if (AppGlobal.StrToInt(PrintTimes) > 1)
            {
                PrtHis = GetPrintHis(jfid, CommID, BillsSign, AppGlobal.StrToInt(PrintTimes), LastPrtTimes, LoginSQLConnStr);
            }
            //总页数
            int Multiples = 0;
            // SXMZ is the number of detail rows per page, and Multiples is the ceiling of rows
            // divided by SXMZ. For example, 13 rows give 13/6 = 2 remainder 1, so 3 pages; 12 rows
            // give exactly 2. With zero rows Multiples is 0, the page loop never runs and nothing
            // is inserted.
            int SXMZ = 6;
            if (dt.Rows.Count % SXMZ == 0) { Multiples = dt.Rows.Count / SXMZ; }
            else { Multiples = dt.Rows.Count / SXMZ + 1; }

            //表格头
            RoomSign = "房屋名称：(" + LoginCommName + ")" + RoomSign;
            // The room label above and the customer name here both get their display prefixes. The
            // prefixed strings are what GetPageRow receives.
            CustName = "户名：" + CustName;

            System.Text.StringBuilder Head = new StringBuilder("");
            // The $...$ tokens are left unresolved here. The head template goes to GetPageRow as a
            // string, together with the values of the same names.
            Head.Append("<head>$RepHead$</head>");
            Head.Append("<yqr>$CustName$</yqr>");
            Head.Append("<dybh>$RoomSign$</dybh>");
            // A single-page receipt shows just the bill number. Multi-page receipts append a
            // $Page$/$Multiples$ counter, so the same head template serves every page.
            if (Multiples == 1)
            {
                Head.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                Head.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }


            //取得报表本身的列,要求报表本身的列和 BusinessRule.ChargesBusinessRule.m_FeesConSignReceiptList_Table相同
            string[] SourceCols = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            //取得绑定的特殊的列
            string[] SourceBilndCols = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };




            //表格角标
            System.Text.StringBuilder Rear = new StringBuilder("");
            // Each footer amount placeholder is bound to two tags, so one value fills two cells of
            // the form.
            Rear.Append("<dxys>$SumDueAmount$</dxys>");
            Rear.Append("<xxys>$SumDueAmount$</xxys>");
            Rear.Append("<dxss>$PaidAmount$</dxss>");
            Rear.Append("<xxss>$PaidAmount$</xxss>");
            Rear.Append("<dxcx>$SumWaivAmount$</dxcx>");
            Rear.Append("<xxcx>$SumWaivAmount$</xxcx>");
            Rear.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            Rear.Append("<bccd>$OffsetPrecAmount$</bccd>");
            Rear.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            Rear.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            // This layout ends the balance block with the current surplus ($SurplusAmount$). The
            // JAL5H and JAL6H layouts use the previous per-owner surplus instead.
            Rear.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            Rear.Append("<skfs>$ChargeMode$</skfs>");
            Rear.Append("<fkyh>$BankName$</fkyh>");
            Rear.Append("<zh>$BankAccount$</zh>");

            System.Text.StringBuilder Piao = new StringBuilder("");
            // In this layout the memo block carries only the receipt memo.
            Piao.Append("<zbz>$ReceMemo$</zbz>");

            // One pass per page, each producing its own rowdata, command string and buffer row.
            for (int i = 0; i < Multiples; i++)
            {
                #region 报表数据准备

                //每一页的合计


                System.Text.StringBuilder rowdata = new StringBuilder("");
                System.Text.StringBuilder command = new StringBuilder("");
                // Both totals come from the whole receipt, not from the page's rows, so every page
                // gets the same values. PageAmount adds PerSurplus and PageAmount2 does not: with
                // AllThisSurplus 10, AllDueAmount 100 and PerSurplus 5, they are 115 and 110.
                decimal PageAmount = AllThisSurplus + AllDueAmount + PerSurplus;
                decimal PageAmount2 = AllThisSurplus + AllDueAmount;

                //期初以前
                decimal BeginSurplus = LastPrecAmount - PrecAmount;
                // BeginSurplus above is the header's PrecAmount minus the amount from
                // LoadPreAmount (for example 300 - 100 = 200). ActualSurplus strips PerSurplus
                // from the current surplus (for example 50 - 20 = 30).
                decimal ActualSurplus = ThisSurplus - PerSurplus;

                // These locals only rename values to match the parameter names GetPageRow
                // receives. BeginSurplus is passed in the ThisSumPrecAmount position.
                decimal LastSumPrecAmount = LastPrecAmount;
                decimal OffsetPrecAmount = PrecAmount;
                decimal ThisSumPrecAmount = BeginSurplus;

                decimal ThisPerSurplus = PerSurplus;

                // GetPageRow uses the page index i and SXMZ to pick this page's rows from dt and
                // writes into rowdata and command. The positional arguments must stay in the order
                // of its signature, because many of them share the string or decimal type and a
                // swap would still compile.
                GetPageRow(dt, Multiples, i, SXMZ, ref rowdata, ref command
                 , RepHead, LoginCommName, CustName, RoomSign, PrintDate
                 , BillsSign, PageAmount2, PageAmount, AllMergeAmount
                 , LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ActualSurplus, ThisPerSurplus, ThisSurplus
                 , ChargeMode, Ptributes, PayMemo, ReceMemo, UserName_Receipts, RenderCustName, Email, TheOtherCommName
                 , PrtHis, AppGlobal.StrToInt(PrintTimes), Isdel, CommID, Head.ToString(), Rear.ToString(), Piao.ToString(), SourceCols, SourceBilndCols, true);
                #endregion
                //把报表数据插入到打印缓冲表
                if (AppGlobal.StrToInt(PrintTimes) == 1)
                {
                    // On a first print, one row per page is set to zero height. The row index
                    // steps by 23 per page, so page 0 gives row 22 and page 1 gives row 45.
                    int rownum = 22 + i * 23;
                    command.Append("<COMMAND> SetRowHeight " + rownum + ",0</COMMAND>");
                }
                // Only non-last pages of a multi-page receipt get rows 15 to 17 (offset by 23
                // times $RowNum$) set to zero height. The last page keeps them. $RowNum$ is left
                // in the command text as a token.
                if (Multiples > 1)
                {
                    //继续才打印
                    if (i + 1 < Multiples)
                    {
                        command.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        command.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                        command.Append("<COMMAND>SetRowHeight (17+(23* $RowNum$)),0</COMMAND>");
                    }
                }
                // Each page becomes its own buffer row with RepID 0, PrintTimes 1 and IsEmpty -2,
                // keyed to the receipt's customer, room and bill number.
                DBComTables.Charges.TbReportReceipt rr = new DBComTables.Charges.TbReportReceipt();
                rr.CommID = CommID;
                rr.RepID = 0;
                rr.PrintDate = PrintDate;
                rr.CustID = AppGlobal.StrToLong(CustID);
                rr.RoomID = AppGlobal.StrToLong(RoomID);
                rr.PrintTimes = 1;
                // The buffer row records the login user, not the UserCode resolved from the
                // header.
                rr.UserCode = LoginUserCode;
                rr.BillsSign = BillsSign;
                rr.IsEmpty = -2;
                rr.Rowdata = rowdata.ToString();
                rr.CommandData = command.ToString();
                // The insert runs once per page inside the loop, so a receipt with three pages
                // adds three rows that share the same BillsSign.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref rr);

            }
        }
        //打印明细项目
        public void CreFeesConSignReceiptPrint_JAL5H(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {

            // Same flow as the LZJD layout, but with five rows per page, a header that shows the
            // receipt date and a memo block that also names the cashier, the collection time and
            // the payer.
            string ReceMemo = "";
            //需要修改的标签
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName_Receipts = "";
            //报表抬头对方单位标示
            string TheOtherCommName = "";
            string PrintDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string Ptributes = "";
            string PayMemo = "";
            string Email = "";
            string RenderCustName = "";

            decimal ThisSurplus = 0;
            decimal PerSurplus = 0, TenTotalAmount = 0;
            decimal LastPrecAmount = 0;


            // The community name appears here only in the report title, because this header does
            // not prefix the room label.
            string LoginCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

            string ReceiptTitle = CorpName;


            string CreDate = "";
            long jfid = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRePid = 0;
            int Isdel = 0;
            DBComTables.Charges.TbHSPRFeesConSign FeesConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FeesConSign.ReceID = jfid;
            // The header row for ReceID is fetched exactly as in the other layouts, so the same
            // columns must exist for this variant.
            DataTable SysFeesConSignReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FeesConSign);
            //基础数据
            if (SysFeesConSignReceipt.Rows.Count > 0)
            {
                // Only the first matching header row is used.
                DataRow dr = SysFeesConSignReceipt.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                UserName_Receipts = dr["UserName"].ToString();
                PrintDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                {
                    ThisSurplus = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                    //前业主前欠费合计
                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                    // RenderCustName is always empty here, so it becomes the plain customer name
                    // that later fills the payer tag in the memo block.
                    if (RenderCustName == "") { RenderCustName = CustName; }

                    UseRePid = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                    LastPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                    Isdel = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                    Ptributes = "";
                    PayMemo = "";
                    Email = "";
                    CreDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

                }
            }
            // If the header did not supply a user code, the login user's code stands in.
            if (UserCode == "") { UserCode = LoginUserCode; }

            SysFeesConSignReceipt.Dispose();

            // dt must be filled by CombRows below before its row count is used for paging.
            DataTable dt = CreDataTableTemp();

            //收据内容统计值
            decimal AllDueAmount = 0, AllMergeAmount = 0, AllThisSurplus = 0;

            // The same detail query and argument 4 as the other layouts, so all three share the
            // same detail rows.
            DataTable rd = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, jfid, 4);
            //表格体
            System.Text.StringBuilder HY = new StringBuilder("");
            System.Text.StringBuilder R1 = new StringBuilder("");

            // The totals start at zero and are only accumulated by CombRows through ref. Calling
            // it twice would double them.
            CombRows(rd, "1", LoginCommID, HY.ToString(), R1.ToString(), ref dt, ref AllThisSurplus,
                 ref TenTotalAmount, ref AllDueAmount, ref AllMergeAmount, LoginSQLConnStr);

            rd.Dispose();
            //报表标题
            string RepHead = ReceiptTitle + LoginCommName + "专用收据";

            //收据预收	
            decimal PrecAmount = LoadPreAmount(CommID, jfid, LoginSQLConnStr);


            // A payment kind loaded for the receipt takes precedence over the header's ChargeMode
            // whenever it is non-empty.
            string PayFunKind = LoadChargeMode(jfid, LoginSQLConnStr);
            if (PayFunKind != "") { ChargeMode = PayFunKind; }


            //取出之前的打印历史,加到这次的打印历史中
            string PrtHis = "";
            int LastPrtTimes = 1;
            // History is fetched only for reprints. A first print passes an empty PrtHis.
            if (AppGlobal.StrToInt(PrintTimes) > 1)
            {
                PrtHis = GetPrintHis(jfid, CommID, BillsSign, AppGlobal.StrToInt(PrintTimes), LastPrtTimes, LoginSQLConnStr);
            }
            //总页数
            int Multiples = 0;
            // Five rows per page here: 11 rows give 11/5 = 2 remainder 1, so 3 pages; 10 rows give
            // 2.
            int SXMZ = 5;
            if (dt.Rows.Count % SXMZ == 0) { Multiples = dt.Rows.Count / SXMZ; }
            else { Multiples = dt.Rows.Count / SXMZ + 1; }

            //表格头

            System.Text.StringBuilder Head = new StringBuilder("");
            // Unlike LZJD, RoomSign and CustName are not prefixed beforehand. The label and the
            // brackets come from the template text in the next tag.
            Head.Append("<head>$RepHead$</head>");
            // Renders as the label followed by the room sign with the customer name in brackets,
            // both substituted later.
            Head.Append("<yqr>客户名称:$RoomSign$($CustName$)</yqr>");
            // The receipt date is added to the header through the $F_BillsDate$ token.
            Head.Append("<skrq>$F_BillsDate$</skrq>");
            // The page counter appears only when the receipt spans more than one page.
            if (Multiples == 1)
            {
                Head.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                Head.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }


            //取得报表本身的列,要求报表本身的列和 BusinessRule.ChargesBusinessRule.m_FeesConSignReceiptList_Table相同
            string[] SourceCols = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            //取得绑定的特殊的列
            string[] SourceBilndCols = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };




            //表格角标
            System.Text.StringBuilder Rear = new StringBuilder("");
            // The footer amounts are again bound in pairs of tags to one placeholder each.
            Rear.Append("<dxys>$SumDueAmount$</dxys>");
            Rear.Append("<xxys>$SumDueAmount$</xxys>");
            Rear.Append("<dxss>$PaidAmount$</dxss>");
            Rear.Append("<xxss>$PaidAmount$</xxss>");
            Rear.Append("<dxcx>$SumWaivAmount$</dxcx>");
            Rear.Append("<xxcx>$SumWaivAmount$</xxcx>");
            Rear.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            Rear.Append("<bccd>$OffsetPrecAmount$</bccd>");
            Rear.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            // This footer shows the previous surplus ($LastPerSurplus$) where the LZJD layout
            // shows $SurplusAmount$.
            Rear.Append("<scjzye>$LastPerSurplus$</scjzye>");
            Rear.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            Rear.Append("<skfs>$ChargeMode$</skfs>");
            Rear.Append("<fkyh>$BankName$</fkyh>");
            Rear.Append("<zh>$BankAccount$</zh>");

            // The memo block starts with the receipt memo, as in LZJD.
            System.Text.StringBuilder Piao = new StringBuilder("");
            Piao.Append("<zbz>$ReceMemo$</zbz>");
            // The three extra memo tags carry the cashier name, the collection time with a fixed
            // label, and the payer name.
            Piao.Append("<skr>$UserName$</skr>");
            Piao.Append("<sksj>收款时间:$BillsDate$</sksj>");
            Piao.Append("<jkr2>$RenderCustName$</jkr2>");

            // One buffer row is produced per page, and none when dt is empty.
            for (int i = 0; i < Multiples; i++)
            {
                #region 报表数据准备

                //每一页的合计


                System.Text.StringBuilder rowdata = new StringBuilder("");
                System.Text.StringBuilder command = new StringBuilder("");
                // The same receipt-wide totals as LZJD. With AllThisSurplus 0, AllDueAmount 80 and
                // PerSurplus 20, PageAmount is 100 and PageAmount2 is 80.
                decimal PageAmount = AllThisSurplus + AllDueAmount + PerSurplus;
                decimal PageAmount2 = AllThisSurplus + AllDueAmount;

                //期初以前
                decimal BeginSurplus = LastPrecAmount - PrecAmount;
                // ActualSurplus is the current surplus minus the previous owner's arrears, and
                // BeginSurplus above is the header prepayment minus the loaded prepayment.
                decimal ActualSurplus = ThisSurplus - PerSurplus;

                decimal LastSumPrecAmount = LastPrecAmount;
                decimal OffsetPrecAmount = PrecAmount;
                decimal ThisSumPrecAmount = BeginSurplus;

                decimal ThisPerSurplus = PerSurplus;

                // Same argument list as the LZJD call. Only the templates and SXMZ differ, so
                // GetPageRow must handle either page size.
                GetPageRow(dt, Multiples, i, SXMZ, ref rowdata, ref command
                 , RepHead, LoginCommName, CustName, RoomSign, PrintDate
                 , BillsSign, PageAmount2, PageAmount, AllMergeAmount
                 , LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ActualSurplus, ThisPerSurplus, ThisSurplus
                 , ChargeMode, Ptributes, PayMemo, ReceMemo, UserName_Receipts, RenderCustName, Email, TheOtherCommName
                 , PrtHis, AppGlobal.StrToInt(PrintTimes), Isdel, CommID, Head.ToString(), Rear.ToString(), Piao.ToString(), SourceCols, SourceBilndCols, true);
                #endregion
                //把报表数据插入到打印缓冲表
                if (AppGlobal.StrToInt(PrintTimes) == 1)
                {
                    // The first print sets row 22 on page 0, row 45 on page 1, and so on, to zero
                    // height.
                    int rownum = 22 + i * 23;
                    command.Append("<COMMAND> SetRowHeight " + rownum + ",0</COMMAND>");
                }
                // Non-last pages hide only rows 15 and 16 per page block here, one row fewer than
                // the LZJD layout.
                if (Multiples > 1)
                {
                    //继续才打印
                    if (i + 1 < Multiples)
                    {
                        // $RowNum$ is left as a token in the command text rather than replaced
                        // with i.
                        command.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        command.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                    }
                }
                // The buffer row is built the same way as in the other layouts, one per page.
                DBComTables.Charges.TbReportReceipt rr = new DBComTables.Charges.TbReportReceipt();
                rr.CommID = CommID;
                rr.RepID = 0;
                rr.PrintDate = PrintDate;
                rr.CustID = AppGlobal.StrToLong(CustID);
                rr.RoomID = AppGlobal.StrToLong(RoomID);
                // PrintTimes is fixed at 1 on every inserted row, independent of the receipt's own
                // print count.
                rr.PrintTimes = 1;
                rr.UserCode = LoginUserCode;
                rr.BillsSign = BillsSign;
                rr.IsEmpty = -2;
                rr.Rowdata = rowdata.ToString();
                rr.CommandData = command.ToString();
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref rr);

            }
        }
        //打印明细项目,没有合计,余额为计算余额
        public void CreFeesConSignReceiptPrint_JAL6H(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {

            // Same flow as the other layouts with six rows per page and the JAL5H templates. It
            // differs in that the page total subtracts the merged amount and that no row-height
            // commands are added.
            string ReceMemo = "";
            //需要修改的标签
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName_Receipts = "";
            //报表抬头对方单位标示
            string TheOtherCommName = "";
            string PrintDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string Ptributes = "";
            string PayMemo = "";
            string Email = "";
            string RenderCustName = "";

            decimal ThisSurplus = 0;
            decimal PerSurplus = 0, TenTotalAmount = 0;
            decimal LastPrecAmount = 0;


            // The community name feeds only the report title in this layout.
            string LoginCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

            string ReceiptTitle = CorpName;


            string CreDate = "";
            long jfid = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRePid = 0;
            int Isdel = 0;
            DBComTables.Charges.TbHSPRFeesConSign FeesConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FeesConSign.ReceID = jfid;
            // The header lookup is identical to the other variants and keyed only by ReceID.
            DataTable SysFeesConSignReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FeesConSign);
            //基础数据
            if (SysFeesConSignReceipt.Rows.Count > 0)
            {
                // Later rows for the same ReceID, if any, are skipped.
                DataRow dr = SysFeesConSignReceipt.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                UserName_Receipts = dr["UserName"].ToString();
                PrintDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                {
                    ThisSurplus = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                    //前业主前欠费合计
                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                    // The payer name shown in the memo block is the unprefixed customer name,
                    // since RenderCustName is always empty before this check.
                    if (RenderCustName == "") { RenderCustName = CustName; }

                    UseRePid = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                    LastPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                    Isdel = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                    Ptributes = "";
                    PayMemo = "";
                    Email = "";
                    CreDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

                }
            }
            if (UserCode == "") { UserCode = LoginUserCode; }

            SysFeesConSignReceipt.Dispose();

            // The row count of this template after CombRows decides the number of pages.
            DataTable dt = CreDataTableTemp();

            //收据内容统计值
            decimal AllDueAmount = 0, AllMergeAmount = 0, AllThisSurplus = 0;

            // Detail rows come from the same query and arguments as in LZJD and JAL5H.
            DataTable rd = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, jfid, 4);
            //表格体
            System.Text.StringBuilder HY = new StringBuilder("");
            System.Text.StringBuilder R1 = new StringBuilder("");

            // Besides filling dt, CombRows accumulates AllMergeAmount, which this layout alone
            // subtracts from the page total.
            CombRows(rd, "1", LoginCommID, HY.ToString(), R1.ToString(), ref dt, ref AllThisSurplus,
                 ref TenTotalAmount, ref AllDueAmount, ref AllMergeAmount, LoginSQLConnStr);

            rd.Dispose();
            //报表标题
            string RepHead = ReceiptTitle + LoginCommName + "专用收据";

            //收据预收	
            decimal PrecAmount = LoadPreAmount(CommID, jfid, LoginSQLConnStr);


            // A loaded non-empty payment kind replaces the header's charge mode.
            string PayFunKind = LoadChargeMode(jfid, LoginSQLConnStr);
            if (PayFunKind != "") { ChargeMode = PayFunKind; }


            //取出之前的打印历史,加到这次的打印历史中
            string PrtHis = "";
            int LastPrtTimes = 1;
            // Earlier print history is loaded only when the receipt has been printed before.
            if (AppGlobal.StrToInt(PrintTimes) > 1)
            {
                PrtHis = GetPrintHis(jfid, CommID, BillsSign, AppGlobal.StrToInt(PrintTimes), LastPrtTimes, LoginSQLConnStr);
            }
            //总页数
            int Multiples = 0;
            // Six rows per page, as in LZJD: 7 rows make 2 pages, 6 rows make 1.
            int SXMZ = 6;
            if (dt.Rows.Count % SXMZ == 0) { Multiples = dt.Rows.Count / SXMZ; }
            else { Multiples = dt.Rows.Count / SXMZ + 1; }

            //表格头

            System.Text.StringBuilder Head = new StringBuilder("");
            // The header tags are the same as in JAL5H, with the customer label written into the
            // template.
            Head.Append("<head>$RepHead$</head>");
            // Room sign and customer name are substituted unprefixed, so the label text lives only
            // in the template.
            Head.Append("<yqr>客户名称:$RoomSign$($CustName$)</yqr>");
            Head.Append("<skrq>$F_BillsDate$</skrq>");
            if (Multiples == 1)
            {
                Head.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                Head.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }


            //取得报表本身的列,要求报表本身的列和 BusinessRule.ChargesBusinessRule.m_FeesConSignReceiptList_Table相同
            string[] SourceCols = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            //取得绑定的特殊的列
            string[] SourceBilndCols = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };




            //表格角标
            System.Text.StringBuilder Rear = new StringBuilder("");
            // The footer layout matches JAL5H: paired amount tags plus bank and charge-mode tags.
            Rear.Append("<dxys>$SumDueAmount$</dxys>");
            Rear.Append("<xxys>$SumDueAmount$</xxys>");
            Rear.Append("<dxss>$PaidAmount$</dxss>");
            Rear.Append("<xxss>$PaidAmount$</xxss>");
            Rear.Append("<dxcx>$SumWaivAmount$</dxcx>");
            Rear.Append("<xxcx>$SumWaivAmount$</xxcx>");
            Rear.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            Rear.Append("<bccd>$OffsetPrecAmount$</bccd>");
            Rear.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            // Like JAL5H, this shows $LastPerSurplus$ rather than the current surplus amount.
            Rear.Append("<scjzye>$LastPerSurplus$</scjzye>");
            Rear.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            Rear.Append("<skfs>$ChargeMode$</skfs>");
            Rear.Append("<fkyh>$BankName$</fkyh>");
            Rear.Append("<zh>$BankAccount$</zh>");

            // The memo block is the same four-tag set as JAL5H.
            System.Text.StringBuilder Piao = new StringBuilder("");
            Piao.Append("<zbz>$ReceMemo$</zbz>");
            Piao.Append("<skr>$UserName$</skr>");
            Piao.Append("<sksj>收款时间:$BillsDate$</sksj>");
            Piao.Append("<jkr2>$RenderCustName$</jkr2>");

            // Each page is rendered and inserted independently.
            for (int i = 0; i < Multiples; i++)
            {
                #region 报表数据准备

                //每一页的合计


                System.Text.StringBuilder rowdata = new StringBuilder("");
                System.Text.StringBuilder command = new StringBuilder("");
                // The merged amount is taken off the total. With AllThisSurplus 10, AllDueAmount
                // 100, PerSurplus 5 and AllMergeAmount 8, PageAmount is 107 while PageAmount2
                // stays 110.
                decimal PageAmount = AllThisSurplus + AllDueAmount + PerSurplus - AllMergeAmount;
                decimal PageAmount2 = AllThisSurplus + AllDueAmount;

                //期初以前
                decimal BeginSurplus = LastPrecAmount - PrecAmount;
                // Derived the same way as the other layouts: for example, a surplus of 50 with 20
                // of previous arrears gives 30.
                decimal ActualSurplus = ThisSurplus - PerSurplus;

                decimal LastSumPrecAmount = LastPrecAmount;
                decimal OffsetPrecAmount = PrecAmount;
                decimal ThisSumPrecAmount = BeginSurplus;

                decimal ThisPerSurplus = PerSurplus;

                // The arguments are in the same order as the other layouts, so only PageAmount
                // differs in value here.
                GetPageRow(dt, Multiples, i, SXMZ, ref rowdata, ref command
                 , RepHead, LoginCommName, CustName, RoomSign, PrintDate
                 , BillsSign, PageAmount2, PageAmount, AllMergeAmount
                 , LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ActualSurplus, ThisPerSurplus, ThisSurplus
                 , ChargeMode, Ptributes, PayMemo, ReceMemo, UserName_Receipts, RenderCustName, Email, TheOtherCommName
                 , PrtHis, AppGlobal.StrToInt(PrintTimes), Isdel, CommID, Head.ToString(), Rear.ToString(), Piao.ToString(), SourceCols, SourceBilndCols, true);
                #endregion
                //把报表数据插入到打印缓冲表
                DBComTables.Charges.TbReportReceipt rr = new DBComTables.Charges.TbReportReceipt();
                // Unlike the other two layouts, no SetRowHeight commands are appended, so
                // CommandData holds only what GetPageRow wrote.
                rr.CommID = CommID;
                rr.RepID = 0;
                rr.PrintDate = PrintDate;
                rr.CustID = AppGlobal.StrToLong(CustID);
                rr.RoomID = AppGlobal.StrToLong(RoomID);
                rr.PrintTimes = 1;
                rr.UserCode = LoginUserCode;
                rr.BillsSign = BillsSign;
                // IsEmpty -2 and RepID 0 are set the same way as in the other layouts.
                rr.IsEmpty = -2;
                rr.Rowdata = rowdata.ToString();
                rr.CommandData = command.ToString();
                // One insert per page, all sharing this receipt's BillsSign, customer and room.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref rr);

            }
        }
    }
}
