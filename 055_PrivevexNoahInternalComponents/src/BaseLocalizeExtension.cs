namespace Privevex.Noah.InternalComponents
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Markup;
    using log4net;

    /// <summary>
    /// Base of the Loc*Extension markup extensions: the value stored under Key in this assembly's
    /// texts (Text) is formatted by FormatOutput and handed out through Target.
    /// </summary>
    public abstract class BaseLocalizeExtension<T> : MarkupExtension, INotifyPropertyChanged
    {
        protected static readonly ILog log = l.log;

        private string _key;
        private object _target;

        protected BaseLocalizeExtension()
        {
        }

        protected BaseLocalizeExtension(string key)
        {
            Key = key;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting the key looks its value up again.
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                HandleNewValue();
            }
        }

        /// <summary>
        /// The formatted value; bindings made by ProvideValue read it.
        /// </summary>
        public object Target
        {
            get { return _target; }
            protected set
            {
                _target = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Target"));
            }
        }

        protected static bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            HandleNewValue();
            return Target;
        }

        protected abstract void HandleNewValue();

        protected abstract object FormatOutput(object input);

        /// <summary>
        /// Looks the key up (the key itself where no text holds it) and formats the result.
        /// </summary>
        protected void OnValueChanged(string key)
        {
            Target = key == null ? null : FormatOutput(Text.GetObject(key) ?? key);
        }

        /// <summary>
        /// An icon handle for the image or icon stored under the name; zero when there is none. The
        /// caller frees it.
        /// </summary>
        protected IntPtr GetIconHandle(string name)
        {
            object resource = Text.GetObject(name);
            Icon icon = resource as Icon;
            if (icon != null)
                return icon.ToBitmap().GetHicon();
            Bitmap bitmap = resource as Bitmap;
            return bitmap == null ? IntPtr.Zero : bitmap.GetHicon();
        }

        /// <summary>
        /// Freezes what was created, so it can be shared between threads.
        /// </summary>
        protected void HandleCreation(object output, object input)
        {
            Freezable freezable = output as Freezable;
            if (freezable != null && freezable.CanFreeze)
                freezable.Freeze();
        }
    }
}
