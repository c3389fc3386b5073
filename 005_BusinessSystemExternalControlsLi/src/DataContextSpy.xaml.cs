/*
 * A Freezable that shares FrameworkElement's DataContext property and binds that property to its
 * own inherited data context, so it carries the data context of whatever supplies it one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BusinessSystemExternalControlsLibrary
{
    public class DataContextSpy : Freezable
    {

        public DataContextSpy()
        {
            // An empty Binding has no path or source, so DataContext receives the data context
            // this instance inherits.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DataContext.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextSpy));

        #region Freezable

        /// <summary>
        /// Freezable needs this factory for cloning, and each new instance sets up the same binding
        /// in its constructor.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new DataContextSpy();
        }

        #endregion
    }
}
