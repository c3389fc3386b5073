using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CommonUtil
{
    /// <summary>
    /// Derives from MarshalByRefObject so calls cross into the sandbox domain by proxy and are not
    /// copied.
    /// </summary>
    internal class InstanceProxy : MarshalByRefObject
    {
        private Assembly _asm = null;
        private string[] _alternativePaths = null;
        private Type _type = null;
        private object _object = null;


        public void LoadAssembly(byte[] assembly, string[] alternativeBinPath)
        {
        }

        public void LoadAssembly(string assemblyName, string[] alternativeBinPath)
        {
        }

        /// <summary>
        /// Returning null from this override gives the proxy an unlimited remoting lease, so it is
        /// not collected while the host holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
          
            return null;
        }

        /// <summary>
        /// Handler for assembly resolve events in the sandbox domain; returning null tells the
        /// runtime this handler found nothing.
        /// </summary>
        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return null;
        }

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

        public T InvokeMethod<T>(string methodName, object[] args)
        {
            return default;
        }

        /// <summary>
        /// Returns null for any name; callers must check it before reading.
        /// </summary>
        public Stream GetResource(string name)
        {
            return null;
        }
    }
}
