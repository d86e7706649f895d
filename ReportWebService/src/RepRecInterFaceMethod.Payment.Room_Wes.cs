/*
 * Builds one XML print row for a room's fee charges over a date range and saves it only when the
 * fee total meets a comparison against a given amount. A room lookup supplies the customer name
 * and room sign for the header elements. A fees query then returns rows that fill per-cost-type
 * elements, and every row's amount adds to a running total. That total goes into two summary
 * elements and is then tested with strCompSymbol against deAmount. InsertReportPayment receives
 * the finished XML only when that test passes, so every other outcome writes nothing.
 */
using System;
using System.Linq;
using System.Text;
using Dapper;
using System.Data;
using BusinessRule;
using DBComTables;
using DBComTables.House;
using System.Data.SqlClient;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod
    {

        /// <summary>
        /// 功能：将客户的收费记录生成打印报表
        /// </summary>
        public void CrePaymentRepName_Room_Wes(string LoginSQLConnStr, string strCustID, string strRoomID
          , string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent
          , string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int
          iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // Both stay empty when the room lookup returns no row, so the matching elements are
            // still written but with no text.
            string strCustName = "", strRoomSign = "";
            // Set below from the fees query: 0 when it returned at least one row, 1 when it
            // returned none.
            int iBillOK = 0; // 是否成功 0:成功 1:失败
            int iCommID = AppGlobal.StrToInt(strCommID);
            long CustID = AppGlobal.StrToLong(strCustID);
            // CustID and RoomID feed the fees query below; the room lookup converts strRoomID
            // again on its own.
            long RoomID = AppGlobal.StrToLong(strRoomID);

            // 查询出客户相应的资料
            TbHSPRRoom tab_Room = new TbHSPRRoom();
            tab_Room.RoomID = AppGlobal.StrToLong(strRoomID);
            // Only the first returned row is read; any further rows are ignored.
            DataTable dt_Cust = new TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref tab_Room);
            if (dt_Cust.Rows.Count > 0)
            {
                DataRow dr_Cust = dt_Cust.Rows[0];
                strCustName = dr_Cust["CustName"].ToString();
                strRoomSign = dr_Cust["RoomSign"].ToString();

            }

            // SBuilder_0 collects the single ROW element that is stored as the report content.
            StringBuilder SBuilder_0 = new StringBuilder("");
            // Nothing in this method appends to SBuilder_1; its text is passed through as the
            // second content argument.
            StringBuilder SBuilder_1 = new StringBuilder("");
            decimal dbSum = 0;

            // Opened here and closed only after the fee loop and totals, so every element below,
            // including those added in the loop, sits inside this one ROW.
            SBuilder_0.Append("<ROW>");

            // Room sign, customer name and project name are XML-escaped, so markup characters in
            // them stay plain text.
            SBuilder_0.Append("<dybh>" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");
            SBuilder_0.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr>");
            // The period is both input date strings reformatted with the current culture's short
            // date pattern and joined by 至.
            SBuilder_0.Append("<qj>" + AppGlobal.StrToDate(FeesStateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(FeesEndDate).ToShortDateString() + "</qj>");
            SBuilder_0.Append("<xmmc>" + System.Security.SecurityElement.Escape(CommName) + "项目部</xmmc>");
            // Date stamp taken from the server clock when the row is built, with unpadded numbers,
            // as year 年 month 月 day 日.
            SBuilder_0.Append("<date1>" + DateTime.Now.Year.ToString() + "年" + DateTime.Now.Month.ToString() + "月" + DateTime.Now.Day.ToString() + "日</date1>");
            // Every reading, price and amount element is first written empty here. A loop branch
            // that matches later appends a second element with the same tag and a value, so a
            // filled field occurs twice in the row: empty here and filled further on.
            SBuilder_0.Append("<rsqs></rsqs>");
            SBuilder_0.Append("<rszs></rszs>");
            SBuilder_0.Append("<rsyl></rsyl>");
            SBuilder_0.Append("<rsdj></rsdj>");
            SBuilder_0.Append("<rsje></rsje>");
            SBuilder_0.Append("<lsqs></lsqs>");
            SBuilder_0.Append("<lszs></lszs>");
            SBuilder_0.Append("<lsyl></lsyl>");
            SBuilder_0.Append("<lsdj></lsdj>");
            SBuilder_0.Append("<lsje></lsje>");
            SBuilder_0.Append("<dfqs></dfqs>");
            SBuilder_0.Append("<dfzs></dfzs>");
            SBuilder_0.Append("<dfyl></dfyl>");
            SBuilder_0.Append("<dfdj></dfdj>");
            SBuilder_0.Append("<dfje></dfje>");
            SBuilder_0.Append("<wgdj></wgdj>");
            SBuilder_0.Append("<wgje></wgje>");
            SBuilder_0.Append("<tcdj></tcdj>");
            SBuilder_0.Append("<tcje></tcje>");
            SBuilder_0.Append("<jzdj></jzdj>");
            SBuilder_0.Append("<jzje></jzje>");
            SBuilder_0.Append("<wldj></wldj>");
            SBuilder_0.Append("<wlje></wlje>");
            SBuilder_0.Append("<gqdj></gqdj>");
            SBuilder_0.Append("<gqje></gqje>");
            SBuilder_0.Append("<ljdj></ljdj>");
            SBuilder_0.Append("<ljje></ljje>");
            SBuilder_0.Append("<wxdj></wxdj>");
            SBuilder_0.Append("<wxje></wxje>");
            SBuilder_0.Append("<tfdj></tfdj>");
            SBuilder_0.Append("<tfje></tfje>");
            SBuilder_0.Append("<jfqj1></jfqj1>");
            SBuilder_0.Append("<jfqj2></jfqj2>");
            SBuilder_0.Append("<jfqj3></jfqj3>");
            SBuilder_0.Append("<jfqj4></jfqj4>");
            SBuilder_0.Append("<jfqj5></jfqj5>");
            SBuilder_0.Append("<jfqj6></jfqj6>");
            SBuilder_0.Append("<jfqj7></jfqj7>");
            SBuilder_0.Append("<jfqj8></jfqj8>");
            SBuilder_0.Append("<jfqj9></jfqj9>");
            SBuilder_0.Append("<jfqj10></jfqj10>");
            SBuilder_0.Append("<jfqj11></jfqj11>");
            SBuilder_0.Append("<hj></hj>");//合计
            SBuilder_0.Append("<hjje></hjje>");//合计金额
            //计算合计
            decimal dewgsum = 0;
            decimal desrsum = 0;
            decimal dedfsum = 0;
            decimal deequsum = 0;
            decimal deParkingFee = 0;
            decimal deserveSum = 0;
            decimal dewsum = 0;
            decimal degxsum = 0;
            decimal dewxsum = 0;
            decimal detksum = 0;
            decimal deljsum = 0;

            //从Fees_MeterRec表取值
            DataTable dtTemp = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_MeterFilter(iCommID, CustID, RoomID, FeesStateDate, FeesEndDate);
            if (dtTemp.Rows.Count > 0)
            {
                DateTime dtFeesSDate;
                DateTime dtFeesEDate;
                // Each row is checked against every category, and its amount is always added to
                // dbSum whether or not any category matched.
                foreach (DataRow drTemp in dtTemp.Rows)
                {
                    // The earliest and latest due dates of the row give the billing span printed
                    // in that category's jfqj element.
                    dtFeesSDate = AppGlobal.StrToDate(drTemp["MinFeesDueDate"].ToString());
                    dtFeesEDate = AppGlobal.StrToDate(drTemp["MaxFeesDueDate"].ToString());
                    // Matching is by substring of CostName, and the checks are separate ifs, not
                    // else-ifs. A name containing text from two categories fills both, and a name
                    // matching none adds only to the total.
                    if (drTemp["CostName"].ToString().IndexOf("代收水费") > -1)
                    {
                        // Assignment, not addition, so when several rows match this category the
                        // holder keeps the last amount, while the row still appends its own set of
                        // elements.
                        desrsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        // Span written as Year/Month-Year/Month with unpadded months, built from
                        // the two due dates above.
                        SBuilder_0.Append("<jfqj1>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj1>");
                        SBuilder_0.Append("<lsje>" + desrsum.ToString() + "</lsje>");
                        // Start reading, end reading, usage and unit price are copied from the row
                        // as text, with no conversion.
                        SBuilder_0.Append("<lsqs>" + drTemp["MinDegree"].ToString() + "</lsqs>");
                        SBuilder_0.Append("<lszs>" + drTemp["MaxDegree"].ToString() + "</lszs>");
                        SBuilder_0.Append("<lsyl>" + drTemp["Dosage"].ToString() + "</lsyl>");
                        SBuilder_0.Append("<lsdj>" + drTemp["price"].ToString() + "</lsdj>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("代收热水费") > -1)
                    {
                        deserveSum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj2>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj2>");
                        SBuilder_0.Append("<rsje>" + deserveSum.ToString() + "</rsje>");
                        SBuilder_0.Append("<rsqs>" + drTemp["MinDegree"].ToString() + "</rsqs>");
                        SBuilder_0.Append("<rszs>" + drTemp["MaxDegree"].ToString() + "</rszs>");
                        SBuilder_0.Append("<rsyl>" + drTemp["Dosage"].ToString() + "</rsyl>");
                        SBuilder_0.Append("<rsdj>" + drTemp["Price"].ToString() + "</rsdj>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("代收电费") > -1)
                    {
                        dedfsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj3>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj3>");
                        SBuilder_0.Append("<dfje>" + dedfsum.ToString() + "</dfje>");
                        SBuilder_0.Append("<dfqs>" + drTemp["MinDegree"].ToString() + "</dfqs>");
                        SBuilder_0.Append("<dfzs>" + drTemp["MaxDegree"].ToString() + "</dfzs>");
                        SBuilder_0.Append("<dfyl>" + drTemp["Dosage"].ToString() + "</dfyl>");
                        SBuilder_0.Append("<dfdj>" + drTemp["Price"].ToString() + "</dfdj>");
                    }
                    // The property-management, parking, housekeeping, network, fibre, garbage,
                    // repair and special-service categories write only a span and an amount. Their
                    // reading and unit-price placeholders stay empty.
                    if (drTemp["CostName"].ToString().IndexOf("物管") > -1)
                    {
                        dewgsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj4>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj4>");
                        SBuilder_0.Append("<wgje>" + dewgsum.ToString() + "</wgje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("车位租赁") > -1)
                    {
                        deParkingFee = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj5>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj5>");
                        SBuilder_0.Append("<tcje>" + deParkingFee.ToString() + "</tcje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("家政服务") > -1)
                    {
                        deequsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj6>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj6>");
                        SBuilder_0.Append("<jzje>" + deequsum.ToString() + "</jzje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("网络") > -1)
                    {
                        dewsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj7>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj7>");
                        SBuilder_0.Append("<wlje>" + dewsum.ToString() + "</wlje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("光纤") > -1)
                    {
                        degxsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj8>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj8>");
                        SBuilder_0.Append("<gqje>" + degxsum.ToString() + "</gqje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("垃圾") > -1)
                    {
                        deljsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj9>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj9>");
                        SBuilder_0.Append("<ljje>" + deljsum.ToString() + "</ljje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("维修服务") > -1)
                    {
                        dewxsum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj10>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj10>");
                        SBuilder_0.Append("<wxje>" + dewxsum.ToString() + "</wxje>");
                    }
                    if (drTemp["CostName"].ToString().IndexOf("特约服务") > -1)
                    {
                        detksum = AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());
                        SBuilder_0.Append("<jfqj11>" + dtFeesSDate.Year.ToString() + "/" + dtFeesSDate.Month.ToString() + "-" + dtFeesEDate.Year.ToString() + "/" + dtFeesEDate.Month.ToString() + "</jfqj11>");
                        SBuilder_0.Append("<tfje>" + detksum.ToString() + "</tfje>");
                    }
                   

                    // The total adds every row's amount. For example, rows of 30.5 and 100 give
                    // 130.5, even if one of them matched no category.
                    dbSum += AppGlobal.StrToDec(drTemp["DebtsAmount"].ToString());

                }
            }
            // The table's row count is still read after this to set iBillOK.
            dtTemp.Dispose();

            // The same total goes into both the hj and hjje summary elements, using the decimal's
            // default text form.
            SBuilder_0.Append("<hj>" + dbSum + "</hj>");
            SBuilder_0.Append("<hjje>" + dbSum + "</hjje>");
            // PrintContent is XML-escaped, so any markup characters in it stay plain text in
            // the fragment.
            SBuilder_0.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

            SBuilder_0.Append("</ROW>");

            // The flag depends only on whether the fees query returned rows, not on whether any
            // category matched or on the total's value.
            if (dtTemp.Rows.Count > 0)
            {
                iBillOK = 0;
            }
            else
            {
                iBillOK = 1;
            }


            // strCompSymbol must be non-null, since ToString is called on it. An empty symbol
            // skips the insert entirely, so no report row is saved.
            if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
            {
                // Only <>, >=, > and = are handled. Any other symbol, such as <, matches no case
                // and nothing is saved.
                switch (strCompSymbol)
                {
                    case "<>":
                        // Saves when the total differs from deAmount. For example, a total of
                        // 130.5 against an amount of 0 is saved, and 0 against 0 is not.
                        if (dbSum != deAmount)
                        {
                            // Passes the converted project ID, the raw date strings, the user
                            // code, the raw customer and room ID strings, both XML texts, the
                            // success flag, a constant 1, the report ID and the connection string.
                            // All four branches pass identical arguments.
                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID,
                            strRoomID, SBuilder_0.ToString(), SBuilder_1.ToString(), iBillOK, 1, UseRepID, LoginSQLConnStr);
                        }
                        break;
                    case ">=":
                        // Saves when the total is at least deAmount; 100 against 100 is saved.
                        if (dbSum >= deAmount)
                        {
                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID,
                       strRoomID, SBuilder_0.ToString(), SBuilder_1.ToString(), iBillOK, 1, UseRepID, LoginSQLConnStr);
                        }
                        break;
                    case ">":
                        // Strictly greater; 100 against 100 is not saved, but 100.01 is.
                        if (dbSum > deAmount)
                        {
                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID,
                     strRoomID, SBuilder_0.ToString(), SBuilder_1.ToString(), iBillOK, 1, UseRepID, LoginSQLConnStr);
                       
                        }
                        break;
                    case "=":
                        // Decimal equality ignores trailing zeros, so a total of 130.50 equals an
                        // amount of 130.5 and the row is saved.
                        if (dbSum == deAmount)
                        {
                            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID,
                           strRoomID, SBuilder_0.ToString(), SBuilder_1.ToString(), iBillOK, 1, UseRepID, LoginSQLConnStr);
                        }
                        break;
                }
            }
        }
    }
}
