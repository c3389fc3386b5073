using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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
		static ResourceManager _resourceManager;
		static CultureInfo _culture;
		static ResourceManager ResourceManager
		{
			get { return _resourceManager ?? (_resourceManager = new ResourceManager(ResourceName, typeof(Text).Assembly)); }
		}
		public static void Init(string resourceName, string errorMessageRes)
		{
			ResourceName = resourceName;
			ErrorMessagesRes = errorMessageRes;
			_resourceManager = null;
		}
		/// <summary>
		/// Set before calling Get so texts come from the matching culture.
		/// </summary>
		public static void SetLanguage(int LCID)
		{
			_culture = CultureInfo.GetCultureInfo(LCID);
		}
		/// <summary>
		/// The text for "ResName;ResID" (or a plain ID): the ID is the key; the argument itself when
		/// no text holds it.
		/// </summary>
		public static string Get(string ResNameResID)
		{
			return GetObject(ResNameResID) as string ?? ResNameResID;
		}
		/// <summary>
		/// The resource stored under the ID, null when there is none.
		/// </summary>
		internal static object GetObject(string ResNameResID)
		{
			string[] names = ResNameResID.Split(';');
			try
			{
				return ResourceManager.GetObject(names[names.Length - 1], _culture);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
		/// <summary>
		/// ResID is "ResName;ID": the messages of ResName are the resource ErrorMessagesRes + ResName,
		/// with the entries ID + "Error" (the error number), ID + "Title" and ID.
		/// </summary>
		static bool GetError2(string ResID, out int ErrorID, out string Titel, out string Msg)
		{
			ErrorID = 0;
			Titel = "?";
			Msg = "PrivevexErrorIN" + ResID + "?";
			if (ResID == null || ResID == "NULL")
			{
				return false;
			}
			string[] names = ResID.Split(';');
			string id = names[names.Length - 1];
			try
			{
				ResourceManager rm = new ResourceManager(ErrorMessagesRes + names[0], typeof(Text).Assembly);
				int.TryParse(rm.GetString(id + "Error", _culture), out ErrorID);
				Titel = rm.GetString(id + "Title", _culture) ?? Titel;
				Msg = rm.GetString(id, _culture) ?? Msg;
			}
			catch (MissingManifestResourceException)
			{
				FatalError(names[0], out ErrorID, out Titel, out Msg);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Used when the error text itself cannot be loaded.
		/// </summary>
		static void FatalError(string ResName, out int ErrorID, out string Title, out string Msg)
		{
			ErrorID = 0;
			Title = "Cannot find: " + ResName;
			Msg = " ";
		}
		public static void GetError(string ResID, out int ErrorID, out string Titel, out string Msg)
		{
			GetError2(ResID, out ErrorID, out Titel, out Msg);
		}
		/// <summary>
		/// The help file in the chosen language (prefix_xx.chm), else the English one; null when
		/// neither exists.
		/// </summary>
		static string BuildHelpFileName(string applicationDir, string HelpFileNamePrefix)
		{
			string language = (_culture ?? CultureInfo.CurrentUICulture).TwoLetterISOLanguageName;
			foreach (string name in new[] { HelpFileNamePrefix + "_" + language + ".chm", HelpFileNamePrefix + "_en.chm" })
			{
				string fileName = Path.Combine(applicationDir, name);
				if (File.Exists(fileName))
					return fileName;
			}
			return null;
		}
		public static bool LoadHelpText(HelpTextID ht, string HelpFileNamePrefix)
		{
			return LoadHelpText(ht, AppDomain.CurrentDomain.BaseDirectory, HelpFileNamePrefix);
		}
		/// <summary>
		/// Uses LocationToNoahInst instead of the application directory to find the help file.
		/// </summary>
		public static bool LoadHelpText(HelpTextID ht, string LocationToNoahInst, string HelpFileNamePrefix)
		{
			string helpFile = BuildHelpFileName(LocationToNoahInst, HelpFileNamePrefix);
			if (helpFile == null)
				return false;
			try
			{
				Process.Start(helpFile + "::/htmlhelp/" + Get("HelpString;" + ht));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
