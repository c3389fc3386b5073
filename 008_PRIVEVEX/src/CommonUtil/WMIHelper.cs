using System;
using System.Linq;
using System.Management;
using System.Collections.Generic;
using System.ServiceProcess;

namespace CommonUtil
{
    /* This class helps to collect system statistical information
    */
    public class WMIHelper : IDisposable
    {
        private readonly ServiceController _sc;
        private ManagementObjectSearcher _ms;

        public WMIHelper ()
        {
            // Winmgmt is the Windows service name for WMI.
            _sc = new ServiceController ("Winmgmt");
        }

        public WMIHelper (string wmiQuery)
        {
            _sc = new ServiceController ("Winmgmt");
            _ms = new ManagementObjectSearcher(wmiQuery);
        }

        public bool IsWMIServiceRunnning()
        {
            return _sc != null && _sc.Status == ServiceControllerStatus.Running;
        }

        public ServiceControllerStatus GetWMIServiceStatus()
        {
            return _sc.Status;
        }

        public void SetWMIQuery(string wmiQuery)
        {
            _ms = new ManagementObjectSearcher(wmiQuery);
        }

        /// <summary>
        /// this indexing will return first management object found in the searcher
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public object this[string propertyName] => _ms.Get().Count == 0 ? null : _ms.Get().Cast<ManagementBaseObject>().First()[propertyName];

        public List<Dictionary<string, object>> GetWMIProperty(string propertyName, string wmiQuery = null)
        {
            // Returns null, not an empty list, when the WMI service is not running; without a
            // query here or from the constructor, _ms is null.
            if (_sc != null && _sc.Status == ServiceControllerStatus.Running)
            {
                List<Dictionary<string, object>> wmiResult = new List<Dictionary<string, object>>();


                if (wmiQuery != null)
                {
                    _ms = new ManagementObjectSearcher(wmiQuery);
                }

                foreach (ManagementObject queryObj in _ms.Get())
                {
                    wmiResult.Add(new Dictionary<string, object>
                    {
                        [propertyName]=queryObj[propertyName]
                    });

                }

                return wmiResult;
            }

            return null;
        }

        public List<Dictionary<string, object>> GetWMIProperties(string[] properties, string wmiQuery = null)
        {
            if (_sc == null || _sc.Status != ServiceControllerStatus.Running) return null;
            var wmiResult = new List<Dictionary<string, object>>();


            if (wmiQuery != null)
            {
                _ms = new ManagementObjectSearcher(wmiQuery);
            }

            foreach (var queryObj in _ms.Get())
            {
                var properties1 = new Dictionary<string, object>();
                foreach (var p in properties)
                    properties1[p] = queryObj[p];
                wmiResult.Add(properties1);
            }

            return wmiResult;
        }

        private bool _disposed;
        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource. 
            if (!_disposed)
            {
                PRIVEVEX.Noah.CommonUtil.LoggerManager.ProcessDataLogger.Info("WMiHelper: Disposed");

                // Indicate that the instance has been disposed. 
                _sc.Dispose();
                _ms?.Dispose();
                _disposed = true;
            }
        }
    }
}
