/*
 * Shows the main window's license information as read-only text and keeps it current. The
 * constructor fills the text box and registers DumpProperties as the license-change callback. That
 * callback refreshes the text and enables the delete-license menu item only for a Demo license.
 * IsDirty stars the tab and switches the button label between Save and Close, and closing while
 * dirty asks the usual save question, where only Cancel has an effect.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrameFen
{
    public class LicensInfo : Form, IDesignForm
    {
        private TabControl _TabCtrl = null;
        private TabPage _TabPag = null;
        private bool _IsDirty = false;

        private System.ComponentModel.IContainer components = null;
        private Button bntClose;
        private TextBox textBox1;

        public LicensInfo()
        {
            InitializeComponent();
            this.textBox1.Text = MainForm.licenseInfo.ToString();
            // Assigning rather than adding replaces any earlier callback, so only the latest
            // LicensInfo instance is refreshed.
            MainForm.licenseInfo.LicenseChange = new MyCallbackFunction(DumpProperties);
        }
        /// <summary>
        /// Runs through LicenseChange. Demo licenses enable the delete-license item, and every
        /// other type disables it.
        /// </summary>
        private void DumpProperties()
        {
            if (MainForm.menuItemDelLicFile != null)
            {
                MainForm.menuItemDelLicFile.Enabled = MainForm.licenseInfo.LicenseType == VelnelinDataObjects.LicenseType.Demo;                
            }
            this.textBox1.Text = MainForm.licenseInfo.ToString();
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
        /// Besides the tab star, the single button reads Save while dirty and Close otherwise. Its
        /// handler closes the form in both cases.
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
                    this.bntClose.Text = "Save";
                }
                else
                {
                    if (_TabCtrl != null)
                    {
                        _TabPag.Renametablabel(_TabPag.TabIndex, (_TabPag.Text.Substring(0, 1) != "*") ? _TabPag.Text : _TabPag.Text.Substring(1));
                    }
                    this.bntClose.Text = "Close";
                }
            }
        }

        /// <summary>
        /// In the "Play" state only the license item is enabled, Save follows IsDirty, and open and
        /// delete-archive stay disabled. Otherwise all four items are off.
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
                        MainForm.menuItemOpen.Enabled = false;
                    }

                    if (MainForm.menuItemSave != null)
                    {
                        MainForm.menuItemSave.Enabled = IsDirty;
                    }

                    if (MainForm.menuItemDeleteArchve != null)
                    {
                        MainForm.menuItemDeleteArchve.Enabled = false;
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
        /// Yes and No both let the form close without saving anything here; only Cancel keeps it
        /// open.
        /// </summary>
        private void LicensInfo_Closeing(object sender, FormClosingEventArgs e)
        {
            
            if (IsDirty == true)
            {
                DialogResult result = MessageBox.Show(
                    "Configuration has been changed.\r\n" +
                    "Do you want to save the changes to the Database Z8?\r\n\r\n" +
                    "Select yes to update the Database Z8.\r\n" + 
                    "Select no if you do not wish to save changes.\r\n" + 
                    "Select cancel to return.",velnelin.thickclient.integrationserver.Globals.ToolName,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button3);

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }
        
        }
        #endregion

        private void bntClose_Click(object sender, EventArgs e)
        {
            Close();
        }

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
            this.bntClose = new Button();
            this.textBox1 = new TextBox();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBox1.Location = new Point(12, 12);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Size = new Size(460, 300);
            this.textBox1.TabIndex = 0;
            // 
            // bntClose
            // 
            this.bntClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.bntClose.Location = new Point(397, 322);
            this.bntClose.Name = "bntClose";
            this.bntClose.Size = new Size(75, 23);
            this.bntClose.TabIndex = 1;
            this.bntClose.Text = "Close";
            this.bntClose.UseVisualStyleBackColor = true;
            this.bntClose.Click += new EventHandler(this.bntClose_Click);
            // 
            // LicensInfo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 357);
            this.Controls.Add(this.bntClose);
            this.Controls.Add(this.textBox1);
            this.Name = "LicensInfo";
            this.Text = "License Information";
            this.FormClosing += new FormClosingEventHandler(this.LicensInfo_Closeing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
