/*
 * A fixed-size About dialog that shows the tool title with the running assembly's version number
 * and closes through its single OK button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DrameFen
{
    public class AboutBox : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Button button1;

        public AboutBox()
        {
            InitializeComponent();
            // The version comes from the executing assembly's metadata, and the \r\n puts the
            // second line of text under the title.
            label1.Text = String.Format("Integration Server Configuration Tool {0}\r\nVELNELIN Systems Corporation",
                Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // The dialog styling is applied on Load rather than in the constructor. AcceptButton
            // and CancelButton both point at OK, so Enter and Escape each close the form.
            Load += (s, e) =>
            {
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MaximizeBox = false;
                MinimizeBox = false;
                AcceptButton = button1;
                CancelButton = button1;
            };
        }

        private void button1_Click(object sender, EventArgs e)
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
            this.label1 = new Label();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(320, 48);
            this.label1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new Point(257, 70);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // AboutBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(344, 105);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Name = "AboutBox";
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
