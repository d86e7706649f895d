/*
 * Builds the print data for one fee receipt in three layouts (ZCA, A2 and A3), each a
 * self-contained method with the same pipeline. Each method reads the receipt header row by ID
 * from the fee-receipt or advance-receipt query that strReceiptType selects. It then clears the
 * report rows keyed by community and login user, turns the receipt's detail rows into a paged
 * DetailTable through a row-combining helper, and picks a title and payment mode. Next it builds
 * tag templates holding $Name$ tokens and, for each page, passes them with the totals to
 * GetPageRow. The resulting row and command strings are stored through InsertReportReceipt. The
 * layouts differ in page size, column mapping, title rules and per-page layout commands.
 */
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    /// <summary>
    /// RepRecInterFaceMethod 的摘要说明
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region 打印收据
        #region 正式收据A1
        /// <summary>
        /// 正式收据A1
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrintZCA(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //判断主键是否为0
            if (strReceID == "" || strReceID == "0")
            {
                // An empty ID or "0" returns before any query or delete runs, so report rows from
                // an earlier print are left in place. Any other text, including non-numeric text,
                // goes on to StrToLong.
                return;
            }

            #region 局部变量

            #region 赋值信息变量
            // Every header field starts empty or zero. When the header query returns no row, or
            // strReceiptType is neither "1" nor "3", these defaults are what reach GetPageRow.
            string strReceMemo = "";//收据备注
            string strBillsSign = "";//收费流水号
            string strCustID = "";//客户ID
            string strRoomID = "";//房屋ID
            string strChargeMode = "";//收款方式
            string strUserCode = "";//操作人
            string strUserName = "";//操作人姓名
            string strBillsDate = "";//收款日期
            string strPrintTimes = "";//打印次数
            string strCustName = "";//客户名称
            string strRoomSign = "";//房屋编码
            string strAuditUserName = "";//复核人员
            // PerSurplus from the header row is used twice per page: it is added into
            // decSumUndueAmount and subtracted from SurplusAmount for decThisPerSurplus.
            decimal decLastPerSurplus = 0;//上次结转余额

            string strRenderCustName = "";//缴款人
            decimal decSurplusAmount = 0;//结转余额
            long lngUseRepID = 0;//关联收费流水ID
            decimal decPrepaidAmount = 0;//金额合计
            int intIsDelete = 0;//是否删除

            //打印凭证
            string strBillBankName = "";//开单银行
            string strBankAccount = "";//银行账号
            string strReferReason = "";//冲暂存款原因

            string strBillsDate2 = "";//收款日期
            #endregion

            #region 赋值，金额、面积总计、费用笔数
            // decCutpayment, decReceAmount, decSumSurcharge and decSumRoomRebate are filled by
            // reference in CombZCRows. The other amounts here are derived inside the page loop.
            decimal decCutpayment = 0; //本次减免金额

            decimal decBCJZ = 0; //本次结转余额 

            decimal decPaidAmount = 0;//实收金额

            decimal decReceAmount = 0; //实付金额
            decimal decSumUndueAmount = 0m;//预付款总额
            decimal decSumSurcharge = 0;//滞纳金总额
            decimal decSumRoomRebate = 0;//房间转账结算总金额

            decimal decLastSumPrecAmount = 0;//上次预交款余额
            decimal decThisPerSurplus = 0;//本次结转金额
            #endregion

            #region 打印信息变量

            // The name lookup uses LoginCommID parsed to an int, while the title, page-size and
            // tag choices below compare the original LoginCommID string.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            // The region code feeds the default title and a page-size override further down.
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string strReportTitle = "";//报表标题

            #endregion

            #region 表格信息变量

            //查询参数
            long lngReceID = AppGlobal.StrToLong(strReceID);
            // intCommID goes to the detail query, the report delete and insert, and GetPageRow. It
            // is also compared with 126703 when the payer tag is chosen.
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            //表格参数
            System.Data.DataTable ReceTable = null;
            #endregion
            #endregion

            #region 获取表格信息
            // Only types "1" and "3" query a header. Any other type leaves ReceTable null and
            // skips the field copy, though the detail query below still runs with
            // StrToInt(strReceiptType).
            if (strReceiptType == "1")  //物管收费
            {
                // ReceID is the only field set on the filter object before it is passed by ref to
                // the filter call.
                DBComTables.Charges.TbHSPRFeesReceipts obj = new DBComTables.Charges.TbHSPRFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref obj);
            }
            else if (strReceiptType == "3")  //预收费用收款单
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts obj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref obj);
            }
            // Only the first row is read. Any further rows are ignored.
            if (ReceTable != null && ReceTable.Rows.Count > 0)
            {
                // A DBNull column value reads as an empty string through ToString, so text fields
                // stay empty and StrToDec/StrToInt receive empty text for missing numbers.
                strReceMemo = ReceTable.Rows[0]["ReceMemo"].ToString();
                strBillsSign = ReceTable.Rows[0]["BillsSign"].ToString();
                strCustID = ReceTable.Rows[0]["CustID"].ToString();
                strRoomID = ReceTable.Rows[0]["RoomID"].ToString();
                strChargeMode = ReceTable.Rows[0]["ChargeMode"].ToString();
                strUserCode = ReceTable.Rows[0]["UserCode"].ToString();
                strUserName = ReceTable.Rows[0]["UserName"].ToString();
                strBillsDate = ReceTable.Rows[0]["BillsDate"].ToString();
                strPrintTimes = ReceTable.Rows[0]["PrintTimes"].ToString();
                strCustName = ReceTable.Rows[0]["CustName"].ToString();
                strRoomSign = ReceTable.Rows[0]["RoomSign"].ToString();
                strAuditUserName = ReceTable.Rows[0]["AuditUserName"].ToString();
                decLastPerSurplus = AppGlobal.StrToDec(ReceTable.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = ReceTable.Rows[0]["RenderCustName"].ToString();
                // An empty RenderCustName falls back to the customer name, so the payer tag shows
                // the customer when no separate payer was recorded.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                // SurplusAmount is the closing carry-over. Minus PerSurplus it gives the
                // carry-over change printed for this receipt; for example, 30 − 20 = 10.
                decSurplusAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(ReceTable.Rows[0]["UseRepID"].ToString());

                // PrecAmount becomes decPrepaidAmount, from which the previous advance balance is
                // subtracted on each page.
                decPrepaidAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["PrecAmount"].ToString());

                intIsDelete = AppGlobal.StrToInt(ReceTable.Rows[0]["IsDelete"].ToString());

                //打印凭证
                strBillBankName = ReceTable.Rows[0]["BillBankName"].ToString();
                strBankAccount = ReceTable.Rows[0]["BankAccount"].ToString();
                // Account values of eight or more characters keep their first eight characters and
                // get five asterisks appended; for example, "ABCDEFGHIJ" becomes "ABCDEFGH*****".
                // Shorter values pass through unchanged. Of the three layouts here, only ZCA masks
                // the account.
                if (strBankAccount.Length >= 8)
                {
                    strBankAccount = strBankAccount.Substring(0, 8) + "*****";
                }
                // ReferReason and IsDelete are passed to GetPageRow as read, without further
                // checks here.
                strReferReason = ReceTable.Rows[0]["ReferReason"].ToString();
                strBillsDate2 = AppGlobal.StrToDate(ReceTable.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            // When the header has no operator code, the login user's code is taken instead.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The header table is disposed once its first row has been copied into locals. After
            // this, the report rows for this community and login user are deleted before any new
            // page is built.
            if (ReceTable != null) { ReceTable.Dispose(); }
            #endregion

            //预删除打印临时表数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //生成明细临时表结构
            System.Data.DataTable DetailTable = CreDataTableZCTemp();

            #region 生成明细
            //查询收费明细
            System.Data.DataTable objTableTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            //合并条目
            StringBuilder strCode = new StringBuilder("");
            // Both pattern builders stay empty in this layout, so CombZCRows receives empty
            // strings for the code and execute patterns. A3 is the layout here that fills them.
            StringBuilder strExecuteStr = new StringBuilder("");
            // CombZCRows adds rows to DetailTable, which was created by CreDataTableZCTemp, and
            // sets the four totals by ref, with strIsComb passed through. The page count below
            // depends on how many rows it leaves.
            CombZCRows(objTableTemp, strIsComb, LoginCommID, strCode.ToString(), strExecuteStr.ToString(), ref DetailTable, ref decCutpayment, ref decReceAmount, ref decSumSurcharge, ref decSumRoomRebate, LoginSQLConnStr);

            // The raw detail table is disposed after the combine step. The pages read DetailTable
            // only.
            objTableTemp.Dispose();
            #endregion

            #region 打印信息

            // For type "1" the title depends on LoginCommID. The if-else chain stops at its first
            // match, testing exact IDs and four-character prefixes in the written order. Unmatched
            // communities get region code + community name + the standard suffix. For types other
            // than "1" and "3" the title stays empty.
            if (strReceiptType == "1")
            {
                // The Substring(0, 4) calls in these branches and in the later checks require
                // LoginCommID to have at least four characters.
                if (LoginCommID == "128602")
                {
                    strReportTitle = "甲例物业管理有限公司甲例家园项目专用收据";
                }
                else if (LoginCommID == "153208")
                {
                    strReportTitle = "乙例花园项目专用收据";
                }
                else if (LoginCommID.Substring(0, 4) == "1220")
                {
                    strReportTitle = "丙例物业管理有限责任公司财务专用收据";
                }
                else if (LoginCommID == "142001")
                {
                    strReportTitle = "丁例小区物业服务中心收据";
                }
                else if (LoginCommID.Substring(0, 4) == "1295")
                {
                    strReportTitle = strCommName + "项目专用收据";
                }
                else if (LoginCommID.Substring(0, 4) == "2098")
                {
                    strReportTitle = strCommName + "项目专用收据";
                }
                else if (LoginCommID.Substring(0, 4) == "1552")
                {
                    strReportTitle = strCommName + "物业服务中心";
                }
                else
                {
                    strReportTitle = strCorpRegionCode + strCommName + "项目专用收据";
                }
            }
            else if (strReceiptType == "3")
            {
                // Advance-fee receipts use the region code + community name form with the advance
                // marker, with no per-community branches.
                strReportTitle = strCorpRegionCode + strCommName + "项目专用收据(垫付)";
            }

            // LoadPreAmount supplies the previous advance balance, which is subtracted from
            // decPrepaidAmount on each page.
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            // A non-empty result from LoadChargeMode replaces the header's ChargeMode. An empty
            // result keeps the header value.
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }
            #endregion

            #region 第二页
            // PrintTimes is parsed once here and reused for the history lookup, GetPageRow and the
            // first-print row-height command.
            int ptm = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            // intBillType is fixed at 1 for every receipt type in this method.
            int intBillType = 1;
            // Print history is only looked up when the receipt has been printed more than once. On
            // a first print, strPrintHis stays empty.
            if (ptm > 1)
            {
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, ptm, intBillType, LoginSQLConnStr);
            }
            #endregion
            #region 页码操作

            int intMultiples = 0;           //共几页
            // The default is 10 rows per page. The checks below can change it before the page
            // count is taken.
            int intLimit = 10;              //每页显示记录数
            // These overrides run in order, so the last matching one wins. A region code
            // containing "miredor" sets 4 rows per page even when a property prefix matched
            // earlier.
            if (LoginCommID.Substring(0, 4) == "2098")
            {
                intLimit = 5;
            }
            if (LoginCommID.Substring(0, 4) == "6014")
            {
                intLimit = 3;
            }
            if (strCorpRegionCode.Contains("miredor"))
            {
                intLimit = 4;
            }
            // The page count is the ceiling of rows over intLimit. For example, 23 rows at 10 per
            // page leave remainder 3, giving 2 + 1 = 3 pages, while 20 rows give exactly 2. With
            // no rows the count is 0 and the loop below inserts nothing.
            if (DetailTable.Rows.Count % intLimit == 0)
            {
                intMultiples = DetailTable.Rows.Count / intLimit;
            }
            else
            {
                intMultiples = DetailTable.Rows.Count / intLimit + 1;
            }

            #endregion
            #region 声明HTML

            // The header template keeps $Name$ tokens for later filling. Only the room code is
            // inserted directly, and SecurityElement.Escape turns characters such as < and & in it
            // into XML entities.
            StringBuilder strRep = new StringBuilder("");
            strRep.Append("<head>$RepHead$</head>");//单位名称

            strRep.Append("<yqr>业主名称：$CustName$</yqr>");
            strRep.Append("<RoomSign>房屋编号：" + System.Security.SecurityElement.Escape(strRoomSign) + "</RoomSign>");
            strRep.Append("<skrq>$F_BillsDate$</skrq>");
            // The "(page/total)" suffix is left off only when there is exactly one page. With zero
            // pages the suffixed form is chosen, but no page is produced.
            if (intMultiples == 1)
            {
                strRep.Append("<pjh>单号：No.$BillsSign$</pjh>");
            }
            else
            {
                strRep.Append("<pjh>单号：No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // strArray and strValue are passed together to GetPageRow and line up by index: "fymc"
            // pairs with CostName and "ss" with PaidAmount. Both arrays must keep the same length
            // and order.
            string[] strArray ={"fymc",
                                "kssj",
                                "jssj",
                                "qm",
                                "zm",
                                "yl",
                                "dj",
                                "ys",
                                "cx",
                                "ss"};
            string[] strValue ={
                                "CostName",
                                "FeesStateDate",
                                "FeesEndDate",
                                "BeginNum",
                                "EndNum",
                                "Amount",
                                "Stand",
                                "DueAmount",
                                "WaivAmount",
                                "PaidAmount"};
            // Footer tags come in dx/xx pairs that carry the same token, for example
            // $SumDueAmount$ twice. The tokens refer to the totals computed in the page loop.
            StringBuilder strFooter = new StringBuilder("");
            strFooter.Append("<dxys>$SumDueAmount$</dxys>");
            strFooter.Append("<xxys>$SumDueAmount$</xxys>");
            strFooter.Append("<dxcx>$SumWaivAmount$</dxcx>");
            strFooter.Append("<xxcx>$SumWaivAmount$</xxcx>");
            strFooter.Append("<dxss>$PaidAmount$</dxss>");
            strFooter.Append("<xxss>$PaidAmount$</xxss>");
            strFooter.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            strFooter.Append("<bccd>$OffsetPrecAmount$</bccd>");
            strFooter.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            strFooter.Append("<scjzye>$LastPerSurplus$</scjzye>");
            strFooter.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            strFooter.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            strFooter.Append("<skfs>$ChargeMode$</skfs>");
            strFooter.Append("<fkyh>$BankName$</fkyh>");
            strFooter.Append("<zh>$BankAccount$</zh>");
            // The print time is the server's current time when this runs, formatted by
            // DateTime.ToString under the current culture. It is inserted as text, not as a token.
            strFooter.Append("<dysj>" + System.DateTime.Now.ToString() + "</dysj>");
            // Communities with prefix "1300" get an extra stamp tag naming the community, escaped
            // like the room code.
            if (LoginCommID.Substring(0, 4) == "1300")
            {
                strFooter.Append("<lk>收款单位:" + System.Security.SecurityElement.Escape(strCommName) + "（盖章）</lk>");
            }

            StringBuilder strReceMemoRep = new StringBuilder("");
            strReceMemoRep.Append("<zbz>$ReceMemo$</zbz>");
            strReceMemoRep.Append("<skr>$UserName$</skr>");
            // Three community cases print the collection time without the label prefix. Every
            // other community gets the labelled form.
            if (LoginCommID == "174401")
            {
                strReceMemoRep.Append("<sksj>$BillsDate$</sksj>");
            }
            else if (LoginCommID == "174402")
            {
                strReceMemoRep.Append("<sksj>$BillsDate$</sksj>");
            }
            else if (LoginCommID.Substring(0, 4) == "1862")
            {
                strReceMemoRep.Append("<sksj>$BillsDate$</sksj>");
            }
            else
            {
                strReceMemoRep.Append("<sksj>收款时间:$BillsDate$</sksj>");
            }

            // Community 126703 gets an empty payer tag. All others get the $RenderCustName$ token,
            // whose value is RenderCustName or, when that was empty, the customer name.
            if(intCommID!=126703)
            {
                strReceMemoRep.Append("<jkr2>$RenderCustName$</jkr2>");
            }
            else
            {
                strReceMemoRep.Append("<jkr2></jkr2>");
            }
            #endregion

            #region 循环明细

            // Each pass builds one page: GetPageRow fills strNewRow and strReportcode for page
            // index i, the layout commands are appended, and the pair is stored.
            for (int i = 0; i < intMultiples; i++)
            {

                // New builders on each pass keep one page's row and commands out of the next
                // page's insert.
                StringBuilder strNewRow = new StringBuilder("");
                StringBuilder strReportcode = new StringBuilder("");

                // These four totals depend only on values fixed before the loop, so every page
                // carries the same figures. For example, receipt amount 100, surcharge 5 and
                // previous carry-over 20 give decSumUndueAmount = 125, and paid-cut amount 90 plus
                // surcharge 5 gives decPaidAmount = 95.
                decSumUndueAmount = decReceAmount + decSumSurcharge + decLastPerSurplus;    //本次优惠
                decPaidAmount = decCutpayment + decSumSurcharge;        //实收金额
                // decBCJZ is the prepaid amount minus the previous advance balance; for example,
                // 500 − 300 = 200. It is passed as the current advance payment argument.
                decBCJZ = decPrepaidAmount - decLastSumPrecAmount;     //本次预交款
                decThisPerSurplus = decSurplusAmount - decLastPerSurplus;                            //本次结转金额

                // GetPageRow receives the paging values (total pages, index and rows per page),
                // the header fields, the derived totals, the three templates and the tag/column
                // arrays. Its two ref builders come back holding the page row and its command
                // text.
                GetPageRow(DetailTable,
                    intMultiples,
                    i,
                    intLimit,
                    ref strNewRow,
                    ref strReportcode,
                    strReportTitle,
                    strCommName,
                    strCustName,
                    strRoomSign,
                    strBillsDate,
                    strBillsSign,
                    decPaidAmount,
                    decSumUndueAmount,
                    decSumRoomRebate,
                    decPrepaidAmount,//预交款
                    decLastSumPrecAmount,//预交款余额
                    decBCJZ,//本次预交款
                    decThisPerSurplus,
                    decLastPerSurplus,//结转余额
                    decSurplusAmount,
                    strChargeMode,
                    strBillBankName,
                    strBankAccount,
                    strReceMemo,
                    strUserName,
                    strRenderCustName,
                    strReferReason,
                    strAuditUserName,
                    strPrintHis,
                    ptm,
                    intIsDelete,
                    intCommID,
                    strRep.ToString(),
                    strFooter.ToString(),
                    strReceMemoRep.ToString(),
                    strArray,
                    strValue, true);



                // The SetRowHeight command is added only when PrintTimes parses to exactly 1, with
                // the row 23 + 24·i: 23 for the first page, 47 for the second and 71 for the
                // third.
                if (ptm == 1)
                {
                    int hw2 = 23 + i * 24;
                    strReportcode.Append("<COMMAND> SetRowHeight " + hw2 + ",0</COMMAND>");
                }

                // Prefixes "1258" and "1302" add an image command whose row is written as an
                // expression over the $RowNum$ token rather than as a computed number.
                if (LoginCommID.Substring(0, 4) == "1258")
                {
                    strReportcode.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
                }
                if (LoginCommID.Substring(0, 4) == "1302")
                {
                    strReportcode.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hw01.jpg\",402</COMMAND>");
                }
                // Each page is stored with the same community and login user that the earlier
                // delete used, plus the bill date, customer, room and bill number from the header.
                this.InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strNewRow.ToString(), strReportcode.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        #endregion

        #region 正式收据A2
        /// <summary>
        /// 正式收据A2
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrintA2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //判断主键是否为0
            if (strReceID == "" || strReceID == "0")
            {
                // As in ZCA, nothing is queried, deleted or inserted for an empty or "0" ID.
                return;
            }

            #region 局部变量

            #region 赋值信息变量
            // The header defaults match ZCA. When no header row is found they reach GetPageRow
            // unchanged.
            string strReceMemo = "";//收据备注
            string strBillsSign = "";//收费流水号
            string strCustID = "";//客户ID
            string strRoomID = "";//房屋ID
            string strChargeMode = "";//收款方式
            string strUserCode = "";//操作人
            string strUserName = "";//操作人姓名
            string strBillsDate = "";//收款日期
            string strPrintTimes = "";//打印次数
            string strCustName = "";//客户名称
            string strRoomSign = "";//房屋编码
            string strAuditUserName = "";//复核人员
            decimal decLastPerSurplus = 0;//上次结转余额

            string strRenderCustName = "";//缴款人
            decimal decSurplusAmount = 0;//结转余额
            long lngUseRepID = 0;//关联收费流水ID
            decimal decPrepaidAmount = 0;//金额合计
            int intIsDelete = 0;//是否删除

            //打印凭证
            string strBillBankName = "";//开单银行
            string strBankAccount = "";//银行账号
            string strReferReason = "";//冲暂存款原因

            string strBillsDate2 = "";//收款日期
            #endregion

            #region 赋值，金额、面积总计、费用笔数
            decimal decCutpayment = 0; //本次减免金额

            decimal decBCJZ = 0; //本次结转余额 

            decimal decPaidAmount = 0;//实收金额

            decimal decReceAmount = 0; //实付金额
            decimal decSumUndueAmount = 0m;//预付款总额
            decimal decSumSurcharge = 0;//滞纳金总额
            decimal decSumRoomRebate = 0;//房间转账结算总金额

            decimal decLastSumPrecAmount = 0;//上次预交款余额
            decimal decThisPerSurplus = 0;//本次结转金额
            #endregion

            #region 打印信息变量

            // The community name and region code build the title and are also passed to
            // GetPageRow.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string strReportTitle = "";//报表标题

            #endregion

            #region 表格信息变量

            //查询参数
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            //表格参数
            System.Data.DataTable ReceTable = null;

            string strDetailCondition = "";
            #endregion
            #endregion

            #region 获取表格信息
            // Header source selection matches ZCA: "1" reads fee receipts, "3" reads advance-fee
            // receipts, and any other value leaves no header.
            if (strReceiptType == "1")  //物管收费
            {
                DBComTables.Charges.TbHSPRFeesReceipts obj = new DBComTables.Charges.TbHSPRFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref obj);
            }
            else if (strReceiptType == "3")  //预收费用收款单
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts obj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref obj);
            }
            if (ReceTable != null && ReceTable.Rows.Count > 0)
            {
                strReceMemo = ReceTable.Rows[0]["ReceMemo"].ToString();
                strBillsSign = ReceTable.Rows[0]["BillsSign"].ToString();
                strCustID = ReceTable.Rows[0]["CustID"].ToString();
                strRoomID = ReceTable.Rows[0]["RoomID"].ToString();
                strChargeMode = ReceTable.Rows[0]["ChargeMode"].ToString();
                strUserCode = ReceTable.Rows[0]["UserCode"].ToString();
                strUserName = ReceTable.Rows[0]["UserName"].ToString();
                strBillsDate = ReceTable.Rows[0]["BillsDate"].ToString();
                strPrintTimes = ReceTable.Rows[0]["PrintTimes"].ToString();
                strCustName = ReceTable.Rows[0]["CustName"].ToString();
                strRoomSign = ReceTable.Rows[0]["RoomSign"].ToString();
                strAuditUserName = ReceTable.Rows[0]["AuditUserName"].ToString();
                decLastPerSurplus = AppGlobal.StrToDec(ReceTable.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = ReceTable.Rows[0]["RenderCustName"].ToString();
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(ReceTable.Rows[0]["UseRepID"].ToString());

                decPrepaidAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["PrecAmount"].ToString());
                // A non-zero total from LoadOldSumPrecAmount replaces the PrecAmount column. A
                // zero result keeps the column value. This changes decPrepaidAmount and the current
                // advance payment on every page.
                decimal precF = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                if (precF != 0)
                {
                    decPrepaidAmount = precF;
                }

                intIsDelete = AppGlobal.StrToInt(ReceTable.Rows[0]["IsDelete"].ToString());

                //打印凭证
                strBillBankName = ReceTable.Rows[0]["BillBankName"].ToString();
                // Unlike ZCA, the bank account is passed on unmasked.
                strBankAccount = ReceTable.Rows[0]["BankAccount"].ToString();
                strReferReason = ReceTable.Rows[0]["ReferReason"].ToString();
                strBillsDate2 = AppGlobal.StrToDate(ReceTable.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (ReceTable != null) { ReceTable.Dispose(); }
            #endregion

            //预删除打印临时表数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //生成明细临时表结构
            System.Data.DataTable DetailTable = CreDataTableTemp();

            #region 生成明细
            //查询收费明细
            strDetailCondition = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";
            // The detail query takes the community, receipt ID and numeric receipt type as
            // separate arguments.
            System.Data.DataTable objTableTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            //合并条目
            StringBuilder strCode = new StringBuilder("");
            StringBuilder strExecuteStr = new StringBuilder("");
            // A2 uses CombRows with the table from CreDataTableTemp instead of the ZC variants,
            // and it passes empty code and execute patterns.
            CombRows(objTableTemp, strIsComb, LoginCommID, strCode.ToString(), strExecuteStr.ToString(), ref DetailTable, ref decCutpayment, ref decReceAmount, ref decSumSurcharge, ref decSumRoomRebate, LoginSQLConnStr);

            objTableTemp.Dispose();
            #endregion

            #region 打印信息

            // The title does not depend on the community here. The receipt type alone picks the
            // standard or advance form, and other types leave the title empty.
            if (strReceiptType == "1")
            {
                strReportTitle = strCorpRegionCode + strCommName + "专用收据";

            }
            else if (strReceiptType == "3")
            {
                strReportTitle = strCorpRegionCode + strCommName + "专用收据(垫付)";
            }

            // The previous advance balance and the payment mode are loaded as in ZCA. A non-empty
            // mode replaces the header's value.
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }
            #endregion

            #region 第二页
            // PrintTimes drives the history lookup, which runs only above 1, and the row-height
            // command, which is added only at exactly 1.
            int ptm = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int intBillType = 1;
            if (ptm > 1)
            {
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, ptm, intBillType, LoginSQLConnStr);
            }
            #endregion
            #region 页码操作

            int intMultiples = 0;           //共几页
            // A fixed 5 rows per page with no overrides. For example, 12 rows give 2 + 1 = 3
            // pages, and 10 rows give 2.
            int intLimit = 5;              //每页显示记录数
            if (DetailTable.Rows.Count % intLimit == 0)
            {
                intMultiples = DetailTable.Rows.Count / intLimit;
            }
            else
            {
                intMultiples = DetailTable.Rows.Count / intLimit + 1;
            }

            #endregion
            #region 声明HTML
            StringBuilder strRep = new StringBuilder("");
            strRep.Append("<head>$RepHead$</head>");//单位名称

            // Unlike ZCA, the customer and bill-number tags carry no text label and there is no
            // room tag. The room code appears instead as the first detail column.
            strRep.Append("<yqr>$CustName$</yqr>");
            strRep.Append("<skrq>$F_BillsDate$</skrq>");
            if (intMultiples == 1)
            {
                strRep.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                strRep.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // Ten tag/column pairs, matched by index: "dybh" with RoomSign through "bz" with Memo.
            // The period tag reads YearMonth and "je" reads TotalAmount.
            string[] strArray ={"dybh",
                                "fymc",
                                "fyqj",
                                "qd",
                                "zd",
                                "yl",
                                "dj",
                                "znj",
                                "je",
                                "bz"};
            string[] strValue ={
                                "RoomSign",
                                "CostName",
                                "YearMonth",
                                "BeginNum",
                                "EndNum",
                                "Amount",
                                "Stand",
                                "LateFeeAmount",
                                "TotalAmount",
                                "Memo"};


            // The footer uses the same tokens as ZCA, with the paid pair placed before the waived
            // pair and no print-time or stamp tag.
            StringBuilder strFooter = new StringBuilder("");
            strFooter.Append("<dxys>$SumDueAmount$</dxys>");
            strFooter.Append("<xxys>$SumDueAmount$</xxys>");
            strFooter.Append("<dxss>$PaidAmount$</dxss>");
            strFooter.Append("<xxss>$PaidAmount$</xxss>");
            strFooter.Append("<dxcx>$SumWaivAmount$</dxcx>");
            strFooter.Append("<xxcx>$SumWaivAmount$</xxcx>");
            strFooter.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            strFooter.Append("<bccd>$OffsetPrecAmount$</bccd>");
            strFooter.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            strFooter.Append("<scjzye>$LastPerSurplus$</scjzye>");
            strFooter.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            strFooter.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            strFooter.Append("<skfs>$ChargeMode$</skfs>");
            strFooter.Append("<fkyh>$BankName$</fkyh>");
            strFooter.Append("<zh>$BankAccount$</zh>");
            StringBuilder strReceMemoRep = new StringBuilder("");
            strReceMemoRep.Append("<zbz>$ReceMemo$</zbz>");
            strReceMemoRep.Append("<skr>$UserName$</skr>");
            strReceMemoRep.Append("<sksj>收款时间:$BillsDate$</sksj>");
            // The payer tag is always present in this layout, with no community exception.
            strReceMemoRep.Append("<jkr2>$RenderCustName$</jkr2>");

            #endregion

            #region 循环明细

            // The per-page totals are recomputed on each pass from fixed inputs, as in ZCA.
            // decPrepaidAmount may already hold the LoadOldSumPrecAmount total.
            for (int i = 0; i < intMultiples; i++)
            {
                StringBuilder strNewRow = new StringBuilder("");
                StringBuilder strReportcode = new StringBuilder("");

                decSumUndueAmount = decReceAmount + decSumSurcharge + decLastPerSurplus;    //本次优惠
                decPaidAmount = decCutpayment + decSumSurcharge;        //实收金额
                decBCJZ = decPrepaidAmount - decLastSumPrecAmount;     //本次预交款
                decThisPerSurplus = decSurplusAmount - decLastPerSurplus;                            //本次结转金额

                GetPageRow(DetailTable, intMultiples, i, intLimit, ref strNewRow, ref strReportcode, strReportTitle, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign,
                    decPaidAmount,//实收金额
                    decSumUndueAmount,//优惠
                    decSumRoomRebate,//转账
                    decPrepaidAmount,//预交款
                    decLastSumPrecAmount,//预交款余额
                    decBCJZ,//本次预交款
                    decThisPerSurplus,
                    decLastPerSurplus,//结转余额
                    decSurplusAmount,
                    strChargeMode,
                    strBillBankName,
                    strBankAccount,
                    strReceMemo,
                    strUserName,
                    strRenderCustName,
                    strReferReason,
                    strAuditUserName,
                    strPrintHis,
                    ptm,
                    intIsDelete,
                    intCommID,
                    strRep.ToString(),
                    strFooter.ToString(),
                    strReceMemoRep.ToString(),
                    strArray,
                    strValue, true);



                if (ptm == 1)
                {
                    // The first-print row uses 22 + 23·i here: 22, 45 and 68 for pages 0 to 2.
                    int hw3 = 22 + i * 23;
                    strReportcode.Append("<COMMAND> SetRowHeight " + hw3 + ",0</COMMAND>");
                }
                // On multi-page receipts, every page except the last gets two more SetRowHeight
                // commands whose rows are expressions over $RowNum$ (15 + 23·RowNum and 16 +
                // 23·RowNum). The final page gets neither.
                if (intMultiples > 1)
                {

                    int hd3 = 15 + i * 23;
                    int hd3_up = 16 + i * 23;
                    if ((i + 1) < intMultiples)
                    {
                        strReportcode.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                        strReportcode.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                    }
                }

                //报表代码保存
                this.InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strNewRow.ToString(), strReportcode.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        #endregion

        #region 正式收据A3
        /// <summary>
        /// 正式收据A3
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrintA3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            //判断主键是否为0
            if (strReceID == "" || strReceID == "0")
            {
                // The same ID guard as the other layouts: nothing runs for an empty or "0" ID.
                return;
            }

            #region 局部变量

            #region 赋值信息变量
            string strReceMemo = "";//收据备注
            string strBillsSign = "";//收费流水号
            string strCustID = "";//客户ID
            string strRoomID = "";//房屋ID
            string strChargeMode = "";//收款方式
            string strUserCode = "";//操作人
            string strUserName = "";//操作人姓名
            string strBillsDate = "";//收款日期
            string strPrintTimes = "";//打印次数
            string strCustName = "";//客户名称
            string strRoomSign = "";//房屋编码
            string strAuditUserName = "";//复核人员
            decimal decLastPerSurplus = 0;//上次结转余额

            string strRenderCustName = "";//缴款人
            decimal decSurplusAmount = 0;//结转余额
            long lngUseRepID = 0;//关联收费流水ID
            decimal decPrepaidAmount = 0;//金额合计
            int intIsDelete = 0;//是否删除

            //打印凭证
            string strBillBankName = "";//开单银行
            string strBankAccount = "";//银行账号
            string strReferReason = "";//冲暂存款原因

            string strBillsDate2 = "";//收款日期
            #endregion

            #region 赋值，金额、面积总计、费用笔数
            decimal decCutpayment = 0; //本次减免金额

            decimal decBCJZ = 0; //本次结转余额 

            decimal decPaidAmount = 0;//实收金额

            decimal decReceAmount = 0; //实付金额
            decimal decSumUndueAmount = 0m;//预付款总额
            decimal decSumSurcharge = 0;//滞纳金总额
            decimal decSumRoomRebate = 0;//房间转账结算总金额

            decimal decLastSumPrecAmount = 0;//上次预交款余额
            decimal decThisPerSurplus = 0;//本次结转金额
            #endregion

            #region 打印信息变量

            // The community name and region code form the title here, joined by a middle dot.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string strReportTitle = "";//报表标题

            #endregion

            #region 表格信息变量

            //查询参数
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            //表格参数
            System.Data.DataTable ReceTable = null;
            #endregion
            #endregion

            #region 获取表格信息
            if (strReceiptType == "1")  //物管收费
            {
                DBComTables.Charges.TbHSPRFeesReceipts obj = new DBComTables.Charges.TbHSPRFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref obj);
            }
            else if (strReceiptType == "3")  //预收费用收款单
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts obj = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                obj.ReceID = lngReceID;
                ReceTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref obj);
            }
            // Header fields are copied as in ZCA, with DBNull values reading as empty strings.
            if (ReceTable != null && ReceTable.Rows.Count > 0)
            {
                strReceMemo = ReceTable.Rows[0]["ReceMemo"].ToString();
                strBillsSign = ReceTable.Rows[0]["BillsSign"].ToString();
                strCustID = ReceTable.Rows[0]["CustID"].ToString();
                strRoomID = ReceTable.Rows[0]["RoomID"].ToString();
                strChargeMode = ReceTable.Rows[0]["ChargeMode"].ToString();
                strUserCode = ReceTable.Rows[0]["UserCode"].ToString();
                strUserName = ReceTable.Rows[0]["UserName"].ToString();
                strBillsDate = ReceTable.Rows[0]["BillsDate"].ToString();
                strPrintTimes = ReceTable.Rows[0]["PrintTimes"].ToString();
                strCustName = ReceTable.Rows[0]["CustName"].ToString();
                strRoomSign = ReceTable.Rows[0]["RoomSign"].ToString();
                strAuditUserName = ReceTable.Rows[0]["AuditUserName"].ToString();
                decLastPerSurplus = AppGlobal.StrToDec(ReceTable.Rows[0]["PerSurplus"].ToString());
                strRenderCustName = ReceTable.Rows[0]["RenderCustName"].ToString();
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(ReceTable.Rows[0]["UseRepID"].ToString());

                // Unlike A2, PrecAmount is used as read, with no LoadOldSumPrecAmount override.
                decPrepaidAmount = AppGlobal.StrToDec(ReceTable.Rows[0]["PrecAmount"].ToString());

                intIsDelete = AppGlobal.StrToInt(ReceTable.Rows[0]["IsDelete"].ToString());

                //打印凭证
                strBillBankName = ReceTable.Rows[0]["BillBankName"].ToString();
                // As in A2, the account is passed on unmasked.
                strBankAccount = ReceTable.Rows[0]["BankAccount"].ToString();
                strReferReason = ReceTable.Rows[0]["ReferReason"].ToString();
                strBillsDate2 = AppGlobal.StrToDate(ReceTable.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (ReceTable != null) { ReceTable.Dispose(); }
            #endregion

            //预删除打印临时表数据
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //生成明细临时表结构
            System.Data.DataTable DetailTable = CreDataTableTemp();

            #region 生成明细
            //查询收费明细
            System.Data.DataTable objTableTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            //合并条目
            StringBuilder strCode = new StringBuilder("");
            // A3 is the layout here that gives the combine step non-empty patterns. The code
            // pattern joins start reading, end reading and the fee period with semicolons, and the
            // execute pattern holds the period alone, all as $Name$ tokens passed to CombRows.
            StringBuilder strExecuteStr = new StringBuilder("");
            strCode.Append("起数:$StartDegree$");
            strCode.Append(";止数:$EndDegree$");
            strCode.Append(";$FeesStateDate$--$FeesEndDate$");
            strExecuteStr.Append("$FeesStateDate$--$FeesEndDate$");
            CombRows(objTableTemp, strIsComb, LoginCommID, strCode.ToString(), strExecuteStr.ToString(), ref DetailTable, ref decCutpayment, ref decReceAmount, ref decSumSurcharge, ref decSumRoomRebate, LoginSQLConnStr);

            objTableTemp.Dispose();
            #endregion
            #region 打印信息


            // Type "3" adds the advance marker to the title. Types other than "1" and "3" leave
            // the title empty.
            if (strReceiptType == "1")
            {
                strReportTitle = strCorpRegionCode + "·" + strCommName + "专用收据";
            }
            else if (strReceiptType == "3")
            {
                strReportTitle = strCorpRegionCode + "·" + strCommName + "专用收据(垫付)";
            }

            // The previous advance balance and the payment mode override are loaded as in the
            // other two layouts.
            decLastSumPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);
            string strLoadChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (strLoadChargeMode != "")
            {
                strChargeMode = strLoadChargeMode;
            }
            #endregion

            #region 第二页
            int ptm = AppGlobal.StrToInt(strPrintTimes);
            string strPrintHis = "";
            int intBillType = 1;
            if (ptm > 1)
            {
                strPrintHis = GetPrintHis(lngReceID, intCommID, strBillsSign, ptm, intBillType, LoginSQLConnStr);
            }
            #endregion
            #region 页码操作

            int intMultiples = 0;           //共几页
            // Ten rows per page with no overrides. For example, 25 rows give 2 + 1 = 3 pages.
            int intLimit = 10;              //每页显示记录数

            if (DetailTable.Rows.Count % intLimit == 0)
            {
                intMultiples = DetailTable.Rows.Count / intLimit;
            }
            else
            {
                intMultiples = DetailTable.Rows.Count / intLimit + 1;
            }

            #endregion
            #region 声明HTML

            StringBuilder strRep = new StringBuilder("");
            // Community 121003 gets a fixed heading text in place of the $RepHead$ token that
            // every other community receives.
            if (intCommID == 121003)
            {
                strRep.Append("<head>" + "戊例物业服务有限公司分公司.戊例小区专用收据" + "</head>");
            }
            else
            {
                strRep.Append("<head>$RepHead$</head>");//单位名称
            }
            // The customer tag carries a label here, and no room tag is emitted.
            strRep.Append("<yqr>客户名称:$CustName$</yqr>");
            strRep.Append("<skrq>$F_BillsDate$</skrq>");
            if (intMultiples == 1)
            {
                strRep.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                strRep.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }
            // Eight tag/column pairs, with no start or end reading columns. The period tag "fyqj"
            // reads Summary rather than YearMonth as in A2.
            string[] strArray ={ "dybh",//房屋编码
                                "fymc",//费用名称
                                "fyqj",//费用期间
                                "yl",//用量
                                "dj",//单价
                                "znj",//滞纳金
                                "je",//金额
                                "bz"};//备注

            string[] strValue ={
                                "RoomSign",//房屋编码
                                "CostName",//费用名称
                                "Summary",//计费说明
                                "Amount",//用量
                                "Stand",//单价
                                "LateFeeAmount",//滞纳金
                                "TotalAmount",//金额
                                "Memo"};//备注

            // The footer tokens match ZCA minus the print-time and stamp tags.
            StringBuilder strFooter = new StringBuilder("");
            strFooter.Append("<dxys>$SumDueAmount$</dxys>");
            strFooter.Append("<xxys>$SumDueAmount$</xxys>");
            strFooter.Append("<dxcx>$SumWaivAmount$</dxcx>");
            strFooter.Append("<xxcx>$SumWaivAmount$</xxcx>");
            strFooter.Append("<dxss>$PaidAmount$</dxss>");
            strFooter.Append("<xxss>$PaidAmount$</xxss>");
            strFooter.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            strFooter.Append("<bccd>$OffsetPrecAmount$</bccd>");
            strFooter.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            strFooter.Append("<scjzye>$LastPerSurplus$</scjzye>");
            strFooter.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            strFooter.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            strFooter.Append("<skfs>$ChargeMode$</skfs>");
            strFooter.Append("<fkyh>$BankName$</fkyh>");
            strFooter.Append("<zh>$BankAccount$</zh>");
            // The memo block has no payer tag in this layout, so RenderCustName reaches GetPageRow
            // but not this template.
            StringBuilder strReceMemoRep = new StringBuilder("");
            strReceMemoRep.Append("<zbz>$ReceMemo$</zbz>");
            strReceMemoRep.Append("<skr>$UserName$</skr>");
            strReceMemoRep.Append("<sksj>收款时间:$BillsDate$</sksj>");
            #endregion

            #region 循环明细

            // One page per pass, with the same fixed totals on every page and a new pair of
            // builders each time.
            for (int i = 0; i < intMultiples; i++)
            {
                StringBuilder strNewRow = new StringBuilder("");
                StringBuilder strReportcode = new StringBuilder("");

                decSumUndueAmount = decReceAmount + decSumSurcharge + decLastPerSurplus;    //本次优惠
                decPaidAmount = decCutpayment + decSumSurcharge;        //实收金额
                decBCJZ = decPrepaidAmount - decLastSumPrecAmount;     //本次预交款
                decThisPerSurplus = decSurplusAmount - decLastPerSurplus;                            //本次结转金额

                GetPageRow(DetailTable, intMultiples, i, intLimit, ref strNewRow, ref strReportcode, strReportTitle, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign,
                    decPaidAmount,//实收金额
                    decSumUndueAmount,//优惠
                    decSumRoomRebate,//转账
                    decPrepaidAmount,//预交款
                    decLastSumPrecAmount,//预交款余额
                    decBCJZ,//本次预交款
                    decThisPerSurplus,
                    decLastPerSurplus,//结转余额
                    decSurplusAmount,
                    strChargeMode,
                    strBillBankName,
                    strBankAccount,
                    strReceMemo,
                    strUserName,
                    strRenderCustName,
                    strReferReason,
                    strAuditUserName,
                    strPrintHis,
                    ptm,
                    intIsDelete,
                    intCommID,
                    strRep.ToString(),
                    strFooter.ToString(),
                    strReceMemoRep.ToString(),
                    strArray,
                    strValue, true);



                if (ptm == 1)
                {
                    // The first-print row uses 20 + 20·i here: 20, 40 and 60 for pages 0 to 2.
                    int hw2 = 20 + i * 20;
                    strReportcode.Append("<COMMAND> SetRowHeight " + hw2 + ",0</COMMAND>");
                }
                // Multi-page receipts add one expression-based SetRowHeight command (15 +
                // 20·RowNum) on every page but the last.
                if (intMultiples > 1)
                {

                    int hd3 = 15 + i * 20;
                    if ((i + 1) < intMultiples)
                    {
                        strReportcode.Append("<COMMAND>SetRowHeight (15+(20* $RowNum$)),0</COMMAND>");
                    }
                }

                //报表代码保存
                this.InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strNewRow.ToString(), strReportcode.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
