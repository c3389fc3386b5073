/*
 * Each class wraps one lookup list of a loaded GOCollection in its own serializable List type,
 * which only this assembly can construct; NoahGlobalObjects.Initialize builds one of each.
 */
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
        /// The List constructor copies the source items into a new list, so later changes to the
        /// GOCollection's list don't reach this one; a null source list throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Manufacturers(GOCollection goc) : base(goc.Manufacturers) {}        
    }

    [Serializable]
    public class ModuleCategories : List<global::NoahGlobalObjects.ModuleCategory>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ModuleCategories(GOCollection goc) : base(goc.ModuleCategories) {}
    }

    [Serializable]
    public class ActionCategories : List<global::NoahGlobalObjects.ActionCategory>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ActionCategories(GOCollection goc) : base(goc.ActionCategories) {}
    }

    [Serializable]
    public class Protocols : List<global::NoahGlobalObjects.Protocol>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Protocols(GOCollection goc) : base(goc.Protocols) {}
    }

    [Serializable]
    public class DataTypes : List<global::NoahGlobalObjects.DataType>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DataTypes(GOCollection goc) : base(goc.DataTypes) {}
    }
}
