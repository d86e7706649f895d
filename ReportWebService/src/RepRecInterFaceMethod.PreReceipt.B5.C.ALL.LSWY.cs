/*
 * Builds printable prepayment receipts for one receipt ID in several layouts. Each method with a
 * body first filters the prepaid-cost detail table by community, receipt ID and the deletion and
 * source-type flags. When rows come back, it writes the first row's header fields, then one
 * numbered group of elements per returned row, into an XML fragment wrapped in ROW. Slots that no
 * row fills are padded with empty elements up to the layout's fixed count, and some layouts also
 * collect COMMAND strings that address report cells relative to a $RowNum$ placeholder. Both
 * strings are stored through HSPR_Report_PreReceipt_Insert with the community, print date, user
 * code and bill number; the methods share no state between calls.
 */
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
using System.Web.Services;

namespace ReportWebService
{
    /// <summary>
    /// 预收收据打印
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {

        /// <summary>
        /// 多栏B5 横版
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserName"></param>
        ///<param name="LoginUserCode"></param>
        ///<param name="strReceID"></param>
        public void CreReceiptPrePrintB5(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" receipt ID ends the call before any query, so no report record is
            // written for it.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //输入查询条件
            string strSQLWhere = "";
            // Both IDs are converted to numbers and written back with ToString, so the filter text
            // carries their numeric form rather than the caller's raw string.
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);
            strSQLWhere += " and CommID = " + intCommID.ToString();
            strSQLWhere += " and ReceID = " + iReceID.ToString();
            // Deleted rows are excluded, and isnull maps a missing SourceType to 0, so rows whose
            // source type is 0 or unset both qualify.
            strSQLWhere += " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            // strRowdata collects the field XML; in this layout strCommanddata receives no
            // commands and is stored as an empty string.
            StringBuilder strRowdata = new StringBuilder("");
            StringBuilder strCommanddata = new StringBuilder("");


            //查询收据打印数据
            TbHSPRPreCostsDetail objSearch = new TbHSPRPreCostsDetail();
            // The accumulated condition text goes to the filter through SQLEx; the loop below
            // treats each returned row as one printed charge line.
            objSearch.SQLEx = strSQLWhere;
            //收据地址栏:
            System.Data.DataTable officeDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objSearch);

            int i = 0;
            decimal TotalFee = decimal.Zero;
            string sFeild = "";
            // With no matching rows the method writes nothing, not even an empty report record.
            if (officeDT.Rows.Count > 0)
            {
                //更新打印信息
                int intPrintTimes = AppGlobal.StrToInt(officeDT.Rows[0]["PrintTimes"].ToString());

                // The community name is looked up from the login community ID and printed in the
                // xmmc element.
                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string strRegName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                //将查询数据加入网格

                strRowdata.Append("<ROW>");
                // Text from the database passes through SecurityElement.Escape, so characters such
                // as < and & do not break the XML fragment.
                strRowdata.Append("<xmmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xmmc>");
                // Customer, room, date and bill number come from the first row only and are
                // printed once, however many rows were returned.
                strRowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["CustName"].ToString()) + "</yqr>");
                strRowdata.Append("<dybh>" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["RoomSign"].ToString()) + "</dybh>");
                // The date text is parsed separately for year, month and day, and each part goes
                // to its own element.
                strRowdata.Append("<nd>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Year + "</nd>");
                strRowdata.Append("<yf>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Month + "</yf>");
                strRowdata.Append("<ts>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Day + "</ts>");
                strRowdata.Append("<pjh>" + officeDT.Rows[0]["BillsSign"].ToString() + "</pjh>");
                //收费项目
                for (int j = 0; j < officeDT.Rows.Count; j++)
                {
                    // i counts printed lines from 1 and becomes each element's suffix, so the
                    // second row yields fy2, zy2 and je2; after the loop it tells the padding loop
                    // where to resume.
                    i = i + 1;
                    //费用项目：
                    sFeild = "fy" + i.ToString();
                    // An empty RepCostNames prints the fixed text for all fees instead of leaving
                    // the item blank.
                    if (officeDT.Rows[j]["RepCostNames"].ToString() != "")
                    {
                        strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(officeDT.Rows[j]["RepCostNames"].ToString()) + "</" + sFeild + ">");
                    }
                    else
                    {
                        strRowdata.Append("<" + sFeild + ">全部费用</" + sFeild + ">");
                    }
                    //摘要
                    sFeild = "zy" + i.ToString();
                    string sTerms = "";
                    int intAccountWay = 0;
                    // The summary starts with a fixed label chosen by AccountWay, one for a
                    // prepayment receipt and one for a prepaid-balance refund; any other value
                    // gets no label, and a non-empty memo is appended directly with no separator.
                    intAccountWay = AppGlobal.StrToInt(officeDT.Rows[j]["AccountWay"].ToString());
                    if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sTerms += "预交收款";
                    }
                    if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sTerms += "预交余额退款";
                    }
                    if (officeDT.Rows[j]["PrecMemo"].ToString() != "")
                    {
                        sTerms += officeDT.Rows[j]["PrecMemo"].ToString();
                    }
                    strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(sTerms) + "</" + sFeild + ">");
                    //金额
                    sFeild = "je" + i.ToString();
                    decimal dbTotalDue = AppGlobal.StrToDec(officeDT.Rows[j]["PrecAmount"].ToString());
                    // Flipping the sign means the total adds magnitudes: rows of -200 and 300
                    // print 200 and 300 and give a total of 500.
                    if (dbTotalDue < decimal.Zero)
                    {
                        dbTotalDue = decimal.Zero - dbTotalDue;//优化退预交为 收预交模式
                    }
                    // The amount is appended as the decimal's default string, so it keeps the
                    // scale the parsed value carries.
                    strRowdata.Append("<" + sFeild + ">" + dbTotalDue + "</" + sFeild + ">");
                    //合计
                    TotalFee += dbTotalDue;
                }
                //剩余空打印位
                for (int m = i + 1; m <= 4; m++)
                {
                    //费用项目：
                    sFeild = "fy" + m.ToString();
                    // Padding runs from the next free slot up to 4: one row leaves empty groups
                    // for slots 2 to 4, while 4 or more rows get no padding and any extra rows
                    // keep their higher suffixes.
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //摘要
                    sFeild = "zy" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //金额
                    sFeild = "je" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                }
                // dxss and xxss both receive the numeric sum of the printed amounts.
                strRowdata.Append("<dxss>" + TotalFee + "</dxss>");//金额大写
                strRowdata.Append("<xxss>" + TotalFee + "</xxss>");
                // The preparer is the UserName stored on the first row, not the LoginUserName
                // passed in.
                strRowdata.Append("<skr>" + officeDT.Rows[0]["UserName"].ToString() + "</skr>");//制单人


                strRowdata.Append("</ROW>");

                // The stored record ties the built XML to the community, the server's current date
                // as yyyy-MM-dd, the logged-in user code and the receipt's bill number, with
                // IsEmpty set to -1.
                TbReportPreReceipt objReportYJ = new TbReportPreReceipt();

                objReportYJ.CommID = AppGlobal.StrToInt(LoginCommID);
                objReportYJ.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                objReportYJ.UserCode = LoginUserCode;
                objReportYJ.IsEmpty = -1;
                objReportYJ.BillsSign = officeDT.Rows[0]["BillsSign"].ToString();

                objReportYJ.Rowdata = strRowdata.ToString();
                objReportYJ.CommandData = strCommanddata.ToString();
                // The record is passed by ref to the insert, which is the method's only output;
                // nothing is returned to the caller.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref objReportYJ);

            }
        }


        /// <summary>
        /// Lays out the same receipt data for a form with up to 8 charge lines and empty
        /// meter-reading and quantity columns, and adds cell commands for a 21-row block per record
        /// plus one merge per charge line.
        /// </summary>
        public void CreReceiptPrePrintC(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //输入查询条件
            string strSQLWhere = "";
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);
            strSQLWhere += " and CommID = " + intCommID.ToString();
            strSQLWhere += " and ReceID = " + iReceID.ToString();
            strSQLWhere += " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            StringBuilder strRowdata = new StringBuilder("");
            StringBuilder strCommanddata = new StringBuilder("");


            //查询收据打印数据
            TbHSPRPreCostsDetail objSearch = new TbHSPRPreCostsDetail();
            objSearch.SQLEx = strSQLWhere;
            //收据地址栏:
            System.Data.DataTable officeDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objSearch);

            int i = 0;
            decimal TotalFee = decimal.Zero;
            string sFeild = "";
            if (officeDT.Rows.Count > 0)
            {
                //更新打印信息
                int intPrintTimes = AppGlobal.StrToInt(officeDT.Rows[0]["PrintTimes"].ToString());

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string strRegName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                //将查询数据加入网格

                strRowdata.Append("<ROW>");
                // Year, month and day share a single nyr element, spaced apart by an ideographic
                // space (U+3000) followed by ordinary spaces.
                strRowdata.Append("<nyr>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Year
                    + "\u3000     " + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Month
                    + "\u3000     " + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Day + "</nyr>");                
                // Customer and room are escaped and written as separate elements here, unlike the
                // combined forms further down.
                strRowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["CustName"].ToString()) + "</yqr>");
                strRowdata.Append("<dybh>" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["RoomSign"].ToString())  + "</dybh>");
                
                //收费项目
                for (int j = 0; j < officeDT.Rows.Count; j++)
                {
                    i = i + 1;
                    //费用项目：
                    
                    sFeild = "fy" + i.ToString();
                    // Item names come from RepCostNames, with the all-fees text as fallback when
                    // it is empty.
                    if (officeDT.Rows[j]["RepCostNames"].ToString() != "")
                    {
                        strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(officeDT.Rows[j]["RepCostNames"].ToString()) + "</" + sFeild + ">");
                    }
                    else
                    {
                        strRowdata.Append("<" + sFeild + ">全部费用</" + sFeild + ">");
                    }
                    //摘要
                    
                    string sTerms = "";
                    int intAccountWay = 0;
                    intAccountWay = AppGlobal.StrToInt(officeDT.Rows[j]["AccountWay"].ToString());
                    if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sTerms += "预交收款";
                    }
                    if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sTerms += "预交余额退款";
                    }
                    if (officeDT.Rows[j]["PrecMemo"].ToString() != "")
                    {
                        sTerms += officeDT.Rows[j]["PrecMemo"].ToString();
                    }
                    // In this layout the summary text goes into rateN rather than zyN.
                    sFeild = "rate" + i.ToString();
                    strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(sTerms) + "</" + sFeild + ">");
                    //上月表底
                    sFeild = "sy" + i.ToString();
                    // The previous reading, current reading and quantity elements are written
                    // empty for every filled line, so each line carries all of its columns.
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //本月表底
                    sFeild = "by" + i.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //数量
                    sFeild = "sl" + i.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //金额
                    sFeild = "je" + i.ToString();
                    decimal dbTotalDue = AppGlobal.StrToDec(officeDT.Rows[j]["PrecAmount"].ToString());
                    if (dbTotalDue < decimal.Zero)
                    {
                        dbTotalDue = decimal.Zero - dbTotalDue;//优化退预交为 收预交模式
                    }
                    // The amount is sign-flipped and accumulated exactly as in the other layouts.
                    strRowdata.Append("<" + sFeild + ">" + dbTotalDue + "</" + sFeild + ">");
                    //合计
                    TotalFee += dbTotalDue;
                }
                //剩余空打印位
                for (int m = i + 1; m <= 8; m++)
                {
                    //费用项目：
                    sFeild = "fymc" + m.ToString();
                    // Empty slots run up to 8 and also get qzsj and bz elements, which filled
                    // lines do not receive.
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //摘要
                    sFeild = "rate" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //上月表底
                    sFeild = "sy" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //本月表底
                    sFeild = "by" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //数量
                    sFeild = "sl" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //金额
                    sFeild = "je" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //起止时间
                    sFeild = "qzsj" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "bz" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                }
                strRowdata.Append("<dxss>" + TotalFee + "</dxss>");//金额大写
                strRowdata.Append("<xxss>" + TotalFee + "</xxss>");
                // A long run of ideographic spaces inside skr pushes the preparer name to the
                // right of the cell.
                strRowdata.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 " + officeDT.Rows[0]["UserName"].ToString() + "</skr>");//制单人


                strRowdata.Append("</ROW>");
                //动态增加效果
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");//合同编号
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");//楼宇号
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");//年
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");//月
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");//日
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>");//缴费通知书编号
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>");//缴费人
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>");


                // Rows 8 and 9 repeat the same eight columns, covering the charge-line cells named
                // in the comments.
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>");//费用
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>");//摘要
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>");//上月表底
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>");//本月表底
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>");//数量
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>");//金额
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>");//起止时间
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>");

                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>");//费用
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>");//摘要
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>");//上月表底
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>");//本月表底
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>");//数量
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>");//金额
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>");//起止时间
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>");

                // The total and staff cells sit at the bottom of the block, in rows 19 to 21.
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>");//大写
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>");//小写
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>");//抄表员

                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>");//核算员
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>");//收款员

                //合并合并费用、摘要 
                int iFYMC = 10;//初始为第九行因为0行优势


                for (int k = 0; k < officeDT.Rows.Count; k++)
                {
                    // One MergeCells command per returned row joins columns 4 to 7, starting at
                    // row 10; three rows give merges on rows 10, 11 and 12.
                    int iRow = iFYMC + k;
                    strCommanddata.Append("<COMMAND>MergeCells " + iRow + ",4," + iRow + ",7</COMMAND>");
                }
                
                TbReportPreReceipt objReportYJ = new TbReportPreReceipt();
                objReportYJ.CommID = AppGlobal.StrToInt(LoginCommID);
                objReportYJ.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                objReportYJ.UserCode = LoginUserCode;
                objReportYJ.IsEmpty = -1;
                objReportYJ.BillsSign = officeDT.Rows[0]["BillsSign"].ToString();

                objReportYJ.Rowdata = strRowdata.ToString();
                // Unlike the B5 layout, the stored CommandData here carries the cell and merge
                // commands built above.
                objReportYJ.CommandData = strCommanddata.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref objReportYJ);

            }
        }


        /// <summary>
        /// Produces a form with up to 5 charge lines that reads item names from CostNames rather
        /// than RepCostNames, packs customer and room into one padded yqr element, and adds cell
        /// commands for a 13-row block per record.
        /// </summary>
        public void CreReceiptPreReceiptALL(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //输入查询条件
            string strSQLWhere = "";
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);
            strSQLWhere += " and CommID = " + intCommID.ToString();
            strSQLWhere += " and ReceID = " + iReceID.ToString();
            strSQLWhere += " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            StringBuilder strRowdata = new StringBuilder("");
            StringBuilder strCommanddata = new StringBuilder("");


            //查询收据打印数据
            TbHSPRPreCostsDetail objSearch = new TbHSPRPreCostsDetail();
            objSearch.SQLEx = strSQLWhere;
            //收据地址栏:
            System.Data.DataTable officeDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objSearch);

            int i = 0;
            decimal TotalFee = decimal.Zero;
            string sFeild = "";
            if (officeDT.Rows.Count > 0)
            {
                //更新打印信息
                int intPrintTimes = AppGlobal.StrToInt(officeDT.Rows[0]["PrintTimes"].ToString());

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string strRegName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                //将查询数据加入网格

                strRowdata.Append("<ROW>");
                // Two ideographic spaces separate year, month and day, and six more follow the day
                // inside the nyr element.
                strRowdata.Append("<nyr>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Year
                    + "\u3000\u3000" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Month
                    + "\u3000\u3000" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Day + "\u3000\u3000\u3000\u3000\u3000\u3000</nyr>");
                // Customer name and room sign are escaped separately and joined by fixed runs of
                // ideographic spaces, so where the room lands on the print shifts with the length
                // of the name.
                strRowdata.Append("<yqr>\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["CustName"].ToString()) 
                    + "\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["RoomSign"].ToString()) 
                   + "\u3000\u3000\u3000\u3000</yqr>");
                //收费项目
                for (int j = 0; j < officeDT.Rows.Count; j++)
                {
                    i = i + 1;
                    //费用项目：
                    sFeild = "fy" + i.ToString();
                    // This layout falls back to the all-fees text when CostNames is empty.
                    if (officeDT.Rows[j]["CostNames"].ToString() != "")
                    {
                        strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(officeDT.Rows[j]["CostNames"].ToString()) + "</" + sFeild + ">");
                    }
                    else
                    {
                        strRowdata.Append("<" + sFeild + ">全部费用</" + sFeild + ">");
                    }
                    //摘要
                    sFeild = "zy" + i.ToString();
                    string sTerms = "";
                    int intAccountWay = 0;
                    intAccountWay = AppGlobal.StrToInt(officeDT.Rows[j]["AccountWay"].ToString());
                    if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sTerms += "预交收款";
                    }
                    if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sTerms += "预交余额退款";
                    }
                    if (officeDT.Rows[j]["PrecMemo"].ToString() != "")
                    {
                        sTerms += officeDT.Rows[j]["PrecMemo"].ToString();
                    }
                    strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(sTerms) + "</" + sFeild + ">");
                    //金额
                    sFeild = "je" + i.ToString();
                    decimal dbTotalDue = AppGlobal.StrToDec(officeDT.Rows[j]["PrecAmount"].ToString());
                    if (dbTotalDue < decimal.Zero)
                    {
                        dbTotalDue = decimal.Zero - dbTotalDue;//优化退预交为 收预交模式
                    }
                    strRowdata.Append("<" + sFeild + ">" + dbTotalDue + "</" + sFeild + ">");
                    //合计
                    TotalFee += dbTotalDue;
                }
                //剩余空打印位
                for (int m = i + 1; m <= 5; m++)
                {
                    //费用项目：
                    sFeild = "fy" + m.ToString();
                    // Padding fills slots up to 5 with empty fy, zy and je elements.
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //摘要
                    sFeild = "zy" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    //金额
                    sFeild = "je" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                }
                strRowdata.Append("<dxss>" + TotalFee + "</dxss>");//金额大写
                strRowdata.Append("<xxss>" + TotalFee + "</xxss>");
                // The preparer name is right-shifted by ideographic spaces, as in the 8-line
                // layout.
                strRowdata.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000 " + officeDT.Rows[0]["UserName"].ToString() + "</skr>");//制单人


                strRowdata.Append("</ROW>");
                //动态增加效果
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");//年
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");//月
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");//日
                // These commands also add 13 times $RowNum$ to a base row, so the customer cell at
                // row 11 points at row 24 when $RowNum$ is 1.
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");//yqr
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");//房间
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");//小写 金额
                strCommanddata.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");//制单人
                 

                TbReportPreReceipt objReportYJ = new TbReportPreReceipt();
                objReportYJ.CommID = AppGlobal.StrToInt(LoginCommID);
                objReportYJ.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                objReportYJ.UserCode = LoginUserCode;
                objReportYJ.IsEmpty = -1;
                objReportYJ.BillsSign = officeDT.Rows[0]["BillsSign"].ToString();

                objReportYJ.Rowdata = strRowdata.ToString();
                objReportYJ.CommandData = strCommanddata.ToString();
                // The stored CommandData carries the seven cell commands built above.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref objReportYJ);

            }
        }


        public void CreReceiptPreProsecutionBillALL(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
        }

        public void CreReceiptPreInvoiceALL(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
        }
        /// <summary>
        /// 预收票据打印
        /// </summary>
        public void CreReceiptPrePrint_LSWY(string LoginSQLConnStr, string LoginCorpRegionCode
            , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // The same early exit applies: an empty or "0" ID writes nothing.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            //输入查询条件
            string strSQLWhere = "";
            // The arrays map digit positions, counted from the right, to element prefixes: strChar
            // for each charge line and strCharXX for the total; each covers eight positions.
            string[] strChar = new string[8] { "f", "j", "y", "s", "b", "q", "w", "sw" };//汉字大写
            string[] strCharXX = new string[8] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };//小写


            int intCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);
            strSQLWhere += " and CommID = " + intCommID.ToString();
            strSQLWhere += " and ReceID = " + iReceID.ToString();
            strSQLWhere += " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            StringBuilder strRowdata = new StringBuilder("");
            StringBuilder strCommanddata = new StringBuilder("");

            //查询收据打印数据
            TbHSPRPreCostsDetail objSearch = new TbHSPRPreCostsDetail();
            objSearch.SQLEx = strSQLWhere;
            //收据地址栏:
            System.Data.DataTable officeDT = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref objSearch);

            int i = 0;
            decimal TotalFee = decimal.Zero;
            string sFeild = "";
            if (officeDT.Rows.Count > 0)
            {
                //更新打印信息
                int intPrintTimes = AppGlobal.StrToInt(officeDT.Rows[0]["PrintTimes"].ToString());

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

                string strRegName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                //将查询数据加入网格

                strRowdata.Append("<ROW>");
                strRowdata.Append("<year>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Year + "</year>");
                strRowdata.Append("<month>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Month + "</month>");
                strRowdata.Append("<day>" + AppGlobal.StrToDate(officeDT.Rows[0]["PrecDate"].ToString()).Day + "</day>");
                // Customer name and room sign share one yqr element, with the room in parentheses
                // after the name.
                strRowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(officeDT.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                strRowdata.Append("<pjh>" + officeDT.Rows[0]["BillsSign"].ToString() + "</pjh>");
                //收费项目
                for (int j = 0; j < officeDT.Rows.Count; j++)
                {
                    i = i + 1;
                    // Item name, AccountWay label and memo are joined into a single zyN summary
                    // instead of separate item and summary elements.
                    sFeild = "zy" + i.ToString();
                    string sTerms = "";
                    if (officeDT.Rows[j]["RepCostNames"].ToString() != "")
                    {
                        sTerms = officeDT.Rows[j]["RepCostNames"].ToString();
                    }
                    else
                    {
                        sTerms = "全部费用";
                    }
                    int intAccountWay = 0;
                    intAccountWay = AppGlobal.StrToInt(officeDT.Rows[j]["AccountWay"].ToString());
                    if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        sTerms += "预交收款";
                    }
                    if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        sTerms += "预交余额退款";
                    }
                    if (officeDT.Rows[j]["PrecMemo"].ToString() != "")
                    {
                        sTerms += officeDT.Rows[j]["PrecMemo"].ToString();
                    }
                    strRowdata.Append("<" + sFeild + ">" + System.Security.SecurityElement.Escape(sTerms) + "</" + sFeild + ">");
                    //金额 拆分96还差5个汉字大写标记
                    decimal dbTotalDue = AppGlobal.StrToDec(officeDT.Rows[j]["PrecAmount"].ToString());
                    if (dbTotalDue < decimal.Zero)
                    {
                        dbTotalDue = decimal.Zero - dbTotalDue;//优化退预交为 收预交模式
                    }
                    char[] s = dbTotalDue.ToString().Replace(".", "").ToCharArray();
                    // The loop ends after eight positions or when the digits run out, so positions
                    // without a digit get no element and digits beyond the eighth are not written.
                    for (int k = s.Length - 1; k >= 0 && s.Length - 1 - k < strChar.Length; k--)
                    {
                        sFeild = strChar[s.Length - 1 - k] + i.ToString();
                        strRowdata.Append("<" + sFeild + ">" + s[k].ToString() + "</" + sFeild + ">");
                    }
                    TotalFee += dbTotalDue;
                }
                //剩余空打印位
                for (int m = i + 1; m <= 5; m++)
                {
                    // Unused slots up to 5 get an empty zy element and all eight digit elements,
                    // while filled lines get only the digit elements their amount has.
                    sFeild = "zy" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "sw" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "w" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "q" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "b" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "s" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "y" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "j" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                    sFeild = "f" + m.ToString();
                    strRowdata.Append("<" + sFeild + "></" + sFeild + ">");
                }
                // The total is split the same way into the xx-prefixed elements: 500.00 becomes
                // 50000, giving xxf=0, xxj=0, xxy=0, xxs=0 and xxb=5.
                string sTotalFee = TotalFee.ToString().Replace(".", "");
                char[] ch = sTotalFee.ToCharArray();
                // dxss still carries the full numeric total alongside the per-digit elements.
                strRowdata.Append("<dxss>" + TotalFee + "</dxss>");//金额大写
                for (int k = ch.Length - 1; k >= 0 && ch.Length - 1 - k < strCharXX.Length; k--)
                {
                    strRowdata.Append("<" + strCharXX[ch.Length - 1 - k] + ">" + ch[k].ToString() + "</" + strCharXX[ch.Length - 1 - k] + ">");
                }
                strRowdata.Append("<skr>" + officeDT.Rows[0]["UserName"].ToString() + "</skr>");//制单人


                strRowdata.Append("</ROW>");

                #region 替换图片

                // The logo image placed at column 2 of row 2 + 12 × $RowNum$ depends on the raw
                // login community ID string: three listed IDs each select one of two alternate
                // images, and any other ID gets the default image.
                if (LoginCommID == "120302")
                {
                     strCommanddata.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO21.jpg\",402</COMMAND>");
                }
                else if (LoginCommID == "120303")
                {
                     strCommanddata.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO22.jpg\",402</COMMAND>");
                }
                else if (LoginCommID == "120307")
                {
                    strCommanddata.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO21.jpg\",402</COMMAND>");
                }
                else
                {
                    strCommanddata.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO2.jpg\",402</COMMAND>");
                }

                #endregion
              
                // The record is filled and stored as in the other layouts, with the image command
                // as its CommandData.
                TbReportPreReceipt objReportYJ = new TbReportPreReceipt();
                objReportYJ.CommID = AppGlobal.StrToInt(LoginCommID);
                objReportYJ.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                objReportYJ.UserCode = LoginUserCode;
                objReportYJ.IsEmpty = -1;
                objReportYJ.BillsSign = officeDT.Rows[0]["BillsSign"].ToString();

                objReportYJ.Rowdata = strRowdata.ToString();
                objReportYJ.CommandData = strCommanddata.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref objReportYJ);

            }
        }

    }
}
