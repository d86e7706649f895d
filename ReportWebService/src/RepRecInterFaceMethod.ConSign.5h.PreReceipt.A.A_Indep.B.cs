/*
 * Turns stored fee and prepayment receipts into print records. Each method loads one receipt's
 * rows through a TWBusinRule filter, writes the values into tagged row data (plus cell command
 * text where needed), and saves the result with a TWBusinRule insert. The fee notice path hands
 * its detail rows to CombRows, splits the combined table into pages of five rows, and saves one
 * TbReportReceipt per page after GetPageRow has filled that page's buffers. The three prepayment
 * paths each build a single ROW element from TbHSPRPreCostsDetail rows and save it as one
 * TbReportPreReceipt; they differ in title rules, the number of line slots they pad to (five or
 * ten) and layout. The methods share no fields, and an empty or "0" receipt ID ends the prepayment
 * paths before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBComTables.Charges;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        

        /// <summary>
        /// 费用缴费通知单打印
        /// </summary>
        public void CreFeesConSignReceiptPrint5h(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode,string CommName,string CorpName, string UserName)
        {
            //基本
            //***********<head>$RepHead$</head> <nyr>$F_BillsDate$</nyr> <yqr>$CustName$($RoomSign$)</yqr><pjh>No.$BillsSign$</pjh> <bz>$ReceMemo$</bz> <dxss>$PaidAmount$</dxss>  <xxss></xxss> <skr>$UserName$</skr>
            string ReceMemo = "";   //摘    要
            // These start as empty or zero, and they stay that way if the header query returns no
            // rows; the method still goes on to build and save pages from whatever detail rows
            // exist.
            string BillsSign = "";   //票据号
            string CustID = "";   //客户编号
            string RoomID = "";   //房间编号
            string ChargeMode = "";   //缴费方式
            string UserCode = "";   //操作员代码
            string UserName1 = "";   //操作员姓名
            string BillsDate = "";   //交易日期
            string PrintTimes = "";   //补打印次数
            string CustName = "";   //客户名称
            string RoomSign = "";   //房间编号
            // SurplusAmount and PerSurplus come from the header row and feed ThisPerSurplus =
            // SurplusAmount - PerSurplus in the page loop.
            decimal SurplusAmount = 0;
            decimal PerSurplus = 0;
            string F_BillsDate = "";
            long UseRepID = 0;
            decimal PrecAmount = 0;
            int IsDelete = 0;

            //***********<sj>$FeesStateDate$至$FeesEndDate$</sj>
            string StateDate = "";   //起始日期
            // StateDate and EndDate are never assigned in this method, so GetPageRow receives
            // empty strings for them; the same holds for Phone and PostCode.
            string EndDate = "";   //终止日期
            decimal PerAmount = 0.00M;             //合计金额
            decimal AdjustTotal = 0.00M;            //优惠金额
            // Arrears, PaidAmount, PrecBalance and ThisPerSurplus are recomputed at the top of
            // each page iteration from totals that do not change between pages, so every page gets
            // the same figures.
            decimal Arrears = 0.00M;             //欠费金额
            decimal DeductAmount = 0.00M;             //冲抵金额
            decimal LateFeeAmount = 0.00M;             //滞纳金金额  
            decimal PaidAmount = 0.00M;             //收款金额
            decimal ThisPerSurplus = 0.00M;
            // OffsetAmount is never assigned after this, so it stays 0: PrecBalance ends up equal
            // to PrecAmount, and ThisOffsetPrecAmount is 0.
            decimal OffsetAmount = 0.00M;
            decimal PrecBalance = 0.00M;
                                     //***********<cs></cs>
            string PrintHisStr = "";   //补打印历史
            // D is passed unchanged to GetPrintHis.
            int D = 1;
            string Phone = "";   //联系电话
            string PostCode = "";   //邮政编码

            //获取小区名称
            string CommNameTitle = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);

            //缴费通知单一二层抬头需要分公司公司名称
            string CorpNameTitle = CorpName;

            //业主投诉方式
            string Complaint = "";

            //取票据抬头与列抬头打印
            DBComTables.Charges.TbHSPRFeesConSign Rec00 = new DBComTables.Charges.TbHSPRFeesConSign();
            Rec00.ReceID = ReceID;

            // The filter takes the record by ref with only ReceID set, and only the first returned
            // row is read.
            DataTable Tab00 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref Rec00);
            if (Tab00.Rows.Count > 0)
            {
                ReceMemo = Tab00.Rows[0]["ReceMemo"].ToString();
                BillsSign = Tab00.Rows[0]["BillsSign"].ToString();
                CustID = Tab00.Rows[0]["CustID"].ToString();
                RoomID = Tab00.Rows[0]["RoomID"].ToString();
                ChargeMode = Tab00.Rows[0]["ChargeMode"].ToString();
                UserCode = Tab00.Rows[0]["UserCode"].ToString();
                UserName1 = Tab00.Rows[0]["UserName"].ToString();
                BillsDate = Tab00.Rows[0]["BillsDate"].ToString();
                PrintTimes = Tab00.Rows[0]["PrintTimes"].ToString();
                CustName = Tab00.Rows[0]["CustName"].ToString();
                RoomSign = Tab00.Rows[0]["RoomSign"].ToString();
                PerSurplus = AppGlobal.StrToDec(Tab00.Rows[0]["PerSurplus"].ToString());
                // Complaint is reset to empty and then replaced by the customer name, so
                // GetPageRow always receives CustName for it.
                Complaint = "";
                if (Complaint == "")//为空的话赋客户名称
                {
                    Complaint = CustName;
                }
                SurplusAmount = AppGlobal.StrToDec(Tab00.Rows[0]["SurplusAmount"].ToString());
                UseRepID = AppGlobal.StrToLong(Tab00.Rows[0]["UseRepID"].ToString());
                PrecAmount = AppGlobal.StrToDec(Tab00.Rows[0]["PrecAmount"].ToString());
                IsDelete = AppGlobal.StrToInt(Tab00.Rows[0]["IsDelete"].ToString());
                // The raw BillsDate text goes to GetPageRow and into the print record; F_BillsDate
                // holds the same value reparsed with StrToDate and formatted as yyyy-MM-dd
                // hh:mm:ss.
                F_BillsDate = AppGlobal.StrToDate(Tab00.Rows[0]["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

            }

            // Falls back to the logged-in user's code when the receipt row has no UserCode or no
            // header row was found.
            if (UserCode == "")
            {
                UserCode = LoginUserCode;
            }

            Tab00.Dispose();

            //把子表数据 转换成通用打印
            DataTable CommTable = CreDataTableTemp();
            DataTable Tab028 = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_New_FeesReceipts_DetailFilter(AppGlobal.StrToInt(LoginCommID), ReceID, 4);

            StringBuilder Cell = new System.Text.StringBuilder("");
            StringBuilder LineCell = new System.Text.StringBuilder("");

            // Cell and LineCell are templates of $name$ placeholders separated by semicolons, not
            // values; CombRows receives both as plain strings along with the detail table.
            Cell.Append("起数:$StartDegree$"); //最大起数
            Cell.Append(";止数:$EndDegree$"); //最大起数   
            Cell.Append(";用量:$Dosage$");
            Cell.Append(";单价:$Price$");
            Cell.Append(";滞纳金:$LateFeeAmount$");

            LineCell.Append("$FeesStateDate$至$FeesEndDate$");
            LineCell.Append(";滞纳金:$LateFeeAmount$");

            //组合数据
            CombRows(Tab028, "1", LoginCommID, Cell.ToString(), LineCell.ToString(), ref CommTable, ref PerAmount, ref LateFeeAmount, ref AdjustTotal, ref DeductAmount, LoginSQLConnStr);
            Tab028.Dispose();

            //抬头标题
            string HeadTitle = CorpNameTitle + CommNameTitle + "收款票据";

            // A non-empty result from LoadChargeMode replaces the header's ChargeMode; an empty
            // result keeps the header value.
            string ChargeMode_Change = LoadChargeMode(ReceID, LoginSQLConnStr);
            if (ChargeMode_Change != "")
            {
                ChargeMode = ChargeMode_Change;
            }

            //是否有补打印
            int PrintNum = AppGlobal.StrToInt(PrintTimes);
            // Reprint history is fetched only from the second print on; with PrintTimes 0 or 1,
            // PrintHisStr stays empty.
            if (PrintNum > 1)
            {
                PrintHisStr = GetPrintHis(ReceID, AppGlobal.StrToInt(LoginCommID), BillsSign, PrintNum, D, LoginSQLConnStr);

            }

            //转换成PDF所需参数
            int PageRowNum = 5;//页显示行数
            int PageNumNum = 0;//总页数

            // The page count is the row count divided by five, rounded up. For example, 12 rows
            // give 12 % 5 = 2, so 12 / 5 + 1 = 3 pages, while 10 rows give exactly 2. With no rows
            // PageNumNum is 0, the loop below never runs and nothing is saved.
            if (CommTable.Rows.Count % PageRowNum == 0)
            {
                PageNumNum = CommTable.Rows.Count / PageRowNum;
            }
            else
            {
                PageNumNum = CommTable.Rows.Count / PageRowNum + 1;
            }


            // RepHead, RepFoot and RepFootFoot hold tag templates with $name$ placeholders, not
            // values; each is turned into a string and handed to GetPageRow for every page.
            StringBuilder RepHead = new StringBuilder("");
            RepHead.Append("<head>$RepHead$</head>");   //抬头标题
            RepHead.Append("<nyr>$F_BillsDate$</nyr>");   //月日
            RepHead.Append("<yqr>$CustName$($RoomSign$)</yqr>");   //应缴人
            RepHead.Append("<pjh>No.$BillsSign$</pjh>");   //票据号

            // colFeild and colCell pair by index: fy with CostName, zy with Summary and je with
            // TotalAmount. Both arrays must keep the same length and order.
            string[] colFeild = new string[] { "fy", "zy", "je" };
            string[] colCell = new string[] { "CostName", "Summary", "TotalAmount" };

            StringBuilder RepFoot = new StringBuilder("");
            RepFoot.Append("<dxss>$PaidAmount$</dxss>");   //大写实收金额
            RepFoot.Append("<xxss>$PaidAmount$</xxss>");   //小写实收金额
            // Only ReceMemo is escaped here, since it is free text placed directly into the bz
            // tag; the rest are placeholders. When IsDelete is 1 a void mark is appended to the
            // note.
            string PreRule = System.Security.SecurityElement.Escape(ReceMemo) + "本次冲抵金额:$OffsetPrecAmount$;本次结转:$ThisPerSurplus$;本次结转余额:$SurplusAmount$;收款方式:$ChargeMode$";
            if(IsDelete == 1)//如果作废
            {
                PreRule += "(作废)";
            }
            RepFoot.Append("<bz>" + PreRule + "</bz>");   //备注
            StringBuilder RepFootFoot = new StringBuilder("");
            RepFootFoot.Append("<skr>$UserName$</skr>");   //收款人

            // Each page iteration creates fresh RowData and CommandData buffers, so a page's
            // record holds only what GetPageRow wrote for that page.
            for (int K = 0; K < PageNumNum; K++)
            {
                StringBuilder RowData = new StringBuilder("");
                StringBuilder CommandData = new StringBuilder("");
                // Example: LateFeeAmount 10, AdjustTotal 5 and PerSurplus 100 give Arrears 115.
                // PerAmount 500 with AdjustTotal 5 gives PaidAmount 505. SurplusAmount 150 minus
                // PerSurplus 100 gives ThisPerSurplus 50.
                Arrears = LateFeeAmount + AdjustTotal + PerSurplus;
                PaidAmount = PerAmount + AdjustTotal;
                PrecBalance = PrecAmount - OffsetAmount;
                ThisPerSurplus = SurplusAmount - PerSurplus;
                // These locals fix the remaining GetPageRow arguments: OffsetPrecAmount takes the
                // full PrecAmount from the header, and LastPerSurplus takes the header's
                // PerSurplus.
                decimal OffsetPrecAmount = PrecAmount;
                decimal ThisOffsetPrecAmount = OffsetAmount;
                decimal ThisPrecBalance = PrecBalance;
                decimal LastPerSurplus = PerSurplus;

                // GetPageRow fills RowData with row data and CommandData with cell commands for
                // page K only, so it must run before the record below reads them.
                GetPageRow(CommTable, PageNumNum, K, PageRowNum, ref RowData, ref CommandData, HeadTitle, CommNameTitle, CustName,
                    RoomSign, BillsDate, BillsSign, PaidAmount, Arrears, DeductAmount,
                    OffsetPrecAmount, ThisOffsetPrecAmount, ThisPrecBalance,
                    ThisPerSurplus, LastPerSurplus, SurplusAmount, ChargeMode, StateDate,
                    EndDate, ReceMemo, UserName1, Complaint, Phone, PostCode, PrintHisStr, PrintNum, IsDelete, AppGlobal.StrToInt(LoginCommID), RepHead.ToString(), RepFoot.ToString(), RepFootFoot.ToString(), colFeild, colCell, true);//打印开关，控制是否显示备注

                //保存打印记录
                DBComTables.Charges.TbReportReceipt Tb = new TbReportReceipt();
                Tb.CommID = AppGlobal.StrToInt(LoginCommID);
                Tb.RepID = 0;
                // PrintDate here is the receipt's BillsDate text, whereas the prepayment records
                // use the current date.
                Tb.PrintDate = BillsDate;
                Tb.CustID = AppGlobal.StrToLong(CustID);
                Tb.RoomID = AppGlobal.StrToLong(RoomID);
                Tb.PrintTimes = 1;
                // The record is stamped with the logged-in user's code, not the UserCode read from
                // the receipt.
                Tb.UserCode = LoginUserCode;
                Tb.BillsSign = BillsSign;
                Tb.IsEmpty = -2;
                Tb.Rowdata = RowData.ToString();
                Tb.CommandData = CommandData.ToString();

                new BusinessRule.TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref Tb);
            }
        }

        /// <summary>
        /// 预收款单据一：预收款收据
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库链接状态</param>
        /// <param name="LoginCorpRegionCode">区域公司ID</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserName">登录名</param>
        /// <param name="LoginUserCode">登录账户</param>
        public void CreReceiptPrePrintA(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // An empty or "0" ID returns before any query, so no record is written; any other text
            // goes through StrToLong and its result is used in the filter.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string WhereStr = "";
            string NodeName = "";
            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);

            // The filter fragment is built from the parsed numbers rather than the raw strings. It
            // keeps only non-deleted rows whose SourceType is 0 or NULL, and it begins with "
            // and", matching being appended after an existing condition.
            WhereStr += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            // The Row builder collects one ROW element of tag-named values. The Cell builder
            // collects COMMAND elements and gets content only for the 1258 prefix.
            StringBuilder CSreateManggerRuleRow = new StringBuilder("");
            StringBuilder CSreateManggerRuleCell = new StringBuilder("");
            DBComTables.Charges.TbHSPRPreCostsDetail Rec00 = new DBComTables.Charges.TbHSPRPreCostsDetail();
            Rec00.SQLEx = WhereStr;
            DataTable Tab = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref Rec00);

            // Templatetype counts detail rows and numbers the line nodes; PrecAmountTotal sums the
            // printed amounts.
            int Templatetype = 0;
            decimal PrecAmountTotal = 0;
            // With no matching rows, nothing is built or inserted.
            if (Tab.Rows.Count > 0)
            {
                // PrintTimes, the date, bank fields, user name and bill number all come from the
                // first detail row only; the per-line values come from every row.
                int PrintTimes = AppGlobal.StrToInt(Tab.Rows[0]["PrintTimes"].ToString());
                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);


                CSreateManggerRuleRow.Append("<ROW>");
                // The dw title is chosen by exact community ID first, then by the first four
                // characters. The Substring checks need LoginCommID to have at least four
                // characters, or Substring throws ArgumentOutOfRangeException.
                if (LoginCommID == "124105" || (LoginCommID == "124106" || LoginCommID == "124107"))
                {
                    CSreateManggerRuleRow.Append("<dw>示例一物业管理有限公司" + System.Security.SecurityElement.Escape(CommName) + "专用收据</dw>");
                }
                else if (LoginCommID == "121902" || LoginCommID == "121903")
                {
                    CSreateManggerRuleRow.Append("<dw>示例二物业服务有限公司" + System.Security.SecurityElement.Escape(CommName) + "专用收据</dw>");
                }
                else if (LoginCommID == "128602")
                {
                    // These two titles are fixed text that does not include the community name.
                    CSreateManggerRuleRow.Append("<dw>示例三物业管理有限公司示例项目专用收据</dw>");
                }
               else if(LoginCommID == "156010")
                {
                    CSreateManggerRuleRow.Append("<dw>示例四物业服务有限公司专用收据</dw>");
                }
                else if (LoginCommID.Substring(0, 4) == "1329")
                {
                    if (LoginCommID == "132941" || LoginCommID == "132980")
                    {
                        CSreateManggerRuleRow.Append("<dw>示例五物业服务有限公司分公司专用收据</dw>");
                    }
                    // 132979 gets a title with no prefix; the else branch adds the CorpRegionCode
                    // title for every other ID in this prefix, including the two handled just
                    // above.
                    if(LoginCommID == "132979")
                    {
                        CSreateManggerRuleRow.Append("<dw>专用收据</dw>");
                    }
                    else
                    {
                        CSreateManggerRuleRow.Append("<dw>" + CorpRegionCode + "专用收据</dw>");
                    }
                    
                    // Every 1329-prefixed community also gets a separate xqmc node holding the
                    // escaped community name.
                    CSreateManggerRuleRow.Append("<xqmc>小区名称:" + System.Security.SecurityElement.Escape(CommName) + "</xqmc>");
                }
                else if (LoginCommID.Substring(0, 4) == "1295")
                {
                    // The 1295 prefix omits the region code; the final fallback puts
                    // CorpRegionCode before the community name.
                    CSreateManggerRuleRow.Append("<dw>" + System.Security.SecurityElement.Escape(CommName) + "项目专用收据</dw>");
                }
                else
                {
                    CSreateManggerRuleRow.Append("<dw>" + CorpRegionCode + System.Security.SecurityElement.Escape(CommName) + "项目专用收据</dw>");
                }
                // Database values pass through SecurityElement.Escape before going between tags,
                // so characters such as < and & become entities and do not break the row markup.
                CSreateManggerRuleRow.Append("<RoomName>" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomName"].ToString()) + "</RoomName>");
                // For the 1227 prefix, a payer node is added that includes the community name and
                // the row's ParkID.
                if (LoginCommID.Substring(0, 4) == "1227") //添加车位信息
                {
                    CSreateManggerRuleRow.Append("<yqr>" + System.Security.SecurityElement.Escape(CommName) + " " + System.Security.SecurityElement.Escape(Tab.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomSign"].ToString()) + "  车位号：" + Tab.Rows[0]["ParkID"] + ")</yqr>");
                }
                // The 1862 prefix also gets a separate RoomSign node and a payer node holding only
                // the customer name.
                if (LoginCommID.Substring(0, 4) == "1862")
                {
                    CSreateManggerRuleRow.Append("<RoomSign>" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                    CSreateManggerRuleRow.Append("<yqr>" + System.Security.SecurityElement.Escape(Tab.Rows[0]["CustName"].ToString()) + "</yqr>");
                }
                // The if/else that follows adds a yqr node for every ID: the 1866 prefix gets the
                // community name plus customer and room sign, and all others get customer name
                // plus room sign.
                if (LoginCommID.Substring(0, 4) == "1866") //应收人添加小区名称
                {
                    CSreateManggerRuleRow.Append("<yqr>" + System.Security.SecurityElement.Escape(CommName) + " 客户:" + System.Security.SecurityElement.Escape(Tab.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                }
                else
                {
                    CSreateManggerRuleRow.Append("<yqr>" + System.Security.SecurityElement.Escape(Tab.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                }
                
                // The first row's PrecDate is parsed with StrToDate and shown in the yyyy年MM月dd日
                // pattern.
                CSreateManggerRuleRow.Append("<nyr>" + AppGlobal.StrToDate(Tab.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日") + "</nyr>");
               
                // Community 130602 gets an empty bill-number node; all others show the first row's
                // BillsSign.
                if (LoginCommID == "130602")
                {
                    CSreateManggerRuleRow.Append("<fph></fph>");
                }
                else
                {
                    CSreateManggerRuleRow.Append("<fph>" + Tab.Rows[0]["BillsSign"].ToString() + "</fph>");
                }

                // Adds a single image command for the 1258 prefix; this is the only content
                // CommandData gets in this method.
                if (LoginCommID.Substring(0, 4) == "1258")//页尾添加 图片
                {
                    CSreateManggerRuleCell.Append("<COMMAND>InsertCellImage 1,2,\"../images/logo_hj01.jpg\",402</COMMAND>");
                }

                int iAccountWay = 0;
                // Each row yields three nodes numbered by its position. Row one writes fymc1, zy1
                // and je1; row two writes fymc2, zy2 and je2; and so on.
                for (int i = 0; i < Tab.Rows.Count; i++)
                {
                    Templatetype++;

                    NodeName = "fymc" + Templatetype.ToString();
                    // An empty RepCostNames is replaced by a fixed all-fees label.
                    if (Tab.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        CSreateManggerRuleRow.Append("<" + NodeName + ">" + System.Security.SecurityElement.Escape(Tab.Rows[i]["RepCostNames"].ToString()) + "</" + NodeName + ">");
                    }
                    else
                    {
                        CSreateManggerRuleRow.Append("<" + NodeName + ">全部费用</" + NodeName + ">");
                    }

                    NodeName = "zy" + Templatetype.ToString();
                    string strZY = "";
                    // After the loop this keeps the last row's AccountWay, which decides the time
                    // label below.
                    iAccountWay = AppGlobal.StrToInt(Tab.Rows[i]["AccountWay"].ToString());


                    // The summary starts with a label for the two known account ways, then appends
                    // PrecMemo with tab characters removed. Any other account way gets only the
                    // memo.
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strZY += "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strZY += "预交余额退款";
                    }

                    if (Tab.Rows[i]["PrecMemo"].ToString().Replace("\t", "") != "")
                    {
                        strZY += Tab.Rows[i]["PrecMemo"].ToString().Replace("\t", "");
                    }
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + System.Security.SecurityElement.Escape(strZY) + "</" + NodeName + ">");

                    NodeName = "je" + Templatetype.ToString();
                    // A negative amount is printed and summed as its absolute value. For example,
                    // rows of 300 and -200 print as 300 and 200 and total 500.
                    decimal PrecAmount = AppGlobal.StrToDec(Tab.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;
                    }
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + PrecAmount + "</" + NodeName + ">");

                    PrecAmountTotal += PrecAmount;
                }

                // Pads empty nodes so that slots 1 to 5 are always present; with two rows, j runs
                // from 3 to 5. With five or more rows the loop does nothing, and rows beyond five
                // still write fymc6 and later nodes.
                for (int j = Templatetype + 1; j <= 5; j++)
                {
                    NodeName = "fymc" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                    NodeName = "zy" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                    NodeName = "je" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                }
                // Both nodes carry the same number, written with decimal's default ToString rather
                // than a fixed two-decimal format.
                CSreateManggerRuleRow.Append("<dxje>" + PrecAmountTotal + "</dxje>");//大写金额
                CSreateManggerRuleRow.Append("<xxje>" + PrecAmountTotal + "</xxje>");//小写金额
               

                string ChargeMode = Tab.Rows[0]["ChargeMode"].ToString();
                // A non-empty result from LoadPrecChargeMode replaces the first row's ChargeMode;
                // the else branch just reassigns the same first-row value.
                string ChargeMode_Change = LoadPrecChargeMode(lngReceID, LoginSQLConnStr);
                if (ChargeMode_Change != "") ChargeMode = ChargeMode_Change;
                else ChargeMode = Tab.Rows[0]["ChargeMode"].ToString();
                // The note joins the payment method with the first row's bank name and account.
                string PaperRule = "付款方式：" + ChargeMode + "；付款银行：" + Tab.Rows[0]["BankName"].ToString() + "；帐号：" + Tab.Rows[0]["BankAccount"].ToString();
                CSreateManggerRuleRow.Append("<bz>" + PaperRule + "</bz>");//付款方式

                CSreateManggerRuleRow.Append("<bz1>" + System.Security.SecurityElement.Escape(Tab.Rows[0]["ReceMemo"].ToString()) + "</bz1>");
                CSreateManggerRuleRow.Append("<skr>" + Tab.Rows[0]["UserName"].ToString() + "</skr>");

                // The time shown is the first row's PrecDate. An account way other than the two
                // known ones leaves JZStr empty before the reprint note is added.
                string JZStr = "";
                if(iAccountWay == TypeRule.TWAccountWay.PreCosts)
                {
                    JZStr = "收款时间:" + Tab.Rows[0]["PrecDate"].ToString();
                }
                if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                {
                    JZStr = "退款时间:" + Tab.Rows[0]["PrecDate"].ToString();
                }
                // From the second print on, a reprint warning is appended with the print count,
                // the first row's UserName and the current local time.
                if (PrintTimes > 1)
                {
                    JZStr += " " + "第" + PrintTimes + "次打印，请避免重复做帐。补打人：" + Tab.Rows[0]["UserName"] + "　" + System.DateTime.Now;
                }
                CSreateManggerRuleRow.Append("<cs>" + JZStr + "</cs>");
                CSreateManggerRuleRow.Append("</ROW>");

                // One TbReportPreReceipt is saved per call, with the current date as yyyy-MM-dd,
                // the logged-in user's code, IsEmpty -1 and the first row's BillsSign.
                DBComTables.Charges.TbReportPreReceipt PreReceipt = new DBComTables.Charges.TbReportPreReceipt();
                PreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                PreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                PreReceipt.UserCode = LoginUserCode;
                PreReceipt.IsEmpty = -1;
                PreReceipt.BillsSign = Tab.Rows[0]["BillsSign"].ToString();
                PreReceipt.Rowdata = CSreateManggerRuleRow.ToString();
                PreReceipt.CommandData = CSreateManggerRuleCell.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref PreReceipt);
            }
        }

        /// <summary>
        /// 预收款单据一：预收款收据(独立)
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库链接状态</param>
        /// <param name="LoginCorpRegionCode">区域公司ID</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserName">登录名</param>
        /// <param name="LoginUserCode">登录账户</param>
        public void CreReceiptPrePrintA_Indep(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Uses the same early return and filter as CreReceiptPrePrintA. This variant writes
            // each row's nodes through a column map and pads to ten rows instead of five.
            if (strReceID == "" || strReceID == "0")
                return;
            string WhereStr = "";
            string NodeName = "";
            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);

            WhereStr += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            StringBuilder sb_Rom = new StringBuilder("");
            StringBuilder sb_Cell = new StringBuilder("");
            var recPreCosDetail = new TbHSPRPreCostsDetail();
            recPreCosDetail.SQLEx = WhereStr;
            DataTable preCosDetail = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref recPreCosDetail);

            // amount holds the current row's printed amount, and total holds the sum of printed
            // amounts across all rows.
            decimal amount = 0.0M;
            decimal total = 0.0M;
            if (preCosDetail.Rows.Count > 0)
            {
                var preRow = preCosDetail.Rows[0];
                int PrintTimes = AppGlobal.StrToInt(preCosDetail.Rows[0]["PrintTimes"].ToString());
                string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string corpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);
                sb_Rom.Append("<ROW>");
                // The head title always combines the region code with the escaped community name;
                // there are no per-community branches.
                string headStr = corpRegionCode + System.Security.SecurityElement.Escape(commName) + "项目专用收据";
                sb_Rom.AppendFormat("<head>{0}</head>", headStr);
                // If the first row has a room name, the payer shows as customer(room); otherwise
                // it shows only the customer name. The combined string is escaped once.
                if (!string.IsNullOrEmpty(preRow["RoomName"].ToString()))
                {
                    var custRoom = AppGlobal.ObjToStr(preRow["CustName"]) + "(" + AppGlobal.ObjToStr(preRow["RoomName"]) + ")";
                    sb_Rom.AppendFormat("<yqr>{0}</yqr>", System.Security.SecurityElement.Escape(custRoom));
                }
                else
                {
                    sb_Rom.AppendFormat("<yqr>{0}</yqr>", System.Security.SecurityElement.Escape(AppGlobal.ObjToStr(preRow["CustName"])));
                }
                var preDate = AppGlobal.ObjToStr(preRow["PrecDate"]);
                sb_Rom.AppendFormat("<skrq>{0}</skrq>", AppGlobal.StrToDate(preDate).ToString("yyyy年MM月dd日"));
                sb_Rom.AppendFormat("<pjh>{0}</pjh>", AppGlobal.ObjToStr(preRow["BillsSign"]));

                // Keys are node prefixes and values are column names. Each row writes one node per
                // key in this order, numbered by row, so the first row writes dybh1 through bz1. A
                // key whose column is missing from the table still writes an empty node.
                var dicCol = new Dictionary<string, string>()
                {
                    {"dybh", "RoomName"},
                    {"fymc", "RepCostNames"},
                    {"fyqj", "FeesPeriod"},
                    {"qd", "Begin"},
                    {"zd", "End"},
                    {"yl", "DosageOrArea"},
                    {"dj", "price"},
                    {"znj", "LateFeeAmount"},
                    {"je" ,"PrecAmount"},
                    {"bz", "PrecMemo" }
                };
                // wayIndex is set only while the PrecMemo column is handled. After the loop it
                // holds the last row's AccountWay, and it stays 0 if the table has no PrecMemo
                // column.
                var wayIndex = 0;
                foreach (System.Data.DataRow row in preCosDetail.Rows)
                {
                    // IndexOf gives the zero-based position, so the first row's nodes end in 1.
                    var rowIndex = preCosDetail.Rows.IndexOf(row);
                    foreach (var col in dicCol.Keys)
                    {
                        var fieldName = dicCol[col];
                        NodeName = col + (rowIndex + 1).ToString();
                        var colValue = string.Empty;
                        if (preCosDetail.Columns.Contains(fieldName))
                        {
                            // ObjToStr turns the cell into text before the switch decides how that
                            // column's value is written.
                            var valueObj = AppGlobal.ObjToStr(row[fieldName]);
                            switch (fieldName)
                            {
                                case "RepCostNames":
                                    // An empty RepCostNames falls back to the fixed all-fees
                                    // label.
                                    colValue = !string.IsNullOrEmpty(valueObj) ? valueObj : "全部费用";
                                    break;
                                // The memo node gets the account-way label followed by the memo
                                // with tabs removed; an unknown way gives only the memo.
                                case "PrecMemo":
                                    wayIndex = AppGlobal.StrToInt(AppGlobal.ObjToStr(row["AccountWay"]));
                                    if (wayIndex == TypeRule.TWAccountWay.PreCosts)
                                    {
                                        colValue = "预交收款";
                                    }
                                    if (wayIndex == TypeRule.TWAccountWay.PreRefund)
                                    {
                                        colValue = "预交余额退款";
                                    }
                                    if (!string.IsNullOrEmpty(valueObj.Replace("\t", "")))
                                    {
                                        colValue += valueObj.Replace("\t", "");
                                    }
                                    break;
                                case "PrecAmount":
                                    amount = AppGlobal.StrToDec(valueObj);
                                    // Refunds are stored as negatives; as in CreReceiptPrePrintA,
                                    // the line shows them as positive and the total adds the
                                    // printed values.
                                    if (amount < 0)
                                    {
                                        amount = 0 - amount;
                                    }
                                    total += amount;
                                    // The amount is printed with two decimals, so 1200 becomes
                                    // "1200.00" and -35.5 becomes "35.50".
                                    colValue = amount.ToString("0.00");
                                    break;
                                default:
                                    colValue = valueObj;
                                    break;
                            }
                        }
                        // Every value, including the formatted amount and fallback labels, is
                        // escaped before it goes between tags.
                        sb_Rom.Append("<" + NodeName + ">" + System.Security.SecurityElement.Escape(colValue) + "</" + NodeName + ">");
                    }                    
                }
                //空行处理
                for (var i = preCosDetail.Rows.Count + 1; i <= 10; i++)
                {
                    foreach (var col in dicCol.Keys)
                    {
                        NodeName = col + i.ToString();
                        var colValue = string.Empty;
                        sb_Rom.Append("<" + NodeName + ">" + colValue + "</" + NodeName + ">");
                    }
                }
                // Four of the following total nodes carry the summed amount in decimal's default
                // format. The cx pair and the nodes from scyjye to bcjzye are fixed at 0.
                sb_Rom.AppendFormat("<dxys>{0}</dxys>", total);
                sb_Rom.AppendFormat("<xxys>{0}</xxys>", total);
                sb_Rom.Append("<dxcx>0</dxcx>");
                sb_Rom.Append("<xxcx>0</xxcx>");
                sb_Rom.AppendFormat("<dxss>{0}</dxss>", total);
                sb_Rom.AppendFormat("<xxss>{0}</xxss>", total);
                sb_Rom.Append("<scyjye>0</scyjye>");
                sb_Rom.Append("<bccd>0</bccd>");
                sb_Rom.Append("<bcyjye>0</bcyjye>");
                sb_Rom.Append("<scjzye>0</scjzye>");
                sb_Rom.Append("<bcjz>0</bcjz>");
                sb_Rom.Append("<bcjzye>0</bcjzye>");

                var chargeMode = AppGlobal.ObjToStr(preRow["ChargeMode"]);
                // LoadPrecChargeMode is called twice with the same arguments. A non-blank result
                // replaces the first row's ChargeMode, and a whitespace-only result counts as
                // empty here.
                if (!string.IsNullOrWhiteSpace(LoadPrecChargeMode(lngReceID, LoginSQLConnStr)))
                {
                    chargeMode = LoadPrecChargeMode(lngReceID, LoginSQLConnStr);
                }

                sb_Rom.AppendFormat("<skfs>{0}</skfs>", chargeMode);
                sb_Rom.AppendFormat("<fkyh>{0}</fkyh>", AppGlobal.ObjToStr(preRow["BankName"]));
                sb_Rom.AppendFormat("<zh>{0}</zh>", AppGlobal.ObjToStr(preRow["BankAccount"]));

                // The payment method and bank values appear in their own nodes and again combined
                // in bz.
                var commentStr = "付款方式：" + chargeMode + "；付款银行：" + preCosDetail.Rows[0]["BankName"].ToString() + "；帐号：" + preCosDetail.Rows[0]["BankAccount"].ToString();
                sb_Rom.Append("<bz>" + commentStr + "</bz>");
                sb_Rom.AppendFormat("<zbz>{0}</zbz>", System.Security.SecurityElement.Escape(AppGlobal.ObjToStr(preRow["ReceMemo"])));
                sb_Rom.AppendFormat("<skr>{0}</skr>", AppGlobal.ObjToStr(preRow["UserName"]));
                var remStr = string.Empty;
                // The label follows wayIndex, the last row's account way, while the time comes
                // from the first row; an unknown way leaves sksj empty.
                if (wayIndex == TypeRule.TWAccountWay.PreCosts)
                {
                    remStr = "收款时间:" + preCosDetail.Rows[0]["PrecDate"].ToString();
                }
                if (wayIndex == TypeRule.TWAccountWay.PreRefund)
                {
                    remStr = "退款时间:" + preCosDetail.Rows[0]["PrecDate"].ToString();
                }
                sb_Rom.AppendFormat("<sksj>{0}</sksj>", remStr);
                // jkr2 is always written empty.
                sb_Rom.Append("<jkr2></jkr2>");
                var printStr = "";
                // From the second print on, dycs gets a reprint warning with the count, the first
                // row's UserName and the current local time; otherwise it stays empty.
                if (PrintTimes > 1)
                {
                    printStr += " " + "第" + PrintTimes + "次打印，请避免重复做帐。补打人：" + preCosDetail.Rows[0]["UserName"] + "　" + System.DateTime.Now;
                }
                sb_Rom.AppendFormat("<dycs>{0}</dycs>", printStr);
                sb_Rom.Append("</ROW>");

                // Saved as in CreReceiptPrePrintA: one record with the current date and IsEmpty
                // -1. CommandData is empty because nothing is appended to sb_Cell.
                var preReceipt = new DBComTables.Charges.TbReportPreReceipt();
                preReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                preReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                preReceipt.UserCode = LoginUserCode;
                preReceipt.IsEmpty = -1;
                preReceipt.BillsSign = preCosDetail.Rows[0]["BillsSign"].ToString();
                preReceipt.Rowdata = sb_Rom.ToString();
                preReceipt.CommandData = sb_Cell.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref preReceipt);
            }

        }

        /// <summary>
        /// 预收款单据二：预收款收据
        /// </summary>
        /// <param name="LoginSQLConnStr">数据库链接状态</param>
        /// <param name="LoginCorpRegionCode">区域公司ID</param>
        /// <param name="LoginCommID">小区ID</param>
        /// <param name="LoginUserName">登录名</param>
        /// <param name="LoginUserCode">登录账户</param>
        public void CreReceiptPrePrintB(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID)
        {
            // Uses the same guard and filter as the other prepayment variants. This one pads
            // fields with full-width spaces and adds row-relative cell commands.
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }
            string WhereStr = "";
            string NodeName = "";
            int iLoginCommID = AppGlobal.StrToInt(LoginCommID);
            long lngReceID = AppGlobal.StrToLong(strReceID);

            WhereStr += " and CommID = " + iLoginCommID + " and ReceID = " + lngReceID + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            StringBuilder CSreateManggerRuleRow = new StringBuilder("");
            StringBuilder CSreateManggerRuleCell = new StringBuilder("");
            DBComTables.Charges.TbHSPRPreCostsDetail Rec00 = new DBComTables.Charges.TbHSPRPreCostsDetail();
            Rec00.SQLEx = WhereStr;
            DataTable Tab = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref Rec00);

            int Templatetype = 0;
            decimal PrecAmountTotal = 0;
            if (Tab.Rows.Count > 0)
            {
                int PrintTimes = AppGlobal.StrToInt(Tab.Rows[0]["PrintTimes"].ToString());
                string CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
                string CorpRegionCode = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);

                CSreateManggerRuleRow.Append("<ROW>");
                // The first row's PrecDate is parsed three times to get year, month and day, which
                // are joined with full-width spaces. The numbers are not zero-padded, so month 3
                // prints as 3.
                CSreateManggerRuleRow.Append("<nyr>" + "" + AppGlobal.StrToDate(Tab.Rows[0]["PrecDate"].ToString()).Year + "　　" + AppGlobal.StrToDate(Tab.Rows[0]["PrecDate"].ToString()).Month + "　　" + AppGlobal.StrToDate(Tab.Rows[0]["PrecDate"].ToString()).Day + "　　　　　　" + "</nyr>");
                // Fixed runs of full-width spaces surround the customer name and room sign inside
                // the yqr node.
                CSreateManggerRuleRow.Append("<yqr>" + "　　　　　　　　　　" + System.Security.SecurityElement.Escape(Tab.Rows[0]["CustName"].ToString()) + "　　　　　　　" + System.Security.SecurityElement.Escape(Tab.Rows[0]["RoomSign"].ToString()) + "　　　　" + "</yqr>");
               
                // Rows here produce fy, zy and je nodes numbered by position, matching the
                // five-slot padding below.
                for (int i = 0; i < Tab.Rows.Count; i++)
                {
                    Templatetype++;

                    NodeName = "fy" + Templatetype.ToString();
                    if (Tab.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        CSreateManggerRuleRow.Append("<" + NodeName + ">" + System.Security.SecurityElement.Escape(Tab.Rows[i]["RepCostNames"].ToString()) + "</" + NodeName + ">");
                    }
                    else
                    {
                        CSreateManggerRuleRow.Append("<" + NodeName + ">全部费用</" + NodeName + ">");
                    }

                    NodeName = "zy" + Templatetype.ToString();
                    string strZY = "";
                    // iAccountWay is local to each iteration. Unlike variant A, PrecMemo is
                    // appended without removing tab characters.
                    int iAccountWay = 0;
                    iAccountWay = AppGlobal.StrToInt(Tab.Rows[i]["AccountWay"].ToString());


                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        strZY += "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        strZY += "预交余额退款";
                    }

                    if (Tab.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        strZY += Tab.Rows[i]["PrecMemo"].ToString();
                    }
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + System.Security.SecurityElement.Escape(strZY) + "</" + NodeName + ">");

                    NodeName = "je" + Templatetype.ToString();
                    // As in the other variants, a negative amount is printed and summed as its
                    // absolute value.
                    decimal PrecAmount = AppGlobal.StrToDec(Tab.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;
                    }
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + PrecAmount + "</" + NodeName + ">");

                    PrecAmountTotal += PrecAmount;
                }

                // Fills fy, zy and je slots after the last row up to 5; with five or more rows the
                // loop does nothing.
                for (int j = Templatetype + 1; j <= 5; j++)
                {
                    NodeName = "fy" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                    NodeName = "zy" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                    NodeName = "je" + j.ToString();
                    CSreateManggerRuleRow.Append("<" + NodeName + ">" + "</" + NodeName + ">");
                }
                
                // Only the dxss and xxss pair is written, both holding the sum of absolute amounts
                // in decimal's default format.
                CSreateManggerRuleRow.Append("<dxss>" + PrecAmountTotal + "</dxss>");//大写金额
                CSreateManggerRuleRow.Append("<xxss>" + PrecAmountTotal + "</xxss>");//小写金额

                // The collector's name is pushed right by a fixed run of spaces.
                CSreateManggerRuleRow.Append("<skr>" + "　　 　　　　　　　　　　　　　　　　　　 　 " + Tab.Rows[0]["UserName"].ToString() + "</skr>");
                CSreateManggerRuleRow.Append("</ROW>");

                // Each command's row is an expression in $RowNum$ with a stride of 13. With
                // $RowNum$ as 0 the rows are 5, 11, 12 and 13; with 1 they become 18, 24, 25 and
                // 26.
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");

                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                CSreateManggerRuleCell.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");

                // One record is saved as in the other prepayment variants, but here CommandData
                // carries the seven commands.
                DBComTables.Charges.TbReportPreReceipt PreReceipt = new DBComTables.Charges.TbReportPreReceipt();
                PreReceipt.CommID = AppGlobal.StrToInt(LoginCommID);
                PreReceipt.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                PreReceipt.UserCode = LoginUserCode;
                PreReceipt.IsEmpty = -1;
                PreReceipt.BillsSign = Tab.Rows[0]["BillsSign"].ToString();
                PreReceipt.Rowdata = CSreateManggerRuleRow.ToString();
                PreReceipt.CommandData = CSreateManggerRuleCell.ToString();
                new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref PreReceipt);
            }
        }

    }
}
