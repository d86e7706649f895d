/*
 * Turns one prepayment receipt into a stored print record, in four layouts. Each public method
 * takes the login's connection string, community ID and user code plus a receipt ID, reads that
 * receipt's detail rows through TWBusinRule, and builds two strings: one <ROW> element of tagged
 * field values and a run of <COMMAND> entries. Header fields come from the first detail row. The
 * body has one numbered slot per detail row, padded with empty slots up to five, and the total is
 * the sum of the absolute amounts. Both strings, with the first row's BillsSign and today's date,
 * are written as one TbReportPreReceipt through HSPR_Report_PreReceipt_Insert; an empty or "0"
 * receipt ID, or a receipt with no matching rows, writes nothing.
 */
using System;
using System.Data;
using System.Text;
using DBComTables;
using Charges = DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
	/// <summary>
    /// 报表接口业务实现类
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
	{
        /// <summary>
        /// 创建打印数据-收费凭证（4寸192#，新模板）
        /// </summary>
        public void CreReceiptPrePrint_TD4h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty string or "0" means no receipt was chosen, so the method returns before
            // opening any business object and no print record is written.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strWhere = "";
            string strFiled = "";
            // CommID and ReceID are converted to numbers first, so the filter text below holds
            // their numeric forms rather than the raw input strings.
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long iReceID = AppGlobal.StrToLong(strReceID);
            // The filter keeps rows of this community and receipt whose IsDelete is 0. Because of
            // isnull, a row with a null SourceType counts as 0 and is kept alongside rows whose
            // SourceType is 0.
            strWhere = strWhere + " and CommID = "+ iCommID +" and ReceID = "+ iReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TWBusinRule busin = new TWBusinRule(LoginSQLConnStr);
            // DataBuilder collects the field values for the single ROW element. CommandBuilder
            // collects AddNotPrintCell command entries. Both end up side by side in the same
            // inserted record.
            System.Text.StringBuilder DataBuilder = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommandBuilder = new System.Text.StringBuilder("");
            Charges.TbHSPRPreCostsDetail TabRecord = new Charges.TbHSPRPreCostsDetail();
            TabRecord.SQLEx = strWhere;
            // The returned table has one row per detail line of the receipt. Header fields below
            // read row 0 only, so if a later row holds a different value in a column such as
            // CustName or ChargeMode, that value does not appear in the header.
            DataTable datatb = busin.HSPR_PreCostsDetail_Base_Filter(ref TabRecord);
            int iReceRadix = 0;
            decimal dAmount = 0;
            // With zero matching rows nothing is built and nothing is inserted, the same result as
            // the early return above.
            if (datatb.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(datatb.Rows[0]["PrintTimes"].ToString());
                // The community name is looked up by the numeric community ID and used only in the
                // head field.
                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID),LoginSQLConnStr);
                string strRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode,LoginSQLConnStr);

                DataBuilder.Append("<ROW>");
                // The community name is escaped, so a '&' or '<' in it cannot break the ROW
                // markup; the fixed suffix after it is literal text.
                DataBuilder.Append("<head>"+ System.Security.SecurityElement.Escape(strCommName) + "物业服务中心</head>");
                // PrecDate of the first row is parsed three times, and year, month and day are
                // written as plain integers separated by runs of spaces rather than as one
                // formatted date. For example, a month of March prints as 3, not 03.
                DataBuilder.Append("<nyr> "+ AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Year +"    ");
                DataBuilder.Append(""+AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Month+"    ");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Day + "");
                // The trailing full-width and ASCII spaces are part of the nyr value and pad it
                // before the closing tag.
                DataBuilder.Append("　　　"+ "               </nyr>");
                DataBuilder.Append("<yqr>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["CustName"].ToString()) + "</yqr>");
                DataBuilder.Append("<dybh>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                // The same BillsSign is also copied onto the inserted record further down.
                DataBuilder.Append("<pjh>" + datatb.Rows[0]["BillsSign"].ToString() + "</pjh>");
                // Each detail row fills slot n = iIndex + 1 and writes the three tags fymcN, zyN
                // and jeN, so three rows give slots 1, 2 and 3 in that order.
                for (int iIndex = 0; iIndex < datatb.Rows.Count; iIndex++)
                {
                    iReceRadix += 1;
                    strFiled = "fymc" + iReceRadix.ToString();
                    // An empty RepCostNames prints as a fixed label instead of a blank, so every
                    // used slot names something.
                    if(datatb.Rows[iIndex]["RepCostNames"].ToString() != "")
                    {
                        DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(datatb.Rows[iIndex]["RepCostNames"].ToString()) + "</" + strFiled + ">");
                    }
                    else
                    {
                        DataBuilder.Append("<" + strFiled + ">全部费用</" + strFiled + ">");
                    }
                    strFiled = "zy" + iReceRadix.ToString();
                    string strMemo = "";
                    int iAccountWay = 0;
                    iAccountWay = AppGlobal.StrToInt(datatb.Rows[iIndex]["AccountWay"].ToString());
                    // The memo starts with a label chosen by account way, followed by the line's
                    // own note. Account ways other than PreCosts and PreRefund get no label. Field
                    // values are escaped when appended, so a '<' in a name or memo stays text in
                    // the row markup.
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if(iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    // Worked example: when AccountWay equals PreRefund and PrecMemo is "A1", zy
                    // gets the refund label followed directly by "A1" with no separator. An
                    // account way matching neither constant, with an empty PrecMemo, leaves the zy
                    // tag empty.
                    if(datatb.Rows[iIndex]["PrecMemo"].ToString() != "")
                    {
                        strMemo += datatb.Rows[iIndex]["PrecMemo"].ToString();
                    }
                    DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strFiled + ">");
                    strFiled = "je" + iReceRadix.ToString();
                    decimal dFacCost = AppGlobal.StrToDec(datatb.Rows[iIndex]["PrecAmount"].ToString());
                    // Amounts are printed as magnitudes: a line stored as -30 prints as 30, so the
                    // sign is lost from both the line and the total.
                    if (dFacCost < 0)
                    {
                        dFacCost = -(dFacCost);
                    }
                    DataBuilder.Append("<" + strFiled + ">" + dFacCost + "</" + strFiled + ">");
                    // The total adds magnitudes, so lines of 100 and -30 total 130, not 70.
                    dAmount += dFacCost;
                }

                // Pads the unused slots with empty tag triples up to slot 5, so slots 1 to 5 are
                // always present; with 2 rows, i runs from 3 to 5. With 6 or more rows this loop
                // runs zero times, and the main loop has already written slots 6 and up.
                for (int i = iReceRadix + 1; i <= 5; i++)
                {
                    strFiled = "fymc" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "zy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "je" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                }
                // The same total goes into both dxje and xxje as the decimal's default string
                // form. Its digits after the point follow decimal scale rules, so 100.00 plus 30.5
                // prints as 130.50.
                DataBuilder.Append("<dxje>"+ dAmount + "</dxje>");
                DataBuilder.Append("<xxje>" + dAmount + "</xxje>");
                // The note is a fixed payment-method label followed by the first row's ChargeMode.
                string strBz = "收款方式：" + datatb.Rows[0]["ChargeMode"].ToString();
                DataBuilder.Append("<bz>" + strBz + "</bz>");
                // The collector's name is the first row's UserName, not the login user name passed
                // in.
                DataBuilder.Append("<skr>" + datatb.Rows[0]["UserName"].ToString() + "</skr>");
                DataBuilder.Append("</ROW>");

                // The command set depends on the first four characters of the community ID's
                // decimal text. An ID such as 14360007 yields "1436" and takes this branch; any
                // prefix other than the three listed takes the else branch.
                if (iCommID.ToString().Substring(0, 4) == "1436" || iCommID.ToString().Substring(0, 4) == "1503" || iCommID.ToString().Substring(0, 4) == "1505")
                {
                    // Each entry names a row expression and a column number. The expression text,
                    // including the $RowNum$ placeholder, is stored verbatim in CommandData, and
                    // nothing in this method evaluates it. This branch multiplies $RowNum$ by 14.
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),12</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");
                
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");

                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),8</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");
                }
                else
                {
                    // The default set multiplies $RowNum$ by 13 and lists different row offsets
                    // and columns than the branch above.
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                   
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),7</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),5</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),4</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),8</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$ )),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");

                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),5</COMMAND>");
                    CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),7</COMMAND>");
                }
                // One record is inserted per call, carrying the built strings and identifying
                // fields.
                Charges.TbReportPreReceipt tabrecordrow = new Charges.TbReportPreReceipt();
                tabrecordrow.CommID = AppGlobal.StrToInt(LoginCommID);
                // PrintDate is the server's current date, formatted yyyy-MM-dd, not the receipt's
                // PrecDate.
                tabrecordrow.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                tabrecordrow.UserCode = LoginUserCode;
                // Every method here sets IsEmpty to -1.
                tabrecordrow.IsEmpty = -1;
                tabrecordrow.BillsSign = datatb.Rows[0]["BillsSign"].ToString();
                // Rowdata and CommandData receive the finished strings. The record goes to the
                // insert by ref, so the call can replace or modify it.
                tabrecordrow.Rowdata = DataBuilder.ToString();
                tabrecordrow.CommandData = CommandBuilder.ToString();
                busin.HSPR_Report_PreReceipt_Insert(ref tabrecordrow);
            }

        }

        /// <summary>
        /// 创建打印数据-收费凭证（5寸192#，新模板）
        /// </summary>
        public void CreReceiptPrePrint_TD5h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Same early return as the 4-inch method: an empty or "0" receipt ID writes nothing.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strWhere = "";
            string strFiled = "";
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long iReceID = AppGlobal.StrToLong(strReceID);
            // The filter, query and slot logic match CreReceiptPrePrint_TD4h. This layout differs
            // in tag names, the header text, the padding inside fields and its fixed command set.
            strWhere = strWhere + " and CommID = " + iCommID + " and ReceID = " + iReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TWBusinRule busin = new TWBusinRule(LoginSQLConnStr);
            System.Text.StringBuilder DataBuilder = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommandBuilder = new System.Text.StringBuilder("");
            Charges.TbHSPRPreCostsDetail TabRecord = new Charges.TbHSPRPreCostsDetail();
            TabRecord.SQLEx = strWhere;
            DataTable datatb = busin.HSPR_PreCostsDetail_Base_Filter(ref TabRecord);
            int iReceRadix = 0;
            decimal dAmount = 0;
            if (datatb.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(datatb.Rows[0]["PrintTimes"].ToString());
                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string strRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                DataBuilder.Append("<ROW>");
                // The head field matches the 4-inch layout: the escaped community name plus a
                // fixed suffix.
                DataBuilder.Append("<head>" + System.Security.SecurityElement.Escape(strCommName) + "物业服务中心</head>");
                DataBuilder.Append("<nyr> " + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Year + "    ");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Month + "    ");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Day + "");
                DataBuilder.Append("　　　" + "               </nyr>");
                // Unlike the 4-inch layout, community name, customer name and room sign share one
                // yqr field, spaced out by runs of full-width spaces. Each of the three values is
                // escaped separately before joining, and no dybh or pjh tag is written.
                DataBuilder.Append("<yqr>" + "　　　　　　" + System.Security.SecurityElement.Escape(strCommName) + System.Security.SecurityElement.Escape(datatb.Rows[0]["CustName"].ToString()) + "　　　　　　　" + System.Security.SecurityElement.Escape(datatb.Rows[0]["RoomSign"].ToString()) + "　　　　</yqr>");
                for (int iIndex = 0; iIndex < datatb.Rows.Count; iIndex++)
                {
                    iReceRadix += 1;
                    // Slots in this layout use the prefix fy instead of fymc, so its tags are fy1
                    // to fy5 alongside zy and je.
                    strFiled = "fy" + iReceRadix.ToString();
                    if (datatb.Rows[iIndex]["RepCostNames"].ToString() != "")
                    {
                        DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(datatb.Rows[iIndex]["RepCostNames"].ToString()) + "</" + strFiled + ">");
                    }
                    else
                    {
                        DataBuilder.Append("<" + strFiled + ">全部费用</" + strFiled + ">");
                    }
                    strFiled = "zy" + iReceRadix.ToString();
                    string strMemo = "";
                    int iAccountWay = 0;
                    // Memo building follows the same rule as the 4-inch method; for example, a
                    // PreCosts line with memo "B2" gets the prepayment label followed by "B2".
                    iAccountWay = AppGlobal.StrToInt(datatb.Rows[iIndex]["AccountWay"].ToString());
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (datatb.Rows[iIndex]["PrecMemo"].ToString() != "")
                    {
                        strMemo += datatb.Rows[iIndex]["PrecMemo"].ToString();
                    }
                    DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strFiled + ">");
                    strFiled = "je" + iReceRadix.ToString();
                    decimal dFacCost = AppGlobal.StrToDec(datatb.Rows[iIndex]["PrecAmount"].ToString());
                    // As in the 4-inch layout, a negative amount such as -45.5 prints as 45.5 and
                    // adds 45.5 to the total.
                    if (dFacCost < 0)
                    {
                        dFacCost = -(dFacCost);
                    }
                    DataBuilder.Append("<" + strFiled + ">" + dFacCost + "</" + strFiled + ">");
                    dAmount += dFacCost;
                }

                // Padding works as in the 4-inch method; with 5 or more rows no empty slots are
                // added.
                for (int i = iReceRadix + 1; i <= 5; i++)
                {
                    strFiled = "fy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "zy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "je" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                }
                // Totals go to dxss and xxss in this layout, and both hold the same unsigned sum.
                DataBuilder.Append("<dxss>" + dAmount + "</dxss>");
                DataBuilder.Append("<xxss>" + dAmount + "</xxss>");
                string strBz = "收款方式：" + datatb.Rows[0]["ChargeMode"].ToString();
                DataBuilder.Append("<bz>" + strBz + "</bz>");
                // The collector's name is pushed right by a fixed run of mixed full-width and
                // ASCII spaces inside the skr value.
                DataBuilder.Append("<skr>　　 　　　　　　　　　　　　　　　 　　　　 " + datatb.Rows[0]["UserName"].ToString() + "</skr>");
                DataBuilder.Append("</ROW>");

                // A single fixed command set with multiplier 13. Unlike the 4-inch layout, it does
                // not branch on the community ID.
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");

                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");

                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");

                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");

                Charges.TbReportPreReceipt tabrecordrow = new Charges.TbReportPreReceipt();
                tabrecordrow.CommID = AppGlobal.StrToInt(LoginCommID);
                tabrecordrow.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                tabrecordrow.UserCode = LoginUserCode;
                tabrecordrow.IsEmpty = -1;
                // BillsSign is still stored on the record even though this layout's ROW has no pjh
                // tag.
                tabrecordrow.BillsSign = datatb.Rows[0]["BillsSign"].ToString();
                tabrecordrow.Rowdata = DataBuilder.ToString();
                tabrecordrow.CommandData = CommandBuilder.ToString();
                // As in the other layouts, the insert is called once, only after a non-empty
                // result set.
                busin.HSPR_Report_PreReceipt_Insert(ref tabrecordrow);
            }

        }

        /// <summary>
        /// 创建打印数据-收费凭证（683*267）
        /// </summary>
        public void CreReceiptPrePrint_CDSSJX(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID returns at once with no record written.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strWhere = "";
            string strFiled = "";
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long iReceID = AppGlobal.StrToLong(strReceID);
            // Same filter as the other layouts: this community and receipt, IsDelete 0, and a
            // SourceType that is null or 0.
            strWhere = strWhere + " and CommID = " + iCommID + " and ReceID = " + iReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TWBusinRule busin = new TWBusinRule(LoginSQLConnStr);
            System.Text.StringBuilder DataBuilder = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommandBuilder = new System.Text.StringBuilder("");
            Charges.TbHSPRPreCostsDetail TabRecord = new Charges.TbHSPRPreCostsDetail();
            TabRecord.SQLEx = strWhere;
            DataTable datatb = busin.HSPR_PreCostsDetail_Base_Filter(ref TabRecord);
            int iReceRadix = 0;
            decimal dAmount = 0;
            if (datatb.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(datatb.Rows[0]["PrintTimes"].ToString());
                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string strRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                DataBuilder.Append("<ROW>");
                // This layout writes the community name alone as xqmc, without the fixed suffix
                // that the head tag of the other layouts adds.
                DataBuilder.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                // Year, month and day are joined with the Chinese unit characters instead of
                // spaces; a month value of 3 prints as 3 followed by the month character, with no
                // leading zero.
                DataBuilder.Append("<nyr>" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Year + "年");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Month + "月");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Day + "日</nyr>");
                // The room sign comes before the customer name here, separated by two ASCII
                // spaces, and each is escaped on its own.
                DataBuilder.Append("<yqr>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["RoomSign"].ToString()) + "  " + System.Security.SecurityElement.Escape(datatb.Rows[0]["CustName"].ToString()) + "</yqr>");
                // The payment method gets its own skfs tag in this layout, which leaves bz free
                // for the receipt memo.
                DataBuilder.Append("<skfs>收款方式:" + datatb.Rows[0]["ChargeMode"].ToString() + "</skfs>");
                // The bill number appears both here as pjh and later on the record's BillsSign.
                DataBuilder.Append("<pjh>" + datatb.Rows[0]["BillsSign"].ToString() + "</pjh>");
                for (int iIndex = 0; iIndex < datatb.Rows.Count; iIndex++)
                {
                    iReceRadix += 1;
                    // Slots use the fy prefix, as in the 5-inch layout.
                    strFiled = "fy" + iReceRadix.ToString();
                    if (datatb.Rows[iIndex]["RepCostNames"].ToString() != "")
                    {
                        DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(datatb.Rows[iIndex]["RepCostNames"].ToString()) + "</" + strFiled + ">");
                    }
                    else
                    {
                        DataBuilder.Append("<" + strFiled + ">全部费用</" + strFiled + ">");
                    }
                    strFiled = "zy" + iReceRadix.ToString();
                    string strMemo = "";
                    int iAccountWay = 0;
                    // Memo, magnitude and total follow the same rules as the 4-inch method; a
                    // PreRefund line of -20 with an empty memo shows only the refund label and
                    // contributes 20 to the total.
                    iAccountWay = AppGlobal.StrToInt(datatb.Rows[iIndex]["AccountWay"].ToString());
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (datatb.Rows[iIndex]["PrecMemo"].ToString() != "")
                    {
                        strMemo += datatb.Rows[iIndex]["PrecMemo"].ToString();
                    }
                    DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strFiled + ">");
                    strFiled = "je" + iReceRadix.ToString();
                    decimal dFacCost = AppGlobal.StrToDec(datatb.Rows[iIndex]["PrecAmount"].ToString());
                    if (dFacCost < 0)
                    {
                        dFacCost = -(dFacCost);
                    }
                    DataBuilder.Append("<" + strFiled + ">" + dFacCost + "</" + strFiled + ">");
                    dAmount += dFacCost;
                }
                // Pads up to five slots; a receipt with a single row gets empty tags for slots 2
                // to 5.
                for (int i = iReceRadix + 1; i <= 5; i++)
                {
                    strFiled = "fy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "zy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "je" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                }
                DataBuilder.Append("<dxss>" + dAmount + "</dxss>");
                DataBuilder.Append("<xxss>" + dAmount + "</xxss>");
                // bz holds the first row's ReceMemo, escaped, instead of the payment-method note
                // used by the other layouts.
                DataBuilder.Append("<bz>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["ReceMemo"].ToString()) + "</bz>");
                DataBuilder.Append("<skr>" + datatb.Rows[0]["UserName"].ToString() + "</skr>");
                DataBuilder.Append("</ROW>");
                // No command is appended in this layout, so the record's CommandData is an empty
                // string.
                Charges.TbReportPreReceipt tabrecordrow = new Charges.TbReportPreReceipt();
                tabrecordrow.CommID = AppGlobal.StrToInt(LoginCommID);
                tabrecordrow.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                tabrecordrow.UserCode = LoginUserCode;
                tabrecordrow.IsEmpty = -1;
                tabrecordrow.BillsSign = datatb.Rows[0]["BillsSign"].ToString();
                tabrecordrow.Rowdata = DataBuilder.ToString();
                tabrecordrow.CommandData = CommandBuilder.ToString();
                // One record is written per call, as in the other layouts.
                busin.HSPR_Report_PreReceipt_Insert(ref tabrecordrow);
            }

        }

        /// <summary>
        /// 创建打印数据-收费凭证（683*267）【发票版】
        /// </summary>
        public void CreReceiptPrePrint_CDSSJXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID returns before any query.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strWhere = "";
            string strFiled = "";
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            long iReceID = AppGlobal.StrToLong(strReceID);
            // The query, ROW fields, slots and totals repeat CreReceiptPrePrint_CDSSJX line for
            // line. The only difference is the commands appended after the ROW.
            strWhere = strWhere + " and CommID = " + iCommID + " and ReceID = " + iReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TWBusinRule busin = new TWBusinRule(LoginSQLConnStr);
            System.Text.StringBuilder DataBuilder = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommandBuilder = new System.Text.StringBuilder("");
            Charges.TbHSPRPreCostsDetail TabRecord = new Charges.TbHSPRPreCostsDetail();
            TabRecord.SQLEx = strWhere;
            DataTable datatb = busin.HSPR_PreCostsDetail_Base_Filter(ref TabRecord);
            int iReceRadix = 0;
            decimal dAmount = 0;
            if (datatb.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(datatb.Rows[0]["PrintTimes"].ToString());
                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string strRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                DataBuilder.Append("<ROW>");
                DataBuilder.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                // As in the other 683*267 layout, the date uses unit characters after the year,
                // month and day.
                DataBuilder.Append("<nyr>" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Year + "年");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Month + "月");
                DataBuilder.Append("" + AppGlobal.StrToDate(datatb.Rows[0]["PrecDate"].ToString()).Day + "日</nyr>");
                // Room sign then customer name, both escaped, as in the non-invoice variant.
                DataBuilder.Append("<yqr>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["RoomSign"].ToString()) + "  " + System.Security.SecurityElement.Escape(datatb.Rows[0]["CustName"].ToString()) + "</yqr>");
                DataBuilder.Append("<skfs>收款方式:" + datatb.Rows[0]["ChargeMode"].ToString() + "</skfs>");
                DataBuilder.Append("<pjh>" + datatb.Rows[0]["BillsSign"].ToString() + "</pjh>");
                for (int iIndex = 0; iIndex < datatb.Rows.Count; iIndex++)
                {
                    iReceRadix += 1;
                    // Each detail row fills slot n = iIndex + 1 under the fy prefix; four rows
                    // fill slots 1 to 4 and leave slot 5 for padding.
                    strFiled = "fy" + iReceRadix.ToString();
                    if (datatb.Rows[iIndex]["RepCostNames"].ToString() != "")
                    {
                        DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(datatb.Rows[iIndex]["RepCostNames"].ToString()) + "</" + strFiled + ">");
                    }
                    else
                    {
                        DataBuilder.Append("<" + strFiled + ">全部费用</" + strFiled + ">");
                    }
                    strFiled = "zy" + iReceRadix.ToString();
                    string strMemo = "";
                    int iAccountWay = 0;
                    // Worked example for the memo: a PreCosts line whose PrecMemo is empty shows
                    // just the prepayment label.
                    iAccountWay = AppGlobal.StrToInt(datatb.Rows[iIndex]["AccountWay"].ToString());
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (datatb.Rows[iIndex]["PrecMemo"].ToString() != "")
                    {
                        strMemo += datatb.Rows[iIndex]["PrecMemo"].ToString();
                    }
                    DataBuilder.Append("<" + strFiled + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strFiled + ">");
                    strFiled = "je" + iReceRadix.ToString();
                    decimal dFacCost = AppGlobal.StrToDec(datatb.Rows[iIndex]["PrecAmount"].ToString());
                    // A line of -12.30 prints as 12.30, and the total grows by 12.30.
                    if (dFacCost < 0)
                    {
                        dFacCost = -(dFacCost);
                    }
                    DataBuilder.Append("<" + strFiled + ">" + dFacCost + "</" + strFiled + ">");
                    dAmount += dFacCost;
                }
                // Empty slots fill the gap up to slot 5, so the template always sees at least five
                // fy, zy and je tags.
                for (int i = iReceRadix + 1; i <= 5; i++)
                {
                    strFiled = "fy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "zy" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                    strFiled = "je" + i.ToString();
                    DataBuilder.Append("<" + strFiled + "></" + strFiled + ">");
                }
                DataBuilder.Append("<dxss>" + dAmount + "</dxss>");
                DataBuilder.Append("<xxss>" + dAmount + "</xxss>");
                // As in the non-invoice variant, bz carries the escaped ReceMemo of the first row.
                DataBuilder.Append("<bz>" + System.Security.SecurityElement.Escape(datatb.Rows[0]["ReceMemo"].ToString()) + "</bz>");
                DataBuilder.Append("<skr>" + datatb.Rows[0]["UserName"].ToString() + "</skr>");
                DataBuilder.Append("</ROW>");
                // Four commands with multiplier 13. Three of them share the row expression 3+(13*
                // $RowNum$) and name columns 2, 5 and 9.
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),2</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),5</COMMAND>");
                CommandBuilder.Append("<COMMAND>AddNotPrintCell ( 3+(13* $RowNum$)),9</COMMAND>");
                Charges.TbReportPreReceipt tabrecordrow = new Charges.TbReportPreReceipt();
                tabrecordrow.CommID = AppGlobal.StrToInt(LoginCommID);
                tabrecordrow.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                tabrecordrow.UserCode = LoginUserCode;
                tabrecordrow.IsEmpty = -1;
                // The first row's BillsSign identifies the record alongside CommID and UserCode.
                tabrecordrow.BillsSign = datatb.Rows[0]["BillsSign"].ToString();
                tabrecordrow.Rowdata = DataBuilder.ToString();
                tabrecordrow.CommandData = CommandBuilder.ToString();
                // The insert runs once, and only when the query returned at least one row.
                busin.HSPR_Report_PreReceipt_Insert(ref tabrecordrow);
            }

        }
    }
}
