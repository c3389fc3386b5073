namespace Privevex.Noah.Modules {
	internal static class Global {
		private static readonly Root _root;
		private static GlobalObjects _globalObjects;
		internal static Root Root => null;

		internal static GlobalObjects GlobalObjects {
			get => null;
			set {
			}
		}

		/// <summary>
		/// Runs once, before any member of Global is first used.
		/// </summary>
		static Global() {
			_root = Singleton<Root>.Instance;
		}
	}
}
