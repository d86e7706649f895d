/*
 * Turns one receipt into printable report records, one record per page of up to five line items.
 * It reads a header row for the receipt and picks the source by receipt type: "1" uses the
 * fee-receipt source and "3" the advance-fee source. It then reads the detail rows and folds
 * neighbouring rows with the same cost, customer and room whose fee periods follow on day by day
 * into one line item. Totals come from every detail row and are printed only on the last page.
 * Each page becomes a tagged row string plus a fixed set of printer commands, and is saved through
 * Report_Receipt_Base_Insert.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Returns nothing; its only effect is the report rows it inserts. LoginCommID must be
        /// numeric text, because it is later passed to int.Parse, which throws FormatException
        /// otherwise. If strReceiptType is neither "1" nor "3", no header is read, so
        /// header-derived fields keep their empty or zero starting values.
        /// </summary>
        public void CreReceiptPrintCAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName,string strReceiptType)
        {
            //根据ReceID,生成一份打印工务配置表

            string Tag = "";
            string zReceMemo = "";
            string zBillSign = "";
            string zCustID = "";
            string zRoomID = "";
            string zChargeMode = "";
            string zUserCode = "";
            string zUserName = "";
            string zBillsDate = "";
            string zPrintTimes = "";
            string zCustName = "";
            string zRoomSign = "";
            string zBillBankName = "";
            string zBankAccount = "";
            string zReferReason = "";
            string zAuditUserName = "";
            string zRenderCustName = "";
            Decimal zSumChargeAmount = 0;
            Decimal zSumLateFeeAmount = 0;
            Decimal zPreSurplus = 0;
            Decimal zSumPreAmount = 0;
            Decimal zSurplusAmount = 0;
            Decimal zRoomPreAmount = 0;
            Decimal zOldSumAmount = 0;
            Decimal zPrecAmount1 = 0;
            Decimal zSumLeftAmount = 0;

            string zBillsDateTime = "";
            Int64 xReceID = ReceID;
            Int32 xCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 zUseRepID = 0;
            Int32 zIsDelete = 0;
            string cStart = "1";
            string zCostName = "";
            string zFeesDueDate = "";
            string zFeesStateDate = "";
            string zFeesEndDate = "";
            Int64 zCostID = 0;
            Int64 zCurCustID = 0;
            Int64 zCurRoomID = 0;
            Int64 zHandID = 0;
            Decimal zChargeAmount = 0;
            Decimal zLateFeeAmount = 0;
            Decimal zSumAmt = 0;
            string BillsDueDate = "";
            string zDetailRemark = "";
            string zMeterSign = "";
            string zFeesMemo = "";
            string zFeesStateDate1 = "";
            string zFeesEndDate1 = "";
            string zFeesStateDate2 = "";
            string zFeesEndDate2 = "";
            Int64 zCostID1 = 0;
            Int64 zCustID1 = 0;
            Int64 zRoomID1 = 0;
            Int64 zCostID2 = 0;
            Int64 zCustID2 = 0;
            Int64 zRoomID2 = 0;
            string zStartDegree = "";
            string zEndDegree = "";
            decimal zSumYJAmount = 0;
            decimal zSumChargeAmount1 = 0;
            Int32 zPrintCount = 0;
            string zMemo = "";

            // The same table variable first holds the header rows and, after disposal, the detail
            // rows.
            DataTable ReceiptTbl = null;
            DataTable ReceiptTbl1;
            DataRow sRow;
            DataRow vRow;

            ///根据不同的收据类型分别调用不同的函数读取数据   2015/1/14
            if (strReceiptType == "1")//普通收据
            {
                DBComTables.Charges.TbHSPRFeesReceipts xTbFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
                xTbFeesReceipts.ReceID = xReceID;
                ReceiptTbl = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref xTbFeesReceipts);
            }
            else if (strReceiptType == "3")//预收款收据
            {
                DBComTables.Charges.TbHSPRAdvanceFeesReceipts xTbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                xTbHSPRAdvanceFeesReceipts.ReceID = xReceID;
                ReceiptTbl = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref xTbHSPRAdvanceFeesReceipts);
            }
            // Only the first header row is used. If no header row is found, the header fields stay
            // "" or 0 and paging still goes ahead with those values.
            if (ReceiptTbl != null && ReceiptTbl.Rows.Count > 0)
            {
                sRow = ReceiptTbl.Rows[0];

                zReceMemo = sRow["ReceMemo"].ToString();
                zBillSign = sRow["BillsSign"].ToString();
                zCustID = sRow["CustID"].ToString();
                zRoomID = sRow["RoomID"].ToString();
                zChargeMode = sRow["ChargeMode"].ToString();
                zUserCode = sRow["UserCode"].ToString();
                zUserName = sRow["UserName"].ToString();
                // BillsDate is kept as a date string here and converted back with StrToDate on
                // each page when the year, month and day cells are built.
                zBillsDate = AppGlobal.StrDateToDate(sRow["BillsDate"].ToString());
                zPrintTimes = sRow["PrintTimes"].ToString();
                zCustName = sRow["CustName"].ToString();
                zRoomSign = sRow["RoomSign"].ToString();
                zAuditUserName = sRow["AuditUserName"].ToString();
                // Note the column is spelled PerSurplus. This carried-forward amount is added into
                // the printed total and shown in the last page's memo.
                zPreSurplus = AppGlobal.StrToDec(sRow["PerSurplus"].ToString());
                zRenderCustName = sRow["RenderCustName"].ToString();
                if (zRenderCustName == "")
                {
                    zRenderCustName = zCustName;
                }
                zSurplusAmount = AppGlobal.StrToDec(sRow["SurplusAmount"].ToString());
                zUseRepID = AppGlobal.StrToLong(sRow["UseRepID"].ToString());
                zPrecAmount1 = AppGlobal.StrToDec(sRow["PrecAmount"].ToString());
                decimal OldSumPrecAmount = LoadOldSumPrecAmount(xCommID, xReceID, LoginSQLConnStr);
                if (OldSumPrecAmount != 0)
                {
                    zPrecAmount1 = OldSumPrecAmount;
                }
                zIsDelete = AppGlobal.StrToInt(sRow["IsDelete"].ToString());
                zBillBankName = sRow["BillBankName"].ToString();
                zBankAccount = sRow["BankAccount"].ToString();
                zReferReason = sRow["ReferReason"].ToString();
                zBillsDateTime = AppGlobal.StrToDate(sRow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                zPrintCount = AppGlobal.StrToInt(sRow["PrintTimes"].ToString());

            }

            if (zUserCode == "") zUserCode = LoginUserCode;


            // The header table is disposed before the variable is reused for the detail query.
            if (ReceiptTbl != null) { ReceiptTbl.Dispose(); }
            


            // This in-memory table collects the merged line items: fy holds the cost name, zy the
            // memo text and je the amount as text. Paging later reads from it five rows at a time.
            ReceiptTbl1 = new System.Data.DataTable();
            ReceiptTbl1.Columns.Add("fy", typeof(System.String));
            ReceiptTbl1.Columns.Add("zy", typeof(System.String));
            ReceiptTbl1.Columns.Add("je", typeof(System.String));

            

            string Filter = " and CommID = " + xCommID.ToString()
                        + " and ReceID = " + xReceID.ToString()
                        + "  ";
            // Details are fetched by community, receipt and the receipt type as an integer. The
            // merge below depends on the order of these rows, because it compares each row only
            // with the row that follows it.
            ReceiptTbl = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(xCommID, xReceID, AppGlobal.StrToInt(strReceiptType));
            zStartDegree = "";
            zEndDegree = "";
            zSumYJAmount = 0;
            zSumChargeAmount1 = 0;

            Decimal zChargeAmountY = 0;
            // The total row count bounds the look-ahead index, and i tracks the current row's
            // position for that look-ahead.
            Int32 xTotalCount = ReceiptTbl.Rows.Count;
            Int32 i = 0;

            foreach (DataRow vcRow in ReceiptTbl.Rows)
            {
                zCostID = AppGlobal.StrToLong(vcRow["CostID"].ToString());
                zCurCustID = AppGlobal.StrToLong(vcRow["CustID"].ToString());
                zCurRoomID = AppGlobal.StrToLong(vcRow["RoomID"].ToString());
                zDetailRemark = vcRow["StanMemo"].ToString();
                zMeterSign = vcRow["MeterSign"].ToString();

                zHandID = AppGlobal.StrToLong(vcRow["HandID"].ToString());
                zFeesMemo = vcRow["FeesMemo"].ToString();
               

                zCostName = vcRow["CostName"].ToString();


                zFeesDueDate = vcRow["FeesDueDate"].ToString();
                zFeesStateDate = AppGlobal.StrDateToDate(vcRow["FeesStateDate"].ToString());
                zFeesEndDate = AppGlobal.StrDateToDate(vcRow["FeesEndDate"].ToString());
                // Each detail row overwrites the header's room sign, so the room sign printed on
                // every page is the one from the last detail row, if any detail rows exist.
                zRoomSign = vcRow["RoomSign"].ToString();
                if (zFeesDueDate != "")
                {
                    BillsDueDate = AppGlobal.StrToDate(zFeesDueDate).ToString("yyyy年MM月");
                }

                // The receipt-wide totals add up every detail row whether or not it is merged.
                // zSumAmt is the per-row amount shown in je, so je includes the late fee.
                zChargeAmount = AppGlobal.StrToDec(vcRow["ChargeAmount"].ToString());
                zLateFeeAmount = AppGlobal.StrToDec(vcRow["LateFeeAmount"].ToString());
                zSumChargeAmount = zSumChargeAmount + zChargeAmount;
                zSumLateFeeAmount = zSumLateFeeAmount + zLateFeeAmount;
                zSumAmt = zChargeAmount + zLateFeeAmount;



                if (cStart == "1")
                {
                    // Looks ahead to the next detail row to decide whether the current row joins a
                    // merged period. On the last row the index wraps to row 0 so a row can be read,
                    // but the last row always closes its group.
                    int iNext = i + 1;
                    if (!(iNext < xTotalCount))
                    {
                        iNext = 0;
                    }
                    DataRow vcRow1 = ReceiptTbl.Rows[iNext];
                    zCostID1 = AppGlobal.StrToLong(vcRow1["CostID"].ToString());
                    zCustID1 = AppGlobal.StrToLong(vcRow1["CustID"].ToString());
                    zRoomID1 = AppGlobal.StrToLong(vcRow1["RoomID"].ToString());
                    zFeesStateDate1 = AppGlobal.StrDateToDate(vcRow1["FeesStateDate"].ToString());
                    zFeesEndDate1 = AppGlobal.StrDateToDate(vcRow1["FeesEndDate"].ToString());
                    // The grouping key is cost, customer and room. A row with a different key, or
                    // the last row, falls through to the closing branch below.
                    if (iNext != 0 && zCostID1 == zCostID && zCustID1 == zCurCustID && zRoomID1 == zCurRoomID)
                    {
                        // Rows count as contiguous when one period's end date plus one day equals
                        // the next period's start. For example, suppose row A (cost 7, Jan 1 to
                        // Jan 31, charge 100, late fee 2) is followed by row B (cost 7, Feb 1 to
                        // Feb 28, charge 100, late fee 0). Row A only accumulates: start Jan 1,
                        // late-fee total 2, amount 102, and nothing is emitted.
                        if (AppGlobal.StrToDate(zFeesEndDate).AddDays(1) == AppGlobal.StrToDate(zFeesStateDate1))
                        {
                            // The group start date is set only once per group, by its first row,
                            // while the end date moves forward with each row. zStartDegree and
                            // zEndDegree hold dates here.
                            if (zStartDegree == "") zStartDegree = zFeesStateDate;
                            zEndDegree = zFeesEndDate;
                            zSumYJAmount = zSumYJAmount + zLateFeeAmount;
                            zSumChargeAmount1 = zSumChargeAmount1 + zSumAmt;
                        }
                        else
                        {
                            // The key matches but the periods leave a gap, so this row joins the
                            // running group and the group is then emitted. Either arm of each if
                            // below gives the previous total plus this row's amount.
                            if (zStartDegree == "") zStartDegree = zFeesStateDate;
                            zEndDegree = zFeesEndDate;
                            if (zSumYJAmount != 0)
                            {
                                zSumYJAmount = zSumYJAmount + zLateFeeAmount;
                            }
                            else
                            {
                                zSumYJAmount = zLateFeeAmount;
                            }
                            if (zSumChargeAmount1 != 0)
                            {
                                zSumChargeAmount1 = zSumChargeAmount1 + zSumAmt;
                            }
                            else
                            {
                                zSumChargeAmount1 = zSumAmt;
                            }
                            vRow = ReceiptTbl1.NewRow();
                            vRow["fy"] = zCostName;

                            zMemo = "";
                            // For metered rows the memo takes its start reading, end reading,
                            // usage and price from the current row's StanMemo through
                            // GetStanMemoValue, not from the whole group. Rows without a meter
                            // sign show the group's period from its first start date to its last
                            // end date.
                            if (zMeterSign != "")
                            {
                                zMemo = "";
                                zMemo = zMemo + "起数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "StartDegree");
                                zMemo = zMemo + ";止数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "EndDegree");
                                zMemo = zMemo + ";用量:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Dosage");
                                zMemo = zMemo + ";单价:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Price");
                            }
                            else
                            {
                                zMemo = "";
                                zMemo = "费用期间：" + zStartDegree + "至" + zEndDegree;
                            }
                            // The text form of the late-fee total is compared with "0". Any other
                            // text appends the late-fee label and amount directly after the memo,
                            // with no separator.
                            if (zSumYJAmount.ToString() != "0")
                            {
                                zMemo = zMemo + "滞纳金:" + zSumYJAmount.ToString();
                            }
                            vRow["zy"] = zMemo;
                            vRow["je"] = zSumChargeAmount1.ToString();
                            ReceiptTbl1.Rows.Add(vRow);
                            ReceiptTbl1.AcceptChanges();

                            // The accumulators are cleared so the next row starts a new group.
                            // Without this, amounts would carry over into the following line item.
                            zStartDegree = "";
                            zEndDegree = "";
                            zSumYJAmount = 0;
                            zSumChargeAmount1 = 0;
                        }
                    }
                    else
                    {
                        // This branch closes a group when the next row has a different key or this
                        // row is the last one. Continuing the example, if row B is followed by a
                        // row with another cost, B adds itself to the group: end date Feb 28,
                        // late-fee total 2, amount 202. One line item, "Jan 1 to Feb 28, late fee
                        // 2, je 202", is then emitted.
                        if (zStartDegree == "") zStartDegree = zFeesStateDate;
                        zEndDegree = zFeesEndDate;
                        zSumYJAmount = zSumYJAmount + zLateFeeAmount;
                        zSumChargeAmount1 = zSumChargeAmount1 + zSumAmt;
                        vRow = ReceiptTbl1.NewRow();
                        vRow["fy"] = zCostName;

                        zMemo = "";
                        if (zMeterSign != "")
                        {
                            zMemo = "";
                            zMemo = zMemo + "起数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "StartDegree");
                            zMemo = zMemo + ";止数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "EndDegree");
                            zMemo = zMemo + ";用量:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Dosage");
                            zMemo = zMemo + ";单价:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Price");
                        }
                        else
                        {
                            zMemo = "";
                            zMemo = "费用期间：" + zStartDegree + "至" + zEndDegree;
                        }
                        if (zSumYJAmount.ToString() != "0")
                        {
                            zMemo = zMemo + "滞纳金:" + zSumYJAmount.ToString();
                        }
                        
                        vRow["zy"] = zMemo;
                        vRow["je"] = zSumChargeAmount1.ToString();
                        ReceiptTbl1.Rows.Add(vRow);
                        ReceiptTbl1.AcceptChanges();

                        zStartDegree = "";
                        zEndDegree = "";
                        zSumYJAmount = 0;
                        zSumChargeAmount1 = 0;
                    }

                    zCostID2 = zCostID;
                    zCustID2 = zCurCustID;
                    zRoomID2 = zCurRoomID;
                    zFeesStateDate2 = zFeesStateDate;
                    zFeesEndDate2 = zFeesEndDate;
                    zCostID1 = 0;
                    zCustID1 = 0;
                    zRoomID1 = 0;
                    zFeesStateDate1 = "";
                    zFeesEndDate1 = "";
                }
                else
                {
                    if (zStartDegree == "") zStartDegree = zFeesStateDate;
                    zEndDegree = zFeesEndDate;
                    zSumYJAmount = zLateFeeAmount;
                    zSumChargeAmount1 = zSumAmt;
                    vRow = ReceiptTbl1.NewRow();
                    vRow["fy"] = zCostName;

                    zMemo = "";
                    if (zMeterSign != "")
                    {
                        zMemo = "";
                        zMemo = zMemo + "起数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "StartDegree");
                        zMemo = zMemo + ";止数:" + AppGlobal.GetStanMemoValue(zDetailRemark, "EndDegree");
                        zMemo = zMemo + ";用量:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Dosage");
                        zMemo = zMemo + ";单价:" + AppGlobal.GetStanMemoValue(zDetailRemark, "Price");
                    }
                    else
                    {
                        zMemo = "";
                        zMemo = "费用期间：" + zStartDegree + "至" + zEndDegree;
                    }
                    if (zSumYJAmount.ToString() != "0")
                    {
                        zMemo = zMemo + "滞纳金:" + zSumYJAmount.ToString();
                    }

                    vRow["zy"] = zMemo;
                    vRow["je"] = zSumChargeAmount1.ToString();
                    ReceiptTbl1.Rows.Add(vRow);
                    ReceiptTbl1.AcceptChanges();
                }
                i = i + 1;
            }
            ReceiptTbl.Dispose();

            // BillInfo stays empty, so every page gets an empty head element.
            string BillInfo = "";
            int RowCount = 0;
            // Pages are the line-item count divided by five, rounded up. Seven items give two
            // pages: the first holds items 0 to 4 and the second items 5 and 6. With zero items,
            // no page is built and nothing is inserted.
            if (ReceiptTbl1.Rows.Count % 5 == 0)
            {
                RowCount = ReceiptTbl1.Rows.Count / 5;
            }
            else
            {
                RowCount = ReceiptTbl1.Rows.Count / 5 + 1;
            }
            for (int p = 0; p < RowCount; p++)
            {
                StringBuilder xRow = new StringBuilder("");
                StringBuilder zRow1 = new StringBuilder("");
                // xCount is the exclusive end index for this page, capped at the item count so the
                // last page stops at the final item.
                int xCount = (p + 1) * 5;
                if (xCount > ReceiptTbl1.Rows.Count)
                {
                    xCount = ReceiptTbl1.Rows.Count;
                }
                xRow.Append("<ROW>");
                xRow.Append("<head>" + BillInfo + "</head>");

                // The bill date's year, month and day go into one cell, separated by full-width
                // spaces for print placement.
                xRow.Append("<nyr>" + AppGlobal.StrToDate(zBillsDate).Year + "　　" + AppGlobal.StrToDate(zBillsDate).Month + "　　" + AppGlobal.StrToDate(zBillsDate).Day + "　　　　　　</nyr>");
                // Customer name and room sign pass through SecurityElement.Escape, so characters
                // such as & and < become XML entities inside the tag.
                xRow.Append("<yqr>　　　　　　　　　　" + System.Security.SecurityElement.Escape(zCustName) + "　　　　　　　" + System.Security.SecurityElement.Escape(zRoomSign) + "　　　　</yqr>");

                int k1 = 0;
                // k1 numbers the slots 1 to 5 within the page, which produces tags fy1..fy5,
                // zy1..zy5 and je1..je5 whatever the page number is.
                for (int k2 = p * 5; k2 < xCount; k2++)
                {
                    k1 = k1 + 1;
                    Tag = "fy" + k1.ToString();
                    xRow.Append("<" + Tag + ">" + System.Security.SecurityElement.Escape(ReceiptTbl1.Rows[k2]["fy"].ToString()) + "</" + Tag + ">");
                    Tag = "zy" + k1.ToString();
                    xRow.Append("<" + Tag + ">" + ReceiptTbl1.Rows[k2]["zy"].ToString() + "</" + Tag + ">");
                    Tag = "je" + k1.ToString();
                    xRow.Append("<" + Tag + ">" + ReceiptTbl1.Rows[k2]["je"].ToString() + "</" + Tag + ">");
                }
                // Unused slots on a short page are still written as empty tags, so every page
                // carries all five slot triples.
                for (int k1a = k1 + 1; k1a <= 5; k1a++)
                {
                    Tag = "fy" + k1a.ToString();
                    xRow.Append("<" + Tag + "></" + Tag + ">");
                    Tag = "zy" + k1a.ToString();
                    xRow.Append("<" + Tag + "></" + Tag + ">");
                    Tag = "je" + k1a.ToString();
                    xRow.Append("<" + Tag + "></" + Tag + ">");
                }
                // The offset detail rows are filtered by receipt and IsDelete = 0 through SQLEx
                // text, and their OffsetAmount values are summed. This query runs again on every
                // page.
                Filter = " and ReceID = " + xReceID + " and IsDelete = 0 ";

                DBComTables.Charges.TbHSPROffsetPreDetail xTbHSPROffsetPreDetail = new DBComTables.Charges.TbHSPROffsetPreDetail();
                xTbHSPROffsetPreDetail.SQLEx = Filter;
                DataTable xTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref xTbHSPROffsetPreDetail);
                zOldSumAmount = 0;
                if (xTable.Rows.Count > 0)
                {
                    for (int i1 = 0; i1 < xTable.Rows.Count; i1++)
                    {
                        zOldSumAmount = zOldSumAmount + AppGlobal.StrToDec(xTable.Rows[i1]["OffsetAmount"].ToString());
                    }
                }
                xTable.Dispose();
                // The printed total is all charges plus all late fees plus the carried-forward
                // amount, taken over every detail row rather than just this page. For example,
                // charges 300, late fees 2 and carry 10 give 312.
                zSumPreAmount = zSumChargeAmount + zSumLateFeeAmount + zPreSurplus;
                zChargeAmountY = zSumChargeAmount + zSumLateFeeAmount;
                zSumLeftAmount = zPrecAmount1 - zOldSumAmount;
                zRoomPreAmount = zSurplusAmount - zPreSurplus;

                // A non-empty charge-mode name from LoadChargeMode replaces the header's
                // ChargeMode. The call repeats on each page with the same arguments.
                string zChargeModeName = LoadChargeMode(xReceID, LoginSQLConnStr);
                if (zChargeModeName != "")
                {
                    zChargeMode = zChargeModeName;
                }

                // The single-page case and the last page of several write the same totals and
                // memo. Earlier pages get empty total and memo tags, so the sums appear once per
                // receipt.
                if (RowCount == 1)
                {
                    xRow.Append("<dxss>" + zSumPreAmount.ToString() + "</dxss>");
                    xRow.Append("<xxss>" + zSumPreAmount.ToString() + "</xxss>");
                    // The memo lists the offset sum, the carried-forward amount, the surplus
                    // balance and the payment mode, joined with semicolons.
                    zMemo = "本次冲抵金额:" + zOldSumAmount.ToString();
                    zMemo = zMemo + ";本次结转:" + zPreSurplus.ToString();
                    zMemo = zMemo + ";本次结转余额:" + zSurplusAmount.ToString();
                    zMemo = zMemo + ";收款方式" + zChargeMode;
                    xRow.Append("<bz>" + zMemo + "</bz>");
                }
                else
                {
                    if (p + 1 == RowCount)
                    {
                        xRow.Append("<dxss>" + zSumPreAmount.ToString() + "</dxss>");
                        xRow.Append("<xxss>" + zSumPreAmount.ToString() + "</xxss>");
                        zMemo = "本次冲抵金额:" + zOldSumAmount.ToString();
                        zMemo = zMemo + ";本次结转:" + zPreSurplus.ToString();
                        zMemo = zMemo + ";本次结转余额:" + zSurplusAmount.ToString();
                        zMemo = zMemo + ";收款方式" + zChargeMode;
                        xRow.Append("<bz>" + zMemo + "</bz>");
                    }
                    else
                    {
                        xRow.Append("<dxss></dxss>");
                        xRow.Append("<xxss></xxss>");
                        xRow.Append("<bz></bz>");
                    }
                }
                // The full-width spaces position the collector's name, which comes from the
                // receipt header rather than from the login.
                xRow.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000\u3000\u3000 " + zUserName + "</skr>");
                xRow.Append("</ROW>");
                // The same seven AddNotPrintCell commands are written for every page. The $RowNum$
                // token is left in the text as-is and stored in CommandData.
                zRow1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                zRow1.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");

                //保存报表
                DBComTables.Charges.TbReportReceipt xTbReportReceipt = new DBComTables.Charges.TbReportReceipt();
                // One report row is inserted per page, so a two-page receipt adds two rows that
                // share the customer, room, bill sign and print date.
                xTbReportReceipt.CommID = int.Parse(LoginCommID);
                xTbReportReceipt.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                xTbReportReceipt.UserCode = LoginUserCode;
                xTbReportReceipt.CustID = AppGlobal.StrToLong(zCustID);
                xTbReportReceipt.RoomID = AppGlobal.StrToLong(zRoomID);
                xTbReportReceipt.BillsSign = zBillSign;
                // IsEmpty is set only for types "1" and "3". Any other type leaves it at the
                // record's default.
                if (strReceiptType == "1")
                {
                    xTbReportReceipt.IsEmpty = -1;
                }
                else if (strReceiptType == "3")
                {
                    xTbReportReceipt.IsEmpty = -2;
                }
                xTbReportReceipt.Rowdata = xRow.ToString();
                xTbReportReceipt.CommandData = zRow1.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref xTbReportReceipt); 
            }
        }
    }

}
