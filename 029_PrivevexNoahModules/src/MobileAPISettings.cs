/*
 * Holds module settings behind a private constructor. As written, Instance returns null;
 * ActionDeleteTodayOnly and the bool GetSetting return true whatever they are passed, and the int
 * GetSetting returns 0.
 */
using System.Reflection;
using Privevex.Utility;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
	internal class MobileAPISettings {
		private static readonly ILog log;
		private static MobileAPISettings instance;

		private readonly string SettingsPath;
		private readonly string MutexName;
		private bool InLoadSettings;
		private int SettingsVersion;
		private bool _ActionDeleteTodayOnly;

		private MobileAPISettings() {
		}

		public static MobileAPISettings Instance => null;

		private void LoadFromSettings() {
		}

		private bool GetSetting(string key, bool defaultval, SettingsCollection settings) => true;

		private int GetSetting(string key, int defaultval, SettingsCollection settings) => 0;

		public bool ActionDeleteTodayOnly => true;

		static MobileAPISettings() {
			log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			instance = null;
		}
	}
}
