/*
 * Declares a disposable contract that stores and reads a MobileCnf object.
 */
using System;
using System.Runtime.InteropServices;
using NoahDataObjects;

namespace NoahServerProxy
{
    [ComVisible(false)]
    public interface IServerData : IDisposable
    {
        void PutMobileCnf(MobileCnf mobileCnf);
        MobileCnf GetMobileCnf();
    }
}
