/*
 * Builds printable receipt pages for one receipt in three layouts, one method per layout, and
 * stores each page through InsertReportReceipt. Each method reads the receipt header row from the
 * fees-receipt or advance-receipt table, depending on strReceiptType. It then clears earlier
 * report rows for the community and login user, loads the detail lines, and lets CombRows copy
 * them into a temporary table while returning advance, paid, due and waived totals. Next it builds
 * a heading, tag templates with $Name$ placeholders and balance figures, and splits the temporary
 * rows into fixed-size pages. Each page goes to GetPageRow and is then inserted; the layouts
 * differ in rows per page, heading rules and per-community header tweaks.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;

namespace ReportWebService
{
    //现用报表生成类
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //专用收据（A4）
        public void CreReceiptPrintA4h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region  常规变量赋值
            // An empty or "0" receipt ID returns before any database work, so no earlier report
            // rows are deleted and nothing is inserted.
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            // Community name and region code are looked up first because the report heading is
            // assembled from them after CombRows runs.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateFormat = "";
            // Due, waived, paid and advance start at zero and are returned by CombRows through ref
            // parameters; the other amounts come from the receipt row or the Load helpers.
            decimal decDueAmount = 0;
            decimal decWaivAmount = 0;
            decimal decPaidAmount = 0;
            decimal decLastPerSurplus = 0;
            decimal decThisPerSurplus = 0;
            decimal decLastSumPrecAmount = 0;
            decimal decThisSumPrecAmount = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decOffAmount = 0;
            decimal decAdvanceAmount = 0;
            decimal decOverAmount = 0;
            // These parsed IDs are the keys for every later query and for the inserted report
            // rows.
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;
            DataTable dttExec = null;
            // Type "1" reads the ordinary fees-receipt table and "3" the advance-payment receipt
            // table. Any other value leaves dttExec null, so header fields keep their empty or
            // zero defaults and the heading stays empty, while the detail query below still runs
            // with that type.
            if(strReceiptType == "1")
            {
                //从收费收据表中取数据
                TbHSPRFeesReceipts HSPRFeesReceipts = new TbHSPRFeesReceipts();
                HSPRFeesReceipts.ReceID = lngReceID;
                dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref HSPRFeesReceipts);
            }
            else if(strReceiptType == "3")//垫付收据
            {
                //从垫付款收据表中取数据
                TbHSPRAdvanceFeesReceipts HSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                HSPRAdvanceFeesReceipts.ReceID = lngReceID;
                dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref HSPRAdvanceFeesReceipts);
            }

            // Only the first row is read. A missing or empty result keeps the defaults rather than
            // stopping, so pages are still built from whatever detail rows exist.
            if (dttExec != null && dttExec.Rows.Count > 0)
            {
                DataRow dtrExec;
                dtrExec = dttExec.Rows[0];
                strReceMemo = dtrExec["ReceMemo"].ToString();
                strBillsSign = dtrExec["BillsSign"].ToString();
                strCustID = dtrExec["CustID"].ToString();
                strRoomID = dtrExec["RoomID"].ToString();
                strChargeMode = dtrExec["ChargeMode"].ToString();
                strUserCode = dtrExec["UserCode"].ToString();
                strUserName = dtrExec["UserName"].ToString();
                strBillsDate = dtrExec["BillsDate"].ToString();
                strPrintTimes = dtrExec["PrintTimes"].ToString();
                strCustName = dtrExec["CustName"].ToString();
                strRoomSign = dtrExec["RoomSign"].ToString();
                strAuditUserName = dtrExec["AuditUserName"].ToString();
                // PerSurplus goes into decPrecAmount, while the PrecAmount column goes into
                // decLastPerSurplus further down; the page figures depend on this mapping.
                decPrecAmount = AppGlobal.StrToDec(dtrExec["PerSurplus"].ToString());
                //增加打印业主是名称
                strRenderCustName = dtrExec["RenderCustName"].ToString();
                // An empty payer name falls back to the customer name, so the payer field is
                // filled whenever the customer name is.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                //剩余金额
                decSurplusAmount = AppGlobal.StrToDec(dtrExec["SurplusAmount"].ToString());

                lngUseRepID = AppGlobal.StrToLong(dtrExec["UseRepID"].ToString());
                decLastPerSurplus = AppGlobal.StrToDec(dtrExec["PrecAmount"].ToString());
                decOverAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);

                intIsDelete = AppGlobal.StrToInt(dtrExec["IsDelete"].ToString());
                strBillBankName = dtrExec["BillBankName"].ToString();
                strBankAccount = dtrExec["BankAccount"].ToString();
                strReferReason = dtrExec["ReferReason"].ToString();
                strBillsDateFormat = AppGlobal.StrToDate(dtrExec["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // The login user stands in when the receipt row carries no operator code.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            // The header table is released once its fields are copied into locals; nothing below
            // reads dttExec again.
            if (dttExec != null) { dttExec.Dispose(); }


            TWBusinRule TWBusinRule; 
            TWBusinRule = new TWBusinRule(LoginSQLConnStr);
            // Called once, ahead of the detail query and the per-page inserts, with the same
            // community ID and login user that InsertReportReceipt later receives.
            TWBusinRule.Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);			

            #endregion

            #region 创建临时表

            // CreDataTableTemp supplies the empty table that CombRows fills; its row count later
            // decides how many pages are produced.
            DataTable dttTemp = CreDataTableTemp();

            #endregion

            #region  取收费单明细表
            // The receipt type is passed as an integer, so one detail query serves both ordinary
            // and advance receipts.
            DataTable dttResult = TWBusinRule.HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            #endregion
            // Both builders stay empty and go to CombRows as empty strings, so nothing CombRows
            // does can come back through them.
            System.Text.StringBuilder strBeginRoomSign = new System.Text.StringBuilder("");
            System.Text.StringBuilder strEndRoomSign = new System.Text.StringBuilder("");
            // CombRows fills dttTemp from the detail rows, with strIsComb passed through, and
            // returns advance, paid, due and waived totals by reference. The page figures below
            // use only those totals and the header values.
            CombRows(dttResult, strIsComb, LoginCommID, strBeginRoomSign.ToString(), strEndRoomSign.ToString(), ref dttTemp, ref decAdvanceAmount, ref decPaidAmount, ref decDueAmount, ref decWaivAmount, LoginSQLConnStr);
            // The raw detail table is no longer needed once its rows are in dttTemp.
            dttResult.Dispose();

            string strReportHead = "";
            if(strReceiptType == "1")
            {
                // For ordinary receipts the heading depends on the first four characters of the
                // community ID. One prefix gets region code plus a fixed title, another gets only
                // the community name, and the rest get region, community and title. The ID must
                // have at least four characters or Substring throws ArgumentOutOfRangeException.
                if(LoginCommID.Substring(0, 4) == "1417")
                {
                    strReportHead = strCorpRegionCode + "专用收据";
                }
                else if(LoginCommID.Substring(0, 4) == "1219")
                {
                    strReportHead = strCommName;
                }
                else
                {
                    strReportHead = strCorpRegionCode + strCommName + "项目专用收据";
                }
                
            }
            else if(strReceiptType == "3")
            {
            // Advance receipts always use the combined region, community and title heading with
            // the advance marker, with no per-community variant.
            strReportHead = strCorpRegionCode + strCommName + "项目专用收据(垫付)";
            }
            // LoadPreAmount supplies the earlier balance; the page loop also subtracts it from
            // decLastPerSurplus to get decOffAmount.
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);

            //加载交费方式
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            // A charge mode from LoadChargeMode overrides the one stored on the receipt row; an
            // empty result keeps the stored value.
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }



            //是否是重收
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis;
            strPrintHis = "";
            int intBillType;
            // Bill type 1 is sent to GetPrintHis for both receipt types.
            intBillType = 1;
            // A print count above 1 marks a reprint, and only then is the print history queried.
            // On a first print it stays "".
            if (intPrintTimes > 1)
            {
                // Its result is passed unchanged to GetPageRow for every page.
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }

            // Four rows per page in this layout, with the page count rounded up. For example, 9
            // rows give 9 / 4 = 2 with remainder 1, so 3 pages, while 8 rows give exactly 2. With
            // no rows the count is 0, the loop never runs and nothing is inserted, though the
            // delete above has already run.
            int intAllPageNum = 0;
            int intInfoNum = 4;
            if (dttTemp.Rows.Count % intInfoNum == 0) { intAllPageNum = dttTemp.Rows.Count / intInfoNum; }
            else { intAllPageNum = dttTemp.Rows.Count / intInfoNum + 1; }

            #region 模版定义
            System.Text.StringBuilder sbdModalHead;
            sbdModalHead = new System.Text.StringBuilder("");
            // Each header element wraps a $Name$ placeholder, and the finished string is handed to
            // GetPageRow for every page.
            sbdModalHead.Append("<head>$RepHead$</head>");
            // When the community ID begins with the listed digits, the room sign follows the
            // customer name in brackets; otherwise the name stands alone. intCommID.ToString()
            // needs at least four digits or Substring throws.
            if (intCommID.ToString().Substring(0, 4) == "1550")
            {
                sbdModalHead.Append("<yqr>客户名称:$CustName$($RoomSign$)</yqr>");
            }
            else
            {
                sbdModalHead.Append("<yqr>客户名称:$CustName$</yqr>");
            }
            sbdModalHead.Append("<skrq>$F_BillsDate$</skrq>");
            // A single page shows the bare receipt number. With several pages, $Page$/$Multiples$
            // placeholders follow the number.
            if (intAllPageNum == 1)
            {
                sbdModalHead.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                sbdModalHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // Both arrays hold ten entries in matching order and are passed to GetPageRow
            // together, so a change to one needs the same change at the same position in the
            // other.
            string[] strCellFields = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] strColumnFields = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

            System.Text.StringBuilder sbdModalFooter1;
            sbdModalFooter1 = new System.Text.StringBuilder("");
            // Due, waived and paid totals each appear in two elements that share one placeholder;
            // balance figures, charge mode and bank details follow.
            sbdModalFooter1.Append("<dxys>$SumDueAmount$</dxys>");
            sbdModalFooter1.Append("<xxys>$SumDueAmount$</xxys>");
            sbdModalFooter1.Append("<dxcx>$SumWaivAmount$</dxcx>");
            sbdModalFooter1.Append("<xxcx>$SumWaivAmount$</xxcx>");
            sbdModalFooter1.Append("<dxss>$PaidAmount$</dxss>");
            sbdModalFooter1.Append("<xxss>$PaidAmount$</xxss>");

            sbdModalFooter1.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            sbdModalFooter1.Append("<bccd>$OffsetPrecAmount$</bccd>");
            sbdModalFooter1.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            sbdModalFooter1.Append("<scjzye>$LastPerSurplus$</scjzye>");
            sbdModalFooter1.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            sbdModalFooter1.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            sbdModalFooter1.Append("<skfs>$ChargeMode$</skfs>");
            sbdModalFooter1.Append("<fkyh>$BankName$</fkyh>");
            sbdModalFooter1.Append("<zh>$BankAccount$</zh>");

            System.Text.StringBuilder sbdModalFooter2;
            sbdModalFooter2 = new System.Text.StringBuilder("");
            // The second footer carries the memo, cashier, labelled collection time and payer
            // name.
            sbdModalFooter2.Append("<zbz>$ReceMemo$</zbz>");
            sbdModalFooter2.Append("<skr>$UserName$</skr>");
            sbdModalFooter2.Append("<sksj>收款时间:$BillsDate$</sksj>");
            sbdModalFooter2.Append("<jkr2>$RenderCustName$</jkr2>");
            #endregion

            // Each page gets fresh customer and fee builders, so no text carries over from the
            // previous page.
            for (int i = 0; i < intAllPageNum; i++)
            {
                System.Text.StringBuilder sbdReceCustRows = new System.Text.StringBuilder("");
                System.Text.StringBuilder sbdReceFeeRows = new System.Text.StringBuilder("");
                // These four figures are recomputed on each pass from values that never change
                // inside the loop, so every page carries the same numbers. Example: advance 20 and
                // due 100 give 120; paid 80, due 100 and PerSurplus 5 give 185. PrecAmount 50 less
                // LoadPreAmount 30 gives an offset of 20, and surplus 40 less PerSurplus 5 gives
                // 35.
                decOverAmount = decAdvanceAmount + decDueAmount;
                decThisSumPrecAmount = decPaidAmount + decDueAmount + decPrecAmount;
                decOffAmount = decLastPerSurplus - decLastSumPrecAmount;
                decThisPerSurplus = decSurplusAmount - decPrecAmount;
                // GetPageRow receives i, the page count and rows per page to place this page, plus
                // every heading, header, footer and balance value. It writes the page into the two
                // builders by reference.
                GetPageRow(dttTemp, intAllPageNum, i, intInfoNum, ref sbdReceCustRows, ref sbdReceFeeRows, strReportHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decOverAmount, decThisSumPrecAmount, decWaivAmount, decLastPerSurplus, decLastSumPrecAmount, decOffAmount, decThisPerSurplus, decPrecAmount, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, strPrintHis, intPrintTimes, intIsDelete, intCommID, sbdModalHead.ToString(), sbdModalFooter1.ToString(), sbdModalFooter2.ToString(), strCellFields, strColumnFields, true);

                // On a multi-page receipt, every page except the last gets three SetRowHeight
                // commands setting rows 9, 10 and 11, offset by 18 times $RowNum$, to height 0.
                // With 3 pages, pages 1 and 2 get them and page 3 does not; a single-page receipt
                // never does.
                if (intAllPageNum > 1)
                {
                    if (i + 1 < intAllPageNum)
                    {
                        sbdReceFeeRows.Append("<COMMAND>SetRowHeight (9+(18* $RowNum$)),0</COMMAND>");
                        sbdReceFeeRows.Append("<COMMAND>SetRowHeight (10+(18* $RowNum$)),0</COMMAND>");
                        sbdReceFeeRows.Append("<COMMAND>SetRowHeight (11+(18* $RowNum$)),0</COMMAND>");
                    }
                }

                // Each page is stored as its own report row, keyed by community, login user and
                // receipt number, with customer and fee text kept separate.
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbdReceCustRows.ToString(), sbdReceFeeRows.ToString(), LoginSQLConnStr);
            }
        }

        //专用收据（A5）
        public void CreReceiptPrintA5h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //*************************  常规变量赋值  **************************
            if (strReceID == "" || strReceID == "0")
            {
                // Same early exit as the A4 layout, so nothing is deleted or inserted for an empty
                // or "0" ID.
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
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateFormat = "";
            decimal decDueAmount = 0;
            decimal decWaivAmount = 0;
            decimal decPaidAmount = 0;
            decimal decLastPerSurplus = 0;
            decimal decThisPerSurplus = 0;
            decimal decLastSumPrecAmount = 0;
            decimal decThisSumPrecAmount = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decOffAmount = 0;
            decimal decAdvanceAmount = 0;
            decimal decOverAmount = 0;
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;

            // The header is read exactly as in the A4 layout; receipt types other than "1" and "3"
            // leave dttExec null and the defaults in place.
            DataTable dttExec = null;
            //从收费收据表中取数据
            if(strReceiptType == "1")
            {
                TbHSPRFeesReceipts HSPRFeesReceipts = new TbHSPRFeesReceipts();
                HSPRFeesReceipts.ReceID = lngReceID;
                dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref HSPRFeesReceipts);
            }
            else if(strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts HSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                HSPRAdvanceFeesReceipts.ReceID = lngReceID;
                dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref HSPRAdvanceFeesReceipts);
            }
            

            if (dttExec != null && dttExec.Rows.Count > 0)
            {
                DataRow dtrExec;
                dtrExec = dttExec.Rows[0];
                strReceMemo = dtrExec["ReceMemo"].ToString();
                strBillsSign = dtrExec["BillsSign"].ToString();
                strCustID = dtrExec["CustID"].ToString();
                strRoomID = dtrExec["RoomID"].ToString();
                strChargeMode = dtrExec["ChargeMode"].ToString();
                strUserCode = dtrExec["UserCode"].ToString();
                strUserName = dtrExec["UserName"].ToString();
                strBillsDate = dtrExec["BillsDate"].ToString();
                strPrintTimes = dtrExec["PrintTimes"].ToString();
                strCustName = dtrExec["CustName"].ToString();
                strRoomSign = dtrExec["RoomSign"].ToString();
                strAuditUserName = dtrExec["AuditUserName"].ToString();
                // As in the A4 layout, PerSurplus feeds decPrecAmount and PrecAmount feeds
                // decLastPerSurplus; the page figures rely on that pairing.
                decPrecAmount = AppGlobal.StrToDec(dtrExec["PerSurplus"].ToString());
                //增加打印业主是名称
                strRenderCustName = dtrExec["RenderCustName"].ToString();
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                //剩余金额
                decSurplusAmount = AppGlobal.StrToDec(dtrExec["SurplusAmount"].ToString());

                lngUseRepID = AppGlobal.StrToLong(dtrExec["UseRepID"].ToString());
                decLastPerSurplus = AppGlobal.StrToDec(dtrExec["PrecAmount"].ToString());
                decOverAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);

                intIsDelete = AppGlobal.StrToInt(dtrExec["IsDelete"].ToString());
                strBillBankName = dtrExec["BillBankName"].ToString();
                strBankAccount = dtrExec["BankAccount"].ToString();
                strReferReason = dtrExec["ReferReason"].ToString();
                strBillsDateFormat = AppGlobal.StrToDate(dtrExec["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            if (dttExec != null) { dttExec.Dispose(); }


            TWBusinRule TWBusinRule;
            TWBusinRule = new TWBusinRule(LoginSQLConnStr);
            // Called once before the page loop, with the same community and login user as each
            // insert.
            TWBusinRule.Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //创建临时表
            DataTable dttTemp = CreDataTableTemp();
            DataTable dttResult = TWBusinRule.HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            System.Text.StringBuilder strBeginRoomSign, strEndRoomSign;
            strBeginRoomSign = new System.Text.StringBuilder("");
            strEndRoomSign = new System.Text.StringBuilder("");
            // The advance, paid, due and waived totals used by the page loop come back from
            // CombRows through these ref parameters.
            CombRows(dttResult, strIsComb, LoginCommID, strBeginRoomSign.ToString(), strEndRoomSign.ToString(), ref dttTemp, ref decAdvanceAmount, ref decPaidAmount, ref decDueAmount, ref decWaivAmount, LoginSQLConnStr);

            dttResult.Dispose();

            string strReportHead = "";
            if(strReceiptType == "1")
            {
                // The ordinary-receipt heading varies by the first four digits of the community
                // ID. One prefix puts a dash between region and community, another drops the
                // region, and the rest join region, community and title.
                if (intCommID.ToString().Substring(0, 4) == "1795")
                {
                    strReportHead = strCorpRegionCode + "——" + strCommName + "项目专用收据";
                }
                else if(intCommID.ToString().Substring(0,4)=="1429")//不显示总公司
                {
                    strReportHead = strCommName + "项目专用收据";
                }
                else
                {
                    strReportHead = strCorpRegionCode + strCommName + "项目专用收据";
                }
            }
            else if(strReceiptType == "3")
            {
                strReportHead = strCorpRegionCode + strCommName + "项目专用收据(垫付)";
            }
            // The earlier balance here is later subtracted from decLastPerSurplus to get the
            // offset figure.
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);

            //加载交费方式
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }

            //获取重打时的其他收费项的合计金额
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis;
            strPrintHis = "";
            int intBillType;
            intBillType = 1;
            // A first print passes an empty history string to GetPageRow; bill type stays 1 for
            // both receipt types.
            if (intPrintTimes > 1)//是重打的话
            {
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }

            int intAllPageNum = 0;
            // Five rows per page: 12 rows give 12 / 5 = 2 with remainder 2, so 3 pages; 10 rows
            // give 2 pages; 0 rows give no pages and no inserts.
            int intInfoNum = 5;
            if (dttTemp.Rows.Count % intInfoNum == 0) { intAllPageNum = dttTemp.Rows.Count / intInfoNum; }
            else { intAllPageNum = dttTemp.Rows.Count / intInfoNum + 1; }

            System.Text.StringBuilder sbdModalHead;
            sbdModalHead = new System.Text.StringBuilder("");
            sbdModalHead.Append("<head>$RepHead$</head>");
            // For one exactly matched community name, a second head element with a fixed title is
            // appended after the $RepHead$ one, so the template then holds two head elements.
            if (strCommName == "朗御小区")
            {
                sbdModalHead.Append("<head>示例物业服务有限公司示范项目专用收据</head>");
            }
            // The else has no braces and covers only the next Append, so exactly one customer line
            // is added. The listed prefix gets the room sign with the name in brackets; others get
            // room sign and name separated by a space.
            if(intCommID.ToString().Substring(0,4)=="1307")
            {
                sbdModalHead.Append("<yqr>客户名称:$RoomSign$($CustName$)</yqr>");

            }else
            sbdModalHead.Append("<yqr>客户名称:$RoomSign$ $CustName$</yqr>");
            
            sbdModalHead.Append("<skrq>$F_BillsDate$</skrq>");
            // For the listed prefix the receipt number has no "No." label; both branches add page
            // markers only on multi-page receipts.
            if(intCommID.ToString().Substring(0,4)=="1380")
            {
                if (intAllPageNum == 1)
                {
                    sbdModalHead.Append("<pjh>$BillsSign$</pjh>");
                }
                else
                {
                    sbdModalHead.Append("<pjh>$BillsSign$($Page$/$Multiples$)</pjh>");
                }
            }
        else
            {
                if (intAllPageNum == 1)
                {
                    sbdModalHead.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else
                {
                    sbdModalHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }

            }

            string[] strCellFields = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] strColumnFields = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };


            System.Text.StringBuilder sbdModalFooter1;
            sbdModalFooter1 = new System.Text.StringBuilder("");
            sbdModalFooter1.Append("<dxys>$SumDueAmount$</dxys>");
            sbdModalFooter1.Append("<xxys>$SumDueAmount$</xxys>");
            sbdModalFooter1.Append("<dxcx>$SumWaivAmount$</dxcx>");
            sbdModalFooter1.Append("<xxcx>$SumWaivAmount$</xxcx>");
            sbdModalFooter1.Append("<dxss>$PaidAmount$</dxss>");
            sbdModalFooter1.Append("<xxss>$PaidAmount$</xxss>");

            sbdModalFooter1.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            sbdModalFooter1.Append("<bccd>$OffsetPrecAmount$</bccd>");
            sbdModalFooter1.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            sbdModalFooter1.Append("<scjzye>$LastPerSurplus$</scjzye>");
            sbdModalFooter1.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            sbdModalFooter1.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            sbdModalFooter1.Append("<skfs>$ChargeMode$</skfs>");
            sbdModalFooter1.Append("<fkyh>$BankName$</fkyh>");
            sbdModalFooter1.Append("<zh>$BankAccount$</zh>");

            System.Text.StringBuilder sbdModalFooter2;
            sbdModalFooter2 = new System.Text.StringBuilder("");
            sbdModalFooter2.Append("<zbz>$ReceMemo$</zbz>");
            sbdModalFooter2.Append("<skr>$UserName$</skr>");
            // Unlike the A4 and A6 layouts, the collection time here has no label text before
            // $BillsDate$.
            sbdModalFooter2.Append("<sksj>$BillsDate$</sksj>");
            sbdModalFooter2.Append("<jkr2>$RenderCustName$</jkr2>");
            sbdModalFooter2.Append("");
            // Same per-page flow as A4 but with no row-height commands, so each page is inserted
            // exactly as GetPageRow built it.
            for (int i = 0; i < intAllPageNum; i++)
            {
                System.Text.StringBuilder sbdReceCustRows;
                System.Text.StringBuilder sbdReceFeeRows;
                sbdReceCustRows = new System.Text.StringBuilder("");
                sbdReceFeeRows = new System.Text.StringBuilder("");
                // Every page gets identical figures. For example, advance 0 and due 250 give 250;
                // paid 250, due 250 and PerSurplus 10 give 510.
                decOverAmount = decAdvanceAmount + decDueAmount;
                decThisSumPrecAmount = decPaidAmount + decDueAmount + decPrecAmount;
                decOffAmount = decLastPerSurplus - decLastSumPrecAmount;
                decThisPerSurplus = decSurplusAmount - decPrecAmount;
                GetPageRow(dttTemp, intAllPageNum, i, intInfoNum, ref sbdReceCustRows, ref sbdReceFeeRows, strReportHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decOverAmount, decThisSumPrecAmount, decWaivAmount, decLastPerSurplus, decLastSumPrecAmount, decOffAmount, decThisPerSurplus, decPrecAmount, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, strPrintHis, intPrintTimes, intIsDelete, intCommID, sbdModalHead.ToString(), sbdModalFooter1.ToString(), sbdModalFooter2.ToString(), strCellFields, strColumnFields, true);
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbdReceCustRows.ToString(), sbdReceFeeRows.ToString(), LoginSQLConnStr);
            }
        }

        //专用收据（A6）
        public void CreReceiptPrintA6h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //*************************  常规变量赋值  **************************
            if (strReceID == "" || strReceID == "0")
            {
                // Same early exit as the other layouts.
                return;
            }
            string strReceMemo = "";
            string strBillsSign = "";
            // Holds the voided invoice number; it is filled only when the region code contains the
            // fixed marker string and stays empty otherwise.
            string strKillBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strBillsDateFormat = "";
            decimal decDueAmount = 0;
            decimal decWaivAmount = 0;
            decimal decAdvanceAmount = 0;
            decimal decPaidAmount = 0;
            decimal decLastPerSurplus = 0;
            decimal decThisPerSurplus = 0;
            decimal decLastSumPrecAmount = 0;
            decimal decThisSumPrecAmount = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            decimal decOffAmount = 0;
            decimal decOverAmount = 0;
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngUseRepID = 0;
            int intIsDelete = 0;


            DataTable dttExec = null;
            //从收费收据表中取数据
            if(strReceiptType == "1")
            {
                TbHSPRFeesReceipts HSPRFeesReceipts = new TbHSPRFeesReceipts();
                HSPRFeesReceipts.ReceID = lngReceID;
                 dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref HSPRFeesReceipts);
            }
            else if(strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts HSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                HSPRAdvanceFeesReceipts.ReceID = lngReceID;
                dttExec = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref HSPRAdvanceFeesReceipts);
            }
           

            if (dttExec != null && dttExec.Rows.Count > 0)
            {
                DataRow dtrExec;
                dtrExec = dttExec.Rows[0];
                strReceMemo = dtrExec["ReceMemo"].ToString();
                strBillsSign = dtrExec["BillsSign"].ToString();
                // String.Contains with a string argument is case-sensitive. The same test later
                // picks five rows per page, the unlabelled customer tag and the voided-number
                // element.
                if (strCorpRegionCode.Contains("cyvonex"))//增加作废发票号
                {
                    strKillBillsSign = dtrExec["KillBillsSign"].ToString();
                }


                strCustID = dtrExec["CustID"].ToString();
                strRoomID = dtrExec["RoomID"].ToString();
                strChargeMode = dtrExec["ChargeMode"].ToString();
                strUserCode = dtrExec["UserCode"].ToString();
                strUserName = dtrExec["UserName"].ToString();
                strBillsDate = dtrExec["BillsDate"].ToString();
                strPrintTimes = dtrExec["PrintTimes"].ToString();
                strCustName = dtrExec["CustName"].ToString();
                strRoomSign = dtrExec["RoomSign"].ToString();
                strAuditUserName = dtrExec["AuditUserName"].ToString();//审核用户
                decPrecAmount = AppGlobal.StrToDec(dtrExec["PerSurplus"].ToString());
                //增加打印业主是名称
                strRenderCustName = dtrExec["RenderCustName"].ToString();
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                //剩余金额
                decSurplusAmount = AppGlobal.StrToDec(dtrExec["SurplusAmount"].ToString());

                lngUseRepID = AppGlobal.StrToLong(dtrExec["UseRepID"].ToString());
                decLastPerSurplus = AppGlobal.StrToDec(dtrExec["PrecAmount"].ToString());
                // This is read before the detail rows are loaded, so it reflects only the header
                // query.
                decOverAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);

                intIsDelete = AppGlobal.StrToInt(dtrExec["IsDelete"].ToString());
                strBillBankName = dtrExec["BillBankName"].ToString();
                strBankAccount = dtrExec["BankAccount"].ToString();
                strReferReason = dtrExec["ReferReason"].ToString();
                strBillsDateFormat = AppGlobal.StrToDate(dtrExec["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            if (dttExec != null) { dttExec.Dispose(); }


            TWBusinRule TWBusinRule;
            TWBusinRule = new TWBusinRule(LoginSQLConnStr);
            // Called once before the detail query and the page loop, keyed like each later insert.
            TWBusinRule.Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //创建临时表
            DataTable dttTemp = CreDataTableTemp();
            DataTable dttResult = TWBusinRule.HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            System.Text.StringBuilder strBeginRoomSign, strEndRoomSign;
            strBeginRoomSign = new System.Text.StringBuilder("");
            strEndRoomSign = new System.Text.StringBuilder("");
            // The four totals come back by reference and drive every page's balance figures.
            CombRows(dttResult, strIsComb, LoginCommID, strBeginRoomSign.ToString(), strEndRoomSign.ToString(), ref dttTemp, ref decAdvanceAmount, ref decPaidAmount, ref decDueAmount, ref decWaivAmount, LoginSQLConnStr);
            dttResult.Dispose();

            string strReportHead = "";
            if(strReceiptType == "1")
            {
                // This layout has no per-community heading variants; only the receipt type picks
                // the title.
                strReportHead = strCorpRegionCode + strCommName + "项目专用收据";
            }
            else if(strReceiptType == "3")
            {
                strReportHead = strCorpRegionCode + strCommName + "项目专用收据(垫付)";
            }
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);

            //加载交费方式
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }

            //获取重打时的其他收费项的合计金额
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis;
            strPrintHis = "";
            int intBillType;
            intBillType = 1;
            if (intPrintTimes > 1)//是重打的话
            {
                // The print history string is computed once and shared by every page.
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }

            int intAllPageNum = 0;
            // Six rows per page by default, five for the marked region. For example, 11 rows give
            // 2 pages at six per page (11 / 6 = 1 remainder 5) but 3 pages at five per page (11 /
            // 5 = 2 remainder 1).
            int intInfoNum = 6;
            if (strCorpRegionCode.Contains("cyvonex"))
            {
                intInfoNum = 5;
            }
            if (dttTemp.Rows.Count % intInfoNum == 0) { intAllPageNum = dttTemp.Rows.Count / intInfoNum; }
            else { intAllPageNum = dttTemp.Rows.Count / intInfoNum + 1; }

            System.Text.StringBuilder sbdModalHead;
            sbdModalHead = new System.Text.StringBuilder("");
            sbdModalHead.Append("<head>$RepHead$</head>");
            // One prefix shows room then name, another shows name then room, and two exact IDs get
            // a fixed project label first. Every other community gets a customer line plus a
            // separate RoomSign element.
            if(intCommID.ToString().Substring(0,4)=="6009")
            {
            sbdModalHead.Append("<yqr>客户名称:$RoomSign$($CustName$)</yqr>");
            }else if(intCommID.ToString().Substring(0,4)=="1743")
            {
                sbdModalHead.Append("<yqr>客户名称:$CustName$($RoomSign$)</yqr>");
            }
            else if (intCommID.ToString() == "175801")
            {
                sbdModalHead.Append("<yqr>项目名称：示例花园    客户名称:$CustName$($RoomSign$)</yqr>");
            }
            else if (intCommID.ToString() == "175802")
            {
                sbdModalHead.Append("<yqr>项目名称：样板-滨江苑    客户名称:$CustName$($RoomSign$)</yqr>");
            }
            else
            {
                // Outside the marked region the customer line carries a label; inside it holds
                // only the name placeholder.
                if (!strCorpRegionCode.Contains("cyvonex"))
                {
                    sbdModalHead.Append("<yqr>客户名称:$CustName$</yqr>");
                }
                else
                {
                    sbdModalHead.Append("<yqr>$CustName$</yqr>");
                }
                sbdModalHead.Append("<RoomSign>$RoomSign$</RoomSign>");
            }

            sbdModalHead.Append("<skrq>$F_BillsDate$</skrq>");
            if (intAllPageNum == 1)
            {
                // The voided-invoice element appears only on single-page receipts of the marked
                // region, with fixed text when no voided number was read. The number is written as
                // literal text, not a placeholder, so it is fixed before GetPageRow runs.
                if (strCorpRegionCode.Contains("cyvonex"))
                {
                    if (strKillBillsSign == "")
                    {
                        sbdModalHead.Append("<kill_pjh>未开发票</kill_pjh>");
                    }
                    else
                    {
                        sbdModalHead.Append("<kill_pjh>" + strKillBillsSign + "</kill_pjh>");
                    }
                }
                // This layout prints the receipt number without the "No." label on single and
                // multi-page receipts alike.
                sbdModalHead.Append("<pjh>$BillsSign$</pjh>");
            }
            else
            {
                sbdModalHead.Append("<pjh>$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            string[] strCellFields = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] strColumnFields = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };


            System.Text.StringBuilder sbdModalFooter1;
            sbdModalFooter1 = new System.Text.StringBuilder("");
            sbdModalFooter1.Append("<dxys>$SumDueAmount$</dxys>");
            sbdModalFooter1.Append("<xxys>$SumDueAmount$</xxys>");
            sbdModalFooter1.Append("<dxcx>$SumWaivAmount$</dxcx>");
            sbdModalFooter1.Append("<xxcx>$SumWaivAmount$</xxcx>");
            sbdModalFooter1.Append("<dxss>$PaidAmount$</dxss>");
            sbdModalFooter1.Append("<xxss>$PaidAmount$</xxss>");

            sbdModalFooter1.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            sbdModalFooter1.Append("<bccd>$OffsetPrecAmount$</bccd>");
            sbdModalFooter1.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            sbdModalFooter1.Append("<scjzye>$LastPerSurplus$</scjzye>");
            sbdModalFooter1.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            sbdModalFooter1.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            sbdModalFooter1.Append("<skfs>$ChargeMode$</skfs>");
            sbdModalFooter1.Append("<fkyh>$BankName$</fkyh>");
            sbdModalFooter1.Append("<zh>$BankAccount$</zh>");

            System.Text.StringBuilder sbdModalFooter2;
            sbdModalFooter2 = new System.Text.StringBuilder("");
            sbdModalFooter2.Append("<zbz>$ReceMemo$</zbz>");
            sbdModalFooter2.Append("<skr>$UserName$</skr>");
            sbdModalFooter2.Append("<sksj>收款时间:$BillsDate$</sksj>");
            sbdModalFooter2.Append("<jkr2>$RenderCustName$</jkr2>");
            // Per-page loop as in the A5 layout: the figures are recomputed, the page is built,
            // then it is inserted with no extra commands.
            for (int i = 0; i < intAllPageNum; i++)
            {
                System.Text.StringBuilder sbdReceCustRows;
                System.Text.StringBuilder sbdReceFeeRows;
                sbdReceCustRows = new System.Text.StringBuilder("");
                sbdReceFeeRows = new System.Text.StringBuilder("");
           
                // Example: advance 15 and due 60 give 75; paid 60, due 60 and PerSurplus 0 give
                // 120. PrecAmount 0 less an earlier balance of 10 gives an offset of -10.
                decOverAmount = decAdvanceAmount + decDueAmount;
                decThisSumPrecAmount = decPaidAmount + decDueAmount + decPrecAmount;
                decOffAmount = decLastPerSurplus - decLastSumPrecAmount;
                decThisPerSurplus = decSurplusAmount - decPrecAmount;
                GetPageRow(dttTemp, intAllPageNum, i, intInfoNum, ref sbdReceCustRows, ref sbdReceFeeRows, strReportHead, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, decOverAmount, decThisSumPrecAmount, decWaivAmount, decLastPerSurplus, decLastSumPrecAmount, decOffAmount, decThisPerSurplus, decPrecAmount, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName, strRenderCustName, strReferReason, strAuditUserName, strPrintHis, intPrintTimes, intIsDelete, intCommID, sbdModalHead.ToString(), sbdModalFooter1.ToString(), sbdModalFooter2.ToString(), strCellFields, strColumnFields, true);
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sbdReceCustRows.ToString(), sbdReceFeeRows.ToString(), LoginSQLConnStr);
            }
        }
    }
}
