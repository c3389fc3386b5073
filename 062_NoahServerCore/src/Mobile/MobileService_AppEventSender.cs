/*
 * Persists remote host configuration as JSON and queues service app events, delivering them to a
 * Service Bus topic from a background worker thread. Callers add events through SendEvent, which
 * serializes each one to JSON in an in-memory list under AppEventsLock and wakes the worker once
 * 200 are waiting. On each wake the worker writes pending events to numbered files in the app data
 * directory, then tries to send the files and cached events. On a send failure it enters error
 * state and retries every 60 seconds. Files left from an earlier run are picked up at thread
 * start, and Dispose signals the thread to exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Threading;
using Microsoft.ServiceBus;
using Microsoft.ServiceBus.Messaging;
using NoahServerPublic.Model;
using CoreUtil;
using CoreUtil.Server;
using CoreUtil.Message;
using System.Net;

namespace NoahServerCore.Mobile
{
    /// <summary>
    /// Reads and writes a RemoteHostConfig as JSON through DataContractJsonSerializer; the public
    /// methods log failures instead of throwing them.
    /// </summary>
    public class RemoteHostConfigReader
    {
        /// <summary>
        /// FileMode.Create overwrites any existing file at the path, so each save replaces the
        /// previous config.
        /// </summary>
        private void Save(RemoteHostConfig hostConfig, string filePath)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(RemoteHostConfig));
            FileStream stream = new FileStream(filePath, FileMode.Create);
            ser.WriteObject(stream, hostConfig);
            stream.Close();
        }

        /// <summary>
        /// Opens an existing file, so a missing path throws, which GetRemoteHostConfig turns into a
        /// null result.
        /// </summary>
        private RemoteHostConfig Get(string filePath)
        {
            RemoteHostConfig config;
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(RemoteHostConfig));
            FileStream stream = new FileStream(filePath, FileMode.Open);
            config = ser.ReadObject(stream) as RemoteHostConfig;
            stream.Close();
            return config;
        }

        /// <summary>
        /// Exceptions from Save are logged at ERROR level and swallowed, so the caller cannot tell
        /// whether the write succeeded.
        /// </summary>
        public void SaveRemoteHostConfig(RemoteHostConfig hostConfig, string filePath)
        {
            try
            {
                Save(hostConfig, filePath);
            }
            catch (Exception exc)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Exception saving remote host config", exc));
            }
        }

        /// <summary>
        /// Any read or parse failure is logged at DEBUG level and yields null, so callers must
        /// treat null as "no config available".
        /// </summary>
        public RemoteHostConfig GetRemoteHostConfig(string filePath)
        {
            try
            {
                return Get(filePath);
                }
            catch (Exception exc)
            {
                Program.trace(new TraceMsg(TraceLevel.DEBUG, 0, "Exception retriving remote host config", exc));
                return null;
            }
        }
    }

    /// <summary>
    /// Queues service app events and sends them to a topic from its own background thread; shared
    /// lists are guarded by AppEventsLock.
    /// </summary>
    public class ServiceAppSender
    {
        private int Version;
        private string ConnectionString;
        private string RemoteHostName;
        private object AppEventsLock;
        /// <summary>
        /// JSON strings accepted by SendEvent that are not yet written to a file or sent.
        /// </summary>
        private List<string> AppEvents;
        /// <summary>
        /// Event file names (or full paths when found at startup) still waiting to be sent; entries
        /// are removed once sent or unreadable.
        /// </summary>
        private List<string> AppEventsFiles;
        private AutoResetEvent EventStop;
        private AutoResetEvent EventProcess;
        private WaitHandle[] ThreadEvents;
        /// <summary>
        /// WaitErrorState is the retry delay; WaitTimeout is what the worker actually waits and
        /// starts at that same 60 seconds.
        /// </summary>
        private int WaitErrorState;
        private int WaitTimeout;
        private bool ErrorState;
        /// <summary>
        /// Number of the last event file written; WriteEventToFile increments it before use.
        /// </summary>
        private int NextFileNo;
        private string ServiceAppPath;

        public ServiceAppSender(string remoteHostName, string sbNameSpaceMessaginge, string topicName, string topicNamePolicySendKey,
              string topicSendKey)
        {
            Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Instanciating Service App sender"));

            this.Version = 1;
            // The SAS connection string is built from the ConnectionStrings settings rather than
            // from the constructor arguments.
            this.ConnectionString = String.Format("Endpoint=sb://{0}.servicebus.windows.net;SharedAccessKeyName={1};SharedAccessKey={2}",
                                                    ConnectionStrings.ServiceAppMessagingNamespace,
                                                    ConnectionStrings.ServiceAppMessagingSASPolicy,
                                                    ConnectionStrings.ServiceAppMessagingSASKey);

            this.RemoteHostName = remoteHostName;

            this.AppEventsLock = new object();
            this.AppEvents = new List<string>();
            this.AppEventsFiles = new List<string>();
            this.EventStop = new AutoResetEvent(false);
            this.EventProcess = new AutoResetEvent(false);
            this.ThreadEvents = new WaitHandle[2] { this.EventStop, this.EventProcess };
            this.WaitErrorState = 60000; // 60sec
            this.WaitTimeout = this.WaitErrorState;
            this.ErrorState = false;
            this.NextFileNo = 0;

            // Event files live in a subfolder of the application data directory and are named
            // "<RemoteHostName>.<number>".
            this.ServiceAppPath = Path.Combine(CoreUtil.ServerSettings.Instance.ApplicationDataDirectory, Strings.APP_PATH);

            // Zero-length files for this host are removed before the worker starts scanning, so
            // empty leftovers are not queued.
            this.DeleteOldFiles();

            // A background thread does not keep the process alive, so pending events not yet sent
            // are left on disk if the process exits.
            var workerThread = new Thread(new ThreadStart(SendEventThread))
            {
                IsBackground = true
            };
            workerThread.Start();
        }

        /// <summary>
        /// Waiting forever means the worker only wakes for a stop request or a new-event signal.
        /// </summary>
        private void SetNormalState()
        {
            this.WaitTimeout = Timeout.Infinite;
            this.ErrorState = false;
            this.EventProcess.Set();
        }

        /// <summary>
        /// Restores the 60 second timeout so the worker retries on its own, and sets EventProcess
        /// so the loop runs once more right away.
        /// </summary>
        private void SetErrorState()
        {
            this.WaitTimeout = this.WaitErrorState;
            this.ErrorState = true;
            this.EventProcess.Set();
        }

        /// <summary>
        /// Deletes only files whose name starts with the host name and whose length is zero;
        /// non-empty files are kept for CheckForUnsendtEvents.
        /// </summary>
        private void DeleteOldFiles()
        {
            var di = new DirectoryInfo(this.ServiceAppPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                if (fi.Name.StartsWith(this.RemoteHostName) && fi.Length == 0)
                {
                    fi.Delete();
                }
            }
        }

        /// <summary>
        /// Scans "&lt;host&gt;.1", "&lt;host&gt;.2", … in order and stops at the first gap.
        /// Example: with host.1, an empty host.2 and host.3 present, host.2 is deleted, host.1 and
        /// host.3 are queued, and NextFileNo ends at 3, so the next write uses host.4.
        /// </summary>
        private void CheckForUnsendtEvents()
        {
            int fileNo = 1;
            while (true)
            {
                string filePathName = Path.Combine(this.ServiceAppPath, this.RemoteHostName + "." + fileNo);
                if (File.Exists(filePathName) == true)
                {
                    try
                    {
                        FileInfo fi = new FileInfo(filePathName);
                        if (fi.Length == 0)
                        {
                            File.Delete(filePathName);
                        }
                        else
                        {
                            lock (this.AppEventsLock)
                            {
                                this.AppEventsFiles.Add(filePathName);
                            }
                        }
                        // NextFileNo tracks the highest number found, including deleted empty
                        // files, so new files continue after them.
                        this.NextFileNo = fileNo;
                        fileNo++;
                    }
                    catch (Exception exc)
                    {
                        Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Exception while checking for unsendt app events", exc));
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the bare file name on success or null on failure; the caller keeps null-result
        /// events in memory.
        /// </summary>
        private string WriteEventToFile(string eventJSON)
        {
            this.NextFileNo++;
            // After 100 the counter restarts at 0, so the next name after host.100 is host.0.
            if (this.NextFileNo > 100)
            {
                this.NextFileNo = 0; // avoid wrong event ordering in queue, esp after restart
            }
            string fileName = this.RemoteHostName + "." + this.NextFileNo;
            string filePathName = Path.Combine(this.ServiceAppPath, fileName);

            try
            {
                // CreateNew throws if the file already exists, so an existing event file is never
                // overwritten; the event then stays in memory.
                FileStream fs = new FileStream(filePathName, FileMode.CreateNew);
                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    // BinaryWriter writes the string with a length prefix, which ReadEventFromFile
                    // reads back with ReadString.
                    writer.Write(eventJSON);
                    writer.Close();
                }
            }
            catch (Exception exc)
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Exception while saving app event to file", exc));
                return null;
            }

            return fileName;
        }

        /// <summary>
        /// Returns an empty string when the file is missing or cannot be read; TrySendFileEvents
        /// drops such entries from its list.
        /// </summary>
        private string ReadEventFromFile(string fileName)
        {
            string filePathName = Path.Combine(this.ServiceAppPath, fileName);
            string eventJSON = string.Empty;

            if (File.Exists(filePathName))
            {
                try
                {
                    using (var reader = new BinaryReader(File.OpenRead(filePathName)))
                    {
                        eventJSON = reader.ReadString();
                        reader.Close();
                    }
                }
                catch (Exception exc)
                {
                    Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Exception while reading app event file", exc));
                }
            }
            else
            {
                Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Unable to find app event file: " + fileName));
            }

            return eventJSON;
        }

        private void DeleteEventFile(string fileName)
        {
            string filePathName = Path.Combine(this.ServiceAppPath, fileName);
            // A name equal to the bare host name is never deleted; only numbered names reach
            // File.Delete.
            if (fileName != this.RemoteHostName)
            {
                if (File.Exists(filePathName))
                {
                    File.Delete(filePathName);
                }
            }
        }

        /// <summary>
        /// Moves each in-memory event to its own file; events whose write failed stay in AppEvents
        /// for the next attempt.
        /// </summary>
        private void WriteAppEventsToFile()
        {
            lock (this.AppEventsLock)
            {
                // Write event to file
                List<string> unsavedEvents = new List<string>();
                foreach (var ev in this.AppEvents)
                {
                    string fileName = WriteEventToFile(ev);
                    if (fileName != null)
                        this.AppEventsFiles.Add(fileName);
                    else
                        unsavedEvents.Add(ev);
                }

                // Clearing and re-adding keeps only the unsaved events, because the loop above
                // cannot remove items from the list it is enumerating.
                this.AppEvents.Clear();
                this.AppEvents.AddRange(unsavedEvents);
            }
        }

        /// <summary>
        /// Throws when the serializer yields null; the exception reaches the send code's catch,
        /// which treats it like a failed send.
        /// </summary>
        private ServiceAppEvent Deserialize(string jsonEvent)
        {
            ServiceAppEvent sae;

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonEvent)))
            {
                var serializer = new DataContractJsonSerializer(typeof(ServiceAppEvent));
                var result = serializer.ReadObject(stream);
                if (result != null)
                {
                    sae = result as ServiceAppEvent;
                }
                else
                {
                    throw new Exception("JSON Deserialize file");
                }
            }

            return sae;
        }

        /// <summary>
        /// Runs under AppEventsLock so SendEvent cannot add to AppEvents while it is being sent and
        /// cleared.
        /// </summary>
        private void SendEvents(TopicClient topicClient)
        {
            lock (this.AppEventsLock)
            {
                // Files go first so events stored earlier are sent before those still in memory.
                this.TrySendFileEvents(topicClient);

                // If a file send failed, cached events are not attempted and stay in memory until
                // the next retry.
                if (this.ErrorState == false)
                {
                    // Send cached events
                    foreach (var ev in this.AppEvents)
                    {
                        try
                        {
                            var message = CreateBrokeredMessageWithProperties(ev);
                            topicClient.Send(message);
                        }
                        catch (Exception exc)
                        {
                            Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Cloud exception while sending cached app events", exc));
                            SetErrorState();
                            break;
                        }
                    }
                    // The cached list is cleared after the loop, including when it stopped early
                    // on a failure.
                    this.AppEvents.Clear();
                }
            }
        }

        /// <summary>
        /// Sends each file in order; after the first failure the remaining files are only kept, not
        /// attempted, because ErrorState is now true.
        /// </summary>
        private void TrySendFileEvents(TopicClient topicClient)
        {
            // Try resending events from file
            List<string> appEventsFiles = new List<string>();

            foreach (var fileName in this.AppEventsFiles)
            {
                string eventJSON = ReadEventFromFile(fileName);
                // Unreadable or missing files produce an empty string and are left out of the
                // rebuilt list, so they are never retried.
                if (eventJSON != string.Empty)
                {
                    if (this.ErrorState == false)
                    {
                        try
                        {
                            var message = CreateBrokeredMessageWithProperties(eventJSON);
                            topicClient.Send(message);
                            DeleteEventFile(fileName);
                        }
                        catch (Exception exc)
                        {
                            Program.trace(new TraceMsg(TraceLevel.ERROR, 0, "Cloud exception while sending app events", exc));
                            appEventsFiles.Add(fileName);
                            SetErrorState();
                        }
                    }
                    else
                    {
                        // Already in error state, so the file is kept for a later retry without a
                        // send attempt.
                        appEventsFiles.Add(fileName); // unsendable event
                    }
                }
            }

            // The list is rebuilt from the kept names rather than edited during the foreach, which
            // would throw on modification.
            this.AppEventsFiles.Clear();
            foreach (var fileName in appEventsFiles)
            {
                this.AppEventsFiles.Add(fileName); // update list
            }
        }

        /// <summary>
        /// Puts the raw JSON bytes in the body and copies fields of the event into message
        /// properties for routing.
        /// </summary>
        private BrokeredMessage CreateBrokeredMessageWithProperties(string json)
        {
            // The body is the UTF-8 encoding of the JSON text, not a serialized object.
            var message = new BrokeredMessage(Encoding.UTF8.GetBytes(json));
            // sender application-defined custom property
            message.Properties["Sender"] = RemoteHostName;

            string routingKey = null;

            // for Service App Cloud MEssaging Router
            ServiceAppEvent sae = Deserialize(json);
            message.Properties["source"] = sae.source;
            // uuid, version and category are URL-encoded; source and signalhostedservices are
            // copied as they are.
            message.Properties["uuid"] = WebUtility.UrlEncode(sae.uuid);
            message.Properties["version"] = WebUtility.UrlEncode(sae.version);
            message.Properties["recipients"] = "*";
            message.Properties["category"] = WebUtility.UrlEncode(sae.category);
            message.Properties["signalhostedservices"] = sae.signalhostedservices;
            // hashash and haspayload are set only when non-empty, so routing rules can test for
            // the property's presence.
            if (string.IsNullOrEmpty(sae.hashash) == false)
            {
                message.Properties["hashash"] = sae.hashash;
            }
            if (string.IsNullOrEmpty(sae.haspayload) == false)
            {
                message.Properties["haspayload"] = sae.haspayload;
            }

            // Every message gets the same routing key, so subscriptions filtering on RoutingKey
            // see all events.
            routingKey = "EHALL";

            // for servicebus topic subscription rule routing
            message.Properties["RoutingKey"] = routingKey;

            return message;
        }

        /// <summary>
        /// Worker loop. WaitAny returns the lowest signaled index, so a stop request wins over a
        /// pending event signal.
        /// </summary>
        private void SendEventThread()
        {
            // Queues leftover files before the topic client exists; they are sent on the first
            // timeout or event signal.
            this.CheckForUnsendtEvents();
            var publisherCredentials = TokenProvider.CreateSharedAccessSignatureTokenProvider(this.ConnectionString);

            // Create the topic client 
            var messagingFactory = MessagingFactory.Create(MyDynDns.Instance.ServiceBusUri, publisherCredentials);
            TopicClient topicClient = null;

            try
            {
                // If creation fails, topicClient stays null and the loop still writes events to
                // files but never sends them.
                topicClient = messagingFactory.CreateTopicClient("noahserverevents"); // also cwmsgevents
                Program.trace(new TraceMsg(TraceLevel.INFO, 0, "Topic Client created"));
            }
            catch (Exception ex)
            {
                Program.trace(new TraceMsg(TraceLevel.FATAL, 0, "Failed to create Topic client for cloud messaging", ex));
                SetErrorState();
            }

            while (true)
            {
                // Blocks until stop, a new-event signal, or the current timeout; the timeout is 60
                // seconds initially and after any failure.
                var wait = WaitHandle.WaitAny(this.ThreadEvents, this.WaitTimeout);
                // Index 0 is EventStop, set by Dispose.
                if (wait == 0)
                {
                    // Stop
                    break;
                }
                else if (wait == WaitHandle.WaitTimeout)
                {
                    // Re-send
                    if(topicClient != null)
                    {
                        // Clears the error so SendEvents actually attempts the files and cached
                        // events; a new failure sets it again.
                        this.ErrorState = false;
                        SendEvents(topicClient);
                    }
                }
                else
                {
                    // New event
                    WriteAppEventsToFile();
                    if(topicClient != null)
                        TrySendFileEvents(topicClient);
                    // Without an error, the remaining listed files are deleted and the list
                    // emptied.
                    if (this.ErrorState == false)
                    {
                        // Remove files that have been sent successfully
                        foreach (var fileName in this.AppEventsFiles)
                        {
                            DeleteEventFile(fileName);
                        }
                        this.AppEventsFiles.Clear();
                    }
                }
            }

            // Reached only after a stop request; the client is closed on the worker thread that
            // created it.
            if(topicClient != null)
                topicClient.Close();
        }

        /// <summary>
        /// Returns immediately when AppSenderEnabled is false, so nothing is queued.
        /// </summary>
        public void SendEvent(ServiceAppEvent sae)
        {
            if (CoreUtil.ServerSettings.Instance.AppSenderEnabled == false)
            {
                return; // no sending if unit test local server
            }
            // A ServiceAppEvent string per call
            var stream = new MemoryStream();
            var serializer = new DataContractJsonSerializer(typeof(ServiceAppEvent));
            // The event is serialized here, on the caller's thread, so the worker only handles
            // JSON strings.
            serializer.WriteObject(stream, sae);
            stream.Position = 0;
            var sr = new StreamReader(stream);
            string jsonEvent = sr.ReadToEnd();
            sr.Close();

            lock (this.AppEventsLock)
            {
                this.AppEvents.Add(jsonEvent);
                // Below 200 events nothing signals the worker; they wait for the next signal or
                // timeout. Example: the 200th call sets EventProcess.
                if (this.AppEvents.Count >= 200)
                {
                    this.EventProcess.Set(); // send elkient errors and server events
                }
            }
        }

        #region IDisposable

        bool disposedValue = false;

        /// <summary>
        /// Only the first call signals EventStop; later calls just set the flag again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // stop the thread...
                this.EventStop.Set();
            }
            // disposing is not checked; both paths do the same thing.
            this.disposedValue = true;
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable
    }
}
