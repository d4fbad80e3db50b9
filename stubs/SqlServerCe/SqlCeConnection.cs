// Stand-in for SQL Server Compact's SqlCeConnection (System.Data.SqlServerCe), which is a native
// Windows engine: it opens the .sdf file as a SQLite database through Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Connection to a database file named by the "Data Source" of the connection string.
    /// </summary>
    public class SqlCeConnection : DbConnection
    {
        private string connectionString;

        internal SqliteConnection Inner = new SqliteConnection();

        /// <summary>
        /// The Data Source may be a "file:" path with backslashes, as the callers build it from
        /// the assembly's CodeBase; it is turned into a local path here.
        /// </summary>
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = value;
                string path = ((string)builder["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
                if (path.StartsWith("file:"))
                {
                    path = path.Substring("file:".Length);
                }
                Inner.ConnectionString = new SqliteConnectionStringBuilder { DataSource = path }.ConnectionString;
            }
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        public override ConnectionState State
        {
            get { return Inner.State; }
        }

        public override string Database
        {
            get { return Inner.Database; }
        }

        public override string DataSource
        {
            get { return Inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Inner.BeginTransaction(isolationLevel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
