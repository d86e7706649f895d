/*
 * Builds the print data for a merged fee receipt and stores it as report-receipt records.
 * CreFeesConSignPrintReceiptALL first reads the receipt header. It then walks the receipt's detail
 * lines in order, producing one summary line per detail and adding up fee and late-fee totals. For
 * each summary line it builds an XML ROW fragment and a fixed set of layout COMMAND entries, and
 * inserts the pair as one report-receipt record. The amount tags appear on the only ROW, or only
 * on the last ROW when there are several. All reads and writes go through TWBusinRule on the
 * caller's connection string.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using BusinessRule;
using DBComTables.HSPR;
using Dapper;
using Newtonsoft.Json;
using System.Web;
using DBComTables;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        #region 费用中心→合并收费票据_打印
        /// <summary>
        /// Builds and stores the print rows for merged receipt ReceID in the database behind
        /// LoginSQLConnStr. LoginCommID limits the detail query and is stored on each record;
        /// LoginUserCode becomes each record's user code. Nothing is returned: the result is the
        /// set of inserted report-receipt records, and there are none when the receipt has no
        /// detail lines.
        /// </summary>
        public void CreFeesConSignPrintReceiptALL(Int64 ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName,
            string CorpName, string UserName)
        {
            string ZyTag = "";
            string RecMemo = "";
            string BillsSign = "";
            string CustID = "";
            string RoomID = "";
            string ChargeMode = "";
            string UserCode = "";
            string RecUserName = "";
            string BillsDateS = "";
            string PrintTimes = "";
            string CustName = "";
            string RoomSign = "";
            // FeeAmount and DefaultAmount add up the charge and late-fee amounts of every detail
            // row; they are read only after the detail loop, when the received total is computed.
            decimal FeeAmount = 0;
            decimal DefaultAmount = 0;
            decimal PerSurplus = 0;
            decimal SurplusAmount = 0;
            decimal PrecAmount = 0;
            decimal OffAmount = 0;
            decimal AlreayPayAmount = 0;
            decimal myPerSurplus = 0;
            decimal Payable = 0;
            decimal NewPayAmount = 0;
            string BillsDate = "";
            Int64 myReceID = ReceID; //2017年2月22日
            // The community ID is parsed once here and used both in the detail filter and as
            // CommID on every inserted record.
            int myCommID = AppGlobal.StrToInt(LoginCommID); //2017年2月22日
            Int64 UseRepID = 0;
            int IsDelete = 0;
            string myCheck = "1";
            string CostName = "";
            string DueDate = "";
            string StateDate = "";
            string EndDate = "";
            string PayDate = "";
            Int64 CostID = 0;
            Int64 CustID2 = 0;
            Int64 RoomID2 = 0;
            Int64 myHandID = 0;
            Int64 CostID1 = 0;
            Int64 CustID1 = 0;
            Int64 RoomID1 = 0;
            decimal ChargeAmount = 0; //应收费用
            decimal LateFeeAmount = 0; //应收违约金
            decimal CurrPayable = 0;
            string DueDateY = "";
            string StanMemo = "";
            string MeterSign = "";
            string FeesMemo = "";
            string myNextStateDate = "";
            string myNextEndDate = "";
            string myEndDate = "";
            // myCostID, myCustID, myRoomID and myEndDate remember the previous detail row, so the
            // last row, which has no next row to look at, can be compared with the row before it.
            Int64 myCostID = 0;
            Int64 myCustID = 0;
            Int64 myRoomID = 0;
            string PayEndDate = "";
            // DefaultAmountT and CurrPayableT hold the running amounts of the summary line being
            // built; they are cleared after each line is written to tabledetailed.
            decimal DefaultAmountT = 0;
            decimal CurrPayableT = 0;
            int n = 0;
            bool flag = true;
            // maxCols is the number of summary lines per ROW, used as the divisor for e_Row and
            // the limit for tag padding; with 1, every summary line gets its own ROW.
            int maxCols = 1;
            TbHSPRFeesConSign tbHSPRFeesConSign = new TbHSPRFeesConSign();
            tbHSPRFeesConSign.ReceID = myReceID;
            // The header filter takes the table object by ref with only ReceID set and returns the
            // matching merged-receipt header rows.
            DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref tbHSPRFeesConSign);
            // Only the first header row is read. If none is found, every header field keeps its
            // empty or zero default and the method still goes on to the details.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                RecMemo = dr["ReceMemo"].ToString();
                BillsSign = dr["BillsSign"].ToString();
                CustID = dr["CustID"].ToString();
                RoomID = dr["RoomID"].ToString();
                ChargeMode = dr["ChargeMode"].ToString();
                UserCode = dr["UserCode"].ToString();
                RecUserName = dr["UserName"].ToString();
                // BillsDateS is the date-only form of the bill date; it later supplies the year,
                // month and day tags and the record's PrintDate.
                BillsDateS = AppGlobal.StrDateToDate(dr["BillsDate"].ToString());
                PrintTimes = dr["PrintTimes"].ToString();
                CustName = dr["CustName"].ToString();
                RoomSign = dr["RoomSign"].ToString();

                // Numeric header fields are parsed with the AppGlobal helpers. PerSurplus is added
                // into the received total, PerSurplus and SurplusAmount are printed in the memo,
                // and IsDelete decides the void marker.
                PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
                SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(dr["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
                BillsDate = AppGlobal.StrToDate(dr["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
                PrintTimes = AppGlobal.StrToInt(dr["PrintTimes"].ToString()).ToString();
            }
            // A header without a user code falls back to the logged-in user's code.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }
            // The header table is disposed once its values have been copied into locals.
            dt.Dispose();

            //用来装载明细
            DataTable tabledetailed = new DataTable();
            // tabledetailed receives one row per summary line: zy holds the cost name and je the
            // amount as text.
            tabledetailed.Columns.Add("zy", typeof(string));
            tabledetailed.Columns.Add("je", typeof(string));


            // The SQLEx fragment restricts the detail query to the login community and this
            // receipt.
            string SQLEx = " and CommID = " + myCommID + " and ReceID = " + ReceID.ToString() + "   ";
            TbHSPRFeesConSignDetail tbHSPRFeesConSignDetail = new TbHSPRFeesConSignDetail();
            tbHSPRFeesConSignDetail.SQLEx = SQLEx;
            DataTable dtdetailed = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSignDetail_Base_Filter(ref tbHSPRFeesConSignDetail);
            // MaxRow and r let the loop look ahead at the next detail row; r is the index of the
            // current row dr and goes up by one at the end of each pass.
            int MaxRow = dtdetailed.Rows.Count;
            int r = 0;
            foreach (DataRow dr in dtdetailed.Rows)
            {
                CostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                CustID2 = AppGlobal.StrToLong(dr["CustID"].ToString());
                RoomID2 = AppGlobal.StrToLong(dr["RoomID"].ToString());
                StanMemo = dr["StanMemo"].ToString();  //用于票据的摘要部分从应用非常标准化开始
                MeterSign = dr["MeterSign"].ToString();  // 2017年2月18日
                myHandID = AppGlobal.StrToLong(dr["HandID"].ToString()); //2017年2月22日
                FeesMemo = dr["FeesMemo"].ToString();  //2017年5月16日  费用备注
                CostName = dr["CostName"].ToString();
                DueDate = dr["FeesDueDate"].ToString();  //应收日期
                // Start and end dates are turned into date strings here because the contiguity
                // checks below compare one row's end date plus one day with another row's start
                // date.
                StateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
                EndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
                if (DueDate != "")
                {
                    DueDateY = AppGlobal.StrToDate(DueDate).ToString("yyyy年MM月");
                }
                // Amounts that fail to parse come back through StrToDec rather than being read
                // straight from the row.
                ChargeAmount = AppGlobal.StrToDec(dr["ChargeAmount"].ToString());
                LateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
                // The receipt totals are added before any grouping, so they cover every detail row
                // whatever the merge outcome.
                FeeAmount += ChargeAmount; //2017年2月18日
                DefaultAmount += LateFeeAmount; //2017年2月18日
                // CurrPayable is the line's charge plus its late fee; for example, a charge of 100
                // and a late fee of 5 give 105.
                CurrPayable = ChargeAmount + LateFeeAmount;
                if (myCheck == "1")//2016年5月16日
                {
                    // The guard r < MaxRow - 1 ensures Rows[r + 1] exists. The last row takes the
                    // else branch and compares itself with the remembered previous row.
                    if (r < MaxRow - 1)
                    {
                        DataRow dr1 = dtdetailed.Rows[r + 1];
                        CostID1 = AppGlobal.StrToLong(dr1["CostID"].ToString()); ;
                        CustID1 = AppGlobal.StrToLong(dr1["CustID"].ToString());
                        RoomID1 = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                        myNextStateDate = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                        myNextEndDate = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());
                        // Rows belong to the same run only when cost, customer and room IDs all
                        // match the next row.
                        if (CostID1 == CostID && CustID1 == CustID2 && RoomID1 == RoomID2)
                        {
                            // The periods are contiguous when this row's end date plus one day
                            // equals the next row's start date; for example, a period ending on
                            // Jan 31 followed by one starting on Feb 1.
                            if (AppGlobal.StrToDate(EndDate).AddDays(1) == AppGlobal.StrToDate(myNextStateDate))
                            {
                                // PayDate is set only when empty, so it keeps the earliest start
                                // date of the current run.
                                if (PayDate == "")
                                {
                                    PayDate = StateDate;
                                }
                                PayEndDate = EndDate;
                                DefaultAmountT += LateFeeAmount;
                                CurrPayableT += CurrPayable;
                            }
                            else //不连续
                            {
                                // A same-cost neighbour whose period does not follow on directly
                                // is added the same way. The zero checks only choose between
                                // assigning and adding, and both give the same sum when the
                                // accumulator is zero.
                                if (PayDate == "")
                                {
                                    PayDate = StateDate;
                                }
                                PayEndDate = EndDate;
                                if (DefaultAmountT != 0)
                                {
                                    DefaultAmountT += LateFeeAmount;
                                }
                                else
                                {
                                    DefaultAmountT = LateFeeAmount;
                                }
                                if (CurrPayableT != 0)
                                {
                                    CurrPayableT += CurrPayable;
                                }
                                else
                                {
                                    CurrPayableT = CurrPayable;
                                }
                            }
                        }
                        else
                        {
                            // When the next row is for a different cost, customer or room, this
                            // line's own dates and amounts stand alone.
                            PayDate = StateDate;
                            PayEndDate = EndDate;
                            DefaultAmountT = LateFeeAmount;
                            CurrPayableT = CurrPayable;
                        }
                        // These values are kept so that, when the loop reaches the last row, they
                        // describe the row just before it.
                        myCostID = CostID;
                        myCustID = CustID2;
                        myRoomID = RoomID2;
                        myEndDate = EndDate;
                        // The look-ahead values are cleared so nothing from this peek carries into
                        // the next pass.
                        CostID1 = 0;
                        CustID1 = 0;
                        RoomID1 = 0;
                        myNextStateDate = "";
                        myNextEndDate = "";
                    }
                    else //最后一步
                    {
                        // For the last row, the same ID match is made against the remembered
                        // previous row instead of a next row.
                        if (myCostID == CostID && myCustID == CustID2 && myRoomID == RoomID2)
                        {
                            // Here contiguity is tested backwards: the previous row's end date
                            // plus one day must equal this row's start date.
                            if (AppGlobal.StrToDate(myEndDate).AddDays(1) == AppGlobal.StrToDate(StateDate))
                            {
                                if (PayDate == "")
                                {
                                    PayDate = StateDate;
                                }
                                PayEndDate = EndDate;
                                if (DefaultAmountT != 0)
                                {
                                    DefaultAmountT += LateFeeAmount;
                                }
                                else
                                {
                                    DefaultAmountT = LateFeeAmount;
                                }
                                if (CurrPayableT != 0)
                                {
                                    CurrPayableT += CurrPayable;
                                }
                                else
                                {
                                    CurrPayableT = CurrPayable;
                                }
                            }
                            else //不连续
                            {
                                // A last row that does not follow on from its predecessor takes
                                // only its own dates and amounts.
                                PayDate = StateDate;
                                PayEndDate = EndDate;
                                DefaultAmountT = LateFeeAmount;
                                CurrPayableT = CurrPayable;
                            }
                        }
                        else
                        {
                            // A last row for a different cost, customer or room from the previous
                            // row also stands alone.
                            PayDate = StateDate;
                            PayEndDate = EndDate;
                            DefaultAmountT = LateFeeAmount;
                            CurrPayableT = CurrPayable;
                        }
                    }
                }
                else
                {
                    PayDate = StateDate;
                    PayEndDate = EndDate;
                    DefaultAmountT = LateFeeAmount;
                    CurrPayableT = CurrPayable;
                }
                // flag is true, so each detail row writes one summary line and the accumulators
                // are then cleared. Example: cost 1 for Jan 1–31 at 100+5, then cost 1 for Feb
                // 1–28 at 100+0. The first line gets je 105; the second is contiguous but starts
                // from the cleared zero, so it gets je 100.
                if (flag)
                {
                    DataRow dr2 = tabledetailed.NewRow();
                    dr2["zy"] = CostName;
                    dr2["je"] = CurrPayableT.ToString();
                    tabledetailed.Rows.Add(dr2);
                    tabledetailed.AcceptChanges();
                    n++;
                    // Resetting here makes the next detail row start its summary line from empty
                    // dates and zero amounts.
                    PayDate = "";
                    PayEndDate = "";
                    DefaultAmountT = 0;
                    CurrPayableT = 0;
                }
                r++;
            }
            // The detail table is disposed; from here on only tabledetailed and the totals are
            // used.
            dtdetailed.Dispose();


            #region 获取数据方法，判断空缺列数，最多数值
            // e_Row is the number of ROW fragments to emit. Integer division drops any remainder;
            // with maxCols 1 it equals the number of summary lines, and with no details it is 0,
            // so nothing is inserted.
            int e_Row = tabledetailed.Rows.Count / maxCols;

            // Each pass builds one XML ROW in sb and one set of layout commands in sbrow, then
            // inserts them as a single report-receipt record.
            for (int i = 0; i < e_Row; i++)
            {
                StringBuilder sb = new StringBuilder("");
                StringBuilder sbrow = new StringBuilder("");
                sb.Append("<ROW>");
                sb.Append("<pjh>" + BillsSign + "</pjh>");
                // StrToDate is called once for each of year, month and day on the same BillsDateS
                // string.
                sb.Append("<year>" + AppGlobal.StrToDate(BillsDateS).Year + "</year>");
                sb.Append("<month>" + AppGlobal.StrToDate(BillsDateS).Month + "</month>");
                sb.Append("<day>" + AppGlobal.StrToDate(BillsDateS).Day + "</day>");
                // SecurityElement.Escape replaces XML special characters, so a customer or room
                // name containing & or < cannot break the ROW markup.
                sb.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "(" + System.Security.SecurityElement.Escape(RoomSign) + ")" + "</yqr>");
                int n1 = 0;
                for (int j = i; j < e_Row; j++)
                {
                    n1++;
                    ZyTag = "zy" + n1.ToString();
                    sb.Append("<" + ZyTag + ">" + System.Security.SecurityElement.Escape(tabledetailed.Rows[j]["zy"].ToString()) + "</" + ZyTag + ">");
                }
                // Padding adds empty zy tags up to maxCols only when fewer names were written;
                // with maxCols 1 and at least one name per ROW, the body does not run.
                for (int j = n1 + 1; j <= maxCols; j++)
                {
                    ZyTag = "zy" + j.ToString();
                    sb.Append("<" + ZyTag + ">" + "" + "</" + ZyTag + ">");
                }

                // The offset query is repeated for every ROW with the same receipt filter, limited
                // to rows whose IsDelete is 0.
                string sqldata = " and ReceID = " + ReceID + " and IsDelete = 0 ";
                TbHSPROffsetPreDetail tbHSPROffsetPreDetail = new TbHSPROffsetPreDetail();
                tbHSPROffsetPreDetail.SQLEx = sqldata;
                DataTable dtoffset = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref tbHSPROffsetPreDetail);
                // OffAmount is reset before summing, so repeating the query for each ROW does not
                // add the same offsets twice.
                OffAmount = 0;
                if (dtoffset.Rows.Count > 0)
                {
                    for (int k = 0; k < dtoffset.Rows.Count; k++)
                    {
                        OffAmount += AppGlobal.StrToDec(dtoffset.Rows[k]["OffsetAmount"].ToString());
                    }
                }
                dtoffset.Dispose();

                // The received total is fees plus late fees plus PerSurplus; for example, 200 + 5
                // + 10 = 215.
                AlreayPayAmount = FeeAmount + DefaultAmount + PerSurplus;
                Payable = FeeAmount + DefaultAmount;
                NewPayAmount = PrecAmount - OffAmount;
                myPerSurplus = SurplusAmount - PerSurplus;



                // LoadChargeMode's result replaces the header's charge mode only when it is
                // non-empty; the chosen value is printed in the memo.
                string data = LoadChargeMode(ReceID, LoginSQLConnStr);
                if (data != "")
                {
                    ChargeMode = data;
                }
                #region 	//获取金额数据 

                FeesMemo = "";
                // The received total is passed to GetNumCHN as text, and the characters of the
                // result are placed into separate tags below.
                string strPayable = AppGlobal.GetNumCHN(AlreayPayAmount.ToString()); //已收款总额
                // With a single ROW, that ROW carries the amount tags; dxss and xxss both hold the
                // plain decimal text of the total.
                if (e_Row == 1)
                {
                    sb.Append("<dxss>" + AlreayPayAmount.ToString() + "</dxss>");
                    sb.Append("<xxss>" + AlreayPayAmount.ToString() + "</xxss>");
                    // strPayable is read from the right: its last character goes to f, then j, y,
                    // s, b, q, w, sw and bw, and a shorter string leaves the leftmost tags empty.
                    // For "abcde", f=e, j=d, y=c, s=b, b=a, and q through bw are empty. A string
                    // longer than nine characters matches no branch, so none of the nine tags is
                    // written.
                    if (strPayable.Length == 9)
                    {
                        sb.Append("<f>" + strPayable[8].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[7].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[6].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[5].ToString() + "</s>");
                        sb.Append("<b>" + strPayable[4].ToString() + "</b>");
                        sb.Append("<q>" + strPayable[3].ToString() + "</q>");
                        sb.Append("<w>" + strPayable[2].ToString() + "</w>");
                        sb.Append("<sw>" + strPayable[1].ToString() + "</sw>");
                        sb.Append("<bw>" + strPayable[0].ToString() + "</bw>");
                    }
                    if (strPayable.Length == 8)
                    {
                        sb.Append("<f>" + strPayable[7].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[6].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[5].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[4].ToString() + "</s>");
                        sb.Append("<b>" + strPayable[3].ToString() + "</b>");
                        sb.Append("<q>" + strPayable[2].ToString() + "</q>");
                        sb.Append("<w>" + strPayable[1].ToString() + "</w>");
                        sb.Append("<sw>" + strPayable[0].ToString() + "</sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 7)
                    {
                        sb.Append("<f>" + strPayable[6].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[5].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[4].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[3].ToString() + "</s>");
                        sb.Append("<b>" + strPayable[2].ToString() + "</b>");
                        sb.Append("<q>" + strPayable[1].ToString() + "</q>");
                        sb.Append("<w>" + strPayable[0].ToString() + "</w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 6)
                    {
                        sb.Append("<f>" + strPayable[5].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[4].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[3].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[2].ToString() + "</s>");
                        sb.Append("<b>" + strPayable[1].ToString() + "</b>");
                        sb.Append("<q>" + strPayable[0].ToString() + "</q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 5)
                    {
                        sb.Append("<f>" + strPayable[4].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[3].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[2].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[1].ToString() + "</s>");
                        sb.Append("<b>" + strPayable[0].ToString() + "</b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 4)
                    {
                        sb.Append("<f>" + strPayable[3].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[2].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[1].ToString() + "</y>");
                        sb.Append("<s>" + strPayable[0].ToString() + "</s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 3)
                    {
                        sb.Append("<f>" + strPayable[2].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[1].ToString() + "</j>");
                        sb.Append("<y>" + strPayable[0].ToString() + "</y>");
                        sb.Append("<s></s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 2)
                    {
                        sb.Append("<f>" + strPayable[1].ToString() + "</f>");
                        sb.Append("<j>" + strPayable[0].ToString() + "</j>");
                        sb.Append("<y></y>");
                        sb.Append("<s></s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    if (strPayable.Length == 1)
                    {
                        sb.Append("<f>" + strPayable[0].ToString() + "</f>");
                        sb.Append("<j></j>");
                        sb.Append("<y></y>");
                        sb.Append("<s></s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                    // An empty result still writes all nine tags, each empty, so the tag set stays
                    // complete.
                    if (strPayable.Length == 0)
                    {
                        sb.Append("<f></f>");
                        sb.Append("<j></j>");
                        sb.Append("<y></y>");
                        sb.Append("<s></s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                }
                else
                {
                    // With several ROWs, only the last one (i + 1 == e_Row) carries the total,
                    // using the same right-to-left placement as the single-ROW case.
                    if (i + 1 == e_Row)
                    {
                        sb.Append("<dxss>" + AlreayPayAmount.ToString() + "</dxss>");
                        sb.Append("<xxss>" + AlreayPayAmount.ToString() + "</xxss>");
                        if (strPayable.Length == 9)
                        {
                            sb.Append("<f>" + strPayable[8].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[7].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[6].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[5].ToString() + "</s>");
                            sb.Append("<b>" + strPayable[4].ToString() + "</b>");
                            sb.Append("<q>" + strPayable[3].ToString() + "</q>");
                            sb.Append("<w>" + strPayable[2].ToString() + "</w>");
                            sb.Append("<sw>" + strPayable[1].ToString() + "</sw>");
                            sb.Append("<bw>" + strPayable[0].ToString() + "</bw>");
                        }
                        if (strPayable.Length == 8)
                        {
                            sb.Append("<f>" + strPayable[7].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[6].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[5].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[4].ToString() + "</s>");
                            sb.Append("<b>" + strPayable[3].ToString() + "</b>");
                            sb.Append("<q>" + strPayable[2].ToString() + "</q>");
                            sb.Append("<w>" + strPayable[1].ToString() + "</w>");
                            sb.Append("<sw>" + strPayable[0].ToString() + "</sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 7)
                        {
                            sb.Append("<f>" + strPayable[6].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[5].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[4].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[3].ToString() + "</s>");
                            sb.Append("<b>" + strPayable[2].ToString() + "</b>");
                            sb.Append("<q>" + strPayable[1].ToString() + "</q>");
                            sb.Append("<w>" + strPayable[0].ToString() + "</w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 6)
                        {
                            sb.Append("<f>" + strPayable[5].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[4].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[3].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[2].ToString() + "</s>");
                            sb.Append("<b>" + strPayable[1].ToString() + "</b>");
                            sb.Append("<q>" + strPayable[0].ToString() + "</q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 5)
                        {
                            sb.Append("<f>" + strPayable[4].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[3].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[2].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[1].ToString() + "</s>");
                            sb.Append("<b>" + strPayable[0].ToString() + "</b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 4)
                        {
                            sb.Append("<f>" + strPayable[3].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[2].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[1].ToString() + "</y>");
                            sb.Append("<s>" + strPayable[0].ToString() + "</s>");
                            sb.Append("<b></b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 3)
                        {
                            sb.Append("<f>" + strPayable[2].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[1].ToString() + "</j>");
                            sb.Append("<y>" + strPayable[0].ToString() + "</y>");
                            sb.Append("<s></s>");
                            sb.Append("<b></b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 2)
                        {
                            sb.Append("<f>" + strPayable[1].ToString() + "</f>");
                            sb.Append("<j>" + strPayable[0].ToString() + "</j>");
                            sb.Append("<y></y>");
                            sb.Append("<s></s>");
                            sb.Append("<b></b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 1)
                        {
                            sb.Append("<f>" + strPayable[0].ToString() + "</f>");
                            sb.Append("<j></j>");
                            sb.Append("<y></y>");
                            sb.Append("<s></s>");
                            sb.Append("<b></b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                        if (strPayable.Length == 0)
                        {
                            sb.Append("<f></f>");
                            sb.Append("<j></j>");
                            sb.Append("<y></y>");
                            sb.Append("<s></s>");
                            sb.Append("<b></b>");
                            sb.Append("<q></q>");
                            sb.Append("<w></w>");
                            sb.Append("<sw></sw>");
                            sb.Append("<bw></bw>");
                        }
                    }
                    else
                    {
                        // Every earlier ROW gets the same amount tags with empty content, so all
                        // ROWs share one tag layout.
                        sb.Append("<dxss></dxss>");
                        sb.Append("<xxss></xxss>");
                        sb.Append("<f></f>");
                        sb.Append("<j></j>");
                        sb.Append("<y></y>");
                        sb.Append("<s></s>");
                        sb.Append("<b></b>");
                        sb.Append("<q></q>");
                        sb.Append("<w></w>");
                        sb.Append("<sw></sw>");
                        sb.Append("<bw></bw>");
                    }
                }
                // The memo lists the offset total, PerSurplus, SurplusAmount and the charge mode,
                // separated by semicolons.
                string RepMemo = "本次冲抵金额:" + OffAmount.ToString();
                RepMemo = RepMemo + ";本次结转:" + PerSurplus.ToString();
                RepMemo = RepMemo + ";本次结转余额:" + SurplusAmount.ToString();
                RepMemo = RepMemo + ";收款方式:" + ChargeMode;
                // A receipt whose header IsDelete is 1 has a void marker appended to its memo.
                if (IsDelete == 1)
                {
                    RepMemo += "(作废)";
                }
                #endregion
                sb.Append("<sm>" + RepMemo + "</sm>");
                // Only the header remark is escaped here; the memo and the collector's name are
                // appended as they are.
                sb.Append("<bz>" + System.Security.SecurityElement.Escape(RecMemo) + "</bz>");
                sb.Append("<skr>" + RecUserName + "</skr>");
                sb.Append("</ROW>");

                // The same 22 AddNotPrintCell commands are written for every ROW. Each names a row
                // given as an offset plus ten times $RowNum$, followed by a column number; the
                // $RowNum$ token is left in the text for whatever reads CommandData.
                sbrow.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),6</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 2+(10* $RowNum$)),17</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),6</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),10</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),12</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 4+(10* $RowNum$)),14</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 5+(10* $RowNum$)),2</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),2</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),4</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),6</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),8</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),10</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),12</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),14</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),16</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),18</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 8+(10* $RowNum$)),20</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 9+(10* $RowNum$)),2</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),2</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),7</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),11</COMMAND>");
                sbrow.Append("<COMMAND>AddNotPrintCell ( 10+(10* $RowNum$)),16</COMMAND>");
                #endregion


                // Each ROW becomes its own report-receipt record, carrying the login community,
                // the header's customer, room and bill sign, and the bill date as PrintDate.
                TbReportReceipt tbReportReceipt = new TbReportReceipt();
                tbReportReceipt.CommID = myCommID;
                // RepID 0, PrintTimes 1 and IsEmpty -2 are set the same way on every record this
                // method inserts.
                tbReportReceipt.RepID = 0;
                tbReportReceipt.PrintDate = BillsDateS;
                tbReportReceipt.CustID = AppGlobal.StrToLong(CustID);
                tbReportReceipt.RoomID = AppGlobal.StrToLong(RoomID);
                tbReportReceipt.PrintTimes = 1;
                // The record stores the login user's code, not the user code read from the header.
                tbReportReceipt.UserCode = LoginUserCode;
                tbReportReceipt.BillsSign = BillsSign;
                tbReportReceipt.IsEmpty = -2;
                // Rowdata holds this ROW's XML and CommandData its layout commands; with three
                // summary lines, three records are inserted with different Rowdata and identical
                // CommandData.
                tbReportReceipt.Rowdata = sb.ToString();
                tbReportReceipt.CommandData = sbrow.ToString();
                // The insert receives the table object by ref, one call per ROW inside the loop.
                new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tbReportReceipt);

            }
        }
        #endregion
    }
       
}
