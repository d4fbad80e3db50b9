// Stand-in for SQL Server Compact's SqlCeCommand (System.Data.SqlServerCe): runs the command text
// on SQLite through Mono.Data.Sqlite, with SQL Server Compact's int result for COUNT.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Command on a SqlCeConnection; its parameters are handed to SQLite when it runs.
    /// </summary>
    public class SqlCeCommand : DbCommand
    {
        private SqlCeConnection connection;

        private SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        internal SqlCeCommand(SqlCeConnection connection)
        {
            this.connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlCeParameter(null, SqlDbType.Variant);
        }

        /// <summary>
        /// A SQLite command with this command's text and parameters.
        /// </summary>
        private SqliteCommand ToSqlite()
        {
            SqliteCommand command = connection.Inner.CreateCommand();
            command.CommandText = CommandText;
            foreach (DbParameter parameter in parameters.List)
            {
                command.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.Value));
            }
            return command;
        }

        public override int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// SQLite gives integers, COUNT among them, as long; SQL Server Compact gives COUNT as int.
        /// </summary>
        public override object ExecuteScalar()
        {
            using (SqliteCommand command = ToSqlite())
            {
                object result = command.ExecuteScalar();
                if (result is long && (long)result >= int.MinValue && (long)result <= int.MaxValue)
                {
                    return (int)(long)result;
                }
                return result;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ToSqlite().ExecuteReader(behavior);
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }
    }
}
