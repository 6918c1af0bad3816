using Crownwood.Magic.Common;
using Crownwood.Magic.Collections;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// Denotes a class that has the ability to supply HotZones based on current Redocking state.
    /// </summary>
    public interface IHotZoneSource
    {
        /// <summary>
        /// Request zones that should be considered for current docking operation.
        /// </summary>
        /// <param name="redock">Redocking instance containing all redocking state.</param>
        /// <param name="collection">Collection to recieve the new zones.</param>
		void AddHotZones(Redocker redock, HotZoneCollection collection);
    }
}
