/*
 * Builds the printable payment-notice pages for one customer and stores them through
 * InsertReportPayment. The customer's unpaid, non-prepaid fees for the requested period are read
 * first. They go into an intermediate table tbrl: either one line per fee, or, when strIsComb is
 * "1", with consecutive matching fees merged into one line. The method then sums the arrears due
 * before the period and reads the customer's prepaid balance. Finally it cuts tbrl into pages of
 * six lines and writes each page as a ROW fragment of numbered tags, with the totals only on the
 * last page. The pages are stored only when the grand total passes the test given by strCompSymbol
 * and deAmount.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using System.Net.Mail;
using BusinessRule;
using DBComTables.Charges;

namespace ReportWebService
{
    /// <summary>
    /// 客户交费通知单 规则的专用
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 名称：生成客户缴费通知单汇总（按交费通知单打印）
        /// 功能：转相应的交费通知单.xml内容
        /// </summary>
        /// <param name="LoginSQLConnStr">帐套连接字符串 </param>
        /// <param name="strCustID"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="FeesEndDate"></param>
        public void CrePaymentRepName_Cust1382(
            string LoginSQLConnStr,
            string strCustID,
            string strCommID,
            string strCorpID,
            string FeesStateDate,
            string FeesEndDate,
            string PrintContent,
            string IsProperty,//0=物管费，1=专项基金，2=全部
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName,
            int iFeesDueDateType,
            int iStartNum,
            long UseRepID,
            string strIsComb,
            string strCompSymbol,
            decimal deAmount
            )
        {
            int iIsEmpty = 0;
            // strFieldName is reused for every numbered tag name, for example "fymc3" for the
            // third line slot on a page.
            string strFieldName = "";
            // Filled by the second query from fees due before the period, and printed as qqqf on
            // the last page.
            decimal deWYFQQHJ = 0;  //物业前期已欠费用
            // Written as-is into xqmc on every page, without the SecurityElement.Escape applied to
            // the name fields.
            string strInscribe = strInscribeName;

            // strPrec stays "0" and is passed unchanged with every stored page.
            string strPrec = "0";

            // 创建表
            System.Data.DataTable tbrl = new System.Data.DataTable();


            tbrl.Columns.Add("dybh");       //房屋编号
            tbrl.Columns.Add("fymc");       //费用项目
            tbrl.Columns.Add("qj");         //起计时期
            tbrl.Columns.Add("qd");         //起
            tbrl.Columns.Add("zd");         //止
            tbrl.Columns.Add("yl");         //用量
            tbrl.Columns.Add("ddj");        //单单价
            tbrl.Columns.Add("jm");         //减免
            tbrl.Columns.Add("je");         //金额
            // Single quotes in the period dates are doubled so the dates can sit inside the quoted
            // SQL literals below, and a null date becomes an empty string; both values are reused
            // by the arrears query later.
            string sqlFeesStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string sqlFeesEndDate = (FeesEndDate ?? "").Replace("'", "''");
            // Keeps unpaid rows of this customer with a positive debt that are not prepayment
            // rows; the customer ID goes through StrToLong, so only a number is concatenated into
            // the SQL.
            string SQLWhere = " and IsCharge = 0 ";
            SQLWhere += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            SQLWhere += " and DebtsAmount > 0 ";// 欠费金额大于0
            SQLWhere += "  and isnull(IsPrec,0) = 0  ";
            // IsProperty "2" means all kinds, so no filter is added; any other value is converted
            // to an int and matched against IsProperty, with nulls counted as 0.
            if (IsProperty != "2")
            {
                SQLWhere += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each comma-separated cost ID is trimmed and converted to a long before joining,
                // so "3, 7" becomes " and CostID in ( 3,7)".
                SQLWhere += " and CostID in ( " + string.Join(",", (strCostIDs ?? "").Split(',').Select(id => AppGlobal.StrToLong(id.Trim()).ToString())) + ")";
            }
            // Fees are chosen by account due date inside the period; with iFeesDueDateType 2, a
            // fee whose NewAccountsDuedate falls in the period is taken as well.
            string SQLDate = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";
            if (iFeesDueDateType == 2) //同时取物业账单到期日在本期的费用
            {
                SQLDate += " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
            }
            // The date test is wrapped in parentheses so the OR added for type 2 cannot escape the
            // chain of AND conditions before it.
            SQLWhere += " and (" + SQLDate + ")";

            // dt keeps the order in which the filter returns the fees; merging compares each row
            // only with the row after it, so this order decides which fees can merge.
            System.Data.DataTable dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(SQLWhere);

            if (dt.Rows.Count > 0)
            {
                // These variables hold the current row's fields and are overwritten on every pass
                // of the loop.
                string strCostName = "";
                string FeesDueDate = "";
                string strRoomSign = "";
                long _lngRoomID = 0;
                long _lngHandID = 0; //把变量命名为json中对于的名称，表示费用来自于那条录入
                long _lngIncidentID = 0; //表示来自于那条应收单
                long _lngLeaseContID = 0; //表示合同
                long _lngContID = 0;
                long _lngCostID = 0;
                long _lngCustID = 0;
                decimal decPerStanAmount = 0;

                string _StanMemo = "";
                string sFeesStateDate = "";
                string sFeesEndDate = "";
                string sStartDegree = "";
                string sEndDegree = "";
                string sDosage = "";
                string _MeterSign = ""; //按 数量 计量 或 按表计量
                // ssdj and szdj hold the first start reading and the latest end reading of the
                // open merged run, and sezd and syll hold its first start date and latest end
                // date; an empty string means no run is open.
                string ssdj = "";
                string szdj = "";
                string sezd = "";
                string syll = "";
                // This row's own debt and waiver; the query keeps only rows whose debt is above 0.
                decimal decdebtsAmount = 0;
                decimal decWaivAmount = 0;


                // The In variables hold the key fields of the row after the current one and are
                // used only in merge mode.
                long _lngInCostID = 0;
                long _lngInCustID = 0;
                long _lngInRoomID = 0;
                long _lngInHandID = 0; //把变量命名为json中对于的名称，表示费用来自于那条录入
                long _lngInIncidentID = 0; //表示来自于那条应收单
                long _lngInLeaseContID = 0; //表示合同
                long _lngInContID = 0;
                decimal decInPerStanAmount = 0;
                string _InMeterSign = ""; //按 数量 计量 或 按表计量
                // Start date of the next row, compared with the current row's end date to test
                // whether the two fees touch.
                string StFeesStateDate = "";
                // Running debt and waiver totals of the open merged run; they return to 0 after
                // each merged line is written.
                decimal decAmount = 0; //金额
                decimal decWaivAmount2 = 0; //优惠
                int count = dt.Rows.Count;
                // With a single fee there is nothing to merge, so the plain one-line-per-fee path
                // below is used instead.
                if (dt.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // i is the index of the current row in dt, kept by hand because the loop is a
                // foreach; it is used to find the next row.
                int i = 0;
                foreach (System.Data.DataRow drr in dt.Rows)
                {
                    // Each field is read through ToString before conversion, so a DBNull value
                    // reaches AppGlobal as an empty string.
                    _lngCostID = AppGlobal.StrToLong(drr["CostID"].ToString()); //费用ID
                    _lngCustID = AppGlobal.StrToLong(drr["CustID"].ToString());
                    _lngRoomID = AppGlobal.StrToLong(drr["RoomID"].ToString());
                    _lngHandID = AppGlobal.StrToLong(drr["HandID"].ToString());
                    _lngIncidentID = AppGlobal.StrToLong(drr["IncidentID"].ToString());
                    _lngLeaseContID = AppGlobal.StrToLong(drr["LeaseContID"].ToString());
                    _lngContID = AppGlobal.StrToLong(drr["ContID"].ToString());
                    decPerStanAmount = AppGlobal.StrToDec(drr["PerStanAmount"].ToString());

                    // An empty MeterSign marks a fee charged by quantity; any other value marks a
                    // metered fee with start and end readings.
                    _MeterSign = drr["MeterSign"].ToString(); //按 数量 计量 或 按表计量

                    strRoomSign = drr["RoomSign"].ToString();

                    _StanMemo = drr["StanMemo"].ToString(); //当前交费通知单账单备注

                    strCostName = drr["CostName"].ToString();
                    FeesDueDate = drr["FeesDueDate"].ToString();
                    // Fee dates are normalised by StrDateToDate, and the readings come from named
                    // entries inside the StanMemo text.
                    sFeesStateDate = AppGlobal.StrDateToDate(drr["FeesStateDate"].ToString());
                    sFeesEndDate = AppGlobal.StrDateToDate(drr["FeesEndDate"].ToString());
                    sStartDegree = AppGlobal.GetStanMemoValue(_StanMemo, "StartDegree");
                    sEndDegree = AppGlobal.GetStanMemoValue(_StanMemo, "EndDegree");
                    sDosage = AppGlobal.GetStanMemoValue(_StanMemo, "Dosage");
                    decdebtsAmount = AppGlobal.StrToDec(drr["debtsAmount"].ToString());
                    decWaivAmount = AppGlobal.StrToDec(drr["WaivAmount"].ToString());

                    // Merge mode folds consecutive rows that agree on all key fields and have
                    // touching dates into one output line; a line is written only when a run ends.
                    if (strIsComb == "1")
                    {
                        // For the last row the index wraps to 0, so it is compared with the first
                        // row; the row_i != 0 tests below then force the run to close, so the last
                        // row always writes a line and no accumulated amount is left behind.
                        int row_i = i + 1;
                        if (row_i >= count)
                        {
                            row_i = 0;
                        }
                        // _drr is the next row, or the first row when wrapping; only its keys,
                        // meter sign and start date are read.
                        System.Data.DataRow _drr = dt.Rows[row_i];
                        //后一条费用
                        _lngInCostID = AppGlobal.StrToLong(_drr["CostID"].ToString()); //费用ID
                        _lngInCustID = AppGlobal.StrToLong(_drr["CustID"].ToString());
                        _lngInRoomID = AppGlobal.StrToLong(_drr["RoomID"].ToString());
                        _lngInHandID = AppGlobal.StrToLong(_drr["HandID"].ToString());
                        _lngInIncidentID = AppGlobal.StrToLong(_drr["IncidentID"].ToString());
                        _lngInLeaseContID = AppGlobal.StrToLong(_drr["LeaseContID"].ToString());
                        _lngInContID = AppGlobal.StrToLong(_drr["ContID"].ToString());
                        decInPerStanAmount = AppGlobal.StrToDec(_drr["PerStanAmount"].ToString());
                        _InMeterSign = _drr["MeterSign"].ToString(); //按 数量 计量 或 按表计量

                        StFeesStateDate = AppGlobal.StrDateToDate(_drr["FeesStateDate"].ToString());

                        // All IDs, the meter sign and the per-standard amount must be equal for
                        // the two rows to share a run; otherwise the current row closes its run in
                        // the outer else branch.
                        if (            _lngInCostID == _lngCostID && _lngInCustID == _lngCustID && _lngInRoomID == _lngRoomID
                            && _lngInHandID == _lngHandID && _InMeterSign == _MeterSign && _lngInIncidentID == _lngIncidentID
                            && _lngInLeaseContID == _lngLeaseContID && _lngInContID == _lngContID && decPerStanAmount == decInPerStanAmount
                            )
                        {
                            // The meter signs already matched, so an empty sign here means the
                            // current row is also charged by quantity.
                            if (_InMeterSign == "") //通知单
                            {
                                // The dates touch when the next fee starts on the day this one
                                // ends or on the following day. For example, a fee ending on the
                                // last day of a month followed by one starting on the 1st of the
                                // next month passes, so this row joins the run and no line is
                                // written yet.
                                if (row_i != 0 && (AppGlobal.StrToDate(sFeesEndDate) == AppGlobal.StrToDate(StFeesStateDate)
                                    || AppGlobal.StrToDate(sFeesEndDate).AddDays(1) == AppGlobal.StrToDate(StFeesStateDate))
                                    )
                                {
                                    //本条费用结束日期 == 后一条费用开始日期
                                    if (sezd == "")
                                    {
                                        // Only the first row of a run sets the start date; later
                                        // rows only move the end date forward.
                                        sezd = sFeesStateDate;
                                    }
                                    syll = sFeesEndDate;

                                    decAmount += decdebtsAmount;
                                    decWaivAmount2 += decWaivAmount;

                                }
                                else
                                {
                                    // At this point the key fields matched but the dates are not
                                    // contiguous. This row is folded in and a merged row is
                                    // written. The accumulators are then reset, so the next
                                    // run starts from empty totals and start date.
                                    if (sezd == "")
                                    {
                                        sezd = sFeesStateDate;
                                    }
                                    syll = sFeesEndDate;
                                    // The query keeps only fees with DebtsAmount above 0, so
                                    // decAmount is 0 only when no run is open, and then assigning
                                    // gives the same totals as adding.
                                    if (decAmount != 0)
                                    {
                                        decAmount += decdebtsAmount;
                                        decWaivAmount2 += decWaivAmount;
                                    }
                                    else
                                    {
                                        decAmount = decdebtsAmount;
                                        decWaivAmount2 = decWaivAmount;

                                    }
                                    System.Data.DataRow rowlist = tbrl.NewRow();
                                    rowlist["dybh"] = strRoomSign;
                                    rowlist["fymc"] = strCostName;
                                    // qj shows a range "YY.M-YY.M" when CompDateMonth gives a
                                    // positive result for the run's start and end dates, and
                                    // otherwise a single "YY年M月" made from the start year and the
                                    // end month. YY is the last two digits of the year, so a run
                                    // from January to March shows "YY.1-YY.3".
                                    if (AppGlobal.CompDateMonth(sezd, syll) > 0)
                                    {
                                        rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sezd).Month.ToString() + "-" + AppGlobal.StrToDate(syll).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(syll).Month.ToString();
                                    }
                                    else
                                    {
                                        rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(syll).Month.ToString() + "月";
                                    }
                                    if (_MeterSign != "")
                                    {
                                        rowlist["qd"] = AppGlobal.GetStanMemoValue(_StanMemo, "StartDegree");
                                        rowlist["zd"] = AppGlobal.GetStanMemoValue(_StanMemo, "EndDegree");
                                        rowlist["yl"] = AppGlobal.GetStanMemoValue(_StanMemo, "Dosage");
                                        rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "Price");
                                    }
                                    else
                                    {
                                        // For a quantity fee the line shows the run's start and
                                        // end dates, and yl shows the area Num from the current
                                        // row's StanMemo with ㎡ appended, or nothing when Num is
                                        // absent.
                                        rowlist["qd"] = sezd;
                                        rowlist["zd"] = syll;
                                        string sNum = AppGlobal.GetStanMemoValue(_StanMemo, "Num");
                                        if (sNum != "")
                                        {
                                            sNum = sNum + "㎡";
                                            rowlist["yl"] = sNum;
                                        }
                                        else
                                        {
                                            rowlist["yl"] = "";
                                        }
                                        // The unit price shown is StanAmount from the current row,
                                        // which is the last row of the run.
                                        rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "StanAmount");
                                    }
                                    rowlist["jm"] = decWaivAmount2.ToString();
                                    rowlist["je"] = decAmount.ToString();
                                    // AcceptChanges marks the new row Unchanged; tbrl is only read
                                    // after this point.
                                    tbrl.Rows.Add(rowlist);
                                    tbrl.AcceptChanges();
                                    // Clearing the run state lets the next row open a new run with
                                    // its own start date and totals.
                                    sezd = "";
                                    syll = "";
                                    decAmount = 0M;
                                    decWaivAmount2 = 0;
                                }
                            }
                            else //表读数
                            {
                                // Metered fees follow the same rule for touching dates, but the
                                // run also remembers the first start reading and the latest end
                                // reading.
                                if (row_i != 0 && (AppGlobal.StrToDate(sFeesEndDate) == AppGlobal.StrToDate(StFeesStateDate)
                                    || AppGlobal.StrToDate(sFeesEndDate).AddDays(1) == AppGlobal.StrToDate(StFeesStateDate))
                                    )
                                {
                                    //本条费用结束日期 == 后一条费用开始日期
                                    if (sezd == "")
                                    {
                                        sezd = sFeesStateDate;
                                    }
                                    syll = sFeesEndDate;
                                    if (ssdj == "")
                                    {
                                        ssdj = sStartDegree;
                                    }
                                    szdj = sEndDegree;
                                    decAmount += decdebtsAmount;
                                    decWaivAmount2 += decWaivAmount;
                                }
                                else
                                {
                                    // The next row's dates do not touch this row, or the index
                                    // wrapped, so this row is folded into the run and the run is
                                    // written as one line.
                                    if (sezd == "")
                                    {
                                        sezd = sFeesStateDate;
                                    }
                                    syll = sFeesEndDate;
                                    if (ssdj == "")
                                    {
                                        ssdj = sStartDegree;
                                    }
                                    szdj = sEndDegree;
                                    // This is the same add-or-assign step as in the quantity
                                    // branch. Again the accumulators are reset after the row
                                    // is written.
                                    if (decAmount != 0)
                                    {
                                        decAmount += decdebtsAmount;
                                        decWaivAmount2 += decWaivAmount;
                                    }
                                    else
                                    {
                                        decAmount = decdebtsAmount;
                                        decWaivAmount2 = decWaivAmount;

                                    }
                                    System.Data.DataRow rowlist = tbrl.NewRow();
                                    rowlist["dybh"] = strRoomSign;
                                    rowlist["fymc"] = strCostName;
                                    if (AppGlobal.CompDateMonth(sezd, syll) > 0)
                                    {
                                        rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sezd).Month.ToString() + "-" + AppGlobal.StrToDate(syll).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(syll).Month.ToString();
                                    }
                                    else
                                    {
                                        rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(syll).Month.ToString() + "月";
                                    }
                                    if (_MeterSign != "")
                                    {
                                        rowlist["qd"] = ssdj;
                                        rowlist["zd"] = szdj;
                                        // The usage of a merged meter line is the run's end
                                        // reading minus its start reading; readings 100 to 130
                                        // followed by 130 to 150 give qd 100, zd 150 and yl 50.
                                        rowlist["yl"] = (AppGlobal.StrToDec(szdj) - AppGlobal.StrToDec(ssdj)).ToString();
                                        // The price shown is Price from the current row's
                                        // StanMemo.
                                        rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "Price");
                                    }
                                    else
                                    {
                                        rowlist["qd"] = sezd;
                                        rowlist["zd"] = syll;
                                        string sNum = AppGlobal.GetStanMemoValue(_StanMemo, "Num");
                                        if (sNum != "")
                                        {
                                            sNum = sNum + "㎡";
                                            rowlist["yl"] = sNum;
                                        }
                                        else
                                        {
                                            rowlist["yl"] = "";
                                        }
                                        rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "StanAmount");
                                    }
                                    rowlist["jm"] = decWaivAmount2.ToString();
                                    rowlist["je"] = decAmount.ToString();
                                    tbrl.Rows.Add(rowlist);
                                    tbrl.AcceptChanges();
                                    sezd = "";
                                    syll = "";
                                    ssdj = "";
                                    szdj = "";
                                    decAmount = 0M;
                                    decWaivAmount2 = 0;
                                }
                            }
                        }
                        else
                        {
                            // The next row has different keys, so this row closes any open run: it
                            // is added to the totals and the run is written as one line, or
                            // written alone when no run was open.
                            if (sezd == "")
                            {
                                sezd = sFeesStateDate;
                            }
                            syll = sFeesEndDate;
                            decAmount += decdebtsAmount;
                            decWaivAmount2 += decWaivAmount;
                            // Readings are kept even for quantity fees; they are printed only when
                            // _MeterSign is not empty.
                            if (ssdj == "")
                            {
                                ssdj = sStartDegree;
                            }
                            szdj = sEndDegree;

                            // The line is built as in the merged cases, from run state that may
                            // cover earlier matching rows as well as this one.
                            System.Data.DataRow rowlist = tbrl.NewRow();
                            rowlist["dybh"] = strRoomSign;
                            rowlist["fymc"] = strCostName;
                            if (AppGlobal.CompDateMonth(sezd, syll) > 0)
                            {
                                rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sezd).Month.ToString() + "-" + AppGlobal.StrToDate(syll).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(syll).Month.ToString();
                            }
                            else
                            {
                                rowlist["qj"] = AppGlobal.StrToDate(sezd).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(syll).Month.ToString() + "月";
                            }
                            // The current row may be metered or not here, so its own meter sign
                            // chooses between readings and dates.
                            if (_MeterSign != "")
                            {
                                rowlist["qd"] = ssdj;
                                rowlist["zd"] = szdj;
                                rowlist["yl"] = (AppGlobal.StrToDec(szdj) - AppGlobal.StrToDec(ssdj)).ToString();
                                rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "Price");
                            }
                            else
                            {
                                rowlist["qd"] = sezd;
                                rowlist["zd"] = syll;
                                string sNum = AppGlobal.GetStanMemoValue(_StanMemo, "Num");
                                if (sNum != "")
                                {
                                    sNum = sNum + "㎡";
                                    rowlist["yl"] = sNum;
                                }
                                else
                                {
                                    rowlist["yl"] = "";
                                }
                                rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "StanAmount");
                            }
                            rowlist["jm"] = decWaivAmount2.ToString();
                            rowlist["je"] = decAmount.ToString();
                            tbrl.Rows.Add(rowlist);
                            tbrl.AcceptChanges();

                            // The run is reset after the row is written, including ssdj and
                            // szdj, so a later metered run starts from its own reading.
                            sezd = "";
                            syll = "";
                            ssdj = "";
                            szdj = "";
                            decAmount = 0M;
                            decWaivAmount2 = 0;
                        }
                    }
                    else
                    {
                        //行内容
                        System.Data.DataRow rowlist = tbrl.NewRow();
                        rowlist["fymc"] = strCostName;
                        // qj is the year and month of the fee end date, or of FeesDueDate when the
                        // fee has no end date.
                        if (sFeesEndDate != "")
                        {
                            rowlist["qj"] = AppGlobal.StrToDate(sFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sFeesEndDate).Month.ToString() + "月";
                        }
                        else
                        {
                            rowlist["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                        }
                        if (_MeterSign != "")
                        {
                            // Metered fees show start, end and usage exactly as stored in
                            // StanMemo; nothing is derived from the readings.
                            rowlist["qd"] = sStartDegree;
                            rowlist["zd"] = sEndDegree;
                            rowlist["yl"] = sDosage;
                            rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "Price");
                        }
                        else
                        {
                            rowlist["qd"] = sFeesStateDate;
                            rowlist["zd"] = sFeesEndDate;
                            if (sFeesEndDate != "")
                            {
                                rowlist["qj"] = AppGlobal.StrToDate(sFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(sFeesEndDate).Month.ToString() + "月";
                            }
                            else
                            {
                                rowlist["qj"] = AppGlobal.StrToDate(FeesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(FeesDueDate).Month.ToString() + "月";
                            }

                            string sNum = AppGlobal.GetStanMemoValue(_StanMemo, "Num");
                            if (sNum != "")
                            {
                                // For community 100022 the area column is left blank even when Num
                                // is present.
                                if (strCommID.ToString() != "100022")
                                {
                                    sNum = sNum + "㎡";
                                    rowlist["yl"] = sNum;
                                }
                                else
                                {
                                    rowlist["yl"] = "";
                                }
                            }
                            else
                            {
                                rowlist["yl"] = "";
                            }
                            rowlist["ddj"] = AppGlobal.GetStanMemoValue(_StanMemo, "StanAmount");
                        }
                        // The line amounts are this fee's own WaivAmount and debtsAmount, with no
                        // accumulation.
                        rowlist["jm"] = decWaivAmount.ToString();
                        rowlist["je"] = decdebtsAmount.ToString();
                        tbrl.Rows.Add(rowlist);
                        tbrl.AcceptChanges();
                    }
                    // i must advance on every row, whichever branch ran, or the next-row lookup
                    // would compare the wrong pair of rows.
                    i++;
                }
            }

            //2，本期之前的欠费
            SQLWhere = " and IsCharge = 0 ";
            SQLWhere += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
            SQLWhere += " and DebtsAmount > 0 ";// 欠费金额大于0
            SQLWhere += " and AccountsDueDate < '" + sqlFeesStateDate + "' ";
            SQLWhere += "  and isnull(IsPrec,0) = 0  ";

            TbHSPRFees paramPreFees = new TbHSPRFees();
            paramPreFees.SQLEx = SQLWhere;
            // HSPR_Fees_Base_Filter takes the WHERE fragment through the SQLEx property of a
            // TbHSPRFees passed by ref.
            System.Data.DataTable dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref paramPreFees);
            if (dtFees.Rows.Count > 0)
            {
                for (int j = 0; j < dtFees.Rows.Count; j++)
                {

                    // Each DebtsAmount is parsed from text and added to deWYFQQHJ, which appears
                    // as qqqf and inside ljyj on the last page.
                    deWYFQQHJ += AppGlobal.StrToDec(dtFees.Rows[j]["DebtsAmount"].ToString());

                }
            }

            // Pages are produced only when tbrl has lines, so a customer with no fees in the
            // period stores nothing, even when earlier arrears exist.
            if (tbrl.Rows.Count > 0)
            {
                int sum = 0;
                // sum is the page count, rows divided by 6 and rounded up: 12 lines give 2 pages
                // and 13 lines give 3.
                if (tbrl.Rows.Count % 6 == 0)
                {
                    sum = tbrl.Rows.Count / 6;
                }
                else
                {
                    sum = tbrl.Rows.Count / 6 + 1;
                }

                // _deFYZE is declared outside the page loop and is never reset, so by the last
                // page it equals the sum of every line's je; that is the only page where the
                // totals are printed.
                decimal _deFYZE = 0; //费用总额
                decimal _deFYZEAll = 0;
                // The grand total of all lines is needed before any page is built, because each
                // page is stored or skipped by comparing this total with deAmount.
                for (int iAll = 0; iAll < tbrl.Rows.Count; iAll++) _deFYZEAll += AppGlobal.StrToDec(tbrl.Rows[iAll]["je"].ToString());
                for (int j = 0; j < sum; j++) //6条数据为一行
                {
                    // end is one past the last line index of page j, clipped to the row count;
                    // with 13 lines, the third page covers index 12 only.
                    int end = (j + 1) * 6;
                    int k_sum = 0;
                    System.Text.StringBuilder buffer = new System.Text.StringBuilder("");
                    System.Text.StringBuilder buffer2 = new System.Text.StringBuilder("");
                    decimal _deQYPrec = 0;
                    if (end > tbrl.Rows.Count)
                    {
                        end = tbrl.Rows.Count;
                    }

                    //             '标签 首部
                    buffer.Append("<ROW>");
                    // The customer name comes from the first fee row, and dt cannot be empty here
                    // because tbrl lines come only from dt; names are passed through
                    // SecurityElement.Escape so XML special characters keep the fragment well
                    // formed.
                    buffer.Append("<yqr>至：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dt.Rows[0]["CustName"].ToString()) + "</yqr>");
                    // The period is printed from the original parameters in the format
                    // yyyy年MM月dd日.
                    buffer.Append("<fysj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fysj>");
                    //                                 '行
                    for (int k = j * 6; k < end; k++)
                    {
                        // k walks the global line index, while k_sum numbers the slots 1 to 6
                        // within this page.
                        k_sum++;
                        strFieldName = "dybh" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + System.Security.SecurityElement.Escape(tbrl.Rows[k]["dybh"].ToString()) + "</" + strFieldName + ">");
                        strFieldName = "fymc" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + System.Security.SecurityElement.Escape(tbrl.Rows[k]["fymc"].ToString()) + "</" + strFieldName + ">");
                        strFieldName = "qj" + k_sum.ToString();
                        // qj, qd, zd, yl, dj, jm and je are written without escaping, and the dj
                        // tag carries the ddj column.
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["qj"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "qd" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["qd"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "zd" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["zd"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "yl" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["yl"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "dj" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["ddj"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "jm" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["jm"].ToString() + "</" + strFieldName + ">");
                        strFieldName = "je" + k_sum.ToString();
                        buffer.Append("<" + strFieldName + ">" + tbrl.Rows[k]["je"].ToString() + "</" + strFieldName + ">");

                        _deFYZE += AppGlobal.StrToDec(tbrl.Rows[k]["je"].ToString());
                    }


                    // iIsEmpty is always 0 here, because this block only runs when tbrl has rows.
                    if (tbrl.Rows.Count > 0)
                    {
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }

                    // Every slot after the last filled one, up to 12, gets empty tags, so each ROW
                    // carries numbered tags 1 through 12; with at most six lines per page, slots 7
                    // to 12 are always empty.
                    for (int i = k_sum + 1; i <= 12; i++)
                    {
                        strFieldName = "dybh" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "fymc" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "qj" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "qd" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "zd" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "yl" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "dj" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "jm" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                        strFieldName = "je" + i.ToString();
                        buffer.Append("<" + strFieldName + "></" + strFieldName + ">");
                    }

                    System.Data.DataTable _rs;
                    // The prepaid balance is read again for every page from the first row of
                    // HSPR_PreCosts_Account_Filter for this community and customer; when no row
                    // comes back, the balance prints as 0.
                    _rs = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                    if (_rs.Rows.Count > 0)
                    {
                        _deQYPrec = AppGlobal.StrToDec(_rs.Rows[0]["PrecAmount"].ToString());
                    }

                    // A single page and the last of several pages get the same footer: this
                    // period's total bcyj, earlier arrears qqqf, their sum ljyj, the prepaid
                    // balance yjye, the notice text, the inscription and today's date. For
                    // example, lines totalling 300 with 50 of earlier arrears give bcyj 300, qqqf
                    // 50 and ljyj 350.
                    if (sum == 1) //1行
                    {
                        decimal _deFYHJ = 0;
                        _deFYHJ = _deFYZE + deWYFQQHJ;
                        buffer.Append("<bcyj>" + _deFYZE + "</bcyj>");
                        buffer.Append("<qqqf>" + deWYFQQHJ + "</qqqf>");
                        buffer.Append("<ljyj>" + _deFYHJ.ToString() + "</ljyj>");
                        buffer.Append("<yjye>" + _deQYPrec + "</yjye>");
                        buffer.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                        buffer.Append("<xqmc>" + strInscribe + "</xqmc>");
                        // ToShortDateString formats the current date with the current culture of
                        // the running thread.
                        buffer.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                    }
                    else
                    {
                        // (j + 1) == sum picks out the last page.
                        if ((j + 1) == sum)
                        {
                            decimal _deFYHJ = 0;
                            _deFYHJ = _deFYZE + deWYFQQHJ;
                            buffer.Append("<bcyj>" + _deFYZE + "</bcyj>");
                            buffer.Append("<qqqf>" + deWYFQQHJ + "</qqqf>");
                            buffer.Append("<ljyj>" + _deFYHJ.ToString() + "</ljyj>");
                            buffer.Append("<yjye>" + _deQYPrec + "</yjye>");
                            buffer.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            buffer.Append("<xqmc>" + strInscribe + "</xqmc>");
                            buffer.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                        else
                        {
                            // Earlier pages keep the total tags but leave them empty, while the
                            // notice text, inscription and date repeat on every page.
                            buffer.Append("<bcyj></bcyj>");
                            buffer.Append("<qqqf></qqqf>");
                            buffer.Append("<ljyj></ljyj>");
                            buffer.Append("<yjye></yjye>");
                            buffer.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                            buffer.Append("<xqmc>" + strInscribe + "</xqmc>");
                            buffer.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>");
                        }
                    }

                    //            '行 尾
                    buffer.Append("</ROW>");

                  
                    dt.Dispose();



                    // deAmount is a decimal, so its string is never empty, and the test depends
                    // only on strCompSymbol. Each page is compared using the total of all lines,
                    // _deFYZEAll. A symbol other than the four cases stores
                    // nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // Because every page is tested against the same grand total, either all
                        // pages of the customer are stored or none are. For example, with ">=" and
                        // deAmount 100, lines totalling 120 store every page and lines totalling
                        // 80 store none.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (_deFYZEAll != deAmount)
                                {
                                    // Each stored page carries the community ID, the period
                                    // strings, the user, the customer, strPrec "0", the page
                                    // fragment, an empty second buffer, iIsEmpty and UseRepID, and
                                    // is written with the account connection string.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                             FeesStateDate,
                             FeesEndDate,
                             UserCode,
                             strCustID,
                             strPrec,
                             buffer.ToString(),
                             buffer2.ToString(),
                             iIsEmpty,
                             2,
                             UseRepID,
                             LoginSQLConnStr
                             );
                                }
                                break;
                            case ">=":
                                if (_deFYZEAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                 FeesStateDate,
                                 FeesEndDate,
                                 UserCode,
                                 strCustID,
                                 strPrec,
                                 buffer.ToString(),
                                 buffer2.ToString(),
                                 iIsEmpty,
                                 2,
                                 UseRepID,
                                 LoginSQLConnStr
                                 );
                                }
                                break;
                            case ">":
                                if (_deFYZEAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                 FeesStateDate,
                                 FeesEndDate,
                                 UserCode,
                                 strCustID,
                                 strPrec,
                                 buffer.ToString(),
                                 buffer2.ToString(),
                                 iIsEmpty,
                                 2,
                                 UseRepID,
                                 LoginSQLConnStr
                                 );
                                }
                                break;
                            case "=":
                                if (_deFYZEAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID),
                                     FeesStateDate,
                                     FeesEndDate,
                                     UserCode,
                                     strCustID,
                                     strPrec,
                                     buffer.ToString(),
                                     buffer2.ToString(),
                                     iIsEmpty,
                                     2,
                                     UseRepID,
                                     LoginSQLConnStr
                                     );
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
