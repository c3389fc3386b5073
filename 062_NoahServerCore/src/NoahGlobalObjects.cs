/*
 * Loads the global lookup lists from the storage file with the highest version in the database
 * folder, and exposes them as typed collections along with the storage version. Initialize can be
 * called again to reload: it clears all state, probes each candidate file for its version, loads
 * the winner through GOCollection and wraps each list. Dispose clears the same state through
 * deinitialize.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using CoreUtil;
using NoahCore;

namespace NoahServerCore
{
    /// <summary>
    /// Holds the global lookup collections and a version number, read by Initialize from the
    /// storage file in the server's database folder; the collections have private setters only.
    /// </summary>
    public class NoahGlobalObjects : IDisposable
    {
        private string _stgFileName;
        /// <summary>
        /// Candidate file names, in the order that decides ties: only a strictly higher version
        /// replaces the current choice, so on equal versions the earlier name wins.
        /// </summary>
        readonly string[] StgNames = new string[] { "noah.101.stg", "noah.stgx" };

        #region " Constructors / Finalizers "
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoahGlobalObjects()
        {
        }

        /// <summary>
        /// Initialize sets this to the chosen file, or to null when none qualified; the public
        /// setter's value is overwritten on the next Initialize.
        /// </summary>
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
            // Clears every collection and resets the version before a reload, so a failing load
            // leaves null collections rather than stale ones.
            ManufacturerCollection = null;
            ModuleCategoryCollection = null;
            ActionCategoryCollection = null;
            ProtocolCollection = null;
            DataTypeCollection = null;
            Version = 0;
        }

        /// <summary>
        /// Reads the storage file of the highest version among the known names in the database
        /// folder; without one the collections are empty and the version 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            deinitialize();
            string folder = ServerSettings.Instance.GetNoahDatabaseFolder();
            StgFileName = null;
            // Starting at -1 means a missing or unreadable file, which scores -1, is never chosen,
            // while any readable file, even one at version 0, is. For example, noah.101.stg at
            // version 5 and noah.stgx at version 7 select noah.stgx.
            int version = -1;
            foreach (string name in StgNames)
            {
                string file = Path.Combine(folder, name);
                int fileVersion = File.Exists(file) ? GetStgVersionNo(file) : -1;
                if (fileVersion > version)
                {
                    version = fileVersion;
                    StgFileName = file;
                }
            }

            // The chosen file is loaded a second time here, now for its contents; without a chosen
            // file an empty GOCollection is used.
            GOCollection goc = StgFileName == null ? new GOCollection() : GOCollection.Load(StgFileName);
            if (StgFileName == null)
            {
                NoahLib.LogHandler.LogWarning("NoahGlobalObjects: no storage file in " + folder);
            }
            ManufacturerCollection = new Manufacturers(goc);
            ModuleCategoryCollection = new ModuleCategories(goc);
            ActionCategoryCollection = new ActionCategories(goc);
            ProtocolCollection = new Protocols(goc);
            DataTypeCollection = new DataTypes(goc);
            Version = goc.StgVersion.VersionNo;
        }

        // The storage's version; -1 for a file that is no storage.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetStgVersionNo(string filename)
        {
            try
            {
                // Loads the whole storage just to read its version; exceptions other than
                // InvalidOperationException propagate to Initialize's caller.
                return GOCollection.Load(filename).StgVersion.VersionNo;
            }
            catch (InvalidOperationException ex)
            {
                NoahLib.LogHandler.LogError("NoahGlobalObjects: " + filename + " is no storage file", ex);
                return -1;
            }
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
            // Only the first call clears anything; _disposed is set even when disposing is false.
            if (!_disposed)
            {
                if (disposing)
                {	//  Release managed ressources                  
                    deinitialize();
                }

                // Release unmanaged ressources. 

            }
            _disposed = true;
        }
        #endregion " Constructors / Finalizers "
    }
}
