/*
 * Turns a table of charge detail rows into report lines in dTableTemp, and can merge neighbouring
 * rows that continue one another into a single line. CombRows and CombRowsCX make the same single
 * pass. Each row is read, added to four running totals owned by the caller, and then compared with
 * the row after it to decide whether it continues into that row or closes the open run. A
 * continuing row feeds run accumulators for period, amounts and meter or shared readings. A
 * closing row adds itself, builds a StanMemo text from the accumulators, hands the result to
 * AddNewRow and clears the accumulators; CombRowsCX adds a separate merge key for 公摊 cost names
 * when CorpName carries its marker.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using BusinessRule;
using Newtonsoft.Json;
namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// Walks the detail rows in their given order and writes report lines into dTableTemp. When
        /// strIsComb is "1", a row is merged with the row right after it only if that next row
        /// continues it, so rows that should merge must already sit next to each other. The four
        /// Sum totals are added onto whatever the caller passed in and are never reset here.
        /// </summary>
        private void CombRows(DataTable dTableDetail, string strIsComb, string LoginCommID, string strMeterSummary, string strOtherSummary,
            ref DataTable dTableTemp, ref decimal SumAmount, ref decimal SumChargeAmount, ref decimal SumLateAmount, ref decimal SumWaivAmount,
            string LoginSQLConnStr)
        {
            // The lSel and strSel locals describe the row being visited. Most are assigned at the
            // top of every pass. The meter and share fields are assigned only when the row carries
            // them, so between rows they can still hold values from an earlier row.
            long lSelCostID = 0;
            long lSelCustID = 0;
            long lSelRoomID = 0;
            long lSelHandID = 0;
            long lSelIncidentID = 0;
            long lSelLeaseContID = 0;
            long lSelContID = 0;
            decimal dSelPerStanAmount = 0;
            string strSelMeterSign = "";
            string strSelFeesStateDate = "";
            string strSelFeesEndDate = "";
            string strSelStanMemo = "";

            // Readings, dosages, price and modulus of the visited metered row. They are held as
            // decimal, so fractional readings such as 12.5 are added without rounding.
            decimal lSelStartDegree = 0;
            decimal lSelEndDegree = 0;
            decimal lSelDosage = 0;
            decimal lSelExtraDosage = 0;
            decimal lSelTotalDosage = 0;
            decimal lSelPrice = 0;
            decimal lSelModulus = 0;

            // Shared-meter values of the visited row. Because they use the same StartDegree,
            // EndDegree and Price keys as the meter fields, a memo that has both meter keys and
            // ShareDosage fills both sets with the same numbers.
            decimal lSelShareStartDegree = 0;
            decimal lSelShareEndDegree = 0;
            decimal lSelShareDosage = 0;
            decimal lSelSharePrice = 0;
            string strSelShareName = "";
            string strSelMeterName = "";
            string strSelMeterLocation = "";

            // Each of these values comes from the cell's ToString text. A DBNull cell therefore
            // reaches AppGlobal.StrToDec or the string fields as an empty string.
            string strSelFeesMemo = "";
            string strSelCostName = "";
            string strSelFeesDueDate = "";
            string strSelRoomSign = "";
            decimal dSelDueAmount = 0;
            decimal dSelChargeAmount = 0;
            decimal dSelLateFeeAmount = 0;
            decimal dSelwaivAmount = 0;
            decimal dSelBuildArea = 0;

            // Takes the first four characters of LoginCommID as the corp id passed to
            // AddNewRow. Substring throws if LoginCommID is shorter than four characters.
            int iCorpID = AppGlobal.StrToInt(LoginCommID.Substring(0, 4));

            // An empty MinFeesStateDate means no row has joined the open run yet. CorpName stays
            // empty in this method and is only passed through to AddNewRow.
            string MinFeesStateDate = string.Empty;
            string CorpName = string.Empty;

            // Every path through the loop body assigns IsPlace before it is read. A true value
            // means the visited row closes its run and a line is written for it.
            bool IsPlace = false;

            // The locals without Sel or Cur describe the next row. They are read only when merging
            // is on and a next row exists, and each one is compared with its lSel counterpart to
            // decide whether the two rows belong to one run.
            long lCostID = 0;
            long lCustID = 0;
            long lRoomID = 0;
            long lHandID = 0;
            long lIncidentID = 0;
            long lLeaseContID = 0;
            long lContID = 0;
            decimal dPerStanAmount = 0;
            string strMeterSign = "";
            string strFeesStateDate = "";
            string strFeesEndDate = "";
            string strStanMemo = "";

            decimal lStartDegree = 0;
            decimal lEndDegree = 0;
            decimal lDosage = 0;
            decimal lExtraDosage = 0;
            decimal lTotalDosage = 0;
            decimal lPrice = 0;
            decimal lModulus = 0;

            decimal lShareStartDegree = 0;
            decimal lShareEndDegree = 0;
            decimal lShareDosage = 0;
            decimal lSharePrice = 0;
            string strShareName = "";
            string strMeterName = "";
            string strMeterLocation = "";

            // The Cur locals accumulate the open run. Dosages and amounts are summed, while end
            // readings, price, modulus and names are overwritten by each contributing row. Start
            // readings are kept from the first row.
            string strCurStanMemo = "";
            // -9999 marks "no start reading yet for the current run", for the meter and the
            // shared start reading alike. The first row of a run replaces it with its own start
            // degree, and it is set back after each line is written. A real start reading of
            // exactly -9999 would be read as that marker.
            decimal lCurStartDegree = -9999;
            decimal lCurEndDegree = 0;
            decimal lCurDosage = 0;
            decimal lCurExtraDosage = 0;
            decimal lCurTotalDosage = 0;
            decimal lCurPrice = 0;
            decimal lCurModulus = 0;

            decimal lCurShareStartDegree = -9999;
            decimal lCurShareEndDegree = 0;
            decimal lCurShareDosage = 0;
            decimal lCurSharePrice = 0;
            string strCurShareName = "";
            string strCurMeterName = "";
            string strCurMeterLocation = "";

            // dCurChargeAmount sums due plus late fee for each row, so it already contains
            // dCurLateFeeAmount. For example, one row with 100 due and no late fee, then one with
            // 100 due and 2 late, ends with 202 and 2.
            string strCurFeesEndDate = "";
            decimal dCurChargeAmount = 0;
            decimal dCurLateFeeAmount = 0;

            // --------------------------------------------------
            int iRow = dTableDetail.Rows.Count;
            // The test iCurRow < iRow - 1 uses these two values to see whether a next row exists.
            // It is false on the last row, and on the only row of a one-row table, so that row
            // always closes its run.
            int iCurRow = 0;

            // Each row is either added to the open run or closes it. A run is written out (IsPlace
            // true) when the next row does not continue it, when there is no next row, or when
            // merging is off. The last row therefore always writes a line.
            foreach (DataRow curCharge in dTableDetail.Rows)
            {
                // These identifiers are parsed with AppGlobal.StrToLong. Together with MeterSign
                // and PerStanAmount they form the key that a row and its next row must share to
                // merge. Every column named here must exist in dTableDetail, or the DataRow
                // indexer throws.
                lSelCostID = AppGlobal.StrToLong(curCharge["CostID"].ToString());
                lSelCustID = AppGlobal.StrToLong(curCharge["CustID"].ToString());
                lSelRoomID = AppGlobal.StrToLong(curCharge["RoomID"].ToString());
                lSelHandID = AppGlobal.StrToLong(curCharge["HandID"].ToString());
                lSelIncidentID = AppGlobal.StrToLong(curCharge["IncidentID"].ToString());
                lSelLeaseContID = AppGlobal.StrToLong(curCharge["LeaseContID"].ToString());
                lSelContID = AppGlobal.StrToLong(curCharge["ContID"].ToString());
                dSelPerStanAmount = AppGlobal.StrToDec(curCharge["PerStanAmount"].ToString());
                strSelMeterSign = curCharge["MeterSign"].ToString();
                // StrDateToDate returns a string. The adjacency test later parses these strings
                // again with StrToDate, and the written line's period is taken from them as they
                // are.
                strSelFeesStateDate = AppGlobal.StrDateToDate(curCharge["FeesStateDate"].ToString());
                strSelFeesEndDate = AppGlobal.StrDateToDate(curCharge["FeesEndDate"].ToString());
                strSelStanMemo = curCharge["StanMemo"].ToString();

                strSelFeesMemo = curCharge["FeesMemo"].ToString();
                strSelCostName = curCharge["CostName"].ToString();
                strSelFeesDueDate = curCharge["FeesDueDate"].ToString();
                strSelRoomSign = curCharge["RoomSign"].ToString();
                // DueAmount and LateFeeAmount feed both the run and the running totals.
                // ChargeAmount and waivAmount feed only the totals.
                dSelDueAmount = AppGlobal.StrToDec(curCharge["DueAmount"].ToString());
                dSelChargeAmount = AppGlobal.StrToDec(curCharge["ChargeAmount"].ToString());
                dSelLateFeeAmount = AppGlobal.StrToDec(curCharge["LateFeeAmount"].ToString());
                dSelwaivAmount = AppGlobal.StrToDec(curCharge["waivAmount"].ToString());
                dSelBuildArea = AppGlobal.StrToDec(curCharge["BuildArea"].ToString());
                // SumDueAmount is declared inside the loop, so it is recreated on every pass and
                // never carries over from the previous row.
                decimal SumDueAmount = 0;
                // Meter fields are read from StanMemo only for rows with a meter sign. Otherwise
                // they keep the values from the last metered row.
                if (strSelMeterSign != "")
                {
                    lSelStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "StartDegree"));
                    lSelEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "EndDegree"));
                    lSelDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Dosage"));
                    lSelExtraDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "ExtraDosage"));
                    lSelTotalDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "TotalDosage"));
                    lSelPrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Price"));
                    lSelModulus = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Modulus"));
                }

                // Shared-meter portions are recognised by the text ShareDosage in StanMemo. Their
                // start and end readings come from the StartDegree and EndDegree keys, not from
                // separate share keys.
                if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                {
                    // The share price comes from the same Price key that the meter branch reads
                    // for metered rows.
                    lSelShareStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "StartDegree"));
                    lSelShareEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "EndDegree"));
                    lSelShareDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "ShareDosage"));
                    lSelSharePrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Price"));
                    // PoolTypeName, MeterName and Location are kept as text. They are not combined
                    // over a run, and the line gets the values of the closing row.
                    strSelShareName = AppGlobal.GetStanMemoValue(strSelStanMemo, "PoolTypeName");
                    strSelMeterName = AppGlobal.GetStanMemoValue(strSelStanMemo, "MeterName");
                    strSelMeterLocation = AppGlobal.GetStanMemoValue(strSelStanMemo, "Location");
                }
                // The amount on a report line is the due amount plus the late fee. For example,
                // 120.00 due and 5.00 late gives 125.00 on the line.
                SumDueAmount = dSelDueAmount + dSelLateFeeAmount;

                // The running totals take every row, merged or not, so they match the detail rows
                // rather than the report lines.
                SumAmount = SumAmount + dSelDueAmount;
                SumChargeAmount = SumChargeAmount + dSelChargeAmount;
                SumLateAmount = SumLateAmount + dSelLateFeeAmount;
                SumWaivAmount = SumWaivAmount + dSelwaivAmount;


                // Any value other than "1" writes one report line per detail row.
                if (strIsComb == "1")
                {
                    // Only a row that has a next row can be merged. For the last row IsPlace is
                    // set, so the open run is written.
                    if (iCurRow < iRow - 1)
                    {
                        // The next row is read by index iCurRow + 1 from the same Rows collection
                        // that the foreach walks, so it is the row the loop visits on the
                        // following pass.
                        DataRow nextCharge = dTableDetail.Rows[iCurRow + 1];
                        lCostID = AppGlobal.StrToLong(nextCharge["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(nextCharge["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(nextCharge["RoomID"].ToString());
                        lHandID = AppGlobal.StrToLong(nextCharge["HandID"].ToString());
                        lIncidentID = AppGlobal.StrToLong(nextCharge["IncidentID"].ToString());
                        lLeaseContID = AppGlobal.StrToLong(nextCharge["LeaseContID"].ToString());
                        lContID = AppGlobal.StrToLong(nextCharge["ContID"].ToString());
                        dPerStanAmount = AppGlobal.StrToDec(nextCharge["PerStanAmount"].ToString());
                        strMeterSign = nextCharge["MeterSign"].ToString();
                        strFeesStateDate = AppGlobal.StrDateToDate(nextCharge["FeesStateDate"].ToString());
                        strFeesEndDate = AppGlobal.StrDateToDate(nextCharge["FeesEndDate"].ToString());
                        // The next row is parsed with the same helpers as the visited row, so its
                        // fields can be compared value for value.
                        strStanMemo = nextCharge["StanMemo"].ToString();

                        // A next row without a meter sign keeps older meter values here. The meter
                        // rule cannot see them, because it needs a non-empty meter sign on the
                        // visited row and the key needs both meter signs to be equal.
                        if (strMeterSign != "")
                        {
                            lStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                            lEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                            lDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Dosage"));
                            lExtraDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ExtraDosage"));
                            lTotalDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "TotalDosage"));
                            lPrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
                            lModulus = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Modulus"));
                        }

                        // The share rule below compares the visited row's share end with
                        // lShareStartDegree. That value is fresh only when the next row's memo
                        // also contains ShareDosage.
                        if (strStanMemo.IndexOf("ShareDosage") > -1)
                        {
                            lShareStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                            lShareEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                            lShareDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage"));
                            lSharePrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
                            strShareName = AppGlobal.GetStanMemoValue(strStanMemo, "PoolTypeName");
                            strMeterName = AppGlobal.GetStanMemoValue(strStanMemo, "MeterName");
                            strMeterLocation = AppGlobal.GetStanMemoValue(strStanMemo, "Location");
                        }
                        //创收报表合并条件  costid CustID Roomid handid Metersign PerStanAmount
                        if (lCostID == lSelCostID && lCustID == lSelCustID && lRoomID == lSelRoomID && lHandID == lSelHandID && strMeterSign == strSelMeterSign
                            && lIncidentID == lSelIncidentID && lLeaseContID == lSelLeaseContID && lContID == lSelContID && dPerStanAmount == dSelPerStanAmount)
                        {
                            // Metered rows need continuous readings plus the same price and
                            // modulus. For example, 100→150 followed by 150→180 at the same price
                            // becomes 100→180 with dosage 50+30=80.
                            if (strSelMeterSign != "")
                            {
                                // A run breaks on a reading gap, a price change or a modulus
                                // change. For example, 100→150 followed by 160→190 does not merge
                                // because 150 is not 160, so the visited row closes its run and
                                // the next row starts a new one.
                                if (lSelEndDegree == lStartDegree && lSelPrice == lPrice && lSelModulus == lModulus)
                                {
                                    // MinFeesStateDate holds the start date of the first row in
                                    // the run. Later rows only move the end date.
                                    if (MinFeesStateDate == "")
                                    {
                                        MinFeesStateDate = strSelFeesStateDate;
                                    }
                                    strCurFeesEndDate = strSelFeesEndDate;

                                    // The visited row's due plus late fee is added now, while the
                                    // run is still open. The row that finally closes the run adds
                                    // its own amounts in the IsPlace block.
                                    dCurChargeAmount += SumDueAmount;
                                    dCurLateFeeAmount += dSelLateFeeAmount;

                                    // Only the first row of a run sets the start reading. Every
                                    // merged row moves the end reading forward.
                                    if (lCurStartDegree == -9999)
                                    {
                                        lCurStartDegree = lSelStartDegree;
                                    }
                                    lCurEndDegree = lSelEndDegree;

                                    lCurDosage += lSelDosage;
                                    lCurExtraDosage += lSelExtraDosage;
                                    lCurTotalDosage += lSelTotalDosage;

                                    // Price and modulus are equal along a merged run, so
                                    // overwriting them for each row keeps that common value.
                                    lCurPrice = lSelPrice;
                                    lCurModulus = lSelModulus;
                                    IsPlace = false;
                                }
                                else
                                {
                                    // Setting IsPlace writes the visited row as the end of its
                                    // run, together with anything accumulated before it.
                                    IsPlace = true;
                                }
                            }
                            else if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                            {
                                // Shared portions merge when the share reading continues and the
                                // share price matches. For example, a share ending at 300 followed
                                // by one starting at 300 at the same price merges.
                                if (lSelShareEndDegree == lShareStartDegree && lSelSharePrice == lSharePrice)
                                {
                                    if (MinFeesStateDate == "")
                                    {
                                        MinFeesStateDate = strSelFeesStateDate;
                                    }
                                    strCurFeesEndDate = strSelFeesEndDate;

                                    dCurChargeAmount += SumDueAmount;
                                    dCurLateFeeAmount += dSelLateFeeAmount;

                                    if (lCurShareStartDegree == -9999)
                                    {
                                        lCurShareStartDegree = lSelShareStartDegree;
                                    }
                                    lCurShareEndDegree = lSelShareEndDegree;

                                    // Share dosages of the run add up. For example, 12 and 8 give
                                    // a ShareDosage of 20 on the line.
                                    lCurShareDosage += lSelShareDosage;

                                    lCurSharePrice = lSelSharePrice;
                                    IsPlace = false;
                                }
                                else
                                {
                                    IsPlace = true;
                                }
                            }
                            else
                            {
                                // Other fees merge when the next period starts the day after this
                                // one ends. For example, a period ending on the last day of a
                                // month joins one starting on the first day of the next month. A
                                // gap or overlap of even one day closes the run.
                                if (AppGlobal.StrToDate(strSelFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate))
                                {
                                    if (MinFeesStateDate == "")
                                    {
                                        MinFeesStateDate = strSelFeesStateDate;
                                    }
                                    strCurFeesEndDate = strSelFeesEndDate;

                                    // For two adjacent periods of 100 due each, with a late fee of
                                    // 2 on the second, the written line shows 202 as its amount
                                    // and 2 as its late fee.
                                    dCurChargeAmount += SumDueAmount;
                                    dCurLateFeeAmount += dSelLateFeeAmount;

                                    IsPlace = false;
                                }
                                else
                                {
                                    IsPlace = true;
                                }
                            }
                        }
                        else
                        {
                            // Any difference in the key, for example a different RoomID or
                            // PerStanAmount, closes the run at the visited row, whatever the
                            // readings or periods are.
                            IsPlace = true;
                        }
                    }
                    else
                    {
                        IsPlace = true;
                    }
                }
                else
                {
                    IsPlace = true;
                }
                // This row is the last one of its run. Its own amounts and readings are added,
                // then one line is written, then the run state is cleared.
                if (IsPlace)
                {
                    // When the closing row is also the only row of its run, its own start date
                    // becomes the start of the line.
                    if (MinFeesStateDate == "")
                    {
                        MinFeesStateDate = strSelFeesStateDate;
                    }
                    strCurFeesEndDate = strSelFeesEndDate;
                    // Both branches give the same sum, because adding to zero equals assigning.
                    if (dCurChargeAmount != decimal.Zero)
                        dCurChargeAmount += SumDueAmount;
                    else
                        dCurChargeAmount = SumDueAmount;

                    if (dCurLateFeeAmount != decimal.Zero)
                        dCurLateFeeAmount += dSelLateFeeAmount;
                    else
                        dCurLateFeeAmount = dSelLateFeeAmount;

                    // For a one-row run the -9999 marker is still in place, so the row's own start
                    // reading is used.
                    if (lCurStartDegree == -9999)
                    {
                        lCurStartDegree = lSelStartDegree;
                    }
                    lCurEndDegree = lSelEndDegree;

                    // These meter totals are updated for every closing row, but only a closing row
                    // with a meter sign puts them into the memo. Otherwise the reset below
                    // discards them.
                    lCurDosage += lSelDosage;
                    lCurExtraDosage += lSelExtraDosage;
                    lCurTotalDosage += lSelTotalDosage;

                    lCurPrice = lSelPrice;
                    lCurModulus = lSelModulus;

                    if (lCurShareStartDegree == -9999)
                    {
                        lCurShareStartDegree = lSelShareStartDegree;
                    }
                    lCurShareEndDegree = lSelShareEndDegree;

                    lCurShareDosage += lSelShareDosage;

                    lCurSharePrice = lSelSharePrice;

                    // These take the closing row's share fields. They can date from an earlier row
                    // when the closing row's memo lacks ShareDosage, but in that case they are not
                    // placed in the memo.
                    strCurShareName = strSelShareName;
                    strCurMeterName = strSelMeterName;
                    strCurMeterLocation = strSelMeterLocation;
                    // The memo text on the line is rebuilt from the run totals. Metered and shared
                    // rows use key:value pairs joined by "|". Any other row keeps its own StanMemo
                    // unchanged.
                    if (strSelMeterSign != "")
                    {
                        // For a run 100→150 then 150→180, the memo begins
                        // StartDegree:100|EndDegree:180|Dosage:80. Decimal ToString follows the
                        // current culture, so the decimal separator depends on the server
                        // settings.
                        strCurStanMemo = "StartDegree:" + lCurStartDegree.ToString() + "|EndDegree:" + lCurEndDegree.ToString()
                            + "|Dosage:" + lCurDosage.ToString() + "|ExtraDosage:" + lCurExtraDosage.ToString() + "|TotalDosage:" + lCurTotalDosage.ToString()
                            + "|Price:" + lCurPrice.ToString() + "|Modulus:" + lCurModulus.ToString() ?? "";
                    }
                    else if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                    {
                        // The shared memo is written with ShareStartDegree and ShareEndDegree
                        // keys, while the input was read from StartDegree and EndDegree.
                        strCurStanMemo = "ShareStartDegree:" + lCurShareStartDegree.ToString() + "|ShareEndDegree:" + lCurShareEndDegree.ToString()
                            + "|ShareDosage:" + lCurShareDosage.ToString() + "|Price:" + lCurSharePrice.ToString()
                            + "|PoolTypeName:" + strCurShareName + "|MeterName:" + strCurMeterName + "|Location:" + strCurMeterLocation ?? "";
                    }
                    else
                    {
                        strCurStanMemo = strSelStanMemo;
                    }

                    // Room sign, cost name, meter sign, fees memo, hand id and build area are
                    // taken from the last row of the run. SumWaivAmount passed here is the running
                    // total up to and including this row, not the waived amount of this run alone.
                    AddNewRow(ref dTableTemp, strSelRoomSign, strSelCostName, strSelMeterSign, strCurStanMemo,
                        strSelFeesMemo, MinFeesStateDate, strCurFeesEndDate, dCurChargeAmount, dCurLateFeeAmount,
                        LoginCommID, lSelHandID, strMeterSummary, strOtherSummary, iCorpID, LoginSQLConnStr,
                        SumWaivAmount, dSelBuildArea, CorpName);

                    // Clearing the run here is required so the next row starts a new line. Without
                    // it, amounts and readings would carry into the next run.
                    MinFeesStateDate = "";
                    strCurFeesEndDate = "";

                    dCurChargeAmount = 0;
                    dCurLateFeeAmount = 0;

                    lCurShareDosage = 0;
                    lCurShareStartDegree = -9999;
                    lCurShareEndDegree = 0;
                    lCurSharePrice = 0;
                    lCurStartDegree = -9999;
                    lCurEndDegree = 0;
                    lCurDosage = 0;
                    lCurExtraDosage = 0;
                    lCurTotalDosage = 0;
                    lCurPrice = 0;
                    lCurModulus = 0;
                    // Clearing IsPlace is harmless, because every pass assigns it again before
                    // reading it.
                    IsPlace = false;
                }

                // Advancing at the end of every pass, including passes that wrote a line, keeps
                // iCurRow equal to the visited row's index for the next look-ahead.
                iCurRow += 1;
            }

        }
        /// <summary>
        /// Same walk and merge as CombRows, with one extra rule. When CorpName contains the marker
        /// text, shared-cost rows (cost name containing 公摊) merge on a different key, and the share
        /// start and end readings are not read for them.
        /// </summary>
        private void CombRowsCX(DataTable dTableDetail, string strIsComb, string LoginCommID, string strMeterSummary, string strOtherSummary,
            ref DataTable dTableTemp, ref decimal SumAmount, ref decimal SumChargeAmount, ref decimal SumLateAmount, ref decimal SumWaivAmount,
            string LoginSQLConnStr, string CorpName)
        {
            // These locals match CombRows one for one. Here CorpName arrives as a parameter and
            // must not be null, because Contains is called on it for each shared row and for each
            // merge decision.
            long lSelCostID = 0;
            long lSelCustID = 0;
            long lSelRoomID = 0;
            long lSelHandID = 0;
            long lSelIncidentID = 0;
            long lSelLeaseContID = 0;
            long lSelContID = 0;
            decimal dSelPerStanAmount = 0;
            string strSelMeterSign = "";
            string strSelFeesStateDate = "";
            string strSelFeesEndDate = "";
            string strSelStanMemo = "";

            decimal lSelStartDegree = 0;
            decimal lSelEndDegree = 0;
            decimal lSelDosage = 0;
            decimal lSelExtraDosage = 0;
            decimal lSelTotalDosage = 0;
            decimal lSelPrice = 0;
            decimal lSelModulus = 0;

            decimal lSelShareStartDegree = 0;
            decimal lSelShareEndDegree = 0;
            decimal lSelShareDosage = 0;
            decimal lSelSharePrice = 0;
            string strSelShareName = "";
            string strSelMeterName = "";
            string strSelMeterLocation = "";

            string strSelFeesMemo = "";
            string strSelCostName = "";
            string strSelFeesDueDate = "";
            string strSelRoomSign = "";
            decimal dSelDueAmount = 0;
            decimal dSelChargeAmount = 0;
            decimal dSelLateFeeAmount = 0;
            decimal dSelwaivAmount = 0;
            decimal dSelBuildArea = 0;

            // With an empty dTableDetail no line is written and the totals stay as passed. The
            // substring is still taken, though, so a LoginCommID shorter than four characters
            // throws even then.
            int iCorpID = AppGlobal.StrToInt(LoginCommID.Substring(0, 4));

            // As in CombRows, an empty MinFeesStateDate means the open run has no rows yet.
            string MinFeesStateDate = string.Empty;

            bool IsPlace = false;

            long lCostID = 0;
            long lCustID = 0;
            long lRoomID = 0;
            long lHandID = 0;
            long lIncidentID = 0;
            long lLeaseContID = 0;
            long lContID = 0;
            decimal dPerStanAmount = 0;
            string strMeterSign = "";
            string strFeesStateDate = "";
            string strFeesEndDate = "";
            string strStanMemo = "";

            decimal lStartDegree = 0;
            decimal lEndDegree = 0;
            decimal lDosage = 0;
            decimal lExtraDosage = 0;
            decimal lTotalDosage = 0;
            decimal lPrice = 0;
            decimal lModulus = 0;

            decimal lShareStartDegree = 0;
            decimal lShareEndDegree = 0;
            decimal lShareDosage = 0;
            decimal lSharePrice = 0;
            string strShareName = "";
            string strMeterName = "";
            string strMeterLocation = "";

            string strCurStanMemo = "";
            // In runs merged by the 公摊 key, the start markers stay at -9999 until the closing
            // block, because that branch adds no readings.
            decimal lCurStartDegree = -9999;
            decimal lCurEndDegree = 0;
            decimal lCurDosage = 0;
            decimal lCurExtraDosage = 0;
            decimal lCurTotalDosage = 0;
            decimal lCurPrice = 0;
            decimal lCurModulus = 0;

            decimal lCurShareStartDegree = -9999;
            decimal lCurShareEndDegree = 0;
            decimal lCurShareDosage = 0;
            decimal lCurSharePrice = 0;
            string strCurShareName = "";
            string strCurMeterName = "";
            string strCurMeterLocation = "";

            string strCurFeesEndDate = "";
            decimal dCurChargeAmount = 0;
            decimal dCurLateFeeAmount = 0;

            // --------------------------------------------------
            int iRow = dTableDetail.Rows.Count;
            // Only neighbouring rows are compared, exactly as in CombRows, so rows that should
            // merge must already be next to each other.
            int iCurRow = 0;

            foreach (DataRow curCharge in dTableDetail.Rows)
            {
                lSelCostID = AppGlobal.StrToLong(curCharge["CostID"].ToString());
                lSelCustID = AppGlobal.StrToLong(curCharge["CustID"].ToString());
                lSelRoomID = AppGlobal.StrToLong(curCharge["RoomID"].ToString());
                lSelHandID = AppGlobal.StrToLong(curCharge["HandID"].ToString());
                lSelIncidentID = AppGlobal.StrToLong(curCharge["IncidentID"].ToString());
                lSelLeaseContID = AppGlobal.StrToLong(curCharge["LeaseContID"].ToString());
                lSelContID = AppGlobal.StrToLong(curCharge["ContID"].ToString());
                dSelPerStanAmount = AppGlobal.StrToDec(curCharge["PerStanAmount"].ToString());
                strSelMeterSign = curCharge["MeterSign"].ToString();
                strSelFeesStateDate = AppGlobal.StrDateToDate(curCharge["FeesStateDate"].ToString());
                strSelFeesEndDate = AppGlobal.StrDateToDate(curCharge["FeesEndDate"].ToString());
                strSelStanMemo = curCharge["StanMemo"].ToString();

                strSelFeesMemo = curCharge["FeesMemo"].ToString();
                strSelCostName = curCharge["CostName"].ToString();
                strSelFeesDueDate = curCharge["FeesDueDate"].ToString();
                strSelRoomSign = curCharge["RoomSign"].ToString();
                dSelDueAmount = AppGlobal.StrToDec(curCharge["DueAmount"].ToString());
                dSelChargeAmount = AppGlobal.StrToDec(curCharge["ChargeAmount"].ToString());
                dSelLateFeeAmount = AppGlobal.StrToDec(curCharge["LateFeeAmount"].ToString());
                dSelwaivAmount = AppGlobal.StrToDec(curCharge["waivAmount"].ToString());
                dSelBuildArea = AppGlobal.StrToDec(curCharge["BuildArea"].ToString());
                decimal SumDueAmount = 0;
                // Meter fields are parsed the same way as in CombRows, and the CorpName marker
                // does not affect them.
                if (strSelMeterSign != "")
                {
                    lSelStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "StartDegree"));
                    lSelEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "EndDegree"));
                    lSelDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Dosage"));
                    lSelExtraDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "ExtraDosage"));
                    lSelTotalDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "TotalDosage"));
                    lSelPrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Price"));
                    lSelModulus = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Modulus"));
                }

                if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                {
                    // Under the CorpName marker the share readings are left as they were. Shared
                    // portions for those rows therefore carry no usable start or end degree, and
                    // merging relies on periods instead.
                    if (CorpName.Contains("cyvonex"))
                    {
                    }
                    else
                    {
                        // Without the marker, share readings come from StartDegree and EndDegree
                        // as in CombRows.
                        lSelShareStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "StartDegree"));
                        lSelShareEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "EndDegree"));
                    }
                    // Dosage, price and names are read whatever CorpName holds, so under the
                    // marker the shared memo still carries the summed ShareDosage and the names.
                    lSelShareDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "ShareDosage"));
                    lSelSharePrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strSelStanMemo, "Price"));
                    strSelShareName = AppGlobal.GetStanMemoValue(strSelStanMemo, "PoolTypeName");
                    strSelMeterName = AppGlobal.GetStanMemoValue(strSelStanMemo, "MeterName");
                    strSelMeterLocation = AppGlobal.GetStanMemoValue(strSelStanMemo, "Location");
                }

                // For example, a row with 30.00 due and 1.50 late adds 31.50 to the run, but only
                // 30.00 to SumAmount and 1.50 to SumLateAmount.
                SumDueAmount = dSelDueAmount + dSelLateFeeAmount;

                SumAmount = SumAmount + dSelDueAmount;
                SumChargeAmount = SumChargeAmount + dSelChargeAmount;
                SumLateAmount = SumLateAmount + dSelLateFeeAmount;
                SumWaivAmount = SumWaivAmount + dSelwaivAmount;

                if (strIsComb == "1")
                {
                    if (iCurRow < iRow - 1)
                    {
                        // The next row's cost name is never read here, so the choice of the 公摊 key
                        // depends only on the visited row's cost name.
                        DataRow nextCharge = dTableDetail.Rows[iCurRow + 1];
                        lCostID = AppGlobal.StrToLong(nextCharge["CostID"].ToString());
                        lCustID = AppGlobal.StrToLong(nextCharge["CustID"].ToString());
                        lRoomID = AppGlobal.StrToLong(nextCharge["RoomID"].ToString());
                        lHandID = AppGlobal.StrToLong(nextCharge["HandID"].ToString());
                        lIncidentID = AppGlobal.StrToLong(nextCharge["IncidentID"].ToString());
                        lLeaseContID = AppGlobal.StrToLong(nextCharge["LeaseContID"].ToString());
                        lContID = AppGlobal.StrToLong(nextCharge["ContID"].ToString());
                        dPerStanAmount = AppGlobal.StrToDec(nextCharge["PerStanAmount"].ToString());
                        strMeterSign = nextCharge["MeterSign"].ToString();
                        strFeesStateDate = AppGlobal.StrDateToDate(nextCharge["FeesStateDate"].ToString());
                        strFeesEndDate = AppGlobal.StrDateToDate(nextCharge["FeesEndDate"].ToString());
                        strStanMemo = nextCharge["StanMemo"].ToString();

                        // The next row's meter fields are read here even when the 公摊 key is used
                        // later.
                        if (strMeterSign != "")
                        {
                            lStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                            lEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                            lDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Dosage"));
                            lExtraDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ExtraDosage"));
                            lTotalDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "TotalDosage"));
                            lPrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
                            lModulus = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Modulus"));
                        }

                        // Under the marker, lShareStartDegree and lSelShareEndDegree are never
                        // assigned in this method and stay 0.
                        if (strStanMemo.IndexOf("ShareDosage") > -1)
                        {
                            if (CorpName.Contains("cyvonex"))
                            {
                            }
                            else
                            {
                                lShareStartDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree"));
                                lShareEndDegree = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree"));
                            }
                            lShareDosage = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage"));
                            lSharePrice = AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
                            strShareName = AppGlobal.GetStanMemoValue(strStanMemo, "PoolTypeName");
                            strMeterName = AppGlobal.GetStanMemoValue(strStanMemo, "MeterName");
                            strMeterLocation = AppGlobal.GetStanMemoValue(strStanMemo, "Location");
                        }
                        //创收报表合并条件  costid CustID Roomid handid Metersign PerStanAmount
                        if (CorpName.Contains("cyvonex") && strSelCostName.IndexOf("公摊") > -1)
                        {
                            // This key checks only CostID, CustID and RoomID. HandID, MeterSign,
                            // the contract ids and PerStanAmount may differ between rows merged
                            // this way.
                            if (lCostID == lSelCostID && lCustID == lSelCustID && lRoomID == lSelRoomID)
                            {
                                // Here the periods must be identical rather than adjacent, and the
                                // prices must be the same. Several shared portions billed for the
                                // same period then add up into one line with a summed ShareDosage.
                                if (strSelFeesStateDate == strFeesStateDate && strSelFeesEndDate == strFeesEndDate
                                    && lSelPrice == lPrice)
                                {
                                    if (MinFeesStateDate == "")
                                    {
                                        MinFeesStateDate = strSelFeesStateDate;
                                    }
                                    // Both periods are equal on this path, so the line's period is
                                    // that one shared period. For example, three 公摊 rows for one
                                    // period with 10, 12 and 8 due and no late fee give one line
                                    // of 30.
                                    strCurFeesEndDate = strSelFeesEndDate;

                                    dCurChargeAmount += SumDueAmount;
                                    dCurLateFeeAmount += dSelLateFeeAmount;

                                    // Only dosage and price are carried for this case. Readings
                                    // are not tracked because they were not read above.
                                    lCurShareDosage += lSelShareDosage;

                                    lCurSharePrice = lSelSharePrice;
                                    IsPlace = false;
                                }
                                else
                                {
                                    // 公摊 rows with different periods or different prices become
                                    // separate lines, even when the periods are adjacent.
                                    IsPlace = true;
                                }
                            }
                            else
                            {
                                // A different CostID, CustID or RoomID on the next row closes the
                                // run.
                                IsPlace = true;
                            }
                        }
                        else
                        {
                            // Without the CorpName marker, or for other cost names, the merge
                            // rules are identical to CombRows.
                            if (lCostID == lSelCostID && lCustID == lSelCustID && lRoomID == lSelRoomID && lHandID == lSelHandID && strMeterSign == strSelMeterSign
                            && lIncidentID == lSelIncidentID && lLeaseContID == lSelLeaseContID && lContID == lSelContID && dPerStanAmount == dSelPerStanAmount)
                            {
                                if (strSelMeterSign != "")
                                {
                                    if (lSelEndDegree == lStartDegree && lSelPrice == lPrice && lSelModulus == lModulus)
                                    {
                                        if (MinFeesStateDate == "")
                                        {
                                            MinFeesStateDate = strSelFeesStateDate;
                                        }
                                        strCurFeesEndDate = strSelFeesEndDate;

                                        dCurChargeAmount += SumDueAmount;
                                        dCurLateFeeAmount += dSelLateFeeAmount;

                                        if (lCurStartDegree == -9999)
                                        {
                                            lCurStartDegree = lSelStartDegree;
                                        }
                                        lCurEndDegree = lSelEndDegree;

                                        lCurDosage += lSelDosage;
                                        lCurExtraDosage += lSelExtraDosage;
                                        lCurTotalDosage += lSelTotalDosage;

                                        lCurPrice = lSelPrice;
                                        lCurModulus = lSelModulus;
                                        IsPlace = false;
                                    }
                                    else
                                    {
                                        IsPlace = true;
                                    }
                                }
                                else if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                                {
                                    // Without the marker this is the CombRows share rule. With it,
                                    // both readings are 0, so adjacent shared rows with the same
                                    // share price merge whatever their real readings are.
                                    if (lSelShareEndDegree == lShareStartDegree && lSelSharePrice == lSharePrice)
                                    {
                                        if (MinFeesStateDate == "")
                                        {
                                            MinFeesStateDate = strSelFeesStateDate;
                                        }
                                        strCurFeesEndDate = strSelFeesEndDate;

                                        dCurChargeAmount += SumDueAmount;
                                        dCurLateFeeAmount += dSelLateFeeAmount;

                                        if (lCurShareStartDegree == -9999)
                                        {
                                            lCurShareStartDegree = lSelShareStartDegree;
                                        }
                                        lCurShareEndDegree = lSelShareEndDegree;

                                        lCurShareDosage += lSelShareDosage;

                                        lCurSharePrice = lSelSharePrice;
                                        IsPlace = false;
                                    }
                                    else
                                    {
                                        IsPlace = true;
                                    }
                                }
                                else
                                {
                                    // Rows that are neither metered nor shared still need adjacent
                                    // periods here, whether or not the marker is set.
                                    if (AppGlobal.StrToDate(strSelFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strFeesStateDate))
                                    {
                                        if (MinFeesStateDate == "")
                                        {
                                            MinFeesStateDate = strSelFeesStateDate;
                                        }
                                        strCurFeesEndDate = strSelFeesEndDate;

                                        dCurChargeAmount += SumDueAmount;
                                        dCurLateFeeAmount += dSelLateFeeAmount;

                                        IsPlace = false;
                                    }
                                    else
                                    {
                                        IsPlace = true;
                                    }
                                }
                            }
                            else
                            {
                                // A mismatch in any of the nine compared values closes the run.
                                IsPlace = true;
                            }
                        }
                    }
                    else
                    {
                        IsPlace = true;
                    }
                }
                else
                {
                    IsPlace = true;
                }
                // The run is written out exactly as in CombRows. CorpName is also passed on to
                // AddNewRow.
                if (IsPlace)
                {
                    // A closing row reached through the 公摊 branch adds its own due plus late fee
                    // here, the same as any other closing row.
                    if (MinFeesStateDate == "")
                    {
                        MinFeesStateDate = strSelFeesStateDate;
                    }
                    strCurFeesEndDate = strSelFeesEndDate;
                    if (dCurChargeAmount != decimal.Zero)
                        dCurChargeAmount += SumDueAmount;
                    else
                        dCurChargeAmount = SumDueAmount;

                    if (dCurLateFeeAmount != decimal.Zero)
                        dCurLateFeeAmount += dSelLateFeeAmount;
                    else
                        dCurLateFeeAmount = dSelLateFeeAmount;

                    if (lCurStartDegree == -9999)
                    {
                        lCurStartDegree = lSelStartDegree;
                    }
                    lCurEndDegree = lSelEndDegree;

                    lCurDosage += lSelDosage;
                    lCurExtraDosage += lSelExtraDosage;
                    lCurTotalDosage += lSelTotalDosage;

                    lCurPrice = lSelPrice;
                    lCurModulus = lSelModulus;

                    // Under the marker lSelShareStartDegree is never assigned and stays 0, so 0 is
                    // copied here for every shared run.
                    if (lCurShareStartDegree == -9999)
                    {
                        lCurShareStartDegree = lSelShareStartDegree;
                    }
                    lCurShareEndDegree = lSelShareEndDegree;

                    lCurShareDosage += lSelShareDosage;

                    lCurSharePrice = lSelSharePrice;

                    strCurShareName = strSelShareName;
                    strCurMeterName = strSelMeterName;
                    strCurMeterLocation = strSelMeterLocation;
                    // The memo format depends on the closing row's meter sign and memo text, not
                    // on which merge key was used.
                    if (strSelMeterSign != "")
                    {
                        strCurStanMemo = "StartDegree:" + lCurStartDegree.ToString() + "|EndDegree:" + lCurEndDegree.ToString()
                            + "|Dosage:" + lCurDosage.ToString() + "|ExtraDosage:" + lCurExtraDosage.ToString() + "|TotalDosage:" + lCurTotalDosage.ToString()
                            + "|Price:" + lCurPrice.ToString() + "|Modulus:" + lCurModulus.ToString() ?? "";
                    }
                    else if (strSelStanMemo.IndexOf("ShareDosage") > -1)
                    {
                        // Under the marker, a shared line therefore reads
                        // ShareStartDegree:0|ShareEndDegree:0 followed by the summed dosage. For
                        // 12 and 8 that gives ShareDosage:20.
                        strCurStanMemo = "ShareStartDegree:" + lCurShareStartDegree.ToString() + "|ShareEndDegree:" + lCurShareEndDegree.ToString()
                            + "|ShareDosage:" + lCurShareDosage.ToString() + "|Price:" + lCurSharePrice.ToString()
                            + "|PoolTypeName:" + strCurShareName + "|MeterName:" + strCurMeterName + "|Location:" + strCurMeterLocation ?? "";
                    }
                    else
                    {
                        strCurStanMemo = strSelStanMemo;
                    }

                    // AddNewRow is called once for each row that closes a run, so the number of
                    // lines written equals the number of passes where IsPlace became true.
                    AddNewRow(ref dTableTemp, strSelRoomSign, strSelCostName, strSelMeterSign, strCurStanMemo,
                        strSelFeesMemo, MinFeesStateDate, strCurFeesEndDate, dCurChargeAmount, dCurLateFeeAmount,
                        LoginCommID, lSelHandID, strMeterSummary, strOtherSummary, iCorpID, LoginSQLConnStr,
                        SumWaivAmount, dSelBuildArea, CorpName);

                    // The reset matches CombRows field for field. lCurShareDosage must be cleared
                    // here, because 公摊 runs add to it without any reading marker that would show a
                    // new run.
                    MinFeesStateDate = "";
                    strCurFeesEndDate = "";

                    dCurChargeAmount = 0;
                    dCurLateFeeAmount = 0;

                    lCurShareDosage = 0;
                    lCurShareStartDegree = -9999;
                    lCurShareEndDegree = 0;
                    lCurSharePrice = 0;
                    lCurStartDegree = -9999;
                    lCurEndDegree = 0;
                    lCurDosage = 0;
                    lCurExtraDosage = 0;
                    lCurTotalDosage = 0;
                    lCurPrice = 0;
                    lCurModulus = 0;
                    IsPlace = false;
                }

                // The index must advance on every pass, including after a write. Otherwise later
                // passes would look ahead from the wrong row.
                iCurRow += 1;
            }

        }
    }
}
