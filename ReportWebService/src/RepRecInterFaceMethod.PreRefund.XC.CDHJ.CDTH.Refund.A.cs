/*
 * Builds print payloads for refund receipts. Each method loads the rows for one receipt ID through
 * TWBusinRule, turns them into a single <ROW> XML string of named cells and stores that string
 * with a report insert call. The three pre-print variants read pre-paid cost detail rows and fill
 * fee, memo and amount slots, padded to at least four. They add a total and a fixed list of
 * AddNotPrintCell commands, then insert into the pre-receipt table; the _CDHJ variant also emits
 * the community name. CreRefundReceiptPrintA reads refund receipt rows, fills refund line slots
 * padded to at least six, picks heading and payer text by community ID, and inserts into the
 * receipt table with empty command data. No state is kept between calls.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
namespace ReportWebService
{
public partial class RepRecInterFaceMethod : RepRecInterFace
    {
    /// <summary>
    /// Writes one pre-receipt print record for a refund receipt: detail rows for the receipt become
    /// fy/zy/je cell triples, and the absolute amounts are summed into the total cells.
    /// </summary>
    public void CreReceiptRefundPrePrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode
        , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
    {
        // An empty or "0" receipt ID makes the method return without querying or inserting
        // anything.
        if (strReceID == "" || strReceID == "0")
        {
        }              
        else
        {
        string strSQLEx = ""; string strNames = "";
        // The ID and community ID pass through StrToLong and StrToInt, so only their numeric
        // results go into the filter text.
        long lngReceID = AppGlobal.StrToLong(strReceID);
        // The filter restricts rows to this community and receipt, to rows with IsDelete 0, and to
        // AccountWay 8; this extra clause is handed to the filter call through SQLEx.
        strSQLEx += " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + lngReceID + " and IsDelete = 0 and AccountWay = 8";
        System.Text.StringBuilder m_Sb_Rowdata = new System.Text.StringBuilder("");
        System.Text.StringBuilder m_Sb_CommandData = new System.Text.StringBuilder("");
        DBComTables.Charges.TbHSPRPreCostsDetail TbDetail = new DBComTables.Charges.TbHSPRPreCostsDetail();
        TbDetail.SQLEx = strSQLEx;
        DataTable modforDtTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref TbDetail);
        // With no matching rows nothing is written, so a receipt with no qualifying detail
        // produces no print record.
        if (modforDtTable.Rows.Count > 0)
        {
            int xuhao = 0;
            decimal Dsums; Dsums = 0;
            int intPrintTimes = AppGlobal.StrToInt(modforDtTable.Rows[0]["PrintTimes"].ToString());
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            m_Sb_Rowdata.Append("<ROW>");
            // The header date, customer and room come from the first row only; the same PrecDate
            // is parsed three times, once for each of year, month and day.
            m_Sb_Rowdata.Append("<year>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Year + "</year>");
            m_Sb_Rowdata.Append("<month>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Month + "</month>");
            m_Sb_Rowdata.Append("<day>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Day + "</day>");
            // Customer name and room sign share the yqr cell, separated by three full-width
            // spaces; both are XML-escaped because they are free text inside the element.
            m_Sb_Rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "　　　"
                + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["RoomSign"].ToString()) + "</yqr>");
            // xuhao numbers the slots from 1, so the first row writes fy1, zy1 and je1, the second
            // writes fy2, zy2 and je2, and so on; every row writes all three cells.
            for (int i = 0; i < modforDtTable.Rows.Count; i++)
            {
                xuhao++;
                strNames = "fy" + xuhao.ToString();
                // A blank RepCostNames prints the fixed text 全部费用 in place of a cost name, so the
                // cell is never empty for a real row.
                if (modforDtTable.Rows[i]["RepCostNames"].ToString() != "")
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["RepCostNames"].ToString()) + "</" + strNames + ">");
                }
                else
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">全部费用</" + strNames + ">");
                }
                strNames = "zy" + xuhao.ToString();
                string strzy = "";
                // A blank memo leaves strzy as "", so zyN is still written, as an empty element.
                if (modforDtTable.Rows[i]["PrecMemo"].ToString() != "")
                {
                    strzy = modforDtTable.Rows[i]["PrecMemo"].ToString();
                }
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(strzy) + "</" + strNames + ">");
                strNames = "je" + xuhao.ToString();
                // Amounts are printed as positive values: a PrecAmount of -150.00 becomes 150.00
                // in jeN and adds 150.00 to Dsums, so refund rows stored as negatives total up
                // correctly.
                decimal dec = AppGlobal.StrToDec(modforDtTable.Rows[i]["PrecAmount"].ToString());

                if (dec < 0)
                    dec = 0 - dec;
                m_Sb_Rowdata.Append("<" + strNames + ">" + dec + "</" + strNames + ">");
                Dsums = Dsums + dec;


            }
            // Pads the slots up to 4 with empty cells. With 2 rows, i runs 3..4 and writes empty
            // fy3/zy3/je3 and fy4/zy4/je4; with 4 or more rows the loop body does not run.
            for (int i = xuhao + 1; i <= 4; i++)
            {
                strNames = "fy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "zy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "je" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
            }
            // Both total cells carry the same raw decimal sum; with amounts 150.00 and 50.00 each
            // gets 200.00.
            m_Sb_Rowdata.Append("<dxss>" + Dsums + "</dxss>");
            m_Sb_Rowdata.Append("<xxss>" + Dsums + "</xxss>");

            // The operator name also comes from the first detail row.
            m_Sb_Rowdata.Append("<skr>" + modforDtTable.Rows[0]["UserName"].ToString() + "</skr>");
            m_Sb_Rowdata.Append("</ROW>");

            #region//指令集
            // Each command names a cell as (base + 14 * $RowNum$), column; $RowNum$ is left as
            // literal text for the consumer of CommandData to substitute. For example, with
            // $RowNum$ = 1 the first command targets row 16, column 2.
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//房间楼栋表号
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//日期

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");//费用说明
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");//费用费用
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");//费用

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");//费用缴纳期止

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");//备注

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//单位名称
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//收费人
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");//打印次数


            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//合计汉字（小写）
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");//合计汉字（大写）

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");//单位名称

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");//年
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");//月
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");//日


            #endregion//指令集

            // Saves the payload: the print date is today's date formatted yyyy-MM-dd, and
            // BillsSign is taken from the first detail row.
            DBComTables.Charges.TbReportPreReceipt TbPre = new DBComTables.Charges.TbReportPreReceipt();
            TbPre.CommID = AppGlobal.StrToInt(LoginCommID);
            TbPre.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            TbPre.UserCode = LoginUserCode;
            TbPre.IsEmpty = -1;
            TbPre.BillsSign = modforDtTable.Rows[0]["BillsSign"].ToString();
            TbPre.Rowdata = m_Sb_Rowdata.ToString();
            TbPre.CommandData = m_Sb_CommandData.ToString();
            // The record is written through a new TWBusinRule on the same connection string; the
            // method returns nothing.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref TbPre);

        }
    }
    }
    /// <summary>
    /// Same query, slot filling, totals and command list as the other pre-print variants; the only
    /// difference in output is the extra xmmc cell that holds the community name.
    /// </summary>
    public void CreReceiptRefundPrePrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode
        , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
    {
        // An empty or "0" receipt ID makes the method return without any work.
        if (strReceID == "" || strReceID == "0")
        {
        }              
        else
        {
        string strSQLEx = ""; string strNames = "";
        long lngReceID = AppGlobal.StrToLong(strReceID);
        // Filters by community, receipt, IsDelete 0 and AccountWay 8, with both IDs first
        // converted to numbers.
        strSQLEx += " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + lngReceID + " and IsDelete = 0 and AccountWay = 8";
        System.Text.StringBuilder m_Sb_Rowdata = new System.Text.StringBuilder("");
        System.Text.StringBuilder m_Sb_CommandData = new System.Text.StringBuilder("");
        DBComTables.Charges.TbHSPRPreCostsDetail TbDetail = new DBComTables.Charges.TbHSPRPreCostsDetail();
        TbDetail.SQLEx = strSQLEx;
        DataTable modforDtTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref TbDetail);
        // No matching rows means no print record is inserted.
        if (modforDtTable.Rows.Count > 0)
        {
            int xuhao = 0;
            decimal Dsums; Dsums = 0;
            int intPrintTimes = AppGlobal.StrToInt(modforDtTable.Rows[0]["PrintTimes"].ToString());
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            m_Sb_Rowdata.Append("<ROW>");
            // The community name looked up from LoginCommID is escaped and written ahead of the
            // date cells.
            m_Sb_Rowdata.Append("<xmmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xmmc>");
            m_Sb_Rowdata.Append("<year>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Year + "</year>");
            m_Sb_Rowdata.Append("<month>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Month + "</month>");
            m_Sb_Rowdata.Append("<day>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Day + "</day>");
            m_Sb_Rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "　　　"
                + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["RoomSign"].ToString()) + "</yqr>");
            // Each detail row fills fyN, zyN and jeN, with N counting from 1 in query order.
            for (int i = 0; i < modforDtTable.Rows.Count; i++)
            {
                xuhao++;
                strNames = "fy" + xuhao.ToString();
                if (modforDtTable.Rows[i]["RepCostNames"].ToString() != "")
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["RepCostNames"].ToString()) + "</" + strNames + ">");
                }
                else
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">全部费用</" + strNames + ">");
                }
                strNames = "zy" + xuhao.ToString();
                string strzy = "";
                if (modforDtTable.Rows[i]["PrecMemo"].ToString() != "")
                {
                    strzy = modforDtTable.Rows[i]["PrecMemo"].ToString();
                }
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(strzy) + "</" + strNames + ">");
                strNames = "je" + xuhao.ToString();
                // Negative amounts are flipped before printing and summing, so -80 prints as 80
                // and adds 80 to the total.
                decimal dec = AppGlobal.StrToDec(modforDtTable.Rows[i]["PrecAmount"].ToString());

                if (dec < 0)
                    dec = 0 - dec;
                m_Sb_Rowdata.Append("<" + strNames + ">" + dec + "</" + strNames + ">");
                Dsums = Dsums + dec;


            }
            // Empty cells are written for slots after the last row up to slot 4; nothing is padded
            // when there are four or more rows.
            for (int i = xuhao + 1; i <= 4; i++)
            {
                strNames = "fy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "zy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "je" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
            }
            // dxss and xxss both receive the same numeric total.
            m_Sb_Rowdata.Append("<dxss>" + Dsums + "</dxss>");
            m_Sb_Rowdata.Append("<xxss>" + Dsums + "</xxss>");

            m_Sb_Rowdata.Append("<skr>" + modforDtTable.Rows[0]["UserName"].ToString() + "</skr>");
            m_Sb_Rowdata.Append("</ROW>");

            #region//指令集
            // The same fixed AddNotPrintCell list as the other variants, with rows offset by 14
            // for each $RowNum$.
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//房间楼栋表号
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//日期

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");//费用说明
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");//费用费用
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");//费用

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");//费用缴纳期止

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");//备注

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//单位名称
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//收费人
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");//打印次数


            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//合计汉字（小写）
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");//合计汉字（大写）

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");//单位名称

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");//年
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");//月
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");//日


            #endregion//指令集

            // Inserts the pre-receipt record dated today, with BillsSign from the first detail
            // row.
            DBComTables.Charges.TbReportPreReceipt TbPre = new DBComTables.Charges.TbReportPreReceipt();
            TbPre.CommID = AppGlobal.StrToInt(LoginCommID);
            TbPre.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            TbPre.UserCode = LoginUserCode;
            TbPre.IsEmpty = -1;
            TbPre.BillsSign = modforDtTable.Rows[0]["BillsSign"].ToString();
            TbPre.Rowdata = m_Sb_Rowdata.ToString();
            TbPre.CommandData = m_Sb_CommandData.ToString();
            new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref TbPre);

        }
    }
    }
    /// <summary>
    /// Produces the same cells, commands and inserted record as CreReceiptRefundPrePrint_XC for the
    /// same inputs.
    /// </summary>
    public void CreReceiptRefundPrePrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode
        , string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
    {
        // An empty or "0" receipt ID means nothing is queried or written.
        if (strReceID == "" || strReceID == "0")
        {
        }              
        else
        {
        string strSQLEx = ""; string strNames = "";
        long lngReceID = AppGlobal.StrToLong(strReceID);
        strSQLEx += " and CommID = " + AppGlobal.StrToInt(LoginCommID) + " and ReceID = " + lngReceID + " and IsDelete = 0 and AccountWay = 8";
        System.Text.StringBuilder m_Sb_Rowdata = new System.Text.StringBuilder("");
        System.Text.StringBuilder m_Sb_CommandData = new System.Text.StringBuilder("");
        DBComTables.Charges.TbHSPRPreCostsDetail TbDetail = new DBComTables.Charges.TbHSPRPreCostsDetail();
        TbDetail.SQLEx = strSQLEx;
        // The detail rows come from the same filter as the other pre-print variants.
        DataTable modforDtTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref TbDetail);
        if (modforDtTable.Rows.Count > 0)
        {
            int xuhao = 0;
            decimal Dsums; Dsums = 0;
            int intPrintTimes = AppGlobal.StrToInt(modforDtTable.Rows[0]["PrintTimes"].ToString());
            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            m_Sb_Rowdata.Append("<ROW>");
            m_Sb_Rowdata.Append("<year>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Year + "</year>");
            m_Sb_Rowdata.Append("<month>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Month + "</month>");
            m_Sb_Rowdata.Append("<day>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["PrecDate"].ToString()).Day + "</day>");
            m_Sb_Rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "　　　"
                + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["RoomSign"].ToString()) + "</yqr>");
            // Header cells use row 0, and then every row fills its own numbered fy/zy/je slot.
            for (int i = 0; i < modforDtTable.Rows.Count; i++)
            {
                xuhao++;
                strNames = "fy" + xuhao.ToString();
                if (modforDtTable.Rows[i]["RepCostNames"].ToString() != "")
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["RepCostNames"].ToString()) + "</" + strNames + ">");
                }
                else
                {
                    m_Sb_Rowdata.Append("<" + strNames + ">全部费用</" + strNames + ">");
                }
                strNames = "zy" + xuhao.ToString();
                string strzy = "";
                if (modforDtTable.Rows[i]["PrecMemo"].ToString() != "")
                {
                    strzy = modforDtTable.Rows[i]["PrecMemo"].ToString();
                }
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(strzy) + "</" + strNames + ">");
                strNames = "je" + xuhao.ToString();
                // The absolute value of each amount is printed and summed.
                decimal dec = AppGlobal.StrToDec(modforDtTable.Rows[i]["PrecAmount"].ToString());

                if (dec < 0)
                    dec = 0 - dec;
                m_Sb_Rowdata.Append("<" + strNames + ">" + dec + "</" + strNames + ">");
                Dsums = Dsums + dec;


            }
            // Pads with empty fy/zy/je cells up to slot 4.
            for (int i = xuhao + 1; i <= 4; i++)
            {
                strNames = "fy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "zy" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                strNames = "je" + i.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
            }
            m_Sb_Rowdata.Append("<dxss>" + Dsums + "</dxss>");
            m_Sb_Rowdata.Append("<xxss>" + Dsums + "</xxss>");

            m_Sb_Rowdata.Append("<skr>" + modforDtTable.Rows[0]["UserName"].ToString() + "</skr>");
            m_Sb_Rowdata.Append("</ROW>");

            #region//指令集
            // Fixed list of cell addresses, each offset by 14 rows per $RowNum$.
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//房间楼栋表号
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//日期

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),6</COMMAND>");//费用说明
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),8</COMMAND>");//费用费用
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$ )),10</COMMAND>");//费用

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),2</COMMAND>");//费用缴纳期止

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$ )),8</COMMAND>");//备注

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//单位名称
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//收费人
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");//打印次数


            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");//合计汉字（小写）
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");//合计汉字（大写）

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");//单位名称

            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");//年
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),9</COMMAND>");//月
            m_Sb_CommandData.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");//日


            #endregion//指令集

            // Stores the built row and command strings as a pre-receipt dated today.
            DBComTables.Charges.TbReportPreReceipt TbPre = new DBComTables.Charges.TbReportPreReceipt();
            TbPre.CommID = AppGlobal.StrToInt(LoginCommID);
            TbPre.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            TbPre.UserCode = LoginUserCode;
            TbPre.IsEmpty = -1;
            TbPre.BillsSign = modforDtTable.Rows[0]["BillsSign"].ToString();
            TbPre.Rowdata = m_Sb_Rowdata.ToString();
            TbPre.CommandData = m_Sb_CommandData.ToString();
            new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref TbPre);

        }
    }
    }
    /// <summary>
    /// 退款收据打印
    /// </summary>
    public void CreRefundReceiptPrintA(string LoginSQLConnStr, string LoginCorpRegionCode
        , string LoginCommID, string LoginUserCode, string LoginUserName, string strReceID
        , string strRepType, string strReceiptType)
    {
        // Writes one print record for a refund receipt: heading and payer cells from row 0, up to
        // one numbered line per refund row, and repeated total cells. Unlike the pre-print methods
        // there is no empty-ID guard, so an empty strReceID simply becomes ID 0 in the filter.
        int commID = AppGlobal.StrToInt(LoginCommID);
        long lngReceID = AppGlobal.StrToLong(strReceID);
        string strCostTypeName = "";
        // This filter has only community and receipt conditions, with no IsDelete or AccountWay
        // clause.
        string strSQLEx = " and CommID = " + commID.ToString() + " and ReceID = " + lngReceID.ToString() + " ";
        System.Text.StringBuilder m_Sb_Rowdata = new System.Text.StringBuilder("");
        System.Text.StringBuilder m_Sb_CommandData = new System.Text.StringBuilder("");
        string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
        string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
        DBComTables.Charges.TbHSPRRefundFeesReceipts TbRefundReceipts = new DBComTables.Charges.TbHSPRRefundFeesReceipts();
        TbRefundReceipts.SQLEx = strSQLEx;
        DataTable modforDtTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_RefundFeesReceipts_Filter(ref TbRefundReceipts);
        // With no refund rows nothing is inserted.
        if (modforDtTable.Rows.Count > 0)
        {
            int intPrintTimes = AppGlobal.StrToInt(modforDtTable.Rows[0]["PrintTime"].ToString());
            m_Sb_Rowdata.Append("<ROW>");
            // The gsmc heading is chosen by exact community ID matches first, then by a
            // four-character ID prefix that yields an empty heading, and otherwise falls back to
            // the corporate region code lookup.
            if (LoginCommID == "128602")
            {
                m_Sb_Rowdata.Append("<gsmc>示例甲公司</gsmc>");
            }
            else if (LoginCommID == "121902" || LoginCommID == "121903")
            {
                m_Sb_Rowdata.Append("<gsmc>示例乙公司</gsmc>");
            }
            else if (LoginCommID == "124105" || LoginCommID == "124106" || LoginCommID == "124107")
            {
                m_Sb_Rowdata.Append("<gsmc>示例丙公司</gsmc>");
            }
            else if (LoginCommID == "142001")
            {
                m_Sb_Rowdata.Append("<gsmc>示例丁单位</gsmc>");

            }
            else if (LoginCommID.Substring(0, 4) == "1380" || LoginCommID.Substring(0, 4) == "1295")
            {
                m_Sb_Rowdata.Append("<gsmc></gsmc>");

            }
            else
            {
                m_Sb_Rowdata.Append("<gsmc>" + strCorpRegionCode + "</gsmc>");
            }
            // The community name always goes in xqmc, escaped.
            m_Sb_Rowdata.Append("<xqmc>" + System.Security.SecurityElement.Escape(strCommName) + "</xqmc>");
            // The payer cell format depends on the community: one ID puts the community name in
            // brackets before the customer, another appends the room sign in brackets, and all
            // others show only the customer name.
            if (LoginCommID == "130602")
            {
                m_Sb_Rowdata.Append("<yqr>(" + System.Security.SecurityElement.Escape(strCommName) + ")" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "</yqr>");
            }
            else if (LoginCommID == "155001")
            {
                m_Sb_Rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
            }
            else
            {
                m_Sb_Rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["CustName"].ToString()) + "</yqr>");
            }
            // RefundDate is reformatted to yyyy-MM-dd for the header date.
            m_Sb_Rowdata.Append("<nyr>" + AppGlobal.StrToDate(modforDtTable.Rows[0]["RefundDate"].ToString()).ToString("yyyy-MM-dd") + "</nyr>");
            // One community gets an empty receipt number cell; all others print RefundBillSnum.
            if (LoginCommID == "130602")
            {
                m_Sb_Rowdata.Append("<fph></fph>");
            }
            else
            {
                m_Sb_Rowdata.Append("<fph>" + modforDtTable.Rows[0]["RefundBillSnum"].ToString() + "</fph>");
            }
            int xuhao = 0;
            string strNames = "";
            string fyqj1 = "";
            string fyqj2 = "";
            // Each refund row fills eight numbered cells (room, cost name, period, charge date,
            // charge amount, charge bill, refund amount, refund memo), with N starting at 1.
            for (int i = 0; i < modforDtTable.Rows.Count; i++)
            {
                xuhao++;
                strNames = "dybh" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["RoomSign"].ToString()) + "</" + strNames + ">");
                strNames = "fymc" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["CostName"].ToString()) + "</" + strNames + ">");
                // Cost names are concatenated with no separator, so rows named A and B give "AB"
                // in fymcs.
                strCostTypeName += modforDtTable.Rows[i]["CostName"].ToString();
                strNames = "fyqj" + xuhao.ToString();
                fyqj1 = "";
                fyqj2 = "";
                // Either end of the fee period may be blank; the cell is start + "\n" + end, so a
                // missing start date prints as a line break followed by the end date.
                if (modforDtTable.Rows[i]["FeesStateDate"].ToString() != "")
                {
                    fyqj1 = AppGlobal.StrToDate(modforDtTable.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                }
                if (modforDtTable.Rows[i]["FeesEndDate"].ToString() != "")
                {
                    fyqj2 = AppGlobal.StrToDate(modforDtTable.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");

                }
                m_Sb_Rowdata.Append("<" + strNames + ">" + fyqj1 + "\n" + fyqj2 + "</" + strNames + ">");
                strNames = "sksj" + xuhao.ToString();
                // ChargeDate is parsed without a blank check, unlike the fee period dates.
                m_Sb_Rowdata.Append("<" + strNames + ">" + AppGlobal.StrToDate(modforDtTable.Rows[i]["ChargeDate"].ToString()).ToString("yyyy-MM-dd") + "</" + strNames + ">");
                strNames = "skje" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + modforDtTable.Rows[i]["ChargeAllAmount"].ToString() + "</" + strNames + ">");
                strNames = "skph" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + modforDtTable.Rows[i]["BillsSign"].ToString() + "</" + strNames + ">");
                strNames = "tkje" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + modforDtTable.Rows[i]["RefundAllAmount"].ToString() + "</" + strNames + ">");
                strNames = "tkbz" + xuhao.ToString();
                m_Sb_Rowdata.Append("<" + strNames + ">" + System.Security.SecurityElement.Escape(modforDtTable.Rows[i]["RefundMemo"].ToString()) + "</" + strNames + ">");
            }
            // Pads the line slots up to 6 with empty cells only when there are fewer than six
            // rows; with 4 rows, slots 5 and 6 are written empty.
            if (modforDtTable.Rows.Count < 6)
            {
                for (int i = xuhao + 1; i <= 6; i++)
                {
                    strNames = "dybh" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "fymc" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "fyqj" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "sksj" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "skje" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "skph" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "tkje" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");
                    strNames = "tkbz" + i.ToString();
                    m_Sb_Rowdata.Append("<" + strNames + ">" + "</" + strNames + ">");





                }
            }
            // All the total cells (ytdx, ytxx, stdx, stxx and later stdx2, stxx2) carry the same
            // raw RefundAmount string from row 0.
            m_Sb_Rowdata.Append("<ytdx>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</ytdx>");
            m_Sb_Rowdata.Append("<ytxx>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</ytxx>");
            m_Sb_Rowdata.Append("<stdx>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</stdx>");
            m_Sb_Rowdata.Append("<stxx>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</stxx>");
            // The ID type cell is fixed text, and only the ID number comes from the data.
            m_Sb_Rowdata.Append("<zjmc>身份证</zjmc>");
            m_Sb_Rowdata.Append("<zjhm>" + modforDtTable.Rows[0]["PaperCode"].ToString() + "</zjhm>");
            // Trimming and removing the literal "&nbsp;" text keeps HTML placeholder text out of
            // the printed notes.
            m_Sb_Rowdata.Append("<bz>" + System.Security.SecurityElement.Escape(modforDtTable.Rows[0]["Memo"].ToString().Trim().Replace("&nbsp;", "")) + "</bz>");
            // The refund mode and the user names get the same trim and "&nbsp;" removal as the
            // memo, but they are not escaped.
            m_Sb_Rowdata.Append("<tkfs>" + modforDtTable.Rows[0]["ReFundMode"].ToString().Trim().Replace("&nbsp;", "") + "</tkfs>");
            m_Sb_Rowdata.Append("<shr>" + modforDtTable.Rows[0]["AuditUserName"].ToString().Trim().Replace("&nbsp;", "") + "</shr>");
            m_Sb_Rowdata.Append("<jbr>" + modforDtTable.Rows[0]["UserName"].ToString().Trim().Replace("&nbsp;", "") + "</jbr>");
            // The cs cell starts with the raw RefundDate text, and reprints add a warning after
            // it.
            string strCounts = "退款时间:" + modforDtTable.Rows[0]["RefundDate"].ToString();

            // A PrintTime of exactly "1" leaves just the refund time.
            if (modforDtTable.Rows[0]["PrintTime"].ToString() == "1")
            {

                strCounts = "退款时间:" + modforDtTable.Rows[0]["RefundDate"].ToString();
            }
            else
            {
                // Convert.ToInt32 throws on a non-numeric PrintTime such as "", unlike StrToInt
                // above. For a PrintTime of 3 the text gains " 第3次打印，请避免重复做帐。" plus the reprinting
                // user's name and the current date and time.
                int i = Convert.ToInt32(modforDtTable.Rows[0]["PrintTime"].ToString());
                strCounts = strCounts + " 第" + i + "次打印，请避免重复做帐。";
                strCounts = strCounts + "补打人：" + LoginUserName + "　" + System.DateTime.Now.ToString();

            }

            // fymcs holds the concatenated cost names built in the row loop.
            m_Sb_Rowdata.Append("<fymcs>" + System.Security.SecurityElement.Escape(strCostTypeName) + "</fymcs>");
            m_Sb_Rowdata.Append("<stdx2>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</stdx2>");
            m_Sb_Rowdata.Append("<stxx2>" + modforDtTable.Rows[0]["RefundAmount"].ToString() + "</stxx2>");
            m_Sb_Rowdata.Append("<cs>" + strCounts + "</cs>");
            m_Sb_Rowdata.Append("<shr2>" + modforDtTable.Rows[0]["AuditUserName"].ToString().Trim().Replace("&nbsp;", "") + "</shr2>");
            // tkrq is the date of printing, not the refund date.
            m_Sb_Rowdata.Append("<tkrq>" + System.DateTime.Now.ToString("yyyy-MM-dd") + "</tkrq>");

            m_Sb_Rowdata.Append("</ROW>");

            // CommandData is saved as "" because this method adds no commands.
            DBComTables.Charges.TbReportReceipt TbReceipts = new DBComTables.Charges.TbReportReceipt();
            TbReceipts.CommID = AppGlobal.StrToInt(LoginCommID);
            TbReceipts.RepID = 0;
            // PrintDate stores the unformatted RefundDate string, and PrintTimes is set to 1
            // whatever the row's PrintTime holds.
            TbReceipts.PrintDate = modforDtTable.Rows[0]["RefundDate"].ToString();
            TbReceipts.CustID = AppGlobal.StrToLong(modforDtTable.Rows[0]["CustID"].ToString());
            TbReceipts.RoomID = AppGlobal.StrToLong(modforDtTable.Rows[0]["RoomID"].ToString());
            TbReceipts.PrintTimes = 1;
            TbReceipts.UserCode = LoginUserCode;
            // The bill number saved with the record is the refund bill number.
            TbReceipts.BillsSign = modforDtTable.Rows[0]["RefundBillSnum"].ToString();
            TbReceipts.Rowdata = m_Sb_Rowdata.ToString();
            TbReceipts.CommandData = m_Sb_CommandData.ToString();
            // The record is inserted through Report_Receipt_Base_Insert, and the method returns
            // nothing.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref TbReceipts);

        }
    }
    }
}
