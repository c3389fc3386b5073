/*
 * Declares managed bindings for a COM server: coclasses the runtime activates through their GUIDs,
 * a dispatch event interface the server calls back through, and a delegate matching each event
 * method. Constructing one of the Class types with new makes the runtime create the registered COM
 * object. Every member here is extern with InternalCall, so no managed body runs and each call is
 * forwarded to that object. Collection classes expose DispId -4, the standard COM new-enumerator
 * slot, and a custom marshaler wraps the returned IEnumVARIANT as an IEnumerator so foreach works.
 */
namespace ModuleServer {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Collections;
    using System;

    /// <summary>
    /// ComVisible(false) keeps these delegates out of anything exported to COM, so they serve only
    /// managed subscribers. Each one copies the name and parameter list of the DModuleServerEvents
    /// method it mirrors and returns void, so a handler can be attached to that event with no
    /// adaptation.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SessionFilterChangedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SessionAddedEventHandler(int SessionIndex);
    /// <summary>
    /// Parameter order is SessionIndex, then ActionIndex, as in the matching event method; a
    /// handler that swaps them reads the wrong values without any error, because both are int.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionAddedEventHandler(int SessionIndex, 
            int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionRemovedEventHandler(int SessionIndex, 
            int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionRestoredEventHandler(int SessionIndex, 
            int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionUpdatedEventHandler(int SessionIndex, 
            int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SessionRemovedEventHandler(int SessionIndex);
    /// <summary>
    /// The lID value is passed through exactly as the event method supplies it; nothing in this
    /// code gives it a range.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_LanguageChangedEventHandler(int lID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ModuleFilterChangedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductFilterChangedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UserUpdatedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ClientUpdatedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ManufacturersUpdatedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionCategoriesUpdatedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductAddedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductUpdatedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductRestoredEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductRemovedEventHandler();
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ProductPurgedEventHandler();
    /// <summary>
    /// Both arguments are by reference, so a handler can write values back to the caller. With
    /// several handlers attached, each sees what the previous one wrote, and the last write wins.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SafeToCloseEventHandler(
            ref short result, 
            ref short UserInformed);
    /// <summary>
    /// The UnBound delegates carry only an ActionIndex, with no session argument, unlike the Action
    /// delegates above.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionRemovedEventHandler(int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionRestoredEventHandler(int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionPurgedEventHandler(int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionAddedEventHandler(int ActionIndex);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionUpdatedEventHandler(int ActionIndex);
    /// <summary>
    /// The ID variants pass an ID next to each index, in the order index then ID for the session
    /// and then for the action. They mirror separate event methods with their own DispIds, not
    /// overloads of the index-only ones.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SessionAddedIDEventHandler(
            int SessionIndex, 
            int SessionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionAddedIDEventHandler(
            int SessionIndex, 
            int SessionID, 
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionRemovedIDEventHandler(
            int SessionIndex, 
            int SessionID, 
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionRestoredIDEventHandler(
            int SessionIndex, 
            int SessionID, 
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_ActionUpdatedIDEventHandler(
            int SessionIndex, 
            int SessionID, 
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_SessionRemovedIDEventHandler(
            int SessionIndex, 
            int SessionID);
    /// <summary>
    /// Same index-then-ID order as the session variants, with only the action pair.
    /// </summary>
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionRemovedIDEventHandler(
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionRestoredIDEventHandler(
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionPurgedIDEventHandler(
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionAddedIDEventHandler(
            int ActionIndex, 
            int ActionID);
    [ComVisible(false)]
    public delegate void DModuleServerEvents_UnBoundActionUpdatedIDEventHandler(
            int ActionIndex, 
            int ActionID);
    /// <summary>
    /// The Guid is the CLSID the runtime passes to COM activation when this class is constructed.
    /// FCanCreate marks the coclass creatable, and ClassInterfaceType.None stops the runtime from
    /// generating a class interface, so callers reach it only through the interfaces it lists.
    /// </summary>
    [Guid("59B81D27-69D3-11D3-80A4-0050041830EF")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class DispClientsClass : IClients, DispClients, IEnumerable {
        
        /// <summary>
        /// DispId -4 is the COM new-enumerator member. The custom marshaler converts the
        /// IEnumVARIANT the object returns into an IEnumerator, which is what lets foreach walk the
        /// collection. Each call asks the object for a new enumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Action here resolves to the ModuleServer type of that name, not System.Action, because
    /// members of the enclosing namespace are found before namespaces imported by using directives.
    /// </summary>
    [Guid("AE4E758E-1928-11D1-A463-00C04FC2A4C0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class ActionClass : IAction, Action {
        
        /// <summary>
        /// The DispId matches IAction.Copy, so late-bound and interface calls reach the same
        /// member. The result is marshaled as a COM interface pointer and comes back typed as
        /// Action.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Action Copy();
        
        /// <summary>
        /// The converted object comes back through the out parameter, not the return value.
        /// PreserveSig is not set, so a failing HRESULT from the server surfaces as an exception
        /// and pVal should not be used.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ConvertData(
                [In()] short ToFormat, 
                [MarshalAs(UnmanagedType.Interface)] out Action pVal);
        
        /// <summary>
        /// ValidateData returns nothing. Any failure arrives only as a failing HRESULT, which the
        /// runtime turns into an exception because PreserveSig is not set.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void ValidateData();
    }
    
    /// <summary>
    /// Creatable the same way as the other Class types; enumeration goes through the DispId -4
    /// member below.
    /// </summary>
    [Guid("0ED2B142-7ACB-11D1-A4DC-00C04FC2A4C0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class ActionCategoriesClass : IActionCategories, ActionCategories, IEnumerable {
        
        /// <summary>
        /// Same enumerator marshaling as the other collection classes; items arrive as objects
        /// converted from the VARIANTs the COM enumerator yields.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// DefaultMember names get_Item as the default member, so late-bound callers that index the
    /// object without naming a member reach get_Item.
    /// </summary>
    [Guid("38B05F17-5F71-11D3-A737-0080C84DE8B9")]
    [DefaultMember("get_Item")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class ActionConvertersClass : IActionConverters, ActionConverters, IEnumerable {
        
        /// <summary>
        /// DispId 0 is the COM value slot, which pairs with the DefaultMember attribute above. The
        /// index is forwarded unchanged; this code sets no base or range for it.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ActionConverter get_Item([In()] int lIndex);
        
        /// <summary>
        /// A method, not a property, so callers write get_Count(); the count comes from the COM
        /// object on each call.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int get_Count();
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Enumeration, Add and Remove all forward to the same COM object, so changes made through Add
    /// or Remove are what a later enumeration sees.
    /// </summary>
    [Guid("AE4E758C-1928-11D1-A463-00C04FC2A4C0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class ActionsClass : IActions, Actions, IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        
        /// <summary>
        /// Removes by index, not by reference; indexes of later items may shift, so reading an
        /// index before a Remove and using it after can address a different item.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove(int lIndex);
        
        /// <summary>
        /// The argument crosses as a COM interface pointer, so it must be a COM-backed Action such
        /// as an ActionClass instance.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Add([MarshalAs(UnmanagedType.Interface)] Action newVal);
    }
    
    /// <summary>
    /// Copy and Set are the only members declared on the class itself; the rest arrive through
    /// IDataType and DataType.
    /// </summary>
    [Guid("10592DB7-38A1-11D1-A491-00C04FC2A4C0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class DataTypeClass : IDataType, DataType {
        
        /// <summary>
        /// Returns a separate DataType object as an interface pointer.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern DataType Copy();
        
        /// <summary>
        /// Set takes another DataType as the source, in contrast to Copy, which produces a new
        /// object.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Set([MarshalAs(UnmanagedType.Interface)] DataType pDataType);
    }
    
    /// <summary>
    /// DispIds 2, 3 and 4 here differ from the ones ActionsClass uses for Add and Remove. Each
    /// class's DispIds must match its own COM type.
    /// </summary>
    [Guid("10592DB9-38A1-11D1-A491-00C04FC2A4C0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class DataTypesClass : IDataTypes, DataTypes, IEnumerable {
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        
        /// <summary>
        /// The argument is marshaled as an interface pointer, like ActionsClass.Add.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Add([MarshalAs(UnmanagedType.Interface)] DataType newVal);
        
        /// <summary>
        /// Index-based removal, with the same shift risk as ActionsClass.Remove.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove(int lIndex);
        
        /// <summary>
        /// Returns the collection copy as DataTypes, through the same interface-pointer marshaling
        /// as DataType.Copy.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern DataTypes Copy();
    }
    
    /// <summary>
    /// Only the enumerator is declared on the class; the other members come through its interfaces.
    /// </summary>
    [Guid("B21C311F-F0D8-11D2-80A9-0080C84DD1B1")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class DispNoahDataTypesClass : INoahDataTypes, DispNoahDataTypes, IEnumerable {
        
        /// <summary>
        /// Same DispId -4 enumerator marshaling as the other collections.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// InterfaceIsIDispatch means the server calls these methods only through IDispatch::Invoke,
    /// matched by DispId, never through a vtable. FNonExtensible marks the member set as fixed.
    /// </summary>
    [Guid("08DFAD03-1D2F-11D1-A468-00C04FC2A4C0")]
    [TypeLibType((TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable))]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface DModuleServerEvents {
        
        /// <summary>
        /// Because dispatch matches by DispId, a method's name and position do not affect delivery,
        /// but changing a DispId breaks delivery of that event. PreserveSig keeps the void
        /// signature as declared instead of an HRESULT-returning form.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SessionFilterChanged();
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SessionAdded(int SessionIndex);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionAdded(int SessionIndex, int ActionIndex);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionRemoved(int SessionIndex, int ActionIndex);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionRestored(int SessionIndex, int ActionIndex);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionUpdated(int SessionIndex, int ActionIndex);
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SessionRemoved(int SessionIndex);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LanguageChanged(int lID);
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ModuleFilterChanged();
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductFilterChanged();
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UserUpdated();
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ClientUpdated();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ManufacturersUpdated();
        
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionCategoriesUpdated();
        
        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductAdded();
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductUpdated();
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductRestored();
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductRemoved();
        
        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ProductPurged();
        
        /// <summary>
        /// Both parameters are by reference, so a sink can assign them and the server reads the
        /// values back after the call returns.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SafeToClose(
                ref short result, 
                ref short UserInformed);
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionRemoved(int ActionIndex);
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionRestored(int ActionIndex);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionPurged(int ActionIndex);
        
        [DispId(33)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionAdded(int ActionIndex);
        
        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionUpdated(int ActionIndex);
        
        /// <summary>
        /// The ID events use their own DispIds, separate from the index-only events, so a sink
        /// receives the index-only and ID forms as different calls.
        /// </summary>
        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SessionAddedID(
                int SessionIndex, 
                int SessionID);
        
        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionAddedID(
                int SessionIndex, 
                int SessionID, 
                int ActionIndex, 
                int ActionID);
        
        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionRemovedID(
                int SessionIndex, 
                int SessionID, 
                int ActionIndex, 
                int ActionID);
        
        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionRestoredID(
                int SessionIndex, 
                int SessionID, 
                int ActionIndex, 
                int ActionID);
        
        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ActionUpdatedID(
                int SessionIndex, 
                int SessionID, 
                int ActionIndex, 
                int ActionID);
        
        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SessionRemovedID(
                int SessionIndex, 
                int SessionID);
        
        [DispId(44)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionRemovedID(
                int ActionIndex, 
                int ActionID);
        
        [DispId(45)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionRestoredID(
                int ActionIndex, 
                int ActionID);
        
        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionPurgedID(
                int ActionIndex, 
                int ActionID);
        
        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionAddedID(
                int ActionIndex, 
                int ActionID);
        
        [DispId(48)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnBoundActionUpdatedID(
                int ActionIndex, 
                int ActionID);
    }
    
    /// <summary>
    /// FDual marks a dual interface, callable through IDispatch by DispId or through the vtable.
    /// Vtable slots follow declaration order, so reordering these methods breaks early-bound calls
    /// even when every DispId stays the same.
    /// </summary>
    [Guid("AE4E758D-1928-11D1-A463-00C04FC2A4C0")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IAction {
        
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Action Copy();
        
        /// <summary>
        /// The [In] short and the out interface pointer must keep these types and this order to
        /// match the vtable and dispatch signature.
        /// </summary>
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ConvertData(
                [In()] short ToFormat, 
                [MarshalAs(UnmanagedType.Interface)] out Action pVal);
        
        /// <summary>
        /// Declared last, so it occupies the last vtable slot of the three.
        /// </summary>
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ValidateData();
    }
    
    /// <summary>
    /// Extends IEnumerable so the collection can be used with foreach from managed code.
    /// </summary>
    [Guid("0ED2B141-7ACB-11D1-A4DC-00C04FC2A4C0")]
    [TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    [ComImport()]
    public interface IActionCategories : IEnumerable {
        
        /// <summary>
        /// The new modifier hides IEnumerable.GetEnumerator with a member that carries DispId -4
        /// and the enumerator marshaler, so calls through this interface reach the COM enumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
