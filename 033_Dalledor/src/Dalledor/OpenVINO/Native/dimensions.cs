/*
 * A native-sized ranks value plus eight inline dimension slots, dims0 through dims7, so no
 * separate array is allocated.
 */
namespace Dalledor.OpenVINO.Native;

internal struct dimensions
{
    public nuint ranks;
    public nuint dims0;
    public nuint dims1;
    public nuint dims2;
    public nuint dims3;
    public nuint dims4;
    public nuint dims5;
    public nuint dims6;
    public nuint dims7;
}
