/*
 * Code-behind for a WPF patient list that hands user actions to a PatientListControlViewModel and
 * keeps its own keyboard highlight. On Loaded it attaches to the view model. It then forwards
 * column header clicks, double clicks, search, show-all, sort, scroll and the select-all command
 * to the view model. The Up and Down keys move a highlight row, tracked by arrowIndex, by
 * restyling item containers without changing the real selection, and Enter sends the highlighted
 * patient to the view model. Each ordinary selection change is counted, and its event args and the
 * prior active patient are kept, so that a rollback raised by the view model can restore the
 * earlier selection. A Reset of the patient collection clears the counter and the highlight state.
 */
using BusinessSystemExternalControlsLibrary;
using CommonControlsLibrary.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PatientManagerControlsLibrary.ViewModel;
using log4net;


namespace PatientManagerControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for PatientListControl.xaml
    /// </summary>
    public partial class PatientListControl : UserControl
    {
        /// <summary>
        /// Assigned from DataContext on Loaded, and reassigned by most handlers before they use it.
        /// </summary>
        private PatientListControlViewModel _viewModel = null;
        /// <summary>
        /// Buffer reused on every Enter press to pass exactly one item to OnKeyDownAction.
        /// </summary>
        private ObservableCollection<object> selectedPatients = new ObservableCollection<object>();
        /// <summary>
        /// Brushes for the keyboard-highlighted row, looked up in application resources when the
        /// control is constructed; a missing key leaves the field null.
        /// </summary>
        private SolidColorBrush defaultBackground = (Application.Current.Resources["_White"] as SolidColorBrush);
        private SolidColorBrush defaultBorderBrush = (Application.Current.Resources["_Orange"] as SolidColorBrush);
        /// <summary>
        /// Brushes used to clear the highlight from a row.
        /// </summary>
        private SolidColorBrush transparentBackground = new SolidColorBrush(Colors.Transparent);
        private SolidColorBrush transparentBorderBrush = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// While set, the next Down or Enter first decrements arrowIndex once and then clears this
        /// flag.
        /// </summary>
        private bool isFirstTime = false;
        /// <summary>
        /// Index of the row the arrow keys last highlighted.
        /// </summary>
        private int arrowIndex = 0;
        /// <summary>
        /// ListView.SelectedIndex as read at the last key press or selection change.
        /// </summary>
        private int selectedIndex = 0;
        /// <summary>
        /// Makes CommandBinding_Executed call LoadAllPatients only on its first run for this
        /// control instance.
        /// </summary>
        private bool _isExecuted = false;
        /// <summary>
        /// Set by a rollback request so that the next listView_SelectionChanged call undoes the
        /// last change instead of recording a new one.
        /// </summary>
        private bool _isRollback = false;
        /// <summary>
        /// Column width, in device-independent pixels, that a header drag is pushed back up to.
        /// </summary>
        private const int MIN_WIDTH = 60;
        /// <summary>
        /// Rows most recently cleared and highlighted by the arrow keys; a selection change resets
        /// both to transparent.
        /// </summary>
        private ListViewItem oldItem;
        private ListViewItem newItem;
        /// <summary>
        /// Args of the last recorded, non-rollback selection change, read by the rollback branch.
        /// </summary>
        private SelectionChangedEventArgs _oldSelectionChangedEventArgs = null;
        /// <summary>
        /// Count of recorded selection changes since the last collection reset; when it is 1, a
        /// rollback simply empties the selection.
        /// </summary>
        private int noOfSelectionChangedEvents = 0;
        /// <summary>
        /// Active patient as it was just before the most recent recorded selection change.
        /// </summary>
        private Patient oldActivePatient = null;

        public PatientListControl()
        {
            this.InitializeComponent();

            this.Loaded += PatientListControl_Loaded;

            // Passing handledEventsToo as true lets the column-width check run even after the
            // header thumb has handled the drag.
            listView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        /// <summary>
        /// Hooks language change, rollback and collection changes, and gives the view model this
        /// control, but only when DataContext is a PatientListControlViewModel. This runs on every
        /// Loaded event.
        /// </summary>
        void PatientListControl_Loaded(object sender, RoutedEventArgs e)
        {
            this._viewModel = this.DataContext as PatientListControlViewModel;

            if (this._viewModel != null)
            {
                this._viewModel.BSLanguageChangedEvent += new BSLanguageChanged(BSLanguageChangedEventHandler);
                this._viewModel.RollbackPatientSelectionEvent += new RollbackPatientSelection(OnRollbackPatientSelectionEvent);
                this._viewModel.Patients.CollectionChanged += Patients_CollectionChanged;
                this._viewModel.UserControl = this;
            }
        }

        /// <summary>
        /// Only a Reset clears the state. Example: afterwards arrowIndex is 0 and isFirstTime is
        /// set, so the next Down decrements to -1, skips clearing a row, then increments and
        /// highlights row 0.
        /// </summary>
        void Patients_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                noOfSelectionChangedEvents = 0;
                isFirstTime = true;
                oldItem = newItem = null;
                arrowIndex = 0;
            }
        }

        /// <summary>
        /// Calls the selection handler directly with null args; the rollback branch reads only the
        /// stored args, never these.
        /// </summary>
        void OnRollbackPatientSelectionEvent()
        {
            this._isRollback = true;
            listView_SelectionChanged(null, null);
        }

        /// <summary>
        /// Rebuilds the advanced-search popup content as a new control bound to the view model's
        /// AdvancedSearchControlViewModel each time the language changes.
        /// </summary>
        void BSLanguageChangedEventHandler()
        {
            if (this._viewModel != null)
            {
                AdvancedSearchControl advanceSearchControl = new AdvancedSearchControl();
                advanceSearchControl.DataContext = this._viewModel.AdvancedSearchControlViewModel;
                this.popupAdvanceSearch.Child = advanceSearchControl;
            }
        }

        private void listView_Click(object sender, RoutedEventArgs e)
        {
            // Only clicks that come from a column header reach the view model, and the routed args
            // are passed through unchanged.
            if (e.OriginalSource is GridViewColumnHeader)
            {
                this._viewModel = this.DataContext as PatientListControlViewModel;
                if (this._viewModel != null)
                {
                    this._viewModel.OnColumnHeaderClick(e);
                }
            }
        }

        /// <summary>
        /// The arrow keys set e.Handled, so the ListView's own navigation does not run and
        /// SelectedIndex stays put. Enter is left unhandled.
        /// </summary>
        private void listView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                this._viewModel = this.DataContext as PatientListControlViewModel;

                if (this._viewModel == null)
                {
                    return;
                }

                ListView listView = e.Source as ListView;

                if (listView == null)
                {
                    return;
                }

                // Read on every key press so that Up can start from the selected row when no
                // highlight has been moved yet.
                selectedIndex = listView.SelectedIndex;
                switch (e.Key)
                {
                    case Key.Enter:
                        if (listView != null)
                        {
                            if (isFirstTime)
                            {
                                arrowIndex--;
                                isFirstTime = false;
                            }

                            selectedPatients.Clear();
                            // The patient sent is the highlighted row at arrowIndex, which may
                            // differ from the selected row.
                            selectedPatients.Add(listView.Items[arrowIndex]);
                            this._viewModel.OnKeyDownAction(selectedPatients);
                        }
                        break;
                    case Key.Down:
                        if (isFirstTime)
                        {
                            arrowIndex--;
                            isFirstTime = false;
                        }

                        // At the last row the key is swallowed and the highlight stays. Example:
                        // with 5 items and arrowIndex 4, 4 + 1 equals 5.
                        if (listView.Items.Count == arrowIndex + 1)
                        {
                            e.Handled = true;
                            return;
                        }

                        // arrowIndex is -1 only right after the first-time decrement, when there
                        // is no earlier highlight to clear.
                        if (arrowIndex >= 0)
                        {
                            SetItemStyle(listView, out oldItem, arrowIndex, this.transparentBackground, this.transparentBorderBrush);
                        }

                        arrowIndex++;
                        SetItemStyle(listView, out newItem, arrowIndex, this.defaultBackground, this.defaultBorderBrush);
                        // Scrolls the newly highlighted row into view. If its container has not
                        // been generated yet, SetItemStyle leaves it unstyled.
                        listView.ScrollIntoView(listView.Items[arrowIndex]);
                        e.Handled = true;
                        break;
                    case Key.Up:
                        // With both the highlight and the selection at the top, Up does nothing.
                        // If nothing has been highlighted yet but row 3 is selected, arrowIndex
                        // starts at 3, so Up highlights row 2.
                        if (arrowIndex == 0 && selectedIndex == 0)
                        {
                            isFirstTime = false;
                            e.Handled = true;
                            return;
                        }
                        else if (arrowIndex == 0 && selectedIndex != 0)
                        {
                            arrowIndex = selectedIndex;
                        }

                        if (arrowIndex >= 0)
                        {
                            SetItemStyle(listView, out oldItem, arrowIndex, this.transparentBackground, this.transparentBorderBrush);
                        }

                        arrowIndex--;
                        SetItemStyle(listView, out newItem, arrowIndex, this.defaultBackground, this.defaultBorderBrush);
                        listView.ScrollIntoView(listView.Items[arrowIndex]);
                        // On reaching row 0, arrowIndex is moved back to 1 and the flag is set, so
                        // the next Down or Enter decrements back to 0 before acting.
                        if (arrowIndex == 0)
                        {
                            isFirstTime = true;
                            arrowIndex++;
                        }
                        e.Handled = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while handling a key is logged with the method name and not
                // rethrown.
                ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                log.ErrorFormat("PatientManagerControlsLibrary.Controls.PatientListControl.listView_PreviewKeyDown() " + ex);
            }
        }

        /// <summary>
        /// The out item is null when the row has no generated container, and in that case no style
        /// is applied.
        /// </summary>
        private void SetItemStyle(ListView container, out ListViewItem item, int index, SolidColorBrush backgroundProperty, SolidColorBrush borderBrushProperty)
        {
            item = container.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;

            if (item != null)
            {
                Style temp = GetItemStyle(item, backgroundProperty, borderBrushProperty);
                item.Style = null;
                item.Style = temp;
            }
        }

        /// <summary>
        /// Builds a new Style on every call that fixes row height at 24, sets 1-pixel top and
        /// bottom margin and border, uses the given brushes, and adds the mouse-over trigger.
        /// </summary>
        private Style GetItemStyle(ListViewItem item, SolidColorBrush backgroundProperty, SolidColorBrush borderBrushProperty)
        {
            // Copies the target type and resources from the item's current style, or targets
            // ListViewItem when it has none; item must not be null here.
            Style temp = new Style(item.Style != null ? item.Style.TargetType : typeof(ListViewItem))
            {
                Resources = item.Style != null ? item.Style.Resources : new ResourceDictionary(),
                Setters = 
                {
                    // apply these to every item, so we keep re-applying the default values
                    new Setter(BackgroundProperty, backgroundProperty),
                    new Setter(BorderBrushProperty, borderBrushProperty),
                    new Setter(ListViewItem.HeightProperty, 24.0),
                    new Setter(MarginProperty, new Thickness(0,1,0,1)),
                    new Setter(BorderThicknessProperty, new Thickness(0,1,0,1))
                },
                Triggers = 
                { 
                    GetTriggerIsMouseOver() 
                }
            };
            return temp;
        }

        /// <summary>
        /// On mouse-over the row gets the same white background and orange border as the keyboard
        /// highlight, looked up fresh on each call.
        /// </summary>
        private Trigger GetTriggerIsMouseOver()
        {
            Trigger temp = new Trigger()
            {
                Property = UIElement.IsMouseOverProperty,
                Value = true,
                Setters =
                {
                    new Setter(BackgroundProperty, Application.Current.Resources["_White"] as SolidColorBrush),
                    new Setter(BorderBrushProperty, Application.Current.Resources["_Orange"] as SolidColorBrush)
                }
            };
            return temp;
        }

        /// <summary>
        /// Marking the right-button preview handled keeps the press from going on to the list and
        /// its items.
        /// </summary>
        private void listView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Has two modes. A normal call records the change and syncs the highlight. A call made
        /// while _isRollback is set undoes the last recorded change and returns early.
        /// </summary>
        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType).IsDebugEnabled)
            {
                log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType).DebugFormat("PatientListControl.listView_SelectionChanged: _isRollback {0}, noOfSelectionChangedEvents {1}", _isRollback, noOfSelectionChangedEvents);
            }

            if (_isRollback)
            {
                _isRollback = false;
                // When only one change has been recorded, the selection is emptied with this
                // handler detached so that the emptying is not counted. The count goes back to 0
                // and the prior active patient is restored, or a placeholder with ID 0 if there
                // was none.
                if (noOfSelectionChangedEvents == 1)
                {
                    this.listView.SelectionChanged -= new SelectionChangedEventHandler(this.listView_SelectionChanged);
                    this.listView.SelectedItem = null;
                    this.listView.SelectionChanged += new SelectionChangedEventHandler(this.listView_SelectionChanged);
                    noOfSelectionChangedEvents--;

                    if (oldActivePatient == null)
                    {
                        this._viewModel.ActivePatient = new Patient() { ID = 0 };
                    }
                    else
                    {
                        this._viewModel.ActivePatient = oldActivePatient;
                    }
                    return;
                }

                if (_oldSelectionChangedEventArgs.AddedItems.Count >= 0)
                {
                    // With zero or one removed item, the earlier selection is rebuilt. Example: A
                    // is selected and Ctrl+click adds B, so nothing was removed and B was added.
                    // Setting SelectedItem to null clears both, and the loop reselects A because A
                    // was not among the added items.
                    if (_oldSelectionChangedEventArgs.RemovedItems.Count == 0 || _oldSelectionChangedEventArgs.RemovedItems.Count == 1)
                    {
                        // Detached so that restoring the old selection does not itself get
                        // recorded as a change.
                        this.listView.SelectionChanged -= new SelectionChangedEventHandler(this.listView_SelectionChanged);

                        // Copied first because assigning SelectedItem below changes SelectedItems.
                        List<object> currentlySelectedPatients = new List<object>();

                        foreach (var item in this.listView.SelectedItems)
                        {
                            currentlySelectedPatients.Add(item);
                        }

                        this.listView.SelectedItem = _oldSelectionChangedEventArgs.RemovedItems.Count == 0 ? null : _oldSelectionChangedEventArgs.RemovedItems[0];

                        if (this.listView.SelectedItem == null && _oldSelectionChangedEventArgs.AddedItems.Count > 0)
                        {
                            foreach (object patient in currentlySelectedPatients)
                            {
                                if (!_oldSelectionChangedEventArgs.AddedItems.Contains(patient))
                                {
                                    this.listView.SelectedItem = patient;
                                }
                            }
                        }

                        this.listView.SelectionChanged += new SelectionChangedEventHandler(this.listView_SelectionChanged);

                        // The active patient follows the restored row, or becomes an ID 0
                        // placeholder when nothing is left selected.
                        if(this.listView.SelectedItem != null)
                        {
                            this._viewModel.ActivePatient = (Patient)this.listView.SelectedItem;
                        }
                        else
                        {
                            this._viewModel.ActivePatient = new Patient() { ID = 0 };
                        }

                        return;
                    }
                    else if (_oldSelectionChangedEventArgs.RemovedItems.Count > 1)
                    {
                        this.listView.SelectionChanged -= new SelectionChangedEventHandler(this.listView_SelectionChanged);
                        this.listView.SelectedItems.Clear();
                        this.listView.SelectionChanged += new SelectionChangedEventHandler(this.listView_SelectionChanged);
                    }
                }
                return;
            }
            else
            {
                // Ordinary path: counts the change and remembers the active patient so that a
                // later rollback can put it back.
                noOfSelectionChangedEvents++;

                oldActivePatient = _viewModel.ActivePatient;
            }

            // Saved so that a later rollback can undo exactly this change.
            _oldSelectionChangedEventArgs = e;

            ListView listView = this.listView;
            if (listView == null)
                return;

            selectedIndex = listView.SelectedIndex;
            // Moves the keyboard highlight position to the selected row; it becomes -1 when
            // nothing is selected.
            arrowIndex = selectedIndex;
            isFirstTime = false;
            // Clears both highlighted rows, so the keyboard highlight disappears once a real
            // selection is made.
            if (this.oldItem != null)
            {
                Style temp = GetItemStyle(this.oldItem, this.transparentBackground, this.transparentBorderBrush);
                this.oldItem.Style = null;
                this.oldItem.Style = temp;
            }
            if (this.newItem != null)
            {
                Style temp1 = GetItemStyle(this.newItem, this.transparentBackground, this.transparentBorderBrush);
                this.newItem.Style = null;
                this.newItem.Style = temp1;
            }

            if (listView.SelectedItem != null)
                listView.ScrollIntoView(listView.SelectedItem);
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element. Only a double click inside a
        /// ListViewItem, found before reaching the ListView, switches to the PatientAdapterForm
        /// view.
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DependencyObject parent = (DependencyObject)e.OriginalSource;
            while (parent != null && parent != this.listView)
            {
                if (parent.GetType() == typeof(ListViewItem))
                {
                    this._viewModel = this.DataContext as PatientListControlViewModel;
                    if (this._viewModel != null)
                    {
                        this._viewModel.InvokeViewChanged(ViewTypeEnum.PatientAdapterForm);
                    }
                    break;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
        }

        void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The worker thread immediately marshals the whole body back to the application
            // dispatcher at DataBind priority, so all view-model and list work runs on the UI
            // thread while the worker waits for it.
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {

                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new System.Threading.ThreadStart(() =>
                {
                    this._viewModel = this.DataContext as PatientListControlViewModel;

                    if (this._viewModel == null)
                    {
                        return;
                    }

                    if (!this._isExecuted)
                    {
                        this._viewModel.LoadAllPatients();
                        this._isExecuted = true;
                    }

                    // Clears the active patient and then fills the view model's _selectedPatients
                    // with every loaded patient.
                    this._viewModel.SetNoActivePatient();

                    if (this._viewModel._selectedPatients == null)
                    {
                        this._viewModel._selectedPatients = new ObservableCollection<object>();
                    }

                    this._viewModel._selectedPatients.Clear();

                    foreach (Patient p in this._viewModel.Patients)
                    {
                        this._viewModel._selectedPatients.Add(p);
                    }

                    // Rows are selected only when the element whose command binding fired is a
                    // ListView.
                    ListView listView = sender as ListView;
                    if (listView != null)
                    {
                        listView.SelectAll();
                    }
                }));
            });
            thread.Start();
        }

        // The search box, the "show all" box, the sort choice and the list's scrolling hand on to
        // the view model's actions.
        private void OnSearch(object sender, RoutedEventArgs e)
        {
            RunAction(vm => vm.SearchTextChangedAction, PART_SearchTextBox.Text);
        }

        private void OnShowAllChecked(object sender, RoutedEventArgs e)
        {
            RunAction(vm => vm.ShowAllCheckBoxCheckedAction, null);
        }

        private void OnShowAllUnchecked(object sender, RoutedEventArgs e)
        {
            RunAction(vm => vm.ShowAllCheckBoxUncheckedAction, null);
        }

        private void OnSortByChanged(object sender, SelectionChangedEventArgs e)
        {
            RunAction(vm => vm.SortByDropDownOpenedAction, null);
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only downward scrolling is forwarded, together with the new vertical offset;
            // scrolling up gives a negative VerticalChange and is ignored.
            if (e.VerticalChange > 0)
                RunAction(vm => vm.ScrollBarValueChangedAction, e.VerticalOffset);
        }

        /// <summary>
        /// Reads the action from the view model twice. A null view model or a null action means
        /// nothing is run.
        /// </summary>
        private void RunAction(Func<PatientListControlViewModel, Action<object>> action, object parameter)
        {
            var vm = DataContext as PatientListControlViewModel;
            if (vm != null && action(vm) != null)
                action(vm)(parameter);
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = e.OriginalSource as Thumb;
            // The dragged thumb's templated parent is the column header. Example: a column dragged
            // to 45 pixels wide is set back to 60.
            var header = thumb.TemplatedParent as GridViewColumnHeader;
            if (header != null && header.Column.ActualWidth < MIN_WIDTH)
            {
                header.Column.Width = MIN_WIDTH;
            }
        }
    }
}
