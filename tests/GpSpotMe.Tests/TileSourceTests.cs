/*
 * Runs each of the three tile sources through one GetTile helper that switches on the source name,
 * always for tile (7, 8). Every test deletes that row from IGN25 and points
 * WebRequest.DefaultWebProxy at either a started TileServer or an unused port. It then checks the
 * tile bitmap and counts the stored rows with direct SQL CE queries. Both test classes share the
 * TileData collection, so xUnit runs them one at a time. This stops two tests from changing the
 * static proxy setting or the database file at once.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GpSpotMe.Ign.TileModel;
using Xunit;

namespace GpSpotMe.Tests
{
    /// <summary>
    /// The three tile sources against the shipped database and the stand-in tile server, which
    /// the tests reach through WebRequest.DefaultWebProxy.
    /// </summary>
    [Collection("TileData")]
    public class TileSourceTests
    {
        /// <summary>
        /// xUnit turns each yielded row into a separate case of every theory that uses this member.
        /// </summary>
        public static IEnumerable<object[]> Sources()
        {
            yield return new object[] { "DsTileManager" };
            yield return new object[] { "TileModel.TileManager" };
            yield return new object[] { "DirectTileManager" };
        }

        private static Tile GetTile(string source, int i, int j)
        {
            switch (source)
            {
                case "DsTileManager":
                    return new DsTileManager().GetTile(i, j);
                case "DirectTileManager":
                    return new DirectTileManager().GetTile(i, j);
                default:
                    // Any name not matched above, including "TileModel.TileManager", reaches the
                    // static TileManager. global:: starts the name lookup at the root namespace.
                    return global::TileModel.TileManager.GetTile(i, j);
            }
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener stops at once, so nothing is
            // left listening there afterwards.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs SQL on IGNtiles.sdf beside GpSpotMe.exe and gives its scalar result.
        /// </summary>
        private static object Sql(string text, int i, int j)
        {
            // CodeBase is a URI, so LocalPath turns it into the file path of the folder that holds
            // the assembly.
            string dir = Path.GetDirectoryName(new Uri(typeof(DsTileManager).Assembly.CodeBase).LocalPath);
            using (SqlCeConnection connection = new SqlCeConnection())
            {
                connection.ConnectionString = "Data Source=" + Path.Combine(dir, "TileData", "IGNtiles.sdf");
                using (SqlCeCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = text;
                    cmd.Parameters.Add(new SqlCeParameter("i", System.Data.SqlDbType.Int) { Value = i });
                    cmd.Parameters.Add(new SqlCeParameter("j", System.Data.SqlDbType.Int) { Value = j });
                    connection.Open();
                    return cmd.ExecuteScalar();
                }
            }
        }

        private static object Rows(int i, int j)
        {
            return Sql("SELECT COUNT(*) FROM IGN25 WHERE COORD_X = @i AND COORD_Y = @j", i, j);
        }

        private static void AssertTile(Tile tile, bool coral)
        {
            Assert.Equal(new Size(256, 256), tile.Bmp.Size);
            // ToArgb compares colour values only. A coral pixel at (250, 250) marks the error
            // tile.
            Assert.Equal(coral, tile.Bmp.GetPixel(250, 250).ToArgb() == Color.Coral.ToArgb());
        }

        [Theory]
        [MemberData(nameof(Sources))]
        public void TileIsDownloadedOnceThenReadFromTheDatabase(string source)
        {
            // Deleting the row first forces the first GetTile call to download the tile.
            Sql("DELETE FROM IGN25 WHERE COORD_X = @i AND COORD_Y = @j", 7, 8);
            int port = FreePort();
            TileServer.TileServer server = new TileServer.TileServer(port);
            server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            try
            {
                AssertTile(GetTile(source, 7, 8), false);
                Assert.Equal(1, Rows(7, 8));
            }
            finally
            {
                server.Stop();
            }
            // The server is stopped, so this tile must come from the row stored above, and the
            // count must still be one row.
            AssertTile(GetTile(source, 7, 8), false);
            Assert.Equal(1, Rows(7, 8));
        }

        [Theory]
        [MemberData(nameof(Sources))]
        public void UnreachableServerGivesTheErrorTileAndStoresNothing(string source)
        {
            Sql("DELETE FROM IGN25 WHERE COORD_X = @i AND COORD_Y = @j", 7, 8);
            // Nothing listens on this port, so the download fails.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            AssertTile(GetTile(source, 7, 8), true);
            Assert.Equal(0, Rows(7, 8));
        }
    }
}
