/*
 * Exposes an engine object's settings as a non-generic key/value dictionary.
 */
using System.Collections;

namespace NOAHConsoleLib.Common
{
    public interface INOAHEngineObject
    {
        IDictionary properties { get; }
    }
}
