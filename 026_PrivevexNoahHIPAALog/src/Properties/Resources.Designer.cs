using System.Globalization;
using System.Resources;

namespace Privevex.Noah.HIPAALog.Properties
{
    /// <summary>
    /// The plug-in's texts (Resources.resx), public so that the views can bind them with x:Static.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("Privevex.Noah.HIPAALog.Properties.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string Activity2 => ResourceManager.GetString("Activity2", Culture);
        public static string All => ResourceManager.GetString("All", Culture);
        public static string Apply => ResourceManager.GetString("Apply", Culture);
        public static string Archive_CloseArchive => ResourceManager.GetString("Archive_CloseArchive", Culture);
        public static string Archive_View => ResourceManager.GetString("Archive_View", Culture);
        public static string CloseArchive => ResourceManager.GetString("CloseArchive", Culture);
        public static string Computer => ResourceManager.GetString("Computer", Culture);
        public static string Copy => ResourceManager.GetString("Copy", Culture);
        public static string DateRange => ResourceManager.GetString("DateRange", Culture);
        public static string Date_Time2 => ResourceManager.GetString("Date_Time2", Culture);
        public static string DoYouWantToExportAll => ResourceManager.GetString("DoYouWantToExportAll", Culture);
        public static string Export => ResourceManager.GetString("Export", Culture);
        public static string GetMoreData => ResourceManager.GetString("GetMoreData", Culture);
        public static string GettingMoreData => ResourceManager.GetString("GettingMoreData", Culture);
        public static string NextPage => ResourceManager.GetString("NextPage", Culture);
        public static string NoahVersion => ResourceManager.GetString("NoahVersion", Culture);
        public static string Notes2 => ResourceManager.GetString("Notes2", Culture);
        public static string PatientFirstName2 => ResourceManager.GetString("PatientFirstName2", Culture);
        public static string PatientLastName2 => ResourceManager.GetString("PatientLastName2", Culture);
        public static string PatientMaidenName => ResourceManager.GetString("PatientMaidenName", Culture);
        public static string PatientNo2 => ResourceManager.GetString("PatientNo2", Culture);
        public static string RecordsOf => ResourceManager.GetString("RecordsOf", Culture);
        public static string Refresh => ResourceManager.GetString("Refresh", Culture);
        public static string ToolTipCloseArchive => ResourceManager.GetString("ToolTipCloseArchive", Culture);
        public static string ToolTipCopy => ResourceManager.GetString("ToolTipCopy", Culture);
        public static string ToolTipExport => ResourceManager.GetString("ToolTipExport", Culture);
        public static string ToolTipGetMoreData => ResourceManager.GetString("ToolTipGetMoreData", Culture);
        public static string ToolTipRefresh => ResourceManager.GetString("ToolTipRefresh", Culture);
        public static string ToolTipViewArchive => ResourceManager.GetString("ToolTipViewArchive", Culture);
        public static string User2 => ResourceManager.GetString("User2", Culture);
        public static string ViewArchived => ResourceManager.GetString("ViewArchived", Culture);
        public static string awaitMsg => ResourceManager.GetString("awaitMsg", Culture);
        public static string awaitMsgText => ResourceManager.GetString("awaitMsgText", Culture);
        public static string WndCaption => ResourceManager.GetString("WndCaption", Culture);
    }
}
