using Noah4MSSqlWriter;
using Xunit;

namespace Noah4_Nha_importer.Tests
{
    /// <summary>
    /// The SQL Server writer is not run here (no SQL Server); its connection string is made from
    /// the parameters without connecting.
    /// </summary>
    public class MSSqlWriterTests
    {
        [Fact]
        public void TheConnectionParametersMakeTheConnectionString()
        {
            MsSqlConnectionParam windows = new MsSqlConnectionParam { ServerName = "db1", InstanceName = "NOAH", DatabaseName = "NOAHDatabaseCore" };
            Assert.StartsWith(@"Data Source=db1\NOAH;Initial Catalog=NOAHDatabaseCore;Integrated Security=True;", new MSSqlWriter(windows).GetProvider(windows));

            MsSqlConnectionParam login = new MsSqlConnectionParam { ServerName = "db1", DatabaseName = "Noah", User = "noah", Password = "pw" };
            Assert.StartsWith("Data Source=db1;Initial Catalog=Noah;User ID=noah;Password=pw;", new MSSqlWriter(login).GetProvider(login));

            MsSqlConnectionParam given = new MsSqlConnectionParam { ConnectionString = "Server=x;Database=y;Integrated Security=true" };
            Assert.Equal(given.ConnectionString, new MSSqlWriter(given).GetProvider(given));
        }
    }
}
