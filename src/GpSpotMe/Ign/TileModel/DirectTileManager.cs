/*
 * Supplies map tiles by grid coordinates i and j, using a local SQL Server Compact table as a
 * cache in front of a remote tile server. GetTile first counts matching rows; if the count is
 * exactly one it reads the stored image, otherwise it downloads the tile and inserts it into the
 * table. Each database step opens and disposes its own connection, all built from the same
 * connection string. If the download or the insert fails, the caller still gets a tile: a coral
 * 256x256 bitmap with the exception message drawn on it.
 */
using System;
using System.Net;
using System.Drawing;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace GpSpotMe.Ign.TileModel
{
    class DirectTileManager : ITileSource
    {        
        /// <summary>
        /// The {0} and {1} placeholders receive i and j in that order, so GetTile(3, 7) requests
        /// the address ending in i=3;j=7.jpg.
        /// </summary>
        private static string IBERPIX_URL = @"http://ts0.iberpix.ign.es/tileserver/n=mapa_mtn25;z=30;r=4000;i={0};j={1}.jpg";
        /// <summary>
        /// The database file is expected in a TileData folder beside the executing assembly, and
        /// every connection in this class uses this string.
        /// </summary>
        private static string CONNECTION_STRING = "Data Source =" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + @"\TileData\IGNtiles.sdf;";

        #region public methods

        /// <summary>
        /// Implements ITileSource by choosing between the cached row and a network download, so a
        /// cache hit costs two queries: the count and then the select.
        /// </summary>
        public Tile GetTile(int i, int j)
        {
            // Because the count check runs first, GetTileFromDDBBDirect is reached only when a row
            // exists and its null return does not surface here.
            if (IsTilePresentBBDD(i, j))
            {
                return GetTileFromDDBBDirect(i, j);
            }
            else
            {
                return GetTileFromIGN(i, j);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Downloads one tile and stores it in the table. Any exception from the request, the image
        /// decoding or the insert is turned into an error tile instead of being thrown.
        /// </summary>
        private static Tile GetTileFromIGN(int i, int j)
        {
            Tile til;
            // Declared outside the try so the finally block can close the response on both the
            // success and the failure paths.
            System.Net.WebResponse wbres = null;

            try
            {
                Uri url = new Uri(String.Format(IBERPIX_URL, i, j));
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url.AbsoluteUri);
                // The timeout is in milliseconds, so a request is abandoned after 30 seconds, and
                // that case also ends in the error tile.
                myHttpWebRequest.Timeout = 30000;
                wbres = myHttpWebRequest.GetResponse();
                Bitmap bmp = new Bitmap(wbres.GetResponseStream());
                til = new Tile(i, j, bmp);
                // The insert runs inside the same try, so a database failure discards the
                // downloaded bitmap and the caller receives the error tile instead.
                SaveTileInDDBBDir(til);
            }
            catch (Exception e)
            {
                // Builds a placeholder the same size as a normal tile so that drawing code can
                // treat it like any other tile.
                Bitmap bmp = new Bitmap(256, 256);

                using (Graphics graph = Graphics.FromImage(bmp))
                {
                    graph.FillRectangle(Brushes.Coral, 0, 0, bmp.Width, bmp.Height);

                    Brush mybrush = Brushes.Red;
                    Font myfont = new Font(System.Drawing.FontFamily.GenericSansSerif, 8, FontStyle.Regular);
                    // The 1-pixel inset inside the 256-pixel bitmap gives a 254x254 box, and the
                    // message wraps within it.
                    RectangleF textlocation = new RectangleF(1, 1, 254, 254);
                    graph.DrawString(e.Message, myfont, mybrush, textlocation);
                    myfont.Dispose();
                }
                til = new Tile(i, j, bmp);

            }
            finally
            {
                if (wbres != null)
                    wbres.Close();
            }
            return til;
        }

        /// <summary>
        /// Reads the first row matching (i, j) and decodes its TILE column into a bitmap. It
        /// returns null when no row matches.
        /// </summary>
        private static Tile GetTileFromDDBBDirect(int i, int j)
        {
            try
            {
                System.DateTime start = System.DateTime.Now;
                using (DbConnection connection = new SqlCeConnection())
                {
                    connection.ConnectionString = CONNECTION_STRING;

                    using (DbCommand cmd = connection.CreateCommand())
                    {

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = 
                            @"SELECT     COORD_X, COORD_Y, TILE
                            FROM         IGN25
                            WHERE     (COORD_X = @i) AND (COORD_Y = @j)";


                        // Parameter names "i" and "j" bind to the @i and @j placeholders in the
                        // query text.
                        DbParameter param = cmd.CreateParameter();
                        param.ParameterName = "i";
                        param.Value = i;
                        cmd.Parameters.Add(param);

                        DbParameter param2 = cmd.CreateParameter();
                        param2.ParameterName = "j";
                        param2.Value = j;
                        cmd.Parameters.Add(param2);

                        connection.Open();

                        using (DbDataReader drd = cmd.ExecuteReader())
                        {
                            // Only the first matching row is used; any further rows with the same
                            // coordinates are ignored.
                            if (drd.Read())
                            {
                                int coord_i = (int)drd["COORD_X"];
                                int coord_j = (int)drd["COORD_y"];
                                byte[] imageAsBytes = (Byte[])drd["TILE"];

                                // The Bitmap reads its stream for as long as it lives, so the
                                // stream stays open.
                                Bitmap bmp = new Bitmap(new MemoryStream(imageAsBytes));
                                // The returned tile carries the requested i and j, not the values
                                // read from the row.
                                return new Tile(i, j, bmp);
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged; GetTile does not catch them, so a database
                // read failure reaches the caller.
                throw;                
            }
        }

        /// <summary>
        /// Inserts a tile row with its coordinates, its image encoded as JPEG, and the current
        /// local time in the DATE column.
        /// </summary>
        private static void SaveTileInDDBBDir(Tile til)
        {
            try
            {
                System.DateTime start = System.DateTime.Now;
                using (SqlCeConnection connection = new SqlCeConnection())
                {
                    connection.ConnectionString = CONNECTION_STRING;

                    using (SqlCeCommand cmd = connection.CreateCommand())
                    {
                        
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = 
                            "INSERT INTO IGN25  (COORD_X, COORD_Y, TILE, DATE)  VALUES ( @i, @j, @tile, @date)";


                        DbParameter param = cmd.CreateParameter();
                        param.ParameterName = "i";
                        param.Value = til.Coord_I;
                        cmd.Parameters.Add(param);

                        DbParameter param2 = cmd.CreateParameter();
                        param2.ParameterName = "j";
                        param2.Value = til.Coord_J;
                        cmd.Parameters.Add(param2);

                        // The image parameter is created as a SqlCeParameter so that its SqlDbType
                        // can be set to Image for the byte array.
                        SqlCeParameter paramImage = new SqlCeParameter("tile", SqlDbType.Image);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            // The bitmap is re-encoded as JPEG here, so the stored bytes are a new
                            // encoding rather than the bytes that were downloaded.
                            til.Bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                            byte[] imageAsBytes = ms.ToArray();

                            paramImage.Value = imageAsBytes;
                        }

                        cmd.Parameters.Add(paramImage);

                        DbParameter param3 = cmd.CreateParameter();
                        param3.ParameterName = "date";
                        param3.Value = System.DateTime.Now;
                        cmd.Parameters.Add(param3);

                        connection.Open();
                        cmd.ExecuteNonQuery();

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Reports whether the table holds the tile. It returns true only when exactly one row
        /// matches, so zero rows or two or more rows both give false.
        /// </summary>
        private static bool IsTilePresentBBDD(int i, int j)
        {
            try
            {
                using (DbConnection connection = new SqlCeConnection())
                {
                    connection.ConnectionString = CONNECTION_STRING;

                    using (DbCommand cmd = connection.CreateCommand())
                    {

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = "SELECT COUNT(1) FROM    IGN25 WHERE (COORD_X = @i) AND (COORD_Y = @j)";


                        DbParameter param = cmd.CreateParameter();
                        param.ParameterName = "i";
                        param.Value = i;
                        cmd.Parameters.Add(param);

                        DbParameter param2 = cmd.CreateParameter();
                        param2.ParameterName = "j";
                        param2.Value = j;
                        cmd.Parameters.Add(param2);

                        connection.Open();

                        // COUNT(1) on SQL Server Compact comes back as a boxed int, which is why a
                        // direct cast is used.
                        int result = (int) cmd.ExecuteScalar();

                        return (result == 1);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
    }
}
