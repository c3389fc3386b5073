using System.Resources;
using System.Windows.Forms;

namespace PRIVEVEX.Noah.CommonUtil
{
    public static partial class Text
    {
        public static class ErrorMessages
        {
            public static void BoxShow(string message)
            {
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// The localised texts of CommonUtil (ResourceName) for the current UI culture; the manager
        /// is made on first use, after the static fields of Text are set.
        /// </summary>
        private class LocTextExtension
        {
            private LocResourceManager _resourceManager;

            internal LocResourceManager ResourceManager => _resourceManager ?? (_resourceManager = new LocResourceManager(ResourceName));
        }

        private class LocResourceManager : ResourceManager
        {
            internal LocResourceManager(string baseName) : base(baseName, typeof(Text).Assembly) { }

            internal object this[string name] => GetObject(name);
        }
    }
}
