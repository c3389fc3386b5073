using System;
using System.Security.Principal;
using System.Windows.Forms;
using NoahDownLoader.ServiceReference2;

namespace NoahDownLoader
{
    public class ServiceForm : Form
    {
        private System.ComponentModel.IContainer components;

        private Button btnClose;
        private Button button1;

        public ServiceForm()
        {
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }
    }
}
