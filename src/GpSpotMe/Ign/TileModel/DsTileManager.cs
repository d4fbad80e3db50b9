/*
 * Serves map tiles by coordinates through a typed dataset table adapter, loading the stored image
 * when a row exists. Otherwise it downloads the tile, adds it as a new row and calls Update to
 * write it back. Any failure in the query, download or save produces a coral 256x256 tile showing
 * the exception message.
 */
using System;
using System.Net;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GpSpotMe.Ign.TileModel
{
    public class DsTileManager : ITileSource
    {
        /// <summary>
        /// One adapter instance is shared by every DsTileManager and every call, because the field
        /// is static.
        /// </summary>
        private static GpSpotMe.Ign.DAO.IGNtilesDataSetTableAdapters.IGN25TableAdapter ing25TA =
   new GpSpotMe.Ign.DAO.IGNtilesDataSetTableAdapters.IGN25TableAdapter();

        private static string uri = @"http://ts0.iberpix.ign.es/tileserver/n=mapa_mtn25;z=30;r=4000;i={0};j={1}.jpg";


        public Tile GetTile(int i, int j)
        {
            Bitmap bmp = null;

            try
            {
                GpSpotMe.Ign.DAO.IGNtilesDataSet.IGN25DataTable dt = ing25TA.GetDataByCoord(i, j);

                // An empty result means the tile is not cached yet; it is fetched and then
                // inserted through the same DataTable.
                if (dt.Rows.Count == 0)
                {
                    Uri url = new Uri(String.Format(uri, i, j));
                    HttpWebRequest myHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url.AbsoluteUri);
                    myHttpWebRequest.Timeout = 30000;

                    using (WebResponse response = myHttpWebRequest.GetResponse())
                    {
                        bmp = new Bitmap(response.GetResponseStream());
                    }

                    // The new row gets only the coordinates and the image; no other columns are
                    // set here.
                    GpSpotMe.Ign.DAO.IGNtilesDataSet.IGN25Row newIGNrow = dt.NewIGN25Row();
                    newIGNrow.COORD_X = i;
                    newIGNrow.COORD_Y = j;


                    using (MemoryStream ms = new MemoryStream())       //Put the downloaded image into the tile table
                    {
                        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);  //Fills a memory stream with the image.
                        byte[] fileBytes = ms.ToArray();                                //Fills a byte array with the stream.
                        newIGNrow.TILE = fileBytes;                               //Set the value into the DataTable
                    }

                    dt.AddIGN25Row(newIGNrow);

                    // Update writes the added row to the database, so the next call for the same
                    // (i, j) takes the cached branch.
                    ing25TA.Update(dt);
                }
                else
                {
                    // The Bitmap reads its stream for as long as it lives, so the stream stays open.
                    bmp = new Bitmap(new MemoryStream(dt[0].TILE));
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed Update after a successful download, replaces
                // the bitmap with this error image.
                bmp = new Bitmap(256, 256);

                using (Graphics graph = Graphics.FromImage(bmp))
                {
                    graph.FillRectangle(Brushes.Coral, 0, 0, bmp.Width, bmp.Height);

                    Brush mybrush = Brushes.Red;
                    Font myfont = new Font(System.Drawing.FontFamily.GenericSansSerif, 8, FontStyle.Regular);
                    RectangleF textlocation = new RectangleF(1, 1, 254, 254);
                    graph.DrawString(e.Message, myfont, mybrush, textlocation);
                    myfont.Dispose();
                }
            }
            return new Tile(i, j, bmp);
        }
    }
}
