/*
 * Typed wrapper that lets tile rows be read and written as int and byte[] properties instead of
 * through column-name indexers. The table defines the three columns. GetRowType and
 * NewRowFromBuilder make NewRow build IGN25Row objects, which keeps the casts in the indexer and
 * in NewIGN25Row valid.
 */
using System.Data;

namespace GpSpotMe.Ign.DAO
{
    /// <summary>
    /// Typed DataSet over IGNtiles.sdf: table IGN25 holds the cached 1:25,000 tiles.
    /// </summary>
    public class IGNtilesDataSet : DataSet
    {
        /// <summary>
        /// Rows of table IGN25, one per tile.
        /// </summary>
        public class IGN25DataTable : DataTable
        {
            public IGN25DataTable() : base("IGN25")
            {
                Columns.Add("COORD_X", typeof(int));
                Columns.Add("COORD_Y", typeof(int));
                Columns.Add("TILE", typeof(byte[]));
            }

            public IGN25Row this[int index]
            {
                get { return (IGN25Row)Rows[index]; }
            }

            public IGN25Row NewIGN25Row()
            {
                return (IGN25Row)NewRow();
            }

            public void AddIGN25Row(IGN25Row row)
            {
                Rows.Add(row);
            }

            protected override System.Type GetRowType()
            {
                return typeof(IGN25Row);
            }

            /// <summary>
            /// DataTable calls this for every new row. Without it, NewRow would return a plain
            /// DataRow, and the cast in NewIGN25Row would throw InvalidCastException.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new IGN25Row(builder);
            }
        }

        /// <summary>
        /// A tile: its grid coordinates and its JPEG bytes.
        /// </summary>
        public class IGN25Row : DataRow
        {
            internal IGN25Row(DataRowBuilder builder) : base(builder)
            {
            }

            public int COORD_X
            {
                // Columns added this way allow DBNull by default. A DBNull cell makes this cast,
                // and the one in TILE, throw InvalidCastException.
                get { return (int)this["COORD_X"]; }
                set { this["COORD_X"] = value; }
            }

            public int COORD_Y
            {
                get { return (int)this["COORD_Y"]; }
                set { this["COORD_Y"] = value; }
            }

            public byte[] TILE
            {
                get { return (byte[])this["TILE"]; }
                set { this["TILE"] = value; }
            }
        }
    }
}
