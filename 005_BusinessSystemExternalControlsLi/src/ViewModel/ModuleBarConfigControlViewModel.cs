/*
 * Backs a dialog in which the user reorders the modules of a module bar. The _modules list is the
 * working order, and its contents are copied into the bindable ModulesCollection after each
 * change. The move-up and move-down commands reorder _modules, rebuild the collection, renumber
 * every Position from the list index and enable CanSave. Save writes the module IDs and positions
 * to the ModuleBarConfiguration, as either the user order or the default order, raises
 * MuduleBarUpdated and closes the window. Init depends on a fixed order: create the collection,
 * read the settings, set the flags, then assign Modules.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BusinessSystemExternalControlsLibrary.Implementation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using log4net;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    /// <summary>
    /// Derives from DependencyObject, so its properties are dependency properties and the object
    /// keeps WPF's thread affinity to the dispatcher that created it.
    /// </summary>
    public class ModuleBarConfigControlViewModel : DependencyObject
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ModuleBarConfigControlViewModel));

        #region "Dependency Properties"

        /// <summary>
        /// Each reorder clears and refills this collection instead of replacing it.
        /// </summary>
        public static readonly DependencyProperty ModulesCollectionProperty =
           DependencyProperty.Register("ModulesCollection", typeof(ObservableCollection<NoahModule>), typeof(ModuleBarConfigControlViewModel),
           new UIPropertyMetadata(null));

        public ObservableCollection<NoahModule> ModulesCollection
        {
            get { return (ObservableCollection<NoahModule>)GetValue(ModulesCollectionProperty); }
            set { SetValue(ModulesCollectionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedItemsIndexProperty.  This enables animation, styling, binding, etc.
        public static readonly DependencyProperty SelectedItemsIndexProperty =
            DependencyProperty.Register("SelectedItemsIndex", typeof(int), typeof(ModuleBarConfigControlViewModel), new UIPropertyMetadata(-1));

        /// <summary>
        /// The default of -1 means no selection; the move commands set it to the moved item's new
        /// index so that the selection follows the item.
        /// </summary>
        public int SelectedItemsIndex
        {
            get { return (int)GetValue(SelectedItemsIndexProperty); }
            set { SetValue(SelectedItemsIndexProperty, value); }
        }

        public static readonly DependencyProperty CanSaveProperty =
           DependencyProperty.Register("CanSave", typeof(bool), typeof(ModuleBarConfigControlViewModel),
           new UIPropertyMetadata(false));

        /// <summary>
        /// False after Init and after a save; any move or any change of IsDefault sets it to true.
        /// </summary>
        public bool CanSave
        {
            get { return (bool)GetValue(CanSaveProperty); }
            set { SetValue(CanSaveProperty, value); }
        }

        public static readonly DependencyProperty IsUserDefinedProperty =
            DependencyProperty.Register("IsUserDefined", typeof(bool), typeof(ModuleBarConfigControlViewModel),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Read from the settings in Init; decides which order type OnSaveCommand writes.
        /// </summary>
        public bool IsUserDefined
        {
            get { return (bool)GetValue(IsUserDefinedProperty); }
            set { SetValue(IsUserDefinedProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsDefault.  This enables animation, styling, binding, etc.
        public static readonly DependencyProperty IsDefaultProperty =
            DependencyProperty.Register("IsDefault", typeof(bool), typeof(ModuleBarConfigControlViewModel),
            new UIPropertyMetadata(false, OnIsDefaultChanged));

        public bool IsDefault
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        private static void OnIsDefaultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ModuleBarConfigControlViewModel).OnIsDefaultChanged(e);
        }

        /// <summary>
        /// A change in either direction enables saving. CanSave is written only when it is false,
        /// so an extra change notification is avoided.
        /// </summary>
        protected virtual void OnIsDefaultChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!CanSave)
            {
                CanSave = true;
            }
        }

        #endregion

        #region "Ctor"
        /// <summary>
        /// Any exception from Init is logged and rethrown, so construction fails.
        /// </summary>
        public ModuleBarConfigControlViewModel(List<NoahModule> modules, ModuleBarConfiguration settings)
        {
            try
            {
                Init(modules, settings);
            }
            catch (System.Exception ex)
            {
                Log.Error("BusinessSystemControlsLibrary.ViewModel.ModuleBarConfigControlViewModel::ctor() " + ex);
                throw;
            }
		}
		#endregion

        #region "Public Events"

        /// <summary>
        /// Raised only by OnSaveCommand, after the configuration has been updated.
        /// </summary>
        public event UpdateModuleBar MuduleBarUpdated;

        #endregion

        #region "Public Properties"

        private List<NoahModule> _modules;
        /// <summary>
        /// The setter keeps the caller's list object itself, so the moves below reorder the
        /// caller's list as well. It also needs ModulesCollection to exist and the value to be
        /// non-null, because InitModulesCollection enumerates it.
        /// </summary>
        public List<NoahModule> Modules
        {
            get { return _modules; }
            set
            {
                _modules = value;
                InitModulesCollection(value);
            }
        }

        private ICommand _cancelButtonCommand;
        public ICommand CancelButtonCommand
        {
            get
            {
                if (_cancelButtonCommand == null)
                {
                    _cancelButtonCommand = new DelegateCommand<object>(OnCancelButtonCommand);
                }
                return _cancelButtonCommand;
            }
        }

        private ICommand _moveUpButtonCommand;
        public ICommand MoveUpButtonCommand
        {
            get
            {
                if (_moveUpButtonCommand == null)
                {
                    _moveUpButtonCommand = new DelegateCommand<object>(OnMoveUpButtonCommand);
                }
                return _moveUpButtonCommand;
            }
        }

        private ICommand _moveDownButtonCommand;
        public ICommand MoveDownButtonCommand
        {
            get
            {
                if (_moveDownButtonCommand == null)
                {
                    _moveDownButtonCommand = new DelegateCommand<object>(OnMoveDownButtonCommand);
                }
                return _moveDownButtonCommand;
            }
        }

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand<object>(OnSaveCommand);
                }
                return _saveCommand;
            }

        }
        #endregion

        #region "Private Methods"

        private void InvokeMuduleBarUpdated()
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the check and the call cannot cause a null call.
            UpdateModuleBar handler = MuduleBarUpdated;
            if (handler != null)
            {
                handler();
            }
        }

        private void Init(List<NoahModule> modules, ModuleBarConfiguration settings)
        {
            // Has to exist before Modules is assigned below, because that setter fills it.
            ModulesCollection = new ObservableCollection<NoahModule>();

            _settings = settings;
            IsUserDefined = _settings.IsUserDefined();

            if (!IsUserDefined)
            {
                // Changing IsDefault from its default of false fires OnIsDefaultChanged, which
                // sets CanSave to true; the next line resets it so that a freshly opened dialog
                // cannot save.
                IsDefault = true;
            }
            CanSave = false;

            Modules = modules;
        }

        private void InitModulesCollection(List<NoahModule> value)
        {
            // Clears and refills the existing instance, so anything bound to it sees Clear and Add
            // notifications instead of a new collection.
            ModulesCollection.Clear();

            foreach (NoahModule module in value)
            {
                ModulesCollection.Add(module);
            }
        }

        private void OnCancelButtonCommand(object obj)
        {
            // The command parameter is expected to be the dialog window; any other value skips
            // closing it.
            Window window = obj as Window;

            if (window != null)
            {
                // WPF allows setting DialogResult only on a window shown with ShowDialog, and
                // doing so closes that window.
                window.DialogResult = false;
            }
        }

        private void OnSaveCommand(object obj)
        {
            try
            {
                Window window = obj as Window;
                // The two arrays are parallel. After a move, modules with IDs 7, 3, 9 in that
                // order give moduleIds [7,3,9] and positions [0,1,2].
                int[] moduleIds = new int[_modules.Count];
                int[] modulesSettings = new int[_modules.Count];

                for (int i = 0; i < _modules.Count; i++)
                {
                    moduleIds[i] = _modules[i].Module.ModuleID;
                    modulesSettings[i] = _modules[i].Position;
                }

                // The user order is saved only when the user-defined order is chosen (the window's
                // IsUserDefined option); otherwise the default order is overwritten.
                Model.ModuleOrderType type = IsUserDefined
                                           ? Model.ModuleOrderType.userModulePosition
                                           : Model.ModuleOrderType.defaultModulePosition;

                _settings.UpdateModulesPosition(moduleIds, modulesSettings, type);

                // Disables Save until the next change, notifies listeners, then closes the window
                // with a false dialog result.
                CanSave = false;
                InvokeMuduleBarUpdated();

                if (window != null)
                {
                    window.DialogResult = false;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("BusinessSystemControlsLibrary.ViewModel.ModuleBarConfigControlViewModel::OnSaveCommand() " + ex);
                throw;
            }	
        }

        private void OnMoveUpButtonCommand(object obj)
        {
            try
            {
                Dispatcher.InvokeIfRequired(() =>
                {
                    // The parameter must be a boxed int, such as the selected index; any other
                    // type throws InvalidCastException. An index of 0 or -1 (no selection) changes
                    // nothing.
                    int index = (int)obj;

                    if (index <= 0)
                    {
                        return;
                    }

                    // Example: [A,B,C] with index 2 removes C and inserts it at 1, giving [A,C,B],
                    // and the selection moves to 1.
                    NoahModule nm = _modules[index];
                    _modules.RemoveAt(index);

                    _modules.Insert(index - 1, nm);
                    nm.Position = index - 1;

                    // The collection is rebuilt before the selection is set, so the new index
                    // points at the moved item.
                    InitModulesCollection(_modules);

                    SelectedItemsIndex = index - 1;

                    // Gives every module a position equal to its list index and enables Save.
                    SetModulesPositionByIndex();

                }, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                Log.Error("BusinessSystemControlsLibrary.ViewModel.ModuleBarConfigControlViewModel::OnMoveUpButtonCommand() " + ex);
                throw;
            }	
        }

        private void OnMoveDownButtonCommand(object obj)
        {
            try
            {
                Dispatcher.InvokeIfRequired(() =>
                {
                    int index = (int)obj;

                    // With 4 modules only indices 0 to 2 can move down; index 3, the last item,
                    // and -1 both return without a change.
                    if ((index < 0) || (index >= _modules.Count - 1))
                    {
                        return;
                    }

                    NoahModule nm = _modules[index];
                    _modules.RemoveAt(index);

                    _modules.Insert(index + 1, nm);
                    nm.Position = index + 1;

                    InitModulesCollection(_modules);

                    SelectedItemsIndex = index + 1;

                    SetModulesPositionByIndex();
                }, DispatcherPriority.Normal);
            }
            catch (System.Exception ex)
            {
                Log.Error("BusinessSystemControlsLibrary.ViewModel.ModuleBarConfigControlViewModel::OnMoveDownButtonCommand() " + ex);
                throw;
            }	
        }

        private void SetModulesPositionByIndex()
        {
            for (int i = 0; i < _modules.Count; i++)
            {
                // Leaves the positions contiguous from 0, matching the order that OnSaveCommand
                // writes out.
                _modules[i].Position = i;
            }

            if (!CanSave)
            {
                CanSave = true;
            }
        }
        #endregion

        #region "Private Member Variables"

        private ModuleBarConfiguration _settings;

        #endregion
    }
}
