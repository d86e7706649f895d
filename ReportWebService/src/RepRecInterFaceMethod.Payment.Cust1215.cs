/*
 * Builds payment demand notices for one customer as XML-like <ROW> tag strings and stores them
 * through InsertReportPayment when the fee total passes a comparison with deAmount. Three
 * community IDs use a fixed ten-line layout filled from HSPR_Fees_MeterFilter, plus SetRowHeight
 * commands that hide lines with a zero amount. Every other community builds a SQL condition for
 * unpaid fees. It can merge adjacent periods of the same charge into one line, adds arrears from
 * before the window and the prepaid balance, and splits the lines into pages of seven. Each page
 * is built from scratch and stored as its own notice.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using BusinessRule;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Schema;
using System.Text;
using DBComTables.Charges;
using DBComTables.House;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod:RepRecInterFace
    {
        //交纳数据：
        //1.合并房屋，客户名，公司名称，及所有费用。
        public void CrePaymentRepName_Cust1215(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs, string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, Int64 UseRepID,string strIsComb,string strCompSymbol,decimal deAmount)
        {
            // The three listed community IDs take the fixed single-page layout below. Any other
            // value goes to the paged layout in the else branch, which filters by customer and
            // date window and can merge periods.
            if (strCommID == "121503" || strCommID == "121504" || strCommID == "121505")//合并房屋，客户名，公司名称，及所有费用。并没加数量逻辑关系
            {
                // iLine counts the fee rows written so far. It is also the 1-based suffix of each
                // line's tags, so the first fee row writes fymc1, fyqj1, je1 and so on.
                int iLine = 0;
                // iIsEmpty is set to 1 when the fee query returns no rows. It then blocks both the
                // hide commands and the storing of the notice.
                int iIsEmpty;
                string strTmp = "";

                // BeginRowNum is the number of lines the notice is padded to and also the base row
                // number in each SetRowHeight command. RealCount sizes MyArray. Offset is the
                // multiplier written next to $RowNum$ in the command text.
                int BeginRowNum = 10;
                int RealCount = 10;
                int Offset = 37;

                string strCustName = "";
                string strRoomSign = "";

                // RoomID is the only field this code sets on the filter object before the room
                // lookup. Customer name and room sign come from the first returned row. Both stay
                // empty strings when the room is not found, and the notice is still built.
                DBComTables.House.TbHSPRRoom MyRoomClass = new DBComTables.House.TbHSPRRoom();
                MyRoomClass.RoomID = AppGlobal.StrToLong(strRoomID);

                DataTable MyRoomTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Room_Base_Filter(ref MyRoomClass);

                if (MyRoomTable.Rows.Count > 0)
                {
                    DataRow MyRoomRow = MyRoomTable.Rows[0];

                    strCustName = MyRoomRow["CustName"].ToString();
                    strRoomSign = MyRoomRow["RoomSign"].ToString();
                }

                // sbData collects the tag values for the single notice of this layout. sbDataCmd
                // collects the row-hiding commands and stays empty when no line is hidden.
                StringBuilder sbData = new StringBuilder("");
                StringBuilder sbDataCmd = new StringBuilder("");
                // The total adds DebtsAmount from every returned fee row, including any row past
                // the tenth. It fills both total tags and is the value compared against deAmount
                // before storing.
                decimal deTotalPayAmount = 0;

                sbData.Append("<ROW>");

                // Values that come from names or query text are escaped with
                // SecurityElement.Escape so characters such as & or < cannot break the tag
                // structure. Generated numbers and dates are appended as they are.
                sbData.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "客户</xqmc>");//小区名称
                sbData.Append("<yqr>" + System.Security.SecurityElement.Escape(strCustName) + "</yqr>");//邀请人 
                sbData.Append("<dybh>" + System.Security.SecurityElement.Escape(strRoomSign) + "</dybh>");//打印编号
                // The notice number is the caller's iStartNum as given. This method does not
                // advance it, so the caller must supply a new number for each call.
                sbData.Append("<jfdh>单号 Demand No." + iStartNum.ToString() + "</jfdh>");//缴费单号
                // The issue date is the server's current date in the current culture's short date
                // format, not one of the requested dates.
                sbData.Append("<fdrq>" + DateTime.Now.ToShortDateString() + "</fdrq>");//发单日期

                // The community, customer and room IDs are parsed to numbers, and the two date
                // strings are passed unchanged. Each returned row supplies CostName,
                // MinFeesDueDate, MaxFeesDueDate and DebtsAmount.
                DataTable MyTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_MeterFilter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), FeesStateDate, FeesEndDate);

                iLine = 0;
                // MyArray keeps the amounts of the first ten fee lines only. Slots for lines that
                // have no fee row stay 0, and that later causes those lines to be hidden.
                decimal[] MyArray = new decimal[RealCount];
                if (MyTable.Rows.Count > 0)
                {
                   foreach (DataRow MyRow in MyTable.Rows)
                    {
                        // The bound check keeps an eleventh or later fee row out of the array.
                        // Tags for such a row are still written, with suffix 11 and up, and its
                        // amount still counts in the total.
                        if (iLine < MyArray.Length)
                        {
                            MyArray[iLine] = AppGlobal.StrToDec(MyRow["DebtsAmount"].ToString());
                        }

                        // The counter is raised before the tags are written, so the first fee row
                        // gets suffix 1 and the padding loop starts right after the last filled
                        // suffix.
                        iLine++;

                        strTmp = "fymc" + iLine.ToString();
                        sbData.Append("<" + strTmp + ">" + System.Security.SecurityElement.Escape(MyRow["CostName"].ToString()) + "</" + strTmp + ">");//费用名称

                        strTmp = "fyqj" + iLine.ToString();

                        // The period prints as year.month.day--year.month.day without zero
                        // padding, so month 1 day 5 appears as 1.5, not 01.05.
                        DateTime fdt = AppGlobal.StrToDate(MyRow["MinFeesDueDate"].ToString());
                        DateTime ydt = AppGlobal.StrToDate(MyRow["MaxFeesDueDate"].ToString());

                        sbData.Append("<" + strTmp + ">" + fdt.Year.ToString() + "." + fdt.Month.ToString() + "." + fdt.Day.ToString() + "--" + ydt.Year.ToString() + "." + ydt.Month.ToString() + "." + ydt.Day.ToString() + "</" + strTmp + ">");//费用期间

                        strTmp = "je" + iLine.ToString();
                        // The amount tag takes the raw column text, while the total parses the
                        // same text with StrToDec. A value StrToDec cannot read therefore still
                        // prints as it is.
                        sbData.Append("<" + strTmp + ">" + MyRow["DebtsAmount"].ToString() + "</" + strTmp + ">");//应缴金额

                        // This layout writes empty tags for previous reading, final reading, usage
                        // and unit price on every filled line.
                        strTmp = "qd" + iLine.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//前读

                        strTmp = "zd" + iLine.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//终读

                        strTmp = "yl" + iLine.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//用量

                        strTmp = "dj" + iLine.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//单价

                        deTotalPayAmount = deTotalPayAmount + AppGlobal.StrToDec(MyRow["DebtsAmount"].ToString());

                    }
                }

                for (int j = iLine+1; j <= BeginRowNum; j++)
                    {
                        strTmp = "fymc" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//费用名称

                        strTmp = "fyqj" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//费用期间

                        strTmp = "qd" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//前读

                        strTmp = "zd" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//终读

                        strTmp = "yl" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//用量

                        strTmp = "dj" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//单价

                        strTmp = "je" + j.ToString();
                        sbData.Append("<" + strTmp + "></" + strTmp + ">");//应交金额
                    }

                    MyTable.Dispose();

                if (MyTable.Rows.Count > 0)
                {
                    iIsEmpty =0;
                }
                else
                {
                    iIsEmpty = 1;
                }

                if (iIsEmpty == 0)
                {
                    // Walks all ten slots, not only the filled ones. Each slot whose amount is
                    // zero or negative adds a command that sets that row's height to 0.
                    for (int j = 1; j <= RealCount; j++)
                    {
                        decimal deTmp = MyArray[j - 1];

                        if (deTmp <= 0)//费用为零，隐藏该行
                        {
                            // The first line is never hidden, so a notice whose amounts are all
                            // zero still shows at least one line.
                            if (j > 1)
                            {
                                // The row number is BeginRowNum plus the zero-based line index.
                                // For j = 3 that gives 12 and the command text "SetRowHeight (12+
                                // $RowNum$ * 37),0". With three fee rows, slots 4 to 10 stay 0 and
                                // produce seven commands.
                                int m_startRowNum = BeginRowNum + (j - 1);
                                sbDataCmd.Append("<COMMAND>SetRowHeight (" + m_startRowNum.ToString() + "+ $RowNum$ * " + Offset.ToString() + "),0</COMMAND>");
                            }
                        }
                    }
                }



                //合计
                sbData.Append("<dxje>" + deTotalPayAmount.ToString() + "</dxje>");
                // Both total tags receive the same decimal total in its default string form. No
                // rounding or formatting is applied.
                sbData.Append("<xxje>" + deTotalPayAmount.ToString() + "</xxje>");

                sbData.Append("</ROW>");

                // When the fee query was empty, the notice is built but never stored.
                if (iIsEmpty == 0)
                {
                    // A decimal's string is never empty, so only strCompSymbol decides whether the
                    // comparison runs. An empty symbol stores nothing.
                    if (strCompSymbol.ToString()!="" && deAmount.ToString()!="") 
                    {
                        // Only the four listed symbols can store the notice. Any other text, such
                        // as "<" or "<=", matches no case and nothing is stored. Example: with
                        // ">=" and deAmount 100, a total of 100 is stored and 99.99 is not.
                        switch (strCompSymbol)
                        {
                            case "<>":	// 不等于					
                                if (deTotalPayAmount != deAmount)
                                {
                                    // Stores the notice text and command text together with
                                    // iIsEmpty (0 on this path), the literal 1 and the request's
                                    // identifiers, using the caller's connection string.
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">=":// 大大于等于								
                                if (deTotalPayAmount >= deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case ">":// 大于							
                                if (deTotalPayAmount > deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                            case "=":	// 等于							
                                if (deTotalPayAmount == deAmount)
                                {
                                    InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                }
                                break;
                        }
                    }

                   
                }

            }
            else
            {
                // iIsEmpty stays 0 unless the page loop changes it. The page loop runs only when
                // at least one line was built.
                int iIsEmpty = 0;
                string strTmp = "";
                // deTotalPayAmount adds DueAmount over every fee row the filter returns, merged or
                // not, and is the value compared with deAmount. deLastDue separately adds the
                // arrears due before the window.
                decimal deTotalPayAmount;
                deTotalPayAmount = 0;
                decimal deLastDue;
                deLastDue = 0;

                // Single quotes in the dates are doubled because the dates are pasted into SQL
                // text between quotes. A null date becomes an empty string through the + ""
                // concatenation.
                string strSqlStateDate = (FeesStateDate + "").Replace("'", "''");
                string strSqlEndDate = (FeesEndDate + "").Replace("'", "''");

                string strInscribeSign = strInscribeName;
                // MyRepTable is an in-memory list of printable lines, one per fee row or per
                // merged run. Its seven text columns become the tags fymc, qj, qd, zd, yl, dj and
                // je on each page, with column ddj written out as dj.
                DataTable MyRepTable = new DataTable();
                MyRepTable.Columns.Add("fymc", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("qj", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("qd", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("zd", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("yl", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("ddj", System.Type.GetType("System.String"));
                MyRepTable.Columns.Add("je", System.Type.GetType("System.String"));

                // The condition is built from " and ..." fragments, so the filter method receives
                // text that begins with "and". The customer ID is parsed with StrToLong and
                // written back as a number rather than pasted as typed.
                string strContioneres = " and IsCharge = 0 ";
                strContioneres = strContioneres + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
                strContioneres = strContioneres + " and DebtsAmount > 0 ";
                strContioneres += "  and isnull(IsPrec,0) = 0  ";

                // When IsProperty is "2", the IsProperty condition is left out. Any other value is
                // parsed to an int and compared with IsProperty, where a null column counts as 0.
                if (IsProperty != "2")
                {
                    strContioneres = strContioneres + " And   isnull(IsProperty,0) = " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
                }

                if (!string.IsNullOrEmpty(strCostIDs))
                {
                    // Each comma-separated cost ID is trimmed and parsed to a long before joining.
                    // For example, "3, 7" yields " and CostID in ( 3,7)".
                    strContioneres = strContioneres + " and CostID in ( " + string.Join(",", Array.ConvertAll((strCostIDs + "").Split(','), s => AppGlobal.StrToLong(s.Trim()).ToString())) + ")";
                }

                // The window is inclusive at both ends because the condition uses between.
                string strDateSql = "AccountsDueDate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "'";
                if (iFeesDueDateType == 2)
                {
                    // With iFeesDueDateType 2, a fee also qualifies when NewAccountsDuedate falls
                    // in the window. The OR stays inside the parentheses added next, so it cannot
                    // override the customer, charge and amount conditions.
                    strDateSql = strDateSql + " or NewAccountsDuedate between '" + strSqlStateDate + "' and '" + strSqlEndDate + "' ";
                }

                strContioneres = strContioneres + " and (" + strDateSql + ")";

                // Unlike the arrears query further down, this condition does not restrict RoomID,
                // so unpaid fees on all of the customer's rooms are included.
                DataTable MyFeesTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_ContributionsFees_Filter(strContioneres);

                // When no fee row matches, MyRepTable stays empty and no notice is built or
                // stored, even if arrears exist.
                if (MyFeesTable.Rows.Count > 0)
                {
                    #region 代收费用

                    // The unprefixed variables hold the current row's values used when a line is
                    // written. The *Class and strNext* variables hold the following row for the
                    // merge comparison.
                    string strCostName = "";
                    string strFeesDueDate = "";
                    string strFeesStateDate = "";
                    string strFeesEndDate = "";

                    Int64 iCostID = 0;
                    Int64 iCustID = 0;
                    Int64 iRoomID = 0;
                    Int64 iHandID = 0;
                    Int64 iIncidentID = 0;
                    Int64 iLeaseContID = 0;
                    Int64 iContID = 0;

                    decimal deValue = 0;

                    string strMeterSign = "";

                    string strStanMemo = "";
                    string strFeesMemo = "";
                    string strSumStartDegree = "";
                    string strSumEndDegree = "";
                    string strSumDosage = "";

                    Int64 iCost2ID = 0;
                    Int64 iCust2ID = 0;
                    Int64 iRoom2ID = 0;
                    Int64 iHand2ID = 0;
                    Int64 iIncident2ID = 0;
                    Int64 iLeaseCont2ID = 0;
                    Int64 iCont2ID = 0;

                    decimal deValue2 = 0;

                    string strMeter2Sign = "";

                    strFeesStateDate = "";
                    strFeesEndDate = "";


                    // deDueAmount is the running amount of the open merged run, and the strLast*
                    // values are the start and end dates and degrees of that run. These persist
                    // across loop passes and are cleared each time a line is written.
                    decimal deChargeAmount = 0;
                    decimal deAdd = 0;
                    decimal deDueAmount = 0;
                    string strFeesDueDateSection = "";

                    string strNextMeterSign = "";
                    string strLastFeesEndDate = "";
                    string strLastFeesStateDate = "";

                    string strLastStartDegree = "";
                    string strLastEndDegree = "";


                    Int64 MyCostIDClass = 0;
                    Int64 MyCustIDClass = 0;
                    Int64 MyRoomIDClass = 0;
                    Int64 MyHandIDClass = 0;
                    Int64 MyIncidentIDClass = 0;
                    Int64 MyLeaseContIDClass = 0;
                    Int64 MyContIDClass = 0;

                    string strNextFeesEndDate = "";
                    string strNextFeesStateDate = "";

                    decimal deSPerStanValue = 0;
                    int IRows = MyFeesTable.Rows.Count;//SQL条件刷选出来的记录数

                    // Merging needs a following row to compare with, so a single fee row is always
                    // printed unmerged, whatever strIsComb says.
                    if (MyFeesTable.Rows.Count == 1)//如果只有一条记录，就只能不合并。
                    {
                        strIsComb = "0";
                    }

                    // IRCount tracks the index of the current row in MyFeesTable so the merge code
                    // can find the next row.
                    int IRCount = 0;//临时：加入计数器做小标用

                    foreach (DataRow MyRow in MyFeesTable.Rows)
                    {
                        // The *2ID set and the unprefixed set read the same columns of the same
                        // row. The *2ID set, together with deValue, is what the next row is
                        // compared against.
                        iCost2ID = AppGlobal.StrToLong(MyRow["CostID"].ToString());
                        iCust2ID = AppGlobal.StrToLong(MyRow["CustID"].ToString());
                        iRoom2ID = AppGlobal.StrToLong(MyRow["RoomID"].ToString());

                        iHand2ID = AppGlobal.StrToLong(MyRow["HandID"].ToString());
                        iIncident2ID = AppGlobal.StrToLong(MyRow["IncidentID"].ToString());
                        iLeaseCont2ID = AppGlobal.StrToLong(MyRow["LeaseContID"].ToString());
                        iCont2ID = AppGlobal.StrToLong(MyRow["ContID"].ToString());

                        deValue2 = AppGlobal.StrToDec(MyRow["PerStanAmount"].ToString());

                        strMeter2Sign = MyRow["MeterSign"].ToString();


                        strStanMemo = MyRow["StanMemo"].ToString();
                        strFeesMemo = MyRow["FeesMemo"].ToString();

                        //***费用名称
                        strCostName = MyRow["CostName"].ToString();

                        iCostID = AppGlobal.StrToLong(MyRow["CostID"].ToString());
                        iCustID = AppGlobal.StrToLong(MyRow["CustID"].ToString());
                        iRoomID = AppGlobal.StrToLong(MyRow["RoomID"].ToString());

                        iHandID = AppGlobal.StrToLong(MyRow["HandID"].ToString());
                        iIncidentID = AppGlobal.StrToLong(MyRow["IncidentID"].ToString());
                        iLeaseContID = AppGlobal.StrToLong(MyRow["LeaseContID"].ToString());
                        iContID = AppGlobal.StrToLong(MyRow["ContID"].ToString());

                        deValue = AppGlobal.StrToDec(MyRow["PerStanAmount"].ToString());

                        strMeterSign = MyRow["MeterSign"].ToString();

                        // FeesDueDate is only tested for being non-empty below. Its value is never
                        // printed.
                        strFeesDueDate = MyRow["FeesDueDate"].ToString();

                        strFeesStateDate = AppGlobal.StrDateToDate(MyRow["FeesStateDate"].ToString());

                        strFeesEndDate = AppGlobal.StrDateToDate(MyRow["FeesEndDate"].ToString());


                        // StartDegree, EndDegree and Dosage are read from the StanMemo text by key
                        // through GetStanMemoValue. They feed the meter columns of metered lines.
                        strSumStartDegree = AppGlobal.GetStanMemoValue(strStanMemo, "StartDegree");

                        strSumEndDegree = AppGlobal.GetStanMemoValue(strStanMemo, "EndDegree");

                        strSumDosage = AppGlobal.GetStanMemoValue(strStanMemo, "Dosage");


                        // The period text uses the request window passed in, not this row's own
                        // dates, in yyyy年MM月dd日 form. When FeesDueDate is empty, it keeps whatever
                        // the previous row set.
                        if (strFeesDueDate != "")
                        {
                            strFeesDueDateSection = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");
                        }


                        //***实收本金
                        deChargeAmount = AppGlobal.StrToDec(MyRow["DueAmount"].ToString());
                        // DueAmount is the amount that is printed and totalled, even though the
                        // query filtered on DebtsAmount > 0.
                        deTotalPayAmount = deTotalPayAmount + deChargeAmount;
                        // deAdd keeps this row's amount so the merge branches can add it to the
                        // run total once, whatever happens to deChargeAmount.
                        deAdd = deChargeAmount;

                        //处理合并费用
                        if (strIsComb == "1")
                        {

                            // This looks ahead to the next row. For the last row the index wraps
                            // to row 0 so a row can be read, but the last row always closes its run.
                            int aRow = IRCount + 1;
                            if (!(aRow < IRows))//最后一行
                            {
                                aRow = 0;
                            }
                            // In merge mode, consecutive rows with the same charge identity and
                            // adjacent periods form one run. The run takes its start date and
                            // start degree from its first row and its end values from its last. It
                            // is written as a single line when the next row breaks it or when the
                            // last row is reached.
                            DataRow MyCRow = MyFeesTable.Rows[aRow];

                            //***下一条记录
                            MyCostIDClass = AppGlobal.StrToLong(MyCRow["CostID"].ToString());
                            MyCustIDClass = AppGlobal.StrToLong(MyCRow["CustID"].ToString());
                            MyRoomIDClass = AppGlobal.StrToLong(MyCRow["RoomID"].ToString());
                            MyHandIDClass = AppGlobal.StrToLong(MyCRow["HandID"].ToString());
                            MyIncidentIDClass = AppGlobal.StrToLong(MyCRow["IncidentID"].ToString());
                            MyLeaseContIDClass = AppGlobal.StrToLong(MyCRow["LeaseContID"].ToString());
                            MyContIDClass = AppGlobal.StrToLong(MyCRow["ContID"].ToString());

                            deSPerStanValue = AppGlobal.StrToDec(MyCRow["PerStanAmount"].ToString());

                            strNextMeterSign = MyCRow["MeterSign"].ToString();
                            strNextFeesStateDate = AppGlobal.StrDateToDate(MyCRow["FeesStateDate"].ToString());
                            strNextFeesEndDate = AppGlobal.StrDateToDate(MyCRow["FeesEndDate"].ToString());

                            // A row can continue into the next only when the cost, customer, room,
                            // hand, incident, lease contract and contract IDs, the meter sign and
                            // the per-standard amount all match.
                            if (MyCostIDClass == iCost2ID && MyCustIDClass == iCust2ID && MyRoomIDClass == iRoom2ID && MyHandIDClass == iHand2ID && strNextMeterSign == strMeter2Sign && MyIncidentIDClass == iIncident2ID && MyLeaseContIDClass == iLeaseCont2ID && MyContIDClass == iCont2ID && deValue == deSPerStanValue)
                            {
                                // Both sides of this test run the same steps, so metered and
                                // unmetered fees merge the same way. The meter sign only decides
                                // which columns are filled when the line is written.
                                if (strMeterSign == "")
                                {
                                    // Periods count as adjacent when the next row starts on this
                                    // row's end date or on the day after. A row ending on a
                                    // month's last day continues into one starting on the first of
                                    // the next month, while a two-day gap closes the run. aRow 0
                                    // means this is the last row, so the run closes here.
                                    if (aRow != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strNextFeesStateDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate)))//区间相邻
                                    {
                                        // The start date and start degree are taken only from a
                                        // run's first row. Each later row overwrites the end
                                        // values.
                                        if (strLastFeesStateDate == "")
                                        {
                                            strLastFeesStateDate = strFeesStateDate;
                                        }
                                        strLastFeesEndDate = strFeesEndDate;

                                        if (strLastStartDegree == "")
                                        {
                                            strLastStartDegree = strSumStartDegree;
                                        }
                                        strLastEndDegree = strSumEndDegree;

                                        // The row's amount joins the open run and is printed once,
                                        // when the run closes.
                                        deDueAmount = deDueAmount + deAdd;
                                    }
                                    else
                                    {
                                        // This row ends the run, either because the next row's
                                        // period is not adjacent or because this is the last row.
                                        // It is added to the run, and the whole run is written as
                                        // one line.
                                        if (strLastFeesStateDate == "")
                                        {
                                            strLastFeesStateDate = strFeesStateDate;
                                        }
                                        strLastFeesEndDate = strFeesEndDate;

                                        if (strLastStartDegree == "")
                                        {
                                            strLastStartDegree = strSumStartDegree;
                                        }
                                        strLastEndDegree = strSumEndDegree;

                                        deChargeAmount = deChargeAmount + deAdd;
                                        deDueAmount = deDueAmount + deAdd;


                                        DataRow MyNewRow = MyRepTable.NewRow();

                                        MyNewRow["fymc"] = strCostName;
                                        // qj starts as the request window text. For unmetered fees
                                        // it is replaced below by the run's own dates, while
                                        // metered lines keep the request window.
                                        MyNewRow["qj"] = strFeesDueDateSection;

                                        if (strMeterSign != "")
                                        {
                                            MyNewRow["qd"] = strLastStartDegree;
                                            MyNewRow["zd"] = strLastEndDegree;
                                            // Usage is the last end degree minus the first start
                                            // degree. For example, readings 100 to 130 and then
                                            // 130 to 175 merged into one run print 100, 175 and
                                            // 75.
                                            MyNewRow["yl"] = (AppGlobal.StrToDec(strLastEndDegree) - AppGlobal.StrToDec(strLastStartDegree)).ToString();
                                            MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            // For unmetered fees, the reading columns hold the
                                            // run's first start date and last end date instead of
                                            // meter readings.
                                            MyNewRow["qd"] = strLastFeesStateDate;
                                            MyNewRow["zd"] = strLastFeesEndDate;

                                            //如果不是同一年,往前补年份
                                            if (AppGlobal.CompDateMonth(strLastFeesStateDate, strLastFeesEndDate) > 0)
                                            {
                                                // The format is chosen by CompDateMonth on the run's
                                                // start and end. Above 0 it prints both ends as
                                                // yy.M.d-yy.M.d. Otherwise it prints one yy.M.d made
                                                // of the start's two-digit year and the end's month
                                                // and day.
                                                MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(strLastFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                            }
                                            else
                                            {
                                                MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                            }

                                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            // A Num value prints with ㎡ appended, except for
                                            // community 100022, where usage is blank. When Num is
                                            // empty, yl is not set on this path and prints as
                                            // empty text.
                                            if (strNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strNum = strNum + "㎡";
                                                    MyNewRow["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    MyNewRow["yl"] = "";
                                                }
                                            }
                                            // Unmetered lines show StanAmount from StanMemo as the
                                            // unit price. Metered lines show Price.
                                            MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }

                                        // je is the run total, not this row's amount, so a
                                        // three-row run prints the sum of the three DueAmount
                                        // values on one line.
                                        MyNewRow["je"] = deDueAmount.ToString();
                                        MyRepTable.Rows.Add(MyNewRow);
                                        // AcceptChanges commits the new line at once, so the table
                                        // holds only unchanged rows when the pages read it.
                                        MyRepTable.AcceptChanges();

                                        // Clearing the run state makes the next row start a new
                                        // run with its own first dates and degrees.
                                        strLastFeesStateDate = "";
                                        strLastFeesEndDate = "";
                                        strLastStartDegree = "";
                                        strLastEndDegree = "";

                                        deDueAmount = 0;

                                    }
                                }
                                else
                                {
                                    if (aRow != 0 && (AppGlobal.StrToDate(strFeesEndDate) == AppGlobal.StrToDate(strNextFeesStateDate) || AppGlobal.StrToDate(strFeesEndDate).AddDays(1) == AppGlobal.StrToDate(strNextFeesStateDate)))//区间相邻
                                    {
                                        if (strLastFeesStateDate == "")
                                        {
                                            strLastFeesStateDate = strFeesStateDate;
                                        }
                                        strLastFeesEndDate = strFeesEndDate;

                                        if (strLastStartDegree == "")
                                        {
                                            strLastStartDegree = strSumStartDegree;
                                        }
                                        strLastEndDegree = strSumEndDegree;

                                        deDueAmount = deDueAmount + deAdd;
                                    }
                                    else
                                    {
                                        // These closing steps are the same as on the unmetered
                                        // side above: the row is added, the run is written as one
                                        // line, and the run state is cleared.
                                        if (strLastFeesStateDate == "")
                                        {
                                            strLastFeesStateDate = strFeesStateDate;
                                        }
                                        strLastFeesEndDate = strFeesEndDate;

                                        if (strLastStartDegree == "")
                                        {
                                            strLastStartDegree = strSumStartDegree;
                                        }
                                        strLastEndDegree = strSumEndDegree;

                                        deChargeAmount = deChargeAmount + deAdd;
                                        deDueAmount = deDueAmount + deAdd;


                                        DataRow MyNewRow = MyRepTable.NewRow();

                                        MyNewRow["fymc"] = strCostName;
                                        MyNewRow["qj"] = strFeesDueDateSection;

                                        if (strMeterSign != "")
                                        {
                                            MyNewRow["qd"] = strLastStartDegree;
                                            MyNewRow["zd"] = strLastEndDegree;
                                            MyNewRow["yl"] = (AppGlobal.StrToDec(strLastEndDegree) - AppGlobal.StrToDec(strLastStartDegree)).ToString();
                                            MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                        }
                                        else
                                        {
                                            MyNewRow["qd"] = strLastFeesStateDate;
                                            MyNewRow["zd"] = strLastFeesEndDate;

                                            //如果不是同一年,往前补年份
                                            if (AppGlobal.CompDateMonth(strLastFeesStateDate, strLastFeesEndDate) > 0)
                                            {
                                                MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(strLastFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                            }
                                            else
                                            {
                                                MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                            }

                                            string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                            if (strNum != "")
                                            {
                                                if (strCommID.ToString() != "100022")
                                                {
                                                    strNum = strNum + "㎡";
                                                    MyNewRow["yl"] = strNum;
                                                }
                                                else
                                                {
                                                    MyNewRow["yl"] = "";
                                                }
                                            }
                                            MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                        }

                                        MyNewRow["je"] = deDueAmount.ToString();
                                        MyRepTable.Rows.Add(MyNewRow);
                                        MyRepTable.AcceptChanges();

                                        strLastFeesStateDate = "";
                                        strLastFeesEndDate = "";
                                        strLastStartDegree = "";
                                        strLastEndDegree = "";

                                        deDueAmount = 0;
                                    }

                                }
                            }
                            else
                            {
                                // The next row belongs to a different charge, so this row closes
                                // the run and the line is written regardless of dates.
                                if (strLastFeesStateDate == "")
                                {
                                    strLastFeesStateDate = strFeesStateDate;
                                }
                                strLastFeesEndDate = strFeesEndDate;

                                deDueAmount = deDueAmount + deAdd;

                                if (strLastStartDegree == "")
                                {
                                    strLastStartDegree = strSumStartDegree;
                                }
                                strLastEndDegree = strSumEndDegree;

                                DataRow MyNewRow = MyRepTable.NewRow();

                                MyNewRow["fymc"] = strCostName;

                                // On this path qj is set from the run dates before the meter
                                // check. Metered lines written here therefore show the run's
                                // dates, not the request window.
                                if (AppGlobal.CompDateMonth(strLastFeesStateDate, strLastFeesEndDate) > 0)
                                {
                                    MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(strLastFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                }
                                else
                                {
                                    MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                }


                                if (strMeterSign != "")
                                {
                                    MyNewRow["qd"] = strLastStartDegree;
                                    MyNewRow["zd"] = strLastEndDegree;
                                    MyNewRow["yl"] = (AppGlobal.StrToDec(strLastEndDegree) - AppGlobal.StrToDec(strLastStartDegree)).ToString();
                                    MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                                }
                                else
                                {
                                    MyNewRow["qd"] = strLastFeesStateDate;
                                    MyNewRow["zd"] = strLastFeesEndDate;

                                    //如果不是同一年,往前补年份
                                    if (AppGlobal.CompDateMonth(strLastFeesStateDate, strLastFeesEndDate) > 0)
                                    {
                                        MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesStateDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesStateDate).Day.ToString() + "-" + AppGlobal.StrToDate(strLastFeesEndDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                    }
                                    else
                                    {
                                        MyNewRow["qj"] = AppGlobal.StrToDate(strLastFeesStateDate).Year.ToString().Substring(2, 2) + "." + AppGlobal.StrToDate(strLastFeesEndDate).Month.ToString() + "." + AppGlobal.StrToDate(strLastFeesEndDate).Day.ToString();
                                    }

                                    string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                    if (strNum != "")
                                    {
                                        if (strCommID.ToString() != "100022")
                                        {
                                            strNum = strNum + "㎡";
                                            MyNewRow["yl"] = strNum;
                                        }
                                        else
                                        {
                                            MyNewRow["yl"] = "";
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the adjacent-period closes above, a missing Num
                                        // explicitly blanks yl on this path.
                                        MyNewRow["yl"] = "";
                                    }

                                    MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                                }

                                MyNewRow["je"] = deDueAmount.ToString();
                                MyRepTable.Rows.Add(MyNewRow);
                                MyRepTable.AcceptChanges();

                                strLastFeesStateDate = "";
                                strLastFeesEndDate = "";
                                strLastStartDegree = "";
                                strLastEndDegree = "";

                                deChargeAmount = 0;
                                deDueAmount = 0;
                            }

                            strNextMeterSign = strMeterSign;

                            //当下一种费用时，将累计日期清除
                            MyCostIDClass = 0;
                            MyCustIDClass = 0;
                            MyRoomIDClass = 0;
                            MyHandIDClass = 0;
                            strMeter2Sign = "";

                            strNextFeesEndDate = "";
                            strNextFeesStateDate = "";

                        }
                        else
                        {
                            // Without merging, each fee row becomes its own line carrying its own
                            // amount.
                            DataRow MyNewRow = MyRepTable.NewRow();

                            //***费用名称
                            MyNewRow["fymc"] = strCostName;


                            //***费用期间
                            if (strFeesEndDate != "")
                            {
                                // Either way, qj holds the request window in yyyy年MM月dd日 form, so
                                // the result does not depend on strFeesEndDate.
                                MyNewRow["qj"] = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");

                            }
                            else
                            {
                                MyNewRow["qj"] = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");

                            }

                            if (strMeterSign != "")
                            {
                                // Metered lines show the row's own StartDegree, EndDegree and
                                // Dosage from StanMemo. Usage is taken as stored, not computed as
                                // a difference.
                                MyNewRow["qd"] = strSumStartDegree;
                                MyNewRow["zd"] = strSumEndDegree;
                                MyNewRow["yl"] = strSumDosage;
                                MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "Price");
                            }
                            else
                            {
                                // Unmetered lines put the row's own start and end dates in the
                                // reading columns.
                                MyNewRow["qd"] = strFeesStateDate;
                                MyNewRow["zd"] = strFeesEndDate;

                                //***费用期间
                                if (strFeesEndDate != "")
                                {
                                    MyNewRow["qj"] = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");
                                }
                                else
                                {
                                    MyNewRow["qj"] = AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日");
                                }

                                // As in merge mode, Num prints with ㎡ appended except for
                                // community 100022. On this path an empty Num also gives a blank
                                // yl.
                                string strNum = AppGlobal.GetStanMemoValue(strStanMemo, "Num");
                                if (strNum != "")
                                {
                                    if (strCommID.ToString() != "100022")
                                    {
                                        strNum = strNum + "㎡";
                                        MyNewRow["yl"] = strNum;
                                    }
                                    else
                                    {
                                        MyNewRow["yl"] = "";
                                    }
                                }
                                else
                                {
                                    MyNewRow["yl"] = "";
                                }
                                MyNewRow["ddj"] = AppGlobal.GetStanMemoValue(strStanMemo, "StanAmount");
                            }

                            // je is this row's DueAmount, since deChargeAmount is not changed on
                            // this path.
                            MyNewRow["je"] = deChargeAmount.ToString();
                            MyRepTable.Rows.Add(MyNewRow);
                            MyRepTable.AcceptChanges();

                        }

                        // The index advances on every row in both modes, so the look-ahead in
                        // merge mode always reads the row right after the current one.
                        IRCount = IRCount + 1;
                    }

                    #endregion
                }

                //欠前费用
                strContioneres = " and IsCharge = 0 ";
                // Arrears are unpaid fees of this customer and this room with a positive
                // DebtsAmount, IsPrec null or 0, and an accounts due date strictly before the
                // window's start. The quote-doubled start date is reused here.
                strContioneres = strContioneres + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " and RoomID= " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                strContioneres = strContioneres + " and DebtsAmount > 0 ";
                strContioneres = strContioneres + " and AccountsDueDate < '" + strSqlStateDate + "' ";
                strContioneres += "  and isnull(IsPrec,0) = 0  ";



                // The arrears condition is passed through the SQLEx field of the fee filter
                // object, not as a method argument.
                DBComTables.Charges.TbHSPRFees MyFeesClass = new DBComTables.Charges.TbHSPRFees();
                MyFeesClass.SQLEx = strContioneres;

                DataTable MyLastDueTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_Fees_Base_Filter(ref MyFeesClass);

                if (MyLastDueTable.Rows.Count > 0)
                {
                    for (int j = 0; j < MyLastDueTable.Rows.Count; j++)
                    {
                        // Arrears are added up from DebtsAmount, the same column the filter
                        // condition tests.
                        deLastDue = deLastDue + AppGlobal.StrToDec(MyLastDueTable.Rows[j]["DebtsAmount"].ToString());
                    }
                }


                //****************************************************
                if (MyRepTable.Rows.Count > 0)
                {
                    // i is the page count, at seven lines per page rounded up. For example, 15
                    // lines give 15 / 7 + 1 = 3 pages holding 7, 7 and 1 lines, and 14 lines give
                    // exactly 2 pages.
                    int i = 0;
                    if (MyRepTable.Rows.Count % 7 == 0)
                    {
                        i = MyRepTable.Rows.Count / 7;
                    }
                    else
                    {
                        i = MyRepTable.Rows.Count / 7 + 1;
                    }

                    // deAddAmount is declared outside the page loop, so it is a running total
                    // across pages. On the last page it is the sum of every line's je, which
                    // equals deTotalPayAmount because each fee row's DueAmount goes into exactly
                    // one line.
                    decimal deAddAmount;
                    deAddAmount = 0;

                    for (int j = 0; j < i; j++)
                    {

                        // iRows is the exclusive end index of this page's lines, capped at the
                        // line count, so the last page may hold fewer than seven.
                        int iRows = (j + 1) * 7;
                        // IRCount restarts on each page, so tag suffixes run from 1 to 7 on every
                        // page.
                        int IRCount = 0;
                        StringBuilder sbData = new StringBuilder("");
                        // This layout produces no row commands, so sbDataCmd is stored empty with
                        // every page.
                        StringBuilder sbDataCmd = new StringBuilder("");
                        decimal deAdvAmount;
                        deAdvAmount = 0;

                        if (iRows > MyRepTable.Rows.Count)
                        {
                            iRows = MyRepTable.Rows.Count;
                        }


                        sbData.Append("<ROW>");

                        // The addressee joins CommName with the customer name from the first fee
                        // row, and every page repeats it.
                        sbData.Append("<yqr>致：" + System.Security.SecurityElement.Escape(CommName) + "  " + System.Security.SecurityElement.Escape(MyFeesTable.Rows[0]["CustName"].ToString()) + "</yqr>");
                        // Every page states the same request window, regardless of which lines it
                        // carries.
                        sbData.Append("<fyqj>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "至" + AppGlobal.StrToDate(FeesEndDate).ToString("yyyy年MM月dd日") + "</fyqj>");

                        // k covers this page's slice of MyRepTable. Page j holds lines j*7 up to
                        // iRows - 1.
                        for (int k = j * 7; k < iRows; k++)
                        {
                            IRCount = IRCount + 1;
                            strTmp = "fymc" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + System.Security.SecurityElement.Escape(MyRepTable.Rows[k]["fymc"].ToString()) + "</" + strTmp + ">");

                            strTmp = "qj" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["qj"].ToString() + "</" + strTmp + ">");

                            strTmp = "qd" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["qd"].ToString() + "</" + strTmp + ">");

                            strTmp = "zd" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["zd"].ToString() + "</" + strTmp + ">");

                            strTmp = "yl" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["yl"].ToString() + "</" + strTmp + ">");

                            strTmp = "dj" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["ddj"].ToString() + "</" + strTmp + ">");

                            strTmp = "je" + IRCount.ToString();
                            sbData.Append("<" + strTmp + ">" + MyRepTable.Rows[k]["je"].ToString() + "</" + strTmp + ">");

                            // Each line's je is parsed back with StrToDec and added to the running
                            // total shown on the last page.
                            deAddAmount = deAddAmount + AppGlobal.StrToDec(MyRepTable.Rows[k]["je"].ToString());
                        }



                        // Rows.Count is always above zero inside this block, so iIsEmpty is always 0
                        // here.
                        if (MyRepTable.Rows.Count > 0)
                        {
                            // iIsEmpty is passed unchanged to every stored page.
                            iIsEmpty = 0;
                        }
                        else
                        {
                            iIsEmpty = 1;
                        }




                        // Pads the page to seven lines with empty tags. On a full page the loop
                        // does not run.
                        for (int k = IRCount + 1; k <= 7; k++)
                        {
                            strTmp = "fymc" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "qj" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "qd" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "zd" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "yl" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "dj" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");

                            strTmp = "je" + k.ToString();
                            sbData.Append("<" + strTmp + "></" + strTmp + ">");
                        }

                        // The prepaid balance is looked up once per page with the community, the
                        // customer and 0 as the third argument. Only the first returned row's
                        // PrecAmount is used, and 0 is shown when nothing is returned.
                        DataTable MyPrecTable = new BusinessRule.TWBusinRule(LoginSQLConnStr).HSPR_PreCosts_Account_Filter(AppGlobal.StrToInt(strCommID), AppGlobal.StrToLong(strCustID), 0);

                        if (MyPrecTable.Rows.Count > 0)
                        {
                            deAdvAmount = AppGlobal.StrToDec(MyPrecTable.Rows[0]["PrecAmount"].ToString());
                        }

                        // Only the last page carries the totals. With a single page, i == 1 makes
                        // that page the last, so both branches write the same tags.
                        if (i == 1)
                        {
                            decimal deTotalReceiptTotal2;
                            deTotalReceiptTotal2 = 0;

                            // Example: lines totalling 300 with arrears of 50 give bcyj 300,
                            // bcyjdx 300, qqqf 50 and ljyj 350. The prepaid balance is shown
                            // separately and is not subtracted.
                            deTotalReceiptTotal2 = deAddAmount + deLastDue;

                            sbData.Append("<bcyj>" + deAddAmount + "</bcyj>");//本次应收
                            sbData.Append("<bcyjdx>" + deAddAmount + "</bcyjdx>");//本次应交
                            sbData.Append("<qqqf>" + deLastDue + "</qqqf>");//前欠费
                            sbData.Append("<ljyj>" + deTotalReceiptTotal2.ToString() + "</ljyj>");//累计应交            
                            sbData.Append("<yjye>" + deAdvAmount + "</yjye>");//预交余额
                            sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                            // On the last page the signature joins CorpName and strInscribeName.
                            // Earlier pages show only strInscribeName.
                            sbData.Append("<xqmc>" + CorpName + " " + strInscribeSign + "</xqmc>");//小区名称
                            sbData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");//拟印日

                        }
                        else
                        {
                            if (j + 1 == i)
                            {
                                decimal deTotalReceiptTotal2;
                                deTotalReceiptTotal2 = 0;

                                deTotalReceiptTotal2 = deAddAmount + deLastDue;

                                sbData.Append("<bcyj>" + deAddAmount + "</bcyj>");//本次应收
                                sbData.Append("<bcyjdx>" + deAddAmount + "</bcyjdx>");//本次应交
                                sbData.Append("<qqqf>" + deLastDue + "</qqqf>");//前欠费
                                sbData.Append("<ljyj>" + deTotalReceiptTotal2.ToString() + "</ljyj>");//累计应交            
                                sbData.Append("<yjye>" + deAdvAmount + "</yjye>");//预交余额
                                sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                                sbData.Append("<xqmc>" + CorpName + " " + strInscribeSign + "</xqmc>");//小区名称
                                sbData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");//拟印日

                            }
                            else
                            {


                                // Pages before the last keep the total tags but leave them empty,
                                // while still carrying the printed text, signature and issue date.
                                sbData.Append("<bcyj></bcyj>");//本次应收
                                sbData.Append("<bcyjdx></bcyjdx>");//本次应交
                                sbData.Append("<qqqf></qqqf>");//前欠费
                                sbData.Append("<ljyj></ljyj>");//累计应交            
                                sbData.Append("<yjye></yjye>");//预交余额
                                sbData.Append("<wznr>" + System.Security.SecurityElement.Escape(PrintContent) + "</wznr>");//文字内容
                                sbData.Append("<xqmc>" + strInscribeSign + "</xqmc>");//小区名称
                                sbData.Append("<nyr>" + DateTime.Now.ToShortDateString() + "</nyr>");//拟印日


                            }
                        }

                        // Each page is a complete <ROW> with its own header, seven line slots and
                        // footer, and is stored separately.
                        sbData.Append("</ROW>");

                        MyFeesTable.Dispose();


                        // The condition is tested against the total of all fee rows, so every page
                        // of a notice is stored or none is. With "<" or any other unlisted
                        // symbol, nothing is stored.
                        if (strCompSymbol.ToString() != "" && deAmount.ToString() != "")
                        {
                            // Example: with "=" and deAmount 350, a notice whose fee rows add up
                            // to 350 is stored page by page. Arrears and the prepaid balance do
                            // not count toward the compared total.
                            switch (strCompSymbol)
                            {
                                case "<>":	// 不等于					
                                    if (deTotalPayAmount != deAmount)
                                    {
                                        // The literal 1 and iIsEmpty are passed unchanged for every
                                        // page, and each page that meets the condition is stored
                                        // as its own notice.
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">=":	// 大大于等于								
                                    if (deTotalPayAmount >= deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case ">":	// 大于							
                                    if (deTotalPayAmount > deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                case "=":	// 等于							
                                    if (deTotalPayAmount == deAmount)
                                    {
                                        InsertReportPayment(AppGlobal.StrToInt(strCommID), FeesStateDate, FeesEndDate, UserCode, strCustID, strRoomID, sbData.ToString(), sbDataCmd.ToString(), iIsEmpty, 1, UseRepID, LoginSQLConnStr);
                                    }
                                    break;
                                // Unlisted symbols fall through here, so no page of the notice is
                                // stored.
                                default:
                                    break;
                            }
                        }
                    }//for 循环
                }
            }

        }//CrePaymentRepName_Cust1215

    }
}
