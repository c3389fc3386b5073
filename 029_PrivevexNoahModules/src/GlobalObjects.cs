/*
 * Reads the NOAH client's lookup data for the current instance and caches it. Action categories,
 * data types, manufacturers and modules are each fetched the first time their property is read
 * while the field is null. Module categories are not fetched; they are collected from the cached
 * modules. FlushCollections clears every cache so the next read asks the client again. A null
 * answer from the client counts as an empty list.
 */
using System.Reflection;
using Privevex.Noah.ClientIF;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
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

		/// <summary>
		/// After this, each getter asks the client again on its next read, and ModuleCategories is
		/// rebuilt from the newly fetched Modules.
		/// </summary>
		internal void FlushCollections() {
			_actionCategoriesCollection = null;
			_manufacturersCollection = null;
			_moduleCategoriesCollection = null;
			_modulesCollection = null;
			_actionConvertersCollection = null;
			_noahDataTypesCollection = null;
		}

		/// <summary>
		/// Client and instance id are read from Global.Root on each use, so the next fetch after a
		/// flush uses whatever connection Root holds then.
		/// </summary>
		private static INoahClient Client => Global.Root.NoahClientInstance;

		private static int InstanceId => Global.Root.InstanceId;

		internal ActionCategories ActionCategories {
			get {
				if (_actionCategoriesCollection == null) {
					var categories = new ActionCategories();
					// A null result is cached as an empty collection, so the client is not asked
					// again until FlushCollections runs.
					foreach (var category in Client.GetActionCategories(InstanceId) ?? new NoahDataInterfaces.IActionCategory[0])
						categories.Add(new ActionCategory(category.Code, category.Name, category.Description));
					_actionCategoriesCollection = categories;
				}
				return _actionCategoriesCollection;
			}
		}

		/// <summary>
		/// One data type for each format of each data type NOAH knows.
		/// </summary>
		internal DataTypes NoahDataTypes {
			get {
				if (_noahDataTypesCollection == null) {
					var dataTypes = new DataTypes();
					foreach (var dataType in Client.GetDataTypes(InstanceId) ?? new NoahDataInterfaces.IDataType[0])
						foreach (short format in dataType.Formats ?? new short[0])
							dataTypes.Add(new DataType(dataType.Code, format, 0, null));
					_noahDataTypesCollection = dataTypes;
				}
				return _noahDataTypesCollection;
			}
		}

		internal Manufacturers Manufacturers {
			get {
				if (_manufacturersCollection == null) {
					var manufacturers = new Manufacturers();
					foreach (var manufacturer in Client.GetManufacturers(InstanceId) ?? new NoahDataInterfaces.IManufacturer[0])
						manufacturers.Add(new Manufacturer(manufacturer.Code, manufacturer.Name));
					_manufacturersCollection = manufacturers;
				}
				return _manufacturersCollection;
			}
		}

		/// <summary>
		/// The categories the registered modules belong to.
		/// </summary>
		internal ModuleCategories ModuleCategories {
			get {
				if (_moduleCategoriesCollection == null) {
					var categories = new ModuleCategories();
					// Reading Modules may first fetch the modules from the client. The Get check
					// keeps one category per code, so three modules in category 5 add it once;
					// modules without a category are skipped.
					foreach (Module module in Modules)
						if (module.Category != null && categories.Get(module.Category.Code, false) == null)
							categories.Add(new ModuleCategory(module.Category.Code, categories));
					_moduleCategoriesCollection = categories;
				}
				return _moduleCategoriesCollection;
			}
		}

		internal Modules Modules {
			get {
				if (_modulesCollection == null) {
					// The collection is given this object, and each Module built with it reads
					// NoahDataTypes through parent.Parent, so data types are fetched here too if
					// not yet cached.
					var modules = new Modules(this);
					foreach (IModule module in Client.GetModules(InstanceId) ?? new System.Collections.Generic.List<IModule>())
						modules.Add(new Module(module, modules));
					_modulesCollection = modules;
				}
				return _modulesCollection;
			}
		}

		internal ActionConverters ActionConverters => _actionConvertersCollection;

		public GlobalObjects() {
			_ens = "ActionResultsClient: ";
			_lns = "";
		}

		static GlobalObjects() {
			log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
	}
}
