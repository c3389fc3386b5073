using NoahServerLib;

namespace Privevex.Noah.NoahServerRESTModel.Responses
{
    /// <summary>
    /// The two client-wide switches of the server, as they are set now.
    /// </summary>
    public class CurrentSettingsResult
    {
        public bool IsMobileAppEditPatientsEnabled { get; set; } = false;
        public bool IsHIPAALogEnabled { get; set; } = false;
    }
}
