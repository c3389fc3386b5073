namespace Privevex.Noah.Common
{
    // The shared business types BusinessAPI hands out (the Module API part that also names this
    // namespace, 029, is not built with it).

    public enum FastViewDataFormat
    {
        Unknown = 0,
        PDF,
        RTF,
        JPG,
        FlowDocument,
    }

    public enum MobileAppType
    {
        Unknown = 0,
        FittingApp,
        MeasurementApp,
        GeneralApp,
        Document,
        NoahMobileServiceApp,
    }

    public class Manufacturer
    {
        public int Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A data type (action category) as the global objects describe it; Ear: the ear it is
    /// measured on, if any.
    /// </summary>
    public class ActionCategory
    {
        public short Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string IconPath { get; set; }
        public int Ear { get; set; }
    }

    public class MobileApp
    {
        public int ModuleID { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public MobileAppType MobileAppType { get; set; }
    }
}
