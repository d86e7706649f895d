/*
 * Builds the printable data for one fee receipt and stores it as receipt-print records, one record
 * per printed page. The method first reads the receipt header. It then walks the receipt's detail
 * lines and folds neighbouring lines into one line with a summed amount when they share cost,
 * customer and room and their periods join day to day. The folded lines are laid out three to a
 * page. Each page becomes an XML ROW fragment holding header fields, per-line date and digit
 * cells, the receipt total on the last page only, and a fixed list of non-print cell commands.
 * Each page is then passed to Report_Receipt_Base_Insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 收费收据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        public void CreFeesConSignReceiptPrintA_SDDSZN(Int64 ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // An Int64 prints as digits, so this test comes down to ReceID being zero. In that
            // case the method returns before any query runs or any record is inserted.
            if (ReceID.ToString() == "" || ReceID.ToString() == "0")
            {
                return;
            }

            #region 实例化对象
            // These defaults stay in force when the header query returns no row. Detail processing
            // still runs in that case, with an empty bill sign and customer name and zero header
            // amounts.
            String ReceMemo = "";
            String BillsSign = "";
            String CustID = "";
            String RoomID = "";
            String ChargeMode = "";
            String find_chargemode = "";
            String UserCode = "";
            String ReceUserName = "";
            String CustName = "";
            String RoomSign = "";
            Decimal ReceiptTotal = 0;
            Decimal BillDueAmount = 0;
            Decimal AllDueAmount = 0;
            Decimal Multiply = 0;
            Decimal Total = 0;
            Decimal PayAll = 0;
            Decimal AllAmount = 0;
            Decimal AllLateFeeAmount = 0;
            Decimal AllDisAmount = 0;
            Decimal AllTotal = 0;
            // Each array lists cell-name stems from the lowest digit position upward. StrArraySZ
            // gets the slot number 1 to 3 appended for each fee line. StrArrayZ and StrArrayX are
            // used bare for the receipt total fields. Each array has eight names, which caps how
            // many characters can be placed.
            string[] StrArraySZ = { "f", "j", "y", "s", "b", "q", "w", "sw" };
            string[] StrArrayZ = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw" };
            string[] StrArrayX = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };
            String cellName = "";
            String GetCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            String PrintDate = "";
            String BillsDateTime = "";

            #endregion 实例化对象

            //基础参数赋值（在实际使用时由用户进行赋值）
            Int64 ReceID2 = ReceID;
            // LoginCommID arrives as text. The parsed value is what the detail query and the
            // inserted record use.
            Int32 LoginCommID2 = AppGlobal.StrToInt(LoginCommID);
            Int64 UseRepID = 0;


            Int32 CircleIsDelete = 0; //是否取状态缴费信息
            // Handelmode is fixed to "1" here, which selects the grouping branch in the detail
            // loop below.
            String Handelmode = "1";

            #region 当前缴费信息的内码字符串
            String stCostName = "";

            String stPrintFeesStateDate = "";
            String stPrintFeesEndDate = "";
            #endregion

            //定义循环需要的内码字符串
            Int64 CircleCostID = 0;
            Int64 CircleCustID = 0;
            Int64 CircleRoomID = 0;
            Int64 CircleHandID = 0;


            Decimal CircleLateFeeAmount = 0;
            Decimal CircleDueAmount = 0;
            Decimal CircleChargeAmount = 0;
            Decimal CircleTotal = 0;

            String printFeesStateDate = "";
            String printFeesEndDate = "";
            Int64 NextCostID = 0;
            Int64 NextCustID = 0;
            Int64 NextRoomID = 0;

            String StanMemo = "";
            String MeterSign = "";

            String FeesMemo = "";
            String FeesDueDate = "";
            String FeesDueDate2 = "";

            #region 获取数据
            // The header query is filtered by ReceID alone. Only the first row of its result is
            // read.
            TbHSPRFeesConSign aTbHSPRFeesConSign = new TbHSPRFeesConSign();

            aTbHSPRFeesConSign.ReceID = ReceID2;

            DataTable dtFeesConSign = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(
                                                                      ref aTbHSPRFeesConSign);


            if (dtFeesConSign.Rows.Count > 0)
            {
                DataRow drv = dtFeesConSign.Rows[0];
                ReceMemo = drv["ReceMemo"].ToString();
                BillsSign = drv["BillsSign"].ToString();
                CustID = drv["CustID"].ToString();
                RoomID = drv["RoomID"].ToString();
                ChargeMode = drv["ChargeMode"].ToString();
                UserCode = drv["UserCode"].ToString();
                ReceUserName = drv["UserName"].ToString();
                PrintDate = AppGlobal.StrDateToDate(drv["BillsDate"].ToString());
                String PrintTimes = drv["PrintTimes"].ToString();
                CustName = drv["CustName"].ToString();
                RoomSign = drv["RoomSign"].ToString();
                // PerSurplus becomes PayAll. It is added into the printed receipt total further
                // down, on top of the due amounts and late fees.
                PayAll = AppGlobal.StrToDec(drv["PerSurplus"].ToString());
                // An empty receipt memo falls back to the customer name read from the same header
                // row.
                if (ReceMemo == "")
                {
                    ReceMemo = CustName;
                }
                BillDueAmount = AppGlobal.StrToDec(drv["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(drv["UseRepID"].ToString());
                AllTotal = AppGlobal.StrToDec(drv["PrecAmount"].ToString());
                CircleIsDelete = AppGlobal.StrToInt(drv["IsDelete"].ToString());
                BillsDateTime = AppGlobal.StrToDate(drv["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // UserCode falls back to the caller's login code when the header has none or no header
            // row exists.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            dtFeesConSign.Dispose();

            // Holds the folded fee lines, one row per printed line. The columns are fy (cost
            // name), qd (start date text), zd (end date text), bz (standard amount taken from
            // StanMemo) and je (summed amount as text).
            DataTable dtCost = new DataTable();
            dtCost.Columns.Add("fy", typeof(String));
            dtCost.Columns.Add("qd", typeof(String));
            dtCost.Columns.Add("zd", typeof(String));
            dtCost.Columns.Add("bz", typeof(String));
            dtCost.Columns.Add("je", typeof(String));

            // Grouping compares each detail row only with the row right after it. Lines of one
            // cost are merged only when the query returns them next to each other with their
            // periods in ascending order. Interleaved lines for the same cost end up as separate
            // printed lines.
            DataTable dtMAX = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(
                                                                                                 LoginCommID2, ReceID2, 4);
            // These accumulators carry over from row to row until a group is closed and written to
            // dtCost. They are reset only when a group closes.
            string FstateDate = "";
            string FendDate = "";
            decimal GroupLateFee = 0;
            decimal GroupTotal = 0;
            Int32 DisCount = dtMAX.Rows.Count;
            int countNow = 0;
            foreach (DataRow dr in dtMAX.Rows)
            {
                CircleCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                CircleCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                CircleRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                StanMemo = dr["StanMemo"].ToString();
                MeterSign = dr["MeterSign"].ToString();
                CircleHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                FeesMemo = dr["FeesMemo"].ToString();
                // This overwrites the RoomSign read from the header. The value from the last
                // detail row is the one printed in dybh.
                RoomSign = dr["RoomSign"].ToString();

                stCostName = dr["CostName"].ToString();
                FeesDueDate = dr["FeesDueDate"].ToString();
                stPrintFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                stPrintFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                if (FeesDueDate != "")
                {
                    FeesDueDate2 = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }

                CircleDueAmount = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                CircleChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                CircleLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                // The receipt-wide sums use DueAmount plus late fees. A printed line's amount
                // instead uses ChargeAmount plus late fee (CircleTotal).
                AllAmount += CircleDueAmount;
                AllLateFeeAmount += CircleLateFeeAmount;
                CircleTotal = CircleChargeAmount + CircleLateFeeAmount;

                if (Handelmode == "1")
                {
                    // Looks one row ahead. On the last row the index wraps to 0 so a row can be
                    // read, but the last line always closes its group, as does a single line.
                    Int32 xx = countNow + 1;
                    if (xx >= DisCount)
                    {
                        xx = 0;
                    }
                    DataRow dr1 = dtMAX.Rows[xx];
                    NextCostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    NextCustID = AppGlobal.StrToLong(dr1["CustID"].ToString());
                    NextRoomID = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    printFeesStateDate = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                    printFeesEndDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());

                    // The current row stays open and merges only when a real next row exists (xx
                    // not wrapped to 0) and that row has the same cost, customer and room. Any
                    // other case falls to the outer else branch, which closes the group. A key
                    // change therefore always ends a group, and so does the last row.
                    if (xx != 0 && NextCostID == CircleCostID && NextCustID == CircleCustID && NextRoomID == CircleRoomID)
                    {
                        // Checks that the periods are contiguous: the current end date plus one
                        // day must equal the next row's start date. For example, Jan 1–31 followed
                        // by Feb 1–28 merges, because Jan 31 plus one day is Feb 1. The group's
                        // start date is then kept, its end date moves forward, and nothing is
                        // written yet.
                        if (AppGlobal.StrToDate(stPrintFeesEndDate).AddDays(1) == AppGlobal.StrToDate(printFeesStateDate))
                        {
                            if (FstateDate == "")
                            {
                                FstateDate = stPrintFeesStateDate;
                            }
                            FendDate = stPrintFeesEndDate;
                            GroupLateFee += CircleLateFeeAmount;
                            GroupTotal += CircleTotal;

                        }
                        else
                        {
                            // The same key but a gap in dates closes the group at this row. Trace:
                            // Jan, Feb, Apr lines for one cost. The Feb row sees Mar 1 ≠ Apr 1, so
                            // it writes Jan 1–Feb 28 with both amounts summed. The Apr row is last
                            // and is written alone.
                            if (FstateDate == "")
                            {
                                FstateDate = stPrintFeesStateDate;
                            }
                            FendDate = stPrintFeesEndDate;
                            GroupLateFee += CircleLateFeeAmount;
                            GroupTotal += CircleTotal;
                            // The cost name and standard amount come from the row that closes the
                            // group. Only the start date comes from the group's first row. je is
                            // the sum of CircleTotal over the group.
                            DataRow drc = dtCost.NewRow();
                            drc["fy"] = stCostName;
                            drc["qd"] = FstateDate;
                            drc["zd"] = FendDate;
                            drc["bz"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            drc["je"] = GroupTotal.ToString();
                            dtCost.Rows.Add(drc);
                            dtCost.AcceptChanges();
                            FstateDate = "";
                            FendDate = "";
                            GroupLateFee = 0;
                            GroupTotal = 0;
                        }
                    }
                    else
                    {
                        // Reached for a different next key and for the last row. The current row
                        // is added to any open group and the group is written out, so a lone line
                        // is printed on its own.
                        if (FstateDate == "")
                        {
                            FstateDate = stPrintFeesStateDate;
                        }
                        FendDate = stPrintFeesEndDate;
                        GroupLateFee += CircleLateFeeAmount;
                        GroupTotal += CircleTotal;
                        DataRow drc = dtCost.NewRow();
                        drc["fy"] = stCostName;
                        drc["qd"] = FstateDate;
                        drc["zd"] = FendDate;
                        drc["bz"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        drc["je"] = GroupTotal.ToString();
                        dtCost.Rows.Add(drc);
                        dtCost.AcceptChanges();
                        FstateDate = "";
                        FendDate = "";
                        GroupLateFee = 0;
                        GroupTotal = 0;

                    }
                    // The look-ahead values are cleared so that nothing read from the next row
                    // carries into the following iteration.
                    NextCostID = 0;
                    NextCustID = 0;
                    NextRoomID = 0;
                    printFeesStateDate = "";
                    printFeesEndDate = "";
                }
                else
                {
                    if (FstateDate == "")
                    {
                        FstateDate = stPrintFeesStateDate;
                    }
                    FendDate = stPrintFeesEndDate;
                    GroupLateFee = CircleLateFeeAmount;
                    GroupTotal = CircleTotal;
                    DataRow drc = dtCost.NewRow();
                    drc["fy"] = stCostName;
                    drc["qd"] = FstateDate;
                    drc["zd"] = FendDate;
                    drc["bz"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                    drc["je"] = GroupTotal.ToString();
                    dtCost.Rows.Add(drc);
                    dtCost.AcceptChanges();
                }

                countNow++;
            }
            dtMAX.Dispose();
            #endregion


            Int32 WhileCount = 0;
            // Pages are the line count divided by three, rounded up. For example, 7 lines give 3
            // pages. With no detail rows the count is 0, the loop never runs, and no record is
            // inserted.
            if (dtCost.Rows.Count % 3 == 0)
            {
                WhileCount = dtCost.Rows.Count / 3;
            }
            else
            {
                WhileCount = dtCost.Rows.Count / 3 + 1;
            }

            for (int i = 0; i < WhileCount; i++)
            {
                StringBuilder sbc = new System.Text.StringBuilder("");
                StringBuilder sbcc = new System.Text.StringBuilder("");
                // Wcount is the exclusive end index of this page's lines, capped at the line
                // count. With 7 lines, page i=2 covers index 6 only.
                int Wcount = (i + 1) * 3;
                if (Wcount > dtCost.Rows.Count)
                {
                    Wcount = dtCost.Rows.Count;
                }
                // Every page repeats the bill sign, the escaped customer name, the room sign and
                // the print date split into year, month and day.
                sbc.Append("<ROW>");//开始ROW
                ////处理单号
                sbc.Append("<fph>" + BillsSign + "</fph>");
                sbc.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "</yqr>");
                sbc.Append("<dybh>" + System.Security.SecurityElement.Escape(RoomSign) + "</dybh>");
                sbc.Append("<year>" + AppGlobal.StrToDate(PrintDate).Year + "</year>");
                sbc.Append("<month>" + AppGlobal.StrToDate(PrintDate).Month + "</month>");
                sbc.Append("<day>" + AppGlobal.StrToDate(PrintDate).Day + "</day>");
                // Z numbers the slots 1 to 3 within the page. After the loop it holds how many
                // slots were filled.
                Int32 Z = 0;
                for (int b = i * 3; b < Wcount; b++)
                {
                    Z++;
                    cellName = "fymc" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + System.Security.SecurityElement.Escape(dtCost.Rows[b]["fy"].ToString()) + "</" + cellName + ">");
                    cellName = "qn" + Z.ToString();
                    // The start and end years are cut to their last two digits with Substring(2).
                    // For example, 2024 prints as "24". Month and day print without leading zeros.
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["qd"].ToString()).Year.ToString().Substring(2) + "</" + cellName + ">");
                    cellName = "qy" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["qd"].ToString()).Month.ToString() + "</" + cellName + ">");
                    cellName = "qr" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["qd"].ToString()).Day.ToString() + "</" + cellName + ">");
                    cellName = "zn" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["zd"].ToString()).Year.ToString().Substring(2) + "</" + cellName + ">");
                    cellName = "zy" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["zd"].ToString()).Month.ToString() + "</" + cellName + ">");
                    cellName = "zr" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + AppGlobal.StrToDate(dtCost.Rows[b]["zd"].ToString()).Day.ToString() + "</" + cellName + ">");
                    cellName = "bz" + Z.ToString();
                    sbc.Append("<" + cellName + ">" + dtCost.Rows[b]["bz"].ToString() + "</" + cellName + ">");
                    // The amount is split into digits with the decimal point removed. The digits
                    // are written from the right into the cells f, j, y, s, b, q, w, sw. Example:
                    // "123.45" gives "12345", so f=5, j=4, y=3, s=2, b=1, and the higher cells are
                    // left out. This assumes two decimal places in the string. Only as many digits
                    // as StrArraySZ has names are laid out.
                    char[] tmp = dtCost.Rows[b]["je"].ToString().Replace(".", "").ToCharArray();

                    for (int t = tmp.Length - 1; t >= 0 && tmp.Length - 1 - t < StrArraySZ.Length; t--)
                    {
                        cellName = StrArraySZ[tmp.Length - 1 - t] + Z.ToString();
                        sbc.Append("<" + cellName + ">" + tmp[t].ToString() + "</" + cellName + ">");
                    }
                }
                // Fills the slots after Z with empty tags. For example, the last page of 7 lines
                // has Z=1, so slots 2 and 3 are written empty.
                for (int d = Z + 1; d <= 3; d++)
                {
                    cellName = "fymc" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "qn" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "qy" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "qr" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "zn" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "zy" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "zr" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "ts" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "sw" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "w" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "q" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "b" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "s" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "y" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "j" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                    cellName = "f" + d.ToString();
                    sbc.Append("<" + cellName + "></" + cellName + ">");
                }
                // These totals come from sums over the whole receipt, so each page computes the
                // same values. ReceiptTotal is due amounts plus late fees plus PayAll. For
                // example, 100 + 5 + 20 gives 125.
                ReceiptTotal = AllAmount + AllLateFeeAmount + PayAll;
                AllDueAmount = AllAmount + AllLateFeeAmount;
                Total = AllTotal - AllDisAmount;
                Multiply = BillDueAmount - PayAll;

                // The charge mode is looked up again on each page. A non-empty result replaces the
                // value read from the header.
                find_chargemode = LoadChargeMode(ReceID2, LoginSQLConnStr);
                if (find_chargemode != "")
                {
                    ChargeMode = find_chargemode;
                }

                FeesMemo = "";
                // TotalChn is whatever GetNumCHN returns for the total's default string form. Its
                // characters are later placed right to left into the dx cells.
                String TotalChn = AppGlobal.GetNumCHN(ReceiptTotal.ToString());

                String strAll = ReceiptTotal.ToString().Replace(".", "");
                // The padding adds at most one "零" and one "￥". A text still shorter than 8
                // characters after that leaves the higher cells without tags.
                if (TotalChn.Length < 8)
                {
                    TotalChn = "零" + TotalChn;
                }
                // For example, 123.45 becomes "12345", which is shorter than 8 and so becomes
                // "￥12345". Placed right to left this gives xxf=5, xxj=4, xxy=3, xxs=2, xxb=1 and
                // xxq=￥.
                if (strAll.Length < 8)
                {
                    strAll = "￥" + strAll;
                }
                // Like the fee digits, only as many characters as StrArrayZ and StrArrayX have
                // cell names are laid out.
                char[] Vv = TotalChn.ToCharArray();
                char[] V1 = strAll.ToCharArray();
                // The total is printed only on the final page. A single-page receipt is its own
                // final page, so both branches write the same cells.
                if (WhileCount == 1)
                {
                    for (int t = Vv.Length - 1; t >= 0 && Vv.Length - 1 - t < StrArrayZ.Length; t--)
                    {
                        sbc.Append("<" + StrArrayZ[Vv.Length - 1 - t] + ">" + Vv[t].ToString() + "</" + StrArrayZ[Vv.Length - 1 - t] + ">");
                    }
                    for (int t = V1.Length - 1; t >= 0 && V1.Length - 1 - t < StrArrayX.Length; t--)
                    {
                        sbc.Append("<" + StrArrayX[V1.Length - 1 - t] + ">" + V1[t].ToString() + "</" + StrArrayX[V1.Length - 1 - t] + ">");
                    }
                }
                else
                {
                    if (i + 1 == WhileCount)
                    {
                        for (int t = Vv.Length - 1; t >= 0 && Vv.Length - 1 - t < StrArrayZ.Length; t--)
                        {
                            sbc.Append("<" + StrArrayZ[Vv.Length - 1 - t] + ">" + Vv[t].ToString() + "</" + StrArrayZ[Vv.Length - 1 - t] + ">");
                        }
                        for (int t = V1.Length - 1; t >= 0 && V1.Length - 1 - t < StrArrayX.Length; t--)
                        {
                            sbc.Append("<" + StrArrayX[V1.Length - 1 - t] + ">" + V1[t].ToString() + "</" + StrArrayX[V1.Length - 1 - t] + ">");
                        }
                    }
                    else
                    {
                        // Pages before the last one get empty total tags.
                        sbc.Append("<dxf></dxf>");
                        sbc.Append("<dxj></dxj>");
                        sbc.Append("<dxy></dxy>");
                        sbc.Append("<dxs></dxs>");
                        sbc.Append("<dxb></dxb>");
                        sbc.Append("<dxq></dxq>");
                        sbc.Append("<dxw></dxw>");
                        sbc.Append("<dxsw></dxsw>");
                        sbc.Append("<xxf></xxf>");
                        sbc.Append("<xxj></xxj>");
                        sbc.Append("<xxy></xxy>");
                        sbc.Append("<xxs></xxs>");
                        sbc.Append("<xxb></xxb>");
                        sbc.Append("<xxq></xxq>");
                        sbc.Append("<xxw></xxw>");
                        sbc.Append("<xxsw></xxsw>");
                    }
                }

                // sm is always written empty. skr carries the collector name taken from the header
                // row.
                sbc.Append("<sm></sm>");
                sbc.Append("<skr>" + ReceUserName + "</skr>");
                sbc.Append("</ROW>");
                // The same command list is stored with each page. Each command names a cell as a
                // row offset plus 19 × $RowNum$ and a column. The $RowNum$ placeholder is left as
                // text for whatever later reads CommandData.
                sbcc.Append("<COMMAND>AddNotPrintCell ( 2+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 3+(19* $RowNum$)),18</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 4+(19* $RowNum$)),18</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 4+(19* $RowNum$)),21</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),8</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),22</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),24</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),26</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),5</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),14</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),16</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),18</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),20</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),21</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),5</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),9</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),12</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),14</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),21</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),22</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),23</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),24</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),25</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),26</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),27</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),28</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),5</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),6</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),8</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),9</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),10</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),11</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),5</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),7</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),9</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),11</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),13</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),15</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),17</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),19</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 14+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 15+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 17+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),2</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),12</COMMAND>");
                sbcc.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),19</COMMAND>");
                #region 添加收据打印
                // One record is built and inserted per page. A receipt with 5 folded lines
                // therefore produces 2 records that share the same bill sign.
                TbReportReceipt aTbReportReceipt = new TbReportReceipt();
                aTbReportReceipt.CommID = LoginCommID2;
                aTbReportReceipt.RepID = 0;
                aTbReportReceipt.PrintDate = PrintDate;
                aTbReportReceipt.CustID = AppGlobal.StrToLong(CustID);
                aTbReportReceipt.RoomID = AppGlobal.StrToLong(RoomID);
                aTbReportReceipt.PrintTimes = 1;
                // The record takes the caller's login code, not the UserCode resolved from the
                // header above.
                aTbReportReceipt.UserCode = LoginUserCode;
                aTbReportReceipt.BillsSign = BillsSign;
                aTbReportReceipt.IsEmpty = -2;
                aTbReportReceipt.Rowdata = sbc.ToString(); ;
                aTbReportReceipt.CommandData = sbcc.ToString();
                // The insert runs inside the page loop with no error handling here. An exception
                // on a later page ends the method after the earlier pages have already been passed
                // to the insert.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref
                    aTbReportReceipt);
                #endregion

            }

        }
    }
}
