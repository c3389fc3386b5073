/*
 * Wraps a PatientGroupControlModelView, set as DataContext in each constructor, and feeds two
 * bindable arrays into it. Groups turns plain names into unselected PatientGroup entries.
 * GroupsSelected merges the incoming flagged groups with the view model's earlier selection. It
 * then calls SetGroupsSelected, which rebuilds the view model's Groups and GroupsTot lists from
 * the same array, optionally adds an editor entry, and copies selection flags across by name. Each
 * change callback routes a bound value through the CLR setter so this work runs. The setter's own
 * SetValue then stores an equal value, which raises no second callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using System.Collections.Generic;
using CommonControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientGroupControl.xaml
    /// </summary>
    public partial class PatientGroupControl : UserControl
    {
        #region Properties

        /// <summary>
        /// Defaults to null, which SetGroups turns into an empty list.
        /// </summary>
        public static DependencyProperty GroupsProperty =
            DependencyProperty.Register("Groups", typeof(string[]), typeof(PatientGroupControl), new PropertyMetadata(null, OnGroupsChanged));

        private static void OnGroupsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            PatientGroupControl wnd = obj as PatientGroupControl;

            // A binding changes the value without calling the CLR setter, so the setter is invoked
            // here to rebuild the view model's list.
            if (wnd != null) // action on view model
                wnd.Groups = (string[])args.NewValue;
        }

        public string[] Groups
        {
            get { return (string[])GetValue(GroupsProperty); }
            set
            {
                SetValue(GroupsProperty, value);
                // Must follow SetValue because SetGroups reads Groups back.
                SetGroups();
            }
        }

        /// <summary>
        /// Builds one unselected group per name; a null Groups array leaves an empty list.
        /// </summary>
        void SetGroups()
        {
            if (Groups == null)
            {
                groupControlModelView.Groups = new List<PatientGroup>();
                return;
            }
            List<PatientGroup> groups = new List<PatientGroup>(Groups.Length);
            foreach (string s in Groups)
            {
                groups.Add(new PatientGroup
                {
                    Name = s
                });
            }
            groupControlModelView.Groups = groups;
        }

        /// <summary>
        /// Holds PatientGroup objects whose IsSelected flag marks the groups that should be
        /// selected.
        /// </summary>
        public static DependencyProperty GroupsSelectedProperty =
            DependencyProperty.Register("GroupsSelected", typeof(PatientGroup[]), typeof(PatientGroupControl), new PropertyMetadata(null, OnGroupsSelectedChanged));
        
        private static void OnGroupsSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            PatientGroupControl wnd = obj as PatientGroupControl;

            if (wnd != null) // action on view model
                wnd.GroupsSelected = (PatientGroup[])args.NewValue;
        }
        
        public PatientGroup[] GroupsSelected
        {
            get { return (PatientGroup[])GetValue(GroupsSelectedProperty); }
            set
            {
                List<PatientGroup> selectGroups = new List<PatientGroup>();
                List<PatientGroup> viewGroups = new List<PatientGroup>();

                // The value is stored before the null check, so the property itself does become
                // null.
                SetValue(GroupsSelectedProperty, value);
                if (value == null) return;
                // A null value leaves the current selection as it is; only groups flagged
                // IsSelected start the new selection.
                foreach (PatientGroup group in value)
                {
                    if (group.IsSelected)
                    {
                        selectGroups.Add(group);
                    }
                }
                // On the first non-null assignment the flagged groups simply become the selection.
                if(groupControlModelView.GroupsSelected == null) 
                {
                    groupControlModelView.GroupsSelected = selectGroups;
                }
                else
                {
                    // Example: earlier selection [A, B, C] and incoming [A flagged, B unflagged, D
                    // flagged], all sharing colours. C is dropped because no incoming name
                    // matches. The result is then [A, D], because A is already there and B arrives
                    // unflagged.
                    viewGroups = new List<PatientGroup>(value);
                    List<int> toRemove = new List<int>();
                    int i = 0;
                    if (viewGroups != null)
                    {
                        foreach (PatientGroup group in groupControlModelView.GroupsSelected)
                        {
                            // Name and colour are matched independently, so an earlier group
                            // survives if its name matches one incoming group and its colour
                            // matches another.
                            if (viewGroups.Find(item => item.Name == group.Name) == null
                                || viewGroups.Find(item => item.Color == group.Color) == null)
                            {
                                toRemove.Add(i);
                            }
                            i++;
                        }
                    }
                    // Removing from the highest index down keeps the indices still waiting in
                    // toRemove valid.
                    for (int k = toRemove.Count - 1; k >= 0; k--)
                    {
                        int j = toRemove[k];
                        if (j < groupControlModelView.GroupsSelected.Count)
                        {
                            groupControlModelView.GroupsSelected.RemoveAt(j);
                        }
                    }

                    // Surviving earlier selections are appended after the flagged ones, skipping
                    // names already present or arriving unflagged, so each name appears once.
                    foreach (PatientGroup group in groupControlModelView.GroupsSelected)
                    {
                        if (selectGroups.Find(item => item.Name == group.Name) == null
                            && viewGroups.Find(item => item.Name == group.Name && !item.IsSelected) == null)
                        {
                            selectGroups.Add(group);
                        }
                    }
                    groupControlModelView.GroupsSelected = selectGroups;
                }
                // Runs after every non-null assignment and reads the just-stored array back.
                SetGroupsSelected();
            }
        }

        /// <summary>
        /// Called only with a non-null GroupsSelected, which it enumerates directly.
        /// </summary>
        void SetGroupsSelected()
        {
            List<PatientGroup> selectGroups = new List<PatientGroup>();
            List<PatientGroup> groups = new List<PatientGroup>();
            List<PatientGroup> groupsTot = new List<PatientGroup>();
            foreach( PatientGroup group in GroupsSelected )
            {
                groupsTot.Add(group);
                groups.Add(group);
                if (group.IsSelected)
                {
                    selectGroups.Add(group);
                }
            }
            // The editor entry carries a localized label and IsEditor set to true, and goes at the
            // end of both lists only when group management is allowed.
            PatientGroup isEditor = new PatientGroup
            {
                Name = DefaultConfigurationData.GetResourceByName("MiscRes:txtManagePatientGroups"),
                IsEditor = true
            };
            if(groupControlModelView.AllowGroupManagement)
            {
                groups.Add(isEditor);
                groupsTot.Add(isEditor);
            }
            if (groupControlModelView.GroupsSelected == null)
            {
                groupControlModelView.GroupsSelected = selectGroups;
            }
            groupControlModelView.Groups = groups;
            groupControlModelView.GroupsTot = groupsTot;
            // Find returns the first match, so when names repeat only the first entry with that
            // name receives the flag.
            foreach (PatientGroup group in groupControlModelView.GroupsSelected)
            {
                PatientGroup pgr = groupControlModelView.Groups.Find(item => item.Name == group.Name);
                int i = groupControlModelView.Groups.FindIndex(item => item.Name == group.Name);
                if (i >= 0)
                {
                    // pgr cannot be null here, because Find and FindIndex use the same predicate
                    // and i >= 0 means a match exists.
                    pgr.IsSelected = group.IsSelected;
                    groupControlModelView.Groups[i] = pgr;
                }
                PatientGroup pgr1 = groupControlModelView.GroupsTot.Find(item => item.Name == group.Name);
                int j = groupControlModelView.GroupsTot.FindIndex(item => item.Name == group.Name);
                if (j >= 0)
                {
                    pgr.IsSelected = group.IsSelected;
                    groupControlModelView.Groups[j] = pgr1;
                }
            }
        }

        /// <summary>
        /// Every property below reads or writes through this field, so it must be assigned before
        /// any of them is used.
        /// </summary>
        private PatientGroupControlModelView groupControlModelView;


        /// <summary>
        /// A plain CLR property backed by the view model, so it cannot be a binding target.
        /// </summary>
        public bool IsRequiredField
        {
            get
            {
                return groupControlModelView.IsRequired;
            }
            set
            {
                groupControlModelView.IsRequired = value;
            }
        }

        #endregion

        /// <summary>
        /// All arguments are passed unchanged to the view model, which this control then uses as
        /// its binding source.
        /// </summary>
        public PatientGroupControl(BusinessAPI businessApi, int? patientId, bool isEdit, bool allowGroupManagement, PatientFieldsSetupConfiguration.GroupFieldsChanged onGroupFieldsChangedEvent)
        {
            InitializeComponent();
            groupControlModelView = new PatientGroupControlModelView(businessApi, patientId, isEdit, allowGroupManagement, onGroupFieldsChangedEvent);
            this.DataContext = groupControlModelView;
        }

        /// <summary>
        /// Used when the control is created from XAML and gets a view model built with no
        /// arguments.
        /// </summary>
        public PatientGroupControl()
        {
            InitializeComponent();
            groupControlModelView = new PatientGroupControlModelView();
            this.DataContext = groupControlModelView;
        }
    }
}
