/*
 * Builds the printable data for a temporary charge notice from one receipt and saves it as report
 * records. The method reads the receipt header once. It then walks the receipt's detail rows,
 * merging neighbouring rows that have the same cost, customer and room into one line with a
 * combined date range and amount, and collects those lines in an in-memory table. The lines are
 * split into pages of AppGlobal.LimitCount. Each page is written as a ROW XML fragment with
 * numbered item elements plus a fixed list of cell commands, and is inserted as its own report
 * receipt record. Totals, the offset amount and the carry-over figures appear only on the last
 * page.
 */
using BusinessRule;
using DBComTables.Charges;
using System;
using System.Data;
using System.Data.Common;
using System.Text;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 临时收费通知书
        /// <summary>
        /// 临时收费通知书(多计费)
        /// </summary>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        public void CreFeesConSignReceiptPrintDAll(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Header values are read from the receipt's first row. When the header query returns
            // no row, they keep these empty defaults and the notice is still built from the detail
            // rows.
            string fy = "";
            string dM_Column = "";
            string fM_BillsSign = "";
            string fM_ReceMemo = "";
            string fM_CustID = "";
            string fM_RoomID = "";
            string fM_ChargeMode = "";
            string fM_UserCode = "";
            string fM_UserName = "";
            string fM_BillsDate = "";
            string fM_PrintTimes = "";
            string fM_CustName = "";
            string fM_RoomSign = "";

            // Amounts of the current detail row, overwritten on each pass of the detail loop.
            decimal decChargeAmount = 0;
            decimal decLateFeeAmount = 0;

            decimal decPrecAmount = 0; //预存费用
            // decPerSurplus and decSurplusAmount come straight from the header. decPerSurplus is
            // added into the printed total, and both appear in the remark text of the last page.
            decimal decPerSurplus = 0;
            decimal decOffsetAmount = 0; //冲抵金额
            decimal decSurplusAmount = 0;
            decimal decSurplusPer = 0;

            // decAmountHj is the printed total: all charges plus all late fees plus the header's
            // PerSurplus.
            decimal decAmountHj = 0;
            decimal decOffsetHj = 0;

            string fM_ReceiptDate = "";

            long fM_ReceID = ReceID;
            // ICommID is passed to the detail query and stored as CommID on every inserted report
            // record.
            int ICommID = AppGlobal.StrToInt(LoginCommID);

            long fM_UseRepID = 0;
            int fM_IsDelete = 0;
            int iPrintTimes = 0;

            // strDxe is set to "1" here, so the detail loop takes the merging branch. The other
            // branch writes one line per detail row.
            string strDxe = "1";

            // Fields of the current detail row. The set ending in 2 below holds the following row
            // and is used to decide whether the two rows merge.
            string strFyName = "";
            string strStartDate = "";
            string strEndDate = "";
            string strZfDate = "";
            long intCostID = 0;
            long intCustID = 0;
            long intRoomID = 0;
            string strStanMemo = "";

            long intCostID2 = 0;
            long intCustID2 = 0;
            long intRoomID2 = 0;
            string strFeesStateDate2 = "";
            string strFeesEndDate2 = "";

            string dM_MeterSign = "";


            long fM_HandID = 0;
            string fM_FeesMemo = "";


            TbHSPRFeesConSign feesConSign = new TbHSPRFeesConSign();
            feesConSign.ReceID = fM_ReceID;
            // The header is filtered by ReceID alone through the ref entity, and only the first
            // returned row is used.
            DataTable dtMainShow = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref feesConSign);
            if (dtMainShow.Rows.Count > 0)
            {
                DataRow dr = dtMainShow.Rows[0];

                fM_ReceMemo = dr["ReceMemo"].ToString();
                fM_BillsSign = dr["BillsSign"].ToString();
                fM_CustID = dr["CustID"].ToString();
                fM_RoomID = dr["RoomID"].ToString();
                fM_ChargeMode = dr["ChargeMode"].ToString();
                fM_UserCode = dr["UserCode"].ToString();
                fM_UserName = dr["UserName"].ToString();
                // BillsDate is kept as a date string. It is parsed again later for the nyr element
                // and stored as PrintDate.
                fM_BillsDate = AppGlobal.StrDateToDate(dr["BillsDate"].ToString());
                fM_PrintTimes = dr["PrintTimes"].ToString();
                fM_CustName = dr["CustName"].ToString();
                fM_RoomSign = dr["RoomSign"].ToString();

                decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());

                decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());

                fM_UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                fM_IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                fM_ReceiptDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                iPrintTimes = AppGlobal.StrToInt(dr["PrintTimes"].ToString());
            }
            if (fM_UserCode == "")
            {
                fM_UserCode = LoginUserCode;
            }

            // The header table is disposed once its values have been copied into locals.
            dtMainShow.Dispose();
            //临时表设置
            DataTable dtS = new DataTable();
            // dtS holds one printable line per merged group. Every column is a string because the
            // values are later written straight into XML text.
            dtS.Columns.Add("fy", typeof(string)); //费用名称
            dtS.Columns.Add("rate", typeof(string)); //单价
            dtS.Columns.Add("sy", typeof(string)); //上月
            dtS.Columns.Add("by", typeof(string)); //本月
            dtS.Columns.Add("sl", typeof(string)); //数量
            dtS.Columns.Add("je", typeof(string)); //金额
            dtS.Columns.Add("qzsj", typeof(string));
            dtS.Columns.Add("bz", typeof(string)); //备注

            // Only rows that arrive next to each other are merged below, so the row order of this
            // result decides the groups.
            DataTable dtt = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(ICommID, ReceID, 4);

            // intRow is the index of the row being processed, kept in step with the foreach so the
            // following row can be looked up.
            int intRows = dtt.Rows.Count;
            int intRow = 0;
            //合并值
            decimal decFyHj = 0;
            // decFyHj and decZnjHj sum charges and late fees over all detail rows. decZjeHj is
            // only the current row's charge plus late fee.
            decimal decZnjHj = 0;
            decimal decZjeHj = 0;

            //合并初始值
            string strDateFyMemo = "";
            // State of the open group: its first start date, its latest end date, and its summed
            // late fees and totals. An empty date and zero sums mean no group is open.
            string strEndDateFyMemo = "";
            decimal decZjeHjFyMemo = 0;
            decimal decZnjHjFyMemo = 0;


            foreach (DataRow dr in dtt.Rows)
            {

                intCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                intCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                intRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
                // StanMemo carries the rate and the meter or quantity values that are later read
                // from it by key.
                strStanMemo = dr["StanMemo"].ToString();
                dM_MeterSign = dr["MeterSign"].ToString();

                fM_HandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                fM_FeesMemo = dr["FeesMemo"].ToString();
                strFyName = dr["CostName"].ToString();
                strStartDate = dr["FeesDueDate"].ToString();
                // strZfDate and strEndDate are this row's period start and end as date strings;
                // they become the range of the group.
                strZfDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                strEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                // The room sign is overwritten by each detail row, so every page prints the value
                // from the last detail row. With no detail rows the header value stays, but then
                // no page is written at all.
                fM_RoomSign = dr["RoomSign"].ToString();
                if (strStartDate != "")
                {
                    dM_Column = AppGlobal.StrToDate(strStartDate).ToString("yyyy年MM月");
                }
                //累计值，收费金额及滞纳金区分开来
                decChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());

                decFyHj += decChargeAmount;
                decZnjHj += decLateFeeAmount;
                decZjeHj = decChargeAmount + decLateFeeAmount;

                // Merging branch: a line is written only when the next row does not continue the
                // current group.
                if (strDxe == "1")
                {
                    #region 明细小写

                    // For the last row the next index wraps to 0. That wrapped row is not treated
                    // as continuing the group, so the open group is always written as a line.
                    int intNextRow = intRow + 1;
                    if (intNextRow >= intRows)
                    {
                        intNextRow = 0;
                    }
                    DataRow dr1 = dtt.Rows[intNextRow];

                    intCostID2 = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    intCustID2 = AppGlobal.StrToLong(dr1["CustID"].ToString());
                    intRoomID2 = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    strFeesStateDate2 = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                    strFeesEndDate2 = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());


                    // All three ids must match for the current row to stay in the open group
                    // instead of closing it. Example: rows A and B share cost, customer and room,
                    // and C has another cost. A joins the group, B closes it as one line, and C is
                    // written alone.
                    if (intNextRow != 0 && intCostID2 == intCostID && intCustID2 == intCustID && intRoomID2 == intRoomID)
                    //下一条与当前条的费用、租户及房间相同
                    {
                        //金额累加

                        if (AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate2))
                        {
                            if (strDateFyMemo == "")
                            {
                                strDateFyMemo = strZfDate;
                            }
                            strEndDateFyMemo = strEndDate;
                            decZnjHjFyMemo += decLateFeeAmount;
                            decZjeHjFyMemo += decZjeHj;
                        }
                        else
                        {
                            if (strDateFyMemo == "")
                            {
                                strDateFyMemo = strZfDate;
                            }
                            strEndDateFyMemo = strEndDate;

                            if (decZnjHjFyMemo != 0)
                                decZnjHjFyMemo += decLateFeeAmount;
                            else
                                decZnjHjFyMemo = decLateFeeAmount;
                            if (decZjeHjFyMemo != 0)
                                decZjeHjFyMemo += decZjeHj;
                            else
                                decZjeHjFyMemo = decZjeHj;
                        }
                    }
                    else
                    {
                        //记录到临时表
                        //将当前条赋值到临时表
                        //清空变量

                        if (strDateFyMemo == "")
                        {
                            // Closing the group: a lone row both opens and closes it here, and the
                            // current row's amounts are added before the line is written. Example:
                            // A runs 1月1日–1月31日 with total 100, and B runs 2月1日–2月28日 with charge
                            // 100 and late fee 5. Together they give one line with range
                            // 1月1日--2月28日 and je 205.
                            strDateFyMemo = strZfDate;
                        }
                        strEndDateFyMemo = strEndDate;

                        if (decZnjHjFyMemo != 0)
                            decZnjHjFyMemo += decLateFeeAmount;
                        else
                            decZnjHjFyMemo = decLateFeeAmount;
                        if (decZjeHjFyMemo != 0)
                            decZjeHjFyMemo += decZjeHj;
                        else
                            decZjeHjFyMemo = decZjeHj;

                        // Rate, quantity and remark are taken from the row that closes the group,
                        // not from the group's first row.
                        DataRow dr2 = dtS.NewRow();
                        dr2["fy"] = strFyName;
                        dr2["rate"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                        // Rows with a meter sign show start reading, end reading and usage from
                        // StanMemo. Other rows show the group's dates and the Num value with a
                        // square-metre suffix, or an empty quantity when Num is empty.
                        if (dM_MeterSign != "")
                        {
                            dr2["sy"] = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                            dr2["by"] = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                            dr2["sl"] = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                        }
                        else
                        {
                            // For a group that started on an earlier row, strDateFyMemo holds that
                            // row's start date. For a lone row it is set to this row's start date
                            // above.
                            dr2["sy"] = strDateFyMemo;
                            dr2["by"] = strEndDateFyMemo;
                            string strSLMemo = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                            if (strSLMemo != "")
                            {
                                strSLMemo = strSLMemo + "㎡";
                                dr2["sl"] = strSLMemo;
                            }
                            else
                            {
                                dr2["sl"] = "";
                            }

                        }

                        // The printed amount is charge plus late fee summed over the whole group,
                        // written with decimal.ToString.
                        dr2["je"] = decZjeHjFyMemo.ToString();
                        // qzsj shows only the month and day of the group's start and end, such as
                        // 1月1日--2月28日. The year is not shown.
                        dr2["qzsj"] = AppGlobal.StrToDate(strDateFyMemo).Month + "月" + AppGlobal.StrToDate(strDateFyMemo).Day + "日--" + AppGlobal.StrToDate(strEndDateFyMemo).Month + "月" + AppGlobal.StrToDate(strEndDateFyMemo).Day + "日";

                        if (fM_HandID != 0)
                        {
                            dr2["bz"] = AppGlobal.GetStanMemoValue(strStanMemo, "ParkName");
                        }
                        dr2["bz"] = fM_FeesMemo;

                        // After the line is stored, the group state is cleared so that the next
                        // row opens a fresh group.
                        dtS.Rows.Add(dr2);
                        dtS.AcceptChanges();
                        strDateFyMemo = "";
                        strEndDateFyMemo = "";
                        decZjeHjFyMemo = 0;
                        decZnjHjFyMemo = 0;
                    }

                    fM_ReceiptDate = strZfDate;
                    strStartDate = strEndDate;

                    // The next-row fields are cleared so each pass reads them anew.
                    intCostID2 = 0;
                    intCustID2 = 0;
                    intRoomID2 = 0;
                    strFeesStateDate2 = "";
                    strFeesEndDate2 = "";
                    #endregion
                }
                else
                {
                    #region  明细大写

                    // Non-merging branch: every detail row becomes its own line with its own range
                    // and amount. The columns are filled the same way as in the merging branch.
                    strDateFyMemo = strZfDate;
                    strEndDateFyMemo = strEndDate;
                    //滞纳金、费用做区分
                    decZnjHjFyMemo = decLateFeeAmount;
                    decZjeHjFyMemo = decZjeHj;

                    DataRow dr2 = dtS.NewRow();
                    dr2["fy"] = strFyName;
                    dr2["rate"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");

                    if (dM_MeterSign != "")
                    {
                        dr2["sy"] = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                        dr2["by"] = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                        dr2["sl"] = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");

                    }
                    else
                    {
                        dr2["sy"] = strDateFyMemo;
                        dr2["by"] = strEndDateFyMemo;
                        string strSLMemo = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                        if (strSLMemo != "")
                        {
                            strSLMemo = strSLMemo + "㎡";
                            dr2["sl"] = strSLMemo;
                        }
                        else
                        {
                            dr2["sl"] = "";
                        }

                    }


                    dr2["je"] = decZjeHjFyMemo.ToString();
                    dr2["qzsj"] = AppGlobal.StrToDate(strDateFyMemo).Month + "月" + AppGlobal.StrToDate(strDateFyMemo).Day + "日--" + AppGlobal.StrToDate(strEndDateFyMemo).Month + "月" + AppGlobal.StrToDate(strEndDateFyMemo).Day + "日";
                    if (fM_HandID != 0)
                    {
                        dr2["bz"] = AppGlobal.GetStanMemoValue(strStanMemo, "ParkName");
                    }
                    dr2["bz"] = fM_FeesMemo;

                    dtS.Rows.Add(dr2);
                    dtS.AcceptChanges();
                    #endregion

                }
                // intRow advances for every row, including rows that joined a group, so the
                // next-row lookup stays aligned with the foreach.
                intRow = intRow + 1;
            }


            dtt.Dispose();

            int intRows1 = 0;
            // The page count is the line count divided by AppGlobal.LimitCount, rounded up. With a
            // limit of 5: 7 lines give 2 pages, 10 lines give 2 pages, and 0 lines give 0 pages,
            // in which case no record is inserted.
            if (dtS.Rows.Count % AppGlobal.LimitCount == 0)
            {
                intRows1 = dtS.Rows.Count / AppGlobal.LimitCount;
            }
            else
            {
                intRows1 = dtS.Rows.Count / AppGlobal.LimitCount + 1;
            }

            // Each page gets its own ROW XML and command list and is saved as a separate report
            // record.
            for (int i = 0; i < intRows1; i++)
            {
                StringBuilder strRowData = new StringBuilder("");
                StringBuilder strCommandData = new StringBuilder("");

                // irows is the exclusive end index of this page's slice. With 7 lines and a limit
                // of 5, page 0 covers indices 0–4 and page 1 is capped to 5–6.
                int irows = (i + 1) * AppGlobal.LimitCount;
                if (irows > dtS.Rows.Count)
                {
                    irows = dtS.Rows.Count;
                }

                strRowData.Append("<ROW>");
                // The bill date is written as year, month and day separated by full-width and
                // ordinary spaces. Customer name and room sign go through SecurityElement.Escape,
                // so XML special characters stay text.
                strRowData.Append("<nyr>" + AppGlobal.StrToDate(fM_BillsDate).Year + "　     " + AppGlobal.StrToDate(fM_BillsDate).Month + "　     " + AppGlobal.StrToDate(fM_BillsDate).Day + "</nyr>"); //日期
                strRowData.Append("<yqr>" + System.Security.SecurityElement.Escape(fM_CustName) + "</yqr>"); //租户
                strRowData.Append("<dybh>" + System.Security.SecurityElement.Escape(fM_RoomSign) + "</dybh>"); //单元编号

                strRowData.Append("<pjh>" + fM_BillsSign + "</pjh>"); //票据号

                int j = 0;
                // Item elements are numbered from 1 on every page (fymc1, rate1 and so on, up to
                // LimitCount). Of these, only the name and the remark are escaped.
                for (int irow = i * AppGlobal.LimitCount; irow < irows; irow++)
                {
                    j = j + 1;
                    fy = "fymc" + j.ToString();
                    strRowData.Append("<" + fy + ">" + System.Security.SecurityElement.Escape(dtS.Rows[irow]["fy"].ToString()) + "</" + fy + ">"); //费用名称   名称为：columnfymc1

                    fy = "rate" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["rate"].ToString() + "</" + fy + ">"); //费率

                    fy = "sy" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["sy"].ToString() + "</" + fy + ">"); //上月

                    fy = "by" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["by"].ToString() + "</" + fy + ">"); //本月

                    fy = "sl" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["sl"].ToString() + "</" + fy + ">"); //数量

                    fy = "je" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["je"].ToString() + "</" + fy + ">"); //金额

                    fy = "qzsj" + j.ToString();
                    strRowData.Append("<" + fy + ">" + dtS.Rows[irow]["qzsj"].ToString() + "</" + fy + ">"); //起止时间

                    fy = "bz" + j.ToString();
                    strRowData.Append("<" + fy + ">" + System.Security.SecurityElement.Escape(dtS.Rows[irow]["bz"].ToString()) + "</" + fy + ">"); //备注
                }
                // The remaining slots up to LimitCount are written as empty elements, so every
                // page carries the full set of numbered tags. For example, a page with 2 lines and
                // a limit of 5 gets empty slots 3 to 5.
                for (int j1 = j + 1; j1 <= AppGlobal.LimitCount; j1++)
                {
                    fy = "fymc" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "rate" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "sy" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "by" + j1.ToString();

                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "sl" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "je" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "qzsj" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");

                    fy = "bz" + j1.ToString();
                    strRowData.Append("<" + fy + "></" + fy + ">");
                }

                // The offset amount is the sum of OffsetAmount over this receipt's offset rows
                // with IsDelete 0. It is queried and summed from zero again on every page, so each
                // page gets the same figure.
                string di = " and ReceID = " + ReceID + " and IsDelete = 0 ";

                TbHSPROffsetPreDetail dts = new TbHSPROffsetPreDetail();
                dts.SQLEx = di;
                DataTable dt1 = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref dts);
                decOffsetAmount = 0;
                if (dt1.Rows.Count > 0)
                {
                    for (int i1 = 0; i1 < dt1.Rows.Count; i1++)
                    {
                        decOffsetAmount = decOffsetAmount + AppGlobal.StrToDec(dt1.Rows[i1]["OffsetAmount"].ToString());
                    }
                }
                dt1.Dispose();

                // Example: charges 300, late fees 5 and PerSurplus 10 give a printed total of 315.
                decAmountHj = decFyHj + decZnjHj + decPerSurplus;
                decOffsetHj = decFyHj + decZnjHj;

                decSurplusPer = decSurplusAmount - decPerSurplus;

                // A non-empty result from LoadChargeMode replaces the charge mode read from the
                // header; an empty result keeps the header's value.
                string cmdString2 = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (cmdString2 != "")
                {
                    fM_ChargeMode = cmdString2;
                }

                // fM_ReceiptDate is reused here to build the sm remark: offset amount, PerSurplus,
                // SurplusAmount and charge mode, joined by semicolons, with (作废) appended when the
                // header's IsDelete is 1.
                fM_ReceiptDate = "";
                // Totals and the remark are written only on the last page, and a single page
                // counts as the last page. Earlier pages get empty dxss, xxss and sm elements, so
                // these tags are present on every page.
                if (intRows1 == 1)
                {
                    // dxss and xxss both receive the same decimal string.
                    strRowData.Append("<dxss>" + decAmountHj.ToString() + "</dxss>");
                    strRowData.Append("<xxss>" + decAmountHj.ToString() + "</xxss>");

                    fM_ReceiptDate = "本次冲抵金额:" + decOffsetAmount.ToString();
                    fM_ReceiptDate = fM_ReceiptDate + ";" + "本次结转:" + decPerSurplus.ToString();
                    fM_ReceiptDate = fM_ReceiptDate + ";" + "本次结转余额:" + decSurplusAmount.ToString();
                    fM_ReceiptDate = fM_ReceiptDate + ";" + "收款方式:" + fM_ChargeMode;
                    if (fM_IsDelete == 1)
                    {
                        fM_ReceiptDate += "(作废)";
                    }
                    strRowData.Append("<sm>" + fM_ReceiptDate + "</sm>");
                }
                else
                {
                    if (i + 1 == intRows1)
                    {
                        strRowData.Append("<dxss>" + decAmountHj.ToString() + "</dxss>");
                        strRowData.Append("<xxss>" + decAmountHj.ToString() + "</xxss>");

                        fM_ReceiptDate = "本次冲抵金额:" + decOffsetAmount.ToString();
                        fM_ReceiptDate = fM_ReceiptDate + ";" + "本次结转:" + decPerSurplus.ToString();
                        fM_ReceiptDate = fM_ReceiptDate + ";" + "本次结转余额:" + decSurplusAmount.ToString();
                        fM_ReceiptDate = fM_ReceiptDate + ";" + "收款方式:" + fM_ChargeMode;
                        if (fM_IsDelete == 1)
                        {
                            fM_ReceiptDate += "(作废)";
                        }
                        strRowData.Append("<sm>" + fM_ReceiptDate + "</sm>");
                    }
                    else
                    {
                        strRowData.Append("<dxss></dxss>");
                        strRowData.Append("<xxss></xxss>");
                        strRowData.Append("<sm></sm>");
                    }
                }

                // The cashier shown is the header's UserName, not the logged-in user.
                strRowData.Append("<skr>" + fM_UserName + "</skr>"); //收款人
                strRowData.Append("</ROW>");

                // The same fixed list of AddNotPrintCell commands is sent with every page. Each
                // row expression is written as an offset plus 21 times $RowNum$ and is passed on
                // unchanged.
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 2+(21* $RowNum$)),3</COMMAND>");
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 4+(21* $RowNum$)),7</COMMAND>");
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),2</COMMAND>");
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),6</COMMAND>");
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(21* $RowNum$)),9</COMMAND>");
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),2</COMMAND>"); //第一个项目名称开始
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),6</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 7+(21* $RowNum$)),9</COMMAND>"); //第一个项目名称结束
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),2</COMMAND>"); //第一个项目名称开始
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),4</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),5</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),6</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),7</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),8</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),9</COMMAND>"); //第一个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(21* $RowNum$)),10</COMMAND>"); //第一个项目名称结束

                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),2</COMMAND>"); //第二个项目名称开始
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),4</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),5</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),6</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),7</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),8</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),9</COMMAND>"); //第二个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(21* $RowNum$)),10</COMMAND>"); //第二个项目名称结束

                strCommandData.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),2</COMMAND>"); //第三个项目名称开始
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 19+(21* $RowNum$)),7</COMMAND>"); //第三个项目名称结束

                strCommandData.Append("<COMMAND>AddNotPrintCell ( 20+(21* $RowNum$)),2</COMMAND>"); //第三个项目名称开始
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),4</COMMAND>"); //第三个项目名称
                strCommandData.Append("<COMMAND>AddNotPrintCell ( 21+(21* $RowNum$)),8</COMMAND>"); //第三个项目名称结束

                TbReportReceipt repRece = new TbReportReceipt();
                //-----------------------------------临时记录(暂时存入)-----------------------------
                repRece.CommID = ICommID; //小区编码
                // RepID 0 and PrintTimes 1 are set the same way for every page's record, and the
                // stored user code is LoginUserCode.
                repRece.RepID = 0;
                repRece.PrintDate = fM_BillsDate;
                // CustID and RoomID are parsed from the header's text values; PrintDate is the
                // header's bill date string.
                repRece.CustID = AppGlobal.StrToLong(fM_CustID);
                repRece.RoomID = AppGlobal.StrToLong(fM_RoomID);
                repRece.PrintTimes = 1;
                repRece.UserCode = LoginUserCode;
                repRece.BillsSign = fM_BillsSign;
                repRece.IsEmpty = -2;  //临时收费通知书
                repRece.Rowdata = strRowData.ToString();
                repRece.CommandData = strCommandData.ToString();

                // One record is inserted per page, in page order, each through a new TWBusinRule
                // on the login connection string.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref repRece);
                //-----------------------------------临时记录(暂时存入)-----------------------------        

            }
        }
        #endregion
    }
}
