/*
 * Modal two-choice dialog. The static ShowDialog builds a window with the caller's title, header,
 * body and button captions, shows it modally and returns true for OK and false for Cancel. The
 * haveSet flag makes the first button click final.
 */
namespace Privevex.Noah.InternalComponents.View.Windows
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SimpleChoiceDialog.xaml
    /// </summary>
    public partial class SimpleChoiceDialog
    {
        public SimpleChoiceDialog()
        {
            InitializeComponent();
        }
        //============================================================================================
        
        private bool haveSet;
        //============================================================================================
        
        // ReSharper disable once InconsistentNaming
        //============================================================================================
        public static bool? ShowDialog(string windowTitle, string header, string text, string okButton, string cancelButton)
        {
            // The nested object initializers set properties on the named XAML elements, which
            // already exist because the constructor runs InitializeComponent before the
            // initializers run.
            var dlg = new SimpleChoiceDialog
                      {
                          Title = windowTitle,
                          HeaderBlock = {Text = header},
                          BodyBlock = {Text = text},
                          CancelButton = {Content = cancelButton},
                          OkButton = {Content = okButton},
                      };

            return dlg.ShowDialog();
        }

        //============================================================================================

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Once a result has been chosen, any later click on either button is ignored, for
            // example the second click of a double click.
            if (haveSet)
            {
                return;
            }

            haveSet = true;
            // The DialogResult set on the modal window is the value the static ShowDialog returns.
            DialogResult = false;
            Close();
        }
        //============================================================================================

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (haveSet)
            {
                return;
            }

            haveSet = true;
            DialogResult = true;
            Close();
        }
    }
}
