/*
 * Builds printable receipt pages and stores each one as a report record. CreReceiptPrintInvoiceALL
 * reads a fee or advance receipt header and turns the receipt's detail rows into a small table of
 * fee lines. It then walks that table two lines per page, writing each page as a ROW markup string
 * with digit-by-digit amount cells, a memo and a fixed set of AddNotPrintCell commands.
 * CreFeesConSignReceiptPrintAAll does the same for a consignment receipt, but hands the row layout
 * to the shared helpers CombRows and GetPageRow and picks header and footer templates by community
 * ID. Both methods insert one record per page through Report_Receipt_Base_Insert.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace ReportWebService
{
    /// <summary>
    /// 打印收据的方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成全部收据列印数据
        /// </summary>
        public void CreReceiptPrintInvoiceALL(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType)
        {
            // Header fields copied from the first header row. Each starts as an empty string, so
            // when no header row is found they stay empty and the pages are still built from them.
            string strToken = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strUserCode = "";
            string strUserName = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomSign = "";
            string strAuditUserName = "";
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strBillsDate = "";
            string strReceMemo = "";
            string strRenderCustName = "";
            // Running amounts. The sums are built over every detail row and then combined into
            // page totals, which come out the same on every page.
            decimal d_dec_PerSurplus;
            decimal d_dec_TotalAmount;
            decimal d_dec_SurplusAmount;
            decimal d_dec_SumPrecAmount;
            decimal d_dec_SumOffsetAmount;
            decimal d_dec_SumDueAmount;
            decimal d_dec_PrecAmount;
            decimal d_dec_PrecHisAmount;
            decimal dec_LastPerSurplus;
            decimal d_dec_LastSumPrecAmount;
            string[] d_arr_Token;
            string[] d_arr_HJ_Token;
            string[] d_arr_XJ_Token;
            // These locals are declared without initial values, so they are zeroed here. C#
            // rejects reading them otherwise, and the += sums below rely on starting at zero.
            d_dec_PerSurplus = 0;
            d_dec_TotalAmount = 0;
            d_dec_SurplusAmount = 0;
            d_dec_SumPrecAmount = 0;
            d_dec_SumOffsetAmount = 0;
            d_dec_SumDueAmount = 0;
            d_dec_PrecAmount = 0;
            d_dec_PrecHisAmount = 0;
            dec_LastPerSurplus = 0;
            d_dec_LastSumPrecAmount = 0;
            // Cell names for one digit position each, ordered from the smallest position upwards.
            // The HJ set holds the total in Chinese numerals and the XJ set holds it in figures.
            // All three arrays have six entries, which limits every amount laid out this way to
            // six characters once the decimal point is removed.
            d_arr_Token = new string[] { "f", "j", "y", "s", "b", "q" };
            d_arr_HJ_Token = new string[] { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq" };
            d_arr_XJ_Token = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq" };

            // Billing time text, set from BillsDate only when a header row exists.
            string strSHYM = "";

            long ReceiptID1 = ReceID;
            // CommID1 is the numeric community ID used in the detail filter below.
            int CommID1 = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;
            // Fixed to "1", which selects the period-merging path in the detail loop.
            string printType = "1";
            int iCount = 0;
            string FeesName = "";
            string FeesDueDate = "";
            string FeesStateDate = "";
            string FeesEndDate = "";

            long CostID = 0;
            long CustID = 0;
            long RoomID = 0;
            long HandID = 0;

            // The _Next values hold the following row's keys and dates during the look-ahead. The
            // _Pre values hold the current row's keys and dates, kept so the last row can compare
            // against them.
            long CostID_Next = 0;
            long CustID_Next = 0;
            long RoomID_Next = 0;

            long CostID_Pre = 0;
            long CustID_Pre = 0;
            long RoomID_Pre = 0;

            decimal ChargeAmount = 0;
            decimal LateFeeAmount = 0;
            decimal TotalAmount = 0;
            // Cz_ values carry the period and amounts of the fee line being assembled. They are
            // cleared each time a line is written out.
            string Cz_DueDate = "";
            string Cz_BeginDate = "";
            string Cz_EndDate = "";

            string Cz_BeginDate_Pre = "";
            string Cz_EndDate_Pre = "";

            string Cz_BeginDate_Next = "";
            string Cz_EndDate_Next = "";

            string StanMemo = "";
            string MeterSign = "";
            string FeesMemo = "";

            decimal Cz_LateFeeAmount = 0;
            decimal Cz_TotalAmount = 0;

            int iCol = 0;
            // Set true here and not changed later in this method, so every detail row becomes a
            // printed fee line.
            bool isPrint = true;

            DataRowCollection Rows;
            // 取得要打印的费用
            DataTable dtPrintDetail = null;
            // Only receipt types "1" and "3" load a header. For any other value dtPrintDetail
            // stays null.
            if (strReceiptType == "1")
            {
                // The header filter is keyed on ReceID alone. The advance branch below does the
                // same against the advance receipt table.
                TbHSPRFeesReceipts TbD = new TbHSPRFeesReceipts();
                TbD.ReceID = ReceiptID1;
                dtPrintDetail = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref TbD);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts TbD = new TbHSPRAdvanceFeesReceipts();
                TbD.ReceID = ReceiptID1;
                dtPrintDetail = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref TbD);
            }
            // Only the first row is read. Any further rows returned for this ReceID are ignored.
            if (dtPrintDetail != null && dtPrintDetail.Rows.Count > 0)
            {
                //收据备注
                Rows = dtPrintDetail.Rows;
                DataRow row = Rows[0];
                strReceMemo = row["ReceMemo"].ToString();
                //收据号
                strBillsSign = row["BillsSign"].ToString();
                //客户ID
                strCustID = row["CustID"].ToString();
                //房间ID
                strRoomID = row["RoomID"].ToString();
                //交费方式
                strChargeMode = row["ChargeMode"].ToString();
                //操作员代码
                strUserCode = row["UserCode"].ToString();

                // The operator name later goes into the skr cell of each page.
                strUserName = row["UserName"].ToString();
                //收款时间
                strBillsDate = AppGlobal.StrDateToDate(row["BillsDate"].ToString());
                //打印次数
                strPrintTimes = row["PrintTimes"].ToString();
                //客户名称
                strCustName = row["CustName"].ToString();
                //房间代号
                strRoomSign = row["RoomSign"].ToString();
                //稽核员姓名
                strAuditUserName = row["AuditUserName"].ToString();
                //本次结转
                d_dec_PerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                //代付人姓名
                strRenderCustName = row["RenderCustName"].ToString();
                //收款人姓名
                if (strRenderCustName == "")
                {
                    // The payer name falls back to the customer name when no separate payer is
                    // recorded.
                    strRenderCustName = strCustName;
                }
                //剩余结转
                d_dec_SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                //本次冲抵额
                d_dec_PrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                //作废
                IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());
                //开户银行
                strBillBankName = row["BillBankName"].ToString();
                //银行账号
                strBankAccount = row["BankAccount"].ToString();
                //付款原因
                strReferReason = row["ReferReason"].ToString();

                // The "hh" format gives a 12-hour clock with no AM/PM marker.
                strSHYM = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                // iCol takes the print count as a number.
                iCol = AppGlobal.StrToInt(row["PrintTimes"].ToString());
            }

            // A receipt with no recorded operator falls back to the current login's user code.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            // The table is disposed only after every header field has been copied to locals, so
            // nothing below reads it.
            if (dtPrintDetail != null) { dtPrintDetail.Dispose(); }

            #region 计算每项费用的结束月份
            // One row per printed fee line. fy takes the cost name, dw the rounded StanAmount with
            // its unit, sl the Num value with ㎡, qj the period and je the amount, all stored as
            // text.
            DataTable dtFeeDetail = new DataTable();
            dtFeeDetail.Columns.Add("fy", typeof(string));
            dtFeeDetail.Columns.Add("dw", typeof(string));
            dtFeeDetail.Columns.Add("sl", typeof(string));
            dtFeeDetail.Columns.Add("qj", typeof(string));
            dtFeeDetail.Columns.Add("je", typeof(string));

            // Detail filter for this community and receipt. Both values are numbers, so the
            // fragment holds only digits and keywords. The details are read the same way whether
            // the receipt type is "1" or "3".
            string strSql_Print = " and CommID = " + CommID1.ToString() + " and ReceID = " + ReceiptID1.ToString() + "  ";
            //加载已选择的费用
            DataTable dtPrintDetail1 = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_DetailFilter(strSql_Print);
            Cz_BeginDate = "";
            Cz_EndDate = "";
            Cz_LateFeeAmount = 0;
            Cz_TotalAmount = 0;
            // The row count lets each row tell whether a next row exists for the look-ahead.
            int iDetailCount = dtPrintDetail1.Rows.Count;
            int i = 0;
            // Rows are taken in the order the filter returns them. The merge test only compares
            // neighbours, so periods must be adjacent in that order to be joined.
            foreach (DataRow rowResult in dtPrintDetail1.Rows)
            {
                CostID = AppGlobal.StrToLong(rowResult["CostID"].ToString());
                CustID = AppGlobal.StrToLong(rowResult["CustID"].ToString());
                RoomID = AppGlobal.StrToLong(rowResult["RoomID"].ToString());
                StanMemo = rowResult["StanMemo"].ToString();
                MeterSign = rowResult["MeterSign"].ToString();
                HandID = AppGlobal.StrToLong(rowResult["HandID"].ToString());
                FeesMemo = rowResult["FeesMemo"].ToString();
                FeesName = rowResult["CostName"].ToString();
                FeesDueDate = rowResult["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(rowResult["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(rowResult["FeesEndDate"].ToString());
                // Cz_DueDate is overwritten only when this row has a due date. Otherwise it keeps
                // the previous row's value.
                if (FeesDueDate != "")
                {
                    Cz_DueDate = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }

                ChargeAmount = AppGlobal.StrToDec(rowResult["ChargeAmount"].ToString());
                LateFeeAmount = AppGlobal.StrToDec(rowResult["LateFeeAmount"].ToString());
                // ChargeAmount goes into d_dec_LastSumPrecAmount and LateFeeAmount into
                // d_dec_SumPrecAmount. Both sums take every detail row, merged or not.
                d_dec_LastSumPrecAmount += ChargeAmount;
                d_dec_SumPrecAmount += LateFeeAmount;

                // The line amount for this row. For example, a charge of 120.00 plus a late fee of
                // 3.50 gives 123.50.
                TotalAmount = ChargeAmount + LateFeeAmount;

                if (printType == "1")
                {
                    // Merging of back-to-back billing periods. Every row except the last looks
                    // ahead to the next row. The last row instead looks back at the values saved
                    // in the *_Pre variables. Two rows merge only when CostID, CustID and RoomID
                    // all match and the next period begins exactly one day after this one ends.
                    if (i < (iDetailCount - 1))
                    {
                        // The next row is read directly by index. The i < iDetailCount - 1 guard
                        // keeps i + 1 inside the table.
                        DataRow resultRow_Next = dtPrintDetail1.Rows[i + 1];
                        CostID_Next = AppGlobal.StrToLong(resultRow_Next["CostID"].ToString());
                        CustID_Next = AppGlobal.StrToLong(resultRow_Next["CustID"].ToString());
                        RoomID_Next = AppGlobal.StrToLong(resultRow_Next["RoomID"].ToString());
                        Cz_BeginDate_Next = AppGlobal.StrDateToDate(resultRow_Next["FeesStateDate"].ToString());
                        Cz_EndDate_Next = AppGlobal.StrDateToDate(resultRow_Next["FeesEndDate"].ToString());
                        if (CostID_Next == CostID && CustID_Next == CustID && RoomID_Next == RoomID)
                        {
                            // Contiguous case: a period ending on the last day of one month and a
                            // next period starting on the first day of the following month pass,
                            // because end plus one day equals the next start.
                            if (AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(Cz_BeginDate_Next))
                            {
                                // The start date is set only once per run, so a chain of joined
                                // rows keeps the first row's start.
                                if (Cz_BeginDate == "")
                                {
                                    Cz_BeginDate = FeesStateDate;
                                }
                                Cz_EndDate = FeesEndDate;
                                Cz_LateFeeAmount += LateFeeAmount;
                                Cz_TotalAmount += TotalAmount;
                            }
                            else
                            {
                                // When the keys match but the dates leave a gap, this branch still
                                // extends the current run. The end date moves on, and each amount
                                // is added, or taken as this row's amount when the run is still at
                                // zero.
                                if (Cz_BeginDate == "")
                                {
                                    Cz_BeginDate = FeesStateDate;
                                }

                                Cz_EndDate = FeesEndDate;
                                if (Cz_LateFeeAmount != 0)
                                {
                                    Cz_LateFeeAmount += LateFeeAmount;
                                }
                                else
                                {
                                    Cz_LateFeeAmount = LateFeeAmount;
                                }
                                if (Cz_TotalAmount != 0)
                                {
                                    Cz_TotalAmount += TotalAmount;
                                }
                                else
                                {
                                    Cz_TotalAmount = TotalAmount;
                                }   
                            }
                        }
                        else
                        {
                            // A different cost, customer or room restarts the run from this row
                            // alone.
                            Cz_BeginDate = FeesStateDate;
                            Cz_EndDate = FeesEndDate;
                            Cz_LateFeeAmount = LateFeeAmount;
                            Cz_TotalAmount = TotalAmount;
                        }
                        //更改分段之前条件
                        CostID_Pre = CostID;
                        CustID_Pre = CustID;
                        RoomID_Pre = RoomID;

                        // The current row's dates are saved so the last row can test its start
                        // date against them.
                        Cz_BeginDate_Pre = FeesStateDate;
                        Cz_EndDate_Pre = FeesEndDate;

                        // The next-row values are cleared after use. Each look-ahead reads them
                        // afresh from the following row.
                        CostID_Next = 0;
                        CustID_Next = 0;
                        RoomID_Next = 0;

                        Cz_BeginDate_Next = "";
                        Cz_EndDate_Next = "";
                    }
                    else
                    {
                        // Last row: it is compared with the saved previous row instead of a next
                        // one. If the keys match and its start is one day after the saved end, it
                        // joins the current run. Any other case starts a new run from this row.
                        if (CostID_Pre == CostID && CustID_Pre == CustID && RoomID_Pre == RoomID)
                        {
                            if (AppGlobal.StrToDate(Cz_EndDate_Pre).AddDays(1) == AppGlobal.StrToDate(FeesStateDate))
                            {
                                if (Cz_BeginDate == "")
                                {
                                    Cz_BeginDate = FeesStateDate;
                                }
                                Cz_EndDate = FeesEndDate;
                                // A zero sum is treated as an empty run, so the amount is assigned
                                // rather than added. Adding to zero would give the same number.
                                if (Cz_LateFeeAmount != 0)
                                {
                                    Cz_LateFeeAmount += LateFeeAmount;
                                }
                                else
                                {
                                    Cz_LateFeeAmount = LateFeeAmount;
                                }
                                if (Cz_TotalAmount != 0)
                                {
                                    Cz_TotalAmount += TotalAmount;
                                }
                                else
                                {
                                    Cz_TotalAmount = TotalAmount;
                                }
                            }
                            else
                            {
                                Cz_BeginDate = FeesStateDate;
                                Cz_EndDate = FeesEndDate;
                                Cz_LateFeeAmount = LateFeeAmount;
                                Cz_TotalAmount = TotalAmount;
                            }
                        }
                        else
                        {
                            Cz_BeginDate = FeesStateDate;
                            Cz_EndDate = FeesEndDate;
                            Cz_LateFeeAmount = LateFeeAmount;
                            Cz_TotalAmount = TotalAmount;
                        }
                    }
                }
                else
                {
                    Cz_BeginDate = FeesStateDate;
                    Cz_EndDate = FeesEndDate;
                    Cz_LateFeeAmount = LateFeeAmount;
                    Cz_TotalAmount = TotalAmount;
                }
                //如果遇到不用显示的费项就跳过
                if (isPrint)
                {
                    // Each printed fee line is built from the current Cz run, so its period and
                    // amount are those of the run and not of the single row.
                    DataRow drFeeDetail = dtFeeDetail.NewRow();
                    drFeeDetail["fy"] = FeesName;
                    // dw comes from the StanAmount entry in StanMemo and is rounded to two places,
                    // so "2.456" becomes "2.46元/㎡". When the entry is empty, the per-month suffix
                    // 元/月 is used instead.
                    string dw = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                    if (dw != "")
                    {
                        dw = System.Math.Round(AppGlobal.StrToDec(dw), 2) + "元/㎡";
                    }
                    else
                    {
                        dw = System.Math.Round(AppGlobal.StrToDec(dw), 2) + "元/月";
                    }

                    drFeeDetail["dw"] = dw;
                    // The quantity always gets the ㎡ suffix, even on lines priced per month.
                    drFeeDetail["sl"] = AppGlobal.GetStanMemoValue(StanMemo, "Num") + "㎡";

                    // Only the month of the end date is printed, and no year. A period running
                    // from 2023-11 to 2024-02 therefore shows as "2023/11--2".
                    drFeeDetail["qj"] = AppGlobal.StrToDate(Cz_BeginDate).Year + "/" + AppGlobal.StrToDate(Cz_BeginDate).Month + "--" + AppGlobal.StrToDate(Cz_EndDate).Month;
                    
                    // je holds the run total as the decimal's own text. The page code later
                    // reformats it with two decimals.
                    drFeeDetail["je"] = Cz_TotalAmount.ToString();
                    dtFeeDetail.Rows.Add(drFeeDetail);
                    // AcceptChanges marks the added row as unchanged. The table is only read after
                    // this point.
                    dtFeeDetail.AcceptChanges();

                    // iCount counts the printed lines. Clearing the Cz values makes the next row
                    // start a new run, so with isPrint always true each detail row yields its own
                    // fee line.
                    iCount += 1;
                    Cz_BeginDate = "";
                    Cz_EndDate = "";
                    Cz_LateFeeAmount = 0;
                    Cz_TotalAmount = 0;
                }
                i++;
            }
            // The detail table is no longer needed. The rest of the method works from dtFeeDetail.
            dtPrintDetail1.Dispose();
            #endregion
            int iMaxCol = 0;
            // Each receipt page holds two fee lines, so the page count is the number of fee lines
            // divided by two, rounded up. For example, 5 fee lines give 3 pages.
            if (dtFeeDetail.Rows.Count % 2 == 0)
            {
                iMaxCol = dtFeeDetail.Rows.Count / 2;
            }
            else
            {
                iMaxCol = dtFeeDetail.Rows.Count / 2 + 1;
            }


            // One stored page per pass. With no fee lines, iMaxCol is 0 and nothing is inserted.
            for (int ic = 0; ic < iMaxCol; ic++)
            {
                // Fresh builders are made for each page, so each inserted record holds only its
                // own page.
                StringBuilder RowHeadValues = new StringBuilder("");
                StringBuilder CommandValues = new StringBuilder("");

                // This is the exclusive upper index of the fee lines on this page, capped at the
                // row count so that the last page of an odd count carries only one line.
                int iColMax = (ic + 1) * 2;
                if (iColMax > dtFeeDetail.Rows.Count)
                {
                    iColMax = dtFeeDetail.Rows.Count;
                }

                // Every page repeats the header: the customer name with the room sign in brackets,
                // and the billing date split into year, month and day cells.
                RowHeadValues.Append("<ROW>");
                // Escape replaces the XML special characters with entities, so a name such as A&B
                // is written as A&amp;B.
                RowHeadValues.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
                RowHeadValues.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                RowHeadValues.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                RowHeadValues.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");

                // index numbers the slots on this page, 1 or 2, and becomes the suffix of each
                // cell name: fymc1, dw1 and so on for the first line, and fymc2 and so on for the
                // second.
                int index = 0;
                for (int i1 = ic * 2; i1 < iColMax; i1++)
                {
                    index++;
                    strToken = "fymc" + index.ToString();
                    RowHeadValues.Append("<" + strToken + ">" + System.Security.SecurityElement.Escape(dtFeeDetail.Rows[i1]["fy"].ToString()) + "</" + strToken + ">");
                    strToken = "dw" + index.ToString();
                    RowHeadValues.Append("<" + strToken + ">" + dtFeeDetail.Rows[i1]["dw"].ToString() + "</" + strToken + ">");
                    strToken = "sl" + index.ToString();
                    RowHeadValues.Append("<" + strToken + ">" + dtFeeDetail.Rows[i1]["sl"].ToString() + "</" + strToken + ">");
                    strToken = "qj" + index.ToString();
                    RowHeadValues.Append("<" + strToken + ">" + dtFeeDetail.Rows[i1]["qj"].ToString() + "</" + strToken + ">");

                    // The amount string has its decimal point removed and is laid out from the
                    // last character backwards, so the last digit goes to the "f" cell, the one
                    // before it to "j", then "y", "s", "b", "q". For example "123.45" becomes
                    // "12345": f=5, j=4, y=3, s=2, b=1. The amount is first written with two decimal
                    // places, and only as many digits as d_arr_Token has cells are laid out.
                    char[] _iLetter2 = AppGlobal.StrToDec(dtFeeDetail.Rows[i1]["je"].ToString()).ToString("0.00").Replace(".", "").ToCharArray();

                    // The loop stops at the first character or after six cells, whichever comes
                    // first. An amount of 3.00 gives "300" and fills only f, j and y, so s, b and
                    // q are not written for that line.
                    for (int k2 = _iLetter2.Length - 1; k2 >= 0 && _iLetter2.Length - 1 - k2 < d_arr_Token.Length; k2--)
                    {
                        strToken = d_arr_Token[_iLetter2.Length - 1 - k2] + index.ToString();
                        RowHeadValues.Append("<" + strToken + ">" + _iLetter2[k2].ToString() + "</" + strToken + ">");
                    }
                }

                //把为空的填满
                for (int i2 = index + 1; i2 < 3; i2++)
                {
                    // Slots from index + 1 up to 2 are padded. A one-line page gets empty tags for
                    // every slot-2 cell, including the six digit cells. With two lines, index is 2
                    // and no padding is written.
                    strToken = "fymc" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "dw" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "sl" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "qj" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "q" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "b" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "s" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "y" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "j" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                    strToken = "f" + i2.ToString();
                    RowHeadValues.Append("<" + strToken + "></" + strToken + ">");
                }

                // Offset details for this receipt that are not deleted. The query is the same on
                // every page, so each page gets the same offset sum.
                string strSql = " and ReceID = " + ReceiptID1 + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail TbF1 = new TbHSPROffsetPreDetail();
                TbF1.SQLEx = strSql;

                //打印本次抵消上收的款
                DataTable dtPreDetail = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref TbF1);

                // The offset sum is reset before it is summed, because this query runs again for
                // every page. Without the reset, the amount would pile up across pages.
                d_dec_SumOffsetAmount = 0;
                if (dtPreDetail.Rows.Count > 0)
                {
                    for (int i2 = 0; i2 < dtPreDetail.Rows.Count; i2++)
                    {
                        d_dec_SumOffsetAmount += AppGlobal.StrToDec(dtPreDetail.Rows[i2]["OffsetAmount"].ToString());
                    }
                }
                dtPreDetail.Dispose();
                // The total is the sum of the charge amounts, plus the late fees, plus this
                // receipt's carry-over (PerSurplus). These sums are built up over all detail
                // lines, not per page. The offset amount is shown in the memo but is not added
                // into the total.
                d_dec_TotalAmount = d_dec_SumPrecAmount + d_dec_LastSumPrecAmount + d_dec_PerSurplus;
                // The due sum is the two sums without the carry-over. For example, charges of 300
                // and late fees of 10 give 310, while the total with a carry-over of 5 is 315.
                d_dec_SumDueAmount = d_dec_SumPrecAmount + d_dec_LastSumPrecAmount;

                // This receipt's PrecAmount minus the offsets. For example, 100 minus 40 gives 60.
                d_dec_PrecHisAmount = d_dec_PrecAmount - d_dec_SumOffsetAmount;

                // The remaining surplus minus this receipt's carry-over. For example, 50 minus 5
                // gives 45.
                dec_LastPerSurplus = d_dec_SurplusAmount - d_dec_PerSurplus;
                // A non-empty charge mode from LoadChargeMode replaces the one read from the
                // header.
                string payname = LoadChargeMode(ReceiptID1, LoginSQLConnStr);
                if (payname != "")
                {
                    strChargeMode = payname;
                }

                // FeesMemo still holds the last detail row's memo from the loop, so it is cleared
                // before the page memo is built.
                FeesMemo = "";

                // The total is written in Chinese numerals and in figures by the same
                // right-to-left digit layout, and the same six-cell limit applies.
                char[] _iDigital1 = AppGlobal.GetNumCHN(d_dec_TotalAmount.ToString()).ToCharArray();
                // The Chinese form comes from AppGlobal.GetNumCHN applied to the total's text. The
                // figure form uses the decimal's own text with the point removed and no fixed two
                // places, so "88.50" gives f=0, j=5, y=8, s=8, while "88.5" gives f=5, j=8, y=8.
                string str = d_dec_TotalAmount.ToString().Replace(".", "");
                char[] _iLetter1 = str.ToCharArray();
                // The grand total goes only on the last page. Earlier pages get empty total cells.
                if (iMaxCol == 1)
                {
                    // A single page is also the last page, so this branch writes the same cells as
                    // the last-page branch below.
                    for (int j = _iDigital1.Length - 1; j >= 0 && _iDigital1.Length - 1 - j < d_arr_HJ_Token.Length; j--)
                    {
                        RowHeadValues.Append("<" + d_arr_HJ_Token[_iDigital1.Length - 1 - j] + ">" + _iDigital1[j].ToString() + "</" + d_arr_HJ_Token[_iDigital1.Length - 1 - j] + ">");
                    }

                    for (int k1 = _iLetter1.Length - 1; k1 >= 0 && _iLetter1.Length - 1 - k1 < d_arr_XJ_Token.Length; k1--)
                    {
                        RowHeadValues.Append("<" + d_arr_XJ_Token[_iLetter1.Length - 1 - k1] + ">" + _iLetter1[k1].ToString() + "</" + d_arr_XJ_Token[_iLetter1.Length - 1 - k1] + ">");
                    }
                }
                else
                {
                    if ((ic + 1) == iMaxCol)
                    {
                        for (int j = _iDigital1.Length - 1; j >= 0 && _iDigital1.Length - 1 - j < d_arr_HJ_Token.Length; j--)
                        {
                            RowHeadValues.Append("<" + d_arr_HJ_Token[_iDigital1.Length - 1 - j] + ">" + _iDigital1[j].ToString() + "</" + d_arr_HJ_Token[_iDigital1.Length - 1 - j] + ">");
                        }

                        for (int k1 = _iLetter1.Length - 1; k1 >= 0 && _iLetter1.Length - 1 - k1 < d_arr_XJ_Token.Length; k1--)
                        {
                            RowHeadValues.Append("<" + d_arr_XJ_Token[_iLetter1.Length - 1 - k1] + ">" + _iLetter1[k1].ToString() + "</" + d_arr_XJ_Token[_iLetter1.Length - 1 - k1] + ">");
                        }
                    }
                    else
                    {
                        // Middle pages get every total cell as an empty tag: six Chinese-numeral
                        // cells and six figure cells.
                        RowHeadValues.Append("<dxf></dxf>");
                        RowHeadValues.Append("<dxj></dxj>");
                        RowHeadValues.Append("<dxy></dxy>");
                        RowHeadValues.Append("<dxs></dxs>");
                        RowHeadValues.Append("<dxb></dxb>");
                        RowHeadValues.Append("<dxq></dxq>");

                        RowHeadValues.Append("<xxf></xxf>");
                        RowHeadValues.Append("<xxj></xxj>");
                        RowHeadValues.Append("<xxy></xxy>");
                        RowHeadValues.Append("<xxs></xxs>");
                        RowHeadValues.Append("<xxb></xxb>");
                        RowHeadValues.Append("<xxq></xxq>");
                    }
                }

                // The memo shows the offset sum, this receipt's carry-over and the remaining
                // surplus, for example "本次冲抵金额:40;本次结转:5;本次结转余额:50".
                FeesMemo = "本次冲抵金额:" + d_dec_SumOffsetAmount.ToString();
                FeesMemo = FeesMemo + ";本次结转:" + d_dec_PerSurplus.ToString();
                FeesMemo = FeesMemo + ";本次结转余额:" + d_dec_SurplusAmount.ToString();
                // Only IsDelete equal to 1 adds the voided mark. Any other value leaves the memo
                // as it is.
                if (IsDelete == 1)
                {
                    FeesMemo = FeesMemo + "(作废)";
                }
                RowHeadValues.Append("<sm>" + FeesMemo + "</sm>");
                // skr takes the operator name from the receipt header, not the login user.
                RowHeadValues.Append("<skr>" + strUserName + "</skr>");

                // The row closes here. The AddNotPrintCell commands that follow are the same for
                // every page. Each holds an offset plus 11 times $RowNum$, then a second number
                // after the comma. $RowNum$ is stored as written and is not replaced in this
                // method.
                RowHeadValues.Append("</ROW>");
                // ==========================================
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 2+(11* $RowNum$)),2</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),2</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),23</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),25</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),27</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),28</COMMAND>");

                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),2</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),7</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),10</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),13</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),18</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),24</COMMAND>");

                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),18</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),19</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),20</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),21</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),22</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),23</COMMAND>");

                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),2</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),6</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),8</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),10</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),12</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),14</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),16</COMMAND>");

                CommandValues.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),2</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),11</COMMAND>");
                CommandValues.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),19</COMMAND>");

                // ==========================================
                TbReportReceipt TbR = new TbReportReceipt();
                // int.Parse throws a FormatException when LoginCommID is not a whole number.
                TbR.CommID = int.Parse(LoginCommID);
                // PrintDate is today's date in yyyy-MM-dd form, not the billing date.
                TbR.PrintDate = (DateTime.Now).ToString("yyyy-MM-dd");
                TbR.UserCode = LoginUserCode;
                // The customer and room IDs come from the header row's text.
                TbR.CustID = AppGlobal.StrToLong(strCustID);
                TbR.RoomID = AppGlobal.StrToLong(strRoomID);
                TbR.BillsSign = strBillsSign;
                // IsEmpty marks where the stored page came from: -1 for a normal fee receipt and
                // -3 … -2 for an advance receipt. The page is stored as -2 when strReceiptType is
                // "3". Any other receipt type leaves IsEmpty unset. An unexpected type also leaves
                // dtPrintDetail null, so no header fields are read.
                if (strReceiptType == "1")
                {
                    TbR.IsEmpty = -1;
                }
                else if (strReceiptType == "3")
                {
                    TbR.IsEmpty = -2;
                }
                // Rowdata and CommandData carry this page's markup and commands. The insert below
                // stores one record per page.
                TbR.Rowdata = RowHeadValues.ToString();
                TbR.CommandData = CommandValues.ToString();

                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref TbR);
            }
        }

        /// <summary>
        /// 2010-8-5，生成全部专用发票列印数据
        /// </summary>
        public void CreFeesConSignReceiptPrintAAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Receipt fields read from the consignment header row. Several of them are set to
            // fixed empty strings below instead of being read.
            string ReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string strUserName = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string AuditUserName = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            string BillsDate = "";
            string RenderCustName = "";
            // Some of these sums are passed by ref to CombRows, and C# requires ref arguments to
            // be definitely assigned, which is one reason they are zeroed here.
            decimal d_dec_BillsAmount;
            decimal d_dec_PrepaidAmount;
            decimal d_dec_TotalAmount;
            decimal d_dec_SurplusAmount;
            decimal d_dec_SumPrecAmount;
            decimal d_dec_SumOffsetAmount;
            decimal d_dec_SumDueAmount;
            decimal d_dec_PrecAmount;
            decimal d_dec_PrecHisAmount;
            decimal dec_ThisPerSurplus;
            decimal dec_LastSumPrecAmount;
            decimal dec_LastPerSurplus;
            d_dec_BillsAmount = 0;
            d_dec_PrepaidAmount = 0;
            d_dec_TotalAmount = 0;
            d_dec_SurplusAmount = 0;
            d_dec_SumPrecAmount = 0;
            d_dec_SumOffsetAmount = 0;
            d_dec_SumDueAmount = 0;
            d_dec_PrecAmount = 0;
            d_dec_PrecHisAmount = 0;
            dec_ThisPerSurplus = 0;
            dec_LastSumPrecAmount = 0;
            dec_LastPerSurplus = 0;
            //用于版头
            string CommName1 = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CommNickCom = CorpName;
            string strSHYM = "";

            long ReceiptID1 = ReceID;
            int CommID1 = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;

            #region 加载收据信息
            // Header filter for the consignment receipt, keyed on ReceID.
            TbHSPRFeesConSign TbD = new TbHSPRFeesConSign();
            TbD.ReceID = ReceiptID1;

            DataTable dtReceipt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref TbD);
            // Only the first header row is read. With none, the fields keep their empty defaults.
            if (dtReceipt.Rows.Count > 0)
            {
                //收据备注
                DataRow rowReceipt = dtReceipt.Rows[0];
                ReceMemo = rowReceipt["ReceMemo"].ToString();
                //收据号
                BillsSign = rowReceipt["BillsSign"].ToString();
                //客户ID
                CustID = rowReceipt["CustID"].ToString();
                //房间ID
                RoomID = rowReceipt["RoomID"].ToString();
                //交费方式
                ChargeMode = rowReceipt["ChargeMode"].ToString();
                //操作员代码
                UserCode = rowReceipt["UserCode"].ToString();
                //操作员姓名
                strUserName = rowReceipt["UserName"].ToString();
                //收款时间
                BillsDate = rowReceipt["BillsDate"].ToString();
                //打印次数
                PrintTimes = rowReceipt["PrintTimes"].ToString();
                //客户名称
                CustName = rowReceipt["CustName"].ToString();
                //房间代号
                RoomSign = rowReceipt["RoomSign"].ToString();
                //稽核员姓名
                AuditUserName = "";
                //本次结转
                dec_ThisPerSurplus = AppGlobal.StrToDec(rowReceipt["PerSurplus"].ToString());
                //代付人姓名
                RenderCustName = "";
                //收款人姓名
                if (RenderCustName == "")
                {
                    // RenderCustName is set to an empty string just above, so the payer name is
                    // always the customer name here.
                    RenderCustName = CustName;
                }
                //剩余结转
                d_dec_SurplusAmount = AppGlobal.StrToDec(rowReceipt["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(rowReceipt["UseRepID"].ToString());
                //本次冲抵额
                d_dec_PrecAmount = AppGlobal.StrToDec(rowReceipt["PrecAmount"].ToString());
                //作废
                IsDelete = AppGlobal.StrToInt(rowReceipt["IsDelete"].ToString());

                //开户银行
                BillBankName = "";
                //银行账号
                BankAccount = "";
                //付款原因
                ReferReason = "";

                strSHYM = AppGlobal.StrToDate(rowReceipt["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            // An empty operator code falls back to the login user's code.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            dtReceipt.Dispose();

            #endregion

            //创建空表
            DataTable dtPrint = CreDataTableTemp();

            #region 将费用加载到PrintTable
            // Loads this receipt's detail rows by community and receipt ID.
            DataTable dtFixDetail = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID1, ReceiptID1, 4);
            // These builders are still empty when their text is passed to CombRows, so it receives
            // two empty strings.
            StringBuilder RowHeadValues = new StringBuilder("");
            StringBuilder CommandValues = new StringBuilder("");
            // CombRows fills dtPrint with the printable fee rows and builds up the sums passed by
            // reference. Those sums are read after this call, so this step must come before the
            // totals are worked out below.
            CombRows(dtFixDetail, "1", LoginCommID, RowHeadValues.ToString(), CommandValues.ToString(), ref dtPrint,
                ref d_dec_SumPrecAmount, ref dec_LastSumPrecAmount, ref d_dec_SumOffsetAmount, ref d_dec_SumDueAmount, LoginSQLConnStr);
            dtFixDetail.Dispose();
            #endregion

            #region 版头&角标&备注 参数处理
            // The page header is made from the corporation name followed by the community name.
            string RepHead = CommNickCom + CommName1 + "专用收据";

            // The prepaid amount from LoadPreAmount is subtracted from PrecAmount on each page to
            // give d_dec_PrecHisAmount.
            d_dec_PrepaidAmount = LoadPreAmount(CommID1, ReceiptID1, LoginSQLConnStr);
            string payname = LoadChargeMode(ReceiptID1, LoginSQLConnStr);
            if (payname != "")
            {
                ChargeMode = payname;
            }

            // The print count as a number decides whether a reprint note is fetched and whether
            // the fee-title row height is set to 0.
            int i_PrintTimes = AppGlobal.StrToInt(PrintTimes);
            string Pager_Memo = "";
            //补打提示
            int BillType = 1;
            // A history note is fetched only when the receipt has been printed more than once, so
            // first prints carry no reprint note.
            if (i_PrintTimes > 1)
            {
                // GetPrintHis gets the receipt, community, bill number, print count and bill type,
                // and its text is passed to GetPageRow as Pager_Memo.
                Pager_Memo = GetPrintHis(ReceiptID1, CommID1, BillsSign, i_PrintTimes, BillType, LoginSQLConnStr);
            }

            //计算共有几页
            int Pages = 0;
            // Ten fee rows fit on each page, or six for communities whose ID starts with "1256".
            // The page count is rounded up, so 11 rows at 10 per page give 2 pages. An empty
            // dtPrint gives 0 pages, and then nothing is stored.
            int RowCount = 10;
            // Substring(0, 4) needs the community ID to have at least four characters. A shorter
            // ID throws here.
            if (CommID1.ToString().Substring(0, 4) == "1256")
            {
                // Six rows per page for "1256" communities. For example, 7 rows give 2 pages here
                // instead of 1.
                RowCount = 6;
            }
            if ((dtPrint.Rows.Count % RowCount) == 0)
            {
                Pages = dtPrint.Rows.Count / RowCount;
            }
            else
            {
                Pages = dtPrint.Rows.Count / RowCount + 1;
            }

            string RowHead = "<head>$RepHead$</head>";
            // This Substring(0, 4) call also needs LoginCommID to have at least four characters.
            // Communities starting with "1862" get the bare name plus a RoomSign cell, and all
            // others get a labelled customer name.
            if (LoginCommID.Substring(0, 4) == "1862")
            {
                RowHead = RowHead + "<yqr>$CustName$</yqr>" + "<RoomSign>" + RoomSign + "</RoomSign>";
            }
            else
            {
                RowHead = RowHead + "<yqr>客户名称：$CustName$</yqr>";
            }
            // These two exact community IDs get an empty billing-date cell in the header.
            if (LoginCommID == "125001" || LoginCommID == "125801")
            {
                RowHead = RowHead + "<skrq></skrq>";
            }
            else
            {
                RowHead = RowHead + "<skrq>$F_BillsDate$</skrq>";
            }
            // The page number suffix is shown only when the receipt spans more than one page.
            if (Pages == 1)
            {
                RowHead = RowHead + "<pjh>No.$BillsSign$</pjh>";
            }
            else
            {
                RowHead = RowHead + "<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>";
            }

            // The $...$ tokens are placeholders that GetPageRow fills in with the values passed to
            // it.
            string CommData =
                "<dxys>$SumDueAmount$</dxys>" + "<xxys>$SumDueAmount$</xxys>" +
                "<dxss>$PaidAmount$</dxss>" + "<xxss>$PaidAmount$</xxss>" +
                "<dxcx>$SumWaivAmount$</dxcx>" + "<xxcx>$SumWaivAmount$</xxcx>" +
                "<scyjye>$LastSumPrecAmount$</scyjye>" + "<bccd>$OffsetPrecAmount$</bccd>" + "<bcyjye>$ThisSumPrecAmount$</bcyjye>" +
                "<scjzye>$LastPerSurplus$</scjzye>" + "<bcjz>$ThisPerSurplus$</bcjz>" +
                "<skfs>$ChargeMode$</skfs>" + "<fkyh>$BankName$</fkyh>" + "<zh>$BankAccount$</zh>";

            // As in CommData, the cells hold $...$ placeholders for GetPageRow. The footer always
            // has the memo and operator, and the branches below add the time and payer cells.
            string FootMemo = "<zbz>$ReceMemo$</zbz>" +
                      "<skr>$UserName$</skr>";

            // 125001 gets empty time and payer cells, and 125801 gets an empty time with the
            // payer. Communities starting with "1862" get a bare billing date and no payer cell,
            // and all others get a labelled date and the payer.
            if (LoginCommID == "125001")
            {
                FootMemo = FootMemo + "<sksj></sksj>" + "<jkr2></jkr2>";
            }
            else if (LoginCommID == "125801")
            {
                FootMemo = FootMemo + "<sksj></sksj>" + "<jkr2>$RenderCustName$</jkr2>";
            }
            else if (LoginCommID.Substring(0, 4) == "1862")
            {
                FootMemo = FootMemo + "<sksj>$BillsDate$</sksj>";
            }
            else
            {
                FootMemo = FootMemo + "<sksj>收款时间:$BillsDate$</sksj>" + "<jkr2>$RenderCustName$</jkr2>";
            }

            // The two arrays line up by position, ten entries each, for example "dybh" beside
            // "RoomSign" and "je" beside "TotalAmount". A change to one needs the matching change
            // in the other.
            string[] fields = { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
            string[] strExport = { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount",
                           "Memo"};
            #endregion

            // One stored page per pass. When Pages is 0, the loop does not run.
            for (int j = 0; j < Pages; j++)
            {

                StringBuilder RowHeadValues1 = new StringBuilder("");
                StringBuilder CommandValues1 = new StringBuilder("");
                // These values do not depend on j. They are worked out the same way on every page.
                d_dec_TotalAmount = dec_LastSumPrecAmount + d_dec_SumOffsetAmount + dec_ThisPerSurplus;
                // The total and the bills amount share the offset term. For example, with 300, 20
                // and 5 the total is 325, and with a SumPrecAmount of 50 the bills amount is 70.
                d_dec_BillsAmount = d_dec_SumPrecAmount + d_dec_SumOffsetAmount;

                // PrecAmount minus the prepaid amount. For example, 100 minus 30 gives 30 less
                // than PrecAmount, that is 70.
                d_dec_PrecHisAmount = d_dec_PrecAmount - d_dec_PrepaidAmount;
                // The remaining surplus minus this receipt's carry-over. For example, 30 minus 5
                // gives 25.
                dec_LastPerSurplus = d_dec_SurplusAmount - dec_ThisPerSurplus;

                // GetPageRow gets the page index j, the page count and the rows per page, and
                // fills the two builders by ref. The commands below are appended after its output.
                GetPageRow(dtPrint, Pages, j, RowCount, ref RowHeadValues1, ref CommandValues1,
                    RepHead, CommName1, CustName, RoomSign, BillsDate, BillsSign, d_dec_BillsAmount, d_dec_TotalAmount,
                    d_dec_SumDueAmount, d_dec_PrecAmount, d_dec_PrepaidAmount, d_dec_PrecHisAmount,
                    dec_LastPerSurplus, dec_ThisPerSurplus, d_dec_SurplusAmount, ChargeMode, BillBankName, BankAccount, ReceMemo,
                    strUserName, RenderCustName, ReferReason, AuditUserName, Pager_Memo, i_PrintTimes, IsDelete, CommID1,
                    RowHead, CommData, FootMemo,
                    fields, strExport, true);

                //如果是第一次打印，则去掉费用项标题的行高，节约收据总高度
                if (i_PrintTimes == 1)
                {
                    // Each page block is 24 rows high, so the fee-title row of page j is at 22 +
                    // 24*j. For example, page 1 (j=1) uses row 46.
                    int iRow = ((22 + (j * 24)));
                    // This command carries a computed row number, unlike the page-relative
                    // commands below, which use $RowNum$.
                    CommandValues1.Append("<COMMAND> SetRowHeight " + iRow + ",0</COMMAND>");
                }
                //如果分页打印，本页不是最后一页，则去掉表格线下端的空格
                if (Pages > 1)
                {
                    // Rows 15 to 17 of each block are hidden on every page except the last, so
                    // that the blank space under the table shows only at the end.
                    if ((j + 1) < Pages)
                    {
                        CommandValues1.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
                        CommandValues1.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
                        CommandValues1.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
                    }
                }
                // Communities whose ID starts with "1258" get a logo image command in each page
                // block, at row 1 plus 24 times $RowNum$.
                if (LoginCommID.Substring(0, 4) == "1258")
                {
                    CommandValues1.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
                }
                // A new TbR is made for each page. RepID is 0 and PrintTimes is 1 on every stored
                // page.
                TbReportReceipt TbR = new TbReportReceipt();
                TbR.CommID = CommID1;
                TbR.RepID = 0;
                // Here PrintDate is the billing date, unlike the normal receipt, which uses
                // today's date.
                TbR.PrintDate = BillsDate;
                TbR.CustID = AppGlobal.StrToLong(CustID);
                TbR.RoomID = AppGlobal.StrToLong(RoomID);
                TbR.PrintTimes = 1;
                TbR.UserCode = LoginUserCode;
                TbR.BillsSign = BillsSign;
                // IsEmpty is -2 for every consignment page, the same value the first method uses
                // for receipt type "3".
                TbR.IsEmpty = -2;
                TbR.Rowdata = RowHeadValues1.ToString();
                TbR.CommandData = CommandValues1.ToString();

                // Each page is inserted as soon as it is built, so an exception on a later page
                // leaves the earlier pages stored.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref TbR);
            }

        }
    }
}
