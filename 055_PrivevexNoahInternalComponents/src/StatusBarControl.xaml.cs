namespace Privevex.Noah.InternalComponents
{
    using Privevex.Noah.ExternalComponents;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaktionslogik für StatusBarControl.xaml
    /// </summary>
    public partial class StatusBarControl : UserControl
    {
        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des LanguageID von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty LanguageIDProperty =
            DependencyProperty.Register(
                "LanguageID", 
                typeof(int), 
                typeof(StatusBarControl),
                new PropertyMetadata(0));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des MixedViewCommand von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty MixedViewCommandProperty =
            DependencyProperty.Register(
                "MixedViewCommand",
                typeof(ICommand),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des DetailViewCommand von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty DetailViewCommandProperty =
            DependencyProperty.Register(
                "DetailViewCommand",
                typeof(ICommand),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des HelpCommand von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty HelpCommandProperty =
            DependencyProperty.Register(
                "HelpCommand",
                typeof(ICommand),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des HelpVisibility Visible von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty HelpVisibilityProperty =
            DependencyProperty.Register(
                "HelpVisibility",
                typeof(Visibility),
                typeof(StatusBarControl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des SettingsCommand von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty SettingsCommandProperty =
            DependencyProperty.Register(
                "SettingsCommand",
                typeof(ICommand),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des SettingsVisibility von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty SettingsVisibilityProperty =
            DependencyProperty.Register(
                "SettingsVisibility",
                typeof(Visibility),
                typeof(StatusBarControl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des AboutModuleCommand von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty AboutModuleCommandProperty =
            DependencyProperty.Register(
                "AboutModuleCommand",
                typeof(ICommand),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des AboutModuleVisibility Visible von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty AboutModuleVisibilityProperty =
            DependencyProperty.Register(
                "AboutModuleVisibility",
                typeof(Visibility),
                typeof(StatusBarControl),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Eigenschaft verwendet, um einen Wert zu bestimmen oder zum Einstellen, ob Kontrollkästchen aktiviert ist.
        /// </summary>
        public static readonly DependencyProperty IsCheckedMixedViewProperty =
            DependencyProperty.Register(
                "IsCheckedMixedView",
                typeof(bool),
                typeof(StatusBarControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Eigenschaft verwendet, um einen Wert zu bestimmen oder zum Einstellen, ob Kontrollkästchen aktiviert ist.
        /// </summary>
        public static readonly DependencyProperty IsCheckedDetailViewProperty =
            DependencyProperty.Register(
                "IsCheckedDetailView",
                typeof(bool),
                typeof(StatusBarControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Eigenschaft verwendet, um einen Wert zu bestimmen oder zum Einstellen, ob Kontrollkästchen aktiviert ist.
        /// </summary>
        public static readonly DependencyProperty IsCheckedSettingsButtonProperty =
            DependencyProperty.Register(
                "IsCheckedSettingsButton",
                typeof(bool),
                typeof(StatusBarControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Eigenschaft verwendet, um einen Wert zu bestimmen oder zum Einstellen, ob Kontrollkästchen aktiviert ist.
        /// </summary>
        public static readonly DependencyProperty IsCheckedAboutModuleButtonProperty =
            DependencyProperty.Register(
                "IsCheckedAboutModuleButton",
                typeof(bool),
                typeof(StatusBarControl),
                new PropertyMetadata(false));

        /// <summary>
        /// Eigenschaft wird verwendet, um den Zustand des ModuleName von Steuerelement festzulegen oder zu bestimmen.
        /// </summary>
        public static readonly DependencyProperty ModuleNameProperty =
            DependencyProperty.Register(
                "ModuleName",
                typeof(string),
                typeof(StatusBarControl),
                new PropertyMetadata(null));

        /// <summary>
        /// Backing delegate for the Error event; it stays null until a handler is added, so callers
        /// must test it before invoking.
        /// </summary>
        private ControlsErrorEventHandler errorHandler;

        /// <summary>
        ///  Ereignis tritt auf, wenn ein Fehler aufgetreten ist.
        /// </summary>
        public event ControlsErrorEventHandler Error
        {
            // Handlers are combined into the private delegate, so several subscribers are each
            // called once per raise, in the order they were added.
            add
            {
                this.errorHandler += value;
            }

            // Removing a handler that was never added leaves the delegate unchanged and throws no
            // exception.
            remove
            {
                this.errorHandler -= value;
            }
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="StatusBarControl"/> Klasse.
        /// </summary>
        public StatusBarControl()
        {
            // Builds the element tree from the XAML; the dependency properties keep their
            // registered defaults until a binding or setter changes them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Ruft die Sprach-ID des Steuerelements ab, oder legt diese fest.
        /// </summary>
        public int LanguageID
        {
            // LanguageID defaults to 0 from its metadata, and that value is passed unchanged with
            // every Error raise unless a binding sets it.
            get
            {
                return (int)this.GetValue(LanguageIDProperty);
            }

            set
            {
                this.SetValue(LanguageIDProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des MixedViewCommand von Steuerelement ab, oder legt diesen fest ab.
        /// </summary>
        public ICommand MixedViewCommand
        {
            // The command properties default to null, so a status bar whose commands are left
            // unbound has switches that run nothing.
            get
            {
                return (ICommand)this.GetValue(MixedViewCommandProperty);
            }

            set
            {
                this.SetValue(MixedViewCommandProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des DetailViewCommand von Steuerelement ab, oder legt diesen fest ab.
        /// </summary>
        public ICommand DetailViewCommand
        {
            get
            {
                return (ICommand)this.GetValue(DetailViewCommandProperty);
            }

            set
            {
                this.SetValue(DetailViewCommandProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des HelpCommand von Steuerelement ab, oder legt diesen fest ab.
        /// </summary>
        public ICommand HelpCommand
        {
            get
            {
                return (ICommand)this.GetValue(HelpCommandProperty);
            }

            set
            {
                this.SetValue(HelpCommandProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des HelpVisibility ab, oder legt diesen fest ab.
        /// </summary>
        public Visibility HelpVisibility
        {
            // HelpVisibility, SettingsVisibility and AboutModuleVisibility all default to Visible,
            // so a host hides a switch only by setting its property.
            get
            {
                return (Visibility)this.GetValue(HelpVisibilityProperty);
            }

            set
            {
                this.SetValue(HelpVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des SettingsCommand ab, oder legt diesen fest ab.
        /// </summary>
        public ICommand SettingsCommand
        {
            get
            {
                return (ICommand)this.GetValue(SettingsCommandProperty);
            }

            set
            {
                this.SetValue(SettingsCommandProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des SettingsVisibility ab, oder legt diesen fest ab.
        /// </summary>
        public Visibility SettingsVisibility
        {
            get
            {
                return (Visibility)this.GetValue(SettingsVisibilityProperty);
            }

            set
            {
                this.SetValue(SettingsVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des AboutModuleCommand ab, oder legt diesen fest ab.
        /// </summary>
        public ICommand AboutModuleCommand
        {
            get
            {
                return (ICommand)this.GetValue(AboutModuleCommandProperty);
            }

            set
            {
                this.SetValue(AboutModuleCommandProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des AboutModuleVisibility ab, oder legt diesen fest ab.
        /// </summary>
        public Visibility AboutModuleVisibility
        {
            get
            {
                return (Visibility)this.GetValue(AboutModuleVisibilityProperty);
            }

            set
            {
                this.SetValue(AboutModuleVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Wert ab, der angibt, ob Kontrollkästchen aktiviert ist, oder legt diese fest.
        /// </summary>
        public bool IsCheckedMixedView
        {
            // The IsChecked flags are independent dependency properties, and nothing in this class
            // keeps the mixed and detail view flags mutually exclusive.
            get
            {
                return (bool)this.GetValue(IsCheckedMixedViewProperty);
            }

            set
            {
                this.SetValue(IsCheckedMixedViewProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Wert ab, der angibt, ob Kontrollkästchen aktiviert ist, oder legt diese fest.
        /// </summary>
        public bool IsCheckedDetailView
        {
            get
            {
                return (bool)this.GetValue(IsCheckedDetailViewProperty);
            }

            set
            {
                this.SetValue(IsCheckedDetailViewProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Wert ab, der angibt, ob Kontrollkästchen aktiviert ist, oder legt diese fest.
        /// </summary>
        public bool IsCheckedSettingsButton
        {
            get
            {
                return (bool)this.GetValue(IsCheckedSettingsButtonProperty);
            }

            set
            {
                this.SetValue(IsCheckedSettingsButtonProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Wert ab, der angibt, ob Kontrollkästchen aktiviert ist, oder legt diese fest.
        /// </summary>
        public bool IsCheckedAboutModuleButton
        {
            get
            {
                return (bool)this.GetValue(IsCheckedAboutModuleButtonProperty);
            }

            set
            {
                this.SetValue(IsCheckedAboutModuleButtonProperty, value);
            }
        }

        /// <summary>
        /// Ruft den Zustand des ModuleName von Steuerelement ab, oder legt diesen fest ab.
        /// </summary>
        public string ModuleName
        {
            // ModuleName defaults to null, not to an empty string.
            get
            {
                return (string)this.GetValue(ModuleNameProperty);
            }

            set
            {
                this.SetValue(ModuleNameProperty, value);
            }
        }

        /// <summary>
        /// Raises Error with this control as sender and the current LanguageID, so handlers can
        /// report the error in the chosen language. The delegate is read twice, and the call is
        /// skipped when no handler is subscribed.
        /// </summary>
        public void OnErrorHandler(EventArgs eventargs)
        {
            if (this.errorHandler != null)
            {
                this.errorHandler(this, eventargs, this.LanguageID);
            }
        }
    }
}
