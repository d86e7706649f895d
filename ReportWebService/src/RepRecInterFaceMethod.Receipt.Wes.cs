/*
 * Builds the printable pages for one fee receipt or one advance-fee receipt and stores them as
 * report rows. The receipt's header row is read through TWBusinRule, and then
 * `Report_Receipt_Base_DeleteMain` is called for the community and login user before anything is
 * inserted. Detail lines are merged into OutTable by CombRows, which also accumulates the totals
 * through ref parameters. The rows are then split into pages of five. For each page, tag-wrapped
 * header, fee and footer templates holding $Token$ placeholders are passed with the totals to
 * GetPageRow, and the result is saved with InsertReportReceipt.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using Dapper;
using System.Text;
using Newtonsoft.Json;
using BusinessRule;
using System.Net.Mail;
using DBComTables.Charges;


namespace ReportWebService
{
    /// <summary>
    /// 报表相关中间件
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {



        /// <summary>
        /// 收费报表生成
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库连接字符串</param>
        /// <param name="LoginCorpRegionCode">地区代码</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserCode">用户代码</param>
        /// <param name="strReceID">收费ID</param>
        /// <param name="strRepType">1 收费通知单  2收费打印</param>
        /// <param name="strIsComb">1 同类收费合并 2 不合并</param>
        /// <param name="strReceiptType">1 收费 3 预收</param>
        public void CreReceiptPrint_Wes(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any database call, so the delete below
            // does not run either.
            if (strReceID == "" || strReceID == "0")
                return;

            string strReceMemo = "";//本次结余备注
            string strBillsSign = ""; //发据编号

            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string PrintTimes = "";

            string CustName = ""; //住户名称
            string RoomSign = "";//房间号
            string AuditUserName = "";//操作员

            decimal decWaivAmount = 0; //减免金额
            string RenderCustName = "";//开票人

            decimal SurplusAmount = 0;//本次余额
            long ref_UseRepID = 0; //冲抵单据ID
            decimal decPrecAmount = 0;//预交金额才有值
            int IsDelete = 0;//是否是作废的单子
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            decimal dPrePerSurplus = 0;
            decimal decdebt = 0;
            decimal dTempTotal = 0;
            decimal dPerSurplus = 0;

            //收据日期
            string ReportDate = "";

            long rReceID = AppGlobal.StrToLong(strReceID);
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            DataTable dttemp = null;

            // Only "1" and "3" select a header source. Any other value leaves dttemp null, so
            // every header field keeps its default, while the detail lookup further down still
            // runs with that type.
            if (strReceiptType == "1")
            {
                //收费单
                TbHSPRFeesReceipts tball = new TbHSPRFeesReceipts();
                tball.ReceID = rReceID;
                dttemp = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tball);

            }
            else if (strReceiptType == "3")
            {
                //预收
                TbHSPRAdvanceFeesReceipts tball = new TbHSPRAdvanceFeesReceipts();
                tball.ReceID = rReceID;
                dttemp = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tball);
            }

            // Only the first row is used. With no rows, the names and codes stay empty and the
            // amounts stay zero.
            if (dttemp != null && dttemp.Rows.Count > 0)
            {
                DataRow dr = dttemp.Rows[0];
                strReceMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strUserCode = dr["UserCode"].ToString();
                strUserName = dr["UserName"].ToString();
                strBillsDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                AuditUserName = dr["AuditUserName"].ToString();
                dPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                RenderCustName = dr["RenderCustName"].ToString();
                // An empty RenderCustName falls back to the customer name.
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                ref_UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillBankName = dr["BillBankName"].ToString();//开户银行
                BankAccount = dr["BankAccount"].ToString();//开户账户
                ReferReason = dr["ReferReason"].ToString();//备注
                ReportDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The table is disposed only after all the values it needs have been copied out.
            if (dttemp != null) { dttemp.Dispose(); }

            TWBusinRule TWbu = new TWBusinRule(LoginSQLConnStr);
            // This call comes before any InsertReportReceipt call in this method, so the pages
            // inserted below follow it.
            TWbu.Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);
            DataTable OutTable = CreDataTableTemp();

            // The detail lookup takes the receipt type converted to an int. It uses the same
            // receipt ID and community as the header lookup.
            DataTable ReceDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(iCommID, rReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder sFixedLable = new StringBuilder("");
            StringBuilder sLabel = new StringBuilder("");

            // sFixedLable and sLabel are summary templates handed to CombRows. The fixed one also
            // carries meter readings, dosage and price tokens, while sLabel keeps only the period
            // and late fee.
            sFixedLable.Append("$FeesStateDate$至$FeesEndDate$");
            sFixedLable.Append("起:$StartDegree$");
            sFixedLable.Append(";止:$EndDegree$");
            sFixedLable.Append(";用量:$Dosage$");
            sFixedLable.Append(";单价:$Price$");
            sFixedLable.Append(";滞纳金:$LateFeeAmount$");

            sLabel.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
            sLabel.Append(";滞纳金:$LateFeeAmount$");

            // CombRows fills OutTable and adds into dPrePerSurplus, decdebt, dTempTotal and
            // decWaivAmount, which all start at zero here. strIsComb is passed through to it
            // unchanged.
            CombRows(ReceDetail, strIsComb, LoginCommID, sFixedLable.ToString(), sLabel.ToString(), ref OutTable, ref dPrePerSurplus, ref decdebt, ref dTempTotal, ref decWaivAmount, LoginSQLConnStr);


            //历史打印记录
            string isHisPrint = "";
            //本次预交结转
            decimal PerTimeSurplus = LoadPreAmount(iCommID, rReceID, LoginSQLConnStr);

            //收款方式动态加载
            string ChargeModeDyn = LoadChargeMode(rReceID, LoginSQLConnStr);
            // A non-empty charge mode loaded for this receipt replaces the one read from the
            // header row.
            if (ChargeModeDyn != "")
            {
                strChargeMode = ChargeModeDyn;
            }

            int TimesNum = AppGlobal.StrToInt(PrintTimes);
            string printDesc = "";
            int initTimesNum = 1;
            // Print history is built only when PrintTimes parses above 1. A value of 0 or 1, or
            // unparsable text, leaves printDesc empty.
            if (TimesNum > 1)
            {
                //生成历史打印记录
                printDesc = GetPrintHis(rReceID, iCommID, strBillsSign, TimesNum, initTimesNum, LoginSQLConnStr);
            }

            int Multiples = 0;//总页码

            //生成空白记录作为节点
            int count = 5;
            // This is a ceiling division by five. With 12 rows, 12 % 5 = 2, so Multiples = 12 / 5
            // + 1 = 3; with 10 rows it is 2. With no rows Multiples is 0, the page loop never runs
            // and nothing is inserted.
            if (OutTable.Rows.Count % count == 0)
                Multiples = OutTable.Rows.Count / count;
            else
                Multiples = OutTable.Rows.Count / count + 1;

            StringBuilder sbHeader = new StringBuilder("");
            sbHeader.Append("<head>$RepHead$</head>");
            sbHeader.Append("<xqmc>$CommName$</xqmc>");
            sbHeader.Append("<nd>$Year$</nd>");
            sbHeader.Append("<yf>$Month$</yf>");
            sbHeader.Append("<ts>$Day$</ts>");
            sbHeader.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            // A single page shows the bill number alone. Several pages append a $Page$/$Multiples$
            // counter to it.
            if (Multiples == 1)
            {
                sbHeader.Append("<pjh>$BillsSign$</pjh>");
            }
            else
            {
                sbHeader.Append("<pjh>$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            //表格内的标签
            string[] strLabelName = new string[9] { "fy", "zy", "f", "j", "y", "s", "b", "q", "w" };
            // This array pairs with strLabelName by index. "fy" maps to CostName and "zy" to
            // Summary, and the other seven tags map to tokens of the same name.
            string[] strReplaceValue = new string[9] { "CostName", "Summary", "f", "j", "y", "s", "b", "q", "w" };

            //费用区
            StringBuilder sbFee = new StringBuilder("");
            // Both tags carry the same $PaidAmount$ token, so they receive one value.
            sbFee.Append("<dxss>$PaidAmount$</dxss>");
            sbFee.Append("<xxss>$PaidAmount$</xxss>");
            // SecurityElement.Escape turns &, <, >, " and ' in the user-entered memo into entities
            // so they cannot break the tag markup. The token text appended after it is left as is.
            string ReceMemoDesc = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (IsDelete == 1)
            {
                ReceMemoDesc = ReceMemoDesc + "(作废)";
            }

            sbFee.Append("<bz>" + ReceMemoDesc + "</bz>");

            //记录尾部数据
            StringBuilder sbFooter = new StringBuilder("");
            sbFooter.Append("<skr>$UserName$</skr>");

            for (int init = 0; init < Multiples; init++)
            {
                StringBuilder sbRow = new StringBuilder("");
                StringBuilder sbSup = new StringBuilder("");

                // All four totals depend only on values fixed before the loop, so every page gets
                // the same numbers. For example, decdebt 10, dTempTotal 100 and dPerSurplus 5 give
                // PaidAmount 115.
                decimal PaidAmount = decdebt + dTempTotal + dPerSurplus;//付费金额
                decimal TotalMonAmount = dPrePerSurplus + dTempTotal;//本次费用
                decimal ThisPerSurplus = decPrecAmount - PerTimeSurplus;//合计已收金额
                decimal ThisSurplusAmount = SurplusAmount - dPerSurplus;//本次余额

                string[] strCnum = new string[7] { "ff", "jj", "yy", "ss", "bb", "qq", "ww" };

                // PaidAmount's decimal point is dropped and the digits are read from the right, so
                // the last digit goes to "ff", the next to "jj", and so on. For 123.45 that gives
                // ff=5, jj=4, yy=3, ss=2, bb=1. The digit tags assume two decimal places, and digits
                // past the seventh get no cell.
                char[] charArr = PaidAmount.ToString().Replace(".", "").ToCharArray();

                // sbFee is built once outside the page loop; each page appends its digit tags to
                // its own copy of it.
                StringBuilder sbPageFee = new StringBuilder(sbFee.ToString());
                // The loop stops either at the leftmost digit or after seven digits, whichever
                // comes first. So 12345678.9 fills all seven tags and drops its leading "12".
                for (int i = charArr.Length - 1; i >= 0 && (charArr.Length - 1) - i < strCnum.Length; i--)
                {
                    sbPageFee.Append("<" + strCnum[(charArr.Length - 1) - i] + ">" + charArr[i] + "</" + strCnum[(charArr.Length - 1) - i] + ">");
                }

                // GetPageRow writes the page's body into sbRow and its extra commands into sbSup,
                // choosing the rows for page init from OutTable by count. The header and footer
                // templates are passed as strings, so each page works from unchanged copies.
                GetPageRow(OutTable, Multiples, init, count, ref sbRow, ref sbSup, isHisPrint, CommName, CustName, RoomSign, strBillsDate, strBillsSign, TotalMonAmount, PaidAmount, decWaivAmount,
                    decPrecAmount, PerTimeSurplus, ThisPerSurplus, ThisSurplusAmount, dPerSurplus, SurplusAmount, strChargeMode, BillBankName,
                    BankAccount, strReceMemo, strUserName, RenderCustName, ReferReason, AuditUserName, printDesc, TimesNum, IsDelete, iCommID,
                    sbHeader.ToString(), sbPageFee.ToString(), sbFooter.ToString(), strLabelName, strReplaceValue, true);

                if (Multiples > 1)
                {
                    // Every page except the last gets two row-height commands that set two rows to
                    // height 0. With three pages, pages 1 and 2 receive them. The $RowNum$ token
                    // is left in the command text.
                    if (init + 1 < Multiples)
                    {
                        //隐藏空白行
                        sbSup.Append("<COMMAND>SetRowHeight (13+(15* $RowNum$)),0</COMMAND>");
                        sbSup.Append("<COMMAND>SetRowHeight (14+(15* $RowNum$)),0</COMMAND>");
                    }
                }

                // Each page is stored as its own row with the same bill, customer and room values,
                // so a receipt with three pages produces three inserts.
                InsertReportReceipt(iCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbRow.ToString(), sbSup.ToString(), LoginSQLConnStr);
            }
        }
    }
}
