// Stand-in for the IGN tile server (the "tileserver" address in the three tile sources), which
// can't be reached from here. It answers "...tileserver/...;i={i};j={j}.jpg" with a 256x256 JPEG
// drawn for that tile, its i and j written on it, and 404 for anything else. The program reaches
// it through a proxy setting (http_proxy, or WebRequest.DefaultWebProxy in the tests).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace TileServer
{
    /// <summary>
    /// HTTP server for tile requests on one port, taking proxy requests for any host.
    /// </summary>
    public class TileServer
    {
        private static readonly Regex TILE_PATH = new Regex(@"/tileserver/[^?]*;i=(-?\d+);j=(-?\d+)\.jpg$");

        private HttpListener listener = new HttpListener();

        /// <summary>
        /// Usage: TileServer.exe PORT. Serves until the process ends.
        /// </summary>
        public static void Main(string[] args)
        {
            new TileServer(int.Parse(args[0])).Start();
            Console.WriteLine("Tile server on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public TileServer(int port)
        {
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Match match = TILE_PATH.Match(context.Request.Url.AbsolutePath);
                if (match.Success)
                {
                    byte[] jpeg = DrawTile(match.Groups[1].Value, match.Groups[2].Value);
                    context.Response.ContentType = "image/jpeg";
                    context.Response.ContentLength64 = jpeg.Length;
                    context.Response.OutputStream.Write(jpeg, 0, jpeg.Length);
                    Console.WriteLine("tile i=" + match.Groups[1].Value + " j=" + match.Groups[2].Value);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// A 256x256 JPEG with a grid border, its colour and the text taken from i and j.
        /// </summary>
        private static byte[] DrawTile(string i, string j)
        {
            using (Bitmap bmp = new Bitmap(256, 256))
            using (Graphics g = Graphics.FromImage(bmp))
            using (MemoryStream ms = new MemoryStream())
            {
                int hash = (i + "," + j).GetHashCode();
                g.Clear(Color.FromArgb(160 + (hash & 0x3F), 160 + ((hash >> 6) & 0x3F), 160 + ((hash >> 12) & 0x3F)));
                g.DrawRectangle(Pens.DarkGreen, 0, 0, 255, 255);
                g.DrawString("i=" + i + "\nj=" + j, new Font(FontFamily.GenericSansSerif, 20), Brushes.Black, 20, 90);
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }
    }
}
