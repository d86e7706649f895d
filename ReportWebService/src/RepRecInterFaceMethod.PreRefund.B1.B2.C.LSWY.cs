/*
 * Turns refund entries of a receipt into print data for four receipt layouts. Each public method
 * takes the login context and a receipt ID and queries detail rows for that community and receipt,
 * limited to IsDelete = 0 and AccountWay = 8. If any rows come back, it builds one <ROW> XML
 * fragment of named cells and, in some layouts, a list of <COMMAND> directives, then stores both
 * with HSPR_Report_PreReceipt_Insert. The methods share no state: each creates its own TWBusinRule
 * from the connection string and returns nothing, so the inserted record is the only result. Each
 * line amount is printed as its absolute value, and these values are summed into the total.
 */
using System;
using System.Data;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod:RepRecInterFace
    {
        /// <summary>
        /// Builds the layout with a community name, a spaced date, a customer and room cell, up to
        /// five padded line slots (fyN, zyN, jeN) and two total cells. CommandData stays empty, so
        /// the stored record has no template commands.
        /// </summary>
        public void CreReceiptRefundPrePrintB1(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {

            // An empty or "0" receipt ID ends the method before any query runs, so nothing is
            // written and the caller gets no signal.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strSQLEx = "";
            string rowKey = "";

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lngReceID = AppGlobal.StrToLong(strReceID);

            // Both IDs are converted to numbers before they are concatenated, so only their
            // numeric text reaches the filter. For example, LoginCommID "101" and strReceID "5001"
            // give " and CommID = 101 and ReceID = 5001 and IsDelete = 0 and AccountWay = 8 ".
            strSQLEx += " and CommID = " + iCommID.ToString() + " and ReceID = " + lngReceID.ToString()
                    + " and IsDelete = 0 and AccountWay = 8 ";

            StringBuilder RowData = new StringBuilder("");
            StringBuilder CommandData = new StringBuilder("");

            TbHSPRPreCostsDetail tb = new TbHSPRPreCostsDetail();
            tb.SQLEx = strSQLEx;
            BusinessRule.TWBusinRule busin = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            // Header cells such as date, customer, room, bills sign and user come from row 0 only,
            // while the loop below adds one slot for each row.
            DataTable tables = busin.HSPR_PreCostsDetail_Base_Filter(ref tb);
            if (tables.Rows.Count > 0)
            {
                int iIndex = 0;
                decimal total;
                total = 0;

                int Times = AppGlobal.StrToInt(tables.Rows[0]["PrintTimes"].ToString());

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                RowData.Append("<ROW>");
                RowData.Append("<xmmc>" + System.Security.SecurityElement.Escape(CommName) + "</xmmc>");
                // The date column is parsed three times, and the parts are joined with ideographic
                // spaces (U+3000). Month and day are plain integers, so March prints as "3", not
                // "03".
                RowData.Append("<nyr>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Year + "　　"
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Month + "　　"
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Day
                    + "　　　　　　</nyr>");

                RowData.Append("<yqr> " + System.Security.SecurityElement.Escape(tables.Rows[0]["CustName"].ToString()) + " " + System.Security.SecurityElement.Escape(tables.Rows[0]["RoomSign"].ToString()) + "</yqr>");

                // iIndex is the 1-based slot number, so the k-th row writes fy(k+1), zy(k+1) and
                // je(k+1).
                for (int k = 0; k < tables.Rows.Count; k++)
                {
                    iIndex++;

                    // A row with no cost names gets the fixed fallback label in its fy cell, so
                    // the cell is never left blank for a real row.
                    rowKey = "fy" + iIndex.ToString();
                    //费用
                    if (tables.Rows[k]["RepCostNames"].ToString() != "")
                    {
                        RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(tables.Rows[k]["RepCostNames"].ToString()) + "</" + rowKey + ">");
                    }
                    else
                    {
                        RowData.Append("<" + rowKey + ">全部费用</" + rowKey + ">");
                    }

                    rowKey = "zy" + iIndex.ToString();
                    string strMemo = "";
                    int iWay = 0;
                    iWay = AppGlobal.StrToInt(tables.Rows[k]["AccountWay"].ToString());
                    // The zy cell carries only PrecMemo. It is empty when there is no memo, and it
                    // is XML-escaped like the other free-text cells.
                    if (tables.Rows[k]["PrecMemo"].ToString() != "")
                    {
                        strMemo = tables.Rows[k]["PrecMemo"].ToString();
                    }


                    RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + rowKey + ">");

                    rowKey = "je" + iIndex.ToString();
                    Decimal amount;
                    amount = AppGlobal.StrToDec(tables.Rows[k]["PrecAmount"].ToString());

                    // Refund amounts can be stored as negatives, so the sign is flipped. For
                    // example, -120.50 prints as 120.50, and 120.50 is added to total.
                    if (amount < 0)
                    {
                        amount = 0 - amount;
                    }

                    RowData.Append("<" + rowKey + ">" + amount + "</" + rowKey + ">");

                    total += amount;
                }

                // Pads the slots after the last filled one up to slot 5 with empty tags. With two
                // rows, slots 3 to 5 are emitted empty. With six or more rows this loop does not
                // run, and every row still has its own slot.
                for (int i = (iIndex + 1); i <= 5; i++)
                {
                    rowKey = "fy" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "zy" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "je" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                }

                // dxss and xxss both get the same plain numeric text of total. Nothing here
                // converts it to any other form.
                RowData.Append("<dxss>" + total + "</dxss>");
                RowData.Append("<xxss>" + total + "</xxss>");
                // The receiver name is pushed right inside the skr cell by a fixed run of spaces
                // placed before it.
                RowData.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000 " + tables.Rows[0]["UserName"].ToString() + "</skr>");
                RowData.Append("</ROW>");

                // The stored record carries the community, today's date as yyyy-MM-dd, the user
                // code, IsEmpty -1, the bills sign from row 0 and the two built strings.
                TbReportPreReceipt body = new TbReportPreReceipt();

                body.CommID = AppGlobal.StrToInt(LoginCommID);
                body.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                body.UserCode = LoginUserCode;
                body.IsEmpty = -1;
                body.BillsSign = tables.Rows[0]["BillsSign"].ToString();

                body.Rowdata = RowData.ToString();
                body.CommandData = CommandData.ToString();
                busin.HSPR_Report_PreReceipt_Insert(ref body);

            }
        }
        /// <summary>
        /// Builds the layout in which every detail row gets its own room, cost, period, receipt
        /// date, received amount, bill number, refund amount and refund memo cells. After the rows
        /// come totals, identity fields, a print-count notice and a fixed set of AddNotPrintCell
        /// commands. Unlike B1, no empty slots are padded.
        /// </summary>
        public void CreReceiptRefundPrePrintB2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {

            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strSQLEx = "";
            string rowKey = "";

            StringBuilder RowData = new StringBuilder("");
            StringBuilder CommandData = new StringBuilder("");

            Int64 lngReceID = AppGlobal.StrToLong(strReceID);

            // Uses the same filter as the other layouts, built from the numeric forms of the
            // community and receipt IDs.
            strSQLEx += " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + lngReceID
                    + " and IsDelete = 0 and AccountWay = 8";

            TbHSPRPreCostsDetail tb = new TbHSPRPreCostsDetail();
            tb.SQLEx = strSQLEx;
            BusinessRule.TWBusinRule busin = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            DataTable tables = busin.HSPR_PreCostsDetail_Base_Filter(ref tb);
            if (tables.Rows.Count > 0)
            {
                int iIndex = 0;
                int Times = AppGlobal.StrToInt(tables.Rows[0]["PrintTimes"].ToString());

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                string strSubMemo = "";
                string RefundUser = "";

                // A second query looks for an audited, non-deleted refund audit record. It must
                // have row 0's PrecID and a SubAmount equal to row 0's RefundPrecAmount. Only the
                // first match is read. With no match, the refund memo and the approver stay empty.
                string sqlEx_max = " and PrecID = " + tables.Rows[0]["PrecID"].ToString()
                    + " and IsAudit = 1 and IsDelete = 0 and SubAmount = " + tables.Rows[0]["RefundPrecAmount"].ToString() + " ";
                TbHSPRPrecRefundAudit tb_max = new TbHSPRPrecRefundAudit();
                tb_max.SQLEx = sqlEx_max;
                DataTable tbs_max = busin.HSPR_PrecRefundAudit_Filter(ref tb_max);
                if (tbs_max.Rows.Count > 0)
                {
                    DataRow r = tbs_max.Rows[0];
                    strSubMemo = r["SubMemo"].ToString();
                    RefundUser = r["AuditUserName"].ToString();
                }

                RowData.Append("<ROW>");
                RowData.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "</xqmc>");
                RowData.Append("<yqr>" + System.Security.SecurityElement.Escape(tables.Rows[0]["CustName"].ToString()) + "</yqr>");
       
                RowData.Append("<nyr>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Year + "   "
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Month + "   "
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Day + "</nyr>");
                RowData.Append("<fph>" + tables.Rows[0]["BillsSign"].ToString() + "</fph>");


                decimal total = 0;

                for (int k = 0; k < tables.Rows.Count; k++)
                {
                    iIndex++;
                    // Both period dates start empty, so a missing start or end date prints as
                    // nothing and is not parsed.
                    String FeesStateDate = "";
                    String FeesEndDate = "";

                    //对应编号
                    rowKey = "dybh" + iIndex.ToString();
                    RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(tables.Rows[k]["RoomSign"].ToString()) + "</" + rowKey + ">");

                    //费用
                    rowKey = "fymc" + iIndex.ToString();
                    if (tables.Rows[k]["RepCostNames"].ToString() != "")
                    {
                        RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(tables.Rows[k]["RepCostNames"].ToString()) + "</" + rowKey + ">");
                    }
                    else
                    {
                        RowData.Append("<" + rowKey + ">全部费用</" + rowKey + ">");
                    }


                    if (tables.Rows[k]["FeesStateDate"].ToString() != "")
                    {
                        FeesStateDate = AppGlobal.StrToDate(tables.Rows[k]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (tables.Rows[k]["FeesEndDate"].ToString() != "")
                    {
                        FeesEndDate = AppGlobal.StrToDate(tables.Rows[k]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    }

                    rowKey = "fyqj" + iIndex.ToString();
                    // The period cell joins the start and end dates with a newline. If both dates
                    // are missing, the cell holds only "\n".
                    RowData.Append("<" + rowKey + ">" + FeesStateDate + "\n" + FeesEndDate + "</" + rowKey + ">");

                    // 收款时间
                    rowKey = "sksj" + iIndex.ToString();
                    RowData.Append("<" + rowKey + ">" + AppGlobal.StrToDate(tables.Rows[k]["PrecDate"].ToString()).ToString("yyyy-MM-dd") + "</" + rowKey + ">");


                    // 收款金额
                    rowKey = "skje" + iIndex.ToString();
                    // skje prints the raw RefundPrecAmount text, while tkje below prints the
                    // absolute value of PrecAmount. Only tkje feeds the total.
                    RowData.Append("<" + rowKey + ">" + tables.Rows[k]["RefundPrecAmount"].ToString() + "</" + rowKey + ">");
                    // 收款票据号
                    rowKey = "skph" + iIndex.ToString();
                    RowData.Append("<" + rowKey + ">" + tables.Rows[k]["BillsSign"].ToString() + "</" + rowKey + ">");
                    
                    int iWay = 0;
                    iWay = AppGlobal.StrToInt(tables.Rows[k]["AccountWay"].ToString());
                    

                    rowKey = "tkje" + iIndex.ToString();
                    Decimal amount;
                    amount = AppGlobal.StrToDec(tables.Rows[k]["PrecAmount"].ToString());

                    if (amount < 0)
                    {
                        amount = 0 - amount;
                    }

                    RowData.Append("<" + rowKey + ">" + amount + "</" + rowKey + ">");

                    total += amount;

                    // 退款备注
                    rowKey = "tkbz" + iIndex.ToString();
                    // strSubMemo is fetched once from row 0's audit match, so every row's tkbz
                    // cell repeats the same memo.
                    RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(strSubMemo) + "</" + rowKey + ">");
                }

                // 已退金额
                RowData.Append("<ytdx>" + total.ToString() + "</ytdx>");
                RowData.Append("<ytxx>" + total.ToString() + "</ytxx>");

                //实退金额
                RowData.Append("<stdx>" + total.ToString() + "</stdx>");
                RowData.Append("<stxx>" + total.ToString() + "</stxx>");

                // 证件名称
                RowData.Append("<zjmc>身份证</zjmc>");
                // 证件号码
                RowData.Append("<zjhm>" + tables.Rows[0]["DrawIdentityCard"].ToString() + "</zjhm>");
                // 备注
                RowData.Append("<bz>" + System.Security.SecurityElement.Escape(tables.Rows[0]["PrecMemo"].ToString().Trim().Replace("&nbsp;", "")) + "</bz>");
                // 经办人
                RowData.Append("<jbr>" + tables.Rows[0]["UserName"].ToString() + "</jbr>");

                // 审批人
                RowData.Append("<shr>" + RefundUser + "</shr>");

                // strTip depends on the print count. If Times is above 1, it gets a reprint notice
                // with the count, the login user name and the current time. If the PrintTimes text
                // is exactly "1", it is replaced with the refund time. For example, "3" gives the
                // reprint notice, "1" gives the time line and "0" leaves it empty.
                string strTip = "";
                RowData.Append("<skr>" + tables.Rows[0]["UserName"].ToString() + "</skr>");



                if (Times > 1)
                {
                    strTip = strTip + " 第" + Times + "次打印，请避免重复做帐。补打人：" + LoginUserName + "　" + System.DateTime.Now.ToString();
                }

                // This check compares raw text rather than the parsed Times, so only the exact
                // string "1" selects the refund-time line.
                if (tables.Rows[0]["PrintTimes"].ToString() == "1")
                {
                    strTip = "退款时间:" + tables.Rows[0]["PrecDate"].ToString();
                }

                RowData.Append("<cs>" + strTip + "</cs>");

                RowData.Append("</ROW>");

                // Each command names a row expression and a column. The row adds 18 times the
                // $RowNum$ placeholder, which is left as literal text here, so the same cell
                // positions repeat every 18 rows.
                CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 3+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),5</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),11</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),12</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),3</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),5</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),7</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),8</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),9</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),10</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),11</COMMAND>");


                CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),4</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),10</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),4</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),10</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$)),2</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),9</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),5</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),8</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),10</COMMAND>");

                // The stored record is filled the same way as in B1, but CommandData now holds the
                // AddNotPrintCell list.
                TbReportPreReceipt body = new TbReportPreReceipt();

                body.CommID = AppGlobal.StrToInt(LoginCommID);
                body.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                body.UserCode = LoginUserCode;
                body.IsEmpty = -1;

                body.CommandData = CommandData.ToString();
                body.BillsSign = tables.Rows[0]["BillsSign"].ToString();
                body.Rowdata = RowData.ToString();
                busin.HSPR_Report_PreReceipt_Insert(ref body);
            }
        }
        /// <summary>
        /// Builds the layout with a date, customer and room header and up to eight line slots. Each
        /// slot has a cost cell, the memo in a rate cell, empty sy, by and sl cells and an amount.
        /// Fixed AddNotPrintCell commands on a 21-row stride follow, plus one MergeCells command
        /// for each detail row.
        /// </summary>
        public void CreReceiptRefundPrePrintC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {

            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strSQLEx = "";
            string rowKey = "";

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 lngReceID = AppGlobal.StrToLong(strReceID);

            strSQLEx += " and CommID = " + iCommID.ToString() + " and ReceID = " + lngReceID.ToString()
                    + " and IsDelete = 0 and AccountWay = 8 ";

            StringBuilder RowData = new StringBuilder("");
            StringBuilder CommandData = new StringBuilder("");

            TbHSPRPreCostsDetail tb = new TbHSPRPreCostsDetail();
            tb.SQLEx = strSQLEx;
            BusinessRule.TWBusinRule busin = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            DataTable tables = busin.HSPR_PreCostsDetail_Base_Filter(ref tb);
            if (tables.Rows.Count > 0)
            {
                int iIndex = 0;
                decimal total;
                total = 0;

                int Times = AppGlobal.StrToInt(tables.Rows[0]["PrintTimes"].ToString());

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                RowData.Append("<ROW>");
                // Date parts are separated by one ideographic space plus ordinary spaces, and
                // month and day have no leading zeros.
                RowData.Append("<nyr>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Year + "\u3000     "
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Month + "\u3000     "
                    + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Day
                    + "</nyr>");

                RowData.Append("<yqr>" + System.Security.SecurityElement.Escape(tables.Rows[0]["CustName"].ToString()) + "</yqr>");
                RowData.Append("<dybh>" + System.Security.SecurityElement.Escape(tables.Rows[0]["RoomSign"].ToString()) + "</dybh>");

                for (int k = 0; k < tables.Rows.Count; k++)
                {
                    iIndex++;

                    rowKey = "fy" + iIndex.ToString();
                    //费用
                    if (tables.Rows[k]["RepCostNames"].ToString() != "")
                    {
                        RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(tables.Rows[k]["RepCostNames"].ToString()) + "</" + rowKey + ">");
                    }
                    else
                    {
                        RowData.Append("<" + rowKey + ">全部费用</" + rowKey + ">");
                    }

                    // PrecMemo goes into the rate cell below. An empty memo gives an empty but
                    // present rate tag.
                    string strMemo = "";
                    int iWay = 0;
                    iWay = AppGlobal.StrToInt(tables.Rows[k]["AccountWay"].ToString());
                    if (tables.Rows[k]["PrecMemo"].ToString() != "")
                    {
                        strMemo = tables.Rows[k]["PrecMemo"].ToString();
                    }

                    rowKey = "rate" + iIndex.ToString();
                    RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + rowKey + ">");

                    // sy, by and sl are always emitted empty for filled rows, so these cells exist
                    // for each slot.
                    rowKey = "sy" + iIndex.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "by" + iIndex.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "sl" + iIndex.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");


                    rowKey = "je" + iIndex.ToString();
                    Decimal amount;
                    amount = AppGlobal.StrToDec(tables.Rows[k]["PrecAmount"].ToString());

                    if (amount < 0)
                    {
                        amount = 0 - amount;
                    }

                    RowData.Append("<" + rowKey + ">" + amount + "</" + rowKey + ">");

                    total += amount;
                }

                // Unused slots up to 8 get empty fymc, rate, sy, by, sl, je, qzsj and bz tags.
                // With more than eight rows this loop does not run.
                for (int i = (iIndex + 1); i <= 8; i++)
                {
                    rowKey = "fymc" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "rate" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "sy" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "by" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "sl" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "je" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "qzsj" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "bz" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                }

                RowData.Append("<dxss>" + total + "</dxss>");
                RowData.Append("<xxss>" + total + "</xxss>");
                RowData.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 " + tables.Rows[0]["UserName"].ToString() + "</skr>");
                RowData.Append("</ROW>");

                // The same row-plus-$RowNum$ scheme as in B2 is used, but with a stride of 21
                // rows.
                CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>");

                CommandData.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>");
                CommandData.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>");


                // One merge is added for each detail row, over columns 4 to 7 on row 10 + i. Three
                // rows give merges on rows 10, 11 and 12. These row numbers are absolute, with no
                // $RowNum$ term.
                int iCell = 10;
                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    iCell = 10 + i;
                    CommandData.Append("<COMMAND>MergeCells " + iCell + ",4," + iCell + ",7</COMMAND>");
                }

                TbReportPreReceipt body = new TbReportPreReceipt();

                body.CommID = AppGlobal.StrToInt(LoginCommID);
                body.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                body.UserCode = LoginUserCode;
                body.IsEmpty = -1;
                body.BillsSign = tables.Rows[0]["BillsSign"].ToString();

                body.Rowdata = RowData.ToString();
                body.CommandData = CommandData.ToString();
                busin.HSPR_Report_PreReceipt_Insert(ref body);
            }
        }
        /// <summary>
        /// Builds the layout with year, month and day in separate cells and the room in parentheses
        /// after the customer name. Every line amount and the grand total are split into
        /// single-digit cells, and one InsertCellImage command is added.
        /// </summary>
        public void CreReceiptRefundPrePrint_LSWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {

            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strSQLEx = "";
            string rowKey = "";

            // Both arrays are ordered from the lowest digit position upward. Index 0 receives the
            // rightmost digit and index 7 the eighth digit from the right.
            string[] zong = { "f", "j", "y", "s", "b", "q", "w", "sw" };
            string[] xinzong = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };

            Int64 lngReceID = AppGlobal.StrToLong(strReceID);

            // Uses the same four conditions as the other layouts, in a different order.
            strSQLEx += " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + lngReceID
                 + " and AccountWay = 8 and IsDelete = 0 ";

            StringBuilder RowData = new StringBuilder("");
            StringBuilder CommandData = new StringBuilder("");

            TbHSPRPreCostsDetail tb = new TbHSPRPreCostsDetail();
            tb.SQLEx = strSQLEx;
            BusinessRule.TWBusinRule busin = new BusinessRule.TWBusinRule(LoginSQLConnStr);

            DataTable tables = busin.HSPR_PreCostsDetail_Base_Filter(ref tb);
            if (tables.Rows.Count > 0)
            {
                int iIndex = 0;
                decimal total;
                total = 0;

                int Times = AppGlobal.StrToInt(tables.Rows[0]["PrintTimes"].ToString());

                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                RowData.Append("<ROW>");
                RowData.Append("<year>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                RowData.Append("<month>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                RowData.Append("<day>" + AppGlobal.StrToDate(tables.Rows[0]["PrecDate"].ToString()).Day + "</day>");

                // The customer and room share one yqr cell, written as name(room), with each part
                // escaped on its own.
                RowData.Append("<yqr>" + System.Security.SecurityElement.Escape(tables.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(tables.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                RowData.Append("<pjh>" + tables.Rows[0]["BillsSign"].ToString() + "</pjh>");

                for (int k = 0; k < tables.Rows.Count; k++)
                {
                    iIndex++;

                    rowKey = "zy" + iIndex.ToString();
                    //费用
                    string strMemo = "";
                    // The zy text starts as the cost names or the fallback label. A non-empty
                    // PrecMemo then replaces it, so the memo takes precedence over the cost names.
                    if (tables.Rows[k]["RepCostNames"].ToString() != "")
                    {
                        strMemo = tables.Rows[k]["RepCostNames"].ToString();
                    }
                    else
                    {
                        strMemo = "全部费用";
                    }

                    int iWay = 0;
                    iWay = AppGlobal.StrToInt(tables.Rows[k]["AccountWay"].ToString());
                    if (tables.Rows[k]["PrecMemo"].ToString() != "")
                    {
                        strMemo = tables.Rows[k]["PrecMemo"].ToString();
                    }

                    RowData.Append("<" + rowKey + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + rowKey + ">");

                    Decimal amount;
                    amount = AppGlobal.StrToDec(tables.Rows[k]["PrecAmount"].ToString());

                    if (amount < 0)
                    {
                        amount = 0 - amount;
                    }

                    // Each digit of the absolute amount is taken after the decimal point is
                    // removed. The digits are then placed right to left into the zong cells f, j,
                    // y, s, b, q, w, sw. For example, 1234.50 becomes "123450", and its last digit
                    // "0" goes to f, "5" to j and "4" to y. This assumes the amount text always
                    // carries exactly two decimals. Only eight cells exist, so digits past the
                    // eighth get no cell.
                    char[] amountDigits = (amount.ToString().Replace(".", "")).ToCharArray();

                    // Cells above the number's length are not emitted for filled rows. For
                    // 1234.50, i runs from 5 down to 0 and fills f, j, y, s, b and q, while w and
                    // sw get no tag.
                    for (int i = amountDigits.Length - 1; i >= 0 && (amountDigits.Length) - 1 - i < zong.Length; i--)
                    {
                        rowKey = zong[(amountDigits.Length) - 1 - i] + iIndex.ToString();

                        RowData.Append("<" + rowKey + ">" + amountDigits[i].ToString() + "</" + rowKey + ">");
                    }

                    total += amount;
                }

                // Unused slots up to 5 get an empty zy tag and empty tags for all eight digit
                // cells, so these slots have every cell even though filled rows may lack the high
                // ones.
                for (int i = (iIndex + 1); i <= 5; i++)
                {
                    rowKey = "zy" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "sw" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "w" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "q" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "b" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "s" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                    rowKey = "y" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "j" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");

                    rowKey = "f" + i.ToString();
                    RowData.Append("<" + rowKey + "></" + rowKey + ">");
                }

                // The grand total is split into digits the same way as each line amount and placed
                // into the xx-prefixed cells of xinzong. Only eight digit cells exist, so digits
                // past the eighth get no cell; dxss still carries the full total.
                string bigmoney = total.ToString().Replace(".", "");
                char[] totalDigits = bigmoney.ToCharArray();

                // dxss keeps the full undivided total text beside the digit cells.
                RowData.Append("<dxss>" + total + "</dxss>");

                // For a total of 250.00 the digits are "25000", so xxf, xxj and xxy get 0, xxs
                // gets 5 and xxb gets 2. xxq, xxw and xxsw are omitted.
                for (int i = (totalDigits.Length - 1); i >= 0 && (totalDigits.Length) - 1 - i < xinzong.Length; i--)
                {

                    RowData.Append("<" + xinzong[(totalDigits.Length) - 1 - i] + ">" + totalDigits[i].ToString() + "</" + xinzong[(totalDigits.Length) - 1 - i] + ">");
                }
                RowData.Append("<skr>" + tables.Rows[0]["UserName"].ToString() + "</skr>");
                RowData.Append("</ROW>");

                // The single command inserts the image at column 2, on row 2 plus 12 times the
                // $RowNum$ placeholder, with a trailing numeric argument passed through as
                // written.
                CommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO2.jpg\",402</COMMAND>");

                TbReportPreReceipt body = new TbReportPreReceipt();

                body.CommID = AppGlobal.StrToInt(LoginCommID);
                body.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                body.UserCode = LoginUserCode;
                body.IsEmpty = -1;
                body.BillsSign = tables.Rows[0]["BillsSign"].ToString();

                body.Rowdata = RowData.ToString();
                body.CommandData = CommandData.ToString();

                // The record is stored just as in the other layouts, with the image command as its
                // only CommandData.
                busin.HSPR_Report_PreReceipt_Insert(ref body);
            }
        }
    }
}
