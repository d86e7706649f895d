/*
 * Builds one printable arrears-notice row per call and stores it for later report output. Each of
 * the six public methods builds a WHERE fragment from the cut-off date, the freeze and pre-accrual
 * flags, the property type and the cost-item list, then fetches matching fee rows through
 * TWBusinRule. Only when rows come back does it sum late fees plus debts, read the customer's
 * prepaid balance and append XML-like elements to a <ROW> string. A companion command string may
 * carry an InsertCellImage instruction, and both strings go into a TbReportArrearage record passed
 * to Report_Arrearage_Base_Insert. The methods come in room-keyed (CreateMode 1) and
 * customer-keyed (CreateMode 2) pairs, which differ in date filtering, notice title, element set,
 * footer and image-command multiplier.
 */
using System;
using System.Data;
using System.Text;
using DBComTables;
using DBComTables.Charges;
using Dapper;
using BusinessRule;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //1 楼盘、集团欠费催缴单号+房间
        public void CreArrearageRepName_Room_ALL(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            // Running total of LateFeeAmount plus DebtsAmount over every returned fee row; it
            // becomes the hjje element, and in the 2163 layout it is shown next to the
            // per-category subtotals.
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            // Both IDs are parsed with AppGlobal.StrToLong before any query; in this room-keyed
            // method the room ID narrows the fee query and is also stored on the saved record.
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            // Everything appended to sb sits inside one <ROW> pair, but the closing tag is only
            // written when fee rows exist; with no rows the partly built string is dropped without
            // being saved.
            sb.Append("<ROW>");
            // The caller's text is XML-escaped into the row, so any tag-like characters in it
            // stay plain row text.
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            // The title joins CorpName, the escaped CommName and the fixed suffix for a
            // payment-reminder notice.
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "催缴通知单</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // Community IDs whose first four characters are 1253 filter on FeesDueDate, and all
            // others filter on AccountsDueDate. Both use a strict less-than against FeesStateDate,
            // so a fee dated on the cut-off day itself is left out. Substring(0, 4) needs
            // strCommID to be non-null and at least four characters long, or it throws before any
            // query runs.
            if (strCommID.Substring(0, 4) != "1253")
                strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            else
                strWhere = strWhere + " and a.FeesDueDate < '" + SqlText(FeesStateDate) + "'  "; //收费年月
            // Each clause starts with its own ' and', so the clauses can be chained in any order;
            // isnull treats a missing IsFreeze or IsPrec as 0, so rows with null flags are kept.
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            // An IsProperty of "2" adds no property-type clause, while any other value goes
            // through StrToInt and is matched against isnull(a.IsProperty,0). A null or empty
            // strCostIDs leaves cost items unfiltered.
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提

            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";

            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Both the customer and the room narrow the fee rows.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, lngRoomID, strWhere);
            // With no matching fee rows, no addressee, totals or footer are built, no command is
            // added and no record is inserted; the method only disposes the table.
            if (dt.Rows.Count > 0)
            {
                // Community 125102 uses the room sign alone as the addressee and gets no CustName
                // element. Every other community shows the name with the room sign in parentheses,
                // so name X in room R gives 'X(R)'.
                if (strCommID == "125102")
                {
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                }
                else
                {
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                    sb.Append("<CustName>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</CustName>");
                }
                // The fee period runs from the first row's FeesDueDate to the last row's, both in
                // year-month form, taking the rows in the order the query returns them.
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                //记录各明细总额
                decimal PropertyAmount;
                decimal WaterAmount;
                decimal ElectricityAmount;
                // Each start date stays empty until the first matching row sets it. An empty start
                // date later selects the blank date template in the 2163 layout.
                string PropertyStateDate = "";
                string PropertyEndDate = "";
                string WaterStateDate = "";
                string WaterEndDate = "";
                string ElectricityStateDate = "";
                string ElectricityEndDate = "";
                PropertyAmount = 0;
                WaterAmount = 0;
                ElectricityAmount = 0;
                // One pass adds each row to the grand total and to every category whose keyword
                // appears in its CostName. The checks are separate ifs, so a name holding two
                // keywords counts in both subtotals, and a name holding none counts only in the
                // total. For example, rows (late 0, debt 100, 物业费) and (late 2.5, debt 50, 水费)
                // give a total of 152.5, property 100 and water 52.5.
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    if (dr["CostName"].ToString().Contains("物业"))
                    {
                        // Only the first matching row sets the start date, while every matching
                        // row overwrites the end date, so each category range spans its first to
                        // its last matching row in query order.
                        if (PropertyStateDate == "")
                            PropertyStateDate = dr["FeesStateDate"].ToString();
                        PropertyEndDate = dr["FeesEndDate"].ToString();
                        PropertyAmount = PropertyAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().Contains("水费"))
                    {
                        if (WaterStateDate == "")
                            WaterStateDate = dr["FeesStateDate"].ToString();
                        WaterEndDate = dr["FeesEndDate"].ToString();
                        WaterAmount = WaterAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    }
                    if (dr["CostName"].ToString().Contains("电费"))
                    {
                        if (ElectricityStateDate == "")
                            ElectricityStateDate = dr["FeesStateDate"].ToString();
                        ElectricityEndDate = dr["FeesEndDate"].ToString();
                        ElectricityAmount = ElectricityAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                    }
                }

                //读取预交余额
                decimal YjAmount = 0;
                // The prepaid balance is read for this customer with 0 as the third argument, and
                // only the first returned row's PrecAmount is used; if no row comes back, the
                // balance stays 0.
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                // decimal.Round to two places uses banker's rounding, so 12.345 prints as 12.34
                // and 12.355 as 12.36.
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // Contains matches any community ID that holds 2163 anywhere in its text, not only
                // an exact ID. That layout gets day-precision ranges and per-category amounts, and
                // all other communities get only the total ending in '元。'.
                if (strCommID.Contains("2163"))
                {
                    // This overall range runs from the first row's FeesStateDate to the last row's
                    // FeesEndDate, unlike fyqj, which uses FeesDueDate at both ends.
                    sb.Append("<hjnyr>" + AppGlobal.StrToDate(dt.Rows[0]["FeesStateDate"].ToString()).ToString(" yyyy 年 MM 月 dd 日 ") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesEndDate"].ToString()).ToString(" yyyy 年 MM 月 dd 日 ") + "</hjnyr>");
                    sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "</hjje>");

                    // A category with no matching row gets a blank date template to be filled in
                    // by hand, but its amount element is still written and shows 0.
                    if (PropertyStateDate != "")
                        sb.Append("<wynyr>" + AppGlobal.StrToDate(PropertyStateDate).ToString(" yyyy 年 MM 月 dd 日 ") + "至" + AppGlobal.StrToDate(PropertyEndDate).ToString(" yyyy 年 MM 月 dd 日 ") + "</wynyr>");
                    else
                        sb.Append("<wynyr>     年    月    日 至     年    月    日 </wynyr>");
                    sb.Append("<wyje>" + decimal.Round(PropertyAmount, 2).ToString() + "</wyje>");

                    if (WaterStateDate != "")
                        sb.Append("<sfnyr>" + AppGlobal.StrToDate(WaterStateDate).ToString(" yyyy 年 MM 月 dd 日 ") + "至" + AppGlobal.StrToDate(WaterEndDate).ToString(" yyyy 年 MM 月 dd 日 ") + "</sfnyr>");
                    else
                        sb.Append("<sfnyr>     年    月    日 至     年    月    日 </sfnyr>");
                    sb.Append("<sfje>" + decimal.Round(WaterAmount, 2).ToString() + "</sfje>");

                    if (ElectricityStateDate != "")
                        sb.Append("<dfnyr>" + AppGlobal.StrToDate(ElectricityStateDate).ToString(" yyyy 年 MM 月 dd 日 ") + "至" + AppGlobal.StrToDate(ElectricityEndDate).ToString(" yyyy 年 MM 月 dd 日 ") + "</dfnyr>");
                    else
                        sb.Append("<dfnyr>     年    月    日 至     年    月    日 </dfnyr>");
                    sb.Append("<dfje>" + decimal.Round(ElectricityAmount, 2).ToString() + "</dfje>");
                }
                else
                    sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元。</hjje>");

                // In the room-keyed methods, the company and the signatory from strInscribeName
                // form the footer.
                sb.Append("<gs>" + CorpName + "</gs>");
                sb.Append("<glc>" + strInscribeName + "</glc>");

                // The notice date is the server's local clock at build time, not FeesStateDate.
                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // Community 132943 gets no image command, which leaves CommandData empty.
                // Corporation 1451 gets a fixed image path with a multiplier of 19, and all others
                // get the caller's strImage with 17.
                if (strCommID != "132943")//不插入印章
                {
                    // The row expression 2 + $RowNum$ * N keeps $RowNum$ as a literal token in the
                    // stored command; with N = 17 and the token at 2 it would give 36.
                    if (strCorpID == "1451")
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 19),2,\"../images/logo_dlsywd.jpg\",402</COMMAND>");
                    else
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 17),2,\"" + strImage + "\",402</COMMAND>");
                }


                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                // The saved record holds the finished row and command strings together with the
                // keys they were built for; RepID starts at 0 and PrintDate is today's date as
                // yyyy-MM-dd text.
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                // FeesStateDate is stored exactly as the caller passed it, without reformatting.
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                model.RoomID = lngRoomID;
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 1; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                // The model is passed by ref, so any values the insert writes back are visible in
                // model afterwards, though this method reads none of them.
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            // The fee table is disposed on both paths: after the insert when rows existed, and
            // directly when none did.
            dt.Dispose();
        }
        //2 楼盘、集团欠费催缴单号 客户
        public void CreArrearageRepName_CustName_ALL(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            sb.Append("<ROW>");
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "催缴通知单</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // The customer-keyed methods always filter on AccountsDueDate, with no 1253 prefix
            // case, so strCommID has no four-character requirement here.
            strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提
            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Passing 0 for the room instead of lngRoomID leaves the customer ID as the only key
            // this method supplies.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, 0, strWhere);
            if (dt.Rows.Count > 0)
            {
                // The addressee is the first row's customer name alone, with no room sign and no
                // case for community 125102.
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                // Only the grand total is accumulated; this layout has no per-category subtotals
                // and no 2163 branch.
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                //读取预交余额
                decimal YjAmount = 0;
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // The total ends with '元，' rather than the '元。' used by the room-keyed methods.
                sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元，</hjje>");

                sb.Append("<gs>" + CorpName + "</gs>");
                // The footer repeats the escaped community name where the room-keyed methods use
                // strInscribeName.
                sb.Append("<glc>" + System.Security.SecurityElement.Escape(CommName) + "</glc>");

                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // The image command is always added, with multiplier 16 and the caller's strImage,
                // without the 132943 and 1451 cases of the room-keyed methods.
                strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 16),2,\"" + strImage + "\",402</COMMAND>");

                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                // CustID is the only key set on the model in this mode; no room ID is written.
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 2; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            dt.Dispose();
        }

        //3 行号、欠费催缴单号+房间
        public void CreArrearageRepName_Room_XH(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            sb.Append("<ROW>");
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            // Same flow as the first room method, but with a demand-for-payment title, a name-only
            // addressee and a separate RoomSign element.
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "催款通知书</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // Same 1253 prefix rule as the other room-keyed methods, so strCommID again needs at
            // least four characters.
            if (strCommID.Substring(0, 4) != "1253")
                strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            else
                strWhere = strWhere + " and a.FeesDueDate < '" + SqlText(FeesStateDate) + "'  "; //收费年月
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提
            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";

            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Customer and room together narrow the fee rows, as in the first room method.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, lngRoomID, strWhere);
            if (dt.Rows.Count > 0)
            {
                if (strCommID == "125102")
                {
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                }
                else
                {
                    // Outside community 125102 the addressee is the customer name only, and the
                    // room sign moves to its own element below.
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                }

                // RoomSign is written for every community, so for 125102 the room sign appears
                // both as the addressee and here.
                sb.Append("<RoomSign>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                // Only the grand total is summed; the cost-name categories and the 2163 layout of
                // the first method do not exist in this variant.
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                //读取预交余额
                decimal YjAmount = 0;
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // Every community gets the total ending in '元。', since this variant has no 2163
                // branch.
                sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元。</hjje>");

                sb.Append("<gs>" + CorpName + "</gs>");
                // The signatory comes from strInscribeName, as in the other room-keyed methods.
                sb.Append("<glc>" + strInscribeName + "</glc>");
                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // The image command rules match the first room method: none for 132943, the fixed
                // path with 19 for corporation 1451, and otherwise strImage with 17.
                if (strCommID != "132943")//不插入印章
                {
                    if (strCorpID == "1451")
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 19),2,\"../images/logo_dlsywd.jpg\",402</COMMAND>");
                    else
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 17),2,\"" + strImage + "\",402</COMMAND>");
                }
                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                // Room and customer IDs are both stored, which matches CreateMode 1 below.
                model.RoomID = lngRoomID;
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 1; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            dt.Dispose();
        }
        //4 行号、欠费催缴单号 客户
        public void CreArrearageRepName_CustName_XH(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            sb.Append("<ROW>");
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            // Customer-keyed counterpart of the previous method, with the same demand-for-payment
            // title.
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "催款通知书</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // Filters on AccountsDueDate for every community, like the other customer-keyed
            // methods.
            strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提
            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Room 0 is passed here as well, so only the customer ID keys the fee query.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, 0, strWhere);
            if (dt.Rows.Count > 0)
            {
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                // Only the first returned row's RoomSign is shown, whatever rooms later rows
                // carry.
                sb.Append("<RoomSign>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                //读取预交余额
                decimal YjAmount = 0;
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // Same '元，' ending as the other customer-keyed methods.
                sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元，</hjje>");

                sb.Append("<gs>" + CorpName + "</gs>");
                // The footer uses the escaped community name, not strInscribeName.
                sb.Append("<glc>" + System.Security.SecurityElement.Escape(CommName) + "</glc>");

                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // Always emits the multiplier-16 image command with strImage, whatever the
                // community or corporation.
                strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 16),2,\"" + strImage + "\",402</COMMAND>");

                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;

                // No room ID is written to the model, as in the other customer-keyed methods.
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 2; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            dt.Dispose();
        }

        //5 楼盘、集团欠费催缴单号+房间
        public void CreArrearageRepName_Room_1753(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            sb.Append("<ROW>");
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            // Third room-keyed variant, titled as an unpaid-fee notice. Its layout matches the
            // first room method without the CustName element, the category subtotals and the 2163
            // branch.
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "未缴费通知单</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // Same 1253 prefix rule, so strCommID must again be at least four characters.
            if (strCommID.Substring(0, 4) != "1253")
                strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            else
                strWhere = strWhere + " and a.FeesDueDate < '" + SqlText(FeesStateDate) + "'  "; //收费年月
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提

            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";

            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Customer and room both narrow the fee rows here.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, lngRoomID, strWhere);
            if (dt.Rows.Count > 0)
            {
                if (strCommID == "125102")
                {
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + "</yqr>");
                }
                else
                {
                    // Outside community 125102 the addressee combines the name and the room sign
                    // as 'X(R)', and no separate CustName or RoomSign element follows.
                    sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dt.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                }
                // The period is taken from the first and last rows' FeesDueDate in query order.
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                //读取预交余额
                decimal YjAmount = 0;
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // All communities get the plain total ending in '元。'.
                sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元。</hjje>");

                sb.Append("<gs>" + CorpName + "</gs>");
                // The footer signatory comes from strInscribeName.
                sb.Append("<glc>" + strInscribeName + "</glc>");

                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // Same image rules as the other room-keyed methods: none for 132943, 19 with the
                // fixed path for 1451, and otherwise 17 with strImage.
                if (strCommID != "132943")//不插入印章
                {
                    if (strCorpID == "1451")
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 19),2,\"../images/logo_dlsywd.jpg\",402</COMMAND>");
                    else
                        strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 17),2,\"" + strImage + "\",402</COMMAND>");
                }


                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                // Both keys are stored for CreateMode 1.
                model.RoomID = lngRoomID;
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 1; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            dt.Dispose();
        }
        //6 楼盘、集团欠费催缴单号 客户
        public void CreArrearageRepName_CustName_1753(string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,

            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName)
        {
            decimal sumAmount = 0; //总欠费金额
            long lngCustID, lngRoomID;
            lngCustID = AppGlobal.StrToLong(strCustID);
            lngRoomID = AppGlobal.StrToLong(strRoomID);
            StringBuilder sb = new StringBuilder("");
            StringBuilder strCommandData = new StringBuilder("");
            sb.Append("<ROW>");
            sb.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) + "</lxdh>");
            // Customer-keyed partner of the unpaid-fee notice, otherwise following the same flow
            // as the first customer-keyed method.
            sb.Append("<bt>" + CorpName + System.Security.SecurityElement.Escape(CommName) + "未缴费通知单</bt>");
            //计算截至日期内的欠费记录
            sumAmount = 0;
            string strWhere = "";
            // Always filters on AccountsDueDate, with no community prefix case.
            strWhere = strWhere + " and a.AccountsDueDate < '" + SqlText(FeesStateDate) + "'  ";
            strWhere = strWhere + " and isnull(a.IsFreeze,0)=0 "; //未冻结
            strWhere = strWhere + " and isnull(a.IsPrec,0) = 0 "; //非预提
            //物业类型
            if (IsProperty != "2")
                strWhere = strWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            //费用项目
            if (!string.IsNullOrEmpty(strCostIDs))
                strWhere = strWhere + " and a.CostID in (" + SqlIdList(strCostIDs) + ")";
            //读取
            BusinessRule.TWBusinRule AppObj = new BusinessRule.TWBusinRule(LoginSQLConnStr);
            // Room 0 leaves the customer ID as the only key passed for fee rows.
            DataTable dt = AppObj.HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), lngCustID, 0, strWhere);
            if (dt.Rows.Count > 0)
            {
                // The first row's customer name is the only addressee text.
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                sb.Append("<fyqj>" + AppGlobal.StrToDate(dt.Rows[0]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "至" + AppGlobal.StrToDate(dt.Rows[dt.Rows.Count - 1]["FeesDueDate"].ToString()).ToString("yyyy年MM月") + "</fyqj>");
                foreach (DataRow dr in dt.Rows)
                {
                    //计算总额
                    sumAmount = sumAmount + AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()) + AppGlobal.StrToDec(dr["DebtsAmount"].ToString());
                }

                //读取预交余额
                decimal YjAmount = 0;
                DataTable tbPrecAmount = AppObj.HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                if (tbPrecAmount.Rows.Count > 0)
                    YjAmount = AppGlobal.StrToDec(tbPrecAmount.Rows[0]["PrecAmount"].ToString());
                sb.Append("<yjye>(截至预交余额：" + decimal.Round(YjAmount, 2).ToString() + "元)</yjye>");
                // The total ends with '元，', like the other customer-keyed methods.
                sb.Append("<hjje>" + decimal.Round(sumAmount, 2).ToString() + "元，</hjje>");

                sb.Append("<gs>" + CorpName + "</gs>");
                // The escaped community name stands in the footer instead of strInscribeName.
                sb.Append("<glc>" + System.Security.SecurityElement.Escape(CommName) + "</glc>");

                sb.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");
                sb.Append("</ROW>");

                // The multiplier-16 image command is added unconditionally.
                strCommandData.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 16),2,\"" + strImage + "\",402</COMMAND>");

                //汇总数据
                TbReportArrearage model = new TbReportArrearage();
                model.CommID = AppGlobal.StrToInt(strCommID);
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                // Only CustID is set as a key for CreateMode 2.
                model.CustID = lngCustID;
                model.Rowdata = sb.ToString();
                model.CommandData = strCommandData.ToString();
                model.CreateMode = 2; //1 楼盘、集团欠费催缴单号+房间 2 楼盘、集团欠费催缴单号
                AppObj.Report_Arrearage_Base_Insert(ref model);
            }

            // The fee table is disposed whether or not a record was inserted.
            dt.Dispose();
        }
    }
}
