/*
 * Builds paged print data for a consignment fee receipt and saves each page as a report receipt
 * record. It reads the receipt header by ReceID, then walks the detail rows in the order returned.
 * Adjacent rows with the same cost, customer and room are folded into one printed line in an
 * in-memory table. Those lines are split into pages of five. Each page becomes an XML-like ROW
 * string plus a command string, inserted through Report_Receipt_Base_Insert. All state lives in
 * local variables, and the grouping depends on the row order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Services;
using Dapper;
using Newtonsoft.Json;

using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 费用单签收计费打印
        /// <summary>
        /// 费用单签收计费打印
        /// </summary>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        public void CreFeesConSignReceiptPrintCAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // tempStr is reused as scratch text: first for the numbered tag names in the page
            // loop, then for the filter fragment of the offset query.
            string tempStr = "";
            string ReceMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName2 = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";

            // Running totals over every detail row, regardless of how rows are grouped into lines.
            // SumDueAmount and SumRecvAmount are filled in later, inside the page loop.
            decimal SumChargeAmount = 0;
            decimal SumLateFeeAmount = 0;
            decimal SumRecvAmount = 0;
            decimal SumDueAmount = 0;
            decimal PerSurplus = 0; //本次余额
            decimal SurplusAmount = 0; //余额
            decimal LastSurplusAmount = 0;//存储冲抵后余额
            decimal PrecAmount = 0;

            string CommAddr = "";

            int CommID = AppGlobal.StrToInt(LoginCommID);
            long UseRepID = 0;
            int IsDelete = 0;

            //冲抵标识
            string IsOffsetSign = "1";

            string CostName = "";
            string FeesDueDate = "";
            string FeesStateDate = "";
            string FeesEndDate = "";

            long CostID = 0;
            long CustID2 = 0;
            long RoomID2 = 0;
            long HandID = 0;
            decimal ChargeAmount;
            decimal LateFeeAmount;

            string FeesDescribe = "";

            // The C-prefixed values hold the row after the current one, which decides whether the
            // current row continues a group.
            long CCostID = 0;
            long CCustID = 0;
            long CRoomID = 0;
            string CStateDate = "";
            string CEndDate = "";
            // StateDate, EndDate, SLateFeeAmount and SChargeAmount describe the group of adjacent
            // rows being merged into one printed line. They are reset after each line is emitted.
            string StateDate = "";
            string EndDate = "";
            string DueDate = "";
            string MeterSign = "";
            string StanMemo = "";
            string MemoValue = "";

            decimal SLateFeeAmount = 0;
            decimal SChargeAmount = 0;

            int ChargeRows = 0;


            DBComTables.Charges.TbHSPRFeesConSign FilterEntity = new DBComTables.Charges.TbHSPRFeesConSign();
            FilterEntity.ReceID = ReceID;
            // The filter entity is passed by ref with only ReceID set, and only the first returned
            // row is read. If nothing matches, every header value keeps its empty or zero default.
            DataTable dsFilete = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref FilterEntity);
            if (dsFilete.Rows.Count > 0)
            {
                DataRow row = dsFilete.Rows[0];
                ReceMemo = row["ReceMemo"].ToString();
                BillsSign = row["BillsSign"].ToString();
                CustID = row["CustID"].ToString();
                RoomID = row["RoomID"].ToString();
                ChargeMode = row["ChargeMode"].ToString();
                UserCode = row["UserCode"].ToString();
                UserName2 = row["UserName"].ToString();
                BillsDate = AppGlobal.StrDateToDate(row["BillsDate"].ToString());
                PrintTimes = row["PrintTimes"].ToString();
                CustName = row["CustName"].ToString();
                RoomSign = row["RoomSign"].ToString();

                // PerSurplus is added into the received total. SurplusAmount only appears in the
                // note text on the last page.
                PerSurplus = AppGlobal.StrToDec(row["PerSurplus"].ToString());
                SurplusAmount = AppGlobal.StrToDec(row["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(row["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(row["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(row["IsDelete"].ToString());

                CommAddr = AppGlobal.StrToDate(row["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                ChargeRows = AppGlobal.StrToInt(row["PrintTimes"].ToString());
            }
            // Falls back to the logged-in user's code when the receipt row has none.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            dsFilete.Dispose();

            //1.获取费用信息

            DataTable dtNew = new DataTable();
            // fy, zy and je hold a printed line's cost name, description and amount. Each merged
            // group of detail rows becomes one row here.
            dtNew.Columns.Add("fy", typeof(string));
            dtNew.Columns.Add("zy", typeof(string));
            dtNew.Columns.Add("je", typeof(string));

            // Grouping only merges rows that are adjacent in this result. Rows of one cost
            // separated by a different cost are printed as separate lines.
            DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, 4);
            int dtCount = dt.Rows.Count;
            int loops = 0;
            foreach (DataRow row in dt.Rows)
            {
                CostID = AppGlobal.StrToLong(row["CostID"].ToString());
                CustID2 = AppGlobal.StrToLong(row["CustID"].ToString());
                RoomID2 = AppGlobal.StrToLong(row["RoomID"].ToString());
                StanMemo = row["StanMemo"].ToString();
                MeterSign = row["MeterSign"].ToString();
                HandID = AppGlobal.StrToLong(row["HandID"].ToString());
                FeesDescribe = row["FeesMemo"].ToString();
                CostName = row["CostName"].ToString();
                FeesDueDate = row["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(row["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(row["FeesEndDate"].ToString());
                // Each detail row overwrites the RoomSign read from the header. So whenever detail
                // rows exist, the page header shows the last detail row's value.
                RoomSign = row["RoomSign"].ToString();
                if (FeesDueDate != "")
                {
                    DueDate = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }

                ChargeAmount = AppGlobal.StrToDec(row["ChargeAmount"].ToString());
                LateFeeAmount = AppGlobal.StrToDec(row["LateFeeAmount"].ToString());

                SumChargeAmount += ChargeAmount;
                SumLateFeeAmount += LateFeeAmount;

                // A line's printed amount is charge plus late fee. For example, 100 charge and 5
                // late fee add 105 to the group.
                decimal TempSumAmount = ChargeAmount + LateFeeAmount;

                // IsOffsetSign is set to "1" above, so rows take this merging path.
                if (IsOffsetSign == "1")
                {
                    // Peeks at the following row. On the last row, RowNum wraps to 0 only to keep
                    // the indexer in range, while HasNextRow being false forces the group to
                    // close.
                    int RowNum = loops + 1;
                    bool HasNextRow = RowNum < dtCount;
                    if (!HasNextRow)
                    {
                        RowNum = 0;
                    }
                    DataRow o_row = dt.Rows[RowNum];
                    CCostID = AppGlobal.StrToLong(o_row["CostID"].ToString());
                    CCustID = AppGlobal.StrToLong(o_row["CustID"].ToString());
                    CRoomID = AppGlobal.StrToLong(o_row["RoomID"].ToString());
                    CStateDate = AppGlobal.StrDateToDate(o_row["FeesStateDate"].ToString());
                    CEndDate = AppGlobal.StrDateToDate(o_row["FeesEndDate"].ToString());

                    // A group continues while the next row has the same cost, customer and room.
                    // Example: rows A, A, B give two lines: the two A rows merged (start date from
                    // the first A, end date from the second), then B alone.
                    if (HasNextRow && CCostID == CostID && CCustID == CustID2 && CRoomID == RoomID2)
                    {
                        // Whether or not the end date plus one day meets the next start date, the
                        // row is folded into the running group the same way. Neither branch emits
                        // a line.
                        if (AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(CStateDate)
                            ) //判断此条中止日期+1  与 下条起始日期是否相等
                        {
                            if (StateDate == "")
                            {
                                StateDate = FeesStateDate;
                            }
                            EndDate = FeesEndDate;

                            //滞纳金求和
                            SLateFeeAmount += LateFeeAmount;
                            SChargeAmount += TempSumAmount;
                        }
                        else
                        {
                            if (StateDate == "")
                            {
                                StateDate = FeesStateDate;
                            }
                            EndDate = FeesEndDate;

                            //滞纳金求和
                            if (SLateFeeAmount != 0)
                            {
                                SLateFeeAmount += LateFeeAmount;
                            }
                            else
                            {
                                SLateFeeAmount = LateFeeAmount;
                            }
                            if (SChargeAmount != 0)
                            {
                                SChargeAmount += TempSumAmount;
                            }
                            else
                            {
                                SChargeAmount = TempSumAmount;
                            }
                        }
                    }
                    else
                    {
                        // This row closes the group. It is folded in, one dtNew row is emitted,
                        // and the group state is cleared for the next line.
                        if (StateDate == "")
                        {
                            StateDate = FeesStateDate;
                        }
                        EndDate = FeesEndDate;

                        //滞纳金求和
                        SLateFeeAmount += LateFeeAmount;
                        SChargeAmount += TempSumAmount;

                        DataRow newrow = dtNew.NewRow();
                        newrow["fy"] = CostName;

                        string describe = "";

                        // Meter rows describe readings taken from the StanMemo of the row that
                        // closes the group. Other rows print the group's first start date to last
                        // end date.
                        if (MeterSign != "")
                        {
                            MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                            describe = "";
                            describe += "起数:" + MemoValue;
                            MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                            describe += ";止数:" + MemoValue;
                            MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                            describe += ";用量:" + MemoValue;
                            MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            describe += ";单价:" + MemoValue;
                        }
                        else
                        {
                            describe = "";
                            describe = "费用期间：" + StateDate + "至" + EndDate;
                        }
                        //滞纳金求和
                        if (SLateFeeAmount.ToString() != "0")
                        {
                            describe += "滞纳金:" + SLateFeeAmount.ToString();
                        }
                        newrow["zy"] = describe;

                        newrow["je"] = SChargeAmount.ToString();

                        dtNew.Rows.Add(newrow);
                        dtNew.AcceptChanges();

                        StateDate = "";
                        EndDate = "";
                        SLateFeeAmount = 0;
                        SChargeAmount = 0;
                    }

                    CCostID = 0;
                    CCustID = 0;
                    CRoomID = 0;
                    CStateDate = "";
                    CEndDate = "";
                }
                else
                {
                    

                    // Each detail row becomes its own printed line, carrying only its own period
                    // and amounts.
                    StateDate =FeesStateDate;
                    EndDate = FeesEndDate;

                    SLateFeeAmount = LateFeeAmount;
                    SChargeAmount = TempSumAmount;
                
               


                    DataRow newrow = dtNew.NewRow();
                    newrow["fy"] = CostName;


                    string describe = "";

                    if (MeterSign != "")
                    {
                        MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                        describe = "";
                        describe += "起数:" + MemoValue;
                        MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                        describe += ";止数:" + MemoValue;
                        MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                        describe += ";用量:" + MemoValue;
                        MemoValue = AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        describe += ";单价:" + MemoValue;
                    }
                    else
                    {
                        describe = "";
                        describe = "费用期间：" + StateDate + "至" + EndDate;
                    }
                    //滞纳金求和
                    if (SLateFeeAmount.ToString() != "0")
                    {
                        describe += "滞纳金:" + SLateFeeAmount.ToString();
                    }
                    newrow["zy"] = describe;

                    newrow["je"] = SChargeAmount.ToString();

                    dtNew.Rows.Add(newrow);
                    dtNew.AcceptChanges();
                }
                // loops is the index of the current row, used to peek at the next one.
                loops++;
            }
            dt.Dispose();

            //5条为一页
            int totalPage = 0;
            // Pages hold five lines. For example, 12 lines give 12/5 = 2 plus 1 = 3 pages, and 10
            // lines give exactly 2. With no lines, totalPage is 0 and no record is written.
            if (dtNew.Rows.Count % 5 == 0)
            {
                totalPage = dtNew.Rows.Count / 5;
            }
            else
            {
                totalPage = (dtNew.Rows.Count / 5) + 1;
            }

            //写入数据到临时表、打印数据

            for (int mm = 0; mm < totalPage; mm++)
            {
                StringBuilder Row = new StringBuilder("");
                StringBuilder Space = new StringBuilder("");


                int Row2 = (mm + 1) * 5;
                if (Row2 > dtNew.Rows.Count)
                {
                    Row2 = dtNew.Rows.Count;
                }
                Row.Append("<ROW>");
                // Year, month and day are separated and padded with ideographic spaces (U+3000)
                // inside the tag text.
                Row.Append("<nyr>" + AppGlobal.StrToDate(BillsDate).Year + "\u3000\u3000" + AppGlobal.StrToDate(BillsDate).Month + "\u3000\u3000" + AppGlobal.StrToDate(BillsDate).Day + "\u3000\u3000\u3000\u3000\u3000\u3000</nyr>");
                // Customer name and room sign are XML-escaped before being placed between the
                // padding spaces.
                Row.Append("<yqr>\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + System.Security.SecurityElement.Escape(CustName) + "\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + System.Security.SecurityElement.Escape(RoomSign) + "\u3000\u3000\u3000\u3000</yqr>");
                int mm2 = 0;
                // mm2 numbers the slots 1 to 5 within the page, so tag names restart at fy1 on
                // every page.
                for (int ss = mm * 5; ss < Row2; ss++)
                {
                    mm2++;
                    tempStr = "fy" + mm2.ToString();
                    Row.Append("<" + tempStr + ">" + System.Security.SecurityElement.Escape(dtNew.Rows[ss]["fy"].ToString()) + "</" + tempStr + ">");
                    tempStr = "zy" + mm2.ToString();
                    Row.Append("<" + tempStr + ">" + dtNew.Rows[ss]["zy"].ToString() + "</" + tempStr + ">");
                    tempStr = "je" + mm2.ToString();
                    Row.Append("<" + tempStr + ">" + dtNew.Rows[ss]["je"].ToString() + "</" + tempStr + ">");
                }

                // Unused slots up to 5 get empty tags, so every page carries fy1 to fy5, zy1 to
                // zy5 and je1 to je5.
                for (int ss = mm2 + 1; ss <= 5; ss++)
                {
                    tempStr = "fy" + ss.ToString();
                    Row.Append("<" + tempStr + "></" + tempStr + ">");
                    tempStr = "zy" + ss.ToString();
                    Row.Append("<" + tempStr + "></" + tempStr + ">");
                    tempStr = "je" + ss.ToString();
                    Row.Append("<" + tempStr + "></" + tempStr + ">");
                }

                //获取冲抵金额

                tempStr = " and ReceID = " + ReceID + " and IsDelete = 0 ";
                // Sums OffsetAmount over this receipt's rows whose IsDelete is 0. The query runs
                // once per page and yields the same total each time.
                DBComTables.Charges.TbHSPROffsetPreDetail FEntity = new DBComTables.Charges.TbHSPROffsetPreDetail();
                FEntity.SQLEx = tempStr;
                DataTable Offsetds = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref FEntity);
                SumDueAmount = 0;
                if (Offsetds.Rows.Count > 0)
                {
                    for (int nn = 0; nn < Offsetds.Rows.Count; nn++)
                    {
                        SumDueAmount += AppGlobal.StrToDec(Offsetds.Rows[nn]["OffsetAmount"].ToString());
                    }
                }
                Offsetds.Dispose();
                // Example: charges 300, late fees 12 and PerSurplus 8 give a received total of
                // 320.
                SumRecvAmount = SumChargeAmount + SumLateFeeAmount + PerSurplus;

                decimal SumAmount = SumChargeAmount + SumLateFeeAmount;

                LastSurplusAmount = PrecAmount - SumDueAmount;

                // A non-empty result from LoadChargeMode replaces the charge mode read from the
                // header.
                string tempChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (tempChargeMode != "")
                {
                    ChargeMode = tempChargeMode;
                }
                // Totals and the note go only on the last page; a single page is also the last
                // page. Earlier pages get empty dxss, xxss and bz tags.
                if (totalPage == 1)
                {
                    // dxss and xxss both receive the same decimal text of the received total.
                    Row.Append("<dxss>" + SumRecvAmount.ToString() + "</dxss>");
                    Row.Append("<xxss>" + SumRecvAmount.ToString() + "</xxss>");
                    FeesDescribe = "本次冲抵金额:" + SumDueAmount.ToString();
                    FeesDescribe += ";本次结转:" + PerSurplus.ToString();
                    FeesDescribe += ";本次结转余额:" + SurplusAmount.ToString();
                    FeesDescribe += ";收款方式" + ChargeMode;
                    Row.Append("<bz>" + FeesDescribe + "</bz>");
                }
                else
                {
                    //最后一条
                    if ((mm + 1) == totalPage)
                    {
                        Row.Append("<dxss>" + SumRecvAmount.ToString() + "</dxss>");
                        Row.Append("<xxss>" + SumRecvAmount.ToString() + "</xxss>");
                        FeesDescribe = "本次冲抵金额:" + SumDueAmount.ToString();
                        FeesDescribe += ";本次结转:" + PerSurplus.ToString();
                        FeesDescribe += ";本次结转余额:" + SurplusAmount.ToString();
                        FeesDescribe += ";收款方式" + ChargeMode;
                        Row.Append("<bz>" + FeesDescribe + "</bz>");
                    }
                    else
                    {
                        Row.Append("<dxss></dxss>");
                        Row.Append("<xxss></xxss>");
                        Row.Append("<bz></bz>");

                    }

                }


                // The receiver tag ends with the UserName from the receipt header, not the
                // UserName parameter.
                Row.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000\u3000 " + UserName2 + "</skr>");

                // Closes this page's row. The command strings built next are stored separately, in
                // CommandData.
                Row.Append("</ROW>");

                //清除标签
                Space.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                // The command strings carry a $RowNum$ placeholder and are identical on every
                // page.
                Space.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                Space.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");

                Space.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                Space.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                Space.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                Space.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");


                // 写入缓存
                DBComTables.Charges.TbReportReceipt AEntity = new DBComTables.Charges.TbReportReceipt();
                // One record is inserted per page, with RepID 0, PrintTimes 1 and the logged-in
                // user's code. The page's row text goes into Rowdata and its commands into
                // CommandData.
                AEntity.CommID = CommID;
                AEntity.RepID = 0;
                AEntity.PrintDate = BillsDate;
                AEntity.CustID = AppGlobal.StrToLong(CustID);
                AEntity.RoomID = AppGlobal.StrToLong(RoomID);
                AEntity.PrintTimes = 1;
                AEntity.UserCode = LoginUserCode;
                AEntity.BillsSign = BillsSign;
                AEntity.IsEmpty = -2;

                AEntity.Rowdata = Row.ToString();
                AEntity.CommandData = Space.ToString();
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref AEntity);
            }
        }
        #endregion
    }


}
