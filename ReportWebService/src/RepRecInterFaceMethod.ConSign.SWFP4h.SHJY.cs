/*
 * Turns one consign fee receipt (ReceID) into printable receipt records. It reads the receipt's
 * header row and its detail fee rows, then turns the details into summary lines with amounts. It
 * splits those lines into pages and inserts one TbReportReceipt row per page, holding XML-style
 * row data and a command list. CreFeesConSignReceiptPrint_SWFP4h merges adjacent matching detail
 * rows itself and writes the XML by hand: four lines per page, with each amount spread over
 * per-digit cells. CreFeesConSignReceiptPrint_SHJY hands merging to CombRows and page layout to
 * GetPageRow, with six lines per page and $...$ placeholder templates. Both let LoadChargeMode
 * override the stored payment mode, and neither returns anything; the inserted rows are the only
 * output.
 */
namespace ReportWebService
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using DBComTables;
    using Charges = DBComTables.Charges;

    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Reads the header and details for ReceID, merges runs of matching detail rows into lines,
        /// and inserts one receipt record for each page of up to four lines. When the detail query
        /// yields no lines, pageCount is 0 and nothing is inserted.
        /// </summary>
        public void CreFeesConSignReceiptPrint_SWFP4h(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Header values taken from the first consign row; they keep these empty defaults when
            // the filter returns no row.
            string pjh = "";
            string custIDText = "";
            string roomIDText = "";
            string skfs = "";
            string skr = "";
            string sksj = "";
            string custName = "";
            string roomSign = "";
            // Running totals over every detail row, merged or not; paidTotal is later chargeTotal
            // plus lateFeeTotal plus perSurplus.
            decimal chargeTotal = 0M;
            decimal lateFeeTotal = 0M;
            decimal perSurplus = 0M;
            decimal paidTotal = 0M;
            decimal offsetTotal = 0M;
            // Digit cell tags for one line amount, from the rightmost digit leftwards; the slot
            // number is appended to each, so the first line uses f1, j1, y1 and so on.
            string[] digitTags = new string[] { "f", "j", "y", "s", "b", "q", "w" };
            // Same rightmost-first scheme for the receipt total, with an eighth cell, xxsw, after
            // xxw.
            string[] totalDigitTags = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };
            string command = "";
            // Set to "1" here, so each detail row goes through the look-ahead merging branch
            // rather than becoming a line on its own.
            string mergeMode = "1";
            long receID = ReceID;
            int commID = AppGlobal.StrToInt(LoginCommID);
            int isDelete = 0;
            string costName = "";
            string feesStateDate = "";
            string feesEndDate = "";
            // Key fields of the current detail row, compared field by field with the next row's
            // copies to decide whether the two belong to one run.
            long costID = 0L;
            long custID = 0L;
            long roomID = 0L;
            long handID = 0L;
            long incidentID = 0L;
            long leaseContID = 0L;
            long contID = 0L;
            string meterSign = "";
            decimal perStanAmount = 0M;
            decimal dueAmount = 0M;
            decimal chargeAmount = 0M;
            decimal lateFeeAmount = 0M;
            decimal rowAmount = 0M;
            string stanMemo = "";
            string memo = "";
            string startDegree = "";
            string endDegree = "";
            string dosage = "";
            string price = "";
            // The next row's key fields, refreshed on every iteration that reads a following row.
            long nextCostID = 0L;
            long nextCustID = 0L;
            long nextRoomID = 0L;
            long nextHandID = 0L;
            long nextIncidentID = 0L;
            long nextLeaseContID = 0L;
            long nextContID = 0L;
            string nextMeterSign = "";
            decimal nextPerStanAmount = 0M;
            string nextStateDate = "";
            // Degree and dosage state of the run being merged: the first row's start degree, the
            // latest end degree and the summed dosage.
            string mergeStartDegree = "";
            string mergeEndDegree = "";
            string mergeDosage = "";
            Charges.TbHSPRFeesConSign conSign = new Charges.TbHSPRFeesConSign();
            conSign.ReceID = receID;
            // Only the first returned row is read; any further rows are ignored.
            DataTable signTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref conSign);
            if (signTable.Rows.Count > 0)
            {
                DataRow row = signTable.Rows[0];
                pjh = row["BillsSign"].ToString();
                custIDText = row["CustID"].ToString();
                roomIDText = row["RoomID"].ToString();
                skfs = row["ChargeMode"].ToString();
                skr = row["UserName"].ToString();
                sksj = row["BillsDate"].ToString();
                custName = row["CustName"].ToString();
                roomSign = row["RoomSign"].ToString();
                perSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                // An isDelete of 1 later adds a marker to the memo text on every page.
                isDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
            }
            signTable.Dispose();
            // One row per printed line: zy holds the summary text and je holds the amount as text.
            DataTable lineTable = new DataTable();
            lineTable.Columns.Add("zy", typeof(string));
            lineTable.Columns.Add("je", typeof(string));
            // Rows are processed in the order the filter returns them; each row is compared only
            // with the row right after it, so rows meant to merge must be adjacent.
            DataTable detailTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commID, receID, 4);
            // State of the run being built, kept across iterations and cleared whenever a line is
            // emitted.
            string mergeStateDate = "";
            string mergeEndDate = "";
            decimal mergeLateFee = 0M;
            decimal mergeAmount = 0M;
            int rowCount = detailTable.Rows.Count;
            int rowIndex = 0;
            string summary = "";
            foreach (DataRow detailRow in detailTable.Rows)
            {
                costID = AppGlobal.StrToLong(detailRow["CostID"].ToString());
                custID = AppGlobal.StrToLong(detailRow["CustID"].ToString());
                roomID = AppGlobal.StrToLong(detailRow["RoomID"].ToString());
                incidentID = AppGlobal.StrToLong(detailRow["IncidentID"].ToString());
                leaseContID = AppGlobal.StrToLong(detailRow["LeaseContID"].ToString());
                contID = AppGlobal.StrToLong(detailRow["ContID"].ToString());
                perStanAmount = AppGlobal.StrToDec(detailRow["PerStanAmount"].ToString());
                stanMemo = detailRow["StanMemo"].ToString();
                meterSign = detailRow["MeterSign"].ToString();
                handID = AppGlobal.StrToLong(detailRow["HandID"].ToString());
                costName = detailRow["CostName"].ToString();
                feesStateDate = AppGlobal.StrDateToDate(detailRow["FeesStateDate"].ToString());
                feesEndDate = AppGlobal.StrDateToDate(detailRow["FeesEndDate"].ToString());
                // This overwrites the header's RoomSign, so yqr later shows the room of the last
                // detail row whenever details exist.
                roomSign = detailRow["RoomSign"].ToString();
                dueAmount = AppGlobal.StrToDec(detailRow["DueAmount"].ToString());
                chargeAmount = AppGlobal.StrToDec(detailRow["ChargeAmount"].ToString());
                lateFeeAmount = AppGlobal.StrToDec(detailRow["LateFeeAmount"].ToString());
                // Totals take every row's charge and late fee, even rows whose amount is later
                // dropped by the same-start-date reset below.
                chargeTotal += chargeAmount;
                lateFeeTotal += lateFeeAmount;
                // A line's amount is the charge plus the late fee; the due amount read above is
                // not part of it.
                rowAmount = chargeAmount + lateFeeAmount;
                // Meter readings and price come out of the StanMemo text by key and stay strings;
                // only the dosage is parsed when it is summed.
                startDegree = AppGlobal.GetStanMemoValue(detailRow["StanMemo"].ToString(), "StartDegree");
                endDegree = AppGlobal.GetStanMemoValue(detailRow["StanMemo"].ToString(), "EndDegree");
                dosage = AppGlobal.GetStanMemoValue(detailRow["StanMemo"].ToString(), "Dosage");
                price = AppGlobal.GetStanMemoValue(detailRow["StanMemo"].ToString(), "Price");
                if (mergeMode == "1")
                {
                    // The look-ahead index wraps to 0 on the last row so a row can be read, but
                    // the final detail row always closes its run.
                    int index = rowIndex + 1;
                    if (index >= rowCount)
                    {
                        index = 0;
                    }
                    // With exactly one detail row there is nothing to merge. The line uses that
                    // row's own dates and degrees and shows charge plus late fee.
                    if (rowCount == 1)
                    {
                        DataRow singleRow = lineTable.NewRow();
                        summary = costName;
                        // Meter-based costs print readings, dosage and price. Cost names
                        // containing 车位 print full start and end dates, and other costs print
                        // year/month ranges.
                        if (meterSign != "")
                        {
                            summary = summary + "起数:" + startDegree;
                            summary = summary + ";止数:" + endDegree;
                            summary = summary + ";用量:" + dosage;
                            summary = summary + ";单价:" + price;
                        }
                        else if (costName.IndexOf("车位") > -1)
                        {
                            summary = summary + "时间:" + AppGlobal.StrToDate(feesStateDate) + "-" + AppGlobal.StrToDate(feesEndDate);
                        }
                        else
                        {
                            summary = summary + "时间:" + AppGlobal.StrToDate(feesStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(feesStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(feesEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(feesEndDate).Month.ToString();
                        }
                        // Note that a zero decimal with scale (for example "0.00") would not
                        // equal "0".
                        if (lateFeeAmount.ToString() != "0")
                        {
                            summary = summary + "滞纳金:" + lateFeeAmount.ToString();
                        }
                        singleRow["zy"] = summary;
                        singleRow["je"] = rowAmount.ToString();
                        lineTable.Rows.Add(singleRow);
                        lineTable.AcceptChanges();
                    }
                    else
                    {
                        // Reading the next row even when index has wrapped to 0 is harmless,
                        // because the condition below rejects index 0.
                        DataRow nextRow = detailTable.Rows[index];
                        nextCostID = AppGlobal.StrToLong(nextRow["CostID"].ToString());
                        nextCustID = AppGlobal.StrToLong(nextRow["CustID"].ToString());
                        nextRoomID = AppGlobal.StrToLong(nextRow["RoomID"].ToString());
                        nextHandID = AppGlobal.StrToLong(nextRow["HandID"].ToString());
                        nextIncidentID = AppGlobal.StrToLong(nextRow["IncidentID"].ToString());
                        nextLeaseContID = AppGlobal.StrToLong(nextRow["LeaseContID"].ToString());
                        nextContID = AppGlobal.StrToLong(nextRow["ContID"].ToString());
                        nextPerStanAmount = AppGlobal.StrToDec(nextRow["PerStanAmount"].ToString());
                        nextMeterSign = nextRow["MeterSign"].ToString();
                        nextStateDate = AppGlobal.StrDateToDate(nextRow["FeesStateDate"].ToString());
                        // The run continues only if the next row is a real successor (index not
                        // wrapped) and matches on cost, customer, room, hand, meter, incident,
                        // lease contract, contract and per-standard amount. Any difference closes
                        // the run at this row.
                        if (index != 0 && (((nextCostID == costID) && (nextCustID == custID)) && ((nextRoomID == roomID) && (nextHandID == handID))) && ((((nextMeterSign == meterSign) && (incidentID == nextIncidentID)) && ((leaseContID == nextLeaseContID) && (contID == nextContID))) && (perStanAmount == nextPerStanAmount)))
                        {
                            // The periods count as contiguous when the next one starts the day
                            // after this one ends or on the same day. Such a row is absorbed into
                            // the run without emitting a line.
                            if ((AppGlobal.StrToDate(feesEndDate).AddDays(1.0) == AppGlobal.StrToDate(nextStateDate)) || (AppGlobal.StrToDate(feesEndDate) == AppGlobal.StrToDate(nextStateDate)))
                            {
                                // Start fields are set only by the first row of a run; later rows
                                // only move the end date and end degree forward.
                                if (mergeStateDate == "")
                                {
                                    mergeStateDate = feesStateDate;
                                }
                                mergeEndDate = feesEndDate;
                                mergeLateFee += lateFeeAmount;
                                if (mergeStartDegree == "")
                                {
                                    mergeStartDegree = startDegree;
                                }
                                mergeEndDegree = endDegree;
                                // Dosage is summed across the run, so readings with dosages 10 and
                                // 15 print a dosage of 25.
                                mergeDosage = (AppGlobal.StrToDec(mergeDosage) + AppGlobal.StrToDec(dosage)).ToString();
                                // When the next row starts on the same date as this one, the
                                // amount gathered so far is dropped and the run keeps only this
                                // row's amount. The late fee sum is not cleared.
                                if (AppGlobal.StrToDate(feesStateDate) == AppGlobal.StrToDate(nextStateDate))
                                {
                                    mergeAmount = 0M;
                                }
                                mergeAmount += rowAmount;
                            }
                            else
                            {
                                // Keys match but the periods leave a gap: this row still joins the
                                // run, and then the run is printed, so the next row starts a fresh
                                // run.
                                if (mergeStateDate == "")
                                {
                                    mergeStateDate = feesStateDate;
                                }
                                mergeEndDate = feesEndDate;
                                if (mergeStartDegree == "")
                                {
                                    mergeStartDegree = startDegree;
                                }
                                mergeEndDegree = endDegree;
                                mergeDosage = (AppGlobal.StrToDec(mergeDosage) + AppGlobal.StrToDec(dosage)).ToString();
                                // Either branch gives the same result as adding this row's late
                                // fee to the run total.
                                if (mergeLateFee != 0M)
                                {
                                    mergeLateFee += lateFeeAmount;
                                }
                                else
                                {
                                    mergeLateFee = lateFeeAmount;
                                }
                                // The same-start-date reset as in the contiguous branch, applied
                                // only when an amount has already been gathered.
                                if (mergeAmount != 0M)
                                {
                                    if (AppGlobal.StrToDate(feesStateDate) == AppGlobal.StrToDate(nextStateDate))
                                    {
                                        mergeAmount = 0M;
                                    }
                                    mergeAmount += rowAmount;
                                }
                                else
                                {
                                    mergeAmount = rowAmount;
                                }
                                // The merged line uses this row's cost name and meter sign with
                                // the run's degrees, dates and summed dosage, and takes the price
                                // from this row's StanMemo.
                                DataRow mergedRow = lineTable.NewRow();
                                summary = costName;
                                if (meterSign != "")
                                {
                                    summary = summary + "起数:" + mergeStartDegree;
                                    summary = summary + ";止数:" + mergeEndDegree;
                                    summary = summary + ";用量:" + mergeDosage;
                                    summary = summary + ";单价:" + AppGlobal.GetStanMemoValue(stanMemo, "Price");
                                }
                                else if (costName.IndexOf("车位") > -1)
                                {
                                    summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate) + "-" + AppGlobal.StrToDate(mergeEndDate);
                                }
                                else
                                {
                                    summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mergeEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeEndDate).Month.ToString();
                                }
                                if (mergeLateFee.ToString() != "0")
                                {
                                    summary = summary + "滞纳金:" + mergeLateFee.ToString();
                                }
                                mergedRow["zy"] = summary;
                                mergedRow["je"] = mergeAmount.ToString();
                                lineTable.Rows.Add(mergedRow);
                                lineTable.AcceptChanges();
                                // Clearing every accumulator here makes the next row begin a new
                                // run.
                                mergeStateDate = "";
                                mergeEndDate = "";
                                mergeStartDegree = "";
                                mergeEndDegree = "";
                                mergeDosage = "";
                                mergeLateFee = 0M;
                                mergeAmount = 0M;
                            }
                        }
                        else
                        {
                            // Keys differ, or this is the last row: this row closes the run and a
                            // line is emitted. For example, three matching rows, each starting the
                            // day after the previous one ends: rows one and two are absorbed, and
                            // row three sees the wrap to 0 and lands here. One line then covers
                            // all three periods, with the three amounts summed.
                            if (mergeStateDate == "")
                            {
                                mergeStateDate = feesStateDate;
                            }
                            mergeEndDate = feesEndDate;
                            mergeLateFee += lateFeeAmount;
                            mergeAmount += rowAmount;
                            if (mergeStartDegree == "")
                            {
                                mergeStartDegree = startDegree;
                            }
                            mergeEndDegree = endDegree;
                            mergeDosage = (AppGlobal.StrToDec(mergeDosage) + AppGlobal.StrToDec(dosage)).ToString();
                            DataRow groupRow = lineTable.NewRow();
                            summary = costName;
                            if (meterSign != "")
                            {
                                summary = summary + "起数:" + mergeStartDegree;
                                summary = summary + ";止数:" + mergeEndDegree;
                                summary = summary + ";用量:" + mergeDosage;
                                summary = summary + ";单价:" + AppGlobal.GetStanMemoValue(stanMemo, "Price");
                            }
                            else if (costName.IndexOf("车位") > -1)
                            {
                                summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate) + "-" + AppGlobal.StrToDate(mergeEndDate);
                            }
                            else
                            {
                                summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mergeEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeEndDate).Month.ToString();
                            }
                            if (mergeLateFee.ToString() != "0")
                            {
                                summary = summary + "滞纳金:" + mergeLateFee.ToString();
                            }
                            groupRow["zy"] = summary;
                            groupRow["je"] = mergeAmount.ToString();
                            lineTable.Rows.Add(groupRow);
                            lineTable.AcceptChanges();
                            mergeStateDate = "";
                            mergeEndDate = "";
                            mergeStartDegree = "";
                            mergeEndDegree = "";
                            mergeDosage = "";
                            mergeLateFee = 0M;
                            mergeAmount = 0M;
                        }
                    }
                }
                else
                {
                    // Non-merging path: mergeLateFee and mergeAmount are assigned, not added, so
                    // each line carries one detail row's amount.
                    if (mergeStateDate == "")
                    {
                        mergeStateDate = feesStateDate;
                    }
                    mergeEndDate = feesEndDate;
                    mergeLateFee = lateFeeAmount;
                    mergeAmount = rowAmount;
                    DataRow plainRow = lineTable.NewRow();
                    summary = costName;
                    if (meterSign != "")
                    {
                        // Here the readings are re-read from StanMemo instead of using the parsed
                        // values above; the result is the same text.
                        summary = summary + "起数:" + AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                        summary = summary + ";止数:" + AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                        summary = summary + ";用量:" + AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                        summary = summary + ";单价:" + AppGlobal.GetStanMemoValue(stanMemo, "Price");
                    }
                    else if (costName.IndexOf("车位") > -1)
                    {
                        summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate) + "-" + AppGlobal.StrToDate(mergeEndDate);
                    }
                    else
                    {
                        summary = summary + "时间:" + AppGlobal.StrToDate(mergeStateDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeStateDate).Month.ToString() + "-" + AppGlobal.StrToDate(mergeEndDate).Year.ToString() + "/" + AppGlobal.StrToDate(mergeEndDate).Month.ToString();
                    }
                    if (mergeLateFee.ToString() != "0")
                    {
                        summary = summary + "滞纳金:" + mergeLateFee.ToString();
                    }
                    plainRow["zy"] = summary;
                    plainRow["je"] = mergeAmount.ToString();
                    lineTable.Rows.Add(plainRow);
                    lineTable.AcceptChanges();
                }
                // rowIndex drives the look-ahead index and must advance exactly once per detail
                // row.
                rowIndex++;
            }
            detailTable.Dispose();
            // Ceiling division into pages of four lines: 8 lines give 2 pages, 9 lines give 3
            // pages, and 0 lines give 0 pages.
            int pageCount = 0;
            if ((lineTable.Rows.Count % 4) == 0)
            {
                pageCount = lineTable.Rows.Count / 4;
            }
            else
            {
                pageCount = (lineTable.Rows.Count / 4) + 1;
            }
            for (int i = 0; i < pageCount; i++)
            {
                StringBuilder rowBuilder = new StringBuilder("");
                StringBuilder commandBuilder = new StringBuilder("");
                // Page i covers line rows i*4 up to endIndex-1; the last page stops at the row
                // count.
                int endIndex = (i + 1) * 4;
                if (endIndex > lineTable.Rows.Count)
                {
                    endIndex = lineTable.Rows.Count;
                }
                // Each page is one ROW element; its year, month and day cells come from the header
                // bills date.
                rowBuilder.Append("<ROW>");
                rowBuilder.Append("<year>" + AppGlobal.StrToDate(sksj).Year + "</year>");
                rowBuilder.Append("<month>" + AppGlobal.StrToDate(sksj).Month + "</month>");
                rowBuilder.Append("<day>" + AppGlobal.StrToDate(sksj).Day + "</day>");
                // Customer and room text pass through SecurityElement.Escape, as the summary does
                // below, so characters such as < or & cannot break the XML.
                rowBuilder.Append("<yqr>" + System.Security.SecurityElement.Escape(custName) + "(" + System.Security.SecurityElement.Escape(roomSign) + ")</yqr>");
                // slot numbers the lines on this page from 1, and each cell tag is suffixed with
                // it.
                int slot = 0;
                for (int j = i * 4; j < endIndex; j++)
                {
                    slot++;
                    command = "zy" + slot.ToString();
                    // Every cell of the slot is first written empty; zy and the digit cells are
                    // then written again with values, so each filled tag appears twice in the row.
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "w" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "q" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "b" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "s" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "y" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "j" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "f" + slot.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "zy" + slot.ToString();
                    rowBuilder.Append("<" + command + ">" + System.Security.SecurityElement.Escape(lineTable.Rows[j]["zy"].ToString()) + "</" + command + ">");
                    // Digits are written right to left: the last character goes to "f", the one
                    // before to "j", and so on through "w". For example, "123.45" becomes "12345",
                    // giving f=5, j=4, y=3, s=2, b=1. Only the decimal point is removed, so the
                    // cell positions assume the text has exactly two fractional digits. Only as many
                    // digits as digitTags has cells are laid out.
                    char[] amountChars = lineTable.Rows[j]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int k = amountChars.Length - 1; k >= 0 && amountChars.Length - 1 - k < digitTags.Length; k--)
                    {
                        command = digitTags[(amountChars.Length - 1) - k] + slot.ToString();
                        rowBuilder.Append(string.Concat(new string[] { "<", command, ">", amountChars[k].ToString(), "</", command, ">" }));
                    }
                }
                // Slots after the last filled one, up to 5, get empty tags. With four lines per
                // page, slot 5 is always written empty.
                for (int m = slot + 1; m <= 5; m++)
                {
                    command = "zy" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "w" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "q" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "b" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "s" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "y" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "j" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                    command = "f" + m.ToString();
                    rowBuilder.Append("<" + command + "></" + command + ">");
                }
                // Offset rows for this receipt that are not deleted. The query runs once per page
                // and offsetTotal is reset first, so every page shows the same figure.
                string whereStr = " and ReceID = " + receID + " and IsDelete = 0 ";
                Charges.TbHSPROffsetPreDetail detail = new Charges.TbHSPROffsetPreDetail();
                detail.SQLEx = whereStr;
                DataTable offsetTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref detail);
                offsetTotal = 0M;
                if (offsetTable.Rows.Count > 0)
                {
                    for (int n = 0; n < offsetTable.Rows.Count; n++)
                    {
                        offsetTotal += AppGlobal.StrToDec(offsetTable.Rows[n]["OffsetAmount"].ToString());
                    }
                }
                offsetTable.Dispose();
                // For example, chargeTotal 300, lateFeeTotal 5 and perSurplus 20 give a paidTotal
                // of 325. The value is the same on every page.
                paidTotal = (chargeTotal + lateFeeTotal) + perSurplus;
                // A non-empty mode from LoadChargeMode replaces the header's ChargeMode for the
                // memo.
                string chargeMode = LoadChargeMode(receID, LoginSQLConnStr);
                if (chargeMode != "")
                {
                    skfs = chargeMode;
                }
                // If the total's text is "325.00", this gives "32500", so xxf=0, xxj=0, xxy=5,
                // xxs=2 and xxb=3.
                string paidDigits = paidTotal.ToString().Replace(".", "");
                char[] paidChars = paidDigits.ToCharArray();
                // Only the last page carries the total (with one page, page 0 is the last), and
                // earlier pages get empty total cells. The first two branches write the same
                // output.
                if (pageCount == 1)
                {
                    rowBuilder.Append("<dxss>" + paidTotal.ToString() + "</dxss>");
                    for (int p = paidChars.Length - 1; p >= 0 && paidChars.Length - 1 - p < totalDigitTags.Length; p--)
                    {
                        // This works the same way as the line amounts, using the "xx" tags: the
                        // rightmost digit goes to "xxf". Only as many digits as totalDigitTags has
                        // cells are laid out.
                        rowBuilder.Append(string.Concat(new string[] { "<", totalDigitTags[(paidChars.Length - 1) - p], ">", paidChars[p].ToString(), "</", totalDigitTags[(paidChars.Length - 1) - p], ">" }));
                    }
                }
                else if ((i + 1) == pageCount)
                {
                    rowBuilder.Append("<dxss>" + paidTotal.ToString() + "</dxss>");
                    for (int p = paidChars.Length - 1; p >= 0 && paidChars.Length - 1 - p < totalDigitTags.Length; p--)
                    {
                        rowBuilder.Append(string.Concat(new string[] { "<", totalDigitTags[(paidChars.Length - 1) - p], ">", paidChars[p].ToString(), "</", totalDigitTags[(paidChars.Length - 1) - p], ">" }));
                    }
                }
                else
                {
                    rowBuilder.Append("<dxss></dxss>");
                    rowBuilder.Append("<xxf></xxf>");
                    rowBuilder.Append("<xxj></xxj>");
                    rowBuilder.Append("<xxy></xxy>");
                    rowBuilder.Append("<xxs></xxs>");
                    rowBuilder.Append("<xxb></xxb>");
                    rowBuilder.Append("<xxq></xxq>");
                    rowBuilder.Append("<xxw></xxw>");
                    rowBuilder.Append("<xxsw></xxsw>");
                }
                // The memo joins the offset total, the carried-over surplus and the payment mode,
                // and is written without escaping.
                memo = "本次冲抵金额:" + offsetTotal.ToString();
                memo = memo + ";本次结转:" + perSurplus.ToString();
                memo = memo + ";收款方式:" + skfs;
                if (isDelete == 1)
                {
                    memo = memo + "(作废)";
                }
                rowBuilder.Append("<bz>" + memo + "</bz>");
                rowBuilder.Append("<skr>" + skr + "</skr>");
                rowBuilder.Append("</ROW>");
                // The same fixed list of AddNotPrintCell commands goes with every page; each cell
                // row is written relative to the $RowNum$ placeholder.
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),6</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),13</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),6</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),7</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),8</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),9</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),10</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),11</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$ )),12</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),2</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),4</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),13</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),15</COMMAND>");
                commandBuilder.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),17</COMMAND>");
                // One receipt record is inserted per page, all sharing the same bills sign,
                // customer, room and print date; CustID and RoomID are parsed from the header
                // text.
                Charges.TbReportReceipt receipt = new Charges.TbReportReceipt();
                receipt.CommID = commID;
                receipt.RepID = 0L;
                receipt.PrintDate = sksj;
                receipt.CustID = AppGlobal.StrToLong(custIDText);
                receipt.RoomID = AppGlobal.StrToLong(roomIDText);
                receipt.PrintTimes = 1;
                receipt.UserCode = LoginUserCode;
                receipt.BillsSign = pjh;
                receipt.IsEmpty = -2;
                receipt.Rowdata = rowBuilder.ToString();
                receipt.CommandData = commandBuilder.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref receipt);
            }
        }

        /// <summary>
        /// Builds per-page receipt records in a six-line layout. CombRows merges the details into
        /// lines and sums the amounts, and GetPageRow renders each page from placeholder templates
        /// plus the values passed in.
        /// </summary>
        public void CreFeesConSignReceiptPrint_SHJY(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            string receMemo = "";
            string pjh = "";
            string custIDText = "";
            string roomIDText = "";
            string skfs = "";
            string skr = "";
            string sksj = "";
            string printTimesText = "";
            string custName = "";
            string roomSign = "";
            decimal chargeSum = 0M;
            decimal lateFeeSum = 0M;
            decimal perSurplus = 0M;
            decimal paidAmount = 0M;
            decimal surplusAmount = 0M;
            decimal surplusBalance = 0M;
            decimal angYinAmount = 0M;
            decimal precAmount = 0M;
            decimal chargeLateAmount = 0M;
            decimal shouldAmount = 0M;
            decimal dueSum = 0M;
            decimal paidSum = 0M;
            // The community name is looked up from LoginCommID rather than taken from the CommName
            // parameter, and then used in the title.
            string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string corpName = CorpName;
            long receID = ReceID;
            int commID = AppGlobal.StrToInt(LoginCommID);
            int isDelete = 0;
            Charges.TbHSPRFeesConSign conSign = new Charges.TbHSPRFeesConSign();
            conSign.ReceID = receID;
            // Besides the fields the four-line layout reads, this reads the receipt memo, print
            // count, surplus amount and PrecAmount from the first header row.
            DataTable signTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref conSign);
            if (signTable.Rows.Count > 0)
            {
                DataRow row = signTable.Rows[0];
                receMemo = row["ReceMemo"].ToString();
                pjh = row["BillsSign"].ToString();
                custIDText = row["CustID"].ToString();
                roomIDText = row["RoomID"].ToString();
                skfs = row["ChargeMode"].ToString();
                skr = row["UserName"].ToString();
                sksj = row["BillsDate"].ToString();
                printTimesText = row["PrintTimes"].ToString();
                custName = row["CustName"].ToString();
                roomSign = row["RoomSign"].ToString();
                perSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                surplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                precAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                isDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
            }
            signTable.Dispose();
            // CreDataTableTemp supplies the line table schema that CombRows fills and GetPageRow
            // reads.
            DataTable lineTable = this.CreDataTableTemp();
            DataTable detailTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commID, receID, 4);
            StringBuilder rowBuilder = new StringBuilder("");
            StringBuilder commandBuilder = new StringBuilder("");
            // CombRows fills lineTable and, by ref, the charge, paid, late fee and due sums, which
            // the page loop relies on, so it must run first. The two builder arguments are passed
            // as strings, which are empty at this point.
            this.CombRows(detailTable, "1", LoginCommID, rowBuilder.ToString(), commandBuilder.ToString(), ref lineTable, ref chargeSum, ref paidSum, ref lateFeeSum, ref dueSum, LoginSQLConnStr);
            detailTable.Dispose();
            string chargeMode = LoadChargeMode(receID, LoginSQLConnStr);
            if (chargeMode != "")
            {
                skfs = chargeMode;
            }
            // The title joins the corporate name, the looked-up community name and a fixed receipt
            // label.
            string title = corpName + commName + "专用收据";
            // Print history is fetched only when the receipt has been printed more than once,
            // starting from number 1; otherwise printHis stays empty.
            int printTimes = AppGlobal.StrToInt(printTimesText);
            string printHis = "";
            int printStartNum = 1;
            if (printTimes > 1)
            {
                printHis = this.GetPrintHis(receID, commID, pjh, printTimes, printStartNum, LoginSQLConnStr);
            }
            int pageCount = 0;
            // Six lines per page: 12 lines give 2 pages, 13 lines give 3 pages, and 0 lines give 0
            // pages, so no record is inserted.
            int rowCount = 6;
            if ((lineTable.Rows.Count % rowCount) == 0)
            {
                pageCount = lineTable.Rows.Count / rowCount;
            }
            else
            {
                pageCount = (lineTable.Rows.Count / rowCount) + 1;
            }
            // Header, amount and footer templates hold $...$ placeholders and are handed to
            // GetPageRow as plain text.
            StringBuilder headerBuilder = new StringBuilder("");
            headerBuilder.Append("<yqr>业主名称:$CustName$</yqr>");
            headerBuilder.Append("<dybh>房号:$RoomSign$</dybh>");
            headerBuilder.Append("<pjh>No.$BillsSign$</pjh>");
            // Cell names and source column names are listed in matching order: fymc goes with
            // CostName and je goes with TotalAmount.
            string[] cellNameArray = new string[] { "fymc", "je" };
            string[] colNameArray = new string[] { "CostName", "TotalAmount" };
            StringBuilder amountBuilder = new StringBuilder("");
            amountBuilder.Append("<dxje>$PaidAmount$</dxje>");
            amountBuilder.Append("<xxje>$PaidAmount$</xxje>");
            amountBuilder.Append("<skfs>$ChargeMode$</skfs>");
            StringBuilder footerBuilder = new StringBuilder("");
            footerBuilder.Append("<zbz>$ReceMemo$</zbz>");
            footerBuilder.Append("<skr>$UserName$</skr>");
            footerBuilder.Append("<sksj>$BillsDate$</sksj>");
            footerBuilder.Append("<jkr2></jkr2>");
            for (int i = 0; i < pageCount; i++)
            {
                StringBuilder pageRowBuilder = new StringBuilder("");
                StringBuilder pageCommandBuilder = new StringBuilder("");
                // Figures recomputed each page from the CombRows sums and header values.
                // angYinAmount is never assigned here, so it stays 0 and shouldAmount equals
                // precAmount. surplusBalance is SurplusAmount minus PerSurplus, so 50 and 20 give
                // 30.
                paidAmount = paidSum + lateFeeSum + perSurplus;
                chargeLateAmount = chargeSum + lateFeeSum;
                shouldAmount = precAmount - angYinAmount;
                surplusBalance = surplusAmount - perSurplus;
                decimal benCi = precAmount;
                decimal angYin = angYinAmount;
                decimal should = shouldAmount;
                decimal leases = perSurplus;
                // GetPageRow gets the page index, page count and rows per page, and fills this
                // page's row and command builders by ref.
                this.GetPageRow(lineTable, pageCount, i, rowCount, ref pageRowBuilder, ref pageCommandBuilder, title, commName, custName, roomSign, sksj, pjh, chargeLateAmount, paidAmount, dueSum, benCi, angYin, should, surplusBalance, leases, surplusAmount, skfs, "", "", receMemo, skr, custName, "", "", printHis, printTimes, isDelete, commID, headerBuilder.ToString(), amountBuilder.ToString(), footerBuilder.ToString(), cellNameArray, colNameArray, true);
                // One receipt record is inserted per page, with the same fixed fields as in the
                // four-line layout.
                Charges.TbReportReceipt receipt = new Charges.TbReportReceipt();
                receipt.CommID = commID;
                receipt.RepID = 0L;
                receipt.PrintDate = sksj;
                receipt.CustID = AppGlobal.StrToLong(custIDText);
                receipt.RoomID = AppGlobal.StrToLong(roomIDText);
                receipt.PrintTimes = 1;
                receipt.UserCode = LoginUserCode;
                receipt.BillsSign = pjh;
                receipt.IsEmpty = -2;
                receipt.Rowdata = pageRowBuilder.ToString();
                receipt.CommandData = pageCommandBuilder.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref receipt);
            }
        }
    }
}
