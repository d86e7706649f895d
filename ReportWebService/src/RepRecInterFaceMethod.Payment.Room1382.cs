/*
 * Builds a paged payment notice for one customer's room and stores it as XML report rows. Unpaid,
 * non-prepaid fee rows whose due dates fall in the requested window are read through TWBusinRule.
 * They are either copied one per line or merged into runs of matching, date-contiguous fees, and
 * the results collect in an in-memory table of string columns. Arrears due before the window are
 * summed separately. The table is then cut into pages of six lines, each serialized as one ROW
 * fragment with numbered tags, and only the last page carries the totals. Pages go to
 * InsertReportPayment only when the grand total of all lines passes the caller's comparison with
 * deAmount.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Text;
using Dapper;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
         /// <summary>
		/// 打印缴费通知单
		/// </summary>
		/// <param name="strCustID"></param>
		/// <param name="strRoomID"></param>
		/// <param name="strCorpID"></param>
		/// <param name="FeesStateDate"></param>
		/// <param name="FeesEndDate"></param>
		/// <param name="PrintContent"></param>
		/// <returns></returns>
		public void CrePaymentRepName_Room1382(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID,  
            string strCorpID, string FeesStateDate, string FeesEndDate, 
                string PrintContent, string IsProperty, string strCostIDs,       
            string CorpName, string CommName, string UserCode,
            string strInscribeName, int iFeesDueDateType, int iStartNum,  
			/// 转呈信息
			long UseRepID,
			string strIsComb,
			string strCompSymbol,
			decimal deAmount)
		{
			int iIsEmpty;
			string FieldName;
			// Debts holds the sum of arrears due before the window; it is filled after the fee
			// lines are built and printed on the last page.
			Decimal Debts;
            Debts = 0;
			//建立报表数据表
            
            string InscribeName = strInscribeName; // 单位落款
            
            System.Data.DataTable dtReport = new System.Data.DataTable(); //存放报表信息的临时表

            // Every column is a string, so each value is formatted before it is stored. fymc holds
            // the fee name and qj the period label. qd and zd hold either the start and end dates
            // or the start and end meter readings. yl holds usage, ddj the unit price, jm the
            // waived amount and je the owed amount.
            dtReport.Columns.Add("fymc", typeof(string));
			dtReport.Columns.Add("qj", typeof(string));
			dtReport.Columns.Add("qd", typeof(string));
			dtReport.Columns.Add("zd", typeof(string));
			dtReport.Columns.Add("yl", typeof(string));
			dtReport.Columns.Add("ddj", typeof(string));
			dtReport.Columns.Add("jm", typeof(string));
			dtReport.Columns.Add("je", typeof(string));

			// The IDs go through AppGlobal.StrToLong and back to text, so only a number reaches
			// the SQL string; the dates have single quotes doubled so they cannot close the
			// literal they are placed in.
			string sqlCustID = AppGlobal.StrToLong(strCustID).ToString();
			string sqlRoomID = AppGlobal.StrToLong(strRoomID).ToString();
			string sqlFeesStateDate = FeesStateDate == null ? null : FeesStateDate.Replace("'", "''");
			string sqlFeesEndDate = FeesEndDate == null ? null : FeesEndDate.Replace("'", "''");

			//常规信息（费用）
			string filterFees = " and IsCharge = 0 "; //没开缴费通知单
			// The filter starts with " and ", so the business rule appends it to its own WHERE
			// clause.
			filterFees += " and CustID = " + sqlCustID + " and RoomID= " + sqlRoomID + " ";
			filterFees += " and DebtsAmount > 0 "; // 欠费金额 > 0
			filterFees += "  and isnull(IsPrec,0) = 0  "; //非预收账款

            // Any value other than "2" becomes an integer filter on IsProperty; "2" leaves every
            // property type in.
            if (IsProperty != "2") // IsProperty = 2: 按费用情况排序 打印取费用性质数据
            {
                filterFees += " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }
            if (!string.IsNullOrEmpty(strCostIDs)){ // 指定费用项目打印
                StringBuilder sbCostIDs = new StringBuilder("");
                // Each comma-separated item keeps only its digits, and items with no digits are
                // dropped; for example "12, 3a4,x" becomes "12,34".
                foreach (string costItem in (strCostIDs ?? "").Split(','))
                {
                    StringBuilder sbCostItem = new StringBuilder("");
                    foreach (char c in costItem)
                    {
                        if (c >= '0' && c <= '9')
                        {
                            sbCostItem.Append(c);
                        }
                    }
                    if (sbCostItem.Length > 0)
                    {
                        if (sbCostIDs.Length > 0)
                        {
                            sbCostIDs.Append(',');
                        }
                        sbCostIDs.Append(sbCostItem.ToString());
                    }
                }
                filterFees += " and CostID in ( " + sbCostIDs.ToString() + ")";
            }
            string filterByDate = "AccountsDueDate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "'";
            // 分摊按 计费年月
            if (iFeesDueDateType == 2 ) {
                filterByDate = filterByDate + " or NewAccountsDuedate between '" + sqlFeesStateDate + "' and '" + sqlFeesEndDate + "' ";
            }
            // The parentheses keep the OR from the line above inside the date test, so it cannot
            // bypass the customer, room and debt conditions.
            filterFees = filterFees + " and (" + filterByDate + ")";
			DataTable dtFees;
            dtFees = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_ContributionsFees_Filter(filterFees);
			if(dtFees.Rows.Count > 0)
			{
				string costName = "";
				string feesDueDate = "";
				string feesStateDate = "";
				string feesEndDate = "";
				string firFeesStateDate = "";
				string firFeesEndDate = "";
				long costID = 0;
				long custID = 0;
				long roomID = 0;
				long handID = 0;
				long incidentID = 0;
				long leaseContID = 0;
				long contID = 0;
				Decimal PerStanAmount;
				Decimal DebtsAmount;
				Decimal WaivAmount;
				Decimal CompDebtsAmount;
				Decimal CompWaivAmount;
				Decimal SubtotaDebtsAmount = 0;
				Decimal SubtotaWaivAmount = 0;
				string meterSign = "";
				string stanMemo = "";
				string firStartDegree = "";
				string firEndDegree = "";
				string feesYearMonth = "";
				string startDegree = "";	//读表数
				string endDegree = "";
				string dosage = "";			//用量
				// rowCount is used by the merge look-ahead to detect the last row.
				int rowCount = dtFees.Rows.Count;	//通知单数据记录数								
				int i = 0;
				foreach (DataRow rowFees in dtFees.Rows)
				{
					costID = AppGlobal.StrToLong(rowFees["CostID"].ToString());				
					custID = AppGlobal.StrToLong(rowFees["CustID"].ToString());				
					roomID = AppGlobal.StrToLong(rowFees["RoomID"].ToString());				
					handID = AppGlobal.StrToLong(rowFees["HandID"].ToString());				
					incidentID = AppGlobal.StrToLong(rowFees["IncidentID"].ToString());			
					leaseContID = AppGlobal.StrToLong(rowFees["LeaseContID"].ToString());		
					contID = AppGlobal.StrToLong(rowFees["ContID"].ToString());					
					PerStanAmount = AppGlobal.StrToDec(rowFees["PerStanAmount"].ToString());	
					meterSign = rowFees["MeterSign"].ToString();								
					stanMemo = rowFees["StanMemo"].ToString();								
					
					costName = rowFees["CostName"].ToString();						//取费用项目名称
					feesDueDate = rowFees["FeesDueDate"].ToString();				//缴费通知日期
					feesStateDate = AppGlobal.StrDateToDate(rowFees["FeesStateDate"].ToString());		//取费用日期段
					feesEndDate = AppGlobal.StrDateToDate(rowFees["FeesEndDate"].ToString());		//取费用日期段

					startDegree = AppGlobal.GetStanMemoValue(stanMemo, "StartDegree");	//取起度
					endDegree = AppGlobal.GetStanMemoValue(stanMemo, "EndDegree");		//止度
					dosage = AppGlobal.GetStanMemoValue(stanMemo, "Dosage");			//用量
					// feesYearMonth is declared outside the loop, so a row with an empty
					// FeesDueDate keeps the previous row's month.
					if(feesDueDate != ""){
						feesYearMonth = AppGlobal.StrToDate(feesDueDate).ToString("yyyy年MM月");
					}							
					DebtsAmount = AppGlobal.StrToDec(rowFees["DebtsAmount"].ToString());	//拖欠金额
					WaivAmount = AppGlobal.StrToDec(rowFees["WaivAmount"].ToString());		//减免金额
					// The Comp copies are what get added to the group subtotals when merging.
					CompDebtsAmount = DebtsAmount;											//存放合并后费用
					CompWaivAmount = WaivAmount;

					// In merge mode, consecutive rows that agree on every key compared below and
					// whose dates touch are folded into one report line. The fir* variables and
					// the Subtota* sums carry the open group from row to row. Any other strIsComb
					// value prints one line per fee row.
					if(strIsComb == "1")	//合并
					{
						int iNext = i+1;	//不是最后一行则找下一行
						// On the last row the look-ahead wraps to row 0, but the final row
						// never continues into the first row, so it always closes its group.
						if(iNext >= rowCount)
						{
							iNext = 0;
						}
						DataRow rowNextFees = dtFees.Rows[iNext];			//下一行数据

						long nextCostID = AppGlobal.StrToLong(rowNextFees["CostID"].ToString());					
						long nextCustID = AppGlobal.StrToLong(rowNextFees["CustID"].ToString());					
						long nextRoomID = AppGlobal.StrToLong(rowNextFees["RoomID"].ToString());					
						long nextHandID = AppGlobal.StrToLong(rowNextFees["HandID"].ToString());					
						long nextIncidentID = AppGlobal.StrToLong(rowNextFees["IncidentID"].ToString());				
						long nextLeaseContID = AppGlobal.StrToLong(rowNextFees["LeaseContID"].ToString());				
						long nextContID = AppGlobal.StrToLong(rowNextFees["ContID"].ToString());						
						Decimal nextPerStanAmount = AppGlobal.StrToDec(rowNextFees["PerStanAmount"].ToString());		
						string nextMeterSign = rowNextFees["MeterSign"].ToString();									
						string nextFeesStateDate = AppGlobal.StrDateToDate(rowNextFees["FeesStateDate"].ToString());			//取费用日期段

						//两条记录合并:费用项目相同，日期连续
						if (costID == nextCostID && custID == nextCustID && roomID == nextRoomID && handID == nextHandID
							&& meterSign == nextMeterSign && incidentID == nextIncidentID && leaseContID == nextLeaseContID
							&& contID == nextContID && PerStanAmount == nextPerStanAmount)
						{
							// Both branches apply the same contiguity test; the only difference is
							// that this one fills date columns while the metered branch fills
							// reading columns.
							if (meterSign == "")
							{
								// The next row continues the group when it starts on the same day
								// this one ends or on the following day. For example, an end of
								// 2023-01-31 continues into 2023-02-01 but not into 2023-02-02.
								if (iNext != 0 && (AppGlobal.StrToDate(feesEndDate) == AppGlobal.StrToDate(nextFeesStateDate) || AppGlobal.StrToDate(feesEndDate).AddDays(1) == AppGlobal.StrToDate(nextFeesStateDate)))
								{
									// Only the first row of a group sets the start date and start
									// reading; the end values and the subtotals are updated by
									// every row.
									if (firFeesStateDate == "")
									{
										firFeesStateDate = feesStateDate;
									}
									firFeesEndDate = feesEndDate;
									if (firStartDegree == "")
									{
										firStartDegree = startDegree;
									}
									firEndDegree = endDegree;
									SubtotaDebtsAmount += CompDebtsAmount;
									SubtotaWaivAmount += CompWaivAmount;
								}
								else
								{
									// The dates are not contiguous, so this row closes the group
									// that is open, which may consist of this row alone, and the
									// group is written as one line.
									if (firFeesStateDate == "")
									{
										firFeesStateDate = feesStateDate;
									}
									firFeesEndDate = feesEndDate;
									if (firStartDegree == "")
									{
										firStartDegree = startDegree;
									}
									firEndDegree = endDegree;
									SubtotaDebtsAmount += CompDebtsAmount;
									SubtotaWaivAmount += CompWaivAmount;

									DataRow dr = dtReport.NewRow();
									dr["fymc"] = costName;
									dr["qj"] = feesYearMonth;
									if (meterSign != "")
									{
										dr["qd"] = firStartDegree;
										dr["zd"] = firEndDegree;
										dr["yl"] = (AppGlobal.StrToDec(firEndDegree) - AppGlobal.StrToDec(firStartDegree)).ToString();
										dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo,"Price");
									}
									else
									{
										dr["qd"] = firFeesStateDate;
										dr["zd"] = firFeesEndDate;
										if (AppGlobal.CompDateMonth(firFeesStateDate, firFeesEndDate) > 0)
										{
											// The year is cut to its last two digits, so a group
											// running from 2023-01-01 to 2023-03-31 prints as
											// "23.1.1-23.3.31".
											dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesStateDate).Day.ToString() + "-" +
											AppGlobal.StrToDate(firFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesEndDate).Day.ToString();
										}
										else
										{
											// This label takes the year from the group's start and
											// the month from its end, for example "23年3月".
											dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "月";
										}

										string valueNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
										if (valueNum != "")
										{
											// For community ID 100022 the usage column is left
											// blank; elsewhere Num gets "㎡" appended, so 85.5
											// becomes "85.5㎡".
											if (strCommID.ToString() != "100022")
											{
												valueNum += "㎡";
												dr["yl"] = valueNum;

											}
											else
											{
												dr["yl"] = "";
											}
										}
										dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
									}
									dr["jm"] = SubtotaWaivAmount.ToString();
									dr["je"] = SubtotaDebtsAmount.ToString();
									dtReport.Rows.Add(dr);
									dtReport.AcceptChanges();

									// Clearing the accumulators here makes the next row open a
									// fresh group.
									firFeesStateDate = "";
									firFeesEndDate = "";
									firStartDegree = "";
									firEndDegree = "";
									SubtotaDebtsAmount = 0;
									SubtotaWaivAmount = 0;
								}
							}
							else
							{
								// Metered group: it continues on the same date test, and when it
								// closes it reports the first start reading and the last end
								// reading.
								if (iNext != 0 && (AppGlobal.StrToDate(feesEndDate) == AppGlobal.StrToDate(nextFeesStateDate) || AppGlobal.StrToDate(feesEndDate).AddDays(1) == AppGlobal.StrToDate(nextFeesStateDate)))
								{
									if (firFeesStateDate == "")
									{
										firFeesStateDate = feesStateDate;
									}
									firFeesEndDate = feesEndDate;
									if (firStartDegree == "")
									{
										firStartDegree = startDegree;
									}
									firEndDegree = endDegree;
									SubtotaDebtsAmount += CompDebtsAmount;
									SubtotaWaivAmount += CompWaivAmount;
								}
								else
								{
									if (firFeesStateDate == "")
									{
										firFeesStateDate = feesStateDate;
									}
									firFeesEndDate = feesEndDate;
									if (firStartDegree == "")
									{
										firStartDegree = startDegree;
									}
									firEndDegree = endDegree;
									SubtotaDebtsAmount += CompDebtsAmount;
									SubtotaWaivAmount += CompWaivAmount;

									DataRow dr = dtReport.NewRow();
									dr["fymc"] = costName;
									dr["qj"] = feesYearMonth;
									if (meterSign != "")
									{
										dr["qd"] = firStartDegree;
										dr["zd"] = firEndDegree;
										// Usage is end reading minus start reading for the whole
										// group, so readings of 120 to 150 give 30.
										dr["yl"] = (AppGlobal.StrToDec(firEndDegree) - AppGlobal.StrToDec(firStartDegree)).ToString();
										dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");
									}
									else
									{
										dr["qd"] = firFeesStateDate;
										dr["zd"] = firFeesEndDate;
										if (AppGlobal.CompDateMonth(firFeesStateDate, firFeesEndDate) > 0)
										{
											dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesStateDate).Day.ToString() + "-" +
											AppGlobal.StrToDate(firFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesEndDate).Day.ToString();
										}
										else
										{
											dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "月";
										}

										string valueNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
										if (valueNum != "")
										{
											if (strCommID.ToString() != "100022")
											{
												valueNum += "㎡";
												dr["yl"] = valueNum;

											}
											else
											{
												dr["yl"] = "";
											}
										}
										dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
									}
									dr["jm"] = SubtotaWaivAmount.ToString();
									dr["je"] = SubtotaDebtsAmount.ToString();
									dtReport.Rows.Add(dr);
									dtReport.AcceptChanges();

									firFeesStateDate = "";
									firFeesEndDate = "";
									firStartDegree = "";
									firEndDegree = "";
									SubtotaDebtsAmount = 0;
									SubtotaWaivAmount = 0;
								}
							}//普通计量
						}//两条记录合并
						else
						{
							// The next row differs in at least one key, so this row closes its
							// group. The group may hold only this row, or earlier contiguous rows
							// already added to the subtotals.
							if (firFeesStateDate == "")
							{
								firFeesStateDate = feesStateDate;
							}
							firFeesEndDate = feesEndDate;
							SubtotaDebtsAmount += CompDebtsAmount;
							SubtotaWaivAmount += CompWaivAmount;
							if (firStartDegree == "")
							{
								firStartDegree = startDegree;
							}
							firEndDegree = endDegree;

							DataRow dr = dtReport.NewRow();
							dr["fymc"] = costName;
							// qj is set here for metered lines; unmetered lines overwrite it below
							// with a different format.
							if (AppGlobal.CompDateMonth(firFeesStateDate, firFeesEndDate) > 0)
							{
								dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesStateDate).Day.ToString() + "-" +
								AppGlobal.StrToDate(firFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesEndDate).Day.ToString();
							}
							else
							{
								dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "月";
							}

							if (meterSign != "")
							{
								dr["qd"] = firStartDegree;
								dr["zd"] = firEndDegree;
								dr["yl"] = (AppGlobal.StrToDec(firEndDegree) - AppGlobal.StrToDec(firStartDegree)).ToString();
								dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");
							}
							else
							{
								dr["qd"] = firFeesStateDate;
								dr["zd"] = firFeesEndDate;
								if (AppGlobal.CompDateMonth(firFeesStateDate, firFeesEndDate) > 0)
								{
									dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesStateDate).Day.ToString() + "-" +
									AppGlobal.StrToDate(firFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesEndDate).Day.ToString();
								}
								else
								{
									// This label uses the start date's year with the end date's
									// month and day, so 2023-03-01 to 2023-03-31 prints as
									// "23.3.31".
									dr["qj"] = AppGlobal.StrToDate(firFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(firFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(firFeesEndDate).Day.ToString();
								}

								string valueNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
								if (valueNum != "")
								{
									if (strCommID.ToString() != "100022")
									{
										valueNum += "㎡";
										dr["yl"] = valueNum;
									}
									else
									{
										dr["yl"] = "";
									}
								}
								else
								{
									// Unlike the merging branch above, an empty Num sets the usage
									// column to an empty string here.
									dr["yl"] = "";
								}
								dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
							}
							dr["jm"] = SubtotaWaivAmount.ToString();
							dr["je"] = SubtotaDebtsAmount.ToString();
							dtReport.Rows.Add(dr);
							dtReport.AcceptChanges();

							firFeesStateDate = "";
							firFeesEndDate = "";
							firStartDegree = "";
							firEndDegree = "";
							SubtotaDebtsAmount = 0;
							SubtotaWaivAmount = 0;
						}
					}//合并
					else
					{
						// Non-merge mode: each fee row becomes its own line with its own waived
						// and owed amounts.
						DataRow dr = dtReport.NewRow();
						dr["fymc"] = costName;
						// The period comes from the fee's end date, or from its due date when the
						// end date is empty.
						if (feesEndDate != "")
						{
							dr["qj"] = AppGlobal.StrToDate(feesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesEndDate).Month.ToString() + "月";
						}
						else
						{
							dr["qj"] = AppGlobal.StrToDate(feesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesDueDate).Month.ToString() + "月";
						}
						
						if (meterSign != "")
						{
							dr["qd"] = startDegree;
							dr["zd"] = endDegree;
							// Metered rows show the dosage stored in the memo, not a difference of
							// readings.
							dr["yl"] = dosage;
							dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "Price");
						}
						else
						{
							dr["qd"] = feesStateDate;
							dr["zd"] = feesEndDate;
							if (feesEndDate != "")
							{
								dr["qj"] = AppGlobal.StrToDate(feesEndDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesEndDate).Month.ToString() + "月";
							}
							else
							{
								dr["qj"] = AppGlobal.StrToDate(feesDueDate).Year.ToString().Substring(2, 2) + "年" + AppGlobal.StrToDate(feesDueDate).Month.ToString() + "月";
							}

							string valueNum = AppGlobal.GetStanMemoValue(stanMemo, "Num");
							if (valueNum != "")
							{
								if (strCommID.ToString() != "100022")
								{
									valueNum += "㎡";
									dr["yl"] = valueNum;
								}
								else
								{
									dr["yl"] = "";
								}
							}
							else
							{
								dr["yl"] = "";
							}
							dr["ddj"] = AppGlobal.GetStanMemoValue(stanMemo, "StanAmount");
						}
						dr["jm"] = WaivAmount.ToString();
						dr["je"] = DebtsAmount.ToString();
						dtReport.Rows.Add(dr);
						dtReport.AcceptChanges();
					}
					// i tracks the row position so the look-ahead can read row i+1.
					i++;
				}
			}

			//欠费余额
			string filterDebts = " and IsCharge = 0 ";	//没开缴费通知单
			// These arrears use the same customer, room, debt and non-prepaid conditions, but they
			// look only at dues before the window start, and the IsProperty and cost-item filters
			// are not applied.
			filterDebts += " and CustID = " + sqlCustID + " and RoomID= " + sqlRoomID + " "; //客户编号 房间编号
			filterDebts += " and DebtsAmount > 0 "; // 欠费金额 > 0
            filterDebts = filterDebts + " and AccountsDueDate < '" + sqlFeesStateDate + "' "; // 免租期取开始日期前的
			filterDebts += "  and isnull(IsPrec,0) = 0  "; //非预收账款
            DBComTables.Charges.TbHSPRFees dbTable = new DBComTables.Charges.TbHSPRFees();
            // The filter travels to HSPR_Fees_Base_Filter in the SQLEx property of a TbHSPRFees
            // object, which is passed by ref.
            dbTable.SQLEx = filterDebts;
            System.Data.DataTable dtDebts;
            dtDebts = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_Fees_Base_Filter(ref dbTable);
			if(dtDebts.Rows.Count > 0)
            {
				for(int i = 0;i<dtDebts.Rows.Count;i++)
				{
					// The arrears are summed into Debts, which stays 0 when no rows match.
					Debts += AppGlobal.StrToDec(dtDebts.Rows[i]["DebtsAmount"].ToString());
				}
			}

			//判断是否生成数据
            if (dtReport.Rows.Count > 0)
            {
                //报表数据共计多少条记录(一页打印6条记录)
                int rowCount;

                // This is the ceiling of the line count divided by six; 12 lines give 2 pages and
                // 13 give 3.
                if (dtReport.Rows.Count % 6 == 0)
                    rowCount = dtReport.Rows.Count / 6;	//页数
                else
                    rowCount = dtReport.Rows.Count / 6 + 1;

                // mergeFees is declared outside the page loop and is never reset, so it is a
                // running total: on page k it holds the sum of every line on pages 1 to k. The
                // amount condition below is tested against mergeFeesAll, the total of all lines.
                Decimal mergeFees;
                mergeFees = 0;

                decimal mergeFeesAll = 0;
                // mergeFeesAll is the same for every page, because it sums je over all lines
                // before paging starts.
                for (int iAll = 0; iAll < dtReport.Rows.Count; iAll++) mergeFeesAll += AppGlobal.StrToDec(dtReport.Rows[iAll]["je"].ToString());
                for (int i = 0; i < rowCount; i++)
                {
                    // iIndex is the exclusive end of this page's slice, capped at the line count,
                    // so page 3 of 13 lines covers only index 12.
                    int iIndex = (i + 1) * 6;
                    int colIndex = 0; //记录计数器

                    //格式化报表用数据 X：XML格式 dtReport：报表数据dtReportLabels：报表字段
                    StringBuilder sbX = new StringBuilder("");
                    StringBuilder sbLabels = new StringBuilder("");
                    Decimal PrecAmount;
                    PrecAmount = 0;
                    if (iIndex > dtReport.Rows.Count)
                    {
                        iIndex = dtReport.Rows.Count;
                    }

                    sbX.Append("<ROW>");
                    // dtFees.Rows[0] exists here, since dtReport lines come only from dtFees rows.
                    // Its customer name and room sign head every page.
                    sbX.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(dtFees.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(dtFees.Rows[0]["RoomSign"].ToString()) + ")" + "</yqr>"); //预缴人
                    // The header period uses the caller's raw FeesStateDate and FeesEndDate, not
                    // the quote-escaped copies.
                    sbX.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>"); //费用期间

                    for (int n = i * 6; n < iIndex; n++)
                    {
                        // colIndex numbers the slots 1 to 6 and becomes the tag suffix, for
                        // example fymc1 or je6.
                        colIndex++;
                        FieldName = "fymc" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + System.Security.SecurityElement.Escape(dtReport.Rows[n]["fymc"].ToString()) + "</" + FieldName + ">");
                        FieldName = "qj" + colIndex.ToString();
                        // Only the fee name and, above, the header strings are XML-escaped; the
                        // other seven values are appended as they are stored in dtReport.
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["qj"].ToString() + "</" + FieldName + ">");
                        FieldName = "qd" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["qd"].ToString() + "</" + FieldName + ">");
                        FieldName = "zd" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["zd"].ToString() + "</" + FieldName + ">");
                        FieldName = "yl" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["yl"].ToString() + "</" + FieldName + ">");
                        FieldName = "dj" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["ddj"].ToString() + "</" + FieldName + ">");
                        FieldName = "jm" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["jm"].ToString() + "</" + FieldName + ">");
                        FieldName = "je" + colIndex.ToString();
                        sbX.Append("<" + FieldName + ">" + dtReport.Rows[n]["je"].ToString() + "</" + FieldName + ">");

                        // The running total is added to as each line is written, so on the last
                        // page it equals the sum of every line.
                        mergeFees = mergeFees + AppGlobal.StrToDec(dtReport.Rows[n]["je"].ToString());
                    }

                    if (dtReport.Rows.Count > 0)
                    {
                        // This code runs only when dtReport has lines, so iIsEmpty is always 0
                        // here.
                        iIsEmpty = 0;
                    }
                    else
                    {
                        iIsEmpty = 1;
                    }
                    //空白行
                    for (int n = colIndex + 1; n <= 6; n++)
                    {
                        // Unused slots get empty tags, so a page holding one line still emits
                        // slots 2 to 6, and every page carries 48 numbered fields.
                        FieldName = "fymc" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "qj" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "qd" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "zd" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "yl" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "dj" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "jm" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");
                        FieldName = "je" + n.ToString();
                        sbX.Append("<" + FieldName + "></" + FieldName + ">");

                    }
                    // The prepayment balance is looked up on every page with community, customer
                    // and 0; the first row's PrecAmount is used, and it stays 0 when nothing is
                    // found.
                    DataTable dtTemp = (new BusinessRule.TWBusinRule(LoginSQLConnStr)).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                    if (dtTemp.Rows.Count > 0)
                    {
                        PrecAmount = AppGlobal.StrToDec(dtTemp.Rows[0]["PrecAmount"].ToString());
                    }
                    // A single page is its own last page, so this branch writes the same tags as
                    // the last-page branch below.
                    if (rowCount == 1)
                    {
                        //汇总金额
                        Decimal TotalFees;
                        TotalFees = 0;
                        // Total due is the lines on this notice plus the earlier arrears; lines of
                        // 150 and arrears of 30 give 180.
                        TotalFees = mergeFees + Debts;

                        sbX.Append("<bcyj>" + mergeFees + "</bcyj>"); //本次应交
                        // The "大写" tag receives the same numeric value as bcyj; no conversion
                        // happens here.
                        sbX.Append("<bcyjdx>" + mergeFees + "</bcyjdx>"); //本次应交大写
                        sbX.Append("<qqqf>" + Debts + "</qqqf>"); //迄缴欠费
                        sbX.Append("<ljyj>" + TotalFees.ToString() + "</ljyj>"); //累计应交
                        sbX.Append("<yjye>" + PrecAmount + "</yjye>"); //预缴余额
                        sbX.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //温馨内容
                        sbX.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>"); //单位落款
                        sbX.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); //落款时间
                    }
                    else
                    {
                        if (i + 1 == rowCount)
                        {
                            //汇总金额
                            Decimal TotalFees;
                            TotalFees = 0;
                            TotalFees = mergeFees + Debts;

                            sbX.Append("<bcyj>" + mergeFees + "</bcyj>"); //本次应交
                            sbX.Append("<bcyjdx>" + mergeFees + "</bcyjdx>"); //本次应交大写
                            sbX.Append("<qqqf>" + Debts + "</qqqf>"); //迄缴欠费
                            sbX.Append("<ljyj>" + TotalFees.ToString() + "</ljyj>"); //累计应交
                            sbX.Append("<yjye>" + PrecAmount + "</yjye>"); //预缴余额
                            sbX.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //温馨内容
                            sbX.Append("<xqmc>" + CorpName + " " + InscribeName + "</xqmc>"); //单位落款
                            sbX.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); //落款时间
                        }
                        else
                        {
                            // Pages before the last get empty amount tags, and the signature holds
                            // only InscribeName without CorpName.
                            sbX.Append("<bcyj></bcyj>"); //本次应交
                            sbX.Append("<bcyjdx></bcyjdx>"); //本次应交大写
                            sbX.Append("<qqqf></qqqf>"); //迄缴欠费
                            sbX.Append("<ljyj></ljyj>"); //累计应交
                            sbX.Append("<yjye></yjye>"); //预缴余额
                            sbX.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>"); //温馨内容
                            sbX.Append("<xqmc>" + InscribeName + "</xqmc>"); //单位落款
                            sbX.Append("<nyr>" + System.DateTime.Now.ToShortDateString() + "</nyr>"); //落款时间
                        }
                    }

                    sbX.Append("</ROW>");

                    dtFees.Dispose();
                    
                    // A page is stored only when the total of all lines satisfies the chosen comparison
                    // with deAmount. An unknown symbol stores nothing.
                    if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                    {
                        // The comparison uses the grand total rather than the page, so either
                        // every page of this notice is stored or none is. deAmount is a decimal,
                        // so its text is never empty, and only strCompSymbol decides whether this
                        // test runs.
                        switch (strCompSymbol)
                        {
                            case "<>":
                                if (mergeFeesAll != deAmount)
                                {
                                    // sbLabels is never appended to, so an empty labels string is
                                    // stored with each page's XML.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbX.ToString(), sbLabels.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":
                                if (mergeFeesAll >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbX.ToString(), sbLabels.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":
                                if (mergeFeesAll > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbX.ToString(), sbLabels.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":
                                if (mergeFeesAll == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbX.ToString(), sbLabels.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
		}
    }
}
