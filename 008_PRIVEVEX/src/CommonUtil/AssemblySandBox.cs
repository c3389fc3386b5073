using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;

namespace CommonUtil
{
    /// <summary>
    /// Owns an application domain and the proxy living in it; Dispose or Close releases both.
    /// </summary>
    internal class AssemblySandBox : IDisposable
    {
        private InstanceProxy _instanceProxy;
        private readonly AppDomain _appDomain;
        private bool _disposedValue;

        /// <summary>
        /// A new domain based where this assembly lies (privateBinPath beneath it), with the proxy
        /// created in it.
        /// </summary>
        public AssemblySandBox(string appDomain, string privateBinPath)
        {
            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(InstanceProxy).Assembly.Location),
                PrivateBinPath = privateBinPath
            };
            _appDomain = AppDomain.CreateDomain(appDomain, null, setup);
            _instanceProxy = (InstanceProxy)_appDomain.CreateInstanceAndUnwrap(typeof(InstanceProxy).Assembly.FullName, typeof(InstanceProxy).FullName);
        }

        /// <summary>
        /// False when the bytes are no assembly the domain can load (null and empty included).
        /// </summary>
        public bool LoadAssembly(byte[] assembly, string[] alternativeBinPaths)
        {
            if (assembly == null || assembly.Length == 0)
                return false;
            return Load(() => _instanceProxy.LoadAssembly(assembly, alternativeBinPaths));
        }

        public bool LoadAssembly(string assemblyName, string[] alternativeBinPaths)
        {
            return Load(() => _instanceProxy.LoadAssembly(assemblyName, alternativeBinPaths));
        }

        private static bool Load(Action load)
        {
            try
            {
                load();
                return true;
            }
            catch (Exception e)
            {
                PRIVEVEX.Noah.CommonUtil.LoggerManager.ProcessDataLogger.Error("Failed to load the action converter assembly.", e);
                return false;
            }
        }

        public void Close()
        {
            Dispose();
        }

        public List<Tuple<Int16, Int16, Int16, bool>> GetActionConverterInf()
        {
            return _instanceProxy.GetActionConverterInf();
        }

        public void InstantiateObject(string typeName, object[] args)
        {
            _instanceProxy.InstantiateObject(typeName, args);
        }

        public void InvokeMethod(string methodName, object[] args)
        {
            _instanceProxy.InvokeMethod(methodName, args);
        }

        public T InvokeMethod<T>(string methodName, object[] args)
        {
            return _instanceProxy.InvokeMethod<T>(methodName, args);
        }

        /// <summary>
        /// Null when the loaded assembly has no resource of that name.
        /// </summary>
        public Stream GetResourceStream(string name)
        {
            return _instanceProxy.GetResource(name);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue && disposing)
            {
                _instanceProxy = null;
                AppDomain.Unload(_appDomain);
            }
            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

}
