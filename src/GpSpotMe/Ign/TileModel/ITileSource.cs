/*
 * Abstraction for any provider returning a tile for grid coordinates.
 */
namespace GpSpotMe.Ign.TileModel
{
    public interface ITileSource
    {
        Tile GetTile(int x, int y);
    }
}
