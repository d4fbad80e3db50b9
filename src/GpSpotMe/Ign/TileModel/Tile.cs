/*
 * Holds a tile's grid coordinates together with its image; all three values are fixed at
 * construction.
 */
using System.Drawing;

namespace GpSpotMe.Ign.TileModel
{
    public class Tile
    {
        private int coord_i;    
	    private int coord_j;

        private Bitmap bmp;

        /// <summary>
        /// The bitmap is kept by reference and exposed through Bmp without being copied.
        /// </summary>
        public Tile(int i, int j, Bitmap bmp)
        {
            this.coord_i = i;
            this.coord_j = j;
            this.bmp = bmp;
        }

        public int Coord_I
        {
            get { return coord_i; }
        }

        public int Coord_J
        {
            get { return coord_j; }
        }

        public Bitmap Bmp
        {
            get { return bmp; }
        }
    }
}
