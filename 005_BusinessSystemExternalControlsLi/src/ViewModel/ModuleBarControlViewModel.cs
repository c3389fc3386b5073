/*
 * Presents the business API's shown modules as a paged row of buttons: Init reads and orders them,
 * wraps each in a NoahModule, and InitModuleBarData puts one page of ModuleCount entries into
 * VisibleModules. Paging works on three shared values, ModuleCount, _previousIndex and _nextIndex;
 * rebuilds reset _nextIndex to 0, fill the page, then set the Previous/Next button states in
 * InitModuleBarControls. Width changes of the hosting panel grow or shrink ModuleCount, and
 * window-state changes decide how the next width change is applied. Business API events rebuild
 * the bar, or mark buttons active and inactive, on the UI dispatcher. A button click launches its
 * module from a background thread once a double-click interval has passed with no further click.
 * Init(BusinessAPI) has to run before any other rebuild, because those read _businessApi.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using BusinessSystemExternalControlsLibrary.Controls;
using BusinessSystemExternalControlsLibrary.Implementation;
using BusinessSystemExternalControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using Privevex.Noah.Exceptions;
using log4net;
using static log4net.l;

namespace BusinessSystemExternalControlsLibrary.ViewModel
{
    /// <summary>
    /// Contains the data context of the Module Bar Control
    /// </summary>
    public class ModuleBarControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Page size assigned by the constructor, used until the first width measurement replaces
        /// it.
        /// </summary>
        private const int MODULE_COUNT = 8;
        /// <summary>
        /// Width per button, used to turn panel width into a button count and to measure free space
        /// beside the current page.
        /// </summary>
        private const int BUTTON_SIZE = 119;
        /// <summary>
        /// Overflow threshold: the page only shrinks once the buttons overrun the panel by 9 or
        /// more.
        /// </summary>
        private const double SCALING_DIFF = -9;
        /// <summary>
        /// Position stored for modules that get a new settings entry; when positions are sorted,
        /// these follow any module stored with a lower position.
        /// </summary>
        private const int DEFAULT_POSITION = 1000;
        private BusinessAPI _businessApi;
        private ModuleBarConfiguration _settings;
        /// <summary>
        /// Moved forward once per module placed on a page and back once per module by Previous;
        /// Next reads it as where the following page begins.
        /// </summary>
        private int _nextIndex;
        /// <summary>
        /// Start of the page that Previous will show; InitModuleBarData sets it to the current page
        /// start.
        /// </summary>
        private int _previousIndex;
        /// <summary>
        /// While true, the next width change sets the page size from the full measured width rather
        /// than by single steps; set at construction and on maximize.
        /// </summary>
        private bool _isSuppressed;
        /// <summary>
        /// Pending page size from a width measurement or a restored window; InitModuleBarData
        /// applies it and resets it to 0, and 0 means keep ModuleCount.
        /// </summary>
        private int _count;
        /// <summary>
        /// ModuleCount as it was before InitModuleBarData last replaced it; restoring the window to
        /// Normal feeds it back through _count.
        /// </summary>
        private int _oldCount;
        /// <summary>
        /// Static, so click debouncing is shared by every instance; non-null while a click is
        /// waiting out the double-click interval, and created and cleared only under
        /// _resetEventLock.
        /// </summary>
        private static AutoResetEvent _resetEvent = null;
        private static object _resetEventLock = new object();
        /// <summary>
        /// Result of the last wait: true means another click arrived within the interval.
        /// </summary>
        private bool _isSignelled;
        private string _dummyReload;
        /// <summary>
        /// Filtered and ordered API modules copied here, so the NoahModule wrappers are built from
        /// this collection and not from the API's own.
        /// </summary>
        private Modules _modules = new Modules();
        /// <summary>
        /// Captured when the field initializers run, so the view model must be constructed while
        /// Application.Current exists.
        /// </summary>
        private Dispatcher _dispatcher = Application.Current.Dispatcher;

        /// <summary>
        /// Get the Method, when the Size of the Panel have to Change
        /// </summary>
        public Action<object> SizeChangedAction { get; private set; }

        /// <summary>
        /// Sets the Max. Count of the Modules in the Module Bar
        /// </summary>
        public int ModuleCount { get; set; }

        /// <summary>
        /// Sets or Gets the Noah BusinessAPI
        /// </summary>
        public BusinessAPI BusinessAPI { get; set; }

        /// <summary>
        /// Sets or Gets the Visible Modules in the Module Bar
        /// </summary>
        public ObservableCollection<NoahModule> VisibleModules
        {
            get { return _visibleModules; }
            set
            {
                // Only a new collection instance raises this notification; page changes clear and
                // refill the same instance, which reports through the collection itself.
                if (_visibleModules != value)
                {
                    _visibleModules = value;
                    OnPropertyChanged("VisibleModules");
                }
            }
        }

        /// <summary>
        /// Sets or Gets the List of NoahModules
        /// </summary>
        public List<NoahModule> NoahModules = new List<NoahModule>();
        /// <summary>
        /// The one collection the bar binds to; rebuilds and paging clear and refill it rather than
        /// replacing it.
        /// </summary>
        private ObservableCollection<NoahModule> _visibleModules;

        /// <summary>
        /// Sets or Gets if the 'Next Button' is visible
        /// </summary>
        public bool IsNextButtonEnabled
        {
            get { return _isNextButtonEnabled; }
            set
            {
                if (_isNextButtonEnabled != value)
                {
                    _isNextButtonEnabled = value;
                    OnPropertyChanged("IsNextButtonEnabled");
                }
            }
        }
        private bool _isNextButtonEnabled;

        /// <summary>
        /// Sets or Gets if the 'Next Active Button' is visible
        /// </summary>
        public ButtonStateEnum IsNextActiveButtonEnabled
        {
            get { return _isNextActiveButtonEnabled; }
            set
            {
                // A ButtonStateEnum of Enabled, Disabled or Opened; Opened is set when an active
                // module lies on a later page.
                if (_isNextActiveButtonEnabled != value)
                {
                    _isNextActiveButtonEnabled = value;
                    OnPropertyChanged("IsNextActiveButtonEnabled");
                }
            }
        }
        private ButtonStateEnum _isNextActiveButtonEnabled;

        /// <summary>
        /// Sets or Gets if the 'Previous Button' is visible
        /// </summary>
        public bool IsPreviousButtonEnabled
        {
            get { return _isPreviousButtonEnabled; }
            set
            {
                if (_isPreviousButtonEnabled != value)
                {
                    _isPreviousButtonEnabled = value;
                    OnPropertyChanged("IsPreviousButtonEnabled");
                }
            }
        }
        private bool _isPreviousButtonEnabled;

        /// <summary>
        /// Sets or Gets if the 'Previous Active Button' is visible
        /// </summary>
        public ButtonStateEnum IsPreviousActiveButtonEnabled
        {
            get { return _isPreviousActiveButtonEnabled; }
            set
            {
                if (_isPreviousActiveButtonEnabled != value)
                {
                    _isPreviousActiveButtonEnabled = value;
                    OnPropertyChanged("IsPreviousActiveButtonEnabled");
                }
            }
        }
        private ButtonStateEnum _isPreviousActiveButtonEnabled;

        /// <summary>
        /// Used to reload the context menu
        /// </summary>
        public string DummyReload
        {
            get { return _dummyReload; }
            set
            {
                // Init assigns localized menu text here; an unchanged string raises nothing, so
                // the context menu only reloads when the text differs.
                if (_dummyReload != value)
                {
                    _dummyReload = value;
                    OnPropertyChanged("DummyReload");
                }
            }
        }
        #region ICommand object

        private ICommand _contextMenuConfigModuleBarCommand;

        /// <summary>
        /// Returns the command that, when invoked, opens the module bar configuration.
        /// </summary>
        public ICommand ContextMenuConfigModuleBarCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance.
                if (_contextMenuConfigModuleBarCommand == null)
                    _contextMenuConfigModuleBarCommand = new DelegateCommand<object>(OnContextMenuConfigModuleBarCommand);

                return _contextMenuConfigModuleBarCommand;
            }
        }

        public ICommand PreviousButtonCommand
        {
            get
            {
                if (_previousButtonCommand == null)
                    _previousButtonCommand = new DelegateCommand<object>(OnPreviousButtonCommand);

                return _previousButtonCommand;
            }
        }
        /// <summary>
        /// The command to open the Previous Page of the Module Bar
        /// </summary>
        private ICommand _previousButtonCommand;

        public ICommand NextButtonCommand
        {
            get
            {
                if (_nextButtonCommand == null)
                    _nextButtonCommand = new DelegateCommand<object>(OnNextButtonCommand);

                return _nextButtonCommand;
            }
        }

        #endregion
        /// <summary>
        /// The command to open the Next Page of the Module Bar
        /// </summary>
        private ICommand _nextButtonCommand;

        /// <summary>
        /// Create a new instance of 'ModuleBarControlViewModel'
        /// </summary>
        /// <param name="settings">The settings of the Module Bar</param>
        public ModuleBarControlViewModel(ModuleBarConfiguration settings)
        {
            try
            {
                // Created before any page fill, because InitModuleBarData and the size handler
                // clear and count it.
                VisibleModules = new ObservableCollection<NoahModule>();
                ModuleCount = MODULE_COUNT;
                // SizeChangedAction is null before this, so this just makes OnSizeChangedAction
                // the handler the view invokes.
                SizeChangedAction += OnSizeChangedAction;
                // Makes the first size change compute the page size from the real panel width.
                _isSuppressed = true;
                _settings = settings;
            }
            catch (Exception ex)
            {
                // Construction failures are logged and swallowed, leaving a partly set up
                // instance.
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.ctr() ", ex);
            }
        }

        /// <summary>
        /// Initializes the ModuleBar's data source
        /// </summary>
        private void Init()
        {
            // Reads _businessApi, so Init(BusinessAPI) must have set it; the config window, module
            // add/remove/update events and the language change all rebuild through here.
            Modules modules = _businessApi.Modules;
            // Rebuilds start again at the first page.
            _nextIndex = 0;
            List<Module> sortedModules;

            // Only modules whose Show flag is set reach the bar.
            List<Module> allModules = (from fm in modules where fm.Show select fm).ToList();
            bool isUserDefined = _settings.IsUserDefined();

            if (isUserDefined)
            {
                // if is user defined then keep the naoh collection as-it-is;
                // user will change the position in ModuleConfigWindow;
                sortedModules = allModules;
            }
            else
            {
                // if is not user configured then sort the modules by RegistrationDate;
                sortedModules = (from m in allModules orderby m.RegistrationDate select m).ToList(); ;
            }

            // Builds new NoahModule wrappers, so every module's active flag is false after a
            // rebuild.
            InitNoahModulesCollection(sortedModules, isUserDefined); 

            // InitModuleBarControls reads VisibleModules and _previousIndex, which
            // InitModuleBarData sets, so the two run in this order.
            InitModuleBarData();

            // init the module bar (buttons etc.)
            InitModuleBarControls();
        }

        /// <summary>
        /// Occurs when the context menu entry to configure the module order is clicked
        /// </summary>
        /// <param name="obj"></param>
        private void OnContextMenuConfigModuleBarCommand(object obj)
        {
            try
            {
                ModuleBarConfigWindow window = new ModuleBarConfigWindow();
                // The config view model is given the current NoahModules list and the shared
                // settings object, and its update event rebuilds this bar through Init.
                ModuleBarConfigControlViewModel viewModel = new ModuleBarConfigControlViewModel(NoahModules, _settings);
                viewModel.MuduleBarUpdated += Init;
                window.DataContext = viewModel;
                // Blocks until the dialog closes; any rebuild raised from the dialog runs before
                // this returns.
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                log.Error("BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnMenuConfigModuleBarCommand() " + ex);
                // Logged and rethrown to the command's caller.
                throw;
            }
        }

        /// <summary>
        /// Occurs when the Size of the ModuleBar is Changed
        /// </summary>
        /// <param name="obj"></param>
        private void OnSizeChangedAction(object obj)
        {
            try
            {
                // The sender must be a WrapPanel; any other object throws InvalidCastException,
                // which the catch below logs.
                WrapPanel sender = (WrapPanel)obj;
                double width = sender.ActualWidth;

                if (_isSuppressed)
                {
                    // The cast applies to width before dividing, so this is integer division:
                    // 600.7 wide gives 600 / 119 = 5 buttons, which InitModuleBarData then caps at
                    // the module count.
                    _count = (int)width / BUTTON_SIZE;
                    _nextIndex = 0;
                    InitModuleBarData();
                    InitModuleBarControls();
                    _isSuppressed = false;
                    return;
                }

                int visibleCount = VisibleModules.Count;
                int noahModuleCount = NoahModules.Count;
                // Free width beside the current page: 5 buttons in a 720-wide panel leave 720 -
                // 595 = 125.
                double v = visibleCount * BUTTON_SIZE;
                double margin = width - v;
                // With 125 free the page grows; at width 590 the margin is -5, which neither grows
                // nor reaches -9, so nothing changes; at 580 it is -15 and the page shrinks.
                bool isGreatThen119 = margin >= BUTTON_SIZE;
                bool isLessNine = margin <= SCALING_DIFF;

                if (isGreatThen119 && visibleCount < noahModuleCount)
                {                 
                    // Grows by one button, rebuilds from the first page and re-measures by
                    // recursion until less than one button of space is left or every module is
                    // shown.
                    ModuleCount++;
                    _nextIndex = 0;
                    InitModuleBarData();
                    InitModuleBarControls();
                    OnSizeChangedAction(obj);
                }
                if (margin < 0)
                {
                    if (isLessNine)
                    {
                        // Shrinks by one button per call with no recursion, so a large narrowing
                        // takes several size events to settle.
                        ModuleCount--;
                        _nextIndex = 0;
                        InitModuleBarData();
                        InitModuleBarControls();
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel::OnSizeChangedAction() ", ex);
            }
        }

        /// <summary>
        /// Occurs when the 'OnPreviousButtonCommand' in the Module Bar is clicked
        /// </summary>
        /// <param name="obj">The parameter of the ICommand interface function</param>
        /// <param name="e"></param>
        public void OnPreviousButtonCommand(object obj, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Active modules on the outgoing page, used below to flag the Next button as
                // Opened if one of them scrolls out of view.
                List<NoahModule> oldActiveModules = (from m in VisibleModules where m.IsActive select m).ToList();
                VisibleModules.Clear();

                // Shows the page starting at _previousIndex. With 12 modules and pages of 5, after
                // Next the view is 5..9 with _previousIndex 0; this shows 0..4, the loop drives
                // _previousIndex to -5 and _nextIndex from 10 to 5.
                var range = NoahModules.GetRange(_previousIndex, ModuleCount);
                foreach (NoahModule item in range)
                {
                    _previousIndex--;
                    _nextIndex--;
                    VisibleModules.Add(item);
                }

                // Going below zero means the first page is showing, so Previous is turned off and
                // the index clamped.
                if (_previousIndex < 0)
                {
                    IsPreviousButtonEnabled = false;
                    IsPreviousActiveButtonEnabled = ButtonStateEnum.Disabled;
                    _previousIndex = 0;
                }

                // Keeps Next from restarting inside the first page.
                if (_nextIndex < ModuleCount)
                {
                    _nextIndex = ModuleCount;
                }

                // Going back always leaves a later page, so Next is enabled.
                IsNextButtonEnabled = true;
                IsNextActiveButtonEnabled = ButtonStateEnum.Enabled;

                foreach (NoahModule item in oldActiveModules)
                {
                    if (!VisibleModules.Contains(item))
                    {
                        IsNextActiveButtonEnabled = ButtonStateEnum.Opened;
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel::OnPreviousButtonCommand(obj,e) ", ex);
            }
        }

        /// <summary>
        /// Occurs when the 'OnPreviousButtonCommand' in the ModuleBar is clicked
        /// </summary>
        /// <param name="obj">The parameter of the ICommand interface function</param>
        public void OnPreviousButtonCommand(object obj)
        {
            try
            {
                // Overload bound to the DelegateCommand; the routed-event arguments are not needed
                // and passed as null.
                OnPreviousButtonCommand(obj, null);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel::OnPreviousButtonCommand(obj) ", ex);
            }
        }

        /// <summary>
        /// Occurs when the 'OnNextButtonCommand' in the ModuleBar is clicked
        /// </summary>
        /// <param name="obj">The parameter of the ICommand interface function</param>
        /// <param name="e"></param>
        public void OnNextButtonCommand(object obj, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<NoahModule> oldActiveModules = (from m in VisibleModules where m.IsActive select m).ToList();
                VisibleModules.Clear();

                // Last page: the remaining modules fit in one page, so the page is shifted left to
                // end exactly at the last module and stays full.
                if (NoahModules.Count - _nextIndex <= ModuleCount)
                {
                    _previousIndex = _nextIndex - ModuleCount;

                    // Example with 12 modules, page 5 and _nextIndex 10: rest = 5 - 2 = 3, so the
                    // range starts at 7 and shows 7..11; _previousIndex becomes 5 and _nextIndex
                    // runs to 15.
                    int rest = ModuleCount - (NoahModules.Count - _nextIndex);
                    var range = NoahModules.GetRange(_nextIndex - rest, ModuleCount);

                    foreach (NoahModule noahModule in range)
                    {
                        _nextIndex++;
                        VisibleModules.Add(noahModule);
                    }

                    // Nothing follows the last page, so Next is turned off and Previous on.
                    IsNextButtonEnabled = false;
                    IsNextActiveButtonEnabled = ButtonStateEnum.Disabled;
                    IsPreviousButtonEnabled = true;
                    IsPreviousActiveButtonEnabled = ButtonStateEnum.Enabled;

                    // An active module that scrolled off to the left marks Previous as Opened.
                    foreach (NoahModule noahModule in oldActiveModules)
                    {
                        if (!VisibleModules.Contains(noahModule))
                        {
                            IsPreviousActiveButtonEnabled = ButtonStateEnum.Opened;
                        }
                    }
                    return;
                }

                // Middle page: _previousIndex is the start of the page being left, and the Next
                // state stays as it was.
                _previousIndex = _nextIndex - ModuleCount;
                foreach (NoahModule noahmodule in NoahModules.GetRange(_nextIndex, ModuleCount))
                {
                    _nextIndex++;
                    VisibleModules.Add(noahmodule);
                }

                IsPreviousButtonEnabled = true;
                IsPreviousActiveButtonEnabled = ButtonStateEnum.Enabled;
                return;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel::OnNextButtonCommand(obj,e) ", ex);
            }
        }

        /// <summary>
        /// Occurs when the 'OnNextButtonCommand' in the ModuleBar is clicked
        /// </summary>
        /// <param name="obj">The parameter of the ICommand interface function</param>
        private void OnNextButtonCommand(object obj)
        {
            try
            {
                OnNextButtonCommand(obj, null);
            }
            catch(Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel::OnNextButtonCommand(obj) ", ex);
            }
        }

        /// <summary>
        /// Determin if the Previous Page Command can be executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanPreviousPageCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the bound property so routed commands follow the same state; Handled stops
            // further routing of the query.
            e.CanExecute = IsPreviousButtonEnabled;
            e.Handled = true;
        }

        /// <summary>
        /// Determin if the Next Page Command can be executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CanNextPageCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as for Previous, applied to Next.
            e.CanExecute = IsNextButtonEnabled;
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when the NoahModule was clicked
        /// </summary>
        /// <param name="sender"></param>
        public void OnModuleBarButtonClick(object sender)
        {
            // The module name is resolved here only when debug logging is on.
            if (log.IsDebugEnabled)
            {
              NoahModule noahModule = sender as NoahModule;

              if (noahModule != null)
              {
                  log.DebugFormat("Module Bar Button for module {0} clicked ", noahModule.Module.Name);
              }
              else
              {
                 log.DebugFormat("Module Bar Button for module 'Null' clicked ");
              }
            }



            // Each click starts its own thread. The first creates the shared event and waits; a
            // click arriving meanwhile only signals it and exits, which restarts the wait. The
            // module is launched once an entire double-click interval passes with no new click,
            // and it is the first click's sender that is launched.
            Thread th = new Thread(new ThreadStart(() =>
            {
                // The lock makes sure just one thread owns the pending event at a time.
                lock (_resetEventLock)
                {
                    if (_resetEvent == null)
                    {
                        _resetEvent = new AutoResetEvent(false);
                    }
                    else
                    {
                        _resetEvent.Set();
                        return;
                    }
                }

                do
                {
                    // WaitOne returns true when signalled and false on timeout; with a 500 ms
                    // interval and clicks at 0 and 300 ms, the launch comes at about 800 ms.
                    _isSignelled = _resetEvent.WaitOne(System.Windows.Forms.SystemInformation.DoubleClickTime);
                } while (_isSignelled);

                lock (_resetEventLock)
                {
                    // Cleared under the same lock so the next click opens a new debounce window.
                    _resetEvent = null;
                }

                // Launching and any message box run on the UI dispatcher.
                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    NoahModule noahModule = sender as NoahModule;

                    if (noahModule != null)
                    {
                        Module module = noahModule.Module;
                        try
                        {
                            // Both launch arguments are passed as null.
                            module.LaunchWithAction(null, null);
                        }
                        catch (Noah_E_Module_Already_LaunchedException)
                        {
                            int resCode;
                            string errorKey, errorMessage;

                            // Message text and caption come from embedded resources in the API's
                            // current language.
                            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_Already_LaunchedException", out resCode, out errorKey, out errorMessage, _businessApi.LanguageID);
                            CustomMessageBox.Show(errorMessage, errorKey, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        catch (Noah_E_Module_OfSameType_Already_LaunchedException)
                        {
                            int resCode;
                            string errorKey, errorMessage;

                            DefaultConfigurationData.GetEmbeddedError("Noah_E_Module_OfSameType_Already_LaunchedException", out resCode, out errorKey, out errorMessage, _businessApi.LanguageID);
                            CustomMessageBox.Show(errorMessage, errorKey, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        catch (Exception ex)
                        {
                            // Any other launch failure shows the raw exception message.
                            CustomMessageBox.Show(ex.Message);
                        }
                    }
                }, DispatcherPriority.Normal);
            }));

            th.Start();
        }

        /// <summary>
        /// Initialize the Noah modules collection
        /// </summary>
        private void InitNoahModulesCollection(List<Module> sortedModules, bool isUserDefined)
        {
            // Refilled in the order given, which is API order or registration-date order.
            _modules.Clear();

            foreach (Module module in sortedModules)
            {
                _modules.Add(module);
            }

            NoahModules.Clear();
            // NoahModules is emptied first, so the parameterless overload adds fresh wrappers
            // without duplicates.
            InitNoahModulesCollection();

            // Each shown module gets a settings entry if none exists; with no stored entries at
            // all, every module is added with the default position.
            IEnumerable<XElement> settingsElements = _settings.GetSortedModules();
            foreach (NoahModule mod in NoahModules)
            {
                if (settingsElements != null)
                {
                    // Matches by comparing the ID attribute's text with the module ID as a string;
                    // each stored element must carry an ID attribute.
                    int count = (from m in settingsElements where m.Attribute("ID").Value == mod.Module.ModuleID.ToString() select m).ToList().Count;
                    if (count == 0)
                    {
                        _settings.AddModule(mod.Module.ModuleID, DEFAULT_POSITION, mod.Module.Name);
                    }
                }
                else
                {
                    _settings.AddModule(mod.Module.ModuleID, DEFAULT_POSITION, mod.Module.Name);
                }
            }

            // Read again so entries added just above also hand their positions to the wrappers.
            settingsElements = _settings.GetSortedModules();
            foreach (XElement element in settingsElements)
            {
                // ID and Position must be integer text; a parse failure propagates out of Init.
                int mID = int.Parse(element.Attribute("ID").Value);
                int position = int.Parse(element.Attribute("Position").Value);
                // Stored entries for modules not in the list, such as hidden ones, are skipped.
                NoahModule m = NoahModules.Find(o => o.Module.ModuleID == mID);
                if (m != null)
                {
                    m.Position = position;
                }
            }

            // Only a user-defined layout is reordered by stored position; otherwise the
            // registration-date order stays.
            if (isUserDefined)
            {
                // if is user defined then sort the modules by position
                List<NoahModule> l = NoahModules.OrderBy(el => el.Position).Select(m => m).ToList();
                // OrderBy is stable, so modules sharing DEFAULT_POSITION keep API order; a new
                // list is assigned, so anyone holding the old reference keeps the old order.
                NoahModules = l;
            }
        }


        /// <summary>
        /// Initialize the Noah modules collection
        /// </summary>
        private void InitNoahModulesCollection()
        {
            foreach (Module module in _modules)
            {
                // Every wrapper starts inactive and carries this instance's config command and
                // click handler, so each button routes back here.
                NoahModule m = new NoahModule
                {
                    Module = module,
                    IsActive = false,
                    IsDisplayable = true,
                    MenuConfigModuleBarCommand = new DelegateCommand<object>(OnContextMenuConfigModuleBarCommand),
                    ModuleBarButtonClickAction = OnModuleBarButtonClick
                };

                NoahModules.Add(m);
            }
        }

        /// <summary>
        /// Configure the Module Bar content
        /// </summary>
        private void InitModuleBarData()
        {
            try
            {
                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    VisibleModules.Clear();
                    // Applies a pending size: _count 9 with 6 modules shows all 6; _count 4 sets a
                    // page of 4; _count 0 leaves ModuleCount alone. The old value goes to
                    // _oldCount either way.
                    if (_count >= NoahModules.Count)
                    {
                        _oldCount = ModuleCount;
                        ModuleCount = NoahModules.Count;
                    }
                    else if (_count != 0)
                    {
                        _oldCount = ModuleCount;
                        ModuleCount = _count;
                    }
                    _count = 0;

                    int range = ModuleCount;
                    // Caps the slice when there are fewer modules than the page size.
                    if (NoahModules.Count <= ModuleCount)
                    {
                        range = NoahModules.Count;
                    }

                    // GetRange needs _nextIndex + range within the list; callers reset _nextIndex
                    // to 0 first.
                    var find = NoahModules.GetRange(_nextIndex, range);
                    // With _nextIndex at 0 this sets _previousIndex to 0, which
                    // InitModuleBarControls reads as the first page.
                    _previousIndex = _nextIndex;
                    foreach (NoahModule item in find)
                    {
                        _nextIndex++;
                        VisibleModules.Add(item);
                    }
                }, DispatcherPriority.Normal);

            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.InitModuleBarData() ", ex);
            }
        }

        /// <summary>
        /// Configure the style of the ModuleBar buttons
        /// </summary>
        private void InitModuleBarControls()
        {
            // Next is offered only when some modules do not fit on the first page.
            IsNextButtonEnabled = NoahModules.Count > ModuleCount;
            IsNextActiveButtonEnabled = (NoahModules.Count > ModuleCount) ? ButtonStateEnum.Enabled : ButtonStateEnum.Disabled;
            // Previous is turned off when everything fits or the page is the first; nothing here
            // turns it on.
            if (NoahModules.Count == VisibleModules.Count || _previousIndex <= 0)
            {
                IsPreviousButtonEnabled = false;
                IsPreviousActiveButtonEnabled = ButtonStateEnum.Disabled;
            }

            // Actives are visited in list order, so the highest-indexed one decides: with page 5
            // and actives at 2 and 9 the result is Opened. An active module overwrites the value
            // set above, giving Enabled when all actives fit on the first page.
            var actives = (from m in NoahModules where m.IsActive select m).ToList();
            foreach (var noahModule in actives)
            {
                int indexOf = NoahModules.IndexOf(noahModule);
                IsNextActiveButtonEnabled = (indexOf >= ModuleCount) ? ButtonStateEnum.Opened : ButtonStateEnum.Enabled;
            }
        }

        public void Init(BusinessAPI businessServer, bool canSetUserCnfOptions)
            {
                // The flag is not used; this forwards to the one-argument Init.
                Init(businessServer);   
            }

        /// <summary>
        /// Configure the Module Bar
        /// <param name="businessServer"></param>
        /// </summary>
        public void Init(BusinessAPI businessServer)
        {
            try
            {
                _businessApi = businessServer;

                // Removing before adding keeps repeated Init calls from attaching the handler
                // twice.
                _businessApi.BusinessAPIEvent -= OnNoahBusinessAPIEvent;
                _businessApi.BusinessAPIEvent += OnNoahBusinessAPIEvent;
                BusinessAPI = businessServer;

                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    // Localized text for the configure-order menu entry; a new value makes the
                    // context menu reload.
                    DummyReload = DefaultConfigurationData.GetEmbeddedResourceByName("mnuConfigureModuleOrder", BusinessAPI.LanguageID);
                }, DispatcherPriority.Normal);

                // Full rebuild of modules, page and button states.
                this.Init();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.Init(BusinessAPI businessServer) ", ex);
                // Logged and rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Configure the Modulebar with a <see cref="WindowState">WindowsState</see>
        /// </summary>
        /// <param name="windowState">Initializes the Modulebar with this WindowsState</param>
        public void Init(WindowState windowState)
        {
            try
            {
                switch (windowState)
                {
                    case WindowState.Normal:
                        // Restores the page size used before the window changed; it takes effect
                        // at the next InitModuleBarData.
                        _count = _oldCount;
                        break;

                    case WindowState.Minimized:
                        break;

                    case WindowState.Maximized:
                        // The next size change recomputes the page size from the full new width.
                        _isSuppressed = true;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.Init(WindowState windowState) ", ex);
                throw;
            }

        }

        /// <summary>
        /// Occurs when a BusinessApiEvent was invoked
        /// </summary>
        /// <param name="arg">Parameter of the BusinessAPIEvent</param>
        public void OnNoahBusinessAPIEvent(IBusinessAPIEventArg arg)
        {
            // Event types not listed here are ignored.
            switch (arg.EventType)
            {
                case BusinessAPI.NOAHEventType.LANGUAGE_CHANGED:
                    OnLanguageChanged();
                    break;

                case BusinessAPI.NOAHEventType.MODULE_DISCONNECTED:
                    OnModuleDisconnected(arg);
                    break;

                case BusinessAPI.NOAHEventType.MODULE_ADDED:
                    OnModuleAdded(arg);
                    break;

                case BusinessAPI.NOAHEventType.MODULE_CONNECTED:
                    OnModuleConnected(arg);
                    break;

                case BusinessAPI.NOAHEventType.MODULE_REMOVED:
                    OnModuleRemoved(arg);
                    break;

                case BusinessAPI.NOAHEventType.MODULE_UPDATED:
                    OnModuleUpdated(arg);
                    break;
            }
        }

        /// <summary>
        /// Occurs when the OnModuleDisconnected BusinessAPI event invokes
        /// </summary>
        /// <param name="args">Parameter of the BusinessAPI event</param>
        private void OnModuleDisconnected(IBusinessAPIEventArg args)
        {
            if (args == null)
                return;

            if (args.ModuleId <= 0)
                return;

            try
            {
                RunningModules runningModules = null;
                // Looks the module up by ID across every API module; if several match, the last
                // one is used.
                foreach (Module module in _businessApi.Modules)
                {
                    if (module.ModuleID == args.ModuleId)
                    {
                        runningModules = module.RunningModules;
                    }
                }

                // Only when no instance is left running does the button turn inactive and the
                // paging states get rechecked.
                if (runningModules != null && runningModules.Count == 0)
                {
                    WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                    {
                        SetModuleButtonStyle(args.ModuleId, false);
                        SetPagingButtonsStyle(args.ModuleId);
                    }, DispatcherPriority.Normal);  
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnModuleDisconnected() ", ex);
            }
        }

        /// <summary>
        /// Occurs when the OnModuleAdded BusinessAPI event invokes
        /// </summary>
        /// <param name="args">Parameter of the BusinessAPI event</param>
        private void OnModuleAdded(IBusinessAPIEventArg args)
        {
            try
            {
                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    // Runs on the dispatcher; ModuleAdded stores settings and rebuilds the bar.
                    ModuleAdded(args.ModuleId);
                }, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnModuleAdded() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Occurs when the OnModuleRemoved BusinessAPI event invokes
        /// </summary>
        /// <param name="args">Parameter of the BusinessAPI event</param>
        private void OnModuleRemoved(IBusinessAPIEventArg args)
        {
            try
            {
                if (args == null)
                    return;

                if (args.ModuleId <= 0)
                    return;

                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    // Removal updates settings and rebuilds the bar on the UI thread.
                    ModuleRemoved(args.ModuleId);
                }, DispatcherPriority.Normal);

            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnModuleRemoved() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Occurs when the OnModuleUpdated BusinessAPI event invokes
        /// </summary>
        /// <param name="args">Parameter of the BusinessAPI event</param>
        private void OnModuleUpdated(IBusinessAPIEventArg args)
        {
            try
            {
                if (args == null)
                    return;

                if (args.ModuleId <= 0)
                    return;

                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    // An update rebuilds the whole bar at DataBind priority.
                    Init();
                }, DispatcherPriority.DataBind);

            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnModuleUpdated() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Occurs when the OnModuleConnected BusinessAPI event invokes
        /// </summary>
        /// <param name="args">Parameter of the BusinessAPI event</param>
        private void OnModuleConnected(IBusinessAPIEventArg args)
        {
            if (args == null)
                return;

            if (args.ModuleId <= 0)
                return;

            try
            {
                RunningModules runningModules = null;
                foreach (Module module in _businessApi.Modules)
                {
                    if (module.ModuleID == args.ModuleId)
                    {
                        runningModules = module.RunningModules;
                    }
                }

                // A count of 1 means the first instance just connected; further instances do not
                // mark the button again.
                if (runningModules != null && runningModules.Count == 1)
                {
                    // Not wrapped here, because SetModuleButtonStyle does its own dispatching.
                    SetModuleButtonStyle(args.ModuleId, true);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnModuleConnected() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Occurs when the OnLanguageChanged BusinessAPI event invokes
        /// </summary>
        private void OnLanguageChanged()
        {
            try
            {
                int id = 0;
                // Language ID 0 is mapped to 1033 before the CultureInfo is built; an ID the
                // runtime does not know throws, and the catch logs it.
                if (_businessApi.LanguageID == 0)
                {
                    id = 1033;
                }
                else
                {
                    id = _businessApi.LanguageID;
                }

                CultureInfo ci = new CultureInfo(id);

                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    // Init re-reads the localized menu text before the localization culture is
                    // switched.
                    Init(_businessApi);
                    WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = ci;
                }, DispatcherPriority.DataBind);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.OnLanguageChanged() ", ex);
            }
        }

        /// <summary>
        /// Adds the Noah modules for the Modulebar
        /// </summary>
        /// <param name="moduleID">The module ID of the Noah module</param>
        private void ModuleAdded(int moduleID)
        {
            try
            {
                // The API's collection is only read here. Init rebuilds the bar from the API's
                // modules into its own collection.
                Modules modules = _businessApi.Modules;

                Module found = null;
                foreach (Module module in modules)
                {
                    if (module.ModuleID == moduleID)
                    {
                        found = module;
                    }
                }
                if (found != null)
                {
                    // The new module gets a settings entry at the default position before the
                    // rebuild reads positions.
                    _settings.AddModule(moduleID, DEFAULT_POSITION, found.Name); 

                    // Grows the page when the new total still fits the previous page size:
                    // _oldCount 8, ModuleCount 5 and 6 modules give a page of 6; this count
                    // includes modules that are not shown.
                    if (modules.Count <= _oldCount && modules.Count > ModuleCount)
                    {
                        ModuleCount = modules.Count;
                    }

                    // Rebuilds only when the ID is found in the API's modules.
                    Init();
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.ModuleAdded() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the Noah modules for the Modulebar
        /// </summary>
        /// <param name="moduleID">The module ID of the Noah module</param>
        private void ModuleRemoved(int moduleID)
        {
            try
            {
                // Settings entry removed first so the rebuild does not restore its position.
                _settings.RemoveModule(moduleID);
                Init();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.ModuleRemoved() ", ex);
                throw;
            }
        }

        /// <summary>
        /// Sets the Noah module style
        /// </summary>
        /// <param name="moduleID">The module ID of the Noah module</param>
        /// <param name="isActive">Sets a value indicates if as active</param>
        private void SetModuleButtonStyle(int moduleID, bool isActive)
        {
            try
            {
                NoahModule module = null;
                // The first wrapper with this ID is used; an unknown ID changes nothing.
                List<NoahModule> result = (from p in NoahModules where p.Module.ModuleID == moduleID select p).ToList();
                if (result.Count > 0)
                {
                    module = result[0];
                }

                WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                {
                    if (module != null)
                    {
                        // Flag set on the dispatcher so the bound button style updates on the UI
                        // thread.
                        module.IsActive = isActive;
                    }
                }, DispatcherPriority.Normal);             
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.SetModuleButtonStyle() ", ex);
            }
        }

        /// <summary>
        /// Sets the style of the Previous or the Next Page buttons
        /// </summary>
        /// <param name="moduleID">The module ID of the Noah module</param>
        private void SetPagingButtonsStyle(int moduleID)
        {
            try
            {
                // Modules not present in the bar are ignored.
                NoahModule found = NoahModules.Find(m => m.Module.ModuleID == moduleID);

                if (found == null)
                    return;

                // Index of the first visible module; an empty page throws here and the catch logs
                // it.
                int indexOf = NoahModules.IndexOf(VisibleModules[0]);

                // If the page does not start at 0, modules before it are checked; if the
                // disconnected module is among them and none of them is still active, Previous
                // goes back from Opened to Enabled.
                if (indexOf > 0)
                {
                    List<NoahModule> found2 = NoahModules.GetRange(0, indexOf);
                    if (found2.Contains(found))
                    {
                        WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                        {
                            NoahModule item = found2.Find(m => m.IsActive);

                            if (item == null)
                            {
                                IsPreviousActiveButtonEnabled = ButtonStateEnum.Enabled;
                            }
                        }, DispatcherPriority.Normal);
                    }
                }
                else
                {
                    // On the first page the range runs from the last visible module to the end: 12
                    // modules with 0..4 shown gives indexOf 4, counter 8, range 4..11.
                    indexOf = NoahModules.IndexOf(VisibleModules.Last());
                    int counter = NoahModules.Count - indexOf;

                    List<NoahModule> found2 = NoahModules.GetRange(indexOf, counter);
                    if (found2.Contains(found))
                    {
                        WPFControlThreadingExtensions.InvokeIfRequired(_dispatcher, () =>
                        {
                            NoahModule item = found2.Find(m => m.IsActive);

                            // With no active module left in that range, Next goes back to Enabled.
                            if (item == null)
                            {
                                IsNextActiveButtonEnabled = ButtonStateEnum.Enabled;
                            } 
                        }, DispatcherPriority.Normal);
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0}{1}", "BusinessSystemControlsLibrary.ViewModel.ModuleBarControlViewModel.SetPagingButtonsStyle() ", ex);
            }
        }
    }
}
