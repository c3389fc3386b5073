using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using NoahSystemCS_SharedLib;

namespace NOAHDatabaseCore
{
    /// <summary>
    /// Where the Noah database is: the section NoahDatabaseCore (add key/value entries) of the optional
    /// configuration file beside the plug-in, NoahDatabaseCore.dll.config. ConnectionString is used as it
    /// is when given; else the connection is built from Server (default (local)), Database (default
    /// Noah4), User and Password (a SQL Server login; without User the Windows login of the server) and
    /// ConnectTimeout (seconds). CommandTimeout (seconds, default 60) bounds each command.
    /// </summary>
    internal static class Settings
    {
        const string SectionName = "NoahDatabaseCore";
        internal static string ConfigurationPath = typeof(Settings).Assembly.Location + ".config";

        internal static string ConnectionString { get; private set; }
        internal static int CommandTimeout { get; private set; }

        internal static void Load()
        {
            NameValueCollection section = new NameValueCollection();
            if (File.Exists(ConfigurationPath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ConfigurationPath);
                XmlNode node = doc.DocumentElement.SelectSingleNode(SectionName);
                if (node != null)
                    section = (NameValueCollection)new NameValueSectionHandler().Create(null, null, node);
            }
            ConnectionString = section["ConnectionString"];
            if (string.IsNullOrEmpty(ConnectionString))
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = section["Server"] ?? "(local)";
                builder.InitialCatalog = section["Database"] ?? "Noah4";
                if (string.IsNullOrEmpty(section["User"]))
                {
                    builder.IntegratedSecurity = true;
                }
                else
                {
                    builder.UserID = section["User"];
                    builder.Password = section["Password"] ?? string.Empty;
                }
                int connectTimeout;
                if (int.TryParse(section["ConnectTimeout"], out connectTimeout))
                    builder.ConnectTimeout = connectTimeout;
                builder.ApplicationName = "NoahDatabaseCore";
                ConnectionString = builder.ConnectionString;
            }
            int commandTimeout;
            CommandTimeout = int.TryParse(section["CommandTimeout"], out commandTimeout) ? commandTimeout : 60;
        }
    }

    /// <summary>
    /// The login provider of each database (by DatabaseId); a database not listed signs in internally.
    /// </summary>
    internal static class AuditSettings
    {
        internal static readonly ConcurrentDictionary<int, NoahSystemCS_SharedLib.LoginProvider> LoginProvider = new ConcurrentDictionary<int, NoahSystemCS_SharedLib.LoginProvider>();
    }

    /// <summary>
    /// Secrets kept in the database (the directory account's password) are Base64 text of data protected
    /// for this machine.
    /// </summary>
    internal static class DataEncryptionTool
    {
        internal static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.LocalMachine));
        }
    }

    /// <summary>
    /// The directory user who signs in: his name and groups, the directory account the core reads the
    /// directory with (DepartmentUsername, DepartmentPassword), and his Noah user id.
    /// </summary>
    internal class CurrentUserInfo
    {
        internal string Username;
        internal List<string> Groups = new List<string>();
        internal List<RoleID> Roles = new List<RoleID>();
        internal string DepartmentUsername;
        internal string DepartmentPassword;
        internal int UserID;
    }

    /// <summary>
    /// The directory of the department (department setup ADPref): its domain, container and account.
    /// </summary>
    internal class DepartmentSettings
    {
        internal string Domain;
        internal string Container;
        internal string AdminAccount;
        internal string AdminPassword;
    }

    /// <summary>
    /// Who the core's own calls are made for: this machine and process account.
    /// </summary>
    internal class SecurityParm
    {
        internal object GetObjectBuffer()
        {
            return Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName);
        }
    }

    /// <summary>
    /// Writes a blob to a file of its own in the temporary folder, so that a notification names the file
    /// instead of carrying the data. The file stays for its reader; Dispose keeps nothing open.
    /// </summary>
    internal class BlobToFile : IDisposable
    {
        private readonly string fileName;

        internal BlobToFile(byte[] blob)
        {
            fileName = Path.Combine(Path.GetTempPath(), "NoahBlob" + Guid.NewGuid().ToString("N") + ".dat");
            File.WriteAllBytes(fileName, blob);
        }

        internal string publicDataFileName { get { return fileName; } }
        internal string privateDataFileName { get { return fileName; } }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Blobs stored compressed (CompressedPublicBlob, CompressedPrivateBlob) are zip archives of one
    /// entry, whichever library wrote them (ZipCompressionAssembly).
    /// </summary>
    internal static class BlobCompression
    {
        internal static byte[] Unpack(byte[] data)
        {
            if (data == null)
                return null;
            using (ZipInputStream zip = new ZipInputStream(new MemoryStream(data)))
            using (MemoryStream result = new MemoryStream())
            {
                if (zip.GetNextEntry() == null)
                    throw new NoaDatabaseCoreException("A compressed blob holds no data");
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }

    /// <summary>
    /// A failure of the database core (the database cannot be reached, a write is refused).
    /// </summary>
    [Serializable]
    public class NoaDatabaseCoreException : Exception
    {
        public NoaDatabaseCoreException(string message)
            : base(message)
        {
        }

        public NoaDatabaseCoreException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected NoaDatabaseCoreException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    namespace Security
    {
        internal static class SecurityTools
        {
            internal static string Base64Encode(string text)
            {
                return text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            }
        }
    }
}
