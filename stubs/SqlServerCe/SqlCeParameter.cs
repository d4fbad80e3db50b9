// Stand-in for SQL Server Compact's SqlCeParameter and its collection (System.Data.SqlServerCe):
// plain holders of name and value that SqlCeCommand hands to SQLite.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A named value; SQLite stores it by the value's own type, so the SqlDbType is not kept.
    /// </summary>
    public class SqlCeParameter : DbParameter
    {
        /// <summary>
        /// The dbType argument is ignored in this stub. In SQL Server Compact, this constructor
        /// sets the parameter's SqlDbType.
        /// </summary>
        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
        }

        public override DbType DbType { get; set; }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        /// <summary>
        /// Does nothing in this stub. SQL Server Compact's ResetDbType goes back to inferring the
        /// type from Value.
        /// </summary>
        public override void ResetDbType()
        {
        }
    }

    /// <summary>
    /// The parameters of a SqlCeCommand, in the order they were added.
    /// </summary>
    public class SqlCeParameterCollection : DbParameterCollection
    {
        internal List<DbParameter> List = new List<DbParameter>();

        public override int Add(object value)
        {
            List.Add((DbParameter)value);
            return List.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            List.Clear();
        }

        public override bool Contains(object value)
        {
            return List.Contains((DbParameter)value);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)List).CopyTo(array, index);
        }

        public override int Count
        {
            get { return List.Count; }
        }

        public override IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return List.IndexOf((DbParameter)value);
        }

        public override int IndexOf(string parameterName)
        {
            return List.FindIndex(p => p.ParameterName == parameterName);
        }

        public override void Insert(int index, object value)
        {
            List.Insert(index, (DbParameter)value);
        }

        public override void Remove(object value)
        {
            List.Remove((DbParameter)value);
        }

        public override void RemoveAt(int index)
        {
            List.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            List.RemoveAt(IndexOf(parameterName));
        }

        public override object SyncRoot
        {
            get { return ((ICollection)List).SyncRoot; }
        }

        protected override DbParameter GetParameter(int index)
        {
            return List[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return List[IndexOf(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            List[index] = value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            List[IndexOf(parameterName)] = value;
        }
    }
}
