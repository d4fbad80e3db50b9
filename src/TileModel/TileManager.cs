using System;
using System.IO;
using System.Net;
using System.Drawing;
using GpSpotMe.Ign.TileModel;
using GpSpotMe.Ign.DAO.IGNtilesDataSetTableAdapters;

namespace TileModel
{
    /// <summary>
    /// Clase para manejar los tiles cacheados en memoria
    /// </summary>
    public static class TileManager
    {
        /// <summary>
        /// One shared adapter for all calls, so GetTile is not meant for concurrent use.
        /// </summary>
        private static IGN25TableAdapter ing25TA = new GpSpotMe.Ign.DAO.IGNtilesDataSetTableAdapters.IGN25TableAdapter();

        //Adquisicion via web de tiles del IGN
        private static string uri = "http://ts0.iberpix.ign.es/tileserver/n=mapa_mtn25;z=30;r=4000;i={0};j={1}.jpg";

        public static Tile GetTile(int i, int j)
        {
            Bitmap imagenBmp = null;
            try
            {
                GpSpotMe.Ign.DAO.IGNtilesDataSet.IGN25DataTable tile25 = ing25TA.GetDataByCoord(i, j);
                // No cached row for (i, j): fetch from the tile server and store it so later calls
                // read the database.
                if (tile25.Rows.Count == 0)
                {
                    //No existe, lo pedimos al IGN
                    Uri getRequest = new Uri(String.Format(uri, i, j));
                    HttpWebRequest httpReq = (HttpWebRequest)HttpWebRequest.Create(getRequest.AbsoluteUri);
                    // Timeout in milliseconds; a slow server ends in the catch block and yields an
                    // error tile.
                    httpReq.Timeout = 30000;

                    using (WebResponse response = httpReq.GetResponse())
                    {
                        imagenBmp = new Bitmap(response.GetResponseStream());
                    }
                    //Lo persistimos en SQL Server CE
                    GpSpotMe.Ign.DAO.IGNtilesDataSet.IGN25Row row = tile25.NewIGN25Row();
                    row.COORD_X = i;
                    row.COORD_Y = j;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Re-encoded as JPEG before storing, so the cached bytes may differ from
                        // the downloaded ones.
                        imagenBmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                        Byte[] tileJpeg = ms.ToArray();
                        row.TILE = tileJpeg;
                    }
                    tile25.AddIGN25Row(row);
                    //Update del adaptador
                    ing25TA.Update(tile25);
                }
                else
                {
                    //Lo obtenemos de la BBDD
                    // The Bitmap reads its stream for as long as it lives, so the stream stays open.
                    imagenBmp = new Bitmap(new MemoryStream(tile25[0].TILE));
                }
            }
            catch (Exception err)
            {
                //Lo simulamos en el cliente
                imagenBmp = new Bitmap(256, 256);
                using (Graphics g = Graphics.FromImage(imagenBmp))
                {
                    g.FillRectangle(Brushes.Coral, 0, 0, imagenBmp.Width, imagenBmp.Height);
                    Brush textBrush = Brushes.Red;
                    Font textFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
                    // Text is inset one pixel from each edge of the 256-pixel tile.
                    RectangleF textRectangle = new RectangleF(1, 1, 254, 254);
                    g.DrawString(err.Message, textFont, textBrush, textRectangle);
                    textFont.Dispose();
                }
            }
            return new Tile(i, j, imagenBmp);
        }
    }
}
