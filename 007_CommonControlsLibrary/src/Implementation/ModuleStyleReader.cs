/*
 * Reads a module's look from string resources compiled into its assembly and writes the resulting
 * brushes, color and font size into a PatientManagerStyleProperties object. ReadStyle loads the
 * assembly from the module's path. GetResourceManager finds its Properties.Resources resource and
 * reaches the static ResourceManager of the generated class by reflection. Each named key is then
 * turned into a value by a Get* converter, which falls back to an application-wide default when
 * the key is empty or absent. _resourceManager is replaced on every ReadStyle call, and errors are
 * logged and swallowed, so a failure can leave the style partly updated.
 */
using Privevex.Noah.BusinessAPI;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using log4net;
using System.Globalization;
using Privevex.Noah.Common;

namespace CommonControlsLibrary.Implementation
{
    /// <summary>
    /// This class reads files from module's assembly and retrieve styles from the file. 
    /// It constructs a ModuleStyle properties
    /// </summary>
    public class ModuleStyleReader
    {
        #region Private Data
        private static readonly ILog log = LogManager.GetLogger(typeof(ModuleStyleReader));
        /// <summary>
        /// With the extension this forms the searched suffix ".Properties.Resources.resources".
        /// </summary>
        private string resourceDictionary = "Properties.Resources";
        private const string ResourceManagerName = "ResourceManager";
        private const string ResourceFileExtension = ".resources";
        /// <summary>
        /// Static combined with both Public and NonPublic lets the lookup find the ResourceManager
        /// property whatever its access modifier.
        /// </summary>
        private const BindingFlags ResourceBindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        #region ../Resource File Data/Private Data of style file to be read
        private ResourceManager _resourceManager;
        private const string WINDOW_BACKGROUND = "windowBackgroundColor";
        private const string HIGHLIGHTED_PATIENT_COLOR = "highlightedPatientColor";
        private const string SELECTED_PATIENT_COLOR = "selectedPatientColor";
        private const string STATUS_BAR_COLOR = "statusBarBackgroundColor";
        private const string FONT_SIZE = "fontSize";
        private const string FONT_COLOR = "fontColor";
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the ResourceManager of the generated resources class, or null when no manifest
        /// resource matches. LoadFrom loads the assembly straight from the given file path.
        /// </summary>
        private ResourceManager GetResourceManager(string moduleAssemblyFile)
        {
            //Assembly.Load() does not find assembly in case of VSTS Unit testing
            Assembly moduleAssembly;
            string fullyQualifiedResourcesName = null;
            string moduleName = null;

            string resSuffix = "." + resourceDictionary + ResourceFileExtension;

            moduleAssembly = Assembly.LoadFrom(moduleAssemblyFile);

            moduleName = moduleAssembly.GetName().Name;


            // Find the name of the resource file. We expect it to be in the
            // same namespace as the module class, and end with
            // "Properties.<resourceDictionary>.resources". To allow for localization, we might
            // also find it if the file name ends with "Properties.<resourceDictionary>.<culture>.resources".
            string[] resourceNames = moduleAssembly.GetManifestResourceNames();
            // The first match wins: for an assembly named "Mod", the name
            // "Mod.Properties.Resources.resources" qualifies.
            for (int i = 0; i < resourceNames.Length; i++)
            {
                if (resourceNames[i].StartsWith(moduleName + ".") && resourceNames[i].EndsWith(resSuffix))
                {
                    fullyQualifiedResourcesName = resourceNames[i];
                    break;
                }
            }
            if (fullyQualifiedResourcesName == null)
            {
                // No resource file
                return null;
            }

            // Dropping ".resources" leaves "Mod.Properties.Resources", the full name of the
            // generated class that owns the property. If that type or property is not present, the
            // reflection chain throws and ReadStyle logs the exception.
            fullyQualifiedResourcesName = fullyQualifiedResourcesName.Substring(0, 
                fullyQualifiedResourcesName.Length - ResourceFileExtension.Length);

            return (ResourceManager)moduleAssembly.GetType(fullyQualifiedResourcesName)
                .GetProperty(ResourceManagerName, ResourceBindingFlags)
                .GetGetMethod(true)
                .Invoke(null, null);
        }

        /// <summary>
        /// Builds a vertical gradient from the resource color at the top (offset 0) to WhiteSmoke
        /// at the bottom (offset 1). The value must be a color string that BrushConverter turns
        /// into a SolidColorBrush, such as "Red"; other text throws.
        /// </summary>
        private LinearGradientBrush GetLinearGradientBrush(string resourceValue, 
            LinearGradientBrush defaultLinearGradientBrush)
        {
            if (string.IsNullOrEmpty(resourceValue)) return defaultLinearGradientBrush;

            var brushConverter = new BrushConverter();
            GradientStopCollection grCollection = new GradientStopCollection();
            GradientStop gst1 = new GradientStop(((System.Windows.Media.SolidColorBrush)brushConverter
                .ConvertFromString(resourceValue)).Color, 0.00);
            grCollection.Add(gst1);
            grCollection.Add(new GradientStop(Colors.WhiteSmoke, 1.0));
            return new LinearGradientBrush(grCollection) 
            { 
                StartPoint = new Point(0.5, 0), 
                EndPoint = new Point(0.5, 1) 
            };

        }

        private SolidColorBrush GetSolidColorBrush(string resourceValue, 
            SolidColorBrush defaultSolidColorBrush)
        {
            // An empty or missing value returns the default; otherwise a new brush is converted
            // from the string.
            if (string.IsNullOrEmpty(resourceValue)) return defaultSolidColorBrush;
            var brushConverter = new BrushConverter();
            return brushConverter.ConvertFromString(resourceValue) as SolidColorBrush;
        }

        private Color GetColor(string resourceValue, Color defaultColor)
        {
            // The default is not returned directly: it is turned into its string form and sent
            // through the same converter, so both paths yield a Color read from a SolidColorBrush.
            if (string.IsNullOrEmpty(resourceValue))
                resourceValue = defaultColor.ToString();
            var brushConverter = new BrushConverter();
            return (brushConverter.ConvertFromString(resourceValue) as SolidColorBrush).Color;
        }

        private double GetFontSize(string resourceValue, double defaultFontSize)
        {
            if (string.IsNullOrEmpty(resourceValue)) return defaultFontSize;
            else return System.Convert.ToDouble(resourceValue);
        }

        private Brush GetFontColor(string resourceValue, SolidColorBrush defaultFontColor)
        {
            // Uses the same conversion as GetSolidColorBrush, returned as a Brush for the
            // FontColor property.
            if (string.IsNullOrEmpty(resourceValue)) return defaultFontColor;
            var brushConverter = new BrushConverter();
            return brushConverter.ConvertFromString(resourceValue) as SolidColorBrush;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Read the module's style setting from the resources of the module's assembly
        /// </summary>
        /// <param name="module">module whose style properties will be read</param>
        /// <param name="styleProperties">the style properties of a given module</param>
        public void ReadStyle(Privevex.Noah.BusinessAPI.Module module, CommonControlsLibrary.Model.PatientManagerStyleProperties styleProperties)
        {
            try
            {
                // A null module, an empty path, or a path ending in ".dll" or ".DLL" leaves
                // styleProperties untouched; other casings, such as ".Dll", go on to load.
                if (module == null) return;

                var aseemblyFilePath = module.LogoDLLPath;
                if (string.IsNullOrEmpty(aseemblyFilePath)) return;

                if (aseemblyFilePath.EndsWith(".dll") || aseemblyFilePath.EndsWith(".DLL"))
                    return; //since there is no resource file

                // When no resource matched, this is null and the first GetString throws; the catch
                // below logs it, and styleProperties stays unchanged.
                _resourceManager = GetResourceManager(aseemblyFilePath);

                // Each key is read with the invariant culture, so only neutral resources are used.
                // Each property is assigned right after its read, so an exception part-way keeps
                // the earlier assignments.
                var resourceValue = _resourceManager.GetString(WINDOW_BACKGROUND, CultureInfo.InvariantCulture);
                styleProperties.WindowsBackground = GetLinearGradientBrush(resourceValue, 
                    (Application.Current.Resources["ListViewBackgroundGradientBrush"] as LinearGradientBrush));

                resourceValue = _resourceManager.GetString(HIGHLIGHTED_PATIENT_COLOR, CultureInfo.InvariantCulture);
                styleProperties.HighlighedPatient = GetSolidColorBrush(resourceValue, 
                    (Application.Current.Resources["_White"] as SolidColorBrush));

                resourceValue = _resourceManager.GetString(SELECTED_PATIENT_COLOR, CultureInfo.InvariantCulture);
                styleProperties.SelectedPatientBackgroundGradient = GetColor(resourceValue, Colors.Orange);

                resourceValue = _resourceManager.GetString(STATUS_BAR_COLOR, CultureInfo.InvariantCulture);
                styleProperties.StatusBarBackgroundGradient = GetLinearGradientBrush(resourceValue, 
                    (Application.Current.Resources["StatusBarBackgroundGradientBrush"] as LinearGradientBrush));

                resourceValue = _resourceManager.GetString(FONT_SIZE, CultureInfo.InvariantCulture);
                // The default is unboxed from the application resources, so a missing "FontSize12"
                // entry throws here.
                styleProperties.FontSize = GetFontSize(resourceValue, (double)Application.Current.Resources["FontSize12"]);

                resourceValue = _resourceManager.GetString(FONT_COLOR, CultureInfo.InvariantCulture);
                styleProperties.FontColor = GetFontColor(resourceValue, 
                    (Application.Current.Resources["_DarkBlue"] as SolidColorBrush));

            }
            catch (Exception ex)
            {
                log.Error("CommonControlsLibrary.Implementation.ModuleStyleReader.ReadStyle() " + ex);
            }

        }

        #endregion

    }
}
