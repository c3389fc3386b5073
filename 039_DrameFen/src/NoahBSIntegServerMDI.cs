using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using NOAHBSIntegServerDBCore;
using VelnelinDataObjects;

namespace velnelin.thickclient.integrationserver
{
    public static class Globals
    {
        public static string ToolName = "Integration Server Configuration Tool";

        public static string ToolDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// The licence bundle (appSettings "LicenseLocation", relative to the tool's folder); its licence
        /// files are unpacked beside it.
        /// </summary>
        public static string LicenseLocation = Path.Combine(ToolDirectory, ConfigurationManager.AppSettings["LicenseLocation"] ?? Path.Combine("Licence", "Licence.dat"));
    }
}

namespace DrameFen
{
    internal static class DataAccess
    {
        /// <summary>
        /// The bytes of a text of hexadecimal digit pairs ("3C3F" gives 0x3C 0x3F); white space is skipped.
        /// </summary>
        internal static byte[] ByteArrayFromStringHex(string hex)
        {
            hex = string.Concat(hex.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return result;
        }
    }

    public class NoahBSIntegServerCFG
    {
        private static readonly NoahBSIntegServerCFG instance = new NoahBSIntegServerCFG();

        public static NoahBSIntegServerCFG getInstance()
        {
            return instance;
        }

        /// <summary>
        /// Logging as the tool's configuration file sets it (log4net section).
        /// </summary>
        public void initLogger()
        {
            log4net.Config.XmlConfigurator.Configure();
        }
    }

    /// <summary>
    /// A form shown on a tab of the main window.
    /// </summary>
    public interface IDesignForm
    {
        TabPage TabPag { get; set; }
        TabControl TabCtrl { set; }
    }

    /// <summary>
    /// The tabs of the main window; it knows the window and the form on the active tab.
    /// </summary>
    public class DesignPanel : TabControl
    {
        public Form MainForm { get; set; }
        public Form ActiveDesignForm { get; set; }
    }

    internal static class TabPageExtensions
    {
        internal static void Renametablabel(this TabPage page, int index, string text)
        {
            page.Text = text;
        }
    }

    /// <summary>
    /// What the forms on the tabs reach of the main window: its menu items, tabs, play/pause button and
    /// the licence.
    /// </summary>
    public class MainForm : Form
    {
        public static ToolStripMenuItem menuItemOpen;
        public static ToolStripMenuItem menuItemSave;
        public static ToolStripMenuItem menuItemLicFile;
        public static ToolStripMenuItem menuItemDelLicFile;
        public static ToolStripMenuItem menuItemDeleteArchve;
        public static DesignPanel DockPanel;
        public static LicenseInfo licenseInfo = new LicenseInfo();
        public static bool isLicensed;
        public ToolStripButton playPauseButton;
    }

    /// <summary>
    /// The tool's window: each configuration of the integration server opens on a tab. Configurations are
    /// edited while the play/pause button shows "Play"; "Pause" locks them. Without a licence nothing opens.
    /// </summary>
    public class NoahBSIntegServerMDI : MainForm
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NoahBSIntegServerMDI));
        private readonly ToolStripMenuItem menuConfiguration = new ToolStripMenuItem("&Configuration");

        public NoahBSIntegServerMDI()
        {
            Text = velnelin.thickclient.integrationserver.Globals.ToolName;
            ClientSize = new Size(800, 600);
            DockPanel = new DesignPanel { Dock = DockStyle.Fill, MainForm = this };
            DockPanel.SelectedIndexChanged += (s, e) => DockPanel.ActiveDesignForm = DockPanel.SelectedTab == null ? null : (Form)DockPanel.SelectedTab.Controls[0];

            menuItemOpen = new ToolStripMenuItem("&Open backup...", null, (s, e) => { if (DockPanel.ActiveDesignForm is ConfigurationForm) ((ConfigurationForm)DockPanel.ActiveDesignForm).OpenBackup(); });
            menuItemSave = new ToolStripMenuItem("&Save and close", null, (s, e) => { if (DockPanel.ActiveDesignForm != null) DockPanel.ActiveDesignForm.Close(); });
            menuItemDeleteArchve = new ToolStripMenuItem("&Delete / archive inbox...", null, (s, e) => ShowDesignForm(new DeleteArchiveForm()));
            menuItemLicFile = new ToolStripMenuItem("&Licence file...", null, (s, e) => ChooseLicence());
            menuItemDelLicFile = new ToolStripMenuItem("Delete licence file", null, (s, e) => DeleteLicence());
            ToolStripMenuItem menuFile = new ToolStripMenuItem("&File");
            menuFile.DropDownItems.AddRange(new ToolStripItem[] { menuItemOpen, menuItemSave, menuItemDeleteArchve, new ToolStripSeparator(), menuItemLicFile, menuItemDelLicFile, new ToolStripSeparator(), new ToolStripMenuItem("E&xit", null, (s, e) => Close()) });

            foreach (ConfigurationType type in Enum.GetValues(typeof(ConfigurationType)))
            {
                ConfigurationType configurationType = type;
                menuConfiguration.DropDownItems.Add(type.ToString(), null, (s, e) => ShowDesignForm(new ConfigurationForm(configurationType) { Text = configurationType.ToString() }));
            }
            menuConfiguration.DropDownItems.Add("Custom metadata assembly...", null, (s, e) => ShowDesignForm(new CustomMetaDataControlConfigForm()));

            ToolStripMenuItem menuHelp = new ToolStripMenuItem("&Help");
            menuHelp.DropDownItems.Add("&Licence information", null, (s, e) => ShowDesignForm(new LicensInfo()));
            menuHelp.DropDownItems.Add("&About", null, (s, e) => new AboutBox().ShowDialog(this));

            MenuStrip menu = new MenuStrip();
            menu.Items.AddRange(new ToolStripItem[] { menuFile, menuConfiguration, menuHelp });
            playPauseButton = new ToolStripButton("Play", null, (s, e) => { playPauseButton.Text = playPauseButton.Text == "Play" ? "Pause" : "Play"; EnableMenus(); });
            ToolStrip tools = new ToolStrip();
            tools.Items.Add(playPauseButton);

            Controls.Add(DockPanel);
            Controls.Add(tools);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Load += (s, e) => InitializeLicence();
        }

        private void InitializeLicence()
        {
            try
            {
                new LicensMgr().Initialize();
            }
            catch (Exception e)
            {
                log.Error("Licence", e);
                MessageBox.Show(this, e.Message, velnelin.thickclient.integrationserver.Globals.ToolName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            EnableMenus();
        }

        private void EnableMenus()
        {
            bool editable = isLicensed && playPauseButton.Text == "Play";
            menuConfiguration.Enabled = editable;
            menuItemOpen.Enabled = editable && DockPanel.ActiveDesignForm is ConfigurationForm;
            menuItemSave.Enabled = editable && DockPanel.ActiveDesignForm != null;
            menuItemDeleteArchve.Enabled = editable;
            menuItemDelLicFile.Enabled = licenseInfo.LicenseType == LicenseType.Demo && File.Exists(licenseInfo.LicensLocation);
        }

        private void ShowDesignForm(Form form)
        {
            TabPage page = new TabPage(form.Text);
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            page.Controls.Add(form);
            DockPanel.TabPages.Add(page);
            ((IDesignForm)form).TabCtrl = DockPanel;
            ((IDesignForm)form).TabPag = page;
            form.FormClosed += (s, e) => { DockPanel.Focus(); DockPanel.TabPages.Remove(page); if (DockPanel.SelectedTab != null) { DockPanel.SelectedTab.Show(); DockPanel.SelectedTab.Focus(); } };
            form.Show();
            DockPanel.SelectedTab = page;
            DockPanel.ActiveDesignForm = form;
            EnableMenus();
        }

        private void ChooseLicence()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    velnelin.thickclient.integrationserver.Globals.LicenseLocation = dialog.FileName;
                    InitializeLicence();
                }
            }
        }

        private void DeleteLicence()
        {
            File.Delete(licenseInfo.LicensLocation);
            isLicensed = false;
            EnableMenus();
        }

        /// <summary>
        /// Each open form is closed first, so each asks whether to save its changes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (TabPage page in DockPanel.TabPages.Cast<TabPage>().ToList())
            {
                ((Form)page.Controls[0]).Close();
            }
            base.OnFormClosing(e);
        }
    }
}
