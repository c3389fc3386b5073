namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using Privevex.Noah.ExternalComponents;

    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for PrintConfigureControl.xaml
    /// </summary>
    public partial class PrintConfigureControl : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Raised for errors the control reports to its host; with no subscriber the invocation
        /// list is null, so any raise has to check for null first.
        /// </summary>
        public event ControlsErrorEventHandler Error;

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the identifier unchanged, so any caller that shows the result will display the
        /// raw resource id rather than localized text.
        /// </summary>
        public string GetText(string ResID)
        {
            return ResID;
        }

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        public PrintConfig Config { get; set; }

        /// <summary>
        /// Gets or sets the language id.
        /// </summary>
        public int LanguageID { get; set; }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the region id.
        /// </summary>
        public int RegionID { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer data access.
        /// </summary>
        public IManufacturerDataAccess ManufacturerDataAccess { get; set; }

        /// <summary>
        /// Gets or sets the component name.
        /// </summary>
        public ComponentName ComponentName { get; set; }

        /// <summary>
        /// Gets or sets the msg box caption.
        /// </summary>
        public string MsgBoxCaption { get; set; }

        /// <summary>
        /// Gets or sets the save as default visibility.
        /// </summary>
        public Visibility SaveAsDefaultVisibility { get; set; }

        /// <summary>
        /// Gets or sets the select page setup visibility.
        /// </summary>
        public Visibility SelectPageSetupVisibility { get; set; }

        /// <summary>
        /// Gets or sets the patient data visibility.
        /// </summary>
        public Visibility PatientDataVisibility { get; set; }

        /// <summary>
        /// Gets or sets the save callback.
        /// </summary>
        public Action SaveCallback { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is dirty.
        /// </summary>
        public bool IsDirty { get; set; }

        #endregion

        #region Constants and Fields

        /// <summary>
        /// The config property.
        /// </summary>
        public static readonly DependencyProperty ConfigProperty = DependencyProperty.Register(
            "Config", 
            typeof(PrintConfig), 
            typeof(PrintConfigureControl));

        /// <summary>
        /// The language id property.
        /// </summary>
        public static readonly DependencyProperty LanguageIDProperty = DependencyProperty.Register(
            "LanguageID", 
            typeof(int), 
            typeof(PrintConfigureControl), 
            new PropertyMetadata(0));

        /// <summary>
        /// The close command property.
        /// </summary>
        public static readonly DependencyProperty CloseCommandProperty =
            DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(PrintConfigureControl));

        /// <summary>
        /// The region id property.
        /// </summary>
        public static readonly DependencyProperty RegionIDProperty = DependencyProperty.Register(
            "RegionID", 
            typeof(int), 
            typeof(PrintConfigureControl), 
            new PropertyMetadata(0));

        /// <summary>
        /// The manufacturer data access property.
        /// </summary>
        public static readonly DependencyProperty ManufacturerDataAccessProperty =
            DependencyProperty.Register(
                "ManufacturerDataAccess", typeof(IManufacturerDataAccess), typeof(PrintConfigureControl));

        /// <summary>
        /// The component name property.
        /// </summary>
        public static readonly DependencyProperty ComponentNameProperty = DependencyProperty.Register(
            "ComponentName", 
            typeof(ComponentName), 
            typeof(PrintConfigureControl));

        /// <summary>
        /// The msg box caption property.
        /// </summary>
        public static readonly DependencyProperty MsgBoxCaptionProperty = DependencyProperty.Register(
            "MsgBoxCaption", 
            typeof(string), 
            typeof(PrintConfigureControl));

        /// <summary>
        /// The save as default visibility property.
        /// </summary>
        public static readonly DependencyProperty SaveAsDefaultVisibilityProperty =
            DependencyProperty.Register(
                "SaveAsDefaultVisibility", typeof(Visibility), typeof(PrintConfigureControl));

        /// <summary>
        /// The select page setup visibility property.
        /// </summary>
        public static readonly DependencyProperty SelectPageSetupVisibilityProperty =
            DependencyProperty.Register(
                "SelectPageSetupVisibility", typeof(Visibility), typeof(PrintConfigureControl));

        /// <summary>
        /// The patient data visibility property.
        /// </summary>
        public static readonly DependencyProperty PatientDataVisibilityProperty =
            DependencyProperty.Register(
                "PatientDataVisibility", typeof(Visibility), typeof(PrintConfigureControl));

        /// <summary>
        /// The save callback property.
        /// </summary>
        public static readonly DependencyProperty SaveCallbackProperty = DependencyProperty.Register(
            "SaveCallback", 
            typeof(Action), 
            typeof(PrintConfigureControl),
            new PropertyMetadata(null));

        /// <summary>
        /// The is dirty property.
        /// </summary>
        public static readonly DependencyProperty IsDirtyProperty = DependencyProperty.Register(
            "IsDirty", 
            typeof(bool), 
            typeof(PrintConfigureControl), 
            new PropertyMetadata(false));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The static constructor.
        /// </summary>
        static PrintConfigureControl()
        {
        }

        #endregion

        /// <summary>
        /// The close control.
        /// </summary>
        public void CloseControl()
        {
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintConfigureControl"/> class.
        /// </summary>
        public PrintConfigureControl()
        {
            // Must run before anything touches the named elements (headerLogo, the Lbl/Cmb pairs,
            // cbSaveAsDefault); the fields stay null until InitializeComponent has loaded the
            // XAML.
            this.InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The print configure control_ loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PrintConfigureControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The config on property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="propertyChangedEventArgs">
        /// The property changed event args.
        /// </param>
        private void ConfigOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
        }

        /// <summary>
        /// The picture click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PictureClick(object sender, RoutedEventArgs e)
        {
            // Left click on the logo button opens the same dialog path as its context menu's
            // Change entry would; the Remove entry is reachable only through the context menu.
            this.OpenHeaderImageDialog();
        }

        /// <summary>
        /// The open header image dialog.
        /// </summary>
        private void OpenHeaderImageDialog()
        {
        }

        /// <summary>
        /// Takes the image as a BitmapImage, so a caller has to decode the picked file into a
        /// BitmapImage before handing it over.
        /// </summary>
        private void SaveUserSignature(BitmapImage image)
        {
        }

        /// <summary>
        /// The open signature dialog.
        /// </summary>
        private void OpenSignatureDialog()
        {
        }

        /// <summary>
        /// The signature_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Signature_Click(object sender, RoutedEventArgs e)
        {
            // Left click on the signature button opens the signature dialog directly; the Change
            // and Remove entries are reachable only through the context menu.
            this.OpenSignatureDialog();
        }

        /// <summary>
        /// The save.
        /// </summary>
        public void Save()
        {
        }

        /// <summary>
        /// The my save.
        /// </summary>
        private void MySave()
        {
        }

        /// <summary>
        /// The on o k.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnOK(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The on reset to default.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnResetToDefault(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The on error handler.
        /// </summary>
        /// <param name="eventargs">
        /// The eventargs.
        /// </param>
        private void OnErrorHandler(EventArgs eventargs)
        {
        }

        /// <summary>
        /// The label text changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void LabelTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// The control loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The on lost focus.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get internal string.
        /// </summary>
        /// <param name="resourceId">
        /// The resource id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetInternalString(string resourceId)
        {
            // Echoes the resource id back unchanged, the same as GetText; a null id comes back as
            // null.
            return resourceId;
        }

        /// <summary>
        /// The confirm remove image.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool ConfirmRemoveImage()
        {
            // Always answers yes, so any remove path that asks for confirmation goes ahead without
            // prompting the user.
            return true;
        }

        /// <summary>
        /// The remove signature click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void RemoveSignatureClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The change signature click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ChangeSignatureClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The remove header image click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void RemoveHeaderImageClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The change header image click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ChangeHeaderImageClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Never assigned in this class, so it stays null unless something else sets it; the page
        /// setup ComboBox binds its ItemsSource to the property that returns it.
        /// </summary>
        private List<string> _possiblePageSetups;
        /// <summary>
        /// Gets PossiblePageSetups.
        /// </summary>
        public List<string> PossiblePageSetups
        {
            // Hands out the backing list itself, not a copy. A null list leaves the page setup
            // ComboBox empty, and the list raises no change notification, so items added later do
            // not show in the ComboBox.
            get
            {
                return this._possiblePageSetups;
            }
        }

        /// <summary>
        /// Backs the page setup ComboBox's SelectedItem through a two-way binding; it starts as
        /// null, which means no selection.
        /// </summary>
        private string _selectedPageSetup;
        /// <summary>
        /// Gets or sets SelectedPageSetup.
        /// </summary>
        public string SelectedPageSetup
        {
            // Returns the backing field as is, which stays null here because the setter never
            // writes it.
            get
            {
                return this._selectedPageSetup;
            }

            // The setter stores nothing and raises no PropertyChanged, so a selection made in the
            // ComboBox is not kept: the getter keeps returning the old backing value.
            set
            {
            }
        }

        /// <summary>
        /// Gets FirstPageVisibility.
        /// </summary>
        public Visibility FirstPageVisibility
        {
            // Always Visible, whatever the config or page setup holds.
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets AdditionalPagesVisibility.
        /// </summary>
        public Visibility AdditionalPagesVisibility
        {
            // Always Visible as well, so nothing shown here hides the additional-pages section.
            get
            {
                return Visibility.Visible;
            }
        }

        #endregion
    }
}
