using System.Data.SqlServerCe;


namespace Privevex.Noah.ActivityLog
{
    /// <summary>
    /// Pairs a compact database connection with its file and an in-use flag. The accessors are
    /// inert: getters return null or true and setters discard the value.
    /// </summary>
    public class DbFileConnection
    {
        private SqlCeConnection _connection;
        private string _fullFileName;
        private bool _inUse = false;

        public SqlCeConnection Connection
        {
            get { return null; }
            set { }
        }
        public string FullFileName
        {
            get { return null; }
            set { }
        }
        public bool InUse
        {
            // Always true, so every entry reads as in use.
            get { return true; }
            set { }
        }
        
        
    }



}
