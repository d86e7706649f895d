/*
 * Builds printable receipt data for one receipt. It reads the receipt header and its fee details
 * through the business-rule layer, turns the details into summary lines and splits those lines
 * into pages of four. Each page is stored as an XML row record. The detail loop fills an in-memory
 * lines table, merging consecutive rows of the same fee when merging is requested. The page loop
 * then reads that table, writing each amount as one tag per digit with AppendDigitTags and filling
 * unused line slots with empty tags from AppendEmptyLineTags. Report_Receipt_Base_DeleteMain is
 * called for the community and user before any page is inserted.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Dapper;
using DBComTables.Charges;
using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Tag prefixes written empty for each line slot, with the slot number appended. Slot 2
        /// yields zy2, w2, q2 and so on through f2.
        /// </summary>
        private static readonly string[] LineTagNames = new string[] { "zy", "w", "q", "b", "s", "y", "j", "f" };

        /// <summary>
        /// strReceiptType picks the header source: "1" reads the fees receipt and "3" the advance
        /// fees receipt. Any other value leaves the header fields at their empty defaults, but the
        /// details are still loaded with that type. strIsComb "1" turns on merging of detail rows.
        /// </summary>
        public void CreReceiptPrint_SWFP4h1329CDqy(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty id or "0" ends the call before any database call, so nothing is deleted or
            // inserted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string billsSign = "";
            string invoiceBill = "";
            string custId = "";
            string roomId = "";
            string chargeMode = "";
            string userName = "";
            string billsDate = "";
            string custName = "";
            decimal chargeTotal = 0m;
            decimal lateFeeTotal = 0m;
            decimal perSurplus = 0m;
            decimal surplusAmount = 0m;
            decimal offsetAmount = 0m;
            // Digit tags ordered from the rightmost digit: index 0 takes the last character of an
            // amount once its decimal point is removed. The xx set uses the same layout for the
            // receipt total.
            string[] digitTags = new string[] { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            string[] totalDigitTags = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };
            long receId = AppGlobal.StrToLong(strReceID);
            int commId = AppGlobal.StrToInt(LoginCommID);
            int isDelete = 0;

            // Stays null when strReceiptType is neither "1" nor "3". The null checks below then
            // skip both the header read and the dispose.
            DataTable receipt = null;
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts feesReceipt = new TbHSPRFeesReceipts();
                feesReceipt.ReceID = receId;
                receipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref feesReceipt);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts advanceReceipt = new TbHSPRAdvanceFeesReceipts();
                advanceReceipt.ReceID = receId;
                receipt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref advanceReceipt);
            }

            // Only the first row is read. With no row, every header value keeps its default, so
            // billsDate, custName and the surplus amounts stay empty or zero.
            if (receipt != null && receipt.Rows.Count > 0)
            {
                DataRow receiptRow = receipt.Rows[0];
                billsSign = receiptRow["BillsSign"].ToString();
                invoiceBill = receiptRow["InvoiceBill"].ToString();
                custId = receiptRow["CustID"].ToString();
                roomId = receiptRow["RoomID"].ToString();
                chargeMode = receiptRow["ChargeMode"].ToString();
                userName = receiptRow["UserName"].ToString();
                billsDate = receiptRow["BillsDate"].ToString();
                custName = receiptRow["CustName"].ToString();
                perSurplus = AppGlobal.StrToDec(receiptRow["PerSurplus"].ToString());
                surplusAmount = AppGlobal.StrToDec(receiptRow["SurplusAmount"].ToString());
                isDelete = AppGlobal.StrToInt(receiptRow["IsDelete"].ToString());
            }
            if (receipt != null) { receipt.Dispose(); }

            // Runs for the community and user before any line is built, so it is called even when
            // the receipt yields no lines and no page is inserted.
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(commId, LoginUserCode);

            // Receipt lines held in memory until all details are read: zy holds the summary text
            // and je the amount as a string.
            DataTable lines = new DataTable();
            lines.Columns.Add("zy", typeof(string));
            lines.Columns.Add("je", typeof(string));

            // The receipt type is passed as an int. The row order of the result decides which
            // pairs of rows are compared when merging.
            DataTable details = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commId, receId, AppGlobal.StrToInt(strReceiptType));
            // Running state of the group being merged. Every emit resets all of it, so the next
            // group starts empty.
            string mergedStart = "";
            string mergedEnd = "";
            decimal mergedLateFee = 0m;
            decimal mergedAmount = 0m;
            string mergedStartDegree = "";
            string mergedEndDegree = "";
            string mergedDosage = "";
            int detailCount = details.Rows.Count;
            int index = 0;
            string summary;

            foreach (DataRow detail in details.Rows)
            {
                long costId = AppGlobal.StrToLong(detail["CostID"].ToString());
                long detailCustId = AppGlobal.StrToLong(detail["CustID"].ToString());
                long detailRoomId = AppGlobal.StrToLong(detail["RoomID"].ToString());
                long incidentId = AppGlobal.StrToLong(detail["IncidentID"].ToString());
                long leaseContId = AppGlobal.StrToLong(detail["LeaseContID"].ToString());
                long contId = AppGlobal.StrToLong(detail["ContID"].ToString());
                decimal perStanAmount = AppGlobal.StrToDec(detail["PerStanAmount"].ToString());
                string stanMemo = detail["StanMemo"].ToString();
                string meterSign = detail["MeterSign"].ToString();
                long handId = AppGlobal.StrToLong(detail["HandID"].ToString());
                string costName = detail["CostName"].ToString();
                string stateDate = AppGlobal.StrDateToDate(detail["FeesStateDate"].ToString());
                string endDate = AppGlobal.StrDateToDate(detail["FeesEndDate"].ToString());
                decimal dueAmount = AppGlobal.StrToDec(detail["DueAmount"].ToString());
                decimal chargeAmount = AppGlobal.StrToDec(detail["ChargeAmount"].ToString());
                decimal lateFeeAmount = AppGlobal.StrToDec(detail["LateFeeAmount"].ToString());
                // Totals include every detail row, whichever path builds its line. They feed the
                // grand total on the last page.
                chargeTotal += chargeAmount;
                lateFeeTotal += lateFeeAmount;
                decimal lineAmount = chargeAmount + lateFeeAmount;
                // Meter values are read from the StanMemo text by key. They appear in a summary
                // only when MeterSign is non-empty.
                string startDegree = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                string endDegree = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                string dosage = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                string price = AppGlobal.GetStanMemoValue(stanMemo, "Price");

                if (strIsComb == "1")
                {
                    // The last row wraps to row 0 so a row can be read, but the last row always
                    // closes its group. A single-row list is handled separately, because there the
                    // row would read itself.
                    int nextIndex = index + 1;
                    if (nextIndex >= detailCount)
                    {
                        nextIndex = 0;
                    }

                    // With one detail row nothing is merged. The line shows the row's charge
                    // plus late fee, like the other paths.
                    if (detailCount == 1)
                    {
                        summary = costName;
                        if (meterSign != "")
                        {
                            summary += "起数:" + startDegree;
                            summary += ";止数:" + endDegree;
                            summary += ";用量:" + dosage;
                            summary += ";单价:" + price;
                        }
                        else if (stateDate != "" && endDate != "")
                        {
                            summary += AppGlobal.StrToDate(stateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(endDate).ToShortDateString();
                        }
                        // The late fee is appended only when its string form is not exactly "0".
                        if (lateFeeAmount.ToString() != "0")
                        {
                            summary += "滞纳金:" + lateFeeAmount.ToString();
                        }
                        AddReceiptLine(lines, summary, lineAmount.ToString());
                    }
                    else
                    {
                        DataRow next = details.Rows[nextIndex];
                        long nextCostId = AppGlobal.StrToLong(next["CostID"].ToString());
                        long nextCustId = AppGlobal.StrToLong(next["CustID"].ToString());
                        long nextRoomId = AppGlobal.StrToLong(next["RoomID"].ToString());
                        long nextHandId = AppGlobal.StrToLong(next["HandID"].ToString());
                        long nextIncidentId = AppGlobal.StrToLong(next["IncidentID"].ToString());
                        long nextLeaseContId = AppGlobal.StrToLong(next["LeaseContID"].ToString());
                        long nextContId = AppGlobal.StrToLong(next["ContID"].ToString());
                        decimal nextPerStanAmount = AppGlobal.StrToDec(next["PerStanAmount"].ToString());
                        string nextMeterSign = next["MeterSign"].ToString();
                        string nextStateDate = AppGlobal.StrDateToDate(next["FeesStateDate"].ToString());

                        // Two rows count as the same fee when every listed id, the meter sign and
                        // PerStanAmount all match. Requiring nextIndex != 0 means the last row,
                        // whose look-ahead wrapped to 0, never counts as the same fee and always
                        // reaches the emitting branch.
                        bool sameFee = nextIndex != 0 && nextCostId == costId && nextCustId == detailCustId && nextRoomId == detailRoomId
                            && nextHandId == handId && nextMeterSign == meterSign && incidentId == nextIncidentId
                            && leaseContId == nextLeaseContId && contId == nextContId && perStanAmount == nextPerStanAmount;

                        if (sameFee)
                        {
                            // Periods chain when the next row starts on the day after this row
                            // ends, or on the same day. Only then is the group kept open.
                            bool continuous = AppGlobal.StrToDate(endDate).AddDays(1d) == AppGlobal.StrToDate(nextStateDate)
                                || AppGlobal.StrToDate(endDate) == AppGlobal.StrToDate(nextStateDate);

                            // The group's start date and start reading come from its first row.
                            // The end date and end reading are overwritten by each later row.
                            if (mergedStart == "")
                            {
                                mergedStart = stateDate;
                            }
                            mergedEnd = endDate;
                            mergedLateFee += lateFeeAmount;
                            if (mergedStartDegree == "")
                            {
                                mergedStartDegree = startDegree;
                            }
                            mergedEndDegree = endDegree;
                            // Dosage accumulates across the group as decimal text, starting from
                            // an empty string.
                            mergedDosage = (AppGlobal.StrToDec(mergedDosage) + AppGlobal.StrToDec(dosage)).ToString();
                            // When both rows start on the same date, the amount gathered for
                            // earlier rows of the group is discarded before this row's amount is
                            // added.
                            if (AppGlobal.StrToDate(stateDate) == AppGlobal.StrToDate(nextStateDate))
                            {
                                mergedAmount = 0m;
                            }
                            mergedAmount += lineAmount;

                            // A gap before the next period closes the group. The line shows the
                            // merged date range or meter readings, together with the summed amount
                            // and late fee.
                            if (!continuous)
                            {
                                summary = costName;
                                if (meterSign != "")
                                {
                                    summary += "起数:" + mergedStartDegree;
                                    summary += ";止数:" + mergedEndDegree;
                                    summary += ";用量:" + mergedDosage;
                                    summary += ";单价:" + price;
                                }
                                else if (mergedStart != "" && mergedEnd != "")
                                {
                                    summary += "(" + AppGlobal.StrToDate(mergedStart).ToShortDateString() + "至" + AppGlobal.StrToDate(mergedEnd).ToShortDateString() + ")";
                                }
                                if (mergedLateFee.ToString() != "0")
                                {
                                    summary += "滞纳金:" + mergedLateFee.ToString();
                                }
                                AddReceiptLine(lines, summary, mergedAmount.ToString());

                                mergedStart = "";
                                mergedEnd = "";
                                mergedStartDegree = "";
                                mergedEndDegree = "";
                                mergedDosage = "";
                                mergedLateFee = 0m;
                                mergedAmount = 0m;
                            }
                        }
                        else
                        {
                            // Reached when the next row is a different fee, and always for the
                            // last row. The row joins the open group, and the group is emitted
                            // here. Example: rows of 100 and 50 whose periods chain, followed by a
                            // row of another cost. Row one stays open at 100; row two lands here
                            // and emits one line of 150 spanning from row one's start to row two's
                            // end.
                            if (mergedStart == "")
                            {
                                mergedStart = stateDate;
                            }
                            mergedEnd = endDate;
                            mergedLateFee += lateFeeAmount;
                            mergedAmount += lineAmount;
                            if (mergedStartDegree == "")
                            {
                                mergedStartDegree = startDegree;
                            }
                            mergedEndDegree = endDegree;
                            mergedDosage = (AppGlobal.StrToDec(mergedDosage) + AppGlobal.StrToDec(dosage)).ToString();

                            summary = costName;
                            if (meterSign != "")
                            {
                                summary += "起数:" + mergedStartDegree;
                                summary += ";止数:" + mergedEndDegree;
                                summary += ";用量:" + mergedDosage;
                                summary += ";单价:" + price;
                            }
                            else if (mergedStart != "" && mergedEnd != "")
                            {
                                summary += "(" + AppGlobal.StrToDate(mergedStart).ToShortDateString() + "至" + AppGlobal.StrToDate(mergedEnd).ToShortDateString() + ")";
                            }
                            if (mergedLateFee.ToString() != "0")
                            {
                                summary += "滞纳金:" + mergedLateFee.ToString();
                            }
                            AddReceiptLine(lines, summary, mergedAmount.ToString());

                            mergedStart = "";
                            mergedEnd = "";
                            mergedStartDegree = "";
                            mergedEndDegree = "";
                            mergedDosage = "";
                            mergedLateFee = 0m;
                            mergedAmount = 0m;
                        }
                    }
                }
                else
                {
                    // Without merging, each detail row becomes its own line with charge plus late
                    // fee as the amount.
                    summary = costName;
                    if (meterSign != "")
                    {
                        summary += "起数:" + startDegree;
                        summary += ";止数:" + endDegree;
                        summary += ";用量:" + dosage;
                        summary += ";单价:" + price;
                    }
                    else if (stateDate != "" && endDate != "")
                    {
                        summary += "(" + AppGlobal.StrToDate(stateDate).ToShortDateString() + "至" + AppGlobal.StrToDate(endDate).ToShortDateString() + ")";
                    }
                    if (lateFeeAmount.ToString() != "0")
                    {
                        summary += "滞纳金:" + lateFeeAmount.ToString();
                    }
                    AddReceiptLine(lines, summary, lineAmount.ToString());
                }
                // The position feeds the merge look-ahead of the next iteration.
                index++;
            }
            details.Dispose();

            // Four lines per page, rounded up: 9 lines give 3 pages, the last holding one line.
            // With no lines, the loop never runs and no record is inserted.
            int pageCount = lines.Rows.Count % 4 == 0 ? lines.Rows.Count / 4 : lines.Rows.Count / 4 + 1;

            for (int page = 0; page < pageCount; page++)
            {
                StringBuilder rowData = new StringBuilder("");
                StringBuilder commandData = new StringBuilder("");
                // Exclusive end of this page's slice, clipped on the last page to the number of
                // lines.
                int lastLine = (page + 1) * 4;
                if (lastLine > lines.Rows.Count)
                {
                    lastLine = lines.Rows.Count;
                }

                rowData.Append("<ROW>");
                // Year, month and day all come from the header's BillsDate.
                rowData.Append("<year>" + AppGlobal.StrToDate(billsDate).Year + "</year>");
                rowData.Append("<month>" + AppGlobal.StrToDate(billsDate).Month + "</month>");
                rowData.Append("<day>" + AppGlobal.StrToDate(billsDate).Day + "</day>");
                // The customer name and each summary are escaped with SecurityElement.Escape
                // before being placed in the XML.
                rowData.Append("<yqr>" + System.Security.SecurityElement.Escape(custName) + "</yqr>");

                int lineNo = 0;
                for (int i = page * 4; i < lastLine; i++)
                {
                    lineNo++;
                    // Every tag of the slot is first written empty, then the summary and digit
                    // tags follow. So the zy tag of a filled slot appears once empty and once with
                    // text.
                    AppendEmptyLineTags(rowData, lineNo);
                    string summaryTag = "zy" + lineNo.ToString();
                    rowData.Append("<" + summaryTag + ">" + System.Security.SecurityElement.Escape(lines.Rows[i]["zy"].ToString()) + "</" + summaryTag + ">");
                    AppendDigitTags(rowData, digitTags, lineNo.ToString(), lines.Rows[i]["je"].ToString());
                }
                // Slots after the last filled one, up to slot 5, get only empty tags.
                for (int emptyLine = lineNo + 1; emptyLine <= 5; emptyLine++)
                {
                    AppendEmptyLineTags(rowData, emptyLine);
                }

                // Offsets are summed from this receipt's non-deleted offset details. The sum is
                // reset and queried again for each page.
                string offsetFilter = " and ReceID = " + receId + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail offsetDetail = new TbHSPROffsetPreDetail();
                offsetDetail.SQLEx = offsetFilter;
                DataTable offsets = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref offsetDetail);
                offsetAmount = 0m;
                foreach (DataRow offset in offsets.Rows)
                {
                    offsetAmount += AppGlobal.StrToDec(offset["OffsetAmount"].ToString());
                }
                offsets.Dispose();

                // Grand total is charges plus late fees plus the header's PerSurplus; for example,
                // 200 + 10 + 5 gives 215.
                decimal totalAmount = chargeTotal + lateFeeTotal + perSurplus;
                // A non-empty result from LoadChargeMode replaces the ChargeMode read from the
                // header.
                string loadedChargeMode = LoadChargeMode(receId, LoginSQLConnStr);
                if (loadedChargeMode != "")
                {
                    chargeMode = loadedChargeMode;
                }

                // Only the last page carries the total, both as dxss text and split into the xx
                // digit tags. Earlier pages write those tags empty.
                if (page + 1 == pageCount)
                {
                    rowData.Append("<dxss>" + totalAmount.ToString() + "</dxss>");
                    AppendDigitTags(rowData, totalDigitTags, "", totalAmount.ToString());
                }
                else
                {
                    rowData.Append("<dxss></dxss>");
                    rowData.Append("<xxf></xxf>");
                    rowData.Append("<xxj></xxj>");
                    rowData.Append("<xxy></xxy>");
                    rowData.Append("<xxs></xxs>");
                    rowData.Append("<xxb></xxb>");
                    rowData.Append("<xxq></xxq>");
                    rowData.Append("<xxw></xxw>");
                    rowData.Append("<xxsw></xxsw>");
                }

                // The remark starts with a void marker when IsDelete is 1. It then lists the
                // offset amount, the carry-over, the carry-over balance and the payment mode.
                string remark = isDelete == 1 ? "(作废)" : "";
                remark += "本次冲抵金额:" + offsetAmount.ToString();
                remark += ";本次结转:" + perSurplus.ToString();
                remark += ";本次结转余额:" + surplusAmount.ToString();
                remark += ";收款方式:" + chargeMode;
                // For community 121005 the remark tag is written empty. Every other community gets
                // the full remark.
                if (commId != 121005)
                {
                    rowData.Append("<bz>" + remark + "</bz>");
                }
                else
                {
                    rowData.Append("<bz></bz>");
                }
                rowData.Append("<skr>" + userName + "</skr>");
                rowData.Append("<sjh>NO." + billsSign + "</sjh>");
                rowData.Append("<fph>NO." + invoiceBill + "</fph>");
                rowData.Append("</ROW>");

                // One report record is inserted per page. Every record carries the same header
                // ids, RepID 0 and PrintTimes 1, and CommandData holds the text of a builder that
                // is never appended to.
                TbReportReceipt report = new TbReportReceipt();
                report.CommID = commId;
                report.RepID = 0L;
                report.PrintDate = billsDate;
                report.CustID = AppGlobal.StrToLong(custId);
                report.RoomID = AppGlobal.StrToLong(roomId);
                report.PrintTimes = 1;
                report.UserCode = LoginUserCode;
                report.BillsSign = billsSign;
                report.Rowdata = rowData.ToString();
                report.CommandData = commandData.ToString();
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref report);
            }
        }

        /// <summary>
        /// Appends one summary and amount pair as a new row, then accepts changes so the table is
        /// left with no pending row states.
        /// </summary>
        private static void AddReceiptLine(DataTable lines, string summary, string amount)
        {
            DataRow line = lines.NewRow();
            line["zy"] = summary;
            line["je"] = amount;
            lines.Rows.Add(line);
            lines.AcceptChanges();
        }

        /// <summary>
        /// Writes each prefix in LineTagNames with the slot number as an empty element; for
        /// example, slot 3 gives &lt;zy3&gt;&lt;/zy3&gt; through &lt;f3&gt;&lt;/f3&gt;.
        /// </summary>
        private static void AppendEmptyLineTags(StringBuilder rowData, int lineNo)
        {
            foreach (string tagName in LineTagNames)
            {
                string tag = tagName + lineNo.ToString();
                rowData.Append("<" + tag + "></" + tag + ">");
            }
        }

        /// <summary>
        /// Drops the decimal point and writes one tag per character, counting from the right.
        /// "123.45" becomes 12345, so tags[0] gets 5, tags[1] gets 4 and tags[4] gets 1. Tags past
        /// the string's length are not written. The amount may have no more characters than tags
        /// has entries, or indexing runs past the array.
        /// </summary>
        private static void AppendDigitTags(StringBuilder rowData, string[] tags, string suffix, string amount)
        {
            char[] digits = amount.Replace(".", "").ToCharArray();
            for (int position = 0; position < digits.Length; position++)
            {
                string tag = tags[position] + suffix;
                rowData.Append("<" + tag + ">" + digits[digits.Length - 1 - position].ToString() + "</" + tag + ">");
            }
        }
    }
}
