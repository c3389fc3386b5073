namespace Privevex.Noah.Modules {
	internal static class Global {
		private static readonly Root _root;
		private static GlobalObjects _globalObjects;
		internal static Root Root => _root;

		/// <summary>
		/// Read from the client when first asked after a connect; set to null to read them again.
		/// </summary>
		internal static GlobalObjects GlobalObjects {
			get => _globalObjects ?? (_globalObjects = new GlobalObjects());
			set {
				_globalObjects = value;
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
