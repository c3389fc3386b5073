using System.Windows;
using System.Resources;
using Privevex.Noah.ExternalComponents;

namespace Privevex.Noah.InternalComponents
{
	/// <summary>
	/// Looks up localized texts, error messages and help files.
	/// </summary>
	public static class Text
	{
		static LocTextExtension _locText = new LocTextExtension();
		static string ResourceName = "Privevex.Noah.InternalComponents.Languages.Text";
		/// <summary>
		/// Prefix of the message resource; the resource ID is appended to it.
		/// </summary>
		static string ErrorMessagesRes = "Privevex.Noah.InternalComponents.Languages.Messages_N1_";
		public static void Init(string resourceName, string errorMessageRes)
		{
		}
		/// <summary>
		/// Set before calling Get so texts come from the matching culture.
		/// </summary>
		public static void SetLanguage(int LCID)
		{
		}
		public static string Get(string ResNameResID)
		{
			return default;
		}
		static bool GetError2(string ResID, out int ErrorID, out string Titel, out string Msg)
		{
			ErrorID = 0;
			Titel = null;
			Msg = null;
			return default;
		}
		/// <summary>
		/// Used when the error text itself cannot be loaded.
		/// </summary>
		static void FatalError(string ResName, out int ErrorID, out string Title, out string Msg)
		{
			ErrorID = 0;
			Title = null;
			Msg = null;
		}
		public static void GetError(string ResID, out int ErrorID, out string Titel, out string Msg)
		{
			ErrorID = 0;
			Titel = null;
			Msg = null;
		}
		static string BuildHelpFileName(string applicationDir, string HelpFileNamePrefix)
		{
			return default;
		}
		public static bool LoadHelpText(HelpTextID ht, string HelpFileNamePrefix)
		{
			return true;
		}
		/// <summary>
		/// Uses LocationToNoahInst instead of the application directory to find the help file.
		/// </summary>
		public static bool LoadHelpText(HelpTextID ht, string LocationToNoahInst, string HelpFileNamePrefix)
		{
			return true;
		}
	}
}
