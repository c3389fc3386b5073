/*
 * Edits one stored configuration of a given ConfigurationType in a property grid. The constructor
 * loads it from the database through Preferences. Save As writes it to an XML file, Export
 * serializes it back into the database, and OpenBackup replaces it with the contents of a backup
 * file. Every grid edit sets IsDirty, which stars the tab label and enables the shared Save menu
 * item, and closing while dirty asks whether to save. The IDesignForm members tie the form to a
 * hosting tab page and update the main window's menu items when that page gets focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NOAHBSIntegServerDBCore;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Xml;
using velnelin.thickclient.integrationserver;

namespace DrameFen
{
    public class ConfigurationForm : Form, IDesignForm
    {
        /// <summary>
        /// Hosting tab control. IsDirty only relabels the tab once this has been set.
        /// </summary>
        private TabControl _TabCtrl = null;
        private TabPage _TabPag = null;
        /// <summary>
        /// Tracks unsaved grid edits. The closing prompt reads it, and MDIChild_Activated uses it
        /// to enable Save.
        /// </summary>
        private bool _IsDirty = false;
       
        /// <summary>
        /// Chooses which type is loaded, serialized and saved. Only the parameterized constructor
        /// sets it, so the parameterless one keeps the enum's default value.
        /// </summary>
        private ConfigurationType _ConfigType;
        /// <summary>
        /// The backup file chosen on the first open. Once it is set, later opens reuse it without
        /// showing a dialog.
        /// </summary>
        private String _fileName = String.Empty;
        /// <summary>
        /// Shared instance used for the initial load and for the save on close. Export creates its
        /// own instance.
        /// </summary>
        private Preferences _preferences = new Preferences();

        private System.ComponentModel.IContainer components = null;
        private PropertyGrid propGridConfig;
        private OpenFileDialog openFileDialog1;
        private Button bntDelete;
        private Button bntEport;
        private SaveFileDialog saveFileDialog1;
        private Button button1;
        
        /// <summary>
        /// No configuration is loaded here, so the grid stays empty.
        /// </summary>
        public ConfigurationForm()
        {
            InitializeComponent();
        }

        public ConfigurationForm(ConfigurationType configurationType)
        {
            InitializeComponent();

            _ConfigType = configurationType;
            // The grid shows whatever the database call returns. Save As and Export cope with a
            // null object by creating an empty one of the type.
            propGridConfig.SelectedObject = GetPreference(_ConfigType);
        }

        private object GetPreference(ConfigurationType configurationType)
        {

            return _preferences.GetConfigurationFromDataBase(configurationType);
        }
        
        private object GetConfigurationFromFile()
        {
            return GetConfigurationFromFile(_ConfigType);
        }

        /// <summary>
        /// The main window's Open: the backup file's configuration replaces the one in the grid.
        /// </summary>
        internal void OpenBackup()
        {
            object configuration = GetConfigurationFromFile();
            if (configuration != null)
            {
                propGridConfig.SelectedObject = configuration;
                // The loaded backup differs from the database copy, so the form is marked dirty,
                // which enables Save and the closing prompt.
                IsDirty = true;
            }
        }

        /// <summary>
        /// The backup file name is fixed per type, e.g. CustomMetaData gives "DrameFen.CustomMetaData.xml" under
        /// ToolDirectory\BackupConfigXML. After one file is chosen, _fileName is kept and later
        /// calls reuse it without asking. Returns null when the dialog is cancelled or the file
        /// does not exist.
        /// </summary>
        private object GetConfigurationFromFile(ConfigurationType configurationType)
        {
            string path = System.IO.Path.Combine(Globals.ToolDirectory, "BackupConfigXML");
            string file = "DrameFen." + configurationType.ToString()  + ".xml";

            if (String.IsNullOrEmpty(_fileName) == true)
            {
                openFileDialog1.FileName = file;
                // The filter's pattern is the exact file name, so only this type's backup file is
                // listed.
                openFileDialog1.Filter = "xml files (*.xml)|" + file;
                openFileDialog1.FilterIndex = 1;
                // The combined path is never empty here, so RestoreDirectory is always off and the
                // backup folder is the start directory. C:\ is only a fallback for an empty path.
                openFileDialog1.RestoreDirectory = (path != String.Empty ? false : true);
                openFileDialog1.InitialDirectory = (((path != String.Empty) && (path !=null)) ? path : @"C:\");
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // The name is cached only on OK. A cancelled dialog leaves _fileName empty, so
                    // the next open asks again.
                    _fileName = openFileDialog1.FileName;
                }
                else
                {
                    return null;
                }
            }

            if (File.Exists(_fileName) == true)
            {
                // The file's text is turned into bytes by DataAccess.ByteArrayFromStringHex before
                // being read as XML of the given type.
                return DeserializeObject(DataAccess.ByteArrayFromStringHex(File.ReadAllText(_fileName)), configurationType);
            }

            return null;
           
        }

        /// <summary>
        /// Reads the bytes as XML of the given type. For CustomMetaDataControl, a successful result
        /// gets Self set to the entry assembly's full display name. A failed deserialize has
        /// already shown a message box and yields null for both known types. Any other type,
        /// including the enum default, ends in the exception below.
        /// </summary>
        private object DeserializeObject(byte[] preference, ConfigurationType configurationType)
        {
            MemoryStream memstrm = new MemoryStream(preference);
            String self = Assembly.GetEntryAssembly().GetName().ToString();
            using (XmlReader reader = new XmlTextReader(memstrm))
            {
                switch (configurationType)
                {
                    case ConfigurationType.CustomMetaData:

                        CustomMetaData _obj = (CustomMetaData)GetSerializerDeserialized(new XmlSerializer(typeof(CustomMetaData)), reader);
                        return _obj;

                    case ConfigurationType.CustomMetaDataControl:
                        CustomMetaDataControl _o = (CustomMetaDataControl)GetSerializerDeserialized(new XmlSerializer(typeof(CustomMetaDataControl)), reader);
                        if (_o != null)
                        {
                            _o.Self = self;
                        }
                        return _o;
                    default:
                        break;
                }
            }

            // Reached only for types that have no case above.
            throw new Exception("error");
        }

        /// <summary>
        /// Creates an instance of the first type in this assembly whose simple name equals the enum
        /// name, e.g. ConfigurationType.CustomMetaData gives a type named "CustomMetaData". The match is case-sensitive
        /// and ignores the namespace. Returns null when no type matches.
        /// </summary>
        private object GetConfigTypeObject()
        {
            object obj = null;
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            Module[] modules = currentAssembly.GetModules();
            Boolean found = false;

            String strClassName = _ConfigType.ToString();
            foreach (Module module in modules)
            {
                // The filter delegate accepts every type, so FindTypes returns all types of the
                // module.
                Type[] types = module.FindTypes(delegate(Type typeObj, object criteriaObj) { return true; }, null);
                foreach (Type type in types)
                {
                    if (type.Name == strClassName)
                    {
                        // CreateInstance uses the full name and the parameterless constructor.
                        // After the first match, the found flag also ends the outer module loop.
                        obj = currentAssembly.CreateInstance(type.FullName);
                        found = true;
                        break;
                        
                    }
                }
                if (found == true)
                {
                    break;
                }
            }

            return obj;
        }

        /// <summary>
        /// Returns null instead of throwing when deserialization fails, after showing a message box
        /// with the innermost exception's message.
        /// </summary>
        private object GetSerializerDeserialized(XmlSerializer serializer, XmlReader reader)
        {
             object obj = null;
             try
             {
                 obj = serializer.Deserialize(reader);
             }
             catch (Exception ex)
             {
                 Exception ex2 = ex;
                 // XmlSerializer wraps errors in an InvalidOperationException, so the loop walks
                 // to the deepest inner exception, whose message describes the problem in the XML.
                 while (ex2.InnerException != null)
                 {
                     ex2 = ex2.InnerException;
                 }
                 MessageBox.Show(ex2.Message, "Failed to deserialize the contents of the file", MessageBoxButtons.OK,
                                 MessageBoxIcon.Error);
             }
             
             return obj;
        }

        /// <summary>
        /// Reads the named file as plain XML for the current _ConfigType. Unlike the byte overload,
        /// it sets Self to Globals.Version and returns null for other types instead of throwing.
        /// </summary>
        private object DeserializeObject(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open);
            XmlReader reader = new XmlTextReader(fs);

            switch (_ConfigType)
	        {
                case ConfigurationType.CustomMetaData:
                    CustomMetaData _obj = (CustomMetaData)GetSerializerDeserialized(new XmlSerializer(typeof(CustomMetaData)), reader);
                    return _obj;

                case ConfigurationType.CustomMetaDataControl:
                    CustomMetaDataControl _o = (CustomMetaDataControl)GetSerializerDeserialized(new XmlSerializer(typeof(CustomMetaDataControl)), reader);
                    if (_o != null)
                    {
                        _o.Self = Globals.Version;
                    }
                    return _o;
	        }
            return null;
        }

        #region IDesignForm implementation
        /// <summary>
        /// Setting the page subscribes MDIChild_Activated to the page's GotFocus event, which is
        /// how the menu state follows the active tab.
        /// </summary>
        public TabPage TabPag
        {
            get
            {
                return _TabPag;
            }
            set
            {
                _TabPag = value;
                _TabPag.GotFocus += new EventHandler(MDIChild_Activated);
            }
        }

        public TabControl TabCtrl
        {
            set
            {
                _TabCtrl = value;
            }
        }

        /// <summary>
        /// Setting true prefixes the tab text with one '*' and never adds a second. Setting false
        /// removes a leading '*', so "Config" becomes "*Config" and back again. The tab is only
        /// relabelled once TabCtrl is set, and Substring(0, 1) needs a non-empty tab text. Setting
        /// true also enables the Save menu item.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _IsDirty;
            }
            set
            {
                _IsDirty = value;
                if (_IsDirty == true)
                {
                    if (_TabCtrl != null)
                    {
                        _TabPag.Renametablabel(_TabPag.TabIndex, (_TabPag.Text.Substring(0, 1) == "*") ? _TabPag.Text : ("*" + _TabPag.Text));
                        
                    }
                    if (MainForm.menuItemSave != null)
                    {
                        MainForm.menuItemSave.Enabled = true;
                    }
                }
                else
                {
                    if (_TabCtrl != null)
                    {
                        _TabPag.Renametablabel(_TabPag.TabIndex, (_TabPag.Text.Substring(0, 1) != "*") ? _TabPag.Text : _TabPag.Text.Substring(1));
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the hosting tab page gets focus. It registers this form as the active design
        /// form. While the main play/pause button reads "Play", it enables the license, open and
        /// delete-archive items and sets Save to IsDirty. Otherwise it disables all four.
        /// </summary>
        private void MDIChild_Activated(object sender, System.EventArgs e)
        {

            if (_TabPag != null)
            {

                MainForm.DockPanel.ActiveDesignForm = this;


                if (((MainForm)MainForm.DockPanel.MainForm).playPauseButton.Text == "Play")
                {
                    if (MainForm.menuItemLicFile != null)
                    {
                        MainForm.menuItemLicFile.Enabled = true;
                    }

                    if (MainForm.menuItemOpen != null)
                    {
                        MainForm.menuItemOpen.Enabled = true;
                    }

                    if (MainForm.menuItemSave != null)
                    {
                        MainForm.menuItemSave.Enabled = IsDirty;
                    }

                    if (MainForm.menuItemDeleteArchve != null)
                    {
                        MainForm.menuItemDeleteArchve.Enabled = true;
                    }


                }
                else
                {
                    if (MainForm.menuItemLicFile != null)
                    {
                        MainForm.menuItemLicFile.Enabled = false;
                    }

                    if (MainForm.menuItemOpen != null)
                    {
                        MainForm.menuItemOpen.Enabled = false;
                    }


                    if (MainForm.menuItemSave != null)
                    {
                        MainForm.menuItemSave.Enabled = false;
                    }

                    if (MainForm.menuItemDeleteArchve != null)
                    {
                        MainForm.menuItemDeleteArchve.Enabled = false;
                    }



                }
            }
        }

        /// <summary>
        /// Yes saves the grid object through the shared Preferences, No closes without saving, and
        /// Cancel keeps the form open. A clean form closes with no prompt.
        /// </summary>
        private void ConfigurationForm_Closing(object sender, FormClosingEventArgs e)
        {
           
            if (IsDirty == true)
            {
                DialogResult result = MessageBox.Show(
                    "Configuration has been changed.\r\n" +
                    "Do you want to save the changes to the Database Z8?\r\n\r\n" +
                    "Select yes to update the Database Z8.\r\n" + 
                    "Select no if you do not wish to save changes.\r\n" + 
                    "Select cancel to return.",
                    "VELNELIN Systems Corp",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button3);

                if (result == DialogResult.Yes)
                {
                    _preferences.SaveConfigurationToDataBase(_ConfigType, propGridConfig.SelectedObject);
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns an XmlSerializer for _ConfigType. When obj is null, it also replaces obj with a
        /// new empty instance of that type through the ref parameter. For any other type it returns
        /// null and leaves obj unchanged.
        /// </summary>
        private XmlSerializer GetSerializer(ref object obj)
        {
            if (_ConfigType == ConfigurationType.CustomMetaData)
            {
                CustomMetaData obj1;
                if (obj == null)
                {
                    obj1 = new CustomMetaData();
                    obj = obj1;
                }
                return new XmlSerializer(typeof(CustomMetaData));
            }
            else if (_ConfigType == ConfigurationType.CustomMetaDataControl)
            {
                CustomMetaDataControl obj1;
                if (obj == null)
                {
                    obj1 = new CustomMetaDataControl();
                    obj = obj1;
                }
                return new XmlSerializer(typeof(CustomMetaDataControl));
            }


            return null;
        }

        /// <summary>
        /// Any value change in the grid marks the form dirty.
        /// </summary>
        private void propGridConfig_PropertyChanged(object s, PropertyValueChangedEventArgs e)
        {
            IsDirty = true;
        }

      
        /// <summary>
        /// Replaces the chosen file's contents with an empty string. The dialog proposes the same
        /// backup name and folder that the open path reads.
        /// </summary>
        private void bntDelete_Click(object sender, EventArgs e)
        {
            string path = System.IO.Path.Combine(Globals.ToolDirectory, "BackupConfigXML");
            string file = "DrameFen." + _ConfigType.ToString() + ".xml";
            SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "xml files (*.xml)|" + file;
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = (path != String.Empty ? false : true);
            saveFileDialog.InitialDirectory = (((path != String.Empty) && (path != null)) ? path : @"C:\");
            saveFileDialog.FileName = file;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                    !string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                File.WriteAllText(saveFileDialog.FileName, "");
            }
        }

        /// <summary>
        /// Serializes the grid object with the type's serializer, or a new empty object when the
        /// grid has none. It hands the raw bytes to a fresh Preferences instance and leaves IsDirty
        /// unchanged.
        /// </summary>
        private void bntEport_Click(object sender, EventArgs e)
        {
            object obj = propGridConfig.SelectedObject;
            XmlSerializer serializer = GetSerializer(ref obj);

            using (MemoryStream ms = new MemoryStream())
            {
                serializer.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                Preferences _preferences = new Preferences();
                _preferences.SaveConfigurationToDataBase(_ConfigType, ms.ToArray());
            }
        }
        
         /// <summary>
         /// Copies readStream into writeStream in 256-byte chunks until Read returns 0. It then
         /// closes both streams, so callers must not use them afterwards.
         /// </summary>
         private void ReadWriteStream(Stream readStream, Stream writeStream)
        {
            int Length = 256;
            Byte[] buffer = new Byte[Length];
            int bytesRead = readStream.Read(buffer, 0, Length);
            // write the required bytes
            while (bytesRead > 0)
            {
                writeStream.Write(buffer, 0, bytesRead);
                bytesRead = readStream.Read(buffer, 0, Length);
            }
            readStream.Close();
            writeStream.Close();
        }

        /// <summary>
        /// Lets the user pick a target file. FilterIndex 1 writes the grid object as XML, using a
        /// serializer built for its runtime type.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string filter = "xml files (*.xml)|*.xml|csv files(*.csv)|*.csv";

            saveFileDialog1.InitialDirectory = (System.AppDomain.CurrentDomain.BaseDirectory);
            saveFileDialog1.Filter = filter;
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog1.FileName))
            {
                // FilterIndex is 1-based, so 2 means the second filter entry, the csv one.
                bool csvFormatOutput = saveFileDialog1.FilterIndex == 2;
                // With nothing stored the grid holds no object; an empty one of the type is saved.
                object obj = propGridConfig.SelectedObject;
                GetSerializer(ref obj);
                StreamWriter writer = new StreamWriter(saveFileDialog1.FileName);
                if (!csvFormatOutput)
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(writer, obj);
                }
                else
                {
                    if (obj.GetType() == typeof(CustomMetaData))
                    {
                        throw (new Exception("Not implemented."));
                    }
                    else if (obj.GetType() == typeof(CustomMetaDataControl))
                    {
                        throw (new Exception("Not implemented."));
                    }
                }
                writer.Close();
            }
        }

       
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.propGridConfig = new PropertyGrid();
            this.openFileDialog1 = new OpenFileDialog();
            this.bntDelete = new Button();
            this.bntEport = new Button();
            this.saveFileDialog1 = new SaveFileDialog();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // propGridConfig
            // 
            this.propGridConfig.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.propGridConfig.Location = new Point(12, 12);
            this.propGridConfig.Name = "propGridConfig";
            this.propGridConfig.Size = new Size(560, 380);
            this.propGridConfig.TabIndex = 0;
            this.propGridConfig.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propGridConfig_PropertyChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // bntDelete
            // 
            this.bntDelete.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.bntDelete.Location = new Point(335, 402);
            this.bntDelete.Name = "bntDelete";
            this.bntDelete.Size = new Size(75, 23);
            this.bntDelete.TabIndex = 1;
            this.bntDelete.Text = "Delete";
            this.bntDelete.UseVisualStyleBackColor = true;
            this.bntDelete.Click += new EventHandler(this.bntDelete_Click);
            // 
            // bntEport
            // 
            this.bntEport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.bntEport.Location = new Point(416, 402);
            this.bntEport.Name = "bntEport";
            this.bntEport.Size = new Size(75, 23);
            this.bntEport.TabIndex = 2;
            this.bntEport.Text = "Export";
            this.bntEport.UseVisualStyleBackColor = true;
            this.bntEport.Click += new EventHandler(this.bntEport_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button1.Location = new Point(497, 402);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Save As...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // ConfigurationForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(584, 437);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.bntEport);
            this.Controls.Add(this.bntDelete);
            this.Controls.Add(this.propGridConfig);
            this.Name = "ConfigurationForm";
            this.Text = "Configuration";
            this.FormClosing += new FormClosingEventHandler(this.ConfigurationForm_Closing);
            this.ResumeLayout(false);
        }
    }
}
