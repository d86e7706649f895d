/*
 * Looks up a community by CommID and a company region by code, each through one stored procedure
 * whose rows come back as a DataTable.
 */
using System;
using System.Data;

namespace BusinessRule
{
    public partial class TWBusinRule
    {
        /// <summary>
        /// 小区名称
        /// </summary>
        public DataTable HSPR_Community_Filter(int CommID)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_HSPR_Community_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CommID";
            parameter.Add("CommID", CommID, SqlDbType.Int);
            DataTable dt = DAccess.DataTable(parameter);
            // Dispose runs only after DAccess.DataTable has returned, so the rows are already held
            // in the in-memory DataTable. If the query throws, the exception propagates and this
            // call is skipped.
            this.Dispose();
            return dt;
        }
        /// <summary>
        /// 公司名称
        /// </summary>
        public DataTable Sys_CorpRegion_Filter(string CorpRegionCode)
        {
            KernelDev.DataAccess.DbParamters parameter = new KernelDev.DataAccess.DbParamters();
            parameter.CommandText = "Proc_Sys_CorpRegion_Filter";
            parameter.CommandType = CommandType.StoredProcedure;
            parameter.ProcParamters = "@CorpRegionCode";
            // The region code goes through the size overload with 50, not through a SqlDbType.
            parameter.Add("CorpRegionCode", CorpRegionCode, 50);
            DataTable dt = DAccess.DataTable(parameter);
            this.Dispose();
            return dt;
        }
    }
}
