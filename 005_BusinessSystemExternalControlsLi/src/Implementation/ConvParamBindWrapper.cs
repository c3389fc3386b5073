/*
 * Lets a binding's ConverterParameter change at run time and still refresh the target. The
 * attached property names an element's dependency property. On each visibility change, the code
 * reads that property's binding, takes its ConverterParameter as a wrapper and subscribes to it.
 * Setting the wrapper's Value raises PropertyChanged, which calls UpdateTarget.
 */
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;

namespace BusinessSystemExternalControlsLibrary.Implementation
{
    public class ConvParamBindWrapper : Freezable, INotifyPropertyChanged
    {
        /// <summary>
        /// The attached value is the dependency property whose binding carries the wrapper, not the
        /// wrapper itself.
        /// </summary>
        public static readonly DependencyProperty UseParamWrapperProperty =
            DependencyProperty.RegisterAttached("UseParamWrapper", typeof(DependencyProperty), typeof(ConvParamBindWrapper),
            new FrameworkPropertyMetadata(null, OnUseParamWrapperChanged));

        public static DependencyProperty GetUseParamWrapper(DependencyObject d)
        {
            return (DependencyProperty)d.GetValue(UseParamWrapperProperty);
        }
        public static void SetUseParamWrapper(DependencyObject d, DependencyProperty value)
        {
            d.SetValue(UseParamWrapperProperty, value);
        }

        private static void OnUseParamWrapperChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DependencyProperty dp = e.NewValue as DependencyProperty;
            UIElement elem = d as UIElement;
            // Nothing is wired when the value is not a DependencyProperty or the object is not a
            // UIElement.
            if (dp == null || elem == null)
                return;

            // Each visibility change (shown or hidden) replaces the PropertyChanged handler added
            // on the previous change, so one Value change runs UpdateTarget once.
            PropertyChangedEventHandler handler = null;
            ConvParamBindWrapper wrapper = null;
            // Subscription happens only on visibility changes, so a Value change before the
            // element first turns visible or hidden does not refresh it.
            elem.IsVisibleChanged += (x,y) =>
            {
                Binding b = BindingOperations.GetBinding(elem, dp);
                BindingExpression bindExp = BindingOperations.GetBindingExpression(elem, dp);
                if (wrapper != null)
                    wrapper.PropertyChanged -= handler;
                wrapper = b.ConverterParameter as ConvParamBindWrapper;
                handler = (xxx, yyy) =>
                {
                    // Re-reading the source re-runs the converter, which then receives the wrapper
                    // with its current Value.
                    bindExp.UpdateTarget();
                };
                wrapper.PropertyChanged += handler;
            };
        }

        /// <summary>
        /// Default is 0, so assigning 0 first raises no change.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ConvParamBindWrapper),
            new FrameworkPropertyMetadata(0, OnValueChanged));
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ConvParamBindWrapper)d).OnValueChanged(e);
        }
        protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
        {
            PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ConvParamBindWrapper()
        {
            // The empty handler keeps PropertyChanged non-null, since OnValueChanged invokes it
            // without a check.
            PropertyChanged += (aaa, bbb) => { };
        }

        /// <summary>
        /// Freezable requires this override to create new instances, for example when cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ConvParamBindWrapper();
        }
    }
}
