using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using NHAStructures;
using NoahSystemCS_SharedLib;

namespace Noah4_Nha_importer
{
    /// <summary>
    /// The importer's window: the .nha file, the target database (the server's SQL Server Compact
    /// database or the SQL Server of the NOAHDatabaseCoreConnectionString setting), what to do
    /// with patients the database has, then Import.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TextBox txtNhaFile = new TextBox();
        private readonly RadioButton rbSqlCe = new RadioButton();
        private readonly RadioButton rbSqlServer = new RadioButton();
        private readonly TextBox txtConnection = new TextBox();
        private readonly ComboBox cbOption = new ComboBox();
        private readonly CheckBox chkDeleteFirst = new CheckBox();
        private readonly Button btnImport = new Button();
        private readonly ProgressBar progress = new ProgressBar();
        private readonly ListBox lstLog = new ListBox();

        public MainForm()
        {
            Text = "Noah 4 NHA importer";
            ClientSize = new Size(560, 400);
            Button btnBrowse = new Button { Text = "...", Location = new Point(510, 10), Size = new Size(40, 23) };
            btnBrowse.Click += OnBrowse;
            txtNhaFile.SetBounds(100, 11, 400, 23);
            rbSqlCe.Text = "SQL Server Compact: " + CoreUtil.ServerSettings.Instance.GetNoahDatabaseFolder();
            rbSqlCe.SetBounds(10, 45, 540, 23);
            rbSqlCe.Checked = true;
            rbSqlServer.Text = "SQL Server:";
            rbSqlServer.SetBounds(10, 75, 90, 23);
            txtConnection.SetBounds(100, 75, 450, 23);
            txtConnection.Text = Properties.Settings.Default.NOAHDatabaseCoreConnectionString;
            txtConnection.ReadOnly = true;
            cbOption.DropDownStyle = ComboBoxStyle.DropDownList;
            cbOption.Items.AddRange(new object[] { NativeImportOptions.New, NativeImportOptions.Replace, NativeImportOptions.Merge, NativeImportOptions.Skip });
            cbOption.SelectedIndex = 0;
            cbOption.SetBounds(100, 107, 150, 23);
            chkDeleteFirst.Text = "Empty the database first";
            chkDeleteFirst.SetBounds(270, 107, 280, 23);
            btnImport.Text = "Import";
            btnImport.SetBounds(10, 140, 90, 25);
            btnImport.Click += OnImport;
            progress.SetBounds(110, 141, 440, 23);
            lstLog.SetBounds(10, 175, 540, 215);
            Controls.AddRange(new Control[]
            {
                new Label { Text = "NHA file:", Location = new Point(10, 14), AutoSize = true }, txtNhaFile, btnBrowse, rbSqlCe, rbSqlServer,
                txtConnection, new Label { Text = "Existing patients:", Location = new Point(10, 110), AutoSize = true }, cbOption, chkDeleteFirst,
                btnImport, progress, lstLog
            });
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "NHA files (*.nha)|*.nha|All files (*.*)|*.*" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    txtNhaFile.Text = dlg.FileName;
            }
        }

        private void OnImport(object sender, EventArgs e)
        {
            btnImport.Enabled = false;
            lstLog.Items.Clear();
            try
            {
                NoahDatabaseIF db = rbSqlCe.Checked ? (NoahDatabaseIF)new NoahDatabaseCe() : new NoahDatabase();
                int n = ImportFile(txtNhaFile.Text, db, (NativeImportOptions)cbOption.SelectedItem, chkDeleteFirst.Checked, (current, total, text) =>
                {
                    progress.Maximum = Math.Max(total, 1);
                    progress.Value = Math.Min(current, progress.Maximum);
                    lstLog.Items.Add(text);
                    Application.DoEvents();
                });
                lstLog.Items.Add(string.Format("{0} patients imported", n));
            }
            catch (Exception ex)
            {
                log4net.l.log.Error("Import failed", ex);
                lstLog.Items.Add(ex.Message);
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnImport.Enabled = true;
            }
        }

        /// <summary>
        /// Imports every patient of the NHA file into the database, after the users of its user
        /// section. A patient whose number the database has is handled as options says (Replace,
        /// Merge, Skip); other patients are added. Returns the number of patients read.
        /// </summary>
        internal static int ImportFile(string nhaFile, NoahDatabaseIF db, NativeImportOptions options, bool deleteFirst, Action<int, int, string> report)
        {
            int lcid = CultureInfo.CurrentCulture.LCID;
            db.Initialize();
            try
            {
                if (deleteFirst)
                    db.DeleteAndCompact();
                Dictionary<string, int> existing = new Dictionary<string, int>();
                foreach (Noah4Patient p in db.GetPatients())
                {
                    if (!string.IsNullOrEmpty(p.PatientNo))
                        existing[p.PatientNo] = p.ID;
                }
                using (NHA_Reader reader = new NHA_Reader(nhaFile))
                using (Nha_Handler handler = new Nha_Handler(db))
                {
                    if (reader.rootsection.UserOffset != 0)
                    {
                        string[] users;
                        handler.GetUserListFromXMLFromSafeArray(reader.ReadBlob(reader.rootsection.UserOffset), out users);
                        foreach (string u in users)
                        {
                            if (!db.HasUser(u))
                                db.PutUser(u);
                        }
                    }
                    byte[] directory = reader.ReadBlob(reader.rootsection.PatientDirectoryOffset) ?? new byte[0];
                    int total = directory.Length / PatientSectionClientInfo.Size;
                    for (int i = 0; i < total; i++)
                    {
                        PatientSectionClientInfo ci = NHA_Reader.GetClientInfo(ref directory, i);
                        int forced = 0;
                        if (options != NativeImportOptions.New && !string.IsNullOrEmpty(ci.PatientNo))
                            existing.TryGetValue(ci.PatientNo, out forced);
                        string first, last, clientno;
                        int actions;
                        handler.ImportXmlFromSafeArray(reader.ReadBlob(ci.FileOffset), forced == 0 ? NativeImportOptions.New : options, forced, null,
                            out first, out last, out clientno, out actions, lcid, lcid);
                        if (report != null)
                            report(i + 1, total, forced != 0 && options == NativeImportOptions.Skip
                                ? string.Format("{0} {1} ({2}): skipped", ci.FirstName, ci.LastName, ci.PatientNo)
                                : string.Format("{0} {1} ({2}): {3} actions", first, last, clientno, actions));
                    }
                    return total;
                }
            }
            finally
            {
                db.Uninitialize();
            }
        }
    }
}
