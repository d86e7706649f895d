/*
 * Builds the printable pages of one charge receipt in three layouts and stores each page with
 * InsertReportReceipt. Each public method first reads the receipt header from the regular or the
 * advance receipt table, chosen by receipt type. It then deletes the report data kept for the
 * project and operator, turns the detail rows into a table with CombRows, and collects the offset
 * amount, payment mode and reprint history. Next it splits the detail rows into pages of
 * DetailLimit rows and builds tag templates that hold $Name$ placeholders. For each page it calls
 * GetPageRow and then InsertReportReceipt, so the deletion always comes before any insert. The
 * three layouts differ in title, header tags, detail columns, page size and the SetRowHeight
 * commands they add.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using System.Data.Common;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 房产物业版。修改收据格式。
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接字符串</param>
        /// <param name="LoginCorpRegionCode">单位地区码</param>
        /// <param name="LoginCommID">项目ID</param>
        /// <param name="LoginUserCode">操作员编码</param>
        /// <param name="strReceID">收费单ID</param>
        /// <param name="strRepType">报表类型：All 全部；New 未打印的新打印；Print 补打单据</param>
        /// <param name="strIsComb">打印时是否组合：1 、2 </param>
        /// <param name="strReceiptType">单据类型：1  项目专用收据；3 专用收据(垫付)</param>
        public void CreReceiptPrint_CXSJ(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Returns before any database call, so an empty or "0" id never reaches the deletion
            // further down and leaves the earlier report data for this project and operator in
            // place.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            // Every header field starts as an empty string. When no header row is found (an
            // unknown receipt type or an id with no match), the templates and the insert get
            // blanks rather than nulls.
            string ReceMemo = "",
                BillsSign = "",
                CustID = "",
                RoomID = "",
                ChargeMode = "",
                UserCode = "",
                UserName = "",
                BillsDate = "",
                PrintTimes = "",
                CustName = "",
                RoomSign = "",
                AuditUserName = "",
                RenderCustName = "",
                BillBankName = "",
                BankAccount = "",
                ReferReason = "";
            
            //应收金额
            decimal SumDueAmount = 0;
            //优惠金额
            decimal SumWaivAmount = 0;
            //实收金额
            decimal PaidAmount = 0;
            // DueAmount, RealAmount and LateFeeAmount, together with SumWaivAmount above, are set
            // only by CombRows through ref parameters. They then feed the per-page totals in the
            // loop.
            decimal DueAmount = 0;
            decimal RealAmount = 0;
            decimal LateFeeAmount = 0;
            //冲账金额
            decimal OffsetPrecAmount = 0;
            //结转金额
            decimal ThisPerSurplus = 0;
            //当期预成金额
            decimal ThisSumPrecAmount = 0;
            // These three come from the header row and stay zero when no row is found, which makes
            // the derived balances in the loop zero-based too.
            decimal LastPerSurplus = 0;
            decimal SurplusAmount = 0;
            decimal LastSumPrecAmount = 0;

            // Project name and region text are fetched before the header lookup. Both go into the
            // title, and CommName is also written straight into the header template.
            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegion = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string CreateTime = "";
            // ReceID and CommID are parsed once and reused as keys for every later query and for
            // each page insert.
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            // IsDelete is read from the header and passed on to GetPageRow for every page.
            long UseRepID = 0;
            int IsDelete = 0;

            // dt stays null when strReceiptType is neither "1" nor "3". In that case the header
            // block below is skipped, but the deletion and the detail query still run.
            DataTable dt = null;

            //主表信息
            if (strReceiptType == "1")
            {
                // Type "1" reads the header from the regular receipt table. Only ReceID is set on
                // the filter object, which is passed by ref.
                DBComTables.Charges.TbHSPRFeesReceipts TbHSPRFeesReceiptsObj = new DBComTables.Charges.TbHSPRFeesReceipts();
                TbHSPRFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TbHSPRFeesReceiptsObj);
            }
            else if (strReceiptType == "3")
            {
                // Type "3" reads from the advance receipt table with the same ReceID-only key.
                // Both tables must expose the same column names, since the block below reads them
                // without knowing which one answered.
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts TbHSPRAdvanceFeesReceiptsObj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                TbHSPRAdvanceFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TbHSPRAdvanceFeesReceiptsObj);
            }
            // Only the first matching row is read; any further rows are ignored.
            if (dt != null && dt.Rows.Count > 0)
            {
                //收费单主表信息
                DataRow row = dt.Rows[0];
                ReceMemo = row["ReceMemo"].ToString();//收费单备注
                BillsSign = row["BillsSign"].ToString();//收费单编号
                CustID = row["CustID"].ToString();//客户ID
                RoomID = row["RoomID"].ToString();//房间ID
                ChargeMode = row["ChargeMode"].ToString();//付款方式字符串
                UserCode = row["UserCode"].ToString();//收费人代码
                UserName = row["UserName"].ToString();//收费人姓名
                BillsDate = row["BillsDate"].ToString();//收费日期
                PrintTimes = row["PrintTimes"].ToString();//打印次数
                CustName = row["CustName"].ToString();//客户姓名
                RoomSign = row["RoomSign"].ToString();//房间编号
                AuditUserName = row["AuditUserName"].ToString();
                // PerSurplus becomes LastPerSurplus. In the loop it is added into PaidAmount and
                // subtracted from SurplusAmount.
                LastPerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                RenderCustName = row["RenderCustName"].ToString();
                // The payer name falls back to the customer name, so it is blank only when
                // CustName is blank too.
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }

                SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());

                UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());

                LastSumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());//预成金额

                // The fallback runs only on an exact zero. Any non-zero stored value, negative
                // included, is used as it stands.
                if (LastSumPrecAmount == 0)//如果发现预成金额为0
                {
                    LastSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);//取原单预成金额
                }

                IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());//作废标志

                BillBankName = row["BillBankName"].ToString();//开户行
                BankAccount = row["BankAccount"].ToString();//帐户

                ReferReason = row["ReferReason"].ToString();

                // CreateTime holds a reformatted copy of the bill date. The raw BillsDate string
                // is what GetPageRow and InsertReportReceipt receive.
                CreateTime = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // A header without a collector code takes the logged-in operator's code instead.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            // The header table is released once its values have been copied into locals; nothing
            // later reads dt.
            if (dt != null) { dt.Dispose(); }//析构

            #region 生成报表数据源

            //清空上次打印的数据 删除向导报表主数据
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode); 
            
            //报表表体数据列初始化
            DataTable List = CreDataTableTemp();

            // The deletion above is keyed only by project and operator, and it runs before any
            // page is inserted, so the pages written by the loop below are kept. The detail query
            // uses project, receipt and numeric receipt type, so it still runs when no header row
            // was found.
            DataTable dtDetail;
            dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            // Both builders are empty, so CombRows receives two empty strings.
            StringBuilder str = new StringBuilder("");
            StringBuilder sbNew = new StringBuilder("");

            //表体数据
            CombRows(dtDetail, strIsComb, LoginCommID, str.ToString(), sbNew.ToString(), ref List, ref DueAmount, ref RealAmount, ref LateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);

            //数据析构
            dtDetail.Dispose();

            //生成标题
            string BillsTitle = "";
            // The type "1" title joins region, project name and fixed text. Any type other than
            // "1" or "3" leaves the title empty.
            if (strReceiptType == "1")
            {
                BillsTitle = CorpRegion + CommName + "项目专用收据";
            }
            else if (strReceiptType == "3")
            {
                BillsTitle = CorpRegion + CommName + "专用收据(垫付)";
            }
            //计算本次冲账金额
            OffsetPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //计算本次缴款方式
            string sCharge = LoadChargeMode(ReceID, LoginSQLConnStr);
            // A non-empty payment mode from LoadChargeMode replaces the header's ChargeMode; an
            // empty result keeps the header value.
            if (sCharge != "")
            {
                ChargeMode = sCharge;
            }

            //打印次数和补打历史
            int Times = AppGlobal.StrToInt(PrintTimes);//当前打印次数
            // PrintHis stays empty when Times is 1 or less. BillType is fixed at 1 for the history
            // lookup.
            string PrintHis = "";
            int BillType = 1;

            // Times above 1 marks a reprint, so the reprint history text is fetched once and
            // passed to every page.
            if (Times > 1)//补打
            {
                PrintHis = GetPrintHis(ReceID, CommID, BillsSign, Times, BillType, LoginSQLConnStr);
            }

            // Rownum is the page count, worked out as a ceiling division of detail rows by
            // DetailLimit. With 17 rows and a limit of 8, 17 % 8 is 1, so 17 / 8 + 1 gives 3
            // pages; 16 rows give exactly 2. No detail rows gives 0 pages, and the loop then
            // inserts nothing even though old data was already deleted.
            int Rownum = 0;
            // DetailLimit must be positive, because the modulo and the division below throw on
            // zero.
            int DetailLimit = AppGlobal.LimitCount;//表体最多能打印 8 行
            if (List.Rows.Count % DetailLimit == 0)
            {
                Rownum = List.Rows.Count / DetailLimit;
            }
            else
            {
                Rownum = List.Rows.Count / DetailLimit + 1;
            }

            // The header template keeps $Name$ placeholders except for the project name. That name
            // is passed through SecurityElement.Escape and written in directly, so characters such
            // as & or < become XML entities instead of raw markup.
            string head = "<head>$RepHead$</head>";
            head = head + "<yqr>项目名称:" + System.Security.SecurityElement.Escape(CommName) + "  客户:$CustName$</yqr>";
            head = head + "<skrq>$F_BillsDate$</skrq>";
            // A single page shows the plain bill number. Two or more pages add $Page$/$Multiples$
            // placeholders inside the same tag.
            if (Rownum == 1)
            {
                head = head + "<pjh>No.$BillsSign$</pjh>";
            }
            else
            {
                head = head + "<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>";
            }

            // vals1 and gencols1 are index-aligned, with 11 entries each. Position 0 pairs "dybh"
            // with "RoomSign", and position 8 pairs "gtxs" with "Modulus". Adding or removing an
            // entry in one array without the other shifts every later pair; both arrays go to
            // GetPageRow.
            string[] vals1 = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "gtxs", "je", "bz" };
            string[] gencols1 = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "Modulus", "TotalAmount", "Memo" };

            // Several placeholders appear under two tags, such as $SumDueAmount$ in dxys and xxys,
            // and likewise $PaidAmount$ and $SumWaivAmount$. These template strings are built once
            // and shared by all pages.
            StringBuilder middle = new StringBuilder("");
            middle.Append("<dxys>$SumDueAmount$</dxys>");
            middle.Append("<xxys>$SumDueAmount$</xxys>");
            middle.Append("<dxss>$PaidAmount$</dxss>");
            middle.Append("<xxss>$PaidAmount$</xxss>");
            middle.Append("<dxcx>$SumWaivAmount$</dxcx>");
            middle.Append("<xxcx>$SumWaivAmount$</xxcx>");
            middle.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            middle.Append("<bccd>$OffsetPrecAmount$</bccd>");
            middle.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            middle.Append("<scjzye>$LastPerSurplus$</scjzye>");
            middle.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            middle.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            middle.Append("<skfs>$ChargeMode$</skfs>");

            middle.Append("<fkyh>$BankName$</fkyh>");
            middle.Append("<zh>$BankAccount$</zh>");

            // Only the sksj footer tag puts fixed label text before its placeholder; the other
            // footer tags are bare placeholders.
            StringBuilder foot = new StringBuilder("");
            foot.Append("<zbz>$ReceMemo$</zbz>");
            foot.Append("<skr>$UserName$</skr>");
            foot.Append("<sksj>收款时间:$BillsDate$</sksj>");
            foot.Append("<jkr2>$RenderCustName$</jkr2>");
            // The loop makes one pass per page. Each pass fills fresh body and foottop builders
            // through GetPageRow and ends with one InsertReportReceipt call, so Rownum pages mean
            // Rownum calls.
            for (int i = 0; i < Rownum; i++)
            {
                StringBuilder body = new StringBuilder("");
                StringBuilder foottop = new StringBuilder("");
                // The totals are recomputed on every pass, but none of their inputs change inside
                // the loop (all reach GetPageRow by value), so every page carries the same
                // figures. For example, RealAmount 100, LateFeeAmount 5 and LastPerSurplus 20 give
                // PaidAmount 125. LastSumPrecAmount 300 minus OffsetPrecAmount 50 gives 250.
                // SurplusAmount 30 minus LastPerSurplus 20 gives ThisPerSurplus 10.
                PaidAmount = RealAmount + LateFeeAmount + LastPerSurplus;
                SumDueAmount = DueAmount + LateFeeAmount;
                ThisSumPrecAmount = LastSumPrecAmount - OffsetPrecAmount;
                ThisPerSurplus = SurplusAmount - LastPerSurplus;

                // GetPageRow receives the page index i, the page count, DetailLimit, every header
                // value and the templates, and writes the page markup into body and foottop by
                // ref. The last argument is true in all three layouts.
                GetPageRow(List, Rownum, i, DetailLimit, ref body, ref foottop, BillsTitle, CommName, CustName, RoomSign, BillsDate, BillsSign, SumDueAmount, PaidAmount, 
                    SumWaivAmount, LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, LastPerSurplus, SurplusAmount, ChargeMode, BillBankName, 
                    BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName, PrintHis, Times, IsDelete, CommID, head, middle.ToString(), foot.ToString(), vals1, gencols1, true);
                // A SetRowHeight command with a computed row number is appended only when Times is
                // exactly 1. The number steps by 24 per page: 23 for page 0, 47 for page 1, 71 for
                // page 2. Reprints and a Times of 0 skip it.
                if (Times == 1)
                {
                    int i1 = 23 + i * 24;
                    foottop.Append("<COMMAND> SetRowHeight " + i1 + ",0</COMMAND>");
                }
                // Every page except the last gets three more SetRowHeight commands whose row
                // expressions use $RowNum$ with a stride of 24. With 3 pages, pages 0 and 1 get
                // them and page 2 does not.
                if (Rownum > 1)
                {
                    if (i + 1 < Rownum)
                    {
                        foottop.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }
                // Each page is stored with the same project, date, customer, room, operator and
                // bill number; only body and foottop differ from page to page.
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, body.ToString(), foottop.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        /// <summary>
        /// 房产物业版。修改收据格式。
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_LHTC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same early exit as CreReceiptPrint_CXSJ: an empty or "0" id runs no query and no
            // deletion.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string ReceMemo = "",
                BillsSign = "",
                CustID = "",
                RoomID = "",
                ChargeMode = "",
                UserCode = "",
                UserName = "",
                BillsDate = "",
                PrintTimes = "",
                CustName = "",
                RoomSign = "",
                AuditUserName = "",
                RenderCustName = "",
                BillBankName = "",
                BankAccount = "",
                ReferReason = "";

            //应收金额
            decimal SumDueAmount = 0;
            //优惠金额
            decimal SumWaivAmount = 0;
            //实收金额
            decimal PaidAmount = 0;
            decimal DueAmount = 0;
            decimal RealAmount = 0;
            decimal LateFeeAmount = 0;
            //冲账金额
            decimal OffsetPrecAmount = 0;
            //结转金额
            decimal ThisPerSurplus = 0;
            //当期预成金额
            decimal ThisSumPrecAmount = 0;
            decimal LastPerSurplus = 0;
            decimal SurplusAmount = 0;
            decimal LastSumPrecAmount = 0;

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegion = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string CreateTime = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            long UseRepID = 0;
            int IsDelete = 0;

            DataTable dt = null;

            //主表信息
            if (strReceiptType == "1")
            {
                // The header source is chosen by receipt type exactly as in CreReceiptPrint_CXSJ,
                // and both tables must supply the same column names.
                DBComTables.Charges.TbHSPRFeesReceipts TbHSPRFeesReceiptsObj = new DBComTables.Charges.TbHSPRFeesReceipts();
                TbHSPRFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TbHSPRFeesReceiptsObj);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts TbHSPRAdvanceFeesReceiptsObj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                TbHSPRAdvanceFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TbHSPRAdvanceFeesReceiptsObj);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                //收费单主表信息
                DataRow row = dt.Rows[0];
                ReceMemo = row["ReceMemo"].ToString();//收费单备注
                BillsSign = row["BillsSign"].ToString();//收费单编号
                CustID = row["CustID"].ToString();//客户ID
                RoomID = row["RoomID"].ToString();//房间ID
                ChargeMode = row["ChargeMode"].ToString();//付款方式字符串
                UserCode = row["UserCode"].ToString();//收费人代码
                UserName = row["UserName"].ToString();//收费人姓名
                BillsDate = row["BillsDate"].ToString();//收费日期
                PrintTimes = row["PrintTimes"].ToString();//打印次数
                CustName = row["CustName"].ToString();//客户姓名
                RoomSign = row["RoomSign"].ToString();//房间编号
                AuditUserName = row["AuditUserName"].ToString();
                LastPerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                RenderCustName = row["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }

                SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());

                UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());

                LastSumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());//预成金额

                if (LastSumPrecAmount == 0)//如果发现预成金额为0
                {
                    LastSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);//取原单预成金额
                }

                IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());//作废标志

                BillBankName = row["BillBankName"].ToString();//开户行
                BankAccount = row["BankAccount"].ToString();//帐户

                ReferReason = row["ReferReason"].ToString();

                CreateTime = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            if (dt != null) { dt.Dispose(); }//析构

            #region 生成报表数据源

            //清空上次打印的数据 删除向导报表主数据
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            //报表表体数据列初始化
            DataTable List = CreDataTableTemp();

            DataTable dtDetail;
            // Detail loading, CombRows and the page-count rule match the CXSJ layout. This layout
            // differs only in title, header, columns and row-height strides.
            dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            StringBuilder str = new StringBuilder("");
            StringBuilder sbNew = new StringBuilder("");

            //表体数据
            CombRows(dtDetail, strIsComb, LoginCommID, str.ToString(), sbNew.ToString(), ref List, ref DueAmount, ref RealAmount, ref LateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);

            //数据析构
            dtDetail.Dispose();

            //生成标题
            string BillsTitle = "";
            if (strReceiptType == "1")
            {
                // The type "1" title here is region plus fixed text, without the project name.
                // Type "3" still includes CommName.
                BillsTitle = CorpRegion + "专用收据";
            }
            else if (strReceiptType == "3")
            {
                BillsTitle = CorpRegion + CommName + "专用收据(垫付)";
            }
            //计算本次冲账金额
            OffsetPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //计算本次缴款方式
            string sCharge = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (sCharge != "")
            {
                ChargeMode = sCharge;
            }

            //打印次数和补打历史
            int Times = AppGlobal.StrToInt(PrintTimes);//当前打印次数
            string PrintHis = "";
            int BillType = 1;

            // As in the CXSJ layout, history text is fetched only for Times above 1 and is shared
            // by all pages.
            if (Times > 1)//补打
            {
                PrintHis = GetPrintHis(ReceID, CommID, BillsSign, Times, BillType, LoginSQLConnStr);
            }

            int Rownum = 0;
            int DetailLimit = AppGlobal.LimitCount;//表体最多能打印 8 行
            if (List.Rows.Count % DetailLimit == 0)
            {
                Rownum = List.Rows.Count / DetailLimit;
            }
            else
            {
                Rownum = List.Rows.Count / DetailLimit + 1;
            }

            // RoomSign and CustName are overwritten with label text before the template is built.
            // A room "A-101" in project "X" becomes the label followed by "(X)A-101". These
            // prefixed values, not the raw ones, reach GetPageRow.
            RoomSign = "房屋名称：(" + CommName + ")" + RoomSign;
            CustName = "户名：" + CustName;

            // This header has no skrq date tag and moves the room into the dybh header tag. The
            // project name appears only inside the labelled RoomSign value.
            string head = "<head>$RepHead$</head>";
            head = head + "<yqr>$CustName$</yqr>";
            head = head + "<dybh>$RoomSign$</dybh>";
            if (Rownum == 1)
            {
                head = head + "<pjh>No.$BillsSign$</pjh>";
            }
            else
            {
                head = head + "<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>";
            }

            // Nine index-aligned pairs. Compared with the CXSJ set, the "dybh"/"RoomSign" and
            // "gtxs"/"Modulus" pairs are absent, since the room now sits in the header.
            string[] vals1 = { "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] gencols1 = { "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

            // The middle and footer blocks are identical to the CXSJ layout, tag for tag.
            StringBuilder middle = new StringBuilder("");
            middle.Append("<dxys>$SumDueAmount$</dxys>");
            middle.Append("<xxys>$SumDueAmount$</xxys>");
            middle.Append("<dxss>$PaidAmount$</dxss>");
            middle.Append("<xxss>$PaidAmount$</xxss>");
            middle.Append("<dxcx>$SumWaivAmount$</dxcx>");
            middle.Append("<xxcx>$SumWaivAmount$</xxcx>");
            middle.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            middle.Append("<bccd>$OffsetPrecAmount$</bccd>");
            middle.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            middle.Append("<scjzye>$LastPerSurplus$</scjzye>");
            middle.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            middle.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            middle.Append("<skfs>$ChargeMode$</skfs>");

            middle.Append("<fkyh>$BankName$</fkyh>");
            middle.Append("<zh>$BankAccount$</zh>");

            StringBuilder foot = new StringBuilder("");
            foot.Append("<zbz>$ReceMemo$</zbz>");
            foot.Append("<skr>$UserName$</skr>");
            foot.Append("<sksj>收款时间:$BillsDate$</sksj>");
            foot.Append("<jkr2>$RenderCustName$</jkr2>");
            for (int i = 0; i < Rownum; i++)
            {
                StringBuilder body = new StringBuilder("");
                StringBuilder foottop = new StringBuilder("");
                PaidAmount = RealAmount + LateFeeAmount + LastPerSurplus;
                SumDueAmount = DueAmount + LateFeeAmount;
                ThisSumPrecAmount = LastSumPrecAmount - OffsetPrecAmount;
                ThisPerSurplus = SurplusAmount - LastPerSurplus;

                GetPageRow(List, Rownum, i, DetailLimit, ref body, ref foottop, BillsTitle, CommName, CustName, RoomSign, BillsDate, BillsSign, SumDueAmount, PaidAmount,
                    SumWaivAmount, LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, LastPerSurplus, SurplusAmount, ChargeMode, BillBankName,
                    BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName, PrintHis, Times, IsDelete, CommID, head, middle.ToString(), foot.ToString(), vals1, gencols1, true);
                // The stride here is 23 instead of 24. A first print targets row 22 on page 0, 45
                // on page 1 and 68 on page 2.
                if (Times == 1)
                {
                    int i1 = 22 + i * 23;
                    foottop.Append("<COMMAND> SetRowHeight " + i1 + ",0</COMMAND>");
                }
                if (Rownum > 1)
                {
                    if (i + 1 < Rownum)
                    {
                        // Non-final pages use the same stride of 23 in their three $RowNum$
                        // expressions, so both row-height rules move in step per page.
                        foottop.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (17+(23* $RowNum$)),0</COMMAND>");
                    }
                }
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, body.ToString(), foottop.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        /// <summary>
        /// 辞旧收据
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接字符串</param>
        /// <param name="LoginCorpRegionCode">单位地区码</param>
        /// <param name="LoginCommID">项目ID</param>
        /// <param name="LoginUserCode">操作员编码</param>
        /// <param name="strReceID">收费单ID</param>
        /// <param name="strRepType">报表类型：All 全部；New 未打印的新打印；Print 补打单据</param>
        /// <param name="strIsComb">打印时是否组合：1 、2 </param>
        /// <param name="strReceiptType">单据类型：1  项目专用收据；3 专用收据(垫付)</param>
        public void CreReceiptPrint_RXSJ(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Same early exit as the other two layouts.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string ReceMemo = "",
                BillsSign = "",
                CustID = "",
                RoomID = "",
                ChargeMode = "",
                UserCode = "",
                UserName = "",
                BillsDate = "",
                PrintTimes = "",
                CustName = "",
                RoomSign = "",
                AuditUserName = "",
                RenderCustName = "",
                BillBankName = "",
                BankAccount = "",
                ReferReason = "";

            //应收金额
            decimal SumDueAmount = 0;
            //优惠金额
            decimal SumWaivAmount = 0;
            //实收金额
            decimal PaidAmount = 0;
            decimal DueAmount = 0;
            decimal RealAmount = 0;
            decimal LateFeeAmount = 0;
            //冲账金额
            decimal OffsetPrecAmount = 0;
            //结转金额
            decimal ThisPerSurplus = 0;
            //当期预成金额
            decimal ThisSumPrecAmount = 0;
            decimal LastPerSurplus = 0;
            decimal SurplusAmount = 0;
            decimal LastSumPrecAmount = 0;

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegion = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string CreateTime = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);

            long UseRepID = 0;
            int IsDelete = 0;

            DataTable dt = null;

            //主表信息
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts TbHSPRFeesReceiptsObj = new DBComTables.Charges.TbHSPRFeesReceipts();
                TbHSPRFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TbHSPRFeesReceiptsObj);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts TbHSPRAdvanceFeesReceiptsObj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                TbHSPRAdvanceFeesReceiptsObj.ReceID = ReceID;
                dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TbHSPRAdvanceFeesReceiptsObj);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                //收费单主表信息
                DataRow row = dt.Rows[0];
                ReceMemo = row["ReceMemo"].ToString();//收费单备注
                BillsSign = row["BillsSign"].ToString();//收费单编号
                CustID = row["CustID"].ToString();//客户ID
                RoomID = row["RoomID"].ToString();//房间ID
                ChargeMode = row["ChargeMode"].ToString();//付款方式字符串
                UserCode = row["UserCode"].ToString();//收费人代码
                UserName = row["UserName"].ToString();//收费人姓名
                BillsDate = row["BillsDate"].ToString();//收费日期
                PrintTimes = row["PrintTimes"].ToString();//打印次数
                CustName = row["CustName"].ToString();//客户姓名
                RoomSign = row["RoomSign"].ToString();//房间编号
                AuditUserName = row["AuditUserName"].ToString();
                LastPerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                RenderCustName = row["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }

                SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());

                UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());

                LastSumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());//预成金额

                if (LastSumPrecAmount == 0)//如果发现预成金额为0
                {
                    LastSumPrecAmount = LoadOldSumPrecAmount(CommID, ReceID, LoginSQLConnStr);//取原单预成金额
                }

                IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());//作废标志

                BillBankName = row["BillBankName"].ToString();//开户行
                BankAccount = row["BankAccount"].ToString();//帐户

                ReferReason = row["ReferReason"].ToString();

                CreateTime = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            if (dt != null) { dt.Dispose(); }//析构

            #region 生成报表数据源

            //清空上次打印的数据 删除向导报表主数据
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode); 
            
            //报表表体数据列初始化
            DataTable List = CreDataTableTemp();

            DataTable dtDetail;
            // The detail query and CombRows run as in the CXSJ layout. No title branch follows, so
            // BillsTitle stays empty for every receipt type and is passed to GetPageRow that way.
            dtDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));

            StringBuilder str = new StringBuilder("");
            StringBuilder sbNew = new StringBuilder("");

            //表体数据
            CombRows(dtDetail, strIsComb, LoginCommID, str.ToString(), sbNew.ToString(), ref List, ref DueAmount, ref RealAmount, ref LateFeeAmount, ref SumWaivAmount, LoginSQLConnStr);

            //数据析构
            dtDetail.Dispose();

            //生成标题
            string BillsTitle = "";

            //计算本次冲账金额
            OffsetPrecAmount = LoadPreAmount(CommID, ReceID, LoginSQLConnStr);

            //计算本次缴款方式
            string sCharge = LoadChargeMode(ReceID, LoginSQLConnStr);
            // The payment mode override works as in the other layouts.
            if (sCharge != "")
            {
                ChargeMode = sCharge;
            }

            //打印次数和补打历史
            int Times = AppGlobal.StrToInt(PrintTimes);//当前打印次数
            string PrintHis = "";
            int BillType = 1;

            if (Times > 1)//补打
            {
                PrintHis = GetPrintHis(ReceID, CommID, BillsSign, Times, BillType, LoginSQLConnStr);
            }

            // DetailLimit is fixed at 5 here and does not depend on AppGlobal.LimitCount. For
            // example, 12 rows give 12 % 5 = 2, so 12 / 5 + 1 = 3 pages.
            int Rownum = 0;
            int DetailLimit = 5;//表体最多能打印 5 行
            if (List.Rows.Count % DetailLimit == 0)
            {
                Rownum = List.Rows.Count / DetailLimit;
            }
            else
            {
                Rownum = List.Rows.Count / DetailLimit + 1;
            }

            // The header starts empty rather than with the head title tag and has no bill-number
            // tag. So the $Page$/$Multiples$ placeholders of the other layouts never appear.
            string head = "";
            head = head + "<yqr>$CustName$</yqr>";
            head = head + "<skrq>$F_BillsDate$</skrq>";

            // Ten index-aligned pairs: the CXSJ set without "gtxs"/"Modulus", with the room column
            // still first.
            string[] vals1 = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj",  "je", "bz" };
            string[] gencols1 = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount",  "TotalAmount", "Memo" };

            // Waiver tags come before paid tags here. The block ends with fkyh and has no zh tag,
            // though BankAccount is still passed to GetPageRow.
            StringBuilder middle = new StringBuilder("");
            middle.Append("<dxys>$SumDueAmount$</dxys>");
            middle.Append("<xxys>$SumDueAmount$</xxys>");
            middle.Append("<dxcx>$SumWaivAmount$</dxcx>");
            middle.Append("<xxcx>$SumWaivAmount$</xxcx>");
            middle.Append("<dxss>$PaidAmount$</dxss>");
            middle.Append("<xxss>$PaidAmount$</xxss>");
            middle.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            middle.Append("<bccd>$OffsetPrecAmount$</bccd>");
            middle.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            middle.Append("<scjzye>$LastPerSurplus$</scjzye>");
            middle.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            middle.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            middle.Append("<skfs>$ChargeMode$</skfs>");

            middle.Append("<fkyh>$BankName$</fkyh>");

            // The footer leaves out the sksj collection-time tag; BillsDate still reaches
            // GetPageRow and the insert.
            StringBuilder foot = new StringBuilder("");
            foot.Append("<zbz>$ReceMemo$</zbz>");
            foot.Append("<skr>$UserName$</skr>");
            foot.Append("<jkr2>$RenderCustName$</jkr2>");
            // This layout adds no first-print SetRowHeight command. Only non-final pages get the
            // three stride-24 commands below.
            for (int i = 0; i < Rownum; i++)
            {
                StringBuilder body = new StringBuilder("");
                StringBuilder foottop = new StringBuilder("");
                PaidAmount = RealAmount + LateFeeAmount + LastPerSurplus;
                SumDueAmount = DueAmount + LateFeeAmount;
                ThisSumPrecAmount = LastSumPrecAmount - OffsetPrecAmount;
                ThisPerSurplus = SurplusAmount - LastPerSurplus;

                GetPageRow(List, Rownum, i, DetailLimit, ref body, ref foottop, BillsTitle, CommName, CustName, RoomSign, BillsDate, BillsSign, SumDueAmount, PaidAmount,
                    SumWaivAmount, LastSumPrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, LastPerSurplus, SurplusAmount, ChargeMode, BillBankName,
                    BankAccount, ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName, PrintHis, Times, IsDelete, CommID, head, middle.ToString(), foot.ToString(), vals1, gencols1, true);
                if (Rownum > 1)
                {
                    if (i + 1 < Rownum)
                    {
                        foottop.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        foottop.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }
                // One insert per page, as in the other layouts; with no detail rows the loop body
                // never runs.
                InsertReportReceipt(CommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, body.ToString(), foottop.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
    }
}
