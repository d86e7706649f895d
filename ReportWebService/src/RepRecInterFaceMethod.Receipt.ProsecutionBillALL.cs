/*
 * Builds printable receipt records for one fee receipt. It reads the receipt header for types "1"
 * and "3", turns the receipt's detail charge rows into a two-column table of description and
 * amount, then splits that table into pages of two rows each. Each page becomes one <ROW> block of
 * tagged fields: bill number, date parts, payer, each row's description and amount digits, the
 * receipt total in digit tags on the last page, and a memo. A fixed list of AddNotPrintCell
 * commands goes with it, and the pair is inserted as one TbReportReceipt record. The header
 * fields, the charge and late-fee totals from the detail loop and the offset sum all feed every
 * page, so the detail loop must finish before any page is built.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace ReportWebService
{
    /// <summary>
    /// 报表打印方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        #region 
        /// <summary>
        /// 物业应收单据打印 上海券模板
        /// </summary>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrintProsecutionBillALL(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {

            #region 打印单据模板定义
            // Tag names for the characters of one row's amount, used from the right. The last
            // character goes to the first name, the one before it to the second, and so on. The
            // row's slot number (1 or 2) is appended, e.g. "f1", so nine names allow at most nine
            // characters.
            string[] strchnLowText = { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            // Right-to-left tag names for the characters returned by AppGlobal.GetNumCHN for the
            // receipt total. There is no slot suffix because the total is written once per page at
            // most.
            string[] strchnLowText1 = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };
            // Right-to-left tag names for the receipt total's digits after the decimal point is
            // removed. The same nine-character limit applies.
            string[] strchnLowText2 = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };               
            #endregion

            // strchar is reused scratch text for the tag name currently being written.
            string strchar = "";
            string dr_Memo = "";
            string dr_BillSign = "";
            string dr_CustID = "";
            string dr_RoomID = "";
            string dr_ChargeMode = "";
            string dr_UserCode = "";
            string dr_UserName = "";
            string dr_BillsDate = "";
            string dr_PrintTimes = "";
            string dr_CustName = "";
            string dr_RoomSign = "";
            string dr_AuditUserName = "";
            string dr_RenderCustName = "";
            string BillsDate = "";
            long UseRepID = 0;
            decimal dr_SurplusAmount = 0;
            decimal dr_PrecAmount = 0;
            decimal dr_PerSurplus = 0;
            decimal OffsetAmount = 0;
            decimal ZZAmounts = 0;
            decimal FeeAmount = 0;
            decimal PreFeeAmount = 0;
            // IsDelete comes from the header, and a value of 1 adds "(作废)" to the memo on every
            // page.
            int IsDelete = 0;
            string dr_BillBankName = "";
            string dr_BankAccount = "";
            string dr_ReferReason = "";
            string Memo = "";
            // StrToInt parses the community id here, but the save step parses the same string
            // again with int.Parse.
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long ReceiptID = ReceID;

            #region 打印小票
           int nPrintTimes = 0;
           #endregion

           #region 应收部分
           
           //欠费总额 -- 打印费用
           decimal gChargeAmount = 0;
           //滞纳金 -- 打印滞纳费
           decimal gLateFeeAmount = 0;

           //应收总额
           decimal TChargeAmount = 0;
           decimal TLateFeeAmount = 0;


           // printRowsVaue is fixed at "1", so the look-ahead merge branch in the detail loop is
           // the one taken.
           string printRowsVaue = "1";
           int printRows = 0;
           


           string tmpyscostname = "";
           long B_CostID = 0;
           long B_CustID = 0;
           long B_RoomID = 0;
           long HandID = 0;
           long X_CostID = 0;
           long X_CustID = 0;
           long X_RoomID = 0;
           long QF_CostID = 0;
           long QF_CustID = 0;
           long QF_RoomID = 0;
           string B_StanMemo = "";
           string B_MeterSign = "";
           string B_FeesEndDate = "";
           string X_FeesStateDate = "";
           string X_FeesEndDate = "";
           string FeesMemo = "";
           string tmpyscostname_FeesDueDate = "";
           string tmpyscostname_FeesStateDate = "";
           string tmpyscostname_FeesEndDate = "";
           string tmpyscostname_QFStateDate = "";
           string tmpyscostname_QFEndDate = "";
           decimal tmpAmtTotal = 0;
           decimal tmpyscostname_Total = 0;
           decimal tmpAmt_Total = 0;
           // ISHaveNumber stays true, so every detail row adds one print row and the per-row
           // accumulators are reset straight after. Whichever merge branch runs, each print row
           // ends up with only that detail row's charge plus late fee.
           bool ISHaveNumber = true;

           DataRow dr_tmpyscostname;
           // myrule serves the header, detail and offset queries; the save step builds its own
           // rule object.
           BusinessRule.TWBusinRule myrule = new BusinessRule.TWBusinRule(LoginSQLConnStr);

           //打印数据源 --费用+滞纳金
           DataTable dtPrintData = new DataTable();
           // One row per printed line: "zy" holds the description text and "je" holds the amount
           // as text. Pages take two rows at a time in table order.
           dtPrintData.Columns.Add("zy", typeof(string));
           dtPrintData.Columns.Add("je", typeof(string));

           #endregion
           #region 墨迹装置
           // Eighteen empty tags: the nine strchnLowText1 names, then the nine strchnLowText2
           // names, in the same order. They are written on every page except the last, so the
           // total fields print blank there.
           string[] strMoChinText = { "<dxf></dxf>", "<dxj></dxj>", "<dxy></dxy>", "<dxs></dxs>", "<dxb></dxb>", "<dxq></dxq>", "<dxw></dxw>", "<dxsw></dxsw>", "<dxbw></dxbw>", "<xxf></xxf>", "<xxj></xxj>", "<xxy></xxy>", "<xxs></xxs>", "<xxb></xxb>", "<xxq></xxq>", "<xxw></xxw>", "<xxsw></xxsw>", "<xxbw></xxbw>" };
           #endregion
         
            #region  赋值表头
             DataTable dt_Header = null;
             // Only types "1" and "3" load a header. Any other type leaves dt_Header null, and no
             // header fields are read.
             if (strReceiptType == "1")
             {
                 DBComTables.Charges.TbHSPRFeesReceipts objHead = new DBComTables.Charges.TbHSPRFeesReceipts();
                 objHead.ReceID = ReceiptID;
                 dt_Header = myrule.HSPR_FeesReceipts_Base_Filter(ref objHead);
             }
             else if (strReceiptType == "3")
             {
                 DBComTables.Charges.TbHSPRAdvanceFeesReceipts  objHead = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                 objHead.ReceID = ReceiptID;
                 dt_Header = myrule.HSPR_AdvanceFeesReceipts_Base_Filter(ref objHead);
             }
           
            // When no header row exists, because the type is neither "1" nor "3" or no receipt
            // matched, every dr_ field keeps its empty or zero default. Pages are still built from
            // those blanks.
            if (dt_Header != null && dt_Header.Rows.Count > 0)
            {
                DataRow dr = dt_Header.Rows[0];
                dr_Memo = dr["ReceMemo"].ToString();
                dr_BillSign = dr["BillsSign"].ToString();
                dr_CustID = dr["CustID"].ToString();
                dr_RoomID = dr["RoomID"].ToString();
                dr_ChargeMode = dr["ChargeMode"].ToString();
                dr_UserCode = dr["UserCode"].ToString();
                dr_UserName = dr["UserName"].ToString();
                dr_BillsDate = AppGlobal.StrDateToDate(dr["BillsDate"].ToString());
                dr_PrintTimes = dr["PrintTimes"].ToString();
                dr_CustName = dr["CustName"].ToString();
                dr_RoomSign = dr["RoomSign"].ToString();
                dr_AuditUserName = dr["AuditUserName"].ToString();
                dr_PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                dr_RenderCustName = dr["RenderCustName"].ToString();
                // A blank RenderCustName falls back to the customer name.
                if (dr_RenderCustName == "")
                {
                    dr_RenderCustName = dr_CustName;
                }
                dr_SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                dr_PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                dr_BillBankName = dr["BillBankName"].ToString();
                dr_BankAccount = dr["BankAccount"].ToString();
                dr_ReferReason = dr["ReferReason"].ToString();
                // BillsDate is cleared again before the detail loop, which reuses it as scratch
                // for each row's period start.
                BillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                nPrintTimes = AppGlobal.StrToInt(dr["PrintTimes"].ToString());
            }
         

            // An empty header user code, including the no-header case, is replaced by the
            // logged-in user's code.
            if (dr_UserCode == "")
            {
                dr_UserCode = LoginUserCode;
            }

            // The header table is disposed once its first row has been copied into the locals
            // above.
            if (dt_Header != null) { dt_Header.Dispose(); }


            #endregion
           
            #region 赋值应收

           // The detail query filters on community and receipt id only, whatever strReceiptType
           // is. Both values are formatted from numbers.
           string wheresql = " and CommID = " + CommID.ToString()+" and ReceID = " + ReceiptID.ToString() + "  ";
           DataTable dt = myrule.HSPR_FeesReceipts_DetailFilter(wheresql);
           //打印应收
           BillsDate = "";           
           B_FeesEndDate = "";
           tmpAmtTotal =0;
           tmpAmt_Total =0;

           // X_rowcount is the index of the current row and is incremented at the end of each
           // pass, so X_rowcount + 1 addresses the following row in the look-ahead.
           int rowcount = dt.Rows.Count;
           int X_rowcount = 0;

           #region 赋值应收
            // Rows are processed in the order the detail query returns them, and the merge tests
            // depend on that order.
            foreach(DataRow dr in dt.Rows)
            {            
              B_CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
              B_CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
              B_RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
              B_StanMemo = dr["StanMemo"].ToString();
              B_MeterSign = dr["MeterSign"].ToString();
              
              HandID = AppGlobal.StrToLong(dr["HandID"].ToString());              
              FeesMemo =dr["FeesMemo"].ToString();

              tmpyscostname = dr["CostName"].ToString();
              tmpyscostname_FeesDueDate = dr["FeesDueDate"].ToString();
              tmpyscostname_FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
              tmpyscostname_FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
              // Only a non-empty due date is reformatted to year-month text; an empty one stays
              // empty.
              if (tmpyscostname_FeesDueDate!="")
              {
                  tmpyscostname_FeesDueDate = AppGlobal.StrToDate(tmpyscostname_FeesDueDate).ToString("yyyy年MM月");
              }             
                //打印费用
                TChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                //打印滞纳费
                TLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                // These are grand totals over every detail row, not per page. Each page uses them
                // to compute the receipt total.
                gChargeAmount = gChargeAmount + TChargeAmount;
                gLateFeeAmount = gLateFeeAmount +TLateFeeAmount;

                // 费用总额 = 滞纳金+费用

                tmpyscostname_Total = TChargeAmount + TLateFeeAmount;


                // 打印合并
                if (printRowsVaue == "1")
                {
                    // Every row except the last compares itself with the following row. The last
                    // row instead compares with the key saved in the QF_ fields by the row before
                    // it.
                    if (X_rowcount < rowcount -1)
                    {

                        //打印合并

                        dr_tmpyscostname = dt.Rows[X_rowcount+1];
                        X_CostID = AppGlobal.StrToLong(dr_tmpyscostname["CostID"].ToString());
                        X_CustID = AppGlobal.StrToLong(dr_tmpyscostname["CustID"].ToString());
                        X_RoomID = AppGlobal.StrToLong(dr_tmpyscostname["RoomID"].ToString());
                        X_FeesStateDate = AppGlobal.StrDateToDate(dr_tmpyscostname["FeesStateDate"].ToString());
                        X_FeesEndDate = AppGlobal.StrDateToDate(dr_tmpyscostname["FeesEndDate"].ToString());

                        // A row continues a run when the next row has the same CostID, CustID and
                        // RoomID and its period starts the day after this row's period ends. For
                        // example, if this row ends on day D, the next must start on D+1.
                        if (X_CostID == B_CostID && X_CustID == B_CustID && X_RoomID == B_RoomID)
                        {                          

                            if (AppGlobal.StrToDate(tmpyscostname_FeesEndDate).AddDays(1) == AppGlobal.StrToDate(X_FeesStateDate))
                            {
                                if (BillsDate == "")
                                {
                                    BillsDate = tmpyscostname_FeesStateDate;
                                }
                                B_FeesEndDate = tmpyscostname_FeesEndDate;
                                tmpAmt_Total = tmpAmt_Total + TLateFeeAmount;
                                tmpAmtTotal = tmpAmtTotal + tmpyscostname_Total; 
                            }
                            else
                            {
                                if (BillsDate == "")
                                {
                                    BillsDate = tmpyscostname_FeesStateDate;
                                }

                                B_FeesEndDate = tmpyscostname_FeesEndDate;

                                if (tmpAmt_Total != 0)
                                {
                                    tmpAmt_Total = tmpAmt_Total + TLateFeeAmount;
                                }
                                else
                                {
                                    tmpAmt_Total = TLateFeeAmount;
                                }


                                if (tmpAmtTotal != 0)
                                {
                                    tmpAmtTotal = tmpAmtTotal + tmpyscostname_Total;
                                }
                                else
                                {
                                    tmpAmtTotal = tmpyscostname_Total;
                                }
                            }
                        }
                        else
                        {
                            // A different key for the next row starts a fresh run seeded with this
                            // row's own period and amounts.
                            BillsDate = tmpyscostname_FeesStateDate;
                            B_FeesEndDate = tmpyscostname_FeesEndDate;
                            tmpAmt_Total = TLateFeeAmount;
                            tmpAmtTotal = tmpyscostname_Total;
                        }
                        // The current row's key and period are kept here so the last row, which
                        // has no successor, can test itself against its predecessor.
                        QF_CostID = B_CostID;
                        QF_CustID = B_CustID;
                        QF_RoomID = B_RoomID;
                        tmpyscostname_QFStateDate = tmpyscostname_FeesStateDate;
                        tmpyscostname_QFEndDate = tmpyscostname_FeesEndDate;
                        
                        // The look-ahead fields are cleared after each use, and the next non-last
                        // pass reloads them from its successor.
                        X_CostID = 0;
                        X_CustID = 0;
                        X_RoomID = 0;
                        X_FeesStateDate = "";
                        X_FeesEndDate = "";

                    }
                    else
                    {

                        // Last row only: same key as the previous row and a start date one day
                        // after that row's end continues the run. Otherwise this row starts fresh
                        // with its own amounts.
                        if (QF_CostID == B_CostID && QF_CustID == B_CustID && QF_RoomID == B_RoomID)
                        {

                            if (AppGlobal.StrToDate(tmpyscostname_QFEndDate).AddDays(1) == AppGlobal.StrToDate(tmpyscostname_FeesStateDate))
                            {

                                if (BillsDate == "")
                                {
                                    BillsDate = tmpyscostname_FeesStateDate;
                                }
                                B_FeesEndDate = tmpyscostname_FeesEndDate;

                                if (tmpAmt_Total != 0)
                                {
                                    tmpAmt_Total = tmpAmt_Total + TLateFeeAmount;
                                }
                                else
                                {
                                    tmpAmt_Total = TLateFeeAmount;
                                }


                                if (tmpAmtTotal != 0)
                                {
                                    tmpAmtTotal = tmpAmtTotal + tmpyscostname_Total;
                                }
                                else
                                {
                                    tmpAmtTotal = tmpyscostname_Total;
                                }
                                
                            }
                            else
                            {
                                BillsDate = tmpyscostname_FeesStateDate;
                                B_FeesEndDate = tmpyscostname_FeesEndDate;
                                tmpAmt_Total = TLateFeeAmount;
                                tmpAmtTotal =  tmpyscostname_Total;
                            }
                        }
                        else
                        {
                            BillsDate = tmpyscostname_FeesStateDate;
                            B_FeesEndDate = tmpyscostname_FeesEndDate;
                            tmpAmt_Total = TLateFeeAmount;
                            tmpAmtTotal =  tmpyscostname_Total;
                        }
                    }
                }
                else
                {
                    BillsDate = tmpyscostname_FeesStateDate;
                    B_FeesEndDate = tmpyscostname_FeesEndDate;
                    tmpAmt_Total = TLateFeeAmount;
                    tmpAmtTotal =  tmpyscostname_Total;
                }

                //添加一行数据
                if (ISHaveNumber)
                {
                    
                    DataRow dr_Value = dtPrintData.NewRow();
                    string displaytext = "";
                    displaytext = tmpyscostname;
                    // Metered charges, meaning a non-empty MeterSign, have start reading, end
                    // reading, usage and unit price pulled from StanMemo by key and appended.
                    if (B_MeterSign!="")
                    {
                        displaytext = displaytext + "起数:" + AppGlobal.GetStanMemoValue(B_StanMemo, "StartDegree");
                        displaytext = displaytext + ";止数:" + AppGlobal.GetStanMemoValue(B_StanMemo, "EndDegree");
                        displaytext = displaytext + ";用量:" + AppGlobal.GetStanMemoValue(B_StanMemo, "Dosage");
                        displaytext = displaytext + ";单价:" + AppGlobal.GetStanMemoValue(B_StanMemo, "Price");
                    }
                    
                    // The comparison is on text, so only a late fee whose string is exactly "0" is
                    // left off the description.
                    if (tmpAmt_Total.ToString() != "0")
                    {
                        displaytext = displaytext + "滞纳金:" + tmpAmt_Total.ToString();
                    }

                    dr_Value["zy"] = displaytext;
                  
                    // The amount is stored as text, and the page step later splits it into digit
                    // tags by position from the right, so its text format decides where each digit
                    // prints.
                    dr_Value["je"] = tmpAmtTotal.ToString();
                    dtPrintData.Rows.Add(dr_Value);
                    dtPrintData.AcceptChanges();

                    // After the row is added, the run state is cleared, so the next detail row
                    // starts from zero.
                    printRows = printRows + 1;
                    BillsDate = "";
                    B_FeesEndDate = "";
                    tmpAmtTotal = 0;
                    tmpAmt_Total = 0;
                }
                X_rowcount++;
            }  
            #endregion

            dt.Dispose();
           
            int MaxCycleNumber = 0;
            // Two print rows fit on a page, so the page count is the row count divided by two,
            // rounded up. For example, 5 rows give 3 pages and 4 rows give 2. Zero rows give zero
            // pages, and then nothing is saved.
            if ( dtPrintData.Rows.Count%2 ==0)
            {
                MaxCycleNumber = dtPrintData.Rows.Count/2;
            }
            else
            {
                MaxCycleNumber = dtPrintData.Rows.Count/2 +1;
            }
            #endregion
            for (int cyclenumber = 0; cyclenumber < MaxCycleNumber; cyclenumber++)
            {
                // Each page gets its own row text and command text, and both are saved together at
                // the end of the pass.
                StringBuilder strData = new StringBuilder("");
                StringBuilder strCommData = new StringBuilder("");


                // MaxRows is the exclusive end index for this page, capped at the row count. With
                // 5 rows, cyclenumber 2 starts at index 4 and the cap makes it stop after that
                // single row.
                int MaxRows = (cyclenumber + 1) * 2;

                if (MaxRows > dtPrintData.Rows.Count)
                {
                    MaxRows = dtPrintData.Rows.Count;
                }


                #region 赋值块模板
                //Form Begin
                ///电脑串口打印控制参数
                ///					如果是要打印表格、图形、条码、签名或照片，每个图形用一个单元格替换，不能有空单元格
                strData.Append("<ROW>");
                //小票
                strData.Append("<pjh>" + dr_BillSign + "</pjh>");
                //收款年份
                strData.Append("<year>" + AppGlobal.StrToDate(dr_BillsDate).Year + "</year>");
                //收款月份 
                strData.Append("<month>" + AppGlobal.StrToDate(dr_BillsDate).Month + "</month>");
                //收款日
                strData.Append("<day>" + AppGlobal.StrToDate(dr_BillsDate).Day + "</day>");
                //用户信息
                strData.Append("<yqr>" + System.Security.SecurityElement.Escape(dr_CustName) + "(" + System.Security.SecurityElement.Escape(dr_RoomSign) + ")" + "</yqr>");


                // T_num counts the rows written on this page (1 or 2) and is the suffix on every
                // tag of that slot.
                int T_num = 0;
                for (int RvIdx = cyclenumber * 2; RvIdx < MaxRows; RvIdx++)
                {
                    T_num = T_num + 1;
                    strchar = "zy" + T_num.ToString();
                    strData.Append("<" + strchar + ">" + System.Security.SecurityElement.Escape(dtPrintData.Rows[RvIdx]["zy"].ToString()) + "</" + strchar + ">");
                    // The decimal point is dropped and the characters are tagged from the right.
                    // For "123.45" the digits become f=5, j=4, y=3, s=2, b=1, and the higher names
                    // are not written. Positions are counted only from the right, so which digit
                    // lands in f depends on how many decimals the text carries. More than nine
                    // characters run past the name array and throw.
                    char[] messioney = dtPrintData.Rows[RvIdx]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int i = messioney.Length - 1; i >= 0; i--)
                    {
                        strchar = strchnLowText[messioney.Length - 1 - i] + T_num.ToString();
                        strData.Append("<" + strchar + ">" + messioney[i].ToString() + "</" + strchar + ">");
                    }
                }

                // When a page holds only one row, every tag of slot 2 is written empty so those
                // fields are present but blank. Unused high-digit tags of a filled slot are not
                // blanked here.
                for (int idx = T_num + 1; idx <= 2; idx++)
                {
                    strchar = "zy" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "bw" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "sw" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "w" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "q" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "b" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "s" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "y" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "j" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");

                    strchar = "f" + idx.ToString();
                    strData.Append("<" + strchar + "></" + strchar + ">");
                }
                #endregion
                #region  冲抵享受金额
                // Offset details for this receipt that are not marked deleted are summed. The
                // filter does not depend on the page, so every page gets the same OffsetAmount.
                string strAllText = " and ReceID = " + ReceiptID + " and IsDelete = 0 ";
                DBComTables.Charges.TbHSPROffsetPreDetail objTBHSPROffsetPreDetail = new DBComTables.Charges.TbHSPROffsetPreDetail();
                objTBHSPROffsetPreDetail.SQLEx = strAllText;
                System.Data.DataTable dt_III = myrule.HSPR_OffsetPreDetail_Base_Filter(ref objTBHSPROffsetPreDetail);

                OffsetAmount = 0;
                if (dt_III.Rows.Count > 0)
                {
                    //冲抵享受金额
                    for (int i = 0; i < dt_III.Rows.Count; i++)
                    {
                        OffsetAmount = OffsetAmount + AppGlobal.StrToDec(dt_III.Rows[i]["OffsetAmount"].ToString());
                    }
                }

                // The offset table is disposed once its sum is taken.
                dt_III.Dispose();
                #endregion

                #region 结转费用
                // ZZAmounts is the receipt total: all detail charges plus all late fees plus the
                // header's PerSurplus. For example, charges of 100, late fees of 5 and PerSurplus
                // of 20 give 125.
                ZZAmounts = gChargeAmount + gLateFeeAmount +dr_PerSurplus;
                decimal p_JJAmount = gChargeAmount + gLateFeeAmount;
                FeeAmount = dr_PrecAmount - OffsetAmount;
                //本次预存余额 = 缴纳金额 - 结转金额
                PreFeeAmount = dr_SurplusAmount - dr_PerSurplus;
                #endregion


                //解析收费方式
                string tmpChargeMode = LoadChargeMode(ReceiptID, LoginSQLConnStr);
                // A non-empty result from LoadChargeMode replaces the header's ChargeMode, and
                // that value is what the memo shows. An empty result keeps the header value.
                if (tmpChargeMode != "")
                {
                    dr_ChargeMode = tmpChargeMode;
                }


                Memo = "";


                #region 解析金额输出墨迹
                string strDX;
                string strchnLow;

                //电脑大写
                strDX = AppGlobal.GetNumCHN(ZZAmounts.ToString());

                //电脑小写
                strchnLow = ZZAmounts.ToString().Replace(".", "");
                // Both total strings are tagged right to left with the dx and xx name arrays.
                // Either one having more than nine characters runs past the nine names and throws.
                char[] strchnDXArray = strDX.ToCharArray();
                char[] strchnLowArray = strchnLow.ToCharArray();

                ///墨迹打印控制参数
                if (MaxCycleNumber == 1)
                {
                    // With a single page, that page is also the last, so this branch and the next
                    // write identical tags.
                    for (int i = strchnDXArray.Length - 1; i >= 0; i--)
                    {
                        strData.Append("<" + strchnLowText1[strchnDXArray.Length - 1 - i] + ">" + strchnDXArray[i].ToString() + "</" + strchnLowText1[strchnDXArray.Length - 1 - i] + ">");
                    }
                    for (int i = strchnLowArray.Length - 1; i >= 0; i--)
                    {
                        strData.Append("<" + strchnLowText2[strchnLowArray.Length - 1 - i] + ">" + strchnLowArray[i].ToString() + "</" + strchnLowText2[strchnLowArray.Length - 1 - i] + ">");
                    }
                }
                else if ((cyclenumber + 1) == MaxCycleNumber)
                {
                    // On a multi-page receipt only the final page carries the total. Earlier pages
                    // get the empty tags instead.
                    for (int i = strchnDXArray.Length - 1; i >= 0; i--)
                    {
                        strData.Append("<" + strchnLowText1[strchnDXArray.Length - 1 - i] + ">" + strchnDXArray[i].ToString() + "</" + strchnLowText1[strchnDXArray.Length - 1 - i] + ">");
                    }
                    for (int i = strchnLowArray.Length - 1; i >= 0; i--)
                    {
                        strData.Append("<" + strchnLowText2[strchnLowArray.Length - 1 - i] + ">" + strchnLowArray[i].ToString() + "</" + strchnLowText2[strchnLowArray.Length - 1 - i] + ">");
                    }
                }
                else
                {
                    // The first nine entries of strMoChinText are the empty dx tags and the next
                    // nine are the empty xx tags, matching the two arrays used above.
                    for (int i = 0; i < 9; i++)
                    {
                        strData.Append(strMoChinText[i]);
                    }
                    for (int i = 0; i < 9; i++)
                    {
                        strData.Append(strMoChinText[i + 9]);
                    }
                }

                #endregion

                //备注
               Memo = "本次冲抵金额:" + OffsetAmount.ToString();
               // The memo shows the offset sum, the header's PerSurplus and SurplusAmount, and the
               // charge mode. Its text is identical on every page.
               Memo = Memo + ";本次结转:" + dr_PerSurplus.ToString();
               Memo = Memo + ";本次结转余额:" + dr_SurplusAmount.ToString();
               Memo = Memo + ";收款方式:" + dr_ChargeMode;

                // A voided receipt still prints, with the void mark appended to the memo.
                if (IsDelete == 1)
                {
                    Memo = Memo + "(作废)";
                }

                strData.Append("<sm>" + Memo + "</sm>");

                //收款人员
                strData.Append("<skr>" + dr_UserName + "</skr>");
                //Form End
                strData.Append("</ROW>");

                #region 强制换行
                // The same command list is built for every page. Each row expression adds 13 times
                // the $RowNum$ token, which this method writes literally without expanding it.
                strCommData.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),5</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),7</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),9</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),22</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),22</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),23</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),24</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),25</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),26</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),27</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),28</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),29</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),30</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 7+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 9+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),5</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),7</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),9</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),11</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),13</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),15</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),17</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),19</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),3</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),2</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),11</COMMAND>");
                strCommData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),21</COMMAND>");
                #endregion

                #region 保存数据
                // Each page is inserted as its own record straight away, so a three-page receipt
                // leaves three records with the same BillsSign. int.Parse throws here for a
                // non-numeric LoginCommID.
                DBComTables.Charges.TbReportReceipt dr = new DBComTables.Charges.TbReportReceipt();
                dr.CommID = int.Parse(LoginCommID);
                dr.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                dr.UserCode = LoginUserCode;
                dr.CustID = AppGlobal.StrToLong(dr_CustID);
                dr.RoomID = AppGlobal.StrToLong(dr_RoomID);
                dr.BillsSign = dr_BillSign;
                // IsEmpty is set to -1 for type "1" and -2 for type "3"; any other type leaves the
                // new object's default.
                if (strReceiptType == "1")
                {
                    dr.IsEmpty = -1;
                }
                else if (strReceiptType == "3")
                {
                    dr.IsEmpty = -2;
                }
                // Rowdata receives this page's tagged field text and CommandData receives the
                // matching command list.
                dr.Rowdata = strData.ToString();
                dr.CommandData = strCommData.ToString();

                // A new rule object is created for every page with the same connection string as
                // myrule, and each insert is its own call.
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
                rule.Report_Receipt_Base_Insert(ref dr);
                #endregion
            }
        }

        #endregion
    }
}
