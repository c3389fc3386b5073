using System;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlTypes;
using NOAHBSIntegServerDBCore;

namespace DrameFen
{
    public class Preferences
    {
        private int _ID;
        private byte[] _Data;
        private MemoryStream _memoryStream;

        public Preferences()
        {

        }
        /// <summary>
        /// The array is kept by reference, not copied.
        /// </summary>
        public Preferences(int iD, byte[] data)
        {
            _ID = iD;
            _Data = data;
        }
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public byte[] PrefenceValue
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public MemoryStream PrefenceValueStream
        {
            get
            {
                if (_Data != null)
                {
                    // Each read wraps _Data in a new stream positioned at 0 and replaces the
                    // stored one; a stream assigned through the setter is never returned.
                    return _memoryStream = new MemoryStream(_Data);
                }
                else
                    return null;
            }
            set { _memoryStream = value; }
        }

        public string PrefrenceValueAsString
        {
            get
            {
                if (_Data != null)
                {
                    // ASCII decoding turns any byte above 127 into '?', so non-ASCII preference
                    // text does not round-trip.
                    return System.Text.Encoding.ASCII.GetString(_Data);
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Reads the preference row i of the integration server's database into ID and PrefenceValue.
        /// </summary>
        public void GetPreferencesData(int i)
        {
            _ID = i;
            _Data = NoahBSIntegServerDblayer.GetPreference(i);
        }

        public void PutPreference(int id, byte[] prefenceValue)
        {
            new NoahBSIntegServerDblayer().PutPreference(id, prefenceValue);
        }

        /// <summary>
        /// The stored configuration of that type. When none is stored, the web integration's settings
        /// start from their defaults; the custom metadata is null.
        /// </summary>
        public object GetConfigurationFromDataBase(ConfigurationType configurationType)
        {
            GetPreferencesData((int)configurationType);
            if (_Data != null)
            {
                return NoahBSIntegServerDblayer.Deserialize(configurationType, _Data);
            }
            Type settings = NoahBSIntegServerDblayer.ConfigurationClass(configurationType);
            return settings.IsSubclassOf(typeof(PreferenceSettings)) ? Activator.CreateInstance(settings) : null;
        }

        /// <summary>
        /// Stores the configuration: the serialized bytes as given, or the object serialized.
        /// </summary>
        public void SaveConfigurationToDataBase(ConfigurationType configurationType, object configuration)
        {
            PutPreference((int)configurationType, configuration as byte[] ?? NoahBSIntegServerDblayer.Serialize(configurationType, configuration));
        }
    }
}
