using System.Collections.Generic;
using System.IO;
using BusinessSystemExternalControlsLibrary;
using System.Windows;


namespace PRIVEVEX.Noah.TorreRexUtil.ViewModel
{
    public class SetDebugLevelViewModel : ViewModelBase
    {
        private List<DebugLevelObject> _listObjects;
        
        /// <summary>
        /// A plain List sends no change notices for items added later, so the view sees only the
        /// list that exists when binding happens.
        /// </summary>
        public List<DebugLevelObject> ListObjects
        {
            get
            {return this._listObjects; }

            set
            { SetPropertyValue(ref this._listObjects, value, () => this.ListObjects); }
        } 
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Init()
        {
            // Scans the folder this assembly runs from.
            var fi = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // List of files with .config extension
            var config_files = Directory.GetFiles(fi.DirectoryName, "*.config*", SearchOption.TopDirectoryOnly);

            // Assigned to the field, not the property, so no change notice is raised; this works
            // only because Init runs before DataContext is set.
            this._listObjects = new List<DebugLevelObject>();

            //add all log config files to the listobject
            foreach (var exec in config_files)
            {
                
                var doObject = new PRIVEVEX.Noah.TorreRexUtil.DebugLevelObject();

                getSetConfigValues getSetConfigValueCaller = new getSetConfigValues();

                //Read the debug parameters from the config file
                doObject.ConfigFileName = exec;
                string debugcontent;
                try
                {
                    doObject.LogFileName = getSetConfigValueCaller.getlogfileName(exec);
                    debugcontent = getSetConfigValueCaller.getConfigValue(exec);
                }
                catch (System.Exception)
                {
                    // A config file without a log file and a debugLevel is no log configuration.
                    continue;
                }
                // Exact, case-sensitive match; any other value leaves all five flags false and no
                // radio button checked.
                if (debugcontent == "DEBUG")
                {
                    doObject.IsDebug = true;
                }
                else if (debugcontent == "INFO")
                {
                    doObject.IsInfo = true;
                }
                else if (debugcontent == "ERROR")
                {
                    doObject.IsError = true;
                }
                else if (debugcontent == "WARN")
                {
                    doObject.IsWarn = true;
                }
                else if (debugcontent == "FATAL")
                {
                    doObject.IsFatal = true;
                }

                _listObjects.Add(doObject);
        
            }

        }

        /// <summary>
        /// Writes each row's chosen level into its config file; a row with no level chosen keeps
        /// its value.
        /// </summary>
        public void Save()
        {
            getSetConfigValues getSetConfigValueCaller = new getSetConfigValues();
            foreach (var doObject in ListObjects)
            {
                string level = doObject.IsDebug ? "DEBUG" : doObject.IsInfo ? "INFO" : doObject.IsWarn ? "WARN" : doObject.IsError ? "ERROR" : doObject.IsFatal ? "FATAL" : null;
                if (level != null)
                {
                    getSetConfigValueCaller.setConfigValue(doObject.ConfigFileName, level);
                }
            }
        }

   
    }


        
    
}
