/*
 * Builds print data for one receipt in two layouts, ten detail lines per page (B2) and five per
 * page (B3). Each method first reads the receipt header from the fees or advance-fees receipt
 * tables, chosen by receipt type. It then deletes the report rows already stored for this
 * community and login user, and reads the receipt's detail lines. It splits those lines into pages
 * and inserts one report record per page, made of an XML-like ROW string and a COMMAND script for
 * the print template. B2 merges lines, builds the markup and runs the offset query inline. B3
 * hands merging, page markup and insertion to CombRows, GetPageRow and InsertReportReceipt.
 */
using System;
using System.Data;
using System.Web;
using System.Text;
using BusinessRule;
using DBComTables.Charges;
using System.Linq;
namespace ReportWebService
{
    /// <summary>
    /// 实现收据借口方法
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成特定的收据单格式，每页十行明细。
        /// </summary>
        /// <param name="strReceID">收据单ID</param>
        /// <param name="strRepType">做账类型</param>
        /// <param name="strIsComb">是否合并，1为合并，0为否</param>
        /// <param name="LoginSQLConnStr">登录数据库连接</param>
        public void CreReceiptPrintB2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
                string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty id or "0" returns before anything is read or deleted, so the stored report
            // rows of an earlier run stay in place.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            // Header fields keep these empty or zero defaults when the receipt type is not "1" or
            // "3" or the header lookup returns no rows. The page markup is then built with blank
            // names and zero balances.
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strOperator = "";
            string strOperatorName = "";
            string strPrintDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomName = "";
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            string strbillsDate = "";
            decimal decTotalAmount = 0;       //本次费用
            decimal decTotalLateFeeAmount = 0;//滞纳金额
            decimal decThisPerSurplus = 0; //本次结转
            decimal decSurplusAmount = 0;  //本次结转余额
            decimal decOffsetPrecAmount = 0;  //本次冲抵金额
            decimal decAmount = 0; //总金额
            decimal decHalvedSameAmount = 0;//项目一合并后合计
            decimal decPerSurplus = 0;//预交金余额
            decimal decPrecBalance = 0; //冲抵后预交余额
            decimal decIntUseRepID = 0;
            int intIsDelete = 0;
            decimal decPrecAmount = 0;  //收款前金额

            long lngCostID = 0;
            long lngCustID = 0;
            long lngRoomID = 0;
            long lngHandID = 0;

            string strCostName = "";
            string strFeesDueDate = "";
            string strFeesMonth = "";
            string strFeesStateDate = "";
            string strFeesEndDate = "";


            long lngTempCostID = 0;
            long lngTempCustID = 0;
            long lngTempRoomID = 0;
            string strTempFeesStateDate = "";
            string strTempFeesEndDate = "";
            string strTemp1FeesStateDate = "";
            string strTemp1FeesEndDate = "";

            string strStanMemo = "";

            decimal decChargeAmount = 0; //本次费用
            decimal decLateFeeAmount = 0;//滞纳金额
            decimal decTransAmount = 0;

            string strMeterRoomName = "";

            string strRC2 = "";

            string strLastChargeStateDate = "";
            string strLastChargeEndDate = "";


            // Community and region names are looked up once. The region name later becomes the
            // receipt heading through strRC2.
            String strSysCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            String strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            string strMemo = "";
            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);

            string strMySql = "";


            long lngTCostID = 0;
            long lngTCustID = 0;
            long lngTRoomID = 0;

            decimal decTempLf = 0;
            decimal decTempLtotal = 0;

            string strII = "";

            string strHalved = "";

            DataTable dtReceipts = null;
            // Type "1" reads the fees receipt table and type "3" the advance-fees receipt table.
            // Any other value leaves dtReceipts null, but the detail query below still runs with
            // the numeric type.
            switch (strReceiptType)
            {
                case "1":
                    TbHSPRFeesReceipts lmodHSPRFeesReceiptsB2 = new TbHSPRFeesReceipts();
                    lmodHSPRFeesReceiptsB2.ReceID = lngReceID;
                    dtReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref lmodHSPRFeesReceiptsB2);
                    break;
                case "3":
                    TbHSPRAdvanceFeesReceipts lmodHSPRAdvanceFeesTmpB2 = new TbHSPRAdvanceFeesReceipts();
                    lmodHSPRAdvanceFeesTmpB2.ReceID = lngReceID;
                    dtReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref lmodHSPRAdvanceFeesTmpB2);
                    break;
            }

            // Only the first header row is used. If more rows match the ReceID, the rest are
            // ignored.
            if (dtReceipts != null && dtReceipts.Rows.Count > 0)
            {
                DataRow dr = dtReceipts.Rows[0];
                strReceMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strOperator = dr["UserCode"].ToString();
                strOperatorName = dr["UserName"].ToString();
                strPrintDate = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomName = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();


                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                // When no separate payer name is recorded, the payer line falls back to the
                // customer name.
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                decIntUseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());

                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                strbillsDate = dr["BillsDate"].ToString();
            }

            // A header with no user code falls back to the logged-in user.
            if (strOperator == "")
            {
                strOperator = LoginUserCode;
            }
            if (dtReceipts != null) { dtReceipts.Dispose(); }

            TWBusinRule lmodBusinRuleB2 = new TWBusinRule(LoginSQLConnStr);
            // Deleting this community and user's stored report rows before inserting the new pages
            // means each call replaces the previous print set rather than appending to it.
            lmodBusinRuleB2.Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

            //临时增加4列
            DataTable lobjDataTable = new DataTable();

            // All four working columns are strings, so the amount in "je" is kept as the decimal's
            // ToString text and written to the markup as is.
            lobjDataTable.Columns.Add("dybh", typeof(string));  //房号
            lobjDataTable.Columns.Add("fy", typeof(string));    //费用名称
            lobjDataTable.Columns.Add("fyzy", typeof(string));  //费用摘要
            lobjDataTable.Columns.Add("je", typeof(string));    //金额

            // Each returned detail row is one charge line with its cost, customer, room, period
            // and amounts. The merge step below relies on lines of the same run coming next to
            // each other in this order.
            DataTable lobjDataRow = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                (intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            strLastChargeStateDate = "";
            strLastChargeEndDate = "";
            decTempLf = 0;
            decTempLtotal = 0;
            int inti = 0;
            // rowscount and the index inti let each iteration read the following row for merge
            // mode.
            int rowscount = lobjDataRow.Rows.Count;
            foreach (DataRow dr in lobjDataRow.Rows)
            {
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                lngCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                lngRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                strStanMemo = dr["StanMemo"].ToString();
                strMeterRoomName = dr["MeterSign"].ToString();
                lngHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                strMemo = dr["FeesMemo"].ToString();

                strCostName = dr["CostName"].ToString();
                strFeesDueDate = dr["FeesDueDate"].ToString();
                // Period dates are normalized through StrDateToDate so the merge step can parse
                // them with StrToDate and compare them day by day.
                strFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                strFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());

                strRoomName = dr["RoomSign"].ToString();

                if (strFeesDueDate != "")
                {
                    strFeesMonth = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                }

                decChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());


                // The grand totals add up every detail line before any merging, so merge mode
                // changes how lines are grouped on the page but not the printed totals.
                decTotalAmount += decChargeAmount;
                decTotalLateFeeAmount += decLateFeeAmount;
                // The amount shown for a line, or added to a merged run, is the charge plus its
                // late fee.
                decTransAmount = decChargeAmount + decLateFeeAmount;

                if (strIsComb == "1")
                {
                    // In merge mode each line is compared with the line after it. On the last line
                    // the index wraps to 0, and the last line always ends its run and is written.
                    int interRowscount = inti + 1;
                    if (interRowscount >= rowscount)
                    {
                        interRowscount = 0;
                    }
                    DataRow lobjRows = lobjDataRow.Rows[interRowscount];
                    lngTCostID = AppGlobal.StrToLong(lobjRows["CostID"].ToString());
                    lngTCustID = AppGlobal.StrToLong(lobjRows["CustID"].ToString());
                    lngTRoomID = AppGlobal.StrToLong(lobjRows["RoomID"].ToString());
                    strTempFeesStateDate = AppGlobal.StrDateToDate(lobjRows["FeesStateDate"].ToString());
                    strTempFeesEndDate = AppGlobal.StrDateToDate(lobjRows["FeesEndDate"].ToString());

                    // The run continues only when the next row is not the wrapped first row and
                    // has the same cost, customer and room. For example, three rows of one cost
                    // and room covering Jan 1–31, Feb 1–28 and Mar 1–31 at 100, 90 and 100 add to
                    // a run on the first two rows, and the third, being last, writes a single line
                    // of 290.
                    if (interRowscount != 0 && lngTCostID == lngCostID && lngTCustID == lngCustID && lngTRoomID == lngRoomID)
                    {
                        // A following row whose period starts exactly one day after this row's end
                        // extends the run. This row's amount is added and nothing is written yet.
                        if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strTempFeesStateDate)) 
                        {
                            if (strLastChargeStateDate == "")
                            {
                                strLastChargeStateDate = strFeesStateDate;
                            }
                            strLastChargeEndDate = strFeesEndDate;
                            decTempLf += decLateFeeAmount;
                            decTempLtotal += decTransAmount;
                        }
                        else
                        {
                            // Same cost, customer and room but with a gap in dates: this row is
                            // added to the run and the run is written and reset, so the next row
                            // starts a new line. Both branches of each check below give the
                            // running value plus this row's amount.
                            if (strLastChargeStateDate == "")
                            {
                                strLastChargeStateDate = strFeesStateDate;
                            }
                            strLastChargeEndDate = strFeesEndDate;
                            if (decTempLf != 0)
                            {
                                decTempLf += decLateFeeAmount;
                            }
                            else
                            {
                                decTempLf = decLateFeeAmount;
                            }
                            if (decTempLtotal != 0)
                            {
                                decTempLtotal += decTransAmount;
                            }
                            else
                            {
                                decTempLtotal = decTransAmount;
                            }

                            // The written line takes its room, cost name and memo from the row
                            // that closes the run, while the amount is the whole run's total.
                            DataRow tempNewRow = lobjDataTable.NewRow();
                            tempNewRow["dybh"] = strRoomName;
                            tempNewRow["fy"] = strCostName;
                            tempNewRow["fyzy"] = strMemo;
                            tempNewRow["je"] = decTempLtotal.ToString();

                            lobjDataTable.Rows.Add(tempNewRow);
                            lobjDataTable.AcceptChanges();

                            // Resetting the run state here is what keeps amounts from one written
                            // line from carrying into the next.
                            strLastChargeStateDate = "";
                            strLastChargeEndDate = "";
                            decTempLf = 0;
                            decTempLtotal = 0;
                        }
                    }
                    else
                    {
                        // The next row has different keys, or this is the last row, so the run
                        // including this row is written as one line and cleared.
                        if (strLastChargeStateDate == "")
                        {
                            strLastChargeStateDate = strFeesStateDate;
                        }
                        strLastChargeEndDate = strFeesEndDate;
                        decTempLf += decLateFeeAmount;
                        decTempLtotal += decTransAmount;
                        DataRow lnewRow = lobjDataTable.NewRow();
                        lnewRow["dybh"] = strRoomName;
                        lnewRow["fy"] = strCostName;
                        lnewRow["fyzy"] = strMemo;
                        lnewRow["je"] = decTempLtotal.ToString();
                        lobjDataTable.Rows.Add(lnewRow);
                        lobjDataTable.AcceptChanges();

                        strLastChargeStateDate = "";
                        strLastChargeEndDate = "";
                        decTempLf = 0;
                        decTempLtotal = 0;
                    }
                    lngTempCostID = lngCostID;
                    lngTempCustID = lngCustID;
                    lngTempRoomID = lngRoomID;

                    strTemp1FeesStateDate = strFeesStateDate;
                    strTemp1FeesEndDate = strFeesEndDate;

                    lngCostID = 0;
                    lngCustID = 0;
                    lngRoomID = 0;

                    strTempFeesStateDate = "";
                    strTempFeesEndDate = "";
                }
                else
                {
                    // Without merging, each detail row becomes its own line with only that row's
                    // charge and late fee.
                    if (strLastChargeStateDate == "")
                    {
                        strLastChargeStateDate = strFeesStateDate;
                    }
                    strLastChargeEndDate = strFeesEndDate;
                    decTempLf = decLateFeeAmount;
                    decTempLtotal = decTransAmount;
                    DataRow lnewRow = lobjDataTable.NewRow();
                    lnewRow["dybh"] = strRoomName;
                    lnewRow["fy"] = strCostName;
                    lnewRow["fyzy"] = strMemo;
                    lnewRow["je"] = decTempLtotal.ToString();
                    lobjDataTable.Rows.Add(lnewRow);
                    lobjDataTable.AcceptChanges();
                }
                inti++;

            }
            lobjDataRow.Dispose();

            // strStanMemo still holds the last detail row's value after the loop, so the IsHalve
            // flag comes from that row. With no detail rows it is read from an empty string.
            strHalved = AppGlobal.GetStanMemoValue(strStanMemo, "IsHalve");
            //用于收据抬头
            strRC2 = "";

            // Both supported receipt types use the region name as the heading. Any other type
            // leaves the heading empty.
            switch (strReceiptType)
            {
                case "1":
                    strRC2 = strCorpRegionName;
                    break;
                case "3":
                    strRC2 = strCorpRegionName;
                    break;
            }

            // Page count rounds up: 23 lines give 23 / 10 + 1 = 3 pages, 20 give 2. With no lines
            // the count is 0, and no report record is inserted after the delete above.
            int Pagecount = 0;
            if (lobjDataTable.Rows.Count % 10 == 0)
            {
                Pagecount = lobjDataTable.Rows.Count / 10;
            }
            else
            {
                Pagecount = lobjDataTable.Rows.Count / 10 + 1;
            }


            for (int j = 0; j < Pagecount; j++)
            {
                StringBuilder lobjRowdata = new StringBuilder("");
                StringBuilder lobjCommand = new StringBuilder("");

                // k caps the page's end index at the row count. For 23 lines, page j = 2 covers
                // indexes 20 to 22.
                int k = (j + 1) * 10;
                if (k > lobjDataTable.Rows.Count)
                {
                    k = lobjDataTable.Rows.Count;
                }
                lobjRowdata.Append("<ROW>");

                lobjRowdata.Append("<head>" + strRC2 + "</head>");
                // Customer and project names go through SecurityElement.Escape, so characters such
                // as < or & in the data are written as XML entities instead of breaking the ROW
                // markup.
                lobjRowdata.Append("<xqmc>项目名称：" + System.Security.SecurityElement.Escape(strSysCommName) + "</xqmc>");
                lobjRowdata.Append("<khmc>" + System.Security.SecurityElement.Escape(strCustName) + "</khmc>");

                // A single page shows just the bill number. Multi-page receipts add
                // "(page/total)", for example No.X(2/3).
                if (Pagecount == 1)
                {
                    lobjRowdata.Append("<pjh>No." + strBillsSign + "</pjh>");
                }
                else
                {
                    lobjRowdata.Append("<pjh>No." + strBillsSign + "(" + (j + 1) + "/" + Pagecount + ")</pjh>");
                }

                int inti1 = 0;
                // Tags are numbered 1 to 10 within each page, not by global row index, so every
                // page fills the same template slots dybh1…je10.
                for (int i1 = j * 10; i1 < k; i1++)
                {
                    inti1++;
                    strII = "dybh" + inti1.ToString();
                    lobjRowdata.Append("<" + strII + ">" + System.Security.SecurityElement.Escape(lobjDataTable.Rows[i1]["dybh"].ToString()) + "</" + strII + ">");//房号
                    strII = "fymc" + inti1.ToString();
                    lobjRowdata.Append("<" + strII + ">" + System.Security.SecurityElement.Escape(lobjDataTable.Rows[i1]["fy"].ToString()) + "</" + strII + ">");//费用名称
                    strII = "fyzy" + inti1.ToString();
                    lobjRowdata.Append("<" + strII + ">" + System.Security.SecurityElement.Escape(lobjDataTable.Rows[i1]["fyzy"].ToString()) + "</" + strII + ">");//费用摘要
                    strII = "je" + inti1.ToString();
                    lobjRowdata.Append("<" + strII + ">" + lobjDataTable.Rows[i1]["je"].ToString() + "</" + strII + ">");//金额
                }

                // The remaining slots up to 10 get empty tags, so every page carries all ten line
                // tags. A 3-line last page gets empty slots 4 to 10.
                for (int i = inti1 + 1; i <= 10; i++)
                {
                    strII = "dybh" + i.ToString();
                    lobjRowdata.Append("<" + strII + "></" + strII + ">");
                    strII = "fymc" + i.ToString();
                    lobjRowdata.Append("<" + strII + "></" + strII + ">");
                    strII = "fyzy" + i.ToString();
                    lobjRowdata.Append("<" + strII + "></" + strII + ">");
                    strII = "je" + i.ToString();
                    lobjRowdata.Append("<" + strII + "></" + strII + ">");
                }


                ///已冲抵预付款与预存款

                strMySql = " and ReceID = " + lngReceID + " and IsDelete = 0 ";
                // The offset query runs again on each page. decOffsetPrecAmount is reset to 0
                // first, so each page gets the same sum of OffsetAmount over this receipt's
                // non-deleted offset rows instead of a growing one.
                TbHSPROffsetPreDetail lModTbHSPROffset = new TbHSPROffsetPreDetail();
                lModTbHSPROffset.SQLEx = strMySql;

                DataTable lObjDataTable = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref lModTbHSPROffset);
                decOffsetPrecAmount = 0;
                if (lObjDataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < lObjDataTable.Rows.Count; i++)
                    {
                        decOffsetPrecAmount += AppGlobal.StrToDec(lObjDataTable.Rows[i]["OffsetAmount"].ToString());
                    }
                }
                lObjDataTable.Dispose();//释放资源

                // Amount received adds the carried-over prepayment to charges and late fees, while
                // the amount due excludes it. With charges 500, late fees 20 and PerSurplus 30,
                // xxys is 520 and xxss is 550.
                decAmount = decTotalAmount + decTotalLateFeeAmount + decPerSurplus;
                decHalvedSameAmount = decTotalAmount + decTotalLateFeeAmount;

                // Balance after offset is the pre-receipt amount minus the offset. For example,
                // 200 before and 150 offset leave 50. The carry-over shown as scjzye is
                // SurplusAmount minus PerSurplus.
                decPrecBalance = decPrecAmount - decOffsetPrecAmount;
                decThisPerSurplus = decSurplusAmount - decPerSurplus;

                // Payment methods found by LoadChargeMode replace the header's ChargeMode. An
                // empty result keeps the header value.
                String strMytemp = LoadChargeMode(lngReceID, LoginSQLConnStr);//获取可能的付款方式.
                if (strMytemp != "")
                {
                    strChargeMode = strMytemp;
                }

                // Totals and balances are written only on the last page, which for a single page
                // is that page. Earlier pages get the same tags empty, so the template's fields
                // exist on every page but print blank.
                if (Pagecount == 1)
                {
                    lobjRowdata.Append("<dxys>" + decHalvedSameAmount.ToString() + "</dxys>");
                    lobjRowdata.Append("<xxys>" + decHalvedSameAmount.ToString() + "</xxys>");

                    lobjRowdata.Append("<scyjye>" + decPrecAmount.ToString() + "</scyjye>");
                    lobjRowdata.Append("<bccd>" + decOffsetPrecAmount.ToString() + "</bccd>");
                    decPrecBalance = decPrecAmount - decOffsetPrecAmount;
                    lobjRowdata.Append("<bcyjye>" + decPrecBalance.ToString() + "</bcyjye>");

                    decThisPerSurplus = decSurplusAmount - decPerSurplus;

                    lobjRowdata.Append("<scjzye>" + decThisPerSurplus.ToString() + "</scjzye>");
                    lobjRowdata.Append("<bcjz>" + decPerSurplus.ToString() + "</bcjz>");
                    lobjRowdata.Append("<bcjzye>" + decSurplusAmount.ToString() + "</bcjzye>");


                    lobjRowdata.Append("<skfs>" + strChargeMode + "</skfs>");

                    lobjRowdata.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                    lobjRowdata.Append("<xxss>" + decAmount.ToString() + "</xxss>");
                }
                else
                {
                    if (j + 1 == Pagecount)
                    {
                        lobjRowdata.Append("<dxys>" + decHalvedSameAmount.ToString() + "</dxys>");
                        lobjRowdata.Append("<xxys>" + decHalvedSameAmount.ToString() + "</xxys>");

                        lobjRowdata.Append("<scyjye>" + decPrecAmount.ToString() + "</scyjye>");
                        lobjRowdata.Append("<bccd>" + decOffsetPrecAmount.ToString() + "</bccd>");
                        decPrecBalance = decPrecAmount - decOffsetPrecAmount;
                        lobjRowdata.Append("<bcyjye>" + decPrecBalance.ToString() + "</bcyjye>");

                        decThisPerSurplus = decSurplusAmount - decPerSurplus;

                        lobjRowdata.Append("<scjzye>" + decThisPerSurplus.ToString() + "</scjzye>");
                        lobjRowdata.Append("<bcjz>" + decPerSurplus.ToString() + "</bcjz>");
                        lobjRowdata.Append("<bcjzye>" + decSurplusAmount.ToString() + "</bcjzye>");

                        lobjRowdata.Append("<skfs>" + strChargeMode + "</skfs>");

                        lobjRowdata.Append("<dxss>" + decAmount.ToString() + "</dxss>");
                        lobjRowdata.Append("<xxss>" + decAmount.ToString() + "</xxss>");
                    }
                    else
                    {
                        lobjRowdata.Append("<dxys></dxys>");
                        lobjRowdata.Append("<xxys></xxys>");
                        lobjRowdata.Append("<scyjye></scyjye>");
                        lobjRowdata.Append("<bccd></bccd>");
                        lobjRowdata.Append("<bcyjye></bcyjye>");
                        lobjRowdata.Append("<scjzye></scjzye>");
                        lobjRowdata.Append("<bcjz></bcjz>");
                        lobjRowdata.Append("<bcjzye></bcjzye>");
                        lobjRowdata.Append("<skfs></skfs>");
                        lobjRowdata.Append("<dxss></dxss>");
                        lobjRowdata.Append("<xxss></xxss>");
                    }
                }

                // The empty overdue-note tag is added only when the IsHalve flag read above is
                // "0".
                if (strHalved == "0")
                {
                    lobjRowdata.Append("<cqbz></cqbz>");//超期备注
                }

                lobjRowdata.Append("<zbz>" + System.Security.SecurityElement.Escape(strReceMemo) + "</zbz>");
                // The receipt memo and payer name are escaped, but the operator name and date are
                // inserted as read.
                lobjRowdata.Append("<skr>" + strOperatorName + "  收款时间:" + strPrintDate + "</skr>");
                lobjRowdata.Append("<jkr2>" + System.Security.SecurityElement.Escape(strRenderCustName) + "</jkr2>");

                // Any print count other than "1" adds a reprint notice carrying the count. A
                // voided receipt also gets its void reason and the auditor's name in jkr1 and jkr2
                // tags.
                if (strPrintTimes != "1")
                {
                    string PrintSign = "第" + strPrintTimes + "次打印，请避免重复做帐。";

                    if (intIsDelete == 1)
                    {
                        PrintSign = PrintSign + " （作废）（作废原因：" + strReferReason + "）";
                        lobjRowdata.Append("<jkr1>审核人：</jkr1>");
                        lobjRowdata.Append("<jkr2>" + strAuditUserName + "</jkr2>");
                    }


                    // Bill numbers have single quotes doubled, and the ids and print count are
                    // numbers, before they go into the filter clause that selects this print's
                    // history entry with BillType 1.
                    strMySql = " and ReceID = " + lngReceID + " and CommID = " + intCommID +
                    " and BillsSign = '" + strBillsSign.Replace("'", "''") + "' and PrintTimes =" + AppGlobal.StrToInt(strPrintTimes) + " and BillType = 1";

                    TbHSPRPrintReceiptsHis lModPRH = new TbHSPRPrintReceiptsHis();
                    lModPRH.SQLEx = strMySql;

                    DataTable lObjPrint = new TWBusinRule(LoginSQLConnStr).HSPR_PrintReceiptsHis_Filter(ref lModPRH);

                    // When a history row exists, the first row's user name and print date are
                    // appended as who reprinted it and when.
                    if (lObjPrint.Rows.Count > 0)
                    {
                        PrintSign = PrintSign + "　补打人：" + lObjPrint.Rows[0]["UserName"].ToString() + "　" + lObjPrint.Rows[0]["PrintDate"].ToString();
                    }

                    lobjRowdata.Append("<dycs>" + PrintSign + "</dycs>");
                }


                lobjRowdata.Append("</ROW>");

                // Every cell command uses offset + 21 * $RowNum$, so each page occupies a 21-row
                // block of the template, and the listed cells of each block are marked as not
                // printed.
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 3+(21* $RowNum$)),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),6</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),3</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),4</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),5</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),6</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),7</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),8</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),9</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),10</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),11</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 5+(21* $RowNum$)),12</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 15+(21* $RowNum$ )),10</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 16+(21* $RowNum$ )),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 17+(21* $RowNum$ )),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 17+(21* $RowNum$ )),4</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 17+(21* $RowNum$ )),10</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 18+(21* $RowNum$ )),2</COMMAND>");
                lobjCommand.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$ )),2</COMMAND>");

                // On a first print, row 20 of this page's block is collapsed to zero height. Its
                // index is computed from j directly as 20 + j * 21 instead of through $RowNum$.
                if (strPrintTimes == "1")
                {
                    int inttemp = 20 + j * 21;
                    lobjCommand.Append("<COMMAND> SetRowHeight " + inttemp + ",0</COMMAND>");
                }

                // On every page but the last, rows 16 and 17 of the block are collapsed, matching
                // the totals that are left blank on those pages.
                if (Pagecount > 1)
                {
                    if (j + 1 < Pagecount)
                    {
                        lobjCommand.Append("<COMMAND>SetRowHeight ( 16+(21* $RowNum$)),0</COMMAND>");
                        lobjCommand.Append("<COMMAND>SetRowHeight ( 17+(21* $RowNum$ )),0</COMMAND>");
                    }
                }

                // One report record is inserted per page with RepID 0 and PrintTimes 1, carrying
                // the header ids, bill number, the page's ROW markup and its command script.
                TbReportReceipt lmodRep = new TbReportReceipt();
                lmodRep.CommID = intCommID;
                lmodRep.RepID = 0;
                lmodRep.PrintDate = strPrintDate;
                lmodRep.CustID = AppGlobal.StrToLong(strCustID);
                lmodRep.RoomID = AppGlobal.StrToLong(strRoomID);
                lmodRep.PrintTimes = 1;
                lmodRep.UserCode = LoginUserCode;
                lmodRep.BillsSign = strBillsSign;
                lmodRep.Rowdata = lobjRowdata.ToString();
                lmodRep.CommandData = lobjCommand.ToString();
                lmodBusinRuleB2.Report_Receipt_Base_Insert(ref lmodRep);

            }
        }
        /// <summary>
        /// 生成特定的收据单格式，每页五行明细。
        /// </summary>
        /// <param name="strReceID">收据单ID</param>
        /// <param name="strRepType">做账类型</param>
        /// <param name="strIsComb">是否合并，1为合并，0为否</param>
        /// <param name="LoginSQLConnStr">登录数据库连接</param>
        public void CreReceiptPrintB3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID,
                string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // As in the ten-line layout, an empty id or "0" returns before any stored report rows
            // are deleted.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string strReceMemo = "";
            string strBillsSign = "";
            string strCustID = "";
            string strRoomID = "";
            string strChargeMode = "";
            string strOperator = "";
            string strOperatorName = "";
            string strPrintDate = "";
            string strPrintTimes = "";
            string strCustName = "";
            string strRoomName = "";
            string strBillBankName = "";
            string strBankAccount = "";
            string strReferReason = "";
            string strAuditUserName = "";
            string strRenderCustName = "";
            string strbillsDate = "";
            decimal decTotalAmount = 0;       //本次费用
            decimal decTotalLateFeeAmount = 0;//滞纳金额
            decimal decThisPerSurplus = 0; //本次结转
            decimal decSurplusAmount = 0;  //本次结转余额
            decimal decOffsetPrecAmount = 0;  //本次冲抵金额
            decimal decAmount = 0; //总金额
            decimal decHalvedSameAmount = 0;//项目一合并后合计
            decimal decPerSurplus = 0;//预交金余额
            decimal decPrecBalance = 0; //冲抵后预交余额
            decimal decTotalWaivAmount = 0;
            decimal decTotalChargeAmount = 0;
            decimal decIntUseRepID = 0;
            int intIsDelete = 0;
            decimal decPrecAmount = 0;  //收款前金额

            String strSysCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
            String strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

            long lngReceID = AppGlobal.StrToLong(strReceID);
            int intCommID = AppGlobal.StrToInt(LoginCommID);


            DataTable dtReceipts = null;
            // Receipt type selects the header table just as in the ten-line layout. Other types
            // leave the header fields at their defaults.
            switch (strReceiptType)
            {
                case "1":
                    TbHSPRFeesReceipts lmodHSPRFeesReceiptsB3 = new TbHSPRFeesReceipts();
                    lmodHSPRFeesReceiptsB3.ReceID = lngReceID;
                    dtReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref lmodHSPRFeesReceiptsB3);
                    break;
                case "3":
                    TbHSPRAdvanceFeesReceipts lmodHSPRAdvanceFeesTmpB3 = new TbHSPRAdvanceFeesReceipts();
                    lmodHSPRAdvanceFeesTmpB3.ReceID = lngReceID;
                    dtReceipts = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref lmodHSPRAdvanceFeesTmpB3);
                    break;
            }

            if (dtReceipts != null && dtReceipts.Rows.Count > 0)
            {
                DataRow dr = dtReceipts.Rows[0];
                strReceMemo = dr["ReceMemo"].ToString();
                strBillsSign = dr["BillsSign"].ToString();
                strCustID = dr["CustID"].ToString();
                strRoomID = dr["RoomID"].ToString();
                strChargeMode = dr["ChargeMode"].ToString();
                strOperator = dr["UserCode"].ToString();
                strOperatorName = dr["UserName"].ToString();
                strPrintDate = dr["BillsDate"].ToString();
                strPrintTimes = dr["PrintTimes"].ToString();
                strCustName = dr["CustName"].ToString();
                strRoomName = dr["RoomSign"].ToString();
                strAuditUserName = dr["AuditUserName"].ToString();


                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                strRenderCustName = dr["RenderCustName"].ToString();
                if (strRenderCustName == "")
                {
                    strRenderCustName = strCustName;
                }

                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                decIntUseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                intIsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());

                strBillBankName = dr["BillBankName"].ToString();
                strBankAccount = dr["BankAccount"].ToString();
                strReferReason = dr["ReferReason"].ToString();
                // The bill date is reparsed and formatted as "yyyy-MM-dd hh:mm:ss", while the
                // printed date strPrintDate keeps the raw column text.
                strbillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
            }

            if (strOperator == "")
            {
                strOperator = LoginUserCode;
            }
            if (dtReceipts != null) { dtReceipts.Dispose(); }

            TWBusinRule lmodBusinRuleB3 = new TWBusinRule(LoginSQLConnStr);
            // Previous report rows for this community and user are removed before the pages below
            // are inserted.
            lmodBusinRuleB3.Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);

            // CreDataTableTemp supplies the working table that CombRows fills with the combined
            // lines and that GetPageRow pages through.
            DataTable lobjDataTable = CreDataTableTemp();
            string strRoomId = "";
            string strTempRoomId = "";

            DataTable lobjDataRow = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter
                (intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

            // The room list starts with the first row's RoomSign and adds the next row's sign
            // whenever it differs from the row before it. Rows A, A, B, A give "A;B;A", so only
            // adjacent duplicates are dropped.
            if (lobjDataRow.Rows.Count > 0)
            {
                strRoomName = lobjDataRow.Rows[0]["RoomSign"].ToString();
                for (int i = 0; i <= lobjDataRow.Rows.Count - 2; i++)
                {
                    strRoomId = lobjDataRow.Rows[i]["RoomSign"].ToString();
                    DataRow lobjRows = lobjDataRow.Rows[i + 1];
                    strTempRoomId = lobjRows["RoomSign"].ToString();
                    if (strRoomId != strTempRoomId)
                    {
                        strRoomName = strRoomName + ";" + strTempRoomId;
                    }
                }
            }

            // These two summary templates use $...$ placeholders and are passed to CombRows,
            // together with the merge flag, the working table and the four total accumulators it
            // fills by reference. The second one holds only the fee period, and the first also
            // adds meter readings, usage and unit price.
            StringBuilder lobjStanMemo2 = new StringBuilder("");
            StringBuilder lobjStanMemo3 = new StringBuilder("");

            lobjStanMemo2.Append("$FeesStateDate$至$FeesEndDate$");
            lobjStanMemo2.Append(";起止$StartDegree$-$EndDegree$");
            lobjStanMemo2.Append(";用量$Dosage$");
            lobjStanMemo2.Append(";单价$Price$");
            lobjStanMemo3.Append("$FeesStateDate$至$FeesEndDate$");
            ///数据重汇编
            CombRows(lobjDataRow, strIsComb, LoginCommID, lobjStanMemo2.ToString(), lobjStanMemo3.ToString(), ref lobjDataTable,
                ref decTotalAmount, ref decTotalChargeAmount, ref decTotalLateFeeAmount, ref decTotalWaivAmount, LoginSQLConnStr);

            // strMyTemp2 stays empty and is passed through to GetPageRow unchanged.
            string strMyTemp2 = "";

            // The offset amount is loaded once before paging, unlike the ten-line layout, which
            // queries it again on each page.
            decOffsetPrecAmount = LoadPreAmount(intCommID, lngReceID, LoginSQLConnStr);

            // Payment methods from LoadChargeMode override the header's charge mode when any are
            // found. The result is also written into the header template below.
            String strMyTemp = LoadChargeMode(lngReceID, LoginSQLConnStr);//获取可能的付款方式.
            if (strMyTemp != "")
            {
                strChargeMode = strMyTemp;
            }

            // Print history is looked up only when the receipt has been printed more than once. An
            // unparsable print count converted to 0 skips the lookup.
            int intPrintTimes = AppGlobal.StrToInt(strPrintTimes);
            string strOldLine = "";
            int intBillType = 1;
            if (intPrintTimes > 1)
            {
                strOldLine = GetPrintHis(lngReceID, intCommID, strBillsSign, intPrintTimes, intBillType, LoginSQLConnStr);
            }

            int intPageCount = 0;
            // Five lines per page, rounded up: 12 combined lines give 12 / 5 + 1 = 3 pages. An
            // empty table gives no pages and no inserts.
            int intRowCount = 5;
            if (lobjDataTable.Rows.Count % intRowCount == 0)
            {
                intPageCount = lobjDataTable.Rows.Count / intRowCount;
            }
            else
            {
                intPageCount = lobjDataTable.Rows.Count / intRowCount + 1;
            }
            // The header, footer and signature strings are built once with $...$ placeholders and
            // the same text is passed to GetPageRow for every page.
            StringBuilder lobjHeaderBuilder = new StringBuilder("");
            lobjHeaderBuilder.Append("<head>$RepHead$</head>");
            lobjHeaderBuilder.Append("<nyr>    $Year$    $Month$    $Day$　　　               </nyr>");
            lobjHeaderBuilder.Append("<yqr>　     $CommName$$CustName$　 $RoomSign$　　　　                        收款方式:" + strChargeMode + "</yqr>");

            // The two arrays are paired by position: fy goes with CostName, zy with Summary and je
            // with TotalAmount.
            string[] lstrArray1 = { "fy", "zy", "je" };
            string[] lstrArray2 = { "CostName", "Summary", "TotalAmount" };

            StringBuilder lobjFooterBuilder = new StringBuilder("");
            lobjFooterBuilder.Append("<dxss>$PaidAmount$</dxss>");
            lobjFooterBuilder.Append("<xxss>$PaidAmount$</xxss>");
            // The first footer note holds placeholders for the offset and carry-over figures. The
            // second is the receipt memo, with (作废) appended when the receipt is voided.
            string strFou1 = "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$";
            string strFou2 = strReceMemo;
            if (intIsDelete == 1)
            {
                strFou2 += "(作废)";
            }
            lobjFooterBuilder.Append("<bz>" + strFou1 + "</bz>");
            lobjFooterBuilder.Append("<zbz>" + strFou2 + "</zbz>");
            StringBuilder strSkr = new StringBuilder("");
            strSkr.Append("<skr>请妥善保存，遗失责任自负。　　　　  收款人：$UserName$</skr>");

            StringBuilder strsbRepCommandData = new StringBuilder("");
            // The totals computed inside the loop use values fixed before it, so each page
            // receives the same figures. Which page shows them is up to GetPageRow.
            for (int i = 0; i < intPageCount; i++)
            {
                StringBuilder lobjRowdataSub = new StringBuilder("");
                StringBuilder lobjCommandSub = new StringBuilder("");

                // The paid amount here uses decTotalChargeAmount from CombRows, not decTotalAmount.
                // Prepayment carry-over and late fees are added as in the ten-row layout.
                decAmount = decTotalChargeAmount + decTotalLateFeeAmount + decPerSurplus;
                // Amount due adds the combined charge total from CombRows to the late fees, with
                // no carried-over prepayment.
                decHalvedSameAmount = decTotalAmount + decTotalLateFeeAmount;
                decPrecBalance = decPrecAmount - decOffsetPrecAmount;
                decThisPerSurplus = decSurplusAmount - decPerSurplus;
                // GetPageRow fills this page's ROW markup and COMMAND script through the two
                // builders passed by reference. These are rebuilt empty on every page.
                GetPageRow(lobjDataTable, intPageCount, i, intRowCount, ref lobjRowdataSub, ref lobjCommandSub, strMyTemp2,
                    strSysCommName, strCustName, strRoomName, strPrintDate, strBillsSign, decHalvedSameAmount,
                    decAmount, decTotalWaivAmount, decPrecAmount, decOffsetPrecAmount, decPrecBalance, decThisPerSurplus,
                    decPerSurplus, decSurplusAmount, strChargeMode, strBillBankName, strBankAccount, strReceMemo, strOperatorName, strRenderCustName, strReferReason, strAuditUserName,
                    strOldLine, intPrintTimes, intIsDelete, intCommID, lobjHeaderBuilder.ToString(), lobjFooterBuilder.ToString(), strSkr.ToString(), lstrArray1, lstrArray2, true);

                // One report record is inserted per page from the builders GetPageRow filled.
                InsertReportReceipt(intCommID, strPrintDate, strCustID, strRoomID, LoginUserCode, strBillsSign,
                    lobjRowdataSub.ToString(), lobjCommandSub.ToString(), LoginSQLConnStr);
            }

        }
    }
}
