/*
 * Builds the printable data for one receipt in three layouts: a B4 landscape general form, a B5
 * landscape general form and a B5 landscape special form. Each layout's data is stored page by
 * page. Each method reads the receipt header from the ordinary or advance receipt table, chosen by
 * strReceiptType, and clears earlier report rows for the community and login user. It then passes
 * the detail rows and two placeholder templates to CombRows, which fills the table from
 * CreDataTableTemp and adds to the totals through ref parameters. The rows are split into
 * fixed-size pages. For each page, GetPageRow fills a data buffer and a cell buffer from shared
 * markup templates, and InsertReportReceipt saves them. The layouts differ in page size, header
 * tags, column mapping and some community-specific changes.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Dapper;
using System.Data.SqlClient;
namespace ReportWebService
{
	///<summary>收据打印</summary>
	public partial class RepRecInterFaceMethod : RepRecInterFace
	{
		#region 收据打印

		///<summary>通用打印格式(B4横通用格式 第二版)</summary>
		public void CreReceiptPrintB4hTD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			// An empty id or "0" means there is no receipt to print. The method then returns
			// before any lookup runs and before earlier report rows are cleared.
			if(strReceID=="" || strReceID=="0")
			{
				
				return;
			}			
			
			//收费记录中用到的变量---------------------------------------			
			string strReceMemo="";         //票据备注			
			string strBillsSign="";        //票据编号			
			string strCustID="";           //用户关系号			
			string strRoomID="";           //房屋ID			
			string strChargeMode="";       //收款方式			
			string strUserCode="";         //登陆收费员			
			string strUserName="";         //收款人名字			
			string strBillsDate="";        //票据日期			
			string strPrintTimes="";       //打印次数			
			string strCustName="";         //客户姓名			
			string strRoomSign="";         //客户楼房编号			
			string strAuditUserName="";    //审核人名字			
			decimal decPerSurplus=0;	   //本次结转金额
			string strRenderCustName="";   //付款人姓名
			decimal decSurplusAmount=0;    //结转金额
			long   lngUseRepID=0;          //结转收据ID
			decimal decPrecAmount=0;       //冲抵预存款			
			int    intIsDelete=0;          //是否作废
			string strBillBankName="";     //银行名称			
			string strBankAccount="";      //银行账户			
			string strReferReason="";      //开票事由			
			
			// All totals start at zero. CombRows adds to decTotalNum, decTotalAmount,
			// decTotalFundAmount and decTotalLateFeeAmount through ref. The other totals are
			// derived from these inside the page loop.
			decimal decTotalNum=0;               //总面积			
			decimal decTotalPaidAmount=0;        //当前收款金额合计
			decimal decTotalSurplusGenerAmount=0;//总实收差额			
			decimal decTotalPrecAmount=0;        //总本次实缴金额									
			decimal decTotalPreAmount=0;         //总冲抵预存款金额					
			decimal decTotalShouldPaid=0;        //总应收金额
			decimal decTotalFundAmount=0;        //总代收金额
			decimal decTotalLateFeeAmount=0;     //总滞纳金金额
			decimal decTotalAmount=0;            //合计金额
			
			// Community and company names are looked up once per call. LoginCommID is parsed to an
			// int for the lookup, and the string form is kept for the prefix checks further down.
			string strCommName=AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID),LoginSQLConnStr); //小区名称			
			string strCorpRegionCode=AppGlobal.GetCorpRegionCode(LoginCorpRegionCode,LoginSQLConnStr);  //物管公司名称

			string strReceTime="";           //收款时间		
			// lngReceID is the key for the header lookup, the detail load, the prepaid and
			// charge-mode lookups and the print history.
			long lngReceID=AppGlobal.StrToLong(strReceID);//收费记录ID			
			int intCommID=AppGlobal.StrToInt(LoginCommID);//小区ID				
			DataTable dtReceInfo=null;       //收款记录详细资料
			DataTable dtTemp;//临时文件
						
			
			#region 加载收款信息记录---------------------------------------			
			// Only types "1" and "3" load a header. For any other value dtReceInfo stays null and
			// every header field keeps its empty or zero default, but the rest of the method still
			// runs.
			if (strReceiptType == "1") //加载收款记录
			{			       
				// The filter object carries only the receipt id as its key and is passed by ref to
				// the business-rule call.
				DBComTables.Charges.TbHSPRFeesReceipts objTmp=new DBComTables.Charges.TbHSPRFeesReceipts();
				objTmp.ReceID=lngReceID;//收款记录ID
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref objTmp);
			}
			else if (strReceiptType == "3")//加载预收款记录收据记录
			{
				
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts objTmp=new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				objTmp.ReceID=lngReceID;
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref objTmp);
			}
						

			// Only the first row is read. A null table or one with no rows leaves all header
			// fields at their defaults.
			if (dtReceInfo != null && dtReceInfo.Rows.Count>0)//存在收款记录
			{
				DataRow drReceInfo=dtReceInfo.Rows[0];//第一条收款记录
				strReceMemo=drReceInfo["ReceMemo"].ToString();//票据备注
				strBillsSign=drReceInfo["BillsSign"].ToString();//票据编号
				strCustID=drReceInfo["CustID"].ToString();//用户关系号
				strRoomID=drReceInfo["RoomID"].ToString();//房屋ID
				strChargeMode=drReceInfo["ChargeMode"].ToString();//收款方式
				strUserCode=drReceInfo["UserCode"].ToString();//收款员编号
				strUserName=drReceInfo["UserName"].ToString();//收款员名字
				strBillsDate=drReceInfo["BillsDate"].ToString();//票据日期				
				strPrintTimes=drReceInfo["PrintTimes"].ToString();//打印次数
				strCustName=drReceInfo["CustName"].ToString();//客户姓名
				strRoomSign=drReceInfo["RoomSign"].ToString();//客户楼房编号
				strAuditUserName=drReceInfo["AuditUserName"].ToString();//审核人名字
				decPerSurplus=AppGlobal.StrToDec(drReceInfo["PerSurplus"].ToString());//本次结转金额
				strRenderCustName=drReceInfo["RenderCustName"].ToString();//付款人姓名
				// The payer name falls back to the customer name when the record has none, so the
				// payer field is blank only when both are blank.
				if (strRenderCustName == "") { strRenderCustName = strCustName; }
				decSurplusAmount=AppGlobal.StrToDec(drReceInfo["SurplusAmount"].ToString());//结转金额
				lngUseRepID=AppGlobal.StrToLong(drReceInfo["UseRepID"].ToString());//结转收据ID
				decPrecAmount=AppGlobal.StrToDec(drReceInfo["PrecAmount"].ToString());//冲抵预存款
				intIsDelete=AppGlobal.StrToInt(drReceInfo["IsDelete"].ToString());//是否作废
				strBillBankName=drReceInfo["BillBankName"].ToString();//银行名称
				strBankAccount=drReceInfo["BankAccount"].ToString();//银行账户
				strReferReason=drReceInfo["ReferReason"].ToString();//开票事由
				strReceTime=AppGlobal.StrToDate(drReceInfo["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//收款时间
			}			
			#endregion 加载收款信息记录
			
			//如果收款人停止使用，可能找不到收款人信息，获取当前登陆收费员为收款人，并且收款账回
			if (strUserCode=="") { strUserCode=LoginUserCode; }
			
			//释放收款信息临时表--------------------------------------- 
			if (dtReceInfo != null) { dtReceInfo.Dispose(); }
			//释放根据小区和用户登陆ID删除临时表---------------------------
			new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);			
						
			//获取临时文件列表---------------------
			dtTemp=CreDataTableTemp();			
			#region 计算需隔行打印行数---------------------			
			//首先加载详细记录
			DataTable dtDetail;
			

			// Detail rows come from one call for both receipt types, with the receipt type passed
			// as an int alongside the community and receipt id.
			dtDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));

			// sbPR and sbRightPR are templates of $Name$ tokens handed to CombRows as plain
			// strings. sbPR carries start and end readings, usage and unit price. sbRightPR
			// carries quantity, the parking and car field and the memo. Both begin with the fee
			// period and end with the late-fee amount.
			StringBuilder sbPR = new StringBuilder(""); //指定存放收费项目的需分类的项目组
			StringBuilder sbRightPR = new StringBuilder(""); //指定存放收费项目的需分类的项目组
			sbPR.Append("$FeesStateDate$至$FeesEndDate$"); //基础
			sbPR.Append(";起$StartDegree$");
			sbPR.Append("止$EndDegree$");
			sbPR.Append("用量$Dosage$");
			sbPR.Append("单价$Price$");
			sbPR.Append("$FeesLateFeeAmount$");

			sbRightPR.Append("$FeesStateDate$至$FeesEndDate$");
			sbRightPR.Append(";$Num$");
			sbRightPR.Append(";$ParkNameCarSign$");
			sbRightPR.Append(";$Memo$");
			sbRightPR.Append("$FeesLateFeeAmount$");

			//合并记录集---------------------------------------
			CombRows(dtDetail, strIsComb, LoginCommID, sbPR.ToString(), sbRightPR.ToString(), ref dtTemp, ref decTotalNum, ref decTotalAmount, ref decTotalFundAmount, ref decTotalLateFeeAmount, LoginSQLConnStr);

			#endregion 计算需隔行打印行数			
			
			//处理开发商信息---------------------------------------
			string strSupplierName="";
			// Both receipt types put the company name into the supplier field. Any other type
			// leaves it empty.
			if (strReceiptType == "1") //普通收费
			{
				strSupplierName=strCorpRegionCode;//写上物管公司
			}
			else if (strReceiptType=="3")//预收费
			{
				strSupplierName=strCorpRegionCode;//写上物管公司
			}
			
			
			// The prepaid offset total comes from its own lookup, not from the header's
			// PrecAmount. The page loop takes the difference of the two.
			decTotalPreAmount=LoadPreAmount(intCommID,lngReceID, LoginSQLConnStr);			
			//处理收款方式---------------------------------------
			string strChargeModeTmp=LoadChargeMode(lngReceID,LoginSQLConnStr);
			// A non-empty charge mode from LoadChargeMode replaces the one read from the header.
			// An empty result keeps the header value.
			if (strChargeModeTmp!="")
			{
				strChargeMode=strChargeModeTmp;
			}
			
			#region 打印补缴的票据内容(记录打印详细)----------------------
			// Print history is fetched only when the print count is above 1. A count of 0 or 1
			// leaves strAppend empty. The bill type passed is always 1.
			int intPrintTimes=AppGlobal.StrToInt(strPrintTimes);
			string strAppend="";
			int intBillType=1;
			if (intPrintTimes>1)
			{
				strAppend=GetPrintHis(lngReceID,intCommID,strBillsSign,intPrintTimes,intBillType, LoginSQLConnStr);
			}
			#endregion 打印补缴的票据内容(记录打印详细)----------------------			
			
			#region 计算页数------------------------
			int Multiples=0;
			int rowPerPage = 5;
			// The first four characters of LoginCommID choose the page size. After both checks,
			// rowPerPage is 6 for prefix 1605 and 5 for every other prefix, because the second
			// if/else sets the value either way. LoginCommID needs at least four characters or
			// Substring throws.
			if (LoginCommID.Substring(0, 4) != "1818")
			{
				rowPerPage = 4;
			}
			if (LoginCommID.Substring(0, 4) == "1605")
			{
				rowPerPage = 6;
			}
			else
			{
				rowPerPage = 5;
			}
			// Multiples is the row count divided by page size, rounded up. For example, 11 rows at
			// 5 per page gives 11 / 5 + 1 = 3 pages, and 10 rows gives exactly 2. With no rows
			// Multiples is 0, the page loop never runs and nothing is stored.
			if (dtTemp.Rows.Count % rowPerPage == 0)
			{
				Multiples = dtTemp.Rows.Count / rowPerPage;
			}
			else
			{
				Multiples = dtTemp.Rows.Count / rowPerPage + 1;
			}

			// paramCM holds the header markup. Fixed values are escaped with
			// SecurityElement.Escape so characters such as < or & cannot break the tags. $Name$
			// tokens are left in place for the page step.
			StringBuilder paramCM = new StringBuilder("");
			#region 打印模板
			paramCM.Append("<head>$RepHead$</head>");
			// Prefix 1818, or exactly 127505, gets year, month and day separated by spaces instead
			// of the 年, 月 and 日 characters.
			if (LoginCommID.Substring(0, 4) == "1818" || LoginCommID == "127505")
			{
				paramCM.Append("<nyr>$Year$      $Month$      $Day$</nyr>");
			}
			else
			{
				paramCM.Append("<nyr>$Year$年$Month$月$Day$日</nyr>");
			}
			// Prefix 1818 shows only the customer name. Other communities also get the room sign
			// in brackets, inserted escaped as fixed text rather than as a token.
			if (LoginCommID.Substring(0, 4) == "1818")
			{
				paramCM.Append("<yqr>$CustName$</yqr>");
			}
			else
			{
				paramCM.Append("<yqr>$CustName$(" + System.Security.SecurityElement.Escape(strRoomSign) + ")</yqr>");
			}
			paramCM.Append("<dybh>$RoomSign$</dybh>");
			paramCM.Append("<RoomSign>" + System.Security.SecurityElement.Escape(strRoomSign) + "</RoomSign>");

			// A single page prints the bill number alone. With two or more pages the number also
			// carries the $Page$ and $Multiples$ tokens.
			if (Multiples == 1)
			{
				paramCM.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				paramCM.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}

			// valuestrsplit and valueStrs are paired by index. Each tag in the first array (fy,
			// zy, je) is filled from the column with the same position in the second array.
			// Reordering one array without the other moves data into the wrong column.
			string[] valuestrsplit = new string[] { "fy", "zy", "je"};
			string[] valueStrs = new string[] { "CostName", "Summary", "TotalAmount"};

			// paramSS holds the amount and remark markup. The same $PaidAmount$ token feeds both
			// the dxss and xxss tags.
			StringBuilder paramSS = new StringBuilder("");
			paramSS.Append("<dxss>$PaidAmount$</dxss>");
			paramSS.Append("<xxss>$PaidAmount$</xxss>");

			// The remark is the escaped receipt memo followed by tokens for the offset, this
			// carry-over, the carry-over balance and the charge mode. When IsDelete is 1, 作废 is
			// appended.
			string strremark = System.Security.SecurityElement.Escape(strReceMemo)
					+ "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
			if (intIsDelete == 1) { strremark += "(作废)"; }

			paramSS.Append("<bz>" + strremark + "</bz>");

			// sbcell holds only the cashier tag in this layout.
			StringBuilder sbcell = new StringBuilder("");
			sbcell.Append("<skr>$UserName$</skr>");
			#endregion
			#endregion 计算页数------------------------

			//打印多页票据---------------------
			for (int i = 0; i < Multiples; i++)
			{
				// Both buffers are created fresh for each page, so one page's rows and commands
				// never carry into the next InsertReportReceipt call.
				System.Text.StringBuilder Datagrp = new System.Text.StringBuilder("");
				System.Text.StringBuilder cell = new System.Text.StringBuilder("");
				// These totals use only values fixed before the loop, so every page gets the same
				// figures. For example, amount 100, fund 20 and PerSurplus 5 give a should-pay of
				// 125. PrecAmount 50 with prepaid 30 gives 20, and SurplusAmount 40 with
				// PerSurplus 5 gives 35.
				decTotalShouldPaid = decTotalAmount + decTotalFundAmount + decPerSurplus;
				decTotalPaidAmount = decTotalNum + decTotalFundAmount;
				decTotalSurplusGenerAmount = decPrecAmount - decTotalPreAmount;
				decTotalPrecAmount = decSurplusAmount - decPerSurplus;


				// GetPageRow gets page index i, Multiples and rowPerPage, plus the templates and
				// all header and total values. It fills Datagrp and cell through ref before they
				// are stored below.
				GetPageRow(dtTemp, Multiples, i, rowPerPage, ref Datagrp, ref cell, strSupplierName, strCommName, strCustName, strRoomSign, strBillsDate,
							strBillsSign, decTotalPaidAmount, decTotalShouldPaid, decTotalLateFeeAmount,
							decPrecAmount, decTotalPreAmount,decTotalSurplusGenerAmount,decTotalPrecAmount,decPerSurplus, decSurplusAmount,
							strChargeMode, strBillBankName, strBankAccount, strReceMemo, strUserName,
							strRenderCustName, strReferReason, strAuditUserName, strAppend,
							intPrintTimes, intIsDelete, intCommID, paramCM.ToString(), paramSS.ToString(), sbcell.ToString(), valuestrsplit, valueStrs, true);
				
				#region 对指定小区，报修用款抬头/户号/地址特殊处理
				// Ids whose first four digits are 1212, 1436, 1503 or 1505 get extra
				// AddNotPrintCell commands after GetPageRow's output. Each command names a row (a
				// base offset plus 14 times $RowNum$, with the token left unreplaced here) and a
				// column. The parsed intCommID is used, so an id under four digits makes Substring
				// throw.
				if ((intCommID.ToString().Substring(0, 4) == "1212") || (intCommID.ToString().Substring(0, 4) == "1436") || (intCommID.ToString().Substring(0, 4) == "1503") || (intCommID.ToString().Substring(0, 4) == "1505"))
				{
					//报修用款抬头/户号/地址----------------------------------
					cell.Append("<COMMAND>AddNotPrintCell ( 2+(14* $RowNum$)),2</COMMAND>");//业主姓名
					// These commands cover rows 2 to 13 of each 14-row block, at the column given
					// after the comma.
					cell.Append("<COMMAND>AddNotPrintCell ( 3+(14* $RowNum$)),2</COMMAND>");//业主地址
					cell.Append("<COMMAND>AddNotPrintCell ( 4+(14* $RowNum$)),2</COMMAND>");//业主户号
					cell.Append("<COMMAND>AddNotPrintCell ( 5+(14* $RowNum$)),12</COMMAND>");//业主抬头

					cell.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),2</COMMAND>");//年月日
					cell.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),4</COMMAND>");//票据编号
					cell.Append("<COMMAND>AddNotPrintCell ( 6+(14* $RowNum$)),14</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),2</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 11+(14* $RowNum$ )),4</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 12+(14* $RowNum$ )),2</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),3</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),8</COMMAND>");
					cell.Append("<COMMAND>AddNotPrintCell ( 13+(14* $RowNum$ )),14</COMMAND>");
				}

				#endregion

				//记录收据打印记录-----------
				InsertReportReceipt(intCommID,strBillsDate,strCustID,strRoomID,LoginUserCode,strBillsSign,Datagrp.ToString(),cell.ToString(), LoginSQLConnStr);
			}
			//---------------------------------------------------------------
		}

		/// <summary>收款票据打印(B5横格式)</summary>
		public void CreReceiptPrintB5h(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			// This layout uses the same early return for an empty or "0" id. It follows the B4
			// method's steps, but differs in its fee templates, a fixed page size, the heading
			// text and extra header tags.
			if (strReceID == "" || strReceID == "0")
			{
				return;
			}

			//变量---------------------------------------			
			string strReceMemo="";//票据备注			
			string strBillsSign="";//票据编号			
			string strCustID="";//用户关系号			
			string strRoomID="";//房屋ID			
			string strChargeMode="";//收款方式			
			string strUserCode="";//收款员编号			
			string strUserName="";//收款员名字			
			string strBillsDate="";//票据日期			
			string strPrintTimes="";//打印次数			
			string strCustName="";//客户姓名			
			string strRoomSign="";//客户楼房编号			
			// strRoomName is read here but printed only for community 148302.
			string strRoomName="";//自编码
			string strAuditUserName="";//审核人名字			
			decimal decPerSurplus=0;//本次结转金额
			string strRenderCustName="";//付款人姓名
			decimal decSurplusAmount=0;//结转金额
			long lngUseRepID=0;//结转收据ID
			decimal decPrecAmount=0;//冲抵预存款			
			int intIsDelete=0;//是否作废
			string strBillBankName="";//银行名称			
			string strBankAccount="";//银行账户			
			string strReferReason="";//开票事由			
			

			decimal decTotalNum=0;               //总面积			
			decimal decTotalPaidAmount=0;        //当前收款金额合计
			decimal decTotalSurplusGenerAmount=0;//总实收差额			
			decimal decTotalPrecAmount=0;        //总本次实缴金额									
			decimal decTotalPreAmount=0;         //总冲抵预存款金额					
			decimal decTotalShouldPaid=0;        //总应收金额
			decimal decTotalFundAmount=0;        //总代收金额
			decimal decTotalLateFeeAmount=0;     //总滞纳金金额
			decimal decTotalAmount=0;            //合计金额
			//公司常量
			string strCommName=AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID),LoginSQLConnStr); //小区名称			
			string strCorpRegionCode=AppGlobal.GetCorpRegionCode(LoginCorpRegionCode,LoginSQLConnStr); 

			string strReceTime="";//收款时间		
			long lngReceID=AppGlobal.StrToLong(strReceID);//收费记录ID			
			int intCommID=AppGlobal.StrToInt(LoginCommID);//小区ID				
			DataTable dtReceInfo=null;//收款记录详细资料
			DataTable dtTemp;//临时文件
			
			#region 加载收款信息记录---------------------------------------			
			// Header selection matches the B4 method. Only types 1 and 3 load a header, and other
			// values leave every field at its default.
			if (strReceiptType == "1") //加载收款记录
			{
				DBComTables.Charges.TbHSPRFeesReceipts objTmp=new DBComTables.Charges.TbHSPRFeesReceipts();
				objTmp.ReceID=lngReceID;//收款记录ID
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref objTmp);
			}
			else if (strReceiptType == "3")//加载预收款记录收据记录
			{
				
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts objTmp=new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				objTmp.ReceID=lngReceID;
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref objTmp);
			}
						

			if (dtReceInfo != null && dtReceInfo.Rows.Count>0)//存在收款记录
			{
				DataRow drReceInfo=dtReceInfo.Rows[0];//第一条收款记录
				strReceMemo=drReceInfo["ReceMemo"].ToString();//票据备注
				strBillsSign=drReceInfo["BillsSign"].ToString();//票据编号
				strCustID=drReceInfo["CustID"].ToString();//用户关系号
				strRoomID=drReceInfo["RoomID"].ToString();//房屋ID
				strChargeMode=drReceInfo["ChargeMode"].ToString();//收款方式
				strUserCode=drReceInfo["UserCode"].ToString();//收款员编号
				strUserName=drReceInfo["UserName"].ToString();//收款员名字
				strBillsDate=drReceInfo["BillsDate"].ToString();//票据日期
				strPrintTimes=drReceInfo["PrintTimes"].ToString();//打印次数
				strCustName=drReceInfo["CustName"].ToString();//客户姓名
				strRoomSign=drReceInfo["RoomSign"].ToString();//客户楼房编号
				strRoomName=drReceInfo["RoomName"].ToString();//自编码
				strAuditUserName=drReceInfo["AuditUserName"].ToString();//审核人名字
				decPerSurplus=AppGlobal.StrToDec(drReceInfo["PerSurplus"].ToString());//本次结转金额
				strRenderCustName=drReceInfo["RenderCustName"].ToString();//付款人姓名
				// Same fallback: an empty payer name takes the customer name.
				if (strRenderCustName == "") { strRenderCustName = strCustName; }
				decSurplusAmount=AppGlobal.StrToDec(drReceInfo["SurplusAmount"].ToString());//结转金额
				lngUseRepID=AppGlobal.StrToLong(drReceInfo["UseRepID"].ToString());//结转收据ID
				decPrecAmount=AppGlobal.StrToDec(drReceInfo["PrecAmount"].ToString());//冲抵预存款
				intIsDelete=AppGlobal.StrToInt(drReceInfo["IsDelete"].ToString());//是否作废
				strBillBankName=drReceInfo["BillBankName"].ToString();//银行名称
				strBankAccount=drReceInfo["BankAccount"].ToString();//银行账户
				strReferReason=drReceInfo["ReferReason"].ToString();//开票事由
				strReceTime=AppGlobal.StrToDate(drReceInfo["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//收款时间
			}			
			#endregion 加载收款信息记录
			
			//如果收款人停止使用，可能找不到收款人信息，获取当前登陆收费员为收款人，并且收款账回
			if (strUserCode=="") { strUserCode=LoginUserCode; }			

			//释放收款信息临时表--------------------------------------- 
			if (dtReceInfo != null) { dtReceInfo.Dispose(); }
			//释放根据小区和用户登陆ID删除临时表---------------------------
			new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);			
						
			//获取临时文件列表---------------------
			dtTemp=CreDataTableTemp();			
			#region 计算需隔行打印行数---------------------			
			//首先加载详细记录
			DataTable dtDetail;

			// Detail rows are loaded the same way as in the B4 layout, keyed by community, receipt
			// id and numeric type.
			dtDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
		
			//指定存放收费项目的需分类的项目组
			StringBuilder sbPR = new StringBuilder("");
			StringBuilder sbRightPR = new StringBuilder("");

			// The left template here has no late-fee token. The right template replaces the
			// parking and memo tokens with the fee standard.
			sbPR.Append("$FeesStateDate$至$FeesEndDate$"); //基础
			sbPR.Append(";起$StartDegree$");
			sbPR.Append("止$EndDegree$");
			sbPR.Append("用量$Dosage$");
			sbPR.Append("单价$Price$");

			sbRightPR.Append("$FeesStateDate$至$FeesEndDate$");
			sbRightPR.Append(";$Num$");
			sbRightPR.Append(";$FeesStanAmount$");   //费用标准
            // Contains matches 2143 anywhere in the id, not only as a prefix. So both 214301 and
            // 121435 reduce both templates to the fee period alone.
            if (LoginCommID.Contains("2143"))
            {
                // Clear empties each builder before the shorter template is appended, so none of
                // the earlier tokens remain.
                sbPR.Clear();
                sbPR.Append("$FeesStateDate$至$FeesEndDate$");

                sbRightPR.Clear();
                sbRightPR.Append("$FeesStateDate$至$FeesEndDate$");
            }
            //合并记录集---------------------------------------			

            CombRows(dtDetail, strIsComb, LoginCommID, sbPR.ToString(), sbRightPR.ToString(), ref dtTemp, ref decTotalNum, ref decTotalAmount, ref decTotalFundAmount, ref decTotalLateFeeAmount, LoginSQLConnStr);
			#endregion 计算需隔行打印行数			
			
			//处理开发商信息---------------------------------------
			string strSupplierName="";
			// The heading is company name, then community name, then 收款票据, for both receipt types.
			// Other types keep an empty heading.
			if (strReceiptType == "1") //普通收费
			{				
				strSupplierName=strCorpRegionCode+strCommName+"收款票据";//写上开发商名字
			}
			else if (strReceiptType == "3")//预收费
			{				
				strSupplierName=strCorpRegionCode+strCommName+"收款票据";//写上物管公司
			}
			
			
			// As in the B4 layout, the separate prepaid total is later subtracted from the
			// header's PrecAmount.
			decTotalPreAmount=LoadPreAmount(intCommID,lngReceID, LoginSQLConnStr);			
			//处理收款方式---------------------------------------
			string strChargeModeTmp=LoadChargeMode(lngReceID,LoginSQLConnStr);
			// The charge mode from LoadChargeMode wins when non-empty. This matters here because
			// the value is also written as fixed text into the ChargeMode tag.
			if (strChargeModeTmp!="")
			{
				strChargeMode=strChargeModeTmp;
			}
			
			#region 打印补缴的票据内容(记录打印详细)----------------------
			int intPrintTimes=AppGlobal.StrToInt(strPrintTimes);
			string strAppend="";
			int intBillType=1;
			// Reprint details are fetched only for a print count above 1.
			if (intPrintTimes>1)
			{
				strAppend=GetPrintHis(lngReceID,intCommID,strBillsSign,intPrintTimes,intBillType, LoginSQLConnStr);
			}
			#endregion 打印补缴的票据内容(记录打印详细)----------------------			
			
			#region 计算页数------------------------
			int Multiples=0;
			// This layout always uses five rows per page, with no community override. For example,
			// 7 rows give 7 / 5 + 1 = 2 pages.
			int rowPerPage = 5;

			if (dtTemp.Rows.Count % rowPerPage == 0)
			{
				Multiples = dtTemp.Rows.Count / rowPerPage;
			}
			else
			{
				Multiples = dtTemp.Rows.Count / rowPerPage + 1;
			}

			StringBuilder paramCM = new StringBuilder("");
			#region 打印模板
			paramCM.Append("<head>$RepHead$</head>");
			paramCM.Append("<nyr>$Year$年$Month$月$Day$日</nyr>");
			// Only the exact id 148302 adds the escaped RoomName after the room sign as a
			// self-numbered code.
			if (LoginCommID == "148302")
			{
				paramCM.Append("<yqr>$CustName$($RoomSign$) 自编号：(" + System.Security.SecurityElement.Escape(strRoomName) + ")</yqr>");
			}
			else
			{
				paramCM.Append("<yqr>$CustName$($RoomSign$)</yqr>");
			}
			// CommName is inserted escaped as fixed text. CustName and RoomSign stay as tokens for
			// the page step.
			paramCM.Append("<CommName>" + System.Security.SecurityElement.Escape(strCommName) + "</CommName>");
			paramCM.Append("<CustName>$CustName$</CustName>");
			paramCM.Append("<RoomSign>$RoomSign$</RoomSign>");
			// strChargeMode here is the value after the LoadChargeMode override above.
			paramCM.Append("<ChargeMode>" + strChargeMode + "</ChargeMode>");

			if (Multiples == 1)
			{
				paramCM.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				paramCM.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}

			// Same tag-to-column pairing as the B4 layout: fy comes from CostName, zy from Summary
			// and je from TotalAmount.
			string[] valuestrsplit = new string[] { "fy", "zy", "je"};
			string[] valueStrs = new string[] { "CostName", "Summary", "TotalAmount"};

			StringBuilder paramSS = new StringBuilder("");
			paramSS.Append("<dxss>$PaidAmount$</dxss>");
			paramSS.Append("<xxss>$PaidAmount$</xxss>");

			// The remark has the same shape as the B4 layout: escaped memo, four tokens, and 作废
			// for a voided receipt.
			string strremark = System.Security.SecurityElement.Escape(strReceMemo)
					+ "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
			if (intIsDelete == 1) { strremark += "(作废)"; }

			paramSS.Append("<bz>" + strremark + "</bz>");

			StringBuilder sbcell = new StringBuilder("");
			sbcell.Append("<skr>$UserName$</skr>");
			// This layout also writes the escaped customer name into a jkr tag in the cell
			// template.
			sbcell.Append("<jkr>" + System.Security.SecurityElement.Escape(strCustName) + "</jkr>");
			#endregion
			#endregion 计算页数------------------------

			//打印多页票据---------------------
			for (int i=0; i<Multiples; i++)
			{
				// Fresh buffers are used for each page, as in the B4 layout.
				System.Text.StringBuilder Datagrp=new System.Text.StringBuilder("");
				System.Text.StringBuilder cell=new System.Text.StringBuilder("");

				// Same derived totals as the B4 layout, recomputed each pass from values fixed
				// before the loop.
				decTotalShouldPaid=decTotalAmount + decTotalFundAmount + decPerSurplus;				
				decTotalPaidAmount=decTotalNum + decTotalFundAmount;
				decTotalSurplusGenerAmount=decPrecAmount - decTotalPreAmount;
				decTotalPrecAmount=decSurplusAmount - decPerSurplus;


				// Only i changes between calls. Every other argument is the same for each page.
				GetPageRow(dtTemp, Multiples, i, rowPerPage, ref Datagrp, ref cell, strSupplierName, strCommName,
						   strCustName, strRoomSign, strBillsDate, strBillsSign,
						   decTotalPaidAmount, decTotalShouldPaid, decTotalLateFeeAmount,
						   decPrecAmount, decTotalPreAmount, decTotalSurplusGenerAmount, decTotalPrecAmount, decPerSurplus,
						   decSurplusAmount,
						   strChargeMode, strBillBankName, strBankAccount,
						   strReceMemo, strUserName, strRenderCustName, strReferReason,
						   strAuditUserName, strAppend,
						   intPrintTimes, intIsDelete, intCommID, paramCM.ToString(), paramSS.ToString(), sbcell.ToString(), valuestrsplit, valueStrs,true);
				
				//记录收据打印记录-----------
				InsertReportReceipt(intCommID,strBillsDate,strCustID,strRoomID,LoginUserCode,strBillsSign,Datagrp.ToString(),cell.ToString(), LoginSQLConnStr);
			}
			//---------------------------------------------------------------
		}

		/// <summary>专用收据打印(B5横格式)</summary>
		public void CreReceiptPrintB5hNpwy(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType)
		{
			
			// The special B5 receipt uses the same early return and the same loading and paging as
			// the general B5 method. The differences are a heading ending in 专用收据, swapped fy and
			// zy columns, and separate tags for the memo and the receipt date.
			if (strReceID == "" || strReceID == "0")
			{
				return;
			}


			//变量---------------------------------------			
			string strReceMemo="";//票据备注			
			string strBillsSign="";//票据编号			
			string strCustID="";//用户关系号			
			string strRoomID="";//房屋ID			
			string strChargeMode="";//收款方式			
			string strUserCode="";//收款员编号			
			string strUserName="";//收款员名字			
			string strBillsDate="";//票据日期			
			string strPrintTimes="";//打印次数			
			string strCustName="";//客户姓名			
			string strRoomSign="";//客户楼房编号			
			string strRoomName="";//自编码			
			string strAuditUserName="";//审核人名字			
			decimal decPerSurplus=0;//本次结转金额
			string strRenderCustName="";//付款人姓名
			decimal decSurplusAmount=0;//结转金额
			long lngUseRepID=0;//结转收据ID
			decimal decPrecAmount=0;//冲抵预存款			
			int intIsDelete=0;//是否作废
			string strBillBankName="";//银行名称			
			string strBankAccount="";//银行账户			
			string strReferReason="";//开票事由			

			decimal decTotalNum=0;               //总面积			
			decimal decTotalPaidAmount=0;        //当前收款金额合计
			decimal decTotalSurplusGenerAmount=0;//总实收差额			
			decimal decTotalPrecAmount=0;        //总本次实缴金额									
			decimal decTotalPreAmount=0;         //总冲抵预存款金额					
			decimal decTotalShouldPaid=0;        //总应收金额
			decimal decTotalFundAmount=0;        //总代收金额
			decimal decTotalLateFeeAmount=0;     //总滞纳金金额
			decimal decTotalAmount=0;            //合计金额
			//公司常量
			string strCommName=AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID),LoginSQLConnStr); //小区名称			
			string strCorpRegionCode=AppGlobal.GetCorpRegionCode(LoginCorpRegionCode,LoginSQLConnStr); 

			string strReceTime="";//收款时间		
			long lngReceID=AppGlobal.StrToLong(strReceID);//收费记录ID			
			int intCommID=AppGlobal.StrToInt(LoginCommID);//小区ID				
			DataTable dtReceInfo=null;//收款记录详细资料
			DataTable dtTemp;//临时文件
			
			#region 加载收款信息记录---------------------------------------			
			// Header source is chosen as in the other layouts. Types other than 1 or 3 leave every
			// field empty.
			if (strReceiptType == "1") //加载收款记录
			{				
				DBComTables.Charges.TbHSPRFeesReceipts objTmp=new DBComTables.Charges.TbHSPRFeesReceipts();
				objTmp.ReceID=lngReceID;//收款记录ID
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesReceipts_Base_Filter(ref objTmp);
			}
			else if (strReceiptType == "3")//加载预收款记录收据记录
			{				
				DBComTables.Charges.TbHSPRAdvanceFeesReceipts objTmp=new DBComTables.Charges.TbHSPRAdvanceFeesReceipts();
				objTmp.ReceID=lngReceID;
				dtReceInfo=new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_AdvanceFeesReceipts_Base_Filter(ref objTmp);
			}
			
			if (dtReceInfo != null && dtReceInfo.Rows.Count>0)//存在收款记录
			{
				DataRow drReceInfo=dtReceInfo.Rows[0];//第一条收款记录
				strReceMemo=drReceInfo["ReceMemo"].ToString();//票据备注
				strBillsSign=drReceInfo["BillsSign"].ToString();//票据编号
				strCustID=drReceInfo["CustID"].ToString();//用户关系号
				strRoomID=drReceInfo["RoomID"].ToString();//房屋ID
				strChargeMode=drReceInfo["ChargeMode"].ToString();//收款方式
				strUserCode=drReceInfo["UserCode"].ToString();//收款员编号
				strUserName=drReceInfo["UserName"].ToString();//收款员名字
				strBillsDate=drReceInfo["BillsDate"].ToString();//票据日期
				strPrintTimes=drReceInfo["PrintTimes"].ToString();//打印次数
				strCustName=drReceInfo["CustName"].ToString();//客户姓名
				strRoomSign=drReceInfo["RoomSign"].ToString();//客户楼房编号
				strRoomName=drReceInfo["RoomName"].ToString();//自编码
				strAuditUserName=drReceInfo["AuditUserName"].ToString();//审核人名字
				decPerSurplus=AppGlobal.StrToDec(drReceInfo["PerSurplus"].ToString());//本次结转金额
				strRenderCustName=drReceInfo["RenderCustName"].ToString();//付款人姓名
				// Same payer fallback to the customer name.
				if (strRenderCustName == "") { strRenderCustName = strCustName; }
				decSurplusAmount=AppGlobal.StrToDec(drReceInfo["SurplusAmount"].ToString());//结转金额
				lngUseRepID=AppGlobal.StrToLong(drReceInfo["UseRepID"].ToString());//结转收据ID
				decPrecAmount=AppGlobal.StrToDec(drReceInfo["PrecAmount"].ToString());//冲抵预存款
				intIsDelete=AppGlobal.StrToInt(drReceInfo["IsDelete"].ToString());//是否作废
				strBillBankName=drReceInfo["BillBankName"].ToString();//银行名称
				strBankAccount=drReceInfo["BankAccount"].ToString();//银行账户
				strReferReason=drReceInfo["ReferReason"].ToString();//开票事由
				strReceTime=AppGlobal.StrToDate(drReceInfo["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");//收款时间
			}
			
			#endregion 加载收款信息记录
			
			//如果收款人停止使用，可能找不到收款人信息，获取当前登陆收费员为收款人，并且收款账回
			if (strUserCode=="") { strUserCode=LoginUserCode; }
			
			//释放收款信息临时表--------------------------------------- 
			if (dtReceInfo != null) { dtReceInfo.Dispose(); }
			//释放根据小区和用户登陆ID删除临时表---------------------------
			new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_DeleteMain(intCommID, LoginUserCode);			
						
			//获取临时文件列表---------------------
			dtTemp=CreDataTableTemp();
			#region 计算需隔行打印行数---------------------			
			//首先加载详细记录
			DataTable dtDetail;
			
			// Detail rows come from the same call and keys as the other layouts.
			dtDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(intCommID, lngReceID, AppGlobal.StrToInt(strReceiptType));
			

			//指定存放收费项目的需分类的项目组
			StringBuilder sbPR = new StringBuilder("");
			StringBuilder sbRightPR = new StringBuilder("");

			// The templates match the general B5 ones, without the reduction for ids containing
			// 2143.
			sbPR.Append("$FeesStateDate$至$FeesEndDate$"); //基础
			sbPR.Append(";起$StartDegree$");
			sbPR.Append("止$EndDegree$");
			sbPR.Append("用量$Dosage$");
			sbPR.Append("单价$Price$");

			sbRightPR.Append("$FeesStateDate$至$FeesEndDate$");
			sbRightPR.Append(";$Num$");
			sbRightPR.Append(";$FeesStanAmount$");   //费用标准
			//合并记录集---------------------------------------
			CombRows(dtDetail, strIsComb, LoginCommID, sbPR.ToString(), sbRightPR.ToString(), ref dtTemp, ref decTotalNum, ref decTotalAmount, ref decTotalFundAmount, ref decTotalLateFeeAmount, LoginSQLConnStr);
			#endregion 计算需隔行打印行数			
			
			//处理开发商信息---------------------------------------
			string strSupplierName="";
			if (strReceiptType == "1") //普通收费
			{				
				// The heading is company name plus community name plus 专用收据 for both receipt
				// types, and empty otherwise.
				strSupplierName=strCorpRegionCode+strCommName+"专用收据";//写上开发商名字
			}
			else if (strReceiptType == "3")//预收费
			{				
				strSupplierName=strCorpRegionCode+strCommName+"专用收据";//写上物管公司
			}
			
			
			// The prepaid lookup and the charge-mode override work as in the other layouts.
			decTotalPreAmount=LoadPreAmount(intCommID,lngReceID, LoginSQLConnStr);			
			//处理收款方式---------------------------------------
			string strChargeModeTmp=LoadChargeMode(lngReceID,LoginSQLConnStr);
			if (strChargeModeTmp!="")
			{
				strChargeMode=strChargeModeTmp;
			}
			
			#region 打印补缴的票据内容(记录打印详细)----------------------
			int intPrintTimes=AppGlobal.StrToInt(strPrintTimes);
			string strAppend="";
			int intBillType=1;
			// Reprint details are fetched only when the print count is above 1.
			if (intPrintTimes>1)
			{
				strAppend=GetPrintHis(lngReceID,intCommID,strBillsSign,intPrintTimes,intBillType, LoginSQLConnStr);
			}
			#endregion 打印补缴的票据内容(记录打印详细)----------------------			
			
			#region 计算页数------------------------
			int Multiples=0;
			// Fixed five rows per page. For example, 5 rows make exactly 1 page, and 6 rows make
			// 2.
			int rowPerPage = 5;
			if (dtTemp.Rows.Count % rowPerPage == 0)
			{
				Multiples = dtTemp.Rows.Count / rowPerPage;
			}
			else
			{
				Multiples = dtTemp.Rows.Count / rowPerPage + 1;
			}

			StringBuilder paramCM = new StringBuilder("");
			#region 打印模板
			paramCM.Append("<head>$RepHead$</head>");
			paramCM.Append("<nyr>$Year$年$Month$月$Day$日</nyr>");
			// Customer and room sign are both left as tokens, and no community-specific header
			// variants apply here.
			paramCM.Append("<yqr>$CustName$($RoomSign$)</yqr>");

			// The page tokens are added to the bill number only when there is more than one page.
			if (Multiples == 1)
			{
				paramCM.Append("<pjh>No.$BillsSign$</pjh>");
			}
			else
			{
				paramCM.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
			}

			string[] valuestrsplit = new string[] { "fy", "zy", "je"};
			// In this layout the fy tag takes Summary and zy takes CostName, the reverse of the
			// other two layouts. Index pairing with valuestrsplit decides the column.
			string[] valueStrs = new string[] { "Summary", "CostName", "TotalAmount"};

			StringBuilder paramSS = new StringBuilder("");
			paramSS.Append("<dxss>$PaidAmount$</dxss>");
			paramSS.Append("<xxss>$PaidAmount$</xxss>");

			// Unlike the other layouts, the remark holds only the tokens and the void mark. The
			// memo goes on its own into bz2, escaped.
			string strremark = "本次冲抵:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
			if (intIsDelete == 1) { strremark += "(作废)"; }
			paramSS.Append("<bz>" + strremark + "</bz>");
			paramSS.Append("<bz2>" + System.Security.SecurityElement.Escape(strReceMemo) + "</bz2>");
			// The receipt date uses HH, a 24-hour clock, to the minute, so a 3 pm payment shows as
			// 15:00.
			paramSS.Append("<skrq>收款日期:" + AppGlobal.StrToDate(strBillsDate).ToString("yyyy-MM-dd HH:mm") + "</skrq>");
			StringBuilder sbcell = new StringBuilder("");
			// The cashier tag includes its label text here, while the other layouts print the bare
			// token.
			sbcell.Append("<skr>收款人:$UserName$</skr>");
			#endregion
			#endregion 计算页数------------------------

			//打印多页票据---------------------
			for (int i=0; i<Multiples; i++)
			{
				// Fresh buffers are used for each page so stored pages stay separate.
				System.Text.StringBuilder Datagrp=new System.Text.StringBuilder("");
				System.Text.StringBuilder cell=new System.Text.StringBuilder("");
				// Same derived totals as the other layouts, identical on every page.
				decTotalShouldPaid=decTotalAmount + decTotalFundAmount + decPerSurplus;				
				decTotalPaidAmount=decTotalNum + decTotalFundAmount;
				decTotalSurplusGenerAmount=decPrecAmount - decTotalPreAmount;
				decTotalPrecAmount=decSurplusAmount - decPerSurplus;

								
				// As in the other layouts, every argument except i is the same across pages, and
				// each filled page is stored right after.
				GetPageRow(dtTemp, Multiples, i, rowPerPage, ref Datagrp, ref cell, strSupplierName, strCommName,
						   strCustName, strRoomSign, strBillsDate, strBillsSign,
						   decTotalPaidAmount, decTotalShouldPaid, decTotalLateFeeAmount,
						   decPrecAmount, decTotalPreAmount, decTotalSurplusGenerAmount, decTotalPrecAmount, decPerSurplus,
						   decSurplusAmount,
						   strChargeMode, strBillBankName, strBankAccount,
						   strReceMemo, strUserName, strRenderCustName, strReferReason,
						   strAuditUserName, strAppend,
						   intPrintTimes, intIsDelete, intCommID, paramCM.ToString(), paramSS.ToString(), sbcell.ToString(), valuestrsplit, valueStrs, true);
				
				
				//记录收据打印记录-----------
				InsertReportReceipt(intCommID,strBillsDate,strCustID,strRoomID,LoginUserCode,strBillsSign,Datagrp.ToString(),cell.ToString(), LoginSQLConnStr);
			}
			//---------------------------------------------------------------
		}
		#endregion
	}
}
