/*
 * Holds validated init parameters and builds ProcessUnit instances from them; every unit that one
 * factory creates receives the same parameter object.
 */
namespace Recar2.Core
{
    using Dalledor;
    using Algorithms;
    using Dalledor.AppServices;
    using Dalledor.Video;

    internal sealed class ProcessUnitFactory
    {
        private readonly ProcessUnitInitParameters _initParametes;

        public ProcessUnitFactory(ProcessUnitInitParameters initParametes)
        {
            Verify.Argument.IsNotNull<ProcessUnitInitParameters>(initParametes, nameof(initParametes));

            _initParametes = initParametes;
        }

        public ProcessUnit Create() => new ProcessUnit(_initParametes);
    }
}
