/*
 * Builds printable refund-receipt records and saves each one through Report_Receipt_Base_Insert,
 * using three variants of one pipeline. Each method filters the refund-receipt rows for one CommID
 * and ReceID and writes a single <ROW> XML fragment: header fields from the first row, eight
 * numbered tags per refund line padded to at least six slots, totals, ID and signer fields, and a
 * print-count note. It then stores that fragment with the CustID, RoomID and bill number from the
 * first row. The B method sums RefundAllAmount over the rows, while both All methods first call
 * HSPR_RefundFees_UpdateTimes, read totals from row 0's RefundAmount and set IsEmpty to -1.
 * Nothing is returned, and nothing is stored when the filter finds no rows.
 */
using System;
using System.Text;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the B-layout receipt from string inputs and makes no print-count update call
        /// before reading. It parses LoginCommID and strReceID itself, and LoginUserName appears
        /// only in the reprint note. Its totals are summed across all rows, so they agree with the
        /// per-line tkje values it writes.
        /// </summary>
        public void CreRefundReceiptPrintB(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string LoginUserName, string strReceID, string strRepType, string strReceiptType)
        {
            // The community ID is parsed once here and also parsed again inline for the name
            // lookup and the stored record, so all three use the same StrToInt result for the same
            // text.
            int intCommID = AppGlobal.StrToInt(LoginCommID);

            long lngReceID = AppGlobal.StrToLong(strReceID);
            // The IDs are formatted from parsed numbers, so the fragment holds only the fixed text
            // and decimal digits. For example, CommID "12" and ReceID "345" give " and CommID = 12
            // and ReceID = 345 ". It starts with " and " and reaches the filter through SQLEx.
            string strSQLEX = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + " ";

            // sbReport collects the XML stored as Rowdata, and sbShowRowData collects the COMMAND
            // list stored as CommandData. Both start empty and are read only when the record is
            // built at the end.
            System.Text.StringBuilder sbReport = new StringBuilder("");
            System.Text.StringBuilder sbShowRowData = new StringBuilder("");

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            // Running total of RefundAllAmount over every returned row. It is filled inside the
            // row loop and written into all four total tags after it.
            decimal decAllRefundAmount = 0;

            DBComTables.Charges.TbHSPRRefundFeesReceipts objReceipts = new DBComTables.Charges.TbHSPRRefundFeesReceipts();
            objReceipts.SQLEx = strSQLEX;

            // A new TWBusinRule is built per call from the connection string. When the result is
            // empty, the whole block is skipped: no XML is built and no receipt record is
            // inserted.
            DataTable dtReceipt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFeesReceipts_Filter(ref objReceipts);
            if (dtReceipt.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtReceipt.Rows[0]["PrintTime"].ToString());

                // The header tags come only from row 0: community name, customer name, refund date
                // reformatted to yyyy-MM-dd, and refund bill number. The names pass through
                // SecurityElement.Escape so characters such as & and < become entities inside the
                // XML.
                sbReport.Append("<ROW>");
                sbReport.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                sbReport.Append("<yqr>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["CustName"].ToString()) + "</yqr>");
                sbReport.Append("<nyr>" + AppGlobal.StrToDate(dtReceipt.Rows[0]["RefundDate"].ToString()).ToString("yyyy-MM-dd") + "</nyr>");
                sbReport.Append("<fph>" + dtReceipt.Rows[0]["RefundBillSnum"].ToString() + "</fph>");

                int intCount = 0;
                string strTagName = "";
                string strFeesState = "";
                string strFeesEnd = "";

                // Row i writes eight tags suffixed with intCount, which equals i + 1, so the first
                // row fills dybh1 through tkbz1 and the third fills dybh3 through tkbz3. Nothing
                // caps the loop, so a seventh row writes dybh7 and onward.
                for (int i = 0; i < dtReceipt.Rows.Count; i++)
                {
                    //退款金额合计
                    decAllRefundAmount += AppGlobal.StrToDec(dtReceipt.Rows[i]["RefundAllAmount"].ToString());
                    // Reset on every row so that an empty date column here cannot carry over the
                    // previous row's formatted date.
                    strFeesState = "";
                    strFeesEnd = "";

                    intCount++;

                    strTagName = "dybh" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RoomSign"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fymc" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["CostName"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fyqj" + intCount.ToString();

                    // Each date is parsed only when its text is non-empty. The period tag joins
                    // start and end with a newline, so a missing start leaves a newline followed
                    // by the end date, and missing both leaves just the newline.
                    if (dtReceipt.Rows[i]["FeesStateDate"].ToString() != "")
                    {
                        strFeesState = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (dtReceipt.Rows[i]["FeesEndDate"].ToString() != "")
                    {
                        strFeesEnd = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    }

                    sbReport.Append("<" + strTagName + ">" + strFeesState + "\n" + strFeesEnd + "</" + strTagName + ">");

                    strTagName = "sksj" + intCount.ToString();
                    // The charge date is parsed and reformatted to yyyy-MM-dd on every row, the
                    // same pattern the header uses for RefundDate.
                    sbReport.Append("<" + strTagName + ">" + AppGlobal.StrToDate(dtReceipt.Rows[i]["ChargeDate"].ToString()).ToString("yyyy-MM-dd") + "</" + strTagName + ">");

                    strTagName = "skje" + intCount.ToString();
                    // Amounts and bill signs are written as the column's own text, with no number
                    // formatting applied here.
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["ChargeAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "skph" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["BillsSign"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkje" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["RefundAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkbz" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RefundMemo"].ToString()) + "</" + strTagName + ">");
                }

                // Pads the fragment to six line slots. With 2 rows, intCount is 2 and j runs from
                // 3 to 6, writing four sets of eight empty tags, so every tag from dybh1 to tkbz6
                // exists. With six or more rows the guard skips padding.
                if (dtReceipt.Rows.Count < 6)
                {
                    for (int j = intCount + 1; j <= 6; j++)
                    {
                        strTagName = "dybh" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fymc" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fyqj" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "sksj" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skje" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skph" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkje" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkbz" + j.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");
                    }
                }

                // The same summed value goes into all four total tags. For example, rows with
                // RefundAllAmount 100.00 and 50.50 put 150.50 in each. The text is the decimal's
                // own ToString output.
                sbReport.Append("<ytdx>" + decAllRefundAmount.ToString() + "</ytdx>");
                sbReport.Append("<ytxx>" + decAllRefundAmount.ToString() + "</ytxx>");
                sbReport.Append("<stdx>" + decAllRefundAmount.ToString() + "</stdx>");
                sbReport.Append("<stxx>" + decAllRefundAmount.ToString() + "</stxx>");

                // The certificate-name tag always holds the same fixed text, whatever PaperCode
                // contains.
                sbReport.Append("<zjmc>身份证</zjmc>");
                sbReport.Append("<zjhm>" + dtReceipt.Rows[0]["PaperCode"].ToString() + "</zjhm>");
                // Free-text fields are trimmed and have literal &nbsp; entities removed. This is
                // so entity text stored from web forms does not print.
                sbReport.Append("<bz>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["Memo"].ToString().Trim().Replace("&nbsp;", "")) + "</bz>");
                // Signer names get the same Trim and &nbsp; removal as the memo above.
                sbReport.Append("<shr>" + dtReceipt.Rows[0]["AuditUserName"].ToString().Trim().Replace("&nbsp;", "") + "</shr>");
                sbReport.Append("<jbr>" + dtReceipt.Rows[0]["UserName"].ToString().Trim().Replace("&nbsp;", "") + "</jbr>");
                // The <cs> note starts from the refund date text exactly as stored, not
                // reformatted to yyyy-MM-dd like the nyr tag.
                string strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                // The test compares raw text, so only "1" gives the short form. Any other value,
                // for example "3", adds 第3次打印 and the rest of the notice, plus the reprinting user
                // and the current time. Convert.ToInt32 throws FormatException on non-integer
                // text, so that branch needs a numeric PrintTime.
                if (dtReceipt.Rows[0]["PrintTime"].ToString() == "1")
                {
                    strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                }
                else
                {
                    int printCount = System.Convert.ToInt32(dtReceipt.Rows[0]["PrintTime"].ToString());
                    strPrintTime = strPrintTime + " 第" + printCount.ToString() + "次打印，请避免重复做帐。";
                    // The separator before the timestamp is a full-width space, and
                    // DateTime.Now.ToString uses the current culture's date format.
                    strPrintTime = strPrintTime + "补打人：" + LoginUserName + "　" + System.DateTime.Now.ToString();
                }
                sbReport.Append("<cs>" + strPrintTime + "</cs>");
                sbReport.Append("</ROW>");

                // Each COMMAND gives a row expression and a column number. $RowNum$ is stored
                // unreplaced, and the factor 18 puts each record's cells 18 rows below the
                // previous record's. For example, the community cell is row 2 when $RowNum$ is 0
                // and row 20 when it is 1.
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 2+(18* $RowNum$)),2</COMMAND>"); //小区名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 3+(18* $RowNum$)),2</COMMAND>"); //业主
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),2</COMMAND>"); //年月日
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),5</COMMAND>"); //发票号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),11</COMMAND>");//自动编号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),12</COMMAND>");//发票数量

                //栏目
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),2</COMMAND>"); //单号
                // The column-title cells all sit on row 5. No command in this list addresses rows
                // 6 to 11, where the line tags fall.
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),3</COMMAND>"); //费用名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),5</COMMAND>"); //费用期间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),7</COMMAND>"); //收款日期
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),8</COMMAND>"); //收款金额
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),9</COMMAND>"); //收款票号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),10</COMMAND>");//退款金额
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),11</COMMAND>");//退款备注

                // Rows 12 and 13 pair the two total rows with the certificate cells in column 4,
                // matching the order the total and zj tags are appended.
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),2</COMMAND>"); //应退金额大写
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),4</COMMAND>"); //证件名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),10</COMMAND>");//应退金额小写

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),2</COMMAND>"); //实退金额大写
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),4</COMMAND>");  //证件号码
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),10</COMMAND>"); //实退金额小写

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$)),2</COMMAND>");   //备注

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),2</COMMAND>");   //核批人
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),9</COMMAND>");   //经手人

                // Footer row 17 ends the list. Row 16 gets no command.
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),2</COMMAND>");  //打印时间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),5</COMMAND>");  //退款时间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),8</COMMAND>");  //确认人
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),10</COMMAND>"); //打印次数

                // The record metadata comes from row 0. PrintDate is the raw RefundDate text, and
                // CustID and RoomID are parsed with StrToLong. RepID is 0 and PrintTimes is 1 on
                // every insert here, whatever the PrintTime column says.
                DBComTables.Charges.TbReportReceipt objReporReceipt = new DBComTables.Charges.TbReportReceipt();
                objReporReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                objReporReceipt.RepID = 0;
                objReporReceipt.PrintDate = dtReceipt.Rows[0]["RefundDate"].ToString();
                objReporReceipt.CustID = AppGlobal.StrToLong(dtReceipt.Rows[0]["CustID"].ToString());
                objReporReceipt.RoomID = AppGlobal.StrToLong(dtReceipt.Rows[0]["RoomID"].ToString());
                objReporReceipt.PrintTimes = 1;
                objReporReceipt.UserCode = LoginUserCode;
                objReporReceipt.BillsSign = dtReceipt.Rows[0]["RefundBillSnum"].ToString();
                // Rowdata and CommandData take the finished builders, so every Append must happen
                // before this point.
                objReporReceipt.Rowdata = sbReport.ToString();
                // This method leaves IsEmpty unset, whereas both All methods set it to -1.
                objReporReceipt.CommandData = sbShowRowData.ToString();
                // The record goes by ref, but nothing reads it after the insert returns.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref objReporReceipt);
            }
        }

        /// <summary>
        /// 生成退款A打印（全部）
        /// </summary>
        public void CreRefundReceiptPrintAAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Takes ReceID as a long and CorpName from the caller. Its first database step calls
            // HSPR_RefundFees_UpdateTimes with ReceID and LoginUserCode before anything is read.
            // The community name is still looked up from LoginCommID.
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            // Same filter text as the B method. ReceID is already a long, so it is formatted
            // directly.
            string strSQLEX = " and CommID = " + intCommID.ToString() + " and ReceID = " + ReceID.ToString() + " ";

            System.Text.StringBuilder sbReport = new StringBuilder("");
            System.Text.StringBuilder sbShowRowData = new StringBuilder("");

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpName = CorpName;

            //补打次数           
            new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFees_UpdateTimes(ReceID, LoginUserCode);

            // This filter runs after the update call above, so the PrintTime it returns is read
            // after that update. Calling the method twice for one ReceID runs the update twice.
            DBComTables.Charges.TbHSPRRefundFeesReceipts objReceipts = new DBComTables.Charges.TbHSPRRefundFeesReceipts();
            objReceipts.SQLEx = strSQLEX;

            DataTable dtReceipt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFeesReceipts_Filter(ref objReceipts);

            //打印凭证       
            if (dtReceipt.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtReceipt.Rows[0]["PrintTime"].ToString());

                sbReport.Append("<ROW>");
                // gsmc carries the caller's CorpName exactly as passed. Of the three methods, only
                // this one writes the tag.
                sbReport.Append("<gsmc>" + strCorpName + "</gsmc>");
                sbReport.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                sbReport.Append("<yqr>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["CustName"].ToString()) + "</yqr>");
                sbReport.Append("<nyr>" + AppGlobal.StrToDate(dtReceipt.Rows[0]["RefundDate"].ToString()).ToString("yyyy-MM-dd") + "</nyr>");
                sbReport.Append("<fph>" + dtReceipt.Rows[0]["RefundBillSnum"].ToString() + "</fph>");

                int intCount = 0;
                string strTagName = "";
                string strFeesState = "";
                string strFeesEnd = "";

                // Same eight-tags-per-row layout as the B method, but no amounts are summed. The
                // totals come from one column later.
                for (int i = 0; i < dtReceipt.Rows.Count; i++)
                {
                    strFeesState = "";
                    strFeesEnd = "";
                    intCount++;

                    strTagName = "dybh" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RoomSign"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fymc" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["CostName"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fyqj" + intCount.ToString();

                    if (dtReceipt.Rows[i]["FeesStateDate"].ToString() != "")
                    {
                        strFeesState = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (dtReceipt.Rows[i]["FeesEndDate"].ToString() != "")
                    {
                        strFeesEnd = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    }

                    sbReport.Append("<" + strTagName + ">" + strFeesState + "\n" + strFeesEnd + "</" + strTagName + ">");

                    strTagName = "sksj" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + AppGlobal.StrToDate(dtReceipt.Rows[i]["ChargeDate"].ToString()).ToString("yyyy-MM-dd") + "</" + strTagName + ">");

                    strTagName = "skje" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["ChargeAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "skph" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["BillsSign"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkje" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["RefundAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkbz" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RefundMemo"].ToString()) + "</" + strTagName + ">");
                }

                // Pads to six slots exactly as in the B method. Reusing the name i is legal
                // because the earlier loop's i is out of scope here.
                if (dtReceipt.Rows.Count < 6)
                {
                    for (int i = intCount + 1; i <= 6; i++)
                    {
                        strTagName = "dybh" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fymc" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fyqj" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "sksj" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skje" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skph" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkje" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkbz" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");
                    }
                }

                // All four totals are row 0's RefundAmount text, not a sum over rows. With two
                // lines whose RefundAllAmount is 100 and 50, these tags show whatever row 0's
                // RefundAmount holds.
                sbReport.Append("<ytdx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</ytdx>");
                sbReport.Append("<ytxx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</ytxx>");
                sbReport.Append("<stdx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</stdx>");
                sbReport.Append("<stxx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</stxx>");

                sbReport.Append("<zjmc>身份证</zjmc>");
                sbReport.Append("<zjhm>" + dtReceipt.Rows[0]["PaperCode"].ToString() + "</zjhm>");
                // The memo, approver and handler fields are cleaned the same way as in the B
                // method.
                sbReport.Append("<bz>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["Memo"].ToString().Trim().Replace("&nbsp;", "")) + "</bz>");
                sbReport.Append("<shr>" + dtReceipt.Rows[0]["AuditUserName"].ToString().Trim().Replace("&nbsp;", "") + "</shr>");
                sbReport.Append("<jbr>" + dtReceipt.Rows[0]["UserName"].ToString().Trim().Replace("&nbsp;", "") + "</jbr>");
                string strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                // Same print-note rule as the B method, except that the UserName parameter names
                // the reprinting user.
                if (dtReceipt.Rows[0]["PrintTime"].ToString() == "1")
                {
                    strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                }
                else
                {
                    int printCount = System.Convert.ToInt32(dtReceipt.Rows[0]["PrintTime"].ToString());
                    strPrintTime = strPrintTime + " 第" + printCount.ToString() + "次打印，请避免重复做帐。";
                    strPrintTime = strPrintTime + "补打人：" + UserName + "　" + System.DateTime.Now.ToString();
                }
                sbReport.Append("<cs>" + strPrintTime + "</cs>");
                sbReport.Append("</ROW>");

                // This method appends no COMMAND entries, so CommandData is stored as an empty
                // string.
                DBComTables.Charges.TbReportReceipt objReporReceipt = new DBComTables.Charges.TbReportReceipt();
                objReporReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                objReporReceipt.RepID = 0;
                objReporReceipt.PrintDate = dtReceipt.Rows[0]["RefundDate"].ToString();
                objReporReceipt.CustID = AppGlobal.StrToLong(dtReceipt.Rows[0]["CustID"].ToString());
                objReporReceipt.RoomID = AppGlobal.StrToLong(dtReceipt.Rows[0]["RoomID"].ToString());
                objReporReceipt.PrintTimes = 1;
                objReporReceipt.UserCode = LoginUserCode;
                objReporReceipt.BillsSign = dtReceipt.Rows[0]["RefundBillSnum"].ToString();
                // Set to -1 here and in the B-All method. The B method leaves it unset.
                objReporReceipt.IsEmpty = -1;
                objReporReceipt.Rowdata = sbReport.ToString();
                objReporReceipt.CommandData = sbShowRowData.ToString();
                // The insert runs only inside the non-empty branch. Because the update call sits
                // outside it, the update still runs when no rows come back.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref objReporReceipt);
            }
        }

        /// <summary>
        /// 退款B打印
        /// </summary>
        public void CreRefundReceiptPrintBAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Combines the B layout with the All flow. It calls HSPR_RefundFees_UpdateTimes first,
            // writes no gsmc tag, reads totals from row 0's RefundAmount, and adds the same cell
            // commands as the B method.
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            string strSQLEX = " and CommID = " + intCommID.ToString() + " and ReceID = " + ReceID.ToString() + " ";

            System.Text.StringBuilder sbReport = new StringBuilder("");
            System.Text.StringBuilder sbShowRowData = new StringBuilder("");

            // The community name is looked up from LoginCommID rather than taken from a parameter.
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

            //补打次数           
            new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFees_UpdateTimes(ReceID, LoginUserCode);

            // Filtered after the update call above, so the PrintTime shown reflects the state
            // after that call.
            DBComTables.Charges.TbHSPRRefundFeesReceipts objReceipts = new DBComTables.Charges.TbHSPRRefundFeesReceipts();
            objReceipts.SQLEx = strSQLEX;

            DataTable dtReceipt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFeesReceipts_Filter(ref objReceipts);

            //打印凭证       
            if (dtReceipt.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtReceipt.Rows[0]["PrintTime"].ToString());

                // Same four header tags as the B method, taken from row 0.
                sbReport.Append("<ROW>");
                sbReport.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                sbReport.Append("<yqr>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["CustName"].ToString()) + "</yqr>");
                sbReport.Append("<nyr>" + AppGlobal.StrToDate(dtReceipt.Rows[0]["RefundDate"].ToString()).ToString("yyyy-MM-dd") + "</nyr>");
                sbReport.Append("<fph>" + dtReceipt.Rows[0]["RefundBillSnum"].ToString() + "</fph>");

                int intCount = 0;
                string strTagName = "";
                string strFeesState = "";
                string strFeesEnd = "";

                // Row tags are numbered from 1 with the same eight suffixes as the other two
                // methods, so one template can read any of them.
                for (int i = 0; i < dtReceipt.Rows.Count; i++)
                {
                    strFeesState = "";
                    strFeesEnd = "";
                    intCount++;

                    strTagName = "dybh" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RoomSign"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fymc" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["CostName"].ToString()) + "</" + strTagName + ">");

                    strTagName = "fyqj" + intCount.ToString();

                    if (dtReceipt.Rows[i]["FeesStateDate"].ToString() != "")
                    {
                        strFeesState = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (dtReceipt.Rows[i]["FeesEndDate"].ToString() != "")
                    {
                        strFeesEnd = AppGlobal.StrToDate(dtReceipt.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    }

                    sbReport.Append("<" + strTagName + ">" + strFeesState + "\n" + strFeesEnd + "</" + strTagName + ">");

                    strTagName = "sksj" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + AppGlobal.StrToDate(dtReceipt.Rows[i]["ChargeDate"].ToString()).ToString("yyyy-MM-dd") + "</" + strTagName + ">");

                    strTagName = "skje" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["ChargeAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "skph" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["BillsSign"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkje" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + dtReceipt.Rows[i]["RefundAllAmount"].ToString() + "</" + strTagName + ">");

                    strTagName = "tkbz" + intCount.ToString();
                    sbReport.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtReceipt.Rows[i]["RefundMemo"].ToString()) + "</" + strTagName + ">");
                }

                // Pads to six slots: with 4 rows, i runs 5 and 6, adding two sets of eight empty
                // tags.
                if (dtReceipt.Rows.Count < 6)
                {
                    for (int i = intCount + 1; i <= 6; i++)
                    {
                        strTagName = "dybh" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fymc" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "fyqj" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "sksj" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skje" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "skph" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkje" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");

                        strTagName = "tkbz" + i.ToString();
                        sbReport.Append("<" + strTagName + "></" + strTagName + ">");
                    }
                }

                // Totals are row 0's RefundAmount, as in the A-All method, so they can differ from
                // the sum of the tkje values written above.
                sbReport.Append("<ytdx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</ytdx>");
                sbReport.Append("<ytxx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</ytxx>");
                sbReport.Append("<stdx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</stdx>");
                sbReport.Append("<stxx>" + dtReceipt.Rows[0]["RefundAmount"].ToString() + "</stxx>");

                sbReport.Append("<zjmc>身份证</zjmc>");
                sbReport.Append("<zjhm>" + dtReceipt.Rows[0]["PaperCode"].ToString() + "</zjhm>");
                sbReport.Append("<bz>" + System.Security.SecurityElement.Escape(dtReceipt.Rows[0]["Memo"].ToString().Trim().Replace("&nbsp;", "")) + "</bz>");
                sbReport.Append("<shr>" + dtReceipt.Rows[0]["AuditUserName"].ToString().Trim().Replace("&nbsp;", "") + "</shr>");
                sbReport.Append("<jbr>" + dtReceipt.Rows[0]["UserName"].ToString().Trim().Replace("&nbsp;", "") + "</jbr>");
                string strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                // The note follows the same text rule. A PrintTime of "2" produces the 第2次打印
                // notice with UserName and the current time.
                if (dtReceipt.Rows[0]["PrintTime"].ToString() == "1")
                {
                    strPrintTime = "退款时间:" + dtReceipt.Rows[0]["RefundDate"].ToString();
                }
                else
                {
                    int printCount = System.Convert.ToInt32(dtReceipt.Rows[0]["PrintTime"].ToString());
                    strPrintTime = strPrintTime + " 第" + printCount.ToString() + "次打印，请避免重复做帐。";
                    strPrintTime = strPrintTime + "补打人：" + UserName + "　" + System.DateTime.Now.ToString();
                }
                sbReport.Append("<cs>" + strPrintTime + "</cs>");
                sbReport.Append("</ROW>");

                // This command list is identical to the B method's, entry for entry and in the
                // same order. Both lists address the same template cells.
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 2+(18* $RowNum$)),2</COMMAND>"); //小区名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 3+(18* $RowNum$)),2</COMMAND>"); //业主
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),2</COMMAND>"); //年月日
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),5</COMMAND>"); //发票号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),11</COMMAND>");//自动编号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 4+(18* $RowNum$)),12</COMMAND>");//发票数量

                //栏目
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),2</COMMAND>"); //单号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),3</COMMAND>"); //费用名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),5</COMMAND>"); //费用期间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),7</COMMAND>"); //收款日期
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),8</COMMAND>"); //收款金额
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),9</COMMAND>"); //收款票号
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),10</COMMAND>");//退款金额
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 5+(18* $RowNum$)),11</COMMAND>");//退款备注

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),2</COMMAND>"); //应退金额大写
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),4</COMMAND>"); //证件名称
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 12+(18* $RowNum$)),10</COMMAND>");//应退金额小写

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),2</COMMAND>"); //实退金额大写
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),4</COMMAND>");  //证件号码
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 13+(18* $RowNum$)),10</COMMAND>"); //实退金额小写

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 14+(18* $RowNum$)),2</COMMAND>");   //备注

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),2</COMMAND>");   //核批人
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 15+(18* $RowNum$)),9</COMMAND>");   //经手人

                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),2</COMMAND>");  //打印时间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),5</COMMAND>");  //退款时间
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),8</COMMAND>");  //确认人
                sbShowRowData.Append("<COMMAND>AddNotPrintCell ( 17+(18* $RowNum$)),10</COMMAND>"); //打印次数

                DBComTables.Charges.TbReportReceipt objReporReceipt = new DBComTables.Charges.TbReportReceipt();
                objReporReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                objReporReceipt.RepID = 0;
                objReporReceipt.PrintDate = dtReceipt.Rows[0]["RefundDate"].ToString();
                objReporReceipt.CustID = AppGlobal.StrToLong(dtReceipt.Rows[0]["CustID"].ToString());
                objReporReceipt.RoomID = AppGlobal.StrToLong(dtReceipt.Rows[0]["RoomID"].ToString());
                objReporReceipt.PrintTimes = 1;
                objReporReceipt.UserCode = LoginUserCode;
                objReporReceipt.BillsSign = dtReceipt.Rows[0]["RefundBillSnum"].ToString();
                // IsEmpty -1 matches the A-All method.
                objReporReceipt.IsEmpty = -1;
                objReporReceipt.Rowdata = sbReport.ToString();
                objReporReceipt.CommandData = sbShowRowData.ToString();
                // Inserted once per call, and only when the filter returned at least one row.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref objReporReceipt);
            }
        }
    }
}
