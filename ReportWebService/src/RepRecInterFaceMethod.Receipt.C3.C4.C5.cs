/*
 * Builds stored print data for one property-fee receipt in three layouts, C3, C4 and C5. Each
 * method reads the receipt's header row (fee receipt type "1" or advance receipt type "3") and
 * clears earlier report rows for the community and login user. It then has CombRows merge the
 * detail lines into a temp table using layout-specific text templates. The rows are split into
 * pages of 7, 5 or 4. For each page, GetPageRow fills head, body and foot strings full of $Name$
 * placeholders, and InsertReportReceipt stores the page. Shared totals come back from CombRows by
 * ref and from LoadPreAmount, and every page reuses them.
 */
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    //物管收据报表
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //收据 收据号
        public void CreReceiptPrintC3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // C3 layout, seven detail rows per page. An empty or "0" receipt ID returns before
            // anything is deleted or inserted. A null ID is not equal to "" and carries on to
            // StrToLong.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

                // Every header value starts blank or zero. If no header row is found, or the
                // receipt type is neither "1" nor "3", the method still runs to the end with these
                // defaults.
                string strReceMemo = "";

                string strBillsSign = "";

                string strCustID = "";
                string strRoomID = "";
                string strChargeMode = "";
                string strUserCode = "";
                string strUserName = "";
                string BillsDate = "";
                string PrintTimes = "";
                string strCustName = "";
                string RoomSign = "";

                string AuditUserName = "";
                decimal PerSurplus = 0;
                string RenderCustName = "";

                decimal PercSurplus = 0;
                decimal SurplusAmount = 0;
                decimal FeeTotalAmount = 0;
                decimal PaidTotalAmount = 0;
                decimal CombPerSurplus = 0;
                decimal OffsetPrecAmount = 0;
                decimal PaidAmount = 0;
                decimal DueAmount = 0;
                decimal ThisSumPrecAmount = 0;
                decimal ThisPerSurplus = 0;
                long UseRepID = 0;
                decimal PrecAmount = 0;
                int IsDelete = 0;
                string BillBankName = "";
                string BankAccount = "";
                string ReferReason = "";

                // CommName is what GetPageRow receives for the community. It is looked up with the
                // login community ID parsed to int.
                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                string strBillsDate = "";//账单日期

                long lngReceID = (AppGlobal.StrToLong(strReceID));
                int intCommID = AppGlobal.StrToInt(LoginCommID);


                System.Data.DataTable dt = null;
               
                // The receipt type picks the header query: "1" reads fee receipts and "3" reads
                // advance-fee receipts. Any other value leaves dt null. The detail query below
                // still runs with that type parsed to int.
                if (strReceiptType == "1")
                {
                    DBComTables.Charges.TbHSPRFeesReceipts myFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                    myFeesReceipts.ReceID = lngReceID;                    
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref myFeesReceipts);
                }
                else if (strReceiptType == "3")
                {
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts myAFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    myAFeesReceipts.ReceID = lngReceID;                    
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref myAFeesReceipts);
                }

                // Only the first row is read. A receipt ID is expected to match at most one
                // header.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    strReceMemo = dr["ReceMemo"].ToString();//摘要

                    strBillsSign = dr["BillsSign"].ToString();//票据编号

                    strCustID = dr["CustID"].ToString();//客户ID
                    strRoomID = dr["RoomID"].ToString();//房ID
                    strChargeMode = dr["ChargeMode"].ToString();//交款方式
                    strUserCode = dr["UserCode"].ToString();//收取人编代码
                    strUserName = dr["UserName"].ToString();//收取人姓名
                    BillsDate = dr["BillsDate"].ToString();//交款日期
                    PrintTimes = dr["PrintTimes"].ToString();//打印次数   
                    strCustName = dr["CustName"].ToString();//客户名
                    RoomSign = dr["RoomSign"].ToString();//房间号
                    AuditUserName = dr["AuditUserName"].ToString();//审核人

                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转余额
                    RenderCustName = dr["RenderCustName"].ToString();
                    // When the receipt has no separate render name, the customer name fills that
                    // slot so it is never blank while a customer name exists.
                    if (RenderCustName == "") { RenderCustName = strCustName; }

                    SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());//本月结转余额
                    UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());//综合缴费机关联DI
                    PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());//预交金冲抵

                    // IsDelete of 1 makes the remark text further down end with the voided marker.
                    IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());//是否作废  IsDelete=1已作废 IF IsDelete=0生效的

                    BillBankName = dr["BillBankName"].ToString();//银行名称
                    BankAccount = dr["BankAccount"].ToString();//银行账号 
                    ReferReason = dr["ReferReason"].ToString();//备注 

                    strBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
                // A receipt with no collector code falls back to the code of the user doing the
                // printing.
                if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }

                // The header table is disposed once its values have been copied into locals.
                // Nothing reads dt after this line.
                if (dt != null) { dt.Dispose(); }

                //2010-1-29增加

                //防止服务出现重叠  增加删除主表数据   出现原因是  当前页关闭服务端还在执行就关掉了
                (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

                // The delete call above comes before any InsertReportReceipt in the page loop, so
                // leftover rows for this community and user go first. dtb is the empty temp table
                // that CombRows fills.
                System.Data.DataTable dtb = CreDataTableTemp();


                // Detail lines for this receipt, filtered by community, receipt ID and the receipt
                // type as an int.
                System.Data.DataTable dtI = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

                // Two row templates go to CombRows. strbTStr carries the fee period plus meter
                // start, end, dosage and price. strbSStr carries the period and $Num$. CombRows
                // gets both along with strIsComb.
                StringBuilder strbTStr = new StringBuilder("");
                StringBuilder strbSStr = new StringBuilder("");
                //费用期间  StartDegree   EndDegree

                strbTStr.Append("$FeesStateDate$至$FeesEndDate$");
                strbTStr.Append(";起$StartDegree$");
                strbTStr.Append("止$EndDegree$");
                strbTStr.Append("用量$Dosage$");
                strbTStr.Append("单价$Price$");

                strbSStr.Append("$FeesStateDate$至$FeesEndDate$");
                strbSStr.Append(";$Num$");

                // CombRows fills dtb and returns four totals by ref: fee total, paid total,
                // PercSurplus and CombPerSurplus. The page loop only reads these, so they must be
                // final before it starts.
                CombRows(dtI, strIsComb, LoginCommID, strbTStr.ToString(), strbSStr.ToString(), ref dtb, ref FeeTotalAmount, ref PaidTotalAmount, ref PercSurplus, ref CombPerSurplus, LoginSQLConnStr);

                // An empty report head is passed as strRepHead, so the $RepHead$ slot has no title
                // text from here.
                string strRepHead = "";

                // The offset of prepaid money comes from a separate lookup. A non-empty charge
                // mode from LoadChargeMode replaces the one on the header row.
                OffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strLoadChargeMode != "")
                {
                    strChargeMode = strLoadChargeMode;
                }

                // The head, date line, payer line and collector line are tag-wrapped fragments.
                // Their runs of ASCII spaces and U+3000 ideographic spaces set where each value
                // sits horizontally.
                string ReceiptHead = "<head>$RepHead$</head>";
                string strNYR = "<nyr>            $Year$      $Month$      $Day$\u3000\u3000\u3000               </nyr>";
                // Unlike C4, the charge mode is concatenated straight into the payer line. It
                // therefore has to be settled by the LoadChargeMode override above before this
                // line runs.
                string strYQR = "<yqr>\u3000\u3000\u3000\u3000  $CommName$$RoomSign$  $CustName$\u3000\u3000\u3000\u3000                    收款方式:" + strChargeMode + "</yqr>"; //对应$CustName客户名称$
                string strSKR = "<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000\u3000\u3000\u3000 $UserName$</skr>";
                string strDXSS = "<dxss>$PaidAmount$</dxss>";
                string strXXSS = "<xxss>$PaidAmount$</xxss>";
                // The remark starts with the receipt memo and adds prepaid, offset,
                // offset-balance, carried-over and carried-balance slots as placeholders. It is
                // fixed here, before the page loop.
                string strBZ = strReceMemo + "预交金额:$LastSumPrecAmount$;本次冲抵金额:$OffsetPrecAmount$;冲抵余额:$ThisSumPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;";
                if (IsDelete == 1) { strBZ += "(作废)"; }

                // A receipt printed more than once gets its print history from GetPrintHis. On a
                // first print (PrintTimes 0 or 1, or unparsable) ReceiptHisBack stays empty.
                int iPrintTimes = AppGlobal.StrToInt(PrintTimes);
                int intBillType;
                string ReceiptHisBack = "";
                intBillType = 1;
                if (iPrintTimes > 1)
                {
                    ReceiptHisBack = GetPrintHis(lngReceID, intCommID, strBillsSign, iPrintTimes, intBillType, LoginSQLConnStr);
                }
                int arListcount;
                arListcount = 0;
                // Ceiling division gives the page count at seven rows a page. For example, 15 rows
                // gives 15 % 7 = 1, so 15 / 7 + 1 = 3 pages, while 14 rows gives 2. Zero rows
                // gives 0 pages, so the loop never runs and nothing is inserted after the delete.
                if (dtb.Rows.Count % 7 == 0)
                {
                    arListcount = (dtb.Rows.Count / 7);
                }
                else
                {
                    arListcount = (dtb.Rows.Count / 7 + 1);
                }


                //C3需要在一张纸上打印多页，单据页头信息
                StringBuilder StrTabHead = new StringBuilder("");              
                // The page head is the report head, the date line and the payer line in that
                // order. The same string goes to every page.
                StrTabHead.Append(ReceiptHead);
                StrTabHead.Append(strNYR);
                StrTabHead.Append(strYQR);

                // strParam and strOldParam are matched by index: fy with CostName, zy with
                // Summary, je with TotalAmount. Both arrays go to GetPageRow, so their order must
                // stay aligned.
                string[] strParam = new string[3];
                strParam[0] = "fy";
                strParam[1] = "zy";
                strParam[2] = "je";

                string[] strOldParam = new string[3];
                strOldParam[0] = "CostName";
                strOldParam[1] = "Summary";
                strOldParam[2] = "TotalAmount";              

                //表尾主要为大小写、主要接口收款方式后面会重新替换下
                StringBuilder StrTabFoot = new StringBuilder("");
                // The first foot holds the amount in words and the amount in figures, both from
                // $PaidAmount$, then the remark. The collector line is passed separately as the
                // second foot.
                StrTabFoot.Append(strDXSS);
                StrTabFoot.Append(strXXSS);
                StrTabFoot.Append("<bz>" + strBZ + "</bz>");
                
                StringBuilder StrTabFoot1 = new StringBuilder("");
                StrTabFoot1.Append(strSKR);

                // One pass per page. y is the zero-based page index that GetPageRow uses to choose
                // this page's rows.
                for (int y = 0; y < arListcount; y++)
                {
                    StringBuilder strTStr = new StringBuilder("");
                    StringBuilder strCStr = new StringBuilder("");

                    // These are recomputed each pass from values the loop never changes, so every
                    // page carries the same figures. Example: paid total 100, PercSurplus 5 and
                    // PerSurplus 20 give PaidAmount 125. Fee total 110 gives DueAmount 115.
                    // PrecAmount 50 less offset 30 gives 20. SurplusAmount 35 less PerSurplus 20
                    // gives 15.
                    PaidAmount = PaidTotalAmount + PercSurplus + PerSurplus;
                    DueAmount = FeeTotalAmount + PercSurplus;
                    ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                    ThisPerSurplus = SurplusAmount - PerSurplus;

                    // Page size 7 must match the divisor used for arListcount. GetPageRow writes
                    // this page's text into strTStr and its command string into strCStr through
                    // ref.
                    GetPageRow(dtb, arListcount, y, 7, ref strTStr, ref strCStr, strRepHead, CommName,
                        strCustName, RoomSign, BillsDate, strBillsSign,
                        DueAmount, PaidAmount, CombPerSurplus,
                        PrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, PerSurplus, SurplusAmount,
                        strChargeMode, BillBankName, BankAccount, strReceMemo, strUserName, RenderCustName, ReferReason,
                        AuditUserName, ReceiptHisBack, iPrintTimes, IsDelete, intCommID,
                        StrTabHead.ToString(), StrTabFoot.ToString(),
                        StrTabFoot1.ToString(), strParam, strOldParam, true);

                    // After GetPageRow, not-print cell commands are appended for a block 16 rows
                    // tall, at offsets 5, 13, 14 and 15 within the block. If $RowNum$ ends up as
                    // 2, the first command names row 37, column 2.
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 5+(16* $RowNum$)),2</COMMAND><COMMAND>AddNotPrintCell ( 5+(16* $RowNum$)),3</COMMAND><COMMAND>AddNotPrintCell ( 5+(16* $RowNum$)),5</COMMAND>");


                    strCStr.Append("<COMMAND>AddNotPrintCell ( 13+(16* $RowNum$ )),2</COMMAND>");
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 13+(16* $RowNum$ )),3</COMMAND>");
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 14+(16* $RowNum$ )),2</COMMAND>");
                     
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 15+(16* $RowNum$ )),5</COMMAND>"); //多行组合后格式格式问题
                   
                    // Each page becomes its own stored record, keyed by community, bill date,
                    // customer, room, login user and bill number.
                    InsertReportReceipt(intCommID, BillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strTStr.ToString(), strCStr.ToString(), LoginSQLConnStr);
                }

        }



        //收据 收款人 用量单价同行 收据号
        public void CreReceiptPrintC4(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // C4 layout, five detail rows per page, with meter readings and price on one line. An
            // empty or "0" receipt ID returns before anything is deleted or inserted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

                // Header values start blank or zero, so a missing header row or a receipt type
                // other than "1" or "3" still produces pages with empty fields.
                string strReceMemo = "";

                string strBillsSign = "";

                string strCustID = "";
                string strRoomID = "";
                string strChargeMode = "";
                string strUserCode = "";
                string strUserName = "";
                string BillsDate = "";
                string PrintTimes = "";
                string strCustName = "";
                string RoomSign = "";

                string AuditUserName = "";
                decimal PerSurplus = 0;
                string RenderCustName = "";

                decimal PercSurplus = 0;
                decimal SurplusAmount = 0;
                decimal FeeTotalAmount = 0;
                decimal PaidTotalAmount = 0;
                decimal CombPerSurplus = 0;
                decimal OffsetPrecAmount = 0;
                decimal PaidAmount = 0;
                decimal DueAmount = 0;
                decimal ThisSumPrecAmount = 0;
                decimal ThisPerSurplus = 0;
                long UseRepID = 0;
                decimal PrecAmount = 0;
                int IsDelete = 0;
                string BillBankName = "";
                string BankAccount = "";
                string ReferReason = "";

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                string strBillsDate = "";//账单日期

                long lngReceID = (AppGlobal.StrToLong(strReceID));
                int intCommID = AppGlobal.StrToInt(LoginCommID);


                System.Data.DataTable dt = null;

                // "1" selects the fee-receipt header and "3" the advance-fee header. Any other
                // value leaves dt null and skips the copy block below.
                if (strReceiptType == "1")
                {
                    DBComTables.Charges.TbHSPRFeesReceipts myFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                    myFeesReceipts.ReceID = lngReceID;                    
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref myFeesReceipts);
                }
                else if (strReceiptType == "3")
                {
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts myAFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    myAFeesReceipts.ReceID = lngReceID;                    
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref myAFeesReceipts);
                }

                // Only the first header row is copied into the locals.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    strReceMemo = dr["ReceMemo"].ToString();//摘要

                    strBillsSign = dr["BillsSign"].ToString();//票据编号

                    strCustID = dr["CustID"].ToString();//客户ID
                    strRoomID = dr["RoomID"].ToString();//房ID
                    strChargeMode = dr["ChargeMode"].ToString();//交款方式
                    strUserCode = dr["UserCode"].ToString();//收取人编代码
                    strUserName = dr["UserName"].ToString();//收取人姓名
                    BillsDate = dr["BillsDate"].ToString();//交款日期
                    PrintTimes = dr["PrintTimes"].ToString();//打印次数   
                    strCustName = dr["CustName"].ToString();//客户名
                    RoomSign = dr["RoomSign"].ToString();//房间号
                    AuditUserName = dr["AuditUserName"].ToString();//审核人

                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转余额
                    RenderCustName = dr["RenderCustName"].ToString();
                    // An empty render name falls back to the customer name.
                    if (RenderCustName == "") { RenderCustName = strCustName; }

                    SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());//本月结转余额
                    UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());//综合缴费机关联DI
                    PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());//预交金冲抵

                    IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());//是否作废  IsDelete=1已作废 IF IsDelete=0生效的

                    BillBankName = dr["BillBankName"].ToString();//银行名称
                    BankAccount = dr["BankAccount"].ToString();//银行账号 
                    ReferReason = dr["ReferReason"].ToString();//备注 

                    strBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
                // A blank collector code is replaced by the printing user's code.
                if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }

                if (dt != null) { dt.Dispose(); }

                //2010-1-29增加

                //防止服务出现重叠  增加删除主表数据   出现原因是  当前页关闭服务端还在执行就关掉了
                (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

                // The report-row delete above runs before this table is filled, so each page
                // insert later lands after the clear-out.
                System.Data.DataTable dtb = CreDataTableTemp();


                System.Data.DataTable dtI = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

                // In C4, strbTStr holds only labelled start reading, end reading, dosage and
                // price. The fee period moves into strbSStr together with $Memo$ instead of $Num$.
                StringBuilder strbTStr = new StringBuilder("");
                StringBuilder strbSStr = new StringBuilder("");
                //费用期间  StartDegree   EndDegree
                strbTStr.Append("起数:$StartDegree$");
                strbTStr.Append(";止数:$EndDegree$");
                strbTStr.Append(";用量:$Dosage$");
                strbTStr.Append(";单价:$Price$");

                strbSStr.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
                strbSStr.Append(";$Memo$");

                // The four totals come back by ref and stay fixed through the page loop.
                CombRows(dtI, strIsComb, LoginCommID, strbTStr.ToString(), strbSStr.ToString(), ref dtb, ref FeeTotalAmount, ref PaidTotalAmount, ref PercSurplus, ref CombPerSurplus, LoginSQLConnStr);

                string strRepHead = "";

                // The charge mode from LoadChargeMode wins only when it is non-empty. Otherwise
                // the header row's value stays.
                OffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strLoadChargeMode != "")
                {
                    strChargeMode = strLoadChargeMode;
                }

                string ReceiptHead = "<head>$RepHead$</head>";
                string strNYR = "<nyr> $Year$  $Month$\u3000$Day$\u3000\u3000\u3000\u3000\u3000\u3000</nyr>";
                // C4's payer line shows customer name then room sign, with no community name and
                // no charge mode. Charge mode instead appears as the $ChargeMode$ slot at the end
                // of the remark.
                string strYQR = "<yqr>\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000$CustName$\u3000\u3000\u3000\u3000\u3000\u3000\u3000$RoomSign$\u3000\u3000\u3000\u3000</yqr>";
                string strSKR = "<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000\u3000\u3000\u3000 $UserName$</skr>";
                string strDXSS = "<dxss>$PaidAmount$</dxss>";
                string strXXSS = "<xxss>$PaidAmount$</xxss>";
                // The remark holds the memo, offset amount, carried-over amount and carried
                // balance. It has no prepaid or offset-balance slots, unlike C3.
                string strBZ = strReceMemo + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
                if (IsDelete == 1) { strBZ += "(作废)"; }

                int iPrintTimes = AppGlobal.StrToInt(PrintTimes);
                int intBillType;
                string ReceiptHisBack = "";
                intBillType = 1;
                // Print history is fetched only for a reprint, that is PrintTimes above 1.
                if (iPrintTimes > 1)
                {
                    ReceiptHisBack = GetPrintHis(lngReceID, intCommID, strBillsSign, iPrintTimes, intBillType, LoginSQLConnStr);
                }
                int arListcount;
                arListcount = 0;
                // Five rows a page, ceiling division. Example: 11 rows gives 11 % 5 = 1, so 11 / 5
                // + 1 = 3 pages. 10 rows gives 2, and 0 rows gives no pages.
                if (dtb.Rows.Count % 5 == 0)
                {
                    arListcount = (dtb.Rows.Count / 5);
                }
                else
                {
                    arListcount = (dtb.Rows.Count / 5 + 1);
                }


                //C4需要在一张纸上打印多页，单据页头信息
                StringBuilder StrTabHead = new StringBuilder("");
                
                // Head order matters: report head, date line, payer line.
                StrTabHead.Append(ReceiptHead);
                StrTabHead.Append(strNYR);
                StrTabHead.Append(strYQR);

                // Index-matched parameter pairs: fy with CostName, zy with Summary, je with
                // TotalAmount.
                string[] strParam = new string[3];
                strParam[0] = "fy";
                strParam[1] = "zy";
                strParam[2] = "je";

                string[] strOldParam = new string[3];
                strOldParam[0] = "CostName";
                strOldParam[1] = "Summary";
                strOldParam[2] = "TotalAmount";

                //表尾主要为大小写、主要接口收款方式后面会重新替换下
                StringBuilder StrTabFoot = new StringBuilder("");
                StrTabFoot.Append(strDXSS);
                StrTabFoot.Append(strXXSS);
                StrTabFoot.Append("<bz>" + strBZ + "</bz>");

                StringBuilder StrTabFoot1 = new StringBuilder("");
                StrTabFoot1.Append(strSKR);

                // One stored page per pass, with y as the page index.
                for (int y = 0; y < arListcount; y++)
                {
                    StringBuilder strTStr = new StringBuilder("");
                    StringBuilder strCStr = new StringBuilder("");

                    // Same formulas as C3, giving identical figures on every page. For example,
                    // PrecAmount 80 with offset 80 gives ThisSumPrecAmount 0.
                    PaidAmount = PaidTotalAmount + PercSurplus + PerSurplus;
                    DueAmount = FeeTotalAmount + PercSurplus;
                    ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                    ThisPerSurplus = SurplusAmount - PerSurplus;

                    // Page size 5 here must agree with the divisor above, or rows would be skipped
                    // or repeated across pages.
                    GetPageRow(dtb, arListcount, y, 5, ref strTStr, ref strCStr, strRepHead, CommName,
                        strCustName, RoomSign, BillsDate, strBillsSign,
                        DueAmount, PaidAmount, CombPerSurplus,
                        PrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, PerSurplus, SurplusAmount,
                        strChargeMode, BillBankName, BankAccount, strReceMemo, strUserName, RenderCustName, ReferReason,
                        AuditUserName, ReceiptHisBack, iPrintTimes, IsDelete, intCommID,
                        StrTabHead.ToString(), StrTabFoot.ToString(),
                        StrTabFoot1.ToString(), strParam, strOldParam, true);

                    // The not-print commands use a block 13 rows tall, with offsets 5, 11, 12 and
                    // 13. If $RowNum$ ends up as 1, the commands name rows 18, 24, 25 and 26.
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND><COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND><COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");


                    strCStr.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                     
                    strCStr.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>"); //多行组合后格式格式问题
                    
                    // One InsertReportReceipt per page, all under the same bill number.
                    InsertReportReceipt(intCommID, BillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strTStr.ToString(), strCStr.ToString(), LoginSQLConnStr);
                }
            
        }





        //收据 电子票据格式
        public void CreReceiptPrintC5(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // C5 layout, an electronic-bill style with four detail rows per page and the amount in
            // figures split into one tag per digit. An empty or "0" receipt ID returns before any
            // delete.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

                // Blank and zero defaults let the method finish even when no header row comes
                // back.
                string strReceMemo = "";

                string strBillsSign = "";

                string strCustID = "";
                string strRoomID = "";
                string strChargeMode = "";
                string strUserCode = "";
                string strUserName = "";
                string BillsDate = "";
                string PrintTimes = "";
                string strCustName = "";
                string RoomSign = "";

                string AuditUserName = "";
                decimal PerSurplus = 0;
                string RenderCustName = "";

                decimal PercSurplus = 0;
                decimal SurplusAmount = 0;
                decimal FeeTotalAmount = 0;
                decimal PaidTotalAmount = 0;
                decimal CombPerSurplus = 0;
                decimal OffsetPrecAmount = 0;
                decimal PaidAmount = 0;
                decimal DueAmount = 0;
                decimal ThisSumPrecAmount = 0;
                decimal ThisPerSurplus = 0;
                long UseRepID = 0;
                decimal PrecAmount = 0;
                int IsDelete = 0;
                string BillBankName = "";
                string BankAccount = "";
                string ReferReason = "";

                // The nine digit tags are ordered from the rightmost digit of the amount upward.
                // Index 0 gets the last digit after the decimal point is removed, so at most nine
                // digits, up to 9999999.99, have a tag.
                string[] ConName = new string[9] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                string strBillsDate = "";//账单日期

                long lngReceID = (AppGlobal.StrToLong(strReceID));
                int intCommID = AppGlobal.StrToInt(LoginCommID);


                System.Data.DataTable dt = null;
                
                // Receipt type "1" reads the fee-receipt header and "3" the advance-fee header.
                // Other types leave dt null.
                if (strReceiptType == "1")
                {
                    DBComTables.Charges.TbHSPRFeesReceipts myFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                    myFeesReceipts.ReceID = lngReceID;
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref myFeesReceipts);
                }
                else if (strReceiptType == "3")
                {
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts myAFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    myAFeesReceipts.ReceID = lngReceID;
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref myAFeesReceipts);
                }

                // Only the first row matters, and its values are copied before the table is
                // disposed.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    strReceMemo = dr["ReceMemo"].ToString();//摘要

                    strBillsSign = dr["BillsSign"].ToString();//票据编号

                    strCustID = dr["CustID"].ToString();//客户ID
                    strRoomID = dr["RoomID"].ToString();//房ID
                    strChargeMode = dr["ChargeMode"].ToString();//交款方式
                    strUserCode = dr["UserCode"].ToString();//收取人编代码
                    strUserName = dr["UserName"].ToString();//收取人姓名
                    BillsDate = dr["BillsDate"].ToString();//交款日期
                    PrintTimes = dr["PrintTimes"].ToString();//打印次数   
                    strCustName = dr["CustName"].ToString();//客户名
                    RoomSign = dr["RoomSign"].ToString();//房间号
                    AuditUserName = dr["AuditUserName"].ToString();//审核人

                    PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());//上月结转余额
                    RenderCustName = dr["RenderCustName"].ToString();
                    // The render name falls back to the customer name when blank.
                    if (RenderCustName == "") { RenderCustName = strCustName; }

                    SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());//本月结转余额
                    UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());//综合缴费机关联DI
                    PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());//预交金冲抵

                    IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());//是否作废  IsDelete=1已作废 IF IsDelete=0生效的

                    BillBankName = dr["BillBankName"].ToString();//银行名称
                    BankAccount = dr["BankAccount"].ToString();//银行账号 
                    ReferReason = dr["ReferReason"].ToString();//备注 

                    strBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
                // A blank collector code falls back to the login user.
                if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }

                if (dt != null) { dt.Dispose(); }

                //2010-1-29增加

                //防止服务出现重叠  增加删除主表数据   出现原因是  当前页关闭服务端还在执行就关掉了
                (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

                // The report rows for this community and user were deleted just above, before any
                // page is inserted below.
                System.Data.DataTable dtb = CreDataTableTemp();


                System.Data.DataTable dtI = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

                // Both templates write the period with 到 rather than 至. strbTStr puts start-end
                // readings, dosage and price space-separated on one line, and strbSStr adds $Num$.
                StringBuilder strbTStr = new StringBuilder("");
                StringBuilder strbSStr = new StringBuilder("");
                //费用期间  StartDegree   EndDegree
                strbTStr.Append("$FeesStateDate$到$FeesEndDate$");
                strbTStr.Append(";$StartDegree$-$EndDegree$ $Dosage$ $Price$");
                

                strbSStr.Append("$FeesStateDate$到$FeesEndDate$");
                strbSStr.Append(";$Num$");

                // CombRows fills dtb and sets the fee total, paid total, PercSurplus and
                // CombPerSurplus by ref.
                CombRows(dtI, strIsComb, LoginCommID, strbTStr.ToString(), strbSStr.ToString(), ref dtb, ref FeeTotalAmount, ref PaidTotalAmount, ref PercSurplus, ref CombPerSurplus, LoginSQLConnStr);

                string strRepHead = "";

                // The loaded charge mode replaces the header's only when non-empty. C5 passes it
                // to GetPageRow but puts it in no tag here.
                OffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
                string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strLoadChargeMode != "")
                {
                    strChargeMode = strLoadChargeMode;
                }

                // C5's tags carry no padding spaces, only the placeholder inside each tag.
                string strSKR = "<skr>$UserName$</skr>";
                string strDXSS = "<dxss>$PaidAmount$</dxss>";
                string strXXSS = "<xxss>$PaidAmount$</xxss>";

                int iPrintTimes = AppGlobal.StrToInt(PrintTimes);
                int intBillType;
                string ReceiptHisBack = "";
                intBillType = 1;
                // GetPrintHis is called only when the receipt has been printed more than once.
                if (iPrintTimes > 1)
                {
                    ReceiptHisBack = GetPrintHis(lngReceID, intCommID, strBillsSign, iPrintTimes, intBillType, LoginSQLConnStr);
                }
                int arListcount;
                arListcount = 0;
                // Four rows a page. Example: 9 rows gives 9 % 4 = 1, so 9 / 4 + 1 = 3 pages. 8
                // rows gives 2.
                if (dtb.Rows.Count % 4 == 0)
                {
                    arListcount = (dtb.Rows.Count / 4);
                }
                else
                {
                    arListcount = (dtb.Rows.Count / 4 + 1);
                }

                //C5需要在一张纸上打印多页，单据页头信息
                StringBuilder StrTabHead = new StringBuilder("");
                

                // Community name, customer name and room sign are passed through
                // SecurityElement.Escape, so &, <, >, quotes and apostrophes become XML entities
                // inside their tags. The community name here comes from the single-argument
                // GetCommName.
                StrTabHead.Append("<xmmc>"+System.Security.SecurityElement.Escape(AppGlobal.GetCommName(intCommID))+"</xmmc>");
                StrTabHead.Append("<yqr>"+System.Security.SecurityElement.Escape(strCustName)+"</yqr>");
                StrTabHead.Append("<dybh>" + System.Security.SecurityElement.Escape(RoomSign) + "</dybh>");
                StrTabHead.Append("<nd>$Year$</nd>");
                StrTabHead.Append("<yf>$Month$</yf>");
                StrTabHead.Append("<ts>$Day$</ts>");
                // A single page shows only the bill number. With several pages the number is
                // followed by ($Page$/$Multiples$) placeholders. arListcount is known at this
                // point, so the head is fixed once for all pages.
                if (arListcount == 1)
                {
                    StrTabHead.Append("<pjh>No.$BillsSign$</pjh>");
                }
                else
                {
                    StrTabHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
                }

                // fy, zy and je pair by index with CostName, Summary and TotalAmount.
                string[] strParam = new string[3];
                strParam[0] = "fy";
                strParam[1] = "zy";
                strParam[2] = "je";

                string[] strOldParam = new string[3];
                strOldParam[0] = "CostName";
                strOldParam[1] = "Summary";
                strOldParam[2] = "TotalAmount";

                //表尾主要为大小写、主要接口收款方式后面会重新替换下
                StringBuilder StrTabFoot = new StringBuilder("");

                // The foot starts with only the two amount tags. The loop appends the digit tags
                // after them on each page.
                StrTabFoot.Append(strDXSS);
                StrTabFoot.Append(strXXSS);


                StringBuilder StrTabFoot1 = new StringBuilder("");
                StrTabFoot1.Append(strSKR);


                // One pass per page. The foot is rebuilt inside the loop, unlike in C3 and C4.
                for (int y = 0; y < arListcount; y++)
                {
                    StringBuilder strTStr = new StringBuilder("");
                    StringBuilder strCStr = new StringBuilder("");

                    // Same figures as the other layouts, identical on every page.
                    PaidAmount = PaidTotalAmount + PercSurplus + PerSurplus;
                    DueAmount = FeeTotalAmount + PercSurplus;
                    ThisSumPrecAmount = PrecAmount - OffsetPrecAmount;
                    ThisPerSurplus = SurplusAmount - PerSurplus;

                    //大小写
                    StrTabFoot.Length = strDXSS.Length + strXXSS.Length;
                    // The Length assignment above cuts the foot back to the two amount tags. Each
                    // page's digit tags then replace the previous page's instead of piling up
                    // after them.
                    int x1 = y;
                    {
                        //如果末行  非末行时字段内容赋空
                        string VarChar1 = PaidAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Replace(".", "");

                        // PaidAmount is formatted with two decimals in the invariant culture and
                        // the point removed. Example: 1234.5 becomes "123450". Reading from the
                        // end, tag 0 gets 0, tag 1 gets 5, then 4, 3, 2 and 1, and the three
                        // highest tags are not written.
                        char[] sss = VarChar1.ToCharArray();

                        // A one-page receipt always shows the digits. With several pages only the
                        // last page, where y + 1 equals the page count, shows them.
                        if (arListcount == 1)
                        {
                            // The loop stops after nine digits. For 12345678.90, the string
                            // "1234567890" has ten characters, so the leading 1 gets no tag.
                            for (int i = sss.Length - 1; i >= 0 && sss.Length - 1 - i < ConName.Length; i--)
                            {
                                StrTabFoot.Append("<" + ConName[sss.Length - 1 - i] + ">" + sss[i].ToString() + "</" + ConName[sss.Length - 1 - i] + ">");
                            }
                        }
                        else
                        {
                            if ((x1 + 1) == arListcount)
                            {
                                for (int i = sss.Length - 1; i >= 0 && sss.Length - 1 - i < ConName.Length; i--)
                                {
                                    StrTabFoot.Append("<" + ConName[sss.Length - 1 - i] + ">" + sss[i].ToString() + "</" + ConName[sss.Length - 1 - i] + ">");
                                }
                            }
                            else
                            {
                                // Pages before the last get all nine digit tags present but empty,
                                // so every page carries the same tag set.
                                StrTabFoot.Append("<xxf></xxf>");
                                StrTabFoot.Append("<xxj></xxj>");
                                StrTabFoot.Append("<xxy></xxy>");
                                StrTabFoot.Append("<xxs></xxs>");
                                StrTabFoot.Append("<xxb></xxb>");
                                StrTabFoot.Append("<xxq></xxq>");
                                StrTabFoot.Append("<xxw></xxw>");
                                StrTabFoot.Append("<xxsw></xxsw>");
                                StrTabFoot.Append("<xxbw></xxbw>");
                            }
                        }
                    }

                    // The foot string is taken after the digit tags were appended, so each page's
                    // foot reflects whether it is the last page.
                    GetPageRow(dtb, arListcount, y, 4, ref strTStr, ref strCStr, strRepHead, CommName,
                        strCustName, RoomSign, BillsDate, strBillsSign,
                        DueAmount, PaidAmount, CombPerSurplus,
                        PrecAmount, OffsetPrecAmount, ThisSumPrecAmount, ThisPerSurplus, PerSurplus, SurplusAmount,
                        strChargeMode, BillBankName, BankAccount, strReceMemo, strUserName, RenderCustName, ReferReason,
                        AuditUserName, ReceiptHisBack, iPrintTimes, IsDelete, intCommID,
                        StrTabHead.ToString(), StrTabFoot.ToString(),
                        StrTabFoot1.ToString(), strParam, strOldParam, true);

                    // C5 adds no not-print commands. strCStr is stored exactly as GetPageRow built
                    // it.
                    InsertReportReceipt(intCommID, BillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strTStr.ToString(), strCStr.ToString(), LoginSQLConnStr);
                }
        }
    }
}
