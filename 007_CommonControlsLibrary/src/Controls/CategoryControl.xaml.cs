/*
 * Turns an array of category names and an array of patient categories with selection flags into
 * the lists that a view model exposes to the control's XAML bindings. Setting Categories wraps
 * each name in a PatientCategory. Setting CategoriesSelected merges the incoming array with the
 * selection the view model already holds. SetCategoriesSelected then rebuilds the view model's
 * visible and total lists from that array, adding an editor entry when category management is
 * allowed. Both dependency property callbacks forward to the CLR setters, so values from bindings
 * take the same path as values set in code.
 */
using BusinessSystemExternalControlsLibrary.Implementation;
using CommonControlsLibrary.Implementation;
using CommonControlsLibrary.ViewModel;
using Privevex.Noah.BusinessAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// Interaction logic for CategoryControl.xaml
    /// </summary>
    public partial class CategoryControl : UserControl
    {
        /// <summary>
        /// Created in each constructor and used as the DataContext. The setters write into it, so
        /// it must exist before Categories or CategoriesSelected is set.
        /// </summary>
        private CategoryControlModelView categoryControlModelView;

        public static DependencyProperty CategoriesProperty = DependencyProperty.Register("Categories", typeof(string[]), typeof(CategoryControl), new PropertyMetadata(null, OnCategoriesChanged));
        /// <summary>
        /// A binding or style writes the dependency property without going through the CLR setter,
        /// so this callback calls the setter to run SetCategories. The setter's SetValue with the
        /// same array raises no second change, which ends the round trip.
        /// </summary>
        private static void OnCategoriesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CategoryControl categoryControl = obj as CategoryControl;
            if (categoryControl != null)
                categoryControl.Categories = (string[])args.NewValue;
        }
        public string[] Categories
        {
            get
            {
                return (string[])GetValue(CategoriesProperty);
            }
            set
            {
                SetValue(CategoriesProperty, value);
                SetCategories();
            }
        }
        /// <summary>
        /// Leaves an empty view-model list when Categories is null, including when the callback passes a cleared value.
        /// </summary>
        private void SetCategories()
        {
            if (Categories == null)
            {
                categoryControlModelView.Categories = new List<PatientCategory>();
                return;
            }
            // Each name becomes a PatientCategory with only Name assigned here; an empty array
            // yields an empty list.
            List<PatientCategory> tmpPatientCategory = new List<PatientCategory>(Categories.Length);
            foreach (string item in Categories)
            {
                tmpPatientCategory.Add(new PatientCategory() { Name = item });
            }
            categoryControlModelView.Categories = tmpPatientCategory;
        }


        public static DependencyProperty CategoriesSelectedProperty = DependencyProperty.Register("CategoriesSelected", typeof(PatientCategory[]), typeof(CategoryControl), new PropertyMetadata(null, OnCategoriesSelectedChanged));
        /// <summary>
        /// Same forwarding as OnCategoriesChanged, so bound values also reach the merging setter
        /// below.
        /// </summary>
        private static void OnCategoriesSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CategoryControl categoryControl = obj as CategoryControl;
            if (categoryControl != null)
                categoryControl.CategoriesSelected = (PatientCategory[])args.NewValue;
        }
        /// <summary>
        /// The setter merges the incoming array with the selection already held by the view model
        /// rather than replacing it; a null value leaves the current selection as it is.
        /// </summary>
        public PatientCategory[] CategoriesSelected
        {
            get
            {
                return (PatientCategory[])GetValue(CategoriesSelectedProperty);
            }
            set
            {
                List<PatientCategory> tmpPatientCategoriesSelected = new List<PatientCategory>();
                List<PatientCategory> tmpPatientCategories = new List<PatientCategory>();
                // Stored before the null check so the getter reflects every assignment;
                // SetCategoriesSelected later reads the array back through that getter.
                SetValue(CategoriesSelectedProperty, value);
                if (value == null) return;
                //Populate tmpPatientCategoriesSelected form value
                //this gets all the categories currently selected
                foreach (PatientCategory item in value)
                {
                    if (item.IsSelected)
                        tmpPatientCategoriesSelected.Add(item);
                }
                // On the first assignment the selection is simply the flagged items of the
                // incoming array.
                if (categoryControlModelView.CategoriesSelected == null)
                {
                    categoryControlModelView.CategoriesSelected = tmpPatientCategoriesSelected;
                }
                else
                {
                    //we apply only modified value
                    tmpPatientCategories = new List<PatientCategory>(value);
                    List<int> indexRemoveItem = new List<int>();
                    int i = 0;
                    if (tmpPatientCategories != null)
                    {
                        // Marks a held selection for removal when no incoming item shares its
                        // name, or when no incoming item of any name shares its colour. An index
                        // can be marked twice, hence Distinct below. Example: held [A, D] with
                        // incoming [A flagged] marks D's index 1 and leaves [A].
                        foreach (PatientCategory category in categoryControlModelView.CategoriesSelected)
                        {
                            if (tmpPatientCategories.Find(item => item.Name == category.Name) == null)
                                indexRemoveItem.Add(i);

                            if (tmpPatientCategories.Find(item => item.Color == category.Color) == null)
                                indexRemoveItem.Add(i);
                            i++;
                        }
                    }
                    // Removing from the highest index down keeps the lower indices valid while the
                    // list shrinks; the bound check skips an index no longer in range.
                    foreach (int item in indexRemoveItem.Distinct().OrderByDescending(index => index))
                    {
                        if (item < categoryControlModelView.CategoriesSelected.Count)
                            categoryControlModelView.CategoriesSelected.RemoveAt(item);
                    }

                    // Surviving earlier selections are appended after the newly flagged ones,
                    // skipping any name already present or arriving unflagged.
                    foreach (PatientCategory category in categoryControlModelView.CategoriesSelected)
                    {
                        // Example: held [A, B] with incoming [A flagged, B unflagged, C flagged]
                        // starts from [A, C]. Held A is skipped as already present, and held B is
                        // skipped because it arrives unflagged, so the result stays [A, C].
                        if (tmpPatientCategoriesSelected.Find(item => item.Name == category.Name) == null
                            && tmpPatientCategories.Find(item => item.Name == category.Name && !item.IsSelected) == null)
                            tmpPatientCategoriesSelected.Add(category);
                    }
                    categoryControlModelView.CategoriesSelected = tmpPatientCategoriesSelected;
                }
                // Reached only for a non-null value, because the early return above skips the
                // rebuild.
                SetCategoriesSelected();
            }
        }
        private void SetCategoriesSelected()
        {
            List<PatientCategory> tmpPatientCategoriesSelected = new List<PatientCategory>();
            List<PatientCategory> tmpPatientCategories = new List<PatientCategory>();
            List<PatientCategory> tmpPatientCategoriesTot = new List<PatientCategory>();
            // Every incoming item goes to both the visible list and the total list, flagged or
            // not. Flagged ones also go to a local selection, which is used only when the view
            // model holds none.
            foreach (PatientCategory item in CategoriesSelected)
            {
                tmpPatientCategoriesTot.Add(item);
                tmpPatientCategories.Add(item);
                if (item.IsSelected == true)
                    tmpPatientCategoriesSelected.Add(item);
            }
            
            //here we add new item
            var patCatItem = new PatientCategory()
            {
                Name = DefaultConfigurationData.GetResourceByName("MiscRes:txtManageCategories"),
                IsEditor = true
            };
            // When management is allowed, the editor entry, named from a resource and marked
            // IsEditor, is appended after all real categories in both lists.
            if (categoryControlModelView.AllowCategoryManagement)
            {
                tmpPatientCategories.Add(patCatItem);
                tmpPatientCategoriesTot.Add(patCatItem);
            }
            if (categoryControlModelView.CategoriesSelected == null)
                categoryControlModelView.CategoriesSelected = tmpPatientCategoriesSelected;
            
            categoryControlModelView.Categories = tmpPatientCategories;
            categoryControlModelView.CategoriesTot = tmpPatientCategoriesTot;

            foreach (PatientCategory item in categoryControlModelView.CategoriesSelected)
            {
                // Copies each held selection's flag onto the visible item with the same name; a
                // name missing from the list gives index -1 and is skipped.
                PatientCategory punto4Result = categoryControlModelView.Categories.Find(patCat => patCat.Name == item.Name);
                int punto1Result = categoryControlModelView.Categories.FindIndex(patCat => patCat.Name == item.Name);
                if (punto1Result >= 0)
                {
                    punto4Result.IsSelected = item.IsSelected;
                    categoryControlModelView.Categories[punto1Result] = punto4Result;
                }
                PatientCategory punto2Result = categoryControlModelView.CategoriesTot.Find(patCat => patCat.Name == item.Name);
                int punto3Result = categoryControlModelView.CategoriesTot.FindIndex(patCat => patCat.Name == item.Name);
                if (punto3Result >= 0)
                {
                    punto4Result.IsSelected = item.IsSelected;
                    categoryControlModelView.Categories[punto3Result] = punto2Result;
                }
            }

        }

        /// <summary>
        /// Plain CLR property forwarding to the view model, so it cannot be a binding target and
        /// has no change callback.
        /// </summary>
        public Boolean IsRequiredField
        {
            get { return categoryControlModelView.IsRequired; }
            set { categoryControlModelView.IsRequired = value; }
        }

        /// <summary>
        /// InitializeComponent runs first. The view model is then built from the arguments and made
        /// the DataContext, so the XAML bindings resolve against it.
        /// </summary>
        public CategoryControl(BusinessAPI businessApi, int? patientId, bool isEdit, bool allowCategoryManagement, PatientFieldsSetupConfiguration.CategoryFieldsChanged onCategoryFieldsChangedEvent)
        {
            this.InitializeComponent();
            this.categoryControlModelView = new CategoryControlModelView(businessApi, patientId, isEdit, allowCategoryManagement, onCategoryFieldsChangedEvent);
            this.DataContext = this.categoryControlModelView;
        }

        /// <summary>
        /// Same setup, but the view model comes from its parameterless constructor instead of the
        /// business API and patient arguments.
        /// </summary>
        public CategoryControl()
        {
            this.InitializeComponent();
            this.categoryControlModelView = new CategoryControlModelView();
            this.DataContext = this.categoryControlModelView;
        }
    }
}
