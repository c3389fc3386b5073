/*
 * Shows an About window: the constructor loads an embedded icon, the Loaded handler fills two
 * labels with the running assembly's name and file version, and SetFileInfo lists each plugin's
 * caption and versions in lstModules. SetFileInfo only sets a DataContext, so it does not depend
 * on the Loaded handler having run.
 */
using PRIVEVEX.Noah.CommonUtil;
using NOAHConsoleLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace NOAHConsole
{
    /// <summary>
    /// frmAbout.xaml の相互作用ロジック
    /// About情報
    /// </summary>
    public partial class frmAbout : Window
    {
        /// <summary>
        /// Holds one row of the module list: a plugin's caption, its file and product versions, and
        /// its assembly path.
        /// </summary>
        private class ModuleInfo {
            public string Caption { get; set; }
            public string FileVersion { get; set; }
            public string ProductVersion { get; set; }
            public string AssemblyFile { get; set; }
            public ModuleInfo(string caption,string fileFersion,string productVersion,string assemblyName) {
                this.Caption = caption;
                this.FileVersion = fileFersion;
                this.ProductVersion = productVersion;
                this.AssemblyFile = assemblyName;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmAbout()
        {
            InitializeComponent();

            // アイコンを設定
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // The name must match the manifest resource name exactly; a miss yields a null stream,
            // which BitmapFrame.Create rejects.
            this.Icon = BitmapFrame.Create(myAssembly.GetManifestResourceStream("NOAHConsole.Noah_blue_icon_all6.ico"));
        }
        /// <summary>
        /// 起動時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            label1.Content = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            // The version is read from the executable file on disk, not from the assembly
            // metadata, and is appended after a space to the localized caption.
            label2.Content = String.Format(Text.Get("NoahConsoleRes:ncFileVersion") + " {0}", FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
        }
        /// <summary>
        /// ファイルバージョンを設定
        /// </summary>
        public void SetFileInfo(List<PluginControl> data)
        {
            List<ModuleInfo> mData = new List<ModuleInfo>();
            FileVersionInfo versionInfo = null;
            foreach (PluginControl x in data)
            {
                // The version resource is read from the file at AssemblyFile, so that file must
                // exist.
                versionInfo = FileVersionInfo.GetVersionInfo(x.AssemblyFile);
                ModuleInfo moduleInfo = new ModuleInfo(x.Caption, versionInfo.FileVersion, versionInfo.ProductVersion, x.AssemblyFile);
                mData.Add(moduleInfo);
            }
            // Each call replaces the whole list, keeping the input order.
            lstModules.DataContext = mData;
        }
    }
}
