/*
 * Builds one monthly statement row for a single room as tagged text and stores it through
 * InsertReportPayment; nothing is returned. It reads the room's owner name and room sign, then
 * writes a blank cell for every position of a grid with thirteen columns. Four more queries supply
 * the carried prepaid balance, the earlier unpaid debts, this period's payments and offsets, and
 * every fee due before the end date. Those fees are grouped by cost name into sixteen rows and by
 * due month into columns, with row totals in column 13. Only the column for the end-date month
 * gets the balance figures.
 */
using System;
using System.Data;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
using DBComTables.House;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        
        #region 公共月度结单

        #region  月结单
        
        /// <summary>
        /// Assembles the row text, then stores it with the date range and user code. The steps run
        /// in a fixed order: blank cells first, then the monthly fee cells, the month totals, the
        /// cost totals and the balance cells, and finally the closing tag. The row is written to
        /// storage only at the end. Of the parameters, the code reads only the connection string,
        /// the customer, room and community ids, the two dates, the user code and UseRepID.
        /// </summary>
        public void CrePaymentRepName_Room_1272(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName,
            int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // If the room lookup finds no row, the name and room sign stay empty, and the
            // statement header is still written with blank values.
            string custname = "";
            string RoomSign = "";
            int CommID = AppGlobal.StrToInt(strCommID);
            Int64 CustID = AppGlobal.StrToLong(strCustID);
            Int64 RoomID = AppGlobal.StrToLong(strRoomID);
            // This number is used in only one place. It is the multiplier on the row number in the
            // image command near the end.
            int RH = 37;
            // PrecAmount holds the carried prepaid balance. LastFeeAmount starts at zero and
            // becomes negative as debts are subtracted. JXZK is the sum of this period's charges,
            // late fees and offsets.
            decimal PrecAmount = 0;
            decimal LastFeeAmount = 0;
            decimal JXZK = 0;
            // There is one running total for each of the sixteen fee rows, from T1 to T16. Each
            // fee row from the last query is added to exactly one of them, whatever its year.
            decimal WuDao = 0;
            decimal WeiXiu = 0;
            decimal ShuiFei = 0;
            decimal DianFei = 0;
            decimal QiFei = 0;
            decimal DianHuaFei = 0;
            decimal WeiXiu2 = 0;
            decimal LaJiQY = 0;
            decimal CWGLFei = 0;
            decimal CWZuJin = 0;
            decimal KaDaiFei = 0;
            decimal QingJieFei = 0;
            decimal DianFeiShouXuFei = 0;
            decimal QianDanXF = 0;
            decimal ShangYeWGFei = 0;
            decimal QiTaFei = 0;
            // ReceFee1 to ReceFee12 hold the month totals, but only for fees due in the current
            // calendar year. They fill the x0 cells of columns 1 to 12.
            decimal ReceFee1 = 0;
            decimal ReceFee2 = 0;
            decimal ReceFee3 = 0;
            decimal ReceFee4 = 0;
            decimal ReceFee5 = 0;
            decimal ReceFee6 = 0;
            decimal ReceFee7 = 0;
            decimal ReceFee8 = 0;
            decimal ReceFee9 = 0;
            decimal ReceFee10 = 0;
            decimal ReceFee11 = 0;
            decimal ReceFee12 = 0;
            // This holds the total of the fees due in the current year in the same month number as
            // FeesEndDate. The closing balance subtracts it.
            decimal DangYueXF = 0;

            TbHSPRRoom Room = new TbHSPRRoom();
            Room.RoomID = AppGlobal.StrToLong(strRoomID);
            // The room filter is set only by RoomID, and the code reads only the first row
            // returned.
            DataTable ds = new TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref Room);
            if (ds.Rows.Count > 0)
            {
                DataRow dr = ds.Rows[0];
                custname = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
            }

            // RowContent collects the entire ROW element as a string. RowImage holds the single
            // image command that is stored next to it.
            StringBuilder RowContent = new StringBuilder("");
            StringBuilder RowImage = new StringBuilder("");

            int FeesEndDateMonth = 0;
            // The month of the end date (1 to 12) chooses which column gets the balance figures
            // near the end, and which month counts toward DangYueXF.
            FeesEndDateMonth = AppGlobal.StrToDate(FeesEndDate).Month;

            string colname = "";
            // This is the first day of the current month, built from the current year and month
            // with the day set to 1. For example, on the 15th of July it is the 1st of July. It is
            // the lower bound of the two queries for this period.
            DateTime YEAR = AppGlobal.StrToDate((DateTime.Now.ToString("yyyy-M") + "-1"));
            RowContent.Append("<ROW>");
            // The room sign and customer name go through SecurityElement.Escape, so characters
            // such as < and & in them do not break the tag structure.
            RowContent.Append("<dybh>单元号  Unit No.:" + System.Security.SecurityElement.Escape(RoomSign) + "</dybh>");
            RowContent.Append("<yqr>业主 / 住客姓名 Name of Unit Owner / Resident:" + System.Security.SecurityElement.Escape(custname) + "</yqr>");
            RowContent.Append("<noi>" + "No.：" + "1" + "</noi>");
            RowContent.Append("<aa>" + DateTime.Now.Year + "年" + DateTime.Now.Month + "月份月结单  Monthly Statement for " + DateTime.Now.Month + "," + DateTime.Now.Year + "</aa>");
            // This header uses the current month for the management fee and maintenance fund, and
            // the month before for the utilities. In January, AddMonths(-1) gives December.
            RowContent.Append("<bb>" + "物管费，维修基金为" + DateTime.Now.Month + "月份。水，电，气为" + DateTime.Now.AddMonths(-1).Month.ToString() + "月份。" + "</bb>");
            RowContent.Append("<zbr>" + "制表人/ Prepared by：" + UserCode + "</zbr>");

            string x = "";
            // The loop writes an empty tag for each cell: a0, a1, a2, x0, x1 and T1 to T16, in
            // columns 1 to 13. That is 21 tags per column, or 273 in all. Cells filled later are
            // added after these blanks, so a filled cell's tag name appears twice in the row.
            for (int i = 1; i < 14; i++)
            {
                x = "a0y" + i;
                RowContent.Append("<" + x + "></" + x + ">");
                x = "a1y" + i;
                RowContent.Append("<" + x + "></" + x + ">");
                x = "a2y" + i;
                RowContent.Append("<" + x + "></" + x + ">");
                x = "x0y" + i;
                RowContent.Append("<" + x + "></" + x + ">");
                x = "x1y" + i;
                RowContent.Append("<" + x + "></" + x + ">");
                // The inner loop covers the sixteen fee rows, T1 to T16. These match the sixteen
                // cost buckets in the switch below.
                for (int j = 1; j < 17; j++)
                {
                    x = "T" + j + "y" + i;
                    RowContent.Append("<" + x + "></" + x + ">");
                }
            }
            //结转款
            DataTable dtPrec = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID));
            // Only the first row's PrecAmount is used. With no row, the carried balance stays 0.
            if (dtPrec.Rows.Count > 0)
            {
                PrecAmount = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());
            }
            // Single quotes in the end date are doubled so that it can sit inside a quoted literal
            // in the SQL filter fragments below.
            string SafeFeesEndDate = (FeesEndDate ?? "").Replace("'", "''");
            //费用上期结转金额
            DateTime dateTime = AppGlobal.StrToDate(FeesEndDate).AddMonths(-1);
            // The filter selects this customer's fees in this room that have IsCharge = 0 and are
            // due before the date one month earlier than FeesEndDate. The DateTime value goes into
            // the string through its default ToString.
            string strSQL = " And CommID = " + CommID + " and CustID = " + CustID + " and RoomID = " + RoomID + " and IsCharge = 0 and FeesDueDate < '" + dateTime + "'";
            TbHSPRFees FeesByFilter = new TbHSPRFees();
            FeesByFilter.SQLEx = strSQL;
            DataTable dtFees = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref FeesByFilter);
            // Each DebtsAmount is subtracted, so the prior amount is negative when debts exist.
            // For example, debts of 100 and 50 give -150.
            if (dtFees.Rows.Count > 0)
            {
                for (int i = 0; i < dtFees.Rows.Count; i++)
                {
                    LastFeeAmount -= AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
                }
            }
            //本期金额（指一共交了多少钱）
            strSQL = " And CommID = " + CommID + " and CustID = " + CustID + " and RoomID = " + RoomID + " and  FeesDueDate between '" + YEAR + "' and '" + SafeFeesEndDate + "'" +
                     "  and  ChargeDate between '" + YEAR + "' and '" + SafeFeesEndDate + "' ";
            // The filter covers payment details where both the due date and the charge date fall
            // between the first of the current month and the end date. Each row adds its
            // ChargeAmount plus LateFeeAmount to JXZK.
            TbHSPRFeesDetail FeesByFilter1 = new TbHSPRFeesDetail();
            FeesByFilter1.SQLEx = strSQL;
            DataTable dtFeesDetail = new TWBusinRule(LoginSQLConnStr).HSPR_FeesDetail_Base_Filter(ref FeesByFilter1);
            if (dtFeesDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtFeesDetail.Rows.Count; i++)
                {
                    //本期发生额
                    JXZK = JXZK + AppGlobal.StrToDec(dtFeesDetail.Rows[i]["ChargeAmount"].ToString()) + AppGlobal.StrToDec(dtFeesDetail.Rows[i]["LateFeeAmount"].ToString());
                }
            }
            //手工抵消（预缴的钱）
            strSQL = " And CommID = " + CommID + " and CustID = " + CustID + " and RoomID = " + RoomID + " and  FeesDueDate between '" + YEAR + "' and '" + SafeFeesEndDate + "' ";
            // The filter covers offset records due in the same window. Their OffsetAmount is added
            // to the same JXZK total, so payments and offsets appear as one figure.
            TbHSPROffsetPreDetail FeesByFilter2 = new TbHSPROffsetPreDetail();
            FeesByFilter2.SQLEx = strSQL;
            DataTable dtOffsetPreDetail = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref FeesByFilter2);
            if (dtOffsetPreDetail.Rows.Count > 0)
            {
                for (int i = 0; i < dtOffsetPreDetail.Rows.Count; i++)
                {
                    JXZK += AppGlobal.StrToDec(dtOffsetPreDetail.Rows[i]["OffsetAmount"].ToString());
                }
            }

            //本期欠款
            strSQL = " And CommID = " + CommID + " and CustID = " + CustID + " and RoomID = " + RoomID + "  and FeesDueDate < '" + SafeFeesEndDate + "'";
            TbHSPRFees Fees = new TbHSPRFees();
            Fees.SQLEx = strSQL; ;
            DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref Fees);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The year and month come from parsing FeesDueDate twice. Together they decide
                    // whether the row gets a grid cell and which column it goes to.
                    int feesYear = AppGlobal.StrToDate(dt.Rows[i]["FeesDueDate"].ToString()).Year;
                    int feesMonth = AppGlobal.StrToDate(dt.Rows[i]["FeesDueDate"].ToString()).Month;

                    // The cost name must match one of the fifteen literal names to get rows T1 to
                    // T15. Any other name, including an empty one, falls to T16. For example, a
                    // water fee ("水费") due in March of this year writes T3y3 and adds to ShuiFei.
                    switch (dt.Rows[i]["CostName"].ToString())
                    {
                        case "物业管理费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T1y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            // The bucket total is added outside the year check, so fees due in
                            // earlier years still count toward the T1y13 total.
                            WuDao = WuDao + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "维修基金":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T2y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            WeiXiu = WeiXiu + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "水费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T3y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            ShuiFei = ShuiFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "电费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T4y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            DianFei = DianFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "气费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T5y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            QiFei = QiFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "电话费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T6y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            DianHuaFei = DianHuaFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "维修费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T7y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            WeiXiu2 = WeiXiu2 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "垃圾清运费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T8y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            LaJiQY = LaJiQY + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "车位管理费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T9y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            CWGLFei = CWGLFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "车位租金":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T10y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            CWZuJin = CWZuJin + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "宽带费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T11y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            KaDaiFei = KaDaiFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "清洁费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T12y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            QingJieFei = QingJieFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "电费手续费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T13y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            DianFeiShouXuFei = DianFeiShouXuFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "签单消费":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T14y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            QianDanXF = QianDanXF + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        case "物管费(商业)":
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T15y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            ShangYeWGFei = ShangYeWGFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                        // The default bucket catches every cost name not listed above. Because of
                        // it, the sixteen totals together cover all the rows returned by the
                        // query.
                        default:
                            if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                            {
                                colname = "T16y" + feesMonth;
                                RowContent.Append("<" + colname + ">" + dt.Rows[i]["DueAmount"].ToString() + "</" + colname + ">");
                            }
                            QiTaFei = QiTaFei + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                            break;
                    }

                    // This uses the same current-year condition as the cell writes, so the month
                    // totals in x0y1 to x0y12 add up the same amounts shown in that column's T
                    // cells.
                    if (feesYear == DateTime.Now.Year)//今年月份对应的字段才可以赋值
                    {
                        // The month is switched on as text, "1" to "12". Month always falls in
                        // that range, so each current-year row lands in one month total.
                        switch (feesMonth.ToString())
                        {
                            case "1":
                                ReceFee1 = ReceFee1 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "2":
                                ReceFee2 = ReceFee2 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "3":
                                ReceFee3 = ReceFee3 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "4":
                                ReceFee4 = ReceFee4 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "5":
                                ReceFee5 = ReceFee5 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "6":
                                ReceFee6 = ReceFee6 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "7":
                                ReceFee7 = ReceFee7 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "8":
                                ReceFee8 = ReceFee8 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "9":
                                ReceFee9 = ReceFee9 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "10":
                                ReceFee10 = ReceFee10 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "11":
                                ReceFee11 = ReceFee11 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                            case "12":
                                ReceFee12 = ReceFee12 + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                                break;
                        }
                    }
                    //本月消费金额
                    if (feesYear == DateTime.Now.Year && feesMonth == FeesEndDateMonth)
                    {
                        DangYueXF = DangYueXF + AppGlobal.StrToDec(dt.Rows[i]["DueAmount"].ToString());
                    }
                }
            }
            // The month totals are written after the fee loop, so they reflect every current-year
            // row. The decimals use their default string form.
            RowContent.Append("<x0y1>" + ReceFee1 + "</x0y1>");
            RowContent.Append("<x0y2>" + ReceFee2 + "</x0y2>");
            RowContent.Append("<x0y3>" + ReceFee3 + "</x0y3>");
            RowContent.Append("<x0y4>" + ReceFee4 + "</x0y4>");
            RowContent.Append("<x0y5>" + ReceFee5 + "</x0y5>");
            RowContent.Append("<x0y6>" + ReceFee6 + "</x0y6>");
            RowContent.Append("<x0y7>" + ReceFee7 + "</x0y7>");
            RowContent.Append("<x0y8>" + ReceFee8 + "</x0y8>");
            RowContent.Append("<x0y9>" + ReceFee9 + "</x0y9>");
            RowContent.Append("<x0y10>" + ReceFee10 + "</x0y10>");
            RowContent.Append("<x0y11>" + ReceFee11 + "</x0y11>");
            RowContent.Append("<x0y12>" + ReceFee12 + "</x0y12>");
            // Column 13 holds each cost bucket's total across all years returned by the query, not
            // only the current year.
            RowContent.Append("<T1y13>" + WuDao + "</T1y13>");
            RowContent.Append("<T2y13>" + WeiXiu + "</T2y13>");
            RowContent.Append("<T3y13>" + ShuiFei + "</T3y13>");
            RowContent.Append("<T4y13>" + DianFei + "</T4y13>");
            RowContent.Append("<T5y13>" + QiFei + "</T5y13>");
            RowContent.Append("<T6y13>" + DianHuaFei + "</T6y13>");
            RowContent.Append("<T7y13>" + WeiXiu2 + "</T7y13>");
            RowContent.Append("<T8y13>" + LaJiQY + "</T8y13>");
            RowContent.Append("<T9y13>" + CWGLFei + "</T9y13>");
            RowContent.Append("<T10y13>" + CWZuJin + "</T10y13>");
            RowContent.Append("<T11y13>" + KaDaiFei + "</T11y13>");
            RowContent.Append("<T12y13>" + QingJieFei + "</T12y13>");
            RowContent.Append("<T13y13>" + DianFeiShouXuFei + "</T13y13>");
            RowContent.Append("<T14y13>" + QianDanXF + "</T14y13>");
            RowContent.Append("<T15y13>" + ShangYeWGFei + "</T15y13>");
            RowContent.Append("<T16y13>" + QiTaFei + "</T16y13>");

            // Every fee row goes into exactly one bucket, so this grand total equals the sum of
            // DueAmount over all rows due before the end date. It is written to x0y13.
            decimal jinE = WuDao + WeiXiu + ShuiFei + DianFei + QiFei + DianHuaFei + WeiXiu2 + LaJiQY + CWGLFei + CWZuJin + KaDaiFei + QingJieFei + DianFeiShouXuFei + QianDanXF + ShangYeWGFei + QiTaFei;
            RowContent.Append("<x0y13>" + jinE + "</x0y13>");

            // The closing balance is carried prepaid plus prior debt plus this period's payments,
            // minus this month's fees. For example, 500 + (-150) + 300 - 200 = 450.
            decimal YuMo = PrecAmount + LastFeeAmount + JXZK - DangYueXF;
            // Only the column for the end-date month gets the four balance cells. The other
            // columns keep their blank a0, a1, a2 and x1 tags.
            switch (FeesEndDateMonth)
            {
                case 1:
                    RowContent.Append("<a0y1>" + PrecAmount + "</a0y1>");
                    RowContent.Append("<a1y1>" + LastFeeAmount + "</a1y1>");
                    RowContent.Append("<a2y1>" + JXZK + "</a2y1>");
                    RowContent.Append("<x1y1>" + YuMo + "</x1y1>");
                    break;
                case 2:
                    RowContent.Append("<a0y2>" + PrecAmount + "</a0y2>");
                    RowContent.Append("<a1y2>" + LastFeeAmount + "</a1y2>");
                    RowContent.Append("<a2y2>" + JXZK + "</a2y2>");
                    RowContent.Append("<x1y2>" + YuMo + "</x1y2>");
                    break;
                case 3:
                    RowContent.Append("<a0y3>" + PrecAmount + "</a0y3>");
                    RowContent.Append("<a1y3>" + LastFeeAmount + "</a1y3>");
                    RowContent.Append("<a2y3>" + JXZK + "</a2y3>");
                    RowContent.Append("<x1y3>" + YuMo + "</x1y3>");
                    break;
                case 4:
                    RowContent.Append("<a0y4>" + PrecAmount + "</a0y4>");
                    RowContent.Append("<a1y4>" + LastFeeAmount + "</a1y4>");
                    RowContent.Append("<a2y4>" + JXZK + "</a2y4>");
                    RowContent.Append("<x1y4>" + YuMo + "</x1y4>");
                    break;
                case 5:
                    RowContent.Append("<a0y5>" + PrecAmount + "</a0y5>");
                    RowContent.Append("<a1y5>" + LastFeeAmount + "</a1y5>");
                    RowContent.Append("<a2y5>" + JXZK + "</a2y5>");
                    RowContent.Append("<x1y5>" + YuMo + "</x1y5>");
                    break;
                case 6:
                    RowContent.Append("<a0y6>" + PrecAmount + "</a0y6>");
                    RowContent.Append("<a1y6>" + LastFeeAmount + "</a1y6>");
                    RowContent.Append("<a2y6>" + JXZK + "</a2y6>");
                    RowContent.Append("<x1y6>" + YuMo + "</x1y6>");
                    break;
                case 7:
                    RowContent.Append("<a0y7>" + PrecAmount + "</a0y7>");
                    RowContent.Append("<a1y7>" + LastFeeAmount + "</a1y7>");
                    RowContent.Append("<a2y7>" + JXZK + "</a2y7>");
                    RowContent.Append("<x1y7>" + YuMo + "</x1y7>");
                    break;
                case 8:
                    RowContent.Append("<a0y8>" + PrecAmount + "</a0y8>");
                    RowContent.Append("<a1y8>" + LastFeeAmount + "</a1y8>");
                    RowContent.Append("<a2y8>" + JXZK + "</a2y8>");
                    RowContent.Append("<x1y8>" + YuMo + "</x1y8>");
                    break;
                case 9:
                    RowContent.Append("<a0y9>" + PrecAmount + "</a0y9>");
                    RowContent.Append("<a1y9>" + LastFeeAmount + "</a1y9>");
                    RowContent.Append("<a2y9>" + JXZK + "</a2y9>");
                    RowContent.Append("<x1y9>" + YuMo + "</x1y9>");
                    break;
                case 10:
                    RowContent.Append("<a0y10>" + PrecAmount + "</a0y10>");
                    RowContent.Append("<a1y10>" + LastFeeAmount + "</a1y10>");
                    RowContent.Append("<a2y10>" + JXZK + "</a2y10>");
                    RowContent.Append("<x1y10>" + YuMo + "</x1y10>");
                    break;
                case 11:
                    RowContent.Append("<a0y11>" + PrecAmount + "</a0y11>");
                    RowContent.Append("<a1y11>" + LastFeeAmount + "</a1y11>");
                    RowContent.Append("<a2y11>" + JXZK + "</a2y11>");
                    RowContent.Append("<x1y11>" + YuMo + "</x1y11>");
                    break;
                case 12:
                    RowContent.Append("<a0y12>" + PrecAmount + "</a0y12>");
                    RowContent.Append("<a1y12>" + LastFeeAmount + "</a1y12>");
                    RowContent.Append("<a2y12>" + JXZK + "</a2y12>");
                    RowContent.Append("<x1y12>" + YuMo + "</x1y12>");
                    break;
            }
            // The closing tag must come after every cell. Any new cell must be appended before
            // this line to stay inside the ROW element.
            RowContent.Append("</ROW>");

            // The command text keeps the literal $RowNum$ token, with the RH multiplier and the
            // fixed offset 2 written around it.
            RowImage.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * " + RH.ToString() + "),5,\"../images/Comm/118701title.jpg\",402</COMMAND>");

            // The row text and the image command are stored together with the community id, the
            // date range, the user and the customer and room ids, along with the fixed values 0
            // and 1 and UseRepID. This is the only output of the method.
            InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, RowContent.ToString(), RowImage.ToString(), 0, 1, UseRepID, LoginSQLConnStr);
        }

        #endregion

        #endregion
    }
}
