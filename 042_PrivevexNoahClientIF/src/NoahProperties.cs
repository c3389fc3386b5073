/*
 * Holds the client and server versions, database blobs, managed database name, server machine
 * name, the license-derived values and the server type, all set once by the internal constructor.
 * It is Serializable, so remoting passes it as a copy. The properties have private setters, so
 * callers can only read them; the exception is ServerMachineName, a public field that anyone can
 * change.
 */
using System;

namespace Privevex.Noah.ClientIF
{
    [Serializable()]
    public class NoahProperties
    {
        private NoahVersion ClientVersion_;
        private int ActionConverterPackageVersion_;
        private bool? ModulesCanSetPatient_;
        private NoahVersion ServerVersion_;
        private DatabaseBlobs DatabaseBlobs_;
        private string ManagedDbName_;
        /// <summary>
        /// ServerType_ and ModulesCanSetPatient_ are nullable, so callers must handle null as well
        /// as the real values.
        /// </summary>
        private NoahServerType? ServerType_;

        public NoahVersion ClientVersion
        {
            get { return ClientVersion_; }
            private set { ClientVersion_ = value; }
        }
        public int ActionConverterPackageVersion
        {
            get { return ActionConverterPackageVersion_; }
            private set { ActionConverterPackageVersion_ = value; }
        }
        public bool? ModulesCanSetPatient
        {
            get { return ModulesCanSetPatient_; }
            private set { ModulesCanSetPatient_ = value; }
        }
        public NoahVersion ServerVersion
        {
            get { return ServerVersion_; }
            private set { ServerVersion_ = value; }
        }
        public DatabaseBlobs DatabaseBlobs
        {
            get { return DatabaseBlobs_; }
            private set { DatabaseBlobs_ = value; }
        }
        public string ManagedDbName
        {
            get { return ManagedDbName_; }
            private set { ManagedDbName_ = value; }
        }
        public NoahServerType? ServerType
        {
            get { return ServerType_; }
            private set { ServerType_ = value; }
        }

        internal NoahProperties(NoahVersion serverVersion, NoahVersion clientVersion, int actionConverterPackageVersion, DatabaseBlobs databaseBlobs, string managedDbName, string serverMachineName, bool? modulesCanSetPatient, NoahServerType? serverType)
        {
            ServerVersion = serverVersion;
            ClientVersion = clientVersion;
            ManagedDbName = managedDbName;
            ActionConverterPackageVersion = actionConverterPackageVersion;

            DatabaseBlobs = databaseBlobs;

            ServerMachineName = serverMachineName;
            ModulesCanSetPatient = modulesCanSetPatient;
            ServerType = serverType;
        }
        /// <summary>
        /// A plain public field, unlike the other values, but still assigned by the constructor.
        /// </summary>
        public string ServerMachineName;
    }
}
