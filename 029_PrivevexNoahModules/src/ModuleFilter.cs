using System.Linq;
using System.Reflection;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
	/// <summary>
	/// Narrows a Modules collection to a category and a protocol; what is not set does not narrow.
	/// </summary>
	public class ModuleFilter {
		private static readonly ILog log;
		private Modules _parent;
		private ModuleCategory _category;
		private Protocol _protocol;

		public void Reset() {
			_category = null;
			_protocol = null;
			Apply();
		}

		public ModuleFilter Copy() {
			return new ModuleFilter { _category = _category, _protocol = _protocol };
		}

		public ModuleCategory Category {
			get => _category;
			set {
				_category = value;
				Apply();
			}
		}

		public Protocol Protocol {
			get => _protocol;
			set {
				_protocol = value;
				Apply();
			}
		}

		internal bool IncludeItem(Module item) => (_category == null || item.Category != null && item.Category.Code == _category.Code)
			&& (_protocol == null || item.Protocols != null && item.Protocols.Any(p => p.Number == _protocol.Number));

		/// <summary>
		/// The collection the filter is attached to shows the modules it includes.
		/// </summary>
		private void Apply() {
			if (_parent != null)
				_parent.FilterPredicate = IncludeItem;
		}

		public Modules Parent {
			get => _parent;
			// Only code in this assembly can attach a filter to a collection.
			internal set {
				_parent = value;
				Apply();
			}
		}

		public ModuleFilter() {
		}

		/// <summary>
		/// One logger for the whole class, named after ModuleFilter.
		/// </summary>
		static ModuleFilter() {
			log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
	}
}
