/*
 * Turns fee records into rows for a printable receipt table and loads related receipt and refund
 * details. AddNewRow reads named fields out of a fee's standard memo through
 * AppGlobal.GetStanMemoValue and chooses which begin and end values, quantity and unit price to
 * show for each kind of fee. It then formats a billing period, fills the $...$ placeholders in a
 * summary template, splits the total into one digit per column and appends the row to a
 * string-only table that CreDataTableTemp or CreDataTableZCTemp created. The loader methods each
 * build a TWBusinRule from the connection string they are given, filter one table, and either sum
 * amounts or join text. CheckLoginSQLConnStr matches that connection string against web.config,
 * and Post sends a form-encoded HTTP POST, replacing the process-wide certificate callback for
 * https URLs.
 */
using BusinessRule;
using DBComTables.Charges;
using DBComTables.HSPR;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;

namespace ReportWebService
{
    /// <summary>
    /// RepRecInterFaceMethod 的摘要说明
    /// </summary>
    public partial class RepRecInterFaceMethod : RepRecInterFace
    {
        public RepRecInterFaceMethod()
        {
        }

        /// <summary>
        /// Reads one appSettings entry from web.config by key and returns it as a string.
        /// </summary>
        private string GetWebSettings(String Key)
        {
            AppSettingsReader MyReader = new AppSettingsReader();
            // AppSettingsReader.GetValue throws if the key is missing from appSettings.
            return Convert.ToString(MyReader.GetValue(Key, typeof(string)));
        }

        /// <summary>
        /// The service connects only to the databases that web.config's connectionStrings list: a WebMethod
        /// refuses a caller's login connection string that is not one of them.
        /// </summary>
        public void CheckLoginSQLConnStr(string LoginSQLConnStr)
        {
            // Compares whole strings with exact, case-sensitive equality, so a connection string
            // that differs only in spacing or key order does not match.
            foreach (ConnectionStringSettings pConnStr in ConfigurationManager.ConnectionStrings)
            {
                if (pConnStr.ConnectionString == LoginSQLConnStr)
                {
                    // The first matching entry ends the check with no error.
                    return;
                }
            }
            // Reached when no configured entry matched, including when web.config lists no
            // connection strings.
            throw new ArgumentException("LoginSQLConnStr is not a database this service serves.");
        }

        /// <summary>
        /// HTTP POST请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Post(string url, string paramData)
        {
            // Looks for "https" anywhere in the lowercased URL, not only at the scheme.
            if (url.ToLower().IndexOf("https", StringComparison.Ordinal) > -1)
            {
                // The callback is static on ServicePointManager, so it stays in force for later
                // requests in the same process; certificates are accepted only when validation
                // reported no policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
            }
            string str;
            try
            {
                WebClient webClient;
                webClient = new WebClient();
                // A fresh WebClient starts with no headers, so this branch always adds the form
                // content type.
                if (string.IsNullOrEmpty(webClient.Headers["Content-Type"]))
                    webClient.Headers.Add("Content-Type", @"application/x-www-form-urlencoded");
                // UTF-8 is used both to encode paramData and to decode the response body.
                webClient.Encoding = Encoding.UTF8;
                // Blocks until the whole response is read and returns the body as text.
                str = webClient.UploadString(url, "POST", paramData);
            }
            catch (Exception ex)
            {
                // On any exception, callers receive the message, URL and data joined by '>' in
                // place of a body, so the return type alone does not separate a failure from a
                // reply.
                str = ex.Message + ">" + url + ">" + paramData;
            }
            return str;
        }
        //加载预收费用
        private decimal LoadPreAmount(int CommID, long iReceID, string LoginSQLConnStr)
        {
            // The result is the sum of two queries, OffsetAmount from the offset details plus
            // PrecAmount from the matching prepaid details; with no rows in either it stays 0.
            decimal rPreAmount = 0;
            //HSPR_OffsetPreDetail
            string ssql = " AND CommID=" + CommID + @" and ReceID = " + iReceID + @" ";
            // The filter text begins with AND, so it works as extra conditions on CommID and
            // ReceID.
            TbHSPROffsetPreDetail jPrecObject = new TbHSPROffsetPreDetail() { SQLEx = ssql };
            // This single business-rule object serves both queries below.
            TWBusinRule pBusinRule = new TWBusinRule(LoginSQLConnStr);
            DataTable jPrecTable = pBusinRule.HSPR_OffsetPreDetail_Base_Filter(ref jPrecObject);
            foreach (DataRow jPrecRow in jPrecTable.Rows)
            {
                // Each field is converted with StrToDec before it is added; rows of 100.00 and
                // 50.5 give 150.50.
                rPreAmount = rPreAmount + AppGlobal.StrToDec(jPrecRow["OffsetAmount"].ToString());
            }
            jPrecTable.Dispose();

            // The second query adds only prepaid detail rows that are not deleted and that carry
            // the fixed PrecMemo, SourceType and AccountWay values.
            string ssql2 = " AND CommID=" + CommID + @" and ReceID = " + iReceID + @" and IsDelete = 0 and PrecMemo = '自动转移' and SourceType = 1 and AccountWay = 3 ";
            TbHSPRPreCostsDetail jPrecObject2 = new TbHSPRPreCostsDetail() { SQLEx = ssql2 };
            DataTable jPrecTable2 = pBusinRule.HSPR_PreCostsDetail_Base_Filter(ref jPrecObject2); //预收费用明细
            foreach (DataRow jPrecRow in jPrecTable2.Rows)
            {
                rPreAmount = rPreAmount + AppGlobal.StrToDec(jPrecRow["PrecAmount"].ToString());
            }
            jPrecTable2.Dispose();

            return rPreAmount;
        }

        //加载抵扣预收帐目发生的欠预收金额
        private decimal LoadOldSumPrecAmount(int CommID, long iReceID, string LoginSQLConnStr)
        {
            // Uses the same CommID and ReceID filter as the first query in LoadPreAmount, but sums
            // OldPrecAmount and not OffsetAmount; no rows gives 0.
            decimal rOldSumPrecAmount = 0;
            string ssql = " and CommID=" + CommID + @" and ReceID = " + iReceID + @"  ";
            TbHSPROffsetPreDetail jOffsetPrecObject = new TbHSPROffsetPreDetail() { SQLEx = ssql };
            TWBusinRule pBusinRule = new TWBusinRule(LoginSQLConnStr);
            DataTable jOffsetPrecTable = pBusinRule.HSPR_OffsetPreDetail_Base_Filter(ref jOffsetPrecObject);
            if (jOffsetPrecTable.Rows.Count > 0)
            {
                for (int jj = 0; jj < jOffsetPrecTable.Rows.Count; jj++)
                {
                    // Each row's OldPrecAmount passes through StrToDec before it is added to the
                    // total.
                    rOldSumPrecAmount = rOldSumPrecAmount + AppGlobal.StrToDec(jOffsetPrecTable.Rows[jj]["OldPrecAmount"].ToString());
                }
            }
            jOffsetPrecTable.Dispose();
            return rOldSumPrecAmount;

        }
        /// <summary>
        /// 加载缴费帐详细中,缴费方式没出
        /// </summary>
        private string LoadChargeMode(long ReceID, string LoginSQLConnStr)
        {
            // Builds "Mode(Amount)" entries in row order, joined by commas; two rows give
            // "A(100.00),B(20.00)", and no rows give an empty string.
            string rValue = "";
            string strSql = " and ReceID = " + ReceID.ToString() + " ";
            TWBusinRule pBusinRule = new TWBusinRule(LoginSQLConnStr);
            DataTable jMoneyTable = pBusinRule.HSPR_FeesReceiptsMode_Filter(strSql); //缴费方式对象
            foreach (DataRow jMoneyRow in jMoneyTable.Rows)
            {
                // The empty-string test keeps a comma from leading the first entry.
                if (rValue != "")
                {
                    rValue = rValue + "," + jMoneyRow["ChargeMode"] + "(" + jMoneyRow["ChargeAmount"] + ")";
                }
                else
                {
                    rValue = jMoneyRow["ChargeMode"] + "(" + jMoneyRow["ChargeAmount"] + ")";
                }
            }

            jMoneyTable.Dispose();
            return rValue; //缴费方式
        }

        /// <summary>
        /// 加载退费的审核人员
        /// </summary>
        private string LoadAuditUser(long RefundID, string LoginSQLConnStr)
        {
            // Joins the AuditUserName of each audit row for the refund with commas, in row order;
            // an empty result means no audit rows.
            string rValue = "";
            string strSql = " and RefundID = " + RefundID.ToString() + " ";
            TWBusinRule pBusinRule = new TWBusinRule(LoginSQLConnStr);
            DataTable jMoneyTable = pBusinRule.HSPR_RefundFeesAuditing_Filter(strSql);
            foreach (DataRow jMoneyRow in jMoneyTable.Rows)
            {
                if (rValue != "")
                    rValue = rValue + "," + jMoneyRow["AuditUserName"];
                else
                    rValue = jMoneyRow["AuditUserName"].ToString();
            }

            jMoneyTable.Dispose();
            return rValue;
        }


        /// <summary>
        /// 创建dTableTemp临时表
        /// </summary>
        /// <returns></returns>
        private DataTable CreDataTableTemp()
        {
            // Makes 22 string columns; AddNewRow fills them all, writing the last nine, f through
            // bw, one digit of the total each.
            string[] strColName = {"RoomSign", "CostName", "YearMonth", "TotalAmount", "LateFeeAmount", "Modulus","BeginNum", "EndNum", "Amount","Stand",
                                      "Memo", "Summary", "Period","f","j","y","s","b","q","w","sw","bw"};
            DataTable dTableTemp = new DataTable();
            foreach (string strColNameStr in strColName)
            {
                dTableTemp.Columns.Add(strColNameStr, typeof(string));
            }

            return dTableTemp;
        }
        /// <summary>
        /// 创建dTableTemp临时表
        /// </summary>
        /// <returns></returns>
        private DataTable CreDataTableZCTemp()
        {
            // Makes 27 string columns: fee start and end dates, due, waived and paid amounts, and
            // an extra qw digit column sit alongside the shared report columns.
            string[] strColName = {"RoomSign", "CostName",  "FeesStateDate", "FeesEndDate", "TotalAmount", "LateFeeAmount", "Modulus","BeginNum", "EndNum", "Amount","Stand",
                                      "Memo", "Summary", "Period","DueAmount", "WaivAmount", "PaidAmount","f","j","y","s","b","q","w","sw","bw","qw"};
            DataTable dTableTemp = new DataTable();
            foreach (string strColNameStr in strColName)
            {
                dTableTemp.Columns.Add(strColNameStr, typeof(string));
            }

            return dTableTemp;
        }

        /// <summary>
        /// 参照InsertForPrint方法添加新行
        /// </summary>
        /// <param name="dTableTemp"></param>
        /// <param name="strRoomSign"></param>
        /// <param name="strCostName"></param>
        /// <param name="strMeterSign"></param>
        /// <param name="strStanMemo"></param>
        /// <param name="strMemo"></param>
        /// <param name="strFeesStateDate"></param>
        /// <param name="strFeesEndDate"></param>
        /// <param name="iTotalAmount"></param>
        /// <param name="iLateFeeAmount"></param>
        /// <param name="strCommID"></param>
        /// <param name="iHandID"></param>
        /// <param name="strMeterSummary"></param>
        /// <param name="strOtherSummary"></param>
        /// <param name="CorpID"></param>
        private void AddNewRow(ref DataTable dTableTemp, string strRoomSign, string strCostName, string strMeterSign,
                                string strStanMemo, string strMemo, string strFeesStateDate, string strFeesEndDate,
                                decimal iTotalAmount, decimal iLateFeeAmount, string strCommID, long iHandID,
                                string strMeterSummary, string strOtherSummary, int CorpID, string LoginSQLConnStr, decimal SumWaivAmount, decimal BuildArea, string CorpName)
        {
          
            // The row takes dTableTemp's schema, so every column name written below must exist in
            // the table that was passed in.
            DataRow dRow = dTableTemp.NewRow();
            var strFeesNum = "";
            string strYearMonth = "";
            string strMeterAmount = "";
            string strUnitStand = "";
            string strMeterInforSummary = "";
            string strDateRange = "";
            // Each GetStanMemoValue call pulls one named field out of the memo text; removing
            // ".00" lets whole readings print without decimals, so "120.00" becomes "120".
            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
            string strModulus = AppGlobal.GetStanMemoValue(strStanMemo, "Modulus");
            string strUseDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage").Replace(".00", "");
            string strPubUseDosage = AppGlobal.GetStanMemoValue(strStanMemo, "TotalDosage").Replace(".00", "");
            // The standard price is rounded to two places, so "3.456" becomes "3.46".
            string strStanAmount = decimal.Round(AppGlobal.StrToDec(AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount")), 2).ToString();
            string strCalcDays = AppGlobal.GetStanMemoValue(strStanMemo, "CalcDays");
            string strStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree").Replace(".00", "");
            string strEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree").Replace(".00", "");
            string strPrice = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
            string strParkName = AppGlobal.GetStanMemoValue(strStanMemo, "ParkName");
            string strCarSign = AppGlobal.GetStanMemoValue(strStanMemo, "CarSign");

            // Angle brackets become full-width ones before the memo goes into the Memo column and
            // the $Memo$ placeholder.
            strMemo = strMemo.Replace("<", "《");
            strMemo = strMemo.Replace(">", "》");

            string ShareStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "ShareStartDegree").Replace(".00", "");
            string ShareEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "ShareEndDegree").Replace(".00", "");
            string ShareDosage = AppGlobal.GetStanMemoValue(strStanMemo, "ShareDosage");
            // Reads the same Price key as strPrice.
            string SharePrice = AppGlobal.GetStanMemoValue(strStanMemo, "Price");//自定义单价

            string PoolTypeName = AppGlobal.GetStanMemoValue(strStanMemo, "PoolTypeName");
            string MeterName = AppGlobal.GetStanMemoValue(strStanMemo, "MeterName");
            string Location = AppGlobal.GetStanMemoValue(strStanMemo, "Location");

            // strYearMonth and strFeesNum end up in BeginNum and EndNum, strUnitStand in Amount
            // and strMeterAmount in Stand; the branches below are tried in order: no memo, area
            // (Num), meter sign, shared dosage, and then readings, car sign or the default.
            if (strStanMemo == "")
            {
                // With no memo, the begin and end columns hold the fee dates and no quantity or
                // price is shown.
                strYearMonth = strFeesStateDate;
                strFeesNum = strFeesEndDate;
                strUnitStand = "";
                strMeterAmount = "";
                strMeterInforSummary = strOtherSummary;
            }
            else
            {
                if (strNum != "")
                {
                    strYearMonth = strFeesStateDate;
                    strFeesNum = strFeesEndDate;
                    // Amount shows the area with its unit, so a Num of "88.5" becomes "88.5㎡", and
                    // Stand shows the rounded standard price.
                    strUnitStand = strNum + "㎡";
                    strMeterAmount = strStanAmount;
                    if (strCommID == "100022")
                    {
                        // Clearing strNum here changes only the $Num$ placeholder, since Amount
                        // already holds the area.
                        strNum = "";
                    }


                    // Substring(0, 4) needs a CommID of at least four characters and throws on a
                    // shorter one; a matching prefix adds a label and unit to strNum for the $Num$
                    // placeholder.
                    if (strCommID.Substring(0, 4) == "1279" ||
                        strCommID.Substring(0, 4) == "1270" ||
                        strCommID.Substring(0, 4) == "1483" ||
                        strCommID.Substring(0, 4) == "1220" ||
                        strCommID.Substring(0, 4) == "1000")
                    {
                        strNum = "面积:" + strNum + "㎡";
                    }

                    strMeterInforSummary = strOtherSummary;

                }
                else if (strMeterSign != "")
                {
                    // A metered fee with no StartDegree leaves begin, end, quantity and price
                    // empty.
                    if (strStartDegree != "")
                    {
                        DateTime dtStart = AppGlobal.StrToDate(strFeesStateDate);
                        DateTime dtEnd = AppGlobal.StrToDate(strFeesEndDate);
                        // A zero reading at either end shows the formatted dates without readings.
                        if (strStartDegree == "0" || strEndDegree == "0")
                        {
                            strYearMonth = dtStart.ToString("yyyy-MM-dd");
                            strFeesNum = dtEnd.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            if (CorpName.Contains("cyvonex"))
                            {
                                strYearMonth = dtStart.ToString("yyyy-MM-dd");
                                strFeesNum = dtEnd.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                // Each date is followed by its reading in brackets, so a start
                                // reading of 120 gives the start date and then "(120)".
                                strYearMonth = dtStart.ToString("yyyy-MM-dd") + "(" + strStartDegree + ")";
                                strFeesNum = dtEnd.ToString("yyyy-MM-dd") + "(" + strEndDegree + ")";
                            }
                        }


                        // Substring(4) takes every character after the fourth, so only an
                        // eight-character CommID ending in 1200 matches, and that restores the raw
                        // fee dates.
                        if (strCommID.Substring(4) == "1200")
                        {
                            strYearMonth = strFeesStateDate;
                            strFeesNum = strFeesEndDate;
                        }
                        // Quantity prefers the total dosage and price prefers the memo price,
                        // falling back to the fee's own dosage and the standard price when those
                        // are empty.
                        strUnitStand = strPubUseDosage;
                        strMeterAmount = strPrice;
                        if (strUnitStand == "" && strUseDosage != "") //公摊
                        {
                            strUnitStand = strUseDosage;
                        }
                        if (strMeterAmount == "" && strStanAmount != "") //公摊
                            strMeterAmount = strStanAmount;
                        strMeterInforSummary = strMeterSummary;
                    }
                }
                else if (strStanMemo.IndexOf("ShareDosage") > -1) //公摊水 该项目没有抄表记录
                {
                    // Shared-dosage fees show the shared readings, the shared dosage and the
                    // custom price.
                    strYearMonth = ShareStartDegree;
                    strFeesNum = ShareEndDegree;
                    strUnitStand = ShareDosage;
                    strMeterAmount = SharePrice;
                    if (strUnitStand == "" && strUseDosage != "") //公摊
                    {
                        strUnitStand = strUseDosage;
                    }
                    strMeterInforSummary = strMeterSummary;
                }
                else
                {
                    if (strStartDegree != "")
                    {
                        // Readings without a meter sign fill begin and end; quantity falls back
                        // from total dosage to dosage and then to CalcDays.
                        strYearMonth = strStartDegree;
                        strFeesNum = strEndDegree;
                        strUnitStand = strPubUseDosage;
                        strMeterAmount = strPrice;
                        if (strUnitStand == "" && strUseDosage != "") //公摊
                        {
                            strUnitStand = strUseDosage;
                        }
                        if (strUnitStand == "" && strCalcDays != "") //公摊
                        {
                            strUnitStand = strCalcDays;
                        }
                        strMeterInforSummary = strMeterSummary;
                    }
                    else if (strCarSign != "")
                    {
                        // Car fees show the fee dates and the memo price with no quantity.
                        strYearMonth = strFeesStateDate;
                        strFeesNum = strFeesEndDate;
                        strUnitStand = "";
                        strMeterAmount = strPrice;
                        strMeterInforSummary = strOtherSummary;
                    }
                    else
                    {
                        // Any other fee shows the fee dates and the standard price.
                        strYearMonth = strFeesStateDate;
                        strFeesNum = strFeesEndDate;
                        strUnitStand = "";
                        strMeterAmount = strStanAmount;
                        strMeterInforSummary = strOtherSummary;
                    }
                }
            }

            //======================都需要注意以下判断顺序
            if (iHandID != 0)   //车位
            {
                // ParkName and CarSign are appended straight after the memo with no separator.
                strMemo = strMemo + AppGlobal.GetStanMemoValue(strStanMemo, "ParkName") + AppGlobal.GetStanMemoValue(strStanMemo, "CarSign");
            }

            string CostTime = "";
            // CostTime and the date range are set only when both dates are present; otherwise both
            // stay empty.
            if (strFeesStateDate != "" && strFeesEndDate != "")
            {
                DateTime dtStart = AppGlobal.StrToDate(strFeesStateDate);
                DateTime dtEnd = AppGlobal.StrToDate(strFeesEndDate);

                // Built from month and day numbers alone, so the year never appears in the Period
                // column.
                CostTime = dtStart.Month + "月" + dtStart.Day + "日--" + dtEnd.Month + "月" + dtEnd.Day + "日";


                // Only for metered fees in these CommIDs, the start moves forward one day;
                // CostTime above has already used the unshifted start, while the date range and
                // $FeesStateDate$ use the shifted one.
                if (strMeterSign != "" && (strCommID == "126101" || strCommID == "140901" || strCommID == "140902" || strCommID == "124001" || strCommID == "124002"))
                {
                    dtStart = dtStart.AddDays(1);
                    strFeesStateDate = dtStart.ToShortDateString();

                }
                // year*100+month gives one comparable number per calendar month, so equal values
                // mean the range falls in a single month and prints only its year and month.
                if (dtStart.Year * 100 + dtStart.Month == dtEnd.Year * 100 + dtEnd.Month)
                {
                    strDateRange = dtStart.Year + "年" + dtStart.Month + "月";
                }
                else
                {
                    if (CorpName.Contains("cyvonex"))
                    {
                        strDateRange = dtStart.Year + "年" + (dtStart.Month) + "月" + "-" + dtEnd.Year + "年" + dtEnd.Month + "月";
                    }
                    else
                    {
                        // Prints a two-digit year with dot-separated month and day at each end.
                        strDateRange = dtStart.Year.ToString().Substring(2, 2) + "." + dtStart.Month.ToString() + "." + dtStart.Day.ToString() + "-" + dtEnd.Year.ToString().Substring(2, 2) + "." + dtEnd.Month.ToString() + "." + dtEnd.Day.ToString() ?? "";
                    }
                    // The checks below overwrite strDateRange one after another, so a matching
                    // CommID replaces the CorpID format.
                    if (CorpID == 1427)
                    {
                        strDateRange = dtStart.Year.ToString() + "年" + (dtStart.Month).ToString() + "月" + "-" + dtEnd.Year.ToString() + "年" + (dtEnd.Month).ToString() + "月";
                    }

                    if (strCommID == "124001")
                    {
                        strDateRange = dtStart.Year.ToString().Substring(2, 2) + "/" + dtStart.Month.ToString() + "/" + dtStart.Day.ToString() + "--" + dtEnd.Year.ToString().Substring(2, 2) + "/" + dtEnd.Month.ToString() + "/" + dtEnd.Day.ToString() ?? "";
                    }
                    if (strCommID == "121004")
                    {
                        strDateRange = dtStart.ToShortDateString() + "--" + dtEnd.ToShortDateString();
                    }
                    if (strCommID == "121003")
                    {
                        strDateRange = dtStart.ToShortDateString() + "--" + dtEnd.ToShortDateString();
                    }
                    if (strCommID == "125801")
                    {
                        strDateRange = dtStart.Year.ToString() + "/" + dtStart.Month.ToString() + "--" + dtEnd.Year.ToString() + "/" + dtEnd.Month.ToString();
                    }

                }
            }
            //======================都需要注意以上判断顺序

            //安装页面的费用备注格式化
            strMeterInforSummary = strMeterInforSummary.Replace("$StartDegree$", AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree").Replace(".00", ""));
            // Placeholders missing from the template are left unchanged by Replace; the readings
            // are taken again from the memo, with ".00" removed.
            strMeterInforSummary = strMeterInforSummary.Replace("$EndDegree$", AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree").Replace(".00", ""));
            // $Dosage$ prefers the total dosage and falls back to the fee's own dosage.
            if (strPubUseDosage != "")
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$Dosage$", strPubUseDosage);
            }
            else
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$Dosage$", strUseDosage);
            }
            strMeterInforSummary = strMeterInforSummary.Replace("$Price$", AppGlobal.GetStanMemoValue(strStanMemo, "Price"));
            strMeterInforSummary = strMeterInforSummary.Replace("$Modulus$", AppGlobal.GetStanMemoValue(strStanMemo, "Modulus"));
            strMeterInforSummary = strMeterInforSummary.Replace("$LateFeeAmount$", iLateFeeAmount.ToString());
            strMeterInforSummary = strMeterInforSummary.Replace("$FeesStateDate$", strFeesStateDate);
            strMeterInforSummary = strMeterInforSummary.Replace("$FeesEndDate$", strFeesEndDate);
            strMeterInforSummary = strMeterInforSummary.Replace("$StanAmount$", strStanAmount);
            // $Num$ receives strNum after any blanking or labelling done in the area branch.
            strMeterInforSummary = strMeterInforSummary.Replace("$Num$", strNum);
            strMeterInforSummary = strMeterInforSummary.Replace("$Memo$", strMemo);
            strMeterInforSummary = strMeterInforSummary.Replace("$ParkName$", AppGlobal.GetStanMemoValue(strStanMemo, "ParkName"));
            strMeterInforSummary = strMeterInforSummary.Replace("$CarSign$", AppGlobal.GetStanMemoValue(strStanMemo, "CarSign"));
            if (strFeesStateDate != "" && strFeesEndDate != "")
            {
                // Both dates present give "start至end;"; otherwise the placeholder is removed.
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesStateEndDate$", strFeesStateDate + "至" + strFeesEndDate + ";");
            }
            else
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesStateEndDate$", "");
            }
            // A price of exactly "0" or an empty price removes the placeholder, so no price label
            // is printed.
            if (strStanAmount != "" && strStanAmount != "0")
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesStanAmount$", "单价:" + strStanAmount + ";");

            }
            else
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesStanAmount$", "");
            }
            // A zero late fee removes its placeholder; any other value prints with a label and a
            // trailing semicolon.
            if (iLateFeeAmount != 0)
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesLateFeeAmount$", "滞纳金:" + iLateFeeAmount.ToString() + ";");


            }
            else
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$FeesLateFeeAmount$", "");
            }


            // Either parking field is enough for the parking placeholder; a CommID with the 1220
            // prefix shows only the plate, and all others show the lot name with the plate in
            // brackets.
            if (strParkName != "" || strCarSign != "")
            {
                if (strCommID.Substring(0, 4) == "1220")
                {
                    strMeterInforSummary = strMeterInforSummary.Replace("$ParkNameCarSign$", "车牌号:" + strCarSign);
                }
                else
                {
                    strMeterInforSummary = strMeterInforSummary.Replace("$ParkNameCarSign$", "车位:" + strParkName + "(" + strCarSign + ");");
                }

            }
            else
            {
                strMeterInforSummary = strMeterInforSummary.Replace("$ParkNameCarSign$", "");
            }





            // For these CorpIDs, or when CorpName contains the given text, the passed room sign is
            // used directly, even for parking rows.
            if (CorpID == 1287 || CorpID == 1292 || CorpID == 1219 || CorpID == 1299 ||
                CorpID == 1416 || CorpID == 1411 || CorpID == 1487)
            {
                dRow["RoomSign"] = strRoomSign;
            }
            else if (CorpName.Contains("cyvonex"))
            {
                dRow["RoomSign"] = strRoomSign;
            }
            else            //车位房间号不要写--考虑车道费用
            {
                // For a parking fee, the parking record decides the room sign: its RoomSign for
                // four CommIDs, read from that record and not from strCommID, otherwise its
                // ParkName, and an empty string when no record is found.
                if (iHandID != 0)  //车位
                {
                    string ssql = " and HandID = " + iHandID + " ";
                    TbHSPRParkingHand jObject = new TbHSPRParkingHand() { SQLEx = ssql };
                    TWBusinRule pBusinRule = new TWBusinRule(LoginSQLConnStr);
                    DataTable jTable = pBusinRule.HSPR_ParkingHand_Base_Filter(ref jObject);
                    if (jTable.Rows.Count > 0)
                    {
                        if (jTable.Rows[0]["CommID"].ToString() == "130718" || jTable.Rows[0]["CommID"].ToString() == "121906" || jTable.Rows[0]["CommID"].ToString() == "100101" || jTable.Rows[0]["CommID"].ToString() == "121801")
                        {
                            dRow["RoomSign"] = jTable.Rows[0]["RoomSign"].ToString();
                        }
                        else
                        {
                            dRow["RoomSign"] = jTable.Rows[0]["ParkName"].ToString();
                        }
                    }
                    else
                    {
                        dRow["RoomSign"] = "";
                    }
                }
                else
                {
                    dRow["RoomSign"] = strRoomSign;
                }
            }
            string strLateFeeAmount = "";
            // A zero late fee leaves the column blank, so no "0" is printed.
            if (iLateFeeAmount == 0)
                strLateFeeAmount = "";
            else
                strLateFeeAmount = iLateFeeAmount.ToString();

            dRow["CostName"] = strCostName;
            dRow["YearMonth"] = strDateRange;
            // When CorpName contains the given text, YearMonth also carries memo, price, area and
            // waived amount, and metered fees add their begin and end values.
            if (CorpName.Contains("合宜"))
            {
                dRow["YearMonth"] = strDateRange + ",费用备注:" + strMemo + ",标准单价:" + strStanAmount + ",房屋面积:" + BuildArea + ",减免冲抵:" + SumWaivAmount;
                if (strMeterSign != "")
                {
                    dRow["YearMonth"] = strDateRange + ",费用备注:" + strMemo + ",标准单价:" + strStanAmount + ",房屋面积:" + BuildArea + ",减免冲抵:" + SumWaivAmount + ",起止度数:" + strYearMonth + "-" + strFeesNum;
                }

            }
            dRow["TotalAmount"] = iTotalAmount.ToString();
            dRow["LateFeeAmount"] = strLateFeeAmount;
            dRow["Modulus"] = strModulus;
            dRow["BeginNum"] = strYearMonth;
            dRow["EndNum"] = strFeesNum;
            dRow["Amount"] = strUnitStand;
            dRow["Stand"] = strMeterAmount;
            dRow["Memo"] = strMemo;
            // CommIDs with the 1493 prefix get a fixed summary text in place of the filled
            // template.
            if (strCommID.Substring(0, 4) == "1493")
            {
                dRow["Summary"] = "代收代缴及押金";
            }
            else
            {
                dRow["Summary"] = strMeterInforSummary;
            }
            dRow["Period"] = CostTime;
            string[] strDigitCols = { "f", "j", "y", "s", "b", "q", "w", "sw", "bw" };
           
            // The amount's digits are written right to left into the unit columns, with the
            // decimal point removed. For example, 1234.50 becomes "123450", giving f=0, j=5, y=4,
            // s=3, b=2 and q=1, while w, sw and bw stay empty. This mapping holds only when the
            // amount has exactly two decimal places, and it fits at most nine digits, because
            // strDigitCols has nine entries.
            char[] chDigits = iTotalAmount.ToString().Replace(".", "").ToCharArray();
         
                // j walks from the last character to the first, so the last character always lands
                // in f; a negative amount puts its minus sign in the highest column used, for
                // example -12.30 gives f=0, j=3, y=2, s=-.
                for (int j = chDigits.Length - 1; j >= 0; j--)
                {
                    dRow[strDigitCols[chDigits.Length - 1 - j]] = chDigits[j].ToString(); //f-分,j-角,y-元,s-拾,b-佰,q-仟,w-万,sw-拾万,bw-佰万
                }
            
            dTableTemp.Rows.Add(dRow);
            // AcceptChanges marks every row in the table Unchanged, including rows added earlier,
            // so RowState cannot show which rows are new.
            dTableTemp.AcceptChanges();
        }



    }
}
