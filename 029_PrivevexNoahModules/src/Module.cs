/*
 * Holds one NOAH module's registration: identity, paths, version, category, protocols and the data
 * types it can make and show. It can be built from the client's IModule, with or without the
 * owning Modules collection, or copied from another Module. Only the constructor that takes a
 * parent also fills the protocols, the manufacturer and the CanMake and CanShow sets.
 * LaunchIMCModule starts the module as an IMC server and keeps the launcher so CloseIMC can close
 * it later.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Privevex.Debug;
using Privevex.Noah.ClientIF;
using IMCLauncher;
using log4net;
using log4net.Util;

namespace Privevex.Noah.Modules {
	public sealed class Module : NoahObjectBase {
		private readonly string _ens;
		private readonly string _lns;
		private static readonly ILog log;

		/// <summary>
		/// Set by LaunchIMCModule, and closed and cleared by CloseIMC.
		/// </summary>
		private Launch _imcServer;
		private readonly NoahVersionType _exeType;
		private DataTypes _canMake;
		private DataTypes _canShow;
		private ModuleCategory _category;
		private string _classId;
		private string _IMCServer;
		private int _moduleId;
		private string _name;
		private string _version;
		private Modules _parent;
		private string _path;
		private string _progId;
		private Protocols _protocols;
		private bool _show;
		private short _code;
		private string _logoDllPath;
		private NoahVersionType _versionType;

		internal Module() {
		}

		/// <summary>
		/// Copies only the scalar fields and the category. CanMake, CanShow, Protocols, Parent and
		/// ManufacturerId keep their defaults.
		/// </summary>
		internal Module(IModule clone) {
				// The category is built with a null parent, so it belongs to no ModuleCategories
				// collection.
				_category = clone.Category == null ? null : new ModuleCategory(clone.Category, null);
				                             _classId = clone.ClassId;
				                                            _code = clone.Code;
				                                                        _exeType = clone.ExeType;
				                                                                       _IMCServer = clone.IMCServer;
				                                                                                        _logoDllPath = clone.LogoDllPath;
				                                                                                                           _moduleId = clone.ModuleId;
				// Id is assigned together with _moduleId, matching the ModuleId setter, so both
				// always hold the same value.
				Id = clone.ModuleId;
				                                                                                                                       _name = clone.Name;
				                                                                                                                               _path = clone.Path;
				                                                                                                                                       _progId = clone.ProgId;
				                                                                                                                                                 _show = clone.Show;
				                                                                                                                                                         _version = clone.Version;
				                                                                                                                                                                    _versionType = (NoahVersionType)clone.VersionType;
        }

		/// <summary>
		/// GlobalObjects.Modules builds its modules through this constructor. A null clone gives a
		/// module with only its parent set.
		/// </summary>
		internal Module(IModule clone, Modules parent) {
			if (log.IsDebugEnabled) {
				log.Debug(new LogDetails {
					TopMostMessage = new StackFrame().GetStackPath(),
					Message = "Parent = " + (parent == null ? "<null>" : parent.ToString())
				});
			}
			if (clone != null) {
				_category = clone.Category == null ? null : new ModuleCategory(clone.Category, null);
				// parent.Parent is the GlobalObjects that owns the collection. Each set gets its
				// own FromCollection call over every known data type and format. A null parent
				// leaves both sets null.
				_canMake = parent != null ? DataTypes.FromCollection(parent.Parent.NoahDataTypes) : null;
				_canShow = parent != null ? DataTypes.FromCollection(parent.Parent.NoahDataTypes) : null;
				_protocols = new Protocols();
				// A null protocol list gives an empty Protocols collection. Its Parent is set only
				// after all protocols have been added.
				foreach (IProtocol protocol in clone.Protocols ?? new System.Collections.Generic.List<IProtocol>())
					_protocols.Add(new Protocol(protocol));
				_protocols.Parent = this;
				ManufacturerId = clone.ManufacturerID;
				_classId = clone.ClassId;
				_code = clone.Code;
				_exeType = clone.ExeType;
				_IMCServer = clone.IMCServer;
				_logoDllPath = clone.LogoDllPath;
				_moduleId = clone.ModuleId;
				Id = clone.ModuleId;
				_name = clone.Name;
				_path = clone.Path;
				_progId = clone.ProgId;
				_show = clone.Show;
				_version = clone.Version;
				_versionType = (NoahVersionType)clone.VersionType;
			}
			_parent = parent;
			// This logs ToString after all fields are set, so the log shows the finished module.
			if (log.IsDebugEnabled) {
				log.Debug(new LogDetails {
					TopMostMessage = new StackFrame().GetStackPath(),
					Message = ToString()
				});
			}
		}

		/// <summary>
		/// Copies the category through its Clone(). CanMake, CanShow, Protocols, Parent and
		/// ManufacturerId are not copied.
		/// </summary>
		internal Module(Module clone) {
				_category = clone._category == null ? null : clone._category.Clone();
				                             _classId = clone._classId;
				                                            _code = clone._code;
				                                                        _exeType = clone._exeType;
				                                                                       _IMCServer = clone._IMCServer;
				                                                                                        _logoDllPath = clone._logoDllPath;
				                                                                                                           _moduleId = clone._moduleId;
				Id = clone._moduleId;
				                                                                                                                       _name = clone._name;
				                                                                                                                               _path = clone._path;
				                                                                                                                                       _progId = clone._progId;
				                                                                                                                                                 _show = clone._show;
				                                                                                                                                                         _version = clone._version;
				                                                                                                                                                                    _versionType = clone._versionType;
        }

		public DataTypes CanMake {
			get => _canMake;
			set {
				_canMake = value;
			}
		}

		public DataTypes CanShow {
			get => _canShow;
			set {
				_canShow = value;
			}
		}

		public ModuleCategory Category {
			get => _category;
			set {
				_category = value;
			}
		}

		public string ClassId {
			get => _classId;
			set {
				_classId = value;
			}
		}

		public string IMCServer {
			get => _IMCServer;
			set {
				_IMCServer = value;
			}
		}

		public int ModuleId {
			get => _moduleId;
			set {
				_moduleId = value;
				// Keeps the base Id equal to the module id, as the constructors also do.
				Id = value;
			}
		}

		public string Name {
			get => _name;
			set {
				_name = value;
			}
		}

		public string Version {
			get => _version;
			set {
				_version = value;
			}
		}

		internal NoahVersionType NoahVersionType {
			get => _versionType;
			set {
				_versionType = value;
			}
		}

		public Modules Parent {
			get => _parent;
			// Only this assembly can move a module to another collection.
			internal set {
				_parent = value;
			}
		}

		public string Path {
			get => _path;
			set {
				_path = value;
			}
		}

		public string ProgId {
			get => _progId;
			set {
				_progId = value;
			}
		}

		public Protocols Protocols {
			get => _protocols;
			set {
				_protocols = value;
			}
		}

		internal bool Show {
			get => _show;
			set {
				_show = value;
			}
		}

		internal short Code {
			get => _code;
			set {
				_code = value;
			}
		}

		internal string LogoDllPath {
			get => _logoDllPath;
			set {
				_logoDllPath = value;
			}
		}

		/// <summary>
		/// The code of the module's manufacturer, as the client registered it.
		/// </summary>
		internal int ManufacturerId { get; private set; }

		/// <summary>
		/// Set only in the constructors, so it cannot change afterwards.
		/// </summary>
		internal NoahVersionType ExeType => _exeType;

		/// <summary>
		/// Starts this module as the IMC server of the connected one: the client hands it the IMC
		/// client when it connects, and the IMC launcher starts it.
		/// </summary>
		public void LaunchIMCModule(object imcClient) {
			// While this process is connected as a module, the client is asked to pair this
			// module, as server, with the connected one. A result other than NCR_OK throws
			// NoahException before anything is launched. With no connection, the request is
			// skipped and the launch goes ahead.
			ConnectedModule connected = GetInstance();
			if (connected != null) {
				NCRCode code = connected.Root.NoahClientInstance.IMCRequest(connected.Root.InstanceId, _moduleId, connected.ModuleId, imcClient);
				if (code != NCRCode.NCR_OK)
					throw new NoahException(NoahErrorDefInt.ncErrConnectFailed, code.ToString());
			}
			// The launcher runs the executable at _path. Its command line is built from this
			// module's id, with the other arguments null, and imcClient is passed along.
			_imcServer = new Launch();
			_imcServer.LaunchModule(_path, new PRIVEVEX.Noah.CommonUtil.CmdLineModuleAPI(_moduleId, null, null, null, null, null).ToString(), imcClient);
		}

		public void CloseIMC() {
			if (_imcServer != null)
				_imcServer.Close();
			_imcServer = null;
		}

		/// <summary>
		/// The module this process is connected as (null while none is).
		/// </summary>
		internal static ConnectedModule GetInstance() {
			// Read from NCClientManager on each call, so it reflects the current connection.
			return NCClientManager.ConnectedModule;
		}

		static Module() {
			log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}
	}
}
