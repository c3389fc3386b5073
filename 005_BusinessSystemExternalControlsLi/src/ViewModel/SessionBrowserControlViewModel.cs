using System;
using System.Linq;
using System.Windows.Controls;
using Privevex.Noah.BusinessAPI;
using Action = Privevex.Noah.BusinessAPI.Action;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    /// <summary>
    /// Data context of the SessionBrowserControl: the sessions of the current patient of BusinessAPI,
    /// what the user may do with them, the FastView window and the host's additions to the
    /// action groups (context menu items, a button).
    /// </summary>
    public class SessionBrowserControlViewModel : ViewModelBase
    {
        private bool _showFastViews;

        public class AddCustomContextMenuEventArgs : EventArgs
        {
            public ContextMenu cm;
            /// <summary>
            /// The action group (List of Action).
            /// </summary>
            public object tag;
        }

        public class AddCustomActionGroupButtonEventArgs : EventArgs
        {
            /// <summary>
            /// The action group (List of Action).
            /// </summary>
            public object tag;
            /// <summary>
            /// The element the host shows beside the group, if any.
            /// </summary>
            public object CustomElement;
        }

        public event PMActivePatientChanged ActivePatientChanged;

        /// <summary>
        /// Called with each action group's context menu, for the host to add items to.
        /// </summary>
        public EventHandler<AddCustomContextMenuEventArgs> AddCustomContextMenu { get; set; }

        /// <summary>
        /// Called with each action group, for the host to hand back an element to show beside it.
        /// </summary>
        public EventHandler<AddCustomActionGroupButtonEventArgs> AddCustomActionGroupButton { get; set; }

        public BusinessAPI BusinessAPI { get; private set; }

        public bool CanDeleteData { get; set; }
        public bool CanPrintNoahRelatedActions { get; set; }
        public bool CanViewNoahRelatedActions { get; set; }

        /// <summary>
        /// Actions oldest first; by default newest first.
        /// </summary>
        public bool IsSessionListAscending { get; set; }
        public bool ShowArchivedActions { get; set; }

        public bool ShowFastViews
        {
            get { return _showFastViews; }
            set { SetPropertyValue(ref _showFastViews, value, () => ShowFastViews); }
        }

        public IFastViewWindow FastViewWindow { get; set; }
        public CreateFastViewWindowDelegate CreateFastViewWindowDelegate { get; set; }
        public Func<int[], int[]> GetIdsOfActionsWithFastViewDelegate { get; set; }
        public string ReportViewerHeader { get; set; }

        public bool IsConnectedToNoahES { get; set; }
        public string UserName { get; set; }
        public string UserInitials { get; set; }
        public string UserFullName { get; set; }

        /// <summary>
        /// Shows the sessions of the current patient of businessAPI with what the user may do.
        /// </summary>
        public void Init(BusinessAPI businessAPI, bool canDeleteData, bool canPrintNoahRelatedActions, bool canViewNoahRelatedActions)
        {
            BusinessAPI = businessAPI;
            CanDeleteData = canDeleteData;
            CanPrintNoahRelatedActions = canPrintNoahRelatedActions;
            CanViewNoahRelatedActions = canViewNoahRelatedActions;
            Reload();
        }

        /// <summary>
        /// Reads the current patient's sessions again.
        /// </summary>
        public void Reload()
        {
            OnPropertyChanged("BusinessAPI");
        }

        public void InvokeActivePatientChanged(PatientManagerEventArgs args)
        {
            PMActivePatientChanged handler = ActivePatientChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// The current patient's action with that GUID; null when there is none.
        /// </summary>
        public Action GetAction(Guid actionGUID)
        {
            Privevex.Noah.BusinessAPI.Patient patient = BusinessAPI.CurrentPatient;
            return patient == null ? null : patient.Sessions.SelectMany(s => s.Actions).FirstOrDefault(a => a.ActionGUID == actionGUID);
        }

        /// <summary>
        /// The host's element for the action group; null when it adds none.
        /// </summary>
        public object CallAddCustomActionGroupButton(object actionGroup)
        {
            AddCustomActionGroupButtonEventArgs args = new AddCustomActionGroupButtonEventArgs { tag = actionGroup };
            EventHandler<AddCustomActionGroupButtonEventArgs> handler = AddCustomActionGroupButton;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.CustomElement;
        }
    }
}
