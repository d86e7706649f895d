/*
 * Builds and stores the data for one arrears reminder notice for a customer and room. It filters
 * their unpaid receivables through a SQL condition string and totals debt and late fees. It also
 * finds the earliest fee date and writes these values into a ROW markup string, which is saved
 * through the business rule insert. Nothing is saved when the filter returns no rows.
 */
using BusinessRule;
using DBComTables.Charges;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ReportWebService
{
    public partial class RepRecInterFaceMethod: RepRecInterFace
    {
        /// <summary>
        /// 生成欠费催缴通知单数据（根据客户ID）
        /// </summary>
        public void CreateArrearageReport(string LoginSQLConnStr, string strCustID, string strRoomID, string strCommID, string strCorpID, string FeesStateDate, string PrintContent, 
            string IsProperty,string strCostIDs, string CorpName,string CommName,string UserCode, string strImage, string strInscribeName)
        {

            // vhjje gathers debt plus late fee for every row, while vznj gathers the late fee
            // alone.
            decimal vhjje = 0; 
            decimal vznj = 0;
            string vFreeDate = "";
            string vDate = "";
            long nCustID = AppGlobal.StrToLong(strCustID);
            long nRoomID = AppGlobal.StrToLong(strRoomID);
            System.Text.StringBuilder ReData = new System.Text.StringBuilder("");
            System.Text.StringBuilder CommandData = new System.Text.StringBuilder("");
            ReData.Append("<ROW>");

			ReData.Append("<lxdh>" + System.Security.SecurityElement.Escape(PrintContent) +"</lxdh>");
			ReData.Append("<bt>"+ CorpName + System.Security.SecurityElement.Escape(CommName) +"催缴通知单</bt>");

			vhjje = 0;
            string sWhere = "";
            // Quotes in FeesStateDate are doubled before it is placed in the condition, and only
            // receivables due strictly before that date are kept.
            sWhere = sWhere + " and a.AccountsDueDate < '" + (FeesStateDate ?? "").Replace("'", "''") + "'  "; //增加判断应收账款应收款日期
            sWhere += " and isnull(a.IsFreeze,0)=0 ";
            sWhere += " and isnull(a.IsPrec,0) = 0 ";
            // When IsProperty is "2" there is no IsProperty filter; any other value filters on its
            // integer form.
            if (IsProperty != "2")
            {
                sWhere = sWhere + " And   isnull(a.IsProperty,0)= " + AppGlobal.StrToInt(IsProperty).ToString() + " ";
            }

            // The IN clause is added only for a non-empty cost list, so an empty list keeps every
            // cost.
            if (!string.IsNullOrEmpty(strCostIDs))
            {
                sWhere = sWhere + " and a.CostID in (" + ToIdList(strCostIDs) + ")";
            }

            DataTable myTemp = new TWBusinRule(LoginSQLConnStr).HSPR_Fees_Arrearage_ReceiveFilter(AppGlobal.StrToInt(strCommID), nCustID, nRoomID, sWhere);
            if (myTemp.Rows.Count > 0)
            {
                // Customer name and room sign come from the first row only.
                ReData.Append("<yqr>" + System.Security.SecurityElement.Escape(myTemp.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(myTemp.Rows[0]["RoomSign"].ToString()) + ")</yqr>");
                ReData.Append("<yqr2>" + System.Security.SecurityElement.Escape(myTemp.Rows[0]["CustName"].ToString()) + "(" + System.Security.SecurityElement.Escape(myTemp.Rows[0]["RoomSign"].ToString()) + ")</yqr2>");

                // The earliest date starts as the first row's FeesDueDate and can only move
                // earlier in the loop.
                vFreeDate = myTemp.Rows[0]["FeesDueDate"].ToString();
                foreach (DataRow myrow in myTemp.Rows)
                {
                    vznj = vznj + AppGlobal.StrToDec(myrow["LateFeeAmount"].ToString());
                    // Late fees count toward both totals: a row with debt 100 and late fee 5 adds
                    // 105 to hjje and 5 to znj.
                    vhjje = vhjje + AppGlobal.StrToDec(myrow["DebtsAmount"].ToString()) + AppGlobal.StrToDec(myrow["LateFeeAmount"].ToString());
                    // A row's FeesStateDate is used when it is not blank, otherwise its
                    // FeesDueDate; the earlier of this and the current earliest date is kept.
                    if (myrow["FeesStateDate"].ToString() != "")
                    {
                        vDate = myrow["FeesStateDate"].ToString();
                    }
                    else
                    {
                        vDate = myrow["FeesDueDate"].ToString();
                    }

                    if (DateTime.Compare(AppGlobal.StrToDate(vDate), AppGlobal.StrToDate(vFreeDate)) < 0)
                    {
                        vFreeDate = vDate;
                    }
                }
                // The notice runs from the earliest fee date to FeesStateDate, both in
                // year-month-day Chinese form.
                ReData.Append("<ksrq>" + AppGlobal.StrToDate(vFreeDate).ToString("yyyy年MM月dd日") + "</ksrq>");
                ReData.Append("<jsrq>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "</jsrq>");
                ReData.Append("<hjje>"+Math.Round(vhjje, 2).ToString()+"</hjje>");
                ReData.Append("<znj>" + Math.Round(vznj, 2).ToString() + "</znj>");
                ReData.Append("<xqmc>" + System.Security.SecurityElement.Escape(CommName) + "</xqmc>");
                ReData.Append("<dwmc>" + CorpName + "</dwmc>");
                ReData.Append("<nyr>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr>");

                // The second set of tags repeats the same values, so the same data appears twice
                // in the row.
                ReData.Append("<ksrq2>" + AppGlobal.StrToDate(vFreeDate).ToString("yyyy年MM月dd日") + "</ksrq2>");
                ReData.Append("<jsrq2>" + AppGlobal.StrToDate(FeesStateDate).ToString("yyyy年MM月dd日") + "</jsrq2>");
                ReData.Append("<hjje2>" + Math.Round(vhjje, 2).ToString() + "</hjje2>");
                ReData.Append("<znj2>" + Math.Round(vznj, 2).ToString() + "</znj2>");
                ReData.Append("<xqmc2>" + System.Security.SecurityElement.Escape(CommName) + "</xqmc2>");
                ReData.Append("<dwmc2>" + CorpName + "</dwmc2>");
                ReData.Append("<nyr2>" + DateTime.Now.ToString("yyyy年MM月dd日") + "</nyr2>");
				ReData.Append("</ROW>");

				TbReportArrearage model = new TbReportArrearage();

                model.CommID = AppGlobal.StrToInt(strCommID);
                // The model is passed to the insert by reference, so the call may change its
                // fields such as RepID.
                model.RepID = 0;
                model.PrintDate = DateTime.Now.ToString("yyyy-MM-dd");
                model.FeesStateDate = FeesStateDate;
                model.UserCode = UserCode;
                model.RoomID = nRoomID;
                model.CustID = nCustID;

                model.Rowdata = ReData.ToString();
                // Nothing is ever appended to CommandData, so an empty string is stored.
                model.CommandData = CommandData.ToString();
                model.CreateMode = 1;
                new TWBusinRule(LoginSQLConnStr).Report_Arrearage_Base_Insert(ref model);
            }
            // The table is disposed whether or not any rows were found.
            myTemp.Dispose();            
        }
    }
}
