namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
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
        /// The text of the resource id in this assembly's texts; the id itself where there is none.
        /// </summary>
        public string GetText(string ResID)
        {
            return PrintConfiguration.GetString(ResID);
        }

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        public PrintConfig Config
        {
            get { return (PrintConfig)this.GetValue(ConfigProperty); }
            set { this.SetValue(ConfigProperty, value); }
        }

        /// <summary>
        /// Gets or sets the language id.
        /// </summary>
        public int LanguageID
        {
            get { return (int)this.GetValue(LanguageIDProperty); }
            set { this.SetValue(LanguageIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return (ICommand)this.GetValue(CloseCommandProperty); }
            set { this.SetValue(CloseCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the region id.
        /// </summary>
        public int RegionID
        {
            get { return (int)this.GetValue(RegionIDProperty); }
            set { this.SetValue(RegionIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the manufacturer data access.
        /// </summary>
        public IManufacturerDataAccess ManufacturerDataAccess
        {
            get { return (IManufacturerDataAccess)this.GetValue(ManufacturerDataAccessProperty); }
            set { this.SetValue(ManufacturerDataAccessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the component name.
        /// </summary>
        public ComponentName ComponentName
        {
            get { return (ComponentName)this.GetValue(ComponentNameProperty); }
            set { this.SetValue(ComponentNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the msg box caption.
        /// </summary>
        public string MsgBoxCaption
        {
            get { return (string)this.GetValue(MsgBoxCaptionProperty); }
            set { this.SetValue(MsgBoxCaptionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the save as default visibility.
        /// </summary>
        public Visibility SaveAsDefaultVisibility
        {
            get { return (Visibility)this.GetValue(SaveAsDefaultVisibilityProperty); }
            set { this.SetValue(SaveAsDefaultVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the select page setup visibility.
        /// </summary>
        public Visibility SelectPageSetupVisibility
        {
            get { return (Visibility)this.GetValue(SelectPageSetupVisibilityProperty); }
            set { this.SetValue(SelectPageSetupVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the patient data visibility.
        /// </summary>
        public Visibility PatientDataVisibility
        {
            get { return (Visibility)this.GetValue(PatientDataVisibilityProperty); }
            set { this.SetValue(PatientDataVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the save callback.
        /// </summary>
        public Action SaveCallback
        {
            get { return (Action)this.GetValue(SaveCallbackProperty); }
            set { this.SetValue(SaveCallbackProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is dirty.
        /// </summary>
        public bool IsDirty
        {
            get { return (bool)this.GetValue(IsDirtyProperty); }
            set { this.SetValue(IsDirtyProperty, value); }
        }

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
            if (this.CloseCommand != null && this.CloseCommand.CanExecute(null))
            {
                this.CloseCommand.Execute(null);
            }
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
            if (this.ManufacturerDataAccess == null)
            {
                return;
            }

            this.Username.Content = this.ManufacturerDataAccess.GetCurrentUserInitials();
            this.dateOfReport.Content = DateTime.Today.ToShortDateString();
            if (this.Config == null)
            {
                this.LoadConfig(false, false);
            }
        }

        /// <summary>
        /// Loads the stored configuration, or the default one, and follows its changes.
        /// </summary>
        private void LoadConfig(bool loadDefaultCnf, bool forceLoadXMLDefault)
        {
            try
            {
                if (this.Config != null)
                {
                    this.Config.PropertyChanged -= this.ConfigOnPropertyChanged;
                }

                this.Config = new PrintConfig(this.ManufacturerDataAccess, this.LanguageID, this.RegionID, this.ComponentName, loadDefaultCnf, forceLoadXMLDefault, true);
                this.Config.PropertyChanged += this.ConfigOnPropertyChanged;
            }
            catch (Exception ex)
            {
                this.OnErrorHandler(new ErrorEventArgs(ex));
            }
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
            this.IsDirty = this.Config.IsDirty;
            this.OnPropertyChanged(propertyChangedEventArgs.PropertyName);
        }

        /// <summary>
        /// The picture file the user picks, null when the dialog is cancelled.
        /// </summary>
        private BitmapImage PickImage()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff" };
            return dialog.ShowDialog(Window.GetWindow(this)) == true ? ManufacturerData.ImageFromBuffer(File.ReadAllBytes(dialog.FileName)) : null;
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
            BitmapImage image = this.Config == null ? null : this.PickImage();
            if (image != null)
            {
                this.Config.UserLogo = image;
            }
        }

        /// <summary>
        /// Takes the image as a BitmapImage, so a caller has to decode the picked file into a
        /// BitmapImage before handing it over.
        /// </summary>
        private void SaveUserSignature(BitmapImage image)
        {
            try
            {
                new UserSignature(this.ManufacturerDataAccess).PutData(image);
                this.Config.Signature = image;
            }
            catch (Exception ex)
            {
                this.OnErrorHandler(new ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// The open signature dialog.
        /// </summary>
        private void OpenSignatureDialog()
        {
            BitmapImage image = this.Config == null ? null : this.PickImage();
            if (image != null)
            {
                this.SaveUserSignature(image);
            }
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
            this.MySave();
        }

        /// <summary>
        /// The my save.
        /// </summary>
        private void MySave()
        {
            if (this.Config == null)
            {
                return;
            }

            try
            {
                this.Config.PutCnf(false);
                if (this.cbSaveAsDefault.IsChecked == true)
                {
                    this.Config.PutCnf(true);
                }

                this.Config.IsDirty = false;
                this.SaveCallback?.Invoke();
            }
            catch (Exception ex)
            {
                this.OnErrorHandler(new ErrorEventArgs(ex));
            }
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
            this.Save();
            this.CloseControl();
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
            // With "save as default" ticked the built-in default replaces the company default,
            // else the company default replaces the user's configuration.
            if (this.ManufacturerDataAccess == null)
            {
                return;
            }

            this.LoadConfig(true, this.cbSaveAsDefault.IsChecked == true);
            if (this.Config != null)
            {
                this.Config.ResetButtonPressed = true;
                this.Config.IsDirty = true;
            }
        }

        /// <summary>
        /// The on error handler.
        /// </summary>
        /// <param name="eventargs">
        /// The eventargs.
        /// </param>
        private void OnErrorHandler(EventArgs eventargs)
        {
            this.Error?.Invoke(this, eventargs, this.LanguageID);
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
            // Typing makes the control dirty before the binding writes the text on leaving.
            if (((UIElement)sender).IsKeyboardFocused)
            {
                this.IsDirty = true;
            }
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
            return this.GetText(resourceId);
        }

        /// <summary>
        /// The confirm remove image.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool ConfirmRemoveImage()
        {
            return CustomMessageBox.ShowDialog(Window.GetWindow(this), this.GetInternalString("ConfirmRemoveImage"), this.MsgBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question, this.LanguageID) == MessageBoxResult.Yes;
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
            if (this.Config == null || !this.ConfirmRemoveImage())
            {
                return;
            }

            try
            {
                new UserSignature(this.ManufacturerDataAccess).DeleteData();
                this.Config.Signature = null;
            }
            catch (Exception ex)
            {
                this.OnErrorHandler(new ErrorEventArgs(ex));
            }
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
            this.OpenSignatureDialog();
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
            if (this.Config != null && this.ConfirmRemoveImage())
            {
                this.Config.UserLogo = null;
            }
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
            this.OpenHeaderImageDialog();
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
            get
            {
                return this._selectedPageSetup;
            }

            set
            {
                this._selectedPageSetup = value;
                this.OnPropertyChanged("SelectedPageSetup");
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
