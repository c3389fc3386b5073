using System.Runtime.InteropServices;
using NoahOpt200.BioMath;
using NoahOpt200.Model;
using NoahOpt200;
using NoahWebUtilitiesWin;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// Kept out of COM type exposure; implementing yesiam marks a type as a system component.
    /// </summary>
    [ComVisible(false)]
    internal interface IAmNoahSystem
    {
        void yesiam();
    }
}
