using System;

namespace Privevex.Noah.ExternalComponents
{
    /// <summary>
    /// Raised by the Noah controls for an error they report to their host; the language ID lets the
    /// host show the error in the control's language.
    /// </summary>
    public delegate void ControlsErrorEventHandler(object sender, EventArgs e, int languageID);
}
