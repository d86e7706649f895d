/*
 * Builds the print data for one receipt in two layouts. Each method reads the receipt header by
 * ID, from the fees or the advance-fees receipt table depending on the receipt type. It then
 * clears the report rows for the community and login user and merges the fee details into a
 * working table through CombRows. Next it works out the paid amount, payment mode and reprint
 * history, splits the working rows into pages of five, and fills tagged templates that hold $Name$
 * placeholders. Each page goes to GetPageRow and is then stored with InsertReportReceipt. The two
 * methods share these helpers and differ in their templates and in the cell commands the second
 * appends to each page.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DBComTables.Charges;
using BusinessRule;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 收据打印接口

        /// <summary>
        /// 打印物管费类接口
        /// </summary>
        public void CreReceiptPrintJWL(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode,
            string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID returns before any database call, so nothing is cleared
            // and no page is stored.
            if ((strReceID == "") || (strReceID == "0"))
                return;

            // CommName is looked up from the community ID and later passed to GetPageRow with the
            // other header values.
            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            // Both IDs are converted once here and reused by every lookup, delete and insert
            // below.
            long longReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            //数据集
            DataTable loadMainDataTable1 = null;
            // Receipt type "1" reads the header from the fees receipt table and "3" from the
            // advance-fees receipt table. Any other value leaves the table null, so every header
            // field below keeps its empty or zero default.
            if (strReceiptType == "1")
            {
                TWBusinRule FeesReceRule = new TWBusinRule(LoginSQLConnStr);
                TbHSPRFeesReceipts FeesReceipts = new TbHSPRFeesReceipts();
                FeesReceipts.ReceID = longReceID;
                // The filter takes the entity by ref with only ReceID set, and only the first
                // returned row is read below.
                loadMainDataTable1 = FeesReceRule.HSPR_FeesReceipts_Base_Filter
                                     (ref FeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TWBusinRule AccountRecRule = new TWBusinRule(LoginSQLConnStr);
                TbHSPRAdvanceFeesReceipts AdvReceipts = new TbHSPRAdvanceFeesReceipts();
                AdvReceipts.ReceID = longReceID;
                loadMainDataTable1 = AccountRecRule.HSPR_AdvanceFeesReceipts_Base_Filter
                                     (ref AdvReceipts);
            }

            //定义收据类的成员
            string ReceMemo = "";    //原因说明
            string BillsSign = "";   //单据编号
            string CustID = "";      //客户内码
            string RoomID = "";      //房间内码
            string ChargeMode = "";  //收款方式
            string UserCode = "";    //收费员
            string UserName = "";    //收费员名称
            string BillsDate = "";   //日期（收款时间）
            string strPrintTimes = "";//打印次数
            string CustName = "";    //客户名称
            string RoomSign = "";    //房间编号（房号）
            string AuditUserName = "";//审核人名称
            decimal decPerSurplus = 0;    //上期结转
            string RenderCustName = "";
            decimal decSurplusAmount = 0; //结转余额
            long UseRepID = 0;
            decimal decPrecAmount = 0;
            int isDelete = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            string BillsDateString = "";
            // A null table and an empty table are both handled here, so a missing header still
            // lets the detail rows be paged with blank header values.
            if (loadMainDataTable1 != null && loadMainDataTable1.Rows.Count > 0)
            {
                DataRow myRow1 = loadMainDataTable1.Rows[0];

                ReceMemo = myRow1["ReceMemo"].ToString();
                BillsSign = myRow1["BillsSign"].ToString();
                CustID = myRow1["CustID"].ToString();
                RoomID = myRow1["RoomID"].ToString();
                ChargeMode = myRow1["ChargeMode"].ToString();
                UserCode = myRow1["UserCode"].ToString();
                UserName = myRow1["UserName"].ToString();
                BillsDate = myRow1["BillsDate"].ToString();
                strPrintTimes = myRow1["PrintTimes"].ToString();
                CustName = myRow1["CustName"].ToString();
                RoomSign = myRow1["RoomSign"].ToString();
                AuditUserName = myRow1["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(myRow1["PerSurplus"].ToString());
                RenderCustName = myRow1["RenderCustName"].ToString();
                // The payer name falls back to the customer name when the row has no separate
                // RenderCustName.
                if (RenderCustName == "")
                    RenderCustName = CustName;
                decSurplusAmount = AppGlobal.StrToDec(myRow1["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(myRow1["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(myRow1["PrecAmount"].ToString());
                isDelete = AppGlobal.StrToInt(myRow1["IsDelete"].ToString());
                strBillBankName = myRow1["BillBankName"].ToString();
                strBankAccount = myRow1["BankAccount"].ToString();
                strReferReason = myRow1["ReferReason"].ToString();

                // The bill date is also parsed and reformatted here, while the raw BillsDate
                // string is what goes to GetPageRow and InsertReportReceipt.
                BillsDateString = AppGlobal.StrToDate(myRow1["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // With no collector on the receipt, the logged-in user's code is used instead.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            // The header table is disposed once its values are copied into locals, and everything
            // after this reads only those locals.
            if (loadMainDataTable1 != null) { loadMainDataTable1.Dispose(); }

            //删除临时表数据
            TWBusinRule ReportBaseRule1 = new TWBusinRule(LoginSQLConnStr);
            // This runs once, before any page is inserted, keyed by community and login user.
            // Those are the same keys InsertReportReceipt uses in the loop, so this call has to
            // stay ahead of the loop.
            ReportBaseRule1.Report_Receipt_Base_DeleteMain
                             (intCommID,
                              LoginUserCode);

            // LoadDataTable1 starts with CreDataTableTemp's layout and is handed to CombRows by
            // ref. Its row count after that call sets the page count.
            DataTable LoadDataTable1 = CreDataTableTemp();
            //费用明细数据集
            string WhereSql1 = " and CommID = " + intCommID.ToString() + " and ReceID = " +
                longReceID.ToString() + "  ";
            // The detail rows are filtered by community, receipt ID and the receipt type converted
            // to an integer.
            DataTable LoadDataTable2 = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                                      (intCommID, longReceID, AppGlobal.StrToInt(strReceiptType));

            //合并单元格
            decimal DebitAmount = 0;

            decimal decGrantAmount = 0;
            decimal TotalAmount = 0;
            decimal decLateFeeAmount = 0;
            decimal PaidAmount = 0;
            decimal ThisPerSurplus = 0;      //本次结转
            decimal OffsetPrecAmount = 0;    //冲抵金额

            //合并费用明细行
            StringBuilder statStr7 = new StringBuilder("");
            // This is a line template with $Name$ placeholders for the start and end readings,
            // dosage, price, late fee and fee period. CombRows receives it together with statStr8
            // and the merge flag strIsComb.
            statStr7.Append("起数:$StartDegree$");
            statStr7.Append(";止数:$EndDegree$");
            statStr7.Append(";用量:$Dosage$");
            statStr7.Append(";单价:$Price$");
            statStr7.Append(";滞纳金:$LateFeeAmount$");
            statStr7.Append(";费用期间：$FeesStateDate$至$FeesEndDate$");

            //合并费用明细行
            StringBuilder statStr8 = new StringBuilder("");
            // This second template carries only the fee period and the late fee.
            statStr8.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
            statStr8.Append(";滞纳金:$LateFeeAmount$");

            // CombRows fills the working table. Through ref it also sets the debit, total, grant
            // and late-fee amounts, from which the page loop derives CountMoney and SummMoney.
            CombRows(LoadDataTable2, strIsComb, LoginCommID,
                statStr7.ToString(), statStr8.ToString(), ref LoadDataTable1,
                ref DebitAmount, ref TotalAmount, ref decGrantAmount, ref decLateFeeAmount, LoginSQLConnStr);

            // OppName stays empty and is passed to GetPageRow as it is.
            string OppName = "";

            // PaidAmount comes from LoadPreAmount and is subtracted from the prepaid amount in the
            // loop to give OffsetPrecAmount.
            PaidAmount = LoadPreAmount(intCommID, longReceID, LoginSQLConnStr);

            //收款方式
            string ChargeModeName = LoadChargeMode(longReceID, LoginSQLConnStr);
            // A non-empty payment mode from LoadChargeMode replaces the mode read from the header
            // row. An empty result keeps the row's value.
            if (ChargeModeName != "")
            {
                ChargeMode = ChargeModeName;
            }

            //循环往临时表中插入数据
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes); //补打

            string PrintTimesString = "";
            int intBillType = 1;
            // Only a receipt whose print count is above 1 looks up its print history, so a first
            // print passes an empty PrintTimesString.
            if (intPrintTimes > 1)
            {
                PrintTimesString = GetPrintHis(longReceID, intCommID, BillsSign,
                               intPrintTimes, intBillType, LoginSQLConnStr);
            }

            //总页数
            int PageCnt = 0;
            // Each page holds five detail rows, and the page count is a ceiling division. For 12
            // rows, 12 % 5 = 2, so 12 / 5 + 1 = 3 pages. For 10 rows it is 2 pages. For 0 rows it
            // is 0 pages, so the loop never runs and no page is inserted.
            int iMod = 5;
            int i5 = LoadDataTable1.Rows.Count % iMod;
            if (i5 == 0)
            {
                PageCnt = LoadDataTable1.Rows.Count / iMod;
            }
            else
            {
                PageCnt = LoadDataTable1.Rows.Count / iMod + 1;
            }

            // This is the page header template. Its $...$ placeholders are left for GetPageRow,
            // while RoomSign is inserted directly after SecurityElement.Escape, which replaces the
            // XML special characters.
            StringBuilder statStr = new StringBuilder("");
            statStr.Append("<head>$RepHead$</head>");
            statStr.Append("<nian>$Year$</nian>");
            statStr.Append("<yue>$Month$</yue>");
            statStr.Append("<ri>$Day$</ri>");
            statStr.Append("<yqr>　$CustName$ " + System.Security.SecurityElement.Escape(RoomSign) + "</yqr>");
            statStr.Append("<xqm>　$CommName$ </xqm>");
            // A single page shows only the bill number, and a receipt of several pages adds the
            // $Page$/$Multiples$ placeholders after it.
            if (PageCnt == 1)
                statStr.Append("<pjh>No.$BillsSign$</pjh>");
            else
                statStr.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                

            // RowArray and RowColumn are index-aligned: fy pairs with CostName, zy with Summary
            // and je with TotalAmount. Both arrays must keep the same length and order.
            string[] RowArray = new string[3];
            RowArray[0] = "fy";
            RowArray[1] = "zy";
            RowArray[2] = "je";

            string[] RowColumn = new string[3];
            RowColumn[0] = "CostName";
            RowColumn[1] = "Summary";
            RowColumn[2] = "TotalAmount";

            //合计行
            StringBuilder statStr5 = new StringBuilder("");
            //国内打印
            statStr5.Append("<dxss>$PaidAmount$</dxss>");

            //国际打印(百 十 万 千 百 十 元 角 分)
            statStr5.Append("<xxss>$PaidAmount$</xxss>");

            //备注
            string BzStr = "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // A receipt with IsDelete equal to 1 gets a void marker right after the payment mode
            // in the remark.
            if (isDelete == 1)
                BzStr += "(作废)";
            // The memo is inserted as literal text rather than as a placeholder, so it is escaped
            // like RoomSign.
            BzStr = BzStr + ";备注：" + System.Security.SecurityElement.Escape(ReceMemo);

            // The remark keeps its $...$ placeholders inside the bz tag for GetPageRow to fill.
            statStr5.Append("<bz>" + BzStr + "</bz>");
            // This saves the footer length before any digit tags, and each page cuts the builder
            // back to it.
            int statStr5Len = statStr5.Length;

            //备注
            StringBuilder statStr6 = new StringBuilder("");
            // The collector name placeholder is the same for every page.
            statStr6.Append("<skr>$UserName$</skr>");

            StringBuilder statStr1 = new StringBuilder("");
            //逐页打印
            for (int a = 0; a < PageCnt; a++)
            {
                // curRow1 and curRows3 are new for each page and filled by GetPageRow by ref
                // before the insert.
                StringBuilder curRow1 = new StringBuilder("");

                //手写
                StringBuilder curRows3 = new StringBuilder("");

                //合计
                decimal CountMoney = TotalAmount + decGrantAmount + decPerSurplus;
                //金额合计
                decimal SummMoney = DebitAmount +　decGrantAmount;
                // Cutting back to the saved length drops the digit tags appended for the previous
                // page. Without it, later pages would carry two or more sets of dxf to dxbw tags.
                statStr5.Length = statStr5Len;
                // Example: a PrecAmount of 500 and a PaidAmount of 300 give an OffsetPrecAmount of
                // 200.
                OffsetPrecAmount = decPrecAmount - PaidAmount;
                // Example: a SurplusAmount of 150 and a PerSurplus of 100 give a ThisPerSurplus of
                // 50.
                ThisPerSurplus = decSurplusAmount - decPerSurplus;

                //格式化字符串
                string srtAmountLowerString = AppGlobal.GetNumCHN(CountMoney.ToString());
                // A zero character is put in front of GetNumCHN's result before it is split into
                // single characters. When the result has fewer than nine characters, the tag just
                // above its first character receives that zero.
                srtAmountLowerString = "零" + srtAmountLowerString;
                char[] CharSrtAmountArray = srtAmountLowerString.ToCharArray();

                // The tag names run from the lowest position to the highest. The loops below pair
                // the last character with dxf, the one before it with dxj, and so on.
                string[] strCNNumArray = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };

                if (PageCnt == 1)
                {
                    // This walks the characters from the end, and the second condition stops after
                    // nine tags, so extra leading characters are dropped. For five characters c0
                    // to c4, c4 goes to dxf, c3 to dxj, c2 to dxy, c1 to dxs and c0 to dxb, and
                    // dxq to dxbw are not written.
                    for (int cnt = CharSrtAmountArray.Length - 1; cnt >= 0 && CharSrtAmountArray.Length - 1 - cnt < strCNNumArray.Length; cnt--)
                    {
                        statStr5.Append("<" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt] + ">"
                                             + CharSrtAmountArray[cnt].ToString()
                                             + "</" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt]
                                             + ">");
                    }
                }
                else
                {
                    // On a receipt with several pages, only the last page gets the amount
                    // characters.
                    if ((a + 1) == PageCnt)
                    {
                        for (int cnt = CharSrtAmountArray.Length - 1; cnt >= 0 && CharSrtAmountArray.Length - 1 - cnt < strCNNumArray.Length; cnt--)
                        {
                            statStr5.Append("<" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt] + ">"
                                                 + CharSrtAmountArray[cnt].ToString()
                                                 + "</" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt]
                                                 + ">");
                        }
                    }
                    else
                    {
                        // Earlier pages still carry every digit tag, but each one is empty.
                        statStr5.Append("<dxf></dxf>");
                        statStr5.Append("<dxj></dxj>");
                        statStr5.Append("<dxy></dxy>");
                        statStr5.Append("<dxs></dxs>");
                        statStr5.Append("<dxb></dxb>");
                        statStr5.Append("<dxq></dxq>");
                        statStr5.Append("<dxw></dxw>");
                        statStr5.Append("<dxsw></dxsw>");
                        statStr5.Append("<dxbw></dxbw>");
                    }
                }

                // GetPageRow receives the page index a, the page count and iMod along with every
                // header value, the three templates as strings and the paired tag and column
                // arrays. It writes this page's output into curRow1 and curRows3.
                GetPageRow(LoadDataTable1, PageCnt, a, iMod, ref curRow1, ref curRows3, OppName, CommName, CustName, RoomSign, BillsDate, BillsSign,
                              SummMoney, CountMoney, decLateFeeAmount, decPrecAmount, PaidAmount,
                              OffsetPrecAmount, ThisPerSurplus, decPerSurplus, decSurplusAmount, ChargeMode, strBillBankName, strBankAccount, ReceMemo, UserName,
                              RenderCustName, strReferReason, AuditUserName, PrintTimesString, intPrintTimes, isDelete, intCommID,
                              statStr.ToString(), statStr5.ToString(), statStr6.ToString(), RowArray, RowColumn, true);
                // One insert per page, keyed by community, bill date, customer, room, login user
                // and bill sign, stores the two strings built for that page.
                InsertReportReceipt(intCommID,
                    BillsDate, CustID, RoomID, LoginUserCode, BillsSign, curRow1.ToString(), curRows3.ToString(), LoginSQLConnStr);

            }
        }


        /// <summary>
        /// Same flow as CreReceiptPrintJWL, but for a different layout. The date goes in a
        /// single nyr tag, there is no bill-number tag and no dxss tag, the line template leaves
        /// out the fee period, the memo is not added to the remark, and each page adds not-print
        /// cell commands.
        /// </summary>
        public void CreReceiptPrintJWL2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode,
            string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // This has the same early return as the first layout, so an empty or "0" ID touches
            // nothing.
            if ((strReceID == "") || (strReceID == "0"))
                return;

            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            long longReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            //数据集
            DataTable loadMainDataTable1 = null;
            // The same type dispatch applies: "1" reads fees receipts, "3" reads advance-fees
            // receipts, and other values leave the header blank.
            if (strReceiptType == "1")
            {
                TWBusinRule FeesReceRule = new TWBusinRule(LoginSQLConnStr);
                TbHSPRFeesReceipts FeesReceipts = new TbHSPRFeesReceipts();
                FeesReceipts.ReceID = longReceID;
                loadMainDataTable1 = FeesReceRule.HSPR_FeesReceipts_Base_Filter
                                     (ref FeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TWBusinRule AccountRecRule = new TWBusinRule(LoginSQLConnStr);
                TbHSPRAdvanceFeesReceipts AdvReceipts = new TbHSPRAdvanceFeesReceipts();
                AdvReceipts.ReceID = longReceID;
                loadMainDataTable1 = AccountRecRule.HSPR_AdvanceFeesReceipts_Base_Filter
                                     (ref AdvReceipts);
            }

            //定义收据类的成员
            string ReceMemo = "";    //原因说明
            string BillsSign = "";   //单据编号
            string CustID = "";      //客户内码
            string RoomID = "";      //房间内码
            string ChargeMode = "";  //收款方式
            string UserCode = "";    //收费员
            string UserName = "";    //收费员名称
            string BillsDate = "";   //日期（收款时间）
            string strPrintTimes = "";//打印次数
            string CustName = "";    //客户名称
            string RoomSign = "";    //房间编号（房号）
            string AuditUserName = "";//审核人名称
            decimal decPerSurplus = 0;    //上期结转
            string RenderCustName = "";
            decimal decSurplusAmount = 0; //结转余额
            long UseRepID = 0;
            decimal decPrecAmount = 0;
            int isDelete = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";

            string BillsDateString = "";
            // As in the first layout, only row 0 is read, and a null or empty result leaves the
            // defaults in place.
            if (loadMainDataTable1 != null && loadMainDataTable1.Rows.Count > 0)
            {
                DataRow myRow1 = loadMainDataTable1.Rows[0];

                ReceMemo = myRow1["ReceMemo"].ToString();
                BillsSign = myRow1["BillsSign"].ToString();
                CustID = myRow1["CustID"].ToString();
                RoomID = myRow1["RoomID"].ToString();
                ChargeMode = myRow1["ChargeMode"].ToString();
                UserCode = myRow1["UserCode"].ToString();
                UserName = myRow1["UserName"].ToString();
                BillsDate = myRow1["BillsDate"].ToString();
                strPrintTimes = myRow1["PrintTimes"].ToString();
                CustName = myRow1["CustName"].ToString();
                RoomSign = myRow1["RoomSign"].ToString();
                AuditUserName = myRow1["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(myRow1["PerSurplus"].ToString());
                RenderCustName = myRow1["RenderCustName"].ToString();
                // The payer falls back to the customer name when none is given.
                if (RenderCustName == "")
                    RenderCustName = CustName;
                decSurplusAmount = AppGlobal.StrToDec(myRow1["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(myRow1["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(myRow1["PrecAmount"].ToString());
                isDelete = AppGlobal.StrToInt(myRow1["IsDelete"].ToString());
                strBillBankName = myRow1["BillBankName"].ToString();
                strBankAccount = myRow1["BankAccount"].ToString();
                strReferReason = myRow1["ReferReason"].ToString();

                BillsDateString = AppGlobal.StrToDate(myRow1["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // The login user stands in when the receipt has no collector code.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            if (loadMainDataTable1 != null) { loadMainDataTable1.Dispose(); }

            //删除临时表数据
            TWBusinRule ReportBaseRule1 = new TWBusinRule(LoginSQLConnStr);
            // There is one delete per call, ahead of every insert in the page loop, keyed by the
            // same community and login user.
            ReportBaseRule1.Report_Receipt_Base_DeleteMain
                             (intCommID,
                              LoginUserCode);

            // The working table's row count after CombRows sets the page count below.
            DataTable LoadDataTable1 = CreDataTableTemp();
            //费用明细数据集
            string WhereSql1 = " and CommID = " + intCommID.ToString() + " and ReceID = " +
                longReceID.ToString() + "  ";
            DataTable LoadDataTable2 = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                                      (intCommID, longReceID, AppGlobal.StrToInt(strReceiptType));

            //合并单元格
            decimal DebitAmount = 0;

            decimal decGrantAmount = 0;
            decimal TotalAmount = 0;
            decimal decLateFeeAmount = 0;
            decimal PaidAmount = 0;
            decimal ThisPerSurplus = 0;      //本次结转
            decimal OffsetPrecAmount = 0;    //冲抵金额

            //合并费用明细行
            StringBuilder statStr7 = new StringBuilder("");
            // Unlike the first layout, this template has no fee period, so merged lines carry
            // readings, dosage, price and late fee only. statStr8 still includes the period.
            statStr7.Append("起数:$StartDegree$");
            statStr7.Append(";止数:$EndDegree$");
            statStr7.Append(";用量:$Dosage$");
            statStr7.Append(";单价:$Price$");
            statStr7.Append(";滞纳金:$LateFeeAmount$");

            //合并费用明细行
            StringBuilder statStr8 = new StringBuilder("");
            statStr8.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
            statStr8.Append(";滞纳金:$LateFeeAmount$");

            // CombRows sets the four amounts by ref, and the loop combines them into CountMoney
            // and SummMoney.
            CombRows(LoadDataTable2, strIsComb, LoginCommID,
                statStr7.ToString(), statStr8.ToString(), ref LoadDataTable1,
                ref DebitAmount, ref TotalAmount, ref decGrantAmount, ref decLateFeeAmount, LoginSQLConnStr);

            string OppName = "";

            PaidAmount = LoadPreAmount(intCommID, longReceID, LoginSQLConnStr);

            //收款方式
            string ChargeModeName = LoadChargeMode(longReceID, LoginSQLConnStr);
            // A non-empty mode from LoadChargeMode overrides the header row's value.
            if (ChargeModeName != "")
            {
                ChargeMode = ChargeModeName;
            }

            //循环往临时表中插入数据
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes); //补打

            string PrintTimesString = "";
            int intBillType = 1;
            // Print history is fetched only when the print count is above 1.
            if (intPrintTimes > 1)
            {
                PrintTimesString = GetPrintHis(longReceID, intCommID, BillsSign,
                               intPrintTimes, intBillType, LoginSQLConnStr);
            }

            //总页数
            int PageCnt = 0;
            // The same five rows per page apply: 7 rows give 7 % 5 = 2, so 7 / 5 + 1 = 2 pages.
            int iMod = 5;
            int i5 = LoadDataTable1.Rows.Count % iMod;
            if (i5 == 0)
            {
                PageCnt = LoadDataTable1.Rows.Count / iMod;
            }
            else
            {
                PageCnt = LoadDataTable1.Rows.Count / iMod + 1;
            }

            // This header has no xqm tag for the community name, although CommName is still passed
            // to GetPageRow.
            StringBuilder statStr = new StringBuilder("");
            statStr.Append("<head>$RepHead$</head>");
            statStr.Append("<nyr> $Year$  $Month$  $Day$ 　</nyr>");
            // RoomSign is escaped and written in directly, while the customer name stays a
            // placeholder.
            statStr.Append("<yqr>　$CustName$　　　　" + System.Security.SecurityElement.Escape(RoomSign) + "</yqr>");


            // The tag and column arrays are index-aligned exactly as in the first layout.
            string[] RowArray = new string[3];
            RowArray[0] = "fy";
            RowArray[1] = "zy";
            RowArray[2] = "je";

            string[] RowColumn = new string[3];
            RowColumn[0] = "CostName";
            RowColumn[1] = "Summary";
            RowColumn[2] = "TotalAmount";

            //合计行
            StringBuilder statStr5 = new StringBuilder("");

            //国际打印(百 十 万 千 百 十 元 角 分)
            statStr5.Append("<xxss>$PaidAmount$</xxss>");

            //备注
            string BzStr = "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // The void marker is added as before, but in this layout no memo follows it.
            if (isDelete == 1)
                BzStr += "(作废)";

            statStr5.Append("<bz>" + BzStr + "</bz>");
            // The saved footer length is restored at the start of each page.
            int statStr5Len = statStr5.Length;

            //备注
            StringBuilder statStr6 = new StringBuilder("");
            statStr6.Append("<skr>$UserName$</skr>");

            StringBuilder statStr1 = new StringBuilder("");
            //逐页打印
            for (int a = 0; a < PageCnt; a++)
            {
                StringBuilder curRow1 = new StringBuilder("");

                //手写
                StringBuilder curRows3 = new StringBuilder("");


                //合计
                decimal CountMoney = TotalAmount + decGrantAmount + decPerSurplus;
                //金额合计
                decimal SummMoney = DebitAmount + decGrantAmount;
                // Restoring the length keeps only the current page's digit tags in the footer.
                statStr5.Length = statStr5Len;
                // The same arithmetic as the first layout applies, for example 500 - 300 = 200
                // offset and 150 - 100 = 50 carried over.
                OffsetPrecAmount = decPrecAmount - PaidAmount;
                ThisPerSurplus = decSurplusAmount - decPerSurplus;

                //格式化字符串
                string srtAmountLowerString = AppGlobal.GetNumCHN(CountMoney.ToString());
                // The leading zero character is added here before the characters are mapped onto
                // the nine digit tags.
                srtAmountLowerString = "零" + srtAmountLowerString;
                char[] CharSrtAmountArray = srtAmountLowerString.ToCharArray();

                string[] strCNNumArray = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };

                if (PageCnt == 1)
                {
                    // Characters are read from the end, with at most nine placed, lowest position
                    // first.
                    for (int cnt = CharSrtAmountArray.Length - 1; cnt >= 0 && CharSrtAmountArray.Length - 1 - cnt < strCNNumArray.Length; cnt--)
                    {
                        statStr5.Append("<" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt] + ">"
                                             + CharSrtAmountArray[cnt].ToString()
                                             + "</" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt]
                                             + ">");
                    }
                }
                else
                {
                    // Only the last of several pages gets the amount characters.
                    if ((a + 1) == PageCnt)
                    {
                        for (int cnt = CharSrtAmountArray.Length - 1; cnt >= 0 && CharSrtAmountArray.Length - 1 - cnt < strCNNumArray.Length; cnt--)
                        {
                            statStr5.Append("<" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt] + ">"
                                                 + CharSrtAmountArray[cnt].ToString()
                                                 + "</" + strCNNumArray[CharSrtAmountArray.Length - 1 - cnt]
                                                 + ">");
                        }
                    }
                    else
                    {
                        // Non-final pages keep all nine digit tags, but empty.
                        statStr5.Append("<dxf></dxf>");
                        statStr5.Append("<dxj></dxj>");
                        statStr5.Append("<dxy></dxy>");
                        statStr5.Append("<dxs></dxs>");
                        statStr5.Append("<dxb></dxb>");
                        statStr5.Append("<dxq></dxq>");
                        statStr5.Append("<dxw></dxw>");
                        statStr5.Append("<dxsw></dxsw>");
                        statStr5.Append("<dxbw></dxbw>");
                    }
                }

                // The call matches the first layout's, with this layout's header and footer
                // strings.
                GetPageRow(LoadDataTable1, PageCnt, a, iMod, ref curRow1, ref curRows3, OppName, CommName, CustName, RoomSign, BillsDate, BillsSign,
                              SummMoney, CountMoney, decLateFeeAmount, decPrecAmount, PaidAmount,
                              OffsetPrecAmount, ThisPerSurplus, decPerSurplus, decSurplusAmount, ChargeMode, strBillBankName, strBankAccount, ReceMemo, UserName,
                              RenderCustName, strReferReason, AuditUserName, PrintTimesString, intPrintTimes, isDelete, intCommID,
                              statStr.ToString(), statStr5.ToString(), statStr6.ToString(), RowArray, RowColumn, true);

                // These commands are appended after GetPageRow's output in curRows3, so every page
                // carries them, including the only page of a receipt with one page. Each command
                // keeps a $RowNum$ placeholder in its row expression, and the cell numbers are
                // written as given.
                curRows3.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),19</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),19</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),2</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),12</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),16</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),25</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),4</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),10</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),12</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),14</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),16</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),18</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),20</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),22</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),24</COMMAND>");

                curRows3.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),2</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),10</COMMAND>");
                curRows3.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),22</COMMAND>");

                    // One row is inserted per page with the page's two strings, the second now
                    // ending in the commands above.
                    InsertReportReceipt(intCommID,
                    BillsDate, CustID, RoomID, LoginUserCode, BillsSign, curRow1.ToString(), curRows3.ToString(), LoginSQLConnStr);

            }
        }

        #endregion
    }
}
