/*
 * Turns one stored receipt into print records for a receipt template, one record per printed row.
 * The header row comes from the fee-receipt filter or the advance-receipt filter, depending on the
 * receipt type. It supplies the bill number, date, customer, room, carry-over figures, void flag
 * and memo, and every page shares these values. The detail lines are then grouped into printed
 * rows, and the same pass builds receipt-wide due and late-fee sums, so that loop must finish
 * before any page is written. Existing Report_Receipt records for the community and login user are
 * deleted after the header is read and before the first insert. Each page then stores a ROW markup
 * string and a COMMAND string that lists cells to hide.
 */
using BusinessRule;
using DBComTables;
using DBComTables.Charges;
using Newtonsoft.Json;
using System.Data;
using System.Linq;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 物业费用收据
        /// <summary>
        /// Builds the print rows for one receipt. strReceiptType "1" reads a fee receipt and "3" an
        /// advance-payment receipt. With strIsComb "1", consecutive detail lines that share the
        /// same charge keys are merged into one printed row. Each page is stored as one
        /// Report_Receipt record under LoginCommID and LoginUserCode.
        /// </summary>
        public void CreReceiptPrintReceipt(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or zero receipt ID means there is nothing to print, so the method exits
            // before any existing print rows are deleted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            // Header values start as empty text and zero. If the header filter returns no row,
            // they keep these defaults, and every later step still runs with them.
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strBillsDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strAuditUserName = "";

            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            // decChangeAmout becomes the printed receipt total. decTotalAmoutLc and
            // decTotalLateFeeAmoutLc collect every detail line and are never reset inside the
            // loop, so they always cover the whole receipt whatever the grouping.
            decimal decChangeAmout = 0;
            decimal decOverPayAmount = 0;
            decimal decRestSurplusAmount = 0;
            decimal decTotalLateFeeAmoutLc = 0;
            decimal decTotalAmoutLc = 0;
            decimal decPerSurplus = 0;
            decimal decRepAmount = 0;
            decimal decSurplusAmount = 0;
            decimal decPrecAmount = 0;
            string strRenderCustName = "";
            // decPreAmount is the sum of offset amounts. It is recomputed from zero on each page
            // before it is printed in the summary text.
            decimal decPreAmount = 0;

            string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            string strDate = "";

            // Parsed once and reused. lngReceID keys the detail filter, the offset filter and the
            // payment-method lookup; intCommID keys the delete and every inserted record.
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);

            long lngUseRepID1 = 0;
            // intIsDelete1 holds the header's IsDelete flag, which later decides whether the
            // summary text carries the void label.
            int intIsDelete1 = 0;

            string strCostNames = "";
            string strDueDate = "";
            string strFeesStateDate = "";
            string strFeesEndDate = "";

            // Keys of the detail line being processed. The merge test compares each of them with
            // the same column of the following line.
            long lngCostID = 0;
            long lngCustID = 0;
            long lngRoomID = 0;
            long lngHandID = 0;
            long lngIncidentID = 0;
            long lngLeaseContID = 0;
            long lngContID = 0;

            string strMeterSign = "";
            decimal decPerStanAmount = 0;
            string strReceFeesDue = "";
            string strReceFeesDueFr = "";
            string strReceFeesDueTo = "";

            // decTotalDueAmount and decTotalLateFeeAmount hold only the current line's amounts and
            // are overwritten on every pass. decTotalAmount is the running amount of the open
            // printed row, and decTmpTotalAmount is the current line's due amount plus late fee.
            string strFeesMemo = "";
            decimal decTotalDueAmount = 0;
            decimal decTotalLateFeeAmount = 0;
            decimal decTotalAmount = 0;
            decimal decTmpTotalAmount = 0;

            long tmpCostID = 0;
            long tmpCustID = 0;
            long tmpRoomID = 0;
            string tmpFeesFeesStateDateFr = "";
            string tmpFeesFeesStateDateTo = "";

            string strStanMemo = "";

            // Look-ahead copies of the next line's keys. They are filled only in merge mode, and
            // only when a next line exists.
            long tmpLoopCostID = 0;
            long tmpLoopCustID = 0;
            long tmpLoopRoomID = 0;
            long tmpLoopHandID = 0;
            long tmpLoopIncidentID = 0;
            long tmpLoopLeaseContID = 0;
            long tmpLoopContID = 0;
            string tmpLoopFeesStateDateFr = "";
            string tmpLoopFeesStateDateTo = "";
            decimal tmpLoopPerStanAmount = 0;
            string tmpLoopPmSign = "";


            // Stays null for any receipt type other than "1" or "3". The header fields then keep
            // their defaults, but the delete, the detail filter and the page loop still run.
            System.Data.DataTable dtFees = null;
            //物业收费
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts oTbHSPRFeesReceipts = new TbHSPRFeesReceipts();
                oTbHSPRFeesReceipts.ReceID = lngReceID;
                // Only the first header row is read below; any further rows returned by the filter
                // are ignored.
                dtFees = (new TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref oTbHSPRFeesReceipts);
            }
            //预收款
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts oTbHSPRAdvanceFeesReceipts = new TbHSPRAdvanceFeesReceipts();
                oTbHSPRAdvanceFeesReceipts.ReceID = lngReceID;
                dtFees = (new TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref oTbHSPRAdvanceFeesReceipts);
            }

            if (dtFees != null && dtFees.Rows.Count > 0)
            {
                DataRow item = dtFees.Rows[0];
                strReceMemo = item["ReceMemo"].ToString();
                strBillsSign = item["BillsSign"].ToString();
                strCustID = item["CustID"].ToString();
                strRoomID = item["RoomID"].ToString();
                strChargeMode = item["ChargeMode"].ToString();
                strUserCode = item["UserCode"].ToString();
                strUserName = item["UserName"].ToString();
                strBillsDate = item["BillsDate"].ToString();
                strPrintTimes = item["PrintTimes"].ToString();
                // CustName and RoomSign are printed together in the yqr tag as name(room).
                // CustName is also the fallback for the render name.
                strCustName = item["CustName"].ToString();
                strRoomSign = item["RoomSign"].ToString();
                strAuditUserName = item["AuditUserName"].ToString();

                // PerSurplus is the carry-over. It is added into the printed total and shown again
                // in the summary text as 本次结转.
                decPerSurplus = AppGlobal.StrToDec(item["PerSurplus"].ToString());
                strRenderCustName = item["RenderCustName"].ToString();
                // When no separate render customer name is stored, the receipt falls back to the
                // account customer name.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                // SurplusAmount is printed in the summary as the carry-over balance. PrecAmount
                // and IsDelete are also copied from this header row here.
                decSurplusAmount = AppGlobal.StrToDec(item["SurplusAmount"].ToString());
                lngUseRepID1 = AppGlobal.StrToLong(item["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(item["PrecAmount"].ToString());
                intIsDelete1 = AppGlobal.StrToInt(item["IsDelete"].ToString());
                
                strBillBankName = item["BillBankName"].ToString();
                strBankAccount = item["BankAccount"].ToString();
                strReferReason = item["ReferReason"].ToString();

                // strDate holds the formatted bill date at this point. The page loop reuses the
                // same variable to build zy tag names, so this text is overwritten as soon as a
                // page is written.
                strDate = AppGlobal.StrToDate(item["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // A receipt with no stored operator code falls back to the logged-in user.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }

            // The header table is disposed once all its values are copied into locals. Nothing
            // below reads dtFees again.
            if (dtFees != null) { dtFees.Dispose(); }

            //先删除原有的记录
            (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

            // Working table of printed lines: "zy" holds the cost name and "je" holds the amount
            // as text.
            System.Data.DataTable dtRows = new System.Data.DataTable();
            dtRows.Columns.Add("zy", typeof(string));
            dtRows.Columns.Add("je", typeof(string));

            string strSQLEx = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";
            // Detail lines are fetched for this community and receipt. The receipt type string is
            // passed on as its integer value.
            System.Data.DataTable dtList = (new TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            // The run state starts empty, so the first printed row inherits no period or amount
            // from earlier work.
            strReceFeesDueFr = "";
            strReceFeesDueTo = "";
            decOverPayAmount = 0;
            decTotalAmount = 0;
            // dtrowcnt bounds the look-ahead, and ndtrowcnt is the index of the current row. The
            // increment at the end of each pass keeps ndtrowcnt in step with the foreach, so
            // Rows[ndtrowcnt + 1] is always the line that follows.
            int dtrowcnt = dtList.Rows.Count;
            int ndtrowcnt = 0;
            // The detail rows are walked in the order the filter returns them. Merging only ever
            // looks one row ahead, so lines with equal keys merge only when they are adjacent in
            // that order.
            foreach (DataRow rItem in dtList.Rows)
            {
                lngCostID = AppGlobal.StrToLong(rItem["CostID"].ToString());
                lngCustID = AppGlobal.StrToLong(rItem["CustID"].ToString());
                lngRoomID = AppGlobal.StrToLong(rItem["RoomID"].ToString());
                lngHandID = AppGlobal.StrToLong(rItem["HandID"].ToString());
                lngIncidentID = AppGlobal.StrToLong(rItem["IncidentID"].ToString());
                lngLeaseContID = AppGlobal.StrToLong(rItem["LeaseContID"].ToString());
                lngContID = AppGlobal.StrToLong(rItem["ContID"].ToString());
                // PerStanAmount is part of the merge key. Lines with the same cost but a different
                // per-standard amount therefore print as separate rows, for example two A lines at
                // rates 2 and 3.
                decPerStanAmount = AppGlobal.StrToDec(rItem["PerStanAmount"].ToString());

                // MeterSign is compared as text in the merge test. An empty sign matches only
                // another empty sign.
                strMeterSign = rItem["MeterSign"].ToString();
                strStanMemo = rItem["StanMemo"].ToString();

                strMeterSign = rItem["MeterSign"].ToString();
                strFeesMemo = rItem["FeesMemo"].ToString();
                strCostNames = rItem["CostName"].ToString();
                strDueDate = rItem["FeesDueDate"].ToString();
                // Start and end dates are kept as strings. The adjacency test below parses them
                // again with StrToDate.
                strFeesStateDate = AppGlobal.StrDateToDate(rItem["FeesStateDate"].ToString());
                strFeesEndDate = AppGlobal.StrDateToDate(rItem["FeesEndDate"].ToString());
	            // When a line has no due date, strReceFeesDue keeps the value set by an earlier
	            // line. The summary text later assigns this variable afresh.
	            if (strDueDate!=""){
	                strReceFeesDue = AppGlobal.StrToDate(strDueDate).ToString("yyyy年MM月");
	            }

                // These are the amounts of this line alone, and the receipt-wide sums below are
                // built from them.
                decTotalDueAmount = AppGlobal.StrToDec(rItem["DueAmount"].ToString());
                decTotalLateFeeAmount = AppGlobal.StrToDec(rItem["LateFeeAmount"].ToString());

                // Receipt-wide totals of due amount and late fee, kept across all lines whatever
                // the grouping. These feed the printed total, not the per-row amounts.
                decTotalAmoutLc = decTotalAmoutLc + decTotalDueAmount;
                decTotalLateFeeAmoutLc = decTotalLateFeeAmoutLc + decTotalLateFeeAmount;
                // A printed line amount always includes the late fee, for example due 100 plus
                // late fee 5 gives 105.
                decTmpTotalAmount = decTotalDueAmount + decTotalLateFeeAmount;
                // Merge mode. The current line is added to a running total, and a row is emitted
                // only when the next line has different keys or this is the last line.
                if (strIsComb == "1")
                {
                    // Index of the line after this one. It equals dtrowcnt only on the last line,
                    // which sends control to the closing branch further down.
                    int nextrowcnt = ndtrowcnt + 1;


                    // With a successor, the current line either extends the open run or closes it.
                    // Without one, the else branch below closes the final run.
                    if (nextrowcnt < dtrowcnt)
                    {
                        // The successor is read by index, not taken from the enumerator, so the
                        // foreach still reaches it on the next pass and handles it as the current
                        // line then.
                        DataRow rOtherItem = dtList.Rows[nextrowcnt];
                        tmpLoopCostID = AppGlobal.StrToLong(rOtherItem["CostID"].ToString());
                        tmpLoopCustID = AppGlobal.StrToLong(rOtherItem["CustID"].ToString());
                        tmpLoopRoomID = AppGlobal.StrToLong(rOtherItem["RoomID"].ToString());
                        tmpLoopHandID = AppGlobal.StrToLong(rOtherItem["HandID"].ToString());
                        tmpLoopIncidentID = AppGlobal.StrToLong(rOtherItem["IncidentID"].ToString());
                        tmpLoopLeaseContID = AppGlobal.StrToLong(rOtherItem["LeaseContID"].ToString());
                        tmpLoopContID = AppGlobal.StrToLong(rOtherItem["ContID"].ToString());
                        tmpLoopPerStanAmount = AppGlobal.StrToDec(rOtherItem["PerStanAmount"].ToString());

                        tmpLoopPmSign = rOtherItem["MeterSign"].ToString();
                        // The successor's start date is compared below with this line's end date
                        // plus one day.
                        tmpLoopFeesStateDateFr = AppGlobal.StrDateToDate(rOtherItem["FeesStateDate"].ToString());
                        tmpLoopFeesStateDateTo = AppGlobal.StrDateToDate(rOtherItem["FeesEndDate"].ToString());

                        // Lines belong to the same printed row only when every key matches the
                        // next line: cost, customer, room, hand, meter sign, incident, lease
                        // contract, contract and per-standard amount. A single differing key
                        // starts a new row.
                        if (tmpLoopCostID == lngCostID &&
                            tmpLoopCustID == lngCustID &&
                            tmpLoopRoomID == lngRoomID &&
                            tmpLoopHandID == lngHandID &&
                            tmpLoopPmSign == strMeterSign &&
                            tmpLoopIncidentID == lngIncidentID &&
                            tmpLoopLeaseContID == lngLeaseContID &&
                            tmpLoopContID == lngContID &&
                            tmpLoopPerStanAmount == decPerStanAmount)
                        {
                            // Both this branch and the else branch add the line into the running
                            // totals. A date gap between periods therefore does not split a row on
                            // its own; it only affects how the running totals are set.
                            if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(tmpLoopFeesStateDateFr))
                            {
                                // Adjacent periods: this line's end date plus one day equals the
                                // next line's start date. This happens, for example, when one
                                // period ends on the last day of a month and the next starts on
                                // the first day of the following month.
                                if ((strReceFeesDueFr == ""))
                                {
                                    // The period start is taken from the first line of a run and
                                    // kept until the row is emitted.
                                    strReceFeesDueFr = strFeesStateDate;
                                }
                                // The period end always moves to the current line. After a run it
                                // is the end date of the line that closed it.
                                strReceFeesDueTo = strFeesEndDate;

                                // decOverPayAmount collects the late fees of the open run.
                                // decTotalAmount collects due amount plus late fee.
                                decOverPayAmount = decOverPayAmount + decTotalLateFeeAmount;
                                decTotalAmount = decTotalAmount + decTmpTotalAmount;
                            }
                            else
                            {
                                // Equal keys but non-adjacent periods. The same rule applies here:
                                // the period start comes from the first line of the run.
                                if ((strReceFeesDueFr == ""))
                                {
                                    strReceFeesDueFr = strFeesStateDate;
                                }
                                strReceFeesDueTo = strFeesEndDate;
                                // Adding to zero and assigning give the same result, so this
                                // branch ends with the same sums as the adjacent-period branch.
                                // For example, a running total of 0 and a line amount of 105 give
                                // 105 either way.
                                if (decOverPayAmount != 0)
                                {
                                    decOverPayAmount = decOverPayAmount + decTotalLateFeeAmount;
                                }
                                else {
                                    decOverPayAmount = decTotalLateFeeAmount;
                                }
                                if (decTotalAmount != 0)
                                {
                                    decTotalAmount = decTotalAmount + decTmpTotalAmount;
                                }
                                else {
                                    decTotalAmount = decTmpTotalAmount;
                                }
                            }

                        }
                        else
                        {
                            // The next line differs, so this line closes the run. It is added in,
                            // written out under its own cost name, and the running totals are
                            // reset for the next group. Example: A 100, A 100, B 50 gives rows "A
                            // 200" and "B 50".
                            strReceFeesDueTo = strFeesEndDate;
                            decOverPayAmount = decOverPayAmount + decTotalLateFeeAmount;
                            decTotalAmount = decTotalAmount + decTmpTotalAmount;

                            // The row takes the cost name of the line that closes the run. All
                            // earlier lines of that run share its cost ID.
                            DataRow newItem = dtRows.NewRow();
                            newItem["zy"] = strCostNames;
                            newItem["je"] = decTotalAmount.ToString();
                            dtRows.Rows.Add(newItem);
                            // AcceptChanges only marks the new row as unchanged in the in-memory
                            // table. Later steps read the rows back by index.
                            dtRows.AcceptChanges();

                            // Clearing the run state here stops the next group from inheriting
                            // this group's period or totals.
                            strReceFeesDueFr = "";
                            strReceFeesDueTo = "";
                            decOverPayAmount = 0;
                            decTotalAmount = 0;
                        }

                        // These values are recorded after each comparison, and the look-ahead
                        // fields are cleared so that the next iteration reads fresh values.
                        tmpCostID = lngCostID;
                        tmpCustID = lngCustID;
                        tmpRoomID = lngRoomID;
                        tmpFeesFeesStateDateFr = strFeesStateDate;
                        tmpFeesFeesStateDateTo = strFeesEndDate;

                        tmpLoopCostID = 0;
                        tmpLoopCustID = 0;
                        tmpLoopRoomID = 0;
                        tmpLoopFeesStateDateFr = "";
                        tmpLoopFeesStateDateTo = "";
                    }
                    else
                    {
                        // The last detail line has no successor, so whatever run is open is closed
                        // here and written out.
                        strReceFeesDueTo = strFeesEndDate;
                        decOverPayAmount = decOverPayAmount + decTotalLateFeeAmount;
                        decTotalAmount = decTotalAmount + decTmpTotalAmount;
                        DataRow newItem = dtRows.NewRow();
                        newItem["zy"] = strCostNames;
                        newItem["je"] = decTotalAmount.ToString();
                        dtRows.Rows.Add(newItem);
                        dtRows.AcceptChanges();

                        strReceFeesDueFr = "";
                        strReceFeesDueTo = "";
                        decOverPayAmount = 0;
                        decTotalAmount = 0;
                    }
                }
                else
                {
                    // Without merging, every detail line becomes its own printed row, holding its
                    // own due amount plus late fee.
                    strReceFeesDueFr = strFeesStateDate;
                    strReceFeesDueTo = strFeesEndDate;
                    decOverPayAmount =decTotalLateFeeAmount;
                    decTotalAmount =decTmpTotalAmount; 
                    DataRow newItem = dtRows.NewRow();
                    newItem["zy"] = strCostNames;
                    newItem["je"] = decTotalAmount.ToString();
                    dtRows.Rows.Add(newItem);
                    dtRows.AcceptChanges();
                }
                // Incremented in both modes, so the look-ahead index stays aligned with the
                // foreach even when merging is off.
                ndtrowcnt++;
            }
            // The detail table is released here. All later steps read only dtRows and the header
            // locals.
            dtList.Dispose();


            // With no printed rows, for example an empty detail list, no page runs and nothing is
            // inserted. The delete for this community and user has already been called by then.
            int rowspagelong = 0;
            // Dividing by 1 gives one page for each printed row.
            rowspagelong = dtRows.Rows.Count / 1;
            // Each pass builds a new ROW string and a new COMMAND string from scratch and inserts
            // them as a separate record.
            for (int page = 0; page < rowspagelong; page++)
            {
                //读取数据
                StringBuilder sbRows = new StringBuilder("");
                StringBuilder sbCommand = new StringBuilder("");

                // The ROW markup opens with the bill number and the bill date split into year,
                // month and day. The date string is parsed again for each part.
                sbRows.Append("<ROW>");
                sbRows.Append("<pjh>" + strBillsSign + "</pjh>");
                sbRows.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                sbRows.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                sbRows.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                // The customer and room text goes through SecurityElement.Escape, which replaces
                // &, <, >, double quote and apostrophe with XML entities.
                sbRows.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName + "(" + strRoomSign + ")") + "</yqr>");

                // n counts the zy tags on this page, so numbering starts again at 1 on every page.
                int n = 0;
                // Page p lists the rows from index p to the end as zy1, zy2, and so on, numbered
                // from 1 on each page.
                for (int j = page; j < rowspagelong; j++)
                {
                    // Example with three rows: page 0 writes zy1 to zy3 from rows 0 to 2, page 1
                    // writes zy1 and zy2 from rows 1 and 2, and page 2 writes zy1 from row 2.
                    n = n + 1;
                    strDate = "zy" + n;
                    sbRows.Append("<" + strDate + ">" + System.Security.SecurityElement.Escape(dtRows.Rows[j]["zy"].ToString()) + "</" + strDate + ">");

                }
                // Writes an empty zy1 tag only when no row was listed on this page.
                for (int j = n + 1; j <= 1; j++)
                {
                    strDate = "zy" + j;
                    sbRows.Append("<" + strDate + "></" + strDate + ">");
                }

                // The filter condition is built as SQL text from the receipt ID and excludes rows
                // whose IsDelete is set. It replaces the earlier value of strSQLEx.
                strSQLEx = " and ReceID = " + lngReceID + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail oTbHSPROffsetPreDetail = new TbHSPROffsetPreDetail();
                oTbHSPROffsetPreDetail.SQLEx = strSQLEx;
                // Sums all non-voided offset amounts for this receipt. The sum is printed as the
                // offset figure in the summary text.
                System.Data.DataTable dt = (new TWBusinRule(LoginSQLConnStr)).HSPR_OffsetPreDetail_Base_Filter(ref oTbHSPROffsetPreDetail);
                // Reset on each page so the sum does not grow from page to page. The same offset
                // total is therefore printed on every page.
                decPreAmount = 0;
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        decPreAmount = decPreAmount + AppGlobal.StrToDec(dt.Rows[i]["OffsetAmount"].ToString());
                    }
                }
                dt.Dispose();

                // The printed total equals all due amounts, plus all late fees, plus the
                // carry-over (PerSurplus). Example: 300 due, 10 late fee and 20 carry-over print
                // as 330.
                decChangeAmout = decTotalAmoutLc + decTotalLateFeeAmoutLc + decPerSurplus;
                decRepAmount = decTotalAmoutLc + decTotalLateFeeAmoutLc;


                decRepAmount = decPrecAmount - decPreAmount;
                decRestSurplusAmount = decSurplusAmount - decPerSurplus;

                // A payment method loaded for this receipt takes precedence over the header's
                // ChargeMode, but only when it is non-empty.
                string tmpChargeMode = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (tmpChargeMode != "") {
                    strChargeMode = tmpChargeMode;
                }

                strReceFeesDue = "";

                // Each character of this string is placed in its own digit cell. Strings shorter
                // than 9 characters get one leading "零", so a 7-character result becomes 8
                // characters.
                string strReceTotalAmount = AppGlobal.GetNumCHN(decChangeAmout.ToString());
                // A string of 9 or more characters is used as it is. A string of 10 or more
                // characters matches none of the length blocks below, so no digit tags are written
                // for it.
                if (strReceTotalAmount.Length < 9)
                {
                    strReceTotalAmount = "零" + strReceTotalAmount;
                }
                // Characters are assigned from the end. The last character goes to <f>, the one
                // before it to <j>, then <y>, <s>, <b>, <q>, <w>, <sw>, and index 0 of a
                // 9-character string goes to <bw>. For an 8-character string, <bw> is left empty,
                // and each shorter length leaves one more leading tag empty.
                if (rowspagelong == 1)
                {
                    if (strReceTotalAmount.Length == 9)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[8] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[7] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[6] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[5] + "</s>");
                        sbRows.Append("<b>" + strReceTotalAmount[4] + "</b>");
                        sbRows.Append("<q>" + strReceTotalAmount[3] + "</q>");
                        sbRows.Append("<w>" + strReceTotalAmount[2] + "</w>");
                        sbRows.Append("<sw>" + strReceTotalAmount[1] + "</sw>");
                        sbRows.Append("<bw>" + strReceTotalAmount[0] + "</bw>");
                    }
                    if (strReceTotalAmount.Length == 8)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[7] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[6] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[5] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[4] + "</s>");
                        sbRows.Append("<b>" + strReceTotalAmount[3] + "</b>");
                        sbRows.Append("<q>" + strReceTotalAmount[2] + "</q>");
                        sbRows.Append("<w>" + strReceTotalAmount[1] + "</w>");
                        sbRows.Append("<sw>" + strReceTotalAmount[0] + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }
                    if (strReceTotalAmount.Length == 7)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[6] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[5] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[4] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[3] + "</s>");
                        sbRows.Append("<b>" + strReceTotalAmount[2] + "</b>");
                        sbRows.Append("<q>" + strReceTotalAmount[1] + "</q>");
                        sbRows.Append("<w>" + strReceTotalAmount[0] + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");

                    }
                    if (strReceTotalAmount.Length == 6)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[5] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[4] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[3] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[2] + "</s>");
                        sbRows.Append("<b>" + strReceTotalAmount[1] + "</b>");
                        sbRows.Append("<q>" + strReceTotalAmount[0] + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }


                    if (strReceTotalAmount.Length == 5)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[4] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[3] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[2] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[1] + "</s>");
                        sbRows.Append("<b>" + strReceTotalAmount[0] + "</b>");
                        sbRows.Append("<q>" + "" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }

                    if (strReceTotalAmount.Length == 4)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[3] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[2] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[1] + "</y>");
                        sbRows.Append("<s>" + strReceTotalAmount[0] + "</s>");
                        sbRows.Append("<b>" + "" + "</b>");
                        sbRows.Append("<q>" + "" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }

                    if (strReceTotalAmount.Length == 3)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[2] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[1] + "</j>");
                        sbRows.Append("<y>" + strReceTotalAmount[0] + "</y>");
                        sbRows.Append("<s>" + "" + "</s>");
                        sbRows.Append("<b>" + "" + "</b>");
                        sbRows.Append("<q>" + "" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }

                    if (strReceTotalAmount.Length == 2)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[1] + "</f>");
                        sbRows.Append("<j>" + strReceTotalAmount[0] + "</j>");
                        sbRows.Append("<y>" + "" + "</y>");
                        sbRows.Append("<s>" + "" + "</s>");
                        sbRows.Append("<b>" + "" + "</b>");
                        sbRows.Append("<q>" + "" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }
                    if (strReceTotalAmount.Length == 1)
                    {
                        sbRows.Append("<f>" + strReceTotalAmount[0] + "</f>");
                        sbRows.Append("<j>" + "</j>");
                        sbRows.Append("<y>" + "</y>");
                        sbRows.Append("<s>" + "</s>");
                        sbRows.Append("<b>" + "</b>");
                        sbRows.Append("<q>" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }
                    if (strReceTotalAmount.Length == 0)
                    {
                        sbRows.Append("<f>" + "</f>");
                        sbRows.Append("<j>" + "</j>");
                        sbRows.Append("<y>" + "</y>");
                        sbRows.Append("<s>" + "</s>");
                        sbRows.Append("<b>" + "</b>");
                        sbRows.Append("<q>" + "</q>");
                        sbRows.Append("<w>" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }
                }
                else
                {
                    // With several pages, only the last page carries the digit cells. Earlier
                    // pages write empty cells, so the amount appears once.
                    if (page + 1 == rowspagelong)
                    {
                        // This block repeats the single-page assignment exactly. Any change to the
                        // digit-cell layout must be made in both places.
                        if (strReceTotalAmount.Length == 9)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[8] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[7] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[6] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[5] + "</s>");
                            sbRows.Append("<b>" + strReceTotalAmount[4] + "</b>");
                            sbRows.Append("<q>" + strReceTotalAmount[3] + "</q>");
                            sbRows.Append("<w>" + strReceTotalAmount[2] + "</w>");
                            sbRows.Append("<sw>" + strReceTotalAmount[1] + "</sw>");
                            sbRows.Append("<bw>" + strReceTotalAmount[0] + "</bw>");
                        }
                        if (strReceTotalAmount.Length == 8)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[7] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[6] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[5] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[4] + "</s>");
                            sbRows.Append("<b>" + strReceTotalAmount[3] + "</b>");
                            sbRows.Append("<q>" + strReceTotalAmount[2] + "</q>");
                            sbRows.Append("<w>" + strReceTotalAmount[1] + "</w>");
                            sbRows.Append("<sw>" + strReceTotalAmount[0] + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }
                        if (strReceTotalAmount.Length == 7)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[6] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[5] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[4] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[3] + "</s>");
                            sbRows.Append("<b>" + strReceTotalAmount[2] + "</b>");
                            sbRows.Append("<q>" + strReceTotalAmount[1] + "</q>");
                            sbRows.Append("<w>" + strReceTotalAmount[0] + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");

                        }
                        if (strReceTotalAmount.Length == 6)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[5] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[4] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[3] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[2] + "</s>");
                            sbRows.Append("<b>" + strReceTotalAmount[1] + "</b>");
                            sbRows.Append("<q>" + strReceTotalAmount[0] + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }

                        if (strReceTotalAmount.Length == 5)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[4] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[3] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[2] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[1] + "</s>");
                            sbRows.Append("<b>" + strReceTotalAmount[0] + "</b>");
                            sbRows.Append("<q>" + "" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }

                        if (strReceTotalAmount.Length == 4)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[3] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[2] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[1] + "</y>");
                            sbRows.Append("<s>" + strReceTotalAmount[0] + "</s>");
                            sbRows.Append("<b>" + "" + "</b>");
                            sbRows.Append("<q>" + "" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }

                        if (strReceTotalAmount.Length == 3)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[2] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[1] + "</j>");
                            sbRows.Append("<y>" + strReceTotalAmount[0] + "</y>");
                            sbRows.Append("<s>" + "" + "</s>");
                            sbRows.Append("<b>" + "" + "</b>");
                            sbRows.Append("<q>" + "" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }

                        if (strReceTotalAmount.Length == 2)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[1] + "</f>");
                            sbRows.Append("<j>" + strReceTotalAmount[0] + "</j>");
                            sbRows.Append("<y>" + "" + "</y>");
                            sbRows.Append("<s>" + "" + "</s>");
                            sbRows.Append("<b>" + "" + "</b>");
                            sbRows.Append("<q>" + "" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }
                        if (strReceTotalAmount.Length == 1)
                        {
                            sbRows.Append("<f>" + strReceTotalAmount[0] + "</f>");
                            sbRows.Append("<j>" + "</j>");
                            sbRows.Append("<y>" + "</y>");
                            sbRows.Append("<s>" + "</s>");
                            sbRows.Append("<b>" + "</b>");
                            sbRows.Append("<q>" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }
                        if (strReceTotalAmount.Length == 0)
                        {
                            sbRows.Append("<f>" + "</f>");
                            sbRows.Append("<j>" + "</j>");
                            sbRows.Append("<y>" + "</y>");
                            sbRows.Append("<s>" + "</s>");
                            sbRows.Append("<b>" + "</b>");
                            sbRows.Append("<q>" + "</q>");
                            sbRows.Append("<w>" + "" + "</w>");
                            sbRows.Append("<sw>" + "" + "</sw>");
                            sbRows.Append("<bw>" + "" + "</bw>");
                        }
                    }
                    else
                    {
                        // Earlier pages also get an empty dxss tag, which the last page and a
                        // single page do not write.
                        sbRows.Append("<dxss>" + "" + "</dxss>");
                        sbRows.Append("<xxss>" + "" + "</xxss>");
                        sbRows.Append("<f>" + "" + "</f>");
                        sbRows.Append("<j>" + "" + "</j>");
                        sbRows.Append("<y>" + "" + "</y>");
                        sbRows.Append("<s>" + "" + "</s>");
                        sbRows.Append("<b>" + "" + "</b>");
                        sbRows.Append("<q>" + "" + "" + "</q>");
                        sbRows.Append("<w>" + "" + "" + "</w>");
                        sbRows.Append("<sw>" + "" + "</sw>");
                        sbRows.Append("<bw>" + "" + "</bw>");
                    }
                }
                /*大小写*/
                sbRows.Append("<xxss>" + decChangeAmout.ToString() + "</xxss>");
                // Summary line in this order: the offset amount, the carry-over, the carry-over
                // balance, then the payment method. "(作废)" is appended when the receipt is flagged
                // IsDelete = 1.
                strReceFeesDue = "本次冲抵金额:" + decPreAmount.ToString() + ";";
                // Each figure uses decimal's default ToString, so it prints with the scale held in
                // the data and with no thousands separators.
                strReceFeesDue = strReceFeesDue + "本次结转:" + decPerSurplus.ToString() + ";";
                strReceFeesDue = strReceFeesDue + "本次结转余额:" + decSurplusAmount.ToString() + ";";
                strReceFeesDue = strReceFeesDue + "收款方式:" + strChargeMode;
                // A receipt flagged IsDelete = 1 is still built and stored in full. Only this
                // label in the summary marks it.
                if (intIsDelete1 == 1) {
                    strReceFeesDue += "(作废)";
                }
                sbRows.Append("<sm>" + strReceFeesDue + "</sm>");

                // The memo is escaped like the customer text. The operator name in skr is the
                // header's UserName.
                sbRows.Append("<bz>" + System.Security.SecurityElement.Escape(strReceMemo) + "</bz>");
                sbRows.Append("<skr>" + strUserName + "</skr>");
                sbRows.Append("</ROW>");

                //指令,把指定单元格上的数据写到页面 *不*打印出来
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),6</COMMAND>");
                // The cell rows are given as an offset plus 10 × $RowNum$, so the same cells are
                // hidden in every 10-row receipt block. If the template's block height or cell
                // layout changes, these pairs must be changed with it.
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),17</COMMAND>");
                // Example: with $RowNum$ equal to 1, the pair (4+(10*1)),6 refers to row 14,
                // column 6. The list is the same on every page and does not depend on the receipt
                // data.
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),6</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),10</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),12</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),14</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 5+(10* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),4</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),6</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),8</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),10</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),12</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),14</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),16</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),18</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),20</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 9+(10* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),2</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),7</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),11</COMMAND>");
                sbCommand.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),16</COMMAND>");

                // One record is inserted for each page. RepID 0 and PrintTimes 1 are fixed here,
                // and the stored print date is the receipt's bill date, not the current time.
                TbReportReceipt oTbReportReceipt = new TbReportReceipt();
                // CommID and UserCode are the same two values passed to the delete at the start of
                // the method.
                oTbReportReceipt.CommID = intCommID;
                oTbReportReceipt.RepID = 0;
                oTbReportReceipt.PrintDate = strBillsDate;
                // Customer and room IDs come from the header row, not from the detail lines, so
                // every page of one receipt carries the same pair.
                oTbReportReceipt.CustID =AppGlobal.StrToLong(strCustID);
                oTbReportReceipt.RoomID =AppGlobal.StrToLong(strRoomID);
                oTbReportReceipt.PrintTimes = 1;
                oTbReportReceipt.UserCode = LoginUserCode;
                oTbReportReceipt.BillsSign = strBillsSign;
                // Rowdata and CommandData hold only the markup built for this page.
                oTbReportReceipt.Rowdata = sbRows.ToString();
                oTbReportReceipt.CommandData = sbCommand.ToString();

                (new TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref oTbReportReceipt);
            }
        }
        #endregion
    }
}
