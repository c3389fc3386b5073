using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NoahDataInterfaces;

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


        /// <summary>
        /// Loads the converter assembly into this domain and picks its converter type, the one that
        /// implements IConvert; the alternative paths are searched for the assemblies it uses.
        /// </summary>
        public void LoadAssembly(byte[] assembly, string[] alternativeBinPath)
        {
            _alternativePaths = alternativeBinPath;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            SetAssembly(Assembly.Load(assembly));
        }

        /// <summary>
        /// As above, by file path (or assembly name).
        /// </summary>
        public void LoadAssembly(string assemblyName, string[] alternativeBinPath)
        {
            _alternativePaths = alternativeBinPath;
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            SetAssembly(File.Exists(assemblyName) ? Assembly.LoadFrom(assemblyName) : Assembly.Load(assemblyName));
        }

        private void SetAssembly(Assembly asm)
        {
            _asm = asm;
            _type = _asm.GetTypes().FirstOrDefault(t => typeof(IConvert).IsAssignableFrom(t) && !t.IsAbstract);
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
            string file = new AssemblyName(args.Name).Name + ".dll";
            foreach (string path in _alternativePaths ?? new string[0])
            {
                if (File.Exists(Path.Combine(path, file)))
                    return Assembly.LoadFrom(Path.Combine(path, file));
            }
            return null;
        }

        /// <summary>
        /// One (data type, from format, to format, validate) entry per data type of each
        /// NoahActionConverterInstall attribute on the assembly's types.
        /// </summary>
        public List<Tuple<Int16, Int16, Int16, bool>> GetActionConverterInf()
        {
            var result = new List<Tuple<Int16, Int16, Int16, bool>>();
            foreach (Type type in _asm.GetTypes())
                foreach (NoahActionConverterInstall install in type.GetCustomAttributes(typeof(NoahActionConverterInstall), false))
                    foreach (short dataType in install.DataTypes)
                        result.Add(Tuple.Create(dataType, install.FromFormat, install.ToFormat, install.Validate));
            return result;
        }

        /// <summary>
        /// Creates the object later calls go to: of the named type, or of the converter type when
        /// typeName is null.
        /// </summary>
        public void InstantiateObject(string typeName, object[] args)
        {
            if (typeName != null)
                _type = _asm.GetType(typeName, true);
            _object = Activator.CreateInstance(_type, args);
        }

        public void InvokeMethod(string methodName, object[] args)
        {
            _type.InvokeMember(methodName, BindingFlags.InvokeMethod, null, _object, args);
        }

        public T InvokeMethod<T>(string methodName, object[] args)
        {
            return (T)_type.InvokeMember(methodName, BindingFlags.InvokeMethod, null, _object, args);
        }

        /// <summary>
        /// A resource of the loaded assembly; null when it has none of that name.
        /// </summary>
        public Stream GetResource(string name)
        {
            return _asm.GetManifestResourceStream(name);
        }
    }
}
