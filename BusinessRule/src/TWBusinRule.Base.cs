/*
 * Holds the one DbAccess that the query methods of TWBusinRule use. It is built from a connection
 * string and released through Dispose.
 */
using System;
using KernelDev.DataAccess;

namespace BusinessRule
{
    public partial class TWBusinRule
    {
        /// <summary>
        /// 数据访问
        /// </summary>
        public DbAccess DAccess;

        /// <summary>
        /// 业务规则，连接到指定数据库
        /// </summary>
        public TWBusinRule(string ConnStr)
        {
            // The connection string is handed to DbAccess unchanged.
            DAccess = new DbAccess(ConnStr);
        }

        /// <summary>
        /// 释放数据库连接，下次调用时重新连接
        /// </summary>
        public void Dispose()
        {
            DAccess.Dispose();
        }
    }
}
