using System.Windows;
using log4net;
using log4net.Core;
using System.Windows.Interop;
using PRIVEVEX.Noah.CommonUtil;

namespace NOAHConsole
{
    /// <summary>
    /// App.xaml.cs の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
    }
}
