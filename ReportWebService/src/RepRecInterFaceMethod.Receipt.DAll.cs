/*
 * Turns one stored receipt into printable page records. It reads the receipt header, then reads
 * the fee detail lines and folds back-to-back billing periods of the same fee into single display
 * rows. After that it writes one report record per page. Header values and the running fee and
 * late-fee totals live in local variables shared by the detail pass and the page pass. The detail
 * loop must therefore finish before any page is built, because the last page prints totals taken
 * from it. Each page is saved through the business-rule layer as a ROW string of numbered tags
 * plus a fixed block of COMMAND strings.
 */
using System;
using System.Data;
using System.Text;

using DBComTables.Charges;

using BusinessRule;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Builds the printable pages for one receipt. Fee lines are merged, split into pages of
        /// eight, and each page is saved as row data plus print commands. Only receipt types "1"
        /// and "3" load a header; for any other type the header fields stay blank.
        /// </summary>
        public void CreReceiptPrintDAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {
            // tagName holds the numbered tag being written while a page is built, e.g. fymc3 for
            // the third line on that page.
            string tagName = "", receMemo = "";

            // Header fields start as empty strings so that the pages still build, with blank
            // values, when no header row is found.
            string billsSign = "", custId = "", roomId = "", chargeMode = "", userCode = "", cashierName = "", billsDate = "", printTimesText = "", custName = "", roomSign = "", billBankName = "", bankAccount = "", referReason = "", auditUserName = "", renderCustName = "";

            //费用合计
            decimal chargeTotal = 0;
            //滞纳金合计
            decimal lateFeeTotal = 0;
            //本次结转
            decimal perSurplus = 0;
            //应收合计
            decimal receivableTotal = 0;
            //结转余额
            decimal surplusAmount = 0;
            decimal remainingSurplus = 0;
            //冲抵合计
            decimal offsetTotal = 0;
            decimal precAmount = 0;
            //费用与滞纳金合计
            decimal feeTotal = 0;
            decimal precRemainder = 0;

            string billsDateTime = "";

            long receId = ReceID;
            int commId = AppGlobal.StrToInt(LoginCommID);

            long useRepId = 0;

            int isDelete = 0;

            string mergeMode = "1", costName = "", feesDueDate = "", feesStartDate = "", feesEndDate = "";

            long costId = 0, detailCustId = 0, detailRoomId = 0, handId = 0;

            decimal chargeAmount = 0, lateFeeAmount = 0, itemAmount = 0;

            string dueMonth = "", stanMemo = "", meterSign = "", memo = "", nextStartDate = "", nextEndDate = "";

            long nextCostId = 0, nextCustId = 0, nextRoomId = 0, nextHandId = 0;
            string nextMeterSign = "", lastStartDate = "", lastEndDate = "";

            long lastCostId = 0, lastCustId = 0, lastRoomId = 0, lastHandId = 0;
            string lastMeterSign = "", mergeStartDate = "", mergeEndDate = "";

            decimal mergeLateFee = 0, mergeAmount = 0;

            int printTimes = 0;

            //单据主信息
            DataTable tmpObjTable = null;
            // The receipt type picks which header table is read; each lookup passes a value object
            // with only ReceID set, by ref, to its filter call.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts tmpVO = new TbHSPRFeesReceipts();
                tmpVO.ReceID = receId;
                tmpObjTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tmpVO);//单据打印
            }
            else
            {
                if (strReceiptType == "3")
                {
                    TbHSPRAdvanceFeesReceipts tmpVO = new TbHSPRAdvanceFeesReceipts();
                    tmpVO.ReceID = receId;
                    tmpObjTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tmpVO);//单据打印
                }
            }
            // Only the first header row is used; numeric columns are read through their string
            // form and converted with StrToDec, StrToLong and StrToInt.
            if (tmpObjTable != null && tmpObjTable.Rows.Count > 0)
            {
                DataRow tmpObjRow = tmpObjTable.Rows[0];

                receMemo = tmpObjRow["ReceMemo"].ToString();
                billsSign = tmpObjRow["BillsSign"].ToString();
                custId = tmpObjRow["CustID"].ToString();

                roomId = tmpObjRow["RoomID"].ToString();
                chargeMode = tmpObjRow["ChargeMode"].ToString();
                userCode = tmpObjRow["UserCode"].ToString();
                cashierName = tmpObjRow["UserName"].ToString();
                billsDate = AppGlobal.StrDateToDate(tmpObjRow["BillsDate"].ToString());
                printTimesText = tmpObjRow["PrintTimes"].ToString();

                custName = tmpObjRow["CustName"].ToString();
                roomSign = tmpObjRow["RoomSign"].ToString();
                auditUserName = tmpObjRow["AuditUserName"].ToString();
                perSurplus = AppGlobal.StrToDec(tmpObjRow["PerSurplus"].ToString());
                renderCustName = tmpObjRow["RenderCustName"].ToString();
                if (renderCustName == "")
                {
                    renderCustName = custName;
                }
                surplusAmount = AppGlobal.StrToDec(tmpObjRow["SurplusAmount"].ToString());
                useRepId = AppGlobal.StrToLong(tmpObjRow["UseRepID"].ToString());
                precAmount = AppGlobal.StrToDec(tmpObjRow["PrecAmount"].ToString());
                isDelete = AppGlobal.StrToInt(tmpObjRow["IsDelete"].ToString());

                billBankName = tmpObjRow["BillBankName"].ToString();
                bankAccount = tmpObjRow["BankAccount"].ToString();
                referReason = tmpObjRow["ReferReason"].ToString();

                billsDateTime = AppGlobal.StrToDate(tmpObjRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

                printTimes = AppGlobal.StrToInt(tmpObjRow["PrintTimes"].ToString());
            }
            // Falls back to the caller's login code when the header gives none or no header was
            // found.
            if (userCode == "")
            {
                userCode = LoginUserCode;
            }
            // The header table is disposed once every value has been copied into locals, so
            // nothing below reads from it.
            if (tmpObjTable != null) { tmpObjTable.Dispose(); }

            //单据明细
            DataTable objDetail = new DataTable();
            // objDetail holds the display rows after merging, one per printed line: fy fee name,
            // rate standard amount, sy/by start and end (meter degrees or dates), sl quantity, je
            // amount, qzsj the from–to text, bz the remark.
            objDetail.Columns.Add("fy");
            objDetail.Columns.Add("rate");
            objDetail.Columns.Add("sy");
            objDetail.Columns.Add("by");
            objDetail.Columns.Add("sl");
            objDetail.Columns.Add("je");
            objDetail.Columns.Add("qzsj");
            objDetail.Columns.Add("bz");

            string strSQLFilter = " and CommID = " + commId.ToString() + " and ReceID = " + receId.ToString() + "  ";
            // Detail lines are requested by community, receipt and the receipt type converted to
            // int. The merge below only compares a line with the one right after it, so the order
            // this call returns decides which lines can fold together.
            DataTable tmpDetailTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commId, receId, AppGlobal.StrToInt(strReceiptType));

            // The merge accumulators start empty and are reset after every emitted row, so one run
            // never leaks into the next.
            mergeStartDate = "";
            mergeEndDate = "";
            mergeLateFee = 0;
            mergeAmount = 0;

            // ijj is kept in step with the foreach so the look-ahead can address the next row by
            // position.
            int billCount = tmpDetailTable.Rows.Count;
            int ijj = 0;
            foreach (DataRow objDetailRow in tmpDetailTable.Rows)
            {
                costId = AppGlobal.StrToLong(objDetailRow["CostID"].ToString());
                detailCustId = AppGlobal.StrToLong(objDetailRow["CustID"].ToString());
                detailRoomId = AppGlobal.StrToLong(objDetailRow["RoomID"].ToString());
                stanMemo = objDetailRow["StanMemo"].ToString();
                meterSign = objDetailRow["MeterSign"].ToString();
                handId = AppGlobal.StrToLong(objDetailRow["HandID"].ToString());
                memo = objDetailRow["FeesMemo"].ToString();


                costName = objDetailRow["CostName"].ToString();
                feesDueDate = objDetailRow["FeesDueDate"].ToString();
                // Start and end dates go through StrDateToDate, and the next row's dates get the
                // same conversion, so the continuity test compares strings of the same form.
                feesStartDate = AppGlobal.StrDateToDate(objDetailRow["FeesStateDate"].ToString());
                feesEndDate = AppGlobal.StrDateToDate(objDetailRow["FeesEndDate"].ToString());

                // roomSign from the header is overwritten on every detail line, so the dybh field
                // on each page shows the RoomSign of the last detail line, or the header value
                // when there are no lines.
                roomSign = objDetailRow["RoomSign"].ToString();

                if (feesDueDate != "")
                {
                    dueMonth = AppGlobal.StrToDate(feesDueDate).ToString("yyyy年MM月");
                }

                // The totals take every raw detail line, merged or not, so chargeTotal and
                // lateFeeTotal equal the sums over the source lines.
                chargeAmount = AppGlobal.StrToDec(objDetailRow["ChargeAmount"].ToString());
                lateFeeAmount = AppGlobal.StrToDec(objDetailRow["LateFeeAmount"].ToString());
                chargeTotal = chargeTotal + chargeAmount;
                lateFeeTotal = lateFeeTotal + lateFeeAmount;
                // itemAmount is what one line adds to its printed je: charge plus late fee, e.g.
                // 100 and 5 give 105.
                itemAmount = chargeAmount + lateFeeAmount;

                // Folds a run of lines into one printed row. A line is held back while the next
                // line has the same CostID, CustID, RoomID, MeterSign and HandID and starts the
                // day after this one ends. The line that breaks the run writes the row, carrying
                // the summed amount, the run's first start and its last end.
                if (mergeMode == "1")
                {
                    // Looks one row ahead. On the last row the index wraps to 0 so a row can be
                    // read, but the last row always closes its run.
                    int jj1 = ijj + 1;
                    if (jj1 >= billCount)
                    {
                        jj1 = 0;
                    }
                    DataRow objDetailRow2 = tmpDetailTable.Rows[jj1];
                    nextCostId = AppGlobal.StrToLong(objDetailRow2["CostID"].ToString());
                    nextCustId = AppGlobal.StrToLong(objDetailRow2["CustID"].ToString());
                    nextRoomId = AppGlobal.StrToLong(objDetailRow2["RoomID"].ToString());
                    nextMeterSign = objDetailRow2["MeterSign"].ToString();


                    nextStartDate = AppGlobal.StrDateToDate(objDetailRow2["FeesStateDate"].ToString());


                    nextHandId = AppGlobal.StrToLong(objDetailRow2["HandID"].ToString());
                    nextEndDate = AppGlobal.StrDateToDate(objDetailRow2["FeesEndDate"].ToString());

                    // jj1 != 0 stops the wrapped look-ahead from ever matching. A single-line
                    // receipt, or the last line of any receipt, therefore always writes its row
                    // instead of comparing itself with the first line.
                    if (jj1 != 0 && nextCostId == costId && nextCustId == detailCustId && nextRoomId == detailRoomId && nextMeterSign == meterSign && nextHandId == handId)
                    {
                        // The end date plus one day must equal the next start exactly: an end on
                        // Jan 31 followed by a start on Feb 1 continues the run, while a start on
                        // Feb 2 leaves a gap and closes it.
                        if (AppGlobal.StrToDate(feesEndDate).AddDays(1) == AppGlobal.StrToDate(nextStartDate))
                        {
                            //与下一条费用期间连续，合并
                            if (mergeStartDate == "")
                            {
                                // Only the first line of a run sets the start, so the printed
                                // range begins at the earliest line of the run.
                                mergeStartDate = feesStartDate;
                            }
                            // Nothing is added to objDetail here; the accumulated amount waits for
                            // the line that ends the run.
                            mergeEndDate = feesEndDate;
                            mergeLateFee = mergeLateFee + lateFeeAmount;
                            mergeAmount = mergeAmount + itemAmount;



                        }
                        else
                        {
                            // Same key but a gap in the dates: this line joins the run's totals
                            // and then closes it by writing the row.
                            if (mergeStartDate == "")
                            {
                                mergeStartDate = feesStartDate;
                            }
                            mergeEndDate = feesEndDate;
                            // When the accumulator is 0, both arms give the same result as plain
                            // addition, e.g. 0 followed by 105 gives 105 either way.
                            if (mergeLateFee != 0)
                            {
                                mergeLateFee = mergeLateFee + lateFeeAmount;
                            }
                            else
                            {
                                mergeLateFee = lateFeeAmount;
                            }
                            if (mergeAmount != 0)
                            {
                                mergeAmount = mergeAmount + itemAmount;
                            }
                            else
                            {
                                mergeAmount = itemAmount;
                            }

                            // Name, rate, standard memo and remark come from the current line,
                            // which is the run's last, while amount and dates cover the whole run.
                            DataRow readRow = objDetail.NewRow();
                            readRow["fy"] = costName;
                            readRow["rate"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                            // Lines with a MeterSign print start degree, end degree and usage from
                            // StanMemo; other lines print the merged dates and the area.
                            if (meterSign != "")//表计
                            {
                                readRow["sy"] = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                                readRow["by"] = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                                readRow["sl"] = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                            }
                            else
                            {
                                readRow["sy"] = mergeStartDate;
                                readRow["by"] = mergeEndDate;
                                // Num gets the ㎡ suffix, e.g. 85.5 prints as 85.5㎡; an empty Num
                                // leaves sl blank rather than printing a bare unit.
                                string numText = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                                if (numText != "")
                                {
                                    numText = numText + "㎡";
                                    readRow["sl"] = numText;
                                }
                                else
                                {
                                    readRow["sl"] = "";
                                }

                            }
                            // je uses the decimal's default string form with no fixed number of
                            // places.
                            readRow["je"] = mergeAmount.ToString();
                            // qzsj shows month and day only, without year or zero padding, e.g. a
                            // run from Jan 1 to Feb 28 prints 1月1日--2月28日.
                            readRow["qzsj"] = AppGlobal.StrToDate(mergeStartDate).Month + "月" + AppGlobal.StrToDate(mergeStartDate).Day + "日" + "--" + AppGlobal.StrToDate(mergeEndDate).Month + "月" + AppGlobal.StrToDate(mergeEndDate).Day + "日";
                            if (handId != 0)
                            {
                                readRow["bz"] = AppGlobal.GetStanMemoValue(stanMemo, "ParkName");
                            }
                            readRow["bz"] = memo;

                            objDetail.Rows.Add(readRow);
                            objDetail.AcceptChanges();
                            mergeStartDate = "";
                            mergeEndDate = "";
                            mergeLateFee = 0;
                            mergeAmount = 0;

                        }





                    }
                    else
                    {

                        // Different key, or the last line, ends the run here. Trace with two lines
                        // of one fee, Jan 1–31 for 100 and Feb 1–28 for 90. The first is held
                        // (start Jan 1, amount 100). The second is the last line, so it adds 90
                        // and writes one row of 190 covering Jan 1 to Feb 28.
                        if (mergeStartDate == "")
                        {
                            mergeStartDate = feesStartDate;
                        }
                        mergeEndDate = feesEndDate;
                        mergeLateFee = mergeLateFee + lateFeeAmount;
                        mergeAmount = mergeAmount + itemAmount;



                        DataRow readRow = objDetail.NewRow();
                        readRow["fy"] = costName;
                        readRow["rate"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                        if (meterSign != "")//表计
                        {
                            readRow["sy"] = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                            readRow["by"] = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                            readRow["sl"] = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                        }
                        else
                        {
                            readRow["sy"] = mergeStartDate;
                            readRow["by"] = mergeEndDate;
                            string numText = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                            if (numText != "")
                            {
                                numText = numText + "㎡";
                                readRow["sl"] = numText;
                            }
                            else
                            {
                                readRow["sl"] = "";
                            }

                        }
                        readRow["je"] = mergeAmount.ToString();
                        readRow["qzsj"] = AppGlobal.StrToDate(mergeStartDate).Month + "月" + AppGlobal.StrToDate(mergeStartDate).Day + "日" + "--" + AppGlobal.StrToDate(mergeEndDate).Month + "月" + AppGlobal.StrToDate(mergeEndDate).Day + "日";
                        if (handId != 0)
                        {
                            readRow["bz"] = AppGlobal.GetStanMemoValue(stanMemo, "ParkName");
                        }
                        readRow["bz"] = memo;
                        objDetail.Rows.Add(readRow);
                        objDetail.AcceptChanges();
                        // The reset lets the next line open a new run with its own start date.
                        mergeStartDate = "";
                        mergeEndDate = "";
                        mergeLateFee = 0;
                        mergeAmount = 0;




                    }

                    //记录本条
                    lastCostId = costId;
                    lastCustId = detailCustId;
                    lastRoomId = detailRoomId;
                    lastHandId = handId;
                    lastMeterSign = meterSign;

                    lastStartDate = feesStartDate;
                    lastEndDate = feesEndDate;

                    // The look-ahead fields are cleared after each line so one row's next values
                    // are not carried into the next pass.
                    nextCostId = 0; nextCustId = 0; nextRoomId = 0; nextHandId = 0; nextMeterSign = ""; nextStartDate = ""; nextEndDate = "";

                }
                else
                {
                    if (mergeStartDate == "")
                    {
                        mergeStartDate = feesStartDate;
                    }
                    mergeEndDate = feesEndDate;
                    mergeLateFee = lateFeeAmount;
                    mergeAmount = itemAmount;


                    DataRow readRow = objDetail.NewRow();
                    readRow["fy"] = costName;
                    readRow["rate"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
                    if (meterSign != "")//表计
                    {
                        readRow["sy"] = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");
                        readRow["by"] = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");
                        readRow["sl"] = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");
                    }
                    else
                    {
                        readRow["sy"] = mergeStartDate;
                        readRow["by"] = mergeEndDate;
                        string numText = AppGlobal.GetStanMemoValue(stanMemo, "Num");
                        if (numText != "")
                        {
                            numText = numText + "㎡";
                            readRow["sl"] = numText;
                        }
                        else
                        {
                            readRow["sl"] = "";
                        }

                    }
                    readRow["je"] = mergeAmount.ToString();
                    readRow["qzsj"] = AppGlobal.StrToDate(mergeStartDate).Month + "月" + AppGlobal.StrToDate(mergeStartDate).Day + "日" + "--" + AppGlobal.StrToDate(mergeEndDate).Month + "月" + AppGlobal.StrToDate(mergeEndDate).Day + "日";
                    if (handId != 0)
                    {
                        readRow["bz"] = AppGlobal.GetStanMemoValue(stanMemo, "ParkName");
                    }
                    readRow["bz"] = memo;
                    objDetail.Rows.Add(readRow);
                    objDetail.AcceptChanges();
                }



                // Advancing here keeps ijj equal to the index of the row the foreach is on.
                ijj = ijj + 1;
            }
            // The source table is released; from here on only objDetail and the accumulated totals
            // are used.
            tmpDetailTable.Dispose();

            int pageCount = 0;
            // Page count is a ceiling division by LimitCount. With LimitCount 8, 10 rows give 10 %
            // 8 = 2, so 10 / 8 + 1 = 2 pages, and 16 rows give exactly 2. No rows give 0 pages, so
            // nothing is saved for the receipt.
            if (objDetail.Rows.Count % AppGlobal.LimitCount == 0)
            {
                pageCount = objDetail.Rows.Count / AppGlobal.LimitCount;
            }
            else
            {
                pageCount = objDetail.Rows.Count / AppGlobal.LimitCount + 1;
            }


            for (int pageIdx = 0; pageIdx < pageCount; pageIdx++)
            {
                StringBuilder xmlRowData = new StringBuilder("");
                StringBuilder xmlRowCommand = new StringBuilder("");

                // rowidx is the exclusive end of this page's slice, clamped to the row count, e.g.
                // page 2 of 10 rows with LimitCount 8 covers indexes 8 and 9.
                int rowidx = (pageIdx + 1) * AppGlobal.LimitCount;
                if (rowidx > objDetail.Rows.Count) { rowidx = objDetail.Rows.Count; }

                // Each page is one ROW element, and the header fields are repeated on every page.
                xmlRowData.Append("<ROW>");

                // The bill date is written as year, month and day numbers separated by an
                // ideographic space (U+3000) plus padding spaces.
                xmlRowData.Append("<nyr>" + AppGlobal.StrToDate(billsDate).Year + "\u3000     " + AppGlobal.StrToDate(billsDate).Month + "\u3000     " + AppGlobal.StrToDate(billsDate).Day + "</nyr>");
                // Customer name and room sign go through SecurityElement.Escape, so characters
                // such as & and < are written as entities inside the tags.
                xmlRowData.Append("<yqr>" + System.Security.SecurityElement.Escape(custName) + "</yqr>");
                xmlRowData.Append("<dybh>" + System.Security.SecurityElement.Escape(roomSign) + "</dybh>");
                xmlRowData.Append("<pjh>" + billsSign + "</pjh>");

                int rowcount = 0;
                // Tags are numbered from 1 within each page rather than by the row's overall
                // index, so every page starts at fymc1, rate1 and so on.
                for (int i11 = pageIdx * AppGlobal.LimitCount; i11 < rowidx; i11++)
                {
                    rowcount = rowcount + 1;

                    tagName = "fymc" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + System.Security.SecurityElement.Escape(objDetail.Rows[i11]["fy"].ToString()) + "</" + tagName + ">");
                    tagName = "rate" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["rate"].ToString() + "</" + tagName + ">");
                    tagName = "sy" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["sy"].ToString() + "</" + tagName + ">");
                    tagName = "by" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["by"].ToString() + "</" + tagName + ">");

                    tagName = "sl" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["sl"].ToString() + "</" + tagName + ">");

                    tagName = "je" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["je"].ToString() + "</" + tagName + ">");


                    tagName = "qzsj" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + objDetail.Rows[i11]["qzsj"].ToString() + "</" + tagName + ">");
                    tagName = "bz" + rowcount.ToString();

                    xmlRowData.Append("<" + tagName + ">" + System.Security.SecurityElement.Escape(objDetail.Rows[i11]["bz"].ToString()) + "</" + tagName + ">");


                }
                // Empty tags fill the numbers after the last line up to LimitCount, so every page
                // carries the full tag set. With LimitCount 8, a last page holding 2 lines gets
                // empty tags 3 through 8.
                for (int i11 = rowcount + 1; i11 <= AppGlobal.LimitCount; i11++)
                {
                    tagName = "fymc" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "rate" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "sy" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "by" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");

                    tagName = "sl" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");

                    tagName = "je" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");


                    tagName = "qzsj" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");
                    tagName = "bz" + i11.ToString();

                    xmlRowData.Append("<" + tagName + "></" + tagName + ">");

                }

                // Offset lines are read once per page, filtered on this receipt and IsDelete = 0,
                // so deleted offsets are excluded and the sum is the same on every page.
                strSQLFilter = " and ReceID = " + receId.ToString() + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail tmpObjVO = new TbHSPROffsetPreDetail();
                tmpObjVO.SQLEx = strSQLFilter;
                DataTable tmpObjTable4 = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref tmpObjVO);
                offsetTotal = 0;
                if (tmpObjTable4.Rows.Count > 0)
                {
                    for (int jj = 0; jj < tmpObjTable4.Rows.Count; jj++)
                    {
                        // offsetTotal is reset to 0 before summing OffsetAmount, so a receipt with
                        // no offset rows shows 0.
                        offsetTotal = offsetTotal + AppGlobal.StrToDec(tmpObjTable4.Rows[jj]["OffsetAmount"].ToString());
                    }
                }
                tmpObjTable4.Dispose();
                // The receivable total adds this receipt's carry-over to fees and late fees, e.g.
                // fees 190, late fees 5 and carry-over 10 give 205.
                receivableTotal = chargeTotal + lateFeeTotal + perSurplus;
                feeTotal = chargeTotal + lateFeeTotal;


                precRemainder = precAmount - offsetTotal;
                remainingSurplus = surplusAmount - perSurplus;

                // A non-empty payment mode from LoadChargeMode replaces the header's ChargeMode;
                // an empty result keeps the header value.
                string strCommPayMode = LoadChargeMode(receId, LoginSQLConnStr);
                if (strCommPayMode != "")
                {
                    chargeMode = strCommPayMode;
                }

                // memo is reused for the page remark and cleared here, so pages that are not last
                // carry no remark text.
                memo = "";


                //只有最后一页，才打印【大写】【小写】【说明】
                if (pageCount == 1)
                {
                    // Both total tags receive the same unformatted decimal string; no conversion
                    // to words happens here.
                    xmlRowData.Append("<dxss>" + receivableTotal.ToString() + "</dxss>");
                    xmlRowData.Append("<xxss>" + receivableTotal.ToString() + "</xxss>");
                    // The remark joins, with semicolons, the offset total, this carry-over, the
                    // carry-over balance and the payment mode.
                    memo = "本次冲抵金额:" + offsetTotal.ToString();
                    memo = memo + ";本次结转:" + perSurplus.ToString();
                    memo = memo + ";本次结转余额:" + surplusAmount.ToString();
                    memo = memo + ";收款方式:" + chargeMode;
                    // A receipt with IsDelete = 1 still prints, with the void marker appended to
                    // its remark.
                    if (isDelete == 1)
                    {
                        memo = memo + "(作废)";
                    }
                    xmlRowData.Append("<sm>" + memo + "</sm>");
                }
                else
                {
                    // With more than one page, only the page whose 1-based number equals pageCount
                    // gets totals and remark. Earlier pages get empty tags, so every page keeps
                    // the same tag set.
                    if ((pageIdx + 1) == pageCount)
                    {
                        xmlRowData.Append("<dxss>" + receivableTotal.ToString() + "</dxss>");
                        xmlRowData.Append("<xxss>" + receivableTotal.ToString() + "</xxss>");
                        memo = "本次冲抵金额:" + offsetTotal.ToString();
                        memo = memo + ";本次结转:" + perSurplus.ToString();
                        memo = memo + ";本次结转余额:" + surplusAmount.ToString();
                        memo = memo + ";收款方式:" + chargeMode;

                        if (isDelete == 1)
                        {
                            memo = memo + "(作废)";
                        }
                        xmlRowData.Append("<sm>" + memo + "</sm>");

                    }
                    else
                    {
                        xmlRowData.Append("<dxss></dxss>");
                        xmlRowData.Append("<xxss></xxss>");
                        xmlRowData.Append("<sm></sm>");
                    }
                }

                //收款人
                xmlRowData.Append("<skr>" + cashierName + "</skr>");

                // The ROW is closed after the cashier name, which appears on every page.
                xmlRowData.Append("</ROW>");
                //command

                //发票大写
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");

                //行政编号
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");

                //应收合计/合同
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");
                // Each AddNotPrintCell command names a cell by a row expression built on the
                // $RowNum$ placeholder and a column number. The placeholder is left unresolved
                // here, and the same command block is built for every page.
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");

                //应收合计/欠费
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>");

                //本次冲抵
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>");

                //本次结转
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>");

                //上次结转余额
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>");

                //收款人/打印次数
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>");
                xmlRowCommand.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>");

                // One TbReportReceipt record is inserted per page, each carrying the same receipt
                // number, customer and room.
                TbReportReceipt tmpObjVO1 = new TbReportReceipt();
                // int.Parse throws a FormatException if LoginCommID is not an integer.
                tmpObjVO1.CommID = int.Parse(LoginCommID);
                // PrintDate is the server's current day when the record is built, not the bill
                // date.
                tmpObjVO1.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                // UserCode is the caller's login code, not the userCode read from the header.
                tmpObjVO1.UserCode = LoginUserCode;
                tmpObjVO1.CustID = AppGlobal.StrToLong(custId);
                tmpObjVO1.RoomID = AppGlobal.StrToLong(roomId);
                tmpObjVO1.BillsSign = billsSign;
                // IsEmpty marks the record by receipt type, -1 for type 1 and -2 for type 3; for
                // any other type it is not assigned here.
                if (strReceiptType == "1")//新增时使用
                {
                    tmpObjVO1.IsEmpty = -1;
                }
                else
                {
                    if (strReceiptType == "3")
                    {
                        tmpObjVO1.IsEmpty = -2;
                    }
                }

                // The record holds the finished ROW string and the COMMAND block exactly as built
                // above.
                tmpObjVO1.Rowdata = xmlRowData.ToString();
                tmpObjVO1.CommandData = xmlRowCommand.ToString();

                // The insert runs inside the page loop, so an exception on one page stops the loop
                // after earlier pages were already inserted.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tmpObjVO1);
            }

        }



    }
}
