/*
 * Archives and restores inbox rows. Archive asks for a folder and writes a header plus one
 * comma-separated line per row to DeletedInboxData.xml there. The rows are those whose ids
 * InboxData.SelectIDs returns between DateTime.MinValue and the picked date, and each row is
 * deleted from the database right after its line is written. Restore reads such a file back into
 * Inbox objects and reinserts each one through the database layer. Inbox formats and parses these
 * lines, and InboxLog formats inbox log rows in the same style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using NOAHBSIntegServerDBCore;
using System.ComponentModel.Design;
using velnelin.thickclient.integrationserver;

namespace DrameFen
{
    public class DeleteArchiveForm : Form, IDesignForm
    {
        private TabControl tabCtrl = null;
        private TabPage tabPag = null;
        private List<Inbox> _InboxList;
        /// <summary>
        /// Filled by QueryInboxLogData and read by DeleteFromDb, so the query has to run first.
        /// </summary>
        private InboxLog[] _InboxListLog;

        private System.ComponentModel.IContainer components = null;
        private Button bntClose;
        private Label label1;
        private DateTimePicker dateTimePicker1;
        private Button bntRestore;
        private Button bntArchive;
        private GroupBox groupBox1;
        private FolderBrowserDialog folderBrowserDialog1;
        private OpenFileDialog openFileDialog1;
     
        public DeleteArchiveForm()
        {
            InitializeComponent();
           
        }

        private void bntClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region IDesignForm implementation
        /// <summary>
        /// Setting the page subscribes DeleteAchiveForm_Activated to the page's GotFocus event.
        /// </summary>
        public TabPage TabPag
        {
            get
            {
                return tabPag;
            }
            set
            {
                tabPag = value;
                tabPag.GotFocus += new EventHandler(DeleteAchiveForm_Activated);
     
            }
        }

        public TabControl TabCtrl
        {
            set
            {
                tabCtrl = value;
            }
        }

   

        private void DeleteArchiveForm_Closing(object sender, FormClosingEventArgs e)
        {
                   
        }

            /// <summary>
            /// Unlike the editing forms, this handler always disables Save, and both branches also
            /// select this form's tab. In the non-"Play" branch the license and open items are used
            /// without a null check, so they must exist.
            /// </summary>
            private void DeleteAchiveForm_Activated(object sender, EventArgs e)
            {

                if (tabPag != null)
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
                        MainForm.menuItemSave.Enabled = false;
                    }

                    if (MainForm.menuItemDeleteArchve != null)
                    {
                        MainForm.menuItemDeleteArchve.Enabled = true;
                    }

                    tabCtrl.SelectedTab = tabPag;
                }
                else
                {
                    MainForm.menuItemLicFile.Enabled = false;
                    MainForm.menuItemOpen.Enabled = false;

                    if (MainForm.menuItemSave != null)
                    {
                        MainForm.menuItemSave.Enabled = false;
                    }

                    if (MainForm.menuItemDeleteArchve != null)
                    {
                        MainForm.menuItemDeleteArchve.Enabled = false;
                    }

                    tabCtrl.SelectedTab = tabPag;
                }                
            }
        }

        /// <summary>
        /// Archiving runs only when a folder was chosen and that folder exists.
        /// </summary>
        private void bntArchive_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.ShowNewFolderButton = true;
            if ((folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK) &&
                (!string.IsNullOrEmpty(folderBrowserDialog1.SelectedPath)) &&
                (Directory.Exists(folderBrowserDialog1.SelectedPath)))
            {
                SaveInBoxData(folderBrowserDialog1.SelectedPath);
            }
        }

        /// <summary>
        /// Deletes each log row loaded by QueryInboxLogData by its ID. If the query has not run,
        /// _InboxListLog is null and the loop throws.
        /// </summary>
        private void DeleteFromDb()
        {
            foreach (InboxLog data in _InboxListLog)
            {
                InboxLogData.Delete(data.ID);
            }
        }

        /// <summary>
        /// Ids for which SelectById returns null are neither written nor deleted. Despite the .xml
        /// name, the content is comma-separated lines, which bntRestore_Click reads back.
        /// </summary>
        private void SaveInBoxData(string path)
        {
            // StreamWriter overwrites an existing file of this name in the chosen folder.
            using (TextWriter tw = new StreamWriter(String.Format(@"{0}\DeletedInboxData.xml", path)))
            {
                tw.WriteLine("ID, BusinessSystemUserID, TransmissionID, LMOD, Trigger_Flag, Import_Type, Data");
                List<Int32> ids = InboxData.SelectIDs(DateTime.MinValue, dateTimePicker1.Value);
                foreach (Int32 id in ids)
			    {
                    Inbox inbox = InboxData.SelectById(id, dateTimePicker1.Value);
                    if (inbox != null)
                    {
                        tw.WriteLine(inbox.GetDataInCSVFormat());
                        InboxData.Delete(id);
                    }
			    }
            
             
            }
        }

        /// <summary>
        /// Writes log rows in the same line style to DeletedInboxLogData.xml, without deleting
        /// anything.
        /// </summary>
        private void SaveInBoxLogData(string path)
        {
            using (TextWriter tw = new StreamWriter(String.Format(@"{0}\DeletedInboxLogData.xml", path)))
            {
                tw.WriteLine("ID, InboxID, BSPatientID1, BSPatientID2, LMOD, Status, ReturnCode, Exception, BusinessSystemUserID, ErrorData, File");
                List<Int32> ids = InboxLogData.SelectIDs(DateTime.MinValue, dateTimePicker1.Value);
                foreach (Int32 id in ids)
                {
                    InboxLog inbox = InboxLogData.SelectById(id);
                    if (inbox != null)
                    {
                        tw.WriteLine(inbox.GetDataInCSVFormat());
                    }
                }
            }
        }

        /// <summary>
        /// Loads the log rows between DateTime.MinValue and the picked date for DeleteFromDb.
        /// </summary>
        private void QueryInboxLogData()
        {
            _InboxListLog = InboxLogData.SelectMultiple(DateTime.MinValue, dateTimePicker1.Value);
                                                 
        }

        private void QueryInboxData()
        {
        }

        /// <summary>
        /// The first line is skipped as the header. Each remaining row is inserted through the
        /// stored procedure with user ID, transmission ID, data and import type only. ID, LMOD and
        /// Trigger_Flag are not sent.
        /// </summary>
        private void bntRestore_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<Inbox> list = new List<Inbox>();
                using (StreamReader sr = new StreamReader(openFileDialog1.FileName))
                {
                string strLine = string.Empty;
                int counter = 0;
                // counter counts rows, not physical lines, because continuation lines are read
                // inside the row. This lets the header skip work even after a multi-line row.
                while ((strLine = sr.ReadLine()) != null)
                {
                    counter++;
                    if (counter > 1)
                    {
                        // A line break inside the quoted data leaves its quotes unbalanced; the row
                        // goes on over the following lines until they balance again.
                        string next;
                        // For example, a row whose data holds a line break ends its first line
                        // with "a and a single quote. Splitting on quotes then gives 2 pieces,
                        // which is even, so the row continues. The next line b" adds the closing
                        // quote, giving 3 pieces, which is odd, so the row is complete.
                        while (strLine.Split('"').Length % 2 == 0 && (next = sr.ReadLine()) != null)
                        {
                            strLine += Environment.NewLine + next;
                        }
                        // Splitting on every comma also splits commas inside the data; the Inbox
                        // constructor joins pieces 6 onward back together.
                        string[] data = strLine.Split(',');
                        list.Add(new Inbox(data));
                    }
                }
                }

                foreach (Inbox inbox in list)
                {
                    // All rows are parsed before the first insert, so a malformed line stops the
                    // restore before anything is written. Inserts then run in file order.
                    new NoahBSIntegServerDblayer().PutINBOXData(inbox.BusinessSystemUserID, inbox.TransmissionID, inbox.Import_Type, inbox.Data);
                }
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
            this.bntClose = new Button();
            this.label1 = new Label();
            this.dateTimePicker1 = new DateTimePicker();
            this.bntRestore = new Button();
            this.bntArchive = new Button();
            this.groupBox1 = new GroupBox();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.openFileDialog1 = new OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 28);
            this.label1.Name = "label1";
            this.label1.Size = new Size(104, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Archive data before:";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new Point(130, 24);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new Size(200, 20);
            this.dateTimePicker1.TabIndex = 1;
            // 
            // bntArchive
            // 
            this.bntArchive.Location = new Point(174, 58);
            this.bntArchive.Name = "bntArchive";
            this.bntArchive.Size = new Size(75, 23);
            this.bntArchive.TabIndex = 2;
            this.bntArchive.Text = "Archive";
            this.bntArchive.UseVisualStyleBackColor = true;
            this.bntArchive.Click += new EventHandler(this.bntArchive_Click);
            // 
            // bntRestore
            // 
            this.bntRestore.Location = new Point(255, 58);
            this.bntRestore.Name = "bntRestore";
            this.bntRestore.Size = new Size(75, 23);
            this.bntRestore.TabIndex = 3;
            this.bntRestore.Text = "Restore";
            this.bntRestore.UseVisualStyleBackColor = true;
            this.bntRestore.Click += new EventHandler(this.bntRestore_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.dateTimePicker1);
            this.groupBox1.Controls.Add(this.bntArchive);
            this.groupBox1.Controls.Add(this.bntRestore);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(345, 95);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Inbox data";
            // 
            // bntClose
            // 
            this.bntClose.Location = new Point(282, 117);
            this.bntClose.Name = "bntClose";
            this.bntClose.Size = new Size(75, 23);
            this.bntClose.TabIndex = 1;
            this.bntClose.Text = "Close";
            this.bntClose.UseVisualStyleBackColor = true;
            this.bntClose.Click += new EventHandler(this.bntClose_Click);
            // 
            // DeleteArchiveForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(369, 152);
            this.Controls.Add(this.bntClose);
            this.Controls.Add(this.groupBox1);
            this.Name = "DeleteArchiveForm";
            this.Text = "Delete / Archive";
            this.FormClosing += new FormClosingEventHandler(this.DeleteArchiveForm_Closing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// One inbox row as it is written to and read from the archive file.
    /// </summary>
    internal class Inbox
    {

        #region Private Members
        private Int32 _ID = 0;
        String _BusinessSystemUserID = string.Empty;
        Int32 _TransmissionID = 0;
        DateTime _LMOD = new DateTime();
        Boolean _Trigger_Flag = false;
        String _Import_Type = string.Empty;
        String _Data = string.Empty;
        #endregion

        #region Constructor
        public Inbox(Int32 id, String businessSystemUserID, Int32 transmissionID,
        DateTime lMOD, Boolean trigger_Flag, String import_Type, String data)
        {
            _ID = id;
            _BusinessSystemUserID = businessSystemUserID;
            _TransmissionID = transmissionID;
            _LMOD = lMOD;
            _Trigger_Flag = trigger_Flag;
            _Import_Type = import_Type;
            _Data = data;
        }
        #endregion

        /// <summary>
        /// Field order: 0 ID, 1 user ID, 2 transmission ID, 3 LMOD, 4 trigger flag, 5 import type,
        /// and 6 onward data. Text fields drop the leading space left by the ", " separator.
        /// </summary>
        public Inbox(string[] data)
        {
            // Int32.Parse, DateTime.Parse and Boolean.Parse accept the leading space after ", ",
            // so only the text fields need StripSeparatorSpace. Malformed values throw, and fewer
            // than six pieces throw IndexOutOfRangeException.
            ID = Int32.Parse(data[0]);
            _BusinessSystemUserID = StripSeparatorSpace(data[1]);
            _TransmissionID = Int32.Parse(data[2]);
            // DateTime.Parse uses the current culture, so the file must be read under the same
            // culture that LMOD.ToString() wrote it with.
            _LMOD = DateTime.Parse(data[3]);
            _Trigger_Flag = Boolean.Parse(data[4]);
            _Import_Type = StripSeparatorSpace(data[5]);
            // Pieces are joined with commas again, e.g. pieces "a" and "b" become "a,b"; the
            // surrounding quotes are removed and doubled inner quotes are undone.
            if (data.Length > 6)
            {
                string joined = StripSeparatorSpace(string.Join(",", data, 6, data.Length - 6));
                // The length check stops a lone quote character from being cut to a negative
                // length.
                if (joined.Length >= 2 && joined.StartsWith("\"") && joined.EndsWith("\""))
                {
                    joined = joined.Substring(1, joined.Length - 2);
                }
                _Data = joined.Replace("\"\"", "\"");
            }
        }

        /// <summary>
        /// Removes only one leading space, so "  x" becomes " x".
        /// </summary>
        private static string StripSeparatorSpace(string value)
        {
            return value.StartsWith(" ") ? value.Substring(1) : value;
        }

        #region Public Attributes
        /// <summary>
        /// ID is the only settable property; the others are read-only after construction.
        /// </summary>
        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public String BusinessSystemUserID
        {
            get { return _BusinessSystemUserID; }
        }
        public Int32 TransmissionID
        {
            get { return _TransmissionID; }
        }
        public DateTime LMOD
        {
            get { return _LMOD; }
        }
        public Boolean Trigger_Flag
        {
            get { return _Trigger_Flag; }
        }
        public String Import_Type
        {
            get { return _Import_Type; }
        }
        public String Data
        {
            get { return _Data; }
        }
        #endregion
        /// <summary>
        /// The data field is quoted with inner quotes doubled, which the string[] constructor
        /// undoes. For example, ID 5, user u1, transmission 7, flag True, type T and data say "hi"
        /// give: 5, u1, 7, then LMOD, True, T, "say ""hi""". LMOD uses the current culture's
        /// default format.
        /// </summary>
        public string GetDataInCSVFormat()
        {
            
            return String.Format("{0}, {1}, {2}, {3}, {4}, {5}, \"{6}\"", _ID,
                        _BusinessSystemUserID, _TransmissionID, _LMOD.ToString(), _Trigger_Flag, _Import_Type, _Data.Replace("\"","\"\""));
            

        }
    }

    /// <summary>
    /// One inbox log row. It is only formatted for output here and has no parsing constructor.
    /// </summary>
    internal class InboxLog
    {
           #region Private Members
        Int32 _ID = 0;
        DateTime _LMOD = new DateTime();
        Int32 _ReturnCode = 0;
        String _Status = string.Empty;
        String _Exception = string.Empty;
        String _BusinessSystemUserID = string.Empty;
        String _BSPatientID1 = string.Empty;
        String _BSPatientID2 = string.Empty;
        String _ErrorData = string.Empty;
        Int32 _IF_InboxID = 0;
        #endregion
       
        #region Constructor
        public InboxLog(Int32 id, DateTime lMOD, Int32 returnCode, String status,
        String exception, String businessSystemUserID, String bSPatientID1,
        String bSPatientID2, String errrorData, Int32 iF_InboxID)
        {
            _ID = id;
            _LMOD = lMOD;
            _ReturnCode = returnCode;
            _Status = status;
            _Exception = exception;
            _BusinessSystemUserID = businessSystemUserID;
            _BSPatientID1 = bSPatientID1;
            _BSPatientID2 = bSPatientID2;
            _ErrorData = errrorData;
            _IF_InboxID = iF_InboxID;
        }
        #endregion

        #region Public Attributes
        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public DateTime LMOD
        {
            get { return _LMOD; }
            set { _LMOD = value; }
        }
        public Int32 ReturnCode
        {
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }
        public String Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        public String Exception
        {
            get { return _Exception; }
            set { _Exception = value; }
        }
        public String BusinessSystemUserID
        {
            get { return _BusinessSystemUserID; }
            set { _BusinessSystemUserID = value; }
        }
        public String BSPatientID1
        {
            get { return _BSPatientID1; }
            set { _BSPatientID1 = value; }
        }
        public String BSPatientID2
        {
            get { return _BSPatientID2; }
            set { _BSPatientID2 = value; }
        }
        public String ErrorData
        {
            get { return _ErrorData; }
            set { _ErrorData = value; }
        }
        public Int32 IF_InboxID
        {
            get { return _IF_InboxID; }
            set { _IF_InboxID = value; }
        }
        #endregion
        /// <summary>
        /// Ten unquoted fields in the header's order, from ID through ErrorData.
        /// </summary>
        public string GetDataInCSVFormat()
        {
            return String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}", _ID,
                        _IF_InboxID, _BSPatientID1, _BSPatientID2, _LMOD.ToString(), _Status, _ReturnCode, _Exception, _BusinessSystemUserID, _ErrorData);
        }
    }
}
