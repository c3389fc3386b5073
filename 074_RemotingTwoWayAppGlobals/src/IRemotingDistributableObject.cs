/*
 * Lists remotely exposed operations for downloading builds, checking updates, and controlling the
 * download service and a local HTTP server.
 */
using System.Runtime.Remoting;

namespace RemotingTwoWay.App.Globals
{
    public interface IRemotingDistributableObject 
    {
       /// <summary>
       /// The overloads add a program, then a remote URL, and each takes an ICallback through which
       /// status strings can be reported back to the caller.
       /// </summary>
       bool DownloadSpecifBuild(string buildNumber,ICallback Callback);
       bool DownloadSpecifBuild(string buildNumber,string program,ICallback Callback);
       bool DownloadSpecifBuild(string buildNumber,string remoteUrl, string program,ICallback callback);
       bool DownloadRequest();
       int  CheckForNewUpdates();
       bool IsWebServiceRunning();
       bool ToggleOperationMode();
       bool ReInitDownloadService();
       bool StartLocalHttpServer(string httpPath);
       bool StopLocalHttpServer();
       int CallServerMethod(ICallback Callback);
    }
}
