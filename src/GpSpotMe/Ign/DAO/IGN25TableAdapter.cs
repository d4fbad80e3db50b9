/*
 * Reads and inserts tile rows of table IGN25 over SQL Server Compact. Each call opens its own
 * connection from CONNECTION_STRING and disposes it before returning. GetDataByCoord fills a new
 * IGN25DataTable with the rows of one grid cell. Update inserts only rows in the Added state and
 * then accepts all changes, so passing the same table twice inserts nothing the second time.
 */
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;

namespace GpSpotMe.Ign.DAO.IGNtilesDataSetTableAdapters
{
    /// <summary>
    /// Reads and inserts rows of table IGN25 in TileData\IGNtiles.sdf beside the executing
    /// assembly, the database that DirectTileManager opens.
    /// </summary>
    public class IGN25TableAdapter
    {
        /// <summary>
        /// CodeBase is a URI, so the directory taken from it may keep its "file:" scheme. As a
        /// static initializer, this string is built once per process.
        /// </summary>
        private static string CONNECTION_STRING = "Data Source =" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + @"\TileData\IGNtiles.sdf;";

        /// <summary>
        /// The rows of the tile with COORD_X = i and COORD_Y = j.
        /// </summary>
        public IGNtilesDataSet.IGN25DataTable GetDataByCoord(int i, int j)
        {
            IGNtilesDataSet.IGN25DataTable dataTable = new IGNtilesDataSet.IGN25DataTable();
            using (SqlCeConnection connection = new SqlCeConnection())
            {
                connection.ConnectionString = CONNECTION_STRING;
                using (SqlCeCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT COORD_X, COORD_Y, TILE FROM IGN25 WHERE (COORD_X = @i) AND (COORD_Y = @j)";
                    cmd.Parameters.Add(new SqlCeParameter("i", SqlDbType.Int) { Value = i });
                    cmd.Parameters.Add(new SqlCeParameter("j", SqlDbType.Int) { Value = j });
                    connection.Open();
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        // Load matches reader columns to the table's columns by name. When no tile
                        // has these coordinates, the result is an empty table, not null.
                        dataTable.Load(reader);
                    }
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Inserts the added rows of the table; returns how many were inserted.
        /// </summary>
        public int Update(IGNtilesDataSet.IGN25DataTable dataTable)
        {
            int inserted = 0;
            using (SqlCeConnection connection = new SqlCeConnection())
            {
                connection.ConnectionString = CONNECTION_STRING;
                connection.Open();
                foreach (IGNtilesDataSet.IGN25Row row in dataTable.Rows)
                {
                    // Modified and Deleted rows are skipped, so this method only ever inserts and
                    // never updates or deletes.
                    if (row.RowState != DataRowState.Added)
                    {
                        continue;
                    }
                    using (SqlCeCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "INSERT INTO IGN25 (COORD_X, COORD_Y, TILE) VALUES (@i, @j, @tile)";
                        cmd.Parameters.Add(new SqlCeParameter("i", SqlDbType.Int) { Value = row.COORD_X });
                        cmd.Parameters.Add(new SqlCeParameter("j", SqlDbType.Int) { Value = row.COORD_Y });
                        cmd.Parameters.Add(new SqlCeParameter("tile", SqlDbType.Image) { Value = row.TILE });
                        // ExecuteNonQuery returns the rows affected, which is one for each
                        // successful INSERT, so the sum counts the inserted rows.
                        inserted += cmd.ExecuteNonQuery();
                    }
                }
            }
            // AcceptChanges turns Added rows into Unchanged. It is reached only if every insert
            // succeeded, because an exception leaves the using block before this line.
            dataTable.AcceptChanges();
            return inserted;
        }
    }
}
