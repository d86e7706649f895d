/*
 * Builds printable receipt records for one fee collection bill. It reads the bill header and its
 * fee detail rows through TWBusinRule filters, turns each detail row into one line of summary text
 * and amount, and splits those lines two per page. For each page it writes a ROW string holding
 * the bill number, the date, the payer, that page's lines with amounts spread digit by digit, the
 * grand total in two digit-by-digit forms and a memo of offset, carry-over and payment mode, plus
 * a fixed list of AddNotPrintCell commands. Each page is stored as its own TbReportReceipt, so a
 * bill with n lines gives ceil(n/2) inserted receipts and none when it has no lines. The class
 * also declares an invoice variant that takes the same parameters.
 */
using BusinessRule;
using DBComTables;
using DBComTables.Charges;
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 打印费用联票签名利息联票,多张纸打印
        /// </summary>
        /// <param name="ReceID">单据ID,ERP接口返回值</param>
        /// <param name="LoginSQLConnStr">物管数据库的连接参数对</param>
        /// <param name="LoginCommID">物管账套ID,可以传0</param>
        /// <param name="LoginUserCode">操作员编码,ERP传工号对接为好</param>
        /// <param name="CommName">当前物业账套</param>
        /// <param name="CorpName">当前物业公司名</param>
        /// <param name="UserName">工号姓名</param>
        public void CreFeesConSignPrintProsecutionBillALL(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Header values read from the first row of the bill lookup; they keep these empty
            // defaults when that lookup returns no row.
            string tagName = "";
            string receMemo = "";
            string billsSign = "";
            string custId = "";
            string roomId = "";
            string chargeMode = "";
            string userCode = "";
            string payeeName = "";
            string billsDate = "";
            string printTimesText = "";
            string custName = "";
            string roomSign = "";
            // Running sums over every detail row. With perSurplus added, they form the grand total
            // that is printed on every page.
            decimal totalChargeAmount = default(decimal);
            decimal totalLateFeeAmount = default(decimal);
            decimal perSurplus = default(decimal);
            decimal grandTotal = default(decimal);
            decimal surplusAmount = default(decimal);
            decimal remainingSurplus = default(decimal);
            decimal offsetAmount = default(decimal);
            decimal precAmount = default(decimal);
            decimal chargeAndLateFee = default(decimal);
            decimal remainingPrecAmount = default(decimal);
            // Tag prefixes for single amount digits, counted from the rightmost digit. Index 0
            // takes the last character of the amount text, index 1 the one before it, and so on.
            // The nine entries mean an amount may have at most nine characters once its decimal
            // point is removed.
            string[] digitTags = new string[]
            {
                "f",
                "j",
                "y",
                "s",
                "b",
                "q",
                "w",
                "sw",
                "bw"
            };
            string billsDateTime = "";
            long receId = ReceID;
            // The account ID arrives as text. Its parsed value goes into the detail filter and
            // into each stored receipt.
            int commId = AppGlobal.StrToInt(LoginCommID);
            long useRepId = 0L;
            int isDelete = 0;
            // Merge mode is fixed at "1", so every detail row goes through the consecutive-period
            // checks below.
            string mergeMode = "1";
            int lineCount = 0;
            string costName = "";
            string feesDueDate = "";
            string feesStateDate = "";
            string feesEndDate = "";
            long costId = 0L;
            // Identity of the current detail row. The next* fields hold the following row, which
            // the loop peeks at. The prev* fields hold the row handled just before. Comparing
            // cost, customer and room tells whether two rows belong to the same run of charges.
            long detailCustId = 0L;
            long detailRoomId = 0L;
            long handId = 0L;
            decimal chargeAmount = default(decimal);
            decimal lateFeeAmount = default(decimal);
            decimal lineAmount = default(decimal);
            string dueMonth = "";
            string stanMemo = "";
            string meterSign = "";
            string memoText = "";
            string nextStateDate = "";
            string nextEndDate = "";
            long nextCostId = 0L;
            long nextCustId = 0L;
            long nextRoomId = 0L;
            string prevEndDate = "";
            long prevCostId = 0L;
            long prevCustId = 0L;
            long prevRoomId = 0L;
            // Accumulators for the current run. They are cleared after each line is appended to
            // lineTable, so the next row starts from empty values.
            string mergeStateDate = "";
            string mergeEndDate = "";
            decimal mergeLateFee = default(decimal);
            decimal mergeAmount = default(decimal);
            int printTimes = 0;
            // addLine is never reassigned, so every detail row appends exactly one line.
            bool addLine = true;
            // The header lookup is keyed by ReceID alone. The object is passed by ref to the
            // filter, and its other fields keep their constructed values.
            TbHSPRFeesConSign feesConSign = new TbHSPRFeesConSign();
            feesConSign.ReceID = receId;
            DataTable signTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref feesConSign);
            // Only the first returned header row is read. Any further rows are ignored.
            if (signTable.Rows.Count > 0)
            {
                DataRow signRow = signTable.Rows[0];
                receMemo = signRow["ReceMemo"].ToString();
                billsSign = signRow["BillsSign"].ToString();
                custId = signRow["CustID"].ToString();
                roomId = signRow["RoomID"].ToString();
                chargeMode = signRow["ChargeMode"].ToString();
                userCode = signRow["UserCode"].ToString();
                payeeName = signRow["UserName"].ToString();
                // BillsDate is kept as a date string. It is parsed again later to print year,
                // month and day, and it is stored as the receipt's PrintDate.
                billsDate = AppGlobal.StrDateToDate(signRow["BillsDate"].ToString());
                printTimesText = signRow["PrintTimes"].ToString();
                custName = signRow["CustName"].ToString();
                roomSign = signRow["RoomSign"].ToString();
                // PerSurplus becomes part of the grand total, while SurplusAmount appears only in
                // the memo text.
                perSurplus = AppGlobal.StrToDec(signRow["PerSurplus"].ToString());
                surplusAmount = AppGlobal.StrToDec(signRow["SurplusAmount"].ToString());
                useRepId = AppGlobal.StrToLong(signRow["UseRepID"].ToString());
                precAmount = AppGlobal.StrToDec(signRow["PrecAmount"].ToString());
                isDelete = AppGlobal.StrToInt(signRow["IsDelete"].ToString());
                billsDateTime = AppGlobal.StrToDate(signRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                printTimes = AppGlobal.StrToInt(signRow["PrintTimes"].ToString());
            }
            // An empty operator code on the bill falls back to the caller's code.
            if (userCode == "")
            {
                userCode = LoginUserCode;
            }
            // The header table is released once its fields have been copied out.
            signTable.Dispose();
            // One row per printed line: zy holds the summary text and je the amount as text. The
            // page loop reads both back by row position.
            DataTable lineTable = new DataTable();
            lineTable.Columns.Add("zy", Type.GetType("System.String"));
            lineTable.Columns.Add("je", Type.GetType("System.String"));
            // Filter text handed to the rule layer through SQLEx. Both values come from numbers,
            // so only digits are inserted.
            string detailFilter = " and CommID = " + commId.ToString() + " and ReceID = " + receId.ToString() + "   ";
            TbHSPRFeesConSignDetail feesConSignDetail = new TbHSPRFeesConSignDetail();
            feesConSignDetail.SQLEx = detailFilter;
            DataTable detailTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSignDetail_Base_Filter(ref feesConSignDetail);
            // detailCount and detailIndex let the loop look at the following row by position,
            // which foreach alone cannot do.
            int detailCount = detailTable.Rows.Count;
            int detailIndex = 0;
            foreach (DataRow detailRow in detailTable.Rows)
            {
                // Cost, customer and room IDs are parsed to long so the run comparisons below are
                // numeric.
                costId = AppGlobal.StrToLong(detailRow["CostID"].ToString());
                detailCustId = AppGlobal.StrToLong(detailRow["CustID"].ToString());
                detailRoomId = AppGlobal.StrToLong(detailRow["RoomID"].ToString());
                stanMemo = detailRow["StanMemo"].ToString();
                meterSign = detailRow["MeterSign"].ToString();
                handId = AppGlobal.StrToLong(detailRow["HandID"].ToString());
                memoText = detailRow["FeesMemo"].ToString();
                costName = detailRow["CostName"].ToString();
                feesDueDate = detailRow["FeesDueDate"].ToString();
                // Period dates stay as strings and are parsed back with StrToDate each time they
                // are compared or printed.
                feesStateDate = AppGlobal.StrDateToDate(detailRow["FeesStateDate"].ToString());
                feesEndDate = AppGlobal.StrDateToDate(detailRow["FeesEndDate"].ToString());
                if (feesDueDate != "")
                {
                    dueMonth = AppGlobal.StrToDate(feesDueDate).ToString("yyyy年MM月");
                }
                chargeAmount = AppGlobal.StrToDec(detailRow["ChargeAmount"].ToString());
                lateFeeAmount = AppGlobal.StrToDec(detailRow["LateFeeAmount"].ToString());
                // Totals take each row before any merge decision, so they cover every detail row
                // however the lines are grouped.
                totalChargeAmount += chargeAmount;
                totalLateFeeAmount += lateFeeAmount;
                // A line's amount is the charge plus its late fee; for example, 100.00 and 2.50
                // give 102.50.
                lineAmount = chargeAmount + lateFeeAmount;
                if (mergeMode == "1")
                {
                    // 起止日期到一天的算为相同合约期 相同费用编码合并显示
                    if (detailIndex < detailCount - 1)
                    {
                        // Not the last row, so peek at the next row to see whether it continues
                        // this charge.
                        DataRow nextRow = detailTable.Rows[detailIndex + 1];
                        nextCostId = AppGlobal.StrToLong(nextRow["CostID"].ToString());
                        nextCustId = AppGlobal.StrToLong(nextRow["CustID"].ToString());
                        nextRoomId = AppGlobal.StrToLong(nextRow["RoomID"].ToString());
                        nextStateDate = AppGlobal.StrDateToDate(nextRow["FeesStateDate"].ToString());
                        nextEndDate = AppGlobal.StrDateToDate(nextRow["FeesEndDate"].ToString());
                        // The next row continues this charge only when its cost, customer and room
                        // all match this row's.
                        if (nextCostId == costId && nextCustId == detailCustId && nextRoomId == detailRoomId)
                        {
                            // Periods join when the next start equals this end plus one day, as
                            // when one period ends on a month's last day and the next begins on
                            // the following day.
                            if (AppGlobal.StrToDate(feesEndDate).AddDays(1.0) == AppGlobal.StrToDate(nextStateDate))
                            {
                                // The run's start comes only from its first row; later rows move
                                // only the end date.
                                if (mergeStateDate == "")
                                {
                                    mergeStateDate = feesStateDate;
                                }
                                mergeEndDate = feesEndDate;
                                mergeLateFee += lateFeeAmount;
                                mergeAmount += lineAmount;
                            }
                            else
                            {
                                // Same charge but not contiguous. The row still opens or extends
                                // the run: each accumulator is set from this row when it is zero
                                // and added to otherwise.
                                if (mergeStateDate == "")
                                {
                                    mergeStateDate = feesStateDate;
                                }
                                mergeEndDate = feesEndDate;
                                if (mergeLateFee != 0m)
                                {
                                    mergeLateFee += lateFeeAmount;
                                }
                                else
                                {
                                    mergeLateFee = lateFeeAmount;
                                }
                                if (mergeAmount != 0m)
                                {
                                    mergeAmount += lineAmount;
                                }
                                else
                                {
                                    mergeAmount = lineAmount;
                                }
                            }
                        }
                        else
                        {
                            // A different cost, customer or room means this row starts a fresh run
                            // on its own values.
                            mergeStateDate = feesStateDate;
                            mergeEndDate = feesEndDate;
                            mergeLateFee = lateFeeAmount;
                            mergeAmount = lineAmount;
                        }
                        // Remember this row so the last row, which has no next row, can be
                        // compared against it.
                        prevCostId = costId;
                        prevCustId = detailCustId;
                        prevRoomId = detailRoomId;
                        prevEndDate = feesEndDate;
                        // Clear the peeked values so they cannot carry into the next iteration's
                        // comparisons.
                        nextCostId = 0L;
                        nextCustId = 0L;
                        nextRoomId = 0L;
                        nextStateDate = "";
                        nextEndDate = "";
                    }
                    else if (prevCostId == costId && prevCustId == detailCustId && prevRoomId == detailRoomId)
                    {
                        // The last row matches the previous row's charge. It joins the run when
                        // its start is the previous end plus one day.
                        if (AppGlobal.StrToDate(prevEndDate).AddDays(1.0) == AppGlobal.StrToDate(feesStateDate))
                        {
                            if (mergeStateDate == "")
                            {
                                mergeStateDate = feesStateDate;
                            }
                            mergeEndDate = feesEndDate;
                            if (mergeLateFee != 0m)
                            {
                                mergeLateFee += lateFeeAmount;
                            }
                            else
                            {
                                mergeLateFee = lateFeeAmount;
                            }
                            if (mergeAmount != 0m)
                            {
                                mergeAmount += lineAmount;
                            }
                            else
                            {
                                mergeAmount = lineAmount;
                            }
                        }
                        else
                        {
                            // The last row is not contiguous with the previous one, so it starts
                            // its own run.
                            mergeStateDate = feesStateDate;
                            mergeEndDate = feesEndDate;
                            mergeLateFee = lateFeeAmount;
                            mergeAmount = lineAmount;
                        }
                    }
                    else
                    {
                        // The last row's cost, customer or room differ from the row before, so it
                        // stands alone.
                        mergeStateDate = feesStateDate;
                        mergeEndDate = feesEndDate;
                        mergeLateFee = lateFeeAmount;
                        mergeAmount = lineAmount;
                    }
                }
                else
                {
                    mergeStateDate = feesStateDate;
                    mergeEndDate = feesEndDate;
                    mergeLateFee = lateFeeAmount;
                    mergeAmount = lineAmount;
                }
                // Runs for every detail row. It turns the row into a summary and an amount, then
                // clears the accumulators so the following row begins a new run.
                if (addLine)
                {
                    DataRow lineRow = lineTable.NewRow();
                    string summary = "";
                    summary = costName;
                    // Metered charges show their readings, taken from StanMemo by key. Other
                    // charges show the period as year/month-year/month, with months not
                    // zero-padded.
                    if (meterSign != "")
                    {
                        summary = summary + "起数:" + AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                        summary = summary + ";止数:" + AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                        summary = summary + ";用量:" + AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                        summary = summary + ";单价:" + AppGlobal.GetStanMemoValue(stanMemo, "Price");
                    }
                    else
                    {
                        summary = summary + "时间:" + AppGlobal.StrToDate(feesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(feesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(feesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(feesEndDate).Month.ToString();
                    }
                    // The late fee suffix is added unless the accumulated late fee prints exactly
                    // as "0".
                    if (mergeLateFee.ToString() != "0")
                    {
                        summary = summary + "滞纳金:" + mergeLateFee.ToString();
                    }
                    lineRow["zy"] = summary;
                    // je keeps the decimal's own text form. The page loop later strips its point
                    // and prints it digit by digit.
                    lineRow["je"] = mergeAmount.ToString();
                    lineTable.Rows.Add(lineRow);
                    lineTable.AcceptChanges();
                    lineCount++;
                    mergeStateDate = "";
                    mergeEndDate = "";
                    mergeLateFee = 0m;
                    mergeAmount = 0m;
                }
                detailIndex++;
            }
            // All lines are built at this point, so the detail rows are no longer needed.
            detailTable.Dispose();
            int pageCount = 0;
            // Two lines per page, rounded up. For example, 5 lines give 2 + 1 = 3 pages, with one
            // line on the last page. With no lines the page loop never runs and nothing is
            // inserted.
            if (lineTable.Rows.Count % 2 == 0)
            {
                pageCount = lineTable.Rows.Count / 2;
            }
            else
            {
                pageCount = lineTable.Rows.Count / 2 + 1;
            }
            for (int page = 0; page < pageCount; page++)
            {
                // Each page builds its own ROW text and command text, which are stored as one
                // receipt at the end of the iteration.
                StringBuilder rowData = new StringBuilder("");
                StringBuilder commandData = new StringBuilder("");
                // lineEnd is the exclusive end of this page's line range. It is clamped to the
                // line count for a short last page, so 5 lines give page 2 the range 4 to 5.
                int lineEnd = (page + 1) * 2;
                if (lineEnd > lineTable.Rows.Count)
                {
                    lineEnd = lineTable.Rows.Count;
                }
                rowData.Append("<ROW>");
                // Bill number, date parts and payer repeat on every page. Customer and room names
                // pass through SecurityElement.Escape before going into yqr.
                rowData.Append("<pjh>" + billsSign + "</pjh>");
                rowData.Append("<year>" + AppGlobal.StrToDate(billsDate).Year.ToString() + "</year>");
                rowData.Append("<month>" + AppGlobal.StrToDate(billsDate).Month.ToString() + "</month>");
                rowData.Append("<day>" + AppGlobal.StrToDate(billsDate).Day.ToString() + "</day>");
                rowData.Append("<yqr>" + System.Security.SecurityElement.Escape(custName) + "(" + System.Security.SecurityElement.Escape(roomSign) + ")</yqr>");
                // slot numbers this page's lines as 1 and 2 and becomes the suffix of every tag
                // for that line.
                int slot = 0;
                for (int lineIndex = page * 2; lineIndex < lineEnd; lineIndex++)
                {
                    slot++;
                    tagName = "zy" + slot.ToString();
                    rowData.Append("<" + tagName + ">" + System.Security.SecurityElement.Escape(lineTable.Rows[lineIndex]["zy"].ToString()) + "</" + tagName + ">");
                    // The amount text loses its decimal point and is written from its last
                    // character backward. For example, "102.50" becomes "10250", giving f=0, j=5,
                    // y=2, s=0, b=1 for that slot. Digit tags above the amount's length are not
                    // written for a filled slot.
                    char[] amountDigits = lineTable.Rows[lineIndex]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int digitIndex = amountDigits.Length - 1; digitIndex >= 0; digitIndex--)
                    {
                        tagName = digitTags[amountDigits.Length - 1 - digitIndex] + slot.ToString();
                        rowData.Append("<" + tagName + ">" + amountDigits[digitIndex].ToString() + "</" + tagName + ">");
                    }
                }
                // When the page holds one line, slot 2 still gets an empty summary and all nine
                // empty digit tags. A full page skips this loop.
                for (int emptySlot = slot + 1; emptySlot <= 2; emptySlot++)
                {
                    tagName = "zy" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "bw" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "sw" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "w" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "q" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "b" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "s" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "y" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "j" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "f" + emptySlot.ToString();
                    rowData.Append("<" + tagName + "></" + tagName + ">");
                }
                // The offset total is queried inside the page loop, so it is read again for every
                // page. It sums OffsetAmount over this bill's rows with IsDelete = 0 and starts
                // from zero each time.
                string offsetFilter = " and ReceID = " + receId.ToString() + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail offsetPreDetail = new TbHSPROffsetPreDetail();
                offsetPreDetail.SQLEx = offsetFilter;
                DataTable offsetTable = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref offsetPreDetail);
                offsetAmount = 0m;
                if (offsetTable.Rows.Count > 0)
                {
                    for (int offsetIndex = 0; offsetIndex < offsetTable.Rows.Count; offsetIndex++)
                    {
                        offsetAmount += AppGlobal.StrToDec(offsetTable.Rows[offsetIndex]["OffsetAmount"].ToString());
                    }
                }
                offsetTable.Dispose();
                // Grand total for the whole bill, not for this page: all charges and late fees
                // plus PerSurplus. For example, 300 + 5 + 20 gives 325.
                grandTotal = totalChargeAmount + totalLateFeeAmount + perSurplus;
                chargeAndLateFee = totalChargeAmount + totalLateFeeAmount;
                remainingPrecAmount = precAmount - offsetAmount;
                remainingSurplus = surplusAmount - perSurplus;
                // A non-empty result from LoadChargeMode replaces the mode read from the header;
                // an empty result keeps the header's mode.
                string loadedChargeMode = LoadChargeMode(receId, LoginSQLConnStr);
                if (loadedChargeMode != "")
                {
                    chargeMode = loadedChargeMode;
                }
                memoText = "";
                // Both forms of the grand total are indexed by the same positions. lowerDigits is
                // the total's text without its point and must be at least as long as upperDigits,
                // which comes from GetNumCHN.
                string upperDigits = AppGlobal.GetNumCHN(grandTotal.ToString());
                string lowerDigits = grandTotal.ToString().Replace(".", "");
                // The length of upperDigits decides how many positions are filled. Its last
                // character goes to the f tags, the one before to j, and so on up to bw for the
                // ninth. Positions above the length get empty tags, and a length above nine writes
                // none of these tags.
                if (upperDigits.Length == 9)
                {
                    rowData.Append("<dxf>" + upperDigits[8].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[7].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[6].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[5].ToString() + "</dxs>");
                    rowData.Append("<dxb>" + upperDigits[4].ToString() + "</dxb>");
                    rowData.Append("<dxq>" + upperDigits[3].ToString() + "</dxq>");
                    rowData.Append("<dxw>" + upperDigits[2].ToString() + "</dxw>");
                    rowData.Append("<dxsw>" + upperDigits[1].ToString() + "</dxsw>");
                    rowData.Append("<dxbw>" + upperDigits[0].ToString() + "</dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[8].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[7].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[6].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[5].ToString() + "</xxs>");
                    rowData.Append("<xxb>" + lowerDigits[4].ToString() + "</xxb>");
                    rowData.Append("<xxq>" + lowerDigits[3].ToString() + "</xxq>");
                    rowData.Append("<xxw>" + lowerDigits[2].ToString() + "</xxw>");
                    rowData.Append("<xxsw>" + lowerDigits[1].ToString() + "</xxsw>");
                    rowData.Append("<xxbw>" + lowerDigits[0].ToString() + "</xxbw>");
                }
                // Eight positions, so only the bw pair stays empty. The same pattern repeats with
                // one more empty pair for each shorter length.
                if (upperDigits.Length == 8)
                {
                    rowData.Append("<dxf>" + upperDigits[7].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[6].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[5].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[4].ToString() + "</dxs>");
                    rowData.Append("<dxb>" + upperDigits[3].ToString() + "</dxb>");
                    rowData.Append("<dxq>" + upperDigits[2].ToString() + "</dxq>");
                    rowData.Append("<dxw>" + upperDigits[1].ToString() + "</dxw>");
                    rowData.Append("<dxsw>" + upperDigits[0].ToString() + "</dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[7].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[6].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[5].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[4].ToString() + "</xxs>");
                    rowData.Append("<xxb>" + lowerDigits[3].ToString() + "</xxb>");
                    rowData.Append("<xxq>" + lowerDigits[2].ToString() + "</xxq>");
                    rowData.Append("<xxw>" + lowerDigits[1].ToString() + "</xxw>");
                    rowData.Append("<xxsw>" + lowerDigits[0].ToString() + "</xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Seven positions: the sw and bw pairs stay empty.
                if (upperDigits.Length == 7)
                {
                    rowData.Append("<dxf>" + upperDigits[6].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[5].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[4].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[3].ToString() + "</dxs>");
                    rowData.Append("<dxb>" + upperDigits[2].ToString() + "</dxb>");
                    rowData.Append("<dxq>" + upperDigits[1].ToString() + "</dxq>");
                    rowData.Append("<dxw>" + upperDigits[0].ToString() + "</dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[6].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[5].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[4].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[3].ToString() + "</xxs>");
                    rowData.Append("<xxb>" + lowerDigits[2].ToString() + "</xxb>");
                    rowData.Append("<xxq>" + lowerDigits[1].ToString() + "</xxq>");
                    rowData.Append("<xxw>" + lowerDigits[0].ToString() + "</xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Six positions: the w, sw and bw pairs stay empty.
                if (upperDigits.Length == 6)
                {
                    rowData.Append("<dxf>" + upperDigits[5].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[4].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[3].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[2].ToString() + "</dxs>");
                    rowData.Append("<dxb>" + upperDigits[1].ToString() + "</dxb>");
                    rowData.Append("<dxq>" + upperDigits[0].ToString() + "</dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[5].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[4].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[3].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[2].ToString() + "</xxs>");
                    rowData.Append("<xxb>" + lowerDigits[1].ToString() + "</xxb>");
                    rowData.Append("<xxq>" + lowerDigits[0].ToString() + "</xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Five positions: everything above b stays empty.
                if (upperDigits.Length == 5)
                {
                    rowData.Append("<dxf>" + upperDigits[4].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[3].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[2].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[1].ToString() + "</dxs>");
                    rowData.Append("<dxb>" + upperDigits[0].ToString() + "</dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[4].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[3].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[2].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[1].ToString() + "</xxs>");
                    rowData.Append("<xxb>" + lowerDigits[0].ToString() + "</xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Four positions: everything above s stays empty.
                if (upperDigits.Length == 4)
                {
                    rowData.Append("<dxf>" + upperDigits[3].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[2].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[1].ToString() + "</dxy>");
                    rowData.Append("<dxs>" + upperDigits[0].ToString() + "</dxs>");
                    rowData.Append("<dxb></dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[3].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[2].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[1].ToString() + "</xxy>");
                    rowData.Append("<xxs>" + lowerDigits[0].ToString() + "</xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Three positions: everything above y stays empty.
                if (upperDigits.Length == 3)
                {
                    rowData.Append("<dxf>" + upperDigits[2].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[1].ToString() + "</dxj>");
                    rowData.Append("<dxy>" + upperDigits[0].ToString() + "</dxy>");
                    rowData.Append("<dxs></dxs>");
                    rowData.Append("<dxb></dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[2].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[1].ToString() + "</xxj>");
                    rowData.Append("<xxy>" + lowerDigits[0].ToString() + "</xxy>");
                    rowData.Append("<xxs></xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // Two positions: only f and j are filled.
                if (upperDigits.Length == 2)
                {
                    rowData.Append("<dxf>" + upperDigits[1].ToString() + "</dxf>");
                    rowData.Append("<dxj>" + upperDigits[0].ToString() + "</dxj>");
                    rowData.Append("<dxy></dxy>");
                    rowData.Append("<dxs></dxs>");
                    rowData.Append("<dxb></dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[1].ToString() + "</xxf>");
                    rowData.Append("<xxj>" + lowerDigits[0].ToString() + "</xxj>");
                    rowData.Append("<xxy></xxy>");
                    rowData.Append("<xxs></xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // One position: only f is filled, from the single character of each form.
                if (upperDigits.Length == 1)
                {
                    rowData.Append("<dxf>" + upperDigits[0].ToString() + "</dxf>");
                    rowData.Append("<dxj></dxj>");
                    rowData.Append("<dxy></dxy>");
                    rowData.Append("<dxs></dxs>");
                    rowData.Append("<dxb></dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf>" + lowerDigits[0].ToString() + "</xxf>");
                    rowData.Append("<xxj></xxj>");
                    rowData.Append("<xxy></xxy>");
                    rowData.Append("<xxs></xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // An empty upperDigits writes every dx and xx tag empty, keeping the tag set
                // complete for the template.
                if (upperDigits.Length == 0)
                {
                    rowData.Append("<dxf></dxf>");
                    rowData.Append("<dxj></dxj>");
                    rowData.Append("<dxy></dxy>");
                    rowData.Append("<dxs></dxs>");
                    rowData.Append("<dxb></dxb>");
                    rowData.Append("<dxq></dxq>");
                    rowData.Append("<dxw></dxw>");
                    rowData.Append("<dxsw></dxsw>");
                    rowData.Append("<dxbw></dxbw>");
                    rowData.Append("<xxf></xxf>");
                    rowData.Append("<xxj></xxj>");
                    rowData.Append("<xxy></xxy>");
                    rowData.Append("<xxs></xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                    rowData.Append("<xxbw></xxbw>");
                }
                // The memo is rebuilt on every page from the offset sum, PerSurplus, SurplusAmount
                // and the payment mode. A header with IsDelete = 1 adds a void mark at the end.
                memoText = "本次冲抵金额:" + offsetAmount.ToString();
                memoText = memoText + ";本次结转:" + perSurplus.ToString();
                memoText = memoText + ";本次结转余额:" + surplusAmount.ToString();
                memoText = memoText + ";收款方式:" + chargeMode;
                if (isDelete == 1)
                {
                    memoText += "(作废)";
                }
                rowData.Append("<sm>" + memoText + "</sm>");
                // The payee shown is the header's UserName, which stays empty if no header row was
                // found.
                rowData.Append("<skr>" + payeeName + "</skr>");
                rowData.Append("</ROW>");
                // Fixed AddNotPrintCell commands. Each keeps the literal $RowNum$ placeholder in a
                // row expression that steps by 13 per record, followed by a column number. The
                // same list is stored with every page.
                commandData.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),5</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),7</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),9</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),22</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),22</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),23</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),24</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),25</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),26</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),27</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),28</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),29</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),30</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 7+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 9+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),5</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),7</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),9</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),11</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),13</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),15</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),17</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),19</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),3</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),2</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),11</COMMAND>");
                commandData.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),21</COMMAND>");
                // One receipt per page, with RepID 0 and PrintTimes 1. It is stamped with the
                // caller's LoginUserCode rather than the bill's operator code, and its PrintDate
                // is the bill date string.
                TbReportReceipt receipt = new TbReportReceipt();
                receipt.CommID = commId;
                receipt.RepID = 0L;
                receipt.PrintDate = billsDate;
                receipt.CustID = AppGlobal.StrToLong(custId);
                receipt.RoomID = AppGlobal.StrToLong(roomId);
                receipt.PrintTimes = 1;
                receipt.UserCode = LoginUserCode;
                receipt.BillsSign = billsSign;
                receipt.IsEmpty = -2;
                receipt.Rowdata = rowData.ToString();
                receipt.CommandData = commandData.ToString();
                // The receipt is passed by ref to the insert, once for each page.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref receipt);
            }
        }

        public void CreFeesConSigntPrintInvoiceALL(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {

        }
    }
}
