/*
 * Wraps receipt queries, print-detail lookups, refund and audit filters, and the writes that store
 * receipt, pre-receipt, arrearage and payment report data, each as a single stored-procedure call.
 * The filter methods build a DbParamters, run DAccess.DataTable and return its rows. The methods
 * that write run DAccess.Excute and return nothing; the report inserts also write nothing back
 * into their ref models. Every method disposes DAccess as its last step, and an exception from
 * DAccess skips that step. Report payloads (Rowdata, CommandData) are typed NText, while codes and
 * date strings use size 50.
 */
using System;
using System.Data;

namespace BusinessRule
{
    public partial class TWBusinRule
    {
        /// <summary>
        /// 收款收据过滤
        /// </summary>
        public DataTable HSPR_FeesReceipts_Base_Filter(ref DBComTables.Charges.TbHSPRFeesReceipts model)
        {
            // Only model.ReceID is sent. The ref model is read but never written, so the DataTable
            // is the method's sole output.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesReceipts_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ReceID";
            parameter.Add("ReceID", model.ReceID, SqlDbType.BigInt);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预交款收据过滤
        /// </summary>
        public DataTable HSPR_AdvanceFeesReceipts_Base_Filter(ref DBComTables.Charges.TbHSPRAdvanceFeesReceipts model)
        {
            // Has the same shape as HSPR_FeesReceipts_Base_Filter: a single BigInt @ReceID taken
            // from model, and no SQLEx.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_AdvanceFeesReceipts_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ReceID";
            parameter.Add("ReceID", model.ReceID, SqlDbType.BigInt);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据明细过滤
        /// </summary>
        public DataTable HSPR_FeesReceipts_DetailFilter(string SQLEx)
        {
            // Detail rows are selected purely by the SQLEx the caller built, which is sent with
            // size 4000 as the only parameter.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesReceipts_DetailFilter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据缴费方式过滤
        /// </summary>
        public DataTable HSPR_FeesReceiptsMode_Filter(string SQLEx)
        {
            // Takes the same single-string form as the detail filter above and calls a different
            // procedure. No model is involved, so a null SQLEx is passed straight to Add.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesReceiptsMode_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据打印明细
        /// </summary>
        public DataTable HSPR_New_FeesReceipts_DetailFilter(int CommID, long ReceID, int ReceiptType)
        {
            // This method and the next three share the same signature and parameter list; only the
            // procedure name differs, so the caller picks the print layout by picking the method.
            // For example, CommID 12, ReceID 1001 and ReceiptType 2 are sent as Int 12, BigInt
            // 1001 and Int 2.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_New_FeesReceipts_DetailFilter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@ReceID,@ReceiptType";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            // ReceiptType is passed through unchanged with no range check, so any value the caller
            // gives reaches the procedure.
            parameter.Add("ReceiptType", ReceiptType, SqlDbType.Int);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据打印明细(抄表度数)
        /// </summary>
        public DataTable HSPR_New_FeesReceipts_Detail_CDDSFilter(int CommID, long ReceID, int ReceiptType)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_New_FeesReceipts_Detail_CDDSFilter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@ReceID,@ReceiptType";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            parameter.Add("ReceiptType", ReceiptType, SqlDbType.Int);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据打印明细(水电度数分页)
        /// </summary>
        public DataTable HSPR_New_FeesReceipts_Detail_SDDSFP_Filter(int CommID, long ReceID, int ReceiptType)
        {
            // Takes the same three inputs as the other print-detail methods; only the procedure it
            // runs is different.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_New_FeesReceipts_Detail_SDDSFP_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@ReceID,@ReceiptType";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            parameter.Add("ReceiptType", ReceiptType, SqlDbType.Int);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据打印明细(水电度数合并)
        /// </summary>
        public DataTable HSPR_NewFeesReceipts_Detail_SDDSFHY_Filter(int CommID, long ReceID, int ReceiptType)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            // This is the last of the four print-detail methods with the same signature, and again
            // the procedure name is the only difference.
            parameter.CommandText = "Proc_HSPR_NewFeesReceipts_Detail_SDDSFHY_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@ReceID,@ReceiptType";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            parameter.Add("ReceiptType", ReceiptType, SqlDbType.Int);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据预交冲抵金额过滤
        /// </summary>
        public DataTable Proc_HSPR_FeesReceipts_NewPrecAmount_Filter(string SQLEx)
        {
            // Although its name starts with Proc_, this is an ordinary C# wrapper like the others,
            // forwarding SQLEx to the procedure of the same name.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesReceipts_NewPrecAmount_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 收据打印历史过滤
        /// </summary>
        public DataTable HSPR_PrintReceiptsHis_Filter(ref DBComTables.Charges.TbHSPRPrintReceiptsHis model)
        {
            // Reads only model.SQLEx. A null model throws NullReferenceException before the
            // connection is used.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PrintReceiptsHis_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 退款收据过滤
        /// </summary>
        public DataTable HSPR_RefundFeesReceipts_Filter(ref DBComTables.Charges.TbHSPRRefundFeesReceipts model)
        {
            // Like the print-history filter, it reads only model.SQLEx and leaves the ref model
            // unchanged.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_RefundFeesReceipts_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 退款审核过滤
        /// </summary>
        public DataTable HSPR_RefundFeesAuditing_Filter(string SQLEx)
        {
            // Takes the SQLEx string directly instead of through a model, unlike
            // HSPR_RefundFeesReceipts_Filter above, though both send one @SQLEx.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_RefundFeesAuditing_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 退款收据打印次数加一
        /// </summary>
        public void HSPR_RefundFees_UpdateTimes(long ReceID, string UserCode)
        {
            // Runs without reading any result. ReceID identifies the refund receipt and is sent as
            // a BigInt, and UserCode is sent with size 50. No count is read, changed or returned
            // in C#.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_RefundFees_UpdateTimes";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ReceID,@UserCode";
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            parameter.Add("UserCode", UserCode, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 预交退款审核过滤
        /// </summary>
        public DataTable HSPR_PrecRefundAudit_Filter(ref DBComTables.Charges.TbHSPRPrecRefundAudit model)
        {
            // Reads only model.SQLEx from the pre-payment refund audit model; nothing is written
            // back to it.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PrecRefundAudit_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预交款收据报表新增
        /// </summary>
        public void HSPR_Report_PreReceipt_Insert(ref DBComTables.Charges.TbReportPreReceipt model)
        {
            // Seven fields from model are sent in ProcParamters order. The short text fields use
            // size 50 and the two payload fields use NText. The method writes nothing back to
            // model and returns nothing.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Report_PreReceipt_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@PrintDate,@UserCode,@IsEmpty,@BillsSign,@Rowdata,@CommandData";
            parameter.Add("CommID", model.CommID, SqlDbType.Int);
            parameter.Add("PrintDate", model.PrintDate, 50);
            parameter.Add("UserCode", model.UserCode, 50);
            // IsEmpty is sent as an Int exactly as it was set on model; it is not derived from
            // Rowdata here.
            parameter.Add("IsEmpty", model.IsEmpty, SqlDbType.Int);
            parameter.Add("BillsSign", model.BillsSign, 50);
            parameter.Add("Rowdata", model.Rowdata, SqlDbType.NText);
            parameter.Add("CommandData", model.CommandData, SqlDbType.NText);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 收据报表新增
        /// </summary>
        public void Report_Receipt_Base_Insert(ref DBComTables.Charges.TbReportReceipt model)
        {
            // Eleven model fields map one-to-one to parameters, starting with RepID; an unset
            // RepID is sent as 0.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_Receipt_Base_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@RepID,@CommID,@PrintDate,@CustID,@RoomID,@PrintTimes,@UserCode,@BillsSign,@Rowdata,@CommandData,@IsEmpty";
            parameter.Add("RepID", model.RepID, SqlDbType.BigInt);
            parameter.Add("CommID", model.CommID, SqlDbType.Int);
            parameter.Add("PrintDate", model.PrintDate, 50);
            parameter.Add("CustID", model.CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", model.RoomID, SqlDbType.BigInt);
            // PrintTimes is sent as the caller set it; no counter is read or incremented in C#.
            parameter.Add("PrintTimes", model.PrintTimes, SqlDbType.Int);
            parameter.Add("UserCode", model.UserCode, 50);
            parameter.Add("BillsSign", model.BillsSign, 50);
            parameter.Add("Rowdata", model.Rowdata, SqlDbType.NText);
            parameter.Add("CommandData", model.CommandData, SqlDbType.NText);
            parameter.Add("IsEmpty", model.IsEmpty, SqlDbType.Int);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 删除该用户在本小区之前生成的收据报表
        /// </summary>
        public void Report_Receipt_Base_DeleteMain(int CommID, string UserCode)
        {
            // Takes only CommID and UserCode; for example, CommID 12 and UserCode "u01" are sent
            // as Int 12 and a size-50 string. It returns nothing, and when it runs relative to
            // Report_Receipt_Base_Insert is left to the caller.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_Receipt_Base_DeleteMain";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@UserCode";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("UserCode", UserCode, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 欠费报表新增
        /// </summary>
        public void Report_Arrearage_Base_Insert(ref DBComTables.Charges.TbReportArrearage model)
        {
            // Ten model fields map one-to-one in list order. It sends FeesStateDate but no end
            // date and no IsEmpty, unlike the payment report insert below.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_Arrearage_Base_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@RepID,@CommID,@PrintDate,@FeesStateDate,@UserCode,@CustID,@RoomID,@Rowdata,@CommandData,@CreateMode";
            parameter.Add("RepID", model.RepID, SqlDbType.BigInt);
            parameter.Add("CommID", model.CommID, SqlDbType.Int);
            parameter.Add("PrintDate", model.PrintDate, 50);
            parameter.Add("FeesStateDate", model.FeesStateDate, 50);
            parameter.Add("UserCode", model.UserCode, 50);
            parameter.Add("CustID", model.CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", model.RoomID, SqlDbType.BigInt);
            parameter.Add("Rowdata", model.Rowdata, SqlDbType.NText);
            parameter.Add("CommandData", model.CommandData, SqlDbType.NText);
            // CreateMode is passed through as an Int without any interpretation here.
            parameter.Add("CreateMode", model.CreateMode, SqlDbType.Int);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 缴款通知报表新增
        /// </summary>
        public void Report_Payment_Base_Insert(ref DBComTables.Charges.TbReportPayment model)
        {
            // Twelve parameters go in list order. UseRepID is sent as a BigInt, no RepID is sent,
            // and FeesStateDate and FeesEndDate both go in as size-50 strings.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_Payment_Base_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@PrintDate,@FeesStateDate,@FeesEndDate,@UserCode,@CustID,@RoomID,@Rowdata,@CommandData,@IsEmpty,@CreateMode,@UseRepID";
            parameter.Add("CommID", model.CommID, SqlDbType.Int);
            parameter.Add("PrintDate", model.PrintDate, 50);
            parameter.Add("FeesStateDate", model.FeesStateDate, 50);
            parameter.Add("FeesEndDate", model.FeesEndDate, 50);
            parameter.Add("UserCode", model.UserCode, 50);
            parameter.Add("CustID", model.CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", model.RoomID, SqlDbType.BigInt);
            parameter.Add("Rowdata", model.Rowdata, SqlDbType.NText);
            parameter.Add("CommandData", model.CommandData, SqlDbType.NText);
            parameter.Add("IsEmpty", model.IsEmpty, SqlDbType.Int);
            parameter.Add("CreateMode", model.CreateMode, SqlDbType.Int);
            parameter.Add("UseRepID", model.UseRepID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            // As in every method in this file, Dispose follows the Excute call, so the connection
            // is released only after the insert has run.
            this.Dispose();
        }
    }
}
