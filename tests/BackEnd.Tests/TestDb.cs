using System;
using Npgsql;

namespace BackEnd.Tests
{
    /// <summary>
    /// The stand-in database the tests seed and read: BACKEND_CONN, or the one the start script creates.
    /// </summary>
    public static class TestDb
    {
        public static readonly string ConnStr = Environment.GetEnvironmentVariable("BACKEND_CONN")
            ?? "Server=127.0.0.1;Port=5432;Database=backend;User Id=backend;Password=backend";

        public static void Exec(string sql, params object[] args)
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
                    cmd.ExecuteNonQuery();
                }
            }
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
