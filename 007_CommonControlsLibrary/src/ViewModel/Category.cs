namespace CommonControlsLibrary.ViewModel
{
using System.Linq;
using BusinessSystemExternalControlsLibrary;
using System.ComponentModel;
using log4net;
using System.Windows;

	/// <summary>
	/// ViewModel for Category Combo
	/// </summary>
	public class Category : ViewModelBase
	{
        AdvancedSearchControlViewModel _advancedSearchControlViewModel;

        /// <summary>
        /// True if checked from the make up table
        /// </summary>
        private bool _checked = false;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Category(AdvancedSearchControlViewModel advancedSearchControlViewModel, string categoryName)
		{
            // Must not be null, since setting Checked calls into it.
            _advancedSearchControlViewModel = advancedSearchControlViewModel;
			this.CategoryName = categoryName;
		}

        /// <summary>
        /// the name of the category
        /// </summary>
        public string CategoryName
        {
            get;
            set;
        }

        /// <summary>
        /// True if checked in the make up
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                // The parent list is refreshed before change notification, so listeners see the
                // updated category list; the setter runs even when the value is unchanged.
                _advancedSearchControlViewModel.UpdateMakeupCategoryList();
                
                OnPropertyChanged("Checked");
            }
        }
        
	}

}
