/*
 * Holds an ellipsoid plus translation, rotation and scale terms for a geocentric coordinate shift.
 */
namespace GeoTrans
{
    public struct Datum
    {
        public Ellipsoid Ellipsoid;

        public double Dx;
        public double Dy;
        public double Dz;

        public double Rx;
        public double Ry;
        public double Rz;

        public double p;
    }
}
