using System.Collections.Generic;
using System.Threading;
using GARVEDOR.Frame;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARVEDOR.Dao.Tests
{
    /// <summary>
    /// Stores and reads the tests' own rows with plain SQL, its values bound as @0, @1, ...
    /// </summary>
    static class Db
    {
        private static long next = System.DateTime.UtcNow.Ticks;

        /// <summary>
        /// A number no earlier run has used, for groups and other values the tests look rows up by.
        /// </summary>
        public static long Unique()
        {
            return Interlocked.Increment(ref next);
        }

        public static long Exec(string sql, params object[] args)
        {
            using (MySqlConnection conn = new MySqlConnection(DaoFactory.Instance.DataSource.ConnectionString))
            using (MySqlCommand cmd = Command(conn, sql, args))
            {
                cmd.ExecuteNonQuery();
                return cmd.LastInsertedId;
            }
        }

        /// <summary>
        /// Each row of the query as its values joined by ':'.
        /// </summary>
        public static List<string> Rows(string sql, params object[] args)
        {
            List<string> rows = new List<string>();
            using (MySqlConnection conn = new MySqlConnection(DaoFactory.Instance.DataSource.ConnectionString))
            using (MySqlCommand cmd = Command(conn, sql, args))
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(string.Join(":", row));
                }
            }
            return rows;
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, object[] args)
        {
            conn.Open();
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
            {
                cmd.Parameters.AddWithValue("@" + i, args[i]);
            }
            return cmd;
        }
    }
}
