using System.Collections.ObjectModel;
using Privevex.Noah.ExternalComponents.Model;

namespace Privevex.Noah.ExternalComponents.Interfaces
{
    /// <summary>
    /// The Noah Mobile configuration the controls show and edit; the host implements it over the
    /// business API and submits it when the user confirms.
    /// </summary>
    public interface INoahMobileConfigurationService
    {
        bool IsNoahMobileCloudEnabled { get; set; }
        bool IsNoahMobileLanEnabled { get; set; }
        string Alias { get; set; }
        bool AliasChangedByUser { get; set; }
        NoahMobileCloudDataCenter DataCenter { get; set; }
        string SupportEmail { get; set; }
        bool SupportEmailChangedByUser { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        bool UseProxy { get; set; }
        bool ServiceAppsEnabled { get; set; }
        AccessLevel DefaultAccessLevel { get; set; }
        ObservableCollection<NoahMobileApp> Apps { get; }
    }
}
