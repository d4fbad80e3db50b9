using System;
using System.Drawing;
using TileModel;
using GpSpotMe.Ign.TileModel;

namespace WinTest.TileModel
{
    /// <summary>
    /// Clase para manejar un mapa de tamaño variable usando tiles
    /// Crea un nuevo mapa con las coordenadas indicadas en el centro
    /// </summary>
    public class IgnMap
    {
        //Calcula el tile para las coordenadas indicadas (centro del mapa)
        //Si el numero de tiles es impar, el centro estara en el tile
        //Si el numero de tiles es par, el centro estara en la interseccion de cuatro tiles
        //
        //Como solo memorizamos el tile primero, calculamos la posicion del mapa nuevo,
        //asi como del punto UTM asociado
        /// <summary>
        /// Crea un nuevo mapa compuesto de tiles con las coordenadas indicadas en el centro
        /// </summary>
        public IgnMap(ITileSource source, Point utmCoord, int size, int nt)
        {
            Point tilesCoord = GeoTrans.Converter.UtmToTile(utmCoord);
            Point newOrigin = new Point();
            if (nt % 2 == 1)
            {
                // Odd count: the point's tile is central, so origin sits nt/2 tiles left and
                // above, e.g. nt=3 gives one tile each way.
                int inc = nt / 2;
                newOrigin.X = tilesCoord.X - inc;
                newOrigin.Y = tilesCoord.Y + inc;
            }
            else
            {
                // For an even count the centre must sit on a tile corner, so the quadrant of the
                // point inside its tile (128 = half of 256 px) picks which of the four
                // neighbouring tiles is top-left.
                Point pxCoord = GeoTrans.Converter.UtmToPx(utmCoord);
                Point pxFirstCoord = GeoTrans.Converter.TileToPx(tilesCoord);
                int diffX = pxCoord.X - pxFirstCoord.X;
                // Y is subtracted the other way because tile and UTM Y grow upward while pixel
                // rows grow downward.
                int diffY = pxFirstCoord.Y - pxCoord.Y;
                // Point in left, lower quarter: origin moves one tile left and one up.
                if (diffX < 128 && diffY < 128)
                {
                    newOrigin.X = tilesCoord.X - 1;
                    newOrigin.Y = tilesCoord.Y + 1;
                }
                else if (diffX >= 128 && diffY < 128)
                {
                    newOrigin.X = tilesCoord.X;
                    newOrigin.Y = tilesCoord.Y + 1;
                }
                else if (diffX >= 128 && diffY >= 128)
                {
                    newOrigin.X = tilesCoord.X;
                    newOrigin.Y = tilesCoord.Y;
                }
                else
                {
                    newOrigin.X = tilesCoord.X - 1;
                    newOrigin.Y = tilesCoord.Y;
                }
                // Extra tiles beyond the central 2x2 are split evenly, e.g. nt=4 gives inc=1, so
                // origin moves one more tile left and up.
                int inc = (nt - 2) / 2;
                if (inc > 0)
                {
                    newOrigin.X -= inc;
                    newOrigin.Y += inc;
                }
            }
            Bitmap newMap = new Bitmap(nt * 256, nt * 256);
            using (Graphics g = Graphics.FromImage(newMap))
            {
                // Coral shows through wherever a tile fails to draw.
                g.FillRectangle(new SolidBrush(Color.Coral), 0, 0, newMap.Height, newMap.Width);
                for (int i = 0; i < nt; ++i)
                {
                    for (int j = 0; j < nt; ++j)
                    {
                        // Column i advances X; row j goes down the image, so tile Y decreases.
                        Tile tileAtI = source.GetTile(newOrigin.X + i, newOrigin.Y - j);
                        g.DrawImage(tileAtI.Bmp, i * 256, j * 256);
                    }
                }
                //Marcamos
                Point markerPx = GeoTrans.Converter.UtmToPx(utmCoord);
                Point originPx = GeoTrans.Converter.TileToPx(newOrigin);
                // Marker offset is relative to the top-left tile's pixel origin, with Y flipped
                // for screen rows.
                int xMarker = markerPx.X - originPx.X;
                int yMarker = originPx.Y - markerPx.Y;
                Pen markerPen = new Pen(Color.Blue, 2);
                g.DrawEllipse(markerPen, xMarker - 4, yMarker - 4, 8, 8);
                markerPen.Width = 1;
                g.DrawEllipse(markerPen, xMarker - 8, yMarker - 8, 16, 16);
            }
            // Only the first tile is kept, so the map's UTM reference is the top-left tile corner,
            // not the requested centre.
            this.utmCoord = GeoTrans.Converter.PxToUtm(GeoTrans.Converter.TileToPx(newOrigin));
            bmp = newMap;
        }

        public IgnMap(int i, int j, Bitmap bmp)
        {
            utmCoord = new Point(i, j);
            this.bmp = bmp;
        }

        public IgnMap(Point utmCoord, Bitmap bmp)
        {
            this.utmCoord = utmCoord;
            this.bmp = bmp;
        }

        public int UtmCoordX { get { return utmCoord.X; } }

        public int UtmCoordY { get { return utmCoord.Y; } }

        public Bitmap Bmp { get { return bmp; } }

        private Point utmCoord;

        private Bitmap bmp;
    }
}
