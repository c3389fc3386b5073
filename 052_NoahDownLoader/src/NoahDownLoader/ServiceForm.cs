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
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows who runs the service and whether the update server answers.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string answer;
            try
            {
                using (NoahWebUpdateInterfaceClient client = new NoahWebUpdateInterfaceClient())
                {
                    answer = "Update server running: " + client.IsUpAndRunning();
                }
            }
            catch (Exception ex)
            {
                answer = "Update server not reached: " + ex.Message;
            }
            MessageBox.Show(WindowsIdentity.GetCurrent().Name + "\n" + answer, Text);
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
            this.components = new System.ComponentModel.Container();
            this.btnClose = new Button();
            this.button1 = new Button();
            this.SuspendLayout();
            this.button1.Location = new System.Drawing.Point(12, 12);
            this.button1.Size = new System.Drawing.Size(150, 23);
            this.button1.Text = "Update server";
            this.button1.Click += new EventHandler(this.button1_Click);
            this.btnClose.Location = new System.Drawing.Point(168, 12);
            this.btnClose.Size = new System.Drawing.Size(100, 23);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.ClientSize = new System.Drawing.Size(280, 47);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnClose);
            this.Text = "Noah download service";
            this.ResumeLayout(false);
        }
    }
}
