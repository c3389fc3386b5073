using System;

using System.Collections.Generic;
using System.Runtime.InteropServices;

using Privevex.Noah;
using Privevex.Noah.ClientIF;
using Privevex.Noah.DataTypes;
using Privevex.Noah.Module;

using CommonLib.DataInterface;
using Common;
using Privevex.Noah.Module.CommonFrameWork;

namespace NOAHClientProxy
{
    /// <summary>
    /// COM clients find this class by this fixed GUID and see only the interfaces it implements,
    /// because no class interface is generated. Changing the GUID breaks existing registrations.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("A71E0AC9-1DD0-41fa-9A30-4E701FAADD6B")]
    public class ProtocolProxy : IProtocolEx
    {
        private IProtocol m_Protocol = null;
        private IProxyInternal m_MainProxy = null;


        /// <summary>
        /// COM activation needs a public parameterless constructor, so keep this one even though
        /// the wrapping constructor exists.
        /// </summary>
        public ProtocolProxy()
        {
        }

        /// <summary>
        /// Takes the wrapped protocol and the owning proxy. This body does not store either
        /// argument, so the fields keep their null defaults.
        /// </summary>
        public ProtocolProxy(IProtocol protocol, IProxyInternal mainProxy)
        {
        }



        #region IDataDescr メンバ

        /// <summary>
        /// Gives COM callers a null array rather than an empty one, so they must handle a null
        /// SAFEARRAY.
        /// </summary>
        public short[] DataTypes
        {
            get { return null; }
        }

        public short Code
        {
            get { return 0; }
        }

        #endregion
    }

    /// <summary>
    /// データ型に関する情報アクセス用クラス
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3620E88B-DA94-412f-B57C-8008F221A043")]
    [ComVisible(true)]
    public class DataTypeProxy : IDataTypeEx
    {

        private readonly IDataType m_DataType;
        private readonly IProxyInternal m_MainProxy;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataTypeProxy()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataType">データ型の情報クラス</param>
        public DataTypeProxy(IDataType dataType, IProxyInternal mainProxy)
        {
        }

        /// <summary>
        /// データ型のコード (IDataDescr の実装)
        /// </summary>
        public short Code
        {
            get { return 0; }
        }

        /// <summary>
        /// 対応するブリット形式のコード一覧 (IDataDescr の実装)
        /// </summary>
        public short[] Formats
        {
            // Returns null, not an empty array, so callers must check for null before enumerating.
            get { return null; }
        }
    }

    /// <summary>
    /// モジュールメーカーを表します。
    /// </summary>
    [ComVisible(true)]
    [Guid("C686FDBC-0864-449a-9542-EE7CF266578F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ManufacturerProxy : IManufacturerEx
    {
        private IManufacture m_Manufacturer;
        private IProxyInternal m_MainProxy;


        /// <summary>
        /// COM creation goes through this parameterless constructor, so it must stay public.
        /// </summary>
        public ManufacturerProxy()
        {
        }

        public ManufacturerProxy(IManufacture manufacturer, IProxyInternal mainProxy)
        {
        }




        #region IDataDescr メンバ

        public short Code
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region IManufacturer メンバ

        public string Name
        {
            get
            {
                return null;
            }
        }
        #endregion
    }

    #region ModuleCategoryProxy

    /// <summary>
    /// Fixed CLSID for COM registration. Only the IModuleCategoryEx members are exposed to clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("1A6D132D-D1D1-4311-8F07-53E230B9ED25")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ModuleCategoryProxy : IModuleCategoryEx
    {
        private readonly IModuleCategory m_ModuleCategory;
        private readonly IProxyInternal m_MainProxy;


        public ModuleCategoryProxy()
        {
        }

        public ModuleCategoryProxy(IModuleCategory moduleCategory, IProxyInternal mainProxy)
        {
        }

        #region IModuleCategory メンバ

        public string Name
        {
            get
            {
                return null;
            }
        }

        public int ID
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Always 0 as shown, whatever category is wrapped.
        /// </summary>
        public int Cardinality
        {
            get
            {
                return 0;
            }
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// モジュールの情報アクセス用クラス
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("D1ECA4D9-7FD7-4a4c-8EC9-751CF58B1FE7")]
    public class ModuleProxy : IModuleEx
    {
        private IModule m_Module;
        private IProxyInternal m_MainProxy;

        /// <summary>
        /// CLSID から ProgID を取得する
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int ProgIDFromCLSID([In] ref Guid clsid,
                [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);

        /// <summary>
        /// GUID 文字列から GUID 構造体を取得する
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern int IIDFromString(
                        [MarshalAs(UnmanagedType.LPWStr)]string lpsz,
                        out Guid lpiid);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModuleProxy()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="module">モジュールの情報クラス</param>
        public ModuleProxy(IModule module, IProxyInternal mainProxy)
        {
        }


        #region IModule メンバ

        /// <summary>
        /// モジュールカテゴリを取得します。
        /// </summary>
        public int ModuleCategory
        {
            get { return 0; }
        }

        /// <summary>
        /// モジュールの識別子を取得します。
        /// </summary>
        public int moduleIDx
        {
            get { return 0; }
        }

        /// <summary>
        /// モジュール名を取得します。
        /// </summary>
        public string ModuleName
        {
            get { return null; }
        }

        /// <summary>
        /// モジュールの起動に使われる DLL のパスを取得します。
        /// </summary>
        public string ButtonDLLPath
        {
            get { return null; }
        }

        /// <summary>
        /// モジュールの提供する通信プロトコルを取得します。
        /// </summary>
        public List<IDataDescr> ProtocolsList
        {
            get { return null; }
        }

        /// <summary>
        /// モジュールの提供する通信プロトコルを配列で取得します。
        /// </summary>
        /// <param name="protocols">通信プロトコル</param>
        public void GetProtocols(out Array protocols)
        {
            protocols = null;
        }

        /// <summary>
        /// モジュールがユーザ向けかどうか示す値を取得します。
        /// </summary>
        public bool Show
        {
            // Always true, so every wrapped module is reported as user-facing regardless of the
            // module passed in.
            get { return true; }
        }

        /// <summary>
        /// アクションを取得します。
        /// </summary>
        public List<IDataDescr> ActionMakeList
        {
            get { return null; }
        }

        /// <summary>
        /// 表示系アクションを取得します。
        /// </summary>
        public List<IDataDescr> ActionShowList
        {
            get { return null; }
        }

        /// <summary>
        /// アクションを配列で取得します。
        /// </summary>
        public short[] ActionMake
        {
            get { return null; }
        }

        /// <summary>
        /// 表示系アクションを配列で取得します。
        /// </summary>
        public short[] ActionShow
        {
            get { return null; }
        }

        /// <summary>
        /// モジュールの関連モジュール識別子を取得します。
        /// </summary>
        public int[] SubSelect
        {
            get { return null; }
        }

        /// <summary>
        /// CLSIDを取得します。
        /// </summary>
        public string CLSID
        {
            get { return null; }
        }

        /// <summary>
        /// モジュールのパスを取得します。
        /// </summary>
        public string Path
        {
            get { return null; }
        }

        /// <summary>
        /// ProgIDを取得します。
        /// </summary>
        public string ProgID
        {
            get { return null; }
        }

        /// <summary>
        /// ヘルプパスを取得します。
        /// </summary>
        public string HelpPath
        {
            get { return null; }
        }

        /// <summary>
        /// 導入日を取得します。
        /// </summary>
        public DateTime InstalledDate
        {
            // new DateTime() is DateTime.MinValue. Callers comparing install dates will see this
            // as the earliest possible value.
            get { return new DateTime(); }
        }

        /// <summary>
        /// IMCサーバパスを取得します
        /// </summary>
        public string IMCServer
        {
            get { return null; }
        }

        /// <summary>
        /// アンインストールコマンドを取得します。
        /// </summary>
        public string UninstallCmd
        {
            get { return null; }
        }

        /// <summary>
        /// 印刷プログラムを取得します
        /// </summary>
        public string PrintHandler
        {
            get { return null; }
        }

        /// <summary>
        /// メーカーIDを取得します
        /// </summary>
        public short ManufacturerID
        {
            // Returns 0 for every module.
            get { return 0; }
        }

        /// <summary>
        /// メーカー名を取得します
        /// </summary>
        public string ManufacturerName
        {
            get { return null; }
        }

        #endregion
    }
}
