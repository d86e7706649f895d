/*
 * Builds the print data for a pre-payment receipt in four layouts. Each public method loads the
 * detail rows of one receipt for the login community and turns them into a single <ROW> string of
 * tagged fields. It may also collect <COMMAND> lines for the print grid, then stores both strings
 * as one print record through HSPR_Report_PreReceipt_Insert. Every method runs the same steps:
 * check the receipt ID, build a filter fragment, query through a TWBusinRule bound to the caller's
 * connection string, write header, body and footer tags, and insert. Nothing is inserted when the
 * receipt ID is empty, is "0", or matches no rows. The methods share no state, because each call
 * creates its own builders and business-rule object.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;

namespace ReportWebService
{
    /// <summary>
    /// 收款凭证打印
    /// </summary>
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{

	    #region 打印方式二

	    /// <summary>
	    /// A款B联
	    /// </summary>
	    public void CreReceiptPrePrintB1(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
	    {
	        // An empty receipt ID or "0" makes the method return without querying or inserting
	        // anything. Any other string goes on to parsing, and what a non-numeric value turns
	        // into depends on AppGlobal.StrToLong.
	        if (strReceID == "" || strReceID == "0")
	        {
	        }
	        else
	        {

	            // strSQLExFilter holds an extra WHERE fragment that starts with " and ". rowTagFy
	            // is reused for every numbered tag name written below.
	            string strSQLExFilter = "";
	            string rowTagFy = "";
	            int iCommID = 0;
	            long lngReceID = 0;

	            iCommID = AppGlobal.StrToInt(LoginCommID);
	            lngReceID = AppGlobal.StrToLong(strReceID);
	            // The filter is built from the parsed numeric values rather than the raw strings.
	            // It limits the query to this community and receipt and keeps only rows with
	            // IsDelete = 0 and a SourceType that is 0 or NULL.
	            strSQLExFilter += " and CommID = " + iCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

	            StringBuilder sbGridRowContent = new StringBuilder("");
	            StringBuilder sbGridCMD = new StringBuilder("");

	            DBComTables.Charges.TbHSPRPreCostsDetail _Entity = new DBComTables.Charges.TbHSPRPreCostsDetail();
	            // The filter reaches the query through the entity's SQLEx property. The entity is
	            // then passed by ref to the filter call.
	            _Entity.SQLEx = strSQLExFilter;

	            BusinessRule.TWBusinRule myRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
	            // Each row returned is one charge line of the receipt. The header and footer
	            // fields below (date, customer, room, bill number, user) are all read from row 0.
	            DataTable dtCust = myRule.HSPR_PreCostsDetail_Base_Filter(ref _Entity);//查询该用户信息

	            int iRowCount = 0;
                decimal OldMoney = 0;                             //记录合计金额
	            // With no matching rows, no <ROW> is built and no print record is inserted.
	            if (dtCust.Rows.Count > 0)
	            {
	                //打印模板
	                int PrintTimes = AppGlobal.StrToInt(dtCust.Rows[0]["PrintTimes"].ToString());

	                // The community name is looked up again from LoginCommID. It is the value that
	                // appears in the xmmc header tag.
	                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  		//小区"
	                string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //单位名称"

	                //增加页首
	                sbGridRowContent.Append("<ROW>");
	                // SecurityElement.Escape replaces XML-special characters such as < and & so
	                // that database text cannot break the tag structure of the row string.
	                sbGridRowContent.Append("<xmmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xmmc>");
	                // PrecDate is parsed and split into year, month and day, separated by
	                // full-width spaces so they line up with a pre-printed form. Month and day
	                // print without leading zeros, so month 3 day 5 appears as 3 and 5.
	                sbGridRowContent.Append("<nyr>" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Year + "　　" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Month + "　　" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Day + "　　　　　　</nyr>");
	                // The yqr field joins the customer name and room sign with single spaces, each
	                // escaped separately.
	                sbGridRowContent.Append("<yqr> " + System.Security.SecurityElement.Escape(dtCust.Rows[0]["CustName"].ToString()) + " " + System.Security.SecurityElement.Escape(dtCust.Rows[0]["RoomSign"].ToString()) + "</yqr>");

	                //增加表体
	                for (int i = 0; i < dtCust.Rows.Count; i++)
	                {
	                    // Tag numbering starts at 1 and follows the row order of the query. The
	                    // first detail row therefore fills fy1, zy1 and je1.
	                    iRowCount += 1;
	                    rowTagFy = "fy" + iRowCount.ToString();
	                    //费用名称
	                    if (dtCust.Rows[i]["RepCostNames"].ToString() != "")
	                    {
	                        // A non-empty cost-name list is printed as is. Otherwise the line is
	                        // labelled as covering all charges.
	                        sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(dtCust.Rows[i]["RepCostNames"].ToString()) + "</" + rowTagFy + ">");
	                    }
	                    else
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">全部费用</" + rowTagFy + ">");
	                    }

	                    rowTagFy = "zy" + iRowCount.ToString();
	                    string strRemark = "";
	                    int iAccountWay = 0;
	                    // The remark starts from the accounting method. A pre-payment receipt and
	                    // a pre-payment balance refund each get a fixed label, and any other
	                    // method leaves the label empty.
	                    iAccountWay = AppGlobal.StrToInt(dtCust.Rows[i]["AccountWay"].ToString());
	                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
	                    {
	                        strRemark += "预交收款";
	                    }
	                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
	                    {
	                        strRemark += "预交余额退款";
	                    }
	                    // The memo is appended straight after the label with no separator. A
	                    // PreCosts row with memo "X" prints the label followed immediately by X.
	                    if (dtCust.Rows[i]["PrecMemo"].ToString() != "")
	                    {
	                        strRemark += dtCust.Rows[i]["PrecMemo"].ToString();
	                    }
	                    // The combined remark is escaped once here, which also covers the memo
	                    // text taken from the database.
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(strRemark) + "</" + rowTagFy + ">");

	                    rowTagFy = "je" + iRowCount.ToString();
	                    decimal decValue = AppGlobal.StrToDec(dtCust.Rows[i]["PrecAmount"].ToString());
	                    // Amounts are printed as absolute values. A refund row stored as -120.50
	                    // prints 120.50.
	                    if (decValue < 0) { decValue = decimal.Zero - decValue; }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + decValue + "</" + rowTagFy + ">");
	                    // The total adds the absolute values, so refund rows raise it too. A row
	                    // of 100 and a row of -30 give a total of 130.
	                    OldMoney += decValue;
	                }
	                // Pads the body with empty fy/zy/je tags up to five slots. With three detail
	                // rows, i runs 4 to 5 and emits empty fy4 through je5. With five or more rows
	                // the loop does not run, and any rows past five have already been written as
	                // fy6 and onward.
	                for (int i = iRowCount + 1; i <= 5; i++)
	                {
	                    rowTagFy = "fy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "zy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "je" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                }

	                //增加页脚
	                sbGridRowContent.Append("<dxss>" + OldMoney + "</dxss>");
	                // The same running total is written to both the dxss and xxss footer tags. Any
	                // conversion between the two forms is left to whatever reads the row.
	                sbGridRowContent.Append("<xxss>" + OldMoney + "</xxss>");
	                // The leading run of spaces positions the user name from the first detail row
	                // on the form. This name is not escaped.
	                sbGridRowContent.Append("<skr>　　 　　　　　　　　　　　　　　　　　 　 " + dtCust.Rows[0]["UserName"].ToString() + "</skr>");

	                // The row is closed before it is stored. This layout adds no grid commands, so
	                // CommandData is saved as an empty string.
	                sbGridRowContent.Append("</ROW>");

	                //打印表
	                DBComTables.Charges.TbReportPreReceipt objReceiptPreReceipt = new DBComTables.Charges.TbReportPreReceipt();
	                objReceiptPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
	                // PrintDate is the server's current local date in yyyy-MM-dd form, not the
	                // receipt's PrecDate.
	                objReceiptPreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
	                objReceiptPreReceipt.UserCode = LoginUserCode;
	                objReceiptPreReceipt.IsEmpty = -1;
	                // The record is keyed to the receipt's bill number taken from the first detail
	                // row.
	                objReceiptPreReceipt.BillsSign = dtCust.Rows[0]["BillsSign"].ToString();
	                objReceiptPreReceipt.Rowdata = sbGridRowContent.ToString();
                    objReceiptPreReceipt.CommandData = sbGridCMD.ToString();
	                // The entity is passed by ref, so the business rule may write values back into
	                // it. Nothing here reads it afterwards.
	                myRule.HSPR_Report_PreReceipt_Insert(ref objReceiptPreReceipt);                               //插入打印表 
	            }
	        }
	    }

	    /// <summary>
	    /// A5 两联
	    /// </summary>
	    public void CreReceiptPrePrintB2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
	    {
	        // Same guard as the other layouts: an empty or "0" receipt ID does nothing.
	        if (strReceID == "" || strReceID == "0")
	        {
	        }
	        else
	        {

	            string strSQLExFilter = "";
	            string rowTagFy = "";

	            StringBuilder sbGridRowContent = new StringBuilder("");
	            StringBuilder sbGridCMD = new StringBuilder("");

	            int iCommID = 0;
	            long lngReceID = 0;

	            iCommID = AppGlobal.StrToInt(LoginCommID);
	            lngReceID = AppGlobal.StrToLong(strReceID);
	            // Same filter as the other layouts: this community, this receipt, not deleted, and
	            // SourceType 0 or NULL.
	            strSQLExFilter += " and CommID = " + iCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

	            DBComTables.Charges.TbHSPRPreCostsDetail _Entity = new DBComTables.Charges.TbHSPRPreCostsDetail();
	            _Entity.SQLEx = strSQLExFilter;

	            BusinessRule.TWBusinRule myRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
	            DataTable dtCust = myRule.HSPR_PreCostsDetail_Base_Filter(ref _Entity);//查询该用户信息

	            int iRowCount = 0;
	            decimal OldMoney = 0;                             //记录合计金额
	            if (dtCust.Rows.Count > 0)
	            {
	                //打印模板
	                int PrintTimes = AppGlobal.StrToInt(dtCust.Rows[0]["PrintTimes"].ToString());

	                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);   //小区"
	                string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //单位名称"

	                //增加页首
	                sbGridRowContent.Append("<ROW>");
	                // The head field carries the result of GetCorpRegionCode for the login region
	                // code, inserted without escaping.
	                sbGridRowContent.Append("<head>" + strCorpRegionCode + "</head>");
	                sbGridRowContent.Append("<xqmc> " + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
	                sbGridRowContent.Append("<khmc>" + System.Security.SecurityElement.Escape(dtCust.Rows[0]["CustName"].ToString()) + "</khmc>");
	                // The date in this layout uses ordinary spaces between year and month and a
	                // full-width space between month and day, so its spacing differs from the
	                // other layouts.
	                sbGridRowContent.Append("<nyr> " + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Year + "  " + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Month + "　" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Day + "　　　　　　</nyr>");
	                // The bill number is printed with a "No." prefix in the pjh tag. The same
	                // value is later stored as the record's BillsSign.
	                sbGridRowContent.Append("<pjh>No." + dtCust.Rows[0]["BillsSign"].ToString() + "</pjh>");

	                int iAccountWay = 0;
	                // decOldPrecAmount accumulates the OldPrecAmount column over all rows.
	                // decAllAmount is assigned once after the loop.
	                decimal decOldPrecAmount = 0;
	                decimal decAllAmount;
	                //增加表体
	                for (int i = 0; i < dtCust.Rows.Count; i++)
	                {
	                    iRowCount += 1;
	                    rowTagFy = "dybh" + iRowCount.ToString();
	                    // Each body line gets a dybh tag, filled with the room sign read from the
	                    // first detail row.
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(dtCust.Rows[0]["RoomSign"].ToString()) + "</" + rowTagFy + ">");

	                    //费用名称
	                    rowTagFy = "fymc" + iRowCount.ToString();
	                    // Cost names fall back to the all-charges label when empty, the same as in
	                    // the other layouts.
	                    if (dtCust.Rows[i]["RepCostNames"].ToString() != "")
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(dtCust.Rows[i]["RepCostNames"].ToString()) + "</" + rowTagFy + ">");
	                    }
	                    else
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">全部费用</" + rowTagFy + ">");
	                    }

	                    rowTagFy = "fybz" + iRowCount.ToString();
	                    string strRemark = "";
	                    // Unlike the other layouts, the remark here holds only the
	                    // accounting-method label. The label is assigned, not appended, and the
	                    // memo goes into the separate fyqj tag.
	                    iAccountWay = AppGlobal.StrToInt(dtCust.Rows[i]["AccountWay"].ToString());
	                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts) { strRemark = "预交收款"; }
	                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund) { strRemark = "预交余额退款"; }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + strRemark + "</" + rowTagFy + ">");

	                    rowTagFy = "fyqj" + iRowCount.ToString();
	                    // The memo is rewritten so its period label is followed by a colon. It is
	                    // then passed to AppGlobal.GetStanMemoValue together with that label.
	                    string strPrecMemo = dtCust.Rows[i]["PrecMemo"].ToString().Replace("预交期间", "预交期间:");
	                    strPrecMemo = AppGlobal.GetStanMemoValue(strPrecMemo, "预交期间");
	                    // The fyqj tag is written only when the helper returns text. A filled row
	                    // can therefore lack fyqj while its other four tags are present.
	                    if (strPrecMemo != "")
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(strPrecMemo) + "</" + rowTagFy + ">");
	                    }

	                    // OldPrecAmount is summed as stored, without the sign flip applied to
	                    // PrecAmount. With rows of 200 and 0 the previous balance is 200.
	                    decOldPrecAmount += AppGlobal.StrToDec(dtCust.Rows[i]["OldPrecAmount"].ToString());

	                    rowTagFy = "je" + iRowCount.ToString();
	                    decimal decValue = AppGlobal.StrToDec(dtCust.Rows[i]["PrecAmount"].ToString());
	                    // Amounts print as absolute values and the total adds them, the same as in
	                    // the other layouts.
	                    if (decValue < 0) { decValue = decimal.Zero - decValue; }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + decValue + "</" + rowTagFy + ">");
	                    OldMoney += decValue;
	                }
	                // Pads dybh, fymc, fybz, fyqj and je up to five slots. With two rows, slots 3
	                // to 5 get empty tags for all five names.
	                for (int i = iRowCount + 1; i <= 5; i++)
	                {
	                    rowTagFy = "dybh" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "fymc" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "fybz" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "fyqj" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "je" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                }
	                // The new balance is the summed previous balance plus the summed absolute
	                // amounts. A previous 200 plus amounts 100 and 50 gives 350.
	                decAllAmount = decOldPrecAmount + OldMoney;
	                sbGridRowContent.Append("<dxys>" + OldMoney + "</dxys>");                         //大写小计
	                sbGridRowContent.Append("<xxys>" + OldMoney + "</xxys>");                         //小写小计
	                sbGridRowContent.Append("<dxss>" + OldMoney + "</dxss>");                         //大写合计
	                sbGridRowContent.Append("<xxss>" + OldMoney + "</xxss>");                         //小写合计
	                // The offset and rent fields are written as fixed zeros in this layout. No
	                // data is read for them.
	                sbGridRowContent.Append("<bccd>0</bccd>");                                        //本次冲抵
	                sbGridRowContent.Append("<bcjz>0</bcjz>");                                        //本次计租

	                sbGridRowContent.Append("<scjzye>0</scjzye>");                                                 //上次计租余额
	                sbGridRowContent.Append("<bcjzye>0</bcjzye>");                                                 //本次计租余额
	                // scyjye gets the summed previous balance, and bcyjye gets that sum plus this
	                // receipt's total.
	                sbGridRowContent.Append("<scyjye>" + decOldPrecAmount + "</scyjye>");                            //上次预交余额
	                sbGridRowContent.Append("<bcyjye>" + decAllAmount + "</bcyjye>");                               //本次预交余额

	                string strChargeMode = dtCust.Rows[0]["ChargeMode"].ToString();

	                // A non-empty charge mode from LoadPrecChargeMode for this receipt takes
	                // precedence. Otherwise the ChargeMode column of the first detail row is used,
	                // which is also the value set just above.
	                string mode = LoadPrecChargeMode(lngReceID, LoginSQLConnStr);
	                if (mode != "") { strChargeMode = mode; }
	                else
	                {
	                    strChargeMode = dtCust.Rows[0]["ChargeMode"].ToString();
	                }
	                // The payment mode is prefixed with a fixed label and written without
	                // escaping.
	                string strFKFS = "付款方式：" + strChargeMode;
	                sbGridRowContent.Append("<skfs>" + strFKFS + "</skfs>");

	                string strSKR = dtCust.Rows[0]["UserName"].ToString();
	                // skr always gets the plain user name. Any reprint note is added only to the
	                // later cs field.
	                sbGridRowContent.Append("<skr>" + strSKR + "</skr>");

	                // When the stored print count is above 1, the cs field gets a reprint notice
	                // with the count, the logged-in user's name and the current time. Otherwise a
	                // SetRowHeight command is queued instead.
	                if (PrintTimes > 1)
	                {
	                    strSKR = strSKR + " 第" + PrintTimes + "次打印，请避免重复做帐。补打人：" + LoginUserName + "　" + System.DateTime.Now.ToString() + "";
	                }
	                else
	                {
	                    // The 17 is passed to SetRowHeight with a second argument of 0. It is used
	                    // only for a first print, and this command comes before the
	                    // AddNotPrintCell commands in CommandData.
	                    int iPageMemoCount = 17;
	                    sbGridCMD.Append("<COMMAND> SetRowHeight " + iPageMemoCount + ",0</COMMAND>");
	                }
	                // For a first print, cs holds only the user name.
	                sbGridRowContent.Append("<cs>" + strSKR + "</cs>");

	                sbGridRowContent.Append("</ROW>");

	                // Each command appends an AddNotPrintCell line with a row and column number
	                // for the grid. These commands are stored separately from the row data, in
	                // CommandData.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 2,2</COMMAND>");      //第2行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 3,2</COMMAND>");      //第3行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 4,2</COMMAND>");      //第4行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 4,15</COMMAND>");     //第4行第15列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,2</COMMAND>");      //第5行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,3</COMMAND>");      //第5行第3列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,4</COMMAND>");      //第5行第4列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,5</COMMAND>");      //第5行第5列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,6</COMMAND>");      //第5行第6列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,7</COMMAND>");      //第5行第7列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,8</COMMAND>");      //第5行第8列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,9</COMMAND>");      //第5行第9列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,10</COMMAND>");     //第5行第10列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,11</COMMAND>");     //第5行第11列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,12</COMMAND>");     //第5行第12列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,13</COMMAND>");     //第5行第13列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,14</COMMAND>");     //第5行第14列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,15</COMMAND>");     //第5行第15列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 5,16</COMMAND>");     //第5行第16列空行
	                // The list covers fixed cells across rows 2 to 18. Changing the form means
	                // editing these pairs to match.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 12,2</COMMAND>");     //第12行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 12,4</COMMAND>");     //第12行第4列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 12,11</COMMAND>");    //第12行第11列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 13,2</COMMAND>");     //第13行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 13,7</COMMAND>");     //第13行第7列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 13,11</COMMAND>");    //第13行第11列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 14,2</COMMAND>");     //第14行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 14,7</COMMAND>");     //第14行第7列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 14,11</COMMAND>");    //第14行第11列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 15,2</COMMAND>");     //第15行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 16,2</COMMAND>");     //第16行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 16,4</COMMAND>");     //第16行第4列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 16,11</COMMAND>");    //第16行第11列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 18,2</COMMAND>");     //第18行第2列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 18,8</COMMAND>");     //第18行第8列空行
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell 18,14</COMMAND>");    //第18行第14列空行


	                //打印表
	                DBComTables.Charges.TbReportPreReceipt objReceiptPreReceipt = new DBComTables.Charges.TbReportPreReceipt();
	                objReceiptPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
	                // The record fields are filled in the same way as in the other layouts. Here
	                // CommandData carries the SetRowHeight and AddNotPrintCell commands built
	                // above.
	                objReceiptPreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
	                objReceiptPreReceipt.UserCode = LoginUserCode;
	                objReceiptPreReceipt.IsEmpty = -1;
	                objReceiptPreReceipt.BillsSign = dtCust.Rows[0]["BillsSign"].ToString();
	                objReceiptPreReceipt.Rowdata = sbGridRowContent.ToString();
	                objReceiptPreReceipt.CommandData = sbGridCMD.ToString();
	                // One record is inserted per call. Calling again for the same receipt inserts
	                // another record, as far as this code shows.
	                myRule.HSPR_Report_PreReceipt_Insert(ref objReceiptPreReceipt);                               //插入打印表 
	            }
	        }
	    }

	    /// <summary>
	    /// 长临□表
	    /// </summary>
	    public void CreReceiptPrePrintB3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
	    {
	        // An empty or "0" receipt ID does nothing, the same as in the other layouts.
	        if (strReceID == "" || strReceID == "0")
	        {
	        }
	        else
	        {

	            string strSQLExFilter = "";
	            string rowTagFy = "";
	            int iCommID = 0;
	            long lngReceID = 0;

	            iCommID = AppGlobal.StrToInt(LoginCommID);
	            lngReceID = AppGlobal.StrToLong(strReceID);
	            // Same filter fragment as the other layouts, built from the parsed community and
	            // receipt IDs.
	            strSQLExFilter += " and CommID = " + iCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

	            StringBuilder sbGridRowContent = new StringBuilder("");
	            StringBuilder sbGridCMD = new StringBuilder("");

	            DBComTables.Charges.TbHSPRPreCostsDetail _Entity = new DBComTables.Charges.TbHSPRPreCostsDetail();
	            _Entity.SQLEx = strSQLExFilter;

	            BusinessRule.TWBusinRule myRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
	            DataTable dtCust = myRule.HSPR_PreCostsDetail_Base_Filter(ref _Entity);//查询该用户信息

	            int iRowCount = 0;
	            decimal OldMoney = 0;                             //记录合计金额
	            if (dtCust.Rows.Count > 0)
	            {
	                //打印模板
	                int PrintTimes = AppGlobal.StrToInt(dtCust.Rows[0]["PrintTimes"].ToString());

	                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  		//小区"
	                string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //单位名称"

	                //增加页首
	                sbGridRowContent.Append("<ROW>");
	                // The date uses runs of ordinary spaces for layout. Month and day are not
	                // zero-padded.
	                sbGridRowContent.Append("<nyr>            " + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Year + "      " + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Month + "      " + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Day + "　　　               </nyr>");
                    // The yqr field runs the escaped community name and room sign together with no
                    // separator, then two spaces and the customer name.
                    sbGridRowContent.Append("<yqr>　　　　  " + System.Security.SecurityElement.Escape(strCommName) + System.Security.SecurityElement.Escape(dtCust.Rows[0]["RoomSign"].ToString()) + "  " + System.Security.SecurityElement.Escape(dtCust.Rows[0]["CustName"].ToString()) + "　　　　</yqr>");

	                //增加表体
	                for (int i = 0; i < dtCust.Rows.Count; i++)
	                {
	                    iRowCount += 1;
	                    rowTagFy = "fy" + iRowCount.ToString();
	                    //费用名称
	                    if (dtCust.Rows[i]["RepCostNames"].ToString() != "")
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(dtCust.Rows[i]["RepCostNames"].ToString()) + "</" + rowTagFy + ">");
	                    }
	                    else
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">全部费用</" + rowTagFy + ">");
	                    }

	                    rowTagFy = "zy" + iRowCount.ToString();
	                    string strRemark = "";
	                    // The remark is the accounting-method label followed directly by the memo,
	                    // the same as in the first layout.
	                    int iAccountWay = 0;
	                    iAccountWay = AppGlobal.StrToInt(dtCust.Rows[i]["AccountWay"].ToString());
	                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
	                    {
	                        strRemark += "预交收款";
	                    }
	                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
	                    {
	                        strRemark += "预交余额退款";
	                    }
	                    if (dtCust.Rows[i]["PrecMemo"].ToString() != "")
	                    {
	                        strRemark += dtCust.Rows[i]["PrecMemo"].ToString();
	                    }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(strRemark) + "</" + rowTagFy + ">");

	                    rowTagFy = "je" + iRowCount.ToString();
	                    decimal decValue = AppGlobal.StrToDec(dtCust.Rows[i]["PrecAmount"].ToString());
	                    // Negative amounts are flipped before printing and summing. A -30 row adds
	                    // 30 to the total.
	                    if (decValue < 0) { decValue = decimal.Zero - decValue; }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + decValue + "</" + rowTagFy + ">");
	                    OldMoney += decValue;
	                }
	                // This layout pads up to seven body slots instead of five. With four rows, i
	                // runs 5 to 7 and emits empty tags for slots 5, 6 and 7.
	                for (int i = iRowCount + 1; i <= 7; i++)
	                {
	                    rowTagFy = "fy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "zy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "je" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                }

	                //增加页脚
	                sbGridRowContent.Append("<dxss>" + OldMoney + "</dxss>");
	                // Both footer amount tags get the same absolute-value total.
	                sbGridRowContent.Append("<xxss>" + OldMoney + "</xxss>");
	                sbGridRowContent.Append("<skr>　　 　　　　　　　　　　　　　　　　　 　 " + dtCust.Rows[0]["UserName"].ToString() + "</skr>");

	                sbGridRowContent.Append("</ROW>");
	                // These commands give the grid row as an expression over the $RowNum$
	                // placeholder with a stride of 13. With the placeholder equal to 1, 5+(13*1)
	                // targets row 18, and 13+(13*1) targets row 26.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
	                // The rows 13, 14 and 15 plus multiples of 13 are specific to this layout. The
	                // fourth layout uses 11, 12 and 13 instead.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),3</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 14+(13* $RowNum$ )),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 15+(13* $RowNum$ )),5</COMMAND>");


	                //打印表
	                DBComTables.Charges.TbReportPreReceipt objReceiptPreReceipt = new DBComTables.Charges.TbReportPreReceipt();
	                objReceiptPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
	                objReceiptPreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
	                objReceiptPreReceipt.UserCode = LoginUserCode;
	                objReceiptPreReceipt.IsEmpty = -1;
	                objReceiptPreReceipt.BillsSign = dtCust.Rows[0]["BillsSign"].ToString();
	                objReceiptPreReceipt.Rowdata = sbGridRowContent.ToString();
	                objReceiptPreReceipt.CommandData = sbGridCMD.ToString();
	                // The record is inserted with the $RowNum$ commands stored as text, exactly as
	                // appended.
	                myRule.HSPR_Report_PreReceipt_Insert(ref objReceiptPreReceipt);                               //插入打印表 
	            }
	        }
	    }

	    /// <summary>
	    ///其他凭证格式
	    /// </summary>
	    public void CreReceiptPrePrintB4(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
	    {
	        // An empty or "0" receipt ID skips everything, the same as in the other layouts.
	        if (strReceID == "" || strReceID == "0")
	        {
	        }
	        else
	        {

	            string strSQLExFilter = "";
	            string rowTagFy = "";
	            int iCommID = 0;
	            long lngReceID = 0;

	            iCommID = AppGlobal.StrToInt(LoginCommID);
	            lngReceID = AppGlobal.StrToLong(strReceID);
	            // Same filter as the other layouts: community, receipt, not deleted, and
	            // SourceType 0 or NULL.
	            strSQLExFilter += " and CommID = " + iCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

	            StringBuilder sbGridRowContent = new StringBuilder("");
	            StringBuilder sbGridCMD = new StringBuilder("");

	            DBComTables.Charges.TbHSPRPreCostsDetail _Entity = new DBComTables.Charges.TbHSPRPreCostsDetail();
	            _Entity.SQLEx = strSQLExFilter;

	            BusinessRule.TWBusinRule myRule = new BusinessRule.TWBusinRule(LoginSQLConnStr);
	            DataTable dtCust = myRule.HSPR_PreCostsDetail_Base_Filter(ref _Entity);//查询该用户信息

	            int iRowCount = 0;
	            decimal OldMoney = 0;                             //记录合计金额
	            if (dtCust.Rows.Count > 0)
	            {
	                //打印模板
	                int PrintTimes = AppGlobal.StrToInt(dtCust.Rows[0]["PrintTimes"].ToString());

	                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  		//小区"
	                string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //单位名称"

	                //增加页首
	                sbGridRowContent.Append("<ROW>");
	                // The date is split into year, month and day with full-width spacing, the same
	                // as in the first layout.
	                sbGridRowContent.Append("<nyr>" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Year + "　　" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Month + "　　" + AppGlobal.StrToDate(dtCust.Rows[0]["PrecDate"].ToString()).Day + "　　　　　　</nyr>");
                    // Customer name and room sign sit between runs of full-width spaces, with each
                    // value escaped on its own.
                    sbGridRowContent.Append("<yqr>　　　　　　　　　　" + System.Security.SecurityElement.Escape(dtCust.Rows[0]["CustName"].ToString()) + "　　　　　　　" + System.Security.SecurityElement.Escape(dtCust.Rows[0]["RoomSign"].ToString()) + "　　　　</yqr>");

	                //增加表体
	                for (int i = 0; i < dtCust.Rows.Count; i++)
	                {
	                    iRowCount += 1;
	                    rowTagFy = "fy" + iRowCount.ToString();
	                    //费用名称
	                    if (dtCust.Rows[i]["RepCostNames"].ToString() != "")
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(dtCust.Rows[i]["RepCostNames"].ToString()) + "</" + rowTagFy + ">");
	                    }
	                    else
	                    {
	                        sbGridRowContent.Append("<" + rowTagFy + ">全部费用</" + rowTagFy + ">");
	                    }

	                    rowTagFy = "zy" + iRowCount.ToString();
	                    string strRemark = "";
	                    int iAccountWay = 0;
	                    // The remark label depends on the accounting method, and any memo is
	                    // appended without a separator.
	                    iAccountWay = AppGlobal.StrToInt(dtCust.Rows[i]["AccountWay"].ToString());
	                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
	                    {
	                        strRemark += "预交收款";
	                    }
	                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
	                    {
	                        strRemark += "预交余额退款";
	                    }
	                    if (dtCust.Rows[i]["PrecMemo"].ToString() != "")
	                    {
	                        strRemark += dtCust.Rows[i]["PrecMemo"].ToString();
	                    }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + System.Security.SecurityElement.Escape(strRemark) + "</" + rowTagFy + ">");

	                    rowTagFy = "je" + iRowCount.ToString();
	                    decimal decValue = AppGlobal.StrToDec(dtCust.Rows[i]["PrecAmount"].ToString());
	                    // Amounts are printed and summed as absolute values.
	                    if (decValue < 0) { decValue = decimal.Zero - decValue; }
	                    sbGridRowContent.Append("<" + rowTagFy + ">" + decValue + "</" + rowTagFy + ">");
	                    OldMoney += decValue;
	                }
	                // Pads to five body slots. With five or more rows no empty tags are added.
	                for (int i = iRowCount + 1; i <= 5; i++)
	                {
	                    rowTagFy = "fy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "zy" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                    rowTagFy = "je" + i.ToString();
	                    sbGridRowContent.Append("<" + rowTagFy + "></" + rowTagFy + ">");
	                }

	                //增加页脚
	                sbGridRowContent.Append("<dxss>" + OldMoney + "</dxss>");
	                // Both footer tags receive the same total, followed by the user name from the
	                // first row after fixed spacing.
	                sbGridRowContent.Append("<xxss>" + OldMoney + "</xxss>");
	                sbGridRowContent.Append("<skr>　　 　　　　　　　　　　　　　　　　　 　 " + dtCust.Rows[0]["UserName"].ToString() + "</skr>");

	                sbGridRowContent.Append("</ROW>");

	                // These use the same 13-row stride as the third layout. The first three
	                // commands match it, while the later rows use offsets 11, 12 and 13.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
	                // With the placeholder equal to 0, these target rows 11, 11, 12 and 13 in
	                // columns 2, 3, 2 and 5.
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
	                sbGridCMD.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");


	                //打印表
	                DBComTables.Charges.TbReportPreReceipt objReceiptPreReceipt = new DBComTables.Charges.TbReportPreReceipt();
	                objReceiptPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
	                objReceiptPreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
	                objReceiptPreReceipt.UserCode = LoginUserCode;
	                objReceiptPreReceipt.IsEmpty = -1;
	                objReceiptPreReceipt.BillsSign = dtCust.Rows[0]["BillsSign"].ToString();
	                objReceiptPreReceipt.Rowdata = sbGridRowContent.ToString();
	                objReceiptPreReceipt.CommandData = sbGridCMD.ToString();
	                // The record is stored in the same way as the other layouts, with only the row
	                // content and command text differing.
	                myRule.HSPR_Report_PreReceipt_Insert(ref objReceiptPreReceipt);                               //插入打印表 
	            }
	        }
	    }
	    #endregion
    }
}
