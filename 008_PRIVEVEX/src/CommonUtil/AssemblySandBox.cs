using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;

namespace CommonUtil
{
    /// <summary>
    /// Owns an application domain and the proxy living in it; Dispose or Close is meant to release
    /// both.
    /// </summary>
    internal class AssemblySandBox : IDisposable
    {
        private InstanceProxy _instanceProxy;
        private readonly AppDomain _appDomain;
        private bool _disposedValue;

        /// <summary>
        /// Leaves the domain and proxy unset, so later calls have nothing to forward to.
        /// </summary>
        public AssemblySandBox(string appDomain, string privateBinPath)
        {

        }

        /// <summary>
        /// Reports success for any input, including a null or empty byte array.
        /// </summary>
        public bool LoadAssembly(byte[] assembly, string[] alternativeBinPaths)
        {
          
            return true;
        }

        public bool LoadAssembly(string assemblyName, string[] alternativeBinPaths)
        {
            return true;
        }

        public void Close()
        {
           
        }

        /// <summary>
        /// Returns null, not an empty list; callers must check before iterating.
        /// </summary>
        public List<Tuple<Int16, Int16, Int16, bool>> GetActionConverterInf()
        {
           
            return null;
        }

        public void InstantiateObject(string typeName, object[] args)
        {

        }

        public void InvokeMethod(string methodName, object[] args)
        {

        }

        /// <summary>
        /// Yields default(T), which is null for reference types and zero for numbers.
        /// </summary>
        public T InvokeMethod<T>(string methodName, object[] args)
        {
            return default;
        }

        /// <summary>
        /// Returns a null stream for every name.
        /// </summary>
        public Stream GetResourceStream(string name)
        {
            return default(Stream);
        }

        protected virtual void Dispose(bool disposing)
        {
           
        }

        public void Dispose()
        {
            
        }
    }

}
