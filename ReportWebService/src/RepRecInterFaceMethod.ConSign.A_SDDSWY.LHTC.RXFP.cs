/*
 * Builds printable receipt pages for one fee receipt and stores each page as a report record, in
 * three layouts. Each method reads the receipt header row by ReceID and loads its fee detail rows.
 * It splits those rows into pages and, for every page, builds a RowData string of tagged cell
 * values and a CommandData string of layout commands, then inserts both through
 * Report_Receipt_Base_Insert. The first layout places four fee lines per page itself, spreading
 * each amount's digits over one cell per digit. The other two hand the detail rows to CombRows and
 * each page to GetPageRow, adding template markers and row-height commands of their own. Nothing
 * is returned, and a receipt with no detail rows produces no records.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBComTables;
using BusinessRule;
using DBComTables.Charges;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Dapper;

using System.Web.Services.Description;
using System.Data.Odbc;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 收据样式打印
        /// </summary>
        /// <param name="LoginCommID">小区编号</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserName">操作员名称</param>
        public void CreFeesConSignReceiptPrintA_SDDSWY(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region 定义
            // Header fields are copied from the first receipt row. When no row matches ReceID they
            // keep these empty or zero defaults, and the method still goes on to build pages from
            // the detail rows.
            string MyReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string MyUserCode = "";
            string MyUserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            decimal PerSurplus = 0;
            string RoomStandGradeName = "";
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            // Digit cell prefixes run from the lowest place upward: index 0 is 分, then 角, 元, 拾, 百,
            // 千, 万. Col_dxss names the cells of each fee line and Col_xxss the cells of the total.
            // A value with more than seven digits once the point is removed has its highest digits
            // dropped.
            string[] Col_dxss = new string[]{ "f", "j", "y", "s", "b", "q", "w" };
            string[] Col_xxss = new string[]{"xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw" };
            string TempStr = "";
            string MyCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string MyBillsDate = "";
            long MyReceID = ReceID;
            int MyCommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            #endregion

            #region  1、加载收据表
            TbHSPRFeesConSign TempTbHSPRFeesConSign = new TbHSPRFeesConSign();
            TempTbHSPRFeesConSign.ReceID = MyReceID;
            // The header is looked up by ReceID alone, through the filter object that carries only
            // that key.
            DataTable dtHSPR_FeesConSign = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesConSign_Base_Filter(ref TempTbHSPRFeesConSign);
            if (dtHSPR_FeesConSign.Rows.Count > 0)
            {
                // Only the first matching row is read; any further rows are ignored.
                DataRow row = dtHSPR_FeesConSign.Rows[0];
                {
                    MyReceMemo = row["ReceMemo"].ToString();
                    BillsSign = row["BillsSign"].ToString();
                    CustID = row["CustID"].ToString();
                    RoomID = row["RoomID"].ToString();
                    ChargeMode = row["ChargeMode"].ToString();
                    MyUserCode = row["UserCode"].ToString();
                    MyUserName = row["UserName"].ToString();
                    BillsDate = row["BillsDate"].ToString();
                    PrintTimes = row["PrintTimes"].ToString();
                    CustName = row["CustName"].ToString();
                    RoomSign = row["RoomSign"].ToString();
                    PerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());

                    // The field is cleared and then tested, so the check always passes and
                    // RoomStandGradeName ends up equal to CustName.
                    RoomStandGradeName = "";
                    if (RoomStandGradeName == "")
                    {
                        RoomStandGradeName = CustName;
                    }
                    SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                    UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                    SumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                    IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());

                    MyBillsDate = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
            }
            // Falls back to the logged-in operator when the receipt row has no operator or no row
            // was found. The page records below take LoginUserCode directly either way.
            if (MyUserCode == "") //操作员为空
            {
                MyUserCode = LoginUserCode;
            }
            // Disposed once every header field has been copied out, since only the copies are used
            // below.
            dtHSPR_FeesConSign.Dispose();
            #endregion

            #region 2、加载收据打印详表
            // Detail rows come from the SDDSFP filter with 4 as its last argument. Each row
            // supplies the CostID, CostName, FeesStateDate, FeesEndDate and ChargeAmount read
            // below.
            DataTable dtHSPR_FeesOnline_Receipts_Detail = null;
            //R8风格收据
            dtHSPR_FeesOnline_Receipts_Detail = (new TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_Detail_SDDSFP_Filter(MyCommID, MyReceID, 4);
            {
                int iPrintPaper = 0;
                // Page count is the row count divided by four, rounded up. For example, 9 rows
                // give 9 / 4 = 2 with remainder 1, so 3 pages, and 8 rows give exactly 2. Zero
                // rows give 0 pages, so nothing is inserted.
                if (dtHSPR_FeesOnline_Receipts_Detail.Rows.Count % 4 == 0)
                {
                    iPrintPaper = dtHSPR_FeesOnline_Receipts_Detail.Rows.Count / 4;
                }
                else
                {
                    iPrintPaper = (dtHSPR_FeesOnline_Receipts_Detail.Rows.Count / 4) + 1;      
                }

                for (int k = 0; k < iPrintPaper; k++)
                {
                    // Fresh builders are made for each page, so each inserted record holds only
                    // that page's cells and commands.
                    StringBuilder RowData = new StringBuilder("");
                    StringBuilder CommandData = new StringBuilder("");

                    // This is the exclusive end index of the page's rows, capped at the row count.
                    // With 9 rows, page k = 2 runs i from 8 up to min(12, 9) = 9, which covers row
                    // 8 alone.
                    int iCurIndex = (k + 1) * 4;
                    if (iCurIndex > dtHSPR_FeesOnline_Receipts_Detail.Rows.Count)
                        iCurIndex = dtHSPR_FeesOnline_Receipts_Detail.Rows.Count;

                    #region 3、填充数据【单笔交费信息】
                    // The total is not reset between pages. The total printed on the last page
                    // therefore covers every line of the receipt.
                    RowData.Append("<ROW>");
                    // Header cells repeat on every page. Text values go through
                    // SecurityElement.Escape so that characters such as < and & do not break the
                    // tag markup.
                    RowData.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "</yqr>");
                    RowData.Append("<fh>" + "房号:" + System.Security.SecurityElement.Escape(RoomSign) + "</fh>");
                    // BillsDate is parsed three separate times, once each for the year, month and
                    // day cells.
                    RowData.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
                    RowData.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
                    RowData.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");
                    // Position of the line within the page, from 1 to 4. It is the suffix of every
                    // cell tag, so the second line writes zy2, w2 through f2.
                    int itemindex = 0;

                    for (int i = (k * 4); i < iCurIndex; i++)
                    {
                        // Each line first gets empty tags for its summary and all seven digit
                        // cells. The filled summary and digit tags with the same names are
                        // appended after these, so a line's markup can carry a tag name twice.
                        itemindex++;
                        //摘要
                        TempStr = "zy" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //万
                        TempStr = "w" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //千
                        TempStr = "q" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //百
                        TempStr = "b" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //拾
                        TempStr = "s" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //元
                        TempStr = "y" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //角
                        TempStr = "j" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //分
                        TempStr = "f" + itemindex.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        // TempStr is set back to the summary tag because the digit blocks above
                        // overwrote it.
                        TempStr = "zy" + itemindex.ToString();
                        // A full-width space separates the fee name from the period text appended
                        // below.
                        string curCostName = dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["CostName"].ToString() + "　";

                        long CostID = AppGlobal.StrToLong(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["CostID"].ToString());
                        // For the listed CostID values the period shows the stored start and end
                        // dates in short date form. Any other cost shows day 16 of the start month
                        // to day 15 of the end month. For example, a start in March and an end in
                        // May print as the 16th of March to the 15th of May, in yyyy-MM-dd form.
                        if ((CostID == 12100100000001) || (CostID == 12100100000002) ||
                            (CostID == 12100100000003) || (CostID == 12100100000005) ||
                            (CostID == 12100100000004) || (CostID == 12100100000019) ||
                            (CostID == 12100100000018) || (CostID == 12100100000030) ||
                            (CostID == 12100100000034) || (CostID == 12100100000022) ||
                            CostID== 12100100000027)
                        {
                            curCostName = curCostName + AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesStateDate"].ToString()).ToShortDateString() +
                                                  "~" + AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesEndDate"].ToString()).ToShortDateString();
                        }
                        else
                        {
                        // Only the year and month are taken from each stored date. They are
                        // rebuilt as text with a fixed day and parsed again by Convert.ToDateTime,
                        // so the stored day of the month never shows for these costs.
                        curCostName = curCostName + Convert.ToDateTime(AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesStateDate"].ToString()).Year + "-" +
                                                 AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesStateDate"].ToString()).Month + "-16").ToString("yyyy-MM-dd") +
                                                 "~" + Convert.ToDateTime(AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesEndDate"].ToString()).Year + "-" +
                                                 AppGlobal.StrToDate(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["FeesEndDate"].ToString()).Month + "-15").ToString("yyyy-MM-dd");
                        }

                        RowData.Append("<" + TempStr + ">" + System.Security.SecurityElement.Escape(curCostName) + "</" + TempStr + ">");

                        // Adds this line's raw ChargeAmount to PrecAmount. The same text is split
                        // into digit cells just below, so the total and the digits come from the
                        // same value.
                        PrecAmount = PrecAmount + AppGlobal.StrToDec(dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["ChargeAmount"].ToString());

                        // Digits are placed right to left after the point is removed. For example,
                        // ChargeAmount 1234.50 becomes 123450, giving f=0, j=5, y=4, s=3, b=2,
                        // q=1. The mapping matches 分 and 角 only when the text carries exactly two
                        // decimals, and the loop stops after seven digits.
                        char[] curCharArray = dtHSPR_FeesOnline_Receipts_Detail.Rows[i]["ChargeAmount"].ToString().Replace(".", "").ToCharArray();
                        for (int n = curCharArray.Length - 1; n >= 0 && curCharArray.Length - 1 - n < Col_dxss.Length; n--)
                        {
                            TempStr = Col_dxss[curCharArray.Length - 1 - n] + itemindex.ToString();
                            RowData.Append("<" + TempStr + ">" + curCharArray[n].ToString() + "</" + TempStr + ">");
                        }
                    }

                    for (int i = (itemindex + 1); i <= 4; i++)
                    {
                        //摘要
                        TempStr = "zy" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //万
                        TempStr = "w" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //千
                        TempStr = "q" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //百
                        TempStr = "b" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //拾
                        TempStr = "s" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //元
                        TempStr = "y" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //角
                        TempStr = "j" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");

                        //分
                        TempStr = "f" + i.ToString();
                        RowData.Append("<" + TempStr + "></" + TempStr + ">");
                    }
                    //重算收费方式
                    string curChargeMode = LoadChargeMode(MyReceID, LoginSQLConnStr);
                    if (curChargeMode != "")
                    {
                        ChargeMode = curChargeMode;
                    }

                    // Total digits are split the same way as line digits. For example, 1368.00
                    // becomes 136800, giving xxf=0, xxj=0, xxy=8, xxs=6, xxb=3, xxq=1.
                    string HJ = PrecAmount.ToString().Replace(".", "");
                    char[] HJs = HJ.ToCharArray();

                    // The total is written only on the last page; a single page is its own last
                    // page and takes this branch.
                    if (iPrintPaper == 1)
                    {
                        RowData.Append("<dxss>" + PrecAmount.ToString() + "</dxss>");
                        for (int n = HJs.Length - 1; n >= 0 && HJs.Length - 1 - n < Col_xxss.Length; n--)
                        {
                            RowData.Append("<" + Col_xxss[HJs.Length - 1 - n] + ">" + HJs[n].ToString() + "</" + Col_xxss[HJs.Length - 1 - n] + ">");
                        }
                    }
                    else
                    {
                        if ((k + 1) == iPrintPaper)
                        {
                            RowData.Append("<dxss>" + PrecAmount.ToString() + "</dxss>");
                            for (int n = HJs.Length - 1; n >= 0 && HJs.Length - 1 - n < Col_xxss.Length; n--)
                            {
                                RowData.Append("<" + Col_xxss[HJs.Length - 1 - n] + ">" + HJs[n].ToString() + "</" + Col_xxss[HJs.Length - 1 - n] + ">");
                            }
                        }
                        else
                        {
                            // Earlier pages of a multi-page receipt leave dxss and every total
                            // digit cell empty, so only the last page carries the amount.
                            RowData.Append("<dxss></dxss>");

                            // This empty set also includes xxsw, which has no entry in Col_xxss,
                            // so the total branches above never write that cell.
                            RowData.Append("<xxf></xxf>");
                            RowData.Append("<xxj></xxj>");
                            RowData.Append("<xxy></xxy>");
                            RowData.Append("<xxs></xxs>");
                            RowData.Append("<xxb></xxb>");
                            RowData.Append("<xxq></xxq>");
                            RowData.Append("<xxw></xxw>");
                            RowData.Append("<xxsw></xxsw>");
                        }

                    }
                    // Takes the operator name stored on the receipt row rather than the UserName
                    // parameter.
                    RowData.Append("<skr>" + MyUserName + "</skr>"); //收款人：
                    RowData.Append("</ROW>");
                    #endregion

                    #region 4、填充命令
                    // Each command names a row and a column. The row adds 14 × $RowNum$, so the
                    // same positions repeat in every 14-row block, and $RowNum$ stays a literal
                    // marker in the stored text.
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//表头1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");//表头2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");//表体1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),6</COMMAND>");//表体1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),13</COMMAND>");//表体1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),6</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),7</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),8</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),9</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),10</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),11</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),12</COMMAND>");//表体2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//签名
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");//表尾1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),4</COMMAND>");//表尾1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),13</COMMAND>");//表尾1
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),15</COMMAND>");//表尾2
                    CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),17</COMMAND>");//表尾2
                    #endregion

                    // One report record is written per page. RepID 0, PrintTimes 1 and IsEmpty -2
                    // are set on every page whatever the receipt's own PrintTimes is, and UserCode
                    // is the login user.
                    TbReportReceipt tb = new TbReportReceipt();
                    tb.CommID = MyCommID;
                    tb.RepID = 0;
                    tb.PrintDate = BillsDate;
                    tb.CustID = AppGlobal.StrToLong(CustID);
                    tb.RoomID = AppGlobal.StrToLong(RoomID);
                    tb.PrintTimes = 1;
                    tb.UserCode = LoginUserCode;
                    tb.BillsSign =BillsSign;
                    tb.IsEmpty = -2;
                    tb.Rowdata = RowData.ToString();
                    tb.CommandData = CommandData.ToString();
                    //放入收据打印表【即插入一条报表记录】
                    (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref tb);
                }
            }
            #endregion

        }

        /// <summary>
        /// 财务收据
        /// </summary>
        /// <param name="LoginCommID">小区编号</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserName">操作员名称</param>
        public void CreFeesConSignReceiptPrint_LHTC(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region 变量定义
            // Same header defaults as the first layout. Co_BankCount, Co_BankName, ReceCustName
            // and TempStr stay empty here but are still passed to GetPageRow.
            string MyReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string MyUserCode = "";
            string MyUserName = "";
            string BillsDate = "";
            string Co_BankCount = "";
            string Co_BankName = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string TempStr = "";
            string ReceCustName = "";
            decimal PerSurplus = 0;
            string RoomStandGradeName = "";
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            decimal TotalAmount = 0;
            decimal SumTotalAmount = 0;
            decimal SumChargeAmount = 0;
            decimal OffsetPrecAmount = 0;//本次抵
            decimal PaidAmount = 0;
            decimal ThisSumPrecAmount = 0; // 本次余额
            decimal SumDueAmount = 0;
            decimal ThisPerSurplus = 0;
         

            // The community name is read from the database by LoginCommID. It feeds both the title
            // and the room label below.
            string MyCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string MyCorpName = CorpName;
            string MyBillsDate = "";
            long MyReceID = ReceID;
            int MyCommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            #endregion

            #region  1、加载收据表
            // The header load matches the first layout: only the first row found for ReceID is
            // read.
            TbHSPRFeesConSign TempTbHSPRFeesConSign = new TbHSPRFeesConSign();
            TempTbHSPRFeesConSign.ReceID = MyReceID;
            DataTable dtHSPR_FeesConSign = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesConSign_Base_Filter(ref TempTbHSPRFeesConSign);
            if (dtHSPR_FeesConSign.Rows.Count > 0)
            {
                DataRow row = dtHSPR_FeesConSign.Rows[0];
                {
                    MyReceMemo = row["ReceMemo"].ToString();
                    BillsSign = row["BillsSign"].ToString();
                    CustID = row["CustID"].ToString();
                    RoomID = row["RoomID"].ToString();
                    ChargeMode = row["ChargeMode"].ToString();
                    MyUserCode = row["UserCode"].ToString();
                    MyUserName = row["UserName"].ToString();
                    BillsDate = row["BillsDate"].ToString();
                    PrintTimes = row["PrintTimes"].ToString();
                    CustName = row["CustName"].ToString();
                    RoomSign = row["RoomSign"].ToString();

                    //收据户名（楼盘）
                    ReceCustName = "";
                    PerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());

                    // As in the first layout, RoomStandGradeName ends up as CustName because it is
                    // cleared just before the test.
                    RoomStandGradeName = "";
                    if (RoomStandGradeName == "")
                    {
                        RoomStandGradeName = CustName;
                    }
                    SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                    UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                    SumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                    IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());

                    Co_BankCount = "";
                    Co_BankName = "";
                    TempStr = "";
                    MyBillsDate = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
            }
            // Falls back to the login user when the receipt row has no operator or was not found.
            if (MyUserCode == "") //操作员为空
            {
                MyUserCode = LoginUserCode;
            }
            dtHSPR_FeesConSign.Dispose();
            #endregion

            #region 2、加载收据打印详表【】
            // dtRowDatas starts from CreDataTableTemp and is filled by CombRows. Its row count,
            // not the raw detail count, decides how many pages are printed.
            DataTable dtRowDatas = CreDataTableTemp();
            DataTable dtHSPR_FeesOnline_Receipts_Detail = null;

            //R8风格收据
            dtHSPR_FeesOnline_Receipts_Detail = (new TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(MyCommID, MyReceID, 4);

            {
                #region 3、单笔交费信息
                StringBuilder RowData = new StringBuilder("");
                StringBuilder CommandData = new StringBuilder("");
                // CombRows receives the raw detail rows and two empty strings. It takes
                // dtRowDatas, PrecAmount, SumDueAmount, TotalAmount and PaidAmount by ref, and the
                // page loop reads them afterwards, so this call must come first.
                CombRows(dtHSPR_FeesOnline_Receipts_Detail, "1", LoginCommID, RowData.ToString(), CommandData.ToString(), ref dtRowDatas, ref PrecAmount, ref SumDueAmount, ref TotalAmount, ref PaidAmount, LoginSQLConnStr);
                // Disposed straight after CombRows, because only dtRowDatas is used from here on.
                dtHSPR_FeesOnline_Receipts_Detail.Dispose();
                #endregion
            }
            string Co_Title = "";
            // The title is the CorpName parameter, then the database community name, then the
            // fixed suffix.
            Co_Title = MyCorpName + MyCommName + "专用收据";
            

            // The prepaid amount offset on this receipt. It fills the bccd marker and is
            // subtracted to get ThisSumPrecAmount.
            OffsetPrecAmount = LoadPreAmount(MyCommID, MyReceID, LoginSQLConnStr);

            //重算收费方式
            string curChargeMode = LoadChargeMode(MyReceID, LoginSQLConnStr);
            if (curChargeMode != "")
            {
                ChargeMode = curChargeMode;
            }

            // iPrintTimes above 1 marks a reprint, and only then does GetPrintHis supply earlier
            // bill numbers with XFirtar 1. On a first print XHisBillsSigns stays empty.
            int iPrintTimes = AppGlobal.StrToInt(PrintTimes);

            string XHisBillsSigns = "";
            int XFirtar = 1;
            if (iPrintTimes > 1)
            {
                //如果是重打
                XHisBillsSigns = GetPrintHis(MyReceID, MyCommID, BillsSign, iPrintTimes, XFirtar, LoginSQLConnStr);
            }

            int iPrintPaper = 0;
            // Rows per page come from AppGlobal.LimitCount, which must be positive: zero makes the
            // % and / below throw DivideByZeroException. With 10 per page, 23 rows give 3 pages
            // and 20 rows give 2.
            int iPageRecorder = AppGlobal.LimitCount; //1一页的记录数大于记录数，分批打印
            if (dtRowDatas.Rows.Count % iPageRecorder == 0)
            {
                iPrintPaper = dtRowDatas.Rows.Count / iPageRecorder;
            }
            else
            {
                iPrintPaper = (dtRowDatas.Rows.Count / iPageRecorder) + 1;
            }
            #endregion


            // Captions are prefixed here, so GetPageRow receives CustName and RoomSign already
            // labelled.
            RoomSign = "房屋名称：(" + MyCommName + ")" + RoomSign;
            CustName = "户名：" + CustName;
            // The header template holds $Name$ markers, and GetPageRow receives it together with
            // the values computed in this method.
            StringBuilder XHeadVal = new StringBuilder("");
            XHeadVal.Append("<head>$RepHead$</head>");
            XHeadVal.Append("<yqr>$CustName$</yqr>");
            XHeadVal.Append("<dybh>$RoomSign$</dybh>");
            // A single page prints the bill number alone. Several pages add ($Page$/$Multiples$)
            // so that each page's number shows its position.
            if (iPrintPaper == 1)
            {
                XHeadVal.Append("<pjh>No.$BillsSign$</pjh>");
            }
            else
            {
                XHeadVal.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
            }




            // TheCell and TheField are parallel arrays. The cell tag at an index pairs with the
            // dtRowDatas column at the same index, such as fymc with CostName and je with
            // TotalAmount, so both must keep the same length and order.
            string[] TheCell = new string[] {//这个是dtbodyrow表
                                                     "dybh" , "fymc" , "fyqj" ,"qd","zd" ,"yl" , "dj","znj", "je" , "bz" };
            string[] TheField = new string[] {//这个是datatable表
                                                     "RoomSign" , "CostName" , "YearMonth" ,"BeginNum", "EndNum", "Amount","Stand", "LateFeeAmount","TotalAmount" , "Memo" };

            //构造模板语言列表
            StringBuilder AttrVal = new StringBuilder("");
            // Amount cells come in pairs whose dx and xx cells carry the same marker. For example,
            // dxys and xxys both take $SumDueAmount$.
            AttrVal.Append("<dxys>$SumDueAmount$</dxys>");
            AttrVal.Append("<xxys>$SumDueAmount$</xxys>");
            AttrVal.Append("<dxss>$PaidAmount$</dxss>");
            AttrVal.Append("<xxss>$PaidAmount$</xxss>");
            AttrVal.Append("<dxcx>$SumWaivAmount$</dxcx>");
            AttrVal.Append("<xxcx>$SumWaivAmount$</xxcx>");


            AttrVal.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            AttrVal.Append("<bccd>$OffsetPrecAmount$</bccd>");
            AttrVal.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");

            AttrVal.Append("<scjzye>$LastPerSurplus$</scjzye>");
            AttrVal.Append("<bcjz>$ThisPerSurplus$</bcjz>");

            AttrVal.Append("<skfs>$ChargeMode$</skfs>");
            AttrVal.Append("<fkyh>$BankName$</fkyh>");
            AttrVal.Append("<zh>$BankAccount$</zh>");


            // The closing template holds the memo, payee, payment time and payer cells. It is
            // passed as the last of the three templates.
            StringBuilder PreInfo = new StringBuilder("");
            PreInfo.Append("<zbz>$ReceMemo$</zbz>");//filter reportreceipt 里的REceMemo字段 
            PreInfo.Append("<skr>$UserName$</skr>");
            PreInfo.Append("<sksj>收款时间:$BillsDate$</sksj>");
            PreInfo.Append("<jkr2>$RenderCustName$</jkr2>");//filter reportreceipt u_cust 输出客户list


            // One page is built per iteration. Apart from k, every value passed to GetPageRow is
            // the same on each pass, so page contents differ only through k and iPageRecorder.
            for (int k = 0; k < iPrintPaper; k++)
            {
                //1、创建响应行列
                StringBuilder RowData = new StringBuilder("");
                StringBuilder CommandData = new StringBuilder("");


                // Recomputed on each page from the same inputs. For example, PrecAmount 100,
                // TotalAmount 50 and PerSurplus 20 give SumTotalAmount 170 and SumChargeAmount
                // 150.
                SumTotalAmount = PrecAmount + TotalAmount + PerSurplus;
                SumChargeAmount = PrecAmount + TotalAmount;

                //计算余额变化
                ThisSumPrecAmount = SumPrecAmount - OffsetPrecAmount;
                // Balances after this receipt: SumPrecAmount 300 with OffsetPrecAmount 100 gives
                // ThisSumPrecAmount 200. ThisPerSurplus is SurplusAmount less PerSurplus in the
                // same way.
                ThisPerSurplus = SurplusAmount - PerSurplus;

                // RowData and CommandData go in by ref and start empty. The record inserted below
                // stores whatever they hold once GetPageRow returns, plus the row-height commands
                // added after it.
                GetPageRow(
                    dtRowDatas, iPrintPaper, k, iPageRecorder,
                    ref RowData, ref CommandData,
                    Co_Title, MyCommName, CustName, RoomSign, BillsDate, BillsSign,
                    SumChargeAmount, SumTotalAmount,
                     PaidAmount,

                     SumPrecAmount,
                     OffsetPrecAmount,
                     ThisSumPrecAmount,
                     ThisPerSurplus,
                     PerSurplus,

                     SurplusAmount,
                     ChargeMode,
                     Co_BankCount,
                     Co_BankName,
                     MyReceMemo,
                     MyUserName,
                     RoomStandGradeName,
                     TempStr,
                     ReceCustName,
                     XHisBillsSigns,
                     iPrintTimes,
                     IsDelete,
                     MyCommID,
                     XHeadVal.ToString(), AttrVal.ToString(), PreInfo.ToString(),
                     TheCell, TheField, true);

                    // This runs on a first print only. The row is a fixed number rather than a
                    // $RowNum$ expression, so page k targets 22 + 23k: row 22 on the first page
                    // and 45 on the second.
                    if (iPrintTimes == 1)//恢复行
                    {
                        int xindex = 22 + k * 23;
                        CommandData.Append("<COMMAND> SetRowHeight " + xindex + ",0</COMMAND>");
                    }
                    // Each page spans 23 template rows. On every page except the last, rows 15 to
                    // 17 are hidden through the $RowNum$ offset.
                    if (iPrintPaper > 1)
                    {
                        if (k + 1 < iPrintPaper)
                        {
                            CommandData.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
                            CommandData.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
                            CommandData.Append("<COMMAND>SetRowHeight (17+(23* $RowNum$)),0</COMMAND>");
                        }
                        
                    }

               

                // Same record shape as in the first layout, with one insert per page.
                TbReportReceipt tb = new TbReportReceipt();
                tb.CommID = MyCommID;
                tb.RepID = 0;
                tb.PrintDate = BillsDate;
                tb.CustID = AppGlobal.StrToLong(CustID);
                tb.RoomID = AppGlobal.StrToLong(RoomID);
                tb.PrintTimes = 1;
                tb.UserCode = LoginUserCode;
                tb.BillsSign =BillsSign;
                tb.IsEmpty = -2;
                tb.Rowdata = RowData.ToString();
                tb.CommandData = CommandData.ToString();
                //放入收据打印表【即插入一条报表记录】
                (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref tb);
            }

        }

        /// <summary>
        /// 专用发票
        /// </summary>
        /// <param name="LoginCommID">小区编号</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserName">操作员名称</param>
        public void CreFeesConSignReceiptPrint_RXFP(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            #region 变量定义
            // Same header fields and defaults as the financial receipt, but this layout leaves the
            // title empty and uses a fixed page size.
            string MyReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string MyUserCode = "";
            string MyUserName = "";
            string BillsDate = "";
            string Co_BankCount = "";
            string Co_BankName = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string TempStr = "";
            string ReceCustName = "";
            decimal PerSurplus = 0;
            string RoomStandGradeName = "";
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            decimal SumPrecAmount = 0;
            decimal TotalAmount = 0;
            decimal SumTotalAmount = 0;
            decimal SumChargeAmount = 0;
            decimal OffsetPrecAmount = 0;//本次抵
            decimal PaidAmount = 0;
            decimal ThisSumPrecAmount = 0; // 本次余额
            decimal SumDueAmount = 0;
            decimal ThisPerSurplus = 0;


            string MyCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string MyBillsDate = "";
            long MyReceID = ReceID;
            int MyCommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            #endregion

            #region  1、加载收据表
            // Header load and operator fallback work the same as in the other two methods.
            TbHSPRFeesConSign TempTbHSPRFeesConSign = new TbHSPRFeesConSign();
            TempTbHSPRFeesConSign.ReceID = MyReceID;
            DataTable dtHSPR_FeesConSign = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesConSign_Base_Filter(ref TempTbHSPRFeesConSign);
            if (dtHSPR_FeesConSign.Rows.Count > 0)
            {
                DataRow row = dtHSPR_FeesConSign.Rows[0];
                {
                    MyReceMemo = row["ReceMemo"].ToString();
                    BillsSign = row["BillsSign"].ToString();
                    CustID = row["CustID"].ToString();
                    RoomID = row["RoomID"].ToString();
                    ChargeMode = row["ChargeMode"].ToString();
                    MyUserCode = row["UserCode"].ToString();
                    MyUserName = row["UserName"].ToString();
                    BillsDate = row["BillsDate"].ToString();
                    PrintTimes = row["PrintTimes"].ToString();
                    CustName = row["CustName"].ToString();
                    RoomSign = row["RoomSign"].ToString();

                    //收据户名（楼盘）
                    ReceCustName = "";
                    PerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());

                    RoomStandGradeName = "";
                    if (RoomStandGradeName == "")
                    {
                        RoomStandGradeName = CustName;
                    }
                    SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                    UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                    SumPrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                    IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());

                    Co_BankCount = "";
                    Co_BankName = "";
                    TempStr = "";
                    MyBillsDate = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }
            }
            if (MyUserCode == "") //操作员为空
            {
                MyUserCode = LoginUserCode;
            }
            dtHSPR_FeesConSign.Dispose();
            #endregion

            #region 2、加载收据打印详表【】
            DataTable dtRowDatas = CreDataTableTemp();
            DataTable dtHSPR_FeesOnline_Receipts_Detail = null;

            //R8风格收据
            dtHSPR_FeesOnline_Receipts_Detail = (new TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(MyCommID, MyReceID, 4);

            {
                #region 3、单笔交费信息
                StringBuilder RowData = new StringBuilder("");
                StringBuilder CommandData = new StringBuilder("");
                // CombRows fills dtRowDatas and the four ref amounts exactly as in the financial
                // receipt.
                CombRows(dtHSPR_FeesOnline_Receipts_Detail, "1", LoginCommID, RowData.ToString(), CommandData.ToString(), ref dtRowDatas, ref PrecAmount, ref SumDueAmount, ref TotalAmount, ref PaidAmount, LoginSQLConnStr);
                dtHSPR_FeesOnline_Receipts_Detail.Dispose();
                #endregion
            }
            // Co_Title stays empty for this layout and is passed to GetPageRow as it is.
            string Co_Title = "";


            // The offset prepaid amount feeds bccd and the ThisSumPrecAmount balance, as in the
            // financial receipt.
            OffsetPrecAmount = LoadPreAmount(MyCommID, MyReceID, LoginSQLConnStr);

            //重算收费方式
            string curChargeMode = LoadChargeMode(MyReceID, LoginSQLConnStr);
            if (curChargeMode != "")
            {
                ChargeMode = curChargeMode;
            }

            int iPrintTimes = AppGlobal.StrToInt(PrintTimes);

            string XHisBillsSigns = "";
            int XFirtar = 1;
            // Reprint history is fetched only when the stored PrintTimes is above 1.
            if (iPrintTimes > 1)
            {
                //如果是重打
                XHisBillsSigns = GetPrintHis(MyReceID, MyCommID, BillsSign, iPrintTimes, XFirtar, LoginSQLConnStr);
            }

            int iPrintPaper = 0;
            // Four detail rows per page, fixed. For example, 5 rows give 5 % 4 = 1, so 5 / 4 + 1 =
            // 2 pages.
            int iPageRecorder = 4; //1一页的记录数大于记录数，分批打印
            if (dtRowDatas.Rows.Count % iPageRecorder == 0)
            {
                iPrintPaper = dtRowDatas.Rows.Count / iPageRecorder;
            }
            else
            {
                iPrintPaper = (dtRowDatas.Rows.Count / iPageRecorder) + 1;
            }
            #endregion


          
            // The header holds only the payer cell, built from $CustName$ and $RoomSign$, and the
            // date marker $F_BillsDate$. CustName and RoomSign are passed here without the
            // captions the financial layout adds.
            StringBuilder XHeadVal = new StringBuilder("");
            XHeadVal.Append("<yqr>$CustName$($RoomSign$)</yqr>");
            XHeadVal.Append("<skrq>$F_BillsDate$</skrq>");




            // Seven paired entries, leaving out the room, late-fee and memo columns of the
            // financial layout. Index order must still match between the two arrays.
            string[] TheCell = new string[] {//这个是dtbodyrow表
                                                     "fymc" , "fyqj" ,"qd","zd" ,"yl" , "dj",  "je" };
            string[] TheField = new string[] {//这个是datatable表
                                                     "CostName" , "YearMonth" ,"BeginNum", "EndNum", "Amount","Stand",  "TotalAmount"  };

            //构造模板语言列表
            StringBuilder AttrVal = new StringBuilder("");
            // Compared with the financial layout, this footer has no bank account cell and no
            // earlier-surplus cell, and bcjzye shows $SurplusAmount$.
            AttrVal.Append("<dxys>$SumDueAmount$</dxys>");
            AttrVal.Append("<xxys>$SumDueAmount$</xxys>");
            AttrVal.Append("<dxcx>$SumWaivAmount$</dxcx>");
            AttrVal.Append("<xxcx>$SumWaivAmount$</xxcx>");
            AttrVal.Append("<dxss>$PaidAmount$</dxss>");
            AttrVal.Append("<dxcx>$SumWaivAmount$</dxcx>");
            AttrVal.Append("<xxcx>$SumWaivAmount$</xxcx>");
            AttrVal.Append("<xxss>$PaidAmount$</xxss>");
            AttrVal.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
            AttrVal.Append("<bccd>$OffsetPrecAmount$</bccd>");
            AttrVal.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
            AttrVal.Append("<bcjz>$ThisPerSurplus$</bcjz>");
            AttrVal.Append("<bcjzye>$SurplusAmount$</bcjzye>");
            AttrVal.Append("<skfs>$ChargeMode$</skfs>");
            AttrVal.Append("<fkyh>$BankName$</fkyh>");


            // There is no payment-time cell here, since the date appears in the header instead.
            StringBuilder PreInfo = new StringBuilder("");
            PreInfo.Append("<zbz>$ReceMemo$</zbz>");//filter reportreceipt 里的REceMemo字段 
            PreInfo.Append("<skr>$UserName$</skr>");
            PreInfo.Append("<jkr2>$RenderCustName$</jkr2>");//filter reportreceipt u_cust 输出客户list


            // The loop body matches the financial layout, except that no row-22 command is added
            // on a first print.
            for (int k = 0; k < iPrintPaper; k++)
            {
                //1、创建响应行列
                StringBuilder RowData = new StringBuilder("");
                StringBuilder CommandData = new StringBuilder("");


                // Same per-page totals as the financial layout, which do not depend on k.
                SumTotalAmount = PrecAmount + TotalAmount + PerSurplus;
                SumChargeAmount = PrecAmount + TotalAmount;

                //计算余额变化
                ThisSumPrecAmount = SumPrecAmount - OffsetPrecAmount;
                ThisPerSurplus = SurplusAmount - PerSurplus;

                // Arguments match the financial call apart from the empty title, the unlabelled
                // names and the templates built above.
                GetPageRow(
                    dtRowDatas, iPrintPaper, k, iPageRecorder,
                    ref RowData, ref CommandData,
                    Co_Title, MyCommName, CustName, RoomSign, BillsDate, BillsSign,
                    SumChargeAmount, SumTotalAmount,
                     PaidAmount,

                     SumPrecAmount,
                     OffsetPrecAmount,
                     ThisSumPrecAmount,
                     ThisPerSurplus,
                     PerSurplus,

                     SurplusAmount,
                     ChargeMode,
                     Co_BankCount,
                     Co_BankName,
                     MyReceMemo,
                     MyUserName,
                     RoomStandGradeName,
                     TempStr,
                     ReceCustName,
                     XHisBillsSigns,
                     iPrintTimes,
                     IsDelete,
                     MyCommID,
                     XHeadVal.ToString(), AttrVal.ToString(), PreInfo.ToString(),
                     TheCell, TheField, true);

                      // Each page spans 17 template rows. Rows 9 to 11 are hidden on every page
                      // except the last.
                      if (iPrintPaper > 1)
                    {
                        if (k + 1 < iPrintPaper)
                        {
                            CommandData.Append("<COMMAND>SetRowHeight (9+(17* $RowNum$)),0</COMMAND>");
                            CommandData.Append("<COMMAND>SetRowHeight (10+(17* $RowNum$)),0</COMMAND>");
                            CommandData.Append("<COMMAND>SetRowHeight (11+(17* $RowNum$)),0</COMMAND>");
                        }

                    }
       

                // One record is written per page, with RepID 0, PrintTimes 1 and IsEmpty -2 as in
                // the other layouts.
                TbReportReceipt tb = new TbReportReceipt();
                tb.CommID = MyCommID;
                tb.RepID = 0;
                tb.PrintDate = BillsDate;
                tb.CustID = AppGlobal.StrToLong(CustID);
                tb.RoomID = AppGlobal.StrToLong(RoomID);
                tb.PrintTimes = 1;
                tb.UserCode = LoginUserCode;
                tb.BillsSign =BillsSign;
                tb.IsEmpty = -2;
                tb.Rowdata = RowData.ToString();
                tb.CommandData = CommandData.ToString();
                //放入收据打印表【即插入一条报表记录】
                (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref tb);
            }

        }

    }

}
