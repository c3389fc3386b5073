using System;

namespace BusinessSystemExternalControlsLibrary.Model
{
    /// <summary>
    /// How the module bar is ordered; the description is what the settings file stores as the
    /// OrderType of a user's Modules node (the names of BusinessSystemExternalControlsLibrary.ModuleOrderType).
    /// </summary>
    public enum ModuleOrderType
    {
        [Description("ByInstalledDate")]
        defaultModulePosition,
        [Description("UserDefined")]
        userModulePosition
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class Description : Attribute
    {
        public Description(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
