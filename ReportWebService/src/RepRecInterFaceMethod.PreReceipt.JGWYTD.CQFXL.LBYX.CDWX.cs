/*
 * Builds the data for reprinting one pre-payment receipt in one of five print layouts, and stores
 * it as a report record. Each method follows the same path: it rejects an empty receipt ID, builds
 * a filter for that community and receipt, and loads the detail rows through
 * TWBusinRule.HSPR_PreCostsDetail_Base_Filter. It then writes an XML ROW whose header fields come
 * from the first row, writes one numbered line of tags per detail row, and pads empty lines up to
 * that layout's capacity. Finally it writes the totals and inserts a TbReportPreReceipt through
 * HSPR_Report_PreReceipt_Insert. The methods share no state, and a call that finds no rows saves
 * nothing.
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
    public partial class RepRecInterFaceMethod
    {
        #region  2011版补印预交款收款单
        /// <summary>
            /// 2011版 创建预交款收款单导出xml数据文件
            /// </summary>
            /// <param name="LoginSQLConnStr"></param>
            /// <param name="LoginCorpRegionCode"></param>
            /// <param name="LoginCommID"></param>
            /// <param name="LoginUserName"></param>
            /// <param name="LoginUserCode"></param>
            /// <param name="strReceID"></param>
            public void CreReceiptPrePrint_JGWYTD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
            string LoginUserName, string LoginUserCode, string strReceID)
            {
                // An empty or "0" receipt ID returns at once, so no query runs and no report
                // record is written for this call.
                if (strReceID == "" || strReceID == "0") return;

                string sqlwhere = "";
                string strvalue = "";
                // Tag prefixes for the digits of one line's amount, ordered from the rightmost
                // digit leftward: index 0 receives the last digit. The array length of seven caps
                // how many digits of a line amount are written.
                string[] strfiled ={ "f", "j", "y", "s", "b", "q", "w" };
                // Two parallel prefix sets for the digits of the receipt total. The loop near the
                // end writes each total digit into both an xx-prefixed tag and an x-prefixed tag
                // at the same position.
                string[] strxxfiled ={ "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw" };
                string[] strxfiled ={ "xf", "xj", "xy", "xs", "xb", "xq", "xw" };

                // Both IDs are parsed to numbers and written back with ToString, so the filter
                // text carries the numeric form of the inputs rather than the raw strings.
                int iCommID = AppGlobal.StrToInt(LoginCommID);
                long lReceID = AppGlobal.StrToLong(strReceID);

                // The four conditions keep only detail rows of this community and this receipt
                // that are not flagged deleted and whose SourceType is null or 0.
                sqlwhere += " and CommID = " + iCommID.ToString();
                sqlwhere += " and ReceID = " + lReceID.ToString();
                sqlwhere += " and IsDelete = 0 ";
                sqlwhere += " and isnull(SourceType,0) = 0 ";

                //拼接xml数据
                StringBuilder RowStr = new StringBuilder("");
                // Filled only by the AddNotPrintCell lines below; saved alongside the row XML as
                // CommandData.
                StringBuilder CommandStr = new StringBuilder("");


                // The filter text travels in the model's SQLEx field; the rule object runs the
                // query and returns the matching detail rows as a DataTable.
                TbHSPRPreCostsDetail StrModel = new TbHSPRPreCostsDetail();
                StrModel.SQLEx = sqlwhere;
                DataTable StrTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref StrModel);

                // j counts the lines written and later decides where padding starts; ramount
                // accumulates the absolute amounts of all lines for the totals.
                int j = 0;
                decimal ramount = 0;
                //如果有数据
                if (StrTable.Rows.Count > 0)
                {
                    int iprintTimes = AppGlobal.StrToInt(StrTable.Rows[0]["PrintTimes"].ToString());
                    string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                    string townname = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                    // Header values (date, customer, room) are taken from the first detail row
                    // only. The date is parsed once per tag and split into separate year, month
                    // and day elements.
                    RowStr.Append("<ROW>");
                    RowStr.Append("<year>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                    RowStr.Append("<month>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                    RowStr.Append("<day>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                    // yqr joins CustName and RoomSign, with RoomSign in parentheses.
                    // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities
                    // so free text cannot break the XML.
                    RowStr.Append("<yqr>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");

                    // Each detail row becomes one numbered line: tags are suffixed with j, which
                    // runs from 1 upward, so the first row fills zy1, f1, j1 and so on.
                    for (int i = 0; i < StrTable.Rows.Count; i++)
                    {
                        j++;
                        strvalue = "zy" + j.ToString();

                        // The summary text is built in three parts: the row's RepCostNames, or the
                        // fixed all-charges label when that is empty, then an account-way label,
                        // then PrecMemo if present.
                        string thezymemo = "";
                        if (StrTable.Rows[i]["RepCostNames"].ToString() != "")
                          thezymemo =  StrTable.Rows[i]["RepCostNames"].ToString() ;
                        else
                            thezymemo = "全部费用";

                        int AccountWay = 0;
                        AccountWay = AppGlobal.StrToInt(StrTable.Rows[i]["AccountWay"].ToString());
                        // Only PreCosts and PreRefund add a label; any other AccountWay value
                        // leaves the text with the cost names and memo alone.
                        if (AccountWay == TypeRule.TWAccountWay.PreCosts) thezymemo = thezymemo + "预交收款";
                        if (AccountWay == TypeRule.TWAccountWay.PreRefund) thezymemo = thezymemo + "预交余额退款";
                        if (StrTable.Rows[i]["PrecMemo"].ToString() != "") thezymemo = thezymemo + StrTable.Rows[i]["PrecMemo"].ToString();

                        RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(thezymemo) + "</" + strvalue + ">");


                        // Negative amounts have their sign flipped, so refund rows print as
                        // positive digits and also add positively into ramount.
                        decimal theamount = AppGlobal.StrToDec(StrTable.Rows[i]["PrecAmount"].ToString());
                        if (theamount < 0) theamount = 0 - theamount;

                        // Removing the point merges integer and fraction digits. For example,
                        // 123.45 becomes "12345", and the loop writes f1=5, j1=4, y1=3, s1=2,
                        // b1=1, leaving q1 and w1 unwritten. The digits depend on the decimal's
                        // scale as parsed, so 5 and 5.00 produce different digit sets.
                        char[] charArray = theamount.ToString().Replace(".", "").ToCharArray();
                        // m walks from the last character toward the first; the second condition
                        // stops once seven digits are written, and any higher digits are left out.
                        for (int m = charArray.Length - 1; m >= 0 && charArray.Length - 1 - m < strfiled.Length; m--)
                        {
                            strvalue = strfiled[charArray.Length - 1 - m] + j.ToString();
                            RowStr.Append("<" + strvalue + ">" + charArray[m].ToString() + "</" + strvalue + ">");
                        }
                        ramount = ramount + theamount;
                    }

                    // Pads lines j+1 through 6 with empty tags for the summary and every digit
                    // position, so the layout receives blank values for unused lines. When six or
                    // more rows exist this loop does not run, and every row past six still gets
                    // its own numbered tags.
                    for (int i = j + 1; i <= 6; i++)
                    {
                        strvalue = "zy" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "w" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "q" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "b" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "s" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "y" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "j" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                        strvalue = "f" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                    }


                    // The total is split into digits the same way as a line amount. For example,
                    // 300.50 + 20.00 = 320.50 becomes "32050", giving xxf/xf=0, xxj/xj=5,
                    // xxy/xy=0, xxs/xs=2, xxb/xb=3.
                    string thedxss = ramount.ToString().Replace(".", "");
                    
                    char[] dxssArray = thedxss.ToCharArray();

                    // dxss carries the total as plain decimal text, written before the digit tags.
                    RowStr.Append("<dxss>" + ramount + "</dxss>");
                    // The limit of seven comes from strxxfiled; strxfiled has the same length, so
                    // both index lookups stay in range.
                    for (int n = dxssArray.Length - 1; n >= 0 && dxssArray.Length - 1 - n < strxxfiled.Length; n--)
                    {
                        RowStr.Append("<" + strxxfiled[dxssArray.Length - 1 - n] + ">" + dxssArray[n].ToString() + "</" + strxxfiled[dxssArray.Length - 1 - n] + ">");
                        RowStr.Append("<" + strxfiled[dxssArray.Length - 1 - n] + ">" + dxssArray[n].ToString() + "</" + strxfiled[dxssArray.Length - 1 - n] + ">");
                    }


                    // skr is the UserName of the first detail row; the closing ROW tag must follow
                    // every field.
                    RowStr.Append("<skr>" + StrTable.Rows[0]["UserName"].ToString() + "</skr>");
                    RowStr.Append("</ROW>");

                    // Each command names a cell as a fixed row offset plus 13 times the $RowNum$
                    // placeholder, followed by a column number. The placeholder stays as literal
                    // text in CommandData for whatever reads the record.
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),6</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),13</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),6</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),7</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),8</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),9</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),10</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),12</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),12</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$ )),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),4</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),13</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),15</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),17</COMMAND>");
                    
                    //保存
                    TbReportPreReceipt addModel = new TbReportPreReceipt();
                    // The saved record holds the community, today's date as yyyy-MM-dd, the
                    // caller's user code, IsEmpty set to -1, the first row's BillsSign, and the
                    // two built strings.
                    addModel.CommID = AppGlobal.StrToInt(LoginCommID);
                    addModel.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                    addModel.UserCode = LoginUserCode;
                    addModel.IsEmpty = -1;
                    addModel.BillsSign = StrTable.Rows[0]["BillsSign"].ToString();
                    addModel.Rowdata = RowStr.ToString();
                    addModel.CommandData = CommandStr.ToString();
                    // The model is passed by ref, so the insert rule can write values back into
                    // it. A new rule object is created for this call, just as it was for the
                    // query.
                    new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref addModel);
                }
            }

        #endregion

        #region  四行补印预交款收款单
        /// <summary>
        /// 四行 创建预交款收款单导出xml数据文件
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserName"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        public void CreReceiptPrePrint_CQFXL(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
        string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID ends the call before any query; nothing is saved.
            if (strReceID == "" || strReceID == "0") return;

            string sqlwhere = "";
            string strvalue = "";

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long lReceID = AppGlobal.StrToLong(strReceID);

            // The conditions match the other layouts: same community and receipt, not deleted,
            // SourceType null or 0.
            sqlwhere += " and CommID = " + iCommID.ToString();
            sqlwhere += " and ReceID = " + lReceID.ToString();
            sqlwhere += " and IsDelete = 0 ";
            sqlwhere += " and isnull(SourceType,0) = 0 ";

            //拼接xml数据
            StringBuilder RowStr = new StringBuilder("");
            StringBuilder CommandStr = new StringBuilder("");


            TbHSPRPreCostsDetail StrModel = new TbHSPRPreCostsDetail();
            StrModel.SQLEx = sqlwhere;
            // Loads the detail rows for the receipt; the model's SQLEx carries the filter text
            // built above.
            DataTable StrTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref StrModel);

            // j numbers the lines and marks where padding begins; ramount sums the absolute line
            // amounts.
            int j = 0;
            decimal ramount = 0;
            //如果有数据
            if (StrTable.Rows.Count > 0)
            {
                int iprintTimes = AppGlobal.StrToInt(StrTable.Rows[0]["PrintTimes"].ToString());
                string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string townname = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                RowStr.Append("<ROW>");
                RowStr.Append("<year>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                RowStr.Append("<month>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                RowStr.Append("<day>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                // yqr separates the escaped CustName and RoomSign with three full-width spaces
                // instead of parentheses.
                RowStr.Append("<yqr>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["CustName"].ToString()) + "　　　" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["RoomSign"].ToString()) + "</yqr>");

                // Each detail row produces three tags with the same number: fy for cost names, zy
                // for the summary, and je for the amount.
                for (int i = 0; i < StrTable.Rows.Count; i++)
                {
                    j++;
                    // fy holds the escaped RepCostNames, or the fixed all-charges label when the
                    // column is empty. Cost names are not repeated in zy for this layout.
                    strvalue = "fy" + j.ToString();
                    //费用名
                    if (StrTable.Rows[i]["RepCostNames"].ToString() != "")
                        RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(StrTable.Rows[i]["RepCostNames"].ToString()) + "</" + strvalue + ">");
                    else
                        RowStr.Append("<" + strvalue + ">全部费用</" + strvalue + ">");

                    //摘要
                    strvalue = "zy" + j.ToString();
                    // The summary holds only the account-way label followed by PrecMemo. It can be
                    // empty when AccountWay is neither PreCosts nor PreRefund and the memo is
                    // blank.
                    string thezymemo = "";
                    int AccountWay = 0;
                    AccountWay = AppGlobal.StrToInt(StrTable.Rows[i]["AccountWay"].ToString());
                    if (AccountWay == TypeRule.TWAccountWay.PreCosts) thezymemo = thezymemo + "预交收款";
                    if (AccountWay == TypeRule.TWAccountWay.PreRefund) thezymemo = thezymemo + "预交余额退款";
                    if (StrTable.Rows[i]["PrecMemo"].ToString() != "") thezymemo = thezymemo + StrTable.Rows[i]["PrecMemo"].ToString();
                    RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(thezymemo) + "</" + strvalue + ">");

                    strvalue = "je" + j.ToString();
                    decimal theamount = AppGlobal.StrToDec(StrTable.Rows[i]["PrecAmount"].ToString());
                    // The sign is flipped for negatives, so a row of -50.00 writes 50.00 into je
                    // and adds 50.00 to the total.
                    if (theamount < 0) theamount = 0 - theamount;
                    RowStr.Append("<" + strvalue + ">" + theamount + "</" + strvalue + ">");
                    ramount = ramount + theamount;
                }

                // Pads up to four lines with empty fy, zy and je tags. With four or more rows
                // nothing is padded, and the extra rows keep their own numbered tags.
                for (int i = j + 1; i <= 4; i++)
                {
                    strvalue = "fy" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                    strvalue = "zy" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                    strvalue = "je" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                }

                // Both total tags receive the same decimal text of ramount. This layout writes no
                // per-digit total tags.
                RowStr.Append("<dxss>" + ramount + "</dxss>");
                RowStr.Append("<xxss>" + ramount + "</xxss>");

               
                RowStr.Append("<skr>" + StrTable.Rows[0]["UserName"].ToString() + "</skr>");
                RowStr.Append("</ROW>");

                //保存
                TbReportPreReceipt addModel = new TbReportPreReceipt();
                addModel.CommID = AppGlobal.StrToInt(LoginCommID);
                addModel.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                addModel.UserCode = LoginUserCode;
                addModel.IsEmpty = -1;
                addModel.BillsSign = StrTable.Rows[0]["BillsSign"].ToString();
                addModel.Rowdata = RowStr.ToString();
                // CommandStr is never appended to in this method, so the saved CommandData is an
                // empty string.
                addModel.CommandData = CommandStr.ToString();
                // One insert per call that found rows, passing the model by ref.
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref addModel);
            }
        }

        #endregion


        #region  七行补印预交款收款单
        /// <summary>
            /// 七行 创建预交款收款单导出xml数据文件
            /// </summary>
            /// <param name="LoginSQLConnStr"></param>
            /// <param name="LoginCorpRegionCode"></param>
            /// <param name="LoginCommID"></param>
            /// <param name="LoginUserName"></param>
            /// <param name="LoginUserCode"></param>
            /// <param name="strReceID"></param>
            public void CreReceiptPrePrint_LBYX(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
            string LoginUserName, string LoginUserCode, string strReceID)
            {
                // An empty or "0" receipt ID returns before any query or insert.
                if (strReceID == "" || strReceID == "0") return;

                string sqlwhere = "";
                string strvalue = "";

                int iCommID = AppGlobal.StrToInt(LoginCommID);
                long lReceID = AppGlobal.StrToLong(strReceID);

                // The filter keeps undeleted rows of this community and receipt whose SourceType
                // is null or 0.
                sqlwhere += " and CommID = " + iCommID.ToString();
                sqlwhere += " and ReceID = " + lReceID.ToString();
                sqlwhere += " and IsDelete = 0 ";
                sqlwhere += " and isnull(SourceType,0) = 0 ";

                //拼接xml数据
                StringBuilder RowStr = new StringBuilder("");
                StringBuilder CommandStr = new StringBuilder("");


                TbHSPRPreCostsDetail StrModel = new TbHSPRPreCostsDetail();
                StrModel.SQLEx = sqlwhere;
                // The rows returned here drive every line and every header value below.
                DataTable StrTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref StrModel);

                int j = 0;
                decimal ramount = 0;
                // Nine prefixes, ordered from the rightmost digit leftward, so up to nine digits
                // of the total are written in this layout.
                string[] strxxfiled ={ "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };
                //如果有数据
                if (StrTable.Rows.Count > 0)
                {
                    int iprintTimes = AppGlobal.StrToInt(StrTable.Rows[0]["PrintTimes"].ToString());
                    string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                    string townname = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                    RowStr.Append("<ROW>");
                    // The heading is a fixed text written into every receipt of this layout.
                    RowStr.Append("<head>示例物业服务公司专用收据</head>");
                    // yqr is the escaped CustName after a run of spaces. The room goes into its
                    // own dybh tag and the bill number into pjh, all from the first row.
                    RowStr.Append("<yqr>           " + System.Security.SecurityElement.Escape(StrTable.Rows[0]["CustName"].ToString()) +  "</yqr>");
                    RowStr.Append("<dybh>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                    RowStr.Append("<pjh>" + StrTable.Rows[0]["BillsSign"].ToString() + "</pjh>");

                    for (int i = 0; i < StrTable.Rows.Count; i++)
                    {
                        j++;
                        //费用名
                        strvalue = "fy" + j.ToString();
                        // fy takes the escaped RepCostNames, falling back to the fixed all-charges
                        // label when that column is empty.
                        if (StrTable.Rows[i]["RepCostNames"].ToString() != "")
                            RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(StrTable.Rows[i]["RepCostNames"].ToString()) + "</" + strvalue + ">");
                        else
                            RowStr.Append("<" + strvalue + ">全部费用</" + strvalue + ">");

                        //摘要
                        strvalue = "zy" + j.ToString();
                        string thezymemo = "";
                        int AccountWay = 0;
                        // Only PreCosts and PreRefund contribute a label; PrecMemo is appended
                        // after it when not empty.
                        AccountWay = AppGlobal.StrToInt(StrTable.Rows[i]["AccountWay"].ToString());
                        if (AccountWay == TypeRule.TWAccountWay.PreCosts) thezymemo = thezymemo + "预交收款";
                        if (AccountWay == TypeRule.TWAccountWay.PreRefund) thezymemo = thezymemo + "预交余额退款";
                        if (StrTable.Rows[i]["PrecMemo"].ToString() != "") thezymemo = thezymemo + StrTable.Rows[i]["PrecMemo"].ToString();
                        RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(thezymemo) + "</" + strvalue + ">");

                        //收款方式
                        strvalue = "skfs" + j.ToString();
                        // skfs reads ChargeMode from Rows[0] rather than Rows[i], so every line
                        // shows the first row's value.
                        RowStr.Append("<" + strvalue + ">" + StrTable.Rows[0]["ChargeMode"].ToString() + "</" + strvalue + ">");

                        //金额
                        strvalue = "je" + j.ToString();
                        decimal theamount = AppGlobal.StrToDec(StrTable.Rows[i]["PrecAmount"].ToString());
                        // Negative amounts are made positive before both the je tag and the
                        // running total.
                        if (theamount < 0) theamount = 0 - theamount;
                        RowStr.Append("<" + strvalue + ">" + theamount.ToString() + "</" + strvalue + ">");
                        ramount = ramount + theamount;
                    }

                    // Pads lines up to seven with empty fy, zy, skfs and je tags; with seven or
                    // more rows no padding is written.
                    for (int i = j + 1; i <= 7; i++)
                    {
                        //费用名
                        strvalue = "fy" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                        //摘要
                        strvalue = "zy" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                        //收款方式
                        strvalue = "skfs" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                        //金额
                        strvalue = "je" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                    }
                    // dxss and xxss both hold the total's decimal text; the digit tags follow.
                    RowStr.Append("<dxss>" + ramount + "</dxss>");
                    RowStr.Append("<xxss>" + ramount + "</xxss>");

                    // For example, a total of 1234.50 becomes "123450", giving xxf=0, xxj=5,
                    // xxy=4, xxs=3, xxb=2, xxq=1. The xxw, xxsw and xxbw tags are not written for
                    // this total.
                    string thedxss = ramount.ToString().Replace(".", "");
                    char[] dxssArray = thedxss.ToCharArray();
                    for (int n = dxssArray.Length - 1; n >= 0 && dxssArray.Length - 1 - n < strxxfiled.Length; n--)
                    {
                        RowStr.Append("<" + strxxfiled[dxssArray.Length - 1 - n] + ">" + dxssArray[n].ToString() + "</" + strxxfiled[dxssArray.Length - 1 - n] + ">");
                    }
                    // A fixed note written unchanged into zbz on every receipt.
                    string thezbz = "请勿遗失，如遗失须自行登报声明;";
                    RowStr.Append("<zbz>" + thezbz + "</zbz>");

                    RowStr.Append("<skr>" + StrTable.Rows[0]["UserName"].ToString() + "</skr>");
                    // sksj copies the PrecDate column text as is, without the parsing the other
                    // layouts apply.
                    RowStr.Append("<sksj>" + StrTable.Rows[0]["PrecDate"].ToString() + "</sksj>");
                    RowStr.Append("</ROW>");

                    // Cell offsets here use a multiplier of 16 with the same $RowNum$ placeholder,
                    // and the text is stored as is in CommandData.
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 2+(16* $RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 3+(16* $RowNum$)),10</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),3</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),4</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),5</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),6</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),7</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),8</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),9</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),10</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 4+(16* $RowNum$)),11</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(16*$RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 12+(16*$RowNum$)),9</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 13+(16*$RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 15+(16*$RowNum$)),2</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 15+(16*$RowNum$)),4</COMMAND>");
                    CommandStr.Append("<COMMAND>AddNotPrintCell ( 15+(16*$RowNum$)),8</COMMAND>");

                    //保存
                    TbReportPreReceipt addModel = new TbReportPreReceipt();
                    addModel.CommID = AppGlobal.StrToInt(LoginCommID);
                    addModel.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                    addModel.UserCode = LoginUserCode;
                    addModel.IsEmpty = -1;
                    addModel.BillsSign = StrTable.Rows[0]["BillsSign"].ToString();
                    addModel.Rowdata = RowStr.ToString();
                    addModel.CommandData = CommandStr.ToString();
                    // Saves the row XML and commands under the first row's BillsSign, with today's
                    // date and the caller's user code.
                    new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref addModel);
                }
            }

        #endregion

        #region  10英寸补印预交款收款单
        /// <summary>
        /// 10英寸 创建预交款收款单导出xml数据文件
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserName"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        public void CreReceiptPrePrint_CDWX10h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
        string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID returns without querying or saving.
            if (strReceID == "" || strReceID == "0") return;

            string sqlwhere = "";
            string strvalue = "";

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long lReceID = AppGlobal.StrToLong(strReceID);

            // The conditions are the same filter the other layouts use for one receipt's live
            // detail rows.
            sqlwhere += " and CommID = " + iCommID.ToString();
            sqlwhere += " and ReceID = " + lReceID.ToString();
            sqlwhere += " and IsDelete = 0 ";
            sqlwhere += " and isnull(SourceType,0) = 0 ";

            //拼接xml数据
            StringBuilder RowStr = new StringBuilder("");
            StringBuilder CommandStr = new StringBuilder("");


            TbHSPRPreCostsDetail StrModel = new TbHSPRPreCostsDetail();
            StrModel.SQLEx = sqlwhere;
            DataTable StrTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref StrModel);

            // j numbers lines up to the padding start; ramount sums absolute amounts.
            int j = 0;
            decimal ramount = 0;
            //如果有数据
            if (StrTable.Rows.Count > 0)
            {
                int iprintTimes = AppGlobal.StrToInt(StrTable.Rows[0]["PrintTimes"].ToString());
                string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string townname = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                RowStr.Append("<ROW>");
                // skrq is the parsed PrecDate formatted by ToShortDateString, so the text follows
                // the current thread culture's short date pattern.
                RowStr.Append("<skrq>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).ToShortDateString() + "</skrq>");
                RowStr.Append("<pjh>" + StrTable.Rows[0]["BillsSign"].ToString() + "</pjh>");
                RowStr.Append("<yqr>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["CustName"].ToString()) + "</yqr>");
                RowStr.Append("<dybh>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["RoomSign"].ToString()) + "</dybh>");

                for (int i = 0; i < StrTable.Rows.Count; i++)
                {
                    // j advances before any tag is written, so the first row uses suffix 1.
                    j++;
                    //费用名
                    strvalue = "fy" + j.ToString();
                    if (StrTable.Rows[i]["RepCostNames"].ToString() != "")
                        RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(StrTable.Rows[i]["RepCostNames"].ToString()) + "</" + strvalue + ">");
                    else
                        RowStr.Append("<" + strvalue + ">全部费用</" + strvalue + ">");

                    //摘要
                    strvalue = "zy" + j.ToString();
                    string thezymemo = "";
                    int AccountWay = 0;
                    AccountWay = AppGlobal.StrToInt(StrTable.Rows[i]["AccountWay"].ToString());
                    // The summary is the account-way label, if any, followed by PrecMemo.
                    if (AccountWay == TypeRule.TWAccountWay.PreCosts) thezymemo = thezymemo + "预交收款";
                    if (AccountWay == TypeRule.TWAccountWay.PreRefund) thezymemo = thezymemo + "预交余额退款";
                    if (StrTable.Rows[i]["PrecMemo"].ToString() != "") thezymemo = thezymemo + StrTable.Rows[i]["PrecMemo"].ToString();
                    RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(thezymemo) + "</" + strvalue + ">");

                    //金额
                    strvalue = "je" + j.ToString();
                    decimal theamount = AppGlobal.StrToDec(StrTable.Rows[i]["PrecAmount"].ToString());
                    // The sign is flipped before writing je, so the totals count refunds as
                    // positive amounts.
                    if (theamount < 0) theamount = 0 - theamount;
                    RowStr.Append("<" + strvalue + ">" + theamount + "</" + strvalue + ">");
                    ramount = ramount + theamount;
                }

                // Pads up to ten lines with empty fy, zy and je tags; with ten or more rows no
                // padding is written.
                for (int i = j + 1; i <= 10; i++)
                {
                    //费用名
                    strvalue = "fy" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                    //摘要
                    strvalue = "zy" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                    //金额
                    strvalue = "je" + i.ToString();
                    RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                }

                // Both total tags carry the same decimal text; this layout writes no digit tags.
                RowStr.Append("<dxss>" + ramount + "</dxss>");
                RowStr.Append("<xxss>" + ramount + "</xxss>");


                RowStr.Append("<skr>" + StrTable.Rows[0]["UserName"].ToString() + "</skr>");
                RowStr.Append("</ROW>");

                //保存
                TbReportPreReceipt addModel = new TbReportPreReceipt();
                addModel.CommID = AppGlobal.StrToInt(LoginCommID);
                addModel.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                addModel.UserCode = LoginUserCode;
                addModel.IsEmpty = -1;
                addModel.BillsSign = StrTable.Rows[0]["BillsSign"].ToString();
                addModel.Rowdata = RowStr.ToString();
                // No commands are built in this method, so CommandData is stored as an empty
                // string.
                addModel.CommandData = CommandStr.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref addModel);
            }
        }

        #endregion

        #region  6英寸补印预交款收款单
        /// <summary>
            /// 6英寸 创建预交款收款单导出xml数据文件
            /// </summary>
            /// <param name="LoginSQLConnStr"></param>
            /// <param name="LoginCorpRegionCode"></param>
            /// <param name="LoginCommID"></param>
            /// <param name="LoginUserName"></param>
            /// <param name="LoginUserCode"></param>
            /// <param name="strReceID"></param>
            public void CreReceiptPrePrint_CDWX6h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
            string LoginUserName, string LoginUserCode, string strReceID)
            {
                // An empty or "0" receipt ID returns before any work is done.
                if (strReceID == "" || strReceID == "0") return;

                string sqlwhere = "";
                string strvalue = "";

                int iCommID = AppGlobal.StrToInt(LoginCommID);
                long lReceID = AppGlobal.StrToLong(strReceID);

                // The filter selects this community's undeleted rows for the receipt, with
                // SourceType null or 0.
                sqlwhere += " and CommID = " + iCommID.ToString();
                sqlwhere += " and ReceID = " + lReceID.ToString();
                sqlwhere += " and IsDelete = 0 ";
                sqlwhere += " and isnull(SourceType,0) = 0 ";

                //拼接xml数据
                StringBuilder RowStr = new StringBuilder("");
                StringBuilder CommandStr = new StringBuilder("");


                TbHSPRPreCostsDetail StrModel = new TbHSPRPreCostsDetail();
                StrModel.SQLEx = sqlwhere;
                DataTable StrTable = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref StrModel);

                // j drives tag numbering and the padding start; ramount is the running total of
                // absolute amounts.
                int j = 0;
                decimal ramount = 0;
                //如果有数据
                if (StrTable.Rows.Count > 0)
                {
                    int iprintTimes = AppGlobal.StrToInt(StrTable.Rows[0]["PrintTimes"].ToString());
                    string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                    string townname = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                    RowStr.Append("<ROW>");
                    // The header mirrors the ten-line layout: a culture-formatted short date, the
                    // bill number, the customer and the room, all from the first row.
                    RowStr.Append("<skrq>" + AppGlobal.StrToDate(StrTable.Rows[0]["PrecDate"].ToString()).ToShortDateString() + "</skrq>");
                    RowStr.Append("<pjh>" + StrTable.Rows[0]["BillsSign"].ToString() + "</pjh>");
                    RowStr.Append("<yqr>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["CustName"].ToString()) + "</yqr>");
                    RowStr.Append("<dybh>" + System.Security.SecurityElement.Escape(StrTable.Rows[0]["RoomSign"].ToString()) + "</dybh>");

                    for (int i = 0; i < StrTable.Rows.Count; i++)
                    {
                        j++;
                        //费用名
                        strvalue = "fy" + j.ToString();
                        // fy uses the escaped RepCostNames or the fixed all-charges label.
                        if (StrTable.Rows[i]["RepCostNames"].ToString() != "")
                            RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(StrTable.Rows[i]["RepCostNames"].ToString())+ "</" + strvalue + ">");
                        else
                            RowStr.Append("<" + strvalue + ">全部费用</" + strvalue + ">");

                        //摘要
                        strvalue = "zy" + j.ToString();
                        string thezymemo = "";
                        int AccountWay = 0;
                        AccountWay = AppGlobal.StrToInt(StrTable.Rows[i]["AccountWay"].ToString());
                        // Only the PreCosts and PreRefund account ways add a label ahead of the
                        // memo.
                        if (AccountWay == TypeRule.TWAccountWay.PreCosts) thezymemo = thezymemo + "预交收款";
                        if (AccountWay == TypeRule.TWAccountWay.PreRefund) thezymemo = thezymemo + "预交余额退款";
                        if (StrTable.Rows[i]["PrecMemo"].ToString() != "") thezymemo = thezymemo + StrTable.Rows[i]["PrecMemo"].ToString();
                        RowStr.Append("<" + strvalue + ">" + System.Security.SecurityElement.Escape(thezymemo) + "</" + strvalue + ">");

                        //金额
                        strvalue = "je" + j.ToString();
                        decimal theamount = AppGlobal.StrToDec(StrTable.Rows[i]["PrecAmount"].ToString());
                        // The absolute value is written and summed, so a -30 row contributes 30.
                        if (theamount < 0) theamount = 0 - theamount;
                        RowStr.Append("<" + strvalue + ">" + theamount + "</" + strvalue + ">");
                        ramount = ramount + theamount;
                    }

                    // The only difference from the ten-line layout is that padding stops at six
                    // lines; with six or more rows nothing is padded.
                    for (int i = j + 1; i <= 6; i++)
                    {
                        //费用名
                        strvalue = "fy" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                        //摘要
                        strvalue = "zy" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");

                        //金额
                        strvalue = "je" + i.ToString();
                        RowStr.Append("<" + strvalue + "></" + strvalue + ">");
                    }

                    // dxss and xxss both receive the total's decimal text.
                    RowStr.Append("<dxss>" + ramount + "</dxss>");
                    RowStr.Append("<xxss>" + ramount + "</xxss>");


                    RowStr.Append("<skr>" + StrTable.Rows[0]["UserName"].ToString() + "</skr>");
                    RowStr.Append("</ROW>");

                    //保存
                    TbReportPreReceipt addModel = new TbReportPreReceipt();
                    addModel.CommID = AppGlobal.StrToInt(LoginCommID);
                    addModel.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                    addModel.UserCode = LoginUserCode;
                    addModel.IsEmpty = -1;
                    addModel.BillsSign = StrTable.Rows[0]["BillsSign"].ToString();
                    addModel.Rowdata = RowStr.ToString();
                    // CommandStr stays empty in this method, so the saved record carries no cell
                    // commands.
                    addModel.CommandData = CommandStr.ToString();
                    new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref addModel);
                }
            }

        #endregion

    }
}
