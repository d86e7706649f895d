using System;
using Npgsql;

// One test at a time: Mono here once crashed loading assemblies from parallel test threads.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// The stand-in database the tests seed and read: the one the start script creates (BACKEND_DB, or backend).
    /// </summary>
    public static class TestDb
    {
        public static readonly string ConnStr = "Server=127.0.0.1;Port=5432;Database="
            + (Environment.GetEnvironmentVariable("BACKEND_DB") ?? "backend") + ";User Id=backend;Password=backend";

        public static void Exec(string sql, params object[] args)
        {
            Scalar(sql, args);
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnStr))
            {
                conn.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
                {
                    for (int i = 0; i < args.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("p" + i, args[i] ?? DBNull.Value);
                    }
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
