using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace NoahNetworkTool.Tests
{
    public class SetForegroundWinTests
    {
        static string Run(params string[] args)
        {
            MethodInfo main = Assembly.Load("Privevex.Noah.SetForegroundWindow").GetType("Privevex.Noah.SetForegroundWindow.SetForegroundWin").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
                log4net.LogManager.ResetConfiguration();
            }
            return output.ToString();
        }

        [Fact]
        public void WithoutArgumentTheMissingProcessNameIsReported()
        {
            Assert.Contains("ERROR プロセス名未設定", Run());
        }

        [Fact]
        public void AProcessThatDoesNotRunIsReported()
        {
            Assert.Contains("ERROR プロセスが存在しません。プロセスを起動してください。:NoSuchProcess4711", Run("NoSuchProcess4711"));
        }
    }
}
