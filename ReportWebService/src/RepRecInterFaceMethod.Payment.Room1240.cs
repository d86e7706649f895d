/*
 * Builds one XML-style `<ROW>` record of a payment notice for a single customer and room, then
 * stores it through `InsertReportPayment` when it passes an amount filter. The record starts with
 * header fields taken from the customer-live lookup (name, room sign, build area) and the print
 * date. It then fills four fee groups, picked by whether `CostName` contains 物业, 水费, 电费 or 气费,
 * from two queries. The first query gives debts and meter readings inside the requested period.
 * The second is a filter string that selects earlier unpaid debts and their late fees. Per-group
 * totals and overall totals are appended last. The record is saved only if either query returned
 * rows and the grand total meets the comparison given by `strCompSymbol` against `deAmount`.
 */
using System;
using System.Data;
using System.Text;
using DBComTables.House;
using BusinessRule;

namespace ReportWebService
{
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
        /// <summary>
        /// 生成缴费通知单数据，同时生成通知单文字头
        /// </summary>
        /// <param name="LoginSQLConnStr">SQL连接字符串</param>
        /// <param name="strCustID"></param>
        /// <param name="strRoomID"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="FeesEndDate"></param>
        /// <param name="PrintContent"></param>
        /// <param name="IsProperty">房屋使用性质</param>
        /// <param name="strCostIDs">费用项目编号</param>
        /// <param name="CorpName"></param>
        /// <param name="CommName"></param>
        /// <param name="UserCode"></param>
        /// <param name="strInscribeName"></param>
        /// <param name="iFeesDueDateType">显示选择的缴费起止日期为应缴日期</param>
        /// <param name="iStartNum">序号</param>
        /// <param name="UseRepID">报表编号</param>
        /// <param name="strIsComb"></param>
        /// <param name="strCompSymbol">比较符号</param>
        /// <param name="deAmount">设置的金额</param> 
        public void CrePaymentRepName_Room1240(string LoginSQLConnStr,
            string strCustID, string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty,
            string strCostIDs, string CorpName, string CommName, string UserCode,
            string strInscribeName, int iFeesDueDateType, int iStartNum,
            long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // `Sn` is passed to `InsertReportPayment`; it is set to 0 when either fee query
            // returned rows and to 1 otherwise, and the insert is reached only when it is 0.
            int Sn = 0;
            // These header values default to empty strings, so the header elements are still
            // written when no customer-live row is found.
            string CustName = "";
            string RoomSign = "";
            string strBuildArea = "";
            TbHSPRCustomerLive clsPSRHousePrint;
            DataTable dtPrint;
            StringBuilder StringBuilderNew;
            StringBuilder strSql = new StringBuilder("");
            decimal decWYAmount;
            decimal decSFAmount;
            decimal decDFAmount;
            decimal decQFAmount;
            decimal decFeeswithLateFeeAll;
            StringBuilderNew = new StringBuilder("");
            clsPSRHousePrint = new TbHSPRCustomerLive();
            // Each id is converted with `StrToLong` and written back as a number before it is
            // joined into the extra filter text for the customer-live lookup.
            clsPSRHousePrint.SQLEx = " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            dtPrint = new TWBusinRule(LoginSQLConnStr).HSPR_CustomerLive_Base_Filter(ref clsPSRHousePrint);
            // Only the first matching row is used; any further rows for the same room and customer
            // are ignored.
            if (dtPrint.Rows.Count > 0)
            {
                DataRow dr = dtPrint.Rows[0];
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                strBuildArea = dr["BuildArea"].ToString();
            }

            StringBuilderNew.Append("<ROW>");
            // `SecurityElement.Escape` replaces the XML special characters `<`, `>`, `&`, quote
            // and apostrophe, so names and free text cannot break the element markup of the
            // record.
            StringBuilderNew.Append("<head>" + System.Security.SecurityElement.Escape(CommName) + "客户缴费通知单</head>");
            StringBuilderNew.Append("<yqr>业主姓名:" + System.Security.SecurityElement.Escape(CustName) + "</yqr>");
            StringBuilderNew.Append("<dybh>房屋编号:" + System.Security.SecurityElement.Escape(RoomSign) + "</dybh>");
            StringBuilderNew.Append("<jzmj>面积:" + strBuildArea + "</jzmj>");

            // The month and day are not zero-padded, so month 3 prints as 3 rather than 03.
            StringBuilderNew.Append("<dyrq>打印日期:" +  DateTime.Now.Year.ToString() + "年" +  DateTime.Now.Month.ToString() + "月" + DateTime.Now.Day.ToString() + "日</dyrq>");
            StringBuilderNew.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
            StringBuilderNew.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "客服中心</xqmc>");
            // The period accumulators start at zero; `decFeeswithLateFeeAll` receives the
            // `DebtsAmount` of every period row, whether or not its cost name matches one of the
            // four groups.
            decWYAmount = 0;
            decSFAmount = 0;
            decDFAmount = 0;
            decQFAmount = 0;
            decFeeswithLateFeeAll = 0;
            // Empty elements are written for every tag of groups fy1 to fy4 and for the three
            // meter groups, so each tag appears in the record even when no data is found; the
            // filled copies of the same tags are appended further down.
            StringBuilderNew.Append("<fy1rq></fy1rq>");
            StringBuilderNew.Append("<fy1qf></fy1qf>");
            StringBuilderNew.Append("<fy1qq></fy1qq>");
            StringBuilderNew.Append("<fy1znj></fy1znj>");
            StringBuilderNew.Append("<fy1hj></fy1hj>");

            StringBuilderNew.Append("<fy2rq></fy2rq>");
            StringBuilderNew.Append("<fy2qf></fy2qf>");
            StringBuilderNew.Append("<fy2qq></fy2qq>");
            StringBuilderNew.Append("<fy2znj></fy2znj>");
            StringBuilderNew.Append("<fy2hj></fy2hj>");
            // The sf1, df1 and qf1 elements are later filled from `MinDegree`, `MaxDegree` and
            // `Price` of the water, electricity and gas rows.
            StringBuilderNew.Append("<sf1qd></sf1qd>");
            StringBuilderNew.Append("<sf1zd></sf1zd>");
            StringBuilderNew.Append("<sf1dj></sf1dj>");

            StringBuilderNew.Append("<fy3rq></fy3rq>");
            StringBuilderNew.Append("<fy3qf></fy3qf>");
            StringBuilderNew.Append("<fy3qq></fy3qq>");
            StringBuilderNew.Append("<fy3znj></fy3znj>");
            StringBuilderNew.Append("<fy3hj></fy3hj>");
            StringBuilderNew.Append("<df1qd></df1qd>");
            StringBuilderNew.Append("<df1zd></df1zd>");
            StringBuilderNew.Append("<df1dj></df1dj>");

            StringBuilderNew.Append("<fy4rq></fy4rq>");
            StringBuilderNew.Append("<fy4qf></fy4qf>");
            StringBuilderNew.Append("<fy4qq></fy4qq>");
            StringBuilderNew.Append("<fy4znj></fy4znj>");
            StringBuilderNew.Append("<fy4hj></fy4hj>");
            StringBuilderNew.Append("<qf1qd></qf1qd>");
            StringBuilderNew.Append("<qf1zd></qf1zd>");
            StringBuilderNew.Append("<qf1dj></qf1dj>");

            DataTable dtHSPR_Fees_MeterFilter;
            // This query is limited to the community, customer, room and the requested start and
            // end dates; its rows carry `CostName`, `DebtsAmount`, due-date and list-date bounds,
            // `MeterSign`, degrees and `Price`, as read below.
            dtHSPR_Fees_MeterFilter = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_MeterFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), FeesStateDate, FeesEndDate);
            if (dtHSPR_Fees_MeterFilter.Rows.Count > 0)
            {
                // The four cost-name tests are separate `if` statements, so a cost name that
                // contains two of the substrings is counted in both groups.
                foreach (DataRow dr in dtHSPR_Fees_MeterFilter.Rows)
                {
                    decFeeswithLateFeeAll = decFeeswithLateFeeAll + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    // Each matching property row appends its own `fy1rq` range, running from
                    // `MinFeesDueDate` to `MaxFeesDueDate` formatted as `yyyy-MM-dd`, so several
                    // rows give several `fy1rq` elements.
                    if (dr["CostName"].ToString().IndexOf("物业") > -1)
                    {
                        decWYAmount = decWYAmount + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        StringBuilderNew.Append("<fy1rq>" + AppGlobal.StrToDate(dr["MinFeesDueDate"].ToString()).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(dr["MaxFeesDueDate"].ToString()).ToString("yyyy-MM-dd") + "</fy1rq>");
                    }
                    if (dr["CostName"].ToString().IndexOf("水费") > -1)
                    {
                        decSFAmount = decSFAmount + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        // Every water row adds its debt, but readings, price and the `fy2rq` range
                        // are written only for rows whose `MeterSign` is 1001 or 1002; other water
                        // rows leave those elements as the empty placeholders.
                        if (dr["MeterSign"].ToString() == "1001" || dr["MeterSign"].ToString() == "1002")
                        {
                            StringBuilderNew.Append("<sf1qd>" + dr["MinDegree"].ToString() + "</sf1qd>");
                            StringBuilderNew.Append("<sf1zd>" + dr["MaxDegree"].ToString() + "</sf1zd>");
                            StringBuilderNew.Append("<sf1dj>" + dr["Price"].ToString() + "</sf1dj>");
                            // Unlike the property group, metered groups take their date range from
                            // `MinListDate` and `MaxListDate`.
                            StringBuilderNew.Append("<fy2rq>" + AppGlobal.StrToDate(dr["MinListDate"].ToString()).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(dr["MaxListDate"].ToString()).ToString("yyyy-MM-dd") + "</fy2rq>");
                        }
                    }
                    if (dr["CostName"].ToString().IndexOf("电费") > -1)
                    {
                        decDFAmount = decDFAmount + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        // Electricity follows the same pattern as water, with `MeterSign` values
                        // 2001 or 2002 and the df1 and fy3 tags.
                        if (dr["MeterSign"].ToString() == "2001" || dr["MeterSign"].ToString() == "2002")
                        {
                            StringBuilderNew.Append("<df1qd>" + dr["MinDegree"].ToString() + "</df1qd>");
                            StringBuilderNew.Append("<df1zd>" + dr["MaxDegree"].ToString() + "</df1zd>");
                            StringBuilderNew.Append("<df1dj>" + dr["Price"].ToString() + "</df1dj>");
                            StringBuilderNew.Append("<fy3rq>" + AppGlobal.StrToDate(dr["MinListDate"].ToString()).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(dr["MaxListDate"].ToString()).ToString("yyyy-MM-dd") + "</fy3rq>");
                        }
                    }
                    if (dr["CostName"].ToString().IndexOf("气费") > -1)
                    {
                        decQFAmount = decQFAmount + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        // Gas follows the same pattern, with `MeterSign` values 3001 or 3002 and
                        // the qf1 and fy4 tags.
                        if (dr["MeterSign"].ToString() == "3001" || dr["MeterSign"].ToString() == "3002")
                        {
                            StringBuilderNew.Append("<qf1qd>" + dr["MinDegree"].ToString() + "</qf1qd>");
                            StringBuilderNew.Append("<qf1zd>" + dr["MaxDegree"].ToString() + "</qf1zd>");
                            StringBuilderNew.Append("<qf1dj>" + dr["Price"].ToString() + "</qf1dj>");
                            StringBuilderNew.Append("<fy4rq>" + AppGlobal.StrToDate(dr["MinListDate"].ToString()).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(dr["MaxListDate"].ToString()).ToString("yyyy-MM-dd") + "</fy4rq>");
                        }
                    }
                }
            }
            dtHSPR_Fees_MeterFilter.Dispose();
            // These are the period debts per group; decimal addition keeps the larger scale, so
            // 120.50 plus 30.00 prints as 150.50.
            StringBuilderNew.Append("<fy1qf>" + decWYAmount.ToString() + "</fy1qf>");
            StringBuilderNew.Append("<fy2qf>" + decSFAmount.ToString() + "</fy2qf>");
            StringBuilderNew.Append("<fy3qf>" + decDFAmount.ToString() + "</fy3qf>");
            StringBuilderNew.Append("<fy4qf>" + decQFAmount.ToString() + "</fy4qf>");
            // A second set of accumulators holds the arrears debt and the late fee per group, plus
            // the overall arrears and late-fee sums.
            decimal decWYAmountWithLate;
            decimal decSFAmountWithLate;
            decimal decDFAmountWithLate;
            decimal decQFAmountWithLate;
            decimal decWYLatefeeAmount;
            decimal decSFLatefeeAmount;
            decimal decDFLatefeeAmount;
            decimal decQFLatefeeAmount;
            decimal decFeeswithLateFeeAlldebt;
            decimal decFeeswithLateFeeAlllatefee;
            decWYAmountWithLate = 0;
            decSFAmountWithLate = 0;
            decDFAmountWithLate = 0;
            decQFAmountWithLate = 0;
            decWYLatefeeAmount = 0;
            decSFLatefeeAmount = 0;
            decDFLatefeeAmount = 0;
            decQFLatefeeAmount = 0;
            decFeeswithLateFeeAlldebt = 0;
            decFeeswithLateFeeAlllatefee = 0;
            // The qq and znj tags are written empty again here and are filled below only for
            // groups whose arrears are non-zero.
            StringBuilderNew.Append("<fy1qq></fy1qq>");
            StringBuilderNew.Append("<fy2qq></fy2qq>");
            StringBuilderNew.Append("<fy3qq></fy3qq>");
            StringBuilderNew.Append("<fy4qq></fy4qq>");
            StringBuilderNew.Append("<fy1znj></fy1znj>");
            StringBuilderNew.Append("<fy2znj></fy2znj>");
            StringBuilderNew.Append("<fy3znj></fy3znj>");
            StringBuilderNew.Append("<fy4znj></fy4znj>");
            string strHSPR_ContributionsFeesWithLateFee;
            strHSPR_ContributionsFeesWithLateFee = "";
            // Each id is converted to a number before it is joined into the filter.
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " and CommID = " + AppGlobal.StrToInt(strCommID).ToString() + " ";
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            // Only rows with an outstanding debt, `IsCharge` equal to 0 and `IsPrec` null or 0 are
            // selected.
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " and DebtsAmount > 0 and IsCharge = 0 and isnull(IsPrec,0) = 0 ";
            // The start date is parsed with `StrToDate` and put into the SQL literal through the
            // default `DateTime` string conversion. Rows with no meter sign qualify when their due
            // month is before the start month: for a start in month M, a due date in M-1 or
            // earlier is included.
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " and ((DATEDIFF(month,FeesDueDate,'" + AppGlobal.StrToDate(FeesStateDate.ToString()) + "') >0 and isnull(metersign,'')='')  ";
            // Rows with a meter sign must be one month older, because the start is shifted back a
            // month first: for a start in month M, only due dates in M-2 or earlier pass
            // `DATEDIFF(...) > 0`.
            strHSPR_ContributionsFeesWithLateFee = strHSPR_ContributionsFeesWithLateFee + " or (DATEDIFF(month,FeesDueDate,dateadd(month,-1,'" + AppGlobal.StrToDate(FeesStateDate.ToString()) + "')) >0 and isnull(metersign,'')<>''))  ";
            DataTable dtHSPR_ContributionsFeesWithLateFee;
            dtHSPR_ContributionsFeesWithLateFee = new TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFeesWithLateFee_Filter(strHSPR_ContributionsFeesWithLateFee);
            if (dtHSPR_ContributionsFeesWithLateFee.Rows.Count > 0)
            {
                // Each arrears row adds its debt and late fee to the overall sums, then to any
                // group whose substring its cost name contains.
                foreach (DataRow dr in dtHSPR_ContributionsFeesWithLateFee.Rows)
                {
                    decFeeswithLateFeeAlldebt = decFeeswithLateFeeAlldebt + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    decFeeswithLateFeeAlllatefee = decFeeswithLateFeeAlllatefee + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    if (dr["CostName"].ToString().IndexOf("物业") > -1)
                    {
                        decWYAmountWithLate = decWYAmountWithLate + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        decWYLatefeeAmount = decWYLatefeeAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().IndexOf("水费") > -1)
                    {
                        decSFAmountWithLate = decSFAmountWithLate + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        decSFLatefeeAmount = decSFLatefeeAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().IndexOf("电费") > -1)
                    {
                        decDFAmountWithLate = decDFAmountWithLate + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        decDFLatefeeAmount = decDFLatefeeAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().IndexOf("气费") > -1)
                    {
                        decQFAmountWithLate = decQFAmountWithLate + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                        decQFLatefeeAmount = decQFLatefeeAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                    }
                }
            }
            dtHSPR_ContributionsFeesWithLateFee.Dispose();
            // Group elements are filled only when that group's arrears debt is non-zero; for
            // example, arrears of 200 with a late fee of 12.5 give `fy1qq` 200 and `fy1znj` 12.5.
            if (decWYAmountWithLate != 0 )
            {
                StringBuilderNew.Append("<fy1qq>" + decWYAmountWithLate.ToString() + "</fy1qq>");
                StringBuilderNew.Append("<fy1znj>" + decWYLatefeeAmount.ToString() + "</fy1znj>");
                // When the period query added nothing to this group, no range was written for it,
                // so the requested start and end dates are used as the range instead.
                if (decWYAmount == 0)
                {
                    StringBuilderNew.Append("<fy1rq>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy-MM-dd") + "</fy1rq>");
                }
            }
            // Water arrears use the same rule, filling `fy2qq` and `fy2znj` and falling back to
            // the requested dates when the period water amount is zero.
            if (decSFAmountWithLate != 0)
            {
                StringBuilderNew.Append("<fy2qq>" + decSFAmountWithLate.ToString() + "</fy2qq>");
                StringBuilderNew.Append("<fy2znj>" + decSFLatefeeAmount.ToString() + "</fy2znj>");
                if (decSFAmount == 0)
                {
                    StringBuilderNew.Append("<fy2rq>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy-MM-dd") + "</fy2rq>");
                }
            }
            // Electricity arrears fill `fy3qq` and `fy3znj` under the same rule.
            if (decDFAmountWithLate != 0)
            {
                StringBuilderNew.Append("<fy3qq>" + decDFAmountWithLate.ToString() + "</fy3qq>");
                StringBuilderNew.Append("<fy3znj>" + decDFLatefeeAmount.ToString() + "</fy3znj>");
                if (decDFAmount == 0)
                {
                    StringBuilderNew.Append("<fy3rq>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy-MM-dd") + "</fy3rq>");
                }
            }
            // Gas arrears fill `fy4qq` and `fy4znj` under the same rule.
            if (decQFAmountWithLate != 0)
            {
                StringBuilderNew.Append("<fy4qq>" + decQFAmountWithLate.ToString() + "</fy4qq>");
                StringBuilderNew.Append("<fy4znj>" + decQFLatefeeAmount.ToString() + "</fy4znj>");
                if (decQFAmount == 0)
                {
                    StringBuilderNew.Append("<fy4rq>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy-MM-dd") + "到" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy-MM-dd") + "</fy4rq>");
                }
            }

            decimal decWYTotal;
            decimal decSFTotal;
            decimal decDFTotal;
            decimal decQFTotal;
            decimal decGrandTotal;
            decWYTotal = 0;
            decSFTotal = 0;
            decDFTotal = 0;
            decQFTotal = 0;
            decGrandTotal = 0;
            // Empty total tags are written first, like the other placeholders, and their filled
            // copies follow the calculation.
            StringBuilderNew.Append("<fy1hj></fy1hj>");
            StringBuilderNew.Append("<fy2hj></fy2hj>");
            StringBuilderNew.Append("<fy3hj></fy3hj>");
            StringBuilderNew.Append("<fy4hj></fy4hj>");
            StringBuilderNew.Append("<fyqfhj></fyqfhj>");
            StringBuilderNew.Append("<fyqqhj></fyqqhj>");
            StringBuilderNew.Append("<fyznjhj></fyznjhj>");
            StringBuilderNew.Append("<fyhj></fyhj>");
            // A group total is its period debt plus arrears debt plus late fee; for example,
            // 150.50 + 200 + 12.5 = 363.00.
            decWYTotal = decWYAmount + decWYAmountWithLate + decWYLatefeeAmount;
            decSFTotal = decSFAmount + decSFAmountWithLate + decSFLatefeeAmount;
            decDFTotal = decDFAmount + decDFAmountWithLate + decDFLatefeeAmount;
            decQFTotal = decQFAmount + decQFAmountWithLate + decQFLatefeeAmount;
            // The grand total is built from the overall sums rather than from the four group
            // totals, so rows whose cost name matches none of the four groups are still counted. A
            // row that matches two groups is counted once here but twice across the group totals.
            decGrandTotal = decFeeswithLateFeeAll + decFeeswithLateFeeAlldebt + decFeeswithLateFeeAlllatefee;


            StringBuilderNew.Append("<fy1hj>" + decWYTotal.ToString() + "</fy1hj>");
            StringBuilderNew.Append("<fy2hj>" + decSFTotal.ToString() + "</fy2hj>");
            StringBuilderNew.Append("<fy3hj>" + decDFTotal.ToString() + "</fy3hj>");
            StringBuilderNew.Append("<fy4hj>" + decQFTotal.ToString() + "</fy4hj>");
            // `fyqfhj`, `fyqqhj` and `fyznjhj` show the three overall sums separately: period
            // debt, arrears debt and late fees.
            StringBuilderNew.Append("<fyqfhj>" + decFeeswithLateFeeAll.ToString() + "</fyqfhj>");
            StringBuilderNew.Append("<fyqqhj>" + decFeeswithLateFeeAlldebt.ToString() + "</fyqqhj>");
            StringBuilderNew.Append("<fyznjhj>" + decFeeswithLateFeeAlllatefee.ToString() + "</fyznjhj>");
            StringBuilderNew.Append("<fyhj>" + decGrandTotal.ToString() + "</fyhj>");
            // The same grand total is written into `fyhj`, `fyhjxx` and `fyhjdx`.
            StringBuilderNew.Append("<fyhjxx>" + decGrandTotal.ToString() + "</fyhjxx>");
            StringBuilderNew.Append("<fyhjdx>" + decGrandTotal.ToString() + "</fyhjdx>");
            StringBuilderNew.Append("</ROW>");
            // `Sn` is 0 when either the period query or the arrears query returned at least one
            // row.
            if (dtHSPR_Fees_MeterFilter.Rows.Count > 0 || dtHSPR_ContributionsFeesWithLateFee.Rows.Count > 0)
            {
                Sn = 0;
            }
            else
            {
                Sn = 1;
            }
            if (Sn == 0)
            {
                // The decimal `deAmount` always converts to a non-empty string, so this test turns
                // on `strCompSymbol` being non-empty.
                if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                {
                    // Only the symbols `<>`, `>=`, `>` and `=` are handled; any other symbol, such
                    // as `<`, stores nothing. For example, `>=` with `deAmount` 0 and a grand
                    // total of 363.00 stores the record.
                    switch (strCompSymbol)
                    {
                        case "<>":
                            if (decGrandTotal != deAmount)
                            {
                                // The insert receives the finished `ROW` string, the empty
                                // `strSql` text, `Sn` (0 here), the fixed value 1, `UseRepID` and
                                // the connection string.
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StringBuilderNew.ToString(), strSql.ToString(), Sn, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case ">=":
                            if (decGrandTotal >= deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StringBuilderNew.ToString(), strSql.ToString(), Sn, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case ">":
                            if (decGrandTotal > deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StringBuilderNew.ToString(), strSql.ToString(), Sn, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                        case "=":
                            if (decGrandTotal == deAmount)
                            {
                                InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, StringBuilderNew.ToString(), strSql.ToString(), Sn, 1, UseRepID, LoginSQLConnStr);
                            }
                            break;
                    }
                }
            }
        }
	}
}
