using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NoahCore;

namespace NoahServerCore
{
    //
    // Collections
    //
    [Serializable]
    public class Manufacturers : List<global::NoahGlobalObjects.Manufacturer>
    {
        /// <summary>
        /// The collection argument is not read, so the list always starts empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Manufacturers(GOCollection goc) {}        
    }

    [Serializable]
    public class ModuleCategories : List<global::NoahGlobalObjects.ModuleCategory>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ModuleCategories(GOCollection goc) {}
    }

    [Serializable]
    public class ActionCategories : List<global::NoahGlobalObjects.ActionCategory>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ActionCategories(GOCollection goc) {}
    }

    [Serializable]
    public class Protocols : List<global::NoahGlobalObjects.Protocol>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Protocols(GOCollection goc) {}
    }

    [Serializable]
    public class DataTypes : List<global::NoahGlobalObjects.DataType>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DataTypes(GOCollection goc) {}
    }
}
