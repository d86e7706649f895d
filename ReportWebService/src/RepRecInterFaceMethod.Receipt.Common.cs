/*
 * Turns a table of fee detail rows into printable receipt lines. CombZCRows walks the rows in
 * order and can fold runs of adjacent matching rows into one line. It passes each finished line to
 * AddNewZCRow, which fills that line's columns, its summary placeholders and its per-digit amount
 * cells in dTableTemp. Grand totals go back to the caller through ref parameters. Per-line sums
 * and merged readings live in locals that are reset after each line is written.
 * InsertReportReceipt stores a print record, and GetPrintHis builds a reprint note from print
 * history; both use the TWBusinRule filters and inserts with the connection string they are given.
 */
using System;
using System.Linq;
using System.Data;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Each row is compared only with the row right after it, so rows that should merge must
        /// already be adjacent. The four Sum parameters are added to and never reset, and every row
        /// adds to them whether or not it merges. Merging is on only when strIsComb is "1"; any
        /// other value writes one line per row.
        /// </summary>
        private void CombZCRows(DataTable dTableDetail, string strIsComb, string LoginCommID, string strMeterSummary, string strOtherSummary, ref System.Data.DataTable dTableTemp, ref decimal SumAmount, ref decimal SumChargeAmount,
                                ref decimal SumLateAmount, ref decimal SumWaivAmount, string LoginSQLConnStr)
        {
            // These fields are parsed from the current row. Most of them also act as the merge key
            // that is checked against the next row.
            long lCostID = 0;                             //费用ID
            long lCustID = 0;                             //客户ID
            long lRoomID = 0;                             //房号ID
            long lHandID = 0;                             //车位合同ID
            long lIncidentID = 0;                         //事件ID
            long lLeaseContID = 0;                        //出租合同ID
            long lContID = 0;                             //购房合同ID
            decimal dPerStanAmount = 0;
            string strMeterSign = "";                    //抄表标记
            string strFeesStateDate = "";                //费用起始日
            string strFeesEndDate = "";                  //费用结束日
            string strStanMemo = "";                     //公式备注
            string strMemo = "";                         //备注
            decimal dStartDegree = 0;
            decimal dEndDegree = 0;
            decimal dDosage = 0;
            decimal dExtraDosage = 0;
            decimal dTotalDosage = 0;
            decimal dPrice = 0;
            decimal dModulus = 0;

            //合并检索变量
            decimal dPerStanAmount1 = 0;
            // The same fields read from the next row, used only for the merge test.
            long lCostID1 = 0;
            long lCustID1 = 0;
            long lRoomID1 = 0;
            long lHandID1 = 0;
            long lIncidentID1 = 0;
            long lLeaseContID1 = 0;
            long lContID1 = 0;
            string strMeterSign1 = "";
            string strFeesStateDate1 = "";
            string strFeesEndDate1 = "";
            string strStanMemo1 = "";
            decimal dStartDegree1 = 0;
            decimal dEndDegree1 = 0;
            decimal dDosage1 = 0;
            decimal dExtraDosage1 = 0;
            decimal dTotalDosage1 = 0;
            decimal dPrice1 = 0;
            decimal dModulus1 = 0;

            // Accumulators for the meter line being built. End degree, price and modulus take the
            // latest row's value, while the three dosages are summed over the merged rows.
            decimal dEndDegreeTemp = 0;
            decimal dDosageTemp = 0;
            decimal dExtraDosageTemp = 0;
            decimal dTotalDosageTemp = 0;
            decimal dPriceTemp = 0;
            decimal dModulusTemp = 0;

            // Shared-meter readings and labels parsed from the current row's memo.
            decimal dShareStartDegree = 0;
            decimal dShareEndDegree = 0;
            decimal dShareDosage = 0;
            decimal dSharePrice = 0;
            string strPoolTypeName = "";
            string strMeterName = "";
            string strLocation = "";

            // Shared-meter readings taken from the next row, used to test that the readings
            // continue.
            decimal dShareStartDegree1 = 0;
            decimal dShareEndDegree1 = 0;
            decimal dShareDosage1 = 0;
            decimal dSharePrice1 = 0;
            string strPoolTypeName1 = "";
            string strMeterName1 = "";
            string strLocation1 = "";

            // Share accumulators. The start degree comes from the first merged row, end degree and
            // price from the latest row, and share dosage is summed.
            decimal dShareStartDegreeTemp = 0;
            decimal dShareEndDegreeTemp = 0;
            decimal dShareDosageTemp = 0;
            decimal dSharePriceTemp = 0;
            string strPoolTypeNameTemp = "";
            string strMeterNameTemp = "";
            string strLocationTemp = "";


            // dPaidAmount is the current row's amount plus its late fee. The "temp" values are the
            // raw row amounts.
            decimal dPaidAmount = 0;
            decimal dLateFeeAmount = 0;
            decimal dPaidAmounttemp = 0;
            decimal dChargeAmounttemp = 0;
            decimal dWaivAmounttemp = 0;
            string strFeesEndStateDate = "";
            string strFeesEndEndDate = "";

            // Running totals for the line being built. All of them are zeroed after each line is
            // written.
            decimal dTPaidAmount = 0;
            decimal dTLateFeeAmount = 0;
            decimal dTWaivAmount = 0;
            decimal dSumDueAmount = 0;
            decimal dSumChargeAmount = 0;

            // -9999 means no start degree has been captured for the current line yet, so the first
            // row of a run supplies the line's start reading.
            decimal dStartDegree2 = -9999;


            // strCalcArea, strCalcAmount and strStanAmount keep their values between rows. They
            // change only when a lookup returns a row, or at the explicit reset when a line is
            // written.
            string strCalcArea = "";
            string strCalcAmount = "";
            string strStanAmount = "";
            strStanMemo = "";
            strStanMemo1 = "";
            dPaidAmounttemp = 0;
            dWaivAmounttemp = 0;
            int iRowCount = dTableDetail.Rows.Count;
            int iRowIndex = 0;
            // CropID is the first four characters of the community ID read as a number; for
            // example "123456" gives 1234. LoginCommID needs at least four characters, otherwise
            // Substring throws.
            int CropID = AppGlobal.StrToInt(LoginCommID.Substring(0, 4));
            bool bFlag = false;
            foreach (DataRow dReader in dTableDetail.Rows)
            {

                //面积
                DBComTables.Charges.TbHSPRFees tbhsprfees = new DBComTables.Charges.TbHSPRFees();
                // Looks up the fee master record for this row's FeesID. Its CalcAmount2 and its
                // StanAmount, formatted to two decimals, are passed to AddNewZCRow as the last two
                // arguments.
                tbhsprfees.SQLEx = " and CommID = " + AppGlobal.StrToLong(LoginCommID) + " and FeesID = " + AppGlobal.StrToLong(dReader["FeesID"].ToString()) + "" ?? "";
                DataTable tbhsprfeesTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref tbhsprfees);
                // If no fee record is found, the values from an earlier row stay in place.
                if (tbhsprfeesTable.Rows.Count > 0)
                {
                   
                   
                        strCalcAmount = tbhsprfeesTable.Rows[0]["CalcAmount2"].ToString();
                        strStanAmount = AppGlobal.StrToDec(tbhsprfeesTable.Rows[0]["StanAmount"].ToString()).ToString("#0.00");
                    
                }
                //当前记录
                lCostID = AppGlobal.StrToLong(dReader["CostID"].ToString());
                lCustID = AppGlobal.StrToLong(dReader["CustID"].ToString());
                lRoomID = AppGlobal.StrToLong(dReader["RoomID"].ToString());
                lHandID = AppGlobal.StrToLong(dReader["HandID"].ToString());
                lIncidentID = AppGlobal.StrToLong(dReader["IncidentID"].ToString());
                lLeaseContID = AppGlobal.StrToLong(dReader["LeaseContID"].ToString());
                lContID = AppGlobal.StrToLong(dReader["ContID"].ToString());
                strMeterSign = dReader["MeterSign"].ToString();
                strFeesStateDate = AppGlobal.StrDateToDate(dReader["FeesStateDate"].ToString());
                strFeesEndDate = AppGlobal.StrDateToDate(dReader["FeesEndDate"].ToString());
                strStanMemo = dReader["StanMemo"].ToString();
                strMemo = dReader["FeesMemo"].ToString();
                string strCostName = dReader["CostName"].ToString();

                string FeesDueDate = dReader["FeesDueDate"].ToString();

                string RoomSign = "";

                // One community takes the room label from RoomName; every other community uses
                // RoomSign.
                if (LoginCommID == "148314")
                {
                    RoomSign = dReader["RoomName"].ToString();
                }
                else
                {
                    RoomSign = dReader["RoomSign"].ToString();
                }


                // PerStanAmount is part of the merge key, so rows whose per-unit standard differs
                // are never combined.
                dPerStanAmount = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "PerStanAmount"));
             
                dPaidAmounttemp = AppGlobal.StrToDec(dReader["DueAmount"].ToString());
                dChargeAmounttemp = AppGlobal.StrToDec(dReader["ChargeAmount"].ToString());
                dLateFeeAmount = AppGlobal.StrToDec(dReader["LateFeeAmount"].ToString());
                dWaivAmounttemp = AppGlobal.StrToDec(dReader["waivAmount"].ToString());
                dDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Dosage"));

                //不为零并且没有抄表标记
                if (dDosage != 0 && strMeterSign == "")
                {
                    // For an unmetered row with a dosage, the memo is replaced by a Num/StanAmount
                    // form. For example, Dosage 12.5 and Price 3 give "|Num:12.5|StanAmount:3",
                    // and AddNewZCRow then shows the dosage as a quantity with that price.
                    strStanMemo = "|Num:" + dDosage.ToString() + "|StanAmount:" + AppGlobal.GetStanMemoValue(strStanMemo, "Price") + "";
                }

                //有抄表标记
                if (strMeterSign != "")
                {
                    // Metered rows read their readings, dosages, price and modulus from the memo.
                    // These values feed both the merge test and the rebuilt memo.
                    dStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                    dEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                    dDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Dosage"));
                    dExtraDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ExtraDosage"));
                    dTotalDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "TotalDosage"));
                    dPrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
                    dModulus = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Modulus"));

                }
               
                    // A shared-meter memo is recognised by its ShareDosage key. Its StartDegree,
                    // EndDegree and Price keys are read as the share's readings and price.
                    if (strStanMemo.IndexOf("ShareDosage") > -1)
                    {
                        dShareStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                        dShareEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                        dShareDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage"));
                        dSharePrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));

                        strPoolTypeName = AppGlobal.GetStanMemoValue(strStanMemo, "PoolTypeName");
                        strMeterName = AppGlobal.GetStanMemoValue(strStanMemo, "MeterName");
                        strLocation = AppGlobal.GetStanMemoValue(strStanMemo, "Location");
                    }


                // For two CropIDs the line amount is ChargeAmount plus late fee; for every other
                // CropID it is DueAmount plus late fee.
                if (CropID == 1862 || CropID == 2115)
                {
                    dPaidAmount = dChargeAmounttemp + dLateFeeAmount;
                }
                else
                {
                    dPaidAmount = dPaidAmounttemp + dLateFeeAmount;
                }


                // Totals are updated before the merge decision, so each row is counted exactly
                // once however it ends up grouped.
                SumAmount += dPaidAmounttemp;
                SumChargeAmount += dChargeAmounttemp;
                dSumDueAmount = dSumDueAmount + dPaidAmounttemp;
                dSumChargeAmount = dSumChargeAmount + dChargeAmounttemp;
                SumLateAmount += dLateFeeAmount;
                SumWaivAmount += dWaivAmounttemp;
                dTWaivAmount = dTWaivAmount + dWaivAmounttemp;
                //判断是否合并

                if (strIsComb == "1")
                {
                    // The last row has no next row, so it always closes its line.
                    if (iRowIndex < iRowCount - 1)
                    {
                        DataRow dr1;
                        // Looks ahead by index. iRowIndex is kept in step with the foreach
                        // position.
                        dr1 = dTableDetail.Rows[iRowIndex + 1];
                        lCostID1 = AppGlobal.StrToLong(dr1["CostID"].ToString());
                        lCustID1 = AppGlobal.StrToLong(dr1["CustID"].ToString());
                        lRoomID1 = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                        lHandID1 = AppGlobal.StrToLong(dr1["HandID"].ToString());
                        lIncidentID1 = AppGlobal.StrToLong(dr1["IncidentID"].ToString());
                        lLeaseContID1 = AppGlobal.StrToLong(dr1["LeaseContID"].ToString());
                        lContID1 = AppGlobal.StrToLong(dr1["ContID"].ToString());
                        strMeterSign1 = dr1["MeterSign"].ToString();
                        strFeesStateDate1 = AppGlobal.StrDateToDate(dr1["FeesStateDate"].ToString());
                        strFeesEndDate1 = AppGlobal.StrDateToDate(dr1["FeesEndDate"].ToString());
                        strStanMemo1 = dr1["StanMemo"].ToString();
                        dPerStanAmount1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "PerStanAmount"));


                        //有抄表标记
                        if (strMeterSign1 != "")
                        {
                            dStartDegree1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "StartDegree"));
                            dEndDegree1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "EndDegree"));
                            dDosage1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "Dosage"));
                            dExtraDosage1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "ExtraDosage"));
                            dTotalDosage1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "TotalDosage"));
                            dPrice1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "Price"));
                            dModulus1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "Modulus"));


                        }

                        if (strStanMemo1.IndexOf("ShareDosage") > -1)
                        {
                            dShareStartDegree1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "StartDegree"));
                            dShareEndDegree1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "EndDegree"));
                            dShareDosage1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "ShareDosage"));
                            dSharePrice1 = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo1, "Price"));

                            strPoolTypeName1 = AppGlobal.GetStanMemoValue(strStanMemo1, "PoolTypeName");
                            strMeterName1 = AppGlobal.GetStanMemoValue(strStanMemo1, "MeterName");
                            strLocation1 = AppGlobal.GetStanMemoValue(strStanMemo1, "Location");
                        }


                        // Rows merge only when the whole key matches: CostID, CustID, RoomID,
                        // HandID, meter sign, IncidentID, LeaseContID, ContID and PerStanAmount.
                        // Any difference closes the current line.
                        if (lCostID1 == lCostID && lCustID1 == lCustID && lRoomID1 == lRoomID && lHandID1 == lHandID &&
                            strMeterSign1 == strMeterSign && lIncidentID == lIncidentID1 && lLeaseContID == lLeaseContID1 && lContID == lContID1 && dPerStanAmount == dPerStanAmount1)
                        {
                            //费用记录每月单价不相同也不能合并

                            if (strMeterSign != "")
                            {

                                // Metered rows also need the same price and modulus. For example,
                                // readings 100→150 (dosage 50) followed by 150→180 (dosage 30) at
                                // one price become a single line from 100 to 180 with dosage 80.
                                if (dPrice == dPrice1 && dModulus == dModulus1)
                                {

                                    // The line's start date is set once, from its first row. The
                                    // end date follows the latest row folded in.
                                    if (strFeesEndStateDate == "")
                                    {
                                        strFeesEndStateDate = strFeesStateDate;
                                    }
                                    strFeesEndEndDate = strFeesEndDate;

                                    dTPaidAmount += dPaidAmount;
                                    dTLateFeeAmount += dLateFeeAmount;

                                    if (dStartDegree2 == -9999)
                                    {
                                        dStartDegree2 = dStartDegree;
                                    }
                                    dEndDegreeTemp = dEndDegree;
                                    dDosageTemp += dDosage;
                                    dExtraDosageTemp += dExtraDosage;
                                    dTotalDosageTemp += dTotalDosage;
                                    dPriceTemp = dPrice;
                                    dModulusTemp = dModulus;
                                    bFlag = false;
                                }
                                else
                                {
                                    bFlag = true;
                                }

                            }
                            else if (strStanMemo.IndexOf("ShareDosage") > -1)
                            {

                                // Shared rows merge only when the readings continue: this row's
                                // share end degree must equal the next row's share start degree,
                                // and the prices must match.
                                if (dShareEndDegree == dShareStartDegree1 && dSharePrice == dSharePrice1)
                                {
                                    if (strFeesEndStateDate == "")
                                    {
                                        strFeesEndStateDate = strFeesStateDate;
                                    }
                                    strFeesEndEndDate = strFeesEndDate;

                                    dTPaidAmount += dPaidAmount;
                                    dTLateFeeAmount += dLateFeeAmount;

                                    // Zero means no share start degree has been captured for this
                                    // line yet.
                                    if (dShareStartDegreeTemp == 0)
                                    {
                                        dShareStartDegreeTemp = dShareStartDegree;
                                    }
                                    dShareEndDegreeTemp = dShareEndDegree;
                                    dShareDosageTemp += dShareDosage;
                                    dSharePriceTemp = dSharePrice;

                                    bFlag = false;
                                }
                                else
                                {
                                    bFlag = true;
                                }
                              
                            }
                            else
                            {
                                // Plain rows merge only when their periods are contiguous, meaning
                                // the next row starts exactly one day after this row ends. For
                                // example, a row ending on a month's last day joins a row starting
                                // on the next month's first day.
                                if (AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate1))
                                {
                                    

                                    if (strFeesEndStateDate == "")
                                    {
                                        strFeesEndStateDate = strFeesStateDate;
                                    }
                                    strFeesEndEndDate = strFeesEndDate;
                                    dTPaidAmount += dPaidAmount;
                                    dTLateFeeAmount += dLateFeeAmount;

                                    // The room's calc area is loaded when plain rows merge and when a plain line is emitted.
                                    // It is later used as the quantity for non-utility fees.
                                    DBComTables.House.TbHSPRRoom dsHSPR_Room_R = new DBComTables.House.TbHSPRRoom();
                                    dsHSPR_Room_R.SQLEx = " and CommID =" + AppGlobal.StrToLong(LoginCommID) + " and RoomID = " + lRoomID + " ";
                                    DataTable dTablergTem = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref dsHSPR_Room_R);
                                    if (dTablergTem.Rows.Count > 0)
                                        strCalcArea = AppGlobal.StrToDec(dTablergTem.Rows[0]["CalcArea"].ToString()).ToString("#0.00");
                                    bFlag = false;
                                }
                                else
                                {
                                    bFlag = true;
                                }
                            }
                        }
                        else
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                else
                {
                    // With merging off, every row closes its own line.
                    bFlag = true;
                }

                //不合并

                if (bFlag)
                {
                    // Closing a line first folds the current row into the accumulators the same
                    // way a merge does. The line is then written and all line state is reset.
                    if (strFeesEndStateDate == "")
                    {
                        strFeesEndStateDate = strFeesStateDate;
                    }
                    strFeesEndEndDate = strFeesEndDate;

                    // Both branches end with this row's amount added to whatever the run has
                    // already gathered.
                    if (dTPaidAmount != 0)
                        dTPaidAmount += dPaidAmount;
                    else
                        dTPaidAmount = dPaidAmount;

                    if (dTLateFeeAmount != 0)
                        dTLateFeeAmount += dLateFeeAmount;
                    else
                        dTLateFeeAmount = dLateFeeAmount;

              

                    // A line made of a single metered row takes its own start degree here.
                    if (dStartDegree2 == -9999)
                    {
                        dStartDegree2 = dStartDegree;
                        
                    }
                    dEndDegreeTemp = dEndDegree;
                    dDosageTemp += dDosage;
                    dExtraDosageTemp += dExtraDosage;
                    dTotalDosageTemp += dTotalDosage;
                    dPriceTemp = dPrice;
                    dModulusTemp = dModulus;

                    // For communities whose ID starts with "1565", the share start degree captured
                    // while merging is kept. All others take the closing row's share start degree.
                    if (LoginCommID.Substring(0, 4) != "1565")
                    {
                        dShareStartDegreeTemp = dShareStartDegree;
                    }

                    dShareEndDegreeTemp = dShareEndDegree;
                    dShareDosageTemp += dShareDosage;
                    dSharePriceTemp = dSharePrice;
                    strPoolTypeNameTemp = strPoolTypeName;
                    strMeterNameTemp = strMeterName;
                    strLocationTemp = strLocation;

                    if (strMeterSign != "")
                    {
                        // Metered lines get a rebuilt memo. It holds the run's first start degree,
                        // last end degree, summed dosages, and the last price and modulus, and
                        // AddNewZCRow reads these keys back.
                        strStanMemo = "StartDegree:" + dStartDegree2.ToString() + "|EndDegree:" + dEndDegreeTemp.ToString() + "|Dosage:" + dDosageTemp.ToString() + "|ExtraDosage:" + dExtraDosageTemp.ToString() + "|TotalDosage:" + dTotalDosageTemp.ToString() + "|Price:" + dPriceTemp.ToString() + "|Modulus:" + dModulusTemp.ToString() + "";
                    }
                    else if (strStanMemo.IndexOf("ShareDosage") > -1)
                    {
                        // Shared lines get a memo with Share-prefixed reading keys, which
                        // AddNewZCRow shows as BeginNum and EndNum.
                        strStanMemo = "ShareStartDegree:" + dShareStartDegreeTemp.ToString() + "|ShareEndDegree:" + dShareEndDegreeTemp.ToString()
                            + "|ShareDosage:" + dShareDosageTemp.ToString() + "|Price:" + dSharePriceTemp.ToString() + "|PoolTypeName:" + strPoolTypeNameTemp
                            + "|MeterName:" + strMeterNameTemp + "|Location:" + strLocationTemp + "";
                    }
                    else
                    {
                    }

                    // Area is cleared and reloaded only for plain lines. Metered and shared lines
                    // therefore pass an empty area, and AddNewZCRow has no area to fall back on
                    // for their quantity.
                    strCalcArea = "";
                    if (strMeterSign == "" && strStanMemo.IndexOf("ShareDosage") < 0)
                    {
                        DBComTables.House.TbHSPRRoom dsHSPR_Room_C = new DBComTables.House.TbHSPRRoom();
                        dsHSPR_Room_C.SQLEx = " and CommID =" + AppGlobal.StrToLong(LoginCommID) + " and RoomID = " + lRoomID + " ";
                        DataTable dTableRoomC = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref dsHSPR_Room_C);
                        if (dTableRoomC.Rows.Count > 0)
                            strCalcArea = AppGlobal.StrToDec(dTableRoomC.Rows[0]["CalcArea"].ToString()).ToString("#0.00");
                    }

                    // Argument order matters here: dSumChargeAmount goes into the iPaidAmount
                    // parameter and the running line total dTPaidAmount goes into iTotalAmount.
                    // So the PaidAmount column gets the summed ChargeAmount, and TotalAmount gets
                    // the summed due-or-charge plus late fee.
                    AddNewZCRow(ref dTableTemp, RoomSign, strCostName, strMeterSign, strStanMemo, strMemo,
                   dTWaivAmount, dSumDueAmount, dSumChargeAmount, strFeesEndStateDate, strFeesEndEndDate, dTPaidAmount, dTLateFeeAmount, LoginCommID,
                   lHandID, strMeterSummary, strOtherSummary, CropID, LoginSQLConnStr, strCalcArea, strCalcAmount, strStanAmount);

                    // Resets every per-line accumulator and the -9999 marker so the next row
                    // starts a new line.
                    strFeesEndStateDate = "";
                    strFeesEndEndDate = "";
                    dTPaidAmount = 0;
                    dTLateFeeAmount = 0;
                    dStartDegree2 = -9999;
                    dEndDegreeTemp = 0;
                    dDosageTemp = 0;
                    dExtraDosageTemp = 0;
                    dTotalDosageTemp = 0;
                    dPriceTemp = 0;
                    dModulusTemp = 0;

                    dShareStartDegreeTemp = 0;
                    dShareEndDegreeTemp = 0;
                    dShareDosageTemp = 0;
                    dSharePriceTemp = 0;

                    bFlag = false;
                    dSumDueAmount = 0;
                    dSumChargeAmount = 0;
                    dTWaivAmount = 0;
                }

                iRowIndex = iRowIndex + 1;
            }
        }

        /// <summary>
        /// Builds and appends one receipt row from a line's memo and totals. The layout depends on
        /// which memo keys are present: a row with no memo, or a plain row without readings, shows
        /// period dates; a Num quantity shows area and unit price; a meter memo shows start and end
        /// readings; a shared memo shows share readings. The chosen summary template then has its
        /// $...$ placeholders filled. dTableTemp must already contain every column written here,
        /// including the ten digit columns.
        /// </summary>
        private void AddNewZCRow(ref System.Data.DataTable dTableTemp, string strRoomSign, string strCostName, string strMeterSign, string strStanMemo, string strMemo,
            decimal iWaivAmount, decimal iDueAmount, decimal iPaidAmount, string strFeesStateDate, string strFeesEndDate, decimal iTotalAmount, decimal iLateFeeAmount,
         string strCommID, long iHandID, string strMeterSummary, string strOtherSummary, int CropID, string LoginSQLConnStr, string CalcArea, string Num, string StanAmount)
        {
            DataRow dRow = dTableTemp.NewRow();
            string strBeginNum = "";
            string strEndNum = "";
            string strAmount = "";
            string strStand = "";
            string strSummary = "";
            string strPeriod = "";
            string strDate = "";
            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
            // If Num converts to zero and the cost name contains none of the water, electricity or
            // gas characters, the room's calc area is used instead. For example, a plain fee with
            // no Num in a room of area 88.50 gets strNum "88.50" and later shows Amount "88.50㎡".
            if (AppGlobal.StrToDec(strNum) == 0 && !strCostName.Contains("水") && !strCostName.Contains("电") && !strCostName.Contains("气"))
            {
                strNum = CalcArea;
            }
            string strModulus = AppGlobal.GetStanMemoValue(strStanMemo, "Modulus");
            // Replacing ".00" trims whole-number values for display, so "150.00" is shown as
            // "150".
            string strDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage").Replace(".00", "");
            string strTotalDosage = AppGlobal.GetStanMemoValue(strStanMemo, "TotalDosage").Replace(".00", "");
            // StanAmount is rounded to two places. That rounded text is used for Stand and for the
            // $StanAmount$ and $FeesStanAmount$ substitutions.
            string strStanAmount = decimal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount")), 2).ToString();
            string strCalcDays = AppGlobal.GetStanMemoValue(strStanMemo, "CalcDays");
            string strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree").Replace(".00", "");
            string strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree").Replace(".00", "");
            string strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
            string strSPaceName = AppGlobal.GetStanMemoValue(strStanMemo, "ParkName");
            string strCarSign = AppGlobal.GetStanMemoValue(strStanMemo, "CarSign");

            // Angle brackets in the memo are swapped for 《 and 》 before the memo is stored or
            // substituted into the summary.
            strMemo = strMemo.Replace("<", "《");
            strMemo = strMemo.Replace(">", "》");

            // Share keys are read from the memo that CombZCRows rebuilt for shared lines.
            string strShareStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "ShareStartDegree").Replace(".00", "");
            string strShareEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "ShareEndDegree").Replace(".00", "");
            string strShareDosage = AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage");
            string strSharePrice = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
            string strPoolTypeName = AppGlobal.GetStanMemoValue(strStanMemo, "PoolTypeName");
            string strMeterName = AppGlobal.GetStanMemoValue(strStanMemo, "MeterName");
            string strLocation = AppGlobal.GetStanMemoValue(strStanMemo, "Location");


            // With no memo at all, the row shows only the period dates and uses the other-fees
            // summary template.
            if (strStanMemo == "")
            {
                strBeginNum = strFeesStateDate;
                strEndNum = strFeesEndDate;
                strAmount = "";
                strStand = "";
                strSummary = strOtherSummary;
            }
            else
            {
                //面积
                if (strNum != "")
                {
                    // Any non-empty Num, including the area fallback, makes this a quantity row.
                    // It shows dates as begin and end, the quantity with a ㎡ suffix, and the
                    // rounded StanAmount as the standard.
                    strBeginNum = strFeesStateDate;
                    strEndNum = strFeesEndDate;
                    strAmount = strNum + "㎡";
                    // For one community strNum is blanked after Amount has been built, so this
                    // affects only the $Num$ placeholder in the summary.
                    if (strCommID == "100022")
                    {
                        strNum = "";
                    }
                    strStand = strStanAmount;
                    // Communities with these ID prefixes get an area label added to the quantity
                    // used for $Num$.
                    if (strCommID.Substring(0, 4) == "1279" || strCommID.Substring(0, 4) == "1270" || strCommID.Substring(0, 4) == "1483" || strCommID.Substring(0, 4) == "1220" || strCommID.Substring(0,4) == "1000")
                    {
                        strNum = "面积:" + strNum + "㎡";
                    }
                    strSummary = strOtherSummary;
                }

                else
                {
                    // A metered row without a StartDegree key leaves BeginNum, EndNum, Amount,
                    // Stand and the summary template empty.
                    if (strMeterSign != "")
                    {
                        if (strStartDegree != "")
                        {
                            strBeginNum = strStartDegree;
                            strEndNum = strEndDegree;

                            // For one ID prefix the period dates are shown instead of the
                            // readings.
                            if (strCommID.Substring(0, 4) == "1200")
                            {
                                strBeginNum = strFeesStateDate;
                                strEndNum = strFeesEndDate;
                            }
                            // Amount uses TotalDosage if present and falls back to Dosage. Stand
                            // uses Price if present and falls back to the rounded StanAmount.
                            strAmount = strTotalDosage;
                            strStand = strPrice;
                            if (strAmount == "" && strDosage != "")
                            {
                                strAmount = strDosage;
                            }
                            if (strStand == "" && strStanAmount != "")
                            {
                                strStand = strStanAmount;
                            }
                            strSummary = strMeterSummary;

                        }
                    }
                    else if (strStanMemo.IndexOf("ShareDosage") > -1)
                    {
                        // Shared lines show the share readings and the share dosage, falling back
                        // to Dosage when the share dosage is empty.
                        strBeginNum = strShareStartDegree;
                        strEndNum = strShareEndDegree;
                        strAmount = strShareDosage;
                        strStand = strSharePrice;
                        if (strAmount == "" && strDosage != "")
                        {
                            strAmount = strDosage;
                        }
                        strSummary = strMeterSummary;
                    }
                    else
                    {
                        // A plain memo that still carries readings is shown like a meter row, with
                        // CalcDays as the last fallback for Amount. Otherwise the row is shown
                        // like a row with no memo.
                        if (strStartDegree != "")
                        {
                            strBeginNum = strStartDegree;
                            strEndNum = strEndDegree;
                            strAmount = strTotalDosage;
                            strStand = strPrice;
                            if (strAmount == "" && strDosage != "")
                            {
                                strAmount = strDosage;
                            }
                            if (strAmount == "" && strCalcDays != "")
                            {
                                strAmount = strCalcDays;
                            }
                            strSummary = strMeterSummary;
                        }
                        else
                        {
                            strBeginNum = strFeesStateDate;
                            strEndNum = strFeesEndDate;
                            strAmount = "";
                            strStand = "";
                            strSummary = strOtherSummary;
                        }

                    }


                }
            }

            // For parking-contract lines, the park name and car sign from the memo are appended
            // straight onto the memo text.
            if (iHandID != 0)
            {
                strMemo = strMemo + AppGlobal.GetStanMemoValue(strStanMemo, "ParkName");
                strMemo = strMemo + AppGlobal.GetStanMemoValue(strStanMemo, "CarSign"); ;
            }

            // Period is the month and day of each end, joined by "--". It is built before the
            // start-date shift below, so it always shows the unshifted start.
            if (strFeesStateDate != "" && strFeesEndDate != "")
            {
                DateTime date1 = AppGlobal.StrToDate(strFeesStateDate);
                DateTime date2 = AppGlobal.StrToDate(strFeesEndDate);
                strPeriod = date1.Month + "月" + date1.Day + "日" + "--" + date2.Month + "月"
                    + date2.Day + "日";


                // For metered lines in a fixed set of communities, the start date moves one day
                // later. The shifted text replaces FeesStateDate in both the row and the summary
                // placeholders.
                if (strMeterSign != ""&& (strCommID == "126101" || strCommID == "140901" || strCommID == "140902"
                    || strCommID == "124001" ||strCommID == "124002"))
                {
                    date1 = date1.AddDays(1);
                    strFeesStateDate = date1.ToShortDateString();
                }


                if (date1.Year * 100 + date1.Month == date2.Year * 100 + date2.Month)
                {
                    strDate = date1.Year + "年" + date1.Month + "月";
                }
                else
                {
                        strDate = date1.Year.ToString().Substring(2, 2) + "." + date1.Month.ToString() + "." + date1.Day.ToString() + "-" + date2.Year.ToString().Substring(2, 2) + "." + date2.Month.ToString() + "." + date2.Day.ToString() + "";
                        if (CropID == 1427)
                        {
                            strDate = date1.Year.ToString() + "年" + date1.Month.ToString() + "月-" + date2.Year.ToString() + "年" + date2.Month.ToString() + "月";
                        }

                    if (strCommID == "124001")
                    {
                        strDate = date1.Year.ToString().Substring(2, 2) + "/" + date1.Month.ToString() + "/" + date1.Day.ToString() + "--" + date2.Year.ToString().Substring(2, 2) + "/" + date2.Month.ToString() + "/" + date2.Day.ToString() + "";

                    }

                    if (strCommID == "121004")
                    {
                        strDate = date1.ToShortDateString() + "--" + date2.ToShortDateString();
                    }

                    if (strCommID == "121003")
                    {
                        strDate = date1.ToShortDateString() + "--" + date2.ToShortDateString();
                    }

                    if (strCommID == "125801")
                    {
                        strDate = date1.Year.ToString() + "/" + date1.Month.ToString() + "--" + date2.Year.ToString() + "/" + date2.Month.ToString();//费用起始月份--费用终止月份  例：2020/6--2020/6                                                                                                                  
                    }
                }
            }

            // Placeholders are filled from the memo keys themselves, not from the BeginNum and
            // EndNum values chosen above.
            strSummary = strSummary.Replace("$StartDegree$", AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree").Replace(".00", ""));
            strSummary = strSummary.Replace("$EndDegree$", AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree").Replace(".00", ""));
            // $Dosage$ uses TotalDosage when present and Dosage otherwise, the same order as
            // Amount.
            if (strTotalDosage != "")
            {
                strSummary = strSummary.Replace("$Dosage$", strTotalDosage);
            }
            else
            {
                strSummary = strSummary.Replace("$Dosage$", strDosage);
            }
            strSummary = strSummary.Replace("$Price$", AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
            strSummary = strSummary.Replace("$Modulus$", AppGlobal.GetStanMemoValue(strStanMemo, "Modulus"));
            strSummary = strSummary.Replace("$LateFeeAmount$", iLateFeeAmount.ToString());
            strSummary = strSummary.Replace("$FeesStateDate$", strFeesStateDate);
            strSummary = strSummary.Replace("$FeesEndDate$", strFeesEndDate);
            strSummary = strSummary.Replace("$StanAmount$", strStanAmount);
            strSummary = strSummary.Replace("$Num$", strNum);
            strSummary = strSummary.Replace("$Memo$", strMemo);
            strSummary = strSummary.Replace("$ParkName$", AppGlobal.GetStanMemoValue(strStanMemo, "ParkName"));
            strSummary = strSummary.Replace("$CarSign$", AppGlobal.GetStanMemoValue(strStanMemo, "CarSign"));
            // $FeesStateEndDate$ becomes "start至end;" only when both dates exist; otherwise it is
            // removed.
            if (strFeesStateDate != "" && strFeesEndDate != "")
            {
                strSummary = strSummary.Replace("$FeesStateEndDate$", strFeesStateDate + "至" + strFeesEndDate + ";");
            }
            else
            {
                strSummary = strSummary.Replace("$FeesStateEndDate$", "");
            }

            // The unit-price fragment is left out when the rounded StanAmount is empty or prints
            // as "0".
            if (strStanAmount != "" && strStanAmount != "0")
            {
                strSummary = strSummary.Replace("$FeesStanAmount$", "单价:" + strStanAmount + ";");
            }
            else
            {
                strSummary = strSummary.Replace("$FeesStanAmount$", "");
            }
            // The late-fee fragment appears only when there is a late fee.
            if (iLateFeeAmount != 0)
            {
                strSummary = strSummary.Replace("$FeesLateFeeAmount$", "滞纳金:" + iLateFeeAmount.ToString() + ";");
            }
            else
            {
                strSummary = strSummary.Replace("$FeesLateFeeAmount$", "");

            }
            // The parking fragment appears when either the park name or the car sign is present.
            // Communities with one ID prefix show only the car sign.
            if (strSPaceName != "" || strCarSign != "")
            {
                if (strCommID.Substring(0, 4) == "1220")
                {
                    strSummary = strSummary.Replace("$ParkNameCarSign$", "车牌号:" + strCarSign + "");
                }
                else
                {
                    strSummary = strSummary.Replace("$ParkNameCarSign$", "车位:" + strSPaceName + "(" + strCarSign + ");");
                }

            }
            else
            {
                strSummary = strSummary.Replace("$ParkNameCarSign$", "");
            }


            // A fixed set of CropIDs always show the caller's room label.
            if (CropID == 1287 || CropID == 1292 || CropID == 1219 || CropID == 1299 || CropID == 1416 ||
                CropID == 1411 || CropID == 1487 || CropID == 2046 || CropID == 2089)
            {
                dRow["RoomSign"] = strRoomSign;
            }
            else
            {
                if (iHandID != 0)
                {


                    // Other CropIDs look up the parking contract for HandID lines, and the first
                    // contract row returned decides the label.
                    string shsprprh = " and HandID = " + iHandID + " ";
                    DBComTables.HSPR.TbHSPRParkingHand dsHSPR_ParkingHand = new DBComTables.HSPR.TbHSPRParkingHand();
                    dsHSPR_ParkingHand.SQLEx = shsprprh;
                    DataTable dTableParkingHand = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ParkingHand_Base_Filter(ref dsHSPR_ParkingHand);

                    if (dTableParkingHand.Rows.Count > 0)
                    {
                        // For contracts in these communities the contract's RoomSign is shown; all
                        // others show the park name.
                        if (dTableParkingHand.Rows[0]["CommID"].ToString() == "130718" ||
                            dTableParkingHand.Rows[0]["CommID"].ToString() == "121906" || dTableParkingHand.Rows[0]["CommID"].ToString() == "100101" || dTableParkingHand.Rows[0]["CommID"].ToString() == "121801")
                        {
                            dRow["RoomSign"] = dTableParkingHand.Rows[0]["RoomSign"].ToString();
                        }
                        else
                        {
                            if (CropID == 1829)
                            {
                                dRow["RoomSign"] = dTableParkingHand.Rows[0]["ParkName"].ToString();
                                // For one CropID the whole summary is replaced by the park name.
                                strSummary = dTableParkingHand.Rows[0]["ParkName"].ToString();
                            }
                            else
                            {
                                dRow["RoomSign"] = dTableParkingHand.Rows[0]["ParkName"].ToString();
                            }
                        }
                    }
                    else
                    {
                        // A HandID with no matching contract row leaves the room label empty.
                        dRow["RoomSign"] = "";
                    }
                }
                else
                {
                    dRow["RoomSign"] = strRoomSign;
                }
            }

            string TstrLateFeeAmount = "";
            // A zero late fee is shown as blank rather than 0.
            if (iLateFeeAmount == 0)
            {
                TstrLateFeeAmount = "";
            }
            else
            {
                TstrLateFeeAmount = iLateFeeAmount.ToString();
            }

            dRow["CostName"] = strCostName;
            dRow["FeesStateDate"] = strFeesStateDate;
            dRow["FeesEndDate"] = strFeesEndDate;
            // TotalAmount is the line's summed amount plus late fee, stored as text.
            dRow["TotalAmount"] = iTotalAmount.ToString();
            dRow["LateFeeAmount"] = TstrLateFeeAmount;

            dRow["Modulus"] = strModulus;
            dRow["BeginNum"] = strBeginNum;
            dRow["EndNum"] = strEndNum;
            dRow["Amount"] = strAmount;
            dRow["Stand"] = strStand;


            // For communities with this ID prefix, the memo is rewritten from the displayed
            // columns.
            if (strCommID.Substring(0, 4) == "1927")
            {
                // If BeginNum contains a dash after its first character, the memo shows area and
                // price. Otherwise any non-empty BeginNum gives start and end readings.
                if (strBeginNum.IndexOf("-") > 0)
                {
                    if (strAmount != "")
                    {
                        strMemo = "面积:" + strAmount + "  单价:" + strStand + "";
                    }
                }
                else
                {
                    if (strBeginNum != "")
                    {
                        // Electricity costs get readings only; other costs also get the unit
                        // price.
                        if(strCostName.Contains("电"))
                        {
                            strMemo = "起:" + strBeginNum + "  止:"+ strEndNum + "";
                        }
                        else
                        {
                            strMemo = "起:" + strBeginNum + "  止:" + strEndNum + "  单价:" + strStand + "";
                        }
                        
                    }

                }


                dRow["Memo"] = strMemo;
            }
            else
            {
                dRow["Memo"] = strMemo;
            }


            if (strCommID.Substring(0, 4) == "1493")
            {
                // Communities with this ID prefix get a fixed summary text in place of the filled
                // template.
                dRow["Summary"] = "代收代缴及押金";
            }
            else
            {
                dRow["Summary"] = strSummary;
            }

            dRow["Period"] = strPeriod;
            dRow["DueAmount"] = iDueAmount;
            dRow["WaivAmount"] = iWaivAmount;
            dRow["PaidAmount"] = iPaidAmount;



            // Ten digit column names, one for each position counted from the rightmost digit.
            string[] strMoney = new string[] { "f", "j", "y", "s", "b", "q", "w", "sw", "bw", "qw" };
            // Removing the decimal point leaves only the digits of the printed total; for example
            // 123.45 becomes 12345.
            char[] charstr = iTotalAmount.ToString().Replace(".", "").ToCharArray();

            // The rightmost digit goes to the first column name, and each step left moves to the
            // next column. 12345 fills f=5, j=4, y=3, s=2, b=1 and leaves the rest unset; the ten
            // names cover up to ten characters.
            for (int i = charstr.Length - 1; i >= 0; i--)
            {
                dRow[strMoney[charstr.Length - 1 - i] ?? ""] = charstr[i].ToString();
            }

            dTableTemp.Rows.Add(dRow);
            // AcceptChanges marks the new row, and any other pending edits in the table, as
            // unchanged.
            dTableTemp.AcceptChanges();
        }

        /// <summary>
        /// 记录已经打印过的账单
        /// </summary>
        private void InsertReportReceipt(int iCommID, string strBillsDate, string strCustID, string strRoomID, string LoginUserCode, string strBillsSign, string tRowData, string tCommandData, string LoginSQLConnStr)
        {
            // Each insert records a first print, with RepID 0 and PrintTimes 1. The customer and
            // room IDs are converted from text.
            DBComTables.Charges.TbReportReceipt tReportReceipt = new DBComTables.Charges.TbReportReceipt();

            tReportReceipt.CommID = iCommID;
            tReportReceipt.RepID = 0;
            tReportReceipt.PrintDate = strBillsDate;
            tReportReceipt.CustID = AppGlobal.StrToLong(strCustID);
            tReportReceipt.RoomID = AppGlobal.StrToLong(strRoomID);
            tReportReceipt.PrintTimes = 1;
            tReportReceipt.UserCode = LoginUserCode;
            tReportReceipt.BillsSign = strBillsSign;
            tReportReceipt.Rowdata = tRowData;
            tReportReceipt.CommandData = tCommandData;
            new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref tReportReceipt);
        }

        /// <summary>
        /// 获取补打记录
        /// </summary>
        private String GetPrintHis(long iReceID, int CommID, string strBillsSign, int PrintTimes, int BillType, string SQLConnStr)
        {
            // Returns an empty string when no history row matches.
            string result = "";
            // Single quotes in the bills sign are doubled so the value stays inside its quoted SQL
            // literal. The other values enter the filter as numbers.
            string strSafeBillsSign = (strBillsSign ?? "").Replace("'", "''");
            // Matches one print event: the receipt, community, bills sign, print count and bill
            // type must all agree.
            string s_sql = " and ReceID = " + iReceID + " and CommID = " + CommID + " and BillsSign = '" + strSafeBillsSign + "' and PrintTimes =" + PrintTimes + " and BillType = " + BillType + "" ?? "";
            DBComTables.Charges.TbHSPRPrintReceiptsHis tbhsprprhistory = new DBComTables.Charges.TbHSPRPrintReceiptsHis();
            tbhsprprhistory.SQLEx = s_sql;
            DataTable receiptHisTable = new BusinessRule.TWBusinRule(SQLConnStr).HSPR_PrintReceiptsHis_Filter(ref tbhsprprhistory);
            if (receiptHisTable.Rows.Count > 0)
            {
                DataRow h_dr = receiptHisTable.Rows[0];
                // Only the first matching row is used. The note starts with an ideographic space
                // (U+3000) so it can be appended directly to other text, followed by the label,
                // user name, another ideographic space and the print date.
                result = "\u3000补打人：" + h_dr["UserName"].ToString() + "\u3000" + h_dr["PrintDate"].ToString() + "";
            }
            // The table is disposed once the note is built; only the returned string is kept.
            receiptHisTable.Dispose();
            return result;
        }

       
    }

}
