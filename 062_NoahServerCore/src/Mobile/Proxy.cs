/*
 * A MarshalByRefObject, so an instance created in another AppDomain runs there and GetAssembly
 * loads the file by path into that domain.
 */
using System;
using System.Reflection;
using CoreUtil;
using CoreUtil.Message;

namespace NoahServerCore.Mobile
{
    public class Proxy : MarshalByRefObject
    {
        public Assembly GetAssembly(string assemblyPath)
        {
            Assembly asm = null;

            asm = Assembly.LoadFile(
                assemblyPath);

            return asm;
        }
    }
}
