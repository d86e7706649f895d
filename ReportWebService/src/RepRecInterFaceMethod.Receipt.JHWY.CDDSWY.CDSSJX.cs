/*
 * Builds printable receipt pages in three layouts from one stored receipt. Each method reads the
 * receipt header from the fees or advance-fees table chosen by strReceiptType. CombRows then fills
 * a row table and running sums from the receipt detail, and those rows are split into pages of a
 * fixed size. For every page, GetPageRow gets head, total and foot templates with $Name$
 * placeholders plus the computed amounts, and the result is written through InsertReportReceipt.
 * Report_Receipt_Base_DeleteMain runs for the community and user before any page is inserted, and
 * the layouts differ in detail query, page size, column tags and template text.
 */
using BusinessRule;
using System.Data;
using System.Text;

namespace ReportWebService
{
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
		/// <summary>
		/// JHWY layout: page size comes from AppGlobal.LimitCount, the title is built from the
		/// corporate region name, and the row section has ten columns.
		/// </summary>
		public void CreReceiptPrint_JHWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			// An empty id or "0" stops before any database access, so no page rows are deleted or
			// inserted.
			if (strReceID == "" || strReceID == "0")
			{
				return;
			}
			// Header fields start as empty strings and zero, so an unknown receipt type or a
			// missing header row still leaves every value the templates need.
			string memo = "";
			string billsSign = "";
			string customerID = "";
			string roomID = "";
			string chargeMode = "";
			string userName = "";
			string billsDate = "";
			string printTimesText = "";
			string custName = "";
			string roomSign = "";
			string bankName = "";
			string bankAccount = "";
			string referReason = "";
			string auditUserName = "";
			string renderCustName = "";
			decimal sumDueAmount = default(decimal);
			decimal sumWaivAmount = default(decimal);
			decimal perSurplus = default(decimal);
			decimal sumAmount = default(decimal);
			decimal surplusAmount = default(decimal);
			decimal thisPerSurplus = default(decimal);
			decimal preAmount = default(decimal);
			decimal precAmount = default(decimal);
			decimal sumDueWaivAmount = default(decimal);
			decimal remainPrecAmount = default(decimal);
			decimal sumPaidAmount = default(decimal);
			decimal sumLateFeeAmount = default(decimal);
			// The community name is escaped into the head and stamp text and also passed to
			// GetPageRow; the region name is used only for the title.
			string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
			string corpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
			long receID = AppGlobal.StrToLong(strReceID);
			int commID = AppGlobal.StrToInt(LoginCommID);
			int isDelete = 0;
			DataTable dataTable = null;
			// Type "1" reads the ordinary fees receipt and "3" the advance receipt. Any other
			// value leaves dataTable null, so every header field keeps its default while the
			// detail query below still runs with that type number.
			if (strReceiptType == "1")
			{
				DBComTables.Charges.TbHSPRFeesReceipts tbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
				tbHSPRFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbHSPRFeesReceipts);
			}
			else if (strReceiptType == "3")
			{
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts tbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				tbHSPRAdvanceFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbHSPRAdvanceFeesReceipts);
			}
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				// Only the first row is read; any further rows the filter returns are ignored.
				DataRow dataRow = dataTable.Rows[0];
				memo = dataRow["ReceMemo"].ToString();
				billsSign = dataRow["BillsSign"].ToString();
				customerID = dataRow["CustID"].ToString();
				roomID = dataRow["RoomID"].ToString();
				chargeMode = dataRow["ChargeMode"].ToString();
				userName = dataRow["UserName"].ToString();
				billsDate = dataRow["BillsDate"].ToString();
				printTimesText = dataRow["PrintTimes"].ToString();
				custName = dataRow["CustName"].ToString();
				roomSign = dataRow["RoomSign"].ToString();
				auditUserName = dataRow["AuditUserName"].ToString();
				perSurplus = AppGlobal.StrToDec(dataRow["PerSurplus"].ToString());
				renderCustName = dataRow["RenderCustName"].ToString();
				// The payer name falls back to the customer name, e.g. RenderCustName "" with
				// CustName "A" gives "A".
				if (renderCustName == "")
				{
					renderCustName = custName;
				}
				surplusAmount = AppGlobal.StrToDec(dataRow["SurplusAmount"].ToString());
				precAmount = AppGlobal.StrToDec(dataRow["PrecAmount"].ToString());
				isDelete = AppGlobal.StrToInt(dataRow["IsDelete"].ToString());
				bankName = dataRow["BillBankName"].ToString();
				bankAccount = dataRow["BankAccount"].ToString();
				referReason = dataRow["ReferReason"].ToString();
			}
			// The header table is released once its values have been copied into locals.
			if (dataTable != null) { dataTable.Dispose(); }
			// This runs for commID and LoginUserCode before the detail is combined and before the
			// page loop, so it precedes every InsertReportReceipt call below; keep it ahead of the
			// loop.
			new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(commID, LoginUserCode);
			DataTable receiptTable = CreDataTableTemp();
			// The detail query takes the receipt type as a number, so "1" and "3" select the same
			// kind of receipt as the header query above.
			DataTable detailTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commID, receID, AppGlobal.StrToInt(strReceiptType));
			StringBuilder summaryFormat = new StringBuilder("");
			StringBuilder combSummaryFormat = new StringBuilder("");
			// CombRows fills receiptTable with the display rows and sets the four running sums by
			// reference. The sums stay zero until this call, and sumPaidAmount gets no other
			// value. Empty summary formats are passed for this layout.
			CombRows(detailTable, strIsComb, LoginCommID, summaryFormat.ToString(), combSummaryFormat.ToString(), ref receiptTable, ref sumDueAmount, ref sumLateFeeAmount, ref sumWaivAmount, ref sumPaidAmount, LoginSQLConnStr);
			detailTable.Dispose();
			string repHead = "";
			// For types other than "1" and "3", repHead stays empty.
			if (strReceiptType == "1")
			{
				repHead = corpRegionName + "专用收据";
			}
			else if (strReceiptType == "3")
			{
				repHead = corpRegionName + "专用收据(垫付)";
			}
			// preAmount and the charge mode are loaded after the detail. A non-empty loaded mode
			// replaces the one from the header row.
			preAmount = LoadPreAmount(commID, receID, LoginSQLConnStr);
			string loadedChargeMode = LoadChargeMode(receID, LoginSQLConnStr);
			if (loadedChargeMode != "")
			{
				chargeMode = loadedChargeMode;
			}
			// Print history is fetched only when the receipt has been printed more than once, and
			// printFlag is fixed at 1.
			int printTimes = AppGlobal.StrToInt(printTimesText);
			string printHis = "";
			int printFlag = 1;
			if (printTimes > 1)
			{
				printHis = GetPrintHis(receID, commID, billsSign, printTimes, printFlag, LoginSQLConnStr);
			}
			int pageCount = 0;
			int pageSize = AppGlobal.LimitCount;
			// Ceiling division: 9 rows with a page size of 4 gives 9 / 4 = 2, plus 1 for the
			// remainder, so 3 pages, while 8 rows gives exactly 2. With no rows the count is 0,
			// the loop never runs and nothing is inserted.
			pageCount = ((receiptTable.Rows.Count % pageSize != 0) ? (receiptTable.Rows.Count / pageSize + 1) : (receiptTable.Rows.Count / pageSize));
			// Head, total and foot text is built once with $Name$ placeholders and handed
			// unchanged to GetPageRow for every page. Only literal values such as the community
			// name are escaped here.
			StringBuilder headBuilder = new StringBuilder("");
			headBuilder.Append("<head>$RepHead$</head>");
			headBuilder.Append("<xqmc>小区名称:" + System.Security.SecurityElement.Escape(commName) + "</xqmc>");
			headBuilder.Append("<yqr>客户名称:$CustName$</yqr>");
			headBuilder.Append("<skrq>$F_BillsDate$</skrq>");
			// A single page shows just the bill number; several pages add the $Page$/$Multiples$
			// counter.
			if (pageCount == 1)
			{
				headBuilder.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				headBuilder.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}
			// arrayTag and arrayData are parallel: the tag at index k pairs with the receiptTable
			// column at index k, e.g. "je" with TotalAmount. Both arrays must keep the same length
			// and order.
			string[] arrayTag = new string[10]
			{
				"dybh",
				"fymc",
				"fyqj",
				"qd",
				"zd",
				"yl",
				"dj",
				"znj",
				"je",
				"bz"
			};
			string[] arrayData = new string[10]
			{
				"RoomSign",
				"CostName",
				"YearMonth",
				"BeginNum",
				"EndNum",
				"Amount",
				"Stand",
				"LateFeeAmount",
				"TotalAmount",
				"Memo"
			};
			StringBuilder totalBuilder = new StringBuilder("");
			// Each amount placeholder feeds two tags, so the same value is printed in two places
			// on the form.
			totalBuilder.Append("<dxys>$SumDueAmount$</dxys>");
			totalBuilder.Append("<xxys>$SumDueAmount$</xxys>");
			totalBuilder.Append("<dxcx>$SumWaivAmount$</dxcx>");
			totalBuilder.Append("<xxcx>$SumWaivAmount$</xxcx>");
			totalBuilder.Append("<dxss>$PaidAmount$</dxss>");
			totalBuilder.Append("<xxss>$PaidAmount$</xxss>");
			totalBuilder.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
			totalBuilder.Append("<bccd>$OffsetPrecAmount$</bccd>");
			totalBuilder.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
			totalBuilder.Append("<scjzye>$LastPerSurplus$</scjzye>");
			totalBuilder.Append("<bcjz>$ThisPerSurplus$</bcjz>");
			totalBuilder.Append("<bcjzye>$SurplusAmount$</bcjzye>");
			totalBuilder.Append("<skfs>$ChargeMode$</skfs>");
			totalBuilder.Append("<fkyh>$BankName$</fkyh>");
			totalBuilder.Append("<zh>$BankAccount$</zh>");
			// Substring(0, 4) needs LoginCommID to be at least four characters long, otherwise it
			// throws. Ids starting with 1300 get an extra receiving-unit line carrying the escaped
			// community name.
			if (LoginCommID.Substring(0, 4) == "1300")
			{
				totalBuilder.Append("<lk>收款单位:" + System.Security.SecurityElement.Escape(commName) + "（盖章）</lk>");
			}
			StringBuilder footBuilder = new StringBuilder("");
			footBuilder.Append("<zbz>$ReceMemo$</zbz>");
			footBuilder.Append("<skr>$UserName$</skr>");
			footBuilder.Append("<sksj>收款时间:$BillsDate$</sksj>");
			// Community 126703 gets an empty payer tag instead of the payer name.
			if (commID != 126703)
			{
				footBuilder.Append("<jkr2>$RenderCustName$</jkr2>");
			}
			else
			{
				footBuilder.Append("<jkr2></jkr2>");
			}
			for (int i = 0; i < pageCount; i++)
			{
				StringBuilder pageRow = new StringBuilder("");
				StringBuilder pageRowSum = new StringBuilder("");
				// These amounts are recomputed for each page from values that do not change inside
				// the loop. With late fees 5, waived 10 and PerSurplus 2, sumAmount is 17;
				// PrecAmount 100 less preAmount 30 leaves remainPrecAmount 70; SurplusAmount 12
				// less PerSurplus 2 gives thisPerSurplus 10.
				sumAmount = sumLateFeeAmount + sumWaivAmount + perSurplus;
				sumDueWaivAmount = sumDueAmount + sumWaivAmount;
				remainPrecAmount = precAmount - preAmount;
				thisPerSurplus = surplusAmount - perSurplus;
				// GetPageRow receives page index i with pageSize, pageCount and the final true
				// flag, and writes this page into pageRow and pageRowSum by reference. The
				// commands appended below follow its output in pageRowSum.
				GetPageRow(receiptTable, pageCount, i, pageSize, ref pageRow, ref pageRowSum, repHead, commName, custName, roomSign, billsDate, billsSign, sumDueWaivAmount, sumAmount, sumPaidAmount, precAmount, preAmount, remainPrecAmount, thisPerSurplus, perSurplus, surplusAmount, chargeMode, bankName, bankAccount, memo, userName, renderCustName, referReason, auditUserName, printHis, printTimes, isDelete, commID, headBuilder.ToString(), totalBuilder.ToString(), footBuilder.ToString(), arrayTag, arrayData, true);
				if (printTimes == 1)
				{
					// On a first print (printTimes 1), row 21 of this page's 22-row block gets
					// height 0: page 0 uses row 21, page 1 row 43 and page 2 row 65.
					int row = 21 + i * 22;
					pageRowSum.Append("<COMMAND> SetRowHeight " + row + ",0</COMMAND>");
				}
				// Every page except the last sets rows 13 to 15 of its block to height 0, while
				// the last page keeps them. These commands keep $RowNum$ as a placeholder rather
				// than a computed row number.
				if (pageCount > 1)
				{
					if (i + 1 < pageCount)
					{
						pageRowSum.Append("<COMMAND>SetRowHeight (13+(22* $RowNum$)),0</COMMAND>");
						pageRowSum.Append("<COMMAND>SetRowHeight (14+(22* $RowNum$)),0</COMMAND>");
						pageRowSum.Append("<COMMAND>SetRowHeight (15+(22* $RowNum$)),0</COMMAND>");
					}
				}
				// Ids with prefix 1258 or 1302 get a logo image placed with a 24-row step, using a
				// different file for each prefix.
				if (LoginCommID.Substring(0, 4) == "1258")
				{
					pageRowSum.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
				}
				if (LoginCommID.Substring(0, 4) == "1302")
				{
					pageRowSum.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hw01.jpg\",402</COMMAND>");
				}
				// One report row is inserted per page, with the community, date, customer, room,
				// user and bill number passed alongside the page text.
				InsertReportReceipt(commID, billsDate, customerID, roomID, LoginUserCode, billsSign, pageRow.ToString(), pageRowSum.ToString(), LoginSQLConnStr);
			}
		}

		/// <summary>
		/// CDDSWY layout: four rows per page and three columns (CostName, Summary, TotalAmount). No
		/// region name is loaded, so the title stays empty.
		/// </summary>
		public void CreReceiptPrint_CDDSWY(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			// Same early exit as the JHWY method for an empty or "0" id.
			if (strReceID == "" || strReceID == "0")
			{
				return;
			}
			string memo = "";
			string billsSign = "";
			string customerID = "";
			string roomID = "";
			string chargeMode = "";
			string userName = "";
			string billsDate = "";
			string printTimesText = "";
			string custName = "";
			string roomSign = "";
			string bankName = "";
			string bankAccount = "";
			string referReason = "";
			string auditUserName = "";
			string renderCustName = "";
			decimal sumDueAmount = default(decimal);
			decimal sumWaivAmount = default(decimal);
			decimal perSurplus = default(decimal);
			decimal sumAmount = default(decimal);
			decimal surplusAmount = default(decimal);
			decimal thisPerSurplus = default(decimal);
			decimal preAmount = default(decimal);
			decimal precAmount = default(decimal);
			decimal sumDueWaivAmount = default(decimal);
			decimal remainPrecAmount = default(decimal);
			decimal sumPaidAmount = default(decimal);
			decimal sumLateFeeAmount = default(decimal);
			string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
			long receID = AppGlobal.StrToLong(strReceID);
			int commID = AppGlobal.StrToInt(LoginCommID);
			int isDelete = 0;
			DataTable dataTable = null;
			// Same header lookup by receipt type; any other type leaves the defaults in place.
			if (strReceiptType == "1")
			{
				DBComTables.Charges.TbHSPRFeesReceipts tbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
				tbHSPRFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbHSPRFeesReceipts);
			}
			else if (strReceiptType == "3")
			{
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts tbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				tbHSPRAdvanceFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbHSPRAdvanceFeesReceipts);
			}
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				memo = dataRow["ReceMemo"].ToString();
				billsSign = dataRow["BillsSign"].ToString();
				customerID = dataRow["CustID"].ToString();
				roomID = dataRow["RoomID"].ToString();
				chargeMode = dataRow["ChargeMode"].ToString();
				userName = dataRow["UserName"].ToString();
				billsDate = dataRow["BillsDate"].ToString();
				printTimesText = dataRow["PrintTimes"].ToString();
				custName = dataRow["CustName"].ToString();
				roomSign = dataRow["RoomSign"].ToString();
				auditUserName = dataRow["AuditUserName"].ToString();
				perSurplus = AppGlobal.StrToDec(dataRow["PerSurplus"].ToString());
				renderCustName = dataRow["RenderCustName"].ToString();
				if (renderCustName == "")
				{
					renderCustName = custName;
				}
				surplusAmount = AppGlobal.StrToDec(dataRow["SurplusAmount"].ToString());
				precAmount = AppGlobal.StrToDec(dataRow["PrecAmount"].ToString());
				// When the old prepaid sum loads as non-zero, the prepaid balance is replaced with
				// that value.
				if (LoadOldSumPrecAmount(commID, receID, LoginSQLConnStr) != 0m)
				{
					precAmount = LoadOldSumPrecAmount(commID, receID, LoginSQLConnStr);
				}
				isDelete = AppGlobal.StrToInt(dataRow["IsDelete"].ToString());
				bankName = dataRow["BillBankName"].ToString();
				bankAccount = dataRow["BankAccount"].ToString();
				referReason = dataRow["ReferReason"].ToString();
			}
			if (dataTable != null) { dataTable.Dispose(); }
			new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(commID, LoginUserCode);
			DataTable receiptTable = CreDataTableTemp();
			// The detail comes from a separate filter for this layout, called with the same
			// commID, receID and numeric type as the other methods.
			DataTable detailTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_Detail_CDDSFilter(commID, receID, AppGlobal.StrToInt(strReceiptType));
			StringBuilder summaryFormat = new StringBuilder("");
			StringBuilder combSummaryFormat = new StringBuilder("");
			// Both summary formats hold the same $FeesStateEndDate$ text, so whichever one
			// CombRows applies yields the same template.
			summaryFormat.Append("$FeesStateEndDate$");
			combSummaryFormat.Append("$FeesStateEndDate$");
			CombRows(detailTable, strIsComb, LoginCommID, summaryFormat.ToString(), combSummaryFormat.ToString(), ref receiptTable, ref sumDueAmount, ref sumLateFeeAmount, ref sumWaivAmount, ref sumPaidAmount, LoginSQLConnStr);
			// repHead is never assigned here, so GetPageRow always gets an empty title.
			string repHead = "";
			preAmount = LoadPreAmount(commID, receID, LoginSQLConnStr);
			string loadedChargeMode = LoadChargeMode(receID, LoginSQLConnStr);
			if (loadedChargeMode != "")
			{
				chargeMode = loadedChargeMode;
			}
			int printTimes = AppGlobal.StrToInt(printTimesText);
			string printHis = "";
			int printFlag = 1;
			if (printTimes > 1)
			{
				printHis = GetPrintHis(receID, commID, billsSign, printTimes, printFlag, LoginSQLConnStr);
			}
			int pageCount = 0;
			// Fixed page size: 10 rows give 10 / 4 = 2, plus 1 for the remainder, so 3 pages.
			int pageSize = 4;
			pageCount = ((receiptTable.Rows.Count % pageSize != 0) ? (receiptTable.Rows.Count / pageSize + 1) : (receiptTable.Rows.Count / pageSize));
			StringBuilder headBuilder = new StringBuilder("");
			headBuilder.Append("<head>$RepHead$</head>");
			headBuilder.Append("<year>$Year$</year>");
			headBuilder.Append("<month>$Month$</month>");
			headBuilder.Append("<day>$Day$</day>");
			// Customer name and room sign share one tag, separated by full-width spaces.
			headBuilder.Append("<yqr>$CustName$　　　　$RoomSign$</yqr>");
			if (pageCount == 1)
			{
				headBuilder.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				headBuilder.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}
			string[] arrayTag = new string[3]
			{
				"fy",
				"zy",
				"je"
			};
			string[] arrayData = new string[3]
			{
				"CostName",
				"Summary",
				"TotalAmount"
			};
			StringBuilder totalBuilder = new StringBuilder("");
			totalBuilder.Append("<dxss>$PaidAmount$</dxss>");
			totalBuilder.Append("<xxss>$PaidAmount$</xxss>");
			// The escaped memo is followed by offset, carry-forward and carry-forward balance
			// placeholders. A receipt with IsDelete 1 gets a fixed suffix appended.
			string value = System.Security.SecurityElement.Escape(memo) + "冲抵:$OffsetPrecAmount$;结转:$ThisPerSurplus$;结转余额:$SurplusAmount$";
			if (isDelete == 1)
			{
				value += "(作废)";
			}
			totalBuilder.Append("<bz>" + value + "</bz>");
			StringBuilder footBuilder = new StringBuilder("");
			footBuilder.Append("<skr>$UserName$</skr>");
			// No row-height or logo commands are added here, so pageRowSum holds only what
			// GetPageRow writes.
			for (int i = 0; i < pageCount; i++)
			{
				StringBuilder pageRow = new StringBuilder("");
				StringBuilder pageRowSum = new StringBuilder("");
				// These are the same derived amounts as in the JHWY method. Here precAmount may be
				// the old prepaid sum, and that value flows into remainPrecAmount.
				sumAmount = sumLateFeeAmount + sumWaivAmount + perSurplus;
				sumDueWaivAmount = sumDueAmount + sumWaivAmount;
				remainPrecAmount = precAmount - preAmount;
				thisPerSurplus = surplusAmount - perSurplus;
				GetPageRow(receiptTable, pageCount, i, pageSize, ref pageRow, ref pageRowSum, repHead, commName, custName, roomSign, billsDate, billsSign, sumDueWaivAmount, sumAmount, sumPaidAmount, precAmount, preAmount, remainPrecAmount, thisPerSurplus, perSurplus, surplusAmount, chargeMode, bankName, bankAccount, memo, userName, renderCustName, referReason, auditUserName, printHis, printTimes, isDelete, commID, headBuilder.ToString(), totalBuilder.ToString(), footBuilder.ToString(), arrayTag, arrayData, true);
				InsertReportReceipt(commID, billsDate, customerID, roomID, LoginUserCode, billsSign, pageRow.ToString(), pageRowSum.ToString(), LoginSQLConnStr);
			}
		}

		/// <summary>
		/// CDSSJX layout: five rows per page and the same three columns as CDDSWY, with the charge
		/// mode written directly into the head.
		/// </summary>
		public void CreReceiptPrint_CDSSJX(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			if (strReceID == "" || strReceID == "0")
			{
				return;
			}
			string memo = "";
			string billsSign = "";
			string customerID = "";
			string roomID = "";
			string chargeMode = "";
			string userName = "";
			string billsDate = "";
			string printTimesText = "";
			string custName = "";
			string roomSign = "";
			string bankName = "";
			string bankAccount = "";
			string referReason = "";
			string auditUserName = "";
			string renderCustName = "";
			decimal sumDueAmount = default(decimal);
			decimal sumWaivAmount = default(decimal);
			decimal perSurplus = default(decimal);
			decimal sumAmount = default(decimal);
			decimal surplusAmount = default(decimal);
			decimal thisPerSurplus = default(decimal);
			decimal preAmount = default(decimal);
			decimal precAmount = default(decimal);
			decimal sumDueWaivAmount = default(decimal);
			decimal remainPrecAmount = default(decimal);
			decimal sumPaidAmount = default(decimal);
			decimal sumLateFeeAmount = default(decimal);
			string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
			long receID = AppGlobal.StrToLong(strReceID);
			int commID = AppGlobal.StrToInt(LoginCommID);
			int isDelete = 0;
			DataTable dataTable = null;
			if (strReceiptType == "1")
			{
				DBComTables.Charges.TbHSPRFeesReceipts tbHSPRFeesReceipts = new DBComTables.Charges.TbHSPRFeesReceipts();
				tbHSPRFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tbHSPRFeesReceipts);
			}
			else if (strReceiptType == "3")
			{
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts tbHSPRAdvanceFeesReceipts = new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				tbHSPRAdvanceFeesReceipts.ReceID = receID;
				dataTable = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tbHSPRAdvanceFeesReceipts);
			}
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				DataRow dataRow = dataTable.Rows[0];
				memo = dataRow["ReceMemo"].ToString();
				billsSign = dataRow["BillsSign"].ToString();
				customerID = dataRow["CustID"].ToString();
				roomID = dataRow["RoomID"].ToString();
				chargeMode = dataRow["ChargeMode"].ToString();
				userName = dataRow["UserName"].ToString();
				billsDate = dataRow["BillsDate"].ToString();
				printTimesText = dataRow["PrintTimes"].ToString();
				custName = dataRow["CustName"].ToString();
				roomSign = dataRow["RoomSign"].ToString();
				auditUserName = dataRow["AuditUserName"].ToString();
				perSurplus = AppGlobal.StrToDec(dataRow["PerSurplus"].ToString());
				renderCustName = dataRow["RenderCustName"].ToString();
				if (renderCustName == "")
				{
					renderCustName = custName;
				}
				surplusAmount = AppGlobal.StrToDec(dataRow["SurplusAmount"].ToString());
				precAmount = AppGlobal.StrToDec(dataRow["PrecAmount"].ToString());
				isDelete = AppGlobal.StrToInt(dataRow["IsDelete"].ToString());
				bankName = dataRow["BillBankName"].ToString();
				bankAccount = dataRow["BankAccount"].ToString();
				referReason = dataRow["ReferReason"].ToString();
			}
			if (dataTable != null) { dataTable.Dispose(); }
			new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(commID, LoginUserCode);
			DataTable receiptTable = CreDataTableTemp();
			DataTable detailTable = new TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(commID, receID, AppGlobal.StrToInt(strReceiptType));
			StringBuilder summaryFormat = new StringBuilder("");
			StringBuilder combSummaryFormat = new StringBuilder("");
			// The single-row summary template holds the date range plus the meter start, end,
			// dosage and price. The combined template keeps the date range and adds $Num$.
			// CombRows receives both along with strIsComb.
			summaryFormat.Append("$FeesStateDate$至$FeesEndDate$");
			summaryFormat.Append(";起$StartDegree$");
			summaryFormat.Append("止$EndDegree$");
			summaryFormat.Append("用量$Dosage$");
			summaryFormat.Append("单价$Price$");
			combSummaryFormat.Append("$FeesStateDate$至$FeesEndDate$");
			combSummaryFormat.Append(";$Num$");
			CombRows(detailTable, strIsComb, LoginCommID, summaryFormat.ToString(), combSummaryFormat.ToString(), ref receiptTable, ref sumDueAmount, ref sumLateFeeAmount, ref sumWaivAmount, ref sumPaidAmount, LoginSQLConnStr);
			string repHead = "";
			// The charge-mode override happens before the head is built, so the literal mode text
			// in the head already reflects it; keep this order.
			preAmount = LoadPreAmount(commID, receID, LoginSQLConnStr);
			string loadedChargeMode = LoadChargeMode(receID, LoginSQLConnStr);
			if (loadedChargeMode != "")
			{
				chargeMode = loadedChargeMode;
			}
			int printTimes = AppGlobal.StrToInt(printTimesText);
			string printHis = "";
			int printFlag = 1;
			if (printTimes > 1)
			{
				printHis = GetPrintHis(receID, commID, billsSign, printTimes, printFlag, LoginSQLConnStr);
			}
			int pageCount = 0;
			// Fixed page size: 11 rows give 11 / 5 = 2, plus 1 for the remainder, so 3 pages.
			int pageSize = 5;
			pageCount = ((receiptTable.Rows.Count % pageSize != 0) ? (receiptTable.Rows.Count / pageSize + 1) : (receiptTable.Rows.Count / pageSize));
			StringBuilder headBuilder = new StringBuilder("");
			headBuilder.Append("<head>$RepHead$</head>");
			headBuilder.Append("<xqmc>$CommName$</xqmc>");
			headBuilder.Append("<nyr>$Year$年$Month$月$Day$日   </nyr>");
			// Community 131908 shows only the room sign; every other community shows the room
			// sign, then the customer name.
			if (commID == 131908)
			{
				headBuilder.Append("<yqr>$RoomSign$</yqr>");
			}
			else
			{
				headBuilder.Append("<yqr>$RoomSign$  $CustName$</yqr>");
			}
			// chargeMode goes in as literal text rather than a placeholder, so its value is fixed
			// when the head is built.
			headBuilder.Append("<skfs>收款方式:" + chargeMode + "</skfs>");
			if (pageCount == 1)
			{
				headBuilder.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				headBuilder.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}
			string[] arrayTag = new string[3]
			{
				"fy",
				"zy",
				"je"
			};
			string[] arrayData = new string[3]
			{
				"CostName",
				"Summary",
				"TotalAmount"
			};
			StringBuilder totalBuilder = new StringBuilder("");
			totalBuilder.Append("<dxss>$PaidAmount$</dxss>");
			totalBuilder.Append("<xxss>$PaidAmount$</xxss>");
			// After the escaped memo, the remark holds placeholders for the prepaid amount, this
			// offset, the offset balance, this carry-forward and its balance. A receipt with
			// IsDelete 1 gets the fixed suffix appended.
			string value = System.Security.SecurityElement.Escape(memo) + "预交金额:$LastSumPrecAmount$;本次冲抵金额:$OffsetPrecAmount$;冲抵余额:$ThisSumPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;";
			if (isDelete == 1)
			{
				value += "(作废)";
			}
			totalBuilder.Append("<bz>" + value + "</bz>");
			StringBuilder footBuilder = new StringBuilder("");
			footBuilder.Append("<skr>$UserName$</skr>");
			// As in CDDSWY, each page holds only GetPageRow output and is inserted once, with no
			// row-height or logo commands.
			for (int i = 0; i < pageCount; i++)
			{
				StringBuilder pageRow = new StringBuilder("");
				StringBuilder pageRowSum = new StringBuilder("");
				sumAmount = sumLateFeeAmount + sumWaivAmount + perSurplus;
				sumDueWaivAmount = sumDueAmount + sumWaivAmount;
				remainPrecAmount = precAmount - preAmount;
				thisPerSurplus = surplusAmount - perSurplus;
				GetPageRow(receiptTable, pageCount, i, pageSize, ref pageRow, ref pageRowSum, repHead, commName, custName, roomSign, billsDate, billsSign, sumDueWaivAmount, sumAmount, sumPaidAmount, precAmount, preAmount, remainPrecAmount, thisPerSurplus, perSurplus, surplusAmount, chargeMode, bankName, bankAccount, memo, userName, renderCustName, referReason, auditUserName, printHis, printTimes, isDelete, commID, headBuilder.ToString(), totalBuilder.ToString(), footBuilder.ToString(), arrayTag, arrayData, true);
				InsertReportReceipt(commID, billsDate, customerID, roomID, LoginUserCode, billsSign, pageRow.ToString(), pageRowSum.ToString(), LoginSQLConnStr);
			}
		}
	}
}
