/*
 * Declares the handler type for region change notifications; it takes only the sender.
 */
namespace BusinessSystemControlsLibrary.ViewModel
{
    public delegate void NoahRegionChanged(object sender);
}
