/*
 * Builds the print records for one fee receipt or advance-fee receipt and stores them through a
 * report insert call. CreReceiptPrint_RI reads the receipt header and then calls
 * Report_Receipt_Base_DeleteMain for the community and login user before any insert. It turns the
 * receipt's detail rows into display lines, merging contiguous periods of the same charge when
 * asked, and writes one XML-like ROW block per group of three lines. Each block carries header
 * fields, up to three lines with dates and digit-split amounts, totals on the last block only, a
 * memo, and a fixed list of COMMAND entries.
 */
namespace ReportWebService
{
    using System;
    using BusinessRule;
    using Newtonsoft.Json;
    using System.Text;
    using DBComTables.Charges;
    using System.Data;

    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Nothing is returned; the output is the rows inserted at the end, one per group of three
        /// display lines. strReceiptType picks the header source ("1" fee receipts, "3" advance-fee
        /// receipts) and is also passed as an int to the detail query. strIsComb equal to "1" turns
        /// on merging of contiguous periods; any other value prints one line per detail row.
        /// </summary>
        public void CreReceiptPrint_RI(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" id ends the call before any database work, so the login user's
            // earlier report rows are not deleted either.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string strShowMemo = "";   //报表备注
            string strBillsSign = ""; //发票号码
            string strCustID = ""; //客户ID
            string strRoomID = ""; //物业ID
            string strChargeMode = ""; //收费方式
            string strUserCode = "";//收费员编号
            string strUserName = ""; //收费员姓名
            string strBillsDate = ""; //开票日期
            string strPrintTimes = ""; //打印次数
            string strCustName = ""; //客户全名
            string strRoomSign = "";  //房屋全称
            string strAuditUserName = ""; //审核员
            // Read from PerSurplus in the header. It is added into the printed grand total and
            // shown in the memo as the carry-over.
            decimal decPerSurplus = 0;
            string strRenderCustName = ""; //交款人名称
            // Read from SurplusAmount in the header and shown in the memo as the carry-over
            // balance.
            decimal decSurplusAmount = 0;
            long lngUseRepID = 0;
            decimal decPrecAmount = 0;
            int intIsDelete = 0; //是否作废
            string strBillBankName = ""; //开户行
            string strBankAccount = ""; //银行账号
            string strReferReason = ""; //作废原因
            string strBillsDates = "";
            // sumDueAmount and sumLateFeeAmount accumulate over every detail row, merged or not.
            // sumFeesAmount holds only the current row's charge plus late fee.
            decimal sumDueAmount = 0;
            decimal sumLateFeeAmount = 0;
            decimal sumFeesAmount = 0;
            decimal sumAmount = 0;
            decimal decChargeAmount = 0;
            decimal sumFeesAmount1 = 0;
            decimal decLateFeeAmount = 0;
            decimal sumGetchgMoney = 0; //合计冲抵金额
            // Tag-name prefixes indexed from the rightmost character leftward. a is used for each
            // line's amount digits, b for the total in words, and c for the total in figures. Each
            // array has eight entries, so at most eight characters get a tag.
            string[] a = new string[] { "f", "j", "y", "s", "b", "q", "w", "sw" };
            string[] b = new string[] { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw" };
            string[] c = new string[] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };
            // Reused throughout to hold the name of the tag currently being written.
            string strSplitBox = "";
            string strCommName = ""; //小区全名
            string strCorpRegionCode = "";

            #region //获取当前小区名称，公司名称
            strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            strCorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
            #endregion

            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);
            long lngCostID = 0;
            long lngCostCustID = 0;
            long lngCostRoomID = 0;
            string strCostName = "";
            string strCostStateDate = "";

            //临时变量
            long lngTempCostID = 0;
            // The lngTempCost* values hold the keys of the looked-ahead row while merging.
            // sumFeeAmount later holds the printed grand total.
            long lngTempCostCustID = 0;
            long lngTempCostRoomID = 0;
            decimal sumFeeAmount = 0;
            // These hold the current detail row's period after normalisation by StrDateToDate. The
            // strNext* values hold the same for the looked-ahead row.
            string tempStateDate = "";
            string tempEndDate = "";
            string strNextStateDate = "";
            string strNextEndDate = "";
            string strTempMonthPay = "";
            string strStanMemo = "";
            string strMeterSign = ""; //水表串
            string strFeesMemo = ""; //款项备注
            long lngMeterHandID = 0; //远传表抄表id
            decimal decOweAdj = 0; //欠费调整金额
            DataTable SourceDataTable = null;
            // A receipt type other than "1" or "3" leaves SourceDataTable null. All header fields
            // then keep their empty or zero defaults, and the cashier code falls back to the login
            // user.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts objTb = new TbHSPRFeesReceipts();
                objTb.ReceID = lngReceID;
                // objTb is passed by ref with only ReceID set, so that id is the filter for the
                // header lookup.
                SourceDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref objTb);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts objTb = new TbHSPRAdvanceFeesReceipts();
                objTb.ReceID = lngReceID;
                SourceDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref objTb);
            }


            if (SourceDataTable != null && SourceDataTable.Rows.Count > 0)
            {
                // Only the first matching header row is read. Further rows are ignored.
                DataRow dr = SourceDataTable.Rows[0];
                strShowMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strUserCode = dr["UserCode"].ToString();
                strUserName = dr["UserName"].ToString();
                strBillsDates = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomSign = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();
                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                // An empty payer name falls back to the customer's full name.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }
                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                lngUseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                // strBillsDate gets a formatted copy of the bill date. The raw text stays in
                // strBillsDates, which later supplies the year, month and day tags and PrintDate.
                strBillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            // When the header gives no cashier code, or no header was found, the login user's code
            // is used instead.
            if (strUserCode == "")
            {
                strUserCode = LoginUserCode;
            }
            if (SourceDataTable != null) { SourceDataTable.Dispose(); }

            ////删除临时表中登陆员以前的数据
            new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

            // Holds one row per printed line. fy is the cost name, qd and zd are the start and end
            // of the period, bz is the StanAmount value from the row's standard memo, and je is
            // the amount text.
            DataTable Print_Data = new DataTable();
            Print_Data.Columns.Add("fy", typeof(string));
            Print_Data.Columns.Add("qd", typeof(string));
            Print_Data.Columns.Add("zd", typeof(string));
            Print_Data.Columns.Add("bz", typeof(string));
            Print_Data.Columns.Add("je", typeof(string));
            string strWhere = " and CommID = " + intCommID.ToString() + " and ReceID = " + lngReceID.ToString() + "  ";
            // Loads the receipt's detail rows by community, receipt id and receipt type. Merging
            // compares neighbouring rows in the order returned here, so that order decides which
            // rows can join.
            DataTable dtsb = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
            string tempSDate = "";
            string tempEDate = "";
            decimal tempAmt = 0;
            decimal tempSumAmt = 0;
            // rows and count drive the look-ahead; count always equals the index of the current
            // row within dtsb.
            int rows = dtsb.Rows.Count;
            int count = 0;
            foreach (DataRow dr in dtsb.Rows)
            {
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                lngCostCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                lngCostRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                strStanMemo = dr["StanMemo"].ToString();
                strMeterSign = dr["MeterSign"].ToString();
                lngMeterHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                strFeesMemo = dr["FeesMemo"].ToString();
                strCostName = dr["CostName"].ToString();
                strCostStateDate = dr["FeesDueDate"].ToString();
                tempStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                tempEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // This overwrites the header's room name for every detail row. When details exist,
                // the dybh tag therefore shows the last detail row's room name.
                strRoomSign = dr["RoomSign"].ToString();
                if (strCostStateDate != "")
                {
                    // strTempMonthPay is set only when FeesDueDate is non-empty; otherwise it
                    // keeps the previous row's value.
                    strTempMonthPay = AppGlobal.StrToDate(strCostStateDate).ToString("yyyy年MM月");
                }
                // DueAmount feeds only the grand total. The printed line amounts come from
                // ChargeAmount plus LateFeeAmount, computed below.
                sumFeesAmount1 = AppGlobal.StrToDec(dr["DueAmount"].ToString());
                decChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString()); //实收金额
                decLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString()); //违约金金额
                sumDueAmount = sumDueAmount + sumFeesAmount1;
                sumLateFeeAmount = sumLateFeeAmount + decLateFeeAmount;
                // This is the per-row amount added to a line's total. For example, a ChargeAmount
                // of 100 and a LateFeeAmount of 5 give 105.
                sumFeesAmount = decChargeAmount + decLateFeeAmount;
                // Merge mode. Consecutive rows with the same CostID, CustID and RoomID whose
                // periods touch are summed into one line. For example, two such rows of 100 and
                // 120, where the second starts the day after the first ends, print once as 220,
                // with qd taken from the first row and zd from the second.
                if (strIsComb == "1")
                {
                    // Looks ahead to the next detail row to decide whether the current run
                    // continues. On the last row the index wraps to row 0 so a row can be read,
                    // but the last row always closes its run.
                    int getIndex = count + 1;
                    if (getIndex >= rows)
                    {
                        getIndex = 0;
                    }
                    DataRow drt = dtsb.Rows[getIndex];
                    lngTempCostID = AppGlobal.StrToLong(drt["CostID"].ToString());
                    lngTempCostCustID = AppGlobal.StrToLong(drt["CustID"].ToString());
                    lngTempCostRoomID = AppGlobal.StrToLong(drt["RoomID"].ToString());
                    strNextStateDate = AppGlobal.StrDateToDate(drt["FeesStateDate"].ToString());
                    strNextEndDate = AppGlobal.StrDateToDate(drt["FeesEndDate"].ToString());
                    if (getIndex != 0 && lngTempCostID == lngCostID && lngTempCostCustID == lngCostCustID && lngTempCostRoomID == lngCostRoomID)
                    {
                        // Touching periods mean the next row starts exactly one day after this row
                        // ends. In that case the run stays open: the amount is added, and no line
                        // is written yet.
                        if (AppGlobal.StrToDate(tempEndDate).AddDays(1) == AppGlobal.StrToDate(strNextStateDate))
                        { //一笔款项的下一财务周期也是同一个款项
                            if (tempSDate == "")
                            {
                                tempSDate = tempStateDate;
                            }
                            tempEDate = tempEndDate;
                            tempAmt = tempAmt + decLateFeeAmount;
                            tempSumAmt = tempSumAmt + sumFeesAmount; //计算同一个款项的金额
                        }
                        else
                        {
                            // Same cost, customer and room, but with a gap before the next period.
                            // The current row is added and the run is closed, so the next row
                            // starts a fresh line.
                            if (tempSDate == "")
                            {
                                tempSDate = tempStateDate;
                            }
                            tempEDate = tempEndDate;
                            tempAmt = tempAmt + decLateFeeAmount;
                            tempSumAmt = tempSumAmt + sumFeesAmount; //计算同一个款项的金额
                            //编辑需显示的款项名称，周期，金额
                            DataRow drTb = Print_Data.NewRow();
                            drTb["fy"] = strCostName;
                            drTb["qd"] = tempSDate;
                            drTb["zd"] = tempEDate;
                            // The memo value and cost name are taken from the row that closes the
                            // run, that is, the last row merged into the line.
                            drTb["bz"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            drTb["je"] = tempSumAmt.ToString();
                            Print_Data.Rows.Add(drTb);
                            Print_Data.AcceptChanges();
                            // Clearing the run state means the next row's start date becomes qd of
                            // the next line.
                            tempSDate = "";
                            tempEDate = "";
                            tempAmt = 0;
                            tempSumAmt = 0;
                        }
                    }
                    else
                    {
                        // Reached when the next row has a different key, or when this is the last
                        // row. Either way, the current run ends here with this row included.
                        if (tempSDate == "")
                        {
                            tempSDate = tempStateDate;
                        }
                        tempEDate = tempEndDate;
                        tempAmt = tempAmt + decLateFeeAmount;
                        tempSumAmt = tempSumAmt + sumFeesAmount; //计算同一个款项的金额
                        //编辑需显示的款项名称，周期，金额
                        DataRow drTb = Print_Data.NewRow();
                        drTb["fy"] = strCostName;
                        drTb["qd"] = tempSDate;
                        drTb["zd"] = tempEDate;
                        drTb["bz"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        drTb["je"] = tempSumAmt.ToString();
                        Print_Data.Rows.Add(drTb);
                        Print_Data.AcceptChanges();
                        tempSDate = "";
                        tempEDate = "";
                        tempAmt = 0;
                        tempSumAmt = 0;
                    }

                    lngTempCostCustID = lngCostCustID;
                    lngTempCostRoomID = lngCostRoomID;
                    // The look-ahead values are cleared; the next iteration reads them again from
                    // the following row.
                    lngTempCostID = 0;
                    lngTempCostCustID = 0;
                    lngTempCostRoomID = 0;
                    strNextStateDate = "";
                    strNextEndDate = "";
                }
                else
                {
                    // Without merging, every detail row becomes its own line. tempSumAmt is
                    // assigned rather than added, so amounts never carry over between rows.
                    if (tempSDate == "")
                    {
                        tempSDate = tempStateDate;
                    }
                    tempEDate = tempEndDate;
                    tempAmt = decLateFeeAmount;
                    tempSumAmt = sumFeesAmount; //计算同一个款项的金额
                    //编辑需显示的款项名称，周期，金额
                    DataRow drTb = Print_Data.NewRow();
                    drTb["fy"] = strCostName;
                    drTb["qd"] = tempSDate;
                    drTb["zd"] = tempEDate;
                    drTb["bz"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                    drTb["je"] = tempSumAmt.ToString();
                    Print_Data.Rows.Add(drTb);
                    Print_Data.AcceptChanges();
                    // Only the start date needs clearing, because the end date and amount are
                    // overwritten by the next row.
                    tempSDate = "";
                }
                count++;
            }
            dtsb.Dispose();

            //产生收据打印的行语言和列语言
            int recordSum = 0;
            // The group count is the line count divided by three, rounded up. For example, 7 lines
            // give 3 groups and 6 lines give 2. With 0 lines there are 0 groups, so the loop below
            // writes nothing and no record is inserted.
            if (Print_Data.Rows.Count % 3 == 0)
            {
                recordSum = Print_Data.Rows.Count / 3;
            }
            else
            {
                recordSum = Print_Data.Rows.Count / 3 + 1;
            }

            // Offset details are matched by receipt id, with deleted entries (IsDelete other than
            // 0) excluded.
            string strSWhere = " and ReceID = " + lngReceID + " and IsDelete = 0 ";

            TbHSPROffsetPreDetail objTbt = new TbHSPROffsetPreDetail();
            objTbt.SQLEx = strSWhere;
            // The condition text travels in objTbt.SQLEx, not in typed fields.
            DataTable OffTable = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref objTbt);

            if (OffTable.Rows.Count > 0)
            {
                for (int s = 0; s < OffTable.Rows.Count; s++)
                {
                    // The OffsetAmount values are summed into the offset total that appears in
                    // every group's memo.
                    sumGetchgMoney = sumGetchgMoney + AppGlobal.StrToDec(OffTable.Rows[s]["OffsetAmount"].ToString());
                }
            }
            OffTable.Dispose();

            // Each pass builds one ROW block and its command text, then inserts them as one
            // record.
            for (int k = 0; k < recordSum; k++)
            {
                StringBuilder strRowDataSum = new StringBuilder("");
                StringBuilder strCommandDataSum = new StringBuilder("");
                // mf is the exclusive end of this group's lines, capped at the line count. For
                // example, with 7 lines, k = 2 covers only index 6.
                int mf = (k + 1) * 3;
                if (mf > Print_Data.Rows.Count)
                {
                    mf = Print_Data.Rows.Count;
                }
                strRowDataSum.Append("<ROW>");

                // The header fields are repeated in every group's ROW. The customer and room names
                // are passed through SecurityElement.Escape, which escapes XML special characters.
                strRowDataSum.Append("<fph>" + strBillsSign + "</fph>");
                strRowDataSum.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr>");
                strRowDataSum.Append("<dybh>" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");
                strRowDataSum.Append("<year>" + AppGlobal.StrToDate(strBillsDates).Year + "</year>");
                strRowDataSum.Append("<month>" + AppGlobal.StrToDate(strBillsDates).Month + "</month>");
                strRowDataSum.Append("<day>" + AppGlobal.StrToDate(strBillsDates).Day + "</day>");


                // aa is the slot number, 1 to 3, used as the suffix of every tag for the current
                // line.
                int aa = 0;
                for (int i = k * 3; i < mf; i++)
                {
                    aa = aa + 1;
                    strSplitBox = "fymc" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + System.Security.SecurityElement.Escape(Print_Data.Rows[i]["fy"].ToString()) + "</" + strSplitBox + ">"); //款项

                    strSplitBox = "qn" + aa.ToString();
                    // Substring(2) drops the first two characters of the year text, so a
                    // four-digit year prints as two digits.
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["qd"].ToString()).Year.ToString().Substring(2) + "</" + strSplitBox + ">"); //起始年

                    strSplitBox = "qy" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["qd"].ToString()).Month.ToString() + "</" + strSplitBox + ">"); //起始月

                    strSplitBox = "qr" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["qd"].ToString()).Day.ToString() + "</" + strSplitBox + ">"); //起始日


                    strSplitBox = "zn" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["zd"].ToString()).Year.ToString().Substring(2) + "</" + strSplitBox + ">"); //终止年

                    strSplitBox = "zy" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["zd"].ToString()).Month.ToString() + "</" + strSplitBox + ">"); //终止月

                    strSplitBox = "zr" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + AppGlobal.StrToDate(Print_Data.Rows[i]["zd"].ToString()).Day.ToString() + "</" + strSplitBox + ">"); //终止日

                    DateTime dtSt = AppGlobal.StrToDate(Print_Data.Rows[i]["qd"].ToString());
                    DateTime dtEt = AppGlobal.StrToDate(Print_Data.Rows[i]["zd"].ToString());
                    int days = AppGlobal.CompDateDay(dtSt, dtEt) + 1;

                    strSplitBox = "bz" + aa.ToString();
                    strRowDataSum.Append("<" + strSplitBox + ">" + Print_Data.Rows[i]["bz"].ToString() + "</" + strSplitBox + ">"); //备注

                    // The decimal point is removed and the remaining characters are written from
                    // the right into f, j, y, s, b, q, w and sw with the slot number appended. For
                    // example, a je of "1234.50" becomes "123450", giving f1=0, j1=5, y1=4, s1=3,
                    // b1=2 and q1=1. Any characters beyond eight get no tag.
                    char[] skLines = Print_Data.Rows[i]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int s = skLines.Length - 1; s >= 0 && skLines.Length - 1 - s < a.Length; s--)
                    {
                        strSplitBox = a[skLines.Length - 1 - s] + aa.ToString();
                        strRowDataSum.Append("<" + strSplitBox + ">" + skLines[s] + "</" + strSplitBox + ">");
                    }

                }


                // Writes empty elements for the slots that this group leaves unused. When a group
                // has three lines, aa is 3 and this loop does not run.
                for (int k1 = aa + 1; k1 <= 3; k1++)
                {
                    strSplitBox = "fymc" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");

                    strSplitBox = "qn" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "qy" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "qr" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");

                    strSplitBox = "zn" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "zy" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "zr" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");

                    // The empty amount tags here are written from sw down to f; ts appears only in
                    // this padding.
                    strSplitBox = "ts" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "sw" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "w" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "q" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "b" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "s" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "y" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "j" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                    strSplitBox = "f" + k1.ToString();
                    strRowDataSum.Append("<" + strSplitBox + "></" + strSplitBox + ">");
                }

                // The grand total is the due amounts plus late fees plus the carry-over. For
                // example, 200 + 20 + 10 gives 230. The inputs do not change between groups, so
                // every pass computes the same value.
                sumFeeAmount = sumDueAmount + sumLateFeeAmount + decPerSurplus;
                sumAmount = sumDueAmount + sumLateFeeAmount;
                decOweAdj = decSurplusAmount - decPerSurplus;

                string tempCharge = "";
                // A non-empty result from LoadChargeMode replaces the charge mode read from the
                // header.
                tempCharge = LoadChargeMode(lngReceID, LoginSQLConnStr);
                if (tempCharge != "")
                {
                    strChargeMode = tempCharge;
                }

                //添加报表表尾说明
                strStanMemo = "";
                // When the total in words is shorter than eight characters, one "零" is put in
                // front.
                string numCHN = AppGlobal.GetNumCHN(sumFeeAmount.ToString());
                // The figures lose their decimal point, and "￥" is put in front when they are
                // shorter than eight characters. For example, 230.00 becomes "23000" and then
                // "￥23000". Written from the right, that gives xxf=0, xxj=0, xxy=0, xxs=3, xxb=2
                // and xxq=￥, with no xxw or xxsw element.
                string tempAmt01 = sumFeeAmount.ToString().Replace(".", "");
                if (numCHN.Length < 8)
                {
                    numCHN = "零" + numCHN;
                }

                if (tempAmt01.Length < 8)
                {
                    tempAmt01 = "￥" + tempAmt01;
                }

                char[] djx = numCHN.ToCharArray(); //大写形
                char[] xex = tempAmt01.ToCharArray(); //小写形

                // Totals in words and figures are written right to left into the dx* and xx* tags.
                // Both arrays hold 8 tags, so characters past the eighth get no cell.
                if (recordSum == 1)
                {
                    for (int s = djx.Length - 1; s >= 0 && djx.Length - 1 - s < b.Length; s--)
                    {
                        strRowDataSum.Append("<" + b[djx.Length - 1 - s] + ">" + djx[s] + "</" + b[djx.Length - 1 - s] + ">");
                    }
                    for (int s = xex.Length - 1; s >= 0 && xex.Length - 1 - s < c.Length; s--)
                    {
                        strRowDataSum.Append("<" + c[xex.Length - 1 - s] + ">" + xex[s] + "</" + c[xex.Length - 1 - s] + ">");
                    }
                }
                else
                {
                    // Only the last group carries the totals. The single-group case above is the
                    // same rule, since group 0 is then the last.
                    if ((k + 1) == recordSum)
                    {
                        for (int s = djx.Length - 1; s >= 0 && djx.Length - 1 - s < b.Length; s--)
                        {
                            strRowDataSum.Append("<" + b[djx.Length - 1 - s] + ">" + djx[s] + "</" + b[djx.Length - 1 - s] + ">");
                        }
                        for (int s = xex.Length - 1; s >= 0 && xex.Length - 1 - s < c.Length; s--)
                        {
                            strRowDataSum.Append("<" + c[xex.Length - 1 - s] + ">" + xex[s] + "</" + c[xex.Length - 1 - s] + ">");
                        }
                    }
                    else
                    {
                        // Groups before the last get empty total elements in their place.
                        strRowDataSum.Append("<dxf></dxf>");
                        strRowDataSum.Append("<dxj></dxj>");
                        strRowDataSum.Append("<dxy></dxy>");
                        strRowDataSum.Append("<dxs></dxs>");
                        strRowDataSum.Append("<dxb></dxb>");
                        strRowDataSum.Append("<dxq></dxq>");
                        strRowDataSum.Append("<dxw></dxw>");
                        strRowDataSum.Append("<dxsw></dxsw>");
                        strRowDataSum.Append("<xxf></xxf>");
                        strRowDataSum.Append("<xxj></xxj>");
                        strRowDataSum.Append("<xxy></xxy>");
                        strRowDataSum.Append("<xxs></xxs>");
                        strRowDataSum.Append("<xxb></xxb>");
                        strRowDataSum.Append("<xxq></xxq>");
                        strRowDataSum.Append("<xxw></xxw>");
                        strRowDataSum.Append("<xxsw></xxsw>");
                    }
                }

                // The memo joins the receipt memo, the offset total, the carry-over and the
                // balance. The same text appears in every group.
                strStanMemo = strShowMemo + "本次冲抵金额:" + sumGetchgMoney.ToString();
                strStanMemo = strStanMemo + ";本次结转:" + decPerSurplus.ToString();
                strStanMemo = strStanMemo + ";本次结转余额:" + decSurplusAmount.ToString();
                // A receipt whose IsDelete is 1 gets a voided marker at the end of the memo.
                if (intIsDelete == 1)
                {
                    strStanMemo = strStanMemo + "(作废)";
                }
                strRowDataSum.Append("<sm>" + System.Security.SecurityElement.Escape(strStanMemo) + "</sm>");
                // The cashier name comes from the header row and is written without escaping.
                strRowDataSum.Append("<skr>" + strUserName + "</skr>");

                strRowDataSum.Append("</ROW>");

                //控制发票格式
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 2+(19* $RowNum$)),2</COMMAND>");
                // Every group receives the same fixed list of AddNotPrintCell commands. Nothing in
                // them depends on k, and the $RowNum$ token is written into the text literally.
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 3+(19* $RowNum$)),18</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 4+(19* $RowNum$)),18</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 4+(19* $RowNum$)),21</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),8</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),22</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),24</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 5+(19* $RowNum$)),26</COMMAND>");

                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),5</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),14</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),16</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),18</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),20</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 6+(19* $RowNum$)),21</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),5</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),9</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 7+(19* $RowNum$)),12</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),14</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),21</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),22</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),23</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),24</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),25</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),26</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),27</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 8+(19* $RowNum$)),28</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),5</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),6</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),8</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),9</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),10</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 9+(19* $RowNum$)),11</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),5</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),7</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),9</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),11</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),13</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),15</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),17</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 13+(19* $RowNum$)),19</COMMAND>");

                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 14+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 15+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 17+(19* $RowNum$)),2</COMMAND>");

                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),2</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),12</COMMAND>");
                strCommandDataSum.Append("<COMMAND>AddNotPrintCell ( 18+(19* $RowNum$)),19</COMMAND>");

                // RepID is 0 and PrintTimes is 1 for every insert, whatever PrintTimes the header
                // held. UserCode is the login user, the same code passed to the delete at the
                // start. PrintDate is the raw bill-date text.
                TbReportReceipt objTr = new TbReportReceipt();
                objTr.CommID = intCommID;
                objTr.RepID = 0;
                objTr.PrintDate = strBillsDates;
                objTr.CustID = AppGlobal.StrToLong(strCustID);
                objTr.RoomID = AppGlobal.StrToLong(strRoomID);
                objTr.PrintTimes = 1;
                objTr.UserCode = LoginUserCode;
                objTr.BillsSign = strBillsSign;
                objTr.Rowdata = strRowDataSum.ToString();
                objTr.CommandData = strCommandDataSum.ToString();
                // One record is inserted per group. A receipt with 7 lines therefore produces
                // three records, each with its own Rowdata and the same CommandData.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref objTr);
            }
        }
    }
}
