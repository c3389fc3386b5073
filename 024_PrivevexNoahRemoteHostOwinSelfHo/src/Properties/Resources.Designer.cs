using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Privevex.Noah.RemoteHost.OwinSelfHost.Properties
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Privevex.Noah.RemoteHost.OwinSelfHost.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AuthorizationHostStarted
        {
            get
            {
                return ResourceManager.GetString("AuthorizationHostStarted", resourceCulture);
            }
        }

        internal static string UseUrlAsCredentialsServerToken
        {
            get
            {
                return ResourceManager.GetString("UseUrlAsCredentialsServerToken", resourceCulture);
            }
        }

        internal static string UseUrlAsApi
        {
            get
            {
                return ResourceManager.GetString("UseUrlAsApi", resourceCulture);
            }
        }
    }
}
