/*
 * Builds the print data for one fees or advance-fees receipt and stores it page by page as report
 * rows for the logged-in user. The single method first reads the receipt header and clears this
 * user's earlier report rows. It then turns the receipt's detail rows into printable lines,
 * optionally merging consecutive periods of the same charge, and lays those lines out two per
 * page. Each page becomes a tagged <ROW> string plus a fixed list of AddNotPrintCell commands, and
 * the grand total in words and figures appears only on the final page. The delete has to run
 * before the inserts because both are keyed by the same community and login user.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Writes its result to the database instead of returning it: one report row per page via
        /// Report_Receipt_Base_Insert. strReceiptType picks the header table ("1" fees, "3" advance
        /// fees) and is also passed, as a number, to the detail query. strIsComb "1" turns on
        /// merging of adjacent detail rows.
        /// </summary>
        public void CreReceiptPrintProsecutionBill(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // Returns before any database work, so an empty or "0" receipt id leaves the user's
            // existing report rows untouched.
            if (strReceID == "" || strReceID == "0")
            { return; }


            string ReceiptMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string UserName = "";
            string BillsDate = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            string AuditUserName = "";
            string RenderCustName = "";
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            // Money values: the Tot* totals gather over every detail row, while the Temp* values
            // hold the amounts of the current row or of the merged group being built.
            decimal SurplusAmount = 0;
            decimal TotChargeAmount = 0;
            decimal TotLateFeeAmount = 0;
            decimal TotAmount = 0;
            decimal SecondAmount = 0;
            decimal PerSurplusAmount = 0;
            decimal CurrAmount = 0;

            decimal AclPreAmount = 0;

            decimal UsePreAmount = 0;
            decimal TempTotLateFeeAmount = 0;
            decimal TempTotAmount = 0;
            // Cell-name suffixes for the digits of a line amount, ordered from the rightmost digit
            // leftwards: index 0 takes the last digit and index 8 the ninth from the right. The
            // line number on the page (1 or 2) is appended to form the tag.
            string[] BigNumArr = { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
            // The same nine right-to-left slots for the page total: "dx" tags take the Chinese
            // amount text and "xx" tags take the figures.
            string[] BigNumDxArr = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };
            string[] BigNumXxArr = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };

            string LableName = "";

            string LoginCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string LoginCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            // ReceID and CommID are parsed once here and reused in every query and in the stored
            // report rows.
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long PreRepID = 0;
            int DelFlag = 0;

            string CostName = "";
            string FeesDueDate = "";
            string FeesStateDate = "";
            string FeesEndDate = "";

            long TempCostID = 0;
            long TempCustID = 0;
            long TempRoomID = 0;
            long TempHandID = 0;
            long TempIncidentID = 0;
            long TempLeaseContID = 0;
            long TempContID = 0;

            string MeterSign = "";

            decimal PerStanAmount = 0;

            string StanMemo = "";
            string FeesMemo = "";
            string FeeDateYYYYMM = "";
            decimal TempChargeAmount = 0;
            decimal TempLateFeeAmount = 0;
            decimal TempTotAmount1 = 0;

            long TempCostID1 = 0;
            long TempCustID1 = 0;
            long TempRoomID1 = 0;
            long TempHandID1 = 0;
            long TempIncidentID1 = 0;
            long TempLeaseContID1 = 0;
            long TempContID1 = 0;

            decimal PerStanAmount1 = 0;
            string MeterSign1 = "";

            string TempFeesStateDate = "";
            string TempFeesEndDate = "";

            string TempFeesStateDate1 = "";
            string TempFeesEndDate1 = "";

            string SqlSelect = " and CommID = " + CommID.ToString() + " and ReceID = " + ReceID.ToString() + "  ";
            //打印发票

            DataTable pDataTable = null;
            // The header comes from the fees-receipt table for type "1" and from the advance-fees
            // table for type "3". Any other type leaves pDataTable null, so every header field
            // keeps its empty or zero start value.
            if (strReceiptType == "1")
            {
                DBComTables.Charges.TbHSPRFeesReceipts pclsEntity = new DBComTables.Charges.TbHSPRFeesReceipts();
                pclsEntity.ReceID = ReceID;
                pDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref pclsEntity);
            }
            else
            {
                if (strReceiptType == "3")
                {
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts pclsEntity = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    pclsEntity.ReceID = ReceID;
                    pDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref pclsEntity);
                }
            }
            if (pDataTable != null && pDataTable.Rows.Count > 0)
            {
                // Only the first matching header row is read.
                DataRow dr = pDataTable.Rows[0];
                ReceiptMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                UserName = dr["UserName"].ToString();
                BillsDate = dr["BillsDate"].ToString();
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();
                AuditUserName = dr["AuditUserName"].ToString();
                // PerSurplus feeds both the page total and the carry-forward figure in the memo;
                // SurplusAmount is shown in the memo as the carried-over balance.
                PerSurplusAmount = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                RenderCustName = dr["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                PreRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                AclPreAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                // An IsDelete value of 1 later adds a void mark to the memo.
                DelFlag = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillBankName = dr["BillBankName"].ToString();
                BankAccount = dr["BankAccount"].ToString();
                ReferReason = dr["ReferReason"].ToString();
            }
            // When the header has no user code, or no header was found, the login user is used.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            // The header table is released once its values have been copied into locals.
            if (pDataTable != null) { pDataTable.Dispose(); }

            //删除临时表
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);


            //新建临时表
            DataTable tempTable = new DataTable();
            // Holds one entry per printed line: zy is the description text and je is the amount as
            // decimal text. Pages are cut from this table two entries at a time.
            tempTable.Columns.Add("zy", typeof(string));
            tempTable.Columns.Add("je", typeof(string));

            // Detail rows are handled in the order this query returns them. Merging only compares
            // each row with the next one, so rows of one charge that are not adjacent stay on
            // separate lines.
            DataTable TempDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));
            TempFeesEndDate = "";
            TempFeesStateDate = "";
            TempTotLateFeeAmount = 0;
            TempTotAmount1 = 0;
            int TempRecordCount = TempDataTable.Rows.Count;
            // RecordNumber is the index of the current row, which the look-ahead uses to find the
            // row after it.
            int RecordNumber = 0;
            foreach (DataRow dr in TempDataTable.Rows)
            {
                TempCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                TempCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                TempRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                TempHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                TempIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                TempLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                TempContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                MeterSign = dr["MeterSign"].ToString();
                StanMemo = dr["StanMemo"].ToString();
                MeterSign = dr["MeterSign"].ToString();
                FeesMemo = dr["FeesMemo"].ToString();
                CostName = dr["CostName"].ToString();
                FeesDueDate = dr["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // RoomSign is overwritten by each detail row, so when detail rows exist the payer
                // cell on every page shows the room of the last one, not the header's.
                RoomSign = dr["RoomSign"].ToString();
                if (FeesDueDate != "")
                {
                    FeeDateYYYYMM = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }
                TempChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                TempLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                // The receipt totals add up every detail row whether or not it is merged. The
                // grand total is therefore the sum of all line amounts plus PerSurplus.
                TotChargeAmount += TempChargeAmount;
                TotLateFeeAmount += TempLateFeeAmount;
                // A row's line amount is its charge plus its late fee; for example, 100 + 5 gives
                // 105.
                TempTotAmount = TempChargeAmount + TempLateFeeAmount;

                //合并处理
                if (strIsComb == "1")
                {
                    // Looks one row ahead. The current row is folded into a pending group when the
                    // next row has the same keys and starts where this one ends; otherwise the
                    // group, including this row, is written as one line.
                    int i = RecordNumber + 1;
                    // On the last row the look-ahead index wraps to row 0 so a row can be read,
                    // but the last line always closes its group.
                    if (i >= TempRecordCount) { i = 0; }
                    DataRow dr1 = TempDataTable.Rows[i];
                    TempCostID1 = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    TempCustID1 = AppGlobal.StrToLong(dr1["CustID"].ToString());
                    TempRoomID1 = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    TempHandID1 = AppGlobal.StrToLong(dr1["HandID"].ToString());
                    TempIncidentID1 = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                    TempLeaseContID1 = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                    TempContID1 = AppGlobal.StrToLong(dr1["ContID"].ToString());
                    PerStanAmount1 = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                    MeterSign1 = dr1["MeterSign"].ToString();
                    TempFeesStateDate1 = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                    TempFeesEndDate1 = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());

                    // All nine keys must match, including MeterSign and PerStanAmount, so a change
                    // in either between adjacent rows starts a new line.
                    if (TempCostID1 == TempCostID && TempCustID1 == TempCustID && TempRoomID1 == TempRoomID && TempHandID1 == TempHandID && MeterSign1 == MeterSign && TempIncidentID1 == TempIncidentID && TempLeaseContID1 == TempLeaseContID && TempContID1 == TempContID && PerStanAmount1 == PerStanAmount)
                    {
                        // Continuity test: this row's end date must equal the next row's start
                        // date. Example: A (charge 100, late fee 0) is followed by B (charge 100,
                        // late fee 5, starting on A's end date) with the same keys, then by C of
                        // another cost. A is held as a pending group of 100. B is then closed by
                        // C's different keys and written as one line of 205 with a late fee of 5.
                        // The i != 0 test keeps the last row from being left pending.
                        if (i != 0 && AppGlobal.StrToDate(FeesEndDate) == AppGlobal.StrToDate(TempFeesStateDate1))
                        {
                            if (TempFeesStateDate == "")
                            {
                                TempFeesStateDate = FeesStateDate;
                            }
                            TempFeesEndDate = FeesEndDate;
                            TempTotLateFeeAmount += TempLateFeeAmount;
                            TempTotAmount1 += TempTotAmount;
                        }
                        else
                        {
                            // Same keys but a gap between the periods, or the wrapped look-ahead
                            // on the last row: the row is added to the group and the group is
                            // written out.
                            if (TempFeesStateDate == "")
                            {
                                TempFeesStateDate = FeesStateDate;
                            }
                            TempFeesEndDate = FeesEndDate;
                            TempTotLateFeeAmount += TempLateFeeAmount;
                            TempTotAmount1 += TempTotAmount;
                            DataRow drA = tempTable.NewRow();
                            string TempStr1 = "";
                            TempStr1 = CostName;
                            // The description uses the cost name and StanMemo of the row that
                            // closes the group. A merged line therefore shows the start reading,
                            // end reading, usage and unit price of the last period only.
                            if (MeterSign != "")
                            {
                                TempStr1 = TempStr1 + "起数:" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                                TempStr1 = TempStr1 + ";止数:" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                                TempStr1 = TempStr1 + ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                                TempStr1 = TempStr1 + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                            }
                            // The merged late fee is appended to the text whenever its decimal
                            // text is not exactly "0".
                            if (TempTotLateFeeAmount.ToString() != "0")
                            {
                                TempStr1 = TempStr1 + "滞纳金:" + TempTotLateFeeAmount.ToString();
                            }
                            drA["zy"] = TempStr1;
                            drA["je"] = TempTotAmount1.ToString();

                            tempTable.Rows.Add(drA);
                            tempTable.AcceptChanges();
                            // Clearing the group accumulators here keeps the next line from
                            // carrying this group's amounts.
                            TempFeesStateDate = "";
                            TempFeesEndDate = "";
                            TempTotLateFeeAmount = 0;
                            TempTotAmount1 = 0;
                        }
                    }
                    else
                    {
                        // Different keys on the next row always end the group, with this row as
                        // its last member.
                        if (TempFeesStateDate == "")
                        {
                            TempFeesStateDate = FeesStateDate;
                        }
                        TempFeesEndDate = FeesEndDate;
                        TempTotLateFeeAmount += TempLateFeeAmount;
                        TempTotAmount1 += TempTotAmount;

                        DataRow drA = tempTable.NewRow();
                        string TempStr1 = "";
                        TempStr1 = CostName;
                        if (MeterSign != "")
                        {
                            TempStr1 = TempStr1 + "起数:" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                            TempStr1 = TempStr1 + ";止数:" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                            TempStr1 = TempStr1 + ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                            TempStr1 = TempStr1 + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                        }
                        if (TempTotLateFeeAmount.ToString() != "0")
                        {
                            TempStr1 = TempStr1 + "滞纳金:" + TempTotLateFeeAmount.ToString();
                        }
                        drA["zy"] = TempStr1;
                        drA["je"] = TempTotAmount1.ToString();

                        tempTable.Rows.Add(drA);
                        tempTable.AcceptChanges();
                        TempFeesStateDate = "";
                        TempFeesEndDate = "";
                        TempTotLateFeeAmount = 0;
                        TempTotAmount1 = 0;

                    }
                    TempCostID1 = 0;
                    TempCustID1 = 0;
                    TempRoomID1 = 0;
                    TempFeesStateDate1 = "";
                    TempFeesEndDate1 = "";
                }
                else
                {
                    // Without merging, each detail row becomes its own line. The amounts are
                    // assigned, not added, so nothing carries over from one row to the next.
                    if (TempFeesStateDate == "")
                    {
                        TempFeesStateDate = FeesStateDate;
                    }
                    TempFeesEndDate = FeesEndDate;
                    TempTotLateFeeAmount = TempLateFeeAmount;
                    TempTotAmount1 = TempTotAmount;

                    DataRow drA = tempTable.NewRow();
                    string TempStr1 = "";
                    TempStr1 = CostName;
                    if (MeterSign != "")
                    {
                        TempStr1 = TempStr1 + "起数:" + AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
                        TempStr1 = TempStr1 + ";止数:" + AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
                        TempStr1 = TempStr1 + ";用量:" + AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
                        TempStr1 = TempStr1 + ";单价:" + AppGlobal.GetStanMemoValue(StanMemo, "Price");
                    }
                    if (TempTotLateFeeAmount.ToString() != "0")
                    {
                        TempStr1 = TempStr1 + "滞纳金:" + TempTotLateFeeAmount.ToString();
                    }
                    drA["zy"] = TempStr1;
                    drA["je"] = TempTotAmount1.ToString();

                    tempTable.Rows.Add(drA);
                    tempTable.AcceptChanges();
                }
                RecordNumber += 1;
            }
            TempDataTable.Dispose();

            // Two lines fit on a page, so the page count rounds up: 5 lines give 2 full pages and
            // a third page with one line. With no lines the count is 0 and nothing is inserted, so
            // the call only removes the user's previous rows.
            int pageCount = 0;
            if (tempTable.Rows.Count % 2 == 0)
            {
                pageCount = tempTable.Rows.Count / 2;
            }
            else
            {
                pageCount = tempTable.Rows.Count / 2 + 1;
            }

            //打印发票
            for (int j = 0; j < pageCount; j++)
            {
                StringBuilder Str = new StringBuilder("");
                StringBuilder Str1 = new StringBuilder("");

                int end = (j + 1) * 2;
                if (end > tempTable.Rows.Count)
                {
                    end = tempTable.Rows.Count;
                }

                Str.Append("<ROW>");
                Str.Append("<pjh>" + BillsSign + "</pjh>");
                // The bill date is split into separate year, month and day cells.
                Str.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
                Str.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
                Str.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");

                // Payer cell: the customer name with the room sign in brackets, escaped for XML.
                Str.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName + "(" + RoomSign + ")") + "</yqr>");

                int RecordCount = 0;
                // RecordCount numbers the lines on this page from 1, and that number is the suffix
                // on every cell tag for the line.
                for (int k = j * 2; k < end; k++)
                {
                    RecordCount++;
                    LableName = "zy" + RecordCount.ToString();
                    Str.Append("<" + LableName + ">" + System.Security.SecurityElement.Escape(tempTable.Rows[k]["zy"].ToString()) + "</" + LableName + ">");
                    // The amount text loses its decimal point, and its characters go into the
                    // cells from the right. Example: je "205.00" becomes "20500", giving f=0, j=0,
                    // y=5, s=0 and b=2 for the line.
                    char[] Arr = tempTable.Rows[k]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int i = Arr.Length - 1; i >= 0; i--)
                    {
                        LableName = BigNumArr[Arr.Length - 1 - i] + RecordCount.ToString();
                        Str.Append("<" + LableName + ">" + Arr[i].ToString() + "</" + LableName + ">");
                    }
                }
                for (int k = RecordCount + 1; k <= 2; k++)
                {
                    LableName = "zy" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "bw" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "sw" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "w" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "q" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "b" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "s" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "y" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "j" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                    LableName = "f" + k.ToString();
                    Str.Append("<" + LableName + "></" + LableName + ">");
                }
                // Sums the non-deleted offset amounts recorded against this receipt. The query is
                // rerun for every page with the same filter, so each page shows the same figure.
                string SqlWhere = " and ReceID = " + ReceID + " and IsDelete = 0 ";
                DBComTables.Charges.TbHSPROffsetPreDetail clsentity = new DBComTables.Charges.TbHSPROffsetPreDetail();
                clsentity.SQLEx = SqlWhere;
                DataTable PreDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref clsentity);
                UsePreAmount = 0;
                if (PreDataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < PreDataTable.Rows.Count; i++)
                    {
                        UsePreAmount += AppGlobal.StrToDec(PreDataTable.Rows[i]["OffsetAmount"].ToString());
                    }
                }
                PreDataTable.Dispose();

                // The grand total adds the carry-forward amount to all charges and late fees.
                // Example: charges of 200, late fees of 5 and a PerSurplus of 10 give 215.
                TotAmount = TotChargeAmount + TotLateFeeAmount + PerSurplusAmount;

                TempTotAmount = TotChargeAmount + TotLateFeeAmount;
                CurrAmount = AclPreAmount - UsePreAmount;
                SecondAmount = SurplusAmount - PerSurplusAmount;
                // A non-empty payment method from LoadChargeMode replaces the header's ChargeMode
                // in the memo.
                string TempChargeMode = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (TempChargeMode != "")
                {
                    ChargeMode = TempChargeMode;
                }
                // The header's own memo is discarded; the memo is rebuilt below for each page.
                ReceiptMemo = "";

                // Two renderings of the total: the Chinese amount text from GetNumCHN with "零" put
                // in front, and the figures without the decimal point behind a "￥" sign.
                string StrChType = AppGlobal.GetNumCHN(TotAmount.ToString());
                string StrEnType = TotAmount.ToString().Replace(".", "");
                StrChType = "零" + StrChType;
                StrEnType = "￥" + StrEnType;

                char[] StrChArr = StrChType.ToCharArray();
                char[] StrEnArr = StrEnType.ToCharArray();
                // The total is printed only on the final page. A single page is also the final
                // page, so both branches write the same cells.
                if (pageCount == 1)
                {
                    // Characters fill the cells from the right, and the length check drops any
                    // character beyond the ninth from the right. Example: a total whose text is
                    // "215.00" gives "￥21500", so xxf=0, xxj=0, xxy=5, xxs=1, xxb=2 and xxq=￥,
                    // while xxw, xxsw and xxbw are not written.
                    for (int i = StrChArr.Length - 1; i >= 0 && StrChArr.Length - 1 - i < BigNumDxArr.Length; i--)
                    {
                        Str.Append("<" + BigNumDxArr[StrChArr.Length - 1 - i] + ">" + StrChArr[i].ToString() + "</" + BigNumDxArr[StrChArr.Length - 1 - i] + ">");
                    }
                    for (int i = StrEnArr.Length - 1; i >= 0 && StrEnArr.Length - 1 - i < BigNumXxArr.Length; i--)
                    {
                        Str.Append("<" + BigNumXxArr[StrEnArr.Length - 1 - i] + ">" + StrEnArr[i].ToString() + "</" + BigNumXxArr[StrEnArr.Length - 1 - i] + ">");
                    }

                }
                else if (j + 1 == pageCount)
                {
                    for (int i = StrChArr.Length - 1; i >= 0 && StrChArr.Length - 1 - i < BigNumDxArr.Length; i--)
                    {
                        Str.Append("<" + BigNumDxArr[StrChArr.Length - 1 - i] + ">" + StrChArr[i].ToString() + "</" + BigNumDxArr[StrChArr.Length - 1 - i] + ">");
                    }
                    for (int i = StrEnArr.Length - 1; i >= 0 && StrEnArr.Length - 1 - i < BigNumXxArr.Length; i--)
                    {
                        Str.Append("<" + BigNumXxArr[StrEnArr.Length - 1 - i] + ">" + StrEnArr[i].ToString() + "</" + BigNumXxArr[StrEnArr.Length - 1 - i] + ">");
                    }
                }
                else
                {
                    // Earlier pages get empty total cells, so their rows carry the same tags as
                    // the last page.
                    Str.Append("<dxf></dxf>");
                    Str.Append("<dxj></dxj>");
                    Str.Append("<dxy></dxy>");
                    Str.Append("<dxs></dxs>");
                    Str.Append("<dxb></dxb>");
                    Str.Append("<dxq></dxq>");
                    Str.Append("<dxw></dxw>");
                    Str.Append("<dxsw></dxsw>");
                    Str.Append("<dxbw></dxbw>");

                    Str.Append("<xxf></xxf>");
                    Str.Append("<xxj></xxj>");
                    Str.Append("<xxy></xxy>");
                    Str.Append("<xxs></xxs>");
                    Str.Append("<xxb></xxb>");
                    Str.Append("<xxq></xxq>");
                    Str.Append("<xxw></xxw>");
                    Str.Append("<xxsw></xxsw>");
                    Str.Append("<xxbw></xxbw>");
                }

                // Memo text: this offset amount, this carry-forward, the carried-over balance and
                // the payment method.
                ReceiptMemo = "本次冲抵金额:" + UsePreAmount.ToString();
                ReceiptMemo = ReceiptMemo + ";本次结转:" + PerSurplusAmount.ToString();
                ReceiptMemo = ReceiptMemo + ";本次结转余额:" + SurplusAmount.ToString();
                ReceiptMemo = ReceiptMemo + ";收款方式:" + ChargeMode;
                // A receipt flagged as deleted gets the void mark at the end of its memo.
                if (DelFlag == 1)
                {
                    ReceiptMemo += "(作废)";
                }
                Str.Append("<sm>" + System.Security.SecurityElement.Escape(ReceiptMemo) + "</sm>");
                // The collector cell shows the header's user name.
                Str.Append("<skr>" + UserName + "</skr>");
                Str.Append("</ROW>");

                // A fixed list of cells the report leaves unprinted, each given as a row offset
                // plus 13 times $RowNum$, followed by a column. The list is identical on every
                // page.
                Str1.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 2+(13* $RowNum$)),3</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 4+(13* $RowNum$)),5</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),22</COMMAND>");

                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),22</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),23</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),24</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),25</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),26</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),27</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),28</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),29</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 6+(13* $RowNum$)),30</COMMAND>");

                Str1.Append("<COMMAND>AddNotPrintCell ( 7+(13* $RowNum$)),2</COMMAND>");


                Str1.Append("<COMMAND>AddNotPrintCell ( 9+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),5</COMMAND>");

                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),7</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),9</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),11</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),13</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),15</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),17</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 10+(13* $RowNum$)),19</COMMAND>");



                Str1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$)),3</COMMAND>");



                Str1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),2</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),11</COMMAND>");
                Str1.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$)),21</COMMAND>");

                // Each page is stored as one report row with RepID 0 and PrintTimes 1. It is filed
                // under the same CommID and login user code that were passed to the earlier
                // delete.
                DBComTables.Charges.TbReportReceipt Entity = new DBComTables.Charges.TbReportReceipt();
                Entity.CommID = CommID;
                Entity.RepID = 0;
                // PrintDate takes the header's bill date text, not the current date.
                Entity.PrintDate = BillsDate;
                Entity.CustID = AppGlobal.StrToLong(CustID);
                Entity.RoomID = AppGlobal.StrToLong(RoomID);
                Entity.PrintTimes = 1;
                Entity.UserCode = LoginUserCode;
                Entity.BillsSign = BillsSign;
                Entity.Rowdata = Str.ToString();
                Entity.CommandData = Str1.ToString();
                // One insert runs per page, so a receipt with three pages leaves three report
                // rows.
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref Entity);
            }
        }
    }
}
