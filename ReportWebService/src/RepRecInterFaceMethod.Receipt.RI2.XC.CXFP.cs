/*
 * Builds reprint data for one stored receipt in three layouts: a four-line form that splits every
 * amount into single-digit cells, a full-size layout with four merged lines per sheet, and a small
 * ticket with five lines per sheet. Each method reads the header from the fees or advance-fees
 * receipt table, chosen by strReceiptType. It then calls Report_Receipt_Base_DeleteMain for the
 * community and login user, loads the detail lines, splits them into sheets and inserts one report
 * record per sheet holding XML row data and AddNotPrintCell commands. CreReceiptPrint_RI2 writes
 * its XML directly. The other two methods pass header values and totals to CombRows and
 * GetPageRow, then store each sheet with InsertReportReceipt.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using DBComTables.Charges;

namespace ReportWebService
{
    /// <summary>
    /// 收费模块
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// 重打价
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_RI2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Only an empty string or "0" stops the method early, and it does so before any
            // lookup, delete or insert. Any other text goes on to be parsed by StrToLong.
            if (strReceID == "" || strReceID == "0")
                return;
            // Every header field starts as empty or zero. If no header row is found, each page is
            // still built, with blank names, dates and zero amounts.
            string strMemo = "";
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
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            Int32 intIsDelete = 0;                                  //  作废 0:正常 1:作废
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            //
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTime = "";
            // The receipt and community ids are parsed once here and used for every lookup and
            // insert below.
            Int64 lngReceID = AppGlobal.StrToLong(strReceID);
            Int32 intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lngUseRepID = 0;
            DataTable DTemp = null;
            // Only receipt types "1" (fees) and "3" (advance fees) load a header. Any other value
            // leaves DTemp null, and no header fields are read.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts clsTbHSPRFeesReceipts = new TbHSPRFeesReceipts();
                clsTbHSPRFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref clsTbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts clsTbHSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                clsTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref clsTbHSPRAdvanceFeesReceipts);
            }
            // Only the first header row is read. Extra rows, if any, are ignored.
            if (DTemp != null && DTemp.Rows.Count > 0)
            {
                strMemo = DTemp.Rows[0]["ReceMemo"].ToString();                                 // 备注
                strBillsSign = DTemp.Rows[0]["BillsSign"].ToString();                           // 票据编号
                strCustID = DTemp.Rows[0]["CustID"].ToString();                                 // 客户ID
                strRoomID = DTemp.Rows[0]["RoomID"].ToString();                                 // 房号ID
                strChargeMode = DTemp.Rows[0]["ChargeMode"].ToString();                         // 收款方式
                strUserCode = DTemp.Rows[0]["UserCode"].ToString();                             // 收款人
                strUserName = DTemp.Rows[0]["UserName"].ToString();                             // 收款人名称
                strBillsDate = DTemp.Rows[0]["BillsDate"].ToString();                           // 收款日期　
                strPrintTimes = DTemp.Rows[0]["PrintTimes"].ToString();                         // 打印次数
                strCustName = DTemp.Rows[0]["CustName"].ToString();                             // 客户姓名
                strRoomSign = DTemp.Rows[0]["RoomSign"].ToString();                             // 房号名称
                strAuditUserName = DTemp.Rows[0]["AuditUserName"].ToString();                   // 审核人
                decPerSurplus = AppGlobal.StrToDec(DTemp.Rows[0]["PerSurplus"].ToString());     // 本次结转金额
                strRenderCustName = DTemp.Rows[0]["RenderCustName"].ToString();                 // 收据抬头客户名称
                // The heading name falls back to the customer name when the header has no separate
                // render name.
                if (strRenderCustName == "")
                    strRenderCustName = strCustName;
                decSurplusAmount = AppGlobal.StrToDec(DTemp.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(DTemp.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(DTemp.Rows[0]["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(DTemp.Rows[0]["IsDelete"].ToString());         // 作废 0:正常 1:作废
                strBillBankName = DTemp.Rows[0]["BillBankName"].ToString();                     // 发票银行
                strBankAccount = DTemp.Rows[0]["BankAccount"].ToString();                       // 银行账号
                strReferReason = DTemp.Rows[0]["ReferReason"].ToString();                       // 撤消原因
                // strTime is reused below as a scratch variable for XML tag names, so this
                // formatted date is overwritten inside the page loop.
                strTime = AppGlobal.StrToDate(DTemp.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // When the header gives no collector code, or no header was found, the login user's
            // code is used.
            if (strUserCode == "")
                strUserCode = LoginUserCode;
            // All needed values have been copied into locals, so the header table can be released
            // before the report work starts.
            if (DTemp != null) { DTemp.Dispose(); }
            //
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //
            DataTable DtTempBase = new DataTable();   //临时表
            DtTempBase.Columns.Add("fy", typeof(string));
            DtTempBase.Columns.Add("zy", typeof(string));
            DtTempBase.Columns.Add("je", typeof(string));
            // The detail query takes the receipt type as an integer. The loop below reads
            // CostName, CostID, FeesStateDate, FeesEndDate and ChargeAmount from each row.
            DataTable DtHSPR_FeesReceiptsDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_Detail_SDDSFP_Filter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            //打印一页返回票据组
            Int32 intPagePRows = 0;          //一页打印用于组队
            #region 计算打印票行
            // This is ceiling division with four detail lines per printed page. Example: 9 rows
            // gives 9 % 4 = 1, so 9 / 4 + 1 = 3 pages, and 8 rows gives exactly 2. With 0 rows the
            // count is 0, so the loop below never runs and no report record is inserted.
            if (DtHSPR_FeesReceiptsDetail.Rows.Count % 4 == 0)
            {
                intPagePRows = DtHSPR_FeesReceiptsDetail.Rows.Count / 4;
            }
            else
            {
                intPagePRows = DtHSPR_FeesReceiptsDetail.Rows.Count / 4 + 1;
            }
            #endregion
            // decAmount runs on across the pages, so the total printed on the last page covers
            // every line of the receipt.
            decimal decAmount = 0;
            // Each iteration builds one page's XML and commands, then inserts it as its own report
            // record.
            for (int i = 0; i <= intPagePRows - 1; i++)
            {
                StringBuilder strRows = new StringBuilder("");
                StringBuilder strCmd = new StringBuilder("");
                // The page's end index is clamped to the row count. Example: with 9 rows, page i =
                // 2 starts at 8 and would end at 12, but is clamped to 9, so it holds one line.
                Int32 intLimitForIndex = (i + 1) * 4;
                if (intLimitForIndex > DtHSPR_FeesReceiptsDetail.Rows.Count)
                    intLimitForIndex = DtHSPR_FeesReceiptsDetail.Rows.Count;
                // The customer, room and date block is repeated on every page, so each printed
                // sheet stands alone.
                strRows.Append("<ROW>");
                strRows.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr>");
                strRows.Append("<fh>房号:" + System.Security.SecurityElement.Escape(strRoomSign) + "</fh>");
                // The bill date text is parsed separately for year, month and day. All three come
                // from the same header value.
                strRows.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                strRows.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                strRows.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                // Index 0 holds the tag prefix for the rightmost digit of an amount, and later
                // entries move left one place each.
                string[] aryCndex1 = new string[] { "f", "j", "y", "s", "b", "q", "w" };
                // intIndex is the 1-based slot number on the page, from 1 to 4. It becomes the
                // suffix of every tag name. After the inner loop it also holds how many slots were
                // filled, which the filler loop needs.
                Int32 intIndex = 0;
                for (int j = i * 4; j < intLimitForIndex; j++)
                {
                    // Empty tags for all eight cells are emitted first, so a slot keeps every cell
                    // even when its amount has fewer digits. The filled summary and digit tags are
                    // appended later with the same names, so a row can hold the same tag twice.
                    intIndex = intIndex + 1;
                    strTime = "zy" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "w" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "q" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "b" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "s" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "y" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "j" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "f" + intIndex.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    // The name is reset to the summary tag, because the empty-cell sequence above
                    // left strTime at the "f" prefix.
                    strTime = "zy" + intIndex.ToString();
                    // The cost name is XML-escaped and followed by a full-width space, which
                    // separates it from the period text appended next.
                    string StrTemp = System.Security.SecurityElement.Escape(DtHSPR_FeesReceiptsDetail.Rows[j]["CostName"].ToString()) + "　";
                    Int64 intCostID = AppGlobal.StrToLong(DtHSPR_FeesReceiptsDetail.Rows[j]["CostID"].ToString());        //  费用类型　
                    // The cost type decides how the fee period is printed. The listed ids show the
                    // real start and end dates. Every other id gets a half-month-aligned range.
                    switch (intCostID)
                    {
                        case 12100100000001:
                        case 12100100000002:
                        case 12100100000003:
                        case 12100100000005:
                        case 12100100000004:
                        case 12100100000019:
                        case 12100100000018:
                        case 12100100000030:
                        case 12100100000034:
                        case 12100100000022:
                            {
                                // ToShortDateString follows the current culture, so this format
                                // can differ from the fixed yyyy-MM-dd used in the default branch.
                                StrTemp = StrTemp + AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesStateDate"].ToString()).ToShortDateString() + "~" + AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesEndDate"].ToString()).ToShortDateString();
                                break;
                            }
                        default:
                            {
                                // The start is printed as the 16th of its month and the end as the
                                // 15th of its month, whatever the stored days are. Example: a
                                // start in March and an end in May print as the 16th of March to
                                // the 15th of May. Convert.ToDateTime parses the built
                                // year-month-day text with the current culture.
                                StrTemp = StrTemp + Convert.ToDateTime(AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesStateDate"].ToString()).Year + "-" + AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesStateDate"].ToString()).Month + "-16").ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesEndDate"].ToString()).Year + "-" + AppGlobal.StrToDate(DtHSPR_FeesReceiptsDetail.Rows[j]["FeesEndDate"].ToString()).Month + "-15").ToString("yyyy-MM-dd");
                                break;
                            }
                    }
                    // The summary tag holds the escaped cost name plus the period text.
                    strRows.Append("<" + strTime + ">" + StrTemp + "</" + strTime + ">");
                    //
                    decAmount = (decAmount + (AppGlobal.StrToDec(DtHSPR_FeesReceiptsDetail.Rows[j]["ChargeAmount"].ToString())));
                    // Each digit of the amount goes to its own cell, units first: aryCndex1 maps
                    // position 0 to "f", then "j", "y", "s", "b", "q", "w". Example: "123.45"
                    // becomes "12345", so f1=5, j1=4, y1=3, s1=2, b1=1. Only the dot is removed,
                    // so the digit count follows the stored text's scale, and digits past the
                    // seventh get no cell.
                    char[] c2 = DtHSPR_FeesReceiptsDetail.Rows[j]["ChargeAmount"].ToString().Replace(".", "").ToCharArray();
                    // k walks from the last character back to the first, and c2.Length - 1 - k is
                    // the position counted from the right. The second condition stops after seven
                    // positions. A leading minus sign is not stripped, so in "-12.00" it would
                    // land in the fifth cell, b.
                    for (int k = c2.Length - 1; k >= 0 && c2.Length - 1 - k < aryCndex1.Length; k += -1)
                    {
                        strTime = aryCndex1[(c2.Length - 1 - k)] + intIndex.ToString();
                        strRows.Append("<" + strTime + ">" + c2[k].ToString() + "</" + strTime + ">");
                    }
                }
                //补冲空录入行
                string[] aryCndex2 = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw" };
                // Unused slots on a short page get all eight cells empty. Example: a page with one
                // line runs slots 2 to 4. A full page leaves intIndex at 4, so this loop does not
                // run.
                for (int l = intIndex + 1; l <= 4; l++)
                {
                    strTime = "zy" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "w" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "q" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "b" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "s" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "y" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "j" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                    strTime = "f" + l.ToString();
                    strRows.Append("<" + strTime + "></" + strTime + ">");
                }
                // The charge mode is looked up again for each page with the same receipt id. A
                // non-empty result replaces the header's mode.
                string strTChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (strTChargeMode != "")
                    strChargeMode = strTChargeMode;
                //计算总和
                string StrD = decAmount.ToString().Replace(".", "");
                char[] char1 = StrD.ToCharArray();
                // The total is printed only on the last page; earlier pages get empty total tags.
                if (intPagePRows == 1)
                {
                    //合计单价前增加 "小写"
                    strRows.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                    // Total digits map to the seven xx cells from the right. Example: "123450"
                    // gives xxf=0, xxj=5, xxy=4, xxs=3, xxb=2, xxq=1. Digits past the seventh are
                    // dropped.
                    for (int j = char1.Length - 1; j >= 0 && char1.Length - 1 - j < aryCndex2.Length; j += -1)
                    {
                        strRows.Append("<" + aryCndex2[(char1.Length - 1 - j)] + ">" + char1[j].ToString() + "</" + aryCndex2[(char1.Length - 1 - j)] + ">");
                    }
                }
                else
                {
                    // On a multi-page receipt, only the final page, where i + 1 equals the page
                    // count, gets the filled total, built the same way as the single-page case.
                    if (i + 1 == intPagePRows)
                    {
                        //合计单价前增加 "小写"
                        strRows.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                        for (int j = char1.Length - 1; j >= 0 && char1.Length - 1 - j < aryCndex2.Length; j += -1)
                        {
                            strRows.Append("<" + aryCndex2[(char1.Length - 1 - j)] + ">" + char1[j].ToString() + "</" + aryCndex2[(char1.Length - 1 - j)] + ">");
                        }
                    }
                    else
                    {
                        //合计单价前增加 "小写"
                        strRows.Append("<dxss></dxss>");
                        // Earlier pages get empty total cells. This list also has an xxsw cell,
                        // which the filled branches never emit.
                        strRows.Append("<xxf></xxf>");
                        strRows.Append("<xxj></xxj>");
                        strRows.Append("<xxy></xxy>");
                        strRows.Append("<xxs></xxs>");
                        strRows.Append("<xxb></xxb>");
                        strRows.Append("<xxq></xxq>");
                        strRows.Append("<xxw></xxw>");
                        strRows.Append("<xxsw></xxsw>");
                    }
                }
                // The collector name from the header closes the row, on every page.
                strRows.Append("<skr>" + strUserName + "</skr>");
                strRows.Append("</ROW>");
                //
                strCmd.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");               //  业主
                strCmd.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");               //  房名称
                strCmd.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");               // 第一行 年
                strCmd.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),6</COMMAND>");               // 第一行 月
                strCmd.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),13</COMMAND>");              // 第一行 日
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),6</COMMAND>");               // 第一行 余额累
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),7</COMMAND>");               // 第一行 十
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),8</COMMAND>");               // 第一行 万
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),9</COMMAND>");              // 第一行 千
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),10</COMMAND>");             // 第一行 百
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),11</COMMAND>");             // 第一行 十
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),12</COMMAND>");             // 第一行 元
                 strCmd.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");             // 合计单价前增加 6 比 5 位置高  "小写"
                strCmd.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");             // 合同单价
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");             // 收款人
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),4</COMMAND>");             // 经办人
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),13</COMMAND>");             //  合计十
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),15</COMMAND>");             //  合计百
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),17</COMMAND>");             //  合计千
                // One report record per page. RepID starts at 0, and the customer and room ids are
                // parsed from the header strings.
                TbReportReceipt clsTbReportReceipt = new TbReportReceipt();
                clsTbReportReceipt.CommID = intCommID;
                clsTbReportReceipt.RepID = 0;
                clsTbReportReceipt.PrintDate = strBillsDate;
                clsTbReportReceipt.CustID = AppGlobal.StrToLong(strCustID);
                clsTbReportReceipt.RoomID = AppGlobal.StrToLong(strRoomID);
                // PrintTimes is fixed at 1 for every page, whatever the page index or the header's
                // print count.
                clsTbReportReceipt.PrintTimes = 1;                                          //i + 1　暂定为1
                clsTbReportReceipt.UserCode = LoginUserCode;
                clsTbReportReceipt.BillsSign = strBillsSign;
                clsTbReportReceipt.Rowdata = strRows.ToString();
                clsTbReportReceipt.CommandData = strCmd.ToString();
                // The record is passed by reference, so the insert call may write back into it.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref clsTbReportReceipt);
            }
        }

        
        /// <summary>
        /// 重打印
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region 初始化总价变量

            // CombRows adds into D_Amount_All, FEIYONG_Amount_All, PROPERTY_Amount_All and
            // PARKDEJIN_Amount_All through ref. The other four totals are derived from those and
            // the header amounts inside the sheet loop.
            decimal D_Amount_All = 0;
            decimal PROPERTY_Amount_All = 0;
            decimal PARK_Amount_All = 0;
            decimal ANFEI_Amount_All = 0;
            decimal FEIYONG_Amount_All = 0;
            decimal PARKDEJIN_Amount_All = 0;
            decimal TOTAL_Amount_All = 0;
            decimal SUM_Amount_All = 0;
            #endregion
            // The guard comes after the totals are set to zero but before any database call, so an
            // empty or "0" id does no reads, deletes or inserts.
            if (strReceID == "" || strReceID == "0")
                return;
            string strMemo = "";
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
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            Int32 intIsDelete = 0;                                  //  作废 0:正常 1:作废
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            //
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTime = "";
            Int64 lngReceID = AppGlobal.StrToLong(strReceID);
            Int32 intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lngUseRepID = 0;
            //
            DataTable DTemp = null;
            // The header source is chosen exactly as in CreReceiptPrint_RI2. Any type other than
            // "1" or "3" leaves every header field at its default.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts clsTbHSPRFeesReceipts = new TbHSPRFeesReceipts();
                clsTbHSPRFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref clsTbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts clsTbHSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                clsTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref clsTbHSPRAdvanceFeesReceipts);                
            }
            // Only the first header row is read. The fields are the same as in
            // CreReceiptPrint_RI2.
            if (DTemp != null && DTemp.Rows.Count > 0)
            {
                strMemo = DTemp.Rows[0]["ReceMemo"].ToString();                                 // 备注
                strBillsSign = DTemp.Rows[0]["BillsSign"].ToString();                           // 票据编号
                strCustID = DTemp.Rows[0]["CustID"].ToString();                                 // 客户ID
                strRoomID = DTemp.Rows[0]["RoomID"].ToString();                                 // 房号ID
                strChargeMode = DTemp.Rows[0]["ChargeMode"].ToString();                         // 收款方式
                strUserCode = DTemp.Rows[0]["UserCode"].ToString();                             // 收款人
                strUserName = DTemp.Rows[0]["UserName"].ToString();                             // 收款人名称
                strBillsDate = DTemp.Rows[0]["BillsDate"].ToString();                           // 收款日期　
                strPrintTimes = DTemp.Rows[0]["PrintTimes"].ToString();                         // 打印次数
                strCustName = DTemp.Rows[0]["CustName"].ToString();                             // 客户姓名
                strRoomSign = DTemp.Rows[0]["RoomSign"].ToString();                             // 房号名称
                strAuditUserName = DTemp.Rows[0]["AuditUserName"].ToString();                   // 审核人
                decPerSurplus = AppGlobal.StrToDec(DTemp.Rows[0]["PerSurplus"].ToString());     // 本次结转金额
                strRenderCustName = DTemp.Rows[0]["RenderCustName"].ToString();                 // 收据抬头客户名称
                if (strRenderCustName == "")
                    strRenderCustName = strCustName;
                decSurplusAmount = AppGlobal.StrToDec(DTemp.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(DTemp.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(DTemp.Rows[0]["PrecAmount"].ToString());
                // When the earlier prepayment-offset sum is non-zero, it replaces the header's
                // PrecAmount. Otherwise the header value stays.
                if (LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr) != 0)
                    decPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                intIsDelete = AppGlobal.StrToInt(DTemp.Rows[0]["IsDelete"].ToString());         // 作废 0:正常 1:作废
                strBillBankName = DTemp.Rows[0]["BillBankName"].ToString();                     // 发票银行
                strBankAccount = DTemp.Rows[0]["BankAccount"].ToString();                       // 银行账号
                strReferReason = DTemp.Rows[0]["ReferReason"].ToString();                       // 撤消原因
                strTime = AppGlobal.StrToDate(DTemp.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (strUserCode == "")
                strUserCode = LoginUserCode;
            // The header table is released once its values are in locals.
            if (DTemp != null) { DTemp.Dispose(); }
            //
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //
            DataTable DTemp_Base = CreDataTableTemp();
            //
            string strReceiptFilter = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";
            // The full-size layout reads details through HSPR_New_FeesReceipts_DetailFilter, while
            // the four-line form uses a different detail query.
            DataTable DtHSPRFeesReceiptsDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            // These two templates hold $...$ placeholders for meter readings, price, late fee and
            // fee period. They are handed to CombRows with the detail rows.
            StringBuilder strTitle1 = new StringBuilder("");
            StringBuilder strTitle2 = new StringBuilder("");
            strTitle1.Append("起数:$StartDegree$");
            strTitle1.Append(";止数:$EndDegree$");
            strTitle1.Append(";用量:$Dosage$");
            strTitle1.Append(";单价:$Price$");
            strTitle1.Append(";滞纳金:$LateFeeAmount$");
            strTitle2.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
            strTitle2.Append(";滞纳金:$LateFeeAmount$");
            
            #region 合并票据行

            // CombRows fills DTemp_Base with the lines to print and adds into the four ref totals.
            // strIsComb is passed through to it unchanged.
            CombRows(DtHSPRFeesReceiptsDetail, strIsComb, LoginCommID, strTitle1.ToString(), strTitle2.ToString(),
                    ref DTemp_Base, ref D_Amount_All, ref FEIYONG_Amount_All, ref PROPERTY_Amount_All,
                    ref PARKDEJIN_Amount_All, LoginSQLConnStr);
            #endregion
            //打印一页返回票据组
            string strBillPage = "";
            // The pre-carried-forward balance is loaded once and later subtracted from
            // decPrecAmount to give ANFEI_Amount_All.
            decimal decPrecAmount_ALL = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);		//  年初预结转余额　			
            string TChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (TChargeMode != "")
                strChargeMode = TChargeMode;
            // Print history is fetched only when the header's print count is above 1. intHisTimes
            // is always passed as 1. A missing or unparsable count is parsed by StrToInt.
            Int32 PrintTimes = AppGlobal.StrToInt(strPrintTimes);
            #region 获取打印历史
            string strHis = "";
            Int32 intHisTimes = 1;
            if (PrintTimes > 1)
            {
                strHis = GetPrintHis(lngReceID, intCommID,strBillsSign, PrintTimes, intHisTimes, LoginSQLConnStr);
            }
            #endregion
            Int32 intTotalSheetCount = 0;
            // This is ceiling division with four merged rows per sheet. Example: 5 rows gives 5 %
            // 4 = 1, so 2 sheets. With 0 rows there are 0 sheets, and nothing is inserted after
            // the delete call.
            Int32 intPageRows = 4;
            #region 计算打印票行
            if (DTemp_Base.Rows.Count % intPageRows == 0)
                intTotalSheetCount = DTemp_Base.Rows.Count / intPageRows;
            else
            {
                intTotalSheetCount = DTemp_Base.Rows.Count / intPageRows + 1;
            }
            #endregion

            #region 构建公共节点

            // These shared nodes hold placeholders such as $RepHead$ and $CustName$. They are
            // built once and the same text is passed to GetPageRow for every sheet.
            StringBuilder strCommandRows = new StringBuilder("");
            strCommandRows.Append("<head>$RepHead$</head>");                                        //表头
            strCommandRows.Append("<year>$Year$</year>");
            strCommandRows.Append("<month>$Month$</month>");
            strCommandRows.Append("<day>$Day$</day>");
            strCommandRows.Append("<yqr>$CustName$　　　　$RoomSign$</yqr>");                        //业主
            // A single sheet shows only the bill number. With several sheets the number carries
            // $Page$ and $Multiples$ placeholders for the page index and page count.
            if (intTotalSheetCount == 1)
                //模板更改,单据编号调至按指定位置打印
                strCommandRows.Append("<pjh>No.$BillsSign$</pjh>");                                               //票据编号
            else
                //起始页：   （$Page$为起始页 $Multiples$页数
                //模板更改,单据编号调至按指定位置打印
                strCommandRows.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");      												//票据编号
            //
            string[] strXmlString = new string[] { "fy", "zy", "je" };
            string[] strIndicingString = new string[] { "CostName", "Summary", "TotalAmount" };
            StringBuilder strDetailRow = new StringBuilder("");
            strDetailRow.Append("<dxss>$PaidAmount$</dxss>");                                       //大写
            strDetailRow.Append("<xxss>$PaidAmount$</xxss>");                                       //小写
            // The memo is XML-escaped and baked in as text, while the amounts and charge mode stay
            // as placeholders. A voided receipt, with IsDelete equal to 1, gets a suffix appended.
            string strLastRowdata = System.Security.SecurityElement.Escape(strMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if (intIsDelete == 1)
            {
                strLastRowdata += "(作废)";
            }
            strDetailRow.Append("<bz>" + strLastRowdata + "</bz>");      //  备注
            // The last-row template holds only the collector-name placeholder.
            StringBuilder strLastRow = new StringBuilder("");
            strLastRow.Append("<skr>$UserName$</skr>");
            #endregion

            StringBuilder xmlRows = new StringBuilder("");
            for (int i = 0; i < intTotalSheetCount; i++)
            {
                StringBuilder strRows = new StringBuilder("");
                StringBuilder strCmd = new StringBuilder("");
                // None of these inputs change inside the loop, so every sheet gets the same four
                // totals. Example: FEIYONG 100, PROPERTY 50 and PerSurplus 20 give TOTAL 170.
                // PrecAmount 500 minus PrecAmount_ALL 120 gives ANFEI 380.
                TOTAL_Amount_All = FEIYONG_Amount_All + PROPERTY_Amount_All + decPerSurplus;
                SUM_Amount_All = D_Amount_All + PROPERTY_Amount_All;
                ANFEI_Amount_All = decPrecAmount - decPrecAmount_ALL;
                PARK_Amount_All = decSurplusAmount - decPerSurplus;

                #region 构建每页节点

                // GetPageRow writes sheet i's XML and commands into strRows and strCmd through
                // ref. strBillPage is empty in this layout, and the final argument is true.
                GetPageRow(DTemp_Base, intTotalSheetCount, i, intPageRows,
                    ref strRows, ref strCmd, strBillPage, strCommName, strCustName, strRoomSign, strBillsDate, strBillsSign, SUM_Amount_All,
                    TOTAL_Amount_All, PARKDEJIN_Amount_All, decPrecAmount, decPrecAmount_ALL, ANFEI_Amount_All, PARK_Amount_All,
                    decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName,
                    strBankAccount, strMemo, strUserName, strRenderCustName, strReferReason,
                    strAuditUserName, strHis, PrintTimes, intIsDelete, intCommID,
                    strCommandRows.ToString(), strDetailRow.ToString(), strLastRow.ToString(), strXmlString, strIndicingString, true);
                // These commands are appended after whatever GetPageRow has already put in strCmd
                // for this sheet. They use the same 14-row offset form as the four-line layout.
                strCmd.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");              //  打印$CorpName$单超时三行校正
                strCmd.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");              //  打印$CorpName$单超时三行校正
                strCmd.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");              //  费用期间
                strCmd.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");             //  费用期间
                strCmd.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");            //  费用期间
                strCmd.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");             //  费用期间　置底　
                strCmd.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");             //  费用期间　置底　
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");              //  房名称
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");              //  日期年
                strCmd.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");             //  日期年
                strCmd.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");            //  置上 合计小写　
                strCmd.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");            //  合计大写
                strCmd.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");            //   合计大写
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");            //  收款人
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");            //  经办人
                strCmd.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");            //  经办人
                #endregion
                // One stored record per sheet, built from the header's date, customer, room and
                // bill number plus this sheet's XML and commands.
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strRows.ToString(), strCmd.ToString(), LoginSQLConnStr);
            }
        }

        /// <summary>
        /// 重打印小票
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_CXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            #region 初始化总价变量

            // Same accumulator set as the full-size reprint. CombRows fills four of them, and the
            // rest are derived per sheet.
            decimal D_Amount_All = 0;
            decimal PROPERTY_Amount_All = 0;
            decimal PARK_Amount_All = 0;
            decimal ANFEI_Amount_All = 0;
            decimal FEIYONG_Amount_All = 0;
            decimal PARKDEJIN_Amount_All = 0;
            decimal TOTAL_Amount_All = 0;
            decimal SUM_Amount_All = 0;
            #endregion
            // An empty or "0" id returns before any database work.
            if (strReceID == "" || strReceID == "0")
                return;
            string strMemo = "";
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
            decimal decPerSurplus = 0;
            string strRenderCustName = "";
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            Int32 intIsDelete = 0;                                  //  作废 0:正常 1:作废
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            //
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strTime = "";
            Int64 lngReceID = AppGlobal.StrToLong(strReceID);
            Int32 intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lngUseRepID = 0;
            //
            DataTable DTemp = null;
            // The header source is chosen by receipt type, as in the other two methods.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts clsTbHSPRFeesReceipts = new TbHSPRFeesReceipts();
                clsTbHSPRFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref clsTbHSPRFeesReceipts);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts clsTbHSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                clsTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                DTemp = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref clsTbHSPRAdvanceFeesReceipts);                
            }
            // Only the first header row is read. The fields match the full-size reprint.
            if (DTemp != null && DTemp.Rows.Count > 0)
            {
                strMemo = DTemp.Rows[0]["ReceMemo"].ToString();                                 // 备注
                strBillsSign = DTemp.Rows[0]["BillsSign"].ToString();                           // 票据编号
                strCustID = DTemp.Rows[0]["CustID"].ToString();                                 // 客户ID
                strRoomID = DTemp.Rows[0]["RoomID"].ToString();                                 // 房号ID
                strChargeMode = DTemp.Rows[0]["ChargeMode"].ToString();                         // 收款方式
                strUserCode = DTemp.Rows[0]["UserCode"].ToString();                             // 收款人
                strUserName = DTemp.Rows[0]["UserName"].ToString();                             // 收款人名称
                strBillsDate = DTemp.Rows[0]["BillsDate"].ToString();                           // 收款日期　
                strPrintTimes = DTemp.Rows[0]["PrintTimes"].ToString();                         // 打印次数
                strCustName = DTemp.Rows[0]["CustName"].ToString();                             // 客户姓名
                strRoomSign = DTemp.Rows[0]["RoomSign"].ToString();                             // 房号名称
                strAuditUserName = DTemp.Rows[0]["AuditUserName"].ToString();                   // 审核人
                decPerSurplus = AppGlobal.StrToDec(DTemp.Rows[0]["PerSurplus"].ToString());     // 本次结转金额
                strRenderCustName = DTemp.Rows[0]["RenderCustName"].ToString();                 // 收据抬头客户名称
                if (strRenderCustName == "")
                    strRenderCustName = strCustName;
                decSurplusAmount = AppGlobal.StrToDec(DTemp.Rows[0]["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(DTemp.Rows[0]["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(DTemp.Rows[0]["PrecAmount"].ToString());
                // Same rule as the full-size reprint: a non-zero offset sum replaces the header's
                // PrecAmount.
                if (LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr) != 0)
                    decPrecAmount = LoadOldSumPrecAmount(intCommID, lngReceID, LoginSQLConnStr);
                intIsDelete = AppGlobal.StrToInt(DTemp.Rows[0]["IsDelete"].ToString());         // 作废 0:正常 1:作废
                strBillBankName = DTemp.Rows[0]["BillBankName"].ToString();                     // 发票银行
                strBankAccount = DTemp.Rows[0]["BankAccount"].ToString();                       // 银行账号
                strReferReason = DTemp.Rows[0]["ReferReason"].ToString();                       // 撤消原因
                strTime = AppGlobal.StrToDate(DTemp.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (strUserCode == "")
                strUserCode = LoginUserCode;
            // The header table is released after its values are copied.
            if (DTemp != null) { DTemp.Dispose(); }
            //
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);
            //
            DataTable DTemp_Base = CreDataTableTemp();

            string strReceiptFilter = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";
            // The detail query is the same one the full-size reprint uses.
            DataTable DtHSPRFeesReceiptsDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            // Both title templates stay empty for the small ticket, so CombRows gets empty strings
            // in place of the meter and period placeholders.
            StringBuilder strTitle1 = new StringBuilder("");
            StringBuilder strTitle2 = new StringBuilder("");

            #region 合并票据行

            CombRows(DtHSPRFeesReceiptsDetail, strIsComb, LoginCommID, strTitle1.ToString(), strTitle2.ToString(),
                    ref DTemp_Base, ref D_Amount_All, ref FEIYONG_Amount_All, ref PROPERTY_Amount_All,
                    ref PARKDEJIN_Amount_All, LoginSQLConnStr);
            // Only the merged DTemp_Base is used from here on, so the raw detail table is released
            // right after merging.
            DtHSPRFeesReceiptsDetail.Dispose();

            #endregion
            //打印一页返回票据组
            string strBillPage = strCommName + "物业服务中心";
            // The pre-carried-forward balance feeds ANFEI_Amount_All in the sheet loop.
            decimal decPrecAmount_ALL = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);		//  年初预结转余额　			
            string TChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
            if (TChargeMode != "")
                strChargeMode = TChargeMode;
            Int32 PrintTimes = AppGlobal.StrToInt(strPrintTimes);
            #region 获取打印历史
            string strHis = "";
            Int32 intHisTimes = 1;
            // History is fetched only for receipts printed more than once, using the same
            // arguments as the full-size reprint.
            if (PrintTimes > 1)
            {
                strHis = GetPrintHis(lngReceID, intCommID, strBillsSign, PrintTimes, intHisTimes, LoginSQLConnStr);
            }
            #endregion
            Int32 intTotalSheetCount = 0;
            // This is ceiling division with five rows per ticket. Example: 11 rows gives 11 % 5 =
            // 1, so 11 / 5 + 1 = 3 tickets. Zero rows gives no tickets.
            Int32 intPageRows = 5;
            #region 计算打印票行
            if (DTemp_Base.Rows.Count % intPageRows == 0)
                intTotalSheetCount = DTemp_Base.Rows.Count / intPageRows;
            else
            {
                intTotalSheetCount = DTemp_Base.Rows.Count / intPageRows + 1;
            }
            #endregion

            #region 构建公共节点

            StringBuilder strCommandRows = new StringBuilder("");
            // The ticket header has the heading, the customer with the room in brackets, and a
            // $F_BillsDate$ placeholder for the payment time.
            strCommandRows.Append("<xqmc>$RepHead$</xqmc>");                            //表头
            strCommandRows.Append("<yqr>$CustName$($RoomSign$)</yqr>");                 //业主
            strCommandRows.Append("<sksj>$F_BillsDate$</sksj>");                        //收款时间
            //
            string[] strXmlString = new string[] { "fymc", "ny", "qs", "zs", "yl", "dj", "znj", "je" };
            string[] strIndicingString = new string[] { "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount" };
            StringBuilder strDetailRow = new StringBuilder("");
            strDetailRow.Append("<dxss>$PaidAmount$</dxss>");                           //大写
            strDetailRow.Append("<xxss>$PaidAmount$</xxss>");                           //小写
            // The charge mode is a placeholder here, not baked into a memo string as in the
            // full-size layout.
            strDetailRow.Append("<skfs>$ChargeMode$</skfs>");                           //收款方式
            StringBuilder strLastRow = new StringBuilder("");
            // The memo is a $ReceMemo$ placeholder, where the full-size layout bakes in the
            // escaped memo text.
            strLastRow.Append("<bz>$ReceMemo$</bz>");                                   //备注
            strLastRow.Append("<skr>$UserName$</skr>");
            #endregion

            for (int i = 0; i < intTotalSheetCount; i++)
            {
                StringBuilder strRows = new StringBuilder("");
                StringBuilder strCmd = new StringBuilder("");
                // Each ticket gets the same derived totals, because none of their inputs change
                // inside the loop.
                TOTAL_Amount_All = FEIYONG_Amount_All + PROPERTY_Amount_All + decPerSurplus;
                SUM_Amount_All = D_Amount_All + PROPERTY_Amount_All;
                ANFEI_Amount_All = decPrecAmount - decPrecAmount_ALL;
                PARK_Amount_All = decSurplusAmount - decPerSurplus;

                #region 构建每页节点

                // The call matches the full-size reprint except for the five-row page size, the
                // non-empty bill page text and the ticket templates.
                GetPageRow(DTemp_Base, intTotalSheetCount, i, intPageRows,
                    ref strRows, ref strCmd,strBillPage,strCommName,strCustName,strRoomSign,strBillsDate,strBillsSign,SUM_Amount_All,
                    TOTAL_Amount_All,PARKDEJIN_Amount_All,decPrecAmount, decPrecAmount_ALL, ANFEI_Amount_All,PARK_Amount_All,
                    decPerSurplus,decSurplusAmount,strChargeMode,strBillBankName,
                    strBankAccount,strMemo,strUserName,strRenderCustName,strReferReason,
                    strAuditUserName,strHis,PrintTimes,intIsDelete,intCommID,
                    strCommandRows.ToString(), strDetailRow.ToString(), strLastRow.ToString(), strXmlString, strIndicingString, true);
                #endregion
                // Each ticket is stored with only the commands GetPageRow produced. No extra
                // AddNotPrintCell lines are appended in this layout.
                InsertReportReceipt(intCommID, strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, strRows.ToString(), strCmd.ToString(), LoginSQLConnStr);
            }
        }
    }
}
