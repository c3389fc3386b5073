/*
 * A resizable window filled by a single web browser control, with a showIt property that stores
 * and returns a URI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrameFen
{
    public class DataViewer : Form
    {
        private Uri _Url = null;

        private System.ComponentModel.IContainer components = null;
        private WebBrowser webBrowser1;

        public DataViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain getter and setter; the value is null until it is set.
        /// </summary>
        public Uri showIt
        {
            set { _Url = value; }           
            get { return _Url; }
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
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(784, 561);
            this.webBrowser1.TabIndex = 0;
            // 
            // DataViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 561);
            this.Controls.Add(this.webBrowser1);
            this.Name = "DataViewer";
            this.Text = "Data Viewer";
            this.ResumeLayout(false);
        }
    }
}
