namespace ModuleServer {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Collections;

    // The interfaces the coclasses in ModuleServer.cs implement, in the type library importer's form:
    // each coclass interface (Action, Actions, DataType, ...) carries its default interface's IID and
    // names its class through CoClass. The IIDs of IClients, IActions, IActionConverters,
    // ActionConverter, IDataType, IDataTypes and INoahDataTypes are not known here; the ones below
    // stand in for them, so these declarations compile but do not bind to the registered server.

    [Guid("C134B702-6A02-45E9-B73D-1FDA735B835C")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IClients : IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
    
    [Guid("C134B702-6A02-45E9-B73D-1FDA735B835C")]
    [CoClass(typeof(DispClientsClass))]
    [ComImport()]
    public interface DispClients : IClients {
    }
    
    [Guid("AE4E758D-1928-11D1-A463-00C04FC2A4C0")]
    [CoClass(typeof(ActionClass))]
    [ComImport()]
    public interface Action : IAction {
    }
    
    [Guid("0ED2B141-7ACB-11D1-A4DC-00C04FC2A4C0")]
    [CoClass(typeof(ActionCategoriesClass))]
    [ComImport()]
    public interface ActionCategories : IActionCategories {
    }
    
    /// <summary>
    /// One converter of the collection; the server hands it out through ActionConverters.get_Item.
    /// </summary>
    [Guid("3DE5E727-827D-4C7A-AD3B-E97C8598AC5F")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface ActionConverter {
    }
    
    [Guid("D6A99EDE-4A5A-45F3-8685-8F42E961470E")]
    [DefaultMember("get_Item")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IActionConverters : IEnumerable {
        
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ActionConverter get_Item([In()] int lIndex);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int get_Count();
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
    
    [Guid("D6A99EDE-4A5A-45F3-8685-8F42E961470E")]
    [CoClass(typeof(ActionConvertersClass))]
    [ComImport()]
    public interface ActionConverters : IActionConverters {
    }
    
    [Guid("6E3222AD-F6CA-4F1C-9647-48A2C0D23E67")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IActions : IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove(int lIndex);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface)] Action newVal);
    }
    
    [Guid("6E3222AD-F6CA-4F1C-9647-48A2C0D23E67")]
    [CoClass(typeof(ActionsClass))]
    [ComImport()]
    public interface Actions : IActions {
    }
    
    [Guid("FB8112B5-68B7-4695-8C1B-F4299B05F3D2")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IDataType {
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        DataType Copy();
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Set([MarshalAs(UnmanagedType.Interface)] DataType pDataType);
    }
    
    [Guid("FB8112B5-68B7-4695-8C1B-F4299B05F3D2")]
    [CoClass(typeof(DataTypeClass))]
    [ComImport()]
    public interface DataType : IDataType {
    }
    
    [Guid("A96C9A0F-0335-40E3-8DB5-AA55D6BA6402")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IDataTypes : IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Interface)] DataType newVal);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Remove(int lIndex);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        DataTypes Copy();
    }
    
    [Guid("A96C9A0F-0335-40E3-8DB5-AA55D6BA6402")]
    [CoClass(typeof(DataTypesClass))]
    [ComImport()]
    public interface DataTypes : IDataTypes {
    }
    
    [Guid("BAD46974-4BFB-43FB-9395-802CD1EFED06")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface INoahDataTypes : IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
    
    [Guid("BAD46974-4BFB-43FB-9395-802CD1EFED06")]
    [CoClass(typeof(DispNoahDataTypesClass))]
    [ComImport()]
    public interface DispNoahDataTypes : INoahDataTypes {
    }
}
