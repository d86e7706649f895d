/*
 * Wraps a set of stored procedures that maintain voucher reference data: lookup lists such as
 * accounting subjects, cash flows, banks, tax and cost centers, and the configuration rows that
 * link them. Every method follows one shape: it builds a KernelDev DbParamters object, names a
 * procedure called "Proc_" plus the method's own name, adds typed parameters, runs it through
 * DAccess, and then calls Dispose on this object. Filter methods return the DataTable that
 * DAccess.DataTable produces, while Delete and Insert methods use DAccess.Excute and return
 * nothing. Most groups come as Delete by key, Insert and Filter.
 */
using System;
using System.Data;

namespace BusinessRule
{
    public partial class TWBusinRule
    {
        /// <summary>
        /// 转换客户类型过滤表
        /// </summary>
        public DataTable UFJDVoucher_CustType_Filter(string SQLEx)
        {
            // A new parameter object is built on every call, so no parameter state carries over
            // between methods or between calls on the same instance.
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            // The procedure name is always "Proc_" followed by this method's name, so renaming a
            // method here does not rename the procedure it calls; the two must be changed
            // together.
            parameter.CommandText = "Proc_UFJDVoucher_CustType_Filter";
            // StoredProcedure makes CommandText a procedure name rather than SQL text to be
            // parsed.
            parameter.CommandType = CommandType.StoredProcedure;
            // ProcParamters lists the same names as the Add calls below, in the same order, each
            // with an @ prefix; when a parameter is added or removed, both places need the change.
            parameter.ProcParamters = "@SQLEx";
            // The caller's SQLEx string is passed through unchanged as the only parameter, so
            // whatever condition it carries is interpreted by the stored procedure, not here. Text
            // values are added with an integer third argument, here 1000, while numeric values
            // elsewhere are added with an explicit SqlDbType.
            parameter.Add("SQLEx", SQLEx, 1000);
            // The table is kept in a local so that Dispose can run before it is returned; the
            // caller gets whatever columns the procedure selects.
            DataTable dt = DAccess.DataTable(parameter);
            // Dispose runs on this object at the end of every method, so an instance is used for
            // one call; if the DAccess call throws, the exception reaches the caller and this line
            // is not reached.
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Removes one fitemss row by its IID, which is sent as BigInt so the full range of a C#
        /// long is carried.
        /// </summary>
        public void UFJDVoucher_Fitemss_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Fitemss_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            // Excute's result is not passed back, so the caller cannot tell from this method
            // whether any row matched the IID.
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a fitemss row; the caller supplies the IID, the same key that
        /// UFJDVoucher_Fitemss_Delete later takes, so this method does not produce a key itself.
        /// </summary>
        public void UFJDVoucher_Fitemss_Insert(long IID, string OrganCode, int CommID,
            string FitemssCode, string FitemssName, string FitemCode)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Fitemss_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // Six names in the same order as the six Add calls that follow.
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@FitemssCode,@FitemssName,@FitemCode";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            // OrganCode is sent with length 20 in every Insert that takes it, and CommID always as
            // Int, so these two values are handled the same way across all the groups here.
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("FitemssCode", FitemssCode, 20);
            parameter.Add("FitemssName", FitemssName, 100);
            parameter.Add("FitemCode", FitemCode, 20);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Reads fitemss rows using the caller's SQLEx string, passed unchanged with length 1000 as
        /// in every Filter method here.
        /// </summary>
        public DataTable UFJDVoucher_Fitemss_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Fitemss_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes an accounting subject row by IID, with the same BigInt key handling as the other
        /// Delete methods.
        /// </summary>
        public void UFJDVoucher_AccSubj_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_AccSubj_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds an accounting subject row with seven parameters; subject code and name are sent
        /// with length 50, the display name with 200 and the subject type with 20.
        /// </summary>
        public void UFJDVoucher_AccSubj_Insert(long IID, string OrganCode, int CommID,
            string SubjCode, string SubjName, string DispName, string SubjType)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_AccSubj_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // Seven names, matching the seven Add calls below in order.
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@SubjCode,@SubjName,@DispName,@SubjType";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("SubjCode", SubjCode, 50);
            parameter.Add("SubjName", SubjName, 50);
            parameter.Add("DispName", DispName, 200);
            parameter.Add("SubjType", SubjType, 20);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns accounting subject rows selected by the procedure from the SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_AccSubj_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_AccSubj_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a cash flow row by its IID.
        /// </summary>
        public void UFJDVoucher_CashFlow_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CashFlow_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a cash flow row; CashFlowID is a string here, sent with length 30, not a numeric
        /// key.
        /// </summary>
        public void UFJDVoucher_CashFlow_Insert(long IID, string OrganCode, int CommID,
            string CashFlowCode, string CashFlowName, string CashFlowID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CashFlow_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@CashFlowCode,@CashFlowName,@CashFlowID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            // Code and name use lengths 20 and 100, the same sizes as the fitemss code and name
            // above.
            parameter.Add("CashFlowCode", CashFlowCode, 20);
            parameter.Add("CashFlowName", CashFlowName, 100);
            parameter.Add("CashFlowID", CashFlowID, 30);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns cash flow rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_CashFlow_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CashFlow_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a Dsign row by IID.
        /// </summary>
        public void UFJDVoucher_Dsign_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Dsign_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a Dsign row; DsignSeq is taken as a string with length 10 rather than as a number,
        /// so any ordering by it depends on how the procedure treats text.
        /// </summary>
        public void UFJDVoucher_Dsign_Insert(long IID, string OrganCode, int CommID,
            string DsignSeq, string DsignName)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Dsign_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@DsignSeq,@DsignName";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("DsignSeq", DsignSeq, 10);
            // DsignName is sent with length 20, shorter than the 100 or 200 used for names in most
            // other groups.
            parameter.Add("DsignName", DsignName, 20);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns Dsign rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_Dsign_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Dsign_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a charge mode row by IID.
        /// </summary>
        public void UFJDVoucher_ChargeMode_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ChargeMode_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a charge mode row; code and ID are sent with length 50 and the name with 200, the
        /// same layout that ProfitCenter, Tax, CostCenter and GPeriod use below.
        /// </summary>
        public void UFJDVoucher_ChargeMode_Insert(long IID, string OrganCode, int CommID,
            string ChargeModeCode, string ChargeModeName, string ChargeModeID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ChargeMode_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@ChargeModeCode,@ChargeModeName,@ChargeModeID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ChargeModeCode", ChargeModeCode, 50);
            parameter.Add("ChargeModeName", ChargeModeName, 200);
            parameter.Add("ChargeModeID", ChargeModeID, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns charge mode rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_ChargeMode_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ChargeMode_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a bank account row by IID.
        /// </summary>
        public void UFJDVoucher_BankAccount_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_BankAccount_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a bank account row with seven parameters; unlike the code, name, ID groups,
        /// BankAccountID comes before the code and the account number is added last.
        /// </summary>
        public void UFJDVoucher_BankAccount_Insert(long IID, string OrganCode, int CommID,
            string BankAccountID, string BankAccountCode, string BankAccountName, string BankAccountNum)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_BankAccount_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // The order here is ID, code, name, number, and it matches the Add calls below; keep
            // both in that order.
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@BankAccountID,@BankAccountCode,@BankAccountName,@BankAccountNum";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("BankAccountID", BankAccountID, 50);
            parameter.Add("BankAccountCode", BankAccountCode, 50);
            parameter.Add("BankAccountName", BankAccountName, 100);
            // The account number is passed as text with length 50, so any leading zeros in it stay
            // as given.
            parameter.Add("BankAccountNum", BankAccountNum, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns bank account rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_BankAccount_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_BankAccount_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a profit center row by IID.
        /// </summary>
        public void UFJDVoucher_ProfitCenter_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ProfitCenter_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a profit center row using the code 50, name 200, ID 50 layout.
        /// </summary>
        public void UFJDVoucher_ProfitCenter_Insert(long IID, string OrganCode, int CommID,
            string ProfitCenterCode, string ProfitCenterName, string ProfitCenterID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ProfitCenter_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@ProfitCenterCode,@ProfitCenterName,@ProfitCenterID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("ProfitCenterCode", ProfitCenterCode, 50);
            parameter.Add("ProfitCenterName", ProfitCenterName, 200);
            parameter.Add("ProfitCenterID", ProfitCenterID, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns profit center rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_ProfitCenter_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ProfitCenter_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a tax row by IID.
        /// </summary>
        public void UFJDVoucher_Tax_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Tax_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a tax row; only codes, a name and an ID go in, and no rate is sent here, since the
        /// tax rate is supplied through UFJDVoucher_ConfigAccSubj_Insert.
        /// </summary>
        public void UFJDVoucher_Tax_Insert(long IID, string OrganCode, int CommID,
            string TaxCode, string TaxName, string TaxID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Tax_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@TaxCode,@TaxName,@TaxID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("TaxCode", TaxCode, 50);
            parameter.Add("TaxName", TaxName, 200);
            parameter.Add("TaxID", TaxID, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns tax rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_Tax_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Tax_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a cost center row by IID.
        /// </summary>
        public void UFJDVoucher_CostCenter_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CostCenter_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a cost center row with the same six-parameter layout as the tax and profit center
        /// inserts.
        /// </summary>
        public void UFJDVoucher_CostCenter_Insert(long IID, string OrganCode, int CommID,
            string CostCenterCode, string CostCenterName, string CostCenterID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CostCenter_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@CostCenterCode,@CostCenterName,@CostCenterID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("CostCenterCode", CostCenterCode, 50);
            parameter.Add("CostCenterName", CostCenterName, 200);
            parameter.Add("CostCenterID", CostCenterID, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns cost center rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_CostCenter_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_CostCenter_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a GPeriod row by IID.
        /// </summary>
        public void UFJDVoucher_GPeriod_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_GPeriod_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a GPeriod row; code, name and ID all go in as text, so nothing here checks that
        /// they form a valid period.
        /// </summary>
        public void UFJDVoucher_GPeriod_Insert(long IID, string OrganCode, int CommID,
            string GPeriodCode, string GPeriodName, string GPeriodID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_GPeriod_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@GPeriodCode,@GPeriodName,@GPeriodID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("GPeriodCode", GPeriodCode, 50);
            parameter.Add("GPeriodName", GPeriodName, 200);
            parameter.Add("GPeriodID", GPeriodID, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns GPeriod rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_GPeriod_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_GPeriod_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }

        /// <summary>
        /// Deletes a supplier row by IID.
        /// </summary>
        public void UFJDVoucher_Supplier_Delete(long IID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Supplier_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds a supplier row with five parameters; the supplier code is sent with length 20 here,
        /// while UFJDVoucher_ConfigAccSubj_Insert sends a SupplierCode with length 50.
        /// </summary>
        public void UFJDVoucher_Supplier_Insert(long IID, string OrganCode, int CommID,
            string SupplierCode, string SupplierName)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Supplier_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@IID,@OrganCode,@CommID,@SupplierCode,@SupplierName";
            parameter.Add("IID", IID, SqlDbType.BigInt);
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("SupplierCode", SupplierCode, 20);
            // SupplierName is sent with length 30, much shorter than the 100 or 200 used for names
            // in most other groups.
            parameter.Add("SupplierName", SupplierName, 30);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns supplier rows for the given SQLEx string.
        /// </summary>
        public DataTable UFJDVoucher_Supplier_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_Supplier_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// The configuration groups are keyed by ConfigID instead of IID; it is still sent as
        /// BigInt from a long.
        /// </summary>
        public void UFJDVoucher_ConfigAccount_Delete(long ConfigID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccount_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ConfigID";
            parameter.Add("ConfigID", ConfigID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Adds an account configuration row with no key argument, so any key the procedure assigns
        /// is not returned to the caller; the matching Delete needs a ConfigID obtained some other
        /// way, for example from UFJDVoucher_ConfigAccount_Filter.
        /// </summary>
        public void UFJDVoucher_ConfigAccount_Insert(string OrganCode, int CommID, string Account,
            string AccountCode, string AccountBookCode)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccount_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // Five names, in the same order as the five Add calls, starting with OrganCode since
            // there is no key.
            parameter.ProcParamters = "@OrganCode,@CommID,@Account,@AccountCode,@AccountBookCode";
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("Account", Account, 50);
            parameter.Add("AccountCode", AccountCode, 50);
            parameter.Add("AccountBookCode", AccountBookCode, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns account configuration rows, which is one place a caller can read ConfigID values
        /// for the Delete above.
        /// </summary>
        public DataTable UFJDVoucher_ConfigAccount_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccount_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a subject configuration row by ConfigID.
        /// </summary>
        public void UFJDVoucher_ConfigAccSubj_Delete(long ConfigID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccSubj_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ConfigID";
            parameter.Add("ConfigID", ConfigID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// First of two overloads that call the same procedure name; this one sends 17 parameters
        /// and leaves out SupplierCode, so which overload a caller picks decides whether
        /// SupplierCode goes to the procedure at all.
        /// </summary>
        public void UFJDVoucher_ConfigAccSubj_Insert(string OrganCode, int CommID, int SubjectSetType,
            long CorpCostID, string AccSubjCode, decimal TaxRate, string TaxAccSubjCode, string CashFlowCode,
            string CashFlow2Code, string FitemssCode, string UFCustCode, string UFDepCode, string UFCorpCode,
            string CurrentItemCode, string FundPropertyCode, string PropertyIncomeCode, string RollProjetCode)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccSubj_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // Seventeen names, matching the Add calls below one to one and in order.
            parameter.ProcParamters = "@OrganCode,@CommID,@SubjectSetType,@CorpCostID,@AccSubjCode,@TaxRate,@TaxAccSubjCode,@CashFlowCode,@CashFlow2Code,@FitemssCode,@UFCustCode,@UFDepCode,@UFCorpCode,@CurrentItemCode,@FundPropertyCode,@PropertyIncomeCode,@RollProjetCode";
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            // SubjectSetType is taken as int but sent as SmallInt, so callers should pass values
            // within -32768 to 32767; for example, 1 fits while 40000 does not.
            parameter.Add("SubjectSetType", SubjectSetType, SqlDbType.SmallInt);
            // CorpCostID is the only numeric ID in this call besides CommID; it goes as BigInt
            // from a long, while the other references here are text codes.
            parameter.Add("CorpCostID", CorpCostID, SqlDbType.BigInt);
            parameter.Add("AccSubjCode", AccSubjCode, 50);
            // TaxRate is sent as Decimal with no precision or scale set in this call, so a value
            // such as 0.13 is handed over as the C# decimal it is, and any rounding depends on the
            // procedure's own parameter.
            parameter.Add("TaxRate", TaxRate, SqlDbType.Decimal);
            // Every code from here to the end of this overload is sent as text with length 50.
            parameter.Add("TaxAccSubjCode", TaxAccSubjCode, 50);
            parameter.Add("CashFlowCode", CashFlowCode, 50);
            parameter.Add("CashFlow2Code", CashFlow2Code, 50);
            parameter.Add("FitemssCode", FitemssCode, 50);
            parameter.Add("UFCustCode", UFCustCode, 50);
            parameter.Add("UFDepCode", UFDepCode, 50);
            parameter.Add("UFCorpCode", UFCorpCode, 50);
            parameter.Add("CurrentItemCode", CurrentItemCode, 50);
            parameter.Add("FundPropertyCode", FundPropertyCode, 50);
            parameter.Add("PropertyIncomeCode", PropertyIncomeCode, 50);
            parameter.Add("RollProjetCode", RollProjetCode, 50);
            DAccess.Excute(parameter);
            this.Dispose();
        }

        /// <summary>
        /// Second overload: it has the same first 17 parameters and adds SupplierCode as the 18th.
        /// C# resolves between the two by argument count.
        /// </summary>
        public void UFJDVoucher_ConfigAccSubj_Insert(string OrganCode, int CommID, int SubjectSetType,
           long CorpCostID, string AccSubjCode, decimal TaxRate, string TaxAccSubjCode, string CashFlowCode,
           string CashFlow2Code, string FitemssCode, string UFCustCode, string UFDepCode, string UFCorpCode,
           string CurrentItemCode, string FundPropertyCode, string PropertyIncomeCode, string RollProjetCode,string SupplierCode)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccSubj_Insert";
            parameter.CommandType = CommandType.StoredProcedure;
            // This list ends with @SupplierCode, one name more than the first overload's list,
            // matching the extra Add call below.
            parameter.ProcParamters = "@OrganCode,@CommID,@SubjectSetType,@CorpCostID,@AccSubjCode,@TaxRate,@TaxAccSubjCode,@CashFlowCode,@CashFlow2Code,@FitemssCode,@UFCustCode,@UFDepCode,@UFCorpCode,@CurrentItemCode,@FundPropertyCode,@PropertyIncomeCode,@RollProjetCode,@SupplierCode";
            parameter.Add("OrganCode", OrganCode, 20);
            parameter.Add("CommID", CommID, SqlDbType.Int);
            parameter.Add("SubjectSetType", SubjectSetType, SqlDbType.SmallInt);
            parameter.Add("CorpCostID", CorpCostID, SqlDbType.BigInt);
            parameter.Add("AccSubjCode", AccSubjCode, 50);
            parameter.Add("TaxRate", TaxRate, SqlDbType.Decimal);
            parameter.Add("TaxAccSubjCode", TaxAccSubjCode, 50);
            parameter.Add("CashFlowCode", CashFlowCode, 50);
            parameter.Add("CashFlow2Code", CashFlow2Code, 50);
            parameter.Add("FitemssCode", FitemssCode, 50);
            parameter.Add("UFCustCode", UFCustCode, 50);
            parameter.Add("UFDepCode", UFDepCode, 50);
            parameter.Add("UFCorpCode", UFCorpCode, 50);
            parameter.Add("CurrentItemCode", CurrentItemCode, 50);
            parameter.Add("FundPropertyCode", FundPropertyCode, 50);
            parameter.Add("PropertyIncomeCode", PropertyIncomeCode, 50);
            parameter.Add("RollProjetCode", RollProjetCode, 50);
            // SupplierCode is added last so its position stays in step with the end of
            // ProcParamters above.
            parameter.Add("SupplierCode",SupplierCode,50);
            DAccess.Excute(parameter);
            this.Dispose();
        }
        /// <summary>
        /// Returns subject configuration rows for the given SQLEx string; it serves rows written by
        /// either overload.
        /// </summary>
        public DataTable UFJDVoucher_ConfigAccSubj_Filter(string SQLEx)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigAccSubj_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@SQLEx";
            parameter.Add("SQLEx", SQLEx, 1000);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// Deletes a charge mode configuration row by ConfigID; like the other Delete methods it
        /// reports nothing back about whether a row matched.
        /// </summary>
        public void UFJDVoucher_ConfigChargeMode_Delete(long ConfigID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_UFJDVoucher_ConfigChargeMode_Delete";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@ConfigID";
            parameter.Add("ConfigID", ConfigID, SqlDbType.BigInt);
            DAccess.Excute(parameter);
            this.Dispose();
        }
    }
}
