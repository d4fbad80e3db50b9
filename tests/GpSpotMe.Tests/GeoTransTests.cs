/*
 * Pins GeoTrans.Converter to fixed expected values. It covers WGS84 to ED50 UTM, UTM across three
 * zones including a southern point, the geodetic–geocentric round trip, agreement of the general
 * datum shift with the fixed ED50 shift, the poles and the centre of the earth, and the pixel and
 * tile grid. Distances are compared within 0.1 m or 0.01 m, and angles to 8 or 12 decimal places.
 */
using System;
using System.Drawing;
using GeoTrans;
using Xunit;

namespace GpSpotMe.Tests
{
    /// <summary>
    /// Coordinate and map-grid rules of GeoTrans.Converter; reference values from PROJ's cs2cs.
    /// </summary>
    public class GeoTransTests
    {
        [Fact]
        public void PolarWGS84ToUTMinED50GivesTheED50Position()
        {
            double easting, northing;
            Converter.PolarWGS84ToUTMinED50(40.4168, -3.7038, 0, out easting, out northing);
            Assert.Equal(440397.755, easting, 0.1);
            Assert.Equal(4474465.241, northing, 0.1);
        }

        /// <summary>
        /// The zones follow the 6-degree rule: (−5.9845 + 180) / 6 ≈ 29.0, and floor plus one gives
        /// 30. The third row has a negative latitude, so its expected northing of about 6,170 km
        /// includes the 10,000 km southern false northing.
        /// </summary>
        [Theory]
        [InlineData(37.3891, -5.9845, 235766.740, 4142286.847, 30)]
        [InlineData(41.3874, 2.1686, 430485.514, 4582177.409, 31)]
        [InlineData(-34.6037, -58.3816, 373311.938, 6169976.101, 21)]
        public void DecDeg2UTMProjectsOnTheInternationalEllipsoid(double latitude, double longitude, double expectedEasting, double expectedNorthing, int expectedZone)
        {
            double easting, northing;
            int zone;
            Converter.DecDeg2UTM(latitude, longitude, out easting, out northing, out zone);
            Assert.Equal(expectedEasting, easting, 0.1);
            Assert.Equal(expectedNorthing, northing, 0.1);
            Assert.Equal(expectedZone, zone);
        }

        [Fact]
        public void DatumOverloadsRoundTripAndShiftAsTheFixedED50Shift()
        {
            double x, y, z, latitude, longitude, height;
            // Degrees go in, but Convert_Geocentric_To_Geodetic returns radians, hence the
            // multiplication by π/180 in the asserts.
            Converter.GeodeticToGeocentric(Converter.DatumWSG84, 40.4168, -3.7038, 650, out x, out y, out z);
            Converter.Convert_Geocentric_To_Geodetic(Converter.DatumWSG84, x, y, z, out latitude, out longitude, out height);
            Assert.Equal(40.4168 * Math.PI / 180, latitude, 8);
            Assert.Equal(-3.7038 * Math.PI / 180, longitude, 8);
            Assert.Equal(650, height, 0.01);

            // The same shift written out as a Datum. Agreement of the general shift with the fixed
            // ED50 shift to six decimal places shows the two compute one transform.
            Datum ed50 = new Datum()
            {
                Ellipsoid = Converter.INT50,
                Dx = -102.0,
                Dy = -102.0,
                Dz = -129.0,
                Rx = 2.0022805029823482E-06,
                Ry = -8.920571732415305E-07,
                Rz = 1.8665326722716807E-06,
                p = 2.4664E-06
            };
            double xs, ys, zs, xf, yf, zf;
            Converter.GeocentricDatumShiftFromWSG84(ed50, x, y, z, out xs, out ys, out zs);
            Converter.GeocentricDatumShiftFromWSG84toEUS(x, y, z, out xf, out yf, out zf);
            Assert.Equal(xf, xs, 6);
            Assert.Equal(yf, ys, 6);
            Assert.Equal(zf, zs, 6);
        }

        [Fact]
        public void PolesKeepTheirLatitudeInBothOverloads()
        {
            double latitude, longitude, height;
            // The overload without a datum, on the polar axis. Positive or negative z gives
            // latitude ±π/2. At the centre (0, 0, 0) it reports +π/2 and a height of exactly
            // −6356912.
            Converter.Convert_Geocentric_To_Geodetic(0, 0, 6356912, out latitude, out longitude, out height);
            Assert.Equal(Math.PI / 2, latitude, 12);
            Converter.Convert_Geocentric_To_Geodetic(0, 0, -6356912, out latitude, out longitude, out height);
            Assert.Equal(-Math.PI / 2, latitude, 12);
            Converter.Convert_Geocentric_To_Geodetic(0, 0, 0, out latitude, out longitude, out height);
            Assert.Equal(Math.PI / 2, latitude, 12);
            Assert.Equal(-6356912, height);

            // The WSG84 overload follows the same rules. At the centre, its height is minus
            // WSG84's SemiMinorAxis.
            Converter.Convert_Geocentric_To_Geodetic(Converter.DatumWSG84, 0, 0, 6356752, out latitude, out longitude, out height);
            Assert.Equal(Math.PI / 2, latitude, 12);
            Converter.Convert_Geocentric_To_Geodetic(Converter.DatumWSG84, 0, 0, -6356752, out latitude, out longitude, out height);
            Assert.Equal(-Math.PI / 2, latitude, 12);
            Converter.Convert_Geocentric_To_Geodetic(Converter.DatumWSG84, 0, 0, 0, out latitude, out longitude, out height);
            Assert.Equal(Math.PI / 2, latitude, 12);
            Assert.Equal(-Converter.WSG84.SemiMinorAxis, height);
        }

        [Fact]
        public void MapGridPixelsAndTiles()
        {
            Point px = new Point(110072, 1118309);
            // PxToUtm followed by UtmToPx must return this pixel unchanged.
            Assert.Equal(px, Converter.UtmToPx(Converter.PxToUtm(px)));

            // Pixel (110072, 1118309) lies in column 429 and row 4368; UtmToTile names the row above.
            Point utm = new Point(440397, 4474465);
            // The ED50 position from the first test, truncated to whole metres the way MainForm
            // casts it, maps to the same pixel.
            Assert.Equal(px, Converter.UtmToPx(utm));
            Assert.Equal(new Point(429, 4369), Converter.UtmToTile(utm));
            // TileToPx multiplies by 256: 429 × 256 = 109824 and 4369 × 256 = 1118464. That is the
            // row boundary just above pixel row 1118309, since 4368 × 256 = 1118208.
            Assert.Equal(new Point(109824, 1118464), Converter.TileToPx(new Point(429, 4369)));
        }
    }
}
