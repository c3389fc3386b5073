/*
 * Gives access to the "Noah4_Nha_importer.Properties.Resources" resources of this assembly through
 * one shared ResourceManager, with Culture as an override that callers may set.
 */
namespace Noah4_Nha_importer.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    public class Resources
    {
        static private global::System.Resources.ResourceManager resourceMan;
        static private global::System.Globalization.CultureInfo resourceCulture;

        public Resources()
        {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        static public global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and reused by every later call.
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Noah4_Nha_importer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        static public global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Returns whatever was last set, which is null until then.
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
