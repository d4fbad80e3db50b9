/*
 * Checks which tiles IgnMap requests and where it draws its marker. The recording source returns
 * white tiles, so any blue pixel belongs to the marker. With three tiles a side, the point's own
 * tile sits in the middle, and tiles are requested column by column, each from the highest row
 * down. With two tiles a side, the map centres on the tile corner nearest the point.
 */
using System.Collections.Generic;
using System.Drawing;
using GeoTrans;
using GpSpotMe.Ign.TileModel;
using WinTest.TileModel;
using Xunit;

namespace GpSpotMe.Tests
{
    /// <summary>
    /// Which tiles IgnMap asks its source for, and where it puts the blue marker.
    /// </summary>
    public class IgnMapTests
    {
        private class RecordingSource : ITileSource
        {
            public List<Point> Asked = new List<Point>();

            public Tile GetTile(int x, int y)
            {
                Asked.Add(new Point(x, y));
                Bitmap bmp = new Bitmap(256, 256);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                }
                return new Tile(x, y, bmp);
            }
        }

        /// <summary>
        /// Centre of the blue pixels of the map.
        /// </summary>
        private static Point Marker(Bitmap map)
        {
            // If no pixel is blue, the result is ((int.MaxValue − 1) / 2, same), so a marker
            // assert fails instead of passing by chance.
            int minX = int.MaxValue, minY = int.MaxValue, maxX = -1, maxY = -1;
            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    Color c = map.GetPixel(x, y);
                    // Blue means B above 200 with R and G below 100. The white tiles, at 255 in
                    // every channel, never match.
                    if (c.B > 200 && c.R < 100 && c.G < 100)
                    {
                        minX = System.Math.Min(minX, x);
                        maxX = System.Math.Max(maxX, x);
                        minY = System.Math.Min(minY, y);
                        maxY = System.Math.Max(maxY, y);
                    }
                }
            }
            return new Point((minX + maxX) / 2, (minY + maxY) / 2);
        }

        [Fact]
        public void OddCountCentresThePointsTile()
        {
            RecordingSource source = new RecordingSource();
            // UtmToTile gives (429, 4369) for this point, so three tiles a side means columns 428
            // to 430 and rows 4370 down to 4368.
            IgnMap map = new IgnMap(source, new Point(440397, 4474465), 768, 3);

            List<Point> expected = new List<Point>();
            for (int i = 428; i <= 430; i++)
            {
                for (int j = 4370; j >= 4368; j--)
                {
                    expected.Add(new Point(i, j));
                }
            }
            Assert.Equal(expected, source.Asked);
            Assert.Equal(new Size(768, 768), map.Bmp.Size);
            // The map's corner is TileToPx(428, 4370) = (109568, 1118720). The point's pixel is
            // (110072, 1118309), so the marker sits at 110072 − 109568 = 504 across and 1118720 −
            // 1118309 = 411 down, with y flipped.
            Assert.Equal(new Point(504, 411), Marker(map.Bmp));
            Assert.Equal(Converter.TileToPx(new Point(428, 4370)), Converter.UtmToPx(new Point(map.UtmCoordX, map.UtmCoordY)));
        }

        /// <summary>
        /// Each row places the point 10 pixels from its nearest tile corner in a different
        /// direction. The 512-pixel map is centred on that corner, so the marker lands at 256 ± 10
        /// on each axis.
        /// </summary>
        [Theory]
        [InlineData(439445, 4475045, 428, 4370, 266, 266)]
        [InlineData(440389, 4475045, 429, 4370, 246, 266)]
        [InlineData(440389, 4474101, 429, 4369, 246, 246)]
        [InlineData(439445, 4474101, 428, 4369, 266, 246)]
        public void EvenCountCentresTheNearestTileCorner(int x, int y, int firstI, int firstJ, int markerX, int markerY)
        {
            RecordingSource source = new RecordingSource();
            IgnMap map = new IgnMap(source, new Point(x, y), 512, 2);

            // Requests go column by column, and within each column from row firstJ down to firstJ
            // − 1.
            Assert.Equal(new[] { new Point(firstI, firstJ), new Point(firstI, firstJ - 1), new Point(firstI + 1, firstJ), new Point(firstI + 1, firstJ - 1) }, source.Asked);
            Assert.Equal(new Point(markerX, markerY), Marker(map.Bmp));
        }
    }
}
