/*
 * Collects export options, including an optional password for the Noah export. The password box
 * shows a localized placeholder in gray italics. Focus clears the placeholder, and leaving the box
 * empty restores it. The OK button and the red or gray border follow the Noah radio, the password
 * checkbox and IsAlphanumeric. Whether the password checkbox is enabled comes from a
 * ProgressBarControlViewModel once the content has rendered.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Controls;
using PatientManagerControlsLibrary.ViewModel;

namespace PatientManagerControlsLibrary
{
	/// <summary>
	/// Interaction logic for ExportOptionsWindow.xaml
	/// </summary>
	public partial class ExportOptionsWindow : Window
	{
	    /// <summary>
	    /// The placeholder text doubles as a sentinel: the focus handler compares against it, and
	    /// IsAlphanumeric rejects it, so the placeholder can never pass as a password.
	    /// </summary>
	    private readonly string EnterPasswordLocalizedString;
		#region Constructors

		public ExportOptionsWindow()
		{
			InitializeComponent();
            this.EnterPasswordLocalizedString = DefaultConfigurationData.GetResourceByName("PatientDataRes:tbEnterPassword2");
		    this.passwordTextBox.FontStyle = FontStyles.Italic;
		    this.passwordTextBox.Text = EnterPasswordLocalizedString;
            this.passwordTextBox.Foreground = Brushes.Gray;
		    this.borderPasswordTextbox.BorderBrush = Brushes.Gray;
            // The DataContext is read only after rendering, because it may not be assigned yet
            // while the constructor runs.
            ContentRendered += (sender, args) => { InitCheckBox(); };
		}

	    private void InitCheckBox()
	    {
	        var vm = DataContext as ProgressBarControlViewModel;
	        if (vm != null)
	        {
	            // Enabled only when encryption is allowed and a password is not already mandatory;
	            // for example, Allowed=true with Require=true leaves the box disabled.
	            passwordCheckBox.IsEnabled = vm.EncryptWithPasswordAllowed && !vm.RequireExportPassword;
	        }
	    }

	    #endregion

		private void NhaxExportRadio_OnCheckedChanged(object sender, RoutedEventArgs e)
		{
		    var radiobutton = sender as RadioButtonExtended;
            if (radiobutton != null)
            {
                // Both checkboxes first follow the radio. InitCheckBox below then reapplies the
                // view model rule to the password checkbox.
                fastDataCheckBox.IsEnabled = this.passwordCheckBox.IsEnabled = radiobutton.IsCheckedReal;
                if (radiobutton.IsCheckedReal)
                {
                    this.passwordTextBox.IsEnabled = true;
                    // OK is enabled when no password is requested, or when the typed one is valid.
                    this.okButton.IsEnabled = !this.passwordCheckBox.IsChecked.Value || this.passwordCheckBox.IsChecked.Value && this.IsAlphanumeric(this.passwordTextBox.Text);
                    this.InitCheckBox();
                    if (this.passwordCheckBox.IsChecked.Value && !IsAlphanumeric(this.passwordTextBox.Text))
                    {
                        this.borderPasswordTextbox.BorderBrush = Brushes.Red;
                    }
                }
                else
                {
                    // Without the Noah export the password does not apply, so OK is always enabled
                    // and the border is reset to gray.
                    this.passwordTextBox.IsEnabled = false;
                    this.okButton.IsEnabled = true;
                    this.borderPasswordTextbox.BorderBrush = Brushes.Gray;
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
		{
		}

        private void TxtPassword_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Typing changes OK and the border only while a password is requested.
                if (this.passwordCheckBox.IsChecked.Value)
                {
                    okButton.IsEnabled = IsAlphanumeric(textBox.Text);
                    // The red border is shown only when the Noah export is also selected.
                    if (this.radioNoahExport.IsCheckedReal && this.passwordCheckBox.IsChecked.Value && !IsAlphanumeric(this.passwordTextBox.Text))
                    {
                        this.borderPasswordTextbox.BorderBrush = Brushes.Red;
                    }
                    else 
                    {
                       this.borderPasswordTextbox.BorderBrush = Brushes.Gray;
                    }
                }
            }
        }
        
	    private void PasswordTextBox_OnGotFocus(object sender, RoutedEventArgs e)
	    {
	       // Only the placeholder is cleared, so a real password survives refocusing the box.
	       if (this.passwordTextBox.Text == EnterPasswordLocalizedString)
		    {
			    this.passwordTextBox.Text = string.Empty;
                this.passwordTextBox.FontStyle = FontStyles.Normal;
		        this.passwordTextBox.Foreground = Brushes.Black;
		    }
	        OpenPopup();
	    }

        private void PasswordTextBox_OnLostFocus(object sender, RoutedEventArgs e)
	    {
            // Leaving the box empty restores the placeholder and marks the border red whatever the
            // checkbox state.
            if (string.IsNullOrEmpty(this.passwordTextBox.Text))
            {
                this.passwordTextBox.FontStyle = FontStyles.Italic;
                this.passwordTextBox.Foreground = Brushes.Gray;
                this.passwordTextBox.Text = EnterPasswordLocalizedString;
                this.borderPasswordTextbox.BorderBrush = Brushes.Red;
            }
	        this.popupPassword.IsOpen = false;
	    }

        /// <summary>
        /// A valid password is non-blank, at least 8 characters long, made only of letters or
        /// digits, and not the placeholder. For example, "abc12345" passes, "abc 1234" fails on the
        /// space and "abc123" fails on length. char.IsLetter also accepts non-Latin letters.
        /// </summary>
        private bool IsAlphanumeric(string password)
        {
            var containDigitOrAlphabet = password.All(c => char.IsDigit(c) || char.IsLetter(c));
            return !string.IsNullOrWhiteSpace(password) && password.Length >= 8 && containDigitOrAlphabet && !password.Equals(EnterPasswordLocalizedString);
        }

        private void PasswordCheckBox_OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBoxExtended;
            if (checkBox != null)
            {
                if (checkBox.IsChecked.Value)
                {
                    this.okButton.IsEnabled = IsAlphanumeric(this.passwordTextBox.Text);
                    if (!IsAlphanumeric(this.passwordTextBox.Text))
                    {
                        this.borderPasswordTextbox.BorderBrush = Brushes.Red;
                    }
                }
                else
                {
                    // With the password unchecked, nothing blocks OK.
                    this.okButton.IsEnabled = true;
                    this.borderPasswordTextbox.BorderBrush = Brushes.Gray;
                }
            }
        }

        private void OpenPopup()
        { 
            if (!this.popupPassword.IsOpen)
            {
                // A new one-shot timer is created for each focus while the popup is closed. After
                // 5 seconds it opens the hint only if the box still has focus, then stops itself.
                var timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = new System.TimeSpan(0, 0, 5);
                timer.Tick += (o, args) =>
                {
                    if (passwordTextBox.IsFocused)
                    {
                        if (!this.popupPassword.IsOpen)
                        {
                            this.popupPassword.IsOpen = true;
                        }
                    }
                    timer.Stop();
                };
                timer.Start();
            }
        }

        private void Imagename_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image toggles the hint popup independently of the timer.
            this.popupPassword.IsOpen = !this.popupPassword.IsOpen;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            this.popupPassword.IsOpen = false;
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            this.okButton.IsEnabled = true;
        }
	}
}
