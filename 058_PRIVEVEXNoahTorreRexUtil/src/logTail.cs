using System.IO;

namespace PRIVEVEX.Noah.TorreRexUtil
{
    /// <summary>
    /// A log file read piece by piece while its logger keeps writing: each read gives the text
    /// written since the last one. A file shorter than what was read (rolled over) is read again
    /// from its start.
    /// </summary>
    public class LogTail
    {
        private readonly string _path;
        private long _position;

        public LogTail(string path)
        {
            _path = path;
        }

        public string ReadNew()
        {
            using (FileStream stream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader reader = new StreamReader(stream))
            {
                if (stream.Length < _position)
                {
                    _position = 0;
                }
                stream.Position = _position;
                string text = reader.ReadToEnd();
                _position = stream.Position;
                return text;
            }
        }
    }
}
