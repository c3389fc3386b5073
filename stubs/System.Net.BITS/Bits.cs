// Stand-in for the BITS wrapper library (namespace System.Net.BITS) over Windows' Background
// Intelligent Transfer Service, which is not served here. It keeps the shape the downloader (052)
// calls - a manager that makes download jobs and raises their events - and does the transfer
// itself with HttpWebRequest on a background thread: each file goes to a temporary file beside its
// target, its size is checked against the server's Content-Length, and Complete moves it in place.
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace System.Net.BITS
{
    public enum JobType
    {
        Download
    }

    public enum JobState
    {
        Suspended,
        Connecting,
        Transferring,
        Transferred,
        Error,
        Acknowledged,
        Cancelled
    }

    /// <summary>
    /// One file of a job: where it comes from, where it goes and how much of it has arrived.
    /// </summary>
    public class JobFile
    {
        internal JobFile(string remoteName, string localName)
        {
            RemoteName = remoteName;
            LocalName = localName;
        }

        public string RemoteName { get; private set; }
        public string LocalName { get; private set; }
        /// <summary>
        /// -1 until the server tells the size.
        /// </summary>
        public long BytesTotal { get; internal set; } = -1;
        public long BytesTransferred { get; internal set; }

        internal string TemporaryName
        {
            get { return LocalName + ".tmp"; }
        }
    }

    public class Job
    {
        private readonly Manager manager;
        private readonly List<JobFile> Files = new List<JobFile>();

        internal Job(Manager manager, string displayName)
        {
            this.manager = manager;
            DisplayName = displayName;
            State = JobState.Suspended;
        }

        public string DisplayName { get; private set; }
        public JobState State { get; private set; }
        /// <summary>
        /// Why the job stopped in the state Error.
        /// </summary>
        public string ErrorDescription { get; private set; }

        public void AddFile(string remoteName, string localName)
        {
            Files.Add(new JobFile(remoteName, Path.GetFullPath(localName)));
        }

        /// <summary>
        /// Starts (or retries) the transfer in the background; the manager's events tell how it goes.
        /// </summary>
        public void Resume()
        {
            if (State != JobState.Suspended && State != JobState.Error)
                return;
            State = JobState.Connecting;
            new Thread(Transfer) { IsBackground = true, Name = DisplayName }.Start();
        }

        /// <summary>
        /// Moves the transferred files to their names; only a job in the state Transferred completes.
        /// </summary>
        public void Complete()
        {
            if (State != JobState.Transferred)
                throw new InvalidOperationException("The job " + DisplayName + " is not transferred (" + State + ")");
            foreach (JobFile file in Files)
            {
                if (File.Exists(file.LocalName))
                    File.Delete(file.LocalName);
                File.Move(file.TemporaryName, file.LocalName);
            }
            State = JobState.Acknowledged;
        }

        public void Cancel()
        {
            State = JobState.Cancelled;
            foreach (JobFile file in Files)
            {
                if (File.Exists(file.TemporaryName))
                    File.Delete(file.TemporaryName);
            }
        }

        private void Transfer()
        {
            try
            {
                manager.RaiseModification(this);
                foreach (JobFile file in Files)
                {
                    file.BytesTransferred = 0;
                    using (WebResponse response = WebRequest.Create(file.RemoteName).GetResponse())
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = File.Create(file.TemporaryName))
                    {
                        file.BytesTotal = response.ContentLength;
                        State = JobState.Transferring;
                        manager.RaiseModification(this);
                        byte[] buffer = new byte[81920];
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (State == JobState.Cancelled)
                                return;
                            output.Write(buffer, 0, read);
                            file.BytesTransferred += read;
                        }
                    }
                    if (file.BytesTotal >= 0 && file.BytesTransferred != file.BytesTotal)
                        throw new IOException(string.Format("{0}: {1} of {2} bytes arrived", file.RemoteName, file.BytesTransferred, file.BytesTotal));
                    manager.RaiseFileTransferred(this, file);
                }
                State = JobState.Transferred;
                manager.RaiseTransferred(this);
            }
            catch (Exception ex) when (ex is WebException || ex is IOException || ex is UriFormatException || ex is NotSupportedException || ex is UnauthorizedAccessException)
            {
                ErrorDescription = ex.Message;
                State = JobState.Error;
                manager.RaiseError(this);
            }
        }
    }

    /// <summary>
    /// Makes the download jobs and raises their events (on the job's transfer thread).
    /// </summary>
    public class Manager : IDisposable
    {
        public event EventHandler<JobErrorEventArgs> OnJobError;
        public event EventHandler<JobTransferredEventArgs> OnJobTransferred;
        public event EventHandler<JobModificationEventArgs> OnJobModification;
        public event EventHandler<FileTransferredEventArgs> OnFileTransferred;

        /// <summary>
        /// The jobs made by this manager, in the order they were made.
        /// </summary>
        public List<Job> Jobs { get; } = new List<Job>();

        /// <summary>
        /// A new job, suspended until Resume; only download jobs are made.
        /// </summary>
        public Job CreateJob(string displayName, JobType type)
        {
            Job job = new Job(this, displayName);
            lock (Jobs)
                Jobs.Add(job);
            return job;
        }

        internal void RaiseError(Job job)
        {
            OnJobError?.Invoke(this, new JobErrorEventArgs(job));
        }

        internal void RaiseTransferred(Job job)
        {
            OnJobTransferred?.Invoke(this, new JobTransferredEventArgs(job));
        }

        internal void RaiseModification(Job job)
        {
            OnJobModification?.Invoke(this, new JobModificationEventArgs(job));
        }

        internal void RaiseFileTransferred(Job job, JobFile file)
        {
            OnFileTransferred?.Invoke(this, new FileTransferredEventArgs(job, file));
        }

        /// <summary>
        /// Lets go of the events; jobs still running go on, as BITS jobs outlive their manager.
        /// </summary>
        public void Dispose()
        {
            OnJobError = null;
            OnJobTransferred = null;
            OnJobModification = null;
            OnFileTransferred = null;
        }
    }

    public class JobEventArgs : EventArgs
    {
        public JobEventArgs(Job job)
        {
            Job = job;
        }

        public Job Job { get; private set; }
    }

    public class JobErrorEventArgs : JobEventArgs
    {
        public JobErrorEventArgs(Job job) : base(job)
        {
        }

        public string Error
        {
            get { return Job.ErrorDescription; }
        }
    }

    public class JobTransferredEventArgs : JobEventArgs
    {
        public JobTransferredEventArgs(Job job) : base(job)
        {
        }
    }

    public class JobModificationEventArgs : JobEventArgs
    {
        public JobModificationEventArgs(Job job) : base(job)
        {
        }
    }

    public class FileTransferredEventArgs : JobEventArgs
    {
        public FileTransferredEventArgs(Job job, JobFile file) : base(job)
        {
            File = file;
        }

        public JobFile File { get; private set; }
    }
}
