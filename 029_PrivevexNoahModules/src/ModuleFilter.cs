using System.Reflection;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
	public class ModuleFilter {
		private static readonly ILog log;
		private Modules _parent;
		private ModuleCategory _category;
		private Protocol _protocol;

		public void Reset() {
		}

		public ModuleFilter Copy() {
			return null;
		}

		public ModuleCategory Category {
			get => null;
			set {
			}
		}

		public Protocol Protocol {
			get => null;
			set {
			}
		}

		internal bool IncludeItem(Module item) => true;

		public Modules Parent {
			get => null;
			// Only code in this assembly can attach a filter to a collection.
			internal set {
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
