namespace Remoteable
{
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    ///  This enum is used as flags in the INDEventArgs interface below 
    ///  All interface messages are prefered with the NDxxxx so that the possibility for 
    ///  name clashing is eliminated. The xxxx is the action typpe being signalled 
    /// </summary>
    public enum NDEventType
    {
        /// <summary>
        /// Numeric values identify the operation behind an event and must stay fixed for code that
        /// switches on them.
        /// </summary>
        Toggled = 0,
        SpecifBuildDownloaded = 1,
        NewUpdatesChecked = 2,
        DownloadRequestExecuted = 3
    }

    /// <summary>
    ///  This interface is the abstract interface(contract) between the GUI (main form)
    ///  and the actual downloader process. While the service and the Form is
    ///  the same process the InterProtocolMessaging interface is used
    /// </summary>
    public interface ISharedAssemblyInterface
    {
        /// <summary>
        /// Forces the download of a specific build numer.
        /// Specifying a buildNumber of "auto" indicated that the normal 
        /// build selection schheme should ba used (two in dev, one in prod) 
        /// </summary>
        /// <param name="buildNumber">
        /// buildNumber = "auto" --> auto selection of build 
        /// 'buildNunber = "hhapp" --> Specific build number 
        /// </param>
        /// <returns>
        /// The actual execution result is returned via the InternetUpdateEvent event 
        /// </returns>
        bool DownloadSpecifBuild(string buildNumber);        
        /// <summary>
        /// Same as the single-argument overload, with an added program name that narrows which
        /// download is taken.
        /// </summary>
        bool DownloadSpecifBuild(string buildNumber, string program);
        
        /// <summary>
        /// This operation issues a non-blocking call to the service (it will now run in the background) 
        /// which will download the "latest" build compatible with the current 
        /// heap size and (64/32) environment 
        /// </summary>
        /// 
        /// <returns>
        /// Asynchronous operation. The actual execution result is returned via the InternetUpdateEvent event 
        /// </returns>
        bool DownloadRequest();

        /// <summary>
        /// Checks the internet for  ny new DLL updates and downloads them if needed
        /// </summary>
        /// <returns>
        ///  number of updated modules
        /// returns -1 if an excpetion is raised on the plugin 
        /// </returns>
        int CheckForNewUpdates();
        
        /// <summary>
        /// Toggles the IsDevelopmentEnvironment
        /// </summary>
        /// <returns>
        /// Returns the resulting IsDevelopmentEnabled property 
        /// </returns>
        bool ToggleOperationMode();

        /// <summary>
        /// Reinitilizes the download service ... sort off a reset 
        /// </summary>
        bool ReInitDownloadService();

    
        /// <summary>
        /// Event sent back to the calling program 
        /// A true result indicated success 
        /// </summary>
        event NDEventDelegate InternetUpdateEvent; 

    }

    public delegate void NDEventDelegate(INDEventArgs e);

    /// <summary>
    ///  All event infornation from sahred services are piped through thea interface INDEventArgs 
    ///  The IPHelper classes forwards the concrete object to the delagates 
    /// </summary> 
    public interface INDEventArgs
    {
        /// <summary>
        /// The event type identifies the application operation yielding the event 
        /// </summary> 
        NDEventType EventType { get;  }
    }
}
