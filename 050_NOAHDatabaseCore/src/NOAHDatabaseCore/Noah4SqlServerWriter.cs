/*
 * Implements INoah4Writer for a SQL Server target. Each migrated record kind has its own Put
 * method: users, user setups, clients, sessions, actions, action references, client setups,
 * unbound actions and their references, eTona preferences and patient numbering. Beside these are
 * preparation, finishing, database creation, reseeding and size queries. Each instance keeps the
 * login name and password, a connection string, a save-mode flag with its own connection, a stack
 * of table names that have IDENTITY_INSERT on, and a blob size above which data is written
 * compressed. Private helpers cover the data source, the login account, the provider,
 * database-and-owner naming and switching IDENTITY_INSERT.
 */
using System.Data.Sql;
using System.Data.SqlClient;
using System.Security.Principal;
using NoahDatabase;
using System.Collections.Generic;
using PRIVEVEX.Noah.CommonUtil;
using NoahDatabaseCommon;
using NoahSystemCS_SharedLib;

namespace NoahDatabaseCore
{
    public class Noah4SqlServerWriter : INoah4Writer
    {
        private string m_szNOAH_User;
        private string m_szPassword;
        private string ConnectionString;

        private bool IsSaveMode = false;

        private SqlConnection SaveConnection;
        /// <summary>
        /// List of tablenames where IDENTITY_INSERT is on
        /// </summary>
        private Stack<string> IdentityInsertTableNames;

        private int CompressBlobAboveSize; //Only write data into compressed format if the Blob is greater than this size

        public bool IdentityInsertOn { get { return true; } set { } }

        public Noah4SqlServerWriter()
	    {

	    }

        public void DeleteAndCompact()
        {

        }

        /// <summary>
        /// The property is private, so the connection is handed out and replaced only from inside
        /// this class.
        /// </summary>
        private SqlConnection Connection
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        private string PutInDatabaseAndOwner(string instr)
        {
            return null;
        }

        /// <summary>
        /// SQL Server allows IDENTITY_INSERT ON for only one table per session at a time.
        /// SetIdentityInsertOff takes no table name, so any name it needs can come only from this
        /// instance's state, such as the IdentityInsertTableNames stack.
        /// </summary>
        private void SetIdentityInsertOn(string tablename)
        {
        }

        private void SetIdentityInsertOff()
        {
        }

        private string GetDataSource(string servername)
        {
            return null;
        }

        private string GetLoginAccount(bool UseSqlAuthentication)
        {
            return null;
        }

        /// <summary>
        /// Because provider is passed by ref, the method can read the caller's value on entry and
        /// can also replace the caller's variable.
        /// </summary>
        private void GetProvider(ref string provider, bool bUseSqlAuthentication)
        {
        }


        public void PrepareWriter()
        {

        }

        public bool HasDatabaseAlreadyData { get { return true; } }

        public void PutUser(UserMigrate user)
        {
        }


        public void PutUserSetup(UserSetupMigrate usersetup)
        {
        }

        public void PutClient(Noah4Patient client)
        {
        }

        public void PutSession(SessionMigrate session)
        {
        }

        public void PutAction(ActionMigrate action)
        {
        }

        public void PutActionReference(ActionReferenceMigrate actionreference)
        {
        }

        public void PutClientSetup(ClientSetupMigrate clientsetup)
        {
        }

        public void PutUnBoundAction(UnboundActionMigrate unboundaction)
        {
        }

        public void PutUnBoundActionReference(UnBoundActionReferenceMigrate unboundactionreference)
        {
        }

        public void PuteTonaPreferences(eTonaPreferencesMigrate etonapreference)
        {
        }

        /// <summary>
        /// The numbering setting arrives here as a bool; the private IsAutoPatientNumbering reads
        /// it back.
        /// </summary>
        public void PutPatientNumbering(bool IsAutoNumbering)
        {
        }

        private bool IsAutoPatientNumbering()
        {
            return true;
        }

        /// <summary>
        /// This private variant takes an explicit value, whereas the public ReseedTable takes only
        /// the table name and the ID column name.
        /// </summary>
        private void ReseedTable2Value(string tablename, string IDname, int value)
        {
        }


        public void ReseedTable(string tablename, string IDname)
        {
        }


        private void ReseedPatientTable()
        {
        }


        public void FinishWriter()
        {
        }


        public void CreateDatabase()
        {
        }

        public void PutMigrationData(IUserSettings settings)
        {
        }

        //The max (new) DB size for the migration step (passed to the DB object)
        public double MaxDatabaseSize
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Get the amount of free diskspace on the disk where the DB is located (for MDF and LDF files)
        /// </summary>
        public double DatabaseSizeFreeDiskSpace
        {
            get
            {
                return 0;
            }
        }

        public double SpaceFactor
        {
            get
            {
                return 0;
            }
        }

    }
}
