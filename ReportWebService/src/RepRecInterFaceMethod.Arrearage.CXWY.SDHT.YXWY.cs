/*
 * Builds an arrearage-notice record for one customer and room in three notice layouts. Each layout
 * queries unpaid charges, totals them, and stores the result as an XML row string. Each public
 * method follows the same path: it builds a SQL filter fragment with the two private helpers and
 * passes it, with the community, customer and room IDs, to HSPR_Fees_Arrearage_ReceiveFilter. It
 * then sums late fee plus debt for each returned row, writes the figures into a ROW element and
 * saves that text through Report_Arrearage_Base_Insert. The methods share no state, and none of
 * them inserts anything when the query returns no rows.
 */
using DBComTables.Charges;
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Text;
using System.Data.SqlClient;
using DBComTables;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using Newtonsoft.Json;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// The strCorpID, strImage and strInscribeName parameters are accepted but not read here;
        /// the notice text comes from PrintContent, CommName, CorpName and the query rows.
        /// </summary>
        public void CreArrearageRepName_CXWY(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {
            decimal dDebtsAmount;
            decimal dWYAmount;
            decimal dSDAmount;
            decimal dOtherAmount;
            dDebtsAmount = 0;
            dWYAmount = 0;
            dSDAmount = 0;
            dOtherAmount = 0;

            long lCustID = AppGlobal.StrToLong(strCustID);
            long lRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder strRec = new StringBuilder("");

            // Nothing is ever appended to strCommand in this method, so the saved record gets an
            // empty CommandData.
            StringBuilder strCommand = new StringBuilder("");

            strRec.Append("<ROW>");
            // Caller-supplied text is escaped with SecurityElement.Escape, so characters such as <
            // or & cannot break the ROW markup that is stored as Rowdata.
            strRec.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            strRec.Append("<bt>" + System.Security.SecurityElement.Escape(CommName) + "催缴通知单</bt>");


            dDebtsAmount = 0;
            string sqlWhere = "";
            // FeesStateDate is spliced into a quoted SQL literal, so any single quote in it is
            // doubled first; only charges due strictly before that date are kept.
            sqlWhere += " and a.AccountsDueDate < '" + SqlQuoteText(FeesStateDate) + "'  ";
            sqlWhere += " and isnull(a.IsFreeze,0)=0 ";
            sqlWhere += " and isnull(a.IsPrec,0) = 0 ";
            // The value "2" means no IsProperty filter at all; any other value is converted to an
            // integer and compared with IsProperty, where NULL counts as 0.
            if (IsProperty != "2")
            {
                sqlWhere += " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // When the cost-ID list is empty or contains no numeric IDs, the helper returns "" and
            // no CostID clause is added, so charges of every cost are included.
            if (SqlIdList(strCostIDs) != "")
            {
                sqlWhere += " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
            }
            // The combined fragment starts with " and", so it is appended to a condition inside
            // the stored procedure rather than forming a WHERE clause by itself.
            DataTable dtbArrearage = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lCustID, lRoomID, sqlWhere);

            // With no rows, the partly built ROW text is discarded and no record is inserted; the
            // table is still disposed below.
            if (dtbArrearage.Rows.Count > 0)
            {
                // The customer name and room sign come from the first row only, so one notice
                // addresses a single payer even when several rows are returned.
                strRec.Append("<yqr>尊敬的: " + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["RoomSign"].ToString()) + ")  业主/客户</yqr>");


                foreach (DataRow drArrearage in dtbArrearage.Rows)
                {
                    // Every row adds its late fee plus its debt to the total and to exactly one
                    // bucket. For example, rows (B0001, 0.005+100), (S2000, 0+40.25) and (X, 0+20)
                    // give a total of 160.255, with buckets of 100.005, 40.25 and 20.
                    dDebtsAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());

                    // Only the exact code B0001 fills the first bucket, and only the four listed S
                    // codes fill the second; any other code, including an empty one, falls into
                    // the third.
                    if (drArrearage["SysCostSign"].ToString() == "B0001")
                        dWYAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                    else if (drArrearage["SysCostSign"].ToString() == "S1000" || drArrearage["SysCostSign"].ToString() == "S2000" || drArrearage["SysCostSign"].ToString() == "S3000" || drArrearage["SysCostSign"].ToString() == "S4000")
                        dSDAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                    else
                        dOtherAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                }


                // decimal.Round(x, 2) rounds a midpoint to the even digit, so 160.255 prints as
                // 160.26 and 100.005 prints as 100.00. Each figure is rounded on its own, so the
                // printed parts may not add up to the printed total.
                strRec.Append("<tzd>    可能由于您工作繁忙等原因，截止" + FeesStateDate + "已累计未交费" + decimal.Round(dDebtsAmount, 2).ToString() + "元（其中物业管理费" + decimal.Round(dWYAmount, 2).ToString() + "元，水电费" + decimal.Round(dSDAmount, 2).ToString() + "元，其它费用" + decimal.Round(dOtherAmount, 2).ToString() + "元）。</tzd>");
                strRec.Append("<dwmc>" + CorpName + "</dwmc>");
                strRec.Append("<date1>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</date1>");
                strRec.Append("</ROW>");



                // The record is filled only after ROW is closed, because Rowdata takes the
                // finished builder text.
                TbReportArrearage tbArrearage = new TbReportArrearage();
                tbArrearage.CommID = AppGlobal.StrToInt(strCommID);
                tbArrearage.RepID = 0;
                tbArrearage.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                tbArrearage.FeesStateDate = FeesStateDate;
                tbArrearage.UserCode = UserCode;
                tbArrearage.RoomID = lRoomID;
                tbArrearage.CustID = lCustID;
                tbArrearage.Rowdata = strRec.ToString();
                tbArrearage.CommandData = strCommand.ToString();
                tbArrearage.CreateMode = 1;
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref tbArrearage);
            }

            // The table is disposed whether or not a record was inserted.
            dtbArrearage.Dispose();


        }
        /// <summary>
        /// Uses the same filter and buckets as CreArrearageRepName_CXWY, but prints only the
        /// rounded total, a month range and the date, and it is the only method here that fills
        /// CommandData.
        /// </summary>
        public void CreArrearageRepName_SDHT(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {
            decimal dDebtsAmount;
            decimal dWYAmount;
            decimal dSDAmount;
            decimal dOtherAmount;
            dDebtsAmount = 0;
            dWYAmount = 0;
            dSDAmount = 0;
            dOtherAmount = 0;
            long lCustID = AppGlobal.StrToLong(strCustID);
            long lRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder strRec = new StringBuilder("");

            StringBuilder strCommand = new StringBuilder("");

            // This layout writes no header tags before the query; the whole ROW body is added only
            // when rows exist.
            strRec.Append("<ROW>");


            dDebtsAmount = 0;
            string sqlWhere = "";
            sqlWhere += " and a.AccountsDueDate < '" + SqlQuoteText(FeesStateDate) + "'  ";
            sqlWhere += " and isnull(a.IsFreeze,0)=0 ";
            sqlWhere += " and isnull(a.IsPrec,0) = 0 ";
            if (IsProperty != "2")
            {
                sqlWhere += " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (SqlIdList(strCostIDs) != "")
            {
                sqlWhere += " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
            }
            DataTable dtbArrearage = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lCustID, lRoomID, sqlWhere);

            if (dtbArrearage.Rows.Count > 0)
            {
                strRec.Append("<yqr>" + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                // The range reads FeesDueDate from the first and last rows in the order the table
                // returns them, formatted as year and month. With a single row, both ends show the
                // same month.
                strRec.Append("<fyqj>" + AppGlobal.StrToDate(dtbArrearage.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dtbArrearage.Rows[dtbArrearage.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");


                foreach (DataRow drArrearage in dtbArrearage.Rows)
                {
                    // The three buckets are accumulated here as in the other methods, but only
                    // dDebtsAmount reaches the output of this layout.
                    dDebtsAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());

                    if (drArrearage["SysCostSign"].ToString() == "B0001")
                        dWYAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                    else if (drArrearage["SysCostSign"].ToString() == "S1000" || drArrearage["SysCostSign"].ToString() == "S2000" || drArrearage["SysCostSign"].ToString() == "S3000" || drArrearage["SysCostSign"].ToString() == "S4000")
                        dSDAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                    else
                        dOtherAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                }

                // The total uses the same midpoint-to-even rounding to two places, followed by the
                // currency unit.
                strRec.Append("<je>" + decimal.Round(dDebtsAmount, 2).ToString() + "元</je>");
                strRec.Append("<nyr>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                strRec.Append("</ROW>");
                // The command is built only on this path, so a record saved by this method carries
                // this image command in CommandData, while the other two store an empty string.
                strCommand.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 37),2,\"../images/sdhtlogo.jpg\",402</COMMAND>");


                TbReportArrearage tbArrearage = new TbReportArrearage();
                tbArrearage.CommID = AppGlobal.StrToInt(strCommID);
                tbArrearage.RepID = 0;
                tbArrearage.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                tbArrearage.FeesStateDate = FeesStateDate;
                tbArrearage.UserCode = UserCode;
                tbArrearage.RoomID = lRoomID;
                tbArrearage.CustID = lCustID;
                tbArrearage.Rowdata = strRec.ToString();
                tbArrearage.CommandData = strCommand.ToString();
                tbArrearage.CreateMode = 1;
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref tbArrearage);
            }

            dtbArrearage.Dispose();


        }

        /// <summary>
        /// Has the same query and buckets as CreArrearageRepName_CXWY. Only the notice wording
        /// differs, and the utility label adds gas.
        /// </summary>
        public void CreArrearageRepName_YXWY(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strImage, string strInscribeName)
        {
            // The totals are zeroed here and again before the query; the second reset has no
            // further effect because nothing is added in between.
            decimal dDebtsAmount;
            decimal dWYAmount;
            decimal dSDAmount;
            decimal dOtherAmount;
            dDebtsAmount = 0;
            dWYAmount = 0;
            dSDAmount = 0;
            dOtherAmount = 0;
            long lCustID = AppGlobal.StrToLong(strCustID);
            long lRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder strRec = new StringBuilder("");

            StringBuilder strCommand = new StringBuilder("");

            strRec.Append("<ROW>");
            strRec.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) +"</lxdh>");
            strRec.Append("<bt>" + System.Security.SecurityElement.Escape(CommName) + "催缴通知单</bt>");
            
            
            dDebtsAmount = 0;
     			string  sqlWhere = "";
                sqlWhere += " and a.AccountsDueDate < '" + SqlQuoteText(FeesStateDate) + "'  ";
                sqlWhere += " and isnull(a.IsFreeze,0)=0 ";
                sqlWhere += " and isnull(a.IsPrec,0) = 0 ";
                if (IsProperty != "2")
                {
                    sqlWhere += " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }
                if (SqlIdList(strCostIDs) != "")
                {
                    sqlWhere += " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
                }
                DataTable dtbArrearage = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lCustID, lRoomID, sqlWhere);
								
                if (dtbArrearage.Rows.Count > 0)
                {
                    strRec.Append("<yqr>尊敬的: " + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtbArrearage.Rows[0]["RoomSign"].ToString()) + ")  业主/客户</yqr>");
                
                
                    foreach (DataRow drArrearage in dtbArrearage.Rows)
                    {
                        dDebtsAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());

                        if (drArrearage["SysCostSign"].ToString() == "B0001")
                            dWYAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                        else if (drArrearage["SysCostSign"].ToString() == "S1000" || drArrearage["SysCostSign"].ToString()=="S2000" ||  drArrearage["SysCostSign"].ToString()=="S3000" || drArrearage["SysCostSign"].ToString()=="S4000" )
                            dSDAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                        else
                            dOtherAmount += AppGlobal.StrToDec(drArrearage["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(drArrearage["DebtsAmount"].ToString());
                    }


                    // The figures and rounding match the CXWY notice; only the words around them
                    // change.
                    strRec.Append("<tzd>    可能由于您工作繁忙等原因，截止" + FeesStateDate + "已累计欠交费" + decimal.Round(dDebtsAmount, 2).ToString() + "元（其中物业管理费" + decimal.Round(dWYAmount, 2).ToString() + "元，水电气费" + decimal.Round(dSDAmount, 2).ToString() + "元，其它费用" + decimal.Round(dOtherAmount, 2).ToString() + "元）。</tzd>");
                    strRec.Append("<dwmc>" + CorpName + "</dwmc>");
                    strRec.Append("<date1>" + System.DateTime.Now.ToString("yyyy年MM月dd日") + "</date1>");
                    strRec.Append("</ROW>");



                    TbReportArrearage tbArrearage = new TbReportArrearage();
                    tbArrearage.CommID = AppGlobal.StrToInt(strCommID);
                    tbArrearage.RepID = 0;
                    tbArrearage.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                    tbArrearage.FeesStateDate = FeesStateDate;
                    tbArrearage.UserCode = UserCode;
                    tbArrearage.RoomID = lRoomID;
                    tbArrearage.CustID = lCustID;
                    tbArrearage.Rowdata = strRec.ToString();
                    tbArrearage.CommandData = strCommand.ToString();
                    tbArrearage.CreateMode = 1;
                    new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref tbArrearage);
                }

                // As in the other methods, disposal follows the row check, so it runs on both the
                // empty and the non-empty path.
                dtbArrearage.Dispose();
            
            
        }

        /// <summary>
        /// A null value becomes "", and each single quote is doubled, so O'Brien becomes O''Brien
        /// and the text stays inside the surrounding quotes of the SQL literal.
        /// </summary>
        private static string SqlQuoteText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        private static string SqlIdList(string value)
        {
            // An empty or null list yields "", which would leave "in ()" in SQL; the callers only
            // append the clause when this result is not "".
            if (string.IsNullOrEmpty(value))
                return "";
            // The IDs are rebuilt from parsed numbers rather than copied from the input, so only
            // digit strings that fit a long reach the IN list.
            List<string> ids = new List<string>();
            foreach (string item in value.Split(','))
            {
                long id;
                // Each item is trimmed of spaces and then of single quotes, so " 12" and "'34'"
                // both parse; an item such as "x" or "" fails TryParse and is dropped without an
                // error.
                if (long.TryParse(item.Trim().Trim('\''), out id))
                    ids.Add(id.ToString());
            }
            // For example, " 12,'34',x" yields "12,34". If every item is dropped, the result is ""
            // and the caller adds no CostID clause.
            return string.Join(",", ids);
        }
    }
}
