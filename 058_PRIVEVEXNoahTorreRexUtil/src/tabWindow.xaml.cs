using System.Windows;
using System.Windows.Controls;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    /// <summary>
    /// Class to add content to Tab elements
    /// </summary>
    public partial class tabWindow : UserControl
    {

        public tabWindow()
        {

            // The RichTextBox inside is read-only, so tabs only display content.
            InitializeComponent();
        }
       
    }
}
