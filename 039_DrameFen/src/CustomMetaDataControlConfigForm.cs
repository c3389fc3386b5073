/*
 * Lets the user pick a .NET assembly file and lists the types in it that implement an interface
 * named ICustomMetaDataCtrl. The chosen assembly path, control name and version are stored as the
 * CustomMetaData configuration. The constructor fills the fields from the first stored entry,
 * picking a file loads its bytes and refills the control list, and changing the control name marks
 * the form dirty. When a dirty form is closed with Yes, the values are written as an XML document,
 * with the assembly bytes in Base64, through Preferences.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NOAHBSIntegServerDBCore;
using velnelin.thickclient.integrationserver;
using System.IO;
using System.Reflection;
using System.Xml;
namespace DrameFen
{
    public class CustomMetaDataControlConfigForm : Form, IDesignForm
    {
        private TabControl _TabCtrl = null;
        private TabPage _TabPag = null;
        private bool _IsDirty = false;
        /// <summary>
        /// Assembly path as shown in the path box, stored as the AssemblyName element.
        /// </summary>
        private string _CustomMetaDataAssemblyName = string.Empty;
        private string _CustomMetaDataControlName = string.Empty;
        /// <summary>
        /// Starts as Globals.Version and is not changed afterwards. A stored record only overwrites
        /// the version text box.
        /// </summary>
        private string _CustomMetaDataAssemblyVersion = velnelin.thickclient.integrationserver.Globals.Version;
        /// <summary>
        /// Raw bytes of the selected assembly. It stays null until a stored record is read or a
        /// file with at least one matching type is loaded.
        /// </summary>
        private byte[] _CustomMetaDataAssembly = null;

        private System.ComponentModel.IContainer components = null;
        private Button button1;
        private Label label1;
        private TextBox txtCustomMetaDataAssemblyPath;
        private Label label2;
        private TextBox txtVersion;
        private Label label3;
        private ComboBox txtControlName;

        public CustomMetaDataControlConfigForm()
        {
            InitializeComponent();
            // The version box shows Globals.Version unless a stored record overwrites it in
            // InitializeCustomMetaDataFromDatabase.
            this.txtVersion.Text = velnelin.thickclient.integrationserver.Globals.Version;
            InitializeCustomMetaDataFromDatabase();
        }

    
        #region IDesignForm implementation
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
        /// Setting true stars the tab once and enables Save; setting false removes the star. The
        /// tab is only renamed once TabCtrl is set.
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
         /// With the play/pause button reading "Play", the license, open and delete-archive items
         /// are enabled and Save follows IsDirty. Otherwise all four are disabled.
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
        /// Builds an element holding one text node. With bRequired, the default, a null or empty
        /// value throws, so a save fails unless the assembly name, control name, version and raw
        /// assembly are all set.
        /// </summary>
        private static XmlElement CreateElement(XmlDocument doc, string name, string value, bool bRequired = true)
        {
            if (bRequired && string.IsNullOrEmpty(value))
            {
                throw (new Exception("Required value is missing."));
            }

            XmlElement result = doc.CreateElement(name);

            result.AppendChild(doc.CreateTextNode(value));

            return result;
        }

        /// <summary>
        /// Appends only non-null children and returns the appended node, or null when nothing was
        /// appended.
        /// </summary>
        private static XmlNode AppendChild(XmlNode parent, XmlNode child)
        {
            if (child != null)
            {
                return parent.AppendChild(child);
            }

            return null;
        }

         /// <summary>
         /// Writes a CustomMetaData root with AssemblyName, ControlName, Version and RawAssembly
         /// children as UTF-8 bytes, saves them as the CustomMetaData configuration and then clears
         /// IsDirty. For example, a three-byte assembly {1, 2, 3} is stored as RawAssembly "AQID".
         /// </summary>
         private void CustomMetaDataConfiguration()
        {
            XmlDocument document = new XmlDocument();

            XmlElement parent = document.CreateElement("CustomMetaData", string.Empty);
            XmlNode child =
                AppendChild(parent, CreateElement(document, "AssemblyName", _CustomMetaDataAssemblyName));
            child =
                AppendChild(parent, CreateElement(document, "ControlName", _CustomMetaDataControlName));
            child =
                AppendChild(parent, CreateElement(document, "Version", _CustomMetaDataAssemblyVersion));
            // Convert.ToBase64String throws on a null array, so saving needs loaded assembly
            // bytes.
            child =
                AppendChild(parent, CreateElement(document, "RawAssembly", Convert.ToBase64String(_CustomMetaDataAssembly)));

            document.AppendChild(parent);

            //write the document.
            using (MemoryStream ms = new MemoryStream())
            {
                TextWriter tw = new StreamWriter(ms, Encoding.UTF8);

                document.WriteTo(new XmlTextWriter(tw));
                // Flushing pushes the writer's buffered text into ms. Without it, ToArray could
                // return a short or empty array.
                tw.Flush();

                ms.Seek(0, SeekOrigin.Begin);
                Preferences _preferences = new Preferences();

                _preferences.SaveConfigurationToDataBase(ConfigurationType.CustomMetaData, ms.ToArray());
            }

            // Clearing IsDirty removes the tab star after a successful save.
            this.IsDirty = false;
        }

         /// <summary>
         /// Only the first entry of a stored record is shown and kept for saving, so a stored
         /// record is expected to hold at least one entry.
         /// </summary>
         private void InitializeCustomMetaDataFromDatabase()
         {
             Preferences _preferences = new Preferences();
             object objPreference = _preferences.GetConfigurationFromDataBase(ConfigurationType.CustomMetaData);

             if (objPreference != null)
             {
                 CustomMetaData obj = (CustomMetaData)objPreference;
                 this.txtCustomMetaDataAssemblyPath.Text = obj[0].AssemblyName;
                 this.txtControlName.Text = obj[0].ControlName;
                 this.txtVersion.Text = obj[0].Version;
                 _CustomMetaDataAssemblyName = obj[0].AssemblyName;
                 _CustomMetaDataControlName = obj[0].ControlName;
                 // A missing RawAssembly becomes an empty array rather than null.
                 _CustomMetaDataAssembly = Convert.FromBase64String(obj[0].RawAssembly ?? "");
             }
         }

        /// <summary>
        /// Shows a dll picker that starts in the application folder. Only a file whose extension is
        /// .dll in any case is scanned. Afterwards the first found control is selected, which
        /// raises TextChanged and so sets the control name and marks the form dirty.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            string path =Application.StartupPath;
            string file = "Z4.dll";
            openFileDialog1.FileName =  file;
            // The filter lists only the file named in file, and the dialog also proposes that
            // name.
            openFileDialog1.Filter = "Assemblies files (*.dll) | " + file;
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = false;
            openFileDialog1.InitialDirectory = path;
            openFileDialog1.Multiselect = false;
    
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (Path.GetExtension(openFileDialog1.FileName).ToLower().Equals(".dll") == true)
                { 
                    FindControlNameImplementing_ICustomMetaDataCtrl(openFileDialog1.FileName);
                    // Copies the path the scan put in the path box into the field used for saving.
                    // The path box is set even when no control is found.
                    this._CustomMetaDataAssemblyName =  this.txtCustomMetaDataAssemblyPath.Text;
                    if (this.txtControlName.Items.Count > 0)
                    {
                        this.txtControlName.SelectedIndex = 0;
                    }
                }
                else
                {
                    MessageBox.Show ("Invalid asssembly file.");
                }

            }
        }

        /// <summary>
        /// Reads the whole file into memory and loads it with Assembly.Load(byte[]), so the file
        /// stream is closed once the using block ends. Every type of every module is checked. Each
        /// type implementing an interface named exactly ICustomMetaDataCtrl, compared ordinally
        /// without the namespace, is added to the list by its simple name.
        /// </summary>
        private void FindControlNameImplementing_ICustomMetaDataCtrl(string filename)
        {
            this.txtCustomMetaDataAssemblyPath.Text = filename;
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                byte[] buffer = new byte[fs.Length];

                fs.Read(buffer, 0, buffer.Length);

                _CustomMetaDataAssembly = buffer;

                Assembly currentAssembly = Assembly.Load(buffer);
                Module[] modules = currentAssembly.GetModules();

                Boolean found = false;
                // The list is cleared first, so a file with no matches leaves it empty.
                this.txtControlName.Items.Clear();
                foreach (Module module in modules)
                {
                    Type[] types = module.FindTypes(delegate(Type typeObj, object criteriaObj) { return true; }, null);
                    foreach (Type type in types)
                    {
                        Debug.WriteLine(type.Name);
                        foreach (Type iface in type.GetInterfaces())
                        {
                            Debug.WriteLine(iface.Name);
                            if (String.CompareOrdinal("ICustomMetaDataCtrl", iface.Name) == 0)
                            {
                                this.txtControlName.Items.Add(type.Name);
                                this.txtCustomMetaDataAssemblyPath.Text = filename;
                                found = true;
                            }
                        }
                    }
                }
                if (!found)
                {
                     // With no match the bytes are dropped, so a later save throws at the
                     // RawAssembly element.
                     _CustomMetaDataAssembly = null;
                    MessageBox.Show("Cannot find any control.");
                }
            }
        }

        /// <summary>
        /// Yes saves through CustomMetaDataConfiguration, which throws when a required value is
        /// empty. No closes without saving, and Cancel keeps the form open.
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
                    CustomMetaDataConfiguration();
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Every text change marks the form dirty and updates the name to be saved, including the
        /// change from selecting the first item after a scan.
        /// </summary>
        private void txtControlName_TextChanged(object sender, EventArgs e)
        {
            this.IsDirty = true;
            _CustomMetaDataControlName = txtControlName.Text;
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
            this.button1 = new Button();
            this.label1 = new Label();
            this.txtCustomMetaDataAssemblyPath = new TextBox();
            this.label2 = new Label();
            this.txtVersion = new TextBox();
            this.label3 = new Label();
            this.txtControlName = new ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(54, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Assembly:";
            // 
            // txtCustomMetaDataAssemblyPath
            // 
            this.txtCustomMetaDataAssemblyPath.Location = new Point(90, 12);
            this.txtCustomMetaDataAssemblyPath.Name = "txtCustomMetaDataAssemblyPath";
            this.txtCustomMetaDataAssemblyPath.ReadOnly = true;
            this.txtCustomMetaDataAssemblyPath.Size = new Size(340, 20);
            this.txtCustomMetaDataAssemblyPath.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new Point(436, 10);
            this.button1.Name = "button1";
            this.button1.Size = new Size(30, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 44);
            this.label3.Name = "label3";
            this.label3.Size = new Size(43, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Control:";
            // 
            // txtControlName
            // 
            this.txtControlName.DropDownStyle = ComboBoxStyle.DropDownList;
            this.txtControlName.Location = new Point(90, 41);
            this.txtControlName.Name = "txtControlName";
            this.txtControlName.Size = new Size(340, 21);
            this.txtControlName.TabIndex = 4;
            this.txtControlName.TextChanged += new EventHandler(this.txtControlName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 73);
            this.label2.Name = "label2";
            this.label2.Size = new Size(45, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Version:";
            // 
            // txtVersion
            // 
            this.txtVersion.Location = new Point(90, 70);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.ReadOnly = true;
            this.txtVersion.Size = new Size(340, 20);
            this.txtVersion.TabIndex = 6;
            // 
            // CustomMetaDataControlConfigForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(480, 105);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtControlName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.txtCustomMetaDataAssemblyPath);
            this.Controls.Add(this.label1);
            this.Name = "CustomMetaDataControlConfigForm";
            this.Text = "Custom Meta Data Control";
            this.FormClosing += new FormClosingEventHandler(this.ConfigurationForm_Closing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
