/*
 * Holds an ellipsoid's axes and squared eccentricities for the coordinate conversions.
 */
namespace GeoTrans
{
    public struct Ellipsoid
    {
        public double SemiMajorAxis;
        public double SemiMinorAxis;
        public double E2;
        public double Ep2;
    }
}
