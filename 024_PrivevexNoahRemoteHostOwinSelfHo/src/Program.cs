/*
 * Console entry point: starts both hosts after a first line of input, prints the resource
 * messages, and stops them after the next line.
 */
using System;
using CoreUtil;
using System.Net.NetworkInformation;
using Microsoft.Owin.Hosting;
using Privevex.Noah.RemoteHost.OwinSelfHost.Properties;

namespace Privevex.Noah.RemoteHost.OwinSelfHost 
{ 
    class Program
    {

        static void Main(string[] args)
        {
            // Nothing is started until this first line is read.
            Console.ReadLine();

            OwinSelfHostApp.Start();

            Console.WriteLine(Resources.AuthorizationHostStarted);
            Console.WriteLine(Resources.UseUrlAsCredentialsServerToken);
            Console.WriteLine(Resources.UseUrlAsApi);

            Console.ReadLine();

            OwinSelfHostApp.Stop();
        }
    }
}
