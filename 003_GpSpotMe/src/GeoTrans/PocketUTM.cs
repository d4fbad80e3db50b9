namespace GeoTrans
{
    /// <summary>
    /// Holds ellipsoid constants; E2 and Ep2 are kept alongside the axes rather than derived from
    /// them here.
    /// </summary>
    public struct Ellipsoid
    {
        public double SemiMajorAxis;
        public double SemiMinorAxis;
        public double E2;
        public double Ep2;  
    }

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
