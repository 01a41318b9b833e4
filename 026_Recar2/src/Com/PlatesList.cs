/*
 * Read-only plate collection for COM clients, backed by a private list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Recar2.Com
{
    [ComVisible(false)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(Recar2.Com.IPlatesList))]
    [Guid("5B8BCC53-5DFD-470B-88FE-C92128A26890")]
    
    internal sealed class PlatesList : IPlatesList
    {
        private readonly List<IRecarSolution> _plates = new List<IRecarSolution>();
        public int Length => _plates.Count;

        /// <summary>
        /// An out-of-range index returns null instead of throwing, for example GetPlate(-1) or
        /// GetPlate(Length).
        /// </summary>
        public IRecarSolution GetPlate(int i) => i >= 0 && i < Length ? _plates[i] : null;
    }
}
