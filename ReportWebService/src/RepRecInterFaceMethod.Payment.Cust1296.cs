/*
 * Builds paged payment-notice XML for one customer and stores each page through
 * InsertReportPayment. A filter string selects the customer's unpaid, non-prepaid fee rows. Each
 * row becomes a line item in dtContent, and rows that continue the same charge over back-to-back
 * periods can be merged into one line. A second query sums the arrears due before the start date.
 * The items are then split into pages of 11, with totals on the last page, and a page is stored
 * only when the item sum passes the comparison given by strCompSymbol and deAmount. The two
 * helpers at the end clean values before they are spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;   //Hashtable
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

using BusinessRule;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 1801.部分客户(1296))缴费通知单
        /// </summary>
        public void CrePaymentRepName_Cust1296(string LoginSQLConnStr
                                             , string strCustID
                                             , string strCommID
                                             , string strCorpID
                                             , string FeesStateDate
                                             , string FeesEndDate
                                             , string PrintContent
                                             , string IsProperty
                                             , string strCostIDs
                                             , string CorpName
                                             , string CommName
                                             , string UserCode
                                             , string strImage
                                             , string strInscribeName
                                             , int iFeesDueDateType
                                             , int iStartNum
                                             , Int64 UseRepID
                                             , string strIsComb
                                             , string strCompSymbol
                                             , decimal deAmount)
        {
            // strRoomID is never changed, so every stored page carries "0" as its room ID.
            // HistoryAmount collects the arrears found by the second query.
            int iIsEmpty = 0;
            string strTagName = "";
            decimal HistoryAmount = 0;
            string strRoomID = "0";
            // Holds one line item per printed slot: dybh is the room sign, fymc the charge name,
            // zy the description, qj the billing month and je the amount as text. Amounts are kept
            // as strings and parsed back with StrToDec when totals are summed.
            System.Data.DataTable dtContent = new System.Data.DataTable();
            dtContent.Columns.Add("dybh", typeof(string));
            dtContent.Columns.Add("fymc", typeof(string));
            dtContent.Columns.Add("zy", typeof(string));
            dtContent.Columns.Add("qj", typeof(string));
            dtContent.Columns.Add("je", typeof(string));

            // Each clause starts with "and", and the whole text is passed as one filter string to
            // HSPR_ContributionsFees_Filter. CustID goes through StrToLong and is formatted again,
            // so only a number reaches the SQL text.
            string Filter = " and IsCharge = 0 ";//未交
            Filter = Filter + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            Filter += " and DebtsAmount > 0 ";

            // isnull(IsPrec,0) = 0 keeps rows whose IsPrec is either 0 or NULL.
            Filter += "  and isnull(IsPrec,0) = 0  ";


            // IsProperty "2" turns off filtering on that column. Any other value is parsed with
            // StrToInt and compared with isnull(IsProperty,0), so a NULL column counts as 0.
            if (IsProperty != "2")
            {
                Filter = Filter + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // ToIdList keeps only the entries that parse as long. For example, "5, 7,x" becomes
            // "5,7" inside the in (...) clause.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                Filter = Filter + " and CostID in ( " + ToIdList(strCostIDs) + ")";
            }

            // Only due-date type 2 limits rows to the FeesStateDate..FeesEndDate range on
            // NewAccountsDuedate. Any other type takes every unpaid row of the customer, whatever
            // its date. ToSqlLiteral doubles any quotes in both bounds before they go inside the
            // quoted literals.
            if (iFeesDueDateType == 2)
            {
                string FilterContinue = " and NewAccountsDuedate between '" + ToSqlLiteral(FeesStateDate) + "' and '" + ToSqlLiteral(FeesEndDate) + "' ";
                Filter += FilterContinue;
            }




            // Rows are processed in the order the query returns them. The merge logic below joins
            // only rows that are adjacent in that order.
            DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(Filter);
            if (dt.Rows.Count > 0)
            {
                string sCostName = "";
                string sFeesDueDate = "";
                string sFeesStateDate = "";
                string sFeesEndDate = "";
                string sStartDegree = "";
                string sEndDegree = "";
                string sDosage = "";
                Int64 OCostID = 0;
                Int64 OCustID = 0;
                Int64 ORoomID = 0;
                Int64 OHandID = 0;
                string sRoomSign = "";
                string sMeterSign = "";
                string StanMemo = "";
                string FeesMemo2 = "";
                string FeesEndDate2 = "";
                string sFeesStateDate2 = "";
                Int64 OCostID2 = 0;
                Int64 OCustID2 = 0;
                Int64 ORoomID2 = 0;
                Int64 OHandID2 = 0;
                string sMeterSign2 = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStartDegree = "";
                string strEndDegree = "";
                decimal deAmount1 = 0; ;
                decimal deAmountTotal = 0;
                string sFeesDate = "";
                string srow = "";
                decimal deresultAccumulation = 0;
                // iCount lets the merge step look one row ahead and wrap past the end.
                int iCount = dt.Rows.Count;
                // The change to strIsComb is local to this call. A lone row then takes the plain
                // one-line-per-row branch.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // temp is the index of the current row. It goes up at the end of each pass and is
                // used to find the row after it.
                int temp = 0;
                foreach (DataRow drow in dt.Rows)
                {
                    // Each pass reads one row into these locals. The body then either writes a
                    // dtContent line or, while merging, only adds the amount to deAmountTotal.
                    OCostID = AppGlobal.StrToLong(drow["CostID"].ToString());
                    OCustID = AppGlobal.StrToLong(drow["CustID"].ToString());
                    ORoomID = AppGlobal.StrToLong(drow["RoomID"].ToString());
                    sRoomSign = drow["RoomSign"].ToString();
                    StanMemo = drow["StanMemo"].ToString();
                    sMeterSign = drow["MeterSign"].ToString();
                    OHandID = AppGlobal.StrToLong(drow["HandID"].ToString());
                    FeesMemo2 = drow["FeesMemo"].ToString();
                    sCostName = drow["CostName"].ToString();
                    sFeesDueDate = drow["FeesDueDate"].ToString();
                    sFeesStateDate = AppGlobal.StrDateToDate(drow["FeesStateDate"].ToString());
                    sFeesEndDate = AppGlobal.StrDateToDate(drow["FeesEndDate"].ToString());
                    sStartDegree = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                    sEndDegree = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                    sDosage = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                    // An empty FeesDueDate leaves sFeesDate unchanged. Such a row shows the month
                    // of the last earlier row that had one, or nothing if it is the first row.
                    if (sFeesDueDate != "")
                    {
                        sFeesDate = AppGlobal.StrToDate(sFeesDueDate).ToString("yyyy年MM月");
                    }
                    // DueAmount is the amount used for line items. deAmount1 holds it for
                    // whichever branch below writes or accumulates the row.
                    decimal DueAmount = AppGlobal.StrToDec(drow["DueAmount"].ToString());
                    deresultAccumulation += DueAmount;
                    deAmount1 = DueAmount;
                    //选择是按费用合并后，分开显示  20170625
                    if (strIsComb == "1")
                    {
                        //判断是否是同一个费用的，如果是的，则把datarow的下一条记录拿过来
                        int next = temp + 1;
                        // On the last row, the "next" row wraps to row 0. The last row is then
                        // compared against the first row, not against nothing. With a single row
                        // the row is compared with itself, which is why merging is turned off above
                        // when only one row exists.
                        if (next >= iCount)
                        {
                            next = 0;
                        }
                        DataRow dataRow2 = dt.Rows[next];
                        OCostID2 = AppGlobal.StrToLong(dataRow2["CostID"].ToString());
                        OCustID2 = AppGlobal.StrToLong(dataRow2["CustID"].ToString());
                        ORoomID2 = AppGlobal.StrToLong(dataRow2["RoomID"].ToString());
                        sMeterSign2 = dataRow2["MeterSign"].ToString();
                        sFeesStateDate2 = AppGlobal.StrDateToDate(dataRow2["FeesStateDate"].ToString());
                        OHandID2 = AppGlobal.StrToLong(dataRow2["HandID"].ToString());
                        FeesEndDate2 = AppGlobal.StrDateToDate(dataRow2["FeesEndDate"].ToString());

                        // Two rows count as one charge only when cost, customer, room, meter sign
                        // and HandID all match. Dates are checked in the next test.
                        if (OCostID2 == OCostID && OCustID2 == OCustID && ORoomID2 == ORoomID && sMeterSign2 == sMeterSign && OHandID2 == OHandID)
                        {
                            // A row is held back only when the next row starts the day after this
                            // one ends. For example, if this row ends on the last day of a month
                            // and the next starts on the first of the following month, this amount
                            // goes into deAmountTotal and no line is written yet. The next != 0
                            // test makes the last row always close its group, because its "next"
                            // row is the wrapped first row.
                            if (next != 0 && AppGlobal.StrToDate(sFeesEndDate).AddDays(1) == AppGlobal.StrToDate(sFeesStateDate2))
                            {
                                // The first row of a group sets the start date and start degree,
                                // and later rows only move the end values forward. These str*
                                // values are cleared when the group's line is written, but none of
                                // them is placed in the line.
                                if (strFeesStateDate == "")
                                {
                                    strFeesStateDate = sFeesStateDate;
                                }
                                strFeesEndDate = sFeesEndDate;
                                if (strStartDegree == "")
                                {
                                    strStartDegree = sStartDegree;
                                }

                                strEndDegree = sEndDegree;
                                deAmountTotal += deAmount1;
                            }
                            else
                            {
                                // The group ends here. Either the next row is the same charge but
                                // does not continue the dates, or this is the last row. The held
                                // amounts plus this row's amount form one line.
                                if (strFeesStateDate == "")
                                {
                                    strFeesStateDate = sFeesStateDate;
                                }
                                strFeesEndDate = sFeesEndDate;
                                if (strStartDegree == "")
                                {
                                    strStartDegree = sStartDegree;
                                }

                                strEndDegree = sEndDegree;
                                deAmountTotal += deAmount1;

                                // Room, charge name, description and month come from this final
                                // row of the group, while je holds the whole group's total. For
                                // example, three consecutive months of 100 each give one line with
                                // je 300 and the third month in qj.
                                DataRow dr = dtContent.NewRow();
                                dr["dybh"] = sRoomSign;
                                dr["fymc"] = sCostName;

                                srow = "";
                                // A non-empty meter sign gives a description built from StanMemo:
                                // (end degree - start degree)*1*ratio, then usage*price. Otherwise
                                // FeesMemo is used, and the else that sets srow to "" only repeats
                                // its starting value.
                                if (sMeterSign != "")
                                {
                                    srow += "(" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree") + "度";
                                    srow += "-" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree") + "度)*1";
                                    srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");

                                    srow += ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                    srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Price") + "元";
                                }
                                else
                                {
                                    if (FeesMemo2 != "")
                                        srow += FeesMemo2;
                                    else
                                        srow = "";
                                }

                                dr["qj"] = sFeesDate;
                                dr["zy"] = srow;
                                dr["je"] = deAmountTotal.ToString();
                                dtContent.Rows.Add(dr);
                                dtContent.AcceptChanges();
                                //清掉，后面没有用到...
                                strFeesStateDate = "";
                                strFeesEndDate = "";
                                strStartDegree = "";
                                strEndDegree = "";
                                deAmountTotal = 0;
                            }
                        }

                        else
                        {
                            // The next row is a different charge, so this row closes any open
                            // group. Its amount is added to the amounts held from earlier matching
                            // rows and written as one line. Unlike the branch above, the start and
                            // end degrees are not captured here.
                            if (strFeesStateDate == "")
                            {
                                strFeesStateDate = sFeesStateDate;
                            }
                            strFeesEndDate = sFeesEndDate;
                            deAmountTotal += deAmount1;
                            DataRow dr = dtContent.NewRow();
                            dr["dybh"] = sRoomSign;
                            dr["fymc"] = sCostName;

                            srow = "";
                            // Same description rules as in the merged-group branch above.
                            if (sMeterSign != "")
                            {
                                srow += "(" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree") + "度";
                                srow += "-" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree") + "度)*1";
                                srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");

                                srow += ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Price") + "元";
                            }
                            else
                            {
                                if (FeesMemo2 != "")
                                    srow += FeesMemo2;
                                else
                                    srow = "";
                            }

                            dr["qj"] = sFeesDate;
                            dr["zy"] = srow;
                            dr["je"] = deAmountTotal.ToString();
                            dtContent.Rows.Add(dr);
                            dtContent.AcceptChanges();
                            //清掉，后面没有用到...
                            strFeesStateDate = "";
                            strFeesEndDate = "";
                            strStartDegree = "";
                            strEndDegree = "";
                            deAmountTotal = 0;

                            // These resets repeat the ones just above.
                            strFeesStateDate = "";
                            strFeesEndDate = "";
                            strStartDegree = "";
                            strEndDegree = "";
                            deAmountTotal = 0;
                        }

                        // The look-ahead values are cleared after each comparison. The next pass
                        // reads the following row again in any case.
                        OCostID2 = 0;
                        OCustID2 = 0;
                        ORoomID2 = 0;
                        OHandID2 = 0;
                        sMeterSign2 = "";
                        sFeesStateDate2 = "";
                        FeesEndDate2 = "";
                    }
                    else
                    {
                        // Without merging, every fee row becomes its own line carrying only its
                        // own DueAmount.
                        DataRow dr = dtContent.NewRow();
                        dr["dybh"] = sRoomSign;
                        dr["fymc"] = sCostName;

                        srow = "";
                        if (sMeterSign != "")
                        {
                            srow += "(" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree") + "度";
                            srow += "-" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree") + "度)*1";
                            srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Ratio");

                            srow += ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                            srow += "*" + AppGlobal.GetStanMemoValue(StanMemo, "Price") + "元";
                        }
                        else
                        {
                            // FeesMemo is taken as it is, which gives the same text the merging
                            // branches build.
                            srow = FeesMemo2;
                        }

                        dr["qj"] = sFeesDate;
                        dr["zy"] = srow;
                        dr["je"] = deAmount1.ToString();
                        dtContent.Rows.Add(dr);
                        dtContent.AcceptChanges();
                    }
                    // Keeps temp in step with the foreach position, which the look-ahead needs.
                    temp = temp + 1;

                }
            }

            //--------------------------------------
            //2.查出历史应收（上期欠费2016/5/20）
            string Filter2 = " and IsCharge = 0 ";//未交
            // The arrears query reuses the unpaid, positive-debt and non-prepaid conditions. It
            // ignores the IsProperty, cost and due-date-type options and takes every row whose
            // AccountsDueDate is before FeesStateDate.
            Filter2 = Filter2 + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            Filter2 += " and DebtsAmount > 0 ";
            //应收记录结束日期小于--日期起
            Filter2 = Filter2 + " and AccountsDueDate < '" + ToSqlLiteral(FeesStateDate) + "' ";

            Filter2 += "  and isnull(IsPrec,0) = 0  ";
            DBComTables.Charges.TbHSPRFees tbhsprfee2 = new DBComTables.Charges.TbHSPRFees();
            tbhsprfee2.SQLEx = Filter2;
            // The filter reaches HSPR_Fees_Base_Filter through the SQLEx property of the table
            // object, which is passed by ref.
            DataTable dt2 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbhsprfee2);
            if (dt2.Rows.Count > 0)
            {
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    // HistoryAmount sums DebtsAmount, while line items use DueAmount. It is
                    // computed even when there are no line items, but then nothing is built or
                    // stored.
                    HistoryAmount += AppGlobal.StrToDec(dt2.Rows[i]["DebtsAmount"].ToString());
                }

            }
            //------------------------
            //拆分明细记录...
            if (dtContent.Rows.Count > 0)
            {
                // irow is the page count at 11 items per page, rounded up. For example, 11 items
                // give 1 page, 12 give 2 and 23 give 3. With no line items no page is built, even
                // when arrears exist.
                int irow = 0;
                if (dtContent.Rows.Count % 11 == 0)
                {
                    irow = dtContent.Rows.Count / 11;
                }
                else
                {
                    irow = dtContent.Rows.Count / 11 + 1;
                }
                // deAccountSum totals every line amount across all pages. It feeds the last page's
                // total and the amount comparison.
                decimal deAccountSum = 0;
                for (int iAll = 0; iAll < dtContent.Rows.Count; iAll++) deAccountSum += AppGlobal.StrToDec(dtContent.Rows[iAll]["je"].ToString());
                for (int i = 0; i < irow; i++)
                {
                    // Page i covers items i*11 up to idata, which is clamped to the item count.
                    // With 23 items, page 2 covers only item 22.
                    int idata = (i + 1) * 11;
                    decimal deAccount = 0;
                    int j = 0;
                    StringBuilder XBRB = new StringBuilder("");
                    StringBuilder ssql = new StringBuilder("");
                    decimal dePrecAmount = 0;
                    if (idata > dtContent.Rows.Count)
                    {
                        idata = dtContent.Rows.Count;
                    }
                    XBRB.Append("<ROW>");
                    // Every page gets the same number, iStartNum, the customer name from the first
                    // fee row escaped for XML, and today's date.
                    XBRB.Append("<number>" + iStartNum.ToString() + "</number>");
                    XBRB.Append("<yqr>" + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                    XBRB.Append("<fdrq>" + System.DateTime.Now.ToString("yyyy-MM-dd") + "</fdrq>");
                    // j counts the slots used on this page. Tag names carry the slot number, from
                    // dybh1 up to dybh11.
                    for (int k = i * 11; k < idata; k++)
                    {
                        j = j + 1;
                        strTagName = "dybh" + j.ToString();
                        XBRB.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtContent.Rows[k]["dybh"].ToString()) + "</" + strTagName + ">");
                        strTagName = "fymc" + j.ToString();
                        XBRB.Append("<" + strTagName + ">" + System.Security.SecurityElement.Escape(dtContent.Rows[k]["fymc"].ToString()) + "</" + strTagName + ">");
                        strTagName = "zy" + j.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                        strTagName = "fyqj" + j.ToString();
                        XBRB.Append("<" + strTagName + ">" + dtContent.Rows[k]["qj"].ToString() + "</" + strTagName + ">");
                        strTagName = "je" + j.ToString();
                        XBRB.Append("<" + strTagName + ">" + dtContent.Rows[k]["je"].ToString() + "</" + strTagName + ">");

                        // deAccount sums only the items on this page. The amount comparison below
                        // tests deAccountSum, the items of all pages, without arrears.
                        deAccount += AppGlobal.StrToDec(dtContent.Rows[k]["je"].ToString());
                    }
                    // Inside this block dtContent always has rows, so iIsEmpty is 0 for every
                    // stored page.
                    if (dtContent.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    // Unused slots up to 11 are written as empty tags, so every ROW has the same
                    // tag set. A page with one item gets empty slots 2 to 11.
                    for (int k = j + 1; k <= 11; k++)
                    {
                        strTagName = "dybh" + k.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                        strTagName = "fymc" + k.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                        strTagName = "zy" + k.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                        strTagName = "fyqj" + k.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                        strTagName = "je" + k.ToString();
                        XBRB.Append("<" + strTagName + "></" + strTagName + ">");
                    }
                    // The prepaid balance is queried once per page with the same arguments. Only
                    // the first row's PrecAmount is used, and the balance stays 0 when no row
                    // comes back.
                    DataTable dt5 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (dt5.Rows.Count > 0)
                    {
                        dePrecAmount = AppGlobal.StrToDec(dt5.Rows[0]["PrecAmount"].ToString());
                    }

                    // A one-page notice totals its own items plus arrears. For example, items of
                    // 300 and 50 with arrears of 120 give 470.
                    if (irow == 1)//只有一页
                    {
                        decimal CountTotal = 0;
                        CountTotal = deAccount + HistoryAmount;

                        XBRB.Append("<yjye>" + dePrecAmount + "</yjye>");
                        XBRB.Append("<qqqf>" + HistoryAmount + "</qqqf>");
                        // yjje and dxyjje receive the same number.
                        XBRB.Append("<yjje>" + CountTotal + "</yjje>");
                        XBRB.Append("<dxyjje>" + CountTotal + "</dxyjje>");
                    }
                    else
                    {
                        // On a multi-page notice only the last page carries the balance, arrears
                        // and totals. Its total uses deAccountSum, so it covers the items on every
                        // page, and earlier pages get empty total tags.
                        if ((i + 1) == irow)//当前是最后一页
                        {
                            decimal LastCountTotal = 0;
                            LastCountTotal = deAccountSum + HistoryAmount;
                            XBRB.Append("<yjye>" + dePrecAmount + "</yjye>");
                            XBRB.Append("<qqqf>" + HistoryAmount + "</qqqf>");
                            XBRB.Append("<yjje>" + LastCountTotal + "</yjje>");
                            XBRB.Append("<dxyjje>" + LastCountTotal + "</dxyjje>");
                        }
                        else
                        {
                            XBRB.Append("<yjye></yjye>");
                            XBRB.Append("<qqqf></qqqf>");
                            XBRB.Append("<yjje></yjje>");
                            XBRB.Append("<dxyjje></dxyjje>");
                        }
                    }
                    XBRB.Append("</ROW>");
                    // Each page stores one cell-image command string alongside its XML, with
                    // $RowNum$ left in the text unchanged.
                    ssql.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 40),6,\"../images/zsh.jpg\",402</COMMAND>");
                    dt.Dispose();

                    //费用大于小于等于一个金额时，过滤费用
                    if (!string.IsNullOrEmpty(strCompSymbol.ToString()) && !string.IsNullOrEmpty(deAmount.ToString()))
                    {
                        // A page is stored only when the notice's item sum satisfies one of these four
                        // comparisons against deAmount. Any other symbol, including "<" or "<=",
                        // stores nothing, and an empty symbol also stores nothing.
                        switch (strCompSymbol)
                        {
                            // The test uses deAccountSum, so all pages of one notice are either
                            // stored or skipped together. strCompSymbol must not be null, because
                            // ToString is called on it before this switch, and deAmount.ToString()
                            // is never empty.
                            case "<>":
                                if (deAccountSum != deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, XBRB.ToString(), ssql.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case ">=":
                                // For example, with deAmount 0, every notice whose items sum to 0
                                // or more is stored.
                                if (deAccountSum >= deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, XBRB.ToString(), ssql.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case ">":
                                if (deAccountSum > deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, XBRB.ToString(), ssql.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                            case "=":
                                if (deAccountSum == deAmount)
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, XBRB.ToString(), ssql.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, and turns null
        /// into an empty string. For example, a'b becomes a''b.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated ID list into text for an SQL in (...) list. Entries that do not
        /// parse as long are dropped and the rest are formatted again, so " 007" becomes "7".
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            if (ids == null)
            {
                return "";
            }
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            // When no entry parses, string.Join on the empty list returns an empty string.
            return string.Join(",", list);
        }
    }
}
