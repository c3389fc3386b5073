using Privevex.Noah.NoahServerLib;

namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    /// <summary>
    /// Both settings are get-only and private, fixed at false for every instance.
    /// </summary>
    public class CurrentSettingsResult
    {
        bool IsMobileAppEditPatientsEnabled { get; } = false;
        bool IsHIPAALogEnabled { get; } = false;
    }
}
