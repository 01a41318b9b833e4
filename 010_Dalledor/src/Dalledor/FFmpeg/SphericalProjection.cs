/*
 * Spherical projection kinds: equirectangular, cube map, or tiled equirectangular.
 */
namespace Dalledor.FFmpeg {
    public enum SphericalProjection {
        Equirectangular,
        CubeMap,
        EquirectangularTile,
    }
}
