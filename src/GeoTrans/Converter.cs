/*
 * Converts positions between geodetic latitude/longitude/height, Earth-centred X/Y/Z coordinates
 * and UTM grid coordinates, and maps grid coordinates to pixel and tile indices.
 * PolarWGS84ToUTMinED50 chains the steps. Degrees on the WGS84 ellipsoid become X/Y/Z, which are
 * shifted into the ED50 frame, turned back into latitude and longitude on the International
 * ellipsoid, and projected with DecDeg2UTM. The first three steps also have overloads taking a
 * Datum, so other ellipsoids and shift parameters can be used. The methods keep no state; the only
 * shared data are the constants and the readonly ellipsoid and datum values.
 */
using System;
using System.Drawing;

namespace GeoTrans
{
    public static class Converter
    {
        //Constants
        private const double WGS84_E2 = 0.006694379990197;
        /// <summary>
        /// E4 and E6 equal E2 squared and cubed for the same ellipsoid (0.0066944^2 ≈ 4.4815E-05).
        /// </summary>
        private const double WGS84_E4 = 4.481472345314999E-05;
        private const double WGS84_E6 = 3.000067879509795E-07;
        private const double WGS84_SEMI_MAJOR_AXIS = 6378137;
        private const double WGS84_SEMI_MINOR_AXIS = 6356752.3142450002;
        private const double INT_SEMI_MAJOR_AXIS = 6378388;
        private const double INT_SEMI_MINOR_AXIS = 6356912;
        private const double INT_E2 = 0.006722653187150000;
        /// <summary>
        /// Square and cube of INT_E2; with INT_E2 they form the coefficients of the series in
        /// m_calc.
        /// </summary>
        private const double INT_E4 = 4.519406587469805E-05;
        private const double INT_E6 = 3.038240309928059E-07;
        private const double INT_EP2 = 0.0067681531333830194;
        /// <summary>
        /// In radians; DecDeg2UTM subtracts it from a longitude already reduced to an offset inside
        /// its 6-degree zone, so easting is measured from this meridian within the zone.
        /// </summary>
        private const double UTM_LONGITUDE_OF_ORIGIN = 0.05235987755982988;
        private const double UTM_LATITUDE_OF_ORIGIN = 0.0;
        private const double UTM_FALSE_EASTING = 500000.0;
        private const double UTM_FALSE_NORTHING_N = 0.0;
        /// <summary>
        /// Added to the northing for negative latitudes, so southern points get northings counted
        /// from this offset instead of negative values.
        /// </summary>
        private const double UTM_FALSE_NORTHING_S = 10000000.0;
        /// <summary>
        /// Multiplies both the northing and the easting series in DecDeg2UTM.
        /// </summary>
        private const double UTM_SCALE_FACTOR = 0.9996;
        private const double SECONDS_PER_RADIAN = 206264.8062471;
        /// <summary>
        /// Shift from WGS84 X/Y/Z to ED50. The translations in metres are subtracted. Rx, Ry and Rz
        /// act as small rotation angles multiplied straight into the coordinates, and p scales by
        /// subtracting p times each coordinate.
        /// </summary>
        private const double WGS_EUS_Dx = -102.0;
        private const double WGS_EUS_Dy = -102.0;
        private const double WGS_EUS_Dz = -129.0;
        private const double WGS_EUS_Rx = 2.0022805029823482E-06;
        private const double WGS_EUS_Ry = -8.920571732415305E-07;
        private const double WGS_EUS_Rz = 1.8665326722716807E-06;
        private const double WGS_EUS_p = 2.4664E-06;

        //Ellispoids
        public static readonly Ellipsoid WSG84 = new Ellipsoid()
        {
            SemiMajorAxis = WGS84_SEMI_MAJOR_AXIS,
            SemiMinorAxis = WGS84_SEMI_MINOR_AXIS,
            E2 = WGS84_E2,
            Ep2 = 0.00673949674228
        };

        /// <summary>
        /// International ellipsoid used for the ED50 side; its E2 and Ep2 match the INT_ constants
        /// that the overloads without a Datum use.
        /// </summary>
        public static readonly Ellipsoid INT50 = new Ellipsoid()
        {
            SemiMajorAxis = INT_SEMI_MAJOR_AXIS,
            SemiMinorAxis = 6356911.9,
            E2 = INT_E2,
            Ep2 = INT_EP2
        };

        /// <summary>
        /// All shift terms are zero, so GeocentricDatumShiftFromWSG84 with this datum returns its
        /// input coordinates unchanged.
        /// </summary>
        public static readonly Datum DatumWSG84 = new Datum()
        {
            Ellipsoid = WSG84,
            Dx = 0,
            Dy = 0,
            Dz = 0,
            Rx = 0,
            Ry = 0,
            Rz = 0,
            p = 0
        };

        /// <summary>
        /// Holds the same parameters that GeocentricDatumShiftFromWSG84toEUS hard-codes, so the
        /// Datum-based methods with this value follow that path.
        /// </summary>
        static readonly Datum DatumED50 = new Datum()
        {
            Ellipsoid = INT50,
            Dx = WGS_EUS_Dx,
            Dy = WGS_EUS_Dy,
            Dz = WGS_EUS_Dz,
            Rx = WGS_EUS_Rx,
            Ry = WGS_EUS_Ry,
            Rz = WGS_EUS_Rz,
            p = WGS_EUS_p
        };
        //End Ellipsoids

        /// <summary>
        /// Преобразует полярные сферические координаты в UTM с площадкой ED50
        /// </summary>
        /// <param name="latitude">Широта</param>
        /// <param name="longitude">Долгота</param>
        /// <param name="easting">UTM easting</param>
        /// <param name="northing">UTM northing</param>
        public static void PolarWGS84ToUTMinED50(double latitude, double longitude, double height, out double easting, out double northing)
        {
            // Convert to geocentric coordinates
            double x, y, z, XS, YS, ZS; 
            // Only easting and northing reach the caller; the ED50 height HE and the zone number
            // stay local.
            double lat_ED_50, long_ED_50, lat_grades, long_grades, HE;
            int utmZone;

            // Latitude and longitude enter in decimal degrees; with the height they become WGS84
            // X/Y/Z.
            GeodeticToGeocentricGWS84(latitude, longitude, height, out x, out  y,out  z);

            GeocentricDatumShiftFromWSG84toEUS (x, y, z, out XS, out YS, out ZS);

            // This overload uses the International ellipsoid constants and returns radians. That
            // is why degrees are computed next, which DecDeg2UTM expects.
            Convert_Geocentric_To_Geodetic (XS, YS, ZS, out lat_ED_50, out long_ED_50, out HE); 

            lat_grades = lat_ED_50 * (180 / Math.PI);
            long_grades = long_ED_50 * (180 / Math.PI);
            
            DecDeg2UTM(lat_grades, long_grades, out easting, out  northing, out utmZone);
        }

        /// <summary>
        /// Projects latitude and longitude in decimal degrees with the transverse Mercator series
        /// on the International ellipsoid and reports the zone. The zone is the floor of
        /// longitude/6 plus 31. For 37.6, (int)6.27 = 6, the longitude becomes 1.6 and the zone 37.
        /// For -3.5, (int)-0.58 = 0, decremented to -1, the longitude becomes -3.5 + 6 = 2.5 and
        /// the zone 30. The decrement is needed because the int cast rounds toward zero.
        /// </summary>
        public static void DecDeg2UTM(double latitude, double longitude, 
                              out double easting, out double northing, out int zone)
        {
            double arc, arcOrigin, aTerm, aTerm2, ePrime2, cTerm, tTerm, radius;

            zone = (int)(longitude / 6);
            if (longitude < 0)
                zone--;
            longitude -= zone * 6;

            zone += 31;

            longitude *= (Math.PI / 180);
            latitude *= (Math.PI / 180);

            
            // Meridian arc length from the equator to the latitude: the m_calc series scaled by
            // the semi-major axis.
            arc =  INT_SEMI_MAJOR_AXIS * m_calc(latitude);
            // With the origin latitude at zero, this term is always zero.
            arcOrigin =  INT_SEMI_MAJOR_AXIS * m_calc(UTM_LATITUDE_OF_ORIGIN);
            // A is the longitude offset from the origin meridian times cos(latitude). C = e'^2
            // cos^2 and T = tan^2 are the series terms, and radius is the prime-vertical radius a
            // / sqrt(1 - e^2 sin^2).
            aTerm = (longitude - UTM_LONGITUDE_OF_ORIGIN) * Math.Cos(latitude);
            aTerm2 = aTerm * aTerm;
            // Second eccentricity squared of the International ellipsoid, written out locally; it
            // is close to INT_EP2.
            ePrime2 = 0.0067681531333832578;
            cTerm = ePrime2 * Math.Pow(Math.Cos(latitude), 2);
            tTerm = Math.Tan(latitude);
            tTerm *= tTerm;

            radius = INT_SEMI_MAJOR_AXIS / Math.Sqrt(1 - (INT_E2) * Math.Pow(Math.Sin(latitude), 2));
            northing = UTM_SCALE_FACTOR * (arc - arcOrigin + radius * Math.Tan(latitude) * (aTerm2 / 2.0 + 
                        (5.0 - tTerm + 9.0 * cTerm + 4.0 * cTerm * cTerm) * aTerm2 * aTerm2 / 24.0 + 
                        (61.0 - 58.0 * tTerm + tTerm * tTerm + 600 * cTerm - 330.0 * ePrime2) * aTerm2 * aTerm2 * aTerm2 / 720));

            // Latitude is in radians here, but only its sign decides whether the southern false
            // northing is added.
            if (latitude < 0)
                northing = northing + UTM_FALSE_NORTHING_S;

            // Easting is the scaled series in A plus the false easting, so a point on the origin
            // meridian, where A = 0, gets exactly 500000.
            easting = (UTM_FALSE_EASTING +
                        UTM_SCALE_FACTOR * radius * (aTerm + (1 - tTerm + cTerm) * aTerm2 * aTerm / 6.0 +
                        (5.0 - 18.0 * tTerm + tTerm * tTerm + 72.0 * cTerm - 58.0 * ePrime2) * aTerm2 * aTerm2 * aTerm / 120.0));
        }

        /// <summary>
        /// Meridian arc series for a unit semi-major axis, taking latitude in radians, with
        /// coefficients from INT_E2, INT_E4 and INT_E6. It returns 0 at latitude 0, which makes
        /// arcOrigin zero.
        /// </summary>
        private static double m_calc(double lat)
        {
            return ((1.0 - INT_E2 / 4.0 - 3.0 * (INT_E4) / 64.0 - 5.0 * (INT_E6) / 256.0) * lat - 
            (3.0 * INT_E2 / 8.0 + 3.0 * (INT_E4) / 32.0 + 45.0 * (INT_E6) / 1024.0) * Math.Sin(2.0 * lat) + 
            (15.0 * (INT_E4) / 256.0 + 45.0 * (INT_E6) / 1024.0) * Math.Sin(4.0 * lat) -
            (35.0 * (INT_E6) / 3072.0) * Math.Sin(6.0 * lat));
        }

        /// <summary>
        /// Converts degrees to radians, then computes X = (N + h) cos φ cos λ, Y = (N + h) cos φ
        /// sin λ and Z = ((1 - e^2) N + h) sin φ with the WGS84 constants, where N is the
        /// prime-vertical radius. Example: latitude 0, longitude 0 and height 0 give N = a, so X =
        /// 6378137 and Y = Z = 0.
        /// </summary>
        public static void GeodeticToGeocentricGWS84(double latitude, double longitude, double height, out double x, out double y, out  double z)
        // GeodeticToGeocetric - к геоцентрическим
        // The function GeodeticToGeocentric converts geodetic coordinates, latitude, longitude, 
        //  and ellipsoidal height, to geocentric; equivalent to the subroutine geoxyz.
        {
            latitude *= (Math.PI / 180);
            longitude *= (Math.PI / 180);
            
            double Rn = (WGS84_SEMI_MAJOR_AXIS) / Math.Sqrt((1 - WGS84_E2 * Math.Sin(latitude) * Math.Sin(latitude)));
            double cosfi = Math.Cos(latitude);
            double cosla = Math.Cos(longitude);
            double sinfi = Math.Sin(latitude);
            double sinla = Math.Sin(longitude);
            double r = 1 - WGS84_E2;

            x = (Rn + height) * cosfi * cosla;
            y = (Rn + height) * cosfi * sinla;
            z = ((r * Rn) + height) * sinfi;

        }

        /// <summary>
        /// Same formulas as GeodeticToGeocentricGWS84, but the semi-major axis and E2 come from
        /// dt.Ellipsoid; the datum's shift terms take no part.
        /// </summary>
        public static void GeodeticToGeocentric(Datum dt, double latitude, double longitude, double height, out double x, out double y, out  double z)
        // GeodeticToGeocetric - к геоцентрическим
        // The function GeodeticToGeocentric converts geodetic coordinates, latitude, longitude, 
        //  and ellipsoidal height, to geocentric; equivalent to the subroutine geoxyz.
        {
            latitude *= (Math.PI / 180);
            longitude *= (Math.PI / 180);

            double Rn = (dt.Ellipsoid.SemiMajorAxis) / Math.Sqrt((1 - dt.Ellipsoid.E2 * Math.Sin(latitude) * Math.Sin(latitude)));
            double cosfi = Math.Cos(latitude);
            double cosla = Math.Cos(longitude);
            double sinfi = Math.Sin(latitude);
            double sinla = Math.Sin(longitude);
            double r = 1 - dt.Ellipsoid.E2;

            x = (Rn + height) * cosfi * cosla;
            y = (Rn + height) * cosfi * sinla;
            z = ((r * Rn) + height) * sinfi;

        }

        /// <summary>
        /// Shifts with the WGS_EUS constants. Each output subtracts the translation, adds
        /// first-order rotation cross terms and subtracts p times the input, e.g. xs gains -Rz*yo +
        /// Ry*zo.
        /// </summary>
        public static void GeocentricDatumShiftFromWSG84toEUS(double xo, double yo, double zo, 
            out double xs, out double ys, out double zs)
        // Смещение геоцентрических координат из WSG84 в EUS
        {
            xs = xo - WGS_EUS_Dx - WGS_EUS_Rz * yo + WGS_EUS_Ry * zo - WGS_EUS_p * xo;
            ys = yo - WGS_EUS_Dy + WGS_EUS_Rz * xo - WGS_EUS_Rx * zo - WGS_EUS_p * yo;
            zs = zo - WGS_EUS_Dz - WGS_EUS_Ry * xo + WGS_EUS_Rx * yo - WGS_EUS_p * zo;
        }

        /// <summary>
        /// Same arithmetic as GeocentricDatumShiftFromWSG84toEUS, with the seven terms taken from
        /// dt; dt.Ellipsoid is not read.
        /// </summary>
        public static void GeocentricDatumShiftFromWSG84(Datum dt, double xo, double yo, double zo,
            out double xs, out double ys, out double zs)
        // Смещение геоцентрических координат из WSG84
        // Datum - Парамтеры датума
        {
            xs = xo - dt.Dx - dt.Rz * yo + dt.Ry * zo - dt.p * xo;
            ys = yo - dt.Dy + dt.Rz * xo - dt.Rx * zo - dt.p * yo;
            zs = zo - dt.Dz - dt.Ry * xo + dt.Rx * yo - dt.p * zo;
        }

        /// <summary>
        /// Produces latitude and longitude in radians and height in metres on the International
        /// ellipsoid, using one closed-form correction of an initial angle rather than a loop.
        /// </summary>
        public static void Convert_Geocentric_To_Geodetic(double X, double Y, double Z, out double Latitude, out double Longitude, out double Height)
        // The function Convert_Geocentric_To_Geodetic converts geocentric 
        //  coordinates (X, Y, Z) to geodetic coordinates (Latitude, Longitude, 
        //  and Height), according to the current ellipsoid parameters.
        {
            //Local Variables
            double P;
            double RR;
            double ZK;
            double RK;
            double CT;
            double ST;
            double RN;
            double RX;
            double RY;
            double RK_RN;
            double CT1;
            double ST1;
            double N_Phi1;
            bool At_Pole = false;  // indicates whether location is in polar region
            
            const double a = INT_SEMI_MAJOR_AXIS;
            double b = INT_SEMI_MINOR_AXIS;

            const double ep2 = INT_EP2;
            const double e2 = INT_E2;

            //End Local Variables 

            if (X != 0.0)
            {
                // Atan2 covers all four quadrants; the X = 0 branch below handles the ±90 degree
                // meridians and the polar axis separately.
                Longitude = Math.Atan2(Y, X);
            }
            else
            {
                if (Y > 0)
                {
                    Longitude = Math.PI / 2;
                }
                else if (Y < 0)
                {
                    Longitude = -Math.PI / 2;
                }
                else
                {
                    // On the polar axis longitude has no value and is set to 0. The latitude set
                    // here is replaced by the Sign(Z) value at the end.
                    At_Pole = true;
                    Longitude = 0.0;
                    if (Z > 0.0)
                    {  /* north pole */
                        Latitude = Math.PI / 2;
                    }
                    else if (Z < 0.0)
                    {  /* south pole */
                        Latitude = -Math.PI / 2;
                    }
                    else
                    {  /* center of earth */
                        // At X = Y = Z = 0 no direction exists, so the method returns early with
                        // latitude π/2 and height minus the semi-minor axis.
                        Latitude = Math.PI / 2;
                        Height = -b;
                        return;
                    }
                }
            }
            RR = X * X + Y * Y;
            P = Math.Sqrt(RR);
            // The first estimate is the angle of (P, Z scaled by a fixed factor), with CT and ST
            // as its sine and cosine. RX and RY correct that point using the ellipsoid axes, and
            // CT1 and ST1 become the sine and cosine of the corrected latitude.
            ZK = Z * 1.0026;
            RK = Math.Sqrt(ZK * ZK + RR);
            CT = ZK / RK;
            ST = P / RK;
            RN = CT * CT * CT;
            RX = Z + b * ep2 * RN;
            RY = P - a * e2 * ST * ST * ST;
            RK_RN = Math.Sqrt(RX * RX + RY * RY);
            CT1 = RX / RK_RN;
            ST1 = RY / RK_RN;
            N_Phi1 = (a / (Math.Sqrt(1 - e2 * CT1 * CT1)));
            // Uses P / cos φ - N while |ST1| is at least the threshold, and Z / sin φ - N (1 -
            // e^2) otherwise, so neither divisor comes close to zero. On the axis P = 0 makes ST1
            // zero, which picks the last branch.
            if (ST1 >= 0.3826834323650898)
            {
                Height = (P / ST1) - N_Phi1;
            }
            else if (ST1 <= -0.3826834323650898)
            {
                Height = (P / -ST1) - N_Phi1;
            }
            else
            {
                Height = (Z / CT1) + N_Phi1 * (e2 - 1);
            }
            if (!At_Pole)
            {
                // Atan of the ratio gives a latitude in (-π/2, π/2), with its sign following CT1
                // while ST1 is positive.
                Latitude = Math.Atan(CT1 / ST1);
            }
            else
            {
                Latitude = Math.Sign(Z) * Math.PI / 2;
            }
        }

        /// <summary>
        /// Same algorithm as the overload above, with the semi-major axis, b, E2 and Ep2 read from
        /// dt.Ellipsoid; the datum's shift terms take no part.
        /// </summary>
        public static void Convert_Geocentric_To_Geodetic(Datum dt, double X, double Y, double Z, out double Latitude, out double Longitude, out double Height)
        // The function Convert_Geocentric_To_Geodetic converts geocentric 
        //  coordinates (X, Y, Z) to geodetic coordinates (Latitude, Longitude, 
        //  and Height), according to the current ellipsoid parameters.
        {
            //Local Variables
            double P;
            double RR;
            double ZK;
            double RK;
            double CT;
            double ST;
            double RN;
            double RX;
            double RY;
            double RK_RN;
            double CT1;
            double ST1;
            double N_Phi1;
            bool At_Pole = false;  // indicates whether location is in polar region

            //End Local Variables 

            double b = dt.Ellipsoid.SemiMinorAxis;
            double ep2 = dt.Ellipsoid.Ep2;

            At_Pole = false;
            if (X != 0.0)
            {
                Longitude = Math.Atan2(Y, X);
            }
            else
            {
                if (Y > 0)
                {
                    Longitude = Math.PI / 2;
                }
                else if (Y < 0)
                {
                    Longitude = -Math.PI / 2;
                }
                else
                {
                    At_Pole = true;
                    Longitude = 0.0;
                    if (Z > 0.0)
                    {  /* north pole */
                        Latitude = Math.PI / 2;
                    }
                    else if (Z < 0.0)
                    {  /* south pole */
                        Latitude = -Math.PI / 2;
                    }
                    else
                    {  /* center of earth */
                        Latitude = Math.PI / 2;
                        Height = -b;
                        return;
                    }
                }
            }
            RR = X * X + Y * Y;
            P = Math.Sqrt(RR);
            ZK = Z * 1.0026;
            RK = Math.Sqrt(ZK * ZK + RR);
            CT = ZK / RK;
            ST = P / RK;
            RN = CT * CT * CT;
            RX = Z + b * ep2 * RN;
            RY = P - dt.Ellipsoid.SemiMajorAxis * dt.Ellipsoid.E2 * ST * ST * ST;
            RK_RN = Math.Sqrt(RX * RX + RY * RY);
            CT1 = RX / RK_RN;
            ST1 = RY / RK_RN;
            N_Phi1 = (dt.Ellipsoid.SemiMajorAxis / (Math.Sqrt(1 - dt.Ellipsoid.E2 * CT1 * CT1)));
            if (ST1 >= 0.3826834323650898)
            {
                Height = (P / ST1) - N_Phi1;
            }
            else if (ST1 <= -0.3826834323650898)
            {
                Height = (P / -ST1) - N_Phi1;
            }
            else
            {
                Height = (Z / CT1) + N_Phi1 * (dt.Ellipsoid.E2 - 1);
            }
            if (!At_Pole)
            {
                Latitude = Math.Atan(CT1 / ST1);
            }
            else
            {
                Latitude = Math.Sign(Z) * Math.PI / 2;
            }
        }

        /// <summary>
        /// Maps integer grid coordinates to pixels by subtracting fixed offsets and dividing by 4
        /// with integer division, which truncates toward zero. X 117 and 119 both give pixel 2, X
        /// 107 gives 0 and X 105 gives -1.
        /// </summary>
        public static Point UtmToPx(Point utmPoint)
        {
            return new Point()
            {
                X = (utmPoint.X - 109) / 4,
                Y = (utmPoint.Y - 1229) / 4
            };
        }

        /// <summary>
        /// Inverse of UtmToPx: the UTM point at a pixel's corner.
        /// </summary>
        public static Point PxToUtm(Point pxPoint)
        {
            // Reverses UtmToPx only up to the dropped remainder: pixel 2 gives X 117, whichever of
            // 117 to 120 produced it.
            return new Point()
            {
                X = 4 * pxPoint.X + 109,
                Y = 4 * pxPoint.Y + 1229
            };
        }

        /// <summary>
        /// Divides each pixel coordinate by 256, truncating, and adds 1 to the Y index: pixel Y 300
        /// gives tile row 2.
        /// </summary>
        public static Point UtmToTile(Point utmPoint)
        {
            Point pxpoint = UtmToPx(utmPoint);

            return new Point()
            {
                X = pxpoint.X / 256,
                Y = pxpoint.Y / 256 + 1
            };
        }


        public static Point TileToPx(Point tilePoint)
        {
            // Returns the pixel at a tile's corner by scaling each index by 256, e.g. tile (3, 2)
            // gives (768, 512).
            return new Point(tilePoint.X * 256, tilePoint.Y * 256);
        }
    }
}
