/*
 * Builds the printable pages of one receipt and stores each page through InsertReportReceipt. The
 * receipt header is read from the ordinary or advance receipt table, and its detail rows are
 * merged into a page table by CombRows, which also adds up the totals. Helper lookups then adjust
 * the prepayment amount, the amount owed before, the charge mode and the print history. The rows
 * are split into pages of four. Each page is filled from shared head and foot templates of $Name$
 * tokens and is inserted after the user's earlier report rows for the community have been handled
 * by Report_Receipt_Base_DeleteMain.
 */
using System.Text;
using System.Data;
using BusinessRule;
using System.Web;
using DBComTables.Charges;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        public void CreReceiptPrint_CQFXL(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt id returns before any database call, so nothing is deleted
            // or inserted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strReceMemo = "";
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
            string strAuditUserName = "";
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            int intIsDelete = 0;
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strRenderCustName = "";
            decimal decPerSurplus = 0;
            decimal decOriDiscountAmount = 0;
            decimal decolAmount = 0;
            decimal decPerliDiscount = 0;
            decimal TotalCost = 0;
            decimal decPaidAmount = 0;

            // Both names are looked up once and passed unchanged to every page.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateMinutes = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int lngCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intBillType = 1;

            DataTable dtReceRe = null;
            // Receipt type "1" reads the ordinary receipt table and "3" reads the advance receipt
            // table, each keyed only by ReceID; only the first returned row is used.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts tbKey = new DBComTables.Charges.TbHSPRFeesReceipts();
                tbKey.ReceID = lngReceID;
                dtReceRe = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbKey);
            }
            else if (strReceiptType == "3")
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts tbKey = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                tbKey.ReceID = lngReceID;
                dtReceRe = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbKey);
            }

            // Only receipt types "1" and "3" load a table; any other type leaves dtReceRe null and
            // no header fields are read.
            if (dtReceRe != null && dtReceRe.Rows.Count > 0)
            {
                DataRow drReceRe = dtReceRe.Rows[0];
                strReceMemo = drReceRe["ReceMemo"].ToString();

                strBillsSign = drReceRe["BillsSign"].ToString();
                strCustID = drReceRe["CustID"].ToString();
                strRoomID = drReceRe["RoomID"].ToString();
                strChargeMode = drReceRe["ChargeMode"].ToString();
                strUserCode = drReceRe["UserCode"].ToString();
                strUserName = drReceRe["UserName"].ToString();
                strBillsDate = drReceRe["BillsDate"].ToString();
                strPrintTimes = drReceRe["PrintTimes"].ToString();
                strCustName = drReceRe["CustName"].ToString();
                strRoomSign = drReceRe["RoomSign"].ToString();
                strAuditUserName = drReceRe["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(drReceRe["PerSurplus"].ToString());
                strRenderCustName = drReceRe["RenderCustName"].ToString();
                // A blank payer name falls back to the customer name, so the payer shown is never
                // empty once a header row was read.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(drReceRe["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(drReceRe["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(drReceRe["PrecAmount"].ToString());
                // A stored PrecAmount is kept unless the old summed prepayment total is non-zero,
                // in which case that total replaces it; the lookup runs a second time to fetch it.
                if (LoadOldSumPrecAmount(lngCommID, lngReceID, LoginSQLConnStr) != 0)
                {
                    decPrecAmount = LoadOldSumPrecAmount(lngCommID, lngReceID, LoginSQLConnStr);
                }
                intIsDelete = AppGlobal.StrToInt(drReceRe["IsDelete"].ToString());
                strBillBankName = drReceRe["BillBankName"].ToString();
                strBankAccount = drReceRe["BankAccount"].ToString();
                strReferReason = drReceRe["ReferReason"].ToString();
                strBillsDateMinutes = AppGlobal.StrToDate(drReceRe["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            // When no header row was read, or its UserCode is blank, the login user's code is used
            // instead.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (dtReceRe != null) { dtReceRe.Dispose(); }

            // Runs for the community and login user before any page is built, so it happens even
            // when no detail rows come back and nothing is inserted.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(lngCommID, LoginUserCode);

            DataTable dtRep = CreDataTableTemp();
            // The receipt type is passed again as an integer, so the detail query follows the same
            // type as the header lookup.
            DataTable dtRece = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(lngCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            StringBuilder strDetailBefore = new StringBuilder("");
            StringBuilder strDetailAfter = new StringBuilder("");
            // Template for the text placed before each detail line, with meter start, end, usage
            // and unit price tokens separated by semicolons.
            strDetailBefore.Append("起数:$StartDegree$");
            strDetailBefore.Append(";止数:$EndDegree$");
            strDetailBefore.Append(";用量:$Dosage$");
            strDetailBefore.Append(";单价:$Price$");
            // Template for the text after each detail line: the fee end date token directly
            // followed by the standard amount token.
            strDetailAfter.Append("$FeesStateEndDate$");
            strDetailAfter.Append("$FeesStanAmount$");
            // CombRows fills dtRep and adds into TotalCost, decolAmount, decPerliDiscount and
            // decOriDiscountAmount through the ref parameters, so these four sums are only valid
            // after this call.
            CombRows(dtRece, strIsComb, LoginCommID, strDetailBefore.ToString(), strDetailAfter.ToString(), ref dtRep, ref TotalCost,ref decolAmount, ref decPerliDiscount, ref decOriDiscountAmount, LoginSQLConnStr);

            string strRepHead = "";
            decimal decPreOweAmount = LoadPreAmount(lngCommID, lngReceID, LoginSQLConnStr);
            string strChargeModeChange = LoadChargeMode(lngReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode overrides the one stored on the receipt
            // header.
            if (strChargeModeChange != "")
            {
                strChargeMode = strChargeModeChange;
            }
            int lngPrintCount = AppGlobal.StrToInt(strPrintTimes);
            string strHistory = "";
            // History is fetched only when the receipt has been printed more than once; the first
            // print leaves it empty.
            if (lngPrintCount > 1)
            {
                strHistory = GetPrintHis(lngReceID, lngCommID, strBillsSign, lngPrintCount, intBillType, LoginSQLConnStr);
            }

            int intPageCountA4s = 0;
            int intRowsCountA4s = 4;
            // Ceiling division by four rows per page: 9 rows gives 9 / 4 = 2, remainder 1, so 3
            // pages; 8 rows gives exactly 2; 0 rows gives 0 pages, and the loop below inserts
            // nothing.
            if (dtRep.Rows.Count % intRowsCountA4s == 0)
            {
                intPageCountA4s = dtRep.Rows.Count / intRowsCountA4s;
            }
            else
            {
                intPageCountA4s = dtRep.Rows.Count / intRowsCountA4s + 1;
            }
            StringBuilder sbReceiptA4Head = new StringBuilder("");
            sbReceiptA4Head.Append("<head>$RepHead$</head>");
            sbReceiptA4Head.Append("<year>$Year$</year>");
            sbReceiptA4Head.Append("<month>$Month$</month>");
            sbReceiptA4Head.Append("<day>$Day$</day>");
            // The four U+3000 full-width spaces separate the customer name from the room sign on
            // the payer line.
            sbReceiptA4Head.Append("<yqr>$CustName$\x3000\x3000\x3000\x3000$RoomSign$</yqr>");
            // The page suffix ($Page$/$Multiples$) is added to the bill number only when the
            // receipt spans more than one page.
            if (intPageCountA4s == 1)
            {
                sbReceiptA4Head.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                sbReceiptA4Head.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // Parallel arrays: each cell tag at an index is filled from the dtRep column at the
            // same index, so fy takes CostName, zy takes Summary and je takes TotalAmount.
            string[] cells = new string[3] { "fy", "zy", "je" };
            string[] fields = new string[3] { "CostName", "Summary", "TotalAmount" };
            StringBuilder sbReceiptA4Foot = new StringBuilder("");
            sbReceiptA4Foot.Append("<dxss>$PaidAmount$</dxss>");
            sbReceiptA4Foot.Append("<xxss>$PaidAmount$</xxss>");
            // Only the free-text memo is XML-escaped because it is inserted literally into the
            // <bz> element; the rest of the remark is fixed text and tokens.
            string strRemark = System.Security.SecurityElement.Escape(strReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // A deleted receipt gets a void marker appended to the remark, so every page shows it.
            if (intIsDelete == 1)
            {
                strRemark = strRemark + "(作废)";
            }
            sbReceiptA4Foot.Append("<bz>" + strRemark + "</bz>");
            StringBuilder sbReceiptA4Foot2 = new StringBuilder("");
            sbReceiptA4Foot2.Append("<skr>$UserName$</skr>");

            for (int d = 0; d < intPageCountA4s; d++)
            {
                StringBuilder tmpA4sRows = new StringBuilder("");
                StringBuilder tmpA4sRowValues = new StringBuilder("");
                // These amounts do not depend on d, so every page carries the same totals:
                // TotalCost 300 with discount -20 gives 280, and PrecAmount 500 with a prior owed
                // amount of 120 gives a paid amount of 380.
                decimal decent = TotalCost + decPerliDiscount;
                decimal decPayMoney = decolAmount + decPerliDiscount + decPerSurplus;
                decPaidAmount = decPrecAmount - decPreOweAmount;
                // The current-period figure is the surplus balance minus the surplus carried in;
                // for example, a balance of 50 with 30 carried in gives 20.
                decimal decPerliDiscountCurr = decSurplusAmount - decPerSurplus;
                GetPageRow(dtRep, intPageCountA4s, d, intRowsCountA4s, ref tmpA4sRows, ref tmpA4sRowValues, strRepHead,
                    strCommName, strCustName, strRoomSign, strBillsDate,
                    strBillsSign, decent, decPayMoney, decOriDiscountAmount,decPrecAmount, decPreOweAmount, decPaidAmount,
                    decPerliDiscountCurr, decPerSurplus, decSurplusAmount,
                    strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName,
                    strReferReason, strAuditUserName, strHistory, lngPrintCount, intIsDelete, lngCommID,
                    sbReceiptA4Head.ToString(), sbReceiptA4Foot.ToString(), sbReceiptA4Foot2.ToString(), cells, fields, true);

                // Each page is stored as its own report record, built from the row markup and row
                // values GetPageRow returns for that page.
                InsertReportReceipt(lngCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, tmpA4sRows.ToString(), tmpA4sRowValues.ToString(), LoginSQLConnStr);
            }
        }
    }
}
