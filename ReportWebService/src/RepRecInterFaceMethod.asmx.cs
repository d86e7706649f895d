using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Dynamic;
using DBComTables;

using Dapper;
using BusinessRule;
using System.Web.UI;
using DBComTables.Charges;

namespace ReportWebService
{
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
		//返回给打印端

		#region 返回给打印端

		/// <summary>
		/// 返回给打印端 专用收据
		/// </summary>
		/// <param name="LoginSQLConnStr"></param>
		/// <param name="LoginCorpRegionCode"></param>
		/// <param name="LoginCommID"></param> 当前登录项目
		/// <param name="LoginUserCode"></param> 当前登录用户
		/// <param name="strReceID"></param> 收据ID
		/// <param name="strRepType"></param>
		/// <param name="strIsComb"></param> 是否合并
		/// <param name="strReceiptType"></param> 收据类型
		[WebMethod(Description ="")]
		public void CreReceiptPrintA(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, 
			string strRepType, string strIsComb, string strReceiptType)
		{
			CheckLoginSQLConnStr(LoginSQLConnStr);
			if ((strReceID == "") || (strReceID == "0"))
			{
				return;
			}
			string RoomName = "", ReceMemo = "",BillsSign="", CustID = "", RoomID = "",
				ChargeMode = "", UserName = "", BillsDate = "", PrintTimes = "", CustName = "", RoomSign = "", AuditUserName = "",
				RenderCustName = "",BillBankName = "",BankAccount = "", ReferReason = "";
			decimal SurplusAmount, LastSumPrecAmount, LastPerSurplus,
				ThisPerSurplus, SumDueAmount, PaidAmount, SumWaivAmount,
				OffsetPrecAmount, ThisSumPrecAmount, PrecAmount, PerSurplus, TotalDueAmount;
			SurplusAmount = 0;
			LastSumPrecAmount = 0;
			LastPerSurplus = 0;
			ThisPerSurplus = 0;
			SumDueAmount = 0;
			PaidAmount = 0;
			SumWaivAmount = 0;
			OffsetPrecAmount = 0;
			ThisSumPrecAmount = 0;
			PrecAmount = 0;
			PerSurplus = 0;
			TotalDueAmount = 0;
			string strCommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
			string strCorpRegionName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

			long iReceID = AppGlobal.StrToLong(strReceID);
			int iCommID = AppGlobal.StrToInt(LoginCommID);
			int IsDelete = 0;
			DataTable dt = null;
			if (strReceiptType == "1")
			{

				TbHSPRFeesReceipts tModel = new TbHSPRFeesReceipts() { ReceID = iReceID};
				if (LoginCommID.Substring(0, 4) == "1959")
				{
					dt = new TWBusinRule(LoginSQLConnStr).Proc_HSPR_FeesReceipts_NewPrecAmount_Filter(" and  receid=" + iReceID);
				}
				else
				{
					dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref tModel);
				}
			}
			else if (strReceiptType == "3")
			{
				TbHSPRAdvanceFeesReceipts tModel = new TbHSPRAdvanceFeesReceipts() { ReceID = iReceID };
				dt = new TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref tModel);
			}

			if (dt != null && dt.Rows.Count > 0)
			{
				DataRow dr = dt.Rows[0];

				RoomName = dr["RoomName"].ToString();
				ReceMemo = dr["ReceMemo"].ToString();
				BillsSign = dr["BillsSign"].ToString();
				CustID = dr["CustID"].ToString();
				RoomID = dr["RoomID"].ToString();
				ChargeMode = dr["ChargeMode"].ToString();
				UserName = dr["UserName"].ToString();
				BillsDate = dr["BillsDate"].ToString();
				PrintTimes = dr["PrintTimes"].ToString();
				CustName = dr["CustName"].ToString();
				RoomSign = dr["RoomSign"].ToString();
				AuditUserName = dr["AuditUserName"].ToString();
				PerSurplus = AppGlobal.StrToDec(dr["PerSurplus"].ToString());
				RenderCustName = dr["RenderCustName"].ToString();
				if (RenderCustName == "")
				{
					RenderCustName = CustName;
				}
				SurplusAmount = AppGlobal.StrToDec(dr["SurplusAmount"].ToString());
				PrecAmount = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
				if (LoadOldSumPrecAmount(iCommID, iReceID, LoginSQLConnStr) == 0)
				{
				}
				IsDelete = AppGlobal.StrToInt(dr["IsDelete"].ToString());
				BillBankName = dr["BillBankName"].ToString();
				BankAccount = dr["BankAccount"].ToString();
				if ((BankAccount != "") && (BankAccount.Length > 8))
				{
					BankAccount = BankAccount.Substring(0, 8) + "******";
				}
				else
				{
					BankAccount = "******";
				}
				ReferReason = dr["ReferReason"].ToString();
			}
			if (dt != null) { dt.Dispose(); }
			TWBusinRule op = new TWBusinRule(LoginSQLConnStr);
			op.Report_Receipt_Base_DeleteMain(iCommID, LoginUserCode);

			DataTable dTableTemp = this.CreDataTableTemp();
			DataTable dTable = new DataTable();
			IDbConnection conn = new Npgsql.NpgsqlConnection(LoginSQLConnStr);
            var param = new DynamicParameters();
            param.Add("@CommID", iCommID);
            param.Add("@ReceID", iReceID);
			param.Add("@ReceiptType", AppGlobal.StrToInt(strReceiptType));
			DataSet ds = (conn.ExecuteReader("dbo.Proc_HSPR_NewFeesReceipts_DetailFilter_New", param, null, null, CommandType.StoredProcedure)).ToDataSet();
			dTable = ds.Tables[0];
			StringBuilder tRowData_Total = new StringBuilder("");
			StringBuilder tCommandData_Total = new StringBuilder("");
			this.CombRowsCX(dTable, strIsComb, LoginCommID, tRowData_Total.ToString(), tCommandData_Total.ToString(), ref dTableTemp, 
				ref SumDueAmount, ref SumWaivAmount, ref PaidAmount, ref ThisPerSurplus, LoginSQLConnStr, strCorpRegionName);
			dTable.Dispose();
			string strRepHead = "";
			if (strReceiptType == "1")
			{
				if (LoginCommID == "128602")
				{
					strRepHead = "青松物业管理有限公司青松花园项目专用收据";
				}
				else if (LoginCommID == "153208")
				{
					strRepHead = "银杉新城项目专用收据";
				}
				else if (LoginCommID.Substring(0, 4) == "1220")
				{
					strRepHead = "白桦物业管理有限责任公司财务专用收据";
				}
				else if (LoginCommID == "142001")
				{
					strRepHead = "翠柏苑物业服务中心收据";
				}
				else if (LoginCommID.Substring(0, 4) == "1295")
				{
					strRepHead = strCommName + "项目专用收据";
				}
				else if (LoginCommID.Substring(0, 4) == "6008")
				{
					strRepHead = strCommName;
				}
				else
				{
					strRepHead = strCorpRegionName + strCommName + "项目专用收据";
				}
			}
			else if (strReceiptType == "3")
			{
				strRepHead = strCorpRegionName + strCommName + "项目专用收据(垫付)";
			}
			LastSumPrecAmount = LoadPreAmount(iCommID, iReceID, LoginSQLConnStr);
			string strPrecChargeMode = this.LoadChargeMode(iReceID, LoginSQLConnStr);
			if (strPrecChargeMode != "")
			{
				ChargeMode = strPrecChargeMode;
			}
			int iPrintTimes = AppGlobal.StrToInt(PrintTimes);
			string strPrintHis = "";
			int iBillType = 1;
			if (iPrintTimes > 1)
			{
				strPrintHis = this.GetPrintHis(iReceID, iCommID, BillsSign, iPrintTimes, iBillType, LoginSQLConnStr);
			}
			int multiples = 0;
			int limitPage = 10;
			if ((dTableTemp.Rows.Count % limitPage) == 0)
			{
				multiples = dTableTemp.Rows.Count / limitPage;
			}
			else
			{
				multiples = (dTableTemp.Rows.Count / limitPage) + 1;
			}

			StringBuilder strTemplateHead = new StringBuilder("");
			strTemplateHead.Append("<PrintTimes>收据打印次数为：" + PrintTimes + "次，请业主妥善管理票据。</PrintTimes>");
			if (iCommID == 121003)
			{
				strTemplateHead.Append("<head>" + "红枫物业服务有限公司分公司.红枫苑专用收据" + "</head>");
			}
            else if (iCommID == 132979)
            {
                strTemplateHead.Append("<head>" + "专用收据" + "</head>");
            }
            else if (iCommID == 126704)
			{
				strTemplateHead.Append("<head>" + "金桂商业物业项目专用收据" + "</head>");
			}
			else
			{
				strTemplateHead.Append("<head>$RepHead$</head>");
			}
			if (LoginCommID == "125302")
			{
				strTemplateHead.Append("<yqr>客户名称:$CustName$ $RoomSign$</yqr>");
			}
			else if (LoginCommID == "124002" || LoginCommID == "133610" || LoginCommID == "133603" || LoginCommID == "133601"
				|| LoginCommID == "133602" || LoginCommID == "133604" || LoginCommID == "133605" || LoginCommID == "133606"
				|| LoginCommID == "133607" || LoginCommID == "133608" || LoginCommID == "133609" || LoginCommID == "133610"
				|| LoginCommID == "133611" || LoginCommID == "133612" || LoginCommID == "133613" || LoginCommID == "133614"
				|| LoginCommID == "133615" || LoginCommID == "133616" || LoginCommID == "133617" || LoginCommID == "133618"
				||LoginCommID == "100009")
			{
				strTemplateHead.Append("<yqr>客户名称:$CustName$ ($RoomSign$)</yqr>");
			}
			else if (LoginCommID.Substring(0, 4) == "1744")
			{
				strTemplateHead.Append("<yqr>客户名称:$CustName$ ($RoomSign$)</yqr>");
			}
			else if (LoginCommID.Substring(0, 4) == "1862")
			{
				strTemplateHead.Append("<yqr>$CustName$</yqr>");
				strTemplateHead.Append("<RoomSign>" + System.Security.SecurityElement.Escape(RoomSign) + "</RoomSign>");
			}
			else if (LoginCommID.Substring(0, 4) == "6008")
			{
				strTemplateHead.Append("<yqr>$CustName$</yqr>");
			}
			else
			{
				strTemplateHead.Append("<yqr>客户名称:$CustName$</yqr>");
			}

			strTemplateHead.Append("<RoomName>" + System.Security.SecurityElement.Escape(RoomName) + "</RoomName>");
			strTemplateHead.Append("<skrq>$F_BillsDate$</skrq>");
			if (multiples == 1)
			{
				strTemplateHead.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				strTemplateHead.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}

			string[] ColNames ={ "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
			string[] ColVals ={ "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };

			StringBuilder strTemplateFoot = new StringBuilder("");
			strTemplateFoot.Append("<dxys>$SumDueAmount$</dxys>");
			strTemplateFoot.Append("<xxys>$SumDueAmount$</xxys>");
			strTemplateFoot.Append("<dxcx>$SumWaivAmount$</dxcx>");
			strTemplateFoot.Append("<xxcx>$SumWaivAmount$</xxcx>");
			strTemplateFoot.Append("<dxss>$PaidAmount$</dxss>");
			strTemplateFoot.Append("<xxss>$PaidAmount$</xxss>");
			strTemplateFoot.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
			strTemplateFoot.Append("<bccd>$OffsetPrecAmount$</bccd>");
			strTemplateFoot.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
			strTemplateFoot.Append("<scjzye>$LastPerSurplus$</scjzye>");
			strTemplateFoot.Append("<bcjz>$ThisPerSurplus$</bcjz>");
			strTemplateFoot.Append("<bcjzye>$SurplusAmount$</bcjzye>");
			strTemplateFoot.Append("<skfs>$ChargeMode$</skfs>");
			strTemplateFoot.Append("<fkyh>$BankName$</fkyh>");
			strTemplateFoot.Append("<zh>$BankAccount$</zh>");
			if (LoginCommID.Substring(0, 4) == "1300")
			{
				strTemplateFoot.Append("<lk>收款单位:" + System.Security.SecurityElement.Escape(strCommName) + "（盖章）</lk>");
			}

			StringBuilder strTemplateBottom = new StringBuilder("");
			strTemplateBottom.Append("<zbz>$ReceMemo$</zbz>");
			strTemplateBottom.Append("<skr>$UserName$</skr>");
			if (LoginCommID == "174401")
			{
				strTemplateBottom.Append("<sksj>$BillsDate$</sksj>");
			}
			else if (LoginCommID == "174402")
			{
				strTemplateBottom.Append("<sksj>$BillsDate$</sksj>");
			}
			else if (LoginCommID.Substring(0, 4) == "1862")
			{
				strTemplateBottom.Append("<sksj>$BillsDate$</sksj>");
			}
			else
			{
				strTemplateBottom.Append("<sksj>收款时间:$BillsDate$</sksj>");
			}
			if (iCommID != 126703)
			{
				strTemplateBottom.Append("<jkr2>$RenderCustName$</jkr2>");
			}
			else
			{
				strTemplateBottom.Append("<jkr2></jkr2>");
			}
			for (int i = 0; i < multiples; i++)
			{
				StringBuilder tRowData = new StringBuilder("");
				StringBuilder tCommandData = new StringBuilder("");
				ThisSumPrecAmount = SumWaivAmount + PaidAmount + PerSurplus;
				TotalDueAmount = SumDueAmount + PaidAmount;
				OffsetPrecAmount = PrecAmount - LastSumPrecAmount;
				LastPerSurplus = SurplusAmount - PerSurplus;
				GetPageRow(dTableTemp, multiples, i, limitPage, ref tRowData, ref tCommandData, strRepHead, strCommName, CustName, RoomSign, BillsDate, BillsSign,
					TotalDueAmount, ThisSumPrecAmount, ThisPerSurplus, PrecAmount, LastSumPrecAmount, OffsetPrecAmount, LastPerSurplus, PerSurplus, SurplusAmount, ChargeMode, BillBankName, BankAccount,
					ReceMemo, UserName, RenderCustName, ReferReason, AuditUserName,
					strPrintHis, iPrintTimes, IsDelete, iCommID,
					strTemplateHead.ToString(), strTemplateFoot.ToString(), strTemplateBottom.ToString(), ColNames, ColVals, true);
				if (iPrintTimes == 1)
				{
					int lastRowNum = ((23 + (i * 24)));
					tCommandData.Append("<COMMAND> SetRowHeight " + lastRowNum + ",0</COMMAND>");
				}
				if (multiples > 1)
				{
					//付完款的,和每页最后一行
					if (i + 1 < multiples)
					{
						tCommandData.Append("<COMMAND>SetRowHeight (15+(24* $RowNum$)),0</COMMAND>");
						tCommandData.Append("<COMMAND>SetRowHeight (16+(24* $RowNum$)),0</COMMAND>");
						tCommandData.Append("<COMMAND>SetRowHeight (17+(24* $RowNum$)),0</COMMAND>");
					}
				}

				if (LoginCommID.Substring(0, 4) == "1258")
				{
					tCommandData.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hj01.jpg\",402</COMMAND>");
				}
				if (LoginCommID.Substring(0, 4) == "1302")
				{
					tCommandData.Append("<COMMAND>InsertCellImage ( 1 + $RowNum$ * 24),2,\"../images/logo_hw01.jpg\",402</COMMAND>");
				}
				InsertReportReceipt(iCommID, BillsDate, CustID, RoomID, LoginUserCode, BillsSign, tRowData.ToString(), tCommandData.ToString(), LoginSQLConnStr);
			}
		}
		#endregion

		#region WebMethod
		private void GetPageRow(DataTable dTableTemp, int Multiples, int Page, int LimitPage, ref StringBuilder tRowData, ref StringBuilder tCommandData,
			string strRepHead, string strCommName, string strCustName, string strRoomSign, string strBillsDate, string strBillsSign,
			decimal SumDueAmount, decimal PaidAmount, decimal SumWaivAmount, decimal LastSumPrecAmount, decimal OffsetPrecAmount, decimal ThisSumPrecAmount, decimal LastPerSurplus, decimal ThisPerSurplus,
			decimal SurplusAmount, string strChargeMode, string strBankName, string strBankAccount, string strReceMemo,
			string strUserName, string strRenderCustName, string strReferReason, string strAuditUserName,
			string strPrintHis, int PrintTimes, int IsDelete, int CommID,
			string strTemplateHead, string strTemplateFoot, string strTemplateBottom, string[] ColNames, string[] ColVals, bool IsPrintTimes)
		{
			tRowData.Append("<ROW>");
			string TemplateHead = strTemplateHead;
			int i = Page + 1;
			string F_BillsDate = "";
			if (strBillsDate != "")
			{
				F_BillsDate = AppGlobal.StrToDate(strBillsDate).ToString("yyyy年MM月dd日 HH:mm:ss");
			}
			int F_BillsDateYear = AppGlobal.StrToDate(strBillsDate).Year;
			int F_BillsDateMonth = AppGlobal.StrToDate(strBillsDate).Month;
			int F_BillsDateDay = AppGlobal.StrToDate(strBillsDate).Day;
			TemplateHead = TemplateHead.Replace("$RepHead$", System.Security.SecurityElement.Escape(strRepHead));
			TemplateHead = TemplateHead.Replace("$CommName$", System.Security.SecurityElement.Escape(strCommName));
			TemplateHead = TemplateHead.Replace("$CustName$", System.Security.SecurityElement.Escape(strCustName));
			TemplateHead = TemplateHead.Replace("$RoomSign$", System.Security.SecurityElement.Escape(strRoomSign));
			TemplateHead = TemplateHead.Replace("$F_BillsDate$", F_BillsDate);
			TemplateHead = TemplateHead.Replace("$BillsSign$", strBillsSign);
			TemplateHead = TemplateHead.Replace("$Page$", i.ToString());
			TemplateHead = TemplateHead.Replace("$Multiples$", Multiples.ToString());
			TemplateHead = TemplateHead.Replace("$Year$", F_BillsDateYear.ToString());
			TemplateHead = TemplateHead.Replace("$Month$", F_BillsDateMonth.ToString());
			TemplateHead = TemplateHead.Replace("$Day$", F_BillsDateDay.ToString());

			tRowData.Append(TemplateHead);
			//用实际行数与单据要显示行数取小数加第一行加上1
			int PageMaxRow = ((Page + 1) * LimitPage);
			if (PageMaxRow > dTableTemp.Rows.Count)
			{
				PageMaxRow = dTableTemp.Rows.Count;
			}
			string ColName = "";
			string ColVal = "";
			int RowIndex = 0;
			//填充实际数据
			for (int j = (Page * LimitPage); j < PageMaxRow; j++)
			{
				RowIndex++;
				DataRow dr = dTableTemp.Rows[j];
				int ColIndex = 0;
				foreach (string ColName1 in ColNames)
				{
					ColName = ColName1 + RowIndex.ToString();
					ColVal = ColVals[ColIndex];
					tRowData.Append("<" + ColName + ">" + System.Security.SecurityElement.Escape(dr[ColVal].ToString()) + "</" + ColName + ">");
					ColIndex++;
				}
				tRowData.Append("<skfs" + RowIndex + ">" + strChargeMode + "</skfs" + RowIndex + ">");
			}
			//填充空数据
			for (int j = RowIndex + 1; j <= LimitPage; j++)
			{
				foreach (string ColName1 in ColNames)
				{
					ColName = ColName1 + j.ToString();
					tRowData.Append("<" + ColName + ">" + "</" + ColName + ">");
				}
				ColName = "skfs" + j.ToString();
				tRowData.Append("<" + ColName + ">" + "</" + ColName + ">");
			}
			string TemplateFoot = strTemplateFoot;

			TemplateFoot = TemplateFoot.Replace("$SumDueAmount$", SumDueAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$PaidAmount$", PaidAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$SumWaivAmount$", SumWaivAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$LastSumPrecAmount$", LastSumPrecAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$OffsetPrecAmount$", OffsetPrecAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$ThisSumPrecAmount$", ThisSumPrecAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$LastPerSurplus$", LastPerSurplus.ToString());
			TemplateFoot = TemplateFoot.Replace("$ThisPerSurplus$", ThisPerSurplus.ToString());
			TemplateFoot = TemplateFoot.Replace("$SurplusAmount$", SurplusAmount.ToString());
			TemplateFoot = TemplateFoot.Replace("$ChargeMode$", strChargeMode);
			TemplateFoot = TemplateFoot.Replace("$BankName$", strBankName);
			TemplateFoot = TemplateFoot.Replace("$BankAccount$", strBankAccount);

			string TemplateFoot1 = strTemplateFoot;
			TemplateFoot1 = TemplateFoot1.Replace("$SumDueAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$PaidAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$SumWaivAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$LastSumPrecAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$OffsetPrecAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$ThisSumPrecAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$LastPerSurplus$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$ThisPerSurplus$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$SurplusAmount$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$ChargeMode$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$BankName$", "");
			TemplateFoot1 = TemplateFoot1.Replace("$BankAccount$", "");

			if (Multiples == 1)
			{
				tRowData.Append(TemplateFoot);
			}
			else
			{
				if (Page + 1 == Multiples)
				{
					tRowData.Append(TemplateFoot);
				}
				else
				{
					tRowData.Append(TemplateFoot1);
				}
			}
			string TemplateBottom = strTemplateBottom;
			TemplateBottom = TemplateBottom.Replace("$ReceMemo$", System.Security.SecurityElement.Escape(strReceMemo));
			TemplateBottom = TemplateBottom.Replace("$UserName$", strUserName);
			TemplateBottom = TemplateBottom.Replace("$BillsDate$", strBillsDate);
			TemplateBottom = TemplateBottom.Replace("$RenderCustName$", System.Security.SecurityElement.Escape(strRenderCustName));
			tRowData.Append(TemplateBottom);
			if ((PrintTimes > 1) & IsPrintTimes)
			{
				string strPrintHis1 = "第" + PrintTimes.ToString() + "次打印，请避免重复做帐。";
				if (IsDelete == 1)
				{
					strPrintHis1 = strPrintHis1 + " （作废）（作废原因：" + System.Security.SecurityElement.Escape(strReferReason) + "）";
					tRowData.Append("<jkr1>审核人：</jkr1><jkr2>" + strAuditUserName + "</jkr2>");
				}
				strPrintHis1 = strPrintHis1 + strPrintHis;
				tRowData.Append("<dycs>" + strPrintHis1 + "</dycs>");
			}
			tRowData.Append("</ROW>");
		}

		private void InsertReportPayment(int iCommID, string FeesStateDate, string FeesEndDate, string LoginUserCode,
											string strCustID, string strRoomID, string tRowData,
											string tCommandData, int iIsEmpty, int iCreateMode, long UseRepID, string LoginSQLConnStr)
		{
			TbReportPayment tRepPayment = new TbReportPayment();
			tRepPayment.CommID = iCommID;
			tRepPayment.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
			tRepPayment.FeesStateDate = FeesStateDate;
			tRepPayment.FeesEndDate = FeesEndDate;
			tRepPayment.UserCode = LoginUserCode;
			tRepPayment.CustID = AppGlobal.StrToLong(strCustID);
			tRepPayment.RoomID = AppGlobal.StrToLong(strRoomID);
			tRepPayment.Rowdata = tRowData;
			tRepPayment.CommandData = tCommandData;
			tRepPayment.IsEmpty = iIsEmpty;
			tRepPayment.CreateMode = iCreateMode;
			tRepPayment.UseRepID = UseRepID;
			//服务器报表表
			new TWBusinRule(LoginSQLConnStr).Report_Payment_Base_Insert(ref tRepPayment);
		}

		private string LoadPrecChargeMode(long ReceID, string LoginSQLConnStr)
		{
			string result = "";
			string strWhere = " and ReceID = " + ReceID.ToString() + " ";
			DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsReceiptsMode_Filter(strWhere);
			foreach (DataRow dr in dt.Rows)
			{
				if (result != "")
				{
					result = result + "," + dr["ChargeMode"].ToString() + "(" + dr["ChargeAmount"].ToString() + ")";
				}
				else
				{
					result = dr["ChargeMode"].ToString() + "(" + dr["ChargeAmount"].ToString() + ")";
				}

			}
			dt.Dispose();
			return result;
		}
		#endregion
	}
}
