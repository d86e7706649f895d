/*
 * Builds receipt print data for pre-deposit collections and refunds. Each public method loads the
 * detail rows of one receipt in the login community and takes the header fields from the first
 * row. It emits one numbered field group per row, sums the absolute amounts and closes an XML-like
 * <ROW> string. That string, plus any printer COMMAND text, is stored through
 * HSPR_Report_PreReceipt_Insert. The four methods differ in their row filter, the fields they
 * emit, the padding of field groups and the reprint handling. When the filter matches no rows,
 * nothing is written.
 */
using System;

using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Text;


using System.Security.Cryptography;
using BusinessRule;
using DBComTables.Charges;
using System.Net.Mail;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        /// <summary>
        /// 生成预交收据打印数据
        /// </summary>
        /// <param name="strReceID">
        /// 预交手工收据保存返回的收据ID
        /// </param>
        public void CreReceiptPrePrint_NpwySj(string LoginSQLConnStr,
                                           string LoginCorpRegionCode,
                                            string LoginCommID,string LoginUserName,
                                           string LoginUserCode,
                                           string strReceID
            )
        {
            // An empty or "0" receipt ID ends the call before any query or insert, so no print
            // record is created.
            if (strReceID == "" || strReceID == "0")
            { 
                return;
            }

            // FieldData gathers the field markup saved as Rowdata, and CommondDatad gathers
            // printer commands saved as CommandData; both start empty and only grow by appending.
            string FilString = "";
            string FieldRow = "";
            System.Text.StringBuilder FieldData = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommondDatad = new System.Text.StringBuilder("");

            // Both IDs go through numeric conversion and back to text, so the filter below carries
            // numeric literals rather than the raw argument strings.
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);

            // The filter keeps only rows of this receipt in this community that are not deleted;
            // isnull makes a NULL SourceType count as 0, so such rows are kept too.
            FilString = FilString + " and CommID = " + iCommID.ToString() + " and ReceID = " + iReceID.ToString()
                                  + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TbHSPRPreCostsDetail QueInfo = new TbHSPRPreCostsDetail();
            QueInfo.SQLEx = FilString;//设置过滤条件

            // The filter object is passed by ref with its SQLEx text set; the returned table holds
            // every matching detail row.
            DataTable QueData = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref QueInfo);
            int Number = 0;
            decimal decAmount = 0;
            // With zero rows the whole block is skipped and nothing is inserted.
            if (QueData.Rows.Count > 0)
            {
                // PrintTimes is read once from the first row and later decides between the reprint
                // note and the row-height command.
                int prinTimes = AppGlobal.StrToInt(QueData.Rows[0]["PrintTimes"].ToString());
                string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  //小区名称
                string coreName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //公司名称
                
                // Header fields (customer, date, bill number) all come from row 0, because the
                // rows share one receipt.
                FieldData.Append("<ROW>");
                //单位,小区名称
                FieldData.Append("<head>" + coreName + System.Security.SecurityElement.Escape(commName) + "项目专用收据</head>");
                //客户名称
                FieldData.Append("<yqr>客户名称:" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "</yqr>");                
                // PrecDate is parsed twice: once for the year-month-day text and once for the
                // short time, joined by two spaces.
                FieldData.Append("<skrq> " + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日")
                                + "  " + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToShortTimeString()   + "</skrq>");
                //票据号码
                FieldData.Append("<pjh>No." + QueData.Rows[0]["BillsSign"].ToString() + "</pjh>");

                int iAccountWay = 0;
                decimal dec2Amount = 0;
                decimal decAmount_All = 0;
                
                // Each row becomes one numbered group dybhN, fymcN, fybzN, fyqjN and jeN, with N
                // starting at 1.
                for (int i = 0; i < QueData.Rows.Count; i++)
                {                 
                    Number++;
                    FieldRow = "dybh" + Number.ToString();
                    // RoomSign is read from row 0 for every group, so all groups print the same
                    // room.
                    FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[0]["RoomSign"].ToString()) + "</" + FieldRow + ">");
                    FieldRow = "fymc" + Number.ToString();
                    // An empty RepCostNames prints the fixed text for all charges instead of
                    // leaving the slot blank.
                    if(QueData.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[i]["RepCostNames"].ToString()) + "</" + FieldRow + ">");
                    }
                    else
                    {
                        FieldData.Append("<" + FieldRow + ">全部费用</" + FieldRow + ">");
                    }

                    FieldRow = "fybz" + Number.ToString();
                    string szFybz = "";
                    iAccountWay = AppGlobal.StrToInt(QueData.Rows[i]["AccountWay"].ToString());
                    // AccountWay is compared with the two TypeRule constants; a value that matches
                    // neither writes an empty fybzN tag.
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        szFybz = "预交收款";
                    }
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        szFybz = "预交余额退款";
                    }
                    FieldData.Append("<" + FieldRow + ">" + szFybz + "</" + FieldRow + ">");

                    FieldRow = "fyqj" + Number.ToString();
                    // The memo label is rewritten as label plus colon before GetStanMemoValue
                    // looks that label up. When the lookup is empty, no fyqjN tag at all is
                    // written for this group, unlike the empty padding tags further down.
                    string stateDate = QueData.Rows[i]["PrecMemo"].ToString().Replace("预交期间", "预交期间:");
                    stateDate = AppGlobal.GetStanMemoValue(stateDate, "预交期间");
                    if(stateDate != "")
                    {
                        FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(stateDate) + "</" + FieldRow + ">");
                    }

                    // OldPrecAmount is summed with its sign kept; this sum is printed as scyjye
                    // and feeds bcyjye.
                    dec2Amount = dec2Amount + AppGlobal.StrToDec(QueData.Rows[i]["OldPrecAmount"].ToString());
                    
                    
                    FieldRow = "je" + Number.ToString();
                    // Negative amounts are printed and summed as their absolute value. For
                    // example, rows of -30 and 50 give je1 = 30, je2 = 50 and a running total of
                    // 80.
                    decimal PrecAmount = AppGlobal.StrToDec(QueData.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;  //为负数转化为正数
                    }
                    FieldData.Append("<" + FieldRow + ">" + PrecAmount + "</" + FieldRow + ">");
                    decAmount = decAmount + PrecAmount;
                }
                // Pads the layout to five groups. With 2 rows, groups 3 to 5 get empty tags. With
                // 5 or more rows the loop does not run, and groups above five are still emitted.
                for (int k = Number + 1; k <= 5; k++)
                {
                    FieldRow = "dybh" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "fymc" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "fybz" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "fyqj" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "je" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                }

                // The new balance is the signed old balance plus the absolute amounts. For
                // example, OldPrecAmount 100 with a refund row of -30 gives 100 + 30 = 130.
                decAmount_All = dec2Amount + decAmount;
                //大写应收,小写应收,大写实收,小写实收
                FieldData.Append("<dxys>" + decAmount + "</"+"dxys>");
                // All four total fields receive the same plain decimal text; no conversion to
                // words happens in this method.
                FieldData.Append("<xxys>" + decAmount + "</" + "xxys>");
                FieldData.Append("<dxss>" + decAmount + "</" + "dxss>");
                FieldData.Append("<xxss>" + decAmount + "</" + "xxss>");
                // The four settlement balance fields are always written as 0 here.
                FieldData.Append("<bccd>0</bccd>");
                FieldData.Append("<bcjz>0</bcjz>");
                FieldData.Append("<scjzye>0</scjzye>");
                FieldData.Append("<bcjzye>0</bcjzye>");
                // scyjye carries the summed old balance and bcyjye the computed new balance.
                FieldData.Append("<scyjye>" + dec2Amount + "</scyjye>");
                FieldData.Append("<bcyjye>" + decAmount_All + "</bcyjye>");
                string szChargeMode = QueData.Rows[0]["ChargeMode"].ToString();
                // A non-empty result from LoadPrecChargeMode replaces the first row's ChargeMode.
                // The else branch reassigns the value already set.
                string strChargeMode = LoadPrecChargeMode(iReceID, LoginSQLConnStr);
                if(strChargeMode != "")
                {
                    szChargeMode = strChargeMode;
                }
                else
                {
                    szChargeMode = QueData.Rows[0]["ChargeMode"].ToString();
                }
                FieldData.Append("<skfs>" + szChargeMode + "</skfs>");
                string szCashier = QueData.Rows[0]["UserName"].ToString();
                FieldData.Append("<skr>" + szCashier + "</skr>");

                // The skr tag was appended before this point, so it keeps the plain user name. On
                // a reprint (PrintTimes > 1), only dycs gets the note with the print count, the
                // current login user and the current time. On a first print (0 or 1), no note is
                // added, but a SetRowHeight 18 command is added.
                if (prinTimes > 1)
                {
                    szCashier = szCashier + " 第" + prinTimes + "次打印，请避免重复做帐。补打人：" + LoginUserName + "　" + DateTime.Now.ToString();
                }
                else
                {
                    int iLinerows = 18; //设置打印高度
                    CommondDatad.Append("<COMMAND> SetRowHeight " + iLinerows + ",0</COMMAND>");
                }
                FieldData.Append("<dycs>" + szCashier + "</dycs>");
                FieldData.Append("</ROW>");
                // The saved record carries today's date as yyyy-MM-dd, IsEmpty -1, the first row's
                // BillsSign and both accumulated strings.
                TbReportPreReceipt UpdInfo = new TbReportPreReceipt();
                UpdInfo.CommID = AppGlobal.StrToInt(LoginCommID);
                UpdInfo.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                UpdInfo.UserCode = LoginUserCode;
                UpdInfo.IsEmpty = -1;
                UpdInfo.BillsSign = QueData.Rows[0]["BillsSign"].ToString();
                UpdInfo.Rowdata = FieldData.ToString();
                UpdInfo.CommandData = CommondDatad.ToString();
                // The insert runs once per call, so calling again for the same receipt stores
                // another record.
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref UpdInfo);
            }
        }

        /// <summary>
        /// Uses the same guard, filter and save steps as CreReceiptPrePrint_NpwySj, but emits a
        /// different field set. It has no fybz, period or balance fields, and it pads groups of
        /// fymc, fy, zy and je to five.
        /// </summary>
        public void CreReceiptPrePrint_NpwySj2(string LoginSQLConnStr,
                                           string LoginCorpRegionCode,
                                            string LoginCommID, string LoginUserName,
                                           string LoginUserCode,
                                           string strReceID
            )
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string FilString = "";
            string FieldRow = "";
            System.Text.StringBuilder FieldData = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommondDatad = new System.Text.StringBuilder("");

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);

            FilString = FilString + " and CommID = " + iCommID.ToString() + " and ReceID = " + iReceID.ToString()
                                  + " and IsDelete = 0 and isnull(SourceType,0) = 0 ";
            TbHSPRPreCostsDetail QueInfo = new TbHSPRPreCostsDetail();
            QueInfo.SQLEx = FilString;//设置过滤条件

            DataTable QueData = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref QueInfo);
            int Number = 0;
            decimal decAmount = 0;
            if (QueData.Rows.Count > 0)
            {
                int prinTimes = AppGlobal.StrToInt(QueData.Rows[0]["PrintTimes"].ToString());
                string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  //小区名称
                string coreName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //公司名称

                FieldData.Append("<ROW>");                
                FieldData.Append("<head>" + coreName + System.Security.SecurityElement.Escape(commName) + "项目专用收据</head>");
                // yqr shows the customer with the row-0 room in parentheses. The same values are
                // also written as separate CustName and RoomSign tags.
                FieldData.Append("<yqr>客户名称:" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(QueData.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                FieldData.Append("<skrq> " + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日") + "  "
                    + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToShortTimeString()   + "</skrq>");
                // skrq1 and nyr repeat the receipt date without the time.
                FieldData.Append("<skrq1> " + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日") + "</skrq1>");
                FieldData.Append("<pjh>No." + QueData.Rows[0]["BillsSign"].ToString() + "</pjh>");
                FieldData.Append("<nyr> " + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToString("yyyy年MM月dd日") + "</nyr>");
                FieldData.Append("<CommName>" + System.Security.SecurityElement.Escape(commName) + "</CommName>");
                FieldData.Append("<CustName>" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "</CustName>");
                FieldData.Append("<RoomSign>" + System.Security.SecurityElement.Escape(QueData.Rows[0]["RoomSign"].ToString()) + "</RoomSign>");
                // This ChargeMode tag always shows the first row's stored value. The skfs tag
                // below may instead show the value from LoadPrecChargeMode.
                FieldData.Append("<ChargeMode>" + QueData.Rows[0]["ChargeMode"].ToString() + "</ChargeMode>");

                for (int i = 0; i < QueData.Rows.Count; i++)
                {
                    Number++;
                    // fymcN is fixed text for every group, while fyN appends a fixed suffix to
                    // that row's CostNames.
                    FieldRow = "fymc" + Number.ToString();                    
                    FieldData.Append("<" + FieldRow + ">预存款</" + FieldRow + ">");

                    
                    FieldRow = "fy" + Number.ToString();
                    FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[i]["CostNames"].ToString()) + "预收款</" + FieldRow + ">");

                    FieldRow = "zy" + Number.ToString();
                    // Contains matches the digits anywhere in the login community ID, so an ID
                    // such as 121430 also takes the else branch. That branch prints PrecAmount as
                    // raw text with its sign, unlike jeN.
                    if (!LoginCommID.Contains("2143"))
                    {
                        FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[i]["PrecMemo"].ToString()) + "</" + FieldRow + ">");
                    }
                    else
                    {
                        FieldData.Append("<" + FieldRow + ">预付费用预付款余额：" + QueData.Rows[i]["PrecAmount"].ToString() + "</" + FieldRow + ">");
                    }

                    //预存款额
                    FieldRow = "je" + Number.ToString();
                    // The absolute value is used here, as in the other methods. For example, -45
                    // prints as 45 and adds 45 to the total.
                    decimal PrecAmount = AppGlobal.StrToDec(QueData.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;  //为负数转化为正数
                    }
                    FieldData.Append("<" + FieldRow + ">" + PrecAmount + "</" + FieldRow + ">");
                    decAmount = decAmount + PrecAmount;

                }
                // Pads four fields per missing group up to five. With five or more rows, nothing
                // is padded.
                for (int k = Number + 1; k <= 5; k++)
                {
                    FieldRow = "fymc" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "fy" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "zy" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");                    
                    FieldRow = "je" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                }

                //大写金额,小写金额,大写实收,小写实收
                FieldData.Append("<dxje>" + decAmount + "</" + "dxje>");
                FieldData.Append("<xxje>" + decAmount + "</" + "xxje>");
                FieldData.Append("<dxss>" + decAmount + "</" + "dxss>");
                FieldData.Append("<xxss>" + decAmount + "</" + "xxss>");

                string szChargeMode = QueData.Rows[0]["ChargeMode"].ToString();
                string strChargeMode = LoadPrecChargeMode(iReceID, LoginSQLConnStr);
                if (strChargeMode != "")
                {
                    szChargeMode = strChargeMode;
                }
                else
                {
                    szChargeMode = QueData.Rows[0]["ChargeMode"].ToString();
                }
                FieldData.Append("<skfs>" + szChargeMode + "</skfs>");
                // DataTable column lookup ignores case, so "chargemode" reads the same column as
                // ChargeMode. bz therefore uses the stored mode, not the LoadPrecChargeMode
                // result, followed by the receipt memo.
                FieldData.Append("<bz>" + QueData.Rows[0]["chargemode"].ToString() + "，" + System.Security.SecurityElement.Escape(QueData.Rows[0]["ReceMemo"].ToString()) + "</bz>");
                string szCashier = QueData.Rows[0]["UserName"].ToString();
                FieldData.Append("<skr>" + szCashier + "</skr>");
                // The payer field repeats the customer name from row 0.
                FieldData.Append("<jkr>" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "</jkr>");
                // Reprint handling is the same as in the first method: a note in dycs on
                // PrintTimes > 1, otherwise the SetRowHeight 18 command.
                if (prinTimes > 1)
                {
                    szCashier = szCashier + " 第" + prinTimes + "次打印，请避免重复做帐。补打人：" + LoginUserName + "　" + DateTime.Now.ToString();
                }
                else
                {
                    int iLinerows = 18; //设置打印高度
                    CommondDatad.Append("<COMMAND> SetRowHeight " + iLinerows + ",0</COMMAND>");
                }
                FieldData.Append("<dycs>" + szCashier + "</dycs>");
                FieldData.Append("</ROW>");
                TbReportPreReceipt UpdInfo = new TbReportPreReceipt();
                UpdInfo.CommID = AppGlobal.StrToInt(LoginCommID);
                UpdInfo.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                UpdInfo.UserCode = LoginUserCode;
                UpdInfo.IsEmpty = -1;
                UpdInfo.BillsSign = QueData.Rows[0]["BillsSign"].ToString();
                UpdInfo.Rowdata = FieldData.ToString();
                UpdInfo.CommandData = CommondDatad.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref UpdInfo);
            }
        }

        /// <summary>
        /// 生成预交退款收据打印数据（第一版）
        /// </summary>
        /// <param name="strReceID">
        /// 预交手工收据保存返回的收据ID
        /// </param>
        public void CreReceiptRefundPrePrintA(string LoginSQLConnStr,
                                           string LoginCorpRegionCode,
                                            string LoginCommID, string LoginUserName,
                                           string LoginUserCode,
                                           string strReceID
            )
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string FilString = "";
            string FieldRow = "";
            System.Text.StringBuilder FieldData = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommondDatad = new System.Text.StringBuilder("");

            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);

            // Only rows with AccountWay 8 are kept. SourceType is not filtered here, unlike the
            // collection receipts.
            FilString = FilString + " and CommID = " + iCommID.ToString() + " and ReceID = " + iReceID.ToString()
                                  + " and IsDelete = 0 and AccountWay = 8 ";
            TbHSPRPreCostsDetail QueInfo = new TbHSPRPreCostsDetail();
            QueInfo.SQLEx = FilString;//设置过滤条件

            DataTable QueData = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref QueInfo);
            if (QueData.Rows.Count > 0)
            {
                int Number = 0;
                int prinTimes = AppGlobal.StrToInt(QueData.Rows[0]["PrintTimes"].ToString());
                string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  //小区名称
                string coreName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //公司名称

                string szSubMemo = "";
                string szSubUserName = "";

                // Looks up a refund audit record that belongs to the first row's PrecID, is
                // audited and not deleted, and has a SubAmount equal to that row's
                // RefundPrecAmount. Both values are inserted as their text form from the table.
                string FilString2 = " and PrecID = " + QueData.Rows[0]["PrecID"].ToString() 
                                  +" and IsAudit = 1 and IsDelete = 0 and SubAmount = " + QueData.Rows[0]["RefundPrecAmount"].ToString() +" ";
                TbHSPRPrecRefundAudit QueInfo2 = new TbHSPRPrecRefundAudit();
                QueInfo2.SQLEx = FilString2;//设置过滤条件
                
                DataTable QueData2 = new TWBusinRule(LoginSQLConnStr).HSPR_PrecRefundAudit_Filter(ref QueInfo2);

                // With no matching audit record, the memo and auditor name stay empty and the
                // print still goes ahead.
                if (QueData2.Rows.Count > 0)
                {
                    // Only the first matching audit row is used, even if several match.
                    DataRow dr2 = QueData2.Rows[0];

                    szSubMemo = dr2["SubMemo"].ToString();
                    szSubUserName = dr2["AuditUserName"].ToString();
                }

                FieldData.Append("<ROW>");
                //单位,小区名称
                if (LoginCommID == "128602")
                {
                    FieldData.Append("<gsmc>样例甲服务公司</gsmc>");
                }
                else if (LoginCommID == "124105" || LoginCommID == "124106" || LoginCommID == "124107")
                {
                    FieldData.Append("<gsmc>样例乙服务公司</gsmc>");
                }
                else
                {
                    FieldData.Append("<gsmc>" + coreName + "</gsmc>");
                }
                // xqmc is written here and may be written again below with a label, so the same
                // tag can appear twice.
                FieldData.Append("<xqmc>" + System.Security.SecurityElement.Escape(commName) + "</xqmc>");

                //客户名称
                if (LoginCommID == "130602")
                {
                    // For this one community ID, the community name is prefixed to the customer,
                    // and the bill number is left empty further down.
                    FieldData.Append("<yqr>(" + System.Security.SecurityElement.Escape(commName) + ")" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "</yqr>");
                }
                else
                {
                    FieldData.Append("<yqr>" + System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString()) + "</yqr>");
                }

                // Checks the first four characters of the login community ID; Substring requires
                // the ID to have at least four characters. A match adds a dw heading and a second,
                // labeled xqmc.
                if (LoginCommID.Substring(0,4) == "1329")
                {
                    FieldData.Append("<dw>" + coreName + "专用票据</dw>");
                    FieldData.Append("<xqmc>小区名称:" + System.Security.SecurityElement.Escape(commName) + "</xqmc>");
                }
                // The refund date uses the yyyy-MM-dd format here, not the Chinese date text of
                // the collection receipts.
                FieldData.Append("<nyr>" + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).ToString("yyyy-MM-dd") + "</nyr>");

                //票据号码
                if (LoginCommID == "130602")
                {
                    // An empty fph tag is still emitted, so the field exists but prints blank.
                    FieldData.Append("<fph></fph>");
                }
                else
                {
                    FieldData.Append("<fph>" + QueData.Rows[0]["BillsSign"].ToString() + "</fph>");
                }
                
                decimal decAmount = 0;
                // Each row yields dybh, fymc, fyqj, sksj, skje, skph, tkje and tkbz groups. There
                // is no padding loop in this method, so exactly one group is written per row.
                for (int i = 0; i < QueData.Rows.Count; i++)
                {
                    Number++;
                    string szStateDate = "";
                    string szEndDate = "";

                    FieldRow = "dybh" + Number.ToString();
                    FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[0]["RoomSign"].ToString()) + "</" + FieldRow + ">");
                    FieldRow = "fymc" + Number.ToString();
                    if (QueData.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[i]["RepCostNames"].ToString()) + "</" + FieldRow + ">");
                    }
                    else
                    {
                        FieldData.Append("<" + FieldRow + ">全部费用</" + FieldRow + ">");
                    }

                    // Empty fee dates leave their part blank. fyqj joins the start and end dates
                    // with a newline, so two empty dates print just the newline.
                    if(QueData.Rows[i]["FeesStateDate"].ToString() != "")
                    {
                        szStateDate = AppGlobal.StrToDate(QueData.Rows[i]["FeesStateDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (QueData.Rows[i]["FeesEndDate"].ToString() != "")
                    {
                        szEndDate = AppGlobal.StrToDate(QueData.Rows[i]["FeesEndDate"].ToString()).ToString("yyyy-MM-dd");
                    }
                    FieldRow = "fyqj" + Number.ToString();
                    FieldData.Append("<" + FieldRow + ">" + szStateDate + "\n" + szEndDate + "</" + FieldRow + ">");

                    FieldRow = "sksj" + Number.ToString();
                    FieldData.Append("<" + FieldRow + ">" + AppGlobal.StrToDate(QueData.Rows[i]["PrecDate"].ToString()).ToString("yyyy-MM-dd") + "</" + FieldRow + ">");

                    FieldRow = "skje" + Number.ToString();
                    // skje prints RefundPrecAmount as raw text, while tkje below prints the
                    // absolute PrecAmount.
                    FieldData.Append("<" + FieldRow + ">" + QueData.Rows[i]["RefundPrecAmount"].ToString() + "</" + FieldRow + ">");

                    FieldRow = "skph" + Number.ToString();
                    // skph is always written empty.
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "tkje" + Number.ToString();
                    // For example, PrecAmount -200 prints as tkje 200 and adds 200 to the refund
                    // total.
                    decimal PrecAmount = AppGlobal.StrToDec(QueData.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;  //为负数转化为正数
                    }
                    FieldData.Append("<" + FieldRow + ">" + PrecAmount + "</" + FieldRow + ">");
                    decAmount = decAmount + PrecAmount;
                    
                    FieldRow = "tkbz" + Number.ToString();
                    // Every group repeats the same audit memo, because it was read once before the
                    // loop.
                    FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(szSubMemo) + "</" + FieldRow + ">");
                }
                //大写应退,小写应退,大写实退,小写实退
                FieldData.Append("<ytdx>" + decAmount.ToString() + "</" + "ytdx>");
                // All four refund total fields carry the same plain decimal sum.
                FieldData.Append("<ytxx>" + decAmount.ToString() + "</" + "ytxx>");
                FieldData.Append("<stdx>" + decAmount.ToString() + "</" + "stdx>");
                FieldData.Append("<stxx>" + decAmount.ToString() + "</" + "stxx>");

                // The ID type label is fixed text; the number comes unescaped from the first row's
                // DrawIdentityCard.
                FieldData.Append("<zjmc>身份证</zjmc>");
                FieldData.Append("<zjhm>" + QueData.Rows[0]["DrawIdentityCard"].ToString() + "</zjhm>");
                //备注
                FieldData.Append("<bz>" + System.Security.SecurityElement.Escape(QueData.Rows[0]["PrecMemo"].ToString().Trim().Replace("&nbsp;","")) + "</bz>");
                FieldData.Append("<jbr>" + QueData.Rows[0]["UserName"].ToString()  + "</jbr>");
                // shr is the auditor name from the audit lookup, or empty when none matched.
                FieldData.Append("<shr>" + szSubUserName + "</shr>");

                // cs starts empty, so it stays blank when neither of the conditions below holds.
                string szCashier = "";

                FieldData.Append("<skr>" + QueData.Rows[0]["UserName"].ToString() + "</skr>");
                // Unlike the collection receipts, this method never adds a SetRowHeight command,
                // so CommandData is saved empty.
                if (prinTimes > 1)
                {
                    szCashier = szCashier + " 第" + prinTimes + "次打印，请避免重复做帐。补打人：" + LoginUserName + "　" + DateTime.Now.ToString();
                }
                // PrintTimes is compared as text here, so only the exact string "1" replaces cs
                // with the refund time. A PrintTimes of 0 leaves cs empty, and values above 1 keep
                // the reprint note.
                if(QueData.Rows[0]["PrintTimes"].ToString() == "1")
                {
                    szCashier = "退款时间:"+ QueData.Rows[0]["PrecDate"].ToString();
                }
                FieldData.Append("<cs>" + szCashier + "</cs>");
                FieldData.Append("</ROW>");
                TbReportPreReceipt UpdInfo = new TbReportPreReceipt();
                UpdInfo.CommID = AppGlobal.StrToInt(LoginCommID);
                UpdInfo.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                UpdInfo.UserCode = LoginUserCode;
                UpdInfo.IsEmpty = -1;
                // CommondDatad was never appended to in this method, so this is an empty string.
                UpdInfo.CommandData = CommondDatad.ToString();
                UpdInfo.BillsSign = QueData.Rows[0]["BillsSign"].ToString();
                UpdInfo.Rowdata = FieldData.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref UpdInfo);
            }
        }        

        /// <summary>
        /// 生成预交退款收据打印数据（第二版）
        /// </summary>
        /// <param name="strReceID">
        /// 预交手工收据保存返回的收据ID
        /// </param>
        public void CreReceiptRefundPrePrintB(string LoginSQLConnStr,
                                            string LoginCorpRegionCode,
                                             string LoginCommID, string LoginUserName,
                                            string LoginUserCode,
                                            string strReceID
             )
        {
            if (strReceID == "" || strReceID == "0")
            {
                return;
            }

            string FilString = "";
            string FieldRow = "";
            int iCommID = AppGlobal.StrToInt(LoginCommID);
            Int64 iReceID = AppGlobal.StrToLong(strReceID);

            // Same refund filter as CreReceiptRefundPrePrintA: rows of this receipt and community
            // with AccountWay 8 that are not deleted.
            FilString = FilString + " and CommID = " + iCommID.ToString() + " and ReceID = " + iReceID.ToString()
                + " and IsDelete = 0 and AccountWay = 8 ";

            System.Text.StringBuilder FieldData = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommondDatad = new System.Text.StringBuilder("");

            TbHSPRPreCostsDetail QueInfo = new TbHSPRPreCostsDetail();
            QueInfo.SQLEx = FilString;//设置过滤条件

            DataTable QueData = new TWBusinRule(LoginSQLConnStr).HSPR_PreCostsDetail_Base_Filter(ref QueInfo);
            if (QueData.Rows.Count > 0)
            {
                int Number = 0;
                decimal Amountdec = 0;

                int prinTimes = AppGlobal.StrToInt(QueData.Rows[0]["PrintTimes"].ToString());
                string commName = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);  //小区名称
                string coreName = AppGlobal.GetCorpRegionCode(LoginCorpRegionCode, LoginSQLConnStr);   //公司名称
            
                FieldData.Append("<ROW>");
                // Year, month and day are written as plain numbers without zero padding, each
                // followed by full-width spaces; the count of those spaces sets where each value
                // lands in the printed text.
                FieldData.Append("<nyr>"+AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).Year+"\u3000\u3000"
                    + AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).Month +"\u3000\u3000"
                    +AppGlobal.StrToDate(QueData.Rows[0]["PrecDate"].ToString()).Day 
                    +"\u3000\u3000\u3000\u3000\u3000\u3000</nyr>");
                // Customer and room from row 0 are surrounded by fixed runs of full-width spaces;
                // changing those counts shifts the printed position.
                FieldData.Append("<yqr>\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000"+System.Security.SecurityElement.Escape(QueData.Rows[0]["CustName"].ToString())
                    + "\u3000\u3000\u3000\u3000\u3000\u3000\u3000" + System.Security.SecurityElement.Escape(QueData.Rows[0]["RoomSign"].ToString()) + "\u3000\u3000\u3000\u3000</yqr>");

                // Each row becomes fy, zy and je groups. A blank RepCostNames prints the fixed
                // text for all charges.
                for (int i = 0; i < QueData.Rows.Count; i++)
                {
                    Number++;
                    string szPrecMemo = "";


                    FieldRow = "fy" + Number.ToString();
                    if (QueData.Rows[i]["RepCostNames"].ToString() != "")
                    {
                        FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(QueData.Rows[i]["RepCostNames"].ToString()) + "</" + FieldRow + ">");
                    }
                    else
                    {
                        FieldData.Append("<" + FieldRow + ">全部费用</" + FieldRow + ">");
                    }

                    FieldRow = "zy" + Number.ToString();

                    // An empty memo leaves the zy tag empty but still writes it.
                    if (QueData.Rows[i]["PrecMemo"].ToString() != "")
                    {
                        szPrecMemo = QueData.Rows[i]["PrecMemo"].ToString();
                    }
                    FieldData.Append("<" + FieldRow + ">" + System.Security.SecurityElement.Escape(szPrecMemo) + "</" + FieldRow + ">");

                    FieldRow = "je" + Number.ToString();
                    // For example, rows of -20 and -15 print je1 = 20 and je2 = 15 and total 35.
                    decimal PrecAmount = AppGlobal.StrToDec(QueData.Rows[i]["PrecAmount"].ToString());
                    if (PrecAmount < 0)
                    {
                        PrecAmount = 0 - PrecAmount;  //为负数转化为正数
                    }
                    FieldData.Append("<" + FieldRow + ">" + PrecAmount + "</" + FieldRow + ">");
                    Amountdec = Amountdec + PrecAmount;
                }
                // Pads three fields per missing group up to five. With five or more rows, nothing
                // is padded.
                for (int k = Number + 1; k <= 5; k++)
                {
                    FieldRow = "fy" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "zy" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                    FieldRow = "je" + k.ToString();
                    FieldData.Append("<" + FieldRow + "></" + FieldRow + ">");
                }

                //大写实退,小写实退
                FieldData.Append("<dxss>" + Amountdec + "</" + "dxss>");
                // Both total fields receive the same sum. This layout has no reprint note and no
                // dycs or cs field.
                FieldData.Append("<xxss>" + Amountdec + "</" + "xxss>");
                // The cashier name is pushed right by a fixed run of full-width and ordinary
                // spaces.
                FieldData.Append("<skr>\u3000\u3000 \u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000 \u3000 " 
                    + QueData.Rows[0]["UserName"].ToString() + "</skr>");
                FieldData.Append("</ROW>");

                //打印限制
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),2</COMMAND>");                
                // Seven AddNotPrintCell commands are stored, each with an offset of 5, 11, 12 or
                // 13 plus 13 times $RowNum$, and a column number. The $RowNum$ token and the
                // arithmetic are written as literal text, not evaluated here.
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),3</COMMAND>");
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 5+(13* $RowNum$)),5</COMMAND>");                
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),2</COMMAND>");
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 11+(13* $RowNum$ )),3</COMMAND>");
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 12+(13* $RowNum$ )),2</COMMAND>");
                CommondDatad.Append("<COMMAND>AddNotPrintCell ( 13+(13* $RowNum$ )),5</COMMAND>");                


                // The save step matches the other methods, except that PrintTimes has no effect on
                // this output.
                TbReportPreReceipt UpdInfo = new TbReportPreReceipt();
                UpdInfo.CommID = AppGlobal.StrToInt(LoginCommID);
                UpdInfo.PrintDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                UpdInfo.UserCode = LoginUserCode;
                UpdInfo.IsEmpty = -1;
                UpdInfo.BillsSign = QueData.Rows[0]["BillsSign"].ToString();
                UpdInfo.Rowdata = FieldData.ToString();
                UpdInfo.CommandData = CommondDatad.ToString();
                new TWBusinRule(LoginSQLConnStr).HSPR_Report_PreReceipt_Insert(ref UpdInfo);
            }
        }
    }
}
