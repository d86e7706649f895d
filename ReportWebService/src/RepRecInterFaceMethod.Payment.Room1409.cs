/*
 * Builds the paged print data for a payment notice for one customer, optionally limited to one
 * room. It loads unpaid fee rows for a due-date window and, when merging is on, folds neighbouring
 * rows of the same fee into one line; otherwise it writes one line per row. The lines collect in
 * dtCost, and the remaining debt on rows due before the window is summed into deLaterCost. dtCost
 * is then cut into pages of six lines, each written as one XML ROW with its totals. Each page goes
 * to InsertReportPayment only when the total of all lines passes the optional amount comparison.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;

using System.Security.Cryptography;
using System.Text;
using System.Data.SqlClient;

using BusinessRule;
using DBComTables;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        //报表打印--缴费通知书
        public void CrePaymentRepName_Room1409(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, Int32 iStartNum, Int64 UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
        {
            // intCount is only given a value inside the page loop, where it is passed to
            // InsertReportPayment; deLaterCost starts at zero and gathers the arrears total
            // further down.
            int intCount;
            string strField = "";
            decimal deLaterCost;

            deLaterCost = 0;

            // signName is written into the xqmc tag on every page; only the single page or the
            // last page puts CorpName in front of it.
            string signName = strInscribeName;

            // Single quotes are doubled because these two values are placed inside quoted date
            // literals in both filters; the raw FeesStateDate and FeesEndDate are still used for
            // the period heading and for InsertReportPayment.
            string safeStateDate = (FeesStateDate ?? "").Replace("'", "''");
            string safeEndDate = (FeesEndDate ?? "").Replace("'", "''");

            // dtCost holds one printable line per merged run or per single fee row. fymc gets
            // CostName, qj gets the period text, qd and zd get start and end degrees or dates, bb
            // gets Ratio, yl gets a quantity, ddj gets a price (written under dj tags) and je gets
            // the amount. All columns are strings because each value is copied straight into the
            // XML.
            DataTable dtCost = new DataTable();
            dtCost.Columns.Add("fymc", typeof(string));
            dtCost.Columns.Add("qj", typeof(string));
            dtCost.Columns.Add("qd", typeof(string));
            dtCost.Columns.Add("zd", typeof(string));
            dtCost.Columns.Add("bb", typeof(string));
            dtCost.Columns.Add("yl", typeof(string));
            dtCost.Columns.Add("ddj", typeof(string));
            dtCost.Columns.Add("je", typeof(string));
            // The main filter keeps the customer's unpaid rows (IsCharge 0, DebtsAmount above
            // zero, IsPrec null or 0). The RoomID condition is added only when strRoomID converts
            // to a non-zero value, so a zero room covers every room of the customer.
            string sWhere = " and IsCharge = 0 ";
            sWhere += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                sWhere += " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            }
            sWhere += " and DebtsAmount > 0 ";
            sWhere += "  and isnull(IsPrec,0) = 0  ";
            // An IsProperty of "2" adds no IsProperty condition. Any other value is converted with
            // StrToInt and compared with isnull(IsProperty,0).
            if (IsProperty != "2")
            {
                sWhere += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            // An empty or null cost list means no CostID filter.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                // Each ID has spaces and single quotes trimmed and is passed through StrToLong, so
                // an input of "'12', 7" becomes "CostID in ( 12,7)".
                string[] costIDs = (strCostIDs ?? "").Split(',');
                for (int k = 0; k < costIDs.Length; k++)
                {
                    costIDs[k] = AppGlobal.StrToLong(costIDs[k].Trim(' ', '\'')).ToString();
                }
                sWhere += " and CostID in ( " + string.Join(",", costIDs) + ")";
            }

            string check = "AccountsDueDate between '" + safeStateDate + "' and '" + safeEndDate + "'";
            if (iFeesDueDateType == 2)
            {
                check = check + " or NewAccountsDuedate between '" + safeStateDate + "' and '" + safeEndDate + "' ";
            }
            sWhere += " and (" + check + ")";

            // The merging below compares each row only with the row after it in the order returned
            // here. Rows of one fee can therefore merge only when they sit next to each other in
            // this result.
            DataTable bufTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(sWhere);

            if (bufTable.Rows.Count > 0)
            {
                #region 组成费用信息

                string CostName = "";
                string FeesDueDate = "";
                string CombStartDegree = "";
                string CombEndDegree = "";
                string FeesStandardStartDegree = "";//编号费用示数开始时间
                string FeesStandardEndDegree = "";//编号费用结束示数
                string FeesStandardDosage = "";//编号费用用量
                string FeesStandardShareDosage = "";//编号费用分摊用量
                string FeesMonth = "";//费用月度（格式《xxxx年xx月》）
                decimal DueAmount = 0;//应缴金额
                string FeesStandardPrice = "";//编号费用单价

                string OldStandardMemo = "";

                long CostID = 0;
                long CustID = 0;
                long RoomID = 0;
                long HandID = 0;
                long IncidentID = 0;
                long LeaseContID = 0;
                long ContID = 0;
                decimal PerStanAmount = 0;
                string MeterSign = "";

                long HisCostID = 0;
                long HisCustID = 0;
                long HisRoomID = 0;
                long HisHandID = 0;
                long HisIncidentID = 0;
                long HisLeaseContID = 0;
                long HisContID = 0;
                decimal HisPerStanAmount = 0;
                string HisMeterSign = "";

                // These run variables live outside the loop, so a run's start date, end date,
                // start and end degree and summed amount carry across rows. They are cleared only
                // after a line has been written.
                string strFeesStateDate = "";
                string strFeesEndDate = "";
                string strStartDate = "";
                string strEndDate = "";
                string strHisFeesStateDate = "";
                decimal AmountCost = 0;//合并后的费用金额

                // intFeesCount is the bound for wrapping the look-ahead index j back to row 0.
                int intFeesCount = bufTable.Rows.Count;
                //只有一个编号费用的情况下不执行合并
                if (bufTable.Rows.Count == 1)
                {
                    strIsComb = "0";
                }
                // i follows the position of NdtRow, so the neighbour read in merge mode is always
                // bufTable.Rows[i + 1].
                int i = 0;
                foreach (DataRow NdtRow in bufTable.Rows)
                {
                    CostID = AppGlobal.StrToLong(NdtRow["CostID"].ToString());
                    CustID = AppGlobal.StrToLong(NdtRow["CustID"].ToString());
                    RoomID = AppGlobal.StrToLong(NdtRow["RoomID"].ToString());
                    HandID = AppGlobal.StrToLong(NdtRow["HandID"].ToString());
                    IncidentID = AppGlobal.StrToLong(NdtRow["IncidentID"].ToString());
                    LeaseContID = AppGlobal.StrToLong(NdtRow["LeaseContID"].ToString());
                    ContID = AppGlobal.StrToLong(NdtRow["ContID"].ToString());
                    PerStanAmount = AppGlobal.StrToDec(NdtRow["PerStanAmount"].ToString());
                    MeterSign = NdtRow["MeterSign"].ToString();
                    strEndDate = AppGlobal.StrDateToDate(NdtRow["FeesEndDate"].ToString());
                    OldStandardMemo = NdtRow["StanMemo"].ToString();
                    //CostName
                    CostName = NdtRow["CostName"].ToString();
                    //年月
                    FeesDueDate = NdtRow["FeesDueDate"].ToString();
                    // For metered rows (MeterSign not empty), the start date is moved one day
                    // later. Both the printed period and the adjacency test use this shifted date.
                    strFeesStateDate = AppGlobal.StrDateToDate(NdtRow["FeesStateDate"].ToString());
                    if (MeterSign != "")
                    {
                        strFeesStateDate = AppGlobal.StrToDate(strFeesStateDate).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    // The degrees, dosage, shared dosage and price are read by key from the row's
                    // StanMemo text. The helper's result is compared with "" below to choose the
                    // layout.
                    FeesStandardStartDegree = AppGlobal.GetStanMemoValue(NdtRow["StanMemo"].ToString(), "StartDegree");
                    FeesStandardEndDegree = AppGlobal.GetStanMemoValue(NdtRow["StanMemo"].ToString(), "EndDegree");
                    FeesStandardDosage = AppGlobal.GetStanMemoValue(NdtRow["StanMemo"].ToString(), "Dosage");
                    FeesStandardShareDosage = AppGlobal.GetStanMemoValue(NdtRow["StanMemo"].ToString(), "ShareDosage");
                    FeesStandardPrice = AppGlobal.GetStanMemoValue(NdtRow["StanMemo"].ToString(), "Price");
                    //年月
                    if (FeesDueDate != "")
                    {
                        // FeesMonth is declared outside the loop, so a row with an empty
                        // FeesDueDate keeps the month of the previous row.
                        FeesMonth = AppGlobal.StrToDate(FeesDueDate).ToString("yyyy年MM月");
                    }
                    DueAmount = AppGlobal.StrToDec(NdtRow["DueAmount"].ToString());

                    if (strIsComb == "1")
                    {
                        int j = i + 1;
                        // The last row wraps to row 0 rather than past the end, so a row can be
                        // read, but the last row always closes its run.
                        if (j >= intFeesCount) j = 0;
                        // The neighbour's start date gets the same one-day shift when it is
                        // metered, so two metered rows are compared on shifted dates.
                        DataRow NdtRow_HB = bufTable.Rows[j];

                        HisCostID = AppGlobal.StrToLong(NdtRow_HB["CostID"].ToString());
                        HisCustID = AppGlobal.StrToLong(NdtRow_HB["CustID"].ToString());
                        HisRoomID = AppGlobal.StrToLong(NdtRow_HB["RoomID"].ToString());
                        HisHandID = AppGlobal.StrToLong(NdtRow_HB["HandID"].ToString());
                        HisIncidentID = AppGlobal.StrToLong(NdtRow_HB["IncidentID"].ToString());
                        HisLeaseContID = AppGlobal.StrToLong(NdtRow_HB["LeaseContID"].ToString());
                        HisContID = AppGlobal.StrToLong(NdtRow_HB["ContID"].ToString());
                        HisPerStanAmount = AppGlobal.StrToDec(NdtRow_HB["PerStanAmount"].ToString());
                        HisMeterSign = NdtRow_HB["MeterSign"].ToString();
                        strHisFeesStateDate = AppGlobal.StrDateToDate(NdtRow_HB["FeesStateDate"].ToString());
                        if (HisMeterSign != "")
                        {
                            strHisFeesStateDate = AppGlobal.StrToDate(strHisFeesStateDate).AddDays(1).ToString("yyyy-MM-dd");
                        }
                        if (HisCostID == CostID && HisCustID == CustID && HisRoomID == RoomID && HisHandID == HandID && HisMeterSign == MeterSign && IncidentID == HisIncidentID && LeaseContID == HisLeaseContID && ContID == HisContID && PerStanAmount == HisPerStanAmount)
                        {
                            if (MeterSign == "")
                            {
                                // The periods touch when this row's end date equals the
                                // neighbour's start date or falls one day before it, and j is not
                                // the wrapped row 0. In that case the row is added to the run and
                                // no line is written yet.
                                if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strHisFeesStateDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strHisFeesStateDate)))
                                {
                                    // Only the first row of a run sets the start date and start
                                    // degree; each later row moves the end date and end degree
                                    // forward and adds its DueAmount.
                                    if (strStartDate == "")
                                    {
                                        strStartDate = strFeesStateDate;
                                    }
                                    strFeesEndDate = strEndDate;

                                    if (CombStartDegree == "")
                                    {
                                        CombStartDegree = FeesStandardStartDegree;
                                    }
                                    CombEndDegree = FeesStandardEndDegree;
                                    AmountCost = AmountCost + DueAmount;
                                }
                                else
                                {
                                    // When the neighbour does not continue the run, this row is
                                    // added before the line is written, so je covers the whole
                                    // run. For example, two touching rows of 100 and 90 give a
                                    // single line with je 190, running from the first row's start
                                    // to the second row's end.
                                    if (strStartDate == "")
                                    {
                                        strStartDate = strFeesStateDate;
                                    }
                                    strFeesEndDate = strEndDate;

                                    if (CombStartDegree == "")
                                    {
                                        CombStartDegree = FeesStandardStartDegree;
                                    }
                                    CombEndDegree = FeesStandardEndDegree;
                                    AmountCost = AmountCost + DueAmount;

                                    DataRow dtRow2 = dtCost.NewRow();
                                    dtRow2["fymc"] = CostName;
                                    dtRow2["qj"] = FeesMonth;

                                    if (MeterSign != "")
                                    {
                                        dtRow2["qd"] = CombStartDegree;
                                        dtRow2["zd"] = CombEndDegree;
                                        dtRow2["bb"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Ratio");
                                        dtRow2["yl"] = (AppGlobal.StrToDec(CombEndDegree) - AppGlobal.StrToDec(CombStartDegree)).ToString();
                                        dtRow2["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Price");
                                    }
                                    else
                                    {
                                        // Shared-dosage rows take yl and ddj only from the last
                                        // row of the run (the current row), not from a sum over
                                        // the run.
                                        if (FeesStandardShareDosage != "")
                                        {
                                            dtRow2["qd"] = strStartDate;
                                            dtRow2["zd"] = strEndDate;
                                            dtRow2["bb"] = "";
                                            dtRow2["qj"] = strStartDate + "到" + strEndDate;
                                            dtRow2["yl"] = FeesStandardShareDosage;
                                            dtRow2["ddj"] = FeesStandardPrice;
                                        }
                                        else
                                        {
                                            dtRow2["qd"] = strStartDate;
                                            dtRow2["zd"] = strFeesEndDate;
                                            dtRow2["bb"] = "";
                                            dtRow2["qj"] = strStartDate + "到" + strFeesEndDate;
                                            // The Num value from the last row's StanMemo gets "㎡"
                                            // appended; when Num is empty, yl stays empty.
                                            string strNum = AppGlobal.GetStanMemoValue(OldStandardMemo, "Num");
                                            if (strNum != "")
                                            {
                                                strNum = strNum + "㎡";
                                                dtRow2["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dtRow2["yl"] = "";
                                            }
                                            dtRow2["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "StanAmount");
                                        }
                                    }
                                    dtRow2["je"] = AmountCost.ToString();
                                    dtCost.Rows.Add(dtRow2);
                                    dtCost.AcceptChanges();
                                    // Resetting here means the next row starts a new run. Without
                                    // it, the start date and amount of this run would leak into
                                    // the next line.
                                    strStartDate = "";
                                    strFeesEndDate = "";
                                    CombStartDegree = "";
                                    CombEndDegree = "";
                                    AmountCost = 0;
                                }

                            }
                            else
                            {
                                // Metered rows use the same adjacency rule; this branch differs
                                // only in the line layout.
                                if (j != 0 && (AppGlobal.StrToDate(strEndDate) == AppGlobal.StrToDate(strHisFeesStateDate) || AppGlobal.StrToDate(strEndDate).AddDays(1) == AppGlobal.StrToDate(strHisFeesStateDate)))
                                {
                                    if (strStartDate == "")
                                    {
                                        strStartDate = strFeesStateDate;
                                    }
                                    strFeesEndDate = strEndDate;

                                    if (CombStartDegree == "")
                                    {
                                        CombStartDegree = FeesStandardStartDegree;
                                    }
                                    CombEndDegree = FeesStandardEndDegree;
                                    AmountCost = AmountCost + DueAmount;
                                }
                                else
                                {
                                    if (strStartDate == "")
                                    {
                                        strStartDate = strFeesStateDate;
                                    }
                                    strFeesEndDate = strEndDate;

                                    if (CombStartDegree == "")
                                    {
                                        CombStartDegree = FeesStandardStartDegree;
                                    }
                                    CombEndDegree = FeesStandardEndDegree;
                                    AmountCost = AmountCost + DueAmount;

                                    DataRow dtRow = dtCost.NewRow();
                                    dtRow["fymc"] = CostName;
                                    // The period shows the run's first (shifted) start date and
                                    // last end date.
                                    dtRow["qj"] = strStartDate + "到" + strFeesEndDate;

                                    if (MeterSign != "")
                                    {
                                        dtRow["qd"] = CombStartDegree;
                                        dtRow["zd"] = CombEndDegree;
                                        dtRow["bb"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Ratio");
                                        // yl is the run's last end degree minus its first start
                                        // degree. For example, readings 100→150 and 150→210 merge
                                        // into qd 100, zd 210 and yl 110.
                                        dtRow["yl"] = (AppGlobal.StrToDec(CombEndDegree) - AppGlobal.StrToDec(CombStartDegree)).ToString();
                                        dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Price");
                                    }
                                    else
                                    {
                                        if (FeesStandardShareDosage != "")
                                        {
                                            dtRow["qd"] = strStartDate;
                                            dtRow["zd"] = strEndDate;
                                            dtRow["bb"] = "";
                                            dtRow["qj"] = strStartDate + "到" + strEndDate;
                                            dtRow["yl"] = FeesStandardShareDosage;
                                            dtRow["ddj"] = FeesStandardPrice;
                                        }
                                        else
                                        {
                                            dtRow["qd"] = strStartDate;
                                            dtRow["zd"] = strFeesEndDate;
                                            dtRow["bb"] = "";
                                            dtRow["qj"] = strStartDate + "到" + strFeesEndDate;
                                            string strNum = AppGlobal.GetStanMemoValue(OldStandardMemo, "Num");
                                            if (strNum != "")
                                            {
                                                strNum = strNum + "㎡";
                                                dtRow["yl"] = strNum;
                                            }
                                            else
                                            {
                                                dtRow["yl"] = "";
                                            }
                                            dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "StanAmount");
                                        }
                                    }
                                    dtRow["je"] = AmountCost.ToString();
                                    dtCost.Rows.Add(dtRow);
                                    dtCost.AcceptChanges();
                                    strStartDate = "";
                                    strFeesEndDate = "";
                                    CombStartDegree = "";
                                    CombEndDegree = "";
                                    AmountCost = 0;
                                }
                            }
                        }
                        else
                        {
                            // When the neighbour differs in any key field, this row closes the
                            // open run, or forms a one-row run, and a line is written at once.
                            if (strStartDate == "")
                            {
                                strStartDate = strFeesStateDate;
                            }
                            strFeesEndDate = strEndDate;
                            AmountCost = AmountCost + DueAmount;

                            if (CombStartDegree == "")
                            {
                                CombStartDegree = FeesStandardStartDegree;
                            }
                            CombEndDegree = FeesStandardEndDegree;

                            DataRow dtRow = dtCost.NewRow();
                            dtRow["fymc"] = CostName;
                            dtRow["qj"] = strStartDate + "到" + strFeesEndDate;

                            if (MeterSign != "")
                            {
                                dtRow["qd"] = CombStartDegree;
                                dtRow["zd"] = CombEndDegree;
                                dtRow["bb"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Ratio");
                                dtRow["yl"] = (AppGlobal.StrToDec(CombEndDegree) - AppGlobal.StrToDec(CombStartDegree)).ToString();
                                dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Price");
                            }
                            else
                            {
                                // Here qd and zd come from the degree values and not from dates,
                                // unlike the shared-dosage layout in the merge branches.
                                if (FeesStandardShareDosage != "")
                                {
                                    dtRow["qd"] = CombStartDegree;
                                    dtRow["zd"] = CombStartDegree;
                                    dtRow["bb"] = "";
                                    dtRow["qj"] = strStartDate + "到" + strFeesEndDate;
                                    dtRow["yl"] = FeesStandardShareDosage;
                                    dtRow["ddj"] = FeesStandardPrice;
                                }
                                else
                                {
                                    dtRow["qd"] = strStartDate;
                                    dtRow["zd"] = strFeesEndDate;
                                    dtRow["bb"] = "";
                                    dtRow["qj"] = strStartDate + "到" + strFeesEndDate;
                                    string strNum = AppGlobal.GetStanMemoValue(OldStandardMemo, "Num");
                                    if (strNum != "")
                                    {
                                        strNum = strNum + "㎡";
                                        dtRow["yl"] = strNum;
                                    }
                                    else
                                    {
                                        dtRow["yl"] = "";
                                    }
                                    dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "StanAmount");
                                }
                            }
                            dtRow["je"] = AmountCost.ToString();
                            dtCost.Rows.Add(dtRow);
                            dtCost.AcceptChanges();
                            strStartDate = "";
                            strFeesEndDate = "";
                            CombStartDegree = "";
                            CombEndDegree = "";
                            AmountCost = 0;
                        }

                        // The His* values are reloaded from the next row on every pass.

                        HisCostID = 0;
                        HisCustID = 0;
                        HisRoomID = 0;
                        HisHandID = 0;
                        HisMeterSign = "";
                        strHisFeesStateDate = "";
                    }
                    else
                    {
                        // Without merging, every fee row becomes its own line with its own dates,
                        // degrees and amount, and no run state is used.
                        DataRow dtRow = dtCost.NewRow();
                        dtRow["fymc"] = CostName;
                        dtRow["qj"] = strFeesStateDate + "到" + strEndDate;

                        if (MeterSign != "")
                        {
                            dtRow["qd"] = FeesStandardStartDegree;
                            dtRow["zd"] = FeesStandardEndDegree;
                            dtRow["bb"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Ratio");
                            // In this layout, yl for metered rows is the Dosage value from
                            // StanMemo, whereas merged lines use the degree difference.
                            dtRow["yl"] = FeesStandardDosage;
                            dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "Price");
                        }
                        else
                        {
                            if (FeesStandardShareDosage != "")
                            {
                                dtRow["qd"] = FeesStandardStartDegree;
                                dtRow["zd"] = FeesStandardEndDegree;
                                dtRow["bb"] = "";
                                dtRow["qj"] = strFeesStateDate + "到" + strEndDate;
                                dtRow["yl"] = FeesStandardShareDosage;
                                dtRow["ddj"] = FeesStandardPrice;
                            }
                            else
                            {
                                dtRow["qd"] = strFeesStateDate;
                                dtRow["zd"] = strEndDate;
                                dtRow["bb"] = "";
                                dtRow["qj"] = strFeesStateDate + "到" + strEndDate;
                                string strNum = AppGlobal.GetStanMemoValue(OldStandardMemo, "Num");
                                if (strNum != "")
                                {
                                    strNum = strNum + "㎡";
                                    dtRow["yl"] = strNum;

                                }
                                else
                                {
                                    dtRow["yl"] = "";
                                }
                                dtRow["ddj"] = AppGlobal.GetStanMemoValue(OldStandardMemo, "StanAmount");
                            }

                        }

                        // je is this row's own DueAmount because nothing is summed in this mode.
                        dtRow["je"] = DueAmount.ToString();

                        dtCost.Rows.Add(dtRow);
                        dtCost.AcceptChanges();
                    }

                    i++;
                }
                #endregion
            }
            
            #region  组成往期欠费部分
            //除编号费用起止时间<时间条件之前的费用
            string sHisFeesWhere = " and IsCharge = 0 ";
            // The arrears filter keeps the same customer, room and unpaid conditions as the main
            // filter but adds no IsProperty or CostID condition. It keeps rows whose
            // AccountsDueDate falls before the window start.
            sHisFeesWhere += " and CustID = " + AppGlobal.StrToLong(strCustID).ToString();
            if (AppGlobal.StrToLong(strRoomID) != 0)
            {
                sHisFeesWhere += " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            }
            sHisFeesWhere += " and DebtsAmount > 0 ";
            sHisFeesWhere += " and AccountsDueDate < '" + safeStateDate + "' ";
            sHisFeesWhere += "  and isnull(IsPrec,0) = 0  ";

            DBComTables.Charges.TbHSPRFees objHistyFees = new DBComTables.Charges.TbHSPRFees();
            objHistyFees.SQLEx = sHisFeesWhere;
            // This query goes through a TbHSPRFees object whose SQLEx carries the filter text; the
            // object is passed by ref.
            DataTable dtFeesTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref objHistyFees);

            if (dtFeesTable.Rows.Count > 0)
            {
                for (int i = 0; i < dtFeesTable.Rows.Count; i++)
                {
                    // deLaterCost is the sum of DebtsAmount on those arrears rows, their
                    // remaining debt.
                    deLaterCost = deLaterCost + AppGlobal.StrToDec(dtFeesTable.Rows[i]["DebtsAmount"].ToString());
                }
            }
            
            #endregion

            // If no lines were built, no page is produced, even though the arrears were still
            // queried.
            if (dtCost.Rows.Count > 0)
            {
                int iPageCount = 0;
                //每页打6个编号费用
                if (dtCost.Rows.Count % 6 == 0)
                {
                    iPageCount = dtCost.Rows.Count / 6;
                }
                else
                {
                    iPageCount = dtCost.Rows.Count / 6 + 1;
                }
                // by_amount is declared outside the page loop, so it grows page by page. On the
                // last page it equals the sum of every line's je.
                var by_amount = 0m;
                decimal by_amountAll = 0;
                // by_amountAll is the total of all lines, taken before paging; it is used only for
                // the amount comparison at the end.
                for (int iAll = 0; iAll < dtCost.Rows.Count; iAll++) by_amountAll += AppGlobal.StrToDec(dtCost.Rows[iAll]["je"].ToString());
                for (Int32 iP = 0; iP < iPageCount; iP++)
                {
                    // iEndCount is one past the last line of this page and is capped at the line
                    // count. For page 2 of 13 lines it becomes 13, not 18.
                    Int32 iEndCount = (iP + 1) * 6;
                    Int32 iIndexPayMent = 0;
                    StringBuilder xmlString = new StringBuilder("");
                    StringBuilder xmlString_HistoryData = new StringBuilder("");
                    decimal deAdvanceTotal;//预收款
                    deAdvanceTotal = 0;
                    if (iEndCount > dtCost.Rows.Count) iEndCount = dtCost.Rows.Count;
                    {
                        xmlString.Append("<ROW>");

                        // The addressee and room sign come from the first fee row. bufTable always
                        // has rows here, because dtCost can only have lines when the fee query
                        // returned rows.
                        xmlString.Append("<yqr>致：" + System.Security.SecurityElement.Escape(bufTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(bufTable.Rows[0]["RoomSign"].ToString()) + ")</yqr>");

                        //费用起始-结束时间
                        xmlString.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                        // The lines of page iP are dtCost rows iP*6 up to iEndCount.
                        for (Int32 ir = iP * 6; ir < iEndCount; ir++)
                        {
                            // iIndexPayMent numbers the slots 1 to 6 within the page, giving tag
                            // names such as fymc1 to je6.
                            iIndexPayMent = iIndexPayMent + 1;
                            strField = "fymc" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + System.Security.SecurityElement.Escape(dtCost.Rows[ir]["fymc"].ToString()) + "</" + strField + ">");
                            strField = "qj" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["qj"].ToString() + "</" + strField + ">");
                            strField = "qd" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["qd"].ToString() + "</" + strField + ">");
                            strField = "zd" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["zd"].ToString() + "</" + strField + ">");

                            strField = "bb" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["bb"].ToString() + "</" + strField + ">");

                            strField = "yl" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["yl"].ToString() + "</" + strField + ">");

                            strField = "dj" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["ddj"].ToString() + "</" + strField + ">");

                            strField = "je" + iIndexPayMent.ToString();
                            xmlString.Append("<" + strField + ">" + dtCost.Rows[ir]["je"].ToString() + "</" + strField + ">");
                           // This adds the line's amount to the running total that the last page
                           // prints as bcyj.
                           by_amount+=AppGlobal.StrToDec( dtCost.Rows[ir]["je"].ToString());
                           
                        }

                        // Inside this block dtCost has rows, so intCount is 0 when it is passed
                        // on.
                        if (dtCost.Rows.Count > 0)
                        {
                            intCount = 0;
                        }
                        else
                        {
                            intCount = 1;
                        }
                        // Unused slots up to 6 get empty tags, so every page carries the full set
                        // fymc1 to je6 whatever its line count.
                        for (Int32 it = iIndexPayMent + 1; it <= 6; it++)
                        {
                            strField = "fymc" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "qj" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "bb" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "qd" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "zd" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");

                            strField = "yl" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "dj" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");
                            strField = "je" + it.ToString();
                            xmlString.Append("<" + strField + "></" + strField + ">");

                        }

                        // The advance balance query runs once per page with the same community and
                        // customer. The first row's PrecAmount is used, and the balance stays 0
                        // when no row is returned.
                        DataTable dtPrecTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
                        if (dtPrecTable.Rows.Count > 0)
                        {
                            deAdvanceTotal = AppGlobal.StrToDec(dtPrecTable.Rows[0]["PrecAmount"].ToString());
                        }

                        // Only a single page, or the last of several pages, carries the totals,
                        // and on it bcyjdx repeats the bcyj value.
                        if (iPageCount == 1)
                        {
                            decimal dBefore = 0;
                            // The accumulated total ljyj is the lines' total plus the earlier
                            // arrears. For example, lines of 190 and 50 with 30 of arrears give
                            // bcyj 240, qqqf 30 and ljyj 270.
                            dBefore = by_amount + deLaterCost;

                            xmlString.Append("<bcyj>" + by_amount + "</bcyj>");
                            xmlString.Append("<bcyjdx>" + by_amount + "</bcyjdx>");
                            xmlString.Append("<qqqf>" + deLaterCost + "</qqqf>");
                            xmlString.Append("<ljyj>" + dBefore.ToString() + "</ljyj>");
                            xmlString.Append("<yjye>" + deAdvanceTotal + "</yjye>");

                            xmlString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                            xmlString.Append("<xqmc>" + (CorpName + " " + signName).ToString() + "</xqmc>");
                            xmlString.Append("<nyr>" +DateTime.Now.ToShortDateString()+"</nyr>");//落款日期处的显示应该为报表的打印日期
                        }
                        else
                        {
                            // On a multi-page notice, by_amount at this point already includes
                            // every earlier page, so the last page shows the grand total.
                            if ((iP + 1) == iPageCount)
                            {
                                decimal dBefore = 0;
                                dBefore = by_amount + deLaterCost;
                                xmlString.Append("<bcyj>" + by_amount + "</bcyj>");
                                xmlString.Append("<bcyjdx>" + by_amount + "</bcyjdx>");
                                xmlString.Append("<qqqf>" + deLaterCost + "</qqqf>");
                                xmlString.Append("<ljyj>" + dBefore.ToString() + "</ljyj>");
                                xmlString.Append("<yjye>" + deAdvanceTotal + "</yjye>");

                                xmlString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");

                                xmlString.Append("<xqmc>" + (CorpName + " " + signName).ToString() + "</xqmc>");
                                xmlString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
                            }
                            else
                            {
                                // Pages before the last keep the total tags but leave them empty.
                                xmlString.Append("<bcyj></bcyj>");
                                xmlString.Append("<bcyjdx></bcyjdx>");
                                xmlString.Append("<qqqf></qqqf>");
                                xmlString.Append("<ljyj></ljyj>");
                                xmlString.Append("<yjye></yjye>");
                                xmlString.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
                                // Pages before the last sign with signName alone, without
                                // CorpName.
                                xmlString.Append("<xqmc>" + signName + "</xqmc>");
                                xmlString.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");

                            }
                        }
                        xmlString.Append("</ROW>");
                        bufTable.Dispose();

                        #region 打印金额值过滤
                        // When strCompSymbol is empty, no page is handed on at all. Symbols not
                        // listed in the switch, such as "<", also hand on nothing.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // The comparison uses the total of all lines, so every page passes or
                            // fails alike.
                            switch (strCompSymbol)
                            {
                                case "<>":
                                    if (by_amountAll != deAmount)
                                    {
                                        // For example, with "<>", deAmount 0 and a total of 240,
                                        // every page is handed on. The history-data argument is an
                                        // empty string, because nothing is ever appended to that
                                        // builder.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlString.ToString(), xmlString_HistoryData.ToString(), intCount, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":
                                    if (by_amountAll >= deAmount)
                                    {
                                        // With ">=" and deAmount 200, a total of 240 hands on
                                        // every page, while a total of 150 hands on none.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlString.ToString(), xmlString_HistoryData.ToString(), intCount, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":
                                    if (by_amountAll > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlString.ToString(), xmlString_HistoryData.ToString(), intCount, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":
                                    if (by_amountAll == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, xmlString.ToString(), xmlString_HistoryData.ToString(), intCount, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                            }

                        }
                        #endregion
                    }
                }
            }
        }
    }
}
