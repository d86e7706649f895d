/*
 * Wraps queries for fees, prepayments, rooms, parking handover and meter readings as
 * stored-procedure calls. Each method builds a fresh DbParamters, names the procedure, and lists
 * the parameter names in ProcParamters in the same order as the Add calls that follow. It then
 * runs the call through the shared DAccess and calls Dispose before returning. Every method except
 * HSPR_FeesConSign_UpdateReport returns the procedure's rows as a DataTable; that one runs Excute
 * and returns nothing. An exception thrown by DAccess propagates to the caller before Dispose
 * runs.
 */
using System;
using System.Data;

namespace BusinessRule
{
    public partial class TWBusinRule
    {
        /// <summary>
        /// 含滞纳金的费用过滤
        /// </summary>
        public DataTable HSPR_ContributionsFeesWithLateFee_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            // Has the same single-@SQLEx shape as HSPR_ContributionsFees_Filter below; only the
            // procedure name differs. The caller therefore chooses the late-fee variant purely by
            // which of the two methods it invokes.
            parameter.CommandText = "Proc_HSPR_ContributionsFeesWithLateFee_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            // The filter text is neither checked nor altered here. Whatever string the caller
            // built is sent as declared, with size 4000, the same size every SQLEx parameter in
            // this file uses.
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 费用过滤
        /// </summary>
        public DataTable HSPR_ContributionsFees_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_ContributionsFees_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 客户入住过滤
        /// </summary>
        public DataTable HSPR_CustomerLive_Base_Filter(ref DBComTables.House.TbHSPRCustomerLive model)
        {
            // model arrives by ref, but only model.SQLEx is read and model is never reassigned, so
            // the caller's object stays as it was. A null model throws NullReferenceException at
            // model.SQLEx, before any database call is made.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_CustomerLive_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 托收收据明细过滤
        /// </summary>
        public DataTable HSPR_FeesConSignDetail_Base_Filter(ref DBComTables.Charges.TbHSPRFeesConSignDetail model)
        {
            // Follows the same model-based pattern as the customer-live filter: SQLEx is the only
            // value read from model.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesConSignDetail_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 托收收据过滤
        /// </summary>
        public DataTable HSPR_FeesConSign_Base_Filter(ref DBComTables.Charges.TbHSPRFeesConSign model)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesConSign_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            // Two inputs go in, in the order ReceID then SQLEx, matching the Add calls below. For
            // example, ReceID 1001 is sent as BigInt 1001 next to the SQLEx text. Both are always
            // sent, even when one is still at its default of 0 or null.
            parameter.ProcParamters = "@ReceID,@SQLEx";
            parameter.Add("ReceID", model.ReceID, SqlDbType.BigInt);
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 写入托收收据的报表数据
        /// </summary>
        public void HSPR_FeesConSign_UpdateReport(long ReceID, string Rowdata, string CommandData)
        {
            // This method writes rather than reads. DAccess.Excute runs the procedure and no
            // result comes back, so the only sign of success is that no exception was thrown.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesConSign_UpdateReport";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ReceID,@Rowdata,@CommandData";
            parameter.Add("ReceID", ReceID, SqlDbType.BigInt);
            // Both payload strings go through the size overload with the value 16.
            parameter.Add("Rowdata", Rowdata, 16);
            parameter.Add("CommandData", CommandData, 16);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// 费用明细过滤
        /// </summary>
        public DataTable HSPR_FeesDetail_Base_Filter(ref DBComTables.Charges.TbHSPRFeesDetail model)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_FeesDetail_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 客户或房屋的欠费过滤
        /// </summary>
        public DataTable HSPR_Fees_Arrearage_ReceiveFilter(int CommID, long CustID, long RoomID, string SQLEx)
        {
            // Community, customer and room are sent as separate values alongside SQLEx. The method
            // does not choose between CustID and RoomID, so both reach the procedure exactly as
            // given. For example, CustID 0 and RoomID 305 are sent as 0 and 305.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Fees_Arrearage_ReceiveFilter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@CustID,@RoomID,@SQLEx";
            // CommID is a C# int sent as SqlDbType.Int, while CustID and RoomID are longs sent as
            // BigInt. Each C# type therefore matches the width of its SQL type.
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("CustID", CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 费用过滤
        /// </summary>
        public DataTable HSPR_Fees_Base_Filter(ref DBComTables.Charges.TbHSPRFees model)
        {
            // Sends only model.SQLEx. The model-based and string-based fee filters both end up
            // sending one @SQLEx of size 4000.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Fees_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 期间内按费用项目汇总的抄表费用
        /// </summary>
        public DataTable HSPR_Fees_MeterFilter(int CommID, long CustID, long RoomID, string FeesStateDate, string FeesEndDate)
        {
            // Takes five inputs in a fixed order: community, customer, room, and a period given by
            // two date strings.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Fees_MeterFilter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@CustID,@RoomID,@FeesStateDate,@FeesEndDate";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("CustID", CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            // The period bounds are strings of size 50 and are not parsed here. Their format, and
            // whether the start comes before the end, are not checked in C#.
            parameter.Add("FeesStateDate", FeesStateDate, 50);
            parameter.Add("FeesEndDate", FeesEndDate, 50);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 费用汇总过滤
        /// </summary>
        public DataTable HSPR_Fees_Summary_Filter(string SQLEx)
        {
            // This summary query returns the procedure's rows unchanged; no grouping or totalling
            // happens in C#.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Fees_Summary_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预收冲抵明细过滤
        /// </summary>
        public DataTable HSPR_OffsetPreDetail_Base_Filter(ref DBComTables.Charges.TbHSPROffsetPreDetail model)
        {
            // Sends only model.SQLEx from the offset-detail model.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_OffsetPreDetail_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 车位交接过滤
        /// </summary>
        public DataTable HSPR_ParkingHand_Base_Filter(ref DBComTables.HSPR.TbHSPRParkingHand model)
        {
            // Sends only model.SQLEx from the parking-handover model; a null model throws before
            // the call.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_ParkingHand_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预收费用明细过滤
        /// </summary>
        public DataTable HSPR_PreCostsDetail_Base_Filter(ref DBComTables.Charges.TbHSPRPreCostsDetail model)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PreCostsDetail_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预存款(可冲抵)余额
        /// </summary>
        public DataTable HSPR_PreCostsIsPrec_Account_Filter(int CommID, long CustID, long RoomID)
        {
            // Takes the same three identifiers as HSPR_PreCosts_Account_Filter below but calls a
            // different procedure. Neither method takes an SQLEx filter.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PreCostsIsPrec_Account_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@CustID,@RoomID";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("CustID", CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预收款收款方式过滤
        /// </summary>
        public DataTable HSPR_PreCostsReceiptsMode_Filter(string SQLEx)
        {
            // Takes the filter as a plain string rather than through a model and sends it as the
            // single @SQLEx.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PreCostsReceiptsMode_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 预收款余额
        /// </summary>
        public DataTable HSPR_PreCosts_Account_Filter(int CommID, long CustID, long RoomID)
        {
            // The balance is looked up only by CommID, CustID and RoomID. The DataTable is
            // returned as it comes, so no total is computed in C#.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_PreCosts_Account_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@CustID,@RoomID";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("CustID", CustID, SqlDbType.BigInt);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 房屋过滤
        /// </summary>
        public DataTable HSPR_Room_Base_Filter(ref DBComTables.House.TbHSPRRoom model)
        {
            // RoomID and SQLEx are both taken from model and sent in that order. RoomID is sent
            // even when it is still 0.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Room_Base_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@RoomID,@SQLEx";
            parameter.Add("RoomID", model.RoomID, SqlDbType.BigInt);
            parameter.Add("SQLEx", model.SQLEx, 4000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 房屋期间内的抄表结果
        /// </summary>
        public DataTable Report_PaymentMeterResult_Filter(int CommID, long RoomID, string MeterStartDate, string MeterEndDate)
        {
            // Returns room-level meter results for a period. Unlike HSPR_Fees_MeterFilter it takes
            // no CustID, and the dates are sent as MeterStartDate and MeterEndDate, strings of
            // size 50.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_PaymentMeterResult_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@RoomID,@MeterStartDate,@MeterEndDate";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            parameter.Add("MeterStartDate", MeterStartDate, 50);
            parameter.Add("MeterEndDate", MeterEndDate, 50);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 房屋期间内分摊的公共抄表结果
        /// </summary>
        public DataTable Report_PaymentPubicMeterResult_Filter(int CommID, long RoomID, string MeterStartDate, string MeterEndDate)
        {
            // Takes exactly the same parameters as Report_PaymentMeterResult_Filter; only the
            // procedure name differs. The same arguments can therefore be passed to both to get
            // both result sets.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Report_PaymentPubicMeterResult_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID,@RoomID,@MeterStartDate,@MeterEndDate";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("RoomID", RoomID, SqlDbType.BigInt);
            parameter.Add("MeterStartDate", MeterStartDate, 50);
            parameter.Add("MeterEndDate", MeterEndDate, 50);
            DataTable dt = DAccess.DataTable(parameter);
            // As in every method in this file, Dispose comes last, after the result is already
            // held in dt.
            this.Dispose();
            return dt;
        }
    }
}
