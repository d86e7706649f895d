/*
 * Builds the thermal-print layout for one receipt and stores it page by page. The receipt header
 * comes from either the fee-receipt or the advance-fee-receipt source. CombRows then merges the
 * detail lines into a report table and sums the amounts through ref parameters. Those totals, the
 * offset prepaid amount and the charge mode feed several per-page fragments: a head template, a
 * summary block with the amount in per-digit cells, a cashier block and a list of AddNotPrintCell
 * commands. Report_Receipt_Base_DeleteMain runs for the community and logged-in user before the
 * loop. InsertReportReceipt then writes one record per page of up to five report rows.
 */
using System.Linq;
using System.Web;
using System.Data;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 热敏打印模式 其他收费收据
        /// <summary>
        /// 生成热敏打印格式 其他
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrintJWL3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {

            // An empty or "0" receipt ID stops the method before any lookup, delete or insert, so
            // no report rows change for that call.
            if (strReceID == "" || strReceID == "0") { return; }
            #region 声名－赋值临时变量
            string strReMark = ""; //收据备注
            string strBillsSign = ""; //发票号
            string strCustID = ""; //客户ID
            string strRoomID = ""; //房间ID
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";//打印次数
            string strCustName = ""; //客户名称
            string strRoomSign = ""; //客户房间
            #region 打印模板添加财务审核人员 
            string strAuditUserName = "";
            #endregion
            // Read from the receipt's PerSurplus column. It is added into the carried amount and
            // subtracted from SurplusAmount when the page figures are computed.
            decimal dcPerSurplus = 0;//超收金额
            string strRenderCustName = "";//缴费人
            decimal dcSurplusAmount = 0;//预收余额
            long lngUseRepID = 0; //正式收据ID 
            decimal dcPrecAmount = 0;//预收金额 
            int lngIsDelete = 0;//是否已作废
            string strBillBankName = "";//开票银行名称
            string strBankAccount = "";// 开票银行账号
            string strReferReason = "";//作废原因
            string sBillsDate = "";
            #endregion
            #region 声名－小计 合计 总计 人民币
            // These four sums start at zero and are filled only through CombRows' ref parameters.
            // dcAllTotalAmount and the figures below are derived from them inside the page loop.
            decimal dcAllFeesAmount = 0;
            decimal dcAllTotalAmount = 0;
            decimal dcAllAmountSumm = 0;
            decimal dcAllPaidAmount = 0;
            decimal dcAllAmount = 0;
            decimal dcOffsetPrecAmount = 0;//冲抵的预收金额
            decimal dcThisPerSurplus = 0;//合计的本次结转余额
            decimal dcRealPaidAmount = 0;//实收金额
            decimal dcThisSurplusAmount = 0;//本次结转余额
            #endregion
            #region 包含上值的XML节点 （为了确定服务端更名对客户端影响）
            //包含上值的XML节点 （为了确定更名对客户端影响）
            string[] NodeNameCheck = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };
            #endregion
            #region   业务需要判断字段
            // The community name is looked up from the numeric community ID and handed to
            // GetPageRow for every page.
            string strXiaoQuMC = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称 
            string strRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            #endregion

            DataTable dtblReceipt = null;
            // Only receipt types "1" and "3" load a header. Any other value leaves dtblReceipt
            // null, so every header field keeps its empty or zero default while details and pages
            // are still produced.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts clsReceipts = new TbHSPRFeesReceipts();
                clsReceipts.ReceID = AppGlobal.StrToLong(strReceID);
                TWBusinRule clsFeeReceiptIDRule = new TWBusinRule(LoginSQLConnStr);
                dtblReceipt = clsFeeReceiptIDRule.HSPR_FeesReceipts_Base_Filter(ref clsReceipts);
            }
            else if (strReceiptType == "3")
                {
                    TbHSPRAdvanceFeesReceipts clsReceipts = new TbHSPRAdvanceFeesReceipts();
                    clsReceipts.ReceID = AppGlobal.StrToLong(strReceID);
                    TWBusinRule clsFeeReceiptIDRule = new TWBusinRule(LoginSQLConnStr);
                    dtblReceipt = clsFeeReceiptIDRule.HSPR_AdvanceFeesReceipts_Base_Filter(ref clsReceipts);
                } 
            
            // Only the first returned row is read; any further rows are ignored.
            if (dtblReceipt != null && dtblReceipt.Rows.Count > 0)
            {
                DataRow ddRow = dtblReceipt.Rows[0];
                strReMark = ddRow["ReceMemo"].ToString();
                strBillsSign = ddRow["BillsSign"].ToString();
                strCustID = ddRow["CustID"].ToString();
                strRoomID = ddRow["RoomID"].ToString();
                strChargeMode = ddRow["ChargeMode"].ToString();
                strUserCode = ddRow["UserCode"].ToString();
                strUserName = ddRow["UserName"].ToString();
                strBillsDate = ddRow["BillsDate"].ToString();
                strPrintTimes = ddRow["PrintTimes"].ToString();
                strCustName = ddRow["CustName"].ToString();
                strRoomSign = ddRow["RoomSign"].ToString();
                strAuditUserName = ddRow["AuditUserName"].ToString();
                dcPerSurplus = AppGlobal.StrToDec(ddRow["PerSurplus"].ToString());
                strRenderCustName = ddRow["RenderCustName"].ToString();
                // When no payer name is stored, the customer name is printed as the payer.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                dcSurplusAmount = AppGlobal.StrToDec(ddRow["SurplusAmount"].ToString());
                lngUseRepID =AppGlobal.StrToLong( ddRow["UseRepID"].ToString());
                dcPrecAmount = AppGlobal.StrToDec(ddRow["PrecAmount"].ToString());
                lngIsDelete = AppGlobal.StrToInt(ddRow["IsDelete"].ToString());
                strBillBankName = ddRow["BillBankName"].ToString();
                strBankAccount = ddRow["BankAccount"].ToString();
                strReferReason = ddRow["ReferReason"].ToString();
                sBillsDate = AppGlobal.StrToDate(ddRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
             }
               if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }
                // The header values have been copied into locals, so the table can be disposed
                // before the detail work starts.
                if (dtblReceipt != null) { dtblReceipt.Dispose(); }
            #region DataTable 明细
            // Runs once before the page loop, keyed on the same community ID and login user code
            // that each InsertReportReceipt call below receives.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(AppGlobal.StrToInt(LoginCommID), LoginUserCode);
            DataTable dtbReport = CreDataTableTemp();

            
            string strWhere = " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + AppGlobal.StrToLong(strReceID) + "  ";
            // Detail lines are selected by community, receipt ID and the numeric receipt type.
            DataTable dtbList = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(AppGlobal.StrToInt(LoginCommID), AppGlobal.StrToLong(strReceID),AppGlobal.StrToInt(strReceiptType));
            //                                                                起数                                止数
            System.Text.StringBuilder _FeesStart = new System.Text.StringBuilder("");
            System.Text.StringBuilder _FeesEnd = new System.Text.StringBuilder("");
            // Two placeholder templates are built for CombRows. The first carries start and end
            // readings, usage, unit price and late fee. The second carries the fee period and late
            // fee. The $Name$ tokens are not substituted in this method.
            _FeesStart.Append("起数:$StartDegree$"); _FeesStart.Append(";止数:$EndDegree$");
            _FeesStart.Append(";用量:$Dosage$"); _FeesStart.Append(";单价:$Price$");
            _FeesStart.Append(";滞纳金:$LateFeeAmount$");
            _FeesEnd.Append("费用期间：$FeesStateDate$至$FeesEndDate$");
            _FeesEnd.Append(";滞纳金:$LateFeeAmount$");
            // CombRows fills dtbReport with the print rows and adds into the four totals through
            // ref. strIsComb is passed through unchanged.
            CombRows(dtbList, strIsComb, LoginCommID, _FeesStart.ToString(), _FeesEnd.ToString(), ref dtbReport,
                ref dcAllFeesAmount, ref dcAllAmount, ref dcAllAmountSumm,
                ref dcAllPaidAmount, LoginSQLConnStr);
            //新版退费
            string strIsRefund = "";
            #endregion
            #region 收费方式读取

            // The prepaid amount offset on this receipt is fetched separately from the header row.
            // It feeds dcRealPaidAmount on each page.
            dcOffsetPrecAmount = LoadPreAmount(AppGlobal.StrToInt(LoginCommID), AppGlobal.StrToLong(strReceID), LoginSQLConnStr);
            string strNewChargeMode = LoadChargeMode(AppGlobal.StrToLong(strReceID), LoginSQLConnStr);
            // A non-empty charge mode from LoadChargeMode replaces the header value; an empty
            // result keeps the header's ChargeMode.
            if (strNewChargeMode != "")
            {
                strChargeMode = strNewChargeMode;
            }
            #endregion

            #region 打印变量

            //需打印的页数
            int iPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strXXHistory = "";
            int iPrintPage = 1;

            // Print history is fetched only when the stored print count is above one, so on a
            // first print strXXHistory stays empty. iPrintPage is always 1 here.
            if (iPrintTimes > 1)
            {
                strXXHistory = GetPrintHis(AppGlobal.StrToLong(strReceID), AppGlobal.StrToInt(LoginCommID), strBillsSign, iPrintTimes, iPrintPage, LoginSQLConnStr);
            }
            //页数 行数
            int iPage = 0;
            int iLimitRows = 5;
            // This is ceiling division of the report rows by five per page. For example, 12 rows
            // give 12 % 5 = 2, so 12 / 5 + 1 = 3 pages, while 10 rows give exactly 2. With 0 rows
            // iPage is 0, the loop never runs and nothing is inserted, though the delete above has
            // already run.
            if (dtbReport.Rows.Count % iLimitRows == 0)
            {
                iPage = dtbReport.Rows.Count / iLimitRows;
            }
            else
            {
                iPage = dtbReport.Rows.Count / iLimitRows + 1;
            }
            #region 头 行 求和 备注 模板

            System.Text.StringBuilder sHead = new System.Text.StringBuilder("");
            sHead.Append("<head>$RepHead$</head>");
            sHead.Append("<nyr> $Year$   $Month$   $Day$  　</nyr>");
            // The room sign is XML-escaped before being embedded, while $CustName$ stays a
            // placeholder.
            sHead.Append("<yqr>　$CustName$　　　　" + System.Security.SecurityElement.Escape(strRoomSign) + "</yqr>");
            // ColNameList and SqlColNameList pair by index: fy takes CostName, zy takes Summary
            // and je takes TotalAmount.
            string[] ColNameList = { "fy", "zy", "je" };
            string[] SqlColNameList = { "CostName", "Summary", "TotalAmount" };

            System.Text.StringBuilder sSumm = new System.Text.StringBuilder("");
            sSumm.Append("<xxss>$PaidAmount$</xxss>");

            string strReMarkMoHuan = "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            // A voided receipt, with IsDelete equal to 1, gets the suffix on its remark template,
            // so every page shows it.
            if (lngIsDelete == 1)
            {
                strReMarkMoHuan += "(作废)";
            }
            sSumm.Append("<bz>" + strReMarkMoHuan + "</bz>");
            // iSummLen marks the end of the fixed summary part. Each page truncates sSumm back to
            // this length before adding its own digit cells, so cells from an earlier page never
            // carry over.
            int iSummLen = sSumm.Length;

            System.Text.StringBuilder sCheck = new System.Text.StringBuilder("");
            sCheck.Append("<skr>$UserName$</skr>");
            #endregion

            for (int i = 0; i < iPage; i++)
            {
                System.Text.StringBuilder sRow = new System.Text.StringBuilder("");
                System.Text.StringBuilder sField = new System.Text.StringBuilder("");
                sSumm.Length = iSummLen;
                // These figures depend only on values fixed before the loop, so every page gets
                // the same numbers. Example: dcAllAmount 100, dcAllAmountSumm 20 and dcPerSurplus
                // 5 give dcThisPerSurplus 125. Likewise, dcPrecAmount 300 with dcOffsetPrecAmount
                // 50 gives dcRealPaidAmount 250.
                dcThisPerSurplus = dcAllAmount + dcAllAmountSumm + dcPerSurplus;
                dcAllTotalAmount = dcAllFeesAmount + dcAllAmountSumm;
                dcRealPaidAmount = dcPrecAmount - dcOffsetPrecAmount;
                dcThisSurplusAmount = dcSurplusAmount - dcPerSurplus;

                // The digit cells are built from dcThisPerSurplus, not from dcAllTotalAmount or
                // the paid amount. The 零 prefix adds one more character, which takes the next
                // higher cell.
                string sAllAmount = AppGlobal.GetNumCHN(dcThisPerSurplus.ToString());

                sAllAmount = "零" + sAllAmount;

                char[] cTempNodeName = sAllAmount.ToCharArray();

                // A single page gets the digit cells directly. With several pages, only the last
                // page gets them and the others get empty cells, so the amount in words is printed
                // once per receipt.
                if (iPage == 1)
                {
                    for (int k = cTempNodeName.Length - 1; k >= 0 && cTempNodeName.Length - 1 - k < NodeNameCheck.Length; k--)
                    {

                        // Digits are written right to left. The last character of the
                        // capital-digit string goes to "dxf", the next to "dxj", and so on, and
                        // the leading 零 lands in the highest slot used. Characters past the ninth
                        // NodeNameCheck name get no cell.
                        sSumm.Append("<" + NodeNameCheck[cTempNodeName.Length - 1 - k] + ">" + cTempNodeName[k].ToString() + "</" + NodeNameCheck[cTempNodeName.Length - 1 - k] + ">");
                    }
                }
                else if (i + 1 != iPage)
                {
                    #region 非尾页异常空集


                    // All nine digit names are emitted empty, so the template's cells are still
                    // present on non-final pages.
                    sSumm.Append("<dxf></dxf>");
                    sSumm.Append("<dxj></dxj>");
                    sSumm.Append("<dxy></dxy>");
                    sSumm.Append("<dxs></dxs>");
                    sSumm.Append("<dxb></dxb>");
                    sSumm.Append("<dxq></dxq>");
                    sSumm.Append("<dxw></dxw>");
                    sSumm.Append("<dxsw></dxsw>");
                    sSumm.Append("<dxbw></dxbw>");
                    #endregion
                }
                else
                {
                    // Uses the same right-to-left mapping as the single-page branch, applied here
                    // to the final page of a multi-page receipt.
                    for (int k = cTempNodeName.Length - 1; k >= 0 && cTempNodeName.Length - 1 - k < NodeNameCheck.Length; k--)
                    {

                        sSumm.Append("<" + NodeNameCheck[cTempNodeName.Length - 1 - k] + ">" + cTempNodeName[k].ToString() + "</" + NodeNameCheck[cTempNodeName.Length - 1 - k] + ">");
                    }
                }


                #region GetPageRow
                // GetPageRow gets the page index i, the page count and the five-row limit,
                // together with all header values, totals and the three templates. It fills the
                // fresh sRow and sField through ref. strIsRefund is always empty here.
                GetPageRow(dtbReport, iPage, i, iLimitRows, ref sRow, ref sField, strIsRefund, strXiaoQuMC, strCustName, strRoomSign, strBillsDate,
                    strBillsSign, dcAllTotalAmount, dcThisPerSurplus, dcAllPaidAmount, dcPrecAmount, dcOffsetPrecAmount, dcRealPaidAmount, dcThisSurplusAmount, dcPerSurplus, dcSurplusAmount, strChargeMode,
                    strBillBankName, strBankAccount, strReMark, strUserName, strRenderCustName, strReferReason, strAuditUserName, strXXHistory,
                    iPrintTimes, lngIsDelete, AppGlobal.StrToInt(LoginCommID), sHead.ToString(), sSumm.ToString(), sCheck.ToString(), ColNameList, SqlColNameList, true);
                #endregion
                #region 生成相应模板字段
                //注意：
                //1.收据明细表最多5行数据（第7-11行）
                //2.行与行间隔12行
                //3.列与列间隔2列

                sField.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>"); //     14      
                // Each command names a cell as a row expression and a column, and $RowNum$ is left
                // unsubstituted here. With $RowNum$ equal to 1, offset 11 gives row 11 + 13 = 24,
                // so repeated blocks sit 13 rows apart.
                sField.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),19</COMMAND>"); //     15 
                sField.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),19</COMMAND>"); //     16      
                sField.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>"); //    1 

                sField.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),2</COMMAND>"); //    4   
                sField.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),12</COMMAND>"); //    4 
                sField.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),16</COMMAND>"); //    8   
                sField.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),25</COMMAND>"); //    10 


                // Columns 2 to 24 on offset row 11 cover the ten detail cells.
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>"); //    明细ㄧ－ 1
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),4</COMMAND>"); //明细ㄧ－2 
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),10</COMMAND>"); //    明细ㄧ－3
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),12</COMMAND>"); //    明细ㄧ－4
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),14</COMMAND>"); //    明细ㄧ－5
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),16</COMMAND>"); //    明细ㄧ－6
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),18</COMMAND>"); //    明细ㄧ－7
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),20</COMMAND>"); //    明细ㄧ－8
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),22</COMMAND>"); //    明细ㄧ－9
                sField.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),24</COMMAND>"); //    明细ㄧ－10
                sField.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>"); //合同方式

                sField.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),2</COMMAND>"); //    2 
                sField.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),10</COMMAND>"); //    3 
                //新增编辑区
                sField.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),22</COMMAND>"); //编辑区
                #endregion
                // One insert runs per page, each with that page's row and field strings. A
                // three-page receipt therefore leaves three records for the same community and
                // user.
                InsertReportReceipt(AppGlobal.StrToInt(LoginCommID), strBillsDate, strCustID, strRoomID, LoginUserCode, strBillsSign, sRow.ToString(), sField.ToString(), LoginSQLConnStr);
            }
            #endregion
        }
        #endregion
    }
}
