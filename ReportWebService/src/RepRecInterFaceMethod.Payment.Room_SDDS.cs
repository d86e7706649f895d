/*
 * Builds the printable pages of an unpaid-fee notice for one customer and room, and stores them
 * through InsertReportPayment when a comparison on the notice total holds. It first selects the
 * customer's unpaid, non-prepaid fees due in the requested period. Each fee row becomes a line of
 * name, summary, period and amount in dtPrintData. With strIsComb "1", a run of back-to-back rows
 * for the same meter becomes a single line instead. The run state (the Prev variables and
 * deTotalAmountPrec) carries across loop passes and is cleared each time a line is written. The
 * lines are then cut into pages of 11 XML slots, each with its own page subtotal and a fixed list
 * of AddNotPrintCell commands.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using System.Data.Common;
using Dapper;
using BusinessRule;
using DBComTables;
using DBComTables.Charges;//2010年8月9日添加


namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 创建物业费,收费宝物业费通知单
        /// <summary>
        /// 创建物业费通知单
        /// </summary>
        /// <param name="LoginSQLConnStr">连接字符串</param>
        /// <param name="strCustID">客户ID</param>
        /// <param name="strRoomID">房地产ID</param>
        /// <param name="strCommID">小区ID</param>
        /// <param name="strCorpID">公司ID</param>
        /// <param name="FeesStateDate">费用开始时间</param>
        /// <param name="FeesEndDate">费用结束时间</param>
        /// <param name="PrintContent">打印内容</param>
        /// <param name="IsProperty">是否物业费</param>
        /// <param name="strCostIDs">费用类型集合</param>
        /// <param name="CorpName">公司名称</param>
        /// <param name="CommName">小区名称</param>
        /// <param name="UserCode">当前登录用户代码</param>
        /// <param name="strInscribeName">签名</param>
        /// <param name="iFeesDueDateType">时间类型</param>
        /// <param name="iStartNum">起始号</param>
        /// <param name="UseRepID">使用报表ID</param>
        /// <param name="strIsComb">是否合并计算（只对能源计费单价起作用，0-不合并；1-合并）</param>
        /// <param name="strCompSymbol">比较符</param>
        /// <param name="deAmount">金额</param>
        public void CrePaymentRepName_Room_SDDS(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName,
            string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // iIsEmpty is set on each page just before it is passed to InsertReportPayment, so it
            // needs no starting value.
            int iIsEmpty;
            // strValue has two jobs: it holds the summary text of a line, and later it holds the
            // tag names (mc1, zy1 and so on) while the page XML is built.
            string strValue = "";
            // deTotalAmountPrec is the running amount of the merged run being built; it is
            // declared outside the fee block and is set back to zero whenever a merged line is
            // written.
            decimal deTotalAmountPrec = 0;



            // One row per notice line: fymc is the fee name, zy the summary (meter formula or fee
            // memo), qj the period text and je the amount as a string. The paging code parses je
            // back to decimal for the page and notice totals.
            DataTable dtPrintData = new DataTable();
            dtPrintData.Columns.Add("fymc", typeof(string));
            dtPrintData.Columns.Add("zy", typeof(string));
            dtPrintData.Columns.Add("qj", typeof(string));
            dtPrintData.Columns.Add("je", typeof(string));

            #region 获取费用信息
            // The WHERE fragment is built by string concatenation, so every numeric input goes
            // through StrToLong or StrToInt and the date strings have their single quotes doubled
            // before they are inserted.
            string strSQLWhere_Fees = " and IsCharge = 0 ";
            strSQLWhere_Fees = strSQLWhere_Fees + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            strSQLWhere_Fees = strSQLWhere_Fees + " and DebtsAmount > 0 ";
            // BETWEEN includes both ends, so fees due on FeesStateDate or on FeesEndDate are
            // selected.
            strSQLWhere_Fees = strSQLWhere_Fees + " and AccountsDueDate between '" + (FeesStateDate ?? "").Replace("'", "''") + "' and '" + (FeesEndDate ?? "").Replace("'", "''") + "' ";
            // isnull makes a row with no IsPrec value count as 0, so it is treated as a normal fee
            // and not as a prepaid one.
            strSQLWhere_Fees = strSQLWhere_Fees + "  and isnull(IsPrec,0) = 0  ";
            // The value "2" applies no property-flag filter. Any other value is parsed with
            // StrToInt and matched against IsProperty, with null read as 0.
            if (IsProperty != "2")//非全部的时候
            {
                strSQLWhere_Fees = strSQLWhere_Fees + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty.ToString()).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))//根据费用类型获取数据
            {
                // Each comma-separated ID is trimmed of spaces and single quotes and then parsed
                // to long. For example, "'12', 15" becomes " and CostID in ( 12,15)".
                strSQLWhere_Fees = strSQLWhere_Fees + " and CostID in ( " + string.Join(",", (strCostIDs ?? "").Split(',').Select(s => AppGlobal.StrToLong(s.Trim().Trim('\'')).ToString())) + ")";
            }

            // The merge below only ever compares a row with the one after it. It therefore depends
            // on this result listing rows of the same cost, customer, room, meter and meter record
            // next to each other, in date order.
            DataTable dtGetFeesData = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strSQLWhere_Fees);
            #endregion
            #region  如果有费用时
            // When no fee matches, dtPrintData stays empty and the paging block at the end writes
            // nothing.
            if (dtGetFeesData.Rows.Count > 0)
            {
                #region 变量声明
                // The variables without a suffix hold the row being processed; they are
                // overwritten on every pass.
                string strCostName = "";
                string strFeesDueDate = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                string strDosage = "";

                long iCostID = 0;//费用类型
                long iCustID = 0;//客户ID
                long iRoomID = 0;//房ID
                string strStanMemo = "";//明细
                string strMeterSign = "";//表号
                long HandID = 0;//计表记录ID
                string strFeesMemo = "";//费用备注

                // The Seco set holds the following row's key and dates; it is used only for the
                // merge test.
                long iCostIDSeco = 0;//费用类型（下笔）
                long iCustIDSeco = 0;//客户ID(下笔)
                long iRoomIDSeco = 0;//房ID(下笔)
                string strMeterSignSeco = "";//表号(下笔)
                string strFeesStateDateSeco = "";//费用开始时间(下笔)
                long HandIDSeco = 0;//计表记录ID（下笔）
                string strFeesEndDateSeco = "";//费用结束时间（下笔）

                // The Prev set describes the run being merged. The start date and start reading
                // come from the run's first row, and the end date and end reading from its latest
                // row.
                string strFeesStateDatePrev = "";//费用开始时间(上笔)
                string strFeesEndDatePrev = "";//费用结束时间（上笔）
                string strStartDegreePrev = "";//起始度数(上笔)
                string strEndDegreePrev = "";//结束度数(上笔)

                // deDueAmount is the current row's DueAmount. It is written directly as the line
                // amount in the unmerged path and added to the run total in the merged path.
                decimal deDueAmount = 0;//应收金额
                decimal deDueAmountPrec = 0;//预收金额
                decimal deTotalDueAmount = 0;//总计金额
                decimal deTotalRowDueAmount = 0;//在不同的费用类型时的总金额

                string strAccoDueDateState = "";//会计开始时间

                // iLocation goes up by one on every pass and nothing else changes it, so it always
                // equals n and iLocation + 1 is the index of the next row.
                int iLocation = 0;//标记位置
                #endregion

                #region  把部分数据取出来（费用类型，客户ID，房地产ID）

                int intCount = dtGetFeesData.Rows.Count;
                // With a single fee row there is nothing to merge, so merging is switched off and
                // that row takes the plain one-line-per-fee path.
                if (dtGetFeesData.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                for (int n = 0; n < dtGetFeesData.Rows.Count; n++)
                {
                    iCostID = AppGlobal.StrToLong(dtGetFeesData.Rows[n]["CostID"].ToString());
                    iCustID = AppGlobal.StrToLong(dtGetFeesData.Rows[n]["CustID"].ToString());
                    iRoomID = AppGlobal.StrToLong(dtGetFeesData.Rows[n]["RoomID"].ToString());
                    strMeterSign = dtGetFeesData.Rows[n]["MeterSign"].ToString();
                    strStanMemo = dtGetFeesData.Rows[n]["StanMemo"].ToString();
                    HandID = AppGlobal.StrToLong(dtGetFeesData.Rows[n]["HandID"].ToString());
                    strFeesMemo = dtGetFeesData.Rows[n]["FeesMemo"].ToString();

                    // CostName becomes the line's fymc. In a merged run it is the name on the row
                    // that closes the run.
                    strCostName = dtGetFeesData.Rows[n]["CostName"].ToString();
                    strFeesDueDate = dtGetFeesData.Rows[n]["FeesDueDate"].ToString();
                    // The start and end dates are normalised by StrDateToDate. These strings are
                    // later compared with "" to choose the period text and parsed again when it is
                    // formatted.
                    strFeesStateDate = AppGlobal.StrDateToDate(dtGetFeesData.Rows[n]["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(dtGetFeesData.Rows[n]["FeesEndDate"].ToString());
                    // The meter readings are read by key from the row's StanMemo. They are used
                    // only in the branches where MeterSign is not empty.
                    strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                    strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                    strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    if (strFeesDueDate != "")
                    {
                        strAccoDueDateState = Convert.ToDateTime(strFeesDueDate).ToString("yyyy-MM-dd");
                    }

                    // deTotalDueAmount is only this row's amount, not a running total; it is the
                    // figure added to the run total below.
                    deDueAmount = AppGlobal.StrToDec(dtGetFeesData.Rows[n]["DueAmount"].ToString());
                    deTotalRowDueAmount = deTotalRowDueAmount + deDueAmount;
                    deTotalDueAmount = deDueAmount;

                    #region 当相邻两笔费用的开始时间和结束时间不同时
                    // Merging: consecutive rows with equal cost, customer, room, meter sign and
                    // meter record, where each ends the day before the next starts, become one
                    // line. That line's period spans the whole run and its amount is their sum.
                    // For example, three such rows of 30, 40 and 50 give one line with amount 120.
                    if (strIsComb == "1")
                    {
                        // The last row has no successor, so the index wraps to 0. The intValueSeco
                        // != 0 test below then makes sure the last row always closes its run.
                        int intValueSeco = iLocation + 1;
                        //当为最后一笔的时候
                        if (intValueSeco >= intCount)
                        {
                            intValueSeco = 0;
                        }
                        // The next row's key and dates are loaded here. If its key differs from
                        // the current row's, control goes to the else branch further down, where
                        // the current row ends its run.
                        DataRow dtrNextData = dtGetFeesData.Rows[intValueSeco];
                        iCostIDSeco = AppGlobal.StrToLong(dtrNextData["CostID"].ToString());
                        iCustIDSeco = AppGlobal.StrToLong(dtrNextData["CustID"].ToString());
                        iRoomIDSeco = AppGlobal.StrToLong(dtrNextData["RoomID"].ToString());
                        strMeterSignSeco = dtrNextData["MeterSign"].ToString();
                        strFeesStateDateSeco = AppGlobal.StrDateToDate(dtrNextData["FeesStateDate"].ToString());
                        HandIDSeco = AppGlobal.StrToLong(dtrNextData["HandID"].ToString());
                        strFeesEndDateSeco = AppGlobal.StrDateToDate(dtrNextData["FeesEndDate"].ToString());


                        //成于的条件：
                        if ((iCostIDSeco == iCostID) && (iCustIDSeco == iCustID) && (iRoomIDSeco == iRoomID) && (strMeterSignSeco == strMeterSign) && (HandIDSeco == HandID))
                        {
                            #region
                            // Extend case: the next row carries on without a gap. The current
                            // row's end date, end reading and amount are added into the run, and
                            // no line is written yet.
                            if ((intValueSeco != 0) && (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDateSeco)))
                            {
                                // The start date and start reading are filled only while empty,
                                // that is, on the run's first row. Later rows in the run do not
                                // overwrite them.
                                if (strFeesStateDatePrev == "")
                                {
                                    strFeesStateDatePrev = strFeesStateDate;
                                }
                                strFeesEndDatePrev = strFeesEndDate;
                                if (strStartDegreePrev == "")
                                {
                                    strStartDegreePrev = strStartDegree;
                                }
                                strEndDegreePrev = strEndDegree;
                                deTotalAmountPrec = deTotalAmountPrec + deTotalDueAmount;
                            }
                            else
                            {
                                // Close case: same key, but either the dates leave a gap or this
                                // is the last row, whose index wrapped to 0. The current row is
                                // added to the run and the whole run is written as one line.
                                if (strFeesStateDatePrev == "")
                                {
                                    strFeesStateDatePrev = strFeesStateDate;
                                }
                                strFeesEndDatePrev = strFeesEndDate;
                                if (strStartDegreePrev == "")
                                {
                                    strStartDegreePrev = strStartDegree;
                                }
                                strEndDegreePrev = strEndDegree;
                                deTotalAmountPrec = deTotalAmountPrec + deDueAmountPrec;
                                deTotalAmountPrec = deTotalAmountPrec + deTotalDueAmount;
                                DataRow dtrData = dtPrintData.NewRow();
                                dtrData["fymc"] = strCostName;
                                strValue = "";
                                // The default period runs from the run's first start date to its
                                // last end date, as yyyy-MM-dd~yyyy-MM-dd. Convert.ToDateTime
                                // needs both Prev dates to hold parseable dates here.
                                strAccoDueDateState = Convert.ToDateTime(strFeesStateDatePrev).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDatePrev).ToString("yyyy-MM-dd");
                                // A meter line shows the reading formula as its summary; other
                                // lines show the fee memo, or nothing when the memo is empty.
                                if (strMeterSign != "")
                                {
                                    #region
                                    // For the four community IDs listed, a meter period shows the
                                    // run's real dates. Everywhere else it is shown as the 16th of
                                    // the start month to the 15th of the end month. For example, a
                                    // run starting in month 3 and ending in month 5 of one year
                                    // shows 16th of month 3 to 15th of month 5, whatever the real
                                    // days are.
                                    if ((strCommID == "121005") || (strCommID == "121009")
                            || (strCommID == "121010") || (strCommID == "121016"))
                                    {
                                        strAccoDueDateState = AppGlobal.StrToDate(strFeesStateDatePrev).ToString("yyyy-MM-dd") + "~" + AppGlobal.StrToDate(strFeesEndDatePrev).ToString("yyyy-MM-dd");

                                    }
                                    else
                                    {

                                        // The date is built as the text "year-month-16" (or
                                        // "-15"), then parsed and formatted again, which pads the
                                        // month to two digits in the output.
                                        strAccoDueDateState = Convert.ToDateTime(AppGlobal.StrToDate(strFeesStateDatePrev).Year + "-"
                                            + AppGlobal.StrToDate(strFeesStateDatePrev).Month + "-16").ToString("yyyy-MM-dd") + "~" +
                                            Convert.ToDateTime(AppGlobal.StrToDate(strFeesEndDatePrev).Year + "-" +
                                                    AppGlobal.StrToDate(strFeesEndDatePrev).Month + "-15").ToString("yyyy-MM-dd");
                                    }
                                    // The end reading comes from the current row's StanMemo, the
                                    // last row of the run, and the start reading from the run's
                                    // first row. For example, readings 1200
                                    // and 1150, ratio 1 and price 0.6 give "(1200度-1150度)*1*0.6元".
                                    strValue = strValue + "(" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree")), 0) + "度";
                                    // The start reading is the run's first one, held in
                                    // strStartDegreePrev, and not the current row's. Readings are
                                    // rounded to whole units and the price to 2 decimal places.
                                    strValue = strValue + "-" + AppGlobal.Round(AppGlobal.StrToDec(strStartDegreePrev), 0) + "度)*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");
                                    strValue = strValue + "*" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price")), 2) + "元";
                                    #endregion
                                }
                                else
                                {
                                    // Non-meter lines take FeesMemo from the row that closes the
                                    // run; memos on earlier rows of the run are not shown.
                                    if (strFeesMemo != "")
                                    {
                                        strValue = strValue + strFeesMemo;
                                    }
                                    else
                                    {
                                        strValue = "";
                                    }
                                }
                                dtrData["qj"] = strAccoDueDateState;
                                dtrData["zy"] = strValue;
                                // je holds the whole run's total, not only this row's amount.
                                dtrData["je"] = deTotalAmountPrec.ToString();

                                dtPrintData.Rows.Add(dtrData);
                                dtPrintData.AcceptChanges();

                                // Clearing the run state makes the next row start a new run with
                                // its own start date and start reading.
                                strFeesStateDatePrev = "";
                                strFeesEndDatePrev = "";
                                strStartDegreePrev = "";
                                strEndDegreePrev = "";
                                deTotalAmountPrec = 0;
                            }

                            #endregion

                        }
                        else
                        {
                            // The next row has a different key, or the last row wrapped to a row 0
                            // with a different key, so the current row closes its run.
                            // strEndDegreePrev is not set here; the formula reads the end reading
                            // from the current row's StanMemo instead.
                            if (strFeesStateDatePrev == "")
                            {
                                strFeesStateDatePrev = strFeesStateDate;
                            }
                            strFeesEndDatePrev = strFeesEndDate;
                            if (strStartDegreePrev == "")
                            {
                                strStartDegreePrev = strStartDegree;
                            }
                            deTotalAmountPrec = deTotalAmountPrec + deTotalDueAmount;
                            DataRow dtrData = dtPrintData.NewRow();
                            dtrData["fymc"] = strCostName;
                            strValue = "";
                            strAccoDueDateState = Convert.ToDateTime(strFeesStateDatePrev).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDatePrev).ToString("yyyy-MM-dd");

                            if (strMeterSign != "")
                            {
                                if ((strCommID == "121005") || (strCommID == "121009")
                                    || (strCommID == "121010") || (strCommID == "121016"))
                                {
                                    strAccoDueDateState = AppGlobal.StrToDate(strFeesStateDatePrev).ToString("yyyy-MM-dd") + "~" + AppGlobal.StrToDate(strFeesEndDatePrev).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    strAccoDueDateState = Convert.ToDateTime(AppGlobal.StrToDate(strFeesStateDatePrev).Year + "-" +
                                        AppGlobal.StrToDate(strFeesStateDatePrev).Month + "-16").ToString("yyyy-MM-dd") + "~" +
                                        Convert.ToDateTime(AppGlobal.StrToDate(strFeesEndDatePrev).Year + "-" +
                                                AppGlobal.StrToDate(strFeesEndDatePrev).Month + "-15").ToString("yyyy-MM-dd");
                                }
                                // This is the same formula as in the close case: the current row's
                                // end reading minus the run's first start reading, times Ratio,
                                // times Price.
                                strValue = strValue + "(" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree")), 0) + "度";
                                strValue = strValue + "-" + AppGlobal.Round(AppGlobal.StrToDec(strStartDegreePrev), 0) + "度)*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");
                                strValue = strValue + "*" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price")), 2) + "元";
                            }
                            else
                            {
                                if (strFeesMemo != "")
                                {
                                    strValue = strValue + strFeesMemo;
                                }
                                else
                                {
                                    strValue = "";
                                }
                            }


                            dtrData["qj"] = strAccoDueDateState;
                            dtrData["zy"] = strValue;
                            dtrData["je"] = deTotalAmountPrec.ToString();
                            dtPrintData.Rows.Add(dtrData);
                            dtPrintData.AcceptChanges();
                            //变量清零
                            strFeesStateDatePrev = "";
                            // The run state is cleared so that the following row, whose key
                            // differs, starts a fresh run.
                            strFeesEndDatePrev = "";
                            strStartDegreePrev = "";
                            strEndDegreePrev = "";
                            deTotalAmountPrec = 0;
                            //变量清零
                            strFeesStateDatePrev = "";
                            strFeesEndDatePrev = "";
                            strStartDegreePrev = "";
                            strEndDegreePrev = "";
                            deDueAmountPrec = 0;
                            deTotalAmountPrec = 0;

                        }

                        //最后一笔清零 
                        iCostIDSeco = 0;
                        // The next-row values are cleared after each merged pass; the next merged
                        // pass loads them again before it uses them.
                        iCustIDSeco = 0;
                        iRoomIDSeco = 0;
                        HandIDSeco = 0;
                        strMeterSignSeco = "";
                        strFeesStateDateSeco = "";
                        strFeesEndDateSeco = "";


                    }

                    else
                    {
                        // Unmerged path: one line for each fee row, carrying that row's own
                        // DueAmount.
                        DataRow dtrData = dtPrintData.NewRow();
                        dtrData["fymc"] = strCostName;
                        strValue = "";
                        // The period is start~end when both dates are present; otherwise it is the
                        // single due date. Convert.ToDateTime needs whichever strings are used to
                        // be parseable.
                        if ((strFeesStateDate != "") & (strFeesEndDate != ""))
                        {
                            strAccoDueDateState = Convert.ToDateTime(strFeesStateDate).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDate).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            strAccoDueDateState = Convert.ToDateTime(strFeesDueDate).ToString("yyyy-MM-dd");
                        }

                        if (strMeterSign != "")
                        {
                            #region
                            // This is the same community rule as in the merged path. For the
                            // listed IDs the period text computed just above is recomputed
                            // unchanged; for others it becomes the 16th of the start month to the
                            // 15th of the end month.
                            if ((strCommID == "121005") || (strCommID == "121009")
                                || (strCommID == "121010") || (strCommID == "121016"))
                            {
                                if ((strFeesStateDate != "") & (strFeesEndDate != ""))
                                {
                                    strAccoDueDateState = Convert.ToDateTime(strFeesStateDate).ToString("yyyy-MM-dd") + "~" + Convert.ToDateTime(strFeesEndDate).ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    strAccoDueDateState = Convert.ToDateTime(strFeesDueDate).ToString("yyyy-MM-dd");
                                }

                            }
                            else
                            {
                                strAccoDueDateState = Convert.ToDateTime(AppGlobal.StrToDate(strFeesStateDate).Year + "-" +
                                    AppGlobal.StrToDate(strFeesStateDate).Month + "-16").ToString("yyyy-MM-dd") + "~" +
                                    Convert.ToDateTime(AppGlobal.StrToDate(strFeesEndDate).Year + "-" + AppGlobal.StrToDate(strFeesEndDate).Month + "-15").ToString("yyyy-MM-dd");
                            }
                            // In this path both readings come from the row itself, not from a run.
                            // The end and start readings are rounded to whole units and the price
                            // to 2 decimal places.
                            strValue = strValue + "(" + AppGlobal.Round(AppGlobal.StrToDec(strEndDegree), 0) + "度";
                            strValue = strValue + "-" + AppGlobal.Round(AppGlobal.StrToDec(strStartDegree), 0) + "度)*" + AppGlobal.GetStanMemoValue(strStanMemo, "Ratio");
                            strValue = strValue + "*" + AppGlobal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price")), 2) + "元";
                            #endregion

                        }
                        else
                        {
                            if (strFeesMemo != "")
                            {
                                strValue = strValue + strFeesMemo;
                            }
                            else
                            {
                                strValue = "";
                            }
                        }



                        dtrData["qj"] = strAccoDueDateState;
                        dtrData["zy"] = strValue;
                        dtrData["je"] = deDueAmount.ToString();

                        dtPrintData.Rows.Add(dtrData);
                        dtPrintData.AcceptChanges();
                    }
                    // This keeps iLocation equal to n, so the next pass looks at the correct
                    // following row.
                    iLocation++;
                    #endregion
                }
                #endregion
            }
            #endregion

            #region  预收费用
            // The second query selects the same customer and room's unpaid, non-prepaid fees due
            // before FeesStateDate. Its condition is passed to HSPR_Fees_Base_Filter through
            // TbHSPRFees.SQLEx, by reference.
            string strSQLWherePrec = " and IsCharge = 0 ";
            strSQLWherePrec = strSQLWherePrec + " and CustID = " + AppGlobal.StrToLong(strCustID.ToString()).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID.ToString()).ToString() + " ";
            strSQLWherePrec = strSQLWherePrec + " and DebtsAmount > 0 ";
            strSQLWherePrec = strSQLWherePrec + " and AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "' ";
            strSQLWherePrec = strSQLWherePrec + "  and isnull(IsPrec,0) = 0  ";

            DBComTables.Charges.TbHSPRFees tb = new TbHSPRFees();
            tb.SQLEx = strSQLWherePrec;
            DataTable dtPrecGetFeesData = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tb);
            #endregion

            // Paging: 11 lines per page, so iRowCount is count/11 rounded up. For example, 23
            // lines give two full pages plus one, so 3 pages; 22 lines give exactly 2.
            if (dtPrintData.Rows.Count > 0)
            {
                int iRowCount = 0;
                if (dtPrintData.Rows.Count % 11 == 0)
                {
                    iRowCount = dtPrintData.Rows.Count / 11;//当能被11整除时
                }
                else
                {
                    iRowCount = (dtPrintData.Rows.Count / 11) + 1;//当不能被11整除时
                }
                // The total of every line of the notice, which each page's comparison uses.
                decimal deNoticeTotal = 0;
                foreach (DataRow drLine in dtPrintData.Rows)
                {
                    deNoticeTotal += AppGlobal.StrToDec(drLine["je"].ToString());
                }

                // Each pass builds one page's XML and command list, then may store that page on
                // its own.
                for (int i = 0; i < iRowCount; i++)
                {
                    // Page i covers rows i*11 up to iEnd-1, with iEnd capped on the last page. For
                    // example, page index 2 of 23 lines covers only row 22.
                    int iEnd = (i + 1) * 11;//每页打印11行
                    decimal deTotalAmount = 0;
                    int iFeesCount = 0;//计数

                    StringBuilder sbPrintContent = new StringBuilder("");
                    StringBuilder sbPrintCommand = new StringBuilder("");

                    decimal deFeesAmount = 0;//预交余额

                    if (iEnd > dtPrintData.Rows.Count)
                    {
                        iEnd = dtPrintData.Rows.Count;
                    }


                    // Each page is one <ROW> element. Every page carries the same iStartNum and
                    // today's date in fdrq.
                    sbPrintContent.Append("<ROW>");
                    sbPrintContent.Append("<number>" + iStartNum.ToString() + "</number>");


                    // The header takes the room sign and customer name from the first fee row.
                    // That row exists whenever dtPrintData has lines, because lines come only from
                    // fee rows. Both values are XML-escaped because they are free text.
                    sbPrintContent.Append("<yqr>("+System.Security.SecurityElement.Escape(dtGetFeesData.Rows[0]["RoomSign"].ToString())+")"+System.Security.SecurityElement.Escape(dtGetFeesData.Rows[0]["CustName"].ToString()) + "</yqr>");
                    sbPrintContent.Append("<fdrq>" + DateTime.Now.ToString("yyyy-MM-dd") + "</fdrq>");
                    // The slots are numbered 1 to 11 within each page, so every page uses the tags
                    // mc1/zy1/qj1/je1 onward. fymc and zy are escaped; qj and je are built in this
                    // method from dates and numbers.
                    for (int j = i * 11; j < iEnd; j++)
                    {

                        // iFeesCount ends as the number of lines placed on this page; the padding
                        // loop below starts right after it.
                        iFeesCount++;

                        strValue = "mc" + iFeesCount.ToString();
                        sbPrintContent.Append("<" + strValue + ">" + System.Security.SecurityElement.Escape(dtPrintData.Rows[j]["fymc"].ToString()) + "</" + strValue + ">");
                        strValue = "zy" + iFeesCount.ToString();
                        sbPrintContent.Append("<" + strValue + ">" + System.Security.SecurityElement.Escape(dtPrintData.Rows[j]["zy"].ToString()) + "</" + strValue + ">");
                        strValue = "qj" + iFeesCount.ToString();
                        sbPrintContent.Append("<" + strValue + ">" + dtPrintData.Rows[j]["qj"].ToString() + "</" + strValue + ">");
                        strValue = "je" + iFeesCount.ToString();
                        sbPrintContent.Append("<" + strValue + ">" + dtPrintData.Rows[j]["je"].ToString() + "</" + strValue + ">");


                        // deTotalAmount is this page's subtotal only; the whole-notice total was
                        // summed separately above.
                        deTotalAmount += AppGlobal.StrToDec(dtPrintData.Rows[j]["je"].ToString());
                    }

                    // Inside this block dtPrintData always has rows, so iIsEmpty is always 0 here.
                    if (dtPrintData.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // The remaining slots are filled with empty tags so every page has all 11 tag
                    // sets. For example, a page with one line gets empty slots 2 to 11.
                    for (int j = iFeesCount + 1; j <= 11; j++)
                    {
                        strValue = "mc" + j.ToString();
                        sbPrintContent.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "zy" + j.ToString();
                        sbPrintContent.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "qj" + j.ToString();
                        sbPrintContent.Append("<" + strValue + "></" + strValue + ">");
                        strValue = "je" + j.ToString();
                        sbPrintContent.Append("<" + strValue + "></" + strValue + ">");
                    }



                    // The customer's prepaid account for the community is read on every page. The
                    // first row's PrecAmount goes into deFeesAmount, which stays 0 when no row
                    // comes back.
                    DataTable dtPrec = new TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dtPrec.Rows.Count > 0)
                    {
                        deFeesAmount = AppGlobal.StrToDec(dtPrec.Rows[0]["PrecAmount"].ToString());
                    }


                    // All three footer branches (single page, last page, other pages) produce the
                    // same XML: empty yyye and qf, and yjje holding this page's subtotal rather
                    // than the notice total.
                    if (iRowCount == 1)
                    {
                        decimal deMoneyAmount = 0;
                        deMoneyAmount = deTotalAmount + deTotalAmountPrec;
                        sbPrintContent.Append("<yyye></yyye>");
                        sbPrintContent.Append("<qf></qf>");

                        sbPrintContent.Append("<yjje>" + deTotalAmount + "</yjje>");
                    }
                    else if (i + 1 == iRowCount)
                    {
                        decimal deMoneyAmount = 0;
                        deMoneyAmount = deTotalAmount + deTotalAmountPrec;
                        sbPrintContent.Append("<yyye></yyye>");
                        sbPrintContent.Append("<qf></qf>");
                        sbPrintContent.Append("<yjje>" + deTotalAmount + "</yjje>");
                    }
                    else
                    {
                        sbPrintContent.Append("<yyye></yyye>");
                        sbPrintContent.Append("<qf></qf>");
                        sbPrintContent.Append("<yjje>" + deTotalAmount + "</yjje>");
                    }


                    sbPrintContent.Append("</ROW>");

                    // dtGetFeesData is disposed on every page, yet the next page's header still
                    // reads its first row. DataTable.Dispose does not clear the row collection, so
                    // those reads still work.
                    dtGetFeesData.Dispose();

                    #region 位置设定

                    // Each AddNotPrintCell names a cell as a row offset plus 51 times $RowNum$,
                    // followed by a column number. $RowNum$ is left in the text for the printing
                    // side to fill in, so page blocks sit 51 rows apart. The same list is built
                    // for every page.
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 2+(51* $RowNum$)),11</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 2+(51* $RowNum$)),12</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 3+(51* $RowNum$)),11</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 3+(51* $RowNum$)),12</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 4+(51* $RowNum$)),11</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 4+(51* $RowNum$)),12</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 5+(51* $RowNum$)),11</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 5+(51* $RowNum$)),12</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 6+(51* $RowNum$)),11</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 6+(51* $RowNum$)),12</COMMAND>");



                    // Offsets 10 and 11 are marked at column 10 only; offsets 12 and 13 are marked
                    // at columns 2 and 10.
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 10+(51* $RowNum$)),10</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 11+(51* $RowNum$)),10</COMMAND>");


                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 12+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 12+(51* $RowNum$)),10</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 13+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 13+(51* $RowNum$)),10</COMMAND>");

                    //发票打印
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),8</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 15+(51* $RowNum$)),12</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),8</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 17+(51* $RowNum$)),12</COMMAND>");

                    //资金收讫
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 29+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 30+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 31+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 32+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 33+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 34+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 35+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 36+(51* $RowNum$)),4</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 37+(51* $RowNum$)),4</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 38+(51* $RowNum$)),8</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 39+(51* $RowNum$)),8</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 40+(51* $RowNum$)),8</COMMAND>");

                    //收款员
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 41+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 41+(51* $RowNum$)),8</COMMAND>");
                    //复核签章
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 42+(51* $RowNum$)),2</COMMAND>");

                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 42+(51* $RowNum$)),8</COMMAND>");
                    //经 办 人
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 43+(51* $RowNum$)),8</COMMAND>");
                    //业主确认
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 44+(51* $RowNum$)),2</COMMAND>");

                    //年
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 45+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 45+(51* $RowNum$)),3</COMMAND>");
                    //月
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 46+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 46+(51* $RowNum$)),3</COMMAND>");
                    //日
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 47+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 47+(51* $RowNum$)),3</COMMAND>");
                    //年
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 48+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 48+(51* $RowNum$)),3</COMMAND>");
                    //月
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 49+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 49+(51* $RowNum$)),3</COMMAND>");
                    //日
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 50+(51* $RowNum$)),2</COMMAND>");
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 50+(51* $RowNum$)),3</COMMAND>");



                    //签署人
                    sbPrintCommand.Append("<COMMAND>AddNotPrintCell ( 51+(51* $RowNum$)),3</COMMAND>");
                    #endregion

                    // A page is stored only when a comparison symbol is given. deAmount is a
                    // decimal, so its text is never empty and this test depends on strCompSymbol
                    // alone. For example, a notice total of 120 with ">" and deAmount 100 stores
                    // every page; with "=" it stores none.
                    if ((strCompSymbol.ToString() != "") && (deAmount.ToString() != ""))
                    {
                        // The test runs once per page against the whole notice's total, so the
                        // pages of one customer's notice are saved or skipped together.
                        switch (strCompSymbol)
                        {
                            case "<>"://不等于 
                                if (deNoticeTotal != deAmount)
                                {
                                    // InsertReportPayment receives the caller's period strings
                                    // unchanged, the page XML, the command list, iIsEmpty (always
                                    // 0 here) and the fixed value 1, together with UseRepID and
                                    // the connection string.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode
                                       , strCustID, strRoomID, sbPrintContent.ToString(), sbPrintCommand.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">="://大于等于
                                if (deNoticeTotal >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode
                                     , strCustID, strRoomID, sbPrintContent.ToString(), sbPrintCommand.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                }
                                break;
                            case ">"://大于
                                if (deNoticeTotal > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode
                                         , strCustID, strRoomID, sbPrintContent.ToString(), sbPrintCommand.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);

                                }
                                break;
                            case "="://等于
                                if (deNoticeTotal == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode
                                            , strCustID, strRoomID, sbPrintContent.ToString(), sbPrintCommand.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            // Symbols other than the four handled, such as "<" or "<=", store
                            // nothing.
                            default:
                                break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
