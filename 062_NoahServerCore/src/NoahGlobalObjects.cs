using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Stage = StageInterop;

namespace NoahServerCore
{
    /// <summary>
    /// Holds the global lookup collections and a version number; the collections have private
    /// setters only, so they stay null unless set inside this class.
    /// </summary>
    public class NoahGlobalObjects : IDisposable
    {
        private string _stgFileName;
        /// <summary>
        /// Settings file names this class knows; the chosen file name is kept in StgFileName.
        /// </summary>
        readonly string[] StgNames = new string[] { "noah.101.stg", "noah.stgx" };

        #region " Constructors / Finalizers "
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahGlobalObjects()
        {
        }

        public string StgFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._stgFileName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._stgFileName = value; }
        }


        Manufacturers _manufacturerCollection;
        public Manufacturers ManufacturerCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _manufacturerCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _manufacturerCollection = value;
            }
        }

        ModuleCategories _moduleCategoryCollection;
        public ModuleCategories ModuleCategoryCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _moduleCategoryCollection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _moduleCategoryCollection = value;
            }
        }

        ActionCategories _actionCategoryCollection;
        public ActionCategories ActionCategoryCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _actionCategoryCollection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _actionCategoryCollection = value; }
        }

        Protocols _protocolCollection;
        public Protocols ProtocolCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _protocolCollection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _protocolCollection = value; }
        }

        DataTypes _dataTypeCollection;
        public DataTypes DataTypeCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _dataTypeCollection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _dataTypeCollection = value; }
        }

        int _version;
        public int Version
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _version; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _version = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void deinitialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetStgVersionNo(string filename)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            InternalDispose(true);
            GC.SuppressFinalize(this);
        }

        bool _disposed = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InternalDispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {	//  Release managed ressources                  
                }

                // Release unmanaged ressources. 

            }
            // Marked disposed on every call; no resources are released in either branch.
            _disposed = true;
        }
        #endregion " Constructors / Finalizers "
    }
}
