/*
 * Guards the server host with a named system mutex whose name comes from ServerPrefs. AcquireMutex
 * takes it or throws, and Dispose hands it back through ReleaseMutex, which acts only while the
 * serverHosting mark is set, so a repeated Dispose does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading;
using Microsoft.Win32;
using System.ServiceProcess;
using NoahServerLib;
using System.IO.IsolatedStorage;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;

namespace NoahServerService
{
    public class ServerHostBase : IDisposable
    {
        private static Mutex serverHostMutex;
        private static bool serverHosting = false;

        protected static bool AcquireMutex() {
            log4net.LogManager.GetLogger(typeof(ServerHostBase)).InfoFormat("Acquiring server host mutex");

            serverHostMutex = new Mutex(false, ServerPrefs.ServerServiceMutexName);

            // A zero timeout only tests the mutex, so a second instance fails at once instead of
            // blocking.
            if (!serverHostMutex.WaitOne(new TimeSpan(0))) {
                log4net.LogManager.GetLogger(typeof(ServerHostBase)).ErrorFormat("Failed to aquire server host mutex");
                throw new Exception("Failed to aquire server host mutex");
            }

            log4net.LogManager.GetLogger(typeof(ServerHostBase)).InfoFormat("Host mutex aquired by {0}", System.Environment.UserName);
            serverHosting = true;

            return true;
        }

        protected static void ReleaseMutex() {
            if (serverHosting) {
                log4net.LogManager.GetLogger(typeof(ServerHostBase)).InfoFormat("Server host is releasing mutex");

                serverHosting = false;
                // Mutex ownership belongs to the thread that acquired it, so this release must run
                // on that thread or it throws.
                serverHostMutex.ReleaseMutex();
            }
        }

        public virtual void Dispose() {
            // release the mutex here
            log4net.LogManager.GetLogger(typeof(ServerHostBase)).InfoFormat("Disposing server host");
            ReleaseMutex();
        }
    }
}
