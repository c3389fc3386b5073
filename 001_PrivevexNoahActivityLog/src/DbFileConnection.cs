using System.Data.SqlServerCe;


namespace Privevex.Noah.ActivityLog
{
    /// <summary>
    /// Pairs a compact database connection with its file and an in-use flag.
    /// </summary>
    public class DbFileConnection
    {
        private SqlCeConnection _connection;
        private string _fullFileName;
        private bool _inUse = false;

        public SqlCeConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }
        public string FullFileName
        {
            get { return _fullFileName; }
            set { _fullFileName = value; }
        }
        public bool InUse
        {
            get { return _inUse; }
            set { _inUse = value; }
        }
        
        
    }



}
