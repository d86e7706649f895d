/*
 * Builds printable receipt pages for one fee confirmation record, looked up by its receipt id, and
 * saves each page as a report receipt row. There are four such methods, and they differ in the
 * detail query, the summary templates, the rows per page and the header and footer layout. Each
 * one reads the master row through HSPR_FeesConSign_Base_Filter. CombRows then fills a template
 * table from the detail rows and totals the amounts through its ref arguments. The rows are split
 * into pages, and for each page GetPageRow renders row and command text that
 * Report_Receipt_Base_Insert stores. All state is held in locals of each method, so calls do not
 * affect one another.
 */
using System.Data;
using System.Text;

using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod
        : RepRecInterFace
    {
        /// <summary>
        /// 收据打印_出具收款确认单
        /// </summary>
        public void CreFeesConSignReceiptPrint_CDDSWY(long ReceID, string LoginSQLConnStr, string LoginCommID,
            string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region ===生成收据===
            //收款备注
            string F_ReceMemo = "";
            //单据单号
            string F_BillsSign = "";
            //客户ID
            string F_CustID = "";
            //房间ID
            string F_RoomID = "";
            //收款方式
            string F_ChargeMode = "";
            //收款员编码
            string F_ChargerCode = "";
            //收款员姓名
            string F_ChargerName = "";
            //收据日期
            string F_BillsDate = "";
            //打印次数
            string F_PrintTimes = "";
            //客户姓名
            string F_CustName = "";
            //房产名称
            string F_RoomSign = "";
            //银行名称
            string F_BankName = "";
            //银行帐号
            string F_BankAccount = "";
            //备注
            string F_RepZBZ01 = "";
            //房产地址
            string F_PropertyAddress = "";
            //交款人
            string F_CustName01 = "";
            // These totals start at zero and are filled only by CombRows through its ref
            // arguments, so they hold the detail sums only after that call has run.
            decimal F_PreAmount = 0;
            decimal F_DefaultAmount = 0;
            //预收余额
            decimal F_PerSurplus = 0;
            // Due, paid and carry-over figures are recomputed inside the page loop from the
            // totals, so each page's footer gets the same values.
            decimal F_SumDueAmount = 0;
            //结转后金额
            decimal F_SurplusAmount = 0;
            //本次结转
            decimal F_ThisPerSurplus = 0;
            //上次结余预收款金额
            decimal F_LastSumPrecAmount = 0;
            //本次冲抵的预收余额
            decimal F_PrecAmount = 0;
            // Set in the page loop as prepaid amount plus default amount.
            decimal F_PaidAmount = 0;
            //本次应收预收余额
            decimal F_ThisSumPrecAmount = 0;
            // Waived total, filled by CombRows and passed straight to GetPageRow.
            decimal F_WaivAmount = 0;
            decimal F_SumAmount = 0;

            //小区名称
            string CommName_C = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            //收费日期
            string F_ReceiptTime = "";

            // The receipt id keys both the master lookup and the detail query below.
            long F_ReceID = ReceID;
            int F_CommID = AppGlobal.StrToInt(LoginCommID);
            //使用的预收款的RepID集合 Tb_Fee_Receipt
            long F_UseRepID = 0;
            //删除
            int F_IsDelete = 0;

            #region ===生成主表信息===

            // The filter object carries only ReceID, so the master lookup is by receipt id alone.
            DBComTables.Charges.TbHSPRFeesConSign FConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FConSign.ReceID = F_ReceID;
            DataTable FConSignTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FConSign);
            // When no master row is found, every field keeps its empty or zero start value and
            // pages are still built from whatever detail rows exist.
            if (FConSignTable.Rows.Count > 0)
            {
                // Only the first returned row is read; any further rows are ignored.
                DataRow FConSignRow = FConSignTable.Rows[0];
                F_ReceMemo = FConSignRow["ReceMemo"].ToString();
                F_BillsSign = FConSignRow["BillsSign"].ToString();
                F_CustID = FConSignRow["CustID"].ToString();
                F_RoomID = FConSignRow["RoomID"].ToString();
                F_ChargeMode = FConSignRow["ChargeMode"].ToString();
                F_ChargerCode = FConSignRow["UserCode"].ToString();
                F_ChargerName = FConSignRow["UserName"].ToString();
                F_BillsDate = FConSignRow["BillsDate"].ToString();
                F_PrintTimes = FConSignRow["PrintTimes"].ToString();

                F_CustName = FConSignRow["CustName"].ToString();
                F_RoomSign = FConSignRow["RoomSign"].ToString();
                // Columns are read as text and converted with the AppGlobal helpers, so a null
                // column becomes an empty string before conversion.
                F_PerSurplus = AppGlobal.StrToDec(FConSignRow["PerSurplus"].ToString());//预收余额

                //交款人
                F_CustName01 = "";
                // The payer name was cleared just above, so this branch always runs and the payer
                // shown is the customer name.
                if (F_CustName01 == "")
                {
                    F_CustName01 = F_CustName;
                }
                // SurplusAmount is the balance after carry-over; the loop subtracts PerSurplus
                // from it to get this receipt's carry-over.
                F_SurplusAmount = AppGlobal.StrToDec(FConSignRow["SurplusAmount"].ToString());//结转后金额
                F_UseRepID = AppGlobal.StrToLong(FConSignRow["UseRepID"].ToString());//使用的预收款的RepID集合 Tb_Fee_Receipt
                F_PrecAmount = AppGlobal.StrToDec(FConSignRow["PrecAmount"].ToString());//本次冲抵的预收余额
                F_IsDelete = AppGlobal.StrToInt(FConSignRow["IsDelete"].ToString());//删除
                F_ReceiptTime = AppGlobal.StrToDate(FConSignRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // A master row with no user code, or no master row at all, falls back to the logged-in
            // user's code.
            if (F_ChargerCode == "")
            {
                F_ChargerCode = LoginUserCode;
            }
            // The table can be disposed here because every needed value has already been copied
            // into locals.
            FConSignTable.Dispose();
            #endregion

            // CreDataTableTemp supplies the empty table that CombRows fills and GetPageRow later
            // pages through.
            DataTable FieldsTable = CreDataTableTemp();

            #region ===生成明细信息===
            // This method uses the CDDS detail query; the other methods in this file call
            // different detail filters with the same community, receipt and mode arguments.
            DataTable FieldsDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_Detail_CDDSFilter(F_CommID, F_ReceID, 4);
            StringBuilder HeadItm = new StringBuilder("");
            StringBuilder DeailItm = new StringBuilder("");

            // In this method the head and detail summary templates are identical: end date and
            // standard amount placeholders with no separator between them.
            HeadItm.Append("$FeesStateEndDate$");
            HeadItm.Append("$FeesStanAmount$");
            DeailItm.Append("$FeesStateEndDate$");
            DeailItm.Append("$FeesStanAmount$");
            //费用
            CombRows(FieldsDataTable, "1", LoginCommID, HeadItm.ToString(), DeailItm.ToString(), ref FieldsTable, ref F_PreAmount,
                    ref F_SumAmount, ref F_DefaultAmount, ref F_WaivAmount, LoginSQLConnStr);
            // The source detail table is no longer needed once CombRows has copied its rows into
            // FieldsTable.
            FieldsDataTable.Dispose();
            #endregion

            //头部标题
            string FHead = "";
            //处理打印次数与收款方式
            string Loa_ChargeMode = LoadChargeMode(F_ReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode overrides the one read from the master
            // row; an empty result keeps the master value.
            if (Loa_ChargeMode != "")
            {
                F_ChargeMode = Loa_ChargeMode;
            }
            // PrintTimes arrives as text; a value that does not parse goes through StrToInt, and
            // any result of 1 or less skips the history lookup.
            int pTimes = AppGlobal.StrToInt(F_PrintTimes);
            string hisTxt = "";
            int startTimes = 1;
            // Print history text is fetched only for reprints, counting from startTimes 1, so a
            // first print has an empty history.
            if (pTimes > 1)
            {
                hisTxt = GetPrintHis(F_ReceID, F_CommID, F_BillsSign, pTimes, startTimes, LoginSQLConnStr);
            }
            int F_Multiples = 0;
            int pageNum = 4;
            // Page count is the row count divided by pageNum, rounded up: 8 rows give 8/4 = 2
            // pages and 9 rows give 9/4 + 1 = 3. With no rows the count is 0, the loop below never
            // runs and nothing is inserted.
            if (FieldsTable.Rows.Count % pageNum == 0)
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum;
            }
            else
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum + 1;
            }
            StringBuilder headItem = new StringBuilder("");
            // Head template cells use $Name$ placeholders that GetPageRow receives as one string
            // together with the values to fill them.
            headItem.Append("<head>$RepHead$</head>");
            headItem.Append("<year>$Year$</year>");
            headItem.Append("<month>$Month$</month>");
            headItem.Append("<day>$Day$</day>");
            headItem.Append("<yqr>$CustName$　　　　$RoomSign$</yqr>");
            // A single page prints the plain bill number; with more pages the number carries
            // $Page$/$Multiples$, so 3 pages show (1/3), (2/3) and (3/3).
            if (F_Multiples == 1)
            {
                headItem.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                //多张收据需打印当前页/总页数
                headItem.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //公式参数
            string[] DataField = new string[] { "fy", "zy", "je" };
            // The template cell names fy, zy and je are listed in the same order as the
            // FieldsTable columns CostName, Summary and TotalAmount, so adding a column means
            // adding it at the same position in both arrays.
            string[] PearFiled = new string[] { "CostName", "Summary", "TotalAmount" };

            //表尾
            StringBuilder FootItm = new StringBuilder("");
            // The paid amount is placed in two footer cells.
            FootItm.Append("<dxss>$PaidAmount$</dxss>");
            FootItm.Append("<xxss>$PaidAmount$</xxss>");
            // The remark cell shows only the carry-over amount, computed in the loop as
            // SurplusAmount minus PerSurplus.
            FootItm.Append("<bz>结转金额:$ThisPerSurplus$</bz>");

            StringBuilder FootItm1 = new StringBuilder("");
            //收款人
            FootItm1.Append("<skr>$UserName$</skr>");

            // One pass per page; tt is the zero-based page index handed to GetPageRow.
            for (int tt = 0; tt < F_Multiples; tt++)
            {
                // New builders on each pass keep each saved record limited to its own page's row
                // and command text.
                StringBuilder RowData = new StringBuilder("");//行数据
                StringBuilder CommandData = new StringBuilder("");//打印数据

                #region ===生成表尾===
                // Example: SumAmount 100, DefaultAmount 5 and PerSurplus 20 give a due amount of
                // 125; with PreAmount 80, the paid amount is 80 + 5 = 85.
                F_SumDueAmount = F_SumAmount + F_DefaultAmount + F_PerSurplus;
                F_PaidAmount = F_PreAmount + F_DefaultAmount;
                // LastSumPrecAmount is never loaded in this method and stays 0, so this equals
                // PrecAmount.
                F_ThisSumPrecAmount = F_PrecAmount - F_LastSumPrecAmount;
                // Example: SurplusAmount 50 and PerSurplus 20 give a carry-over of 30.
                F_ThisPerSurplus = F_SurplusAmount - F_PerSurplus;

                //表尾输出值
                decimal out_OfsPrecAmount = F_PrecAmount;//冲抵金额
                decimal out_LastSumPrecAmount = F_LastSumPrecAmount;//上次结余预收款金额
                decimal out_ThisSumPrecAmount = F_ThisSumPrecAmount;//本次应收预收余额
                decimal out_LastPerSurplus = F_PerSurplus;//上次结转余额

                #endregion
                // GetPageRow receives the whole FieldsTable with the page index, page count and
                // rows per page, and writes its output into RowData and CommandData through ref.
                GetPageRow(FieldsTable, F_Multiples, tt, pageNum, ref RowData, ref CommandData,
                    FHead, CommName_C, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign,
                    F_PaidAmount, F_SumDueAmount, F_WaivAmount, out_OfsPrecAmount, out_LastSumPrecAmount,
                    out_ThisSumPrecAmount, F_ThisPerSurplus, out_LastPerSurplus, F_SurplusAmount, F_ChargeMode,
                    F_BankName, F_BankAccount, F_ReceMemo, F_ChargerName, F_CustName01, F_RepZBZ01, F_PropertyAddress,
                    hisTxt, pTimes, F_IsDelete, F_CommID, headItem.ToString(), FootItm.ToString(), FootItm1.ToString(),
                    DataField, PearFiled, true);

                #region ===生成报表收据信息===
                // One report receipt record is inserted per page, each holding that page's
                // rendered row and command text.
                DBComTables.Charges.TbReportReceipt RepRecWR = new DBComTables.Charges.TbReportReceipt();
                RepRecWR.CommID = F_CommID;
                // RepID 0, PrintTimes 1 and IsEmpty -2 are the fixed values this method writes on
                // every page record.
                RepRecWR.RepID = 0;
                RepRecWR.PrintDate = F_BillsDate;
                RepRecWR.CustID = AppGlobal.StrToLong(F_CustID);
                RepRecWR.RoomID = AppGlobal.StrToLong(F_RoomID);
                RepRecWR.PrintTimes = 1;
                RepRecWR.UserCode = LoginUserCode;
                RepRecWR.BillsSign = F_BillsSign;
                RepRecWR.IsEmpty = -2;
                RepRecWR.Rowdata = RowData.ToString();
                RepRecWR.CommandData = CommandData.ToString();
                //插入指定类别的表
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref RepRecWR);
                #endregion

            }
            #endregion
        }
        /// <summary>
        /// 收据打印_出具收款确认单
        /// </summary>
        public void CreFeesConSignReceiptPrint_CDWX(long ReceID, string LoginSQLConnStr, string LoginCommID,
            string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region ===生成收据===
            //收款备注
            string F_ReceMemo = "";
            //单据单号
            string F_BillsSign = "";
            //客户ID
            string F_CustID = "";
            //房间ID
            string F_RoomID = "";
            //收款方式
            string F_ChargeMode = "";
            //收款员编码
            string F_ChargerCode = "";
            //收款员姓名
            string F_ChargerName = "";
            //收据日期
            string F_BillsDate = "";
            //打印次数
            string F_PrintTimes = "";
            //客户姓名
            string F_CustName = "";
            //房产名称
            string F_RoomSign = "";
            //银行名称
            string F_BankName = "";
            //银行帐号
            string F_BankAccount = "";
            //备注
            string F_RepZBZ01 = "";
            //房产地址
            string F_PropertyAddress = "";
            //交款人
            string F_CustName01 = "";
            // Detail totals are filled by CombRows through ref, exactly as in the method above.
            decimal F_PreAmount = 0;
            decimal F_DefaultAmount = 0;
            //预收余额
            decimal F_PerSurplus = 0;
            decimal F_SumDueAmount = 0;
            //结转后金额
            decimal F_SurplusAmount = 0;
            //本次结转
            decimal F_ThisPerSurplus = 0;
            //上次结余预收款金额
            decimal F_LastSumPrecAmount = 0;
            //本次冲抵的预收余额
            decimal F_PrecAmount = 0;
            decimal F_PaidAmount = 0;
            //本次应收预收余额
            decimal F_ThisSumPrecAmount = 0;
            decimal F_WaivAmount = 0;
            decimal F_SumAmount = 0;

            //小区名称
            string CommName_C = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            //收费日期
            string F_ReceiptTime = "";

            // The receipt id keys both the master lookup and this method's detail query.
            long F_ReceID = ReceID;
            int F_CommID = AppGlobal.StrToInt(LoginCommID);
            //使用的预收款的RepID集合 Tb_Fee_Receipt
            long F_UseRepID = 0;
            //删除
            int F_IsDelete = 0;

            #region ===生成主表信息===

            // The master lookup is by receipt id only; an empty result leaves all fields blank or
            // zero.
            DBComTables.Charges.TbHSPRFeesConSign FConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FConSign.ReceID = F_ReceID;
            DataTable FConSignTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FConSign);
            if (FConSignTable.Rows.Count > 0)
            {
                // Only the first master row is used.
                DataRow FConSignRow = FConSignTable.Rows[0];
                F_ReceMemo = FConSignRow["ReceMemo"].ToString();
                F_BillsSign = FConSignRow["BillsSign"].ToString();
                F_CustID = FConSignRow["CustID"].ToString();
                F_RoomID = FConSignRow["RoomID"].ToString();
                F_ChargeMode = FConSignRow["ChargeMode"].ToString();
                F_ChargerCode = FConSignRow["UserCode"].ToString();
                F_ChargerName = FConSignRow["UserName"].ToString();
                F_BillsDate = FConSignRow["BillsDate"].ToString();
                F_PrintTimes = FConSignRow["PrintTimes"].ToString();

                F_CustName = FConSignRow["CustName"].ToString();
                F_RoomSign = FConSignRow["RoomSign"].ToString();
                F_PerSurplus = AppGlobal.StrToDec(FConSignRow["PerSurplus"].ToString());//预收余额

                //交款人
                F_CustName01 = "";
                // The payer name was just cleared, so it always takes the customer name.
                if (F_CustName01 == "")
                {
                    F_CustName01 = F_CustName;
                }
                F_SurplusAmount = AppGlobal.StrToDec(FConSignRow["SurplusAmount"].ToString());//结转后金额
                F_UseRepID = AppGlobal.StrToLong(FConSignRow["UseRepID"].ToString());//使用的预收款的RepID集合 Tb_Fee_Receipt
                F_PrecAmount = AppGlobal.StrToDec(FConSignRow["PrecAmount"].ToString());//本次冲抵的预收余额
                F_IsDelete = AppGlobal.StrToInt(FConSignRow["IsDelete"].ToString());//删除
                F_ReceiptTime = AppGlobal.StrToDate(FConSignRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // Falls back to the logged-in user's code when the master row has no user code.
            if (F_ChargerCode == "")
            {
                F_ChargerCode = LoginUserCode;
            }
            FConSignTable.Dispose();
            #endregion

            // The empty template table that CombRows fills for paging.
            DataTable FieldsTable = CreDataTableTemp();

            #region ===生成明细信息===
            // This method uses the general detail filter rather than the CDDS one.
            DataTable FieldsDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(F_CommID, F_ReceID, 4);
            StringBuilder HeadItm = new StringBuilder("");
            StringBuilder DeailItm = new StringBuilder("");

            // The head summary joins start and end readings, usage, unit price and late fee with
            // semicolons; the detail summary shows the fee period and late fee.
            HeadItm.Append("起数:$StartDegree$");
            HeadItm.Append(";止数:$EndDegree$");
            HeadItm.Append(";用量:$Dosage$");
            HeadItm.Append(";单价:$Price$");
            HeadItm.Append(";滞纳金:$LateFeeAmount$");
            DeailItm.Append("$FeesStateDate$至$FeesEndDate$");
            DeailItm.Append(";滞纳金:$LateFeeAmount$");
            //费用
            CombRows(FieldsDataTable, "1", LoginCommID, HeadItm.ToString(), DeailItm.ToString(), ref FieldsTable, ref F_PreAmount,
                    ref F_SumAmount, ref F_DefaultAmount, ref F_WaivAmount, LoginSQLConnStr);
            // The detail source is disposed once its rows are copied into FieldsTable.
            FieldsDataTable.Dispose();
            #endregion

            //头部标题
            string FHead = "";
            //处理打印次数与收款方式
            string Loa_ChargeMode = LoadChargeMode(F_ReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the master value.
            if (Loa_ChargeMode != "")
            {
                F_ChargeMode = Loa_ChargeMode;
            }
            int pTimes = AppGlobal.StrToInt(F_PrintTimes);
            string hisTxt = "";
            int startTimes = 1;
            // History text is built only when the record has been printed more than once.
            if (pTimes > 1)
            {
                hisTxt = GetPrintHis(F_ReceID, F_CommID, F_BillsSign, pTimes, startTimes, LoginSQLConnStr);
            }
            int F_Multiples = 0;
            // Ten rows per page here, so 25 rows give 25/10 + 1 = 3 pages and 20 rows give exactly
            // 2.
            int pageNum = 10;
            if (FieldsTable.Rows.Count % pageNum == 0)
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum;
            }
            else
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum + 1;
            }
            StringBuilder headItem = new StringBuilder("");
            // This header has no page marker, so every page of a multi-page receipt shows the same
            // bill number.
            headItem.Append("<skrq>$F_BillsDate$</skrq>");
            headItem.Append("<yqr>$CustName$</yqr>");
            headItem.Append("<dybh>$RoomSign$</dybh>");
            headItem.Append("<pjh>No.$BillsSign$</pjh>");

            //公式参数
            string[] DataField = new string[] { "fy", "zy", "je" };
            // Three template cells map in order to CostName, Summary and TotalAmount, as in the
            // method above.
            string[] PearFiled = new string[] { "CostName", "Summary", "TotalAmount" };

            //表尾
            StringBuilder FootItm = new StringBuilder("");
            FootItm.Append("<dxss>$PaidAmount$</dxss>");
            FootItm.Append("<xxss>$PaidAmount$</xxss>");
            // SecurityElement.Escape replaces the XML special characters in the memo, so a memo
            // containing < or & cannot break the <bz> element it is wrapped in.
            string footStr = System.Security.SecurityElement.Escape(F_ReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // A record flagged as deleted gets the void mark appended to its remark line.
            if (F_IsDelete == 1)
            {
                footStr += "(作废)";
            }
            // The remark keeps $OffsetPrecAmount$, $ThisPerSurplus$, $SurplusAmount$ and
            // $ChargeMode$ as placeholders for GetPageRow to fill.
            FootItm.Append("<bz>" + footStr + "</bz>");

            StringBuilder FootItm1 = new StringBuilder("");
            //收款人
            FootItm1.Append("<skr>$UserName$</skr>");

            // One pass per page; with no detail rows there are no pages and no inserts.
            for (int tt = 0; tt < F_Multiples; tt++)
            {
                StringBuilder RowData = new StringBuilder("");//行数据
                StringBuilder CommandData = new StringBuilder("");//打印数据

                #region ===生成表尾===
                // Due is SumAmount + DefaultAmount + PerSurplus and paid is PreAmount +
                // DefaultAmount, both taken from the CombRows totals.
                F_SumDueAmount = F_SumAmount + F_DefaultAmount + F_PerSurplus;
                F_PaidAmount = F_PreAmount + F_DefaultAmount;
                // LastSumPrecAmount stays 0 in this method, so this equals PrecAmount.
                F_ThisSumPrecAmount = F_PrecAmount - F_LastSumPrecAmount;
                F_ThisPerSurplus = F_SurplusAmount - F_PerSurplus;

                //表尾输出值
                decimal out_OfsPrecAmount = F_PrecAmount;//冲抵金额
                decimal out_LastSumPrecAmount = F_LastSumPrecAmount;//上次结余预收款金额
                decimal out_ThisSumPrecAmount = F_ThisSumPrecAmount;//本次应收预收余额
                decimal out_LastPerSurplus = F_PerSurplus;//上次结转余额
                #endregion
                // The shared renderer gets the 10-row page size and this method's head and footer
                // templates.
                GetPageRow(FieldsTable, F_Multiples, tt, pageNum, ref RowData, ref CommandData,
                    FHead, CommName_C, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign,
                    F_PaidAmount, F_SumDueAmount, F_WaivAmount, out_OfsPrecAmount, out_LastSumPrecAmount,
                    out_ThisSumPrecAmount, F_ThisPerSurplus, out_LastPerSurplus, F_SurplusAmount, F_ChargeMode,
                    F_BankName, F_BankAccount, F_ReceMemo, F_ChargerName, F_CustName01, F_RepZBZ01, F_PropertyAddress,
                    hisTxt, pTimes, F_IsDelete, F_CommID, headItem.ToString(), FootItm.ToString(), FootItm1.ToString(),
                    DataField, PearFiled, true);

                #region ===生成报表收据信息===
                // One record per page, with the same fixed RepID, PrintTimes and IsEmpty values as
                // the method above.
                DBComTables.Charges.TbReportReceipt RepRecWR = new DBComTables.Charges.TbReportReceipt();
                RepRecWR.CommID = F_CommID;
                RepRecWR.RepID = 0;
                RepRecWR.PrintDate = F_BillsDate;
                RepRecWR.CustID = AppGlobal.StrToLong(F_CustID);
                RepRecWR.RoomID = AppGlobal.StrToLong(F_RoomID);
                RepRecWR.PrintTimes = 1;
                RepRecWR.UserCode = LoginUserCode;
                RepRecWR.BillsSign = F_BillsSign;
                RepRecWR.IsEmpty = -2;
                RepRecWR.Rowdata = RowData.ToString();
                RepRecWR.CommandData = CommandData.ToString();
                //插入指定类别的表
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref RepRecWR);
                #endregion

            }
            #endregion
        }
        /// <summary>
        /// 收据打印_出具收款确认单
        /// </summary>
        public void CreFeesConSignReceiptPrint_CNMZ(long ReceID, string LoginSQLConnStr, string LoginCommID,
            string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region ===生成收据===
            //收款备注
            string F_ReceMemo = "";
            //单据单号
            string F_BillsSign = "";
            //客户ID
            string F_CustID = "";
            //房间ID
            string F_RoomID = "";
            //收款方式
            string F_ChargeMode = "";
            //收款员编码
            string F_ChargerCode = "";
            //收款员姓名
            string F_ChargerName = "";
            //收据日期
            string F_BillsDate = "";
            //打印次数
            string F_PrintTimes = "";
            //客户姓名
            string F_CustName = "";
            //房产名称
            string F_RoomSign = "";
            //银行名称
            string F_BankName = "";
            //银行帐号
            string F_BankAccount = "";
            //备注
            string F_RepZBZ01 = "";
            //房产地址
            string F_PropertyAddress = "";
            //交款人
            string F_CustName01 = "";
            // Detail totals are filled by CombRows through ref.
            decimal F_PreAmount = 0;
            decimal F_DefaultAmount = 0;
            //预收余额
            decimal F_PerSurplus = 0;
            decimal F_SumDueAmount = 0;
            //结转后金额
            decimal F_SurplusAmount = 0;
            //本次结转
            decimal F_ThisPerSurplus = 0;
            //上次结余预收款金额
            decimal F_LastSumPrecAmount = 0;
            //本次冲抵的预收余额
            decimal F_PrecAmount = 0;
            decimal F_PaidAmount = 0;
            //本次应收预收余额
            decimal F_ThisSumPrecAmount = 0;
            decimal F_WaivAmount = 0;
            decimal F_SumAmount = 0;

            //小区名称
            string CommName_C = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            //企业名称
            string F_CorpName = CorpName;
            //收费日期
            string F_ReceiptTime = "";

            // The receipt id drives the master, detail, prepaid and charge-mode lookups below.
            long F_ReceID = ReceID;
            int F_CommID = AppGlobal.StrToInt(LoginCommID);
            //使用的预收款的RepID集合 Tb_Fee_Receipt
            long F_UseRepID = 0;
            //删除
            int F_IsDelete = 0;

            #region ===生成主表信息===

            // The master lookup is by receipt id; if it finds nothing, all fields stay blank or
            // zero.
            DBComTables.Charges.TbHSPRFeesConSign FConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FConSign.ReceID = F_ReceID;
            DataTable FConSignTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FConSign);
            if (FConSignTable.Rows.Count > 0)
            {
                // Only the first master row is read.
                DataRow FConSignRow = FConSignTable.Rows[0];
                F_ReceMemo = FConSignRow["ReceMemo"].ToString();
                F_BillsSign = FConSignRow["BillsSign"].ToString();
                F_CustID = FConSignRow["CustID"].ToString();
                F_RoomID = FConSignRow["RoomID"].ToString();
                F_ChargeMode = FConSignRow["ChargeMode"].ToString();
                F_ChargerCode = FConSignRow["UserCode"].ToString();
                F_ChargerName = FConSignRow["UserName"].ToString();
                F_BillsDate = FConSignRow["BillsDate"].ToString();
                F_PrintTimes = FConSignRow["PrintTimes"].ToString();

                F_CustName = FConSignRow["CustName"].ToString();
                F_RoomSign = FConSignRow["RoomSign"].ToString();
                // The property address is cleared, so any template cell bound to it prints empty.
                F_PropertyAddress = "";
                F_PerSurplus = AppGlobal.StrToDec(FConSignRow["PerSurplus"].ToString());//预收余额

                //交款人
                F_CustName01 = "";
                // The payer always becomes the customer name, since it was cleared just above.
                if (F_CustName01 == "")
                {
                    F_CustName01 = F_CustName;
                }
                F_SurplusAmount = AppGlobal.StrToDec(FConSignRow["SurplusAmount"].ToString());//结转后金额
                F_UseRepID = AppGlobal.StrToLong(FConSignRow["UseRepID"].ToString());//使用的预收款的RepID集合 Tb_Fee_Receipt
                F_PrecAmount = AppGlobal.StrToDec(FConSignRow["PrecAmount"].ToString());//本次冲抵的预收余额
                F_IsDelete = AppGlobal.StrToInt(FConSignRow["IsDelete"].ToString());//删除
                // Bank name, bank account and the extra remark are cleared, so the footer's bank
                // cells print blank.
                F_BankName = "";
                F_BankAccount = "";
                F_RepZBZ01 = "";
                F_ReceiptTime = AppGlobal.StrToDate(FConSignRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // Falls back to the logged-in user's code.
            if (F_ChargerCode == "")
            {
                F_ChargerCode = LoginUserCode;
            }
            FConSignTable.Dispose();
            #endregion

            // The empty template table that CombRows fills.
            DataTable FieldsTable = CreDataTableTemp();

            #region ===生成明细信息===
            // Uses the general detail filter, like the CDWX method.
            DataTable FieldsDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(F_CommID, F_ReceID, 4);
            StringBuilder HeadItm = new StringBuilder("");
            StringBuilder DeailItm = new StringBuilder("");

            // The head summary shows start and end readings plus the fee period; the detail
            // summary shows only the period.
            HeadItm.Append("起数:$StartDegree$");
            HeadItm.Append(";止数:$EndDegree$");
            HeadItm.Append(";$FeesStateDate$--$FeesEndDate$");
            DeailItm.Append("$FeesStateDate$--$FeesEndDate$");
            //费用
            CombRows(FieldsDataTable, "1", LoginCommID, HeadItm.ToString(), DeailItm.ToString(), ref FieldsTable, ref F_PreAmount,
                    ref F_SumAmount, ref F_DefaultAmount, ref F_WaivAmount, LoginSQLConnStr);
            // The detail source is disposed after CombRows has consumed it.
            FieldsDataTable.Dispose();
            #endregion
            //头部标题
            string FHead = F_CorpName + CommName_C + "专用收据";
            //上次结余预收款金额 
            F_LastSumPrecAmount = LoadPreAmount(F_CommID, F_ReceID, LoginSQLConnStr);

            //处理打印次数与收款方式
            string Loa_ChargeMode = LoadChargeMode(F_ReceID, LoginSQLConnStr);
            // LoadPreAmount has already set the last prepaid balance, so the loop's prepaid
            // difference can be non-zero here, unlike the two methods above; a non-empty charge
            // mode from LoadChargeMode still overrides the master value.
            if (Loa_ChargeMode != "")
            {
                F_ChargeMode = Loa_ChargeMode;
            }
            int pTimes = AppGlobal.StrToInt(F_PrintTimes);
            string hisTxt = "";
            int startTimes = 1;
            // The reprint history is fetched only when PrintTimes is above 1.
            if (pTimes > 1)
            {
                hisTxt = GetPrintHis(F_ReceID, F_CommID, F_BillsSign, pTimes, startTimes, LoginSQLConnStr);
            }
            int F_Multiples = 0;
            int pageNum = 10;
            // Ten rows per page: 11 rows give 2 pages and 10 rows give 1.
            if (FieldsTable.Rows.Count % pageNum == 0)
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum;
            }
            else
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum + 1;
            }
            StringBuilder headItem = new StringBuilder("");
            // For community id 121003 a fixed heading string replaces the $RepHead$ placeholder;
            // every other community gets the heading that GetPageRow fills from FHead.
            if (F_CommID == 121003)
            {
                headItem.Append("<head>示例公司.示例小区专用收据</head>");
            }
            else
            {
                headItem.Append("<head>$RepHead$</head>");
            }
            headItem.Append("<yqr>客户名称：$CustName$</yqr>");
            headItem.Append("<skrq>$F_BillsDate$</skrq>");
            // The page marker is added only when there is more than one page.
            if (F_Multiples == 1)
            {
                headItem.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                //多张收据需打印当前页/总页数
                headItem.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //公式参数
            string[] DataField = new string[] { "dybh","fymc", "fyqj", "yl", "dj","znj","je","bz" };
            // Eight cell names are listed in the same order as the eight FieldsTable columns
            // RoomSign through Memo; both arrays must keep the same length and order.
            string[] PearFiled = new string[] { "RoomSign", "CostName", "Summary", "Amount", "Stand","LateFeeAmount","TotalAmount","Memo" };

            //表尾
            StringBuilder FootItm = new StringBuilder("");
            // The due, paid and waived totals each fill two cells, followed by the prepaid and
            // carry-over figures, the charge mode and the (here empty) bank fields.
            FootItm.Append("<dxys>$SumDueAmount$</dxys>");
            FootItm.Append("<xxys>$SumDueAmount$</xxys>");
            FootItm.Append("<dxss>$PaidAmount$</dxss>");
            FootItm.Append("<xxss>$PaidAmount$</xxss>");
            FootItm.Append("<dxcx>$SumWaivAmount$</dxcx>");
            FootItm.Append("<xxcx>$SumWaivAmount$</xxcx>");
            FootItm.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            FootItm.Append("<bccd>$OffsetPrecAmount$</bccd>");
            FootItm.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            FootItm.Append("<scjzye>$LastPerSurplus$</scjzye>");
            FootItm.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            FootItm.Append("<skfs>$ChargeMode$</skfs>");
            FootItm.Append("<fkyh>$BankName$</fkyh>");
            FootItm.Append("<zh>$BankAccount$</zh>");

            StringBuilder FootItm1 = new StringBuilder("");
            // The second footer holds the memo, the collector, the collection time and the payer
            // name.
            FootItm1.Append("<zbz>$ReceMemo$</zbz>");
            FootItm1.Append("<skr>$UserName$</skr>");
            FootItm1.Append("<sksj>收款时间:$BillsDate$</sksj>");
            FootItm1.Append("<jkr2>$RenderCustName$</jkr2>");


            // One pass per page; tt also sets the row offsets in the commands appended after
            // GetPageRow.
            for (int tt = 0; tt < F_Multiples; tt++)
            {
                StringBuilder RowData = new StringBuilder("");//行数据
                StringBuilder CommandData = new StringBuilder("");//打印数据

                #region ===生成表尾===
                // Example: SumAmount 300, DefaultAmount 0 and PerSurplus 50 give a due amount of
                // 350.
                F_SumDueAmount = F_SumAmount + F_DefaultAmount + F_PerSurplus;
                F_PaidAmount = F_PreAmount + F_DefaultAmount;
                // Example: PrecAmount 120 and a loaded LastSumPrecAmount of 200 give 120 - 200 =
                // -80.
                F_ThisSumPrecAmount = F_PrecAmount - F_LastSumPrecAmount;
                F_ThisPerSurplus = F_SurplusAmount - F_PerSurplus;

                //表尾输出值
                decimal out_OfsPrecAmount = F_PrecAmount;//冲抵金额
                decimal out_LastSumPrecAmount = F_LastSumPrecAmount;//上次结余预收款金额
                decimal out_ThisSumPrecAmount = F_ThisSumPrecAmount;//本次应收预收余额
                decimal out_LastPerSurplus = F_PerSurplus;//上次结转余额
                #endregion
                // GetPageRow writes this page's output first; the commands below are appended
                // after its output in CommandData.
                GetPageRow(FieldsTable, F_Multiples, tt, pageNum, ref RowData, ref CommandData,
                    FHead, CommName_C, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign,
                    F_PaidAmount, F_SumDueAmount, F_WaivAmount, out_OfsPrecAmount, out_LastSumPrecAmount,
                    out_ThisSumPrecAmount, F_ThisPerSurplus, out_LastPerSurplus, F_SurplusAmount, F_ChargeMode,
                    F_BankName, F_BankAccount, F_ReceMemo, F_ChargerName, F_CustName01, F_RepZBZ01, F_PropertyAddress,
                    hisTxt, pTimes, F_IsDelete, F_CommID, headItem.ToString(), FootItm.ToString(), FootItm1.ToString(),
                    DataField, PearFiled, true);
                // Only a first print hides this row; reprints keep it.
                if (pTimes == 1)
                {
                    // Each page spans a 24-row stride, so page 0 hides row 22, page 1 hides row 46
                    // and page 2 hides row 70.
                    int rowNum = 22 + (tt * 24);//单页收据需隐藏空行
                    CommandData.Append("<COMMAND> SetRowHeight " + rowNum + ",0</COMMAND>");
                }
                if (F_Multiples > 1)
                {
                    //多张收据需隐藏签名空行
                    // Every page except the last gets the three signature rows hidden. The row
                    // number is left as a $RowNum$ expression for the print side to resolve, so
                    // only the last page shows the signature.
                    if (tt + 1 < F_Multiples)
                    {
                        // These are rows 15, 16 and 17 of the same 24-row stride used for the
                        // blank row above.
                        CommandData.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        CommandData.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        CommandData.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }

                #region ===生成报表收据信息===
                // One record per page, carrying the commands appended above together with
                // GetPageRow's output.
                DBComTables.Charges.TbReportReceipt RepRecWR = new DBComTables.Charges.TbReportReceipt();
                RepRecWR.CommID = F_CommID;
                RepRecWR.RepID = 0;
                RepRecWR.PrintDate = F_BillsDate;
                RepRecWR.CustID = AppGlobal.StrToLong(F_CustID);
                RepRecWR.RoomID = AppGlobal.StrToLong(F_RoomID);
                RepRecWR.PrintTimes = 1;
                RepRecWR.UserCode = LoginUserCode;
                RepRecWR.BillsSign = F_BillsSign;
                RepRecWR.IsEmpty = -2;
                RepRecWR.Rowdata = RowData.ToString();
                RepRecWR.CommandData = CommandData.ToString();
                //插入指定类别的表
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref RepRecWR);
                #endregion

            }
            #endregion
        }
        /// <summary>
        /// 收据打印_出具收款确认单
        /// </summary>
        public void CreFeesConSignReceiptPrint_FHY(long ReceID, string LoginSQLConnStr, string LoginCommID,
            string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region ===生成收据===
            //收款备注
            string F_ReceMemo = "";
            //单据单号
            string F_BillsSign = "";
            //客户ID
            string F_CustID = "";
            //房间ID
            string F_RoomID = "";
            //收款方式
            string F_ChargeMode = "";
            //收款员编码
            string F_ChargerCode = "";
            //收款员姓名
            string F_ChargerName = "";
            //收据日期
            string F_BillsDate = "";
            //打印次数
            string F_PrintTimes = "";
            //客户姓名
            string F_CustName = "";
            //房产名称
            string F_RoomSign = "";
            //银行名称
            string F_BankName = "";
            //银行帐号
            string F_BankAccount = "";
            //备注
            string F_RepZBZ01 = "";
            //房产地址
            string F_PropertyAddress = "";
            //交款人
            string F_CustName01 = "";
            // Detail totals are filled by CombRows through ref.
            decimal F_PreAmount = 0;
            decimal F_DefaultAmount = 0;
            //预收余额
            decimal F_PerSurplus = 0;
            decimal F_SumDueAmount = 0;
            //结转后金额
            decimal F_SurplusAmount = 0;
            //本次结转
            decimal F_ThisPerSurplus = 0;
            //上次结余预收款金额
            decimal F_LastSumPrecAmount = 0;
            //本次冲抵的预收余额
            decimal F_PrecAmount = 0;
            decimal F_PaidAmount = 0;
            //本次应收预收余额
            decimal F_ThisSumPrecAmount = 0;
            decimal F_WaivAmount = 0;
            decimal F_SumAmount = 0;

            //小区名称
            string CommName_C = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            //企业名称
            string F_CorpName = CorpName;
            //收费日期
            string F_ReceiptTime = "";

            // The receipt id drives every lookup in this method.
            long F_ReceID = ReceID;
            int F_CommID = AppGlobal.StrToInt(LoginCommID);
            //使用的预收款的RepID集合 Tb_Fee_Receipt
            long F_UseRepID = 0;
            //删除
            int F_IsDelete = 0;

            #region ===生成主表信息===

            // The master lookup is by receipt id; an empty result leaves all fields at their start
            // values.
            DBComTables.Charges.TbHSPRFeesConSign FConSign = new DBComTables.Charges.TbHSPRFeesConSign();
            FConSign.ReceID = F_ReceID;
            DataTable FConSignTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FConSign);
            if (FConSignTable.Rows.Count > 0)
            {
                // Only the first master row is used.
                DataRow FConSignRow = FConSignTable.Rows[0];
                F_ReceMemo = FConSignRow["ReceMemo"].ToString();
                F_BillsSign = FConSignRow["BillsSign"].ToString();
                F_CustID = FConSignRow["CustID"].ToString();
                F_RoomID = FConSignRow["RoomID"].ToString();
                F_ChargeMode = FConSignRow["ChargeMode"].ToString();
                F_ChargerCode = FConSignRow["UserCode"].ToString();
                F_ChargerName = FConSignRow["UserName"].ToString();
                F_BillsDate = FConSignRow["BillsDate"].ToString();
                F_PrintTimes = FConSignRow["PrintTimes"].ToString();

                F_CustName = FConSignRow["CustName"].ToString();
                F_RoomSign = FConSignRow["RoomSign"].ToString();
                // The address is blanked, as in the CNMZ method.
                F_PropertyAddress = "";
                F_PerSurplus = AppGlobal.StrToDec(FConSignRow["PerSurplus"].ToString());//预收余额

                //交款人
                F_CustName01 = "";
                // Always takes the customer name, since the payer was cleared just above.
                if (F_CustName01 == "")
                {
                    F_CustName01 = F_CustName;
                }
                F_SurplusAmount = AppGlobal.StrToDec(FConSignRow["SurplusAmount"].ToString());//结转后金额
                F_UseRepID = AppGlobal.StrToLong(FConSignRow["UseRepID"].ToString());//使用的预收款的RepID集合 Tb_Fee_Receipt
                F_PrecAmount = AppGlobal.StrToDec(FConSignRow["PrecAmount"].ToString());//本次冲抵的预收余额
                F_IsDelete = AppGlobal.StrToInt(FConSignRow["IsDelete"].ToString());//删除
                // Bank fields and the extra remark are blank, so those footer cells print empty.
                F_BankName = "";
                F_BankAccount = "";
                F_RepZBZ01 = "";
                F_ReceiptTime = AppGlobal.StrToDate(FConSignRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // Falls back to the logged-in user's code.
            if (F_ChargerCode == "")
            {
                F_ChargerCode = LoginUserCode;
            }
            FConSignTable.Dispose();
            #endregion

            // The template table that CombRows fills.
            DataTable FieldsTable = CreDataTableTemp();

            #region ===生成明细信息===
            // This method alone uses the SDDSFHY detail query; everything after it matches the
            // CNMZ method.
            DataTable FieldsDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_NewFeesReceipts_Detail_SDDSFHY_Filter(F_CommID, F_ReceID, 4);
            StringBuilder HeadItm = new StringBuilder("");
            StringBuilder DeailItm = new StringBuilder("");

            // Both summary templates show only the fee period, start and end dates joined by --.
            HeadItm.Append("$FeesStateDate$--$FeesEndDate$");
            DeailItm.Append("$FeesStateDate$--$FeesEndDate$");
            //费用
            CombRows(FieldsDataTable, "1", LoginCommID, HeadItm.ToString(), DeailItm.ToString(), ref FieldsTable, ref F_PreAmount,
                    ref F_SumAmount, ref F_DefaultAmount, ref F_WaivAmount, LoginSQLConnStr);
            // The detail source is disposed after CombRows.
            FieldsDataTable.Dispose();
            #endregion
            //头部标题
            string FHead = F_CorpName + CommName_C + "专用收据";
            //上次结余预收款金额 
            F_LastSumPrecAmount = LoadPreAmount(F_CommID, F_ReceID, LoginSQLConnStr);

            //处理打印次数与收款方式
            string Loa_ChargeMode = LoadChargeMode(F_ReceID, LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode overrides the master value; the last
            // prepaid balance has already been loaded for the footer.
            if (Loa_ChargeMode != "")
            {
                F_ChargeMode = Loa_ChargeMode;
            }
            int pTimes = AppGlobal.StrToInt(F_PrintTimes);
            string hisTxt = "";
            int startTimes = 1;
            // History text is fetched only for reprints.
            if (pTimes > 1)
            {
                hisTxt = GetPrintHis(F_ReceID, F_CommID, F_BillsSign, pTimes, startTimes, LoginSQLConnStr);
            }
            int F_Multiples = 0;
            // Ten rows per page, rounded up: 21 rows give 3 pages.
            int pageNum = 10;
            if (FieldsTable.Rows.Count % pageNum == 0)
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum;
            }
            else
            {
                F_Multiples = FieldsTable.Rows.Count / pageNum + 1;
            }
            StringBuilder headItem = new StringBuilder("");
            // Community id 121003 gets the fixed heading text; all others get $RepHead$.
            if (F_CommID == 121003)
            {
                headItem.Append("<head>示例公司.示例小区专用收据</head>");
            }
            else
            {
                headItem.Append("<head>$RepHead$</head>");
            }
            headItem.Append("<yqr>客户名称：$CustName$</yqr>");
            headItem.Append("<skrq>$F_BillsDate$</skrq>");
            // A bill number with a page/total marker is used only when the rows span several
            // pages.
            if (F_Multiples == 1)
            {
                headItem.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                //多张收据需打印当前页/总页数
                headItem.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            //公式参数
            string[] DataField = new string[] { "dybh","fymc", "fyqj", "yl", "dj","znj","je","bz" };
            // Eight cells map in order to the eight FieldsTable columns, the same layout as in the
            // CNMZ method.
            string[] PearFiled = new string[] { "RoomSign", "CostName", "Summary", "Amount", "Stand","LateFeeAmount","TotalAmount","Memo" };

            //表尾
            StringBuilder FootItm = new StringBuilder("");
            // The footer layout is the same as in the CNMZ method: paired due, paid and waived
            // cells, then the prepaid, carry-over, charge-mode and bank cells.
            FootItm.Append("<dxys>$SumDueAmount$</dxys>");
            FootItm.Append("<xxys>$SumDueAmount$</xxys>");
            FootItm.Append("<dxss>$PaidAmount$</dxss>");
            FootItm.Append("<xxss>$PaidAmount$</xxss>");
            FootItm.Append("<dxcx>$SumWaivAmount$</dxcx>");
            FootItm.Append("<xxcx>$SumWaivAmount$</xxcx>");
            FootItm.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            FootItm.Append("<bccd>$OffsetPrecAmount$</bccd>");
            FootItm.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            FootItm.Append("<scjzye>$LastPerSurplus$</scjzye>");
            FootItm.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            FootItm.Append("<skfs>$ChargeMode$</skfs>");
            FootItm.Append("<fkyh>$BankName$</fkyh>");
            FootItm.Append("<zh>$BankAccount$</zh>");

            StringBuilder FootItm1 = new StringBuilder("");
            // The memo, collector, collection time and payer make up the second footer.
            FootItm1.Append("<zbz>$ReceMemo$</zbz>");
            FootItm1.Append("<skr>$UserName$</skr>");
            FootItm1.Append("<sksj>收款时间:$BillsDate$</sksj>");
            FootItm1.Append("<jkr2>$RenderCustName$</jkr2>");


            // Each pass renders and saves one page.
            for (int tt = 0; tt < F_Multiples; tt++)
            {
                StringBuilder RowData = new StringBuilder("");//行数据
                StringBuilder CommandData = new StringBuilder("");//打印数据

                #region ===生成表尾===
                // The figures are the same on every page because they come only from totals fixed
                // before the loop.
                F_SumDueAmount = F_SumAmount + F_DefaultAmount + F_PerSurplus;
                F_PaidAmount = F_PreAmount + F_DefaultAmount;
                // Prepaid figure for this receipt: PrecAmount minus the balance loaded by
                // LoadPreAmount.
                F_ThisSumPrecAmount = F_PrecAmount - F_LastSumPrecAmount;
                F_ThisPerSurplus = F_SurplusAmount - F_PerSurplus;

                //表尾输出值
                decimal out_OfsPrecAmount = F_PrecAmount;//冲抵金额
                decimal out_LastSumPrecAmount = F_LastSumPrecAmount;//上次结余预收款金额
                decimal out_ThisSumPrecAmount = F_ThisSumPrecAmount;//本次应收预收余额
                decimal out_LastPerSurplus = F_PerSurplus;//上次结转余额
                #endregion
                // The renderer gets the 10-row page size and the eight-column mapping.
                GetPageRow(FieldsTable, F_Multiples, tt, pageNum, ref RowData, ref CommandData,
                    FHead, CommName_C, F_CustName, F_RoomSign, F_BillsDate, F_BillsSign,
                    F_PaidAmount, F_SumDueAmount, F_WaivAmount, out_OfsPrecAmount, out_LastSumPrecAmount,
                    out_ThisSumPrecAmount, F_ThisPerSurplus, out_LastPerSurplus, F_SurplusAmount, F_ChargeMode,
                    F_BankName, F_BankAccount, F_ReceMemo, F_ChargerName, F_CustName01, F_RepZBZ01, F_PropertyAddress,
                    hisTxt, pTimes, F_IsDelete, F_CommID, headItem.ToString(), FootItm.ToString(), FootItm1.ToString(),
                    DataField, PearFiled, true);
                // On a first print the blank row at 22 + 24 × tt is hidden, for example row 46 on
                // the second page.
                if (pTimes == 1)
                {
                    int rowNum = 22 + (tt * 24);//单页收据需隐藏空行
                    CommandData.Append("<COMMAND> SetRowHeight " + rowNum + ",0</COMMAND>");
                }
                if (F_Multiples > 1)
                {
                    //多张收据需隐藏签名空行
                    // Every page except the last gets the three signature rows hidden. The row
                    // number is left as a $RowNum$ expression for the print side to resolve, so
                    // only the last page shows the signature.
                    if (tt + 1 < F_Multiples)
                    {
                        // The signature rows sit at offsets 15 to 17 within each 24-row block.
                        CommandData.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        CommandData.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        CommandData.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }

                #region ===生成报表收据信息===
                // One report receipt record per page, holding its rendered rows and the commands
                // appended above.
                DBComTables.Charges.TbReportReceipt RepRecWR = new DBComTables.Charges.TbReportReceipt();
                RepRecWR.CommID = F_CommID;
                RepRecWR.RepID = 0;
                RepRecWR.PrintDate = F_BillsDate;
                RepRecWR.CustID = AppGlobal.StrToLong(F_CustID);
                RepRecWR.RoomID = AppGlobal.StrToLong(F_RoomID);
                RepRecWR.PrintTimes = 1;
                RepRecWR.UserCode = LoginUserCode;
                RepRecWR.BillsSign = F_BillsSign;
                RepRecWR.IsEmpty = -2;
                RepRecWR.Rowdata = RowData.ToString();
                RepRecWR.CommandData = CommandData.ToString();
                //插入指定类别的表
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref RepRecWR);
                #endregion

            }
            #endregion
        }
    }
}
