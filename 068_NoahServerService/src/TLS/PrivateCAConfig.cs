/*
 * Holds six strings in two groups, root and srvCert, each with a subject name, a file name and a
 * passphrase file name. The constructor stores them as given, with no checks, and the internal
 * properties only read them back, so an instance never changes after construction.
 */
namespace NoahServerService.TLS
{
    class PrivateCAConfig
    {
        string rootSubjectName;
        string rootFilename;
        string rootPassphraseFilename;
        string srvCertSubjectName;
        string srvCertFilename;
        string srvCertPassphraseFilename;

        /// <summary>
        /// Arguments come in root-then-srvCert order; swapping two of them compiles without
        /// complaint, since all six are plain strings.
        /// </summary>
        public PrivateCAConfig(string rootSubjectName, string rootFilename, string rootPassphraseFilename,
            string srvCertSubjectName, string srvCertFilename, string srvCertPassphraseFilename)
        {
            this.rootSubjectName = rootSubjectName;
            this.rootFilename = rootFilename;
            this.rootPassphraseFilename = rootPassphraseFilename;
            this.srvCertSubjectName = srvCertSubjectName;
            this.srvCertFilename = srvCertFilename;
            this.srvCertPassphraseFilename = srvCertPassphraseFilename;
        }

        internal string RootSubjectName { get { return rootSubjectName; } }
        internal string RootFilename { get { return rootFilename; } }
        internal string RootPassphraseFilename { get { return rootPassphraseFilename; } }
        internal string SrvCertSubjectName { get { return srvCertSubjectName; } }
        internal string SrvCertFilename { get { return srvCertFilename; } }
        internal string SrvCertPassphraseFilename { get { return srvCertPassphraseFilename; } }

    }
}
