/*
 * Builds print records for one fee receipt or advance-fee receipt and stores them in the report
 * receipt table under the community and the logged-in user. It reads the receipt header and then
 * deletes that user's earlier stored records for the community. Next it turns the receipt's detail
 * lines into an in-memory list of charge lines, optionally merging runs of back-to-back periods of
 * the same charge. Finally it writes the list out two lines per record, as ROW text plus a fixed
 * set of COMMAND text. The grand total, in two per-character cell forms, is filled only on the
 * last record. Every record carries the same memo of offset and carry-forward amounts.
 */
using DBComTables.Charges;
using System;
using System.Text;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Nothing is returned; the output is the set of TbReportReceipt rows inserted for CommID
        /// and LoginUserCode. strReceiptType picks the header source ("1" or "3") and is also
        /// passed as an int to the detail query. strIsComb "1" turns on merging. With any other
        /// receipt type no header is read, so the header fields keep their empty or zero defaults.
        /// </summary>
        public void CreReceiptPrintInvoice(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" ID returns before the delete further down, so the user's previously
            // stored records stay in place.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string ReceMemo = "";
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
            decimal PerSurplus = 0;
            string RenderCustName = "";
            decimal SurplusAmount = 0;
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;
            string BillBankName = "";
            string BankAccount = "";
            string ReferReason = "";
            decimal alFee = 0;
            decimal alFeeDec = 0;
            decimal alheji = 0;
            decimal alBenciLateFee = 0;
            decimal alKZyue = 0;
            decimal alKaobenciyue = 0;
            decimal albcSurplus = 0;
            // Cell tag prefixes are listed lowest digit first: index 0 is the rightmost character.
            // qjM is for per-line amounts, dxqjM for the GetNumCHN form of the total, and xxqjM
            // for its digit form.
            string[] qjM = { "f", "j", "y", "s", "b", "q" };
            string[] dxqjM = { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq" };
            string[] xxqjM = { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq" };
            string strM = "";
            string beginDate = "";
            string overDate = "";
            string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            string CorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);


            string PrintDate = "";
            long ReceID = AppGlobal.StrToLong(strReceID);
            int CommID = AppGlobal.StrToInt(LoginCommID);
            long CostID = 0;
            long RowCustID = 0;
            long RowRoomID = 0;
            long HandID = 0;
            long IncidentID = 0;
            long LeaseContID = 0;
            long ContID = 0;
            string CostName = "";
            string FeesStateDate = "";
            string FeesEndDate = "";
            string FeesDueDate = "";
            long lt1CostID = 0;
            long lt1CustID = 0;
            long lt1RoomID = 0;
            long lt1HandID = 0;
            long lt1IncidentID = 0;
            long lt1LeaseContID = 0;
            long lt1ContID = 0;
            decimal PerStanAmount = 0;
            string FeesDueDateStr = "";
            decimal ChargeAmount = 0;
            decimal LateFeeAmount = 0;
            decimal _hejiOverDueAmount = 0;
            decimal _hejiFeesAmount = 0;
            string StanMemo = "";
            string MeterSign = "";
            long lt2CostID = 0;
            long lt2CustID = 0;
            long lt2RoomID = 0;
            decimal lt1PerStanAmount = 0;
            string lt1MeterSign = "";

            string FeesMemo = "";
            string lt1FeesStateDate = "";
            string lt2FeesStateDate = "";
            string lt1FeesEndDate = "";
            string lt2FeesEndDate = "";

            System.Data.DataTable dt = null;
            // Only types "1" and "3" load a header. Both fill dt the same way, so the reading code
            // below serves either table.
            if (strReceiptType == "1")
            {
                TbHSPRFeesReceipts myH = new TbHSPRFeesReceipts();
                myH.ReceID = ReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref myH);
            }
            else if (strReceiptType == "3")
            {
                TbHSPRAdvanceFeesReceipts myA = new TbHSPRAdvanceFeesReceipts();
                myA.ReceID = ReceID;
                dt = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref myA);
            }
            // Only the first header row is used. If nothing was found, every header field keeps
            // its default and the method still goes on to delete and rebuild.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                ReceMemo = dr["ReceMemo"].ToString();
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
                PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                RenderCustName = dr["RenderCustName"].ToString();
                if (RenderCustName == "")
                {
                    RenderCustName = CustName;
                }
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillBankName = dr["BillBankName"].ToString();
                BankAccount = dr["BankAccount"].ToString();
                ReferReason = dr["ReferReason"].ToString();
                PrintDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            if (dt != null) { dt.Dispose(); }
            // The delete runs before anything is built, and the inserts at the end use the same
            // CommID and LoginUserCode. Printing again therefore replaces this user's stored
            // records instead of adding to them, and it happens even when the header lookup found
            // nothing.
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(CommID, LoginUserCode);

            // One row per printed charge line. je holds the amount as text because it is later
            // split into single characters.
            DataTable dtMx = new DataTable();
            dtMx.Columns.Add("fy", typeof(string));    //费用名称
            dtMx.Columns.Add("dw", typeof(string));    //单位
            dtMx.Columns.Add("sl", typeof(string));    //数量
            dtMx.Columns.Add("qj", typeof(string));    //期间(年月-年月)
            dtMx.Columns.Add("je", typeof(string));    //金额


            // The detail rows drive everything below. Their order decides which rows count as
            // neighbours in merge mode.
            System.Data.DataTable dtDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, ReceID, AppGlobal.StrToInt(strReceiptType));
            beginDate = ""; overDate = "";
            alFee = 0;
            alFeeDec = 0;
            //导入数据到内存表
            int icount = dtDetail.Rows.Count;
            // tempnum is the position of the current row, so merge mode can read the row that
            // follows it.
            int tempnum = 0;
            foreach (DataRow dr in dtDetail.Rows)
            {
                CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                RowCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                RowRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                IncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
                LeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
                ContID = AppGlobal.StrToLong(dr["ContID"].ToString());
                PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
                StanMemo = dr["StanMemo"].ToString();
                MeterSign = dr["MeterSign"].ToString();
                FeesMemo = dr["FeesMemo"].ToString();
                CostName = dr["CostName"].ToString();
                FeesDueDate = dr["FeesDueDate"].ToString();
                FeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                FeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // RoomSign is overwritten by every detail row. When details exist, the yqr tag
                // later shows the last detail row's room sign rather than the header's.
                RoomSign = dr["RoomSign"].ToString();
                if (FeesDueDate != "")
                {
                    FeesDueDateStr = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                }
                ChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                LateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                // These grand totals add up every detail row, whether or not it ends up in a
                // merged line. They feed the total that is printed only on the last record.
                _hejiFeesAmount = _hejiFeesAmount + ChargeAmount;
                _hejiOverDueAmount = _hejiOverDueAmount + LateFeeAmount;
                // factAmount is what a line's je shows: for example a ChargeAmount of 200 and a
                // LateFeeAmount of 5.5 give 205.5. In merge mode the values of several rows are
                // summed into alFeeDec.
                decimal factAmount = ChargeAmount + LateFeeAmount;

                // In merge mode, a line stays open while the next row has the same cost, customer,
                // room, HandID, meter, incident, lease, contract and unit amount, and also starts
                // the day after this row ends. For example, two matching rows for Jan 1–Jan 31 and
                // Feb 1–Feb 28 produce one line whose period runs from January to February and
                // whose je is both amounts added.
                if (strIsComb == "1")
                {
                    //支持合并打印
                    int index = tempnum + 1;
                    // The last line has no next line; the index wraps to the first line so a row
                    // can be read, but the last line always closes its run.
                    if (index >= icount)
                    {
                        index = 0;
                    }
                    DataRow dr1 = dtDetail.Rows[index];
                    lt1CostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    lt1CustID = AppGlobal.StrToLong(dr1["CustID"].ToString());
                    lt1RoomID = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    lt1HandID = AppGlobal.StrToLong(dr1["HandID"].ToString());
                    lt1IncidentID = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                    lt1LeaseContID = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                    lt1ContID = AppGlobal.StrToLong(dr1["ContID"].ToString());
                    lt1PerStanAmount = AppGlobal.StrToDec(dr1["PerStanAmount"].ToString());
                    lt1MeterSign = dr1["MeterSign"].ToString();
                    lt1FeesStateDate = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                    lt1FeesEndDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());

                    // Requiring index != 0 stops the wrapped last row from being compared with the
                    // first row. A single-row table also gets index 0, so its only row is written
                    // as its own line.
                    if (index != 0 && lt1CostID == CostID &&
                        lt1CustID == RowCustID &&
                        lt1RoomID == RowRoomID &&
                        lt1HandID == HandID &&
                        lt1MeterSign == MeterSign &&
                        lt1IncidentID == IncidentID &&
                        lt1LeaseContID == LeaseContID &&
                        lt1ContID == ContID &&
                        PerStanAmount == lt1PerStanAmount)
                    {
                        // This is the continuity test. If this row's end date plus one day equals
                        // the next row's start date, the run is extended without writing a line,
                        // keeping the first start date in beginDate.
                        if (AppGlobal.StrToDate(FeesEndDate).AddDays(1) == AppGlobal.StrToDate(lt1FeesStateDate))
                        {
                            if (beginDate == "")
                            {
                                beginDate = FeesStateDate;
                            }
                            overDate = FeesEndDate;
                            alFee = alFee + LateFeeAmount;
                            alFeeDec = alFeeDec + factAmount;
                        }
                        else
                        {
                            // The keys match but the dates leave a gap. This row closes the open
                            // run, including its own amount, and the next row starts a new run.
                            if (beginDate == "")
                            {
                                beginDate = FeesStateDate;
                            }
                            overDate = FeesEndDate;
                            alFee = alFee + LateFeeAmount;
                            alFeeDec = alFeeDec + factAmount;

                            DataRow dr2 = dtMx.NewRow();
                            dr2["fy"] = CostName;
                            // The unit text depends on whether StanMemo holds a StanAmount value:
                            // if it does, that value rounded to 2 decimals is suffixed 元/㎡,
                            // otherwise 元/月. The quantity is the memo's Num value plus ㎡.
                            string val = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                            if (val != "")
                            {
                                val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/㎡";
                            }
                            else
                            {
                                val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/月";
                            }
                            dr2["dw"] = val;
                            dr2["sl"] = AppGlobal.GetStanMemoValue(StanMemo, "Num") + "㎡";
                            // The period uses two-digit years from beginDate and overDate. A run
                            // from 2024-01-01 to 2024-02-28 gives 24年1月-24年2月.
                            dr2["qj"] = AppGlobal.StrToDate(beginDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(beginDate).Month + "月" + "-" + AppGlobal.StrToDate(overDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(overDate).Month + "月";
                            dr2["je"] = alFeeDec.ToString();
                            dtMx.Rows.Add(dr2);
                            // AcceptChanges commits the added row. Later code reads dtMx only by
                            // row index and row count.
                            dtMx.AcceptChanges();

                            // Clearing beginDate and the sums makes the next detail row start a
                            // fresh run.
                            beginDate = ""; overDate = ""; alFee = 0;
                            alFeeDec = 0;
                        }
                    }
                    else
                    {
                        // Reached when the next row's keys differ, or for the last row, which
                        // never merges forward. The row joins any open run, and the run is written
                        // and closed.
                        if (beginDate == "")
                        {
                            beginDate = FeesStateDate;
                        }
                        overDate = FeesEndDate;
                        alFee = alFee + LateFeeAmount;
                        alFeeDec = alFeeDec + factAmount;
                        DataRow dr2 = dtMx.NewRow();
                        dr2["fy"] = CostName;
                        string val = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                        if (val != "")
                        {
                            val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/㎡";
                        }
                        else
                        {
                            val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/月";
                        }
                        dr2["dw"] = val;
                        dr2["sl"] = AppGlobal.GetStanMemoValue(StanMemo, "Num") + "㎡";
                        // This period text is built like the other branches but leaves the 月 out
                        // after each month, for example 24年1-24年2.
                        dr2["qj"] = AppGlobal.StrToDate(beginDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(beginDate).Month + "-" + AppGlobal.StrToDate(overDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(overDate).Month;
                        dr2["je"] = alFeeDec.ToString();
                        dtMx.Rows.Add(dr2);
                        dtMx.AcceptChanges();

                        beginDate = ""; overDate = ""; alFee = 0;
                        alFeeDec = 0;
                    }

                    // These lt2 and lt1 assignments are not read again later in the method.
                    lt2CostID = CostID; lt2CustID = RowCustID; lt2RoomID = RowRoomID; lt2FeesStateDate = FeesStateDate; lt2FeesEndDate = FeesEndDate;
                    lt1CostID = 0; lt1CustID = 0; lt1RoomID = 0; lt1FeesStateDate = ""; lt1FeesEndDate = "";
                }
                else
                {
                    //不支持合并打印
                    if (beginDate == "")
                    {
                        // beginDate is always empty here, because it is cleared after every row in
                        // this branch. Each line therefore shows only its own row's period.
                        beginDate = FeesStateDate;
                    }
                    overDate = FeesEndDate;
                    // Plain assignment rather than addition: without merging, each line's je is
                    // exactly that row's charge plus late fee.
                    alFee = LateFeeAmount;
                    alFeeDec = factAmount;

                    DataRow dr2 = dtMx.NewRow();
                    dr2["fy"] = CostName;
                    string val = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
                    if (val != "")
                    {
                        val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/㎡";
                    }
                    else
                    {
                        val = Math.Round(AppGlobal.StrToDec(val), 2) + "元/月";
                    }
                    dr2["dw"] = val;
                    dr2["sl"] = AppGlobal.GetStanMemoValue(StanMemo, "Num") + "㎡";
                    dr2["qj"] = AppGlobal.StrToDate(beginDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(beginDate).Month + "月" + "-" + AppGlobal.StrToDate(overDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(overDate).Month + "月";
                    dr2["je"] = alFeeDec.ToString();
                    dtMx.Rows.Add(dr2);
                    dtMx.AcceptChanges();

                    beginDate = ""; overDate = "";
                }
                tempnum++;
            }
            dtDetail.Dispose();



            int mxIcount = 0;
            // This rounds up to whole records of two lines each. For example, 5 lines give 3
            // records, the last holding one line. With 0 lines no record is inserted, so after the
            // earlier delete the user has no stored records.
            if (dtMx.Rows.Count % 2 == 0)
            {
                mxIcount = dtMx.Rows.Count / 2;
            }
            else
            {
                mxIcount = (dtMx.Rows.Count / 2) + 1;
            }

            for (int i = 0; i < mxIcount; i++)
            {


                StringBuilder tbRowdataTem = new StringBuilder("");
                StringBuilder tbCommandTem = new StringBuilder("");
                // forNum is the exclusive end index of this record's lines, capped at the row
                // count for a final record that holds a single line.
                int forNum = (i + 1) * 2;
                if (forNum > dtMx.Rows.Count)
                {
                    forNum = dtMx.Rows.Count;
                }

                tbRowdataTem.Append("<ROW>");    // 写换行标志
                // The customer name and room sign are escaped for XML because they come from
                // stored data. The date parts come from the header's BillsDate.
                tbRowdataTem.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "(" + System.Security.SecurityElement.Escape(RoomSign) + ")</yqr>");
                tbRowdataTem.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
                tbRowdataTem.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
                tbRowdataTem.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");



                // 取得各种费用值
                int k = 0;
                // k numbers the slots within the record as 1 or 2, giving tag names such as fymc1
                // and fymc2.
                for (int j = i * 2; j < forNum; j++)
                {

                    k++;

                    strM = "fymc" + k;
                    tbRowdataTem.Append("<" + strM + ">" + System.Security.SecurityElement.Escape(dtMx.Rows[j]["fy"].ToString()) + "</" + strM + ">");

                    strM = "dw" + k;
                    tbRowdataTem.Append("<" + strM + ">" + dtMx.Rows[j]["dw"].ToString() + "</" + strM + ">");

                    strM = "sl" + k;
                    tbRowdataTem.Append("<" + strM + ">" + dtMx.Rows[j]["sl"].ToString() + "</" + strM + ">");

                    strM = "qj" + k;
                    tbRowdataTem.Append("<" + strM + ">" + dtMx.Rows[j]["qj"].ToString() + "</" + strM + ">");

                    // The amount is written one digit per cell, right to left, after the decimal
                    // point is dropped. For example, "123.45" becomes "12345", which fills f=5,
                    // j=4, y=3, s=2 and b=1 with suffix k. qjM has six slots, so an amount of more
                    // digits fills them with its low six.
                    char[] num = dtMx.Rows[j]["je"].ToString().Replace(".", "").ToCharArray();
                    for (int ii = num.Length - 1; ii >= 0 && num.Length - 1 - ii < qjM.Length; ii--)
                    {
                        strM = qjM[num.Length - 1 - ii] + k;
                        tbRowdataTem.Append("<" + strM + ">" + num[ii].ToString() + "</" + strM + ">");
                    }
                }

                // If the record holds only one line (k is 1), slot 2 is written as empty tags.
                // Every record then has the same set of tags.
                for (int j = k + 1; j <= 2; j++)
                {
                    strM = "fymc" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "dw" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "sl" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "qj" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");


                    strM = "q" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "b" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "s" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "y" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "j" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");

                    strM = "f" + j;
                    tbRowdataTem.Append("<" + strM + "></" + strM + ">");
                }

                //处理冲抵预存款
                string strOffset = " and ReceID = " + ReceID +
                                   " and IsDelete = 0 ";

                TbHSPROffsetPreDetail myOffset = new TbHSPROffsetPreDetail();
                myOffset.SQLEx = strOffset;
                System.Data.DataTable dt3 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref myOffset);
                alKZyue = 0;
                if (dt3.Rows.Count > 0)
                {
                    for (int j = 0; j < dt3.Rows.Count; j++)
                    {
                        alKZyue = alKZyue + AppGlobal.StrToDec(dt3.Rows[j]["OffsetAmount"].ToString());
                    }
                }
                dt3.Dispose();


                // The printed grand total is fees plus late fees plus the header's PerSurplus. For
                // example, 300 + 10 + 20 gives 330.
                alheji = _hejiFeesAmount + _hejiOverDueAmount + PerSurplus;
                alKaobenciyue = _hejiFeesAmount + _hejiOverDueAmount;
                albcSurplus = PrecAmount - alKZyue;
                alBenciLateFee = SurplusAmount - PerSurplus;

                string chargeModeStr = "";
                chargeModeStr = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (chargeModeStr != "")
                {
                    ChargeMode = chargeModeStr;
                }

                FeesMemo = "";

                string daX = AppGlobal.GetNumCHN(alheji.ToString());
                // The digit form drops the decimal point, so a total that prints as 123.45 becomes
                // "12345".
                string daXCom = alheji.ToString().Replace(".", "");
                // Short totals get a leading character so the six cells have a filler. "12345"
                // becomes "￥12345", filling xxf=5, xxj=4, xxy=3, xxs=2, xxb=1 and xxq=￥; daX gets
                // 零 in front in the same way.
                if (daXCom.Length < 6)
                {
                    daX = "零" + daX;
                    daXCom = "￥" + daXCom;
                }

                char[] hejialogArr = daX.ToCharArray();
                char[] xiaoLogArr = daXCom.ToCharArray();


                // With a single record that record gets the totals; otherwise only the last record
                // does. Each total is written right to left into at most six cells.
                if (mxIcount == 1)
                {
                    for (int h = hejialogArr.Length - 1; h >= 0 && hejialogArr.Length - 1 - h < dxqjM.Length; h--)
                    {
                        tbRowdataTem.Append("<" + dxqjM[hejialogArr.Length - 1 - h] + ">" + hejialogArr[h] + "</" + dxqjM[hejialogArr.Length - 1 - h] + ">");
                    }

                    for (int h = xiaoLogArr.Length - 1; h >= 0 && xiaoLogArr.Length - 1 - h < xxqjM.Length; h--)
                    {
                        tbRowdataTem.Append("<" + xxqjM[xiaoLogArr.Length - 1 - h] + ">" + xiaoLogArr[h] + "</" + xxqjM[xiaoLogArr.Length - 1 - h] + ">");
                    }
                }
                else
                {
                    if ((i + 1) == mxIcount)
                    {
                        for (int h = hejialogArr.Length - 1; h >= 0 && hejialogArr.Length - 1 - h < dxqjM.Length; h--)
                        {
                            tbRowdataTem.Append("<" + dxqjM[hejialogArr.Length - 1 - h] + ">" + hejialogArr[h] + "</" + dxqjM[hejialogArr.Length - 1 - h] + ">");
                        }

                        for (int h = xiaoLogArr.Length - 1; h >= 0 && xiaoLogArr.Length - 1 - h < xxqjM.Length; h--)
                        {
                            tbRowdataTem.Append("<" + xxqjM[xiaoLogArr.Length - 1 - h] + ">" + xiaoLogArr[h] + "</" + xxqjM[xiaoLogArr.Length - 1 - h] + ">");
                        }
                    }
                    else
                    {
                        // Records before the last get empty total tags, so every ROW carries the
                        // same tag set.
                        tbRowdataTem.Append("<dxf></dxf>");
                        tbRowdataTem.Append("<dxj></dxj>");
                        tbRowdataTem.Append("<dxy></dxy>");
                        tbRowdataTem.Append("<dxs></dxs>");
                        tbRowdataTem.Append("<dxb></dxb>");
                        tbRowdataTem.Append("<dxq></dxq>");

                        tbRowdataTem.Append("<xxf></xxf>");
                        tbRowdataTem.Append("<xxj></xxj>");
                        tbRowdataTem.Append("<xxy></xxy>");
                        tbRowdataTem.Append("<xxs></xxs>");
                        tbRowdataTem.Append("<xxb></xxb>");
                        tbRowdataTem.Append("<xxq></xxq>");
                    }
                }

                // The memo combines the offset sum, PerSurplus and SurplusAmount, and is marked 作废
                // when the header's IsDelete is 1. It is not escaped.
                FeesMemo = "本次冲抵金额:" + alKZyue.ToString();
                FeesMemo = FeesMemo + ";本次结转:" + PerSurplus.ToString();
                FeesMemo = FeesMemo + ";本次结转余额:" + SurplusAmount.ToString();
                if (IsDelete == 1)
                {
                    FeesMemo = FeesMemo + "(作废)";
                }
                tbRowdataTem.Append("<sm>" + FeesMemo + "</sm>");

                // The leading spaces are part of the text written into the skr cell.
                tbRowdataTem.Append("<skr>         " + UserName + "</skr>");
                tbRowdataTem.Append("</ROW>");

                //在起始行起始列添加一个单元格，基准单元格为临时算出的当前左上角坐标
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 2+(11* $RowNum$)),2</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),2</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),22</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),25</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),27</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 4+(11* $RowNum$)),28</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),2</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),7</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),10</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),13</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),18</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 5+(11* $RowNum$)),24</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),18</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),19</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),20</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),21</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),22</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 6+(11* $RowNum$)),23</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),2</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),6</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),8</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),10</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),12</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),14</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 10+(11* $RowNum$)),16</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),2</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),11</COMMAND>");
                tbCommandTem.Append("<COMMAND>AddNotPrintCell ( 11+(11* $RowNum$)),21</COMMAND>");

                // One stored record is inserted per pair of lines, keyed by CommID and
                // LoginUserCode to match the delete earlier in the method.
                TbReportReceipt _info = new TbReportReceipt();
                _info.CommID = CommID;
                // RepID is 0 and PrintTimes is 1 on every insert, whatever the header's PrintTimes
                // says. PrintDate takes the raw BillsDate string.
                _info.RepID = 0;
                _info.PrintDate = BillsDate;
                _info.CustID = AppGlobal.StrToLong(CustID);
                _info.RoomID = AppGlobal.StrToLong(RoomID);
                _info.PrintTimes = 1;
                _info.UserCode = LoginUserCode;
                _info.BillsSign = BillsSign;
                _info.Rowdata = tbRowdataTem.ToString();
                _info.CommandData = tbCommandTem.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref _info);
            }
        }
    }
}
