using Privevex.Noah.BusinessAPI;

namespace PatientBrowser
{
    /// <summary>
    /// The installation kinds the configuration wizard offers, kept as BusinessSystemSettings'
    /// InstallationType (default 0).
    /// </summary>
    public enum InstallationEnum
    {
        Standalone = 0,
        RemoteNoahServer = 1,
        LocalOrRemoteNoahServer = 2,
        NoahESProxyServer = 3
    }

    /// <summary>
    /// Action data type codes the browser looks at: the ones the side panels show (as 004's
    /// LatestActions reads them) and the metadata actions the browser itself writes.
    /// </summary>
    public enum DataTypeEnum : short
    {
        AudioConfig = DataTypes.Audiogram,
        TypeA_Left_RS232 = DataTypes.DeviceSelectionLeft,
        TypeA_Right_RS232 = DataTypes.DeviceSelectionRight,
        TypeB = DataTypes.LeftControl,
        MetaData = 304
    }

    /// <summary>
    /// Action data formats: the audiogram formats the side panel and the reports read (200 is the one
    /// 014 parses, 500 the XML form 004 converts newer data to), and the browser's metadata.
    /// </summary>
    public enum MetaDataFormatEnum : short
    {
        Other = 0,
        BusinessWindowsSetting = 100,
        NoahApplicationOption = 200,
        AssyA = 500
    }

    public enum MetaDataFormatExtEnum : short
    {
        ManuelWebTransmission = 1
    }
}
