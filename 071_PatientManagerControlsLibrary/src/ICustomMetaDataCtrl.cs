using Privevex.Noah.BusinessAPI;

namespace PatientManagerControlsLibrary
{
    /// <summary>
    /// What a custom metadata control (a UIElement in a plug-in assembly, picked in the integration
    /// configuration) offers ManuelWebExportCustomDataWindow: the metadata and the business-system
    /// user it edits, its start with the business API, and its check before the export goes on.
    /// </summary>
    public interface ICustomMetaDataCtrl
    {
        byte[] CustomMetaData { get; set; }

        string BusinessSystemUserID { get; set; }

        void Initialize(BusinessAPI businessAPI);

        bool IsOkValidation();
    }
}
