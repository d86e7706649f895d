// Stand-in for the maker's KernelDev.DataAccess library, which is not part of this repository.
// It holds only the members the business rules call: DbParamters describes one stored-procedure
// call, DbAccess runs it on PostgreSQL through Npgsql (one function per stored procedure, its
// parameters named as the callers name them) and returns the rows or runs it for its effect.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace KernelDev.DataAccess
{
    public class DbParamters
    {
        public string CommandText;
        public CommandType CommandType;
        public string ProcParamters;
        public readonly List<NpgsqlParameter> Parameters = new List<NpgsqlParameter>();

        public void Add(string name, object value, int size)
        {
            NpgsqlParameter p = new NpgsqlParameter(name, value ?? DBNull.Value);
            if (value == null || value is string)
            {
                p.NpgsqlDbType = NpgsqlDbType.Text;
            }
            Parameters.Add(p);
        }

        public void Add(string name, object value, SqlDbType type)
        {
            NpgsqlParameter p = new NpgsqlParameter(name, value ?? DBNull.Value);
            p.NpgsqlDbType = ToNpgsqlDbType(type);
            Parameters.Add(p);
        }

        private static NpgsqlDbType ToNpgsqlDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return NpgsqlDbType.Bigint;
                case SqlDbType.Int: return NpgsqlDbType.Integer;
                case SqlDbType.SmallInt: return NpgsqlDbType.Smallint;
                case SqlDbType.Decimal: return NpgsqlDbType.Numeric;
                default: return NpgsqlDbType.Text;
            }
        }
    }

    public class DbAccess : IDisposable
    {
        private readonly string connectionString;
        private NpgsqlConnection connection;

        public DbAccess(string connectionString)
        {
            this.connectionString = connectionString;
        }

        private NpgsqlCommand Command(DbParamters parameter)
        {
            if (connection == null)
            {
                connection = new NpgsqlConnection(connectionString);
                connection.Open();
            }
            NpgsqlCommand cmd = new NpgsqlCommand(parameter.CommandText, connection);
            cmd.CommandType = parameter.CommandType;
            foreach (NpgsqlParameter p in parameter.Parameters)
            {
                cmd.Parameters.Add(p.Clone());
            }
            return cmd;
        }

        public DataTable DataTable(DbParamters parameter)
        {
            try
            {
                using (NpgsqlCommand cmd = Command(parameter))
                using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
                {
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
            }
            catch
            {
                // The caller's Dispose only follows a call that succeeds: release the connection here.
                Dispose();
                throw;
            }
        }

        public void Excute(DbParamters parameter)
        {
            try
            {
                using (NpgsqlCommand cmd = Command(parameter))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }
    }
}
