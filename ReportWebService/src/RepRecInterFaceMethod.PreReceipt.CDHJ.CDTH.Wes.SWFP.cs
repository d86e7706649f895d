/*
 * Turns the prepaid-charge detail rows of one receipt into a single XML-like <ROW> fragment plus,
 * in three of the four variants, a list of <COMMAND> lines, and stores both as one
 * TbReportPreReceipt record through TWBusinRule.HSPR_Report_PreReceipt_Insert. Each method follows
 * the same path: reject an empty or "0" receipt id, fetch the detail rows with a filter fragment
 * on community and receipt, take header values from the first row, emit one numbered group of tags
 * per detail row, pad the remaining numbered slots with empty tags, then write totals and the
 * cashier name. The methods share no state; each builds its own StringBuilders and business-rule
 * objects per call, and they differ in tag names, whether amounts are split into per-digit tags,
 * how many slots are padded, and which command lines are written.
 */
using BusinessRule;
using DBComTables.Charges;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Text;


namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region //预交金收据打印
        /// <summary>
        /// 预交金收据打印
        /// </summary>
        public void CreReceiptPrePrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty id or "0" ends the call before any query, so no report record is written
            // for that receipt.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strTemp = "";
            string strTemp1 = "";
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngId = AppGlobal.StrToLong(strReceID);

            // The fragment begins with " and " because it is attached as extra conditions through
            // SQLEx; the ids are first converted to int and long, so the text placed here is
            // numeric. Rows must belong to the login community, be undeleted and have SourceType
            // null or 0.
            strTemp += " and CommID = " + intCommID + " and ReceID = " + lngId + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            // sb collects the <ROW> data and sbCom the <COMMAND> lines; both end up as separate
            // fields of the stored record.
            StringBuilder sb = new StringBuilder("");
            StringBuilder sbCom = new StringBuilder("");

            // objData carries the SQLEx filter into the query and is passed by ref.
            DBComTables.Charges.TbHSPRPreCostsDetail objData = new DBComTables.Charges.TbHSPRPreCostsDetail();
            objData.SQLEx = strTemp;
            // Every tag below is read from this table: header values from row 0 and line items
            // from each row in turn.
            DataTable dtdata = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objData);

            // intNum numbers the line-item tag groups from 1, and decTotal sums the absolute
            // amounts of all rows for the totals written after the loop.
            int intNum = 0;
            decimal decTotal = 0;    //小写指数
            //生成报表数据
            if (dtdata.Rows.Count > 0)
            {
                // Reached only when the filter found at least one row; an empty result skips this
                // whole block, so no record is inserted.
                int intPrintTimes = AppGlobal.StrToInt(dtdata.Rows[0]["PrintTimes"].ToString()); //打印次数

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称
                string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);//公司名称
                sb.Append("<ROW>");

                // SecurityElement.Escape replaces <, >, &, quotes and apostrophes with entities so
                // names and memos cannot break the tag structure of the fragment.
                sb.Append("<xmmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xmmc>");
                // Year, month and day are each parsed separately from the first row's PrecDate;
                // later rows' dates do not appear in the fragment.
                sb.Append("<year>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                sb.Append("<month>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                sb.Append("<day>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                // Customer name and room sign share one tag, separated by three ideographic
                // (full-width) spaces.
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["CustName"].ToString()) + "　　　" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["RoomSign"].ToString()) + "</yqr>");

                // Each detail row becomes one group of tags suffixed with its 1-based number: fy,
                // zy and je; e.g. the second row produces fy2, zy2 and je2.
                for (int i = 0; i < dtdata.Rows.Count; i++)
                {
                    intNum += 1;
                    strTemp1 = "fy" + intNum.ToString();
                    // An empty RepCostNames writes the literal "全部费用" (all charges) into the fy
                    // tag instead.
                    if (dtdata.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(dtdata.Rows[i]["RepCostNames"].ToString()) + "</" + strTemp1 + ">");   //费用
                    }
                    else
                    {
                        sb.Append("<" + strTemp1 + ">全部费用</" + strTemp1 + ">");
                    }
                    strTemp1 = "zy" + intNum.ToString();
                    string strMemo = "";
                    int intPrecType = 0;   //交款方式
                    // The zy text is built in order: a label from AccountWay, then the row's
                    // PrecMemo. PreCosts adds "预交收款" (prepayment received), PreRefund adds
                    // "预交余额退款" (prepaid balance refund), any other value adds nothing; e.g. a
                    // PreRefund row with memo "X" gives "预交余额退款X".
                    intPrecType = AppGlobal.StrToInt(dtdata.Rows[i]["AccountWay"].ToString());
                    if (intPrecType == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (intPrecType == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (dtdata.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        strMemo += dtdata.Rows[i]["PrecMemo"].ToString();
                    }
                    sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strTemp1 + ">");

                    strTemp1 = "je" + intNum.ToString();
                    decimal decTempValue = AppGlobal.StrToDec(dtdata.Rows[i]["PrecAmount"].ToString());
                    // Negative amounts are made positive before printing and totalling, so the
                    // total is a sum of magnitudes: rows of 100 and -30 give je values 100 and 30
                    // and a total of 130.
                    if (decTempValue < 0)
                    {
                        decTempValue = 0 - decTempValue;
                    }
                    // je holds the absolute amount as decimal.ToString writes it, and decTotal
                    // then adds that same positive value.
                    sb.Append("<" + strTemp1 + ">" + decTempValue + "</" + strTemp1 + ">");

                    decTotal += decTempValue;
                }
                //显示空格
                for (int i = intNum + 1; i <= 4; i++)
                {
                    // The layout has four line-item slots: after n rows, slots n+1 to 4 get empty
                    // fy, zy and je tags, e.g. two rows pad slots 3 and 4. With four or more rows
                    // nothing is padded and every row keeps its own numbered tags.
                    strTemp1 = "fy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "zy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "je" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                }

                // dxss and xxss both carry the same numeric total as decimal.ToString writes it.
                sb.Append("<dxss>" + decTotal + "</dxss>");    //小写
                sb.Append("<xxss>" + decTotal + "</xxss>");
                // The cashier written is UserName from the first detail row, not the login user
                // passed in.
                sb.Append("<skr>" + dtdata.Rows[0]["UserName"].ToString() + "</skr>");

                sb.Append("</ROW>");

                //组控制码
                sbCom.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列2 医院名称
                // Each command is stored as literal text: a row expression of base row plus 14
                // times the $RowNum$ token, then a column number. The token stays unreplaced in
                // the string, so each listed cell's row moves by 14 for every step of $RowNum$.
                sbCom.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列3 年
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");//设置逻辑打印列4 月
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");//设置逻辑打印列5 日
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");// 设置逻辑打印列6 有期有效
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");//设置逻辑打印列7 交款人
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");//设置逻辑打印列8 房间号
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列9 项目一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//设置逻辑打印列10 摘要一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");//设置逻辑打印列11 金额一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//设置逻辑打印列13 合计大写
                sbCom.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");//设置逻辑打印列14 合计小写
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");// 设置逻辑打印列15 领导签字
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");// 设置逻辑打印列15 收款员
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");// 设置逻辑打印列15 打印日期
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");// 设置逻辑打印列15 票据号码

                //保存到临时报表中
                DBComTables.Charges.TbReportPreReceipt prere = new TbReportPreReceipt();
                // The record ties the fragment to the login community, today's local date as
                // yyyy-MM-dd text, the login user code and the first row's BillsSign; IsEmpty is
                // set to -1, which the inline note marks as not empty.
                prere.CommID = AppGlobal.StrToInt(LoginCommID);
                prere.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                prere.UserCode = LoginUserCode;
                prere.IsEmpty = -1; //不为空
                prere.BillsSign = dtdata.Rows[0]["BillsSign"].ToString();
                prere.Rowdata = sb.ToString();
                prere.CommandData = sbCom.ToString();
                // This insert is the method's only output; the method itself returns nothing to
                // the caller.
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref prere);
            }
        }
        #endregion

        #region//预交金收据打印
        /// <summary>
        /// 预交金收据打印--带票据号版本
        /// </summary>
        public void CreReceiptPrePrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Same guard, query and line-item layout as CreReceiptPrePrint_CDHJ; this variant
            // drops the community-name tag and adds the bill number in pjh along with a matching
            // command cell.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strTemp = "";
            string strTemp1 = "";
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngId = AppGlobal.StrToLong(strReceID);

            strTemp += " and CommID = " + intCommID + " and ReceID = " + lngId + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            StringBuilder sb = new StringBuilder("");
            StringBuilder sbCom = new StringBuilder("");

            DBComTables.Charges.TbHSPRPreCostsDetail objData = new DBComTables.Charges.TbHSPRPreCostsDetail();
            objData.SQLEx = strTemp;
            DataTable dtdata = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objData);

            int intNum = 0;
            decimal decTotal = 0;    //小写指数
            //生成报表数据
            if (dtdata.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtdata.Rows[0]["PrintTimes"].ToString()); //打印次数

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称
                string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);//公司名称
                sb.Append("<ROW>");
                sb.Append("<year>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                sb.Append("<month>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                sb.Append("<day>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["CustName"].ToString()) + "　　　" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                // pjh carries the first row's BillsSign unescaped, the same value later stored in
                // the record's BillsSign field.
                sb.Append("<pjh>" + dtdata.Rows[0]["BillsSign"].ToString() + "</pjh>");
                // Line items use the same fy/zy/je numbering, memo rules and sign flip as
                // CreReceiptPrePrint_CDHJ.
                for (int i = 0; i < dtdata.Rows.Count; i++)
                {
                    intNum += 1;
                    strTemp1 = "fy" + intNum.ToString();
                    if (dtdata.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(dtdata.Rows[i]["RepCostNames"].ToString()) + "</" + strTemp1 + ">");   //费用
                    }
                    else
                    {
                        sb.Append("<" + strTemp1 + ">全部费用</" + strTemp1 + ">");
                    }
                    strTemp1 = "zy" + intNum.ToString();
                    string strMemo = "";
                    int intPrecType = 0;   //交款方式
                    intPrecType = AppGlobal.StrToInt(dtdata.Rows[i]["AccountWay"].ToString());
                    if (intPrecType == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (intPrecType == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (dtdata.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        strMemo += dtdata.Rows[i]["PrecMemo"].ToString();
                    }
                    sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strTemp1 + ">");

                    strTemp1 = "je" + intNum.ToString();
                    decimal decTempValue = AppGlobal.StrToDec(dtdata.Rows[i]["PrecAmount"].ToString());
                    // Example: an amount of -250 becomes 250 here and adds 250 to decTotal.
                    if (decTempValue < 0)
                    {
                        decTempValue = 0 - decTempValue;
                    }
                    sb.Append("<" + strTemp1 + ">" + decTempValue + "</" + strTemp1 + ">");

                    decTotal += decTempValue;
                }
                //显示空格
                for (int i = intNum + 1; i <= 4; i++)
                {
                    // Padding again stops at slot 4; e.g. three rows add empty fy4, zy4 and je4
                    // only.
                    strTemp1 = "fy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "zy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "je" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                }

                sb.Append("<dxss>" + decTotal + "</dxss>");    //小写
                sb.Append("<xxss>" + decTotal + "</xxss>");
                sb.Append("<skr>" + dtdata.Rows[0]["UserName"].ToString() + "</skr>");
                sb.Append("</ROW>");

                //组控制码
                sbCom.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列2 医院名称
                sbCom.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列3 年
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");//设置逻辑打印列4 月
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");//设置逻辑打印列5 日
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");// 设置逻辑打印列6 有期有效
                // This command at row 4, column 15 is the only difference from the
                // CreReceiptPrePrint_CDHJ command list; the other sixteen lines are identical.
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),15</COMMAND>");//设置逻辑打印列6 编号有效
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");//设置逻辑打印列7 交款人
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");//设置逻辑打印列8 房间号
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//设置逻辑打印列9 项目一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//设置逻辑打印列10 摘要一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");//设置逻辑打印列11 金额一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//设置逻辑打印列13 合计大写
                sbCom.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");//设置逻辑打印列14 合计小写
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");// 设置逻辑打印列15 领导签字
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");// 设置逻辑打印列15 收款员
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");// 设置逻辑打印列15 打印日期
                sbCom.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");// 设置逻辑打印列15 票据号码

                //保存到临时报表中
                DBComTables.Charges.TbReportPreReceipt prere = new TbReportPreReceipt();
                prere.CommID = AppGlobal.StrToInt(LoginCommID);
                // Stored exactly as in CreReceiptPrePrint_CDHJ, so both variants produce records
                // of the same shape that differ only in Rowdata and CommandData.
                prere.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                prere.UserCode = LoginUserCode;
                prere.IsEmpty = -1; //不为空
                prere.BillsSign = dtdata.Rows[0]["BillsSign"].ToString();
                prere.Rowdata = sb.ToString();
                prere.CommandData = sbCom.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref prere);
            }
        }
        #endregion

        #region //预交金收据打印
        /// <summary>
        /// 预交金收据打印（金额按位输出）
        /// </summary>
        public void CreReceiptPrePrint_Wes(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Same guard and query; this variant writes each line amount as one tag per digit,
            // writes the total both whole and as per-digit tags, and writes no command lines.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strTemp = "";
            string strTemp1 = "";
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngId = AppGlobal.StrToLong(strReceID);

            strTemp += " and CommID = " + intCommID + " and ReceID = " + lngId + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            StringBuilder sb = new StringBuilder("");
            StringBuilder sbCom = new StringBuilder("");

            DBComTables.Charges.TbHSPRPreCostsDetail objData = new DBComTables.Charges.TbHSPRPreCostsDetail();
            objData.SQLEx = strTemp;
            DataTable dtdata = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objData);

            int intNum = 0;
            decimal decTotal = 0;    //小写指数
            //生成报表数据
            if (dtdata.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtdata.Rows[0]["PrintTimes"].ToString()); //打印次数

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称
                string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);//公司名称
                sb.Append("<ROW>");

                // Header tags here are named xqmc, nd, yf and ts instead of the year, month and
                // day names used by the other variants.
                sb.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
                sb.Append("<nd>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Year + "</nd>");
                sb.Append("<yf>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Month + "</yf>");
                sb.Append("<ts>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Day + "</ts>");
                sb.Append("<pjh>" + dtdata.Rows[0]["BillsSign"].ToString() + "</pjh>");
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["CustName"].ToString()) + "　　　" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["RoomSign"].ToString()) + "</yqr>");

                // Tags are indexed from the least significant position: index 0 goes to the last
                // digit once the point is removed, index 8 to the ninth digit from the end.
                string[] strWord = new string[9] { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };//金额各位的标签
                for (int i = 0; i < dtdata.Rows.Count; i++)
                {
                    // Each row yields fy and zy tags as in CreReceiptPrePrint_CDHJ but no je tag;
                    // the amount goes into digit tags instead.
                    intNum++;
                    strTemp1 = "fy" + intNum.ToString();
                    if (dtdata.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(dtdata.Rows[i]["RepCostNames"].ToString()) + "</" + strTemp1 + ">");   //费用
                    }
                    else
                    {
                        sb.Append("<" + strTemp1 + ">全部费用</" + strTemp1 + ">");
                    }
                    strTemp1 = "zy" + intNum.ToString();
                    string strMemo = "";
                    int intPrecType = 0;   //交款方式
                    intPrecType = AppGlobal.StrToInt(dtdata.Rows[i]["AccountWay"].ToString());
                    if (intPrecType == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (intPrecType == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (dtdata.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        strMemo += dtdata.Rows[i]["PrecMemo"].ToString();
                    }
                    sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strTemp1 + ">");

                    strTemp1 = "je" + intNum.ToString();
                    decimal decTempValue = AppGlobal.StrToDec(dtdata.Rows[i]["PrecAmount"].ToString());
                    if (decTempValue < 0)
                    {
                        decTempValue = 0 - decTempValue;
                    }
                    // Removing the decimal point makes the digits after it the lowest positions;
                    // how many there are follows the scale that decimal.ToString keeps.
                    char[] charArr1 = decTempValue.ToString().Replace(".", "").ToCharArray();
                    // Digits are walked from the last one backwards and tagged with
                    // strWord[position from the end] plus the row number; e.g. 1234.50 in row 1
                    // becomes "123450", giving f1=0, j1=5, y1=4, s1=3, b1=2, q1=1. Shorter amounts
                    // get no tags for the higher positions.
                    for (int j = charArr1.Length - 1; j >= 0; j--)
                    {
                        strTemp1 = "" + strWord[charArr1.Length - 1 - j] + "" + intNum + "";
                        sb.Append("<" + strTemp1 + ">" + charArr1[j].ToString() + "</" + strTemp1 + ">");
                    }
                    decTotal += decTempValue;
                }
                //显示空格
                for (int i = intNum + 1; i <= 5; i++)
                {
                    // Unused slots up to 5 get empty fy and zy tags and the seven digit tags w, q,
                    // b, s, y, j and f; sw and bw from strWord are not padded.
                    strTemp1 = "fy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "zy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "w" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "q" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "b" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "s" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "y" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "j" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "f" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                }

                // dxss holds the whole total; the per-digit copy below uses its own ff to ww tag
                // set.
                sb.Append("<dxss>" + decTotal + "</dxss>");

                string[] strWord1 = new string[7] { "ff", "jj", "yy", "ss", "bb", "qq", "ww" };
                char[] charArr = decTotal.ToString().Replace(".", "").ToCharArray();
                // Only the lowest seven digits of the total are tagged, because the loop stops at
                // max(0, length - 7). E.g. 12345678.90 gives "1234567890", i runs from 9 down to
                // 3, so ff=0, jj=9, yy=8, ss=7, bb=6, qq=5, ww=4, and the leading 1, 2 and 3 get
                // no tag.
                for (int i = charArr.Length - 1; i >= Math.Max(0, charArr.Length - strWord1.Length); i--)
                {
                    sb.Append("<" + strWord1[charArr.Length - 1 - i] + ">" + charArr[i].ToString() + "</" + strWord1[charArr.Length - 1 - i] + ">");
                }

                sb.Append("<skr>" + dtdata.Rows[0]["UserName"].ToString() + "</skr>");
                // bz repeats only the first row's PrecMemo, escaped; other rows' memos appear only
                // in their zy tags.
                sb.Append("<bz>" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["PrecMemo"].ToString()) + "</bz>");
                sb.Append("</ROW>");

                //保存到临时报表中
                DBComTables.Charges.TbReportPreReceipt prere = new TbReportPreReceipt();
                prere.CommID = AppGlobal.StrToInt(LoginCommID);
                prere.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                prere.UserCode = LoginUserCode;
                prere.IsEmpty = -1; //不为空
                prere.BillsSign = dtdata.Rows[0]["BillsSign"].ToString();
                prere.Rowdata = sb.ToString();
                // sbCom is never appended to in this variant, so CommandData is stored as an empty
                // string.
                prere.CommandData = sbCom.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref prere);
            }
        }
        #endregion

        #region//预交金收据打印
        /// <summary>
        /// 预交金收据打印（金额及小写合计按位输出）
        /// </summary>
        public void CreReceiptPrePrint_SWFP(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Same guard and query; this variant puts cost name, account-way label and memo into
            // one zy tag per row, writes every amount and the total as per-digit tags capped at
            // seven positions, and uses a 13-row command stride.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strTemp = "";
            string strTemp1 = "";
            // strWord tags line-amount digits and strWord1 tags total digits, both starting from
            // the least significant position; each has seven entries, which caps how many digits
            // are written.
            string[] strWord = new string[7] { "f", "j", "y", "s", "b", "q", "w" };
            string[] strWord1 = new string[7] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw" };
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngId = AppGlobal.StrToLong(strReceID);

            strTemp += " and CommID = " + intCommID + " and ReceID = " + lngId + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";

            StringBuilder sb = new StringBuilder("");
            StringBuilder sbCom = new StringBuilder("");

            DBComTables.Charges.TbHSPRPreCostsDetail objData = new DBComTables.Charges.TbHSPRPreCostsDetail();
            objData.SQLEx = strTemp;
            DataTable dtdata = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objData);

            int intNum = 0;
            decimal decTotal = 0;    //小写指数

            //生成报表数据
            if (dtdata.Rows.Count > 0)
            {
                int intPrintTimes = AppGlobal.StrToInt(dtdata.Rows[0]["PrintTimes"].ToString()); //打印次数

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);//小区名称
                string strCorpName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);//公司名称

                sb.Append("<ROW>");
                sb.Append("<year>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                sb.Append("<month>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                sb.Append("<day>" + AppGlobal.StrToDate(dtdata.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                // Here the room sign is wrapped in parentheses after the customer name, rather
                // than separated by spaces.
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtdata.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                for (int i = 0; i < dtdata.Rows.Count; i++)
                {
                    intNum++;
                    strTemp1 = "zy" + intNum.ToString();
                    string strMemo = "";
                    // Unlike the other variants, the cost name (or "全部费用" when empty) starts the
                    // memo itself; e.g. a PreCosts row with cost name A and memo M yields the zy
                    // text "A预交收款M".
                    if (dtdata.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        strMemo = dtdata.Rows[i]["RepCostNames"].ToString();
                    }
                    else
                    {
                        strMemo = "全部费用";
                    }
                    int intPrecType = 0;   //交款方式
                    intPrecType = AppGlobal.StrToInt(dtdata.Rows[i]["AccountWay"].ToString());
                    if (intPrecType == TypeRule.TWAccountWay.PreCosts)
                    {
                        strMemo += "预交收款";
                    }
                    if (intPrecType == TypeRule.TWAccountWay.PreRefund)
                    {
                        strMemo += "预交余额退款";
                    }
                    if (dtdata.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        strMemo += dtdata.Rows[i]["PrecMemo"].ToString();
                    }
                    // The whole combined text, cost name included, is escaped once here.
                    sb.Append("<" + strTemp1 + ">" + System.Security.SecurityElement.Escape(strMemo) + "</" + strTemp1 + ">");

                    decimal decTempValue = AppGlobal.StrToDec(dtdata.Rows[i]["PrecAmount"].ToString());
                    if (decTempValue < 0)
                    {
                        decTempValue = 0 - decTempValue;
                    }
                    char[] charArr1 = decTempValue.ToString().Replace(".", "").ToCharArray();
                    // The Math.Max bound stops after seven digits; e.g. 12345678.90 in row 2
                    // writes f2=0, j2=9, y2=8, s2=7, b2=6, q2=5, w2=4, and the leading three
                    // digits are not written.
                    for (int j = charArr1.Length - 1; j >= Math.Max(0, charArr1.Length - strWord.Length); j--)
                    {
                        strTemp1 = "" + strWord[charArr1.Length - 1 - j] + "" + intNum + "";
                        sb.Append("<" + strTemp1 + ">" + charArr1[j].ToString() + "</" + strTemp1 + ">");
                    }
                    decTotal += decTempValue;
                }
                //显示空格
                for (int i = intNum + 1; i <= 5; i++)
                {
                    // Slots up to 5 are padded with empty zy tags and the seven digit tags; this
                    // variant writes no fy tags at all.
                    strTemp1 = "zy" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "w" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "q" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "b" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "s" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "y" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "j" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                    strTemp1 = "f" + i.ToString();
                    sb.Append("<" + strTemp1 + "></" + strTemp1 + ">");
                }

                // The total's digits are tagged with xxf to xxw in the same way; e.g. a total that
                // prints as 130.00 becomes "13000", giving xxf=0, xxj=0, xxy=0, xxs=3, xxb=1, and
                // no xxq or xxw tag.
                string strTemKeepValue = decTotal.ToString().Replace(".", "");
                char[] charArr = strTemKeepValue.ToCharArray();
                sb.Append("<dxss>" + decTotal + "</dxss>");
                for (int i = charArr.Length - 1; i >= Math.Max(0, charArr.Length - strWord1.Length); i--)
                {
                    sb.Append("<" + strWord1[charArr.Length - 1 - i] + ">" + charArr[i].ToString() + "</" + strWord1[charArr.Length - 1 - i] + ">");
                }
                sb.Append("<skr>" + dtdata.Rows[0]["UserName"].ToString() + "</skr>");
                sb.Append("</ROW>");

                //组控制码
                sbCom.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");//设置逻辑打印的列 总费用标题
                // Commands here use a stride of 13: each cell's row is its base plus 13 times the
                // $RowNum$ token, which stays as literal text.
                sbCom.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");//设置逻辑打印的列 姓名
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");//设置逻辑打印的列  费用一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),6</COMMAND>");//设置逻辑打印的列 费用一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),13</COMMAND>");//设置逻辑打印的列 费用一
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),6</COMMAND>");// 设置逻辑打印的列 小写标题
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),7</COMMAND>");//设置逻辑打印的列 小写标题
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),8</COMMAND>");//设置逻辑打印的列 小写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),9</COMMAND>");//设置逻辑打印的列 小写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),10</COMMAND>");//设置逻辑打印的列  小写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),12</COMMAND>");//设置逻辑打印的列  小写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$ )),12</COMMAND>");//设置逻辑打印的列 小写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$ )),2</COMMAND>");//设置逻辑打印的列  大写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");//设置逻辑打印的列  大写金额
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");//设置逻辑打印的列  领导签字
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),4</COMMAND>");//设置逻辑打印的列  领导签字
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),13</COMMAND>");//设置逻辑打印的列  收款人
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),15</COMMAND>");//设置逻辑打印的列  收款人
                sbCom.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),17</COMMAND>");//设置逻辑打印的列  收款人

                //保存到临时报表中
                DBComTables.Charges.TbReportPreReceipt prere = new TbReportPreReceipt();
                // The stored record has the same fields as in the other variants; only Rowdata and
                // CommandData differ.
                prere.CommID = AppGlobal.StrToInt(LoginCommID);
                prere.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                prere.UserCode = LoginUserCode;
                prere.IsEmpty = -1; //不为空
                prere.BillsSign = dtdata.Rows[0]["BillsSign"].ToString();
                prere.Rowdata = sb.ToString();
                prere.CommandData = sbCom.ToString();
                // As in the other variants, this insert sits inside the row-count check, so
                // nothing is inserted when the query returned no rows.
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref prere);
            }
        }
        #endregion
    }
}
