/*
 * Builds printable payment-notice pages for one customer's room over a date range and stores each
 * page as an XML string through InsertReportPayment. The method queries unpaid, non-prepaid fee
 * rows and turns them into printed lines in a DataTable. In merge mode it joins adjacent rows that
 * share the same charge keys and have touching periods into one line. It then adds up earlier
 * arrears and cuts the lines into pages of ten slots. Summary figures go on the last page, or on
 * the only page. The two SQL helpers at the end clean every caller-supplied ID list and date that
 * goes into the filter strings.
 */
using System;
using System.Data;
using System.Text;

namespace ReportWebService
{
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
		/// <summary>
		/// Two nearly parallel paths exist. Five listed community IDs use a late-fee query, and
		/// their lines carry a znj column with the late fee included in the amount. Every other
		/// community uses the plain fee query with due amounts only. Both paths share the same
		/// merge, pagination and storage steps. Nothing is stored if the query returns no rows, or
		/// if strCompSymbol is not one of "&lt;&gt;", "&gt;=", "&gt;" or "=".
		/// </summary>
		public void CrePaymentRepName_Room1267(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount)
		{
			// These locals are declared once and assigned separately inside each branch, so
			// neither branch depends on values left by the other.
			int FeesStatus;
			string Field;
			decimal ArrearsAmount;
			DataTable dt;
			string strWhere;
			DataTable dtFees;
			string strInWhere;
			DBComTables.Charges.TbHSPRFees TbFees;
			// Exact string match on the community ID selects the late-fee path. Any other value,
			// including an empty or null one, takes the plain path below.
			if (strCommID == "126702" || strCommID == "145601" || strCommID == "126701" || strCommID == "126703" || strCommID == "126705")
			{
				Field = "";
				ArrearsAmount = 0;
				// Each row of dt is one printed line, held as preformatted strings; rows are only
				// added, never edited, and pagination later reads them in insertion order.
				dt = new DataTable();
				dt.Columns.Add("fymc", typeof(string));
				dt.Columns.Add("qj", typeof(string));
				dt.Columns.Add("qd", typeof(string));
				dt.Columns.Add("zd", typeof(string));
				dt.Columns.Add("yl", typeof(string));
				dt.Columns.Add("ddj", typeof(string));
				dt.Columns.Add("znj", typeof(string));
				dt.Columns.Add("je", typeof(string));
				//查询数据
				strWhere = " and IsCharge = 0 ";
				// Customer and room IDs pass through SqlIdList_Room1267, so only parsed integers
				// reach the SQL text; a value with no parsable number becomes 0 and matches
				// nothing.
				strWhere = strWhere + " and CustID = " + SqlIdList_Room1267(strCustID) + " and RoomID= " + SqlIdList_Room1267(strRoomID) + " ";
				strWhere += " and DebtsAmount > 0 ";
				strWhere += "  and isnull(IsPrec,0) = 0  ";
				// An IsProperty of "2" leaves the property flag unfiltered; any other value is
				// reduced to integers and compared with isnull(IsProperty,0).
				if (IsProperty != "2")
				{
					strWhere = strWhere + " And   isnull(IsProperty,0) = " + SqlIdList_Room1267(IsProperty) + " ";
				}
				// Without cost IDs every cost item qualifies; with them the list is reduced to
				// integers, e.g. "3, '8',x" becomes "3,8".
				if (!string.IsNullOrEmpty(strCostIDs))
				{
					//有选择收费明细项目
					strWhere = strWhere + " and CostID in ( " + SqlIdList_Room1267(strCostIDs) + ")";
				}
				string strDatePeriod;
				// Dates are only quote-doubled, not parsed, so the caller must pass strings the
				// database accepts as dates.
				strDatePeriod = "AccountsDueDate between '" + SqlText_Room1267(FeesStateDate) + "' and '" + SqlText_Room1267(FeesEndDate) + "'";
				// Type 2 also admits fees whose NewAccountsDuedate falls in the range, even when
				// AccountsDueDate lies outside it.
				if (iFeesDueDateType == 2)
				{
					////应收期开始日期 AccountsDueDate 与 应收期 截至日期 NewAccountsDuedate
					strDatePeriod = strDatePeriod + " or NewAccountsDuedate between '" + SqlText_Room1267(FeesStateDate) + "' and '" + SqlText_Room1267(FeesEndDate) + "' ";
				}
				// The parentheses keep the optional OR inside the date test; without them it would
				// bypass every earlier AND condition.
				strWhere = strWhere + " and (" + strDatePeriod + ")";
				// Merging compares each row only with the next one in the order this filter
				// returns, so rows that belong together must come back adjacent.
				DataTable oDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFeesWithLateFee_Filter(strWhere);
				if (oDataTable.Rows.Count > 0)
				{
					//本期收费
					string oCostName = "";
					string oFeesDueDateDate = "";
					string oFeesStateDate = "";
					string oFeesEndDate = "";
					string StanMemo = "";
					string oMeterSign = "";
					long oCostID = 0;
					long oCustID = 0;
					long oRoomID = 0;
					long oHandID = 0;
					long oIncidentID = 0;
					long oLeaseContID = 0;
					long oContID = 0;
					string StartDegree_neix = "";
					string EndDegree_neix = "";
					string Dosage_neix = "";
					decimal DueAmount = 0;
					decimal DueAmount_Temp = 0;
					decimal LateFeeAmount = 0;
					string HisBilliDate = "";
					string sStartDate = "";
					string sEndDate = "";
					string MStartDegree = "";
					string MEndDegree = "";
					decimal sumLateFeeAmount = 0;
					decimal PerStanAmount = 0;
					decimal sumCurrAmount = 0;
					string oMeterSign1 = "";
					string oFeesStateDate1 = "";
					long oCostID1 = 0;
					long oCustID1 = 0;
					long oRoomID1 = 0;
					long oHandID1 = 0;
					long oIncidentID1 = 0;
					long oLeaseContID1 = 0;
					long oContID1 = 0;
					decimal PerStanAmount1 = 0;
					// The row count lets the next-row index wrap from the last row back to row 0.
					int iRecordCount = oDataTable.Rows.Count;
					int iNow = 0;
					// A lone row takes the direct-print layout. On the merge path it would be
					// compared with itself through the wrap-around.
					if (oDataTable.Rows.Count == 1)
					{
						strIsComb = "0";
					}
					foreach (DataRow dr in oDataTable.Rows)
					{
						// StrToLong and StrToDec convert the database values; the key comparisons
						// below rely on these converted numbers, not on the raw strings.
						oCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
						oCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
						oRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
						oHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
						oIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
						oLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
						oContID = AppGlobal.StrToLong(dr["ContID"].ToString());
						PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
						oMeterSign = dr["MeterSign"].ToString();
						StanMemo = dr["StanMemo"].ToString();
						oCostName = dr["CostName"].ToString();
						oFeesDueDateDate = dr["FeesDueDate"].ToString();
						oFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
						oFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
						// Meter readings come from the StanMemo text by key; an absent key gives
						// an empty string, which later counts as "no span started yet".
						StartDegree_neix = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
						EndDegree_neix = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
						Dosage_neix = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
						// HisBilliDate is only replaced when this row has a due date, so a row
						// without one reuses the previous row's month label.
						if (oFeesDueDateDate != "")
						{
							HisBilliDate = AppGlobal.StrToDate(oFeesDueDateDate).ToString("yyyy年MM月");
						}
						DueAmount_Temp = AppGlobal.StrToDec(dr["DueAmount"].ToString());
						LateFeeAmount = AppGlobal.StrToDec(dr["LateFeeAmount"].ToString());
						DueAmount = DueAmount_Temp;
						// Merge mode is chosen by the caller with "1"; any other value prints each
						// fee row as its own line.
						if (strIsComb == "1")
						{
							int iNextNow;
							// On the last row the next index wraps to 0. The iNextNow != 0 tests
							// below then force that row to close its span, so no accumulated
							// amount is left unprinted.
							iNextNow = iNow + 1;
							if (iNextNow >= iRecordCount)
							{
								iNextNow = 0;
							}
							DataRow drNext;
							// The next row's values are read only for comparison; that row is
							// processed in full on its own iteration.
							drNext = oDataTable.Rows[iNextNow];
							oCostID1 = AppGlobal.StrToLong(drNext["CostID"].ToString());
							oCustID1 = AppGlobal.StrToLong(drNext["CustID"].ToString());
							oRoomID1 = AppGlobal.StrToLong(drNext["RoomID"].ToString());
							oHandID1 = AppGlobal.StrToLong(drNext["HandID"].ToString());
							oIncidentID1 = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
							oLeaseContID1 = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
							oContID1 = AppGlobal.StrToLong(drNext["ContID"].ToString());
							PerStanAmount1 = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
							oMeterSign1 = drNext["MeterSign"].ToString();
							oFeesStateDate1 = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
							// Two neighbouring rows belong to one printed line only when all of
							// these match: cost, customer, room, hand, meter sign, incident, lease
							// contract, contract, and the per-standard amount.
							if ((oCostID1 == oCostID) && (oCustID1 == oCustID) && (oRoomID1 == oRoomID) && (oHandID1 == oHandID) && (oMeterSign1 == oMeterSign) && (oIncidentID == oIncidentID1) && (oLeaseContID == oLeaseContID1) && (oContID == oContID1) && (PerStanAmount == PerStanAmount1))
							{
								// 费用项目相同且收费单价相同
								if (oMeterSign == "")
								{
									//按年计算
									if (iNextNow != 0 && (AppGlobal.StrToDate(oFeesEndDate) == AppGlobal.StrToDate(oFeesStateDate1) || (AppGlobal.StrToDate(oFeesEndDate).AddDays(1) == AppGlobal.StrToDate(oFeesStateDate1))))
									{
										//上期止日是本期起日
										if (sStartDate == "")
										{
											// Only the first row of a span sets the start date and
											// start reading. Later rows move just the end values,
											// so a chain Jan, Feb, Mar yields start Jan 1 and end
											// Mar 31.
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										// The row's due amount and late fee go into the open span,
										// and nothing is printed yet. A row counts as continuing
										// when the next row starts on its end date or on the day
										// after.
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										sumCurrAmount = sumCurrAmount + DueAmount + LateFeeAmount;
									}
									else
									{
										// The keys match but the period breaks, or this is the
										// last row, so the span is closed. Example: Jan (100 due,
										// 2 late) was added, and Feb (100, 0) arrives with a gap
										// before Mar. The Feb line prints znj 2 and je 202 for Jan
										// 1 to Feb 28.
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										sumCurrAmount = sumCurrAmount + DueAmount + LateFeeAmount;
										DataRow dr1 = dt.NewRow();
										dr1["fymc"] = oCostName;
										// The due-month label stays as the period only for metered
										// lines; unmetered lines overwrite it below with the span.
										dr1["qj"] = HisBilliDate;
										if (oMeterSign != "")
										{
											// Metered lines show the first start reading and last
											// end reading of the span; usage is their difference,
											// e.g. 120 to 150 gives 30.
											dr1["qd"] = MStartDegree;
											dr1["zd"] = MEndDegree;
											dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
										}
										else
										{
											// Unmetered lines print the span's first start date
											// and last end date.
											dr1["qd"] = sStartDate;
											dr1["zd"] = sEndDate;
											// Corporation 1241 gets four-digit years in the period
											// label; all others get the last two digits of the
											// year.
											if (strCorpID != "1241")
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													// When AppGlobal.CompDateMonth is positive for the
													// span, a range is printed, e.g. Jan to Mar 2023
													// gives "23.1-23.3".
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													// This form uses the start year with the end month,
													// e.g. "23.3".
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											else
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													// Four-digit form of the same label, e.g.
													// "2023.1-2023.3".
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											// The "Num" value from StanMemo is printed as an area
											// with "㎡", except for community 100022, which prints
											// nothing. A missing value leaves the cell null, and
											// it prints as empty.
											string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
											if (StanMemoValue_neix != "")
											{
												if (strCommID.ToString() != "100022")
												{
													StanMemoValue_neix = StanMemoValue_neix + "㎡";
													dr1["yl"] = StanMemoValue_neix;
												}
												else
												{
													dr1["yl"] = "";
												}
											}
											// Unmetered lines show StanAmount as the unit price;
											// metered lines use Price.
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
										}
										dr1["znj"] = sumLateFeeAmount.ToString();
										dr1["je"] = sumCurrAmount.ToString();
										dt.Rows.Add(dr1);
										// AcceptChanges only commits the row state; later steps
										// read the rows by index.
										dt.AcceptChanges();
										// The reset lets the next row start a fresh span. A
										// leftover start date would stretch the next line's period
										// backward.
										sStartDate = "";
										sEndDate = "";
										MStartDegree = "";
										MEndDegree = "";
										sumLateFeeAmount = 0;
										sumCurrAmount = 0;
									}
								}
								else
								{
									// Metered rows follow the same contiguity rule as the
									// unmetered branch above; the printed fields differ only
									// through the oMeterSign tests inside.
									if (iNextNow != 0 && (AppGlobal.StrToDate(oFeesEndDate) == AppGlobal.StrToDate(oFeesStateDate1) || (AppGlobal.StrToDate(oFeesEndDate).AddDays(1) == AppGlobal.StrToDate(oFeesStateDate1))))
									{
										//上期止日是本期起日
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										sumCurrAmount = sumCurrAmount + DueAmount + LateFeeAmount;
									}
									else
									{
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										sumCurrAmount = sumCurrAmount + DueAmount + LateFeeAmount;
										// This emitted line is built exactly as in the unmetered
										// branch, from the span's accumulated dates, readings and
										// sums.
										DataRow dr1 = dt.NewRow();
										dr1["fymc"] = oCostName;
										dr1["qj"] = HisBilliDate;
										if (oMeterSign != "")
										{
											dr1["qd"] = MStartDegree;
											dr1["zd"] = MEndDegree;
											dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
										}
										else
										{
											dr1["qd"] = sStartDate;
											dr1["zd"] = sEndDate;
											if (strCorpID != "1241")
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											else
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
											if (StanMemoValue_neix != "")
											{
												if (strCommID.ToString() != "100022")
												{
													StanMemoValue_neix = StanMemoValue_neix + "㎡";
													dr1["yl"] = StanMemoValue_neix;
												}
												else
												{
													dr1["yl"] = "";
												}
											}
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
										}
										dr1["znj"] = sumLateFeeAmount.ToString();
										dr1["je"] = sumCurrAmount.ToString();
										dt.Rows.Add(dr1);
										dt.AcceptChanges();
										sStartDate = "";
										sEndDate = "";
										MStartDegree = "";
										MEndDegree = "";
										sumLateFeeAmount = 0;
										sumCurrAmount = 0;
									}
								}
							}
							else
							{
								//临街收取费用项目不相同
								if (sStartDate == "")
								{
									// The next row has different keys, so this row closes whatever
									// span is open, together with any earlier contiguous rows, and
									// a line is printed at once.
									sStartDate = oFeesStateDate;
								}
								sEndDate = oFeesEndDate;
								sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
								sumCurrAmount = sumCurrAmount + DueAmount + LateFeeAmount;
								if (MStartDegree == "")
								{
									MStartDegree = StartDegree_neix;
								}
								MEndDegree = EndDegree_neix;
								DataRow dr1 = dt.NewRow();
								dr1["fymc"] = oCostName;
								// The two-digit period label is set here for every line. Unmetered
								// lines rebuild it below with the corporation-specific year
								// format, and metered ones keep this form.
								if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
								{
									dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
								}
								else
								{
									dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
								}
								if (oMeterSign != "")
								{
									// Metered usage is computed from the merged readings;
									// non-numeric readings convert through StrToDec.
									dr1["qd"] = MStartDegree;
									dr1["zd"] = MEndDegree;
									dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
									dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
								}
								else
								{
									dr1["qd"] = sStartDate;
									dr1["zd"] = sEndDate;
									if (strCorpID != "1241")
									{
										if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
										else
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
									}
									else
									{
										if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
										else
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
									}
									// Same area rule as above, except that a missing Num
									// explicitly prints an empty usage cell.
									string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
									if (StanMemoValue_neix != "")
									{
										if (strCommID.ToString() != "100022")
										{
											StanMemoValue_neix = StanMemoValue_neix + "㎡";
											dr1["yl"] = StanMemoValue_neix;
										}
										else
										{
											dr1["yl"] = "";
										}
									}
									else
									{
										dr1["yl"] = "";
									}
									// The unit price comes from the current row's StanMemo, that
									// is, from the last row of the merged span.
									dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
								}
								dr1["znj"] = sumLateFeeAmount.ToString();
								dr1["je"] = sumCurrAmount.ToString();
								dt.Rows.Add(dr1);
								dt.AcceptChanges();
								sStartDate = "";
								sEndDate = "";
								MStartDegree = "";
								MEndDegree = "";
								sumLateFeeAmount = 0;
								sumCurrAmount = 0;
							}
							// Only some next-row fields are cleared; all of them are reloaded from
							// the next row on the following iteration anyway.
							oCostID1 = 0;
							oCustID1 = 0;
							oRoomID1 = 0;
							oHandID1 = 0;
							oMeterSign1 = "";
							oFeesStateDate1 = "";
						}
						else
						{
							//直接打印
							DataRow dr1 = dt.NewRow();
							// Direct print makes one line per fee row, with no accumulation; the
							// span variables are not touched.
							dr1["fymc"] = oCostName;
							// The period is the fee end date's year and month as "yy年M月"; rows
							// without an end date fall back to the due date.
							if (oFeesEndDate != "")
							{
								dr1["qj"] = AppGlobal.StrToDate(oFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesEndDate).Month.ToString() + "月";
							}
							else
							{
								dr1["qj"] = AppGlobal.StrToDate(oFeesDueDateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesDueDateDate).Month.ToString() + "月";
							}
							if (oMeterSign != "")
							{
								// Metered rows print their own readings and the stored Dosage
								// value, not a computed difference.
								dr1["qd"] = StartDegree_neix;
								dr1["zd"] = EndDegree_neix;
								dr1["yl"] = Dosage_neix;
								dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
							}
							else
							{
								// Unmetered rows print their own start and end dates; the period
								// label is set again here from the same rule as above.
								dr1["qd"] = oFeesStateDate;
								dr1["zd"] = oFeesEndDate;
								if (oFeesEndDate != "")
								{
									dr1["qj"] = AppGlobal.StrToDate(oFeesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesEndDate).Month.ToString() + "月";
								}
								else
								{
									dr1["qj"] = AppGlobal.StrToDate(oFeesDueDateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesDueDateDate).Month.ToString() + "月";
								}
								string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
								if (StanMemoValue_neix != "")
								{
									if (strCommID.ToString() != "100022")
									{
										StanMemoValue_neix = StanMemoValue_neix + "㎡";
										dr1["yl"] = StanMemoValue_neix;
									}
									else
									{
										dr1["yl"] = "";
									}
								}
								else
								{
									dr1["yl"] = "";
								}
								dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
							}
							dr1["znj"] = LateFeeAmount.ToString();
							// Unmerged rows print the late fee in its own column too, and "je"
							// includes it, as on merged lines.
							dr1["je"] = (DueAmount + LateFeeAmount).ToString();
							dt.Rows.Add(dr1);
							dt.AcceptChanges();
						}
						// iNow stays equal to dr's index in Rows because foreach walks the rows in
						// index order; the next-row lookup depends on that.
						iNow = iNow + 1;
					}
				}
				// Earlier arrears: unpaid, non-prepaid debts of the same customer and room with
				// AccountsDueDate strictly before the notice start date.
				strInWhere = " and IsCharge = 0 ";
				strInWhere = strInWhere + " and CustID = " + SqlIdList_Room1267(strCustID) + " and RoomID= " + SqlIdList_Room1267(strRoomID) + " ";
				strInWhere += " and DebtsAmount > 0 ";
				// This filter has no IsProperty or cost-item condition, so the arrears cover every
				// cost item, whatever the caller selected.
				strInWhere = strInWhere + " and AccountsDueDate < '" + SqlText_Room1267(FeesStateDate) + "' ";
				strInWhere += "  and isnull(IsPrec,0) = 0  ";
				TbFees = new DBComTables.Charges.TbHSPRFees();
				TbFees.SQLEx = strInWhere;
				// HSPR_Fees_Base_Filter receives the condition through TbFees.SQLEx; the table
				// object is passed by ref.
				dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref TbFees);
				if (dtFees.Rows.Count > 0)
				{
					// Every returned row's DebtsAmount is added; unparsable values go through
					// StrToDec.
					for (int i = 0; i <= dtFees.Rows.Count - 1; i++)
					{
						//往期欠费
						ArrearsAmount = ArrearsAmount + AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
					}
				}
				// With no printed lines, no page is built or stored, even when earlier arrears
				// exist.
				if (dt.Rows.Count > 0)
				{
					int iPage;
					// Pages hold ten lines, rounded up: 20 lines give 2 pages, and 23 give 3
					// pages, with 3 lines on the last one.
					if (dt.Rows.Count%10 == 0)
					{
						iPage = dt.Rows.Count/10;
					}
					else
					{
						iPage = dt.Rows.Count/10 + 1;
					}
					// dAmount is declared outside the page loop, so it keeps adding across pages.
					// The last page therefore shows the total of all lines, not just its own ten.
					decimal dAmount;
					dAmount = 0;
					// dAmountAll is the total "je" of all lines and is fixed before any page is
					// built; it is the only amount the storage test compares.
					decimal dAmountAll = 0;
					for (int iAll = 0; iAll < dt.Rows.Count; iAll++) dAmountAll += AppGlobal.StrToDec(dt.Rows[iAll]["je"].ToString());
					for (int iN = 0; iN <= iPage - 1; iN++)
					{
						// iMax is the exclusive end index of this page's slice of dt, capped at
						// the row count for a short last page.
						int iMax = (iN + 1)*10;
						int iNow = 0;
						StringBuilder oXML = new StringBuilder("");
						StringBuilder oXMLFeesDetail = new StringBuilder("");
						decimal AdvAmount_Last;
						AdvAmount_Last = 0;
						if (iMax > dt.Rows.Count)
						{
							iMax = dt.Rows.Count;
						}
						// Each page is a single ROW element with fixed child names, so the report
						// layout can bind to the same fields on every page.
						oXML.Append("<ROW>");
						// The addressee line takes the room sign and customer name from the first
						// query row, whichever page is being built.
						if ((strCommID.ToString().Substring(0, 4) == "1295"))
						{
							oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
						}
						else
						{
							// These two communities show the room sign without the customer name.
							if ((strCommID == "128001" || strCommID == "119601"))
							{
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
							}
							else if ((strCommID == "126201"))
							{
								// Community 126201 adds the room sign's first character after the
								// bracket.
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
							}
							else
							{
								// Every other community shows the customer name before the
								// bracketed room sign.
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
							}
						}
						// Community 120502 prints an empty period line; the others show the
						// requested range as "yyyy年MM月dd日至…".
						if ((strCommID == "120502"))
						{
							oXML.Append("<fyqj>" + "" + "</fyqj>");
						}
						else
						{
							oXML.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
						}
						// Lines fill slots 1 to 10 on each page; the slot number is reset per page
						// and becomes part of each element name.
						for (int i = iN*10; i <= iMax - 1; i++)
						{
							iNow = iNow + 1;
							Field = "fymc" + iNow.ToString();
							// Only the cost name and the header text are escaped for XML; the
							// other cells are inserted as they are.
							oXML.Append("<" + Field + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + Field + ">");
							Field = "qj" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["qj"].ToString() + "</" + Field + ">");
							Field = "qd" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["qd"].ToString() + "</" + Field + ">");
							Field = "zd" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["zd"].ToString() + "</" + Field + ">");
							Field = "yl" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["yl"].ToString() + "</" + Field + ">");
							Field = "dj" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["ddj"].ToString() + "</" + Field + ">");
							Field = "znj" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["znj"].ToString() + "</" + Field + ">");
							Field = "je" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["je"].ToString() + "</" + Field + ">");
							// The page's amounts are added into the running total used on the last
							// page.
							dAmount = dAmount + AppGlobal.StrToDec(dt.Rows[i]["je"].ToString());
						}
						// This status value is passed on with the page when it is stored.
						if (dt.Rows.Count > 0)
						{
							//打印
							FeesStatus = 0;
						}
						else
						{
							//未找到记录
							FeesStatus = 1;
						}
						//补足记录数
						for (int i = iNow + 1; i <= 10; i++)
						{
							// Unused slots up to 10 are written as empty elements, so every page
							// has the same set of fields: with 3 lines, slots 4 to 10 are empty.
							Field = "fymc" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "qj" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "qd" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "zd" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "yl" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "dj" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "znj" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "je" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
						}
						DataTable dtAdvs;
						dtAdvs = null;
						// The advance-payment balance comes from one of two account queries,
						// chosen by corporation 1213. It is re-queried for every page.
						if (strCorpID != "1213")
						{
							dtAdvs = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
						}
						else
						{
							dtAdvs = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);
						}
						if (dtAdvs.Rows.Count > 0)
						{
							// Only the first returned row's PrecAmount is shown; with no row the
							// balance prints as 0.
							AdvAmount_Last = AppGlobal.StrToDec(dtAdvs.Rows[0]["PrecAmount"].ToString());
						}
						// A one-page notice carries the full summary. There dAmount already equals
						// the sum of all lines.
						if (iPage == 1)
						{
							decimal AdvAmount_tz;
							AdvAmount_tz = 0;
							// ljyj is this notice's total plus earlier arrears, e.g. 200 in lines
							// and 50 in arrears give 250.
							AdvAmount_tz = dAmount + ArrearsAmount;
							oXML.Append("<bcyj>" + dAmount + "</bcyj>");
							oXML.Append("<bcyjdx>" + dAmount + "</bcyjdx>");
							oXML.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
							oXML.Append("<ljyj>" + AdvAmount_tz.ToString() + "</ljyj>");
							oXML.Append("<yjye>" + AdvAmount_Last + "</yjye>");
							oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
							oXML.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
							oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
						}
						else
						{
							// On a multi-page notice only the last page carries the summary, with
							// the running total of all pages.
							if (iN+1 == iPage)
							{
								decimal AdvAmount_tz;
								AdvAmount_tz = 0;
								AdvAmount_tz = dAmount + ArrearsAmount;
								oXML.Append("<bcyj>" + dAmount + "</bcyj>");
								oXML.Append("<bcyjdx>" + dAmount + "</bcyjdx>");
								oXML.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
								oXML.Append("<ljyj>" + AdvAmount_tz.ToString() + "</ljyj>");
								oXML.Append("<yjye>" + AdvAmount_Last + "</yjye>");
								oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
								oXML.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
								oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
							}
							else
							{
								// Earlier pages leave the totals blank and show only the
								// inscription name, without the corporation name.
								oXML.Append("<bcyj>" + "" + "</bcyj>");
								oXML.Append("<bcyjdx>" + "" + "</bcyjdx>");
								oXML.Append("<qqqf>" + "" + "</qqqf>");
								oXML.Append("<ljyj>" + "" + "</ljyj>");
								oXML.Append("<yjye>" + "" + "</yjye>");
								oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
								oXML.Append("<xqmc>" + strInscribeName + "</xqmc>");
								oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
							}
						}
						// The page element is closed here, before the storage test.
						oXML.Append("</ROW>");
						oDataTable.Dispose();
						// Each page is stored separately, and only when the chosen comparison
						// between dAmountAll, the total of all lines, and deAmount holds, so all
						// pages of a notice pass or fail together. A symbol outside
						// the four listed stores nothing.
						if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
						{
							//任意比较
							switch (strCompSymbol)
							{
								// Each case stores the page only when the whole notice's total
								// passes the test against deAmount, so pages are never stored
								// selectively.
								case "<>":
									if (dAmountAll != deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case ">=":
									if (dAmountAll >= deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case ">":
									if (dAmountAll > deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case "=":
									if (dAmountAll == deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
							}
						}
					}
				}
			}
			else
			{
				// This path handles every community outside the five listed. It mirrors the
				// late-fee path but has no late-fee column and no late fee in its amounts.
				Field = "";
				ArrearsAmount = 0;
				dt = new DataTable();
				dt.Columns.Add("fymc", typeof(string));
				dt.Columns.Add("qj", typeof(string));
				dt.Columns.Add("qd", typeof(string));
				dt.Columns.Add("zd", typeof(string));
				dt.Columns.Add("yl", typeof(string));
				dt.Columns.Add("ddj", typeof(string));
				// There is no znj column here, and the page XML below has no znj slots either.
				dt.Columns.Add("je", typeof(string));
				//查询数据
				strWhere = " and IsCharge = 0 ";
				strWhere = strWhere + " and CustID = " + SqlIdList_Room1267(strCustID) + " and RoomID= " + SqlIdList_Room1267(strRoomID) + " ";
				strWhere += " and DebtsAmount > 0 ";
				strWhere += "  and isnull(IsPrec,0) = 0  ";
				if (IsProperty != "2")
				{
					strWhere = strWhere + " And   isnull(IsProperty,0) = " + SqlIdList_Room1267(IsProperty) + " ";
				}
				if (!string.IsNullOrEmpty(strCostIDs))
				{
					strWhere = strWhere + " and CostID in ( " + SqlIdList_Room1267(strCostIDs) + ")";
				}
				string strDatePeriod;
				strDatePeriod = "AccountsDueDate between '" + SqlText_Room1267(FeesStateDate) + "' and '" + SqlText_Room1267(FeesEndDate) + "'";
				if (iFeesDueDateType == 2)
				{
					//应收期开始日期 AccountsDueDate 与 应收期 截至日期 NewAccountsDuedate 
					strDatePeriod = strDatePeriod + " or NewAccountsDuedate between '" + SqlText_Room1267(FeesStateDate) + "' and '" + SqlText_Room1267(FeesEndDate) + "' ";
				}
				strWhere = strWhere + " and (" + strDatePeriod + ")";
				// This query is the plain fee filter; the late fee is never read on this path.
				DataTable oDataTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strWhere);
				if (oDataTable.Rows.Count > 0)
				{
					//本期收费
					string oCostName = "";
					string oFeesDueDateDate = "";
					string oFeesStateDate = "";
					string oFeesEndDate = "";
					string StanMemo = "";
					string oMeterSign = "";
					long oCostID = 0;
					long oCustID = 0;
					long oRoomID = 0;
					long oHandID = 0;
					long oIncidentID = 0;
					long oLeaseContID = 0;
					long oContID = 0;
					string StartDegree_neix = "";
					string EndDegree_neix = "";
					string Dosage_neix = "";
					decimal DueAmount = 0;
					decimal DueAmount_Temp = 0;
					// LateFeeAmount is never assigned on this path, so the late-fee sums here stay
					// at 0.
					decimal LateFeeAmount = 0;
					string HisBilliDate = "";
					string sStartDate = "";
					string sEndDate = "";
					string MStartDegree = "";
					string MEndDegree = "";
					decimal sumLateFeeAmount = 0;
					decimal PerStanAmount = 0;
					decimal sumCurrAmount = 0;
					string oMeterSign1 = "";
					string oFeesStateDate1 = "";
					long oCostID1 = 0;
					long oCustID1 = 0;
					long oRoomID1 = 0;
					long oHandID1 = 0;
					long oIncidentID1 = 0;
					long oLeaseContID1 = 0;
					long oContID1 = 0;
					decimal PerStanAmount1 = 0;
					int iRecordCount = oDataTable.Rows.Count;
					int iNow = 0;
					if (oDataTable.Rows.Count == 1)
					{
						strIsComb = "0";
					}
					foreach (DataRow dr in oDataTable.Rows)
					{
						oCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
						oCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
						oRoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
						oHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
						oIncidentID = AppGlobal.StrToLong(dr["IncidentID"].ToString());
						oLeaseContID = AppGlobal.StrToLong(dr["LeaseContID"].ToString());
						oContID = AppGlobal.StrToLong(dr["ContID"].ToString());
						PerStanAmount = AppGlobal.StrToDec(dr["PerStanAmount"].ToString());
						oMeterSign = dr["MeterSign"].ToString();
						StanMemo = dr["StanMemo"].ToString();
						oCostName = dr["CostName"].ToString();
						oFeesDueDateDate = dr["FeesDueDate"].ToString();
						oFeesStateDate = AppGlobal.StrDateToDate(dr["FeesStateDate"].ToString());
						oFeesEndDate = AppGlobal.StrDateToDate(dr["FeesEndDate"].ToString());
						StartDegree_neix = AppGlobal.GetStanMemoValue(StanMemo, "StartDegree");
						EndDegree_neix = AppGlobal.GetStanMemoValue(StanMemo, "EndDegree");
						Dosage_neix = AppGlobal.GetStanMemoValue(StanMemo, "Dosage");
						if (oFeesDueDateDate != "")
						{
							HisBilliDate = AppGlobal.StrToDate(oFeesDueDateDate).ToString("yyyy年MM月");
						}
						DueAmount_Temp = AppGlobal.StrToDec(dr["DueAmount"].ToString());
						// Amounts on this path are the due amount alone.
						DueAmount = DueAmount_Temp;
						if (strIsComb == "1")
						{
							int iNextNow;
							iNextNow = iNow + 1;
							if (iNextNow >= iRecordCount)
							{
								iNextNow = 0;
							}
							DataRow drNext;
							drNext = oDataTable.Rows[iNextNow];
							oCostID1 = AppGlobal.StrToLong(drNext["CostID"].ToString());
							oCustID1 = AppGlobal.StrToLong(drNext["CustID"].ToString());
							oRoomID1 = AppGlobal.StrToLong(drNext["RoomID"].ToString());
							oHandID1 = AppGlobal.StrToLong(drNext["HandID"].ToString());
							oIncidentID1 = AppGlobal.StrToLong(drNext["IncidentID"].ToString());
							oLeaseContID1 = AppGlobal.StrToLong(drNext["LeaseContID"].ToString());
							oContID1 = AppGlobal.StrToLong(drNext["ContID"].ToString());
							PerStanAmount1 = AppGlobal.StrToDec(drNext["PerStanAmount"].ToString());
							oMeterSign1 = drNext["MeterSign"].ToString();
							oFeesStateDate1 = AppGlobal.StrDateToDate(drNext["FeesStateDate"].ToString());
							if ((oCostID1 == oCostID) && (oCustID1 == oCustID) && (oRoomID1 == oRoomID) && (oHandID1 == oHandID) && (oMeterSign1 == oMeterSign) && (oIncidentID == oIncidentID1) && (oLeaseContID == oLeaseContID1) && (oContID == oContID1) && (PerStanAmount == PerStanAmount1))
							{
								// 费用项目相同且收费单价相同
								if (oMeterSign == "")
								{
									//按年计算
									if (iNextNow != 0 && (AppGlobal.StrToDate(oFeesEndDate) == AppGlobal.StrToDate(oFeesStateDate1) || (AppGlobal.StrToDate(oFeesEndDate).AddDays(1) == AppGlobal.StrToDate(oFeesStateDate1))))
									{
										//上期止日是本期起日
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										// Contiguous rows add only their due amount to the open
										// span, e.g. two 100 rows give one line of 200.
										sumCurrAmount = sumCurrAmount + DueAmount;
									}
									else
									{
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										// The span is closed and printed as on the late-fee path,
										// with je holding due amounts only.
										sumCurrAmount = sumCurrAmount + DueAmount;
										DataRow dr1 = dt.NewRow();
										dr1["fymc"] = oCostName;
										dr1["qj"] = HisBilliDate;
										if (oMeterSign != "")
										{
											dr1["qd"] = MStartDegree;
											dr1["zd"] = MEndDegree;
											dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
										}
										else
										{
											dr1["qd"] = sStartDate;
											dr1["zd"] = sEndDate;
											if (strCorpID != "1241")
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											else
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
											if (StanMemoValue_neix != "")
											{
												if (strCommID.ToString() != "100022")
												{
													StanMemoValue_neix = StanMemoValue_neix + "㎡";
													dr1["yl"] = StanMemoValue_neix;
												}
												else
												{
													dr1["yl"] = "";
												}
											}
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
										}
										// Only the accumulated due amount is written; this table
										// has no late-fee cell.
										dr1["je"] = sumCurrAmount.ToString();
										dt.Rows.Add(dr1);
										dt.AcceptChanges();
										sStartDate = "";
										sEndDate = "";
										MStartDegree = "";
										MEndDegree = "";
										sumCurrAmount = 0;
									}
								}
								else
								{
									if (iNextNow != 0 && (AppGlobal.StrToDate(oFeesEndDate) == AppGlobal.StrToDate(oFeesStateDate1) || (AppGlobal.StrToDate(oFeesEndDate).AddDays(1) == AppGlobal.StrToDate(oFeesStateDate1))))
									{
										//上期止日是本期起日
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumCurrAmount = sumCurrAmount + DueAmount;
									}
									else
									{
										if (sStartDate == "")
										{
											sStartDate = oFeesStateDate;
										}
										sEndDate = oFeesEndDate;
										if (MStartDegree == "")
										{
											MStartDegree = StartDegree_neix;
										}
										MEndDegree = EndDegree_neix;
										sumLateFeeAmount = sumLateFeeAmount + LateFeeAmount;
										sumCurrAmount = sumCurrAmount + DueAmount;
										DataRow dr1 = dt.NewRow();
										dr1["fymc"] = oCostName;
										dr1["qj"] = HisBilliDate;
										if (oMeterSign != "")
										{
											dr1["qd"] = MStartDegree;
											dr1["zd"] = MEndDegree;
											dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
										}
										else
										{
											dr1["qd"] = sStartDate;
											dr1["zd"] = sEndDate;
											if (strCorpID != "1241")
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											else
											{
												if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
												else
												{
													dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
												}
											}
											string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
											if (StanMemoValue_neix != "")
											{
												if (strCommID.ToString() != "100022")
												{
													StanMemoValue_neix = StanMemoValue_neix + "㎡";
													dr1["yl"] = StanMemoValue_neix;
												}
												else
												{
													dr1["yl"] = "";
												}
											}
											dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
										}
										dr1["je"] = sumCurrAmount.ToString();
										dt.Rows.Add(dr1);
										dt.AcceptChanges();
										sStartDate = "";
										sEndDate = "";
										MStartDegree = "";
										MEndDegree = "";
										sumCurrAmount = 0;
									}
								}
							}
							else
							{
								//临街收取费用项目不相同
								if (sStartDate == "")
								{
									sStartDate = oFeesStateDate;
								}
								sEndDate = oFeesEndDate;
								// The mismatch branch again closes the open span together with
								// this row, using due amounts only.
								sumCurrAmount = sumCurrAmount + DueAmount;
								if (MStartDegree == "")
								{
									MStartDegree = StartDegree_neix;
								}
								MEndDegree = EndDegree_neix;
								DataRow dr1 = dt.NewRow();
								dr1["fymc"] = oCostName;
								if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
								{
									dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
								}
								else
								{
									dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
								}
								if (oMeterSign != "")
								{
									dr1["qd"] = MStartDegree;
									dr1["zd"] = MEndDegree;
									dr1["yl"] = (AppGlobal.StrToDec(MEndDegree) - AppGlobal.StrToDec(MStartDegree)).ToString();
									dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
								}
								else
								{
									dr1["qd"] = sStartDate;
									dr1["zd"] = sEndDate;
									if (strCorpID != "1241")
									{
										if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
										else
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
									}
									else
									{
										if (AppGlobal.CompDateMonth(sStartDate, sEndDate) > 0)
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sStartDate).Month.ToString() + "-" + AppGlobal.StrToDate(sEndDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
										else
										{
											dr1["qj"] = AppGlobal.StrToDate(sStartDate).Year.ToString() + "." + AppGlobal.StrToDate(sEndDate).Month.ToString();
										}
									}
									string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
									if (StanMemoValue_neix != "")
									{
										if (strCommID.ToString() != "100022")
										{
											StanMemoValue_neix = StanMemoValue_neix + "㎡";
											dr1["yl"] = StanMemoValue_neix;
										}
										else
										{
											dr1["yl"] = "";
										}
									}
									else
									{
										dr1["yl"] = "";
									}
									dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
								}
								dr1["je"] = sumCurrAmount.ToString();
								dt.Rows.Add(dr1);
								dt.AcceptChanges();
								sStartDate = "";
								sEndDate = "";
								MStartDegree = "";
								MEndDegree = "";
								sumLateFeeAmount = 0;
								sumCurrAmount = 0;
							}
							oCostID1 = 0;
							oCustID1 = 0;
							oRoomID1 = 0;
							oHandID1 = 0;
							oMeterSign1 = "";
							oFeesStateDate1 = "";
						}
						else
						{
							// Direct print on this path always takes the year from the start date
							// and the month from the end date, e.g. Dec 2022 to Jan 2023 gives
							// "22年1月".
							DataRow dr1 = dt.NewRow();
							dr1["fymc"] = oCostName;
							dr1["qj"] = AppGlobal.StrToDate(oFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesEndDate).Month.ToString() + "月";
							if (oMeterSign != "")
							{
								// Metered rows print their own readings and the stored Dosage, as
								// on the late-fee path.
								dr1["qd"] = StartDegree_neix;
								dr1["zd"] = EndDegree_neix;
								dr1["yl"] = Dosage_neix;
								dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "Price");
							}
							else
							{
								dr1["qd"] = oFeesStateDate;
								dr1["zd"] = oFeesEndDate;
								dr1["qj"] = AppGlobal.StrToDate(oFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(oFeesEndDate).Month.ToString() + "月";
								string StanMemoValue_neix = AppGlobal.GetStanMemoValue(StanMemo, "Num");
								if (StanMemoValue_neix != "")
								{
									if (strCommID.ToString() != "100022")
									{
										StanMemoValue_neix = StanMemoValue_neix + "㎡";
										dr1["yl"] = StanMemoValue_neix;
									}
									else
									{
										dr1["yl"] = "";
									}
								}
								else
								{
									dr1["yl"] = "";
								}
								dr1["ddj"] = AppGlobal.GetStanMemoValue(StanMemo, "StanAmount");
							}
							// je is the row's due amount alone.
							dr1["je"] = DueAmount.ToString();
							dt.Rows.Add(dr1);
							dt.AcceptChanges();
						}
						iNow = iNow + 1;
					}
				}
				// This arrears query matches the one on the late-fee path: same customer and room,
				// due before the start date, with no cost-item filter.
				strInWhere = " and IsCharge = 0 ";
				strInWhere = strInWhere + " and CustID = " + SqlIdList_Room1267(strCustID) + " and RoomID= " + SqlIdList_Room1267(strRoomID) + " ";
				strInWhere += " and DebtsAmount > 0 ";
				strInWhere = strInWhere + " and AccountsDueDate < '" + SqlText_Room1267(FeesStateDate) + "' ";
				strInWhere += "  and isnull(IsPrec,0) = 0  ";
				TbFees = new DBComTables.Charges.TbHSPRFees();
				TbFees.SQLEx = strInWhere;
				dtFees = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref TbFees);
				if (dtFees.Rows.Count > 0)
				{
					for (int i = 0; i <= dtFees.Rows.Count - 1; i++)
					{
						//往期欠费
						ArrearsAmount = ArrearsAmount + AppGlobal.StrToDec(dtFees.Rows[i]["DebtsAmount"].ToString());
					}
				}
				// Pagination, the summary figures and the storage test follow the late-fee path,
				// with seven fields per slot instead of eight.
				if (dt.Rows.Count > 0)
				{
					//打印
					int iPage;
					if (dt.Rows.Count%10 == 0)
					{
						iPage = dt.Rows.Count/10;
					}
					else
					{
						iPage = dt.Rows.Count/10 + 1;
					}
					decimal dAmount;
					dAmount = 0;
					decimal dAmountAll = 0;
					// dAmountAll here totals due amounts only, so the same deAmount threshold can
					// select different notices than on the late-fee path.
					for (int iAll = 0; iAll < dt.Rows.Count; iAll++) dAmountAll += AppGlobal.StrToDec(dt.Rows[iAll]["je"].ToString());
					for (int iN = 0; iN <= iPage - 1; iN++)
					{
						int iMax = (iN + 1)*10;
						int iNow = 0;
						StringBuilder oXML = new StringBuilder("");
						StringBuilder oXMLFeesDetail = new StringBuilder("");
						decimal AdvAmount_Last;
						AdvAmount_Last = 0;
						if (iMax > dt.Rows.Count)
						{
							iMax = dt.Rows.Count;
						}
						oXML.Append("<ROW>");
						if ((strCommID.ToString().Substring(0, 4) == "1295"))
						{
							oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
						}
						else
						{
							if ((strCommID == "128001" || strCommID == "119601"))
							{
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
							}
							else if ((strCommID == "126201"))
							{
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString().Substring(0, 1)) + "</yqr>");
							}
							else
							{
								oXML.Append("<yqr>" + "致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(oDataTable.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>");
							}
						}
						if ((strCommID == "120502"))
						{
							oXML.Append("<fyqj>" + "" + "</fyqj>");
						}
						else
						{
							oXML.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");
						}
						// Slots are filled from this page's slice of dt in order, as on the
						// late-fee path.
						for (int i = iN*10; i <= iMax - 1; i++)
						{
							iNow = iNow + 1;
							Field = "fymc" + iNow.ToString();
							oXML.Append("<" + Field + ">" + System.Security.SecurityElement.Escape(dt.Rows[i]["fymc"].ToString()) + "</" + Field + ">");
							Field = "qj" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["qj"].ToString() + "</" + Field + ">");
							Field = "qd" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["qd"].ToString() + "</" + Field + ">");
							Field = "zd" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["zd"].ToString() + "</" + Field + ">");
							Field = "yl" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["yl"].ToString() + "</" + Field + ">");
							Field = "dj" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["ddj"].ToString() + "</" + Field + ">");
							Field = "je" + iNow.ToString();
							oXML.Append("<" + Field + ">" + dt.Rows[i]["je"].ToString() + "</" + Field + ">");
							dAmount = dAmount + AppGlobal.StrToDec(dt.Rows[i]["je"].ToString());
						}
						if (dt.Rows.Count > 0)
						{
							//打印
							FeesStatus = 0;
						}
						else
						{
							//未找到记录
							FeesStatus = 1;
						}
						//补足记录数
						for (int i = iNow + 1; i <= 10; i++)
						{
							Field = "fymc" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "qj" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "qd" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "zd" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "yl" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "dj" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
							Field = "je" + i.ToString();
							oXML.Append("<" + Field + ">" + "</" + Field + ">");
						}
						DataTable dtAdvs;
						dtAdvs = null;
						if (strCorpID != "1213")
						{
							// The advance balance is queried per page, with the same
							// corporation-1213 split as above.
							dtAdvs = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0); // 没有财务期
						}
						else
						{
							dtAdvs = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsIsPrec_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0); // 没有财务期
						}
						if (dtAdvs.Rows.Count > 0)
						{
							AdvAmount_Last = AppGlobal.StrToDec(dtAdvs.Rows[0]["PrecAmount"].ToString());
						}
						if (iPage == 1)
						{
							decimal AdvAmount_tz;
							AdvAmount_tz = 0;
							AdvAmount_tz = dAmount + ArrearsAmount;
							oXML.Append("<bcyj>" + dAmount + "</bcyj>");
							oXML.Append("<bcyjdx>" + dAmount + "</bcyjdx>");
							oXML.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
							oXML.Append("<ljyj>" + AdvAmount_tz.ToString() + "</ljyj>");
							oXML.Append("<yjye>" + AdvAmount_Last + "</yjye>");
							oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
							oXML.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
							oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
						}
						else
						{
							// Only the last page of a multi-page notice carries the totals.
							if (iN+1 == iPage)
							{
								decimal AdvAmount_tz;
								AdvAmount_tz = 0;
								AdvAmount_tz = dAmount + ArrearsAmount;
								oXML.Append("<bcyj>" + dAmount + "</bcyj>");
								oXML.Append("<bcyjdx>" + dAmount + "</bcyjdx>");
								oXML.Append("<qqqf>" + ArrearsAmount + "</qqqf>");
								oXML.Append("<ljyj>" + AdvAmount_tz.ToString() + "</ljyj>");
								oXML.Append("<yjye>" + AdvAmount_Last + "</yjye>");
								oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
								oXML.Append("<xqmc>" + CorpName + " " + strInscribeName + "</xqmc>");
								oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
							}
							else
							{
								oXML.Append("<bcyj>" + "" + "</bcyj>");
								oXML.Append("<bcyjdx>" + "" + "</bcyjdx>");
								oXML.Append("<qqqf>" + "" + "</qqqf>");
								oXML.Append("<ljyj>" + "" + "</ljyj>");
								oXML.Append("<yjye>" + "" + "</yjye>");
								oXML.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");
								oXML.Append("<xqmc>" + strInscribeName + "</xqmc>");
								oXML.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");
							}
						}
						oXML.Append("</ROW>");
						oDataTable.Dispose();
						// Same comparison as on the late-fee path. Here "je" and so
						// dAmountAll hold due amounts only.
						if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
						{
							//任意比较
							switch (strCompSymbol)
							{
								// The comparison against deAmount decides whether each page is
								// stored, exactly as on the late-fee path.
								case "<>":
									if (dAmountAll != deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case ">=":
									if (dAmountAll >= deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case ">":
									if (dAmountAll > deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
								case "=":
									if (dAmountAll == deAmount)
									{
										//插入记录列表
										InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, oXML.ToString(), oXMLFeesDetail.ToString(), FeesStatus, 1, UseRepID, LoginSQLConnStr);
									}
									break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns a comma-separated ID string into a list of integers for direct insertion into SQL
		/// text. Entries that do not parse are dropped.
		/// </summary>
		private static string SqlIdList_Room1267(string strIDs)
		{
			// Null or empty input is returned unchanged, not as "0".
			if (string.IsNullOrEmpty(strIDs))
			{
				return strIDs;
			}
			StringBuilder oIDs = new StringBuilder("");
			foreach (string strID in strIDs.Split(','))
			{
				long lID;
				// Spaces and then single quotes are trimmed from each entry before parsing, so "
				// '12' , x, 007" gives "12,7".
				if (long.TryParse(strID.Trim().Trim('\''), out lID))
				{
					if (oIDs.Length > 0)
					{
						oIDs.Append(",");
					}
					oIDs.Append(lID.ToString());
				}
			}
			// If no entry parses, "0" is returned, so the condition stays valid SQL and matches
			// nothing.
			if (oIDs.Length == 0)
			{
				return "0";
			}
			return oIDs.ToString();
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
		/// becomes a''b; null is returned unchanged.
		/// </summary>
		private static string SqlText_Room1267(string strText)
		{
			if (strText == null)
			{
				return strText;
			}
			return strText.Replace("'", "''");
		}
	}
}
