using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace BusinessSystemExternalControlsLibrary
{
    /// <summary>
    /// Provides functionality for retrieving and updating patient data.
    /// </summary>
    public interface IPatientManager
    {
        /// <summary>
        /// patient is passed by ref, so callers must pass an assignable variable and read it back
        /// after the call.
        /// </summary>
        void GetPatient(int patientID, ref Patient patient);
        /// <summary>
        /// The implementation must assign patients before returning, as out requires.
        /// </summary>
        void GetPatients(out List<Patient> patients);
        int GetPatientCount();
        /// <summary>
        /// By ref, so the implementation may hand back a different Patient than the one passed in.
        /// </summary>
        void PutPatient(ref Patient patient);
        void DeletePatient(int patientID);
        void GetPatientComments(int patientID, int format, ref DataRow dr);
    }

    /// <summary>
    /// The IFastViewWindow interface provides functionality for showing FastView content in its own window.
    /// </summary>
    public interface IFastViewWindow
    {
        /// <summary>
        /// Gets the underlying popup window.
        /// </summary>
        Window Window { get; }
        bool IsClosed { get;}

        /// <summary>
        /// Sets the window's header.
        /// </summary>
        string Header { set;}

        /// <summary>
        /// Action here is System.Action, not the business Action type used in the controls, because
        /// this file does not import that namespace.
        /// </summary>
        event Action CloseEvent;

        /// <summary>
        /// Places and shows the specified userControl on the popup window.
        /// </summary>
        /// <param name="userControl">The UserControl to place on the popup window.</param>
        void PlaceFastViewWindow(UserControl userControl);
        /// <summary>
        /// Set file name (and path if it is not in code base directory).
        /// </summary>
        string FileName { set; }
    }

    /// <summary>
    /// Specifies the tabs' current views
    /// </summary>
    public enum ViewTypeEnum
    {
        /// <summary>
        /// The explicit 0 makes MixedView the default value of the enum; ListView is 1 and
        /// DetailView is 2.
        /// </summary>
        MixedView = 0,
        ListView,
        DetailView,
        /// <summary>
        /// A patient of the list was opened (double click).
        /// </summary>
        PatientAdapterForm,

        Mixed = MixedView,
        List = ListView,
        Detail = DetailView
    }

    /// <summary>
    /// The state of the module bar's paging buttons: Opened marks a running module hidden on that side.
    /// </summary>
    public enum ButtonStateEnum
    {
        Enabled,
        Disabled,
        Opened
    }

    /// <summary>
    /// Specifies how to order modules
    /// </summary>
    public enum ModuleOrderType
    {
        /// <summary>
        /// ByInstalledDate is the default (0), and UserDefined is 1.
        /// </summary>
        ByInstalledDate = 0,
        UserDefined
    }

    /// <summary>
    /// Denotes the currently chosen tabs' view type.
    /// </summary>
    /// <param name="viewEnum">The current view type</param>
    public delegate void ViewChanged(ViewTypeEnum viewEnum);

    /// <summary>
    /// Event raised to indicate that the contents of the moduleBar should be updated
    /// </summary>
    public delegate void UpdateModuleBar();

    /// <summary>
    /// Event raised to indicate that the contents of the patientList should be updated.
    /// </summary>
    public delegate void UpdatePatientList();

    /// <summary>
    /// Event raised as a result of user input when the ActivePatient changes or is deselected.
    /// </summary>
    public delegate void RollbackPatientSelection();

    /// <summary>
    /// These delegates share one signature, yet they are distinct types, so a handler of one cannot
    /// be assigned to another without wrapping it.
    /// </summary>
    public delegate void PMOpenDashboard(object sender, PatientManagerEventArgs args);
    public delegate void PMListViewCollectionChanged(object sender, PatientManagerEventArgs args);
    public delegate void PMSortInfoChanged(object sender, PatientManagerEventArgs args);
    public delegate void PMPatientsDeleted(object sender, PatientManagerEventArgs args);
    public delegate void PMPatientDataChanged(object sender, PatientManagerEventArgs args);
    public delegate void PMActivePatientChanged(object sender, PatientManagerEventArgs args);
    /// Event raised when the client requests Advanced Search.
    public delegate void PMAdvancedSearch(object sender, PatientManagerEventArgs args);
    /// <summary>
    /// Carries the old and new double values of a routed value change.
    /// </summary>
    public delegate void PMValueChanged(object sender, RoutedPropertyChangedEventArgs<double> args);

    /// <summary>
    /// Raised by LanguageChanged extension if BSApp.Translation is changed
    /// </summary>
    public delegate void BSLanguageChanged();

    public delegate void CloseUserLogin(object sender);
}
