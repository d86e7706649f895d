/*
 * Builds a paged print job for one fee-agreement receipt ID and stores each page as a
 * report-receipt record; there are two layouts, with six and five detail rows per page. Each
 * method reads the receipt header row into locals and turns the detail rows into RentFeesTable and
 * four running sums through CombRows. It then lets LoadChargeMode override the payment mode,
 * fetches print history when the receipt was printed more than once, and counts the pages. For
 * each page, GetPageRow fills a row-data builder and a command builder, and the result is inserted
 * with Report_Receipt_Base_Insert. The two methods share no state and return nothing; their output
 * is only the inserted records.
 */
using DBComTables.Charges;
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    /// <summary>
    /// 报表打印实现类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 费用协议书收款收据B套打
        /// </summary>
        /// <param name="ReceID">费用协议书收款ID</param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        public void CreFeesConSignReceiptPrintBAll(long ReceID,
            string LoginSQLConnStr, string LoginCommID, string LoginUserCode,
            string CommName, string CorpName, string UserName)
        {
            // These locals receive the receipt header below; if no header row is found, they keep
            // these empty and zero defaults and the method still goes on to page and insert with
            // them.
            string ReceMemo = ""; //备注       
            string BillsSign = ""; //收据编号       
            string CustID = ""; //客户ID       
            string RoomID = ""; //房间ID       
            string ChargeMode = ""; //收款方式(缴款方式)       
            string UserCode = ""; //收款人编码       
            string TheName = ""; //操作人        
            string BillsDate = ""; //收款日期      
            string PrintTimes = ""; //打印次数        
            string CustName = ""; //客户名称        
            string RoomSign = ""; //房间编号        
            string PayerRemark = ""; //交款说明(交款人)        
            decimal SumDueAmount = 0; //应收款合计       
            decimal SumWaivAmount = 0; //贷项金额
            decimal PaidAmount = 0; //已收金额  
            decimal SumSsAmount = 0; //累计实收      
            decimal PerSurplus = 0;//本次缴款前剩余预收
            string PersonRemark = "";//缴款人备注         
            decimal SurplusAmount = 0;//本次操作后剩余预收 
            string ShouldTitle = ""; //应收标题      
            string PaidTitle = ""; //实收标题     
            string WaivTitle = ""; //冲帐标题      
            long UseRepID = 0;//预收款处理ID 
            decimal PrecAmount = 0;//预收款合计
            int IsDelete = 0;
            decimal TotalSsAmount = 0;
            decimal RecAmount = 0;
            decimal OffsetPrecAmount = 0;
            decimal OffsetAmount = 0;

            // The community name printed on the receipt is looked up from the login community ID
            // through the given connection string.
            string CommName2 = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpName2 = CorpName;
            string HadBillsDate = "";

            long TempBillID = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);


            #region 协议书收款 
            // Only ReceID is set on the filter model, so the header is selected by that ID alone,
            // and only the first returned row is read.
            TbHSPRFeesConSign HSPRFeesConSignEntityModel = new TbHSPRFeesConSign();
            HSPRFeesConSignEntityModel.ReceID = TempBillID;
            DataTable dtHSPRFeesConSign = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref HSPRFeesConSignEntityModel);
            if (dtHSPRFeesConSign.Rows.Count > 0)
            {
                System.Data.DataRow dr = dtHSPRFeesConSign.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                TheName = dr["UserName"].ToString();
                BillsDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                PayerRemark = "";
                PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                PersonRemark = "";
                // PersonRemark was set to empty just above, so this branch always runs and the
                // payer remark becomes the customer name.
                if (PersonRemark == "")
                {
                    PersonRemark = CustName;//缴款人备注   
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                ShouldTitle = "";
                PaidTitle = "";
                WaivTitle = "";
                HadBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // When the header row has no collector code, or no row was found, the logged-in user's
            // code is used.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            // The header table can be disposed here because every value needed later has already
            // been copied into locals as strings or numbers.
            dtHSPRFeesConSign.Dispose();
            DataTable RentFeesTable = CreDataTableTemp();
            // Detail rows for this receipt are fetched with the community ID, the receipt ID and
            // the fixed argument 4, and are copied by CombRows into the empty table from
            // CreDataTableTemp.
            DataTable DataTableT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, TempBillID, 4);
            StringBuilder CsRemark = new StringBuilder("");
            StringBuilder CpRemark = new StringBuilder("");
            // CombRows fills RentFeesTable and adds into the four sums by ref, so they start at
            // zero here. In this layout both remark templates are empty strings, while the
            // five-row layout passes templates with $name$ markers.
            CombRows(DataTableT, "1", LoginCommID, CsRemark.ToString(), CpRemark.ToString(), ref RentFeesTable, ref SumDueAmount, ref SumSsAmount, ref PaidAmount, ref SumWaivAmount, LoginSQLConnStr);
            // DataTableT is disposed only after CombRows has finished reading it.
            DataTableT.Dispose();
            string RepHead = CorpName2 + CommName2 + "专用收据";
            // The amount from LoadPreAmount is printed later as LastPerSurplus and is subtracted
            // from PrecAmount to give OffsetPrecAmount.
            decimal SMNAmount_ = LoadPreAmount(CommID, TempBillID, LoginSQLConnStr);
            string _ChargeMode_ = LoadChargeMode(TempBillID,LoginSQLConnStr);
            // A non-empty mode from LoadChargeMode replaces the one read from the header row; an
            // empty result keeps the stored mode.
            if (_ChargeMode_ != "")
            {
                ChargeMode = _ChargeMode_;
            }
            // The parsed print count steers two later steps: above 1 a history message is fetched
            // for the page rows, and exactly 1 hides one row on each page.
            int IntTimes = AppGlobal.StrToInt(PrintTimes);
            string MsgInfo = "";
            int Iter = 1;
            if (IntTimes > 1)
            {
                MsgInfo = GetPrintHis(TempBillID, CommID, BillsSign, IntTimes, Iter, LoginSQLConnStr);
            }

            // Pages are a ceiling division of detail rows by MaxRow: 13 rows at 6 per page give
            // 13/6 = 2 plus 1 for the remainder, so 3 pages, and 12 rows give exactly 2. No rows
            // give 0 pages, so the loop never runs and nothing is inserted.
            int PageCount = 0;
            int MaxRow = 6;
            if (RentFeesTable.Rows.Count % MaxRow == 0)
            {
                PageCount = RentFeesTable.Rows.Count / MaxRow;
            }
            else
            {
                PageCount = RentFeesTable.Rows.Count / MaxRow + 1;
            }
            #region printP

            StringBuilder HeadRemark2 = new StringBuilder("");
            HeadRemark2.Append("<head>$RepHead$</head>");
            HeadRemark2.Append("<xqmc>$CommName$</xqmc>");
            HeadRemark2.Append("<khmc>$CustName$</khmc>");
            HeadRemark2.Append("<nyr> $Year$  $Month$　$Day$　　　　　　</nyr>");
            // A single page prints the bare receipt number; with several pages the number carries
            // $Page$/$Multiples$ markers, so each sheet can be told apart.
            if (PageCount == 1)
            {
                HeadRemark2.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                HeadRemark2.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }

            // The ten tags and ten fields are listed in the same order, tag beside field, so they
            // must stay aligned and equal in length when an entry is added or removed.
            string[] RefTags5 = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] RefFields5 = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

            // The $name$ markers in these templates are not filled here; the strings go to
            // GetPageRow together with the names and amounts those markers refer to.
            StringBuilder StamRemark2 = new StringBuilder("");
            StamRemark2.Append("<dxys>$SumDueAmount$</dxys>");
            StamRemark2.Append("<xxys>$SumDueAmount$</xxys>");
            StamRemark2.Append("<dxss>$PaidAmount$</dxss>");
            StamRemark2.Append("<xxss>$PaidAmount$</xxss>");
            StamRemark2.Append("<dxcx>$SumWaivAmount$</dxcx>");
            StamRemark2.Append("<xxcx>$SumWaivAmount$</xxcx>");
            StamRemark2.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            StamRemark2.Append("<bccd>$OffsetPrecAmount$</bccd>");
            StamRemark2.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            StamRemark2.Append("<scjzye>$LastPerSurplus$</scjzye>");
            StamRemark2.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            StamRemark2.Append("<skfs>$ChargeMode$</skfs>");
            StamRemark2.Append("<fkyh>$BankName$</fkyh>");
            StamRemark2.Append("<zh>$BankAccount$</zh>");
            StringBuilder StamRemark3 = new StringBuilder("");
            StamRemark3.Append("<zbz>$ReceMemo$</zbz>");
            StamRemark3.Append("<skr>$UserName$</skr>");
            StamRemark3.Append("<jkr2>$RenderCustName$</jkr2>");
            #endregion

            // Each pass produces one stored page. The amounts worked out below do not depend on
            // cs, so every page of one receipt carries the same totals and only its detail rows
            // differ.
            for (int cs = 0; cs < PageCount; cs++)
            {
                // New builders on each pass keep one page's rows and commands out of the next
                // page's record.
                StringBuilder RowdataPrintP = new StringBuilder("");
                StringBuilder CommandPrintP = new StringBuilder("");
                // For example, SumSsAmount 120, PaidAmount 30 and PerSurplus 0 give 150; with
                // SumDueAmount 400 the next line gives 430; PrecAmount 200 and SMNAmount_ 150 give
                // an OffsetPrecAmount of 50; SurplusAmount 80 and PerSurplus 20 give an
                // OffsetAmount of 60.
                TotalSsAmount = SumSsAmount + PaidAmount + PerSurplus;
                RecAmount = SumDueAmount + PaidAmount;
                OffsetPrecAmount = PrecAmount - SMNAmount_;
                OffsetAmount = SurplusAmount - PerSurplus;
                decimal ThisSumPrecAmount = PrecAmount;
                decimal LastPerSurplus = SMNAmount_;
                decimal ThisOffsetPrecAmount = OffsetPrecAmount;
                decimal ThisPerSurplus = PerSurplus;
                
                // GetPageRow gets the whole table along with cs, PageCount and MaxRow, and appends
                // into both builders by ref; the commands below are added after its output in
                // CommandPrintP.
                GetPageRow(RentFeesTable, PageCount, cs, MaxRow, ref RowdataPrintP, ref CommandPrintP, RepHead, CommName2, CustName, RoomSign, BillsDate, BillsSign,
                   RecAmount, TotalSsAmount, SumWaivAmount, ThisSumPrecAmount, LastPerSurplus, ThisOffsetPrecAmount,
                   OffsetAmount, ThisPerSurplus, SurplusAmount, ChargeMode, ShouldTitle, PaidTitle, ReceMemo,
                   TheName, PersonRemark, WaivTitle, PayerRemark, MsgInfo, IntTimes, IsDelete, CommID, HeadRemark2.ToString(), StamRemark2.ToString(), StamRemark3.ToString(), RefTags5, RefFields5, true);

                // Each AddNotPrintCell command gives a row as a fixed number plus 18 times the
                // $RowNum$ marker, followed by a column number. This whole list is appended to
                // every page in this layout and is absent from the five-row layout.
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 2+(18* $RowNum$)),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 3+(18* $RowNum$)),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),15</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),3</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),4</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),5</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),6</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),7</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),8</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),9</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),10</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),11</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),12</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),13</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),14</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),15</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),16</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),4</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$ )),11</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),7</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$ )),11</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),7</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$ )),11</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),4</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 16+(18* $RowNum$ )),11</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),2</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),8</COMMAND>");
                CommandPrintP.Append("<COMMAND>AddNotPrintCell ( 18+(18* $RowNum$ )),14</COMMAND>");
                if (IntTimes == 1)
                {
                    // This row index is computed from cs directly rather than from the $RowNum$
                    // marker: on the second page, cs 1, it is 17 + 18 = 35, and its height is set
                    // to 0.
                    int Line_RowIndex = 17 + cs * 18;
                    CommandPrintP.Append("<COMMAND> SetRowHeight " + Line_RowIndex + ",0</COMMAND>");
                }
                // Every page but the last gets zero height on the rows at offsets 12 and 16: with
                // 3 pages, cs 0 and 1 hide them and cs 2 keeps them.
                if (PageCount > 1)
                {
                    if (cs + 1 < PageCount)
                    {
                        CommandPrintP.Append("<COMMAND>SetRowHeight (12+(18* $RowNum$)),0</COMMAND>");
                        CommandPrintP.Append("<COMMAND>SetRowHeight (16+(18* $RowNum$)),0</COMMAND>");
                    }
                }
                // One record is inserted per page, and all pages share the same bill number,
                // customer, room and print date. PrintTimes is fixed at 1 and the user code is the
                // login user's.
                TbReportReceipt ReportReceiptEntityModel = new TbReportReceipt();
                ReportReceiptEntityModel.CommID = CommID;
                ReportReceiptEntityModel.RepID = 0;
                ReportReceiptEntityModel.PrintDate = BillsDate;
                ReportReceiptEntityModel.CustID = AppGlobal.StrToLong(CustID);
                ReportReceiptEntityModel.RoomID = AppGlobal.StrToLong(RoomID);
                ReportReceiptEntityModel.PrintTimes = 1;
                ReportReceiptEntityModel.UserCode = LoginUserCode;
                ReportReceiptEntityModel.BillsSign = BillsSign;
                ReportReceiptEntityModel.IsEmpty = -2;
                ReportReceiptEntityModel.Rowdata = RowdataPrintP.ToString();
                ReportReceiptEntityModel.CommandData = CommandPrintP.ToString();
                // An exception from the insert is not caught here, so it ends the loop and the
                // remaining pages are not inserted.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref ReportReceiptEntityModel);

            }
            #endregion
        }

        /// <summary>
        /// 费用协议书收款收据B2套打
        /// </summary>
        /// <param name="ReceID">费用协议书收款ID</param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        public void CreFeesConSignReceiptPrintB2All(long ReceID,
            string LoginSQLConnStr, string LoginCommID, string LoginUserCode,
            string CommName, string CorpName, string UserName)
        {
            // The locals and the header loading match the six-row layout. Here the detail remarks
            // use templates, the pages hold five rows with three tags, the title is empty, and no
            // hide or height commands are added.
            string ReceMemo = ""; //备注       
            string BillsSign = ""; //收据编号       
            string CustID = ""; //客户ID       
            string RoomID = ""; //房间ID       
            string ChargeMode = ""; //收款方式(缴款方式)       
            string UserCode = ""; //收款人编码       
            string TheName = ""; //操作人        
            string BillsDate = ""; //收款日期      
            string PrintTimes = ""; //打印次数        
            string CustName = ""; //客户名称        
            string RoomSign = ""; //房间编号        
            string PayerRemark = ""; //交款说明(交款人)        
            decimal SumDueAmount = 0; //应收款合计       
            decimal SumWaivAmount = 0; //贷项金额
            decimal PaidAmount = 0; //已收金额  
            decimal SumSsAmount = 0; //累计实收      
            decimal PerSurplus = 0;//本次缴款前剩余预收
            string PersonRemark = "";//缴款人备注         
            decimal SurplusAmount = 0;//本次操作后剩余预收 
            string ShouldTitle = ""; //应收标题      
            string PaidTitle = ""; //实收标题     
            string WaivTitle = ""; //冲帐标题      
            long UseRepID = 0;//预收款处理ID 
            decimal PrecAmount = 0;//预收款合计
            int IsDelete = 0;
            decimal TotalSsAmount = 0;
            decimal RecAmount = 0;
            decimal OffsetPrecAmount = 0;
            decimal OffsetAmount = 0;

            // The community name printed on the receipt comes from the login community ID, as in
            // the six-row layout.
            string CommName2 = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string HadBillsDate = "";

            long TempBillID = ReceID;
            int CommID = AppGlobal.StrToInt(LoginCommID);


            #region 协议书收款 
            // The header is selected by ReceID alone, and only its first row is read below.
            TbHSPRFeesConSign HSPRFeesConSignEntityModel = new TbHSPRFeesConSign();
            HSPRFeesConSignEntityModel.ReceID = TempBillID;
            DataTable dtHSPRFeesConSign = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref HSPRFeesConSignEntityModel);
            if (dtHSPRFeesConSign.Rows.Count > 0)
            {
                System.Data.DataRow dr = dtHSPRFeesConSign.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                TheName = dr["UserName"].ToString();
                BillsDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                PayerRemark = "";
                PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                PersonRemark = "";
                // PersonRemark was set to empty just above, so it always becomes the customer
                // name.
                if (PersonRemark == "")
                {
                    PersonRemark = CustName;//缴款人备注   
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                ShouldTitle = "";
                PaidTitle = "";
                WaivTitle = "";
                HadBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // A missing collector code falls back to the logged-in user's code.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            dtHSPRFeesConSign.Dispose();
            DataTable RentFeesTable = CreDataTableTemp();
            DataTable DataTableT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, TempBillID, 4);
            StringBuilder CsRemark = new StringBuilder("");
            StringBuilder CpRemark = new StringBuilder("");
            // Both remark templates reach CombRows as plain strings with $name$ markers: CsRemark
            // holds the date range plus start and end readings, usage and unit price, while
            // CpRemark holds only the date range.
            CsRemark.Append("$FeesStateDate$至$FeesEndDate$");
            CsRemark.Append(";起止$StartDegree$-$EndDegree$");
            CsRemark.Append(";用量$Dosage$");
            CsRemark.Append(";单价$Price$");
            CpRemark.Append("$FeesStateDate$至$FeesEndDate$");
            CombRows(DataTableT, "1", LoginCommID, CsRemark.ToString(), CpRemark.ToString(), ref RentFeesTable, ref SumDueAmount, ref SumSsAmount, ref PaidAmount, ref SumWaivAmount, LoginSQLConnStr);
            // DataTableT is disposed only after CombRows has copied its rows into RentFeesTable.
            DataTableT.Dispose();
            // RepHead is an empty string in this layout, so no title text goes to GetPageRow.
            string RepHead = "";
            decimal SMNAmount_ = LoadPreAmount(CommID, TempBillID, LoginSQLConnStr);
            // This override must run before the header template is built further down, because
            // that template copies ChargeMode in as literal text.
            string _ChargeMode_ = LoadChargeMode(TempBillID,LoginSQLConnStr);
            if (_ChargeMode_ != "")
            {
                ChargeMode = _ChargeMode_;
            }
            int IntTimes = AppGlobal.StrToInt(PrintTimes);
            string MsgInfo = "";
            int Iter = 1;
            // MsgInfo stays empty unless the receipt has been printed more than once.
            if (IntTimes > 1)
            {
                MsgInfo = GetPrintHis(TempBillID, CommID, BillsSign, IntTimes, Iter, LoginSQLConnStr);
            }

            int PageCount = 0;
            // With 5 rows per page, 11 detail rows give 11/5 = 2 plus 1 for the remainder, so 3
            // pages, and 10 rows give exactly 2.
            int MaxRow = 5;
            if (RentFeesTable.Rows.Count % MaxRow == 0)
            {
                PageCount = RentFeesTable.Rows.Count / MaxRow;
            }
            else
            {
                PageCount = RentFeesTable.Rows.Count / MaxRow + 1;
            }
            #region printP

            StringBuilder HeadRemark2 = new StringBuilder("");
            HeadRemark2.Append("<head>$RepHead$</head>");
            HeadRemark2.Append("<nyr>    $Year$    $Month$    $Day$　　　               </nyr>");
            // ChargeMode is concatenated into the template itself instead of through a marker, so
            // its value is fixed at this point; moving this line above the LoadChargeMode override
            // would print the stored mode.
            HeadRemark2.Append("<yqr>　     $CommName$$CustName$　 $RoomSign$　　　　                        收款方式:"+ChargeMode+"</yqr>");

            // The three tags and three fields are paired by position, so they must be edited
            // together.
            string[] RefTags5 = { "fy", "zy","je"};
            string[] RefFields5 = { "CostName","Summary","TotalAmount"};

            StringBuilder StamRemark2 = new StringBuilder("");
            StamRemark2.Append("<dxys>$SumDueAmount$</dxys>");
            StamRemark2.Append("<xxys>$SumDueAmount$</xxys>");
            StamRemark2.Append("<dxss>$PaidAmount$</dxss>");
            StamRemark2.Append("<xxss>$PaidAmount$</xxss>");
            StamRemark2.Append("<dxcx>$SumWaivAmount$</dxcx>");
            StamRemark2.Append("<xxcx>$SumWaivAmount$</xxcx>");
            StamRemark2.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            StamRemark2.Append("<bccd>$OffsetPrecAmount$</bccd>");
            StamRemark2.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            StamRemark2.Append("<scjzye>$LastPerSurplus$</scjzye>");
            StamRemark2.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            StamRemark2.Append("<skfs>$ChargeMode$</skfs>");
            StamRemark2.Append("<fkyh>$BankName$</fkyh>");
            StamRemark2.Append("<zh>$BankAccount$</zh>");
            // Unlike the six-row layout, this footer has no jkr2 entry and puts a fixed notice
            // before the collector name.
            StringBuilder StamRemark3 = new StringBuilder("");
            StamRemark3.Append("<zbz>$ReceMemo$</zbz>");
            StamRemark3.Append("<skr>请妥善保存，遗失责任自负。　　　　  收款人：$UserName$</skr>");
            #endregion

            // Each pass yields one stored page. GetPageRow writes the only commands this layout
            // has, since nothing is appended to CommandPrintP afterwards.
            for (int cs = 0; cs < PageCount; cs++)
            {
                StringBuilder RowdataPrintP = new StringBuilder("");
                StringBuilder CommandPrintP = new StringBuilder("");
                // The total is built from the cumulative received amount, as in the other
                // layout. For example, SumSsAmount 300, PaidAmount 50 and PerSurplus 20 give 370.
                TotalSsAmount = SumSsAmount + PaidAmount + PerSurplus;
                // With SumDueAmount 400 and PaidAmount 50 this gives 450; the values are the same
                // on every page because none of them use cs.
                RecAmount = SumDueAmount + PaidAmount;
                // PrecAmount 200 less a loaded pre-amount of 150 gives 50, and SurplusAmount 80
                // less PerSurplus 20 gives 60.
                OffsetPrecAmount = PrecAmount - SMNAmount_;
                OffsetAmount = SurplusAmount - PerSurplus;
                decimal ThisSumPrecAmount = PrecAmount;
                decimal LastPerSurplus = SMNAmount_;
                decimal ThisOffsetPrecAmount = OffsetPrecAmount;
                decimal ThisPerSurplus = PerSurplus;

                GetPageRow(RentFeesTable, PageCount, cs, MaxRow, ref RowdataPrintP, ref CommandPrintP, RepHead, CommName2, CustName, RoomSign, BillsDate, BillsSign,
                   RecAmount, TotalSsAmount, SumWaivAmount, ThisSumPrecAmount, LastPerSurplus, ThisOffsetPrecAmount,
                   OffsetAmount, ThisPerSurplus, SurplusAmount, ChargeMode, ShouldTitle, PaidTitle, ReceMemo,
                   TheName, PersonRemark, WaivTitle, PayerRemark, MsgInfo, IntTimes, IsDelete, CommID, HeadRemark2.ToString(), StamRemark2.ToString(), StamRemark3.ToString(), RefTags5, RefFields5, true);
                
                // One record is inserted per page, with the same bill number, customer, room and
                // print date on each, PrintTimes fixed at 1 and the login user's code.
                TbReportReceipt ReportReceiptEntityModel = new TbReportReceipt();
                ReportReceiptEntityModel.CommID = CommID;
                ReportReceiptEntityModel.RepID = 0;
                ReportReceiptEntityModel.PrintDate = BillsDate;
                ReportReceiptEntityModel.CustID = AppGlobal.StrToLong(CustID);
                ReportReceiptEntityModel.RoomID = AppGlobal.StrToLong(RoomID);
                ReportReceiptEntityModel.PrintTimes = 1;
                ReportReceiptEntityModel.UserCode = LoginUserCode;
                ReportReceiptEntityModel.BillsSign = BillsSign;
                ReportReceiptEntityModel.IsEmpty = -2;
                ReportReceiptEntityModel.Rowdata = RowdataPrintP.ToString();
                ReportReceiptEntityModel.CommandData = CommandPrintP.ToString();
                // An exception from this insert is not caught here, so any later pages are not
                // inserted.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref ReportReceiptEntityModel);

            }
            #endregion

        }
    }
}
