/*
 * Command-line parameter contract that exposes only a name.
 */
namespace Dalledor.Systems {
    public interface ICmdLineParameter {
        string Name { get; }
    }
}
