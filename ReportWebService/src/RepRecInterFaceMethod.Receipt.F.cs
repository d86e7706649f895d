/*
 * Builds print-ready receipt pages for one receipt and stores each page as a report row. The
 * receipt header comes from the normal or advance receipt table, chosen by strReceiptType. Each
 * fee detail line then becomes an entry in an in-memory table, with a description ("zy") and an
 * amount ("je"). When strIsComb is "1", consecutive lines with the same fee keys whose periods
 * touch are merged into one entry. Entries are split into pages of three, and each page is
 * inserted as XML row data plus a fixed AddNotPrintCell command list, after
 * Report_Receipt_Base_DeleteMain has run for the community and login user.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;



namespace ReportWebService
{
    /// <summary>
    /// RepRecInterFaceMethod 的摘要说明
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 收据打印

        /// <summary>
        /// 收据打印
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        public void CreReceiptPrint_F(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
        {
            // An empty or "0" receipt ID does nothing: neither the delete nor any insert runs.
            if (strReceID == "" || strReceID == "0")
            {

            }
            else
            {
                // Header fields of the receipt. They keep these empty or zero values if the header
                // query returns no row, and the method still continues with the detail lines.
                string strReceMemo = "", strBillsSign = "", strCustID = "", strRoomID = "", strChargeMode = "", strUserCode = "", strUserName = "";
                string strBillsDate = "", strPrintTimes = "", strCustName = "", strRoomSign = "", strAuditUserName = "", strRenderCustName = "";
                string strBillBankName = "", strBankAccount = "", strReferReason = "";
                // decChargeAmount and decLateFeeAmount are summed over every detail line. Together
                // with decPerSurplus from the header they form the receipt total printed on the
                // single or last page.
                decimal decChargeAmount = 0, decLateFeeAmount = 0, decPerSurplus = 0, decPrecAmount = 0, decSurplusAmount = 0;
                decimal sumAmount = 0;

                // Tag prefixes for one entry's amount digits, indexed from the rightmost digit:
                // arrCash[0] ("f") gets the last digit, arrCash[1] the one before it, and so on.
                // The entry's slot number 1 to 3 is appended to each prefix.
                string[] arrCash = new string[9] { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
                // The same right-to-left prefixes for the digits of the receipt total; no slot
                // number is appended to these.
                string[] arrCashMoney = new string[9] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw", "xxbw" };
                // Prefixes for the characters of the total's GetNumCHN text, also filled from the
                // last character backwards.
                string[] arrCashMoneyMoney = new string[9] { "dxf", "dxj", "dxy", "dxs", "dxb", "dxq", "dxw", "dxsw", "dxbw" };

                string Colname = "";

                string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string corpregioncode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                string strBillsDateTime = "";
                // Numeric forms of the receipt and community IDs, passed to the detail query and
                // to every insert below.
                Int64 Rece_ID = AppGlobal.StrToLong(strReceID);
                Int32 commid = AppGlobal.StrToInt(LoginCommID);
                Int64 UseRepID = 0;
                Int32 IsDelete = 0;

                string strFeesName = "";
                string strFeesStateDate = "";
                string strFeesEndDate = "";

                Int64 lngCostID = 0;
                Int64 lngCustID = 0;
                Int64 lngRoomID = 0;
                Int64 lngIncidentID = 0;
                Int64 lngLeaseContID = 0;
                Int64 lngContID = 0;
                string strStanMemo = "";
                decimal decPerStanAmount = 0;

                string strMeterSign = "";
                Int64 lngHandID = 0;
                string strFeesMemo = "";

                // The col... values describe the next detail line (tb.Rows[models]). The merge
                // test compares them with the current line's lng... and str... values.
                Int64 colCostID = 0;
                Int64 colCustID = 0;
                Int64 colRoomID = 0;
                Int64 colHandID = 0;
                Int64 colIncidentID = 0;
                Int64 colLeaseContID = 0;
                Int64 colContID = 0;
                Decimal colPerStanAmount = 0;
                string colMeterSign = "";
                string colFeesStateDate = "";
                string colFeesEndDate = "";

                string strFeesDueDate = "";

                // Degree and dosage texts read from StanMemo: row... for the current line, col...
                // for the next one, and comb... for the run being merged. For a run, the start
                // reading comes from its first line, the end reading from its latest line, and
                // dosages are summed.
                string rowstandegree = "", rowenddegree = "", rowdosage = "";
                string colstandegree = "", colenddegree = "", coldosage = "";
                string combstandegree = "", combenddegree = "", combdosage = "";

                string strMonths = "";
                decimal charge = 0;
                decimal lateFee = 0;
                decimal Due = 0;

                // Zhek is the description text written into the "zy" column of each entry.
                string Zhek = "";


                DataTable dt;

                // Only receipt types "1" and "3" are handled; they differ only in which receipt
                // table the header is read from. Any other type returns before anything is deleted
                // or inserted.
                if (strReceiptType == "1")
                {
                    //正常票收据打印
                    DBComTables.Charges.TbHSPRFeesReceipts model = new DBComTables.Charges.TbHSPRFeesReceipts();
                    model.ReceID = Rece_ID;
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_FeesReceipts_Base_Filter(ref model);
                }
                else if (strReceiptType == "3")
                {
                    //预收票收据打印
                    DBComTables.Charges.TbHSPRAdvanceFeesReceipts model = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
                    model.ReceID = Rece_ID;
                    dt = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_AdvanceFeesReceipts_Base_Filter(ref model);
                }
                else
                {
                    return;
                    
                }
               
                // Only the first header row is read.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    strReceMemo = dr["ReceMemo"].ToString();
                    strBillsSign = dr["BillsSign"].ToString();
                    strCustID = dr["CustID"].ToString();
                    strRoomID = dr["RoomID"].ToString();
                    strChargeMode = dr["ChargeMode"].ToString();
                    strUserCode = dr["UserCode"].ToString();
                    strUserName = dr["UserName"].ToString();
                    strBillsDate = dr["BillsDate"].ToString();
                    strPrintTimes = dr["PrintTimes"].ToString();
                    strCustName = dr["CustName"].ToString();
                    strRoomSign = dr["RoomSign"].ToString();
                    strAuditUserName = dr["AuditUserName"].ToString();
                    decPerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                    strRenderCustName = dr["RenderCustName"].ToString();
                    // Falls back to strCustName when RenderCustName is empty.
                    if (strRenderCustName == "")
                    {
                        strRenderCustName = strCustName;
                    }
                    decSurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                    UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                    decPrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                    IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                    strBillBankName = dr["BillBankName"].ToString();
                    strBankAccount = dr["BankAccount"].ToString();
                    strReferReason = dr["ReferReason"].ToString();

                    strBillsDateTime = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                }


                // Falls back to the login user's code when the header has no UserCode.
                if (strUserCode == "")
                {
                    strUserCode = LoginUserCode;
                }


                // The header table is released before Report_Receipt_Base_DeleteMain is called
                // with the community and login user. That call always precedes the page inserts at
                // the end, even when no page gets built.
                dt.Dispose();

                (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_DeleteMain(commid, LoginUserCode);


                // Working table of printed entries: "zy" holds the description and "je" the amount
                // as text, whose digits are later spread over digit tags.
                DataTable dtDetail = new DataTable();
                dtDetail.Columns.Add("zy", typeof(string));
                dtDetail.Columns.Add("je", typeof(string));



                // Detail lines of the receipt, fetched with the receipt type as an int. Their
                // order decides which lines are neighbours when merging.
                DataTable tb = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_New_FeesReceipts_DetailFilter(commid,Rece_ID, AppGlobal.StrToInt(strReceiptType));

                decimal rowlateFee = 0;
                decimal colLateFee = 0;
                decimal colMonCharge = 0;
                string startDate = "";
                string endDate = "";



                // leng and t let each line find the next one; t counts the lines already
                // processed.
                int leng = tb.Rows.Count;
                int t = 0;
                #region


                // Each pass adds to the running totals. In merge mode it either emits an entry or
                // only extends the open run; otherwise it always emits one entry.
                foreach (DataRow r in tb.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(r["CostID"].ToString());
                    lngCustID = AppGlobal.StrToLong(r["CustID"].ToString());
                    lngRoomID = AppGlobal.StrToLong(r["RoomID"].ToString());

                    lngIncidentID = AppGlobal.StrToLong(r["IncidentID"].ToString());
                    lngLeaseContID = AppGlobal.StrToLong(r["LeaseContID"].ToString());
                    lngContID = AppGlobal.StrToLong(r["ContID"].ToString());
                    decPerStanAmount = AppGlobal.StrToDec(r["PerStanAmount"].ToString());
                    strStanMemo = r["StanMemo"].ToString();

                    strMeterSign = r["MeterSign"].ToString();
                    lngHandID = AppGlobal.StrToLong(r["HandID"].ToString());
                    strFeesMemo = r["FeesMemo"].ToString();


                    strFeesName = r["CostName"].ToString();

                    strFeesDueDate = r["FeesDueDate"].ToString();

                    strFeesStateDate = AppGlobal.StrDateToDate(r["FeesStateDate"].ToString());
                    strFeesEndDate = AppGlobal.StrDateToDate(r["FeesEndDate"].ToString());
                    strRoomSign = r["RoomSign"].ToString();

                    if (strFeesDueDate != "")
                    {
                        strMonths = AppGlobal.StrToDate(strFeesDueDate).ToString("yyyy年MM月");
                    }

                    Due = AppGlobal.StrToDec(r["DueAmount"].ToString());
                    charge = AppGlobal.StrToDec(r["ChargeAmount"].ToString());
                    lateFee = AppGlobal.StrToDec(r["LateFeeAmount"].ToString());
                    // The totals cover every line whether or not it is merged, so the receipt
                    // total does not depend on strIsComb.
                    decChargeAmount = decChargeAmount + charge;
                    decLateFeeAmount = decLateFeeAmount + lateFee;
                    // rowlateFee is the line's full amount, charge plus late fee. For example, a
                    // charge of 100.00 with a late fee of 5.00 gives 105.00, which is what the
                    // entry's "je" shows.
                    rowlateFee = charge + lateFee;

                    // Meter readings, dosage and price are looked up by key in the line's StanMemo
                    // text.
                    rowstandegree = AppGlobal.GetStanMemoValue(r["StanMemo"].ToString(), "StartDegree");
                    rowenddegree = AppGlobal.GetStanMemoValue(r["StanMemo"].ToString(), "EndDegree");
                    rowdosage = AppGlobal.GetStanMemoValue(r["StanMemo"].ToString(), "Dosage");
                    string rowprice = AppGlobal.GetStanMemoValue(r["StanMemo"].ToString(), "Price");

                    // In merge mode an entry is emitted only when a run ends. startDate, endDate,
                    // colLateFee, colMonCharge and the comb... values carry the open run from one
                    // line to the next and are cleared after each entry.
                    if (strIsComb == "1")
                    {
                        // models is the index of the line after this one. The last line wraps to
                        // index 0 so a row can be read, but the last line always closes its run.
                        // With 4 lines, line 3 reads line 0.
                        int models = t + 1;

                        if (models >= leng)
                        {
                            models = 0;
                        }

                        // A receipt with one line prints it directly, with its charge plus late
                        // fee.
                        if (leng == 1)
                        {

                            // A lone line is printed with its own readings or period; the run
                            // variables are left untouched.
                            DataRow BRow = dtDetail.NewRow();

                            Zhek = strFeesName;

                            // Lines with a MeterSign show start reading, end reading, dosage and
                            // price; other lines show their fee period as two dates.
                            if (strMeterSign != "")
                            {
                                Zhek = Zhek + "起数:" + rowstandegree;
                                Zhek = Zhek + ";止数:" + rowenddegree;
                                Zhek = Zhek + ";用量:" + rowdosage;
                                Zhek = Zhek + ";单价:" + rowprice;
                            }
                            else
                            {
                                // ToShortDateString formats with the server's current culture.
                                Zhek = Zhek + AppGlobal.StrToDate(strFeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFeesEndDate).ToShortDateString();
                            }
                            // The late fee is appended only when its text is not "0".
                            if (lateFee.ToString() != "0")
                            {
                                Zhek = Zhek + "滞纳金:" + lateFee.ToString();
                            }

                            BRow["zy"] = Zhek;
                            BRow["je"] = rowlateFee.ToString();

                            dtDetail.Rows.Add(BRow);
                            dtDetail.AcceptChanges();
                        }
                        else
                        {
                            // Reads the neighbour line whose values decide whether the current
                            // line joins a run.
                            DataRow drInCharge = tb.Rows[models];

                            colCostID = AppGlobal.StrToLong(drInCharge["CostID"].ToString());
                            colCustID = AppGlobal.StrToLong(drInCharge["CustID"].ToString());
                            colRoomID = AppGlobal.StrToLong(drInCharge["RoomID"].ToString());
                            colHandID = AppGlobal.StrToLong(drInCharge["HandID"].ToString());
                            colIncidentID = AppGlobal.StrToLong(drInCharge["IncidentID"].ToString());
                            colLeaseContID = AppGlobal.StrToLong(drInCharge["LeaseContID"].ToString());
                            colContID = AppGlobal.StrToLong(drInCharge["ContID"].ToString());
                            colPerStanAmount = AppGlobal.StrToDec(drInCharge["PerStanAmount"].ToString());
                            colMeterSign = drInCharge["MeterSign"].ToString();

                            colFeesStateDate = AppGlobal.StrDateToDate(drInCharge["FeesStateDate"].ToString());
                            colFeesEndDate = AppGlobal.StrDateToDate(drInCharge["FeesEndDate"].ToString());

                            colstandegree = AppGlobal.GetStanMemoValue(drInCharge["StanMemo"].ToString(), "StartDegree");
                            colenddegree = AppGlobal.GetStanMemoValue(drInCharge["StanMemo"].ToString(), "EndDegree");
                            coldosage = AppGlobal.GetStanMemoValue(drInCharge["StanMemo"].ToString(), "Dosage");

                            string colprice = AppGlobal.GetStanMemoValue(drInCharge["StanMemo"].ToString(), "Price");

                            // A line can continue a run only if models is not 0, so the last line
                            // never continues one. The next line must also match on cost,
                            // customer, room, hand ID, meter sign, incident, lease contract,
                            // contract and per-standard amount.
                            if (models != 0 && colCostID == lngCostID && colCustID == lngCustID && colRoomID == lngRoomID && colHandID == lngHandID && colMeterSign == strMeterSign
                                && lngIncidentID == colIncidentID && lngLeaseContID == colLeaseContID && lngContID == colContID && decPerStanAmount == colPerStanAmount)
                            {
                                // The periods touch when the next line starts on the day after
                                // this one ends, or on the day it ends. For example, a line ending
                                // on the last day of a month followed by one starting on the first
                                // of the next month is gathered, not printed.
                                if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(colFeesStateDate) || (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(colFeesStateDate)))
                                {
                                    // The run keeps the start date of its first line and takes the
                                    // end date of each line added.
                                    if (startDate == "")
                                    {
                                        startDate = strFeesStateDate;
                                    }
                                    endDate = strFeesEndDate;

                                    // Touching lines add their late fee and full amount to the run
                                    // and print nothing yet.
                                    colLateFee = colLateFee + lateFee;

                                    if (combstandegree == "")
                                    {
                                        combstandegree = rowstandegree;
                                    }
                                    combenddegree = rowenddegree;
                                    // Dosages are added as decimals; for example, a running "12"
                                    // plus a line's "8" gives "20".
                                    combdosage = (AppGlobal.StrToDec(combdosage) + AppGlobal.StrToDec(rowdosage)).ToString();

                                    // If this line and the next start on the same date, the
                                    // running amount restarts at this line's total instead of
                                    // adding to it.
                                    if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(colFeesStateDate))
                                    {
                                        colMonCharge = 0;
                                    }
                                    colMonCharge = colMonCharge + rowlateFee;
                                }
                                else
                                {
                                    // Same fee keys but the periods do not touch: this line is
                                    // added to the run, and the run is printed and closed here.
                                    if (startDate == "")
                                    {
                                        startDate = strFeesStateDate;
                                    }

                                    endDate = strFeesEndDate;

                                    if (combstandegree == "")
                                    {
                                        combstandegree = rowstandegree;
                                    }
                                    combenddegree = rowenddegree;
                                    combdosage = (AppGlobal.StrToDec(combdosage) + AppGlobal.StrToDec(rowdosage)).ToString();

                                    // Both branches leave colLateFee as the run's late fees plus
                                    // this line's.
                                    if (colLateFee != 0)
                                    {
                                        colLateFee = colLateFee + lateFee;
                                    }
                                    else
                                    {
                                        colLateFee = lateFee;
                                    }
                                    // Applies the same restart rule when both lines start on the
                                    // same date.
                                    if (colMonCharge != 0)
                                    {
                                        if (AppGlobal.StrToDate(strFeesStateDate) == AppGlobal.StrToDate(colFeesStateDate))
                                        {
                                            colMonCharge = 0;
                                        }
                                        colMonCharge = colMonCharge + rowlateFee;
                                    }
                                    else
                                    {
                                        colMonCharge = rowlateFee;
                                    }

                                    // The merged entry shows the first start date and the last end
                                    // date, or the first start reading, last end reading and
                                    // summed dosage. The price comes from the current line's
                                    // StanMemo.
                                    DataRow BRow = dtDetail.NewRow();
                                    Zhek = strFeesName;

                                    if (strMeterSign != "")
                                    {
                                        Zhek = Zhek + "起数:" + combstandegree;
                                        Zhek = Zhek + ";止数:" + combenddegree;
                                        Zhek = Zhek + ";用量:" + combdosage;
                                        Zhek = Zhek + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                    }
                                    else
                                    {
                                        Zhek = Zhek + AppGlobal.StrToDate(startDate).ToShortDateString() + "-" + AppGlobal.StrToDate(endDate).ToShortDateString();
                                    }
                                    if (colLateFee.ToString() != "0")
                                    {
                                        Zhek = Zhek + "滞纳金:" + colLateFee.ToString();
                                    }

                                    BRow["zy"] = Zhek;
                                    BRow["je"] = colMonCharge.ToString();

                                    dtDetail.Rows.Add(BRow);
                                    dtDetail.AcceptChanges();

                                    // Clearing the run state here lets the next line start a fresh
                                    // run.
                                    startDate = "";
                                    endDate = "";

                                    combstandegree = "";
                                    combenddegree = "";
                                    combdosage = "";

                                    colLateFee = 0;
                                    colMonCharge = 0;
                                }
                            }
                            else
                            {
                                // The next line differs, or this is the last line, so this line
                                // ends the run and it is printed with everything gathered so far.
                                // For example, take lines A and B of one fee whose periods touch,
                                // then C of another cost. A is only gathered; B emits one entry
                                // covering A and B with their summed amounts; C, whose next index
                                // wraps to 0, is printed alone.
                                if (startDate == "")
                                {
                                    startDate = strFeesStateDate;
                                }
                                endDate = strFeesEndDate;
                                colLateFee = colLateFee + lateFee;
                                colMonCharge = colMonCharge + rowlateFee;

                                if (combstandegree == "")
                                {
                                    combstandegree = rowstandegree;
                                }
                                combenddegree = rowenddegree;
                                combdosage = (AppGlobal.StrToDec(combdosage) + AppGlobal.StrToDec(rowdosage)).ToString();

                                // Builds the entry with the same layout as the closed-run entry
                                // above.
                                DataRow BRow = dtDetail.NewRow();
                                Zhek = strFeesName;

                                if (strMeterSign != "")
                                {
                                    Zhek = Zhek + "起数:" + combstandegree;
                                    Zhek = Zhek + ";止数:" + combenddegree;
                                    Zhek = Zhek + ";用量:" + combdosage;
                                    Zhek = Zhek + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    Zhek = Zhek + AppGlobal.StrToDate(startDate).ToShortDateString() + "-" + AppGlobal.StrToDate(endDate).ToShortDateString();
                                }
                                if (colLateFee.ToString() != "0")
                                {
                                    Zhek = Zhek + "滞纳金:" + colLateFee.ToString();
                                }

                                BRow["zy"] = Zhek;
                                BRow["je"] = colMonCharge.ToString();

                                dtDetail.Rows.Add(BRow);
                                dtDetail.AcceptChanges();

                                startDate = "";
                                endDate = "";

                                combstandegree = "";
                                combenddegree = "";
                                combdosage = "";

                                colLateFee = 0;
                                colMonCharge = 0;
                            }
                        }
                    }
                    else
                    {
                        #region //不合并的情况

                        // Without merging, each line becomes its own entry showing only its own
                        // period or readings.
                        if (startDate == "")
                        {
                            startDate = strFeesStateDate;
                        }

                        endDate = strFeesEndDate;
                        // colLateFee and colMonCharge are overwritten, not added to, so each entry
                        // shows only this line's late fee and full amount.
                        colLateFee = lateFee;
                        colMonCharge = rowlateFee;

                        DataRow BRow = dtDetail.NewRow();


                        Zhek = strFeesName;

                        // Same layout as in merge mode, but the readings always come from this
                        // line alone.
                        if (strMeterSign != "")
                        {
                            Zhek = Zhek + "起数:" + AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");
                            Zhek = Zhek + ";止数:" + AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");
                            Zhek = Zhek + ";用量:" + AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");
                            Zhek = Zhek + ";单价:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                        }
                        else
                        {
                            Zhek = Zhek + AppGlobal.StrToDate(strFeesStateDate).ToShortDateString() + "-" + AppGlobal.StrToDate(strFeesEndDate).ToShortDateString();
                        }

                        if (colLateFee.ToString() != "0")
                        {
                            Zhek = Zhek + "滞纳金:" + colLateFee.ToString();
                        }


                        BRow["zy"] = Zhek;
                        BRow["je"] = colMonCharge.ToString();


                        dtDetail.Rows.Add(BRow);
                        dtDetail.AcceptChanges();

                        #endregion
                    }
                    // Advances t to the index of the next line, which the merge step reads through
                    // models.
                    t = t + 1;
                }

                tb.Dispose();
                #endregion



                // cp is the page count at three entries per page, rounded up: 7 entries give 7 / 3
                // + 1 = 3 pages, and 6 give exactly 2. With no entries cp is 0, so no page is
                // inserted.
                int cp = 0;

                if (dtDetail.Rows.Count % 3 == 0)
                {
                    cp = dtDetail.Rows.Count / 3;
                }
                else
                {
                    cp = dtDetail.Rows.Count / 3 + 1;
                }

                // Each page becomes one report row with its own XML and command data.
                for (int j = 0; j < cp; j++)
                {
                    StringBuilder BuilderRowData = new StringBuilder("");
                    StringBuilder BuilderCommandData = new StringBuilder("");

                    // endrow clips the last page; with 7 entries, page j = 2 covers index 6 only,
                    // because 9 is cut to 7.
                    int endrow = (j + 1) * 3;
                    if (endrow > dtDetail.Rows.Count)
                    {
                        endrow = dtDetail.Rows.Count;
                    }

                    BuilderRowData.Append("<ROW>");
                    // Year, month and day come from the header's BillsDate.
                    BuilderRowData.Append("<year>" + AppGlobal.StrToDate(strBillsDate).Year + "</year>");
                    BuilderRowData.Append("<month>" + AppGlobal.StrToDate(strBillsDate).Month + "</month>");
                    BuilderRowData.Append("<day>" + AppGlobal.StrToDate(strBillsDate).Day + "</day>");
                    // The customer name and room sign are XML-escaped before they are added.
                    BuilderRowData.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName + "(" + strRoomSign + ")") + "</yqr>");
                    // With more than one page, the bill sign is followed by the page number and
                    // count, for example "(2/3)" on the second of three pages.
                    if (cp == 1)
                    {
                        BuilderRowData.Append("<pjh>" + strBillsSign + "</pjh>");
                    }
                    else
                    {
                        BuilderRowData.Append("<pjh>" + strBillsSign + "(" + (j + 1) + "/" + cp + ")" + "</pjh>");
                    }
                    int g = 0;
                    // g numbers the entries on this page from 1 and names their tags, zy1 to zy3.
                    for (int i = (j) * 3; i < (endrow); i++)
                    {
                        g = g + 1;
                        Colname = "zy" + g.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + System.Security.SecurityElement.Escape(dtDetail.Rows[i]["zy"].ToString()) + "</" + Colname + ">");

                        // The amount's digits are placed right to left after the point is removed.
                        // For example, "123.45" becomes "12345", so for the first entry f1 gets 5,
                        // j1 gets 4, y1 gets 3, s1 gets 2 and b1 gets 1, and no higher digit tags
                        // are written for it.
                        char[] temp = dtDetail.Rows[i]["je"].ToString().Replace(".", "").ToCharArray();

                        for (int k = temp.Length - 1; k >= 0; k--)
                        {
                            Colname = arrCash[temp.Length - 1 - k] + g.ToString();
                            BuilderRowData.Append("<" + Colname + ">" + temp[k].ToString() + "</" + Colname + ">");
                        }
                    }

                    // When a page has fewer than three entries, each unused slot gets an empty
                    // description tag and all ten empty digit tags.
                    for (int i = g + 1; i <= 3; i++)
                    {
                        Colname = "zy" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "bw" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");
                        Colname = "sw" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "w" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "q" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");
                        Colname = "b" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "s" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "y" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "j" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");

                        Colname = "f" + i.ToString();
                        BuilderRowData.Append("<" + Colname + ">" + "</" + Colname + ">");
                    }

                    // The total is the same on every page: all charges plus all late fees plus the
                    // header's PerSurplus. For example, 200.00 + 5.00 + 10.00 gives 215.00.
                    sumAmount = decChargeAmount + decLateFeeAmount + decPerSurplus;

                    // A non-empty result from LoadChargeMode for this receipt replaces the
                    // header's ChargeMode. It is looked up again for each page.
                    string CashTemp = LoadChargeMode(Rece_ID, LoginSQLConnStr);
                    if (CashTemp != "")
                    {
                        strChargeMode = CashTemp;
                    }

                    // WRTemp holds the total's digits without the point and fills the xx... tags
                    // right to left, like the entry amounts. For example, 215.00 gives "21500", so
                    // xxf gets 0, xxj 0, xxy 5, xxs 1 and xxb 2.
                    string WRTemp = sumAmount.ToString().Replace(".", "");

                    // The total's GetNumCHN text is split into single characters for the dx...
                    // tags, last character first.
                    string dx = AppGlobal.GetNumCHN(sumAmount.ToString());
                    char[] charsx = WRTemp.ToCharArray();
                    char[] charsdx = dx.ToCharArray();
                    // Totals go on the only page, or on the last of several pages; earlier pages
                    // get every total tag empty.
                    if (cp == 1)
                    {
                        for (int k = charsdx.Length - 1; k >= 0; k--)
                        {
                            BuilderRowData.Append("<" + arrCashMoneyMoney[charsdx.Length - 1 - k] + ">" + charsdx[k].ToString() + "</" + arrCashMoneyMoney[charsdx.Length - 1 - k] + ">");
                        }


                        for (int k = charsx.Length - 1; k >= 0; k--)
                        {
                            BuilderRowData.Append("<" + arrCashMoney[charsx.Length - 1 - k] + ">" + charsx[k].ToString() + "</" + arrCashMoney[charsx.Length - 1 - k] + ">");
                        }
                    }
                    else
                    {
                        if (j + 1 == cp)
                        {
                            for (int k = charsdx.Length - 1; k >= 0; k--)
                            {
                                BuilderRowData.Append("<" + arrCashMoneyMoney[charsdx.Length - 1 - k] + ">" + charsdx[k].ToString() + "</" + arrCashMoneyMoney[charsdx.Length - 1 - k] + ">");
                            }


                            for (int k = charsx.Length - 1; k >= 0; k--)
                            {
                                BuilderRowData.Append("<" + arrCashMoney[charsx.Length - 1 - k] + ">" + charsx[k].ToString() + "</" + arrCashMoney[charsx.Length - 1 - k] + ">");
                            }
                        }
                        else
                        {
                            // Empty total tags give non-final pages the same set of total tags.
                            BuilderRowData.Append("<dxf></dxf>");
                            BuilderRowData.Append("<dxj></dxj>");
                            BuilderRowData.Append("<dxy></dxy>");
                            BuilderRowData.Append("<dxs></dxs>");
                            BuilderRowData.Append("<dxb></dxb>");
                            BuilderRowData.Append("<dxq></dxq>");
                            BuilderRowData.Append("<dxw></dxw>");
                            BuilderRowData.Append("<dxsw></dxsw>");
                            BuilderRowData.Append("<dxbw></dxbw>");

                            BuilderRowData.Append("<xxf></xxf>");
                            BuilderRowData.Append("<xxj></xxj>");
                            BuilderRowData.Append("<xxy></xxy>");
                            BuilderRowData.Append("<xxs></xxs>");
                            BuilderRowData.Append("<xxb></xxb>");
                            BuilderRowData.Append("<xxq></xxq>");
                            BuilderRowData.Append("<xxw></xxw>");
                            BuilderRowData.Append("<xxsw></xxsw>");
                            BuilderRowData.Append("<xxbw></xxbw>");
                        }
                    }

                    // The memo shows the charge mode and the total, adds "(作废)" when the header's
                    // IsDelete is 1, and ends with the receipt's ReceMemo. It is escaped before it
                    // goes into the bz tag.
                    string strPrintMemo = "收款方式:" + strChargeMode;
                    strPrintMemo = strPrintMemo + ";金额:" + sumAmount.ToString();


                    if (IsDelete == 1)
                    {
                        strPrintMemo = strPrintMemo + "(作废)";

                    }
                    strPrintMemo = strPrintMemo + strReceMemo;

                    BuilderRowData.Append("<bz>" + System.Security.SecurityElement.Escape(strPrintMemo) + "</bz>");



                    // skr carries the header's UserName, not the login user.
                    BuilderRowData.Append("<skr>" + strUserName + "</skr>");

                    BuilderRowData.Append("</ROW>");


                    // The same AddNotPrintCell list is added to every page. Each command gives a
                    // row as an offset plus 12 times $RowNum$, followed by a column; the $RowNum$
                    // text is stored as it is, not replaced here.
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 2+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),9</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),12</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),15</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),23</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 3+(12* $RowNum$)),24</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 4+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 4+(12* $RowNum$)),24</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),24</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),25</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),26</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),27</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),28</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),29</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),30</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),31</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 5+(12* $RowNum$)),32</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 6+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 8+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),6</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),8</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),10</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),12</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),14</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),16</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),18</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),20</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 9+(12* $RowNum$)),22</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 10+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 10+(12* $RowNum$)),5</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),2</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),15</COMMAND>");
                    BuilderCommandData.Append("<COMMAND>AddNotPrintCell ( 11+(12* $RowNum$)),22</COMMAND>");



                    // Each page is inserted as its own report row. RepID is 0 and PrintTimes is 1
                    // on every insert, customer and room come from the header's IDs, and CommID
                    // and UserCode are the same ones passed to DeleteMain.
                    DBComTables.Charges.TbReportReceipt model = new DBComTables.Charges.TbReportReceipt();
                    model.CommID = commid;
                    model.RepID = 0;
                    model.PrintDate = strBillsDate;
                    model.CustID = AppGlobal.StrToLong(strCustID);
                    model.RoomID = AppGlobal.StrToLong(strRoomID);
                    model.PrintTimes = 1;
                    model.UserCode = LoginUserCode;
                    model.BillsSign = strBillsSign;
                    // Rowdata holds the page's single ROW element, and CommandData its COMMAND
                    // list.
                    model.Rowdata = BuilderRowData.ToString();
                    model.CommandData = BuilderCommandData.ToString();
                    (new BusinessRule.TWBusinRule(LoginSQLConnStr)).Report_Receipt_Base_Insert(ref model);
                }

            }
        }
        #endregion
    }
}
