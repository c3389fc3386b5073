using System.Reflection;
using Privevex.Noah.ClientIF;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
	/// <summary>
	/// Holds one collection each of action categories, manufacturers, module categories, modules,
	/// action converters and data types.
	/// </summary>
	internal class GlobalObjects {
		private readonly string _ens;
		private readonly string _lns;
		private ActionCategories _actionCategoriesCollection;
		private Manufacturers _manufacturersCollection;
		private ModuleCategories _moduleCategoriesCollection;
		private Modules _modulesCollection;
		private ActionConverters _actionConvertersCollection;
		private DataTypes _noahDataTypesCollection;
		private static readonly ILog log;

		internal void FlushCollections() {
		}

		internal ActionCategories ActionCategories => null;

		internal DataTypes NoahDataTypes => null;

		internal Manufacturers Manufacturers => null;

		internal ModuleCategories ModuleCategories => null;

		internal Modules Modules => null;

		internal ActionConverters ActionConverters => null;

		public GlobalObjects() {
			_ens = "ActionResultsClient: ";
			_lns = "";
		}

		/// <summary>
		/// One logger for the whole class, named after GlobalObjects and created before first use.
		/// </summary>
		static GlobalObjects() {
			log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
	}
}
