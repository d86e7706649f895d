/*
 * Builds print data for four pre-payment receipt layouts from the detail rows of one receipt ID,
 * and stores each result as a pre-receipt report record. Each public method takes the same login
 * parameters and filters the detail table by community, receipt ID, IsDelete = 0 and SourceType 0
 * (null counts as 0). Each returns without writing anything when the ID is empty or "0", or when
 * no rows match. Header fields come from the first row, and each row adds a numbered group of tags
 * holding its absolute amount. Unused slots up to a fixed count get empty tags, and the sum of the
 * absolute amounts fills the total tags. The methods share no state: each builds its own
 * StringBuilders and TWBusinRule objects and ends with one HSPR_Report_PreReceipt_Insert call that
 * carries the XML in Rowdata and CommandData.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod :RepRecInterFace
    {
        /// <summary>
        /// 打印预交款明细
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode">集团代号</param>
        /// <param name="LoginCommID">登录小区ID</param>
        /// <param name="LoginUserName">登录用户</param>
        /// <param name="LoginUserCode">登录用户代码</param>
        /// <param name="strReceID">预交款单号</param>
        public void CreReceiptPrePrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Returns before any database work when the receipt ID is empty or exactly "0", so no
            // report record is created for it. Any other text goes on to numeric parsing below.
            if (strReceID == "" || strReceID == "0")
            { return; }
            string SQLExHSPR_PreCostsDetail = "";
            string sValue = "";
            // Both IDs are parsed into numbers before they are joined into the filter text, so
            // only the parsed values appear in it. The fragment starts with " and", so it forms a
            // valid condition only when placed after an existing one.
            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);
            SQLExHSPR_PreCostsDetail += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            // XMLRow collects the single ROW element. XMLCommand is never appended to in this
            // method, so the record's CommandData is stored as an empty string.
            StringBuilder XMLRow = new StringBuilder("");
            StringBuilder XMLCommand = new StringBuilder("");

            TbHSPRPreCostsDetail HSPRPreCostsDetail = new TbHSPRPreCostsDetail();
            HSPRPreCostsDetail.SQLEx = SQLExHSPR_PreCostsDetail;
            // With zero matching rows the whole block below is skipped and the method ends without
            // inserting a record or reporting anything.
            DataTable dtPreCostsDetail = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCostsDetail_Base_Filter(ref HSPRPreCostsDetail);

            // iIndexPreCostsDetail becomes the 1-based slot number used in tag names, and dHSValue
            // accumulates the absolute amounts of all rows.
            int iIndexPreCostsDetail = 0;
            decimal dHSValue = 0;
            if (dtPreCostsDetail.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(dtPreCostsDetail.Rows[0]["PrintTimes"].ToString());
                string sCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string sCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                XMLRow.Append("<ROW>");
                // Header values come only from the first row. The receipt date is parsed three
                // times to emit year, month and day as plain integers, so month and day carry no
                // leading zero.
                XMLRow.Append("<year>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                XMLRow.Append("<month>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                XMLRow.Append("<day>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Day + "</day>");

                // Customer name and room sign are joined with three full-width spaces and then
                // escaped as one string, so any XML special character in either becomes an entity
                // reference.
                XMLRow.Append("<yqr>" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["CustName"].ToString() + "　　　" + dtPreCostsDetail.Rows[0]["RoomSign"].ToString()) + "</yqr>");

                // Row n (1-based) produces the tags fyn, zyn and jen. The count is not capped
                // here, so a fifth row still emits fy5, zy5 and je5, even though padding below
                // stops at slot 4.
                for (int iPreCostsDetailRows = 0; iPreCostsDetailRows < dtPreCostsDetail.Rows.Count; iPreCostsDetailRows++)
                {
                    iIndexPreCostsDetail++;

                    sValue = "fy" + iIndexPreCostsDetail.ToString();
                    // A row with empty RepCostNames prints the fixed text "全部费用" (all charges) in
                    // its fy slot instead.
                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString() != "")
                    {
                        XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString()) + "</" + sValue + ">");
                    }
                    else
                    {
                        XMLRow.Append("<" + sValue + ">全部费用</" + sValue + ">");
                    }

                    sValue = "zy" + iIndexPreCostsDetail.ToString();

                    // The summary is a label chosen by AccountWay, followed directly by the memo
                    // with no separator. PreCosts gives "预交收款" and PreRefund gives "预交余额退款". Any
                    // other AccountWay value gives no label, so the summary is just the memo, or
                    // empty when there is none.
                    string sZY = "";
                    int AccountWay = 0;
                    AccountWay = AppGlobal.StrToInt(dtPreCostsDetail.Rows[iPreCostsDetailRows]["AccountWay"].ToString());
                    if (AccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sZY += "预交收款";
                    }
                    if (AccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sZY += "预交余额退款";
                    }

                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString() != "")
                    {
                        sZY += dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString();
                    }

                    XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(sZY) + "</" + sValue + ">");

                    sValue = "je" + iIndexPreCostsDetail.ToString();

                    // Negative amounts are printed and summed as their absolute value. A refund
                    // row of -200 therefore shows 200 and adds 200 to the total rather than
                    // subtracting it.
                    decimal jea = AppGlobal.StrToDec(dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecAmount"].ToString());
                    if (jea < 0)
                    {
                        jea = 0 - jea;
                    }
                    // The decimal is written with its own ToString, so it keeps whatever scale it
                    // was parsed with, e.g. 100.00 stays "100.00".
                    XMLRow.Append("<" + sValue + ">" + jea + "</" + sValue + ">");

                    dHSValue += jea;
                }
                // Pads unused slots up to 4 with empty tags, so the template receives fy1–fy4,
                // zy1–zy4 and je1–je4. With one row, slots 2–4 are blank; with four or more rows
                // the loop runs zero times.
                for (int iIndex = iIndexPreCostsDetail + 1; iIndex <= 4; iIndex++)
                {
                    sValue = "fy" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "zy" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "je" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");
                }

                // Both total tags receive the same numeric sum, and no conversion to words happens
                // here. For example, rows of 300 and -200 give 500 in each.
                XMLRow.Append("<dxss>" + dHSValue + "</dxss>");
                XMLRow.Append("<xxss>" + dHSValue + "</xxss>");

                // The operator name is taken from the first detail row only.
                XMLRow.Append("<skr>" + dtPreCostsDetail.Rows[0]["UserName"].ToString() + "</skr>");
                XMLRow.Append("</ROW>");


                // The record stores the parsed community ID, the server's current local date as
                // yyyy-MM-dd text, the login user code, IsEmpty fixed at -1 and the first row's
                // BillsSign.
                TbReportPreReceipt ReportPreReceipt = new TbReportPreReceipt();

                ReportPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                ReportPreReceipt.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                ReportPreReceipt.UserCode = LoginUserCode;
                ReportPreReceipt.IsEmpty = -1;
                ReportPreReceipt.BillsSign = dtPreCostsDetail.Rows[0]["BillsSign"].ToString();
                // Rowdata holds exactly one ROW element, whatever the number of detail rows.
                ReportPreReceipt.Rowdata = XMLRow.ToString();
                ReportPreReceipt.CommandData = XMLCommand.ToString();
                (new TWBusinRule(LoginSQLConnStr)).HSPR_Report_PreReceipt_Insert(ref ReportPreReceipt);
            }
        }
        /// <summary>
        /// 打印预交款明细
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode">集团代号</param>
        /// <param name="LoginCommID">登录小区ID</param>
        /// <param name="LoginUserName">登录用户</param>
        /// <param name="LoginUserCode">登录用户代码</param>
        /// <param name="strReceID">预交款单号</param>
        public void CreReceiptPrePrint_JWL(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Same entry rule as CreReceiptPrePrint_XC: an empty or "0" receipt ID ends the call
            // with nothing written.
            if (strReceID == "" || strReceID == "0")
            { return; }
            string SQLExHSPR_PreCostsDetail = "";
            string sValue = "";
            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);
            // Builds the same filter as the other methods, from the parsed community and receipt
            // IDs.
            SQLExHSPR_PreCostsDetail += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            StringBuilder XMLRow = new StringBuilder("");
            StringBuilder XMLCommand = new StringBuilder("");

            TbHSPRPreCostsDetail HSPRPreCostsDetail = new TbHSPRPreCostsDetail();
            HSPRPreCostsDetail.SQLEx = SQLExHSPR_PreCostsDetail;
            // Zero matching rows skip all output, and no record is inserted.
            DataTable dtPreCostsDetail = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCostsDetail_Base_Filter(ref HSPRPreCostsDetail);

            int iIndexPreCostsDetail = 0;
            decimal dHSValue = 0;
            if (dtPreCostsDetail.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(dtPreCostsDetail.Rows[0]["PrintTimes"].ToString());
                // The community name fetched here fills the xqm tag further down.
                string sCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string sCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                XMLRow.Append("<ROW>");
                // Date parts go into the nian, yue and ri tags. The values are the same unpadded
                // integers the XC layout writes as year, month and day.
                XMLRow.Append("<nian>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Year + "</nian>");
                XMLRow.Append("<yue>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Month + "</yue>");
                XMLRow.Append("<ri>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Day + "</ri>");

                // Unlike the XC layout, name and room sign are escaped separately and joined by a
                // single full-width space.
                XMLRow.Append("<yqr>" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["CustName"].ToString()) + "　" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                XMLRow.Append("<xqm>" + System.Security.SecurityElement.Escape(sCommName) + "</xqm>");
                // pjh carries the first row's BillsSign, which is the same value later stored in
                // the record's BillsSign.
                XMLRow.Append("<pjh>" + dtPreCostsDetail.Rows[0]["BillsSign"].ToString() + "</pjh>");

                // Row handling matches CreReceiptPrePrint_XC: fy gets the cost names or "全部费用", zy
                // gets the label plus the memo, and je gets the absolute amount.
                for (int iPreCostsDetailRows = 0; iPreCostsDetailRows < dtPreCostsDetail.Rows.Count; iPreCostsDetailRows++)
                {
                    iIndexPreCostsDetail++;

                    sValue = "fy" + iIndexPreCostsDetail.ToString();
                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString() != "")
                    {
                        XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString()) + "</" + sValue + ">");
                    }
                    else
                    {
                        XMLRow.Append("<" + sValue + ">全部费用</" + sValue + ">");
                    }

                    sValue = "zy" + iIndexPreCostsDetail.ToString();

                    string sZY = "";
                    int AccountWay = 0;
                    // An AccountWay matching neither constant adds no label, leaving only the memo
                    // text.
                    AccountWay = AppGlobal.StrToInt(dtPreCostsDetail.Rows[iPreCostsDetailRows]["AccountWay"].ToString());
                    if (AccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sZY += "预交收款";
                    }
                    if (AccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sZY += "预交余额退款";
                    }

                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString() != "")
                    {
                        sZY += dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString();
                    }

                    XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(sZY) + "</" + sValue + ">");

                    sValue = "je" + iIndexPreCostsDetail.ToString();

                    // Refund rows with negative amounts are shown and summed as positive values.
                    decimal jea = AppGlobal.StrToDec(dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecAmount"].ToString());
                    if (jea < 0)
                    {
                        jea = 0 - jea;
                    }
                    XMLRow.Append("<" + sValue + ">" + jea + "</" + sValue + ">");

                    dHSValue += jea;
                }
                // This layout pads up to 5 slots, so with two rows, slots 3–5 get empty fy, zy and
                // je tags.
                for (int iIndex = iIndexPreCostsDetail + 1; iIndex <= 5; iIndex++)
                {
                    sValue = "fy" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "zy" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "je" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");
                }

                XMLRow.Append("<dxss>" + dHSValue + "</dxss>");
                XMLRow.Append("<xxss>" + dHSValue + "</xxss>");

                XMLRow.Append("<skr>" + dtPreCostsDetail.Rows[0]["UserName"].ToString() + "</skr>");
                XMLRow.Append("</ROW>");

                // Six AddNotPrintCell commands go into CommandData. Each row expression is a base
                // number plus 13 * $RowNum$, and $RowNum$ stays as literal text because nothing in
                // this method replaces it.
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");


                TbReportPreReceipt ReportPreReceipt = new TbReportPreReceipt();

                // Same record fields as the XC layout, but here CommandData carries the six
                // commands built above.
                ReportPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                ReportPreReceipt.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                ReportPreReceipt.UserCode = LoginUserCode;
                ReportPreReceipt.IsEmpty = -1;
                ReportPreReceipt.BillsSign = dtPreCostsDetail.Rows[0]["BillsSign"].ToString();
                ReportPreReceipt.Rowdata = XMLRow.ToString();
                ReportPreReceipt.CommandData = XMLCommand.ToString();
                (new TWBusinRule(LoginSQLConnStr)).HSPR_Report_PreReceipt_Insert(ref ReportPreReceipt);
            }
        }
        /// <summary>
        /// 打印预交款明细
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode">集团代号</param>
        /// <param name="LoginCommID">登录小区ID</param>
        /// <param name="LoginUserName">登录用户</param>
        /// <param name="LoginUserCode">登录用户代码</param>
        /// <param name="strReceID">预交款单号</param>
        public void CreReceiptPrePrint_RXFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID returns before any query.
            if (strReceID == "" || strReceID == "0")
            { return; }
            string SQLExHSPR_PreCostsDetail = "";
            string sValue = "";

            StringBuilder XMLRow = new StringBuilder("");
            StringBuilder XMLCommand = new StringBuilder("");

            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);
            // Filter text is built from the parsed IDs only, with the same conditions as the other
            // layouts.
            SQLExHSPR_PreCostsDetail += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            TbHSPRPreCostsDetail HSPRPreCostsDetail = new TbHSPRPreCostsDetail();
            HSPRPreCostsDetail.SQLEx = SQLExHSPR_PreCostsDetail;
            // When this returns no rows, nothing below runs and no record is stored.
            DataTable dtPreCostsDetail = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCostsDetail_Base_Filter(ref HSPRPreCostsDetail);


            int iIndexPreCostsDetail = 0;
            decimal dHSValue = 0;
            if (dtPreCostsDetail.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(dtPreCostsDetail.Rows[0]["PrintTimes"].ToString());
                string sCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string sCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                XMLRow.Append("<ROW>");
                // yqr holds only the customer name, with no room sign. The date is one skrq string
                // in the "yyyy年MM月dd日" pattern, so month and day are zero-padded, e.g. month 3
                // appears as 03.
                XMLRow.Append("<yqr>" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["CustName"].ToString()) + "</yqr>");
                XMLRow.Append("<skrq>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日") + "</skrq>");

                // yje is reassigned from OldPrecAmount on every row, so after the loop it holds
                // only the last row's value; with a single row it is simply that row's
                // OldPrecAmount.
                decimal yje = 0;

                for (int iPreCostsDetailRows = 0; iPreCostsDetailRows < dtPreCostsDetail.Rows.Count; iPreCostsDetailRows++)
                {
                    iIndexPreCostsDetail++;

                    // Row tags in this layout are fymcn, fyqjn and jen, with the cost-name
                    // fallback "全部费用" as in the other layouts.
                    sValue = "fymc" + iIndexPreCostsDetail.ToString();
                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString() != "")
                    {
                        XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString()) + "</" + sValue + ">");
                    }
                    else
                    {
                        XMLRow.Append("<" + sValue + ">全部费用</" + sValue + ">");
                    }

                    sValue = "fyqj" + iIndexPreCostsDetail.ToString();


                    // A colon is inserted after each "预交期间" in the memo, and
                    // AppGlobal.GetStanMemoValue is then asked for the value under that key. The
                    // fyqjn tag is written only for a non-empty result, so such a row has no fyqj
                    // tag at all, because padding covers only unused slots.
                    string sZY = dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString().Replace("预交期间", "预交期间:");
                    sZY = AppGlobal.GetStanMemoValue(sZY, "预交期间");

                    if (sZY != "")
                    {
                        XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(sZY) + "</" + sValue + ">");
                    }

                    yje = AppGlobal.StrToDec(dtPreCostsDetail.Rows[iPreCostsDetailRows]["OldPrecAmount"].ToString());

                    sValue = "je" + iIndexPreCostsDetail.ToString();

                    // Amounts are made non-negative before printing and summing, exactly as in the
                    // other layouts.
                    decimal jea = AppGlobal.StrToDec(dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecAmount"].ToString());
                    if (jea < 0)
                    {
                        jea = 0 - jea;
                    }
                    XMLRow.Append("<" + sValue + ">" + jea + "</" + sValue + ">");

                    dHSValue += jea;
                }
                // Pads to 5 slots with empty fymc, fyqj and je tags; with five or more rows
                // nothing is added.
                for (int iIndex = iIndexPreCostsDetail + 1; iIndex <= 5; iIndex++)
                {
                    sValue = "fymc" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "fyqj" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "je" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");
                }



                // jet is yje minus the total. For example, a last-row OldPrecAmount of 500 with a
                // total of 300 gives scyjye 200 and bcyjye 500.
                decimal jet = yje - dHSValue;


                // Four total tags all receive the same sum, while dxcx, xxcx, bccd, bcjz, scjzye
                // and bcjzye are written as a fixed 0.
                XMLRow.Append("<dxys>" + dHSValue + "</dxys>");
                XMLRow.Append("<xxys>" + dHSValue + "</xxys>");
                XMLRow.Append("<dxcx>0</dxcx>");
                XMLRow.Append("<xxcx>0</xxcx>");
                XMLRow.Append("<dxss>" + dHSValue + "</dxss>");
                XMLRow.Append("<xxss>" + dHSValue + "</xxss>");
                XMLRow.Append("<bccd>0</bccd>");
                XMLRow.Append("<bcjz>0</bcjz>");
                XMLRow.Append("<scjzye>0</scjzye>");
                XMLRow.Append("<bcjzye>0</bcjzye>");
                XMLRow.Append("<scyjye>" + jet + "</scyjye>");
                XMLRow.Append("<bcyjye>" + yje + "</bcyjye>");

                // The payment mode starts as the first row's ChargeMode. A non-empty result from
                // LoadChargeMode for this receipt ID replaces it; an empty result leaves the first
                // row's ChargeMode in place.
                string skfs = dtPreCostsDetail.Rows[0]["ChargeMode"].ToString();
                string zfbfs = LoadChargeMode(lngReceID, LoginSQLConnStr);

                if (zfbfs != "")
                {
                    skfs = zfbfs;
                }
                else
                {
                    skfs = dtPreCostsDetail.Rows[0]["ChargeMode"].ToString();
                }

                XMLRow.Append("<skfs>" + skfs + "</skfs>");
                // The first row's UserName goes into jkr1, and the customer name is written again,
                // escaped, into jkr2.
                string skr = dtPreCostsDetail.Rows[0]["UserName"].ToString();

                XMLRow.Append("<jkr1>" + skr + "</jkr1>");
                XMLRow.Append("<jkr2>" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["CustName"].ToString()) + "</jkr2>");
                XMLRow.Append("</ROW>");

                // The stored record has an empty CommandData, because no commands are built in
                // this layout.
                TbReportPreReceipt ReportPreReceipt = new TbReportPreReceipt();

                ReportPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                ReportPreReceipt.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                ReportPreReceipt.UserCode = LoginUserCode;
                ReportPreReceipt.IsEmpty = -1;
                ReportPreReceipt.CommandData = XMLCommand.ToString();
                ReportPreReceipt.BillsSign = dtPreCostsDetail.Rows[0]["BillsSign"].ToString();
                ReportPreReceipt.Rowdata = XMLRow.ToString();
                (new TWBusinRule(LoginSQLConnStr)).HSPR_Report_PreReceipt_Insert(ref ReportPreReceipt);
            }
        }
        /// <summary>
        /// 电子小票打印预交款明细
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode">集团代号</param>
        /// <param name="LoginCommID">登录小区ID</param>
        /// <param name="LoginUserName">登录用户</param>
        /// <param name="LoginUserCode">登录用户代码</param>
        /// <param name="strReceID">预交款单号</param>
        public void CreReceiptPrePrintD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID returns before any work, so no record is written.
            if (strReceID == "" || strReceID == "0")
            { return; }
            string SQLExHSPR_PreCostsDetail = "";
            string sValue = "";

            // Three parallel arrays of nine tag names each. Index 0 receives the last character of
            // a digit string, index 1 the one before it, and so on. A string longer than nine
            // characters would index past the end and throw IndexOutOfRangeException.
            string[] digitTags = { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            string[] lowerTags = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };
            string[] upperTags = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };

            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);
            // Same detail filter as the other layouts, built from the parsed IDs.
            SQLExHSPR_PreCostsDetail += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            StringBuilder XMLRow = new StringBuilder("");
            StringBuilder XMLCommand = new StringBuilder("");

            TbHSPRPreCostsDetail HSPRPreCostsDetail = new TbHSPRPreCostsDetail();
            HSPRPreCostsDetail.SQLEx = SQLExHSPR_PreCostsDetail;
            // With no matching rows, the block is skipped and the method ends without a record.
            DataTable dtPreCostsDetail = (new TWBusinRule(LoginSQLConnStr)).HSPR_PreCostsDetail_Base_Filter(ref HSPRPreCostsDetail);


            int iIndexPreCostsDetail = 0;
            decimal dHSValue = 0;
            if (dtPreCostsDetail.Rows.Count > 0)
            {
                int iPrintTimes = AppGlobal.StrToInt(dtPreCostsDetail.Rows[0]["PrintTimes"].ToString());
                string sCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string sCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                XMLRow.Append("<ROW>");

                // Year, month and day come from the first row's date as unpadded integers.
                XMLRow.Append("<year>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                XMLRow.Append("<month>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                XMLRow.Append("<day>" + AppGlobal.StrToDate(dtPreCostsDetail.Rows[0]["PrecDate"].ToString()).Day + "</day>");




                // pjh holds the first row's BillsSign, and yqr is "name(room)" with both parts
                // escaped separately.
                XMLRow.Append("<pjh>" + dtPreCostsDetail.Rows[0]["BillsSign"].ToString() + "</pjh>");
                XMLRow.Append("<yqr>" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtPreCostsDetail.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                // Each row n emits one zyn tag plus one tag per digit of its amount. There is no
                // per-row cap, although padding below assumes at most 3 slots.
                for (int iPreCostsDetailRows = 0; iPreCostsDetailRows < dtPreCostsDetail.Rows.Count; iPreCostsDetailRows++)
                {
                    iIndexPreCostsDetail++;

                    // The summary joins a colon-ended label, the cost names or "全部费用", and the
                    // memo after a semicolon. For example, PreCosts with names "A" and memo "B"
                    // gives "预交收款:A;B"; with no memo it gives "预交收款:A".
                    string sZY = "";
                    int AccountWay = 0;
                    AccountWay = AppGlobal.StrToInt(dtPreCostsDetail.Rows[iPreCostsDetailRows]["AccountWay"].ToString());
                    if (AccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sZY += "预交收款:";
                    }
                    if (AccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sZY += "预交余额退款:";
                    }
                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString() != "")
                    {
                        sZY += dtPreCostsDetail.Rows[iPreCostsDetailRows]["RepCostNames"].ToString();
                    }
                    else
                    {
                        sZY += "全部费用";
                    }

                    if (dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString() != "")
                    {
                        sZY += ";" + dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecMemo"].ToString();
                    }
                    sValue = "zy" + iIndexPreCostsDetail.ToString();
                    XMLRow.Append("<" + sValue + ">" + System.Security.SecurityElement.Escape(sZY) + "</" + sValue + ">");

                    // The absolute value is used, so refund rows print and sum as positive
                    // amounts.
                    decimal jea = AppGlobal.StrToDec(dtPreCostsDetail.Rows[iPreCostsDetailRows]["PrecAmount"].ToString());
                    if (jea < 0)
                    {
                        jea = 0 - jea;
                    }

                    // The '.' is removed, and the digits are written from the last one backwards.
                    // For example, 123.45 becomes "12345", giving f=5, j=4, y=3, s=2, b=1 for that
                    // slot. The digit count depends on the decimal's scale (100 yields 3
                    // characters, 100.00 yields 5), and positions past the digit count get no tag
                    // for that row.
                    char[] amountDigits = jea.ToString().Replace(".", "").ToCharArray();

                    for (int iIndex = amountDigits.Length - 1; iIndex >= 0; iIndex--)
                    {
                        sValue = digitTags[amountDigits.Length - 1 - iIndex] + iIndexPreCostsDetail.ToString();
                        XMLRow.Append("<" + sValue + ">" + amountDigits[iIndex].ToString() + "</" + sValue + ">");
                    }
                    // The total adds the non-negative amounts in row order.
                    dHSValue += jea;
                }
                // Slots after the last row, up to 3, receive an empty zy tag and all nine digit
                // tags. Used slots do not get empty tags for digit positions beyond their own
                // length.
                for (int iIndex = iIndexPreCostsDetail + 1; iIndex <= 3; iIndex++)
                {
                    sValue = "zy" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");



                    sValue = "bw" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "sw" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "w" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "q" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");

                    sValue = "b" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");


                    sValue = "s" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");


                    sValue = "y" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");


                    sValue = "j" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");


                    sValue = "f" + iIndex.ToString();
                    XMLRow.Append("<" + sValue + "></" + sValue + ">");


                }

                // The total goes through the same dot removal as the row amounts. Its characters
                // and those from AppGlobal.GetNumCHN are each written last-first, so xxf gets the
                // final digit; a total of 123.45 yields xxf 5, xxj 4, xxy 3, xxs 2, xxb 1.
                string s = dHSValue.ToString().Replace(".", "");
                string d = AppGlobal.GetNumCHN(dHSValue.ToString());
                char[] totalDigits = s.ToCharArray();
                char[] totalChnDigits = d.ToCharArray();
                // Upper-case tags are filled for as many positions as GetNumCHN returns
                // characters, and more than nine would run past upperTags.
                for (int iIndex = totalChnDigits.Length - 1; iIndex >= 0; iIndex--)
                {
                    XMLRow.Append("<" + upperTags[totalChnDigits.Length - 1 - iIndex] + ">" + totalChnDigits[iIndex].ToString() + "</" + upperTags[totalChnDigits.Length - 1 - iIndex] + ">");
                }
                for (int iIndex = totalDigits.Length - 1; iIndex >= 0; iIndex--)
                {
                    XMLRow.Append("<" + lowerTags[totalDigits.Length - 1 - iIndex] + ">" + totalDigits[iIndex].ToString() + "</" + lowerTags[totalDigits.Length - 1 - iIndex] + ">");
                }

                // bz combines the first row's ChargeMode and the numeric total. LoadChargeMode is
                // not consulted in this layout, so a payment-mode override used by
                // CreReceiptPrePrint_RXFP does not apply here.
                string bzj = "收款方式:" + dtPreCostsDetail.Rows[0]["ChargeMode"].ToString();
                bzj += ";金额:" + dHSValue.ToString();

                XMLRow.Append("<bz>" + bzj + "</bz>");

                // The operator name is taken from the first detail row.
                XMLRow.Append("<skr>" + dtPreCostsDetail.Rows[0]["UserName"].ToString() + "</skr>");
                XMLRow.Append("</ROW>");

                // Thirty-five AddNotPrintCell commands are written, each as a base number plus 12
                // * $RowNum$. $RowNum$ stays as literal text in CommandData because nothing here
                // substitutes it.
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 2+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),9</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),12</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),15</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),23</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),24</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 4+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 4+(12* $RowNum$)),24</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),24</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),25</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),26</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),27</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),28</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),29</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),30</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),31</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),32</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 6+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 8+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),6</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),8</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),10</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),12</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),14</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),16</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),18</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),20</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),22</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 10+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 10+(12* $RowNum$)),5</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),2</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),15</COMMAND>");
                XMLCommand.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),22</COMMAND>");

                // Same record fields as the other layouts, with these commands stored in
                // CommandData.
                TbReportPreReceipt ReportPreReceipt = new TbReportPreReceipt();

                ReportPreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                ReportPreReceipt.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                ReportPreReceipt.UserCode = LoginUserCode;
                ReportPreReceipt.IsEmpty = -1;
                ReportPreReceipt.BillsSign = dtPreCostsDetail.Rows[0]["BillsSign"].ToString();
                ReportPreReceipt.Rowdata = XMLRow.ToString();
                ReportPreReceipt.CommandData = XMLCommand.ToString();
                (new TWBusinRule(LoginSQLConnStr)).HSPR_Report_PreReceipt_Insert(ref ReportPreReceipt);
            }
        }
    }
}
